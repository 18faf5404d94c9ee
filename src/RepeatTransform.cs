using UnityEngine;

/// <summary>
/// Marks the model that repeat copies are made from; the copies after the first lose it.
/// </summary>
public class RepeatTransform : MonoBehaviour
{
}

using UnityEngine;
using iGUI;

/// <summary>
/// The screens' background tile element.
/// </summary>
public class iGUIMyTile : iGUIElement
{
}

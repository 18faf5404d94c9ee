// Stand-in for the TouchScript plug-in: the model's gesture components, holding what the app sets.
using UnityEngine;

namespace TouchScript.Gestures
{
	public class RotateGesture : MonoBehaviour
	{
		public Vector3 ProjectionNormal = new Vector3(0, 1, 0);
	}

	public class PanGesture : MonoBehaviour
	{
		public Vector3 ProjectionNormal = new Vector3(0, 1, 0);
	}

	public class ScaleGesture : MonoBehaviour { }
}

namespace TouchScript.Behaviors
{
	public class Transformer2D : MonoBehaviour { }
}

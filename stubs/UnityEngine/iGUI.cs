// Stand-in for the iGUI plug-in (the screens' GUI): each element is a component on its own
// GameObject, its container is the object's parent. Nothing is drawn; the player lists the tree.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace iGUI
{
	public delegate void iGUIEventCallback(iGUIElement caller);

	public enum iGUIDevice { Android }

	public enum iGUIResolutionCondition { width, height }

	public enum iGUILayout { FreeLayout, vertical, Horizontal }

	public class ScreenScaleCondition
	{
		public string name;
		public iGUIDevice device;
		public iGUIResolutionCondition resolutionCondition;
		public float min;
		public float max;
		public float dpiScale = 1f;
	}

	public class iGUIElement : MonoBehaviour
	{
		public object userData;
		public iGUIEventCallback clickCallback;
		public GUIContent label = new GUIContent();
		public GUIStyle style = new GUIStyle();
		public bool passive;
		public float opacity = 1f;
		public Rect positionAndSize = new Rect(0, 0, 1, 1);

		public string variableName { get { return name; } }

		public void setVariableName(string variableName)
		{
			name = variableName;
			gameObject.name = variableName;
		}

		public void setCustomStyle(string styleName) { style = new GUIStyle { name = styleName }; }

		public void setPositionAndSize(Rect r) { positionAndSize = r; }

		public void setX(float x) { positionAndSize.x = x; }

		public void setHeight(float height) { positionAndSize.height = height; }

		/// <summary>
		/// The time argument is ignored in this stub, which sets the rect at once, unlike iGUI,
		/// whose moveTo animates the element over that time.
		/// </summary>
		public void moveTo(Rect to, float time) { positionAndSize = to; }

		public void moveTo(Rect from, Rect to, float time) { positionAndSize = to; }

		public void refreshRect() { }

		/// <summary>Where the element lies in screen units: sizes of 1 or less are parts of the parent's.</summary>
		public Rect rect
		{
			get
			{
				Transform up = transform.parent;
				Rect outer = up != null && up.GetComponent<iGUIElement>() != null ? up.GetComponent<iGUIElement>().rect : new Rect(0, 0, Screen.width, Screen.height);
				Rect p = positionAndSize;
				float w = p.width <= 1 ? p.width * outer.width : p.width;
				float h = p.height <= 1 ? p.height * outer.height : p.height;
				return new Rect(outer.x + p.x, outer.y + p.y, w, h);
			}
		}
	}

	public class iGUIContainer : iGUIElement
	{
		public iGUILayout layout;

		public iGUIElement[] items
		{
			get { return transform.children.Select(t => t.GetComponent<iGUIElement>()).Where(e => e != null).ToArray(); }
		}

		public T addElement<T>() where T : iGUIElement, new()
		{
			GameObject child = new GameObject(typeof(T).Name);
			child.transform.parent = transform;
			return child.AddComponent<T>();
		}

		public void removeAll()
		{
			foreach (Transform child in transform.children.ToArray()) Destroy(child.gameObject);
		}
	}

	public class iGUIRoot : iGUIContainer
	{
		static float allDpiScale = 1f;

		public float dpiScale { get { return allDpiScale; } }

		public static void setAllRootDpiScale(float scale) { allDpiScale = scale; }

		public void refresh() { }
	}

	public class iGUIPanel : iGUIContainer { }

	public class iGUISlidePanel : iGUIContainer { }

	public class iGUIListBox : iGUIContainer
	{
		public Vector2 scrollPosition;
	}

	public class iGUIScrollView : iGUIContainer
	{
		public bool isAreaHeightRelative = true;
		public float areaHeight;
		public void setAreaHeight(float height) { areaHeight = height; }
	}

	public class iGUIButton : iGUIElement { }

	public class iGUILabel : iGUIElement { }

	public class iGUIGradient : iGUIElement { }

	public class iGUILoadingIndicator : iGUIElement { }

	public class iGUIImage : iGUIElement
	{
		public Texture2D image;
	}

	public class iGUIImageWithShader : iGUIImage { }

	public class iGUITextarea : iGUIElement
	{
		public string value = "";
	}

	public class iGUITextfield : iGUIElement
	{
		public string value = "";
	}

	public class iGUIProgressBar : iGUIElement
	{
		public float min;
		public float max = 1f;
		public float value;
	}

	public class iGUIIntHorizontalSlider : iGUIElement
	{
		public int value;
		public void setValueSilent(int newValue) { value = newValue; }
	}

	public class iGUIFloatHorizontalSlider : iGUIElement
	{
		public float value;
	}
}

// Stand-in for the engine: the UI system's components (texts, images, buttons, toggles, sliders, scroll
// views, layout) and RectTransform's size. No layout pass or pixels: values are kept and events invoked.
using System;
using UnityEngine.Events;

namespace UnityEngine
{
	public partial class RectTransform
	{
		public Vector2 sizeDelta = new Vector2(100, 100);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		// Its anchors are taken as together, so the size is sizeDelta.
		public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }
	}

	public class Canvas : Behaviour { }

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1;
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text;
		public int fontSize = 14;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		public UnityEvent onClick = new UnityEvent();
		// A player's tap: onClick runs if the button can be pressed.
		public void Press()
		{
			if (!interactable || !isActiveAndEnabled) return;
			try { onClick.Invoke(); } catch (Exception e) { Engine.Fail(e); }
		}
	}

	public class Toggle : Selectable
	{
		bool on;
		// The check mark: shown (enabled) while the toggle is on.
		public Graphic graphic;
		public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
		public bool isOn
		{
			get { return on; }
			set { if (graphic != null) graphic.enabled = value; if (on == value) return; on = value; onValueChanged.Invoke(value); }
		}
	}

	public class Slider : Selectable
	{
		public float minValue, maxValue = 1;
		float current;
		public UnityEvent<float> onValueChanged = new UnityEvent<float>();
		public float value
		{
			get { return current; }
			set
			{
				value = Mathf.Clamp(value, minValue, maxValue);
				if (current == value) return;
				current = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class ScrollRect : MonoBehaviour
	{
		public RectTransform content;
		public bool horizontal = true, vertical = true, inertia = true;
		// A moving touch drags the content along the scrolling axes.
		internal override void EngineUpdate()
		{
			foreach (Touch t in Input.touches)
				if (t.phase == TouchPhase.Moved && content != null) content.localPosition += new Vector3(horizontal ? t.deltaPosition.x : 0, vertical ? t.deltaPosition.y : 0, 0);
		}
		// 1 puts the content's top at the view's top, 0 its bottom at the view's bottom.
		public float verticalNormalizedPosition
		{
			set
			{
				var view = transform as RectTransform;
				Rect v = view == null ? new Rect() : view.rect, c = content.rect;
				Vector3 p = content.localPosition;
				content.localPosition = new Vector3(p.x, v.yMin - value * (c.height - v.height) - c.yMin, p.z);
			}
		}
		// Nothing drags here, so there is no scrolling inertia to stop.
		public void StopMovement() { }
	}

	public class LayoutElement : MonoBehaviour
	{
		public float preferredWidth = -1, preferredHeight = -1;
	}

	public class GridLayoutGroup : MonoBehaviour
	{
		public Vector2 cellSize = new Vector2(100, 100);
	}
}

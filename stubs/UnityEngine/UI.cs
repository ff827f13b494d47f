// Stands in for the Unity engine API: UnityEngine.UI components (their fields; Button clicks) and Canvas, CanvasGroup.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public class Canvas : Behaviour { }

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1;
		public bool interactable = true, blocksRaycasts = true;
	}

	public interface ICanvasRaycastFilter { bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera); }
}

namespace UnityEngine.UI
{
	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public Material material;
		public RectTransform rectTransform => (RectTransform)transform;
	}

	public class Image : Graphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public Sprite sprite;
		public Type type;
		public float fillAmount = 1;
		public void SetNativeSize() { if (sprite != null) rectTransform.sizeDelta = sprite.rect.size; }
	}

	public class Text : Graphic
	{
		public string text = "";
		public Font font;
		public int resizeTextMinSize = 10, resizeTextMaxSize = 40;
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
		public Graphic targetGraphic;
		public bool IsInteractable()
		{
			for (var t = transform; t != null; t = t.parent)
				foreach (var g in t.GetComponents<CanvasGroup>()) if (!g.interactable) return false;
			return interactable;
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		public void OnPointerClick(PointerEventData eventData) { if (IsActive() && IsInteractable()) onClick.Invoke(); }
	}

	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public RectTransform content;
		public bool horizontal = true, vertical = true;
		public float horizontalNormalizedPosition, verticalNormalizedPosition;
		public void OnBeginDrag(PointerEventData eventData) { }
		/// <summary>
		/// Content moves by the raw drag delta with no clamping, elasticity or inertia, and the
		/// normalized positions are never updated, unlike Unity's ScrollRect.
		/// </summary>
		public void OnDrag(PointerEventData eventData)
		{
			if (content != null) content.anchoredPosition += new Vector2(horizontal ? eventData.delta.x : 0, vertical ? eventData.delta.y : 0);
		}
		public void OnEndDrag(PointerEventData eventData) { }
	}

	public class Scrollbar : Selectable { public float value; }
	public class Mask : UIBehaviour { }
	public class LayoutElement : UIBehaviour { public bool ignoreLayout; }
	public class LayoutGroup : UIBehaviour { public RectOffset padding = new RectOffset(); }
	public class VerticalLayoutGroup : LayoutGroup { public float spacing; }
	public class GridLayoutGroup : LayoutGroup { public Vector2 spacing; }
}

namespace UnityEngine
{
	[Serializable]
	public class RectOffset { public int left, right, top, bottom; }
}

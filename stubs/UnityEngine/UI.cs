// Stand-in for UnityEngine.UI (Unity engine): Graphic, Image, RawImage, Text, Button, ScrollRect, GridLayoutGroup, CanvasScaler; and UnityEngine.Canvas, CanvasGroup
namespace UnityEngine
{
    public class Canvas : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public Material material;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;

        // The rect takes the sprite's pixel size.
        public void SetNativeSize()
        {
            if (sprite == null || rectTransform == null) return;
            rectTransform.sizeDelta = new Vector2(sprite.m_Rect.width, sprite.m_Rect.height);
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
        public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    /// <summary>
    /// Unity's Button has an onClick event; this stub has none.
    /// </summary>
    public class Button : Behaviour { }

    // Dragging moves the content by the pointer delta.
    public class ScrollRect : Behaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// Only Elastic is defined; Unity also has Unrestricted and Clamped.
        /// </summary>
        public enum MovementType { Elastic = 1 }

        public RectTransform content;
        public Vector2 velocity;
        public MovementType movementType = MovementType.Elastic;
        public float horizontalNormalizedPosition;
        public float verticalNormalizedPosition;

        public void OnBeginDrag(PointerEventData eventData) { velocity = Vector2.zero; }
        public void OnDrag(PointerEventData eventData) { if (content != null) content.anchoredPosition += eventData.delta; }
        /// <summary>
        /// Ends the drag with no inertia or elastic snap-back, unlike Unity.
        /// </summary>
        public void OnEndDrag(PointerEventData eventData) { }
    }

    public class GridLayoutGroup : Behaviour
    {
        public Vector2 cellSize = new Vector2(100f, 100f);
        public Vector2 spacing = Vector2.zero;
        public int constraintCount = 2;
    }

    public class CanvasScaler : Behaviour { }
}

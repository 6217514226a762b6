// Stand-in for UnityEngine.UI.ScrollRect: a drag moves the content; positions follow a simple size model (no layout).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        public ScrollRectEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public MovementType movementType { get; set; } = MovementType.Elastic;
        /// <summary>
        /// Never set by dragging here, as this stub has no inertia; Unity's ScrollRect sets it from
        /// drags and keeps moving the content afterwards.
        /// </summary>
        [field: NonSerialized] public Vector2 velocity { get; set; }
        [NonSerialized] bool m_Dragging;

        // Model: the view is this object's sizeDelta (the screen when 0), the content its sizeDelta;
        // content.anchoredPosition (0,0) is the top-left; y grows as the list scrolls down, x shrinks as it scrolls right.
        Vector2 ViewSize
        {
            get
            {
                var rt = transform as RectTransform;
                var s = rt != null ? rt.sizeDelta : Vector2.zero;
                return new Vector2(s.x != 0 ? s.x : Screen.width, s.y != 0 ? s.y : Screen.height);
            }
        }
        float RangeX => Mathf.Max(1, content.sizeDelta.x - ViewSize.x);
        float RangeY => Mathf.Max(1, content.sizeDelta.y - ViewSize.y);

        public float horizontalNormalizedPosition
        {
            get => content == null ? 0 : -content.anchoredPosition.x / RangeX;
            set { if (content != null) Move(new Vector2(-value * RangeX, content.anchoredPosition.y)); }
        }

        // Above 1 when the content is pulled down past its top (elastic over-scroll).
        public float verticalNormalizedPosition
        {
            get => content == null ? 0 : 1 - content.anchoredPosition.y / RangeY;
            set { if (content != null) Move(new Vector2(content.anchoredPosition.x, (1 - value) * RangeY)); }
        }

        public Vector2 normalizedPosition
        {
            get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
            set { horizontalNormalizedPosition = value.x; verticalNormalizedPosition = value.y; }
        }

        public void StopMovement() { velocity = Vector2.zero; }

        void Move(Vector2 pos)
        {
            if (content.anchoredPosition == pos) return;
            content.anchoredPosition = pos;
            m_OnValueChanged.Invoke(normalizedPosition);
        }

        Vector2 Clamped(Vector2 p)
        {
            float maxX = Mathf.Max(0, content.sizeDelta.x - ViewSize.x), maxY = Mathf.Max(0, content.sizeDelta.y - ViewSize.y);
            return new Vector2(Mathf.Clamp(p.x, -maxX, 0), Mathf.Clamp(p.y, 0, maxY));
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || content == null) return;
            velocity = Vector2.zero;
            m_Dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || content == null) return;
            var p = content.anchoredPosition;
            var d = eventData.delta;
            var pos = new Vector2(horizontal ? p.x + d.x : p.x, vertical ? p.y + d.y : p.y);
            // Elastic drags past the edge move one to one here, without Unity's rubber-band
            // resistance.
            if (movementType == MovementType.Clamped) pos = Clamped(pos);
            content.anchoredPosition = pos;
            m_OnValueChanged.Invoke(normalizedPosition);
        }

        // Elastic content springs back inside the view, and reports its position once more.
        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (!m_Dragging) return;
            m_Dragging = false;
            if (content == null) return;
            // Elastic content snaps back at once here; Unity eases it back over several frames.
            if (movementType != MovementType.Unrestricted) content.anchoredPosition = Clamped(content.anchoredPosition);
            m_OnValueChanged.Invoke(normalizedPosition);
        }
    }
}

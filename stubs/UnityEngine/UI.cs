// Stand-in for the Unity engine (UnityEngine.UI): the UI components keep the state the game sets and
// reads (texts, images, buttons, input field, scroll position); nothing is drawn. A Button invokes
// onClick on a pointer click when active, enabled and interactable (see EventSystem.Click).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;
        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
        public Texture mainTexture => m_Sprite ? m_Sprite.texture : null;
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }

        public virtual bool IsInteractable() => m_Interactable;

        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }
    }

    public class InputField : Selectable
    {
        [SerializeField] string m_Text = "";
        public string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] RectTransform m_Content;
        public RectTransform content { get => m_Content; set => m_Content = value; }

        /// <summary>0 when the content's bottom edge is in view, 1 when its top edge is, from the
        /// content's rect as seen from this rect (no viewport), as Unity computes it.</summary>
        public float verticalNormalizedPosition { get => GetNormalizedPosition(1); set => SetNormalizedPosition(value, 1); }

        RectTransform View => (RectTransform)transform;

        (float min, float max) ContentBounds(int axis)
        {
            Rect r = m_Content.rect;
            float a = View.InverseTransformPoint(m_Content.TransformPoint(r.min))[axis], b = View.InverseTransformPoint(m_Content.TransformPoint(r.max))[axis];
            return (Mathf.Min(a, b), Mathf.Max(a, b));
        }

        float GetNormalizedPosition(int axis)
        {
            if (m_Content == null) return 0;
            var (min, max) = ContentBounds(axis);
            Rect view = View.rect;
            if (max - min <= view.size[axis]) return view.min[axis] > min ? 1 : 0;
            return (view.min[axis] - min) / (max - min - view.size[axis]);
        }

        void SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null) return;
            var (min, max) = ContentBounds(axis);
            Rect view = View.rect;
            Vector2 p = m_Content.anchoredPosition;
            p[axis] += view.min[axis] - value * (max - min - view.size[axis]) - min;
            m_Content.anchoredPosition = p;
        }
    }

    /// <summary>Layout is authored in the objects' rects here: the game only finds and removes it.</summary>
    [RequireComponent(typeof(RectTransform))]
    public class AspectRatioFitter : UIBehaviour { }

    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public float referencePixelsPerUnit = 100;
    }
}

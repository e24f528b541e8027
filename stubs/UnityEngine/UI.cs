// Stand-in for Unity's uGUI (UnityEngine.UI) and CanvasGroup: graphics that build their quad on
// request, and selectables whose clicks the host delivers with Button.Tap().
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1f;
        [SerializeField] bool m_Interactable = true;
        [SerializeField] bool m_BlocksRaycasts = true;

        public float alpha { get => m_Alpha; set => m_Alpha = value; }
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public bool blocksRaycasts { get => m_BlocksRaycasts; set => m_BlocksRaycasts = value; }
    }
}

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        readonly List<Vector3> m_Positions = new List<Vector3>();
        readonly List<Color> m_Colors = new List<Color>();
        readonly List<int> m_Indices = new List<int>();

        public int currentVertCount => m_Positions.Count;
        public int currentIndexCount => m_Indices.Count;
        public IReadOnlyList<Vector3> positions => m_Positions;
        public IReadOnlyList<Color> colors => m_Colors;
        public IReadOnlyList<int> indices => m_Indices;

        public void Clear() { m_Positions.Clear(); m_Colors.Clear(); m_Indices.Clear(); }
        public void AddVert(Vector3 position, Color color) { m_Positions.Add(position); m_Colors.Add(color); }
        public void AddTriangle(int idx0, int idx1, int idx2) { m_Indices.Add(idx0); m_Indices.Add(idx1); m_Indices.Add(idx2); }
    }

    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;

        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }

        // Default geometry: one quad covering the RectTransform's rect, in the graphic's color.
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            Rect r = ((RectTransform)transform).rect;
            vh.Clear();
            vh.AddVert(new Vector3(r.xMin, r.yMin), color);
            vh.AddVert(new Vector3(r.xMin, r.yMax), color);
            vh.AddVert(new Vector3(r.xMax, r.yMax), color);
            vh.AddVert(new Vector3(r.xMax, r.yMin), color);
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        // Host-facing: builds the graphic's current geometry (local space of its RectTransform).
        public VertexHelper Rebuild()
        {
            var vh = new VertexHelper();
            OnPopulateMesh(vh);
            return vh;
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    /// <summary>
    /// Draws Graphic's plain colored quad whatever the sprite, unlike Unity's Image, whose mesh
    /// follows the sprite and image type and carries UVs.
    /// </summary>
    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
    }

    /// <summary>
    /// Draws one quad for the whole rect, unlike Unity's Text, which builds a quad per glyph from
    /// its font.
    /// </summary>
    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    public class Selectable : MonoBehaviour
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }

        [SerializeField] Transition m_Transition = Transition.ColorTint;
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;

        public Transition transition { get => m_Transition; set => m_Transition = value; }
        /// <summary>
        /// Only stores the flag, unlike Unity, where changing it also updates the selectable's
        /// transition state.
        /// </summary>
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }

        // A selectable with no target assigned uses the Graphic on its own object.
        public Graphic targetGraphic
        {
            get { if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>(); return m_TargetGraphic; }
            set => m_TargetGraphic = value;
        }

        public Image image { get => targetGraphic as Image; set => targetGraphic = value; }

        // Active, enabled, interactable, and no enabled CanvasGroup on this object or an ancestor
        // turns raycasts or interaction off.
        protected bool AcceptsPointer()
        {
            if (!gameObject.activeInHierarchy || !enabled || !interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                    if (g.enabled && (!g.blocksRaycasts || !g.interactable)) return false;
            return true;
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        // Host-facing: delivers a tap; invokes onClick and returns true only if the button accepts it.
        public bool Tap()
        {
            if (!AcceptsPointer()) return false;
            onClick.Invoke();
            return true;
        }
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = "";
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();

        public string text { get => m_Text; set => m_Text = value ?? ""; }
        public SubmitEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }
    }

    // The game only looks these up by type.
    public class Toggle : Selectable { }
    public class Slider : Selectable { }
    public class ScrollRect : MonoBehaviour { }

    public class CanvasScaler : MonoBehaviour
    {
        [SerializeField] float m_MatchWidthOrHeight;
        public float matchWidthOrHeight { get => m_MatchWidthOrHeight; set => m_MatchWidthOrHeight = value; }
    }
}

// Stand-in for Unity's built-in components and services used by the game: audio, legacy Animation,
// Animator, particles, line/sprite/mesh renderers and materials, Camera, Screen, colliders and the
// immediate-mode GUI. Playback is tracked against Time.time; nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// The audio, Animation and particle classes keep their settings in serialized m_ fields,
    /// record Time.time when playback starts, and answer isPlaying by comparing the current time
    /// with that start plus a clip length or particle lifetime. Their OnEnable starts playback when
    /// the auto-play flag is set. GUI.BeginFrame resets the tap and the layout state each frame.
    /// GUI and GUILayout controls then take rectangles from shared static layout fields and add
    /// their labels to GUI.Drawn.
    /// </summary>
    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] bool m_Loop;
        [SerializeField] bool m_PlayOnAwake = true;
        bool playing;
        float startTime;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }
        public bool isPlaying => playing && m_Clip != null && (m_Loop || Time.time < startTime + m_Clip.length);

        public void Play() { playing = m_Clip != null; startTime = Time.time; }
        public void Stop() => playing = false;

        void OnEnable() { if (m_PlayOnAwake && m_Clip != null) Play(); }
        void OnDisable() => Stop();
    }

    public class Animation : Behaviour
    {
        [SerializeField] AnimationClip m_Animation;
        [SerializeField] List<AnimationClip> m_Animations = new List<AnimationClip>();
        [SerializeField] bool m_PlayAutomatically = true;
        AnimationClip current;
        float startTime;

        public AnimationClip clip { get => m_Animation; set => m_Animation = value; }
        public bool playAutomatically { get => m_PlayAutomatically; set => m_PlayAutomatically = value; }
        public bool isPlaying => current != null && Time.time < startTime + current.length;

        public bool Play() => Begin(m_Animation);
        public bool Play(string animation) => Begin(GetClip(animation));

        public AnimationClip GetClip(string name)
        {
            if (m_Animation != null && m_Animation.name == name) return m_Animation;
            foreach (AnimationClip c in m_Animations) if (c != null && c.name == name) return c;
            return null;
        }

        public int GetClipCount()
        {
            int n = 0;
            foreach (AnimationClip c in m_Animations) if (c != null) n++;
            return m_Animation != null && !m_Animations.Contains(m_Animation) ? n + 1 : n;
        }

        bool Begin(AnimationClip c)
        {
            if (c == null) return false;
            current = c;
            startTime = Time.time;
            return true;
        }

        void OnEnable() { if (m_PlayAutomatically) Begin(m_Animation); }
        void OnDisable() => current = null;
    }

    public struct AnimatorStateInfo
    {
        public float length;
    }

    public class Animator : Behaviour
    {
        // The clip of the default state; when unset, m_StateLength gives the state's length in seconds.
        [SerializeField] AnimationClip m_Clip;
        [SerializeField] float m_StateLength;

        /// <summary>
        /// layerIndex is ignored here and only length is filled in, so every layer reports the same
        /// state; in Unity the index selects the layer and the struct describes that layer's
        /// current state.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { length = m_Clip != null ? m_Clip.length : m_StateLength };
    }

    public class ParticleSystem : Component
    {
        [SerializeField] float m_StartLifetime = 5f;
        [SerializeField] bool m_Looping = true;
        [SerializeField] float m_Duration = 5f;
        [SerializeField] bool m_PlayOnAwake = true;
        bool playing;
        float startTime;

        public MainModule main => new MainModule(this);
        /// <summary>
        /// A non-looping system here stops playing startLifetime seconds after Play, and duration
        /// plays no part; Unity keeps it playing while it is still emitting or any of its particles
        /// are alive.
        /// </summary>
        public bool isPlaying => playing && (m_Looping || Time.time < startTime + m_StartLifetime);

        public void Play()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>()) ps.Begin();
        }

        public void Stop()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>()) ps.playing = false;
        }

        void Begin() { playing = gameObject.activeInHierarchy; startTime = Time.time; }
        void OnEnable() { if (m_PlayOnAwake) Begin(); }
        void OnDisable() => playing = false;

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxCurve startLifetime { get => new MinMaxCurve(ps.m_StartLifetime); set => ps.m_StartLifetime = value.constantMax; }
            public bool loop { get => ps.m_Looping; set => ps.m_Looping = value; }
            public float duration { get => ps.m_Duration; set => ps.m_Duration = value; }
        }

        public struct MinMaxCurve
        {
            public float constantMin, constantMax;
            public MinMaxCurve(float constant) { constantMin = constantMax = constant; }
            public MinMaxCurve(float min, float max) { constantMin = min; constantMax = max; }
            public float constant { get => constantMax; set => constantMin = constantMax = value; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }
    }

    public class Material : Object
    {
        // "_Color" is always present; float properties exist once set.
        [SerializeField] Color m_Color = Color.white;
        Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            m_Color = source.m_Color;
            floats = new Dictionary<string, float>(source.floats);
        }

        public Color color { get => m_Color; set => m_Color = value; }
        /// <summary>
        /// This stub knows only "_Color" and names passed to SetFloat; Unity answers from the
        /// properties the material's shader declares.
        /// </summary>
        public bool HasProperty(string name) => name == "_Color" || floats.ContainsKey(name);
        public void SetFloat(string name, float value) => floats[name] = value;
    }

    public class Renderer : Component
    {
        [SerializeField] Material m_Material;
        bool ownsMaterial;

        public Material sharedMaterial { get => m_Material; set { m_Material = value; ownsMaterial = false; } }

        // Reading material gives this renderer its own copy of the shared material, once.
        public Material material
        {
            get
            {
                if (!ownsMaterial || m_Material == null)
                {
                    m_Material = m_Material != null ? new Material(m_Material) { name = m_Material.name + " (Instance)" } : new Material();
                    ownsMaterial = true;
                }
                return m_Material;
            }
            set { m_Material = value; ownsMaterial = true; }
        }
    }

    public class SpriteRenderer : Renderer { }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] m_Positions = new Vector3[0];
        [SerializeField] float m_WidthMultiplier = 1f;

        public float widthMultiplier { get => m_WidthMultiplier; set => m_WidthMultiplier = value; }
        public int positionCount { get => m_Positions.Length; set => System.Array.Resize(ref m_Positions, value < 0 ? 0 : value); }

        public void SetPositions(Vector3[] positions)
        {
            for (int i = 0; i < positions.Length && i < m_Positions.Length; i++) m_Positions[i] = positions[i];
        }

        public Vector3 GetPosition(int index) => m_Positions[index];
    }

    // An orthographic camera at one pixel per world unit, its position at the centre of the screen.
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (!c.isActiveAndEnabled) continue;
                    if (c.CompareTag("MainCamera")) return c;
                    if (first == null) first = c;
                }
                // Without a camera tagged MainCamera, this stub returns the first active camera;
                // Unity returns null.
                return first;
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(p.x - c.x + Screen.width * 0.5f, p.y - c.y + Screen.height * 0.5f, p.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(p.x - Screen.width * 0.5f + c.x, p.y - Screen.height * 0.5f + c.y, c.z + p.z);
        }
    }

    public struct Resolution
    {
        public int width, height;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static bool fullScreen { get; set; } = true;
        /// <summary>
        /// This is fixed here and does not follow SetResolution; Unity reports the display's actual
        /// resolution.
        /// </summary>
        public static Resolution currentResolution => new Resolution { width = 1080, height = 1920 };

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public class Collider : Component { }
    public class BoxCollider : Collider { }

    public sealed class GUILayoutOption
    {
        internal readonly string kind;
        internal readonly float value;
        internal GUILayoutOption(string kind, float value) { this.kind = kind; this.value = value; }
    }

    // Immediate-mode GUI: controls are laid out and hit-tested as they are called. A control is
    // pressed when this frame's tap (mouse button 0 down) falls inside it; the first such control
    // takes the tap. GUI rects have their origin at the top-left of the screen.
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static Color contentColor = Color.white;

        // Host-facing: what the IMGUI showed this frame, in draw order. Buttons appear as "[text]",
        // windows as "# title", text areas as their text.
        public static List<string> Drawn { get; } = new List<string>();

        static bool tapTaken;

        // Called by the engine once per frame, before the OnGUI calls.
        public static void BeginFrame()
        {
            Drawn.Clear();
            tapTaken = false;
            GUILayout.Reset();
        }

        public static bool Button(Rect position, string text)
        {
            Drawn.Add("[" + text + "]");
            return Tap(position);
        }

        internal static bool Tap(Rect r)
        {
            // The press counts on mouse-button down here; Unity's GUI button reports a click when
            // the button is released over it.
            if (tapTaken || !Input.GetMouseButtonDown(0)) return false;
            Vector3 m = Input.mousePosition;
            if (!r.Contains(new Vector2(m.x, Screen.height - m.y))) return false;
            tapTaken = true;
            return true;
        }
    }

    // Automatic layout: controls stack top to bottom in rows of RowHeight pixels inside the current
    // window (or the whole screen); inside BeginHorizontal they sit side by side.
    public static class GUILayout
    {
        const float RowHeight = 100f, TitleHeight = 60f, Padding = 10f;
        static Rect area;
        static float x, y, rowHeight;
        static bool horizontal;
        static readonly Stack<Vector2> scrolls = new Stack<Vector2>();

        static GUILayout() => Reset();

        internal static void Reset()
        {
            area = new Rect(0, 0, Screen.width, Screen.height);
            x = 0; y = 0; rowHeight = 0; horizontal = false;
            scrolls.Clear();
        }

        public static GUILayoutOption MaxWidth(float maxWidth) => new GUILayoutOption("maxWidth", maxWidth);
        public static GUILayoutOption Width(float width) => new GUILayoutOption("width", width);
        public static GUILayoutOption Height(float height) => new GUILayoutOption("height", height);

        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options)
        {
            GUI.Drawn.Add("# " + text);
            Rect outer = area;
            float ox = x, oy = y;
            area = new Rect(screenRect.x + Padding, screenRect.y + TitleHeight, screenRect.width - 2 * Padding, screenRect.height - TitleHeight - Padding);
            x = area.x; y = area.y;
            func(id);
            area = outer; x = ox; y = oy;
            return screenRect;
        }

        public static void BeginHorizontal(params GUILayoutOption[] options) { horizontal = true; x = area.x; rowHeight = 0; }

        public static void EndHorizontal()
        {
            horizontal = false;
            x = area.x;
            y += rowHeight;
            rowHeight = 0;
        }

        /// <summary>
        /// The position comes back unchanged, because nothing scrolls here; Unity returns it
        /// updated by the user's scrolling.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
        {
            scrolls.Push(scrollPosition);
            y -= scrollPosition.y;
            return scrollPosition;
        }

        public static void EndScrollView() { if (scrolls.Count > 0) y += scrolls.Pop().y; }

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            GUI.Drawn.Add("[" + text + "]");
            return GUI.Tap(Next(options));
        }

        /// <summary>
        /// The text comes back unchanged; Unity returns it with the user's edits.
        /// </summary>
        public static string TextArea(string text, params GUILayoutOption[] options)
        {
            GUI.Drawn.Add(text);
            Next(options);
            return text;
        }

        static Rect Next(GUILayoutOption[] options)
        {
            float w = area.xMax - x, h = RowHeight;
            foreach (GUILayoutOption o in options)
            {
                if (o.kind == "height") h = o.value;
                else if (o.kind == "width" || (o.kind == "maxWidth" && o.value < w)) w = o.value;
            }
            if (w < 0) w = 0;
            Rect r = new Rect(x, y, w, h);
            if (horizontal) { x += w; if (h > rowHeight) rowHeight = h; }
            else y += h;
            return r;
        }
    }
}

// Each component and helper does its job on the engine stand-in, used as a scene or a
// caller uses it. The scene is shared with other test classes, so each test finds its own objects
// and destroys them when it ends.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// xUnit builds a new instance for each test, so the constructor runs before every test and Dispose
/// after it; the lists below hold only that test's objects, files and logs.
/// </summary>
public class ComponentTests : IDisposable
{
    /// <summary>
    /// One simulated frame in seconds; Run and most single steps advance the shared loop by this
    /// much.
    /// </summary>
    const float Frame = 0.05f;
    /// <summary>
    /// Objects handed to DestroyImmediate in Dispose. Child does not add to it, so objects made
    /// with Child are left to their parent here.
    /// </summary>
    readonly List<Object> made = new List<Object>();
    /// <summary>
    /// Files deleted in Dispose; the folders created for them stay.
    /// </summary>
    readonly List<string> files = new List<string>();
    /// <summary>
    /// Every message raised through Application.logMessageReceived while this test runs, as type
    /// and condition text; tests assert on it.
    /// </summary>
    readonly List<(LogType type, string text)> logs = new List<(LogType, string)>();

    public ComponentTests()
    {
        // The variable is process-wide, so it is set only if still empty, and points
        // persistentDataPath at a temp folder for this process rather than the build output.
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH")))
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "ComponentTests-" + Environment.ProcessId));
        // Reset here because TimeUtil_GivesScaledOrUnscaledTime changes the static scale, and a
        // leftover 0 would freeze scaled time for the next test.
        Time.timeScale = 1f;
        // Removed again in Dispose; otherwise an earlier instance's handler would keep filling its
        // own list on every later log.
        Application.logMessageReceived += OnLog;
        // As in the game, the shared runner has had its first frame (which keeps it) before any scene load.
        _ = MonoLizer.Instance;
        PlayerLoop.Step(Frame);
    }

    public void Dispose()
    {
        // Unsubscribing comes first so messages logged while objects are destroyed don't reach
        // this finished test.
        Application.logMessageReceived -= OnLog;
        // DestroyImmediate, not Destroy, so the objects are gone before the next test starts
        // rather than at the end of a frame that may never be stepped.
        foreach (Object o in made) Object.DestroyImmediate(o);
        // File.Delete does nothing for a file already gone, but throws if its folder no longer
        // exists.
        foreach (string f in files) File.Delete(f);
    }

    void OnLog(string condition, string stackTrace, LogType type) => logs.Add((type, condition));

    GameObject Make(string name, params Type[] types)
    {
        // Registered so Dispose destroys it, along with whatever is parented under it.
        var go = new GameObject(name, types);
        made.Add(go);
        return go;
    }

    GameObject Child(GameObject parent, string name, params Type[] types)
    {
        var go = new GameObject(name, types);
        // With worldPositionStays false the child keeps its zero local position, so it sits at its
        // parent's position.
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>Added to an inactive object and set as the inspector would, before its Awake.</summary>
    T Inspected<T>(GameObject go, params (string field, object value)[] fields) where T : Component
    {
        // Unity runs Awake during AddComponent only on an active object, so deactivating first
        // lets the reflected field values be in place when SetActive(true) runs Awake and
        // OnEnable. The object is left active even if it was inactive before.
        go.SetActive(false);
        T c = go.AddComponent<T>();
        foreach (var (field, value) in fields)
            typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(c, value);
        go.SetActive(true);
        return c;
    }

    static void Run(float seconds)
    {
        // The 0.001 slack stops float error from adding a step: Run(0.2f) steps at t = 0, 0.05,
        // 0.1 and 0.15, and at t ≈ 0.2 the check against 0.199 fails; against 0.2 itself an
        // accumulated 0.19999 could pass and give a fifth frame.
        for (float t = 0; t < seconds - 0.001f; t += Frame) PlayerLoop.Step(Frame);
    }

    void WriteFile(string path, string text)
    {
        // GetFullPath first so a relative path still yields a folder name to create.
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
        File.WriteAllText(path, text);
        files.Add(path);
    }

    /// <summary>
    /// The path is the Resources key without extension: "Prefabs/Scenes/Scene03/bg/bg_06" becomes
    /// Resources/Prefabs/Scenes/Scene03/bg/bg_06.prefab under the base directory.
    /// </summary>
    void WritePrefab(string path, string json) => WriteFile(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".prefab"), json);

    Camera MainCamera()
    {
        GameObject go = Make("Main Camera", typeof(Camera));
        // The MainCamera tag is what Camera.main looks for, which ScreenUtility and ScreenVignette
        // use.
        go.tag = "MainCamera";
        // Ten units behind the origin, so with the default forward view the z = 0 plane lies 10
        // units ahead; GetScreenCenterWorld(10) relies on this.
        go.transform.position = new Vector3(0, 0, -10);
        return go.GetComponent<Camera>();
    }

    /// <summary>The UI root that PanelManager needs, with its layers; kept across scene loads.</summary>
    Transform UiRoot()
    {
        // A root from an earlier test can still be present, because DontDestroyOnLoad kept it, so
        // it is reused rather than duplicated.
        GameObject root = GameObject.FindGameObjectWithTag(GlobalVarsSO.Tag_UIRoot);
        if (!root)
        {
            root = Make("UIRoot");
            root.tag = GlobalVarsSO.Tag_UIRoot;
            // The four layer children PanelManager and WindowManager place panels under; tests
            // find them by these names.
            foreach (string layer in new[] { "Touch", "Normal", "Popup", "Message" })
                new GameObject(layer).transform.SetParent(root.transform, false);
            Object.DontDestroyOnLoad(root);
        }
        if (PanelManager.Instance.UiRoot == null)   // bound to the root of a scene that is gone
            typeof(Singleton<PanelManager>).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        return root.transform;
    }

    /// <summary>A tap at a point of the IMGUI (origin top-left), and the frame that takes it.</summary>
    static void TapGui(float x, float y)
    {
        // IMGUI y grows downward and input y upward, so y is flipped: on a 1920-high screen, (100,
        // 100) becomes (100, 1820).
        Input.Tap(new Vector2(x, Screen.height - y));
        PlayerLoop.Step(Frame);
    }

    Tween KeptTween()
    {
        GameObject go = Make("Tweened");
        // Kept across the load so the scene change itself doesn't destroy it; only the loader's
        // tween clearing can stop it.
        Object.DontDestroyOnLoad(go);
        // The 100 s duration keeps it playing through the test, so a callback that sees it stopped
        // proves tweens were cleared before the callback.
        return go.transform.DOMove(new Vector3(5, 0, 0), 100f);
    }

    /// <summary>
    /// A ProjBasePanelCtrl whose Awake, Start and OnDestroy are emptied, so it only serves as a
    /// named panel parent for the DestroyByTime tests.
    /// </summary>
    sealed class ScenePanel : ProjBasePanelCtrl
    {
        protected override void Awake() { }
        public override void Start() { }
        protected override void OnDestroy() { }
    }

    /// <summary>
    /// Exposes WindowBase's protected panel object and Open to the tests.
    /// </summary>
    sealed class TestWindow : WindowBase
    {
        public GameObject Panel => panelObject;
        public void Show(string prefab) => Open(prefab);
    }

    [Fact]
    public void RoleTable_ReadsItsCsvIntoRows()
    {
        RoleConfig knight = RoleTable.Instance["1"];

        // The role table has three rows, each looked up by its id string.
        Assert.Equal(3, RoleTable.Instance.GetAll().Count);
        Assert.Equal(("Knight", "Tank"), (knight.Name, knight.Label));
        Assert.Equal(new[] { 3, 7, 9 }, knight.Numbers);
        Assert.Equal(new[] { 5 }, RoleTable.Instance["3"].Numbers);
        // An unknown id gives null rather than an exception.
        Assert.Null(RoleTable.Instance["9"]);
    }

    [Fact]
    public void AssetLoader_LoadsSpawnsDespawnsAndUnloads()
    {
        AssetLoader loader = AssetLoader.Instance;
        GameObject prefab = loader.Load<GameObject>("Prefabs/VFX/Hit");
        // The sorted names under Prefabs/VFX equal the VfxKind names, so each kind has exactly one
        // prefab there.
        Assert.Equal(Enum.GetNames(typeof(VfxKind)).OrderBy(n => n), loader.LoadAll<GameObject>("Prefabs/VFX").Select(p => p.name));

        GameObject spawned = loader.Spawn("Prefabs/VFX/Hit");
        made.Add(spawned);
        Assert.Equal("Hit(Clone)", spawned.name);
        Assert.True(spawned.activeInHierarchy);

        GameObject arrived = null;
        TextAsset text = null;
        loader.LoadAsync("Prefabs/VFX/Hit", go => arrived = go);
        loader.StartLoadCoroutine<TextAsset>("Config/csv/Role", t => text = t);
        // Neither load completes during the call; both arrive in the next frame.
        Assert.Null(arrived);
        PlayerLoop.Step(Frame);
        made.Add(arrived);
        Assert.True(arrived.activeInHierarchy);
        Assert.NotSame(prefab, arrived);
        // The coroutine load returns the same cached TextAsset that Load gives.
        Assert.Same(loader.Load<TextAsset>("Config/csv/Role"), text);

        loader.Despawn(spawned);
        PlayerLoop.Step(Frame);
        // Despawn takes effect only after a frame; the == null check uses Unity's overloaded
        // equality for destroyed objects.
        Assert.True(spawned == null);

        loader.Unload(text);
        // Unload drops the cached asset, so the next Load gives a new object.
        Assert.NotSame(text, loader.Load<TextAsset>("Config/csv/Role"));
        loader.UnloadUnused();
        // UnloadUnused releases the cached prefab as well.
        Assert.NotSame(prefab, loader.Load<GameObject>("Prefabs/VFX/Hit"));
    }

    [Fact]
    public void SceneLoader_ByNameReplacesTheSceneAndFirstSceneReturnsToIndexZero()
    {
        GameObject left = Make("Left behind");
        Tween tween = KeptTween();
        bool calledAfterClear = false;

        SceneLoader.Instance.LoadSceneByName("Shop", () => calledAfterClear = !tween.IsPlaying());
        PlayerLoop.Step(Frame);
        Assert.Equal("Shop", SceneManager.GetActiveScene().name);
        // An object not marked DontDestroyOnLoad goes with the old scene.
        Assert.True(left == null);
        Assert.True(calledAfterClear);

        SceneLoader.Instance.LoadFirstScene();
        PlayerLoop.Step(Frame);
        // LoadFirstScene goes to build index 0 whatever the current scene is.
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void SceneLoader_ByIndexWaitsForTheSceneClearsTweensThenCallsBack()
    {
        Tween tween = KeptTween();
        bool calledAfterClear = false, called = false;
        int index = SceneManager.GetActiveScene().buildIndex + 1;

        SceneLoader.Instance.LoadSceneByIndex(index, () => { called = true; calledAfterClear = !tween.IsPlaying(); });
        // The callback does not run during the call, only once the scene has loaded.
        Assert.False(called);
        PlayerLoop.Step(Frame);

        Assert.Equal(index, SceneManager.GetActiveScene().buildIndex);
        Assert.True(calledAfterClear);
    }

    [Fact]
    public void SceneLoader_AsyncReportsProgressThenClearsTweensAndCallsBack()
    {
        Tween tween = KeptTween();
        var progress = new List<float>();
        UnityAction<float> onProgress = progress.Add;
        bool called = false, calledAfterClear = false;
        EventBus.AddListener(GameEvent.ProgressUpdated, onProgress);
        try
        {
            SceneLoader.Instance.LoadSceneAsync("Level", () => { called = true; calledAfterClear = !tween.IsPlaying(); });
            for (int i = 0; i < 10 && !called; i++) PlayerLoop.Step(Frame);
        }
        finally
        {
            // EventBus is static, so the listener must go even if a step throws, or it would
            // collect progress in later tests.
            EventBus.RemoveListener(GameEvent.ProgressUpdated, onProgress);
        }

        Assert.Equal("Level", SceneManager.GetActiveScene().name);
        Assert.True(calledAfterClear);
        // Progress is reported more than once, never decreases and never exceeds 0.9.
        Assert.True(progress.Count > 1);
        Assert.Equal(progress.OrderBy(p => p), progress);
        Assert.All(progress, p => Assert.InRange(p, 0f, 0.9f));
    }

    [Fact]
    public void InputPoller_OnceEnabledBroadcastsFireAndTheWKeysEvent()
    {
        int fire = 0, w = 0;
        UnityAction onFire = () => fire++, onW = () => w++;
        EventBus.AddListener(GameEvent.KeyDown_Fire, onFire);
        EventBus.AddListener(GameEvent.Unknown, onW);   // GameEvent has no KeyDown_W
        try
        {
            // Disabled, the poller must raise nothing for a pressed W.
            InputPoller.Instance.Enabled = false;
            Input.PressKey(KeyCode.W);
            PlayerLoop.Step(Frame);
            Assert.Equal(0, w);

            InputPoller.Instance.Enabled = true;
            Input.PressButton("Fire1");
            // Each press is seen by the frame stepped right after it.
            PlayerLoop.Step(Frame);
            Input.PressKey(KeyCode.W);
            PlayerLoop.Step(Frame);
        }
        finally
        {
            // The poller is shared, so it is turned off again for later tests whatever happened.
            InputPoller.Instance.Enabled = false;
            EventBus.RemoveListener(GameEvent.KeyDown_Fire, onFire);
            EventBus.RemoveListener(GameEvent.Unknown, onW);
        }

        Assert.Equal((1, 1), (fire, w));
    }

    [Fact]
    public void VfxPlayer_PlaysAPlacedEffectAndRecyclesItWhenItEnds()
    {
        bool started = false;
        int finished = 0;

        VfxPlayer.PlayEffect(VfxKind.Hit, new Vector3(1, 2, 0), null, () => started = true, () => finished++);
        // The last playing Hit clone, since earlier tests may have left pooled Hit instances
        // behind.
        ParticleSystem effect = Object.FindObjectsOfType<ParticleSystem>().Last(p => p.name == "Hit(Clone)" && p.isPlaying);
        Assert.True(started);
        Assert.Equal(new Vector3(1, 2, 0), effect.transform.position);
        Run(0.3f);
        Assert.Equal(0, finished);
        // Not finished after 0.3 s but finished by 0.7 s, so the effect's run ends between the
        // two.
        Run(0.4f);

        Assert.Equal(1, finished);
        Assert.False(effect.isPlaying);
        GameObject again = VfxPool.Spawn(VfxKind.Hit);
        made.Add(again);
        // After ending, the same instance is back in the pool and the next spawn returns it.
        Assert.Same(effect.gameObject, again);

        GameObject ship = Make("Enemy");
        VfxPlayer.PlayEffect(VfxKind.Destruction_Enemy, new Vector3(3, 0, 0), ship.transform);
        // With a parent given, the effect becomes its child yet is placed at the requested world
        // position.
        Assert.Equal("Destruction_Enemy(Clone)", ship.transform.GetChild(0).name);
        Assert.Equal(new Vector3(3, 0, 0), ship.transform.GetChild(0).position);

        Run(0.7f);                  // recycled, still under the ship, which is then destroyed
        Object.Destroy(ship);
        PlayerLoop.Step(Frame);
        GameObject next = VfxPool.Spawn(VfxKind.Destruction_Enemy);
        made.Add(next);
        // The pooled effect was destroyed with the ship, and the pool still returns a live object
        // for that kind.
        Assert.True(next != null);
    }

    [Fact]
    public void ScreenVignette_FlashBrightensRenderersAndRestoresThemAFrameLater()
    {
        GameObject go = Make("Flashed");
        Renderer mesh = Child(go, "Mesh", typeof(MeshRenderer)).GetComponent<Renderer>();
        Renderer glowing = Child(go, "Glow", typeof(MeshRenderer)).GetComponent<Renderer>();
        Renderer sprite = Child(go, "Sprite", typeof(SpriteRenderer)).GetComponent<Renderer>();
        glowing.material.SetFloat("_ColorIntensity", 1f);
        sprite.material.color = new Color(0.1f, 0.2f, 0.1f, 0.5f);
        bool done = false;

        ScreenVignette.FlashRenderers(new[] { mesh, glowing, sprite }, 2f, () => done = true);
        // A factor of 2 on the mesh's default white gives (2, 2, 2) with alpha forced to 1.
        Assert.Equal(new Color(2, 2, 2, 1), mesh.material.color);
        Assert.Equal(Color.white, glowing.material.color);   // brightened through _ColorIntensity instead
        Assert.Equal(0.5f, sprite.material.color.r, 3);
        Assert.Equal(1f, sprite.material.color.a);
        // The callback waits for the restore, one frame later.
        Assert.False(done);

        PlayerLoop.Step(Frame);
        Assert.True(done);
        Assert.Equal(Color.white, mesh.material.color);
        Assert.Equal(Color.white, sprite.material.color);
    }

    [Fact]
    public void ScreenVignette_PulseRaisesTheMainCamerasVignetteThenFadesIt()
    {
        var vignette = ScriptableObject.CreateInstance<Vignette>();
        var profile = ScriptableObject.CreateInstance<PostProcessProfile>();
        profile.settings.Add(vignette);
        // ScreenVignette reaches the vignette through the main camera's PostProcessVolume profile.
        MainCamera().gameObject.AddComponent<PostProcessVolume>().profile = profile;

        int completed = 0;
        ScreenVignette.PulseVignette(0f, () => completed++);
        // A pulse at 0 raises the intensity to 0.6.
        Assert.Equal(0.6f, vignette.intensity.value, 3);
        Run(0.2f);
        ScreenVignette.PulseVignette(0.5f, () => completed++);   // a second pulse, at the floor of 0.35, restarts the fade
        Assert.Equal(0.35f, vignette.intensity.value, 3);
        Run(0.6f);
        // The level is held for at least 0.6 s before fading.
        Assert.Equal(0.35f, vignette.intensity.value, 3);
        Assert.Equal(0, completed);
        Run(1.2f);

        Assert.Equal(0f, vignette.intensity.value);
        // Both pulses complete, so restarting the fade does not drop the first pulse's callback.
        Assert.Equal(2, completed);
    }

    [Fact]
    public void ScreenUtility_BordersOnScreenCentreAndResolutions()
    {
        Borders old = ScreenUtility.ScreenBorders;
        ScreenUtility.ScreenBorders = new Borders { minX = -5, maxX = 5, minY = -10, maxY = 10 };
        MainCamera();
        try
        {
            // Borders span x -5..5 and y -10..10, so (4, 9) is inside and (6, 0) is not.
            Assert.True(ScreenUtility.IsInsideBorders(new Vector3(4, 9, 0)));
            Assert.False(ScreenUtility.IsInsideBorders(new Vector3(6, 0, 0)));
            // TopCenter is (0, maxY, 0).
            Assert.Equal(new Vector3(0, 10, 0), ScreenUtility.TopCenter);
            Assert.True(ScreenUtility.IsOnScreen(new Vector3(500, -900, 0)));
            Assert.False(ScreenUtility.IsOnScreen(new Vector3(600, 0, 0)));
            // The screen centre, 10 units in front of a camera at z = -10, is the origin.
            Assert.Equal(Vector3.zero, ScreenUtility.GetScreenCenterWorld(10));

            ScreenUtility.SetFixedResolution();
            // SetFixedResolution sets 1080 × 1920, windowed.
            Assert.Equal((1080, 1920, false), (Screen.width, Screen.height, Screen.fullScreen));
            ScreenUtility.ApplyLetterboxResolution();   // the device already has the target aspect
            Assert.Equal((1080, 1920, false), (Screen.width, Screen.height, Screen.fullScreen));
        }
        finally
        {
            ScreenUtility.ScreenBorders = old;
            // Borders and the resolution are static, so both are put back for later tests.
            Screen.SetResolution(1080, 1920, true);
        }
    }

    [Fact]
    public void UIRatioAlignUtil_MatchesWidthBelowTheTargetRatioAndHeightAbove()
    {
        // Starts matchWidthOrHeight at 0.5, a value the component never sets, so an untouched
        // scaler shows.
        CanvasScaler Canvas(params (string, object)[] fields)
        {
            GameObject go = Make("Canvas", typeof(CanvasScaler));
            go.GetComponent<CanvasScaler>().matchWidthOrHeight = 0.5f;
            return Inspected<UIRatioAlignUtil>(go, fields).GetComponent<CanvasScaler>();
        }

        Assert.Equal(1f, Canvas().matchWidthOrHeight);   // 1920/1080 is above a target of 0
        // 1920/1080 ≈ 1.78 lies below a target of 1.9, so width is matched.
        Assert.Equal(0f, Canvas(("MiniRation", 2f), ("TargetRation", 1.9f)).matchWidthOrHeight);
        CanvasScaler untouched = Canvas(("TargetRation", 2f));   // above MiniRation
        Assert.Equal(0.5f, untouched.matchWidthOrHeight);
        // The component disables itself when it leaves the scaler as it is.
        Assert.False(untouched.GetComponent<UIRatioAlignUtil>().enabled);
    }

    [Fact]
    public void DestroyOnInvisible_RemovesItsObjectOnceOutsideTheBorders()
    {
        Borders old = ScreenUtility.ScreenBorders;
        ScreenUtility.ScreenBorders = new Borders { minX = -5, maxX = 5, minY = -5, maxY = 5 };
        try
        {
            GameObject inside = Make("Bullet", typeof(DestroyOnInvisible));
            GameObject outside = Make("Stray", typeof(DestroyOnInvisible));
            // x = 9 is past maxX = 5.
            outside.transform.position = new Vector3(9, 0, 0);
            Run(0.2f);
            Assert.True(inside != null);
            // Within four frames the object outside is gone and the one at the origin remains.
            Assert.True(outside == null);

            // y = -6 is below minY = -5.
            inside.transform.position = new Vector3(0, -6, 0);
            Run(0.2f);
            Assert.True(inside == null);
        }
        finally
        {
            ScreenUtility.ScreenBorders = old;
        }
    }

    [Fact]
    public void DestroyByTime_RemovedAfterItsLongestEffect()
    {
        GameObject panel = Make("RuinsPanel", typeof(ScenePanel));
        GameObject smoke = Child(panel, "Smoke", typeof(DestroyByTime));
        // Two particle children with start lifetimes 0.5 s and 2 s.
        foreach (float lifetime in new[] { 0.5f, 2f })
        {
            ParticleSystem.MainModule main = Child(smoke, "Puff", typeof(ParticleSystem)).GetComponent<ParticleSystem>().main;
            main.startLifetime = lifetime;
        }
        GameObject spark = Child(panel, "Spark", typeof(DestroyByTime));   // no particles: its own delay
        spark.GetComponent<DestroyByTime>().delayTime = 0.3f;

        // At 0.4 s the spark, with its own 0.3 s delay, is gone.
        Run(0.4f);
        Assert.True(spark == null);
        // At 1.9 s the smoke remains, so it is not timed by the shorter 0.5 s lifetime.
        Run(1.5f);
        Assert.True(smoke != null);
        // At 2.1 s it is gone, after its longest lifetime of 2 s.
        Run(0.2f);

        Assert.True(smoke == null);
    }

    [Fact]
    public void DestroyByTime_SavedAsRemovedInItsPanel()
    {
        GameObject panel = Make("CellarPanel", typeof(ScenePanel));
        Child(panel, "Crate", typeof(DestroyByTime)).GetComponent<DestroyByTime>().delayTime = 0f;

        PlayerLoop.Step(Frame);

        // The removal is recorded in ProgressData under the panel's name, keyed by the child's
        // name.
        Assert.Equal("1", ProgressData.GetChangedObjFields("CellarPanel")["Crate"]);
    }

    [Fact]
    public void MoveWithTarget_KeepsItsOffsetOrSitsOnTheTargetAndGoesWithIt()
    {
        GameObject target = Make("Ship");
        var follower = Make("Shield").AddComponent<MoveWithTarget>();
        var badge = Make("Badge").AddComponent<MoveWithTarget>();
        follower.target = badge.target = target.transform;
        badge.isSamePosWithTarget = true;
        follower.transform.position = new Vector3(0, 1, 0);
        // The first frame records each offset while the target sits at the origin, so the
        // follower's offset is (0, 1, 0).
        PlayerLoop.Step(Frame);

        target.transform.position = new Vector3(2, 3, 0);
        PlayerLoop.Step(Frame);
        // (2, 3, 0) plus the (0, 1, 0) offset gives (2, 4, 0); the badge with isSamePosWithTarget
        // sits on the target.
        Assert.Equal(new Vector3(2, 4, 0), follower.transform.position);
        Assert.Equal(new Vector3(2, 3, 0), badge.transform.position);

        Object.Destroy(target);
        PlayerLoop.Step(Frame);
        // Two frames: the target's destroy takes effect in the first, and the followers that then
        // find it gone are removed by the second.
        PlayerLoop.Step(Frame);
        Assert.True(follower == null && badge == null);
    }

    [Fact]
    public void DestroyWithTarget_LivesWhileItsTargetLives()
    {
        GameObject target = Make("Boss");
        var hpBar = Make("HpBar").AddComponent<DestroyWithTarget>();
        hpBar.target = target.transform;
        Run(0.2f);
        Assert.True(hpBar != null);

        Object.Destroy(target);
        PlayerLoop.Step(Frame);
        PlayerLoop.Step(Frame);
        Assert.True(hpBar == null);
    }

    [Fact]
    public void CameraFollow_KeepsItsOffsetToTheTarget()
    {
        GameObject player = Make("Player");
        var cam = Make("Follow Cam").AddComponent<CameraFollow>();
        cam.followTarget = player;
        cam.transform.position = new Vector3(0, 2, -10);
        // The first frame records the offset (0, 2, -10) to the player at the origin.
        PlayerLoop.Step(Frame);

        player.transform.position = new Vector3(4, 1, 0);
        PlayerLoop.Step(Frame);

        // The player at (4, 1, 0) plus that offset gives (4, 3, -10).
        Assert.Equal(new Vector3(4, 3, -10), cam.transform.position);
    }

    [Fact]
    public void TouchExt_ADragTurnsItsTarget()
    {
        GameObject model = Make("Model");
        var touch = Make("TouchArea").AddComponent<TouchExt>();
        touch.target = model.transform;
        PlayerLoop.Step(Frame);

        touch.OnDrag(new PointerEventData { delta = new Vector2(10, 0) });

        // A horizontal drag of 10 turns the target -10 degrees about y.
        Assert.True(model.transform.rotation == Quaternion.Euler(0, -10, 0));
    }

    [Fact]
    public void TriggerBox_EnteredShowsHidesRaisesSpawnsTheNextBackgroundAndDropsThePrevious()
    {
        // The next background prefab the box spawns, named by its path "bg_06".
        WritePrefab("Prefabs/Scenes/Scene03/bg/bg_06", "{\"name\": \"bg_06\"}");
        GameObject backgrounds = Make("Backgrounds");
        // bg_05 holds the box and bg_04 is the background before it.
        GameObject bg04 = Child(backgrounds, "bg_04"), bg05 = Child(backgrounds, "bg_05(Clone)");
        GameObject door = Child(bg05, "Door"), crate = Child(bg05, "Crate"), lamp = Child(bg05, "Lamp");
        lamp.SetActive(false);
        TriggerBox box = Child(bg05, "Box", typeof(BoxCollider), typeof(TriggerBox)).GetComponent<TriggerBox>();
        box.path = "bg_06";
        box.appearings = new[] { lamp };
        // door is only hidden, while crate has isDetroy set and is destroyed.
        box.hidings = new[] { new HiddingGO { go = door }, new HiddingGO { go = crate, isDetroy = true } };
        int raised = 0;
        box.OnBoxTrig.AddListener(() => raised++);
        PlayerLoop.Step(Frame);

        // What the physics engine does when a collider enters the box.
        typeof(TriggerBox).GetMethod("OnTriggerEnter", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(box, new object[] { Make("Player", typeof(BoxCollider)).GetComponent<Collider>() });
        PlayerLoop.Step(Frame);

        Assert.True(lamp.activeSelf);
        Assert.False(door.activeSelf);
        Assert.True(door != null);
        Assert.True(crate == null);
        Assert.Equal(1, raised);
        // The new background is spawned under the same parent as the others.
        Assert.NotNull(backgrounds.transform.Find("bg_06(Clone)"));
        Run(2.8f);
        Assert.True(bg04 != null);
        Run(0.3f);
        // The previous background is dropped between 2.8 s and 3.1 s later, while the box's own
        // background stays.
        Assert.True(bg04 == null);
        Assert.True(bg05 != null);
    }

    [Fact]
    public void ErrorListener_AnErrorOpensTheConsoleWhichClearsAndCloses()
    {
        Make("Console", typeof(ErrorListener));
        Debug.Log("all well");
        PlayerLoop.Step(Frame);
        // GUI.Drawn holds what OnGUI drew in the last frame; an ordinary log does not open the
        // console.
        Assert.DoesNotContain("# Console", GUI.Drawn);

        Debug.LogError("boom");
        Debug.LogException(new InvalidOperationException("bang"));
        PlayerLoop.Step(Frame);
        Assert.Contains("# Console", GUI.Drawn);
        Assert.Contains(GUI.Drawn, d => d.StartsWith("boom\n"));
        // Each entry starts with the message followed by a newline; an exception shows its type
        // name before the message.
        Assert.Contains(GUI.Drawn, d => d.StartsWith("InvalidOperationException: bang\n"));

        TapGui(100, 100);   // Clear
        PlayerLoop.Step(Frame);
        // After Clear the console stays open but the entry is gone.
        Assert.Contains("# Console", GUI.Drawn);
        Assert.DoesNotContain(GUI.Drawn, d => d.StartsWith("boom"));

        TapGui(300, 100);   // Close
        PlayerLoop.Step(Frame);
        Assert.DoesNotContain("# Console", GUI.Drawn);
    }

    [Fact]
    public void SdkTest_EachDebugButtonCallsSdkMgrWhichHandsItToTheSdk()
    {
        Make("SdkMgr", typeof(SdkMgr));
        Make("SdkTest", typeof(SdkTest));
        PlayerLoop.Step(Frame);

        string[] buttons = { "Init", "Login", "Logout", "Pay", "GameCenter" };
        // Buttons are stacked 200 pixels apart from y = 50, so button i is tapped at (150, 200 i +
        // 50) in IMGUI coordinates.
        for (int i = 0; i < buttons.Length; i++) TapGui(150, 200 * i + 50);
        SdkMgr.Instance.ReceiveSdkNotification("paid");

        // Exactly one log per button, in order, leaving out the start-up line ending in "Start ".
        Assert.Equal(buttons.Select(b => "Unity SdkTest " + b + " "), logs.Select(l => l.text).Where(t => t.StartsWith("Unity SdkTest ") && !t.EndsWith("Start ")));
        Assert.DoesNotContain(logs, l => l.type == LogType.Exception);
        // The notification comes back through SdkMgr as a plain log.
        Assert.Contains((LogType.Log, "Unity  ReceiveNotifFromSdk paid"), logs);
    }

    [Fact]
    public void FPSCounter_ShowsTheFramesOfEachHalfSecond()
    {
        Text text = Make("FPS", typeof(Text), typeof(UnityStandardAssets.Utility.FPSCounter)).GetComponent<Text>();

        // Three 0.3 s frames, 0.9 s in all.
        for (int i = 0; i < 3; i++) PlayerLoop.Step(0.3f);

        Assert.Equal("6 FPS", text.text);
    }

    [Fact]
    public void MonoEventCaller_RaisesAnEventForEachLoopCallback()
    {
        var raised = new List<string>();
        UnityAction update = () => raised.Add("Update"), fixedUpdate = () => raised.Add("FixedUpdate"),
            late = () => raised.Add("LateUpdate"), gui = () => raised.Add("OnGUI");
        MonoEventCaller caller = MonoEventCaller.Instance;
        caller.UpdateEvent += update;
        caller.FixedUpdateEvent += fixedUpdate;
        caller.LateUpdateEvent += late;
        caller.GuiEvent += gui;

        PlayerLoop.Step(Frame);
        // The caller is shared, so handlers are removed right after the one step.
        caller.UpdateEvent -= update;
        caller.FixedUpdateEvent -= fixedUpdate;
        caller.LateUpdateEvent -= late;
        caller.GuiEvent -= gui;

        // One step raises each event once, in this order.
        Assert.Equal(new[] { "FixedUpdate", "Update", "LateUpdate", "OnGUI" }, raised);
    }

    [Fact]
    public void DontDestoryOnLoadAndAGlobalSingletonMono_AreKeptAcrossSceneLoads()
    {
        // The private field is set before Awake, as the inspector would.
        var kept = Inspected<Utage.DontDestoryOnLoad>(Make("Kept"), ("dontDestoryOnLoad", true));
        var plain = Inspected<Utage.DontDestoryOnLoad>(Make("Plain"));
        MonoEventCaller caller = MonoEventCaller.Instance;

        SceneManager.LoadScene("Next");
        PlayerLoop.Step(Frame);

        Assert.True(kept != null);
        Assert.True(plain == null);
        // The MonoEventCaller singleton survives the load as the same instance.
        Assert.Same(caller, MonoEventCaller.Instance);
        Assert.True(caller != null);
    }

    [Fact]
    public void TimeUtil_GivesScaledOrUnscaledTime()
    {
        // Read before the step to compare against after it.
        float time = TimeUtil.GetTime(), unscaled = TimeUtil.GetTime(true);
        Time.timeScale = 0f;
        try
        {
            PlayerLoop.Step(Frame);
        }
        finally
        {
            // timeScale is static, so it is restored even if the step throws.
            Time.timeScale = 1f;
        }

        // With timeScale 0, the scaled delta is 0 while the unscaled one is a whole Frame.
        Assert.Equal((0f, Frame), (TimeUtil.GetDeltaTime(), TimeUtil.GetDeltaTime(true)));
        Assert.Equal(time, TimeUtil.GetTime());
        // Four decimals of tolerance cover float error in the running sum.
        Assert.Equal(unscaled + Frame, TimeUtil.GetTime(true), 4);
    }

    [Fact]
    public void Logger_LogCallsVanishWithoutEnableMyLoggerWhileInvokeRuns()
    {
        int evaluated = 0, invoked = 0;
        string passed = null;

        Logger.Log(evaluated++);
        Logger.LogWarning(evaluated++);
        Logger.LogError(evaluated++);
        Logger.Invoke(() => invoked++);
        Logger.InvokeWith<string>(s => passed = s, "arg");

        // evaluated staying 0 means the argument expressions were never run, not only that nothing
        // was printed; Invoke and InvokeWith still call their delegates.
        Assert.Equal((0, 1, "arg"), (evaluated, invoked, passed));
    }

    [Fact]
    public void EngineBootstrapper_KeepsOneGameEngineAndReadiesPanelManager()
    {
        UiRoot();
        EngineBootstrapper.Instance.Init();
        SceneManager.LoadScene("Menu");
        PlayerLoop.Step(Frame);
        Transform root = UiRoot();   // the scene's own root, if it was the one found, went with it
        EngineBootstrapper.Instance.Init();

        // A second Init after the scene load leaves one GameEngine, not two.
        Assert.Single(Object.FindObjectsOfType<GameEngine>());
        GameObject panel = PanelManager.Instance.LoadPanelInLayer("Prefabs/VFX/Hit", UILayer.Popup);
        made.Add(panel);
        // LoadPanelInLayer parents the new panel under the root's layer child of that name.
        Assert.Same(root.Find("Popup"), panel.transform.parent);
    }

    [Fact]
    public void WindowManager_OpensWindowsInTheNormalLayerAndClosesThemFromBtnCloseOneOrAll()
    {
        Transform normal = UiRoot().Find("Normal");
        // The close button's Image is the Graphic its Button finds as target.
        WritePrefab("ComponentTests/Window", "{\"name\": \"Window\", \"children\": [{\"name\": \"btnClose\", \"components\": [{\"type\": \"Image\"}, {\"type\": \"Button\"}]}]}");
        TestWindow[] windows = Enumerable.Range(0, 4).Select(_ => WindowManager.Instance.CreateWindow<TestWindow>()).ToArray();
        foreach (TestWindow w in windows) w.Show("ComponentTests/Window");
        // Each window's panel goes under the Normal layer.
        Assert.All(windows, w => Assert.Same(normal, w.Panel.transform.parent));

        // Tap returns true only if the button is active, interactable and not blocked by a
        // CanvasGroup, so the close button is live.
        Assert.True(windows[0].Panel.transform.Find("btnClose").GetComponent<Button>().Tap());
        WindowManager.Instance.Close(windows[1]);
        PlayerLoop.Step(Frame);
        // The tapped window and the one closed by reference are gone after a frame; the other two
        // remain.
        Assert.Equal(new[] { true, true, false, false }, windows.Select(w => w.Panel == null));

        WindowManager.Instance.CloseAll();
        PlayerLoop.Step(Frame);
        Assert.All(windows, w => Assert.True(w.Panel == null));
    }

    [Fact]
    public void DiskAssetBundleLoader_InstantiatesFromItsBundlesAndReloadsTheFirst()
    {
        string streaming = Application.streamingAssetsPath;
        WriteFile(@"E:\GameDemo\AssetBundleDemo\AssetBundles\StandaloneWindows\" + "cc", "{\"assets\": {\"cube\": {\"name\": \"cube\"}}}");
        WriteFile(Path.Combine(streaming, "StandaloneWindows"), "{\"dependencies\": {\"capsule\": [\"dep\"]}}");
        WriteFile(Path.Combine(streaming, "dep"), "{\"assets\": {}}");
        WriteFile(Path.Combine(streaming, "capsule"), "{\"assets\": {\"capsule\": {\"name\": \"capsule\"}}}");
        WriteFile(Path.Combine(streaming, "plane.abc"), "{\"assets\": {\"plane\": {\"name\": \"plane\"}, \"quad\": {\"name\": \"quad\"}}}");
        GameObject loader = Make("Bundles", typeof(DiskAssetBundleLoader));

        PlayerLoop.Step(Frame);
        List<GameObject> clones = new[] { "cube", "capsule", "plane", "quad" }.Select(n => GameObject.Find(n + "(Clone)")).ToList();
        made.AddRange(clones);
        Assert.All(clones, c => Assert.True(c != null));
        // The loader logs capsule's dependencies as read from the manifest.
        Assert.Contains((LogType.Log, "depencies of capsule: dep, "), logs);
        Run(0.6f);
        Assert.Contains((LogType.Log, "-- end Start --"), logs);
        Run(1.5f);

        GameObject reloaded = Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Last(g => g.name == "cube(Clone)");
        made.Add(reloaded);
        Assert.NotSame(clones[0], reloaded);
        // About 2 s in, a new cube clone appears at (1, 1, 1), distinct from the first.
        Assert.Equal(new Vector3(1, 1, 1), reloaded.transform.position);

        Object.Destroy(loader);     // as the scene unloads; a new scene's loader loads the bundles again
        PlayerLoop.Step(Frame);
        Make("Bundles", typeof(DiskAssetBundleLoader));
        PlayerLoop.Step(Frame);
        List<GameObject> again = Object.FindObjectsOfType<Transform>().Select(t => t.gameObject)
            .Where(g => g.name.EndsWith("(Clone)")).Except(made.OfType<GameObject>()).ToList();
        made.AddRange(again);
        Assert.Contains(again, g => g.name == "capsule(Clone)");
        // Loading the same bundles a second time logs no error or exception.
        Assert.DoesNotContain(logs, l => l.type == LogType.Error || l.type == LogType.Exception);
    }
}

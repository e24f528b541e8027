/*
 * Tests the game's core helpers through xUnit: hashing, a binary stream, a recursive directory
 * copy, a listener broadcaster, a state machine, an event bus, frame-driven callbacks and
 * coroutines, saved progress, flag bits and puzzle helpers. Engine-bound tests move time forward
 * by calling PlayerLoop.Step with a fixed delta, so Update and coroutine work runs on the test
 * thread, one frame per call. Several tests touch static state that outlives a test, such as the
 * event bus table, the MonoLizer singleton, the ProgressData cache, StateFlags and Time.timeScale.
 * They restore it in finally blocks or use GUID-suffixed names so they cannot collide with one
 * another.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>
/// Module-level setup that the runtime runs when the test assembly loads, before any test body.
/// </summary>
internal static class CoreTestsSetup
{
    // ProgressData loads its static cache once, so the save folder is fixed before any test runs
    // (kept as is when the environment or another test file already chose one).
    [ModuleInitializer]
    internal static void SetSaveFolder()
    {
        // The GUID-named temp folder gives each run its own save location, so a save file left by
        // an earlier run cannot feed stale entries into the ProgressData assertions.
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH")))
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH",
                Path.Combine(Path.GetTempPath(), "CoreTests_" + Guid.NewGuid().ToString("N")));
    }
}

/// <summary>
/// Has no fields of its own. Shared state lives in statics of the tested types, so tests that
/// change it put it back themselves.
/// </summary>
public class CoreTests
{
    // ---------- Md5Hash ----------

    [Theory]
    [InlineData("", "d41d8cd98f00b204e9800998ecf8427e")]
    [InlineData("a", "0cc175b9c0f1b6a831c399e269772661")]
    [InlineData("abc", "900150983cd24fb0d6963f7d28e17f72")]
    [InlineData("message digest", "f96b697d7cb7938d525a2f31aaf161d0")]
    [InlineData("abcdefghijklmnopqrstuvwxyz", "c3fcd3d76192e4007dfb496cca67e13b")]
    [InlineData("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789", "d16d604df7ca152656fd5eb070dd5976")]
    [InlineData("12345678901234567890123456789012345678901234567890123456789012345678901234567890", "57edf4a22be3c955ac49da2e2107b67a")]
    // 56 bytes: the one length (mod 64) where the padding needs a whole extra block.
    [InlineData("abcdbcdecdefdefgefghfghighijhijkijkljklmklmnlmnomnopnopq", "8215ef0796a20bcaaae116d3876c664a")]
    public void Md5Hash_GivesTheStandardDigests(string text, string digest)
    {
        // The comparison is an exact string match, so the hash string must be lowercase hex with
        // no separators to pass.
        Assert.Equal(digest, Md5Hash.ComputeHashString(text));
    }

    // ---------- MyMemoryStream ----------

    [Fact]
    public void MyMemoryStream_ReadsBackEachKindItWrites()
    {
        // An ASCII 'x' takes one byte in UTF-8, so this string sits exactly on the byte limit that
        // the next test shows WriteString enforces.
        string longText = new string('x', ushort.MaxValue);
        byte[] bytes;
        using (var w = new MyMemoryStream())
        {
            // Minimum, maximum and sign-bit values catch byte-order and sign-extension mistakes in
            // each write/read pair.
            w.WriteInt16(short.MinValue);
            w.WriteUInt16(ushort.MaxValue);
            w.WriteInt32(-123456789);
            w.WriteUInt32(uint.MaxValue);
            w.WriteInt64(long.MinValue);
            w.WriteUInt64(ulong.MaxValue);
            w.WriteSingle(3.25f);
            // One third has no exact binary form, so an exact Equal shows the double round-trips
            // bit for bit.
            w.WriteDouble(-1.0 / 3);
            w.WriteBool(true);
            w.WriteBool(false);
            // Mixes multi-byte and single-byte characters. If the stored length counted characters
            // instead of bytes, the strings after it would be misread.
            w.WriteString("小哥1号 ok");
            // An empty string must come back as empty, not null, and must not shift the following
            // reads.
            w.WriteString("");
            w.WriteString(longText); // exactly the 65535-byte limit
            // The bytes are taken before the using block disposes the writer.
            bytes = w.ToArray();
        }

        // The byte-array constructor starts reading at position 0, so no seek is needed before the
        // first read.
        using (var r = new MyMemoryStream(bytes))
        {
            // Reads must follow the exact order of the writes, since each read consumes the bytes
            // of the matching write.
            Assert.Equal(short.MinValue, r.ReadInt16());
            Assert.Equal(ushort.MaxValue, r.ReadUInt16());
            Assert.Equal(-123456789, r.ReadInt32());
            Assert.Equal(uint.MaxValue, r.ReadUInt32());
            Assert.Equal(long.MinValue, r.ReadInt64());
            Assert.Equal(ulong.MaxValue, r.ReadUInt64());
            Assert.Equal(3.25f, r.ReadSingle());
            Assert.Equal(-1.0 / 3, r.ReadDouble());
            Assert.True(r.ReadBool());
            Assert.False(r.ReadBool());
            Assert.Equal("小哥1号 ok", r.ReadString());
            Assert.Equal("", r.ReadString());
            Assert.Equal(longText, r.ReadString());
            // Position equal to Length shows the reads consumed every written byte, with nothing
            // left over.
            Assert.Equal(r.Length, r.Position);
            // Reading past the end gives false rather than throwing.
            Assert.False(r.ReadBool()); // end of stream
        }
    }

    [Fact]
    public void MyMemoryStream_RefusesTextOverTheLengthLimit_WithoutWritingAnything()
    {
        using (var s = new MyMemoryStream())
        {
            // 21846 three-byte characters = 65538 bytes, although far fewer than 65535 characters.
            Assert.Throws<InvalidCastException>(() => s.WriteString(new string('号', 21846)));
            // Length still 0 shows the limit is checked before any byte is written, so a refused
            // string leaves no partial record behind.
            Assert.Equal(0, s.Length);
        }
    }

    // ---------- DirectoryCopy ----------

    [Fact]
    public void DirectoryCopy_CopiesMatchingFilesOfTheWholeTree()
    {
        // A unique root lets the finally block delete the whole tree without touching any other
        // test's files.
        string root = Path.Combine(Path.GetTempPath(), "CoreTests_copy_" + Guid.NewGuid().ToString("N"));
        string src = Path.Combine(root, "src");
        string dst = Path.Combine(root, "dst");
        try
        {
            // Two levels of nesting check that the copy recurses past the first subfolder.
            Directory.CreateDirectory(Path.Combine(src, "sub", "deeper"));
            File.WriteAllText(Path.Combine(src, "a.txt"), "A");
            // b.log does not match the ".txt" filter and must not be copied.
            File.WriteAllText(Path.Combine(src, "b.log"), "B");
            File.WriteAllText(Path.Combine(src, "sub", "c.txt"), "C");
            File.WriteAllText(Path.Combine(src, "sub", "deeper", "d.txt"), "D");
            Directory.CreateDirectory(dst);
            // A file already sitting at a target name checks that the copy replaces it rather than
            // skipping it or failing.
            File.WriteAllText(Path.Combine(dst, "a.txt.bak"), "old");

            // The third argument filters by extension and the fourth is appended to each copied
            // name, so src/a.txt becomes dst/a.txt.bak. True means the copy succeeded.
            Assert.True(DirectoryCopy.CopyDirectory(src, dst, ".txt", ".bak"));

            Assert.Equal("A", File.ReadAllText(Path.Combine(dst, "a.txt.bak"))); // overwritten
            Assert.Equal("C", File.ReadAllText(Path.Combine(dst, "sub", "c.txt.bak")));
            Assert.Equal("D", File.ReadAllText(Path.Combine(dst, "sub", "deeper", "d.txt.bak")));
            // Relative paths with backslashes turned into slashes, sorted ordinally, give the same
            // list on any OS.
            var copied = Directory.GetFiles(dst, "*", SearchOption.AllDirectories)
                .Select(f => Path.GetRelativePath(dst, f).Replace('\\', '/')).OrderBy(f => f, StringComparer.Ordinal);
            // Exactly three files: b.log is left out, and the old a.txt.bak is replaced, not
            // duplicated.
            Assert.Equal(new[] { "a.txt.bak", "sub/c.txt.bak", "sub/deeper/d.txt.bak" }, copied);

            // A missing source gives false when the optional arguments keep their defaults.
            Assert.False(DirectoryCopy.CopyDirectory(Path.Combine(root, "missing"), Path.Combine(root, "out")));
            // A failed copy must not leave an empty destination folder behind.
            Assert.False(Directory.Exists(Path.Combine(root, "out")));
        }
        finally
        {
            if (Directory.Exists(root)) Directory.Delete(root, true);
        }
    }

    // ---------- Broadcaster ----------

    private sealed class Counter : Broadcaster.IListener
    {
        /// <summary>
        /// Number of deliveries this listener has received.
        /// </summary>
        public int Count;
        /// <summary>
        /// Runs inside Receive, so a test can change the listener list in the middle of a
        /// broadcast.
        /// </summary>
        public Action OnReceive;
        public void Receive(Notification message) { Count++; OnReceive?.Invoke(); }
    }

    [Fact]
    public void Broadcaster_NotifiesEachListenerOnce_UntilRemoved()
    {
        var b = new Broadcaster();
        var first = new Counter();
        var late = new Counter();
        // late is only added while first is being notified, which tests changing the list during
        // Notify.
        first.OnReceive = () => b.AddListener(late); // subscribes during Notify
        b.AddListener(first);
        // The second add is ignored, shown by first.Count being 1 after one Notify.
        b.AddListener(first);
        // A null pushed straight into the public list must be skipped by Notify rather than throw.
        b.Listeners.Add(null);

        b.Notify(new Notification());
        Assert.Equal(1, first.Count);
        // late was appended during the pass and still got this notification, so iteration reaches
        // items added while it runs.
        Assert.Equal(1, late.Count); // reached in the same pass

        b.RemoveListener(first);
        b.Notify(new Notification());
        Assert.Equal(1, first.Count);
        Assert.Equal(2, late.Count);

        var leaving = new Counter();
        leaving.OnReceive = () => b.RemoveListener(leaving); // unsubscribes during Notify
        // The list is now null, late. Putting leaving just before late means its removal during
        // its own delivery shifts late down one slot.
        b.Listeners.Insert(b.Listeners.IndexOf(late), leaving);
        b.Notify(new Notification());
        Assert.Equal(1, leaving.Count);
        // late reaching 3 shows the removal did not make Notify skip the listener after it.
        Assert.Equal(3, late.Count); // the one after it is not skipped

        b.ClearListeners();
        b.Notify(new Notification());
        // After ClearListeners nothing is delivered, so late stays at 3.
        Assert.Equal(3, late.Count);
    }

    // ---------- StateMachine ----------

    private sealed class RecordingState : AnimState
    {
        /// <summary>
        /// Shared with the test, so calls from several states land in one ordered log.
        /// </summary>
        public readonly List<string> Calls;
        private readonly string tag;
        /// <summary>
        /// Every instance uses the PlayerIdle key, so registering a second one replaces the first
        /// in the same slot.
        /// </summary>
        public RecordingState(string tag, List<string> calls) { this.tag = tag; Calls = calls; Key = PlayerState.PlayerIdle; }
        public override void OnEnter() => Calls.Add(tag + ".Enter");
        public override void OnTick() => Calls.Add(tag + ".Tick");
        public override void OnExit() => Calls.Add(tag + ".Exit");
    }

    [Fact]
    public void StateMachine_EntersOnce_AndTicksTheCurrentState()
    {
        var calls = new List<string>();
        var sm = new StateMachine();
        sm.Register(new RecordingState("idle", calls));

        // A Tick before any state is entered must add nothing to the log.
        sm.Tick(); // nothing entered yet
        sm.ChangeState((sbyte)PlayerState.PlayerIdle);
        sm.ChangeState((sbyte)PlayerState.PlayerIdle); // already current
        // Max lies past the registered keys, so this change is ignored: idle gets no Exit and no
        // exception is thrown.
        sm.ChangeState((sbyte)PlayerState.Max); // past the registered states
        sm.Tick();
        // Exactly one Enter then one Tick: the repeated change re-entered nothing.
        Assert.Equal(new[] { "idle.Enter", "idle.Tick" }, calls);

        calls.Clear();
        sm.Register(new RecordingState("other", calls)); // same key replaces the slot
        sm.Tick();
        // Only other.Tick: replacing the slot runs neither idle.Exit nor other.Enter, and Tick
        // goes to whatever now fills the current slot.
        Assert.Equal(new[] { "other.Tick" }, calls);
    }

    // ---------- EventBus with EventCenterDemo ----------

    private static List<Delegate> PlayerDeadHandlers()
    {
        // Reads the bus's private static table by reflection.
        var field = typeof(EventBus).GetField("listeners", BindingFlags.NonPublic | BindingFlags.Static);
        var table = (Dictionary<GameEvent, List<Delegate>>)field.GetValue(null);
        // ToList takes a copy, so later subscriptions do not change a list already counted. A
        // missing key counts as no handlers.
        return table.TryGetValue(GameEvent.PlayerDead, out var list) ? list.ToList() : new List<Delegate>();
    }

    [Fact]
    public void EventBus_DeliversPlayerDeadToTheDemo_UntilItIsDestroyed()
    {
        const string plainMsg = "- Player Dead msg received - ";
        // Passing true makes a missing SomePlayer type fail the test at once instead of giving
        // null.
        Type somePlayerType = typeof(EventCenterDemo).Assembly.GetType("SomePlayer", true);
        MethodInfo decreaseHealth = somePlayerType.GetMethod("DecreaseHealth", BindingFlags.Instance | BindingFlags.NonPublic);
        // A unique hero name lets this hero's typed-handler log lines be told apart from those of
        // any other player.
        string heroName = "Hero_" + Guid.NewGuid().ToString("N");
        string heroMsg = heroName + plainMsg;
        var logs = new List<string>();
        Application.LogCallback capture = (text, stack, type) => logs.Add(text);
        // Logging is forced on so the messages reach the callback. The old setting is put back in
        // finally.
        bool logWas = Debug.unityLogger.logEnabled;
        Debug.unityLogger.logEnabled = true;
        Application.logMessageReceived += capture;
        var demoGo = new GameObject("EventBusDemo");
        var heroGo = new GameObject(heroName);
        try
        {
            // Handlers from other objects may already be subscribed and log the same plain text,
            // so their counts are added to the expected totals.
            int othersPlain = PlayerDeadHandlers().Count(d => d.Method.Name == "OnPlayerDead");
            int othersTyped = PlayerDeadHandlers().Count(d => d.Method.Name == "OnSomePlayerDead");
            var demo = demoGo.AddComponent<EventCenterDemo>();
            Component hero = heroGo.AddComponent(somePlayerType);
            // Adding the component alone does not subscribe it.
            Assert.DoesNotContain(PlayerDeadHandlers(), d => d.Target == (object)demo);

            // One frame lets the engine run Start on the new components.
            PlayerLoop.Step(0.02f); // Start registers both handlers
            // Two entries target the demo: the plain OnPlayerDead handler and the typed
            // OnSomePlayerDead handler.
            Assert.Equal(2, PlayerDeadHandlers().Count(d => d.Target == (object)demo));

            decreaseHealth.Invoke(hero, new object[] { 0 }); // hp 0: not dead yet
            Assert.DoesNotContain(plainMsg, logs);
            decreaseHealth.Invoke(hero, new object[] { 1 }); // hp -1: broadcasts both forms
            // Each subscribed plain handler logs the message once, so the demo adds exactly one to
            // the others' count.
            Assert.Equal(othersPlain + 1, logs.Count(l => l == plainMsg));
            Assert.Equal(othersTyped + 1, logs.Count(l => l == heroMsg));

            // Destroy takes effect only at the end of a frame, so one Step is needed before the
            // unsubscription shows.
            UnityEngine.Object.Destroy(demoGo);
            PlayerLoop.Step(0.02f);
            Assert.DoesNotContain(PlayerDeadHandlers(), d => d.Target == (object)demo);

            logs.Clear();
            decreaseHealth.Invoke(hero, new object[] { 1 });
            // After the demo is gone, the counts fall back to the other subscribers alone.
            Assert.Equal(othersPlain, logs.Count(l => l == plainMsg));
            Assert.Equal(othersTyped, logs.Count(l => l == heroMsg));
        }
        finally
        {
            Application.logMessageReceived -= capture;
            Debug.unityLogger.logEnabled = logWas;
            UnityEngine.Object.Destroy(demoGo);
            UnityEngine.Object.Destroy(heroGo);
            // Flushes the deferred destruction so no test object lingers into another test.
            PlayerLoop.Step(0.02f);
        }
    }

    // ---------- MonoLizer and CoroutineUtil on the engine's frames ----------

    /// <summary>A plain behaviour that hosts coroutines for the CoroutineUtil owner branch.</summary>
    private sealed class Host : MonoBehaviour { }

    /// <summary>
    /// Forces timeScale to 1 so the seconds passed to Step equal game-time seconds. The old scale
    /// is restored even if the body throws.
    /// </summary>
    private static void WithNormalTime(Action body)
    {
        float scale = Time.timeScale;
        Time.timeScale = 1f;
        try { body(); }
        finally { Time.timeScale = scale; }
    }

    /// <summary>
    /// Runs count frames, each with the given delta, so total time is count × seconds.
    /// </summary>
    private static void Frames(int count, float seconds)
    {
        for (int i = 0; i < count; i++) PlayerLoop.Step(seconds);
    }

    [Fact]
    public void MonoLizer_RunsUpdateCallbacksEveryFrame_UntilRemoved()
    {
        int calls = 0;
        UnityEngine.Events.UnityAction tick = () => calls++;
        // The callback goes onto a shared singleton, so it is removed in finally even if an
        // assertion fails.
        MonoLizer.Instance.AddUpdateCallback(tick);
        try
        {
            Frames(3, 0.02f);
            // One call per frame: 3 frames give 3 calls.
            Assert.Equal(3, calls);
        }
        finally
        {
            MonoLizer.Instance.RemoveUpdateCallback(tick);
        }
        Frames(2, 0.02f);
        // Once removed, two more frames add no calls.
        Assert.Equal(3, calls);
    }

    [Fact]
    public void InvokeAfterDelay_FiresOnceGameTimeReachesTheDelay_AndNotBefore() => WithNormalTime(() =>
    {
        int fired = 0;
        // Delay 0.5 s: after two 0.2 s frames (0.4 s) nothing has fired. The third frame reaches
        // 0.6 s and fires it, and later frames never fire it again.
        CoroutineUtil.InvokeAfterDelay(0.5f, () => fired++);
        Frames(2, 0.2f); // 0.4 s
        Assert.Equal(0, fired);
        Frames(1, 0.2f); // 0.6 s
        Assert.Equal(1, fired);
        Frames(5, 0.2f);
        Assert.Equal(1, fired);
    });

    [Theory]
    [InlineData(false)] // hosted by MonoLizer
    [InlineData(true)]  // hosted by the given owner
    public void InvokeAfterDelay_CountsOnlyFramesWhileTheConditionHolds(bool withOwner) => WithNormalTime(() =>
    {
        var ownerGo = new GameObject("DelayOwner");
        try
        {
            // A null owner leaves hosting to MonoLizer. Otherwise the Host component runs the
            // coroutine.
            var owner = withOwner ? ownerGo.AddComponent<Host>() : null;
            bool open = false;
            int fired = 0;
            // The condition reads open through the closure, so flipping the local later changes
            // what the coroutine sees.
            CoroutineUtil.InvokeAfterDelay(0.3f, () => fired++, () => open, owner);
            // Five frames with the condition false count no time toward the 0.3 s delay.
            Frames(5, 0.2f); // 1 s with the condition false
            Assert.Equal(0, fired);
            open = true;
            Frames(4, 0.2f);
            // Once open, four 0.2 s frames (0.8 s) pass the 0.3 s delay, and the action has run
            // exactly once.
            Assert.Equal(1, fired);
        }
        finally
        {
            // Destroying the owner ends anything it still hosts. The Step lets the destruction
            // happen.
            UnityEngine.Object.Destroy(ownerGo);
            PlayerLoop.Step(0.02f);
        }
    });

    [Fact]
    public void InvokeRepeated_CallsOncePerInterval_ExactlyRepeatsTimes() => WithNormalTime(() =>
    {
        int calls = 0;
        // Interval 0.2 s, 3 repeats. The first 0.25 s frame already passes one interval, so one
        // call follows.
        CoroutineUtil.InvokeRepeated(0.2f, 3, () => calls++);
        Frames(1, 0.25f);
        Assert.Equal(1, calls);
        Frames(6, 0.25f);
        // Seven frames give 1.75 s, enough for more than three intervals, yet the count stops at
        // 3.
        Assert.Equal(3, calls);
    });

    [Fact]
    public void InvokeRepeated_WithNoLimit_RunsUntilItsOwnerIsDestroyed() => WithNormalTime(() =>
    {
        var ownerGo = new GameObject("RepeatOwner");
        var owner = ownerGo.AddComponent<Host>();
        int calls = 0;
        // A repeat count of 0 means no limit. Each 0.25 s frame passes one 0.2 s interval, so five
        // frames give five calls.
        CoroutineUtil.InvokeRepeated(0.2f, 0, () => calls++, owner);
        Frames(5, 0.25f);
        Assert.Equal(5, calls);
        // DestroyImmediate removes the owner at once, so its coroutine stops without waiting for a
        // frame. The next three frames add nothing.
        UnityEngine.Object.DestroyImmediate(ownerGo);
        Frames(3, 0.25f);
        Assert.Equal(5, calls);
    });

    // ---------- ProgressData and SaveData in the save file ----------

    [Fact]
    public void ProgressData_WritesEachChangeToTheSaveFile()
    {
        // GUID-suffixed names keep these entries apart from other tests sharing the same save file
        // and static cache.
        string id = Guid.NewGuid().ToString("N");
        string item = "item_" + id, pzl = "pzl_" + id, stage = "stage_" + id, btn = "btn_" + id;

        ProgressData.AddItem(item);
        ProgressData.AddItem(item); // duplicate ignored
        // The file is read right after AddItem, so each change is written through at once, not at
        // exit.
        Assert.Single(SaveData.LoadValue<List<string>>(SaveData.ItemsKey), i => i == item);
        ProgressData.RemoveItem(item);
        Assert.DoesNotContain(item, SaveData.LoadValue<List<string>>(SaveData.ItemsKey));
        // Added back so the read-back below can find it.
        ProgressData.AddItem(item);

        ProgressData.AddSolvePzl(pzl);
        ProgressData.SetChangedObj(stage, "Door", "Open");
        // A second value for the same stage and object replaces the first.
        ProgressData.SetChangedObj(stage, "Door", "Closed");
        ProgressData.SetChangedObj(stage, "Lamp", "On");
        ProgressData.SetLastStage(stage);
        // With true the live table is returned as is, so this edit changes the table ProgressData
        // holds.
        ProgressData.GetBtnStates(true)[btn] = 3;
        // The edit went straight into the dictionary and through no setter, so SaveBtnStates is
        // what puts it in the file.
        ProgressData.SaveBtnStates();

        // Read back from the file itself, as a fresh start of the game would.
        Assert.Contains(item, SaveData.LoadValue<List<string>>(SaveData.ItemsKey));
        Assert.Contains(pzl, SaveData.LoadValue<List<string>>(SaveData.SolvePzlsKey));
        var changed = SaveData.LoadValue<Dictionary<string, Dictionary<string, string>>>(SaveData.ChangedObjsKey);
        // Door keeps its later value, Closed, and Lamp sits beside it under the same stage.
        Assert.Equal(new Dictionary<string, string> { ["Door"] = "Closed", ["Lamp"] = "On" }, changed[stage]);
        Assert.Equal(stage, SaveData.LoadValue<string>(SaveData.LastStageKey));
        Assert.Equal(3, SaveData.LoadValue<Dictionary<string, int>>(SaveData.BtnStatesKey)[btn]);
        // An unknown stage gives null, not an empty dictionary.
        Assert.Null(ProgressData.GetChangedObjFields("no_such_stage_" + id));

        // A fresh game empties the table in memory but leaves the saved one alone.
        Assert.Empty(ProgressData.GetBtnStates(false));
        // The saved value is still 3 after the in-memory table was emptied.
        Assert.Equal(3, SaveData.LoadValue<Dictionary<string, int>>(SaveData.BtnStatesKey)[btn]);
    }

    [Fact]
    public void ProgressData_ClearProgress_WipesMemoryAndSaveFile()
    {
        string id = Guid.NewGuid().ToString("N");
        ProgressData.AddItem("item_" + id);
        ProgressData.AddSolvePzl("pzl_" + id);
        ProgressData.SetChangedObj("stage_" + id, "Door", "Open");
        ProgressData.SetLastStage("stage_" + id);
        // Written directly through SaveData, not through ProgressData, to check that clearing
        // reaches keys outside the progress data too.
        SaveData.SaveValue("other_" + id, 7);

        ProgressData.ClearProgress();

        Assert.Empty(ProgressData.GetItems());
        Assert.Empty(ProgressData.GetSolvePzls());
        Assert.Empty(ProgressData.GetChangedObjs());
        Assert.Empty(ProgressData.GetBtnStates(true));
        // The last stage resets to an empty string, not null.
        Assert.Equal("", ProgressData.GetLastStage());
        // No keys remain in the save, including the one written only through SaveData.
        Assert.Empty(ES3.GetKeys());
        Assert.False(SaveData.HasKey("other_" + id));
        // With the key gone, LoadValue returns the default it was given.
        Assert.Equal(-1, SaveData.LoadValue("other_" + id, -1));
        Assert.True(ES3.FileExists()); // keys are removed one by one; the file stays
    }

    // ---------- StateFlags ----------

    [Fact]
    public void StateFlags_AddAndClearEachBitIndependently()
    {
        // The flags are static and shared, so their old state is recorded, cleared so the test
        // starts empty, and restored in finally.
        bool hadFirst = StateFlags.HasFirstFlag, hadSecond = StateFlags.HasSecondFlag;
        if (hadFirst) StateFlags.Clear(StateFlags.FlagFirst);
        if (hadSecond) StateFlags.Clear(StateFlags.FlagSecond);
        try
        {
            Assert.True(StateFlags.IsEmpty);
            // OR-ing the two flags sets both in one call.
            StateFlags.AddFlags(StateFlags.FlagFirst | StateFlags.FlagSecond);
            StateFlags.AddFlags(StateFlags.FlagFirst); // already set: stays set
            Assert.True(StateFlags.HasFirstFlag && StateFlags.HasSecondFlag);

            StateFlags.Clear(StateFlags.FlagFirst);
            Assert.False(StateFlags.HasFirstFlag);
            Assert.True(StateFlags.HasSecondFlag);
            // Clearing one bit leaves the other, so the flags are not empty.
            Assert.False(StateFlags.IsEmpty);

            StateFlags.Clear(StateFlags.FlagSecond);
            Assert.True(StateFlags.IsEmpty);
        }
        finally
        {
            StateFlags.Clear(StateFlags.FlagFirst | StateFlags.FlagSecond);
            // Puts back only the flags that were set before. With neither, this adds 0 and changes
            // nothing.
            StateFlags.AddFlags((hadFirst ? StateFlags.FlagFirst : 0) | (hadSecond ? StateFlags.FlagSecond : 0));
        }
    }

    // ---------- PuzzleUtil ----------

    [Theory]
    [InlineData(1, false, 3, 1)] // middle value: the next one
    [InlineData(9, false, 1, 0)] // last value, no LoopOnce: back to the first
    [InlineData(9, true, 9, 2)]  // last value, LoopOnce: stays
    public void PuzzleUtil_AdvanceValue_MovesToTheNextValue(int current, bool loopOnce, int expectedValue, int expectedIndex)
    {
        // Both outputs start at -1 so a test can tell whether the method wrote them.
        int now = -1, next = -1;
        // With values 1, 3, 9: current 1 sits at index 0, so now becomes 3 and next becomes 1.
        // Current 9 sits at index 2 and wraps to value 1 at index 0, unless loopOnce keeps it at 9
        // and index 2.
        Assert.True(PuzzleUtil.AdvanceValue(current, new[] { 1, 3, 9 }, ref now, ref next, loopOnce));
        Assert.Equal(expectedValue, now);
        Assert.Equal(expectedIndex, next);
    }

    [Fact]
    public void PuzzleUtil_AdvanceValue_RefusesAValueOutsideTheRange()
    {
        int now = -1, next = -1;
        // 4 is not among the values, so the method returns false and leaves both outputs
        // untouched.
        Assert.False(PuzzleUtil.AdvanceValue(4, new[] { 1, 3, 9 }, ref now, ref next));
        Assert.Equal(-1, now);
        Assert.Equal(-1, next);
    }

    [Fact]
    public void PuzzleUtil_GetNeighborIndices_ListsTheEightCellsAroundInReadingOrder()
    {
        // Arguments are cell index, row width and cell count. In a 3×3 grid the centre 4 lists the
        // eight others in reading order: up-left, up, up-right, left, right, down-left, down,
        // down-right.
        Assert.Equal(new[] { 0, 1, 2, 3, 5, 6, 7, 8 }, PuzzleUtil.GetNeighborIndices(4, 3, 9));
        // Corner 0: slots off the grid hold -1, so the array keeps eight entries with a fixed
        // direction per slot. In the next case cell 4 follows cell 3 in the array but starts a new
        // row, so it is not given as the right neighbour.
        Assert.Equal(new[] { -1, -1, -1, -1, 1, -1, 3, 4 }, PuzzleUtil.GetNeighborIndices(0, 3, 9));
        // 4 wide, 2 rows: right edge of the top row
        Assert.Equal(new[] { -1, -1, -1, 2, -1, 6, 7, -1 }, PuzzleUtil.GetNeighborIndices(3, 4, 8));
    }

    [Theory]
    [InlineData(9, 3, "53812746")] // centre cell: all eight, in reading order
    [InlineData(5, 3, "319")]      // corner cell: only cells inside the grid
    [InlineData(9, 0, "")]         // no row width
    [InlineData(9, 9, "")]         // row width not below the cell count
    public void PuzzleUtil_BuildNeighborString_JoinsTheNeighbourValues(int value, int rowWidth, string expected)
    {
        // The value is looked up in the array and its neighbours' values are joined. 9 sits at
        // index 4 of the 3-wide grid, giving "53812746". 5 at corner 0 gives cells 1, 3, 4, so
        // "319". Width 0, or a width not below the cell count, gives "".
        Assert.Equal(expected, PuzzleUtil.BuildNeighborString(value, new[] { 5, 3, 8, 1, 9, 2, 7, 4, 6 }, rowWidth));
    }

    [Fact]
    public void PuzzleUtil_CleanKey_DropsParenthesesAndAllWhitespace()
    {
        // Only the parenthesis characters and whitespace (spaces, tab, newline) are removed. The
        // digits inside the parentheses, the semicolon and the dot stay.
        Assert.Equal("Btn1;Panel.Door2", PuzzleUtil.CleanKey(" Btn (1) ;\tPanel.Door (2)\n"));
    }

    [Theory]
    [InlineData("  ", "Panel", "Btn")]               // empty: both defaults
    [InlineData(" Lamp ", "Panel", "Lamp")]          // plain name: target only
    [InlineData("Other.Lamp", "Other", "Lamp")]      // Ctrl.Target: both
    public void PuzzleUtil_SplitPair_ReadsCtrlAndTarget(string text, string ctrl, string target)
    {
        // The first two arguments are the defaults for controller and target. The text is trimmed,
        // and a dot splits it into controller and target.
        PuzzleUtil.SplitPair("Panel", "Btn", text, out string ctrlName, out string targetName);
        Assert.Equal(ctrl, ctrlName);
        Assert.Equal(target, targetName);
    }
}

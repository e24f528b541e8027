/*
 * Plays the game's jobs end to end and checks what appears on screen and in the save file. Play
 * starts a separate player process for each run, with PERSISTENT_DATA_PATH pointing at a fresh
 * folder from NewSave, writes every command at once and splits the output on the "--" lines.
 * Stages and Panel then pick stage names and one panel's indented lines out of each piece of
 * output. Tests that call Play twice on one folder check what survives a restart. The in-process
 * tests share static singletons and the environment: Scene builds the scene only when none is
 * found, and Frame steps it forward.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The game's jobs, played as a person plays them: each in its own player process over its own save
/// folder, commands on standard input, what is seen on standard output. Quitting and the panel calls
/// that no tap reaches (and the rules that need the live objects) run through the classes in this
/// process.
/// </summary>
public class PlayerJobsTests
{
    // ---------- helper ----------

    static string NewSave() => Directory.CreateTempSubdirectory("jobs").FullName;

    /// <summary>
    /// Reads the raw save text so that tests can assert on stored keys as substrings;
    /// File.ReadAllText throws if the player never wrote the file.
    /// </summary>
    static string Saved(string save) => File.ReadAllText(Path.Combine(save, "SaveFile.es3"));

    /// <summary>
    /// Plays the commands in a new player over the save folder and returns what each "show" printed
    /// (with any lines printed since the one before). Every click must reach a button, and the game
    /// must log no error.
    /// </summary>
    static string[] Play(string save, params string[] commands)
    {
        // Uses the host named by DOTNET_HOST_PATH when that variable is set, and otherwise
        // whatever "dotnet" resolves to on the PATH.
        var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
        };
        // Player.dll has to sit beside the test assembly in its output folder.
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
        // Each run gets its own save folder, so progress is not shared between tests, while a
        // second Play on the same folder sees what the first one left.
        start.Environment["PERSISTENT_DATA_PATH"] = save;
        using Process player = Process.Start(start);
        // Standard error is drained in the background before input is written and output is read;
        // reading the two pipes one after the other could block for good if the player filled the
        // error pipe while the test waited on output.
        var log = player.StandardError.ReadToEndAsync();
        // Closing standard input after the last command gives the player end of input, so it can
        // finish and exit.
        player.StandardInput.Write(string.Join("\n", commands) + "\n");
        player.StandardInput.Close();
        // ReadToEnd returns only once the player closes its output, so the split below sees the
        // whole run.
        string output = player.StandardOutput.ReadToEnd();
        player.WaitForExit();
        // This substring check is what enforces the rule that each click reaches a button.
        Assert.DoesNotContain("(no", output);
        // A logged "[Error]" or "[Exception]" fails the run even when the screen output looks
        // right.
        Assert.DoesNotMatch(@"\[(Error|Exception)\]", log.Result);
        // The split gives one piece per show plus a trailing piece for whatever came after the
        // last show; for example, commands "show", "click x", "show" give s[0], s[1] and a tail.
        return output.Split("--\n");
    }

    /// <summary>
    /// Turns space-separated paths into commands; "Puzzle111/s1 Puzzle111/s3" becomes "click
    /// Puzzle111/s1" and "click Puzzle111/s3".
    /// </summary>
    static string[] Clicks(string paths) => paths.Split(' ').Select(p => "click " + p).ToArray();

    /// <summary>The names of the stages on screen, in order.</summary>
    static string Stages(string show) => string.Join(" ", Regex.Matches(show, @"\[(Stage\d+)\]").Select(m => m.Groups[1].Value));

    /// <summary>The lines that one panel shows.</summary>
    static string Panel(string show, string name)
    {
        // The closing bracket and the newline make the match exact, so looking for "[Stage1]"
        // cannot land on "[Stage12]".
        int at = show.IndexOf("[" + name + "]\n");
        // A null result means the panel is not shown, which tests check with Assert.Null.
        if (at < 0) return null;
        // From the header, the pattern captures every following line that starts with two spaces
        // and stops at the first line that does not, such as the next header. For example,
        // "[NavPanel]\n  button btnGotoPre\n[ItemPanel]\n" gives "  button btnGotoPre\n".
        var m = Regex.Match(show.Substring(at), @"^\[.*?\]\n((  .*\n)*)");
        // A panel that is shown but has no indented lines gives an empty string, not null.
        return m.Groups[1].Value;
    }

    /// <summary>
    /// Most runs begin with this click, and some click it again later to reach the continue prompt.
    /// </summary>
    const string Start = "click EnterPanel/btnStart";

    // ---------- the jobs, through the player ----------

    [Fact]
    public void Launch_OpensTheLobbyWithItsMusic_AndTheSplashStartsItAgain()
    {
        // Five seconds is enough for the launch ads to run, and the single show catches everything
        // printed since launch.
        string[] s = Play(NewSave(), "wait 5", "show");
        // The interstitial shows at launch and again when the splash ad times out and reruns the start.
        Assert.Equal(new[] { "[ad] interstitial", "[ad] splash", "[ad] interstitial" },
            s[0].Split('\n').Where(l => l.StartsWith("[ad]")));
        // Comparing the whole panel pins both which buttons are shown and their order.
        Assert.Equal("  button btnStart\n  button btnContinue\n  button btnSoundOn\n", Panel(s[0], "EnterPanel"));
        // The trailing newline rules out a "(silent)" suffix, which is how muted music is printed
        // (see the sound test).
        Assert.Contains("sound bgm_01 (music)\n", s[0]);
    }

    [Fact]
    public void TheSoundButtons_MuteAndRestoreTheMusic()
    {
        // s[0] is taken after muting and s[1] after unmuting.
        string[] s = Play(NewSave(), "wait 5", "click EnterPanel/btnSoundOn", "show", "click EnterPanel/btnSoundOff", "show");
        Assert.Contains("button btnSoundOff", s[0]);
        Assert.DoesNotContain("btnSoundOn", s[0]);
        Assert.Contains("sound bgm_01 (music) (silent)\n", s[0]);
        Assert.Contains("button btnSoundOn", s[1]);
        Assert.Contains("sound bgm_01 (music)\n", s[1]);
    }

    [Fact]
    public void StartWithNoSave_OpensTheFirstStageWithNavBarPlotAndItems()
    {
        // s[0] is taken right after Start; s[1] is taken once the 4.5 s lobby transition has had
        // time to finish.
        string[] s = Play(NewSave(), Start, "show", "wait 4.5", "show");
        Assert.Equal("Stage01", Stages(s[0]));
        Assert.Equal("  button btnGotoPre\n  button btnGotoNext\n  button btnGotoParent\n", Panel(s[0], "NavPanel"));
        // Only the first letter is checked, because the plot types itself letter by letter and
        // almost no time has passed.
        Assert.Contains("text : Y", Panel(s[0], "MessagePanel"));
        Assert.NotNull(Panel(s[0], "ItemPanel"));
        Assert.DoesNotContain("[EnterPanel]", s[1]);
        // The game music has replaced the lobby's bgm_01.
        Assert.Contains("sound bgm_02 (music)\n", s[1]);
    }

    [Fact]
    public void StartOverASavedStage_AsksFirst_CancelKeeps_ConfirmWipes()
    {
        string save = NewSave();
        // The first run leaves a saved stage, the key and the opened drawer in the folder.
        Play(save, Start, "click Stage01/drawer");
        // s[0] is the continue prompt, s[1] follows Cancel and s[2] follows Confirm; the 1.1 s
        // waits let each panel change finish.
        string[] s = Play(save, Start, "show", "click ContinuePanel/btnCancel", "wait 1.1", "show",
            Start, "click ContinuePanel/btnConfirm", "wait 1.1", "show");
        Assert.Contains("text txtTip: 亲,您上次有尚未完成的进度", Panel(s[0], "ContinuePanel"));
        Assert.Contains("button btnConfirm\n  button btnCancel", s[0]);
        Assert.DoesNotContain("[ContinuePanel]", s[1]);
        Assert.Contains("[EnterPanel]", s[1]);
        Assert.Equal("Stage01", Stages(s[2]));
        Assert.Contains("text : Y", Panel(s[2], "MessagePanel"));
        // The key and the opened drawer are gone for good.
        s = Play(save, "click EnterPanel/btnContinue", "show");
        Assert.DoesNotContain("key", Panel(s[0], "ItemPanel"));
        Assert.DoesNotContain("drawer_open", s[0]);
    }

    [Fact]
    public void ContinueAfterARestart_BringsBackStageItemsObjectsAndPuzzles()
    {
        string save = NewSave();
        // The first run gathers the key and the coin, lights the lamp, moves to Stage12 and solves
        // p201 in the order o2 then o1, the right order in the puzzle theory below.
        Play(save, Start, "click Stage01/drawer", "click Stage01/vase", "click Stage01/lamp", "click NavPanel/btnGotoPre",
            "click Stage12/p201", "click Puzzle217/o2", "click Puzzle217/o1");
        // s[0] is the restored stage, s[1] is the reopened puzzle, s[2] is Stage01 after moving
        // and s[3] follows a drawer tap.
        string[] s = Play(save, "click EnterPanel/btnContinue", "show", "click Stage12/p201", "show",
            "click NavPanel/btnGotoNext", "wait 1.1", "show", "click Stage01/drawer", "show");
        Assert.Equal("Stage12", Stages(s[0]));
        Assert.Contains("image p201: solved", s[0]);
        Assert.DoesNotContain("sound chime", s[0]); // a once-effect object comes back without its effects
        // The bar lists the key before the coin, the order they were picked up in the first run.
        Assert.Contains("button key\n  image key/icon: key\n  button coin\n  image coin/icon: coin\n", Panel(s[0], "ItemPanel"));
        // A solved puzzle reopens with its buttons disabled.
        Assert.Contains("button o1 (disabled)\n  button o2 (disabled)", Panel(s[1], "Puzzle217"));
        string stage = Panel(s[2], "Stage01");
        Assert.Contains("image drawer: drawer_open", stage);
        // The vase, destroyed in the first run, stays gone.
        Assert.DoesNotContain("vase", stage);
        Assert.Contains("image glow: light", stage);
        Assert.Contains("txtTip: Empty.", s[3]);     // the drawer kept its state
    }

    [Fact]
    public void TheNavBarMovesBetweenStages_AndLeavingAStageResetsItsObjects()
    {
        string[] s = Play(NewSave(), Start, "click NavPanel/btnGotoNext", "wait 1.1", "show",
            "click Stage11/box", "click Stage11/box", "show",
            "click NavPanel/btnGotoNext", "wait 1.1", "show",
            "click NavPanel/btnGotoPre", "wait 1.1", "click Stage11/box", "show",
            "click NavPanel/btnGotoParent", "wait 1.1", "show",
            "click NavPanel/btnGotoNext", "click NavPanel/btnGotoPre", "wait 1.1", "show"); // back before its fade-out ends
        // Take(6) drops the trailing piece after the last show. The six names follow next, stay,
        // next, back, parent, and the quick next-then-back.
        Assert.Equal(new[] { "Stage11", "Stage11", "Stage12", "Stage11", "Stage01", "Stage01" }, s.Take(6).Select(Stages));
        // The second tap on the box gives its second state's tip; after leaving Stage11 and coming
        // back, one tap gives the first state's tip again in s[3].
        Assert.Contains("txtTip: Stuck.", s[1]);
        Assert.Contains("txtTip: Pushed.", s[3]); // the box is back in its first state
    }

    [Fact]
    public void ObjectsRunTheEventsOfTheirState_AndTheChangesAreSaved()
    {
        string save = NewSave();
        // The shows land in s[0] through s[9] in order. The lamp group has one show before and one
        // after a 1.2 s wait, so the Wait ahead of GotoPlot can be seen.
        string[] s = Play(save, Start, "wait 2",
            "click Stage01/drawer", "show",                          // ShowText, GetItem, ReplaceImage, ChangeState
            "click Stage01/drawer", "click Stage01/vase", "show",    // the next state; GetItem, Destroy
            "click Stage01/lamp", "show", "wait 1.2", "show",        // Show, ChangeColor, Wait, GotoPlot
            "click ItemPanel/key", "click Stage01/door", "show",     // Hide, GotoStage
            "click Stage11/box", "show",                             // MoveBy, Rotate, Scale
            "click Stage11/dial", "show", "wait 1.1", "show",        // SetBtnValue, DoAnimation
            "click NavPanel/btnGotoNext", "click Stage12/p103", "show", "click Puzzle121/r1", "show"); // PopupPanel
        Assert.Contains("txtTip: A key!", s[0]);
        Assert.Contains("image key/icon: key", s[0]);
        Assert.Contains("image drawer: drawer_open", s[0]);
        Assert.Contains("txtTip: Empty.", s[1]);
        Assert.Contains("image coin/icon: coin", s[1]);
        Assert.DoesNotContain("vase", s[1]);
        Assert.Contains("image glow: light", s[2]);
        Assert.Contains("sound chime", s[2]);
        // The note is not on screen yet, because the plot is only reached after the wait.
        Assert.DoesNotContain("The note", s[2]);
        Assert.Contains("text : The", Panel(s[3], "MessagePanel")); // the plot, one second later
        Assert.Contains("[Stage11]", s[4]);
        Assert.Contains("txtTip: Pushed.", s[5]);
        // s[6] is taken right after the dial tap, before its animation ends.
        Assert.DoesNotContain("Click.", s[6]);                    // the chain waits for the animation
        Assert.Contains("txtTip: Click.", s[7]);
        Assert.Contains("[Puzzle121]", s[8]);
        Assert.Contains("txtTip: Right!", s[9]);                  // the dial had turned it once already
        // The file is read after the player has exited, so it holds the final saved state.
        string saved = Saved(save);
        // "vase": "1" is the value stored for a destroyed object, and "Stage01_drawer": 2 is the
        // drawer's state number after its two taps.
        foreach (string change in new[] { "\"drawer\": \"4-Sprites/Stage/drawer_open\"", "\"vase\": \"1\"", "\"glow\": \"2\"",
                     "\"door\": \"3\"", "\"Stage01_drawer\": 2" })
            Assert.Contains(change, saved);
    }

    [Fact]
    public void AnItemGoesIntoTheBar_ATapSelectsIt_TheNextShowsItsDetails()
    {
        // s[0] follows one tap on the key, s[1] a second tap, s[2] the ad button, and s[3] a close
        // followed by two more taps.
        string[] s = Play(NewSave(), Start, "click Stage01/drawer", "click ItemPanel/key", "show",
            "click ItemPanel/key", "show", "click ItemInfoPanel/btnAds", "show",
            "click ItemInfoPanel/btnClose", "click ItemPanel/key", "click ItemPanel/key", "show");
        // The first tap only marks the slot with frame_choose and opens no details.
        Assert.Contains("image key: frame_choose\n  image key/icon: key", Panel(s[0], "ItemPanel"));
        Assert.Null(Panel(s[0], "ItemInfoPanel"));
        // Before the ad, the details hold the title and the ad button but no clue.
        Assert.Equal("  image key: key\n  text txtTitle: Key\n  button btnAds\n  button btnClose\n", Panel(s[1], "ItemInfoPanel"));
        Assert.Contains("[ad] reward video", s[2]);
        // After the reward video, the clue takes the ad button's place.
        Assert.Equal("  image key: key\n  text txtTitle: Key\n  text txtClue: It opens the door.\n  button btnClose\n",
            Panel(s[2], "ItemInfoPanel"));
        Assert.Contains("txtClue: It opens the door.", s[3]);    // watched once, shown from then on
        Assert.DoesNotContain("[ad]", s[3]);
    }

    [Fact]
    public void UsingAnItem_RightWrongOrNone_AndTheFailBlock()
    {
        // s[0] taps the door with no item, s[1] with the coin selected, s[2] with the key, and
        // s[3] taps the safe in Stage11, which the unlocked door leads to.
        string[] s = Play(NewSave(), Start, "click Stage01/door", "show",
            "click Stage01/drawer", "click Stage01/vase", "click ItemPanel/coin", "click Stage01/door", "show",
            "click ItemPanel/key", "click Stage01/door", "show", "click Stage11/safe", "show");
        Assert.Contains("txtTip: Locked.", s[0]);
        Assert.Contains("txtTip: Wrong item.", s[1]);
        // A wrong item leaves the door in place as a button.
        Assert.Contains("button door", s[1]);
        Assert.Contains("txtTip: Unlocked!", s[2]);
        Assert.Contains("sound unlock", s[2]);
        Assert.DoesNotContain("key", Panel(s[2], "ItemPanel"));  // used up, as the table says
        Assert.Contains("button coin", Panel(s[2], "ItemPanel"));
        Assert.Contains("txtTip: Needs a coin.", s[3]);
        Assert.Contains("text hint: Coins only.", s[3]);        // the Fail block showed the hint
        // The failed use does not open the safe's popup.
        Assert.Null(Panel(s[3], "Item013"));
    }

    [Theory]
    [InlineData("p101", "Puzzle101/d1", "Puzzle101/d1", "image d1: n2", "!Puzzle101")]
    [InlineData("p102", "Puzzle111/s1 Puzzle111/s3", "Puzzle111/s2 Puzzle111/s3", "image s1: n1", "!Puzzle111")]
    [InlineData("p103", "Puzzle121/r1", "Puzzle121/r1", "button r1\n", "!Puzzle121")]
    [InlineData("p201", "Puzzle217/o1 Puzzle217/o2", "Puzzle217/o2 Puzzle217/o1", "button o1\n", "!Puzzle217")]
    [InlineData("p202", "Puzzle218/board/l2 Puzzle218/board/l1", "Puzzle218/board/l1 Puzzle218/board/l2", "!line",
        "line board: (-100, 0, 0) (100, 0, 0)")]
    [InlineData("p203", "Puzzle221/w1 Puzzle221/w2", "Puzzle221/w2 Puzzle221/w1", "image w1: off\n  button w2\n  image w2: off", "!Puzzle221")]
    public void EachPuzzleType_TellsWrongFromRight(string opener, string wrong, string right, string afterWrong, string afterRight)
    {
        // The panel is the first path segment of the right clicks; for example,
        // "Puzzle218/board/l1" gives "Puzzle218".
        string save = NewSave(), panel = right.Split('/')[0];
        // Each case goes from Stage01 back to Stage12, opens the puzzle, plays the wrong clicks
        // and shows, then plays the right clicks and shows.
        string[] s = Play(save, new[] { Start, "click NavPanel/btnGotoPre", "click Stage12/" + opener }
            .Concat(Clicks(wrong)).Append("show").Concat(Clicks(right)).Append("show").ToArray());
        // A leading "!" turns the check into an absence check; "!Puzzle101" after the right answer
        // means the panel header is gone, so the panel has closed.
        void Seen(string what, string show)
        {
            if (what[0] == '!') Assert.DoesNotContain(what.Substring(1), show);
            else Assert.Contains(what, show);
        }
        Assert.Contains("txtTip: Wrong.", s[0]);
        Assert.Contains("sound wrong", s[0]);
        Seen(afterWrong, Panel(s[0], panel));                   // reset as its type does
        Assert.Contains("txtTip: Right!", s[1]);
        Assert.Contains("sound right", s[1]);
        Seen(afterRight, s[1]);                                 // closed, unless KeepOpen
        Assert.Contains("image " + opener + ": solved", s[1]);  // its RightBehaviors
        // The puzzle's panel name is stored in the save once the puzzle is solved.
        Assert.Contains("\"" + panel + "\"", Saved(save));
    }

    [Fact]
    public void ThePlotTypesItself_ATapCompletesOrGoesOn_TheEndingGoesBackToTheLobby()
    {
        // The shows are: mid-typing, after a tap completes the line, after a tap moves to the next
        // line, after a tap past the last line, the ending, the lobby after the ending, and Start
        // again.
        string[] s = Play(NewSave(), Start, "show", "click MessagePanel/", "show", "click MessagePanel/", "wait 1", "show",
            "click MessagePanel/", "show", "click DevOnly/btnGotoEnd", "wait 1", "show", "click MessagePanel/", "wait 1.1", "show",
            Start, "show");
        string typing = Regex.Match(s[0], "text : (.*)\n").Groups[1].Value;
        // A prefix shorter than five letters shows the line was caught mid-typing; the captured
        // text is the failure message.
        Assert.True(typing.Length < 5 && "You wake up in a locked room.".StartsWith(typing), typing);
        Assert.Contains("text : You wake up in a locked room.\n", s[1]);
        Assert.Contains("text : Find a way out.\n", s[2]);
        // A tap after the plot's last line closes the message panel.
        Assert.Null(Panel(s[3], "MessagePanel"));
        Assert.Contains("text : You are free!\n", s[4]);
        Assert.Contains("[EnterPanel]", s[5]);
        // Stages gives an empty string when no stage header appears.
        Assert.Equal("", Stages(s[5]));
        Assert.Null(Panel(s[5], "ItemPanel"));
        Assert.Null(Panel(s[5], "NavPanel"));
        Assert.Null(Panel(s[6], "ContinuePanel"));              // nothing saved: Start starts at once
        Assert.Equal("Stage01", Stages(s[6]));
        Assert.Contains("button btnGotoNext", Panel(s[6], "NavPanel"));
    }

    [Fact]
    public void ATipClosesByItselfAfterTwoSeconds()
    {
        // The two shows fall at about 1.8 s and 2.1 s after the tip opens, on either side of its
        // two-second close.
        string[] s = Play(NewSave(), Start, "click Stage01/drawer", "wait 1.8", "show", "wait 0.3", "show");
        Assert.Contains("[TipPanel]", s[0]);
        Assert.DoesNotContain("[TipPanel]", s[1]);
    }

    [Fact]
    public void APopupWithAClue_ShowsItAfterTheRewardAd_AndCloses()
    {
        // The vase gives the coin, which is selected before the safe is tapped.
        string[] s = Play(NewSave(), Start, "click Stage01/vase", "click NavPanel/btnGotoNext", "click ItemPanel/coin",
            "click Stage11/safe", "show", "click Item013/ads(Clone)/btnAds", "show", "click Item013/btnClose", "show",
            "click Stage11/safe", "show");
        // The ads prefab appears as a copy, named with Unity's "(Clone)" suffix for instantiated
        // objects.
        Assert.Equal("  button btnClose\n  button ads(Clone)/btnAds\n", Panel(s[0], "Item013"));
        Assert.Contains("sound Popup", s[0]);
        Assert.Contains("txtTip: Clink.", s[0]);
        Assert.Contains("button coin", Panel(s[0], "ItemPanel")); // the table keeps this item
        Assert.Contains("[ad] reward video", s[1]);
        Assert.Equal("  button btnClose\n  text ads(Clone)/txtClue: The code is 21.\n", Panel(s[1], "Item013"));
        Assert.Null(Panel(s[2], "Item013"));
        Assert.Contains("sound Close", s[2]);
        // Reopening the safe shows the clue straight away, with no ad.
        Assert.Contains("txtClue: The code is 21.", Panel(s[3], "Item013")); // unlocked for good
    }

    [Fact]
    public void TheDeveloperPanel_AddsATypedItem_AndPlaysTheEnding()
    {
        // The typed text has spaces around "coin", and the bar still gains the coin.
        string[] s = Play(NewSave(), Start, "wait 2", "type DevOnly/InputField  coin ", "show", "click DevOnly/btnGotoEnd", "wait 1", "show");
        Assert.Contains("button coin\n  image coin/icon: coin", Panel(s[0], "ItemPanel"));
        Assert.Contains("text : You are free!", s[1]);
    }

    [Fact]
    public void AnEffectObject_LocksTheButtonsWhileItPlays_ThenIsSavedAsRemoved()
    {
        string save = NewSave();
        // s[0] is taken during the chest's effect and s[1] after it ends.
        string[] s = Play(save, Start, "click NavPanel/btnGotoPre", "wait 1.1", "click Stage12/chest", "show", "wait 1.2", "show");
        Assert.Contains("image sparkle: light", s[0]);
        Assert.Contains("button chest (disabled)", s[0]);
        // All three nav buttons stay locked while the effect plays.
        Assert.Contains("button btnGotoPre (disabled)\n  button btnGotoNext (disabled)\n  button btnGotoParent (disabled)", s[0]);
        Assert.DoesNotContain("sparkle", s[1]);
        Assert.DoesNotContain("(disabled)", s[1]);
        // The effect object is stored with the same "1" value that a destroyed vase gets.
        Assert.Contains("\"sparkle\": \"1\"", Saved(save));
    }

    // ---------- quitting and the untapped panel calls, through the classes in this process ----------

    /// <summary>The player's scene, built once in this process (again if another test's scene load took it).</summary>
    static void Scene()
    {
        // Gives this process a save folder of its own, but only when none is set yet.
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH")))
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", NewSave());
        // The scene is reused while its lobby panel still exists. Otherwise the singleton's
        // private static field is cleared by reflection, so PanelManager.Instance is not served
        // from the lost scene's manager.
        if (UnityEngine.Object.FindObjectOfType<EnterPanelCtrl>()) return;
        typeof(Singleton<PanelManager>).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Program.BuildScene();
    }

    /// <summary>
    /// One step is 0.05 s, so 12 frames are 0.6 s and 23 frames are 1.15 s.
    /// </summary>
    static void Frame() => PlayerLoop.Step(0.05f);

    [Fact]
    public void QuittingWithSavingOff_WipesTheProgress_AndWithSavingOnKeepsIt()
    {
        Scene();
        // OnApplicationQuit is non-public, so it is found and invoked by reflection on
        // Main.Instance.
        MethodInfo quit = typeof(Main).GetMethod("OnApplicationQuit", BindingFlags.Instance | BindingFlags.NonPublic);
        ProgressData.SetLastStage("Stage11");
        ProgressData.AddItem("key");
        // With saving on, quitting keeps the stage and the item.
        quit.Invoke(Main.Instance, null);
        Assert.Equal("Stage11", ProgressData.GetLastStage());
        Assert.Contains("key", ProgressData.GetItems());
        // try/finally puts the shared static flag back even if the call throws, so later tests
        // keep saving on.
        Main.GlobalVars.enableSave = false;
        try { quit.Invoke(Main.Instance, null); }
        finally { Main.GlobalVars.enableSave = true; }
        // No stored stage reads back as an empty string.
        Assert.Equal("", ProgressData.GetLastStage());
        Assert.Empty(ProgressData.GetItems());
    }

    [Fact]
    public void ThePanelCallsThatNoTapReaches()
    {
        Scene();
        ButtonActionController.Instance.LoadStateTable(true); // as the game's start does
        PanelManager panels = PanelManager.Instance;
        var popup = (PopupPanelCtrl)panels.GetPanelByName("PopupPanel");
        // The image named "item" takes the sprite named after the last path segment.
        popup.ShowSprite("Sprites/Item/coin");
        Assert.True(popup.IsOpen);
        Assert.Equal("coin", popup.FindComponent<Image>("item").sprite.name);

        ProjBasePanelCtrl s01 = panels.GetPanelByName("Stage01"), s11 = panels.GetPanelByName("Stage11"), s12 = panels.GetPanelByName("Stage12");
        s01.Open();
        // Switching by type and switching by name both close the current panel and open the
        // target.
        s01.SwitchTo<Stage11Ctrl>();
        Assert.False(s01.IsOpen);
        Assert.True(s11.IsOpen);
        s11.SwitchToByName("Stage12");
        Assert.False(s11.IsOpen);
        Assert.True(s12.IsOpen);
        panels.ClosePanel("Stage12");
        Assert.False(s12.IsOpen);

        GameObject child = s12.InstantiateChild("Prefabs/UI/ads", s12.transform);
        Assert.Same(s12.transform, child.transform.parent);
        // btnAds sits inside the instantiated prefab, so FindComponent searches below direct
        // children.
        Assert.NotNull(s12.FindComponent<Transform>("btnAds"));
        GameObject replaced = s12.ReplaceChild("Prefabs/UI/ads", child.transform);
        Assert.Same(s12.transform, replaced.transform.parent);
        s12.DestroyChild(replaced);
        // The destroyed child can no longer be found right away, but the objects only compare as
        // false after a frame, because Unity carries out Destroy at the end of the frame.
        Assert.Null(s12.FindComponent<Transform>("btnAds"));
        Frame();
        // The original child was destroyed by ReplaceChild.
        Assert.False(child);
        Assert.False(replaced);

        // The second load clears the Popup layer, so after a frame only the second copy remains
        // under it.
        GameObject first = panels.ClearAndLoad("Prefabs/UI/ads", UILayer.Popup);
        GameObject second = panels.ClearAndLoad("Prefabs/UI/ads", UILayer.Popup);
        Frame();
        Assert.False(first);
        Assert.Equal(new[] { second.transform }, second.transform.parent.Cast<Transform>());
        panels.ClearLayer(UILayer.Popup);
        Frame();
        Assert.False(second);

        // A plain frame fires no GlobalOnce handler, and a tap fires each handler once and drops
        // it. The resubscribing handler adds itself back, so it runs on both taps: calls ends at 1
        // and again at 2.
        int calls = 0, again = 0;
        Action resubscribing = null;
        resubscribing = () => { again++; Main.Instance.GlobalOnce += resubscribing; };
        Main.Instance.GlobalOnce += () => calls++;
        Main.Instance.GlobalOnce += resubscribing;
        Frame();
        Assert.Equal(0, calls);
        Input.Tap(Vector2.zero);
        Frame();
        Input.Tap(Vector2.zero);
        Frame();
        // Unsubscribes so the handler does not carry over into later tests that share
        // Main.Instance.
        Main.Instance.GlobalOnce -= resubscribing;
        Assert.Equal(1, calls);
        Assert.Equal(2, again);
    }

    // ---------- the rules these jobs rest on ----------

    [Fact]
    public void EventBatch_AFractionalWaitInAnyLocale_AndATapAfterAFailBlockThatThrew()
    {
        Scene();
        ButtonActionController.Instance.LoadStateTable(true);
        PanelManager panels = PanelManager.Instance;
        ProjBasePanelCtrl s01 = panels.GetPanelByName("Stage01"), s11 = panels.GetPanelByName("Stage11");
        s11.Close(false);
        s01.Open(false);
        Button drawer = s01.FindComponent<Button>("drawer");
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE"); // a comma before the fraction
        // StartCoroutine runs the sequence up to its first yield at once, so that part runs under
        // the German culture before finally restores the original.
        try { s01.StartCoroutine(ButtonActionController.Instance.RunActionSequence(drawer, s01, "Wait0.5-GotoStage(Stage11)", null)); }
        finally { CultureInfo.CurrentCulture = culture; }
        // 12 frames are 0.6 s, which covers the 0.5 s wait.
        for (int i = 0; i < 12; i++) Frame();
        Assert.True(s11.IsOpen);

        s11.Close(false);
        s01.Open(false);
        // The fail block names an object that does not exist; the lines after it check that the
        // drawer still answers a tap.
        s01.StartCoroutine(ButtonActionController.Instance.RunFailActions("(Hide(no_such_object))", drawer, s01, null)); // throws
        var tip = panels.GetPanel<TipPanelCtrl>();
        // The tip is emptied first, so the assertion only sees text from the new tap.
        tip.txtTip.text = "";
        // State 1 is the drawer's first state, whose events show "A key!" as in the events test.
        ButtonActionController.Instance.SetState("Stage01_drawer", 1);
        drawer.Tap();
        Assert.Equal("A key!", tip.txtTip.text);
    }

    [Fact]
    public void TheBoxTween_MovesTurnsAndScalesItByTheTablesAmounts()
    {
        Scene();
        ButtonActionController.Instance.LoadStateTable(true);
        ProjBasePanelCtrl s11 = PanelManager.Instance.GetPanelByName("Stage11");
        s11.Open(false);
        Transform box = s11.FindComponent<Transform>("box");
        // A known starting point lets the move be checked exactly: 200 plus the table's 20 gives
        // 220.
        box.position = new Vector3(300, 200, 0);
        ButtonActionController.Instance.SetState("Stage11_box", 1);
        box.GetComponent<Button>().Tap();
        for (int i = 0; i < 12; i++) Frame();
        Assert.Equal(new Vector3(300, 220, 0), box.position);
        // The angle is compared with a tolerance because eulerAngles is derived from a rotation
        // and carries float error.
        Assert.True((box.eulerAngles - new Vector3(0, 0, 15)).magnitude < 0.01f, box.eulerAngles.ToString());
        Assert.Equal(new Vector3(2, 2, 1), box.localScale);
    }

    [Fact]
    public void TheNavBar_ShowsOnlyTheWaysOfItsPanel_AndAnEffectWithNeitherFlagGivesItsButtonsBack()
    {
        Scene();
        PanelManager panels = PanelManager.Instance;
        var nav = panels.GetPanel<NavPanelCtrl>();
        // The bar reflects only the last panel attached, so attaching the lobby after Stage01
        // leaves just the next button.
        nav.Attach(panels.GetPanelByName("Stage01"));
        nav.Attach(panels.GetPanel<EnterPanelCtrl>()); // a next panel only
        Assert.Equal(new[] { false, true, false }, new[] { nav.btnGotoPre, nav.btnGotoNext, nav.btnGotoParent }.Select(b => b.gameObject.activeSelf));

        ProjBasePanelCtrl s12 = panels.GetPanelByName("Stage12");
        s12.Open(false);
        // A bare effect object whose flags are both unset.
        var effect = new GameObject("effect", typeof(AnimObjCtrl));
        effect.transform.SetParent(s12.transform, false);
        Frame();
        Assert.False(nav.btnGotoNext.interactable);
        for (int i = 0; i < 23; i++) Frame(); // its delay of 1 s and the 0.1 s margin
        Assert.True(nav.btnGotoNext.interactable);
        Assert.True(s12.FindComponent<Button>("chest").interactable);
        // With neither flag set, the effect object itself is not removed.
        Assert.True(effect != null);
        // Removes the effect so it does not lock buttons in later tests that reuse the scene.
        UnityEngine.Object.Destroy(effect);
    }

    [Fact]
    public void Sound_TwoEffectsAskedForTogether_BothPlay()
    {
        Scene();
        // Two effects asked for in the same frame must each get a playing source.
        AudioManager.Instance.PlaySe("Audio/SE/right");
        AudioManager.Instance.PlaySe("Audio/SE/wrong");
        Frame();
        var playing = UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying).Select(a => a.clip.name).ToList();
        Assert.Contains("right", playing);
        Assert.Contains("wrong", playing);
    }

    [Fact]
    public void Data_TheTablesAndThePrefabsHoldTogether()
    {
        Scene();
        PanelManager panels = PanelManager.Instance;
        Assert.Equal("DevOnly", BasePanelCtrl.GetPanelName<DevOnlyCtrl>()); // a prefab is its Ctrl class less "Ctrl"
        // Each stage row's previous, next and parent links must resolve to stage panels.
        foreach (PanelCOData row in ConfigCache.Instance.GetPanels().Values.Where(p => p.PanelName.StartsWith("Stage")))
            foreach (string link in new[] { row.PrePanel, row.NextPanel, row.ParentPanel })
                Assert.True(panels.GetPanelByName(link) is BaseStagePanelCtrl, row.PanelName + " -> " + link);
        Assert.Equal("Stage01", panels.GetPanel<EnterPanelCtrl>().Next.name);
        // For each response row, the button, its targets, the popup it opens, its sprites and its
        // sounds must all exist.
        foreach (ResponseCOData row in Resources.Load<ResponseCO>("Config/ResponseCO").dataArray)
        {
            ProjBasePanelCtrl panel = panels.GetPanelByName(row.PanelName);
            Assert.NotNull(panel.FindComponent<Button>(row.BtnName));
            foreach (string target in row.TargetToShow.Concat(row.TargetToHide).Concat(row.TargetToDestroy).Concat(row.TargetToReplaceImage))
                Assert.NotNull(panel.FindComponent<Transform>(target));
            // An empty PanelToOpen means the row opens no popup.
            if (row.PanelToOpen != "") Assert.True(panels.GetPanelByName(row.PanelToOpen) is BasePopupPanelCtrl, row.PanelToOpen);
            foreach (string path in row.NewImage) Assert.NotNull(Resources.Load<Sprite>(path));
            foreach (string path in new[] { row.ItemUsedSe, row.BtnSe }.Where(p => p != "")) Assert.NotNull(Resources.Load<AudioClip>(path));
        }
        foreach (PuzzleCOData puzzle in ConfigCache.Instance.GetPuzzles().Values)
        {
            Assert.Equal(puzzle.Id, puzzle.PanelName);
            var panel = (BasePzlPanelCtrl)panels.GetPanelByName(puzzle.PanelName);
            // PzlType is stored as text and is compared with the enum's integer value.
            Assert.Equal(puzzle.PzlType, ((int)panel.pzlType).ToString());
            Assert.NotNull(panel.FindComponent<Button>("btnClose"));
            ConfigCache.Instance.GetPuzzleButtonsByGroup(puzzle.Id, out List<PuzzleBtnCOData> buttons);
            Assert.NotEmpty(buttons);
            foreach (PuzzleBtnCOData b in buttons)
            {
                Assert.NotNull(panel.FindComponent<Button>(b.BtnName));
                // SpriteDir is prepended as-is, so it has to end with its own separator.
                foreach (string sprite in b.Sprites) Assert.NotNull(Resources.Load<Sprite>(b.SpriteDir + sprite));
            }
            foreach (string path in new[] { puzzle.RightSound, puzzle.WrongSound }) Assert.NotNull(Resources.Load<AudioClip>(path));
        }
        // Every plot label runs to an End before the next label.
        string plots = string.Join("|", ConfigCache.Instance.GetMessages().Select(m => m.Text.StartsWith("Start_") ? "Start" : m.Text));
        // Each label needs at least one line before its End, and a new Start cannot come before
        // that End. "Start|a|End|Start|b|c|End" matches; "Start|End" and "Start|a|Start|b|End" do
        // not.
        Assert.Matches(@"^(Start(\|(?!Start|End)[^|]+)+\|End\|?)+$", plots);
        // An item missing from the table would leave null and fail at item.Icon1.
        foreach (ItemCOData item in new[] { "key", "coin" }.Select(id => { ConfigCache.Instance.TryGetItem(id, out ItemCOData i); return i; }))
            Assert.NotNull(Resources.Load<Sprite>(item.Icon1));
    }

    [Fact]
    public void Lookups_OfUnknownNames_ChangeNothing()
    {
        Scene();
        PanelManager panels = PanelManager.Instance;
        var plot = panels.GetPanel<MessagePanelCtrl>();
        plot.Close(false);
        plot.GotoPlot("NoSuchPlot");
        Assert.False(plot.IsOpen);
        var tip = panels.GetPanel<TipPanelCtrl>();
        tip.Close(false);
        tip.ShowTip("");
        Assert.False(tip.IsOpen);
        var bar = panels.GetPanel<ItemPanelCtrl>();
        // The bar's slot names are compared before and after adding an unknown item.
        string before = string.Join(",", bar.btnItems.Select(b => b.name));
        bar.AddItem("no_such_item", false);
        Assert.Equal(before, string.Join(",", bar.btnItems.Select(b => b.name)));
        Assert.Empty(PuzzleUtil.GetItemIds()); // a "?" target with no item selected
    }

    [Fact]
    public void Lobby_ContinueWithNothingSaved_StartsANewGame()
    {
        // Continue with an empty save folder lands on the first stage with its plot, as Start
        // does.
        string[] s = Play(NewSave(), "click EnterPanel/btnContinue", "show");
        Assert.Equal("Stage01", Stages(s[0]));
        Assert.Contains("text : Y", Panel(s[0], "MessagePanel"));
    }

    [Fact]
    public void Sound_MutedInTheLobby_KeepsTheGameMusicAndEffectsSilent()
    {
        // The lobby mute carries into the game: the stage music is silent and the nav click plays
        // no btn_01.
        string[] s = Play(NewSave(), "wait 5", "click EnterPanel/btnSoundOn", Start, "wait 4.5", "click NavPanel/btnGotoNext", "show");
        Assert.Contains("sound bgm_02 (music) (silent)", s[0]);
        Assert.DoesNotContain("sound btn_01", s[0]);
    }
}

/*
 * Unit tests for the helper libraries: Misc, the transform extensions, Util, the date extensions,
 * SerialCommand and the singleton bases. Most tests work on a small hierarchy that Tree builds
 * under a freshly reset engine, and look objects up by name or path. Tests that need time to pass
 * advance the engine directly with EngineHost.Run or Step.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The helpers' public calls do what their names and comments say: one test a helper.</summary>
public class HelperTests
{
    /// <summary>
    /// Resets the engine first, so each test's hierarchy is alone: Root, then Panel, then an Ok
    /// object with a Button and a Check object with a Toggle.
    /// </summary>
    static GameObject Tree()
    {
        Game.ResetEngine();
        var root = new GameObject("Root");
        var panel = new GameObject("Panel");
        panel.transform.SetParent(root.transform);
        var button = new GameObject("Ok", typeof(Button));
        button.transform.SetParent(panel.transform);
        new GameObject("Check", typeof(Toggle)).transform.SetParent(panel.transform);
        return root;
    }

    [Fact]
    public void Misc_finds_children_and_parents_wires_buttons_and_delays_callbacks()
    {
        var root = Tree();
        // FindChild finds Ok two levels down by its bare name as well as by the "Panel/Ok" path.
        // An unknown name gives null.
        Assert.Equal("Ok", Misc.FindChild(root.transform, "Ok").name);
        Assert.NotNull(Misc.FindChild<Button>(root.transform, "Panel/Ok"));
        Assert.Null(Misc.FindChild(root.transform, "Missing"));
        var ok = Misc.FindChild(root.transform, "Ok").transform;
        // With the default argument no Button is reported for Ok, while passing 2 returns one.
        Assert.Null(Misc.FindParentComponent<Button>(ok));
        Assert.NotNull(Misc.FindParentComponent<Button>(ok, 2));
        Assert.Equal("Panel", Misc.FindParentObject(ok).name);
        // Panel has two children, so the result counts three transforms, and subtracting one
        // leaves 2.
        Assert.Equal(2, Misc.FindInChildAll<Transform>(root.transform.Find("Panel")).Count - 1);

        int clicked = 0;
        bool toggled = false;
        // The value 5 is bound to the callback, so a single click adds 5.
        Misc.SetButtonAction<int>(root.transform, "Ok", n => clicked += n, 5);
        Misc.SetToggleAction(root.transform, "Check", v => toggled = v);
        ok.GetComponent<Button>().onClick.Invoke();
        Misc.FindChild<Toggle>(root.transform, "Check").onValueChanged.Invoke(true);
        Assert.Equal(5, clicked);
        Assert.True(toggled);

        var behaviour = ok.GetComponent<Button>();
        bool called = false;
        // A 1 s delay has not fired after 0.9 s, and has fired by 1.1 s.
        Misc.DelayCallBack(behaviour, 1f, () => called = true);
        EngineHost.Run(0.9f);
        Assert.False(called);
        EngineHost.Run(0.2f);
        Assert.True(called);
        // Equal durations give the same cached instance.
        Assert.Same(Misc.YieldInstructionCache.WaitForSeconds(0.5f), Misc.YieldInstructionCache.WaitForSeconds(0.5f));

        string file = Path.GetTempFileName();
        File.WriteAllText(file, "abc");
        // On "abc": offset 0 with count 2 gives "ab", and offset 1 with count 2 gives "bc". Count
        // 4 goes past the three bytes and gives null.
        Assert.Equal("ab", Misc.GetReadFileStringCount(file, 0, 2));
        Assert.Null(Misc.GetReadFileStringCount(file, 0, 4));
        Assert.Equal("bc", Misc.GetReadFileStringCount(file, 1, 2));
        // A non-ASCII character checks that the byte conversion round-trips.
        Assert.Equal("é!", Misc.ByteToString(Misc.StringToByte("é!")));
        Assert.Equal(new[] { 1, 2 }, Misc.JsonHelper.FromJson<int>(Misc.JsonHelper.ToJson(new[] { 1, 2 })));
        string ip = Misc.NetworkHelper.GetMyIpAddress();
        // The machine's own address counts as local host.
        Assert.True(Misc.NetworkHelper.IsLocalHost(new IPEndPoint(IPAddress.Parse(ip), 1)));
    }

    [Fact]
    public void TransformExtensions_name_paths_and_find_and_wire_children()
    {
        var root = Tree();
        var ok = root.transform.Find("Panel/Ok");
        // Names are joined from root to leaf, with "/" by default or the given separator.
        Assert.Equal("Root/Panel/Ok", ok.GetFullName());
        Assert.Equal("Root.Panel.Ok", ok.GetFullName("."));
        Assert.True(ok.IsStepInnerCheck(1));
        Assert.False(ok.IsStepInnerCheck(0));
        // Outputs the path below the named ancestor. An ancestor that is not found returns false.
        Assert.True(ok.IsStepInnerCheckFullName(out string path, "Root", 2));
        Assert.Equal("Panel/Ok", path);
        Assert.False(ok.IsStepInnerCheckFullName(out path, "Nowhere", 1));
        Assert.Same(ok.GetComponent<Button>(), root.transform.FindChild<Button>("Ok"));
        int clicked = 0;
        root.transform.SetButtonAction("Ok", () => clicked++);
        ok.GetComponent<Button>().onClick.Invoke();
        Assert.Equal(1, clicked);
    }

    [Fact]
    public void Util_formats_money_parses_numbers_and_picks_from_lists()
    {
        Assert.Equal("0", Util.money(0));
        // Thousands are grouped with commas.
        Assert.Equal("1,234,567", Util.money(1234567));
        Assert.Equal(0, Util.atoi("x"));
        Assert.Equal(12f, Util.atof("12"));
        Assert.Equal(new[] { "{\"a\":1}", "{\"b\":2}" }, Util.json_array_to_strings("[{\"a\":1},{\"b\":2}]"));
        // Elements that fail to parse become 0, as atoi does.
        Assert.Equal(new[] { 1, 0, 3 }, Util.string_to_array("1,a,3", ','));
        // The picks are random, so each constraint is checked fifty times.
        for (int i = 0; i < 50; i++)
        {
            Assert.NotEqual(2, Util.list_no(2, 1, 2, 3));
            Assert.InRange(Util.range(3, 5), 3, 5);
            Assert.NotEqual(1, Util.range_no(3, 1));
        }
        Assert.Equal(108, Util.GetmId());
    }

    [Fact]
    public void DateTimeExtensions_give_unix_time()
    {
        // A UTC instant whose Unix time is 1577836801 seconds, checked as string and double, in
        // seconds and milliseconds.
        var date = new DateTime(2020, 1, 1, 0, 0, 1, DateTimeKind.Utc);
        Assert.Equal("1577836801", date.ToStringUnixTime());
        Assert.Equal("1577836801000", date.ToStringUnixTimeMilliSeconds());
        Assert.Equal(1577836801d, date.ToUnixTimestamp());
        Assert.Equal(1577836801000d, date.ToUnixTimeMilliSeconds());
    }

    [Fact]
    public void SerialCommand_holds_the_text_and_its_bytes()
    {
        var command = new SerialCommand("(MT1F)");
        // Each byte of the text in hex, joined by dashes; for example, "(" is 28.
        Assert.Equal("28-4D-54-31-46-29", command.ToHex());
        Assert.Equal("(MT1F)", command.ToString());
    }

    [Fact]
    public void Singletons_give_one_shared_instance()
    {
        // The reset ensures that no HttpNetworkManager from an earlier test exists.
        Game.ResetEngine();
        Assert.Same(SingletonSc<FishData>.instance, SingletonSc<FishData>.instance);
        var first = SingletonMono<HttpNetworkManager>.instance;
        Assert.Same(first, SingletonMono<HttpNetworkManager>.instance);
        // A second component of the same type is destroyed within one frame, and an error with the
        // SingletonMono prefix is logged.
        var copy = new GameObject("copy", typeof(HttpNetworkManager));
        EngineHost.Step();
        Assert.True(copy == null);
        Assert.Contains(EngineHost.Logs, l => l.StartsWith("Error: [SingletonMono Error]"));
        // The first instance survives a scene load and is still the one returned.
        UnityEngine.SceneManagement.SceneManager.LoadScene("03 remindsecne");
        EngineHost.Step();
        Assert.Same(first, SingletonMono<HttpNetworkManager>.instance);
        Assert.True(first != null);
    }
}

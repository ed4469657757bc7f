using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules, branches and error paths the jobs rest on.</summary>
public class RuleTests
{
    /// <summary>
    /// Three boot failures are checked, each in a fresh Game, so a deleted settings file or a
    /// failing server function from one case cannot carry into the next.
    /// </summary>
    [Fact]
    public void Boot_error_paths()
    {
        using (var game = new Game())
        {
            // With the settings file removed before the start scene loads, the countdown text must
            // show the machine-data failure message within three seconds.
            File.Delete(Path.Combine(Game.Folder, "Setting.conf"));
            SceneManager.LoadScene(Player.Scenes.Start);
            game.Run(3f);
            Assert.Equal("해당머신의 데이터를 가져오는데 실패하였습니다.", game.Text("Canvas/CountT"));
        }
        // Each pair names a server function told to fail and the message the start scene must then
        // show; the scene is also asserted to still be Start after eight seconds, so the failure
        // halts boot there.
        foreach (var (function, shown) in new[] { ("version", "인터넷 연결이 필요합니다."), ("get_fish_list", "물고기 데이터를 가져오는데 실패하였습니다.") })
            using (var game = new Game())
            {
                game.Server.Command("fail " + function);
                SceneManager.LoadScene(Player.Scenes.Start);
                game.Run(8f);
                Assert.Equal(Player.Scenes.Start, game.Scene);
                Assert.Equal(shown, game.Text("Canvas/CountT"));
            }
        using (var game = new Game())
        {
            // A ping with remain_sec=600 is posted before the boot command is made to fail, and
            // Boot is then asked to end on "01 intro" regardless.
            game.Post("function=ping&protocol=null&mhid=0&remain_sec=600&user=01099998888");
            game.Server.Command("fail boot");
            game.Boot("01 intro");
        }
    }

    /// <summary>
    /// The login is queued on the server before boot, yet five seconds later the scene is still "01
    /// intro", so the queued login alone does not leave intro.
    /// </summary>
    [Fact]
    public void Intro_takes_a_login_only_after_an_idle_answer_and_shows_the_error_panel_on_failure()
    {
        using (var game = new Game())
        {
            game.Server.Command("login " + Game.Phone);
            game.Boot();
            game.Run(5f);
            Assert.Equal("01 intro", game.Scene);

            // Both directions are checked within three seconds each: the panel appears while
            // eWallet fails and disappears once failures are switched off.
            game.Server.Command("fail eWallet");
            game.Wait(() => game.Find("Canvas/ErrorObj") != null, 3);
            game.Server.Command("fail off");
            game.Wait(() => game.Find("Canvas/ErrorObj") == null, 3);
        }
    }

    /// <summary>
    /// Each tuple pairs a fish cpid with the kgnum and unit text expected for it, here 111 with
    /// 1000 and "g", 142 with 90 and "kg".
    /// </summary>
    [Fact]
    public void Fish_weight_shows_in_g_or_kg_by_kind()
    {
        using (var game = new Game())
        {
            game.Login();
            var fishing = game.Find("FishManager").GetComponent<FishingManager>();
            // The UIFish field holds the pattern object whose DeletePattern.kgnum is read as soon
            // as fishing starts, before any UIFish instance is on screen.
            var pattern = Game.Field<GameObject>(fishing, "UIFish");
            foreach (var (cpid, kgnum, unit) in new[] { (111, 1000, "g"), (142, 90, "kg") })
            {
                game.Server.Command("fish " + cpid);
                game.Wait(() => fishing.IsFishing, 5);
                Assert.Equal(kgnum, pattern.GetComponent<DeletePattern>().kgnum);
                game.Wait(() => game.Find("UIFish") != null, 10);
                Assert.Equal(unit, game.Find("UIFish/fishname_KG/Text_KG").GetComponent<TMPro.TextMeshPro>().text);
                // Waiting up to 60 s for the catch to end keeps the second fish command from
                // arriving mid-catch.
                game.Wait(() => !fishing.IsFishing, 60);
            }
        }
    }

    /// <summary>
    /// After paying 40000 the time text is in hours and minutes, sits at x = 74 and has no
    /// background sprite while more than a minute remains.
    /// </summary>
    [Fact]
    public void Countdown_shows_hours_past_60_minutes_and_blinks_in_the_last_minute()
    {
        using (var game = new Game())
        {
            game.Login();
            game.Pay(40000);
            game.Run(1f);
            Assert.Equal("1시간19분", game.Text("Panel/Win_base/TimeText"));
            Assert.Equal(74f, game.Find("Panel/Win_base/TimeText").GetComponent<RectTransform>().anchoredPosition.x);
            Assert.Null(game.Find("Panel/Win_base/TimeBackground").GetComponent<Image>().sprite);

            // Setting timeset to 59 drops the remaining time under a minute; the sprite pairs seen
            // at 0.5 s and a second later differ, and that alternation is the blink.
            game.Timer.timeset = 59f;
            game.Run(0.5f);
            Assert.Equal("0분", game.Text("Panel/Win_base/TimeText"));
            Assert.Equal("img/27", game.Find("Panel/Win_base/TimeBackground").GetComponent<Image>().sprite.name);
            Assert.Equal("intro/none_image", game.Find("MainBackground").GetComponent<Image>().sprite.name);
            game.Run(1f);
            Assert.Equal("img/3", game.Find("Panel/Win_base/TimeBackground").GetComponent<Image>().sprite.name);
            Assert.Equal("intro/intro_image", game.Find("MainBackground").GetComponent<Image>().sprite.name);
        }
    }

    /// <summary>
    /// The error panel must appear with the server-state message while ping fails, and clear once
    /// failures stop.
    /// </summary>
    [Fact]
    public void Session_without_time_returns_to_intro_after_180_s_and_server_errors_show_the_panel()
    {
        using (var game = new Game())
        {
            game.Login();
            game.Server.Command("fail ping");
            game.Wait(() => game.Find("Panel/ErrorObj") != null, 3);
            Assert.Equal("서버상태가 올바르지 않습니다.\n\n관리자에게 문의해주세요.", game.Text("Panel/ErrorObj/ErrorMessage"));
            game.Server.Command("fail off");
            game.Wait(() => game.Find("Panel/ErrorObj") == null, 3);

            // Running 170 s keeps the session below the 180 s limit, so it must still be in "02
            // ingame"; the 15 s wait then leaves room for the return to intro past the limit.
            game.Run(170f);
            Assert.Equal("02 ingame", game.Scene);
            game.Wait(() => game.Scene == "01 intro", 15);
        }
    }

    /// <summary>
    /// With 2000 money, Minus at quantity 1 leaves 1 and 1000 Plus clicks stop at 999; the price
    /// 999,000 for 999 works out to 1000 per unit.
    /// </summary>
    [Fact]
    public void Shop_quantity_stays_within_1_to_999_and_short_money_shows_the_panel()
    {
        using (var game = new Game())
        {
            game.Server.Command("money " + Game.Phone + " 2000");
            game.Login();
            game.Click("Panel/Win_base/ItemButton");
            game.Run(0.5f);
            game.Click("Panel/Win_item/Item_Space1/Item_Plus");
            game.Click("Panel/Win_Shop/ShopNormal/Minus");
            Assert.Equal("1", game.Text("Panel/Win_Shop/ShopNormal/Quantity"));
            for (int i = 0; i < 1000; i++) game.Click("Panel/Win_Shop/ShopNormal/Plus");
            Assert.Equal("999", game.Text("Panel/Win_Shop/ShopNormal/Quantity"));
            Assert.Equal("999,000", game.Text("Panel/Win_Shop/ShopNormal/Price"));

            // Confirming a 999,000 purchase with 2000 money shows NoMoney instead of Back; the
            // second Confirm returns to the item window, and the server's money and the item count
            // must be unchanged.
            game.Click("Panel/Win_Shop/ShopNormal/Buy");
            game.Click("Panel/Win_Shop/ShopCheck/Confirm");
            Assert.NotNull(game.Find("Panel/Win_Shop/ShopCheck/NoMoney"));
            Assert.Null(game.Find("Panel/Win_Shop/Back"));
            game.Click("Panel/Win_Shop/ShopCheck/Confirm");
            Assert.NotNull(game.Find("Panel/Win_item"));
            game.Run(2f);
            Assert.Contains("\"money\":2000", game.Server.Command("state"));
            Assert.Equal("0", game.Text("Panel/Win_item/Item_Space1/Item_NumImage/Item_Num"));
        }
    }

    /// <summary>
    /// With none of the item held, pressing Use must leave the label white and
    /// InventoryRenewal.itemuse false.
    /// </summary>
    [Fact]
    public void Item_use_with_none_left_does_nothing()
    {
        using (var game = new Game())
        {
            game.Login();
            game.Click("Panel/Win_base/ItemButton");
            game.Run(0.5f);
            game.Click("Panel/Win_item/Item_Space1/Item_Use");
            game.Run(1f);
            Assert.Equal("<color=white>사용하기</color>", game.Text("Panel/Win_item/Item_Space1/Item_Use/Item_Text"));
            Assert.False(SingletonMono<InventoryRenewal>.instance.itemuse);
        }
    }

    [Fact]
    public void Host_PC_commands_go_by_machine_and_group_and_only_while_time_is_left()
    {
        // ReSerial opens the board link; the LP2N command sent before Pay, while no time is
        // bought, must not reach the board.
        using (var game = new Game(board: true))
        {
            game.Login();
            game.Click("Panel/Win_base/ReSerial");
            game.Run(1.5f);
            game.SendUdp("[{\"m\":\"7\",\"p\":\"LP2N\"}]");
            game.Paced(() => false, 1f);
            game.Pay(10000);
            // Paced with a never-true condition just spaces the sends by half a second; only three
            // of these commands are expected at the board, in the order given by the assertion,
            // which ends with the (MT1F) passed to BoardReceived.
            foreach (var json in new[] { "[{\"m\":\"8\",\"p\":\"LP1N\"}]", "[{\"m\":\"801\",\"p\":\"LP1N\"}]", "[{\"m\":\"902\",\"p\":\"LP1N\"}]",
                "[{\"m\":\"800\",\"p\":\"LP3N\"}]", "[{\"m\":\"7\",\"p\":\"SHOW\"}]", "[{\"m\":\"999\",\"p\":\"ALLF\"}]" })
            {
                game.SendUdp(json);
                game.Paced(() => false, 0.5f);
            }
            Assert.Equal("(LP3N)(LP1F)(MT1F)", game.BoardReceived("(MT1F)"));
        }
    }

    [Fact]
    public void Board_messages_are_framed_by_the_closing_bracket_across_reads()
    {
        using (var game = new Game(board: true))
        {
            game.Login();
            game.Pay(10000);
            game.Click("Panel/Win_base/ReSerial");
            game.Run(1.5f);
            // A frame split across two writes, "(BT" then "4P)(LP", must arrive as one message cut
            // at the closing bracket, which is dropped, while the trailing "(LP" has no closing
            // bracket and is not sent.
            game.Board.Write("(BT");
            game.Paced(() => false, 1f);
            game.Board.Write("4P)(LP");
            // On timeout the assertion message carries the engine logs to show where the board
            // read stopped.
            Assert.True(game.Paced(() => game.Server.BoardMessages.Count > 0), string.Join("\n", EngineHost.Logs));
            game.Paced(() => false, 1f);
            Assert.Equal(new[] { "7: (BT4P" }, game.Server.BoardMessages);
        }
    }

    [Fact]
    public void CrashLog_keeps_logs_and_saves_and_loads_them()
    {
        // A message logged under a blocked category is dropped, so only two entries count;
        // GetLastLogs returns newest first, each followed by the separator, and asking for 5
        // yields just the 2 kept.
        CrashLog.Clear();
        CrashLog.AddBlockCategory("Blocked");
        CrashLog.Log("Blocked", "hidden");
        CrashLog.Log("first\nline");
        CrashLog.Log("Net", "second");
        Assert.Equal(2, CrashLog.GetLogCount());
        Assert.Equal("second|first\nline|", CrashLog.GetLastLogs(5, "|"));

        // A Save then Load round trip must keep a multi-line entry with a lineCount of 2, the
        // category and the original timestamp.
        var stream = new MemoryStream();
        var writer = new StreamWriter(stream);
        CrashLog.Save(writer);
        writer.Flush();
        stream.Position = 0;
        var loaded = CrashLog.Load(new StreamReader(stream));
        Assert.Equal(2, loaded.Count);
        Assert.Equal("first\nline", loaded[0].log);
        Assert.Equal(2, loaded[0].lineCount);
        Assert.Equal("Net", loaded[1].category);
        Assert.Equal(CrashLog.GetLogs()[1].time, loaded[1].time);
    }

    [Fact]
    public void Misc_conversions_fall_back_and_log()
    {
        // ResetEngine clears the logs, so exactly three errors are expected: "12a", "x" and
        // "nope"; "#F00" parses as shorthand red without logging.
        Game.ResetEngine();
        Assert.Equal(12, Misc.StringToInt("12"));
        Assert.Equal(0, Misc.StringToInt("12a"));
        Assert.Equal(0f, Misc.StringToFloat("x"));
        Assert.Equal(Color.white, Misc.HexColor("nope"));
        Assert.Equal(new Color(1, 0, 0, 1), Misc.HexColor("#F00"));
        Assert.Equal(3, EngineHost.Logs.FindAll(l => l.StartsWith("Error:")).Count);
        // GetEnum maps int 1 to Monday and falls back to the default on an unparsable string;
        // ToConvert returns its default for an empty string.
        Assert.Equal(DayOfWeek.Monday, Misc.GetEnum<DayOfWeek>(1, DayOfWeek.Sunday));
        Assert.Equal(DayOfWeek.Sunday, Misc.GetEnum<DayOfWeek>("x", DayOfWeek.Sunday));
        Assert.Equal(7, Misc.ToConvert<int>("", 7));
        Assert.Equal(12, Misc.ToConvert<int>("12", 7));
    }

    [Fact]
    public void EncryptionExtensions_round_trip_and_a_wrong_key_gives_0()
    {
        // The key returned by MakeRSAEncyption decrypts what was encrypted with PlayerPrefs "0",
        // which has no <D> element and so carries no private exponent in the XML key format.
        Game.ResetEngine();
        string first = EncryptionExtensions.MakeRSAEncyption();
        string cipher = EncryptionExtensions.RSAEncyption("machine 7", PlayerPrefs.GetString("0"));
        Assert.Equal("machine 7", EncryptionExtensions.RSADecryption(cipher, first));
        Assert.NotEqual(first, PlayerPrefs.GetString("1"));
        Assert.DoesNotContain("<D>", PlayerPrefs.GetString("0"));
        // A second call makes a new key, and decrypting the old cipher with it returns "0" rather
        // than throwing.
        string second = EncryptionExtensions.MakeRSAEncyption();
        Assert.NotEqual(first, second);
        Assert.Equal("0", EncryptionExtensions.RSADecryption(cipher, second));
    }
}

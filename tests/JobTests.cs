/*
 * End-to-end tests, each on a fresh Game. They drive the machine with server commands, form posts,
 * clicks, pty bytes and UDP datagrams, then check the screen, files, server state and board
 * output. Flag reads the trimmed text of a cache file that the boot, the updater and the developer
 * sequence write. Tests that talk to the board pass board: true, so the pty pair exists before the
 * game opens its port. Most tests log in first, and Pay must follow Login.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a job, through the player's scenes, as a person at the machine would see it.</summary>
public class JobTests
{
    /// <summary>
    /// Trimming drops any trailing newline before comparison.
    /// </summary>
    static string Flag(Game game) { return File.ReadAllText(game.DataFile("cache/UnityDummy.bin")).Trim(); }

    [Fact]
    public void Boot_loads_fish_list_then_intro_or_game_with_time_left()
    {
        using (var game = new Game())
        {
            game.Boot();
            // After boot, the fish list is loaded and id 105 maps to a name and a number.
            Assert.Equal(("Pacific cod", 5), SingletonSc<FishData>.instance.FindFish(105));
            Assert.Equal("7", game.Text("Canvas/MachineInfo"));
            Assert.Equal("0", Flag(game));
            string ip = SingletonMono<HttpNetworkManager>.instance.MachineIP;
            Assert.NotEqual("203.0.113.63", ip);
            // The address the game holds is the one the server recorded for the machine.
            Assert.Contains("\"ip\":\"" + ip + "\"", game.Server.Command("state"));
        }
        using (var game = new Game())
        {
            // A ping posted before boot leaves 600 s remaining and a user on the server, so this
            // boot lands directly in game. The nickname is the phone's last four digits
            // ("01099998888" gives "8888"), and the item03sec field shows up as Inherence 3.
            game.Post("function=ping&protocol=null&mhid=0&remain_sec=600&user=01099998888&item03sec=120");
            game.Boot("02 ingame");
            Assert.Equal("8888", game.Text("Panel/Win_base/NickName"));
            // The range allows for seconds spent booting.
            Assert.InRange(game.Timer.timeset, 590f, 600f);
            Assert.Equal(3, SingletonMono<InventoryRenewal>.instance.Inherence);
        }
    }

    [Fact]
    public void App_update_downloads_the_app_file_writes_flag_2_and_quits()
    {
        using (var game = new Game())
        {
            // With a newer version on the server, the boot downloads the package, writes flag 2
            // and requests quit.
            game.Server.Command("version 2.0");
            SceneManager.LoadScene(Player.Scenes.Start);
            Assert.True(game.Until(() => EngineHost.QuitRequested, 30), EngineHost.Dump());
            byte[] served = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "data", "files", "wPad_install.apk"));
            // The downloaded bytes must equal the file the server serves.
            Assert.Equal(served, File.ReadAllBytes(Path.Combine(game.Root, "Download", "wPad_install.apk")));
            Assert.Equal("2", Flag(game));
            Assert.Contains("'wPad_install.apk'", game.Text("Canvas/CountT"));
        }
        using (var game = new Game())
        {
            string package = Path.Combine(game.Root, "Download", "wPad_install.apk");
            Directory.CreateDirectory(Path.GetDirectoryName(package));
            File.WriteAllText(package, "old package");
            game.Server.Command("version 2.0");
            // Here the download fails. The connection message appears, no quit follows even 12 s
            // later, and the existing package is left as it was.
            game.Server.Command("fail file");
            SceneManager.LoadScene(Player.Scenes.Start);
            game.Wait(() => game.Text("Canvas/CountT") == "인터넷 연결이 필요합니다.", 30);
            game.Run(12f);
            Assert.False(EngineHost.QuitRequested);
            Assert.Equal("old package", File.ReadAllText(package));
        }
    }

    [Fact]
    public void Content_patch_downloads_pending_labels_behind_the_progress_then_boots()
    {
        string serverData = Path.Combine(Game.Folder, "ServerData");
        Directory.CreateDirectory(Path.Combine(serverData, "Shark"));
        // A 300000-byte bundle makes one content label pending.
        File.WriteAllBytes(Path.Combine(serverData, "Shark", "shark.bundle"), new byte[300000]);
        try
        {
            using (var game = new Game())
            {
                var shown = new System.Collections.Generic.HashSet<string>();
                SceneManager.LoadScene(Player.Scenes.Start);
                // Records every progress label seen frame by frame until the intro loads; a
                // missing label counts as "".
                game.Wait(() => { shown.Add(game.Text("Canvas/ProgressText") ?? ""); return game.Scene == "01 intro"; }, 60);
                Assert.Contains("100%", shown);
                // At least one intermediate percentage proves the progress moved while
                // downloading.
                Assert.Contains(shown, s => s.EndsWith("%") && s != "0%" && s != "100%");
                Assert.Equal(300000, new FileInfo(game.DataFile("AddressablesCache/Shark/shark.bundle")).Length);
            }
        }
        finally
        {
            // Deleted even if the test fails, so later boots see no pending bundle.
            Directory.Delete(serverData, true);
        }
    }

    [Fact]
    public void Intro_QR_code_holds_the_encrypted_machine_info_and_login_goes_in_game()
    {
        using (var game = new Game())
        {
            game.Boot();
            var qr = game.Find("IntroManager").GetComponent<IntroQRManager>();
            string url = Game.Field<string>(qr, "httpval");
            const string prefix = "https://store-a.example/eWallet_mobile/qr_forwarding_proc.php?mhm=";
            Assert.StartsWith(prefix, url);
            // Undoes the URL escaping of &, + and = before the base64 decoding.
            string cipher = url.Substring(prefix.Length).Replace("%26", "&").Replace("%2B", "+").Replace("%3D", "=");
            using (var aes = Aes.Create())
            {
                // AES-CBC with the key as the SHA-256 of the password's ASCII bytes. The JSON must
                // carry the isei and imei written to Setting.conf.
                aes.Key = SHA256.HashData(Encoding.ASCII.GetBytes("<QR_ENCRYPTION_PASSWORD>"));
                aes.IV = new byte[16];
                var json = JsonMapper.ToObject(Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(cipher), aes.IV)));
                Assert.Equal(5401, (int)json["isei"]);
                Assert.Equal(7, (int)json["imei"]);
            }
            var first = Game.Field<RawImage>(qr, "_rawImage").texture;
            Assert.True(first.width > 0);
            // After 40 s the QR image has a new texture, and the old one compares equal to null
            // because it was destroyed.
            game.Run(40f);
            Assert.NotSame(first, Game.Field<RawImage>(qr, "_rawImage").texture);
            Assert.True(first == null);

            game.Run(2f);
            game.Server.Command("login " + Game.Phone);
            game.Wait(() => game.Scene == "02 ingame", 10);
            Assert.Equal(Game.Phone, SingletonSc<UserInfo>.instance.UserPhone);
        }
    }

    [Fact]
    public void Developer_mode_sequence_writes_1_then_0_after_180_s()
    {
        using (var game = new Game())
        {
            game.Boot();
            // The first sequence leaves the flag at 0, and the second sets it to 1. It reverts
            // between 179 s and 181 s.
            foreach (int b in new[] { 1, 4, 5, 3, 6, 3, 2 }) game.Click("Canvas/DeveloperMode/Dev" + b);
            Assert.Equal("0", Flag(game));
            foreach (int b in new[] { 1, 4, 5, 6, 3, 2 }) game.Click("Canvas/DeveloperMode/Dev" + b);
            Assert.Equal("1", Flag(game));
            game.Run(179f);
            Assert.Equal("1", Flag(game));
            game.Run(2f);
            Assert.Equal("0", Flag(game));
        }
    }

    [Fact]
    public void Play_session_turns_payment_into_time_and_ends_with_board_off_and_intro()
    {
        using (var game = new Game(board: true))
        {
            game.Login();
            game.Server.Command("money " + Game.Phone + " 5000");
            // The board port is given 1.5 s to open before paying.
            game.Click("Panel/Win_base/ReSerial");
            game.Run(1.5f);
            game.Pay(100);
            // A payment of 100 gives between 11 and 12 s, and the money balance is untouched.
            Assert.InRange(game.Timer.timeset, 11f, 12f);
            game.Wait(() => game.Server.Command("state").Contains("\"payments\":0"), 5);
            Assert.Equal(5000, SingletonSc<UserInfo>.instance.UserMoney);
            Assert.Equal("0분", game.Text("Panel/Win_base/TimeText"));

            // When the time runs out the game returns to the intro. It sends the board five
            // commands in this order and clears the phone.
            game.Wait(() => game.Scene == "01 intro", 20);
            Assert.Equal("(MT1F)(MT2F)(LP1F)(LP2F)(LP3F)", game.BoardReceived("(LP3F)"));
            Assert.Null(SingletonSc<UserInfo>.instance.UserPhone);

            var http = SingletonMono<HttpNetworkManager>.instance;
            int pings = 0;
            // Pings are counted for 2 s, then stopped, with 0.5 s allowed for one in flight. The
            // count must then stay fixed for 3 s.
            http.LoginOn = false;
            http.SendKeepAlive("https://store-a.example/APi/iocpc.php", _ => pings++, null);
            game.Run(2f);
            http.StopKeepAlive();
            game.Run(0.5f);
            int stopped = pings;
            game.Run(3f);
            Assert.InRange(stopped, 1, 3);
            Assert.Equal(stopped, pings);
        }
    }

    [Fact]
    public void Resume_restores_phone_time_and_item_time_from_boot_status()
    {
        using (var game = new Game())
        {
            game.Server.Command("money " + Game.Phone + " 5000");
            // One item is bought through the service before login.
            game.Post("function=item_buy&user=" + Game.Phone + "&itemidx=1&quantity=1");
            game.Login();
            game.Pay(10000);
            game.Click("Panel/Win_base/ItemButton");
            game.Run(1f);
            game.Click("Panel/Win_item/Item_Space1/Item_Use");
            game.Run(3f);
            game.Click("Panel/Win_item/Back");

            game.Click("Panel/Win_base/Cancel");
            game.Wait(() => game.Scene == "03 remindsecne", 2);
            game.Wait(() => game.Scene == "02 ingame", 10);
            game.Run(0.5f);
            Assert.Equal(Game.Phone, SingletonSc<UserInfo>.instance.UserPhone);
            // 10000 gives about 1200 s, in line with 100 giving about 12 s. After the remind
            // scene, the phone, the play time, Inherence and the one-hour item time are all
            // restored.
            Assert.InRange(game.Timer.timeset, 1185f, 1199f);
            Assert.Equal(1, SingletonMono<InventoryRenewal>.instance.Inherence);
            Assert.InRange(SingletonMono<InventoryRenewal>.instance.itemtime, 3585f, 3599f);
        }
    }

    [Fact]
    public void Fishing_show_plays_a_caught_fish_to_its_release()
    {
        using (var game = new Game())
        {
            game.Login();
            var fishing = game.Find("FishManager").GetComponent<FishingManager>();
            // The server command starts the show. The line then has six points and the fish label
            // shows 100 with unit g.
            game.Server.Command("fish 101");
            game.Wait(() => fishing.IsFishing, 5);
            game.Wait(() => game.Find("UIFish") != null, 5);
            Assert.True(game.Find("Line").GetComponent<LineRenderer>().positionCount == 6);
            game.Wait(() => game.Find("UIFish/fishname_KG/Text_Val")?.GetComponent<TMPro.TextMeshPro>().text == "100", 10);
            Assert.Equal("g", game.Find("UIFish/fishname_KG/Text_KG").GetComponent<TMPro.TextMeshPro>().text);
            Assert.True(game.Find("3DCamera/Water") != null);

            // After the show, the fish list is empty, the water is removed, the line is cleared
            // and the segment length is 3.
            game.Wait(() => !fishing.IsFishing, 20);
            game.Run(0.1f);
            Assert.Equal(0, game.Find("FishList").transform.childCount);
            Assert.Null(game.Find("3DCamera/Water"));
            Assert.Equal(0, game.Find("Line").GetComponent<LineRenderer>().positionCount);
            Assert.Equal(3f, game.Find("Line").GetComponent<RopeManager>().SegmentLength);

            game.Click("FishTest/TestPlus2");
            game.Click("FishTest/TestMinus1");
            Assert.Equal("3.40", game.Text("FishTest/Line2Text"));
            Assert.Equal("2", game.Text("FishTest/Line1Text"));
            // The test button starts another show without the server.
            game.Click("FishTest/TestFish");
            game.Wait(() => fishing.IsFishing, 5);
        }
    }

    [Fact]
    public void Inventory_item_use_starts_the_one_hour_timer_and_in_use_label()
    {
        using (var game = new Game())
        {
            game.Server.Command("money " + Game.Phone + " 5000");
            // Two baits are bought. Using one drops the count to 1, disables slot 3's button with
            // the red label, and after 1 s the base panel shows 59:58.
            game.Post("function=item_buy&user=" + Game.Phone + "&itemidx=1&quantity=2");
            game.Login();
            game.Click("Panel/Win_base/ItemButton");
            game.Run(0.5f);
            Assert.Equal("Bait", game.Text("Panel/Win_item/Item_Space1/Item_Name"));
            Assert.Equal("2", game.Text("Panel/Win_item/Item_Space1/Item_NumImage/Item_Num"));

            game.Click("Panel/Win_item/Item_Space1/Item_Use");
            game.Wait(() => game.Text("Panel/Win_item/Item_Space1/Item_NumImage/Item_Num") == "1", 3);
            Assert.False(game.Find("Panel/Win_item/Item_Space3/Item_Use").GetComponent<Button>().interactable);
            Assert.Equal("<color=red>대기중</color>", game.Text("Panel/Win_item/Item_Space3/Item_Use/Item_Text"));
            game.Click("Panel/Win_item/Back");
            Assert.Equal("<color=blue>Bait 사용 중</color>", game.Text("Panel/Win_base/ItemText"));
            game.Run(1f);
            Assert.Equal("<color=blue>(59:58)</color>", game.Text("Panel/Win_base/ItemTime"));
            Assert.True(game.Find("Panel/Win_base/MainImg1") != null);
        }
    }

    [Fact]
    public void Shop_buys_the_chosen_quantity_and_refreshes_the_count()
    {
        using (var game = new Game())
        {
            game.Server.Command("money " + Game.Phone + " 20000");
            game.Login();
            game.Click("Panel/Win_base/ItemButton");
            game.Run(1f);
            // This opens the shop at quantity 1, and two Plus clicks make 3. The price of 9,000
            // means 3,000 each, so after the purchase the money is 20000 - 9000 = 11000.
            game.Click("Panel/Win_item/Item_Space2/Item_Plus");
            game.Click("Panel/Win_Shop/ShopNormal/Plus");
            game.Click("Panel/Win_Shop/ShopNormal/Plus");
            Assert.Equal("9,000", game.Text("Panel/Win_Shop/ShopNormal/Price"));
            game.Click("Panel/Win_Shop/ShopNormal/Buy");
            Assert.Contains("Lure아이템 <color=#00FFFF>3</color>개", game.Text("Panel/Win_Shop/ShopCheck/CheckMessage/BuyString"));
            game.Click("Panel/Win_Shop/ShopCheck/Confirm");
            game.Wait(() => game.Text("Panel/Win_item/Item_Space2/Item_NumImage/Item_Num") == "3", 3);
            Assert.Contains("\"money\":11000", game.Server.Command("state"));
        }
    }

    [Fact]
    public void Board_message_reaches_the_service_and_the_host_PC()
    {
        // The host port is bound before login, so the forwarded datagram waits in the socket.
        using (var game = new Game(board: true))
        using (var host = new UdpClient(new IPEndPoint(IPAddress.Loopback, game.HostPort)))
        {
            game.Login();
            game.Pay(10000);
            game.Click("Panel/Win_base/ReSerial");
            MainSerialPort.Instance.StartPort(SingletonSc<UserInfo>.instance.Port);
            game.Run(1.5f);
            // The server records the message without its closing bracket. A further paced second
            // checks that it arrives exactly once, and the host gets it as JSON with m 7.
            game.Board.Write("(BT4P)");
            Assert.True(game.Paced(() => game.Server.BoardMessages.Contains("7: (BT4P")));
            game.Paced(() => false, 1f);
            Assert.Single(game.Server.BoardMessages, "7: (BT4P");
            var from = new IPEndPoint(IPAddress.Any, 0);
            host.Client.ReceiveTimeout = 3000;
            Assert.Equal("[{\"m\":7,\"p\":\"(BT4P\"}]", Encoding.UTF8.GetString(host.Receive(ref from)));
        }
    }

    [Fact]
    public void Host_PC_BITE_reaches_the_board()
    {
        using (var game = new Game(board: true))
        {
            game.Login();
            game.Pay(10000);
            game.Click("Panel/Win_base/ReSerial");
            game.Run(1.5f);
            // A BITE sent for machine 7 from the host PC makes the board receive these two
            // commands.
            game.SendUdp("[{\"m\":\"7\",\"p\":\"BITE\"}]");
            Assert.Equal("(MT1N)(LP1N)", game.BoardReceived("(LP1N)"));
        }
    }

    [Fact]
    public void An_error_log_opens_the_crash_dialog_whose_button_quits_and_logs_go_to_the_daily_file()
    {
        using (var game = new Game())
        {
            game.Boot();
            Assert.DoesNotContain("[Close]", EngineHost.Dump());
            // The failed conversion logs an error, which opens the crash dialog with the message
            // and a Close button. Pressing Close requests quit.
            Misc.StringToInt("12a");
            game.Run(0.1f);
            string screen = EngineHost.Dump();
            Assert.Contains("[Close]", screen);
            Assert.Contains("String To Int Conversion failed : 12a", screen);
            EngineHost.PressGui("Close");
            game.Run(0.1f);
            Assert.True(EngineHost.QuitRequested);
            // The daily log is named by the local date as yyyy-MM-dd and read as UTF-16.
            string log = File.ReadAllText(game.DataFile("Log/" + DateTime.Now.ToString("yyyy-MM-dd") + ".txt"), Encoding.Unicode);
            Assert.Contains("String To Int Conversion failed : 12a", log);
        }
    }
}

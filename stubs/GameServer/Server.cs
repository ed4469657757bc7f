/*
 * Stand-in of the store's web service (not the real service): answers the functions the game
 * posts to /APi/iocpc.php from its own state and data files, serves the version text and the app
 * file, and takes typed commands that stand in for the outside world. Every reply is
 * [{"ResponseStatusCode": {...}}] with strings for values. Machines are told apart by the Imei
 * header; players by their phone.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using LitJson;

namespace GameServer
{
    public class Server : IDisposable
    {
        class Player
        {
            public int Money;
            public int[] Items = new int[4];
        }

        class Machine
        {
            public string LoginPhone;
            public string Ip = "";
            public int RemainSec;
            public string User = "";
            public int[] ItemSec = new int[4];
            public readonly List<(string mhid, int won)> Payments = new List<(string, int)>();
            public readonly Queue<int> Fish = new Queue<int>();
        }

        readonly object gate = new object();
        readonly string dataFolder;
        readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
        readonly Dictionary<string, Machine> machines = new Dictionary<string, Machine>();
        readonly HashSet<string> failing = new HashSet<string>();
        readonly HttpListener listener = new HttpListener();
        string version = "1.0";
        string lastMachine = "1";
        int nextMhid = 1;

        /// <summary>Board messages the machines forwarded, as "imei: message".</summary>
        public readonly List<string> BoardMessages = new List<string>();
        public Action<string> Output = Console.WriteLine;

        public Server(string dataFolder)
        {
            this.dataFolder = dataFolder;
        }

        public void Start(int port)
        {
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task.Run(Listen);
        }

        public void Dispose()
        {
            if (listener.IsListening) listener.Stop();
            listener.Close();
        }

        async Task Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Handle(context));
            }
        }

        void Handle(HttpListenerContext context)
        {
            int status = 200;
            byte[] body;
            try
            {
                string path = context.Request.Url.AbsolutePath;
                string imei = context.Request.Headers["Imei"] ?? "1";
                var form = ParseForm(new StreamReader(context.Request.InputStream).ReadToEnd());
                string function = path.EndsWith("/version.php") ? "version" : form.TryGetValue("function", out var f) ? f : "";
                lock (gate)
                {
                    if (path.StartsWith("/manager/ver/")) function = "file";
                    if (failing.Contains(function) || failing.Contains("all"))
                    {
                        status = 500;
                        body = Encoding.UTF8.GetBytes("service failure");
                    }
                    else if (function == "file")
                    {
                        string file = Path.Combine(dataFolder, "files", Path.GetFileName(path));
                        if (File.Exists(file)) body = File.ReadAllBytes(file);
                        else { status = 404; body = Encoding.UTF8.GetBytes("not found"); }
                    }
                    else if (function == "version") body = Encoding.UTF8.GetBytes(version);
                    else
                    {
                        lastMachine = imei;
                        Machine machine = MachineOf(imei);
                        machine.Ip = context.Request.Headers["Ipaddr"] ?? "";
                        body = Encoding.UTF8.GetBytes(Reply(Answer(function, form, machine, imei)));
                    }
                }
            }
            catch (Exception e)
            {
                status = 500;
                body = Encoding.UTF8.GetBytes(e.Message);
            }
            context.Response.StatusCode = status;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        static Dictionary<string, string> ParseForm(string text)
        {
            var form = new Dictionary<string, string>();
            foreach (var pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                form[key] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
            return form;
        }

        static string Reply(Dictionary<string, object> status)
        {
            var reply = new List<Dictionary<string, object>> { new Dictionary<string, object> { { "ResponseStatusCode", status } } };
            return JsonMapper.ToJson(reply);
        }

        static Dictionary<string, object> Status(string code, object data)
        {
            return new Dictionary<string, object> { { "Code", code }, { "Data", data } };
        }

        Machine MachineOf(string imei)
        {
            if (!machines.TryGetValue(imei, out var m)) machines[imei] = m = new Machine();
            return m;
        }

        Player PlayerOf(string phone)
        {
            phone = phone ?? "";
            if (!players.TryGetValue(phone, out var p)) players[phone] = p = new Player();
            return p;
        }

        static int Number(Dictionary<string, string> form, string key)
        {
            return form.TryGetValue(key, out var v) && int.TryParse(v, out int n) ? n : 0;
        }

        static int ItemIndex(Dictionary<string, string> form)
        {
            int idx = Number(form, "itemidx");
            if (idx < 1 || idx > 4) throw new ArgumentException("itemidx must be 1 to 4");
            return idx - 1;
        }

        Dictionary<string, object> Answer(string function, Dictionary<string, string> form, Machine machine, string imei)
        {
            form.TryGetValue("user", out string user);
            switch (function)
            {
                case "eWallet":
                    return Status("200", machine.LoginPhone ?? "idle");

                case "boot":
                    bool running = machine.RemainSec > 0;
                    var boot = new Dictionary<string, object>
                    {
                        { "timer", running ? machine.RemainSec.ToString() : "0" },
                        { "player", running ? machine.User : "" },
                    };
                    for (int i = 0; i < 4; i++) boot["item0" + (i + 1) + "t"] = running ? machine.ItemSec[i].ToString() : "0";
                    return Status("200", boot);

                case "get_fish_list":
                    return Status("200", LoadList("fish.json"));

                case "get_itemList":
                    return Status("200", LoadList("items.json"));

                case "item_buy":
                {
                    int idx = ItemIndex(form), quantity = Number(form, "quantity");
                    int cost = int.Parse((string)LoadList("items.json")[idx]["price"]) * quantity;
                    Player player = PlayerOf(user);
                    if (quantity < 1 || cost > player.Money) return Status("400", "not enough money");
                    player.Money -= cost;
                    player.Items[idx] += quantity;
                    return Status("200", "ok");
                }

                case "item_use":
                {
                    int idx = ItemIndex(form);
                    Player player = PlayerOf(user);
                    if (player.Items[idx] < 1) return Status("400", "no item left");
                    player.Items[idx]--;
                    return Status("200", "ok");
                }

                case "ping":
                    return Ping(form, machine, imei, user);

                default:
                    return Status("404", "unknown function " + function);
            }
        }

        Dictionary<string, object> Ping(Dictionary<string, string> form, Machine machine, string imei, string user)
        {
            form.TryGetValue("protocol", out string protocol);
            form.TryGetValue("mhid", out string mhid);
            machine.RemainSec = Number(form, "remain_sec");
            machine.User = user ?? "";
            for (int i = 0; i < 4; i++) machine.ItemSec[i] = Number(form, "item0" + (i + 1) + "sec");
            if (machine.LoginPhone != null && machine.LoginPhone == user) machine.LoginPhone = null;

            if (protocol == "insert_success") machine.Payments.RemoveAll(p => p.mhid == mhid);
            else if (!string.IsNullOrEmpty(protocol) && protocol != "null")
            {
                BoardMessages.Add(imei + ": " + protocol);
                Output("board message from machine " + imei + ": " + protocol);
            }

            Player player = PlayerOf(user);
            var data = new Dictionary<string, object>
            {
                { "Protocol", protocol ?? "null" },
                { "usedMoney", machine.Payments.Count > 0 ? machine.Payments[0].won.ToString() : "null" },
                { "usedMhid", machine.Payments.Count > 0 ? machine.Payments[0].mhid : "0" },
                { "gameMoney", player.Money.ToString() },
                { "overfish", machine.Fish.Count > 0 ? machine.Fish.Dequeue().ToString() : "0" },
            };
            for (int i = 0; i < 4; i++) data["item0" + (i + 1)] = player.Items[i].ToString();
            return Status("200", data);
        }

        List<Dictionary<string, object>> LoadList(string file)
        {
            JsonData data = JsonMapper.ToObject(File.ReadAllText(Path.Combine(dataFolder, file)));
            return Enumerable.Range(0, data.Count)
                .Select(i => data[i].Keys.ToDictionary(k => k, k => (object)(string)data[i][k])).ToList();
        }

        /// <summary>
        /// A typed command: login phone, pay won, fish cpid (each with an optional machine number,
        /// else the last machine heard from), money phone won, version v, fail function|all|off, state.
        /// </summary>
        public string Command(string line)
        {
            string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) return "";
            lock (gate)
            {
                string target = w.Length > 2 ? w[2] : lastMachine;
                switch (w[0])
                {
                    case "login" when w.Length > 1:
                        MachineOf(target).LoginPhone = w[1];
                        return "player " + w[1] + " logs in at machine " + target;
                    case "pay" when w.Length > 1 && int.TryParse(w[1], out int won):
                        string mhid = (nextMhid++).ToString();
                        MachineOf(target).Payments.Add((mhid, won));
                        return "payment " + mhid + " of " + won + " at machine " + target;
                    case "fish" when w.Length > 1 && int.TryParse(w[1], out int cpid):
                        MachineOf(target).Fish.Enqueue(cpid);
                        return "fish " + cpid + " caught at machine " + target;
                    case "money" when w.Length > 2 && int.TryParse(w[2], out int money):
                        PlayerOf(w[1]).Money = money;
                        return "player " + w[1] + " has " + money;
                    case "version" when w.Length > 1:
                        version = w[1];
                        return "version " + version;
                    case "fail" when w.Length > 1:
                        if (w[1] == "off") failing.Clear();
                        else failing.Add(w[1]);
                        return "failing: " + string.Join(",", failing);
                    case "state":
                        return State();
                    default:
                        return "commands: login <phone> [machine], pay <won> [machine], fish <cpid> [machine], money <phone> <won>, version <v>, fail <function|all|off>, state";
                }
            }
        }

        string State()
        {
            var state = new Dictionary<string, object>
            {
                { "version", version },
                { "machines", machines.ToDictionary(m => m.Key, m => (object)new Dictionary<string, object>
                    {
                        { "ip", m.Value.Ip }, { "login", m.Value.LoginPhone ?? "" }, { "remain_sec", m.Value.RemainSec },
                        { "user", m.Value.User }, { "item_sec", m.Value.ItemSec }, { "payments", m.Value.Payments.Count },
                    }) },
                { "players", players.Where(p => p.Key != "").ToDictionary(p => p.Key, p => (object)new Dictionary<string, object>
                    {
                        { "money", p.Value.Money }, { "items", p.Value.Items },
                    }) },
                { "board", BoardMessages },
            };
            return JsonMapper.ToJson(state);
        }
    }
}

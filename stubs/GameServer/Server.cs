// Stand-in for the game's HTTP backend: a loopback HTTP server that keeps accounts for the Http_* components.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
    public class Account
    {
        public string id, pw, nickname, shop = "{\"items\":[]}"; // a new account owns nothing: the empty shop state the client reads
        public int coin, cash, exp, record, kill, death, assi, currChar, currRifle, currPistol, currSniper;
        public int loginOrder;
        public bool online;
    }

    public class Server
    {
        // Results: 0 ok, 1 wrong password, 2 unknown id, 3 login_order not current (signup: 1 nickname taken, 2 id taken, 3 empty id/nickname).
        const int Ok = 0, WrongPw = 1, NoAccount = 2, Stale = 3;
        static readonly JsonSerializerOptions FileOptions = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        static readonly JsonSerializerOptions AnswerOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public string Url;
        readonly string version, dataFile;
        readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
        HttpListener listener;
        Thread thread;

        Server(string version, string dataFile)
        {
            this.version = version;
            this.dataFile = dataFile;
            if (!string.IsNullOrEmpty(dataFile) && File.Exists(dataFile))
            {
                foreach (Account a in JsonSerializer.Deserialize<List<Account>>(File.ReadAllText(dataFile), FileOptions))
                    accounts[a.id] = a;
            }
        }

        public static Server Start(int port, string version, string dataFile)
        {
            Server s = new Server(version, dataFile);
            for (int attempt = 0; ; attempt++)
            {
                int p = port != 0 ? port : FreePort();
                HttpListener l = new HttpListener();
                l.Prefixes.Add("http://127.0.0.1:" + p + "/");
                try
                {
                    l.Start();
                }
                catch (HttpListenerException)
                {
                    l.Close();
                    if (port != 0 || attempt > 10) throw;
                    continue;
                }
                s.listener = l;
                s.Url = "http://127.0.0.1:" + p + "/";
                break;
            }
            s.thread = new Thread(s.Loop) { IsBackground = true, Name = "GameServer" };
            s.thread.Start();
            return s;
        }

        static int FreePort()
        {
            TcpListener t = new TcpListener(IPAddress.Loopback, 0);
            t.Start();
            int p = ((IPEndPoint)t.LocalEndpoint).Port;
            t.Stop();
            return p;
        }

        public void Stop()
        {
            try { listener.Close(); } catch (ObjectDisposedException) { }
            thread.Join(2000);
        }

        void Loop()
        {
            while (true)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException) { return; }
                try { Serve(ctx); }
                catch (Exception e) { Console.Error.WriteLine("GameServer: " + e.Message); }
            }
        }

        void Serve(HttpListenerContext ctx)
        {
            string raw = ctx.Request.RawUrl ?? "/";
            int q = raw.IndexOf('?');
            string path = (q < 0 ? raw : raw.Substring(0, q)).Trim('/');
            string packet = null;
            if (q >= 0)
            {
                foreach (string part in raw.Substring(q + 1).Split('&'))
                    if (part.StartsWith("packet=")) packet = WebUtility.UrlDecode(part.Substring(7));
            }
            int status = 200;
            Dictionary<string, object> answer;
            try
            {
                lock (accounts)
                {
                    if (path == "get_last_version")
                        answer = new Dictionary<string, object> { ["version"] = version };
                    else
                    {
                        using JsonDocument doc = JsonDocument.Parse(packet ?? "{}");
                        answer = Handle(path, doc.RootElement);
                    }
                }
                if (answer == null) status = 404;
            }
            catch (Exception e) when (e is JsonException || e is FormatException || e is KeyNotFoundException || e is InvalidOperationException)
            {
                status = 400;
                answer = new Dictionary<string, object> { ["error"] = e.Message };
            }
            byte[] body = Encoding.UTF8.GetBytes(answer == null ? "{}" : JsonSerializer.Serialize(answer, AnswerOptions));
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.Close();
        }

        Dictionary<string, object> Handle(string path, JsonElement p)
        {
            switch (path)
            {
                case "login": return Login(p);
                case "signup": return SignUp(p);
                case "nameduplication":
                {
                    string nick = Str(p, "nickname");
                    return Result(string.IsNullOrEmpty(nick) ? 2 : NicknameTaken(nick) ? 1 : 0);
                }
                case "concheck":
                case "logout":
                case "coincashload":
                case "coincashsave":
                case "currentselectload":
                case "currentselectsave":
                case "shopload":
                case "shopsave":
                case "resultload":
                case "resultsave":
                    break;
                default: return null;
            }
            // resultsave sends no login_order: id and password only.
            Account a;
            int r = Check(p, path != "resultsave", out a);
            if (r == Ok && path == "concheck" && !a.online) r = Stale;
            if (r != Ok) return Result(r);
            Dictionary<string, object> d = Result(Ok);
            switch (path)
            {
                case "logout":
                    a.online = false;
                    break;
                case "coincashload":
                    d["coin"] = a.coin;
                    d["cash"] = a.cash;
                    break;
                case "coincashsave":
                    int coin = Int(p, "coin"), cash = Int(p, "cash");
                    a.coin = coin;
                    a.cash = cash;
                    break;
                case "currentselectload":
                    AddSelections(d, a);
                    break;
                case "currentselectsave":
                    ReadSelections(p, a);
                    break;
                case "shopload":
                    d["shop"] = a.shop;
                    break;
                case "shopsave":
                    a.shop = Str(p, "shop") ?? throw new FormatException("shop missing");
                    break;
                case "resultload":
                    d["record"] = a.record;
                    d["coin"] = a.coin;
                    AddSelections(d, a);
                    d["assi"] = a.assi;
                    d["death"] = a.death;
                    d["kill"] = a.kill;
                    d["exp"] = a.exp;
                    break;
                case "resultsave":
                    int[] v = { Int(p, "record"), Int(p, "coin"), Int(p, "assi"), Int(p, "death"), Int(p, "kill"), Int(p, "exp") };
                    ReadSelections(p, a);
                    a.record = v[0]; a.coin = v[1]; a.assi = v[2]; a.death = v[3]; a.kill = v[4]; a.exp = v[5];
                    break;
            }
            if (path != "concheck" && !path.EndsWith("load")) Save();
            return d;
        }

        Dictionary<string, object> Login(JsonElement p)
        {
            string id = Str(p, "user_id");
            Account a;
            if (string.IsNullOrEmpty(id) || !accounts.TryGetValue(id, out a)) return Result(NoAccount);
            if (a.pw != Str(p, "user_pw")) return Result(WrongPw);
            return StartSession(a);
        }

        Dictionary<string, object> SignUp(JsonElement p)
        {
            string id = Str(p, "user_id"), nick = Str(p, "nickname");
            if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(nick)) return Result(3);
            if (accounts.ContainsKey(id)) return Result(2);
            if (NicknameTaken(nick)) return Result(1);
            Account a = new Account { id = id, pw = Str(p, "user_pw") ?? "", nickname = nick };
            accounts[id] = a;
            return StartSession(a);
        }

        Dictionary<string, object> StartSession(Account a)
        {
            a.loginOrder++;
            a.online = true;
            Save();
            Dictionary<string, object> d = Result(Ok);
            d["login_order"] = a.loginOrder;
            d["cash"] = a.cash;
            d["coin"] = a.coin;
            d["totalexp"] = a.exp;
            d["nickname"] = a.nickname;
            d["curr_selected"] = JsonSerializer.Serialize(AddSelections(new Dictionary<string, object>(), a), AnswerOptions);
            d["totalrecord"] = a.record;
            d["totalkill"] = a.kill;
            d["totaldeath"] = a.death;
            d["totalassi"] = a.assi;
            d["shop"] = a.shop;
            return d;
        }

        // A login_order is accepted while no newer login replaced it; after a logout only concheck refuses it,
        // so a save sent beside the logout still lands.
        int Check(JsonElement p, bool withOrder, out Account a)
        {
            string id = Str(p, "user_id");
            if (string.IsNullOrEmpty(id) || !accounts.TryGetValue(id, out a))
            {
                a = null;
                return NoAccount;
            }
            if (a.pw != Str(p, "user_pw")) return WrongPw;
            return withOrder && Int(p, "login_order") != a.loginOrder ? Stale : Ok;
        }

        bool NicknameTaken(string nick)
        {
            foreach (Account a in accounts.Values)
                if (a.nickname == nick) return true;
            return false;
        }

        static Dictionary<string, object> AddSelections(Dictionary<string, object> d, Account a)
        {
            d["curr_char"] = a.currChar;
            d["curr_rifle"] = a.currRifle;
            d["curr_pistol"] = a.currPistol;
            d["curr_sniper"] = a.currSniper;
            return d;
        }

        static void ReadSelections(JsonElement p, Account a)
        {
            int c = Int(p, "curr_char"), r = Int(p, "curr_rifle"), pi = Int(p, "curr_pistol"), s = Int(p, "curr_sniper");
            a.currChar = c; a.currRifle = r; a.currPistol = pi; a.currSniper = s;
        }

        static Dictionary<string, object> Result(int r)
        {
            return new Dictionary<string, object> { ["result"] = r };
        }

        static string Str(JsonElement p, string key)
        {
            JsonElement e;
            if (p.ValueKind != JsonValueKind.Object || !p.TryGetProperty(key, out e) || e.ValueKind == JsonValueKind.Null) return null;
            return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
        }

        // Numbers may come as JSON numbers or as strings (obscured values serialise through ToString).
        static int Int(JsonElement p, string key)
        {
            string s = Str(p, key);
            int v;
            if (s == null || !int.TryParse(s, out v)) throw new FormatException(key + " is not an int");
            return v;
        }

        void Save()
        {
            if (string.IsNullOrEmpty(dataFile)) return;
            string tmp = dataFile + ".tmp";
            File.WriteAllText(tmp, JsonSerializer.Serialize(new List<Account>(accounts.Values), FileOptions));
            File.Move(tmp, dataFile, true);
        }
    }
}

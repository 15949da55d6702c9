// Stand-in for the game's own server: serves the JSON routes the client calls and blank pictures, all in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class Server
    {
        public List<User> Users = new List<User>();                           // lock(Users) for user state
        public Dictionary<string, int> PictureHits = new Dictionary<string, int>(); // lock(PictureHits)
        public Random Rng = new Random();                                     // red packet amounts (replace to seed)
        public string BaseUrl;

        public const string Salt = "YOUR_SALT";
        public static readonly int[] LevelCount = { 0, 150, 100 };           // index = ptype
        public static readonly int[] PicturesPerLevel = { 0, 7, 2 };
        public static readonly decimal[] TierPrices = { 0.3m, 0.5m, 1m };
        public static readonly decimal[] Prices = { 0.3m, 0.5m, 1m, 10m, 30m, 50m, 100m, 200m, 500m };
        public static readonly byte[] BlankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR4nGP4//8/AwAI/AL+p5qgoAAAAABJRU5ErkJggg==");

        HttpListener listener;
        Thread loop;

        public string Start(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            BaseUrl = "http://127.0.0.1:" + port;
            listener = new HttpListener();
            listener.Prefixes.Add(BaseUrl + "/");
            listener.Start();
            var l = listener;
            loop = new Thread(() =>
            {
                while (l.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = l.GetContext(); } catch { break; }
                    ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
                }
            }) { IsBackground = true, Name = "GameServer" };
            loop.Start();
            return BaseUrl;
        }

        public void Stop()
        {
            var l = listener;
            listener = null;
            if (l == null) return;
            try { l.Stop(); l.Close(); } catch { }
            loop?.Join(2000);
        }

        public User UserByToken(string token)
        {
            if (string.IsNullOrEmpty(token)) return null;
            lock (Users) return Users.FirstOrDefault(u => u.Token == token);
        }

        public static string Md5Upper(string s)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(s)).Select(b => b.ToString("X2")));
        }

        // ---------- plumbing ----------

        void Serve(HttpListenerContext ctx)
        {
            var res = ctx.Response;
            try
            {
                string path = ctx.Request.Url.AbsolutePath;
                if (path.StartsWith("/img/") || path.StartsWith("/headimg/"))
                {
                    lock (PictureHits) PictureHits[path] = PictureHits.TryGetValue(path, out int n) ? n + 1 : 1;
                    res.ContentType = "image/png";
                    Write(res, 200, BlankPng);
                    return;
                }
                var args = ParseForm(ctx.Request.Url.Query.TrimStart('?'));
                if (ctx.Request.HasEntityBody)
                    using (var sr = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                        foreach (var kv in ParseForm(sr.ReadToEnd())) args[kv.Key] = kv.Value;
                string auth = ctx.Request.Headers["Authorization"] ?? "";
                string token = auth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? auth.Substring(7).Trim() : auth.Trim();
                JObject reply = Route(path, args, token);
                res.ContentType = "application/json; charset=utf-8";
                if (reply == null) { Write(res, 404, Encoding.UTF8.GetBytes(Fail(404, "接口不存在").ToString())); return; }
                Write(res, 200, Encoding.UTF8.GetBytes(reply.ToString(Newtonsoft.Json.Formatting.None)));
            }
            catch (Exception e)
            {
                try
                {
                    res.ContentType = "application/json; charset=utf-8";
                    Write(res, 200, Encoding.UTF8.GetBytes(Fail(500, "服务器繁忙，请稍后再试：" + e.Message).ToString()));
                }
                catch { }
            }
        }

        static void Write(HttpListenerResponse res, int status, byte[] body)
        {
            res.StatusCode = status;
            res.ContentLength64 = body.Length;
            res.OutputStream.Write(body, 0, body.Length);
            res.Close();
        }

        static Dictionary<string, string> ParseForm(string s)
        {
            var d = new Dictionary<string, string>();
            foreach (var part in (s ?? "").Split('&'))
            {
                if (part.Length == 0) continue;
                int i = part.IndexOf('=');
                string k = WebUtility.UrlDecode(i < 0 ? part : part.Substring(0, i));
                d[k] = i < 0 ? "" : WebUtility.UrlDecode(part.Substring(i + 1));
            }
            return d;
        }

        static JObject Ok(JObject data = null, string message = "成功") =>
            new JObject { ["code"] = 200, ["message"] = message, ["data"] = data ?? new JObject() };

        static JObject Fail(int code, string message) =>
            new JObject { ["code"] = code, ["message"] = message, ["data"] = new JObject() };

        static string Arg(Dictionary<string, string> a, string k) => a.TryGetValue(k, out var v) ? (v ?? "").Trim() : "";

        static int IntArg(Dictionary<string, string> a, string k, int def) =>
            int.TryParse(Arg(a, k), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : def;

        static bool BoolArg(Dictionary<string, string> a, string k)
        {
            string v = Arg(a, k).ToLowerInvariant();
            return v == "true" || v == "1";
        }

        static string Money(decimal d) => d.ToString("0.00", CultureInfo.InvariantCulture);

        // ---------- routes ----------

        JObject Route(string path, Dictionary<string, string> a, string token)
        {
            lock (Users)
            {
                switch (path)
                {
                    case "/api/secret/loginToAndroidid": return LoginAndroid(a);
                    case "/api/secret/LoginOnToPtype": return LoginPhone(a);
                    case "/api/secret/RegisterToPtype": return Register(a);
                    case "/api/secret/Wxlogin": return LoginWx(a);
                    case "/api/secret/Visitorslogin": return LoginVisitor(a);
                }
                Func<User, JObject> h = null;
                switch (path)
                {
                    case "/zhaocha/getuserbasic": h = UserBasic; break;
                    case "/zhaocha/getlistzcguanka": h = u => Levels(u, a); break;
                    case "/zhaocha/updateguanka": h = u => UpdateLevel(u, a); break;
                    case "/zhaocha/modifydaoju": h = u => AddProp(u, a); break;
                    case "/zhaocha/updatedaoju": h = u => UseProp(u, a); break;
                    case "/zhaocha/getlistrank": h = u => Rank(u, a); break;
                    case "/zhaocha/qipaoguanggao": h = WatchBubble; break;
                    case "/zhaocha/ktqipao": h = OpenBubble; break;
                    case "/zhaocha/tixian": h = u => CashOut(u, a); break;
                    case "/zhaocha/GetListTxlog": h = u => CashLog(u, a); break;
                    case "/api/secret/GetModelAntiobsession": h = u => Ok(new JObject { ["isadult"] = u.IsAdult, ["iscertification"] = u.IsCertification }); break;
                    case "/api/secret/EditAntiobsession": h = u => EditAnti(u, a); break;
                    case "/zhaocha/addadvert": h = u => { u.AdReports.Add(Arg(a, "posid") + "," + Arg(a, "adtype") + "," + Arg(a, "network")); return Ok(); }; break;
                    case "/zhaocha/closeadvert": h = u => { u.AdCloses++; return Ok(); }; break;
                    default: return null;
                }
                User user = string.IsNullOrEmpty(token) ? null : Users.FirstOrDefault(x => x.Token == token);
                if (user == null) return Fail(401, "请先登录");
                return h(user);
            }
        }

        User NewUser(string loginType, string nickname)
        {
            int n = Users.Count + 1;
            var u = new User
            {
                Token = Guid.NewGuid().ToString("N"),
                LoginType = loginType,
                Nickname = string.IsNullOrEmpty(nickname) ? "玩家" + (10000 + n) : nickname,
                HeadImg = BaseUrl + "/headimg/" + n + ".png",
            };
            Users.Add(u);
            return u;
        }

        static JObject TokenData(User u) => Ok(new JObject { ["token"] = u.Token }, "登录成功");

        JObject LoginAndroid(Dictionary<string, string> a)
        {
            string id = Arg(a, "androidid");
            if (id == "") return Fail(400, "设备信息获取失败");
            var u = Users.FirstOrDefault(x => x.LoginType == "androidid" && x.AndroidId == id)
                    ?? NewUser("androidid", null);
            u.AndroidId = id;
            return TokenData(u);
        }

        JObject LoginPhone(Dictionary<string, string> a)
        {
            string phone = Arg(a, "username"), pw = Arg(a, "password");
            if (phone == "") return Fail(400, "手机号不能为空");
            var u = Users.FirstOrDefault(x => x.LoginType == "phone" && x.Phone == phone);
            if (u == null) return Fail(400, "该手机号未注册");
            if (!string.Equals(u.PasswordHash, pw, StringComparison.OrdinalIgnoreCase)) return Fail(400, "密码错误");
            return TokenData(u);
        }

        JObject Register(Dictionary<string, string> a)
        {
            string phone = Arg(a, "username"), pw = Arg(a, "password"), re = Arg(a, "repassword");
            if (phone == "") return Fail(400, "手机号不能为空");
            if (pw == "") return Fail(400, "密码不能为空");
            if (pw != re) return Fail(400, "两次密码不一致");
            if (Users.Any(x => x.LoginType == "phone" && x.Phone == phone)) return Fail(400, "该手机号已注册");
            string nick = Arg(a, "nickname");
            var u = NewUser("phone", nick == "" ? phone : nick);
            u.Phone = phone;
            u.PasswordHash = Md5Upper(pw + Salt);
            u.Email = Arg(a, "email");
            return Ok(null, "注册成功");
        }

        JObject LoginWx(Dictionary<string, string> a)
        {
            string code = Arg(a, "code");
            if (code == "") return Fail(400, "微信授权失败");
            var u = Users.FirstOrDefault(x => x.LoginType == "wx" && x.WxCode == code);
            if (u == null)
            {
                u = NewUser("wx", null);
                u.WxCode = code;
                u.OpenId = "o" + Md5Upper("wx" + code).Substring(0, 27).ToLowerInvariant();
            }
            return Ok(new JObject { ["token"] = u.Token, ["openid"] = u.OpenId }, "登录成功");
        }

        JObject LoginVisitor(Dictionary<string, string> a)
        {
            string mac = Arg(a, "mac"), id = Arg(a, "androidid");
            if (mac == "" && id == "") return Fail(400, "设备信息获取失败");
            var u = Users.FirstOrDefault(x => x.LoginType == "visitor" && x.Mac == mac && x.AndroidId == id);
            if (u == null)
            {
                u = NewUser("visitor", null);
                u.Mac = mac;
                u.AndroidId = id;
            }
            return TokenData(u);
        }

        static JArray TierList(User u) => new JArray(u.Tiers.Select(t => new JObject { ["suramount"] = t }));

        JObject UserBasic(User u) => Ok(new JObject
        {
            ["headimg"] = u.HeadImg,
            ["nickname"] = u.Nickname,
            ["redtips"] = u.Redtips,
            ["price"] = Money(u.Balance),
            ["mlist"] = new JArray(new JObject { ["ptype"] = 1, ["amount"] = u.Hints }, new JObject { ["ptype"] = 2, ["amount"] = u.Times }),
            ["listredprice"] = TierList(u),
        });

        static bool ValidMode(int p) => p == 1 || p == 2;

        JObject Levels(User u, Dictionary<string, string> a)
        {
            int p = IntArg(a, "ptype", 0);
            if (!ValidMode(p)) return Fail(400, "关卡类型有误");
            int count = LevelCount[p];
            int size = Math.Max(1, IntArg(a, "pageSize", count)), page = Math.Max(1, IntArg(a, "currentPage", 1));
            var list = new JArray();
            for (int i = (page - 1) * size; i < Math.Min(count, page * size); i++)
            {
                var imgs = new JArray();
                for (int k = 1; k <= PicturesPerLevel[p]; k++) imgs.Add(BaseUrl + "/img/" + p + "/" + (i + 1) + "-" + k + ".png");
                list.Add(new JObject { ["starlv"] = u.Stars[p][i], ["listimg"] = imgs, ["isunlock"] = u.Stars[p][i] > 0 });
            }
            return Ok(new JObject { ["mlist"] = list, ["total"] = count });
        }

        JObject UpdateLevel(User u, Dictionary<string, string> a)
        {
            int p = IntArg(a, "ptype", 0), gk = IntArg(a, "gk", 0), star = IntArg(a, "starlv", -1);
            if (!ValidMode(p) || gk < 1 || gk > LevelCount[p] || star < 0 || star > 3) return Fail(400, "关卡数据有误");
            if (star > u.Stars[p][gk - 1]) u.Stars[p][gk - 1] = star;
            return Ok();
        }

        JObject AddProp(User u, Dictionary<string, string> a)
        {
            int p = IntArg(a, "ptype", 0);
            if (p == 1) u.Hints++;
            else if (p == 2) u.Times++;
            else return Fail(400, "道具类型有误");
            return Ok(null, "领取成功");
        }

        JObject UseProp(User u, Dictionary<string, string> a)
        {
            int p = IntArg(a, "ptype", 0);
            if (!ValidMode(p)) return Fail(400, "道具类型有误");
            if ((p == 1 ? u.Hints : u.Times) <= 0) return Fail(400, "道具数量不足");
            if (p == 1) u.Hints--; else u.Times--;
            return Ok(null, "使用成功");
        }

        static int TotalStars(User u, int p) => u.Stars[p].Sum();

        JObject Rank(User u, Dictionary<string, string> a)
        {
            int p = IntArg(a, "ptype", 0);
            if (!ValidMode(p)) return Fail(400, "排行类型有误");
            int size = Math.Min(10, Math.Max(1, IntArg(a, "pageSize", 10))), page = Math.Max(1, IntArg(a, "currentPage", 1));
            var order = Users.Select((x, i) => new { x, i }).OrderByDescending(o => TotalStars(o.x, p)).ThenBy(o => o.i).Select(o => o.x).ToList();
            var list = new JArray(order.Skip((page - 1) * size).Take(size).Select(x =>
                new JObject { ["headimg"] = x.HeadImg, ["nickname"] = x.Nickname, ["staramount"] = TotalStars(x, p) }));
            return Ok(new JObject { ["mlist"] = list, ["currentrank"] = (order.IndexOf(u) + 1).ToString(CultureInfo.InvariantCulture) });
        }

        JObject WatchBubble(User u)
        {
            if (u.Redtips <= 0) return Fail(400, "今日气泡次数已用完");
            u.Redtips--;
            u.PendingBubbles++;
            return Ok();
        }

        JObject OpenBubble(User u)
        {
            if (u.PendingBubbles <= 0) return Fail(400, "请先观看广告");
            u.PendingBubbles--;
            int amount;
            lock (Rng) amount = Rng.Next(1, 4);
            u.Balance += amount;
            return Ok(new JObject { ["redtips"] = amount, ["price"] = Money(u.Balance) }, "领取成功");
        }

        JObject CashOut(User u, Dictionary<string, string> a)
        {
            string sent = Arg(a, "price");
            if (!decimal.TryParse(sent, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal price) || !Prices.Contains(price))
                return Fail(400, "提现金额有误");
            if (u.Balance < price) return Fail(400, "余额不足");
            int tier = Array.IndexOf(TierPrices, price);
            if (tier >= 0 && u.Tiers[tier] <= 0) return Fail(400, "该档位提现次数已用完");
            u.Balance -= price;
            if (tier >= 0) u.Tiers[tier]--;
            u.Records.Add(new Record { AddTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture), Result = "提现成功", Price = sent });
            return Ok(new JObject { ["listredprice"] = TierList(u), ["price"] = Money(u.Balance) }, "提现成功");
        }

        JObject CashLog(User u, Dictionary<string, string> a)
        {
            int size = Math.Max(1, IntArg(a, "pageSize", 100)), page = Math.Max(1, IntArg(a, "currentPage", 1));
            var rows = Enumerable.Reverse(u.Records).Skip((page - 1) * size).Take(size)
                .Select(r => new JObject { ["addtime"] = r.AddTime, ["result"] = r.Result, ["price"] = r.Price });
            return Ok(new JObject { ["mlist"] = new JArray(rows), ["total"] = u.Records.Count });
        }

        JObject EditAnti(User u, Dictionary<string, string> a)
        {
            u.IsAdult = BoolArg(a, "isadult");
            u.IsCertification = BoolArg(a, "iscertification");
            u.Device = Arg(a, "device");
            return Ok(null, "认证成功");
        }
    }
}

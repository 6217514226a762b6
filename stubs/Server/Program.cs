// Replacement for the app's content server (the DazzleAPP API of src/ServerAPI.cs, its static files and the cloud upload).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using LitJson;

namespace GotoSeeServer
{
    /// <summary>
    /// HTTP on 127.0.0.1. Every reply of the API is {code, msg, data}; "000000" is success. Codes used:
    /// 100200 the app is the latest version; 100211 no phone; 100212 not a phone number; 100213 a code was sent
    /// less than 60 s ago; 100214 ten codes already sent today; 100215 wrong check code; 100216 no check code or
    /// older than 5 minutes; 100217 bad user type or no user id (sign up, log in); 100218 user already signed up
    /// (sign up) or new password same as the old (change password); 100219 sign up by phone without password;
    /// 100220 phone not signed up (change password); 100221 user unknown (log in, log out); 100222 wrong
    /// password; 100223 no data; 100909 a required parameter is missing.
    /// </summary>
    public class ContentServer
    {
        const string DefaultIcon = "/resource/user/icon.png";
        static readonly Random random = new Random();

        HttpListener listener;
        Store store;
        string filesDir, dataDir;

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8087;
            new ContentServer().Start(port, null);
            Console.WriteLine("GotoSee content server on http://127.0.0.1:" + port + "/");
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Starts listening; dataDir holds the SQLite file and the uploads (null: "data" beside the exe).</summary>
        public void Start(int port, string dataDir)
        {
            string exeDir = Path.GetDirectoryName(typeof(ContentServer).Assembly.Location);
            filesDir = Path.Combine(exeDir, "files");
            this.dataDir = Path.GetFullPath(dataDir ?? Path.Combine(exeDir, "data"));
            Directory.CreateDirectory(this.dataDir);
            store = new Store(Path.Combine(this.dataDir, "server.db"), Path.Combine(exeDir, "seed.json"));
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(Loop) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
            lock (store)
                store.Dispose();
        }

        void Loop()
        {
            while (true)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
            }
        }

        class FilePart
        {
            public string FileName;
            public byte[] Data;
        }

        class Req
        {
            public readonly Dictionary<string, string> P = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            public readonly Dictionary<string, FilePart> Files = new Dictionary<string, FilePart>(StringComparer.OrdinalIgnoreCase);
            public string Host;

            public string this[string key]
            {
                get { string v; return P.TryGetValue(key, out v) ? v.Trim() : ""; }
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            try
            {
                string path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath);
                string lower = path.ToLowerInvariant();
                Req r = ReadRequest(ctx.Request);
                string route = null;
                foreach (string prefix in new[] { "/api/dazzleapp/", "/api/app/" })
                    if (lower.StartsWith(prefix))
                        route = lower.Substring(prefix.Length).TrimEnd('/');
                if (route != null)
                {
                    Dictionary<string, object> reply;
                    lock (store)
                        reply = Api(route, r);
                    Console.WriteLine(ctx.Request.HttpMethod + " " + path + " -> " + reply["code"]);
                    Send(ctx, 200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(JsonMapper.ToJson(reply)));
                }
                else if (lower == "/upload" || lower == "/scripts/uploadfile.ashx")
                    Upload(ctx, r);
                else
                    ServeFile(ctx, path);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                try { ctx.Response.StatusCode = 500; } catch (Exception) { }
            }
            finally
            {
                try { ctx.Response.Close(); } catch (Exception) { }
            }
        }

        static void Send(HttpListenerContext ctx, int status, string type, byte[] body)
        {
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = type;
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
        }

        #region request parsing
        static Req ReadRequest(HttpListenerRequest request)
        {
            var r = new Req { Host = "http://" + request.Url.Authority };
            string raw = request.RawUrl;
            if (raw.Contains("?"))
                ParseForm(raw.Substring(raw.IndexOf('?') + 1), r);
            if (!request.HasEntityBody)
                return r;
            byte[] body;
            using (var ms = new MemoryStream())
            {
                request.InputStream.CopyTo(ms);
                body = ms.ToArray();
            }
            string type = request.ContentType ?? "";
            Match boundary = Regex.Match(type, "boundary=\"?([^\";]+)\"?");
            if (type.StartsWith("multipart/", StringComparison.OrdinalIgnoreCase) && boundary.Success)
                ParseMultipart(body, boundary.Groups[1].Value, r);
            else
                ParseForm(Encoding.UTF8.GetString(body), r);
            return r;
        }

        static void ParseForm(string text, Req r)
        {
            foreach (string pair in text.Split('&'))
            {
                if (pair.Length == 0)
                    continue;
                int eq = pair.IndexOf('=');
                string key = eq < 0 ? pair : pair.Substring(0, eq);
                string value = eq < 0 ? "" : pair.Substring(eq + 1);
                r.P[Unescape(key)] = Unescape(value);
            }
        }

        static string Unescape(string s)
        {
            try
            {
                return Uri.UnescapeDataString(s.Replace('+', ' '));
            }
            catch (Exception)
            {
                return s;
            }
        }

        static void ParseMultipart(byte[] body, string boundary, Req r)
        {
            byte[] delimiter = Encoding.ASCII.GetBytes("--" + boundary);
            byte[] headEnd = Encoding.ASCII.GetBytes("\r\n\r\n");
            int pos = IndexOf(body, delimiter, 0);
            while (pos >= 0)
            {
                int start = pos + delimiter.Length + 2;
                int next = IndexOf(body, delimiter, start);
                int dataStart = IndexOf(body, headEnd, start) + 4;
                if (next < 0 || dataStart < 4 || dataStart > next)
                    break;
                string head = Encoding.UTF8.GetString(body, start, dataStart - 4 - start);
                byte[] data = new byte[Math.Max(0, next - 2 - dataStart)];
                Array.Copy(body, dataStart, data, 0, data.Length);
                string name = Regex.Match(head, "name=\"([^\"]*)\"").Groups[1].Value;
                Match file = Regex.Match(head, "filename=\"([^\"]*)\"");
                if (file.Success)
                    r.Files[name] = new FilePart { FileName = file.Groups[1].Value, Data = data };
                else
                    r.P[name] = Encoding.UTF8.GetString(data);
                pos = next;
            }
        }

        static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            for (int i = Math.Max(0, from); i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j])
                    j++;
                if (j == pattern.Length)
                    return i;
            }
            return -1;
        }
        #endregion

        #region API
        static Dictionary<string, object> Reply(string code, string msg, object data = null)
        {
            return new Dictionary<string, object> { { "code", code }, { "msg", msg }, { "data", data ?? "" } };
        }

        static Dictionary<string, object> Ok(object data, string msg = "成功")
        {
            return Reply("000000", msg, data);
        }

        static readonly Dictionary<string, object> NoData = Reply("100223", "暂无数据");
        static readonly Dictionary<string, object> Missing = Reply("100909", "参数不完整");

        static string Now()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        static string Abs(Req r, string url)
        {
            return url.StartsWith("/") ? r.Host + url : url;
        }

        /// <summary>Column of users that holds the id of a user type: 1 phone, 2 WeChat, 3 QQ.</summary>
        static string UserColumn(string type)
        {
            return type == "1" ? "UserPhone" : type == "2" ? "WeChatId" : type == "3" ? "QQId" : null;
        }

        const string UserFields = "SELECT Userid, UserNike, UserImgUri, UserPhone, UserPassword, WeChatId, QQId FROM users ";

        Dictionary<string, object> Api(string route, Req r)
        {
            switch (route)
            {
                case "users/getcheckcode":
                    return GetCheckCode(r["phone"]);
                case "users/checkcheckcode":
                    {
                        var row = store.Row("SELECT code, time FROM checkcodes WHERE phone=@p0", r["phone"]);
                        if (row == null || DateTime.Now.Ticks - long.Parse(row["time"]) > TimeSpan.FromMinutes(5).Ticks)
                            return Reply("100216", "验证码已过期，请重新获取");
                        if (row["code"] != r["checkcode"])
                            return Reply("100215", "验证码错误");
                        return Ok("", "验证成功");
                    }
                case "users/reguser":
                    {
                        string type = r["type"], id = r["userid"], column = UserColumn(type);
                        if (column == null || id == "")
                            return Reply("100217", "参数错误");
                        if (store.Row(UserFields + "WHERE " + column + "=@p0", id) != null)
                            return Reply("100218", "该用户已注册");
                        if (type == "1" && r["password"] == "")
                            return Reply("100219", "请设置密码");
                        string nike = type == "1" ? "用户" + id.Substring(Math.Max(0, id.Length - 4)) : r["usernike"];
                        string icon = type == "1" || r["userimguri"] == "" ? DefaultIcon : r["userimguri"];
                        store.Exec("INSERT INTO users (Userid, " + column + ", UserPassword, UserNike, UserImgUri, type, regtime) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
                            Guid.NewGuid().ToString(), id, r["password"], nike, icon, type, Now());
                        return Ok("", "注册成功");
                    }
                case "users/userlogin":
                    {
                        string type = r["type"], id = r["userid"], column = UserColumn(type);
                        if (id == "")
                            return Missing;
                        if (column == null)
                            return Reply("100217", "用户类型错误");
                        var user = store.Row(UserFields + "WHERE " + column + "=@p0", id);
                        if (user == null)
                            return Reply("100221", "该用户未注册");
                        if (type == "1" && user["UserPassword"] != r["password"])
                            return Reply("100222", "密码错误");
                        return Ok(user, "登录成功");
                    }
                case "users/userlogout":
                    {
                        string id = r["userid"];
                        if (id == "" || store.Row(UserFields + "WHERE Userid=@p0 OR UserPhone=@p0 OR WeChatId=@p0 OR QQId=@p0", id) == null)
                            return Reply("100221", "该用户未注册");
                        return Ok("", "退出成功");
                    }
                case "users/changepassword":
                    {
                        string phone = r["userphone"], password = r["newpassword"];
                        if (phone == "" || password == "")
                            return Missing;
                        var user = store.Row(UserFields + "WHERE UserPhone=@p0", phone);
                        if (user == null)
                            return Reply("100220", "该手机号未注册");
                        if (user["UserPassword"] == password)
                            return Reply("100218", "新密码不能与原密码相同");
                        store.Exec("UPDATE users SET UserPassword=@p0 WHERE UserPhone=@p1", password, phone);
                        return Ok("", "密码修改成功");
                    }

                case "users/addusersc":
                    if (r["userid"] == "" || r["scid"] == "")
                        return Missing;
                    store.Exec("DELETE FROM favourites WHERE userid=@p0 AND type=@p1 AND scid=@p2", r["userid"], r["type"], r["scid"]);
                    store.Exec("INSERT INTO favourites (userid, type, scid, scimg, scname, scdate) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                        r["userid"], r["type"], r["scid"], r["scimg"], r["scname"], Now());
                    return Ok("", "收藏成功");
                case "users/getusersc":
                    return Ok(store.Query("SELECT scname, scid, type, scdate, scimg FROM favourites WHERE userid=@p0 ORDER BY scdate DESC", r["userid"]));
                case "users/deleteusersc":
                    if (store.Exec("DELETE FROM favourites WHERE userid=@p0 AND type=@p1 AND scid=@p2", r["userid"], r["type"], r["scid"]) == 0)
                        return Reply("100223", "收藏不存在");
                    return Ok("", "已取消收藏");
                case "users/getscexist":
                    return Ok(store.Row("SELECT scid FROM favourites WHERE userid=@p0 AND type=@p1 AND scid=@p2", r["userid"], r["type"], r["scid"]) != null ? "1" : "0");

                case "resource/getresourcebyid":
                case "resource/getresource":
                    {
                        var rows = store.Query("SELECT id, resourceid, type, resourceurl, updatetime, isdelete, resourcename FROM resources "
                            + "WHERE resourceid=@p0 AND (@p1='' OR type=@p1) AND isdelete='0' ORDER BY id", r["resourceid"], r["resourcetype"]);
                        return rows.Count == 0 ? NoData : Ok(rows);
                    }
                case "banner/getbannerlist":
                    {
                        var rows = store.Query("SELECT Id, BannerId, Type, BannerName, BannerImgUri FROM banners ORDER BY Id");
                        return rows.Count == 0 ? NoData : Ok(rows);
                    }
                case "recommend/getrecommendpicfortype":
                    {
                        string[] tables = { null, "movies", "companies", "books", "activities" };
                        string[] prefixes = { null, "movie", "company", "book", "activity" };
                        int type;
                        if (!int.TryParse(r["type"], out type) || type < 1 || type > 4)
                            return NoData;
                        string p = prefixes[type];
                        var rows = store.Query("SELECT t.id, t." + p + "img, t." + p + "name FROM recommends r JOIN " + tables[type]
                            + " t ON t.id = r.refid WHERE r.type=@p0 ORDER BY r.sort", r["type"]);
                        return rows.Count == 0 ? NoData : Ok(rows);
                    }

                case "movie/getmovielist":
                    return Page("movies", r);
                case "company/getcompanylist":
                    return Page("companies", r);
                case "book/getbooklist":
                    return Page("books", r);
                case "useractivity/getactivitylist":
                    return Ok(store.Query("SELECT * FROM activities ORDER BY id"));
                case "movie/getmovieinfo":
                    return Item(store.Row("SELECT * FROM movies WHERE id=@p0 OR movieid=@p0", r["movieid"]));
                case "company/getcompanyinfo":
                    return Item(store.Row("SELECT * FROM companies WHERE id=@p0 OR companyid=@p0", r["companyid"]));
                case "book/getbookinfo":
                    return Item(store.Row("SELECT * FROM books WHERE id=@p0 OR bookid=@p0", r["bookid"]));
                case "useractivity/getactivityinfo":
                    {
                        // The activity page reads data[0].
                        var rows = store.Query("SELECT * FROM activities WHERE id=@p0 OR activityid=@p0", r["id"]);
                        return rows.Count == 0 ? NoData : Ok(rows);
                    }
                case "useractivity/getactivityquestion":
                    return Ok(store.Query("SELECT id, imgid, question, answercount, answer1, answer2, answer3, answer4, correctanswer, isdelete "
                        + "FROM questions WHERE activityid IN (SELECT id FROM activities WHERE id=@p0 OR activityid=@p0) ORDER BY id", r["activityid"]));
                case "useractivity/addtakeprizeinfo":
                    if (new[] { "userid", "activityid", "username", "userphone", "useraddrs" }.Any(k => r[k] == ""))
                        return Missing;
                    store.Exec("INSERT INTO prizes (userid, activityid, username, userphone, useraddrs, time) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                        r["userid"], r["activityid"], r["username"], r["userphone"], r["useraddrs"], Now());
                    return Ok("", "提交成功");

                case "userhistory/adduserhistory":
                    if (r["userid"] == "" || r["historyid"] == "")
                        return Missing;
                    store.Exec("DELETE FROM history WHERE userid=@p0 AND historytype=@p1 AND historyid=@p2", r["userid"], r["historytype"], r["historyid"]);
                    store.Exec("INSERT INTO history (userid, historytype, historyid, historyimg, historyname, historydate) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                        r["userid"], r["historytype"], r["historyid"], r["historyimg"], r["historyname"], Now());
                    return Ok("", "添加成功");
                case "userhistory/getuserhistory":
                    return Ok(store.Query("SELECT historyname, historyid, historytype, historyimg, historydate FROM history WHERE userid=@p0 ORDER BY id DESC", r["userid"]));
                case "userhistory/deleteuserhistory":
                    // The app sends only the history id (the item's id), so every row for that item goes.
                    return store.Exec("DELETE FROM history WHERE historyid=@p0", r["historyid"]) == 0 ? NoData : Ok("", "删除成功");
                case "usersuggest/setusersuggest":
                    if (r["content"] == "")
                        return Missing;
                    store.Exec("INSERT INTO suggestions (userid, phone, content, time) VALUES (@p0, @p1, @p2, @p3)", r["userid"], r["Phone"], r["content"], Now());
                    return Ok("", "感谢您的反馈");

                case "appupdate/checkupdate":
                    {
                        var latest = store.Row("SELECT appversion, versiondownuri, isforce, versioncontent FROM appupdate");
                        Version current, newest = new Version(latest["appversion"]);
                        if (Version.TryParse(r["appversion"], out current) && current >= newest)
                            return Reply("100200", "当前已是最新版本");
                        latest["versiondownuri"] = Abs(r, latest["versiondownuri"]);
                        return Ok(latest, latest["versioncontent"]);
                    }
                case "search/resourceindistinctserch":
                    {
                        // No keyword or no match: data is empty, which the search page shows as "no result".
                        if (r["Keyword"] == "")
                            return Ok("");
                        var rows = store.Query(
                            "SELECT moviename AS referencename, id AS referenceid, '1' AS referencetype, movieimg AS referenceimg FROM movies WHERE moviename LIKE @p0 "
                            + "UNION ALL SELECT companyname, id, '2', companyimg FROM companies WHERE companyname LIKE @p0 "
                            + "UNION ALL SELECT bookname, id, '3', bookimg FROM books WHERE bookname LIKE @p0", "%" + r["Keyword"] + "%");
                        // The search page downloads referenceimg as it comes: a whole address.
                        foreach (var row in rows)
                            row["referenceimg"] = Abs(r, row["referenceimg"]);
                        return rows.Count == 0 ? Ok("") : Ok(rows);
                    }
                case "usermessage/receivemessage":
                    return Ok(store.Query("SELECT messageid, messagetitle, message, messagedate, isread FROM messages ORDER BY messageid DESC"));
                case "usermessage/getonemessage":
                    {
                        var row = store.Row("SELECT messageid, messagetitle, message, messagedate, isread FROM messages WHERE messageid=@p0", r["Messageid"]);
                        if (row == null)
                            return NoData;
                        store.Exec("UPDATE messages SET isread='1' WHERE messageid=@p0", r["Messageid"]);
                        return Ok(row);
                    }

                case "userscontent/getscenelist":
                    return Ok(store.Query("SELECT sceneid, scenename, sceneimg, scenevideo, isdelete FROM scenes WHERE type=@p0 ORDER BY sceneid", r["type"]));
                case "userscontent/addmycontent":
                    return AddMyContent(r);
                case "userscontent/getmycontentlist":
                    return Ok(Absolute(r, store.Query("SELECT contentid, contentname, contenturl1 AS contentimg, contentstatus, sharecode FROM contents "
                        + "WHERE userid=@p0 ORDER BY createtime DESC", r["userid"])));
                case "userscontent/getreceuvecontentlist":
                    return Ok(Absolute(r, store.Query("SELECT c.contentid, c.contentname, c.contenturl1 AS contentimg, c.sharecode FROM receipts x "
                        + "JOIN contents c ON c.contentid = x.contentid WHERE x.userid=@p0", r["userid"])));
                case "userscontent/getmycontentbycode":
                    {
                        var row = store.Row("SELECT contentid, contentname, contenturl1, contenturl2, contenturl3, contenturl4, sharecode, contentstatus, userid "
                            + "FROM contents WHERE sharecode=@p0", r["sharecode"]);
                        if (row == null)
                            return Reply("100223", "邀请码不存在");
                        if (row["contentstatus"] != "审核成功")
                            return Reply("100223", "该内容正在审核中");
                        if (r["userid"] != "" && r["userid"] != row["userid"])
                            store.Exec("INSERT OR IGNORE INTO receipts (userid, contentid) VALUES (@p0, @p1)", r["userid"], row["contentid"]);
                        row.Remove("userid");
                        row["contenturl1"] = Abs(r, row["contenturl1"]);
                        return Ok(row);
                    }
            }
            return Reply("100223", "接口不存在");
        }

        static List<Dictionary<string, string>> Absolute(Req r, List<Dictionary<string, string>> rows)
        {
            foreach (var row in rows)
                row["contentimg"] = Abs(r, row["contentimg"]);
            return rows;
        }

        static Dictionary<string, object> Item(Dictionary<string, string> row)
        {
            return row == null ? NoData : Ok(row);
        }

        /// <summary>A page of a list (page from 1); "pagecount" sits beside data.</summary>
        Dictionary<string, object> Page(string table, Req r)
        {
            int page, size;
            if (!int.TryParse(r["page"], out page) || page < 1)
                page = 1;
            if (!int.TryParse(r["pagesize"], out size) || size < 1)
                size = 10;
            int total = int.Parse(store.Row("SELECT COUNT(*) AS n FROM " + table)["n"]);
            var reply = Ok(store.Query("SELECT * FROM " + table + " ORDER BY id LIMIT @p0 OFFSET @p1", size, (page - 1) * size));
            reply["pagecount"] = ((total + size - 1) / size).ToString();
            return reply;
        }

        Dictionary<string, object> GetCheckCode(string phone)
        {
            if (phone == "")
                return Reply("100211", "请输入手机号");
            if (!Regex.IsMatch(phone, @"^1\d{10}$"))
                return Reply("100212", "手机号格式不正确");
            var row = store.Row("SELECT time, day, count FROM checkcodes WHERE phone=@p0", phone);
            string today = DateTime.Now.ToString("yyyy-MM-dd");
            if (row != null && DateTime.Now.Ticks - long.Parse(row["time"]) < TimeSpan.FromSeconds(60).Ticks)
                return Reply("100213", "验证码已发送，请60秒后再试");
            int count = row != null && row["day"] == today ? int.Parse(row["count"]) : 0;
            if (count >= 10)
                return Reply("100214", "今日获取验证码次数已用完");
            string code;
            lock (random)
                code = random.Next(0, 1000000).ToString("D6");
            store.Exec("INSERT OR REPLACE INTO checkcodes (phone, code, time, day, count) VALUES (@p0, @p1, @p2, @p3, @p4)",
                phone, code, DateTime.Now.Ticks.ToString(), today, count + 1);
            Console.WriteLine("check code for " + phone + ": " + code);
            return Ok("", "验证码已发送");
        }
        #endregion

        #region MyShow contents
        static bool IsFileName(string name)
        {
            return name != "" && name != "." && name != ".." && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 && !name.Contains("\\");
        }

        /// <summary>
        /// Called when a content is made (contentname), for each part (contenttype 2 text, 4 effect id) and by the
        /// upload callback (contentType 1 picture, 3 recording; contenturl is the uploaded key).
        /// </summary>
        Dictionary<string, object> AddMyContent(Req r)
        {
            string id = r["contentid"];
            if (!IsFileName(id))
                return Missing;
            if (store.Row("SELECT contentid FROM contents WHERE contentid=@p0", id) == null)
            {
                string code;
                do
                {
                    lock (random)
                        code = random.Next(0, 1000000).ToString("D6");
                } while (store.Row("SELECT contentid FROM contents WHERE sharecode=@p0", code) != null);
                store.Exec("INSERT INTO contents (contentid, userid, sharecode, contentstatus, createtime) VALUES (@p0, @p1, @p2, '待审核', @p3)",
                    id, r["userid"], code, Now());
            }
            if (r["contentname"] != "")
                store.Exec("UPDATE contents SET contentname=@p0 WHERE contentid=@p1", r["contentname"], id);
            string url = r["contenturl"];
            switch (r["contenttype"])
            {
                case "1":
                    if (!IsFileName(url))
                        return Missing;
                    store.Exec("UPDATE contents SET contenturl1=@p0 WHERE contentid=@p1", "/uploads/" + url, id);
                    break;
                case "2":
                    store.Exec("UPDATE contents SET contenturl2=@p0 WHERE contentid=@p1", url, id);
                    break;
                case "3":
                    {
                        // The recording is served as resource/<content>/mp3/<key name>.mp3, where the app fetches it.
                        string upload = Path.Combine(dataDir, "uploads", url);
                        if (!IsFileName(url) || !File.Exists(upload))
                            return Missing;
                        string mp3 = "/resource/" + id + "/mp3/" + Path.GetFileNameWithoutExtension(url) + ".mp3";
                        Directory.CreateDirectory(Path.Combine(dataDir, "resource", id, "mp3"));
                        File.Copy(upload, dataDir + mp3, true);
                        store.Exec("UPDATE contents SET contenturl3=@p0 WHERE contentid=@p1", mp3, id);
                        break;
                    }
                case "4":
                    store.Exec("UPDATE contents SET contenturl4=@p0 WHERE contentid=@p1", url, id);
                    break;
            }
            BuildContent(id);
            return Ok("", "保存成功");
        }

        /// <summary>
        /// Once a content has its picture, writes what the scanner downloads under resource/&lt;id&gt;/: the
        /// picture as image/filmimg.jpg, the dataset xml/&lt;id&gt;.xml and dat/&lt;id&gt;.dat (one target "1")
        /// and TargetConfig.xml (type 2: effect background music, voice, effect bundle with their md5), and
        /// marks the content "审核成功".
        /// </summary>
        void BuildContent(string id)
        {
            var c = store.Row("SELECT * FROM contents WHERE contentid=@p0", id);
            string picture = dataDir + c["contenturl1"];
            if (c["contenturl1"] == "" || !File.Exists(picture))
                return;
            string dir = Path.Combine(dataDir, "resource", id);
            foreach (string sub in new[] { "image", "xml", "dat" })
                Directory.CreateDirectory(Path.Combine(dir, sub));
            File.Copy(picture, Path.Combine(dir, "image", "filmimg.jpg"), true);
            File.WriteAllText(Path.Combine(dir, "xml", id + ".xml"),
                "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<QCARConfig>\n  <Tracking>\n    <ImageTarget name=\"1\" size=\"100 100\" />\n  </Tracking>\n</QCARConfig>\n");
            // Vuforia itself could not load this .dat, which is one line of text rather than a
            // compiled data set.
            File.WriteAllText(Path.Combine(dir, "dat", id + ".dat"), "placeholder dataset " + id + "\n");

            string effect = c["contenturl4"], bgm = "", voice = "", model = "";
            string effectDir = Path.Combine(filesDir, "Expression", effect);
            if (effect != "" && IsFileName(effect) && Directory.Exists(effectDir))
            {
                string bgmFile = Path.Combine(effectDir, effect + ".mp3");
                if (File.Exists(bgmFile))
                    bgm = Md5Attr(bgmFile) + ">" + effect + ".mp3";
                string bundle = Path.Combine(effectDir, effect + ".unity3d");
                if (File.Exists(bundle))
                    model = "<Modle " + Md5Attr(bundle) + " name=\"" + effect + "\">" + (effect + ".unity3d").ToLower() + "</Modle>";
            }
            if (c["contenturl3"] != "" && File.Exists(dataDir + c["contenturl3"]))
                voice = "<Music " + Md5Attr(dataDir + c["contenturl3"]) + " isLoop=\"true\" loastPlay=\"false\">" + Path.GetFileName(c["contenturl3"]) + "</Music>";
            File.WriteAllText(Path.Combine(dir, "TargetConfig.xml"),
                "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<Root>\n  <Type>2</Type>\n  <ImageTarget1 sizeTeb=\"1\">\n"
                + "    <BackgroundMusic" + (bgm == "" ? ">" : " " + bgm) + "</BackgroundMusic>\n"
                + "    <Musics>" + voice + "</Musics>\n    <Modles>" + model + "</Modles>\n    <Mp4s />\n  </ImageTarget1>\n</Root>\n");
            store.Exec("UPDATE contents SET contentstatus='审核成功' WHERE contentid=@p0", id);
        }

        static string Md5Hex(byte[] data)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(data).Select(b => b.ToString("x2")));
        }

        static string Md5Attr(string file)
        {
            return "md5=\"" + Md5Hex(File.ReadAllBytes(file)) + "\"";
        }
        #endregion

        #region upload and static files
        /// <summary>
        /// The cloud upload: multipart token, key, file. The file goes to uploads/&lt;key&gt;; the token is url-safe
        /// base64 JSON {scope, deadline, callbackUrl, callbackBody} (after the last ':' if signed). The callback
        /// body, with $(key) $(fname) $(fsize) $(etag) $(hash) filled in, is posted to callbackUrl.
        /// </summary>
        void Upload(HttpListenerContext ctx, Req r)
        {
            FilePart file = r.Files.Values.FirstOrDefault();
            string key = r["key"] != "" ? r["key"] : file != null ? file.FileName : "";
            if (file == null || !IsFileName(key))
            {
                Send(ctx, 400, "application/json", Encoding.UTF8.GetBytes("{\"error\":\"file or key missing\"}"));
                return;
            }
            Directory.CreateDirectory(Path.Combine(dataDir, "uploads"));
            File.WriteAllBytes(Path.Combine(dataDir, "uploads", key), file.Data);
            // This md5 hex fills both $(etag) and $(hash), while the cloud upload service computes
            // its etag with a different hash, not md5.
            string hash = Md5Hex(file.Data);
            // The token's signature, scope and deadline are never checked here, unlike the cloud
            // upload service, which refuses an expired or wrongly signed token.
            JsonData policy = DecodeToken(r["token"]);
            string callbackUrl = Field(policy, "callbackUrl"), callbackBody = Field(policy, "callbackBody");
            if (callbackUrl != "")
            {
                string body = callbackBody.Replace("$(key)", key).Replace("$(fname)", file.FileName)
                    .Replace("$(fsize)", file.Data.Length.ToString()).Replace("$(etag)", hash).Replace("$(hash)", hash);
                try
                {
                    using (var client = new WebClient())
                    {
                        client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                        client.Encoding = Encoding.UTF8;
                        client.UploadString(callbackUrl, body);
                    }
                }
                catch (WebException e)
                {
                    Console.WriteLine("upload callback failed: " + callbackUrl + " " + e.Message);
                    Send(ctx, 579, "application/json", Encoding.UTF8.GetBytes(JsonMapper.ToJson(new Dictionary<string, string> { { "error", "callback failed" } })));
                    return;
                }
            }
            Console.WriteLine("upload " + key + " (" + file.Data.Length + " bytes)");
            // After a callback, the cloud upload service passes the callback server's reply on to
            // the uploader; this stub drops that reply and answers with key and hash.
            Send(ctx, 200, "application/json", Encoding.UTF8.GetBytes(JsonMapper.ToJson(new Dictionary<string, string> { { "key", key }, { "hash", hash } })));
        }

        static JsonData DecodeToken(string token)
        {
            try
            {
                string b64 = token.Substring(token.LastIndexOf(':') + 1).Replace('-', '+').Replace('_', '/');
                b64 = b64.PadRight(b64.Length + (4 - b64.Length % 4) % 4, '=');
                return JsonMapper.ToObject(Encoding.UTF8.GetString(Convert.FromBase64String(b64)));
            }
            catch (Exception)
            {
                return null;
            }
        }

        static string Field(JsonData json, string name)
        {
            if (json == null || !json.IsObject)
                return "";
            string key = json.Keys.FirstOrDefault(k => string.Equals(k, name, StringComparison.OrdinalIgnoreCase));
            return key != null && json[key] != null ? json[key].ToString() : "";
        }

        /// <summary>resource/ and uploads/ from the data folder first (made contents), then everything from files/; names ignore case.</summary>
        void ServeFile(HttpListenerContext ctx, string path)
        {
            string rel = path.TrimStart('/');
            string file = null;
            if (rel != "" && !rel.Split('/').Contains(".."))
            {
                string lower = rel.ToLowerInvariant();
                if (lower.StartsWith("resource/") || lower.StartsWith("uploads/"))
                    file = Find(dataDir, rel);
                file = file ?? Find(filesDir, rel);
            }
            if (file == null)
            {
                Send(ctx, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
                return;
            }
            string type;
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".png": type = "image/png"; break;
                case ".jpg": type = "image/jpeg"; break;
                case ".xml": type = "text/xml; charset=utf-8"; break;
                case ".html": type = "text/html; charset=utf-8"; break;
                case ".mp3": type = "audio/mpeg"; break;
                case ".mp4": type = "video/mp4"; break;
                default: type = "application/octet-stream"; break;
            }
            Send(ctx, 200, type, File.ReadAllBytes(file));
        }

        static string Find(string root, string rel)
        {
            string exact = Path.Combine(root, rel);
            if (File.Exists(exact))
                return exact;
            string current = root;
            foreach (string part in rel.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (!Directory.Exists(current))
                    return null;
                current = Directory.EnumerateFileSystemEntries(current)
                    .FirstOrDefault(e => string.Equals(Path.GetFileName(e), part, StringComparison.OrdinalIgnoreCase));
                if (current == null)
                    return null;
            }
            return File.Exists(current) ? current : null;
        }
        #endregion
    }
}

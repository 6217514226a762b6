// Replacement for the content server's database: SQLite through Mono.Data.Sqlite, created and filled from seed.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using Mono.Data.Sqlite;

namespace GotoSeeServer
{
    public class Store : IDisposable
    {
        // Every value is kept as text; the column names are the reply keys the scripts read.
        const string Schema = @"
CREATE TABLE movies (id TEXT PRIMARY KEY, movieid TEXT, moviename TEXT, movieimg TEXT, movieabstract TEXT, playabstract1 TEXT,
  playabstract2 TEXT, moviedate TEXT, movieactor TEXT, moviestars TEXT, movietype TEXT, movielong TEXT, movieclicks TEXT);
CREATE TABLE books (id TEXT PRIMARY KEY, bookid TEXT, bookname TEXT, bookimg TEXT, bookintroduce TEXT, playabstract1 TEXT,
  playabstract2 TEXT, bookauthor TEXT, bookpublish TEXT, bookclicks TEXT);
CREATE TABLE companies (id TEXT PRIMARY KEY, companyid TEXT, companyname TEXT, companyimg TEXT, companycontent TEXT, companymail TEXT,
  companyphone TEXT, companyweburi TEXT, companyclicks TEXT, playabstract1 TEXT, playabstract2 TEXT);
CREATE TABLE activities (id TEXT PRIMARY KEY, activityid TEXT, activityname TEXT, activityimg TEXT, activitycontent TEXT,
  activitystart TEXT, activityend TEXT, activityclicks TEXT, activityawardcontent TEXT, activityawardimg TEXT, activitystates TEXT,
  activitylocation TEXT);
CREATE TABLE resources (id INTEGER PRIMARY KEY, resourceid TEXT, type TEXT, resourceurl TEXT, resourcename TEXT DEFAULT '',
  updatetime TEXT DEFAULT '2017-08-01 10:00:00', isdelete TEXT DEFAULT '0');
CREATE TABLE banners (Id TEXT PRIMARY KEY, BannerId TEXT, Type TEXT, BannerName TEXT, BannerImgUri TEXT);
CREATE TABLE recommends (type TEXT, refid TEXT, sort INTEGER);
CREATE TABLE questions (id INTEGER PRIMARY KEY, activityid TEXT, imgid TEXT, question TEXT, answercount TEXT, answer1 TEXT,
  answer2 TEXT, answer3 TEXT, answer4 TEXT, correctanswer TEXT, isdelete TEXT DEFAULT '0');
CREATE TABLE scenes (sceneid TEXT PRIMARY KEY, type TEXT, scenename TEXT, sceneimg TEXT, scenevideo TEXT, isdelete TEXT DEFAULT '0');
CREATE TABLE messages (messageid INTEGER PRIMARY KEY, messagetitle TEXT, message TEXT, messagedate TEXT, isread TEXT DEFAULT '0');
CREATE TABLE appupdate (appversion TEXT, versiondownuri TEXT, isforce TEXT, versioncontent TEXT);
CREATE TABLE users (Userid TEXT PRIMARY KEY, UserPhone TEXT DEFAULT '', UserPassword TEXT DEFAULT '', UserNike TEXT DEFAULT '',
  UserImgUri TEXT DEFAULT '', WeChatId TEXT DEFAULT '', QQId TEXT DEFAULT '', type TEXT, regtime TEXT);
CREATE TABLE checkcodes (phone TEXT PRIMARY KEY, code TEXT, time TEXT, day TEXT, count INTEGER);
CREATE TABLE favourites (userid TEXT, type TEXT, scid TEXT, scimg TEXT, scname TEXT, scdate TEXT);
CREATE TABLE history (id INTEGER PRIMARY KEY, userid TEXT, historytype TEXT, historyid TEXT, historyimg TEXT, historyname TEXT,
  historydate TEXT);
CREATE TABLE suggestions (id INTEGER PRIMARY KEY, userid TEXT, phone TEXT, content TEXT, time TEXT);
CREATE TABLE prizes (id INTEGER PRIMARY KEY, userid TEXT, activityid TEXT, username TEXT, userphone TEXT, useraddrs TEXT, time TEXT);
CREATE TABLE contents (contentid TEXT PRIMARY KEY, userid TEXT DEFAULT '', contentname TEXT DEFAULT '', sharecode TEXT,
  contenturl1 TEXT DEFAULT '', contenturl2 TEXT DEFAULT '', contenturl3 TEXT DEFAULT '', contenturl4 TEXT DEFAULT '',
  contentstatus TEXT, createtime TEXT);
CREATE TABLE receipts (userid TEXT, contentid TEXT, PRIMARY KEY (userid, contentid));";

        readonly SqliteConnection db;

        public Store(string dbFile, string seedFile)
        {
            bool fresh = !File.Exists(dbFile);
            db = new SqliteConnection("Data Source=" + dbFile + ";Version=3");
            db.Open();
            if (fresh)
            {
                Exec(Schema);
                Seed(seedFile);
            }
        }

        /// <summary>seed.json: { "table": [ { "column": "value", ... }, ... ], ... }</summary>
        void Seed(string seedFile)
        {
            JsonData seed = JsonMapper.ToObject(File.ReadAllText(seedFile));
            using (var tx = db.BeginTransaction())
            {
                foreach (string table in seed.Keys)
                {
                    foreach (JsonData row in seed[table])
                    {
                        var cols = row.Keys.ToArray();
                        string sql = "INSERT INTO " + table + " (" + string.Join(",", cols) + ") VALUES ("
                            + string.Join(",", cols.Select((c, i) => "@p" + i)) + ")";
                        Exec(sql, cols.Select(c => (object)row[c].ToString()).ToArray());
                    }
                }
                tx.Commit();
            }
        }

        SqliteCommand Command(string sql, object[] args)
        {
            var cmd = new SqliteCommand(sql, db);
            for (int i = 0; i < args.Length; i++)
                cmd.Parameters.AddWithValue("@p" + i, args[i] ?? "");
            return cmd;
        }

        /// <summary>Runs sql with @p0, @p1 ... bound to args; gives the number of changed rows.</summary>
        public int Exec(string sql, params object[] args)
        {
            using (var cmd = Command(sql, args))
                return cmd.ExecuteNonQuery();
        }

        /// <summary>The rows of a query, each column as text under its name.</summary>
        public List<Dictionary<string, string>> Query(string sql, params object[] args)
        {
            var rows = new List<Dictionary<string, string>>();
            using (var cmd = Command(sql, args))
            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    var row = new Dictionary<string, string>();
                    for (int i = 0; i < reader.FieldCount; i++)
                        row[reader.GetName(i)] = reader.IsDBNull(i) ? "" : Convert.ToString(reader.GetValue(i));
                    rows.Add(row);
                }
            }
            return rows;
        }

        public Dictionary<string, string> Row(string sql, params object[] args)
        {
            return Query(sql, args).FirstOrDefault();
        }

        public void Dispose()
        {
            db.Dispose();
        }
    }
}

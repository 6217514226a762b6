/*
 * Keeps one SQLite database file for the app. Initial creates it from a SQL script resource on
 * first run. The static Execute helpers open a new connection for every call. The instance methods
 * build parameterised insert, update, select and soft-delete statements for the question, folder,
 * user and resource tables. Every instance method connects to the same file with a "URI=file:"
 * string built from AppConst.AppConstr, so Initial must have run first. Three of the four helpers
 * report errors as messages through SqlConstroller.Instance instead of throwing, and callers see
 * them only as -1 or null.
 */
using Assets.SelfCreated.Scripts.ConstDefine;
using Assets.SelfCreated.Scripts.Framework.Core;
using Assets.SelfCreated.Scripts.Framework.Interfaces;
using Assets.SelfCreated.Scripts.Utility;
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Declares no fields of its own, so between calls nothing is kept here except the database file on
/// disk. Each call connects to that file again.
/// </summary>
public class SqlManager : Manager
{
    /// <summary>
    /// 首先进行初始化
    /// </summary>
    /// <param name="IsMobile"></param>
    public static void Initial(bool IsMobile=true)
    {
        // The file check comes first. When the file already exists nothing is rebuilt, and its
        // tables and rows stay as they are. IsMobile only matters on that first run, where it
        // picks the connection-string form CreateDb uses.
        string path = AppConst.AppConstr;
        if ((File.Exists(path) == false))
        {
            CreateDb(path, IsMobile);
        }
        // This message is sent on every call, both when the file already existed and after
        // CreateDb returns. Listeners therefore get it after any message CreateDb sent itself.
        SqlConstroller.Instance.Execute(new Message("DataBaseSuccess", "初始化数据完成"));
    }

    /// <summary>
    /// 由于需要跨平台，将短线的bat和sqlite3文件去除，直接使用CreateDb创建数据库
    /// </summary>
    /// <param name="path"></param>
    private static void CreateDb(string path,bool IsMobile = true)
    {
        //执行建表语句
        try
        {
            // File.Create leaves a zero-length file, which SQLite accepts as an empty database.
            // The stream is closed at once so the handle is released before SqliteConnection opens
            // the same path.
            FileStream file = File.Create(path);
            file.Close();
            // The two branches give the two connection-string forms the Mono SQLite provider
            // reads. A path of data.db becomes either URI=file:data.db or Data Source=data.db.
            // path is reassigned here, which is why the delete below uses file.Name instead of
            // path.
            if (IsMobile)
            {
                path = "URI=file:" + path;
            }
            else {
                path = "Data Source=" + path;
            }
            
            // Loads the resource named Sql from a Resources folder and passes its string form
            // below as one command text. Resources.Load returns null for a missing resource, and
            // ToString on that throws into the catch at the end.
            string Sql = Resources.Load("Sql").ToString();
            // A failing script is reported inside ExecuteNonQuery and returns -1 without throwing.
            // The file is then deleted, so the next start creates the database again.
            if (ExecuteNonQuery(path, Sql) == -1)
            {
                File.Delete(file.Name);
                return;
            }
            // Reached only when ExecuteNonQuery did not return -1. Any other count, 0 included, is
            // taken as success.
            SqlConstroller.Instance.Execute(new Message("DataBaseSuccess", "创建数据库成功！"));
        }
        catch (Exception ex)
        {
            // Catches failures outside the script run, such as File.Create throwing for a missing
            // directory or the resource load failing. They are reported under DataBaseIntialError,
            // with message, source and stack trace joined into one string.
            SqlConstroller.Instance.Execute(new Message("DataBaseIntialError", ex.Message + ":" + ex.Source + " " + ex.StackTrace));
        }
    }

    /// <summary>
    /// 执行一个非查询语句，返回受影响的行数
    /// </summary>
    /// <param name="cmdText">T-SQL or SP语句</param>
    /// <returns>受影响的行数，出错时为-1</returns>
    public static int ExecuteNonQuery(string constr, string cmdText, params SqliteParameter[] parameters)
    {
        // Each call opens a new connection for this one command and closes it afterwards, so calls
        // share nothing but the database file. The return value is the count SQLite reports for
        // the statement, or -1 from the catch below. CreateDb and the insert methods pass that -1
        // on as the failure signal.
        try
        {
            SqliteConnection Conn = new SqliteConnection(constr);
            SqliteCommand cmd = new SqliteCommand(cmdText, Conn);

            // With params, a call with no parameters gets an empty array. An explicit null is also
            // allowed by this check, and the command then runs with no parameters bound.
            if (parameters != null)
            {
                cmd.Parameters.AddRange(parameters);
            }
            Conn.Open();
            int result = cmd.ExecuteNonQuery();
            // Detaches the caller's parameter objects from this command once it has run and before
            // the connection is closed.
            cmd.Parameters.Clear();
            Conn.Close();
            return result;
        }
        catch (Exception ex)
        {
            // Any exception, whether from opening the connection or from running the SQL, becomes
            // an ExecuteSqlError message. Nothing is rethrown, so callers only see the -1.
            SqlConstroller.Instance.Execute(new Message("ExecuteSqlError", ex.Message + ":" + ex.Source + " " + ex.StackTrace));
            return -1;
        }
    }

    /// <summary>
    /// 执行一个查询语句，返回一个关联的SqliteDataReader
    /// </summary>
    /// <param name="cmdText"></param>
    /// <returns></returns>
    public static SqliteDataReader ExecuteReader(string constr, string cmdText, params SqliteParameter[] parameters)
    {
        // Returns a reader positioned before the first row. Every select method in this class
        // loops on Read, closes the reader afterwards and treats a null reader as failure.
        try
        {
            // The connection is left open because the reader still needs it. Closing the reader
            // closes it too, so every caller closes the reader once it has read the rows.
            SqliteConnection conn = new SqliteConnection(constr);
            SqliteCommand cmd = new SqliteCommand(cmdText, conn);

            if (parameters != null)
            {
                cmd.Parameters.AddRange(parameters);
            }
            conn.Open();
            SqliteDataReader reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
            cmd.Parameters.Clear();
            return reader;
        }
        catch (Exception ex)
        {
            SqlConstroller.Instance.Execute(new Message("ExecuteSqlError", ex.Message + ":" + ex.Source + " " + ex.StackTrace));
            // null is the failure signal. The select methods check for it and then return an empty
            // list or an unfilled model, so a query error looks to their callers the same as
            // finding no rows.
            return null;
        }
    }

    /// <summary>
    /// 执行一个查询语句，返回一个包含查询结果的DataSet
    /// </summary>
    /// <param name="cmdText"></param>
    /// <returns></returns>
    public static DataSet ExecuteDataSet(string constr, string cmdText, params SqliteParameter[] parameters)
    {
        // Unlike the other helpers, this one has no catch. A bad connection string or a SQL error
        // is thrown to the caller instead of becoming an ExecuteSqlError message.
        SqliteConnection conn = new SqliteConnection(constr);
        SqliteCommand cmd = new SqliteCommand(cmdText, conn);
        if (parameters != null)
        {
            cmd.Parameters.AddRange(parameters);
        }
        conn.Open();
        // Fill reads every result set the command returns into the DataSet, one DataTable per set.
        // The tables get ADO.NET's default names Table, Table1 and so on.
        SqliteDataAdapter adapter = new SqliteDataAdapter(cmd);
        DataSet myDataSet = new DataSet();
        adapter.Fill(myDataSet);
        // The connection was opened explicitly above, and Fill leaves a connection it did not open
        // itself still open. This Close is therefore what releases it.
        conn.Close();
        cmd.Parameters.Clear();
        return myDataSet;
    }

    /// <summary>
    /// 执行一个查询语句，返回查询结果的第一行第一列，忽略其它行列。
    /// </summary>
    /// <param name="cmdText"></param>
    /// <returns></returns>
    public static object ExecuteScalar(string constr, string cmdText, params SqliteParameter[] parameters)
    {
        // Returns the first column of the first row. null comes both from the catch below and from
        // a query that yields no rows, while a stored SQL NULL comes back as DBNull.Value. Callers
        // testing for failure or for an empty column must allow for both.
        try
        {
            SqliteConnection conn = new SqliteConnection(constr);
            SqliteCommand cmd = new SqliteCommand(cmdText, conn);
            if (parameters != null)
            {
                cmd.Parameters.AddRange(parameters);
            }
            conn.Open();
            object result = cmd.ExecuteScalar();
            cmd.Parameters.Clear();
            conn.Close();
            return result;
        }
        catch (Exception ex)
        {
            SqlConstroller.Instance.Execute(new Message("ExecuteSqlError", ex.Message + ":" + ex.Source + " " + ex.StackTrace));
            return null;
        }
    }

    #region 新版问题SQL操作区

    /// <summary>
    /// 插入问题到SQLite数据库
    /// </summary>
    /// <param name="QM"></param>
    /// <returns></returns>
    public int InsertQuestionData(QuestionModel QM)
    {
        // Looks for rows with the same ActivityId and Type that also carry QM's IsDelete value.
        // GetQuestionData does not filter on Id, so the list can hold several questions, and the
        // Id check below decides. For example, ActivityId 7, Type 1 and IsDelete 0 returning ids 1
        // and 2 make an Id of 2 a duplicate and an Id of 3 a new row.
        List<QuestionModel> QMs = GetQuestionData(QM);
        // With no matching rows the insert runs straight away. Its result is ExecuteNonQuery's
        // count, 1 for the written row, or -1 when the statement fails.
        if (QMs.Count == 0)
        {
            try
            {
                StringBuilder stringBuilder = new StringBuilder();
                // Binds all eleven columns by name. Id is written from QM as given, so the
                // duplicate test in this method compares that same value.
                stringBuilder.Append("insert into QuestionTable (ActivityId,Type,Id,Question,AnswerAmount,A,B,C,D,Answer,IsDelete) values (@ActivityId,@Type,@Id,@Question,@AnswerAmount,@A,@B,@C,@D,@Answer,@IsDelete) ");
                SqliteParameter[] parameters = new SqliteParameter[]{
                new SqliteParameter("@ActivityId",QM.ActivityId),
                new SqliteParameter("@Type",QM.Type),
                new SqliteParameter("@Id",QM.Id),
                new SqliteParameter("@Question",QM.Question),
                new SqliteParameter("@AnswerAmount",QM.AnswerAmount),
                new SqliteParameter("@A",QM.A),
                new SqliteParameter("@B",QM.B),
                new SqliteParameter("@C",QM.C),
                new SqliteParameter("@D",QM.D),
                new SqliteParameter("@Answer",QM.Answer),
                new SqliteParameter("@IsDelete",QM.IsDelete)
            };
                // The message is sent before ExecuteNonQuery runs, so it goes out whether the
                // insert then writes a row or returns -1. It uses the DataBaseIntialError key with
                // a success text.
                SqlConstroller.Instance.Execute(new Message("DataBaseIntialError", "插入数据成功"));
                return ExecuteNonQuery("URI=file:" + AppConst.AppConstr, stringBuilder.ToString(), parameters);
            }
            catch (System.Exception)
            {
                // Reached only by exceptions thrown in this method itself, such as one from
                // sending the message. SQL failures are already caught inside ExecuteNonQuery and
                // arrive as -1, so 0 and -1 mean different things to the caller.
                return 0;
            }
        }
        // Several rows may match the activity and type, so each one is compared by Id. The loop
        // does not stop early, and one match is enough to set exists.
        bool exists = false;
        foreach (QuestionModel U in QMs)
        {
            if (U.Id == QM.Id)
            {
                exists = true;
            }
        }
        // Same insert and return values as the empty-list branch above, now for an Id not found
        // among the matching rows.
        if (!exists)
        {
            try
            {
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.Append("insert into QuestionTable (ActivityId,Type,Id,Question,AnswerAmount,A,B,C,D,Answer,IsDelete) values (@ActivityId,@Type,@Id,@Question,@AnswerAmount,@A,@B,@C,@D,@Answer,@IsDelete) ");
                SqliteParameter[] parameters = new SqliteParameter[]{
                new SqliteParameter("@ActivityId",QM.ActivityId),
                new SqliteParameter("@Type",QM.Type),
                new SqliteParameter("@Id",QM.Id),
                new SqliteParameter("@Question",QM.Question),
                new SqliteParameter("@AnswerAmount",QM.AnswerAmount),
                new SqliteParameter("@A",QM.A),
                new SqliteParameter("@B",QM.B),
                new SqliteParameter("@C",QM.C),
                new SqliteParameter("@D",QM.D),
                new SqliteParameter("@Answer",QM.Answer),
                new SqliteParameter("@IsDelete",QM.IsDelete)
            };
                SqlConstroller.Instance.Execute(new Message("DataBaseIntialError", "插入数据成功"));
                return ExecuteNonQuery("URI=file:" + AppConst.AppConstr, stringBuilder.ToString(), parameters);
            }
            catch (System.Exception)
            {
                return 0;
            }
        }
        // Reached only when a row with the same Id was found, so 0 tells the caller that nothing
        // was written.
        return 0;
    }
    /// <summary>
    /// 更新问题到SQLite数据库
    /// </summary>
    /// <param name="QM"></param>
    /// <returns></returns>
    public int UpdateQuestionData(QuestionModel QM)
    {
        // Finds the row by ActivityId, Type and Id together and overwrites every other column from
        // QM, IsDelete included, with no field skipped. Returns the number of rows changed: 0 when
        // no row has that key, -1 on a SQL error.
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("update QuestionTable set Question=@Question,AnswerAmount=@AnswerAmount,A=@A,B=@B,C=@C,D=@D,Answer=@Answer,IsDelete=@IsDelete where ActivityId=@ActivityId and Type=@Type and Id=@Id");
        SqliteParameter[] parameters = new SqliteParameter[]{
                new SqliteParameter("@ActivityId",QM.ActivityId),
                new SqliteParameter("@Type",QM.Type),
                new SqliteParameter("@Id",QM.Id),
                new SqliteParameter("@Question",QM.Question),
                new SqliteParameter("@AnswerAmount",QM.AnswerAmount),
                new SqliteParameter("@A",QM.A),
                new SqliteParameter("@B",QM.B),
                new SqliteParameter("@C",QM.C),
                new SqliteParameter("@D",QM.D),
                new SqliteParameter("@Answer",QM.Answer),
                new SqliteParameter("@IsDelete",QM.IsDelete)
            };
        return ExecuteNonQuery("URI=file:" + AppConst.AppConstr, stringBuilder.ToString(), parameters);
    }
    /// <summary>
    /// 查询条件获取问题
    /// </summary>
    /// <param name="QM"></param>
    /// <returns></returns>
    public List<QuestionModel> GetQuestionData(QuestionModel QM)
    {
        // Filters on ActivityId and Type when they are non-empty, then adds IsDelete with whatever
        // value QM holds, even an empty one. Id only helps open the where clause; with just Id
        // set, the query filters on IsDelete alone. With none of the three set there is no where
        // clause, and every row of QuestionTable comes back, deleted ones included.
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("select * from QuestionTable ");
        List<SqliteParameter> parameters = new List<SqliteParameter>();
        if (!string.IsNullOrEmpty(QM.ActivityId) || !string.IsNullOrEmpty(QM.Type)
            || !string.IsNullOrEmpty(QM.Id))
        {
            stringBuilder.Append(" where ");
            if (!string.IsNullOrEmpty(QM.ActivityId))
            {
                stringBuilder.Append("ActivityId=@ActivityId ");
                parameters.Add(new SqliteParameter("@ActivityId", QM.ActivityId));
            }
            if (!string.IsNullOrEmpty(QM.Type))
            {
                // parameters.Count stands for "an earlier term exists". It is 1 here only if
                // ActivityId was added, so only then does Type get the and prefix.
                if (parameters.Count > 0)
                {
                    stringBuilder.Append("and Type=@Type ");
                }
                else
                {
                    stringBuilder.Append("Type=@Type ");
                }
                parameters.Add(new SqliteParameter("@Type", QM.Type));
            }
            // Inside the where block IsDelete is always added, with or without a prefix. An open
            // where clause therefore always arrives below with at least one parameter.
            if (parameters.Count > 0)
            {
                stringBuilder.Append("and IsDelete=@IsDelete ");
                parameters.Add(new SqliteParameter("@IsDelete", QM.IsDelete));
            }
            else
            {
                stringBuilder.Append("IsDelete=@IsDelete ");
                parameters.Add(new SqliteParameter("@IsDelete", QM.IsDelete));
            }

        }
        List<QuestionModel> users = new List<QuestionModel>();
        string tempsql = stringBuilder.ToString();
        // Always the URI=file: form, whatever IsMobile was when the file was created.
        string connectionString = "URI=file:" + AppConst.AppConstr;
        SqliteDataReader TempSDR;
        if (parameters.Count > 0)
        {
            // Substring drops the single trailing space left by the last fragment. For ActivityId
            // 7 and IsDelete 0, the text ends in ActivityId=@ActivityId and IsDelete=@IsDelete
            // with that last space removed.
            TempSDR = ExecuteReader(connectionString, tempsql.Substring(0, tempsql.Length - 1), parameters.ToArray());
        }
        else
        {
            // Reached only when no where clause was opened, so the text is just the select with
            // its trailing space removed.
            TempSDR = ExecuteReader(connectionString, tempsql.Substring(0, tempsql.Length - 1));
        }
        if (TempSDR != null)
        {
            while (TempSDR.Read())
            {
                // A new model is made per row, and every column is read with ToString. A SQL NULL
                // reads as DBNull, whose string form is empty, so missing values come back as
                // empty strings.
                QuestionModel UIT = new QuestionModel();
                UIT.ActivityId = TempSDR["ActivityId"].ToString();
                UIT.Type = TempSDR["Type"].ToString();
                UIT.Id = TempSDR["Id"].ToString();
                UIT.Question = TempSDR["Question"].ToString();
                UIT.AnswerAmount = TempSDR["AnswerAmount"].ToString();
                UIT.A = TempSDR["A"].ToString();
                UIT.B = TempSDR["B"].ToString();
                UIT.C = TempSDR["C"].ToString();
                UIT.D = TempSDR["D"].ToString();
                UIT.Answer = TempSDR["Answer"].ToString();
                UIT.IsDelete = TempSDR["IsDelete"].ToString();
                users.Add(UIT);
            }
            TempSDR.Close();
        }
        // An empty list means either no matching rows or a failed query that ExecuteReader has
        // already reported.
        return users;
    }

    /// <summary>
    /// 插入文件对应数据
    /// </summary>
    /// <param name="FDM"></param>
    /// <returns></returns>
    public int InsertForlderData(ForlderDataModel FDM)
    {
        // Looks up a row by ForlderName and ResourceName. A non-empty ResourceName on the result
        // means a matching row exists, and then nothing is inserted and 0 is returned.
        ForlderDataModel existing = GetForlderInfos(FDM);
        if (!string.IsNullOrEmpty(existing.ResourceName))
        {
            return 0;
        }
        try
        {
            StringBuilder stringBuilder = new StringBuilder();
            // Returns 1 for a written row and -1 from ExecuteNonQuery on a SQL error. 0 comes only
            // from the existing-row check above or from the catch below.
            stringBuilder.Append("insert into ForlderDataTable (ForlderName,ResourceName,UpdateTime) values (@ForlderName,@ResourceName,@UpdateTime) ");
            SqliteParameter[] parameters = new SqliteParameter[]{
                new SqliteParameter("@ForlderName",FDM.ForlderName),
                new SqliteParameter("@ResourceName",FDM.ResourceName),
                new SqliteParameter("@UpdateTime",FDM.UpdateTime)
            };
            SqlConstroller.Instance.Execute(new Message("DataBaseIntialError", "插入数据成功"));
            return ExecuteNonQuery("URI=file:" + AppConst.AppConstr, stringBuilder.ToString(), parameters);
        }
        catch (System.Exception)
        {
            return 0;
        }
    }
    #endregion

    #region 插入数据（暂时有用）
    /// <summary>
    /// 插入UserInfoTable
    /// </summary>
    /// <returns>int，返回插入所影响的行数</returns>
    public int Insert(UserInfoTable userInfo)
    {


        // Unlike InsertQuestionData and InsertForlderData, this insert runs with no check for an
        // existing row. A repeated UserId is written again unless the table itself rejects it, and
        // a rejection shows as -1.
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("insert into UserInfoTable(UserId,Name,QQ,Phone,WeChat,IsDelete) values(@UserId,@Name,@QQ,@Phone,@WeChat,@IsDelete) ");
        try
        {
            SqliteParameter[] parameters = new SqliteParameter[]{
                new SqliteParameter("@UserId",userInfo.UserId),
                new SqliteParameter("@Name",userInfo.Name),
                new SqliteParameter("@QQ",userInfo.QQ),
                new SqliteParameter("@Phone",userInfo.Phone),
                new SqliteParameter("@WeChat",userInfo.WeChat),
                new SqliteParameter("@IsDelete",Util.Int(userInfo.IsDelete))
            };
            // As in the question inserts, this message is sent before the statement runs.
            SqlConstroller.Instance.Execute(new Message("DataBaseIntialError", "插入数据成功"));
            return ExecuteNonQuery("URI=file:" + AppConst.AppConstr, stringBuilder.ToString(), parameters);
        }
        catch (Exception ex)
        {
            // Only this Insert overload catches for itself. 0 marks a failure caught here, as
            // opposed to -1 from the SQL run.
            SqlConstroller.Instance.Execute(new Message("DataBaseIntialError", ex.Message + ex.StackTrace));
            return 0;
        }
    }

    /// <summary>
    /// Inserts one ResourceClassifyTable row without a duplicate check. There is no try here, so
    /// anything thrown while building the parameters reaches the caller, while SQL errors still
    /// come back as -1.
    /// </summary>
    public int Insert(ResourceClassifyTable userInfo)
    {


        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("insert into ResourceClassifyTable(ResourceClassifyId,ResourceClassName,IsDelete) values(@ResourceClassifyId,@ResourceClassName,@IsDelete) ");
        SqliteParameter[] parameters = new SqliteParameter[]{
                new SqliteParameter("@ResourceClassifyId",userInfo.ResourceClassifyId),
                new SqliteParameter("@ResourceClassName",userInfo.ResourceClassName),
                new SqliteParameter("@IsDelete",Util.Int(userInfo.IsDelete))
            };
        return ExecuteNonQuery("URI=file:" + AppConst.AppConstr, stringBuilder.ToString(), parameters);
    }

    /// <summary>
    /// Of the seven values, the three id columns and IsDelete go through Util.Int. ResourceId and
    /// both URLs are bound as the strings the object holds.
    /// </summary>
    public int Insert(ResourceTable userInfo)
    {


        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("insert into ResourceTable(ResourceId,ResourceTypeId,ResourceNetworkUrl,ResourceLocationUrl,ResourceClassifyId,ResourceModleId,IsDelete) values(@ResourceId,@ResourceTypeId,@ResourceNetworkUrl,@ResourceLocationUrl,@ResourceClassifyId,@ResourceModleId,@IsDelete) ");
        SqliteParameter[] parameters = new SqliteParameter[]{
                new SqliteParameter("@ResourceId",userInfo.ResourceId),
                new SqliteParameter("@ResourceTypeId",Util.Int(userInfo.ResourceTypeId)),
                new SqliteParameter("@ResourceNetworkUrl",userInfo.ResourceNetworkUrl),
                new SqliteParameter("@ResourceLocationUrl",userInfo.ResourceLocationUrl),
                new SqliteParameter("@ResourceClassifyId",Util.Int(userInfo.ResourceClassifyId)),
                new SqliteParameter("@ResourceModleId",Util.Int(userInfo.ResourceModleId)),
                new SqliteParameter("@IsDelete",Util.Int(userInfo.IsDelete))
            };
        return ExecuteNonQuery("URI=file:" + AppConst.AppConstr, stringBuilder.ToString(), parameters);
    }
    /// <summary>
    /// ResourceTypeId is bound here as the string the object holds, while IsDelete goes through
    /// Util.Int. It returns the row count or -1, like the other overloads without a catch.
    /// </summary>
    public int Insert(ResourceTypeTable userInfo)
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("insert into ResourceTypeTable(ResourceTypeId,ResourceTypeName,IsDelete) values(@ResourceTypeId,@ResourceTypeName,@IsDelete) ");
        SqliteParameter[] parameters = new SqliteParameter[]{
                new SqliteParameter("@ResourceTypeId",userInfo.ResourceTypeId),
                new SqliteParameter("@ResourceTypeName",userInfo.ResourceTypeName),
                new SqliteParameter("@IsDelete",Util.Int(userInfo.IsDelete))
            };
        return ExecuteNonQuery("URI=file:" + AppConst.AppConstr, stringBuilder.ToString(), parameters);
    }
    /// <summary>
    /// Same shape as the resource type insert, with ResourceModleId bound as a string and IsDelete
    /// through Util.Int.
    /// </summary>
    public int Insert(ResourceModleTable userInfo)
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("insert into ResourceModleTable(ResourceModleId,ResourceModleName,IsDelete) values(@ResourceModleId,@ResourceModleName,@IsDelete) ");
        SqliteParameter[] parameters = new SqliteParameter[]{
                new SqliteParameter("@ResourceModleId",userInfo.ResourceModleId),
                new SqliteParameter("@ResourceModleName",userInfo.ResourceModleName),
                new SqliteParameter("@IsDelete",Util.Int(userInfo.IsDelete))
            };
        return ExecuteNonQuery("URI=file:" + AppConst.AppConstr, stringBuilder.ToString(), parameters);
    }
    /// <summary>
    /// Finds the row by the Id column and overwrites all its other columns from userInfo, UserId
    /// included. A caller changing one field must pass the others as read from GetTableInfos.
    /// Returns rows changed: 0 when no row has that Id, -1 on error.
    /// </summary>
    public int UpdateTable(UserInfoTable userInfo)
    {


        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("update UserInfoTable set UserId=@UserId,Name=@Name,QQ=@QQ,Phone=@Phone,WeChat=@WeChat,IsDelete=@IsDelete where Id=@Id");
        SqliteParameter[] parameters = new SqliteParameter[]{
                new SqliteParameter("@UserId",userInfo.UserId),
                new SqliteParameter("@Name",userInfo.Name),
                new SqliteParameter("@QQ",userInfo.QQ),
                new SqliteParameter("@Phone",userInfo.Phone),
                new SqliteParameter("@WeChat",userInfo.WeChat),
                new SqliteParameter("@IsDelete",Util.Int(userInfo.IsDelete)),
                new SqliteParameter("@Id",Util.Int(userInfo.Id))
            };
        return ExecuteNonQuery("URI=file:" + AppConst.AppConstr, stringBuilder.ToString(), parameters);
    }

    /// <summary>
    /// Id picks the row, and the three other columns are all overwritten from the argument.
    /// </summary>
    public int UpdateTable(ResourceClassifyTable userInfo)
    {


        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("update ResourceClassifyTable set ResourceClassifyId=@ResourceClassifyId,ResourceClassName=@ResourceClassName,IsDelete=@IsDelete where Id=@Id");
        SqliteParameter[] parameters = new SqliteParameter[]{
                new SqliteParameter("@ResourceClassifyId",userInfo.ResourceClassifyId),
                new SqliteParameter("@ResourceClassName",userInfo.ResourceClassName),
                new SqliteParameter("@IsDelete",Util.Int(userInfo.IsDelete)),
                new SqliteParameter("@Id",Util.Int(userInfo.Id))
            };
        return ExecuteNonQuery("URI=file:" + AppConst.AppConstr, stringBuilder.ToString(), parameters);
    }

    /// <summary>
    /// All seven data columns are overwritten. As in the insert, the three id columns and IsDelete
    /// go through Util.Int and the rest are bound as strings.
    /// </summary>
    public int UpdateTable(ResourceTable userInfo)
    {


        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("update ResourceTable set ResourceId=@ResourceId,ResourceTypeId=@ResourceTypeId,ResourceNetworkUrl=@ResourceNetworkUrl,ResourceLocationUrl=@ResourceLocationUrl,ResourceClassifyId=@ResourceClassifyId,ResourceModleId=@ResourceModleId,IsDelete=@IsDelete where Id=@Id");
        SqliteParameter[] parameters = new SqliteParameter[]{
                new SqliteParameter("@ResourceId",userInfo.ResourceId),
                new SqliteParameter("@ResourceTypeId",Util.Int(userInfo.ResourceTypeId)),
                new SqliteParameter("@ResourceNetworkUrl",userInfo.ResourceNetworkUrl),
                new SqliteParameter("@ResourceLocationUrl",userInfo.ResourceLocationUrl),
                new SqliteParameter("@ResourceClassifyId",Util.Int(userInfo.ResourceClassifyId)),
                new SqliteParameter("@ResourceModleId",Util.Int(userInfo.ResourceModleId)),
                new SqliteParameter("@IsDelete",Util.Int(userInfo.IsDelete)),
                new SqliteParameter("@Id",Util.Int(userInfo.Id))
            };
        return ExecuteNonQuery("URI=file:" + AppConst.AppConstr, stringBuilder.ToString(), parameters);
    }
    /// <summary>
    /// Id picks the row. ResourceTypeId and ResourceTypeName are overwritten as strings, and
    /// IsDelete through Util.Int.
    /// </summary>
    public int UpdateTable(ResourceTypeTable userInfo)
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("update ResourceTypeTable set ResourceTypeId=@ResourceTypeId,ResourceTypeName=@ResourceTypeName,IsDelete=@IsDelete where Id=@Id");
        SqliteParameter[] parameters = new SqliteParameter[]{
                new SqliteParameter("@ResourceTypeId",userInfo.ResourceTypeId),
                new SqliteParameter("@ResourceTypeName",userInfo.ResourceTypeName),
                new SqliteParameter("@IsDelete",Util.Int(userInfo.IsDelete)),
                new SqliteParameter("@Id",Util.Int(userInfo.Id))
            };
        return ExecuteNonQuery("URI=file:" + AppConst.AppConstr, stringBuilder.ToString(), parameters);
    }

    /// <summary>
    /// Same as the resource type update, for ResourceModleTable.
    /// </summary>
    public int UpdateTable(ResourceModleTable userInfo)
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("update ResourceModleTable set ResourceModleId=@ResourceModleId,ResourceModleName=@ResourceModleName,IsDelete=@IsDelete where Id=@Id");
        SqliteParameter[] parameters = new SqliteParameter[]{
                new SqliteParameter("@ResourceModleId",userInfo.ResourceModleId),
                new SqliteParameter("@ResourceModleName",userInfo.ResourceModleName),
                new SqliteParameter("@IsDelete",Util.Int(userInfo.IsDelete)),
                new SqliteParameter("@Id",Util.Int(userInfo.Id))
            };
        return ExecuteNonQuery("URI=file:" + AppConst.AppConstr, stringBuilder.ToString(), parameters);
    }

    /// <summary>
    /// 获取文件夹对应信息
    /// </summary>
    /// <param name="FDM"></param>
    /// <returns></returns>
    public ForlderDataModel GetForlderInfos(ForlderDataModel FDM)
    {
        // Returns a single model, not a list. Every matching row is read into the same object, so
        // with several matches the last row read wins, and with none the model comes back as newly
        // constructed. InsertForlderData tests ResourceName on it to tell found from not found.
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("select * from ForlderDataTable ");
        List<SqliteParameter> parameters = new List<SqliteParameter>();
        // UpdateTime counts toward opening the where clause but adds no term of its own. Only
        // ForlderName and ResourceName filter.
        if (!string.IsNullOrEmpty(FDM.ForlderName) || !string.IsNullOrEmpty(FDM.ResourceName)
            || !string.IsNullOrEmpty(FDM.UpdateTime))
        {
            stringBuilder.Append(" where ");
            if (!string.IsNullOrEmpty(FDM.ForlderName))
            {
                stringBuilder.Append("ForlderName=@ForlderName ");
                parameters.Add(new SqliteParameter("@ForlderName", FDM.ForlderName));
            }
            if (!string.IsNullOrEmpty(FDM.ResourceName))
            {
                if (parameters.Count > 0)
                {
                    stringBuilder.Append("and ResourceName=@ResourceName ");
                }
                else
                {
                    stringBuilder.Append("ResourceName=@ResourceName ");
                }
                parameters.Add(new SqliteParameter("@ResourceName", FDM.ResourceName));
            }
        }
        string tempsql = stringBuilder.ToString();
        string connectionString = "URI=file:" + AppConst.AppConstr;
        ForlderDataModel users = new ForlderDataModel();
        SqliteDataReader TempSDR;
        if (parameters.Count > 0)
        {
            // Only the trailing space is cut here, because each fragment ends in a single space
            // and not in and.
            TempSDR = ExecuteReader(connectionString, tempsql.Substring(0, tempsql.Length - 1), parameters.ToArray());
        }
        else
        {
            TempSDR = ExecuteReader(connectionString, tempsql.Substring(0, tempsql.Length - 1));
        }
        if (TempSDR != null)
        {
            // The fields are overwritten on every Read, which is what makes the last matching row
            // the result.
            while (TempSDR.Read())
            {
                users.ForlderName = TempSDR["ForlderName"].ToString();
                users.ResourceName = TempSDR["ResourceName"].ToString();
                users.UpdateTime = TempSDR["UpdateTime"].ToString();
            }
            TempSDR.Close();
        }
        return users;
    }

    /// <summary>
    /// 获取UserInfoTable
    /// </summary>
    /// <param name="userInfo"></param>
    /// <returns></returns>
    public List<UserInfoTable> GetTableInfos(UserInfoTable userInfo)
    {
        // Filters on every non-empty field with equality, joined by and. An object with only
        // IsDelete set to 0 lists every row not marked deleted, and an empty object lists all
        // rows. Id and IsDelete go through Util.Int, and the rest are bound as strings.
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("select * from UserInfoTable ");
        List<SqliteParameter> parameters = new List<SqliteParameter>();
        List<UserInfoTable> users = new List<UserInfoTable>();
        // The fields tested here are the same ones that add terms below, so an open where clause
        // always has at least one term and one parameter.
        if (!string.IsNullOrEmpty(userInfo.Id) || !string.IsNullOrEmpty(userInfo.UserId)
            || !string.IsNullOrEmpty(userInfo.Name) || !string.IsNullOrEmpty(userInfo.Phone) || !string.IsNullOrEmpty(userInfo.QQ) || !string.IsNullOrEmpty(userInfo.WeChat) || !string.IsNullOrEmpty(userInfo.IsDelete))
        {
            stringBuilder.Append(" where ");
            if (!string.IsNullOrEmpty(userInfo.Id))
            {
                stringBuilder.Append(" Id=@Id and ");
                parameters.Add(new SqliteParameter("@Id", Util.Int(userInfo.Id)));
            }
            if (!string.IsNullOrEmpty(userInfo.UserId))
            {
                stringBuilder.Append(" UserId=@UserId and ");
                parameters.Add(new SqliteParameter("@UserId", userInfo.UserId));
            }
            if (!string.IsNullOrEmpty(userInfo.Name))
            {
                stringBuilder.Append(" Name=@Name and ");
                parameters.Add(new SqliteParameter("@Name", userInfo.Name));
            }
            if (!string.IsNullOrEmpty(userInfo.Phone))
            {
                stringBuilder.Append(" Phone=@Phone and ");
                parameters.Add(new SqliteParameter("@Phone", userInfo.Phone));
            }
            if (!string.IsNullOrEmpty(userInfo.QQ))
            {
                stringBuilder.Append("  QQ=@QQ and ");
                parameters.Add(new SqliteParameter("@QQ", userInfo.QQ));
            }
            if (!string.IsNullOrEmpty(userInfo.WeChat))
            {
                stringBuilder.Append(" WeChat=@WeChat and ");
                parameters.Add(new SqliteParameter("@WeChat", userInfo.WeChat));
            }
            if (!string.IsNullOrEmpty(userInfo.IsDelete))
            {
                stringBuilder.Append(" IsDelete=@IsDelete and ");
                parameters.Add(new SqliteParameter("@IsDelete", Util.Int(userInfo.IsDelete)));
            }
        }
        string tempsql = stringBuilder.ToString();
        string connectionString = "URI=file:" + AppConst.AppConstr;
        SqliteDataReader TempSDR;
        if (parameters.Count > 0)
        {
            // Each filter fragment ends in " and ", so cutting four characters strips exactly
            // "and " and keeps the space before it, giving a valid where clause.
            TempSDR = ExecuteReader(connectionString, tempsql.Substring(0, tempsql.Length - 4), parameters.ToArray());
        }
        else
        {
            // Without filters the text ends in the space after the table name, which SQLite
            // accepts, so nothing is cut.
            TempSDR = ExecuteReader(connectionString, tempsql);
        }
        if (TempSDR != null)
        {
            while (TempSDR.Read())
            {
                // Each row is read into a new object, so every list entry holds its own row and the
                // caller's argument is left as it was.
                userInfo = new UserInfoTable();
                userInfo.Id = TempSDR["Id"].ToString();
                userInfo.IsDelete = TempSDR["IsDelete"].ToString();
                userInfo.Name = TempSDR["Name"].ToString();
                userInfo.Phone = TempSDR["Phone"].ToString();
                userInfo.QQ = TempSDR["QQ"].ToString();
                userInfo.UserId = TempSDR["UserId"].ToString();
                userInfo.WeChat = TempSDR["WeChat"].ToString();
                users.Add(userInfo);
            }
            TempSDR.Close();
        }
        return users;
    }

    /// <summary>
    /// Uses the same equality filter and trailing-and trim as the UserInfoTable lookup. Here
    /// ResourceClassifyId goes through Util.Int, while ResourceTypeId and ResourceModleId are bound
    /// as strings in the lookups for their own tables.
    /// </summary>
    public List<ResourceClassifyTable> GetTableInfos(ResourceClassifyTable userInfo)
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("select * from ResourceClassifyTable ");
        List<SqliteParameter> parameters = new List<SqliteParameter>();
        List<ResourceClassifyTable> users = new List<ResourceClassifyTable>();
        // Any field that is set, Id included, opens the where clause.
        if (!string.IsNullOrEmpty(userInfo.Id) || !string.IsNullOrEmpty(userInfo.ResourceClassifyId) || !string.IsNullOrEmpty(userInfo.ResourceClassName)
            || !string.IsNullOrEmpty(userInfo.IsDelete))
        {
            stringBuilder.Append(" where ");
            if (!string.IsNullOrEmpty(userInfo.Id))
            {
                stringBuilder.Append(" Id=@Id and ");
                parameters.Add(new SqliteParameter("@Id", Util.Int(userInfo.Id)));
            }
            if (!string.IsNullOrEmpty(userInfo.ResourceClassifyId))
            {
                stringBuilder.Append(" ResourceClassifyId=@ResourceClassifyId and ");
                parameters.Add(new SqliteParameter("@ResourceClassifyId", Util.Int(userInfo.ResourceClassifyId)));
            }
            if (!string.IsNullOrEmpty(userInfo.ResourceClassName))
            {
                stringBuilder.Append(" ResourceClassName=@ResourceClassName and ");
                parameters.Add(new SqliteParameter("@ResourceClassName", userInfo.ResourceClassName));
            }
            if (!string.IsNullOrEmpty(userInfo.IsDelete))
            {
                stringBuilder.Append(" IsDelete=@IsDelete and ");
                parameters.Add(new SqliteParameter("@IsDelete", Util.Int(userInfo.IsDelete)));
            }
        }
        string tempsql = stringBuilder.ToString();
        string connectionString = "URI=file:" + AppConst.AppConstr;
        SqliteDataReader TempSDR;
        if (parameters.Count > 0)
        {
            // Traced for Id 3 alone: the text ends in " Id=@Id and ". Cutting four characters
            // removes "and " and leaves " Id=@Id " as the whole filter.
            TempSDR = ExecuteReader(connectionString, tempsql.Substring(0, tempsql.Length - 4), parameters.ToArray());
        }
        else
        {
            TempSDR = ExecuteReader(connectionString, tempsql);
        }
        if (TempSDR != null)
        {
            while (TempSDR.Read())
            {
                // userInfo is set to a new object for each row, so the caller's filter object is
                // never written to and each list entry is separate.
                userInfo = new ResourceClassifyTable();
                userInfo.Id = TempSDR["Id"].ToString();
                userInfo.ResourceClassifyId = TempSDR["ResourceClassifyId"].ToString();
                userInfo.ResourceClassName = TempSDR["ResourceClassName"].ToString();
                userInfo.IsDelete = TempSDR["IsDelete"].ToString();
                users.Add(userInfo);
            }
            TempSDR.Close();
        }
        return users;
    }

    /// <summary>
    /// The numeric filters here use Convert.ToInt32 instead of Util.Int, outside any try. A
    /// non-numeric Id, ResourceTypeId, ResourceClassifyId, ResourceModleId or IsDelete throws
    /// FormatException to the caller before any query runs, and a value too large for an int throws
    /// OverflowException.
    /// </summary>
    public List<ResourceTable> GetTableInfos(ResourceTable userInfo)
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("select * from ResourceTable ");
        List<SqliteParameter> parameters = new List<SqliteParameter>();
        List<ResourceTable> users = new List<ResourceTable>();
        // Any field that is set, Id included, opens the where clause.
        if (!string.IsNullOrEmpty(userInfo.Id) || !string.IsNullOrEmpty(userInfo.ResourceId) || !string.IsNullOrEmpty(userInfo.ResourceTypeId)
            || !string.IsNullOrEmpty(userInfo.ResourceNetworkUrl) || !string.IsNullOrEmpty(userInfo.ResourceLocationUrl) || !string.IsNullOrEmpty(userInfo.ResourceClassifyId) || !string.IsNullOrEmpty(userInfo.ResourceModleId) || !string.IsNullOrEmpty(userInfo.IsDelete))
        {
            stringBuilder.Append(" where ");
            if (!string.IsNullOrEmpty(userInfo.Id))
            {
                stringBuilder.Append(" Id=@Id and ");
                parameters.Add(new SqliteParameter("@Id", System.Convert.ToInt32(userInfo.Id)));
            }
            if (!string.IsNullOrEmpty(userInfo.ResourceId))
            {
                stringBuilder.Append(" ResourceId=@ResourceId and ");
                parameters.Add(new SqliteParameter("@ResourceId", userInfo.ResourceId));
            }
            if (!string.IsNullOrEmpty(userInfo.ResourceTypeId))
            {
                stringBuilder.Append(" ResourceTypeId=@ResourceTypeId and ");
                parameters.Add(new SqliteParameter("@ResourceTypeId", System.Convert.ToInt32(userInfo.ResourceTypeId)));
            }
            if (!string.IsNullOrEmpty(userInfo.ResourceNetworkUrl))
            {
                stringBuilder.Append(" ResourceNetworkUrl=@ResourceNetworkUrl and ");
                parameters.Add(new SqliteParameter("@ResourceNetworkUrl", userInfo.ResourceNetworkUrl));
            }
            if (!string.IsNullOrEmpty(userInfo.ResourceLocationUrl))
            {
                stringBuilder.Append(" ResourceLocationUrl=@ResourceLocationUrl and ");
                parameters.Add(new SqliteParameter("@ResourceLocationUrl", userInfo.ResourceLocationUrl));
            }
            if (!string.IsNullOrEmpty(userInfo.ResourceClassifyId))
            {
                stringBuilder.Append(" ResourceClassifyId=@ResourceClassifyId and ");
                parameters.Add(new SqliteParameter("@ResourceClassifyId", System.Convert.ToInt32(userInfo.ResourceClassifyId)));
            }
            if (!string.IsNullOrEmpty(userInfo.ResourceModleId))
            {
                stringBuilder.Append(" ResourceModleId=@ResourceModleId and ");
                parameters.Add(new SqliteParameter("@ResourceModleId", System.Convert.ToInt32( userInfo.ResourceModleId)));
            }
            if (!string.IsNullOrEmpty(userInfo.IsDelete))
            {
                stringBuilder.Append(" IsDelete=@IsDelete and ");
                parameters.Add(new SqliteParameter("@IsDelete", System.Convert.ToInt32(  userInfo.IsDelete)));
            }
        }
        string tempsql = stringBuilder.ToString();
        string connectionString = "URI=file:" + AppConst.AppConstr;
        SqliteDataReader TempSDR;
        if (parameters.Count > 0)
        {
            // With several filters, for example ResourceId and IsDelete 0, the text ends in
            // IsDelete=@IsDelete and. The four-character cut leaves IsDelete=@IsDelete followed by
            // a space.
            TempSDR = ExecuteReader(connectionString, tempsql.Substring(0, tempsql.Length - 4), parameters.ToArray());
        }
        else
        {
            TempSDR = ExecuteReader(connectionString, tempsql);
        }
        if (TempSDR != null)
        {
            while (TempSDR.Read())
            {
                // A new object is made for each row, so every list entry holds its own row.
                ResourceTable UIT = new ResourceTable();
                UIT.Id = TempSDR["Id"].ToString();
                UIT.IsDelete = TempSDR["IsDelete"].ToString();
                UIT.ResourceId = TempSDR["ResourceId"].ToString();
                UIT.ResourceTypeId = TempSDR["ResourceTypeId"].ToString();
                UIT.ResourceNetworkUrl = TempSDR["ResourceNetworkUrl"].ToString();
                UIT.ResourceLocationUrl = TempSDR["ResourceLocationUrl"].ToString();
                UIT.ResourceClassifyId = TempSDR["ResourceClassifyId"].ToString();
                UIT.ResourceModleId = TempSDR["ResourceModleId"].ToString();
                users.Add(UIT);
            }
            TempSDR.Close();
        }
        return users;
    }

    /// <summary>
    /// ResourceTypeId is bound as the given string, while Id and IsDelete go through Util.Int. The
    /// rest follows the same equality filter and four-character trim as the other lookups.
    /// </summary>
    public List<ResourceTypeTable> GetTableInfos(ResourceTypeTable userInfo)
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("select * from ResourceTypeTable ");
        List<SqliteParameter> parameters = new List<SqliteParameter>();
        List<ResourceTypeTable> users = new List<ResourceTypeTable>();
        // Any field that is set, Id included, opens the where clause.
        if (!string.IsNullOrEmpty(userInfo.Id) || !string.IsNullOrEmpty(userInfo.ResourceTypeId) || !string.IsNullOrEmpty(userInfo.ResourceTypeName)
            || !string.IsNullOrEmpty(userInfo.IsDelete))
        {
            stringBuilder.Append(" where ");
            if (!string.IsNullOrEmpty(userInfo.Id))
            {
                stringBuilder.Append(" Id=@Id and ");
                parameters.Add(new SqliteParameter("@Id", Util.Int(userInfo.Id)));
            }
            if (!string.IsNullOrEmpty(userInfo.ResourceTypeId))
            {
                stringBuilder.Append(" ResourceTypeId=@ResourceTypeId and ");
                parameters.Add(new SqliteParameter("@ResourceTypeId", userInfo.ResourceTypeId));
            }
            if (!string.IsNullOrEmpty(userInfo.ResourceTypeName))
            {
                stringBuilder.Append(" ResourceTypeName=@ResourceTypeName and ");
                parameters.Add(new SqliteParameter("@ResourceTypeName", userInfo.ResourceTypeName));
            }
            if (!string.IsNullOrEmpty(userInfo.IsDelete))
            {
                stringBuilder.Append(" IsDelete=@IsDelete and ");
                parameters.Add(new SqliteParameter("@IsDelete", Util.Int(userInfo.IsDelete)));
            }
        }
        string tempsql = stringBuilder.ToString();
        string connectionString = "URI=file:" + AppConst.AppConstr;
        SqliteDataReader TempSDR;
        if (parameters.Count > 0)
        {
            TempSDR = ExecuteReader(connectionString, tempsql.Substring(0, tempsql.Length - 4), parameters.ToArray());
        }
        else
        {
            TempSDR = ExecuteReader(connectionString, tempsql);
        }
        if (TempSDR != null)
        {
            while (TempSDR.Read())
            {
                // Each row is read into a new object, so every list entry holds its own row.
                userInfo = new ResourceTypeTable();
                userInfo.Id = TempSDR["Id"].ToString();
                userInfo.ResourceTypeId = TempSDR["ResourceTypeId"].ToString();
                userInfo.ResourceTypeName = TempSDR["ResourceTypeName"].ToString();
                userInfo.IsDelete = TempSDR["IsDelete"].ToString();
                users.Add(userInfo);
            }
            TempSDR.Close();
        }
        return users;
    }
    /// <summary>
    /// ResourceModleId is bound as the given string, while Id and IsDelete go through Util.Int.
    /// Each row becomes a new object in the returned list.
    /// </summary>
    public List<ResourceModleTable> GetTableInfos(ResourceModleTable userInfo)
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("select * from ResourceModleTable ");
        List<SqliteParameter> parameters = new List<SqliteParameter>();
        List<ResourceModleTable> users = new List<ResourceModleTable>();
        // Any field that is set, Id included, opens the where clause.
        if (!string.IsNullOrEmpty(userInfo.Id) || !string.IsNullOrEmpty(userInfo.ResourceModleId) || !string.IsNullOrEmpty(userInfo.ResourceModleName)
            || !string.IsNullOrEmpty(userInfo.IsDelete))
        {
            stringBuilder.Append(" where ");
            if (!string.IsNullOrEmpty(userInfo.Id))
            {
                stringBuilder.Append(" Id=@Id and ");
                parameters.Add(new SqliteParameter("@Id", Util.Int(userInfo.Id)));
            }
            if (!string.IsNullOrEmpty(userInfo.ResourceModleId))
            {
                stringBuilder.Append(" ResourceModleId=@ResourceModleId and ");
                parameters.Add(new SqliteParameter("@ResourceModleId", userInfo.ResourceModleId));
            }
            if (!string.IsNullOrEmpty(userInfo.ResourceModleName))
            {
                stringBuilder.Append(" ResourceModleName=@ResourceModleName and ");
                parameters.Add(new SqliteParameter("@ResourceModleName", userInfo.ResourceModleName));
            }
            if (!string.IsNullOrEmpty(userInfo.IsDelete))
            {
                stringBuilder.Append(" IsDelete=@IsDelete and ");
                parameters.Add(new SqliteParameter("@IsDelete", Util.Int(userInfo.IsDelete)));
            }
        }
        string tempsql = stringBuilder.ToString();
        string connectionString = "URI=file:" + AppConst.AppConstr;
        SqliteDataReader TempSDR;
        if (parameters.Count > 0)
        {
            TempSDR = ExecuteReader(connectionString, tempsql.Substring(0, tempsql.Length - 4), parameters.ToArray());
        }
        else
        {
            TempSDR = ExecuteReader(connectionString, tempsql);
        }
        if (TempSDR != null)
        {
            while (TempSDR.Read())
            {
                // Each row is read into a new object, so every list entry holds its own row.
                userInfo = new ResourceModleTable();
                userInfo.Id = TempSDR["Id"].ToString();
                userInfo.ResourceModleId = TempSDR["ResourceModleId"].ToString();
                userInfo.ResourceModleName = TempSDR["ResourceModleName"].ToString();
                userInfo.IsDelete = TempSDR["IsDelete"].ToString();
                users.Add(userInfo);
            }
            TempSDR.Close();
        }
        return users;
    }

    /// <summary>
    /// 删除数据项 删除其实也算一种更新操作
    /// </summary>
    /// <returns>int，影响的行数。</returns>
    public int Delete(UserInfoTable userInfo)
    {

        // Marks the row as deleted by setting IsDelete to 1 instead of removing it, so the lookups
        // still return it unless their filter sets IsDelete. Only Id is read from the argument.
        // The result is the number of rows changed: 0 for an unknown Id, -1 on error. A row
        // already marked still counts as changed.
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("update UserInfoTable set  IsDelete=1 where Id=@Id");
        SqliteParameter[] parameters = new SqliteParameter[]{
            new SqliteParameter("@Id",Util.Int(userInfo.Id))
        };
        return ExecuteNonQuery("URI=file:" + AppConst.AppConstr, stringBuilder.ToString(), parameters);

    }

    /// <summary>
    /// Same soft delete for ResourceClassifyTable: only Id is read, and IsDelete on the matching
    /// row becomes 1.
    /// </summary>
    public int Delete(ResourceClassifyTable userInfo)
    {

        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("update ResourceClassifyTable set  IsDelete=1 where Id=@Id");
        SqliteParameter[] parameters = new SqliteParameter[]{
            new SqliteParameter("@Id",Util.Int(userInfo.Id))
        };
        return ExecuteNonQuery("URI=file:" + AppConst.AppConstr, stringBuilder.ToString(), parameters);

    }

    /// <summary>
    /// Soft delete for ResourceTable. The row keeps its URLs and ids, and only IsDelete changes.
    /// </summary>
    public int Delete(ResourceTable userInfo)
    {

        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("update ResourceTable set  IsDelete=1 where Id=@Id");
        SqliteParameter[] parameters = new SqliteParameter[]{
            new SqliteParameter("@Id",Util.Int(userInfo.Id))
        };
        return ExecuteNonQuery("URI=file:" + AppConst.AppConstr, stringBuilder.ToString(), parameters);

    }
    /// <summary>
    /// Soft delete for ResourceTypeTable, matched by the numeric Id column.
    /// </summary>
    public int Delete(ResourceTypeTable userInfo)
    {

        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("update ResourceTypeTable set  IsDelete=1 where Id=@Id");
        SqliteParameter[] parameters = new SqliteParameter[]{
            new SqliteParameter("@Id",Util.Int(userInfo.Id))
        };
        return ExecuteNonQuery("URI=file:" + AppConst.AppConstr, stringBuilder.ToString(), parameters);

    }
    /// <summary>
    /// Soft delete for ResourceModleTable, returning the changed-row count from ExecuteNonQuery or
    /// -1 on error.
    /// </summary>
    public int Delete(ResourceModleTable userInfo)
    {

        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("update ResourceModleTable set  IsDelete=1 where Id=@Id");
        SqliteParameter[] parameters = new SqliteParameter[]{
            new SqliteParameter("@Id",Util.Int(userInfo.Id))
        };
        return ExecuteNonQuery("URI=file:" + AppConst.AppConstr, stringBuilder.ToString(), parameters);

    }
    #endregion
}

/*
 * Runs SQL against SQL Server, either on the site database from the SelraDex connection string or
 * on a hospital database chosen by a key and a wid. The public methods only choose a connection
 * string and hand it to Execute, Fill or RunProcedureHIS. Those three each use their own
 * connection and dispose of it before returning. They also clear the command's parameters after
 * use, so the caller's SqlParameter objects are free to be added to another command.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace SelraDex.DBUtility
{
    /// <summary>
    /// 数据访问：站点数据库（connectionStrings "SelraDex"）与医院各库（按库名 "HIS"、"LIS"…，某公众号另有其库时为 "HIS_wid"）
    /// </summary>
    public static class DbHelperSQL
    {
        private static string ConnectionString
        {
            // Read from configuration on every use, so the SelraDex entry must exist.
            get { return ConfigurationManager.ConnectionStrings["SelraDex"].ConnectionString; }
        }

        /// <summary>
        /// 医院数据库连接串：先找该公众号自己的（key_wid），否则用 key 的
        /// </summary>
        private static string HisConnectionString(int wid, string key)
        {
            // For example, key "HIS" with wid 3 looks up "HIS_3" first and falls back to "HIS". If
            // neither exists, it throws.
            ConnectionStringSettings cs = ConfigurationManager.ConnectionStrings[key + "_" + wid] ?? ConfigurationManager.ConnectionStrings[key];
            if (cs == null)
            {
                throw new ConfigurationErrorsException("没有配置数据库连接：" + key);
            }
            return cs.ConnectionString;
        }

        public static int GetMaxID(string FieldName, string TableName)
        {
            // Returns the column's maximum plus one. An empty table gives DBNull, which GetSingle
            // turns into null, so the result is 1.
            object obj = GetSingle("select max(" + FieldName + ")+1 from " + TableName);
            return obj == null ? 1 : int.Parse(obj.ToString());
        }

        private static object GetSingle(string SQLString)
        {
            using (SqlConnection connection = new SqlConnection(ConnectionString))
            using (SqlCommand cmd = new SqlCommand(SQLString, connection))
            {
                connection.Open();
                object obj = cmd.ExecuteScalar();
                // No row and a SQL null both collapse to null.
                return (obj == null || obj == DBNull.Value) ? null : obj;
            }
        }

        public static int ExecuteSql(string SQLString)
        {
            return Execute(ConnectionString, SQLString, null);
        }

        public static int ExecuteSql(string SQLString, params SqlParameter[] cmdParms)
        {
            return Execute(ConnectionString, SQLString, cmdParms);
        }

        public static int ExecuteSqlHIS(string SQLString, int wid)
        {
            // Runs a non-query on the hospital database under the fixed key "HIS". The MZHSZ and
            // DX variants below differ only in the key.
            return Execute(HisConnectionString(wid, "HIS"), SQLString, null);
        }

        public static int ExecuteSqlHIS(string SQLString, int wid, params SqlParameter[] cmdParms)
        {
            return Execute(HisConnectionString(wid, "HIS"), SQLString, cmdParms);
        }

        public static int ExecuteSqlMZHSZ(string SQLString, int wid)
        {
            return Execute(HisConnectionString(wid, "MZHSZ"), SQLString, null);
        }

        public static int ExecuteSqlDX(string SQLString, int wid)
        {
            return Execute(HisConnectionString(wid, "DX"), SQLString, null);
        }

        public static DataSet Query(string SQLString)
        {
            return Fill(ConnectionString, SQLString, null);
        }

        public static DataSet Query(string SQLString, params SqlParameter[] cmdParms)
        {
            return Fill(ConnectionString, SQLString, cmdParms);
        }

        public static DataSet QueryHIS(string SQLString, int wid, string key)
        {
            // Unlike the Execute variants, the caller passes the key, so any configured hospital
            // database can be read.
            return Fill(HisConnectionString(wid, key), SQLString, null);
        }

        public static DataSet QueryHIS(string SQLString, int wid, string key, params SqlParameter[] cmdParms)
        {
            return Fill(HisConnectionString(wid, key), SQLString, cmdParms);
        }

        /// <summary>
        /// 执行医院库的存储过程，结果表依次名为 tableName、tableName1、tableName2…
        /// </summary>
        public static DataSet RunProcedureHIS(string storedProcName, IDataParameter[] parameters, string tableName, int wid, string key)
        {
            using (SqlConnection connection = new SqlConnection(HisConnectionString(wid, key)))
            using (SqlCommand cmd = new SqlCommand(storedProcName, connection))
            {
                // With this command type, storedProcName is the procedure name rather than SQL
                // text.
                cmd.CommandType = CommandType.StoredProcedure;
                // parameters must not be null. An empty array runs the procedure with no
                // arguments.
                foreach (IDataParameter parameter in parameters)
                {
                    cmd.Parameters.Add(parameter);
                }
                DataSet ds = new DataSet();
                // The adapter opens the closed connection itself and closes it again after
                // filling.
                new SqlDataAdapter(cmd).Fill(ds, tableName);
                cmd.Parameters.Clear();
                return ds;
            }
        }

        private static int Execute(string connectionString, string SQLString, SqlParameter[] cmdParms)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            using (SqlCommand cmd = new SqlCommand(SQLString, connection))
            {
                if (cmdParms != null)
                {
                    cmd.Parameters.AddRange(cmdParms);
                }
                connection.Open();
                // Returns the number of rows affected. Statements run with SET NOCOUNT ON return
                // -1.
                int rows = cmd.ExecuteNonQuery();
                // A SqlParameter can belong to only one parameter collection, so clearing it here
                // lets the caller add it to another command.
                cmd.Parameters.Clear();
                return rows;
            }
        }

        private static DataSet Fill(string connectionString, string SQLString, SqlParameter[] cmdParms)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            using (SqlCommand cmd = new SqlCommand(SQLString, connection))
            {
                if (cmdParms != null)
                {
                    cmd.Parameters.AddRange(cmdParms);
                }
                DataSet ds = new DataSet();
                // The first result set goes into table "ds" and later ones into "ds1", "ds2" and
                // so on; callers read Tables[0] for the first.
                new SqlDataAdapter(cmd).Fill(ds, "ds");
                cmd.Parameters.Clear();
                return ds;
            }
        }
    }
}

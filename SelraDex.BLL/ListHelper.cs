/*
 * Shared helpers for the service classes. Where and And join caller text into optional WHERE
 * fragments. Page runs a count-plus-page batch through DbHelperSQL. Tree flattens a
 * self-referencing table into parent-then-children order. Int reads nullable integer columns,
 * giving 0 for DBNull.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using SelraDex.DBUtility;

namespace SelraDex.BLL
{
    /// <summary>
    /// 各表服务共用的取数方法；页面传来的 where/order 是页面自己的 SQL 片段，原样拼入
    /// </summary>
    internal static class ListHelper
    {
        /// <summary>
        /// " where 条件"，条件为空时为空串
        /// </summary>
        public static string Where(string strWhere)
        {
            // Blank or whitespace-only input yields an empty string, so callers can append the
            // result straight after a table name.
            return string.IsNullOrWhiteSpace(strWhere) ? "" : " where " + strWhere;
        }

        /// <summary>
        /// 以 and 连起非空的条件
        /// </summary>
        public static string And(params string[] conditions)
        {
            // Blank entries are dropped before joining, so And("a", "", "b") gives "a and b" and
            // And("", "") gives "".
            return string.Join(" and ", Array.FindAll(conditions, c => !string.IsNullOrWhiteSpace(c)));
        }

        /// <summary>
        /// 第 pageIndex 页（每页 pageSize 条）与总条数；from 为表名或派生表 (select …) t
        /// </summary>
        public static DataSet Page(string from, string strWhere, string filedOrder, int pageSize, int pageIndex, out int recordCount, params SqlParameter[] cmdParms)
        {
            string where = Where(strWhere);
            // The batch returns two result sets: the total count, then the rows numbered by
            // filedOrder, which must not be empty because row_number needs an order. For example,
            // pageSize 10 and pageIndex 3 select row_id 21 to 30.
            DataSet ds = DbHelperSQL.Query("select count(1) from " + from + where
                + ";select * from (select row_number() over(order by " + filedOrder + ") as row_id,* from " + from + where + ") p"
                + " where row_id between " + ((pageIndex - 1) * pageSize + 1) + " and " + pageIndex * pageSize + " order by row_id", cmdParms);
            // The count table is read and then removed, so the returned DataSet holds only the
            // page rows at Tables[0].
            recordCount = Convert.ToInt32(ds.Tables[0].Rows[0][0]);
            ds.Tables.RemoveAt(0);
            return ds;
        }

        /// <summary>
        /// 按上下级排好的树：parentId 之下的行，每行后紧跟其下级
        /// </summary>
        public static DataTable Tree(DataTable all, string idColumn, string parentColumn, int parentId)
        {
            // Clone copies the schema without rows, so ImportRow below can add rows of the same
            // shape.
            DataTable dt = all.Clone();
            AddChildren(all, dt, idColumn, parentColumn, parentId);
            return dt;
        }

        private static void AddChildren(DataTable all, DataTable dt, string idColumn, string parentColumn, int parentId)
        {
            // Depth-first: each matching row is imported and followed at once by its own
            // descendants before the next sibling. Siblings keep the order of all. Parent ids must
            // not form a cycle, since the recursion has no depth limit.
            foreach (DataRow row in all.Rows)
            {
                if (Int(row[parentColumn]) == parentId)
                {
                    dt.ImportRow(row);
                    AddChildren(all, dt, idColumn, parentColumn, Int(row[idColumn]));
                }
            }
        }

        public static int Int(object value)
        {
            // DBNull maps to 0, so a row with a null parent is treated as a child of 0, the top
            // level.
            return value == DBNull.Value ? 0 : Convert.ToInt32(value);
        }
    }
}

/*
 * Builds SQL text for bundle discount masters (bundle_discount_m) and their detail lines
 * (bundle_discount_d), keyed by midx, and runs it through GVar.Db. Text values are escaped with
 * EscapeSql and single-quoted. Numbers and keys are formatted in unquoted, exactly as they arrive.
 * Most methods store their statement in the shared static sql field before executing it, so that
 * field holds the last statement built.
 */
using System;
using System.Data;
using System.Linq;

namespace J3Main
{
    public class BundleDisCountUtill
    {

        public enum Type
        {
            Master = 0x00,
            Detail,
        }
        public static string sql = "";

        /// <summary>
        /// Null becomes an empty string. Backslashes and quotes are doubled, so O'K\ becomes
        /// O''K\\.
        /// </summary>
        private static string EscapeSql(object value)
        {
            if (value == null)
            {
                return "";
            }
            return value.ToString().Replace("\\", "\\\\").Replace("'", "''");
        }

        public static int InsertMaster(DataTable table)
        {
            sql = "";
            // midx is not listed, and discount_qty is always written as 0 whatever the row holds.
            // Both dates are formatted as yyyy-MM-dd.
            sql = "INSERT INTO bundle_discount_m (name, qty, discount_qty, price, start_date, end_date) VALUES (";
            sql += string.Format("'{0}', ", EscapeSql(table.Rows[0]["name"].ToString()));
            sql += string.Format("{0}, ", table.Rows[0]["qty"].ToString());
            sql += string.Format("{0}, ", "0");
            sql += string.Format("{0}, ", table.Rows[0]["price"].ToString());
            sql += string.Format("'{0}', ", GMod.ConvertToDateTimeString(table.Rows[0]["start_date"].ToString(), "yyyy-MM-dd"));
            sql += string.Format("'{0}'", GMod.ConvertToDateTimeString(table.Rows[0]["end_date"].ToString(), "yyyy-MM-dd"));
            sql += ")";

            return GVar.Db.ExecuteNonQuery(sql);
        }

        public static int InsertMaster(string column, string value)
        {
            sql = "";
            // The column name is wrapped in backticks, and the value is always quoted as text.
            sql = string.Format("INSERT INTO bundle_discount_m (`{0}`) VALUES ('{1}')", column, EscapeSql(value));

            return GVar.Db.ExecuteNonQuery(sql);
        }

        public static int UpdateMaster(DataTable table)
        {
            sql = "";
            // qty and discount_qty are parsed as int and price as double before formatting. A
            // blank or non-numeric cell throws before any SQL runs. The row is matched by midx.
            sql = string.Format("UPDATE bundle_discount_m AS b SET b.name = '{0}', b.qty = {1}, b.discount_qty = {2}, b.price = {3}, b.start_date = '{4}', b.end_date = '{5}' WHERE b.midx = {6}", EscapeSql(table.Rows[0]["name"].ToString()), int.Parse(table.Rows[0]["qty"].ToString()), int.Parse(table.Rows[0]["discount_qty"].ToString()), double.Parse(table.Rows[0]["price"].ToString()), GMod.ConvertToDateTimeString(table.Rows[0]["start_date"].ToString(), "yyyy-MM-dd"), GMod.ConvertToDateTimeString(table.Rows[0]["end_date"].ToString(), "yyyy-MM-dd"), table.Rows[0]["midx"].ToString());

            return GVar.Db.ExecuteNonQuery(sql);
        }

        public static int InsertDetail(DataRow row)
        {
            sql = "";
            // Only pname is quoted and escaped; midx, seq, pcode and price go in as raw values.
            sql = string.Format("INSERT INTO `bundle_discount_d` (`midx`, `seq`, `pcode`, `pname`, `price`) VALUES ({0}, {1}, {2}, '{3}', {4})", row["midx"], row["seq"], row["pcode"], EscapeSql(row["pname"]), row["price"]);

            return GVar.Db.ExecuteNonQuery(sql);
        }

        public static void Update(string table, string column, string midx, string value)
        {
            // These three columns are written unquoted; every other column is quoted and escaped.
            // For example, ("bundle_discount_m", "name", "5", "A") gives update bundle_discount_m
            // as a set a.name = 'A' where a.midx = 5.
            if (column.Equals("qty") || column.Equals("price") || column.Equals("discount_qty"))
            {
                sql = string.Format("update {0} as a set a.{1} = {2} where a.midx = {3}", table, column, value, midx);
            }
            else
            {
                sql = string.Format("update {0} as a set a.{1} = '{2}' where a.midx = {3}", table, column, EscapeSql(value), midx);
            }
            GVar.Db.ExecuteNonQuery(sql);
        }

        public static void Delete(DataRow row, string type)
        {
            // A local sql is used here, so the static field keeps its previous statement.
            string sql = "";

            switch (type)
            {
                case "M":
                    // Detail rows are removed before their master, so no detail line is left for
                    // that midx. "D" removes one line by midx and seq, and any other type does
                    // nothing.
                    sql = string.Format("delete from bundle_discount_d where midx = {0}", row["midx"].ToString());
                    GVar.Db.ExecuteNonQuery(sql);
                    sql = string.Format("delete from bundle_discount_m where midx = {0}", row["midx"].ToString());
                    GVar.Db.ExecuteNonQuery(sql);
                    return;
                case "D":
                    sql = string.Format("delete from bundle_discount_d where midx = {0} and seq = {1}", row["midx"].ToString(), row["seq"].ToString());
                    GVar.Db.ExecuteNonQuery(sql);
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Builds only the condition passed to GetRowCount and returns its count. midx is compared
        /// unquoted and other columns as quoted text, so ("name", "X") gives name = 'X'.
        /// </summary>
        public static int CheckOverlapData(string table, string column, string value)
        {
            if (column.Equals("midx"))
            {
                sql = string.Format("{0} = {1}", column, value);
            }
            else
            {
                sql = string.Format("{0} = '{1}'", column, EscapeSql(value));
            }

            return GVar.Db.GetRowCount(table, sql, false);
        }
    }
}

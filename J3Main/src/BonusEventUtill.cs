/*
 * Static helpers that build SQL text for bonus_event_m (master) and bonus_event_d (detail) and run
 * it through GVar.Db. String values go through EscapeValue and are wrapped in quotes; numbers and
 * dates are formatted directly into the statement. Most methods store the statement in the public
 * static sql field before executing it, so that field holds the last statement they built; Delete
 * uses a local variable instead.
 */
using System;
using System.Data;
using System.Linq;

namespace J3Main
{
    public class BonusEventUtill
    {
        public enum Type
        {
            Master,
            Detail
        }

        public static string sql = "";

        /// <summary>
        /// SQL 문자열 값 이스케이프
        /// </summary>
        private static string EscapeValue(string value)
        {
            // Doubles each backslash first and then each single quote; for example, it's becomes
            // it''s.
            return value == null ? string.Empty : value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// 묶음할인 마스터 테이블 입력
        /// </summary>
        public static int InsertMaster(DataTable table)
        {
            sql = "";

            // midx is left out, so the database assigns it.
            sql = "INSERT INTO bonus_event_m (name, qty, start_date, end_date) VALUES (";
            sql += string.Format("'{0}', ", EscapeValue(table.Rows[0]["name"].ToString()));
            // Convert.ToInt32 throws on a DBNull qty; AssignData fills qty before any save.
            sql += string.Format("{0}, ", Convert.ToInt32(table.Rows[0]["qty"]));
            // Both dates are formatted as yyyy-MM-dd text and quoted.
            sql += string.Format("'{0}', ", GMod.ConvertToDateTimeString(table.Rows[0]["start_date"].ToString(),"yyyy-MM-dd")); 
            sql += string.Format("'{0}'", GMod.ConvertToDateTimeString(table.Rows[0]["end_date"].ToString(), "yyyy-MM-dd"));
            sql += ")";

            return GVar.Db.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// 묶음할인 마스터 테이블 입력
        /// </summary>
        public static int InsertMaster(string column, string value)
        {
            sql = "";

            // Inserts a row that sets only one column; the column name goes inside backquotes as
            // given, and only the value is escaped.
            sql = string.Format("INSERT INTO bonus_event_m (`{0}`) VALUES ('{1}')", column, EscapeValue(value));

            return GVar.Db.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// 묶음할인 마스터 테이블 갱신
        /// </summary>
        public static int UpdateMaster(DataTable table)
        {
            sql = "";

            // Overwrites all four fields of the master whose midx is in the row; AssignData put
            // that midx there from the window's midx.
            sql = string.Format("UPDATE bonus_event_m AS b SET b.name = '{0}', b.qty = {1}, b.start_date = '{2}', b.end_date = '{3}' WHERE b.midx = {4}",
                        EscapeValue(table.Rows[0]["name"].ToString()),
                        int.Parse(table.Rows[0]["qty"].ToString()),
                        GMod.ConvertToDateTimeString(table.Rows[0]["start_date"].ToString(), "yyyy-MM-dd"),
                        GMod.ConvertToDateTimeString(table.Rows[0]["end_date"].ToString(), "yyyy-MM-dd"),
                        table.Rows[0]["midx"].ToString()
                        );


            return GVar.Db.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// 행사상품 테이블 입력
        /// </summary>
        public static int InsertDetail(DataRow row, int _iType)
        {
            sql = "";

            // The management grid passes 0 as the type; seq comes from the blank row that
            // InsertEmptyRowDetail numbered.
            sql = string.Format("INSERT INTO `bonus_event_d` (`midx`, `type`, `seq`, `pcode`) VALUES ({0}, {1}, {2}, '{3}')",
                row["midx"],
                _iType,
                row["seq"],
                EscapeValue(row["pcode"].ToString())
            );

            return GVar.Db.ExecuteNonQuery(sql);
        }

        public static void Update(string table, string column, string midx, string value)
        {
            // qty is parsed and written unquoted; other columns are escaped and quoted. midx is
            // always parsed, so non-numeric text throws a FormatException before anything runs.
            if (column.Equals("qty"))
            {
                sql = string.Format("update {0} as a set a.{1} = {2} where a.midx = {3}", table, column, int.Parse(value), int.Parse(midx));
            }
            else
            {
                sql = string.Format("update {0} as a set a.{1} = '{2}' where a.midx = {3}", table, column, EscapeValue(value), int.Parse(midx));
            }

            GVar.Db.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// 행사상품 테이블 삭제
        /// </summary>
        public static void Delete(DataRow row, string type)
        {
            string _sql = "";

            switch (type)
            {
                // Details are deleted before their master, so no bonus_event_d row is left with
                // that midx. Type codes other than "M" and "D" do nothing.
                case "M":
                    _sql = string.Format("delete from bonus_event_d where midx = {0}",row["midx"].ToString());
                    GVar.Db.ExecuteNonQuery(_sql);
                    _sql = string.Format("delete from bonus_event_m where midx = {0}", row["midx"].ToString());
                    GVar.Db.ExecuteNonQuery(_sql);
                    break;
                case "D":
                    _sql = string.Format("delete from bonus_event_d where midx = {0} and type = {1} and seq = {2}", row["midx"].ToString(), row["type"].ToString(), row["seq"].ToString());
                    GVar.Db.ExecuteNonQuery(_sql);
                    break;
            }
        }

        public static int CheckOverlapData(string table, string column, string value)
        {
            // midx is compared as an integer and other columns as quoted text; the return value is
            // the number of matching rows, so any value above 0 means the value already exists.
            if (column.Equals("midx"))
            {
                sql = string.Format("{0} = {1}", column, int.Parse(value));
            }
            else
            {
                sql = string.Format("{0} = '{1}'", column, EscapeValue(value));
            }
            return GVar.Db.GetRowCount(table, sql);
        }
    }
}

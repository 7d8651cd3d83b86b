/*
 * Provides helpers for the login path. LoadLoginUserInfo reads one employee joined to its office
 * and optional storehouse, then fills a new GVar.LoginUser, using ConvertToInt to turn nullable
 * columns into 0. ConvertToDateTimeString reformats any date text that DateTime can parse into one
 * fixed layout and returns an empty string otherwise.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Windows;
using System.Windows.Threading;

using MjLib.DB;
using MjLib;

namespace J3Main
{
    #region GMod Class - Extras Function

    internal static class GMod
    {
        /// <summary>
        /// 로그인 후 로그인 사용자 정보 로딩
        /// </summary>
        /// <param name="_userCode">사용자코드</param>
        /// <returns></returns>
        public static bool LoadLoginUserInfo(int _userCode)
        {
            #region SQL
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT e.name, e.login_id, e.ocode, e.scode, e.auth_group_code");
            sql.Append(", o.comp_name, s.name AS sname");

            sql.Append(" FROM employees e");
            // The inner join drops an employee whose office code has no matching row, which makes
            // the method return false. The left join keeps an employee with no storehouse, leaving
            // sname and scode as DBNull.
            sql.Append(" INNER JOIN offices o ON e.ocode = o.code");
            sql.Append(" LEFT JOIN storehouses s ON e.scode = s.code");

            // The code is an int, so it is formatted straight into the SQL text.
            sql.AppendFormat(" WHERE e.code = {0}", _userCode);
            #endregion

            DataTable dt = GVar.Db.GetDataTable(sql.ToString(), true, false);
            if (dt == null || dt.Rows.Count == 0)
                return false;

            // GVar.LoginUser is replaced only after a row has been found; on failure the previous
            // value is left untouched.
            GVar.LoginUser = new DbObject.LoginUserInfo();
            GVar.LoginUser.UserCode = _userCode;
            GVar.LoginUser.UserName = dt.Rows[0]["name"].ToString();
            GVar.LoginUser.UserID = dt.Rows[0]["login_id"].ToString();

            // The cast requires ocode to come back as a 32-bit integer.
            GVar.LoginUser.OfficeCode = (int)dt.Rows[0]["ocode"];
            GVar.LoginUser.OfficeName = dt.Rows[0]["comp_name"].ToString();

            // A NULL storehouse or auth group reads as 0. Group 1 is the admin, 2 the office admin.
            GVar.LoginUser.StoreHouseCode = ConvertToInt(dt.Rows[0]["scode"].ToString());
            // A DBNull storehouse name becomes an empty string through ToString.
            GVar.LoginUser.StoreHouseName = dt.Rows[0]["sname"].ToString();
            int authGroupCode = ConvertToInt(dt.Rows[0]["auth_group_code"].ToString());
            GVar.LoginUser.IsAdmin = authGroupCode == 1;
            GVar.LoginUser.IsOfficeAdmin = authGroupCode == 2;
            GVar.LoginUser.IsAdminOrOfficeAdmin = GVar.LoginUser.IsAdmin || GVar.LoginUser.IsOfficeAdmin;

            dt.Dispose();

            return true;
        }


        /// <summary>
        /// [기타 함수 - 자료형변환] String을 Int로 변환하여 반환(값이 없을 경우 0을 반환)
        /// </summary>
        /// <param name="_value">입력값</param>
        /// <returns>변환값</returns>
        public static int ConvertToInt(string _value)
        {
            int result = 0;

            // Null or empty text gives 0, and DBNull converted with ToString arrives here as empty
            // text.
            if (_value == null || _value == string.Empty)
                result = 0;
            else if (!int.TryParse(_value, out result))
            {
                // When parsing fails, TryParse has already set result to 0, so only the exact text
                // True changes it, to 1. For example, "12" gives 12, "True" gives 1 and "abc"
                // gives 0.
                if(_value == "True")
                    result = 1;
                else if(_value == "False")
                    result = 0;
            }
            return result;
        }

        public static string ConvertToDateTimeString(this string _value)
        {
            DateTime dttm;

            string result = string.Empty;

            if (_value == null || _value.Length == 0)
                return string.Empty;

            // Parsing uses the current culture. Success gives a four-digit year, two-digit month
            // and day, and a 24-hour clock with seconds; any unparsable text returns an empty
            // string.
            if (DateTime.TryParse(_value, out dttm))
            {
                result = dttm.ToString("yyyy-MM-dd HH:mm:ss");
            }
            else
                result = string.Empty;
            
            return result;
        }
    }
    #endregion
}

/*
 * Records at most one stock_shortage_history row per day for each pcode, ocode and scode
 * combination, and skips the work entirely for demo license users.
 */
using System;
using System.Text;
using MjLib;
using MjLib.DB;

namespace J3Main.DbObject
{
    internal class StockShorutageTable
    {
        public static void InsertLog(Database _db, int _iPcode, int _iOcode, int _iScode)
        {
            if(GVar.License.IsDemoUser)
                return;

            string              stm             = string.Empty;
            string              strDate         = System.DateTime.Today.ToString("yyyy-MM-dd");

            stm = "";
            stm = "SELECT COUNT(*) AS cnt FROM stock_shortage_history AS a";
            stm += " WHERE";
            stm +=   " a.dealdate = '" + strDate + "'";

            stm +=   " AND a.ocode = " + _iOcode.ToString();
            stm +=   " AND a.scode = " + _iScode.ToString();
            stm +=   " AND a.pcode = " + _iPcode.ToString();

            // The insert runs only when today's count is zero, so repeated shortages of the same
            // combination on one day leave a single row; dealdate holds today's local date, and
            // data_created holds the database time.
            if(int.Parse(_db.ExecuteScalar(stm, true)) == 0)
            {
                StringBuilder       strQry              = new StringBuilder();
                strQry                                  = new StringBuilder();

                stm = string.Format ("INSERT INTO {0} (dealdate, ocode, scode, pcode, data_created) VALUES (", "stock_shortage_history");

                _db.InsertAppendA (strQry, strDate);
                _db.InsertAppendN (strQry, _iOcode);
                _db.InsertAppendN (strQry, _iScode);
                _db.InsertAppendN (strQry, _iPcode);

                _db.InsertAppendN (strQry, "NOW()");
                strQry.Append (")");

                stm += strQry.ToString();

                _db.ExecuteNonQuerySilent (stm);
            }
        }
    }
}

/*
 * Writes rows to stock_check_udi using SQL built as text. DBInsert adds a row with qty, udi_midx
 * and the current database time. Only when that insert affects a row does it call
 * UdiStockTable.DBUpdateJego with the same index and the negated quantity. DBUpdate rewrites qty
 * on the row matching midx, and DBDelete removes a row by midx. Each method returns false when no
 * row is affected.
 */
using System.Linq;
using System.Text;
using MjLib.DB;
using MjWpfControls;
using System.Windows;

namespace J3Main.DbObject
{
    internal class UdiStockCheckTable
    {
        private static string TABLE_NAME = "stock_check_udi";
        
        public static bool DBInsert(Database _db, double _qty, int _udi_midx)
        {
            System.Text.StringBuilder VValue = new System.Text.StringBuilder();
            string DmlStat = string.Empty;

            DmlStat = string.Format("INSERT INTO {0} (qty, udi_midx, data_created"
                , TABLE_NAME);
            DmlStat += " ) VALUES (";
            // The values are appended in the same order as the column list: qty, udi_midx, then
            // data_created.
            _db.InsertAppendA(VValue, _qty);
            _db.InsertAppendA(VValue, _udi_midx);
            _db.InsertAppendN(VValue, "NOW()");
            VValue.Append(")");
            DmlStat += VValue.ToString();
            if (_db.ExecuteNonQuery(DmlStat) <= 0)
                return false;
            // The result is ignored, so true is returned even if this update fails. For example,
            // qty 3 is passed as -3.
            UdiStockTable.DBUpdateJego(_db, _udi_midx.ToString(), _qty * (-1));
            return true;
        }
        public static bool DBUpdate(Database _db, double _qty, int _udi_midx)
        {
            System.Text.StringBuilder SetColumns = new System.Text.StringBuilder();
            string DmlStat = string.Empty;

            DmlStat = string.Format("UPDATE {0} SET ", TABLE_NAME);
            _db.UpdateAppendA(SetColumns, "qty", _qty);
            // The given index is matched against the midx column, not udi_midx.
            SetColumns.AppendFormat(@" WHERE midx = {0}", _udi_midx);
            DmlStat += SetColumns.ToString();

            if (_db.ExecuteNonQuery(DmlStat) <= 0)
                return false;

            return true;
        }
        public static bool DBDelete(Database _db, int _midx)
        {
            string DmlStat = string.Empty;

            DmlStat = @"DELETE FROM " + TABLE_NAME;
            DmlStat += " WHERE";
            DmlStat += string.Format(" midx = {0}", _midx);
            // Deleting a midx that has no row affects zero rows and returns false.
            if (_db.ExecuteNonQuerySilent(DmlStat) <= 0)
                return false;

            return true;
        }
    }
}

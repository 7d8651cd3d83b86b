using MjLib.DB;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace J3Main.DbObject
{
    /// <summary>
    /// callhistory: calls of the Centrex/DCS caller-ID (schema: MainWindow.xaml.cs DbUpdate_DCS). One row a
    /// call, keyed by the exchange's unique id (uniqid); calltype 0 received / 1 dialled, callnumber the
    /// other party, mynumber this line, callstrdate / callenddate when the call was connected / ended.
    /// CIDManager inserts the row when the phone rings and updates it when the channel connects or ends.
    /// </summary>
    internal class CallHistoryTable : TableBase
    {
        public const string TABLE_NAME = "callhistory";
        public const string CODE_FIELD = "uniqid";

        public CallHistoryTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD, false)
        {
        }

        /// <summary>Inserts the call; data_created (NOT NULL, no default) is stamped now when empty.</summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (_dtRow.Table.Columns.Contains("data_created") && _dtRow["data_created"] == DBNull.Value)
                _dtRow["data_created"] = DateTime.Now;
            return base.InsertRow(_dtRow, _isCheckedValidity);
        }

        /// <summary>
        /// Marks the call connected or ended: the row's "strend" (a column CIDManager adds) true sets
        /// callstrdate, false sets callenddate, to now; mynumber is written when the row carries one;
        /// data_updater as given. Keyed by uniqid.
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_dtRow.Table.Columns.Contains("strend"))
                return base.UpdateRow(_dtRow, _isCheckedValidity);

            List<string> sets = new List<string>();
            List<DbParameter> parms = new List<DbParameter>();
            sets.Add(Convert.ToBoolean(_dtRow["strend"]) ? "callstrdate = NOW()" : "callenddate = NOW()");
            if (_dtRow["mynumber"] != DBNull.Value)
            {
                sets.Add("mynumber = @mynumber");
                parms.Add(m_db.CreateDbParameter("@mynumber", _dtRow["mynumber"]));
            }
            if (_dtRow.Table.Columns.Contains("data_updater") && _dtRow["data_updater"] != DBNull.Value)
            {
                sets.Add("data_updater = @updater");
                parms.Add(m_db.CreateDbParameter("@updater", _dtRow["data_updater"]));
            }
            parms.Add(m_db.CreateDbParameter("@uniqid", _dtRow[CODE_FIELD]));
            return m_db.ExecuteNonQuery(string.Format("UPDATE {0} SET {1} WHERE uniqid = @uniqid", TABLE_NAME, string.Join(", ", sets)), parms.ToArray()) > 0;
        }
    }
}

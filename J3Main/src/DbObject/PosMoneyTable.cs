using MjLib.DB;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace J3Main.DbObject
{
    /// <summary>
    /// posmoney: cash amounts of a POS shift. itype 0 is the opening float; pos_close_key is the
    /// shift (workshift.code), regucode the cashier, ocode the office. The POS windows find the
    /// row of a shift by (itype, pos_close_key, regucode, ocode), so that is what an update keys on.
    /// </summary>
    internal class PosMoneyTable : TableBase
    {
        public const string TABLE_NAME = "posmoney";
        static readonly string[] ROW_KEYS = { "itype", "pos_close_key", "regucode", "ocode" };

        public PosMoneyTable(Database _db) : base(_db, TABLE_NAME, "itype", false, "pos_close_key", false, "regucode", false)
        {
        }

        /// <summary>
        /// Inserts the row; an empty data_created is stamped now (the receipt takes the shift's
        /// start from the opening float's data_created).
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (_dtRow.Table.Columns.Contains("data_created") && _dtRow["data_created"] == DBNull.Value)
                _dtRow["data_created"] = DateTime.Now;
            return base.InsertRow(_dtRow, _isCheckedValidity);
        }

        /// <summary>
        /// Updates amount and updater of the shift's row, found by itype, pos_close_key, regucode
        /// and ocode as the caller selected it.
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow)) return false;

            List<string> sets = new List<string>();
            List<DbParameter> parms = new List<DbParameter>();
            foreach (string field in new[] { "amount", "data_updater" })
            {
                if (!_dtRow.Table.Columns.Contains(field)) continue;
                sets.Add(string.Format("`{0}` = @p{1}", field, parms.Count));
                parms.Add(m_db.CreateDbParameter("@p" + parms.Count, _dtRow[field]));
            }
            List<string> keys = new List<string>();
            foreach (string field in ROW_KEYS)
            {
                if (!_dtRow.Table.Columns.Contains(field)) return false;
                keys.Add(string.Format("`{0}` = @p{1}", field, parms.Count));
                parms.Add(m_db.CreateDbParameter("@p" + parms.Count, _dtRow[field]));
            }
            if (sets.Count == 0) return false;

            string sql = string.Format("UPDATE {0} SET {1} WHERE {2}", TableName, string.Join(", ", sets), string.Join(" AND ", keys));
            return m_db.ExecuteNonQuery(sql, parms.ToArray()) >= 0;
        }
    }
}

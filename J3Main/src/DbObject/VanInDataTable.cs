using MjLib.DB;
using System;
using System.Data;

namespace J3Main.DbObject
{
    /// <summary>
    /// vanindata: card-terminal (VAN) approvals of the POS (agreeno, price, vat, allot), keyed by code (numbered by the
    /// database). OffLineSync uploads the rows the offline POS kept locally with InsertRow.
    /// </summary>
    internal class VanInDataTable : TableBase
    {
        public const string TABLE_NAME = "vanindata";
        public const string CODE_FIELD = "code";

        public VanInDataTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
        }

        /// <summary>
        /// Inserts a copy of the row without its code, so the server numbers it: a row uploaded from
        /// the offline POS carries the local database's code, which can already be taken on the server.
        /// A new row (no code yet, the card window's request) takes the code the server gave, so that
        /// the window's update and delete of it find it.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            DataTable copy = _dtRow.Table.Clone();
            copy.Columns[CODE_FIELD].AllowDBNull = true;
            copy.Columns[CODE_FIELD].AutoIncrement = false;
            DataRow row = copy.NewRow();
            row.ItemArray = _dtRow.ItemArray;
            row[CODE_FIELD] = DBNull.Value;
            copy.Rows.Add(row);
            if (!base.InsertRow(row, _isCheckedValidity))
                return false;
            if (_dtRow[CODE_FIELD] == DBNull.Value)
                _dtRow[CODE_FIELD] = row[CODE_FIELD];
            return true;
        }
    }
}

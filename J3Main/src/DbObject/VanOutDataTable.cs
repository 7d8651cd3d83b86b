using MjLib.DB;
using System;
using System.Data;

namespace J3Main.DbObject
{
    /// <summary>
    /// vanoutdata: card-terminal (VAN) card data of a POS sale (agreeno, memno, memcom, dealidx), keyed by code (numbered by the
    /// database). OffLineSync uploads the rows the offline POS kept locally with InsertRow.
    /// </summary>
    internal class VanOutDataTable : TableBase
    {
        public const string TABLE_NAME = "vanoutdata";
        public const string CODE_FIELD = "code";

        public VanOutDataTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
        }

        /// <summary>
        /// Inserts a copy of the row without its code, so the server numbers it: a row uploaded from
        /// the offline POS carries the local database's code, which can already be taken on the server.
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
            return base.InsertRow(row, _isCheckedValidity);
        }
    }
}

using MjLib;
using MjLib.DB;
using System;
using System.Data;

namespace J3Main.DbObject
{
    /// <summary>
    /// workshift: one row per POS shift (근무교대). code is numbered by the database; shifttime is
    /// when the shift started, regucode the cashier (employees.code), ocode the office.
    /// The POS windows read the latest shift as MAX(code) and "select * from workshift where code = -1"
    /// gives them the empty row to fill.
    /// </summary>
    internal class WorkShitfTable : TableBase
    {
        public const string TABLE_NAME = "workshift";
        public const string CODE_FIELD = "code";

        public WorkShitfTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
        }

        /// <summary>
        /// Inserts the row; when the row carries data_created and it is empty, it is stamped now
        /// (the creation time the shift windows show). The new code is written back to the row.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (_dtRow.Table.Columns.Contains("data_created") && _dtRow["data_created"] == DBNull.Value)
                _dtRow["data_created"] = DateTime.Now;
            return base.InsertRow(_dtRow, _isCheckedValidity);
        }

        /// <summary>
        /// The insert of the B work-shift window (PosBWorkShiftSaveWindow): the caller has set the
        /// creator/updater; the row is inserted as InsertRow does and gets its new code back.
        /// </summary>
        public bool InsertRowPlanB(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            return InsertRow(_dtRow, _isCheckedValidity);
        }

        /// <summary>
        /// A shift needs its start time (shifttime) on top of the common key check.
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow)) return false;
            if (_dtRow.Table.Columns.Contains("shifttime") && !IsValidCaseRequired("shifttime", "shifttime", _dtRow)) return false;
            return true;
        }
    }
}

/*
 * Holds master records that each carry a ccode, a min_wt and a max_wt, with midx assigned by the
 * database on insert. InsertRow reads that key back with GetLastInsertID and stores it in the
 * DataRow. The detail table's InsertRow copies midx from this row when it is handed it as the
 * parent. DeleteEmptyMaster works alongside the detail deletes by removing a master only after its
 * last line is gone.
 */
using static J3Main.Modules.FillComboBoxUtil;
using MjLib;
using MjLib.DB;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;

namespace J3Main.DbObject
{
    class BramezaSaleInvoiceProdWtAddProdMstTable : TableBase
    {
        public const string TABLE_NAME = "brameza_sale_invoice_prod_wt_add_prod_m";
        public const string TABLE_DET_NAME = "brameza_sale_invoice_prod_wt_add_prod_d";
        /// <summary>
        /// Database-assigned key; it is also the link column in the detail table.
        /// </summary>
        public const string CODE_FIELD = "midx";

        public BramezaSaleInvoiceProdWtAddProdMstTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            DataRow dtRow = base.GetNewRow(_dtTable);

            return dtRow;
        }

        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow)) { return false; }

            if (!IsValidCaseRequired(string.Format("거래처"), "ccode", _dtRow)) return false;
            if (!IsValidCaseRequired(string.Format("최소무게"), "min_wt", _dtRow)) return false;
            if (!IsValidCaseRequired(string.Format("최대무게"), "max_wt", _dtRow)) return false;

            // The comparison is strict: min_wt 10 with max_wt 10 is rejected, while 10 with 10.5
            // passes. The error code, message and field are filled so the caller can tell that
            // max_wt failed.
            if (GMod.ConvertToDouble(_dtRow["min_wt"]) >= GMod.ConvertToDouble(_dtRow["max_wt"]))
            {
                LastInvalidErrCode = InvalidErrorType.OVER_RANGE;
                LastInvalidErrMessage = string.Format("최대무게는 최소무게보다 큰값이여야 합니다.");
                LastInvalidErrField = "max_wt";
                return false;
            }

            return true;
        }

        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow)) { return false; }


            _dtRow["data_creator"] = GVar.LoginUser.UserCode;
            _dtRow["data_updater"] = GVar.LoginUser.UserCode;

            {
                string query;
                StringBuilder sb = new StringBuilder();

                query = "INSERT INTO brameza_sale_invoice_prod_wt_add_prod_m (";
                query += "ccode, min_wt, max_wt";
                query += ", data_created, data_creator,data_updater";
                query += ") VALUES (";
                // The three data columns come first, then data_created, data_creator and
                // data_updater, matching the column list; midx is left for the database to assign.
                m_db.InsertAppendN(sb, _dtRow["ccode"]);
                m_db.InsertAppendN(sb, _dtRow["min_wt"]);
                m_db.InsertAppendN(sb, _dtRow["max_wt"]);
                m_db.InsertAppendN(sb, "NOW()");
                m_db.InsertAppendN(sb, _dtRow["data_creator"]);
                m_db.InsertAppendN(sb, _dtRow["data_updater"]);
                sb.Append(")");
                query += sb.ToString();

                if (m_db.ExecuteNonQuery(query) <= 0) { return false; }
            }

            // The new midx is read back here, before anything else runs on m_db, and stored so
            // detail rows inserted with this row as parent pick it up.
            int newKey = m_db.GetLastInsertID();
            _dtRow[this.KeyField] = newKey;

            DateTime dt = System.DateTime.Now;
            _dtRow["data_created"] = dt;
            _dtRow["data_updated"] = dt;

            _dtRow.AcceptChanges();

            return true;
        }

        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow)) { return false; }

            _dtRow["data_updater"] = GVar.LoginUser.UserCode;

            {
                string query;
                StringBuilder sb = new StringBuilder();

                query = string.Format("UPDATE {0} SET ", TABLE_NAME);
                m_db.UpdateAppendN(sb, _dtRow, "ccode");
                m_db.UpdateAppendN(sb, _dtRow, "min_wt");
                m_db.UpdateAppendN(sb, _dtRow, "max_wt");
                // data_updater was set on the row just above, so this SET list writes the current
                // login user alongside the three data columns.
                m_db.UpdateAppendN(sb, _dtRow, "data_updater");

                // Only midx identifies the row; zero affected rows returns false without touching
                // the DataRow.
                sb.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);
                query += sb.ToString();

                if (m_db.ExecuteNonQuery(query) <= 0) { return false; }
            }

            _dtRow["data_updated"] = DateTime.Now;
            _dtRow.AcceptChanges();

            return true;
        }

        public override bool IsValidDelete(string _code)
        {
            if (!base.IsValidDelete(_code)) { return false; }
            return true;
        }

        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidDelete(_code)) { return false; }

            // This call names only the master table and the midx; the detail table is not part of
            // the statement.
            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }

        public bool DeleteEmptyMaster(int _midx)
        {
            // The NOT EXISTS test makes the delete do nothing while any detail row still has this
            // midx; for example, midx 7 with two lines deletes nothing.
            string query = string.Format("DELETE a FROM {0} AS a WHERE a.midx = {1} AND NOT EXISTS (SELECT 1 FROM {2} AS b WHERE a.midx = b.midx)", TABLE_NAME, _midx, TABLE_DET_NAME);

            // Zero affected rows returns false both for a master that still has lines and for a
            // midx that does not exist, so false alone does not mean an error.
            if (m_db.ExecuteNonQuery(query) <= 0) { return false; }

            return true;
        }
    }
}

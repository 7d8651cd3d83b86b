/*
 * Stores the product lines (pcode, qty) that belong to one master record of
 * brameza_sale_invoice_prod_wt_add_prod_m, keyed by midx plus a per-master seq. InsertRow takes
 * the master DataRow as its parameter and copies that row's midx into the line when the line has
 * none. It then obtains the next seq from the base class, writes the row with hand-built SQL, and
 * stores the new seq and timestamps back in the DataRow. Update and delete address a line by both
 * midx and seq, so a line must carry its seq before those calls.
 */
using static J3Main.Modules.FillComboBoxUtil;
using MjLib.DB;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;

namespace J3Main.DbObject
{
    class BramezaSaleInvoiceProdWtAddProdDetTable : TableBase
    {
        public const string MST_TABLE_NAME = "brameza_sale_invoice_prod_wt_add_prod_m";
        public const string TABLE_NAME = "brameza_sale_invoice_prod_wt_add_prod_d";
        /// <summary>
        /// Link column shared with the master table; it is the first key given to the base
        /// constructor, and InsertRow fills it from the parent row when it is empty.
        /// </summary>
        const string MAST_CODE = "midx";
        /// <summary>
        /// Second key, numbered within one master; InsertRow assigns it, and UpdateRow and
        /// DeleteRow need it to pick out a single line.
        /// </summary>
        const string DET_SEQ = "seq";

        public BramezaSaleInvoiceProdWtAddProdDetTable(Database _db)
            : base(_db, "brameza_sale_invoice_prod_wt_add_prod_d", MAST_CODE, true, DET_SEQ, true)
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

            if (!IsValidCaseRequired("상품코드", "pcode", _dtRow)) return false;
            if (!IsValidCaseRequired("수량", "qty", _dtRow)) return false;
            // Bounds 1 and 999999999 are passed for qty after the required check, so a quantity of
            // 0 or a negative one is rejected.
            if (!IsValidCaseRange("수량", "qty", _dtRow, 1, 999999999)) return false;

            return true;


        }


        public override bool InsertRow(DataRow _dtRow, object _parm, bool _isCheckedValidity = false, bool _isCreatedTime = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow)) { return false; }

            // _parm is read as the master DataRow only when the line has no midx yet, such as a
            // new line under a master whose midx was just read back by the master table's
            // InsertRow.
            DataRow parentRow = _parm as DataRow;

            if (_dtRow[MAST_CODE] == DBNull.Value)
            {
                _dtRow[MAST_CODE] = parentRow[MAST_CODE];
            }

            bool createdMid = IsMidInsertedRow(_dtRow);

            // A seq of zero or less means none could be obtained; the method stops before any SQL
            // runs, though midx may already have been copied into the row.
            int newSeq = GetNewDtlSeq(_dtRow, "", "");
            if (newSeq <= 0) { return false; }

            // 마스터 레코드 시퀀스 설정
            if (createdMid)
            {
                // Runs only when IsMidInsertedRow reported true, and gets the new seq and the row
                // before the detail INSERT below is sent.
                InsertMidRow(newSeq, _dtRow, 1);
            }

            _dtRow["data_creator"] = GVar.LoginUser.UserCode;
            _dtRow["data_updater"] = GVar.LoginUser.UserCode;


            // 레코드 추가
            {
                string query = String.Empty;
                StringBuilder sb = new StringBuilder();

                query += "INSERT INTO brameza_sale_invoice_prod_wt_add_prod_d (";
                query += "midx, seq, pcode, qty";
                query += ", data_created, data_creator,data_updater";
                query += ") VALUES (";
                // Values follow the column list order exactly: midx, seq, pcode, qty,
                // data_created, data_creator, data_updater. Adding a column means adding it in
                // both places at the same position.
                m_db.InsertAppendN(sb, _dtRow[MAST_CODE]);
                m_db.InsertAppendN(sb, newSeq);
                m_db.InsertAppendN(sb, _dtRow["pcode"]);
                m_db.InsertAppendN(sb, _dtRow["qty"]);
                // NOW() is passed as the data_created value, so the stored time comes from the
                // database while the DataRow receives the client clock further down.
                m_db.InsertAppendN(sb, "NOW()");
                m_db.InsertAppendN(sb, _dtRow["data_creator"]);
                m_db.InsertAppendN(sb, _dtRow["data_updater"]);
                sb.Append(")");
                query += sb.ToString();

                if (m_db.ExecuteNonQuery(query) <= 0) { return false; }
            }

            // The seq is written back only after the INSERT succeeds, so a failed insert never
            // leaves a seq in the row.
            _dtRow[this.KeyField2] = newSeq;

            DateTime dt = System.DateTime.Now;

             _dtRow["data_created"] = dt;
            _dtRow["data_updated"] = dt;

            // AcceptChanges marks the row unchanged, so the same DataRow is not seen as a pending
            // addition again.
            _dtRow.AcceptChanges();

            return true;
        }

        public override bool UpdateRow(DataRow _dtRow, object _parm, bool _isCheckedValidity = false, DataInputPath _dataInputPath = DataInputPath.NONE)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow)) { return false; }

            _dtRow["data_updater"] = GVar.LoginUser.UserCode;

            {
                string query = String.Empty;
                StringBuilder sb = new StringBuilder();

                query += "UPDATE brameza_sale_invoice_prod_wt_add_prod_d SET ";
                // Only pcode and qty are in the SET list; the two keys in the WHERE clause pick
                // the line and are never changed here.
                m_db.UpdateAppendN(sb, _dtRow, "pcode");
                m_db.UpdateAppendN(sb, _dtRow, "qty");

                sb.AppendFormat(" WHERE {0}={1} AND {2}={3}", this.KeyField, _dtRow[this.KeyField], this.KeyField2, _dtRow[this.KeyField2]);
                query += sb.ToString();

                // An update that affects no row counts as failure, so a line deleted in the
                // meantime makes the method return false.
                if (m_db.ExecuteNonQuery(query) <= 0) { return false; }
            }

            _dtRow["data_updated"] = DateTime.Now;
            _dtRow.AcceptChanges();

            return true;
        }


        public override bool IsValidDelete(string _mastCode, string _detCode)
        {
            // Only the master code reaches the base check; _detCode is accepted to match the
            // override signature.
            if (!base.IsValidDelete(_mastCode)) { return false; }
            return true;
        }

        public override bool DeleteRow(string _mastCode, string _detSeq, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidDelete(_mastCode, _detSeq)) { return false; }

            // Deletes the one line that matches both keys. When zero rows are affected, this
            // method shows the failure message itself and returns false.
            if (m_db.ExecuteDeleteN(this.TableName, this.KeyField, _mastCode, this.KeyField2, _detSeq) <= 0)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }
    }
}

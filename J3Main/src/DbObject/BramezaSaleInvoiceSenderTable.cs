/*
 * Maintains sender address entries (a name, two phone fields, a zip code and two address lines)
 * with a code assigned by the database. New rows come from GetNewRow already stamped with the
 * login user, pass IsValidInput, and are written by InsertRow, which reads the generated code back
 * into the row. UpdateRow rewrites the six text fields and the updater by code.
 * GetFillComboBoxData offers the same table as a list keyed by code and shown by name.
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
    class BramezaSaleInvoiceSenderTable : TableBase
    {
        const string TABLE_NAME = "brameza_sale_invoice_sender";
        const string CODE_FIELD = "code";

        public BramezaSaleInvoiceSenderTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            DataRow dtRow = base.GetNewRow(_dtTable);

            // Creator and updater are set when the row is created, and InsertRow writes these
            // values as they stand rather than setting them again.
            dtRow["data_creator"] = GVar.LoginUser.UserCode;
            dtRow["data_updater"] = GVar.LoginUser.UserCode;

            return dtRow;
        }

        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow)) { return false; }

            // name is both required and capped at a length of 200. The other five fields are
            // optional but capped at 200 each, so an empty phone or address passes.
            if (!IsValidCaseRequired(J3Main.Properties.Resources.Str00078, "name", _dtRow)) return false;            
            if (!IsValidCaseMaxLength(string.Format("주소명"), "name", _dtRow, 200)) return false;
            if (!IsValidCaseMaxLength(string.Format("연락처"), "telNo", _dtRow, 200)) return false;
            if (!IsValidCaseMaxLength(string.Format("휴대폰"), "handNo", _dtRow, 200)) return false;
            if (!IsValidCaseMaxLength(string.Format("우편번호"), "zipCd", _dtRow, 200)) return false;
            if (!IsValidCaseMaxLength(string.Format("주소"), "addr1", _dtRow, 200)) return false;
            if (!IsValidCaseMaxLength(string.Format("주소 상세"), "addr2", _dtRow, 200)) return false;

            return true;
        }

        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow)) { return false; }

            StringBuilder sb = new StringBuilder();
             string query = "INSERT INTO brameza_sale_invoice_sender (";
            query += "name, telNo, handNo, zipCd, addr1, addr2, data_created, data_creator, data_updater";
            query += " ) VALUES (";
            // The six text fields go through InsertAppendA and the audit columns through
            // InsertAppendN, in column-list order; code is left out and assigned by the database.
            m_db.InsertAppendA(sb, _dtRow["name"]);
            m_db.InsertAppendA(sb, _dtRow["telNo"]);
            m_db.InsertAppendA(sb, _dtRow["handNo"]);
            m_db.InsertAppendA(sb, _dtRow["zipCd"]);
            m_db.InsertAppendA(sb, _dtRow["addr1"]);
            m_db.InsertAppendA(sb, _dtRow["addr2"]);
            m_db.InsertAppendN(sb, "NOW()");
            m_db.InsertAppendN(sb, _dtRow["data_creator"]);
            m_db.InsertAppendN(sb, _dtRow["data_updater"]);
            sb.Append(")");
            query += sb.ToString();

            if (m_db.ExecuteNonQuery(query) <= 0) { return false; }

            // The generated code is stored in the row right after the INSERT, so later updates and
            // deletes of this DataRow can address it by code.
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

            StringBuilder sb = new StringBuilder();
            string query = "UPDATE brameza_sale_invoice_sender SET ";
            m_db.UpdateAppendA(sb, _dtRow, "name");
            m_db.UpdateAppendA(sb, _dtRow, "telNo");
            m_db.UpdateAppendA(sb, _dtRow, "handNo");
            m_db.UpdateAppendA(sb, _dtRow, "zipCd");
            m_db.UpdateAppendA(sb, _dtRow, "addr1");
            m_db.UpdateAppendA(sb, _dtRow, "addr2");


            // data_updater is taken from the current login user at save time, not from the row, so
            // whoever saves is recorded even if the row still holds the creator.
            m_db.UpdateAppendN(sb, "data_updater", GVar.LoginUser.UserCode);

            // Only code identifies the row; zero affected rows makes the method return false.
            sb.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);
            query += sb.ToString();

            if (m_db.ExecuteNonQuery(query) <= 0) { return false; }

           return true;
        }

        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidDelete(_code)) { return false; }

            // When zero rows are affected, this method shows the delete-failed message itself and
            // returns false.
            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }

        public static FillComboBoxData GetFillComboBoxData()
        {
            // ValueField uses CODE_FIELD and DisplayField uses name, so a combo box filled from
            // this shows names and yields codes.
            FillComboBoxData fcData = new FillComboBoxData() { ValueField = CODE_FIELD, DisplayField = "name" };

            // Every row and column is selected with no filter or ORDER BY, so the list order is
            // whatever the database returns.
            string query = "SELECT *";
            query += " FROM brameza_sale_invoice_sender";
            fcData.FullSql = query;

            return fcData;
        }

       


    }
}

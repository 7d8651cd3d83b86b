/*
 * Reads and writes rows of the cj_invoice_key table, where the database generates the code key on
 * insert. InsertRow and UpdateRow first run IsValidInput, unless the caller passes true to say
 * validation already ran. They then build one SQL statement by appending DataRow values through
 * the m_db helpers. When GVar.ConfigDB.AddonMarsaYn is set, both statements also carry
 * invoice_type and comp_sn. GetFillComboBoxData returns a query for combo boxes, limited to the
 * logged-in user's office.
 */
using System;
using System.Linq;
using System.Text;
using MjLib;
using MjLib.DB;
using System.Windows;
using System.Data;
using static J3Main.Modules.FillComboBoxUtil;
using J3Main.Modules;

namespace J3Main.DbObject
{
    internal class CjDeliveryKeyTable : TableBase
    {
        const string TABLE_NAME = "cj_invoice_key";

        const string CODE_FIELD = "code";//순번
        
        /// <summary>
        /// code is passed to the base as the key field name. KeyField, which the insert write-back,
        /// the update and the delete all use, comes from the base.
        /// </summary>
        public CjDeliveryKeyTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD, true) { }
                #region 입력/수정/조회

        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false && IsValidInput(SaveMode.ADDNEW, _dtRow) == false) { return false; }
            
            //데이터 저장 쿼리
            if (InsertKey(_dtRow) == false) { return false; }

            return true;
        }

        /// <summary>
        /// Leaves code out of the column list so the database assigns it, then copies that value
        /// back into the row.
        /// </summary>
        private bool InsertKey(DataRow _dtRow)
        {
            string strQry;                      // 실행용 쿼리

            strQry = "INSERT INTO cj_invoice_key (ocode, custid, custname, invoicest, invoiceend";
            // The two optional columns here and the two optional values below depend on the same
            // flag, so the column and value counts stay equal. Changing one without the other
            // breaks the statement.
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                strQry += ", invoice_type, comp_sn";
            }
            strQry += ") VALUES (";

            StringBuilder strV = new StringBuilder();               // 입력 데이터 (Data값을 모아두기 위한 것)

            // Values follow the column order: ocode, custid, custname, invoicest, invoiceend.
            m_db.InsertAppendN(strV, _dtRow["ocode"]);
            m_db.InsertAppendA(strV, _dtRow["custid"]);
            m_db.InsertAppendA(strV, _dtRow["custname"]);
            m_db.InsertAppendN(strV, _dtRow["invoicest"]);
            m_db.InsertAppendN(strV, _dtRow["invoiceend"]);
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                m_db.InsertAppendN(strV, _dtRow["invoice_type"]);
                m_db.InsertAppendA(strV, _dtRow["comp_sn"]);
            }
            strV.Append(")");

            strQry += strV.ToString();

            // Zero affected rows counts as failure, and the row is left without a key.
            if (m_db.ExecuteNonQuery(strQry) <= 0) { return false; }

            // Read right after the insert on the same m_db and stored as this row's key.
            int nInsertCode = m_db.GetLastInsertID();

            _dtRow[KeyField] = nInsertCode;

            // AcceptChanges marks the row Unchanged, so writing the key back is not left as a
            // pending edit.
            _dtRow.AcceptChanges();

            return true;
        }


        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false && IsValidInput(SaveMode.EDIT, _dtRow) == false) { return false; }

            string strQry;                      // 실행용 쿼리
            StringBuilder strF = new StringBuilder();               // 입력 필드 (Field명을 모아두기 위한 것)
            strQry = "UPDATE cj_invoice_key SET ";

            m_db.UpdateAppendN(strF, _dtRow, "ocode");
            m_db.UpdateAppendA(strF, _dtRow, "custid");
            m_db.UpdateAppendA(strF, _dtRow, "custname");
            m_db.UpdateAppendN(strF, _dtRow, "invoicest");
            m_db.UpdateAppendN(strF, _dtRow, "invoiceend");
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                m_db.UpdateAppendN(strF, _dtRow, "invoice_type");
                m_db.UpdateAppendA(strF, _dtRow, "comp_sn");
            }

            // The key value is appended without quotes. A row with key 15 ends the statement with
            // "=15".
            strF.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);
            strQry += strF.ToString();

            // Zero affected rows, for example when no row has that key, returns false.
            if (m_db.ExecuteNonQuery(strQry) <= 0)  { return false; }

            return true;
        }


        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false && IsValidDelete(_code) == false) { return false; }
            
            // Shows the failure message itself, so callers only receive false.
            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }
        #endregion

        #region 검증

        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (base.IsValidInput(_saveMode, _dtRow) == false) { return false; }

            // Both fields are capped at 200 characters, checked only after the base rules pass.
            if (IsValidCaseMaxLength("cj택배고객id", "custid", _dtRow, 200) == false) { return false; }
            if (IsValidCaseMaxLength("cj택배계정id", "custname", _dtRow, 200) == false) { return false; }

            if (_saveMode == SaveMode.ADDNEW)
            {
                // A new row normally has no code, since the database assigns one. Only a code that
                // was filled in is checked for duplicates.
                if (_dtRow[KeyField] != DBNull.Value)
                {
                    if (IsValidCaseUniq(Properties.Resources.Str00270, KeyField, _dtRow, false, false, _saveMode, "", false, false) == false) { return false; }
                }
            }
            
            return true;
        }

        public override bool IsValidDelete(string _code)
        {
            // Adds no rules beyond the base check.
            if (base.IsValidDelete(_code) == false) { return false; }


            return true;
        }
        #endregion

        #region 조회

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }
        #endregion
        public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxData()
        {
            string strQry = string.Empty;
            FillComboBoxUtil.FillComboBoxData datFillData = new FillComboBoxUtil.FillComboBoxData();

            strQry = "";
            // Display text is the code in brackets followed by custname: code 3 with custname A
            // shows "[3] A".
            strQry = "SELECT a.code, CONCAT('[', a.code, '] ', a.custname) AS name";
            strQry += " FROM cj_invoice_key AS a";
            strQry += " WHERE";
            // The office code is read from the current login each time this runs, so the list
            // holds only that office's keys.
            strQry += " ocode = " + GVar.LoginUser.OfficeCode.ToString();
            strQry += " ORDER BY a.code";

            datFillData.FullSql = strQry;
            datFillData.ValueField = CODE_FIELD;
            datFillData.DisplayField = "name";

            return datFillData;
        }
    }
}

/*
 * Keeps rows of godo5_key, each holding name, partner_key and api_key values plus ccode, ocode and
 * sync_type under a generated code. InsertRow and UpdateRow validate the row first unless the
 * caller says it is already checked, then build SQL text from it. InsertKey writes the generated
 * code back into the row and accepts its changes. Static helpers build combo-box sources from
 * godo5_key and godo5_code, and look up the ccode stored for one key row.
 */
using System;
using System.Linq;
using System.Text;
using MjLib.DB;
using System.Data;
using J3Main.Modules;
using System.Windows;
using static J3Main.Modules.FillComboBoxUtil;

namespace J3Main.DbObject
{
    class Godo5KeyTable : TableBase
    {
        const string TABLE_NAME = "godo5_key";
        // 코드 필드명
        const string CODE_FIELD = "code";
        
        public Godo5KeyTable(Database _db) : 
            base(_db, TABLE_NAME, CODE_FIELD, true)
        {
        }

        #region public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)

        /// <summary>
        /// 등록
        /// </summary>
        /// <param name="_dtRow"></param>
        /// <param name="_isCheckedValidity"></param>
        /// <returns></returns>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // The row is inserted through InsertKey only after validation, so a row that fails a
            // check never reaches the database.
            if (!_isCheckedValidity)
                if (!IsValidInput(SaveMode.ADDNEW, _dtRow))
                    return false;
            
            // 고객 Key 등록
            if (!InsertKey(_dtRow))
                return false;
                        
            return true;
        }

        /// <summary>
        /// 고객 Key 등록
        /// </summary>
        /// <param name="_dtRow"></param>
        /// <returns></returns>
        private bool InsertKey(DataRow _dtRow)
        {
            string sQuery;
            StringBuilder sbField = new StringBuilder();

            // name, partner_key and api_key go through InsertAppendA and the other three through
            // InsertAppendN. The appended values must follow this column order.
            sQuery = "INSERT INTO godo5_key (name, partner_key, api_key, ccode, ocode, sync_type) VALUES (";

            m_db.InsertAppendA(sbField, _dtRow["name"]);
            m_db.InsertAppendA(sbField, _dtRow["partner_key"]);
            m_db.InsertAppendA(sbField, _dtRow["api_key"]);
            m_db.InsertAppendN(sbField, _dtRow["ccode"]);
            m_db.InsertAppendN(sbField, _dtRow["ocode"]);
            m_db.InsertAppendN(sbField, _dtRow["sync_type"]);

            sbField.Append(")");

            sQuery += sbField.ToString();

            if (m_db.ExecuteNonQuery(sQuery) <= 0)
                return false;

            // The database-generated code is stored in the key column, then AcceptChanges marks
            // the row Unchanged so it is no longer seen as a pending addition.
            int _iLastInserdID = m_db.GetLastInsertID();
            _dtRow[KeyField] = _iLastInserdID;
            _dtRow.AcceptChanges();
      
            return true;
        }

        

        #endregion

        #region public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)

        /// <summary>
        /// 수정
        /// </summary>
        /// <param name="_dtRow"></param>
        /// <param name="_isCheckedValidity"></param>
        /// <returns></returns>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if(!_isCheckedValidity)
                if(!IsValidInput(SaveMode.EDIT, _dtRow))
                    return false;
            // Query
            string sQuery;
            StringBuilder sbField = new StringBuilder();

            // Every column except code is rewritten from the row, and the record is found by its
            // code.
            sQuery = "UPDATE godo5_key SET ";

            m_db.UpdateAppendA(sbField, _dtRow, "name");
            m_db.UpdateAppendA(sbField, _dtRow, "partner_key");
            m_db.UpdateAppendA(sbField, _dtRow, "api_key");
            m_db.UpdateAppendN(sbField, _dtRow, "ccode");
            m_db.UpdateAppendN(sbField, _dtRow, "ocode");
            m_db.UpdateAppendN(sbField, _dtRow, "sync_type");

            // If the code matches no row, zero rows are affected and the method returns false.
            sbField.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);

            sQuery += sbField.ToString();
            // 쿼리 실행
            if (m_db.ExecuteNonQuery(sQuery) <= 0)
                return false;

            return true;
        }
        #endregion

        #region public override bool DeleteRow(string _code, bool _isCheckedValidity = false)

        /// <summary>
        /// 삭제
        /// </summary>
        /// <param name="_code"></param>
        /// <param name="_isCheckedValidity"></param>
        /// <returns></returns>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            // Runs IsValidDelete unless the caller has already checked, then ExecuteDeleteN
            // removes the row by code. A result of zero or less shows the delete-failure message.
            if (!_isCheckedValidity)
                if (!IsValidDelete(_code))
                    return false;

            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }
        #endregion

        #region public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)

        /// <summary>
        /// 저장 시 데이터 점검
        /// </summary>
        /// <returns></returns>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow))
                return false;
            // name may be up to 100 characters, and partner_key and api_key up to 200 each; the
            // first failing field ends the check.
            if (!IsValidCaseMaxLength("사이트명", "name", _dtRow, 100))
                return false;
            if (!IsValidCaseMaxLength("제휴사고유키", "partner_key", _dtRow, 200))
                return false;
            if (!IsValidCaseMaxLength("API승인키", "api_key", _dtRow, 200))
                return false;
            switch (_saveMode)
            {
                case SaveMode.ADDNEW:
                    // The uniqueness check on code runs only when the new row already carries a
                    // code. A row with DBNull in code skips it, and the code is assigned after the
                    // insert.
                    if (_dtRow[KeyField] != DBNull.Value)
                        if (!IsValidCaseUniq(Properties.Resources.Str00270, KeyField, _dtRow))
                            return false;
                    break;
                default:
                    break;

            }

            return true;
        }
        #endregion

        #region public override bool IsValidDelete(string _code)
        /// <summary>
        /// 삭제 시 데이터 점검
        /// </summary>
        /// <returns></returns>
        public override bool IsValidDelete(string _code)
        {
            // Only the base-class check applies.
            if (!base.IsValidDelete(_code))
                return false;

            return true;
        }
        #endregion

        #region public override DataRow GetNewRow(DataTable _dtTable)

        /// <summary>
        /// 새로운 Row를 리턴
        /// </summary>
        /// <returns></returns>
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            // Returns the base row unchanged.
            DataRow NewRow = base.GetNewRow(_dtTable);

            return NewRow;
        }
        #endregion

        public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxData()
        {
            string sQuery = string.Empty;
            FillComboBoxData vResult = new FillComboBoxData();

            sQuery = "";
            // The display text joins code and name, so code 3 with name Shop shows as "[3] Shop",
            // while code stays the bound value. Only keys of the logged-in user's office are
            // included.
            sQuery = "SELECT a.code, CONCAT('[', a.code, '] ', a.name) AS name";
            sQuery += " FROM godo5_key AS a";
            sQuery += " WHERE";
            sQuery += " ocode = " + GVar.LoginUser.OfficeCode.ToString();
            sQuery += " ORDER BY a.code";

            vResult.FullSql = sQuery;
            vResult.ValueField = CODE_FIELD;
            vResult.DisplayField = "name";

            return vResult;
        }

        /// <summary>
        /// 고도5 코드 값..
        /// </summary>
        /// <param name="_iCateCode"></param>
        /// <returns></returns>
        public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxData_Code(int _iCateCode)
        {
            string sQuery = string.Empty;
            FillComboBoxData vResult = new FillComboBoxData();

            sQuery = "";
            // Describes a query for the godo5_code entries of one category; the caller runs
            // FullSql and binds code as the value.
            sQuery = "SELECT a.code, a.name AS name";
            sQuery += " FROM godo5_code AS a";
            sQuery += " WHERE a.cate_code = " + _iCateCode.ToString();
            sQuery += " ORDER BY a.code";

            vResult.FullSql = sQuery;
            vResult.ValueField = CODE_FIELD;
            vResult.DisplayField = "name";

            return vResult;
        }
        
        /// <summary>
        /// The argument is matched against godo5_key.code, not against a category column. Returns
        /// the ccode of the first matching row as text, or an empty string when the query returns
        /// null or no rows.
        /// </summary>
        public static string GetGodo5KeyCcode(int _iCateCode)
        {
            string sQuery = string.Empty;
            string _returnValue = string.Empty;

            DataTable dtGetList = null;

            sQuery = "";
            sQuery = "SELECT a.ccode FROM godo5_key AS a WHERE a.code = " + _iCateCode.ToString();

            dtGetList = GVar.Db.GetDataTable(sQuery, true, false);

            if (dtGetList == null)
                return "";
            else if (dtGetList.Rows.Count == 0)
                return "";
            else
                return dtGetList.Rows[0]["ccode"].ToString();
            
        }
    }
}

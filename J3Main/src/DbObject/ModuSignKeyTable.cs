/*
 * Keeps ocode, login_email and api_key records in modusign_key, one row per database-generated
 * code. InsertRow validates, then InsertKey writes the three columns and copies the generated code
 * back into the row. UpdateRow rewrites those three columns by code. DeleteRow removes a row by
 * code after the base delete check.
 */
using System;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;

using MjLib.DB;
using J3Main;

using J3Main.Properties;

#pragma warning disable CS0108
#pragma warning disable CS0162
#pragma warning disable CS0219
#pragma warning disable CS1998
#pragma warning disable CS0414

namespace J3Main.DbObject
{
    class ModuSignKeyTable : TableBase
    {
        #region __ 변수
        private const string TABLE_NAME = "modusign_key";
        private const String CODE_FIELD = "code";

        public ModuSignKeyTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD, true)
        {

        }

        #endregion

        #region ◈ 입력/수정/삭제/체크 함수
        /// <summary>
        /// Validation runs before InsertKey unless _isCheckedValidity is true.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, Boolean _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !this.IsValidInput(SaveMode.ADDNEW, _dtRow))
            {
                return false;
            }

            if (!InsertKey(_dtRow))
                return false;

            return true;
        }

        /// <summary>
        /// The code column is left out of the insert so that the database assigns it.
        /// </summary>
        private bool InsertKey(DataRow _dtRow)
        {
            String qry = "";
            StringBuilder sbValues = new StringBuilder();

            qry = "INSERT INTO modusign_key (ocode, login_email, api_key) VALUES (";
            m_db.InsertAppendN(sbValues, _dtRow["ocode"]);
            m_db.InsertAppendA(sbValues, _dtRow["login_email"]);
            m_db.InsertAppendA(sbValues, _dtRow["api_key"]);


            sbValues.Append(")");

            qry += sbValues.ToString();

            if (m_db.ExecuteNonQuery(qry) <= 0)
            {
                return false;
            }

            // Read right after the insert, before any other statement runs through m_db. It is
            // stored in the key field, and the row is then marked unchanged.
            Int32 code = m_db.GetLastInsertID();
            _dtRow[this.KeyField] = code;

            _dtRow.AcceptChanges();

            return true;
        }


        /// <summary>
        /// Unlike InsertKey, no AcceptChanges call follows a successful update, so the row keeps
        /// its modified state.
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, Boolean _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !this.IsValidInput(SaveMode.EDIT, _dtRow))
            {
                return false;
            }
            String qry = "";

            StringBuilder sbValues = new StringBuilder();
            
            qry = "UPDATE modusign_key SET ";
            m_db.UpdateAppendN(sbValues, _dtRow, "ocode");
            m_db.UpdateAppendA(sbValues, _dtRow, "login_email");
            m_db.UpdateAppendA(sbValues, _dtRow, "api_key");


            // code is written unquoted.
            sbValues.AppendFormat(" WHERE {0}={1}", this.KeyField, _dtRow[this.KeyField]);
            qry += sbValues.ToString();

            if (m_db.ExecuteNonQuery(qry) <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Shows the delete-failure message box when no row with this code was removed.
        /// </summary>
        public override bool DeleteRow(string _code, Boolean _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !this.IsValidDelete(_code))
            {
                return false;
            }

            if (m_db.ExecuteDeleteN(this.TableName, KeyField, _code) <= 0)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }



            return true;
        }

        #endregion

        #region ◈ 기타 함수

        /// <summary>
        /// Length limits are login_email 50 and api_key 200. On insert, the uniqueness check runs
        /// only when the row already carries a code; a new row with DBNull in code skips it because
        /// the database assigns the code.
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow)) { return false; }

            if (!this.IsValidCaseMaxLength("로그인이메일", "login_email", _dtRow, 50)) { return false; }
            if (!this.IsValidCaseMaxLength("API승인키", "api_key", _dtRow, 200)) { return false; }

            if (_saveMode == SaveMode.ADDNEW)
            {
                if ((_dtRow[this.KeyField] != DBNull.Value) && !IsValidCaseUniq(Properties.Resources.Str00270, KeyField, _dtRow))
                {
                    return false;
                }

            }
            return true;
        }


        /// <summary>
        /// Adds nothing to the base delete check, and GetNewRow below likewise only forwards to the
        /// base.
        /// </summary>
        override public bool IsValidDelete(string _code)  
        {
            if (!base.IsValidDelete(_code))
            {
                return false;
            }
            return true;
        }
        override public DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }


        #endregion



    }
}

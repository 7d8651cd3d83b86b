/*
 * Maintains brameza_prod_part_m, a code-and-name list whose codes are kept between 1 and 9999. It
 * provides insert, update, delete and validation on top of TableBase, plus a combo box definition.
 * InsertRow validates, asks GetNewCode for the code to use and writes that code explicitly along
 * with name and remarks. UpdateRow changes name, remarks and updater by code. Code 0 can be
 * neither edited nor deleted, and a code still referenced from product_m cannot be deleted.
 */
using System.Data;
using System.Text;

using J3Main.DbObject;

using DataType_Integer = System.Int64;
using DataType_String = System.String;

namespace J3Main.DbObject
{
    internal class BramezaProdPartMTable : TableBase
    {
        private const string TABLE_NAME = "brameza_prod_part_m";
        private const string CODE_FIELD = "code";
        /// <summary>
        /// These bounds serve both as the GetNewCode ceiling and as the allowed range for a code
        /// typed in by the user.
        /// </summary>
        private const int CODE_MIN = 1;
        private const int CODE_MAX = 9999;

        public BramezaProdPartMTable(MjLib.DB.Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
        }

        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
                if (_isCheckedValidity == false)
                {
                    if (IsValidInput(SaveMode.ADDNEW, _dtRow) == false)
                    {
                        return false;
                    }
                }

                DataType_Integer LastId = GetNewCode(_dtRow, CODE_MAX); // 중복되지 않는 최대값+1 로 코드 지정
                // A result of zero or less means no code was obtained, and the insert is abandoned
                // before any SQL runs.
                if (LastId <= 0) { return false; }

                StringBuilder fields = new StringBuilder();

                string sql = string.Empty;
                sql = string.Format("INSERT INTO {0} (code, name, remarks, data_created, data_creator, data_updater) VALUES (", TABLE_NAME);

                // The code is sent explicitly from GetNewCode rather than chosen by the database.
                // Text columns use InsertAppendA and the rest use InsertAppendN.
                m_db.InsertAppendN(fields, LastId);
                m_db.InsertAppendA(fields, _dtRow["name"]);
                m_db.InsertAppendA(fields, _dtRow["remarks"]);
                m_db.InsertAppendN(fields, "NOW()");
                m_db.InsertAppendN(fields, _dtRow["data_creator"]);
                m_db.InsertAppendN(fields, _dtRow["data_updater"]);

                fields.Append(")");

                sql += fields.ToString();

                // Returns false when no row was written. The DataRow is neither stamped nor
                // accepted on either path.
                if (m_db.ExecuteNonQuery(sql) <= 0)
                {
                    return false;
                }

                return true;
        }

        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false)
            {
                if (IsValidInput(SaveMode.EDIT, _dtRow) == false)
                {
                    return false;
                }
            }

            StringBuilder fields = new StringBuilder();

            string sql = string.Empty;
            sql = string.Format("UPDATE {0} SET ", TABLE_NAME);

            // The code itself is not changed. The WHERE clause uses the row's key value, and no
            // match returns false.
            m_db.UpdateAppendA(fields, _dtRow, "name");
            m_db.UpdateAppendA(fields, _dtRow, "remarks");
            m_db.UpdateAppendN(fields, _dtRow, "data_updater");
            
            fields.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);

            sql += fields.ToString();

            if (m_db.ExecuteNonQuery(sql) <= 0)
            {
                return false;
            }

            return true;
        }

        public override bool DeleteRow(DataType_String _code, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false)
            {
                if (IsValidDelete(_code) == false)
                {
                    return false;
                }
            }

            if (m_db.ExecuteDeleteN(TABLE_NAME, KeyField, _code) <= 0)
            {
                System.Windows.MessageBox.Show(J3Main.Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }

        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            // Checks stop at the first failure: the base checks, name required and up to 50
            // characters, remarks up to 100 characters, then name uniqueness.
            if (!base.IsValidInput(_saveMode, _dtRow)) { return false; }

            // 부자재 코드명
            if (!IsValidCaseRequired("부자재코드명", "name", _dtRow)) { return false; }                
            if (!IsValidCaseMaxLength("부자재코드명", "name", _dtRow, 50)) { return false; }

            // 비고
            if (!IsValidCaseMaxLength(J3Main.Properties.Resources.Str00126, "remarks", _dtRow, 100)) { return false; }
            
            //중복체크
            if (!IsValidCaseUniq("부자재코드명", "name", _dtRow, false, true, _saveMode, "", false, false)) { return false; }

            // On ADDNEW, a user-entered code must lie in range and be unused. An empty code skips
            // both checks.
            if (_saveMode == SaveMode.ADDNEW)
            {
                //중복체크
                if (_dtRow[KeyField] != System.DBNull.Value)
                {
                    if (!IsValidCaseRange(J3Main.Properties.Resources.Str00270, KeyField, _dtRow, CODE_MIN, CODE_MAX)) { return false; } // 1~9999
                    if (!IsValidCaseUniq(J3Main.Properties.Resources.Str00270, KeyField, _dtRow, false, false, _saveMode, "", true, false)) { return false; }
                }
            }
            else if (_saveMode == SaveMode.EDIT)
            {
                // The key is compared as text, so both string and numeric column values match 0.
                if (System.Convert.ToString(_dtRow[KeyField]) == "0")
                {
                    // The refusal is reported through the LastInvalidErr properties, not a message
                    // box.
                    LastInvalidErrCode = InvalidErrorType.SYSTEM_DATA;
                    LastInvalidErrMessage = J3Main.Properties.Resources.MSG_DONT_EDIT_DEF_DATA;
                    LastInvalidErrField = KeyField;
                    return false;
                }
            }

            return true;
        }

        public override bool IsValidDelete(string _code)
        {
            if (!base.IsValidDelete(_code)) { return false; }



            // Code 0 is refused with a message box before the reference check runs.
            if (_code == "0")
            {
                System.Windows.MessageBox.Show(J3Main.Properties.Resources.MSG_DONT_DEL_DEF_DATA);
                return false;
            }

            // Each row lists a table, its referencing column and a display label. Here deletion is
            // blocked while product_m.brameza_prod_part still uses the code.
            string[,] uses = new string[1, 3];
            uses[0, 0] = "product_m"; uses[0, 1] = "brameza_prod_part"; uses[0, 2] = "상품";
            // A false result ends the delete, and DeleteRow then returns false without showing
            // MSG_DEL_FAIL.
            if (!IsOkForeignKeyChecks(_code, uses, true)) { return false; }

            return true;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }


        //-- Combo

        public static J3Main.Modules.FillComboBoxUtil.FillComboBoxData GetFillComboBoxData()
        {
            // CONCAT builds the display text, so code 12 shows as "[12] " followed by its name.
            // The bound value is the bare code, and entries are sorted by code.
            return new J3Main.Modules.FillComboBoxUtil.FillComboBoxData
            {
                TableName = TABLE_NAME,
                ValueField = CODE_FIELD,
                DisplayField = "name",
                SqlSelect = "CONCAT('[', code, '] ', name) AS name",
                SqlOrderBy = CODE_FIELD
            };
        }

    }
}

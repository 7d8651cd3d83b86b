/*
 * Reads and writes rows of the customer_contact table, where each contact is keyed by a customer
 * code (ccode) plus a per-customer sequence number (seq). Inserts and updates build SQL text by
 * appending the row's columns through the Database append helpers. Both run IsValidInput first
 * unless the caller says the row was already checked. Every key value placed in a WHERE clause
 * passes through ToSqlNumber, so anything that is not a whole number becomes -1. Static helpers
 * look up one contact's name or all contacts of a customer, and the nested DataFind connects the
 * table to the find window.
 */
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Text;
using System.Data;
using MjLib;
using MjLib.DB;

using J3Main.BaseClasses;

namespace J3Main.DbObject
{
    class CustomerContactTable : TableBase
    {
        private const string TABLE_NAME = "customer_contact";
        private const string KEY_FIELD_1 = "seq";
        private const string KEY_FIELD_2 = "ccode";

        public const int SEQ_MIN = 1;
        public const int SEQ_MAX = 9999;

        #region 데이터핸들링

        /// <summary>
        /// Composite key: seq goes to the base as the first key field and ccode as the second, and
        /// DeleteRow passes its values in that same order.
        /// </summary>
        public CustomerContactTable(Database _db)
            : base(_db, TABLE_NAME, KEY_FIELD_1, true, KEY_FIELD_2, true)
        {/*nothing*/}

        /// <summary>
        /// Validates the row as an ADDNEW save unless _isCheckedValidity is true, then asks
        /// GetNewDtlSeq for a fresh seq for the row's ccode before building the INSERT.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false && IsValidInput(SaveMode.ADDNEW, _dtRow) == false)
            {
                return false;
            }

            int newSeq = GetNewDtlSeq(_dtRow, KEY_FIELD_2, KEY_FIELD_1);

            // A seq below 1 means no number could be issued, so nothing is written.
            if (newSeq < 1)
            {
                return false;
            }

            // The new seq is stored in the caller's DataRow before the INSERT runs, so the row
            // keeps it even when the INSERT then fails.
            _dtRow[KEY_FIELD_1] = newSeq;

            string sQuery = string.Empty;

            StringBuilder sbIns = new StringBuilder();

            // Values are matched to this column list by position only, so the Append calls below
            // must stay in exactly this order.
            sQuery = "INSERT INTO customer_contact (ccode, seq, dept_nm, name, title, duty, telno, hpno, faxno, email, remarks, tax_hpno, tax_email, data_created, data_creator, data_updater) VALUES (";

            m_db.InsertAppendN(sbIns, _dtRow[KEY_FIELD_2]);
            m_db.InsertAppendN(sbIns, _dtRow[KEY_FIELD_1]);
            m_db.InsertAppendA(sbIns, _dtRow["dept_nm"]);
            m_db.InsertAppendA(sbIns, _dtRow["name"]);
            m_db.InsertAppendA(sbIns, _dtRow["title"]);
            m_db.InsertAppendA(sbIns, _dtRow["duty"]);
            m_db.InsertAppendA(sbIns, _dtRow["telno"]);
            m_db.InsertAppendA(sbIns, _dtRow["hpno"]);
            m_db.InsertAppendA(sbIns, _dtRow["faxno"]);
            m_db.InsertAppendA(sbIns, _dtRow["email"]);
            m_db.InsertAppendA(sbIns, _dtRow["remarks"]);
            m_db.InsertAppendA(sbIns, _dtRow["tax_hpno"]);
            m_db.InsertAppendA(sbIns, _dtRow["tax_email"]);
            // data_created is filled by the database's NOW() rather than by a value from the row.
            m_db.InsertAppendN(sbIns, "NOW()");
            m_db.InsertAppendN(sbIns, _dtRow["data_creator"]);
            m_db.InsertAppendN(sbIns, _dtRow["data_updater"]);
            sbIns.Append(")");

            sQuery += sbIns.ToString();

            // Zero affected rows counts as a failure, just like an error result.
            if (m_db.ExecuteNonQuery(sQuery) <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validates as an EDIT save unless told it was already checked, then rewrites every
        /// editable column plus data_updater. data_created and data_creator are never changed here.
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false && IsValidInput(SaveMode.EDIT, _dtRow) == false)
            {
                return false;
            }

            string sQuery = string.Empty;

            StringBuilder sbUpd = new StringBuilder();

            sQuery = "UPDATE customer_contact SET ";
            m_db.UpdateAppendA(sbUpd, _dtRow, "dept_nm");
            m_db.UpdateAppendA(sbUpd, _dtRow, "name");
            m_db.UpdateAppendA(sbUpd, _dtRow, "title");
            m_db.UpdateAppendA(sbUpd, _dtRow, "duty");
            m_db.UpdateAppendA(sbUpd, _dtRow, "telno");
            m_db.UpdateAppendA(sbUpd, _dtRow, "hpno");
            m_db.UpdateAppendA(sbUpd, _dtRow, "faxno");
            m_db.UpdateAppendA(sbUpd, _dtRow, "email");
            m_db.UpdateAppendA(sbUpd, _dtRow, "remarks");
            m_db.UpdateAppendA(sbUpd, _dtRow, "tax_hpno");
            m_db.UpdateAppendA(sbUpd, _dtRow, "tax_email");
            m_db.UpdateAppendN(sbUpd, _dtRow, "data_updater");

            // Both keys go through ToSqlNumber, so a non-numeric key becomes -1 and the statement
            // then targets ccode = -1 or seq = -1.
            sbUpd.AppendFormat(" WHERE ccode = {0} AND seq = {1} ", ToSqlNumber(_dtRow[KEY_FIELD_2]), ToSqlNumber(_dtRow[KEY_FIELD_1]));
            sQuery += sbUpd.ToString();

            if (m_db.ExecuteNonQuery(sQuery) <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Unlike InsertRow and UpdateRow, a failed delete shows MSG_DEL_FAIL itself before
        /// returning false.
        /// </summary>
        public override bool DeleteRow(string _ccode, string _seq, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false && IsValidDelete(_ccode, _seq) == false)
            {
                return false;
            }

            // _seq is paired with KeyField and _ccode with KeyField2, following the order
            // KEY_FIELD_1 and KEY_FIELD_2 were given to the base constructor.
            if (m_db.ExecuteDeleteN(TableName, KeyField, _seq, KeyField2, _ccode) <= 0)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }
        #endregion

        #region 유효성 체크
        /// <summary>
        /// Runs the base checks first and then stops at the first failing rule, so the user sees
        /// one message at a time. The order is: name required, column length limits, email formats,
        /// then uniqueness of email, telno and hpno, with the save mode passed on to the uniqueness
        /// checks.
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (base.IsValidInput(_saveMode, _dtRow) == false)
            {
                return false;
            }

            // name must be present before its 30-character limit is checked below.
            if (IsValidCaseRequired(Properties.Resources.Str00753/*담당자*/, "name", _dtRow) == false)
            {
                return false;
            }
            if (IsValidCaseMaxLength(Properties.Resources.Str00681/*부서명*/, "dept_nm", _dtRow, 40) == false)
            {
                return false;
            }
            if (IsValidCaseMaxLength(Properties.Resources.Str00753/*담당자*/, "name", _dtRow, 30) == false)
            {
                return false;
            }
            if (IsValidCaseMaxLength(Properties.Resources.Str01778/*직위*/, "title", _dtRow, 50) == false)
            {
                return false;
            }
            if (IsValidCaseMaxLength(Properties.Resources.Str01783/*직무*/, "duty", _dtRow, 50) == false)
            {
                return false;
            }
            if (IsValidCaseMaxLength(Properties.Resources.Str00185/*전화*/, "telno", _dtRow, 20) == false)
            {
                return false;
            }
            if (IsValidCaseMaxLength(Properties.Resources.Str01782/*휴대*/, "hpno", _dtRow, 20) == false)
            {
                return false;
            }
            if (IsValidCaseMaxLength(Properties.Resources.Str00189/*팩스*/, "faxno", _dtRow, 20) == false)
            {
                return false;
            }
            if (IsValidCaseMaxLength(Properties.Resources.Str00191/*이메일*/, "email", _dtRow, 50) == false)
            {
                return false;
            }
            if (IsValidCaseMaxLength(Properties.Resources.Str03773/*세금 HP.*/, "tax_hpno", _dtRow, 20) == false)
            {
                return false;
            }
            if (IsValidCaseMaxLength(Properties.Resources.Str03772/*세금 이메일*/, "tax_email", _dtRow, 50) == false)
            {
                return false;
            }
            if (IsValidCaseMaxLength(Properties.Resources.Str00126/*비고*/, "remarks", _dtRow, 100) == false)
            {
                return false;
            }
            // Format checks run only after every length check passes, so an over-long email
            // reports its length first.
            if (IsValidFormat(DataVerify.IsValidEmail, Properties.Resources.Str00191/*이메일*/, "email", _dtRow) == false)
            {
                return false;
            }
            if (IsValidFormat(DataVerify.IsValidEmail, Properties.Resources.Str03772/*세금 이메일*/, "tax_email", _dtRow) == false)
            {
                return false;
            }
            if (IsValidCaseUniq(Properties.Resources.Str00191/*이메일*/, "email", _dtRow, true, true, _saveMode) == false)
            {
                return false;
            }
            if (IsValidCaseUniq(Properties.Resources.Str00185/*전화*/, "telno", _dtRow, true, true, _saveMode) == false)
            {
                return false;
            }
            if (IsValidCaseUniq(Properties.Resources.Str00294/*핸드폰*/, "hpno", _dtRow, true, true, _saveMode) == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// After the base checks, a null ccode or seq is rejected with MSG_DEL_SELECT; an empty
        /// string is not rejected here.
        /// </summary>
        public override bool IsValidDelete(string _ccode, string _seq)
        {
            if (base.IsValidDelete(_ccode, _seq) == false)
            {
                return false;
            }

            if (_ccode == null)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
                return false;
            }
            if (_seq == null)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
                return false;
            }

            return true;
        }
        #endregion

        /// <summary>
        /// Fills dataTable with the contact plus the names of its creator and last updater. With
        /// the default arguments the query filters on ccode = -1 and seq = -1. It runs on GVar.Db,
        /// not on the Database given to the constructor, and returns false only when GetDataTable
        /// returns null.
        /// </summary>
        public bool LoadDataTable(out DataTable dataTable, string _ccode = "-1", string _seq = "-1")
        {
            dataTable = GVar.Db.GetDataTable(GetSelectQuery(_ccode, _seq), true);
            if (dataTable == null)
            {
                return false;
            }

            return true;
        }

        private string GetSelectQuery(string _ccode, string _seq)
        {
            string sQuery = string.Empty;
            sQuery += @" SELECT a.*, ";
            sQuery += @" b.name AS data_creator_name, ";
            sQuery += @" c.name AS data_updater_name ";
            sQuery += @" FROM customer_contact AS a ";
            // LEFT JOINs keep the contact even when data_creator or data_updater has no match in
            // employees; the joined name column is then null.
            sQuery += @" LEFT JOIN employees AS b ON a.data_creator = b.code ";
            sQuery += @" LEFT JOIN employees AS c ON a.data_updater = c.code ";
            sQuery += string.Format(" WHERE a.ccode = {0} AND a.seq = {1} ", ToSqlNumber(_ccode), ToSqlNumber(_seq));
            return sQuery;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }

        /// <summary>
        /// Returns what ExecuteScalar yields for the name column of one contact, with both keys
        /// normalised by ToSqlNumber.
        /// </summary>
        public static string GetName(string _code, string _seq, Database _db)
        {
            string sQuery = string.Format(@"SELECT name FROM customer_contact WHERE ccode = {0} AND seq = {1}", ToSqlNumber(_code), ToSqlNumber(_seq));
            return _db.ExecuteScalar(sQuery);
        }

        /// <summary>
        /// A null or empty customer code is replaced by -1. The query returns all columns of every
        /// contact for that customer, without the employee name joins.
        /// </summary>
        public static DataTable GetDataTableWithCustomerCode(string _ccode)
        {
            if (string.IsNullOrEmpty(_ccode))
            {
                _ccode = "-1";
            }

            var sQuery = string.Empty;
            sQuery += "SELECT *";
            sQuery += " FROM customer_contact";
            sQuery += " WHERE ccode = " + ToSqlNumber(_ccode);

            return GVar.Db.GetDataTable(sQuery);
        }

        /// <summary>
        /// Turns any value into a whole-number SQL literal. The value's text must parse as a long;
        /// NumberStyles.Integer allows surrounding spaces and a leading sign. For example, 12 gives
        /// 12, " 7 " gives 7 and "-3" gives -3. "abc", DBNull (whose text is empty), null, and any
        /// value beyond the long range all give -1.
        /// </summary>
        private static string ToSqlNumber(object _value)
        {
            long number;
            if (_value == null || long.TryParse(_value.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out number) == false)
            {
                return "-1";
            }

            return number.ToString(CultureInfo.InvariantCulture);
        }

        #region 찾기창 사용시 구현
        /// <summary>
        /// Used by find windows to pick a contact; a picked row is reported with its seq as the
        /// code and its name column as the name.
        /// </summary>
        internal class DataFind : BaseClasses.IFindBox
        {
            public Window GetFindWindow(object _parms)
            {
                return new CustomerContactFindWindow(_parms);
            }

            public FindWindowParamsBase GetFindParams()
            {
                return new CustomerContactFindWindow.Params("");
            }

            public void SetFindedData(out string _code, out string _name, DataRow _dtRow)
            {
                // The code handed back is seq, not ccode, so the caller must already know which
                // customer the contact belongs to.
                _code = _dtRow[KEY_FIELD_1].ToString();
                _name = _dtRow["name"].ToString();
            }

            public string GetNameByCode(string _code, Database _db)
            {
                return "";
            }
        }
        #endregion
    }
}

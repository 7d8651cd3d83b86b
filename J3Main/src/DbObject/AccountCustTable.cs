/*
 * Data access for the account_cust table, which links ordinary customers, bankbooks and credit
 * cards to an account-side customer code. Deletion is guarded. IsValidDelete runs the base checks,
 * then refuses while accountbook_d or account_yearly_cust still refer to the code.
 * IsValidDeleteByOriginCode first translates a source record's code into that code. Static lookups
 * build literal SQL through EscapeSqlText. The nested DataFind class lets a find dialog pick a row
 * and resolve its name through GetName.
 */
using System.Windows;
using System.Data;
using MjLib;
using MjLib.DB;
using J3Main.BaseClasses;

namespace J3Main.DbObject
{
    class AccountCustTable : TableBase
    {
        private const string TABLE_NAME = "account_cust";
        private const string CODE_FIELD = "code";

        public AccountCustTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, false)
        {
        }

        /// <summary>
        /// Doubles backslashes and single quotes so a value can sit inside a single-quoted SQL
        /// literal; for example, O'Neil becomes O''Neil. Null becomes an empty string, so a null
        /// code is compared against an empty field value.
        /// </summary>
        private static string EscapeSqlText(object _value)
        {
            if (_value == null)
                return string.Empty;
            return _value.ToString().Replace("\\", "\\\\").Replace("'", "''");
        }

        public override bool IsValidDelete(string _code)
        {
            if (! base.IsValidDelete(_code))
                return false;

            if (_code == null)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
                return false;
            }

            // Each row names a referencing table, the column in it that holds this code, and the
            // label shown in the message when a reference is found.
            string[,] tablecheck = { 
                {"accountbook_d",       "ac_ccode", Properties.Resources.Str00739}, // V 전표상세 
                {"account_yearly_cust", "ac_ccode", Properties.Resources.Str06642}  // V 연간 거래처별 잔액
            };

            return IsOkForeignKeyChecks(_code, tablecheck, true);
        }

        public bool IsValidDeleteByOriginCode(string _originCode, AccountCustType _custType)
        {
            // Translates the source code into this table's own code. A null result means no
            // account_cust row exists for it, so nothing can reference it and deletion is allowed
            // without further checks.
            string _code = GetCodeByOriginCode(_originCode, _custType, m_db);
            // 리스트에 없으면
            if (_code == null)
                return true;

            return IsValidDelete(_code);
        }

        public static string GetCodeByOriginCode(string _originCode, AccountCustType _custType, Database _db)
        {
            string originCodeField = string.Empty;
            // Picks the column that stores the source code for each kind; for example, Bankbook
            // searches bankbook_code. None, or any kind not listed, leaves the field empty and
            // returns null without running a query.
            switch (_custType)
            {
                case AccountCustType.Normal:
                    originCodeField = "ccode";
                    break;
                case AccountCustType.Bankbook:
                    originCodeField = "bankbook_code";
                    break;
                case AccountCustType.CreditCard:
                    originCodeField = "card_code";
                    break;
                case AccountCustType.None:
                    break;
            }
            if(originCodeField == string.Empty)
            {
                return null;
            }
            string sql = string.Format("SELECT code FROM {0} WHERE {1} = '{2}'", TABLE_NAME, originCodeField, EscapeSqlText(_originCode));
            object code = _db.ExecuteScalarObject(sql);
            // A null scalar means no matching row, and callers treat that as not linked.
            if (code == null)
                return null;
            return code.ToString();
        }

        public static string GetName(string _code, Database _db)
        {
            string sql = string.Format("select co_name from {0} where code = '{1}'", TABLE_NAME, EscapeSqlText(_code));
            return _db.ExecuteScalar(sql, false);
        }

        /// <summary>
        /// Connects the find dialog to this table. It opens the dialog with blank search
        /// parameters, copies code and co_name from the row the user picks, and resolves a typed
        /// code to its name through GetName.
        /// </summary>
        internal class DataFind : IFindBox
        {
            public System.Windows.Window GetFindWindow(object _parms)
            {
                return new AcntCustomersFindWindow(_parms);
            }

            public FindWindowParamsBase GetFindParams()
            {
                return new AcntCustomersFindWindow.Params("");
            }

            public void SetFindedData(out string _code, out string _name, DataRow _dtRow)
            {
                _code = _dtRow[CODE_FIELD].ToString();
                _name = _dtRow["co_name"].ToString();
            }

            public string GetNameByCode(string _code, Database _db)
            {
                return AccountCustTable.GetName(_code, _db);
            }
        }
    }
}

// CashBookAccountsTable: table cashbook_accounts (the cashbook's accounts: section 0 수입, 1 지출,
// profits_yn, hidden), written from its callers (CashBookAccountsSaveWindow, the bill and bank screens,
// FindBox).
using System.Data.Common;
using J3Main.BaseClasses;
using J3Main.Modules;
using MjLib.DB;

namespace J3Main.DbObject
{
    /// <summary>
    /// table : cashbook_accounts
    /// </summary>
    class CashBookAccountsTable : TableBase
    {
        public CashBookAccountsTable(Database _db)
            : base(_db, "cashbook_accounts", "code", true)
        { }

        /// <summary>
        /// 계정의 구분(section: "0" 수입, 그 외 지출). 없으면 ""
        /// </summary>
        public static string GetSection(string _code, Database _db)
        {
            object section = _db.ExecuteScalarObject("SELECT section FROM cashbook_accounts WHERE code = @code", new DbParameter[] { _db.CreateDbParameter("@code", _code) });
            return section == null ? string.Empty : section.ToString();
        }

        /// <summary>
        /// 매출(SALE)은 수입 계정, 매입(BUY)은 지출 계정 콤보 (숨김 제외)
        /// </summary>
        public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxDataWithParam(BizMode _bizMode)
        {
            return new FillComboBoxUtil.FillComboBoxData()
            {
                TableName = "cashbook_accounts",
                ValueField = "code",
                DisplayField = "name",
                SqlWhere = "hidden = 0 AND section = " + (_bizMode == BizMode.SALE ? 0 : 1),
                SqlOrderBy = "name"
            };
        }

        internal class DataFind : IFindBox
        {
            public System.Windows.Window GetFindWindow(object _parms)
            {
                return new CashBookAccountsFindWindow(_parms);
            }

            public FindWindowParamsBase GetFindParams()
            {
                return new CashBookAccountsFindWindow.Params("");
            }

            public void SetFindedData(out string _code, out string _name, System.Data.DataRow _dtRow)
            {
                _code = _dtRow["code"].ToString();
                _name = _dtRow["name"].ToString();
            }

            public string GetNameByCode(string _code, Database _db)
            {
                object name = _db.ExecuteScalarObject("SELECT name FROM cashbook_accounts WHERE code = @code", new DbParameter[] { _db.CreateDbParameter("@code", _code) });
                return name == null ? string.Empty : name.ToString();
            }
        }
    }
}

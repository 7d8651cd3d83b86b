using J3Main.BaseClasses;
using J3Main.DbObject;
using MjLib;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// 현금출납 계정 검색 (cashbook_accounts: code, name, section 0 수입 / 1 지출, profits_yn, hidden, remarks),
    /// as CashBookAccountsTable.DataFind and BankBookAccountsLinkTable.DataFind open it. The result row has code and name.
    /// </summary>
    public class CashBookAccountsFindWindow : CodeFindWindow
    {
        private readonly Params m_parms;

        public CashBookAccountsFindWindow(object _parms)
            : this(_parms as Params ?? new Params(string.Empty))
        {
        }

        private CashBookAccountsFindWindow(Params _parms)
            : base(_parms, new CashBookAccountsTable(GVar.Db), "계정")
        {
            m_parms = _parms;
        }

        protected override string GetSqlSelect()
        {
            return "SELECT a.code, a.name, a.section,"
                + " CASE a.section WHEN 0 THEN '수입' ELSE '지출' END AS section_name, a.remarks"
                + " FROM cashbook_accounts AS a";
        }

        /// <summary>숨김 제외; SALE 이면 수입 계정, BUY 이면 지출 계정 (BOTH 는 모두)</summary>
        protected override string GetSqlWhere()
        {
            string where = " AND a.hidden = 0";
            if (m_parms.BizMode == BizMode.SALE) where += " AND a.section = 0";
            else if (m_parms.BizMode == BizMode.BUY) where += " AND a.section <> 0";
            return where;
        }

        protected override void AddColumns()
        {
            AddColumn("code", "코드", 70);
            AddColumn("name", "계정명", 160);
            AddColumn("section_name", "구분", 60);
            AddColumn("remarks", "비고", 200);
        }

        protected override void AddFindFields(FindSetupWindow _setup)
        {
            _setup.AddN("a.code", "코드", FindSetupWindow.OperatorType.EQUAL, false);
            _setup.AddA("a.name", "계정명", FindSetupWindow.OperatorType.LIKE, true);
        }

        public class Params : FindWindowParamsBase
        {
            /// <summary>수입 계정(SALE) / 지출 계정(BUY) / 모두(BOTH)</summary>
            public BizMode BizMode { get; set; }

            public Params(string _findText = "")
                : base(_findText)
            {
                BizMode = BizMode.BOTH;
            }
        }
    }
}

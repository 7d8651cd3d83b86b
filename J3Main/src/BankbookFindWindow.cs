using J3Main.BaseClasses;
using J3Main.DbObject;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// 통장 검색 (bankbook: nidx, ocode, bankcode, name, acntnumber, accountholder, hidden, remarks; bank: bankalias),
    /// as BankbookTable.DataFind opens it. The result row has nidx and name; written from its callers on CodeFindWindow.
    /// </summary>
    public class BankbookFindWindow : CodeFindWindow
    {
        private readonly Params m_parms;

        public BankbookFindWindow(object _parms)
            : this(_parms as Params ?? new Params(string.Empty))
        {
        }

        private BankbookFindWindow(Params _parms)
            : base(_parms, new BankbookTable(GVar.Db), "통장")
        {
            m_parms = _parms;
        }

        protected override string GetSqlSelect()
        {
            return "SELECT a.nidx, a.name, b.bankalias, a.acntnumber, a.accountholder, a.remarks FROM bankbook AS a LEFT JOIN bank AS b ON a.bankcode = b.code";
        }

        /// <summary>숨김 제외; Ocode &gt; 0 이면 그 사업장의 통장</summary>
        protected override string GetSqlWhere()
        {
            string where = " AND a.hidden = 0";
            if (m_parms.Ocode > 0) where += " AND a.ocode = " + m_parms.Ocode;
            return where;
        }

        protected override string OrderBy { get { return "a.nidx"; } }

        protected override void AddColumns()
        {
            AddColumn("nidx", "코드", 60);
            AddColumn("bankalias", "은행", 90);
            AddColumn("name", "통장명", 160);
            AddColumn("acntnumber", "계좌번호", 140);
            AddColumn("accountholder", "예금주", 100);
            AddColumn("remarks", "비고", 160);
        }

        protected override void AddFindFields(FindSetupWindow _setup)
        {
            _setup.AddN("a.nidx", "코드", FindSetupWindow.OperatorType.EQUAL, false);
            _setup.AddA("a.name", "통장명", FindSetupWindow.OperatorType.LIKE, true);
            _setup.AddA("a.acntnumber", "계좌번호", FindSetupWindow.OperatorType.LIKE, true);
        }

        public class Params : FindWindowParamsBase
        {
            /// <summary>사업장 (0 = 모든 사업장)</summary>
            public int Ocode { get; set; }

            public Params(string _findText = "")
                : base(_findText)
            {
                Ocode = 0;
            }
        }
    }
}

using J3Main.BaseClasses;
using J3Main.DbObject;
using MjLib;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// 신용카드 검색 (credit_card: nidx, name, cardnumber; biztype 0 매입카드, 1 매출카드), as CreditCardTable.DataFind
    /// and the FindBoxes of the receipt/payment and card screens open it. The result row has nidx, name and code (the nidx, which a multi-select FindBox reads).
    /// </summary>
    public class CreditCardFindWindow : CodeFindWindow
    {
        private readonly Params m_parms;

        public CreditCardFindWindow(object _parms)
            : this(_parms as Params ?? new Params(string.Empty))
        {
        }

        private CreditCardFindWindow(Params _parms)
            : base(_parms, new CreditCardTable(GVar.Db), "신용카드")
        {
            m_parms = _parms;
        }

        protected override string GetSqlSelect()
        {
            return "SELECT a.nidx, a.nidx AS code, a.name, a.cardnumber, a.biztype,"
                + " CASE a.biztype WHEN 0 THEN '매입' WHEN 1 THEN '매출' ELSE '' END AS biztype_name,"
                + " a.fee, a.setday, a.remarks"
                + " FROM credit_card AS a";
        }

        /// <summary>숨김 제외; Ocode &gt; 0 이면 그 사업장의 카드; BUY/SALE 이면 그 구분의 카드 (BOTH 는 모두)</summary>
        protected override string GetSqlWhere()
        {
            string where = " AND a.hidden = 0";
            if (m_parms.Ocode > 0) where += " AND a.ocode = " + m_parms.Ocode;
            if (m_parms.BizMode != BizMode.BOTH) where += " AND a.biztype = " + (int)m_parms.BizMode;
            return where;
        }

        protected override string OrderBy { get { return "a.nidx"; } }

        protected override void AddColumns()
        {
            AddColumn("nidx", "코드", 60);
            AddColumn("name", "카드명", 160);
            AddColumn("cardnumber", "카드번호", 140);
            AddColumn("biztype_name", "구분", 60);
            AddColumn("remarks", "비고", 160);
        }

        protected override void AddFindFields(FindSetupWindow _setup)
        {
            _setup.AddA("a.name", "카드명", FindSetupWindow.OperatorType.LIKE, true);
            _setup.AddA("a.cardnumber", "카드번호", FindSetupWindow.OperatorType.LIKE, true);
            _setup.AddA("a.remarks", "비고", FindSetupWindow.OperatorType.LIKE, false);
        }

        public class Params : FindWindowParamsBase
        {
            /// <summary>사업장 (0 = 모든 사업장)</summary>
            public int Ocode { get; set; }
            /// <summary>매입카드(BUY) / 매출카드(SALE) / 모두(BOTH)</summary>
            public BizMode BizMode { get; set; }

            public Params(string _findText = "")
                : base(_findText)
            {
                Ocode = 0;
                BizMode = BizMode.BOTH;
            }
        }
    }
}

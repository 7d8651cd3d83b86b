using J3Main.BaseClasses;
using J3Main.DbObject;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// 현금출납 결제구분 검색: 현금 (code "0-0"), the office's credit cards ("1-" + credit_card.nidx) and bankbooks
    /// ("2-" + bankbook.nidx) — the code CashBookSubCodeTable.DataFind and the cashbook screens read as
    /// ctype (first digit) and subcode (after the dash). The result row has code and name.
    /// </summary>
    public class CashBookSubCodeFindWindow : CodeFindWindow
    {
        private readonly Params m_parms;

        public CashBookSubCodeFindWindow(object _parms)
            : this(_parms as Params ?? new Params(string.Empty))
        {
        }

        private CashBookSubCodeFindWindow(Params _parms)
            : base(_parms, new TableBase(GVar.Db, "cashbook_subcode", "code"), "결제구분")
        {
            m_parms = _parms;
        }

        /// <summary>the three kinds as one list; the office condition goes inside (the outer WHERE sees a.code/a.name/a.ctype_name)</summary>
        protected override string GetSqlSelect()
        {
            string office = m_parms.Ocode > 0 ? " AND ocode = " + m_parms.Ocode : string.Empty;
            return "SELECT a.code, a.name, a.ctype_name FROM ("
                + "SELECT '0-0' AS code, '현금' AS name, '현금' AS ctype_name, 0 AS ctype, 0 AS subcode"
                + " UNION ALL SELECT CONCAT('1-', nidx), name, '카드', 1, nidx FROM credit_card WHERE hidden = 0" + office
                + " UNION ALL SELECT CONCAT('2-', nidx), name, '은행', 2, nidx FROM bankbook WHERE hidden = 0" + office
                + ") AS a";
        }

        protected override string OrderBy { get { return "a.ctype, a.subcode"; } }

        protected override void AddColumns()
        {
            AddColumn("ctype_name", "구분", 60);
            AddColumn("code", "코드", 70);
            AddColumn("name", "이름", 200);
        }

        protected override void AddFindFields(FindSetupWindow _setup)
        {
            _setup.AddA("a.name", "이름", FindSetupWindow.OperatorType.LIKE, true);
            _setup.AddA("a.ctype_name", "구분", FindSetupWindow.OperatorType.LIKE, false);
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

using J3Main.BaseClasses;
using J3Main.DbObject;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// 입출금 상계전표 검색 (receive, dealtype 4 입금: nidx, dealdate, ccode, amount, dc, total, remarks; 로그인 사업장),
    /// as RecvPayTable.DataFind and RecvPaySlipSaveWindow open it. The result row has nidx; written from its callers and
    /// RecvPaySlipManageUC's list, on CodeFindWindow.
    /// </summary>
    public class RecvPaySlipFindWindow : CodeFindWindow
    {
        public RecvPaySlipFindWindow(object _parms)
            : base(_parms as Params ?? new Params(string.Empty), new RecvPayTable(GVar.Db), "상계전표")
        {
        }

        protected override string GetSqlSelect()
        {
            return "SELECT m.nidx, m.dealdate, c.comp_name, c.comp_alias, m.amount, m.dc, m.total, m.remarks"
                 + " FROM receive AS m INNER JOIN customers AS c ON m.ccode = c.code";
        }

        protected override string GetSqlWhere()
        {
            return " AND m.dealtype = 4 AND m.ocode = " + GVar.LoginUser.OfficeCode;
        }

        protected override string OrderBy { get { return "m.nidx"; } }

        protected override void AddColumns()
        {
            AddColumn("nidx", "번호", 70);
            AddColumn("dealdate", "일자", 90);
            AddColumn("comp_name", "거래처", 160);
            AddColumn("amount", "금액", 100);
            AddColumn("dc", "할인", 80);
            AddColumn("total", "합계", 100);
            AddColumn("remarks", "비고", 160);
        }

        protected override void AddFindFields(FindSetupWindow _setup)
        {
            _setup.AddN("m.nidx", "번호", FindSetupWindow.OperatorType.EQUAL, false);
            _setup.AddA("c.comp_name", "거래처", FindSetupWindow.OperatorType.LIKE, true);
            _setup.AddA("m.remarks", "비고", FindSetupWindow.OperatorType.LIKE, true);
        }

        public class Params : FindWindowParamsBase
        {
            public Params(string _findText = "")
                : base(_findText)
            {
            }
        }
    }
}

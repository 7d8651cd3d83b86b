using J3Main.BaseClasses;
using J3Main.DbObject;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// 행사 검색 (event_price: nidx, ocode, name, start_date, end_date, e_base_price, e_type, e_price, remarks, hidden),
    /// as EventPriceTable.DataFind and CustomersSaveWindow's event grid open it. The result row has what
    /// CustomersSaveWindow.InputEvent copies: nidx, name, start_date, end_date, base_name, type_name, e_price, remarks.
    /// </summary>
    public class EventPriceFindWindow : CodeFindWindow
    {
        private readonly Params m_parms;

        public EventPriceFindWindow(object _parms)
            : this(_parms as Params ?? new Params(string.Empty))
        {
        }

        private EventPriceFindWindow(Params _parms)
            : base(_parms, new EventPriceTable(GVar.Db), "행사")
        {
            m_parms = _parms;
        }

        /// <summary>base_name / type_name as EventPriceManageUC writes them</summary>
        protected override string GetSqlSelect()
        {
            return "SELECT a.nidx, a.ocode, a.name, a.start_date, a.end_date,"
                + " a.e_base_price, a.e_type, a.e_price, a.remarks,"
                + " CASE a.e_base_price WHEN 0 THEN '매입단가' WHEN 1 THEN '매출단가' WHEN 2 THEN '기준단가' END AS base_name,"
                + " CASE a.e_type WHEN 0 THEN '단가=' WHEN 1 THEN '단가+' WHEN 2 THEN '단가%' END AS type_name"
                + " FROM event_price AS a";
        }

        /// <summary>숨김 제외; Ocode &gt; 0 이면 그 사업장의 행사</summary>
        protected override string GetSqlWhere()
        {
            string where = " AND a.hidden = 0";
            if (m_parms.Ocode > 0) where += " AND a.ocode = " + m_parms.Ocode;
            return where;
        }

        protected override string OrderBy { get { return "a.start_date DESC, a.nidx"; } }

        protected override void AddColumns()
        {
            AddColumn("nidx", "코드", 60);
            AddColumn("name", "행사명", 160);
            AddColumn("start_date", "시작일", 90);
            AddColumn("end_date", "종료일", 90);
            AddColumn("base_name", "기준단가", 80);
            AddColumn("type_name", "방식", 60);
            AddColumn("e_price", "값", 80);
            AddColumn("remarks", "비고", 160);
        }

        protected override void AddFindFields(FindSetupWindow _setup)
        {
            _setup.AddA("a.name", "행사명", FindSetupWindow.OperatorType.LIKE, true);
            _setup.AddA("a.remarks", "비고", FindSetupWindow.OperatorType.LIKE, false);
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

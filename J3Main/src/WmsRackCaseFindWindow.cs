using J3Main.BaseClasses;
using J3Main.DbObject;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// WMS 렉케이스 검색 (wms_rack_case: code, rcode, name, rc_bcode, hidden, remarks), as WmsRackCaseTable.DataFind and the
    /// stock move / sale slip screens open it: Rcode limits the list to the cases of one rack. The result row has code and
    /// name; written from its callers on CodeFindWindow.
    /// </summary>
    public class WmsRackCaseFindWindow : CodeFindWindow
    {
        private readonly Params m_parms;

        public WmsRackCaseFindWindow(object _parms)
            : this(_parms as Params ?? new Params(string.Empty))
        {
        }

        private WmsRackCaseFindWindow(Params _parms)
            : base(_parms, new WmsRackCaseTable(GVar.Db), "렉케이스")
        {
            m_parms = _parms;
        }

        protected override string GetSqlSelect()
        {
            return "SELECT a.code, a.name, a.rc_bcode, a.rcode, a.remarks FROM wms_rack_case AS a";
        }

        /// <summary>숨김 제외; Rcode &gt;= 0 이면 그 렉의 케이스만</summary>
        protected override string GetSqlWhere()
        {
            string where = " AND a.hidden = 0";
            if (m_parms.Rcode >= 0) where += " AND a.rcode = " + m_parms.Rcode;
            return where;
        }

        protected override string OrderBy { get { return "a.code"; } }

        protected override void AddColumns()
        {
            AddColumn("code", "코드", 70);
            AddColumn("name", "렉케이스명", 180);
            AddColumn("rc_bcode", "바코드", 120);
            AddColumn("remarks", "비고", 160);
        }

        protected override void AddFindFields(FindSetupWindow _setup)
        {
            _setup.AddN("a.code", "코드", FindSetupWindow.OperatorType.EQUAL, false);
            _setup.AddA("a.name", "렉케이스명", FindSetupWindow.OperatorType.LIKE, true);
            _setup.AddA("a.rc_bcode", "바코드", FindSetupWindow.OperatorType.LIKE, true);
        }

        public class Params : FindWindowParamsBase
        {
            /// <summary>렉 코드 (-1 = 모든 렉)</summary>
            public int Rcode { get; set; }

            public Params(string _findText = "")
                : base(_findText)
            {
                Rcode = -1;
            }
        }
    }
}

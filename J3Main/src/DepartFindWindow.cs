/*
 * Lets the user pick a department from depart. It lists the code, name and remarks of departments
 * not marked hidden, searchable by exact code or by name with LIKE, and limited to one office when
 * Params.Ocode is above zero. The Params given to the constructor are kept for GetSqlWhere.
 */
using J3Main.BaseClasses;
using J3Main.DbObject;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// 부서 검색 (depart: code, name, ocode, hidden, remarks), as DepartTable.DataFind opens it.
    /// The result row has code and name.
    /// </summary>
    public class DepartFindWindow : CodeFindWindow
    {
        private readonly Params m_parms;

        /// <summary>
        /// Anything that is not a Params, null included, is replaced by a Params with no find text
        /// and Ocode 0, which means all offices.
        /// </summary>
        public DepartFindWindow(object _parms)
            : this(_parms as Params ?? new Params(string.Empty))
        {
        }

        private DepartFindWindow(Params _parms)
            : base(_parms, new DepartTable(GVar.Db), "부서")
        {
            m_parms = _parms;
        }

        protected override string GetSqlSelect()
        {
            return "SELECT a.code, a.name, a.ocode, a.remarks FROM depart AS a";
        }

        /// <summary>숨김 제외; Ocode &gt; 0 이면 그 사업장의 부서</summary>
        protected override string GetSqlWhere()
        {
            string where = " AND a.hidden = 0";
            // Zero or a negative Ocode adds no office filter; a positive one is written into the
            // SQL as a number.
            if (m_parms.Ocode > 0) where += " AND a.ocode = " + m_parms.Ocode;
            return where;
        }

        protected override void AddColumns()
        {
            AddColumn("code", "코드", 70);
            AddColumn("name", "부서명", 160);
            AddColumn("remarks", "비고", 200);
        }

        protected override void AddFindFields(FindSetupWindow _setup)
        {
            _setup.AddN("a.code", "코드", FindSetupWindow.OperatorType.EQUAL, false);
            _setup.AddA("a.name", "부서명", FindSetupWindow.OperatorType.LIKE, true);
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

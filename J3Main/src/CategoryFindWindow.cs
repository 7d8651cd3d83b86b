/*
 * Lists product_category rows in a find window built on CodeFindWindow. The overrides supply the
 * SELECT, an optional level filter, the sort on code2, the grid columns and the searchable fields.
 * Params carries the find text and the level switch, which are kept in m_parms.
 */
using J3Main.BaseClasses;
using J3Main.DbObject;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// 상품분류 검색 (product_category: code, code2, name, lv 0 대분류 / 1 중분류 / 2 소분류, cate1_name, cate2_name),
    /// as ProductCategoryTable.DataFind opens it. Products carry 소분류 codes, so only lv 2 is listed unless
    /// IsSelectAllLevel. The result row has code and name.
    /// </summary>
    public class CategoryFindWindow : CodeFindWindow
    {
        private readonly Params m_parms;

        /// <summary>
        /// Any argument that is not a Params, null included, becomes a default Params with empty
        /// find text, so only 소분류 rows are listed.
        /// </summary>
        public CategoryFindWindow(object _parms)
            : this(_parms as Params ?? new Params(string.Empty))
        {
        }

        private CategoryFindWindow(Params _parms)
            : base(_parms, new ProductCategoryTable(GVar.Db), "상품분류")
        {
            m_parms = _parms;
        }

        protected override string GetSqlSelect()
        {
            // lv_name labels levels 0 and 1; every other level, not only 2, is shown as 소분류.
            return "SELECT a.code, a.code2, a.name, a.lv,"
                + " CASE a.lv WHEN 0 THEN '대분류' WHEN 1 THEN '중분류' ELSE '소분류' END AS lv_name,"
                + " a.cate1_name, a.cate2_name, a.remarks"
                + " FROM product_category AS a";
        }

        protected override string GetSqlWhere()
        {
            // The filter is an AND fragment, and it is empty when every level is wanted.
            return m_parms.IsSelectAllLevel ? string.Empty : " AND a.lv = 2";
        }

        protected override string OrderBy { get { return "a.code2"; } }

        protected override void AddColumns()
        {
            AddColumn("code2", "분류코드", 90);
            AddColumn("name", "분류명", 160);
            AddColumn("lv_name", "단계", 60);
            AddColumn("cate1_name", "대분류", 120);
            AddColumn("cate2_name", "중분류", 120);
            AddColumn("remarks", "비고", 160);
        }

        protected override void AddFindFields(FindSetupWindow _setup)
        {
            _setup.AddA("a.name", "분류명", FindSetupWindow.OperatorType.LIKE, true);
            _setup.AddA("a.code2", "분류코드", FindSetupWindow.OperatorType.LIKE, true);
            _setup.AddA("a.cate1_name", "대분류", FindSetupWindow.OperatorType.LIKE, false);
            _setup.AddA("a.cate2_name", "중분류", FindSetupWindow.OperatorType.LIKE, false);
        }

        public class Params : FindWindowParamsBase
        {
            /// <summary>대/중/소분류 모두 (false: 소분류만)</summary>
            public bool IsSelectAllLevel { get; set; }

            public Params(string _findText = "")
                : base(_findText)
            {
                // The default is 소분류 only, matching the category codes that products carry.
                IsSelectAllLevel = false;
            }
        }
    }
}

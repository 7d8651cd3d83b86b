namespace J3Main
{
    /// <summary>
    /// Column names of production tables, as the production screens index their DataRows
    /// (m_nRow[DbDefine.ProdResultTable.order_qty]). Each value is the column's name in the SQL
    /// that fills those rows (prod_result, prod_result_poor, prod_poor_category).
    /// </summary>
    public static class DbDefine
    {
        /// <summary>prod_result: production result of a work order.</summary>
        public static class ProdResultTable
        {
            public const string TABLE_NAME = "prod_result";
            public const string midx = "midx";
            public const string order_qty = "order_qty";
            public const string prod_qty = "prod_qty";
            public const string bad_qty = "bad_qty";
            public const string out_qty = "out_qty";
        }

        /// <summary>prod_result_poor: defect quantities per defect category of a production result.</summary>
        public static class ProdResultPoorTable
        {
            public const string TABLE_NAME = "prod_result_poor";
            public const string midx = "midx";
            public const string seq = "seq";
            public const string poor_code = "poor_code";
            public const string poor_name = "poor_name";
            public const string qty = "qty";
            public const string data_creator = "data_creator";
            public const string data_updater = "data_updater";
        }

        /// <summary>prod_poor_category: defect categories.</summary>
        public static class ProdPoorCategoryTable
        {
            public const string TABLE_NAME = "prod_poor_category";
            public const string code = "code";
            public const string name = "name";
        }
    }
}

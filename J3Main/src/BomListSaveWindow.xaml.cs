/*
 * Edits the bill of materials of one parent product. A grid lists the office's products with the
 * current components first, and each qty cell edit is written to the BOM table at once. The
 * constructor picks the table (bomlist or bomlist_yeo) from the mode. Window_Loaded checks that
 * the parent exists and sets up the filters, and ContentRendered runs the first DataQuery, which
 * builds the SQL from GetSqlSelect and the filter controls before SetBomList copies stored
 * quantities into the rows. CellValueChanged passes the edited row to BomListSave, which deletes,
 * updates or inserts the BOM row. Before an insert it walks up the parent chain so that a product
 * never becomes a component of its own ancestor.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjWpfControls;
using MjLib;

using J3Main.DbObject;
using MjWpfForms;
using System.Collections.Generic;
using DevExpress.Data;
using DevExpress.Xpf.Grid;
using J3Main.Modules;

namespace J3Main
{
    public partial class BomListSaveWindow : System.Windows.Window
    {
        #region Member Variable

        /// <summary>
        /// Window settings keyed by class name plus BomMode, so JEONG and YEO keep their own sort
        /// order and filter choices.
        /// </summary>
        IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout settings, keyed by the form config's ID and saved when the window closes.
        /// </summary>
        IConfigManager m_cfgGrid;

        /// <summary>
        /// Writes BOM rows (insert, update, delete) for the BomMode given to the constructor.
        /// </summary>
        BomListTable m_dbObject;
        /// <summary>
        /// Grid source rebuilt by every DataQuery. The previous table is disposed first, and the
        /// product code is the primary key.
        /// </summary>
        DataTable m_dtTable;
        /// <summary>
        /// BOM rows for the parent and one component, reloaded on each save. Empty means the
        /// component is new; otherwise Rows[0] is the row that gets updated.
        /// </summary>
        DataTable m_SaveTable;
        /// <summary>
        /// Snapshot of the parent's BOM rows, taken once on load before any edit in this window.
        /// </summary>
        DataTable m_OrgTable;

        /// <summary>
        /// Popup that chooses which product fields the free-text search matches. It outlives single
        /// searches and is closed explicitly in Window_Closing.
        /// </summary>
        FindSetupWindow m_FindSetupWindow;

        /// <summary>
        /// Parent product code, kept as a string. It is pasted straight into SQL and compared with
        /// row codes as text.
        /// </summary>
        string m_PCode;
        BomMode m_BomMode;
        BomType m_BomType;
        /// <summary>
        /// Table name set by the constructor from m_BomMode. Every query here reads or writes it,
        /// except FindPCodeInBOM, which always reads bomlist.
        /// </summary>
        string m_sMainTable;

        /// <summary>
        /// BOM sequence. Every BOM query filters on it, so each seq is a separate BOM of the same
        /// parent.
        /// </summary>
        int m_iSeq;

        /// <summary>
        /// Set by TreeDataTableSet_Parent when the candidate component is found among the parent's
        /// ancestors. BomListSave resets it before each walk.
        /// </summary>
        bool m_ParentFlag;
        // Products whose parents TreeDataTableSet_Parent has already walked.
        HashSet<int> m_hsParentVisited = new HashSet<int>();
        #endregion

        #region Properties

        /// <summary>
        /// Becomes true after any successful insert, update or delete and is never reset here, so a
        /// caller can tell afterwards whether the BOM changed.
        /// </summary>
        public bool m_bChangeYn { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Takes the parent code, mode, type and seq. Only JEONG and YEO set m_sMainTable, the
        /// title and the background.
        /// </summary>
        public BomListSaveWindow(string _sPcode, BomMode _bomMode, BomType _bomType, int iSeq)
        {
            InitializeComponent();

            m_dbObject = new BomListTable(GVar.Db, _bomMode);

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name + "_" + _bomMode.ToString());
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // The find setup gets its own config, named after the form's ID with a suffix, so its
            // field choices are stored apart from the window settings.
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));

            m_PCode = _sPcode;
            m_BomMode = _bomMode;
            m_BomType = _bomType;
            m_iSeq = iSeq;

            m_bChangeYn = false;

            switch (m_BomMode)
            {
                case BomMode.JEONG:
                    m_sMainTable = "bomlist";
                    this.Title = Properties.Resources.Str08103;
                    ControlsUtil.SetDocumentPanelBackground(this.backPanel, BizMode.SALE, true);
                    break;
                case BomMode.YEO:
                    m_sMainTable = "bomlist_yeo";
                    this.Title = Properties.Resources.Str08104;
                    ControlsUtil.SetDocumentPanelBackground(this.backPanel, BizMode.BUY, true);
                    break;
            }
        }

        #endregion

        #region Form Event

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When the common load step fails, the window closes before any query is run.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }

            this.OrgDataTable();

            // Closes the window when the parent product code is not in product_m.
            if (this.LoadDataTable() == false) { this.Close(); return; }

            // 상품찾기
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                // If the first PC flag is set, the Dalvazo search window is used. Otherwise the
                // second flag picks ProductFindWindow when false and ProductInformalFindWindow
                // when true. All three allow multi-select and use the login user's office code.
                var parms = new ProductDalvazoFindWindow.Params("");
                parms.IsAllowMultiSelect = true;
                parms.IsMultiQtyView = false;
                parms.Ocode = GVar.LoginUser.OfficeCode;
                fbProduct.Parms = parms;
            }
            else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                var parms = new ProductFindWindow.Params("");
                parms.IsAllowMultiSelect = true;
                parms.IsMultiQtyView = false;
                parms.Ocode = GVar.LoginUser.OfficeCode;
                fbProduct.Parms = parms;
            }
            else
            {
                var parms = new ProductInformalFindWindow.Params("");
                parms.IsAllowMultiSelect = true;
                parms.IsMultiQtyView = false;
                parms.Ocode = GVar.LoginUser.OfficeCode;
                fbProduct.Parms = parms;
            }


            // 분류 및 그룹
            FillComboBoxUtil.Fill(cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true),
                J3Main.Modules.FillComboBoxUtil.TopItemType.ALL, null);
            // Each group combo gets a top item from a resource string. SelectedIndex 0 is that
            // item, and DataQuery then adds no filter for the combo.
            FillComboBoxUtil.Fill(cmbProductGroup1, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), Properties.Resources.Str02258, null);
            FillComboBoxUtil.Fill(cmbProductGroup2, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), Properties.Resources.Str02259, null);

            // Applies grid styling and formats qty with the DB's quantity decimal places, matching
            // the decimal CAST in GetSqlSelect.
            InitSpread();

            // Fields the free-text search may match. Code and barcode fields match by prefix;
            // name, norm and remarks use operator 0.
            m_FindSetupWindow.AddA("a.code1", Properties.Resources.Str00081, FindSetupWindow.OperatorType.StartsWith);
            m_FindSetupWindow.AddA("a.code2", Properties.Resources.Str00085, FindSetupWindow.OperatorType.StartsWith);
            m_FindSetupWindow.AddA("a.name", Properties.Resources.Str00086, 0);
            m_FindSetupWindow.AddA("a.norm", Properties.Resources.Str00083, 0);
            m_FindSetupWindow.AddA("a.remarks", Properties.Resources.Str00126, 0);
            m_FindSetupWindow.AddA("a.pce_bcode1", Properties.Resources.Str02921, FindSetupWindow.OperatorType.StartsWith);
            m_FindSetupWindow.AddA("a.pce_bcode2", Properties.Resources.Str01344, FindSetupWindow.OperatorType.StartsWith);
            m_FindSetupWindow.AddA("a.pce_bcode3", Properties.Resources.Str01345, FindSetupWindow.OperatorType.StartsWith);
            m_FindSetupWindow.AddA("a.box_bcode1", Properties.Resources.Str01346, FindSetupWindow.OperatorType.StartsWith);
            m_FindSetupWindow.AddA("a.box_bcode2", Properties.Resources.Str01347, FindSetupWindow.OperatorType.StartsWith);
            m_FindSetupWindow.AddA("a.box_bcode3", Properties.Resources.Str01348, FindSetupWindow.OperatorType.StartsWith);
            // Restores the last saved choice of search fields before the first search runs.
            m_FindSetupWindow.LoadRecentSetting();
            m_FindSetupWindow.Owner = this.Owner;

            // Sort choices. Each key equals the index that DataQuery maps to an ORDER BY.
            var source = new List<KeyValuePair<int, string>>();
            source.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00909));            // 코드1
            source.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str00908));            // 상품명
            source.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str00901));            // 코드2
            source.Add(new KeyValuePair<int, string>(3, Properties.Resources.Str09131));            // 수정일자

            cmbOrderBy.ItemsSource = source;
            // Restores the sort index saved by cmbOrderBy_SelectionChanged, defaulting to 0
            // (code1).
            cmbOrderBy.SelectedIndex = int.Parse(m_cfgForm.GetValue("정렬기준", "0"));
        }

        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this);
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The first query runs after rendering, so the window is already visible while the
            // data loads.
            this.DataQuery();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closed here explicitly because its Owner is this window's owner, not this window.
            m_FindSetupWindow.Close();

            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();

        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Esc closes the window and F5 queries, each only when no modifier key is held. Both
            // work by clicking the buttons, so the usual handlers and cursor changes run.
            switch (e.Key)
            {
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;
            }
        }
        #endregion

        #region Default Function

        /// <summary>
        /// Checks only that the parent code exists in product_m. Zero rows shows a message and
        /// returns false, and Window_Loaded then closes.
        /// </summary>
        private bool LoadDataTable()
        {
            string sSql = string.Empty;

            sSql = "code = " + m_PCode;
            if (GVar.Db.GetRowCount("product_m", sSql) == 0)
            {
                MessageBox.Show(Properties.Resources.Str08106, Properties.Resources.Str01055);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Joins the given columns' text, each followed by a separator. For example, pcode 10 and
        /// pscode 20 give "10|20|". A DBNull value becomes an empty string.
        /// </summary>
        private string GetDataRowKey(DataRow row, params string[] columnNames)
        {
            System.Text.StringBuilder rowKey = new System.Text.StringBuilder();

            foreach (string columnName in columnNames)
            {
                rowKey.Append(row[columnName].ToString());
                rowKey.Append("|");
            }

            return rowKey.ToString();
        }
        #endregion

        #region User Event

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            if (this.m_bChangeYn)
            {
                foreach (DataRow nRowO in this.m_OrgTable.Rows)
                {
                    for (int i = 0; i < this.m_SaveTable.Rows.Count; i++)
                    {
                        if (nRowO["pcode"].ToString() == this.m_SaveTable.Rows[i]["pcode"].ToString())
                        {

                        }
                    }
                }
            }

            // Nothing is saved on close; every change was already written when its cell changed.
            this.Close();
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // Wait cursor while the query runs, reset afterwards.
            this.Cursor = Cursors.Wait;

            this.DataQuery();

            this.Cursor = Cursors.Arrow;
        }

        private void DataQuery()
        {
            string sSql = this.GetSqlSelect();
            string sWhere = string.Empty;

            // These two conditions are always added, so sWhere is never empty. Code 1 and the
            // parent itself are never listed. GetSqlSelect depends on this: its second half puts
            // "and b.pscode is null" right after the {0} slot, so a WHERE must already be there.
            sWhere += " AND a.code <> 1";            
            sWhere += " AND a.code <> " + m_PCode;

            // A multi-selection in the product box wins over a single code. ResultMutiCode is
            // appended right after "a.code", so it must carry its own operator and values.
            if (this.fbProduct.ResultMutiCode == "" || this.fbProduct.ResultMutiCode == null)
            {
                if (this.fbProduct.Code != "")
                {
                    sWhere += string.Format(" AND a.code = {0}", this.fbProduct.Code);
                }
            }
            else
            {
                sWhere += string.Format(" AND a.code {0}", this.fbProduct.ResultMutiCode);
            }

            // Index 0 is the ALL item. Otherwise the LIKE matches the selected code2 and every
            // code starting with it, so "01" also takes "0102".
            if (this.cmbProductCategory.SelectedIndex > 0)
            {
                sWhere += " AND c.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
            }

            if (cmbProductGroup1.SelectedIndex > 0)
            {
                sWhere += string.Format(" AND a.prod_cate_code2 = {0}", cmbProductGroup1.SelectedValue);
            }

            if (cmbProductGroup2.SelectedIndex > 0)
            {
                sWhere += string.Format(" AND a.prod_cate_code3 = {0}", cmbProductGroup2.SelectedValue);
            }

            // Free text is used only when at least one search field is selected. The parentheses
            // keep its OR terms apart from the surrounding ANDs.
            if (this.txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                sWhere += " AND (" + m_FindSetupWindow.GetSQL(this.txtFind.Text, false) + ")";
            }
            // Index 0 shows all rows; index 1 gives hidden = 0 and index 2 gives hidden = 1.
            if (cmbHideData.SelectedIndex > 0)
            {
                sWhere += " AND a.hidden =" + (cmbHideData.SelectedIndex - 1).ToString();
            }

            if (sWhere != string.Empty)
            {
                // Substring(4) drops the leading " AND". For example, " AND a.code <> 1 AND a.code
                // <> 57" becomes " WHERE a.code <> 1 AND a.code <> 57".
                sWhere = " WHERE" + sWhere.Substring(4);
            }

            string sLimit = string.Empty;

            if (searchLimitBox.IsChecked == true)
            {
                // The LIMIT text fills slot {1}, which GetSqlSelect places after the second union
                // half.
                sLimit = " LIMIT " + searchLimitBox.GetIntValue().ToString();
            }


            // Every ordering starts with a.part, so components already in the BOM (part 0) come
            // before the other products (part 1). An index outside 0–3 leaves no ORDER BY.
            string sOrderby = string.Empty;
            if (this.cmbOrderBy.SelectedIndex == 0) // 코드
            {
                sOrderby += " ORDER BY a.part, a.code1, a.name, a.norm ";
            }
            else if (this.cmbOrderBy.SelectedIndex == 1) // 상품명
            {
                sOrderby += " ORDER BY a.part, a.name, a.norm, a.code1 ";
            }
            else if (this.cmbOrderBy.SelectedIndex == 2) // 코드2
            {
                sOrderby += " ORDER BY a.part, a.code2, a.name, a.norm ";
            }
            else if (this.cmbOrderBy.SelectedIndex == 3) // 수정일자
            {
                sOrderby += " ORDER BY a.part, a.data_updated DESC, a.code1, a.name, a.norm ";
            }

            // Fills the slots: {0} is the WHERE, used in both union halves, {1} the limit and {2}
            // the ORDER BY.
            sSql = string.Format(sSql, sWhere, sLimit, sOrderby);

            if (m_dtTable != null) { m_dtTable.Dispose(); }
            m_dtTable = GVar.Db.GetDataTable(sSql);
            if (m_dtTable == null) return;

            // Every row starts with qty 0 from the SELECT. Stored quantities are filled in only
            // when rows came back.
            if (m_dtTable.Rows.Count > 0)
            {
                SetBomList();
            }

            // The key on code is set after SetBomList, which finds rows with Select rather than by
            // key.
            GVar.Db.CreateTablePrimaryKey(this.m_dtTable, new string[] { "code" });
            this.dataGrid1.ItemsSource = m_dtTable;
            this.dataGrid1.View.Focus();
            // Focus lands on qty, the only column where Enter navigation stops.
            this.dataGrid1.CurrentColumn = this.dataGrid1.Columns["qty"];
            this.dataGrid1.View.Focusable = true;
        }

        /// <summary>
        /// Reads the parent's BOM rows for this type and seq and copies each qty onto every grid
        /// row whose code equals the pscode. Components that the filters left out of the grid are
        /// skipped. For example, a BOM row with pscode 57 and qty 2 sets qty 2 on the row with code
        /// 57.
        /// </summary>
        private void SetBomList()
        {
            string sSql = string.Empty;
            string sWhere = string.Empty;

            DataTable dataTable = null;

            sSql = "SELECT a.pscode, a.qty";
            sSql += " FROM " + m_sMainTable + " AS a";

            sSql += " WHERE";
            sSql += " a.bomtype = " + ((int)m_BomType).ToString();
            sSql += " AND a.seq = " + m_iSeq.ToString();
            sSql += " AND a.pcode = " + m_PCode;

            sSql += " ORDER BY a.pscode";

            dataTable = GVar.Db.GetDataTable(sSql);
            if (dataTable == null) return;

            if (dataTable.Rows.Count == 0) return;

            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                DataRow nRow = dataTable.Rows[i];

                sWhere = string.Empty;
                sWhere = "code = " + nRow["pscode"].ToString();

                DataRow[] foundRows = this.m_dtTable.Select(sWhere);
                if (foundRows.Length > 0)
                {
                    for (int j = 0; j < foundRows.Length; j++)
                    {
                        foundRows[j]["qty"] = nRow["qty"];
                    }
                }

            }
        }

        /// <summary>
        /// Returns a format string whose three slots DataQuery fills. The inner UNION ALL has part
        /// 0, products that are components of this parent, type and seq (inner join on the BOM
        /// table), and part 1, every other product (left join with b.pscode null). scode is the BOM
        /// row's storehouse, or 1 when that is empty or absent. The outer inner joins add the
        /// office's product_d prices and the category, group, type and storehouse names, so a
        /// product lacking any of these rows is not listed.
        /// </summary>
        private string GetSqlSelect()
        {
            string sSql = "";
            sSql += " SELECT";
            sSql += " a.ptype,";
            sSql += " a.prod_type, t.name as prod_typename,";
            sSql += " a.code, a.code1, a.code2, a.prod_cate_code, a.prod_cate_code2,";
            sSql += " a.prod_cate_code3, a.name, a.norm, a.pce_bcode1, a.pce_bcode2,";
            sSql += " a.pce_bcode3, a.box_bcode1, a.box_bcode2, a.box_bcode3, a.tax_yn,";
            sSql += " a.packqty, a.bowlpackqty, a.bowl_bcode1, a.bowl_bcode2, a.bowl_bcode3, ";
            sSql += " a.unit, a.stock_mng_yn, a.set_yn, a.hidden, a.remarks,";
            sSql += " a.cust_buy_code, a.pic1, a.pic2, a.pic3, a.pic4, a.pic5, a.pic6,";
            sSql += " a.pic1_add, a.pic2_add, a.pic3_add, a.pic4_add, a.pic5_add, a.pic6_add,";
            sSql += " a.color_code, a.color_name, a.maker_code, a.maker_name, a.prod_wt,";
            sSql += " a.eord_hidden, a.eord_stop_yn, a.eord_stop_reason, a.user_define1,";
            sSql += " a.user_define2, a.user_define3, a.user_define4, a.user_define5, a.user_define6, a.user_define7,";
            sSql += " a.user_define8, a.user_define9, a.user_define10, a.boru_code, a.boru_qty, a.box_code, a.box_qty, a.boru_x_box_yn, a.pos_main_yn,";
            sSql += " b.pcode, b.ocode, b.buyprice, b.saleprice, b.baseprice, ";
            sSql += " b.sale_charge_code,";
            sSql += " b.pointrate, b.cust_buy_code_d, b.data_updated, b.data_updater, a.data_created, a.data_creator,";
            sSql += " c.lv, e.name AS prod_cate_name2, f.name AS prod_cate_name3, ";
            // qty is a placeholder 0, cast to decimal when quantities use decimals so the column
            // can hold fractional values.
            if (GVar.ConfigDB.OptQtyDecNum > 0)
            {
                sSql += " CAST(0 as decimal) as qty";
            }
            else
            {
                sSql += " 0 as qty";
            }
            sSql += ", a.scode, s.name AS sname";
            sSql += " FROM (";
            sSql += " select 0 as part, a.*";
            sSql += " , CASE WHEN IFNULL(b.scode, '') <> '' THEN b.scode ELSE 1 END AS scode";
            sSql += " from product_m as a";
            sSql += " inner join product_category AS c ON a.prod_cate_code = c.code";
            sSql += string.Format(" inner join {0} as b on a.code = b.pscode and b.pcode={1} and b.bomtype={2} and b.seq={3}"
                        , m_sMainTable, m_PCode, (int)m_BomType, m_iSeq);
            sSql += " {0}";

            // 약식상품 포함 쿼리
            sSql += " union all";
            sSql += " select 1 as part, a.*";
            sSql += " , CASE WHEN IFNULL(b.scode, '') <> '' THEN b.scode ELSE 1 END AS scode";
            sSql += " from product_m as a";
            sSql += " inner join product_category AS c ON a.prod_cate_code = c.code";
            sSql += string.Format(" left join {0} as b on a.code = b.pscode and b.pcode={1} and b.bomtype={2} and b.seq={3}"
                        , m_sMainTable, m_PCode, (int)m_BomType, m_iSeq);
            sSql += " {0}";
            // Follows {0}, so it extends the WHERE that DataQuery always supplies and keeps part 1
            // free of current components.
            sSql += " and b.pscode is null";
            sSql += " {1}";

            sSql += " ) AS a";
            sSql += " INNER JOIN product_d AS b ON a.code = b.pcode and b.ocode = " + GVar.LoginUser.OfficeCode;
            sSql += " INNER JOIN product_category AS c ON a.prod_cate_code = c.code";
            sSql += " INNER JOIN product_category2 AS e ON a.prod_cate_code2 = e.code";
            sSql += " INNER JOIN product_category3 AS f ON a.prod_cate_code3 = f.code";
            sSql += " INNER JOIN product_type AS t ON a.prod_type = t.code";
            sSql += " INNER JOIN storehouses AS s ON a.scode = s.code";
            sSql += " {2}";

            return sSql;
        }

        /// <summary>
        /// A finished product search re-runs the query through btnQuery's click handler.
        /// </summary>
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Re-reads the same PC flags as Window_Loaded and swaps fbProduct.Parms when its current
        /// type differs from the one the flags now select, so a changed setting applies on the next
        /// focus. The test relies on Params.ToString returning the nested type's full name, as
        /// object.ToString does by default.
        /// </summary>
        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            var Ocode = GVar.LoginUser.OfficeCode;

            // 상품찾기
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                if (this.fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params"
                    || this.fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
                {
                    var parms = new ProductDalvazoFindWindow.Params("");
                    parms.IsAllowMultiSelect = true;
                    parms.IsMultiQtyView = false;
                    parms.Ocode = Ocode;
                    this.fbProduct.Parms = parms;
                }
            }
            else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                if (this.fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params"
                    || this.fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    var parms = new ProductFindWindow.Params("");
                    parms.IsAllowMultiSelect = true;
                    parms.IsMultiQtyView = false;
                    parms.Ocode = Ocode;
                    this.fbProduct.Parms = parms;
                }
            }
            else
            {
                if (this.fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params"
                    || this.fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    var parms = new ProductInformalFindWindow.Params("");
                    parms.IsAllowMultiSelect = true;
                    parms.IsMultiQtyView = false;
                    parms.Ocode = Ocode;
                    this.fbProduct.Parms = parms;
                }
            }
        }

        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Nothing removed means the first selection after the combo was filled, so filling it
            // does not start a query. An empty combo is skipped too.
            if (e.RemovedItems.Count == 0 || cmbProductCategory.Items.Count == 0)
            {
                return;
            }

            this.Cursor = Cursors.Wait;
            this.DataQuery();
            this.Cursor = Cursors.Arrow;
        }

        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            // The category is picked in a popup, then its code is set on the combo and the list is
            // queried again.
            var xWindow = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            xWindow.Owner = this.Owner;
            bool? result = xWindow.ShowDialog();
            if (result == true)
            {
                cmbProductCategory.SelectedValue = xWindow.Code2_Sub_Result;

                this.Cursor = Cursors.Wait;
                this.DataQuery();
                this.Cursor = Cursors.Arrow;

            }
        }

        private void cmbProductGroup1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same guard as the category combo: skip the first selection and an empty list.
            if (e.RemovedItems.Count == 0 || cmbProductGroup1.Items.Count == 0)
            {
                return;
            }

            this.Cursor = Cursors.Wait;
            this.DataQuery();
            this.Cursor = Cursors.Arrow;
        }

        private void cmbProductGroup2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same guard as the category combo: skip the first selection and an empty list.
            if (e.RemovedItems.Count == 0 || cmbProductGroup2.Items.Count == 0)
            {
                return;
            }

            this.Cursor = Cursors.Wait;
            this.DataQuery();
            this.Cursor = Cursors.Arrow;
        }

        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter runs the query. If no rows came back, focus returns to the search box instead
            // of staying on the grid, which DataQuery focuses.
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;

                if (m_dtTable.Rows.Count == 0)
                {
                    txtFind.Focus();
                }
            }
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            // Shows the search-field setup centred under its button.
            m_FindSetupWindow.ShowDialog(btnFindSetup, HorizontalAlignment.Center);
        }

        #endregion

        #region Grid Event

        /// <summary>
        /// Acts only on Enter navigation (the key is down or the grid reports Enter) and makes
        /// Enter move between qty cells. Reaching "unit" jumps to the next row's first tab-stop
        /// column and selects that row. Any other column except qty is skipped with MoveNextCell.
        /// </summary>
        private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            if (!this.IsInitialized) { return; }
            if (!Keyboard.IsKeyDown(Key.Return) && !dataGrid1.IsEnterKeyPressed) { return; }

            if (e.NewColumn.FieldName == "unit")
            {
                this.dataview.MoveNextRow();
                this.dataGrid1.CurrentColumn = this.dataGrid1.GetFirstTabColumn(IsTabStopColumn);
                this.dataGrid1.SelectItem(this.dataGrid1.View.FocusedRowHandle);
            }
            else
            {
                if (!IsTabStopColumn(e.NewColumn.FieldName))
                {
                    this.dataview.MoveNextCell();
                }
            }
        }

        /// <summary>
        /// qty is the only tab-stop column.
        /// </summary>
        private bool IsTabStopColumn(string _fieldName)
        {
            return _fieldName == "qty" ? true : false;
        }

        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            this.dataGrid1.RowChangedSelection(e);
        }

        #endregion


        /// <summary>
        /// Handles each committed cell edit. A cleared cell becomes 0, and an unchanged value
        /// returns early. Otherwise the row is saved at once through BomListSave, and on failure
        /// the old value is put back.
        /// </summary>
        private void dataview_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            var val = e.Value;
            var row = ((DataRowView)e.Row).Row;
            if (val is System.DBNull)
            {
                val = 0;
                row[e.Column.FieldName] = val;
            }
            // Compared both as text and with Equals; a match on either counts as no change, so
            // nothing is saved.
            if (e.OldValue.ToString() == val.ToString()
                || e.OldValue.Equals(val)) { return; }

            // An unchanged row that still holds a proposed version has an open edit. EndEdit
            // commits it so that BomListSave reads the new value.
            if (row.RowState == DataRowState.Unchanged && row.HasVersion(DataRowVersion.Proposed))
            {
                row.EndEdit();
            }
            if (!this.BomListSave(row))
            {
                row[e.Column.FieldName] = e.OldValue;
            }

        }
        #region APPEND FUNCTION

        /// <summary>
        /// Loads every BOM row of this parent, type and seq into m_OrgTable.
        /// </summary>
        private void OrgDataTable()
        {
            string sSql = string.Empty;

            sSql = "SELECT * FROM " + m_sMainTable + " AS a";

            sSql += " WHERE";
            sSql += " a.bomtype = " + ((int)m_BomType).ToString();
            sSql += " and a.pcode = " + m_PCode;
            sSql += " AND a.seq = " + m_iSeq.ToString();

            m_OrgTable = GVar.Db.GetDataTable(sSql);
        }

        /// <summary>
        /// Overload taking a grid row: loads the BOM rows for the parent with that row's product as
        /// component. BomListSave uses the row count to choose between insert, update and delete.
        /// </summary>
        private void LoadDataTable(DataRow _nRow)
        {
            string sSql = string.Empty;

            sSql = "SELECT * FROM " + m_sMainTable + " AS a";

            sSql += " WHERE";
            sSql += " a.bomtype = " + ((int)m_BomType).ToString();
            sSql += " and a.pcode = " + m_PCode;
            sSql += " and a.pscode = " + _nRow["code"]?.ToString();
            sSql += " AND a.seq = " + m_iSeq.ToString();

            m_SaveTable = GVar.Db.GetDataTable(sSql);
        }

        /// <summary>
        /// Saves one grid row's qty as a BOM entry. It returns false when nothing may be saved, and
        /// the caller then reverts the cell. With an existing entry, qty 0 deletes it and any other
        /// value, negative included, updates it. Without one, qty 0 or less does nothing and
        /// returns true; otherwise NodeRepeatCheck and the parent walk must both pass before the
        /// insert.
        /// </summary>
        private bool BomListSave(DataRow _nRow)
        {
            bool bRes = true;

            // The parent cannot be its own component. DataQuery already leaves it out of the grid,
            // and this is a second check.
            if (_nRow["code"].ToString() == m_PCode)
            {
                MessageBox.Show(Properties.Resources.Str08105, Properties.Resources.Str01055);
                return false;
            }

            // Cleared first, so a failed load shows as null rather than leaving the previous
            // component's rows in place.
            m_SaveTable = null;
            this.LoadDataTable(_nRow);

            if (m_SaveTable == null)
            {
                MessageBox.Show(Properties.Resources.Str08107, Properties.Resources.Str01055);
                return false;
            }

            if (m_SaveTable.Rows.Count > 0)
            {
                // The text is converted to a number, so "0" and "0.00" both delete the entry.
                if (GMod.ConvertToDouble(_nRow["qty"].ToString()) == 0)
                {
                    bRes = DeleteRow(_nRow);
                }
                else
                {
                    bRes = UpdateRow(_nRow);
                }
            }
            else
            {
                if (GMod.ConvertToDouble(_nRow["qty"].ToString()) <= 0) { return true; }

                // BOM구성의 상품연결 설정시 같은 상품에 대한 설정은 저장하지 못하도록 처리.

                // 상품연결설정은 하려는 상품이 이미 설정했던 상품이라면 재설정되지 않도록 처리함.
                if (BomListTable.NodeRepeatCheck(int.Parse(m_PCode), int.Parse(_nRow["code"].ToString())
                                                                        , m_sMainTable, m_BomType, m_iSeq))
                {
                    MessageBox.Show(Properties.Resources.Str08108, Properties.Resources.Str01055);
                    return false;
                }

                // 상위 BOM 구성에 현재 상품 코드가 등록되어 있는 지 확인.
                this.m_ParentFlag = false;
                this.m_hsParentVisited.Clear();
                // For example, if product 5's BOM already holds parent 7, adding 5 to 7's BOM
                // would form a loop. The walk from 7 finds a row with pcode 5, sets the flag, and
                // the insert is refused.
                this.TreeDataTableSet_Parent(m_iSeq, (int)m_BomType, int.Parse(m_PCode), int.Parse(_nRow["code"].ToString()));
                if (this.m_ParentFlag)
                {
                    MessageBox.Show("해당 상품은 이미 상위 BOM구성단계에 등록된 상품이기 때문에 현재 BOM구성단계에는 등록이 불가합니다.", Properties.Resources.Str01055);
                    return false;
                }


                bRes = InsertRow(_nRow);
            }

            return bRes;
        }

        /// <summary>
        /// Adds a fresh row to the empty m_SaveTable through GetNewRow and fills it from the grid
        /// row, with the login user as creator and updater. AcceptChanges runs before the row goes
        /// to m_dbObject.InsertRow, and m_bChangeYn is set only when that call succeeds.
        /// </summary>
        private bool InsertRow(DataRow _nRow)
        {
            m_dbObject.GetNewRow(m_SaveTable);

            m_SaveTable.Rows[0]["seq"] = m_iSeq;
            m_SaveTable.Rows[0]["bomtype"] = (int)m_BomType;
            m_SaveTable.Rows[0]["pcode"] = m_PCode;
            m_SaveTable.Rows[0]["pscode"] = _nRow["code"];
            m_SaveTable.Rows[0]["qty"] = GMod.ConvertToDouble(_nRow["qty"].ToString());
            // scode comes from the grid row. GetSqlSelect defaults it to 1, and the storehouse
            // editor may have changed it.
            m_SaveTable.Rows[0]["scode"] = GMod.ConvertToDouble(_nRow["scode"]);
            m_SaveTable.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
            m_SaveTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;

            m_SaveTable.AcceptChanges();

            if (m_dbObject.InsertRow(m_SaveTable.Rows[0], true) == false)
            {
                return false;
            }

            m_bChangeYn = true;

            return true;
        }

        /// <summary>
        /// Writes into Rows[0], the first BOM row found for this component, taking qty and
        /// storehouse from the grid row. m_bChangeYn is set only when the database update succeeds.
        /// </summary>
        private bool UpdateRow(DataRow _nRow)
        {
            m_SaveTable.Rows[0]["qty"] = GMod.ConvertToDouble(_nRow["qty"].ToString());
            m_SaveTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            m_SaveTable.Rows[0]["scode"] = GMod.ConvertToDouble(_nRow["scode"]);
            m_SaveTable.AcceptChanges();

            if (m_dbObject.UpdateRow(m_SaveTable.Rows[0], true) == false)
            {
                return false;
            }

            m_bChangeYn = true;

            return true;
        }

        private bool DeleteRow(DataRow _nRow)
        {
            // Deletes by type, mode, parent, component and seq rather than through the loaded row,
            // so only the grid row's code is needed.
            if (!m_dbObject.DeleteRow_Bom((int)m_BomType, m_BomMode, m_PCode, _nRow["code"].ToString(), m_iSeq))
            {
                return false;
            }

            m_bChangeYn = true;

            return true;
        }

        /// <summary>
        /// Searches depth-first down bomlist from _sDestPcode for _sFindPcode, always with bomtype
        /// 0 and the current seq. Each level checks its direct components before recursing into
        /// them. The depth starts at -1 and grows by one per level. Past 20, a message is shown and
        /// false is returned, which also ends a loop of products.
        /// </summary>
        private bool FindPCodeInBOM(string _sDestPcode, string _sFindPcode, int _iThisLevel = -1)
        {
            bool bRes = false;
            string sSql = string.Empty;

            DataTable dataTable = null;

            if (_iThisLevel > 20)
            {
                MessageBox.Show("현재 제품연결정보에서 20단계이상의 계층을 지원하지 않습니다."
                    + "\n\n혹시 제품연결설정에서 무한루프(A제품의 하위 연결 정보에 A가 재포함되어 있는 경우)"
                    + "\n\n가 되어 있지 않는지 확인하세요.", J3Main.Properties.Resources.Str08109);
                return false;
            }

            sSql = "";
            sSql = "SELECT a.pscode FROM bomlist AS a";
            sSql += " WHERE";
            sSql += " a.bomtype = 0";
            sSql += " AND a.pcode = " + _sDestPcode;
            sSql += " AND a.seq = " + m_iSeq.ToString();

            dataTable = GVar.Db.GetDataTable(sSql);
            if (dataTable == null) return false;

            if (dataTable.Rows.Count == 0) return false;

            // 먼저 현재 찾으려는 상품코드가있는 지 확인 
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                if (dataTable.Rows[i]["pscode"].ToString() == _sFindPcode)
                {
                    return true;
                }
            }

            // 현재 구성품상품에 찾으려는 상품이 없으면 한층 더 깊게 재귀 호출
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                if (this.FindPCodeInBOM(dataTable.Rows[i]["pscode"].ToString()
                                , _sFindPcode, _iThisLevel + 1))
                {
                    return true;
                }
            }


            return bRes;
        }

        /// <summary>
        /// Walks upward from _iPcode_Parent. It finds every BOM row in which that product is a
        /// component and compares the owning product with _iPcode_chlid, setting m_ParentFlag on a
        /// match and otherwise recursing into that owner. A match returns from the current level
        /// only, but the flag stays set. Callers must clear the flag and m_hsParentVisited first.
        /// </summary>
        private void TreeDataTableSet_Parent(int _iSeq, int _iBType, int _iPcode_Parent, int _iPcode_chlid)
        {
            // A product met again is not walked again, so a cycle between products ends here.
            if (!this.m_hsParentVisited.Add(_iPcode_Parent))
                return;

            string sSql = string.Empty;

            DataTable dataTable = null;

            sSql = this.GetTreeItemSQL_Parent(_iSeq, _iPcode_Parent);

            dataTable = GVar.Db.GetDataTable(sSql);

            if (dataTable.Rows.Count > 0)
            {
                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    DataRow nRow = dataTable.Rows[i];

                    // 상위 BOM구성 단계에 현재 상품이 등록되어 있는 지 확인.
                    if (nRow["pcode"].ToString() == _iPcode_chlid.ToString())
                    {
                        this.m_ParentFlag = true;
                        return;
                    }

                    this.TreeDataTableSet_Parent(_iSeq, _iBType, GMod.ConvertToInt(nRow["pcode"].ToString()), _iPcode_chlid);
                }
            }
        }
        /// <summary>
        /// Selects the rows in which _iPcode is a component, for this window's BOM type and the
        /// given seq.
        /// </summary>
        private string GetTreeItemSQL_Parent(int _iSeq, int _iPcode)
        {
            string sSql = string.Empty;

            sSql = "SELECT a.pcode, a.pscode, a.bomtype, a.seq ";
            sSql += " FROM " + m_sMainTable + " AS a";
            sSql += " WHERE";
            sSql += " a.pscode = " + _iPcode.ToString();
            sSql += " AND a.bomtype = " + ((int)m_BomType).ToString();
            sSql += " AND a.seq = " + _iSeq.ToString();

            return sSql;
        }
        #endregion

        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Skips the initial selection, saves the index, then queries through btnQuery's click
        /// handler, which also sets the wait cursor.
        /// </summary>
        private void cmbOrderBy_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }

            m_cfgForm.SetValue("정렬기준", cmbOrderBy.SelectedIndex.ToString());

            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbHideData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips the first selection. It then saves the chosen index, or writes back the stored
            // value when nothing is selected, and queries again.
            if (e.RemovedItems.Count == 0 || cmbHideData.Items.Count == 0) { return; }

            if (cmbHideData.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbHideData", cmbHideData.SelectedIndex.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbHideData", m_cfgForm.GetValue("cmbHideData", "0"));

            }
            this.DataQuery();
        }

        private void ButtonEditSettings_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // Queued on the dispatcher, so the editor work runs after the button click has
            // finished.
            this.Dispatcher.BeginInvoke(new Action(this.CellButtonClick));
        }

        /// <summary>
        /// Clears the active editor's value and reopens the editor. When the value is already empty
        /// it is first set to 1, so assigning the empty string is always a change.
        /// </summary>
        private void CellButtonClick()
        {
            if (dataGrid1.View.ActiveEditor == null) return;
            if ((dataGrid1.View.ActiveEditor.EditValue?.ToString() ?? "") == string.Empty)
            {
                dataGrid1.View.ActiveEditor.EditValue = 1;
            }
            dataGrid1.View.ActiveEditor.EditValue = string.Empty;
            dataGrid1.View.CloseEditor();
            dataGrid1.View.ShowEditor();
        }

        /// <summary>
        /// Validating the storehouse name opens the storehouse search with the typed text. A pick
        /// writes scode to the data row found through the list index, so grid sorting does not
        /// matter, and shows the name. A cancel hides the editor and, when Enter was pressed, keeps
        /// the current cell.
        /// </summary>
        private void GridColumn_Sname_Validate(object sender, GridCellValidationEventArgs e)
        {
            var param = new StoreHousesFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            var row = StoreHousesTable.ShowFindWindow(new StoreHousesTable.DataFind(), param, Window.GetWindow(this));
            if (row != null)
            {
                int iHandle = dataGrid1.GetListIndexByRowHandle(e.RowHandle);

                m_dtTable.Rows[iHandle]["scode"] = row["code"];
                dataGrid1.View.ActiveEditor.EditValue = row["name"];
                dataGrid1.SetFocusedRowCellValue("scode", row["code"]);
            }
            else
            {
                dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed) dataGrid1.StayCurrentCell(e);
            }
        }
    }
}

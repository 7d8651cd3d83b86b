/*
 * Lets a user assign one manufacturing process to each product under the BOM mode chosen by the
 * radio buttons, and then list materials for each step of that process, writing every grid edit
 * straight to the database. A query fills dataGrid_Main from product_m left-joined to
 * makejobpath_m for the current m_BomMode. Moving to a product row rebuilds the BOM, SET and BOX
 * component trees and loads that path's process steps into dataGrid_Pm. Moving to a step loads its
 * material rows into dataGrid_Pd, followed by a blank trailing row for new input. CellValueChanged
 * handlers turn edits into insert, update or delete calls on m_dbObject_Main and m_dbObject_Det,
 * and midx 0 marks a product that has no path yet. m_BomMode must be set before SetBomModeChange
 * picks m_sBomMainTable, which every tree query reads, and m_bRefreshSheetYn stays false until the
 * window has rendered and the view authority check has passed.
 */
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Properties;
using MjLib;
using MjLib.DB;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using MjWpfForms;
using MjWpfControls;
using J3Main.Modules;
using J3Main.UserControls;

namespace J3Main
{
    [DesignTimeVisible(false)]
    public partial class MakeProdPathManageUC : MdiChildCommon
    {
        /// <summary>
        /// Data object for the master path rows behind dataGrid_Main: validation, insert, update
        /// and delete all go through it, keyed by the row's midx.
        /// </summary>
        private MakeJobPathMstTable m_dbObject_Main;
        /// <summary>
        /// Data object for the material rows behind dataGrid_Pd; it also creates the blank trailing
        /// row through GetNewRow_Each.
        /// </summary>
        private MakeJobPathDetTable m_dbObject_Det;
        /// <summary>
        /// Flat tree table shaped by SetEmptyTreeTable and filled by AddTreeRow; the three per-type
        /// tables below are the ones the trees are actually built from.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// Flat, depth-first rows of the BOM tree for the current product; stays null when the
        /// product has no BOM rows, and FindItem returns early in that case.
        /// </summary>
        private DataTable m_dtTable_Bom;
        private DataTable m_dtTable_Set;
        private DataTable m_dtTable_Box;
        /// <summary>
        /// Source of dataGrid_Main, keyed on code; replaced and disposed on every RefreshProd, and
        /// edited rows are written back to the database immediately.
        /// </summary>
        private DataTable m_ProdTable;
        /// <summary>
        /// Process steps of the selected path, bound to dataGrid_Pm and keyed on the step code.
        /// </summary>
        private DataTable m_MakeJob_M_Table;
        /// <summary>
        /// Material rows of the selected step, bound to dataGrid_Pd and keyed on pcode; its last
        /// row is the blank input row added by AddNewRow_Pd, which the delete and insert logic rely
        /// on.
        /// </summary>
        private DataTable m_MakeJob_D_Table;
        /// <summary>
        /// Products picked in the most recent product search window; the Pd CellValueChanged
        /// handler walks these rows to insert several materials from a single pick.
        /// </summary>
        private DataTable m_prodFindedTable;
        private string m_Title_Name = string.Empty;
        /// <summary>
        /// Set when the user re-picks a product on a row that already has one, so the next Pd
        /// CellValueChanged still runs even if the name it sees has not changed; that handler
        /// clears it each time it runs past its equality check.
        /// </summary>
        private bool m_bForceCellValueChanged;
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;
        /// <summary>
        /// Holds which search fields are ticked; GetSQL turns txtFind into the OR-clause that
        /// RefreshProd appends.
        /// </summary>
        private FindSetupWindow m_FindSetupWindow;
        /// <summary>
        /// Name of the BOM table for the current mode, set by SetBomModeChange and concatenated
        /// into both tree queries.
        /// </summary>
        private string m_sBomMainTable;
        private BomListTable m_dbObject;
        /// <summary>
        /// Hidden root whose Children collection is bound to trvBom; _dataList_Bom is a flat list
        /// of every node, used to look up parents by id and level.
        /// </summary>
        private BomListTreeObject _dataRoot_Bom;
        private ObservableCollection<BomListTreeObject> _dataList_Bom;
        private BomListTreeObject _dataRoot_Set;
        private ObservableCollection<BomListTreeObject> _dataList_Set;
        private BomListTreeObject _dataRoot_Box;
        private ObservableCollection<BomListTreeObject> _dataList_Box;
        /// <summary>
        /// Gates the tree selection handlers and RefreshSheet; it turns true only in
        /// Window_ContentRendered after the authority check passes.
        /// </summary>
        private bool m_bRefreshSheetYn;
        /// <summary>
        /// Count of tree items visited during one ExpandSubContainers_Refresh pass; callers reset
        /// it to 0 first, because the check against chkPlus depends on it starting there.
        /// </summary>
        private int m_iPiVotNum;
        /// <summary>
        /// Names of the BOM rows matched by the last FindItem search, in the order they were
        /// visited.
        /// </summary>
        private string[] m_Products;
        /// <summary>
        /// Add-on flags read at load; ProdUpdate opens the set or box editor only when the matching
        /// flag is true.
        /// </summary>
        private bool m_bSetUseYn;
        private bool m_bBoxUseYn;
        private BomMode m_BomMode;


        public MakeProdPathManageUC()
        {
            InitializeComponent();

            // The mode is set before the BOM data object is built and before SetBomModeChange
            // runs, because both read it; later mode switches change m_BomMode but do not rebuild
            // m_dbObject.
            m_BomMode = BomMode.JEONG;
            m_dbObject = new BomListTable(GVar.Db, this.m_BomMode);
            m_dbObject_Main = new MakeJobPathMstTable(GVar.Db);
            m_dbObject_Det = new MakeJobPathDetTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            // Grid layouts are stored under the form config's ID, so the three grids share one
            // grid config store.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            // The search-field window keeps its own settings under the form ID plus a suffix, so
            // they survive between sessions separately from the form settings.
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));
            m_bRefreshSheetYn = false;

            // Sets the panel background and m_sBomMainTable for the initial mode, before any tree
            // query can run.
            this.SetBomModeChange();
        }

        //초기 설정
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A false result from the shared load routine closes the view before any combo box or
            // grid is set up.
            if (!this.LoadedCommon(m_cfgForm))
            {
                Close();
                return;
            }

            //Set ADD ON
            this.m_bSetUseYn = GVar.ConfigDB.AddonProductSet;
            // Both add-on flags are read once per load, so a change to them takes effect only when
            // the view is reopened.
            this.m_bBoxUseYn = GVar.ConfigDB.AddonBoxManage2;

            //comboBox 설정
            FillComboBoxUtil.Fill(this.cmbProductCategory,
                                 ProductCategoryTable.GetFillComboBoxData(true, -1),
                                 FillComboBoxUtil.TopItemType.ALL,
                                 m_cfgForm.GetValue("cmbProductCategory", "-1"));

            // Each combo box restores its last saved value, defaulting to "-1"; the
            // SelectionChanged handlers ignore this first fill because RemovedItems is empty.
            FillComboBoxUtil.Fill(this.cmbProdCateGroup1,
                                  ProductCategoryGroupTable.GetFillComboBoxData("product_category2"),
                                  Properties.Resources.Str02258,
                                  m_cfgForm.GetValue("cmbProdCateGroup1", "-1"));

            FillComboBoxUtil.Fill(this.cmbProdCateGroup2,
                                  ProductCategoryGroupTable.GetFillComboBoxData("product_category3"),
                                  Properties.Resources.Str02259,
                                  m_cfgForm.GetValue("cmbProdCateGroup2", "-1"));

            FillComboBoxUtil.Fill(cmbMftType,
                                      MakeFtMstTable.GetFillComboBoxData(),
                           FillComboBoxUtil.TopItemType.ALL,
                                      m_cfgForm.GetValue("cmbMftType", "-1"));

            // The setting is stored as a bool's string form; any stored value other than "False"
            // leaves the box checked.
            if (m_cfgForm.GetValue("chkPlus", false.ToString()) == false.ToString())
            {
                chkPlus.IsChecked = false;
            }
            else
            {
                chkPlus.IsChecked = true;
            }

            // The saved value is an index, not a value: 0 shows all rows, and 1 and 2 filter
            // hidden = 0 and hidden = 1 in RefreshProd; a non-numeric stored value makes int.Parse
            // throw.
            cmbHideData.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbHideData", "1"));

            searchLimitBox.Setting(m_cfgForm);

            //검색설정 컨트롤
            this.m_FindSetupWindow.AddA("a.code1", Properties.Resources.Str00081, FindSetupWindow.OperatorType.LIKE);
            this.m_FindSetupWindow.AddA("a.code2", Properties.Resources.Str00085, FindSetupWindow.OperatorType.LIKE);
            this.m_FindSetupWindow.AddA("a.name", Properties.Resources.Str00086, FindSetupWindow.OperatorType.LIKE);
            this.m_FindSetupWindow.AddA("a.norm", Properties.Resources.Str00083, FindSetupWindow.OperatorType.LIKE);
            this.m_FindSetupWindow.AddA("a.pce_bcode1", Properties.Resources.Str02921, FindSetupWindow.OperatorType.LIKE);
            this.m_FindSetupWindow.AddA("a.pce_bcode2", Properties.Resources.Str01344, FindSetupWindow.OperatorType.LIKE);
            this.m_FindSetupWindow.AddA("a.pce_bcode3", Properties.Resources.Str01345, FindSetupWindow.OperatorType.LIKE);
            this.m_FindSetupWindow.AddA("a.box_bcode1", Properties.Resources.Str01346, FindSetupWindow.OperatorType.LIKE);
            this.m_FindSetupWindow.AddA("a.box_bcode2", Properties.Resources.Str01347, FindSetupWindow.OperatorType.LIKE);
            this.m_FindSetupWindow.AddA("a.box_bcode3", Properties.Resources.Str01348, FindSetupWindow.OperatorType.LIKE);

            // The recent selection is restored only after every field has been added, so that each
            // saved choice has a field to attach to.
            this.m_FindSetupWindow.LoadRecentSetting();
            this.m_FindSetupWindow.Owner = this.Owner;

            InitSpread_Main();
        }

        private void InitSpread_Main()
        {
            // Grid styles must be applied before the saved splitter sizes below are restored and
            // before any data is bound.
            this.InitSpread_Prod();
            this.InitSpread_Pm();
            this.InitSpread_Pd();

            GridLengthConverter cvt = new GridLengthConverter();
            // "-1" means no width has been saved yet, so the product column sizes itself;
            // otherwise the saved GridLength string is parsed back.
            if (m_cfgForm.GetValue("cdf_Prod", "-1") == "-1")
            {
                this.cdf_Prod.Width = GridLength.Auto;
            }
            else
            {
                this.cdf_Prod.Width = (GridLength)cvt.ConvertFromString(m_cfgForm.GetValue("cdf_Prod", "0").ToString());
            }

            // Row heights fall back to 200 and 150 when nothing is saved; Window_Closing writes
            // these keys back in the same GridLength string form.
            this.rowjob.Height = (GridLength)cvt.ConvertFromString(m_cfgForm.GetValue("rowjob", "200").ToString());
            this.rowDef1.Height = (GridLength)cvt.ConvertFromString(m_cfgForm.GetValue("rowDef1", "150").ToString());

            // Each tab is selected once in turn and then the selection returns to the first tab,
            // so every tab's content has been selected at least once.
            for (int i = 0; i < myTabMain.Items.Count; i++)
            {
                myTabMain.SelectedIndex = i;
            }
            myTabMain.SelectedIndex = 0;

        }


        private void InitSpread_Prod()
        {
            this.dataGrid_Main.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.None);
            // Creator and updater columns show employee names through combo items loaded once
            // here; they are not reloaded when employees change.
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
        }

        private void InitSpread_Pm()
        {
            // The steps grid uses the VIEW style while the product and material grids use NORMAL,
            // matching the fact that only the other two grids have CellValueChanged handlers that
            // write data.
            this.dataGrid_Pm.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None);
        }

        private void InitSpread_Pd()
        {
            this.dataGrid_Pd.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.None);
            // Quantity decimals come from the database-wide config value OptQtyDecNum.
            this.dataGrid_Pd.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
        }

        // 창이 활성화 되면...
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Without view-or-use authority the view closes here, before the gate flag is raised,
            // so no tree handler ever runs.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true))
            {
                Close();
                return;
            }
            // Raised only after the check above; from now on, tree selection changes can reach
            // RefreshSheet.
            m_bRefreshSheetYn = true;

            // Each tree starts with just its placeholder node until a product row is chosen.
            this.SetRootList_Bom();
            trvBom.ItemsSource = _dataRoot_Bom.Children;

            this.SetRootList_Set();
            trvSet.ItemsSource = _dataRoot_Set.Children;

            this.SetRootList_Box();
            trvBox.ItemsSource = _dataRoot_Box.Children;
        }

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // The find window is a separate window that is only hidden between uses, so it must be
            // closed explicitly along with this view.
            this.m_FindSetupWindow.Close();
            this.ClosingCommon(this.m_cfgForm);

            this.dataGrid_Main.MjSaveLayout();
            this.dataGrid_Pm.MjSaveLayout();
            this.dataGrid_Pd.MjSaveLayout();

            // Splitter sizes are saved as GridLength strings, which InitSpread_Main parses back
            // with GridLengthConverter.
            m_cfgForm.SetValue("cdf_Prod", this.cdf_Prod.Width.ToString());
            m_cfgForm.SetValue("rowDef1", this.rowDef1.Height.ToString());
            m_cfgForm.SetValue("rowjob", this.rowjob.Height.ToString());

        }


        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Shortcuts fire only without modifiers, so Ctrl or Shift combinations pass
                // through to the focused control; F4 deletes master paths through btnDel_Main, not
                // material rows.
                case Key.F4: //삭제
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                    {
                        return;
                    }
                    ControlsUtil.PerformClick(btnDel_Main);
                    e.Handled = true;
                    break;

                case Key.F5: //조회
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                    {
                        return;
                    }
                    ControlsUtil.PerformClick(btnQuery);
                    e.Handled = true;
                    break;

                case Key.Escape: // 닫기
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                    {
                        return;
                    }
                    ControlsUtil.PerformClick(btnClose);
                    e.Handled = true;
                    break;
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // There is no try/finally here, so the arrow cursor returns only if RefreshProd
            // completes without throwing.
            this.Cursor = Cursors.Wait;

            this.RefreshProd();

            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// 상품리스트 다시 읽기
        /// </summary>
        private void RefreshProd()
        {
            // Every filter appends its own " AND ..." piece; the leading " AND" is stripped once
            // at the end when WHERE is added.
            string sSQL = GetSqlSelect_Prod();
            string strWhere = string.Empty;

            // The product with code 1 is always excluded, which also guarantees that strWhere is
            // non-empty.
            strWhere += " AND a.code <> 1";

            if (cmbHideData.SelectedIndex > 0)
            {
                // Index 1 filters hidden = 0 and index 2 filters hidden = 1; index 0 adds no
                // filter.
                strWhere += string.Format(" AND a.hidden = {0}", cmbHideData.SelectedIndex - 1);
            }

            // The search text applies only when at least one search field is ticked; otherwise
            // typed text is ignored.
            if (txtFind.Text != string.Empty && this.m_FindSetupWindow.SelCount() > 0)
            {
                strWhere += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text, false, false) + ")";
            }

            if (this.cmbMftType.SelectedIndex > 0)
            {
                // The filter is on the joined path's mft_code, so products with no path in the
                // current mode (NULL after the left join) are dropped whenever a process type is
                // chosen.
                strWhere += string.Format(" AND m.mft_code = {0}", this.cmbMftType.SelectedValue);
            }

            if (this.cmbProductCategory.SelectedIndex > 0)
            {
                // A prefix match on code2 includes every sub-category beneath the chosen category;
                // for example, a value 01 matches 01, 0102 and 010203.
                strWhere += " AND c.code2 LIKE '" + this.cmbProductCategory.SelectedValue + "%'";
            }

            if (this.cmbProdCateGroup1.SelectedIndex > 0)
            {
                strWhere += string.Format(" AND a.prod_cate_code2 = {0}", this.cmbProdCateGroup1.SelectedValue);
            }

            if (this.cmbProdCateGroup2.SelectedIndex > 0)
            {
                strWhere += string.Format(" AND a.prod_cate_code3 = {0}", this.cmbProdCateGroup2.SelectedValue);
            }

            if (strWhere != string.Empty)
            {
                // Substring(4) removes the first " AND", so " AND a.code <> 1 AND a.hidden = 0"
                // becomes " a.code <> 1 AND a.hidden = 0".
                sSQL += " WHERE" + strWhere.Substring(4);
            }
            sSQL += " ORDER BY a.code1"; //품번순

            if (this.m_ProdTable != null)
            {
                // The previous table is disposed before the new one replaces it as the grid's
                // source.
                this.m_ProdTable.Dispose();
            }

            m_ProdTable = GVar.Db.GetDataTable(sSQL);
            // The key on code lets rows be found by product code and rejects duplicate codes from
            // the query.
            GVar.Db.CreateTablePrimaryKey(m_ProdTable, new string[] { "code" });
            // Category names are filled in before binding, so the grid never shows the empty
            // placeholder columns.
            this.Add_ProdCategoryName();

            this.dataGrid_Main.ItemsSource = m_ProdTable;
        }

        private string GetSqlSelect_Prod()
        {
            string sSQL = string.Empty;

            // Products are inner-joined to category and type, so a product whose category or type
            // row is missing is never listed.
            sSQL += "SELECT";
            sSQL += " a.code, a.code1, a.code2, a.name, a.norm, a.prod_cate_code, a.prod_cate_code2, a.prod_cate_code3, t.name AS prod_typename,";
            sSQL += " c.name AS pclassnm1, '' AS pclassnm2, '' AS pclassnm3,";
            // IFNULL defaults give products with no path midx 0, mft_code -1 and an empty process
            // name; CellValueChanged and both delete paths treat midx 0 as "no path yet".
            sSQL += " IFNULL(m.midx, 0) AS midx, IFNULL(m.mft_code, -1) AS mft_code, IFNULL(m.name, '') AS mft_name, IFNULL(m.remarks, 0) AS remarks, ";
            // The current mode is injected as a constant makemode column, so every row carries the
            // mode it was loaded under.
            sSQL += " a.code as pcode, " + ((int)this.m_BomMode).ToString() + " as makemode, "; 
            sSQL += " a.data_created, a.data_creator, a.data_updated, a.data_updater, a.hidden";
            sSQL += " FROM (((product_m AS a";
            sSQL += " INNER JOIN product_category AS c ON a.prod_cate_code = c.code)";
            sSQL += " INNER JOIN product_type AS t ON a.prod_type = t.code)";
            // The subquery keeps only the path rows of the current mode, so switching mode shows a
            // different path set for the same products.
            sSQL += " LEFT JOIN";
            sSQL += " (SELECT a.midx, a.makemode, a.mft_code, a.remarks, a.pcode, b.name";
            sSQL += " FROM makejobpath_m AS a";
            sSQL += " INNER JOIN mft_process_m AS b ON a.mft_code = b.code";
            sSQL += " WHERE";
            sSQL += " a.makemode = "+((int)this.m_BomMode).ToString();
            sSQL += " ) AS m ON a.code = m.pcode)";

            return sSQL;
        }

        private void Add_ProdCategoryName()
        {
            string sSQL = string.Empty;
            DataTable dtTable = new DataTable();

            // The CASE maps a category's level to up to three name columns: level 0 gives (name,
            // '', ''), level 1 gives (cate1_name, name, '') and level 2 gives (cate1_name,
            // cate2_name, name).
            sSQL = " SELECT CASE lv WHEN 0 THEN name WHEN 1 THEN cate1_name WHEN 2 THEN cate1_name END AS pclassnm1, CASE lv WHEN 0 THEN '' WHEN 1 THEN name WHEN 2 THEN cate2_name END AS pclassnm2, CASE lv WHEN 0 THEN '' WHEN 1 THEN '' WHEN 2 THEN name END AS pclassnm3, code";
            sSQL += " FROM product_category";

            dtTable = GVar.Db.GetDataTable(sSQL);

            // One DataTable.Select per product row; a product whose category code is not found
            // keeps the empty placeholder names.
            foreach (DataRow row in m_ProdTable.Rows)
            {
                DataRow[] foundRows = dtTable.Select(" code = " + row["prod_cate_code"].ToString());
                if (foundRows.Length > 0)
                {
                    row["pclassnm1"] = foundRows[0]["pclassnm1"];
                    row["pclassnm2"] = foundRows[0]["pclassnm2"];
                    row["pclassnm3"] = foundRows[0]["pclassnm3"];
                    // AcceptChanges returns the row to Unchanged, so the filled names do not count
                    // as user edits in CellValueChanged's row-state checks.
                    row.AcceptChanges();
                }
            }
        }

        #region Bom

        private void RefreshSheet(TreeView _Trv)
        {
            // Selection events fired while the trees are first being bound are ignored until
            // ContentRendered raises the flag.
            if (!m_bRefreshSheetYn)
            {
                return;
            }

            this.Cursor = Cursors.Wait;
            Select_Base(_Trv);
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Trv 기본 Grid 불러오기
        /// </summary>
        private void Select_Base(TreeView _Trv)
        {
            // A null selection means the selected item is not a tree node object, so nothing is
            // loaded.
            BomListTreeObject items = _Trv.SelectedItem as BomListTreeObject;
            if (items == null)
            {
                return;
            }

            string pCode = items.id.ToString();
            if (pCode == string.Empty)   // 그리드 클리어..
            {
                return;
            }

            string sSQL = string.Empty;
            DataTable dt = null;

            // Loads one product joined to its price row for the logged-in user's office, its tax
            // name and its type; a product with no price row for that office returns no rows.
            sSQL = "SELECT";
            sSQL += " a.ptype,";
            sSQL += " CASE a.ptype WHEN 0 THEN '완제품' WHEN 1 THEN '반제품' ELSE '원자재' END AS ptypename,";
            sSQL += " a.prod_type, t.name as prod_typename,";
            sSQL += " a.code, a.code1, a.code2, a.name, a.norm, a.pce_bcode1,";
            sSQL += " a.unit, a.tax_yn, b.buyprice, b.saleprice, b.baseprice, a.remarks, c.name AS taxname";
            sSQL += " FROM (((product_m AS a";
            sSQL += " INNER JOIN code_dictionary AS c ON (a.tax_yn = c.code AND c.cate_code = 4))";
            sSQL += " INNER JOIN product_d AS b ON (a.code = b.pcode AND b.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
            sSQL += " INNER JOIN product_type AS t ON a.prod_type = t.code)";
            sSQL += " WHERE";
            sSQL += " a.code = " + pCode;

            dt = GVar.Db.GetDataTable(sSQL);
            if (dt == null)
            {
                return;
            }

            if (dt.Rows.Count == 0)
            {
                return;
            }

            DataRow nRow = dt.Rows[0];

        }

        private void SetRootList_Bom()
        {
            // The root's Children are bound to the tree, and one visible placeholder child sits at
            // index 0 of the flat list; it is built with the argument order
            // TreeSpreadSheet_Only_New uses, so it has code 0 and level -1.
            this._dataRoot_Bom = new BomListTreeObject(0, 0, "BOM ROOT", -1, 0, 0, "", "", "", @"/Images/취소_32.png");

            this._dataList_Bom = new ObservableCollection<BomListTreeObject>();
            BomListTreeObject list = new BomListTreeObject(0, 0, "BOM ROOT", -1, 0, 0, "", "", "", @"/Images/취소_32.png");

            // Level-0 rows carry parent_code 0, so GetParentIndex matches them to this placeholder
            // (id 0, level -1); rows whose parent cannot be found also fall back to index 0.
            this._dataRoot_Bom.Children.Add(list);
            this._dataList_Bom.Add(list);
        }

        private void SetRootList_Set()
        {
            this._dataRoot_Set = new BomListTreeObject(0, 0, "SET ROOT", -1, 0, 0, "", "", "", @"/Images/취소_32.png");

            this._dataList_Set = new ObservableCollection<BomListTreeObject>();
            BomListTreeObject list = new BomListTreeObject(0, 0, "SET ROOT", -1, 0, 0, "", "", "", @"/Images/취소_32.png");

            this._dataRoot_Set.Children.Add(list);
            this._dataList_Set.Add(list);
        }

        private void SetRootList_Box()
        {
            this._dataRoot_Box = new BomListTreeObject(0, 0, "BOX ROOT", -1, 0, 0, "", "", "", @"/Images/취소_32.png");

            this._dataList_Box = new ObservableCollection<BomListTreeObject>();
            BomListTreeObject list = new BomListTreeObject(0, 0, "BOX ROOT", -1, 0, 0, "", "", "", @"/Images/취소_32.png");

            this._dataRoot_Box.Children.Add(list);
            this._dataList_Box.Add(list);
        }

        /// <summary>
        /// Returns the flat-list index of the parent node for a row: the first node whose id equals
        /// the row's parent_code and whose level is one less, skipping any candidate that already
        /// has a child whose id equals the row's first column. If no node matches, it returns 0,
        /// the placeholder.
        /// </summary>
        private int GetParentIndex(DataRow _nRow, ObservableCollection<BomListTreeObject> _dataList)
        {
            int iIndex = 0;
            int i = 0;
            int j = 0;
            bool bCheckYn;

            for (i = 0; i < _dataList.Count; i++)
            {
                // The level check separates equal product codes that appear at different depths;
                // for example, product 7 at level 1 and at level 3 are different parents for a
                // level-2 row.
                if (_dataList[i].id.ToString() == _nRow["parent_code"].ToString() &&
                    _dataList[i].lv == int.Parse(_nRow["lv"].ToString()) - 1)
                {
                    bCheckYn = false;
                    for (j = 0; j < _dataList[i].Children.Count; j++)
                    {
                        if (_dataList[i].Children[j].id.ToString() == _nRow[0].ToString())
                        {
                            bCheckYn = true;
                            break;
                        }
                    }

                    // When the same product appears twice at one level, a candidate that already
                    // holds the child is skipped, so a repeated sub-row goes to the next matching
                    // parent.
                    if (bCheckYn == false)
                    {
                        iIndex = i;
                        break;
                    }
                }
            }

            return iIndex;
        }

        private void SetEmptyTreeTable()
        {
            // Column layout matches SetEmptyTreeTable_New minus its last three columns.
            m_dtTable = new DataTable();
            m_dtTable.Columns.Add(new DataColumn("seq", Type.GetType("System.Int32")));
            m_dtTable.Columns.Add(new DataColumn("code", Type.GetType("System.Int32")));
            m_dtTable.Columns.Add(new DataColumn("parent_code", Type.GetType("System.Int32")));
            m_dtTable.Columns.Add(new DataColumn("code2", Type.GetType("System.String")));
            m_dtTable.Columns.Add(new DataColumn("name", Type.GetType("System.String")));
            m_dtTable.Columns.Add(new DataColumn("lv", Type.GetType("System.Int32")));
            m_dtTable.Columns.Add(new DataColumn("qty", Type.GetType("System.Double")));
            m_dtTable.Columns.Add(new DataColumn("imgurl", Type.GetType("System.String")));
        }

        /// <summary>
        /// The row number goes into code and the product code, as a string, into code2.
        /// </summary>
        private void AddTreeRow(int _iRowNum, int _iSeq, int _iPcode, string _sPname, int _iParent, double _dQty, int _iLv, string _sImgUrl)
        {
            string sPName = _sPname;
            DataRow nRow = m_dtTable.NewRow();

            nRow["seq"] = _iSeq;
            nRow["code"] = _iRowNum;
            nRow["parent_code"] = _iParent;
            nRow["code2"] = _iPcode.ToString();
            nRow["name"] = sPName;
            nRow["lv"] = _iLv;
            nRow["qty"] = _dQty;
            nRow["imgurl"] = _sImgUrl;

            this.m_dtTable.Rows.Add(nRow);
        }

        /// <summary>
        /// Expands every node recursively; child containers are generated lazily, so a node whose
        /// children are not generated yet gets a StatusChanged handler that recurses once
        /// generation completes.
        /// </summary>
        private void ExpandSubContainers(ItemsControl parentContainer)
        {
            foreach (object item in parentContainer.Items)
            {
                TreeViewItem currentContainer = parentContainer.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                if (currentContainer != null && currentContainer.Items.Count > 0)
                {
                    currentContainer.IsExpanded = true;
                    if (currentContainer.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated)
                    {
                        // eh is declared before it is assigned, so the delegate can unsubscribe
                        // itself after running once.
                        EventHandler eh = null;                                  // 비동기 데이터와 동기화 시키기..
                        eh = delegate
                        {
                            if (currentContainer.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
                            {
                                ExpandSubContainers(currentContainer);
                                currentContainer.ItemContainerGenerator.StatusChanged -= eh;
                            }
                        };
                        currentContainer.ItemContainerGenerator.StatusChanged += eh;
                    }
                    else
                    {
                        ExpandSubContainers(currentContainer);
                    }
                }
            }
        }

        /// <summary>
        /// Works like ExpandSubContainers but counts visited items in m_iPiVotNum; with chkPlus
        /// unchecked, it stops at the second item visited.
        /// </summary>
        private void ExpandSubContainers_Refresh(ItemsControl parentContainer)
        {
            foreach (object item in parentContainer.Items)
            {
                TreeViewItem currentContainer = parentContainer.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                m_iPiVotNum = m_iPiVotNum + 1;
                // Worked case with the counter at 0 and the box unchecked: the placeholder is item
                // 1 and gets expanded, then its first child becomes item 2 and the pass returns,
                // so only the top level is opened; with the box checked, every node is expanded.
                if (chkPlus.IsChecked == false && m_iPiVotNum > 1)
                {
                    return;
                }

                if (currentContainer != null && currentContainer.Items.Count > 0)
                {
                    currentContainer.IsExpanded = true;

                    if (currentContainer.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated)
                    {
                        // A deferred pass runs later with the counter already past 1, so with the
                        // box unchecked it returns at once.
                        EventHandler eh = null;                                  // 비동기 데이터와 동기화 시키기..
                        eh = delegate
                        {
                            if (currentContainer.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
                            {
                                this.ExpandSubContainers_Refresh(currentContainer);
                                currentContainer.ItemContainerGenerator.StatusChanged -= eh;
                            }
                        };
                        currentContainer.ItemContainerGenerator.StatusChanged += eh;
                    }
                    else
                    {
                        this.ExpandSubContainers_Refresh(currentContainer);
                    }
                }
            }
        }

        /// <summary>
        /// Searches only containers that are already generated; nodes inside collapsed,
        /// never-generated branches are not found.
        /// </summary>
        private void FindFocus_M(int CodeToFind, TreeView _Trv)                 // 포커스를 뿌려 주어야 할 항목을 찾는다.
        {
            foreach (object item in _Trv.Items)
            {
                TreeViewItem currentContainer = _Trv.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                if (currentContainer != null)
                {
                    this.FindFocus_D(currentContainer, CodeToFind);
                }
            }
        }

        /// <summary>
        /// Depth-first: children are searched before their own node; every matching node is
        /// expanded, selected and focused, so the last match visited ends up holding focus.
        /// </summary>
        private void FindFocus_D(ItemsControl items, int CodeToFind)            // 아이템 검사
        {
            foreach (object item in items.Items)
            {
                ItemsControl childControl = items.ItemContainerGenerator.ContainerFromItem(item) as ItemsControl;
                if (childControl != null)
                {
                    this.FindFocus_D(childControl, CodeToFind);
                }

                TreeViewItem itemsControl = childControl as TreeViewItem;
                if (itemsControl != null)
                {
                    BomListTreeObject foundCodeNames = itemsControl.Header as BomListTreeObject;
                    if (foundCodeNames.id == CodeToFind)
                    {
                        itemsControl.IsExpanded = true;
                        itemsControl.IsSelected = true;
                        itemsControl.Focus();
                    }
                }
            }
        }

        #endregion

        #region "이벤트 모음"
        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty RemovedItems means this is the first selection from the combo box being
            // filled, so loading saved settings does not trigger a query.
            if (e.RemovedItems.Count == 0 || this.cmbProductCategory.Items.Count == 0)
            {
                return;
            }

            if (this.cmbProductCategory.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbProductCategory", this.cmbProductCategory.SelectedValue.ToString());
            }
            else
            {
                // A null selection rewrites the stored value unchanged, so the last real choice is
                // kept.
                m_cfgForm.SetValue("cmbProductCategory", m_cfgForm.GetValue("cmbProductCategory", "-1"));
            }

            // Raising Click runs btnQuery_Click, so each filter change re-queries the product list
            // at once.
            this.btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            // The category picker returns a code2 value; placing it in the combo box and raising
            // Click re-queries with that category as the prefix filter.
            ProductCategoryPopUpWindow vDlg = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            vDlg.Owner = this.Owner;
            if (vDlg.ShowDialog() == true)
            {
                this.cmbProductCategory.SelectedValue = vDlg.Code2_Sub_Result;
                this.btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
            }
        }

        private void cmbProdCateGroup1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || this.cmbProdCateGroup1.Items.Count == 0)
            {
                return;
            }

            if (this.cmbProdCateGroup1.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbProdCateGroup1", this.cmbProdCateGroup1.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbProdCateGroup1", m_cfgForm.GetValue("cmbProdCateGroup1", "-1"));
            }

            this.btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        private void cmbProdCateGroup2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || this.cmbProdCateGroup2.Items.Count == 0)
            {
                return;
            }

            if (this.cmbProdCateGroup2.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbProdCateGroup2", this.cmbProdCateGroup2.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbProdCateGroup2", m_cfgForm.GetValue("cmbProdCateGroup2", "-1"));
            }

            this.btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        private void cmbHideData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || this.cmbHideData.Items.Count == 0)
            {
                return;
            }

            if (this.cmbHideData.SelectedValue != null)
            {
                // The index is saved rather than the value, because RefreshProd and Window_Loaded
                // both work with indexes.
                m_cfgForm.SetValue("cmbHideData", this.cmbHideData.SelectedIndex.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbHideData", m_cfgForm.GetValue("cmbHideData", "1"));
            }

            this.btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        private void txtNameSearch_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter in the name box searches the BOM tree only; the set and box trees are not
                // searched.
                FindItem(trvBom);
            }
        }

        /// <summary>
        /// Finds BOM rows whose name contains the typed text and selects the matching tree node for
        /// each one, asking after each match whether to go on to the next.
        /// </summary>
        private void FindItem(TreeView _Trv)
        {
            if (_Trv == null)
            {
                return;
            }
            if (_Trv.Items == null)
            {
                return;
            }
            if (_Trv.Items.Count == 0)
            {
                return;
            }
            if (this.txtNameSearch.Text == "")
            {
                return;
            }
            if (m_dtTable_Bom == null)
            {
                return;
            }

            string textToFind = string.Empty;
            string sProdNm = string.Empty;

            DataRow[] foundRow;
            string strFind = string.Empty;

            strFind = string.Empty;
            // This is a DataTable.Select expression on the flat BOM table, with matches sorted by
            // code; the text goes into the expression as typed.
            strFind = " name like '%" + this.txtNameSearch.Text + "%'";

            foundRow = m_dtTable_Bom.Select(strFind, "code");
            if (foundRow.Length != 0)
            {
                m_Products = new string[foundRow.Length];

                for (int i = 0; i < foundRow.Length; i++)
                {
                    textToFind = foundRow[i]["name"].ToString();

                    foreach (object item in _Trv.Items)
                    {
                        TreeViewItem currentContainer = _Trv.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                        if (currentContainer != null)
                        {
                            // Both name and code are passed, so among nodes with the same label
                            // only the one from this row's product is selected.
                            this.FindAll(currentContainer, foundRow[i]["name"].ToString(), foundRow[i]["code"].ToString(), _Trv);
                        }
                    }

                    m_Products[i] = foundRow[i]["name"].ToString();

                    if (foundRow.Length != 0)
                    {
                        if (foundRow.Length - 1 != i)
                        {
                            sProdNm = foundRow[i + 1]["name"].ToString();
                            // Choosing No ends the loop, leaving the current match selected and
                            // m_Products filled only up to it.
                            var mbRes = MessageBox.Show("현재 검색된 상품명은 [" + textToFind + "] 입니다\n\n상품[" + sProdNm + "]도 검색하시겠습니까?\n\n[아니오]을 선택하시면 검색을 종료합니다!", Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes);
                            if (mbRes == MessageBoxResult.No)
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Recurses through generated containers and selects each node whose name and id match; the
        /// whole tree is expanded first, so the selected node is visible.
        /// </summary>
        private void FindAll(ItemsControl items, string textToFind, string sKey, TreeView _Trv)
        {
            bool bfind = true;

            //childitem recursive 호출
            foreach (object item in items.Items)
            {
                ItemsControl childControl = items.ItemContainerGenerator.ContainerFromItem(item) as ItemsControl;
                if (childControl != null)
                {
                    this.FindAll(childControl, textToFind, sKey, _Trv);
                }


                TreeViewItem itemsControl = childControl as TreeViewItem;
                if (itemsControl != null)
                {
                    // The header is read through dynamic, so its name and id members are resolved
                    // at run time and throw if the header lacks them.
                    dynamic header = itemsControl.Header;

                    if (header.name == textToFind)
                    {
                        if (bfind)
                        {
                            if (header.id.ToString() == sKey)
                            {
                                this.ExpandSubContainers(_Trv);
                                itemsControl.IsSelected = true;
                                itemsControl.Focus();
                            }
                        }
                    }
                }
            }
        }

        private void chkPlus_Click(object sender, RoutedEventArgs e)
        {
            // Saved as the bool's string form, which Window_Loaded compares against "False".
            m_cfgForm.SetValue("chkPlus", chkPlus.IsChecked.ToString());

            this.Cursor = Cursors.Wait;
            // The counter must restart at 0, or an unchecked box would stop the pass at once;
            // unchecking collapses nothing already expanded and only limits this pass.
            m_iPiVotNum = 0;
            ExpandSubContainers_Refresh(trvBom);

            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Opens the editor that fits the selected node's product according to product_m.set_yn,
        /// then refocuses the node after the dialog is confirmed.
        /// </summary>
        private void ProdUpdate(TreeView _Trv)
        {
            string sSQL = string.Empty;
            string sRes = string.Empty;

            BomListTreeObject items = _Trv.SelectedItem as BomListTreeObject;
            if (items == null)
            {
                return;
            }
            int id = items.id;
            string sKey = id.ToString();
            if (sKey == string.Empty)   // 그리드 클리어..
            {
                return;
            }

            int index = 0;
            index = items.id;

            sSQL = " SELECT a.set_yn FROM product_m AS a WHERE a.code = " + sKey;
            sRes = GVar.Db.ExecuteScalar(sSQL);
 
            // set_yn "1" opens the set editor (type 1) and "2" opens the box editor (type 2), each
            // only when its add-on is enabled; any other value opens the plain product editor.
            if (sRes == "1")
            {
                if (m_bSetUseYn)
                {
                    if (new ProductSetSaveWindow(SaveMode.EDIT, 1, "") { Owner = Owner, Code = sKey }.ShowDialog() != true)
                    {
                        return;
                    }

                    RefreshTreeView(index, _Trv);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str05874, Properties.Resources.Str01055);
                    return;
                }
            }
            else if (sRes == "2")
            {
                if (m_bBoxUseYn)
                {
                    if (new ProductSetSaveWindow(SaveMode.EDIT, 2, "") { Owner = Owner, Code = sKey }.ShowDialog() != true)
                    {
                        return;
                    }

                    RefreshTreeView(index, _Trv);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str05923, Properties.Resources.Str01055);
                    return;
                }
            }
            else
            {
                if (new ProductSaveWindow(SaveMode.EDIT) { Owner = Owner, Code = sKey }.ShowDialog() != true)
                {
                    return;
                }

                RefreshTreeView(index, _Trv);
            }
        }

        /// <summary>
        /// Reloads no tree data; it shows a brief message and reselects nodes with the given id,
        /// and id 0 (the placeholder) gets neither.
        /// </summary>
        private void RefreshTreeView(int _iId, TreeView _Trv)
        {
            this.Cursor = Cursors.Wait;
            this.Cursor = Cursors.Arrow;

            if (_iId != 0)
            {
                MjWpfForms.FloatMsg.ShowMoment();
                FindFocus_M(_iId, _Trv);
            }
        }

        #endregion

        #region "Product 조감도"
        /// <summary>
        /// Negative handles, which the grid uses for rows that are not data rows, give null instead
        /// of a key.
        /// </summary>
        private string GetRowKey_Prod(int _rowHandle)
        {
            if (_rowHandle < 0)
            {
                return null;
            }
            return (dataGrid_Pd.GetRow(_rowHandle) as DataRowView).Row["code"].ToString();
        }

        private void trvBom_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!m_bRefreshSheetYn)
            {
                return;
            }
            this.Cursor = Cursors.Wait;
            this.RefreshSheet(trvBom);
            this.Cursor = Cursors.Arrow;
        }

        private void trvBom_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            BomListTreeObject items = trvBom.SelectedItem as BomListTreeObject;
            if (items == null)
            {
                return;
            }

            // id 0 is the placeholder node and has no product to edit.
            if (items.id == 0)
            {
                return;
            }

            ProdUpdate(trvBom);
        }

        private void trvSet_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!m_bRefreshSheetYn)
            {
                return;
            }
            this.Cursor = Cursors.Wait;
            this.RefreshSheet(trvSet);
            this.Cursor = Cursors.Arrow;
        }

        private void trvSet_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            BomListTreeObject items = trvSet.SelectedItem as BomListTreeObject;
            if (items == null)
            {
                return;
            }

            if (items.id == 0)
            {
                return;
            }

            ProdUpdate(trvSet);
        }

        private void trvBox_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!m_bRefreshSheetYn)
            {
                return;
            }
            this.Cursor = Cursors.Wait;
            this.RefreshSheet(trvBox);
            this.Cursor = Cursors.Arrow;
        }

        private void trvBox_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            BomListTreeObject items = trvBox.SelectedItem as BomListTreeObject;
            if (items == null)
            {
                return;
            }

            if (items.id == 0)
            {
                return;
            }

            ProdUpdate(trvBox);
        }

        #endregion

        #region 명령 이벤트
        private void rdoMakeMode1_Click(object sender, RoutedEventArgs e)
        {

            // The mode must be set before SetBomModeChange and RefreshProd, because both read it;
            // the trees and step grid keep showing the old mode until another product row is
            // chosen.
            this.m_BomMode = BomMode.JEONG;
            this.SetBomModeChange();

            this.Cursor = Cursors.Wait;
            this.RefreshProd();

            this.Cursor = Cursors.Arrow;

        }

        private void rdoMakeMode2_Click(object sender, RoutedEventArgs e)
        {
            
            this.m_BomMode = BomMode.YEO;
            this.SetBomModeChange();

            this.Cursor = Cursors.Wait;
            this.RefreshProd();

            this.Cursor = Cursors.Arrow;

        }

        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {

            if (e.Key == Key.Return)
            {
                // If the query shows no products, focus stays in the search box for another try;
                // the row count is read right after the click runs.
                ControlsUtil.PerformClick(this.btnQuery);
                e.Handled = true;

                if (m_ProdTable.Rows.Count == 0)
                {
                    txtFind.Focus();
                }
            }
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            // The find setup window opens centred under its button; the ticked fields are read on
            // the next query.
            this.m_FindSetupWindow.ShowDialog(this.btnFindSetup, System.Windows.HorizontalAlignment.Center);

        }

        #endregion

        #region Makejob (Master) 메서드

        /// <summary>
        /// JEONG uses table bomlist with the sale background and YEO uses bomlist_yeo with the buy
        /// background; any other mode leaves both unchanged.
        /// </summary>
        private void SetBomModeChange()
        {
            switch (m_BomMode)
            {
                case BomMode.JEONG:
                    ControlsUtil.SetDocumentPanelBackground(this.backPanel, BizMode.SALE, true);
                    this.m_sBomMainTable = "bomlist";
                    break;

                case BomMode.YEO:
                    ControlsUtil.SetDocumentPanelBackground(this.backPanel, BizMode.BUY, true);
                    this.m_sBomMainTable = "bomlist_yeo";
                    break;
            }
        }

        /// <summary>
        /// 현재 가리키는 항목이 변경되었습니다.
        /// </summary>
        private void dataGrid_Main_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // The check is on the event's RoutedEvent, so the unrouted change raised while the
            // grid is set up does not load trees.
            if (e.RoutedEvent == null)  // CurrentItemChanged 이벤트가 아마도 데이터그리드 초기화할 때 최초 한번 발생한다.. CurrentColumnChanged 이벤트와 다른점
            {
                return;
            }

            DataRowView currentRow = e.NewItem as DataRowView;
            if (currentRow != null)
            {
                // Only rows with a product code rebuild the trees and the step grid.
                if (currentRow.Row["code"].ToString() != "")
                {
                    this.RefreshDerivedMain(currentRow.Row);
                }
            }
        }

        /// <summary>
        /// 현재 셀이 변경되었습니다.
        /// </summary>
        private void dataGrid_Main_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            if (!this.IsInitialized)
            {
                return;
            }
            // Acts only on Enter-driven moves; mouse and Tab moves leave the column alone.
            if (!Keyboard.IsKeyDown(Key.Return) && !dataGrid_Main.IsEnterKeyPressed)
            {
                return;
            }

            // Any column other than mft_name is skipped, and each skip fires this event again
            // while Enter is still down, so Enter moves the cursor column by column to the
            // process-name cell.
            if (!this.IsTabStopColumn_Main(e.NewColumn.FieldName))
            {
                dataview_Main.MoveNextCell();
            }
        }

        private bool IsTabStopColumn_Main(string _fieldName)
        {
            bool bRet = false;

            switch (_fieldName)
            {
                case "mft_name": bRet = true; break;
            }

            return bRet;
        }

        private void dataview_Main_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }
            if (dataGrid_Main.View.ActiveEditor == null)
            {
                return;
            }

        }

        /// <summary>
        /// 공정경로 Master : 컬럼값을 변경하였습니다. (필드별 후처리)
        /// </summary>
        private void dataview_Main_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // Writes one master-grid edit to the database: inserts a path when the product has
            // none, deletes it when the process is cleared, and otherwise updates it.
            object objNewValue = e.Value;
            DataRow row = ((DataRowView)e.Row).Row;

            // DBNull becomes the column type's not-null default and is written back to the row, so
            // the comparison and save below never see DBNull.
            if (objNewValue == DBNull.Value)
            {
                objNewValue = GVar.Db.GetDbNotNullValue(m_ProdTable.Columns[e.Column.FieldName].DataType);
                row[e.Column.FieldName] = objNewValue;
            }

            // An identical value means nothing changed, so no database call is made.
            if (e.OldValue == objNewValue || e.OldValue.Equals(objNewValue))
            {
                return;
            }

            // midx 0 means no path exists yet in this mode; only choosing a process name with a
            // real mft_code (set by GridColumn_Mft_name_Validate) creates one.
            if (int.Parse(row["midx"].ToString()) == 0)     // No 입력 (추가 처리)
            {
                if (e.Column.FieldName != "mft_name")
                {
                    return;
                }

                if (int.Parse(row["mft_code"].ToString()) == -1)
                {
                    return;
                }

                if (!this.InsertDetail_Main(row))
                {
                    // A rejected insert restores the row's last accepted values in the grid.
                    row.RejectChanges();
                }

                this.Cursor = Cursors.Arrow;
                this.RefreshMftProcMain(row);
                this.Cursor = Cursors.Arrow;

                return;
            }

            // An Unchanged row holding a Proposed version is still mid-edit; EndEdit commits it so
            // the update writes the new value.
            if (row.RowState == DataRowState.Unchanged &&
                row.HasVersion(DataRowVersion.Proposed))
            {
                row.EndEdit();
            }

            // mft_code -1 on an existing path means the process was cleared, so the master row is
            // deleted.
            if (int.Parse(row["mft_code"].ToString()) == -1)
            {
                if (!this.DeleteDetail_Main(row))
                {
                    row.RejectChanges();
                    return;
                }
            }
            else
            {
                if (!this.UpdateDetail_Main(row))
                {
                    row.RejectChanges();
                    return;
                }

                // Only a change to the process name, not to other columns, calls DeleteDetRow
                // after a successful update.
                if (e.Column.FieldName == "mft_name")
                {
                    m_dbObject_Main.DeleteDetRow(row);
                }

                this.Cursor = Cursors.Arrow;
                this.RefreshMftProcMain(row);
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// 공정경로 Master : DB 삽입처리
        /// </summary>
        private bool InsertDetail_Main(DataRow _dtRow)
        {
            // INPUT authority is checked first; validation messages come from the data object when
            // it supplies one, otherwise a generic resource text is shown.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true, true))
            {
                return false;
            }
            if (!m_dbObject_Main.IsValidInput(SaveMode.ADDNEW, _dtRow))
            {
                if (m_dbObject_Main.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(m_dbObject_Main.LastInvalidErrMessage);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str03985);
                }
                return false;
            }
            if (!m_dbObject_Main.InsertRow(_dtRow))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 공정경로 Master : DB 수정처리
        /// </summary>
        private bool UpdateDetail_Main(DataRow _dtRow)
        {
            // Same sequence as the insert, with EDIT authority and EDIT validation.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.EDIT, false, true, true))
            {
                return false;
            }
            if (!m_dbObject_Main.IsValidInput(SaveMode.EDIT, _dtRow))
            {
                if (m_dbObject_Main.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(m_dbObject_Main.LastInvalidErrMessage);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str03985);
                }
                return false;
            }
            if (!m_dbObject_Main.UpdateRow(_dtRow))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 공정경로 Master : DB 삭제처리
        /// </summary>
        private bool DeleteDetail_Main(DataRow _dtRow)
        {
            // DEL authority is checked, then the row is deleted by midx with no separate
            // validation step.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL, false, true, true))
            {
                return false;
            }

            if (!m_dbObject_Main.DeleteRow(_dtRow["midx"].ToString()))
            {
                return false;
            }
            // After deletion the row goes back to the "no path" state with midx 0, and
            // AcceptChanges keeps the grid from treating it as a pending edit.
            _dtRow["midx"] = 0;
            _dtRow.AcceptChanges();

            return true;
        }

        /// <summary>
        /// 공정경로 Master : 포커스를 얻었습니다. 0번째 행에는 항상 편집기 가동
        /// </summary>
        private void dataview_Main_GotFocus(object sender, RoutedEventArgs e)
        {
            // Opens the editor whenever the grid gets focus with data loaded, so typing goes
            // straight into the current cell.
            if (m_ProdTable != null && dataview_Main.ActiveEditor == null)
            {
                dataview_Main.ShowEditor();
            }
        }

        #endregion

        #region Makejob Path_Det (Detail) 메서드

        /// <summary>
        /// 현재 가리키는 항목이 변경되었습니다.
        /// </summary>
        private void dataGrid_Pm_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            if (e.RoutedEvent == null)  // CurrentItemChanged 이벤트가 아마도 데이터그리드 초기화할 때 최초 한번 발생한다.. CurrentColumnChanged 이벤트와 다른점
            {
                return;
            }

            DataRowView currentRow = e.NewItem as DataRowView;
            if (currentRow != null)
            {
                this.Cursor = Cursors.Arrow;
                // Each step selection reloads its material rows.
                this.RefreshMakeJobPath_Det(currentRow.Row);
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// 공정정보 조회
        /// </summary>
        private void RefreshMakeJobPath_Det(DataRow _nRow)
        {
            string sSQL = string.Empty;

            // Material rows are keyed by path midx and step code: the step row's code column
            // becomes the seq filter.
            string Midx = _nRow["midx"].ToString();
            string Code = _nRow["code"].ToString();



            sSQL = "SELECT";
            sSQL += " a.midx, a.seq, a.pcode, a.qty,";
            sSQL += " b.code1, b.code2, b.name, b.norm,";
            sSQL += " a.data_created, a.data_creator, a.data_updated, a.data_updater";
            sSQL += " FROM makejobpath_d AS a";
            sSQL += " INNER JOIN product_m AS b ON a.pcode = b.code";
            sSQL += " WHERE";
            sSQL += " a.midx = " + Midx;
            sSQL += " AND a.seq = " + Code;
            sSQL += " ORDER BY a.seq, a.pcode";

            if (m_MakeJob_D_Table != null)
            {
                m_MakeJob_D_Table.Dispose();
            }
            m_MakeJob_D_Table = GVar.Db.GetDataTable(sSQL);
            // The key on pcode allows each product only once per step, and deletes find rows by
            // it.
            GVar.Db.CreateTablePrimaryKey(m_MakeJob_D_Table, new string[] { "pcode" });

            this.dataGrid_Pd.ItemsSource = m_MakeJob_D_Table;
            // The blank input row is appended after binding with midx and seq filled in, so a new
            // material needs only a product.
            this.AddNewRow_Pd(_nRow["midx"].ToString(), _nRow["code"].ToString());


        }

        private DataRow AddNewRow_Pd(string _sMidx, string _sSeq)
        {
            // The row GetNewRow_Each returns is treated elsewhere as the table's last row, in
            // Added state, which is how the Pd handlers tell the input row apart from saved rows.
            DataRow nRow = m_dbObject_Det.GetNewRow_Each(m_MakeJob_D_Table);
            nRow["midx"] = _sMidx;
            nRow["seq"] = _sSeq;
            // The logged-in user is recorded as both creator and updater on the new row.
            nRow["data_creator"] = GVar.LoginUser.UserCode;
            nRow["data_updater"] = GVar.LoginUser.UserCode;

            return nRow;
        }

        /// <summary>
        /// Runs when the material name cell is committed: it opens a product search with the typed
        /// text and writes the chosen product into the row, or keeps the cursor on the cell when
        /// nothing is chosen or INPUT authority is missing.
        /// </summary>
        private void GridColumn_name_Validate(object sender, GridCellValidationEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true, true))
            {
                dataGrid_Pd.View.HideEditor();
                if (dataGrid_Pd.IsEnterKeyPressed)
                {
                    dataGrid_Pd.StayCurrentCell(e);
                }
                return;
            }
            DataRowView dataRowView = (DataRowView)e.Row;
            int listcurrentindex = dataGrid_Pd.GetListIndexByRowHandle(e.RowHandle);
            // pcode greater than 0 means the row already holds a product, so only a single
            // replacement may be picked; on the blank row several products may be picked at once.
            bool isExistProduct = (int)dataRowView["pcode"] > 0;
            string findWhat = e.Value == null ? string.Empty : e.Value.ToString();
            // A PC-level setting chooses which of three search windows opens; all of them get the
            // same text, the path's midx and seq, and the office code, and none may create
            // products.
            if (System.Convert.ToBoolean(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                var param = new ProductDalvazoFindWindow.Params(findWhat);
                param.IsAllowMultiSelect = !isExistProduct;
                param.IsAllowProdAddNew = false;
                param.MakeJob_Midx = (int)dataRowView["midx"];
                param.MakeJob_Seq = (int)dataRowView["seq"];
                param.Ocode = GVar.LoginUser.OfficeCode;
                var dataFind = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(dataFind, param, Window.GetWindow(this));
            }
            else if (!System.Convert.ToBoolean(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                var param = new ProductFindWindow.Params(findWhat);
                param.IsAllowMultiSelect = !isExistProduct;
                param.IsAllowProdAddNew = false;
                param.MakeJob_Midx = (int)dataRowView["midx"];
                param.MakeJob_Seq = (int)dataRowView["seq"];
                param.Ocode = GVar.LoginUser.OfficeCode;
                var dataFind = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(dataFind, param, Window.GetWindow(this));
            }
            else
            {
                var param = new ProductInformalFindWindow.Params(findWhat);
                param.IsAllowMultiSelect = !isExistProduct;
                param.IsAllowProdAddNew = false;
                param.MakeJob_Midx = (int)dataRowView["midx"];
                param.MakeJob_Seq = (int)dataRowView["seq"];
                param.Ocode = GVar.LoginUser.OfficeCode;
                var dataFind = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(dataFind, param, Window.GetWindow(this));
            }

            if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 0)
            {
                // Re-picking on an existing row can give the same name as before, so the force
                // flag makes CellValueChanged update the row anyway.
                if (isExistProduct)
                {
                    m_bForceCellValueChanged = true;
                }
                // Only the first picked product goes in here; the Pd CellValueChanged handler
                // places the rest on the following rows.
                if (!this.InputProduct(listcurrentindex, m_prodFindedTable.Rows[0], true))
                {
                    dataGrid_Pd.View.HideEditor();
                    if (dataGrid_Pd.IsEnterKeyPressed)
                    {
                        dataGrid_Pd.StayCurrentCell(e);
                    }
                }
            }
            else
            {
                dataGrid_Pd.View.HideEditor();
                if (dataGrid_Pd.IsEnterKeyPressed)
                {
                    dataGrid_Pd.StayCurrentCell(e);
                }
            }
        }

        /// <summary>
        /// Copies a picked product into the material row at the given list index and always returns
        /// true; pcode is set before the name, so the row has its product when the name change
        /// raises CellValueChanged.
        /// </summary>
        private bool InputProduct(int _listindex, DataRow _prodFindedRow, bool _isActiveEditor)
        {
            DataRow row = m_MakeJob_D_Table.Rows[_listindex];
            int oldProductCode = (int)row["pcode"];
            int newProductCode = (int)_prodFindedRow["code"];
            row["pcode"] = newProductCode;
            // With an open editor the name is set through it, so the grid commits it as an edit;
            // otherwise the row is written directly.
            if (_isActiveEditor)
            {
                dataGrid_Pd.View.ActiveEditor.EditValue = _prodFindedRow["name"];
            }
            else
            {
                row["name"] = _prodFindedRow["name"];
            }
            row["code1"] = _prodFindedRow["code1"];
            row["code2"] = _prodFindedRow["code2"];
            row["norm"] = _prodFindedRow["norm"];
            return true;
        }

        /// <summary>
        /// 이름: 키 값을 입력하였습니다. 편집기가 열려 있다면 닫아 주지 않는다..
        /// </summary>
        private void dataview_Pd_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter in an empty name editor would not count as a change, so the value is set to 1
            // and then back to empty, which makes the editor commit and the name validation open
            // the product search with no text.
            if (e.Key != Key.Return)
            {
                return;
            }
            if (dataGrid_Pd.View.ActiveEditor == null)
            {
                return;
            }
            if (!new string[] { "name" }.Contains(dataGrid_Pd.CurrentColumn.FieldName))
            {
                return;
            }
            string strOrg = string.Empty;
            string strEditing = string.Empty;
            if (dataGrid_Pd.GetFocusedValue() != null)
            {
                strOrg = dataGrid_Pd.GetFocusedValue().ToString();
            }
            if (dataGrid_Pd.View.ActiveEditor != null && dataGrid_Pd.View.ActiveEditor.EditValue != null)
            {
                strEditing = dataGrid_Pd.View.ActiveEditor.EditValue.ToString();
            }
            if (strOrg == string.Empty && strEditing == string.Empty)
            {
                dataGrid_Pd.View.ActiveEditor.EditValue = 1;
                dataGrid_Pd.View.ActiveEditor.EditValue = string.Empty;
            }
        }

        /// <summary>
        /// 공정경로 Detail : 컬럼값을 변경하였습니다. (필드별 후처리)
        /// </summary>
        private void dataview_Pd_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // Writes one material-grid edit to the database; on the blank row a name commit
            // inserts it and every further picked product, and on a saved row the edit becomes an
            // update.
            object objNewValue = e.Value;
            DataRow row = ((DataRowView)e.Row).Row;     // 변경된 dataRow

            if (objNewValue == DBNull.Value)
            {
                objNewValue = GVar.Db.GetDbNotNullValue(m_MakeJob_D_Table.Columns[e.Column.FieldName].DataType);
                row[e.Column.FieldName] = objNewValue;
            }

            if (e.OldValue == objNewValue || e.OldValue.Equals(objNewValue))     /// 두값이 같으면 재입력이 아니라면 아무 것도 하지 않는다..
            {
                if (!m_bForceCellValueChanged)  /// 강제 CellValueChanged면 계속 수행(상품코드 동일하게 입력처리)
                {
                    return;
                }
            }
            m_bForceCellValueChanged = false;

            int listcurrentindex = dataGrid_Pd.GetListIndexByRowHandle(e.RowHandle);

            // An Added row is the blank input row; only its name column, filled through the
            // product search, triggers inserts.
            if (row.RowState == DataRowState.Added)		// 새로운 Row는 자동으로 Insert를 수행한다.
            {
                if (e.Column.FieldName != "name") //추가할 필드가 상품명이 아니라면 나감
                {
                    return;
                }

                int iProcCnt = 0;
                int iCellCnt = 0;
                DataRow nCellRow = row;
                ProgressDialog process = null;
                // The progress dialog opens only when more than one product was picked.
                if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 1)
                {
                    process = new ProgressDialog();
                    process.Show(this.Owner, Properties.Resources.Str04074, m_prodFindedTable.Rows.Count);
                }
                while (true)
                {

                    if (!m_dbObject_Det.IsValidInput(SaveMode.ADDNEW, nCellRow))
                    {
                        if (m_dbObject_Det.LastInvalidErrMessage != string.Empty)
                        {
                            MessageBox.Show(m_dbObject_Det.LastInvalidErrMessage);
                        }
                        else
                        {
                            MessageBox.Show(Properties.Resources.Str03985);
                        }

                        // Invalid input puts back the old name, and the loop stops without
                        // inserting.
                        nCellRow[e.Column.FieldName] = e.OldValue; //화면Edit값 원복

                        break;
                    }
                    if (!m_dbObject_Det.InsertRow(nCellRow))
                    {
                        break;
                    }

                    //삽입성공시에만..
                    iProcCnt++;

                    // When the row just inserted was the last row, a fresh blank row is appended,
                    // so the table always ends with one input row.
                    if (listcurrentindex == m_MakeJob_D_Table.Rows.Count - 1)
                    {
                        this.AddNewRow_Pd(nCellRow["midx"].ToString(), nCellRow["seq"].ToString());
                    }

                    iCellCnt++;
                    // Worked case: three products picked on the blank row at index 4. Row 4 is
                    // inserted and row 5 added, then filled with product 2; row 5 is inserted and
                    // row 6 added, then filled with product 3; row 6 is inserted and row 7 added,
                    // and the count reaches 3, ending the loop.
                    if (m_prodFindedTable == null || iCellCnt >= m_prodFindedTable.Rows.Count)
                    {
                        break;
                    }

                    listcurrentindex++;
                    nCellRow = m_MakeJob_D_Table.Rows[listcurrentindex];
                    if (!this.InputProduct(listcurrentindex, m_prodFindedTable.Rows[iCellCnt], false))
                    {
                        break;
                    }
                    if (process != null)
                    {
                        process.Increase();
                    }
                }
                if (process != null)
                {
                    process.Close();
                }
            }
            else
            {
                // For a saved row, a pending edit is committed first, and a failed update reverts
                // the row.
                if (row.RowState == DataRowState.Unchanged &&
                   row.HasVersion(DataRowVersion.Proposed))
                {
                    row.EndEdit();
                }

                if (!UpdateDetail_Det(row))
                {
                    row.RejectChanges();
                }
            }
        }

        /// <summary>
        /// 공정경로 Detail : DB 수정처리
        /// </summary>
        private bool UpdateDetail_Det(DataRow _dtRow)
        {
            // The original pcode is read before validation, so the update can find the stored row
            // when its product has just been replaced.
            int iOldPcode = (int)_dtRow["pcode", DataRowVersion.Original];
            _dtRow["data_updater"] = GVar.LoginUser.UserCode;
            if (!m_dbObject_Det.IsValidInput(SaveMode.EDIT, _dtRow))
            {
                if (m_dbObject_Det.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(m_dbObject_Det.LastInvalidErrMessage);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str03985);
                }
                return false;
            }
            if (!m_dbObject_Det.UpdateRow_New(_dtRow, iOldPcode))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 포커스를 얻었습니다. 0번째 행에는 항상 편집기 가동
        /// </summary>
        private void dataview_Pd_GotFocus(object sender, RoutedEventArgs e)
        {
            // The editor opens automatically only when the table holds nothing but the blank input
            // row.
            if (this.m_MakeJob_D_Table != null && m_MakeJob_D_Table.Rows.Count == 1 && dataview_Pd.ActiveEditor == null)
            {
                this.dataview_Pd.ShowEditor();
            }
        }

        #endregion

        #region Spread data 보여주기

        /// <summary>
        /// Grid에 조합품,세트품,BOX 상품 불러오기...
        /// </summary>
        private void RefreshDerivedMain(DataRow _nRow)
        {
            // Moving to another product clears the material grid first, because its rows belong to
            // the old product's step.
            this.Cursor = Cursors.Wait;

            m_MakeJob_D_Table = null;
            this.dataGrid_Pd.ItemsSource = m_MakeJob_D_Table;

            // The trees and the step grid are rebuilt from the same product row, so all three
            // panes describe one product.
            this.RefreshDerivedTree_Mast(_nRow);
            this.RefreshMftProcMain(_nRow);

            this.Cursor = Cursors.Arrow;
        }

        private void RefreshMftProcMain(DataRow _nRow)
        {
            string sSQL = string.Empty;

            // A product without a path has midx 0 and mft_code -1 here, which matches no rows and
            // leaves the step grid empty.
            string sMidx = _nRow["midx"].ToString(); //공정경로MidxCode
            string sMftCode = _nRow["mft_code"].ToString();

            // Steps come from mft_process_d for the path's process, ordered by step code; that
            // code is the seq the material rows are filed under.
            sSQL = "SELECT a.midx, b.code, b.name, b.remarks FROM makejobpath_m AS a";
            sSQL += " INNER JOIN mft_process_d AS b ON a.mft_code = b.mft_code";
            sSQL += " WHERE";
            sSQL += " a.midx = " + sMidx;
            sSQL += " AND a.mft_code = " + sMftCode;
            sSQL += " ORDER BY b.code";

            if (this.m_MakeJob_M_Table != null)
            {
                m_MakeJob_M_Table.Dispose();
            }
            m_MakeJob_M_Table = GVar.Db.GetDataTable(sSQL);
            // Keyed on step code, the same value RefreshMakeJobPath_Det uses as seq.
            GVar.Db.CreateTablePrimaryKey(m_MakeJob_M_Table, new string[] { "code" });

            this.dataGrid_Pm.ItemsSource = m_MakeJob_M_Table;
        }

        private void RefreshDerivedTree_Mast(DataRow _nRow)
        {
            // The product code drives all three trees; each tree is rebuilt from scratch.
            int iPcode = int.Parse(_nRow["code"].ToString());
            this.RefreshDerivedTree_Bom(iPcode);
            this.RefreshDerivedTree_Set(iPcode);
            this.RefreshDerivedTree_Box(iPcode);
        }

        #region "트리뷰 - 조합품"
        /// <summary>
        /// 해당 상품을 조합품으로 사용한 관련상품: 클리어
        /// </summary>
        private void RefreshDerivedTree_Bom(int _iPcode)
        {
            // Nulled first, so a product with no BOM rows leaves it null and the tree shows only
            // the placeholder.
            this.m_dtTable_Bom = null;

            this.SetRootList_Bom();
            trvBom.ItemsSource = _dataRoot_Bom.Children;

            // Fills the flat table depth-first; turning it into nodes is skipped when there are no
            // rows.
            this.CreateAndAddNode_Only_New(_iPcode, BomType.BOM);

            if (m_dtTable_Bom != null && m_dtTable_Bom.Rows.Count > 0)
            {
                this.TreeSpreadSheet_Only_New(BomType.BOM);
            }

            // The counter is reset before each expansion pass, because it decides how deep the
            // pass goes when chkPlus is unchecked.
            m_iPiVotNum = 0;

            this.ExpandSubContainers_Refresh(trvBom);
        }
        #endregion

        #region "트리뷰 - 세트품"
        private void RefreshDerivedTree_Set(int _iPcode)
        {
            // Same sequence as the BOM tree, for bomtype SET.
            this.m_dtTable_Set = null;

            this.SetRootList_Set();
            trvSet.ItemsSource = _dataRoot_Set.Children;

            this.CreateAndAddNode_Only_New(_iPcode, BomType.SET);

            if (m_dtTable_Set != null && m_dtTable_Set.Rows.Count > 0)
            {
                this.TreeSpreadSheet_Only_New(BomType.SET);
            }

            m_iPiVotNum = 0;

            this.ExpandSubContainers_Refresh(trvSet);
        }
        #endregion

        #region "트리뷰 - BOX용 수불상품"
        private void RefreshDerivedTree_Box(int _iPcode)
        {
            // Same sequence as the BOM tree, for bomtype BOX.
            this.m_dtTable_Box = null;

            this.SetRootList_Box();
            trvBox.ItemsSource = _dataRoot_Box.Children;

            this.CreateAndAddNode_Only_New(_iPcode, BomType.BOX);

            if (m_dtTable_Box != null && m_dtTable_Box.Rows.Count > 0)
            {
                this.TreeSpreadSheet_Only_New(BomType.BOX);
            }

            m_iPiVotNum = 0;

            this.ExpandSubContainers_Refresh(trvBox);
        }
        #endregion

        #region "트리뷰 - Node, SheetSpread 처리 (보여주기 처리)"
        /// <summary>
        /// Finds each seq under which the product is a parent of the given bomtype in the current
        /// mode's table, and builds the full subtree below each one as a level-0 root.
        /// </summary>
        private void CreateAndAddNode_Only_New(int _iPcode, BomType _bomtype)
        {
            string sSQL = string.Empty;
            DataTable dtTable = null;

            sSQL = "SELECT";
            sSQL += " a.code, bom.seq,";
            sSQL += " CONCAT('[', bom.seqname, '] ', a.code1,' ', a.name, ' [x1 ',a.unit, ']') AS NAME, ";
            // Product types without an image get the default product icon path.
            sSQL += " CASE pt.img WHEN '' THEN '/Images/상품_32.png' ELSE pt.img END AS imgurl";
            sSQL += " FROM product_m AS a";
            sSQL += " INNER JOIN product_category AS pc ON pc.code = a.prod_cate_code";
            sSQL += " INNER JOIN ";
            sSQL += " (";
            sSQL += " SELECT bl.pcode, bl.seq, bseq.name AS seqname";
            sSQL += " FROM " + this.m_sBomMainTable + " AS bl";
            // The join matches product_m on either pcode or pscode, which can repeat rows; GROUP
            // BY pcode, seq collapses them to one row per seq.
            sSQL += " INNER JOIN product_m AS pm ON (bl.pcode=pm.code OR bl.pscode=pm.code)";
            sSQL += " INNER JOIN bomlist_seq AS bseq ON bl.seq = bseq.code";
            sSQL += " WHERE";
            sSQL += " bl.bomtype = " + ((int)_bomtype).ToString();
            sSQL += " GROUP BY bl.pcode, bl.seq) AS bom ON a.code = bom.pcode";
            sSQL += " INNER JOIN product_type AS pt ON a.prod_type = pt.code";
            sSQL += " WHERE a.code = " + _iPcode.ToString();
            sSQL += " ORDER BY a.code, bom.seq";

            dtTable = GVar.Db.GetDataTable(sSQL);
            // No result or no rows leaves the type's flat table null, which the caller takes to
            // mean there is nothing to show.
            if (dtTable == null)
            {
                return;
            }
            if (dtTable.Rows.Count == 0)
            {
                return;
            }



            // A fresh table is created only once rows exist, so it is non-null exactly when the
            // product has entries of this type.
            switch (_bomtype)
            {
                case BomType.BOM:
                    m_dtTable_Bom = null;
                    this.SetEmptyTreeTable_New(_bomtype);
                    break;
                case BomType.SET:
                    m_dtTable_Set = null;
                    this.SetEmptyTreeTable_New(_bomtype);
                    break;
                case BomType.BOX:
                    m_dtTable_Box = null;
                    this.SetEmptyTreeTable_New(_bomtype);
                    break;
            }

            for (int k = 0; k < dtTable.Rows.Count; k++)
            {
                DataRow nRow = dtTable.Rows[k];

                //최초ROOT>상위0/LV0
                this.TreeDataTableSet_Only_New(int.Parse(nRow["seq"].ToString()),
                 int.Parse(nRow["code"].ToString()),
                 nRow["name"].ToString(), 0, 0, 0, 0, nRow["imgurl"].ToString(),_bomtype);
            }
        }

        /// <summary>
        /// All three types share the same eleven columns; prod_type, code1_real and pname_real are
        /// never filled, so they stay DBNull and reach the node constructor as empty strings.
        /// </summary>
        private void SetEmptyTreeTable_New(BomType _bomtype)
        {
            switch (_bomtype)
            {
                case BomType.BOM:
                    m_dtTable_Bom = new DataTable();
                    m_dtTable_Bom.Columns.Add(new DataColumn("seq", typeof(System.Int32)));
                    m_dtTable_Bom.Columns.Add(new DataColumn("code", typeof(System.Int32)));
                    m_dtTable_Bom.Columns.Add(new DataColumn("parent_code", typeof(System.Int32)));
                    m_dtTable_Bom.Columns.Add(new DataColumn("code2", typeof(System.String)));
                    m_dtTable_Bom.Columns.Add(new DataColumn("name", typeof(System.String)));
                    m_dtTable_Bom.Columns.Add(new DataColumn("lv", typeof(System.Int32)));
                    m_dtTable_Bom.Columns.Add(new DataColumn("qty", typeof(System.Double)));
                    m_dtTable_Bom.Columns.Add(new DataColumn("imgurl", typeof(System.String)));
                    m_dtTable_Bom.Columns.Add(new DataColumn("prod_type", typeof(System.Int32)));
                    m_dtTable_Bom.Columns.Add(new DataColumn("code1_real", typeof(System.String)));
                    m_dtTable_Bom.Columns.Add(new DataColumn("pname_real", typeof(System.String)));
                    break;
                case BomType.SET:
                    m_dtTable_Set = new DataTable();
                    m_dtTable_Set.Columns.Add(new DataColumn("seq", typeof(System.Int32)));
                    m_dtTable_Set.Columns.Add(new DataColumn("code", typeof(System.Int32)));
                    m_dtTable_Set.Columns.Add(new DataColumn("parent_code", typeof(System.Int32)));
                    m_dtTable_Set.Columns.Add(new DataColumn("code2", typeof(System.String)));
                    m_dtTable_Set.Columns.Add(new DataColumn("name", typeof(System.String)));
                    m_dtTable_Set.Columns.Add(new DataColumn("lv", typeof(System.Int32)));
                    m_dtTable_Set.Columns.Add(new DataColumn("qty", typeof(System.Double)));
                    m_dtTable_Set.Columns.Add(new DataColumn("imgurl", typeof(System.String)));
                    m_dtTable_Set.Columns.Add(new DataColumn("prod_type", typeof(System.Int32)));
                    m_dtTable_Set.Columns.Add(new DataColumn("code1_real", typeof(System.String)));
                    m_dtTable_Set.Columns.Add(new DataColumn("pname_real", typeof(System.String)));
                    break;
                case BomType.BOX:
                    m_dtTable_Box = new DataTable();
                    m_dtTable_Box.Columns.Add(new DataColumn("seq", typeof(System.Int32)));
                    m_dtTable_Box.Columns.Add(new DataColumn("code", typeof(System.Int32)));
                    m_dtTable_Box.Columns.Add(new DataColumn("parent_code", typeof(System.Int32)));
                    m_dtTable_Box.Columns.Add(new DataColumn("code2", typeof(System.String)));
                    m_dtTable_Box.Columns.Add(new DataColumn("name", typeof(System.String)));
                    m_dtTable_Box.Columns.Add(new DataColumn("lv", typeof(System.Int32)));
                    m_dtTable_Box.Columns.Add(new DataColumn("qty", typeof(System.Double)));
                    m_dtTable_Box.Columns.Add(new DataColumn("imgurl", typeof(System.String)));
                    m_dtTable_Box.Columns.Add(new DataColumn("prod_type", typeof(System.Int32)));
                    m_dtTable_Box.Columns.Add(new DataColumn("code1_real", typeof(System.String)));
                    m_dtTable_Box.Columns.Add(new DataColumn("pname_real", typeof(System.String)));
                    break;
            }
        }

        /// <summary>
        /// Adds one row for the product and then, recursively, one for each of its components at
        /// the next level, giving a depth-first list in which every parent comes before its
        /// children.
        /// </summary>
        private void TreeDataTableSet_Only_New(int _iSeq, int _iPcode, string _sPname, int _iParent, double _iQty, int _iLv, int _iBType, string _sImgUrl, BomType _bomtype)
        {
            // Recursion stops at level 20, so a product that appears in its own component chain
            // ends there instead of recursing without end.
            if (_iLv >= 20)
            {
                return;
            }

            string sSQL = string.Empty;
            DataTable dtTable = null;


            // Fetches only direct components; deeper levels come from the recursive calls below.
            sSQL = this.GetTreeItemSQL_New(_iPcode, _bomtype);
            dtTable = GVar.Db.GetDataTable(sSQL);

            // Worked case: product 100 with components 200 and 300, where 200 has component 400,
            // produces rows in the order (100, parent 0, level 0), (200, parent 100, level 1),
            // (400, parent 200, level 2), (300, parent 100, level 1).
            if (dtTable.Rows.Count > 0)
            {
                this.AddTreeRow_New(_iPcode, _iSeq, _iPcode, _sPname, _iParent, _iQty, _iLv, _sImgUrl,_bomtype);
                // Level is raised after the parent row is written, so all children of this product
                // share the next level.
                _iLv++;

                for (int cnt = 0; cnt < dtTable.Rows.Count; cnt++)
                {
                    DataRow nRow = dtTable.Rows[cnt];
                    this.TreeDataTableSet_Only_New(int.Parse(nRow["seq"].ToString()),
                     int.Parse(nRow["pscode"].ToString()),
                     nRow["name"].ToString(), _iPcode, double.Parse(nRow["qty"].ToString()), _iLv, _iBType, nRow["imgurl"].ToString(),_bomtype);

                }

            }
            else
            {
                // A product with no components becomes a leaf row at the current level.
                this.AddTreeRow_New(_iPcode, _iSeq, _iPcode, _sPname, _iParent, _iQty, _iLv, _sImgUrl,_bomtype);

            }
        }

        /// <summary>
        /// Callers pass the product code as the row number, so code holds the product code and
        /// code2 holds the same value as a string; the same product used twice therefore gives two
        /// rows with the same code.
        /// </summary>
        private void AddTreeRow_New(int _iRowNum, int _iSeq, int _iPcode, string _sPname, int _iParent, double _dQty, int _iLv, string _sImgUrl, BomType _bomtype)
        {
            string sPName = _sPname;

            switch (_bomtype)
            {
                case BomType.BOM:
                    DataRow nRowBom = m_dtTable_Bom.NewRow();

                    nRowBom["seq"] = _iSeq;
                    nRowBom["code"] = _iRowNum;
                    nRowBom["parent_code"] = _iParent;
                    nRowBom["code2"] = _iPcode.ToString();
                    nRowBom["name"] = sPName;
                    nRowBom["lv"] = _iLv;
                    nRowBom["qty"] = _dQty;
                    nRowBom["imgurl"] = _sImgUrl;

                    this.m_dtTable_Bom.Rows.Add(nRowBom);
                    break;

                case BomType.SET:
                    DataRow nRowSet = m_dtTable_Set.NewRow();

                    nRowSet["seq"] = _iSeq;
                    nRowSet["code"] = _iRowNum;
                    nRowSet["parent_code"] = _iParent;
                    nRowSet["code2"] = _iPcode.ToString();
                    nRowSet["name"] = sPName;
                    nRowSet["lv"] = _iLv;
                    nRowSet["qty"] = _dQty;
                    nRowSet["imgurl"] = _sImgUrl;

                    this.m_dtTable_Set.Rows.Add(nRowSet);
                    break;

                case BomType.BOX:
                    DataRow nRowBox = m_dtTable_Box.NewRow();

                    nRowBox["seq"] = _iSeq;
                    nRowBox["code"] = _iRowNum;
                    nRowBox["parent_code"] = _iParent;
                    nRowBox["code2"] = _iPcode.ToString();
                    nRowBox["name"] = sPName;
                    nRowBox["lv"] = _iLv;
                    nRowBox["qty"] = _dQty;
                    nRowBox["imgurl"] = _sImgUrl;

                    this.m_dtTable_Box.Rows.Add(nRowBox);
                    break;
            }


        }

        /// <summary>
        /// 조감도 트리 구조를 뿌려준다..
        /// </summary>
        private void TreeSpreadSheet_Only_New(BomType _bomtype)
        {
            // Turns the flat rows into nodes in table order; each node is attached under the
            // parent that GetParentIndex finds and then appended to the flat list, so later rows
            // can attach beneath it.
            switch (_bomtype)
            {
                case BomType.BOM:
                    for (int i = 0; i < m_dtTable_Bom.Rows.Count; i++)
                    {
                        DataRow nRow = m_dtTable_Bom.Rows[i];

                        BomListTreeObject list = new BomListTreeObject(int.Parse(nRow["seq"].ToString()),
                        int.Parse(nRow["code"].ToString()),
                        nRow["name"].ToString(),
                        int.Parse(nRow["lv"].ToString()),
                        int.Parse(nRow["parent_code"].ToString()),
                        double.Parse(nRow["qty"].ToString()),
                        nRow["prod_type"].ToString(),
                        nRow["code1_real"].ToString(),
                        nRow["pname_real"].ToString(),
                        nRow["imgurl"].ToString());

                        // This works only because parents come before their children in the table;
                        // a child listed before its parent would fall back to the placeholder.
                        _dataList_Bom[GetParentIndex(nRow, _dataList_Bom)].Children.Add(list);
                        _dataList_Bom.Add(list);
                    }
                    break;

                case BomType.SET:
                    for (int i = 0; i < m_dtTable_Set.Rows.Count; i++)
                    {
                        DataRow nRow = m_dtTable_Set.Rows[i];

                        BomListTreeObject list = new BomListTreeObject(int.Parse(nRow["seq"].ToString()),
                        int.Parse(nRow["code"].ToString()),
                        nRow["name"].ToString(),
                        int.Parse(nRow["lv"].ToString()),
                        int.Parse(nRow["parent_code"].ToString()),
                        double.Parse(nRow["qty"].ToString()),
                        nRow["prod_type"].ToString(),
                        nRow["code1_real"].ToString(),
                        nRow["pname_real"].ToString(),
                        nRow["imgurl"].ToString());

                        _dataList_Set[GetParentIndex(nRow, _dataList_Set)].Children.Add(list);
                        _dataList_Set.Add(list);
                    }
                    break;

                case BomType.BOX:
                    for (int i = 0; i < m_dtTable_Box.Rows.Count; i++)
                    {
                        DataRow nRow = m_dtTable_Box.Rows[i];

                        BomListTreeObject list = new BomListTreeObject(int.Parse(nRow["seq"].ToString()),
                        int.Parse(nRow["code"].ToString()),
                        nRow["name"].ToString(),
                        int.Parse(nRow["lv"].ToString()),
                        int.Parse(nRow["parent_code"].ToString()),
                        double.Parse(nRow["qty"].ToString()),
                        nRow["prod_type"].ToString(),
                        nRow["code1_real"].ToString(),
                        nRow["pname_real"].ToString(),
                        nRow["imgurl"].ToString());

                        _dataList_Box[GetParentIndex(nRow, _dataList_Box)].Children.Add(list);
                        _dataList_Box.Add(list);
                    }
                    break;
            }
            
        }


        /// <summary>
        /// Lists the direct components of one product for one bomtype from the current mode's
        /// table, labelled with code, name, quantity, unit and storehouse.
        /// </summary>
        private string GetTreeItemSQL_New(int _iPcode, BomType _bomtype)
        {
            string sSQL = string.Empty;
            //상품리스트 조회
            sSQL = "SELECT a.pscode, a.seq,";
            sSQL += " CONCAT(b.code1,' ', b.name, ' [x', a.qty,' ', b.unit ,']', ' [창고:', s.name, ']') AS name, ";
            sSQL += " CASE pt.img WHEN '' THEN '/Images/상품_32.png' ELSE pt.img END AS imgurl,";
            sSQL += " a.qty";
            sSQL += " , a.scode, s.name AS sname";
            sSQL += " FROM " + m_sBomMainTable + " AS a";
            sSQL += " INNER JOIN product_m as b on a.pscode = b.code";
            sSQL += " INNER JOIN product_type AS pt ON b.prod_type = pt.code";
            // The inner join on storehouses leaves out any component row whose storehouse code has
            // no match.
            sSQL += " INNER JOIN storehouses AS s ON a.scode = s.code";
            sSQL += " WHERE";
            sSQL += " a.pcode = " + _iPcode.ToString();
            sSQL += " AND a.bomtype = " + ((int)_bomtype).ToString();

            return sSQL;
        }
        #endregion

        #endregion

        #region 삭제
        private void btnDel_Pd_Click(object sender, RoutedEventArgs e)
        {
            // DEL authority is checked before anything is selected or confirmed.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL, false, true, true))
            {
                return;
            }

            this.Cursor = Cursors.Wait;
            // Deletes the selected material rows; the message appears only when at least one row
            // was actually deleted.
            if (this.DeleteDetail_Pd(false) > 0) // 현재행만 삭제
            {
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false);
            }
            dataGrid_Pd.View.Focus();
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Deletes the selected material rows, or every row when asked to, after confirmation, and
        /// returns how many rows were deleted from the database before the first failure.
        /// </summary>
        private int DeleteDetail_Pd(bool _isAllDelete)
        {
            // One row or fewer means only the blank input row exists, so there is nothing to
            // delete.
            if (m_MakeJob_D_Table == null || m_MakeJob_D_Table.Rows.Count <= 1)
            {
                return 0;
            }

            bool isTemporarySelected = false;
            if (!_isAllDelete)
            {
                if (dataGrid_Pd.SelectedItems.Count == 0)
                {
                    MessageBox.Show("삭제할 내역을 선택하세요.", "확인");

                    return 0;
                }
            }
            else
            {
                dataGrid_Pd.SelectAll();
                isTemporarySelected = true;
            }
            // The blank input row is always the table's last row; its handle is looked up so it
            // can be kept out of the deletion.
            int rowHandleOfNewItemRow = dataGrid_Pd.GetRowHandleByListIndex(m_MakeJob_D_Table.Rows.Count - 1);
            // A selection made up only of the blank row is refused with a message instead of an
            // empty confirmation.
            if (dataGrid_Pd.SelectedItems.Count == 1 && dataGrid_Pd.GetSelectedRowHandles()[0] == rowHandleOfNewItemRow)
            {
                MsgBox.ShowInformation(Properties.Resources.MSG_DEL_LAST_ROW);
                if (isTemporarySelected)
                {
                    dataGrid_Pd.UnselectAll();
                }
                return 0;
            }
            dataGrid_Pd.UnselectItem(rowHandleOfNewItemRow); //new item row 선택됨을 제외

            string strTitle;
            string strMsg;
            if (!_isAllDelete)
            {
                strTitle = Properties.Resources.Str02600;  // 일반 삭제
                strMsg = string.Format(Properties.Resources.Str04025, Properties.Resources.MSG_DEL_YN, dataGrid_Pd.SelectedItems.Count);
            }
            else
            {
                strTitle = Properties.Resources.Str00003;	// 전체삭제
                strMsg = string.Format(@"{0}", Properties.Resources.MSG_DEL_ALL_YN);
            }

            if (MsgBox.ShowYesNo(strMsg, strTitle) == MessageBoxResult.No)
            {
                if (isTemporarySelected)
                {
                    dataGrid_Pd.UnselectAll();
                }
                return 0;
            }

            // Keys are copied out before anything is deleted, because removing rows changes the
            // grid's SelectedItems while they are being read.
            string[] rtnMidx = new string[dataGrid_Pd.SelectedItems.Count];
            string[] rtnSeq = new string[dataGrid_Pd.SelectedItems.Count];
            string[] rtnPcode = new string[dataGrid_Pd.SelectedItems.Count];
            int i = 0;
            int j = 0;
            int k = 0;

            foreach (DataRowView row in dataGrid_Pd.SelectedItems)
            {
                rtnMidx[i++] = row["midx"].ToString();
                rtnSeq[j++] = row["seq"].ToString();
                rtnPcode[k++] = row["pcode"].ToString();
            }

            //데이터 삭제시 데이터가 많을 경우 이미지 출력
            ProgressDialog process = null;
            if (rtnSeq.Length > 1)
            {
                process = new ProgressDialog();
                process.Show(this.Owner, Properties.Resources.Str04026, rtnSeq.Length);
            }

            int iProcCnt = 0;
            for (i = 0; i < rtnSeq.Length; i++)
            {
                // Each row is validated and deleted in turn; the first failure returns the count
                // so far and leaves the remaining rows in place.
                if (!m_dbObject_Det.IsValidDelete(rtnMidx[i], rtnSeq[i], rtnPcode[i]))
                {
                    if (m_dbObject_Det.LastInvalidErrMessage != string.Empty)
                    {
                        MessageBox.Show(m_dbObject_Det.LastInvalidErrMessage);
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.Str03985);
                    }
                    return iProcCnt;
                }

                if (!m_dbObject_Det.DeleteRow(rtnMidx[i], rtnSeq[i], rtnPcode[i]))
                {
                    return iProcCnt;
                }

                iProcCnt++;
                // The table row is removed by pcode through its primary key, so the grid drops it
                // without a reload.
                GVar.Db.DataRowDelete(m_MakeJob_D_Table, rtnPcode[i]);

                if (process != null)
                {
                    process.Increase();
                }
            }

            if (process != null)
            {
                process.Close();
            }
            return iProcCnt;
        }

        private void btnDel_Main_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL, false, true, true))
            {
                return;
            }

            int iCnt = 0;

            // A query must have run and the selection must include at least one product with a
            // path before the delete confirmation opens.
            if (m_ProdTable == null)
            {
                MessageBox.Show("상품이 조회되지 않았습니다.", "확인");

                return;
            }
            if (m_ProdTable.Rows.Count == 0)
            {
                MessageBox.Show("상품이 조회되지 않았습니다.", "확인");

                return;
            }
            if (dataGrid_Main.SelectedItems.Count == 0)
            {
                MessageBox.Show("삭제할 자료를 선택하여 주십시오.", "확인");

                return;
            }

            foreach (DataRowView row in dataGrid_Main.SelectedItems) 
            {
                // A single selected row with midx other than "0" is enough; the loop stops at the
                // first one found.
                if (row.Row["midx"].ToString() != "0")
                {
                    iCnt++;
                    break;
                }
            }


            if (iCnt == 0)
            {
                MessageBox.Show("선택한 자료 중 공정경로가 입력된 자료가 없습니다.", "확인");
                return;
            }

            this.Cursor = Cursors.Wait;
            // Deletes the path of each selected product that has one; the message appears only
            // when at least one path was deleted.
            if (this.DeleteDetail_Pm(false) > 0) // 현재행만 삭제
            {
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false);
            }
            dataGrid_Main.View.Focus();
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Confirms, then deletes the master path of each selected product row that has one, resets
        /// those rows to the "no path" state, and returns how many were deleted before the first
        /// failure.
        /// </summary>
        private int DeleteDetail_Pm(bool _isAllDelete)
        {
            bool isTemporarySelected = false;
            if (!_isAllDelete)
            {
                if (dataGrid_Main.SelectedItems.Count == 0)
                {
                    dataGrid_Main.SelectItem(dataview_Main.FocusedRowHandle);
                    isTemporarySelected = true;
                }
            }
            else
            {
                dataGrid_Main.SelectAll();
                isTemporarySelected = true;
            }

            string strTitle;
            string strMsg;
            if (!_isAllDelete)
            {
                strTitle = Properties.Resources.Str02600;  // 일반 삭제
                // The count in the prompt includes selected rows without a path, which the loop
                // then skips.
                strMsg = string.Format(Properties.Resources.Str04025, Properties.Resources.MSG_DEL_YN, dataGrid_Main.SelectedItems.Count);
            }
            else
            {
                strTitle = Properties.Resources.Str00003;	// 전체삭제
                strMsg = string.Format(@"{0}", Properties.Resources.MSG_DEL_ALL_YN);
            }

            if (MsgBox.ShowYesNo(strMsg, strTitle) == MessageBoxResult.No)
            {
                if (isTemporarySelected)
                {
                    dataGrid_Main.UnselectAll();
                }
                return 0;
            }

            string[] rtnMidx = new string[dataGrid_Main.SelectedItems.Count];
            int k = 0;

            foreach (DataRowView selectedvRow in dataGrid_Main.SelectedItems)
            {
                rtnMidx[k++] = selectedvRow["midx"].ToString();     // 공정 중 midx만 일단 뽑아냄
            }

            //데이터 삭제시 데이터가 많을 경우 이미지 출력
            ProgressDialog process = null;
            if (rtnMidx.Length > 1)
            {
                process = new ProgressDialog();
                process.Show(this.Owner, Properties.Resources.Str04026, rtnMidx.Length);
            }

            int iProcCnt = 0;
            DataRow lastRefreshVRow = null;
            foreach (object item in dataGrid_Main.SelectedItems)
            {
                DataRow vRow = ((DataRowView)item).Row;
                // midx "0" means the product has no path in this mode, so there is nothing to
                // delete for that row.
                if (vRow["midx"].ToString() != "0")     /// midx가 “0”이면 삭제할 공정경로가 없음..
                {
                    if (!m_dbObject_Main.IsValidDelete(vRow["midx"].ToString()))
                    {
                        if (m_dbObject_Det.LastInvalidErrMessage != string.Empty)
                        {
                            MessageBox.Show(m_dbObject_Main.LastInvalidErrMessage);
                        }
                        else
                        {
                            MessageBox.Show(Properties.Resources.Str03985);
                        }
                        if (process != null)
                        {
                            process.Increase();
                        }
                        return iProcCnt;
                    }

                    if (!m_dbObject_Main.DeleteRow(vRow["midx"].ToString()))
                    {
                        if (process != null)
                        {
                            process.Increase();
                        }
                        return iProcCnt;
                    }

                    iProcCnt++;
                    // The row is reset to the same defaults GetSqlSelect_Prod gives products
                    // without a path, and AcceptChanges keeps it from counting as an edit.
                    vRow["midx"] = 0;
                    vRow["mft_code"] = -1;
                    vRow["mft_name"] = string.Empty;
                    vRow.AcceptChanges();
                    lastRefreshVRow = vRow;
                }
                if (process != null)
                {
                    process.Increase();
                }
            }

            if (process != null)
            {
                process.Close();
            }
            // Only the last row deleted is reloaded into the trees and step grid; with midx now 0
            // the step grid comes back empty.
            if (lastRefreshVRow != null)
            {
                this.RefreshDerivedTree_Mast(lastRefreshVRow);
                this.RefreshMftProcMain(lastRefreshVRow);
            }


            return iProcCnt;
        }

        #endregion

        private void cmbMftType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same pattern as the other filter combo boxes: the first fill is ignored, the choice
            // is saved and the list is re-queried.
            if (e.RemovedItems.Count == 0 || this.cmbMftType.Items.Count == 0)
            {
                return;
            }

            if (this.cmbMftType.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbMftType", this.cmbMftType.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbMftType", m_cfgForm.GetValue("cmbMftType", "-1"));
            }

            this.btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        /// <summary>
        /// On commit of the process-name cell, opens the process search with the typed text; a
        /// chosen process sets mft_code on the row and its name in the editor, which the master
        /// CellValueChanged handler then saves.
        /// </summary>
        private void GridColumn_Mft_name_Validate(object sender, GridCellValidationEventArgs e)
        {
            FindWindowParamsBase param = new MakeProcessInfoFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());

            DataRow row = TableBase.ShowFindWindow(new MakeFtMstTable.DataFind(), param, Window.GetWindow(this));
            if (row != null)
            {
                ((DataRowView)e.Row).Row["mft_code"] = row["code"];
                // mft_code is set before the editor value, so when the name change is handled the
                // row already holds the new process code.
                dataGrid_Main.View.ActiveEditor.EditValue = row["name"];
            }
            else
            {
                // With nothing chosen the editor closes and mft_code stays as it was; after Enter
                // the cursor stays on the cell.
                dataGrid_Main.View.HideEditor();
                if (dataGrid_Main.IsEnterKeyPressed)
                {
                    dataGrid_Main.StayCurrentCell(e);
                }
            }
        }

        private void Mft_Name_ButtonClick(object sender, RoutedEventArgs e)
        {
            // Deferred through the dispatcher, so the editor is reset only after the button's own
            // click handling has finished.
            this.Dispatcher.BeginInvoke(new Action(this.MftCellButtonClick));
        }


        private void MftCellButtonClick()
        {
            if (dataGrid_Main.View.ActiveEditor == null)
            {
                return;
            }

            // Setting 1 first makes the change to empty a real change even when the editor is
            // already empty, so closing the editor commits it and runs the process-name
            // validation.
            if (Convert.ToString(dataGrid_Main.View.ActiveEditor.EditValue) == string.Empty)
            {
                dataGrid_Main.View.ActiveEditor.EditValue = 1;
            }

            dataGrid_Main.View.ActiveEditor.EditValue = string.Empty;
            // Closing commits the empty value and reopening gives the user the editor again.
            dataGrid_Main.View.CloseEditor();
            dataGrid_Main.View.ShowEditor();
        }
    }
}

/*
 * Compares each animal product's current stock with a traced total and lets the user correct the
 * traced side. A query builds one row per product, office and storehouse from current stock. An
 * aggregate over the animal_stock intake, sales and stock-move tables then fills the added ani_qty
 * and dif_qty columns of those rows. Picking a main row stores it in m_dtRowMain and loads that
 * key's in_type 3 animal_stock rows into the side grid, which ends with an unsaved placeholder
 * row. Inserts, field updates and deletes in the side grid go to the database at once, and then
 * only the selected main row's totals and the placeholder's default quantity are recomputed.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;

using MjLib;
using MjWpfControls;


using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Docking;
using DevExpress.XtraPrinting;

namespace J3Main
{
    /// <summary>
    /// AnimalStockEditManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    //K: 화면이 뜬 후에 강제로 아이템 컨트롤 사이즈가 변경되는 것을 막기 위해 NotifyPropertyChanged를 DesignTimeVisible(false로 하여 호출하지 않게 만든다.
    [System.ComponentModel.DesignTimeVisible(false)]    
    public partial class AnimalStockEditManageUC : MdiChildCommon
    {

        /// <summary>
        /// Result of the main stock query; it is bound to dataGrid1, and ani_qty and dif_qty are
        /// added to it after loading.
        /// </summary>
        private DataTable m_dtTable = null;
        /// <summary>
        /// The in_type 3 animal_stock rows for the selected main row, plus the trailing placeholder
        /// row; it is keyed on midx once loaded.
        /// </summary>
        private DataTable m_dtTable_Ani = null;
        /// <summary>
        /// The main grid row currently selected; it supplies the pcode/ocode/scode key for the side
        /// grid queries and receives recomputed totals.
        /// </summary>
        private DataRow m_dtRowMain = null;

        /// <summary>
        /// Per-form settings store, holding splitter widths, saved combo selections and the
        /// checkbox state.
        /// </summary>
        private IConfigManager m_cfgForm = null;
        /// <summary>
        /// Grid layout store, obtained from the form config's ID so that both grids' layouts belong
        /// to this screen.
        /// </summary>
        private IConfigManager m_cfgGrid = null;

        public AnimalStockEditManageUC()
        {
            InitializeComponent();

            // The form config must exist before the grid config, because the grid config is looked
            // up by the form config's ID.
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

        }

        /// <summary>
        /// Sets up the combos, the product finder, the checkbox and the grid columns; if
        /// LoadedCommon reports failure the window closes before any of that runs.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //K:Docking에서는 모달을 띄우므로 LoadedCommon를 호출한다. LoadedCommon을 호출하지 않으면 최대화된 화면으로 실행됨.
            if (!LoadedCommon(m_cfgForm)) { Close(); return; }

            /***** 콤보박스 설정 *****/
            // 사업장
            FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            // Non-admin users in a multi-office setup without the all-office stock permission are
            // held to their login office: the office combo is disabled after being preset to that
            // office.
            if (!GVar.LoginUser.IsAdmin)
            {
                // With only one office there is nothing to restrict, so the combo stays enabled.
                if(OfficesTable.GetCountAll(GVar.Db) > 1)
                {
                    if (!GVar.Auth.AllOfficeStockView)
                    {
                        // The explanation prompt appears while this PC setting is "True" (its
                        // default); answering Yes stores "False", so the prompt no longer appears
                        // on this PC, while the combo is still disabled.
                        if (bool.Parse(GVar.ConfigPC.GetValue("재고조회 권한설명", "True")))
                        {
                            if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04904, GVar.LoginUser.UserName), Properties.Resources.Str04901, false) == MessageBoxResult.Yes)
                            {
                                // Persisted per PC, not per user.
                                GVar.ConfigPC.SetValue("재고조회 권한설명", "False");
                            }
                        }
                        // Runs whether or not the prompt was shown or answered.
                        cmbOffice.IsEnabled = false;
                    }
                }
            }

            // 상품 그룹
            FillComboBoxUtil.Fill(cmbProductCategory, DbObject.ProductCategoryTable.GetFillComboBoxData(true, -1), FillComboBoxUtil.TopItemType.ALL, null);
            // 창고
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(int.Parse(cmbOffice.SelectedValue.ToString())), FillComboBoxUtil.TopItemType.ALL, null);
            //상품 분류 그룹
            FillComboBoxUtil.Fill(cmbProductCategory2, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("축산물이력재고조정_상품그룹1", "-1")); 
            // Both category-group combos restore the last selection saved by their
            // SelectionChanged handlers, and "-1" is the default when nothing was saved.
            FillComboBoxUtil.Fill(cmbProductCategory3, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("축산물이력재고조정_상품그룹2", "-1")); 

            // Three finder variants are chosen by two PC settings, and the first setting takes
            // priority over the second; fbProduct_GotFocus repeats this same choice, so the two
            // places must stay in step.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                // Every variant gets the same options: multi-select on, box, set and
                // multi-quantity views off.
                ProductDalvazoFindWindow.Params pm = new ProductDalvazoFindWindow.Params("");
                pm.IsAllowMultiSelect = true;
                pm.IsShowBoxData = false;
                pm.IsShowSetData = false;
                pm.IsMultiQtyView = false;

                fbProduct.Parms = pm;
            }
            else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                ProductFindWindow.Params pm = new ProductFindWindow.Params("");
                pm.IsAllowMultiSelect = true;
                pm.IsShowBoxData = false;
                pm.IsShowSetData = false;
                pm.IsMultiQtyView = false;

                fbProduct.Parms = pm;
            }
            else
            {
                ProductInformalFindWindow.Params pm = new ProductInformalFindWindow.Params("");
                pm.IsAllowMultiSelect = true;
                pm.IsShowBoxData = false;
                pm.IsShowSetData = false;
                pm.IsMultiQtyView = false;

                fbProduct.Parms = pm;
            }

            // Restores whether sales and moves without a linked animal are counted; the value is
            // read when the aggregate SQL is built.
            chkNoAnimalYn.IsChecked = bool.Parse(m_cfgForm.GetValue("축산물이력재고조정_수동출고내역포함", "False"));

            // Column widths and grid formats are set last, after the combos are filled.
            InitSpread();

        }

        /// <summary>
        /// Restores the two splitter column widths saved by Window_Closing; the "-1" default marks
        /// a value that was never saved and selects the built-in proportions.
        /// </summary>
        private void InitSpread()
        {
            // cdf_left, cdf_right
            GridLengthConverter gc = new GridLengthConverter();
            if (m_cfgForm.GetValue("cdf_left", "-1") == "-1")
            {
                // Default split: the main grid takes 1 share and the side grid 0.4, so about 71%
                // and 29% of the width.
                cdf_left.Width = (GridLength)gc.ConvertFromString("1*");
            }
            else
            {
                // The stored text is whatever GridLength.ToString produced on close, for example
                // "0.4*", which GridLengthConverter reads back.
                cdf_left.Width = (GridLength)gc.ConvertFromString(m_cfgForm.GetValue("cdf_left", "0").ToString());
            }

            if (m_cfgForm.GetValue("cdf_right", "-1") == "-1")
            {
                cdf_right.Width = (GridLength)gc.ConvertFromString("0.4*");
            }
            else
            {
                cdf_right.Width = (GridLength)gc.ConvertFromString(m_cfgForm.GetValue("cdf_right", "0").ToString());
            }

            InitSpread_Main();
            InitSpread_Sub();
        }

        /// <summary>
        /// Hides the box, bowl and piece breakdown columns when those packaging features are off,
        /// then applies layout and number formats.
        /// </summary>
        private void InitSpread_Main()
        {
            dataGrid1.SetColumnHidden("packqty", !GVar.IsBoxUse);
            dataGrid1.SetColumnHidden("bowlpackqty", !GVar.IsBowlUse);
            dataGrid1.SetColumnHidden("box_qty", !GVar.IsBoxUse);
            dataGrid1.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
            dataGrid1.SetColumnHidden("piece_qty", !GVar.IsBoxUse);

            // Layout is restored from m_cfgGrid here, after the visibility calls above.
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL | MjDataGrid.MjDataGridStyle.NORMAL | MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.None);

            // Stock and pack quantities use the configured number of quantity decimals, while the
            // box, bowl and piece counts below are formatted with 0 decimals.
            dataGrid1.SetColumnTypeNumber("cur_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("packqty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("bowlpackqty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("box_qty", 0, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("bowl_qty", 0, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("piece_qty", 0, false, false, true, false);

            // ani_qty and dif_qty are not returned by the SQL; RefreshSheet_Main adds them to the
            // table afterwards.
            dataGrid1.SetColumnTypeNumber("ani_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("dif_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
        }

        private void InitSpread_Sub()
        {
            // The side grid shares m_cfgGrid with the main grid.
            dataGrid_Ani.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL | MjDataGrid.MjDataGridStyle.NORMAL);

            // f_qty and c_qty in the side grid use the same quantity decimals as the main grid.
            dataGrid_Ani.SetColumnTypeNumber("f_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid_Ani.SetColumnTypeNumber("c_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The view permission is checked only after rendering; without it the window closes
            // before the product finder gets focus.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true)) { Close(); return; }

            fbProduct.Focus();
        }

        /// <summary>
        /// Saves the state that Window_Loaded and InitSpread restore.
        /// </summary>
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            //K:Docking에서는 모달을 띄우므로 ClosingCommon를 호출한다. ClosingCommon을 호출하지 않으면 종료 시 메모리 Nullreference 발생함.
            ClosingCommon(m_cfgForm);

            // Both grid layouts are written to m_cfgGrid.
            dataGrid1.MjSaveLayout();
            dataGrid_Ani.MjSaveLayout();

            // cdf_left, cdf_right
            m_cfgForm.SetValue("cdf_left", this.cdf_left.Width.ToString());
            // The width is stored in its text form, for example "1*", which InitSpread parses
            // back.
            m_cfgForm.SetValue("cdf_right", this.cdf_right.Width.ToString());
        }

        private void Window_MdiTabActivated(object sender, DevExpress.Xpf.Docking.Base.DockItemActivatedEventArgs ea)
        {
            // Runs on every tab activation, with the main grid and the office combo passed in.
            BugFixGridFocus(dataGrid1, cmbOffice);
        }

        /// <summary>
        /// Keyboard shortcuts work only with no modifier keys and are routed through the buttons'
        /// click handlers, so the same commit and permission steps run as for a mouse click.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // F4 deletes the selected side-grid rows.
                case Key.F4:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnDel);
                        e.Handled = true;
                    }
                    break;

                case Key.Escape:
                    // While a side-grid cell editor is open, Escape is left to the grid (it stays
                    // unhandled here) instead of closing the window.
                    if (dataGrid_Ani.View.ActiveEditor != null) return;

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

                // F6 is caught but does nothing.
                case Key.F6:
                    break;

                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrint);
                        e.Handled = true;
                    }
                    break;

                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnExcel);
                        e.Handled = true;
                    }
                    break;
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs its own permission flag; without it an information message is shown
            // and nothing is printed.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068, "");
                return;
            }

            // Commits any open side-grid edit first, so its database write and the recomputed
            // totals reach dataGrid1 before it is printed.
            CommitAniGrid();

            MjDataGridPrintContent content = new MjDataGridPrintContent();
            content.Header.Title = this.Title;
            // The print header uses the window title, and the page is laid out in landscape.
            content.IsLandscape = true;

            dataGrid1.PrintDialog(content);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Same pending-edit commit as printing, done before export.
            CommitAniGrid();

            GMod.ExportToExcel(this.dataGrid1);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Commits the open side-grid edit before closing so the typed value is not lost.
            CommitAniGrid();

            Close();
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // A pending side-grid edit is written before the main table is replaced.
            CommitAniGrid();

            RefreshSheet_Main();
        }

        /// <summary>
        /// Builds the main stock query from the filter controls, loads it into m_dtTable, adds the
        /// comparison columns, fills them from the traced totals and binds the grid. SelectedIndex
        /// 0 on each combo is the ALL item, so a filter is applied only for an index above 0.
        /// </summary>
        private void RefreshSheet_Main()
        {
            string sql = String.Empty;

            sql += "SELECT p.prod_cate_code, pc.name AS category_name, p.code AS pcode, p.code1 AS pcode1, p.code2 As pcode2, p.pce_bcode1, p.name AS pname, p.norm, p.unit, d.ocode, o.comp_name AS officename, sh.name AS storehouse";
            sql += ", sh.code AS scode, p.packqty, p.bowlpackqty, IFNULL(i.qty, 0) as cur_qty, d.buyprice, p.code2, p.pce_bcode1 AS barcode, d.saleprice, d.baseprice, p.stock_mng_yn, i.qty * d.buyprice as buy_stockprice, i.qty * d.saleprice as sale_stockprice";

            // The box/bowl/piece split divides the on-hand quantity step by step. For example, qty
            // 25 with packqty 12 and bowlpackqty 5 gives box 25 DIV 12 = 2, remainder 1, bowl 1
            // DIV 5 = 0, piece 1. Without bowls it gives box 2 and piece 1.
            if (GVar.IsBowlUse)
            {
                sql += ", i.qty DIV p.packqty as box_qty";
                sql += ", MOD(i.qty, p.packqty) DIV p.bowlpackqty as bowl_qty";
                sql += ", MOD(MOD(i.qty, p.packqty), p.bowlpackqty) as piece_qty";
                // loadplace comes from the product_loadplace join, which is added only when one
                // office is chosen; otherwise an empty string keeps the column present.
                if (cmbOffice.SelectedIndex > 0)
                {
                    sql += ", pl.loadplace as loadplace";
                }
                else
                {
                    sql += ", '' as loadplace";
                }
            }
            else
            {
                sql += ", i.qty DIV p.packqty as box_qty";
                sql += ", MOD(i.qty, p.packqty) as piece_qty";
                if (cmbOffice.SelectedIndex > 0)
                {
                    sql += ", pl.loadplace as loadplace";
                }
                else
                {
                    sql += ", '' as loadplace";
                }
            }

            sql += ", pm.name AS prod_maker ";
            sql += " ,p.remarks";

            sql += " FROM product_m AS p INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
            sql += " INNER JOIN product_d AS d ON (p.code = d.pcode";
            // With one office chosen, product_d rows are limited to it in the join condition
            // itself.
            if (cmbOffice.SelectedIndex > 0)
            {
                sql += " AND d.ocode = " + cmbOffice.SelectedValue.ToString();
            }
            sql += ")";

            sql += " INNER JOIN product_maker AS pm ON ( p.maker_code = pm.code ) ";

            // Product groups are limited to those assigned to the office only when both the
            // database-wide setting and this form's setting are true; the office is the chosen
            // one, or the login office when ALL is selected.
            if (bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", "False")) && bool.Parse(m_cfgForm.GetValue("최종재고현황_사업장별지정상품소분류만검색", "True")))
            {
                int ocode = 0;
                if (cmbOffice.SelectedIndex > 0)
                {
                    ocode = GMod.ConvertToInt(cmbOffice.SelectedValue.ToString());
                }
                else
                {
                    ocode = GVar.LoginUser.OfficeCode;
                }

                // The office-to-category join is added only when this check returns true.
                if (DbObject.ProductCategoryTable.GetOfficeXProudctCateogry(ocode))
                {
                    sql += " INNER JOIN office_x_product_category AS op ON ( pc.code = op.prod_cate_code AND op.ocode = " + ocode.ToString() + ")";
                }
            }


            // Three ways of joining storehouses: one office (optionally one storehouse), all
            // offices with one storehouse, or all offices with all storehouses. In the last two,
            // storehouses are tied to d.ocode through os.ocode.
            if (cmbOffice.SelectedIndex > 0)
            {
                sql += " CROSS JOIN office_x_storehouse os ON (os.ocode = " + cmbOffice.SelectedValue?.ToString();

                if (cmbStoreHouses.SelectedIndex > 0)
                {
                    sql += " AND os.scode = " + cmbStoreHouses.SelectedValue?.ToString() + ") ";
                }
                else
                {
                    sql += ")";
                }

                sql += " INNER JOIN storehouses sh ON (os.scode = sh.code)  ";
            }
            else if (cmbStoreHouses.SelectedIndex > 0)
            {
                sql += " CROSS JOIN office_x_storehouse os INNER JOIN  storehouses sh ON (os.scode = sh.code AND d.ocode = os.ocode AND sh.code = " + cmbStoreHouses.SelectedValue?.ToString() + ") ";
            }
            else
            {
                sql += " CROSS JOIN office_x_storehouse os  INNER JOIN storehouses sh ON (os.scode = sh.code AND d.ocode = os.ocode)  ";
            }

            // Joining offices on both os.ocode and d.ocode keeps the storehouse-office pairs
            // consistent with the product_d office.
            sql += " INNER JOIN offices AS o ON ( os.ocode = o.code AND o.code = d.ocode) ";

            // The INNER JOIN to stock_current drops products with no current-stock row for the
            // office and storehouse.
            sql += " INNER JOIN stock_current AS i ON  ( p.code = i.pcode ";
            if (cmbStoreHouses.SelectedIndex > 0)
            {
                sql += "  AND i.scode = sh.code ";
            }
            if (cmbOffice.SelectedIndex > 0)
            {
                sql += " AND i.ocode = " + cmbOffice.SelectedValue.ToString();
            }
            else
            {
                // With all offices, each stock row is matched to the office on its own row.
                sql += " AND i.ocode = o.code";
            }
            if (cmbStoreHouses.SelectedIndex > 0)
            {
                sql += " AND i.scode = " + cmbStoreHouses.SelectedValue.ToString();
            }
            else
            {
                // With all storehouses, the stock row's storehouse must belong to the office
                // through office_x_storehouse.
                sql += " AND os.scode = i.scode ";
            }
            // Rack and rack-case filters apply only with the WMS add-on and only when a specific
            // rack or case is chosen.
            if (GVar.ConfigDB.AddonWms)
            {
                if (cmbRack.SelectedIndex > 0)
                {
                    sql += " AND i.rcode = " + cmbRack.SelectedValue.ToString();
                }
                if (cmbRackCase.SelectedIndex > 0)
                {
                    sql += " AND i.rccode = " + cmbRackCase.SelectedValue.ToString();
                }
            }
            sql += ") ";



            // The left join keeps products that have no load-place row, leaving loadplace null for
            // them.
            if (cmbOffice.SelectedIndex > 0)    // 사업장 선택
            {
                sql += " LEFT JOIN product_loadplace AS pl ON ( d.pcode = pl.pcode ";
                if (cmbOffice.SelectedIndex > 0)
                {
                    sql += " AND os.scode = pl.scode  AND d.ocode = pl.ocode";
                    sql += " AND pl.ocode = " + cmbOffice.SelectedValue.ToString();


                }
                if (cmbStoreHouses.SelectedIndex > 0)
                {
                    sql += " AND sh.code = pl.scode ";
                    sql += " AND pl.scode = " + cmbStoreHouses.SelectedValue.ToString();
                }
                sql += ")";
            }




            // Only visible, non-set animal products (animal_type other than 0) are listed.
            sql += " WHERE 1 = 1";
            sql += " AND p.animal_type != 0";
            sql += " AND p.hidden = 0";

            sql += " AND p.set_yn = 0 ";

            // An empty multi-select result falls back to the single code, the name or the category
            // filters.
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                // 상품명
                if (fbProduct.Code != String.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    sql += " AND d.pcode = " + fbProduct.Code;
                }
                else
                {
                    if (fbProduct.Text != String.Empty)
                    {
                        // Backslashes and quotes are doubled, and no wildcard is added, so the
                        // pattern matches only what the user typed unless they include % or _.
                        sql += " AND p.name LIKE '" + fbProduct.Text.Replace("\\", "\\\\").Replace("'", "''") + "'";
                    }

                    // 상품그룹 조건
                    if (cmbProductCategory.SelectedIndex > 0)
                    {
                        // Prefix match on code2, so choosing a group also takes in the codes that
                        // start with its code.
                        sql += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                    }
                }
            }
            else
            {
                // The multi-select result is appended right after "p.code", so it must carry its
                // own comparison, for example an IN list.
                sql += string.Format(" AND p.code  {0}", fbProduct.ResultMutiCode);
            }

            // 상품분류 그룹1
            if (cmbProductCategory2.SelectedIndex > 0)
            {
                sql += " AND p.prod_cate_code2 = " + cmbProductCategory2.SelectedValue?.ToString();
            }

            // 상품분류 그룹2
            if (cmbProductCategory3.SelectedIndex > 0)
            {
                sql += " AND p.prod_cate_code3 = " + cmbProductCategory3.SelectedValue?.ToString();
            }

            // Hidden product_d rows are excluded only when both the database-wide setting and this
            // form's setting are on.
            if (bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", "False")) && bool.Parse(m_cfgForm.GetValue("최종재고현황_사업장별지정상품만검색", "True")))
            {
                sql += " AND d.hidden = 0";
            }

            sql += " AND sh.hidden = 0";

            // Sorted by category, then product, then storehouse, so one product's storehouses are
            // listed together.
            sql += " ORDER BY pc.name, p.prod_cate_code, p.name, p.norm, p.code, sh.name, sh.code";

            try
            {
                // The previous table is disposed before it is replaced; on a query error the
                // common handler reports it and the grid is not rebound.
                if (m_dtTable != null) m_dtTable.Dispose();
                m_dtTable = GVar.Db.GetDataTable(sql, true, false);
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
                return;
            }

            if (m_dtTable.Rows.Count == 0)
            {
                // An empty result shows a one-second floating notice, but processing continues so
                // an empty grid is bound.
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false, 1000);
            }

            // The comparison columns default to 0, so rows with no traced record show ani_qty 0
            // and, before the fill below, dif_qty 0.
            if (m_dtTable.Columns.IndexOf("ani_qty") == -1)
            {
                DataColumn addNewColumn = new DataColumn("ani_qty", typeof(double));
                addNewColumn.DefaultValue = 0;
                m_dtTable.Columns.Add(addNewColumn);
            }

            if (m_dtTable.Columns.IndexOf("dif_qty") == -1)
            {
                DataColumn addNewColumn = new DataColumn("dif_qty", typeof(double));
                addNewColumn.DefaultValue = 0;
                m_dtTable.Columns.Add(addNewColumn);
            }

            // Has to run after the columns exist and before binding, so the grid first shows the
            // filled values.
            RefreshSheetAniStock();

            dataGrid1.ItemsSource = m_dtTable;

            dataGrid1.Focus();
        }

        /// <summary>
        /// Runs the all-keys aggregate once and copies each key's remain_qty into the matching main
        /// row as ani_qty, with dif_qty = cur_qty - ani_qty.
        /// </summary>
        private void RefreshSheetAniStock()
        {
            // Nothing to compare when there is no table or no rows.
            if (m_dtTable == null) return;
            if (m_dtTable.Rows.Count == 0) return;

            string sql = String.Empty;
            string select = string.Empty;
            DataTable dt = null;

            sql = GetAniStockTotal(false);

            dt = GVar.Db.GetDataTable(sql);
            if (dt == null) return;

            foreach (DataRow dr in m_dtTable.Rows)
            {
                // Rows are matched on pcode, ocode and scode; with the WMS add-on rcode and rccode
                // are matched too when both tables carry them.
                select = "pcode = " + dr["pcode"].ToString();
                select += " AND ocode = " + dr["ocode"].ToString();
                select += " AND scode = " + dr["scode"].ToString();

                // Rack columns take part in matching only with the WMS add-on and only when both
                // tables have an rcode column.
                if (GVar.ConfigDB.AddonWms && m_dtTable.Columns.Contains("rcode") && dt.Columns.Contains("rcode"))
                {
                    select += " AND rcode = " + dr["rcode"].ToString();
                    select += " AND rccode = " + dr["rccode"].ToString();
                }

                DataRow[] drArr = dt.Select(select);
                // With no traced total, dif_qty becomes cur_qty minus the default ani_qty 0; for
                // example, cur_qty 10 gives dif_qty 10.
                if (drArr.Length == 0) dr["dif_qty"] = double.Parse(dr["cur_qty"].ToString()) - double.Parse(dr["ani_qty"].ToString());
                else if (drArr.Length == 1)
                {
                    // One match: for example, cur_qty 10 and remain_qty 7 give ani_qty 7 and
                    // dif_qty 3. Rows with several matches are left unchanged.
                    dr["ani_qty"] = double.Parse(drArr[0]["remain_qty"].ToString());
                    dr["dif_qty"] = double.Parse(dr["cur_qty"].ToString()) - double.Parse(drArr[0]["remain_qty"].ToString());

                    // Marks the computed values as original so the rows do not show as modified.
                    dr.AcceptChanges();

                }
            } 

            return;
        }

        /// <summary>
        /// Returns SQL that sums the traced quantities per pcode/ocode/scode: intake (f_qty) from
        /// animal_stock, sales (s_qty) from sale_d_animal, and outgoing moves (m_qty) from
        /// stock_move_animal, giving remain_qty = f - s - m. For example, 100 in, 30 sold and 20
        /// moved out leaves 50. With _bEachYn true each branch is limited to m_dtRowMain's key, so
        /// that row must be set first.
        /// </summary>
        private string GetAniStockTotal(bool _bEachYn = false)
        {
            string sql = string.Empty;

            sql = "SELECT";
            sql += " a.pcode, a.ocode, a.scode ";
            sql += " ,SUM(a.f_qty) AS f_qty";
            sql += " ,SUM(a.s_qty) AS s_qty";
            sql += " ,SUM(a.m_qty) AS m_qty";
            sql += " ,SUM(a.f_qty) - SUM(a.s_qty) - SUM(a.m_qty) AS remain_qty";
            sql += " FROM(";
            sql += " SELECT";
            sql += " a.pcode, a.ocode, a.scode";
            sql += " , SUM(a.f_qty) f_qty";
            sql += " , 0 AS s_qty";
            sql += " , 0 AS m_qty";
            // The intake branch counts animal_stock rows of every in_type, not only the in_type 3
            // rows shown in the side grid.
            sql += " FROM animal_stock AS a";
            sql += " WHERE 1 = 1";

            if (_bEachYn)
            {
                sql += " AND a.pcode = " + this.m_dtRowMain["pcode"].ToString();
                sql += " AND a.ocode = " + this.m_dtRowMain["ocode"].ToString();
                sql += " AND a.scode = " + this.m_dtRowMain["scode"].ToString();
            }

            sql += " GROUP BY a.pcode, a.ocode, a.scode";
            sql += " UNION all";
            sql += " SELECT";
            // Sales take the office from sale_m and the storehouse from the sale_d line with the
            // same midx and seq.
            sql += " a.pcode, s.ocode, d.scode";
            sql += " , 0 AS f_qty";
            sql += " , SUM(a.qty) AS s_qty";
            sql += " , 0 AS m_qty";
            sql += " FROM sale_d_animal AS a";
            sql += " INNER JOIN sale_m AS s ON a.midx = s.midx";
            sql += " INNER JOIN sale_d AS d ON a.midx = d.midx AND a.seq = d.seq";
            sql += " WHERE 1 = 1";

            // With the checkbox cleared, only sale lines linked to an animal record (animal_midx
            // set) are counted; when it is checked, all sale lines are counted.
            if (chkNoAnimalYn.IsChecked == false)
            {
                sql += " AND a.animal_midx IS NOT NULL";
            }

            if (_bEachYn)
            {
                sql += " AND a.pcode = " + this.m_dtRowMain["pcode"].ToString();
                sql += " AND s.ocode = " + this.m_dtRowMain["ocode"].ToString();
                sql += " AND d.scode = " + this.m_dtRowMain["scode"].ToString();
            }

            sql += " GROUP BY a.pcode, s.ocode, d.scode";
            sql += " UNION all";
            sql += " SELECT";
            // Moves are charged to the source office and storehouse (ocode_o, scode_o), so they
            // reduce the stock of where the goods left.
            sql += " a.pcode, b.ocode_o AS ocode, b.scode_o AS scode";
            sql += " , 0 AS f_qty";
            sql += " , 0 AS s_qty";
            sql += " , SUM(a.qty) AS m_qty";
            sql += " FROM stock_move_animal AS a";
            sql += " INNER JOIN stock_move AS b ON a.midx = b.nidx";
            sql += " WHERE 1 = 1";

            // Same animal_midx rule as for sales, controlled by the same checkbox.
            if (chkNoAnimalYn.IsChecked == false)
            {
                sql += " AND a.animal_midx IS NOT NULL";
            }

            if (_bEachYn)
            {
                sql += " AND a.pcode = " + this.m_dtRowMain["pcode"].ToString();
                sql += " AND b.ocode_o = " + this.m_dtRowMain["ocode"].ToString();
                sql += " AND b.scode_o = " + this.m_dtRowMain["scode"].ToString();
            }

            sql += " GROUP BY a.pcode, b.ocode_o, b.scode_o";

            // The outer grouping merges the three branches into one row per key, so zeros from the
            // other branches add nothing.
            sql += " ) AS a";
            sql += " GROUP BY a.pcode, a.ocode, a.scode";

            return sql;

            
        }

        //K:검색창 받아와서 창고 리스트업
        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection changes that remove no item are ignored, so the initial fill does not
            // start a query.
            if (e.RemovedItems.Count == 0) return;
            //K:데이터그리드 클리어
            this.dataGrid1.ItemsSource = null;

            //K:창고리스트 아이템셋 넣기
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(int.Parse(cmbOffice.SelectedValue.ToString())), FillComboBoxUtil.TopItemType.ALL, null);

            // The office name column is shown only when ALL offices are selected; it is then
            // placed just before the storehouse column.
            if (cmbOffice.SelectedIndex == 0)
            {
                dataGrid1.Columns["officename"].VisibleIndex = dataGrid1.Columns["storehouse"].VisibleIndex - 1;
                dataGrid1.Columns["officename"].Visible = true;
            }
            else
            {
                dataGrid1.Columns["officename"].VisibleIndex = 0;
                dataGrid1.Columns["officename"].Visible = false;
            }

            // Raising Click runs btnQuery_Click, including the side-grid commit.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        //K:창고 콤보박스 리스트업 시
        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignored when no item was removed, as for the office combo.
            if (e.RemovedItems.Count == 0) return;

            //K:데이터그리드 클리어
            this.dataGrid1.ItemsSource = null;

            // Rack choices are reloaded for the new storehouse only with the WMS add-on.
            if (GVar.ConfigDB.AddonWms)
            {
                if (cmbStoreHouses.SelectedValue != null)
                {
                    int scode = int.Parse(cmbStoreHouses.SelectedValue.ToString());
                    FillComboBoxUtil.Fill(cmbRack, DbObject.WmsRackTable.GetFillComboBoxData(scode), FillComboBoxUtil.TopItemType.ALL, null);
                }
            }

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        //K:렉콤보박스 리스트업 시
        private void cmbRack_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignored when no item was removed, as above.
            if (e.RemovedItems.Count == 0) return;
            //K:데이터그리드 클리어
            this.dataGrid1.ItemsSource = null;

            // Rack cases are reloaded for the chosen rack only with the WMS add-on.
            if (GVar.ConfigDB.AddonWms)
            {
                //K:렉케이스 아이템셋 넣기
                if (cmbRack.SelectedValue != null)
                {
                    int rcode = int.Parse(cmbRack.SelectedValue.ToString());
                    FillComboBoxUtil.Fill(cmbRackCase, DbObject.WmsRackCaseTable.GetFillComboBoxData(rcode), FillComboBoxUtil.TopItemType.ALL, null);
                }
            }

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbRackCase_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Re-queries on a real change of rack case.
            if (e.RemovedItems.Count == 0) return;
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        //K:상품 그룹 콤보박스 리스트업 시
        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Re-queries on a real change of product group.
            if (e.RemovedItems.Count == 0) return;

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        //상품 그룹 검색
        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            // Opens the category search popup; its sub-code result becomes the product group combo
            // selection.
            ProductCategoryPopUpWindow win = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            win.Owner = Owner;
            // Only a confirmed dialog changes the filter and re-queries.
            if (win.ShowDialog() == true)
            {
                cmbProductCategory.SelectedValue = win.Code2_Sub_Result;

                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
            else
            {
                return;
            }
        }

        private void cmbProductCategory2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // On a real change, the chosen value is saved to the form config and restored in
            // Window_Loaded.
            if (e.RemovedItems.Count == 0) return;

            if (cmbProductCategory2.SelectedValue != null)
            {
                m_cfgForm.SetValue("축산물이력재고조정_상품그룹1", cmbProductCategory2.SelectedValue.ToString());
            }
            else
            {
                // A null selection rewrites the stored value unchanged, so the last real choice is
                // kept.
                m_cfgForm.SetValue("축산물이력재고조정_상품그룹1", m_cfgForm.GetValue("축산물이력재고조정_상품그룹1", "-1"));
            }

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbProductCategory3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            // The same save rule applies to the second category group.
            if (cmbProductCategory3.SelectedValue != null)
            {
                m_cfgForm.SetValue("축산물이력재고조정_상품그룹2", cmbProductCategory3.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("축산물이력재고조정_상품그룹2", m_cfgForm.GetValue("축산물이력재고조정_상품그룹2", "-1"));
            }

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        //K:찾기 버튼 클릭 되었을 때 -> 성공 여부
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            // A successful find re-queries; a failed find clears the main grid.
            if (succ)
            {
                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
            else
            {
                this.dataGrid1.ItemsSource = null;
            }
        }

        //K:이건 검색조건 상품체크 컨트롤 눌렀을 때
        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            // Repeats the Window_Loaded choice of finder on each focus and swaps in new parameters
            // only when the current ones are of another variant, found by comparing their text
            // form with the other two Params type names. This picks up PC setting changes made
            // while the screen is open.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
                {
                    ProductDalvazoFindWindow.Params pm = new ProductDalvazoFindWindow.Params("");
                    pm.IsAllowMultiSelect = true;
                    pm.IsShowBoxData = false;
                    pm.IsShowSetData = false;
                    pm.IsMultiQtyView = false;

                    fbProduct.Parms = pm;
                }
            }
            else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    ProductFindWindow.Params pm = new ProductFindWindow.Params("");
                    pm.IsAllowMultiSelect = true;
                    pm.IsShowBoxData = false;
                    pm.IsShowSetData = false;
                    pm.IsMultiQtyView = false;

                    fbProduct.Parms = pm;
                }
            }
            else
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    ProductInformalFindWindow.Params pm = new ProductInformalFindWindow.Params("");
                    pm.IsAllowMultiSelect = true;
                    pm.IsShowBoxData = false;
                    pm.IsShowSetData = false;
                    pm.IsMultiQtyView = false;

                    fbProduct.Parms = pm;
                }
            }
        }

        private void dataGrid1_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
        {
            // Cleared first, so code that reads m_dtRowMain does not see the old row once the
            // selection has moved.
            m_dtRowMain = null;

            dataGrid1.RowChangedSelection(e);

            // With no routed event the handler stops here, leaving m_dtRowMain null and the side
            // grid as it was.
            if (e.RoutedEvent == null) return;

            //K:뷰 가져오기
            DataRowView dr = e.NewItem as DataRowView;
            //K:null이 들어 있지 않을 때
            if (dr != null)
            {
                //K:뷰를 가지고 데이터 로우 만듦
                DataRow Row = dr.Row;
                m_dtRowMain = Row;

                // Loads the side grid for the newly selected main row.
                RefreshData_Ani();
            }
        }

        /// <summary>
        /// Loads the side grid for m_dtRowMain and shows its code, name and standard in the labels;
        /// in every case a placeholder row is then appended, and the last row is focused on its
        /// first tab-stop column.
        /// </summary>
        private void RefreshData_Ani()
        {
            if (m_dtRowMain == null)
            {
                // With no main row the side table is emptied and the labels go back to their
                // resource text.
                m_dtTable_Ani.Clear();

                lab_pcode.Content = Properties.Resources.Str05409;
                lab_pname.Content = Properties.Resources.Str05410;
                lab_norm.Content = Properties.Resources.Str05408;
            }
            else
            {
                string sql = GetSqlSelect_Ani();

                sql += " WHERE 1 = 1";
                // Only in_type 3 entries for the main row's product, office and storehouse are
                // shown, in insertion (midx) order.
                sql += " AND e.in_type = 3";
                sql += " AND e.pcode = " + m_dtRowMain["pcode"].ToString();
                sql += " AND e.ocode = " + m_dtRowMain["ocode"].ToString();
                sql += " AND e.scode = " + m_dtRowMain["scode"].ToString();

                sql += " ORDER BY e.midx";

                if (m_dtTable_Ani != null) m_dtTable_Ani.Dispose();
                m_dtTable_Ani = GVar.Db.GetDataTable(sql);
                // The midx key is what DeleteDetail uses to remove rows from this table after a
                // database delete.
                GVar.Db.CreateTablePrimaryKey(m_dtTable_Ani, new string[] { "midx" });

                dataGrid_Ani.ItemsSource = m_dtTable_Ani;

                lab_pcode.Content = Properties.Resources.Str02105 + " " + m_dtRowMain["pcode1"]?.ToString();
                lab_pname.Content = Properties.Resources.Str00509 + " " + m_dtRowMain["pname"]?.ToString();
                lab_norm.Content = Properties.Resources.Str02106 + " " + m_dtRowMain["norm"]?.ToString();
            }

            // The placeholder row is added after loading, so it is last both in the table and in
            // list order.
            AddNewRow_Ani();

            dataview_Ani.MoveLastRow();

            // The focus goes to the first of animal_no or f_qty, ready for entry in the
            // placeholder row.
            dataGrid_Ani.CurrentColumn = dataGrid_Ani.GetFirstTabColumn(IsTabStopColumn_Ani);
            dataGrid_Ani.SelectItem(dataGrid_Ani.View.FocusedRowHandle);
        }
       
        /// <summary>
        /// Creates the side grid's trailing entry row for the main row's key.
        /// dataview_Ani_CellValueChanged treats a row with midx -1 as not yet saved and inserts it
        /// when animal_no is entered.
        /// </summary>
        private DataRow AddNewRow_Ani()
        {
            DataRow dr = AnimalStockTable.GetNewRow_Each(m_dtTable_Ani);

            dr["dealdate"] = DateTime.Today;
            // in_type 3 matches the filter used in RefreshData_Ani, so the saved row shows up in
            // the next load.
            dr["in_type"] = 3;
            dr["pcode"] = m_dtRowMain["pcode"];
            dr["ocode"] = m_dtRowMain["ocode"];
            dr["scode"] = m_dtRowMain["scode"];
            // The quantity defaults to the main row's gap: for example, cur_qty 10 and ani_qty 7
            // give dif_qty 3, so the new entry defaults to 3.
            dr["f_qty"] = m_dtRowMain["dif_qty"];
            dr["c_qty"] = 0;


            dr["link_key_mast"] = string.Empty;
            dr["link_key_det"] = string.Empty;

            // Rack and rack-case are copied from the main row only with the WMS add-on.
            if (GVar.ConfigDB.AddonWms)
            {
                dr["rcode"] = m_dtRowMain["rcode"];
                dr["rccode"] = m_dtRowMain["rccode"];
            }

            return dr;
        }

        /// <summary>
        /// Returns only the SELECT and FROM part; the caller adds the WHERE and ORDER BY.
        /// </summary>
        private string GetSqlSelect_Ani()
        {
            string QueryStr = string.Empty;

            QueryStr = "SELECT";
            QueryStr += " e.midx, e.dealdate, e.pcode, e.ocode, e.scode";
            QueryStr += " , e.animal_no, e.f_qty, e.c_qty";
            QueryStr += " , e.in_type, e.link_key_mast, e.link_key_det, e.data_updated";
            QueryStr += " FROM animal_stock AS e";
            QueryStr += " INNER JOIN product_m AS p ON e.pcode = p.code";

            return QueryStr;
        }

        //K:탭방지안하는 부분 
        private bool IsTabStopColumn_Ani(string _fieldName)
        {
            // Only animal_no and f_qty are tab stops in the side grid.
            if (_fieldName == "animal_no"
                || _fieldName == "f_qty")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes each side-grid cell change to the database right away: entering animal_no on the
        /// unsaved row inserts it, and a change on a saved row updates that one field after a
        /// permission check. A successful write recomputes the main row's totals.
        /// </summary>
        private void dataview_Ani_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            bool rslt = false;

            object value = e.Value;
            DataRow dr = ((DataRowView)e.Row).Row;
            // A cleared cell is replaced with the column type's non-null default, which is also
            // written back to the row.
            if (value == DBNull.Value)
            {
                value = GVar.Db.GetDbNotNullValue(this.m_dtTable_Ani.Columns[e.Column.FieldName].DataType);

                dr[e.Column.FieldName] = value;
            }

            // Nothing is written when the value did not really change.
            if (e.OldValue == value || e.OldValue.Equals(value)) return;

            int i = dataGrid_Ani.GetListIndexByRowHandle(e.RowHandle);
            // On the unsaved row only animal_no starts the insert; editing f_qty there just sets
            // the value the insert will use.
            if (int.Parse(dr["midx"].ToString()) == -1)
            {
                if (e.Column.FieldName == "animal_no")
                {
                    rslt = AnimalStockTable.DBInsert(GVar.Db, 3, dr);

                    // After an insert the saved row stays in place and a new placeholder row is
                    // appended below it.
                    if (rslt) AddNewRow_Ani();

                }
            }
            else
            {
                // A pending proposed value is ended first so the update reads the edited field.
                if (dr.RowState == DataRowState.Unchanged && dr.HasVersion(DataRowVersion.Proposed))
                {
                    dr.EndEdit();
                }

                string errMsg = string.Empty;
                // Rows the check refuses, with its message, get the message shown and the edit
                // undone.
                if (AnimalStockTable.DBCheckUpdateOrDeleteYn(GVar.Db, 3, out errMsg, dr["midx"].ToString()) == false)
                {
                    MessageBox.Show(errMsg, "확인");
                    dr.RejectChanges();
                    return;
                }

                rslt = UpdateDetail_Ani(dr, e.Column.FieldName);

                // A failed update rolls the row back to its last accepted values.
                if (rslt == false) dr.RejectChanges();
            }

            if (rslt) RefreshSheetEachAniStock();

            
        }

        /// <summary>
        /// Re-aggregates the traced totals for m_dtRowMain alone, stores ani_qty and dif_qty on it,
        /// and copies the new dif_qty into the placeholder's f_qty so the next entry defaults to
        /// the remaining gap.
        /// </summary>
        private void RefreshSheetEachAniStock()
        {
            bool bBlank = false;

            if (m_dtRowMain == null) return;

            string sql = string.Empty;
            DataTable dt = null;

            sql = GetAniStockTotal(true);

            dt = GVar.Db.GetDataTable(sql);
            // Set to true when the aggregate returned a row.
            if (dt != null && dt.Rows.Count > 0) bBlank = true;

            if (bBlank == true)
            {
                // For example, cur_qty 10 and remain_qty 9 give ani_qty 9 and dif_qty 1.
                m_dtRowMain["ani_qty"] = double.Parse(dt.Rows[0]["remain_qty"].ToString());
                m_dtRowMain["dif_qty"] = double.Parse(m_dtRowMain["cur_qty"].ToString()) - double.Parse(dt.Rows[0]["remain_qty"].ToString());
                m_dtRowMain.AcceptChanges();
            }
            else
            {
                // With no traced records left, ani_qty is 0 and dif_qty equals cur_qty.
                m_dtRowMain["ani_qty"] = 0;
                m_dtRowMain["dif_qty"] = double.Parse(m_dtRowMain["cur_qty"].ToString()) - double.Parse(m_dtRowMain["ani_qty"].ToString());

                m_dtRowMain.AcceptChanges();
            }

            int index = (dataGrid_Ani.GetRowHandleByListIndex(this.m_dtTable_Ani.Rows.Count - 1));
            m_dtTable_Ani.Rows[index]["f_qty"] = m_dtRowMain["dif_qty"];

            // Accepting changes keeps the edited f_qty from marking the placeholder as modified.
            m_dtTable_Ani.AcceptChanges();
        }

        /// <summary>
        /// Writes one changed field of a saved in_type 3 row; returns false when that write fails.
        /// </summary>
        private bool UpdateDetail_Ani(DataRow _dtRow, string _sField)
        {
            if (AnimalStockTable.DBUpdateField(GVar.Db, 3, _dtRow, _sField) == false) return false;

            return true;
        }

        /// <summary>
        /// Deletes the selected side-grid entries, then refreshes the main row's totals when at
        /// least one row was removed.
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            //방지턱
            if (m_dtTable_Ani != null)
            {
                // Commits an open edit first, so its write and recompute happen before the rows
                // are picked for deletion.
                if (m_dtTable_Ani.Rows.Count > 0) dataview_Ani.CommitEditing();
            }

            this.Cursor = Cursors.Wait;

            if (DeleteDetail(false) > 0)
            {
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1000);

                RefreshSheetEachAniStock();
            }

            dataGrid_Ani.View.Focus();

            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Deletes the selected (or, with _isAllDelete, all) saved side-grid rows after a
        /// confirmation and returns how many were deleted from the database. The placeholder row is
        /// never in the delete list, and rows the permission check refuses are dropped from the
        /// selection.
        /// </summary>
        private int DeleteDetail(bool _isAllDelete)
        {
            bool rslt = false;

            string errMsg = String.Empty;
            string rowIndex = String.Empty;

            // A table with one row holds only the placeholder, so there is nothing to delete.
            if (m_dtTable_Ani == null || m_dtTable_Ani.Rows.Count <= 1) return 0;

            // Records whether this method made the selection itself, so it can clear it again when
            // cancelling.
            bool isUnselect = false;

            if (!_isAllDelete)
            {
                if (dataGrid_Ani.SelectedItems.Count == 0)
                {
                    dataGrid_Ani.SelectItem(dataview_Ani.FocusedRowHandle);
                    isUnselect = true;
                }
            }
            else
            {
                dataGrid_Ani.SelectAll();
                isUnselect = true;
            }

            // When the only selected row is the placeholder, the user is told it can't be deleted
            // and 0 is returned.
            if (dataGrid_Ani.SelectedItems.Count == 1 && dataGrid_Ani.GetSelectedRowHandles()[0] == dataGrid_Ani.GetRowHandleByListIndex(this.m_dtTable_Ani.Rows.Count - 1))
            {
                MsgBox.ShowInformation(Properties.Resources.MSG_DEL_LAST_ROW);

                if (isUnselect) dataGrid_Ani.UnselectAll();
                return 0;
            }
                     
            
            // The placeholder is removed from any wider selection, so it is never sent to the
            // database delete.
            dataGrid_Ani.UnselectItem(dataGrid_Ani.GetRowHandleByListIndex(this.m_dtTable_Ani.Rows.Count - 1));


            foreach (int i in dataGrid_Ani.GetSelectedRowHandles())
            {
                DataRowView dr = (DataRowView)dataGrid_Ani.GetRow(i);
                // Rows the update/delete check refuses are collected as a comma-separated list of
                // row handles to unselect after the loop.
                if (AnimalStockTable.DBCheckUpdateOrDeleteYn(GVar.Db, 3, out errMsg, dr.Row["midx"].ToString()) == false)
                {
                    rslt = true;

                    if (rowIndex == "")
                    {
                        rowIndex = i.ToString();
                    }
                    else
                    {
                        rowIndex = rowIndex + "," + i.ToString();
                    }
                   
                }
            }

            if (rslt)
            {
                // One notice covers every refused row; if none are left selected, 0 is returned.
                MessageBox.Show("출고내역이 있는자료는 삭제에서 제외됩니다.", "확인");

                if (rowIndex != "")
                {
                    string[] arr = rowIndex.Split(',');
                    for (int i = 0; i < arr.Length; i++)
                    {
                        dataGrid_Ani.UnselectItem(int.Parse(arr[i]));
                    }
                }
                
                if (dataGrid_Ani.SelectedItems.Count == 0)
                {
                    return 0;
                }
            }
            
            string sMt;
            string sMg;

            if (!_isAllDelete)
            {
                sMt = Properties.Resources.Str02600;
                // The single-delete prompt includes the number of selected rows; the delete-all
                // case uses a fixed prompt.
                sMg = $"{string.Format(Properties.Resources.Str04025, Properties.Resources.MSG_DEL_YN, dataGrid_Ani.SelectedItems.Count)}";
            }
            else
            {
                sMt = Properties.Resources.Str00003;
                sMg = $"{Properties.Resources.MSG_DEL_ALL_YN}";
            }

            if (MsgBox.ShowYesNo(sMg, sMt) == MessageBoxResult.No)
            {
                if (isUnselect) dataGrid_Ani.UnselectAll();
                return 0;
            }

            // midx values are copied out first, because removing table rows below changes the
            // grid's selection.
            string[] midxArray = new string[dataGrid_Ani.SelectedItems.Count];

            int k = 0;
            foreach (DataRowView vw in dataGrid_Ani.SelectedItems)
            {
                midxArray[k++] = vw["midx"].ToString();
            }

            MjWpfForms.ProgressDialog dlg = null;
            // A progress dialog is shown only for more than one row.
            if (midxArray.Length > 1)
            {
                dlg = new MjWpfForms.ProgressDialog();
                dlg.Show(Owner, Properties.Resources.Str04026, midxArray.Length);
            }

            int count = 0;
            for (int i = 0; i < midxArray.Length; i++)
            {
                // Stops at the first failed delete and returns the count so far: for example, with
                // 3 rows and a failure on the second, it returns 1.
                if (AnimalStockTable.DBDeleteMidxKey(GVar.Db, 3, midxArray[i]) == false)
                {
                    if (dlg != null) dlg.Close();
                    return count;
                }

                count++;

                // The local row is removed by its midx primary key only after the database delete
                // succeeded.
                GVar.Db.DataRowDelete(m_dtTable_Ani, midxArray[i]);

                if (dlg != null) dlg.Increase();

            }

            if (dlg != null) dlg.Close();

            return count;
        }
        

        /// <summary>
        /// Selects the editor's whole text once the editor has finished opening, so typing replaces
        /// the old value.
        /// </summary>
        private void dataview_Ani_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() => {
                e.Editor.SelectAll();

            }));

        }

        /// <summary>
        /// Fixes the comparison for the last list row (the placeholder), flipping the sign with the
        /// sort order; every other pair goes back to the default comparison when Handled is reset
        /// to false.
        /// </summary>
        private void dataGrid_Ani_CustomColumnSort(object sender, DevExpress.Xpf.Grid.CustomColumnSortEventArgs e)
        {
            int lastIndex = m_dtTable_Ani.Rows.Count - 1;
            e.Handled = true;

            if (e.ListSourceRowIndex1 == lastIndex)
            {
                e.Result = (e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending) ? 1 : -1;
                return;
            }
            if (e.ListSourceRowIndex2 == lastIndex)
            {
                e.Result = (e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending) ? -1 : 1;
                return;
            }

            e.Handled = false;
        }

        //그리드 입고버튼 눌렀을 때
        private void ButtonEditSettings_ExpriationButtonClick(object sender, RoutedEventArgs e)
        {
            // The dialog opens later through the dispatcher, after the current grid click has been
            // processed.
            this.Dispatcher.BeginInvoke(new Action(ExpriationButtonClick));
        }

        /// <summary>
        /// Opens the in/out dialog modally for the focused main-grid row; the main grid is not
        /// re-queried when it closes.
        /// </summary>
        private void ExpriationButtonClick()
        {
            int focusedRow = dataview1.FocusedRowHandle;

            AnimalInOutWindow win = new AnimalInOutWindow((this.dataGrid1.GetRow(focusedRow) as DataRowView).Row);
            win.Owner = this.Owner;
            win.ShowDialog();
        }

        private void chkNoAnimalYn_Click(object sender, RoutedEventArgs e)
        {
            // Only saves the checkbox state; the totals follow the new setting at the next query
            // or recompute.
            m_cfgForm.SetValue("축산물이력재고조정_수동출고내역포함", chkNoAnimalYn.IsChecked.ToString());
        }

        private void dataview_Ani_GotFocus(object sender, RoutedEventArgs e)
        {
            if (m_dtTable_Ani != null)
            {
                // When only the placeholder exists, entering the grid opens its editor straight
                // away.
                if (m_dtTable_Ani.Rows.Count == 1 && this.dataview_Ani.ActiveEditor == null)
                {
                    this.dataview_Ani.ShowEditor();
                }
            }

        }

        /// <summary>
        /// Commits an open side-grid edit before close, print, export or query; exceptions are
        /// swallowed so the calling action still goes ahead.
        /// </summary>
        private void CommitAniGrid()
        {
            try
            {
                if (m_dtTable_Ani != null)
                {
                    if (m_dtTable_Ani.Rows.Count > 0) dataview_Ani.CommitEditing();
                }
            }
            catch (Exception)
            {
            }
        }
    }
}

/*
 * Shows livestock stock per product, office and storehouse, read from the animal_stock rows of
 * products whose animal_type is not zero. On load it fills the office, storehouse, category and
 * product-group combos and chooses a product finder; the storehouse list depends on the office
 * already selected, so the office combo must be filled first. RefreshSheet_Main turns the current
 * filter values into one SQL string, loads the result into m_dtTable, binds it to dataGrid1 and
 * adds cur_qty subtotal rows keyed by grouptype. Every filter change clears the grid and raises
 * btnQuery's Click, so each change runs a new query.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using MjWpfControls;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Core;
using MjLib.DB;
using DevExpress.Xpf.Editors;
using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main
{
    /// <summary>
    /// AnimalStockReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)] 
    public partial class AnimalStockReportUC : MdiChildCommon
    {
        /// <summary>
        /// Holds the latest query result. RefreshSheet_Main disposes it and replaces it on each
        /// query, and dataGrid1 is bound to it.
        /// </summary>
        DataTable m_dtTable;
        /// <summary>
        /// Per-user settings for this form. They keep the last product-group selections and two
        /// search switches that RefreshSheet_Main reads.
        /// </summary>
        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;
        public AnimalStockReportUC()
        {
            InitializeComponent();
            // 폼 시작 시 해당 폼의 설정을 로드해둔다.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // The grid settings are keyed by the form settings' ID, so the form settings must be
            // loaded before this line.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When the shared load step fails, the form closes before any combo is filled.
            if (LoadedCommon(m_cfgForm) == false)
            {
                Close();
                return;
            }

            //콤보
            FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            // A non-admin user, with more than one office and no all-office stock permission,
            // stays on the office selected by the fill above (the login user's own office),
            // because the combo is disabled.
            if (GVar.LoginUser.IsAdmin == false && J3Main.DbObject.OfficesTable.GetCountAll(GVar.Db, false) > 1 && GVar.Auth.AllOfficeStockView == false)
            {
                if (bool.Parse(GVar.ConfigPC.GetValue("재고조회 권한설명", bool.TrueString)))
                {
                    // Answering Yes stores False under this PC setting, so the explanation is not
                    // shown again on this PC.
                    if (MjLib.MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04904, GVar.LoginUser.UserName), Properties.Resources.Str04901, false) == MessageBoxResult.Yes) GVar.ConfigPC.SetValue("재고조회 권한설명", bool.FalseString);
                }
                cmbOffice.IsEnabled = false; // 창고직원은 대리점 변경 불가
            }
            FillComboBoxUtil.Fill(cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true, -1), FillComboBoxUtil.TopItemType.ALL, null);
            //창고콤보
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(int.Parse(cmbOffice.SelectedValue.ToString()), ""), FillComboBoxUtil.TopItemType.ALL, null);
            
            //축산물상품카테고리
            FillComboBoxUtil.Fill(cmbProductCategory2, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("축산물이력재고현황_상품그룹1", "-1"));
            // Both product-group combos restore the selection saved by their SelectionChanged
            // handlers. "-1" is used when nothing has been saved yet.
            FillComboBoxUtil.Fill(cmbProductCategory3, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("축산물이력재고현황_상품그룹2", "-1"));


            //상품
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                // The first PC switch takes precedence; otherwise the second switch picks between
                // ProductFindWindow and ProductInformalFindWindow. Every variant allows
                // multi-select and hides box, set and multi-quantity data. fbProduct_GotFocus
                // re-applies the same choice later.
                ProductDalvazoFindWindow.Params parms = new ProductDalvazoFindWindow.Params("");
                parms.IsAllowMultiSelect = true;
                parms.IsShowBoxData = false;
                parms.IsShowSetData = false;
                parms.IsMultiQtyView = false;
                fbProduct.Parms = parms;
            }
            else if(bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
            {
                ProductFindWindow.Params parms = new ProductFindWindow.Params("");
                parms.IsAllowMultiSelect = true;
                parms.IsShowBoxData = false;
                parms.IsShowSetData = false;
                parms.IsMultiQtyView = false;
                fbProduct.Parms = parms;
            }
            else
            {
                ProductInformalFindWindow.Params parms = new ProductInformalFindWindow.Params("");
                parms.IsAllowMultiSelect = true;
                parms.IsShowBoxData = false;
                parms.IsShowSetData = false;
                parms.IsMultiQtyView = false;
                fbProduct.Parms = parms;
            }

            //스프레드
            InitSpread();
        }

        private void InitSpread()
        {
            
            InitSpread_Main();
           
        }

        //그리드
        void InitSpread_Main()
        {
            // Box and bowl quantity columns are visible only when the matching feature flags are
            // on. piece_qty follows the box flag, because the pieces are what remains after whole
            // boxes.
            dataGrid1.SetColumnHidden("packqty", !GVar.IsBoxUse);
            dataGrid1.SetColumnHidden("bowlpackqty", !GVar.IsBowlUse);
            dataGrid1.SetColumnHidden("box_qty", !GVar.IsBoxUse);
            dataGrid1.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
            dataGrid1.SetColumnHidden("piece_qty", !GVar.IsBoxUse);

            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW|MjDataGrid.MjDataGridStyle.VIEW|MjDataGrid.MjDataGridStyle.VIEW);
            // Quantity columns use the configured number of decimals, while the box, bowl and
            // piece counts are set to 0 decimals.
            dataGrid1.SetColumnTypeNumber("f_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            dataGrid1.SetColumnTypeNumber("cur_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            dataGrid1.SetColumnTypeNumber("packqty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            dataGrid1.SetColumnTypeNumber("bowlpackqty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            dataGrid1.SetColumnTypeNumber("box_qty", 0, false, false, true);
            dataGrid1.SetColumnTypeNumber("bowl_qty", 0, false, false, true);
            dataGrid1.SetColumnTypeNumber("piece_qty", 0, false, false, true);
        }


        /// <summary>
        /// The menu permission is checked after rendering; without view/use rights the form closes
        /// before the product box gets focus.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // 메뉴 인증 체크
            if (GVar.Auth.CheckAuth(this.GetType().Name, DbObject.AuthorityType.VIEW_OR_USE) == false)
            {
                Close();
                return;
            }
            fbProduct.Focus();
        }

        

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Saves the form settings and then the grid layout, so the next open restores both.
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        void Window_MdiTabActivated(object sender, DevExpress.Xpf.Docking.Base.DockItemActivatedEventArgs ea)
        {
            BugFixGridFocus(dataGrid1, cmbOffice);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Shortcuts fire only without modifier keys and mark the key handled. F6 is caught
                // but does nothing.
                case Key.F5: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnQuery); e.Handled = true; } break;
                case Key.F7: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnPrint); e.Handled = true; } break;
                case Key.F8: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnExcel); e.Handled = true; } break;
                case Key.Escape: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnClose); e.Handled = true; } break;
                case Key.F6:
                    break;
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs the print permission; without it only an information message appears.
            if (GVar.Auth.GetValue("(GV)PrintYn", DbObject.AuthorityType.VIEW_OR_USE) == false)
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }
            MjDataGridPrintContent content = new MjDataGridPrintContent();
            content.Header.Title = Title;
            content.IsLandscape = true;
            dataGrid1.PrintDialog(content, false, null, true);
           
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1, false);
            
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {

            RefreshSheet_Main();
        }

        void RefreshSheet_Main()
        {
            // Builds the whole query by string concatenation. SelectedIndex 0 of each combo is the
            // ALL item, so "> 0" below always means that one specific value is chosen.
            string wq_query = string.Empty;
            // cur_qty becomes 0 when the stock quantity is NULL. The two stock values multiply the
            // raw quantity by the buy and sale prices.
            wq_query += "SELECT p.prod_cate_code, pc.name AS category_name, p.code AS pcode, p.code1 AS pcode1, p.code2 As pcode2, p.pce_bcode1, p.name AS pname, p.norm, p.unit, d.ocode, o.comp_name AS officename, sh.name AS storehouse";
            wq_query += ", sh.code AS scode, p.packqty, p.bowlpackqty, IFNULL(i.c_qty, 0) as cur_qty, d.buyprice, p.code2, p.pce_bcode1 AS barcode, d.saleprice, d.baseprice, p.stock_mng_yn, i.c_qty * d.buyprice as buy_stockprice, i.c_qty * d.saleprice as sale_stockprice";
            if (GVar.IsBowlUse)
            {
                // Splits the quantity into boxes, bowls and pieces. Example: c_qty 27, packqty 10,
                // bowlpackqty 3 gives box 2, remainder 7, bowl 2 and piece 1; without bowls the
                // same stock gives box 2 and piece 7.
                wq_query += ", i.c_qty DIV p.packqty as box_qty, MOD(i.c_qty, p.packqty) DIV p.bowlpackqty as bowl_qty,  MOD(MOD(i.c_qty, p.packqty), p.bowlpackqty) as piece_qty";
                // A real load place exists only when one office is chosen, because the
                // product_loadplace join is added only in that case. Otherwise an empty column
                // keeps the result shape the same.
                if (cmbOffice.SelectedIndex > 0)
                {
                    wq_query += ", pl.loadplace as loadplace";
                }
                else wq_query += ", '' as loadplace";
            }
            else
            {
                wq_query += ", i.c_qty DIV p.packqty as box_qty, MOD(i.c_qty, p.packqty) as piece_qty";
                if (cmbOffice.SelectedIndex > 0)
                {
                    wq_query += ", pl.loadplace as loadplace";
                }
                else wq_query += ", '' as loadplace";
            }
            wq_query += ", pm.name AS prod_maker ";
            wq_query += " ,p.remarks";
            wq_query += ",i.animal_no, i.in_type";
            // One key per product, office, storehouse and animal number. It is the grouping key
            // for the subtotal rows added after loading.
            wq_query += ", CONCAT(p.code, o.code, sh.code, i.animal_no) AS grouptype";
            wq_query += ", IFNULL(i.f_qty, 0) as f_qty";
            wq_query += " FROM product_m AS p INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
            wq_query += " INNER JOIN product_d AS d ON (p.code = d.pcode";
            // With one office chosen, product_d rows are limited to that office right in the join.
            if (cmbOffice.SelectedIndex > 0)
            {
                wq_query += " AND d.ocode = " + cmbOffice.SelectedValue.ToString();
            }
            wq_query += ")";
            wq_query += " INNER JOIN product_maker AS pm ON ( p.maker_code = pm.code ) ";

            
            // The restriction to office-assigned categories needs both the DB switch and the form
            // switch (default True). When ALL offices is selected, the login user's office is
            // used, and the join is added only when GetOfficeXProudctCateogry returns true.
            if (bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", "False")) &&  bool.Parse(m_cfgForm.GetValue("최종재고현황_사업장별지정상품소분류만검색", "True")))
            {
                int ocode = 0;
                if (cmbOffice.SelectedIndex > 0)
                    ocode = GMod.ConvertToInt( cmbOffice.SelectedValue.ToString());
                else
                    ocode = GVar.LoginUser.OfficeCode;
                if (ProductCategoryTable.GetOfficeXProudctCateogry(ocode))
                    wq_query += " INNER JOIN office_x_product_category AS op ON ( pc.code = op.prod_cate_code AND op.ocode = " + ocode.ToString() + ")";
            }
            // With one office, office_x_storehouse is limited to that office, and to the
            // storehouse if one is chosen. With ALL offices, storehouses are linked through
            // d.ocode = os.ocode, so each product_d row meets only its own office's storehouses.
            if (cmbOffice.SelectedIndex > 0)
            {
                wq_query += " CROSS JOIN office_x_storehouse os ON (os.ocode = " + cmbOffice.SelectedValue?.ToString();
                if (cmbStoreHouses.SelectedIndex > 0)
                {
                    wq_query += " AND os.scode = " + cmbStoreHouses.SelectedValue?.ToString() + ") ";
                }
                else
                {
                    wq_query += ")";
                }
                wq_query += " INNER JOIN storehouses sh ON (os.scode = sh.code)  ";
            }
            else
            {
                if (cmbStoreHouses.SelectedIndex > 0)
                {
                    wq_query += " CROSS JOIN office_x_storehouse os INNER JOIN  storehouses sh ON (os.scode = sh.code AND d.ocode = os.ocode AND sh.code = " + cmbStoreHouses.SelectedValue?.ToString() + ") ";
                }
                else
                {
                    wq_query += " CROSS JOIN office_x_storehouse os  INNER JOIN storehouses sh ON (os.scode = sh.code AND d.ocode = os.ocode)  ";
                }
            }
            // The office must match both the storehouse link and the product_d row, which keeps
            // the office, storehouse and price rows consistent.
            wq_query += " INNER JOIN offices AS o ON ( os.ocode = o.code AND o.code = d.ocode) ";
            // A stock row must match the product, the office and the storehouse. Rack and
            // rack-case filters apply only with the WMS add-on.
            wq_query += " INNER JOIN animal_stock AS i ON  ( p.code = i.pcode ";
            if (cmbStoreHouses.SelectedIndex > 0)
            {
                wq_query += "  AND i.scode = sh.code ";
            }
            if (cmbOffice.SelectedIndex > 0)
            {
                wq_query += " AND i.ocode = " + cmbOffice.SelectedValue.ToString();
            }
            else
            {
                wq_query += " AND i.ocode = o.code";
            }
            if (cmbStoreHouses.SelectedIndex > 0)
            {
                wq_query += " AND i.scode = " + cmbStoreHouses.SelectedValue.ToString();
            }
            else
            {
                wq_query += " AND os.scode = i.scode ";
            }
            if (GVar.ConfigDB.AddonWms)
            {
                if (cmbRack.SelectedIndex > 0)
                    wq_query += " AND i.rcode = " + cmbRack.SelectedValue.ToString();
                if (cmbRackCase.SelectedIndex > 0)
                    wq_query += " AND i.rccode = " + cmbRackCase.SelectedValue.ToString();
            }
            wq_query += ") ";

            // A LEFT JOIN, so products without a load place still appear, with NULL in loadplace.
            if (cmbOffice.SelectedIndex > 0)
            {
                wq_query += " LEFT JOIN product_loadplace AS pl ON ( d.pcode = pl.pcode ";
                if (cmbOffice.SelectedIndex > 0)
                {
                    wq_query += " AND os.scode = pl.scode  AND d.ocode = pl.ocode";
                    wq_query += " AND pl.ocode = " + cmbOffice.SelectedValue.ToString();
                }
                if (cmbStoreHouses.SelectedIndex > 0)
                {
                    wq_query += " AND sh.code = pl.scode ";
                    wq_query += " AND pl.scode = " + cmbStoreHouses.SelectedValue.ToString();
                }
                wq_query += ")";
            }
            wq_query += " WHERE 1 = 1";
            // Only livestock products that are not hidden and are not set products are listed.
            wq_query += " AND p.animal_type != 0";
            wq_query += " AND p.hidden = 0";
            wq_query += " AND p.set_yn = 0 ";

            // Product filter precedence: a multi-select result wins. Otherwise a positive single
            // code is used. Otherwise the typed name and the category combo apply together.
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    wq_query += " AND d.pcode = " + fbProduct.Code;
                }
                else
                {
                    if (fbProduct.Text != string.Empty)
                    {
                        // Backslashes and quotes are escaped for the literal. No wildcard is
                        // added, so the text must match the whole name unless it contains
                        // wildcards itself.
                        wq_query += " AND p.name LIKE '" + fbProduct.Text.Replace("\\", "\\\\").Replace("'", "''") + "'";
                    }
                    if (cmbProductCategory.SelectedIndex > 0)
                    {
                        // Matches category codes that start with the selected value.
                        wq_query += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                    }
                }
            }
            else
            {
                // ResultMutiCode is appended right after p.code, so it must carry its own operator
                // and list.
                wq_query += string.Format(" AND p.code  {0}", fbProduct.ResultMutiCode);
            }
            if (cmbProductCategory2.SelectedIndex > 0)
            {
                wq_query += " AND p.prod_cate_code2 = " + cmbProductCategory2.SelectedValue?.ToString();
            }
            if (cmbProductCategory3.SelectedIndex > 0)
            {
                wq_query += " AND p.prod_cate_code3 = " + cmbProductCategory3.SelectedValue?.ToString();
            }
            // Details hidden for the office are left out only when both the DB switch and the form
            // switch are on.
            if (bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", "False")) && bool.Parse(m_cfgForm.GetValue("최종재고현황_사업장별지정상품만검색", "True")))
            {
                wq_query += " AND d.hidden = 0";
            }
            wq_query += " AND sh.hidden = 0";
            wq_query += " ORDER BY pc.name, p.prod_cate_code, p.name, p.norm, p.code, sh.name, sh.code";
            // With WMS, rows that are still equal are further ordered by rack and then rack case.
            if (GVar.ConfigDB.AddonWms)
            {
                wq_query += ",i.rcode";
                wq_query += ",i.rccode";
            }

            try
            {
                // If the query throws, the error goes to the common handler and the method returns
                // without rebinding or adding subtotals.
                if (m_dtTable != null)
                    m_dtTable.Dispose();
                m_dtTable = GVar.Db.GetDataTable(wq_query);
            }
            catch (Exception exl)
            {
                GMod.ExceptionCommon(exl);
                return;
            }
            // An empty result shows a floating notice but is still bound, so the grid ends up
            // empty.
            if (m_dtTable.Rows.Count == 0)
            {
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO);
            }
            dataGrid1.ItemsSource = m_dtTable;
            if (m_dtTable.Rows.Count > 0)
            {
                var st = new[] { "cur_qty" }; //summaryRows;

                
                var gt = "grouptype"; // groupRows;

                // Passes the table, the grouptype key, cur_qty as the summed column, a label text
                // and pname as the column that shows the label.
                dataGrid1.AddSubTotalRowSingleIndicate(m_dtTable, gt, st, "[상품축산물이력]", "pname");

            }
            dataGrid1.Focus();
        }

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores changes that remove nothing, such as the first selection during filling.
            // Every filter handler below follows the same pattern.
            if (e.RemovedItems.Count == 0)
                return;

            dataGrid1.ItemsSource = null;
            // Reloads the storehouses for the new office, which resets the storehouse filter to
            // ALL.
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(int.Parse(cmbOffice.SelectedValue.ToString()), ""), FillComboBoxUtil.TopItemType.ALL, null);
            #region 대리점 콤보 선택시 대리점 컬럼 보임&숨김 처리
            // The office name column is shown next to the storehouse only for ALL offices; with
            // one office every row has the same office.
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
            #endregion
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;
            dataGrid1.ItemsSource = null;
            // The rack combo is refilled for the new storehouse only when the WMS add-on is on.
            if (GVar.ConfigDB.AddonWms)
            {
                if (cmbStoreHouses.SelectedValue != null)
                {
                    int scode = int.Parse(cmbStoreHouses.SelectedValue.ToString());
                    FillComboBoxUtil.Fill(cmbRack, WmsRackTable.GetFillComboBoxData(scode, ""), FillComboBoxUtil.TopItemType.ALL, null);
                }
            }
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbRack_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;
            if (cmbRack.SelectedValue != null)
            {
                int rack = int.Parse(cmbRack.SelectedValue.ToString());
                // Rack cases depend on the selected rack, so they are refilled before the new
                // query.
                FillComboBoxUtil.Fill(cmbRackCase, WmsRackCaseTable.GetFillComboBoxData(rack), FillComboBoxUtil.TopItemType.ALL, null);
            }
            dataGrid1.ItemsSource = null;
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbRackCase_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            ProductCategoryPopUpWindow popup = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            popup.Owner = this.Owner;
            bool? popup_result = popup.ShowDialog();
            if (popup_result == true)
            {
                // Selects the sub-category code returned by the category popup, then runs the
                // query.
                cmbProductCategory.SelectedValue = popup.Code2_Sub_Result;
                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }

        private void cmbProductCategory2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;
            // Saves the chosen group so the next open restores it. A null selection writes back
            // the value already saved.
            if (cmbProductCategory2.SelectedValue != null)
            {
                m_cfgForm.SetValue("축산물이력재고현황_상품그룹1", cmbProductCategory2.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("축산물이력재고현황_상품그룹1", m_cfgForm.GetValue("축산물이력재고현황_상품그룹1", "-1"));
            }
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbProductCategory3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;
            if (cmbProductCategory3.SelectedValue != null)
            {
                m_cfgForm.SetValue("축산물이력재고현황_상품그룹2", cmbProductCategory3.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("축산물이력재고현황_상품그룹2", m_cfgForm.GetValue("축산물이력재고현황_상품그룹2", "-1"));
            }
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void fbProduct_AfterFind(object sender, bool succ)
        {
            // A successful product search runs the query; a failed one only clears the grid.
            if (succ)
            {
                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                return;
            }
            dataGrid1.ItemsSource = null;
        }

        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            // Re-checks the PC switches each time the box gets focus. It compares the type name of
            // the current parameters and replaces them only when they belong to a different
            // finder.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params")
                {
                    ProductDalvazoFindWindow.Params parms = new ProductDalvazoFindWindow.Params("");
                    parms.IsAllowMultiSelect = true;
                    parms.IsShowBoxData = false;
                    parms.IsShowSetData = false;
                    parms.IsMultiQtyView = false;
                    fbProduct.Parms = parms;
                }
            }
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params")
                {
                    ProductFindWindow.Params parms = new ProductFindWindow.Params("");
                    parms.IsAllowMultiSelect = true;
                    parms.IsShowBoxData = false;
                    parms.IsShowSetData = false;
                    parms.IsMultiQtyView = false;
                    fbProduct.Parms = parms;
                }
            }
            else
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
                {
                    ProductInformalFindWindow.Params parms = new ProductInformalFindWindow.Params("");
                    parms.IsAllowMultiSelect = true;
                    parms.IsShowBoxData = false;
                    parms.IsShowSetData = false;
                    parms.IsMultiQtyView = false;
                    fbProduct.Parms = parms;
                }
            }
        }

        private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            // Fills the unbound type column from in_type. Values other than 1 to 4, and NULL, give
            // an empty string.
            if (e.IsGetData && e.Column == this.col1_typename)
            {
                string value = string.Empty;
                if (e.GetListSourceFieldValue("in_type") != DBNull.Value)
                {
                    int in_val = Convert.ToInt32(e.GetListSourceFieldValue("in_type"));
                    if (in_val == 1) value = "매입";
                    else if (in_val == 2) value = "창고이동";
                    else if (in_val == 3) value = "재고조정";
                    else if (in_val == 4) value = "매출반품";
                }
                e.Value = value;
            }
        }




    }
}

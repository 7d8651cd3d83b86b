/*
 * Shows stock with expiry dates as a filterable grid report. On load, Window_Loaded fills the
 * office, storehouse, category, group and (with WMS) rack combo boxes, restores saved options from
 * m_cfgForm and calls InitSpread to set up dataGrid1. RefreshSheet_Main builds one SQL SELECT per
 * pass and joins the passes with UNION ALL. The pass count depends on isChecked[0] (set
 * components) and chkManual (manually recorded expiry movements, built by GetManualAggSql). The
 * result is loaded into m_dtTable, bound to the grid and given per-grouptype subtotal rows. Every
 * filter handler clears or re-runs the report by raising btnQuery's Click, and checkbox and group
 * choices are written back to m_cfgForm.
 */
#pragma warning disable CS1591

namespace J3Main
{
    using System;
    using System.Data;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.ComponentModel;

    using MjWpfForms;
    using MjWpfControls;
    using static MjWpfControls.MjDataGrid;
    using DevExpress.Xpf.Grid;
    using DevExpress.Xpf.Docking.Base;
    using MjLib;
    using J3Main.DbObject;
    using MjLib.DB;
    using J3Main.Modules;
    using J3Main.UserControls;
    using J3Main.Properties;

    /// <summary>
    /// ExpriationStockReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisibleAttribute(false)]
    public partial class ExpriationStockReportUC : MdiChildCommon
    {
        /// <summary>
        /// Latest query result. It is disposed and replaced on every refresh and is the grid's
        /// ItemsSource, so it must stay alive while it is bound.
        /// </summary>
        DataTable m_dtTable = null;
        /// <summary>
        /// Per-user form settings keyed by this type's name. It holds checkbox states, the saved
        /// group selections and option-window flags, and LoadedCommon, ClosingCommon and
        /// ExpriationStockOptionWindow also use it.
        /// </summary>
        IConfigManager m_cfgForm = null;
        /// <summary>
        /// Grid layout settings, looked up through the form settings' ID and handed to SetMjStyle.
        /// </summary>
        IConfigManager m_cfgGrid = null;
        /// <summary>
        /// Option flags from the settings window, where element 0 switches on the set-component
        /// pass. btnSettings_Click replaces the whole array, so every read of [0] relies on the
        /// returned array having at least one element.
        /// </summary>
        bool[] isChecked = new bool[1] { false };

        /// <summary>
        /// The grid settings are keyed by m_cfgForm.GetID(), so the form settings must be loaded
        /// first.
        /// </summary>
        public ExpriationStockReportUC()
        {        
            InitializeComponent();
            m_cfgForm = (IConfigManager)GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = (IConfigManager)GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        /// <summary>
        /// Fill order matters: cmbOffice before cmbStoreHouses, whose list is built from the parsed
        /// office value, and cmbRack before cmbRackCase, whose list casts the rack's SelectedValue
        /// to int.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step fails, the screen closes before any combo box or grid setup
            // runs.
            if (LoadedCommon(m_cfgForm) == false)
            { Close(); return; }

            // The office list preselects the login user's own office.
            FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            // Users who are not admins, where more than one office exists and who lack the
            // all-office stock permission, are locked to their own office. The explanation prompt
            // keeps showing while the PC setting is true, and answering Yes turns it off for later
            // openings.
            if (!GVar.LoginUser.IsAdmin && OfficesTable.GetCountAll(GVar.Db) > 1 && !GVar.Auth.AllOfficeStockView)
            {
                if (bool.Parse(GVar.ConfigPC.GetValue("재고조회 권한설명", true.ToString())))
                {
                    if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04904, GVar.LoginUser.UserName), Properties.Resources.Str04901, false) == MessageBoxResult.Yes)
                    {
                        GVar.ConfigPC.SetValue("재고조회 권한설명", false.ToString());
                    }
                }
                cmbOffice.IsEnabled = false;
            }

            FillComboBoxUtil.Fill(cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true, -1), FillComboBoxUtil.TopItemType.ALL);
            // Storehouses are listed for the office currently selected, so this needs cmbOffice
            // already filled with a value that parses as an integer.
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(Int32.Parse(cmbOffice.SelectedValue.ToString()), ""), FillComboBoxUtil.TopItemType.ALL);
            // Both product group combos reselect the value saved by their SelectionChanged
            // handlers, with "-1" as the default when nothing was saved.
            FillComboBoxUtil.Fill(cmbProductCategory2, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("소비기한재고현황_상품그룹1", "-1"));
            FillComboBoxUtil.Fill(cmbProductCategory3, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("소비기한재고현황_상품그룹2", "-1"));

            // Rack and rack-case pickers appear only with the WMS addon. The rack list here comes
            // from the login user's storehouse code, not from cmbStoreHouses.
            if (GVar.ConfigDB.AddonWms)
            {
                dck_Rack.Visibility = System.Windows.Visibility.Visible;
                FillComboBoxUtil.Fill(cmbRack, WmsRackTable.GetFillComboBoxData(GVar.LoginUser.StoreHouseCode, ""), FillComboBoxUtil.TopItemType.ALL);

                dck_RackCase.Visibility = System.Windows.Visibility.Visible;
                FillComboBoxUtil.Fill(cmbRackCase, WmsRackCaseTable.GetFillComboBoxData((int)cmbRack.SelectedValue, ""), FillComboBoxUtil.TopItemType.ALL);
            }

            // Picks which product finder fbProduct opens. The first PC setting wins, then the
            // second one chooses between the full and short finders. All three use the same flags:
            // multi-select in stock-report mode without box or set data. fbProduct_GotFocus
            // repeats this choice.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                fbProduct.Parms = new ProductDalvazoFindWindow.Params
                {
                    IsAllowMultiSelect = true,
                    IsShowBoxData = false,
                    IsShowSetData = false,
                    IsMultiQtyView = false,
                    IsStockReportYn = true
                };
            }
            else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                fbProduct.Parms = new ProductFindWindow.Params
                {
                    IsAllowMultiSelect = true,
                    IsShowBoxData = false,
                    IsShowSetData = false,
                    IsMultiQtyView = false,
                    IsStockReportYn = true
                };
            }
            else
            {
                fbProduct.Parms = new ProductInformalFindWindow.Params
                {
                    IsAllowMultiSelect = true,
                    IsShowBoxData = false,
                    IsShowSetData = false,
                    IsMultiQtyView = false,
                    IsStockReportYn = true
                };
            }

            // The checkbox is shown only with AddonMarsaYn, but its saved state is restored either
            // way. RefreshSheet_Main applies its filter whenever it is checked.
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                chkIs30day.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                chkIs30day.Visibility = System.Windows.Visibility.Collapsed;
            }
            chkIs30day.IsChecked = bool.Parse(m_cfgForm.GetValue("chkIs30day", "False"));

            chkManual.IsChecked = bool.Parse(m_cfgForm.GetValue("chkManual", "False"));

            // The settings button is hidden unless AddonBoxManage2 is on, so isChecked can then
            // change only through its saved value.
            if (!GVar.ConfigDB.AddonBoxManage2 && isChecked.Length == 1)
            {
                btnSettings.Visibility = Visibility.Collapsed;
            }

            // Must run before InitSpread, because InitSpread_Main decides boxpname visibility from
            // isChecked[0].
            isChecked[0] = bool.Parse(m_cfgForm.GetValue("신박스_구성품재고조회", "False"));

            InitSpread();
        }

        private void InitSpread()
        {
            InitSpread_Main();
        }

        /// <summary>
        /// Grid setup: box and bowl columns are hidden when those units are off, and quantity
        /// columns use the configured decimal places. remainday and the box, bowl and piece counts
        /// are shown as whole numbers.
        /// </summary>
        private void InitSpread_Main()
        {
            dataGrid1.SetColumnHidden("packqty", !GVar.IsBoxUse);//box_qty는 packqty 10인 상품도 있고, packqty 1인 상품도 있기 때문에 box_qty컬럼을 사용함
            dataGrid1.SetColumnHidden("bowlpackqty", !GVar.IsBowlUse);//bowl_qty는 bowlpackqty 10인 상품도 있고, bowlpackqty 1인 상품도 있기 때문에 bowl_qty컬럼을 사용함
            dataGrid1.SetColumnHidden("box_qty", !GVar.IsBoxUse);
            dataGrid1.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
            dataGrid1.SetColumnHidden("piece_qty", !GVar.IsBoxUse);

            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGridStyle.VIEW, CustomSummaryType.SUM, true);

            dataGrid1.SetColumnTypeNumber("f_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("cur_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("packqty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("bowlpackqty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("remainday", 0);



            dataGrid1.SetColumnTypeNumber("box_qty", 0);
            dataGrid1.SetColumnTypeNumber("bowl_qty", 0);
            dataGrid1.SetColumnTypeNumber("piece_qty", 0);


            // Without WMS the query never selects rname or rcname, so those columns are hidden and
            // removed from the column chooser.
            if (GVar.ConfigDB.AddonWms == false)
            {
                dataGrid1.Columns.GetColumnByFieldName("rname").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("rname").ShowInColumnChooser = false;

                dataGrid1.Columns.GetColumnByFieldName("rcname").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("rcname").ShowInColumnChooser = false;
            }


            // boxpname holds data only in the component pass. It can be chosen only when that pass
            // is enabled and is fully hidden otherwise.
            if (GVar.ConfigDB.AddonBoxManage2 && isChecked[0])
            {
                dataGrid1.Columns.GetColumnByFieldName("boxpname").ShowInColumnChooser = true;
            }
            else
            {
                dataGrid1.Columns.GetColumnByFieldName("boxpname").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("boxpname").ShowInColumnChooser = false;
            }
        }

        /// <summary>
        /// Permission is checked after rendering. Users without view/use rights get the screen
        /// closed, and the rest get focus in the product finder.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE))
            {
                this.Close();
                return;
            }

            fbProduct.Focus();
        }

        /// <summary>
        /// Saves the form settings and the grid layout when the tab closes.
        /// </summary>
        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);

            dataGrid1.MjSaveLayout();
        }

        /// <summary>
        /// On tab activation, BugFixGridFocus gets the grid and the office combo.
        /// </summary>
        private void Window_MdiTabActivated(object sender, DockItemActivatedEventArgs ea)
        {
            BugFixGridFocus(dataGrid1, cmbOffice);
        }

        /// <summary>
        /// Shortcuts work only with no modifier keys: F5 queries, F7 prints, F8 exports to Excel
        /// and Esc closes. With a modifier the key is left unhandled.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    return;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrint);
                        e.Handled = true;
                    }
                    return;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnExcel);
                        e.Handled = true;
                    }
                    return;
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    return;
            }
        }

        /// <summary>
        /// Printing needs the print permission. It prints the grid in landscape with the window
        /// title as header.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.GetValue("(GV)PrintYn"))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068, ""); return; //[접속] 인쇄권한이 없습니다.
            }

            var option = new MjDataGridPrintContent();
            option.Header.Title = this.Title;
            option.IsLandscape = true;
            dataGrid1.PrintDialog(option);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet_Main();
        }

        /// <summary>
        /// Builds and runs the report query. mergeCount counts the SELECT passes: 1 for normal
        /// stock, plus 1 for set components, plus 1 for manual movements. With both options on
        /// there are 3 passes: merge 0 normal, 1 components, 2 manual. With manual only, merge 1 is
        /// the manual pass. With components only, merge 1 is the component pass.
        /// </summary>
        private void RefreshSheet_Main()
        {
            string sql = string.Empty;

            int mergeCount = 1;

            if (isChecked[0])
            {
                mergeCount += 1;
            }

            bool IsManual = chkManual.IsChecked == true;
            if (IsManual)
            {
                mergeCount += 1;
            }

            for (int merge = 0; merge < mergeCount; ++merge)
            {
                // True only for the manual pass, which is always the last one.
                var merge_bool = IsManual && merge == mergeCount - 1;

                // Every pass must emit the same columns in the same order for UNION ALL, so each
                // branch below produces the same aliases, using placeholders where a value does
                // not apply.
                sql += "SELECT p.prod_cate_code, pc.name AS category_name, p.code AS pcode, p.code1 AS pcode1, p.code2 As pcode2, p.pce_bcode1, p.name AS pname, p.norm, p.unit, d.ocode, o.comp_name AS officename, sh.name AS storehouse";
                sql += ", sh.code AS scode, p.packqty, p.bowlpackqty, d.buyprice, p.code2, p.pce_bcode1 AS barcode, d.saleprice, d.baseprice, p.stock_mng_yn, i.c_qty * d.buyprice as buy_stockprice, i.c_qty * d.saleprice as sale_stockprice";
                if (GVar.IsBowlUse)
                {
                    // Normal and manual passes split the on-hand quantity. For example, with c_qty
                    // 27, packqty 10 and bowlpackqty 3: box_qty = 27 DIV 10 = 2, the remainder is
                    // 7, bowl_qty = 7 DIV 3 = 2 and piece_qty = 7 MOD 3 = 1.
                    if ((!isChecked[0] || (isChecked[0] && merge == 0)) || merge_bool)
                    {
                        sql += ", i.c_qty DIV p.packqty as box_qty, MOD(i.c_qty, p.packqty) DIV p.bowlpackqty as bowl_qty,  MOD(MOD(i.c_qty, p.packqty), p.bowlpackqty) as piece_qty";
                    }
                    else
                    {
                        // Component pass: i.c_qty is the parent set's stock, so it is taken as the
                        // box count and multiplied by child_qty for the rest. For example, c_qty
                        // 4, child_qty 6 and bowlpackqty 5 give 24, so bowl 4 and piece 4.
                        sql += ", i.c_qty as box_qty, (i.c_qty * ps.child_qty) DIV p.bowlpackqty as bowl_qty,  (i.c_qty * ps.child_qty) MOD p.bowlpackqty as piece_qty";
                    }

                    // pl is joined only when a single office is chosen (see the LEFT JOIN below).
                    // Otherwise an empty loadplace keeps the column count equal.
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
                    if ((!isChecked[0] || (isChecked[0] && merge == 0)) || merge_bool)
                    {
                        // Without bowls, for example, c_qty 27 and packqty 10 give box_qty 2 and
                        // piece_qty 7.
                        sql += ", i.c_qty DIV p.packqty as box_qty, MOD(i.c_qty, p.packqty) as piece_qty";
                    }
                    else
                    {
                        sql += ", i.c_qty as box_qty, i.c_qty * ps.child_qty as piece_qty";
                    }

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
                // Only the component pass names the parent set product as "[code1]name".
                if (isChecked[0] && merge == 1)
                {
                    sql += " , CONCAT('[', p2.code1, ']', p2.name) AS boxpname";
                }
                else
                {
                    sql += " , '' AS boxpname";
                }

                if (GVar.ConfigDB.AddonWms)
                {
                    sql += ",i.rcode AS rcode, IFNULL(wr.name,'') AS rname";
                    sql += ",i.rccode AS rccode, IFNULL(wrc.name,'') AS rcname";
                }

                sql += ",i.expriation_date" +
                       ",i.in_type";

                // grouptype joins product, office, storehouse, optional rack and case, and expiry
                // date with no separator. It is the key for the subtotal rows added after loading.
                if (GVar.ConfigDB.AddonWms) sql += ", CONCAT(p.code, o.code, sh.code, wr.code, wrc.code, i.expriation_date) AS grouptype";
                else sql += ", CONCAT(p.code, o.code, sh.code, i.expriation_date) AS grouptype";

                // remainday is the number of days until expiry and is negative once the date has
                // passed. is30day is 1 when the days left are at most 30% of the product's
                // expriation_day. For example, expriation_day 100 with 25 days left gives 25 ≤ 30,
                // so 1.
                sql += ", DATEDIFF(i.expriation_date, NOW()) AS remainday";
                sql += ", CASE WHEN DATEDIFF(i.expriation_date, NOW()) <= p.expriation_day * 0.3 THEN 1 ELSE 0 END is30day";

                // In the component pass, quantities are scaled by child_qty only when the parent's
                // set_yn is 2. The CASE has no ELSE, so other parents give NULL.
                if (isChecked[0] && merge == 1)
                {
                    sql += ", CASE WHEN p2.set_yn = 2 THEN IFNULL(i.c_qty * ps.child_qty, 0) END AS cur_qty ";
                    sql += ", CASE WHEN p2.set_yn = 2 THEN IFNULL(i.f_qty * ps.child_qty, 0) END AS f_qty ";
                }
                else
                {
                    sql += ", IFNULL(i.c_qty, 0) as cur_qty, IFNULL(i.f_qty, 0) as f_qty";
                }
                sql += ", i.dealdate";

                // In manual mode every pass carries the four count columns: real values from the
                // manual pass and zeros elsewhere, so the UNION stays aligned.
                if (IsManual)
                {
                    if (merge_bool)
                    {
                        sql += ", i.out_cnt, i.out_qty, i.in_cnt, i.in_qty";
                    }
                    else
                    {
                        sql += ", 0 AS out_cnt, 0 AS out_qty, 0 AS in_cnt, 0 AS in_qty";
                    }
                }

                sql += " FROM product_m AS p INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
                sql += " INNER JOIN product_d AS d ON (p.code = d.pcode";
                // With a specific office, product_d rows are limited to that office inside the
                // join.
                if (cmbOffice.SelectedIndex > 0)
                {
                    sql += " AND d.ocode = " + cmbOffice.SelectedValue.ToString();
                }
                sql += ")";
                sql += " INNER JOIN product_maker AS pm ON ( p.maker_code = pm.code ) ";

                // Applies only when both the DB setting and the form setting are on. Categories
                // are then limited to those assigned to the selected office, or to the login
                // user's office when "all" is chosen. The join is added only when
                // GetOfficeXProudctCateogry reports true for that office.
                if (bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", "False")) && bool.Parse(m_cfgForm.GetValue("최종재고현황_사업장별지정상품소분류만검색", "True")))
                {
                    int ocode1 = 0;
                    if (cmbOffice.SelectedIndex > 0)
                    {
                        ocode1 = GMod.ConvertToInt(cmbOffice.SelectedValue.ToString());
                    }
                    else
                    {
                        ocode1 = GVar.LoginUser.OfficeCode;
                    }

                    if (ProductCategoryTable.GetOfficeXProudctCateogry(ocode1))
                    {
                        sql += " INNER JOIN office_x_product_category AS op ON ( pc.code = op.prod_cate_code AND op.ocode = " + ocode1.ToString() + ")";
                    }
                }

                // Four storehouse join shapes. With a specific office, os is limited to that
                // office and optionally to one storehouse. With all offices, os is tied to d.ocode
                // and optionally to one storehouse.
                sql += (cmbOffice.SelectedIndex > 0 ? " CROSS JOIN office_x_storehouse os ON (os.ocode = " + cmbOffice.SelectedValue?.ToString() + (cmbStoreHouses.SelectedIndex > 0 ? " AND os.scode = " + cmbStoreHouses.SelectedValue?.ToString() + ") " : ")") + " INNER JOIN storehouses sh ON (os.scode = sh.code)  " : (cmbStoreHouses.SelectedIndex > 0 ? " CROSS JOIN office_x_storehouse os INNER JOIN  storehouses sh ON (os.scode = sh.code AND d.ocode = os.ocode AND sh.code = " + cmbStoreHouses.SelectedValue?.ToString() + ") " : " CROSS JOIN office_x_storehouse os  INNER JOIN storehouses sh ON (os.scode = sh.code AND d.ocode = os.ocode)  "));

                // The office row must match both the storehouse link and product_d, which keeps
                // each product line in its own office.
                sql += " INNER JOIN offices AS o ON ( os.ocode = o.code AND o.code = d.ocode) ";
                // Picks the stock source i. In the component pass, p is the child product, p2 its
                // parent set, and i the parent's expiry stock. In the manual pass, i is a derived
                // table in which c_qty is in_qty minus out_qty, f_qty is 0, in_type carries the
                // src code and dealdate is NULL. Otherwise i is expriation_stock. The opening
                // parenthesis is closed after the filters below, which apply to whichever source
                // was chosen.
                if (isChecked[0] && merge == 1)
                {
                    sql += " INNER JOIN product_set AS ps ON  (p.code  = ps.child_pcode)";
                    sql += " INNER JOIN product_m AS p2 ON  (ps.parent_pcode = p2.code)";
                    sql += " INNER JOIN expriation_stock AS i ON  (ps.parent_pcode  = i.pcode ";
                }
                else if (merge_bool)
                {
                    sql += " INNER JOIN (";
                    sql += "SELECT z.pcode, z.ocode, z.scode";
                    // Rack columns are projected only with WMS, which matches what GetManualAggSql
                    // groups and selects.
                    if (GVar.ConfigDB.AddonWms)
                    {
                        sql += ", z.rcode, z.rccode";
                    }
                    sql += ", z.expriation_date, (z.in_qty - z.out_qty) AS c_qty, 0 AS f_qty, z.src AS in_type, NULL AS dealdate, z.out_cnt, z.out_qty, z.in_cnt, z.in_qty";
                    sql += " FROM (" + GetManualAggSql() + ") AS z) AS i ON  ( p.code = i.pcode ";
                }
                else
                {
                    sql += " INNER JOIN expriation_stock AS i ON  ( p.code = i.pcode ";
                }
                // Storehouse, office and rack filters are attached to the stock join's ON clause,
                // not to WHERE.
                if (cmbStoreHouses.SelectedIndex > 0)
                {
                    sql += "  AND i.scode = sh.code ";
                }

                if (cmbOffice.SelectedIndex > 0)
                    sql += " AND i.ocode = " + cmbOffice.SelectedValue.ToString() + "";
                else
                    sql += " AND i.ocode = o.code";

                if (cmbStoreHouses.SelectedIndex > 0)
                {
                    sql += " AND i.scode = " + cmbStoreHouses.SelectedValue.ToString();
                }
                else
                {
                    sql += " AND os.scode = i.scode ";
                }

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

                // Inner joins, so with WMS only stock rows whose rack and rack case exist are
                // kept.
                if (GVar.ConfigDB.AddonWms)
                {
                    sql += " INNER JOIN wms_rack AS wr ON (i.rcode = wr.code)";
                    sql += " INNER JOIN wms_rack_case AS wrc ON (i.rccode = wrc.code)";
                }

                // A LEFT JOIN, so products with no load place still appear, with a NULL loadplace.
                if (cmbOffice.SelectedIndex > 0)
                {
                    sql += " LEFT JOIN product_loadplace AS pl ON ( d.pcode = pl.pcode ";
                    if (cmbOffice.SelectedIndex > 0)
                    {
                        sql += " AND os.scode = pl.scode  AND d.ocode = pl.ocode";
                        sql += " AND pl.ocode = " + cmbOffice.SelectedValue.ToString() + "";
                    }
                    if (cmbStoreHouses.SelectedIndex > 0)
                    {
                        sql += " AND sh.code = pl.scode ";
                        sql += " AND pl.scode = " + cmbStoreHouses.SelectedValue.ToString() + "";
                    }
                    sql += ")";
                }

                // Only expiry-managed, visible, non-set products are included. In the component
                // pass p is the child product, so these rules apply to the child and not to p2.
                sql += " WHERE 1 = 1";
                sql += " AND p.expriation_yn = true";
                sql += " AND p.hidden = 0";
                sql += " AND p.set_yn = 0 ";

                // Product filter precedence. A multi-selection result is appended directly after
                // p.code, so it must carry its own operator. Otherwise a positive single code
                // matches exactly. Otherwise the name is matched with backslashes and quotes
                // escaped, and the category prefix filter applies only in this no-product case.
                if (string.IsNullOrEmpty(fbProduct.ResultMutiCode))
                {
                    if (fbProduct.Code != string.Empty && Int32.Parse(fbProduct.Code) > 0)
                    {
                        sql += " AND d.pcode = " + fbProduct.Code;
                    }
                    else
                    {
                        if (fbProduct.Text != string.Empty)
                        {
                            sql += " AND p.name LIKE '" + fbProduct.Text.Replace("\\", "\\\\").Replace("'", "''") + "'";
                        }

                        if (cmbProductCategory.SelectedIndex > 0)
                        {
                            sql += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                        }
                    }
                }
                else
                {
                    sql += string.Format(" AND p.code  {0}", fbProduct.ResultMutiCode);
                }

                if (cmbProductCategory2.SelectedIndex > 0)
                {
                    sql += " AND p.prod_cate_code2 = " + cmbProductCategory2.SelectedValue?.ToString();
                }

                if (cmbProductCategory3.SelectedIndex > 0)
                {
                    sql += " AND p.prod_cate_code3 = " + cmbProductCategory3.SelectedValue?.ToString() + "";
                }

                // Product lines hidden per office are dropped when both the DB setting and the
                // form setting are on.
                if (bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", "False")) && bool.Parse(m_cfgForm.GetValue("최종재고현황_사업장별지정상품만검색", "True")))
                {
                    sql += " AND d.hidden = 0";
                }

                sql += " AND sh.hidden = 0";

                // HAVING on the is30day alias is added to each SELECT, so it filters every pass
                // before the union.
                if (chkIs30day.IsChecked == true)
                {
                    sql += " HAVING is30day = 1";
                }

                // The separator goes between passes only, never after the last.
                if (merge < mergeCount - 1)
                {
                    sql += " UNION ALL ";
                }

                // A single pass can sort by table columns. For a union, ORDER BY follows the last
                // SELECT, sorts the whole result and must use output aliases. The manual case also
                // sorts by expiry date and source type.
                if (mergeCount == 1)
                {
                    sql += " ORDER BY pc.name, p.prod_cate_code, p.name, p.norm, p.code, sh.name, sh.code";
                    if (GVar.ConfigDB.AddonWms)
                    {
                        sql += ",i.rcode";
                        sql += ",i.rccode";
                    }
                }
                else if (merge == mergeCount - 1)
                {
                    sql += " ORDER BY category_name, prod_cate_code, pname, norm, pcode, storehouse, scode";
                    if (GVar.ConfigDB.AddonWms)
                    {
                        sql += ", rcode";
                        sql += ", rccode";
                    }
                    if (IsManual)
                    {
                        sql += ", expriation_date, in_type";
                    }
                }
            }

            try
            {
                // The previous table is released before the new one is loaded.
                if (m_dtTable != null)
                {
                    m_dtTable.Dispose();
                }

                m_dtTable = GVar.Db.GetDataTable(sql);

                // The manualnote column is always present so the grid can bind it. It is filled
                // only in manual mode.
                if (m_dtTable.Columns.IndexOf("manualnote") < 0)
                {
                    m_dtTable.Columns.Add("manualnote", typeof(String));
                }
                if (IsManual)
                {
                    FillManualNote(m_dtTable);
                }
            }
            catch (Exception ee)
            {
                // Query errors go to the shared exception handler and the rest of the refresh is
                // skipped.
                GMod.ExceptionCommon(ee);
                return;
            }

            // An empty result shows a floating message but is still bound, which clears old rows.
            if (m_dtTable.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO);
            }

            dataGrid1.ItemsSource = m_dtTable;

            // 소계 표시
            if (m_dtTable.Rows.Count > 0)
            {
                string[] columnNames = new string[] { "cur_qty" };
                string expressionName = "grouptype";
                // Adds a subtotal row for each grouptype value, summing cur_qty and writing the
                // label into the pname column.
                dataGrid1.AddSubTotalRowSingleIndicate(m_dtTable, expressionName, columnNames, "[상품소비기한]", "pname");
            }

            dataGrid1.Focus();
        }


        #region 수동 집계

        /// <summary>
        /// Builds the manual movement source used by the manual pass. It unions expiry detail rows
        /// that have a date but no expriation_midx, from sales (src 101), purchases (102), stock
        /// moves out (103) and stock moves in (99). It then regroups by product, office,
        /// storehouse, optional rack and case, expiry date and src, so one key yields a separate
        /// row per source.
        /// </summary>
        private string GetManualAggSql()
        {
            bool addonWms = GVar.ConfigDB.AddonWms;

            string sql = string.Empty;

            sql += "SELECT z.pcode, z.ocode, z.scode";
            if (addonWms)
            {
                sql += ", z.rcode, z.rccode";
            }
            sql += ", z.expriation_date, SUM(z.out_cnt) AS out_cnt, SUM(z.out_qty) AS out_qty, SUM(z.in_cnt) AS in_cnt, SUM(z.in_qty) AS in_qty, z.src AS src";

            sql += " FROM (";

            // Each entry is "detail table|master table|line table" split on '|'. Index 0 gets src
            // 101 and index 1 gets src 102, and both are counted on the out side.
            string[] tableSetList = {
                "sale_d_expriation|sale_m|sale_d",
                "buy_d_expriation|buy_m|buy_d"
            };

            for (int i = 0; i < tableSetList.Length; ++i)
            {
                string[] tableSet = tableSetList[i].Split('|');

                sql += " SELECT a.pcode, s.ocode, d.scode";
                if (addonWms)
                {
                    sql += ", d.rcode, d.rccode";
                }
                sql += ", a.expriation_date, COUNT(*) AS out_cnt, SUM(a.qty) AS out_qty, 0 AS in_cnt, 0 AS in_qty, " + (i == 0 ? "101" : "102") + " AS src";
                sql += " FROM " + tableSet[0] + " AS a";
                // The master row supplies the office. The line, matched on midx and seq, supplies
                // the storehouse and rack.
                sql += " INNER JOIN " + tableSet[1] + " AS s ON a.midx = s.midx";
                sql += " INNER JOIN " + tableSet[2] + " AS d ON a.midx = d.midx AND a.seq = d.seq";
                sql += " WHERE a.expriation_midx IS NULL AND a.expriation_date IS NOT NULL";
                sql += " GROUP BY a.pcode, s.ocode, d.scode";
                if (addonWms)
                {
                    sql += ", d.rcode, d.rccode";
                }
                sql += ", a.expriation_date";
                // Every SELECT in this loop ends with UNION ALL, which is valid only because the
                // stock-move SELECTs always follow.
                sql += " UNION ALL";
            }

            // 창고이동 출고
            sql += " SELECT a.pcode, b.ocode_o AS ocode, b.scode_o AS scode";
            if (addonWms)
            {
                sql += ", b.rcode_o AS rcode, b.rccode_o AS rccode";
            }
            sql += ", a.expriation_date, COUNT(*) AS out_cnt, SUM(a.qty) AS out_qty, 0 AS in_cnt, 0 AS in_qty, 103 AS src";
            sql += " FROM stock_move_expriation AS a";
            // Moves are matched on a.midx = b.nidx, and the outgoing side uses the _o office,
            // storehouse and rack columns.
            sql += " INNER JOIN stock_move AS b ON a.midx = b.nidx";
            sql += " WHERE a.expriation_midx IS NULL AND a.expriation_date IS NOT NULL";
            sql += " GROUP BY a.pcode, b.ocode_o, b.scode_o";
            if (addonWms)
            {
                sql += ", b.rcode_o, b.rccode_o";
            }
            sql += ", a.expriation_date";
            sql += " UNION ALL";

            // 창고이동 입고
            sql += " SELECT a.pcode, b.ocode_i AS ocode, b.scode_i AS scode";
            if (addonWms)
            {
                sql += ", b.rcode_i AS rcode, b.rccode_i AS rccode";
            }
            // Incoming moves use the _i columns and fill in_cnt and in_qty with src 99, which the
            // in_type label maps the same way as other stock moves.
            sql += ", a.expriation_date, 0 AS out_cnt, 0 AS out_qty, COUNT(*) AS in_cnt, SUM(a.qty) AS in_qty, 99 AS src";
            sql += " FROM stock_move_expriation AS a";
            sql += " INNER JOIN stock_move AS b ON a.midx = b.nidx";
            sql += " WHERE a.expriation_midx IS NULL AND a.expriation_date IS NOT NULL";
            sql += " GROUP BY a.pcode, b.ocode_i, b.scode_i";
            if (addonWms)
            {
                sql += ", b.rcode_i, b.rccode_i";
            }
            sql += ", a.expriation_date";

            // The outer grouping sums each inner group's counts. Keeping src in the key stops
            // sources from merging.
            sql += ") AS z";
            sql += " GROUP BY z.pcode, z.ocode, z.scode";
            if (addonWms)
            {
                sql += ", z.rcode, z.rccode";
            }
            sql += ", z.expriation_date, z.src";

            return sql;
        }

        /// <summary>
        /// Builds the row note from counts. For example, out_cnt 3 and in_cnt 0 give "수동출고 3건".
        /// When both counts are set, the two parts are joined with " / ". Both zero gives an empty
        /// string.
        /// </summary>
        private string GetManualNoteText(DataRow _manualRow)
        {
            string note = string.Empty;

            long outCount = Convert.ToInt64(_manualRow["out_cnt"]);
            if (outCount > 0L)
            {
                note += "수동출고 " + outCount.ToString() + "건";
            }

            long inCount = Convert.ToInt64(_manualRow["in_cnt"]);
            if (inCount > 0L)
            {
                if (note != string.Empty)
                {
                    note += " / ";
                }
                note += "수동입고 " + inCount.ToString() + "건";
            }

            return note;
        }

        /// <summary>
        /// Annotates only rows whose in_type is a manual src code (99 or ≥ 100). Ordinary stock
        /// rows and rows with a NULL in_type are left empty.
        /// </summary>
        private void FillManualNote(DataTable _dtTable)
        {
            foreach (DataRow row in _dtTable.Rows)
            {
                if (!row["in_type"].Equals(DBNull.Value))
                {
                    int type = Convert.ToInt32(row["in_type"]);
                    if (type == 99 || type >= 100)
                    {
                        row["manualnote"] = GetManualNoteText(row);
                    }
                }
            }
        }

        #endregion


        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty RemovedItems means the first fill, not a user change, so nothing happens
            // then.
            if (e.RemovedItems.Count == 0) return;

            dataGrid1.ItemsSource = null;
            // Storehouses are reloaded for the new office, resetting any storehouse choice.
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(Int32.Parse(cmbOffice.SelectedValue.ToString()), ""), FillComboBoxUtil.TopItemType.ALL);


            // With "all offices" (index 0), the office column is shown just before the storehouse
            // column. With one office it is hidden.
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

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// A storehouse change clears the grid and, with WMS, reloads racks for that storehouse
        /// before re-running the query.
        /// </summary>
        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            dataGrid1.ItemsSource = null;

            if (GVar.ConfigDB.AddonWms && cmbStoreHouses.SelectedValue != null)
            {
                var scode = int.Parse(cmbStoreHouses.SelectedValue.ToString());
                FillComboBoxUtil.Fill(cmbRack, WmsRackTable.GetFillComboBoxData(scode, ""), FillComboBoxUtil.TopItemType.ALL);
            }

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// A rack change reloads the rack cases for that rack, then queries.
        /// </summary>
        private void cmbRack_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            dataGrid1.ItemsSource = null;

            if (GVar.ConfigDB.AddonWms && cmbRack.SelectedValue != null)
            {
                var rcode = int.Parse(cmbRack.SelectedValue.ToString());
                FillComboBoxUtil.Fill(cmbRackCase, WmsRackCaseTable.GetFillComboBoxData(rcode, ""), FillComboBoxUtil.TopItemType.ALL);
            }

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// The change is ignored on the first fill, otherwise the query re-runs.
        /// </summary>
        private void cmbRackCase_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// The change is ignored on the first fill, otherwise the query re-runs.
        /// </summary>
        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Opens the category picker as a dialog. On OK it selects the returned category code and
        /// re-runs the query.
        /// </summary>
        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            dlg.Owner = this.Owner;            
            if (dlg.ShowDialog() == true)
            {
                cmbProductCategory.SelectedValue = dlg.Code2_Sub_Result;
                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }

        /// <summary>
        /// Saves the group choice under the same key Window_Loaded restores from. With no
        /// selection, the saved value is rewritten unchanged.
        /// </summary>
        private void cmbProductCategory2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            if (cmbProductCategory2.SelectedValue != null)
            {
                m_cfgForm.SetValue("소비기한재고현황_상품그룹1", cmbProductCategory2.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("소비기한재고현황_상품그룹1", m_cfgForm.GetValue("소비기한재고현황_상품그룹1", "-1"));
            }

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Same as the first group combo, under the second group's key.
        /// </summary>
        private void cmbProductCategory3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            if (cmbProductCategory3.SelectedValue != null)
            {
                m_cfgForm.SetValue("소비기한재고현황_상품그룹2", cmbProductCategory3.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("소비기한재고현황_상품그룹2", m_cfgForm.GetValue("소비기한재고현황_상품그룹2", "-1"));
            }

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// A successful product search runs the query. A failed one clears the grid.
        /// </summary>
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            if (succ)
                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            else
            {
                dataGrid1.ItemsSource = null;
            }
        }

        /// <summary>
        /// Re-applies the finder choice made in Window_Loaded, in case the PC settings changed.
        /// Parms.ToString() is compared with the other finders' nested Params type names, and new
        /// params are set only when the current ones belong to another finder, so matching params
        /// keep their state.
        /// </summary>
        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")//상품검색창 커스텀처리
                {//약식에서 다른 팝업창으로 바뀐 경우 기초조건 설정
                    fbProduct.Parms = new ProductDalvazoFindWindow.Params
                    {
                        IsAllowMultiSelect = true,
                        IsShowBoxData = false,
                        IsShowSetData = false,
                        IsMultiQtyView = false,
                        IsStockReportYn = true
                    };
                }
            }
            else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")//상품검색창 커스텀처리
                {//약식에서 다른 팝업창으로 바뀐 경우 기초조건 설정
                    fbProduct.Parms = new ProductFindWindow.Params
                    {
                        IsAllowMultiSelect = true,
                        IsShowBoxData = false,
                        IsShowSetData = false,
                        IsMultiQtyView = false,
                        IsStockReportYn = true
                    };
                }
            }
            else
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")//상품검색창 커스텀처리
                {//약식에서 다른 팝업창으로 바뀐 경우 기초조건 설정
                    fbProduct.Parms = new ProductInformalFindWindow.Params
                    {
                        IsAllowMultiSelect = true,
                        IsShowBoxData = false,
                        IsShowSetData = false,
                        IsMultiQtyView = false,
                        IsStockReportYn = true
                    };
                }
            }
        }

        /// <summary>
        /// Fills the unbound type column from in_type. Codes 1–5 come from expriation_stock, while
        /// 99, 101, 102 and 103 are the manual src codes. NULL or unknown codes give an empty
        /// label.
        /// </summary>
        private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if (e.IsGetData)
            {
                if (e.Column == col1_typename)
                {
                    string iotype = string.Empty;
                    if (e.GetListSourceFieldValue("in_type") != DBNull.Value)
                    {
                        int type = Convert.ToInt32(e.GetListSourceFieldValue("in_type"));
                        if (type == 1)
                        {
                            iotype = "매입";
                        }
                        else if (type == 2)
                        {
                            iotype = "창고이동";
                        }
                        else if (type == 3)
                        {
                            iotype = "재고조정";
                        }
                        else if (type == 4)
                        {
                            iotype = "매출반품";
                        }
                        else if (type == 5)
                        {
                            iotype = "생산";
                        }
                        else if (type == 99)
                        {
                            iotype = "창고이동";
                        }
                        else if (type == 101)
                        {
                            iotype = "매출";
                        }
                        else if (type == 102)
                        {
                            iotype = "매입출고";
                        }
                        else if (type == 103)
                        {
                            iotype = "창고이동";
                        }
                    }
                    e.Value = iotype;
                }
            }
        }

        /// <summary>
        /// Saves the checkbox state and re-runs the query so the HAVING filter takes effect.
        /// </summary>
        private void chkIs30day_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkIs30day", chkIs30day.IsChecked.ToString());
            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Saves the manual-mode state and re-runs the query with or without the manual pass.
        /// </summary>
        private void chkManual_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkManual", chkManual.IsChecked.ToString());
            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// The window edits m_cfgForm, and isChecked is replaced with its values whatever the
        /// dialog result. The next query uses them, but boxpname visibility is set only in
        /// InitSpread_Main during load.
        /// </summary>
        private void btnSettings_Click(object sender, RoutedEventArgs e)
        {
            var options = new ExpriationStockOptionWindow(m_cfgForm);
            options.Owner = Window.GetWindow(this);
            options.ShowDialog();
            isChecked = options.GetCheckValue();
        }
    }
}

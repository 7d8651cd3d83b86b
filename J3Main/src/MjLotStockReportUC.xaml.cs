/*
 * Shows lot-level stock for lot-managed products, filtered by office, storehouse, product category
 * and product groups, and also by rack and rack case when the WMS add-on is on. On load, it checks
 * the common form settings, fills each filter combo from its table and picks the product finder's
 * search parameters from PC settings. The query button builds one SQL string from the current
 * selections, runs it, binds the resulting table to the grid and adds subtotal rows for each
 * product lot. Most filter changes clear the grid and re-run the query by raising the query
 * button's Click event. Office, storehouse and rack changes first refill the combo that depends on
 * them, so selections cascade downward. Form and grid settings are loaded in the constructor and
 * saved when the window closes, and the two product-group choices are kept in form settings
 * between sessions.
 */
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using J3Main.UserControls;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class MjLotStockReportUC : MdiChildCommon
    {
        /// <summary>
        /// Result of the last query and the grid's ItemsSource; it is disposed before each new
        /// query replaces it.
        /// </summary>
        DataTable m_dtTable = null;
        /// <summary>
        /// Per-user form settings keyed by this class's name; they feed LoadedCommon and
        /// ClosingCommon and store the product-group selections and search-scope flags.
        /// </summary>
        IConfigManager m_cfgForm;
        /// <summary>
        /// Per-user grid layout settings, looked up by the form settings' ID.
        /// </summary>
        IConfigManager m_cfgGrid;

        public MjLotStockReportUC()
        {
            InitializeComponent();

            // The grid settings need the form settings' ID, so the form settings must be fetched
            // first.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When the common load check fails, the window closes before any combo is filled or
            // the grid is set up.
            if (!this.LoadedCommon(m_cfgForm))
            {
                Close(); return;
            }

            // The office combo starts on the logged-in user's office; the storehouse fill below
            // reads this selection, so the office combo has to be filled first.
            FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);

            //사용하지 않는 사업장 제한
            if (!GVar.LoginUser.IsAdmin && OfficesTable.GetCountAll(GVar.Db,false) > 1 && GVar.Auth.AllOfficeStockView == false)
            {
                // Non-admin users in a database with more than one office, and without the
                // all-office stock permission, are locked to their own office. The explanation box
                // keeps appearing until they answer Yes, which stores false in the PC setting so
                // it is not shown again.
                if (bool.Parse(GVar.ConfigPC.GetValue("재고조회 권한설명", true.ToString())) == true)
                {
                    if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04904, GVar.LoginUser.UserName), Properties.Resources.Str04901) == MessageBoxResult.Yes)//(본인이 속한 사업장의 재고만 볼 수 있도록 변경되었습니다.)
                    {
                        GVar.ConfigPC.SetValue("재고조회 권한설명", false.ToString());
                    }
                }
                // The combo is disabled whatever the answer to the message, so it stays on the
                // login office and every query from this user is filtered to that office.
                cmbOffice.IsEnabled = false;
            }

            //상품분류
            FillComboBoxUtil.Fill(cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true, -1), FillComboBoxUtil.TopItemType.ALL, null);

            // The storehouse list depends on the office now selected; cmbOffice_SelectionChanged
            // refills it whenever the office changes.
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(int.Parse(cmbOffice.SelectedValue.ToString()), ""), FillComboBoxUtil.TopItemType.ALL, null);

            // Both group combos restore the last choice stored in form settings, or "-1" when
            // nothing is stored; their SelectionChanged handlers write the choice back.
            FillComboBoxUtil.Fill(cmbProductCategory2, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("로트상품재고현황_상품그룹1", "-1"));
            FillComboBoxUtil.Fill(cmbProductCategory3, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("로트상품재고현황_상품그룹2","-1"));

            // Rack and rack-case filters are shown only with the WMS add-on. Racks are filled from
            // the login user's storehouse, and rack cases from the rack combo's selected value.
            if (GVar.ConfigDB.AddonWms)
            {
                dck_Rack.Visibility = Visibility.Visible;
                FillComboBoxUtil.Fill(cmbRack, WmsRackTable.GetFillComboBoxData(GVar.LoginUser.StoreHouseCode, ""), FillComboBoxUtil.TopItemType.ALL, null);

                dck_RackCase.Visibility = Visibility.Visible;
                FillComboBoxUtil.Fill(cmbRackCase, WmsRackCaseTable.GetFillComboBoxData((int)cmbRack.SelectedValue, ""), FillComboBoxUtil.TopItemType.ALL, null);
            }

            // One of three finder parameter types is chosen from two PC flags, and the first flag
            // wins over the second. All three get the same options: multi-select on, box, set and
            // multi-quantity views off, and stock-report mode on. fbProduct_GotFocus repeats this
            // choice, so a changed setting takes effect without reopening the window.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")) == true)
            {
                ProductDalvazoFindWindow.Params newparam = new ProductDalvazoFindWindow.Params("");
                newparam.IsAllowMultiSelect = true;     //여러개 선택
                newparam.IsShowBoxData = false;          //박스정보 보기
                newparam.IsShowSetData = false;          //세트정보 보기
                newparam.IsMultiQtyView = false;         //세트가 다른 상품 수량 보기
                newparam.IsStockReportYn = true;         //재고현황 조회 여부
                this.fbProduct.Parms = newparam;
            }
            else
            {
                if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
                {
                    ProductFindWindow.Params newparam = new ProductFindWindow.Params("");
                    newparam.IsAllowMultiSelect = true;     //여러개 선택
                    newparam.IsShowBoxData = false;          //박스정보 보기
                    newparam.IsShowSetData = false;          //세트정보 보기
                    newparam.IsMultiQtyView = false;         //세트가 다른 상품 수량 보기
                    newparam.IsStockReportYn = true;         //재고현황 조회 여부
                    this.fbProduct.Parms = newparam;
                }
                else
                {
                    ProductInformalFindWindow.Params newparam = new ProductInformalFindWindow.Params("");
                    newparam.IsAllowMultiSelect = true;     //여러개 선택
                    newparam.IsShowBoxData = false;          //박스정보 보기
                    newparam.IsShowSetData = false;          //세트정보 보기
                    newparam.IsMultiQtyView = false;         //세트가 다른 상품 수량 보기
                    newparam.IsStockReportYn = true;         //재고현황 조회 여부
                    this.fbProduct.Parms = newparam;
                }
            }

            // Grid setup runs last, after every combo is filled.
            InitSpread();

        }



        #region SpreadSheet

        void InitSpread()
        {
            InitSpread_Main();
        }



        /// <summary>
        /// Box and bowl columns are hidden from the global box/bowl flags before the shared style
        /// and saved layout are applied.
        /// </summary>
        void InitSpread_Main()
        {
            dataGrid1.SetColumnHidden("packqty", !GVar.IsBoxUse);
            dataGrid1.SetColumnHidden("bowlpackqty", !GVar.IsBowlUse);
            dataGrid1.SetColumnHidden("box_qty", !GVar.IsBoxUse);
            dataGrid1.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
            dataGrid1.SetColumnHidden("piece_qty", !GVar.IsBoxUse);

            // The grid gets the shared normal style, the user's saved layout settings and sum-type
            // custom summaries.
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.SUM, true);

            // Plain quantities use the decimal places set in the database settings.
            this.dataGrid1.SetColumnTypeNumber("f_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            this.dataGrid1.SetColumnTypeNumber("cur_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);

            this.dataGrid1.SetColumnTypeNumber("packqty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            this.dataGrid1.SetColumnTypeNumber("bowlpackqty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            // Box, bowl and piece counts come from the query's DIV/MOD split, so they are whole
            // numbers and shown with 0 decimals.
            this.dataGrid1.SetColumnTypeNumber("box_qty", 0, false, false, true, false);
            this.dataGrid1.SetColumnTypeNumber("bowl_qty", 0, false, false, true, false);
            this.dataGrid1.SetColumnTypeNumber("piece_qty", 0, false, false, true, false);

            // Without WMS the query returns no rname or rcname columns, so those grid columns are
            // hidden and also removed from the column chooser.
            if (!GVar.ConfigDB.AddonWms)
            {
                dataGrid1.Columns.GetColumnByFieldName("rname").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("rname").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("rcname").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("rcname").ShowInColumnChooser = false;
            }
        }



        #endregion



        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The VIEW_OR_USE permission is checked only after the content has rendered; without
            // it the window closes, and with it focus goes to the product finder.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false)) { Close(); return; }
            fbProduct.Focus();
        }



        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Saves the common form settings, including the group choices written during use, and
            // then the grid layout.
            this.ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }



        private void Window_MdiTabActivated(object sender, DevExpress.Xpf.Docking.Base.DockItemActivatedEventArgs ea)
        {
            // Runs the shared grid-focus handling whenever this MDI tab becomes active.
            BugFixGridFocus(dataGrid1, cmbOffice);
        }
 


        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Shortcuts fire only with no modifier keys; each clicks its button and marks the key
            // as handled so it goes no further.
            switch (e.Key)
            {
                case Key.Escape: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnClose); e.Handled = true; } break;
                case Key.F5: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnQuery); e.Handled = true; } break;
                case Key.F7: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnPrint); e.Handled = true; } break;
                case Key.F8: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnExcel); e.Handled = true; } break;
            }
        }



        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs the "(GV)PrintYn" permission; without it, an information message is
            // shown and nothing is printed.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068); return;
            }

            // The print uses landscape layout with the window title as its header.
            MjDataGridPrintContent content = new MjDataGridPrintContent();
            content.Header.Title = Title;
            content.IsLandscape = true;

            this.dataGrid1.PrintDialog(content);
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



        void RefreshSheet_Main()
        {
            // Columns added up in each lot subtotal row; only the current quantity is summed.
            string[] sums = new string[] { "cur_qty" };


            string strSql = string.Empty;

            // Selects product, category, office and storehouse fields. A missing lot quantity
            // shows as 0 in cur_qty. Stock value is lot quantity times buy price or sale price.
            strSql += "SELECT p.prod_cate_code, pc.name AS category_name, p.code AS pcode, p.code1 AS pcode1, p.code2 As pcode2, p.pce_bcode1, p.name AS pname, p.norm, p.unit, d.ocode, o.comp_name AS officename, sh.name AS storehouse";
            strSql += ", sh.code AS scode, p.packqty, p.bowlpackqty, IFNULL(i.c_qty, 0) as cur_qty, d.buyprice, p.code2, p.pce_bcode1 AS barcode, d.saleprice, d.baseprice, p.stock_mng_yn, i.c_qty * d.buyprice as buy_stockprice, i.c_qty * d.saleprice as sale_stockprice";

            if (GVar.IsBowlUse)
            {
                // Splits the lot quantity into boxes, bowls and pieces. For example, c_qty 40,
                // packqty 24 and bowlpackqty 6 give box 1, remainder 16, bowl 2 and piece 4.
                strSql += ", i.c_qty DIV p.packqty as box_qty, MOD(i.c_qty, p.packqty) DIV p.bowlpackqty as bowl_qty,  MOD(MOD(i.c_qty, p.packqty), p.bowlpackqty) as piece_qty";

                // Load place comes from product_loadplace only when one office is chosen, because
                // that join is added only then. Otherwise an empty string keeps the column in the
                // result.
                if (cmbOffice.SelectedIndex > 0)
                {
                    strSql += ", pl.loadplace as loadplace";
                }
                else
                {
                    strSql += ", '' as loadplace";
                }
            }
            else
            {
                // Without bowls, the quantity splits only into boxes and pieces. For example,
                // c_qty 50 with packqty 24 gives box 2 and piece 2.
                strSql += ", i.c_qty DIV p.packqty as box_qty, MOD(i.c_qty, p.packqty) as piece_qty";

                if (cmbOffice.SelectedIndex > 0)
                {
                    strSql += ", pl.loadplace as loadplace";
                }
                else
                {
                    strSql += ", '' as loadplace";
                }
            }

            strSql += ", pm.name AS prod_maker ";
            strSql += " ,p.remarks";

            if (GVar.ConfigDB.AddonWms)
            {
                // Rack and rack-case names fall back to an empty string when they are null.
                strSql += ",i.rcode AS rcode, IFNULL(wr.name,'') AS rname";
                strSql += ",i.rccode AS rccode, IFNULL(wrc.name,'') AS rcname";
            }

            strSql += ",i.lot_code, i.in_type";

            if (GVar.ConfigDB.AddonWms)
            {
                // Builds a group key from product, office, storehouse, rack and case codes and the
                // lot code. Rows that share this key form one subtotal group in
                // AddSubTotalRowSingleIndicate.
                strSql += ", CONCAT(p.code, o.code, sh.code, wr.code, wrc.code, i.lot_code) AS grouptype";
            }
            else
            {
                strSql += ", CONCAT(p.code, o.code, sh.code, i.lot_code) AS grouptype";
            }

            strSql += ", IFNULL(i.f_qty, 0) as f_qty";

            strSql += " FROM product_m AS p INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
            // When one office is chosen, product_d is limited to that office inside the join
            // condition, so each product yields only that office's detail row.
            strSql += " INNER JOIN product_d AS d ON (p.code = d.pcode";

            if (cmbOffice.SelectedIndex > 0)
            {
                strSql += " AND d.ocode = " + cmbOffice.SelectedValue.ToString();
            }
            strSql += ")";
            strSql += " INNER JOIN product_maker AS pm ON ( p.maker_code = pm.code ) ";    //지정제조사만 검색 


            // Office-specific category limits apply only when the database flag and the form flag
            // are both true; the form flag defaults to true. The office is the chosen one, or the
            // login office when ALL is selected.
            if (bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", "False")) == true && bool.Parse(m_cfgForm.GetValue("최종재고현황_사업장별지정상품소분류만검색", "True")) == true)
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

                // The office-category join is added only when GetOfficeXProudctCateogry returns
                // true for that office; otherwise every category passes.
                if (ProductCategoryTable.GetOfficeXProudctCateogry(ocode) == true)
                {
                    //해당 사업장에 지정된 사업장만 검색
                    strSql += " INNER JOIN office_x_product_category AS op ON ( pc.code = op.prod_cate_code AND op.ocode = " + ocode.ToString() + ")";

                }

            }


            // Three ways to pair offices with storehouses. With an office chosen, its
            // office_x_storehouse rows are used, narrowed to one storehouse if one is picked. With
            // only a storehouse, that storehouse is tied to the detail row's office. With neither,
            // every storehouse of the detail row's office is used.
            if (cmbOffice.SelectedIndex > 0)
            {
                strSql += " CROSS JOIN office_x_storehouse os ON (os.ocode = " + cmbOffice.SelectedValue?.ToString();

                if (cmbStoreHouses.SelectedIndex > 0)
                {
                    strSql += " AND os.scode = " + cmbStoreHouses.SelectedValue?.ToString() + ") ";
                }
                else
                {
                    strSql += ")";
                }

                strSql += " INNER JOIN storehouses sh ON (os.scode = sh.code)  ";
            }
            else if (cmbStoreHouses.SelectedIndex > 0)
            {
                strSql += " CROSS JOIN office_x_storehouse os INNER JOIN  storehouses sh ON (os.scode = sh.code AND d.ocode = os.ocode AND sh.code = " + cmbStoreHouses.SelectedValue?.ToString() + ") ";
            }
            else
            {
                strSql += " CROSS JOIN office_x_storehouse os ";
                strSql += " INNER JOIN storehouses sh ON (os.scode = sh.code AND d.ocode = os.ocode)  ";
            }


            // Offices join to both the storehouse pairing and the detail row, so each row's office
            // name is the detail row's office.
            strSql += " INNER JOIN offices AS o ON ( os.ocode = o.code AND o.code = d.ocode) ";

            // Joins lot stock on product, then fixes office and storehouse either to the combo
            // values or to the joined rows. The WMS rack and case conditions are appended inside
            // the same ON clause, which closes further down.
            strSql += " INNER JOIN mj_lot_stock AS i ON  ( p.code = i.pcode ";

            if (cmbStoreHouses.SelectedIndex > 0)
            {
                strSql += "  AND i.scode = sh.code ";
            }

            if (cmbOffice.SelectedIndex > 0)
            {
                strSql += " AND i.ocode = " + cmbOffice.SelectedValue.ToString();
            }
            else
            {
                strSql += " AND i.ocode = o.code";
            }

            if (cmbStoreHouses.SelectedIndex > 0)
            {
                strSql += " AND i.scode = " + cmbStoreHouses.SelectedValue.ToString();
            }
            else
            {
                strSql += " AND os.scode = i.scode ";
            }

            if (GVar.ConfigDB.AddonWms)
            {
                if (cmbRack.SelectedIndex > 0)
                {
                    strSql += " AND i.rcode = " + cmbRack.SelectedValue.ToString();
                }

                if (cmbRackCase.SelectedIndex > 0)
                {
                    strSql += " AND i.rccode = " + cmbRackCase.SelectedValue.ToString();
                }
            }

            strSql += ") ";

            if (GVar.ConfigDB.AddonWms)
            {
                // These are inner joins, so under WMS only lots whose rack and case codes exist in
                // the WMS tables are returned.
                strSql += " INNER JOIN wms_rack AS wr ON (i.rcode = wr.code)";
                strSql += " INNER JOIN wms_rack_case AS wrc ON (i.rccode = wrc.code)";
            }

            if (cmbOffice.SelectedIndex > 0)
            {
                // A left join, added only when one office is chosen, to match the pl.loadplace
                // column selected above; products without a load place still appear, with a null
                // load place.
                strSql += " LEFT JOIN product_loadplace AS pl ON ( d.pcode = pl.pcode ";
                if (cmbOffice.SelectedIndex > 0)
                {
                    strSql += " AND os.scode = pl.scode  AND d.ocode = pl.ocode";
                    strSql += " AND pl.ocode = " + cmbOffice.SelectedValue.ToString();
                }

                if (cmbStoreHouses.SelectedIndex > 0)
                {
                    strSql += " AND sh.code = pl.scode ";
                    strSql += " AND pl.scode = " + cmbStoreHouses.SelectedValue.ToString();
                }

                strSql += ")";
            }

            // "1 = 1" lets each later condition start with AND.
            strSql += " WHERE 1 = 1";
            // Only lot-managed products are included; hidden products and set products are
            // excluded.
            strSql += " AND p.mj_lot_yn = true";
            strSql += " AND p.hidden = 0"; //사용불가 상품은 자동제외!
            strSql += " AND p.set_yn = 0 ";  //세트제품 제외

            // Product filters in order of precedence. A multi-select result from the finder comes
            // first. Next comes a single product code above 0. Otherwise the name text and the
            // category prefix filters apply.
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    strSql += " AND d.pcode = " + fbProduct.Code;
                }
                else
                {
                    if (fbProduct.Text != string.Empty)
                    {
                        // The name is matched with LIKE after backslashes and single quotes are
                        // escaped, and no wildcard is added. It therefore matches the whole name
                        // unless the user types % or _ themselves.
                        strSql += " AND p.name LIKE '" + fbProduct.Text.Replace("\\", "\\\\").Replace("'", "''") + "'";
                    }
                    if (cmbProductCategory.SelectedIndex > 0)
                    {
                        // A prefix match on code2 with a trailing %, so the chosen category and
                        // all categories under it are included.
                        strSql += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString().Replace("\\", "\\\\").Replace("'", "''") + "%'";
                    }
                }
            }
            else
            {

                // The finder's result text is placed right after p.code, so it has to carry its
                // own SQL operator and operand list.
                strSql += string.Format(" AND p.code  {0}", fbProduct.ResultMutiCode);


            }

            // Group filters apply on top of whichever product filter was chosen above.
            if (cmbProductCategory2.SelectedIndex > 0)
            {
                strSql += " AND p.prod_cate_code2 = " + cmbProductCategory2.SelectedValue?.ToString();
            }

            if (cmbProductCategory3.SelectedIndex > 0)
            {
                strSql += " AND p.prod_cate_code3 = " + cmbProductCategory3.SelectedValue?.ToString();
            }

            // When the database flag and the form flag (default true) are both on, product details
            // hidden for the office are excluded.
            if (bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", "False")) == true && bool.Parse(m_cfgForm.GetValue("최종재고현황_사업장별지정상품만검색", "True")) == true)
            {
                //해당 사업장에 지정된 사업장만 검색
                strSql += " AND d.hidden = 0";
            }

            // Hidden storehouses are always excluded.
            strSql += " AND sh.hidden = 0";
            //정렬필수!!
            strSql += " ORDER BY pc.name, p.prod_cate_code, p.name, p.norm, p.code, sh.name, sh.code";
            // With WMS, rack and case codes are added to the sort, so rows within a storehouse are
            // also ordered by location.
            if (GVar.ConfigDB.AddonWms)
            {
                strSql += ",i.rcode";
                strSql += ",i.rccode";
            }

            try
            {
                // The previous table is disposed before it is replaced. A query error goes to the
                // common exception handler and returns before any binding.
                if (m_dtTable != null) m_dtTable.Dispose();
                m_dtTable = GVar.Db.GetDataTable(strSql);
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
                return;
            }

            // With no rows, a floating message appears, and the empty table is still bound so old
            // rows disappear from the grid.
            if (m_dtTable.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO);
            }

            dataGrid1.ItemsSource = m_dtTable;

            if (m_dtTable.Rows.Count > 0)
            {
                // Subtotal rows are added only when there is data. They group on grouptype, sum
                // cur_qty and show the label in the pname column.
                dataGrid1.AddSubTotalRowSingleIndicate(m_dtTable, "grouptype", sums,
                  "[상품로트]", "pname");
            }


            //그리드 포커스 자동처리!
            dataGrid1.Focus();
        }



        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips events with nothing removed, such as the first selection set while the combo
            // is filled, so filling does not trigger a query.
            if (e.RemovedItems.Count == 0) return;

            // Clears the grid, then refills storehouses for the new office.
            this.dataGrid1.ItemsSource = null;

            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(int.Parse(cmbOffice.SelectedValue.ToString()), ""), FillComboBoxUtil.TopItemType.ALL, null);

            // With ALL offices, rows can span several offices, so the office-name column is shown
            // just before the storehouse column; it is hidden when one office is chosen.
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
            // Re-runs the query through the button's Click event, the same path the button and F5
            // use.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }



        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            this.dataGrid1.ItemsSource = null;

            // Under WMS, a new storehouse refills the rack list for that storehouse code; a null
            // selection leaves the rack list unchanged.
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
            if (e.RemovedItems.Count == 0) return;

            this.dataGrid1.ItemsSource = null;

            // Under WMS, a new rack refills the rack-case list for that rack code before the query
            // runs again.
            if (GVar.ConfigDB.AddonWms)
            {
                if (cmbRack.SelectedValue != null)
                {
                    int rcode = int.Parse(cmbRack.SelectedValue.ToString());
                    FillComboBoxUtil.Fill(cmbRackCase, WmsRackCaseTable.GetFillComboBoxData(rcode, ""), FillComboBoxUtil.TopItemType.ALL, null);
                }
            }
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }



        private void cmbRackCase_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A rack-case change only re-runs the query; the grid is not cleared first and nothing
            // depends on this combo.
            if (e.RemovedItems.Count == 0) return;

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }



        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A category change re-runs the query unless nothing was removed, as with the first
            // selection set during filling.
            if (e.RemovedItems.Count == 0) return;

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }



        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            // Opens the category popup in search mode. When it returns true, the category combo is
            // set to the popup's returned code and the query runs again.
            ProductCategoryPopUpWindow wnd = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            wnd.Owner = this.Owner;
            bool? dl = wnd.ShowDialog();
            if (dl == true)
            {
                cmbProductCategory.SelectedValue = wnd.Code2_Sub_Result;
                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }



        private void cmbProductCategory2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            // Stores the chosen group in form settings for the next session. When the selection is
            // null, the stored value is written back unchanged.
            if (cmbProductCategory2.SelectedValue != null)
            {
                m_cfgForm.SetValue("로트상품재고현황_상품그룹1", cmbProductCategory2.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("로트상품재고현황_상품그룹1", m_cfgForm.GetValue("로트상품재고현황_상품그룹1", "-1"));
            }

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }



        private void cmbProductCategory3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            // Same as the first group combo, but for the second group setting key.
            if (cmbProductCategory3.SelectedValue != null)
            {
                m_cfgForm.SetValue("로트상품재고현황_상품그룹2", cmbProductCategory3.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("로트상품재고현황_상품그룹2", m_cfgForm.GetValue("로트상품재고현황_상품그룹2", "-1"));
            }

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }



        private void fbProduct_AfterFind(object sender, bool succ)
        {
            // A successful finder search re-runs the query; a failed one only clears the grid.
            if (succ == true)
            {
                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
            else
            {
                this.dataGrid1.ItemsSource = null;
            }
        }


        /// <summary>
        /// 설정된 상품검색창 종류와 현재 검색 파라미터가 다르면 설정에 맞는 파라미터로 교체
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {

            // The current parameter type is identified by its ToString text, which with object's
            // default ToString is the nested type's full name joined by '+'. Parameters are
            // replaced only when they belong to one of the other two finder types, so matching
            // parameters are kept as they are.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")) == true)
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
                {
                    ProductDalvazoFindWindow.Params newparam = new ProductDalvazoFindWindow.Params("");
                    newparam.IsAllowMultiSelect = true;     //여러개 선택
                    newparam.IsShowBoxData = false;          //박스정보 보기
                    newparam.IsShowSetData = false;          //세트정보 보기
                    newparam.IsMultiQtyView = false;         //세트가 다른 상품 수량 보기
                    newparam.IsStockReportYn = true;    //재고현황 조회 여부
                    this.fbProduct.Parms = newparam;
                }
            }
            else
            {
                if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
                {
                    if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                    {
                        ProductFindWindow.Params newparam = new ProductFindWindow.Params("");
                        newparam.IsAllowMultiSelect = true;     //여러개 선택
                        newparam.IsShowBoxData = false;          //박스정보 보기
                        newparam.IsShowSetData = false;          //세트정보 보기
                        newparam.IsMultiQtyView = false;         //세트가 다른 상품 수량 보기
                        newparam.IsStockReportYn = true;    //재고현황 조회 여부
                        this.fbProduct.Parms = newparam;
                    }
                }
                else
                {
                    if (fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                    {
                        ProductInformalFindWindow.Params newparam = new ProductInformalFindWindow.Params("");
                        newparam.IsAllowMultiSelect = true;     //여러개 선택
                        newparam.IsShowBoxData = false;          //박스정보 보기
                        newparam.IsShowSetData = false;          //세트정보 보기
                        newparam.IsMultiQtyView = false;         //세트가 다른 상품 수량 보기
                        newparam.IsStockReportYn = true;    //재고현황 조회 여부
                        this.fbProduct.Parms = newparam;
                    }
                }
            }
        }


        private void dataGrid1_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
            // Fills the unbound type-name column from the row's in_type value. Values 1 to 5 map
            // to fixed labels, and null or any other value gives an empty string.
            if (e.IsGetData && (e.Column == col1_typename))
            {
                string returnVal = string.Empty;

                if (e.GetListSourceFieldValue("in_type") != DBNull.Value)
                {
                    int _kind = Convert.ToInt32(e.GetListSourceFieldValue("in_type"));
                    if (_kind == 1) returnVal = "매입";
                    else if (_kind == 2) returnVal = "창고이동";
                    else if (_kind == 3) returnVal = "재고조정";
                    else if (_kind == 4) returnVal = "매출반품";
                    else if (_kind == 5) returnVal = "생산";

                }

                e.Value = returnVal;
            }
        }
    }
}

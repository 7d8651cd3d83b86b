/*
 * Lists stock correction entries from stock_edit for a date range and the chosen office,
 * storehouse, rack, product and direction filters, and lets the user print, export, edit or delete
 * them. The filter combos cascade: office refills storehouses, storehouse refills racks, and rack
 * refills rack cases, and most filter changes clear the grid so stale rows are not shown.
 * RefreshSheet builds the SQL, loads m_dtTable and binds it. When the stock-raising or serial
 * add-ons are on, it fills the placeholder stockno and serialno columns from separate queries,
 * keeping the serial rows in m_dtTableSerial. Delete reads that cached serial table, so a refresh
 * must run first; it then reverses the stock quantity and the serial and stock-raising history for
 * each row. Edit opens a single-row or multi-row window depending on how many rows are selected.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using J3Main.Stockrasing;
using J3Main.SerialAndDate;
using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// StockDailyEditListReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class StockDailyEditListReportUC : MdiChildCommon
    {
        /// <summary>
        /// Rows from the last successful RefreshSheet, also used as the grid's ItemsSource. Delete
        /// and edit refuse to run while it is null, and it is only assigned inside RefreshSheet.
        /// </summary>
        DataTable m_dtTable = null;
        /// <summary>
        /// Per-user form settings keyed by this class's type name. They are handed to LoadedCommon
        /// and ClosingCommon, and their ID keys the grid settings.
        /// </summary>
        IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout settings that InitSpread applies through SetMjStyle.
        /// </summary>
        IConfigManager m_cfgGrid;
        /// <summary>
        /// Serial rows loaded by RecDelete's partner RefreshSheet when the serial add-on is on.
        /// RecDelete selects from this table to find the serials that belong to a deleted row, so
        /// delete depends on a prior refresh made with the same add-on setting.
        /// </summary>
        DataTable m_dtTableSerial = null;

        /// <summary>
        /// The grid config is looked up with the form config's ID, so the form config must be
        /// loaded first.
        /// </summary>
        public StockDailyEditListReportUC()
        {
            this.InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        /// <summary>
        /// If InitControls returns false, which happens only when LoadedCommon fails, the window
        /// closes before the user can work with it.
        /// </summary>
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            if(InitControls() == false) Close();
        }

        /// <summary>
        /// Saves the form state first and then the grid layout, so column changes the user made
        /// come back the next time the window opens.
        /// </summary>
        private void MdiChildCommon_Closing(object sender, ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        /// <summary>
        /// The function keys simulate clicks on the toolbar buttons, so the same permission checks
        /// and validation run as with the mouse. Each key acts only when no modifier is held; F6 is
        /// caught but does nothing.
        /// </summary>
        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch(e.Key)
            {
                case Key.F3:
                    if(e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        J3Main.Modules.ControlsUtil.PerformClick(btnEdit);
                    }
                    break;
                case Key.F4:
                    if(e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        J3Main.Modules.ControlsUtil.PerformClick(btnDel);
                    }
                    break;
                case Key.F5:
                    if(e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
                    }
                    break;
                case Key.F6:
                    break;
                case Key.F7:
                    if(e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        J3Main.Modules.ControlsUtil.PerformClick(btnPrint);
                    }
                    break;
                case Key.F8:
                    if(e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        J3Main.Modules.ControlsUtil.PerformClick(btnExcel);
                    }
                    break;
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs the print permission. Without it an information message is shown and
            // nothing is printed.
            if(GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true) == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068, "");
                return;
            }

            var printContent = new MjDataGridPrintContent();

            printContent.Header.Title = Title;
            printContent.Header.LeftText = GVar.LoginUser.OfficeName;
            // The centre header shows the two dates of dtpDate, the same range RefreshSheet puts
            // into its WHERE clause. The header does not re-query, so it describes whatever the
            // grid currently holds.
            printContent.Header.CenterText = Properties.Resources.Str04545 + " " + dtpDate.SelectedDate1.ToShortDateString() + " ~ " + dtpDate.SelectedDate2.ToShortDateString() + ")";

            printContent.IsLandscape = true;
            // Prints the grid as it is bound now, in landscape, with no new query.
            dataGrid1.PrintDialog(printContent, false);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Exports the grid's current contents using the fixed option flags passed to
            // GMod.ExportToExcel.
            GMod.ExportToExcel(dataGrid1, false, "", false, false, false, true);
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The search box's query event goes through btnQuery, the same path as F5.
        /// </summary>
        private void searchManageBox_Query(object sender, EventArgs e)
        {
            J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Fills the filter controls in dependency order: offices, then storehouses, then racks and
        /// rack cases. It then sets up the product finder and the grid. It returns false only when
        /// LoadedCommon fails, and the caller then closes the window.
        /// </summary>
        bool InitControls()
        {
            if(LoadedCommon(m_cfgForm) == false) return false;

            FillComboBoxUtil.Fill(cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true), FillComboBoxUtil.TopItemType.ALL);

            // With the offices-director add-on, the office list is requested with 1 as the second
            // argument instead of 0. In both cases the login user's office is preselected.
            if(GVar.ConfigDB.AddonOfficesDirector)
            {
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }
            else
            {
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }
            #region 재고조회 권한이 없는 직원은 개별지점에서만 재고조회 가능하도록 설정
            // 마스터 권한이 아니고 지점이 2개이상인경우 무조건 사업장권한
            if(GVar.LoginUser.IsAdmin == false && OfficesTable.GetCountAll(GVar.Db) > 1 && GVar.Auth.AllOfficeStockView == false)
            {
                // The explanation prompt appears only while this PC setting is true, which is the
                // default. Answering Yes stores false so the prompt does not come back. Either way
                // the office combo is disabled below.
                if(bool.Parse(GVar.ConfigPC.GetValue("재고조회 권한설명", true.ToString())))
                {
                    var result = MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04904, GVar.LoginUser.UserName, Properties.Resources.Str04901));
                    if(result == MessageBoxResult.Yes)
                    {
                        // 메세지 나타나지 않게
                        GVar.ConfigPC.SetValue("재고조회 권한설명", false.ToString());
                    }
                }
                // A disabled combo keeps the preselected login office, so RefreshSheet's office
                // filter stays on that office for this user.
                cmbOffice.IsEnabled = false;
            }
            #endregion
            // Storehouses are filled for the login office, not for what the office combo shows.
            // cmbOffice_SelectionChanged refills them when the office changes later.
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.StoreHouseCode);

            if(GVar.ConfigDB.AddonWms)
            {
                dck_Rack.Visibility = Visibility.Visible;
                // Racks come from the login user's storehouse, with 0 preselected. The rack case
                // fill on the next lines reads the rack combo's SelectedValue just set here, so
                // these two fills must stay in this order.
                FillComboBoxUtil.Fill(cmbRack, WmsRackTable.GetFillComboBoxData(GVar.LoginUser.StoreHouseCode), FillComboBoxUtil.TopItemType.ALL, 0);

                dck_RackCase.Visibility = Visibility.Visible;
                FillComboBoxUtil.Fill(cmbRackCase, WmsRackCaseTable.GetFillComboBoxData((int)cmbRack.SelectedValue), FillComboBoxUtil.TopItemType.ALL, 0);
            }

            // The keys are not read anywhere. RefreshSheet uses only SelectedIndex: 0 applies no
            // filter, 1 keeps qty > 0, and 2 keeps qty < 0.
            var items = new List<KeyValuePair<int, string>>();

            items.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00428));           // 수량 전체
            items.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str01296));            // 입고만
            items.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str01295));           // 출고만

            cmbSelectInOut.ItemsSource = items;
            cmbSelectInOut.SelectedIndex = 0;

            if(GVar.ConfigDB.AddonExpirationDate2)
            {
                // The expiry-date button is shown only with the second expiration-date add-on.
                btnExpriyDate.Visibility = Visibility.Visible;
            }

            #region 상품검색창 선택

            // Two PC settings choose the product finder, and the first one takes precedence.
            // Otherwise the second picks between the regular and the informal finder. All three
            // variants get the same options (multi-select on, box, set and multi-qty data off,
            // stock report mode on). fbProduct_GotFocus repeats the same choice later.
            if(bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                var parm = new ProductDalvazoFindWindow.Params("");
                parm.IsAllowMultiSelect = true;
                parm.IsShowBoxData = false;
                parm.IsShowSetData = false;
                parm.IsMultiQtyView = false;
                parm.IsStockReportYn = true;

                fbProduct.Parms = parm;
            }
            else
            {
                if(bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
                {
                    var parm = new ProductFindWindow.Params("");
                    parm.IsAllowMultiSelect = true;
                    parm.IsShowBoxData = false;
                    parm.IsShowSetData = false;
                    parm.IsMultiQtyView = false;
                    parm.IsStockReportYn = true;

                    fbProduct.Parms = parm;
                }
                else
                {
                    var parm = new ProductInformalFindWindow.Params("");
                    parm.IsAllowMultiSelect = true;
                    parm.IsShowBoxData = false;
                    parm.IsShowSetData = false;
                    parm.IsMultiQtyView = false;
                    parm.IsStockReportYn = true;

                    fbProduct.Parms = parm;
                }
            }
            #endregion
            // ● 스프레드 초기화
            InitSpread();

            return true;
        }

        /// <summary>
        /// Applies the saved grid style and then adjusts formats, summaries, column visibility and
        /// custom headers to the current DB configuration. Field names used here must match the
        /// aliases in RefreshSheet's SELECT.
        /// </summary>
        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL, MjWpfControls.MjDataGrid.CustomSummaryType.None);

            // Decimal places for price, quantity and amount come from the DB configuration. Footer
            // sums exist only for qty and sum_Amt.
            dataGrid1.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptPriceDecNum, false);
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false);
            dataGrid1.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.SetColumnTypeNumber("sum_Amt", GVar.ConfigDB.OptAmtDecNum, false);
            dataGrid1.AddTotalSummary("sum_Amt", GVar.ConfigDB.OptAmtDecNum, DevExpress.Data.SummaryItemType.Sum);

            // The creator and updater columns each get their own item list from separate calls, so
            // the employee codes stored in the row display as names.
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

            if(GVar.ConfigDB.AddonSerialManager == false)
            {
                // When the serial add-on is off, RefreshSheet also leaves serialno out of the
                // SELECT, so the column is hidden rather than shown empty.
                dataGrid1.SetColumnHidden("serialno", true);
            }

            if(GVar.ConfigDB.AddonStockraising == false)
            {
                dataGrid1.SetColumnHidden("stockno", true);
            }
            else
            {
                // With the add-on on, stockno is only offered in the column chooser; whether it is
                // visible is left to the saved layout.
                dataGrid1.Columns.GetColumnByFieldName("stockno").ShowInColumnChooser = true;
            }
                if (GVar.ConfigDB.AddonWms == false)
            {
                // Without WMS the rack name columns are both hidden and removed from the chooser,
                // so the user cannot bring back columns that the query never fills.
                dataGrid1.Columns.GetColumnByFieldName("rname").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("rname").ShowInColumnChooser = false;

                dataGrid1.Columns.GetColumnByFieldName("rcname").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("rcname").ShowInColumnChooser = false;
            }

            // Headers for user_define1..10 come from the DB settings with the matching index. For
            // example, if the setting for index 3 is empty, user_define3 gets the resource text
            // followed by "3".
            for(int i = 1; i <= 10; i++)
            {
                string setColumnValue = GVar.ConfigDB.GetValue("상품추가항목명칭_" + i, "");

                if(setColumnValue != string.Empty)
                {
                    dataGrid1.Columns["user_define" + i].Header = setColumnValue;
                }
                else
                {
                    dataGrid1.Columns["user_define" + i].Header = Properties.Resources.Str01794 + i;
                }
            }
        }

        /// <summary>
        /// Makes text safe to embed in a quoted SQL literal. Null becomes empty, each backslash is
        /// doubled, and each single quote is doubled. For example, a'b\c becomes a''b\\c.
        /// </summary>
        private static string EscapeSqlText(string text)
        {
            return (text ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Rebuilds the whole query from the current filters, loads it into m_dtTable, fills
        /// stockno and serialno from extra queries when their add-ons are on, and binds the result.
        /// The wait cursor is restored on both the success path and the query-failure path.
        /// </summary>
        void RefreshSheet(bool isSkipMsgBox = false)
        {
            this.Cursor = System.Windows.Input.Cursors.Wait;

            string szSQL = string.Empty;
            // The aliases must match the grid field names. sum_Amt is computed per row as
            // price*qty, so for price 1500 and qty -4 it is -6000; outgoing corrections therefore
            // lower the footer sum.
            szSQL += " SELECT se.nidx, se.dealdate, se.pcode, p.name AS pname, p.code1 As pcode1, p.code2 AS pcode2, p.pce_bcode1, p.norm, se.scode, sh.name AS storehouse, se.price AS buyprice, se.qty, se.price*se.qty AS sum_Amt, se.remarks";
            szSQL += " , se.data_created, se.data_creator";
            // ocode is selected because RecDelete reads it from the row when reversing stock.
            szSQL += " , se.data_updated, se.data_updater, se.ocode";
            if(GVar.ConfigDB.AddonSerialManager)
            {
                // Empty placeholder column that the serial block below overwrites. Without it, the
                // later assignments to the serialno cell would have no column to write to.
                szSQL += ", '' as serialno";
            }

            if(GVar.ConfigDB.AddonStockraising)
            {
                // Empty placeholder that the stock-raising block below fills with stock numbers.
                szSQL += ", '' as stockno";
            }

            if(GVar.ConfigDB.AddonWms)
            {
                // rcode and rccode are selected because RecDelete parses both from the row when
                // WMS is on.
                szSQL += ", wr.name AS rname, se.rcode";
                szSQL += ", wrc.name AS rcname, se.rccode";
            }
            szSQL += ", p.user_define1";
            szSQL += ", p.user_define2";
            szSQL += ", p.user_define3";
            szSQL += ", p.user_define4";
            szSQL += ", p.user_define5";
            szSQL += ", p.user_define6";
            szSQL += ", p.user_define7";
            szSQL += ", p.user_define8";
            szSQL += ", p.user_define9";
            szSQL += ", p.user_define10";
            // These are inner joins, so entries whose product, storehouse or product category row
            // is missing do not appear. The category join is needed for the pc.code2 filter.
            szSQL += " FROM stock_edit AS se";
            szSQL += " INNER JOIN product_m AS p ON (se.pcode = p.code)";
            szSQL += " INNER JOIN storehouses AS sh ON (se.scode = sh.code)";
            szSQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";

            if(GVar.ConfigDB.AddonOfficesDirector)
            {
                // With the director add-on, only entries from offices linked to the login office
                // through office_x_office are returned.
                szSQL += " INNER JOIN office_x_office ox ON (se.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + ")";
            }
            if(GVar.ConfigDB.AddonWms)
            {
                // With WMS on, an entry also needs a matching rack and rack case to appear.
                szSQL += " INNER JOIN wms_rack AS wr ON (se.rcode = wr.code)";
                szSQL += " INNER JOIN wms_rack_case AS wrc ON (se.rccode = wrc.code)";
            }
            // BETWEEN includes both ends, so entries dated on either boundary day are listed.
            szSQL += $" WHERE se.dealdate BETWEEN '{dtpDate.Text1:yyyy-MM-dd}' AND '{dtpDate.Text2:yyyy-MM-dd}'";
            // Index 0 of each filter combo is treated as no filter. Any other selection adds an
            // equality filter on its code, the same as for storehouse, rack and rack case below.
            if(cmbOffice.SelectedIndex > 0)
            {
                szSQL += " AND se.ocode = " + cmbOffice.SelectedValue;
            }

            if(cmbStoreHouses.SelectedIndex > 0)
            {
                szSQL += " AND se.scode = " + cmbStoreHouses.SelectedValue;
            }
            if(GVar.ConfigDB.AddonWms)
            {
                if(cmbRack.SelectedIndex > 0)
                {
                    szSQL += " AND se.rcode = " + cmbRack.SelectedValue;
                }
                if(cmbRackCase.SelectedIndex > 0)
                {
                    szSQL += " AND se.rccode = " + cmbRackCase.SelectedValue;
                }
            }
            // Product filters take this precedence: a multi-select finder result wins; otherwise a
            // positive single product code is used; name and category filters apply only when
            // there is no product code.
            if(fbProduct.ResultMutiCode == ""|| fbProduct.ResultMutiCode == null)
            {
                // A non-empty Code must be numeric because int.Parse throws otherwise. A code of 0
                // or below falls through to the name and category filters.
                if(fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    szSQL += " AND se.pcode = " + int.Parse(fbProduct.Code);
                }
                else
                {
                    // 품명으로 검색?
                    if(fbProduct.Text != string.Empty)
                    {
                        // No wildcards are added, so the name must match the whole LIKE pattern
                        // unless the user types % or _ themselves.
                        szSQL += " AND p.name LIKE '" + EscapeSqlText(fbProduct.Text) + "'";
                    }

                    // 물품분류 체크?
                    if(cmbProductCategory.SelectedIndex > 0)
                    {
                        // Prefix match on the category's code2. For example, a selected value of
                        // 01 matches 01 and 0102, but not 1001.
                        szSQL += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue + "%'";
                    }
                }
            }
            else
            {
                // The multi-code result is appended straight after the column name, so it must
                // carry its own operator as well as its operand.
                szSQL += $" AND se.pcode {fbProduct.ResultMutiCode}";
            }
            // 전체수량, 입고만, 출고만
            if(cmbSelectInOut.SelectedIndex > 0)
            {
                // Rows with qty exactly 0 appear only when no direction filter is chosen.
                szSQL += (cmbSelectInOut.SelectedIndex == 1) ? " AND se.qty > 0" : " AND se.qty < 0";
            }

            if(!string.IsNullOrEmpty(tbSearchRemarks.Text))
            {
                szSQL += " AND se.remarks LIKE '%" + EscapeSqlText(tbSearchRemarks.Text) + "%'";
            }

            if(GVar.ConfigDB.AddonWms)
            {
                // nidx is the last sort key so rows with identical dates, products and locations
                // keep a fixed order. The WMS variant also sorts by rack and rack case.
                szSQL += " ORDER BY se.dealdate, p.name, p.norm, se.pcode, se.scode, se.rcode, se.rccode, se.nidx";
            }
            else
            {
                szSQL += " ORDER BY se.dealdate, p.name, p.norm, se.pcode, se.scode, se.nidx";
            }

            try
            {
                // If this throws, m_dtTable keeps the previous result and the grid stays bound to
                // it.
                m_dtTable = GVar.Db.GetDataTable(szSQL);
            }
            catch(Exception err)
            {
                GMod.ExceptionCommon(err, true);
                this.Cursor = System.Windows.Input.Cursors.Arrow;
                return;
            }

            // An empty result still gets bound below, so the grid clears instead of showing the
            // previous rows.
            if(m_dtTable.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false, 1000);
            }

            // Makes nidx the table's primary key.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "nidx");
            #region stockRaising
            if (GVar.ConfigDB.AddonStockraising)
            {
                // Both adjustment types are loaded in one query, with no date or office filter,
                // and then matched to the listed rows in memory.
                StockType typeB = StockType.AdjustBuy;
                StockType typeS = StockType.AdjustSale;

                szSQL = "SELECT sm.midx, sd.seq, sd.slip_midx, sd.slip_seq, sd.ccode, sm.scode, sm.pcode, sm.stockno, sm.total, sd.stype";
                szSQL += " FROM stock_raising_m AS sm";
                szSQL += " INNER JOIN stock_raising_d AS sd ON sm.midx = sd.midx";
                szSQL += " WHERE";
                szSQL += $" sd.slip_type in ({(int)typeB}, {(int)typeS}) AND sd.slip_seq = 0";

                DataTable dt = GVar.Db.GetDataTable(szSQL);

                if (dt.Rows.Count != 0)
                {
                    for (int i = 0; i < m_dtTable.Rows.Count; i++)
                    {
                        List<string> stockNoArr = new List<string>();
                        int slipMidx = Convert.ToInt32(m_dtTable.Rows[i]["nidx"]);
                        int slipSeq = 0;
                        int pcode = Convert.ToInt32(m_dtTable.Rows[i]["pcode"]);

                        // Matches on the entry's nidx as slip_midx, slip_seq 0 and the product
                        // code. The slip type is not matched, so details of either adjustment type
                        // count.
                        var dr = dt.Select($"slip_midx = {slipMidx} and slip_seq = {slipSeq} and pcode = {pcode}").ToList();
                        if (dr.Count > 0)
                        {
                            foreach (var item in dr)
                            {
                                // Find returns null when no equal string is in the list, so each
                                // stock number is added only once.
                                if (string.IsNullOrEmpty(stockNoArr.Find(t => t.Equals(item["stockno"]))))
                                {
                                    stockNoArr.Add(item["stockno"].ToString());
                                }
                            }

                            if (stockNoArr.Count == 1)
                            {
                                m_dtTable.Rows[i]["stockno"] = stockNoArr[0];
                            }
                            else if (stockNoArr.Count > 1)
                            {
                                string johlibbaNo = "";
                                // The count shown is the number of matched detail rows minus one,
                                // not the number of distinct stock numbers. For example, detail
                                // rows with numbers A, A, B give "A 외 2 건".
                                johlibbaNo = $"{stockNoArr[0]} 외 {dr.Count - 1} 건";

                                m_dtTable.Rows[i]["stockno"] = johlibbaNo;
                            }
                        }
                    }
                }
            }
            #endregion
            #region serial
            if (GVar.ConfigDB.AddonSerialManager)
            {
                //입고 시리얼
                szSQL = "SELECT s.serialno, s.pcode, sd.slip_seq, sd.slip_midx, sd.slip_type, sd.midx, sd.seq";
                szSQL += " FROM serial_m AS s";
                szSQL += " INNER JOIN serial_d AS sd ON s.midx = sd.midx";
                szSQL += " WHERE";
                szSQL += " sd.slip_type = 3";
                if (cmbOffice.SelectedIndex > 0)
                {
                    szSQL += " AND sd.ocode = " + cmbOffice.SelectedValue;
                }

                if (cmbStoreHouses.SelectedIndex > 0)
                {
                    szSQL += " AND sd.scode = " + cmbStoreHouses.SelectedValue;
                }
                szSQL += "  AND s.out_yn = 0";
                szSQL += " UNION ALL ";

                szSQL += "SELECT s.serialno, s.pcode, sd.slip_seq, sd.slip_midx, sd.slip_type, sd.midx, sd.seq";
                szSQL += " FROM serial_m AS s";
                szSQL += " INNER JOIN serial_d AS sd ON s.midx = sd.midx";
                szSQL += " WHERE";
                szSQL += " sd.slip_type = 13";
                if (cmbOffice.SelectedIndex > 0)
                {
                    szSQL += " AND sd.ocode = " + cmbOffice.SelectedValue;
                }

                if (cmbStoreHouses.SelectedIndex > 0)
                {
                    szSQL += " AND sd.scode = " + cmbStoreHouses.SelectedValue;
                }
                szSQL += "  AND s.out_yn = 1";
                szSQL += " UNION ALL ";

                szSQL += "SELECT s.serialno, s.pcode, sd.slip_seq, sd.slip_midx, sd.slip_type, sd.midx, sd.seq";
                szSQL += " FROM serial_m AS s";
                szSQL += " INNER JOIN serial_d AS sd ON s.midx = sd.midx";
                szSQL += " WHERE";
                szSQL += " sd.slip_type = 7";
                if (cmbOffice.SelectedIndex > 0)
                {
                    szSQL += " AND sd.ocode = " + cmbOffice.SelectedValue;
                }

                if (cmbStoreHouses.SelectedIndex > 0)
                {
                    szSQL += " AND sd.scode = " + cmbStoreHouses.SelectedValue;
                }
                szSQL += "  AND s.out_yn = 0";
                szSQL += " UNION ALL ";

                szSQL += "SELECT s.serialno, s.pcode, sd.slip_seq, sd.slip_midx, sd.slip_type, sd.midx, sd.seq";
                szSQL += " FROM serial_m AS s";
                szSQL += " INNER JOIN serial_d AS sd ON s.midx = sd.midx";
                szSQL += " WHERE";
                szSQL += " sd.slip_type = 17";
                if (cmbOffice.SelectedIndex > 0)
                {
                    szSQL += " AND sd.ocode = " + cmbOffice.SelectedValue;
                }

                if (cmbStoreHouses.SelectedIndex > 0)
                {
                    szSQL += " AND sd.scode = " + cmbStoreHouses.SelectedValue;
                }
                szSQL += "  AND s.out_yn = 1";

                // Kept in the field because RecDelete looks up the serials of a deleted row here
                // instead of querying again.
                m_dtTableSerial = GVar.Db.GetDataTable(szSQL);

                if (m_dtTableSerial != null)
                {
                    for (int i = 0; i < m_dtTable.Rows.Count; i++)
                    {
                        List<string> tempSerial = new List<string>();
                        int slipMidx = Convert.ToInt32(m_dtTable.Rows[i]["nidx"]);
                        int slipSeq = 0;
                        int pcode = Convert.ToInt32(m_dtTable.Rows[i]["pcode"]);

                        // Same matching as the stock-raising block: the entry's nidx as slip_midx,
                        // seq 0 and the product code.
                        var dr = m_dtTableSerial.Select($"slip_midx = {slipMidx} and slip_seq = {slipSeq} and pcode = {pcode}").ToList();
                        if (dr.Count > 0)
                        {
                            foreach (var item in dr)
                            {
                                if (string.IsNullOrEmpty(tempSerial.Find(t => t.Equals(item["serialno"]))))
                                {
                                    tempSerial.Add(item["serialno"].ToString());
                                }
                            }

                            if (tempSerial.Count == 1)
                            {
                                m_dtTable.Rows[i]["serialno"] = tempSerial[0];
                            }
                            else if (tempSerial.Count > 1)
                            {
                                string serialno = "";
                                // As with stock numbers, the suffix counts matched rows minus one.
                                // Two rows carrying the same serial give a single serial, with no
                                // suffix.
                                serialno = $"{tempSerial[0]} 외 {dr.Count - 1} 건";

                                m_dtTable.Rows[i]["serialno"] = serialno;
                            }
                        }
                    }
                }
            }
            #endregion

            // Binds the table, moves focus to the grid and restores the normal cursor.
            dataGrid1.ItemsSource = m_dtTable;

            dataGrid1.Focus();

            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Opens the category search popup. On OK it selects the returned code2 and clears the grid
        /// so old results are not mistaken for the new filter.
        /// </summary>
        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            var parm = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            parm.Owner = Owner;

            if(parm.ShowDialog() == true)
            {
                cmbProductCategory.SelectedValue = parm.Code2_Sub_Result;
                dataGrid1.ItemsSource = null;
            }
        }

        /// <summary>
        /// Any product finder result clears the grid, whether or not the search succeeded.
        /// </summary>
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            dataGrid1.ItemsSource = null;
        }

        /// <summary>
        /// Only returns, so changing the category combo itself leaves the grid's current rows in
        /// place; the same holds for the load place and in/out handlers.
        /// </summary>
        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(e.RemovedItems.Count == 0)
            {
                return;
            }
        }

        private void dataview_CellMerge(object sender, CellMergeEventArgs e)
        {
        }

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // No removed items means the combo is being filled for the first time, so the cascade
            // below is skipped.
            if(e.RemovedItems.Count == 0)
            {
                return;
            }

            dataGrid1.ItemsSource = null;

            // The cast requires SelectedValue to be a boxed int. Storehouses are refilled for the
            // new office with the login user's storehouse preselected.
            int officeCode = (int)cmbOffice.SelectedValue;

            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(officeCode), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.StoreHouseCode);
        }

        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(e.RemovedItems.Count == 0)
            {
                return;
            }

            dataGrid1.ItemsSource = null;

            // Only the rack list is refilled here. The rack case list follows through
            // cmbRack_SelectionChanged when the rack selection changes.
            if(GVar.ConfigDB.AddonWms && cmbStoreHouses.SelectedValue != null)
            {
                int storeHouseCode = int.Parse(cmbStoreHouses.SelectedValue.ToString());

                FillComboBoxUtil.Fill(cmbRack, WmsRackTable.GetFillComboBoxData(storeHouseCode), FillComboBoxUtil.TopItemType.ALL, 0);
            }
        }

        private void cmbRack_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(e.RemovedItems.Count == 0)
            {
                return;
            }

            dataGrid1.ItemsSource = null;

            if(GVar.ConfigDB.AddonWms && cmbRack.SelectedValue != null)
            {
                // Rack cases are refilled for the newly chosen rack with 0 preselected.
                int rackCode = int.Parse(cmbRack.SelectedValue.ToString());

                FillComboBoxUtil.Fill(cmbRackCase, WmsRackCaseTable.GetFillComboBoxData(rackCode), FillComboBoxUtil.TopItemType.ALL, 0);
            }
        }

        private void cmbRackCase_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(e.RemovedItems.Count == 0)
            {
                return;
            }

            // Clears the grid so its rows never stand for a rack case other than the one now
            // selected.
            dataGrid1.ItemsSource = null;
        }

        private void cmbLoadPlace_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(e.RemovedItems.Count == 0)
            {
                return;
            }
        }

        private void cmbSelectInOut_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(e.RemovedItems.Count == 0)
            {
                return;
            }
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // Without delete permission the whole window closes, not just this action.
            if(GVar.Auth.CheckAuth(GetType().Name, AuthorityType.DEL) == false)
            {
                Close();
                return;
            }

            // 선탣확인
            if(m_dtTable == null || dataGrid1.ItemsSource == null || dataGrid1.SelectedItems.Count == 0)
            {
                // 선택이 안 돼있습니다. 확인해주세요
                System.Windows.MessageBox.Show(Properties.Resources.MSG_DEL_SELECT, GMod.GetApplicationProductName());
                dataGrid1.Focus();
                return;
            }
            // 선택한 물품의 거래날짜 <= 마감일자 체크
            if(DateTime.Compare((DateTime.Parse(dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "dealdate").ToString())), GVar.ConfigDB.LastClosingDate) <= 0)
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str06698 + "\n" + Properties.Resources.Str06699, GMod.GetApplicationProductName());
                dataGrid1.Focus();
                return;
            }
            // With the serial add-on, every selected row is checked against the four slip types,
            // using its nidx and seq 0. Any row that fails stops the whole delete before the
            // confirmation prompt.
            if(GVar.ConfigDB.AddonSerialManager)
            {
                List<int> slipType = new List<int>();
                slipType.Add((int)SlipType.입고);
                slipType.Add((int)SlipType.출고);
                slipType.Add((int)SlipType.재고조정입고);
                slipType.Add((int)SlipType.재고조정출고);

                foreach(var item in dataGrid1.SelectedItems)
                {
                    if(SerialAndDate.Utill.CheckIsValid(Convert.ToInt32(((DataRowView)item)["nidx"].ToString()), 0, slipType) == false)
                    {
                        MessageBox.Show("사용중인 시리얼이 있습니다.");
                        return;
                    }
                }
            }
            #region stockRaising
            // The stock-raising type comes from the sign of qty: negative means AdjustSale, while
            // zero or positive means AdjustBuy. DataEdit and RecDelete use the same rule.
            if(GVar.ConfigDB.AddonStockraising)
            {
                foreach(DataRowView rowView in dataGrid1.SelectedItems)
                {
                    StockType type = StockType.AdjustBuy;
                    if(GMod.ConvertDbToDouble(rowView["qty"]) < 0)
                    {
                        type = StockType.AdjustSale;
                    }
                    if(StockRasingUtill.CheckUsingData((int)type, GMod.ConvertToInt(rowView["nidx"])) == true)
                    {
                        MessageBox.Show("사용중인 축산물이력이 있어 수정 및 삭제가 불가능 합니다");
                        return;
                    }
                }
            }
            #endregion
            // The confirmation comes after all checks, so nothing is deleted when any selected row
            // fails a check.
            if(MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, GMod.GetApplicationProductName()) == MessageBoxResult.No)
            {
                dataGrid1.Focus();
                return;
            }

            // Each row is deleted on its own and RecDelete's result is ignored. A row that fails
            // shows its own message and the loop moves on to the next one.
            foreach(DataRowView rowView in dataGrid1.SelectedItems)
            {
                RecDelete(rowView);
            }

            // SelectedItems still holds the pre-refresh selection here, so the success message
            // appears whenever rows were selected, even if some of them failed.
            if(dataGrid1.SelectedItems.Count > 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, false, 1000);
            }

            // Reloads the list so deleted rows disappear and the serial and stock-raising caches
            // match the database again.
            RefreshSheet(true);
        }

        /// <summary>
        /// Deletes one stock_edit entry and undoes its effects in this order: serial checks, row
        /// delete, stock quantity reversal, serial history, stock-raising detail. It returns false
        /// only when a serial check or the row delete fails. Once the row is deleted, the later
        /// steps run without further checks.
        /// </summary>
        private bool RecDelete(DataRowView _rowView)
        {

            string nidx = _rowView["nidx"].ToString();
            int pcode = int.Parse(_rowView["pcode"].ToString());
            int scode = int.Parse(_rowView["scode"].ToString());

            #region 시리얼 unuse
            if(GVar.ConfigDB.AddonSerialManager)
            {
                string szSQL = string.Empty;
                // Relies on m_dtTableSerial from the last refresh and uses the same nidx, seq 0
                // and pcode key that RefreshSheet matched on.
                var dr = m_dtTableSerial.Select($"slip_midx = {nidx} and slip_seq = {0} and pcode = {pcode}").ToList();
                string serial = string.Empty;

                foreach(var item in dr)
                {
                    // Reads the slip type of the serial's latest history entry, the one with the
                    // highest seq.
                    szSQL = $"SELECT d.slip_type FROM serial_d AS d WHERE d.midx = {item["midx"]} ORDER BY d.seq DESC LIMIT 1";

                    string type = GVar.Db.ExecuteScalar(szSQL);
                    if(Convert.ToInt32(type) != (int)SlipType.입고 && Convert.ToInt32(type) != (int)SlipType.출고)
                    {
                        serial = serial + item["serialno"]?.ToString() + ", ";
                    }

                    // Any history entry for this serial other than 입고 or 출고 makes the serial
                    // undeletable. The method then returns before the stock_edit row is touched.
                    szSQL = $"SELECT COUNT(d.midx) AS cnt FROM serial_d AS d WHERE d.midx = {item["midx"]} AND d.slip_type NOT IN ({(int)SlipType.입고}, {(int)SlipType.출고})";

                    if(Convert.ToInt32(GVar.Db.ExecuteScalar(szSQL)) > 0)
                    {
                        MessageBox.Show("삭제할 수 없는 시리얼이 포함되어있습니다.\n시리얼번호 : " + item["serialno"].ToString());
                        return false;
                    }
                }

                if(!string.IsNullOrEmpty(serial))
                {
                    System.Windows.MessageBox.Show("수정할 수 없는 내역이 포함되어있습니다.\n시리얼번호 : " + serial.Substring(0, serial.Length - 2));
                    return false;
                }
            }
            #endregion
            // 데이터 Delete (시리얼 검사를 통과한 뒤에 삭제해야 재고 복원이 빠지지 않음)
            if(GVar.Db.ExecuteDeleteN("stock_edit", "nidx", nidx) == 0)
            {
                System.Windows.MessageBox.Show(Properties.Resources.MSG_DEL_FAIL, GMod.GetApplicationProductName());

                return false;
            }
            // The WMS codes stay -1 when WMS is off and are passed that way to UpdateQty.
            int ocode = int.Parse(_rowView["ocode"].ToString());
            int rcode = -1;
            int rccode = -1;
            if(GVar.ConfigDB.AddonWms)
            {
                rcode = int.Parse(_rowView["rcode"].ToString());
                rccode = int.Parse(_rowView["rccode"].ToString());
            }

            double qty = double.Parse(_rowView["qty"].ToString());

            // A zero quantity changed no stock, so there is nothing to reverse. For example, qty
            // -12 is reversed with +12.
            if(qty != 0)
            {
                // 재고보정 수량만큼 다시 반대로 셋팅(예: 30으로 수정한건이 있다면, 원래 30으로 셋팅했었으니 재고를 -30으로 보정해줌)
                StockCurrentTable.UpdateQty(GVar.Db, pcode, qty * -1, scode, ocode, false, false, rcode, rccode);
            }
            #region // 시리얼 unuse
            if (GVar.ConfigDB.AddonSerialManager)
            {
                // For a negative quantity, each serial gets a new history entry with the opposite
                // slip type and its out_yn flipped, mapping 입고 to 출고, 재고조정입고 to 재고조정출고 and back.
                // For any other quantity the serial master row is deleted instead.
                var dr = m_dtTableSerial.Select($"slip_midx = {nidx} and slip_seq = {0} and pcode = {pcode}").ToList();

                for (int i = 0; i < dr.Count; i++)
                {
                    string szSQL = "";
                    if (qty < 0)
                    {
                        // The next seq is computed per serial master, so the reversal entry sorts
                        // after that serial's existing history.
                        int serialSeq = GVar.Db.GetNextSeq("serial_d", "seq", $"midx = {dr[i]["midx"].ToString()}");
                        // 출고
                        if (GMod.ConvertToInt(dr[i]["slip_type"].ToString()) == (int)SlipType.입고)
                        {
                            szSQL = $"INSERT INTO serial_d (midx, seq, ocode, scode, slip_type, slip_midx, slip_seq, data_created, data_creator) VALUES ({dr[i]["midx"].ToString()}, {serialSeq}, {ocode}, {scode}, {(int)SlipType.출고}, {dr[i]["midx"].ToString()}, {dr[i]["seq"].ToString()}, {"NOW()"}, {GVar.LoginUser.UserCode})";

                            GVar.Db.ExecuteNonQuery(szSQL);

                            szSQL = $"UPDATE serial_m AS s SET s.out_yn = 1 WHERE s.type = 0 AND s.midx = {dr[i]["midx"].ToString()}";

                            GVar.Db.ExecuteNonQuery(szSQL);
                        }
                        else if (GMod.ConvertToInt(dr[i]["slip_type"].ToString()) == (int)SlipType.재고조정입고)
                        {
                            szSQL = $"INSERT INTO serial_d (midx, seq, ocode, scode, slip_type, slip_midx, slip_seq, data_created, data_creator) VALUES ({dr[i]["midx"].ToString()}, {serialSeq}, {ocode}, {scode}, {(int)SlipType.재고조정출고}, {dr[i]["midx"].ToString()}, {dr[i]["seq"].ToString()}, {"NOW()"}, {GVar.LoginUser.UserCode})";

                            GVar.Db.ExecuteNonQuery(szSQL);

                            szSQL = $"UPDATE serial_m AS s SET s.out_yn = 1 WHERE s.type = 0 AND s.midx = {dr[i]["midx"].ToString()}";

                            GVar.Db.ExecuteNonQuery(szSQL);
                        }
                        // 입고
                        else if (GMod.ConvertToInt(dr[i]["slip_type"].ToString()) == (int)SlipType.출고)
                        {
                            szSQL = $"INSERT INTO serial_d (midx, seq, ocode, scode, slip_type, slip_midx, slip_seq, data_created, data_creator) VALUES ({dr[i]["midx"].ToString()}, {serialSeq}, {ocode}, {scode}, {(int)SlipType.입고}, {dr[i]["midx"].ToString()}, {dr[i]["seq"].ToString()}, {"NOW()"}, {GVar.LoginUser.UserCode})";

                            GVar.Db.ExecuteNonQuery(szSQL);

                            szSQL = $"UPDATE serial_m AS s SET s.out_yn = 0 WHERE s.type = 0 AND s.midx = {dr[i]["midx"].ToString()}";

                            GVar.Db.ExecuteNonQuery(szSQL);
                        }
                        else if (GMod.ConvertToInt(dr[i]["slip_type"].ToString()) == (int)SlipType.재고조정출고)
                        {
                            szSQL = $"INSERT INTO serial_d (midx, seq, ocode, scode, slip_type, slip_midx, slip_seq, data_created, data_creator) VALUES ({dr[i]["midx"].ToString()}, {serialSeq}, {ocode}, {scode}, {(int)SlipType.재고조정입고}, {dr[i]["midx"].ToString()}, {dr[i]["seq"].ToString()}, {"NOW()"}, {GVar.LoginUser.UserCode})";

                            GVar.Db.ExecuteNonQuery(szSQL);

                            szSQL = $"UPDATE serial_m AS s SET s.out_yn = 0 WHERE s.type = 0 AND s.midx = {dr[i]["midx"].ToString()}";

                            GVar.Db.ExecuteNonQuery(szSQL);
                        }
                    }
                    else
                    {
                        // Removes the serial master row by its midx.
                        szSQL = $"DELETE FROM serial_m WHERE midx = {dr[i]["midx"].ToString()}";

                        GVar.Db.ExecuteNonQuery(szSQL);
                    }
                }
            }
            #endregion
            #region stockRaising
            if (GVar.ConfigDB.AddonStockraising)
            {
                // Finds the stock-raising detail recorded for this entry: the type follows the qty
                // sign, with slip_midx equal to nidx and seq 0.
                StockType typeB = StockType.AdjustBuy;

                if (qty < 0)
                {
                    typeB = StockType.AdjustSale;
                }

                string szSQL = "";
                szSQL = "SELECT sm.midx, sd.seq, sd.slip_midx, sd.slip_seq, sd.ccode, sm.scode, sm.pcode, sm.stockno, sm.total, sd.stype";
                szSQL += " FROM stock_raising_m AS sm";
                szSQL += " INNER JOIN stock_raising_d AS sd ON sm.midx = sd.midx";
                szSQL += " WHERE";
                szSQL += $" sd.slip_type = {(int)typeB} AND sd.slip_midx = {nidx} AND sd.slip_seq = 0";

                DataTable dt = GVar.Db.GetDataTable(szSQL);

                if (dt.Rows.Count != 0)
                {
                    // Only the first matching detail is used. DeleteDetail receives the negated
                    // quantity, so qty 5 is passed as -5.
                    int seqNo = GMod.ConvertToInt(dt.Rows[0]["seq"]);
                    int midx = GMod.ConvertToInt(dt.Rows[0]["midx"]);
                    double diffQty = qty * -1;

                    StockRasingUtill.DeleteDetail(midx, seqNo, diffQty);
                }
            }
            #endregion

            return true;
        }

        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // Checks view permission once the window has rendered and closes the window if it is
            // missing.
            if(GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE) == false)
            {
                Close();
                return;
            }
        }

        /// <summary>
        /// Validates that a specific office and storehouse, and under WMS a specific rack and rack
        /// case, are chosen, then checks edit permission and stock-raising usage. It then opens the
        /// multi-row or single-row edit window depending on how many rows are selected.
        /// </summary>
        private void DataEdit()
        {
            // 선택한 물건 없으면?
            if(m_dtTable == null || dataGrid1.ItemsSource == null)
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str04957, GMod.GetApplicationProductName(), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            if(m_dtTable.Rows.Count == 0)
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str04957, GMod.GetApplicationProductName(), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // 지점을 전체로?
            if(cmbOffice.SelectedIndex == 0)
            {
                // 지점을 선택 후에 수정해주십시오.
                System.Windows.MessageBox.Show(Properties.Resources.Str04959, GMod.GetApplicationProductName());
                return;
            }

            // 창고를 전체로?
            if(cmbStoreHouses.SelectedIndex == 0)
            {
                // 창고를 선택 후에 수정해주십시오.
                System.Windows.MessageBox.Show(Properties.Resources.Str04958, GMod.GetApplicationProductName());
                return;
            }

            if(GVar.ConfigDB.AddonWms)
            {
                if(cmbRack.SelectedIndex == 0)
                {
                    System.Windows.MessageBox.Show("전체 랙에 대한 재고는 수정 할 수 없습니다.", GMod.GetApplicationProductName());
                    return;
                }

                if(cmbRackCase.SelectedIndex == 0)
                {
                    System.Windows.MessageBox.Show("전체 랙케이스에 대한 재고는 수정 할 수 없습니다.", GMod.GetApplicationProductName());
                    return;
                }
            }

            // 권한 체크
            if(GVar.Auth.CheckAuth(GetType().Name, AuthorityType.EDIT) == false)
            {
                return;
            }

            // The focused row supplies the product information, even in multi-row mode where it is
            // just one of the selected rows.
            DataRowView _rowView = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;
            if(_rowView == null)
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str04957, GMod.GetApplicationProductName(), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            #region stockRaising
            if(GVar.ConfigDB.AddonStockraising)
            {
                StockType typeB = StockType.AdjustBuy;
                if(GMod.ConvertDbToDouble(_rowView["qty"]) < 0)
                {
                    typeB = StockType.AdjustSale;
                }
                if(StockRasingUtill.CheckUsingData((int)typeB, GMod.ConvertToInt(_rowView["nidx"])) == true)
                {
                    MessageBox.Show("사용중인 축산물이력이 있어 수정 및 삭제가 불가능 합니다");
                    return;
                }
            }
            #endregion
            // Counts the selected rows to choose between the multi-row and single-row windows; the
            // text set in dataGrid1_SelectionChanged follows the same split.
            int rows = 0;
            foreach(DataRowView rowTemp in dataGrid1.SelectedItems)
            {
                rows++;
            }

            if(rows > 1)
            {
                // The multi-row window receives the grid itself. After OK the whole sheet is
                // reloaded, because many rows may have changed.
                var parm = new StockDailyMultiEditWindow(dataGrid1);
                parm.Owner = Window.GetWindow(this);
                parm.SetProductInformation(_rowView.Row, cmbOffice.SelectedValue.ToString());
                parm.SetFormMode(SaveMode.EDIT);
                parm.rows = rows;
                // 재고 변경 팝업창 새로고침
                if(parm.ShowDialog() == true)
                {
                    RefreshSheet();

                    if(_rowView.Row != null)
                    {
                        int index = m_dtTable.Rows.IndexOf(_rowView.Row);
                        dataGrid1.View.FocusedRowHandle = dataGrid1.GetRowHandleByListIndex(index);
                    }
                }
            }
            else
            {
                // After OK, the single-row window's values are written into the focused row
                // without a reload. The rack codes are passed only when WMS is on.
                var parm = new StockDailyEditWindow();
                parm.Owner = Window.GetWindow(this);
                parm.SetProductInformation(_rowView.Row, cmbOffice.SelectedValue.ToString());
                parm.SetFormMode(SaveMode.EDIT);
                // 재고 변경 팝업창 새로고침
                if(parm.ShowDialog() == true)
                {
                    if(GVar.ConfigDB.AddonWms)
                    {
                        RefreshSheetRow(SaveMode.EDIT, parm.GetEditDealdate(), parm.GetEditStoreHouseCode(), parm.GetEditQty(), parm.GetEditPrice(), parm.GetEditRemarks(), parm.GetEditRackCode(), parm.GetEditRackCaseCode());
                    }
                    else
                    {
                        RefreshSheetRow(SaveMode.EDIT, parm.GetEditDealdate(), parm.GetEditStoreHouseCode(), parm.GetEditQty(), parm.GetEditPrice(), parm.GetEditRemarks());
                    }

                    if(_rowView.Row != null)
                    {
                        int index = m_dtTable.Rows.IndexOf(_rowView.Row);
                        dataGrid1.View.FocusedRowHandle = dataGrid1.GetRowHandleByListIndex(index);
                    }
                }
            }
        }

        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Only a left-button double-click opens the editor.
            if(e.ChangedButton != System.Windows.Input.MouseButton.Left)
            {
                return;
            }
            DataEdit();
        }

        /// <summary>
        /// Writes the edited values into the focused grid row and looks up storehouse, rack and
        /// rack case names by code, so the display columns match the new codes. _mode is not read.
        /// </summary>
        void RefreshSheetRow(SaveMode _mode, string _editDealdate, string _editStorehouseCode, string _editQty, string _editPrice, string _editRemarks, string _editRackCode = "", string _editRackCaseCode = "")
        {
            dataGrid1.SetCellValue(dataGrid1.View.FocusedRowHandle, "dealdate", _editDealdate);
            dataGrid1.SetCellValue(dataGrid1.View.FocusedRowHandle, "scode", _editStorehouseCode);
            dataGrid1.SetCellValue(dataGrid1.View.FocusedRowHandle, "storehouse", StoreHousesTable.GetName(_editStorehouseCode, GVar.Db));
            dataGrid1.SetCellValue(dataGrid1.View.FocusedRowHandle, "qty", _editQty);
            dataGrid1.SetCellValue(dataGrid1.View.FocusedRowHandle, "buyprice", _editPrice);
            dataGrid1.SetCellValue(dataGrid1.View.FocusedRowHandle, "remarks", _editRemarks);
            if(GVar.ConfigDB.AddonWms)
            {

                dataGrid1.SetCellValue(dataGrid1.View.FocusedRowHandle, "rcode", _editRackCode);
                dataGrid1.SetCellValue(dataGrid1.View.FocusedRowHandle, "rname", WmsRackTable.GetName(_editRackCode, GVar.Db));
                dataGrid1.SetCellValue(dataGrid1.View.FocusedRowHandle, "rccode", _editRackCaseCode);
                dataGrid1.SetCellValue(dataGrid1.View.FocusedRowHandle, "rcname", WmsRackCaseTable.GetName(_editRackCaseCode, GVar.Db));
            }
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            // Same path as F3 and a row double-click.
            DataEdit();
        }

        /// <summary>
        /// Opens one modal expiry-date window per selected row, in selection order. The office is
        /// taken from the login user, not from the row, and dest_seq 0 follows the seq 0 convention
        /// used for these entries elsewhere.
        /// </summary>
        private void btnExpriyDate_Click(object sender, RoutedEventArgs e)
        {
            foreach(DataRowView _rowView in dataGrid1.SelectedItems)
            {
                ExpiryDate.InsertExpiryDateWindow parm = new ExpiryDate.InsertExpiryDateWindow();
                parm.pcode = GMod.ConvertToInt(_rowView["pcode"].ToString());
                parm.qty = (double)_rowView["qty"];
                parm.pname = _rowView["pname"].ToString();
                parm.pnorm = _rowView["norm"].ToString();
                parm.ocode = GVar.LoginUser.OfficeCode;
                parm.scode = GMod.ConvertToInt(_rowView["scode"].ToString());
                parm.ccode = $"0";
                parm.dest_midx = GMod.ConvertToInt(_rowView["nidx"].ToString());
                parm.dest_seq = 0;
                parm.type = (int)ExpiryDateType.재고조정;
                parm.ShowDialog();
            }
        }

        private void dataGrid1_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            // Counts selected rows but stops at two, because only single versus multiple matters
            // for the button text.
            double row = 0;
            foreach(DataRowView _rowView in dataGrid1.SelectedItems)
            {
                row++;
                if(row > 1)
                {
                    break;
                }
            }

            if(row > 1)
            {
                txtEdit.Text = Properties.Resources.Str05928;
            }
            else
            {
                txtEdit.Text = Properties.Resources.Str00266;
            }
        }

        /// <summary>
        /// Re-applies the product finder choice each time the box gains focus, so changes to the PC
        /// settings take effect without reopening the window. The params are replaced only when
        /// their type differs from the configured one, so matching params keep their state.
        /// </summary>
        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            if(bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                // The Params classes do not override ToString here, so it returns the type's full
                // name, with + separating a nested type from its outer class.
                if(fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" ||
                   fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
                {
                    var parm = new ProductDalvazoFindWindow.Params("");
                    parm.IsAllowMultiSelect = true;
                    parm.IsShowBoxData = false;
                    parm.IsShowSetData = false;
                    parm.IsMultiQtyView = false;
                    parm.IsStockReportYn = true;

                    fbProduct.Parms = parm;
                }
            }
            else
            {
                if(bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
                {
                    if(fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" ||
                       fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                    {
                        var parm = new ProductFindWindow.Params("");
                        parm.IsAllowMultiSelect = true;
                        parm.IsShowBoxData = false;
                        parm.IsShowSetData = false;
                        parm.IsMultiQtyView = false;
                        parm.IsStockReportYn = true;

                        fbProduct.Parms = parm;
                    }
                }
                else
                {
                    if(fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params" ||
                       fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                    {
                        var parm = new ProductInformalFindWindow.Params("");
                        parm.IsAllowMultiSelect = true;
                        parm.IsShowBoxData = false;
                        parm.IsShowSetData = false;
                        parm.IsMultiQtyView = false;
                        parm.IsStockReportYn = true;

                        fbProduct.Parms = parm;
                    }
                }
            }
        }
    }
}

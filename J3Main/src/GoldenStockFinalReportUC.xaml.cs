/*
 * Builds a final-stock report in a DevExpress grid with one row per product: the current quantity
 * summed over the chosen offices and storehouses, a box/bowl/piece split, stock value at buy and
 * sale price, open sale and purchase order balances, available quantities and optional sales and
 * purchase averages. RefreshSheet turns the search-panel filters into one large MySQL-dialect
 * query. Its result, m_dtTable, is then extended in place with multi-price columns, keep-quantity
 * lines and per-storehouse load-place columns before it is bound to the grid. InitControls must
 * run first, from the Loaded handler, because it fills the filter combos and calls InitSpread to
 * shape the columns that later query results rely on. Settings read through m_cfgForm and
 * m_cfgGrid are written back as the user changes options, so the next opening restores them. The
 * same table also feeds barcode printing (F12), a stock-move correction and a negative-stock
 * offset dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Data;
using System.IO;

using System.Data.OleDb;

using System.Data.SqlClient;

using System.Data.Common;

using System.ComponentModel;

using MjLib;
using MjWpfForms;
using MjWpfControls;
using J3Main;
using J3Main.UserControls;
using J3Main.Modules;
using J3Main.DbObject;

using DevExpress.XtraPrinting;
using DevExpress.Xpf.Printing;
using System.Windows.Markup;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.LayoutControl;
using DevExpress.Xpf.DocumentViewer;

namespace J3Main
{
    /// <summary>
    /// GoldenStockFinalReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class GoldenStockFinalReportUC : MdiChildCommon
    {
        #region 1.Var

        // 데이타를 갱신하기 위한 개체
        StockMoveTable m_dbObject;
        /// <summary>
        /// Result of the last query, null until the first one runs. RefreshSheet replaces it. The
        /// multi-price, buy-price hiding and keep-quantity steps then edit it in place before or
        /// after it becomes the grid's ItemsSource. F12 printing, the stock move and the offset
        /// copy all read from it, so they see whatever the last query and those edits left.
        /// </summary>
        DataTable m_dtTable = null;

        // 환경설정,Grid 셋팅을 하기위한 부부
        IConfigManager m_cfgForm;
        /// <summary>
        /// Grid-level settings, keyed by the form config's ID. Among other values, this holds the
        /// remembered position of the last-sale-date column under StockFinalReport_lastdate_idx,
        /// which is read and written by several handlers.
        /// </summary>
        IConfigManager m_cfgGrid;

        // 다중단가 컬럼명시
        static bool m_bOfficeProdView = false;
        /// <summary>
        /// Static, so every open instance shares it. InitControls sets it from the DB setting.
        /// GetSqlSelect_MultiPrice reads it to add the office-category join when the login office
        /// has categories assigned.
        /// </summary>
        static bool m_bOfficePCategoryView = false;

        // true이면 확장단가(다중단가)정보 컬럼 화면에 표시 생략
        static bool m_bMultyPriceView = false;

        /// <summary>
        /// Snapshot of the box-recalculation option, taken before the option dialog opens.
        /// btnOption_Click compares it with the value saved after the dialog to decide whether the
        /// total summaries must be rebuilt.
        /// </summary>
        bool m_bReCalNewBox = false;
        bool m_bIODate = false;
        string m_sIODate = "2000-01-01";

        /// <summary>
        /// Set in InitControls together with the visibility of the stock-move button, which is
        /// shown only for a fixed list of database users.
        /// </summary>
        bool m_bStockMoveYn = false;

        #endregion

        #region 2.Ctor

        public GoldenStockFinalReportUC()
        {
            InitializeComponent();

            m_dbObject = new StockMoveTable(GVar.Db);

            // Form settings are looked up by this class's type name. Grid settings are keyed by
            // that form config's ID, so the two must be created in this order.
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        #endregion

        #region 3.Control Event

        // Window Event

        int _multipricecnt = 0;
        /// <summary>
        /// Price basis for multi-price calculation (0 buy, 1 sale, 2 base price). It is reset on
        /// load and reassigned by DispRealMPriceInfo for every price it computes.
        /// </summary>
        int _mPriceType = 0;
        /// <summary>
        /// Multi-price names for the selected office, one row per sale price seq (seq, pricename,
        /// hidden). Select_Multi_First fills it, and the column builders walk it up to
        /// _multipricecnt rows, which holds its row count.
        /// </summary>
        DataTable m_multiDt = null;

        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // InitControls returns false when the common load step refuses. The window is then
            // closed.
            if (!InitControls())
                this.Close();

            _multipricecnt = 0;
            _mPriceType = 0;

            // Same rule InitSpread applies: users without buy-price permission get both buy-price
            // columns hidden and a floating notice.
            if (!GVar.Auth.IsShowBuyPrice)
            {
                dataGrid1.SetColumnHidden("buyprice", true);
                dataGrid1.SetColumnHidden("buy_stockprice", true);
                FloatMsg.Show(Properties.Resources.Str04213, this);
            }
        }

        /// <summary>
        /// Content가 출력되는 이벤트
        /// </summary>
        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // The permission check runs after rendering. Without view permission the window closes
            // before any focus or column work is done.
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true))
            {
                this.Close();
                return;
            }

            fbProduct.Focus();

            // With the last-sale-date option on, the column moves back to the position stored at
            // close. A negative or unchanged stored index leaves it where the layout put it.
            // Example: a stored value of '7' while the column sits at 4 moves it to 7. With the
            // option off, the column is hidden.
            if (bool.Parse(m_cfgForm.GetValue("최종재고현황_최종출고일표기", "False")))
            {
                int nNewIndex = GMod.ConvertToInt(m_cfgGrid.GetValue("StockFinalReport_lastdate_idx", col_lastdate.VisibleIndex.ToString()));
                if (col_lastdate.VisibleIndex != nNewIndex && nNewIndex >= 0)
                    col_lastdate.VisibleIndex = nNewIndex;
            }

            else
                dataGrid1.SetColumnHidden("lastdate", true);
        }

        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);

            // Saves the layout, then stores the last-date column index under its own key.
            // ContentRendered, RefreshSheet and the column-chooser handler restore or update that
            // column's position from this key, not from the layout.
            dataGrid1.MjSaveLayout();

            // 최종출고일 Index 를 설정파일에 저장
            m_cfgGrid.SetValue("StockFinalReport_lastdate_idx", col_lastdate.VisibleIndex.ToString());
        }

        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F5, F7 and F8 act only with no modifier keys. They simulate a button click so the
            // button handlers, including the print permission check, run exactly as for a mouse
            // click.
            switch (e.Key)
            {
                case Key.F5: // 조회
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        ControlsUtil.PerformClick(btnQuery);
                    break;

                case Key.F7: // 출력
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        ControlsUtil.PerformClick(btnPrint);
                    break;

                case Key.F8: // 엑셀변환
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        ControlsUtil.PerformClick(btnExcel);
                    break;


                case Key.F6:
                    break;

                case Key.F12:
                    // F12 sends the report's products to the barcode print panel, one SetResult
                    // call per product with its current quantity. Only unmodified F12 acts.
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        // There is nothing to send until a query has produced rows.
                        if (m_dtTable == null || m_dtTable.Rows.Count == 0)
                        {
                            MessageBox.Show(Properties.Resources.Str04216, GMod.GetApplicationProductName());

                            return;
                        }

                        MdiChildCommon pnlPrint = null;
                        // Reuses an already open barcode panel when one exists. Otherwise a new
                        // one is created further below.
                        pnlPrint = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("BarCodePrintManageUC_", true);

                        // Clone copies only the schema. The loop then imports the rows worth
                        // sending.
                        DataTable dtCopy = m_dtTable.Clone();

                        foreach (DataRow dr in m_dtTable.Rows)
                        {
                            // Skips rows without a product code, such as inserted keep-quantity
                            // lines, and rows with zero or negative stock. Example: a row with
                            // cur_qty -3 is left out, while a row with 2 is copied.
                            if (dr["pcode"].ToString() == "" ||
                               dr["pcode"].ToString() == "0" ||
                               GMod.ConvertToDouble(dr["cur_qty"]) <= 0)
                                continue;

                            dtCopy.ImportRow(dr);
                        }

                        // If every row was filtered out, the user gets the same no-data message as
                        // for an empty report.
                        if (dtCopy == null || dtCopy.Rows.Count == 0)
                        {
                            MessageBox.Show(Properties.Resources.Str04216, GMod.GetApplicationProductName());

                            return;
                        }

                        ProgressDialog dlg = new ProgressDialog();
                        // The progress maximum is the number of rows that will be sent, so each
                        // Increase below moves one step.
                        dlg.Show(this.Owner, Properties.Resources.Str04287, double.Parse(dtCopy.Rows.Count.ToString()));

                        // Open panel: every product is added together with the table the panel
                        // already holds.
                        if (pnlPrint != null)
                        {
                            foreach (DataRow dr in dtCopy.Rows)
                            {
                                dlg.Increase();

                                (pnlPrint as BarCodePrintManageUC).SetResult(int.Parse(dr["pcode"].ToString()), (pnlPrint as BarCodePrintManageUC).m_dtTable,
                                                                             double.Parse(dr["cur_qty"].ToString()));
                            }
                        }

                        else
                        {
                            // New panel: it is created by type name and shown first. The first
                            // product is passed with a null table, and each later product with the
                            // table the panel holds after the previous call.
                            pnlPrint = Activator.CreateInstance(Type.GetType("J3Main.BarCodePrintManageUC")) as MdiChildCommon;
                            ((MainWindow)Application.Current.MainWindow).MdiChildShow(pnlPrint);

                            bool bFirst = true;

                            foreach (DataRow dr in dtCopy.Rows)
                            {
                                dlg.Increase();

                                if (bFirst)
                                {
                                    (pnlPrint as BarCodePrintManageUC).SetResult(int.Parse(dr["pcode"].ToString()), null,
                                                                                 double.Parse(dr["cur_qty"].ToString()));
                                    bFirst = false;
                                }

                                else

                                    (pnlPrint as BarCodePrintManageUC).SetResult(int.Parse(dr["pcode"].ToString()), (pnlPrint as BarCodePrintManageUC).m_dtTable,
                                                                                 double.Parse(dr["cur_qty"].ToString()));
                            }
                        }
                        // The progress dialog closes after all rows are sent, on both paths.
                        dlg.Close();
                    }
                    break;
            }
        }

        #endregion

        #region 5.UI Event



        /// <summary>
        /// 출력버튼 클릭 이벤트
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing requires the (GV)PrintYn permission. Without it, an information message is
            // shown and nothing is printed.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            MjDataGridPrintContent pintContent = new MjDataGridPrintContent();
            pintContent.Header.Title = this.Title;
            pintContent.Header.LeftText = GVar.LoginUser.OfficeName;
            pintContent.IsLandscape = true;

            // Prints the grid in landscape, with the window title as the heading and the login
            // office name as the left header text.
            dataGrid1.PrintDialog(pintContent, false, null, true);
        }

        /// <summary>
        /// EXCEL 변환 버튼 클릭 이벤트
        /// </summary>
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1, false);
        }

        /// <summary>
        /// 조회 버튼 클릭 이벤트
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        /// <summary>
        /// 닫기 버튼 클릭 이벤트
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 조회가 실행되었을 때
        /// </summary>
        private void searchManageBox_Query(object sender, EventArgs e)
        {
            // A query request from the search box is routed through the query button, so it
            // follows the same path as F5 and a click.
            ControlsUtil.PerformClick(btnQuery);
        }

        #endregion

        #region 6.Function

        private bool InitControls()
        {
            // Common load step for MDI children. A false result makes the Loaded handler close the
            // window.
            if (!LoadedCommon(m_cfgForm))
                return false;

            // Category combo for the first-level category filter. RefreshSheet matches it by
            // prefix on pc.code2.
            FillComboBoxUtil.Fill(cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true, -1));

            // 사업장 정보셋팅, 사업장관리자가 아니면 비활성화
            fbOffices.SetTextCode(GVar.LoginUser.OfficeCode, GVar.LoginUser.OfficeName);
            // Non-admin users in a database with more than one office, and without the all-office
            // stock permission, are locked to their own office. A PC setting decides whether the
            // explanation prompt appears. Answering Yes turns the prompt off for later openings on
            // this PC.
            if (!GVar.LoginUser.IsAdmin &&
                OfficesTable.GetCountAll(GVar.Db) > 1 &&
                !GVar.Auth.AllOfficeStockView)
            {
                if (bool.Parse(GVar.ConfigPC.GetValue("재고조회 권한설명", true.ToString())))
                {
                    if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04904, GVar.LoginUser.UserName),
                                         Properties.Resources.Str04901, false) == MessageBoxResult.Yes)
                        GVar.ConfigPC.SetValue("재고조회 권한설명", false.ToString());
                }
                fbOffices.IsEnabled = false;
            }

            // 창고정보 셋팅
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(
                GVar.LoginUser.OfficeCode, ""), FillComboBoxUtil.TopItemType.ALL);

            // With AddonGoldentr the single-storehouse combo is swapped for a multi-select one.
            // RefreshSheet uses the multi-select combo whenever it has selections.
            if (GVar.ConfigDB.AddonGoldentr)
            {
                FillComboBoxUtil.Fill(cmbStoreHouses_Multi, StoreHousesTable.GetFillComboBoxData(
                GVar.LoginUser.OfficeCode, ""), null);

                dpStoreHouses.Visibility = Visibility.Collapsed;
                dpStoreHouses_Multi.Visibility = Visibility.Visible;
            }

            // Both product group combos restore the selection saved by their SelectionChanged
            // handlers, with -1 as the default.
            FillComboBoxUtil.Fill(cmbProductCategory2, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), FillComboBoxUtil.TopItemType.ALL,
                                  m_cfgForm.GetValue("최종재고현황_상품그룹1", "-1"));

            FillComboBoxUtil.Fill(cmbProductCategory3, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), FillComboBoxUtil.TopItemType.ALL,
                                  m_cfgForm.GetValue("최종재고현황_상품그룹2", "-1"));

            FillComboBoxUtil.Fill(cmbMaker, ProductMakerTable.GetFillComboBoxData());

            // WMS racks are loaded for the user's storehouse, and rack cases for the rack selected
            // after that fill. SelectedValue is cast to int, so the rack combo must hold a
            // selection at this point.
            if (GVar.ConfigDB.AddonWms)
            {
                dck_Rack.Visibility = Visibility.Visible;
                FillComboBoxUtil.Fill(cmbRack, WmsRackTable.GetFillComboBoxData(GVar.LoginUser.StoreHouseCode), FillComboBoxUtil.TopItemType.ALL);
                dck_RackCase.Visibility = Visibility.Visible;
                FillComboBoxUtil.Fill(cmbRackCase, WmsRackCaseTable.GetFillComboBoxData((int)cmbRack.SelectedValue), FillComboBoxUtil.TopItemType.ALL);
            }

            // The product-type filter appears only with AddonJejoPro and restores the last saved
            // type.
            if (GVar.ConfigDB.AddonJejoPro)
            {
                dpProdType.Visibility = Visibility.Visible;
                FillComboBoxUtil.Fill(cmbProdType, ProductTypeTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL,
                                      m_cfgForm.GetValue("cmbProdType", "-1"));
            }

            // Picks one of three product finder parameter types from PC settings, all with
            // multi-select and the stock-report flag. fbProduct_GotFocus repeats this choice, so a
            // changed setting takes effect on the next focus without reopening.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                ProductDalvazoFindWindow.Params param = new ProductDalvazoFindWindow.Params("");
                param.IsAllowMultiSelect = true;
                param.IsShowBoxData = false;
                param.IsShowSetData = false;
                param.IsMultiQtyView = false;
                param.IsStockReportYn = true;

                fbProduct.Parms = param;
            }

            else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                ProductFindWindow.Params param = new ProductFindWindow.Params("");
                param.IsAllowMultiSelect = true;
                param.IsShowBoxData = false;
                param.IsShowSetData = false;
                param.IsMultiQtyView = false;
                param.IsStockReportYn = true;

                fbProduct.Parms = param;

            }

            else
            {
                ProductInformalFindWindow.Params param = new ProductInformalFindWindow.Params("");
                param.IsAllowMultiSelect = true;
                param.IsShowBoxData = false;
                param.IsShowSetData = false;
                param.IsMultiQtyView = false;
                param.IsStockReportYn = true;

                fbProduct.Parms = param;
            }

            // Read before InitSpread, which uses it to decide whether multi-price columns are
            // prebuilt.
            m_bMultyPriceView = bool.Parse(m_cfgForm.GetValue("최종재고현황_다중단가컬럼생략", "False"));

            // The keep-quantity checkbox exists only with AddonAllalor and restores its saved
            // state, which defaults to checked.
            if (GVar.ConfigDB.AddonAllalor)
            {
                dck_KeepQty.Visibility = Visibility.Visible;

                if (m_cfgForm.GetValue("chkKeepQty", true.ToString()) == true.ToString())
                    chkKeepQty.IsChecked = true;

                else
                    chkKeepQty.IsChecked = false;
            }

            // 거래처 셋팅
            CustomersFindWindow.Params param1 = new CustomersFindWindow.Params("");
            // Purchase-side customer finder with multi-select and no adding of new customers. A
            // chosen customer restricts the query through the product_buy join.
            param1.BizMode = BizMode.BUY;
            param1.IsAllowAddNew = false;
            param1.IsAllowMultiSelect = true;
            fbCustomersBuy.Parms = param1;

            // VAT filter: item 0 means no filter. Items 1 to 3 map to tax_yn 0 to 2, because
            // RefreshSheet and Add_MultiPrice subtract one from the selected index. Example: index
            // 2 filters tax_yn = 1.
            List<KeyValuePair<int, string>> vats = new List<KeyValuePair<int, string>>();
            vats.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str05470));
            vats.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str05472));
            vats.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str05462));
            vats.Add(new KeyValuePair<int, string>(3, Properties.Resources.Str05463));
            cmbProdVat.ItemsSource = vats;

            cmbProdVat.SelectedIndex = 0;

            // Sort choice: key 0 keeps category and name order, and key 1 also sorts by maker. The
            // selection is restored from the form setting.
            List<KeyValuePair<int, string>> orders = new List<KeyValuePair<int, string>>();
            orders.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00908));
            orders.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str14210));
            cmbOrderBy.ItemsSource = orders;
            cmbOrderBy.SelectedValuePath = "Key";
            cmbOrderBy.DisplayMemberPath = "Value";
            cmbOrderBy.SelectedValue = GMod.ConvertToInt(m_cfgForm.GetValue("최종재고현황_조회_정렬", "0"));

            // 각 Spread Sheet 셋팅
            InitSpread();

            // The include-zero-stock and include-non-stock checkboxes restore their saved states.
            // Both default to unchecked.
            if (m_cfgForm.GetValue("재고_0_포함", false.ToString()) == false.ToString())
                chkStockZeroInc.IsChecked = false;

            else
                chkStockZeroInc.IsChecked = true;

            if (m_cfgForm.GetValue("비재고_포함", false.ToString()) == false.ToString())
                chkManageInc.IsChecked = false;

            else
                chkManageInc.IsChecked = true;

            // Load places are first filled for the single office code in fbOffices, parsed as an
            // int, and the selected storehouse.
            InitLoadPlace(Int32.Parse(fbOffices.Code), cmbStoreHouses.SelectedValue);

            // Both office-restriction flags are static and come from DB settings, so they are
            // shared by every instance.
            m_bOfficeProdView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", "False"));

            m_bOfficePCategoryView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", "False"));

            // 재고가 맞지 않을경우 재고이동등록을 통한 재고재설정을 하는경우 사용하는 버튼, 프로그램개발 2차 테스트 직원 아이디만 보이게
            if (GVar.Db.DbUser == "tester_a" || GVar.Db.DbUser == "tester_b" || GVar.Db.DbUser == "tester_c" || GVar.Db.DbUser == "tester_d")
            {
                btnStockMove.Visibility = Visibility.Visible;
                m_bStockMoveYn = true;
            }

            else
            {

                btnStockMove.Visibility = Visibility.Collapsed;
                m_bStockMoveYn = false;
            }

            // The office finder allows several offices. Its multi-code text becomes the office
            // fragment in every query built here.
            OfficesFindWindow.Params paramOffice = new OfficesFindWindow.Params("");
            paramOffice.IsAllowMultiSelect = true;

            if (GVar.ConfigDB.AddonOfficesDirector)
                paramOffice.IsOfficeXOffice = true;

            fbOffices.Parms = paramOffice;

            // The purchase-customer filter panel is hidden for users who may not see customer
            // purchase information.
            if (!GVar.Auth.IsVisibleCustBuyInfo)
                dplCustBuy.Visibility = Visibility.Collapsed;

            if (GVar.ConfigDB.AddonGoldentr)
                btnStockOffset.Visibility = Visibility.Visible;

            // Load-place columns are built at start only when the option is on. The flag is kept
            // so btnOption_Click can detect a change later.
            m_isLoadplaceColumnShow = bool.Parse(m_cfgForm.GetValue("최종재고현황_적재위치칼럼표시", false.ToString()));
            if (m_isLoadplaceColumnShow)
                InitLoadplaceColumnAllShow();

            return true;
        }

        /// <summary>
        /// 스프레드관련 데이타 초기 설정
        /// </summary>
        private void InitSpread()
        {
            // Multi-price columns are prebuilt only when they are not suppressed and a single
            // office is selected. m_dtTable is still null here, so Add_MultiPrice returns without
            // filling any prices.
            if (!m_bMultyPriceView && fbOffices.ResultMutiCode == "")
            {
                Select_Multi_First();
                Select_Multi_Find("", null, true);
            }

            // Box size follows box use, and bowl quantity and bowl size follow bowl use.
            dataGrid1.SetColumnHidden("packqty", !GVar.IsBoxUse);
            dataGrid1.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
            dataGrid1.SetColumnHidden("bowlpackqty", !GVar.IsBowlUse);

            // AddonBoxManage2 forces the bowl, bowl-size and piece columns visible regardless of
            // the bowl setting.
            if (GVar.ConfigDB.AddonBoxManage2)
            {
                dataGrid1.SetColumnHidden("bowl_qty", false);
                dataGrid1.SetColumnHidden("bowlpackqty", false);
                dataGrid1.SetColumnHidden("piece_qty", false);
            }

            // Box and piece quantity columns follow box use fully: visibility, printing and the
            // column chooser.
            dataGrid1.Columns["box_qty"].Visible = GVar.IsBoxUse;
            dataGrid1.Columns["box_qty"].AllowPrinting = GVar.IsBoxUse;
            dataGrid1.Columns["box_qty"].ShowInColumnChooser = GVar.IsBoxUse;

            dataGrid1.Columns["piece_qty"].Visible = GVar.IsBoxUse;
            dataGrid1.Columns["piece_qty"].AllowPrinting = GVar.IsBoxUse;
            dataGrid1.Columns["piece_qty"].ShowInColumnChooser = GVar.IsBoxUse;


            // Applies the stored grid style in view mode. The column changes after this line are
            // applied on top of it.
            dataGrid1.SetMjStyle(m_cfgGrid, this,
                                 MjDataGrid.MjDataGridStyle.VIEW);

            // Without AddonAllalor, the order-keep, picking and order quantity columns are hidden,
            // and the keep column is shown only with AddonShopManage. With AddonAllalor, all four
            // get quantity formatting.
            if (!GVar.ConfigDB.AddonAllalor)
            {
                dataGrid1.Columns.GetColumnByFieldName("keep_ord_qty").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("keep_ord_qty").ShowInColumnChooser = false;
                if (GVar.ConfigDB.AddonShopManage)
                {
                    dataGrid1.SetColumnTypeNumber("keepqty", GVar.ConfigDB.OptQtyDecNum, false, false, true);

                    dataGrid1.Columns.GetColumnByFieldName("keepqty").Visible = true;
                    dataGrid1.Columns.GetColumnByFieldName("keepqty").ShowInColumnChooser = true;
                }

                else
                {
                    dataGrid1.Columns.GetColumnByFieldName("keepqty").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("keepqty").ShowInColumnChooser = false;
                }

                dataGrid1.Columns.GetColumnByFieldName("picking_qty").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("picking_qty").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("order_qty").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("order_qty").ShowInColumnChooser = false;
            }

            else
            {
                dataGrid1.SetColumnTypeNumber("keep_ord_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
                dataGrid1.SetColumnTypeNumber("keepqty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
                dataGrid1.SetColumnTypeNumber("picking_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
                dataGrid1.SetColumnTypeNumber("order_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            }

            // Quantities use the DB's quantity decimals, and prices and stock values use the price
            // decimals.
            dataGrid1.SetColumnTypeNumber("cur_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            dataGrid1.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptPriceDecNum, false, false, true);
            dataGrid1.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptPriceDecNum, false, false, true);
            dataGrid1.SetColumnTypeNumber("buy_stockprice", GVar.ConfigDB.OptPriceDecNum, false, false, true);
            dataGrid1.SetColumnTypeNumber("sale_stockprice", GVar.ConfigDB.OptPriceDecNum, false, false, true);


            // Quantity totals are plain sums. The two stock-value totals use the Custom type,
            // whose value is not computed by the grid's built-in sum.
            dataGrid1.AddTotalSummary("cur_qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);

            dataGrid1.AddTotalSummary("box_qty", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("piece_qty", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Sum);

            dataGrid1.AddTotalSummary("buy_stockprice", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Custom);
            dataGrid1.AddTotalSummary("sale_stockprice", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Custom);

            dataGrid1.SetColumnTypeNumber("box_qty", 0, false, false, true);
            dataGrid1.SetColumnTypeNumber("piece_qty", 0, false, false, true);

            // Buy-price hiding is applied after the style and formatting calls so that it is the
            // last word on those two columns.
            if (!GVar.Auth.IsShowBuyPrice)
            {
                dataGrid1.SetColumnHidden("buyprice", true);
                dataGrid1.SetColumnHidden("buy_stockprice", true);
                FloatMsg.Show(Properties.Resources.Str04213, this);
            }
            dataGrid1.AddTotalSummary("bowl_qty", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.SetColumnTypeNumber("bowl_qty", 0, false, false, true);
            dataGrid1.SetColumnTypeNumber("bowlpackqty", 0, false, false, true);
            dataGrid1.SetColumnTypeNumber("packqty", 0, false, false, true);
            // The remarks-maximum column is shown only with AddonSoltelio. The lot, rack and UDI
            // columns below follow their own add-on flags.
            dataGrid1.SetColumnHidden("max_remarks", !GVar.ConfigDB.AddonSoltelio);

            if (!GVar.ConfigDB.AddonCp2201Yn)
            {
                dataGrid1.Columns.GetColumnByFieldName("cp2201_lot").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("cp2201_lot").ShowInColumnChooser = false;
            }

            if (!GVar.ConfigDB.AddonWms)
            {
                dataGrid1.Columns.GetColumnByFieldName("rname").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("rname").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("rcname").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("rcname").ShowInColumnChooser = false;
            }

            if (!GVar.ConfigDB.AddonRenlevik)
            {
                dataGrid1.Columns.GetColumnByFieldName("udi_di").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("udi_di").ShowInColumnChooser = false;
            }

            // Keeps the office name column directly left of the storehouse column. Example:
            // storehouse at 5 and office name at 2 gives office name 4 and storehouse 5. Office
            // name at 8 and storehouse at 5 gives office name 5 and storehouse 6.
            if (dataGrid1.Columns["storehouse"].VisibleIndex - 1 != dataGrid1.Columns["officename"].VisibleIndex)
            {
                //열할당
                if (!dataGrid1.Columns["officename"].Visible)
                    dataGrid1.Columns["officename"].Visible = true;

                int idx = col_storehouse.VisibleIndex;
                if (dataGrid1.Columns["storehouse"].VisibleIndex > dataGrid1.Columns["officename"].VisibleIndex)
                {
                    dataGrid1.Columns["officename"].VisibleIndex = idx - 1;
                    dataGrid1.Columns["storehouse"].VisibleIndex = idx;
                }
                else
                {
                    dataGrid1.Columns["officename"].VisibleIndex = idx;
                    dataGrid1.Columns["storehouse"].VisibleIndex = idx + 1;
                }
            }

            // User-defined columns 1 to 10 take their header from the DB setting for that number.
            // When the setting is empty, the header is the default resource text followed by the
            // number, for example that text plus '3' for column 3.
            for (int i = 1; i <= 10; i++)
            {
                string fieldname = GVar.ConfigDB.GetValue("상품추가항목명칭_" + i.ToString(), "");
                if (fieldname != string.Empty)
                    dataGrid1.Columns["user_define" + i.ToString()].Header = fieldname;
                else
                    dataGrid1.Columns["user_define" + i.ToString()].Header = J3Main.Properties.Resources.Str01794 + i.ToString();
            }

            // AddonAllalor hides the sale price and sale stock value columns and relabels the
            // buy-price columns as cost and cost stock value.
            if (GVar.ConfigDB.AddonAllalor)
            {
                dataGrid1.Columns.GetColumnByFieldName("saleprice").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("saleprice").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("sale_stockprice").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("sale_stockprice").ShowInColumnChooser = false;

                dataGrid1.Columns.GetColumnByFieldName("buyprice").Header = "상품원가";
                dataGrid1.Columns.GetColumnByFieldName("buy_stockprice").Header = "원가재고금액";
            }

            // AddonGoldentr shows the open sale and purchase order balances and both
            // available-quantity columns, with quantity formatting.
            if (GVar.ConfigDB.AddonGoldentr)
            {
                dataGrid1.SetColumnTypeNumber("non_qty_s", GVar.ConfigDB.OptQtyDecNum, false, false, true);
                dataGrid1.Columns.GetColumnByFieldName("non_qty_s").Visible = true;

                dataGrid1.SetColumnTypeNumber("non_qty_b", GVar.ConfigDB.OptQtyDecNum, false, false, true);
                dataGrid1.Columns.GetColumnByFieldName("non_qty_b").Visible = true;

                dataGrid1.SetColumnTypeNumber("availqty1", GVar.ConfigDB.OptQtyDecNum, false, false, true);
                dataGrid1.Columns.GetColumnByFieldName("availqty1").Visible = true;

                dataGrid1.SetColumnTypeNumber("availqty2", GVar.ConfigDB.OptQtyDecNum, false, false, true);
                dataGrid1.Columns.GetColumnByFieldName("availqty2").Visible = true;
            }

            // 특수 가공
            if (GVar.Db.DbUser == "torrovik" || GVar.Db.DbUser == "customer_b")
            {
                // For certain database users, the two extra export grids share the header of
                // user-defined field 9, using the same default rule as the main grid.
                string fieldname = GVar.ConfigDB.GetValue("상품추가항목명칭_9", "");
                if (fieldname != string.Empty)
                {
                    dataGrid_torrovik_1.Columns["user_define9"].Header = fieldname;
                    dataGrid_torrovik_2.Columns["user_define9"].Header = fieldname;
                }
                else
                {
                    dataGrid_torrovik_1.Columns["user_define9"].Header = J3Main.Properties.Resources.Str01794 + 9.ToString();
                    dataGrid_torrovik_2.Columns["user_define9"].Header = J3Main.Properties.Resources.Str01794 + 9.ToString();
                }
            }

            // Box and piece columns stay in the column chooser when box use is on or the column is
            // currently visible.
            if (GVar.IsBoxUse || dataGrid1.Columns["box_qty"].Visible)
                dataGrid1.Columns["box_qty"].ShowInColumnChooser = true;

            else
                dataGrid1.Columns["box_qty"].ShowInColumnChooser = false;

            if (GVar.IsBoxUse || dataGrid1.Columns["piece_qty"].Visible)
                dataGrid1.Columns["piece_qty"].ShowInColumnChooser = true;

            else
                dataGrid1.Columns["box_qty"].ShowInColumnChooser = false;

            // Weight uses the weight decimals. The reorder quantity and the six average columns
            // use 0 decimals in the grid, although the query rounds the averages to one decimal.
            dataGrid1.SetColumnTypeNumber("prod_wt", GVar.ConfigDB.OptWgtDecNum, false, false, true);
            dataGrid1.SetColumnTypeNumber("order_req_qty", 0, false, false, true);
            dataGrid1.SetColumnTypeNumber("avg_sale_qty_3m", 0, false, false, true);
            dataGrid1.SetColumnTypeNumber("avg_sale_qty_6m", 0, false, false, true);
            dataGrid1.SetColumnTypeNumber("avg_sale_qty_9m", 0, false, false, true);
            dataGrid1.SetColumnTypeNumber("avg_buy_qty_3m", 0, false, false, true);
            dataGrid1.SetColumnTypeNumber("avg_buy_qty_6m", 0, false, false, true);
            dataGrid1.SetColumnTypeNumber("avg_buy_qty_9m", 0, false, false, true);
        }

        /// <summary>
        /// 조회조건에 맞는 최종재고를 읽어 그리드에 표시한다.
        /// </summary>
        private void RefreshSheet(bool isSkipMsgBox = false, bool bOnlyReadDatatable = false)
        {
            // Unbinding first means the grid shows nothing while the query runs and stays empty if
            // the query fails.
            dataGrid1.ItemsSource = null;

            // An empty office selection falls back to the login office, so the office fragments
            // below have a code to work with.
            if (fbOffices.Code == null || fbOffices.Code == "")
                fbOffices.SetTextCode(GVar.LoginUser.OfficeCode, GVar.LoginUser.OfficeName);

            // Reloads the multi-price names for the current office before the query, so the column
            // pass after it matches this office.
            if (!m_bMultyPriceView && fbOffices.ResultMutiCode == "")
            {
                dataGrid1.SelectedItems.Clear();
                Select_Multi_First();
            }

            // A purchase-customer filter needs an office code, because the product_buy join is
            // tied to an office.
            if (fbCustomersBuy.Code != "")
            {
                if (fbOffices.Code == null || fbOffices.Code == "")
                {
                    MsgBox.ShowInformation(Properties.Resources.Str13012, "");
                    return;
                }
            }

            Cursor = Cursors.Wait;

            WaitDialog dlg = new WaitDialog(this.Owner, Properties.Resources.Str04546);

            // For the data-only read used by the stock move, the wait dialog and wait cursor are
            // dropped at once. The method then returns right after the query, and the caller works
            // with m_dtTable directly.
            if (bOnlyReadDatatable)
            {
                dlg.Close();
                this.Cursor = Cursors.Arrow;
            }

            string strQuery = string.Empty;

            // The last-sale-date column is shown, and its subquery added, only with this form
            // option. Turning the option off first saves the column's position, so it comes back
            // in the same place later.
            bool bShowLastDate = bool.Parse(m_cfgForm.GetValue("최종재고현황_최종출고일표기", "False"));
            if (bShowLastDate)
            {
                dataGrid1.SetColumnHidden("lastdate", false);
                var nNewIndex = GMod.ConvertToInt(m_cfgGrid.GetValue("StockFinalReport_lastdate_idx", col_lastdate.VisibleIndex.ToString()));
                if (col_lastdate.VisibleIndex != nNewIndex && nNewIndex >= 0)
                    col_lastdate.VisibleIndex = nNewIndex;
            }

            else
            {
                if (col_lastdate.Visible)
                    m_cfgGrid.SetValue("StockFinalReport_lastdate_idx", col_lastdate.VisibleIndex.ToString());

                dataGrid1.SetColumnHidden("lastdate", true);
            }

            // Choosing a load place adds pl.loadplace to the select, to the pl subquery and to the
            // grouping. Otherwise a blank constant column keeps the result shape the same.
            bool bLoadplace = (cmbLoadPlace.Text != string.Empty) ? true : false;
            string strLoadplace = (bLoadplace) ? "pl.loadplace" : "'' AS loadplace";

            strQuery = string.Empty;

            // 창고 설정
            string strStoreHs = string.Empty;
            // Storehouse filter fragment, appended after a column name. It is the multi-select
            // text when items are chosen. Otherwise it is ' = n' for a single chosen storehouse
            // without AddonGoldentr, and empty for all storehouses. Example: storehouse 3 gives '
            // = 3', which becomes 'i.scode = 3'.
            if (cmbStoreHouses_Multi.SelectedItems.Count > 0)
                strStoreHs = FillComboBoxUtil.GetComboBoxEditString(cmbStoreHouses_Multi, false);
            else if (!GVar.ConfigDB.AddonGoldentr && GMod.ConvertToInt(cmbStoreHouses.SelectedValue) > 0)
                strStoreHs = " = " + GMod.ConvertToInt(cmbStoreHouses.SelectedValue).ToString();

            // 사업장설정
            string ocode_str = string.Empty;
            // Office filter fragment: ' = code' for one office, or the finder's multi-code text
            // for several. It stays empty only when no office code is set.
            if (fbOffices.Code != "" && fbOffices.Code != null)
            {
                if (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null)
                    ocode_str = " = " + fbOffices.Code;
                else
                    ocode_str = fbOffices.ResultMutiCode;
            }

            // Select list: product columns plus aggregates over the i subquery, which already sums
            // stock per product. The outer SUM adds over the rows of the grouped join.
            strQuery += "SELECT p.prod_cate_code, pc.name AS category_name";
            strQuery += ", p.code AS pcode, p.code1 AS pcode1, p.code2 AS pcode2";
            strQuery += ", p.pce_bcode1, p.name AS pname, p.norm, p.unit";

            strQuery += ", d.ocode";

            strQuery += ", SUM(IFNULL(i.qty, 0)) AS cur_qty";

            strQuery += ", d.buyprice, p.code2, p.pce_bcode1 AS barcode, d.saleprice, d.baseprice";

            strQuery += ", p.stock_mng_yn";

            // Stock values multiply quantity by the login office's prices from d. A product with
            // no stock row gives NULL here, not 0.
            strQuery += ", SUM(i.qty * d.buyprice) AS buy_stockprice";
            strQuery += ", SUM(i.qty * d.saleprice) AS sale_stockprice";

            // With OptNewBoxCalc, box and bowl sizes come from set products containing this
            // product (boxp for boru_x_box_yn 1, bowlp for 0, both set_yn 2). Example: 53 units,
            // box 24, bowl 6 gives box 2, bowl (53 mod 24 = 5) div 6 = 0, and piece 53 - 48 - 0 =
            // 5. With no box size, bowl is 53 div 6 = 8 and piece is 53 - 48 = 5.
            if (GVar.ConfigDB.OptNewBoxCalc)
            {
                strQuery += ", SUM(i.qty) DIV boxp.box_qty AS box_qty";
                strQuery += ", IF(boxp.box_qty = 0 OR boxp.box_qty IS NULL, SUM(i.qty), MOD(SUM(i.qty), boxp.box_qty)) DIV bowlp.boru_qty AS bowl_qty";
                strQuery += ", CASE WHEN (boxp.box_qty = 0 OR boxp.box_qty IS NULL) AND (bowlp.boru_qty = 0 OR bowlp.boru_qty IS NULL) THEN 0";
                strQuery += "       WHEN (boxp.box_qty = 0 OR boxp.box_qty IS NULL) THEN SUM(i.qty) - bowlp.boru_qty * TRUNCATE(SUM(i.qty) / bowlp.boru_qty, 0)";
                strQuery += "       WHEN (bowlp.boru_qty = 0 OR bowlp.boru_qty IS NULL) THEN SUM(i.qty) - boxp.box_qty * TRUNCATE(SUM(i.qty) / boxp.box_qty, 0)";
                strQuery += "       ELSE SUM(i.qty) - boxp.box_qty * TRUNCATE(SUM(i.qty) / boxp.box_qty, 0)";
                strQuery += "            - bowlp.boru_qty * TRUNCATE((SUM(i.qty) - boxp.box_qty * TRUNCATE(SUM(i.qty) / boxp.box_qty, 0)) / bowlp.boru_qty, 0)";
                strQuery += "  END AS piece_qty";

                strQuery += ", boxp.box_qty AS packqty, bowlp.boru_qty AS bowlpackqty";
                strQuery += ", " + strLoadplace;
            }

            else
            {
                // Otherwise the sizes are the product's own packqty and bowlpackqty. Example with
                // bowl use: 65 units, pack 24, bowl 6 gives box 2, bowl 17 div 6 = 2, piece 17 mod
                // 6 = 5. Without bowl use, piece is 65 mod 24 = 17.
                strQuery += ", p.packqty, p.bowlpackqty";

                if (GVar.IsBowlUse || GVar.ConfigDB.AddonBoxManage2)
                {
                    strQuery += ", SUM(i.qty) DIV p.packqty AS box_qty";
                    strQuery += ", MOD(SUM(i.qty), p.packqty) DIV p.bowlpackqty AS bowl_qty";
                    strQuery += ", MOD(MOD(SUM(i.qty), p.packqty), p.bowlpackqty) AS piece_qty";
                    strQuery += ", " + strLoadplace;
                }

                else
                {
                    strQuery += ", SUM(i.qty) DIV p.packqty AS box_qty";
                    strQuery += ", MOD(SUM(i.qty), p.packqty) AS piece_qty";
                    strQuery += ", " + strLoadplace;
                }
            }

            strQuery += ", pm.name AS prod_maker";
            strQuery += ", p.remarks";

            strQuery += ", pc2.name AS prod_cate_name2, pc3.name AS prod_cate_name3";

            strQuery += ", p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5";
            strQuery += ", p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10";

            strQuery += ", cd.name AS tax_name";

            strQuery += ", p.prod_wt";

            strQuery += ", p.maker_code";

            // Safe stock bounds from pl. Products with no load-place row get 0 for both.
            strQuery += ", IFNULL(pl.min_optimum_qty, 0) AS safe_min_qty, IFNULL(pl.max_optimum_qty, 0) AS safe_max_qty";

            strQuery += ", p.tax_yn";

            // Open sale balance (non_qty_s) and open purchase balance (non_qty_b). availqty1 =
            // stock - open sales + open purchases, and availqty2 = stock - open sales. Example:
            // stock 60, open sales 20 and open purchases 30 give 70 and 40.
            strQuery += ", IFNULL(ord_s.non_qty, 0) AS non_qty_s";
            strQuery += ", IFNULL(ord_b.non_qty, 0) AS non_qty_b";
            strQuery += ", SUM(IFNULL(i.qty, 0)) - IFNULL(ord_s.non_qty, 0) + IFNULL(ord_b.non_qty, 0) AS availqty1";
            strQuery += ", SUM(IFNULL(i.qty, 0)) - IFNULL(ord_s.non_qty, 0) AS availqty2";

            // Reorder need is the shortfall of availqty1 against the minimum safe stock, never
            // below 0. Example: minimum 100 with availqty1 70 gives 30, while availqty1 120 gives
            // 0.
            strQuery += ", GREATEST(0, IFNULL(pl.min_optimum_qty, 0) - (SUM(IFNULL(i.qty, 0)) - IFNULL(ord_s.non_qty, 0) + IFNULL(ord_b.non_qty, 0))) AS order_req_qty";

            // The last-sale date is the newest deal date from the lt subquery joined further
            // below.
            if (bShowLastDate)
                strQuery += ", MAX(lt.lastdate) AS lastdate";

            // Averages are per month: the quantity over the last 90, 180 or 270 days divided by 3,
            // 6 or 9 and rounded to one decimal. Example: 45 sold in 90 days gives 15.0. When
            // unchecked, constant zeros keep the same columns without the extra joins.
            if (chkAvgQty.IsChecked == true)
            {
                strQuery += ", IFNULL(ROUND(avg_s3.sale_qty / 3, 1), 0) AS avg_sale_qty_3m";
                strQuery += ", IFNULL(ROUND(avg_b3.buy_qty / 3, 1), 0) AS avg_buy_qty_3m";
                strQuery += ", IFNULL(ROUND(avg_s6.sale_qty / 6, 1), 0) AS avg_sale_qty_6m";
                strQuery += ", IFNULL(ROUND(avg_b6.buy_qty / 6, 1), 0) AS avg_buy_qty_6m";
                strQuery += ", IFNULL(ROUND(avg_s9.sale_qty / 9, 1), 0) AS avg_sale_qty_9m";
                strQuery += ", IFNULL(ROUND(avg_b9.buy_qty / 9, 1), 0) AS avg_buy_qty_9m";
            }

            else
            {
                strQuery += ", 0 AS avg_sale_qty_3m, 0 AS avg_buy_qty_3m";
                strQuery += ", 0 AS avg_sale_qty_6m, 0 AS avg_buy_qty_6m";
                strQuery += ", 0 AS avg_sale_qty_9m, 0 AS avg_buy_qty_9m";
            }

            // Product master is the driving table. Every other source is joined to p.code.
            strQuery += " FROM product_m AS p";
            strQuery += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";

            // Prices come from the login office's product_d row, not from the selected offices.
            // The LEFT JOIN keeps products that have no such row.
            strQuery += " LEFT JOIN (";
            strQuery += "   SELECT ocode, pcode, buyprice, saleprice, baseprice, hidden";
            strQuery += "   FROM product_d";
            strQuery += "   WHERE ocode = " + GVar.LoginUser.OfficeCode;
            strQuery += " ) AS d ON p.code = d.pcode";

            // These inner joins drop products missing a maker, group 2 or group 3 row. The
            // optional join after them limits categories to those assigned to the login office,
            // when both the DB and form settings allow it and the office has such assignments.
            strQuery += " INNER JOIN product_maker AS pm ON (p.maker_code = pm.code)";
            strQuery += " INNER JOIN product_category2 AS pc2 ON (p.prod_cate_code2 = pc2.code)";
            strQuery += " INNER JOIN product_category3 AS pc3 ON (p.prod_cate_code3 = pc3.code)";

            // 소분류그룹별
            if (bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", "False")) &&
                bool.Parse(m_cfgForm.GetValue("최종재고현황_사업장별지정상품소분류만검색", "True")) &&
                ProductCategoryTable.GetOfficeXProudctCateogry(GVar.LoginUser.OfficeCode))
                    strQuery += " INNER JOIN office_x_product_category AS op ON (pc.code = op.prod_cate_code AND op.ocode = " + GVar.LoginUser.OfficeCode + ")";

            // Stock per product from stock_current, limited to storehouses linked to their office
            // and not hidden, and filtered by the office and storehouse fragments. Grouping by
            // pcode gives one row per product, so the outer SUM does not multiply stock.
            strQuery += " LEFT JOIN (";
            strQuery += "   SELECT i.pcode, SUM(i.qty) AS qty";
            strQuery += "   FROM stock_current AS i";
            strQuery += "   INNER JOIN office_x_storehouse AS os ON (i.ocode = os.ocode AND i.scode = os.scode)";
            strQuery += "   INNER JOIN storehouses AS sh ON (os.scode = sh.code AND sh.hidden = 0)";
            strQuery += "   WHERE 1=1";
            // A single office uses its code directly. Several offices use the finder's fragment.
            // The same choice repeats in every subquery below.
            if ((fbOffices.Code != "" && fbOffices.Code != null) &&
                (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null))
                    strQuery += "   AND i.ocode = " + fbOffices.Code;
            else
            {
                if (!string.IsNullOrEmpty(ocode_str))
                    strQuery += "   AND i.ocode " + ocode_str;
            }

            // No storehouse fragment means every linked, visible storehouse counts.
            if (!string.IsNullOrEmpty(strStoreHs))
                strQuery += "   AND i.scode " + strStoreHs;

            strQuery += "   GROUP BY i.pcode";
            strQuery += " ) AS i ON p.code = i.pcode";


            // Load-place data per product for the login office and its lowest storehouse code, or
            // 1 when the office has none. MIN collapses several rows into one per product, or per
            // product and place when a place is chosen.
            strQuery += " LEFT JOIN (";
            strQuery += "   SELECT pcode";
            strQuery += "   , MIN(min_optimum_qty) AS min_optimum_qty";
            strQuery += "   , MIN(max_optimum_qty) AS max_optimum_qty";
            if (bLoadplace)
            {
                strQuery += "   , loadplace";
            }
            strQuery += "   FROM product_loadplace";
            strQuery += "   WHERE 1=1";
            strQuery += "   AND ocode =" + GVar.LoginUser.OfficeCode;
            strQuery += "   AND scode = (select ifnull(min(scode), 1) from office_x_storehouse where ocode=" + GVar.LoginUser.OfficeCode + ")";
            strQuery += "   GROUP BY pcode";
            if (bLoadplace)
            {
                strQuery += "   , loadplace";
            }
            strQuery += " ) AS pl ON p.code = pl.pcode";

            // Tax name from the code dictionary, matching p.tax_yn under category 4. The table
            // name and the extra condition come from the GMod helpers.
            strQuery += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " AS cd";
            strQuery += " ON p.tax_yn = cd.code AND cd.cate_code = 4" + GMod.GetTransWhr("cd");

            // Set-product joins that supply the box and bowl sizes used by the OptNewBoxCalc
            // formulas above.
            if (GVar.ConfigDB.OptNewBoxCalc)
            {
                strQuery += " LEFT JOIN (SELECT a.child_pcode, b.boru_qty FROM product_set a INNER JOIN product_m b ON a.parent_pcode = b.code WHERE b.boru_x_box_yn = 0 AND b.set_yn = 2) AS bowlp ON p.code = bowlp.child_pcode";
                strQuery += " LEFT JOIN (SELECT a.child_pcode, b.box_qty FROM product_set a INNER JOIN product_m b ON a.parent_pcode = b.code WHERE b.boru_x_box_yn = 1 AND b.set_yn = 2) AS boxp ON p.code = boxp.child_pcode";
            }

            // Latest sale deal date per product within the selected offices. MAX in the outer
            // select then gives one date per report row.
            if (bShowLastDate)
            {
                strQuery += " LEFT JOIN (";
                strQuery += "   SELECT sd.pcode, MAX(sm.dealdate) AS lastdate";
                strQuery += "   FROM sale_m AS sm INNER JOIN sale_d AS sd ON sm.midx = sd.midx";
                strQuery += "   WHERE 1=1";

                if ((fbOffices.Code != "" && fbOffices.Code != null) &&
                (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null))
                    strQuery += "   AND sm.ocode = " + fbOffices.Code;
                else
                {
                    if (!string.IsNullOrEmpty(ocode_str))
                        strQuery += "   AND sm.ocode " + ocode_str;
                }
                strQuery += "   GROUP BY sd.pcode";
                strQuery += " ) AS lt ON p.code = lt.pcode";
            }

            // Open sale order balance per product. It covers lines not fully shipped (|qty| >
            // |shipped|) or with qty 0, summed as qty - shipped and kept only when positive.
            strQuery += " LEFT JOIN (";
            strQuery += "   SELECT pcode, IFNULL(SUM(non_qty), 0) AS non_qty FROM (";

            // 세트가 아닌경우
            strQuery += "     SELECT b.pcode, SUM(b.qty - b.out_tot_qty) AS non_qty";
            strQuery += "     FROM sale_ord_m AS a";
            strQuery += "     INNER JOIN sale_ord_d AS b ON a.midx = b.midx";
            // Each order is matched to its office's lowest storehouse code. That code is what the
            // storehouse filter tests for orders.
            strQuery += "     INNER JOIN (SELECT ocode, MIN(scode) AS scode FROM office_x_storehouse GROUP BY ocode) AS os_map ON a.ocode = os_map.ocode";
            strQuery += "     WHERE (ABS(b.qty) > ABS(b.out_tot_qty) OR b.qty = 0)";
            // 사업장 조건
            if ((fbOffices.Code != "" && fbOffices.Code != null) && (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null))
                strQuery += "     AND a.ocode = " + fbOffices.Code;
            else
            {
                if (!string.IsNullOrEmpty(ocode_str))
                    strQuery += "     AND a.ocode " + ocode_str;
            }
            // 창고 조건
            if (!string.IsNullOrEmpty(strStoreHs))
                strQuery += "     AND os_map.scode " + strStoreHs;

            strQuery += "     GROUP BY b.pcode HAVING SUM(b.qty - b.out_tot_qty) > 0";

            // Set orders are converted into component units. Example: a set line of 3 with 1
            // shipped and child_qty 2 counts (3 - 1) × 2 = 4 for the component.
            strQuery += "     UNION ALL";

            // 세트인 경우, 단품 기준
            strQuery += "     SELECT ps.child_pcode AS pcode, SUM((b.qty - b.out_tot_qty) * ps.child_qty) AS non_qty";
            strQuery += "     FROM sale_ord_m AS a";
            strQuery += "     INNER JOIN sale_ord_d AS b ON a.midx = b.midx";
            strQuery += "     INNER JOIN product_set AS ps ON b.pcode = ps.parent_pcode";
            strQuery += "     INNER JOIN (SELECT ocode, MIN(scode) AS scode FROM office_x_storehouse GROUP BY ocode) AS os_map ON a.ocode = os_map.ocode";
            strQuery += "     WHERE (ABS(b.qty) > ABS(b.out_tot_qty) OR b.qty = 0)";
            // 사업장 조건
            if ((fbOffices.Code != "" && fbOffices.Code != null) && (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null))
                strQuery += "     AND a.ocode = " + fbOffices.Code;
            else
            {
                if (!string.IsNullOrEmpty(ocode_str))
                    strQuery += "     AND a.ocode " + ocode_str;
            }
            // 창고 조건
            if (!string.IsNullOrEmpty(strStoreHs))
                strQuery += "     AND os_map.scode " + strStoreHs;

            strQuery += "     GROUP BY ps.child_pcode HAVING SUM((b.qty - b.out_tot_qty) * ps.child_qty) > 0";

            // Both parts are added per product, so a product sold both alone and inside sets gets
            // one combined balance.
            strQuery += "   ) AS A GROUP BY pcode";
            strQuery += " ) AS ord_s ON p.code = ord_s.pcode";

            // The same structure over purchase orders gives the open purchase balance used by
            // availqty1 and the reorder need.
            strQuery += " LEFT JOIN (";
            strQuery += "   SELECT pcode, IFNULL(SUM(non_qty), 0) AS non_qty FROM (";

            // 세트가 아닌경우
            strQuery += "     SELECT b.pcode, SUM(b.qty - b.out_tot_qty) AS non_qty";
            strQuery += "     FROM buy_ord_m AS a";
            strQuery += "     INNER JOIN buy_ord_d AS b ON a.midx = b.midx";
            strQuery += "     INNER JOIN (SELECT ocode, MIN(scode) AS scode FROM office_x_storehouse GROUP BY ocode) AS os_map ON a.ocode = os_map.ocode";
            strQuery += "     WHERE (ABS(b.qty) > ABS(b.out_tot_qty) OR b.qty = 0)";
            // 사업장 조건
            if ((fbOffices.Code != "" && fbOffices.Code != null) && (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null))
                strQuery += "     AND a.ocode = " + fbOffices.Code;
            else
            {
                if (!string.IsNullOrEmpty(ocode_str))
                    strQuery += "     AND a.ocode " + ocode_str;
            }
            // 창고 조건
            if (!string.IsNullOrEmpty(strStoreHs))
                strQuery += "     AND os_map.scode " + strStoreHs;

            strQuery += "     GROUP BY b.pcode HAVING SUM(b.qty - b.out_tot_qty) > 0";

            strQuery += "     UNION ALL";

            // 세트인 경우, 단품 기준
            strQuery += "     SELECT ps.child_pcode AS pcode, SUM((b.qty - b.out_tot_qty) * ps.child_qty) AS non_qty";
            strQuery += "     FROM buy_ord_m AS a";
            strQuery += "     INNER JOIN buy_ord_d AS b ON a.midx = b.midx";
            strQuery += "     INNER JOIN product_set AS ps ON b.pcode = ps.parent_pcode";
            strQuery += "     INNER JOIN (SELECT ocode, MIN(scode) AS scode FROM office_x_storehouse GROUP BY ocode) AS os_map ON a.ocode = os_map.ocode";
            strQuery += "     WHERE (ABS(b.qty) > ABS(b.out_tot_qty) OR b.qty = 0)";
            // 사업장 조건
            if ((fbOffices.Code != "" && fbOffices.Code != null) && (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null))
                strQuery += "     AND a.ocode = " + fbOffices.Code;
            else
            {
                if (!string.IsNullOrEmpty(ocode_str))
                    strQuery += "     AND a.ocode " + ocode_str;
            }
            // 창고 조건
            if (!string.IsNullOrEmpty(strStoreHs))
                strQuery += "     AND os_map.scode " + strStoreHs;

            strQuery += "     GROUP BY ps.child_pcode HAVING SUM((b.qty - b.out_tot_qty) * ps.child_qty) > 0";

            strQuery += "   ) AS A GROUP BY pcode";
            strQuery += " ) AS ord_b ON p.code = ord_b.pcode";

            // Builds six joins: sales and purchases over 90, 180 and 270 days, aliased
            // avg_s3/avg_b3, avg_s6/avg_b6 and avg_s9/avg_b9 to match the select list. Only
            // slip_type 0 lines are counted.
            if (chkAvgQty.IsChecked == true)
            {
                string[] col = { "90", "180", "270" };
                string[] wik = { "3", "6", "9" };

                for (int i = 0; i < 3; i++)
                {
                    strQuery += " LEFT JOIN (SELECT sd.pcode, SUM(sd.qty) AS sale_qty";
                    strQuery += "   FROM sale_m AS sm INNER JOIN sale_d AS sd ON sm.midx = sd.midx";
                    strQuery += "   WHERE sm.dealdate >= DATE_SUB(NOW(), INTERVAL " + col[i] + " DAY) AND sd.slip_type = 0";

                    if ((fbOffices.Code != "" && fbOffices.Code != null) &&
                    (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null))
                        strQuery += "   AND sm.ocode = " + fbOffices.Code;
                    else
                    {
                        if (!string.IsNullOrEmpty(ocode_str))
                            strQuery += "   AND sm.ocode " + ocode_str;
                    }

                    strQuery += "   GROUP BY sd.pcode) AS avg_s" + wik[i] + " ON p.code = avg_s" + wik[i] + ".pcode";

                    strQuery += " LEFT JOIN (SELECT bd.pcode, SUM(bd.qty) AS buy_qty";
                    strQuery += "   FROM buy_m AS bm INNER JOIN buy_d AS bd ON bm.midx = bd.midx";
                    strQuery += "   WHERE bm.dealdate >= DATE_SUB(NOW(), INTERVAL " + col[i] + " DAY) AND bd.slip_type = 0";

                    if ((fbOffices.Code != "" && fbOffices.Code != null) &&
                    (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null))
                        strQuery += "   AND bm.ocode = " + fbOffices.Code;
                    else
                    {
                        if (!string.IsNullOrEmpty(ocode_str))
                            strQuery += "   AND bm.ocode " + ocode_str;
                    }

                    strQuery += "   GROUP BY bd.pcode) AS avg_b" + wik[i] + " ON p.code = avg_b" + wik[i] + ".pcode";
                }
            }

            // 거래처 설정이 있을경우
            if (fbCustomersBuy.Code != "" && fbCustomersBuy.Code != null)
            {
                // product_buy for the login office links products to purchase customers. The
                // pb.ccode condition is added in the WHERE clause below.
                strQuery += " LEFT JOIN product_buy AS pb ON (p.code = pb.pcode AND pb.ocode = " +
                            GVar.LoginUser.OfficeCode + ")";
            }

            // WHERE 1=1 lets every condition below start with AND.
            strQuery += " WHERE 1=1";

            // 비재고상품 포함유무
            if (chkManageInc.IsChecked == false)
                strQuery += " AND p.stock_mng_yn = true";

            // 재고 0 포함유무
            if (chkStockZeroInc.IsChecked == false)
                strQuery += " AND i.qty <> 0";

            // Hidden products and set products (set_yn not 0) never appear. When zero stock is
            // excluded, products without any stock row also drop out, because NULL <> 0 is not
            // true.
            strQuery += " AND p.hidden = 0";

            strQuery += " AND p.set_yn = 0";


            // KEY값 검색
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                // A single chosen product code overrides the name, category and norm filters. The
                // name text is used as the whole LIKE pattern with no added wildcards. The
                // category matches code2 by prefix, and the norm must end with the typed text.
                if (fbProduct.Code != string.Empty && Int32.Parse(fbProduct.Code) > 0)
                    strQuery += " AND p.code = " + fbProduct.Code;
                else
                {
                    // 상품명 검색조건 설정
                    if (fbProduct.Text != string.Empty)
                        strQuery += " AND p.name LIKE '" + EscapeSqlText(fbProduct.Text) + "'";
                    //FirstCategory
                    if (cmbProductCategory.SelectedIndex > 0)
                        strQuery += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";

                    if (txtNorm.Text != string.Empty)
                        strQuery += " AND p.norm LIKE '%" + EscapeSqlText(txtNorm.Text) + "'";
                }
            }

            else
            {
                // Several chosen products: the finder's fragment follows p.code, and only the norm
                // filter still applies.
                strQuery += String.Format(" AND p.code {0}", fbProduct.ResultMutiCode);

                if (txtNorm.Text != string.Empty)
                    strQuery += " AND p.norm LIKE '%" + EscapeSqlText(txtNorm.Text) + "'";
            }

            // 상품 그룹1
            if (cmbProductCategory2.SelectedIndex > 0)
                strQuery += " AND p.prod_cate_code2 = " + cmbProductCategory2.SelectedValue?.ToString();

            // 상품 그룹2
            if (cmbProductCategory3.SelectedIndex > 0)
                strQuery += " AND p.prod_cate_code3 = " + cmbProductCategory3.SelectedValue?.ToString();

            // 거래처
            if (fbCustomersBuy.Code != "" && fbCustomersBuy.Code != null)
            {
                if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
                    strQuery += String.Format(" AND pb.ccode = {0}", fbCustomersBuy.Code);
                else
                    strQuery += String.Format(" AND pb.ccode {0}", fbCustomersBuy.ResultMutiCode);
            }

            // JEJOPRO인 경우 상품분류 검색 조건에 포함
            if (GVar.ConfigDB.AddonJejoPro)
            {
                if (cmbProdType.SelectedValue != null && GMod.ConvertToInt(cmbProdType.SelectedValue) >= 0)
                    strQuery += String.Format(" AND p.prod_type = {0}", cmbProdType.SelectedValue);

            }

            if (bLoadplace)
            {
                strQuery += " AND pl.loadplace = '" + EscapeSqlText(cmbLoadPlace.Text) + "'";
            }

            if (bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", "False")) &&
                bool.Parse(m_cfgForm.GetValue("최종재고현황_사업장별지정상품만검색", "True")))
            {
                strQuery += " AND d.hidden = 0";
            }

            // 제조사
            if (cmbMaker.Text != string.Empty && cmbMaker.SelectedIndex > 0)
                strQuery += " AND pm.code = " + cmbMaker.SelectedValue?.ToString();

            // 과세구분
            if (cmbProdVat.SelectedIndex > 0)
                strQuery += " AND p.tax_yn = " + (cmbProdVat.SelectedIndex - 1).ToString();

            // Grouping keeps one row per product together with the joined single-valued columns.
            // The load place and the set-based box and bowl sizes join the list only when they are
            // selected.
            strQuery += " GROUP BY p.prod_cate_code, pc.name, p.code, p.code1, p.code2, p.pce_bcode1";
            strQuery += ", p.name, p.norm, p.unit";
            strQuery += ", d.buyprice, d.saleprice, d.baseprice, p.stock_mng_yn, d.ocode";
            strQuery += ", p.packqty, p.bowlpackqty, p.remarks, pm.name";
            strQuery += ", pc2.name, pc3.name";
            strQuery += ", p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5";
            strQuery += ", p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10";
            strQuery += ", cd.name, p.prod_wt, p.maker_code, p.tax_yn";
            strQuery += ", pl.min_optimum_qty, pl.max_optimum_qty";
            strQuery += ", ord_s.non_qty, ord_b.non_qty";

            if (bLoadplace)
                strQuery += ", pl.loadplace";

            if (GVar.ConfigDB.OptNewBoxCalc)
                strQuery += ", boxp.box_qty, bowlp.boru_qty";

            // Sorted by category name and code, then optionally by maker, then by name, norm and
            // code.
            strQuery += " ORDER BY pc.name, p.prod_cate_code";

            if (GMod.ConvertToInt(cmbOrderBy.SelectedValue) == 1)
                strQuery += ", pm.name, p.maker_code";

            strQuery += ", p.name, p.norm, p.code";
            try
            {
                // With bOnlyReadDatatable the method stops right after the read, skipping
                // multi-price, price hiding, load places and binding.
                m_dtTable = GVar.Db.GetDataTable(strQuery);

                if (bOnlyReadDatatable)
                    return;
            }
            catch (Exception f)
            {
                // On failure the dialog closes, the error goes to the common handler, and the grid
                // stays unbound.
                dlg.Close();
                GMod.ExceptionCommon(f);
                return;
            }
            // An empty result is only reported with a floating message. The steps below still run
            // on the empty table.
            if (m_dtTable.Rows.Count == 0)
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false);

            // Multi-price values are filled only for a single office with the columns not
            // suppressed. Otherwise any multi-price grid columns are removed.
            if (!m_bMultyPriceView && fbOffices.ResultMutiCode == "")
                Select_Multi_Find("");

            else
            {
                DeleteMutilPrice();
            }

            // With OtherOfficeBPriceHide, rows whose ocode is not the login office lose their buy
            // price and buy stock value before binding.
            if (GVar.Auth.OtherOfficeBPriceHide && m_dtTable != null && m_dtTable.Rows.Count > 0)
            {
                foreach (DataRow dr in m_dtTable.Rows)
                {
                    if (GMod.ConvertToInt(dr["ocode"]) != GVar.LoginUser.OfficeCode)
                    {
                        dr["buyprice"] = DBNull.Value;
                        dr["buy_stockprice"] = DBNull.Value;
                    }
                }
            }

            // Place data for the unbound load-place columns is reloaded for the new rows before
            // binding, so CustomUnboundColumnData finds it.
            if (m_isLoadplaceColumnShow)
                UpdateProductLoadplaces();

            dataGrid1.ItemsSource = m_dtTable;
            dataGrid1.Focus();

            this.Cursor = Cursors.Arrow;

            // Keep-quantity lines are inserted after binding, inside a grid data update, and only
            // when there are rows.
            if (GVar.ConfigDB.AddonAllalor && m_dtTable.Rows.Count > 0)
            {
                if (chkKeepQty.IsChecked == true)
                    ViewKeepQtyLine();
            }

            // With AddonGoldentr any grid filter left from earlier is cleared after each query.
            if (GVar.ConfigDB.AddonGoldentr)
            {
                dataGrid1.FilterString = "";
            }

            if (GVar.IsBowlUse || GVar.ConfigDB.AddonBoxManage2)
            {
                string[] arSummary = { "cur_qty", "box_qty", "bowl_qty", "piece_qty", "buy_stockprice", "sale_stockprice" };
            }

            dlg.Close();
        }

        /// <summary>
        /// Doubles backslashes and single quotes so typed text stays inside a quoted SQL literal.
        /// Example: O'Neil becomes O''Neil, and a\b becomes a\\b. Null and empty strings are
        /// returned unchanged.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;

            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Inserts a keep-quantity line after each product's rows. These lines have no pcode and
        /// are marked isSubTotal = 1, which the double-click, F12 and offset code rely on to skip
        /// them.
        /// </summary>
        private void ViewKeepQtyLine()
        {
            double _keepQty = 0;

            // The marker column is added once and kept for later calls.
            if (!m_dtTable.Columns.Contains("isSubTotal"))
            {
                var isSubTotal = new DataColumn("isSubTotal", typeof(int));
                m_dtTable.Columns.Add(isSubTotal);
            }

            int _rowIdx = m_dtTable.Rows.Count;
            // Expects at least one row. RefreshSheet calls this only when rows exist.
            string _pcode = m_dtTable.Rows[0]["pcode"].ToString();
            int i = 0;

            // Holds grid refresh until every insertion is done.
            dataGrid1.BeginDataUpdate();
            for (i = 0; i < _rowIdx; i++)
            {
                // Skips rows already marked, so an inserted line is not taken as a product change.
                // Example with pcodes A, A, B: at i = 2 the code changes, so a line for A is
                // inserted at 2 and the count grows to 4. Row 3 is B again, and after the loop the
                // line for B is appended at 4.
                if ((m_dtTable.Rows[i]["isSubTotal"].ToString() != "1") &&
                    _pcode != string.Empty &&
                    _pcode != m_dtTable.Rows[i]["pcode"].ToString())
                {
                    DataRow dr = m_dtTable.NewRow();
                    _keepQty = 0;

                    dr["pname"] = "주문수량&가용재고&출고지시&발주값";
                    // keepqty gets stock minus ordered quantity and keep_ord_qty gets the ordered
                    // quantity, both through GetSTockAllalor.
                    dr["keepqty"] = GetSTockAllalor(_pcode, out _keepQty);
                    dr["keep_ord_qty"] = _keepQty;
                    _pcode = m_dtTable.Rows[i]["pcode"].ToString();
                    m_dtTable.Rows.InsertAt(dr, i);
                    _rowIdx++;
                    m_dtTable.Rows[i]["isSubTotal"] = 1;
                }
            }
            // The loop always ends with i equal to the grown row count, so the last product's line
            // is always added here.
            if (i == _rowIdx)
            {
                _keepQty = 0;
                DataRow dr = m_dtTable.NewRow();

                dr["pname"] = "주문수량&가용재고&출고지시&발주값";
                dr["keepqty"] = GetSTockAllalor(_pcode, out _keepQty);
                dr["keep_ord_qty"] = _keepQty;
                m_dtTable.Rows.InsertAt(dr, i);
                m_dtTable.Rows[i]["isSubTotal"] = 1;
            }

            dataGrid1.EndDataUpdate();
        
        }

        /// <summary>
        /// Returns stock minus ordered quantity for one product and passes the ordered quantity
        /// out. It uses the single selected office, or the login office when several offices are
        /// chosen. When no stock figure exists, both results are 0. Example: stock 40 and ordered
        /// 15 return 25 with 15 out.
        /// </summary>
        private double GetSTockAllalor(string _sPcode, out double _dOrdqty)
        {
            _dOrdqty = 0;
            double retKeepQty = 0;
            int nOcode = GVar.LoginUser.OfficeCode;

            if (fbOffices.Code != "" && fbOffices.Code != null)
            {
                if (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null)
                    nOcode = Int32.Parse(fbOffices.Code);
            }

            double? Curqty = StockCurrentTable.GetRowStock_Allalor(Int32.Parse(_sPcode), nOcode);         

            if (Curqty == null)
                retKeepQty = 0;
            else
            {
                double ordqty = StockCurrentTable.GetOrderQty_Allalor(Int32.Parse(_sPcode), 0);
                _dOrdqty = ordqty;
                retKeepQty = (double)Curqty - ordqty;
            }

            return retKeepQty;
        }


        /// <summary>
        /// Converts text to int by truncating its numeric value. Examples: '3.7' gives 3, '-2.9'
        /// gives -2, and null or empty gives 0.
        /// </summary>
        private int ConvertInt(string value)
        {
            int result = 0;
            if (value == null || value.Length == 0)
                return 0;

            value = System.Math.Truncate(double.Parse(value)).ToString();
            if (!int.TryParse(value, out result))
            {
                if (value == "True")
                    result = 1;
                else if (value == "False")
                    result = 0;
            }
            return result;
        }

        /// <summary>
        /// Colours the cur_qty and stockprice cells red when negative and black otherwise, row by
        /// row through the realised cell editors.
        /// </summary>
        private void ApplyForegroundRedColor()
        {
            // 마이너스 값이면 빨간색으로 표시해준다 - 시작
            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                double nValue = double.Parse(dataGrid1.GetCellValue(i, "cur_qty").ToString());
                var ce = dataGrid1.View.GetCellElementByRowHandleAndColumn(i, dataGrid1.Columns["cur_qty"]) as LightweightCellEditor;

                if (nValue < 0)
                    ce.Foreground = System.Windows.Media.Brushes.Red;

                else
                    ce.Foreground = System.Windows.Media.Brushes.Black;

                double nValue2 = double.Parse(dataGrid1.GetCellValue(i, "stockprice").ToString());
                ce = dataGrid1.View.GetCellElementByRowHandleAndColumn(i, dataGrid1.Columns["stockprice"]) as LightweightCellEditor;

                if (nValue2 < 0)
                    ce.Foreground = System.Windows.Media.Brushes.Red;

                else
                    ce.Foreground = System.Windows.Media.Brushes.Black;


            }
            // 종료
        }

        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            // Picks a category in a popup. The result goes to the category combo, and the grid is
            // cleared so old rows do not seem to match the new filter.
            ProductCategoryPopUpWindow wnd = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            wnd.Owner = this.Owner;

            if (wnd.ShowDialog() == true)
            {
                cmbProductCategory.SelectedValue = wnd.Code2_Sub_Result;

                dataGrid1.ItemsSource = null;
            }
        }

        private void fbProduct_AfterFind(object sender, bool succ)
        {
            // Any product search result clears the grid for the same reason. The query runs only
            // on request.
            dataGrid1.ItemsSource = null;
        }

        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                // The Params type name decides whether the finder must be swapped. A parameter
                // already of the wanted type is kept, with its settings.
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" ||
                    fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
                {
                    ProductDalvazoFindWindow.Params param = new ProductDalvazoFindWindow.Params("");
                    param.IsAllowMultiSelect = true;
                    param.IsShowBoxData = false;
                    param.IsShowSetData = false;
                    param.IsMultiQtyView = false;
                    param.IsStockReportYn = true;

                    fbProduct.Parms = param;
                }
            }

            else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" ||
                    fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    ProductFindWindow.Params param = new ProductFindWindow.Params("");
                    param.IsAllowMultiSelect = true;
                    param.IsShowBoxData = false;
                    param.IsShowSetData = false;
                    param.IsMultiQtyView = false;
                    param.IsStockReportYn = true;

                    fbProduct.Parms = param;
                }
            }

            else
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params" ||
                    fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    ProductInformalFindWindow.Params param = new ProductInformalFindWindow.Params("");
                    param.IsAllowMultiSelect = true;
                    param.IsShowBoxData = false;
                    param.IsShowSetData = false;
                    param.IsMultiQtyView = false;
                    param.IsStockReportYn = true;

                    fbProduct.Parms = param;
                }
            }
        }

        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The RemovedItems check ignores the first selection made while a combo is filled. The
            // other SelectionChanged handlers follow the same pattern.
            if (e.RemovedItems.Count == 0)
                return;
        }

        private void cmbProductCategory2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            // Saves the chosen group for the next opening. A null selection writes the stored
            // value back unchanged.
            if (cmbProductCategory2.SelectedValue != null)
                m_cfgForm.SetValue("최종재고현황_상품그룹1", cmbProductCategory2.SelectedValue.ToString());

            else
                m_cfgForm.SetValue("최종재고현황_상품그룹1", m_cfgForm.GetValue("최종재고현황_상품그룹1", "-1"));
        }

        private void cmbProductCategory3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            if (cmbProductCategory3.SelectedValue != null)
                m_cfgForm.SetValue("최종재고현황_상품그룹2", cmbProductCategory3.SelectedValue.ToString());

            else
                m_cfgForm.SetValue("최종재고현황_상품그룹2", m_cfgForm.GetValue("최종재고현황_상품그룹2", "-1"));
        }

        private bool IsDate(string date)
        {
            DateTime m_temp_date;

            // True when the text parses as a date under the current culture.
            if (DateTime.TryParse(date, out m_temp_date))
                return true;

            else
                return false;
        }

        // Office 셋팅이 변경되었을 때
        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        // 창고정보가 변경되었을 때
        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores the first fill. Otherwise it clears the grid, reloads load places for the
            // selected offices and storehouses (the multi text with AddonGoldentr), and under WMS
            // reloads the racks.
            if (e.RemovedItems.Count == 0)
                return;

            dataGrid1.ItemsSource = null;

            var strStoreHsMulti = "";
            if (GVar.ConfigDB.AddonGoldentr)
                strStoreHsMulti = FillComboBoxUtil.GetComboBoxEditString(cmbStoreHouses_Multi, false);

            // Several offices pass the finder's code fragment. One office passes its code parsed
            // as an int, which InitLoadPlace turns into ' = n'.
            if (fbOffices.ResultMutiCode != "" && fbOffices.ResultDataTable.Rows.Count > 0)
                InitLoadPlace(fbOffices.ResultMutiCode, cmbStoreHouses.SelectedValue, strStoreHsMulti);
            else
                InitLoadPlace(Int32.Parse(fbOffices.Code), cmbStoreHouses.SelectedValue, strStoreHsMulti);

            if (GVar.ConfigDB.AddonWms)
            {
                if (cmbStoreHouses.SelectedValue != null)
                {
                    // A chosen storehouse refills the rack combo for that storehouse.
                    int nScode = Int32.Parse(cmbStoreHouses.SelectedValue.ToString());
                    FillComboBoxUtil.Fill(cmbRack, WmsRackTable.GetFillComboBoxData(nScode), FillComboBoxUtil.TopItemType.ALL);
                }
            }
        }

        private void cmbRack_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            dataGrid1.ItemsSource = null;

            if (GVar.ConfigDB.AddonWms)
            {
                if (cmbRack.SelectedValue != null)
                {                 
                    // A chosen rack refills the rack-case combo for that rack.
                    int nRackCode = Int32.Parse(cmbRack.SelectedValue.ToString());
                    FillComboBoxUtil.Fill(cmbRackCase, WmsRackCaseTable.GetFillComboBoxData(nRackCode), FillComboBoxUtil.TopItemType.ALL);
                }
            }
        }

        private void cmbRackCase_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            // A changed rack case only clears the grid.
            dataGrid1.ItemsSource = null;
        }

        private void cmbLoadPlace_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;
        }

        private void cmbMaker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;
        }

        private void chkStockZeroInc_Click(object sender, RoutedEventArgs e)
        {
            var chk = sender as CheckBox;

            // Saves the include-zero-stock choice, which the next query reads from the checkbox
            // itself.
            if (chk.IsChecked.HasValue)
                m_cfgForm.SetValue("재고_0_포함", chk.IsChecked.ToString());
        }

        private void chkManageInc_Click(object sender, RoutedEventArgs e)
        {
            var chk = sender as CheckBox;

            // Saves the include-non-stock-products choice.
            if (chk.IsChecked.HasValue)
                m_cfgForm.SetValue("비재고_포함", chk.IsChecked.ToString());
        }
        private void chkSubTotal_Click(object sender, RoutedEventArgs e)
        {
            var chk = sender as CheckBox;

            // Saves the subtotal choice and re-runs the query.
            if (chk.IsChecked.HasValue)
                m_cfgForm.SetValue("소계_보기", chk.IsChecked.ToString());

            RefreshSheet();
        }

        /// <summary>
        /// Fills the load-place combo with distinct non-empty places for the given offices and
        /// storehouses, preceded by an empty item that means no place filter. An int office code
        /// becomes ' = n'. Any other value is used as a ready comparison fragment, such as the
        /// office finder's multi-code text.
        /// </summary>
        private void InitLoadPlace(object _ocode, object _scode, string _scode_multi = "")
        {
            int nOcode = 0;
            int nScode = 0;

            if (_ocode != null && _ocode.GetType() == typeof(Int32))
                nOcode = (int)_ocode;

            // Without AddonGoldentr, the storehouse is the single combo value, with 0 or null
            // meaning all. With AddonGoldentr, the multi-select fragment is used instead.
            if (!GVar.ConfigDB.AddonGoldentr)
                if (_scode != null)
                    nScode = (int)_scode;

            string qry = string.Empty;
            qry = "SELECT DISTINCT loadplace FROM product_loadplace ";
            qry += " WHERE 1=1 ";
            if (nOcode > 0) qry += " AND ocode = " + nOcode.ToString();
            else qry += " AND ocode " + _ocode?.ToString();

            qry += " AND loadplace <> '' ";

            if (GVar.ConfigDB.AddonGoldentr)
            {
                if (_scode_multi != "")
                    qry += " AND scode " + _scode_multi;
            }
            else
                if (nScode > 0) qry += " AND scode = " + nScode.ToString();

            qry += " ORDER BY loadplace ";

            // The combo is cleared before the read, so a failed read leaves it empty.
            cmbLoadPlace.Items.Clear();

            DbDataReader rs = null;

            try
            {
                if (GVar.Db.ExecuteReader(qry, out rs) == false)
                    return;

                // The empty item comes first, so an empty Text in RefreshSheet means no load-place
                // filter.
                cmbLoadPlace.Items.Add("");

                while (rs.Read())
                    cmbLoadPlace.Items.Add(rs["loadplace"].ToString());

            }
            catch (Exception f)
            {
                GMod.ExceptionCommon(f);
                return;
            }
            finally
            {
                // The reader is disposed on every path, including the early return.
                if (rs != null)
                    rs.Dispose();
            }
        }

        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Only left double-clicks act. Rows without a pcode, such as keep-quantity lines, just
            // refocus the grid.
            if (e.ChangedButton != MouseButton.Left)
                return;

            var row = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;
            string sPcode = row.Row["pcode"].ToString();

            if ("" == sPcode)
            {
                dataGrid1.Focus();
                return;
            }

            // 상품의 소속분류명 및 상품분류그룹코드 수정
            switch (dataview.FocusedColumn?.FieldName)
            {
                // Double-clicking a descriptive product column opens the product editor for that
                // code. Any other column falls through to the order balance report.
                case "category_name":
                case "prod_cate_name2":
                case "prod_cate_name3":
                case "pcode1":
                case "pcode2":
                case "pce_bcode1":
                case "pname":
                case "norm":
                case "prod_wt":
                case "user_define1":
                case "user_define2":
                case "user_define3":
                case "user_define4":
                case "user_define5":
                case "user_define6":
                case "user_define7":
                case "user_define8":
                case "user_define9":
                case "user_define10":
                    //데이터수정 모드
                    ProductSaveWindow window = new ProductSaveWindow(SaveMode.EDIT)
                    {
                        Owner = this.Owner,
                        Code = sPcode,
                    };
                    window.ShowDialog();
                    return;

                default:
                    break;
            }


            // The order balance report opens for the login office and this product. An open
            // instance is closed first so it is shown with these parameters.
            OrderBalanceReportUC wnd = new OrderBalanceReportUC();

            MainWindow mainWindow = (MainWindow)Application.Current.MainWindow;

            wnd.ExternalParams = new OrderBalanceReportUC.InitParams
            {
                Ocode = GVar.LoginUser.OfficeCode,
                Pcode = GMod.ConvertToInt(sPcode),
                PcodeName = row.Row["pname"].ToString(),
            };

            mainWindow.MdiChildClose(wnd);
            mainWindow.MdiChildShow(wnd, true);
        }

        private void btnStockMove_Click(object sender, RoutedEventArgs e)
        {
            // Index 0 is the all-storehouses item, so a specific storehouse must be chosen before
            // moving stock.
            if (cmbStoreHouses.SelectedIndex == 0)
            {
                MjLib.MsgBox.ShowExclamation(J3Main.Properties.Resources.Str04966, J3Main.Properties.Resources.Str04964);

                return;
            }

            // Reads the data only, without binding or the multi-price and hiding steps.
            RefreshSheet(true, true);

            if (m_dtTable == null || m_dtTable.Rows.Count == 0)
                return;


            double _nCurQty = 0;
            DataRow drow;

            // Rows with non-zero stock outside storehouse 1.
            DataRow[] rows = m_dtTable.Select(@"cur_qty <> 0 AND scode <> 1 ", "");

            if (rows.Length == 0)
                return;

            DataTable dt = rows.CopyToDataTable();

            if (dt.Rows.Count == 0)
                return;

            // A null date means the prompt was cancelled, and nothing is written.
            var dtNow = InputBox.ShowDate(this.Owner, J3Main.Properties.Resources.Str04965,
                                                 DateTime.Now, J3Main.Properties.Resources.Str01359);

            if (dtNow == null)
                return;

            // nidx = -1 returns no rows, only the schema, which is used as a template for the new
            // rows.
            DataTable dtStock = GVar.Db.GetDataTable(" SELECT * FROM stock_move WHERE nidx = -1 ");

            this.Cursor = Cursors.Wait;

            double _nCount = double.Parse(dt.Rows.Count.ToString());
            ProgressDialog dlg = new ProgressDialog();
            dlg.Show(this.Owner, J3Main.Properties.Resources.Str04963, _nCount);

            // Buy prices of the login office are loaded once and looked up per product below.
            DataTable dtBuyPrice = GVar.Db.GetDataTable(" SELECT buyprice, pcode FROM product_d WHERE ocode = " + GVar.LoginUser.OfficeCode);

            foreach (DataRow dr in dt.Rows)
            {
                dlg.Increase();
                _nCurQty = GMod.ConvertToDouble(dr["cur_qty"].ToString());

                drow = m_dbObject.GetNewRow(dtStock);
                drow["dealdate"] = dtNow.Value.ToString("yyyy-MM-dd");

                drow["ocode_o"] = dr["ocode"];
                drow["ocode_i"] = dr["ocode"];

                string _sQry = "select min(scode) from office_x_storehouse as a where ocode = " + dr["ocode"]?.ToString();

                // Lowest storehouse of the row's office, the counterpart of every move.
                int _MinSCode = int.Parse(GVar.Db.ExecuteScalar(_sQry));

                // Positive stock moves out of the row's storehouse into the lowest one, and
                // negative stock moves the other way. The qty is always the absolute value.
                // Example: cur_qty -5 gives scode_o = lowest, scode_i = the row's storehouse and
                // qty 5.
                if (_nCurQty > 0)
                {
                    drow["scode_o"] = dr["scode"];
                    drow["scode_i"] = _MinSCode;
                }

                else if (_nCurQty < 0)
                {
                    drow["scode_o"] = _MinSCode;
                    drow["scode_i"] = dr["scode"];
                }

                drow["qty"] = Math.Abs(GMod.ConvertToDouble(dr["cur_qty"].ToString()));
                drow["pcode"] = dr["pcode"];

                if (dtBuyPrice != null && dtBuyPrice.Rows.Count > 0)
                {
                    // The move price is the login office's buy price for the product. It stays
                    // unset when the product has no product_d row.
                    DataRow[] rows1 = dtBuyPrice.Select("pcode = " + dr["pcode"]?.ToString());

                    if (rows1.Length > 0)
                        drow["price"] = rows1[0]["buyprice"];
                }

                drow["data_creator"] = GVar.LoginUser.UserCode;
                drow["data_updater"] = GVar.LoginUser.UserCode;

                m_dbObject.InsertRow(drow, false);
            }

            dlg.Close();
            // Re-queries through the button, so the grid shows stock after the moves.
            ControlsUtil.PerformClick(btnQuery);
            this.Cursor = Cursors.Arrow;
        }

        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            // Captured before the dialog, because the dialog can change the stored value.
            m_bReCalNewBox = bool.Parse(m_cfgForm.GetValue("최종재고현황_박스수량재계산", "False"));

            StockFinalOptionWindow wnd = new StockFinalOptionWindow(dataGrid1, m_cfgForm);
            wnd.Owner = Window.GetWindow(this);
            wnd.ShowDialog();

            // 다중단가 정보 칼럼표시 생략
            m_bMultyPriceView = bool.Parse(m_cfgForm.GetValue("최종재고현황_다중단가컬럼생략", "False"));

            // Totals are rebuilt only when the box-recalculation option changed: plain sums when
            // it is on, Custom summaries when it is off.
            if (m_bReCalNewBox != bool.Parse(m_cfgForm.GetValue("최종재고현황_박스수량재계산", "False")))
            {
                dataGrid1.TotalSummary.Clear();

                if (bool.Parse(m_cfgForm.GetValue("최종재고현황_박스수량재계산", "False")))
                {
                    dataGrid1.AddTotalSummary("cur_qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
                    dataGrid1.AddTotalSummary("box_qty", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Sum);
                    dataGrid1.AddTotalSummary("piece_qty", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Sum);

                    dataGrid1.AddTotalSummary("buy_stockprice", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Custom);
                    dataGrid1.AddTotalSummary("sale_stockprice", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Custom);
                    dataGrid1.AddTotalSummary("bowl_qty", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Sum);
                }

                else
                {
                    dataGrid1.AddTotalSummary("cur_qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Custom);
                    dataGrid1.AddTotalSummary("box_qty", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Custom);
                    dataGrid1.AddTotalSummary("piece_qty", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Custom);

                    dataGrid1.AddTotalSummary("buy_stockprice", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Custom);
                    dataGrid1.AddTotalSummary("sale_stockprice", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Custom);

                    dataGrid1.AddTotalSummary("bowl_qty", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Custom);
                }
            }

            // 적재위치 칼럼표시
            bool bLoadplaceShow = bool.Parse(m_cfgForm.GetValue("최종재고현황_적재위치칼럼표시", false.ToString()));
            string strStorehouses = m_cfgForm.GetValue("최종재고현황_적재위치표시창고", "");

            // Load-place columns are rebuilt when the option has just been switched on or the
            // chosen storehouses changed. Turning the option off removes them.
            if (bLoadplaceShow)
            {
                if (m_isLoadplaceColumnShow != bLoadplaceShow || m_after_storehouses_loadplace != strStorehouses)
                {
                    WaitDialog dlg = new WaitDialog(this.Owner, Properties.Resources.Str04546);
                    InitLoadplaceColumnAllShow();
                    UpdateProductLoadplaces();
                    dlg.Close();
                }
            }

            else
                ClearLoadplaceGridColumns();

            m_isLoadplaceColumnShow = bLoadplaceShow;
        }

        private void btnMaker_S_Click(object sender, RoutedEventArgs e)
        {
            // After the maker manager closes with OK, the maker list is reloaded keeping the
            // current selection, then the maker returned by the dialog is selected.
            ProductMakerManageWindow wnd = new ProductMakerManageWindow(ProductMakerOrUnit.MAKER_MANGE, true);
            wnd.Owner = this.Owner;

            if (wnd.ShowDialog() == true)
            {

                FillComboBoxUtil.Fill(cmbMaker, ProductMakerTable.GetFillComboBoxData(),
                                     FillComboBoxUtil.TopItemType.ALL, cmbMaker.SelectedValue);

                cmbMaker.SelectedValue = wnd.Code_Result;
            }
        }


        /// <summary>
        /// 상품에 추가되는 다중단가 조회 이벤트
        /// </summary>
        private void Select_Multi_First()
        {
            // _multipricecnt follows the row count. It is 0 when the office has no visible sale
            // prices, which makes the column loops do nothing.
            string Query = GetSqlMutilPriceName();
            m_multiDt = GVar.Db.GetDataTable(Query);

            if (m_multiDt.Rows.Count == 0)
            {
                _multipricecnt = 0;
                return;
            }

            _multipricecnt = m_multiDt.Rows.Count;
        }

        /// <summary>
        /// 상품에 추가되는 다중단가 컬럼 쿼리
        /// </summary>
        private string GetSqlMutilPriceName()
        {
            string strQuery = string.Empty;

            // 사업장별 단위가격 설정 가져오기
            strQuery = "select a.seq, case a.pricename when '' then CONCAT('다중단가',cast(a.seq as char)) else a.pricename end as pricename, a.hidden from ";
            strQuery += " (SELECT a.ocode, a.biztype, IFNULL(b.pricename,'') AS pricename, a.seq, IFNULL(b.viewyn,0) as viewyn, b.hidden";
            strQuery += " FROM multi_price a";
            strQuery += " LEFT JOIN multi_price_name b ON a.biztype = b.biztype AND a.seq = b.seq";
            strQuery += " GROUP BY a.ocode, a.biztype, IFNULL(b.pricename,''), a.seq, IFNULL(b.viewyn,1), b.hidden) a";
            strQuery += " where ";
            strQuery += " a.ocode = " + fbOffices.Code;

            // 판매
            strQuery += " and a.biztype = " + (int)BizMode.SALE;

            strQuery += " AND a.viewyn = 1";

            strQuery += " order by seq asc ";

            return strQuery;
        }

        /// <summary>
        /// 조회할때 상품에 추가되는 다중단가 컬럼을 처음 생성한다.
        /// </summary>
        /// <param name="_code"></param>
        private void Select_Multi(string _code = "", DataRow tmpRow = null)
        {

            // Columns are appended starting at the last visible position. With tmpRow, only that
            // row's table gets new double columns, inside a column update batch after the format
            // conditions are cleared. Otherwise each column is added to the grid and to m_dtTable
            // with price formatting. Hidden names create hidden columns left out of the chooser,
            // and prices are then filled by Add_MultiPrice.
            int col = dataGrid1.Columns.Count - 1;

            DataRow m_dr;

            if (tmpRow != null)
            {
                dataview.FormatConditions.Clear();
                this.dataGrid1.Columns.BeginUpdate();
            }

            int m = 0;
            for (int i = 1; i <= _multipricecnt; i++)
            {
                m_dr = m_multiDt.Rows[m];

                DevExpress.Xpf.Grid.GridColumn gc = new DevExpress.Xpf.Grid.GridColumn();
                gc.Header = m_dr["pricename"];                   //컬럼명 표시부분
                gc.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                gc.FieldName = "Multi_Price" + m_multiDt.Rows[m]["seq"].ToString();
                gc.Name = "Multi_Price" + m_multiDt.Rows[m]["seq"].ToString();           //컬럼 벨류값이 들어가는 부분
                gc.VisibleIndex = col++;

                if (m_multiDt.Rows[m]["hidden"].ToString() == "1")
                {
                    gc.Visible = false;
                    gc.ShowInColumnChooser = false;
                }

                else
                {
                    gc.Visible = true;
                    gc.ShowInColumnChooser = true;
                }

                if (tmpRow != null)
                {
                    tmpRow.Table.Columns.Add(gc.FieldName, typeof(double));
                }
                else
                {
                    this.dataGrid1.Columns.Add(gc);
                    m_dtTable.Columns.Add(gc.FieldName, typeof(double));
                    dataGrid1.SetColumnTypeNumber(gc.Name, GVar.ConfigDB.OptPriceDecNum, true);
                }

                m++;
            }

            if (tmpRow != null)
            {
                this.dataGrid1.Columns.EndUpdate();
            }

            Add_MultiPrice(_code, tmpRow);
        }

        /// <summary>
        /// 다중단가 값을 가져온다.
        /// </summary>
        /// <param name="_code"></param>
        private void Add_MultiPrice(string _code = "", DataRow tmpRow = null)
        {
            // There is nothing to fill before the first query.
            if (m_dtTable == null)
                return;

            string strQuery = string.Empty;
            DataTable MultiPrice_m_dt;
            strQuery = GetSqlSelect_MultiPrice();

            string strWhere = string.Empty;
            // The filters mirror RefreshSheet's product filters, so prices are fetched for the
            // products the report can contain.
            strWhere += string.Format(" AND b.biztype = {0}", (int)BizMode.SALE);

            if (fbOffices.Code != "" && fbOffices.Code != null)
            {
                if (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null)
                    strWhere += string.Format(" AND b.ocode = {0}", fbOffices.Code);
                else
                    strWhere += string.Format(" AND b.ocode {0}", fbOffices.ResultMutiCode);

                // The office restriction also ties the product_d row to the same office as the
                // price.
                strWhere += " AND b.ocode = d.ocode";
            }

            if (bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", "False")) && bool.Parse(m_cfgForm.GetValue("최종재고현황_사업장별지정상품만검색", "True")))
            {
                strWhere += " AND d.hidden = 0";
            }

            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && Int32.Parse(fbProduct.Code) > 0)
                    strWhere += " AND a.code = " + fbProduct.Code;
                else
                {
                    if (fbProduct.Text != string.Empty)
                        strWhere += " AND a.name LIKE '" + EscapeSqlText(fbProduct.Text) + "'";
                    //FirstCategory
                    if (cmbProductCategory.SelectedIndex > 0)
                        strWhere += " AND c.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";

                    if (txtNorm.Text != string.Empty)
                        strWhere += " AND a.norm LIKE '%" + EscapeSqlText(txtNorm.Text) + "'";
                }
            }

            else
            {
                strWhere += String.Format(" AND a.code  {0}", fbProduct.ResultMutiCode);

                if (txtNorm.Text != string.Empty)
                    strWhere += " AND a.norm LIKE '%" + EscapeSqlText(txtNorm.Text) + "'";
            }

            if (cmbProductCategory2.SelectedIndex > 0)
                strWhere += string.Format(" AND a.prod_cate_code2 = {0}", cmbProductCategory2.SelectedValue);

            if (cmbProductCategory3.SelectedIndex > 0)
                strWhere += string.Format(" AND a.prod_cate_code3 = {0}", cmbProductCategory3.SelectedValue);

            if (cmbMaker.Text != string.Empty && cmbMaker.SelectedIndex > 0)
                strWhere += string.Format(" AND a.maker_code = {0}", cmbMaker.SelectedValue);

            if (cmbProdVat.SelectedIndex > 0)
                strWhere += " AND a.tax_yn = " + (cmbProdVat.SelectedIndex - 1).ToString();

            // strWhere always starts with ' AND', and Substring(4) drops it. Example: ' AND x = 2'
            // becomes ' x = 2'.
            if (strWhere != string.Empty)
                strQuery += " WHERE" + strWhere.Substring(4);



            strQuery += " group by a.code, b.nidx, b.ocode, b.biztype, b.pcode, b.seq, b.price, b.price_type, b.biztype";
            strQuery += " ORDER BY a.code, b.seq";

            MultiPrice_m_dt = GVar.Db.GetDataTable(strQuery);

            // With tmpRow only that one row is processed, taking the place of row 0.
            int nRowCnt = m_dtTable.Rows.Count;

            if (tmpRow != null)
                nRowCnt = 1;

            for (int i = 0; i < nRowCnt; i++)
            {
                DataRow dr = m_dtTable.Rows[i];

                if (tmpRow != null)
                {
                    dr = tmpRow;
                }

                // Each report row gets every price row for its product. DispRealMPriceInfo writes
                // each one into the Multi_Price column matching its seq.
                DataRow[] rows = MultiPrice_m_dt.Select(" code = " + dr["pcode"].ToString());

                if (rows.Length == 0)
                {
                    continue;
                }
                else
                {
                    foreach (DataRow row in rows)
                    {
                        int _Multi_Count = GMod.ConvertToInt(row["seq"].ToString());

                        DispRealMPriceInfo(_Multi_Count, dr, row);
                    }
                }
            }
        }
        /// <summary>
        /// 다중단가를 계산한다.
        /// </summary>
        /// <param name="_c">다중단가 순서</param>
        /// <param name="_dtrow">메가테이블 row</param>
        /// <param name="_dtrow_multi">다중단가 row</param>
        private void DispRealMPriceInfo(int _c, DataRow _dtrow, DataRow _dtrow_multi)
        {
            double _mPrice = 0;
            double _schemeCalcPrice = 0;
            double _oriMPrice = 0;
            _oriMPrice = double.Parse(_dtrow_multi["price"].ToString());

            int price_type = int.Parse(_dtrow_multi["price_type"].ToString());

            switch (GVar.ConfigPC.GetValue("매출_다중단가", "BuyPrice").ToString())
            {
                case "BuyPrice":
                    _mPriceType = 0;
                    break;
                case "SalePrice":
                    _mPriceType = 1;
                    break;
                case "BasePrice":
                    _mPriceType = 2;
                    break;
            }

            // The basis actually used is the DB setting read here: 0 for the buy price, 1 for the
            // sale price and 2 for the base price of the report row.
            _mPriceType = int.Parse(GVar.ConfigDB.GetValue("다중단가계산기준Sale", "0"));

            switch (_mPriceType)
            {
                case 0:
                    _schemeCalcPrice = double.Parse(_dtrow["buyprice"].ToString());
                    break;

                case 1:
                    _schemeCalcPrice = double.Parse(_dtrow["saleprice"].ToString());
                    break;

                case 2:
                    _schemeCalcPrice = double.Parse(_dtrow["baseprice"].ToString());
                    break;
            }


            //고정단가인 경우
            if (price_type == 0)
            {
                // Type 0 keeps the stored price as is and is never rounded below.
                _mPrice = _oriMPrice;
            }

            //업나운드인 경우
            else if (price_type == 1)
            {
                // Type 1 adds the stored value to the basis. Example: basis 1000 and value 150
                // give 1150.
                _mPrice = _schemeCalcPrice + _oriMPrice;
            }

            //다운나운드인 경우
            else if (price_type == 2)
            {
                // Type 2 treats the stored value as a percentage of the basis, rounded half away
                // from zero to the price decimals. Example: basis 1000 and 85 give 850.
                var mPrice = Math.Round(_schemeCalcPrice * (_oriMPrice / 100),
                    GVar.ConfigDB.OptPriceDecNum,
                    MidpointRounding.AwayFromZero);

                _mPrice = mPrice;
            }

            int test;
            int _0value = 0;

            //원단위 처리
            int _0valueType = 0;

            if (int.TryParse(GVar.ConfigDB.GetValue("원단위처리", "0"), out test))
                _0valueType = test;

            if (int.TryParse(GVar.ConfigDB.GetValue("원단위자리수", "0"), out test))
                _0value = test;

            // Unit rounding applies only to the relative types. powInt is 10 to the power of
            // (digits + 1), so digits 1 gives 100. Example with 12345: round gives 12300, up gives
            // 12400 and down gives 12300. Digits 0 rounds to tens.
            if (price_type != 0
                && _0valueType != 0)
            {
                double powInt = Math.Pow(10, Math.Abs(_0value) + 1);
                switch (_0valueType)
                {
                    case 1: //사사오입
                        _mPrice = Math.Round(_mPrice / powInt, MidpointRounding.AwayFromZero) * powInt;
                        break;

                    case 2: //올림
                        _mPrice = Math.Ceiling(_mPrice / powInt) * powInt;
                        break;

                    case 3: //버림
                        _mPrice = Math.Floor(_mPrice / powInt) * powInt;
                        break;
                }
            }

            // Written into the report row's column for this seq, which the column builders created
            // beforehand.
            _dtrow["Multi_Price" + _c.ToString()] = _mPrice;
        }

        private string GetSqlSelect_MultiPrice()
        {
            // FROM clause for multi prices. Every product is included with its prices whose name
            // has viewyn 1; because of the LEFT JOIN, products without prices give null price
            // fields. Each product is joined to its category and product_d. With the
            // office-category option, an extra opening parenthesis wraps the nested joins so the
            // office_x_product_category join can close it. Add_MultiPrice adds the WHERE clause.
            string strQuery = string.Empty;
            strQuery = "select a.code, b.nidx, b.ocode, b.biztype, b.pcode, b.seq, b.price, b.price_type, b.biztype FROM ";
            if (m_bOfficePCategoryView && ProductCategoryTable.GetOfficeXProudctCateogry(GVar.LoginUser.OfficeCode))
                strQuery += " (";
            strQuery += " (((product_m as a";
            strQuery += " LEFT JOIN";
            strQuery += " (SELECT a.* FROM";
            strQuery += " multi_price AS a";
            strQuery += " INNER JOIN multi_price_name AS b ON (a.biztype = b.biztype AND a.seq = b.seq AND b.viewyn = 1)) AS b ON a.code = b.pcode)";
            strQuery += " inner join product_category as c on a.prod_cate_code = c.code)";
            strQuery += " inner join product_d as d on a.code = d.pcode)";
            if (m_bOfficePCategoryView && ProductCategoryTable.GetOfficeXProudctCateogry(GVar.LoginUser.OfficeCode))
            {
                strQuery += " INNER JOIN office_x_product_category i on i.prod_cate_code = a.prod_cate_code and i.ocode = " + GVar.LoginUser.OfficeCode;
                strQuery += ")";
            }


            return strQuery;
        }
        /// <summary>
        /// 상품조회해서 다중단가를 계산 
        /// </summary>
        /// <param name="_code"></param>
        private void Select_Multi_Find(string _code = "", DataRow tmpRow = null, bool bFirstFind = false)
        {
            // On the first call, existing multi-price columns are removed. After that, a visible
            // column already present for a seq is reused: only its header is refreshed, and its
            // table column is added if missing. Any other seq gets a new visible column, and
            // Add_MultiPrice then fills the values.
            int col = dataGrid1.Columns.Count - 1;
            int sCnt = dataGrid1.Columns.Count;

            int m = 0;
            if (bFirstFind == true)
                DeleteMutilPrice();

            for (int i = 1; i <= _multipricecnt; i++)
            {
                DataRow m_dr = m_multiDt.Rows[m];
                if (bFirstFind == false && dataGrid1.Columns.GetColumnByFieldName("Multi_Price" + m_multiDt.Rows[m]["seq"].ToString()) != null &&
                    dataGrid1.Columns.GetColumnByFieldName("Multi_Price" + m_multiDt.Rows[m]["seq"].ToString()).Visible == true)
                {
                    dataGrid1.Columns.GetColumnByFieldName("Multi_Price" + m_multiDt.Rows[m]["seq"].ToString()).Header = m_dr["pricename"];
                    int _viewidx = dataGrid1.Columns.GetColumnByFieldName("Multi_Price" + m_multiDt.Rows[m]["seq"].ToString()).VisibleIndex;
                    if (m_dtTable != null)
                    {
                        if (m_dtTable.Columns.Contains("Multi_Price" + m_multiDt.Rows[m]["seq"].ToString()) == false)
                            m_dtTable.Columns.Add("Multi_Price" + m_multiDt.Rows[m]["seq"].ToString(), typeof(double));
                    }
                }
                else
                {
                    DevExpress.Xpf.Grid.GridColumn gc = new DevExpress.Xpf.Grid.GridColumn();
                    gc.Header = m_dr["pricename"];                   //컬럼명 표시부분
                    gc.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                    gc.FieldName = "Multi_Price" + m_multiDt.Rows[m]["seq"].ToString();
                    gc.Name = "Multi_Price" + m_multiDt.Rows[m]["seq"].ToString();           //컬럼 벨류값이 들어가는 부분
                    gc.VisibleIndex = col++;
                    gc.Visible = true;

                    if (tmpRow != null)
                    {
                        tmpRow.Table.Columns.Add(gc.FieldName, typeof(double));
                    }
                    else
                    {
                        this.dataGrid1.Columns.Add(gc);
                        dataGrid1.SetColumnTypeNumber(gc.Name, GVar.ConfigDB.OptPriceDecNum, true);

                        if (m_dtTable != null)
                        {
                            m_dtTable.Columns.Add(gc.FieldName, typeof(double));
                        }
                    }
                }

                m++;
            }

            Add_MultiPrice(_code, tmpRow);
        }

        private void DeleteMutilPrice()
        {
            // Removes the grid columns Multi_Price1 up to the highest seq found in multi_price,
            // whichever exist. Example: a highest seq of 3 checks columns 1 to 3. The DataTable
            // columns stay.
            string strQuery = string.Empty;

            int seq = 0;
            strQuery = "SELECT IFNULL(MAX(a.seq),0) AS seq FROM multi_price AS a";
            if (!string.IsNullOrEmpty(GVar.Db.ExecuteScalar(strQuery)))
            {
                seq = int.Parse(GVar.Db.ExecuteScalar(strQuery));

                for (int i = 0; i < seq; i++)
                {
                    if (dataGrid1.Columns.GetColumnByFieldName("Multi_Price" + (i + 1).ToString()) != null)
                    {
                        dataGrid1.Columns.Remove(dataGrid1.Columns.GetColumnByFieldName("Multi_Price" + (i + 1).ToString()));
                    }
                }
            }
        }

        private void RefreshSheetStock_Allalor()
        {
            // Fills keep quantities only for rows where both values are still null.
            if (m_dtTable == null)
                return;

            if (m_dtTable.Rows.Count == 0)
                return;

            for (int nRow = 0; nRow < m_dtTable.Rows.Count; nRow++)
            {
                DataRow _nRowData = m_dtTable.Rows[nRow];

                if (_nRowData["keep_ord_qty"] == DBNull.Value && _nRowData["keepqty"] == DBNull.Value)
                    SetAllalorKeepStock(_nRowData);
            }
        }

        private void SetAllalorKeepStock(DataRow _nRow)
        {
            // pcode 1 or less, and products without stock data, get nulls. Otherwise keepqty =
            // stock - ordered, so 40 and 15 give 25. AcceptChanges marks the row unchanged, and
            // the values are then copied to other rows of the same product.
            if ((int)_nRow["pcode"] <= 1)
            {
                _nRow["keep_ord_qty"] = DBNull.Value;
                _nRow["keepqty"] = DBNull.Value;
                return;
            }

            int nOcode = GVar.LoginUser.OfficeCode;

            if (fbOffices.Code != "" && fbOffices.Code != null)
            {
                if (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null)
                    nOcode = Int32.Parse(fbOffices.Code);
            }

            double retKeepQty = 0;

            double? Curqty = StockCurrentTable.GetRowStock_Allalor((int)_nRow["pcode"], nOcode);

            if (Curqty == null)
            {
                _nRow["keep_ord_qty"] = DBNull.Value;
                _nRow["keepqty"] = DBNull.Value;
                return;
            }

            double ordqty = StockCurrentTable.GetOrderQty_Allalor((int)_nRow["pcode"], 0);
            retKeepQty = (double)Curqty - ordqty;

            _nRow["keep_ord_qty"] = ordqty;
            _nRow["keepqty"] = retKeepQty;
            _nRow.AcceptChanges();

            AutoKeepStockLine_Allalor(_nRow);
        }

        private void AutoKeepStockLine_Allalor(DataRow _dtRow)
        {
            // Copies the row's keep values to every other row with the same pcode that still has
            // both values null. Nulls are written when the source has none.
            if (m_dtTable == null)
                return;

            if (m_dtTable.Rows.Count > 0)
            {
                string _filter = string.Empty;
                _filter += " pcode = " + _dtRow["pcode"].ToString();
                DataRow[] _dtRows = m_dtTable.Select(_filter);

                if (_dtRows.Length != 0)
                {
                    for (int i = 0; i <= _dtRows.Length - 1; i++)
                    {
                        if (_dtRows[i]["keep_ord_qty"] == DBNull.Value && _dtRows[i]["keepqty"] == DBNull.Value)
                        {
                            if (_dtRow["keepqty"] == DBNull.Value)
                            {
                                _dtRows[i]["keep_ord_qty"] = DBNull.Value;
                                _dtRows[i]["keepqty"] = DBNull.Value;
                            }
                            else
                            {
                                _dtRows[i]["keep_ord_qty"] = (double)_dtRow["keep_ord_qty"];
                                _dtRows[i]["keepqty"] = (double)_dtRow["keepqty"];
                            }
                            _dtRows[i].AcceptChanges();
                        }
                    }
                }
            }
        }

        private void chkKeepQty_Click(object sender, RoutedEventArgs e)
        {
            // Saves the checkbox state and re-runs the query, because keep lines are added only
            // during RefreshSheet.
            m_cfgForm.SetValue("chkKeepQty", chkKeepQty.IsChecked.ToString());
            RefreshSheet();
        }

        private void fbOffices_AfterFind(object sender, bool succ)
        {
            // On a successful office pick, the storehouse list is rebuilt for the chosen offices,
            // load places are reloaded and the query re-runs. For one office under AddonGoldentr,
            // the code is passed as '=' plus the code to the multi loader.
            if (succ)
            {
                dataGrid1.ItemsSource = null;

                if (GVar.ConfigDB.AddonGoldentr)
                {
                    var strStoreHsMulti = "";

                    strStoreHsMulti = FillComboBoxUtil.GetComboBoxEditString(cmbStoreHouses_Multi, false);

                    if (fbOffices.ResultMutiCode != "" && fbOffices.ResultDataTable.Rows.Count > 0)
                    {
                        FillComboBoxUtil.Fill(cmbStoreHouses_Multi, StoreHousesTable.GetFillComboBoxMultiData(fbOffices.ResultMutiCode, ""), FillComboBoxUtil.TopItemType.ALL);
                        InitLoadPlace(fbOffices.ResultMutiCode, cmbStoreHouses.SelectedValue, strStoreHsMulti);
                    }

                    else
                    {
                        FillComboBoxUtil.Fill(cmbStoreHouses_Multi, StoreHousesTable.GetFillComboBoxMultiData("=" + fbOffices.Code, ""), FillComboBoxUtil.TopItemType.ALL);
                        InitLoadPlace(Int32.Parse(fbOffices.Code), cmbStoreHouses.SelectedValue, strStoreHsMulti);
                    }
                }
                else
                {
                    if (fbOffices.ResultMutiCode != "" && fbOffices.ResultDataTable.Rows.Count > 0)
                    {
                        FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxMultiData(fbOffices.ResultMutiCode, ""));
                        InitLoadPlace(fbOffices.ResultMutiCode, cmbStoreHouses.SelectedValue);
                    }
                    else
                    {
                        // The single-office path without AddonGoldentr keeps an all item and
                        // preselects the user's storehouse.
                        FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(Int32.Parse(fbOffices.Code), ""),
                                              FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.StoreHouseCode);
                        InitLoadPlace(Int32.Parse(fbOffices.Code), cmbStoreHouses.SelectedValue);
                    }
                }

                RefreshSheet();
            }
        }

        private void fbCustomersBuy_AfterFind(object sender, bool succ)
        {
            // A cancelled customer search leaves the report as it is. A successful one re-queries.
            if (!succ)
                return;

            ControlsUtil.PerformClick(btnQuery);
        }

        private void cmbProdType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Also ignores changes while the combo has no items, which happens during filling.
            if (e.RemovedItems.Count == 0 || cmbProdType.Items.Count == 0)
                return;

            if (cmbProdType.SelectedValue != null)
                m_cfgForm.SetValue("cmbProdType", cmbProdType.SelectedValue.ToString());

            else
                m_cfgForm.SetValue("cmbProdType", m_cfgForm.GetValue("cmbProdType", "-1"));

            RefreshSheet();
        }

        private void cmbProdVat_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            // A changed VAT choice re-queries at once.
            ControlsUtil.PerformClick(btnQuery);
        }
        #endregion

        private void dataview_HiddenColumnChooser(object sender, RoutedEventArgs e)
        {
            // When the column chooser is hidden, the last-date column's index is stored if that
            // column is among the chooser's columns, so RefreshSheet can restore it later.
            foreach (var col in dataGrid1.View.ColumnChooserColumns)
            {
                if ((GridColumn)col == col_lastdate)
                    m_cfgGrid.SetValue("StockFinalReport_lastdate_idx", col_lastdate.VisibleIndex.ToString());
            }
        }

        private void btnStockOffset_Click(object sender, RoutedEventArgs e)
        {
            StockOffset();
        }

        private bool StockOffset()
        {
            // Sends negative-stock rows to the offset dialog, and re-queries only after the dialog
            // returns true. Returns false when a check fails, when there are no negative rows, or
            // on cancel.
            if (!IsValidDataCopy())
            {
                return false;
            }

            var dt = CopySelectedRows();

            if (dt.Rows.Count <= 0)
            {
                MessageBox.Show("조회된 자료에 마이너스 재고 내역이 없습니다.", GMod.GetApplicationProductName());
                return false;
            }

            GoldenSaleOfficeDialog dialog = new GoldenSaleOfficeDialog(GVar.LoginUser.OfficeCode, dt);
            dialog.Owner = this.Owner;
            var ret = dialog.ShowDialog();
            if (ret != true)
            {
                return false;
            }

            RefreshSheet();
            return true;
        }

        private bool IsValidDataCopy()
        {
            // The offset needs exactly one office, which must be the login office, and exactly one
            // storehouse in the multi-select combo.
            if (fbOffices.ResultMutiCode != "")
            {
                MessageBox.Show("사업장 검색조건을 1개만 선택 후 다시 시도하세요. ", GMod.GetApplicationProductName());
                return false;
            }

            if (GMod.ConvertToInt(fbOffices.Code) != GMod.ConvertToInt(GVar.LoginUser.OfficeCode))
            {
                MessageBox.Show("로그인한 사업장 자료 조회 후 다시 시도하세요. ", GMod.GetApplicationProductName());
                return false;
            }

            if (cmbStoreHouses_Multi.SelectedItems.Count != 1)
            {
                MessageBox.Show("창고 검색조건을 1개만 선택 후 다시 시도하세요. ", GMod.GetApplicationProductName());
                return false;
            }

            return true;
        }

        private DataTable CopySelectedRows()
        {
            // Copies every report row with negative cur_qty into a fixed schema, whatever is
            // selected in the grid. buy_yn starts false and buy_qty starts at 0.
            DataTable dt = new DataTable();

            dt.Columns.Add(new DataColumn("pcode", typeof(int)));
            dt.Columns.Add(new DataColumn("pcode1", typeof(string)));
            dt.Columns.Add(new DataColumn("pname", typeof(string)));
            dt.Columns.Add(new DataColumn("norm", typeof(string)));
            dt.Columns.Add(new DataColumn("tax_yn", typeof(int)));
            dt.Columns.Add(new DataColumn("cur_qty", typeof(double)));
            dt.Columns.Add(new DataColumn("packqty", typeof(double)));
            dt.Columns.Add(new DataColumn("bowlpackqty", typeof(double)));
            dt.Columns.Add(new DataColumn("buy_yn", typeof(bool)));
            dt.Columns.Add(new DataColumn("buy_qty", typeof(double)));

            // Before any query the empty schema is returned, which StockOffset reports as having
            // no negative stock.
            if (m_dtTable == null)
                return dt;

            bool bHasSubTotal = m_dtTable.Columns.Contains("isSubTotal");

            foreach (DataRow dr in m_dtTable.Rows)
            {
                // Rows with zero or positive stock are skipped, and so are inserted keep lines
                // when the isSubTotal column exists.
                if (GMod.ConvertToDouble(dr["cur_qty"]) >= 0 || (bHasSubTotal && GMod.ConvertToInt(dr["isSubTotal"]) == 1))
                    continue;

                var dr1 = dt.NewRow();

                dr1["pcode"] = dr["pcode"];
                dr1["pcode1"] = dr["pcode1"];
                dr1["pname"] = dr["pname"];
                dr1["norm"] = dr["norm"];
                dr1["tax_yn"] = dr["tax_yn"];
                dr1["cur_qty"] = dr["cur_qty"];
                dr1["packqty"] = dr["packqty"];
                dr1["bowlpackqty"] = dr["bowlpackqty"];
                dr1["buy_yn"] = false;
                dr1["buy_qty"] = 0;

                dt.Rows.Add(dr1);
            }

            return dt;
        }

        private void cmbStoreHouses_Multi_PopupClosed(object sender, DevExpress.Xpf.Editors.ClosePopupEventArgs e)
        {
            // An empty selection after a normal close becomes select-all, so the storehouse filter
            // is never an empty set.
            if (e.CloseMode == DevExpress.Xpf.Editors.PopupCloseMode.Normal && cmbStoreHouses_Multi.SelectedItems.Count == 0)
                cmbStoreHouses_Multi.SelectAllItems();

            dataGrid1.ItemsSource = null;

            var strStoreHsMulti = "";

            if (GVar.ConfigDB.AddonGoldentr)
                strStoreHsMulti = FillComboBoxUtil.GetComboBoxEditString(cmbStoreHouses_Multi, false);

            // Load places follow the new storehouse choice: the finder fragment for several
            // offices, or the parsed code for one.
            if (fbOffices.ResultMutiCode != "" && fbOffices.ResultDataTable.Rows.Count > 0)
                InitLoadPlace(fbOffices.ResultMutiCode, cmbStoreHouses.SelectedValue, strStoreHsMulti);
            else
                InitLoadPlace(Int32.Parse(fbOffices.Code), cmbStoreHouses.SelectedValue, strStoreHsMulti);
        }

        private void ExportExcel()
        {
            // Exports the two extra grids as two sheets of one workbook. The ExpExcel folder under
            // the application directory is created first if it is missing.
            if (dataGrid_torrovik_1 != null || dataGrid_torrovik_2 != null)
            {
                string[] _sheetName = { "품절리스트", "입고리스트" };

                MjDataGrid[] _sheetDatagrid = { dataGrid_torrovik_1, dataGrid_torrovik_2 };

                string _SDirectoryPath = AppDomain.CurrentDomain.BaseDirectory + "ExpExcel";
                if (!Directory.Exists(_SDirectoryPath))
                {
                    Directory.CreateDirectory(_SDirectoryPath);
                }

                GMod.ExportToExcel_Multy(_sheetDatagrid, _sheetName, "상품품절여부동기화", true);
            }
        }

        private DataTable CreateExcelTable()
        {
            // Empty table with the seven columns of the extra-grid export.
            DataTable _table = new DataTable
            {
                Columns = {
                        {"code1",typeof(string)},
                        {"name",typeof(string)},
                        {"norm",typeof(string)},
                        {"color_name",typeof(string)},
                        {"maker_name",typeof(string)},
                        {"cur_qty",typeof(double)},
                        {"user_define9",typeof(string)},
                     },
            };

            return _table;
        }

        private void cmbOrderBy_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            // Stores SelectedIndex, which equals the key because the items are keyed 0 and 1 in
            // order, then re-queries.
            m_cfgForm.SetValue("최종재고현황_조회_정렬", cmbOrderBy.SelectedIndex.ToString());

            ControlsUtil.PerformClick(btnQuery);
        }

        private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            // Supplies values for the unbound add_loadplace_ columns. The column Tag holds the
            // storehouse code, and the row's pcode selects the place from m_product_loadplaces. No
            // match gives an empty string.
            if (e.Column.FieldName.Contains("add_loadplace_") && e.IsGetData && m_isLoadplaceColumnShow && m_product_loadplaces != null && m_product_loadplaces.Rows.Count > 0)
            {
                var grdView = dataGrid1.GetRowByListIndex(e.ListSourceRowIndex) as DataRowView;

                string strScode = e.Column.Tag.ToString();
                string strPcode = grdView.Row["pcode"].ToString();

                if (!string.IsNullOrEmpty(strScode) && !string.IsNullOrEmpty(strPcode))
                {
                    DataRow[] rows1 = m_product_loadplaces.Select(String.Format("scode = '{0}' AND pcode = '{1}'", strScode, strPcode));
                    if (rows1 != null && rows1.Length > 0)
                        e.Value = rows1[0]["loadplace"].ToString();

                    else
                        e.Value = string.Empty;
                }

                else
                    e.Value = string.Empty;
            }
        }

        #region 3.6.Function

        private void InitLoadplaceColumnAllShow()
        {
            // 창고 필터 적용 시 필요한 데이터 로드
            if (m_storeHouses_loadplace != null)
                m_storeHouses_loadplace.Dispose();
            // Reloads the storehouses listed in the form setting and replaces all load-place
            // columns with one per storehouse. The list is recorded so btnOption_Click can tell
            // when it changes. An empty setting gives null, and then no columns are added.
            m_storeHouses_loadplace = null;
            string after_scodes = m_cfgForm.GetValue("최종재고현황_적재위치표시창고", "");
            m_storeHouses_loadplace = LoadStorehousesLoadplace(after_scodes);

            // 칼럼 재구성
            ClearLoadplaceGridColumns();
            AddLoadplaceGridColumns(m_storeHouses_loadplace);
            m_after_storehouses_loadplace = after_scodes;
        }

        /// <summary>
        /// 적재위치를 표시할 창고 데이터 로드
        /// </summary>
        /// <returns></returns>
        private DataTable LoadStorehousesLoadplace(string _storehouses)
        {
            // The setting text is placed inside IN (...), so it is a comma list of codes such as
            // '1,3'. Only visible storehouses of the login office, with a visible office, are
            // returned.
            if (string.IsNullOrEmpty(_storehouses))
                return null;

            string strQuery = "SELECT s.code, s.name";
            strQuery += " FROM storehouses s";
            strQuery += " INNER JOIN office_x_storehouse os ON os.scode = s.code";
            strQuery += " INNER JOIN offices o ON os.ocode = o.code";
            strQuery += string.Format(" WHERE os.ocode = {0} AND o.hidden = 0 AND s.hidden = 0", GVar.LoginUser.OfficeCode);
            strQuery += " AND s.code IN (" + _storehouses + ")";

            return GVar.Db.GetDataTable(strQuery);
        }

        /// <summary>
        /// product_loadplace 데이터 로드
        /// </summary>
        /// <returns></returns>
        private DataTable LoadProductLoadplace(DataTable _storehouses, DataTable _products)
        {
            // One query covers all shown products and the chosen storehouses of the login office.
            // Null pcodes count as 0 and duplicates are removed. Example: pcodes 5, 5, 7 give IN
            // (5,7).
            if (_storehouses == null || _storehouses.Rows.Count == 0 || _products == null || _products.Rows.Count == 0)
                return null;

            int[] ary_scodes = _storehouses.AsEnumerable().Select(r => r.Field<int>("code")).ToArray();
            int[] ary_pcodes = _products.AsEnumerable().Select(r => r.Field<int?>("pcode") ?? default(int)).Distinct().ToArray();

            string strQuery = "SELECT pl.scode, pl.pcode, pl.loadplace";
            strQuery += " FROM product_loadplace pl";
            strQuery += string.Format(" WHERE pl.ocode = {0} AND pl.scode IN ({1})", GVar.LoginUser.OfficeCode, string.Join(",", ary_scodes));
            strQuery += " AND pl.pcode IN (" + string.Join(",", ary_pcodes) + ")";

            return GVar.Db.GetDataTable(strQuery);
        }

        /// <summary>
        /// 그리드에 적재위치 칼럼 추가
        /// </summary>
        /// <param name="_storehouses">id, name</param>
        private void AddLoadplaceGridColumns(DataTable _storehouses)
        {
            // Each column's FieldName embeds the storehouse code, and its Tag stores the code for
            // CustomUnboundColumnData. The header is the resource text plus the storehouse name in
            // parentheses.
            if (_storehouses == null)
                return;

            string fieldname = string.Empty;
            foreach (DataRow row in _storehouses.Rows)
            {
                fieldname = string.Format("add_loadplace_{0}", row["code"]);

                DevExpress.Xpf.Grid.GridColumn newCol = new DevExpress.Xpf.Grid.GridColumn()
                {
                    FieldName = fieldname,
                    Header = String.Format("{0}({1})", Properties.Resources.Str00551, row["name"]),
                    Tag = row["code"].ToString(),
                    HorizontalHeaderContentAlignment = HorizontalAlignment.Center,
                    Visible = true,
                    ShowInColumnChooser = true,
                    UnboundType = DevExpress.Data.UnboundColumnType.String,
                };

                this.dataGrid1.Columns.Add(newCol);
            }
        }

        /// <summary>
        /// 그리드에서 적재위치 칼럼 제거
        /// </summary>
        private void ClearLoadplaceGridColumns()
        {
            // Names are collected first and removed afterwards, because removing columns while
            // indexing through Columns would shift the indexes and skip columns.
            List<string> fnames = new List<string>();
            for (int i = 0; i < this.dataGrid1.Columns.Count; i++)
            {
                if (dataGrid1.Columns[i].FieldName.Contains("add_loadplace_"))
                    fnames.Add(dataGrid1.Columns[i].FieldName);
            }

            for (int i = 0; i < fnames.Count; i++)
                this.dataGrid1.Columns.Remove(this.dataGrid1.Columns.GetColumnByFieldName(fnames[i]));

            fnames.Clear();
            fnames = null;
        }

        /// <summary>
        /// 적재위치 갱신
        /// </summary>
        private void UpdateProductLoadplaces()
        {
            // Needs both storehouses and rows. Otherwise the previous place table is kept.
            if (m_storeHouses_loadplace == null || m_storeHouses_loadplace.Rows.Count == 0)
                return;

            if (m_dtTable == null || m_dtTable.Rows.Count == 0)
                return;

            m_product_loadplaces = LoadProductLoadplace(m_storeHouses_loadplace, m_dtTable);
        }

        #endregion

        #region 10. Variable

        /// <summary>
        /// 최종재고현황에서 적재위치 칼럼을 표시할 것인가?
        /// </summary>
        private bool m_isLoadplaceColumnShow = false;

        /// <summary>
        /// 최종재고현황에서 적재위치 표시하는 창고를 변경하고 조회했는 지 확인하기위한 변수
        /// </summary>
        private string m_after_storehouses_loadplace = default(string);

        /// <summary>
        /// 최종재고현황->적재위치표시창고 셋업에서 선택된 창고정보
        /// </summary>
        private DataTable m_storeHouses_loadplace = null;

        /// <summary>
        /// 적재위치
        /// </summary>
        private DataTable m_product_loadplaces = null;

        #endregion

        private void chkAvgQty_Click(object sender, RoutedEventArgs e)
        {
            // Average columns come from the query itself, so toggling them re-runs it.
            RefreshSheet();
        }
    }
}

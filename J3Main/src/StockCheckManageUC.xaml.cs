/*
 * Runs the stock-count screen. The user filters products by office, storehouse, optional WMS rack
 * and rack case, category, groups, load place, product and purchase customer. RefreshSheet builds
 * and runs the SQL, merges current stock and optional last purchase prices into m_dtTable, and
 * binds that table to dataGrid1. Counts entered in the grid, by barcode or by paste become
 * act_qty, savediff = act_qty − cur_qty is recomputed, and SaveStockCheck writes the stock_check
 * row for the chosen date. The save-difference action turns nonzero differences into stock_edit
 * adjustments and current-stock updates, while the delete actions reverse and remove them.
 * m_dtTable is the shared state, so several filter changes clear the grid and each write path ends
 * in RefreshSheet(true).
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using DevExpress.Utils;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    [DesignTimeVisible(false)]
    public partial class StockCheckManageUC : MdiChildCommon
    {
        /// <summary>
        /// Wrapper over the stock_check table, built on GVar.Db in the constructor; SaveStockCheck
        /// passes it the edited row of m_dtTable to insert or update.
        /// </summary>
        private StockCheckTable m_dbObject = null;                      // 상품 DB Object
        /// <summary>
        /// Rows bound to dataGrid1 after each RefreshSheet, or null before the first query. Edit
        /// handlers reach a row as m_dtTable.Rows[GetListIndexByRowHandle(handle)], so this table
        /// must stay the grid's ItemsSource while edits happen.
        /// </summary>
        private DataTable m_dtTable = null;                             // 상품을 담을 DataTable
        /// <summary>
        /// History rows from stock_check_talravio, loaded only when AddonToolSmart is on;
        /// RefreshSheet copies their update time and updater name into the t_dataupdated and t_name
        /// columns by pcode.
        /// </summary>
        private DataTable m_dtTable_talravio = null;                   // 실사 dorvator 확장 테이블
        /// <summary>
        /// Per-user form settings keyed by this type's name; the grid settings below are keyed by
        /// this manager's ID, so it must be created first.
        /// </summary>
        private IConfigManager m_cfgForm = null;                        // 폼 사용자 설정관리자
        private IConfigManager m_cfgGrid = null;                        // 그리드 사용자 설정관리자

        /// <summary>
        /// Number of product_m rows with code &gt; 0, read once when the content is first rendered.
        /// </summary>
        private int m_countAll = 0;                                     // 해당 모듈 테이블의 총 갯수

        // 사용자 옵션
        private static bool m_bOfficeProdView = false;                  // 사업장별 지정상품만 검색하는 옵션 값
        /// <summary>
        /// Like m_bOfficeProdView above, this flag is read from database-wide config in
        /// InitControls. Because it is static, every open instance of this screen shares it and the
        /// last one loaded sets it.
        /// </summary>
        private static bool m_bOfficePCategoryView = false;             // 사업장별 지정상품 소분류만 검색 하는 옵션 값
        /// <summary>
        /// Read from the form config in InitControls and again in InitFormConfig. When true,
        /// RefreshSheet runs an extra query for each product's latest purchase price and the price
        /// and tot_price columns are shown.
        /// </summary>
        private static bool m_bBuyPriceView = false;                    // 최종매입가 재고실사 참조
        /// <summary>
        /// When true, btnSaveDiff_Click posts every grid row with a nonzero difference; when false,
        /// it posts only the rows selected in the grid.
        /// </summary>
        private static bool m_bSaveDiffAll = false;                     // 오차분 전체 선택 저장 여부

        /// <summary>
        /// Stores and restores the cmbSort index under a settings key in m_cfgForm.
        /// </summary>
        private OptionWindowHelper m_helper = null;                     // 옵션 설정 도우미

        /// <summary>
        /// Builds the screen's per-user state: the stock_check wrapper, the form settings by type
        /// name, the grid settings keyed by the form settings' ID, and the option helper that
        /// shares those form settings.
        /// </summary>
        public StockCheckManageUC()
        {
            InitializeComponent();

            m_dbObject = new StockCheckTable(GVar.Db);                  // DB ObjecT 생성
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_helper = new OptionWindowHelper(m_cfgForm);
        }

        /// <summary>
        /// Creates stock_check_talravio if it does not exist. Each row records a product, a
        /// storehouse, the update time and the updater, with foreign keys to product_m and
        /// storehouses. InitSpread calls it when AddonToolSmart is on, RefreshSheet reads the table
        /// and btnSaveDiff_Click appends to it.
        /// </summary>
        private void talravioScript()
        {
            String sQuery = string.Empty;
            sQuery = "CREATE TABLE IF NOT EXISTS stock_check_talravio ( ";
            sQuery += "`nidx`          INT          NOT NULL AUTO_INCREMENT COMMENT '자동번호',";         // 자동번호
            sQuery += "`pcode`         INT          NOT NULL             COMMENT '상품코드',";            // 상품코드
            sQuery += "`scode`         INT          NOT NULL DEFAULT '1' COMMENT '창고코드',";     // 창고코드
            sQuery += "`data_updated`  TIMESTAMP    NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            sQuery += "`data_updater`  INT          NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            sQuery += "INDEX idx_stock_check_talravio_pcode(pcode),";
            sQuery += "INDEX idx_stock_check_talravio_scode(scode),";
            sQuery += "PRIMARY KEY (`nidx`),";

            sQuery += "CONSTRAINT `fk_stock_check_talravio__pcode` FOREIGN KEY (`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE,";
            sQuery += "CONSTRAINT `fk_stock_check_talravio__scode` FOREIGN KEY (`scode`) REFERENCES `storehouses` (`code`) ON UPDATE CASCADE";

            sQuery += ") COMMENT = '재고실사 확장(dorvator 주문개발)' ENGINE = InnoDB;";

            // Any failure of the CREATE statement is swallowed, so the screen still opens even if
            // the table cannot be created.
            try
            {
                GVar.Db.ExecuteNonQuery(sQuery);
            }
            catch
            {
            }
        }

        #region "Form Event Handler"

        // 폼 로드시 (필요 기능 초기화)
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // InitControls returns false when the common load (permissions and controls) fails,
            // and the screen is then closed.
            if (!InitControls())
            {
                Close();
            }

            // Picks one of three product finder dialogs from PC-level config. All three allow
            // multi-select and hide box and set data, so fbProduct can return either a single Code
            // or ResultMutiCode, a condition that RefreshSheet appends after the product-code
            // column.
            if (Convert.ToBoolean(GVar.ConfigPC.GetValue("코파스상품검색창호출", false.ToString())) == true)
            {
                // 코파스 검색창 호출
                ProductDalvazoFindWindow.Params parms = new ProductDalvazoFindWindow.Params("");
                parms.IsShowBoxData = false;
                parms.IsShowSetData = false;
                parms.IsAllowMultiSelect = true;
                parms.IsMultiQtyView = false;
                fbProduct.Parms = parms;
            }
            else
            {
                if (Convert.ToBoolean(GVar.ConfigPC.GetValue("상품검색창약식호출", false.ToString())) == false)
                {
                    // 상품 검색창 호출
                    ProductFindWindow.Params parms = new ProductFindWindow.Params("");
                    parms.IsShowBoxData = false;
                    parms.IsShowSetData = false;
                    parms.IsAllowMultiSelect = true;
                    parms.IsMultiQtyView = false;
                    fbProduct.Parms = parms;
                }
                else
                {
                    // 상품 약식검색 호출
                    ProductInformalFindWindow.Params parms = new ProductInformalFindWindow.Params("");
                    parms.IsShowBoxData = false;
                    parms.IsShowSetData = false;
                    parms.IsAllowMultiSelect = true;
                    parms.IsMultiQtyView = false;
                    fbProduct.Parms = parms;
                }
            }
            // The button that opens the bulk save window is only made visible when the
            // AddonJHService option is on.
            if (GVar.ConfigDB.AddonJHService == true)
            {
                btnSaveDiff_ALL.Visibility = Visibility.Visible;
            }
        }
        // 폼 컨텐츠 표시(viewmodel 처리)
        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // View-or-use permission is checked once the content renders; without it the screen
            // closes before any data is counted or shown.
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE))
            {
                Close();
                return;
            }

            if (GVar.ConfigDB.AddonBoxManage2 == true)
            {
                dataGrid1.Columns["check_boruBoxPiece_qty"].Visible = true;
                dataGrid1.Columns["check_boru_qty"].Visible = true;
                dataGrid1.Columns["check_boruBox_qty"].Visible = true;
            }
            else
            {
                dataGrid1.Columns["check_boruBoxPiece_qty"].Visible = false;
                dataGrid1.Columns["check_boru_qty"].Visible = false;
                dataGrid1.Columns["check_boruBox_qty"].Visible = false;
            }
            dataGrid1.Columns["check_boruBoxPiece_qty"].Visible = false;
            dataGrid1.Columns["check_boru_qty"].Visible = false;
            dataGrid1.Columns["check_boruBox_qty"].Visible = false;

            // Without INPUT permission, the editable count and remarks columns become read-only
            // and take the read-only savediff column's cell style, so they look the same as the
            // other locked columns.
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.INPUT))
            {
                dataGrid1.Columns["act_qty"].AllowEditing = DefaultBoolean.False;
                dataGrid1.Columns["remarks"].AllowEditing = DefaultBoolean.False;

                dataGrid1.Columns["act_qty"].CellStyle = dataGrid1.Columns["savediff"].CellStyle;
                dataGrid1.Columns["remarks"].CellStyle = dataGrid1.Columns["savediff"].CellStyle;

                // The boru count columns are locked the same way, but only when the
                // AddonBoxManage2 option is on, because only then are they editable count inputs.
                if (GVar.ConfigDB.AddonBoxManage2 == true)
                {
                    dataGrid1.Columns["check_boruBoxPiece_qty"].AllowEditing = DefaultBoolean.False;
                    dataGrid1.Columns["check_boru_qty"].AllowEditing = DefaultBoolean.False;
                    dataGrid1.Columns["check_boruBox_qty"].AllowEditing = DefaultBoolean.False;

                    dataGrid1.Columns["check_boruBoxPiece_qty"].CellStyle = dataGrid1.Columns["savediff"].CellStyle;
                    dataGrid1.Columns["check_boru_qty"].CellStyle = dataGrid1.Columns["savediff"].CellStyle;
                    dataGrid1.Columns["check_boruBox_qty"].CellStyle = dataGrid1.Columns["savediff"].CellStyle;
                }
            }

            // Users without buy-price visibility get the buyprice column hidden, and a one-second
            // floating notice tells them so.
            if (!GVar.Auth.IsShowBuyPrice)
            {
                dataGrid1.SetColumnHidden("buyprice", true);
                FloatMsg.Show(Properties.Resources.Str04213, this, false, 1000);
            }

            // Counts product_m rows with a positive code; the third argument is passed through as
            // false.
            m_countAll = GVar.Db.GetRowCount("product_m", "code > 0", false);
            dtpDate.Focus();                                            // 포커스 설정
        }
        // 폼 Closing
        private void MdiChildCommon_Closing(object sender, ItemCancelEventArgs e)
        {
            // Saves the price-type index under the same key that InitControls reads it from, so
            // the choice is restored the next time the screen opens.
            m_cfgForm.SetValue("기본매입가계산", cmbPriceType.SelectedIndex.ToString());
            ClosingCommon(m_cfgForm);
            // Saves the grid's column layout so the user's arrangement is restored on the next
            // load.
            dataGrid1.MjSaveLayout();
        }
        #endregion

        #region "Control Event Handler"

        // 폼에서 key down 입력시
        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Function-key shortcuts press the matching toolbar buttons, so permission checks
            // inside the click handlers still apply.
            switch (e.Key)
            {
                // 행삭제
                case Key.F4:
                    // Each shortcut fires only with no modifier key held; of these keys, only F4
                    // marks the event as handled.
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
                    ControlsUtil.PerformClick(btnRemoveSelect);
                    e.Handled = true;
                    break;

                // 조회
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
                    ControlsUtil.PerformClick(btnQuery);
                    break;

                // F7 prints and F8 exports; F8 tests the modifiers inline instead of returning
                // early.
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
                    ControlsUtil.PerformClick(btnPrint);
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) ControlsUtil.PerformClick(btnExcel);
                    break;
            }
        }

        // 출력 클릭
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs the separate "(GV)PrintYn" permission; without it an information box
            // is shown and nothing is printed.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068, "");
                return;
            }

            // Prints the grid in landscape, with the screen title as heading and the login user's
            // office name on the left of the header.
            MjDataGridPrintContent content = new MjDataGridPrintContent();
            content.Header.Title = this.Title;
            content.Header.LeftText = GVar.LoginUser.OfficeName;
            content.IsLandscape = true;
            dataGrid1.PrintDialog(content);

        }

        // 엑셀 클릭
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Exports the grid to Excel through the shared GMod helper.
            GMod.ExportToExcel(dataGrid1);
        }

        // 조회 클릭
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // Calls RefreshSheet with the prompt enabled, so a query without any narrowing filter
            // asks for confirmation first.
            RefreshSheet();
        }

        // 닫기 클릭
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        // SearchManageBox 조회 이벤트
        private void searchManageBox_Query(object sender, EventArgs e)
        {
            // The search box's query event is routed through the query button so that both paths
            // share the same click handler.
            ControlsUtil.PerformClick(btnQuery);
        }

        #endregion

        #region "Private Method"

        // Form 초기화
        private bool InitControls()
        {
            // Common load handles permissions and controls; on failure the Loaded handler closes
            // the screen.
            if (!LoadedCommon(m_cfgForm))                               // 폼 로드(권한및 컨트롤등 )
            {
                return false;
            }

            // With stock sharing, the office combo lists every office under a top "all" item and
            // is locked. Otherwise it lists offices, choosing the director-scoped list when
            // AddonOfficesDirector is on, and preselects the login office.
            if (GVar.ConfigDB.OptUseStockShare == true)
            {
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.ALL);
                cmbOffice.IsEnabled = false;
            }
            else
            {
                if (GVar.ConfigDB.AddonOfficesDirector == true)
                {
                    FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
                }
                else
                {
                    FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
                }
            }

            // Restricts non-admin users on multi-office databases who lack all-office stock view:
            // the office combo is locked to the preselected office.
            if (!GVar.LoginUser.IsAdmin && OfficesTable.GetCountAll(GVar.Db) > 1)
            {
                if (!GVar.Auth.AllOfficeStockView)
                {
                    // The explanation prompt shows while the PC flag is true (default true);
                    // answering Yes clears the flag so it is not shown again. Either way the
                    // office combo is locked afterwards.
                    if (Convert.ToBoolean(GVar.ConfigPC.GetValue("재고조회 권한설명", true.ToString())) && (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04904, GVar.LoginUser.UserName), Properties.Resources.Str04901) == MessageBoxResult.Yes))
                    {
                        GVar.ConfigPC.SetValue("재고조회 권한설명", false.ToString());
                    }
                    cmbOffice.IsEnabled = false;
                }
            }

            // Category combos start with an "all" item. Product groups 2 and 3 preselect the
            // values saved by their SelectionChanged handlers, defaulting to -1.
            FillComboBoxUtil.Fill(cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true, -1), FillComboBoxUtil.TopItemType.ALL);                                  // 상품 분류 1
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.StoreHouseCode);    // 창고
            FillComboBoxUtil.Fill(cmbProductCategory2, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("재고실사_상품그룹1", "-1"));
            FillComboBoxUtil.Fill(cmbProductCategory3, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("재고실사_상품그룹2", "-1"));

            // With WMS, the rack combo is filled for the login storehouse before the rack-case
            // combo, because the rack cases are loaded from the rack's selected value cast to int.
            if (GVar.ConfigDB.AddonWms == true)
            {
                dck_Rack.Visibility = Visibility.Visible;
                FillComboBoxUtil.Fill(cmbRack, WmsRackTable.GetFillComboBoxData(GVar.LoginUser.StoreHouseCode, "s.code, s.name"), FillComboBoxUtil.TopItemType.NONE, 0);
                dck_RackCase.Visibility = Visibility.Visible;
                FillComboBoxUtil.Fill(cmbRackCase, WmsRackCaseTable.GetFillComboBoxData((int)cmbRack.SelectedValue, "s.code, s.name"), FillComboBoxUtil.TopItemType.NONE, 0);
            }

            // Restores the "show only counted rows" checkbox; when it is checked, RefreshSheet
            // adds a filter keeping only rows with a stock_check quantity.
            chkShowActQty.IsChecked = Convert.ToBoolean(m_cfgForm.GetValue("실사재고_수량_입력값_보기", false.ToString()));

            // Both option flags must be read before InitSpread, because InitSpread uses
            // m_bBuyPriceView to show or hide the price columns.
            m_bBuyPriceView = Convert.ToBoolean(m_cfgForm.GetValue("실사재고_최종매입가_보기", false.ToString()));              // 옵션에서 설정한 값
            m_bSaveDiffAll = Convert.ToBoolean(m_cfgForm.GetValue("실사재고_오차맞춤_전체선택", false.ToString()));           // 옵션에서 설정한 값


            // Sort options pair a column key with a display label. RefreshSheet chooses the sort
            // by the combo's displayed text, not by the key.
            var adata = new List<KeyValuePair<string, string>>();
            adata.Add(new KeyValuePair<string, string>("loadplace", Properties.Resources.Str00551));
            adata.Add(new KeyValuePair<string, string>("code", Properties.Resources.Str00909));
            adata.Add(new KeyValuePair<string, string>("code2", Properties.Resources.Str00901));
            adata.Add(new KeyValuePair<string, string>("name", Properties.Resources.Str00908));          

            this.cmbSort.ItemsSource = adata;
            this.cmbSort.SelectedIndex = 0;
            // Restores the last sort choice, replacing the default first entry when a saved index
            // exists.
            m_helper.LoadSettingComboBoxIndex(cmbSort, "재고실사정렬");

            // Runs after the option flags are read and before the date is set, because it
            // configures columns and may create the talravio table used by later queries.
            InitSpread();

            this.dtpDate.DateTime = DateTime.Now;

            // Runs only after both the office and storehouse combos are filled, because the
            // load-place list is filtered by their selected values.
            InitLoadPlace(cmbOffice.SelectedValue, cmbStoreHouses.SelectedValue);
            // Restores the price type saved on closing; the default is index 0, the first price
            // option.
            cmbPriceType.SelectedIndex = GMod.ConvertToInt(m_cfgForm.GetValue("기본매입가계산", "0"));                         // 옵션에서 설정한 값

            // Database-wide options. The first makes RefreshSheet require d.hidden = 0, and the
            // second enables the office-category join when the selected office has category
            // assignments.
            m_bOfficeProdView = Convert.ToBoolean(GVar.ConfigDB.GetValue("사업장별지정상품만검색", false.ToString()));        // 환경변수 설정 "사업장별지정상품만검색" : True
            m_bOfficePCategoryView = Convert.ToBoolean(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", false.ToString())); // 환경변수 설정 "사업장별지정상품소분류만검색" : True

            // The purchase-customer finder is bound to the office selected at load time and to buy
            // mode, so its results filter by the product_buy link.
            CustomersFindWindow.Params parms = new CustomersFindWindow.Params("");
            parms.Ocode = GMod.ConvertToInt(this.cmbOffice.SelectedValue.ToString());
            parms.BizMode = BizMode.BUY;
            this.fbCustomersBuy.Parms = parms;

            // Users with the StockCheckInitDiff authority have the init and save-difference
            // buttons disabled.
            if (GVar.Auth.StockCheckInitDiff)
            {
                btnInit.IsEnabled = false;
                btnSaveDiff.IsEnabled = false;
            }
            // Hides the purchase-customer filter panel for users who may not see customer buy
            // info.
            if (!GVar.Auth.IsVisibleCustBuyInfo) dplCustBuy.Visibility = Visibility.Collapsed;

            return true;
        }

        // 스프레드 초기화
        private void InitSpread()
        {
            // Box, piece and bowl columns follow the global unit switches: with box units off, all
            // four box and piece columns are hidden, and with bowl units off, the three bowl
            // columns are hidden.
            dataGrid1.SetColumnHidden("cur_box_qty", !GVar.IsBoxUse);
            dataGrid1.SetColumnHidden("cur_piece_qty", !GVar.IsBoxUse);
            dataGrid1.SetColumnHidden("box_qty", !GVar.IsBoxUse);
            dataGrid1.SetColumnHidden("piece_qty", !GVar.IsBoxUse);
            dataGrid1.SetColumnHidden("bowlpackqty", !GVar.IsBowlUse);
            dataGrid1.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
            dataGrid1.SetColumnHidden("cur_bowl_qty", !GVar.IsBowlUse);

            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL
                                                | MjDataGrid.MjDataGridStyle.NORMAL
                                                | MjDataGrid.MjDataGridStyle.NORMAL);                                    // 스프레드 편집 스타일 설정
            // Quantity and price columns use the configured decimal places. Only act_qty is made
            // editable (third argument true), and savediff gets an extra fourth flag.
            dataGrid1.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptPriceDecNum, false);
            dataGrid1.SetColumnTypeNumber("cur_qty", GVar.ConfigDB.OptQtyDecNum, false);
            dataGrid1.SetColumnTypeNumber("act_qty", GVar.ConfigDB.OptQtyDecNum, true);
            dataGrid1.SetColumnTypeNumber("savediff", GVar.ConfigDB.OptQtyDecNum, false, true);
            dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, false);
            dataGrid1.SetColumnTypeNumber("tot_price", GVar.ConfigDB.OptPriceDecNum, false);

            // Box and piece split columns always use zero decimals, since they hold whole counts
            // of packs and loose items.
            dataGrid1.SetColumnTypeNumber("cur_box_qty", 0, false);
            dataGrid1.SetColumnTypeNumber("cur_piece_qty", 0, false);
            dataGrid1.SetColumnTypeNumber("box_qty", 0, false);
            dataGrid1.SetColumnTypeNumber("piece_qty", 0, false);

            // The boru count columns get zero-decimal formatting with the extra flag only when
            // AddonBoxManage2 is on.
            if (GVar.ConfigDB.AddonBoxManage2 == true)
            {
                dataGrid1.SetColumnTypeNumber("check_boruBoxPiece_qty", 0, false, true);
                dataGrid1.SetColumnTypeNumber("check_boru_qty", 0, false, true);
                dataGrid1.SetColumnTypeNumber("check_boruBox_qty", 0, false, true);
            }

            if (!GVar.IsBoxUse)
            {
                dataGrid1.SetColumnHidden("cur_box_qty", !GVar.IsBoxUse);
            }
            if (!GVar.IsBoxUse)
            {
                dataGrid1.SetColumnHidden("cur_piece_qty", !GVar.IsBoxUse);
            }
            if (!GVar.IsBoxUse)
            {
                dataGrid1.SetColumnHidden("box_qty", !GVar.IsBoxUse);
            }
            if (!GVar.IsBoxUse)
            {
                dataGrid1.SetColumnHidden("piece_qty", !GVar.IsBoxUse);
            }
            if (!GVar.IsBowlUse)
            {
                dataGrid1.SetColumnHidden("bowlpackqty", !GVar.IsBowlUse);
            }
            if (!GVar.IsBowlUse)
            {
                dataGrid1.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
            }
            if (!GVar.IsBowlUse)
            {
                dataGrid1.SetColumnHidden("cur_bowl_qty", !GVar.IsBowlUse);
            }

            // With AddonToolSmart, the history table is created if needed and its two columns are
            // shown; otherwise those columns stay hidden. RefreshSheet adds them to m_dtTable only
            // in the first case.
            if (GVar.ConfigDB.AddonToolSmart == true)
            {
                talravioScript();
                dataGrid1.SetColumnHidden("t_dataupdated", false);
                dataGrid1.SetColumnHidden("t_name", false);
            }
            else
            {
                dataGrid1.SetColumnHidden("t_dataupdated", true);
                dataGrid1.SetColumnHidden("t_name", true);
            }

            // Each of the four creator and updater combos gets its own employee code-to-name list,
            // so the grid shows names for the code columns from both stock_check and product.
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

            cmbColProdDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColProdDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

            // 카페24 상품코드 해당 column 보이기
            if (GVar.ConfigDB.AddonCafe24 == true)
            {
                // The extra product-code column can be chosen from the column chooser only when
                // the AddonCafe24 option is on; RefreshSheet selects m.cafe24_code under the same
                // condition.
                col_cafe24_pcode.ShowInColumnChooser = true;
            }

            // Mirrors InitFormConfig: the price and tot_price columns are shown and listed in the
            // chooser only when the last-purchase-price option is on, which matches when
            // RefreshSheet fills them.
            if (m_bBuyPriceView == true)
            {
                dataGrid1.SetColumnHidden("price", false);
                col_price.ShowInColumnChooser = true;

                dataGrid1.SetColumnHidden("tot_price", false);
                col_tot_price.ShowInColumnChooser = true;
            }
            else
            {
                dataGrid1.SetColumnHidden("price", true);
                col_price.ShowInColumnChooser = false;

                dataGrid1.SetColumnHidden("tot_price", true);
                col_tot_price.ShowInColumnChooser = false;
            }

            // 사용자 추가 항목명칭으로 그리드의 헤더를 새롭게 업데이트 해준다.
            for (int i = 0; i < 10; i++)
            {
                // Up to ten user-defined product fields take their header from database config
                // keys ending in 1–10; an empty name keeps the XAML header. Width is 14 units per
                // character, so a five-character name gives 70.
                int j = i + 1;
                string header = GVar.ConfigDB.GetValue("상품추가항목명칭_" + j, "");
                string headername = string.Format("user_define{0}", j);

                var column = dataGrid1.Columns.GetColumnByFieldName(headername);

                if (column != null && !String.IsNullOrEmpty(header))
                {
                    column.Header = header;
                    column.Width = header.Length * 14;
                }
            }

            // With the CP2201 option off, the lot column is hidden and removed from the chooser;
            // RefreshSheet only selects m.cp2201_lot when the option is on.
            if (GVar.ConfigDB.AddonCp2201Yn == false)
            {
                dataGrid1.Columns.GetColumnByFieldName("cp2201_lot").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("cp2201_lot").ShowInColumnChooser = false;
            }
        }

        // 적재위치 콤보박스 갱신
        private void InitLoadPlace(object _ocode, object _scode)
        {
            // A null office or storehouse becomes 0, and 0 drops that filter, so with both null
            // every distinct non-blank load place in product_loadplace is listed.
            int n_ocode = 0;
            int n_scode = 0;

            if (_ocode != null)
            {
                n_ocode = int.Parse(_ocode.ToString());
            }
            if (_scode != null)
            {
                n_scode = int.Parse(_scode.ToString());
            }

            string m_query = string.Empty;
            // Lists distinct non-blank load places, optionally limited to one office and
            // storehouse, in alphabetical order.
            m_query = "SELECT DISTINCT loadplace FROM product_loadplace ";
            m_query += " WHERE 1=1 ";
            if (n_ocode > 0)
            {
                m_query += " AND ocode = " + n_ocode;
            }
            m_query += " AND loadplace <> '' ";
            if (n_scode > 0)
            {
                m_query += " AND scode = " + n_scode;
            }
            m_query += " ORDER BY loadplace ";

            // The list is cleared before the query, so a failed query leaves the combo empty
            // rather than stale.
            cmbLoadPlace.Items.Clear();
            DbDataReader dr = null;
            try
            {
                if (!GVar.Db.ExecuteReader(m_query, out dr, true))
                {
                    return;
                }
                // A blank first entry lets the user pick "no load place"; RefreshSheet treats
                // empty combo text as no load-place filter.
                this.cmbLoadPlace.Items.Add("");
                while (dr.Read())
                {
                    this.cmbLoadPlace.Items.Add(dr["loadplace"].ToString());
                }
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex, true);
            }
            finally
            {
                // The reader is always disposed, whether the read succeeded or an error was
                // reported through GMod.ExceptionCommon.
                if (dr != null)
                {
                    dr.Dispose();
                    dr = null;
                }
            }
        }
        /// <summary>
        /// Events with no removed item, such as the first fill of the combo, are ignored. A real
        /// storehouse change clears the grid so counts cannot be saved against rows loaded for
        /// another storehouse, reloads load places, and with WMS refills the racks for the new
        /// storehouse.
        /// </summary>
        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            dataGrid1.ItemsSource = null;
            InitLoadPlace(cmbOffice.SelectedValue, cmbStoreHouses.SelectedValue);

            if (GVar.ConfigDB.AddonWms == true)
            {
                if (cmbStoreHouses.SelectedValue != null)
                {
                    int selectme = int.Parse(cmbStoreHouses.SelectedValue.ToString());
                    FillComboBoxUtil.Fill(cmbRack, WmsRackTable.GetFillComboBoxData(selectme), FillComboBoxUtil.TopItemType.NONE, 0);
                }
            }
        }

        /// <summary>
        /// A rack change refills the rack-case combo for the new rack and clears the grid, since
        /// saves and queries use the rack and rack case as part of the key.
        /// </summary>
        private void cmbRack_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            if (cmbRack.SelectedValue != null)
            {
                int selectme = int.Parse(cmbRack.SelectedValue.ToString());
                FillComboBoxUtil.Fill(cmbRackCase, WmsRackCaseTable.GetFillComboBoxData((int)cmbRack.SelectedValue, "s.code, s.name"), FillComboBoxUtil.TopItemType.NONE, 0);
            }
            dataGrid1.ItemsSource = null;
        }
        /// <summary>
        /// A rack-case change only clears the grid; the user must query again before entering
        /// counts.
        /// </summary>
        private void cmbRackCase_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            dataGrid1.ItemsSource = null;
        }

        // Spread 조회 [Tab] = 상품 조회
        private void RefreshSheet(bool isSkipMsgBox = false)
        {
            // Rebuilds m_dtTable from scratch. It gets current stock per product from
            // StockCurrentTable.GetStock, optionally the latest purchase prices, and then the main
            // product and stock_check query. It merges these by pcode, computes savediff and the
            // current box/bowl/piece split, sorts and binds the result. Save and delete paths pass
            // isSkipMsgBox = true so no prompt interrupts the reload.
            if (m_dtTable != null)
            {
                m_dtTable = null;
            }

            //리스트 쿼리조건
            bool isAllSearchCondition = true;
            // The query counts as unrestricted only when no category, single product code, load
            // place or product group is chosen; only then is the confirmation prompt considered.
            if (cmbProductCategory.SelectedIndex > 0)
            {
                isAllSearchCondition = false;
            }
            else if (!(fbProduct.Code.Equals("")))
            {
                isAllSearchCondition = false;
            }
            else if (cmbLoadPlace.SelectedIndex > 0)
            {
                isAllSearchCondition = false;
            }
            if (cmbProductCategory2.SelectedIndex > 0 || cmbProductCategory3.SelectedIndex > 0)
            {
                isAllSearchCondition = false;
            }

            // For an unrestricted query the user must confirm; answering No returns before
            // anything is loaded.
            if ((isAllSearchCondition == true) && isSkipMsgBox == false)
            {
                if (MsgBox.ShowYesNo(Properties.Resources.Str04925, GMod.GetApplicationProductName()) == MessageBoxResult.No)
                {
                    return;
                }
            }

            this.Cursor = Cursors.Wait;

            //사용자 쿼리조건
            string m_strLoadPlace = string.Empty;                                   // 적재위치
            string m_strCategory = string.Empty;                                    // 상품부류
            string m_strJoinTableName = string.Empty;                               // JOIN 테이블명

            // A chosen load place becomes an equality condition plus a LEFT JOIN defining alias
            // pl, scoped to the selected storehouse; both strings are passed to GetStock.
            if (cmbLoadPlace.Text != string.Empty)                                  // 적재위치
            {
                m_strLoadPlace += " AND pl.loadplace = '" + EscapeSqlText(cmbLoadPlace.Text) + "'";

                m_strJoinTableName += " LEFT JOIN product_loadplace AS pl ON ( d.pcode = pl.pcode AND m.ocode = pl.ocode ";
                m_strJoinTableName += " AND pl.scode = " + cmbStoreHouses.SelectedValue.ToString();
                m_strJoinTableName += ")";
            }

            // 상품 부류
            if (cmbProductCategory.SelectedIndex > 0)                              // 상품부류
            {
                // The category's code is later used as a prefix match on pc.code2, so picking a
                // parent category also includes its children.
                m_strCategory = cmbProductCategory.SelectedValue.ToString();
            }

            // 상품코드 or 제목 검색
            int m_nSearchProdCode = -1;
            string scodes = string.Empty;
            // A multi-select result takes priority. Only when it is empty does the single code
            // count, and a single positive code clears the category filter, so that product is
            // found regardless of the category combo.
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)       // 상품코드
                {
                    m_nSearchProdCode = int.Parse(fbProduct.Code);
                    m_strCategory = string.Empty;
                }
            }
            else
            {
                scodes = fbProduct.ResultMutiCode;
            }

            DataTable dt = null;

            // With WMS, current stock is limited to the selected rack and rack case; otherwise -1
            // is passed for both.
            if (GVar.ConfigDB.AddonWms)
            {
                dt = StockCurrentTable.GetStock(GVar.Db, dtpDate.DateTime, (int)this.cmbOffice.SelectedValue,
                                                                (int)this.cmbStoreHouses.SelectedValue, m_nSearchProdCode,
                                                                m_strCategory, m_strLoadPlace, m_strJoinTableName, "",
                                                                scodes, (int)this.cmbRack.SelectedValue, (int)cmbRackCase.SelectedValue);
            }
            else
            {
                dt = StockCurrentTable.GetStock(GVar.Db, dtpDate.DateTime, (int)this.cmbOffice.SelectedValue,
                                                (int)this.cmbStoreHouses.SelectedValue, m_nSearchProdCode,
                                                m_strCategory, m_strLoadPlace, m_strJoinTableName, "", scodes, -1, -1);
            }

            // If GetStock returns null, the refresh ends here and the previous grid binding is
            // left as it was.
            if (dt == null)
            {
                return;
            }

            // pcode is made the key so that JoinTwoTables can match current-stock rows to product
            // rows.
            GVar.Db.CreateTablePrimaryKey(dt, "pcode");

            // 최종매입가 //
            DataTable p_dtTable = null;
            if (m_bBuyPriceView == true)                                        // 최종매입가 보기 선택시
            {
                string p_Query = string.Empty;                                      // Query 문
                string strIOWhere = string.Empty;                                   // 입고 조건
                DataTable p_dtBuyTable = null;

                // IO 조건 
                if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
                {
                    // The purchase filter mirrors the product filter: one code, any positive code,
                    // or the multi-select condition appended as is.
                    if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)       // 상품코드
                    {
                        strIOWhere += " AND d.pcode = " + fbProduct.Code;
                    }
                    else
                    {
                        strIOWhere += " AND d.pcode > 0";
                    }
                }
                else
                {
                    strIOWhere += string.Format(" AND d.pcode  {0}", fbProduct.ResultMutiCode);
                }

                // With stock sharing, purchases are taken from the login office; otherwise from
                // the selected office. The storehouse is always the selected one.
                if (GVar.ConfigDB.OptUseStockShare == true)
                {
                    strIOWhere += " AND m.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                }
                else
                {
                    strIOWhere += " AND m.ocode = " + this.cmbOffice.SelectedValue.ToString();
                }
                strIOWhere += " AND d.scode = " + this.cmbStoreHouses.SelectedValue.ToString();  // 창고 조건

                // 적재장소 조건 
                if (cmbLoadPlace.Text != string.Empty)                                  // 적재위치
                {
                    strIOWhere += " AND pl.loadplace LIKE '%" + EscapeSqlText(cmbLoadPlace.Text) + "%'";
                }
                // Only purchases dated on or before the count date are considered, so a later
                // purchase cannot set the price shown for an earlier count.
                strIOWhere += string.Format(" AND m.dealdate <= '{0}'", dtpDate.DateText);
                // A chosen purchase customer narrows purchases to products linked to that customer
                // through product_buy (alias pb).
                if (this.fbCustomersBuy.Code != "" && this.fbCustomersBuy.Code != null)
                {
                    strIOWhere += " AND pb.ccode = " + this.fbCustomersBuy.Code;
                }
                // Every product_m row is left-joined to its filtered purchase lines, so products
                // never bought still get one row with price 0.
                p_Query = "SELECT p.code AS pcode, m.dealdate, m.midx, m.seq";
                p_Query += ", IFNULL(m.price, 0) AS price";
                // Unit cost is line total over quantity, for example 1100 / 10 = 110. IFNULL turns
                // a missing purchase into 0.
                p_Query += ", IFNULL(m.tot_amt / m.qty, 0) AS tot_price";
                p_Query += " FROM product_m AS p ";
                p_Query += " LEFT JOIN (";
                p_Query += "  SELECT m.dealdate, d.midx, d.seq, d.pcode, d.price";
                p_Query += ", d.tot_amt, d.qty";
                // The extra opening parenthesis is needed only when the product_buy join is added,
                // so the nesting stays balanced either way.
                if (this.fbCustomersBuy.Code != "" && this.fbCustomersBuy.Code != null)
                {
                    p_Query += "  FROM (((buy_m AS m";
                }
                else
                {
                    p_Query += "  FROM ((buy_m AS m";
                }
                p_Query += "  INNER JOIN buy_d AS d ON (m.midx = d.midx))";
                if (this.fbCustomersBuy.Code != "" && this.fbCustomersBuy.Code != null)
                {
                    p_Query += " LEFT JOIN product_buy AS pb ON (d.pcode = pb.pcode";
                    if (GVar.ConfigDB.OptUseStockShare == true)
                    {
                        p_Query += " AND pb.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                    }
                    else
                    {
                        p_Query += " AND pb.ocode = " + this.cmbOffice.SelectedValue.ToString();
                    }
                    p_Query += "))";
                }
                p_Query += "  LEFT JOIN product_loadplace AS pl ON (d.pcode = pl.pcode";
                p_Query += " AND pl.scode = " + this.cmbStoreHouses.SelectedValue.ToString();
                if (GVar.ConfigDB.OptUseStockShare == true)
                {
                    p_Query += " AND pl.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                }
                else
                {
                    p_Query += " AND pl.ocode = " + this.cmbOffice.SelectedValue.ToString();
                }
                p_Query += "))";
                p_Query += "  WHERE 1 = 1" + strIOWhere + ") AS m ON p.code = m.pcode";
                // Ordering by product and then newest date, document and line puts each product's
                // latest purchase first; the loop below relies on this order.
                p_Query += "  ORDER BY p.code, m.dealdate DESC, m.midx DESC, m.seq DESC, m.price";

                p_dtBuyTable = GVar.Db.GetDataTable(p_Query, true);
                // Keeps only the first row per pcode. For example, rows for pcode 5 dated 03-10
                // and 03-02 keep the 03-10 row. i_buycode starts at 0 and tracks the last pcode
                // copied.
                int i_buycode = 0;
                p_dtTable = p_dtBuyTable.Clone();
                foreach (DataRow mRow in p_dtBuyTable.Rows)
                {
                    if (i_buycode != Convert.ToInt32(mRow["pcode"]))
                    {
                        DataRow iRow = p_dtTable.NewRow();
                        iRow.ItemArray = mRow.ItemArray.Clone() as object[];
                        p_dtTable.Rows.Add(iRow);
                        i_buycode = Convert.ToInt32(mRow["pcode"]);
                    }
                }
                // The deduplicated price table is keyed on pcode so JoinTwoTables can merge price
                // and tot_price later.
                GVar.Db.CreateTablePrimaryKey(p_dtTable, "pcode");
            }

            try
            {
                // 조회에서 별도 검색조건은 상품관리 / 상품 테이블을 조건으로 조인 //
                string queryText = string.Empty;
                // The main query reads product details, the office-level product row (d), and the
                // stock_check count and remarks for the date as act_qty and remarks.
                queryText += " SELECT m.code AS pcode, m.code1 As pcode1,  m.code2 AS pcode2, m.pce_bcode1, pl.loadplace, m.prod_cate_code";
                queryText += " , pc.name AS category_name, m.name AS name, m.norm, m.unit, m.packqty, m.bowlpackqty, d.buyprice, sc.qty as act_qty, sc.remarks as remarks ";
                // Without box units the split columns are constant zeros. With box units the
                // counted quantity is split in SQL; for example qty 27 and packqty 12 give box 2
                // and piece 3.
                if (!GVar.IsBoxUse)
                {
                    queryText += ", 0 as box_qty, 0 as piece_qty";
                    queryText += ", 0 as cur_box_qty, 0 as cur_piece_qty";
                }
                else
                {
                    if (GVar.IsBowlUse)
                    {
                        // With bowls, 27 with packqty 12 and bowlpackqty 2 gives box 2, bowl
                        // MOD(27,12) DIV 2 = 1 and piece MOD(3,2) = 1.
                        queryText += ", sc.qty DIV m.packqty as box_qty, MOD(sc.qty, m.packqty) DIV m.bowlpackqty as bowl_qty,  MOD(MOD(sc.qty, m.packqty), m.bowlpackqty) as piece_qty ";
                    }
                    else
                    {
                        queryText += ", sc.qty DIV m.packqty as box_qty, MOD(sc.qty, m.packqty) as piece_qty";
                    }
                    // The current-stock split columns are zero placeholders here; they are filled
                    // after cur_qty is merged from GetStock.
                    queryText += ", 0 as cur_box_qty, 0 as cur_bowl_qty, 0 as cur_piece_qty";
                }
                if (GVar.ConfigDB.AddonBoxManage2)
                {
                    // Boru columns come from product_m, and the three check_ columns start at 0 as
                    // inputs for Grid_CellValueChanged.
                    queryText += " , m.boru_qty, m.box_qty AS borubox_qty, m.boru_x_box_yn, 0 AS check_boruBoxPiece_qty, 0 AS check_boru_qty, 0 AS check_boruBox_qty, m.boru_code, m.box_code";
                }


                queryText += " , m.color_code, m.color_name";
                queryText += " , sc.data_updated, sc.data_updater, sc.data_created, sc.data_creator";
                if (GVar.ConfigDB.AddonCafe24 == true)
                {
                    queryText += ", m.cafe24_code";
                }
                queryText += ", m.user_define1, m.user_define2, m.user_define3, m.user_define4, m.user_define5, m.user_define6, m.user_define7, m.user_define8, m.user_define9, m.user_define10";
                if (GVar.ConfigDB.AddonCp2201Yn)
                {
                    queryText += " , m.cp2201_lot";
                }
                queryText += " , m.data_created AS prod_data_created, m.data_creator AS prod_data_creator ";
                queryText += " , d.data_updated AS prod_data_updated, d.data_updater AS prod_data_updater ";
                queryText += " , d.saleprice";
                queryText += " FROM product_m AS m";
                // product_d is inner-joined for one office (the login office under stock sharing),
                // so products without an office row are left out.
                if (GVar.ConfigDB.OptUseStockShare == true)
                {
                    queryText += " INNER JOIN product_d AS d ON (m.code = d.pcode AND d.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
                }
                else
                {
                    queryText += " INNER JOIN product_d AS d ON (m.code = d.pcode AND d.ocode = " + this.cmbOffice.SelectedValue.ToString() + ")";
                }

                // Hidden products are excluded, and the category prefix and product filters sit
                // inside this join condition, so non-matching products drop out of the inner join.
                queryText += " INNER JOIN product_category AS pc ON (m.prod_cate_code = pc.code AND m.hidden = 0";
                if (m_strCategory != string.Empty)
                {
                    queryText += " AND pc.code2 LIKE '" + m_strCategory + "%'";
                }
                if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
                {
                    if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0 )   // 상품코드
                    {
                        queryText += " AND m.code = " + fbProduct.Code;
                    }
                    else
                    {
                        queryText += " AND m.code > 0";
                    }
                }
                else
                {
                    queryText += string.Format(" AND m.code  {0}", fbProduct.ResultMutiCode);
                }
                queryText += ")";

                // 사업장별 지정 상품소분류만 보이는 옵션이 true일때 JOIN
                if (m_bOfficePCategoryView == true && ProductCategoryTable.GetOfficeXProudctCateogry(GMod.ConvertToInt(this.cmbOffice.SelectedValue.ToString())) == true)
                {
                    if (GVar.ConfigDB.OptUseStockShare == true)
                    {
                        queryText += " INNER JOIN office_x_product_category AS i ON ( pc.code = i.prod_cate_code AND i.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ") ";
                    }
                    else
                    {
                        queryText += " INNER JOIN office_x_product_category AS i ON ( pc.code = i.prod_cate_code AND i.ocode = " + this.cmbOffice.SelectedValue.ToString() + ") ";
                    }
                }
                // stock_check is left-joined for the count date, office and storehouse (and rack
                // and rack case with WMS), so products not yet counted appear with a null act_qty.
                if (GVar.ConfigDB.OptUseStockShare == true)
                {
                    queryText += string.Format(" LEFT JOIN stock_check AS sc ON (m.code = sc.pcode AND sc.dealdate = '{0:yyyy-MM-dd}'  AND sc.ocode = " + GVar.LoginUser.OfficeCode.ToString(), dtpDate.Text);
                }
                else
                {
                    queryText += string.Format(" LEFT JOIN stock_check AS sc ON (m.code = sc.pcode AND sc.dealdate = '{0:yyyy-MM-dd}'  AND sc.ocode = " + this.cmbOffice.SelectedValue.ToString(), dtpDate.Text);
                }
                queryText += " AND sc.scode = " + this.cmbStoreHouses.SelectedValue.ToString();

                if (GVar.ConfigDB.AddonWms == true)
                {
                    queryText += " AND sc.rcode = " + this.cmbRack.SelectedValue.ToString();
                    queryText += " AND sc.rccode = " + this.cmbRackCase.SelectedValue.ToString();
                }

                queryText += ")";

                // The load place is joined by office and storehouse; with duplicate load-place
                // rows for a product, the product would appear once per row.
                queryText += " LEFT JOIN product_loadplace AS pl ON ( d.pcode = pl.pcode AND d.ocode = pl.ocode ";
                queryText += " AND pl.scode = " + cmbStoreHouses.SelectedValue.ToString();
                queryText += ")";

                if (this.fbCustomersBuy.Code != "" && this.fbCustomersBuy.Code != null)
                {
                    queryText += " LEFT JOIN product_buy AS pb ON ( d.pcode = pb.pcode AND d.ocode = pb.ocode ) ";
                }

                // Only stock-managed products that are not sets can be counted.
                queryText += " WHERE m.stock_mng_yn = true AND m.set_yn = 0";
                // When "show only counted rows" is checked, rows with no stock_check quantity are
                // dropped.
                if (chkShowActQty.IsChecked == true)
                {
                    queryText += " and sc.qty IS NOT null ";
                }
                // The load-place filter here is a substring match, while the filter passed to
                // GetStock uses equality.
                if (cmbLoadPlace.Text != string.Empty)                      // 적재장소
                {
                    queryText += " AND pl.loadplace LIKE '%" + EscapeSqlText(cmbLoadPlace.Text) + "%'";
                }
                // With the office-product option on, products hidden at the office level are
                // excluded.
                if (m_bOfficeProdView == true)                              // 환경변수 설정 "사업장별지정상품만검색" : True
                {
                    queryText += " AND d.hidden = 0";                       // 본사에서 중지상품은 지점에서 숨김처리됨  
                }
                // Product groups filter by exact code; index 0 is the "all" item and adds no
                // condition.
                if (cmbProductCategory2.SelectedIndex > 0)
                {
                    queryText += " AND m.prod_cate_code2 = " + cmbProductCategory2.SelectedValue?.ToString();
                }
                if (cmbProductCategory3.SelectedIndex > 0)
                {
                    queryText += " AND m.prod_cate_code3 = " + cmbProductCategory3.SelectedValue?.ToString();
                }
                // With a purchase customer chosen, only products linked to that customer in
                // product_buy remain.
                if (this.fbCustomersBuy.Code != "" && this.fbCustomersBuy.Code != null)
                {
                    queryText += " AND pb.ccode = " + this.fbCustomersBuy.Code;
                }

                // Under stock sharing the rows are grouped by product and the stock_check columns.
                if (GVar.ConfigDB.OptUseStockShare == true)
                {
                    queryText += " GROUP BY m.code, sc.qty, sc.remarks, sc.data_updated, sc.data_updater, sc.data_created, sc.data_creator";
                }

                try
                {
                    // A query error is reported and ends the refresh before any merge or binding.
                    m_dtTable = GVar.Db.GetDataTable(queryText, true, false);
                }
                catch (Exception ex)
                {
                    GMod.ExceptionCommon(ex, true);
                    return;
                }

                if (m_dtTable.Rows.Count == 0)
                {
                    FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false, 1000);
                }

                // pcode becomes m_dtTable's primary key; the later joins and the barcode Select
                // both look up rows by pcode.
                GVar.Db.CreateTablePrimaryKey(m_dtTable, "pcode");

                // History rows come from stock_check_talravio for the selected storehouse, with
                // the updater's name from employees. Product and category joins are added only
                // when a product filter needs them.
                if (GVar.ConfigDB.AddonToolSmart == true)
                {
                    string queryText_talravio = string.Empty;
                    queryText_talravio = " SELECT i.pcode, i.data_updated AS t_dataupdated, i.data_updater AS  t_data_updater, e.name AS t_name";
                    queryText_talravio += " FROM stock_check_talravio AS i";
                    queryText_talravio += " INNER JOIN employees AS e ON i.data_updater = e.code";

                    if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
                    {
                        if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)       // 상품코드
                        {
                            queryText_talravio += " INNER JOIN product_m AS p ON i.pcode = p.code";
                            queryText_talravio += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code AND p.hidden = 0 )";
                        }
                    }
                    else
                    {
                            queryText_talravio += " INNER JOIN product_m AS p ON i.pcode = p.code";
                            queryText_talravio += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code AND p.hidden = 0 )";
                    }
                    queryText_talravio += " WHERE i.scode = " + cmbStoreHouses.SelectedValue.ToString();
                    if (m_strCategory != string.Empty)
                    {
                        queryText_talravio += " AND pc.code2 LIKE '" + m_strCategory + "%'";
                    }
                    if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
                    {
                        if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)       // 상품코드
                        {
                            queryText_talravio += " AND p.code = " + fbProduct.Code;
                        }
                    }
                    else
                    {
                        queryText_talravio += string.Format(" AND p.code  {0}", fbProduct.ResultMutiCode);
                    }

                    m_dtTable_talravio = GVar.Db.GetDataTable(queryText_talravio, true, false);
                }


                try
                {
                    // Copies cur_qty from GetStock's table into each product row by pcode;
                    // products without a stock row stay blank and are set to 0 below.
                    GVar.Db.JoinTwoTables(m_dtTable, dt, "pcode", new string[] { "cur_qty" });

                    // 최종 매입가 보기 //
                    if (m_bBuyPriceView == true)
                    {
                        // With the last-price option, price and tot_price are copied from the
                        // deduplicated purchase table by pcode.
                        GVar.Db.JoinTwoTables(m_dtTable, p_dtTable, "pcode", new string[] { "price", "tot_price" });
                    }

                    // 오차분 = 실사재고(act_qty) - 현재재고(cur_qty) //
                    m_dtTable.Columns.Add("savediff", typeof(double)).Unique = false;
                    // savediff is counted minus current stock; for example, act_qty 12 and cur_qty
                    // 15 give -3. Rows with no count keep a null savediff.
                    foreach (DataRow nRow in m_dtTable.Rows)
                    {
                        double m_nBoxQty = 0;
                        double m_nNeqBowlQty = 0;
                        double m_nNeqpieceQty = 0;

                        // 현재재고를 0으로 셋팅
                        if (nRow["cur_qty"].ToString() == "")
                        {
                            // A blank current stock becomes 0 so that the difference and the split
                            // below have a number to work with.
                            nRow["cur_qty"] = 0;
                        }

                        if (nRow["act_qty"] != null && nRow["act_qty"].ToString() != string.Empty)
                        {
                            double m_dbSaveDiffNum = 0;
                            m_dbSaveDiffNum = GMod.ConvertToDouble(nRow["act_qty"].ToString()) - GMod.ConvertToDouble(nRow["cur_qty"].ToString());
                            nRow["savediff"] = m_dbSaveDiffNum.ToString();
                        }

                        // 현재 재고 수량 => 박스/낱개 셋팅
                        m_nBoxQty = 0;
                        m_nNeqBowlQty = 0;
                        m_nNeqpieceQty = 0;
                        // Current stock is split into box, bowl and piece columns through
                        // GMod.CalculateQtyToBox, using the row's pack sizes.
                        if (GVar.IsBowlUse == true)
                        {
                            GMod.CalculateQtyToBox(GMod.ConvertToDouble(nRow["cur_qty"].ToString()), GMod.ConvertToInt(nRow["packqty"].ToString()), GMod.ConvertToInt(nRow["bowlpackqty"].ToString()), out m_nBoxQty, out m_nNeqBowlQty, out m_nNeqpieceQty);
                            nRow["cur_box_qty"] = m_nBoxQty;
                            nRow["cur_bowl_qty"] = m_nNeqBowlQty;
                            nRow["cur_piece_qty"] = m_nNeqpieceQty;
                        }
                        else
                        {
                            GMod.CalculateQtyToBox(GMod.ConvertToDouble(nRow["cur_qty"].ToString()), GMod.ConvertToInt(nRow["packqty"].ToString()), out m_nBoxQty, out m_nNeqpieceQty);
                            nRow["cur_box_qty"] = m_nBoxQty;
                            nRow["cur_piece_qty"] = m_nNeqpieceQty;
                        }

                        // 로그인 사업장 저장단가 숨김 사용, 전체재고조회 사업장과 로그인(접속) 사업장 셀렉트 체크 
                        if (GVar.Auth.OtherOfficeBPriceHide && this.cmbOffice.SelectedIndex > 0 && GMod.ConvertToInt(this.cmbOffice.SelectedValue) != GVar.LoginUser.OfficeCode)
                        {
                            // When the user may not see other offices' prices and a specific
                            // office other than the login office is selected, buyprice is blanked
                            // on every row.
                            nRow["buyprice"] = DBNull.Value;
                        }
                    }

                    // Sort columns are chosen by the combo's displayed text. A label that matches
                    // none of the four cases leaves sord empty, so the view is not sorted.
                    String sord = string.Empty;

                    // 정렬순서 설정(적재위치 순, 상품코드 순, 관리코드 순, 상품명 순)
                    switch (this.cmbSort.Text)
                    {
                        case "적재위치":
                            sord = "loadplace, category_name, name, norm, pcode";
                            break;

                        case "코드순":
                            sord = "pcode";
                            break;

                        case "관리코드순":
                            sord = "pcode2";
                            break;

                        case "상품명순":
                            sord = "name, norm, pcode";
                            break;
                    }

                    m_dtTable.DefaultView.Sort = sord;

                    // Unless the database user is one of the two listed accounts, the sorted view
                    // is copied into a new table with distinct rows. That new table becomes
                    // m_dtTable, so its row order is the sorted order.
                    if (!(GVar.Db.DbUser.Equals("sampleuser01") || GVar.Db.DbUser.Equals("sampleuser02")))
                    {
                        m_dtTable = m_dtTable.DefaultView.ToTable(true);
                    }

                    // History columns are added after the copy so they exist on the bound table;
                    // each row takes the first history row found for its pcode.
                    if (GVar.ConfigDB.AddonToolSmart == true)
                    {
                        m_dtTable.Columns.Add("t_dataupdated", typeof(string));
                        m_dtTable.Columns.Add("t_name", typeof(string));
                        if (m_dtTable_talravio.Rows.Count > 0)
                        {
                            foreach (DataRow nRow in m_dtTable.Rows)
                            {
                                DataRow[] foundRow;
                                foundRow = m_dtTable_talravio.Select("pcode = " + nRow["pcode"]?.ToString());
                                if (foundRow.Count() > 0)
                                {
                                    nRow["t_dataupdated"] = foundRow[0]["t_dataupdated"];
                                    nRow["t_name"] = foundRow[0]["t_name"];
                                }
                            }
                        }
                    }


                    // Binding the final table makes GetListIndexByRowHandle indexes line up with
                    // m_dtTable.Rows.
                    dataGrid1.ItemsSource = m_dtTable;
                }
                catch (Exception ex)
                {
                    GMod.ExceptionCommon(ex, true);
                    return;
                }

                if (m_dtTable.Rows.Count == 0)
                {
                    FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false, 1000);
                }
                else
                {
                    FloatMsg.Show(Properties.Resources.Str04926, false, 1000);
                }
                // Focus moves into the grid only when there are rows, so typing can continue in
                // the grid straight away.
                if (m_dtTable.Rows.Count > 0)
                {
                    dataGrid1.View.Focus();
                }

                // The wait cursor set at the start is restored only on this path through the
                // method.
                this.Cursor = Cursors.Arrow;
            }
            finally
            {
            }
        }

        // 그리드 셀 값 변경
        private void Grid_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // 수정된 값이 같은 경우 무시
            if (e.OldValue == e.Value)
            {
                return;
            }

            #region "실사재고 => 수량"

            // 실사재고 박스/낱개 일때 //
            if (e.Column.FieldName == "box_qty" || e.Column.FieldName == "piece_qty" || e.Column.FieldName == "act_qty" || e.Column.FieldName == "bowl_qty")
            {
                // Edits to the count columns (box, bowl, piece or act_qty) resolve to one act_qty.
                // Then savediff is recomputed, the split is rebuilt from act_qty, the row is saved
                // and the editor is reopened on the same row. An empty new value does nothing.
                if (e.Value.ToString() != string.Empty)             // 수정된 값이 공백이 아닌경우
                {
                    double m_dValue = 0;                            // 실사재고
                    // m_dValue keeps the previous act_qty (blank is 0) for the no-change check;
                    // m_dValue1 receives the new total.
                    double m_dValue1 = m_dValue = dataGrid1.GetCellValue(e.RowHandle, "act_qty").ToString() == string.Empty ? 0 : GMod.ConvertToDouble(dataGrid1.GetCellValue(e.RowHandle, "act_qty").ToString());

                    // 입력값
                    double m_dLastValue = 0;                        // 박스
                    double m_dNeqLastValue = 0;                     // 낱개
                    double m_dNeqPieceLastValue = 0;                // 사발

                    int packqty = 0;
                    int bowlpackqty = 0;

                    // 박스입수/사발입수
                    packqty = GMod.ConvertToInt(m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["packqty"].ToString());
                    // Pack sizes are read from m_dtTable through the list index, because the
                    // grid's row handle follows display order.
                    bowlpackqty = GMod.ConvertToInt(m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["bowlpackqty"].ToString());

                    #region "실사재고 수량 셋팅"

                    // 박스갯수/낱개값을 변경할 경우(실사재고 수량 셋팅) //
                    if ((e.Column.FieldName == "box_qty") || (e.Column.FieldName == "piece_qty") || (e.Column.FieldName == "bowl_qty"))
                    {
                        if (GVar.IsBowlUse == true)
                        {
                            // With neither pack size set, the piece count alone is the counted
                            // quantity.
                            if (packqty <= 0 && bowlpackqty <= 0)
                            {
                                m_dValue1 = double.Parse(dataGrid1.GetCellValue(e.RowHandle, "piece_qty").ToString());
                            }
                            else
                            {
                                string sBox = dataGrid1.GetCellValue(e.RowHandle, "box_qty").ToString();
                                string sqty = dataGrid1.GetCellValue(e.RowHandle, "piece_qty").ToString();
                                string sBowl = dataGrid1.GetCellValue(e.RowHandle, "bowl_qty").ToString();

                                m_dLastValue = sBox == string.Empty ? 0 : GMod.ConvertToDouble(dataGrid1.GetCellValue(e.RowHandle, "box_qty").ToString());
                                m_dNeqLastValue = sqty == string.Empty ? 0 : GMod.ConvertToDouble(dataGrid1.GetCellValue(e.RowHandle, "piece_qty").ToString());
                                m_dNeqPieceLastValue = sBowl == string.Empty ? 0 : GMod.ConvertToDouble(dataGrid1.GetCellValue(e.RowHandle, "bowl_qty").ToString());

                                // Otherwise box, bowl and piece, with blanks taken as 0, are
                                // combined by GMod.CalculateBoxToQty, and the blank-free values
                                // are written back to the row.
                                GMod.CalculateBoxToQty(packqty, bowlpackqty, m_dLastValue, m_dNeqPieceLastValue, m_dNeqLastValue, out m_dValue1);

                                m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["box_qty"] = m_dLastValue;
                                m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["bowl_qty"] = m_dNeqPieceLastValue;
                                m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["piece_qty"] = m_dNeqLastValue;
                            }
                        }
                        else
                        {
                            if (packqty <= 0)
                            {
                                // Without bowl units and with no box size, the piece count is the
                                // counted quantity.
                                m_dValue1 = double.Parse(dataGrid1.GetCellValue(e.RowHandle, "piece_qty").ToString());
                            }
                            else
                            {                                    
                                string sBox = dataGrid1.GetCellValue(e.RowHandle, "box_qty").ToString();
                                string sqty = dataGrid1.GetCellValue(e.RowHandle, "piece_qty").ToString();

                                m_dLastValue = sBox == string.Empty ? 0 : GMod.ConvertToDouble(dataGrid1.GetCellValue(e.RowHandle, "box_qty").ToString());
                                m_dNeqLastValue = sqty == string.Empty ? 0 : GMod.ConvertToDouble(dataGrid1.GetCellValue(e.RowHandle, "piece_qty").ToString());

                                // With a box size, box and piece counts are combined into the
                                // total by the two-unit CalculateBoxToQty.
                                GMod.CalculateBoxToQty(packqty, m_dLastValue, m_dNeqLastValue, out m_dValue1);
                            }
                        }

                        // 실사재고 값이 바뀌지 않으면 종료
                        if (m_dValue == m_dValue1)
                        {
                            // If the combined total equals the previous act_qty, nothing is saved
                            // and the split is not rebuilt.
                            return;
                        }
                    }
                    else
                    {
                        // 입력된 실사재고 값을 그대로 사용
                        m_dValue1 = double.Parse(e.Value.ToString());
                    }

                    // 실사재고 값 변경
                    m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["act_qty"] = m_dValue1;

                    // 오차분
                    double m_dValue3 = double.Parse(m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["act_qty"].ToString()) - double.Parse(m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["cur_qty"].ToString());
                    // savediff is rebuilt from the stored act_qty and cur_qty; for example, 20
                    // counted against 18 in stock stores "2".
                    m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["savediff"] = m_dValue3.ToString();

                    // 그리드 갱신의 속도를 높이기 위해 업데이트를 차단 
                    dataGrid1.BeginDataUpdate();

                    // 실사재고 값 변경시 [박스/사발/낱개] 변경
                    if (GVar.IsBowlUse == true)
                    {
                        // The split is recomputed from the final act_qty, so the columns agree
                        // even when act_qty was typed directly or a unit count exceeded its pack
                        // size.
                        GMod.CalculateQtyToBox(m_dValue1, packqty, bowlpackqty, out m_dLastValue, out m_dNeqPieceLastValue, out m_dNeqLastValue);

                        m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["box_qty"] = m_dLastValue;
                        m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["bowl_qty"] = m_dNeqPieceLastValue;
                        m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["piece_qty"] = m_dNeqLastValue;
                    }
                    else
                    {
                        GMod.CalculateQtyToBox(m_dValue1, packqty, out m_dLastValue, out m_dNeqLastValue);

                        m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["box_qty"] = m_dLastValue;
                        m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["piece_qty"] = m_dNeqLastValue;
                    }

                    // The row is saved only after act_qty, savediff and the split are all set, so
                    // DBInsert or DBUpdate receive the finished row.
                    SaveStockCheck(e.RowHandle);

                    dataGrid1.EndDataUpdate();

                    // The edited row is refocused, becomes the only selected row, and gets its
                    // editor reopened, so entry can continue without clicking.
                    dataGrid1.View.FocusedRowHandle = e.RowHandle;
                    dataGrid1.UnselectAll();
                    dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
                    if (dataGrid1.View.ActiveEditor == null)
                    {
                        dataGrid1.View.ShowEditor();
                    }
                    #endregion
                }
            }
            #endregion

            #region "실사재고 => 비고"

            // 비고일때 ( 실사재고가 없을시 비고 입력 불가 메세지및 작업 종료)
            if (e.Column.FieldName == "remarks")
            {
                // A remark needs a count, because SaveStockCheck writes nothing while act_qty is
                // blank. A remark without one is cleared after a message; otherwise the remark is
                // saved with the row.
                if (dataGrid1.GetCellValue(e.RowHandle, "act_qty").ToString() == string.Empty && dataGrid1.GetCellValue(e.RowHandle, "remarks").ToString() != string.Empty)
                {
                    MessageBox.Show(Properties.Resources.Str04929, GMod.GetApplicationProductName());
                    m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["remarks"] = null;
                }
                else
                {
                    SaveStockCheck(e.RowHandle);
                }
            }
            #endregion

            #region "boru원단 재고실사" 

            // BoruBox
            if (GVar.ConfigDB.AddonBoxManage2 == true && e.Column.FieldName.Contains("check_") == true)
            {
                // Boru counts (boru units and boru boxes) become a piece total, which is then
                // written to act_qty and saved like any other count.
                if (e.Value.ToString() != string.Empty)             // 수정된 값이 공백이 아닌경우
                {
                    double m_dValue = 0;                            // 실사재고
                    double m_dValue1 = m_dValue = dataGrid1.GetCellValue(e.RowHandle, "act_qty").ToString() == string.Empty ? 0 : GMod.ConvertToDouble(dataGrid1.GetCellValue(e.RowHandle, "act_qty").ToString());

                    // 입력값
                    double m_dLastValue = 0;                        // 보루박스
                    double m_dNeqPieceLastValue = 0;                // 낱개 환산

                    double boru_qty = 0;
                    double borubox_qty = 0;

                    // 보루단위수량, 보루박스단위수량
                    boru_qty = GMod.ConvertToDouble(m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["boru_qty"].ToString());
                    // Pieces per boru and per boru box come from the product row; a value of 0 or
                    // less means that unit is not set up.
                    borubox_qty = GMod.ConvertToDouble(m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["borubox_qty"].ToString());

                    #region "실사재고 수량 셋팅"

                    // 보루/보루박스/낱개값을 변경할 경우(실사재고 수량 셋팅) //
                    if ((e.Column.FieldName == "check_boruBox_qty") || (e.Column.FieldName == "check_boruBoxPiece_qty") || (e.Column.FieldName == "check_boru_qty"))
                    {
                        // Entering a boru or boru-box count for a product without that unit size
                        // shows a warning, restores the old value and stops.
                        if (boru_qty <= 0 && e.Column.FieldName == "check_boru_qty")
                        {
                            MsgBox.ShowExclamation(Properties.Resources.Str04928);
                            m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["check_boru_qty"] = e.OldValue;
                            return;
                        }
                        if (borubox_qty <= 0 && e.Column.FieldName == "check_boruBox_qty")
                        {
                            MsgBox.ShowExclamation(Properties.Resources.Str04927);
                            m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["check_boruBox_qty"] = e.OldValue;
                            return;
                        }

                        if ((boru_qty <= 0 && e.Column.FieldName == "check_boru_qty")
                            || (borubox_qty <= 0 && e.Column.FieldName == "check_boruBox_qty"))
                        {
                            m_dValue1 = double.Parse(dataGrid1.GetCellValue(e.RowHandle, "check_boruBoxPiece_qty").ToString());
                        }
                        else
                        {
                            string sBoruQty = dataGrid1.GetCellValue(e.RowHandle, "check_boru_qty").ToString();
                            string sBoruBoxQty = dataGrid1.GetCellValue(e.RowHandle, "check_boruBox_qty").ToString();
                            string sqty = dataGrid1.GetCellValue(e.RowHandle, "check_boruBoxPiece_qty").ToString();
                            double dBoruQty = (dataGrid1.GetCellValue(e.RowHandle, "check_boru_qty").ToString() == string.Empty) ? 0 : GMod.ConvertToDouble(dataGrid1.GetCellValue(e.RowHandle, "check_boru_qty").ToString());

                            m_dLastValue = (dataGrid1.GetCellValue(e.RowHandle, "check_boruBox_qty").ToString() == string.Empty) ? 0 : GMod.ConvertToDouble(dataGrid1.GetCellValue(e.RowHandle, "check_boruBox_qty").ToString());
                            m_dNeqPieceLastValue = sqty == string.Empty ? 0 : GMod.ConvertToDouble(dataGrid1.GetCellValue(e.RowHandle, "check_boruBoxPiece_qty").ToString());

                            // Total pieces are boru count × pieces per boru + box count × pieces
                            // per box; for example 3 × 10 + 2 × 50 = 130. Editing the piece column
                            // also lands here, and its value is recomputed from the other two
                            // counts.
                            m_dNeqPieceLastValue = dBoruQty * boru_qty + m_dLastValue * borubox_qty;
                            m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["check_boruBoxPiece_qty"] = m_dNeqPieceLastValue;

                            m_dValue1 = m_dNeqPieceLastValue;
                        }

                        // 실사재고 값이 바뀌지 않으면 종료
                        if (m_dValue == m_dValue1)
                        {
                            // An unchanged total ends the handler without saving.
                            return;
                        }
                    }
                    else
                    {
                        // 입력된 값을 그대로 사용
                        m_dValue1 = double.Parse(e.Value.ToString());
                    }

                    // 실사재고 값 변경
                    m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["act_qty"] = m_dValue1;
                    // The piece total and act_qty are kept equal, and savediff follows from
                    // act_qty.
                    m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["check_boruBoxPiece_qty"] = m_dValue1;

                    // 오차분
                    double m_dValue3 = double.Parse(m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["act_qty"].ToString()) - double.Parse(m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["cur_qty"].ToString());
                    m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["savediff"] = m_dValue3.ToString();

                    // 그리드 갱신의 속도를 높이기 위해 업데이트를 차단 
                    dataGrid1.BeginDataUpdate();

                    // The regular box and piece columns are recomputed from the new act_qty before
                    // the row is saved.
                    GMod.ReCalculateBoxQty(m_dtTable, dataGrid1.GetListIndexByRowHandle(e.RowHandle), "box_qty", "piece_qty", "act_qty");

                    SaveStockCheck(e.RowHandle);

                    dataGrid1.EndDataUpdate();

                    #endregion
                }
            }
            #endregion
        }

        // 상품분류 클릭
        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            // Opens the category picker in search mode; on OK, the chosen code is selected in the
            // category combo and the grid is cleared until the next query.
            ProductCategoryPopUpWindow window = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            window.Owner = this.Owner;
            bool? showDialog = window.ShowDialog();
            if (showDialog == true)
            {
                this.cmbProductCategory.SelectedValue = window.Code2_Sub_Result;
                dataGrid1.ItemsSource = null;
            }
        }

        // 상품분류 변경
        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A category change clears the grid; a change with no removed item (the initial fill)
            // is ignored.
            if (e.RemovedItems.Count == 0) return;

            dataGrid1.ItemsSource = null;
        }

        // PreviewKeyDown 이벤트 핸들러
        private void GridView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter moves down one row and keeps the same column, so a column of counts can be
            // typed top to bottom; marking the key handled stops the grid's own Enter handling.
            if (e.Key == Key.Return)
            {
                string columnName = dataGrid1.CurrentColumn.FieldName;
                dataGrid1.View.MoveNextRow();
                dataGrid1.CurrentColumn = dataGrid1.Columns[columnName];
                e.Handled = true;
            }
        }

        // 전체 초기화 버튼 클릭
        private void btnClearAll_Click(object sender, RoutedEventArgs e)
        {
            // Delete permission is required; DeleteStockCheck with its default deletes all counts
            // and their adjustments for the date.
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.DEL))
            {
                return;
            }

            DeleteStockCheck();
        }

        // 행 삭제 버튼 클릭
        private void btnRemoveRow_Click(object sender, RoutedEventArgs e)
        {
            // Passing false limits the deletion to the focused row's product.
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.DEL))
            {
                return;
            }

            DeleteStockCheck(false);
        }

        // 실재고 초기화
        private void btnStockInit_Click(object sender, RoutedEventArgs e)
        {
            // Sets every loaded row's count to 0, saves each row and then starts the
            // save-difference action, which asks again before posting.
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.INPUT))
            {
                return;
            }

            // Needs a loaded grid with visible rows; otherwise a message is shown.
            if (m_dtTable == null || dataGrid1.VisibleRowCount == 0)
            {
                MessageBox.Show(Properties.Resources.Str04923, GMod.GetApplicationProductName());
                return;
            }

            if (MsgBox.ShowYesNo("" + Properties.Resources.Str06700 + "\n" + Properties.Resources.Str06697, GMod.GetApplicationProductName()) == MessageBoxResult.No)
            {
                return;
            }

            // 프로그레스바
            double nTotal = double.Parse(m_dtTable.Rows.Count.ToString());
            // The progress dialog's total is the number of rows in m_dtTable.
            ProgressDialog dlg = new ProgressDialog();
            dlg.Show(Owner, Properties.Resources.Str04922, nTotal);

            // For each row, act_qty becomes 0 and savediff becomes -cur_qty rounded to five
            // decimals; for example, 7 in stock gives -7. Both the table and the grid cell are
            // updated before the save.
            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                m_dtTable.Rows[i]["act_qty"] = "0";
                dlg.Increase();

                // 오차분
                double m_dValue3 = 0;
                m_dValue3 = GMod.ConvertToDouble(m_dtTable.Rows[i]["act_qty"].ToString()) - GMod.ConvertToDouble(m_dtTable.Rows[i]["cur_qty"].ToString());
                m_dtTable.Rows[i]["savediff"] = Math.Round(m_dValue3, 5);

                dataGrid1.SetCellValue(i, "act_qty", 0);                
                dataGrid1.SetCellValue(i, "savediff", Math.Round(m_dValue3, 5));
                SaveStockCheck(i);
            }

            dlg.Close();
            
            // Chains into btnSaveDiff_Click, which checks the date, asks for confirmation and
            // posts the zero counts as adjustments.
            ControlsUtil.PerformClick(btnSaveDiff);
        }

        // 오차분 맞춤
        private void btnSaveDiff_Click(object sender, RoutedEventArgs e)
        {
            // Posts count differences as stock adjustments. Each qualifying row gets a stock_edit
            // row with the signed difference and a price, serial handling when enabled, an update
            // to current stock and a RepairListTable entry. With AddonToolSmart it also gets a
            // history row. A count of posted rows is shown and the grid is reloaded.
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.INPUT))
            {
                return;
            }

            // There must be visible rows to post.
            if (m_dtTable == null || dataGrid1.VisibleRowCount == 0)
            {
                MessageBox.Show(Properties.Resources.Str04924, GMod.GetApplicationProductName());
                return;
            }
            if (!IsDate(dtpDate.DateTime.ToString("yyyy-MM-dd")))
            {
                MessageBox.Show(Properties.Resources.Str04719, GMod.GetApplicationProductName());
                dtpDate.Focus();
                return;
            }
            // The count date must be after the last closing date. Posting on the closing date
            // itself is refused, while the delete paths allow that date.
            if (DateTime.Compare(dtpDate.DateTime, GVar.ConfigDB.LastClosingDate) <= 0)
            {
                MessageBox.Show(Properties.Resources.Str06698 + "\n" + Properties.Resources.Str06699, GMod.GetApplicationProductName());
                return;
            }

            if (MsgBox.ShowYesNo("" + Properties.Resources.Str06701 + "\n\n" + Properties.Resources.Str06697, GMod.GetApplicationProductName()) == MessageBoxResult.No)
            {
                return;
            }

            double m_dbSavaDiff = 0;                                    // 오차분 변수

            int i_cnt = 0;
            double m_price = 0;
            string m_query1 = string.Empty;
            string p_msg = string.Empty;

            // 프로그레스바
            double nTotal = double.Parse(m_dtTable.Rows.Count.ToString());
            ProgressDialog dlg = new ProgressDialog();
            dlg.Show(Owner, Properties.Resources.Str04934, nTotal);

            // 다중선택 여부
            if (m_bSaveDiffAll == true)                                 // 전체선택인 경우
            {                
                // All-rows mode walks every row of m_dtTable and reads each value through the grid
                // by index.
                for (int i = 0; i < m_dtTable.Rows.Count; i++)          // 그리드의 행 개수만큼 For문
                {
                    dlg.Increase();
                    // 오차분 갯수를 비교하여 다른 경우 재고조정 처리
                    if (dataGrid1.GetCellValue(i, "savediff").ToString() != string.Empty)
                    {
                        m_dbSavaDiff = Convert.ToDouble(dataGrid1.GetCellValue(i, "savediff"));
                    }
                    else
                    {
                        m_dbSavaDiff = 0;
                    }

                    // With AddonRenlevik, each row passes checkInputUDI first, and a false result
                    // closes the progress dialog and stops.
                    if (GVar.ConfigDB.AddonRenlevik == true)
                        {
                            DataRow dRow = m_dtTable.Rows[i];
                            if (checkInputUDI(dRow) == false)
                            {
                                dlg.Close();
                                return;
                            }
                        }

                    // Only rows with a count and a nonzero difference are posted; uncounted rows
                    // and rows that already match are skipped.
                    if (m_dbSavaDiff != 0 && dataGrid1.GetCellValue(i, "act_qty").ToString() != string.Empty)
                    {
                        string m_Insert = string.Empty;
                        int m_nProdCode = GMod.ConvertToInt(dataGrid1.GetCellValue(i, "pcode").ToString());             // 상품코드
                        // A negative office or storehouse value falls back to the login user's; a
                        // negative rack or rack case becomes 0.
                        int m_nOffice = (int)this.cmbOffice.SelectedValue;                          // 사업장
                        int m_nStockHouse = (int)this.cmbStoreHouses.SelectedValue;                 // 창고
                        int m_nRack = -1;
                        int m_nRackCase = -1;
                        string m_remarks = dataGrid1.GetCellValue(i, "remarks") == null ? "" : dataGrid1.GetCellValue(i, "remarks").ToString();

                        if (GVar.ConfigDB.AddonWms)
                        {
                            m_nRack = (int)this.cmbRack.SelectedValue;
                            if (m_nRack < 0)
                            {
                                m_nRack = 0;
                            }
                            m_nRackCase = (int)this.cmbRackCase.SelectedValue;
                            if (m_nRackCase < 0)
                            {
                                m_nRackCase = 0;
                            }
                        }

                        if (m_nOffice < 0)
                        {
                            m_nOffice = GVar.LoginUser.OfficeCode;
                        }
                        if (m_nStockHouse < 0)
                        {
                            m_nStockHouse = GVar.LoginUser.StoreHouseCode;
                        }

                        // 재고조정 테이블 데이타 입력
                        m_Insert += "INSERT INTO stock_edit";
                        // The column list and the VALUES list must stay in the same order; rcode
                        // and rccode appear in both only with WMS.
                        m_Insert += " (dealdate, ocode, scode, pcode, qty, price, remarks,  data_created, data_creator, data_updater";
                        if (GVar.ConfigDB.AddonWms)
                        {
                            m_Insert += " , rcode";
                            m_Insert += " , rccode";
                        }
                        m_Insert += ", remarks2";
                        m_Insert += " )";
                        // The count date is used as the adjustment date. With stock sharing the
                        // login office is recorded, otherwise the selected office, or the login
                        // office when none is selected.
                        m_Insert += " VALUES ('" + this.dtpDate.Text + "'";
                        if (GVar.ConfigDB.OptUseStockShare == true)
                        {
                            m_Insert += ", " + GVar.LoginUser.OfficeCode.ToString();
                        }
                        else
                        {
                            if (this.cmbOffice.SelectedIndex < 0)
                            {
                                m_Insert += ", " + GVar.LoginUser.OfficeCode.ToString();
                            }
                            else
                            {
                                m_Insert += ", " + this.cmbOffice.SelectedValue.ToString();
                            }
                        }
                        if (this.cmbStoreHouses.SelectedIndex < 0)
                        {
                            m_Insert += ", " + GVar.LoginUser.StoreHouseCode.ToString();
                        }
                        else
                        {
                            m_Insert += ", " + this.cmbStoreHouses.SelectedValue.ToString();
                        }
                        m_Insert += ", " + m_nProdCode.ToString();
                        // qty is the signed difference; for example, -3 records three units
                        // missing.
                        m_Insert += ", " + m_dbSavaDiff.ToString();
                        // 기본매입가, 최종매입가
                        if (this.cmbPriceType.SelectedIndex == 0)
                        {
                            // Price type 0 uses the product's base purchase price from
                            // ProductTable.GetPrice.
                            m_price = ProductTable.GetPrice(GVar.Db, m_nProdCode, m_nOffice,0);
                            p_msg = Properties.Resources.Str04935;
                        }
                        else                                        // 최종매입가
                        {
                            // Other price types use the newest purchase line for the product at
                            // the login office on or before the count date, and fall back to the
                            // base price when there is none. The note in p_msg records which price
                            // was used.
                            m_query1 = "SELECT bm.midx, bd.price, bm.dealdate ";
                            m_query1 += "FROM buy_d AS bd ";
                            m_query1 += "INNER JOIN buy_m AS bm ON bd.midx = bm.midx ";
                            m_query1 += "WHERE ";
                            m_query1 += string.Format("bd.pcode = {0} AND ", m_nProdCode);
                            m_query1 += string.Format("bm.dealdate <= '{0}' AND ", this.dtpDate.Text);
                            m_query1 += string.Format("bm.ocode = {0} ", GVar.LoginUser.OfficeCode.ToString());
                            m_query1 += "ORDER BY ";
                            m_query1 += "bm.dealdate DESC, bm.midx DESC, bd.seq DESC ";
                            m_query1 += "LIMIT 1";
                            DataTable buy = GVar.Db.GetDataTable(m_query1, true);
                            if (buy.Rows.Count == 0)
                            {
                                m_price = ProductTable.GetPrice(GVar.Db, m_nProdCode, m_nOffice,0);
                                p_msg = Properties.Resources.Str04935;
                            }
                            else
                            {
                                m_price = GMod.ConvertToDouble(buy.Rows[0]["price"].ToString());
                                p_msg = Properties.Resources.Str04936;
                            }
                        }
                        // The price and its source note go into price and remarks, and the user's
                        // remark into remarks2. The delete paths later find these rows by a
                        // remarks prefix.
                        m_Insert += ", " + m_price.ToString();
                        m_Insert += ", '" + p_msg + "' ";
                        m_Insert += ", NOW()";
                        m_Insert += ", " + GVar.LoginUser.UserCode.ToString();
                        m_Insert += ", " + GVar.LoginUser.UserCode.ToString();
                        if (GVar.ConfigDB.AddonWms)
                        {
                            m_Insert += ", " + m_nRack.ToString();
                            m_Insert += ", " + m_nRackCase.ToString();
                        }
                        m_Insert += ", '" + EscapeSqlText(m_remarks) + "'";
                        m_Insert += " )";

                        // An insert error is reported and stops the loop; rows already posted stay
                        // posted and the grid is not reloaded.
                        try
                        {
                            GVar.Db.ExecuteNonQuery(m_Insert);
                        }
                        catch (Exception ex)
                        {
                            GMod.ExceptionCommon(ex, true);
                            return;
                        }

                        // With serial management on, serials are tied to the new stock_edit row.
                        if (GVar.ConfigDB.AddonSerialManager == true)
                        {
                            int p_slip_code = -1;
                            int p_ocode = -1;
                            int p_scode = -1;
                            int p_slip_midx = -1;
                            int p_slip_seq = -1;
                            int p_pcode = -1;
                            int p_ccode = -1;
                            string p_srnum = "";
                            double p_qty = 0;

                            #region 기존 시리얼 참조 정보 변경
                            if (m_dbSavaDiff < 0)
                            {
                                // The last insert ID must be read straight after the stock_edit
                                // insert, because it identifies that adjustment as the serial
                                // slip.
                                int iidx = GVar.Db.GetLastInsertID();
                                p_slip_code = (int)SerialAndDate.SlipType.AdjustSale;
                                p_ocode = m_nOffice;
                                p_scode = m_nStockHouse;
                                p_slip_midx = iidx;
                                p_slip_seq = 0;

                                p_pcode = m_nProdCode;
                                p_ccode = 0;

                                p_srnum = "";
                                p_qty = m_dbSavaDiff;

                                SerialAndDate.OutputSerialWindow serialWindow = new SerialAndDate.OutputSerialWindow();
                                serialWindow.Owner = Owner;
                                serialWindow.pcode = m_nProdCode;
                                serialWindow.pname = "";
                                serialWindow.scode = m_nStockHouse;
                                if (this.cmbOffice.SelectedIndex > 0)
                                {
                                    serialWindow.ocode = int.Parse(this.cmbOffice.SelectedValue.ToString());
                                }
                                else
                                {
                                    serialWindow.ocode = GVar.LoginUser.OfficeCode;
                                }
                                serialWindow.slip_midx = iidx;
                                serialWindow.slip_seq = 0;
                                serialWindow.slip_type = SerialAndDate.SlipType.AdjustSale;
                                // A shortage opens the serial window in delete mode for the
                                // absolute amount; for example, -3 asks the user to pick 3
                                // serials.
                                serialWindow.qnt = Math.Abs(m_dbSavaDiff);
                                serialWindow.type = 0;
                                if (m_dbSavaDiff < 0)
                                {
                                    serialWindow.mode = SerialAndDate.OutputSerialWindow.WindowMode.Delete;
                                }
                                serialWindow.mSelectCount = Math.Abs(m_dbSavaDiff);
                                var show = serialWindow.ShowDialog();

                            }
                            else if (m_dbSavaDiff > 0)
                            {
                                int iidx = GVar.Db.GetLastInsertID();
                                p_slip_code = (int)SerialAndDate.SlipType.Stock;
                                p_ocode = m_nOffice;
                                p_scode = m_nStockHouse;

                                p_slip_midx = iidx;
                                p_slip_seq = 0;

                                p_pcode = m_nProdCode;
                                p_ccode = 0;

                                p_srnum = "";
                                p_qty = m_dbSavaDiff;

                                // A surplus registers the quantity as a stock slip through
                                // CheckOverlapSerial without opening a window.
                                SerialAndDate.Utill.CheckOverlapSerial(p_slip_code, p_slip_midx, p_slip_seq
                                                            , p_ocode, p_scode, p_ccode, p_pcode
                                                            , p_srnum, p_qty);
                            }
                            #endregion
                        }

                        // 재고처리 //
                        int m_nStockHouse1 = (int)this.cmbStoreHouses.SelectedValue;                // 창고
                        // The office and storehouse for the stock update are resolved again with
                        // the same fallbacks as for the insert.
                        int m_nOffice1 = (int)this.cmbOffice.SelectedValue;                          // 사업장
                        int m_nRack1 = -1;
                        int m_nRackCase1 = -1;
                        if (GVar.ConfigDB.AddonWms)
                        {
                            m_nRack1 = (int)this.cmbRack.SelectedValue;
                            if (m_nRack1 < 0)
                            {
                                m_nRack1 = 0;
                            }
                            m_nRackCase1 = (int)this.cmbRackCase.SelectedValue;
                            if (m_nRackCase1 < 0)
                            {
                                m_nRackCase1 = 0;
                            }
                        }

                        if (m_nStockHouse1 < 0)
                        {
                            m_nStockHouse1 = GVar.LoginUser.StoreHouseCode;
                        }
                        if (m_nOffice1 < 0)
                        {
                            m_nOffice1 = GVar.LoginUser.OfficeCode;
                        }

                        if (GVar.ConfigDB.OptUseStockShare == true)
                        {
                            m_Insert += ", " + GVar.LoginUser.OfficeCode.ToString();
                        }

                        // The signed difference is applied to current stock for the product,
                        // office, storehouse and rack.
                        StockCurrentTable.UpdateQty(GVar.Db, m_nProdCode, m_dbSavaDiff, m_nStockHouse1, m_nOffice1, false, false, m_nRack1, m_nRackCase1);

                        // 일일마감
                        string p_Startdate = string.Empty;
                        p_Startdate = dtpDate.DateText.ToString();
                        // The product and count date are added to RepairListTable under the
                        // GoodsCard type.
                        RepairListTable.InsertList(GVar.Db, (int)RepairListTable.RepairListType.GoodsCard, m_nProdCode, p_Startdate);

                        // dorvator 이력 추가
                        if (GVar.ConfigDB.AddonToolSmart)
                        {
                            // With AddonToolSmart, each posted product also gets a history row
                            // with the storehouse, the time and the user; RefreshSheet shows this
                            // as t_dataupdated and t_name.
                            m_Insert = "INSERT INTO stock_check_talravio";
                            m_Insert += " (pcode, scode, data_updated, data_updater) VALUES (";
                            m_Insert += m_nProdCode.ToString();
                            m_Insert += ", " + m_nStockHouse1.ToString();
                            m_Insert += ", NOW()";
                            m_Insert += ", " + GVar.LoginUser.UserCode.ToString();
                            m_Insert += ")";

                            GVar.Db.ExecuteNonQuery(m_Insert);
                        }

                        // Only rows actually posted are counted for the final message.
                        i_cnt = i_cnt + 1;
                    }
                }
            }
            else                                                        // 선택(클릭)한 거만
            {
                // Selected mode walks only the grid's selected rows and reads values from their
                // DataRow directly.
                foreach (DataRowView rowView in this.dataGrid1.SelectedItems)
                {                    
                    dlg.Increase();
                    DataRow row = rowView.Row;
                    // 오차분 갯수를 비교하여 다른 경우 재고조정 처리
                    if (row["savediff"].ToString() != string.Empty)
                    {
                        m_dbSavaDiff = GMod.ConvertToDouble(row["savediff"]);
                    }
                    else
                    {
                        m_dbSavaDiff = 0;
                    }

                    if (GVar.ConfigDB.AddonRenlevik == true)
                    {
                        if (checkInputUDI(row) == false)
                        {
                            dlg.Close();
                        return;
                        }
                    }

                    // The same conditions as all-rows mode apply: a count must exist and the
                    // difference must be nonzero.
                    if (m_dbSavaDiff != 0 && row["act_qty"].ToString() != string.Empty)
                    {
                        string m_Insert = string.Empty;
                        int m_nProdCode = GMod.ConvertToInt(row["pcode"].ToString());             // 상품코드
                        int m_nOffice = (int)this.cmbOffice.SelectedValue;                          // 사업장
                        int m_nStockHouse = (int)this.cmbStoreHouses.SelectedValue;                 // 창고
                        int m_nRack = -1;
                        int m_nRackCase = -1;
                        string m_remarks = row["remarks"] == null ? "" : row["remarks"].ToString();

                        if (GVar.ConfigDB.AddonWms)
                        {
                            m_nRack = (int)this.cmbRack.SelectedValue;
                            if (m_nRack < 0)
                            {
                                m_nRack = 0;
                            }
                            m_nRackCase = (int)this.cmbRackCase.SelectedValue;
                            if (m_nRackCase < 0)
                            {
                                m_nRackCase = 0;
                            }
                        }

                        if (m_nOffice < 0)
                        {
                            m_nOffice = GVar.LoginUser.OfficeCode;
                        }
                        if (m_nStockHouse < 0)
                        {
                            m_nStockHouse = GVar.LoginUser.StoreHouseCode;
                        }

                        // 재고조정 테이블 데이타 입력
                        m_Insert += "INSERT INTO stock_edit";
                        m_Insert += " (dealdate, ocode, scode, pcode, qty, price, remarks,  data_created, data_creator, data_updater";
                        if (GVar.ConfigDB.AddonWms)
                        {
                            m_Insert += " , rcode";
                            m_Insert += " , rccode";
                        }
                        m_Insert += ", remarks2";
                        m_Insert += " )";
                        m_Insert += " VALUES ('" + this.dtpDate.Text + "'";
                        if (GVar.ConfigDB.OptUseStockShare == true)
                        {
                            m_Insert += ", " + GVar.LoginUser.OfficeCode.ToString();
                        }
                        else
                        {
                            if (this.cmbOffice.SelectedIndex < 0)
                            {
                                m_Insert += ", " + GVar.LoginUser.OfficeCode.ToString();
                            }
                            else
                            {
                                m_Insert += ", " + this.cmbOffice.SelectedValue.ToString();
                            }
                        }
                        if (this.cmbStoreHouses.SelectedIndex < 0)
                        {
                            m_Insert += ", " + GVar.LoginUser.StoreHouseCode.ToString();
                        }
                        else
                        {
                            m_Insert += ", " + this.cmbStoreHouses.SelectedValue.ToString();
                        }
                        m_Insert += ", " + m_nProdCode.ToString();
                        m_Insert += ", " + m_dbSavaDiff.ToString();

                        // 기본매입가, 최종매입가
                        if (this.cmbPriceType.SelectedIndex == 0)
                        {
                            // Price type 0 uses the base purchase price.
                            m_price = ProductTable.GetPrice(GVar.Db, m_nProdCode, m_nOffice,0);
                            p_msg = Properties.Resources.Str04935;
                        }
                        else                                        // 구입가 or 최종매입가
                        {
                            string price = string.Empty;
                            // Price type 1 takes the newest line's unit price; any other type
                            // takes line total over quantity, so 1100 over 10 gives 110. Each
                            // source writes its own note into remarks.
                            if (this.cmbPriceType.SelectedIndex == 1)
                            {
                                price = "bd.price";
                            }
                            else
                            {
                                price = "bd.tot_amt / bd.qty AS price";
                            }
                            m_query1 = "SELECT bm.midx, " + price + ", bm.dealdate ";
                            m_query1 += "FROM buy_d AS bd ";
                            m_query1 += "INNER JOIN buy_m AS bm ON bd.midx = bm.midx ";
                            m_query1 += "WHERE ";
                            m_query1 += string.Format("bd.pcode = {0} AND ", m_nProdCode);
                            m_query1 += string.Format("bm.dealdate <= '{0}' AND ", this.dtpDate.Text);
                            m_query1 += string.Format("bm.ocode = {0} ", GVar.LoginUser.OfficeCode.ToString());
                            m_query1 += "ORDER BY ";
                            m_query1 += "bm.dealdate DESC, bm.midx DESC, bd.seq DESC ";
                            m_query1 += "LIMIT 1";
                            DataTable buy = GVar.Db.GetDataTable(m_query1, true);
                            if (buy.Rows.Count == 0)
                            {
                                m_price = ProductTable.GetPrice(GVar.Db, m_nProdCode, m_nOffice, 0);
                                p_msg = Properties.Resources.Str04935;
                            }
                            else
                            {
                                m_price = GMod.ConvertToDouble(buy.Rows[0]["price"].ToString());
                                if (this.cmbPriceType.SelectedIndex == 1)
                                {
                                    p_msg = Properties.Resources.Str14182;
                                }
                                else
                                {
                                    p_msg = Properties.Resources.Str14183;
                                }
                            }
                        }
                        m_Insert += ", " + m_price.ToString();
                        m_Insert += ", '" + p_msg + "' ";
                        m_Insert += ", NOW()";
                        m_Insert += ", " + GVar.LoginUser.UserCode.ToString();
                        m_Insert += ", " + GVar.LoginUser.UserCode.ToString();
                        if (GVar.ConfigDB.AddonWms)
                        {
                            m_Insert += ", " + m_nRack.ToString();
                            m_Insert += ", " + m_nRackCase.ToString();
                        }
                        m_Insert += ", '" + EscapeSqlText(m_remarks) + "'";
                        m_Insert += " )";
                        // An insert error is reported and ends the loop.
                        try
                        {
                            GVar.Db.ExecuteNonQuery(m_Insert);
                        }
                        catch (Exception ex)
                        {
                            GMod.ExceptionCommon(ex, true);
                            return;
                        }

                        #region 시리얼 수동 관리
                        // In this mode serials are handled only when serial management is on and
                        // the product itself uses serials.
                        if (GVar.ConfigDB.AddonSerialManager == true && SerialAndDate.Utill.CheckUseSerial(m_nProdCode) == true)
                        {
                            int p_slip_code = -1;
                            int p_ocode = -1;
                            int p_scode = -1;
                            int p_slip_midx = -1;
                            int p_slip_seq = -1;
                            int p_pcode = -1;
                            int p_ccode = -1;
                            string p_srnum = "";
                            double p_qty = 0;

                            #region 기존 시리얼 참조 정보 변경
                            if (m_dbSavaDiff < 0)
                            {
                                // The ID of the stock_edit row just inserted becomes the slip
                                // number for the serial records.
                                int iidx = GVar.Db.GetLastInsertID();
                                p_slip_code = (int)SerialAndDate.SlipType.AdjustSale;
                                p_ocode = m_nOffice;
                                p_scode = m_nStockHouse;
                                p_slip_midx = iidx;
                                p_slip_seq = 0;

                                p_pcode = m_nProdCode;
                                p_ccode = 0;

                                p_srnum = "";
                                p_qty = m_dbSavaDiff;

                                SerialAndDate.OutputSerialWindow serialWindow = new SerialAndDate.OutputSerialWindow();
                                serialWindow.Owner = Owner;
                                serialWindow.pcode = m_nProdCode;
                                serialWindow.pname = "";
                                serialWindow.scode = m_nStockHouse;
                                if (this.cmbOffice.SelectedIndex > 0)
                                {
                                    serialWindow.ocode = int.Parse(this.cmbOffice.SelectedValue.ToString());
                                }
                                else
                                {
                                    serialWindow.ocode = GVar.LoginUser.OfficeCode;
                                }
                                serialWindow.slip_midx = iidx;
                                serialWindow.slip_seq = 0;
                                serialWindow.slip_type = SerialAndDate.SlipType.AdjustSale;
                                serialWindow.qnt = Math.Abs(m_dbSavaDiff);
                                serialWindow.type = 0;
                                if (m_dbSavaDiff < 0)
                                {
                                    serialWindow.mode = SerialAndDate.OutputSerialWindow.WindowMode.Delete;
                                }
                                serialWindow.mSelectCount = Math.Abs(m_dbSavaDiff);
                                var show = serialWindow.ShowDialog();

                            }
                            else if (m_dbSavaDiff > 0)
                            {
                                // A surplus is recorded as a stock slip for the new adjustment.
                                int iidx = GVar.Db.GetLastInsertID();
                                p_slip_code = (int)SerialAndDate.SlipType.Stock;
                                p_ocode = m_nOffice;
                                p_scode = m_nStockHouse;
                                p_slip_midx = iidx;
                                p_slip_seq = 0;

                                p_pcode = m_nProdCode;
                                p_ccode = 0;

                                p_srnum = "";
                                p_qty = m_dbSavaDiff;

                                SerialAndDate.Utill.CheckOverlapSerial(p_slip_code, p_slip_midx, p_slip_seq
                                                            , p_ocode, p_scode, p_ccode, p_pcode
                                                            , p_srnum, p_qty);
                            }
                            #endregion
                        }
                        #endregion
                        // 재고처리 //
                        int m_nStockHouse1 = (int)this.cmbStoreHouses.SelectedValue;                // 창고
                        // The office and storehouse for the stock update fall back to the login
                        // user's values when negative.
                        int m_nOffice1 = (int)this.cmbOffice.SelectedValue;                          // 사업장
                        int m_nRack1 = -1;
                        int m_nRackCase1 = -1;
                        if (GVar.ConfigDB.AddonWms)
                        {
                            m_nRack1 = (int)this.cmbRack.SelectedValue;
                            if (m_nRack1 < 0)
                            {
                                m_nRack1 = 0;
                            }
                            m_nRackCase1 = (int)this.cmbRackCase.SelectedValue;
                            if (m_nRackCase1 < 0)
                            {
                                m_nRackCase1 = 0;
                            }
                        }

                        if (m_nStockHouse1 < 0)
                        {
                            m_nStockHouse1 = GVar.LoginUser.StoreHouseCode;
                        }
                        if (m_nOffice1 < 0)
                        {
                            m_nOffice1 = GVar.LoginUser.OfficeCode;
                        }

                        if (GVar.ConfigDB.OptUseStockShare == true)
                        {
                            m_Insert += ", " + GVar.LoginUser.OfficeCode.ToString();
                        }

                        // The signed difference is applied to current stock, as in all-rows mode.
                        StockCurrentTable.UpdateQty(GVar.Db, m_nProdCode, m_dbSavaDiff, m_nStockHouse1, m_nOffice1, false, false, m_nRack1, m_nRackCase1);

                        // 일일마감
                        string p_Startdate = string.Empty;
                        p_Startdate = dtpDate.DateText.ToString();
                        // The product is added to RepairListTable for the count date.
                        RepairListTable.InsertList(GVar.Db, (int)RepairListTable.RepairListType.GoodsCard, m_nProdCode, p_Startdate);

                        // dorvator 이력 추가
                        if (GVar.ConfigDB.AddonToolSmart)
                        {
                            // AddonToolSmart history row for the posted product and storehouse.
                            m_Insert = "INSERT INTO stock_check_talravio";
                            m_Insert += " (pcode, scode, data_updated, data_updater) VALUES (";
                            m_Insert += m_nProdCode.ToString();
                            m_Insert += ", " + m_nStockHouse1.ToString();
                            m_Insert += ", NOW()";
                            m_Insert += ", " + GVar.LoginUser.UserCode.ToString();
                            m_Insert += ")";

                            GVar.Db.ExecuteNonQuery(m_Insert);
                        }
                        i_cnt = i_cnt + 1;
                    }
                }
            }

            dlg.Close();
            // Reports how many products were posted, then reloads without the broad-query prompt
            // so the new current stock and differences show.
            MessageBox.Show(string.Format(Properties.Resources.Str04937, i_cnt), GMod.GetApplicationProductName());

            RefreshSheet(true);
        }

        // 날짜 형식 확인(0000-00-00)
        private bool IsDate(string date)
        {
            DateTime d;
            // Returns whether DateTime.TryParse accepts the text under the current culture.
            if (DateTime.TryParse(date, out d))
            {
                return true;
            }
            return false;
        }

        // SQL 문자열 값 이스케이프
        private string EscapeSqlText(string text)
        {
            // Null or empty text is returned unchanged. Otherwise backslashes are doubled and
            // single quotes doubled, so O'Neil\x becomes O''Neil\\x for use inside a quoted SQL
            // literal.
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            return text.Replace("\\", "\\\\").Replace("'", "''");
        }

        // 사업장 선택
        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The first fill of the combo is ignored.
            if (e.RemovedItems.Count == 0) return;

            int m_null = int.Parse(cmbOffice.SelectedValue.ToString());
            // Refills storehouses for the new office, preselecting the login storehouse, then
            // reloads load places for the new pair.
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(m_null), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.StoreHouseCode);     // 창고

            InitLoadPlace(cmbOffice.SelectedValue, cmbStoreHouses.SelectedValue);
        }

        // 일자
        private void dtpDate_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // Any date change clears the grid, because the stock_check join and every save use the
            // date, so rows loaded for another day must not be edited.
            dataGrid1.ItemsSource = null;           // 조회 리스트 초기화
        }

        private void cmbSort_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A sort change is saved for the next session and the grid cleared; the sort is only
            // applied when RefreshSheet runs.
            if (e.RemovedItems.Count == 0) return;
            m_helper.SaveSettingComboBoxIndex(cmbSort, "재고실사정렬");
            dataGrid1.ItemsSource = null;           // 조회 리스트 초기화
        }

        private void fbProduct_AfterFind(object sender, bool succ)
        {
            // A new product search result clears the grid until the next query.
            dataGrid1.ItemsSource = null;
        }

        // 상품 검색창 포커스시 검색창 종류 재설정
        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            // Re-reads the finder choice each time the box gets focus. If fbProduct holds
            // parameters for another dialog, judged by comparing Parms.ToString() with the nested
            // type names, they are replaced so a config change takes effect without reopening the
            // screen.
            if (Convert.ToBoolean(GVar.ConfigPC.GetValue("코파스상품검색창호출", false.ToString())) == true)
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
                {
                    // 코파스 검색창 호출
                    ProductDalvazoFindWindow.Params parms = new ProductDalvazoFindWindow.Params("");
                    parms.IsShowBoxData = false;
                    parms.IsShowSetData = false;
                    parms.IsAllowMultiSelect = true;
                    parms.IsMultiQtyView = false;
                    fbProduct.Parms = parms;
                }
            }
            else if (Convert.ToBoolean(GVar.ConfigPC.GetValue("상품검색창약식호출", false.ToString())) == false)
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    // 상품 검색창 호출
                    ProductFindWindow.Params parms = new ProductFindWindow.Params("");
                    parms.IsShowBoxData = false;
                    parms.IsShowSetData = false;
                    parms.IsAllowMultiSelect = true;
                    parms.IsMultiQtyView = false;
                    fbProduct.Parms = parms;
                }
            }
            else
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    // 상품 약식검색 호출
                    ProductInformalFindWindow.Params parms = new ProductInformalFindWindow.Params("");
                    parms.IsShowBoxData = false;
                    parms.IsShowSetData = false;
                    parms.IsAllowMultiSelect = true;
                    parms.IsMultiQtyView = false;
                    fbProduct.Parms = parms;
                }
            }
        }

        #region "SaveStockCheck()"

        // 실재고 저장하기
        private void SaveStockCheck(int _RowHandle)
        {
            // Writes one row's count to stock_check. It uses the current office, storehouse, rack,
            // rack case and date, not values stored with the row, so the grid must have been
            // loaded under the same selections.
            string m_office = string.Empty;
            string m_scode = string.Empty;
            string m_pcode = string.Empty;
            string m_rcode = "-1";
            string m_rccode = "-1";
            // Without WMS, rack and rack case stay "-1"; with WMS they come from the combos.
            if (GVar.ConfigDB.AddonWms == true)
            {
                m_rcode = this.cmbRack.SelectedValue.ToString();
                m_rccode = this.cmbRackCase.SelectedValue.ToString();
            }

            m_office = this.cmbOffice.SelectedValue.ToString();
            m_scode = this.cmbStoreHouses.SelectedValue.ToString();
            m_pcode = dataGrid1.GetCellValue(_RowHandle, "pcode").ToString();

            // With stock sharing, counts are always stored under the login office.
            if (GVar.ConfigDB.OptUseStockShare == true)
            {
                m_office = GVar.LoginUser.OfficeCode.ToString();
            }

            // Nothing is saved unless office and storehouse are positive and pcode is above 1.
            // With WMS, rack and rack case must also not be negative; for example, pcode 1 is
            // skipped.
            if (GVar.ConfigDB.AddonWms == true)
            {
                if (int.Parse(m_office) <= 0 || int.Parse(m_scode) <= 0 || int.Parse(m_pcode) <= 1 || int.Parse(m_rcode) < 0 || int.Parse(m_rccode) < 0)
                {
                    return;
                }
            }
            else
            {
                if (int.Parse(m_office) <= 0 || int.Parse(m_scode) <= 0 || int.Parse(m_pcode) <= 1)
                {
                    return;
                }
            }

            string m_sQty = string.Empty;
            string m_sRemark = string.Empty;

            m_sQty = dataGrid1.GetCellValue(_RowHandle, "act_qty").ToString();
            m_sRemark = dataGrid1.GetCellValue(_RowHandle, "remarks").ToString();

            // 기존 등록 여부
            string m_nidx = string.Empty;
            // Looks up an existing stock_check row for the same product, office, storehouse and
            // date (plus rack and rack case with WMS) to choose between insert and update.
            if (GVar.ConfigDB.AddonWms == true)
            {
                m_nidx = GVar.Db.ExecuteScalar(string.Format("SELECT nidx FROM stock_check WHERE pcode = {0} AND ocode = {1} AND scode = {2} AND dealdate = '{3}' AND rcode = {4} AND rccode = {5}", m_pcode, m_office, m_scode, dtpDate.DateTime.ToString("yyyy-MM-dd"), m_rcode, m_rccode));
            }
            else
            {
                m_nidx = GVar.Db.ExecuteScalar(string.Format("SELECT nidx FROM stock_check WHERE pcode = {0} AND ocode = {1} AND scode = {2} AND dealdate = '{3}'", m_pcode, m_office, m_scode, dtpDate.DateTime.ToString("yyyy-MM-dd")));
            }

            // act_qty 칸이 공백일때 입력 X //
            if ((m_sQty == null || m_sQty == string.Empty))
            {
                // A blank count writes nothing and does not remove an existing row; removal goes
                // through the delete actions.
                return;
            }
            else
            {
                // 등록하는 경우
                if (m_nidx == null || m_nidx == string.Empty)
                {                    
                    // With no existing row, DBInsert gets the m_dtTable row and its key values.
                    m_dbObject.DBInsert(m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(_RowHandle)],
                                                                                                m_pcode,
                                                                                                m_office,
                                                                                                m_scode,
                                                                                                GVar.LoginUser.UserCode,
                                                                                                dtpDate.DateTime.ToString("yyyy-MM-dd"),
                                                                                                m_rcode,
                                                                                                m_rccode);
                }
                // 업데이트 하는 경우
                else
                {
                    // With an existing row, DBUpdate gets the row and the found nidx.
                    m_dbObject.DBUpdate(m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(_RowHandle)], m_nidx, GVar.LoginUser.UserCode
                                       , dtpDate.DateTime.ToString("yyyy-MM-dd"));
                }
            }
        }
        #endregion

        #region "DeleteStockCheck()"

        // 실재고 초기화/행 삭제
        private void DeleteStockCheck(bool _IsDeleteAll = true)
        {
            // Removes counts for the date, either all of them or only the focused product's.
            // Before deleting the stock_edit adjustments that match a remarks prefix, it reverses
            // their effect on current stock. It then reloads.
            if (m_dtTable == null || m_dtTable.Rows.Count <= 0)
            {
                MessageBox.Show(Properties.Resources.Str04930, GMod.GetApplicationProductName());
                return;
            }

            //실재고/재고현황 일자와 결산작업 일자를 비교.
            if (DateTime.Compare(dtpDate.DateTime, GVar.ConfigDB.LastClosingDate) < 0)
            {
                MessageBox.Show(Properties.Resources.Str06714 + "\n" + Properties.Resources.Str06699, GMod.GetApplicationProductName());
                return;
            }

            string m_query = string.Empty;
            string m_query1 = string.Empty;
            string m_query2 = string.Empty;

            // Office and storehouse must be positive, and with WMS rack and rack case must not be
            // negative; otherwise nothing happens.
            string m_office = ((int)cmbOffice.SelectedValue).ToString();
            string m_scode = ((int)cmbStoreHouses.SelectedValue).ToString();            // 창고
            string m_rcode = "-1";
            string m_rccode = "-1";
            if (GVar.ConfigDB.AddonWms == true)
            {
                m_rcode = ((int)this.cmbRack.SelectedValue).ToString();
                m_rccode = ((int)this.cmbRackCase.SelectedValue).ToString();

                if (int.Parse(m_office) <= 0 || int.Parse(m_scode) <= 0 || int.Parse(m_rcode) < 0 || int.Parse(m_rccode) < 0)
                {
                    return;
                }
            }
            else
            {
                if (int.Parse(m_office) <= 0 || int.Parse(m_scode) <= 0)
                {
                    return;
                }
            }

            // The stock-sharing office is substituted after validation, so deletes and lookups use
            // the login office.
            if (GVar.ConfigDB.OptUseStockShare == true)
            {
                m_office = GVar.LoginUser.OfficeCode.ToString();
            }

            // Three statements share one scope: delete the counts, delete adjustments whose
            // remarks start with the count prefix, and select those same adjustments so they can
            // be reversed first.
            if (GVar.ConfigDB.AddonWms)
            {
                m_query = string.Format("DELETE FROM stock_check WHERE ocode = {0} AND scode = {1} AND dealdate = '{2}' AND rcode = {3} AND rccode = {4}", m_office, m_scode, dtpDate.DateTime.ToString("yyyy-MM-dd"), m_rcode, m_rccode);
                m_query1 = string.Format("DELETE FROM stock_edit WHERE ocode = {0} AND scode = {1} AND dealdate = '{2}' AND rcode = {3} AND rccode = {4} AND remarks LIKE '재고실사%'", m_office, m_scode, dtpDate.DateTime.ToString("yyyy-MM-dd"), m_rcode, m_rccode);

                m_query2 += " SELECT * FROM stock_edit WHERE dealdate = '" + dtpDate.Text + "'";
            }
            else
            {
                m_query = string.Format("DELETE FROM stock_check WHERE ocode = {0} AND scode = {1} AND dealdate = '{2}'", m_office, m_scode, dtpDate.DateTime.ToString("yyyy-MM-dd"));
                m_query1 = string.Format("DELETE FROM stock_edit WHERE ocode = {0} AND scode = {1} AND dealdate = '{2}' AND remarks LIKE '재고실사%'", m_office, m_scode, dtpDate.DateTime.ToString("yyyy-MM-dd"));

                m_query2 += " SELECT * FROM stock_edit WHERE dealdate = '" + dtpDate.Text + "'";
            }

            // The office condition is added to the lookup only when an office is selected.
            if (cmbOffice.SelectedIndex >= 0)
            {
                m_query2 += " AND ocode = " + m_office;
            }
            m_query2 += " AND scode = " + m_scode;
            if (GVar.ConfigDB.AddonWms)
            {
                m_query2 += " AND rcode = " + m_rcode;
                m_query2 += " AND rccode = " + m_rccode;
            }
            m_query2 += " AND remarks LIKE '재고실사%'";

            // Row mode requires a focused row with a count and a confirmation, then narrows all
            // three statements to that product.
            if (!_IsDeleteAll)
            {
                // 유효한 줄에 포커스가 주어지지 않을시 종료
                if (m_dtTable.Rows.Count <= 0 || dataGrid1.View.FocusedRowHandle > m_dtTable.Rows.Count)
                {
                    // A focused handle beyond the row count is rejected.
                    MessageBox.Show(Properties.Resources.Str04932, GMod.GetApplicationProductName());
                    return;
                }

                // 재고 셋팅이 확인되지 않았을 시 종료
                string m_actQty = dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "act_qty").ToString();
                // A row without a count has nothing to delete.
                if (m_actQty.Equals("") || m_actQty == string.Empty)
                {
                    MessageBox.Show(Properties.Resources.Str04933, GMod.GetApplicationProductName());
                    return;
                }

                // 행 삭제
                if (MsgBox.ShowYesNo(String.Format(Properties.Resources.Str04931, GMod.GetApplicationProductName()), Properties.Resources.Str02600) == MessageBoxResult.No)
                {
                    return;
                }

                // Product codes of 1 or less are never deleted, matching SaveStockCheck's rule.
                string m_pcode = dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "pcode").ToString();
                if (int.Parse(m_pcode) <= 1)
                {
                    return;
                }

                m_query += " AND pcode = " + m_pcode;
                m_query1 += " AND pcode = " + m_pcode;
                m_query2 += " AND pcode = " + m_pcode;
            }
            // 실재고 초기화시
            else
            {
                // Full mode asks once, with the date in the message, before deleting every count
                // for the date.
                if (MsgBox.ShowYesNo(string.Format("" + Properties.Resources.Str06715 + "\n" + Properties.Resources.Str06763 + "\r\n" + Properties.Resources.Str06697, dtpDate.DateTime.ToString("yyyy-MM-dd"))
                , Properties.Resources.Str00003) == MessageBoxResult.No)
                {
                    return;
                }
            }

            DbDataReader dr = null;

            try
            {
                // Order matters: the counts are deleted, then the adjustments are read and
                // reversed, and only then deleted. Deleting the adjustments first would leave
                // nothing to reverse.
                GVar.Db.ExecuteNonQuery(m_query);
                System.Data.DataTable dt = GVar.Db.GetDataTable(m_query2, true);
                if (dt != null)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        double p_dSaveQty = double.Parse(dt.Rows[i]["qty"].ToString());
                        // Each adjustment is undone by applying its negated quantity; for example,
                        // a recorded -3 is reversed with +3.
                        StockCurrentTable.UpdateQty(GVar.Db, int.Parse(dt.Rows[i]["pcode"].ToString()), p_dSaveQty*-1, int.Parse(m_scode), int.Parse(m_office), true, false, int.Parse(m_rcode), int.Parse(m_rccode));
                    }
                }
                GVar.Db.ExecuteNonQuery(m_query1);
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex, true);
            }
            finally
            {
                if (dr != null)
                {
                    dr.Dispose();
                    dr = null;
                }
            }

            // Reloads without the broad-query prompt so the restored stock shows.
            RefreshSheet(true);
        }
        #endregion

        // 상품분류 변경
        private void cmbProductCategory2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Saves the chosen product group 1 for the next session; the first fill is ignored.
            if (e.RemovedItems.Count == 0) return;

            if (cmbProductCategory2.SelectedValue != null)
            {
                m_cfgForm.SetValue("재고실사_상품그룹1", cmbProductCategory2.SelectedValue.ToString());
            }
            else
            {
                // A null selection rewrites the stored value unchanged.
                m_cfgForm.SetValue("재고실사_상품그룹1", m_cfgForm.GetValue("재고실사_상품그룹1", "-1"));
            }
        }

        // 상품분류 변경
        private void cmbProductCategory3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            if (cmbProductCategory3.SelectedValue != null)
            {
                // Same handling for product group 2 under its own key.
                m_cfgForm.SetValue("재고실사_상품그룹2", cmbProductCategory3.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("재고실사_상품그룹2", m_cfgForm.GetValue("재고실사_상품그룹2", "-1"));
            }
        }

        // 선택 Row 삭제
        private void btnRemoveSelect_Click(object sender, RoutedEventArgs e)
        {
            // Delete permission is required before removing counts for the selected rows.
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.DEL))
            {
                return;
            }

            if (GVar.ConfigDB.AddonRenlevik == true)
            {
                // With AddonRenlevik, the selected row is checked through checkInputUDI and a
                // false result cancels the delete.
                DataRow dtRow = ((DataRowView)this.dataGrid1.SelectedItem).Row;
                if (checkInputUDI(dtRow) == false)
                {
                    return;
                }
            }

            DeleteStockSelectCheck();
        }

        // 선택 행 실재고 삭제
        private void DeleteStockSelectCheck()
        {
            // Removes counts for every selected row, one product at a time. For each product it
            // reverses and deletes that product's count adjustments for the date, and it reloads
            // at the end.
            if (m_dtTable == null || m_dtTable.Rows.Count <= 0)
            {
                MessageBox.Show(Properties.Resources.Str04930, GMod.GetApplicationProductName());
                return;
            }

            //실재고/재고현황 일자와 결산작업 일자를 비교.
            if (DateTime.Compare(dtpDate.DateTime, GVar.ConfigDB.LastClosingDate) < 0)
            {
                MessageBox.Show(Properties.Resources.Str06714 + "\n" + Properties.Resources.Str06699, GMod.GetApplicationProductName());
                return;
            }


            string m_query = string.Empty;
            string m_query1 = string.Empty;
            string m_query2 = string.Empty;

            string m_office = ((int)cmbOffice.SelectedValue).ToString();
            string m_scode = ((int)cmbStoreHouses.SelectedValue).ToString();            // 창고
            string m_rcode = "-1";
            string m_rccode = "-1";
            // The stock-sharing office is substituted before validation here, so the login office
            // is the one checked.
            if (GVar.ConfigDB.OptUseStockShare == true)
            {
                m_office = GVar.LoginUser.OfficeCode.ToString();
            }
            if (GVar.ConfigDB.AddonWms == true)
            {
                m_rcode = ((int)this.cmbRack.SelectedValue).ToString();
                m_rccode = ((int)this.cmbRackCase.SelectedValue).ToString();

                if (int.Parse(m_office) <= 0 || int.Parse(m_scode) <= 0 || int.Parse(m_rcode) < 0 || int.Parse(m_rccode) < 0)
                {
                    return;
                }
            }
            else
            {
                if (int.Parse(m_office) <= 0 || int.Parse(m_scode) <= 0)
                {
                    return;
                }
            }

            // The delete statements start without a WHERE clause; a full condition is appended per
            // product in the loop below.
            m_query = string.Format("DELETE FROM stock_check ");
            m_query1 = string.Format("DELETE FROM stock_edit ");

            // The adjustment lookup is limited by date, office, storehouse, rack and the count
            // remarks prefix; the product condition is added per row.
            m_query2 += " SELECT * FROM stock_edit WHERE dealdate = '" + dtpDate.Text + "'";

            if (cmbOffice.SelectedIndex >= 0)
            {
                m_query2 += " AND ocode = " + m_office;
            }
            m_query2 += " AND scode = " + m_scode;
            if (GVar.ConfigDB.AddonWms)
            {
                m_query2 += " AND rcode = " + m_rcode;
                m_query2 += " AND rccode = " + m_rccode;
            }
            m_query2 += " AND remarks LIKE '재고실사%'";

            // 유효한 줄에 포커스가 주어지지 않을시 종료
            if (m_dtTable.Rows.Count <= 0 || dataGrid1.View.FocusedRowHandle > m_dtTable.Rows.Count)
            {
                MessageBox.Show(Properties.Resources.Str04932, GMod.GetApplicationProductName());
                return;
            }
            // 행 삭제
            if (MsgBox.ShowYesNo(String.Format(Properties.Resources.Str04931, GMod.GetApplicationProductName()), Properties.Resources.Str02600) == MessageBoxResult.No)
            {
                return;
            }

            // Keys for each selected row are collected first: office, storehouse, date, pcode,
            // rack and rack case.
            String[,] lists = new string[this.dataGrid1.SelectedItems.Count, 6];
            MjWpfForms.ProgressDialog p_dialog = null;
            int i = 0;

            foreach (System.Data.DataRowView rowView in this.dataGrid1.SelectedItems)
            {
                lists[i, 0] = m_office;
                lists[i, 1] = m_scode;
                lists[i, 2] = dtpDate.DateTime.ToString("yyyy-MM-dd");
                lists[i, 3] = rowView["pcode"].ToString();
                lists[i, 4] = m_rcode;
                lists[i++, 5] = m_rccode;
            }

            if (lists.Length > 1)
            {
                p_dialog = new MjWpfForms.ProgressDialog();
                p_dialog.Show(Owner, Properties.Resources.Str04026, lists.Length);
            }

            DbDataReader dr = null;

            try
            {
                string m_queryInit = m_query;
                string m_query1Init = m_query1;
                string p_queryInit = m_query2;
                // For each product, the same order as DeleteStockCheck applies: delete the count,
                // read and reverse its adjustments, then delete them.
                for (int n = 0; n < i; ++n)
                {
                    if (GVar.ConfigDB.AddonWms)
                    {
                        m_query = m_queryInit + " WHERE ocode = " + lists[n, 0] + " AND scode = " + lists[n, 1] + " AND dealdate = '" + lists[n, 2] + "' AND pcode = " + lists[n, 3] + " AND rcode = " + lists[n, 4] + " AND rccode = " + lists[n, 5];
                    }
                    else
                    {
                        m_query = m_queryInit + " WHERE ocode = " + lists[n, 0] + " AND scode = " + lists[n, 1] + " AND dealdate = '" + lists[n, 2] + "' AND pcode = " + lists[n, 3];
                    }
                    // 출고 증감 수량 체크를 위하여 데이터베이스에 삭제 처리 시작
                    if (GVar.ConfigDB.AddonSerialManager == true)
                    {
                        m_query.Replace("DELETE", "SELECT * ");
                    }
                    GVar.Db.ExecuteNonQuery(m_query);
                    m_query2 = p_queryInit + " AND pcode = " + lists[n, 3];
                    // The adjustments for this product are read before they are deleted.
                    System.Data.DataTable dt = GVar.Db.GetDataTable(m_query2, true);
                    if (dt != null)
                    {
                        for (int j = 0; j < dt.Rows.Count; j++)
                        {
                            double p_dSaveQty = double.Parse(dt.Rows[j]["qty"].ToString());
                            // Each adjustment's quantity is applied with the opposite sign to undo
                            // it.
                            StockCurrentTable.UpdateQty(GVar.Db, int.Parse(dt.Rows[j]["pcode"].ToString()), p_dSaveQty * -1, int.Parse(m_scode), int.Parse(m_office), true, false, int.Parse(m_rcode), int.Parse(m_rccode));
                        }
                    }
                    if (GVar.ConfigDB.AddonWms)
                    {
                        m_query1 = m_query1Init + " WHERE ocode = " + lists[n, 0] + " AND scode = " + lists[n, 1] + " AND dealdate = '" + lists[n, 2] + "' AND pcode = " + lists[n, 3] + " AND rcode = " + lists[n, 4] + " AND rccode = " + lists[n, 5];
                    }
                    else
                    {
                        m_query1 = m_query1Init + " WHERE ocode = " + lists[n, 0] + " AND scode = " + lists[n, 1] + " AND dealdate = '" + lists[n, 2] + "' AND pcode = " + lists[n, 3];
                    }
                    // The product's count adjustments are deleted only after they have been
                    // reversed.
                    GVar.Db.ExecuteNonQuery(m_query1);

                    if (p_dialog != null)
                    {
                        p_dialog.Increase();
                    }
                }
            }
            catch (Exception ex)
            {
                // An error stops the remaining rows; products already handled stay deleted.
                GMod.ExceptionCommon(ex, true);
            }
            finally
            {
                if (p_dialog != null)
                {
                    p_dialog.Close();
                }

                if (dr != null)
                {
                    dr.Dispose();
                    dr = null;
                }
            }

            // Reloads without the prompt.
            RefreshSheet(true);
        }

        private void fbCustomersBuy_AfterFind(object sender, bool succ)
        {
            // Only a successful customer pick starts a query; a cancelled or failed pick does
            // nothing.
            if (succ == false)
                return;

            // 조회 버튼 클릭
            ControlsUtil.PerformClick(btnQuery);
        }

        private void dataGrid1_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            // A negative controller row means the change was not tied to a single row. A one-shot
            // 100 ms timer then reopens the editor if none is active, after the grid has finished
            // its own update.
            if (e.ControllerRow < 0)
            {
                DispatcherTimer timer = new DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(100) };
                timer.Start();
                timer.Tick += (sender2, args) =>
                {
                    timer.Stop();
                    if (dataview.ActiveEditor == null)
                    {
                        dataview.ShowEditor();
                    }
                };
            }
        }

        private void dataGrid1_SelectedItemChanged(object sender, DevExpress.Xpf.Grid.SelectedItemChangedEventArgs e)
        {

        }

        #region AutoRowFocus
        private void dataGrid1_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
        {
            // Delegates row-focus changes to the grid's RowChangedSelection extension.
            dataGrid1.RowChangedSelection(e);
        }
        #endregion

        // 행 더블클릭
        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Only a left-button double-click acts.
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }

            DataRowView rowView = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;

            // 재고실사 수불 확인
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                // With AddonMarsaYn, a double-click looks for this product's count adjustment on
                // the date at the selected location.
                string m_query = string.Empty;
                DataTable dt = null;
                string m_pcode = rowView.Row["pcode"].ToString();
                string m_pname = rowView.Row["name"].ToString();
                string m_office = this.cmbOffice.SelectedValue.ToString();
                string m_scode = this.cmbStoreHouses.SelectedValue.ToString();
                string m_rcode = "-1";
                string m_rccode = "-1";
                if (GVar.ConfigDB.AddonWms)
                {
                    m_rcode = this.cmbRack.SelectedValue.ToString();
                    m_rccode = this.cmbRackCase.SelectedValue.ToString();
                }

                if (int.Parse(m_office) <= 0 || int.Parse(m_scode) <= 0)
                {
                    return;
                }

                m_query = " SELECT * FROM stock_edit WHERE dealdate = '" + dtpDate.Text + "'";
                if (cmbOffice.SelectedIndex >= 0)
                {
                    m_query += " AND ocode = " + m_office;
                }
                m_query += " AND scode = " + m_scode;
                m_query += " AND pcode = " + m_pcode;
                if (GVar.ConfigDB.AddonWms)
                {
                    m_query += " AND rcode = " + m_rcode;
                    m_query += " AND rccode = " + m_rccode;
                }
                m_query += " AND remarks LIKE '재고실사%'";

                dt = GVar.Db.GetDataTable(m_query, true);
                if (dt == null)
                {
                    return;
                }
                // Proceeds only when exactly one adjustment is found; none or several do nothing.
                if (dt.Rows.Count != 1)
                {
                    return;
                }

                if (MsgBox.ShowYesNo("수불 확인 하시겠습니까?", GMod.GetApplicationProductName(), true) == MessageBoxResult.No)
                {
                    return;
                }

                // After confirmation, opens the product in/out report as an MDI child and loads it
                // with the product and the count date as both start and end.
                ProductIOReportUC report = new ProductIOReportUC();
                (((MainWindow)Application.Current.MainWindow).MdiChildShow(report, false, true) as ProductIOReportUC).FindBuyData(m_pcode, m_pname, dtpDate.Text, 0, 0, dtpDate.Text, dtpDate.Text);
                return;
            }

            // 상품 수정창 호출
            string code = rowView.Row["pcode"].ToString();
            // A row without a product code returns focus to the grid.
            if (code == string.Empty)
            {
                dataGrid1.Focus();
                return;
            }

            // The product edit window opens only when the double-click is in the name column.
            if (dataGrid1.CurrentColumn.FieldName == "name")
            {
                ProductSaveWindow window = new ProductSaveWindow(SaveMode.EDIT);
                window.Owner = this.Owner;
                window.Code = code;
                window.ShowDialog();
            }
        }

        private void dataview_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            DataRowView dr = (DataRowView)e.Row;
            // Box entry is blocked for products with no or zero box size and bowl entry for those
            // with no or zero bowl size, since those units cannot be converted to a total.
            if (e.Column == col_box_qty)
            {
                if (dr["packqty"] == DBNull.Value || Convert.ToInt32(dr["packqty"]) == 0)
                {
                    e.Cancel = true;
                }
            }
            else if (e.Column == col_bowl_qty)
            {
                if (dr["bowlpackqty"] == DBNull.Value || Convert.ToInt32(dr["bowlpackqty"]) == 0)
                {
                    e.Cancel = true;
                }
            }
        }

        private void dataview_PastingFromClipboard(object sender, PastingFromClipboardEventArgs e)
        {
            try
            {
                // Reads the clipboard's CSV data; without it the grid's default paste runs.
                Stream stream = Clipboard.GetData("Csv") as Stream;
                if (stream == null) return;

                StreamReader reader = new StreamReader(stream);

                var cells = dataview.GetSelectedCells();
                int index = 0;
                while (!reader.EndOfStream)
                {
                    var line = reader.ReadLine();
                    var values = line.Split(',');
                    // A line holding only a NUL character ends the paste.
                    if (values.Length == 1 && values[0] == "\0" || values == null)
                    { break; }
                    var c = cells[0];
                    // Pasting is only taken over when the first selected cell is in act_qty;
                    // otherwise the loop stops.
                    if (c.Column.FieldName != "act_qty")
                    { break; }
                    // Writes the first field of each CSV line to consecutive rows from the first
                    // selected cell; for example, "5" and "7" pasted at handle 3 fill handles 3
                    // and 4.
                    dataGrid1.SetCellValue(c.RowHandle + index, c.Column, values[0]);
                    index++;
                }
                reader.Close();

                e.Handled = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        // 적재위치 콤보박스 갱신
        private void cmbLoadPlace_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Any load-place change clears the grid, since the filter is applied at query time.
            dataGrid1.ItemsSource = null;
        }

        //바코드 입력시 재고량 증가
        private void txtBarcode_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter with text in the box and a loaded grid adds one to the count of the product
            // that has this barcode.
            if (e.Key == Key.Return
                && txtBarcode.Text != string.Empty
                && m_dtTable != null && m_dtTable.Rows.Count > 0)
            {
                string p_pcode = string.Empty;
                // The barcode is escaped before being placed in SQL literals.
                string barcode = EscapeSqlText(txtBarcode.Text);
                // With AddonAllalor, all twenty piece-barcode columns are searched; otherwise only
                // the first three. The highest matching product code is taken.
                if (GVar.ConfigDB.AddonAllalor == true)
                {
                    string queryWhere = string.Empty;
                    queryWhere = "(pce_bcode1 ='" + barcode + "'";
                    queryWhere += " OR pce_bcode2 ='" + barcode + "'";
                    queryWhere += " OR pce_bcode3 ='" + barcode + "'";
                    queryWhere += " OR pce_bcode4 = '" + barcode + "'";
                    queryWhere += " OR pce_bcode5 = '" + barcode + "'";
                    queryWhere += " OR pce_bcode6 = '" + barcode + "'";
                    queryWhere += " OR pce_bcode7 = '" + barcode + "'";
                    queryWhere += " OR pce_bcode8 = '" + barcode + "'";
                    queryWhere += " OR pce_bcode9 = '" + barcode + "'";
                    queryWhere += " OR pce_bcode10 = '" + barcode + "'";
                    queryWhere += " OR pce_bcode11 = '" + barcode + "'";
                    queryWhere += " OR pce_bcode12 = '" + barcode + "'";
                    queryWhere += " OR pce_bcode13 = '" + barcode + "'";
                    queryWhere += " OR pce_bcode14 = '" + barcode + "'";
                    queryWhere += " OR pce_bcode15 = '" + barcode + "'";
                    queryWhere += " OR pce_bcode16 = '" + barcode + "'";
                    queryWhere += " OR pce_bcode17 = '" + barcode + "'";
                    queryWhere += " OR pce_bcode18 = '" + barcode + "'";
                    queryWhere += " OR pce_bcode19 = '" + barcode + "'";
                    queryWhere += " OR pce_bcode20 = '" + barcode + "'";
                    queryWhere += ")";
                    p_pcode = GVar.Db.GetMaxData("product_m", "code"
                                                                , queryWhere);
                }
                else
                {
                    p_pcode = GVar.Db.GetMaxData("product_m", "code",
                                                                string.Format("pce_bcode1 = '{0}' or pce_bcode2 = '{1}' or pce_bcode3 = '{2}'", barcode, barcode, barcode));
                }

                if (p_pcode != string.Empty)
                {
                    DataRow[] foundRow;
                    // Only products already in the loaded grid can be counted this way; an unknown
                    // barcode changes nothing and leaves the text in the box.
                    foundRow = m_dtTable.Select("pcode = " + p_pcode);
                    if (foundRow.Count() > 0)
                    {
                        // Increments the count, so 4 becomes 5, and a blank count becomes 1.
                        if (foundRow[0]["act_qty"].ToString() != String.Empty)
                        {
                            foundRow[0]["act_qty"] = double.Parse(foundRow[0]["act_qty"].ToString()) + 1;
                        }
                        else
                        {
                            foundRow[0]["act_qty"] = 1;
                        }


                        // The product row's list index is turned into a grid handle to focus it.
                        int index = m_dtTable.Rows.IndexOf(foundRow[0]);
                        dataview.FocusedRowHandle = dataGrid1.GetRowHandleByListIndex(index);

                        // ChangeSavediff recomputes the difference and the split and saves the
                        // row, then focus returns to the barcode box for the next scan.
                        ChangeSavediff(foundRow[0], index);
                        dataGrid1.CurrentColumn = dataview.VisibleColumns[col_act_qty.VisibleIndex];
                        dataview.Focus();
                        dataview.ShowEditor();
                        txtBarcode.Text = String.Empty;
                        txtBarcode.Focus();
                    }
                }
            }
        }


        /// <summary>
        /// 저장시 오차분 계산 [바코드에서 사용됨]
        /// </summary>
        /// <param name="_nRow"></param>
        /// <param name="_idx"></param>
        void ChangeSavediff(DataRow _nRow, int _idx)
        {
            // Barcode counterpart of the act_qty path in Grid_CellValueChanged. It recomputes
            // savediff and the box/bowl/piece split from the row's act_qty, then saves.
            int packqty = 0;
            int bowlpackqty = 0;

            double m_dValue = 0;                            // 실사재고

            // 환산값
            double m_dLastValue = 0;                        // 박스
            double m_dNeqLastValue = 0;                     // 낱개
            double m_dNeqPieceLastValue = 0;                // 사발

            m_dValue = double.Parse(_nRow["act_qty"].ToString());

            packqty = GMod.ConvertToInt(_nRow["packqty"].ToString());
            bowlpackqty = GMod.ConvertToInt(_nRow["bowlpackqty"].ToString());

            // 오차분
            double m_dValue3 = double.Parse(_nRow["act_qty"].ToString()) - double.Parse(_nRow["cur_qty"].ToString());
            // For example, act_qty 5 against cur_qty 6 stores "-1".
            _nRow["savediff"] = m_dValue3.ToString();

            // 그리드 갱신의 속도를 높이기 위해 업데이트를 차단 
            dataGrid1.BeginDataUpdate();

            // The split is rebuilt with the bowl-aware or the two-unit CalculateQtyToBox,
            // depending on the bowl switch.
            if (GVar.IsBowlUse == true)
            {
                GMod.CalculateQtyToBox(m_dValue, packqty, bowlpackqty, out m_dLastValue, out m_dNeqPieceLastValue, out m_dNeqLastValue);

                _nRow["box_qty"] = m_dLastValue;
                _nRow["bowl_qty"] = m_dNeqPieceLastValue;
                _nRow["piece_qty"] = m_dNeqLastValue;
            }
            else
            {
                GMod.CalculateQtyToBox(m_dValue, packqty, out m_dLastValue, out m_dNeqLastValue);

                _nRow["box_qty"] = m_dLastValue;
                _nRow["piece_qty"] = m_dNeqLastValue;
            }

            // Saves between BeginDataUpdate and EndDataUpdate, once all derived values are set.
            SaveStockCheck(_idx);

            dataGrid1.EndDataUpdate();
        }

        private void MdiChildCommon_MdiTabActivated(object sender, DockItemActivatedEventArgs ea)
        {
            BugFixGridFocus(dataGrid1, cmbOffice);
        }

        // 색상코드 -> 색상값
        private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            // The unbound color_display column converts between the integer color_code and a
            // Color.
            if (e.Column.FieldName == "color_display")
            {
                if (e.IsGetData)
                {
                    // The integer's bytes map in order to A, R, G and B. On a little-endian
                    // machine, 0x11223344 gives A 0x44, R 0x33, G 0x22 and B 0x11.
                    byte[] b = BitConverter.GetBytes(int.Parse(e.GetListSourceFieldValue("color_code").ToString()));
                    System.Windows.Media.Color color = new System.Windows.Media.Color();
                    color.A = b[0];
                    color.R = b[1];
                    color.G = b[2];
                    color.B = b[3];
                    e.Value = color;
                }
                else
                {
                    // Setting the unbound cell writes the new value back to color_code on the same
                    // row.
                    dataGrid1.SetCellValue(dataGrid1.GetRowHandleByListIndex(e.ListSourceRowIndex), "color_code", e.Value);
                }
            }
        }

        // 바코드 클릭
        private void btnBarcode_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(this.txtBarcode.Text))
            {
                // Simulates an Enter key press on the barcode box, so the button reuses
                // txtBarcode_KeyDown.
                KeyEventArgs eArg = new KeyEventArgs(Keyboard.PrimaryDevice, Keyboard.PrimaryDevice.ActiveSource, 0, Key.Return);
                eArg.RoutedEvent = Keyboard.KeyDownEvent;
                eArg.Source = this.txtBarcode;

                InputManager.Current.ProcessInput(eArg);
            }
        }

        // 수량 입력값 보기 저장
        private void chkShowActQty_Click(object sender, RoutedEventArgs e)
        {
            var check = sender as System.Windows.Controls.CheckBox;
            // Saves the checkbox state and clears the grid; the filter takes effect on the next
            // query.
            if (check.IsChecked.HasValue == true)
            {
                m_cfgForm.SetValue("실사재고_수량_입력값_보기", check.IsChecked.ToString());
                dataGrid1.ItemsSource = null;
            }
        }

        // 옵션 클릭
        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            // Opens the options window over the form settings; on OK the settings are applied
            // again.
            var view = new StockCheckOptionWindow(m_cfgForm);
            view.Owner = this.Owner;
            var showDialog = view.ShowDialog();
            if (showDialog == true)
            {
                InitFormConfig();
            }
        }
        // 옵션에 따른 실행
        private void InitFormConfig()
        {
            // Re-reads the last-price option and shows or hides the two price columns. Their
            // values only fill on the next RefreshSheet.
            m_bBuyPriceView = Convert.ToBoolean(m_cfgForm.GetValue("실사재고_최종매입가_보기", false.ToString()));
            if (m_bBuyPriceView == true)
            {
                dataGrid1.SetColumnHidden("price", false);
                col_price.ShowInColumnChooser = true;

                dataGrid1.SetColumnHidden("tot_price", false);
                col_tot_price.ShowInColumnChooser = true;
            }
            else
            {
                dataGrid1.SetColumnHidden("price", true);
                col_price.ShowInColumnChooser = false;

                dataGrid1.SetColumnHidden("tot_price", true);
                col_tot_price.ShowInColumnChooser = false;
            }
            // Re-reads the all-rows option that btnSaveDiff_Click uses.
            m_bSaveDiffAll = Convert.ToBoolean(m_cfgForm.GetValue("실사재고_오차맞춤_전체선택", false.ToString()));
        }

        private bool checkInputUDI(DataRow dtRow)
        {
            return true;
        }

        // 수정된 오차 저장
        private void btnSaveDiff_ALL_Click(object sender, RoutedEventArgs e)
        {
            // INPUT permission is required.
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.INPUT))
            {
                return;
            }
            // Passes the date text, the rack value, the storehouse, the price-type index and the
            // office to the window in its constructor order.
            int ocode = int.Parse(cmbRack.SelectedValue.ToString());
            string vdate = dtpDate.DateText;
            string vscode = this.cmbStoreHouses.SelectedValue.ToString();
            int vpricetype = this.cmbPriceType.SelectedIndex;
            int ustype = int.Parse(this.cmbOffice.SelectedValue.ToString());

            var saveWindow = new ZALRORIA.StockCheckAllWindow(
                vdate
                , ocode
                , vscode
                , vpricetype
                , ustype
                );
            saveWindow.ShowDialog();
        }

        // 기본매입가/최종매입가 설명
        private void btnPriceTypeHelp_Click(object sender, RoutedEventArgs e)
        {
            // Shows a help text for the price-type options.
            string msg = Properties.Resources.Str14184;
            MsgBox.ShowInformation(msg);
        }

        #endregion
    }
}

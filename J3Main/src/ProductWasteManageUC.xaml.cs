/*
 * Lists sale or purchase detail lines that are returns, negative normal lines or waste lines,
 * together with standalone waste entries from stock_edit. The user can mark lines as waste, undo
 * that, and toggle a hide flag on returns. The constructor fixes the tables and settings by
 * BizMode, and Loaded runs InitControls to fill the filters and grid columns. DataQuery joins
 * GetSelectSql, a shared WHERE fragment and GetWasteSQL into one UNION ALL statement and stores
 * the result in m_dtTableDet. The action buttons copy the selected rows by primary key, change
 * slip_type, remarks or viewreturnslip, write through m_dbDet.UpdateRow and then query again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;

using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;

using MjLib;
using MjWpfControls;
using AuthorityType = J3Main.DbObject.AuthorityType;
using ControlsUtil = J3Main.Modules.ControlsUtil;
using MessageBox = System.Windows.MessageBox;

namespace J3Main
{
    /// <summary>
    /// ProductWasteManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductWasteManageUC : MdiChildCommon
    {
        #region Member Variable Lists

        /// <summary>
        /// Holds the result of the last DataQuery. It is null until the first query and is disposed
        /// and replaced on each one. After a non-empty query it refers to the copy made by
        /// SetColumnTypeChange, while the grid stays bound to the table loaded before that copy.
        /// Both hold the same values but are separate objects.
        /// </summary>
        private DataTable m_dtTableDet;

        private IConfigManager m_cfgForm;                           // 메인 설정 저장소
        private IConfigManager m_cfgGrid;                           // 그리드 출력 설정 저장소

        /// <summary>
        /// Replaced in InitControls once the office combo is filled. After that,
        /// cmbOffice_SelectionChanged only changes its Ocode and reassigns it to the customer
        /// finder.
        /// </summary>
        private CustomersFindWindow.Params m_CustParams = new CustomersFindWindow.Params(""); //거래처 코드 검색 파라미터

        /// <summary>
        /// Filled from the single selected row in btnSelectWaste_Click and handed to
        /// ProductWasteSaveWindow. The same instance is reused on every click, with each of its
        /// fields overwritten.
        /// </summary>
        private ProductWasteSaveWindow.Params m_SaveParams = new ProductWasteSaveWindow.Params(""); //폐기 저장창(팝업) 파라미터

        /// <summary>
        /// Detail-table gateway for the current mode. Its KeyField and KeyField2 form the primary
        /// key used to find selected rows in m_dtTableDet, and its UpdateRow writes a detail row
        /// together with its master row.
        /// </summary>
        private SaleDetTable m_dbDet;                               // 매출(주문) 하위 테이블

        /// <summary>
        /// Cost basis for cost_amt and tot_disposal_cost, read from the form settings on each
        /// DataQuery. A value of 0 takes product_d.buyprice; 1 takes the line's own cost, which is
        /// d.cost_self for detail lines and m.price for stock_edit rows.
        /// </summary>
        private int i_CostAmt;

        /// <summary>
        /// Set once in the constructor. m_mstTable and m_detTable are the table names that every
        /// master/detail query and master-row lookup in this screen uses.
        /// </summary>
        private BizMode m_bizMode;
        private string m_mstTable;
        private string m_detTable;

        #endregion

        #region Constructor, Destructor

        /// <summary>
        /// BUY selects buy_m/buy_d and a settings key with the mode appended. Any other mode falls
        /// back to sale_m/sale_d and the bare class name, so a sale instance and a purchase
        /// instance keep separate settings. The grid settings are keyed on the form settings' ID,
        /// so they follow the same split.
        /// </summary>
        public ProductWasteManageUC(BizMode _bizMode = BizMode.SALE)
        {
            InitializeComponent();

            m_bizMode = _bizMode;

            if (m_bizMode == BizMode.BUY)
            {
                Title = Properties.Resources.Str01035 + " " + Properties.Resources.Str01934;
                m_mstTable = "buy_m";
                m_detTable = "buy_d";
                // For BUY the key becomes "ProductWasteManageUC_BUY", while SALE uses
                // "ProductWasteManageUC". The view-permission check in ContentRendered always
                // appends the mode, so for SALE it checks "ProductWasteManageUC_SALE" even though
                // the settings key does not carry the suffix.
                m_cfgForm = GMod.GetUserConfig(GetType().Name + "_" + m_bizMode, 1);

            }
            else
            {
                Title = Properties.Resources.Str01036 + " " + Properties.Resources.Str01934;
                m_mstTable = "sale_m";
                m_detTable = "sale_d";
                m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);

            }
            Name = m_bizMode.ToString();
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_dbDet = new SaleDetTable(GVar.Db, m_bizMode);
        }

        #endregion

        #region Form Event Handler

        /// <summary>
        /// InitControls returns false when LoadedCommon fails or when the mode is neither BUY nor
        /// SALE. In either case the child is closed before it can be used.
        /// </summary>
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // 훈련모드 체크 등 일반 처리 수행
            if (!InitControls())
                Close();
        }

        /// <summary>
        /// The permission check runs after rendering. Without VIEW_OR_USE on the mode-suffixed key
        /// the child closes before any query runs; otherwise focus goes to the date range.
        /// </summary>
        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // 화면보기 권한검사
            if (!GVar.Auth.CheckAuth(GetType().Name + "_" + m_bizMode, AuthorityType.VIEW_OR_USE))
            {
                Close();
                return;
            }

            dtpDate.Focus();
        }

        /// <summary>
        /// Form settings are saved through ClosingCommon with m_cfgForm, and then the grid layout
        /// is saved separately.
        /// </summary>
        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // 자식 창(화면)을 닫을 때 공통 처리(주로 설정 저장하는 루틴이 추가)
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only unmodified keys are handled here: F5 queries, F7 prints, F8 exports and Escape
            // closes. With Shift, Ctrl or Alt held, e.Handled stays false and the key keeps
            // routing to other handlers.
            switch (e.Key)
            {
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;
                    btnQuery.PerformClick();
                    e.Handled = true;
                    break;

                case Key.F7:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;
                    btnPrint.PerformClick();
                    e.Handled = true;
                    break;

                case Key.F8:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;
                    btnExcel.PerformClick();
                    e.Handled = true;
                    break;

                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;
                    btnClose.PerformClick();
                    e.Handled = true;
                    break;
            }
        }

        #endregion

        #region Button Event Handler

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs the "(GV)PrintYn" permission and a loaded, non-empty result.
            // m_dtTableDet is null before the first query, which the following check covers.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068, "");
                return;
            }
            if (m_dtTableDet == null || m_dtTableDet.Rows.Count == 0)
            {
                MsgBox.ShowExclamation(Properties.Resources.Str05210);
                return;
            }

            MjDataGridPrintContent content = new MjDataGridPrintContent();
            content.Header.Title = this.Title;
            // The header carries the office and customer filter texts, so the printout shows which
            // filters produced its rows.
            content.Header.LeftText = Properties.Resources.Str00404 + " " + cmbOffice.Text;
            content.Header.CenterText = Properties.Resources.Str00032 + " " + fbCustomersBuy.Text;

            content.IsLandscape = true;



            dataGrid1.PrintDialog(content);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1, false);
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            DataQuery();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        #endregion


        #region Control event Handler


        /// <summary>
        /// 지점 변경 시 거래처 검색 파라미터의 지점코드를 바꾼다
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbOffice_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // An empty RemovedItems marks the first selection made while InitControls fills the
            // combo, before m_CustParams is rebuilt there. Later changes copy the office code into
            // the customer finder. The selected value is parsed as an int, so every item value,
            // including the ALL top item, must be numeric or Parse throws.
            if (e.RemovedItems.Count == 0) return;
            m_CustParams.Ocode = Int32.Parse(cmbOffice.SelectedValue.ToString());
            fbCustomersBuy.Parms = m_CustParams;
        }

        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left) return;
        }



        /// <summary>
        /// 거래처 기초 업무창 오픈하기
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBasePoint_Click(object sender, RoutedEventArgs e)
        {
            // Opens CustomersBeginPointManageUC as another MDI child through the application's
            // main window. That window must be a MainWindow for the cast to succeed.
            var mainWindow = (MainWindow)System.Windows.Application.Current.MainWindow;
            mainWindow.MdiChildShow(new CustomersBeginPointManageUC());
        }


        #endregion

        #region Find Box Event Handler


        /// <summary>
        /// 거래처 찾기 후 발생 이벤트 자동 조회기능 추가
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void fbCustomersBuy_AfterFind(object sender, bool succ)
        {
            // 조회조건에 찾기창에서 값이 바뀌면 
            // 자동 조회되도록 변경 20151029 
            if (succ == false) return;
            // Only a successful customer find triggers a new query, whereas the product and
            // employee finders below re-query even when succ is false.
            btnQuery.PerformClick();
        }


        /// <summary>
        /// 상품 찾기 후 발생 이벤트 자동 조회기능 추가
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            // 조회조건에 찾기창에서 값이 바뀌면 
            // 자동 조회되도록 변경 20151029 
            btnQuery.PerformClick();
        }

        /// <summary>
        /// 상품 검색창을 상황에 따라 다른창을 불러온다
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {

            // Runs on every focus, so a change to the PC settings takes effect without reopening
            // the screen. The Dalvazo flag wins and always installs fresh ProductDalvazoFindWindow
            // params. Otherwise the informal flag decides, and params are swapped only when the
            // current ones are of the other kind, judged by comparing Parms.ToString() with the
            // nested type names. Example: if the Dalvazo flag was on and is then turned off,
            // neither text matches, so the Dalvazo params remain.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")) == true)
            {
                var param = new ProductDalvazoFindWindow.Params("");
                param.IsAllowMultiSelect = true;
                param.IsMultiQtyView = false;
                param.Ocode = GVar.LoginUser.OfficeCode;
                fbProduct.Parms = param;
            }
            else
            {
                if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
                {//새로고침, 기본호출방식
                    if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params")
                    {
                        var param = new ProductFindWindow.Params("");
                        param.IsAllowMultiSelect = true;
                        param.IsMultiQtyView = false;
                        param.Ocode = GVar.LoginUser.OfficeCode;
                        fbProduct.Parms = param;
                    }
                }
                else
                {//약식호출방식

                    if (fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
                    {
                        var param = new ProductInformalFindWindow.Params("");
                        param.IsAllowMultiSelect = true;
                        param.IsMultiQtyView = false;
                        param.Ocode = GVar.LoginUser.OfficeCode;
                        fbProduct.Parms = param;
                    }

                }

            }

        }

        /// <summary>
        /// 검색타입에 따라 조회한다
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CmbUserType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Skips the initial selection made in InitControls, which has no removed items. Every
            // later change runs a new query.
            if (e.RemovedItems.Count == 0) return;
            btnQuery.PerformClick();
        }

        /// <summary>
        /// 검색타입에 따라 조회한다
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void fbEmployees_AfterFind(object sender, bool succ)
        {
            // 조회조건에 찾기창에서 값이 바뀌면 
            // 자동 조회되도록 변경 20151029 
            btnQuery.PerformClick();
        }

        #endregion

        #region Diagonal Method

        private bool InitControls()
        {
            // LoadedCommon runs first with the form settings. If it fails, nothing else is set up
            // and Loaded closes the child.
            if (!LoadedCommon(m_cfgForm))
                return false;

            // 지점 / 회사 셋팅, 관리자가 아니면 콘트롤 비활성
            if (GVar.ConfigDB.AddonOfficesDirector) // 지점장  차단
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            else
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);

            // Non-admins keep the preselected login office. DataQuery and GetWasteSQL also add
            // that office to their WHERE clauses regardless of the combo.
            if (!GVar.LoginUser.IsAdmin)
                cmbOffice.IsEnabled = false;

            FillComboBoxUtil.Fill(cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true), FillComboBoxUtil.TopItemType.ALL);//상품분류
            FillComboBoxUtil.Fill(cmbSlipType, ProductCategoryTable.GetFillComboBoxData(true), FillComboBoxUtil.TopItemType.ALL);//전표구분

            // DataQuery branches on SelectedIndex, not on Key, so the order of this list is the
            // contract: 0 all, 1 negative normal lines, 2 returns, 3 waste, 4 self-waste. The last
            // two entries share key 3 and are told apart only by their index. These items replace
            // the category fill made just above.
            var listCombo = new List<KeyValuePair<int, string>>
                {
                    new KeyValuePair<int, string>(0, Properties.Resources.Str06308),    //전체
                    new KeyValuePair<int, string>(1, string.Format("[{0}]", Properties.Resources.Str02218)),   //매출
                    new KeyValuePair<int, string>(2, string.Format("[{0}]", Properties.Resources.DB_CD_2310)), //반품
                    new KeyValuePair<int, string>(3, string.Format("[{0}]", Properties.Resources.Str04920)),   //폐기
                    new KeyValuePair<int, string>(3, string.Format("[{0}]", Properties.Resources.Str10092)),   //자체폐기
                };
            cmbSlipType.DisplayMemberPath = "Value";
            cmbSlipType.SelectedValuePath = "Key";
            cmbSlipType.ItemsSource = listCombo;
            cmbSlipType.SelectedIndex = 0;

            //일단 만들기
            m_CustParams = new CustomersFindWindow.Params("");
            m_CustParams.IsAllowMultiSelect = true;
            m_CustParams.Ocode = Int32.Parse(cmbOffice.SelectedValue.ToString());
            fbCustomersBuy.Parms = m_CustParams;

            //상품검색창 호출

            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")) == true)
            {
                ProductDalvazoFindWindow.Params param = new ProductDalvazoFindWindow.Params("");
                param.IsAllowMultiSelect = true;
                param.IsMultiQtyView = false;
                param.Ocode = GVar.LoginUser.OfficeCode;
                fbProduct.Parms = param;
            }
            else
            {
                if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
                {//새로고침, 기본호출방식
                    ProductFindWindow.Params param = new ProductFindWindow.Params("");
                    param.IsAllowMultiSelect = true;
                    param.IsMultiQtyView = false;
                    param.Ocode = GVar.LoginUser.OfficeCode;
                    fbProduct.Parms = param;
                }
                else
                {//약식호출방식
                    ProductInformalFindWindow.Params param = new ProductInformalFindWindow.Params("");
                    param.IsAllowMultiSelect = true;
                    param.IsMultiQtyView = false;
                    param.Ocode = GVar.LoginUser.OfficeCode;
                    fbProduct.Parms = param;
                }

            }

            //날짜 조절
            dtpDate.ThisMonth();

            //조건검색 기능 셋팅
            searchLimitBox.Setting(m_cfgForm);


            // Holds a single entry. DataQuery applies the employee filter only while index 0 is
            // selected.
            var combo = new List<KeyValuePair<int, string>>
            {

                new KeyValuePair<int, string>(0, Properties.Resources.Str02132), //직원명 
            };
            CmbUserType.ItemsSource = combo;
            CmbUserType.SelectedIndex = 0;

            //실거래처 용도 추가 2017-09-13
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                dcp_Cust_Brameza.Visibility = Visibility.Visible;
                var param = new CustomersFindWindow.Params("");
                param.BizMode = BizMode.BUY;
                param.IsAllowAddNew = false;
                fbCustomers_Cust.Parms = param;
            }

            //FOR 저팬 추가 2017-09-20
            if (GVar.ConfigDB.AddonForforeigner)
            {
                // The search-type indexes are read by position. For detail lines, DataQuery
                // searches remarks for 0 and 1 and returns nothing for 2 and 3. GetWasteSQL
                // searches remarks, waste_type1, waste_type2, or all three.
                this.dcp_Forforeigner_Search.Visibility = Visibility.Visible;

                var searchType = new List<KeyValuePair<int, string>>();
                searchType.Add(new KeyValuePair<int, string>(0, "전체"));
                searchType.Add(new KeyValuePair<int, string>(1, "비고"));
                searchType.Add(new KeyValuePair<int, string>(2, "유형1"));
                searchType.Add(new KeyValuePair<int, string>(3, "유형2"));

                this.cmbSearchType.DisplayMemberPath = "Value";
                this.cmbSearchType.SelectedValuePath = "Key";
                this.cmbSearchType.ItemsSource = searchType;
                this.cmbSearchType.SelectedIndex = 0;
            }

            // Both checkboxes are stored as bool text in the form settings, and their click
            // handlers write them back and re-query. bool.Parse throws if a stored value is not
            // bool text.
            chkHideReturnSlip.IsChecked = bool.Parse(m_cfgForm.GetValue("폐기등록관리_반품건숨김제외", false.ToString()));
            chkHideWaste.IsChecked = bool.Parse(m_cfgForm.GetValue("폐기등록관리_자체폐기제외", false.ToString()));

            //스프레드 초기화
            InitSpread();

            //백그라운드 색상
            switch (m_bizMode)
            {
                // Only BUY tints the panel and SALE keeps the default. Any other mode shows a
                // message and returns false, so Loaded closes the child.
                case BizMode.BUY:
                    ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY);
                    break;
                case BizMode.SALE:
                    break;

                default:
                    MessageBox.Show(Properties.Resources.Str04210 + m_bizMode + ")");
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Grid 초기화
        /// </summary>
        private void InitSpread()
        {

            // pce_qty follows IsBoxUse like box_qty, while bowl_qty follows IsBowlUse.
            // SetBoxBowlQtyCalc fills these columns under the same flags.
            dataGrid1.SetColumnHidden("box_qty", !GVar.IsBoxUse);
            dataGrid1.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
            dataGrid1.SetColumnHidden("pce_qty", !GVar.IsBoxUse);

            // SetMjStyle applies the grid settings store chosen in the constructor. The box_price
            // and add-on column changes below are made after it.
            dataGrid1.SetMjStyle(m_cfgGrid, this);
            if (!GVar.ConfigDB.AddonBoxPrice)
            {
                dataGrid1.SetColumnHidden("box_price", true);
            }
            else
            {
                dataGrid1.SetColumnTypeNumber("box_price", GVar.ConfigDB.OptPriceDecNum);
                // box_price exists in the result only when AddonBoxPrice is on, because both SQL
                // builders add that column under the same flag.
                dataGrid1.Columns.GetColumnByFieldName("box_price").ShowInColumnChooser = true;
            }

            //FOR 저팬 추가 2017-09-20
            if (GVar.ConfigDB.AddonForforeigner)
            {
                // Real values for waste_type1 and waste_type2 come only from stock_edit rows.
                // Detail lines carry empty strings in these columns.
                this.dataGrid1.Columns.GetColumnByFieldName("waste_type1").Visible = true;
                this.dataGrid1.Columns.GetColumnByFieldName("waste_type1").ShowInColumnChooser = true;

                this.dataGrid1.Columns.GetColumnByFieldName("waste_type2").Visible = true;
                this.dataGrid1.Columns.GetColumnByFieldName("waste_type2").ShowInColumnChooser = true;
            }


            dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("box_qty");
            dataGrid1.SetColumnTypeNumber("bowl_qty");
            dataGrid1.SetColumnTypeNumber("pce_qty");
            dataGrid1.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("vat", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("cost_amt", GVar.ConfigDB.OptQtyDecNum);

            // Footer totals are sums over all loaded rows. The qty total uses OptQtyDecNum digits
            // and the amount totals use OptAmtDecNum.
            dataGrid1.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("sup_amt", GVar.ConfigDB.OptAmtDecNum, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("vat", GVar.ConfigDB.OptAmtDecNum, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("tot_amt", GVar.ConfigDB.OptAmtDecNum, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("cost_amt", GVar.ConfigDB.OptAmtDecNum, DevExpress.Data.SummaryItemType.Sum);

            if (GVar.Auth.IsShowBuyPrice == false)
                dataGrid1.SetColumnHidden("cost_amt", true);

            // tot_disposal_cost is qty times the cost picked by i_CostAmt, and both SQL builders
            // compute it in the query.
            dataGrid1.SetColumnTypeNumber("tot_disposal_cost", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.AddTotalSummary("tot_disposal_cost", GVar.ConfigDB.OptAmtDecNum, DevExpress.Data.SummaryItemType.Sum);

        }


        /// <summary>
        /// 데이터 조회
        /// </summary>
        private void DataQuery()
        {

            String sql = "";

            // The setting "원가금액조회기준" chooses the cost basis. A value of 1 is honoured only when
            // the DB setting "수동원가변경", which defaults to GVar.IsDefaultCostSelfValue, is true.
            // Example: form setting "1" with the DB setting false gives i_CostAmt 0, so
            // product_d.buyprice is used.
            i_CostAmt = GMod.ConvertToInt(m_cfgForm.GetValue("원가금액조회기준", "0"));
            if (Convert.ToBoolean(GVar.ConfigDB.GetValue("수동원가변경", GVar.IsDefaultCostSelfValue.ToString())) == false && i_CostAmt == 1)
            {
                i_CostAmt = 0;
            }

            // The first SELECT depends on the slip-type index: 0 reads returns plus negative
            // normal lines, 1 reads negative normal lines, and 2 reads returns. For 3 and 4, sql
            // stays empty here and the waste SELECT further down starts the statement.
            if (cmbSlipType.SelectedIndex == 0)
            {
                sql = GetSelectSql(-1);//전체
            }
            else if (cmbSlipType.SelectedIndex == 1)
            {
                sql = GetSelectSql(0);//매출
            }
            else if (cmbSlipType.SelectedIndex == 2)
            {
                sql = GetSelectSql(10); //반품
            }

            // 조건절 생성
            string strWhereCommon = string.Empty;

            //거래처
            if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
            {
                // strWhereCommon holds the conditions appended to each detail SELECT. A single
                // customer code is compared with "=". ResultMutiCode is appended right after
                // "m.ccode", so it must itself begin with a comparison operator.
                if (fbCustomersBuy.Code != string.Empty)
                {
                    strWhereCommon = " AND m.ccode = " + fbCustomersBuy.Code;
                }
            }
            else
            {
                strWhereCommon += string.Format(" AND m.ccode {0}", fbCustomersBuy.ResultMutiCode);
            }

            //상품검색
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                // The single product code is used only when it parses as an int above 0. A
                // non-numeric code makes int.Parse throw.
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    strWhereCommon = strWhereCommon + " AND d.pcode = " + fbProduct.Code;
                }
            }
            else
            {
                strWhereCommon += string.Format(" AND d.pcode {0}", fbProduct.ResultMutiCode);
            }

            //담당자 조회 부분
            if (fbEmployees.Code != string.Empty && CmbUserType.SelectedIndex == 0)
            {
                // Filters on the detail line's charge_code, and only while CmbUserType index 0 is
                // selected.
                strWhereCommon = strWhereCommon + " AND d.charge_code = " + fbEmployees.Code;
            }

            //지사
            if (cmbOffice.SelectedIndex > 0)
            {
                // Index 0 is the ALL item, so no office filter is added for it.
                strWhereCommon += string.Format(" AND m.ocode = {0}", cmbOffice.SelectedValue);
            }

            // 관리자가 아니면 속한 지점의 정보만 조회되게 한다 =
            if (!GVar.LoginUser.IsAdmin)
            {
                // Non-admins are always limited to their own office whatever the combo shows. When
                // the combo is on that office, the same condition appears twice, which does not
                // change the result.
                strWhereCommon += string.Format(" AND m.ocode = {0}", GVar.LoginUser.OfficeCode);
            }

            // BETWEEN includes both ends of the date range. GetWasteSQL applies the same range
            // again to the stock_edit rows.
            strWhereCommon += string.Format(" AND m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);

            //실거래처
            if (GVar.ConfigDB.AddonMarsaYn && fbCustomers_Cust.Code != "" && fbCustomers_Cust.Code != null)
            {
                // Applied only when AddonMarsaYn is on and a real customer has been chosen.
                strWhereCommon = strWhereCommon + " AND p.cust_buy_code = " + fbCustomers_Cust.Code;
            }

            //상품검색(분류)
            if (cmbProductCategory.SelectedIndex > 0)
            {
                // LIKE with a trailing % matches every pc.code2 that begins with the selected
                // category value.
                strWhereCommon = strWhereCommon + " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue + "%'";
            }

            if (this.chkHideReturnSlip.IsChecked == true)
            {
                // Keeps only lines whose viewreturnslip is false. Because it is part of
                // strWhereCommon, it also applies to the waste detail SELECT.
                strWhereCommon = strWhereCommon + " AND d.viewreturnslip = false "; //false일때 체크안보인채 표시
            }
            //FOR 저팬 추가 2017-09-20
            if (GVar.ConfigDB.AddonForforeigner)
            {
                // GetSearchText escapes the text before it goes into a LIKE literal. Detail lines
                // have no waste types, so search types 2 and 3 add 1=0 here, and only stock_edit
                // rows can match.
                string searchText = this.GetSearchText();

                if (searchText != String.Empty)
                {
                    if (this.cmbSearchType.SelectedIndex <= 1)
                    {
                        strWhereCommon = strWhereCommon + " AND d.remarks LIKE '%" + searchText + "%'";
                    }
                    else
                    {
                        strWhereCommon = strWhereCommon + " AND 1=0"; // WasteType 미존재하여 강제로 Break
                    }
                }
            }

            if (cmbSlipType.SelectedIndex == 0)
            {
                // For index 0, the first SELECT gets its conditions here and is joined with UNION
                // ALL to the waste SELECT that follows. Example for index 0: SELECT(-1) plus
                // conditions, UNION ALL, SELECT(11) plus conditions, then optionally GetWasteSQL.
                sql = sql + strWhereCommon; //전체 선택시 맨앞쪽과 맨뒤쪽에만 브리킹 조건 추가해주겠음
                sql = sql + " UNION ALL ";
            }

            if (cmbSlipType.SelectedIndex == 0 || cmbSlipType.SelectedIndex == 3 || cmbSlipType.SelectedIndex == 4)
            {
                sql = sql + GetSelectSql(11);//폐기
            }
            // Closes whichever SELECT was built last. For index 1 or 2 that is the only SELECT;
            // for 0, 3 and 4 it is the waste detail SELECT.
            sql = sql + strWhereCommon;

            // Waste and self-waste are told apart by whether remarks contain the Str10092 text
            // that btnWaste_Click writes into its marker. The filter binds only to the SELECT just
            // built, not to the first SELECT or to the stock_edit part.
            if (cmbSlipType.SelectedIndex == 4)
            {
                sql = sql + string.Format(" AND d.remarks LIKE '%{0}%'", Properties.Resources.Str10092);
            }
            else if(cmbSlipType.SelectedIndex == 3)
            {
                sql = sql + string.Format(" AND d.remarks NOT LIKE '%{0}%'", Properties.Resources.Str10092);
            }
            if (this.chkHideWaste.IsChecked == false)
            {
                // Standalone stock_edit waste rows are added for index 0 or 4, unless chkHideWaste
                // is checked.
                if (cmbSlipType.SelectedIndex == 0 || cmbSlipType.SelectedIndex == 4)
                {
                    sql = sql + GetWasteSQL();
                }
            }

            if (cmbSlipType.SelectedIndex == 0)
            {
                // With UNION ALL, the ORDER BY sorts the whole result by output column names. For
                // index 0, ind puts returns and negative lines (0) first, then waste detail lines
                // (1), then stock_edit rows (2).
                sql = sql + " ORDER BY ind, midx, seq  ";
            }
            else
            {
                sql = sql + " ORDER BY midx, seq  ";
            }
            if (searchLimitBox.IsChecked == true)
                sql = GVar.Db.MakeSqlLimit(sql, searchLimitBox.GetIntValue());

            // 테이블 생성 후 스프레드 시트에 바인딩
            if (m_dtTableDet != null)
            {
                m_dtTableDet.Dispose();
            }

            m_dtTableDet = GVar.Db.GetDataTable(sql);

            // Runs before binding and touches only stock_edit rows (ind 2), whose box, bowl and
            // piece columns arrive from SQL as 0.
            SetBoxBowlQtyCalc();//상자, 공, 낱개 수량 계산해서 넣기
            dataGrid1.ItemsSource = m_dtTableDet;

            // 기록수 표시
            RefreshDataCount();

            //viewreturnslip 컬럼 타입 변경
            SetColumnTypeChange();

            // An empty result shows a floating message. Focus moves to the grid only when rows
            // exist.
            if (m_dtTableDet.Rows.Count == 0)
            {
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
            }

            if (m_dtTableDet.Rows.Count > 0)
            {
                dataGrid1.View.Focus();
            }
        }

        /// <summary>
        /// 폐기완료 데이터 추가
        /// </summary>
        /// <returns></returns>
        private string GetWasteSQL()//내부출고(폐기)
        {
            string sql = string.Empty;

            // UNION ALL matches columns by position, so this SELECT must list the same columns in
            // the same order as GetSelectSql. That includes every add-on column: AddonBoxPrice,
            // AddonWms, AddonExpriation with its BUY extra, AddonLotManage and AddonForforeigner.
            // Fields that stock_edit does not have are filled with constants.
            sql = " UNION ALL ";
            // ind 2 marks these rows for every later handler. midx carries stock_edit.nidx, which
            // CancelMaster deletes by and the edit window receives as m_iEditNidx; seq is always
            // 0.
            sql += "SELECT 2 AS ind, m.nidx AS midx, 0 AS dealnum, m.dealdate, 0 AS seq, p.name, p.norm, m.qty";
            sql += " , m.price, (m.qty * m.price) AS tot_amt, 11 AS slip_type, m.pcode, m.scode, 0 AS sup_amt, 0 AS vat";
            sql += " , 0 AS tax_type, 0 AS charge_code, 0 AS box_qty, 0 AS bowl_qty, 0 AS pce_qty";
            // The remark is rebuilt for display. With dealdate D, a stored '폐기 - X' becomes
            // '((폐기완료)D)X', because both '폐기 - ' and any remaining '폐기' are removed.
            sql += " , 0 AS gcode, CONCAT('((폐기완료)', m.dealdate ,')', REPLACE(REPLACE(m.remarks, '폐기 - ', ''), '폐기', '')) AS remarks, 0 AS origin_midx, 0 AS origin_seq";
            sql += " , m.data_updater, 0 AS dc, m.data_updated, m.data_created, 0 AS savepoint, '자체 폐기' AS comp_name";
            sql += " , '자체 폐기' AS comp_alias, 0 AS ccode, '폐기' AS slip_name, p.code1 AS pcode1, p.code2 AS pcode2";
            sql += " , pc3.name AS prod_cate_name_l, pc2.name AS prod_cate_name_m, pc.name AS prod_cate_name_s";
            sql += " , '' AS consignee_name, '' AS consignee_zipcode, '' AS consignee_addr_m, '' AS consignee_addr_d";
            sql += " , '' AS consignee_telno, '' AS consignee_hpno, '' AS transport_msg, 0 AS freight_term, '' AS tracking_number, s.name as sname";
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                sql += " , 0 as box_price";
            }

            sql += ", 0 AS percentprice";
            if (GVar.ConfigDB.AddonWms)
            {
                sql += ", m.rcode, m.rccode";
            }
            sql += ", '' AS origin_slip_type";
            if (GVar.ConfigDB.AddonExpriation)
            {
                sql += ", NULL AS expriation_date";
                if (this.m_bizMode == BizMode.BUY)
                {
                    sql += ", NULL AS expriation_midx";
                }
            }

            if (GVar.ConfigDB.AddonLotManage)
            {
                sql += ", NULL AS lot_code";
            }

            sql += ", '' AS pricetype";
            sql += ", '' AS unit_det";
            sql += ", 0 AS data_creator";
            // Emitted as false, so SetColumnTypeChange turns it into a viewreturnslip of false for
            // these rows.
            sql += ", false AS viewreturnslip_temp";
            // 원가금액
            switch (i_CostAmt)
            {
                case 0:
                    sql += ", pd.buyprice ";
                    break;
                case 1:
                    sql += ", m.price ";
                    break;
            }
            sql += " AS cost_amt ";

            sql += ", p.packqty, p.bowlpackqty ";
            sql += ", m.ocode";

            // 원가계산금액
            switch (i_CostAmt)
            {
                case 0:
                    // Example: qty 3 with a buyprice of 1500 gives a tot_disposal_cost of 4500.
                    sql += ", m.qty * pd.buyprice AS tot_disposal_cost";
                    break;
                case 1:
                    sql += ", m.qty * m.price AS tot_disposal_cost";
                    break;
            }
            if (GVar.ConfigDB.AddonForforeigner)
            {
                sql += ", m.waste_type1, m.waste_type2";
            }

            // Category names come from three inner joins up the parent_code chain, so a product
            // without two category ancestors drops out of the result. product_d is joined on the
            // row's own office, unlike GetSelectSql, which uses the login office.
            sql += " FROM ((((((stock_edit AS m";
            sql += " INNER JOIN product_m AS p ON(p.code = m.pcode))";
            sql += " INNER JOIN product_category AS pc ON(p.prod_cate_code = pc.code))";
            sql += " INNER JOIN product_category AS pc2 ON(pc.parent_code = pc2.code))";
            sql += " INNER JOIN product_category AS pc3 ON(pc2.parent_code = pc3.code))";
            sql += " INNER JOIN storehouses AS s ON (m.scode = s.code))";
            sql += " INNER JOIN product_d AS pd ON (p.code = pd.pcode ";
            sql += " AND m.ocode = pd.ocode";
            sql += " ))";
            // Only stock_edit rows whose remarks begin with '폐기' count as waste entries.
            sql += " WHERE m.remarks LIKE '폐기%'";

            //상품 WHERE 조건절 추가
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    sql = sql + " AND m.pcode = " + fbProduct.Code;
                }
            }
            else
            {
                sql += string.Format(" AND m.pcode {0}", fbProduct.ResultMutiCode);
            }

            //지사 WHERE조건절 추가
            if (cmbOffice.SelectedIndex > 0)
            {
                sql += string.Format(" AND m.ocode = {0}", cmbOffice.SelectedValue);
            }

            //관리자가 아니면 ocode가 사용자 지점코드와 일치된 것만 검색한다
            if (!GVar.LoginUser.IsAdmin)
            {
                sql += string.Format(" AND m.ocode = {0}", GVar.LoginUser.OfficeCode);
            }

            sql += string.Format(" AND m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);

            //실거래처 where조건절 추가 2017-09-13
            if (GVar.ConfigDB.AddonMarsaYn && fbCustomers_Cust.Code != "" && fbCustomers_Cust.Code != null)
            {
                sql = sql + " AND p.cust_buy_code = " + fbCustomers_Cust.Code;
            }

            //상품분류 조건절 추가
            if (cmbProductCategory.SelectedIndex > 0)
            {
                sql = sql + " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue + "%'";
            }
            //FOR 저팬 추가 2017-09-20
            if (GVar.ConfigDB.AddonForforeigner)
            {
                string searchText = this.GetSearchText();

                if (searchText != String.Empty)
                {
                    // removeWaste strips the same prefix text as the displayed remark, so search
                    // type 1 looks at the remark body without its '폐기' prefix. Index 0, and any
                    // value outside 1 to 3, searches the remark, waste_type1 and waste_type2
                    // together.
                    string removeWaste = "REPLACE(REPLACE(m.remarks, '폐기 - ', ''), '폐기', '')";
                    switch (this.cmbSearchType.SelectedIndex)
                    {
                        case 1:
                            sql = sql + " AND " + removeWaste + " LIKE '%" + searchText + "%'";
                            break;
                        case 2:
                            sql = sql + " AND m.waste_type1 LIKE '%" + searchText + "%'";
                            break;
                        case 3:
                            sql = sql + " AND m.waste_type2 LIKE '%" + searchText + "%'";
                            break;
                        default:
                            sql = sql + " AND (" + removeWaste + " LIKE '%" + searchText + "%' OR m.waste_type1 LIKE '%" + searchText + "%' OR m.waste_type2 LIKE '%" + searchText + "%')";
                            break;
                    }
                }
            }

            return sql;

        }

        /// <summary>
        /// Trims the search box, then doubles backslashes and single quotes so the text stays
        /// inside a quoted LIKE literal. For example, O'Brien becomes O''Brien and a\b becomes
        /// a\\b.
        /// </summary>
        private string GetSearchText() //For japan
        {
            return this.txtSearchText.Text.Trim().Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// grid 스프레드에 보일 sql 생성하기
        /// </summary>
        /// <param name="index">
        ///     -1 : 전체(반품, 정상출고 음수)
        ///     0 : 정상출고(음수)
        ///     10 : 반품
        ///     11 : 폐기
        /// </param>
        /// <returns></returns>
        private string GetSelectSql(int index)
        {

            string sql = String.Empty;
            // ind is 0 for -1, 0 and 10, and 1 for 11. DataQuery sorts on it, and the handlers use
            // it to tell detail lines from stock_edit rows, which carry 2.
            switch (index)
            {
                case 10:
                case 0:
                case -1:
                    sql += "SELECT 0 AS ind, m.midx, m.dealnum, m.dealdate, d.seq";
                    break;
                case 11:
                    sql += "SELECT 1 AS ind, m.midx, m.dealnum, m.dealdate, d.seq";
                    break;
            }
            sql += ", d.pname, d.pnorm, d.qty, d.price, d.tot_amt";
            sql += ", d.slip_type, d.pcode, d.scode, d.sup_amt, d.vat";
            sql += ", d.tax_type, d.charge_code, d.box_qty, d.bowl_qty, d.pce_qty ";
            sql += ", d.gcode, d.remarks, d.origin_midx, d.origin_seq, d.data_updater";
            sql += ", d.dc, d.data_updated, d.data_created, d.savepoint";
            sql += ", c.comp_name, c.comp_alias, c.code as ccode";
            switch (index)
            {
                case 10:
                case 0:
                case -1:
                    // slip_name labels slip_type 10 as '반품', 11 as '폐기' and anything else as '일반',
                    // using the SQL IF function.
                    sql += ", IF(d.slip_type = " + 10 + ", '반품', '일반') AS slip_name";
                    break;
                case 11:
                    sql += ", IF(d.slip_type = " + 11 + ", '폐기', '일반') AS slip_name";
                    break;
            }
            sql += ", p.code1 AS pcode1, p.code2 AS pcode2";
            sql += ", pc3.name AS prod_cate_name_l, pc2.name AS prod_cate_name_m, pc.name AS prod_cate_name_s";
            sql += ", d.consignee_name, d.consignee_zipcode, d.consignee_addr_m, d.consignee_addr_d, d.consignee_telno, d.consignee_hpno";
            sql += ", d.transport_msg, d.freight_term, d.tracking_number";
            sql += ", s.name as sname";
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                sql += ", d.box_price";
            }

            sql += ", d.percentprice";

            if (GVar.ConfigDB.AddonWms)
            {
                sql += ", d.rcode, d.rccode";
            }

            sql += ", d.origin_slip_type";

            if (GVar.ConfigDB.AddonExpriation)
            {
                sql += ", d.expriation_date";
                if (this.m_bizMode == BizMode.BUY)
                {
                    sql += ", d.expriation_midx";
                }
            }

            if (GVar.ConfigDB.AddonLotManage)
            {
                sql += ",  d.lot_code";
            }

            sql += ", d.pricetype";
            sql += ", d.unit_det";
            sql += ", d.data_creator";
            // Read under a temporary name. SetColumnTypeChange later converts it into the bool
            // viewreturnslip column.
            sql += ", d.viewreturnslip AS viewreturnslip_temp";

            // 0 takes the buy price from product_d and 1 takes the line's own cost_self.
            // GetWasteSQL mirrors this choice.
            switch (i_CostAmt)
            {
                case 0:
                    sql += ", pd.buyprice ";
                    break;
                case 1:
                    sql += ", d.cost_self ";
                    break;
            }
            sql += " AS cost_amt ";

            sql += ", p.packqty, p.bowlpackqty ";

            sql += ", m.ocode";

            // 원가계산금액
            switch (i_CostAmt)
            {
                case 0:
                    sql += ", d.qty * pd.buyprice AS tot_disposal_cost";
                    break;
                case 1:
                    sql += ", d.qty * d.cost_self AS tot_disposal_cost";
                    break;
            }
            if (GVar.ConfigDB.AddonForforeigner)
            {
                sql += ", '' AS waste_type1, '' AS waste_type2";
            }

            // Eight opening parentheses are closed one per fixed join (d, c, p, pc, pc2, pc3, s,
            // pd). The optional office_x_office join neither opens nor closes a level, so adding a
            // fixed join means changing the count.
            sql += " FROM ((((((((" + m_mstTable + " AS m";
            sql += " INNER JOIN " + m_detTable + " as d ON (m.midx = d.midx))";
            sql += " INNER JOIN customers as c ON (m.ccode = c.code))";
            sql += " INNER JOIN product_m as p ON (d.pcode = p.code))";
            sql += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";
            sql += " INNER JOIN product_category AS pc2 ON (pc.parent_code = pc2.code))";
            sql += " INNER JOIN product_category AS pc3 ON (pc2.parent_code = pc3.code))";

            if (GVar.ConfigDB.AddonOfficesDirector) // 지점장 차단
                sql += " INNER JOIN office_x_office ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + ")";

            sql += " INNER JOIN storehouses AS s ON (d.scode = s.code))";
            // product_d is matched on the login office, so cost_amt is that office's buy price
            // whichever office the line belongs to.
            sql += " INNER JOIN product_d AS pd ON (d.pcode = pd.pcode AND pd.ocode = " + GVar.LoginUser.OfficeCode + "))";

            // -1 keeps slip_type 10, or slip_type 0 with a negative qty. 0 keeps only the negative
            // normal lines, 10 keeps returns and 11 keeps waste.
            switch (index)
            {

                case -1: //전체
                    sql += " WHERE (d.slip_type = " + 10;
                    sql += " OR (d.slip_type = " + 0 + " AND d.qty < 0))"; //정상출고 + 마이너스
                    break;

                case 0: //정상출고
                    sql += " WHERE (d.slip_type = " + 0 + " AND d.qty < 0)";
                    break;

                case 10: //반품
                    sql += " WHERE (d.slip_type = " + 10 + ")";
                    break;

                case 11: //폐기
                    sql += " WHERE (d.slip_type = " + 11 + ")";
                    break;

            }
            if (GVar.ConfigDB.AddonMelsavia)
            {
                // With AddonMelsavia, only masters whose signup_ing is 0 are kept.
                sql += " AND m.signup_ing = 0";
            }
            return sql;
        }


        /// <summary>
        /// 스프레드 카운트를 갱신하기
        /// </summary>
        private void RefreshDataCount()
        {
            // Counts are shown with thousands separators; for example, 12345 becomes 12,345.
            int allCount = m_dtTableDet.Rows.Count;
            int activeCount = dataGrid1.SelectedItems.Count;

            txtDataCntAll.Text = allCount.ToString("#,##0");
            txtDataCntActive.Text = activeCount.ToString("#,##0");
        }

        /// <summary>
        /// 마감일자1 보다 거래일자가 큰지 검사한다.
        /// </summary>
        /// <returns></returns>
        private bool isCloseDataCheck()
        {
            int row = 0;
            foreach (var drv in dataGrid1.SelectedItems)
            {
                // Returns true, meaning the action is blocked, at the first selected row dated on
                // or before LastClosingDate; equal dates count as closed. The message gives that
                // row's 1-based position within the selection, so the third selected row reports
                // 3. dealdate is cast directly, so it must hold a DateTime.
                if (DateTime.Compare((DateTime)((DataRowView)drv)["dealdate"], GVar.ConfigDB.LastClosingDate) <= 0)
                {
                    string strMsg = string.Empty;
                    int nRow = row + 1;

                    strMsg = Properties.Resources.Str05317 + "\n";
                    strMsg += Properties.Resources.Str00197 + " " + string.Format("{0:yyyy-MM-dd}", GVar.ConfigDB.LastClosingDate) + "\n";
                    strMsg += Properties.Resources.Str05318 + " " + nRow + " " + Properties.Resources.Str00694;

                    MessageBox.Show(strMsg, GMod.GetApplicationProductName());

                    return true;
                }
                row++;
            }

            return false;
        }


        /// <summary>
        /// Marks the selected detail lines as self-waste. It checks the selection, the closing date
        /// and isWasteDataCheck(1), copies the rows, changes and saves each one, then re-queries.
        /// </summary>
        private void btnWaste_Click(object sender, RoutedEventArgs e)
        {
            if (null == dataGrid1.SelectedItems || dataGrid1.SelectedItems.Count == 0) return;

            if (isCloseDataCheck()) return;//마감일자1 이전은 저장과 삭제 차단하기

            if (!isWasteDataCheck(1)) return;//선택한 내역 중 새로고침이 불가능한 내용이 있는지 체크

            // Sets KeyField and KeyField2 as the table's primary key, so Rows.Find can locate each
            // selected grid row in m_dtTableDet by its key values.
            GVar.Db.CreateTablePrimaryKey(m_dtTableDet, new[] { m_dbDet.KeyField, m_dbDet.KeyField2 });

            DataTable dtSelected;
            // With every row selected, the whole table is copied; otherwise the schema is cloned
            // and each found row is imported. Either way the edits below act on copies, not on the
            // rows the grid shows.
            if (dataGrid1.SelectedItems.Count == m_dtTableDet.Rows.Count)
            {
                dtSelected = m_dtTableDet.Copy();
            }
            else
            {
                dtSelected = m_dtTableDet.Clone();
                foreach (DataRowView selected in dataGrid1.SelectedItems)
                {
                    Object[] findKeyValue = new[] { selected[m_dbDet.KeyField], selected[m_dbDet.KeyField2] };
                    dtSelected.ImportRow(m_dtTableDet.Rows.Find(findKeyValue));
                }
            }

            foreach (DataRow rowDet in dtSelected.Rows)
            {
                // The master row is read fresh from m_mstTable by midx. Only its data_updater
                // changes before UpdateRow saves it together with the detail row.
                var rowMst = GVar.Db.GetDataRow(m_mstTable, "midx", rowDet["midx"].ToString(), true);
                // 수정내용 저장
                rowMst["data_updater"] = GVar.LoginUser.UserCode;
                
                // origin_slip_type is set only when empty, so the first recorded type survives any
                // number of waste and cancel cycles. A return with slip_type 10 keeps origin 10,
                // and that is the value CancelMaster restores.
                if (string.IsNullOrEmpty(rowDet["origin_slip_type"].ToString()))
                {
                    rowDet["origin_slip_type"] = rowDet["slip_type"];
                }
                rowDet["slip_type"] = 11; // 폐기로 바꿔준다
                rowDet["data_updater"] = GVar.LoginUser.UserCode;
                // The marker has the form ((M)D C), where M is the Str10092 text, D is today's
                // date and C is comp_name. An empty remark gets the marker alone. A remark that
                // already holds an older marker at a position above 0 is cut there first, so the
                // new marker replaces the old one; if the cut leaves nothing, only the marker is
                // written.
                if (string.IsNullOrEmpty(rowDet["remarks"].ToString()))
                {
                    rowDet["remarks"] = string.Format("(({0}){1} {2})", Properties.Resources.Str10092, DateTime.Now.ToString("yyyy-MM-dd"), rowDet["comp_name"]);
                }
                else
                {
                    int selfWasteIndex = rowDet["remarks"].ToString().IndexOf(string.Format("(({0})", Properties.Resources.Str10092));
                    if (selfWasteIndex > 0)
                    {
                        rowDet["remarks"] = rowDet["remarks"].ToString().Substring(0, selfWasteIndex);
                    }

                    if (string.IsNullOrEmpty(rowDet["remarks"].ToString()))
                    {
                        rowDet["remarks"] = string.Format("(({0}){1} {2})", Properties.Resources.Str10092, DateTime.Now.ToString("yyyy-MM-dd"), rowDet["comp_name"]);
                    }
                    else
                    {
                        rowDet["remarks"] = string.Format("{0} (({1}){2} {3})", rowDet["remarks"].ToString(), Properties.Resources.Str10092, DateTime.Now.ToString("yyyy-MM-dd"), rowDet["comp_name"]);
                    }
                }
                
                // Rows are saved one at a time. The first failed UpdateRow ends the handler with
                // no message and no re-query, and rows saved before it keep their changes.
                if (m_dbDet.UpdateRow(rowDet, rowMst, true, DataInputPath.NONE) == false)
                {
                    return;
                }
            }

            // Str05319 is formatted with the number of rows processed. The re-query then shows the
            // new slip types and remarks.
            System.Windows.MessageBox.Show(string.Format(Properties.Resources.Str05319, dtSelected.Rows.Count), GMod.GetApplicationProductName());
            DataQuery();//데이터 재조회
        }

        private void dataGrid1_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            int activeCount = dataGrid1.SelectedItems.Count;
            txtDataCntActive.Text = activeCount.ToString("#,##0");
        }

        /// <summary>
        /// 마우스 클릭후 체크박스 카운드 세기 위해
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGrid1_MouseUp(object sender, MouseButtonEventArgs e)
        {
            int activeCount = dataGrid1.SelectedItems.Count;
            txtDataCntActive.Text = activeCount.ToString("#,##0");
        }

        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            // On OK the grid is unbound, while m_dtTableDet still holds the last result.
            var win = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            win.Owner = this.Owner;
            bool? dialogResult = win.ShowDialog();

            if (dialogResult == true)
            {
                dataGrid1.ItemsSource = null;
            }
        }

        private void cmbProductCategory_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
        }

        private void cmbSlipType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

        }

        private void btnSelfWaste_Click(object sender, RoutedEventArgs e)
        {
            // The single-entry save window gets the current mode, and the list is re-queried only
            // when it closes with OK.
            var win = new ProductWasteSaveWindow(m_bizMode);
            win.ShowDialog();

            if (win.DialogResult == true)
            {
                DataQuery();//데이터 조회
            }
        }

        /// <summary>
        /// 자체폐기 다중체크 등록 창 호출
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSelfWasteMulti_Click(object sender, RoutedEventArgs e)
        {
            // The multi-entry window is opened without a mode; as above, the list is re-queried
            // only on OK.
            var win = new ProductWasteMultiSaveWindow();
            win.ShowDialog();

            if (win.DialogResult == true)
            {
                DataQuery();//데이터 조회
            }
        }

        /// <summary>
        /// 선택한 내역 폐기 등록
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSelectWaste_Click(object sender, RoutedEventArgs e)
        {
            // Exactly one row must be selected, so the loop copies that single row into
            // m_SaveParams. Qty is negated: a line with qty −5 gives a waste qty of 5. stock_edit
            // rows supply ccode 0 and seq 0. The window gets the parameters through m_parms, and
            // no re-query follows it.
            if (dataGrid1.SelectedItems.Count != 1) return;

            if (dataGrid1.SelectedItems != null)
            {
                foreach (DataRowView drSelectRow in dataGrid1.SelectedItems)
                {
                    m_SaveParams.WasteDate = Convert.ToDateTime(drSelectRow["dealdate"]);
                    m_SaveParams.Scode = Convert.ToInt32(drSelectRow["scode"]);
                    m_SaveParams.Ccode = Convert.ToInt32(drSelectRow["ccode"]);
                    m_SaveParams.Sname = drSelectRow["sname"].ToString();
                    m_SaveParams.Pcode = Convert.ToInt32(drSelectRow["pcode"]);
                    m_SaveParams.Pname = drSelectRow["pname"].ToString();
                    m_SaveParams.Price = Convert.ToDouble(drSelectRow["price"]);
                    m_SaveParams.Qty = Convert.ToDouble(drSelectRow["qty"]) * -1;
                    m_SaveParams.Sale_midx = Convert.ToInt32(drSelectRow["midx"]);
                    m_SaveParams.Sale_seq = Convert.ToInt32(drSelectRow["seq"]); 
                }
               
            }

            var win = new ProductWasteSaveWindow(m_bizMode){m_parms = m_SaveParams};
            win.ShowDialog();
        }
        /// <summary>
        /// Handles a left double-click in one of two ways. With AddonForforeigner, a stock_edit row
        /// (ind 2) passes the closing-date check, then opens ProductWasteSaveWindow in edit mode on
        /// its nidx and re-queries on OK. With AddonMarsaYn, any other row opens a sale screen for
        /// its customer and date.
        /// </summary>
        private void tableView1_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left) return;

            if (GVar.ConfigDB.AddonForforeigner)
            {
                DataRowView drSelected = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;

                if (drSelected != null && int.Parse(drSelected["ind"].ToString()) == 2)
                {
                    if (isCloseDataCheck()) return;//마감일자1 이전은 저장과 삭제 차단하기

                    var win = new ProductWasteSaveWindow(m_bizMode)
                    {
                        m_iEditNidx = Convert.ToInt32(drSelected["midx"])
                    };
                    win.ShowDialog();

                    if (win.DialogResult == true)
                    {
                        DataQuery();//데이터 조회
                    }
                    return;
                }
            }

            if (GVar.ConfigDB.AddonMarsaYn)
            {
                DataRowView dv = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;
                if (int.Parse(dv["ind"].ToString()) != 2)
                {
                    MdiChildCommon win;
                    // The PC setting "매출전표등록방식" picks SaleManageUC for "0" and SaleSaveUC2
                    // otherwise. Both get BizMode.SALE even when this screen runs in BUY mode. A
                    // row with an empty dealdate or a ccode of 0 opens nothing.
                    if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
                    {
                        SaleManageUC.Params param = new SaleManageUC.Params();

                        if (dv["dealdate"].ToString() == String.Empty)
                        {
                            return;
                        }
                        if (int.Parse(dv["ccode"].ToString()) == 0)
                        {
                            return;
                        }

                        // DealYearMonth receives the full dealdate text as produced by ToString.
                        // The customer name is read from comp_name or comp_alias, depending on the
                        // customer finder's "거래처검색_상호명보기" setting.
                        param.DealYearMonth = dv["dealdate"].ToString();
                        param.CustomerCode = int.Parse(dv["ccode"].ToString());

                        IConfigManager cfgForm2 = GMod.GetUserConfig("CustomersFindWindow");
                        if (bool.Parse(cfgForm2.GetValue("거래처검색_상호명보기", false.ToString())))
                        {
                            param.CustomerName = GVar.Db.GetMaxData("customers", "comp_name", "code = " + param.CustomerCode.ToString());
                        }
                        else
                        {
                            param.CustomerName = GVar.Db.GetMaxData("customers", "comp_alias", "code = " + param.CustomerCode.ToString());
                        }

                        win = new SaleManageUC(BizMode.SALE,param);
                    }
                    else
                    {
                        SaleSaveUC2.Params param = new SaleSaveUC2.Params();

                        if (dv["dealdate"].ToString() == String.Empty)
                        {
                            return;
                        }
                        if (int.Parse(dv["ccode"].ToString()) == 0)
                        {
                            return;
                        }

                        param.DealYearMonth = dv["dealdate"].ToString();
                        param.CustomerCode = int.Parse(dv["ccode"].ToString());

                        IConfigManager cfgForm2 = GMod.GetUserConfig("CustomersFindWindow");
                        if (bool.Parse(cfgForm2.GetValue("거래처검색_상호명보기", false.ToString())))
                        {
                            param.CustomerName = GVar.Db.GetMaxData("customers", "comp_name", "code = " + param.CustomerCode.ToString());
                        }
                        else
                        {
                            param.CustomerName = GVar.Db.GetMaxData("customers", "comp_alias", "code = " + param.CustomerCode.ToString());
                        }

                        win = new SaleSaveUC2(BizMode.SALE, param);
                    }

                    if (win != null)
                    {
                        var mainWindow = (MainWindow)System.Windows.Application.Current.MainWindow;
                        mainWindow.MdiChildClose(win);
                        mainWindow.MdiChildShow(win, false, true);
                    }
                }
            }
            
        }
        
        /// <summary>
        /// CustFindBox 자동 조회되도록 변경 20171113 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void fbCustomers_Cust_AfterFind(object sender, bool succ)
        {
            // As with the other customer finder, only a successful find triggers a new query.
            if (succ == false) return;
            btnQuery.PerformClick();
        }
        /// <summary>
        /// 폐기 취소시키는 부분
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnWasteCancel_Click(object sender, RoutedEventArgs e)
        {
            if (dataGrid1.SelectedItems == null || dataGrid1.SelectedItems.Count == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04308);
                return;
            }

            if (isCloseDataCheck()) return;//마감일자1 이전은 저장과 삭제 차단하기

            if (!isWasteDataCheck(2)) return;//선택한 내역 중 새로고침이 불가능한 내용이 있는지 체크

            // The confirmation shows the number of selected rows. Answering No stops before
            // anything is changed.
            if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str10170, dataGrid1.SelectedItems.Count)) == MessageBoxResult.No) return;

            // Copies the rows the same way as btnWaste_Click. CancelMaster does the writes; if it
            // fails, MSG_SAVE_FAIL is shown and no re-query runs.
            GVar.Db.CreateTablePrimaryKey(m_dtTableDet, new[] { m_dbDet.KeyField, m_dbDet.KeyField2 });

            DataTable dtSelected;
            if (dataGrid1.SelectedItems.Count == m_dtTableDet.Rows.Count)
            {
                dtSelected = m_dtTableDet.Copy();
            }
            else
            {
                dtSelected = m_dtTableDet.Clone();
                foreach (DataRowView selected in dataGrid1.SelectedItems)
                {
                    Object[] findKeyValue = new[] { selected[m_dbDet.KeyField], selected[m_dbDet.KeyField2] };
                    dtSelected.ImportRow(m_dtTableDet.Rows.Find(findKeyValue));
                }
            }

            if (!CancelMaster(dtSelected))
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL, GMod.GetApplicationProductName());
                return;
            }

            MessageBox.Show(Properties.Resources.Str10172, GMod.GetApplicationProductName());

            DataQuery();//데이터 재조회
        }

        private bool CancelMaster(DataTable dtDetCancelClone)
        {
            string sql = string.Empty;

            foreach (DataRow rowDet in dtDetCancelClone.Rows)
            {
                var rowMst = GVar.Db.GetDataRow(m_mstTable, "midx", rowDet["midx"].ToString(), true);

                // Detail lines (ind 0 or 1) get their slip_type back from origin_slip_type and the
                // marker cut from remarks, then are saved with their master. stock_edit rows (ind
                // 2) are deleted by nidx, and their qty is returned to stock_current. The master
                // lookup above runs for every row, using midx.
                switch (int.Parse(rowDet["ind"].ToString()))
                {
                    case 0:
                    case 1:

                        // 수정내용 저장
                        rowMst["data_updater"] = GVar.LoginUser.UserCode;
                        if (!string.IsNullOrEmpty(rowDet["origin_slip_type"].ToString()))
                        {
                            // origin_slip_type itself is left in place, so a later waste keeps the
                            // same original type.
                            rowDet["slip_type"] = rowDet["origin_slip_type"];
                            rowDet["data_updater"] = GVar.LoginUser.UserCode;
                        }
                        if (!string.IsNullOrEmpty(rowDet["remarks"].ToString()))
                        {
                            int selfWasteIndex = rowDet["remarks"].ToString().IndexOf(string.Format("(({0})", Properties.Resources.Str10092));
                            // Unlike btnWaste_Click, a marker at position 0 is cut as well. A
                            // remark made only of the marker becomes empty, and text followed by
                            // the marker keeps its text with the separating space.
                            if (selfWasteIndex > -1)
                            {
                                rowDet["remarks"] = rowDet["remarks"].ToString().Substring(0, selfWasteIndex);
                            }
                        }

                        if (m_dbDet.UpdateRow(rowDet, rowMst, true, DataInputPath.NONE) == false)
                        {
                            return false;
                        }
                        break;

                    case 2:
                        sql = string.Empty;

                        sql = "DELETE FROM stock_edit ";
                        sql += string.Format(" WHERE nidx = {0} ", rowDet["midx"].ToString());

                        // A delete that removes no row counts as failure and stops the loop; rows
                        // handled earlier keep their changes.
                        if (GVar.Db.ExecuteNonQuery(sql) <= 0)
                        {
                            return false;
                        }

                        // 현재고수량 증가
                        if (Convert.ToInt32(GVar.Db.ExecuteScalar("SELECT COUNT(*) FROM stock_current WHERE pcode = " + rowDet["pcode"] + " AND ocode = " + rowDet["ocode"] + " AND scode = " + rowDet["scode"])) > 0)
                        {
                            sql = "";
                            sql = " UPDATE stock_current";
                            sql = sql + " SET qty = qty +" + (-1 * Convert.ToDouble(rowDet["qty"])).ToString();
                            sql = sql + ", data_updated = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "'";
                            sql = sql + " WHERE pcode = " + rowDet["pcode"].ToString();
                            sql = sql + " AND ocode = " + rowDet["ocode"];
                            sql = sql + " AND scode = " + rowDet["scode"];
                                
                            // As with the delete, an update that touches no row returns false.
                            if (GVar.Db.ExecuteNonQuery(sql) <= 0)
                            {
                                return false;
                            }
                        }
                        break;
                }
            }
            return true;


        }

        /// <summary>
        /// 폐기를 처리 할 수 있는지 체크한다. 
        /// </summary>
        /// <param name="check_type">
        /// 1 : 폐기
        /// 2 : 폐기취소
        /// 3 : 반품숨김
        /// </param>
        /// <returns></returns>
        private bool isWasteDataCheck(int check_type)
        {
            // Holds the position of the marker found in remarks, or -1 while none has been found.
            int nIndexwaste = -1; //스트링 파싱을 위해
            // Holds the viewreturnslip value of the first selected row for check 3, so every other
            // row can be compared with it.
            bool? tempViewreturnslip; //숨김표시 체크 여부 체크 2018. 04. 05
            tempViewreturnslip = null;

            foreach (DataRowView drv in dataGrid1.SelectedItems)
            {
                switch (check_type)
                {
                    case 1: //폐기 버튼눌렀을때 체크 사항
                        if (!string.IsNullOrEmpty(drv["remarks"].ToString())) nIndexwaste = drv["remarks"].ToString().IndexOf(string.Format("(({0})", Properties.Resources.Str10092));

                        // Type 1 rejects stock_edit rows and detail lines already marked as
                        // self-waste, meaning slip_type 11 with the marker. A waste line without
                        // the marker, and any other slip type, passes.
                        if ((drv["slip_type"].ToString() == "11" && nIndexwaste >= 0) || drv["ind"].ToString() == "2")
                        {
                            MsgBox.ShowInformation(Properties.Resources.Str08182);
                            return false;
                        }
                        break;

                    case 2: //폐기 취소버튼눌렀을때 체크 사항
                        // Type 2 checks detail lines only. Each needs an origin_slip_type and must
                        // be slip_type 11 with the marker; stock_edit rows (ind 2) pass without
                        // checks.
                        if (drv["ind"].ToString() != "2")
                        {
                            if (string.IsNullOrEmpty(drv["origin_slip_type"].ToString()))
                            {
                                MsgBox.ShowInformation(Properties.Resources.Str10173);
                                return false;
                            }

                            if (!string.IsNullOrEmpty(drv["remarks"].ToString())) nIndexwaste = drv["remarks"].ToString().IndexOf(string.Format("(({0})", Properties.Resources.Str10092));

                            // By operator precedence this reads (11 and no marker) or (not 11), so
                            // only marked waste lines get through.
                            if (drv["slip_type"].ToString() == "11" && nIndexwaste < 0 || drv["slip_type"].ToString() != "11")
                            {
                                MsgBox.ShowInformation(Properties.Resources.Str10171);
                                return false;
                            }
                        }
                        break;
                    case 3: //숨김 버튼눌렀을때 체크 사항
                        // Type 3 accepts only ind 0 lines, and all selected rows must share the
                        // same viewreturnslip value. For example, a selection with one hidden row
                        // and one shown row is refused.
                        if (drv["ind"].ToString() != "0")
                        {
                            MsgBox.ShowInformation("반품된 내역만 처리할 수 있습니다.");
                            return false;
                        }

                        if (tempViewreturnslip == null)
                        {
                            // The cast needs the bool viewreturnslip column, which exists only
                            // after SetColumnTypeChange has run on a non-empty result.
                            tempViewreturnslip = (bool)drv["viewreturnslip"];
                        }
                        else if (tempViewreturnslip != (bool)drv["viewreturnslip"])
                        {
                            MsgBox.ShowInformation("선택된 항목 중 숨김여부 값이 다른 값이 있습니다.\n동일한 값으로 다시 선택해주십시오.");
                            return false;
                        }
                        break;
                }

            }


            return true;


        }
        #endregion
        /// <summary>
        /// 반품 클릭합 기능
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnviewreturn_Click(object sender, RoutedEventArgs e)
        {

            if (dataGrid1.SelectedItems == null || dataGrid1.SelectedItems.Count == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04308);
                return;
            }

            if (!isWasteDataCheck(3)) return;//선택한 내역 중 진행이 불가능한 내용이 있는지 체크

            // isWasteDataCheck(3) ensured that all selected rows share one value, so the selected
            // item stands for all of them. True offers to unhide and false offers to hide.
            bool ViewState = (bool)(dataGrid1.SelectedItem as DataRowView)["viewreturnslip"];

            if (MsgBox.ShowYesNo("선택한 반품건을 " + (ViewState ? "숨김제외" : "숨김") + "처리하시겠습니까?") == MessageBoxResult.No)
            {
                return;
            }
            // The closing-date check runs only after the user has confirmed.
            if (isCloseDataCheck()) return;//마감일자1 이전은 저장과 삭제 차단하기

            // On success, RefreshSheetRow re-queries and restores focus. On failure, a plain
            // message box is shown and no re-query happens.
            if (UpdateViewReturnSlip())
            {
                RefreshSheetRow();

                MjWpfForms.FloatMsg.Show("정상적으로 저장되었습니다.", this.Owner);
            }
            else
            {
                System.Windows.MessageBox.Show("처리 중 오류가 발생하였습니다.", "확인");
            }
        }
        /// <summary>
        /// viewreturnslip_temp 값을 bool 타입의 viewreturnslip 컬럼으로 바꿔줌
        /// 2018. 04. 04
        /// </summary>
        private void SetColumnTypeChange()
        {
            // The early return also matters because CopyToDataTable throws on a sequence with no
            // rows.
            if (m_dtTableDet == null || m_dtTableDet.Rows.Count == 0) return;


            // The column is added to the table the grid is bound to. RowChange then fills it row
            // by row from viewreturnslip_temp.
            DataColumn colview = new DataColumn("viewreturnslip", typeof(bool));
            colview.DefaultValue = false;
            m_dtTableDet.Columns.Add(colview);

            var query = from row in m_dtTableDet.AsEnumerable()
                        select RowChange(row);

            if (query != null)
                m_dtTableDet = query.ToList().CopyToDataTable<DataRow>();

            m_dtTableDet.Columns.Remove("viewreturnslip_temp");

        }

        /// <summary>
        /// Null일때 false로 컨버전 해줌
        /// bool이 null 인건 없겠지만 혹시 모르니까
        /// 2018. 04. 04
        /// </summary>
        private DataRow RowChange(DataRow row)
        {
            // Any non-zero value becomes true and DBNull becomes false. For example, 1 gives true,
            // while 0 and the false emitted for stock_edit rows both give false. The row is
            // changed in place and returned to the query.
            if (!Convert.IsDBNull(row["viewreturnslip_temp"]))
            {
                row["viewreturnslip"] = Convert.ToInt32(row["viewreturnslip_temp"]) == 0 ? false : true;
            }
            else
            {
                row["viewreturnslip"] = false;
            }
            return row;
        }

        /// <summary>
        /// 반품숨김 update
        /// 2018. 04. 04
        /// </summary>
        /// <returns>업데이트 성공 여부</returns>
        private bool UpdateViewReturnSlip()
        {

            GVar.Db.CreateTablePrimaryKey(m_dtTableDet, new[] { m_dbDet.KeyField, m_dbDet.KeyField2 });

            DataTable dtSelected;
            if (dataGrid1.SelectedItems.Count == m_dtTableDet.Rows.Count)
            {
                dtSelected = m_dtTableDet.Copy();
            }
            else
            {
                dtSelected = m_dtTableDet.Clone();
                foreach (DataRowView selected in dataGrid1.SelectedItems)
                {
                    object[] findKeyValue = new[] { selected[m_dbDet.KeyField], selected[m_dbDet.KeyField2] };
                    dtSelected.ImportRow(m_dtTableDet.Rows.Find(findKeyValue));
                }
            }


            // The toggle works on the grid's own rows, one at a time. Each row's viewreturnslip
            // flips and is written together with its re-read master. The first failed UpdateRow
            // returns false, and rows written before it stay written.
            foreach (var drv in dataGrid1.SelectedItems)
            {
                DataRow Sheet_row = (drv as DataRowView).Row;
                var rowMst = GVar.Db.GetDataRow(m_mstTable, "midx", Sheet_row["midx"].ToString(), true);
                rowMst["data_updater"] = GVar.LoginUser.UserCode;
                Sheet_row["data_updater"] = GVar.LoginUser.UserCode;
                // Example: a shown return (false) is written as 1 and a hidden one (true) as 0,
                // via GMod.ConvertToInt.
                Sheet_row["viewreturnslip"] = GMod.ConvertToInt(!Convert.ToBoolean(Sheet_row["viewreturnslip"])); // true,false는 int로 처리 못하기때문에 int로 컨버팅

                if (m_dbDet.UpdateRow(Sheet_row, rowMst, true, DataInputPath.NONE) == false)//디비에 날려줌
                {
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// 숨김여부 체크해서 저장해두기
        /// </summary>
        private void chkHideReturnSlip_Click(object sender, RoutedEventArgs e)
        {
            // Stores the checkbox state under the same key InitControls reads, then re-queries so
            // the filter takes effect.
            m_cfgForm.SetValue("폐기등록관리_반품건숨김제외", this.chkHideReturnSlip.IsChecked.ToString());
            btnQuery.PerformClick();
        }

        /// <summary>
        /// 셀렉트된 행 , 포커스 된 행 체크해두었다가 리프레쉬 하자
        /// </summary>
        private void RefreshSheetRow()
        {
            // The selected row handles are captured before the re-query, because DataQuery
            // replaces the rows they point to.
            int[] selectedHandles = dataGrid1.GetSelectedRowHandles();//인덱스 번호반환
            foreach (int rowHandle in dataGrid1.GetSelectedRowHandles())
            {
                // On the first pass the re-query runs. If rows are present, focus goes to the last
                // previously selected handle when a row still exists there, otherwise to the last
                // row, and the method returns. Example: with handles 3 and 7 and only 5 rows after
                // the re-query, focus goes to handle 4. Only an empty result continues the loop,
                // which unselects the handle and re-queries again.
                DataQuery();
                if (m_dtTableDet != null && m_dtTableDet.Rows.Count > 0)
                {
                    if (dataGrid1.GetRow(selectedHandles[selectedHandles.Length - 1]) != null)//이 경우는 행이 변하지 않았음
                    {
                        dataGrid1.View.FocusedRowHandle = selectedHandles[selectedHandles.Length - 1];//포커스 조정
                        return;
                    }
                    dataGrid1.View.FocusedRowHandle = m_dtTableDet.Rows.Count - 1;//이 경우는 마지막 행으로 포커스를 줘야한다
                    return;
                }
                else
                {
                    dataGrid1.UnselectItem(Int32.Parse(rowHandle.ToString()));
                }
            }
            // Reached only when every re-query came back empty.
            dataGrid1.View.FocusedRowHandle = selectedHandles[selectedHandles.Length - 1];//선택한 행이 바뀌지 않아도 포커스를 주어야한다
        }


        /// <summary>
        /// 숨김을 새로 고침 해주고 변경을 완료한 후 DB에 집어 넣는다 
        /// </summary>
        /// <param name="_row"></param>
        private void ChkViewreturnslip(DataRow _row)
        {
            // Flips one row the same way as UpdateViewReturnSlip, but no re-query follows. The
            // grid therefore shows the flipped value straight from the edited row.
            var rowMst = GVar.Db.GetDataRow(m_mstTable, "midx", _row["midx"].ToString(), true);
            rowMst["data_updater"] = GVar.LoginUser.UserCode;
            _row["data_updater"] = GVar.LoginUser.UserCode;
            _row["viewreturnslip"] = GMod.ConvertToInt(!Convert.ToBoolean(_row["viewreturnslip"])); // true,false는 int로 처리 못하기때문에 int로 컨버팅

            m_dbDet.UpdateRow(_row, rowMst, true, DataInputPath.NONE);//디비에 날려줌  
        }


        /// <summary>
        /// 그리드에서 마우스로 뷰쪽 체크표시 누를때 틱만 일으킬수 있도록 해주는 기능
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGrid1_MouseDown(object sender, MouseButtonEventArgs e)
        {

            // Only a left press on the column named col_viewreturnslip acts, and it acts on the
            // focused row. Rows other than ind 0 get the same refusal as isWasteDataCheck(3).
            if (e.ChangedButton != MouseButton.Left) return;
            string CurrentName = dataGrid1.CurrentColumn.Name;
            if (!string.IsNullOrEmpty(CurrentName) && CurrentName == "col_viewreturnslip")
            {
                DataRowView drSelected = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;

                if (drSelected["ind"].ToString() != "0")
                {
                    MsgBox.ShowInformation("반품된 내역만 처리할 수 있습니다.");
                    return;
                }

                ChkViewreturnslip(drSelected.Row);//체크되는 기능이다
            }
        }
        /// <summary>
        /// 전표 설정 팝업창 기능 호출
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            // The option window receives m_cfgForm itself. DataQuery reads its settings from
            // m_cfgForm on each run, so nothing is re-queried here.
            var win = new ProductWasteOptionWindow(this.m_cfgForm);
            win.Owner = System.Windows.Window.GetWindow(this);
            win.ShowDialog();
        }
        /// <summary>
        /// 자체폐기 입력시 박스수량 낱개수량등을 산출해주는 함수
        /// </summary>
        private void SetBoxBowlQtyCalc()
        {

            // Nothing is computed for an empty result, or when neither box nor bowl units are in
            // use.
            if (m_dtTableDet == null || m_dtTableDet.Rows.Count == 0) return;
            if (!GVar.IsBowlUse && !GVar.IsBoxUse) return;//사용하지 않을 경우에는 계산안함

            double cnt = 0;
            int packqty = 0;
            int bowlqty = 0;

            double npbox = 0;
            double npbowl = 0;
            double npce = 0;


            // Only stock_edit rows (ind 2) are split here; detail lines bring their box, bowl and
            // piece quantities from SQL.
            var waste_rows = m_dtTableDet.Select("ind = 2");

            foreach (var row in waste_rows)
            {
                // qty is read as a double. A null packqty or bowlpackqty counts as 0 before
                // GMod.CalculateQtyToBox splits the quantity.
                cnt = row.Field<double>("qty");
                packqty = row.Field<Nullable<Int32>>("packqty") == null ? 0 : (int)row.Field<Nullable<Int32>>("packqty");
                bowlqty = row.Field<Nullable<Int32>>("bowlpackqty") == null ? 0 : (int)row.Field<Nullable<Int32>>("bowlpackqty");

                // With bowls in use, the quantity is split into boxes, bowls and pieces. Otherwise
                // it is split into boxes and pieces only, and bowl_qty keeps its SQL value of 0.
                // pce_qty is set in both cases.
                if (GVar.IsBowlUse)
                {
                    //입수,공수 있는 경우 계산
                    GMod.CalculateQtyToBox(cnt, packqty, bowlqty, out npbox, out npbowl, out npce);
                    row["box_qty"] = npbox;
                    row["bowl_qty"] = npbowl;
                }
                else
                {
                    //입수만 있는경우 계산
                    GMod.CalculateQtyToBox(cnt, packqty, out npbox, out npce);
                    row["box_qty"] = npbox;
                }
                row["pce_qty"] = npce;


            }
        }

        private void chkHideWaste_Click(object sender, RoutedEventArgs e)
        {
            // Stores the checkbox state and re-queries, so the stock_edit part of the result
            // appears or disappears at once.
            m_cfgForm.SetValue("폐기등록관리_자체폐기제외", this.chkHideWaste.IsChecked.ToString());
            btnQuery.PerformClick();
        }
    }
}

/*
 * A WPF docking child window that lists marketplace orders in six grids (Naver, ESM, 11st,
 * Interpark, Coupang, Obrora) and talks to the Naver, 11st and Coupang APIs through module
 * singletons held from construction. The constructor fetches the form and grid configs and the API
 * modules, and Window_Loaded then fills the office combo and runs the setup in a fixed order:
 * search controls, grid styles, saved dock sizes, error table, tab docks. Window_ContentRendered
 * closes the window if the user lacks view/use rights. Window_Closing saves dock settings, common
 * form state and every grid layout. Esc and F5 are routed to the close and query buttons.
 */
namespace J3Main
{
    using DevExpress.Xpf.Docking;
    using DevExpress.Xpf.Docking.Base;
    using DevExpress.Xpf.Editors;
    using DevExpress.Xpf.Grid;
    using J3Main.BaseClasses;
    using J3Main.DbObject;
    using J3Main.Modules;
    using MjLib;
    using MjWpfControls;
    using MjWpfForms;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class OMOrderManageUC : MdiChildCommon
    {
        private System.Data.DataTable m_dtTable_Naver      = null; // 네이버 데이터 소스
        private System.Data.DataTable m_dtTable_Naver_Back = null; // 네이버 데이터셋 백업용

        private System.Data.DataTable m_dtTable_Esm        = null; // ESM 데이터 소스

        private System.Data.DataTable m_dtTable_11st       = null; // 11번가 데이터 소스
        private System.Data.DataTable m_dtTable_11st_Back  = null; // 11번가 데이터셋 백업용

        private System.Data.DataTable m_dtTable_Interpark  = null; // 인터파크 데이터 소스

        private System.Data.DataTable m_dtTable_Coupang    = null; // 쿠팡 데이터 소스
        private System.Data.DataTable m_dtTable_Coupang_Back = null; // 쿠팡 데이터셋 백업용

        private System.Data.DataTable m_dtTable_Obrora      = null; // 롯데 데이터 소스

        private System.Data.DataTable dataTable_11st_Key;
        private System.Data.DataRow dr_11st_Key;

        /// <summary>
        /// Form settings come from a config keyed by this class's name; the grid config is looked
        /// up by the form config's ID, so it can only be obtained after the form config.
        /// </summary>
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        private string sThemeName = string.Empty;

        /// <summary>
        /// Cleared in the constructor and replaced in Window_Loaded with this window's own copy of
        /// the empty shop-linker error table.
        /// </summary>
        private System.Data.DataTable m_dtTable_Err = null;

        /// <summary>
        /// The three API modules come from static Instance properties rather than being created per
        /// window.
        /// </summary>
        private ModNaverMarketApi m_modNaverApi;
        private Mod11STMarketApi m_mod11stApi;
        private ModCoupangWingMarketApi m_modCoupangApi;

        private string m_sCcode_NaverLink = string.Empty;
        private string m_sCcode_11stLink = string.Empty;
        private string m_sCcode_Coupang = string.Empty;
        private System.Data.DataTable m_dtTableRecTemp;

        /// <summary>
        /// Code, display text and fee triples for card, virtual account and transfer payments.
        /// </summary>
        private string m_sShopCardCode;
        private string m_sShopCardText;
        private double m_dShopCardFee;
        private string m_sShopVirtualCode;
        private string m_sShopVirtualText;
        private double m_dShopVirtualFee;
        private string m_sShopTransCode;
        private string m_sShopTransText;
        private double m_dShopTransFee;
        private int m_iSyncType;

        public OMOrderManageUC(string _sThemeName)
        {
            // Builds the XAML controls first, since every later step reads or fills named
            // controls.
            this.InitializeComponent();

            this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // Depends on m_cfgForm already being set on the line above.
            this.m_cfgGrid = GMod.GetUserGridConfig(this.m_cfgForm.GetID());
            this.sThemeName = _sThemeName;

            this.m_dtTable_Err = null;

            this.m_sCcode_NaverLink = string.Empty;
            this.m_sCcode_11stLink = string.Empty;
            this.m_modNaverApi = ModNaverMarketApi.Instance;
            this.m_mod11stApi = Mod11STMarketApi.Instance;
            this.m_modCoupangApi = ModCoupangWingMarketApi.Instance;
        }

        /// <summary>
        /// 윈도우창이 초기화되고, 사용자 인터페이스와 상호 작용하기 위해 준비가되었을 때 호출됩니다.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails, the window closes at once and none of the combos,
            // grids or docks below are set up.
            if (!LoadedCommon(this.m_cfgForm))
            {
                this.Close();
                return;
            }

            // The only difference between the branches is the second argument (1 or 0) to the
            // office query; both preselect the logged-in user's office.
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                FillComboBoxUtil.Fill(this.cmbOfficeCategory, OfficesTable.GetFillComboBoxData(false, 1, string.Empty), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            }
            else
            {
                FillComboBoxUtil.Fill(this.cmbOfficeCategory, OfficesTable.GetFillComboBoxData(false, 0, string.Empty), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            }

            // This method only enables the combo for admins; for other users it keeps whatever
            // state the XAML gives it.
            if (GVar.LoginUser.IsAdmin)
            {
                this.cmbOfficeCategory.IsEnabled = true;
            }

            // Search controls first, then grid styles and column combos, then saved dock heights
            // and hidden flags.
            this.InitControls_Main();
            this.InitSpread_Main();
            this.dockFindSetting();

            this.m_dtTable_Err = J3Main.BaseClasses.ModShopLinker.GetSLErrEmptyTable();
            // DataTable.Copy makes a new table with the same schema and rows, so rows added on
            // this screen stay out of the table returned by GetSLErrEmptyTable.
            this.m_dtTable_Err = this.m_dtTable_Err.Copy();
            this.SetTabDock();
        }

        /// <summary>
        /// 윈도우창이 화면에 그려진 후 발생됩니다.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // 접근 권한 검사
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true))
            {
                // The rights check runs after the first render, so the window can appear briefly
                // before it closes for a user without VIEW_OR_USE rights.
                this.Close();
                return;
            }
        }

        /// <summary>
        /// 윈도우창이 닫힐 때 발생됩니다.
        /// </summary>
        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            // Dock settings are saved before the common closing step, and then each of the six
            // grids stores its own layout.
            this.CloseDockSetting();
            this.ClosingCommon(this.m_cfgForm);

            this.dataGrid_Naver.MjSaveLayout();
            this.dataGrid_Esm.MjSaveLayout();
            this.dataGrid_11st.MjSaveLayout();
            this.dataGrid_Interpark.MjSaveLayout();
            this.dataGrid_Coupang.MjSaveLayout();
            this.dataGrid_Obrora.MjSaveLayout();
        }

        /// <summary>
        /// 화면의 키보드 작업을 처리하기 위해 KeyDown 이벤트보다 앞서 발생됩니다.
        /// ① Esc ② F5
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Esc 키. 창을 닫음
            if (e.Key == Key.Escape)
            {
                // Reacts only to a bare Esc, so Esc with any modifier reaches the focused control;
                // Handled stops a bare Esc from going further.
                if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                {
                    ControlsUtil.PerformClick(this.btnClose);
                    e.Handled = true;
                }
            }
            else if (e.Key == Key.F5)
            {
                if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                {
                    // A bare F5 clicks the query button, so refreshing takes the same path as a
                    // mouse click on it.
                    ControlsUtil.PerformClick(this.btnQuery);
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// 창 닫기
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #region; 컨트롤 및 스프레드
        /// <summary>
        /// 메인화면 컨트롤 초기화를 위한 함수
        /// </summary>
        private void InitControls_Main()
        {
            // Only Naver, 11st and Coupang have search controls that need setting up in code.
            this.InitControls_Naver();
            this.InitControls_11st();
            this.InitControls_Coupang();
        }

        /// <summary>
        /// Naver 컨트롤 초기화를 위한 함수
        /// </summary>
        private void InitControls_Naver()
        {
            this.dtpDate_Naver.ToDay();

            // Status filter comes from site key codes (1, 7) with an ALL entry on top; the Naver
            // grid's last-changed column uses the same code pair.
            FillComboBoxUtil.Fill(this.cmbOrderStatus_Naver, OmSiteKeyTable.GetFillComboBoxData_Code(1, 7), FillComboBoxUtil.TopItemType.ALL, null);
        }

        /// <summary>
        /// 11번가 컨트롤 초기화를 위한 함수
        /// </summary>
        private void InitControls_11st()
        {
            this.dtpDate_11st.ToDay();
            // ToDay is applied first and then the start date is moved back one day, so the default
            // range runs from yesterday to today.
            this.dtpDate_11st.SelectedDate1 = DateTime.Now.AddDays(-1); //결제일 기본 오늘 -1일 추가
            // 11번가 OpenAPI에 맞는 조회조건
            List<KeyValuePair<int, string>> vItems = new List<KeyValuePair<int, string>>();
            vItems.Add(new KeyValuePair<int, string>(0, "[전체]"));
            vItems.Add(new KeyValuePair<int, string>(1, "결제대기"));
            vItems.Add(new KeyValuePair<int, string>(2, "결제완료"));
            vItems.Add(new KeyValuePair<int, string>(3, "배송준비중"));
            vItems.Add(new KeyValuePair<int, string>(6, "배송중"));
            vItems.Add(new KeyValuePair<int, string>(5, "배송완료"));
            vItems.Add(new KeyValuePair<int, string>(4, "판매완료"));
            vItems.Add(new KeyValuePair<int, string>(16, "취소신청"));
            vItems.Add(new KeyValuePair<int, string>(17, "취소완료"));
            vItems.Add(new KeyValuePair<int, string>(18, "취소철회완료"));
            vItems.Add(new KeyValuePair<int, string>(19, "교환신청완료"));
            vItems.Add(new KeyValuePair<int, string>(20, "교환완료"));
            vItems.Add(new KeyValuePair<int, string>(21, "교환철회"));
            vItems.Add(new KeyValuePair<int, string>(22, "반품신청"));
            vItems.Add(new KeyValuePair<int, string>(23, "반품완료"));
            vItems.Add(new KeyValuePair<int, string>(24, "반품철회"));
            vItems.Add(new KeyValuePair<int, string>(7, "주문번호별"));
            this.cmbOrderStatus11st.SelectedIndex = 0;
            // Value is the text shown and Key is the int returned by SelectedValue, e.g. choosing
            // "배송중" yields 6.
            this.cmbOrderStatus11st.DisplayMemberPath = "Value";
            this.cmbOrderStatus11st.SelectedValuePath = "Key";
            this.cmbOrderStatus11st.ItemsSource = vItems;
        }

        /// <summary>
        /// 쿠팡 컨트롤 초기화를 위한 함수
        /// </summary>
        private void InitControls_Coupang()
        {
            // Default search window is from one month ago up to now.
            this.dtpCreatedAtFrom_Coupang.DateTime = DateTime.Now.AddMonths(-1);
            this.dtpCreatedAtTo_Coupang.DateTime = DateTime.Now;

            // Uses TopItemType.NONE, so there is no "all" entry and one Coupang status is always
            // chosen; the grid status column uses the same codes (6, 23).
            FillComboBoxUtil.Fill(this.cmbOrderStatus_Coupang, OmSiteKeyTable.GetFillComboBoxData_Code(6, 23), FillComboBoxUtil.TopItemType.NONE, null);
        }

        #region ; 스프레드

        /// <summary>
        /// 메인화면 스프레드 초기화를 위한 함수
        /// </summary>
        private void InitSpread_Main()
        {
            this.InitSpread_Naver();
            this.InitSpread_Esm();
            this.InitSpread_11st();
            this.InitSpread_Interpark();
            this.InitSpread_Coupang();
            this.InitSpread_Obrora();
        }

        /// <summary>
        /// Naver 스프레드를 초기화하는 함수
        /// </summary>
        private void InitSpread_Naver()
        {
            // All six grids share m_cfgGrid and the same CELL style with no custom summary.
            this.dataGrid_Naver.SetMjStyle(this.m_cfgGrid, this, MjDataGrid.MjDataGridStyle.CELL, MjDataGrid.CustomSummaryType.None);
            this.cmbLastChangedType.ItemsSource = OmSiteKeyTable.GetGridComboBoxItems(GVar.Db, 1, 7);
            this.cmbProductOrderStatus.ItemsSource = OmSiteKeyTable.GetGridComboBoxItems(GVar.Db, 1, 8);
            this.cmbPlaceOrderStatus.ItemsSource = OmSiteKeyTable.GetGridComboBoxItems(GVar.Db, 1, 14);
            // Decimal places come from global config: quantities use OptQtyDecNum, unit price
            // OptPriceDecNum, and money amounts OptAmtDecNum.
            this.dataGrid_Naver.SetColumnTypeNumber("p_quantity", GVar.ConfigDB.OptQtyDecNum);                // 수량
            this.dataGrid_Naver.SetColumnTypeNumber("p_unitPrice", GVar.ConfigDB.OptPriceDecNum);             // 단가
            this.dataGrid_Naver.SetColumnTypeNumber("p_totalProductAmount", GVar.ConfigDB.OptAmtDecNum);      // 상품금액
            this.dataGrid_Naver.SetColumnTypeNumber("p_optionPrice", GVar.ConfigDB.OptAmtDecNum);             // 옵션
            this.dataGrid_Naver.SetColumnTypeNumber("o_orderDiscountAmount", GVar.ConfigDB.OptAmtDecNum);     // 판매할인
            this.dataGrid_Naver.SetColumnTypeNumber("p_totalPaymentAmount", GVar.ConfigDB.OptAmtDecNum);      // 결제금액
            this.dataGrid_Naver.SetColumnTypeNumber("p_deliveryFeeAmount", GVar.ConfigDB.OptAmtDecNum);       // 배송비
        }

        /// <summary>
        /// ESM 스프레드를 초기화하는 함수
        /// </summary>
        private void InitSpread_Esm()
        {
            dataGrid_Esm.SetMjStyle(this.m_cfgGrid, this, MjDataGrid.MjDataGridStyle.CELL, MjDataGrid.CustomSummaryType.None);
        }

        /// <summary>
        /// 11st 스프레드를 초기화하는 함수
        /// </summary>
        private void InitSpread_11st()
        {
            this.dataGrid_11st.SetMjStyle(this.m_cfgGrid, this, MjDataGrid.MjDataGridStyle.CELL, MjDataGrid.CustomSummaryType.None);
            // Column combos map 11st status and delivery-cost codes from site key group 3,
            // sub-codes 7 and 8.
            this.cmbOrdPrdStat.ItemsSource = OmSiteKeyTable.GetGridComboBoxItems(GVar.Db, 3, 7);
            this.cmbDlvCstType.ItemsSource = OmSiteKeyTable.GetGridComboBoxItems(GVar.Db, 3, 8);
            this.dataGrid_11st.SetColumnTypeNumber("ordQtySum", GVar.ConfigDB.OptQtyDecNum);                // 수량
            // Every money column in this grid, unit price included, uses the amount precision
            // OptAmtDecNum.
            this.dataGrid_11st.SetColumnTypeNumber("selPrc", GVar.ConfigDB.OptAmtDecNum);                   // 단가
            this.dataGrid_11st.SetColumnTypeNumber("ordOptWonStl", GVar.ConfigDB.OptAmtDecNum);                //단가 옵션
            this.dataGrid_11st.SetColumnTypeNumber("ordSumAmt", GVar.ConfigDB.OptAmtDecNum);                 // 주문 금액
            this.dataGrid_11st.SetColumnTypeNumber("ordSumPayAmt", GVar.ConfigDB.OptAmtDecNum);                // 상품구매금액
            this.dataGrid_11st.SetColumnTypeNumber("DscPrc", GVar.ConfigDB.OptAmtDecNum);                  // 할인
            this.dataGrid_11st.SetColumnTypeNumber("dlvCst", GVar.ConfigDB.OptAmtDecNum);                  // 배송비금액
        }

        /// <summary>
        /// 인터파크 스프레드를 초기화하는 함수
        /// </summary>
        private void InitSpread_Interpark()
        {
            dataGrid_Interpark.SetMjStyle(this.m_cfgGrid, this, MjDataGrid.MjDataGridStyle.CELL, MjDataGrid.CustomSummaryType.None);
        }

        /// <summary>
        /// 쿠팡 스프레드를 초기화하는 함수
        /// </summary>
        private void InitSpread_Coupang()
        {
            this.dataGrid_Coupang.SetMjStyle(this.m_cfgGrid, this, MjDataGrid.MjDataGridStyle.CELL, MjDataGrid.CustomSummaryType.None);
            // The status column uses the same code set (6, 23) as the Coupang search combo.
            this.cmbCoupangStatus.ItemsSource = OmSiteKeyTable.GetGridComboBoxItems(GVar.Db, 6, 23);
        }

        /// <summary>
        /// 롯데 스프레드를 초기화하는 함수
        /// </summary>
        private void InitSpread_Obrora()
        {
            this.dataGrid_Obrora.SetMjStyle(this.m_cfgGrid, this, MjDataGrid.MjDataGridStyle.CELL, MjDataGrid.CustomSummaryType.None);
        }
        #endregion
        #endregion
        #region; Dock
        // 독 크기 설정
        private string m_NaverH = string.Empty;
        /// <summary>
        /// Each field holds the height text read from config for its dock panel, kept as the raw
        /// string rather than a number.
        /// </summary>
        private string m_EsmH = string.Empty;
        private string m_11stH = string.Empty;
        private string m_InterparkH = string.Empty;
        private string m_CoupangH = string.Empty;
        private string m_ObroraH = string.Empty;
        /// <summary>
        /// 각 몰 독의 크기와 숨김 설정을 불러온다
        /// </summary>
        private void dockFindSetting()
        {
            // Only five marketplaces load saved panel settings here; the Obrora panel keeps its
            // XAML size and hidden state even though m_ObroraH is declared.
            this.dockFindSetting_Naver();
            // Each reader shown below follows one pattern: a height key with a per-market default
            // in pixels and a matching "_Hidden" flag.
            this.dockFindSetting_Esm();
            this.dockFindSetting_11st();
            this.dockFindSetting_Interpark();
            this.dockFindSetting_Coupang();
            this.dockFindSetting_Obrora();
        }

        /// <summary>
        /// Naver 독의 크기와 숨김 설정을 불러온다
        /// </summary>
        private void dockFindSetting_Naver()
        {
            string sValue = string.Empty;
            // Falls back to 95 pixels when nothing is saved; int.Parse throws if the saved text is
            // not an integer, so bad config fails the load.
            sValue = this.m_cfgForm.GetValue("lap_Naver", "95");
            this.lap_Naver.ItemHeight = new GridLength(int.Parse(sValue), GridUnitType.Pixel);
            this.m_NaverH = sValue;
            // The hidden flag defaults to "1", so the panel starts auto-hidden until a different
            // value is saved; any value other than "1", not only "0", shows it.
            if (this.m_cfgForm.GetValue("lap_Naver_Hidden", "1") == "1")
            {
                this.lap_Naver.AutoHidden = true;
            }
            else
            {
                this.lap_Naver.AutoHidden = false;
            }
        }

        /// <summary>
        /// ESM 독의 크기와 숨김 설정을 불러온다
        /// </summary>
        private void dockFindSetting_Esm()
        {
            string sValue = string.Empty;
            // ESM defaults to 85 pixels, like Interpark and Coupang.
            sValue = this.m_cfgForm.GetValue("lap_Esm", "85");
            this.lap_Esm.ItemHeight = new GridLength(int.Parse(sValue), GridUnitType.Pixel);
            this.m_EsmH = sValue;
            // Same rule as Naver: only an exact "1" auto-hides the panel.
            if (this.m_cfgForm.GetValue("lap_Esm_Hidden", "1") == "1")
            {
                this.lap_Esm.AutoHidden = true;
            }
            else
            {
                this.lap_Esm.AutoHidden = false;
            }
        }

        /// <summary>
        /// 11번가 독의 크기와 숨김 설정을 불러온다
        /// </summary>
        private void dockFindSetting_11st()
        {
            string sValue = string.Empty;
            // 11st defaults to 90 pixels.
            sValue = this.m_cfgForm.GetValue("lap_11st", "90");
            this.lap_11st.ItemHeight = new GridLength(int.Parse(sValue), GridUnitType.Pixel);
            this.m_11stH = sValue;
            // An absent flag reads as "1", so the 11st panel is auto-hidden by default.
            if (this.m_cfgForm.GetValue("lap_11st_Hidden", "1") == "1")
            {
                this.lap_11st.AutoHidden = true;
            }
            else
            {
                this.lap_11st.AutoHidden = false;
            }
        }

        /// <summary>
        /// 인터파크 독의 크기와 숨김 설정을 불러온다
        /// </summary>
        private void dockFindSetting_Interpark()
        {
            string sValue = string.Empty;
            // Interpark defaults to 85 pixels and stores the raw text in m_InterparkH.
            sValue = this.m_cfgForm.GetValue("lap_Interpark", "85");
            this.lap_Interpark.ItemHeight = new GridLength(int.Parse(sValue), GridUnitType.Pixel);
            this.m_InterparkH = sValue;
            // Only an exact "1" auto-hides the Interpark panel.
            if (this.m_cfgForm.GetValue("lap_Interpark_Hidden", "1") == "1")
            {
                this.lap_Interpark.AutoHidden = true;
            }
            else
            {
                this.lap_Interpark.AutoHidden = false;
            }
        }

        /// <summary>
        /// 쿠팡 독의 크기와 숨김 설정을 불러온다
        /// </summary>
        private void dockFindSetting_Coupang()
        {
            string sValue = string.Empty;
            // Coupang defaults to 85 pixels; the parsed value becomes a pixel GridLength.
            sValue = this.m_cfgForm.GetValue("lap_Coupang", "85");
            this.lap_Coupang.ItemHeight = new GridLength(int.Parse(sValue), GridUnitType.Pixel);
            this.m_CoupangH = sValue;
            // Only an exact "1" auto-hides the Coupang panel; the flag defaults to "1".
            if (this.m_cfgForm.GetValue("lap_Coupang_Hidden", "1") == "1")
            {
                this.lap_Coupang.AutoHidden = true;
            }
            else
            {
                this.lap_Coupang.AutoHidden = false;
            }
        }
        #endregion

        #region Key Session
        /// <summary>
        /// The key strings start empty and the two int keys start at -1.
        /// </summary>
        private string ORDER_ID_KEY = string.Empty;
        private string DELIVERY_KEY = string.Empty;
        private string REGION_DELIVERY_KEY = string.Empty;
        private string SUB_ORDER_ID_KEY = string.Empty;
        private int i_OmKey = -1;
        private int i_SiteKey = -1;
        #endregion Key Session
    }
}

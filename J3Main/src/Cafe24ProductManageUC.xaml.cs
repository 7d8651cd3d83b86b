/*
 * Runs the screen that links local products to Cafe24 shop products. The screen has four tabs:
 * local mapping (dataGrid_SProd), the shop's product list (dataGrid_MainProd), mapping
 * registration (dataGrid_MutilSync) and display/sell state (dataGrid_SellState, built only for one
 * database user). The constructor loads the screen and grid settings. The Loaded handler runs
 * InitControls to fill combos, style grids and restore dock panels. ContentRendered then checks
 * the shop setup, the selected shop and the user's rights, sets m_Cafe24Key and refreshes the
 * access token, closing the screen if any step fails. Queries go through RefreshSheetMain by tab
 * index: the local tab reads the database, while the shop tabs page through ModCafe24 100 rows at
 * a time and merge cafe24_prod links via SetSyncProdTable. Batch actions collect failures in
 * m_dtTable_Err and show them with ShowErrDataTable; closing writes dock heights, hidden flags and
 * grid layouts back through m_cfgForm.
 */
#region 참조
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;

using J3Main.Modules;
using J3Main.UserControls;
using J3Main.BaseClasses;
using J3Main.DbObject;

using MjWpfForms;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using System.Windows.Media.Imaging;
using System.Net;
using System.IO;
using WpfAnimatedGif;
using System.Windows.Media.Animation;
#endregion

namespace J3Main
{
    [DesignTimeVisible(false)]
    public partial class Cafe24ProductManageUC : MdiChildCommon
    {
        #region 멤버 변수
        /// <summary>
        /// Bound to dataGrid_SProd; RefreshSheet_SingleProd disposes the previous table and
        /// replaces it on every query, so any grid selection taken from it is lost after a refresh.
        /// </summary>
        private DataTable m_dtTable_Prod = null;                // 조회용 상품테이블
        /// <summary>
        /// Reset to null at the start of each shop-listing refresh and left null when the page
        /// count is zero, in which case the grid's ItemsSource is cleared.
        /// </summary>
        private DataTable m_dtTable_Shop = null;                // 조회용 카페24 테이블
        /// <summary>
        /// Beyond the API columns, AddSyncProdCheck adds pcode, pcode1, pcode2, pname, pnorm,
        /// syncstate and remarks to this table; SyncManualProd indexes its rows by grid list index,
        /// so it must stay the grid's ItemsSource.
        /// </summary>
        private DataTable m_dtTable_Mutil = null;		        // 조회용 카페24 멀티매핑 테이블
        /// <summary>
        /// Holds one row per cafe24_prod link for the current shop key, refetched by
        /// SetSyncProdTable before each merge into the Mutil or SellState table.
        /// </summary>
        private DataTable m_dtTable_Sync = null;		        // 조회용 카페24 동기화된 상품 테이블
        /// <summary>
        /// Only filled when the SellState tab is shown; the state buttons and the icon button
        /// refuse to run while it is null or empty.
        /// </summary>
        private DataTable m_dtTable_SellState = null;		                // 조회용 카페24 상품 테이블
        
        /// <summary>
        /// Remembered panel height as text: seeded from config on load, updated on SizeChanged
        /// while the panel is visible, and parsed back when the panel is docked or hidden.
        /// </summary>
        private string m_ProdH = string.Empty;                          // 조회용 도킹패널 높이값
        private string m_MainProdH = string.Empty;                      // 조회용 도킹패널 높이값
        private string m_MutilH = string.Empty;                         // 조회용 도킹패널 높이값
        /// <summary>
        /// Same role as the other height fields, for the display/sell state panel.
        /// </summary>
        private string m_SellStateH = string.Empty;
        private FindSetupWindow m_FindSetupWindow_P = null;             //조회정보 

        /// <summary>
        /// Per-user screen settings; combo indexes, date types, dock heights and hidden flags are
        /// read from and written to this object by key.
        /// </summary>
        private MjLib.IConfigManager m_cfgForm = null;                        // 사용자 정의 화면셋팅저장Manager  

        /// <summary>
        /// Slot 0 is the SProd grid, 1 MainProd, 2 MutilSync; slot 3 is assigned only for the
        /// database user tested in the constructor and stays null otherwise, matching the condition
        /// under which InitSpread_SellState uses it.
        /// </summary>
        private MjLib.IConfigManager[] m_cfgGrids = new MjLib.IConfigManager[4];    // 사용자 정의 그리드셋팅저장Manager 

        /// <summary>
        /// Stays null until InitControls copies the empty error layout from ModCafe24; each batch
        /// action clears it first and adds one row per failed item with midx and msg.
        /// </summary>
        private DataTable m_dtTable_Err = null;

        /// <summary>
        /// -1 means no shop is selected. SetCafeKey sets it from the shop combo, and it is written
        /// into SQL text and passed as a string to every ModCafe24 call.
        /// </summary>
        private int m_Cafe24Key = -1;											// Cafe24Key
        private ModCafe24 m_ModCafe24 = null;                                   // ModCafe24 Instance
        #endregion

        #region 카페24 상품관리 폼 생성 : Cafe24ProductManageUC()
        /// <summary>
        /// 카페24 상품관리 폼 생성
        /// </summary>
        public Cafe24ProductManageUC()
        {
            // Must run first so the named XAML controls exist before any setup touches them.
            InitializeComponent();

            // 화면 셋팅 로드
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);

            // 그리드 셋팅 로드
            m_cfgGrids[0] = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Prod");
            // Each grid keeps its own layout under the form's config ID plus a suffix, so layouts
            // saved by MjSaveLayout on close come back per grid.
            m_cfgGrids[1] = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_MProd");
            m_cfgGrids[2] = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Mutil");
            // The SellState grid config is created only for this database user, the same condition
            // used in InitControls_Main, InitSpread_Main and the Closing handler.
            if (GVar.Db.DbUser == "exampleuser")
            { m_cfgGrids[3] = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_SellState"); }

            // ModCafe24 Instance
            m_ModCafe24 = ModCafe24.Instance;

            // The find-setup window stores its chosen columns under its own config key; it is
            // created here but only filled with columns later in InitControls_SProd.
            m_FindSetupWindow_P = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup_P", 1));

            // Left null here; InitControls gives it a column layout, so batch actions must not run
            // before the Loaded handler.
            m_dtTable_Err = null;
        }
        #endregion

        #region 폼 이벤트 처리

        #region 폼이 화면에 출력된 후 처리 : MdiChildCommon_ContentRendered(sender, e)
        /// <summary>
        /// 폼이 화면에 출력된 후 처리 
        /// </summary>
        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // If no Cafe24 API site is registered for this database the screen explains where to
            // register it and closes; the return stops the remaining checks.
            if (!m_ModCafe24.CheckApiYn(GVar.Db)) 
            {
                MessageBox.Show("카페24 사이트가 등록되지 않았습니다.\n\n환경설정 [일반>1-9.기타>카페24관련설정]에 사이트를 등록하여 주십시오.", Properties.Resources.Str01055);
                Close();
                return;
            }

            // The combo is filled in InitControls during Loaded, so a null selection here means
            // the shop-key list came back empty.
            if (cmbCafe24_Key.SelectedValue == null) 
            {
                MessageBox.Show("카페24 사이트에 사업장이 등록되지 않았습니다.\n\n환경설정 [일반>1-9.기타>카페24관련설정]에서 등록하여 주십시오.", Properties.Resources.Str01055);
                Close();
                return;
            }

            //권한 불러오기 없으면 닫기
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE,
                false, true, true))
            {
                // Without view/use rights the screen closes; the CheckAuth flags decide whether a
                // message is shown.
                Close();
                return;
            }

            // CafeKey 셋
            SetCafeKey();
            
            // 액세스토큰 갱신
            if (!m_ModCafe24.RequestLoginCafe24(GVar.Db, m_Cafe24Key, false))
            {
                // SetCafeKey has just run, so the token refresh uses the shop currently selected;
                // if the login fails the screen closes instead of working with an expired token.
                Close();
                return;
            }
        }
        #endregion

        #region 폼 로드 처리 : MdiChildCommon_Loaded(sender, e)
        /// <summary>
        /// 폼 로드 처리 
        /// </summary>
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // InitControls returns false only when LoadedCommon fails; the screen then closes
            // before any grid is bound.
            if (!InitControls())
            { Close(); }
        }
        #endregion

        #region 레포트 이미지 URL 불러오기 : CreateImageTemplate(imageUrl)
        /// <summary>
        /// 레포트 이미지 URL 불러오기
        /// </summary>
        /// <param name="imageUrl"></param>
        /// <returns></returns>
        private DataTemplate CreateImageTemplate(string imageUrl)
        {
            // Builds a cell template that shows the image at imageUrl at 40 by 40. Only the
            // FrameworkElementFactory below forms the template's visual tree, so each cell that
            // uses it creates its own Image.
            DataTemplate template = new DataTemplate();

            BitmapImage imageSource;
            using (WebClient client = new WebClient())
            {
                // A blocking download on the calling thread; any network error from WebClient
                // propagates to the caller.
                byte[] imageData = client.DownloadData(imageUrl);
                imageSource = new BitmapImage();
                imageSource.BeginInit();
                imageSource.StreamSource = new MemoryStream(imageData);
                // With OnLoad the whole stream is decoded at EndInit, so the bitmap no longer
                // depends on the MemoryStream afterwards.
                imageSource.CacheOption = BitmapCacheOption.OnLoad;
                imageSource.EndInit();
                // A frozen bitmap is read-only and can be used from threads other than the one
                // that created it.
                imageSource.Freeze(); // 다운로드 결과 공유
            }

            Image img = new Image()
            {
                Height = 40,
                Width = 40,
                Source = imageSource
            };

            ImageBehavior.SetRepeatBehavior(img, RepeatBehavior.Forever);
            ImageBehavior.SetAnimatedSource(img, imageSource);

            FrameworkElementFactory imageFactory = new FrameworkElementFactory(typeof(Image));
            // The factory creates a new BitmapImage from the URL, so the picture is fetched by WPF
            // each time an element is built from the template.
            imageFactory.SetValue(Image.SourceProperty, new BitmapImage(new Uri(imageUrl)));
            imageFactory.SetValue(Image.HeightProperty, 40.0);
            imageFactory.SetValue(Image.WidthProperty, 40.0);
            template.VisualTree = imageFactory;

            return template;
        }
        #endregion

        #region 폼 닫을때 처리 : MdiChildCommon_Closing(sender, e)
        /// <summary>
        /// 폼 닫을때 처리
        /// </summary>
        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Dock heights and hidden flags are written into m_cfgForm before ClosingCommon
            // receives the same object.
            CloseDockSetting();
            ClosingCommon(m_cfgForm);
            dataGrid_SProd.MjSaveLayout();
            dataGrid_MainProd.MjSaveLayout();
            dataGrid_MutilSync.MjSaveLayout();
            // The SellState layout is saved only for the user whose grid was styled with
            // m_cfgGrids[3].
            if (GVar.Db.DbUser == "exampleuser")
            { dataGrid_SellState.MjSaveLayout(); }
            // The find-setup window is owned by this screen, so it is closed together with it.
            m_FindSetupWindow_P.Close();          
        }
        #endregion

        #region 폼 키 다운 관련 처리 : MdiChildCommon_PreviewKeyDown(sender, e)
        /// <summary>
        /// 폼 키 다운 관련 처리
        /// </summary>
        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Preview handling sees the key before focused child controls do; F5, F7 and F8 act
            // only with no modifier keys held, so a combination such as Ctrl+F5 is left to the
            // controls.
            switch (e.Key)
            {
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(this.btnQuery); }
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(this.btnPrint); }
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(this.btnExcel); }
                    break;
            }
        }
        #endregion    

        #endregion

        #region 컨트롤 초기화 : InitControls()
        /// <summary>
        /// 컨트롤 초기화
        /// </summary>
        /// <returns></returns>
        private bool InitControls()
        {
            // 기본 설정
            if (!LoadedCommon(m_cfgForm))
            { return false; }
            // The stock-send test button is always hidden; its handler can only run if the button
            // is made visible again.
            btnProdUpdateTest.Visibility = Visibility.Hidden;

            // 카페24 사업장 연결된 콤보박스
            FillComboBoxUtil.Fill(cmbCafe24_Key, Cafe24KeyTable.GetFillComboBoxData()
           , FillComboBoxUtil.TopItemType.NONE, null);

            //리스트 컨트롤 초기화
            InitControls_Main();

            // spread Setting
            InitSpread_Main();

            // 도킹패널이 열려있는 상태에서 그리드 스크롤시 화면이 밀리는 버그로 인해 도킹패널을 접는 코드 추가
            dockFindSetting();

            // A copy is used so that Clear and NewRow calls on the error table never touch
            // ModCafe24's template table.
            m_dtTable_Err = m_ModCafe24.GetSLErrEmptyTable().Copy();
            
            // Reaching here means every setup step ran; the shop key itself is set later in
            // ContentRendered.
            return true;
        }
        #endregion

        #region 버튼 이벤트 핸들러

        #region 출력버튼 : btnPrint_Click(sender, e)
        /// <summary>
        /// 출력버튼 
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // PrintMain picks the grid by the selected tab.
            PrintMain();
        }
        #endregion

        #region 엑셀버튼 : btnExcel_Click(sender, e)      
        /// <summary>
        /// 엑셀버튼 
        /// </summary>
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // ExcelMain picks the grid by the selected tab.
            ExcelMain();
        }
        #endregion

        #region 조회버튼 : btnQuery_Click(sender, e)
        /// <summary>
        /// 조회버튼 
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // Enter in the search boxes and the F5 key both reach this handler, which refreshes
            // only the tab that is currently selected.
            RefreshSheetMain();
        }
        #endregion

        #region 닫기버튼 : btnClose_Click(sender, e)
        /// <summary>
        /// 닫기버튼 
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            //창 닫기
            Close();
        }
        #endregion

        #region 사업장선택 : cmbCafe24_Key_SelectionChanged(sender, e)
        /// <summary>
        /// 사업장선택
        /// </summary>
        private void cmbCafe24_Key_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The first fill of the combo raises SelectionChanged with nothing removed; returning
            // here stops a query from running before the screen is ready.
            if (e.RemovedItems.Count == 0)
            { return; }

            // The key is updated before the Query click is raised, so the refresh filters by the
            // newly chosen shop.
            SetCafeKey();
            // Raising ClickEvent routes through btnQuery_Click, so this refreshes the current tab
            // only.
            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }
        #endregion
        #endregion

        #region 리스트 컨트롤 초기화 : InitControls_Main()
        /// <summary>
        /// 리스트 컨트롤 초기화
        /// </summary>
        private void InitControls_Main()
        {
            // Sets up each tab's filters; SellState is set up and made visible only for the
            // database user tested here.
            InitControls_SProd();
            InitControls_MallProd();
            InitControls_Mutil();
            if (GVar.Db.DbUser == "exampleuser")
            {
                // The SellState tab is shown only in this branch; for other users its combos are
                // never filled.
                TabSellState.Visibility = Visibility.Visible;
                InitControls_SellState();
            }
        }
        #endregion

        #region 상품연결그리드관련 : InitControls_SProd()
        /// <summary>
        /// 상품연결그리드관련
        /// </summary>
        private void InitControls_SProd()
        {
            //분류검색 콤보박스 초기화
            FillComboBoxUtil.Fill(cmbProduct_P, ProductCategoryTable.GetFillComboBoxData(true, int.Parse(GVar.ConfigDB.GetValue("카페24관할사업장", "1"))),
                FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbProduct_P", "-1"));

            // Index order matters: RefreshSheet_SingleProd treats 1 as mapped-only and 2 as
            // unmapped-only, and 0 adds no filter.
            List<KeyValuePair<int, string>> dataSycn = new List<KeyValuePair<int, string>>();
            dataSycn.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00428));
            dataSycn.Add(new KeyValuePair<int, string>(1, "매핑건만"));
            dataSycn.Add(new KeyValuePair<int, string>(2, "매핑안된건만"));
            cmbSycnYn_P.ItemsSource = dataSycn;
            // Restores the saved filter index; int.Parse throws if the stored value is not a
            // number.
            cmbSycnYn_P.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbSycnYn_P", "0"));

            //상품 입력 폼 정의
            ProductFindWindow.Params args3 = new ProductFindWindow.Params(string.Empty);
            // The single-product finder drives the a.code filter in RefreshSheet_SingleProd, so
            // only one product can be picked.
            args3.IsAllowMultiSelect = false;
            args3.IsShowBoxData = true;
            args3.IsShowSetData = true;
            args3.IsMultiQtyView = false;
            // The parameters take effect when the find box opens its product search.
            fbProduct_P.Parms = args3;

            // 찾기 정보셋업 버튼 초기화
            //그리드 상단 찾기 설정버튼 초기화
            m_FindSetupWindow_P.AddA("a.code1", Properties.Resources.Str00081, FindSetupWindow.OperatorType.EQUAL, true);                                                 // 상품코드       
            // Each entry pairs a SQL column with its compare operator; the a. and g. prefixes must
            // match the aliases for product_m and cafe24_prod in GetSqlSelect_SingleProd, or
            // GetSQL builds conditions on unknown columns.
            m_FindSetupWindow_P.AddA("a.code2", Properties.Resources.Str00085, FindSetupWindow.OperatorType.EQUAL, true);	                                             // ERPCODE
            m_FindSetupWindow_P.AddA("a.name", Properties.Resources.Str00086, FindSetupWindow.OperatorType.LIKE, true);                                                    // 상품명
            m_FindSetupWindow_P.AddA("a.norm", Properties.Resources.Str00083, FindSetupWindow.OperatorType.LIKE, true);				                             // 규격
            m_FindSetupWindow_P.AddA("a.pce_bcode1", Properties.Resources.Str00082, FindSetupWindow.OperatorType.StartsWith, true);	                                // 바코드           
            // The g. columns come from a LEFT JOIN, so searching on them only matches products
            // that have an auto-mapped Cafe24 row.
            m_FindSetupWindow_P.AddA("a.cafe24_code", "카페24자체코드", FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow_P.AddA("g.product_no", "카페24상품코드", FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow_P.AddA("g.option_code", "카페24옵션코드", FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow_P.AddA("g.product_name", "카페24상품명", FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow_P.AddA("g.option_name", "카페24옵션명", FindSetupWindow.OperatorType.LIKE, true);

            // Restores which of the columns above were ticked last time; RefreshSheet_SingleProd
            // applies the text search only when SelCount is above zero.
            m_FindSetupWindow_P.LoadRecentSetting();
            // The owner is set so the popup follows the main window.
            m_FindSetupWindow_P.Owner = this.Owner;

            // Multi-select lets the supplier filter use ResultMutiCode, which
            // RefreshSheet_SingleProd appends as a ready-made expression instead of a single code.
            CustomersFindWindow.Params args1 = new CustomersFindWindow.Params(string.Empty);
            args1.IsAllowMultiSelect = true;
            args1.BizMode = BizMode.BUY;
            fbCustomersBuy.Parms = args1;
        }
        #endregion

        #region 카페24상품조회그리드관련 : InitControls_MallProd()
        /// <summary>
        /// 카페24상품조회그리드관련
        /// </summary>
        private void InitControls_MallProd()
        {
            // Date type 0 means no date filter, so the range picker is hidden; 1 and 2 become
            // regDt and modDt in RefreshSheet_MallProd_MutilPage.
            cmbDateType.SelectedIndex = int.Parse(m_cfgForm.GetValue("카페24날짜Type", "0"));
            if (cmbDateType.SelectedIndex == 0)
            {
                dtpDate_MainProd.Visibility = Visibility.Hidden;
            }
            else
            {
                dtpDate_MainProd.Visibility = Visibility.Visible;
            }
            // Resets the picker to today on every open; only the date type is remembered between
            // sessions.
            dtpDate_MainProd.ToDay();

            // Index 0 is all, 1 is sent to the API as T and 2 as F by the refresh method.
            List<KeyValuePair<int, string>> dataSellState2 = new List<KeyValuePair<int, string>>();
            dataSellState2.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00428));
            dataSellState2.Add(new KeyValuePair<int, string>(1, "판매함"));
            dataSellState2.Add(new KeyValuePair<int, string>(2, "판매안함"));
            cmbSellState2.ItemsSource = dataSellState2;
            // Restores the saved sell-state filter; a non-numeric stored value makes int.Parse
            // throw.
            cmbSellState2.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbSellState2", "0"));
        }
        #endregion

        #region 매핑상품등록그리드관련 : InitControls_Mutil()
        /// <summary>
        /// 매핑상품등록그리드관련
        /// </summary>
        private void InitControls_Mutil()
        {
            // Same mapping filter indexes as the SProd tab, but applied in memory to pcode1 by
            // RefreshSheet_MutilSync.
            List<KeyValuePair<int, string>> dataSycn = new List<KeyValuePair<int, string>>();
            dataSycn.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00428));
            dataSycn.Add(new KeyValuePair<int, string>(1, "매핑건만"));
            dataSycn.Add(new KeyValuePair<int, string>(2, "매핑안된건만"));
            cmbSycnYn_Mutil.ItemsSource = dataSycn;
            cmbSycnYn_Mutil.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbSycnYn_Mutil", "0"));

            // The Mutil tab keeps its own date-type key, so it is independent of the product-list
            // tab.
            cmbDateType_Mutil.SelectedIndex = int.Parse(m_cfgForm.GetValue("카페24날짜Type_멀티", "0"));
            if (cmbDateType_Mutil.SelectedIndex == 0)
            {
                dtpDate_MainProd_Mutil.Visibility = Visibility.Hidden;
            }
            else
            {
                dtpDate_MainProd_Mutil.Visibility = Visibility.Visible;
            }
            // Resets the picker to today on every open; only the date type is remembered between
            // sessions.
            dtpDate_MainProd_Mutil.ToDay();

            // Index 0 is all, 1 is sent as T and 2 as F by RefreshSheet_MutilSync.
            List<KeyValuePair<int, string>> dataSellState3 = new List<KeyValuePair<int, string>>();
            dataSellState3.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00428));
            dataSellState3.Add(new KeyValuePair<int, string>(1, "판매함"));
            dataSellState3.Add(new KeyValuePair<int, string>(2, "판매안함"));
            cmbSellState3.ItemsSource = dataSellState3;
            cmbSellState3.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbSellState3", "0"));
        }
        #endregion

        #region 그리드 스타일 정의 : InitSpread_Main()
        /// <summary>
        /// 그리드 스타일 정의
        /// </summary>
        private void InitSpread_Main()
        {
            //상품생성그리드관련
            InitSpread_SProd();

            //카페24 생성된 상품 그리드
            InitSpread_MProd();

            // 매핑상품그리드
            InitSpread_Mutil();

            // 진열/판매상태 그리드
            if (GVar.Db.DbUser == "exampleuser")
            { InitSpread_SellState(); }
        }
        #endregion

        #region 상품연결그리드관련 : InitSpread_SProd()
        /// <summary>
        /// 상품연결그리드관련
        /// </summary>
        private void InitSpread_SProd()
        {
            // 초기화 
            dataGrid_SProd.SetMjStyle(m_cfgGrids[0], this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL, MjWpfControls.MjDataGrid.CustomSummaryType.SUM);

            //숫자타입의 칼럼 설정
            dataGrid_SProd.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptAmtDecNum, false, false, true, false); //단가           
            // The amount columns use the database-wide decimal count for amounts, so a setting of
            // 2 shows 1500 as 1,500.00 if the grid groups thousands.
            dataGrid_SProd.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptAmtDecNum, false, false, true, false); //단가      

            // These columns come from the cafe24_prod LEFT JOIN wrapped in IFNULL, so unmapped
            // products show 0 rather than blank.
            dataGrid_SProd.SetColumnTypeNumber("retail_price", GVar.ConfigDB.OptAmtDecNum, false, false, true, false); //공급가격           
            dataGrid_SProd.SetColumnTypeNumber("price", GVar.ConfigDB.OptAmtDecNum, false, false, true, false); //단가      
            dataGrid_SProd.SetColumnTypeNumber("supply_price", GVar.ConfigDB.OptAmtDecNum, false, false, true, false); //공급가격          
            dataGrid_SProd.SetColumnTypeNumber("additional_amount", GVar.ConfigDB.OptAmtDecNum, false, false, true, false); //증가 가격                    
        }
        #endregion

        #region 상품조회그리드관련 : InitSpread_MProd()
        /// <summary>
        /// 카페24 생성된 상품 그리드
        /// </summary>
        private void InitSpread_MProd()
        {
            // Styled from slot 1 so the product-list grid keeps its own saved layout.
            dataGrid_MainProd.SetMjStyle(m_cfgGrids[1], this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL, MjWpfControls.MjDataGrid.CustomSummaryType.SUM);

            // 금액 타입 특성 필드 세팅
            dataGrid_MainProd.SetColumnTypeNumber("price_excluding_tax", GVar.ConfigDB.OptAmtDecNum, false, false, true, false); // 세금제외가
            dataGrid_MainProd.SetColumnTypeNumber("price", GVar.ConfigDB.OptAmtDecNum, false, false, true, false); // 판매가
            dataGrid_MainProd.SetColumnTypeNumber("retail_price", GVar.ConfigDB.OptAmtDecNum, false, false, true, false); // 소비자가
            dataGrid_MainProd.SetColumnTypeNumber("supply_price", GVar.ConfigDB.OptAmtDecNum, false, false, true, false); // 공급가
            // optioncnt is a quantity, so it uses the quantity decimal count instead of the amount
            // one.
            dataGrid_MainProd.SetColumnTypeNumber("optioncnt", GVar.ConfigDB.OptQtyDecNum, false, false, true, false); //수량
        }
        #endregion
               
        #region 상품등록그리드관련 : InitSpread_Mutil()
        /// <summary>
        /// 상품등록그리드관련 
        /// </summary>
        private void InitSpread_Mutil()
        {
            // 초기화 
            dataGrid_MutilSync.SetMjStyle(m_cfgGrids[2], this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL, MjWpfControls.MjDataGrid.CustomSummaryType.SUM);

            //숫자타입의 칼럼 설정
            dataGrid_MutilSync.SetColumnTypeNumber("retail_price", GVar.ConfigDB.OptAmtDecNum, false, false, true, false); //공급가격           
            // Only the three price columns are formatted here; the remaining columns keep the
            // grid's default display.
            dataGrid_MutilSync.SetColumnTypeNumber("price", GVar.ConfigDB.OptAmtDecNum, false, false, true, false); //단가             
            dataGrid_MutilSync.SetColumnTypeNumber("supply_price", GVar.ConfigDB.OptAmtDecNum, false, false, true, false); //공급가격          
        }

        #endregion      

        #region 도킹패널화면로드시 닫기 : dockFindSetting()
        /// <summary>
        /// 도킹패널화면로드시 닫기
        /// </summary>
        private void dockFindSetting()
        {
            // All four panels get their heights, including SellState even for users whose tab is
            // hidden, because the dock items exist in the layout either way.
            dockFindSetting_Prod();
            dockFindSetting_MainProd();
            dockFindSetting_Mutil();
            dockFindSetting_SellState();

            // A missing key defaults to "1", so on first use each search panel starts auto-hidden.
            if (m_cfgForm.GetValue("lap_Prod_Hidden", "1") == "1")
            { lap_Prod.AutoHidden = true; }
            else
            { lap_Prod.AutoHidden = false; }

            if (m_cfgForm.GetValue("lap_MainProd_Hidden", "1") == "1")
            { lap_MainProd.AutoHidden = true; }
            else
            { lap_MainProd.AutoHidden = false; }

            if (m_cfgForm.GetValue("lap_MutilProd_Hidden", "1") == "1")
            { lap_MutilProd.AutoHidden = true; }
            else
            { lap_MutilProd.AutoHidden = false; }

            if (m_cfgForm.GetValue("lap_SellState_Hidden", "1") == "1")
            { lap_SellState.AutoHidden = true; }
            else
            { lap_SellState.AutoHidden = false; }
        }
        #endregion

        #region 폼 닫을때 도킹패널 셋팅 저장 : CloseDockSetting()
        /// <summary>
        /// 폼 닫을때 도킹패널 셋팅 저장 
        /// </summary>
        private void CloseDockSetting()
        {
            // 도킹패널 높이 저장 
            m_cfgForm.SetValue("lap_Prod", lap_Prod.ItemHeight.Value.ToString());
            // ItemHeight.Value is saved as plain number text and read back by double.Parse in the
            // dockFindSetting_ methods, so both sides must stay numeric.
            m_cfgForm.SetValue("lap_MainProd", lap_MainProd.ItemHeight.Value.ToString());
            m_cfgForm.SetValue("lap_MutilProd", lap_MutilProd.ItemHeight.Value.ToString());
            m_cfgForm.SetValue("lap_SellState", lap_SellState.ItemHeight.Value.ToString());
            // Hidden state is saved as "1" or "0", the two values dockFindSetting compares
            // against.
            if (lap_Prod.AutoHidden)
            { m_cfgForm.SetValue("lap_Prod_Hidden", "1"); }
            else
            { m_cfgForm.SetValue("lap_Prod_Hidden", "0"); }

            if (lap_MainProd.AutoHidden)
            { m_cfgForm.SetValue("lap_MainProd_Hidden", "1"); }
            else
            { m_cfgForm.SetValue("lap_MainProd_Hidden", "0"); }

            if (lap_MutilProd.AutoHidden)
            { m_cfgForm.SetValue("lap_MutilProd_Hidden", "1"); }
            else
            { m_cfgForm.SetValue("lap_MutilProd_Hidden", "0"); }

            if (lap_SellState.AutoHidden)
            { m_cfgForm.SetValue("lap_SellState_Hidden", "1"); }
            else
            { m_cfgForm.SetValue("lap_SellState_Hidden", "0"); }
        }
        #endregion

        #region 상품매핑 도킹패널화면로드시 닫기 : dockFindSetting_Prod()
        /// <summary>
        /// 도킹패널화면로드시 닫기
        /// </summary>
        private void dockFindSetting_Prod()
        {
            // A panel with no saved height opens at 90 pixels.
            string _sH = m_cfgForm.GetValue("lap_Prod", "90");
            // Heights are stored as pixels and may hold a fractional value.
            lap_Prod.ItemHeight = new GridLength(double.Parse(_sH), GridUnitType.Pixel);

            // Seeds the remembered height so the docking handlers have a value before any resize
            // happens.
            m_ProdH = _sH;
        }

        #region 상품매핑도킹패널 높이 조절시 셋팅 저장: lap_Prod_SizeChanged(sender, e)
        /// <summary>
        /// 도킹패널 높이 조절시 셋팅 저장 
        /// </summary>
        private void lap_Prod_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Sizes reported while the panel is hidden are ignored, so collapsing it does not
            // overwrite the height to restore later.
            if (e.HeightChanged && !lap_Prod.IsHidden)
            { m_ProdH = e.NewSize.Height.ToString(); }
        }
        #endregion

        #region 상품매핑도킹패널 마우스 드래그 시작 : dockManager_Prod_DockItemStartDocking(sender, e)
        /// <summary>
        /// 도킹패널 마우스 드래그 시작 
        /// </summary>
        private void dockManager_Prod_DockItemStartDocking(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Before a drag starts the panel gets back its remembered height; the empty check
            // avoids a parse of empty text before any value is stored.
            if (m_ProdH != "")
            { lap_Prod.ItemHeight = new GridLength(double.Parse(m_ProdH), GridUnitType.Pixel); }
        }
        #endregion

        #region 상품매핑도킹패널 숨김 처리 : dockManager_Prod_DockItemHidden(sender, e)
        /// <summary>
        /// 도킹패널 숨김 처리 
        /// </summary>
        private void dockManager_Prod_DockItemHidden(object sender, DevExpress.Xpf.Docking.Base.ItemEventArgs e)
        {
            // When the panel auto-hides, its height is reset to the remembered value so it reopens
            // at the same size.
            if (m_ProdH != "")
            { lap_Prod.ItemHeight = new GridLength(double.Parse(m_ProdH), GridUnitType.Pixel); }
        }
        #endregion

        #endregion

        #region 멀티상품 도킹패널화면로드시 닫기 : dockFindSetting_Mutil()
        /// <summary>
        /// 도킹패널화면로드시 닫기
        /// </summary>
        private void dockFindSetting_Mutil()
        {
            // Same pattern as dockFindSetting_Prod, for the mapping-registration panel.
            string _sH = string.Empty;

            _sH = m_cfgForm.GetValue("lap_MutilProd", "90");
            // The default of 90 applies when no height has been saved yet.
            lap_MutilProd.ItemHeight = new GridLength(double.Parse(_sH), GridUnitType.Pixel);

            // Seeds m_MutilH so the docking handlers can restore a height straight after load.
            m_MutilH = _sH;
        }

        #region  멀티상품 도킹패널 높이 조절시 셋팅 저장: lap_MutilProd_SizeChanged(sender, e)
        /// <summary>
        /// 도킹패널 높이 조절시 셋팅 저장 
        /// </summary>
        private void lap_MutilProd_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Only visible heights are recorded; a hidden panel's size would not be a useful
            // height to restore.
            if (e.HeightChanged && !lap_MutilProd.IsHidden)
            { m_MutilH = e.NewSize.Height.ToString(); }
        }
        #endregion

        #region 멀티상품 도킹패널 마우스 드래그 시작 : dockManager_MutilProd_DockItemStartDocking(sender, e)
        /// <summary>
        /// 도킹패널 마우스 드래그 시작 
        /// </summary>
        private void dockManager_MutilProd_DockItemStartDocking(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Restores the remembered height before a drag, guarded against an empty value.
            if (m_MutilH != "")
            { lap_MutilProd.ItemHeight = new GridLength(double.Parse(m_MutilH), GridUnitType.Pixel); }
        }
        #endregion

        #region 멀티상품 도킹패널 숨김 처리 : dockManager_MutilProd_DockItemHidden(sender, e)
        /// <summary>
        /// 도킹패널 숨김 처리 
        /// </summary>
        private void dockManager_MutilProd_DockItemHidden(object sender, DevExpress.Xpf.Docking.Base.ItemEventArgs e)
        {
            // Restores the remembered height when the panel hides.
            if (m_MutilH != "")
            { lap_MutilProd.ItemHeight = new GridLength(double.Parse(m_MutilH), GridUnitType.Pixel); }
        }
        #endregion
               
        #endregion

        #region 진열상태 도킹패널화면로드시 닫기 : dockFindSetting_SellState()
        /// <summary>
        /// 도킹패널화면로드시 닫기
        /// </summary>
        private void dockFindSetting_SellState()
        {
            // Same pattern as the other panels, for the display/sell state panel.
            string _sH = string.Empty;

            _sH = m_cfgForm.GetValue("lap_SellState", "90");
            // The default of 90 applies when no height has been saved yet.
            lap_SellState.ItemHeight = new GridLength(double.Parse(_sH), GridUnitType.Pixel);

            // Seeds m_SellStateH for the docking handlers.
            m_SellStateH = _sH;
        }

        #region 진열상태 도킹패널 높이 조절시 셋팅 저장: lap_SellState_SizeChanged(sender, e)
        /// <summary>
        /// 도킹패널 높이 조절시 셋팅 저장 
        /// </summary>
        private void lap_SellState_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Heights are recorded only while the panel is visible.
            if (e.HeightChanged && !lap_SellState.IsHidden)
            { m_SellStateH = e.NewSize.Height.ToString(); }
        }
        #endregion

        #region 진열상태 도킹패널 마우스 드래그 시작 : dockManager_SellState_DockItemStartDocking(sender, e)
        /// <summary>
        /// 도킹패널 마우스 드래그 시작 
        /// </summary>
        private void dockManager_SellState_DockItemStartDocking(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Restores the remembered height before a drag.
            if (m_SellStateH != "")
            { lap_SellState.ItemHeight = new GridLength(double.Parse(m_SellStateH), GridUnitType.Pixel); }
        }
        #endregion

        #region 진열상태 도킹패널 숨김 처리 : dockManager_SellState_DockItemHidden(sender, e)
        /// <summary>
        /// 도킹패널 숨김 처리 
        /// </summary>
        private void dockManager_SellState_DockItemHidden(object sender, DevExpress.Xpf.Docking.Base.ItemEventArgs e)
        {
            // Restores the remembered height when the panel hides.
            if (m_SellStateH != "")
            { lap_SellState.ItemHeight = new GridLength(double.Parse(m_SellStateH), GridUnitType.Pixel); }
        }
        #endregion
        #endregion

        #region 상품조회 도킹패널화면로드시 닫기 : dockFindSetting_MainProd()
        /// <summary>
        /// 도킹패널화면로드시 닫기
        /// </summary>
        private void dockFindSetting_MainProd()
        {
            // Same pattern as the other panels, for the product-list panel; default height 90.
            string _sH = m_cfgForm.GetValue("lap_MainProd", "90");
            lap_MainProd.ItemHeight = new GridLength(double.Parse(_sH), GridUnitType.Pixel);

            // Seeds m_MainProdH for the docking handlers.
            m_MainProdH = _sH;
        }

        #region 상품조회 도킹패널 높이 조절시 셋팅 저장: lap_MainProd_SizeChanged(sender, e)
        /// <summary>
        /// 도킹패널 높이 조절시 셋팅 저장 
        /// </summary>
        private void lap_MainProd_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Heights are recorded only while the panel is visible.
            if (e.HeightChanged && !lap_MainProd.IsHidden)
            { m_MainProdH = e.NewSize.Height.ToString(); }
        }
        #endregion

        #region 상품조회 도킹패널 마우스 드래그 시작 : dockManager_MainProd_DockItemStartDocking(sender, e)
        /// <summary>
        /// 도킹패널 마우스 드래그 시작 
        /// </summary>
        private void dockManager_MainProd_DockItemStartDocking(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Restores the remembered height before a drag.
            if (m_MainProdH != "")
            { lap_MainProd.ItemHeight = new GridLength(double.Parse(m_MainProdH), GridUnitType.Pixel); }
        }
        #endregion

        #region 상품조회 도킹패널 숨김 처리 : dockManager_MainProd_DockItemHidden(sender, e)
        /// <summary>
        /// 도킹패널 숨김 처리 
        /// </summary>
        private void dockManager_MainProd_DockItemHidden(object sender, DevExpress.Xpf.Docking.Base.ItemEventArgs e)
        {
            // Restores the remembered height when the panel hides.
            if (m_MainProdH != "")
            { lap_MainProd.ItemHeight = new GridLength(double.Parse(m_MainProdH), GridUnitType.Pixel); }
        }
        #endregion

        #endregion

        #region 각 탭별 메뉴 상태 확인 : dockManager_Prod_ShowingMenu(sender, e), dockManager_MainProd_ShowingMenu(sender, e), SetMenuState(_Menu)
        /// <summary>
        /// 상품매핑탭 메뉴
        /// </summary>
        private void dockManager_Prod_ShowingMenu(object sender, DevExpress.Xpf.Docking.Base.ShowingMenuEventArgs e)
        {
            // The cast gives null for other menu types, which SetMenuState ignores.
            var _Menu = e.Menu as ItemContextMenu;
            SetMenuState(_Menu);
        }

        /// <summary>
        /// 카페24상품관리탭 메뉴
        /// </summary>
        private void dockManager_MainProd_ShowingMenu(object sender, DevExpress.Xpf.Docking.Base.ShowingMenuEventArgs e)
        {
            // Same menu adjustment as the mapping tab.
            var _Menu = e.Menu as ItemContextMenu;
            SetMenuState(_Menu);
        }

        /// <summary>
        /// 진열상태 관리탭 메뉴
        /// </summary>
        private void dockManager_SellState_ShowingMenu(object sender, DevExpress.Xpf.Docking.Base.ShowingMenuEventArgs e)
        {
            // Same menu adjustment for the display/sell state panel.
            var _Menu = e.Menu as ItemContextMenu;
            SetMenuState(_Menu);
        }

        /// <summary>
        /// 상품매핑탭, 카페24상품관리탭 메뉴셋팅
        /// </summary>
        /// <param name="_Menu"></param>
        private void SetMenuState(ItemContextMenu _Menu)
        {
            // Relies on the dock item menu holding at least four links in a fixed order: links 0
            // and 2 get new captions and links 1 and 3 are hidden. The casts throw if links 0 or 2
            // are not check items.
            if (_Menu != null)
            {
                ((BarCheckItemLink)_Menu.ItemMenuInfo.MenuController.Menu.ItemLinks[0]).Item.Content =  Properties.Resources.Str03182;
                ((BarCheckItemLink)_Menu.ItemMenuInfo.MenuController.Menu.ItemLinks[2]).Item.Content = Properties.Resources.Str04496;
                // Hiding rather than removing keeps the link positions stable for the next time
                // the menu opens.
                _Menu.ItemMenuInfo.MenuController.Menu.ItemLinks[1].IsVisible = false;
                _Menu.ItemMenuInfo.MenuController.Menu.ItemLinks[3].IsVisible = false;
            }
        }
        #endregion

        #region SingleProd
        #region 분류검색 콤보박스 선택시 처리 : cmbProduct_P_SelectionChanged(object sender, EventArgs e)
        /// <summary>
        /// 분류검색 콤보박스 선택시 처리 
        /// </summary>
        private void cmbProduct_P_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores the initial fill, when nothing is removed, so loading the screen does not
            // run a query.
            if (e.RemovedItems.Count == 0)
            { return; }

            // A null selection writes back the stored value, so the saved category is kept rather
            // than cleared.
            if (cmbProduct_P.SelectedValue != null)
            { m_cfgForm.SetValue("cmbProduct_P", cmbProduct_P.SelectedValue.ToString()); }
            else
            { m_cfgForm.SetValue("cmbProduct_P", m_cfgForm.GetValue("cmbProduct_P", "-1")); }

            // Refreshes the selected tab, then gives the SProd grid focus for keyboard navigation.
            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
            dataGrid_SProd.View.Focus();
        }
        #endregion

        #region 상품 팝업창처리 : btnProduct_P_Click(object sender, RoutedEventArgs e)
        /// <summary>
        /// 상품 팝업창처리 
        /// </summary>
        private void btnProduct_P_Click(object sender, RoutedEventArgs e)
        {
            // The category popup is opened in search mode; cancelling it changes nothing.
            ProductCategoryPopUpWindow formProductCate = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            formProductCate.Owner = this.Owner;
            if (formProductCate.ShowDialog() == true)
            {
                // The chosen sub-category code becomes the combo value; if it matches no item the
                // combo selection becomes null and the saved value is kept.
                cmbProduct_P.SelectedValue = formProductCate.Code2_Sub_Result;
                if (cmbProduct_P.SelectedValue != null)
                { m_cfgForm.SetValue("cmbProduct_P", cmbProduct_P.SelectedValue.ToString()); }
                else
                { m_cfgForm.SetValue("cmbProduct_P", m_cfgForm.GetValue("cmbProduct_P", "-1")); }
                // Raising Click refreshes the selected tab with the new category.
                btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
                dataGrid_SProd.View.Focus();
            }
        }
        #endregion

        #region 찾기 설정 버튼 처리 : btnFindSetup_P_Click(object sender, RoutedEventArgs e)
        /// <summary>
        /// 찾기 설정 버튼 처리 
        /// </summary>
        private void btnFindSetup_P_Click(object sender, RoutedEventArgs e)
        {
            // Opens the column picker under the button, centred; its choices decide which columns
            // GetSQL searches.
            m_FindSetupWindow_P.ShowDialog(btnFindSetup_P, HorizontalAlignment.Center);
        }
        #endregion

        #region 찾기 텍스트박스 엔터키 입력 시 처리 : txtFind_P_KeyDown(sender, e)
        /// <summary>
        /// 찾기 텍스트박스 엔터키 입력 시 처리 
        /// </summary>
        private void txtFind_P_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter starts a query, and Handled stops the key from reaching other handlers.
            if (e.Key == Key.Return)
            {
                //조회버튼 클릭발생
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;

                // When the search finds nothing, focus returns to the search box so the user can
                // change the term.
                if (m_dtTable_Prod.Rows.Count == 0)
                { txtFind_P.Focus(); }
            }
        }
        #endregion

        #region 상품 찾기 후 조회 : fbProduct_P_AfterFind(sender, succ)
        /// <summary>
        /// 상품 찾기 후 조회
        /// </summary>
        private void fbProduct_P_AfterFind(object sender, bool succ)
        {
            // Only a successful pick refreshes; a cancelled search leaves the grid as it is.
            if (succ)
            { btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent)); }
        }
        #endregion

        #region 매입처 찾기 후 조회 : fbCustomersBuy_AfterFind(sender, succ)
        /// <summary>
        /// 매입처 찾기 후 조회
        /// </summary>
        private void fbCustomersBuy_AfterFind(object sender, bool succ)
        {
            // A cancelled or failed supplier search leaves the current result as it is.
            if (!succ)
            { return; }

            // PerformClick goes through btnQuery_Click, so only the selected tab is refreshed.
            ControlsUtil.PerformClick(btnQuery);
        }
        #endregion

        #region 매핑여부 선택시 조회 처리 : cmbSycnYn_P_SelectionChanged(sender, e)
        /// <summary>
        /// 매핑여부 선택시 조회 처리 
        /// </summary>
        private void cmbSycnYn_P_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores the initial fill; later changes are saved and refresh only this tab, not the
            // one selected.
            if (e.RemovedItems.Count == 0)
            { return; }
            // The index is stored, not the text, because InitControls_SProd restores it with
            // SelectedIndex.
            m_cfgForm.SetValue("cmbSycnYn_P", cmbSycnYn_P.SelectedIndex.ToString());
            Cursor = Cursors.Wait;
            // Refreshes only the SProd grid, whichever tab is currently selected.
            RefreshSheet_SingleProd();
            Cursor = Cursors.Arrow;
        }
        #endregion

        #region 연결  버튼 처리 : btnProdSyncCheck_Click(sender, e)
        /// <summary>
        /// 연결  버튼 처리 
        /// </summary>
        private void btnProdSyncCheck_Click(object sender, RoutedEventArgs e)
        {
            // The three guards cover: no query run yet, a query with no rows, and no rows
            // selected; each shows the same prompt.
            if (m_dtTable_Prod == null)
            {
                MessageBox.Show("매핑정보를 갱신할 상품을 선택하여 주십시오", Properties.Resources.Str01055);
                return;
            }

            if (m_dtTable_Prod.Rows.Count == 0)
            {
                MessageBox.Show("매핑정보를 갱신할 상품을 선택하여 주십시오", Properties.Resources.Str01055);
                return;
            }

            if (dataGrid_SProd.SelectedItems.Count == 0)
            {
                MessageBox.Show("매핑정보를 갱신할 상품을 선택하여 주십시오", Properties.Resources.Str01055);
                return;
            }

            // Mapping refresh calls the Cafe24 API once per selected product, so the user must
            // confirm before it starts.
            if (MjLib.MsgBox.ShowYesNo("정말 선택한 상품의 매핑정보를 갱신하겠습니까?\n\n"
                 + "카페24 상품과 매핑정보가 다를경우 갱신하는 기능입니다.\n\n카페24 상품 수에 따라 처리시간이 다소 걸릴 수 있습니다.", "매핑갱신처리", false) == MessageBoxResult.No)
            { return; }

            Cursor = Cursors.Wait;
            // ProdSyncCheck shows its own progress, reports errors and re-queries the grid when
            // done.
            ProdSyncCheck();
            Cursor = Cursors.Arrow;     // 마우스 커서 화살표로
        }
        #endregion

        #region 재고전송 버튼 처리 : btnProdUpdateTest_Click(sender, e)
        /// <summary>
        /// 재고전송 버튼 처리 
        /// </summary>
        private void btnProdUpdateTest_Click(object sender, RoutedEventArgs e)
        {
            // Holds the code of the row being sent, reassigned on each loop pass.
            string product_no = string.Empty;

            // The same three guards as the mapping refresh: no query run yet, an empty result, or
            // nothing selected.
            if (m_dtTable_Prod == null)
            {
                MessageBox.Show("재고업데이트를 갱신할 상품을 선택하여 주십시오", Properties.Resources.Str01055);
                return;
            }

            if (m_dtTable_Prod.Rows.Count == 0)
            {
                MessageBox.Show("재고업데이트를 갱신할 상품을 선택하여 주십시오", Properties.Resources.Str01055);
                return;
            }

            if (dataGrid_SProd.SelectedItems.Count == 0)
            {
                MessageBox.Show("재고업데이트를 갱신할 상품을 선택하여 주십시오", Properties.Resources.Str01055);
                return;
            }

            // Rows are sent one by one in selection order; the local product code from the "code"
            // column is what is passed as product_no.
            foreach (var item in dataGrid_SProd.SelectedItems)
            {
                // DataRowView exposes the grid row, and Row gives the underlying DataRow with the
                // code column.
                product_no = ((DataRowView)item).Row["code"].ToString();
                // 카페24 상품정보 갱신
                m_ModCafe24.Cafe24ProdUpdate(GVar.Db, m_Cafe24Key.ToString(), product_no, 4, true, null, -1, false);
            }
        }
        #endregion
        #endregion

        #region 카페24상품조회

        #region 날짜타입선택시 조회 : cmbDateType_SelectionChanged(object sender, EventArgs e)
        /// <summary>
        /// 날짜타입선택시 조회 
        /// </summary>
        private void cmbDateType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores the initial fill; later changes save the type and show or hide the date
            // range without starting a query.
            if (e.RemovedItems.Count == 0)
            { return; }

            // Saved under the same key that InitControls_MallProd reads back.
            m_cfgForm.SetValue("카페24날짜Type", cmbDateType.SelectedIndex.ToString());
            // Type 0 means no date filter, so the picker is hidden.
            if (cmbDateType.SelectedIndex == 0)
            {
                dtpDate_MainProd.Visibility = Visibility.Hidden;
            }
            else
            {
                dtpDate_MainProd.Visibility = Visibility.Visible;
            }
        }
        #endregion

        #region 텍스트박스 엔터키 입력 시 처리 : txtGoodsNm_KeyDown(object sender, EventArgs e)
        /// <summary>
        /// 텍스트박스 엔터키 입력 시 처리 
        /// </summary>
        private void txtGoodsNm_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter refreshes the selected tab, normally this one, since the box lives on the
            // product-list tab.
            if (e.Key == Key.Return)
            {
                //조회버튼 클릭발생
                ControlsUtil.PerformClick(btnQuery);
                // Handled stops Enter from also reaching the grid or the form.
                e.Handled = true;

                // With no result table or no rows, focus goes back to the box so the user can edit
                // the term.
                if (m_dtTable_Shop == null)
                {
                    txtGoodsNm.Focus();
                    return;
                }
                if (m_dtTable_Shop.Rows.Count == 0)
                {
                    txtGoodsNm.Focus();
                    return;
                }
            }
        }
        #endregion

        #region 텍스트박스 엔터키 입력 시 처리 : txtGoodsNo_KeyDown(object sender, EventArgs e)
        /// <summary>
        /// 텍스트박스 엔터키 입력 시 처리 
        /// </summary>
        private void txtGoodsNo_KeyDown(object sender, KeyEventArgs e)
        {
            // Same Enter handling as the name box, for the product-number filter.
            if (e.Key == Key.Return)
            {
                //조회버튼 클릭발생
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;

                // Refocuses the box when the query produced no table or no rows.
                if (m_dtTable_Shop == null)
                {
                    txtGoodsNo.Focus();
                    return;
                }
                if (m_dtTable_Shop.Rows.Count == 0)
                {
                    txtGoodsNo.Focus();
                    return;
                }
            }
        }
        #endregion

        #region 텍스트박스 엔터키 입력 시 처리 : txtGoodsCd_KeyDown(object sender, EventArgs e)
        /// <summary>
        /// 텍스트박스 엔터키 입력 시 처리 
        /// </summary>
        private void txtGoodsCd_KeyDown(object sender, KeyEventArgs e)
        {
            // Same Enter handling, for the custom product code filter.
            if (e.Key == Key.Return)
            {
                //조회버튼 클릭발생
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;

                // Refocuses the box when the query produced no table or no rows.
                if (m_dtTable_Shop == null)
                {
                    txtGoodsCd.Focus();
                    return;
                }
                if (m_dtTable_Shop.Rows.Count == 0)
                {
                    txtGoodsCd.Focus();
                    return;
                }
            }
        }
        #endregion

        #region 판매상태 : cmbSellState2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        /// <summary>
        /// A new sell-state filter is saved and the shop product list is fetched again from the
        /// API, page by page.
        /// </summary>
        private void cmbSellState2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores the initial fill of the combo.
            if (e.RemovedItems.Count == 0)
            { return; }

            m_cfgForm.SetValue("cmbSellState2", cmbSellState2.SelectedIndex.ToString());
            Cursor = Cursors.Wait;
            // Refreshes only the product-list tab.
            RefreshSheet_MallProd_MutilPage();
            Cursor = Cursors.Arrow;
        }
        #endregion
        #endregion

        #region 매핑상품등록

        #region 날짜타입선택시 조회 : cmbDateType_Mutil_SelectionChanged(object sender, SelectionChangedEventArgs e)
        /// <summary>
        /// 날짜타입선택시 조회 
        /// </summary>
        private void cmbDateType_Mutil_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores the initial fill; later changes save the Mutil date type and toggle its
            // picker without a query.
            if (e.RemovedItems.Count == 0)
            { return; }

            m_cfgForm.SetValue("카페24날짜Type_멀티", cmbDateType_Mutil.SelectedIndex.ToString());
            // Type 0 means no date filter, so the picker is hidden.
            if (cmbDateType_Mutil.SelectedIndex == 0)
            {
                dtpDate_MainProd_Mutil.Visibility = Visibility.Hidden;
            }
            else
            {
                dtpDate_MainProd_Mutil.Visibility = Visibility.Visible;
            }
        }
        #endregion

        #region 텍스트박스 엔터키 입력 시 처리 : txtGoodsNm_Mutil_KeyDown(object sender, EventArgs e)
        /// <summary>
        /// 텍스트박스 엔터키 입력 시 처리 
        /// </summary>
        private void txtGoodsNm_Mutil_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter refreshes the selected tab, which is the mapping-registration tab when this
            // box has focus.
            if (e.Key == Key.Return)
            {
                //조회버튼 클릭발생
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;

                // Refocuses the box when nothing came back.
                if (m_dtTable_Mutil == null)
                {
                    txtGoodsNm_Mutil.Focus();
                    return;
                }
                if (m_dtTable_Mutil.Rows.Count == 0)
                {
                    txtGoodsNm_Mutil.Focus();
                    return;
                }
            }
        }
        #endregion

        #region 텍스트박스 엔터키 입력 시 처리 : txtGoodsNo_Mutil_KeyDown(object sender, EventArgs e)
        /// <summary>
        /// 텍스트박스 엔터키 입력 시 처리 
        /// </summary>
        private void txtGoodsNo_Mutil_KeyDown(object sender, KeyEventArgs e)
        {
            // Same Enter handling, for the product-number filter on this tab.
            if (e.Key == Key.Return)
            {
                //조회버튼 클릭발생
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;

                // Refocuses the box when nothing came back.
                if (m_dtTable_Mutil == null)
                {
                    txtGoodsNo_Mutil.Focus();
                    return;
                }
                if (m_dtTable_Mutil.Rows.Count == 0)
                {
                    txtGoodsNo_Mutil.Focus();
                    return;
                }
            }
        }
        #endregion

        #region 텍스트박스 엔터키 입력 시 처리 : txtGoodsCd_Mutil_KeyDown(object sender, EventArgs e)
        /// <summary>
        /// 텍스트박스 엔터키 입력 시 처리 
        /// </summary>
        private void txtGoodsCd_Mutil_KeyDown(object sender, KeyEventArgs e)
        {
            // Same Enter handling, for the custom code filter on this tab.
            if (e.Key == Key.Return)
            {
                //조회버튼 클릭발생
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;

                // Refocuses the box when nothing came back.
                if (m_dtTable_Mutil == null)
                {
                    txtGoodsCd_Mutil.Focus();
                    return;
                }
                if (m_dtTable_Mutil.Rows.Count == 0)
                {
                    txtGoodsCd_Mutil.Focus();
                    return;
                }
            }
        }
        #endregion

        #region 판매상태 : cmbSellState3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        /// <summary>
        /// Changing the sell-state filter reloads every page from the API and then re-merges the
        /// local mappings.
        /// </summary>
        private void cmbSellState3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            { return; }

            // Saved under the key that InitControls_Mutil reads back.
            m_cfgForm.SetValue("cmbSellState3", cmbSellState3.SelectedIndex.ToString());
            Cursor = Cursors.Wait;
            RefreshSheet_MutilSync();
            Cursor = Cursors.Arrow;
        }
        #endregion

        #region 매핑여부 선택시 조회 처리 : cmbSycnYn_Mutil_SelectionChanged(sender, e)
        /// <summary>
        /// 매핑여부 선택시 조회 처리 
        /// </summary>
        private void cmbSycnYn_Mutil_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores the initial fill; later changes save the index and rebuild the Mutil grid.
            if (e.RemovedItems.Count == 0)
            { return; }
            // RefreshSheet_MutilSync filters on pcode1 in memory, so the shop API is still called
            // for every page.
            m_cfgForm.SetValue("cmbSycnYn_Mutil", cmbSycnYn_Mutil.SelectedIndex.ToString());
            Cursor = Cursors.Wait;
            RefreshSheet_MutilSync();
            Cursor = Cursors.Arrow;
        }
        #endregion
       
        #region 매핑삭제 버튼 처리 : btnMutilSyncDel_Click(sender, e)
        /// <summary>
        /// 매핑삭제 버튼 처리 
        /// </summary>
        private void btnMutilSyncDel_Click(object sender, RoutedEventArgs e)
        {
            // Three guards: no query run yet, an empty result, or no selection.
            if (m_dtTable_Mutil == null)
            {
                MessageBox.Show("매핑삭제할 상품을 선택하여 주십시오", Properties.Resources.Str01055);
                return;
            }

            if (m_dtTable_Mutil.Rows.Count == 0)
            {
                MessageBox.Show("매핑삭제할 상품을 선택하여 주십시오", Properties.Resources.Str01055);
                return;
            }

            if (dataGrid_MutilSync.SelectedItems.Count == 0)
            {
                MessageBox.Show("매핑삭제할 상품을 선택하여 주십시오", Properties.Resources.Str01055);
                return;
            }

            // The prompt warns that auto mappings are kept; DelSyncProd deletes only rows whose
            // syncstate is manual.
            if (MjLib.MsgBox.ShowYesNo("정말 선택한 상품의 매핑정보를 삭제하시겠습니까?\n"
                + "\n자동 매핑건은 삭제되지 않습니다.", "매핑삭제처리", false) == MessageBoxResult.No)
            { return; }
            Cursor = Cursors.Wait;
            // DelSyncProd updates the affected rows in place, so the grid is not re-queried
            // afterwards.
            DelSyncProd();
            Cursor = Cursors.Arrow;
        }
        #endregion

        #region ColumnBand 드래그시 컬럼 이동 처리 : dataGrid_MutilSync_CurrentColumnChanged(sender, e)
        /// <summary>
        /// ColumnBand 드래그시 컬럼 이동 처리
        /// </summary>
        private void dataGrid_MutilSync_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            // CurrentColumnChanged can fire while XAML is still loading; nothing is done until the
            // control is initialized.
            if (!IsInitialized)
            { return; }

            // Acts only when the move came from Enter, so mouse clicks and Tab presses can still
            // land on read-only columns.
            if (!Keyboard.IsKeyDown(Key.Return) && !dataGrid_MutilSync.IsEnterKeyPressed)
            { return; }

            // MoveNextCell changes the current column again and raises this event again, so Enter
            // keeps skipping until it reaches an editable column.
            if (!IsTabStopColumn(e.NewColumn.FieldName))
            { dataview_Mutil.MoveNextCell(); }
        }

        /// <summary>
        /// Tab 키에 의해 활성이 되는 필드 확인 
        /// </summary>
        private bool IsTabStopColumn(string _fieldName)
        {
            // Columns count as stops by default; only an explicit AllowEditing of False turns them
            // off.
            bool _bRet = true;

            // A field name that is not a column of dataGrid_MutilSync is never a stop.
            if (dataGrid_MutilSync.Columns[_fieldName] == null)
            { return false; }

            // DefaultBoolean has three values; Default and True both leave the column as a stop.
            if ((DevExpress.Utils.DefaultBoolean)dataGrid_MutilSync.Columns[_fieldName].GetValue(ColumnBase.AllowEditingProperty)
                == DevExpress.Utils.DefaultBoolean.False)
            { _bRet = false; }

            return _bRet;
        }
        #endregion

        #region 그리드 마우스 클릭시  선택된 품목 색변경 : dataGrid_MutilSync_CurrentItemChanged(sender, e)
        /// <summary>
        /// 그리드 마우스 클릭시  선택된 품목 색변경
        /// </summary>
        private void dataGrid_MutilSync_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // The shared grid helper recolours the newly current row.
            dataGrid_MutilSync.RowChangedSelection(e);
        }
        #endregion

        #region 원하는칼럼에값이없을시 처리 : dataview_Mutil_PreviewKeyDown(sender, e)
        /// <summary>
        /// 원하는칼럼에값이없을시 처리
        /// </summary>
        private void dataview_Mutil_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Handles only Enter pressed while the pname editor is open.
            if (e.Key != Key.Return)
            { return; }
            if (dataGrid_MutilSync.View.ActiveEditor == null)
            { return; }
            // Only the pname column opens the product search, so other columns are left alone.
            if (new string[] { "pname" }.Contains(dataGrid_MutilSync.CurrentColumn.FieldName) == false)
            { return; }

            string _contents = string.Empty;
            string _editValue = string.Empty;

            // The cell's stored value and the editor's current text are both read; the workaround
            // below runs only when both are empty.
            if (dataGrid_MutilSync.GetFocusedValue() != null)
            { _contents = dataGrid_MutilSync.GetFocusedValue().ToString(); }

            if (dataGrid_MutilSync.View.ActiveEditor != null && dataGrid_MutilSync.View.ActiveEditor.EditValue != null)
            { _editValue = dataGrid_MutilSync.View.ActiveEditor.EditValue.ToString(); }
            
            // Assigning 1 and then an empty string leaves the text empty while passing the editor
            // through a value change, so Enter on a blank product name still goes on to
            // validation.
            if (_contents == string.Empty && _editValue == string.Empty)
            {
                dataGrid_MutilSync.View.ActiveEditor.EditValue = 1;
                dataGrid_MutilSync.View.ActiveEditor.EditValue = string.Empty;
            }
        }
        #endregion

        #region 그리드 값 변경 시 처리 : view_CellValueChanged(sender, e)
        /// <summary>
        /// 그리드 값 변경 시 처리
        /// </summary>
        private void dataview_Mutil_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            object oldValue = e.OldValue;
            object newValue = e.Value;
        }
        #endregion

        #region 품목코드 수정 : dataview_Mutil_GotFocus(sender, e), dataview_Mutil_ShowingEditor(sender, e)
        /// <summary>
        /// 하단 데이터가 파싱시 바로 수정 창이 띄어지도록 처리
        /// </summary>
        private void dataview_Mutil_GotFocus(object sender, RoutedEventArgs e)
        {
            // When a query returns exactly one row, focusing the grid opens its editor at once so
            // the user can type straight away.
            if (m_dtTable_Mutil != null && m_dtTable_Mutil.Rows.Count == 1 && dataview_Mutil.ActiveEditor == null)
            { dataview_Mutil.ShowEditor(); }
        }

        /// <summary>
        /// 품목코드를 수정// Editor 켜주는 함수.
        /// </summary>
        private void dataview_Mutil_ShowingEditor(object sender, DevExpress.Xpf.Grid.ShowingEditorEventArgs e)
        {
            // Rows come from m_dtTable_Mutil, so the cast to DataRowView holds for every row.
            DataRowView _dtRow = (DataRowView)e.Row;
            bool _isAutoState = false;

            // "자동" is the auto-mapping label set by AddSyncProdCheck; those rows are read-only
            // here.
            if (_dtRow["syncstate"].ToString() == "자동")
            { _isAutoState = true; }

            switch (e.Column.FieldName)
            {
                // Only pname is guarded; other columns open their editors without these checks.
                case "pname":            //상품명, FindBox     
                    if (_isAutoState)
                    {
                        // Shows a short notice for 1000 ms and cancels editing, so an auto mapping
                        // can't be replaced from this grid.
                        FloatMsg.Show("자동매핑건 수정불가", false, 1000);
                        e.Cancel = true;
                        break;
                    }
                    // Manual mapping needs input rights; without them the editor stays closed.
                    if (GVar.Auth.CheckAuth(GetType().Name, AuthorityType.INPUT, false, true, true) == false)
                    { e.Cancel = true; }

                    break;

            }
        }
        #endregion

        #region 상품명 수정 : GridColumn_Pname_Validate(sender, e), SyncManualProd(_listindex, _prodFindedRow, _isActiveEditor)
        /// <summary>
        /// Validate 시점
        /// 매핑  : 상품명 수정
        /// </summary>
        private void GridColumn_Pname_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            // Stays null if the search window is cancelled, which the mapping step below checks.
            DataRow _prodFindedRow = null;
            var _dtRow = (DataRowView)e.Row;
            // The view row handle is turned into a list index, the same index SyncManualProd uses
            // to find the DataRow in m_dtTable_Mutil.
            int _listIndex = dataGrid_MutilSync.GetListIndexByRowHandle(e.RowHandle);

            #region 상품검색창 활성화
            // Two PC settings choose one of three product search windows; each gets the typed text
            // as its starting search and allows neither multi-select nor adding new products.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False"))) // 코파스 상품검색창 호출
            {
                // A null cell value becomes an empty search term instead of a null reference.
                ProductDalvazoFindWindow.Params _pParam = new ProductDalvazoFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                _pParam.IsAllowMultiSelect = false;
                _pParam.IsAllowProdAddNew = false;
                _prodFindedRow = TableBase.ShowFindWindow(new ProductTable.DataFind(), _pParam, Window.GetWindow(this));
            }
            else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))  // 상품검색창 호출
            {
                // Used when the simple-search setting is false; this is the normal product search
                // window.
                ProductFindWindow.Params _pParam = new ProductFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                _pParam.IsAllowMultiSelect = false;
                _pParam.IsAllowProdAddNew = false;
                _prodFindedRow = TableBase.ShowFindWindow(new ProductTable.DataFind(), _pParam, Window.GetWindow(this));
            }
            else
            {
                // Used when the simple-search setting is true.
                ProductInformalFindWindow.Params _pParam = new ProductInformalFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                _pParam.IsAllowMultiSelect = false;
                _pParam.IsAllowProdAddNew = false;
                _prodFindedRow = TableBase.ShowFindWindow(new ProductTable.DataFind(), _pParam, Window.GetWindow(this));
            }
            #endregion

            #region 수동 매핑 처리
            // A picked product is saved as a manual mapping and shown in the open editor.
            if (_prodFindedRow != null)
            { SyncManualProd(_listIndex, _prodFindedRow, true); }
            else
            {
                // With no product chosen the editor closes; after Enter the cursor stays on the
                // same cell instead of moving on.
                dataGrid_MutilSync.View.HideEditor();
                if (dataGrid_MutilSync.IsEnterKeyPressed)
                { dataGrid_MutilSync.StayCurrentCell(e); }
            }
            #endregion
        }

        /// <summary>
        /// 검색창을 통해서 상품명 수동 매핑
        /// </summary>
        /// <param name="_listindex">수동매핑시킬 listindex</param>
        /// <param name="_prodFindedRow">매핑시킬 상품</param>
        private void SyncManualProd(int _listindex, DataRow _prodFindedRow, bool _isActiveEditor)        // 상품검색창에서 찾아온 상품을 수동매핑
        {
            // _listindex must be a list index into m_dtTable_Mutil, not a view row handle, or the
            // wrong product gets the mapping.
            DataRow _selDtrow = m_dtTable_Mutil.Rows[_listindex];

            // The cast assumes the search result's code column holds an int.
            int _pcode = (int)_prodFindedRow["code"];

            // 수동 매핑 저장
            if (SaveSyncManualProd(_selDtrow, _pcode))
            {
                // With the editor open, the name goes into the editor, whose value the grid
                // commits to pname when editing ends; otherwise the row is written directly.
                if (_isActiveEditor)
                { dataGrid_MutilSync.View.ActiveEditor.EditValue = _prodFindedRow["name"]; }
                else
                { _selDtrow["pname"] = _prodFindedRow["name"]; }

                // The row gets the same local codes that were just stored, so the grid matches
                // what AddSyncProdCheck would load next time.
                _selDtrow["pcode"] = _pcode;
                _selDtrow["pcode1"] = _prodFindedRow["code1"];
                _selDtrow["pcode2"] = _prodFindedRow["code2"];
                _selDtrow["pnorm"] = _prodFindedRow["norm"];
                _selDtrow["remarks"] = _prodFindedRow["remarks"];
                // Marking the row manual lets ShowingEditor allow later edits and DelSyncProd
                // delete it.
                _selDtrow["syncstate"] = "수동";
            }
            else
            { MessageBox.Show("매핑처리시 오류가 발생하였습니다.", "확인"); }
        }

        /// <summary>
        /// 수동 매핑 저장
        /// </summary>
        private bool SaveSyncManualProd(DataRow _dtRow, int _iPcode)
        {
            // Reused first for the count and delete queries, then for the insert.
            string _sSql = string.Empty;    // sql문저장용

            // With no shop selected nothing is written, and SyncManualProd shows its error
            // message.
            if (cmbCafe24_Key.SelectedValue == null)
            { return false; }

            #region 해당 상품에 대해 수동 매핑 정보 삭제
            // A non-empty pcode means the row already has a mapping; that existing link is removed
            // first so the product has a single link for these identifiers.
            if (_dtRow["pcode"].ToString() != "")
            {
                _sSql = "SELECT COUNT(*) AS cnt FROM cafe24_prod AS a";
                _sSql += " WHERE";
                // The delete keys on the combo value, while the insert below uses m_Cafe24Key;
                // SetCafeKey keeps these equal whenever the selected key exists.
                _sSql += " a.c24_kcode = " + cmbCafe24_Key.SelectedValue?.ToString();
                _sSql += " AND a.pcode = " + _dtRow["pcode"].ToString();
                _sSql += " AND a.product_no = '" + SqlText(_dtRow["product_no"]) + "'";
                _sSql += " AND a.product_code = '" + SqlText(_dtRow["product_code"]) + "'";
                _sSql += " AND a.option_code = '" + SqlText(_dtRow["option_code"]) + "'";
                // The old link is deleted only when exactly one matching row exists; with 0 or
                // several matches it is left as is.
                if (int.Parse(GVar.Db.ExecuteScalar(_sSql, false)) == 1)
                {
                    _sSql = "DELETE FROM cafe24_prod";
                    _sSql += " WHERE ";
                    _sSql += " c24_kcode = " + cmbCafe24_Key.SelectedValue?.ToString();
                    _sSql += " AND pcode = " + _dtRow["pcode"].ToString();
                    _sSql += " AND product_no = '" + SqlText(_dtRow["product_no"]) + "'";
                    _sSql += " AND product_code = '" + SqlText(_dtRow["product_code"]) + "'";
                    _sSql += " AND option_code = '" + SqlText(_dtRow["option_code"]) + "'";
                    // Runs through the silent variant; its result is not checked before the new
                    // link is inserted.
                    GVar.Db.ExecuteNonQuerySilent(_sSql);
                }
            }
            #endregion

            // Read once and passed through SqlText like the other text values.
            string _optionCode = string.Empty;
            _optionCode = _dtRow["option_code"].ToString();

            // autoyn is written as 1, which AddSyncProdCheck reads back as manual (0 means auto).
            _sSql = string.Format("INSERT INTO {0} (c24_kcode, pcode, product_no, product_code, product_name, option_code, option_name, retail_price,price, supply_price, additional_amount, tax_type, autoyn, data_created, data_creator, data_updater) VALUES (", "cafe24_prod");
            // The shop key is numeric, so it is written unquoted.
            _sSql += " " + m_Cafe24Key.ToString();
            _sSql += ", " + _iPcode.ToString();
            // Text fields go through SqlText, so a quote inside a product name cannot end the SQL
            // literal.
            _sSql += ", '" + SqlText(_dtRow["product_no"]) + "'";
            _sSql += ", '" + SqlText(_dtRow["product_code"]) + "'";
            _sSql += ", '" + SqlText(_dtRow["product_name"]) + "'";
            _sSql += ", '" + SqlText(_optionCode) + "'";
            _sSql += ", '" + SqlText(_dtRow["option_name"]) + "'";
            // Price fields are numeric and are concatenated unquoted with their current text form.
            _sSql += ", " + _dtRow["retail_price"]?.ToString();
            _sSql += ", " + _dtRow["price"]?.ToString();
            _sSql += ", " + _dtRow["supply_price"]?.ToString();
            _sSql += ", " + _dtRow["additional_amount"]?.ToString();
            _sSql += ", '" + SqlText(_dtRow["tax_type"]) + "'";
            // 1 here is the autoyn value that marks a manual mapping.
            _sSql += ", 1";
            // NOW() stamps the creation time on the database server, not the client.
            _sSql += ", NOW()";
            // The logged-in user is recorded as both creator and updater of the new link.
            _sSql += ", " + GVar.LoginUser.UserCode.ToString();
            _sSql += ", " + GVar.LoginUser.UserCode.ToString();
            _sSql += " )";

            // Success means at least one row was inserted; zero affected rows returns false.
            if (GVar.Db.ExecuteNonQuerySilent(_sSql) > 0)
            { return true; }

            return false;
        }

        /// <summary>
        /// SQL 문자열 값 이스케이프
        /// </summary>
        private static string SqlText(object _value)
        {
            // Null becomes empty; DBNull also ends up empty because its ToString is empty.
            if (_value == null)
            { return string.Empty; }

            // Backslashes are doubled first and quotes second; for O'Neil\ the result is
            // O''Neil\\. Reversing the order would not change quotes, but doing backslashes first
            // keeps the added quote pairs free of backslashes.
            return _value.ToString().Replace("\\", "\\\\").Replace("'", "''");
        }
        #endregion
        #endregion

        #region SellState
        #region 날짜타입선택시 조회 : cmbDateType_SellState_SelectionChanged(object sender, SelectionChangedEventArgs e)
        /// <summary>
        /// 날짜타입선택시 조회 
        /// </summary>
        private void cmbDateType_SellState_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores the initial fill; later changes save the date type under this tab's own key
            // and toggle the picker.
            if (e.RemovedItems.Count == 0)
            { return; }

            m_cfgForm.SetValue("카페24날짜Type_품절관리", cmbDateType_SellState.SelectedIndex.ToString());
            // Type 0 means no date filter, so the picker is hidden.
            if (cmbDateType_SellState.SelectedIndex == 0)
            {
                dtpDate_SellState.Visibility = Visibility.Hidden;
            }
            else
            {
                dtpDate_SellState.Visibility = Visibility.Visible;
            }
        }
        #endregion

        #region 텍스트박스 엔터키 입력 시 처리 : txtGoodsNm_SellState_KeyDown(object sender, EventArgs e)
        /// <summary>
        /// 텍스트박스 엔터키 입력 시 처리 
        /// </summary>
        private void txtGoodsNm_SellState_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter refreshes the selected tab, the SellState tab when this box has focus.
            if (e.Key == Key.Return)
            {
                //조회버튼 클릭발생
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;

                // Refocuses the box when the query produced no table or no rows.
                if (m_dtTable_SellState == null)
                {
                    txtGoodsNm_SellState.Focus();
                    return;
                }
                if (m_dtTable_SellState.Rows.Count == 0)
                {
                    txtGoodsNm_SellState.Focus();
                    return;
                }
            }
        }
        #endregion

        #region 텍스트박스 엔터키 입력 시 처리 : txtGoodsNo_SellState_KeyDown(object sender, EventArgs e)
        /// <summary>
        /// 텍스트박스 엔터키 입력 시 처리 
        /// </summary>
        private void txtGoodsNo_SellState_KeyDown(object sender, KeyEventArgs e)
        {
            // Same Enter handling, for the product-number filter on this tab.
            if (e.Key == Key.Return)
            {
                //조회버튼 클릭발생
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;

                // Refocuses the box when nothing came back.
                if (m_dtTable_SellState == null)
                {
                    txtGoodsNo_SellState.Focus();
                    return;
                }
                if (m_dtTable_SellState.Rows.Count == 0)
                {
                    txtGoodsNo_SellState.Focus();
                    return;
                }
            }
        }
        #endregion

        #region 텍스트박스 엔터키 입력 시 처리 : txtGoodsCd_SellState_KeyDown(object sender, EventArgs e)
        /// <summary>
        /// 텍스트박스 엔터키 입력 시 처리 
        /// </summary>
        private void txtGoodsCd_SellState_KeyDown(object sender, KeyEventArgs e)
        {
            // Same Enter handling, for the custom code filter on this tab.
            if (e.Key == Key.Return)
            {
                //조회버튼 클릭발생
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;

                // Refocuses the box when nothing came back.
                if (m_dtTable_SellState == null)
                {
                    txtGoodsCd_SellState.Focus();
                    return;
                }
                if (m_dtTable_SellState.Rows.Count == 0)
                {
                    txtGoodsCd_SellState.Focus();
                    return;
                }
            }
        }
        #endregion

        #region 판매상태 : cmbSellState_SelectionChanged(object sender, SelectionChangedEventArgs e)
        /// <summary>
        /// A new sell-state filter is saved and the whole SellState list is fetched again from the
        /// API.
        /// </summary>
        private void cmbSellState_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores the initial fill of the combo.
            if (e.RemovedItems.Count == 0)
            { return; }

            m_cfgForm.SetValue("cmbSellState", cmbSellState.SelectedIndex.ToString());
            Cursor = Cursors.Wait;
            RefreshSheet_SellState();
            Cursor = Cursors.Arrow;
        }
        #endregion

        #region 매핑여부 선택시 조회 처리 : cmbSycnYn_SellState_SelectionChanged(sender, e)
        /// <summary>
        /// 매핑여부 선택시 조회 처리 
        /// </summary>
        private void cmbSycnYn_SellState_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores the initial fill; later changes save the index and rebuild the SellState
            // grid.
            if (e.RemovedItems.Count == 0)
            { return; }
            m_cfgForm.SetValue("cmbSycnYn_SellState", cmbSycnYn_SellState.SelectedIndex.ToString());
            Cursor = Cursors.Wait;
            RefreshSheet_SellState();
            Cursor = Cursors.Arrow;
        }
        #endregion

        #region 진열상태 처리 버튼 처리 : btnDispState_Click(sender, e)
        /// <summary>
        /// 진열상태 처리 버튼 처리 
        /// </summary>
        private void btnDispState_Click(object sender, RoutedEventArgs e)
        {
            // Three guards: no query run yet, an empty result, or no selection.
            if (m_dtTable_SellState == null)
            {
                MessageBox.Show("진열상태를 변경할 상품을 선택하여 주십시오", Properties.Resources.Str01055);
                return;
            }

            if (m_dtTable_SellState.Rows.Count == 0)
            {
                MessageBox.Show("진열상태를 변경할 상품을 선택하여 주십시오", Properties.Resources.Str01055);
                return;
            }

            if (dataGrid_SellState.SelectedItems.Count == 0)
            {
                MessageBox.Show("진열상태를 변경할 상품을 선택하여 주십시오", Properties.Resources.Str01055);
                return;
            }

            // Index 0 is the placeholder entry; the dropdown is opened so the user can pick a real
            // value.
            if (cmbDispState_Update.SelectedIndex == 0)
            {
                MessageBox.Show("변경할 진열상태 값을 선택하여 주십시오", Properties.Resources.Str01055);
                cmbDispState_Update.IsDropDownOpen = true;
                return;
            }

            // Each selected row is one API call, so the change must be confirmed first.
            if (MjLib.MsgBox.ShowYesNo("정말 선택한 상품의 진열상태를 변경하시겠습니까?", "카페24 진열상태변경", false) == MessageBoxResult.No)
            { return; }

            int iCnt = 0;
            // Clears errors from any earlier batch so the summary counts only this run.
            m_dtTable_Err.Clear();

            Cursor = Cursors.Wait;

            string state = "";
            // Index 1 maps to T and index 2 to F, matching the values written into the display
            // column below.
            if (cmbDispState_Update.SelectedIndex == 1)
            { state = "T"; }
            else
            { state = "F"; }
            ProgressDialog formProgress = new ProgressDialog();
            // The progress maximum equals the number of selected rows; Increase is called once per
            // row whether it succeeds or not.
            formProgress.Show(this.Owner, "카페24 진열상태 변경중...", dataGrid_SellState.SelectedItems.Count);

            foreach (DataRowView item in dataGrid_SellState.SelectedItems)
            {
                string error = string.Empty;
                DataRow _selDrv = item.Row;

                // On success the row is updated in place without re-querying; on failure the API
                // error text goes to the error table.
                if (m_ModCafe24.Cafe24StateUpdate(GVar.Db, _selDrv, m_Cafe24Key.ToString(), 6, state, out error))
                {
                    _selDrv["display"] = state == "T" ? "T" : "F";
                    _selDrv["display_text"] = state == "T" ? "진열함" : "진열안함";
                    // AcceptChanges clears the row's modified state, so the grid sees it as
                    // unchanged data.
                    _selDrv.AcceptChanges();
                    iCnt++;
                }
                else
                {
                    SetErrDataTable_Selling(_selDrv, error);
                }
                formProgress.Increase();
            }
            formProgress.Close();

            Cursor = Cursors.Arrow;

            // For example, with 5 rows selected and 3 succeeding, the error dialog opens with "5건
            // 중 3건 성공"; with no errors only a 1-second float message appears.
            if (m_dtTable_Err != null)
            {
                if (m_dtTable_Err.Rows.Count > 0)
                {
                    ShowErrDataTable("※ 처리대상 " + dataGrid_SellState.SelectedItems.Count.ToString() + "건 중 " + iCnt.ToString() + "건 성공");
                }
                else
                { FloatMsg.Show("※ 처리대상 " + dataGrid_SellState.SelectedItems.Count.ToString() + "건 중 " + iCnt.ToString() + "건 성공", this, false, 1000); }
            }
            else
            { FloatMsg.Show("※ 처리대상 " + dataGrid_SellState.SelectedItems.Count.ToString() + "건 중 " + iCnt.ToString() + "건 성공", this, false, 1000); }
        }
        #endregion

        #region 판매상태 처리 버튼 처리 : btnSellState_Click(sender, e)
        /// <summary>
        /// 판매상태 처리 버튼 처리 
        /// </summary>
        private void btnSellState_Click(object sender, RoutedEventArgs e)
        {
            // Same three guards as the display-state button.
            if (m_dtTable_SellState == null)
            {
                MessageBox.Show("판매상태를 변경할 상품을 선택하여 주십시오", Properties.Resources.Str01055);
                return;
            }

            if (m_dtTable_SellState.Rows.Count == 0)
            {
                MessageBox.Show("판매상태를 변경할 상품을 선택하여 주십시오", Properties.Resources.Str01055);
                return;
            }

            if (dataGrid_SellState.SelectedItems.Count == 0)
            {
                MessageBox.Show("판매상태를 변경할 상품을 선택하여 주십시오", Properties.Resources.Str01055);
                return;
            }

            // Index 0 is the placeholder; the dropdown opens so a real value can be chosen.
            if (cmbSellState_Update.SelectedIndex == 0)
            {
                MessageBox.Show("변경할 판매상태 값을 선택하여 주십시오", Properties.Resources.Str01055);
                cmbSellState_Update.IsDropDownOpen = true;
                return;
            }

            if (MjLib.MsgBox.ShowYesNo("정말 선택한 상품의 판매상태를 변경하시겠습니까?", "카페24 판매상태변경", false) == MessageBoxResult.No)
            { return; }

            int iCnt = 0;
            // Clears errors from any earlier batch.
            m_dtTable_Err.Clear();

            Cursor = Cursors.Wait;

            string state = "";
            // Index 1 maps to T and index 2 to F.
            if (cmbSellState_Update.SelectedIndex == 1)
            { state = "T"; }
            else
            { state = "F"; }
            ProgressDialog formProgress = new ProgressDialog();
            // The progress maximum is the selection count; each row advances it once.
            formProgress.Show(this.Owner, "카페24 판매상태 변경중...", dataGrid_SellState.SelectedItems.Count);
            foreach (DataRowView item in dataGrid_SellState.SelectedItems)
            {
                string error = string.Empty;
                DataRow _selDrv = item.Row;

                // Same flow as the display update, but updating selling and selling_text on
                // success.
                if (m_ModCafe24.Cafe24StateUpdate(GVar.Db, _selDrv, m_Cafe24Key.ToString(), 5, state, out error))
                {
                    _selDrv["selling"] = state == "T" ? "T" : "F";
                    _selDrv["selling_text"] = state == "T" ? "판매함" : "판매안함";
                    // AcceptChanges clears the row's modified state after the local update.
                    _selDrv.AcceptChanges();
                    iCnt++;
                }
                else
                {
                    SetErrDataTable_Selling(_selDrv, error);
                }
                formProgress.Increase();
            }
            formProgress.Close();

            Cursor = Cursors.Arrow;

            // Shows the error dialog only when at least one row failed; otherwise a short float
            // message with the counts.
            if (m_dtTable_Err != null)
            {
                if (m_dtTable_Err.Rows.Count > 0)
                {
                    ShowErrDataTable("※ 처리대상 " + dataGrid_SellState.SelectedItems.Count.ToString() + "건 중 " + iCnt.ToString() + "건 성공");
                }
                else
                { FloatMsg.Show("※ 처리대상 " + dataGrid_SellState.SelectedItems.Count.ToString() + "건 중 " + iCnt.ToString() + "건 성공", this, false, 1000); }
            }
            else
            { FloatMsg.Show("※ 처리대상 " + dataGrid_SellState.SelectedItems.Count.ToString() + "건 중 " + iCnt.ToString() + "건 성공", this, false, 1000); }
        }
        #endregion

        #region ColumnBand 드래그시 컬럼 이동 처리 : dataGrid_SellState_CurrentColumnChanged(sender, e)
        /// <summary>
        /// ColumnBand 드래그시 컬럼 이동 처리
        /// </summary>
        private void dataGrid_SellState_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            // Same Enter-driven skip logic as the Mutil grid, applied to the SellState grid.
            if (!IsInitialized)
            { return; }

            // Acts only when Enter caused the column change.
            if (!Keyboard.IsKeyDown(Key.Return) && !dataGrid_SellState.IsEnterKeyPressed)
            { return; }

            // MoveNextCell raises this event again until IsTabStopColumn reports a stop.
            if (!IsTabStopColumn(e.NewColumn.FieldName))
            { dataview_SellState.MoveNextCell(); }
        }
        #endregion

        #region 그리드 마우스 클릭시  선택된 품목 색변경 : dataGrid_SellState_CurrentItemChanged(sender, e)
        /// <summary>
        /// 그리드 마우스 클릭시 선택된 품목 색변경
        /// </summary>
        private void dataGrid_SellState_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // The shared grid helper recolours the newly current row.
            dataGrid_SellState.RowChangedSelection(e);
        }
        #endregion

        #region 카페24상품 진열/판매상태 조회 : RefreshSheet_SellState()
        /// <summary>
        /// 조회
        /// </summary>
        private void RefreshSheet_SellState()
        {
            // 검색 조건 셋팅
            string _productName = txtGoodsNm_SellState.Text;    // 상품명
            // All three text filters go to the API as typed, including empty strings.
            string _productcode = txtGoodsNo_SellState.Text;    // 상품코드         
            string _customProductcode = txtGoodsCd_SellState.Text;    // 자체상품코드

            // Index 0 sends an empty state (no filter), 1 sends T and 2 sends F.
            string _state = string.Empty;         // 상품 판매상태            
            if (cmbSellState.SelectedIndex == 0)
            { _state = ""; }
            else if (cmbSellState.SelectedIndex == 1)
            { _state = "T"; }
            else if (cmbSellState.SelectedIndex == 2)
            { _state = "F"; }

            // Date type 0 sends empty strings, so no date filter is applied; 1 filters on regDt
            // and 2 on modDt using the picker's two dates.
            string _dateType = string.Empty;      // 날짜타입
            string _fromDate = string.Empty;      // 검색시작일
            string _toDate = string.Empty;              // 검색종료일
            if (cmbDateType_SellState.SelectedIndex == 0)
            {
                _dateType = "";
                _fromDate = "";
                _toDate = "";
            }
            else if (cmbDateType_SellState.SelectedIndex == 1)
            {
                _dateType = "regDt";
                _fromDate = dtpDate_SellState.Text1;
                _toDate = dtpDate_SellState.Text2;


            }
            else if (cmbDateType_SellState.SelectedIndex == 2)
            {
                _dateType = "modDt";
                _fromDate = dtpDate_SellState.Text1;
                _toDate = dtpDate_SellState.Text2;
            }


            // The table is dropped first, so a query with zero pages leaves it null and the grid
            // is cleared below.
            if (m_dtTable_SellState != null)
            { m_dtTable_SellState = null; }

            int _pageCnt = 0;                               // 페이지 카운트
            int _offset = 0;                                // 페이지 옵셋

            // The icon list is used both to build the table columns and to decide which custom_
            // columns become visible at the end.
            DataTable iconTable = m_ModCafe24.Cafe24IConList(GVar.Db);
            
            // The page count drives the loop below; the same filters are passed to each page
            // fetch.
            _pageCnt = m_ModCafe24.Cafe24ProdSearchTotal_PageCnt(GVar.Db, _productName, _productcode, _customProductcode, _state, _dateType, _fromDate, _toDate, true,1);

            if (_pageCnt > 0)
            {
                // The empty template includes the icon columns, so its column order must match the
                // pages returned by Cafe24ProdSearchSellState.
                if (m_dtTable_SellState == null)
                { m_dtTable_SellState = m_ModCafe24.GetCafe24ProdTotalSerchEmptyTable_SellState(iconTable).Copy(); }

                ProgressDialog formProcess = new ProgressDialog();
                // The progress maximum is the page count, so it advances once per page rather than
                // per row.
                formProcess.Show(Application.Current.MainWindow, "카페24 상품 조회중..", double.Parse(_pageCnt.ToString()));
                for (int l = 0; l < _pageCnt; l++)
                {
                    // Each call fetches one page starting at _offset with the same filters.
                    DataTable _dtTmpTable = m_ModCafe24.Cafe24ProdSearchSellState(GVar.Db, _productName, _productcode, _customProductcode, _state, _dateType, _fromDate, _toDate, true, _offset, iconTable);
                    if (_dtTmpTable != null && _dtTmpTable.Rows.Count > 0)
                    {
                        for (int i = 0; i < _dtTmpTable.Rows.Count; i++)
                        {
                            DataRow _in_row = m_dtTable_SellState.NewRow();
                            // ItemArray is copied by position, so the page table's columns must be
                            // in the same order as the template.
                            _in_row.ItemArray = _dtTmpTable.Rows[i].ItemArray.Clone() as object[];
                            m_dtTable_SellState.Rows.Add(_in_row);
                            // Rows are accepted as they arrive, so the table holds no pending
                            // changes when it is bound.
                            m_dtTable_SellState.AcceptChanges();
                        }
                    }
                    formProcess.Increase();
                    // Pages are 100 rows apart; for 3 pages the offsets are 0, 100 and 200.
                    _offset += 100;
                }
                formProcess.Close();
            }

            // Null only when the page count was zero.
            if (m_dtTable_SellState == null)
            {
                dataGrid_SellState.ItemsSource = null;
                return;
            }

            // Adds the local mapping columns and fills them from cafe24_prod before the mapping
            // filter is applied.
            AddSyncProdCheck_SellState();

            // Filters on pcode1: mapped rows hold a local code and unmapped ones keep the column
            // default of an empty string.
            if (cmbSycnYn_SellState.SelectedIndex > 0)
            {
                DataTable _dtSync = null;
                string selectionStr = string.Empty;

                if (cmbSycnYn_SellState.SelectedIndex == 1)
                { selectionStr = " pcode1 <> ''"; } // 매핑건만
                else if (cmbSycnYn_SellState.SelectedIndex == 2)
                { selectionStr = " pcode1 = ''"; } // 매핑안된건만


                // With no matching rows, _dtSync stays null and the table becomes null, so the
                // grid shows nothing.
                DataRow[] drs = m_dtTable_SellState.Select(selectionStr);
                if (drs.Length > 0)
                {
                    // 상품코드가 존재하지 않는 건 구조만 동일한 테이블 생성
                    _dtSync = m_dtTable_SellState.Clone();

                    // Values are copied by column name into a table with the same schema.
                    for (int j = 0; j < drs.Length; j++)
                    {
                        DataRow row = _dtSync.NewRow();
                        for (int jj = 0; jj < m_dtTable_SellState.Columns.Count; jj++)
                        { row[m_dtTable_SellState.Columns[jj].ColumnName] = drs[j][m_dtTable_SellState.Columns[jj].ColumnName]; }
                        _dtSync.Rows.Add(row);
                    }
                }

                // The filtered copy replaces the full table, so the action buttons and the icon
                // button act only on the rows shown.
                m_dtTable_SellState = null;
                if (_dtSync != null && _dtSync.Rows.Count > 0)
                { m_dtTable_SellState = _dtSync.Copy(); }
            }

            // 그리드 셋팅
            dataGrid_SellState.ItemsSource = m_dtTable_SellState;
            dataGrid_SellState.View.Focus();

            // Checks custom_1 to custom_30; a column is shown only when the icon list has exactly
            // one row with that code. This loop never hides columns.
            for (int i = 0; i < 30; i++)
            {
                string columnName = "custom_" + (i+1).ToString();
                // The code value is built here, not taken from user input, so the filter text is
                // always custom_ followed by a number.
                DataRow[] select = iconTable.Select($"code = '{columnName}'");
                if (select != null && select.Length == 1)
                {
                    // FirstOrDefault returns null for icon codes with no matching grid column, and
                    // those are skipped.
                    GridColumn mygcts = dataGrid_SellState.Columns.FirstOrDefault(col => col.FieldName == columnName);
                    if (mygcts != null)
                    { mygcts.Visible = true; }
                }
            }
        }
        #endregion

        #region 상품등록그리드관련 : InitControls_SellState()
        /// <summary>
        /// 상품등록그리드관련
        /// </summary>
        private void InitControls_SellState()
        {
            // Same mapping filter indexes as the other tabs, applied in memory to pcode1 by
            // RefreshSheet_SellState.
            List<KeyValuePair<int, string>> dataSycn = new List<KeyValuePair<int, string>>();
            dataSycn.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00428));
            dataSycn.Add(new KeyValuePair<int, string>(1, "매핑건만"));
            dataSycn.Add(new KeyValuePair<int, string>(2, "매핑안된건만"));
            cmbSycnYn_SellState.ItemsSource = dataSycn;
            cmbSycnYn_SellState.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbSycnYn_SellState", "0"));

            // Index 0 is all, 1 is sent as T and 2 as F.
            List<KeyValuePair<int, string>> dataSellState = new List<KeyValuePair<int, string>>();
            dataSellState.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00428));
            dataSellState.Add(new KeyValuePair<int, string>(1, "판매함"));
            dataSellState.Add(new KeyValuePair<int, string>(2, "판매안함"));
            cmbSellState.ItemsSource = dataSellState;
            cmbSellState.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbSellState", "0"));

            // Index 0 is a placeholder that btnSellState_Click rejects; the choice is not saved,
            // so it resets on each open.
            List<KeyValuePair<int, string>> state = new List<KeyValuePair<int, string>>();
            state.Add(new KeyValuePair<int, string>(0, "선택"));
            state.Add(new KeyValuePair<int, string>(1, "판매함"));
            state.Add(new KeyValuePair<int, string>(2, "판매안함"));
            cmbSellState_Update.ItemsSource = state;
            cmbSellState_Update.SelectedIndex = 0;

            // Index 0 is a placeholder that btnDispState_Click rejects.
            List<KeyValuePair<int, string>> dispState = new List<KeyValuePair<int, string>>();
            dispState.Add(new KeyValuePair<int, string>(0, "선택"));
            dispState.Add(new KeyValuePair<int, string>(1, "진열함"));
            dispState.Add(new KeyValuePair<int, string>(2, "진열안함"));
            cmbDispState_Update.ItemsSource = dispState;
            cmbDispState_Update.SelectedIndex = 0;

            // The date type is restored under this tab's own key.
            cmbDateType_SellState.SelectedIndex = int.Parse(m_cfgForm.GetValue("카페24날짜Type_품절관리", "0"));
            if (cmbDateType_SellState.SelectedIndex == 0)
            {
                dtpDate_SellState.Visibility = Visibility.Hidden;
            }
            else
            {
                dtpDate_SellState.Visibility = Visibility.Visible;
            }
            // Resets the picker to today on every open; only the date type is remembered between
            // sessions.
            dtpDate_SellState.ToDay();
        }
        #endregion

        #region 매핑상품등록테이블에 컬럼 추가 : AddSyncProdCheck_SellState()
        /// <summary>
        /// 매핑상품등록테이블에 매핑/수동/자동 컬럼 추가
        /// </summary>
        private void AddSyncProdCheck_SellState()
        {

            // pcode1 defaults to an empty string so the "pcode1 = ''" filter catches rows without
            // a mapping; the other added columns default to DBNull.
            DataColumn _dc = new DataColumn("pcode1", typeof(string));
            _dc.DefaultValue = string.Empty;
            // Each refresh builds a new table, so these columns are added once per table; adding
            // them to the same table twice would throw on the duplicate names.
            m_dtTable_SellState.Columns.Add(_dc);

            _dc = new DataColumn("pcode2", typeof(string));
            m_dtTable_SellState.Columns.Add(_dc);

            _dc = new DataColumn("pname", typeof(string));
            m_dtTable_SellState.Columns.Add(_dc);

            _dc = new DataColumn("pnorm", typeof(string));
            m_dtTable_SellState.Columns.Add(_dc);

            _dc = new DataColumn("syncstate", typeof(string));
            m_dtTable_SellState.Columns.Add(_dc);

            // pcode is an int column so SyncManualProd and DelSyncProd can store the local product
            // code or DBNull.
            _dc = new DataColumn("pcode", typeof(int));
            m_dtTable_SellState.Columns.Add(_dc);

            // cur_qty is filled only for the database user whose link query selects a stock
            // quantity.
            _dc = new DataColumn("cur_qty", typeof(int));
            m_dtTable_SellState.Columns.Add(_dc);

            _dc = new DataColumn("remarks", typeof(string)); // 적요
            m_dtTable_SellState.Columns.Add(_dc);
            // Loads the links for the current shop key; with no links nothing is merged and every
            // row stays unmapped.
            SetSyncProdTable();
            if (m_dtTable_Sync != null && m_dtTable_Sync.Rows.Count > 0)
            {
                for (int i = 0; i < m_dtTable_Sync.Rows.Count; i++)
                {
                    DataRow _dr = m_dtTable_Sync.Rows[i];
                    // A link matches on product number, product code and option code; only an
                    // exact single match is updated, so links matching no row or several rows are
                    // skipped.
                    DataRow[] _foundResult = m_dtTable_SellState.Select(" product_no = '" + _dr["product_no"].ToString()
                                                                  + "' AND product_code  = '" + _dr["product_code"].ToString()
                                                                  + "' AND option_code  = '" + _dr["option_code"].ToString() + "'");
                    if (_foundResult.Length == 1)
                    {
                        _foundResult[0]["pcode"] = _dr["pcode"];
                        _foundResult[0]["pcode1"] = _dr["pcode1"];
                        _foundResult[0]["pcode2"] = _dr["pcode2"];
                        _foundResult[0]["pname"] = _dr["pname"];
                        _foundResult[0]["pnorm"] = _dr["pnorm"];
                        _foundResult[0]["remarks"] = _dr["remarks"];
                        // autoyn 0 shows as auto and any other value as manual; the manual insert
                        // in SaveSyncManualProd writes 1.
                        if (int.Parse(_dr["autoyn"].ToString()) == 0)
                        { _foundResult[0]["syncstate"] = "자동"; }
                        else
                        { _foundResult[0]["syncstate"] = "수동"; }

                        // The quantity column exists in the link table only under the same user
                        // condition, so reading it elsewhere would fail.
                        if (GVar.Db.DbUser == "exampleuser")
                        { _foundResult[0]["cur_qty"] = _dr["cur_qty"]; }
                    }
                }
            }
        }
        #endregion

        #region 판매상태 상품 그리드 그리드관련 : InitSpread_SellState()
        /// <summary>
        /// Runs only for the database user that has the SellState tab, using grid config slot 3.
        /// </summary>
        private void InitSpread_SellState()
        {
            // 초기화 
            dataGrid_SellState.SetMjStyle(m_cfgGrids[3], this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL, MjWpfControls.MjDataGrid.CustomSummaryType.SUM);

            // 수량 타입 특성 필드 세팅
            dataGrid_SellState.SetColumnTypeNumber("cur_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false); 
            // The header names storehouse 1, the same storehouse code 1 that SetSyncProdTable
            // joins for cur_qty.
            string colName = "최종재고(" + J3Main.DbObject.StoreHousesTable.GetName("1", GVar.Db) + ")";
            dataGrid_SellState.Columns["cur_qty"].Header = colName;
        }
        #endregion

        #region 재고아이콘처리버튼 처리 : btnImgTest_Click(sender, e)
        /// <summary>
        /// 아이콘 변경 화면 호출 : btnImgTest_Click(sender, e)
        /// </summary>
        private void btnImgTest_Click(object sender, RoutedEventArgs e)
        {
            // Three guards: no query run yet, an empty result, or no selection.
            if (m_dtTable_SellState == null)
            {
                MessageBox.Show("아이콘을 변경할 상품을 선택하여 주십시오", Properties.Resources.Str01055);
                return;
            }

            if (m_dtTable_SellState.Rows.Count == 0)
            {
                MessageBox.Show("아이콘을 변경할 상품을 선택하여 주십시오", Properties.Resources.Str01055);
                return;
            }

            if (dataGrid_SellState.SelectedItems.Count == 0)
            {
                MessageBox.Show("아이콘을 변경할 상품을 선택하여 주십시오", Properties.Resources.Str01055);
                return;
            }

            // product_no 컬럼 기준으로 데이터를 그룹화
            var groupByProductNo = dataGrid_SellState.SelectedItems
                .Cast<DataRowView>()
                .GroupBy(item => item["product_no"])
                .Select(group => new
                {
                    ProductNo = group.Key,
                    Items = group.ToList()
                });

            // 새로운 테이블 생성
            DataTable dtTemp = new DataTable();
            // Typed as object so the grouped key can be stored as is.
            dtTemp.Columns.Add("product_no", typeof(object));

            // 그룹화된 데이터를 기반으로 새 테이블 생성
            foreach (var group in groupByProductNo)
            {
                foreach (var item in group.Items)
                {
                    // Every selected row becomes one row here, so a product picked in several
                    // option rows appears several times until the distinct step.
                    DataRow newRow = dtTemp.NewRow();
                    newRow["product_no"] = group.ProductNo;
                    foreach (DataColumn col in dtTemp.Columns)
                    {
                        if (col.ColumnName != "product_no")
                        {
                            newRow[col.ColumnName] = item[col.ColumnName];
                        }
                    }
                    // For example, three option rows of product 12 and one of product 15 give four
                    // rows here.
                    dtTemp.Rows.Add(newRow);
                }
            }

            // 중복 제거된 테이블 생성
            DataTable dtDistinct = dtTemp.AsEnumerable()
                .GroupBy(row => new { product_no = row.Field<int>("product_no") })
                .Select(g =>
                {
                    // Grouping reads product_no as int, so the values must be boxed ints or
                    // Field<int> throws; the example above reduces to two rows, 12 and 15.
                    DataRow distinctRow = dtTemp.NewRow();
                    distinctRow["product_no"] = g.Key.product_no;
                    return distinctRow;
                })
                .CopyToDataTable();

            // CopyToDataTable throws on an empty sequence, but the selection guard above ensures
            // at least one row.
            Cafe24ProdIconImageWindow formWindow = new Cafe24ProdIconImageWindow();
            formWindow.m_DtTable = dtDistinct;
            formWindow.Owner = this.Owner;
            formWindow.ShowDialog();
            // Only a confirmed icon change reloads the SellState grid from the API.
            if (formWindow.DialogResult == true)
            { RefreshSheet_SellState(); }
        }
        #endregion
       
        #region SetErrDataTable_Selling() : 에러 테이블 셋팅
        /// <summary>
        /// Adds one failure row for a state change; midx holds the Cafe24 product number.
        /// </summary>
        private void SetErrDataTable_Selling(DataRow _nRow, string _sMsg)
        {
            DataRow _row = m_dtTable_Err.NewRow();
            _row["midx"] = _nRow["product_no"].ToString();
            // Rows with an option code include it in the message; rows for products without
            // options leave it out.
            if (_nRow["option_code"].ToString() != "")
            {
                _row["msg"] = "(카페24 상품번호: " + _nRow["product_no"].ToString() + ", 카페24 상품코드:" + _nRow["product_code"].ToString()
                    + ", 카페24 옵션코드:" + _nRow["option_code"].ToString() + ") " + Environment.NewLine + _sMsg;
            }
            else // 옵션이 없는 상품일 경우
            {
                _row["msg"] = "(카페24 상품번호: " + _nRow["product_no"].ToString() + ", 카페24 상품코드:" + _nRow["product_code"].ToString()
                     + ") " + Environment.NewLine + _sMsg;
            }
            // Rows go into the shared m_dtTable_Err that the calling button clears at the start of
            // its batch.
            m_dtTable_Err.Rows.Add(_row);
        }
        #endregion

        #endregion

        #region 리스트 조회

        #region 선택된 탭 조회 : RefreshSheetMain()
        /// <summary>
        /// 선택된 탭 리스트 조회
        /// </summary>
        private void RefreshSheetMain()
        {
            // Tab indexes 0 to 3 are mapping, product list, mapping registration and display/sell
            // state; each refresh is wrapped in a wait cursor.
            switch (myTabCtrl.SelectedIndex)
            {
                case 0:
                    Cursor = Cursors.Wait;
                    // A database query only; no Cafe24 API call.
                    RefreshSheet_SingleProd();
                    Cursor = Cursors.Arrow;
                    break;
                case 1:
                    Cursor = Cursors.Wait;
                    // Pages through the Cafe24 API, so it can take a while for large shops.
                    RefreshSheet_MallProd_MutilPage();
                    Cursor = Cursors.Arrow;
                    break;
                case 2:
                    Cursor = Cursors.Wait;
                    // Pages through the API and then merges local links.
                    RefreshSheet_MutilSync();
                    Cursor = Cursors.Arrow;
                    break;
                case 3:
                    Cursor = Cursors.Wait;
                    // The SellState tab header is visible only for one user, so other users
                    // normally never reach this case.
                    RefreshSheet_SellState();
                    Cursor = Cursors.Arrow;
                    break;
            }
        }
        #endregion

        #region 리스트 조회 : RefreshSheet_SingleProd(), GetSqlSelect_SingleProd()
        /// <summary>
        /// 상품연결관리 화면 리스트 조회 
        /// </summary>
        private void RefreshSheet_SingleProd()
        {
            //select문
            string sSql = GetSqlSelect_SingleProd();
            // Every condition starts with " AND"; the first one is stripped when the WHERE clause
            // is built.
            string sCondition = string.Empty;

            // Product code 1 is always excluded from the list.
            sCondition = sCondition + " AND a.code <> 1";  //배송비 상품은 무조건 표기안함.

            // Limits detail rows to the business site set in config, defaulting to 1.
            sCondition = sCondition + string.Format(" AND b.ocode = {0}", int.Parse(GVar.ConfigDB.GetValue("카페24관할사업장", "1")));

            //분류콤보박스 선택된 항목이 있을시 조건걸어줌
            if (cmbProduct_P.SelectedIndex > 0)
            { sCondition = sCondition + " AND c.code2 LIKE '" + cmbProduct_P.SelectedValue?.ToString() + "%'"; }

            // int.Parse requires the finder code to be numeric; codes of 0 or less add no filter.
            if (fbProduct_P.Code != string.Empty && int.Parse(fbProduct_P.Code) > 0)
            { sCondition = sCondition + string.Format(" AND a.code = {0}", fbProduct_P.Code); }

            // With several suppliers chosen, ResultMutiCode is appended right after the column, so
            // it must carry its own operator, for example an IN list.
            if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
            {
                if (fbCustomersBuy.Code != "" && fbCustomersBuy.Code != null)
                { sCondition = sCondition + string.Format(" AND b.cust_buy_code_d = {0}", fbCustomersBuy.Code); }
            }
            else
            { sCondition = sCondition + string.Format(" AND b.cust_buy_code_d {0}", fbCustomersBuy.ResultMutiCode); }

            //select문에 조건걸어줌 품명 및 상품코드 입력시 조건 걸어줌.
            if (txtFind_P.Text != string.Empty && m_FindSetupWindow_P.SelCount() > 0)
            { sCondition = sCondition + " AND (" + m_FindSetupWindow_P.GetSQL(txtFind_P.Text, false, false) + ")"; }

            // Mapped rows are those with a non-empty g.product_no from the auto-mapping LEFT JOIN;
            // IFNULL turns a missing join into an empty string.
            if (cmbSycnYn_P.SelectedIndex == 1)//매핑건만
            { sCondition = sCondition + " AND IFNULL(g.product_no,'') <> ''"; }
            else if (cmbSycnYn_P.SelectedIndex == 2)//매핑안된건
            { sCondition = sCondition + " AND IFNULL(g.product_no,'') = ''"; }

            // Only products linked to the current shop key appear in this tab.
            sCondition = sCondition + " AND m.c24_kcode =" + m_Cafe24Key.ToString();

            // Substring(4) drops the leading " AND" (space plus three letters); " AND a.code <> 1
            // AND …" becomes "WHERE a.code <> 1 AND …". The string is never empty, because the
            // first conditions are added unconditionally.
            if (sCondition != string.Empty)
            { sSql = sSql + " WHERE" + sCondition.Substring(4); }

            //order by 조건 걸어줌
            sSql += " ORDER BY a.code";

            // The old table is disposed before the replacement is bound.
            if (m_dtTable_Prod != null)
            { m_dtTable_Prod.Dispose(); }

            // The new table replaces the grid source, which drops any selection made on the
            // previous result.
            m_dtTable_Prod = GVar.Db.GetDataTable(sSql, true, false);

            //그리드에 Load
            dataGrid_SProd.ItemsSource = m_dtTable_Prod;
        }

        /// <summary>
        /// 필요한 쿼리 묶어서 리턴 
        /// </summary>
        private string GetSqlSelect_SingleProd()
        {
            // Builds the SELECT and FROM parts only; RefreshSheet_SingleProd adds WHERE and ORDER
            // BY.
            string sSql = string.Empty;

            sSql = "SELECT";
            sSql += " a.code, a.code1,";
            sSql += " a.name AS pname, a.norm,";
            sSql += " c.name AS pclassnm1,";
            sSql += " e.name AS prod_cate_name2,";  // 중분류 명
            sSql += " f.name AS prod_cate_name3,";   // 소분류 명
            sSql += " h.name AS taxnm,";
            sSql += " b.buyprice, b.saleprice, b.baseprice,";
            sSql += " a.tax_yn AS p_tax_yn,";
            sSql += " m.cafe24_code, m.code2,";
            // Every g column is wrapped in IFNULL because g comes from a LEFT JOIN and is missing
            // for unmapped products.
            sSql += " IFNULL(g.product_no,'') AS product_no,";
            sSql += " IFNULL(g.product_code,'') AS product_code,";
            sSql += " IFNULL(g.product_name,'') AS product_name,";
            sSql += " IFNULL(g.option_code,'') AS option_code,";
            sSql += " IFNULL(g.option_name,'') AS option_name,";
            sSql += " IFNULL(g.retail_price,0) AS retail_price,";
            sSql += " IFNULL(g.price,0) AS price,";
            sSql += " IFNULL(g.supply_price,0) AS supply_price,";
            sSql += " IFNULL(g.additional_amount,0) AS additional_amount,";
            sSql += " IFNULL(g.tax_type,'') AS tax_type";
            sSql += " , d.comp_name AS cust_buy_name, d.code1 AS cust_buy_code_d";
            // The extra code column is selected only with the add-on flag on, matching where
            // ProdSyncCheck reads it.
            if (GVar.ConfigDB.AddonAllalor)
                sSql += " , a.cafe24_code2_allalor";
            sSql += ", c24.name AS shop_name, c24.mall_id";

            // The query starts from the product-to-shop link table, so only linked products can
            // appear.
            sSql += " FROM cafe24_prod_link AS m";

            // Inner joins drop any product missing its detail row, any of its three categories or
            // its tax code entry.
            sSql += " INNER JOIN product_m AS a ON m.pcode = a.code";

            sSql += " INNER JOIN product_d AS b ON a.code = b.pcode";

            sSql += " INNER JOIN product_category AS c"
                + " ON a.prod_cate_code = c.code";

            sSql += " INNER JOIN product_category2 AS e"
                + " ON a.prod_cate_code2 = e.code";

            sSql += " INNER JOIN product_category3 AS f"
                + " ON a.prod_cate_code3 = f.code";

            // The tax name comes from code dictionary category 4; GMod supplies the table and
            // filter for the current language.
            sSql += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " AS h"
               + " ON a.tax_yn = h.code AND h.cate_code = 4" + GMod.GetTransWhr("h");

            //고객사 관련 조인
            sSql += " LEFT JOIN customers AS d "
                + " ON b.cust_buy_code_d = d.code ";

            // With no shop selected the join uses -1, the same value m_Cafe24Key holds when
            // nothing is selected.
            if (cmbCafe24_Key.SelectedValue == null)
            { sSql += " LEFT JOIN cafe24_prod AS g ON g.pcode = a.code AND g.c24_kcode = -1"; }
            else
            { sSql += " LEFT JOIN cafe24_prod AS g ON g.pcode = a.code AND g.c24_kcode = " + m_Cafe24Key.ToString(); }
                
            // This condition is part of the LEFT JOIN's ON clause, not the WHERE, so manual
            // mappings don't drop products; they just leave the g columns empty for those rows.
            sSql += " AND g.autoyn = 0";

            // The shop name is reached through g, so it is empty for products without an auto
            // mapping.
            sSql += " LEFT JOIN cafe24_key AS c24 ON g.c24_kcode=c24.code";
            return sSql;
        }
        #endregion

        #region 카페24 상품 전체조회 : RefreshSheet_MallProd_MutilPage()
        /// <summary>
        /// 조회
        /// </summary>
        private void RefreshSheet_MallProd_MutilPage()
        {
            // 검색 조건 셋팅
            string _productName = txtGoodsNm.Text;  // 상품명
            // All three text filters go to the API as typed, including empty strings.
            string _productcode = txtGoodsNo.Text;  // 상품코드
            string _customProductcode = txtGoodsCd.Text; // 자체상품코드
            // Date type 0 sends empty strings (no date filter); 1 uses regDt and 2 modDt with the
            // picker dates.
            string _dateType = string.Empty; // 날짜타입
            string _fromDate = string.Empty; // 검색시작일
            string _toDate = string.Empty; // 검색종료일
            string _state = string.Empty;

            if (cmbDateType.SelectedIndex == 0)
            {
                _dateType = "";
                _fromDate = "";
                _toDate = "";
            }
            else if (cmbDateType.SelectedIndex == 1)
            {
                _dateType = "regDt";
                _fromDate = dtpDate_MainProd.Text1;
                _toDate = dtpDate_MainProd.Text2;
            }
            else if (cmbDateType.SelectedIndex == 2)
            {
                _dateType = "modDt";
                _fromDate = dtpDate_MainProd.Text1;
                _toDate = dtpDate_MainProd.Text2;
            }

            // Index 0 sends no state, 1 sends T and 2 sends F.
            if (cmbSellState2.SelectedIndex == 0)
            { _state = ""; }
            else if (cmbSellState2.SelectedIndex == 1)
            { _state = "T"; }
            else if (cmbSellState2.SelectedIndex == 2)
            { _state = "F"; }
            // The table is dropped first, so zero pages means the grid is cleared below.
            if (m_dtTable_Shop != null)
                {  m_dtTable_Shop = null;  }

            int _pageCnt = 0;       // 페이지 카운트
            int _offset = 0;        // 페이지 옵셋

            // The page count sets how many 100-row fetches the loop makes.
            _pageCnt = m_ModCafe24.Cafe24ProdSearchTotal_PageCnt(GVar.Db, _productName, _productcode, _customProductcode, _state, _dateType, 
                _fromDate, _toDate, true,1);
            if (_pageCnt > 0)
            {
                // The template's column order must match the fetched pages, because rows are
                // copied by position.
                if (m_dtTable_Shop == null)
                { m_dtTable_Shop = m_ModCafe24.GetCafe24ProdTotalSerchEmptyTable().Copy(); }

                // 동기화할 상품 리스트 
                ProgressDialog formProcess = new ProgressDialog();
                // The progress maximum is the page count.
                formProcess.Show(Application.Current.MainWindow, "카페24 상품 조회중..", double.Parse(_pageCnt.ToString()));
                for (int j = 0; j < _pageCnt; j++)
                {
                    // Unlike the page count call, each page fetch also receives the shop key.
                    DataTable _dtTmpTable = m_ModCafe24.Cafe24ProdSearchTotal(GVar.Db, _productName, _productcode, _customProductcode, _state, _dateType, 
                        _fromDate, _toDate, true, _offset, m_Cafe24Key.ToString());
                    if (_dtTmpTable != null && _dtTmpTable.Rows.Count > 0)
                    {
                        for (int i = 0; i < _dtTmpTable.Rows.Count; i++)
                        {
                            DataRow _in_row = m_dtTable_Shop.NewRow();
                            // ItemArray is copied by position into the template's columns.
                            _in_row.ItemArray = _dtTmpTable.Rows[i].ItemArray.Clone() as object[];
                            m_dtTable_Shop.Rows.Add(_in_row);
                            m_dtTable_Shop.AcceptChanges();
                        }
                    }
                    formProcess.Increase();
                    // The offset moves 100 rows per page: 0, 100, 200 and so on.
                    _offset = _offset + 100;
                }
                formProcess.Close();
            }

            // Null only when the page count was zero.
            if (m_dtTable_Shop == null)
            {
                dataGrid_MainProd.ItemsSource = null;
                return;
            }
               
            // No local mapping columns are merged on this tab; it shows the shop data as returned.
            dataGrid_MainProd.ItemsSource = m_dtTable_Shop;
            dataGrid_MainProd.View.Focus();        
        }
        #endregion

        #region 카페24 상품 전체조회 : RefreshSheet_MutilSync()
        /// <summary>
        /// 매핑상품등록 조회
        /// </summary>
        private void RefreshSheet_MutilSync()
        {
            // 검색 조건 셋팅
            string _productName = txtGoodsNm_Mutil.Text;  // 상품명
            // Same filter collection as the product-list tab, read from the Mutil tab's own
            // controls.
            string _productcode = txtGoodsNo_Mutil.Text;  // 상품코드
            string _customProductcode = txtGoodsCd_Mutil.Text; // 자체상품코드
            // Date type 0 sends no date filter; 1 uses regDt and 2 modDt.
            string _dateType = string.Empty; // 날짜타입
            string _fromDate = string.Empty; // 검색시작일
            string _toDate = string.Empty; // 검색종료일
            string _state = string.Empty;

            if (cmbDateType_Mutil.SelectedIndex == 0)
            {
                _dateType = "";
                _fromDate = "";
                _toDate = "";
            }
            else if (cmbDateType_Mutil.SelectedIndex == 1)
            {
                _dateType = "regDt";
                _fromDate = dtpDate_MainProd_Mutil.Text1;
                _toDate = dtpDate_MainProd_Mutil.Text2;
            }
            else if (cmbDateType_Mutil.SelectedIndex == 2)
            {
                _dateType = "modDt";
                _fromDate = dtpDate_MainProd_Mutil.Text1;
                _toDate = dtpDate_MainProd_Mutil.Text2;
            }

            // Index 0 sends no state, 1 sends T and 2 sends F.
            if (cmbSellState3.SelectedIndex == 0)
            { _state = ""; }
            else if (cmbSellState3.SelectedIndex == 1)
            { _state = "T"; }            
            else if (cmbSellState3.SelectedIndex == 2)
            { _state = "F"; }
            // The table is dropped first, so zero pages clears the grid.
            if (m_dtTable_Mutil != null)
            { m_dtTable_Mutil = null; }

            int _pageCnt = 0;       // 페이지 카운트
            int _offset = 0;        // 페이지 옵셋
            // The page count sets how many 100-row fetches follow.
            _pageCnt = m_ModCafe24.Cafe24ProdSearchTotal_PageCnt(GVar.Db, _productName, _productcode, _customProductcode, _state, _dateType, _fromDate, _toDate, true,1);
            
            if (_pageCnt > 0)
            {
                // The Mutil template must list columns in the same order as
                // Cafe24ProdSearchMutil's pages.
                if (m_dtTable_Mutil == null)
                { m_dtTable_Mutil = m_ModCafe24.GetCafe24ProdTotalSerchEmptyTable_Mutil().Copy(); }

                ProgressDialog formProcess = new ProgressDialog();
                // The progress maximum is the page count.
                formProcess.Show(Application.Current.MainWindow, "카페24 상품 조회중..", double.Parse(_pageCnt.ToString()));
                for (int h = 0; h < _pageCnt; h++)
                {
                    // Each page fetch gets the offset and shop key.
                    DataTable _dtTmpTable = m_ModCafe24.Cafe24ProdSearchMutil(GVar.Db, _productName, _productcode, _customProductcode, _state, _dateType, _fromDate, _toDate, true, _offset, m_Cafe24Key.ToString());
                    if (_dtTmpTable != null && _dtTmpTable.Rows.Count > 0)
                    {
                        for (int i = 0; i < _dtTmpTable.Rows.Count; i++)
                        {
                            DataRow _in_row = m_dtTable_Mutil.NewRow();
                            // ItemArray is copied by position into the template's columns.
                            _in_row.ItemArray = _dtTmpTable.Rows[i].ItemArray.Clone() as object[];
                            m_dtTable_Mutil.Rows.Add(_in_row);
                            m_dtTable_Mutil.AcceptChanges();
                        }
                    }
                    formProcess.Increase();
                    // The offset moves 100 rows per page.
                    _offset = _offset + 100;
                }
                formProcess.Close();
            }

            // Null only when the page count was zero.
            if (m_dtTable_Mutil == null)
            {
                dataGrid_MutilSync.ItemsSource = null;
                return;
            }
               

            // Adds and fills the local mapping columns; pcode1 must exist before the filter below.
            AddSyncProdCheck();

            // Filters in memory on pcode1: a local code means mapped, the empty default means not
            // mapped.
            if (cmbSycnYn_Mutil.SelectedIndex > 0)
            {
                DataTable _dtSync = null;
                string selectionStr = string.Empty;

                if (cmbSycnYn_Mutil.SelectedIndex == 1)
                { selectionStr = " pcode1 <> ''"; } // 매핑건만
                else if (cmbSycnYn_Mutil.SelectedIndex == 2)
                { selectionStr = " pcode1 = ''"; } // 매핑안된건만


                // With no matches the table ends up null and the grid shows nothing.
                DataRow[] drs = m_dtTable_Mutil.Select(selectionStr);
                if (drs.Length > 0)
                {
                    // 상품코드가 존재하지 않는 건 구조만 동일한 테이블 생성
                    _dtSync = m_dtTable_Mutil.Clone();

                    // Values are copied by column name into a table with the same schema.
                    for (int j = 0; j < drs.Length; j++)
                    {
                        DataRow row = _dtSync.NewRow();
                        for (int jj = 0; jj < m_dtTable_Mutil.Columns.Count; jj++)
                        { row[m_dtTable_Mutil.Columns[jj].ColumnName] = drs[j][m_dtTable_Mutil.Columns[jj].ColumnName]; }
                        _dtSync.Rows.Add(row);
                    }
                }

                // The filtered copy replaces the full table, so SyncManualProd's list indexes
                // refer to the rows shown.
                m_dtTable_Mutil = null;
                if (_dtSync != null && _dtSync.Rows.Count > 0)
                { m_dtTable_Mutil = _dtSync.Copy(); }
            }

            // 그리드 셋팅
            dataGrid_MutilSync.ItemsSource = m_dtTable_Mutil;
            // Focus moves to the grid so keyboard editing can start straight away.
            dataGrid_MutilSync.View.Focus();
        }
        #endregion

        #region 매핑상품등록테이블에 컬럼 추가 : AddSyncProdCheck()
        /// <summary>
        /// 매핑상품등록테이블에 매핑/수동/자동 컬럼 추가
        /// </summary>
        private void AddSyncProdCheck()
        {

            // pcode1 defaults to an empty string so unmapped rows match the "pcode1 = ''" filter.
            DataColumn _dc = new DataColumn("pcode1", typeof(string));
            _dc.DefaultValue = string.Empty;
            m_dtTable_Mutil.Columns.Add(_dc);

            _dc = new DataColumn("pcode2", typeof(string));
            m_dtTable_Mutil.Columns.Add(_dc);

            _dc = new DataColumn("pname", typeof(string));
            m_dtTable_Mutil.Columns.Add(_dc);

            _dc = new DataColumn("pnorm", typeof(string));
            m_dtTable_Mutil.Columns.Add(_dc);

            _dc = new DataColumn("syncstate", typeof(string));
            m_dtTable_Mutil.Columns.Add(_dc);

            // pcode is int so it can be compared and cleared with DBNull by DelSyncProd.
            _dc = new DataColumn("pcode", typeof(int));
            m_dtTable_Mutil.Columns.Add(_dc);

            _dc = new DataColumn("remarks", typeof(string)); // 적요
            m_dtTable_Mutil.Columns.Add(_dc);
            // Loads the current shop's links for the merge below.
            SetSyncProdTable();
            if (m_dtTable_Sync != null && m_dtTable_Sync.Rows.Count > 0)
            {
                for (int i = 0; i < m_dtTable_Sync.Rows.Count; i++)
                {
                    DataRow _dr = m_dtTable_Sync.Rows[i];
                    
                    // A link matches when product number and code agree and its option code equals
                    // either the row's option_code or its custom_variant_code.
                    DataRow[] _foundResult = m_dtTable_Mutil.Select("product_no = '" + _dr["product_no"].ToString()
                          + "' AND product_code = '" + _dr["product_code"].ToString()
                          + "' AND (option_code = '" + _dr["option_code"].ToString()
                          + "' OR custom_variant_code = '" + _dr["option_code"].ToString()
                          + "')");

                    // Only a single match is updated; a link matching several rows is skipped.
                    if (_foundResult.Length == 1)
                    {
                        _foundResult[0]["pcode"] = _dr["pcode"];
                        _foundResult[0]["pcode1"] = _dr["pcode1"];
                        _foundResult[0]["pcode2"] = _dr["pcode2"];
                        _foundResult[0]["pname"] = _dr["pname"];
                        _foundResult[0]["pnorm"] = _dr["pnorm"];
                        _foundResult[0]["remarks"] = _dr["remarks"];
                        // autoyn 0 shows as auto and any other value as manual.
                        if (int.Parse(_dr["autoyn"].ToString()) == 0)
                        { _foundResult[0]["syncstate"] = "자동"; }
                        else
                        { _foundResult[0]["syncstate"] = "수동"; }
                    }
                }
            }
        }
        #endregion

        #region 카페24 상품정보 : SetSyncProdTable()
        /// <summary>
        /// 매핑상품등록테이블 셋팅
        /// </summary>
        private void SetSyncProdTable()
        {
            // Clears the previous links first, so a failed query leaves the table null and the
            // callers skip the merge.
            string sSql = string.Empty;

            m_dtTable_Sync = null;

            sSql = "SELECT";
            // Local product fields are aliased to the names the merge loops read (pcode, pcode1,
            // pname and so on).
            sSql += " m.code AS pcode,";
            sSql += " m.code1 AS pcode1,";
            sSql += " m.code2 AS pcode2,";
            sSql += " m.name AS pname,";
            sSql += " m.norm AS pnorm,";
            sSql += " d.product_no, d.product_code, d.option_code, d.autoyn";
            if(GVar.Db.DbUser == "exampleuser")
            {
                // The stock quantity is selected only for this database user; IFNULL turns a
                // missing stock row into 0.
                sSql += " , IFNULL(s.qty, 0) AS cur_qty";
            }
            sSql += " , m.remarks AS remarks";

            sSql += " FROM product_m AS m";
            // The inner join keeps only products that have a cafe24_prod link.
            sSql += " INNER JOIN cafe24_prod AS d ON m.code = d.pcode";
            if (GVar.Db.DbUser == "exampleuser")
            {
                // Stock comes from site 1 and storehouse 1, the storehouse named in the SellState
                // grid's quantity header.
                sSql += " LEFT JOIN stock_current AS s ON d.pcode = s.pcode AND s.ocode = 1 AND s.scode = 1";
            }
            sSql += " WHERE";
            // With no shop selected the filter uses -1, matching the unset value of m_Cafe24Key.
            if (cmbCafe24_Key.SelectedValue == null)
            { sSql += " d.c24_kcode = -1"; }
            else
            { sSql += " d.c24_kcode = " + m_Cafe24Key.ToString(); }

            m_dtTable_Sync = GVar.Db.GetDataTable(sSql, true, false);
        }
        #endregion

        #region 연결  : ProdSyncCheck()
        /// <summary>
        /// 상품생성그리드에서 선택한 상품만큼돌면서 전송
        /// </summary>
        private void ProdSyncCheck()
        {
            // The progress maximum is the number of selected rows.
            double _dProgBarMaxValue = double.Parse(dataGrid_SProd.SelectedItems.Count.ToString());

            string product_code;
            string custom_product_code;
            string product_cafe24Code;
            int _nCnt = 0;
            int _nResultCnt = 0;
            string _sErrMsg = string.Empty; // 상세 에러 내용

            // Clears errors from any earlier batch so the summary counts only this run.
            m_dtTable_Err.Clear();
            ProgressDialog formProgress = new ProgressDialog();
            formProgress.Show(this.Owner, "카페24 상품 매핑갱신중...", _dProgBarMaxValue);

            // Both counters restart for this run; _nCnt counts every row tried and _nResultCnt
            // only the successes.
            _nCnt = 0; _nResultCnt = 0;
            foreach (var selItem in dataGrid_SProd.SelectedItems)
            {
                DataRow dtRow = ((DataRowView)selItem).Row;
                // The local product code identifies the product for both the mapping check and the
                // stock update.
                product_code = dtRow["code"].ToString();
                // With the Allalor add-on, the custom code comes from cafe24_code2_allalor. That
                // column is selected only when the same flag is on in GetSqlSelect_SingleProd.
                if (GVar.ConfigDB.AddonAllalor)
                    custom_product_code = dtRow["cafe24_code2_allalor"].ToString();
                else
                    custom_product_code = dtRow["code2"].ToString();
                // The Cafe24 code column from the link table is passed along with the local codes.
                product_cafe24Code = dtRow["cafe24_code"].ToString();
                // Progress advances before the call, so the bar shows which row is being
                // processed.
                formProgress.Increase();
                _nCnt++;
                _sErrMsg = string.Empty;
                // The error text is reset per row so a message from one product can't attach to
                // the next.
                if (m_ModCafe24.ProdSyncCheckYn(GVar.Db, m_Cafe24Key.ToString(), product_code, custom_product_code, product_cafe24Code, out _sErrMsg, false))
                {
                    _nResultCnt++;

                    // After a successful mapping check, the stock quantity for the configured
                    // business site is updated for that product.
                    StockCurrentTable.UpdateCafe24ProdQty(GVar.Db, int.Parse(GVar.ConfigDB.GetValue("카페24관할사업장", "1")), int.Parse(product_code), false, -1);
                }
                else
                { SetErrDataTable(dtRow, _sErrMsg); }   // 오류났을 경우, 에러 테이블 셋팅
            }
            // Closed before any dialog opens so the progress window doesn't cover the results.
            formProgress.Close();

            #region 팝업창 설정
            // For example, 6 rows tried with 3 successes opens the error dialog with "6건 중 3건 성공";
            // with no failures a 1-second float message appears instead.
            if (m_dtTable_Err != null)
            {
                if (m_dtTable_Err.Rows.Count > 0)
                { ShowErrDataTable("※ 처리대상 " + _nCnt.ToString() + "건 중 " + _nResultCnt.ToString() + "건 성공"); }
                else
                { FloatMsg.Show("※ 처리대상 " + _nCnt.ToString() + "건 중 " + _nResultCnt.ToString() + "건 성공", this, false, 1000); }
            }
            else
            { FloatMsg.Show("※ 처리대상 " + _nCnt.ToString() + "건 중 " + _nResultCnt.ToString() + "건 성공", this, false, 1000); }
            #endregion

            // The re-query replaces m_dtTable_Prod, so the rows selected for this run are no
            // longer selected afterwards.
            Cursor = Cursors.Wait;
               RefreshSheet_SingleProd();
            Cursor = Cursors.Arrow;
        }
        #endregion

        #region 매핑상품 삭제 : DelSyncProd()
        /// <summary>
        /// 매핑상품 삭제
        /// </summary>
        private void DelSyncProd()
        {
            // Rebuilt for each selected row that qualifies.
            string _sSql = string.Empty;        // 쿼리문 저장용
            double _dProgBarMaxValue = double.Parse(dataGrid_MutilSync.SelectedItems.Count.ToString());

            ProgressDialog formProgress = new ProgressDialog();             // 알림창
            // The progress maximum is the selection count; every row advances it once, including
            // skipped ones.
            formProgress.Show(this.Owner, "카폐24 상품 삭제중...", _dProgBarMaxValue);
            foreach (var item in dataGrid_MutilSync.SelectedItems)
            {
                DataRow row = ((DataRowView)item).Row;
                // Only manual mappings with a local product are deleted; auto rows and unmapped
                // rows are skipped silently.
                if (row["pcode"].ToString() != "" && row["syncstate"].ToString() == "수동")
                {
                    _sSql = "DELETE FROM cafe24_prod";
                    _sSql += " WHERE ";
                    // The shop key comes from the row's shop_no column, not from m_Cafe24Key.
                    _sSql += " c24_kcode = " + row["shop_no"].ToString();
                    _sSql += " AND pcode = " + row["pcode"].ToString();
                    _sSql += " AND product_no = '" + SqlText(row["product_no"]) + "'";
                    _sSql += " AND product_code = '" + SqlText(row["product_code"]) + "'";
                    _sSql += " AND option_code = '" + SqlText(row["option_code"]) + "'";
                    // The row is cleared only if the delete removed something.
                    if (GVar.Db.ExecuteNonQuerySilent(_sSql) > 0)
                    {
                        row["pcode"] = DBNull.Value;
                        // pcode1 is set to an empty string rather than DBNull, so the "pcode1 =
                        // ''" filter now treats the row as unmapped.
                        row["pcode1"] = string.Empty;
                        row["pcode2"] = DBNull.Value;
                        row["pname"] = DBNull.Value;
                        row["pnorm"] = DBNull.Value;
                        // syncstate becomes DBNull, so ShowingEditor no longer treats the row as
                        // auto and pname can be edited again.
                        row["syncstate"] = DBNull.Value;
                        row["remarks"] = DBNull.Value;
                    }
                }
                formProgress.Increase();    // 알림창 1 증가
            }
            // The grid is not re-queried; the cleared rows already show the new state.
            formProgress.Close();           // 알림창 닫기
        }
        #endregion
        #endregion

        #region 출력

        #region 출력방법 : PrintMain()
        /// <summary>
        /// 출력방법
        /// </summary>
        private void PrintMain()
        {
            // Only the first two tabs can print; for the other tabs this does nothing.
            switch (myTabCtrl.SelectedIndex)
            {
                case 0:
                    PrintSyncProd();
                    break;
                case 1:
                    PrintCafe24Prod();
                    break;
            }
        }
        #endregion

        #region 기초정보그리드 : PrintSyncProd()
        /// <summary>
        /// 기초정보그리드
        /// </summary>
        private void PrintSyncProd()
        {
            //출력권한이 없으면 종료-----------------------------
            if (!GVar.Auth.GetValue("(GV)PrintYn", J3Main.DbObject.AuthorityType.VIEW_OR_USE, false, true))
            {
                // Without print rights an information box is shown and nothing prints.
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str11068, "");
                return;
            }

            // Landscape page with a fixed title; the grid's own columns become the printed
            // columns.
            MjWpfControls.MjDataGridPrintContent p = new MjWpfControls.MjDataGridPrintContent();
            p.Header.Title = "카페24 상품 매핑정보";
            p.IsLandscape = true;

            // Opens the grid's print dialog with these settings.
            dataGrid_SProd.PrintDialog(p, false, null, true);
        }
        #endregion

        #region 카페24 Raw Data : PrintCafe24Prod()
        /// <summary>
        /// 카페24 Raw Data
        /// </summary>
        private void PrintCafe24Prod()
        {
            //출력권한이 없으면 종료-----------------------------
            if (!GVar.Auth.GetValue("(GV)PrintYn", J3Main.DbObject.AuthorityType.VIEW_OR_USE, false, true))
            {
                // Same print-rights check as the mapping tab.
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str11068, "");
                return;
            }

            // Landscape page with a fixed title for the raw Cafe24 list.
            MjWpfControls.MjDataGridPrintContent p = new MjWpfControls.MjDataGridPrintContent();
            p.Header.Title = "카페24 상품정보";
            p.IsLandscape = true;

            // Opens the print dialog for the product-list grid.
            dataGrid_MainProd.PrintDialog(p, false, null, true);
        }
        #endregion
        #endregion

        #region 엑셀

        #region 엑셀방법 : ExcelMain()
        /// <summary>
        /// 엑셀방법
        /// </summary>
        private void ExcelMain()
        {
            // Exports the grid of tabs 0 to 2; the SellState tab has no case, so F8 there does
            // nothing.
            switch (myTabCtrl.SelectedIndex)
            {
                case 0:
                    GMod.ExportToExcel(dataGrid_SProd);
                    break;
                case 1:
                    GMod.ExportToExcel(dataGrid_MainProd);
                    break;
                case 2:
                    GMod.ExportToExcel(dataGrid_MutilSync);
                    break;
            }
        }
        #endregion

        #endregion

        #region 카페24 사업장 KEY 설정 : SetCafeKey()
        /// <summary>
        /// 카페24 사업장 KEY 설정 
        /// </summary>
        private void SetCafeKey()
        {
            // Used once for the key lookup below.
            string _sSql = string.Empty;   // 쿼리문 저장용

            // With no selection the key becomes -1, the value the SQL builders compare against.
            if (cmbCafe24_Key.SelectedValue == null)
            {
                m_Cafe24Key = -1;
                return;
            }

            _sSql = "SELECT a.code";
            // Checks that the selected code exists in cafe24_key before using it.
            _sSql = _sSql + " FROM cafe24_key AS a WHERE a.code = " + cmbCafe24_Key.SelectedValue.ToString();

            // ExecuteScalar returns the value as text; an empty result means no matching key.
            string _selCode = GVar.Db.ExecuteScalar(_sSql, false);
            // With no match the previous key is kept, which is -1 before the first successful
            // lookup; int.Parse requires a numeric code.
            if (_selCode != "")
            { m_Cafe24Key = int.Parse(_selCode); }
        }
        #endregion

        #region 이벤트 핸들러
        /// <summary>
        /// The mapping-registration panel gets the same menu captions and hidden items as the other
        /// tabs.
        /// </summary>
        private void dockManager_MutilProd_ShowingMenu(object sender, DevExpress.Xpf.Docking.Base.ShowingMenuEventArgs e)
        {
            var _Menu = e.Menu as ItemContextMenu;
            SetMenuState(_Menu);
        }
        #endregion

        #region 공통 제어 및 에러, 로그 체크 : SOM1 / SWS1 / SRS1
        #region 에러 테이블 셋팅 : SetErrDataTable(_nRow, _sMsg)
        /// <summary>
        /// Adds one failure row for the mapping refresh; midx holds the product's code1.
        /// </summary>
        private void SetErrDataTable(DataRow _nRow, string _sMsg)
        {
            DataRow _row = m_dtTable_Err.NewRow();
            _row["midx"] = _nRow["code1"].ToString();
            // An empty message from ProdSyncCheckYn is replaced with a default text saying no
            // mappable product was found.
            if (_sMsg == "")
            { _sMsg = "상품명 : [" + _nRow["pname"].ToString() + "] -  매핑가능한 상품이 없습니다."; }
            else
            { _sMsg = "상품명 : [" + _nRow["pname"].ToString() + "] - " + _sMsg; }
            // Every message is prefixed with the product name so the dialog rows can be told
            // apart.
            _row["msg"] = _sMsg;
            m_dtTable_Err.Rows.Add(_row);
        }
        #endregion

        #region 에러 테이블 창 호출 : ShowErrDataTable()
        /// <summary>
        /// 에러 테이블 창 호출
        /// </summary>
        /// <param name="_sMsg">보여질 전송 건 수 (ex. ※ 처리대상 6건 중 3건 성공)</param>
        private void ShowErrDataTable(string _sMsg)
        {
            // The dialog is created for the Cafe24 shop type.
            SLinkerErrDialog dlg = new SLinkerErrDialog((int)ShopType.CAFE24);
            // The dialog receives the form's error table itself, which the next batch action
            // clears.
            dlg.m_dtTable = m_dtTable_Err;
            dlg.m_TotalMsg = _sMsg;
            dlg.Owner = this.Owner;
            // Modal, so the batch handler finishes only after the user closes the error list.
            dlg.ShowDialog();
        }
        #endregion
        #endregion

        #region 화면 제어 및 이벤트 핸들러 : SO / SWS / MWS

        #region 상품매핑 TAB선택 변경시 높이 셋팅 : myTabCtrl_SelectionChanged(sender, e)
        /// <summary>
        /// 상품매핑 TAB선택 변경시 높이 셋팅 
        /// </summary>
        private void myTabCtrl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Resizes the tab headers every time the selected tab changes.
            SetTabCtrlSize();
        }
        #endregion

        #region 상품매핑 TAB 컨트롤 사이즈 : SetTabCtrlSize()
        /// <summary>
        /// 상품매핑 TAB 컨트롤 사이즈
        /// </summary>
        private void SetTabCtrlSize()
        {
            // The selected tab's header is 50 high and the others 30; for example, choosing tab 2
            // makes TabMutilProd 50 and the other three 30.
            switch (this.myTabCtrl.SelectedIndex)
            {
                case 0:
                    TabSingleProd.Height = 50;
                    TabMainProd.Height = 30;
                    TabMutilProd.Height = 30;
                    TabSellState.Height = 30;
                    break;
                case 1:
                    TabSingleProd.Height = 30;
                    TabMainProd.Height = 50;
                    TabMutilProd.Height = 30;
                    TabSellState.Height = 30;
                    break;
                case 2:
                    TabSingleProd.Height = 30;
                    TabMainProd.Height = 30;
                    TabMutilProd.Height = 50;
                    TabSellState.Height = 30;
                    break;
                case 3:
                    TabSingleProd.Height = 30;
                    TabMainProd.Height = 30;
                    TabMutilProd.Height = 30;
                    TabSellState.Height = 50;
                    break;

            }
        }
        #endregion
        #endregion
    }
}

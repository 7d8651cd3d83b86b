/*
 * Core of an MDI child that maps local products in product_m to goods of an online mall reached
 * through ModGodo5. Mapping rows are kept in godo5_prod and access keys in godo5_key. It offers
 * four tabs: single-product mapping, the mall goods list, multi mapping and mapping check. The
 * constructor creates settings and search windows, ContentRendered closes the form when no site or
 * key is set up or viewing is not allowed, and Loaded fills combos, grids and dock panels.
 * Queries, printing and Excel export are routed by tab index, and each remote call first loads
 * credentials through SetApiCodeSetting.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using MjLib;
using System.Windows;
using System.Windows.Controls;

namespace J3Main
{
    [DesignTimeVisible(false)]
    public partial class Godo5ProdcutManageUC : MdiChildCommon
    {
        #region 변수

        private J3Main.DbObject.ProductTable m_dbObject_Prod;           // 검색 상품정보 테이블아답터

        private DataTable m_dtTable_Prod;                               // 검색 상품정보 테이블
        private DataTable m_dtTable_Shop;                               // 고도몰5 상품정보 테이블
        /// <summary>
        /// Rebuilt on each multi-tab refresh; it is null when no goods were found or the mapping
        /// filter matched nothing, so handlers check it before use.
        /// </summary>
        private DataTable m_dtTable_Mutil;                              // 고도몰5 멀티 상품매핑 테이블
        /// <summary>
        /// Stored mappings for the selected key, loaded by SetSyncProdTable and read only by
        /// AddSyncProdCheck.
        /// </summary>
        private DataTable m_dtTable_Sync;                               // 고도몰5 상품매핑 테이블
        /// <summary>
        /// Mapping-check result; its rownum column is the primary key that DelCheckSyncProd deletes
        /// by.
        /// </summary>
        private DataTable m_dtTable_Check;                              // 고도몰5 상품매핑확인 테이블

        private MjWpfForms.FindSetupWindow m_FindSetupWindow_P;         // 검색 상품정보 검색설정창
        private MjWpfForms.FindSetupWindow m_FindSetupWindow_C;         // 고도몰5 상품매핑확인 검색 상품정보 검색설정창

        private IConfigManager m_cfgForm;                               // 폼 환경설정 정보 (기본정보)
        /// <summary>
        /// One grid setting per grid: index 0 single product, 1 mall goods, 2 multi mapping, 3
        /// mapping check. The InitSpread methods read them by those indexes.
        /// </summary>
        private IConfigManager[] m_cfgGrids;                            // 그리드 환경설정 정보

        /// <summary>
        /// Starts null and is set to an empty copy of the error template in InitControls;
        /// SetErrDataTable adds rows and ShowErrDataTable passes the table to the dialog.
        /// </summary>
        private DataTable m_dtTable_Err;                                // 에러내역 테이블

        /// <summary>
        /// Office code used by the stock sync; SetApiCodeSetting sets it to the login user's
        /// office, then to the key's ocode when the key row is found.
        /// </summary>
        private int m_iOcode;                                           // 사업장 코드

        /// <summary>
        /// Last visible heights of the four dock panels as whole-pixel text, e.g. "137". An empty
        /// string means no height is known, and the docking handlers then leave the panel as it is.
        /// </summary>
        private string m_MainProdH = string.Empty;
        private string m_ProdH = string.Empty;
        private string m_MutilH = string.Empty;
        private string m_CheckH = string.Empty;

        /// <summary>
        /// Credentials for the selected key; each SetApiCodeSetting call resets both to empty and
        /// fills them only when the key row exists.
        /// </summary>
        private string m_sPartner_key = string.Empty;                   // 고도몰5 인증키
        private string m_sApi_key = string.Empty;
        #endregion

        #region 생성자

        /// <summary>
        /// Creates everything the Loaded and Closing handlers need: the product table object, the
        /// form settings, four grid settings and two search-setup windows. Each grid and search
        /// window gets an ID made from the form ID plus its own suffix, e.g. ID + "_Mutil", so
        /// their layouts are saved apart.
        /// </summary>
        public Godo5ProdcutManageUC()
        {
            InitializeComponent();
            m_dbObject_Prod = new J3Main.DbObject.ProductTable(GVar.Db);

            // 윈도우별 환경설정 정보
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);

            m_cfgGrids = new IConfigManager[4];
            m_cfgGrids[0] = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Prod");
            m_cfgGrids[1] = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_MProd");
            m_cfgGrids[2] = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Mutil");
            m_cfgGrids[3] = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Check");

            m_FindSetupWindow_P = new MjWpfForms.FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup_P", 1));
            m_FindSetupWindow_C = new MjWpfForms.FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup_C", 1));
            m_dtTable_Err = null;
        }
        #endregion

        #region 폼

        /// <summary>
        /// Runs three checks in order, each closing the form on failure: a mall site must be
        /// registered, the key combo must hold a value, and the user needs view rights.
        /// </summary>
        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // 고도몰5 사이트 등록 확인 (API관련 설정)
            if (!J3Main.BaseClasses.ModGodo5.CheckApiYn())
            {
                MessageBox.Show("고도몰5 사이트가 등록되지 않았습니다.\n\n환경설정 [일반>1-9.기타>고도몰5관련설정]에 사이트를 등록하여 주십시오.", Properties.Resources.Str01055);
                this.Close();
                return;
            }

            // 고도몰5 사이트에 사업장 등록 확인 (API관련 설정)
            if (cmbGodo5_Key.SelectedValue == null)
            {
                MessageBox.Show("고도몰5 사이트에 사업장이 등록되지 않았습니다.\n\n환경설정 [일반>1-9.기타>고도몰5관련설정]에서 등록하여 주십시오.", Properties.Resources.Str01055);
                this.Close();
                return;
            }

            // 폼 권한
            if (!GVar.Auth.CheckAuth(this.GetType().Name, J3Main.DbObject.AuthorityType.VIEW_OR_USE, false, true, true))
            {
                this.Close();
                return;
            }
        }

        /// <summary>
        /// Closes the form when InitControls reports failure, which happens when LoadedCommon
        /// returns false.
        /// </summary>
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // 폼 컨트롤 초기화
            if (!InitControls())
            {
                this.Close();
                return;
            }
        }

        /// <summary>
        /// CloseDockSetting writes dock heights and hidden states into m_cfgForm before it is
        /// handed to ClosingCommon. Then each of the four grids saves its layout and both
        /// search-setup windows are closed.
        /// </summary>
        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            CloseDockSetting();
            ClosingCommon(m_cfgForm);
            dataGrid_SProd.MjSaveLayout();
            dataGrid_MainProd.MjSaveLayout();
            dataGrid_MutilSync.MjSaveLayout();
            dataGrid_CheckSync.MjSaveLayout();
            m_FindSetupWindow_P.Close();
            m_FindSetupWindow_C.Close();
        }

        /// <summary>
        /// Unmodified F5, F7 and F8 act as the query, print and Excel buttons through PerformClick,
        /// so the same click handlers and tab routing apply; any modifier key leaves the key alone.
        /// </summary>
        private void MdiChildCommon_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                case System.Windows.Input.Key.F5:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                        J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
                    break;

                case System.Windows.Input.Key.F7:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                        J3Main.Modules.ControlsUtil.PerformClick(btnPrint);
                    break;

                case System.Windows.Input.Key.F8:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                        J3Main.Modules.ControlsUtil.PerformClick(btnExcel);
                    break;
            }
        }

        /// <summary>
        /// 폼 컨트롤 초기화
        /// </summary>
        /// <returns></returns>
        private bool InitControls()
        {
            if (!LoadedCommon(m_cfgForm))
                return false;

            // The stock-update test button is always collapsed here.
            btnProdUpdateTest.Visibility = System.Windows.Visibility.Collapsed;

            // ▣ 멀티매핑
            if(GVar.ConfigDB.GetValue("고도몰상품멀티매핑", false.ToString()) == true.ToString())
            {
                // The multi-mapping and check tabs appear only when the DB option reads exactly
                // "True"; the simplified-mapping button additionally needs the AddonAllalor flag.
                TabMutilProd.Visibility = System.Windows.Visibility.Visible;
                TabCheckProd.Visibility = System.Windows.Visibility.Visible;
                if (GVar.ConfigDB.AddonAllalor == true)
                    btnMutilSyncSimple.Visibility = System.Windows.Visibility.Visible;
            }
            
            // The key combo gets no ALL item, so its SelectedValue is null only when no key
            // exists; the control setup and SQL that follow depend on it.
            J3Main.Modules.FillComboBoxUtil.Fill(cmbGodo5_Key, J3Main.DbObject.Godo5KeyTable.GetFillComboBoxData(), Modules.FillComboBoxUtil.TopItemType.NONE, null);
            // Controls are set up before the grid styles and the dock panels, and the error table
            // is created last.
            InitControls_Main();
            InitSpread_Main();

            // 도킹 윈도우 환경설정
            dockFindSetting();

            // 고도몰5 상품 일괄 업로드 알림
            m_dtTable_Err = J3Main.BaseClasses.ModShopLinker.GetSLErrEmptyTable().Copy();

            return true;
        }       

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            PrintMain();
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            ExcelMain();
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheetMain();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

        #region 도킹
        /// <summary>
        /// Restores the four panel heights, then their auto-hide state. A missing setting reads
        /// "1", so panels start auto-hidden until the user pins them and CloseDockSetting stores
        /// "0".
        /// </summary>
        private void dockFindSetting()
        {
            // 고도몰5 상품정보탭
            dockFindSetting_MainProd();
            // 단일상품매핑탭
            dockFindSetting_Prod();
            // 고도몰상품매핑탭
            dockFindSetting_Mutil();
            // 상품매핑확인
            dockFindSetting_Check();

            if (m_cfgForm.GetValue("lap_Prod_Hidden", "1") == "1")
                lap_Prod.AutoHidden = true;
            else
                lap_Prod.AutoHidden = false;

            if (m_cfgForm.GetValue("lap_MainProd_Hidden", "1") == "1")
                lap_MainProd.AutoHidden = true;
            else
                lap_MainProd.AutoHidden = false;

            if (m_cfgForm.GetValue("lap_MutilProd_Hidden", "1") == "1")
                lap_MutilProd.AutoHidden = true;
            else
                lap_MutilProd.AutoHidden = false;

            if (m_cfgForm.GetValue("lap_CheckProd_Hidden", "1") == "1")
                lap_CheckProd.AutoHidden = true;
            else
                lap_CheckProd.AutoHidden = false;
        }

        /// <summary>
        /// Saves each panel's current ItemHeight truncated to whole pixels, e.g. 137.6 as "137", so
        /// the dockFindSetting methods can read it with Int32.Parse. AutoHidden is saved as "1" or
        /// "0".
        /// </summary>
        private void CloseDockSetting()
        {
            m_cfgForm.SetValue("lap_Prod", ((int)lap_Prod.ItemHeight.Value).ToString());
            m_cfgForm.SetValue("lap_MainProd", ((int)lap_MainProd.ItemHeight.Value).ToString());
            m_cfgForm.SetValue("lap_MutilProd", ((int)lap_MutilProd.ItemHeight.Value).ToString());
            m_cfgForm.SetValue("lap_CheckProd", ((int)lap_CheckProd.ItemHeight.Value).ToString());

            if (lap_Prod.AutoHidden)
                m_cfgForm.SetValue("lap_Prod_Hidden", "1");
            else
                m_cfgForm.SetValue("lap_Prod_Hidden", "0");

            if (lap_MainProd.AutoHidden)
                m_cfgForm.SetValue("lap_MainProd_Hidden", "1");
            else
                m_cfgForm.SetValue("lap_MainProd_Hidden", "0");

            if (lap_MutilProd.AutoHidden)
                m_cfgForm.SetValue("lap_MutilProd_Hidden", "1");
            else
                m_cfgForm.SetValue("lap_MutilProd_Hidden", "0");

            if (lap_CheckProd.AutoHidden)
                m_cfgForm.SetValue("lap_CheckProd_Hidden", "1");
            else
                m_cfgForm.SetValue("lap_CheckProd_Hidden", "0");
        }

        /// <summary>
        /// Relabels the first and third dock menu entries from resources and hides the second and
        /// fourth, so the menu must hold at least four links in that order. A null menu, which
        /// callers pass when the menu is not an ItemContextMenu, is ignored.
        /// </summary>
        private void SetMenuState(DevExpress.Xpf.Docking.ItemContextMenu _Menu)
        {
            if (_Menu != null)
            {
                DevExpress.Xpf.Bars.BarCheckItemLink link = (DevExpress.Xpf.Bars.BarCheckItemLink)_Menu.ItemMenuInfo.MenuController.Menu.ItemLinks[0];
                link.Item.Content = Properties.Resources.Str03182;

                link = (DevExpress.Xpf.Bars.BarCheckItemLink)_Menu.ItemMenuInfo.MenuController.Menu.ItemLinks[2];
                link.Item.Content = Properties.Resources.Str04496;

                _Menu.ItemMenuInfo.MenuController.Menu.ItemLinks[1].IsVisible = false;
                _Menu.ItemMenuInfo.MenuController.Menu.ItemLinks[3].IsVisible = false;
            }
        }
        #endregion

        #region 단일상품매핑
        /// <summary>
        /// Restores the single-product panel height, 90 pixels by default, and seeds m_ProdH for
        /// the docking handlers.
        /// </summary>
        private void dockFindSetting_Prod()
        {
            string sHeight = string.Empty;
            sHeight = m_cfgForm.GetValue("lap_Prod", "90");
            lap_Prod.ItemHeight = new GridLength(Int32.Parse(sHeight), GridUnitType.Pixel);
            m_ProdH = sHeight;
        }

        /// <summary>
        /// Records the height only while the panel is shown, truncated to whole pixels, e.g. 137.6
        /// as "137".
        /// </summary>
        private void lap_Prod_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.HeightChanged)
            {
                if (lap_Prod.IsHidden == false)
                    m_ProdH = ((int)e.NewSize.Height).ToString();
            }
        }

        private void dockManager_Prod_ShowingMenu(object sender, DevExpress.Xpf.Docking.Base.ShowingMenuEventArgs e)
        {
            DevExpress.Xpf.Docking.ItemContextMenu cMenu = e.Menu as DevExpress.Xpf.Docking.ItemContextMenu;
            SetMenuState(cMenu);
        }

        /// <summary>
        /// Reapplies the remembered height whenever docking starts. Int32.Parse needs a whole
        /// number, so the height is remembered in whole pixels.
        /// </summary>
        private void dockManager_Prod_DockItemStartDocking(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            if (m_ProdH != "")
                lap_Prod.ItemHeight = new GridLength(Int32.Parse(m_ProdH), GridUnitType.Pixel);
        }

        /// <summary>
        /// Hiding the panel puts back the last visible height, so ItemHeight still holds it when
        /// CloseDockSetting saves it.
        /// </summary>
        private void dockManager_Prod_DockItemHidden(object sender, DevExpress.Xpf.Docking.Base.ItemEventArgs e)
        {
            if (m_ProdH != "")
                lap_Prod.ItemHeight = new GridLength(Int32.Parse(m_ProdH), GridUnitType.Pixel);
        }
        #endregion

        #region 일반상품매핑
        /// <summary>
        /// Same height restore for the mall goods panel, with the lap_MainProd key and m_MainProdH.
        /// </summary>
        private void dockFindSetting_MainProd()
        {
            string sHeight = string.Empty;
            sHeight = m_cfgForm.GetValue("lap_MainProd", "90");
            lap_MainProd.ItemHeight = new GridLength(Int32.Parse(sHeight), GridUnitType.Pixel);
            m_MainProdH = sHeight;
        }

        /// <summary>
        /// Same visible-only, whole-pixel recording as lap_Prod_SizeChanged.
        /// </summary>
        private void lap_MainProd_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.HeightChanged)
            {
                if (lap_MainProd.IsHidden == false)
                    m_MainProdH = ((int)e.NewSize.Height).ToString();
            }
        }

        private void dockManager_MainProd_ShowingMenu(object sender, DevExpress.Xpf.Docking.Base.ShowingMenuEventArgs e)
        {
            DevExpress.Xpf.Docking.ItemContextMenu cMenu = e.Menu as DevExpress.Xpf.Docking.ItemContextMenu;
            SetMenuState(cMenu);
        }

        /// <summary>
        /// Reapplies m_MainProdH when docking starts and, below, when the panel is hidden; an empty
        /// value means no change.
        /// </summary>
        private void dockManager_MainProd_DockItemStartDocking(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            if (m_MainProdH != "")
                lap_MainProd.ItemHeight = new GridLength(Int32.Parse(m_MainProdH), GridUnitType.Pixel);
        }

        private void dockManager_MainProd_DockItemHidden(object sender, DevExpress.Xpf.Docking.Base.ItemEventArgs e)
        {
            if (m_MainProdH != "")
                lap_MainProd.ItemHeight = new GridLength(Int32.Parse(m_MainProdH), GridUnitType.Pixel);
        }
        #endregion
        #region 1. 초기화


        /// <summary>
        /// 폼 컨트롤 초기화
        /// </summary>
        private void InitControls_Main()
        {
            // 1-1) 단일상품매핑
            InitControls_SProd();

            // 1-2) 일반상품매핑
            InitControls_MallProd();

            // 1-3) 멀티상품매핑
            InitControls_Mutil();

            // 1-4) 상품매핑확인
            InitControls_Check();
        }

        // 단일상품매핑
        private void InitControls_SProd()
        {
            // 샵링커 카테고리
            J3Main.Modules.FillComboBoxUtil.Fill(cmbProduct_P, J3Main.DbObject.ProductCategoryTable.GetFillComboBoxData(true, Int32.Parse(GVar.ConfigDB.GetValue("샵링커관할사업장", "1"))), J3Main.Modules.FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbProduct_P", "-1"));

            // 상품동기화여부
            // Combo용 Table만들기
            var SyncYnList = new List<KeyValuePair<int, string>>();
            // Keys 0, 1 and 2 equal the list positions and the refresh reads SelectedIndex, so the
            // order all, mapped only, unmapped only must stay as it is.
            SyncYnList.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00428));
            SyncYnList.Add(new KeyValuePair<int, string>(1, "매핑건만"));
            SyncYnList.Add(new KeyValuePair<int, string>(2, "매핑안된건만"));
            cmbSycnYn_P.ItemsSource = SyncYnList;
            // Restores the index saved by cmbSycnYn_P_SelectionChanged, 0 when none; it must parse
            // as Int32.
            cmbSycnYn_P.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("cmbSycnYn_P", "0"));

            // 샵링커 상품찾기 컨트롤
            J3Main.ProductFindWindow.Params Parms = new ProductFindWindow.Params("");
            // The find box allows one product and shows box and set data; its Code later narrows
            // the single-product query.
            Parms.IsAllowMultiSelect = false;
            Parms.IsShowBoxData = true;
            Parms.IsShowSetData = true;
            Parms.IsMultiQtyView = false;
            fbProduct_P.Parms = Parms;

            // 상품검색 찾기설정
            m_FindSetupWindow_P.AddA("a.code1", Properties.Resources.Str00081, MjWpfForms.FindSetupWindow.OperatorType.LIKE);
            // These search fields name the aliases a for product_m and g for godo5_prod, so GetSQL
            // output fits only queries that use those aliases, as GetSqlSelect_SingleProd and
            // GetSqlSelect_CheckSync do. The pce_bcode1 field matches by ending rather than LIKE.
            m_FindSetupWindow_P.AddA("a.code2", Properties.Resources.Str00085, MjWpfForms.FindSetupWindow.OperatorType.LIKE);
            m_FindSetupWindow_P.AddA("a.name", Properties.Resources.Str00086, MjWpfForms.FindSetupWindow.OperatorType.LIKE);
            m_FindSetupWindow_P.AddA("a.norm", Properties.Resources.Str00083, MjWpfForms.FindSetupWindow.OperatorType.LIKE);
            m_FindSetupWindow_P.AddA("a.pce_bcode1", Properties.Resources.Str00082, MjWpfForms.FindSetupWindow.OperatorType.ENDWITH);
            m_FindSetupWindow_P.AddA("a.godo5_code", "고도몰5자체코드", MjWpfForms.FindSetupWindow.OperatorType.LIKE);
            m_FindSetupWindow_P.AddA("g.g5_pmcode", "고도몰5상품코드", MjWpfForms.FindSetupWindow.OperatorType.LIKE);
            m_FindSetupWindow_P.AddA("g.g5_pdcode", "고도몰5옵션코드", MjWpfForms.FindSetupWindow.OperatorType.LIKE);
            m_FindSetupWindow_P.AddA("g.g5_pname", "고도몰5상품명", MjWpfForms.FindSetupWindow.OperatorType.LIKE);
            m_FindSetupWindow_P.AddA("g.g5_opname", "고도몰5옵션명", MjWpfForms.FindSetupWindow.OperatorType.LIKE);
            // Recent settings are loaded only after every field has been added.
            m_FindSetupWindow_P.LoadRecentSetting();
            m_FindSetupWindow_P.Owner = this.Owner;
        }

        // 일반상품매핑
        private void InitControls_MallProd()
        {
            // Restores the saved date type and sets the picker's visibility here directly for the
            // restored index.
            cmbDateType.SelectedIndex = int.Parse(m_cfgForm.GetValue("고도몰5날짜Type", "0"));

            if (cmbDateType.SelectedIndex == 0)
                dtpDate_MainProd.Visibility = System.Windows.Visibility.Collapsed;
            else
                dtpDate_MainProd.Visibility = System.Windows.Visibility.Visible;

            dtpDate_MainProd.ToDay();
        }

        // 멀티상품매핑
        private void InitControls_Mutil()
        {
            // 고도몰5상품동기화여부
            // Combo용 Table만들기
            var SyncYnList = new List<KeyValuePair<int, string>>();
            // Same list and order as cmbSycnYn_P; RefreshSheet_MutilSync reads index 1 as mapped
            // only and 2 as unmapped only.
            SyncYnList.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00428));
            SyncYnList.Add(new KeyValuePair<int, string>(1, "매핑건만"));
            SyncYnList.Add(new KeyValuePair<int, string>(2, "매핑안된건만"));
            cmbSycnYn_Mutil.ItemsSource = SyncYnList;
            cmbSycnYn_Mutil.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("cmbSycnYn_Mutil", "0"));

            // Restores the multi tab's own date type, read later by RefreshSheet_MutilSync as 0
            // none, 1 regDt, 2 modDt.
            cmbDateType_Mutil.SelectedIndex = int.Parse(m_cfgForm.GetValue("고도몰5날짜Type_멀티", "0"));

            if (cmbDateType_Mutil.SelectedIndex == 0)
                dtpDate_MainProd_Mutil.Visibility = System.Windows.Visibility.Collapsed;
            else
                dtpDate_MainProd_Mutil.Visibility = System.Windows.Visibility.Visible;

            dtpDate_MainProd_Mutil.ToDay();
        }

        // 상품매핑확인
        private void InitControls_Check()
        {
            // 샵링커 카테고리
            J3Main.Modules.FillComboBoxUtil.Fill(cmbProduct_C, J3Main.DbObject.ProductCategoryTable.GetFillComboBoxData(true, Int32.Parse(GVar.ConfigDB.GetValue("샵링커관할사업장", "1"))), J3Main.Modules.FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbProduct_C", "-1"));

            // 샵링커 상품찾기 컨트롤
            J3Main.ProductFindWindow.Params Parms = new ProductFindWindow.Params("");
            Parms.IsAllowMultiSelect = false;
            Parms.IsShowBoxData = true;
            Parms.IsShowSetData = true;
            Parms.IsMultiQtyView = false;
            fbProduct_C.Parms = Parms;

            // 상품검색 찾기설정
            m_FindSetupWindow_C.AddA("a.code1", Properties.Resources.Str00081, MjWpfForms.FindSetupWindow.OperatorType.LIKE);
            // Same search fields as the single-product tab, kept in a separate setup window with
            // its own saved settings.
            m_FindSetupWindow_C.AddA("a.code2", Properties.Resources.Str00085, MjWpfForms.FindSetupWindow.OperatorType.LIKE);
            m_FindSetupWindow_C.AddA("a.name", Properties.Resources.Str00086, MjWpfForms.FindSetupWindow.OperatorType.LIKE);
            m_FindSetupWindow_C.AddA("a.norm", Properties.Resources.Str00083, MjWpfForms.FindSetupWindow.OperatorType.LIKE);
            m_FindSetupWindow_C.AddA("a.pce_bcode1", Properties.Resources.Str00082, MjWpfForms.FindSetupWindow.OperatorType.ENDWITH);
            m_FindSetupWindow_C.AddA("a.godo5_code", "고도몰5자체코드", MjWpfForms.FindSetupWindow.OperatorType.LIKE);
            m_FindSetupWindow_C.AddA("g.g5_pmcode", "고도몰5상품코드", MjWpfForms.FindSetupWindow.OperatorType.LIKE);
            m_FindSetupWindow_C.AddA("g.g5_pdcode", "고도몰5옵션코드", MjWpfForms.FindSetupWindow.OperatorType.LIKE);
            m_FindSetupWindow_C.AddA("g.g5_pname", "고도몰5상품명", MjWpfForms.FindSetupWindow.OperatorType.LIKE);
            m_FindSetupWindow_C.AddA("g.g5_opname", "고도몰5옵션명", MjWpfForms.FindSetupWindow.OperatorType.LIKE);
            m_FindSetupWindow_C.LoadRecentSetting();
            m_FindSetupWindow_C.Owner = this.Owner;
        }
        #endregion

        #region 1-1. 단일상품매핑

        /// <summary>
        /// 초기 스프레드 초기화
        /// </summary>
        private void InitSpread_Main()
        {
            // 단일상품매핑
            InitSpread_SProd();

            // MutilProd
            InitSpread_MProd();

            // Mutil       
            InitSpread_Mutil();

            // Check       
            InitSpread_Check();
        }
        /// <summary>
        /// Price columns of the single-product grid use the DB option's amount decimal places.
        /// </summary>
        private void InitSpread_SProd()
        {
            dataGrid_SProd.SetMjStyle(m_cfgGrids[0], this);
            dataGrid_SProd.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptAmtDecNum);   // 공급가 (구매가격)
            dataGrid_SProd.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptAmtDecNum);   // 판매가 (판매가격)

            dataGrid_SProd.SetColumnTypeNumber("g5_goodsPrice", GVar.ConfigDB.OptAmtDecNum);   // 판매가
            dataGrid_SProd.SetColumnTypeNumber("g5_fixedPrice", GVar.ConfigDB.OptAmtDecNum);   // 정가
            dataGrid_SProd.SetColumnTypeNumber("g5_costPrice", GVar.ConfigDB.OptAmtDecNum);   // 매입가
            dataGrid_SProd.SetColumnTypeNumber("g5_optionPrice", GVar.ConfigDB.OptAmtDecNum);   // 옵션가
        }

        private void InitSpread_MProd()
        {
            dataGrid_MainProd.SetMjStyle(m_cfgGrids[1], this);
            dataGrid_MainProd.SetColumnTypeNumber("goodsPrice", GVar.ConfigDB.OptAmtDecNum);   // 판매가
            dataGrid_MainProd.SetColumnTypeNumber("fixedPrice", GVar.ConfigDB.OptAmtDecNum);   // 정가
            dataGrid_MainProd.SetColumnTypeNumber("costPrice", GVar.ConfigDB.OptAmtDecNum);   // 매입가
            dataGrid_MainProd.SetColumnTypeNumber("optionPrice", GVar.ConfigDB.OptAmtDecNum);   // 옵션가
            // The stock columns use the amount decimal setting too.
            dataGrid_MainProd.SetColumnTypeNumber("totalStock", GVar.ConfigDB.OptAmtDecNum);   // 총재고
            dataGrid_MainProd.SetColumnTypeNumber("stockCnt", GVar.ConfigDB.OptAmtDecNum);   // 옵션재고
        }

        private void InitSpread_Mutil()
        {
            // The multi-mapping grid is set up with the NORMAL style, unlike the other three
            // grids.
            dataGrid_MutilSync.SetMjStyle(m_cfgGrids[2], this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);
            dataGrid_MutilSync.SetColumnTypeNumber("goodsPrice", GVar.ConfigDB.OptAmtDecNum);   // 판매가
            dataGrid_MutilSync.SetColumnTypeNumber("fixedPrice", GVar.ConfigDB.OptAmtDecNum);   // 정가
            dataGrid_MutilSync.SetColumnTypeNumber("costPrice", GVar.ConfigDB.OptAmtDecNum);   // 매입가
        }

        private void InitSpread_Check()
        {
            dataGrid_CheckSync.SetMjStyle(m_cfgGrids[3], this);
            dataGrid_CheckSync.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptAmtDecNum);   // 공급가 (구매가격)
            dataGrid_CheckSync.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptAmtDecNum);   // 판매가 (판매가격)

            dataGrid_CheckSync.SetColumnTypeNumber("g5_goodsPrice", GVar.ConfigDB.OptAmtDecNum);   // 판매가
            dataGrid_CheckSync.SetColumnTypeNumber("g5_fixedPrice", GVar.ConfigDB.OptAmtDecNum);   // 정가
            dataGrid_CheckSync.SetColumnTypeNumber("g5_costPrice", GVar.ConfigDB.OptAmtDecNum);   // 매입가
            dataGrid_CheckSync.SetColumnTypeNumber("g5_optionPrice", GVar.ConfigDB.OptAmtDecNum);   // 옵션가
        }

        /// <summary>
        /// 고도몰5 상품정보 스프레드 채우기
        /// </summary>
        private void RefreshSheet_SingleProd_First()
        {
            // Runs the single-product query with a.code = -1 as its only condition, loading the
            // query's columns and the code primary key without a real search.
            string sSQL = GetSqlSelect_SingleProd();

            // [Where절] - 상품코드
            string strWhere = string.Empty;
            // Conditions begin with " AND"; Substring(4) below removes the first one so it follows
            // WHERE.
            strWhere += " AND a.code = -1";
            if (strWhere != string.Empty) sSQL += " WHERE" + strWhere.Substring(4);

            // 조회
            if (m_dtTable_Prod != null) m_dtTable_Prod.Dispose();
            m_dtTable_Prod = GVar.Db.GetDataTable(sSQL);
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Prod, new string[] { "code" });
            dataGrid_SProd.ItemsSource = m_dtTable_Prod;
        }

        /// <summary>
        /// Rebuilds the single-product table from its filters: product code 1 excluded, the office
        /// from the DB option (default 1), category prefix, find box, free text and mapping state.
        /// The old table is disposed, and the new one gets code as its primary key before it is
        /// bound to the grid.
        /// </summary>
        private void RefreshSheet_SingleProd()
        {
            string sSQL = GetSqlSelect_SingleProd();

            // [Where절]
            string strWhere = string.Empty;
            strWhere += " AND a.code <> 1";
            strWhere += string.Format(" AND b.ocode = {0}", int.Parse(GVar.ConfigDB.GetValue("샵링커관할사업장", "1")));
            
            // Index 0 is the ALL item, so only a chosen category adds the prefix match.
            if (cmbProduct_P.SelectedIndex > 0)
            {
                strWhere += " AND c.code2 LIKE '" + cmbProduct_P.SelectedValue?.ToString() + "%'";
            }

            // 상품찾기
            if (fbProduct_P.Code != string.Empty && Int32.Parse(fbProduct_P.Code) > 0)
            {
                strWhere += string.Format(" AND a.code = {0}", fbProduct_P.Code);
            }

            // 상품검색조건 창
            if (txtFind_P.Text != string.Empty && m_FindSetupWindow_P.SelCount() > 0)
            {
                strWhere += " AND (" + m_FindSetupWindow_P.GetSQL(txtFind_P.Text) + ")";
            }

            // Index 1 keeps products with a joined mapping and 2 those without. Because
            // GetSqlSelect_SingleProd joins only autoyn 0 rows, a product mapped only with autoyn
            // 1 counts as unmapped here.
            if (cmbSycnYn_P.SelectedIndex == 1)
            {
                strWhere += " AND IFNULL(g.g5_pmcode,'') <> ''";
            }
            else if (cmbSycnYn_P.SelectedIndex == 2)
            {
                strWhere += " AND IFNULL(g.g5_pmcode,'') = ''";
            }

            if (strWhere != string.Empty) sSQL += " WHERE" + strWhere.Substring(4);
            sSQL += " ORDER BY a.code";

            // 조회
            if (m_dtTable_Prod != null) m_dtTable_Prod.Dispose();
            m_dtTable_Prod = GVar.Db.GetDataTable(sSQL);
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Prod, new string[] { "code" });
            dataGrid_SProd.ItemsSource = m_dtTable_Prod;
        }

        /// <summary>
        /// SQL 조회문 (샵상품매핑탭)
        /// </summary>
        /// <returns></returns>
        private string GetSqlSelect_SingleProd()
        {
            // Builds the single-product SELECT without WHERE; callers append their own conditions.
            string strRtn = string.Empty;
            strRtn = "SELECT";
            strRtn += " a.code, a.code1, a.code2, a.godo5_code,";
            strRtn += " a.name AS pname, a.norm,";
            strRtn += " c.name AS pclassnm1,";
            strRtn += " e.name AS prod_cate_name2,";
            strRtn += " f.name AS prod_cate_name3,";
            strRtn += " h.name AS taxnm,";
            strRtn += " b.buyprice, b.saleprice, b.baseprice,";
            strRtn += " a.tax_yn AS p_tax_yn,";
            // IFNULL gives '' and 0 for products without a joined mapping, so those rows show
            // empty mall fields and zero prices.
            strRtn += " IFNULL(g.g5_pmcode,'') AS g5_pmcode,";
            strRtn += " IFNULL(g.g5_pdcode,'') AS g5_pdcode,";
            strRtn += " IFNULL(g.g5_pname,'') AS g5_pname,";
            strRtn += " IFNULL(g.g5_opname,'') AS g5_opname,";
            strRtn += " IFNULL(g.g5_goodsPrice,0) AS g5_goodsPrice,";
            strRtn += " IFNULL(g.g5_fixedPrice,0) AS g5_fixedPrice,";
            strRtn += " IFNULL(g.g5_costPrice,0) AS g5_costPrice,";
            strRtn += " IFNULL(g.g5_optionPrice,0) AS g5_optionPrice,";
            strRtn += " IFNULL(g.g5_tax_yn,'') AS g5_tax_yn";

            strRtn += " FROM product_m AS a";
            strRtn += " INNER JOIN product_d AS b ON a.code = b.pcode";
            strRtn += " INNER JOIN product_category AS c ON a.prod_cate_code = c.code";
            strRtn += " INNER JOIN product_category2 AS e ON a.prod_cate_code2 = e.code";
            strRtn += " INNER JOIN product_category3 AS f ON a.prod_cate_code3 = f.code";
            strRtn += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " AS h ON a.tax_yn = h.code AND h.cate_code = 4" + GMod.GetTransWhr("h");

            if (cmbGodo5_Key.SelectedValue == null)
            {
                strRtn += " LEFT JOIN godo5_prod AS g ON g.pcode = a.code AND g.g5_kcode = -1";    
            }
            else
            {
                strRtn += " LEFT JOIN godo5_prod AS g ON g.pcode = a.code AND g.g5_kcode = " + cmbGodo5_Key.SelectedValue.ToString();
            }
            // Appended to the LEFT JOIN's ON clause, so it limits which mappings join, not which
            // products are listed. A product whose mappings all have autoyn 1 still appears, with
            // empty mall columns.
            strRtn += " AND g.autoyn = 0";

            return strRtn;
        }

        private void RefreshSheet_SingleProdRow(string _sPCode, string _sSLCode, SaveMode _savemode)
        {
            string sSQL = string.Format("{0} WHERE b.ocode = {1} and a.code = {2} and s.product_id = '{3}'", GetSqlSelect_SingleProd(), Int32.Parse(GVar.ConfigDB.GetValue("샵링커관할사업장", "1")), _sPCode, _sSLCode);
            DataRow row = GVar.Db.GetDataRow(sSQL);
            if (row == null) return;

            // ADDNEW changes nothing here, and EDIT passes the fetched row to DataRowOverwrite for
            // m_dtTable_Prod. A missing row returns before this switch.
            switch (_savemode)
            {
                case SaveMode.ADDNEW:
                    break;

                case SaveMode.EDIT:
                    GVar.Db.DataRowOverwrite(row, m_dtTable_Prod);
                    break;
            }
        }

        /// <summary>
        /// Returns the first row of the ModShopLinker product search for _sPcode, or null when the
        /// search gives no table or no rows.
        /// </summary>
        private DataRow GetSLProdInfo(string _sPcode)
        {
            DataTable dt = null;
            DataRow row = null;
            dt = J3Main.BaseClasses.ModShopLinker.SLProdSearch("", "", _sPcode);
            if (dt != null && dt.Rows.Count > 0)
                row = dt.Rows[0];
            return row;
        }
        #endregion

        #region 1-2. 일반상품매핑

        /// <summary>
        /// Single-page refresh of the mall goods tab: only page 1 of the goods search and of the
        /// add-goods search is read. Add-goods rows are copied field by field by name into the
        /// goods table, so only the listed columns are filled. RefreshSheetMain uses
        /// RefreshSheet_MallProd_MutilPage instead.
        /// </summary>
        private void RefreshSheet_MallProd()
        {
            // 고도몰5 Api 관련 정보 설정
            SetApiCodeSetting();

            DataTable dtTemp = null;

            string sParam_GoodsNm = string.Empty;                          // 상품명
            string sParam_GoodsNo = string.Empty;                          // 상품코드
            string sParam_GoodsCd = string.Empty;                          // 자체상품코드
            string sParam_DateType = string.Empty;                          // Date형태
            string sParam_Date1 = string.Empty;                             // 일자1
            string sParam_Date2 = string.Empty;                             // 일자2

            sParam_GoodsNm = txtGoodsNm.Text;
            sParam_GoodsNo = txtGoodsNo.Text;
            sParam_GoodsCd = txtGoodsCd.Text;

            if (cmbDateType.SelectedIndex == 0)
            {
                sParam_DateType = "";
                sParam_Date1 = "";
                sParam_Date2 = "";
            }
            else if (cmbDateType.SelectedIndex == 1)
            {
                sParam_DateType = "regDt";
                sParam_Date1 = dtpDate_MainProd.Text1;
                sParam_Date2 = dtpDate_MainProd.Text2;
            }
            else if (cmbDateType.SelectedIndex == 2)
            {
                sParam_DateType = "modDt";
                sParam_Date1 = dtpDate_MainProd.Text1;
                sParam_Date2 = dtpDate_MainProd.Text2;
            }


            //이전테이블제거
            if (m_dtTable_Shop != null)
            {
                m_dtTable_Shop.Dispose();
            }


            m_dtTable_Shop = J3Main.BaseClasses.ModGodo5.GodoProdSearchTotal(m_sPartner_key, m_sApi_key, sParam_GoodsNm, sParam_GoodsNo, sParam_GoodsCd, sParam_DateType, sParam_Date1, sParam_Date2, true, 1);
            // The add-goods search takes the goods name and number only; the own code is not
            // passed here.
            dtTemp = J3Main.BaseClasses.ModGodo5.GodoAddProdSearchTotal(m_sPartner_key, m_sApi_key, sParam_GoodsNm, sParam_GoodsNo, true, 1);

            
            // Copy Check (m_dtTable_Shop, dtTemp)
            if (dtTemp != null && dtTemp.Rows.Count > 0)
            {
                // When the goods search returned null, an empty template is made so the add-goods
                // rows still have a table.
                if (m_dtTable_Shop == null)
                    m_dtTable_Shop = J3Main.BaseClasses.ModGodo5.GetGodo5ProdTotalSerchEmptyTable().Copy();

                for (int i = 0; i < dtTemp.Rows.Count; i++)
                {
                    DataRow rowCopy = dtTemp.Rows[i];
                    DataRow rowAdd = m_dtTable_Shop.NewRow();

                    rowAdd["goodsNo"] = rowCopy["goodsNo"];
                    rowAdd["goodsNm"] = rowCopy["goodsNm"];
                    rowAdd["goodsNmMain"] = rowCopy["goodsNmMain"];
                    rowAdd["goodsDisplayFl"] = rowCopy["goodsDisplayFl"];
                    rowAdd["goodsDisplayMobileFl"] = rowCopy["goodsDisplayMobileFl"];
                    rowAdd["goodsSellFl"] = rowCopy["goodsSellFl"];
                    rowAdd["goodsSellMobileFl"] = rowCopy["goodsSellMobileFl"];
                    rowAdd["goodsCd"] = rowCopy["goodsCd"];
                    rowAdd["makerNm"] = rowCopy["makerNm"];
                    rowAdd["originNm"] = rowCopy["originNm"];
                    rowAdd["goodsModelNo"] = rowCopy["goodsModelNo"];
                    rowAdd["makeYmd"] = rowCopy["makeYmd"];
                    rowAdd["launchYmd"] = rowCopy["launchYmd"];
                    rowAdd["effectiveStartYmd"] = rowCopy["effectiveStartYmd"];
                    rowAdd["effectiveEndYmd"] = rowCopy["effectiveEndYmd"];
                    rowAdd["taxFreeFl"] = rowCopy["taxFreeFl"];
                    rowAdd["totalStock"] = rowCopy["totalStock"];
                    rowAdd["stockFl"] = rowCopy["stockFl"];
                    rowAdd["soldOutFl"] = rowCopy["soldOutFl"];
                    rowAdd["goodsPrice"] = rowCopy["goodsPrice"];
                    rowAdd["fixedPrice"] = rowCopy["fixedPrice"];
                    rowAdd["costPrice"] = rowCopy["costPrice"];
                    rowAdd["sno"] = rowCopy["sno"];
                    rowAdd["optionValue1"] = rowCopy["optionValue1"];
                    rowAdd["optionValue2"] = rowCopy["optionValue2"];
                    rowAdd["optionValue3"] = rowCopy["optionValue3"];
                    rowAdd["optionValue4"] = rowCopy["optionValue4"];
                    rowAdd["optionValue5"] = rowCopy["optionValue5"];
                    rowAdd["optionCode"] = rowCopy["optionCode"];
                    rowAdd["optionPrice"] = rowCopy["optionPrice"];
                    rowAdd["stockCnt"] = rowCopy["stockCnt"];
                    rowAdd["optionViewFl"] = rowCopy["optionViewFl"];
                    rowAdd["optionSellFl"] = rowCopy["optionSellFl"];

                    m_dtTable_Shop.Rows.Add(rowAdd);
                    m_dtTable_Shop.AcceptChanges();
                }
            }


            // ItemSource 처리
            if (m_dtTable_Shop != null)
            {
                // When both searches gave nothing, the table is null and the grid is unbound
                // below.
                dataGrid_MainProd.ItemsSource = m_dtTable_Shop;
                dataGrid_MainProd.View.Focus();
            }
            else
            {
                dataGrid_MainProd.ItemsSource = null;
            }
        }

        /// <summary>
        /// Multi-page refresh of the mall goods tab, following the same steps as
        /// RefreshSheet_MutilSync but without the mapping columns or filter. It reads the page
        /// count, fetches goods pages from 1 and then add-goods pages, and copies each row into
        /// m_dtTable_Shop by column position.
        /// </summary>
        private void RefreshSheet_MallProd_MutilPage()
        {
            // 고도몰5 Api 관련 정보 설정
            SetApiCodeSetting();

            // 파라메터
            string sParam_GoodsNm = string.Empty;                          // 상품명
            string sParam_GoodsNo = string.Empty;                          // 상품코드
            string sParam_GoodsCd = string.Empty;                          // 자체상품코드
            string sParam_DateType = string.Empty;                          // Date형태
            string sParam_Date1 = string.Empty;                             // 일자1
            string sParam_Date2 = string.Empty;                             // 일자2

            // 상품페이지 조회            
            int iTotalPage = 0;                                             // 상품총페이지 수
            int iPageNum = 0;                                               // 추출된페이지

            int nMinCnt = 0;                                                // For문 카운트
            int nSubCnt = 0;                                                // for문 카운트

            // 추가상품 페이지 조회
            int iTotalPage_Add = 0;                                         // 추가상품페이지

            DataTable dtTable = null;

            sParam_GoodsNm = txtGoodsNm.Text;
            sParam_GoodsNo = txtGoodsNo.Text;
            sParam_GoodsCd = txtGoodsCd.Text;

            if (cmbDateType.SelectedIndex == 0)
            {
                sParam_DateType = "";
                sParam_Date1 = "";
                sParam_Date2 = "";
            }
            else if (cmbDateType.SelectedIndex == 1)
            {
                sParam_DateType = "regDt";
                sParam_Date1 = dtpDate_MainProd.Text1;
                sParam_Date2 = dtpDate_MainProd.Text2;
            }
            else if (cmbDateType.SelectedIndex == 2)
            {
                sParam_DateType = "modDt";
                sParam_Date1 = dtpDate_MainProd.Text1;
                sParam_Date2 = dtpDate_MainProd.Text2;
            }


            //이전테이블제거
            if (m_dtTable_Shop != null)
            {
                // Only the reference is cleared; a new template is created below when a page count
                // is positive, otherwise the grid is unbound.
                m_dtTable_Shop = null;
            }


            // 1. 상품페이지 Count를 확인한다.
            iTotalPage = J3Main.BaseClasses.ModGodo5.GodoProdSearchTotal_PageCnt(m_sPartner_key, m_sApi_key, sParam_GoodsNm, sParam_GoodsNo, sParam_GoodsCd, sParam_DateType, sParam_Date1, sParam_Date2, true, 1);

            // 2-1. 상품페이지 조회
            if (iTotalPage > 0)
            {
                // m_dtTable_Shop 선언 체크
                if (m_dtTable_Shop == null)
                    m_dtTable_Shop = J3Main.BaseClasses.ModGodo5.GetGodo5ProdTotalSerchEmptyTable().Copy();


                MjWpfForms.ProgressDialog objProgress = new MjWpfForms.ProgressDialog();
                objProgress.Show(Application.Current.MainWindow, "고도몰 상품 조회중..", (double)iTotalPage);

                nSubCnt = 0;
                // With iTotalPage 2, pages 1 and 2 are fetched, one progress step each.
                for (nMinCnt = 0; nMinCnt < iTotalPage; nMinCnt++)
                {
                    iPageNum += 1;
                    dtTable = null;
                    dtTable = J3Main.BaseClasses.ModGodo5.GodoProdSearchTotal(m_sPartner_key, m_sApi_key, sParam_GoodsNm, sParam_GoodsNo, sParam_GoodsCd, sParam_DateType, sParam_Date1, sParam_Date2, true, iPageNum);

                    if (dtTable != null && dtTable.Rows.Count > 0)
                    {

                        for (nSubCnt = 0; nSubCnt < dtTable.Rows.Count; nSubCnt++)
                        {
                            DataRow newTable = m_dtTable_Shop.NewRow();
                            newTable.ItemArray = dtTable.Rows[nSubCnt].ItemArray.Clone() as object[];
                            m_dtTable_Shop.Rows.Add(newTable);
                            m_dtTable_Shop.AcceptChanges();
                        }
                    }
                    objProgress.Increase();
                }

                objProgress.Close();
            }

            // 2-2. 추가상품 페이지 조회
            iTotalPage_Add = 0;
            // The add-goods search has no own-code argument, so an own code typed without a goods
            // number is sent as the goods number.
            if (sParam_GoodsCd != "" && sParam_GoodsNo == "")
            {
                sParam_GoodsNo = sParam_GoodsCd;
            }
            iTotalPage_Add = J3Main.BaseClasses.ModGodo5.GodoAddProdSearchTotal_PageCnt(m_sPartner_key, m_sApi_key, sParam_GoodsNm, sParam_GoodsNo, true, 1);

            if (iTotalPage_Add > 0)
            {
                if (m_dtTable_Shop == null)
                    m_dtTable_Shop = J3Main.BaseClasses.ModGodo5.GetGodo5ProdTotalSerchEmptyTable().Copy();

                MjWpfForms.ProgressDialog objProgress = new MjWpfForms.ProgressDialog();
                objProgress.Show(Application.Current.MainWindow, "고도몰 추가상품 조회중..", (double)iTotalPage_Add);

                iPageNum = 0;
                nSubCnt = 0;

                for (nMinCnt = 0; nMinCnt < iTotalPage_Add; nMinCnt++)
                {
                    iPageNum += 1;
                    dtTable = null;
                    dtTable = J3Main.BaseClasses.ModGodo5.GodoAddProdSearchTotal(m_sPartner_key, m_sApi_key, sParam_GoodsNm, sParam_GoodsNo, true, iPageNum);

                    if (dtTable != null && dtTable.Rows.Count > 0)
                    {
                        for (nSubCnt = 0; nSubCnt < dtTable.Rows.Count; nSubCnt++)
                        {
                            DataRow newTable = m_dtTable_Shop.NewRow();
                            newTable.ItemArray = dtTable.Rows[nSubCnt].ItemArray.Clone() as object[];
                            m_dtTable_Shop.Rows.Add(newTable);
                            m_dtTable_Shop.AcceptChanges();
                        }
                    }
                    objProgress.Increase();
                }

                objProgress.Close();
            }


            // ItemSource 처리
            if (m_dtTable_Shop != null)
            {
                dataGrid_MainProd.ItemsSource = m_dtTable_Shop;
                dataGrid_MainProd.View.Focus();
            }
            else
            {
                dataGrid_MainProd.ItemsSource = null;
            }
        }

        /// <summary>
        /// Routes a save notification, given as code and mode, to RefreshSheetRow_SingleProd, so
        /// only that product's row is reloaded.
        /// </summary>
        private void SaveWindowHandler(string _code, SaveMode _saveMode)
        {
            RefreshSheetRow_SingleProd(_code, _saveMode);
        }

        /// <summary>
        /// Reloads one product with the single-product query. ADDNEW imports it into the table and
        /// selects the grid row at the table's last index, while EDIT passes it to
        /// DataRowOverwrite. A null result leaves the grid unchanged.
        /// </summary>
        private void RefreshSheetRow_SingleProd(string _code, SaveMode _savemode)
        {
            string sSQL = string.Format("{0} WHERE a.code = {1} AND b.ocode = {2}", GetSqlSelect_SingleProd(), _code, GVar.ConfigDB.GetValue("샵링커관할사업장", "1"));
            DataRow row = GVar.Db.GetDataRow(sSQL);
            if (row == null) return;

            switch (_savemode)
            {
                case SaveMode.ADDNEW:
                    m_dtTable_Prod.ImportRow(row);
                    dataGrid_SProd.SelectedItem = dataGrid_SProd.GetRowByListIndex(m_dtTable_Prod.Rows.Count - 1);
                    break;

                case SaveMode.EDIT:
                    GVar.Db.DataRowOverwrite(row, m_dtTable_Prod);
                    break;
            }
        }
        #endregion

        #region 2. Print
        /// <summary>
        /// Only the single-product and mall goods tabs print; tabs 2 and 3 do nothing.
        /// </summary>
        private void PrintMain()
        {
            switch (myTabCtrl.SelectedIndex)
            {
                case 0: // 단일상품매핑
                    PrintSyncProd();
                    break;
                case 1: // 고도몰5 상품정보(전체)
                    PrintGodo5Prod();
                    break;
                case 2: // 상품(멀티)매핑
                    break;
                case 3: // 상품매핑확인
                    break;
                default: break;
            }
        }

        /// <summary>
        /// 스프레드 프린트
        /// </summary>
        private void PrintSyncProd()
        {
            // Printing the mapping list needs the (GV)PrintYn right; without it an information box
            // is shown instead.
            if (GVar.Auth.GetValue("(GV)PrintYn", J3Main.DbObject.AuthorityType.VIEW_OR_USE) == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068, "");
                return;
            }

            MjWpfControls.MjDataGridPrintContent content = new MjWpfControls.MjDataGridPrintContent();

            content.Header.Title = "고도몰5 상품 매핑정보";
            content.IsLandscape = true;

            dataGrid_SProd.PrintDialog(content, false, null, true);
        }

        /// <summary>
        /// 스프레드 프린트
        /// </summary>
        private void PrintGodo5Prod()
        {
            MjWpfControls.MjDataGridPrintContent content = new MjWpfControls.MjDataGridPrintContent();

            content.Header.Title = "고도몰5 상품정보";
            content.IsLandscape = true;

            dataGrid_MainProd.PrintDialog(content, false, null, true);
        }
        #endregion

        #region 3. Export
        /// <summary>
        /// 스프레드 엑셀파일로 출력
        /// </summary>
        private void ExcelMain()
        {
            // Each tab exports its own grid; unlike printing, all four tabs export.
            switch(myTabCtrl.SelectedIndex)
            {
                case 0: // 단일상품매핑
                    GMod.ExportToExcel(dataGrid_SProd, false, "");
                    break;
                case 1: // 고도몰5 상품정보(전체)
                    GMod.ExportToExcel(dataGrid_MainProd, false, "");
                    break;
                case 2: // 상품(멀티)매핑
                    GMod.ExportToExcel(dataGrid_MutilSync, false, "");
                    break;
                case 3: // 상품매핑확인
                    GMod.ExportToExcel(dataGrid_CheckSync, false, "");
                    break;
                default: break;
            }
        }
        #endregion

        #region 기타
        #region Tab 기능
        private void myTabCtrl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetTabCtrlSize();
        }

        private void SetTabCtrlSize()
        {
            // The selected tab header is 50 high and the others 30; tabs 0 to 3 are single
            // product, mall goods, multi mapping and mapping check.
            switch (myTabCtrl.SelectedIndex)
            {
                case 0:
                    TabSingleProd.Height = 50;
                    TabMainProd.Height = 30;
                    TabMutilProd.Height = 30;
                    TabCheckProd.Height = 30;
                    break;
                case 1:
                    TabSingleProd.Height = 30;
                    TabMainProd.Height = 50;
                    TabMutilProd.Height = 30;
                    TabCheckProd.Height = 30;
                    break;
                case 2:
                    TabSingleProd.Height = 30;
                    TabMainProd.Height = 30;
                    TabMutilProd.Height = 50;
                    TabCheckProd.Height = 30;
                    break;
                case 3:
                    TabSingleProd.Height = 30;
                    TabMainProd.Height = 30;
                    TabMutilProd.Height = 30;
                    TabCheckProd.Height = 50;
                    break;
                default: break;
            }
            
        }
        #endregion Tab 기능

        #region Combo SelectionChanged
        /// <summary>
        /// Skips the first selection; a later key change re-runs the query for the open tab, since
        /// every tab's data and credentials depend on the key.
        /// </summary>
        private void cmbGodo5_Key_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }
        #endregion

        #region cmbProduct_P (상품구분) AND FindBox_P (상품찾기)
        /// <summary>
        /// A successful find re-runs the query, which then narrows to fbProduct_P.Code.
        /// </summary>
        private void fbProduct_P_AfterFind(object sender, bool succ)
        {
            if (succ)
            {
                btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
            }
        }

        /// <summary>
        /// Saves the category and re-queries. A null SelectedValue rewrites the stored key with its
        /// own value (default "-1"), keeping the last saved category.
        /// </summary>
        private void cmbProduct_P_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            if (cmbProduct_P.SelectedValue != null)
                m_cfgForm.SetValue("cmbProduct_P", cmbProduct_P.SelectedValue.ToString());
            else
                m_cfgForm.SetValue("cmbProduct_P", m_cfgForm.GetValue("cmbProduct_P", "-1"));

            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
            dataGrid_SProd.View.Focus();
        }

        /// <summary>
        /// Only a confirmed category picker sets the combo, saves and re-queries; setting
        /// SelectedValue may also raise cmbProduct_P_SelectionChanged.
        /// </summary>
        private void btnProduct_P_Click(object sender, RoutedEventArgs e)
        {
            ProductCategoryPopUpWindow window = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            window.Owner = this.Owner;

            bool? dialogResult = window.ShowDialog();

            if (dialogResult == true)
            {
                cmbProduct_P.SelectedValue = window.Code2_Sub_Result;

                if (cmbProduct_P.SelectedValue != null)
                    m_cfgForm.SetValue("cmbProduct_P", cmbProduct_P.SelectedValue.ToString());
                else
                    m_cfgForm.SetValue("cmbProduct_P", m_cfgForm.GetValue("cmbProduct_P", "-1"));

                btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                dataGrid_SProd.View.Focus();
            }
        }
        #endregion cmbProduct_P (상품구분) AND FindBox_P (상품찾기)

        #region txtFind_P (상품검색)
        /// <summary>
        /// Enter runs the query; focus returns to the box only when the product table came back
        /// empty.
        /// </summary>
        private void txtFind_P_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;

                if (m_dtTable_Prod.Rows.Count == 0)
                    txtFind_P.Focus();
            }
        }
        #endregion txtFind_P (상품검색)

        #region btnFindSetup_P (상품검색설정정보)
        /// <summary>
        /// Shows the search-field setup under the button; its ticked fields decide how txtFind_P
        /// becomes a condition.
        /// </summary>
        private void btnFindSetup_P_Click(object sender, RoutedEventArgs e)
        {
            m_FindSetupWindow_P.ShowDialog(btnFindSetup_P, HorizontalAlignment.Center);
        }
        #endregion btnFindSetup_P (상품검색설정정보)

        #region cmbSycnYn_P (상품동기화여부)
        /// <summary>
        /// Saves the mapping-state index and reloads the single-product tab at once.
        /// </summary>
        private void cmbSycnYn_P_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            m_cfgForm.SetValue("cmbSycnYn_P", cmbSycnYn_P.SelectedIndex.ToString());

            this.Cursor = System.Windows.Input.Cursors.Wait;
            RefreshSheet_SingleProd();
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }
        #endregion cmbSycnYn_P (상품동기화여부)

        #region RefreshSheet()

        /// <summary>
        /// Tab indexes 0 to 3 select the single-product, multi-page mall goods, multi-mapping and
        /// mapping-check refreshes, each under a wait cursor; any other index does nothing.
        /// </summary>
        private void RefreshSheetMain()
        {
            switch (myTabCtrl.SelectedIndex)
            {
                case 0: // 단일상품매핑
                    this.Cursor = System.Windows.Input.Cursors.Wait;
                    RefreshSheet_SingleProd();
                    this.Cursor = System.Windows.Input.Cursors.Arrow;
                    break;
                case 1: // 고도몰5 상품정보(전체)
                    this.Cursor = System.Windows.Input.Cursors.Wait;
                    RefreshSheet_MallProd_MutilPage();
                    this.Cursor = System.Windows.Input.Cursors.Arrow;
                    break;
                case 2: // 상품(멀티)매핑
                    this.Cursor = System.Windows.Input.Cursors.Wait;
                    RefreshSheet_MutilSync();
                    this.Cursor = System.Windows.Input.Cursors.Arrow;
                    break;
                case 3: // 상품매핑확인
                    this.Cursor = System.Windows.Input.Cursors.Wait;
                    RefreshSheet_CheckSync();
                    this.Cursor = System.Windows.Input.Cursors.Arrow;
                    break;
                default: break;
            }
        }
        #endregion RefreshSheet()
        #endregion 기타


        #region 그리드 함수

        #region Error Grid
        /// <summary>
        /// Adds an error row for SLinkerErrDialog holding the source row's code1 and the message;
        /// m_dtTable_Err must already exist, which InitControls provides.
        /// </summary>
        private void SetErrDataTable(DataRow _nRow, string _sMsg)
        {
            DataRow nRow = m_dtTable_Err.NewRow();

            nRow["midx"] = _nRow["code1"].ToString();
            nRow["msg"] = _sMsg;
            m_dtTable_Err.Rows.Add(nRow);
        }
        /// <summary>
        /// Shows the collected errors with a summary message in a modal dialog owned by the form's
        /// owner.
        /// </summary>
        private void ShowErrDataTable(string _sMsg)
        {
            SLinkerErrDialog win = new SLinkerErrDialog(1);
            win.m_dtTable = m_dtTable_Err;
            win.m_TotalMsg = _sMsg;
            win.Owner = this.Owner;
            win.ShowDialog();
        }

        #endregion

        #endregion

        #region 서브 함수

        #region 고도몰5 Api 관련 정보 설정
        /// <summary>
        /// Loads the selected key's partner key, API key and office code from godo5_key. It first
        /// resets both keys and falls back to the login user's office code. A missing combo value,
        /// no table or no row therefore leaves empty keys, which btnProdSyncCheck_Click and
        /// btnProdUpdateTest_Click test before any remote call.
        /// </summary>
        private void SetApiCodeSetting()
        {
            string sSQL = string.Empty;

            m_sPartner_key = string.Empty;
            m_sApi_key = string.Empty;
            m_iOcode = GVar.LoginUser.OfficeCode;

            if (cmbGodo5_Key.SelectedValue == null)
                return;

            // Key 값 정보
            sSQL = "SELECT" +
                " a.partner_key," +
                " a.api_key," +
                " a.ocode" +
                " FROM godo5_key AS a" +
                " WHERE";

            if (cmbGodo5_Key.SelectedValue == null)
                sSQL += " a.code = -1";
            else
                sSQL += " a.code = " + cmbGodo5_Key.SelectedValue?.ToString();


            DataTable dtTable = GVar.Db.GetDataTable(sSQL);
            
            if (dtTable == null)
                return;

            if (dtTable.Rows.Count == 0)
                return;

            m_sPartner_key = dtTable.Rows[0]["partner_key"].ToString();
            m_sApi_key = dtTable.Rows[0]["api_key"].ToString();
            // ocode must parse as int; the office code set here is what the stock sync uses.
            m_iOcode = int.Parse(dtTable.Rows[0]["ocode"].ToString());
        }
        #endregion 고도몰5 Api 관련 정보 설정

        #region SQL 문자열 처리
        /// <summary>
        /// Prepares text for a single-quoted SQL literal by doubling backslashes and single quotes,
        /// e.g. a'b\c becomes a''b\\c; null becomes empty text.
        /// </summary>
        private static string EscapeSql(string _sValue)
        {
            if (_sValue == null) return string.Empty;
            return _sValue.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Writes values that parse as a decimal under the invariant culture unquoted, e.g.
        /// "1,250.50" becomes 1250.50. Anything else is quoted through EscapeSql, so DBNull or
        /// empty text becomes ''. null is treated as empty text.
        /// </summary>
        private static string SqlNumber(object _oValue)
        {
            decimal dValue;
            string sValue = (_oValue == null) ? string.Empty : _oValue.ToString();
            if (decimal.TryParse(sValue, NumberStyles.Number, CultureInfo.InvariantCulture, out dValue))
                return dValue.ToString(CultureInfo.InvariantCulture);
            return "'" + EscapeSql(sValue) + "'";
        }
        #endregion

        #region 매핑 갱신
        /// <summary>
        /// Guards: input permission, a loaded non-empty single-product table, a selection, then
        /// credentials from SetApiCodeSetting; an empty partner key stops with a message. The user
        /// then confirms before ProdSyncCheck runs under a wait cursor.
        /// </summary>
        private void btnProdSyncCheck_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, J3Main.DbObject.AuthorityType.INPUT, false, true, true))
                return;

            if (m_dtTable_Prod == null)
            {
                System.Windows.MessageBox.Show("매핑정보를 갱신할 상품을 선택하여 주십시오", Properties.Resources.Str01055);
                return;
            }

            if (m_dtTable_Prod.Rows.Count == 0)
            {
                System.Windows.MessageBox.Show("매핑정보를 갱신할 상품을 선택하여 주십시오", Properties.Resources.Str01055);
                return;
            }

            if (dataGrid_SProd.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show("매핑정보를 갱신할 상품을 선택하여 주십시오", Properties.Resources.Str01055);
                return;
            }

            // 고도몰5 Api 관련 정보 설정
            SetApiCodeSetting();

            if (m_sPartner_key == string.Empty)
            {
                System.Windows.MessageBox.Show("고도몰5 관련 인증키 값이 없습니다.\n\n확인 후 다시 시작하여 주십시오.", Properties.Resources.Str01055);
                return;
            }

            if (MsgBox.ShowYesNo("정말 선택한 상품의 매핑정보를 갱신하겠습니까?\n\n고도몰 상품과 매핑정보가 다를경우 갱신하는 기능입니다.\n\n고도몰 상품 수에 따라 처리시간이 다소 걸릴 수 있습니다.", "매핑갱신처리", false) == MessageBoxResult.No)
            {
                return;
            }

            this.Cursor = System.Windows.Input.Cursors.Wait;
            ProdSyncCheck();
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// For each selected product, passes the key, credentials and the row's code, code2 and
        /// godo5_code to ModGodo5.ProdSyncCheckYn, advancing the progress bar before each call. The
        /// grid is reloaded once after all products, so the whole selection shows the refreshed
        /// mapping state.
        /// </summary>
        private void ProdSyncCheck()
        {
            double iRetCnt = double.Parse(dataGrid_SProd.SelectedItems.Count.ToString());
            string sPcode = string.Empty;
            string sPcode2 = string.Empty;
            string sGodo5Code = string.Empty;

            MjWpfForms.ProgressDialog objProgress = new MjWpfForms.ProgressDialog();
            objProgress.Show(this.Owner, "고도몰5 상품 매핑갱신중...", iRetCnt);

            foreach (DataRowView rows in dataGrid_SProd.SelectedItems)
            {
                DataRow item = rows.Row;
                sPcode = item["code"].ToString();
                sPcode2 = item["code2"].ToString();
                sGodo5Code = item["godo5_code"].ToString();
                objProgress.Increase();
                J3Main.BaseClasses.ModGodo5.ProdSyncCheckYn(cmbGodo5_Key.SelectedValue.ToString(), m_sPartner_key, m_sApi_key, sPcode, sPcode2, sGodo5Code);
            }
            objProgress.Close();

            this.Cursor = System.Windows.Input.Cursors.Wait;
            RefreshSheet_SingleProd();
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }
        #endregion

        #region 상품 수정 Test
        /// <summary>
        /// Sends ModGodo5.GodoProdUpdate for each selected product with the fixed arguments 10 and
        /// true, after the same selection and credential checks as the mapping refresh.
        /// InitControls collapses this button.
        /// </summary>
        private void btnProdUpdateTest_Click(object sender, RoutedEventArgs e)
        {
            string sPcode = string.Empty;

            if (m_dtTable_Prod == null)
            {
                System.Windows.MessageBox.Show("재고업데이트를 갱신할 상품을 선택하여 주십시오", Properties.Resources.Str01055);
                return;
            }

            if (m_dtTable_Prod.Rows.Count == 0)
            {
                System.Windows.MessageBox.Show("재고업데이트를 갱신할 상품을 선택하여 주십시오", Properties.Resources.Str01055);
                return;
            }

            if (dataGrid_SProd.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show("재고업데이트를 갱신할 상품을 선택하여 주십시오", Properties.Resources.Str01055);
                return;
            }


            // 고도몰5 Api 관련 정보 설정
            SetApiCodeSetting();

            if (m_sPartner_key == string.Empty)
            {
                System.Windows.MessageBox.Show("고도몰5 관련 인증키 값이 없습니다.\n\n확인 후 다시 시작하여 주십시오.", Properties.Resources.Str01055);
                return;
            }

            foreach (DataRowView rows in dataGrid_SProd.SelectedItems)
            {
                DataRow item = rows.Row;
                sPcode = item["code"].ToString();
                J3Main.BaseClasses.ModGodo5.GodoProdUpdate(GVar.Db, cmbGodo5_Key.SelectedValue.ToString(), m_sPartner_key, m_sApi_key, sPcode, 10, true);
            }
        }
        #endregion

        #region 고도몰5 재고 일괄 동기화
        /// <summary>
        /// Synchronizes stock for every product mapped under the selected key, not only the
        /// selected rows. SetApiCodeSetting runs first because it sets m_iOcode, the office passed
        /// to UpdateGodoProdQty.
        /// </summary>
        private void btnProdQtySyncAll_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, J3Main.DbObject.AuthorityType.INPUT, false, true, true)) return;

            if (cmbGodo5_Key.SelectedValue == null)
            {
                MessageBox.Show("고도몰 키를 먼저 선택하여 주십시오.", Properties.Resources.Str01055);
                return;
            }

            // 고도몰5 Api 관련 정보 설정
            SetApiCodeSetting();

            // 해당 키에 연결된 상품 자동조회
            string sql = "SELECT DISTINCT pcode FROM godo5_prod WHERE g5_kcode = " + cmbGodo5_Key.SelectedValue.ToString();
            // DISTINCT gives each product once even when it has several mall mappings, so the
            // count in the prompt is a count of products.
            DataTable dt = GVar.Db.GetDataTable(sql, true, true);

            if (dt == null || dt.Rows.Count == 0)
            {
                MessageBox.Show("동기화할 상품이 없습니다.", Properties.Resources.Str01055);
                return;
            }

            if (MessageBox.Show(string.Format("총 {0}개 상품의 재고를 고도몰에 일괄 동기화합니다.\n계속하시겠습니까?", dt.Rows.Count),
                Properties.Resources.Str01055, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                return;

            this.Cursor = System.Windows.Input.Cursors.Wait;

            MjWpfForms.ProgressDialog objProgress = new MjWpfForms.ProgressDialog();
            objProgress.Show(this.Owner, "고도몰5 재고 일괄 동기화중...", (double)dt.Rows.Count);

            int successCount = 0;
            int failCount = 0;

            foreach (DataRow row in dt.Rows)
            {
                int pcode = int.Parse(row["pcode"].ToString());

                // An exception from one product is counted as a failure and the loop goes on, so
                // one failing product does not stop the others.
                try
                {
                    DbObject.StockCurrentTable.UpdateGodoProdQty(GVar.Db, m_iOcode, pcode, false);
                    successCount++;
                }
                catch
                {
                    failCount++;
                }

                objProgress.Increase();
            }

            objProgress.Close();
            this.Cursor = System.Windows.Input.Cursors.Arrow;

            // Reports how many products were updated and how many threw.
            MessageBox.Show(string.Format("재고 일괄 동기화 완료\n성공: {0}건 / 실패: {1}건", successCount, failCount),
                Properties.Resources.Str01055);
        }
        #endregion
        #endregion 서브 함수
    }
}

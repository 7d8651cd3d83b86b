/*
 * Links local products to products held by a remote mall-integration service and shows both sides
 * in a tabbed MDI child screen. When the screen renders, it checks that the service is registered,
 * that the user has view authority and that a service request succeeds, and only then resolves the
 * office's account key into m_PlayAutoKey. The tab index decides what Query, Print and Excel do.
 * Tab 0 runs an SQL query over the local mapping tables into m_dtTable_Prod, and tab 1 sends a
 * JSON search through the module and copies the rows into m_dtTable_Shop. Mapping refresh walks
 * the selected tab-0 rows, calls the module once per row, collects failures in m_dtTable_Err and
 * then queries again. On close, dock panel heights, auto-hide flags and grid layouts are saved.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using System.Collections.Generic;
using System.ComponentModel;

using Newtonsoft.Json.Linq;
using MjLib;
using MjWpfControls;
using MjWpfForms;

using J3Main.Modules;
using J3Main.DbObject;
using J3Main.BaseClasses;
using J3Main.UserControls;

using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;

namespace J3Main
{
    /// <summary>
    /// PlayAuto20ProductManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    /// 
    [DesignTimeVisible(false)]
    public partial class PlayAuto20ProductManageUC : MdiChildCommon
    {
        #region Members

        /// <summary>
        /// Result of the tab-0 local product query. Each RefreshSheet_SingleProd disposes the old
        /// table and replaces it, and the mapping-refresh button treats null or zero rows as having
        /// nothing to process.
        /// </summary>
        private DataTable m_dtTable_Prod = null;        // 매핑적용할 천년상품
        private DataTable m_dtTable_Prod2 = null;       // 각 단계별 적용

        /// <summary>
        /// Rebuilt from a copy of the module's empty template on every tab-1 query and bound to
        /// dataGrid_MainProd. The search-word Return handler checks it for null or no rows to put
        /// focus back in the search box.
        /// </summary>
        private DataTable m_dtTable_Shop = null;        // 플레이오토에 업로드된 상품정보

        // 해당품목 검색용 - 설정창
        private FindSetupWindow m_FindSetupWindow_P = null;
        /// <summary>
        /// Last known lap_Prod height, stored as text in whole pixels. While it is empty, the dock
        /// handlers leave the panel height alone; m_ProductH plays the same role for lap_MainProd.
        /// </summary>
        string m_MappingH = string.Empty;
        string m_ProductH = string.Empty;

        /// <summary>
        /// Per-form user config. Its ID prefixes the grid and search-setup config keys, and it also
        /// stores the sync-filter index and the dock panel sizes.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Grid configs by index: 0 single product, 1 mall product, 2 bulk edit. Each key is the
        /// form ID plus a suffix.
        /// </summary>
        private IConfigManager[] m_cfgGrids = new IConfigManager[3];
        /// <summary>
        /// Error rows built by SetErrDataTable. It is only created from the module's template
        /// inside InitControls, so it stays null until the form has loaded.
        /// </summary>
        private DataTable m_dtTable_Err = null;         // 오류 처리용

        /// <summary>
        /// Code of the account key row for the login user's office. It stays -1 until
        /// SetPlayAutoKey finds a row, and it is passed as text to the module's sync calls.
        /// </summary>
        private int m_PlayAutoKey = -1;
        /// <summary>
        /// The module's shared Instance, so any state it keeps is not private to this screen.
        /// </summary>
        private ModPlayAuto20 m_ModPlayAuto;

        #endregion

        #region 생성자 / 소멸자

        public PlayAuto20ProductManageUC()
        {
            InitializeComponent();

            // The config is keyed by the runtime type name, and every other config key in this
            // screen is derived from its ID.
            m_cfgForm = GMod.GetUserConfig(GetType().Name);
            m_cfgGrids[0] = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Prod");        // 단품
            m_cfgGrids[1] = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_MProd");       // 몰상품
            m_cfgGrids[2] = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Mutil");       // 일괄수정

            m_ModPlayAuto = BaseClasses.ModPlayAuto20.Instance;

            // Created here so that InitControls_SProd can add search columns to it; it is closed
            // explicitly in the Closing handler.
            m_FindSetupWindow_P = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup_P"));
            m_dtTable_Err = null;
        }

        #endregion

        // 화면 컨텐츠 출력 이벤트
        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // The checks run in order: registration, then view authority, then the service
            // request. Any failure closes the screen before SetPlayAutoKey runs.
            if (!m_ModPlayAuto.CheckApiYn(GVar.Db))
            {
                MessageBox.Show(@"플레이오토 사이트가 등록되지 않았습니다." + "\n\n" +
                                @"환경설정 [일반>1-10.플레이오토설정]에 사이트를 등록하여 주십시오.", Properties.Resources.Str01052);
                Close(); return;
            }

            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE)) { Close(); return; }

            if (!m_ModPlayAuto.RequestPlayAuto(GVar.Db, GVar.LoginUser.OfficeCode)) { Close(); return; }
            SetPlayAutoKey();
        }

        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // InitControls returns false when the common load step fails, and the screen is then
            // closed.
            if (!InitControls()) Close(); return;
        }

        private void MdiChildCommon_Closing(object sender, ItemCancelEventArgs e)
        {
            // Dock heights and hidden flags are written into m_cfgForm before ClosingCommon
            // receives that config.
            CloseDockSetting();
            ClosingCommon(m_cfgForm);
            dataGrid_SProd.MjSaveLayout();
            dataGrid_MainProd.MjSaveLayout();

            // The search setup window is a separate window and is not closed together with this
            // child, so it is closed here.
            m_FindSetupWindow_P.Close();
        }

        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Function keys act only with no modifier held: F5 queries, F7 prints and F8
                // exports. They go through the buttons, so the same per-tab dispatch applies.
                case Key.F5: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnQuery); } break;
                case Key.F7: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnPrint); } break;
                case Key.F8: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnExcel); } break;
            }
        }

        // 출력버튼 클릭 이벤트
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            PrintMain();
        }

        // 엑셀변환 버튼 클릭 이벤트
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            ExcelMain();
        }

        // 조회 버튼 클릭 이벤트
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheetMain();
        }

        // 닫기 버튼 클릭 이벤트
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }

    #region Method

    public partial class PlayAuto20ProductManageUC
    {
        #region 상품매핑 처리

        private bool InitControls()
        {
            // LoadedCommon must succeed first. After that, controls, grids and dock setup are
            // initialized, and the error table is prepared last.
            if (!LoadedCommon(m_cfgForm)) return false;

            InitControls_Main();
            InitSpread_Main();
            dockFindSetting();

            // DataTable.Copy copies the structure and rows, so clearing or adding error rows here
            // leaves the module's template as it was.
            m_dtTable_Err = m_ModPlayAuto.GetSLErrEmptyTable().Copy();      // 오류 처리용
            return true;
        }

        #region InitControls

        private void InitControls_Main()
        {
            InitControls_SProd();
            InitControls_MallProd();
        }

        // 단품 검색 컨트롤 초기화
        private void InitControls_SProd()
        {
            // The category list is filtered by the business-unit number read from ConfigDB
            // (default 1), and the last selection is restored from user config (default -1).
            FillComboBoxUtil.Fill(cmbProduct_P, ProductCategoryTable.GetFillComboBoxData(true, int.Parse(GVar.ConfigDB.GetValue("플레이오토관할사업장", "1"))), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue(cmbProduct_P.Name, "-1"));
            // Sync filter choices are index 0 for all, 1 for mapped only and 2 for unmapped only.
            // RefreshSheet_SingleProd turns indexes 1 and 2 into conditions on j.pcode.
            List<KeyValuePair<int, string>> cb = new List<KeyValuePair<int, string>>();
            cb.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00428));
            cb.Add(new KeyValuePair<int, string>(1, "매핑건만"));
            cb.Add(new KeyValuePair<int, string>(2, "매핑안된건만"));

            cmbSyncYn_P.ItemsSource = cb;
            // The saved value must parse as an int index; it defaults to 0, which means all.
            cmbSyncYn_P.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbPlayAutoSyncYn_P", "0"));

            // The finder allows one product only, which matches RefreshSheet_SingleProd filtering
            // on a single a.code.
            ProductFindWindow.Params prms = new ProductFindWindow.Params();
            prms.IsAllowMultiSelect = false;
            prms.IsShowBoxData = true;
            prms.IsShowSetData = true;
            prms.IsMultiQtyView = false;
            fbProduct_P.Parms = prms;

            // Column names use alias a, the alias of product_m in GetSqlSelect_SingleProd, because
            // GetSQL builds its condition from these names.
            m_FindSetupWindow_P.AddA("a.code1", Properties.Resources.Str00081, FindSetupWindow.OperatorType.StartsWith);
            m_FindSetupWindow_P.AddA("a.code2", Properties.Resources.Str00085, FindSetupWindow.OperatorType.StartsWith);
            m_FindSetupWindow_P.AddA("a.name", Properties.Resources.Str00086, FindSetupWindow.OperatorType.LIKE);
            m_FindSetupWindow_P.AddA("a.norm", Properties.Resources.Str00083, FindSetupWindow.OperatorType.LIKE);
            // The recent setting is loaded after the columns are added, so the saved selections
            // can refer to them.
            m_FindSetupWindow_P.LoadRecentSetting();
            m_FindSetupWindow_P.Owner = this.Owner;
        }

        private void InitControls_MallProd()
        {
            
        }

        #endregion

        #region InitSpread

        // 스프레드 및 검색영역 초기화
        private void InitSpread_Main()
        {
            InitSpread_SProd();
            InitSpread_MProd();
        }

        // 해당품목 스프레드 초기화
        private void InitSpread_SProd()
        {
            // View-only grid. Buy and sale prices use the configured number of decimal places for
            // amounts.
            dataGrid_SProd.SetMjStyle(m_cfgGrids[0], this, MjDataGrid.MjDataGridStyle.VIEW); 
            dataGrid_SProd.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptAmtDecNum);
            dataGrid_SProd.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptAmtDecNum);

            // The query joins from the link table, so a product with several links produces
            // several rows, and merging shows their equal cells as one block.
            dataview_SProd.AllowCellMerge = true;           // 상품매핑에 하나 이상 매핑된 경우 행을 병합하여 처리요청
        }

        // 해당몰상품 스프레드 초기화
        private void InitSpread_MProd()
        {
            dataGrid_MainProd.SetMjStyle(m_cfgGrids[1], this);
            (dataGrid_MainProd.View as TableView).AlternateRowBackground = new SolidColorBrush(Colors.White);
            dataGrid_MainProd.SetColumnTypeNumber("sale_price", GVar.ConfigDB.OptAmtDecNum);

            dataview_MainProd.AllowCellMerge = true;        // 상품매핑에 하나 이상 매핑된 경우 행을 병합하여 처리요청
        }

        // 단품 Dock 설정창 처리
        private void dockFindSetting()
        {
        }

        /// <summary>
        /// Each panel's height is saved in whole pixels, with the fraction dropped (for example,
        /// 92.7 is saved as "92"). Its auto-hide state is saved as "1" or "0".
        /// </summary>
        private void CloseDockSetting()
        {
            // 상품검색
            m_cfgForm.SetValue("lap_Prod", ((int)lap_Prod.ItemHeight.Value).ToString());

            // 몰상품검색
            m_cfgForm.SetValue("lap_MainProd", ((int)lap_MainProd.ItemHeight.Value).ToString());

            if (lap_Prod.AutoHidden)
            {
                m_cfgForm.SetValue("lap_Prod_Hidden", "1");
            }
            else
            {
                m_cfgForm.SetValue("lap_Prod_Hidden", "0");
            }

            if (lap_MainProd.AutoHidden)
            {
                m_cfgForm.SetValue("lap_MainProd_Hidden", "1");
            }
            else
            {
                m_cfgForm.SetValue("lap_MainProd_Hidden", "0");
            }
        }

        // 단품 - Dock Manager 초기설정
        private void dockFindSetting_Mapping()
        {
            // If nothing is saved, the panel gets 90 pixels. The value is also cached in
            // m_MappingH so that docking and hiding can restore it.
            string _sValue = m_cfgForm.GetValue("lap_Prod", "90");
            lap_Prod.ItemHeight = new GridLength(int.Parse(_sValue), GridUnitType.Pixel);
            m_MappingH = _sValue;
        }

        /// <summary>
        /// The height is recorded only while the panel is not hidden, so sizes reported while it is
        /// hidden do not replace the remembered height.
        /// </summary>
        private void lap_Prod_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.HeightChanged && !lap_Prod.IsHidden)
                m_MappingH = ((int)e.NewSize.Height).ToString();
        }

        /// <summary>
        /// When the panel starts docking, the remembered height is applied again so that it keeps
        /// its earlier size.
        /// </summary>
        private void dockManager_Prod_DockItemStartDocking(object sender, ItemCancelEventArgs e)
        {
            // The stored height is the panel height in whole pixels, so int.Parse reads it
            // back.
            if (m_MappingH != "")
                lap_Prod.ItemHeight = new GridLength(int.Parse(m_MappingH), GridUnitType.Pixel);
        }

        /// <summary>
        /// The same restore runs after the panel has been hidden.
        /// </summary>
        private void dockManager_Prod_DockItemHidden(object sender, ItemEventArgs e)
        {
            if (m_MappingH != "")
                lap_Prod.ItemHeight = new GridLength(int.Parse(m_MappingH), GridUnitType.Pixel);
        }

        // 몰상품 - Dock Manager 초기설정
        private void dockFindSetting_MainProd()
        {
            // Same as the single-product panel: default 90 pixels, cached in m_ProductH.
            string _sValue = m_cfgForm.GetValue("lap_MainProd", "90");
            lap_MainProd.ItemHeight = new GridLength(int.Parse(_sValue), GridUnitType.Pixel);
            m_ProductH = _sValue;
        }

        private void lap_MainProd_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Only visible-state sizes are remembered for the mall-product panel.
            if (e.HeightChanged && !lap_MainProd.IsHidden)
                m_ProductH = ((int)e.NewSize.Height).ToString();
        }

        private void dockManager_MainProd_DockItemStartDocking(object sender, ItemCancelEventArgs e)
        {
            if (m_ProductH != "")
                lap_MainProd.ItemHeight = new GridLength(int.Parse(m_ProductH), GridUnitType.Pixel);
        }

        private void dockManager_MainProd_DockItemHidden(object sender, ItemEventArgs e)
        {
            if (m_ProductH != "")
                lap_MainProd.ItemHeight = new GridLength(int.Parse(m_ProductH), GridUnitType.Pixel);
        }
        #endregion

        #region 각종 이벤트

        // 플레이오토 계정 선택
        private void cmbPlayAuto_Key_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // No removed items means the first selection made at binding, so no query runs then.
            // On a real change the key is reloaded and a Query click is raised.
            if (e.RemovedItems.Count == 0) return;

            SetPlayAutoKey();
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        // Tab 페이지 선택에 따른 메뉴 활성/비활성 처리
        private void myTabCtrl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetTabCtrlSize();
        }


        /// <summary>
        /// Indexes 0 and 2 make TabMainProd 50 high, index 3 makes TabMutilProd 50 high, and index
        /// 1 keeps both at 30. btnEdit is enabled only on index 1, and any other index changes
        /// nothing.
        /// </summary>
        private void SetTabCtrlSize()
        {
            switch (myTabCtrl.SelectedIndex)
            {
                case 0:
                    TabMainProd.Height = 50;
                    TabMutilProd.Height = 30;

                    btnEdit.IsEnabled = false;
                    break;
                case 1:
                    TabMainProd.Height = 30;
                    TabMutilProd.Height = 30;

                    btnEdit.IsEnabled = true;
                    break;
                case 2:
                    TabMainProd.Height = 50;
                    TabMutilProd.Height = 30;

                    btnEdit.IsEnabled = false;
                    break;
                case 3:
                    TabMainProd.Height = 30;
                    TabMutilProd.Height = 50;

                    btnEdit.IsEnabled = false;
                    break;
            }
        }

        void dockManager_Prod_ShowingMenu(object sender, ShowingMenuEventArgs e)
        {
            ItemContextMenu _Menu = e.Menu as ItemContextMenu;
            SetMenuState(_Menu);
        }

        void dockManager_MainProd_ShowingMenu(object sender, ShowingMenuEventArgs e)
        {
            ItemContextMenu _Menu = e.Menu as ItemContextMenu;
            SetMenuState(_Menu);
        }

        // Dock 컨텍스트 메뉴들 숨기기
        private void SetMenuState(ItemContextMenu _Menu)
        {
            // The dock context menu is expected to have at least four links in this order: links 0
            // and 2 get resource captions, and links 1 and 3 are hidden.
            if (_Menu != null)
            {
                BarCheckItemLink barItemLink = new BarCheckItemLink();
                (_Menu.ItemMenuInfo.MenuController.Menu.ItemLinks[0] as BarCheckItemLink).Item.Content = Properties.Resources.Str03182;
                BarCheckItemLink barItemLink2 = new BarCheckItemLink();
                (_Menu.ItemMenuInfo.MenuController.Menu.ItemLinks[2] as BarCheckItemLink).Item.Content = Properties.Resources.Str04496;
                _Menu.ItemMenuInfo.MenuController.Menu.ItemLinks[1].IsVisible = false;
                _Menu.ItemMenuInfo.MenuController.Menu.ItemLinks[3].IsVisible = false;
            }
        }

        #endregion

        #region 단품 페이지 처리

        // 해당품목 검색 조건 설정 버튼 클릭
        private void btnFindSetup_P_Click(object sender, RoutedEventArgs e)
        {
            m_FindSetupWindow_P.ShowDialog(btnFindSetup_P);
        }

        // 매핑정보 갱신 버튼 클릭
        private void btnProdSyncCheck_Click(object sender, RoutedEventArgs e)
        {
            // Null and empty query results both show the same prompt. ProdSyncCheck itself works
            // on the grid's selected rows, not on the whole table.
            if (m_dtTable_Prod == null) { MessageBox.Show(@"매핑정보를 갱신할 상품을 선택하여 주십시오", Properties.Resources.Str01052); return; }
            if (m_dtTable_Prod.Rows.Count == 0) { MessageBox.Show(@"매핑정보를 갱신할 상품을 선택하여 주십시오", Properties.Resources.Str01052); return; }

            if (MsgBox.ShowYesNo(@"정말 선택한 상품의 매핑정보를 갱신하겠습니까?" + "\n\n" +
                                  @"플레이오토 상품과 매핑정보가 다를경우 갱신하는 기능입니다." + "\n\n" +
                                  @"플레이오토 상품 수에 따라 처리시간이 다소 걸릴 수 있습니다." + "\n\n" +
                                  @"※천년 상품정보에 플레이오토 마스터 상품코드를 입력하지 않은 내역은 매핑 처리되지 않습니다.", 
                                  @"매핑갱신처리", false) == MessageBoxResult.No) return;

            // The wait cursor stays on for the whole synchronous refresh, including the requery at
            // its end.
            this.Cursor = Cursors.Wait;

            ProdSyncCheck();
            this.Cursor = Cursors.Arrow;
        }

        private void btnProdUpdateTest_Click(object sender, RoutedEventArgs e)
        { 
            string _sValue = string.Empty;

            if (m_dtTable_Prod == null) { MessageBox.Show(@"재고업데이트를 갱신할 상품을 선택하여 주십시오", Properties.Resources.Str01052); return; }
            if (m_dtTable_Prod.Rows.Count == 0) { MessageBox.Show(@"재고업데이트를 갱신할 상품을 선택하여 주십시오", Properties.Resources.Str01052); return; }
            foreach (DataRowView rView in dataGrid_SProd.SelectedItems)
            {
                string lcode = rView["code"].ToString();
            }
        }

        #endregion

        #region 몰상품 페이지 처리

        private void cmbDateType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void cmbSearchKey_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int _idx = e.RemovedItems.Count;
        }

        private void txtSearchWord_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // The query runs first. When it returns no table or no rows, focus goes back to
                // the search box so the user can type again.
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;

                if (m_dtTable_Shop == null) { txtSearchWord.Focus(); return; }
                if (m_dtTable_Shop.Rows.Count == 0) { txtSearchWord.Focus(); }
            }
        }

        #endregion

        #region 단품 입력 처리

        // 해당품목 키보드 입력 처리
        private void txtFind_P_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // After the query, an empty result puts focus back in the find text box.
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;

                if (m_dtTable_Prod.Rows.Count == 0) { txtFind_P.Focus(); }
            }
        }

        // 해당품목 검색창 검색후 이벤트
        private void fbProduct_P_AfterFind(object sender, bool succ)
        {
            // Only a successful find raises a query.
            if (succ)
                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        #endregion
        #endregion

        private void RefreshSheetMain()
        {
            // Only tabs 0 and 1 query, each with a wait cursor around the call; on other tab
            // indexes Query does nothing.
            switch (myTabCtrl.SelectedIndex)
            {
                case 0: this.Cursor = Cursors.Wait; RefreshSheet_SingleProd(); this.Cursor = Cursors.Arrow; break;         // 단품 매핑부분
                case 1: this.Cursor = Cursors.Wait; RefreshSheet_MallProd_MutilPage(); this.Cursor = Cursors.Arrow; break;  // 몰상품 재고연동부분
            }
        }

        #region 해당품목 처리

        // 해당품목에서 조회버튼 클릭 처리
        private void RefreshSheet_SingleProd()
        {
            // The filter is built as a chain of " AND ..." pieces, and Substring(4) cuts off the
            // first " AND". For example, " AND a.code <> 1 AND b.ocode = 3" becomes " WHERE a.code
            // <> 1 AND b.ocode = 3".
            string _sSql = GetSqlSelect_SingleProd();
            string _sWhr = string.Empty;
            // Product code 1 is always excluded, and detail rows are limited to the login user's
            // office.
            _sWhr += " AND a.code <> 1";
            _sWhr += string.Format(@" AND b.ocode = {0}", GVar.LoginUser.OfficeCode);

            // 대분류 전체선택 부분
            if (cmbProduct_P.SelectedIndex > 0)
                _sWhr = _sWhr + " AND c.code2 LIKE '" + cmbProduct_P.SelectedValue?.ToString().Replace("'", "''") + "%'";

            // An empty code or a code of 0 adds no product filter. Otherwise the code must parse
            // as an int.
            if (fbProduct_P.Code != string.Empty && int.Parse(fbProduct_P.Code) > 0)
                _sWhr += string.Format(@" AND a.code = {0}", int.Parse(fbProduct_P.Code));

            // Free text is applied only when at least one search column is selected in the setup
            // window.
            if (txtFind_P.Text != string.Empty && m_FindSetupWindow_P.SelCount() > 0)
                _sWhr = _sWhr + " AND (" + m_FindSetupWindow_P.GetSQL(txtFind_P.Text) + ")";

            // When no remote row matched, j.pcode is NULL and IFNULL makes it 0. So index 1 keeps
            // rows with a remote match and index 2 keeps rows without one.
            if (cmbSyncYn_P.SelectedIndex == 1)
                _sWhr += " AND IFNULL(j.pcode, 0) > 0";
            else if (cmbSyncYn_P.SelectedIndex == 2)
                _sWhr += " AND IFNULL(j.pcode, 0) = 0";

            // This is always true here, because two conditions are added unconditionally above.
            if (_sWhr != string.Empty)
                _sSql = _sSql + " WHERE" + _sWhr.Substring(4);

            _sSql += " ORDER BY a.code";

            // The previous table is disposed before the grid is bound to the new one.
            m_dtTable_Prod?.Dispose();
            m_dtTable_Prod = GVar.Db.GetDataTable(_sSql, true);
            dataGrid_SProd.ItemsSource = m_dtTable_Prod;
        }

        // 해당품목에서 조회시 초기설정
        private string GetSqlSelect_SingleProd()
        {
            // Rows start from the link table m, so only products with at least one link row
            // appear. The inner joins also drop products that have no detail row, category or tax
            // code.
            string _sSql = string.Empty;
            _sSql = @"SELECT";
            _sSql += " a.code, a.code1, a.code2, ";
            _sSql += " a.name AS pname, a.norm,";
            _sSql += " c.name AS pclassnm1,";
            _sSql += " e.name AS prod_cate_name2,";
            _sSql += " f.name AS prod_cate_name3,";
            _sSql += " h.name AS taxnm,";
            _sSql += " b.buyprice, b.saleprice, b.baseprice,";
            _sSql += " a.tax_yn AS p_tax_yn,";
            _sSql += " m.sale_cd AS pt_pmcode, m.sku_cd AS pt_pdcode,";
            _sSql += " IFNULL(j.pt_prod_no, '') AS pt_prod_no,";
            _sSql += " IFNULL(j.pt_prod_name, '') AS pt_prod_name,";
            _sSql += " IFNULL(j.pt_sku_cd, '') AS pt_sku_cd,";
            _sSql += " IFNULL(j.pt_sku_name, '') AS pt_sku_name,";
            _sSql += " i.code";
            _sSql += " FROM playauto20_prod_link AS m";                  // 상품 매핑정보
            _sSql += " INNER JOIN product_m AS a ON m.pcode = a.code";
            _sSql += " INNER JOIN product_d AS b ON a.code = b.pcode";
            _sSql += " INNER JOIN product_category AS c ON a.prod_cate_code = c.code";
            _sSql += " INNER JOIN product_category2 AS e ON a.prod_cate_code2 = e.code";
            _sSql += " INNER JOIN product_category3 AS f ON a.prod_cate_code3 = f.code";
            // The tax name comes from category 4 of the code dictionary, through the table and
            // condition returned by the translation helpers.
            _sSql += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " AS h ON a.tax_yn = h.code AND h.cate_code = 4" + GMod.GetTransWhr("h");
            // i matches only on office and supplies that office's account key. j must then match
            // the product, both link codes and that key, so the pt_* columns become empty strings
            // when the remote side has no matching row.
            _sSql += " LEFT JOIN  playauto20_key AS i ON i.ocode = " + GVar.LoginUser.OfficeCode;
            _sSql += " LEFT JOIN playauto20_prod AS j ON j.pcode = m.pcode AND j.pt_prod_no=m.sale_cd AND j.pt_sku_cd=m.sku_cd AND j.pt_kcode = i.code";

            return _sSql;
        }

        #endregion

        #region 몰상품 처리

        /// <summary>
        /// Builds a search request from the filter controls, fetches the results through the
        /// module, copies them row by row into a fresh template copy and binds that copy.
        /// </summary>
        private void RefreshSheet_MallProd_MutilPage()
        {
            if (m_dtTable_Shop != null) m_dtTable_Shop = null;

            if (m_dtTable_Shop == null)
                m_dtTable_Shop = m_ModPlayAuto.GetPlayAutoProdSearchEmptyTable().Copy();

            var sProgressDialog = new ProgressDialog();
            sProgressDialog.Show(Application.Current.MainWindow, "플레이오토 상품 조회중..");

            JObject pList = new JObject();
            pList.Add("date_type", ((ComboBoxItem)cmbDateType.SelectedItem).Tag.ToString());     // 검색 날짜 기준
            // Both ends of the selected date range are sent as yyyy-MM-dd strings.
            pList.Add("sdate", dtpDate.SelectedDate1.ToString("yyyy-MM-dd"));                    // 해당 날짜 이후의 상품(선택한)
            pList.Add("edate", dtpDate.SelectedDate2.ToString("yyyy-MM-dd"));                    // 해당 날짜 이전의 상품(선택한)

            pList.Add("start", 0);          // default 0
            // The page size is capped at 300; for example, 500 is rewritten in the box and sent as
            // 300. Start is always 0, so only the first page is fetched, newest wdate first.
            if (GMod.ConvertToInt(txtCount.Text) > 300) txtCount.Text = "300";      
            pList.Add("length", GMod.ConvertToInt(txtCount.Text));      // 변경 pege_size 값
            pList.Add("orderby", "wdate desc");

            // Index 0 means all, so search_key is left out. search_word and its search_type are
            // sent only when text has been entered.
            if (cmbSearchKey.SelectedIndex > 0)     // 전체선택이 아니면
            {
                pList.Add("search_key", ((ComboBoxItem)cmbSearchKey.SelectedItem).Tag.ToString());
            }

            if (txtSearchWord.Text != string.Empty)
            {
                pList.Add("search_word", txtSearchWord.Text);
                pList.Add("search_type", ((ComboBoxItem)cmbSearchType.SelectedItem).Tag.ToString());
            }
            
            // A null result leaves the fresh table empty, and it is still bound to the grid.
            DataTable dtResult2 = m_ModPlayAuto.PlayAutoProdSearchTotal(pList);
            if (dtResult2 != null)
            {
                for (int i = 0; i < dtResult2.Rows.Count; i++)
                {
                    DataRow dr = m_dtTable_Shop.NewRow();

                    // Values are copied by position, which relies on the result having the same
                    // column order as the template.
                    dr.ItemArray = (dtResult2.Rows[i].ItemArray.Clone() as object[]);
                    m_dtTable_Shop.Rows.Add(dr);
                    // Accepting changes after each add leaves every loaded row Unchanged, so only
                    // later grid edits show as changes.
                    m_dtTable_Shop.AcceptChanges();
                }
            }

            // The progress dialog closes before the grid is bound, including when the result is
            // null.
            sProgressDialog.Close();

            if (m_dtTable_Shop == null)
            {
                dataGrid_MainProd.ItemsSource = null;
                return;
            }

            dataGrid_MainProd.ItemsSource = m_dtTable_Shop;
            dataGrid_MainProd.View.Focus();
        }

        #endregion

        #region 출력

        private void PrintMain()
        {
            switch (myTabCtrl.SelectedIndex)
            {
                // Printing is done only for tab 1, whereas Excel export covers both tab 0 and tab
                // 1.
                case 0: break;                                  // 해당품목매용이라 아무것도 처리하지 않음
                case 1: PrintPlayAutoProd(); break;             // 플레이오토 상품정보
            }
        }

        // 플레이오토 상품정보 (출력)
        private void PrintPlayAutoProd()
        {
            MjDataGridPrintContent content = new MjDataGridPrintContent();
            content.Header.Title = "플레이오토 상품정보";
            // The printout is landscape with a fixed title, and the grid's print dialog handles
            // the rest.
            content.IsLandscape = true;

            dataGrid_MainProd.PrintDialog(content);
        }
        #endregion

        #region 엑셀 변환

        private void ExcelMain()
        {
            switch (myTabCtrl.SelectedIndex)
            {
                // Exports the grid of the current tab; other tab indexes export nothing.
                case 0: GMod.ExportToExcel(dataGrid_SProd, false, ""); break;          // 해당품목 엑셀 변환 처리
                case 1: GMod.ExportToExcel(dataGrid_MainProd, false, ""); break;       // 몰상품 엑셀 변환 처리
            }
        }

        #endregion

        #region 상품매핑 처리

        // 플레이오토 계정 선택
        private void SetPlayAutoKey()
        {
            string _sResult = string.Empty;
            // Looks up the account row for the login user's office through a scalar query.
            string _sSql = String.Format(@"SELECT a.code FROM playauto20_key AS a WHERE a.ocode = {0}", GVar.LoginUser.OfficeCode);
            _sResult = GVar.Db.ExecuteScalar(_sSql);

            // When the result is empty, m_PlayAutoKey keeps its previous value, which starts at
            // -1. A non-empty result must parse as an int.
            if (_sResult != "") 
            { 
                m_PlayAutoKey = int.Parse(_sResult);
            }
        }

        /// <summary>
        /// Adds one error row keyed by the product's code1. An empty message becomes the default
        /// "no mappable product" text; otherwise the product name is put in front. For example,
        /// pname "Cup" with message "X" becomes "상품명 : [Cup] - X".
        /// </summary>
        private void SetErrDataTable(DataRow _nRow, string _sMsg)
        {
            DataRow dt = m_dtTable_Err.NewRow();

            dt["midx"] = _nRow["code1"].ToString();
            if (_sMsg == "")
            {
                _sMsg = "상품명 : [" + _nRow["pname"].ToString() + "] -  매핑가능한 상품이 없습니다.";
            }
            else 
            {
                _sMsg = "상품명 : [" + _nRow["pname"].ToString() + "] - " + _sMsg;
            }

            dt["msg"] = _sMsg;
            m_dtTable_Err.Rows.Add(dt);
        }

        private void ShowErrDataTable(string _sMsg)
        {
            // Shows the error rows gathered so far in a modal dialog, together with the summary
            // line.
            SLinkerErrDialog dlg = new SLinkerErrDialog(1);
            dlg.m_dtTable = m_dtTable_Err;
            dlg.m_TotalMsg = _sMsg;
            dlg.Owner = Owner;
            dlg.ShowDialog();
        }

        #endregion
        #region 몰주문 수정기능 On/Off

        // 몰상품 수정 Dock 설정창 처리
        private void dockManager_MutilProd_ShowingMenu(object sender, ShowingMenuEventArgs e)
        {
        }

        private void dockManager_MutilProd_DockItemStartDocking(object sender, ItemCancelEventArgs e)
        {
        }

        private void dockManager_MutilProd_DockItemHidden(object sender, ItemEventArgs e)
        {
        }


        private void lap_MutilProd_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        // 몰상품 수정 기간 설정 변경
        private void cmbDateType_Mutil_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        // 몰상품 수정 상품명 검색 처리
        private void txtGoodsNm_Mutil_KeyDown(object sender, KeyEventArgs e)
        {

        }

        // 몰상품 수정 몰상품 코드 검색 처리
        private void txtGoodsNo_Mutil_KeyDown(object sender, KeyEventArgs e)
        {

        }

        // 몰상품 수정 천년상품코드 검색 처리
        private void txtGoodsCd_Mutil_KeyDown(object sender, KeyEventArgs e)
        {

        }

        // 몰상품 수정 상품 연동 상태 변경
        private void cmbSycnYn_Mutil_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
        #endregion

        #region 몰상품 수정 Edit 부분
        private void btnMutilSyncDel_Click(object sender, RoutedEventArgs e)
        {

        }

        private void dataGrid_MutilSync_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {

        }

        private void dataGrid_MutilSync_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
        }

        // 천년상품명
        private void GridColumn_Pname_Validate(object sender, GridCellValidationEventArgs e)
        {

        }

        private void dataview_Mutil_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            
        }

        private void dataview_Mutil_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {

        }

        private void dataview_Mutil_GotFocus(object sender, RoutedEventArgs e)
        {

        }

        private void dataview_Mutil_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {

        }

        #endregion

        #region 매핑정보 갱신 처리

        private void ProdSyncCheck()
        {
            // The progress total is the number of selected rows. Increase runs for every row,
            // including skipped ones, so the bar reaches that total.
            double totalCount = double.Parse(dataGrid_SProd.SelectedItems.Count.ToString());
            ProgressDialog pd = new ProgressDialog();
            pd.Show(Owner, @"플레이오토 상품 매핑갱신중...", totalCount);

            // Errors are cleared at the start of each run, so the dialog lists only this run's
            // failures.
            m_dtTable_Err.Clear();
            string _sCode;
            string _sName;
            string _sPMcode;
            string _sPDcode;
            string _sPSpec = "";
            int toProcCount;
            int upCount;
            string _sErrMsg = string.Empty;

            toProcCount = 0;
            upCount = 0;
            HashSet<string> processedCodes = new HashSet<string>();

            foreach (DataRowView rowView in dataGrid_SProd.SelectedItems)
            {
                DataRow _dtRow = rowView.Row;

                _sCode = _dtRow["code"].ToString();
                _sName = _dtRow["pname"].ToString();
                _sPMcode = _dtRow["pt_pmcode"].ToString();
                _sPDcode = _dtRow["pt_pdcode"].ToString();
                _sPSpec = "";
                pd.Increase();
                // Rows without a remote master code are skipped and are not counted as processing
                // targets.
                if (_sPMcode == string.Empty) continue;

                toProcCount++;
                _sErrMsg = string.Empty;
                // isMain is 1 until a row of this product code succeeds, and 0 after that. For
                // example, if product 10 has two link rows, the first call passes 1 and the second
                // passes 0 once the first has succeeded; a failure does not record the code.
                int isMain = processedCodes.Contains(_sCode) ? 0 : 1;

                if (m_ModPlayAuto.ProdSyncCheckYn(GVar.Db, m_PlayAutoKey.ToString(), _sPMcode, _sName, _sPDcode, _sPSpec, _sCode, isMain, out _sErrMsg))
                {
                    processedCodes.Add(_sCode);
                    upCount++;

                    // Stock sync runs only when the ConfigDB stock-sync option is saved as "True",
                    // the text of true.ToString().
                    if (GVar.ConfigDB.GetValue("플레이오토20_재고연동", false.ToString()) == true.ToString())
                    {
                        m_ModPlayAuto.PlayAutoStockSync(GVar.Db, m_PlayAutoKey.ToString(), _sCode, -1);
                    }
                }
                else
                {
                    // The failed row is logged with the module's error message; an empty message
                    // gets the default text.
                    SetErrDataTable(_dtRow, _sErrMsg);
                }
            }

            pd.Close();

            // A dialog is shown when any rows failed; otherwise a short floating message appears
            // for 1000 ms. For example, 5 targets with 3 successes reads "처리대상 5건 중 3건 성공".
            if (m_dtTable_Err != null)
            {
                if (m_dtTable_Err.Rows.Count > 0)
                {
                    ShowErrDataTable(@"※ 처리대상 " + toProcCount.ToString() + @"건 중 " + upCount.ToString() + @"건 성공");
                }
                else
                {
                    FloatMsg.Show(@"※ 처리대상 " + toProcCount.ToString() + @"건 중 " + upCount.ToString() + @"건 성공", this, false, 1000);
                }
            }
            else
            {
                FloatMsg.Show(@"※ 처리대상 " + toProcCount.ToString() + @"건 중 " + upCount.ToString() + @"건 성공", this, false, 1000);
            }

            this.Cursor = Cursors.Wait;
            // The table is queried again so the grid shows the updated link columns. The new
            // binding replaces the current selection.
            RefreshSheet_SingleProd();
            this.Cursor = Cursors.Arrow;
        }


        #endregion

        #region 몰상품 - 수정 Edit - Single Prod 처리

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {

        }
        #endregion

        #region 단품 - UI 부분

        // 해당품목에서 매핑동기화 동기화여부 선택 (전체선택, 동기화된 상품, 동기화상품이 아닌 상품)
        private void cmbSyncYn_P_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void cmbProduct_P_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void btnProduct_P_Click(object sender, RoutedEventArgs e)
        {

        }
        #endregion

        private void txtCount_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the count box runs the query, and on tab 1 that query caps the count at
            // 300.
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;

                if (m_dtTable_Prod == null) { txtCount.Focus(); return; }
            }
        }
    }
    #endregion
}

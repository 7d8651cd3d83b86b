/*
 * Lets the user match local products (product_m and its joined tables) against records held by the
 * ModPlayAuto module. The window has four tabs and docked filter panels. The ContentRendered
 * handler runs three gates: registration, view permission and a ModPlayAuto request. Any failure
 * closes the window; otherwise it caches the office's key code in m_PlayAutoKey. The Loaded
 * handler restores combos, grid styles, search fields and dock-panel sizes from the per-user
 * m_cfgForm. The Query button, F5, Enter in a search box and most filter changes reach
 * RefreshSheetMain, which picks a loader by tab: two build SQL against the local database, one
 * copies ModPlayAuto's full product list into m_dtTable_Shop. Mapping refresh and error rows flow
 * through ProdSyncCheck2, m_dtTable_Err and SLinkerErrDialog, and Closing writes panel sizes and
 * grid layouts back to configuration.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using J3Main.Properties;

namespace J3Main
{
    /// <summary>
    /// PlayAutoProductManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class PlayAutoProductManageUC : MdiChildCommon
    {
        /// <summary>
        /// Rows for the first tab's grid (dataGrid_SProd), built by RefreshSheet_SingleProd. It is
        /// null until the first query and is disposed and replaced on every refresh.
        /// </summary>
        private System.Data.DataTable m_dtTable_Prod;
        /// <summary>
        /// Rows for dataGrid_SProd2, built by RefreshSheet_MallProd_ProdModify.
        /// btnProdSyncCheck2_Click refuses to run while this is null or empty.
        /// </summary>
        private System.Data.DataTable m_dtTable_Prod2;
        /// <summary>
        /// Full product list copied from ModPlayAuto by RefreshSheet_MallProd_MutilPage. It stays
        /// null until that tab is first queried, which is why the goods search key handlers test it
        /// for null before reading Rows.
        /// </summary>
        private System.Data.DataTable m_dtTable_Shop;
        /// <summary>
        /// One find-setup window serves both product tabs. Both InitControls_SProd methods register
        /// their search fields in it, and both SQL refresh methods ask it for the text condition,
        /// so a field selection made from either tab applies to both.
        /// </summary>
        private FindSetupWindow m_FindSetupWindow_P;
        /// <summary>
        /// Per-user configuration keyed by this class's name. Its GetID() prefixes the keys of the
        /// grid layouts and of the find-setup window.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Last visible height of lap_Prod in whole pixels, kept as a string. An empty string means
        /// no height is remembered and the docking handlers then leave the panel alone.
        /// </summary>
        private String m_OrderH = string.Empty;
        /// <summary>
        /// Same as m_OrderH, but for lap_Prod2. It is written by lap_Prod2_SizeChanged and read by
        /// the Prod2 docking handlers.
        /// </summary>
        private String m_ProductH = string.Empty;
        /// <summary>
        /// Failure rows for one mapping run. It holds the columns midx and msg once InitControls
        /// copies the empty template. It is cleared at the start of every ProdSyncCheck2 and filled
        /// by SetErrDataTable.
        /// </summary>
        private System.Data.DataTable m_dtTable_Err;
        /// <summary>
        /// Grid layout configurations under the suffixes _Prod, _MProd and _Mutil. Index 0 styles
        /// both single-product grids, and index 1 styles dataGrid_MainProd.
        /// </summary>
        private IConfigManager[] m_cfgGrids = new IConfigManager[3];

        /// <summary>
        /// Key code of this office's playauto_key row, stored by SetPlayAutoKey. It stays -1 when
        /// no row is found, and ProdSyncCheck2 then passes the string "-1" to the module.
        /// </summary>
        private int m_PlayAutoKey = -1;

        private ModPlayAuto m_ModPlayAuto;

        /// <summary>
        /// Builds only the configuration objects and the find-setup window. Combos and grids are
        /// filled later, in the Loaded handler through InitControls.
        /// </summary>
        public PlayAutoProductManageUC()
        {
            this.InitializeComponent();
            this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            this.m_cfgGrids[0] = GMod.GetUserGridConfig(this.m_cfgForm.GetID() + "_Prod");
            this.m_cfgGrids[1] = GMod.GetUserGridConfig(this.m_cfgForm.GetID() + "_MProd");
            this.m_cfgGrids[2] = GMod.GetUserGridConfig(this.m_cfgForm.GetID() + "_Mutil");
            m_ModPlayAuto = ModPlayAuto.Instance;
            // The find-setup window gets its own configuration key (suffix _FindSetup_P), so its
            // recent field selection is stored apart from the form's values.
            this.m_FindSetupWindow_P = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(this.m_cfgForm.GetID() + "_FindSetup_P"));
            this.m_dtTable_Err = null;
        }
        #region MDI 초기화 및 폼 종료

        /// <summary>
        /// Runs three gates in order: site registration, view-or-use permission, then
        /// ModPlayAuto.RequestPlayAuto for the login office. The first failure closes the window
        /// and returns, so m_PlayAutoKey is loaded only when all three pass.
        /// </summary>
        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {       
            // CheckApiYn false means no site is registered. The message points the user at the
            // settings page before the window closes.
            if (!m_ModPlayAuto.CheckApiYn(GVar.Db))
            {
                MessageBox.Show("플레이오토 사이트가 등록되지 않았습니다.\n\n환경설정 [일반>1-10.플레이오토설정]에 사이트를 등록하여 주십시오.", Properties.Resources.Str01052);
                this.Close();
                return;
            }
            //권한체크
            if( !GVar.Auth.CheckAuth( this.GetType().Name, DbObject.AuthorityType.VIEW_OR_USE, false, true, true ) )
            {
                this.Close();
                return;
            }
            // A false result closes the window; this handler shows no message of its own in that
            // case.
            if (!m_ModPlayAuto.RequestPlayAuto(GVar.Db, GVar.LoginUser.OfficeCode))
            {
                this.Close();
                return;
            }

            //key번호 불러오기
            SetPlayAutoKey();
        }

        /// <summary>
        /// 폼 로드.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // InitControls returns false only when LoadedCommon rejects the form. In that case
            // nothing else is initialised and the window closes.
            if( !this.InitControls() )
            {
                this.Close();
                return;
            }
        }

        /// <summary>
        /// 닫기 폼.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MdiChildCommon_Closing(object sender, ItemCancelEventArgs e)
        {
            // The dock heights and hidden flags are written into m_cfgForm before ClosingCommon
            // receives it. The layouts of dataGrid_SProd and dataGrid_MainProd are then saved.
            this.CloseDockSetting();
            this.ClosingCommon(this.m_cfgForm);
            this.dataGrid_SProd.MjSaveLayout();
            this.dataGrid_MainProd.MjSaveLayout();
            // The find-setup window is a separate Window object created in the constructor, so it
            // is closed together with this form.
            this.m_FindSetupWindow_P.Close(); 
        }
        #endregion

        /// <summary>
        /// Unmodified F5, F7 and F8 trigger the Query, Print and Excel buttons through
        /// PerformClick, so the keys take the same path as a mouse click. Any modifier, such as
        /// Shift+F5, is ignored. Handled is not set, so the key still reaches the focused control.
        /// </summary>
        private void MdiChildCommon_PreviewKeyDown( object sender, KeyEventArgs e )
        {
            switch ( e.Key )
            {
                case Key.F5:
                    if ( e.KeyboardDevice.Modifiers == ModifierKeys.None )
                        J3Main.Modules.ControlsUtil.PerformClick( this.btnQuery );
                    break;

                case Key.F7:
                    if ( e.KeyboardDevice.Modifiers == ModifierKeys.None )
                        J3Main.Modules.ControlsUtil.PerformClick( this.btnPrint );
                    break;

                case Key.F8:
                    if ( e.KeyboardDevice.Modifiers == ModifierKeys.None )
                        J3Main.Modules.ControlsUtil.PerformClick( this.btnExcel );
                    break;
            }
        }

        #region 초기화
        /// <summary>
        /// Order matters: LoadedCommon must accept the form before any control is filled. Filter
        /// controls come before the grid styles, and dock sizes come last.
        /// </summary>
        private bool InitControls()
        {
            if( !this.LoadedCommon( this.m_cfgForm ) )
                return false;

            this.InitControls_Main();
            this.InitSpread_Main();
            this.dockFindSetting();

            // Copy gives this form its own table, so the Clear and Rows.Add calls in
            // ProdSyncCheck2 and SetErrDataTable never touch the table returned by
            // GetSLErrEmptyTable.
            m_dtTable_Err = m_ModPlayAuto.GetSLErrEmptyTable().Copy();
            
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

        #region Main

        /// <summary>
        /// Sets up the filter controls of the first three tabs. The multi-product tab gets no setup
        /// here.
        /// </summary>
        private void InitControls_Main()
        {
            this.InitControls_SProd();
            this.InitControls_SProd2();
            this.InitControls_MallProd();
        }

        //단일 상품 등록
        private void InitControls_SProd()
        {
            // Categories belong to the office stored under the config value 플레이오토관할사업장, default 1,
            // and int.Parse throws if that value is not numeric. The ALL top item takes index 0,
            // which is why the refresh methods treat SelectedIndex > 0 as a real category. The
            // last saved category (default -1) is reselected.
            FillComboBoxUtil.Fill(this.cmbProduct_P, ProductCategoryTable.GetFillComboBoxData(true, int.Parse(GVar.ConfigDB.GetValue("플레이오토관할사업장", "1"))), FillComboBoxUtil.TopItemType.ALL, this.m_cfgForm.GetValue("cmbProduct_P", "-1"));

            // The refresh methods read SelectedIndex, not the Key, so this order decides the SQL.
            // Index 1 adds IFNULL(j.pcode, 0) > 0 (mapped only), and index 2 adds IFNULL(j.pcode,
            // 0) = 0 (unmapped only).
            List<KeyValuePair<Int32, String>> listSellGubun_P = new List<KeyValuePair<Int32, String>> {
                new KeyValuePair<Int32, String>( 0, Properties.Resources.Str00428 ),
                new KeyValuePair<Int32, String>( 1, "매핑건만" ),
                new KeyValuePair<Int32, String>( 2, "매핑안된건만" )
            };
            this.cmbSyncYn_P.ItemsSource = listSellGubun_P;
            this.cmbSyncYn_P.SelectedIndex = int.Parse( this.m_cfgForm.GetValue( "cmbPlayAutoSyncYn_P", "0" ) );

            // Single-select product finder that also lists box and set items. Its chosen Code is
            // later parsed as an integer by RefreshSheet_SingleProd.
            ProductFindWindow.Params sParms = new ProductFindWindow.Params( "" );
            sParms.IsAllowMultiSelect = false;
            sParms.IsShowBoxData = true;
            sParms.IsShowSetData = true;
            sParms.IsMultiQtyView = false;
            this.fbProduct_P.Parms = sParms;

            // Registers the searchable fields: code1 and code2 match exactly, name and norm match
            // by LIKE. LoadRecentSetting then restores which fields were ticked last time.
            this.m_FindSetupWindow_P.AddA( "a.code1", Properties.Resources.Str00081, FindSetupWindow.OperatorType.EQUAL );
            this.m_FindSetupWindow_P.AddA( "a.code2", Properties.Resources.Str00085, FindSetupWindow.OperatorType.EQUAL);
            this.m_FindSetupWindow_P.AddA( "a.name", Properties.Resources.Str00086, FindSetupWindow.OperatorType.LIKE );
            this.m_FindSetupWindow_P.AddA( "a.norm", Properties.Resources.Str00083, FindSetupWindow.OperatorType.LIKE );
            this.m_FindSetupWindow_P.LoadRecentSetting();
            // The dialog is owned by the same window that owns this form, so it stays above it.
            this.m_FindSetupWindow_P.Owner = this.Owner;
        }

        //단일 상품 등록2
        private void InitControls_SProd2()
        {
            // Sets up the second tab's category combo, sync filter, product finder and search
            // fields, in the same way as InitControls_SProd but on the _P2 controls.
            FillComboBoxUtil.Fill(this.cmbProduct_P2, ProductCategoryTable.GetFillComboBoxData(true, int.Parse(GVar.ConfigDB.GetValue("플레이오토관할사업장", "1"))), FillComboBoxUtil.TopItemType.ALL, this.m_cfgForm.GetValue("cmbProduct_P", "-1"));

            List<KeyValuePair<Int32, String>> listSellGubun_P = new List<KeyValuePair<Int32, String>> {                
                new KeyValuePair<Int32, String>( 0, Properties.Resources.Str00428 ),
                new KeyValuePair<Int32, String>( 1, "매핑건만" ),
                new KeyValuePair<Int32, String>( 2, "매핑안된건만" )
            };
            this.cmbSyncYn_P2.ItemsSource = listSellGubun_P;
            this.cmbSyncYn_P2.SelectedIndex = int.Parse(this.m_cfgForm.GetValue("cmbPlayAutoSyncYn_P", "0"));

            ProductFindWindow.Params sParms = new ProductFindWindow.Params("");
            sParms.IsAllowMultiSelect = false;
            sParms.IsShowBoxData = true;
            sParms.IsShowSetData = true;
            sParms.IsMultiQtyView = false;
            this.fbProduct_P2.Parms = sParms;

            this.m_FindSetupWindow_P.AddA("a.code1", Properties.Resources.Str00081, FindSetupWindow.OperatorType.EQUAL);
            this.m_FindSetupWindow_P.AddA("a.code2", Properties.Resources.Str00085, FindSetupWindow.OperatorType.EQUAL);
            this.m_FindSetupWindow_P.AddA("a.name", Properties.Resources.Str00086, FindSetupWindow.OperatorType.LIKE);
            this.m_FindSetupWindow_P.AddA("a.norm", Properties.Resources.Str00083, FindSetupWindow.OperatorType.LIKE);
            this.m_FindSetupWindow_P.LoadRecentSetting();
            this.m_FindSetupWindow_P.Owner = this.Owner;
        }

        /// <summary>
        /// Index 0 of cmbDateType hides the date picker, and any other index shows it.
        /// cmbDateType_SelectionChanged applies the same rule later. The picker starts at today.
        /// </summary>
        private void InitControls_MallProd()
        {
            this.cmbDateType.SelectedIndex = int.Parse(this.m_cfgForm.GetValue("플레이오토날짜Type", "0"));
            if (this.cmbDateType.SelectedIndex == 0)
            {
                this.dtpDate_MainProd.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.dtpDate_MainProd.Visibility = Visibility.Visible;
            }
            this.dtpDate_MainProd.ToDay();
        }

        #endregion

        #region 스프레드 초기화 - InitSpread_Main

        private void InitSpread_Main()
        {
            this.InitSpread_SProd();
            this.InitSpread_SProd2();
            this.InitSpread_MProd();
        }

        //단일 상품 등록
        private void InitSpread_SProd()
        {
            // VIEW style with layout config 0. Buy and sale prices use the configured number of
            // amount decimals, and cell merging joins equal adjacent cells in the view.
            this.dataGrid_SProd.SetMjStyle(this.m_cfgGrids[0], this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None);
            this.dataGrid_SProd.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptAmtDecNum, false);
            this.dataGrid_SProd.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptAmtDecNum, false);
            this.dataview_SProd.AllowCellMerge = true;
        }

        //단일 상품 매핑조회
        private void InitSpread_SProd2()
        {
            // Shares layout config 0 with dataGrid_SProd. It also formats the mapped price columns
            // pt_price and pt_optprice with the same amount decimals.
            this.dataGrid_SProd2.SetMjStyle( this.m_cfgGrids[0], this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None );
            this.dataGrid_SProd2.SetColumnTypeNumber( "buyprice", GVar.ConfigDB.OptAmtDecNum, false );
            this.dataGrid_SProd2.SetColumnTypeNumber( "saleprice", GVar.ConfigDB.OptAmtDecNum, false );
            this.dataGrid_SProd2.SetColumnTypeNumber("pt_price", GVar.ConfigDB.OptAmtDecNum, false);
            this.dataGrid_SProd2.SetColumnTypeNumber("pt_optprice", GVar.ConfigDB.OptAmtDecNum, false);
        }

        //판매몰 상품 조회
        private void InitSpread_MProd()
        {
            // Uses layout config 1. No numeric column formatting is applied to the catalogue grid.
            this.dataGrid_MainProd.SetMjStyle(this.m_cfgGrids[1], this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None);
        }


        #endregion

        /// <summary>
        /// Restores both panel heights first, then the auto-hide flags. The default "1" means both
        /// panels start auto-hidden until the user pins them.
        /// </summary>
        private void dockFindSetting()
        {
            dockFindSetting_Order();
            dockFindSetting_Product();           

            if (this.m_cfgForm.GetValue("lap_Prod_Hidden", "1") == "1")
            {
                this.lap_Prod.AutoHidden = true;
            }
            else
            {
                this.lap_Prod.AutoHidden = false;
            }

            if (this.m_cfgForm.GetValue("lap_Prod2_Hidden", "1") == "1")
            {
                this.lap_Prod2.AutoHidden = true;
            }
            else
            {
                this.lap_Prod2.AutoHidden = false;
            }
        }

        /// <summary>
        /// Heights are truncated to whole pixels, so an ItemHeight of 92.6 is stored as "92".
        /// Hidden flags are stored as "1"/"0", the values dockFindSetting compares against.
        /// </summary>
        private void CloseDockSetting()
        {
            this.m_cfgForm.SetValue("lap_Prod",  ((int)this.lap_Prod.ItemHeight.Value).ToString());
            this.m_cfgForm.SetValue("lap_Prod2", ((int)this.lap_Prod2.ItemHeight.Value).ToString());
            if (this.lap_Prod.AutoHidden)
            {
                this.m_cfgForm.SetValue("lap_Prod_Hidden", "1");
            }
            else
            {
                this.m_cfgForm.SetValue("lap_Prod_Hidden", "0");
            }

            if (this.lap_Prod2.AutoHidden)
            {
                this.m_cfgForm.SetValue("lap_Prod2_Hidden", "1");
            }
            else
            {
                this.m_cfgForm.SetValue("lap_Prod2_Hidden", "0");
            }
        }

        /// <summary>
        /// Reads the saved height (default 90 pixels) and seeds m_OrderH with it. The docking
        /// handlers then have a height to restore even before any SizeChanged event fires.
        /// int.Parse throws on a non-numeric stored value.
        /// </summary>
        private void dockFindSetting_Order()
        {
            string vAutoHidden = string.Empty;
            
            vAutoHidden = this.m_cfgForm.GetValue("lap_Prod", "90");
            this.lap_Prod.ItemHeight = new GridLength(int.Parse(vAutoHidden), GridUnitType.Pixel);        

            this.m_OrderH = vAutoHidden;
        }

        /// <summary>
        /// Only height changes made while the panel is showing are recorded, so collapsing into
        /// auto-hide does not overwrite the remembered size. A drag to 140.7 pixels stores "140".
        /// </summary>
        private void lap_Prod_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.HeightChanged && !this.lap_Prod.IsHidden)
            {
                this.m_OrderH = ((int)e.NewSize.Height).ToString();
            }
        }

        /// <summary>
        /// Reapplies the remembered height when the panel starts docking, so the panel keeps the
        /// user's size instead of the size it has after auto-hide.
        /// </summary>
        private void dockManager_Prod_DockItemStartDocking(object sender, ItemCancelEventArgs e)
        {
            if (this.m_OrderH != "")
            {
                this.lap_Prod.ItemHeight = new GridLength(int.Parse(this.m_OrderH), GridUnitType.Pixel);
            }
        }

        /// <summary>
        /// The same height restore runs when the panel is hidden, so the next time it slides out it
        /// has the remembered size.
        /// </summary>
        private void dockManager_Prod_DockItemHidden(object sender, ItemEventArgs e)
        {
            if (this.m_OrderH != "")
            {
                this.lap_Prod.ItemHeight = new GridLength(int.Parse(this.m_OrderH), GridUnitType.Pixel);
            }
        }

        /// <summary>
        /// Same as dockFindSetting_Order, for lap_Prod2: default 90 pixels, seeding m_ProductH.
        /// </summary>
        private void dockFindSetting_Product()
        {
            string vAutoHidden = string.Empty;
            vAutoHidden = this.m_cfgForm.GetValue("lap_Prod2", "90");
            this.lap_Prod2.ItemHeight = new GridLength(int.Parse(vAutoHidden), GridUnitType.Pixel);

            this.m_ProductH = vAutoHidden;
        }

        private void lap_MainProd_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        private void dockManager_MainProd_DockItemStartDocking(object sender, ItemCancelEventArgs e)
        {
        }

        private void dockManager_MainProd_DockItemHidden(object sender, ItemEventArgs e)
        {
        }

        #region 이벤트처리

        /// <summary>
        /// RemovedItems is empty for the first selection made while loading, so that selection is
        /// ignored. On a real change the key code is reread for the login office and the current
        /// tab is queried again.
        /// </summary>
        private void cmbPlayAuto_Key_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            //key번호 불러오기
            SetPlayAutoKey();
           
            // Raising Click runs btnQuery_Click, which reloads whichever tab is selected.
            this.btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
        }


        private void myTabCtrl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetTabCtrlSize();
        }


        /// <summary>
        /// The selected tab's header is set to height 50 and the others to 30. TabSingleProd2 grows
        /// only on tab 1 and TabMutilProd only on tab 3, while TabMainProd grows on tabs 0 and 2.
        /// btnEdit is enabled only on tab 1, because PlayAutoProductEdit works on the focused row
        /// of dataGrid_SProd2. An index outside 0–3 changes nothing.
        /// </summary>
        private void SetTabCtrlSize()
        {
            switch (this.myTabCtrl.SelectedIndex)
            {
                case 0:   //단일 상품코드 등록                    
                    this.TabSingleProd2.Height = 30;
                    this.TabMainProd.Height = 50;
                    this.TabMutilProd.Height = 30;
                    this.btnEdit.IsEnabled = false;
                    break;
                case 1:   //단일 상품코드 매핑완료
                    this.TabSingleProd2.Height = 50;
                    this.TabMainProd.Height = 30;
                    this.TabMutilProd.Height = 30;
                    this.btnEdit.IsEnabled = true;
                    break;
                case 2:   //판매몰 상품코드 조회
                    this.TabSingleProd2.Height = 30;
                    this.TabMainProd.Height = 50;
                    this.TabMutilProd.Height = 30;
                    this.btnEdit.IsEnabled = false;
                    break;
                case 3:   //멀티 상품코드 등록                    
                    this.TabSingleProd2.Height = 30;
                    this.TabMainProd.Height = 30;
                    this.TabMutilProd.Height = 50;
                    this.btnEdit.IsEnabled = false;
                    break;
            }
        }

        private void dockManager_Prod_ShowingMenu(object sender, ShowingMenuEventArgs e)
        {
            // A menu that is not an ItemContextMenu becomes null here, and SetMenuState then does
            // nothing.
            ItemContextMenu sContentMenu = e.Menu as ItemContextMenu;

            SetMenuState(sContentMenu);
        }

        private void dockManager_MainProd_ShowingMenu(object sender, ShowingMenuEventArgs e)
        {
            ItemContextMenu sContentMenu = e.Menu as ItemContextMenu;

            SetMenuState(sContentMenu);
        }

        /// <summary>
        /// Works on the dock item's context menu by position: links 0 and 2 get new captions from
        /// resources, and links 1 and 3 are hidden. The menu must have at least four links, and
        /// links 0 and 2 must be BarCheckItemLink, or the casts and indexing throw.
        /// </summary>
        private void SetMenuState(ItemContextMenu _Menu)
        {
            if (_Menu != null)
            {
                BarCheckItemLink sClose = new BarCheckItemLink();
                ((BarCheckItemLink)_Menu.ItemMenuInfo.MenuController.Menu.ItemLinks[0]).Item.Content = Properties.Resources.Str03182;

                BarCheckItemLink sClose2 = new BarCheckItemLink();
                ((BarCheckItemLink)_Menu.ItemMenuInfo.MenuController.Menu.ItemLinks[2]).Item.Content = Properties.Resources.Str04496;

                _Menu.ItemMenuInfo.MenuController.Menu.ItemLinks[1].IsVisible = false;
                _Menu.ItemMenuInfo.MenuController.Menu.ItemLinks[3].IsVisible = false;
            }
        }
        #endregion

        #region 검색창 처리 - 단일 상품 등록

        /// <summary>
        /// Skips the initial selection (no removed items). On a real change it saves the category,
        /// runs the query for the current tab and moves focus to the first grid.
        /// </summary>
        private void cmbProduct_P_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            if (this.cmbProduct_P.SelectedValue != null)
            {
                this.m_cfgForm.SetValue("cmbProduct_P", this.cmbProduct_P.SelectedValue.ToString());
            }
            else
            {
                // When the selection is null, the previously saved code is written back, so the
                // stored value is kept rather than cleared.
                this.m_cfgForm.SetValue("cmbProduct_P", this.m_cfgForm.GetValue("cmbProduct_P", "-1"));
            }
            this.btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
            (this.dataGrid_SProd.View as System.Windows.UIElement).Focus();
        }

        /// <summary>
        /// Lets the user pick a category from a popup. Only a dialog result of true changes the
        /// combo, saves it and queries; cancelling leaves everything as it was.
        /// </summary>
        private void btnProduct_P_Click(object sender, RoutedEventArgs e)
        {
            ProductCategoryPopUpWindow sWindow = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            sWindow.Owner = this.Owner;
            if (sWindow.ShowDialog() == true)
            {
                // If the returned code is not among the combo's values, SelectedValue reads back
                // null and the previously saved code is kept.
                this.cmbProduct_P.SelectedValue = sWindow.Code2_Sub_Result;                    
                if (this.cmbProduct_P.SelectedValue != null)
                {
                    this.m_cfgForm.SetValue("cmbProduct_P", this.cmbProduct_P.SelectedValue.ToString());
                }
                else
                {
                    this.m_cfgForm.SetValue("cmbProduct_P", this.m_cfgForm.GetValue("cmbProduct_P", "-1"));
                }
                this.btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
                (this.dataGrid_SProd.View as System.Windows.UIElement).Focus();    
            }
        }

        /// <summary>
        /// Queries only after a successful find; a cancelled or failed lookup leaves the grid
        /// unchanged.
        /// </summary>
        private void fbProduct_P_AfterFind( object sender, bool succ )
        {
            if ( succ )
                this.btnQuery.RaiseEvent( new RoutedEventArgs( System.Windows.Controls.Button.ClickEvent ) );
        }

        private void btnFindSetup_P_Click( object sender, RoutedEventArgs e )
        {
            // Opens the shared find-setup window centred under this button.
            this.m_FindSetupWindow_P.ShowDialog( this.btnFindSetup_P, HorizontalAlignment.Center );
        }

        /// <summary>
        /// Saves the filter index and reloads tab 0 directly rather than through RefreshSheetMain,
        /// showing a wait cursor during the synchronous load.
        /// </summary>
        private void cmbSyncYn_P_SelectionChanged( object sender, SelectionChangedEventArgs e )
        {
            if ( e.RemovedItems.Count == 0 )
                return;

            this.m_cfgForm.SetValue("cmbSyncYn_P", this.cmbSyncYn_P.SelectedIndex.ToString());
            this.Cursor = Cursors.Wait;
            this.RefreshSheet_SingleProd();
            this.Cursor = Cursors.Arrow;
        }

        private void btnProdSyncCheck_Click(object sender, RoutedEventArgs e)
        {
            if (m_dtTable_Prod == null)
            {
                MessageBox.Show("매핑정보를 갱신할 상품을 선택하여 주십시오", Properties.Resources.Str01052);
                return;
            }
            if (m_dtTable_Prod.Rows.Count == 0)
            {
                MessageBox.Show("매핑정보를 갱신할 상품을 선택하여 주십시오", Properties.Resources.Str01052);
                return;
            }
            if (this.dataGrid_SProd2.SelectedItems.Count == 0)
            {
                MessageBox.Show("매핑정보를 갱신할 상품을 선택하여 주십시오", Properties.Resources.Str01052);
                return;
            }
            if (MjLib.MsgBox.ShowYesNo(
                    "정말 선택한 상품의 매핑정보를 갱신하겠습니까?" +
                    "\n\n" + "플레이오토 상품과 매핑정보가 다를경우 갱신하는 기능입니다." +
                    "\n\n" + "플레이오토 상품 수에 따라 처리시간이 다소 걸릴 수 있습니다.", "매핑갱신처리", false) == MessageBoxResult.No)
                return;
            this.Cursor = Cursors.Wait;
            this.Cursor = Cursors.Arrow;
        }

        private void btnProdUpdateTest_Click(object sender, RoutedEventArgs e)
        {
            String sCode = string.Empty;

            if (m_dtTable_Prod == null)
            {
                MessageBox.Show("재고업데이트를 갱신할 상품을 선택하여 주십시오", Properties.Resources.Str01052);
                return;
            }
            if (m_dtTable_Prod.Rows.Count == 0)
            {
                MessageBox.Show("재고업데이트를 갱신할 상품을 선택하여 주십시오", Properties.Resources.Str01052);
                return;
            }
            if (this.dataGrid_SProd2.SelectedItems.Count == 0)
            {
                MessageBox.Show("재고업데이트를 갱신할 상품을 선택하여 주십시오", Properties.Resources.Str01052);
                return;
            }
            foreach (Object obj in this.dataGrid_SProd2.SelectedItems)
            {
                sCode = ((System.Data.DataRowView)obj).Row["code"].ToString();
            }
        }

        /// <summary>
        /// Enter runs the query and is marked handled so no other control acts on it. If the result
        /// has no rows, focus goes back to the text box so the user can type again.
        /// </summary>
        private void txtFind_P_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                J3Main.Modules.ControlsUtil.PerformClick(this.btnQuery);
                e.Handled = true;
                if (this.m_dtTable_Prod.Rows.Count == 0)
                {
                    this.txtFind_P.Focus();
                }
            }
        }
        #endregion

        #region 검색창 처리 - 판매몰 상품 조회

        /// <summary>
        /// Saves the chosen date type and shows or hides the date picker by the same index-0 rule
        /// as InitControls_MallProd. It does not run a query.
        /// </summary>
        private void cmbDateType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            this.m_cfgForm.SetValue("플레이오토날짜Type", this.cmbDateType.SelectedIndex.ToString());
            if (this.cmbDateType.SelectedIndex == 0)
            {
                this.dtpDate_MainProd.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.dtpDate_MainProd.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Enter queries the catalogue tab. m_dtTable_Shop is null until that tab has loaded once,
        /// so it is tested before Rows is read. An empty or missing result returns focus to the
        /// goods-name box.
        /// </summary>
        private void txtGoodsNm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                J3Main.Modules.ControlsUtil.PerformClick(this.btnQuery);
                e.Handled = true;
                if (this.m_dtTable_Shop == null)
                {
                    this.txtGoodsNm.Focus();
                    return;
                }
                if (this.m_dtTable_Shop.Rows.Count == 0)
                {
                    this.txtGoodsNm.Focus();
                }
            }
        }

        /// <summary>
        /// Same as txtGoodsNm_KeyDown, returning focus to the goods-number box.
        /// </summary>
        private void txtGoodsNo_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                J3Main.Modules.ControlsUtil.PerformClick(this.btnQuery);
                e.Handled = true;
                if (this.m_dtTable_Shop == null)
                {
                    this.txtGoodsNo.Focus();
                    return;
                }
                if (this.m_dtTable_Shop.Rows.Count == 0)
                {
                    this.txtGoodsNo.Focus();
                }
            }
        }

        /// <summary>
        /// Same as txtGoodsNm_KeyDown, returning focus to the goods-code box.
        /// </summary>
        private void txtGoodsCd_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                J3Main.Modules.ControlsUtil.PerformClick(this.btnQuery);
                e.Handled = true;
                if (this.m_dtTable_Shop == null)
                {
                    this.txtGoodsCd.Focus();
                    return;
                }
                if (this.m_dtTable_Shop.Rows.Count == 0)
                {
                    this.txtGoodsCd.Focus();
                }
            }
        }
        #endregion

        #region 검색창 처리 - 매핑된 상품 수정

        /// <summary>
        /// Same steps as cmbProduct_P_SelectionChanged for the second tab: the value is saved under
        /// cmbProduct_P2, and focus goes to dataGrid_SProd2.
        /// </summary>
        private void cmbProduct_P2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            if (this.cmbProduct_P2.SelectedValue != null)
            {
                this.m_cfgForm.SetValue("cmbProduct_P2", this.cmbProduct_P2.SelectedValue.ToString());
            }
            else
            {
                this.m_cfgForm.SetValue("cmbProduct_P2", this.m_cfgForm.GetValue("cmbProduct_P2", "-1"));
            }
            this.btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
            (this.dataGrid_SProd2.View as System.Windows.UIElement).Focus();
        }

        /// <summary>
        /// Popup category selection for the second tab. A dialog result of true sets the combo,
        /// saves the code under cmbProduct_P2 and queries.
        /// </summary>
        private void btnProduct_P2_Click(object sender, RoutedEventArgs e)
        {
            ProductCategoryPopUpWindow sWindow = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            sWindow.Owner = this.Owner;
            if (sWindow.ShowDialog() == true)
            {
                this.cmbProduct_P2.SelectedValue = sWindow.Code2_Sub_Result;
                if (this.cmbProduct_P2.SelectedValue != null)
                {
                    this.m_cfgForm.SetValue("cmbProduct_P2", this.cmbProduct_P2.SelectedValue.ToString());
                }
                else
                {
                    this.m_cfgForm.SetValue("cmbProduct_P2", this.m_cfgForm.GetValue("cmbProduct_P2", "-1"));
                }
                this.btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
                (this.dataGrid_SProd2.View as System.Windows.UIElement).Focus();
            }
        }

        /// <summary>
        /// Runs the query only when the product finder reports success.
        /// </summary>
        private void fbProduct_P2_AfterFind(object sender, bool succ)
        {
            if (succ)
                this.btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
        }

        /// <summary>
        /// Enter queries and is marked handled. An empty m_dtTable_Prod2 result returns focus to
        /// the second search box.
        /// </summary>
        private void txtFind_P2_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                J3Main.Modules.ControlsUtil.PerformClick(this.btnQuery);
                e.Handled = true;
                if (this.m_dtTable_Prod2.Rows.Count == 0)
                {
                    this.txtFind_P2.Focus();
                }
            }
        }

        private void btnFindSetup_P2_Click(object sender, RoutedEventArgs e)
        {
            // The same find-setup window is opened here, anchored under the second tab's button.
            // Field choices made here therefore also affect the first tab's text search.
            this.m_FindSetupWindow_P.ShowDialog(this.btnFindSetup_P2, HorizontalAlignment.Center);
        }

        private void cmbSycnYn_P2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// The same message covers a missing table, an empty table and an empty selection. The user
        /// must then confirm before any row is sent to ModPlayAuto.
        /// </summary>
        private void btnProdSyncCheck2_Click(object sender, RoutedEventArgs e)
        {
            if (m_dtTable_Prod2 == null)
            {
                MessageBox.Show("매핑정보를 갱신할 상품을 선택하여 주십시오", Properties.Resources.Str01052);
                return;
            }
            if (m_dtTable_Prod2.Rows.Count == 0)
            {
                MessageBox.Show("매핑정보를 갱신할 상품을 선택하여 주십시오", Properties.Resources.Str01052);
                return;
            }
            if (this.dataGrid_SProd2.SelectedItems.Count == 0)
            {
                MessageBox.Show("매핑정보를 갱신할 상품을 선택하여 주십시오", Properties.Resources.Str01052);
                return;
            }
            if (MjLib.MsgBox.ShowYesNo(
                    "정말 선택한 상품의 매핑정보를 갱신하겠습니까?" +
                    "\n\n" + "플레이오토 상품과 매핑정보가 다를경우 갱신하는 기능입니다." +
                    "\n\n" + "플레이오토 상품 수에 따라 처리시간이 다소 걸릴 수 있습니다.", "매핑갱신처리", false) == MessageBoxResult.No)
                return;
            // ProdSyncCheck2 processes rows one by one on the UI thread, so the wait cursor stays
            // up for the whole run.
            this.Cursor = Cursors.Wait;
            ProdSyncCheck2();
            this.Cursor = Cursors.Arrow;
        }

        private void btnProdUpdateTest2_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Saves the sync filter index and reloads tab 1 directly, showing a wait cursor during the
        /// load.
        /// </summary>
        private void cmbSyncYn_P2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            this.m_cfgForm.SetValue("cmbSyncYn_P2", this.cmbSyncYn_P2.SelectedIndex.ToString());
            this.Cursor = Cursors.Wait;
            this.RefreshSheet_MallProd_ProdModify();
            this.Cursor = Cursors.Arrow;
        }
        #endregion

        #region Sheet 갱신

        /// <summary>
        /// Chooses the loader by tab: 0 queries local products with their playauto_prod mapping, 1
        /// queries them with their playauto_prod2 mapping, and 2 copies the full list from
        /// ModPlayAuto. Each load is synchronous, wrapped in a wait cursor.
        /// </summary>
        private void RefreshSheetMain()
        {
           
            switch (this.myTabCtrl.SelectedIndex)
            {
                case 0:   //단일 상품코드 등록                    
                    this.Cursor = Cursors.Wait;
                    this.RefreshSheet_SingleProd();
                    this.Cursor = Cursors.Arrow;
                    break;
                case 1:   //매핑된 상품 정보수정                    
                    this.Cursor = Cursors.Wait;
                    this.RefreshSheet_MallProd_ProdModify();
                    this.Cursor = Cursors.Arrow;
                    break;
                case 2:   //플레이오토 상품 전체조회                    
                    this.Cursor = Cursors.Wait;
                    this.RefreshSheet_MallProd_MutilPage();
                    this.Cursor = Cursors.Arrow;
                    break;
                case 3: //멀티 상품코드 수정                    
                    this.Cursor = Cursors.Wait;
                    this.Cursor = Cursors.Arrow;
                    break;
            }
        }

        /// <summary>
        /// Every condition is appended with a leading " AND". Substring(4) removes the first "
        /// AND", so " AND a.code &lt;&gt; 1 AND b.ocode = 7" becomes " WHERE a.code &lt;&gt; 1 AND
        /// b.ocode = 7".
        /// </summary>
        private void RefreshSheet_SingleProd()
        {
            String sSQL = GetSqlSelect_SingleProd();
            String sSqlWhere = string.Empty;

            sSqlWhere += " AND a.code <> 1";

            // Keeps only product_d rows of the login office.
            sSqlWhere += string.Format(" AND b.ocode = {0}", GVar.LoginUser.OfficeCode);

            // Index 0 is the ALL item. A category is matched by code2 prefix, so a value of "01"
            // gives LIKE '01%' and also includes its subcategories. Single quotes in the value are
            // doubled.
            if (this.cmbProduct_P.SelectedIndex > 0)
            {
                sSqlWhere += " AND c.code2 LIKE '" + this.cmbProduct_P.SelectedValue?.ToString().Replace("'", "''") + "%'";
            }
            // An empty finder code is skipped. Otherwise the code is parsed, and a value above
            // zero limits the result to that one product.
            if (this.fbProduct_P.Code != string.Empty && int.Parse(this.fbProduct_P.Code) > 0)
            {
                sSqlWhere += string.Format(" AND a.code = {0}", this.fbProduct_P.Code);
            }

            // Added only when text is entered and at least one search field is ticked. The text
            // condition is wrapped in parentheses so it stays one term of the AND chain.
            if (this.txtFind_P.Text != string.Empty && this.m_FindSetupWindow_P.SelCount() > 0)
            {
                sSqlWhere += " AND (" + this.m_FindSetupWindow_P.GetSQL(this.txtFind_P.Text, false) + ")";
            }
            // j is LEFT JOINed, so an unmapped product has a NULL pcode. IFNULL turns that into 0,
            // which the mapped/unmapped test compares against.
            if (this.cmbSyncYn_P.SelectedIndex == 1)
            {
                sSqlWhere += " AND IFNULL(j.pcode, 0) > 0" ;
            }
            else if (this.cmbSyncYn_P.SelectedIndex == 2)
            {
                sSqlWhere += " AND IFNULL(j.pcode, 0) = 0" ;
            }
            if (sSqlWhere != string.Empty)
            {
                sSQL += " WHERE" + sSqlWhere.Substring(4);
            }

            sSQL += " ORDER BY a.code";


            // The previous table is disposed before the new one is bound, so the grid is never
            // left pointing at a disposed table.
            if (this.m_dtTable_Prod != null)
                this.m_dtTable_Prod.Dispose();
            this.m_dtTable_Prod = GVar.Db.GetDataTable( sSQL, true, false );
            this.dataGrid_SProd.ItemsSource = this.m_dtTable_Prod;
        }

        //단일상품 조회
        private String GetSqlSelect_SingleProd()
        {
            String sSQL = string.Empty;

            sSQL = "SELECT";
            sSQL += " a.code, a.code1, a.code2, ";
            sSQL += " a.name AS pname, a.norm,";
            sSQL += " c.name AS pclassnm1,";
            sSQL += " e.name AS prod_cate_name2,";
            sSQL += " f.name AS prod_cate_name3,";
            sSQL += " h.name AS taxnm,";
            sSQL += " b.buyprice, b.saleprice, b.baseprice,";
            sSQL += " a.tax_yn AS p_tax_yn,";
            sSQL += " IFNULL(j.pt_pmcode, '') AS pt_pmcode,";
            sSQL += " IFNULL(j.pt_pname, '') AS pt_pname,";
            sSQL += " IFNULL(j.pt_opname, '') AS pt_opname,";
            sSQL += " IFNULL(j.pt_price, 0) AS pt_price,";
            sSQL += " IFNULL(j.pt_costprice, 0) AS pt_costprice,";
            sSQL += " IFNULL(j.pt_supprice, 0) AS pt_supprice,";
            sSQL += " IFNULL(j.pt_strprice, 0) AS pt_strprice,";
            sSQL += " IFNULL(j.pt_optprice, 0) AS pt_optprice,";
            sSQL += " IFNULL(j.pt_tax_yn, '') AS pt_tax_yn,";
            sSQL += " i.code";
            sSQL += " FROM product_m AS a";
            sSQL += " INNER JOIN product_d AS b ON a.code = b.pcode";
            sSQL += " INNER JOIN product_category AS c ON a.prod_cate_code = c.code";
            sSQL += " INNER JOIN product_category2 AS e ON a.prod_cate_code2 = e.code";
            sSQL += " INNER JOIN product_category3 AS f ON a.prod_cate_code3 = f.code";
            // The tax name comes from code_dictionary entries with cate_code 4. GetTransTable and
            // GetTransWhr supply the table name and extra condition used for that join.
            sSQL += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " AS h ON a.tax_yn = h.code AND h.cate_code = 4" + GMod.GetTransWhr("h");
            sSQL += " LEFT JOIN  playauto_key AS i ON i.ocode = " + GVar.LoginUser.OfficeCode;
            sSQL += " LEFT JOIN  playauto_prod AS j ON j.pcode = a.code AND j.pt_kcode = i.code";

            return sSQL;
        }

        //매핑된 상품 정보수정
        private String GetSqlSelect_SingleProd2()
        {
            String sSQL = string.Empty;

            sSQL = "SELECT";
            sSQL += " a.code, a.code1, a.code2, ";
            sSQL += " a.name AS pname, a.norm,";
            sSQL += " c.name AS pclassnm1,";
            sSQL += " e.name AS prod_cate_name2,";
            sSQL += " f.name AS prod_cate_name3,";
            sSQL += " h.name AS taxnm,";
            sSQL += " b.buyprice, b.saleprice, b.baseprice,";
            sSQL += " a.tax_yn AS p_tax_yn,";
            sSQL += " a.pt_pmcode, a.pt_pdcode,";
            sSQL += " IFNULL(j.pt_pname, '') AS pt_pname,";
            sSQL += " IFNULL(j.pt_opname, '') AS pt_opname,";
            sSQL += " IFNULL(j.pt_price, 0) AS pt_price,";
            sSQL += " IFNULL(j.pt_optprice, 0) AS pt_optprice,";
            sSQL += " i.code";
            sSQL += " FROM product_m AS a";
            sSQL += " INNER JOIN product_d AS b ON a.code = b.pcode";
            sSQL += " INNER JOIN product_category AS c ON a.prod_cate_code = c.code";
            sSQL += " INNER JOIN product_category2 AS e ON a.prod_cate_code2 = e.code";
            sSQL += " INNER JOIN product_category3 AS f ON a.prod_cate_code3 = f.code";
            sSQL += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " AS h ON a.tax_yn = h.code AND h.cate_code = 4" + GMod.GetTransWhr("h");
            sSQL += " LEFT JOIN  playauto_key AS i ON i.ocode = " + GVar.LoginUser.OfficeCode;
            sSQL += " LEFT JOIN  playauto_prod2 AS j ON j.pcode = a.code AND j.pt_kcode = i.code";

            return sSQL;
        }

        //플레이오토 상품 전체조회
        private void RefreshSheet_MallProd_MutilPage()
        {
            if (this.m_dtTable_Shop != null)
            {
                this.m_dtTable_Shop = null;
            }

            //플레이오토 상품 전체조회
            if (this.m_dtTable_Shop == null)
            {
                this.m_dtTable_Shop = m_ModPlayAuto.GetPlayAutoProdTotalSerchEmptyTable().Copy();
            }

            int i;
            DataTable dtTable;

            ProgressDialog wndPgs = new ProgressDialog();
                     
            wndPgs.Show(Application.Current.MainWindow, "플레이오토 상품 조회중..", 0);
            dtTable = m_ModPlayAuto.PlayAutoProdSearchTotal();

            if (dtTable != null && dtTable.Rows.Count > 0)
            {
                for (i = 0; i < dtTable.Rows.Count; i++)
                {
                    System.Data.DataRow nRow = this.m_dtTable_Shop.NewRow();
                    // Rows are copied by position through ItemArray, so the template and the
                    // search result must list their columns in the same order. An array longer
                    // than the template's column count makes the assignment throw.
                    nRow.ItemArray = dtTable.Rows[i].ItemArray.Clone() as object[];
                    this.m_dtTable_Shop.Rows.Add(nRow);
                    // AcceptChanges marks each copied row unchanged, so the grid sees loaded data
                    // rather than pending additions.
                    this.m_dtTable_Shop.AcceptChanges();
                }
            }
            wndPgs.Close();
            if (this.m_dtTable_Shop == null)
            {
                this.dataGrid_MainProd.ItemsSource = null;
            }
            else
            {
                this.dataGrid_MainProd.ItemsSource = this.m_dtTable_Shop;
                (this.dataGrid_MainProd.View as System.Windows.UIElement).Focus();
            }
        }

        //매핑된 상품 정보수정
        private void RefreshSheet_MallProd_ProdModify()
        {
            String sSQL = GetSqlSelect_SingleProd2();
            String sSqlWhere = string.Empty;

            sSqlWhere += " AND a.code <> 1";

            sSqlWhere += string.Format(" AND b.ocode = {0}", GVar.LoginUser.OfficeCode);

            if (this.cmbProduct_P2.SelectedIndex > 0)
            {
                sSqlWhere += " AND c.code2 LIKE '" + this.cmbProduct_P2.SelectedValue?.ToString().Replace("'", "''") + "%'";
            }
            if (this.fbProduct_P2.Code != string.Empty && int.Parse(this.fbProduct_P2.Code) > 0)
            {
                sSqlWhere += string.Format(" AND a.code = {0}", this.fbProduct_P2.Code);
            }

            if (this.txtFind_P2.Text != string.Empty && this.m_FindSetupWindow_P.SelCount() > 0)
            {
                sSqlWhere += " AND (" + this.m_FindSetupWindow_P.GetSQL(this.txtFind_P2.Text, false) + ")";
            }
            if (this.cmbSyncYn_P2.SelectedIndex == 1)
            {
                sSqlWhere += " AND IFNULL(j.pcode, 0) > 0";
            }
            else if (this.cmbSyncYn_P2.SelectedIndex == 2)
            {
                sSqlWhere += " AND IFNULL(j.pcode, 0) = 0";
            }
            if (sSqlWhere != string.Empty)
            {
                sSQL += " WHERE" + sSqlWhere.Substring(4);
            }

            sSQL += " ORDER BY a.code";
           

            if (this.m_dtTable_Prod2 != null)
                this.m_dtTable_Prod2.Dispose();
            this.m_dtTable_Prod2 = GVar.Db.GetDataTable(sSQL, true , false);
            this.dataGrid_SProd2.ItemsSource = this.m_dtTable_Prod2;
        }

        #endregion

        #region 기타기능 처리

        /// <summary>
        /// For each selected row the master code (pt_pmcode), detail code (pt_pdcode), product code
        /// and office key code are passed to ProdSyncCheckYn_Modify. Successes are counted, and
        /// each failure adds an error row. With 5 rows selected and 3 succeeding, the summary reads
        /// "※ 처리대상 5건 중 3건 성공" and the two error rows open in the error dialog.
        /// </summary>
        private void ProdSyncCheck2()
        {
            // The selection count is used as the progress dialog's total, and Increase is called
            // once per row.
            double nTotal = double.Parse(this.dataGrid_SProd2.SelectedItems.Count.ToString());
            string sError = string.Empty;
            String pcode;
            String lstkmnomax;
            int nProcess;
            int nSucc;
            string sPlayAutoProdCode = string.Empty;   
            
            //오류 초기화
            m_dtTable_Err.Clear();

            ProgressDialog wndPgs = new ProgressDialog();
            wndPgs.Show(this.Owner, "플레이오토 상품 매핑갱신중...", nTotal);

            nProcess = 0;
            nSucc = 0;
            foreach (Object obj in this.dataGrid_SProd2.SelectedItems)
            {
                System.Data.DataRow rsProd = ((System.Data.DataRowView)obj).Row;
                lstkmnomax = rsProd["pt_pmcode"].ToString();
                pcode = rsProd["pt_pdcode"].ToString();
                wndPgs.Increase();
                nProcess++;
                sError = string.Empty;

                // sError is reset before each call, so a failure with no message gets the default
                // text in SetErrDataTable.
                if (m_ModPlayAuto.ProdSyncCheckYn_Modify(GVar.Db, m_PlayAutoKey.ToString(), rsProd["code"].ToString(), pcode, lstkmnomax, out sError, false))
                {
                    nSucc++;
                }
                else
                {
                    //오류 메시지
                    SetErrDataTable(rsProd, sError);
                }
            }

            wndPgs.Close();

            //오류 처리
            if (m_dtTable_Err != null)
            {
                if (m_dtTable_Err.Rows.Count > 0)
                {
                    this.ShowErrDataTable("※ 처리대상 " + nProcess.ToString() + "건 중 " + nSucc.ToString() + "건 성공");
                }
                else
                {
                    MjWpfForms.FloatMsg.Show("※ 처리대상 " + nProcess.ToString() + "건 중 " + nSucc.ToString() + "건 성공", this, false, 1000);
                }
            }
            else
            {
                MjWpfForms.FloatMsg.Show("※ 처리대상 " + nProcess.ToString() + "건 중 " + nSucc.ToString() + "건 성공", this, false, 1000);
            }
            this.Cursor = Cursors.Wait;
            // Reloading rebinds dataGrid_SProd2 to a new table, so the grid shows the mapping
            // state after the run and the previous selection is not kept.
            this.RefreshSheet_MallProd_ProdModify();
            this.Cursor = Cursors.Arrow;
        }        
        #endregion

        #region 출력/엑셀

        private void PrintMain()
        {
            // Print is offered on tabs 1 and 2 only. Tab 1 prints the linked-products grid and tab
            // 2 prints the catalogue grid.
            switch (this.myTabCtrl.SelectedIndex)
            {
                case 1:
                    this.PrintSyncProd2();
                    break;
                case 2:
                    this.PrintPlayAutoProd();
                    break;
            }
        }

        ////플레이오토 상품 매핑정보            
        private void PrintSyncProd2()
        {
            // Prints the mapping grid in landscape under its title.
            MjDataGridPrintContent info = new MjDataGridPrintContent();
            info.Header.Title = "플레이오토 상품 매핑정보";
            info.IsLandscape = true;
            this.dataGrid_SProd2.PrintDialog(info, false);
        }

        //플레이오토 상품 정보    
        private void PrintPlayAutoProd()
        {
            // Prints the catalogue grid in landscape under its title.
            MjDataGridPrintContent info = new MjDataGridPrintContent();
            info.Header.Title = "플레이오토 상품정보";
            info.IsLandscape = true;
            this.dataGrid_MainProd.PrintDialog(info, false);
        }

        /// <summary>
        /// Exports the grid of the current tab: 0 exports dataGrid_SProd, 1 exports
        /// dataGrid_SProd2, and 2 exports dataGrid_MainProd. Tab 3 exports nothing.
        /// </summary>
        private void ExcelMain()
        {
            switch (this.myTabCtrl.SelectedIndex)
            {
                case 0:
                    GMod.ExportToExcel(this.dataGrid_SProd, false);
                    break;
                case 1:
                    GMod.ExportToExcel(this.dataGrid_SProd2, false);
                    break;
                case 2:
                    GMod.ExportToExcel(this.dataGrid_MainProd, false);
                    break;
            }
        }
        #endregion

        #region SetPlayAutoKey

        /// <summary>
        /// Looks up the office's playauto_key code. An empty result keeps the previous value, which
        /// is -1 on first use. int.Parse throws if the returned text is not numeric.
        /// </summary>
        private void SetPlayAutoKey()
        {
            String sSQL = string.Empty;
            String sCode = string.Empty;

            sSQL = string.Format("SELECT a.code FROM playauto_key AS a WHERE a.ocode = {0}", GVar.LoginUser.OfficeCode);
            sCode = GVar.Db.ExecuteScalar(sSQL);
            if (sCode != "")
            {
                m_PlayAutoKey = int.Parse(sCode);
            }
        }
        #endregion

        #region 오류 Message Box

        //ERROR 처리
        private void SetErrDataTable(System.Data.DataRow _nRow, String _sMsg)
        {
            System.Data.DataRow newRow = this.m_dtTable_Err.NewRow();
            newRow["midx"] = _nRow["code1"].ToString();
            if (_sMsg == "")
            {
                _sMsg = "상품명 : [" + _nRow["pname"].ToString() + "] -  매핑가능한 상품이 없습니다.";
            }
            else
            {
                _sMsg = "상품명 : [" + _nRow["pname"].ToString() + "] - " + _sMsg;
            }
            newRow["msg"] = _sMsg;
            this.m_dtTable_Err.Rows.Add(newRow);
        }

        ////오류 처리Message Box 호출
        private void ShowErrDataTable(String _sMsg)
        {
            // Opens the error dialog modally with this run's error table and the summary line.
            new SLinkerErrDialog(4) { m_dtTable = this.m_dtTable_Err, m_TotalMsg = _sMsg, Owner = this.Owner }.ShowDialog();
        }

        #endregion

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

        private void cmbDateType_Mutil_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            return;
        }

        private void txtGoodsNm_Mutil_KeyDown(object sender, KeyEventArgs e)
        {

        }

        private void txtGoodsNo_Mutil_KeyDown(object sender, KeyEventArgs e)
        {

        }

        private void txtGoodsCd_Mutil_KeyDown(object sender, KeyEventArgs e)
        {

        }

        private void cmbSycnYn_Mutil_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void btnMutilSyncDel_Click(object sender, RoutedEventArgs e)
        {

        }

        private void dataGrid_MutilSync_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {

        }

        private void dataGrid_MutilSync_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {

        }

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

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            PlayAutoProductEdit();
        }

        /// <summary>
        /// Works on the focused row of dataGrid_SProd2. No focused row returns silently, and a row
        /// without a master code shows a message instead of opening the editor.
        /// </summary>
        private void PlayAutoProductEdit()
        {
            System.Data.DataRowView row = this.dataGrid_SProd2.GetFocusedRow() as System.Data.DataRowView;            
            if (row == null)
                return;
            if (row["pt_pmcode"].ToString() == "")
            {
                MessageBox.Show("해당 상품에 입력된 마스터코드가 없습니다!", Properties.Resources.Str01052);
                return;
            }
            if (row == null)
            {
                MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT);
                return;
            }

            // The editor receives the master code and the field name of the grid's current column,
            // so it can put focus on the matching field first.
            new PlayAutoProductSaveWindow() { Owner = this.Owner , sMasterCode = row["pt_pmcode"].ToString(), FirstFocusFieldName = this.dataGrid_SProd2.CurrentColumn.FieldName}.ShowDialog();
        }

        string GetRowKey(int _rowHandle)
        {
            // Negative row handles are rejected with null before the grid is asked for a row.
            if (_rowHandle < 0)
                return null;
            object rowobj = this.dataGrid_SProd2.GetRow(_rowHandle);
            return "";
        }

        #region  MyRegion

        private void dockManager_Prod2_ShowingMenu(object sender, ShowingMenuEventArgs e)
        {
            // The second product panel's menu gets the same relabelling and hiding as the other
            // dock menus.
            DevExpress.Xpf.Docking.ItemContextMenu sContentMenu = e.Menu as DevExpress.Xpf.Docking.ItemContextMenu;

            SetMenuState(sContentMenu);
        }

        /// <summary>
        /// Restores lap_Prod2 to the remembered height when docking starts, as
        /// dockManager_Prod_DockItemStartDocking does for lap_Prod.
        /// </summary>
        private void dockManager_Prod2_DockItemStartDocking(object sender, ItemCancelEventArgs e)
        {
            if (this.m_ProductH != "")
            {
                this.lap_Prod2.ItemHeight = new GridLength(int.Parse(this.m_ProductH), GridUnitType.Pixel);
            }
        }

        /// <summary>
        /// Restores the remembered height when lap_Prod2 is hidden.
        /// </summary>
        private void dockManager_Prod2_DockItemHidden(object sender, ItemEventArgs e)
        {
            if (this.m_ProductH != "")
            {
                this.lap_Prod2.ItemHeight = new GridLength(int.Parse(this.m_ProductH), GridUnitType.Pixel);
            }
        }

        private void lap_Prod2_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Records lap_Prod2's height only while it is showing. A height of 120.9 pixels is
            // stored as "120".
            if (e.HeightChanged && !this.lap_Prod2.IsHidden)
            {
                this.m_ProductH = ((int)e.NewSize.Height).ToString();
            }
        } 
        #endregion
    }
}

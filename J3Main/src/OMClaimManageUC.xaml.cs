/*
 * Shows customer and product inquiries from several open-market sites for one office and opens an
 * answer dialog for the row the user picks. On load it restores settings from m_cfgForm, fills the
 * office combo, sets up the grids and dock panels, then SetTabDock shows one tab per marketplace
 * row of the chosen office. Picking a tab sets i_OmKey and i_SiteCatKey; the query button and F5
 * use these in RefreshSheet_Main to choose a per-site fetch that fills a DataTable and binds it to
 * that site's grid. Enter or double-click calls Save_Answer, which opens OMClaimSaveWindow with
 * SaveWindowHandler as its callback, and that handler writes the returned row back into the
 * matching table. On closing, dock heights, hidden flags and grid layouts go back into the
 * configuration.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Data;

using MjWpfControls;
using MjWpfForms;

using J3Main.Properties;
using J3Main.Modules;
using J3Main.DbObject;

using MjLib;

namespace J3Main
{
    /// <summary>
    /// OMClaimManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class OMClaimManageUC : MdiChildCommon
    {
        #region 전역변수...

        /// <summary>
        /// Theme name from the constructor. It is passed unchanged to every OMClaimSaveWindow this
        /// control opens.
        /// </summary>
        string sThemeName = string.Empty;
        /// <summary>
        /// One result table per grid. RefreshSheet_Main sets all of them to null before each query,
        /// and SaveWindowHandler writes dialog results back into the one that matches the caller
        /// type.
        /// </summary>
        private DataTable m_dtTable_Naver1 = null;
        private DataTable m_dtTable_Naver2 = null;
        private DataTable m_dtTable_Esm = null;
        private DataTable m_dtTable_11st = null;
        private DataTable m_dtTable_Interpark = null;
        private DataTable m_dtTable_Coupang_Prod = null;
        private DataTable m_dtTable_Coupang_Call = null;
        private DataTable m_dtTable_Obrora = null;

        /// <summary>
        /// Per-form settings looked up by this class's name. They hold the radio-button states,
        /// dock heights and hidden flags; m_cfgGrid is looked up through this object's ID.
        /// </summary>
        private IConfigManager m_cfgForm = null;
        private IConfigManager m_cfgGrid = null;

        /// <summary>
        /// Last known visible height of each dock panel, as a string of whole pixels.
        /// dockFindSetting_* seeds it, SizeChanged updates it while the panel is shown, and the
        /// docking and hidden handlers apply it again. An empty string makes those handlers skip.
        /// </summary>
        private string m_NaverH = string.Empty;
        private string m_EsmH = string.Empty;
        private string m_11stH = string.Empty;
        private string m_InterparkH = string.Empty;
        private string m_CoupangH = string.Empty;
        private string m_ObroraH = string.Empty;

        /// <summary>
        /// Singleton API objects taken in the constructor. The 11st query calls a static method on
        /// its class rather than this instance.
        /// </summary>
        private BaseClasses.ModNaverMarketApi m_modNaverApi = null;
        private BaseClasses.Mod11STMarketApi m_mod11stApi = null;
        private BaseClasses.ModCoupangWingMarketApi m_modCoupangApi = null;

        /// <summary>
        /// om_sitekey row for the 11st tab, loaded by Set11stKeyTable when that tab is shown.
        /// RefreshSheet_11st refuses to run unless row 0 has a non-empty key2.
        /// </summary>
        private DataTable dataTable_11st_Key = null;

        /// <summary>
        /// om_sitekey code of the active tab or store, with 0 meaning none. Every fetch and answer
        /// dialog uses it.
        /// </summary>
        private int i_OmKey = 0;
        /// <summary>
        /// Site category of i_OmKey, read through GetSiteInfo. It selects the branch in
        /// RefreshSheet_Main and the Coupang guard. It stays 0 until a tab with a non-empty Tag is
        /// selected.
        /// </summary>
        private int i_SiteCatKey = 0;
        #endregion

        #region 초기화 Init...
        public OMClaimManageUC(string _sThemeName)
        {
            InitializeComponent();

            // The form config must be loaded first, because the grid config is looked up by its
            // ID.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            this.sThemeName = _sThemeName;

            //네이버 api객체 받기
            m_modNaverApi = BaseClasses.ModNaverMarketApi.Instance;
            //11번가 api객체 받기
            m_mod11stApi = BaseClasses.Mod11STMarketApi.Instance;
            m_modCoupangApi = BaseClasses.ModCoupangWingMarketApi.Instance;
        }

        /// <summary>
        /// Load order matters. The office combo must be filled before SetTabDock, which parses its
        /// SelectedValue. The grids must be styled and the dock panels sized before any tab
        /// selection triggers store lookups.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // 공통 Loaded 이벤트
            if (!this.LoadedCommon(m_cfgForm))
            {
                // LoadedCommon returning false ends loading here, so nothing below runs.
                Close();
                return;
            }

            // The AddonOfficesDirector setting only changes the second argument passed to
            // GetFillComboBoxData. Either way the login user's office code is passed to preselect
            // an item.
            if(GVar.ConfigDB.AddonOfficesDirector)
            {
                FillComboBoxUtil.Fill(cmbOfficeCategory, OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            }
            else
            {
                FillComboBoxUtil.Fill(cmbOfficeCategory, OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            }
            
            // Only admins get the office combo enabled here; for other users it keeps whatever
            // state the XAML gives it.
            if (GVar.LoginUser.IsAdmin)
            {
                this.cmbOfficeCategory.IsEnabled = true;
            }
            //초기화...
            InitControls_Main();
            InitSpread_Main();
            dockFindSetting();
            // This runs last. It selects a tab, which raises myTabCtrl_SelectionChanged and so
            // sets the keys and fills the store combo.
            SetTabDock();
        }

        /// <summary>
        /// The view permission is checked after the content renders, and the control closes if the
        /// user lacks it.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // 메뉴 권한을 체크하여 권한이 없으면 메뉴를 닫습니다.
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true) == false)
            {
                Close();
                return;
            }
        }
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Dock heights and hidden flags are written into m_cfgForm before it is handed to
            // ClosingCommon.
            CloseDockSetting();

            this.ClosingCommon(m_cfgForm);

            // Each of the eight grids saves its own layout. The grids use m_cfgGrid, which was set
            // up in InitSpread_*.
            this.dataGrid_Naver1.MjSaveLayout();
            this.dataGrid_Naver2.MjSaveLayout();
            this.dataGrid_Esm.MjSaveLayout();
            this.dataGrid_11st.MjSaveLayout();
            this.dataGrid_Interpark.MjSaveLayout();
            this.dataGrid_Coupang1.MjSaveLayout();
            this.dataGrid_Coupang2.MjSaveLayout();
            this.dataGrid_Obrora.MjSaveLayout();
        }
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Esc and F5 act only when no modifier key is held. PerformClick sends them through
            // the same button handlers as a mouse click, and Handled stops any further key
            // processing.
            switch (e.Key)
            {
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;
            }
        }
        #endregion

        #region 이벤트 함수(버튼, 텍스트박스...)
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

        #region Init 컨트롤 초기화...
        /// <summary>
        /// Only the Naver, 11st and Coupang views have controls to set up; the ESM, Interpark and
        /// Obrora views have grids only.
        /// </summary>
        private void InitControls_Main()
        {
            InitControls_Naver();
            InitControls_11st();
            InitControls_Coupang();
        }
        private void InitControls_Naver()
        {
            dtpDate_Naver.ToDay();

            // Settings are stored as strings, so the check compares with true.ToString(), "True".
            // If neither key holds "True", neither radio is set here and the XAML default stays.
            if (m_cfgForm.GetValue("rdoNaver_T1", false.ToString()) == true.ToString())
            {
                rdoNaver_T1.IsChecked = true;
            }
            if (m_cfgForm.GetValue("rdoNaver_T2", false.ToString()) == true.ToString())
            {
                rdoNaver_T2.IsChecked = true;
            }

            // Applies the row heights that match the restored radio state.
            Naver_Set_Form();
        }
        private void InitControls_11st()
        {
            dtpDate_11st.ToDay();
        }
        #endregion

        #region Init 스프레드 초기화...
        private void InitSpread_Main()
        {
            InitSpread_Naver();
            InitSpread_Esm();
            InitSpread_11st();
            InitSpread_Interpark();
            InitSpread_Coupang();
            InitSpread_Obrora();
        }
        private void InitSpread_Naver()
        {
            // Both Naver grids combine the VIEW and GRID_LAYOUT_CHANGER styles and share
            // m_cfgGrid, as do the other grids below.
            dataGrid_Naver1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW | MjDataGrid.MjDataGridStyle.GRID_LAYOUT_CHANGER);
            dataGrid_Naver2.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW | MjDataGrid.MjDataGridStyle.GRID_LAYOUT_CHANGER);
        }
        private void InitSpread_Esm()
        {
            dataGrid_Esm.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW | MjDataGrid.MjDataGridStyle.GRID_LAYOUT_CHANGER);
        }
        private void InitSpread_11st()
        {
            dataGrid_11st.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW | MjDataGrid.MjDataGridStyle.GRID_LAYOUT_CHANGER);
            // The item list for the cmbQnaDtlsCd column is filled once at init, so later refreshes
            // of the 11st grid don't reload it.
            cmbQnaDtlsCd.ItemsSource = OmSiteKeyTable.GetGridComboBoxItems(GVar.Db, 3, 11);
        }
        private void InitSpread_Interpark()
        {
            dataGrid_Interpark.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW | MjDataGrid.MjDataGridStyle.GRID_LAYOUT_CHANGER);
        }
        private void InitSpread_Obrora()
        {
            dataGrid_Obrora.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW | MjDataGrid.MjDataGridStyle.GRID_LAYOUT_CHANGER);
        }
        #endregion

        #region 도킹...
        /// <summary>
        /// Sets the height and auto-hide state of each site's dock panel from saved settings.
        /// </summary>
        private void dockFindSetting()
        {
            dockFindSetting_Naver();
            dockFindSetting_Esm();
            dockFindSetting_11st();
            dockFindSetting_Interpark();
            dockFindSetting_Coupang();
            dockFindSetting_Obrora();
        }
        private void dockFindSetting_Naver()
        {
            string sHeigt = string.Empty;
            // If no setting is stored, the Naver panel is 95 pixels high. Int32.Parse throws if
            // the stored value is not a whole number. CloseDockSetting always writes integers, so
            // values it saved parse back.
            sHeigt = m_cfgForm.GetValue("lap_Naver", "95");

            lap_Naver.ItemHeight = new GridLength(Int32.Parse(sHeigt), GridUnitType.Pixel);
            // The same string seeds m_NaverH, so the docking handlers have a height before any
            // SizeChanged event fires.
            this.m_NaverH = sHeigt;
            // With no stored value the default is "1", so the panel starts auto-hidden. Any stored
            // value other than "1" shows it.
            if (m_cfgForm.GetValue("lap_Naver_Hidden", "1") == "1")
            {
                lap_Naver.AutoHidden = true;
            }
            else
            {
                lap_Naver.AutoHidden = false;
            }
        }
        private void dockFindSetting_Esm()
        {
            string sHeigt = string.Empty;
            // Same pattern as the Naver panel, with an 80-pixel default.
            sHeigt = m_cfgForm.GetValue("lap_Esm", "80");

            lap_Esm.ItemHeight = new GridLength(Int32.Parse(sHeigt), GridUnitType.Pixel);
            this.m_EsmH = sHeigt;
            if (m_cfgForm.GetValue("lap_Esm_Hidden", "1") == "1")
            {
                lap_Esm.AutoHidden = true;
            }
            else
            {
                lap_Esm.AutoHidden = false;
            }
        }
        private void dockFindSetting_11st()
        {
            string sHeigt = string.Empty;
            // Same pattern, with a 90-pixel default.
            sHeigt = m_cfgForm.GetValue("lap_11st", "90");

            lap_11st.ItemHeight = new GridLength(Int32.Parse(sHeigt), GridUnitType.Pixel);
            this.m_11stH = sHeigt;
            if (m_cfgForm.GetValue("lap_11st_Hidden", "1") == "1")
            {
                lap_11st.AutoHidden = true;
            }
            else
            {
                lap_11st.AutoHidden = false;
            }
        }
        private void dockFindSetting_Interpark()
        {
            string sHeigt = string.Empty;
            // Same pattern, with an 80-pixel default.
            sHeigt = m_cfgForm.GetValue("lap_Interpark", "80");

            lap_Interpark.ItemHeight = new GridLength(Int32.Parse(sHeigt), GridUnitType.Pixel);
            this.m_InterparkH = sHeigt;
            if (m_cfgForm.GetValue("lap_Interpark_Hidden", "1") == "1")
            {
                lap_Interpark.AutoHidden = true;
            }
            else
            {
                lap_Interpark.AutoHidden = false;
            }
        }
        private void dockFindSetting_Coupang()
        {
            string sHeigt = string.Empty;
            // Same pattern, with a 95-pixel default.
            sHeigt = m_cfgForm.GetValue("lap_Coupang", "95");

            lap_Coupang.ItemHeight = new GridLength(Int32.Parse(sHeigt), GridUnitType.Pixel);
            this.m_CoupangH = sHeigt;
            if (m_cfgForm.GetValue("lap_Coupang_Hidden", "1") == "1")
            {
                lap_Coupang.AutoHidden = true;
            }
            else
            {
                lap_Coupang.AutoHidden = false;
            }
        }
        private void dockFindSetting_Obrora()
        {
            string sHeigt = string.Empty;
            // Same pattern, with an 80-pixel default.
            sHeigt = m_cfgForm.GetValue("lap_Obrora", "80");

            lap_Obrora.ItemHeight = new GridLength(Int32.Parse(sHeigt), GridUnitType.Pixel);
            this.m_ObroraH = sHeigt;
            if (m_cfgForm.GetValue("lap_Obrora_Hidden", "1") == "1")
            {
                lap_Obrora.AutoHidden = true;
            }
            else
            {
                lap_Obrora.AutoHidden = false;
            }
        }
        private void CloseDockSetting()
        {
            // The cast to int truncates, so a height of 95.6 is stored as "95". This keeps the
            // value readable by Int32.Parse in dockFindSetting_* on the next load.
            m_cfgForm.SetValue("lap_Naver", ((int)lap_Naver.ItemHeight.Value).ToString());
            m_cfgForm.SetValue("lap_Esm", ((int)lap_Esm.ItemHeight.Value).ToString());
            m_cfgForm.SetValue("lap_11st", ((int)lap_11st.ItemHeight.Value).ToString());
            m_cfgForm.SetValue("lap_Interpark", ((int)lap_Interpark.ItemHeight.Value).ToString());
            m_cfgForm.SetValue("lap_Coupang", ((int)lap_Coupang.ItemHeight.Value).ToString());
            m_cfgForm.SetValue("lap_Obrora", ((int)lap_Obrora.ItemHeight.Value).ToString());

            // Hidden flags are stored as "1" or "0", the values dockFindSetting_* compares
            // against.
            if (lap_Naver.AutoHidden)
            {
                m_cfgForm.SetValue("lap_Naver_Hidden", "1");
            }
            else
            {
                m_cfgForm.SetValue("lap_Naver_Hidden", "0");
            }
            if (lap_Esm.AutoHidden)
            {
                m_cfgForm.SetValue("lap_Esm_Hidden", "1");
            }
            else
            {
                m_cfgForm.SetValue("lap_Esm_Hidden", "0");
            }
            if (lap_11st.AutoHidden)
            {
                m_cfgForm.SetValue("lap_11st_Hidden", "1");
            }
            else
            {
                m_cfgForm.SetValue("lap_11st_Hidden", "0");
            }
            if (lap_Interpark.AutoHidden)
            {
                m_cfgForm.SetValue("lap_Interpark_Hidden", "1");
            }
            else
            {
                m_cfgForm.SetValue("lap_Interpark_Hidden", "0");
            }
            if (lap_Coupang.AutoHidden)
            {
                m_cfgForm.SetValue("lap_Coupang_Hidden", "1");
            }
            else
            {
                m_cfgForm.SetValue("lap_Coupang_Hidden", "0");
            }
            if (lap_Obrora.AutoHidden)
            {
                m_cfgForm.SetValue("lap_Obrora_Hidden", "1");
            }
            else
            {
                m_cfgForm.SetValue("lap_Obrora_Hidden", "0");
            }
        }
        #endregion

        ///==============================================================================================================
        #region QueryBtn...
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // F5 also reaches this line through ControlsUtil.PerformClick(btnQuery).
            RefreshSheet_Main();
        }

        private void RefreshSheet_Main()
        {
            // All eight table fields are reset before dispatch, whichever site is queried. Grids
            // keep their current ItemsSource; only these references are dropped.
            m_dtTable_Naver1 = null;
            m_dtTable_Naver2 = null;
            m_dtTable_Esm = null;
            m_dtTable_11st = null;
            m_dtTable_Interpark = null;
            m_dtTable_Coupang_Prod = null;
            m_dtTable_Coupang_Call = null;
            m_dtTable_Obrora = null;

            // Categories 1, 3 and 6 run a fetch; 2, 4 and 5 show a "not ready yet" message. With 0
            // or any other value, for example when the selected tab has an empty Tag, the query
            // does nothing.
            switch (this.i_SiteCatKey)
            {
                case 1:
                    RefreshSheet_Naver();
                        break;
                case 2:
                    MessageBox.Show("준비중입니다...", "확인");
                        break;
                case 3:
                    RefreshSheet_11st();
                        break;
                case 4:
                    MessageBox.Show("준비중입니다...", "확인");
                        break;
                case 5:
                    MessageBox.Show("준비중입니다...", "확인");
                        break;
                case 6:
                    RefreshSheet_Coupang();
                        break;
            }
        }
        //네이버 스마트 계약정보 Refresh
        private void RefreshSheet_Naver()
        {
            // Naver fetches need a marketplace key. A value of 0 means no tab or store has
            // supplied one.
            if (this.i_OmKey == 0)
            {
                MessageBox.Show("오픈마켓 key값을 가져오지 못하였습니다.\n설정을 확인하여 주십시오.", "확인");
                return;
            }

            // The product-inquiry view runs only when T1 is checked. Otherwise the
            // customer-inquiry query runs, including when neither radio is checked.
            if (rdoNaver_T1.IsChecked == true)
            {
                RefreshSheet_Naver1();
            }
            else
            {
                RefreshSheet_Naver2();
            }
        }
        private void RefreshSheet_Naver1()
        {
            m_dtTable_Naver1 = null;
            //네이버 클래스 호출
            m_dtTable_Naver1 = m_modNaverApi.NaverProductInquirySearch(GVar.Db, dtpDate_Naver.Text1, dtpDate_Naver.Text2, true, true, this.i_OmKey);

            // If the call returns null, the grid keeps its previous ItemsSource and no message
            // appears.
            if (m_dtTable_Naver1 != null)
            {
                // questionId is made the table's key before binding. SaveWindowHandler case 0
                // later writes dialog results into this same table.
                GVar.Db.CreateTablePrimaryKey(m_dtTable_Naver1, "questionId");
                dataGrid_Naver1.ItemsSource = m_dtTable_Naver1;

                // An empty result still replaces the grid's source. The floating message then
                // explains the empty grid and focus moves to it.
                if (m_dtTable_Naver1.Rows.Count == 0)
                {
                    FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
                    dataGrid_Naver1.View.Focus();
                }
            }
        }
        private void RefreshSheet_Naver2()
        {
            m_dtTable_Naver2 = null;

            // The query range may be at most three months. If it starts on the 10th and ends on
            // the 10th three months later, the span is 0 and the query runs; one day later the
            // span is 1 and Str05008 is shown.
            TimeSpan oSpan = (dtpDate_Naver.SelectedDate2.Date - dtpDate_Naver.SelectedDate1.Date.AddMonths(3));
            if (oSpan.TotalDays > 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str05008);
                return;
            }

            //네이버 클래스 호출
            m_dtTable_Naver2 = m_modNaverApi.NaverCustomerInquirySearch(GVar.Db, dtpDate_Naver.Text1, dtpDate_Naver.Text2, true, true, this.i_OmKey);

            if (m_dtTable_Naver2 != null)
            {
                // Customer inquiries are keyed on inquiryNo, matching what SaveWindowHandler case
                // 1 writes back into.
                GVar.Db.CreateTablePrimaryKey(m_dtTable_Naver2, "inquiryNo");
                dataGrid_Naver2.ItemsSource = m_dtTable_Naver2;

                if (m_dtTable_Naver2.Rows.Count == 0)
                {
                    FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
                    dataGrid_Naver2.View.Focus();
                }
            }
        }
        //11번가 상품문의목록 Refresh
        private void RefreshSheet_11st()
        {
            // The table field is cleared before the guards, so a failed check also leaves it null.
            m_dtTable_11st = null;

            if (this.i_OmKey == 0)
            {
                MessageBox.Show("오픈마켓 key값을 가져오지 못하였습니다.\n설정을 확인하여 주십시오.", "확인");
                return;
            }

            // Set11stKeyTable leaves this null when the tab Tag was not an integer or the 11st tab
            // was not shown for this office.
            if (this.dataTable_11st_Key == null)
            {
                MessageBox.Show("오픈마켓 key값을 가져오지 못하였습니다.\n설정을 확인하여 주십시오.", "확인");
                return;
            }

            if (this.dataTable_11st_Key.Rows.Count == 0)
            {
                MessageBox.Show("오픈마켓 key값을 가져오지 못하였습니다.\n설정을 확인하여 주십시오.", "확인");
                return;
            }

            // Only key2 of the first row is used. An empty key2 stops the query, since it is the
            // first argument to ProductQnASelect_11st.
            if (this.dataTable_11st_Key.Rows[0]["key2"].ToString() == "")
            {
                MessageBox.Show("오픈마켓 key값을 가져오지 못하였습니다.\n설정을 확인하여 주십시오.", "확인");
                return;
            }

            // Unlike the Naver fetches, the grid is emptied before the call, so a null result
            // leaves it blank rather than showing old rows.
            dataGrid_11st.ItemsSource = null;

            // The 11st call takes dates as eight-digit yyyyMMdd strings with no separators.
            string sStartDate = dtpDate_11st.SelectedDate1.ToString("yyyyMMdd");
            string sEndDate = dtpDate_11st.SelectedDate2.ToString("yyyyMMdd");
            // The status code is the combo's selected index padded to two digits: index 0 gives
            // "00" and 3 gives "03". With no selection, -1 is already two characters, so "-1" is
            // sent unchanged.
            m_dtTable_11st = BaseClasses.Mod11STMarketApi.ProductQnASelect_11st(this.dataTable_11st_Key.Rows[0]["key2"].ToString(), sStartDate, sEndDate, cmbStatus.SelectedIndex.ToString().PadLeft(2, '0'));

            if (m_dtTable_11st != null)
            {
                // brdInfoNo becomes the key, matching SaveWindowHandler case 3.
                GVar.Db.CreateTablePrimaryKey(m_dtTable_11st, "brdInfoNo");
                dataGrid_11st.ItemsSource = m_dtTable_11st;

                if (m_dtTable_11st.Rows.Count == 0)
                {
                    FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
                    dataGrid_11st.View.Focus();
                }
            }
        }

        #endregion

        private void cmbOfficeCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selection with no removed item, such as the first selection made while filling the
            // combo, is ignored. Window_Loaded calls SetTabDock itself, so it doesn't run twice at
            // load.
            if (e.RemovedItems.Count == 0)
                return;

            SetTabDock();
        }
        private void SetTabDock()
        {
            // Every tab and dock panel is hidden first, and its Tag reset, so only marketplaces
            // listed for the newly chosen office reappear.
            ClearTabDock();

            //로그인 사용자 지점의 오픈마켓 전체 리스트
            DataTable dtList = OfficesTable.GetOmSiteKeyDataTable(int.Parse(cmbOfficeCategory.SelectedValue.ToString())).Copy();
            if (dtList.Rows.Count > 0)
            {
                // Clearing the selection first means that selecting any tab below raises
                // SelectionChanged, even if it is the tab that was already selected.
                myTabCtrl.SelectedIndex = -1;

                // The first row's omcode names the tab to select. Only cases 1, 3 and 6 compare
                // against it, so if the first row is ESM or Interpark, no tab is selected in the
                // loop and the fallback below applies.
                int i_TmpOmcode = GMod.ConvertToInt(dtList.Rows[0]["omcode"].ToString());  //탭

                //활성안된 오픈마켓 제외 시키기...
                foreach (DataRow row in dtList.Rows)
                {
                    // Rows whose omcode is not 1, 2, 3, 4 or 6 match no case and are skipped, so
                    // TabObrora always stays collapsed here. A non-numeric omcode makes int.Parse
                    // throw.
                    int i_Omcode = int.Parse(row["omcode"].ToString());
                    switch (i_Omcode)
                    {
                        case 1:     //네이버 스마트
                            this.TabNaver.Visibility = Visibility.Visible;
                            this.dckNaver.Visibility = Visibility.Visible;
                            // The Tag holds the om_sitekey code as text, which TabChanged turns
                            // into i_OmKey. If two rows share an omcode, the later row's code
                            // overwrites the earlier one.
                            this.TabNaver.Tag = row["code"].ToString();
                            
                            if (i_TmpOmcode == i_Omcode)
                            {
                                myTabCtrl.SelectedItem = TabNaver;
                            }
                            break;
                        case 2:     //ESM옥션2.0
                            this.TabEsm.Visibility = Visibility.Visible;
                            this.dckEsm.Visibility = Visibility.Visible;
                            this.TabEsm.Tag = row["code"].ToString();
                            break;
                        case 3:     //11번가
                            this.Tab11st.Visibility = Visibility.Visible;
                            this.dck11st.Visibility = Visibility.Visible;
                            this.Tab11st.Tag = row["code"].ToString();
                            // The 11st key row is loaded as soon as the tab is shown, so
                            // RefreshSheet_11st can check it without another lookup.
                            if (this.Tab11st.Tag.ToString() != "")
                            {
                                Set11stKeyTable(this.Tab11st.Tag.ToString());

                            }

                            if (i_TmpOmcode == i_Omcode)
                            {
                                myTabCtrl.SelectedItem = Tab11st;
                            }

                            break;
                        case 4:     //Interpark
                            this.TabInterpark.Visibility = Visibility.Visible;
                            this.dckInterpark.Visibility = Visibility.Visible;
                            this.TabInterpark.Tag = row["code"].ToString();
                            break;
                        case 6:     //쿠팡Wing
                            this.TabCoupang.Visibility = Visibility.Visible;
                            this.dckCoupang.Visibility = Visibility.Visible;
                            this.TabCoupang.Tag = row["code"].ToString();
                            
                            if (i_TmpOmcode == i_Omcode)
                            {
                                myTabCtrl.SelectedItem = TabCoupang;
                            }

                            break;
                    }
                }

                // 탭이 선택되지 않았다면 강제 첫번째 탭풀기
                if (myTabCtrl.SelectedItem == null)
                {
                    myTabCtrl.SelectedIndex = 0;
                }
            }
        }
        //탭 감추기
        private void ClearTabDock()
        {
            this.TabNaver.Visibility = Visibility.Collapsed;
            this.dckNaver.Visibility = Visibility.Collapsed;
            this.TabNaver.Tag = string.Empty;

            this.TabEsm.Visibility = Visibility.Collapsed;
            this.dckEsm.Visibility = Visibility.Collapsed;
            this.TabEsm.Tag = string.Empty;

            this.Tab11st.Visibility = Visibility.Collapsed;
            this.dck11st.Visibility = Visibility.Collapsed;
            this.Tab11st.Tag = string.Empty;

            this.TabInterpark.Visibility = Visibility.Collapsed;
            this.dckInterpark.Visibility = Visibility.Collapsed;
            this.TabInterpark.Tag = string.Empty;

            this.TabCoupang.Visibility = Visibility.Collapsed;
            this.dckCoupang.Visibility = Visibility.Collapsed;
            this.TabCoupang.Tag = string.Empty;

            this.TabObrora.Visibility = Visibility.Collapsed;
            this.dckObrora.Visibility = Visibility.Collapsed;
            this.TabObrora.Tag = string.Empty;
        }
        private void myTabCtrl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged is a routed event, so combos and grids inside the tabs raise it
            // here too. Only events from the tab control itself are handled.
            if (!e.Source.Equals(myTabCtrl))
            {
                return;
            }

            // The deselection to -1 made in SetTabDock, and events with no added item, are
            // skipped.
            if (myTabCtrl.SelectedIndex < 0 || e.AddedItems.Count == 0)
            {
                return;
            }

            // TabChanged must run first, because SetTabCtrlSize reads the i_SiteCatKey it sets.
            this.TabChanged();
            this.SetTabCtrlSize();
        }

        private void TabChanged()
        {
            // With a null Tag, neither branch below runs, and the keys keep the values of the
            // previous tab.
            if (myTabCtrl.SelectedItem == null)
                return;

            if (((TabItem)myTabCtrl.SelectedItem).Tag != null)
            {
                if (((TabItem)myTabCtrl.SelectedItem).Tag.ToString() != "")
                {
                    // Tag holds the om_sitekey code set in SetTabDock. ClearTabDock leaves it as
                    // an empty string, which leaves no marketplace key (0).
                    this.i_OmKey = int.Parse(((TabItem)myTabCtrl.SelectedItem).Tag.ToString());
                    // A non-numeric site category from GetSiteInfo makes int.Parse throw.
                    this.i_SiteCatKey = int.Parse(OmSiteKeyTable.GetSiteInfo(this.i_OmKey, 2));
                }
                else
                {
                    this.i_OmKey = 0;
                    this.i_SiteCatKey = 0;
                }
            }
        }
        private void SetTabCtrlSize()
        {
            // These placeholders stay in use for indices 1, 3 and 5, which have no store combo.
            // The fill and visibility changes below then apply to controls that are not part of
            // this window.
            MjComboBox myCmb = new MjComboBox();
            DockPanel myDkp = new DockPanel();

            // The case is chosen by the tab's position, 0 to 5, not by its omcode. The selected
            // header gets 50 pixels of height and the others 30.
            switch (myTabCtrl.SelectedIndex)
            {
                case 0:     //네이버 스마트스토어
                    this.TabNaver.Height = 50;
                    this.TabEsm.Height = 30;
                    this.Tab11st.Height = 30;
                    this.TabInterpark.Height = 30;
                    this.TabCoupang.Height = 30;
                    this.TabObrora.Height = 30;

                    myCmb = this.cmbStoreName_Naver;
                    myDkp = this.dplStoreName_Naver;
                    break;
                case 1:     //ESM
                    this.TabNaver.Height = 30;
                    this.TabEsm.Height = 50;
                    this.Tab11st.Height = 30;
                    this.TabInterpark.Height = 30;
                    this.TabCoupang.Height = 30;
                    this.TabObrora.Height = 30;
                    break;
                case 2:     //11번가
                    this.TabNaver.Height = 30;
                    this.TabEsm.Height = 30;
                    this.Tab11st.Height = 50;
                    this.TabInterpark.Height = 30;
                    this.TabCoupang.Height = 30;
                    this.TabObrora.Height = 30;

                    myCmb = this.cmbStoreName_11st;
                    myDkp = this.dplStoreName_11st;
                    break;
                case 3:     //Interpark
                    this.TabNaver.Height = 30;
                    this.TabEsm.Height = 30;
                    this.Tab11st.Height = 30;
                    this.TabInterpark.Height = 50;
                    this.TabCoupang.Height = 30;
                    this.TabObrora.Height = 30;
                    break;
                case 4:     //쿠팡 WING
                    this.TabNaver.Height = 30;
                    this.TabEsm.Height = 30;
                    this.Tab11st.Height = 30;
                    this.TabInterpark.Height = 30;
                    this.TabCoupang.Height = 50;
                    this.TabObrora.Height = 30;

                    myCmb = this.cmbStoreName_Coupang;
                    myDkp = this.dplStoreName_Coupang;
                    break;
                case 5:     //롯데온
                    this.TabNaver.Height = 30;
                    this.TabEsm.Height = 30;
                    this.Tab11st.Height = 30;
                    this.TabInterpark.Height = 30;
                    this.TabCoupang.Height = 30;
                    this.TabObrora.Height = 50;
                    break;
            }

            // Store lookup needs a known site category. With category 0, the store combo and its
            // panel are left as they were.
            if (this.i_SiteCatKey > 0)
            {
                // The store list is filtered by site category and by the office chosen in
                // cmbOfficeCategory.
                var sData = OmSiteKeyTable.GetFillComboBoxData_StoreName(this.i_SiteCatKey, GMod.ConvertToInt(cmbOfficeCategory.SelectedValue));

                FillComboBoxUtil.Fill(myCmb, sData, FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
                // The store picker panel is shown only when SiteDualChk reports true for this site
                // and office; otherwise it collapses.
                bool bdual = OmSiteKeyTable.SiteDualChk(this.i_SiteCatKey, GMod.ConvertToInt(cmbOfficeCategory.SelectedValue));
                if(bdual)
                {
                    myDkp.Visibility = Visibility.Visible;
                }
                else
                {
                    myDkp.Visibility = Visibility.Collapsed;
                }

                // A preselected store replaces the tab's key. For example, a tab Tag of 12 first
                // gives i_OmKey 12; if the combo then selects 15, i_OmKey becomes 15 and the
                // category is read again for 15.
                if(myCmb.SelectedValue != null)
                {
                    this.i_OmKey = Convert.ToInt32(myCmb.SelectedValue);
                    this.i_SiteCatKey = int.Parse(OmSiteKeyTable.GetSiteInfo(this.i_OmKey, 2));
                }
                
            }
        }

        #region 도킹 메뉴설정...
        private void dockManager_Naver_ShowingMenu(object sender, DevExpress.Xpf.Docking.Base.ShowingMenuEventArgs e)
        {
            // The as cast yields null when the menu is not an ItemContextMenu, which SetMenuState
            // checks for. The other five ShowingMenu handlers do the same.
            DevExpress.Xpf.Docking.ItemContextMenu iMenu = e.Menu as DevExpress.Xpf.Docking.ItemContextMenu;
            SetMenuState(iMenu);

        }
        private void dockManager_Esm_ShowingMenu(object sender, DevExpress.Xpf.Docking.Base.ShowingMenuEventArgs e)
        {
            DevExpress.Xpf.Docking.ItemContextMenu iMenu = e.Menu as DevExpress.Xpf.Docking.ItemContextMenu;
            SetMenuState(iMenu);
        }
        private void dockManager_11st_ShowingMenu(object sender, DevExpress.Xpf.Docking.Base.ShowingMenuEventArgs e)
        {
            DevExpress.Xpf.Docking.ItemContextMenu iMenu = e.Menu as DevExpress.Xpf.Docking.ItemContextMenu;
            SetMenuState(iMenu);
        }
        private void dockManager_Interpark_ShowingMenu(object sender, DevExpress.Xpf.Docking.Base.ShowingMenuEventArgs e)
        {
            DevExpress.Xpf.Docking.ItemContextMenu iMenu = e.Menu as DevExpress.Xpf.Docking.ItemContextMenu;
            SetMenuState(iMenu);
        }
        private void dockManager_Coupang_ShowingMenu(object sender, DevExpress.Xpf.Docking.Base.ShowingMenuEventArgs e)
        {
            DevExpress.Xpf.Docking.ItemContextMenu iMenu = e.Menu as DevExpress.Xpf.Docking.ItemContextMenu;
            SetMenuState(iMenu);

        }
        private void dockManager_Obrora_ShowingMenu(object sender, DevExpress.Xpf.Docking.Base.ShowingMenuEventArgs e)
        {
            DevExpress.Xpf.Docking.ItemContextMenu iMenu = e.Menu as DevExpress.Xpf.Docking.ItemContextMenu;
            SetMenuState(iMenu);
        }
        #endregion

        #region 도킹 메뉴 설정(도킹 크기 설정)...

        /// <summary>
        /// When the Naver panel starts docking, it gets back the last height recorded while it was
        /// visible.
        /// </summary>
        private void dockManager_Naver_DockItemStartDocking(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            if (this.m_NaverH != "")
                lap_Naver.ItemHeight = new GridLength(Int32.Parse(this.m_NaverH), GridUnitType.Pixel);
        }
        private void dockManager_Esm_DockItemStartDocking(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            if (this.m_EsmH != "")
                lap_Esm.ItemHeight = new GridLength(Int32.Parse(this.m_EsmH), GridUnitType.Pixel);
        }
        private void dockManager_11st_DockItemStartDocking(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            if (this.m_11stH != "")
                lap_Esm.ItemHeight = new GridLength(Int32.Parse(this.m_11stH), GridUnitType.Pixel);
        }
        private void dockManager_Interpark_DockItemStartDocking(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            if (this.m_InterparkH != "")
                lap_Esm.ItemHeight = new GridLength(Int32.Parse(this.m_InterparkH), GridUnitType.Pixel);
        }
        private void dockManager_Coupang_DockItemStartDocking(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            if (this.m_CoupangH != "")
                lap_Esm.ItemHeight = new GridLength(Int32.Parse(this.m_CoupangH), GridUnitType.Pixel);
        }
        private void dockManager_Obrora_DockItemStartDocking(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            if (this.m_ObroraH != "")
                lap_Esm.ItemHeight = new GridLength(Int32.Parse(this.m_ObroraH), GridUnitType.Pixel);
        }

        /// <summary>
        /// When the Naver panel is hidden, its height is reset to the last visible height recorded
        /// in m_NaverH.
        /// </summary>
        private void dockManager_Naver_DockItemHidden(object sender, DevExpress.Xpf.Docking.Base.ItemEventArgs e)
        {
            if (this.m_NaverH != "")
                lap_Naver.ItemHeight = new GridLength(Int32.Parse(this.m_NaverH), GridUnitType.Pixel);
        }
        private void dockManager_Esm_DockItemHidden(object sender, DevExpress.Xpf.Docking.Base.ItemEventArgs e)
        {
            if (this.m_EsmH != "")
                lap_Esm.ItemHeight = new GridLength(Int32.Parse(this.m_EsmH), GridUnitType.Pixel);
        }
        private void dockManager_11st_DockItemHidden(object sender, DevExpress.Xpf.Docking.Base.ItemEventArgs e)
        {
            if (this.m_11stH != "")
                lap_Esm.ItemHeight = new GridLength(Int32.Parse(this.m_11stH), GridUnitType.Pixel);
        }
        private void dockManager_Interpark_DockItemHidden(object sender, DevExpress.Xpf.Docking.Base.ItemEventArgs e)
        {
            if (this.m_InterparkH != "")
                lap_Esm.ItemHeight = new GridLength(Int32.Parse(this.m_InterparkH), GridUnitType.Pixel);
        }
        private void dockManager_Coupang_DockItemHidden(object sender, DevExpress.Xpf.Docking.Base.ItemEventArgs e)
        {
            if (this.m_CoupangH != "")
                lap_Esm.ItemHeight = new GridLength(Int32.Parse(this.m_CoupangH), GridUnitType.Pixel);
        }
        private void dockManager_Obrora_DockItemHidden(object sender, DevExpress.Xpf.Docking.Base.ItemEventArgs e)
        {
            if (this.m_ObroraH != "")
                lap_Esm.ItemHeight = new GridLength(Int32.Parse(this.m_ObroraH), GridUnitType.Pixel);
        }
        #endregion

        #region 도킹 브라우저(그리드) 높이설정...
        /// <summary>
        /// Heights are recorded only while the panel is not hidden, so size changes while it is
        /// hidden don't replace the last visible height. A new height of 120.7 is stored as "120".
        /// </summary>
        private void lap_Naver_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.HeightChanged)
            {
                if (lap_Naver.IsHidden == false)
                    this.m_NaverH = ((int)e.NewSize.Height).ToString();
            }
        }
        /// <summary>
        /// Same recording rule for the ESM panel.
        /// </summary>
        private void lap_Esm_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.HeightChanged)
            {
                if (lap_Esm.IsHidden == false)
                    this.m_EsmH = ((int)e.NewSize.Height).ToString();
            }
        }
        /// <summary>
        /// Same recording rule for the 11st panel.
        /// </summary>
        private void lap_11st_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.HeightChanged)
            {
                if (lap_11st.IsHidden == false)
                    this.m_11stH = ((int)e.NewSize.Height).ToString();
            }
        }
        /// <summary>
        /// Same recording rule for the Interpark panel.
        /// </summary>
        private void lap_Interpark_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.HeightChanged)
            {
                if (lap_Interpark.IsHidden == false)
                    this.m_InterparkH = ((int)e.NewSize.Height).ToString();
            }
        }
        /// <summary>
        /// Same recording rule for the Coupang panel.
        /// </summary>
        private void lap_Coupang_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.HeightChanged)
            {
                if (lap_Coupang.IsHidden == false)
                    this.m_CoupangH = ((int)e.NewSize.Height).ToString();
            }
        }
        /// <summary>
        /// Same recording rule for the Obrora panel.
        /// </summary>
        private void lap_Obrora_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.HeightChanged)
            {
                if (lap_Obrora.IsHidden == false)
                    this.m_ObroraH = ((int)e.NewSize.Height).ToString();
            }
        }
        #endregion

        private void SetMenuState(DevExpress.Xpf.Docking.ItemContextMenu _Menu)
        {

            // The menu needs at least four item links, and links 0 and 2 must be BarCheckItemLink.
            // Otherwise the index or the cast throws.
            if (_Menu != null)
            {
                DevExpress.Xpf.Bars.BarCheckItemLink barCheckItemLink1 = new DevExpress.Xpf.Bars.BarCheckItemLink();
                ((DevExpress.Xpf.Bars.BarCheckItemLink)_Menu.ItemMenuInfo.MenuController.Menu.ItemLinks[0]).Item.Content = J3Main.Properties.Resources.Str03182;

                DevExpress.Xpf.Bars.BarCheckItemLink barCheckItemLink2 = new DevExpress.Xpf.Bars.BarCheckItemLink();
                ((DevExpress.Xpf.Bars.BarCheckItemLink)_Menu.ItemMenuInfo.MenuController.Menu.ItemLinks[2]).Item.Content = J3Main.Properties.Resources.Str04496;

                // Links 1 and 3 are hidden, leaving only the two relabelled entries.
                _Menu.ItemMenuInfo.MenuController.Menu.ItemLinks[1].IsVisible = false;
                _Menu.ItemMenuInfo.MenuController.Menu.ItemLinks[3].IsVisible = false;
            }

        }

        ///==============================================================================================================네이버 계약정보 목록...
        #region 네이버계약정보 목록 라디오버튼...
        private void rdoNaver_T1_Click(object sender, RoutedEventArgs e)
        {
            // Both keys are stored as complementary "True"/"False" strings, so InitControls_Naver
            // restores exactly one checked radio.
            m_cfgForm.SetValue("rdoNaver_T1", rdoNaver_T1.IsChecked.ToString());
            if (rdoNaver_T1.IsChecked == true)
            {
                m_cfgForm.SetValue("rdoNaver_T2", "False");
            }
            else
            {
                m_cfgForm.SetValue("rdoNaver_T2", "True");
            }

            Naver_Set_Form();
        }
        private void rdoNaver_T2_Click(object sender, RoutedEventArgs e)
        {
            // Mirror of the T1 handler, with the keys swapped.
            m_cfgForm.SetValue("rdoNaver_T2", rdoNaver_T2.IsChecked.ToString());
            if (rdoNaver_T2.IsChecked == true)
            {
                m_cfgForm.SetValue("rdoNaver_T1", "False");
            }
            else
            {
                m_cfgForm.SetValue("rdoNaver_T1", "True");
            }

            Naver_Set_Form();
        }
        /// <summary>
        /// Star sizing gives the checked view's row all the space ("1*") and the other row 0
        /// pixels, so only one Naver grid is visible. If neither radio is checked, the heights are
        /// unchanged.
        /// </summary>
        private void Naver_Set_Form()
        {
            GridLengthConverter myGridLengthConverter = new GridLengthConverter();
            if (rdoNaver_T1.IsChecked == true)
            {
                rdf_1.Height = (GridLength)myGridLengthConverter.ConvertFromString("1*");
                rdf_2.Height = (GridLength)myGridLengthConverter.ConvertFromString("0");
            }
            if (rdoNaver_T2.IsChecked == true)
            {
                rdf_1.Height = (GridLength)myGridLengthConverter.ConvertFromString("0");
                rdf_2.Height = (GridLength)myGridLengthConverter.ConvertFromString("1*");
            }            
        }


        #endregion

        private void dataGrid_Naver1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            //엔터키
            if (e.Key == Key.Return)
            {
                // Handled stops the grid's own Enter handling, so Enter only opens the answer
                // dialog for the focused row.
                e.Handled = true;

                Save_Answer("1", 0);
            }
        }

        private void dataview_Naver1_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            // Only a left double-click opens the dialog.
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left)
                return;

            Save_Answer("1", 0);
        }

        private void dataGrid_Naver1_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
            if (e.IsGetData)
            {
                // The unbound status column is filled from the boolean "answered" field. A DBNull
                // value leaves the cell as an empty string rather than either label.
                if (e.Column == this.colN1_answered_name)
                {
                    string sAnswered = string.Empty;
                    if (e.GetListSourceFieldValue("answered") != DBNull.Value)
                    {
                        // Convert.ToBoolean accepts bool values, "True"/"False" strings and
                        // numbers, where any nonzero number is true.
                        if (Convert.ToBoolean(e.GetListSourceFieldValue("answered")) == false)
                        {
                            sAnswered = "미처리";
                        }
                        else
                        {
                            sAnswered = "처리";
                        }
                    }

                    e.Value = sAnswered;
                }
            }

        }

        private void dataGrid_Naver2_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            //엔터키
            if (e.Key == Key.Return)
            {
                e.Handled = true;

                // Type 1 sends the dialog to the customer-inquiry grid and its table.
                Save_Answer("1", 1);
            }
        }
        private void dataview_Naver2_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left)
                return;

            Save_Answer("1", 1);
        }

        private void dataGrid_Naver2_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
            if (e.IsGetData)
            {
                // Same mapping as the first Naver grid, for the customer-inquiry column.
                if (e.Column == this.colN2_answered_name)
                {
                    string sAnswered = string.Empty;
                    if (e.GetListSourceFieldValue("answered") != DBNull.Value)
                    {
                        if (Convert.ToBoolean(e.GetListSourceFieldValue("answered")) == false)
                        {
                            sAnswered = "미처리";
                        }
                        else
                        {
                            sAnswered = "처리";
                        }
                    }

                    e.Value = sAnswered;
                }
            }

        }

        private void Save_Answer(string _sSiteType, int _iType = 0)
        {
            // The site type string follows the omcode numbering used in SetTabDock. _iType picks
            // between a site's two grids; 11st ignores it.
            switch (_sSiteType)
            {
                case "1":       //네이버 스마트 스토어
                    if (_iType == 0)
                        Save_Answer_Naver1(_sSiteType);
                    else
                        Save_Answer_Naver2(_sSiteType);
                    break;
                case "2":       //Esm
                    MessageBox.Show("준비중입니다...", "확인");
                    break;
                case "3":       //11번가
                    Save_Answer_11st(_sSiteType);
                    break;
                case "4":       //Interpark
                    MessageBox.Show("준비중입니다...", "확인");
                    break;
                case "5":       //롯데온
                    MessageBox.Show("준비중입니다...", "확인");
                        break;
                case "6":       //쿠팡 Wing...
                    // The Coupang case goes to the overload that takes a grid. The grid is chosen
                    // by _iType, not by the current radio state.
                    if (_iType == 0)
                        Save_Answer(this.dataGrid_Coupang1, 0);
                    else
                        Save_Answer(this.dataGrid_Coupang2, 1);
                    break;
            }
        }
        private void Save_Answer_Naver1(string _sSiteType)
        {
            int focusedHandle = this.dataGrid_Naver1.View.FocusedRowHandle; //(FocusedRowHandle)

            // Negative row handles are not data rows, so with no data row focused, nothing opens.
            if (focusedHandle < 0)
                return;

            DataRow oRow = ((System.Data.DataRowView)dataGrid_Naver1.GetRow(focusedHandle)).Row;

            // Passes the theme, site type and marketplace key to the dialog. The call for the
            // second Naver grid adds a trailing 1.
            OMClaimSaveWindow dlg = new OMClaimSaveWindow(this.sThemeName, _sSiteType, this.i_OmKey);
            dlg.Owner = this.Owner;
            if (oRow != null)
                dlg.m_nRow = oRow;

            // SaveWindowHandler receives a row and a caller type from the dialog. ShowDialog
            // blocks until the dialog closes, and nothing is reloaded here afterwards.
            dlg.CallerHandler = new SaveWindowDelegate_OM(this.SaveWindowHandler);
            dlg.ShowDialog();
        }
        private void Save_Answer_Naver2(string _sSiteType)
        {
            int focusedHandle = this.dataGrid_Naver2.View.FocusedRowHandle; //(FocusedRowHandle)

            if (focusedHandle < 0)
                return;

            DataRow oRow = ((System.Data.DataRowView)dataGrid_Naver2.GetRow(focusedHandle)).Row;

            // Same as Save_Answer_Naver1, but the trailing 1 identifies the customer-inquiry
            // variant.
            OMClaimSaveWindow dlg = new OMClaimSaveWindow(this.sThemeName, _sSiteType, this.i_OmKey, 1);
            dlg.Owner = this.Owner;
            if (oRow != null)
                dlg.m_nRow = oRow;

            dlg.CallerHandler = new SaveWindowDelegate_OM(this.SaveWindowHandler);
            dlg.ShowDialog();
        }

        private void SaveWindowHandler(DataRow _nRow, int _iCallerType)
        {
            // The caller type selects the target table: 0 and 1 for the Naver grids, 3 for 11st,
            // and 6 for Coupang, whose table depends on the current radio. Types 2, 4 and 5 show a
            // message; other values do nothing.
            switch (_iCallerType)
            {
                case 0:     //네이버 그리드1
                    // DataRowOverwrite copies the dialog's row into the table the grid is bound
                    // to, so the grid shows the change without a new query.
                    GVar.Db.DataRowOverwrite(_nRow, m_dtTable_Naver1);
                        break;
                case 1:     //네이버 그리드2
                    GVar.Db.DataRowOverwrite(_nRow, m_dtTable_Naver2);
                        break;
                case 2:     //ESM
                    MessageBox.Show("준비중입니다...", "확인");
                        break;
                case 3:     //11번가
                    GVar.Db.DataRowOverwrite(_nRow, m_dtTable_11st);
                        break;
                case 4:     //Interpark
                    MessageBox.Show("준비중입니다...", "확인");
                        break;
                case 5:     //롯데온
                    MessageBox.Show("준비중입니다...", "확인");
                        break;
                case 6:     //쿠팡 Wing...
                    // The Coupang table is chosen by the radio state when the dialog calls back,
                    // not by the grid the row came from.
                    if (rdoCoupang_T1.IsChecked == true)
                        GVar.Db.DataRowOverwrite(_nRow, m_dtTable_Coupang_Prod);
                    else
                        GVar.Db.DataRowOverwrite(_nRow, m_dtTable_Coupang_Call);
                    break;
            }
        }



        private void Set11stKeyTable(string _sKeyCode)
        {
            // The field is cleared first, so a Tag that is not an integer leaves it null, which
            // RefreshSheet_11st reports as a missing key.
            this.dataTable_11st_Key = null;

            int iKeyCode;
            if (!int.TryParse(_sKeyCode, out iKeyCode))
                return;

            string sQuery = string.Empty;
            sQuery = "SELECT a.code, a.key1, a.key2, a.accesstoken, a.expires_at FROM om_sitekey AS a";
            sQuery += " WHERE";
            // The code is parsed to int and printed back, so only an integer's digits are joined
            // into the query text.
            sQuery += " a.code = " + iKeyCode.ToString();

            // The query also returns key1, the access token and the expiry, but only key2 is read
            // in this control.
            this.dataTable_11st_Key = GVar.Db.GetDataTable(sQuery, true, false);
        }

        private void dataview_11st_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            // Only a left double-click opens the dialog.
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left)
                return;

            Save_Answer("3", 0);
        }
        private void Save_Answer_11st(string _sSiteType)
        {
            int focusedHandle = this.dataGrid_11st.View.FocusedRowHandle; //(FocusedRowHandle)

            // Same flow as Save_Answer_Naver1, reading the focused row of the 11st grid.
            if (focusedHandle < 0)
                return;

            DataRow oRow = ((System.Data.DataRowView)dataGrid_11st.GetRow(focusedHandle)).Row;

            OMClaimSaveWindow dlg = new OMClaimSaveWindow(this.sThemeName, _sSiteType, this.i_OmKey);
            dlg.Owner = this.Owner;
            if (oRow != null)
                dlg.m_nRow = oRow;

            dlg.CallerHandler = new SaveWindowDelegate_OM(this.SaveWindowHandler);
            dlg.ShowDialog();
        }
        #region 쿠팡Wing 계약정보 목록...

        ///==============================================================================================================
        private void InitControls_Coupang()
        {
            // Same restore pattern as InitControls_Naver, using the rdoCoupang_* keys.
            dtpDate_Coupang.ToDay();

            if (m_cfgForm.GetValue("rdoCoupang_T1", false.ToString()) == true.ToString())
            {
                rdoCoupang_T1.IsChecked = true;
            }
            if (m_cfgForm.GetValue("rdoCoupang_T2", false.ToString()) == true.ToString())
            {
                rdoCoupang_T2.IsChecked = true;
            }

            Coupang_Set_Form();
        }

        private void Coupang_Set_Form()
        {
            // Each radio shows its own grid and filter controls. If neither radio is checked, both
            // grids and all three filter panels collapse.
            dataGrid_Coupang1.Visibility = (rdoCoupang_T1.IsChecked == true) ? Visibility.Visible : Visibility.Collapsed;  //상품문의
            dataGrid_Coupang2.Visibility = (rdoCoupang_T2.IsChecked == true) ? Visibility.Visible : Visibility.Collapsed;  //고객센터문의

            dpProductStatus_Coupang.Visibility = (rdoCoupang_T1.IsChecked == true) ? Visibility.Visible : Visibility.Collapsed;  //상품문의 콤보박스
            dpCallCenterStatus_Coupang.Visibility = (rdoCoupang_T2.IsChecked == true) ? Visibility.Visible : Visibility.Collapsed;  //고객센터 콤보박스
            dpCallCenterOrderId_Coupang.Visibility = (rdoCoupang_T2.IsChecked == true) ? Visibility.Visible : Visibility.Collapsed;  //고객센터 상품번호
        }

        private void InitSpread_Coupang()
        {
            dataGrid_Coupang1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW | MjDataGrid.MjDataGridStyle.GRID_LAYOUT_CHANGER);
            dataGrid_Coupang2.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW | MjDataGrid.MjDataGridStyle.GRID_LAYOUT_CHANGER);

            // Both status combos are filled from fixed code lists, with no blank top item, so a
            // value is normally selected before a query.
            FillComboBoxUtil.Fill(this.cmbStatus_Coupang1, OmSiteKeyTable.GetFillComboBoxData_Code(6, 52), FillComboBoxUtil.TopItemType.NONE);
            FillComboBoxUtil.Fill(this.cmbStatus_Coupang2, OmSiteKeyTable.GetFillComboBoxData_Code(6, 53), FillComboBoxUtil.TopItemType.NONE);
        }

        private void rdoCoupang_T1_Click(object sender, RoutedEventArgs e)
        {
            // Both keys are saved as complementary strings, as for the Naver radios.
            m_cfgForm.SetValue("rdoCoupang_T1", rdoCoupang_T1.IsChecked.ToString());
            if (rdoCoupang_T1.IsChecked == true)
            {
                m_cfgForm.SetValue("rdoCoupang_T2", "False");
            }
            else
            {
                m_cfgForm.SetValue("rdoCoupang_T2", "True");
            }
            // Switching views drops both Coupang tables so SaveWindowHandler has no stale target.
            // The grids keep their current ItemsSource.
            this.m_dtTable_Coupang_Prod = null;
            this.m_dtTable_Coupang_Call = null;
            Coupang_Set_Form();
        }

        private void rdoCoupang_T2_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("rdoCoupang_T2", rdoCoupang_T2.IsChecked.ToString());
            if (rdoCoupang_T2.IsChecked == true)
            {
                m_cfgForm.SetValue("rdoCoupang_T1", "False");
            }
            else
            {
                m_cfgForm.SetValue("rdoCoupang_T1", "True");
            }
            this.m_dtTable_Coupang_Prod = null;
            this.m_dtTable_Coupang_Call = null;
            Coupang_Set_Form();
        }

        private void RefreshSheet_Coupang()
        {
            // The Coupang fetch checks the site category rather than i_OmKey, so it runs only when
            // the active key resolved to category 6.
            if (this.i_SiteCatKey != 6)
            {
                MessageBox.Show("오픈마켓 key값을 가져오지 못하였습니다.\n설정을 확인하여 주십시오.", "확인");
                return;
            }

            if (rdoCoupang_T1.IsChecked == true)
            {
                RefreshSheet_Coupang_Prod();
            }
            else
            {
                RefreshSheet_Coupang_CallCenter();
            }
        }
        private void RefreshSheet_Coupang_Prod()
        {
            // The range may cover at most seven days. If it starts on day 1 and ends on day 7, the
            // span is 0 and the query runs; ending on day 8 gives 1 and is rejected.
            TimeSpan oSpan = (dtpDate_Coupang.SelectedDate2.Date - dtpDate_Coupang.SelectedDate1.Date.AddDays(6));
            if (oSpan.TotalDays > 0)
            {
                MsgBox.ShowInformation("조회기간은 7일이 최대입니다.");
                return;
            }

            if (m_dtTable_Coupang_Prod != null)
            {
                // The previous result is disposed before paging builds a new one.
                m_dtTable_Coupang_Prod.Dispose();
                m_dtTable_Coupang_Prod = null;
            }

            // SelectedValue must not be null here, or ToString throws before the wait dialog
            // opens.
            string sStatus = cmbStatus_Coupang1.SelectedValue.ToString();

            int iPageNum = 1;
            int iTotalPageCount = 1;

            WaitDialog dlg = new WaitDialog(Owner, "문의 조회중...");

            try
            {
                do
                {
                    // Each call returns one page and updates iTotalPageCount through the out
                    // parameter, so the loop bound follows the latest response. With a total of 3,
                    // pages 1, 2 and 3 are requested.
                    DataTable dt = m_modCoupangApi.ProductInquiriesSearch(GVar.Db, false, this.i_OmKey, iPageNum, out iTotalPageCount, sStatus, dtpDate_Coupang.SelectedDate1.Date, dtpDate_Coupang.SelectedDate2.Date);
                    // A total of 0 stops paging at once. On the first call this leaves the table
                    // null, which is reported below as no rows.
                    if (iTotalPageCount == 0)
                    {
                        break;
                    }


                    if (m_dtTable_Coupang_Prod == null)
                    {
                        // The first page's table is kept as the result, so its columns define the
                        // layout. Later pages are copied row by row with ItemArray, which needs
                        // the same column order.
                        m_dtTable_Coupang_Prod = dt;
                    }
                    else
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            DataRow nRow = m_dtTable_Coupang_Prod.NewRow();
                            nRow.ItemArray = dt.Rows[i].ItemArray;
                            m_dtTable_Coupang_Prod.Rows.Add(nRow);
                        }
                    }

                    iPageNum = iPageNum + 1;
                    
                }
                while (iPageNum <= iTotalPageCount);

                // An empty result is raised as an exception so the catch block shows it with the
                // same message box as API errors.
                if (m_dtTable_Coupang_Prod == null || m_dtTable_Coupang_Prod.Rows.Count == 0)
                {
                    throw new Exception(Properties.Resources.MSG_ROWS_ZERO);
                }

                // The inquiryId key is set only after all pages are merged.
                GVar.Db.CreateTablePrimaryKey(m_dtTable_Coupang_Prod, "inquiryId");
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
            finally
            {
                // The wait dialog closes whether paging succeeds, finds nothing or throws.
                dlg.Close();
            }

            // The grid is rebound even after an error. A null table empties it, and a table left
            // by an exception is shown as it stands.
            dataGrid_Coupang1.ItemsSource = m_dtTable_Coupang_Prod;
            dataGrid_Coupang1.View.Focus();
        }

        private void RefreshSheet_Coupang_CallCenter()
        {
            // Same seven-day limit as the product-inquiry query.
            TimeSpan oSpan = (dtpDate_Coupang.SelectedDate2.Date - dtpDate_Coupang.SelectedDate1.Date.AddDays(6));
            if (oSpan.TotalDays > 0)
            {
                MsgBox.ShowInformation("조회기간은 7일이 최대입니다.");
                return;
            }

            if (m_dtTable_Coupang_Call != null)
            {
                m_dtTable_Coupang_Call.Dispose();
                m_dtTable_Coupang_Call = null;
            }

            string sStatus = cmbStatus_Coupang2.SelectedValue.ToString();

            // An order id of 0 is sent as -1. The same happens whenever ConvertToLong yields 0 for
            // the text box.
            long lOrderId = GMod.ConvertToLong(txtOrderId_Coupang.Text);
            if (lOrderId == 0)
                lOrderId = -1;

            int iPageNum = 1;
            int iTotalPageCount = 1;

            WaitDialog dlg = new WaitDialog(Owner, "문의 조회중...");

            try
            {
                do
                {
                    // Same paging and merging as RefreshSheet_Coupang_Prod, with the order id as
                    // an extra filter.
                    DataTable dt = m_modCoupangApi.CallCenterInquiriesSearch(GVar.Db, false, this.i_OmKey, iPageNum, out iTotalPageCount, sStatus, dtpDate_Coupang.SelectedDate1.Date, dtpDate_Coupang.SelectedDate2.Date, lOrderId);
                    if (iTotalPageCount == 0)
                    {
                        break;
                    }


                    if (m_dtTable_Coupang_Call == null)
                    {
                        m_dtTable_Coupang_Call = dt;
                    }
                    else
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            DataRow nRow = m_dtTable_Coupang_Call.NewRow();
                            nRow.ItemArray = dt.Rows[i].ItemArray;
                            m_dtTable_Coupang_Call.Rows.Add(nRow);
                        }
                    }

                    iPageNum = iPageNum + 1;
                    
                }
                while (iPageNum <= iTotalPageCount);

                if (m_dtTable_Coupang_Call == null || m_dtTable_Coupang_Call.Rows.Count == 0)
                {
                    throw new Exception(Properties.Resources.MSG_ROWS_ZERO);
                }

                // Customer-centre inquiries are also keyed on inquiryId.
                GVar.Db.CreateTablePrimaryKey(m_dtTable_Coupang_Call, "inquiryId");
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
            finally
            {
                dlg.Close();
            }

            // As in the product query, the grid is rebound whatever the outcome.
            dataGrid_Coupang2.ItemsSource = m_dtTable_Coupang_Call;
            dataGrid_Coupang2.View.Focus();
        }

        #endregion

        private void dataview_Coupang_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            // Unlike the other grids, any mouse button's double-click opens the dialog here.
            Save_Answer("6", 0);
        }
        private void dataview_Coupang2_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            // Type 1 selects the second Coupang grid.
            Save_Answer("6", 1);
        }

        private void Save_Answer(MjDataGrid _dataGrid, int _iType)
        {
            int focusedHandle = _dataGrid.View.FocusedRowHandle; //(FocusedRowHandle)

            // Negative row handles are not data rows, so nothing opens.
            if (focusedHandle < 0)
                return;

            DataRow oRow = ((System.Data.DataRowView)_dataGrid.GetRow(focusedHandle)).Row;

            // The site type sent to the dialog is the current site category as text, and _iType is
            // passed through.
            OMClaimSaveWindow dlg = new OMClaimSaveWindow(this.sThemeName, this.i_SiteCatKey.ToString(), this.i_OmKey, _iType);
            dlg.Owner = this.Owner;
            if (oRow != null)
                dlg.m_nRow = oRow;

            dlg.CallerHandler = new SaveWindowDelegate_OM(this.SaveWindowHandler);
            // When the dialog returns true for a Coupang site, the current view is queried again
            // in full. That reload replaces any row SaveWindowHandler wrote back during the
            // dialog.
            if (dlg.ShowDialog() == true)
            {
                //저장후에 재조회...
                if(this.i_SiteCatKey == 6)
                {
                    if(this.rdoCoupang_T1.IsChecked == true)
                    {
                        RefreshSheet_Coupang_Prod();
                    }
                    else
                    {
                        RefreshSheet_Coupang_CallCenter();
                    }
                }

            }
        }

        private void cmbStoreName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selection made while filling the combo has no removed item and is ignored,
            // because SetTabCtrlSize already set the key.
            if (e.RemovedItems.Count == 0)
                return;

            MjComboBox cmb = sender as MjComboBox;
            if (cmb != null)
            {
                if (cmb.SelectedValue != null)
                {
                    // Only the marketplace key changes. i_SiteCatKey keeps the value set when the
                    // tab was selected.
                    this.i_OmKey = Convert.ToInt32(cmb.SelectedValue);
                }
            }
        }
    }
}

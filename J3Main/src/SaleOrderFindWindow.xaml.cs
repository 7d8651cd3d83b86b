/*
 * Searches sale or purchase orders in a WPF window. It builds SQL from the filter controls, lists
 * one row per matching order in dataGrid1, and shows the focused order's lines in dataGrid2. The
 * constructor fixes the mode-dependent table names and lock table. Window_Loaded runs
 * InitControls, which configures both grids and then calls InitFormConfig, and
 * Window_ContentRendered runs the first search. RefreshSheet and RefreshSheet2_1 share
 * AddDetailConditions, so the line-status checkboxes, detail remark and product filters narrow
 * both the order list and the line list. Filters, splitter heights and grid layouts are written to
 * m_cfgForm on Closing and restored on the next open, while bulk delete, date change and print act
 * on the selected master rows.
 */
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Linq;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
using J3Main.Properties;
using System.Drawing.Printing;

namespace J3Main
{
    /// <summary>
    /// SaleOrderFindWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleOrderFindWindow : Window
    {
        /// <summary>
        /// 거래처 검색 시 마지막 조건값을 유지하기 위해 정의
        /// </summary>
        private class LastCondition
        {
            /// <summary>시작일자</summary>
            public DateTime date1;
            /// <summary>종료일자</summary>
            public DateTime date2;

            /// <summary>
            /// Only date1 serves as the "nothing stored yet" marker. date2 keeps its default value
            /// until Window_Closing overwrites both dates together.
            /// </summary>
            public LastCondition()
            {
                // MinValue marks that no dates have been stored yet. InitFormConfig then applies
                // the default term instead.
                date1 = DateTime.MinValue;
            }
        }
        /// <summary>
        /// 거래처 검색 시 마지막 조건값을 유지하기 위한 변수
        /// </summary>
        private static Dictionary<string, LastCondition> m_lastConditions = new Dictionary<string, LastCondition>();
        /// <summary>
        /// 거래처 검색 시 마지막 조건값을 유지하기 위한 변수
        /// </summary>
        private LastCondition m_lastCondition;
        /// <summary>
        /// Written next to the splitter heights on Closing and compared in InitFormConfig. Stored
        /// heights are applied only while the saved text equals this constant, so every saved
        /// height belongs to one layout.
        /// </summary>
        private const string GRID1_GRIDSPLITTER_VERSION = "1";
        /// <summary>
        /// Set once in the constructor: buy_ord_m for BUY and sale_ord_m for every other mode. The
        /// master query, the duplicate check and the print-flag UPDATE all read it, so they always
        /// target the same table.
        /// </summary>
        private readonly string MST_TABLE_NAME;
        /// <summary>
        /// Detail table paired with MST_TABLE_NAME: buy_ord_d for BUY, sale_ord_d otherwise. It is
        /// joined on midx in the master query and queried alone for the line grid and bulk deletes.
        /// </summary>
        private readonly string DET_TABLE_NAME;
        /// <summary>선택된 마스터 조회 결과의 테이블</summary>
        private DataTable m_dtMast;
        /// <summary>헤더 조회 결과의 테이블</summary>
        private DataTable m_dtDet;
        /// <summary>사용 모드 (SALE:판매 BUY:매입)</summary>
        private BizMode m_bizMode;
        /// <summary>호출시 전달받은 거래처 코드. 0보다 크면 그 값을 조건으로 삼고 0이면 미사용</summary>
        private int m_parmCustCode;
        /// <summary>이 화면의 설정값</summary>
        private IConfigManager m_cfgForm;
        /// <summary>이 화면의 그리드 설정값</summary>
        private IConfigManager m_cfgGrid;
        /// <summary>자료 일괄삭제 시 세부 내역을 삭제하기 위한 객체</summary>
        private SaleOrderDetTable m_dbDet;
        /// <summary>미완납수주,일부출고수주,출고완료수주 체크박스들의 모음</summary>
        private CheckBox[] m_chkOutTypes;
        /// <summary>수발주 입력 화면의 설정값</summary>
        private IConfigManager saleOrdForm;
        /// <summary>잠금 관리를 위한 클래스 객체</summary>
        private CustomerLockTable m_dbLock;
        /// <summary>잠금권한 Class에서 오류내역을 저장하기 위하 임시 Data Table</summary>
        private DataTable m_dtTable_Err;
        /// <summary>거래처별 잠금 사용 여부</summary>
        private bool m_bOptLock;
        /// <summary>고객 타입(0:전체,1:내수,2:해외)</summary>
        private int m_iCustType;
        /// <summary>반품 조회 여부</summary>
        private bool m_bFindReturnYn = false;
        /// <summary>주문서 구분(0:전체,1:일반도어,2:이형도어)</summary>
        private int m_iBelnenorType;
        /// <summary>매장전용 출고 장소(0:기본, 1:스토어쉐어)</summary>
        private int m_iLoadPlaceScode;
        /// <summary>
        /// 이 창에서 선택한 마스터 인덱스의 결과값. 읽기 실패 등이면 -1이다.
        /// </summary>
        public int ResultMasterIdx { get; private set; }

        /// <param name="bizMode">사용모드</param>
        public SaleOrderFindWindow(BizMode _bizMode)
            : this(_bizMode, 0, 0, false)
        {
            
        }

        /// <param name="bizMode">사용모드</param>
        /// <param name="_customerCode">초기에 전달받을 거래처 코드</param>
        public SaleOrderFindWindow(BizMode _bizMode, int _customerCode, int _iCustType = 0, bool _bFindReturnYn = false)
        {
            // Runs before anything else because the constructor touches backPanel further down,
            // and named controls exist only after the XAML is loaded.
            InitializeComponent();

            // -1 stays the result unless DataSelect runs while the window is modal and stores the
            // chosen midx. A caller that reads it after a cancel therefore sees -1.
            this.ResultMasterIdx = -1;

            m_bizMode = _bizMode;

            // m_iCustType drives the customer-type filter in RefreshSheet, where 1 and 2 add a
            // condition and other values add none. It also decides which BUY entry panel
            // DataSelect reloads with the AddonAllalor flag.
            m_iCustType = _iCustType;
            // The order-sheet type is taken from the same argument as the customer type.
            m_iBelnenorType = _iCustType;
            // Return-search mode changes the panel colour and forces returnyn_allalor = 0 in the
            // query. It also keeps checkbox multi-select off in InitSpread and makes DataSelect
            // refuse orders that already have returns.
            m_bFindReturnYn = _bFindReturnYn;

            // Only BUY sets a title from resources. Every other mode keeps the title given in the
            // XAML.
            if (m_bizMode == BizMode.BUY)
            {
                this.Title = Properties.Resources.Str04267; //발주 검색
                // The window Name becomes the mode text, for example "BUY", which is what
                // Name-based lookups would see.
                this.Name = BizMode.BUY.ToString();
                MST_TABLE_NAME = "buy_ord_m";
                DET_TABLE_NAME = "buy_ord_d";
                // Each mode uses its own lock kind for customers. The matching per-mode option
                // decides whether CustLockAcqurie checks locks at all.
                m_dbLock = new CustomerLockTable(GVar.Db, LockMode.BUY_ORD);
                m_bOptLock = GVar.ConfigDB.OptCustLock_BuyOrd;
            }
            else
            {
                // Any mode that is not BUY is handled as a sale search, so both the table names
                // and the lock kind fall to the sale side.
                this.Name = BizMode.SALE.ToString();
                MST_TABLE_NAME = "sale_ord_m";
                DET_TABLE_NAME = "sale_ord_d";
                // Return search reuses the BOTH background so it looks different from a plain sale
                // search in the same mode.
                if (m_bFindReturnYn == true)
                {
                    ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BOTH, true);
                }
                else
                {
                    ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE, true);
                }
                m_dbLock = new CustomerLockTable(GVar.Db, LockMode.SALE_ORD);
                m_bOptLock = GVar.ConfigDB.OptCustLock_SaleOrd;
            }
            // A customer code is used as a filter only when it is positive. Otherwise it stays 0,
            // which means unused.
            if (_customerCode > 0)
            {
                m_parmCustCode = _customerCode;
            }
            // m_dbDet deletes detail lines during the F4 bulk delete. It is built with the basic
            // make type whatever the order-sheet type is.
            m_dbDet = new SaleOrderDetTable(GVar.Db, m_bizMode, BelnenorMakeType.BASIC);
            // The key passed includes the mode, for example "SaleOrderFindWindow_SALE". Sale and
            // purchase searches therefore keep separate filter and layout settings.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name + "_" + _bizMode.ToString(), 1);
            // The grid settings are looked up by the form config's ID, so both grids' layouts
            // belong to the same per-mode setting.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // 거래처 검색 시 마지막 조건값을 유지하기 위해 정의
            if (!m_lastConditions.ContainsKey(m_cfgForm.GetID()))
            {
                // m_lastConditions is static. An entry created here outlives this window and is
                // shared by every later window with the same config ID until the process ends.
                m_lastConditions.Add(m_cfgForm.GetID(), new LastCondition());
            }
            // m_lastCondition refers to the shared entry rather than a copy. Dates written on
            // Closing are therefore seen by the next window's InitFormConfig.
            m_lastCondition = m_lastConditions[m_cfgForm.GetID()];
            // saleOrdForm holds the order-entry panel's settings for this mode. Only its
            // delivery-info option is read here, in InitSpread2 and AddDeliveryInfoColumnsDetail.
            saleOrdForm = GMod.GetUserConfig(typeof(SaleOrderSaveUC).Name + "_" + m_bizMode.ToString(), 1);

            //잠금권한으로 인하여 만든data table초기화
            m_dtTable_Err = null;
        }
        #region Form 이벤트
        /// <summary>
        /// WindowLoadedCommon applies the stored window settings first, then InitControls
        /// configures filters and grids. If either returns false, the window closes before the
        /// first search in ContentRendered.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Form 환경 설정을 읽는다.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }
            if (!InitControls())
            {
                this.Close();
                return;
            }
        }

        /// <summary>
        /// The first search runs after the content is rendered, so the grids already exist with
        /// their final columns when the query result is bound.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            RefreshSheet();
            // Form 환경 설정을 읽는다.
            if (Boolean.Parse(m_cfgForm.GetValue("기본커서사용여부", false.ToString())) == true)
            {
                // The stored position indexes seven filter controls, 0 to 6. Any other value
                // leaves focus where WPF placed it.
                switch (GMod.ConvertToInt(m_cfgForm.GetValue("기본커서위치", "0")))
                {
                    case 0: fbCustomer.Focus(); break;
                    case 1: txtMstRemarks.Focus(); break;
                    case 2: txtDetRemarks.Focus(); break;
                    case 3: fbProduct.Focus(); break;
                    case 4: fbEmployee1.Focus(); break;
                    case 5: fbEmployee2.Focus(); break;
                    case 6: txtMstMidx.Focus(); break;
                }
            }
        }

        /// <summary>
        /// Writes the current filters and layout into m_cfgForm so that InitControls and
        /// InitFormConfig can restore them the next time the window opens.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Dates are kept in the static LastCondition only with this option on. InitFormConfig
            // reads them back only under the same option.
            if (m_cfgForm.GetValue("최종검색일유지", "False") == "True")
            {
                m_lastCondition.date1 = termDate.SelectedDate1;
                m_lastCondition.date2 = termDate.SelectedDate2;
            }

            // The version is stored with the heights so that InitFormConfig accepts these heights
            // on the next load.
            m_cfgForm.SetValue("grid1.LayoutVer", GRID1_GRIDSPLITTER_VERSION);
            // Heights are saved as plain numbers. InitFormConfig reapplies them as star lengths,
            // so the two grids keep their proportion rather than pixel sizes.
            m_cfgForm.SetValue("grid1.Row[0].Height", grid1.RowDefinitions[0].Height.Value.ToString());
            m_cfgForm.SetValue("grid1.Row[2].Height", grid1.RowDefinitions[2].Height.Value.ToString());

            GMod.WindowClosingCommon(this, m_cfgForm);

            // Checkbox states are saved only if at least one is checked, so an all-unchecked state
            // is never persisted.
            if (IsExistChecked() == true)
            {
                for (int i = 0; i < m_chkOutTypes.Length; i++)
                {
                    m_cfgForm.SetValue("chkOutType" + i.ToString(), m_chkOutTypes[i].IsChecked.ToString());
                }
            }

            // Combo indexes are stored as text and read back with Int32.Parse in InitControls, so
            // they must stay numeric.
            m_cfgForm.SetValue("cmbSelOrderFindDateType", cmbDateType.SelectedIndex.ToString());
            m_cfgForm.SetValue("cmbOrdState", cmbOrdState.SelectedIndex.ToString());

            dataGrid1.MjSaveLayout();
            dataGrid2.MjSaveLayout();
        }

        // 도우미 창의 단축키를 설정
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Each shortcut fires only with no modifier held and marks the key handled, so the
            // focused control does not process it as well. All of them go through the buttons'
            // click handlers.
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnNew);
                        e.Handled = true;
                    }
                    break;
                case Key.F4:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        // F4 triggers the bulk delete. That handler checks delete rights and the
                        // selection itself.
                        ControlsUtil.PerformClick(btnDelAll);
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
                case Key.F7:
                    // F7 is limited to SALE mode, the only mode in which InitControls can make
                    // btnPrint visible.
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None && m_bizMode == BizMode.SALE)
                    {
                        ControlsUtil.PerformClick(btnPrint);
                        e.Handled = true;
                    }
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnExcel);
                        e.Handled = true;
                    }
                    break;
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion

        /// <summary>
        /// 마스터 그리드의 현재 행이 바뀌면 세부데이터를 보여준다.
        /// </summary>
        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // A null current row, for example after a search with no results, clears the lines
            // instead of leaving the previous order's lines on screen.
            if (e.NewItem == null)
            {
                ClearDetailGrids();
            }
            else
            {
                // NewItem is cast with as. Anything that is not a DataRowView becomes null, and
                // RefreshSheet2 then only clears the detail table.
                RefreshSheet2(e.NewItem as DataRowView);
            }
        }

        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Only left-button double-clicks select an order. Right or middle double-clicks are
            // ignored.
            if (e.ChangedButton != MouseButton.Left)
                return;

            // Double-click, Enter and the select button all go through btnSelect, so every path
            // ends in DataSelect.
            ControlsUtil.PerformClick(btnSelect);
        }

        #region 마스터 그리드 이벤트

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter is marked handled before the click so the grid does not also act on it.
                e.Handled = true;
                ControlsUtil.PerformClick(btnSelect);
            }
        }
        #endregion

        #region 일반버튼 클릭
        #region dataGrid2_CustomUnboundColumnData - 출고상태
        /// <summary>
        /// Supplies two display-only cells of the line grid: the shipment status text and, with the
        /// AddonAllalor flag, the extra total. The values are computed on each request from the
        /// row's current fields.
        /// </summary>
        private void dataGrid2_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            // Only value requests are served. Values typed into these unbound columns are not
            // stored anywhere.
            if (e.IsGetData)
            {
                if (e.Column == col2_ord_status)
                {
                    string sOrdStatus = string.Empty;
                    if (e.GetListSourceFieldValue("qty") != DBNull.Value)
                    {
                        double dQty = Convert.ToDouble(e.GetListSourceFieldValue("qty"));
                        double dCancelQty = Convert.ToDouble(e.GetListSourceFieldValue("cancel_qty"));
                        double dOutTotQty = Convert.ToDouble(e.GetListSourceFieldValue("out_tot_qty"));

                        // A line whose shipped quantity is below its ordered quantity (by absolute
                        // value), or whose quantity is zero, is labelled Str00491. For example,
                        // qty 10 with out_tot_qty 4 gives Str00491. qty 10 with out_tot_qty 10 and
                        // cancel_qty 10 gives Str00488. With cancel_qty 0 it gives Str00495.
                        if (dQty == 0 || Math.Abs(dOutTotQty) < Math.Abs(dQty))
                        {
                            // The config is read again for every cell. The zero-quantity rule only
                            // applies when dQty is 0.
                            if (GMod.GetUserConfig(
                                typeof(SaleOrderSaveUC).Name + "_" + m_bizMode.ToString(), 1).GetValue("수량0개완납처리", "FALSE").ToUpper() == "TRUE"
                                && dQty == 0)
                            {
                                // For a zero-quantity line under this option, a positive
                                // out_zero_qty gives Str00495 and anything else gives Str00491.
                                // This matches the two SQL branches in AddDetailConditions.
                                if (Convert.ToInt32(e.GetListSourceFieldValue("out_zero_qty")) > 0)
                                {
                                    sOrdStatus = Properties.Resources.Str00495; // 일부출고
                                }
                                else
                                {
                                    sOrdStatus = Properties.Resources.Str00491; // 미출고
                                }
                            }
                            else
                            {
                                sOrdStatus = Properties.Resources.Str00491; // 미출고
                            }
                        }
                        else if (Math.Abs(dCancelQty) >= Math.Abs(dQty))
                        {
                            // Reached only when out_tot_qty already covers qty by absolute value.
                            // A cancel_qty at least as large as qty then gives Str00488.
                            sOrdStatus = Properties.Resources.Str00488; // 취소
                        }
                        else
                        {
                            // The line is fully covered but not fully cancelled, for example qty
                            // 10, out_tot_qty 10, cancel_qty 3.
                            sOrdStatus = Properties.Resources.Str00495; // 일부출고
                        }
                    }
                    // Rows whose qty is DBNull get an empty status.
                    e.Value = sOrdStatus;
                }

                // Both the flag and the column are checked per cell. Without the AddonAllalor
                // flag, InitSpread2 hides etc_tot anyway.
                if (GVar.ConfigDB.AddonAllalor && e.Column == col2_etc_tot)
                {
                    if (e.GetListSourceFieldValue("qty") != DBNull.Value &&
                        e.GetListSourceFieldValue("etc_price") != DBNull.Value)
                    {
                        var qty = Convert.ToDouble(e.GetListSourceFieldValue("qty"));
                        var etcPrice = Convert.ToDouble(e.GetListSourceFieldValue("etc_price"));
                        // The extra total is computed on display as qty × etc_price, for example 3
                        // × 1500 = 4500. It is left unset if either value is null.
                        e.Value = qty * etcPrice;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// The options dialog receives m_cfgForm and the mode. A cancel leaves everything
        /// unchanged, and only an OK result reapplies the settings.
        /// </summary>
        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            var wndOption = new SaleOrderFindOptionWindow(m_cfgForm, m_bizMode);
            // The dialog's owner is this window's own owner, not this window.
            wndOption.Owner = this.Owner;
            if (wndOption.ShowDialog() != true)
                return;

            // Passing true makes InitFormConfig ignore stored last dates, apply the configured
            // term and rerun the search.
            InitFormConfig(true);
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            DataSelect();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }


        /// <summary>
        /// Shared by both limit radio buttons. 1 is stored when rdoLimit1 is checked and 0
        /// otherwise. RefreshSheet applies the 10-row limit only while rdoLimit0 is checked.
        /// </summary>
        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            int iLimit = 0;

            if (rdoLimit1.IsChecked == true)
            {
                iLimit = 1;
            }

            m_cfgForm.SetValue("rdoLimit_Index", iLimit.ToString());
            // The choice is saved before searching, so it persists even if the search then finds
            // nothing.
            ControlsUtil.PerformClick(btnQuery);
        }

        private void cmb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // No items removed means this is the first selection made in code during setup, so no
            // search is run. This handler is shared by the date-type, state and route combos.
            if (e.RemovedItems.Count == 0)
                return;

            // Route index 2 reveals the online sub-route multi-select that RefreshSheet reads.
            // Other routes hide it, and their filter ignores its selection.
            if (cmbOrdRoute.SelectedIndex == 2)
            {
                cmbOrdRoute_Online.Visibility = Visibility.Visible;
            }
            else
            {
                cmbOrdRoute_Online.Visibility = Visibility.Collapsed;
            }

            // The route index is saved on every selection change, even when the date-type or state
            // combo is the one that changed.
            m_cfgForm.SetValue("수발주검색창_주문유형", cmbOrdRoute.SelectedIndex.ToString());

            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Shared by the filter text boxes. Enter runs the search, and other keys go to MyMoveFocus
        /// for field-to-field navigation.
        /// </summary>
        private void txt_KeyDown(object sender, KeyEventArgs e)
        {
            var txt = sender as TextBox;
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
                // Focus is put back on the box because RefreshSheet moves focus to the master grid
                // whenever it finds rows.
                txt.Focus();
            }
            else
            {
                ControlsUtil.MyMoveFocus(sender, e);
            }
        }

        /// <summary>
        /// Shared by the find boxes. A customer choice rescopes the project finder and clears its
        /// current project even when the find failed. Any successful find reruns the search.
        /// </summary>
        private void fb_AfterFind(object sender, bool succ)
        {
            if (GVar.ConfigDB.AddonProjectManage && sender == fbCustomer)
            {
                ((ProjectFindWindow.Params)fbProject.Parms).CCode = fbCustomer.GetCodeToInt();
                // Clearing keeps a project chosen for the previous customer from filtering the new
                // customer's orders.
                fbProject.ClearTextAndCode();
            }

            if (succ == false)
            {
                return;
            }

            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Checks all three status boxes. With all checked, AddDetailConditions adds no status
        /// filter, but the search still waits for the user.
        /// </summary>
        private void btnOutTypeAll_Click(object sender, RoutedEventArgs e)
        {
            chkOutType1.IsChecked = true;
            chkOutType2.IsChecked = true;
            chkOutType3.IsChecked = true;
        }
        #endregion

        #region 화면 제어

        /// <summary>
        /// 컨트롤 초기화. Load 시 한번 호출한다.
        /// </summary>
        private bool InitControls()
        {
            // Only the stored text "1" checks rdoLimit1. Any other value leaves the XAML default
            // radio button checked.
            if (m_cfgForm.GetValue("rdoLimit_Index", "0") == "1")
            {
                rdoLimit1.IsChecked = true;
            }

            #region 거래처검색부분 parms 설정

            // The customer finder allows several customers. RefreshSheet then uses the multi-code
            // fragment instead of a single code.
            var parmsCust = new CustomersFindWindow.Params("");
            parmsCust.BizMode = m_bizMode;
            parmsCust.IsAllowMultiSelect = true;

            #endregion parms 설정 끝

            // The array order matters: index i is saved as "chkOutType" + i, and the count helpers
            // scan the boxes in this order.
            m_chkOutTypes = new CheckBox[] { chkOutType1, chkOutType2, chkOutType3 };
            for (int i = 0; i < m_chkOutTypes.Length; i++)
            {
                // The default is the checkbox's current XAML state, so only the first box starts
                // checked.
                m_chkOutTypes[i].IsChecked = (m_cfgForm.GetValue("chkOutType" + i.ToString(), m_chkOutTypes[i].IsChecked.ToString())
                    == true.ToString());
            }

            #region 고객 구분 및 반품 검색 설정
            // With the AddonAllalor flag, the finder is limited to the customer type and the
            // export button appears. SALE mode also shows the return and order-number filters.
            if (GVar.ConfigDB.AddonAllalor)
            {
                parmsCust.iCustType = m_iCustType;
                if (m_bizMode == BizMode.SALE)
                {
                    dck_Return_Allalor.Visibility = Visibility.Visible;
                    // The stored return-type index is parsed with int.Parse, so it must be
                    // numeric. It defaults to "0", which adds no return filter.
                    cmbReturnAllalor.SelectedIndex = int.Parse(m_cfgForm.GetValue("수주검색_자료구분", "0").ToString());
                    dck_Allalor_Search.Visibility = Visibility.Visible;
                    if (GVar.ConfigDB.AddonCafe24)
                    {
                        stp_Cafe24.Visibility = Visibility.Visible;
                    }
                }

                sep_AllalorExcel.Visibility = Visibility.Visible;
                btnExcel.Visibility = Visibility.Visible;
            }
            #endregion

            fbCustomer.Parms = parmsCust;
            // A customer passed by the caller is loaded into the finder before the first search,
            // so the initial query is already filtered by it.
            if (m_parmCustCode > 0)
            {
                fbCustomer.FindNameByCode(m_parmCustCode.ToString(), GVar.Db);
            }

            // m_iBelnenorType, a copy of the customer-type argument, picks the background: 0 SALE,
            // 1 BUY, 2 BOTH. This replaces the colour set in the constructor.
            if (GVar.ConfigDB.AddonBelnenor == true)
            {
                if (m_iBelnenorType == 0)
                {
                    ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE, true);
                }
                else if (m_iBelnenorType == 1)
                {
                    ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY, true);
                }
                else if (m_iBelnenorType == 2)
                {
                    ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BOTH, true);
                }
            }

            cmbDateType.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("cmbSelOrderFindDateType", "0"));
            // The order state is restored only with this option. Otherwise every open starts at
            // index 0, which adds no state filter.
            if (m_cfgForm.GetValue("처리상태값유지", "False") == "True")
            {
                cmbOrdState.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("cmbOrdState", "0"));
            }
            else
            {
                cmbOrdState.SelectedIndex = 0;
            }

            // Without project management, the project panel is hidden and fbProject gets no Parms.
            if (GVar.ConfigDB.AddonProjectManage == false)
            {
                pnlProject.Visibility = Visibility.Collapsed;
            }
            else
            {
                var parmsProj = new ProjectFindWindow.Params("");
                fbProject.Parms = parmsProj;
            }

            if (GVar.ConfigDB.AddonWeblink)
            {
                spEmployee3.Visibility = System.Windows.Visibility.Visible;
            }

            // The saved route is restored here, and the visibility rule below repeats the one in
            // cmb_SelectionChanged so the sub-route list matches on open.
            cmbOrdRoute.SelectedIndex = GMod.ConvertToInt(m_cfgForm.GetValue("수발주검색창_주문유형", "0"));

            if (cmbOrdRoute.SelectedIndex == 2)
            {
                cmbOrdRoute_Online.Visibility = Visibility.Visible;
            }
            else
            {
                cmbOrdRoute_Online.Visibility = Visibility.Collapsed;
            }

            // Each key is what RefreshSheet later reads back from the item's text. route_online is
            // the key minus one, so key 3 becomes 2 and key 5 becomes 4.
            var edit = new List<KeyValuePair<int, string>>();

            edit.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00428)); // 전체
            edit.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str01687)); // 직접입력
            edit.Add(new KeyValuePair<int, string>(2, Properties.Resources.DB_CD_0760));
            edit.Add(new KeyValuePair<int, string>(3, Properties.Resources.Str09317)); // 고도몰주문
            edit.Add(new KeyValuePair<int, string>(4, Properties.Resources.Str09318)); // CAFE24주문
            if (GVar.ConfigDB.AddonChatAccount)
            {
                // Key 5 exists only with the chat-account add-on. Without it, route_online 4 can
                // never be filtered.
                edit.Add(new KeyValuePair<int, string>(5, "톡채널주문")); // 톡채널주문
            }
            cmbOrdRoute_Online.ItemsSource = edit;
            // All online routes start selected. Because the "all" item is selected first, no
            // route_online filter is added until the user changes the selection.
            cmbOrdRoute_Online.SelectAllItems();

            // Both grids are configured before InitFormConfig, which then restores the splitter
            // heights between them.
            InitSpread();
            InitSpread2();

            #region 그리드 선택 모드 설정

            if (m_bizMode == BizMode.SALE)
            {
                // Printing and multi-row selection are enabled only for these database users.
                if (GVar.Db.DbUser == "demo_user1" || GVar.Db.DbUser == "demo_user2" || GVar.Db.DbUser == "demo_user3")
                {
                    btnPrint.Visibility = System.Windows.Visibility.Visible;
                    sepPrint.Visibility = System.Windows.Visibility.Visible;

                    // For these users, dataGrid1 allows selecting several rows, so printing can
                    // cover several slips.
                    dataGrid1.SelectionMode = MultiSelectMode.Row;
                    dataview.RetainSelectionOnClickOutsideCheckBoxSelector = false;
                }
            }

            #endregion

            // false applies the dates and splitter heights without searching.
            // Window_ContentRendered runs the first search.
            InitFormConfig(false);

            // Users without the buy-price right lose only the master total column. The line grid's
            // amount columns are not changed here.
            if (m_bizMode == BizMode.BUY && GVar.Auth.IsShowBuyPrice == false)
            {
                dataGrid1.SetColumnHidden("sumtot", true);
            }

            // The three category combos are filled from their tables. RefreshSheet adds a
            // condition per combo only when it has a selection.
            if (GVar.ConfigDB.AddonAllalor)
            {
                stp_CustCate.Visibility = Visibility.Visible;
                var wndCombo1 = CustomerCategoryTable.GetFillComboBoxData("customer_category");
                var wndCombo2 = CustomerCategoryTable.GetFillComboBoxData("customer_category2");
                var wndCombo3 = CustomerCategoryTable.GetFillComboBoxData("customer_category3");
                FillComboBoxUtil.Fill(cmbCustomerCategory, wndCombo1, null);
                FillComboBoxUtil.Fill(cmbCustomerCategory2, wndCombo2, null);
                FillComboBoxUtil.Fill(cmbCustomerCategory3, wndCombo3, null);
            }
            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                chkOrderProg.Visibility = Visibility.Visible;
                // The stored value is read with bool.Parse, so it must be "True" or "False". It
                // defaults to "False".
                chkOrderProg.IsChecked = bool.Parse(m_cfgForm.GetValue("chkOrderProg", "False"));
            }

            #region 신규버튼은 지정된 사용자에게만 표시
            // btnNew is shown for one database user only. Everyone else keeps the XAML visibility.
            if (GVar.Db.DbUser == "demo_user4")
            {
                btnNew.Visibility = Visibility.Visible;
            }
            #endregion

            //잠금 오류 내역 Data Table 초기화
            m_dtTable_Err = ModShopLinker.GetSLErrEmptyTable().Copy();

            // Every path here returns true. Window_Loaded still closes the window on false.
            return true;
        }

        /// <summary>
        /// Form에 저장된 설정 값을 Form에 반영한다.
        /// 조회조건에 대한 설정이 여기에 속한다.
        /// </summary>
        /// <param name="_refresh">
        /// true:설정을 반영하고 다시 검색되게 한다.
        /// false:설정만 반영하고 다시 검색하지 않는다.
        /// </param>
        private void InitFormConfig(bool _isRefresh)
        {
            if (GVar.ConfigDB.AddonAllalor == false)
            {
                // Stored dates are used only when keeping the last dates is on, at least one date
                // exists, and the call is not a refresh from the options dialog.
                if (_isRefresh == true
                    || m_cfgForm.GetValue("최종검색일유지", "False") == "False"
                    || m_lastCondition.date1 == DateTime.MinValue)
                {
                    string name = "기본검색기간1";
                    TermSettingType t = TermSettingType.FROM_YESTERDAY;
                    string date;
                    // The term type is stored as its integer value. An unparsable value falls back
                    // to "from yesterday".
                    date = m_cfgForm.GetValue(name, ((int)t).ToString("D"));
                    TermSettingType enumOut;
                    if (!Enum.TryParse<TermSettingType>(date, out enumOut))
                    {
                        enumOut = t;
                    }
                    GMod.ApplyTermSetting(enumOut, termDate);
                }
                else
                {
                    // Restores the dates saved on Closing by an earlier window with the same
                    // config ID.
                    termDate.SelectedDate1 = m_lastCondition.date1;
                    termDate.SelectedDate2 = m_lastCondition.date2;
                }
            }
            else
            {
                // With Allalor, the range is always the last 10 days, and the stored term setting
                // is ignored.
                termDate.SelectedDate1 = DateTime.Now.AddDays(-10);
                termDate.SelectedDate2 = DateTime.Now;
            }


            string setting = m_cfgForm.GetValue("grid1.LayoutVer", "");
            // Splitter heights are restored only when the stored layout version matches. Bumping
            // the version discards old heights.
            if (setting == string.Empty)
            {
                // A first run stores the current version without restoring any heights, so the
                // next load can restore whatever Closing writes.
                m_cfgForm.SetValue("grid1.LayoutVer", GRID1_GRIDSPLITTER_VERSION);
            }
            else if (setting == GRID1_GRIDSPLITTER_VERSION)
            {
                for (int i = 0; i < 3; i++)
                {
                    // Row 1 is the Auto-height splitter row, so only rows 0 and 2 are restored.
                    // Heights of 0 or less are ignored.
                    if (i != 1)
                    {
                        double rowHeight;
                        if (double.TryParse(m_cfgForm.GetValue(string.Format("grid1.Row[{0}].Height", i), "-1"), out rowHeight)
                            && rowHeight > 0)
                        {
                            // Star units keep the saved values as proportions. For example, 3 and
                            // 1 give the top grid three quarters of the height.
                            grid1.RowDefinitions[i].Height = new GridLength(rowHeight, GridUnitType.Star);
                        }
                    }
                }
            }

            if (_isRefresh)
            {
                ControlsUtil.PerformClick(btnQuery);
            }
        }

        /// <summary>
        /// 마스터 그리드의 컬럼을 초기화한다.
        /// </summary>
        private void InitSpread()
        {
            #region 다중 선택 설정

            // Checkbox multi-select and bulk delete apply only outside return-search mode.
            if (GVar.ConfigDB.AddonAllalor && m_bFindReturnYn == false)
            {
                dataGrid1.SelectionMode = MultiSelectMode.Row;
                dataview.ShowFocusedRectangle = true;
                dataview.ShowCheckBoxSelectorColumn = true;
                dataview.CheckBoxSelectorColumnWidth = 30;
                dataview.RetainSelectionOnClickOutsideCheckBoxSelector = false;

                btnDelAll.Visibility = System.Windows.Visibility.Visible;
            }

            #endregion


            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None, true/*그리드설정버튼*/);
            // The creator and updater columns show employee names through combo editors filled
            // from the employees table.
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

            if (m_bizMode == BizMode.SALE)
            {
                // The print-status column is offered in the chooser only for SALE. Its text comes
                // from dataGrid1_CustomUnboundColumnData.
                col_print_yn_text.ShowInColumnChooser = true;

                if (GVar.ConfigDB.AddonWeblink == true)
                {
                    // With Weblink, the print-status column takes the Str00484 header. The cell
                    // text then uses fixed labels in dataGrid1_CustomUnboundColumnData.
                    col_print_yn_text.Header = Properties.Resources.Str00484;
                }
            }

            if (GVar.ConfigDB.AddonProjectManage == false)
            {
                // These two columns are hidden because RefreshSheet selects gcode and const_name
                // only with project management.
                dataGrid1.SetColumnHidden("gcode", true);
                dataGrid1.SetColumnHidden("const_name", true);
            }

            // Master sums use the configured decimal places for quantities and amounts.
            dataGrid1.SetColumnTypeNumber("sumqty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("sumtot", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            // The delivery-employee column shows only with Weblink, the only case in which
            // RefreshSheet selects charge_name_delivery.
            dataGrid1.SetColumnHidden("charge_name_delivery", !GVar.ConfigDB.AddonWeblink);
            if (GVar.ConfigDB.AddonToolSmart == true)
            {
                // The tool columns and the supply-amount and VAT sums appear only for SALE,
                // matching the SALE-only SELECT in RefreshSheet.
                if (m_bizMode == BizMode.SALE)
                {
                    dataGrid1.SetColumnHidden("tools_returned", false);
                    dataGrid1.SetColumnHidden("tools_return_user", false);
                    dataGrid1.SetColumnTypeNumber("sum_sup_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
                    dataGrid1.SetColumnTypeNumber("sumvat", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
                    dataGrid1.SetColumnHidden("sum_sup_amt", false);
                    dataGrid1.SetColumnHidden("sumvat", false);
                }

                // Non-admin users lose the audit-date columns, but only when the ToolSmart flag is
                // on.
                if (!GVar.LoginUser.IsAdmin)
                {
                    dataGrid1.SetColumnHidden("data_created", true);
                    dataGrid1.SetColumnHidden("data_updated", true);
                }
            }
            // These are hidden and removed from the chooser because RefreshSheet selects the
            // category names only with the AddonAllalor flag.
            if (!GVar.ConfigDB.AddonAllalor)
            {
                dataGrid1.Columns.GetColumnByFieldName("cust_cate_name1").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("cust_cate_name2").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("cust_cate_name3").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("cust_cate_name1").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("cust_cate_name2").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("cust_cate_name3").ShowInColumnChooser = false;
            }
            // dealtime is hidden and removed from the chooser because RefreshSheet selects it only
            // with the Cp2201 flag.
            if (!GVar.ConfigDB.AddonCp2201Yn)
            {
                dataGrid1.Columns.GetColumnByFieldName("dealtime").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("dealtime").ShowInColumnChooser = false;
            }

            if (m_bizMode == BizMode.BUY)
            {
                // The e-mail sent date column is offered in the chooser only for BUY, the only
                // mode in which RefreshSheet selects it.
                col_email_send_date.ShowInColumnChooser = true;
            }
            // These are editor items for the ordstate column, keyed by the stored values -1 to 3.
            var cmbOrdStateEdit = new List<KeyValuePair<sbyte, string>>();
            cmbOrdStateEdit.Add(new KeyValuePair<sbyte, string>(-1, Properties.Resources.Str07052));
            cmbOrdStateEdit.Add(new KeyValuePair<sbyte, string>(0, Properties.Resources.Str00475));
            cmbOrdStateEdit.Add(new KeyValuePair<sbyte, string>(1, Properties.Resources.Str00470));
            cmbOrdStateEdit.Add(new KeyValuePair<sbyte, string>(2, Properties.Resources.Str00477));
            cmbOrdStateEdit.Add(new KeyValuePair<sbyte, string>(3, Properties.Resources.Str00474));
            cmbColOrdState.ItemsSource = cmbOrdStateEdit;
        }

        /// <summary>
        /// 상세 내역 그리드의 컬럼을 초기화한다.
        /// </summary>
        private void InitSpread2()
        {
            dataGrid2.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None, true/*그리드설정버튼*/);

            #region 박스단가 용기단가 미사용시 하이딩
            if (GVar.ConfigDB.AddonBoxPrice == false)
            {
                dataGrid2.SetColumnHidden("box_price", true);
            }
            else
            {
                dataGrid2.SetColumnTypeNumber("box_price", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
                dataGrid2.Columns.GetColumnByFieldName("box_price").ShowInColumnChooser = true;
            }
            #endregion 박스단가 용기단가 미사용시 하이딩

            // 기본박스입수, 용기입수 컬럼 감추기
            if (GVar.IsBoxUse == false && dataGrid2.Columns["packqty"].Visible)
            {
                // The column is hidden only while it is visible. A column already hidden by the
                // stored layout is left as it is.
                dataGrid2.SetColumnHidden("packqty", true);
            }

            if (GVar.IsBowlUse == false && dataGrid2.Columns["bowlpackqty"].Visible)
            {
                dataGrid2.SetColumnHidden("bowlpackqty", true);
            }

            // Box and piece quantities follow box use, and bowl quantity follows bowl use.
            dataGrid2.SetColumnHidden("box_qty", !GVar.IsBoxUse);
            dataGrid2.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
            dataGrid2.SetColumnHidden("pce_qty", !GVar.IsBoxUse);
            // The split quantity columns are formatted with 0 passed as the decimal setting.
            dataGrid2.SetColumnTypeNumber("box_qty", 0, false, false, true, false);
            dataGrid2.SetColumnTypeNumber("bowl_qty", 0, false, false, true, false);
            dataGrid2.SetColumnTypeNumber("pce_qty", 0, false, false, true, false);

            // 소수점관리 설정 적용
            dataGrid2.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid2.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
            dataGrid2.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid2.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid2.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid2.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            // remainder_qty is computed in RefreshSheet2_1's SQL as qty minus out_tot_qty, and
            // formatted like a quantity here.
            dataGrid2.SetColumnTypeNumber("remainder_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid2.SetColumnTypeNumber("delivery_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid2.SetColumnTypeNumber("cancel_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);

            if (GVar.ConfigDB.AddonToolSmart == true)
            {
                if (m_bizMode == BizMode.SALE)
                {
                    dataGrid2.SetColumnHidden("dealdate", false);
                }
            }

            // Stock and return columns exist only in the AddonAllalor detail query, so without the
            // flag they are hidden and removed from the chooser.
            if (!GVar.ConfigDB.AddonAllalor)
            {
                dataGrid2.Columns.GetColumnByFieldName("jqty").Visible = false;
                dataGrid2.Columns.GetColumnByFieldName("box_jqty").Visible = false;
                dataGrid2.Columns.GetColumnByFieldName("bowl_jqty").Visible = false;
                dataGrid2.Columns.GetColumnByFieldName("piece_jqty").Visible = false;

                dataGrid2.Columns.GetColumnByFieldName("jqty").ShowInColumnChooser = false;
                dataGrid2.Columns.GetColumnByFieldName("box_jqty").ShowInColumnChooser = false;
                dataGrid2.Columns.GetColumnByFieldName("bowl_jqty").ShowInColumnChooser = false;
                dataGrid2.Columns.GetColumnByFieldName("piece_jqty").ShowInColumnChooser = false;

                dataGrid2.Columns.GetColumnByFieldName("return_orgin").Visible = false;
                dataGrid2.Columns.GetColumnByFieldName("return_orgin").ShowInColumnChooser = false;
                
                dataGrid2.Columns.GetColumnByFieldName("returncode_allalor_name").Visible = false;
                dataGrid2.Columns.GetColumnByFieldName("returncode_allalor_name").ShowInColumnChooser = false;
                
                dataGrid2.Columns.GetColumnByFieldName("returndetail_bigo").Visible = false;
                dataGrid2.Columns.GetColumnByFieldName("returndetail_bigo").ShowInColumnChooser = false;
            }
            else
            {

                // The split stock columns follow box and bowl use. CalculateStockQtyToBox fills
                // them after the lines are loaded.
                dataGrid2.Columns.GetColumnByFieldName("box_jqty").Visible = GVar.IsBoxUse;
                dataGrid2.Columns.GetColumnByFieldName("bowl_jqty").Visible = GVar.IsBowlUse;
                dataGrid2.Columns.GetColumnByFieldName("piece_jqty").Visible = GVar.IsBoxUse;

                dataGrid2.SetColumnTypeNumber("jqty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
                dataGrid2.SetColumnTypeNumber("box_jqty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
                dataGrid2.SetColumnTypeNumber("bowl_jqty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
                dataGrid2.SetColumnTypeNumber("piece_jqty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);

                // The return columns are only for sales, so BUY hides them even with the
                // AddonAllalor flag.
                if (m_bizMode == BizMode.BUY)
                {
                    dataGrid2.Columns.GetColumnByFieldName("return_orgin").Visible = false;
                    dataGrid2.Columns.GetColumnByFieldName("return_orgin").ShowInColumnChooser = false;

                    dataGrid2.Columns.GetColumnByFieldName("returncode_allalor_name").Visible = false;
                    dataGrid2.Columns.GetColumnByFieldName("returncode_allalor_name").ShowInColumnChooser = false;
                    
                    dataGrid2.Columns.GetColumnByFieldName("returndetail_bigo").Visible = false;
                    dataGrid2.Columns.GetColumnByFieldName("returndetail_bigo").ShowInColumnChooser = false;
                }
            }

            if (!GVar.ConfigDB.AddonCp2201Yn)
            {
                // The lot and progress columns come from the Cp2201 branch of the detail query and
                // are hidden without it.
                dataGrid2.Columns.GetColumnByFieldName("jalvinix_lot").Visible = false;
                dataGrid2.Columns.GetColumnByFieldName("jalvinix_lot").ShowInColumnChooser = false;

                dataGrid2.Columns.GetColumnByFieldName("progress_New").Visible = false;
                dataGrid2.Columns.GetColumnByFieldName("progress_New").ShowInColumnChooser = false;
            }


            #region 소비자가 입력 때문에 표시

            if (GVar.ConfigDB.AddonWeblink == false)
            {
                // fish_qty is hidden without Weblink and formatted as a quantity with it.
                dataGrid2.Columns.GetColumnByFieldName("fish_qty").Visible = false;
                dataGrid2.Columns.GetColumnByFieldName("fish_qty").ShowInColumnChooser = false;
            }
            else
            {
                dataGrid2.SetColumnTypeNumber("fish_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            }

            #endregion 소비자가 입력 때문에 표시

            if (!GVar.ConfigDB.AddonAllalor)
            {
                dataGrid2.Columns.GetColumnByFieldName("dc_bigo").Visible = false;
                dataGrid2.Columns.GetColumnByFieldName("dc_bigo").ShowInColumnChooser = false;

                dataGrid2.Columns.GetColumnByFieldName("etc_price").Visible = false;
                dataGrid2.Columns.GetColumnByFieldName("etc_price").ShowInColumnChooser = false;

                dataGrid2.Columns.GetColumnByFieldName("etc_tot").Visible = false;
                dataGrid2.Columns.GetColumnByFieldName("etc_tot").ShowInColumnChooser = false;

                dataGrid2.Columns.GetColumnByFieldName("etc_bigo").Visible = false;
                dataGrid2.Columns.GetColumnByFieldName("etc_bigo").ShowInColumnChooser = false;

                // Without the AddonAllalor flag, prod_wt gets a resource header. With the flag it
                // keeps its header and is formatted to 3 decimals below.
                dataGrid2.Columns.GetColumnByFieldName("prod_wt").Header = Properties.Resources.Str00111;
            }
            else
            {
                if (m_bizMode == BizMode.BUY)
                {
                    // BUY with the AddonAllalor flag hides the discount, gives the price columns
                    // fixed headers, and formats the extra price and total.
                    // dataGrid2_CustomUnboundColumnData computes etc_tot.
                    dataGrid2.Columns.GetColumnByFieldName("dc").Visible = false;
                    dataGrid2.Columns.GetColumnByFieldName("dc").ShowInColumnChooser = false;
                    dataGrid2.Columns.GetColumnByFieldName("price").Header = "매입가격(vat별도)";
                    dataGrid2.Columns.GetColumnByFieldName("sup_amt").Header = "공급가액";
                    dataGrid2.Columns.GetColumnByFieldName("vat").Header = "부가세액";
                    dataGrid2.Columns.GetColumnByFieldName("tot_amt").Header = "매앱가총액(vat포함)";

                    dataGrid2.SetColumnTypeNumber("etc_price", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
                    dataGrid2.SetColumnTypeNumber("etc_tot", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
                }
                else
                {
                    // SALE with the AddonAllalor flag hides the three extra-price columns.
                    dataGrid2.Columns.GetColumnByFieldName("etc_price").Visible = false;
                    dataGrid2.Columns.GetColumnByFieldName("etc_price").ShowInColumnChooser = false;

                    dataGrid2.Columns.GetColumnByFieldName("etc_tot").Visible = false;
                    dataGrid2.Columns.GetColumnByFieldName("etc_tot").ShowInColumnChooser = false;

                    dataGrid2.Columns.GetColumnByFieldName("etc_bigo").Visible = false;
                    dataGrid2.Columns.GetColumnByFieldName("etc_bigo").ShowInColumnChooser = false;
                    
                }
                dataGrid2.SetColumnTypeNumber("prod_wt", 3, false, false, true, false);
            }

            // 수주납품내역 조회
            if (saleOrdForm.GetValue("수주납품내역조회", "False") == "True")
            {
                // The column is only made visible here. AddDeliveryInfoColumnsDetail adds and
                // fills delivery_info on each line load and re-applies this visibility.
                dataGrid2.Columns.GetColumnByFieldName("delivery_info").Visible = true;
                dataGrid2.Columns.GetColumnByFieldName("delivery_info").ShowInColumnChooser = true;
            }
            else
            {
                dataGrid2.Columns.GetColumnByFieldName("delivery_info").Visible = false;
                dataGrid2.Columns.GetColumnByFieldName("delivery_info").ShowInColumnChooser = false;
            }



            // sum_wt is shown for three database user names only. For anyone else it keeps its
            // XAML visibility.
            if(GVar.Db.DbUser == "demo_user5" || GVar.Db.DbUser == "demo_user2" || GVar.Db.DbUser == "demo_user6")
            {
                dataGrid2.SetColumnTypeNumber("sum_wt", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
                dataGrid2.Columns.GetColumnByFieldName("sum_wt").Visible = true;
                dataGrid2.Columns.GetColumnByFieldName("sum_wt").ShowInColumnChooser = true;
            }
        }
        #endregion

        #region 데이터 처리 - 조회

        /// <summary>
        /// 조회조건에 맞는 내용을 시트에 표시한다.
        /// </summary>
        private void RefreshSheet()
        {
            // With no status box checked, no query runs and the grid keeps its previous rows.
            // AddDetailConditions relies on this guard.
            if (IsExistChecked() == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04268, "");
                return;
            }
            var sb = new StringBuilder();
            // Joining every line to its master and grouping by master returns one row per order.
            // COUNT and the sums cover that order's matching lines.
            sb.Append("SELECT m.midx, m.orddate, m.deliverydate, m.ccode, m.remarks, m.print_yn, m.data_created, m.data_creator, m.data_updated, m.data_updater");
            sb.Append(", c.comp_name, c.comp_alias");
            if (GVar.ConfigDB.AddonProjectManage)
            {
                sb.Append(", m.gcode, g.const_name");
            }
            // COUNT(*) counts joined detail rows per order. The detail-status, detail-remark and
            // product conditions are applied before grouping, so it counts only the lines that
            // match.
            sb.Append(", COUNT(*) AS cnt, SUM(d.qty) AS sumqty, SUM(d.tot_amt) AS sumtot");
            if (GVar.ConfigDB.AddonWeblink)
            {
                sb.Append(", e.name AS charge_name_delivery");
            }
            if (GVar.ConfigDB.AddonToolSmart == true && m_bizMode == BizMode.SALE)
            {
                sb.Append(", m.tools_returned, m.tools_return_user");
                sb.Append(", SUM(d.sup_amt) AS sum_sup_amt, SUM(d.vat) AS sumvat");
            }
            if (GVar.ConfigDB.AddonAllalor)
            {
                sb.Append(", cc1.name AS cust_cate_name1");
                sb.Append(", cc2.name AS cust_cate_name2");
                sb.Append(", cc3.name AS cust_cate_name3");
            }
            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                sb.Append(", m.dealtime AS dealtime");
            }

            sb.Append(", m.tracking_number AS tracking_number");
            sb.Append(", c.login_id ");
            if (m_bizMode == BizMode.BUY)
            {
                sb.Append(", m.email_send_date ");
            }
            sb.Append(", m.ordstate");
            sb.Append(", m.consignee_name");
            // These columns feed the print header in btnPrint_Click. That code also unboxes ocode
            // as int.
            sb.Append(", m.ocode, m.consignee_telno, m.consignee_hpno, m.consignee_zipcode, m.consignee_addr_m, m.consignee_addr_d, m.transport_msg, c.telno, c.hpno, c.addr_m, c.addr_d");
            // input_type is read by the date-change and selected-delete actions, which refuse a
            // batch that contains input_type 98.
            sb.Append(", m.input_type");

            sb.AppendFormat(" FROM {0} AS m", MST_TABLE_NAME);
            // An INNER JOIN to the lines means orders without any line never appear in the list.
            sb.AppendFormat(" INNER JOIN {0} d ON m.midx = d.midx", DET_TABLE_NAME);
            // Orders whose customer code has no customers row are also left out by this INNER
            // JOIN.
            sb.Append(" INNER JOIN customers c ON m.ccode = c.code");
            if (GVar.ConfigDB.AddonProjectManage)
            {
                // With project management, orders whose gcode has no constrt row are excluded.
                sb.Append(" INNER JOIN constrt g ON m.gcode = g.code");
            }
            if (GVar.ConfigDB.AddonWeblink)
            {
                // With Weblink, orders whose delivery employee code has no employees row are
                // excluded.
                sb.Append(" INNER JOIN employees e ON m.charge_code_delivery = e.code");
            }
            if (GVar.ConfigDB.AddonAllalor)
            {
                // All three category codes must match a category row, or the order is excluded.
                sb.Append(" INNER JOIN customer_category cc1 ON c.cust_cate_code = cc1.code");
                sb.Append(" INNER JOIN customer_category2 cc2 ON c.cust_cate2_code = cc2.code");
                sb.Append(" INNER JOIN customer_category3 cc3 ON c.cust_cate3_code = cc3.code");
            }

            string sWhr = string.Empty;
            string[] sDateField = new string[] { "m.orddate", "m.deliverydate" };
            // Index 0 of cmbDateType filters on order date and index 1 on delivery date. The array
            // has to stay in the combo's item order.
            sWhr += string.Format(" WHERE {0} BETWEEN '{1}' AND '{2}'",
                                    sDateField[cmbDateType.SelectedIndex],
                                    termDate.Text1,
                                    termDate.Text2);

            // Customer filters are exclusive. A multi-select wins over a single code, and the
            // second employee filter applies only when no customer is chosen. ResultMutiCode is
            // appended right after the column, so it carries its own operator.
            if (fbCustomer.ResultMutiCode != string.Empty)
            {
                sWhr += string.Format(" AND m.ccode {0}", fbCustomer.ResultMutiCode);
            }
            else if (fbCustomer.Code != string.Empty)
            {
                sWhr += string.Format(" AND m.ccode = {0}", fbCustomer.Code);
            }
            else if (fbEmployee2.Code != string.Empty)
            {
                // Filters by the customer's person in charge, not the order's. fbEmployee1 below
                // filters the order's.
                sWhr += string.Format(" AND c.charge_code = {0}", fbEmployee2.Code);
            }

            if (fbProject.Code != string.Empty)
            {
                // Filters by the project code chosen in fbProject.
                sWhr += string.Format(" AND m.gcode = {0}", fbProject.Code);
            }
            // Without the shared-office add-on, only this office's orders are listed. With it,
            // other offices' orders are also listed when the customer is shared.
            if (GVar.ConfigDB.AddonUniqueSilver == false)
            {
                sWhr += string.Format(" AND m.ocode = {0}", GVar.LoginUser.OfficeCode);
            }
            else
            {
                sWhr += string.Format(" AND (m.ocode = {0} OR (m.ocode <> {0} AND c.custshare = 1))", GVar.LoginUser.OfficeCode);
            }

            if (cmbOrdState.SelectedIndex > 0 )
            {
                // The combo's index 0 means "all" and adds no filter. Index n maps to ordstate
                // n-2, so index 1 gives -1, index 2 gives 0, up to index 5 giving 3. This matches
                // the keys in cmbOrdStateEdit, so both lists must keep the same order.
                sWhr += string.Format(" AND m.ordstate = {0}", cmbOrdState.SelectedIndex - 2);
            }

            #region 수주구분
            if (cmbOrdRoute.SelectedIndex == 1)  //1인 1
            {
                // Route codes are the combo index minus one: direct input (index 1) is route 0,
                // and online (index 2) is route 1.
                sWhr += string.Format(" AND m.route = {0}", cmbOrdRoute.SelectedIndex - 1);
            }
            else if (cmbOrdRoute.SelectedIndex == 2)  // 2 인 2,3,4
            {
                string sRoute_Online = string.Empty;

                for (int i = 0; i < cmbOrdRoute_Online.SelectedItems.Count; i++)
                {
                    // Each item is a KeyValuePair<int,string>, whose ToString is "[key, value]".
                    // Splitting on the comma and dropping "[" leaves the key. Key 0 is the "all"
                    // entry and is skipped.
                    if (cmbOrdRoute_Online.SelectedItems[i].ToString().Split(',')[0].Replace("[", "") != "0")
                    {
                        // A route_online value is the key minus one. For example, selecting keys 3
                        // and 4 builds "2,3,".
                        sRoute_Online += Convert.ToInt32(cmbOrdRoute_Online.SelectedItems[i].ToString().Split(',')[0].Replace("[", "")) - 1 + ",";
                    }
                }
                // Drops the trailing comma, so "2,3," becomes "2,3". An empty result stays empty.
                sRoute_Online = sRoute_Online == "" ? "" : (sRoute_Online.Substring(0, sRoute_Online.Length - 1));

                // When no specific sub-route is picked, only the online route is filtered.
                if (string.IsNullOrEmpty(sRoute_Online))
                {
                    sWhr += string.Format(" AND m.route = {0}", cmbOrdRoute.SelectedIndex - 1);
                }
                else
                {
                    // When the first selected item is the "all" entry (key 0), only the online
                    // route is filtered and route_online is left open.
                    if (cmbOrdRoute_Online.SelectedItems[0].ToString().Split(',')[0].Replace("[", "") == "0")
                    {
                        sWhr += string.Format(" AND m.route = {0}", cmbOrdRoute.SelectedIndex - 1);
                    }
                    else
                    {
                        sWhr += string.Format(" AND m.route = {0} AND m.route_online IN ({1})", cmbOrdRoute.SelectedIndex - 1, sRoute_Online);
                    }
                }
            }
            #endregion

            // Master remarks match anywhere in the text. The user text passes through AddSlashes
            // before it is placed inside the quotes.
            if (txtMstRemarks.Text != string.Empty)
            {
                sWhr += string.Format(" AND m.remarks LIKE '%{0}%'", GVar.Db.AddSlashes(txtMstRemarks.Text));
            }
            if (txtMstMidx.Text != string.Empty)
            {
                int iMstMidx;
                // Non-numeric input parses as 0, which filters on midx 0.
                int.TryParse(txtMstMidx.Text, out iMstMidx);
                sWhr += string.Format(" AND m.midx = {0}", iMstMidx);
            }

            #region 주문번호 검색 조건 추가

            // This midx box and txtMstMidx both filter m.midx. Two different numbers joined by AND
            // give an empty result.
            if (GVar.ConfigDB.AddonAllalor)
            {
                if (txtMidx.Text != string.Empty)
                {
                    int iMidx;
                    int.TryParse(txtMidx.Text, out iMidx);
                    sWhr += string.Format(" AND m.midx = {0}", iMidx);
                }
                if (txtConsignee_name.Text != string.Empty)
                {
                    sWhr += string.Format(" AND m.consignee_name LIKE '%{0}%'", GVar.Db.AddSlashes(txtConsignee_name.Text));
                }
                if (txtGodo5_orderno_mast.Text != string.Empty)
                {
                    // Order numbers are matched on the lines, so only orders with a matching line
                    // appear, and COUNT covers only those lines.
                    sWhr += string.Format(" AND d.godo5_orderno_mast LIKE '%{0}%'", GVar.Db.AddSlashes(txtGodo5_orderno_mast.Text));
                }
                if (GVar.ConfigDB.AddonCafe24 && txtCafe24_orderno_mast.Text != string.Empty)
                {
                    sWhr += string.Format(" AND d.cafe24_orderno_mast LIKE '%{0}%'", GVar.Db.AddSlashes(txtCafe24_orderno_mast.Text));
                }
            }
            
            #endregion 주문번호 검색 조건 추가

            if (fbEmployee1.Code != string.Empty)
            {
                // Filters by the order's own person in charge.
                sWhr += string.Format(" AND m.charge_code = {0}", fbEmployee1.Code);
            }
            if (fbEmployee3.Code != string.Empty)
            {
                // Filters by the order's delivery employee chosen in fbEmployee3.
                sWhr += string.Format(" AND m.charge_code_delivery = {0}", fbEmployee3.Code);
            }

            if (GVar.ConfigDB.AddonAllalor)
            {
                // A combo adds a condition only when something is selected. GetComboBoxEditString
                // supplies the operator and the values.
                if (FillComboBoxUtil.GetComboBoxEditSelectCheck(cmbCustomerCategory))
                {
                    sWhr += string.Format(" AND c.cust_cate_code {0}", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory));
                }
                if (FillComboBoxUtil.GetComboBoxEditSelectCheck(cmbCustomerCategory2))
                {
                    sWhr += string.Format(" AND c.cust_cate2_code {0}", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory2));
                }
                if (FillComboBoxUtil.GetComboBoxEditSelectCheck(cmbCustomerCategory3))
                {
                    sWhr += string.Format(" AND c.cust_cate3_code {0}", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory3));
                }
            }

            // 사원별 거래처 제한 조건
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                // With the Marsa flag, users without the all-customers right see only customers
                // whose first person in charge is themselves.
                if (!GVar.Auth.IsEnabledTotalCustomerYn)
                {
                    sWhr += string.Format(" AND c.charge_code = {0}", GVar.LoginUser.UserCode);
                }
            }
            else
            {
                // Users without the view-other-customers right see only customers where they are
                // the first or second person in charge.
                if (!GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE, false))
                {
                    sWhr += string.Format(" AND (c.charge_code = {0}", GVar.LoginUser.UserCode);
                    sWhr += string.Format(" OR c.charge_code2 = {0})", GVar.LoginUser.UserCode);
                }
            }
            // Weblink users with the limit flag see only orders they are assigned to deliver.
            if (GVar.ConfigDB.AddonWeblink && GVar.LoginUser.IsWeblinkLimitYn)
            {
                sWhr += string.Format(" AND m.charge_code_delivery = {0}", GVar.LoginUser.UserCode);
            }

            #region 거래처 전체, 내수, 해외 구분

            if (GVar.ConfigDB.AddonAllalor)
            {
                // Customer type 1 keeps foreign_allalor 0 and type 2 keeps 1. Type 0 or any other
                // value adds no condition.
                if (m_iCustType == 1)
                {
                    sWhr += string.Format(" AND c.foreign_allalor = 0");
                }
                else if (m_iCustType == 2)
                {
                    sWhr += string.Format(" AND c.foreign_allalor = 1");
                }

                if (m_bizMode == BizMode.SALE)
                {
                    // Return search always keeps returnyn_allalor 0 and ignores the return combo.
                    if (m_bFindReturnYn == true)
                    {
                        sWhr += string.Format(" AND m.returnyn_allalor = 0");
                    }
                    else
                    {
                        // Combo index 0 adds nothing, 1 keeps returnyn_allalor 0, and 2 keeps 1.
                        if (cmbReturnAllalor.SelectedIndex == 1)
                        {
                            sWhr += string.Format(" AND m.returnyn_allalor = 0");
                        }
                        else if (cmbReturnAllalor.SelectedIndex == 2)
                        {
                            sWhr += string.Format(" AND m.returnyn_allalor = 1");
                        }
                    }
                }
            }

            #endregion

            #region 주문서 구분

            // Order-sheet types 0, 1 and 2 each keep their own belnenor_type. Other values add no
            // condition.
            if (GVar.ConfigDB.AddonBelnenor == true && m_bizMode == BizMode.SALE)
            {
                if (m_iBelnenorType == 0)
                {
                    sWhr += string.Format(" AND m.belnenor_type = 0");
                }
                else if (m_iBelnenorType == 1)
                {
                    sWhr += string.Format(" AND m.belnenor_type = 1");
                }
                else if (m_iBelnenorType == 2)
                {
                    sWhr += string.Format(" AND m.belnenor_type = 2");
                }
            }

            #endregion

            #region 세부사항 추가

            // The WHERE clause goes in before the detail conditions, because each of those starts
            // with AND.
            sb.Append(sWhr);

            // These are the same status, remark and product conditions the line grid uses. The
            // list therefore shows only orders that have at least one matching line.
            AddDetailConditions(sb);

            #endregion 세부사항 추가

            // Every non-aggregated column added to the SELECT above must also be added here, under
            // the same add-on conditions. The two lists are built in parallel.
            sb.Append(" GROUP BY m.midx, m.orddate, m.deliverydate, m.ccode, m.remarks, m.data_created, m.data_creator, m.data_updated, m.data_updater");
            sb.Append(", print_yn");
            sb.Append(", c.comp_name, c.comp_alias");
            if (GVar.ConfigDB.AddonProjectManage)
            {
                sb.Append(", m.gcode, g.const_name");
            }
            if (GVar.ConfigDB.AddonWeblink)
            {
                sb.Append(", e.name");
            }

            if (GVar.ConfigDB.AddonAllalor)
            {
                sb.Append(", cc1.name");
                sb.Append(", cc2.name");
                sb.Append(", cc3.name");
            }
            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                sb.Append(", m.dealtime");
            }

            sb.Append(", m.tracking_number");
            sb.Append(", c.login_id ");
            if (m_bizMode == BizMode.BUY)
            {
                sb.Append(", m.email_send_date ");
            }
            sb.Append(", m.ordstate");
            sb.Append(", m.consignee_name");
            sb.Append(", m.ocode, m.consignee_telno, m.consignee_hpno, m.consignee_zipcode, m.consignee_addr_m, m.consignee_addr_d, m.transport_msg, c.telno, c.hpno, c.addr_m, c.addr_d");
            sb.Append(", m.input_type");

            sb.Append(" ORDER BY m.midx DESC");

            var soSql = sb.ToString();

            // With "recent 10" chosen, the limit is applied after ORDER BY midx DESC, so the 10
            // highest order numbers are shown.
            if (rdoLimit0.IsChecked == true)
                soSql = GVar.Db.MakeSqlLimit(soSql, 10);

            if (m_dtMast != null)
                m_dtMast.Dispose();

            // The previous table is disposed before it is replaced. The grid is rebound below.
            m_dtMast = GVar.Db.GetDataTable(soSql);
            // A failed query unbinds the grid and leaves m_dtMast null until a later search
            // succeeds.
            if (m_dtMast == null)
            {
                dataGrid1.ItemsSource = null;
                return;
            }

            // With the AddonAllalor flag, midx becomes the primary key here. The date-change and
            // delete actions set the same key themselves before Rows.Find.
            if (GVar.ConfigDB.AddonAllalor)
            {
                // PrimaryKey 설정
                GVar.Db.CreateTablePrimaryKey(m_dtMast, new string[] { "midx" });
            }

            // The duplicate check reuses the master WHERE clause. It does not use the
            // detail-status conditions, so it compares all lines of each order.
            if (m_cfgForm.GetValue("중복건체크", "False") == "True")
            {
                CheckDuplocation(m_dtMast, sWhr);
            }

            dataGrid1.ItemsSource = m_dtMast;

            // An empty result still leaves the grid bound to the empty table.
            if (m_dtMast.Rows.Count == 0)
            {
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_FIND_FAIL);
                return;
            }
            // Focus moves to the grid so Enter selects at once. txt_KeyDown moves it back when the
            // search started from a text box.
            dataGrid1.View.Focus();
        }

        #region 세부사항 추가

        /// <summary>
        /// 세부사항 조건추가
        /// 최초조회,옵션컨드롤러
        /// </summary>
        /// <param name="sb"></param>
        private void AddDetailConditions(StringBuilder sb)
        {
            // 수주상황
            int iCount = GetCheckedCount();
            // With all three status boxes checked, no status filter is added. RefreshSheet refuses
            // to run with none checked, so iCount is at least 1 on that path.
            if (iCount < m_chkOutTypes.Length)
            {
                // bAddOr records whether an earlier clause was written, so each later clause is
                // joined with a leading OR.
                bool bAddOr = false;

                // For example, only box 3 gives " AND d.cancel_qty <> 0", while boxes 1 and 3 give
                // " AND (… OR d.cancel_qty <> 0)".
                if (iCount > 0)
                {
                    sb.Append(" AND ");
                }
                // Parentheses are needed only when two or more clauses are joined by OR. Without
                // them, the OR would escape the surrounding AND chain.
                if (iCount > 1)
                {
                    sb.Append("(");
                }
                // With zero-quantity lines treated as complete, a zero-qty line counts as
                // unshipped only while out_zero_qty is 0, and as partly shipped once it is
                // positive.
                if (GMod.GetUserConfig(
                    typeof(SaleOrderSaveUC).Name + "_" + m_bizMode.ToString(), 1).GetValue("수량0개완납처리", "FALSE").ToUpper() == "TRUE")
                {
                    if (chkOutType1.IsChecked == true)
                    {
                        bAddOr = true;
                        // Box 1 matches lines not fully shipped, for example qty 10 with
                        // out_tot_qty 4, and zero-quantity lines with no zero-quantity output.
                        sb.Append("(ABS(d.qty) > ABS(d.out_tot_qty) OR (ABS(d.qty) = 0 and ABS(d.out_zero_qty) = 0))");
                    }
                    if (chkOutType2.IsChecked == true)
                    {
                        if (bAddOr == true)
                            sb.Append(" OR ");
                        else
                            bAddOr = true;

                        // Box 2 matches fully covered lines with a non-zero delivery_qty, for
                        // example qty 10, out_tot_qty 10, delivery_qty 10. AND binds before OR, so
                        // the zero-quantity part is a separate alternative.
                        sb.Append("(ABS(d.qty) <= ABS(d.out_tot_qty) AND d.delivery_qty <> 0 OR (ABS(d.qty) = 0 and ABS(d.out_zero_qty) > 0))");
                    }
                    if (chkOutType3.IsChecked == true)
                    {
                        if (bAddOr == true)
                            sb.Append(" OR ");
                        else
                            bAddOr = true;

                        // Box 3 matches any line with a cancelled quantity, whatever its shipment
                        // state, so one line can match several boxes.
                        sb.Append("d.cancel_qty <> 0");
                    }
                }
                else
                {
                    if (chkOutType1.IsChecked == true)
                    {
                        bAddOr = true;
                        // Without that option, every zero-qty line counts as unshipped.
                        sb.Append("(ABS(d.qty) > ABS(d.out_tot_qty) OR d.qty = 0)");
                    }
                    if (chkOutType2.IsChecked == true)
                    {
                        if (bAddOr == true)
                            sb.Append(" OR ");
                        else
                            bAddOr = true;

                        sb.Append("(ABS(d.qty) <= ABS(d.out_tot_qty) AND d.delivery_qty <> 0)");
                    }
                    if (chkOutType3.IsChecked == true)
                    {
                        if (bAddOr == true)
                            sb.Append(" OR ");
                        else
                            bAddOr = true;

                        sb.Append("d.cancel_qty <> 0");
                    }
                }

                if (iCount > 1)
                {
                    sb.Append(")");
                }
            }

            // The remark and product filters apply even when all status boxes are checked.
            if (txtDetRemarks.Text != string.Empty)
            {
                sb.AppendFormat(" AND d.remarks LIKE '%{0}%'", GVar.Db.AddSlashes(txtDetRemarks.Text));
            }

            if (fbProduct.Code != string.Empty)
            {
                // Keeps only lines of the product chosen in fbProduct. In the master query this
                // means orders that contain that product.
                sb.AppendFormat(" AND d.pcode = {0}", fbProduct.Code);
            }

        }


        /// <summary>
        /// 체크박스에 체크된 항목의 개수를 반환한다.
        /// </summary>
        /// <returns></returns>
        private int GetCheckedCount()
        {
            int iRetn = 0;
            for (int i = 0; i < m_chkOutTypes.Length; i++)
            {
                if (m_chkOutTypes[i].IsChecked == true)
                {
                    iRetn++;
                }
            }
            return iRetn;
        }

        /// <summary>
        /// Does the same scan as GetCheckedCount but stops at the first checked box. It guards both
        /// the search and the saving of checkbox states.
        /// </summary>
        private bool IsExistChecked()
        {
            for (int i = 0; i < m_chkOutTypes.Length; i++)
            {
                if (m_chkOutTypes[i].IsChecked == true)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion 세부사항 추가

        #endregion

        #region 데이터 처리 - 하단 그리드

        /// <summary>
        /// Empties the current detail table in place so dataGrid2 stays bound to it. The table is
        /// only replaced in RefreshSheet2_1.
        /// </summary>
        private void ClearDetailGrids()
        {
            if (m_dtDet != null)
            {
                m_dtDet.Clear();
            }
        }

        /// <summary>
        /// 선택한 행의 조회조건에 맞는 내용을 하단 시트에 표시한다.
        /// </summary>
        private void RefreshSheet2(DataRowView _rowv)
        {
            // Clearing first ensures that a null row or a failed load never leaves the previous
            // order's lines visible.
            ClearDetailGrids();

            if (_rowv == null)
                return;

            #region 납기일 보정

            // Zero dates in check_date are turned into NULL before the detail query runs. This
            // happens only for Weblink sales.
            if (GVar.ConfigDB.AddonWeblink && m_bizMode != BizMode.BUY && GVar.Db.GetRowCount("sale_ord_d", "check_date = '0000-00-00'") > 0)
            {
                var sUpdateSql = "UPDATE sale_ord_d AS s SET s.check_date = NULL WHERE s.check_date = '0000-00-00'";
                GVar.Db.ExecuteNonQuery(sUpdateSql);
            }
            #endregion 납기일 보정

            // midx is unboxed directly, so the master row must hold a non-null int.
            int iMidx = (int)_rowv["midx"];
            #region 매장전용판매 - 매대창고와 매장창고 구분 저장
            if (GVar.ConfigDB.OptLoadplaceByStore == true)
            {
                // The scalar is cast straight to int, so the user's employees.scode must exist and
                // not be null.
                m_iLoadPlaceScode = (int)GVar.Db.ExecuteScalarObject($"SELECT scode FROM employees WHERE code = {GVar.LoginUser.UserCode}");
            }
            #endregion

            RefreshSheet2_1(iMidx);

        }
        /// <summary>
        /// Returns false when any sale line has midx_cnt_retrun equal to this order's midx.
        /// DataSelect then refuses the order in return-search mode.
        /// </summary>
        private bool ReturnPossibilityYn(int _iMidx)
        {
            string strSQL = string.Empty;

            strSQL = "SELECT COUNT(*) AS cnt FROM sale_ord_d AS a";
            strSQL += " WHERE";
            strSQL += " a.midx_cnt_retrun = " + _iMidx.ToString();

            // The count comes back as text and is parsed with int.Parse. "0" falls through to
            // true.
            if (int.Parse(GVar.Db.ExecuteScalar(strSQL, true)) > 0)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Builds and runs the line query for one order. It then fills buyer names, split stock
        /// quantities and delivery info into the loaded table, and binds it last.
        /// </summary>
        private void RefreshSheet2_1(int _midx)
        {
            var sb = new StringBuilder();

            // The remainder is computed in SQL, for example qty 10 and out_tot_qty 4 give 6.
            sb.Append("SELECT d.*, d.qty - d.out_tot_qty AS remainder_qty");
            sb.Append(", p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.packqty, p.bowlpackqty");
            
            if (GVar.ConfigDB.AddonToolSmart == true && m_bizMode == BizMode.SALE)
            {
                sb.Append(", sd.max_dealdate as dealdate");
            }
            if (GVar.ConfigDB.AddonAllalor)
            {
                // The box, bowl and piece stock columns start at 0. CalculateStockQtyToBox fills
                // them afterwards from jqty. IFNULL keeps jqty parseable.
                sb.Append(", IFNULL(e.qty,0) as jqty, 0 as box_jqty, 0 as bowl_jqty, 0 as piece_jqty");
                sb.Append(", d.returndetail_bigo");
                sb.Append(", CASE WHEN d.midx_cnt_retrun = 0 THEN '' ELSE CONCAT(d.midx_cnt_retrun,'(',d.seq_cnt_retrun,')') END AS return_orgin");
                sb.Append(", rc.name AS returncode_allalor_name");
            }
            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                sb.Append(", p.jalvinix_lot");
                sb.Append(", CASE WHEN d.progress = '미지정' then '' ELSE d.progress END AS progress_New");
            }
            sb.Append(", p.prod_wt");
            // sum_wt is weight times quantity, for example 0.5 × 12 gives 6.
            sb.Append(", p.prod_wt * d.qty AS sum_wt ");


            //매장전용판매 - 매대창고와 매장창고 구분
            if (GVar.ConfigDB.OptLoadplaceByStore == true)
            {
                // With store-specific load places, the place comes from product_loadplace for the
                // user's storehouse. Otherwise product_d's own loadplace is used.
                sb.Append(", pl.loadplace AS loadplace ");
            }
            else
            {
                sb.Append(", pd.loadplace AS loadplace ");
            }


            // A non-empty unit on the line overrides the product's unit.
            sb.Append(", case when d.unit_det <> '' then d.unit_det ELSE p.unit END AS unit");

            // cust_buy_name starts blank in SQL and is filled in C# below from cust_buy_code_d.
            sb.Append(", '' AS cust_buy_name, pd.cust_buy_code_d");

            sb.AppendFormat(" FROM {0} d", DET_TABLE_NAME);
            // Lines whose product has no product_m row are not shown.
            sb.Append(" INNER JOIN product_m p ON d.pcode=p.code");
            if (GVar.ConfigDB.AddonToolSmart == true && m_bizMode == BizMode.SALE)
            {
                // The subquery keeps the latest dealdate per line, so each line joins at most one
                // row.
                sb.Append(" LEFT JOIN (SELECT midx, seq, MAX(dealdate) AS max_dealdate FROM sale_ord_sd GROUP BY midx, seq) AS sd ON (sd.midx = d.midx AND sd.seq = d.seq)");
            }

            if (GVar.ConfigDB.AddonAllalor)
            {
                // The stock source depends on options. Shared stock sums the first storehouse
                // across offices, WMS sums per office and storehouse, and otherwise stock_current
                // rows for this office and storehouse are joined directly.
                if (GVar.ConfigDB.OptUseStockShare == true)
                {
                    sb.Append(" LEFT JOIN (SELECT a.pcode, a.scode, SUM(qty) AS qty");
                    sb.Append(" FROM stock_current AS a");
                    sb.Append(" WHERE");
                    sb.AppendFormat(" a.scode = {0}", J3Main.DbObject.StoreHousesTable.GetFirstDataInCache(GVar.Db, GVar.LoginUser.OfficeCode));
                    sb.Append(" GROUP BY a.pcode, a.scode) AS e ON p.code = e.pcode");
                }
                else if (GVar.ConfigDB.AddonWms == true)
                {
                    sb.Append(" LEFT JOIN (SELECT a.pcode, a.scode, SUM(qty) AS qty");
                    sb.Append(" FROM stock_current AS a");
                    sb.Append(" WHERE");
                    sb.AppendFormat(" a.ocode = {0} AND a.scode = {1}", GVar.LoginUser.OfficeCode, J3Main.DbObject.StoreHousesTable.GetFirstDataInCache(GVar.Db, GVar.LoginUser.OfficeCode));
                    sb.Append(" GROUP BY a.pcode, a.scode) AS e ON p.code = e.pcode");
                }
                else
                {
                    sb.AppendFormat(" LEFT JOIN stock_current as e ON p.code = e.pcode AND e.ocode = {0} AND e.scode = {1}", GVar.LoginUser.OfficeCode, J3Main.DbObject.StoreHousesTable.GetFirstDataInCache(GVar.Db, GVar.LoginUser.OfficeCode));
                }
            }

            if (GVar.ConfigDB.AddonAllalor)
            {
                // With the AddonAllalor flag, lines whose returncode_allalor has no category row
                // are left out.
                sb.Append(" INNER JOIN allalor_return_category AS rc ON d.returncode_allalor = rc.code");
            }

            sb.AppendFormat(" INNER JOIN {0} AS m ON (m.midx = d.midx)", MST_TABLE_NAME);
            sb.Append(" INNER JOIN product_d AS pd ON (p.code = pd.pcode)");
            if (GVar.ConfigDB.OptLoadplaceByStore == true)
            {
                // m_iLoadPlaceScode was set by RefreshSheet2 just before this call.
                sb.Append($" LEFT JOIN product_loadplace AS pl ON (pl.scode = {m_iLoadPlaceScode} AND pd.pcode = pl.pcode AND pd.ocode = pl.ocode)");
            }

            sb.AppendFormat(" WHERE d.midx = {0}", _midx);

            // The detail conditions all start with AND, so they need the WHERE clause above to
            // come first.
            AddDetailConditions(sb);

            // Limits product_d to rows for the order's own office, so each line joins at most once
            // per product.
            sb.Append(" AND pd.ocode = m.ocode");

            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                if (chkOrderProg.IsChecked == true)
                {
                    // With order-by-progress checked, lines sort by the same progress expression
                    // as progress_New, then by product name.
                    sb.Append(" ORDER BY CASE WHEN d.progress = '미지정' then '' ELSE d.progress END, d.pname");
                }
                else
                {
                    sb.Append(" ORDER BY d.seq");
                }
            }
            else
            {
                sb.Append(" ORDER BY d.seq");
            }

            if (m_dtDet != null)
            {
                m_dtDet.Dispose();
            }

            m_dtDet = GVar.Db.GetDataTable(sb.ToString());
            if (m_dtDet != null)
            {
                List<string> l_Custcode_d = new List<string>();
                for (int i = 0; i < m_dtDet.Rows.Count; i++)
                {
                    // Buyer names are fetched in a single query for all codes and then written
                    // into the rows. Rows with an empty code keep the blank cust_buy_name.
                    string custcode = m_dtDet.Rows[i]["cust_buy_code_d"].ToString();
                    if (!string.IsNullOrEmpty(custcode))
                    {
                        l_Custcode_d.Add(custcode);
                    }
                }
                if (l_Custcode_d.Count > 0)
                {
                    string l_sql = "";
                    l_sql = "SELECT c.code, c.comp_alias";
                    l_sql += " FROM customers AS c";
                    l_sql += " WHERE";
                    // Codes are joined unquoted into an IN list, for example "12,15". Repeated
                    // codes are allowed.
                    l_sql += $" c.code in ({string.Join(",",l_Custcode_d)})";

                    DataTable l_dt = GVar.Db.GetDataTable(l_sql);

                    if (l_dt != null)
                    {
                        for(int i = 0; i < l_dt.Rows.Count; i++)
                        {
                            string custcode = l_dt.Rows[i]["code"].ToString();
                            string custname = l_dt.Rows[i]["comp_alias"].ToString();
                            // Each returned customer is matched against every line, so all lines
                            // that share a buyer code get the same name.
                            for(int j = 0; j< m_dtDet.Rows.Count; j++)
                            {
                                DataRow dr = m_dtDet.Rows[j];
                                if (dr["cust_buy_code_d"].ToString().Equals(custcode))
                                {
                                    dr["cust_buy_name"] = custname;
                                }
                            }
                        }
                    }
                }

            }

            if (GVar.ConfigDB.AddonAllalor && m_dtDet != null)
            {
                // Runs only after the table is loaded, because it reads jqty, packqty and
                // bowlpackqty from every row.
                CalculateStockQtyToBox();
            }
            // Runs after the buyer names and stock split are filled, so the delivery column is
            // added to the finished table just before binding.
            AddDeliveryInfoColumnsDetail(m_dtDet);
            dataGrid2.ItemsSource = m_dtDet;
        }
        #endregion

        #region 데이터 처리 - 선택, 수정, 삭제

        /// <summary>
        /// 마스터 그리드에서 선택한 행의 데이터를 반환한다.
        /// ResultMasterIdx에 선택 결과를 지정한 다음 창을 닫는다. (ShowDialog 전용)
        /// </summary>
        private void DataSelect()
        {
            // A handle below 0 means no data row is focused, so nothing can be returned.
            int selIndex = dataview.FocusedRowHandle;
            if (selIndex < 0)
            {
                System.Windows.MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return;
            }

            var v = dataGrid1.GetRow(selIndex) as DataRowView;
            if (v == null)
            {
                System.Windows.MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return;
            }

            #region 선택한 주문이 반품 주문일 경우 체크하여 선택되지 않도록
            // In return-search mode, an order that already has return lines referring to it cannot
            // be selected.
            if (GVar.ConfigDB.AddonAllalor && m_bizMode == BizMode.SALE && m_bFindReturnYn && !ReturnPossibilityYn((int)v.Row["midx"]))
            {
                System.Windows.MessageBox.Show("선택한 주문서는 이미 반품내역이 있습니다.\n확인 후 다시 선택하여 주십시오.", "확인");
                return;
            }
            #endregion

            #region ShowDialog로 실행됐을 경우
            // When the window is opened with ShowDialog, the selected midx is returned through
            // ResultMasterIdx and the window closes. Otherwise the order is opened in an input
            // panel.
            if (System.Windows.Interop.ComponentDispatcher.IsThreadModal == true)
            {
                // Only midx is returned. The caller reads ResultMasterIdx after ShowDialog returns
                // true.
                this.ResultMasterIdx = (int)v.Row["midx"];
                DialogResult = true;
                return;
            }
            #endregion

            #region 선택한 수주서를 이미 존재하는 SaleOrderSaveUC로 연결
            // Non-modal selection routes the order to an entry panel. With the AddonAllalor flag,
            // SALE opens or reuses a panel and BUY reloads a panel chosen by customer type. With
            // Belnenor, SALE picks the panel by order-sheet type. Otherwise a panel is opened or
            // reused.
            if (GVar.ConfigDB.AddonAllalor)
            {
                int iSelectedIdx = (int)v.Row["midx"];
                if (m_bizMode == BizMode.SALE)
                {
                    var wndNewPanel = new SaleOrderSaveUC(m_bizMode, iSelectedIdx);
                    var fEx = ((MainWindow)Application.Current.MainWindow).MdiChildShow(wndNewPanel);
                    // MdiChildShow returns an already open panel instead of the new one. In that
                    // case the existing panel is reloaded with the chosen order.
                    if (fEx != null && fEx != wndNewPanel)
                    {
                        ((SaleOrderSaveUC)fEx).RefreshDataTable(iSelectedIdx, m_bFindReturnYn);
                    }
                }
                else
                {
                    MdiChildCommon wndNewPanel = null;
                    if (m_iCustType == 0)
                    {
                        // Customer types 0 and 1 both reload the plain BUY panel, while type 2
                        // uses the tag with the foreign suffix.
                        wndNewPanel = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(typeof(SaleOrderSaveUC).Name + "_" + BizMode.BUY.ToString(), true);
                    }
                    else if (m_iCustType == 1)
                    {
                        wndNewPanel = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(typeof(SaleOrderSaveUC).Name + "_" + BizMode.BUY.ToString(), true);
                    }
                    else if (m_iCustType == 2)
                    {
                        wndNewPanel = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(typeof(SaleOrderSaveUC).Name + "_" + BizMode.BUY.ToString() + "_Foreign", true);
                    }

                    // If no panel is returned for the tag, nothing is loaded.
                    if (wndNewPanel != null)
                    {
                        ((SaleOrderSaveUC)wndNewPanel).RefreshDataTable(iSelectedIdx, false);
                    }
                }
            }
            else if (GVar.ConfigDB.AddonBelnenor == true)
            {
                #region 주문서 구분별 화면 연결
                int iSelectedIdx = (int)v.Row["midx"];
                if (m_bizMode == BizMode.SALE)
                {
                    MdiChildCommon wndNewPanel = null;
                    if (m_iBelnenorType == 0)
                    {
                        // Each order-sheet type has its own tag suffix. If no panel comes back,
                        // nothing is loaded.
                        wndNewPanel = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(typeof(SaleOrderSaveUC).Name + "_" + BizMode.SALE.ToString(), true);
                    }
                    else if (m_iBelnenorType == 1)
                    {
                        wndNewPanel = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(typeof(SaleOrderSaveUC).Name + "_" + BizMode.SALE.ToString() + "_Door", true);
                    }
                    else if (m_iBelnenorType == 2)
                    {
                        wndNewPanel = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(typeof(SaleOrderSaveUC).Name + "_" + BizMode.SALE.ToString() + "_Frame", true);
                    }

                    if (wndNewPanel != null)
                    {
                        ((SaleOrderSaveUC)wndNewPanel).RefreshDataTable(iSelectedIdx, false);
                    }
                }
                else
                {
                    // BUY with Belnenor opens or reuses the standard panel like the default
                    // branch.
                    var wndNewPanel = new SaleOrderSaveUC(m_bizMode, iSelectedIdx);
                    var fEx = ((MainWindow)Application.Current.MainWindow).MdiChildShow(wndNewPanel);
                    if (fEx != null && fEx != wndNewPanel)
                    {
                        ((SaleOrderSaveUC)fEx).RefreshDataTable(iSelectedIdx, false);
                    }
                }
                #endregion
            }
            else
            {
                int iSelectedIdx = (int)v.Row["midx"];
                var wndNewPanel = new SaleOrderSaveUC(m_bizMode, iSelectedIdx);
                var fEx = ((MainWindow)Application.Current.MainWindow).MdiChildShow(wndNewPanel);
                if (fEx != null && fEx != wndNewPanel)
                {
                    ((SaleOrderSaveUC)fEx).RefreshDataTable(iSelectedIdx, false);
                }
            }
            #endregion
        }

        /// <summary>
        /// Splits each line's stock quantity jqty into box, bowl and piece counts using the
        /// product's pack sizes, and writes them into the placeholder columns from the query.
        /// </summary>
        private void CalculateStockQtyToBox()
        {
            if (m_dtDet == null)
                return;

            int I = 0;

            double dQty = 0;
            double dQtyForBox = 0;
            double dQtyForBowl = 0;
            double dQtyForPiece = 0;

            int iPackQty = 0;
            int iBowlPackQty = 0;


            I = 0;
            for (; I < m_dtDet.Rows.Count; I++)
            {
                dQty = 0;
                dQtyForBox = 0;
                dQtyForBowl = 0;
                dQtyForPiece = 0;

                iPackQty = 0;
                iBowlPackQty = 0;

                DataRow l_dr;
                l_dr = m_dtDet.Rows[I];

                #region 현재고를 박스단위로 나눠서 표시

                // IFNULL in the query turns a missing stock row into 0, so jqty always parses.
                dQty = double.Parse(l_dr["jqty"].ToString());

                iBowlPackQty = GMod.ConvertToInt(l_dr["bowlpackqty"].ToString());
                iPackQty = GMod.ConvertToInt(l_dr["packqty"].ToString());

                // Bowl use selects the three-way split. Otherwise stock splits into boxes and
                // pieces only, and bowl_jqty keeps its SQL value 0.
                if (GVar.IsBowlUse == true)
                {
                    GMod.CalculateQtyToBox(dQty, iPackQty, iBowlPackQty, out dQtyForBox, out dQtyForBowl, out dQtyForPiece);
                    l_dr["bowl_jqty"] = dQtyForBowl;
                    l_dr["box_jqty"] = dQtyForBox;
                    l_dr["piece_jqty"] = dQtyForPiece;
                }
                else
                {
                    GMod.CalculateQtyToBox(dQty, iPackQty, out dQtyForBox, out dQtyForPiece);
                    l_dr["box_jqty"] = dQtyForBox;
                    l_dr["piece_jqty"] = dQtyForPiece;
                }


                // Accepts the computed values so the rows are not marked as modified.
                l_dr.AcceptChanges();

                #endregion

            }
        }

        #endregion

        /// <summary>입력 창에서 거래처가 선택됐을 때 검색에 반영한다.</summary>
        public void ChangeCustomer(int _customerCode, string _customerName)
        {
            // If the same customer code is already set, no search runs.
            if (fbCustomer.GetCodeToInt() == _customerCode)
                return;

            // Sets a single customer and reruns the search, replacing any multi-customer choice in
            // the finder.
            fbCustomer.SetTextCode(_customerCode, _customerName);
            RefreshSheet();
        }

        private void chkOrderProg_Click(object sender, RoutedEventArgs e)
        {
            // Saves the order-by-progress choice and reruns the search.
            m_cfgForm.SetValue("chkOrderProg", chkOrderProg.IsChecked.ToString());
            ControlsUtil.PerformClick(btnQuery);
        }

        #region 수발주 자료일괄삭제

        private void btnDelAll_Click(object sender, RoutedEventArgs e)
        {
            // The handler stops here when CheckAuth rejects delete rights on the entry screen for
            // this mode.
            if (!GVar.Auth.CheckAuth(typeof(SaleOrderSaveUC).Name, m_bizMode.ToString(), AuthorityType.DEL))
                return;

            if (dataGrid1.VisibleRowCount == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str05546, "");
                return;
            }
            if (dataGrid1.SelectedItems.Count == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str05371, "");
                return;
            }

            // The prompt is formatted from the delete question and the number of selected orders.
            // Any answer other than No continues.
            if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04025, Properties.Resources.MSG_DEL_YN, dataGrid1.SelectedItems.Count), Properties.Resources.Str00321) == MessageBoxResult.No)
            {
                return;
            }

            // The wait cursor covers the whole delete. DataDelete also resets it when an order
            // fails.
            this.Cursor = Cursors.Wait;
            DataDelete();
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// 화면에 표시 중인 현재 마스터에 해당하는 항목을 삭제한다.
        /// </summary>
        private void DataDelete()
        {
            // bDeleted stays true only if every selected order's lines were removed.
            bool bDeleted = true;
            string sMidx = string.Empty;
            string sDeletedMidxs = string.Empty;

            // The progress total is the number of selected orders, one step each.
            double totItems = double.Parse(dataGrid1.SelectedItems.Count.ToString());
            var wndProgress = new ProgressDialog();

            wndProgress.Show(this.Owner, "자료 삭제중...", totItems);

            // Deletion stops at the first order that fails. Orders already processed stay deleted
            // and are removed from the grid below.
            foreach (DataRowView rowv in dataGrid1.SelectedItems)
            {
                sMidx = rowv.Row["midx"].ToString();

                wndProgress.Increase();

                if (DataDelete_Det(sMidx) == false)
                {
                    this.Cursor = Cursors.Arrow;
                    wndProgress.Close();
                    bDeleted = false;
                    break;
                }
                else
                {
                    // The ids are collected as text such as ",12,15". The rows are taken out of
                    // m_dtMast only after the loop, once SelectedItems is no longer being
                    // iterated.
                    sDeletedMidxs += string.Format(",{0}", sMidx);
                }
            }

            wndProgress.Close();

            if (sDeletedMidxs != string.Empty)
            {
                // Every id was appended with a leading comma. For example, ",12,15" becomes
                // ["12","15"].
                string[] sArrMidx = sDeletedMidxs.Substring(1).Split(',');
                wndProgress = new ProgressDialog();
                wndProgress.Show(this.Owner, "그리드에 적용중...", double.Parse(sArrMidx.Length.ToString()));
                for (int i = 0; i < sArrMidx.Length; i++)
                {
                    wndProgress.Increase();
                    GVar.Db.DataRowDelete(m_dtMast, sArrMidx[i]);
                }
                wndProgress.Close();
            }

            if (bDeleted == true)
            {
                // The success message appears only when no order failed.
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false);
                this.dataGrid1.View.Focus();
            }
        }
        #endregion

        #region 자료일괄삭제 상세(sale_ord_d/buy_ord_d) 가공시 삭제하기 위한 메서드
        /// <summary>
        /// DET_TABLE_NAME(sale_ord_d/buy_ord_d)에 대한 가공 삭제 메서드
        /// </summary>
        /// <param name="_sMidx"></param>
        /// <returns></returns>
        private bool DataDelete_Det(string _sMidx)
        {
            // Deletes one order's lines one at a time. Before each line it checks that the line
            // may be deleted and that its serial numbers are not used elsewhere. After a delete it
            // releases the line's serial records.
            bool bDeleted = true;
            string sSql = string.Empty;
            DataTable dtDataTable = null;

            // The lines are read in seq order, so deletion goes from the lowest seq up.
            sSql = "SELECT d.seq, d.midx FROM " + DET_TABLE_NAME + " AS d WHERE d.midx = " + _sMidx;
            sSql += " ORDER BY d.seq";

            dtDataTable = GVar.Db.GetDataTable(sSql);

            // A failed read counts as a failure, which stops the whole bulk delete in DataDelete.
            if (dtDataTable == null)
                return false;

            // An order with no lines counts as success. This method removes only lines, never the
            // master.
            if (dtDataTable.Rows.Count == 0)
                return true;


            foreach (DataRow dr in dtDataTable.Rows)
            {
                // Validation runs per line. The first invalid line stops the remaining lines of
                // this order, but lines already deleted stay deleted.
                if (m_dbDet.IsValidDelete(_sMidx, dr["seq"].ToString()) == false)
                {
                    if (m_dbDet.LastInvalidErrMessage != string.Empty)
                    {
                        System.Windows.MessageBox.Show(m_dbDet.LastInvalidErrMessage);
                    }
                    else
                    {
                        System.Windows.MessageBox.Show(Properties.Resources.Str03985);
                    }
                    bDeleted = false;
                    break;
                }

                // Any serial already used by another record blocks this line and the rest of the
                // order.
                string sUsedSerialno = GetUsedSerialNo(_sMidx, dr["seq"].ToString());
                if (string.IsNullOrEmpty(sUsedSerialno) == false)
                {
                    MessageBox.Show($"수정할 수 없는 내역이 포함되어있습니다.\n시리얼번호 : {sUsedSerialno}");
                    bDeleted = false;
                    break;
                }

                if (m_dbDet.DeleteRow(_sMidx, dr["seq"].ToString(), true) == false)
                {
                    bDeleted = false;
                    break;
                }
                else if (GVar.ConfigDB.AddonSerialManager)
                {
                    int iType = 0;
                    // The serial slip_type searched depends on the mode: 8 for BUY, 17 otherwise.
                    if (m_bizMode == BizMode.BUY)
                    {
                        iType = 8;
                    }
                    else
                    {
                        iType = 17;
                    }
                    
                    var sSQL = "";
                    sSQL = "SELECT sd.midx, sd.seq, s.serialno FROM serial_d AS sd ";
                    sSQL += " INNER JOIN serial_m AS s ON s.midx = sd.midx";
                    sSQL += " WHERE";
                    sSQL += string.Format(" sd.slip_midx = {0} AND sd.slip_seq = {1} AND sd.slip_type = {2}"
                        , _sMidx, dr["seq"].ToString(), iType
                    );
                    DataTable dtSerial = GVar.Db.GetDataTable(sSQL);
                    string sSerialno = string.Empty;
                    string sROW_SQL = string.Empty;

                    // The latest serial_d record of each serial, the one with the highest seq,
                    // shows its last use. A slip type other than this mode's puts the serial in
                    // the list.
                    if (dtSerial != null)
                    {
                        foreach (DataRow row in dtSerial.Rows)
                        {
                            sROW_SQL = string.Format("SELECT d.slip_type FROM serial_d AS d WHERE d.midx = {0} ORDER BY d.seq DESC LIMIT 1", row["midx"]);
                            //해당 등록된 시리얼번호가 다른 패킹, 출고에서 사용중인지 확인
                            if (Convert.ToInt32(GVar.Db.ExecuteScalar(sROW_SQL, false)) != iType)
                            {
                                sSerialno += $"{row["serialno"]}, ";
                            }
                        }
                        // 시리얼번호 사용중인 파트가 있는 경우 경고창 띄우기
                        if (string.IsNullOrEmpty(sSerialno) == false)
                        {
                            // The line is already deleted at this point. The message lists the
                            // serials, their records are left unchanged, and the loop continues
                            // with the next line.
                            MessageBox.Show($"수정할 수 없는 내역이 포함되어있습니다.\n시리얼번호 : {sSerialno.Substring(0, sSerialno.Length - 2)}");
                        }
                        else
                        {
                            // With no listed serial, each serial record linked to the deleted line
                            // is released.
                            for (int i = 0; i < dtSerial.Rows.Count; i++)
                            {
                                if (m_bizMode == BizMode.BUY)
                                {
                                    // For BUY, the whole serial_m row is removed. For SALE, only
                                    // the link row is removed and the serial is marked as not
                                    // shipped out.
                                    sSQL = $"DELETE FROM serial_m WHERE midx = {dtSerial.Rows[i]["midx"].ToString()}";
                                    GVar.Db.ExecuteNonQuery(sSQL);
                                }
                                else
                                {
                                    sSQL = $"DELETE FROM serial_d WHERE midx = {dtSerial.Rows[i]["midx"].ToString()} AND seq = {dtSerial.Rows[i]["seq"].ToString()}";
                                    GVar.Db.ExecuteNonQuery(sSQL);

                                    sSQL = $"UPDATE serial_m AS s SET s.out_yn = 0 WHERE s.midx = {dtSerial.Rows[i]["midx"].ToString()}";
                                    GVar.Db.ExecuteNonQuery(sSQL);
                                }
                            }
                        }
                    }
                }


            }

            // false tells DataDelete that this order stopped partway.
            return bDeleted;
        }

        /// <summary>
        /// 해당 라인의 시리얼번호 중 다른 패킹, 출고에서 사용중인 번호 목록을 반환한다.
        /// </summary>
        private string GetUsedSerialNo(string _sMidx, string _sSeq)
        {
            // Without the serial manager nothing is tracked, so no serial can block a delete.
            if (!GVar.ConfigDB.AddonSerialManager)
                return string.Empty;

            // The slip type searched depends on the mode: 8 for BUY, 17 otherwise.
            int iType = (m_bizMode == BizMode.BUY) ? 8 : 17;
            string sSQL = "SELECT sd.midx, sd.seq, s.serialno FROM serial_d AS sd ";
            sSQL += " INNER JOIN serial_m AS s ON s.midx = sd.midx";
            sSQL += string.Format(" WHERE sd.slip_midx = {0} AND sd.slip_seq = {1} AND sd.slip_type = {2}", _sMidx, _sSeq, iType);
            DataTable dtSerial = GVar.Db.GetDataTable(sSQL);
            string sSerialno = string.Empty;
            if (dtSerial == null)
                return sSerialno;

            foreach (DataRow row in dtSerial.Rows)
            {
                string sROW_SQL = string.Format("SELECT d.slip_type FROM serial_d AS d WHERE d.midx = {0} ORDER BY d.seq DESC LIMIT 1", row["midx"]);
                // A serial whose latest record has another slip type is listed as used.
                if (Convert.ToInt32(GVar.Db.ExecuteScalar(sROW_SQL, false)) != iType)
                {
                    sSerialno += $"{row["serialno"]}, ";
                }
            }
            // The trailing ", " is cut, so "A1, B2, " becomes "A1, B2".
            return sSerialno == string.Empty ? sSerialno : sSerialno.Substring(0, sSerialno.Length - 2);
        }


        #endregion

        #region 세부내역에 납품내역 추가
        /// <summary>
        /// Adds a delivery_info text column to the line table. It fills the column from the order's
        /// dealtype 0 delivery records, listing each delivery's date and quantity per line.
        /// </summary>
        private void AddDeliveryInfoColumnsDetail(DataTable _dtTable)
        {
            if (saleOrdForm.GetValue("수주납품내역조회", "False") == "True")
            {
                dataGrid2.Columns.GetColumnByFieldName("delivery_info").Visible = true;
                dataGrid2.Columns.GetColumnByFieldName("delivery_info").ShowInColumnChooser = true;

                // The column is added to the freshly loaded table on every refresh.
                if (!_dtTable.Columns.Contains("delivery_info"))
                {
                    _dtTable.Columns.Add("delivery_info", typeof(string));
                }
                if (_dtTable.Rows.Count > 0)
                {
                    var sb = new StringBuilder();
                    string sDetailTableName = string.Empty;
                    if (m_bizMode == BizMode.BUY)
                    {
                        sDetailTableName = "buy_ord_sd";
                    }
                    else
                    {
                        sDetailTableName = "sale_ord_sd";
                    }
                    // The deliveries for all lines of the order are fetched, unless there is only
                    // one line, in which case only that seq is fetched. dealtype 0 is the only
                    // type read.
                    sb.AppendFormat("SELECT midx, seq, dealdate, dealqty FROM {0} WHERE midx = {1}", sDetailTableName, _dtTable.Rows[0]["midx"]);
                    sb.Append(" AND dealtype = 0");
                    // With a single line, the query narrows to its seq, and every delivery found
                    // then belongs to row 0.
                    if (_dtTable.Rows.Count == 1)
                    {
                        sb.AppendFormat(" AND seq = {0}", _dtTable.Rows[0]["seq"]);
                    }
                    DataTable dtTemp = GVar.Db.GetDataTable(sb.ToString());
                    if (dtTemp != null && dtTemp.Rows.Count > 0)
                    {
                        int iSeq_First = 0;
                        int iSeq_Current = 0;

                        string sDeliveryInfo = string.Empty;
                        foreach (DataRow r in dtTemp.Rows)
                        {
                            DataRow d;
                            if (_dtTable.Rows.Count == 1)
                            {
                                d = _dtTable.Rows[0];
                            }
                            else
                            {
                                // With several lines, each delivery row is matched by seq. A seq
                                // missing from the line table is skipped.
                                var drs = _dtTable.Select(string.Format("seq = {0}", r["seq"]));
                                if (drs != null && drs.Length > 0)
                                {
                                    d = drs[0];
                                }
                                else
                                {
                                    d = null;
                                }
                            }
                            if (d != null)
                            {
                                iSeq_Current = (int)r["seq"];
                                // Consecutive rows with the same seq are joined, for example
                                // "dealdate(5), dealdate(3)". A new seq starts a new string.
                                if (iSeq_First == iSeq_Current)
                                {
                                    sDeliveryInfo += ", ";
                                }
                                else
                                {
                                    sDeliveryInfo = string.Empty;
                                }
                                // Each entry is the dealdate formatted yyyy-MM-dd, followed by the
                                // dealqty in parentheses.
                                sDeliveryInfo += string.Format("{0}({1})", string.Format("{0:yyyy-MM-dd}", r["dealdate"]), r["dealqty"]);
                                // The row is overwritten with the growing string each time, so it
                                // ends up holding every delivery of that run.
                                d["delivery_info"] = sDeliveryInfo;
                                iSeq_First = iSeq_Current;
                            }
                        }
                        // Accepting changes keeps the filled values from counting as edits.
                        _dtTable.AcceptChanges();
                        dtTemp.Dispose();
                    }
                }
            }
            else
            {
                dataGrid2.Columns.GetColumnByFieldName("delivery_info").Visible = false;
                dataGrid2.Columns.GetColumnByFieldName("delivery_info").ShowInColumnChooser = false;
            }
        }
        #endregion


        /// <summary>
        /// 고객 구분 및 반품 조회 여부가 바뀌면 검색 조건에 반영한다.
        /// </summary>
        /// <param name="_iCustType"></param>
        public void ChangeCustType_Allalor(int _iCustType, bool _bFindReturnYn = false)
        {            
            // onlyNeedRefresh records whether either setting changed, so at most one search runs.
            var onlyNeedRefresh = false;

            if (m_iCustType != _iCustType)
            {
                m_iCustType = _iCustType;
                #region 거래처검색부분 parms 설정
                // A new params object carries the new customer type to the customer finder.
                var parmsCust = new CustomersFindWindow.Params("");
                parmsCust.BizMode = m_bizMode;
                parmsCust.IsAllowMultiSelect = true;
                parmsCust.iCustType = m_iCustType;
                fbCustomer.Parms = parmsCust;
                #endregion parms 설정 끝
                onlyNeedRefresh = true;
            }

            if (m_bFindReturnYn != _bFindReturnYn)
            {
                m_bFindReturnYn = _bFindReturnYn;

                // Return search uses the BOTH background and a plain search uses SALE, the same
                // rule as in the constructor.
                if (m_bFindReturnYn == true)
                {
                    ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BOTH, true);
                }
                else
                {
                    ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE, true);
                }
                onlyNeedRefresh = true;
            }

            if (onlyNeedRefresh)
            {
                RefreshSheet();
            }
        }


        #region 엑셀변환
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Shows a message only. No export is performed.
            System.Windows.MessageBox.Show("내보내기 형식이 아직 정해지지 않았습니다.", "확인");
        }
        #endregion

        private void cmbReturnAllalor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores the selection made in InitControls, which has no removed items. Later
            // changes are saved and rerun the search.
            if (e.RemovedItems.Count == 0)
                return;

            m_cfgForm.SetValue("수주검색_자료구분", cmbReturnAllalor.SelectedIndex.ToString());

            ControlsUtil.PerformClick(btnQuery);
        }

        #region 신규 전표 생성

        /// <summary>
        /// Starts a new order for a customer taken from the finder or from the focused row, then
        /// closes this window.
        /// </summary>
        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            // 워킹리스트에 마우스가 아무것도 없거나 검색창에 지정된 거래처가 없을 시 경고창
            int l_iCustCode = -1;
            string l_sCustName = string.Empty;
            // At least a focused row or a chosen customer is needed to start a new order.
            if (dataGrid1.View.FocusedRowHandle < 0 && fbCustomer.GetCodeToInt() == 0)
            {
                MessageBox.Show("새 주문서를 입력할 자료(거래처)를 선택하세요.", "확인");
                return;
            }
            // A single customer chosen in the search box takes priority over the focused grid row.
            // A multi-customer search falls back to the grid row.
            if (fbCustomer.GetCodeToInt() > 0 && fbCustomer.ResultMutiCode == string.Empty)
            {
                l_iCustCode = fbCustomer.GetCodeToInt();
                l_sCustName = fbCustomer.Text;
            }
            // 그리드가 선택되어 있다면 해당 행에 있는 거래처 코드를 넘겨준다.
            else
            {
                // The focused master row supplies ccode and comp_alias.
                l_iCustCode = GMod.ConvertToInt(dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "ccode"));
                l_sCustName = dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "comp_alias").ToString();
            }

            var wndNewPanel = new SaleOrderSaveUC(m_bizMode);
            // fEx is null when the shown panel is not a SaleOrderSaveUC. In that case nothing
            // happens and this window stays open.
            var fEx = ((MainWindow)Application.Current.MainWindow).MdiChildShow(wndNewPanel, false, true) as SaleOrderSaveUC;
            if (fEx == null)
                return;

            // A newly shown panel receives the customer through SetArgs. An existing panel starts
            // a new slip directly.
            if (fEx == wndNewPanel)
            {
                //KeyValuePair<컨트롤name, 넘겨줄 값>
                Dictionary<string, object> dic = new Dictionary<string, object>() {
                    {"custcode", l_iCustCode},
                    {"custname", l_sCustName}
                };

                fEx.SetArgs(dic);
            }
            else
            {
                fEx.DoNewSlip(l_iCustCode, l_sCustName);
            }

            // This window closes only after the customer has been handed to a panel.
            this.Close();
        }
        #endregion 신규 전표 생성
        #region 중복건 자료 체크
        /// <summary>
        /// Flags in m_dtMast the newest order of each group of orders that share order date,
        /// delivery date, customer and the same product:quantity list.
        /// </summary>
        private void CheckDuplocation(DataTable _dtMast, string _sWhr)
        {
         
            // With no master rows there is nothing to flag, and the column is not added.
            if (_dtMast == null || _dtMast.Rows.Count == 0) return;

            // 검색 결과들의 상세 내역만 RAW로 가져오기
            var sb = new StringBuilder();
            // Reuses the master WHERE text without GROUP BY or the line-status filter, so every
            // line of each listed order comes back.
            sb.Append("SELECT m.midx, m.orddate, m.deliverydate, m.ccode, d.pcode, d.qty ");
            sb.Append($"FROM {MST_TABLE_NAME} AS m ");
            sb.Append($" INNER JOIN {DET_TABLE_NAME} AS d ON m.midx = d.midx ");
            sb.Append(" INNER JOIN customers AS c ON m.ccode = c.code ");
            // _sWhr starts with " WHERE", so it follows the joins directly.
            sb.Append(_sWhr);

            DataTable dtDetail = GVar.Db.GetDataTable(sb.ToString());
            // For example, orders 12 and 15 with the same dates, customer and lines "7:2|9:1" form
            // one group, and only 15 is flagged.
            if (dtDetail == null || dtDetail.Rows.Count == 0) return;

            // 전표별로 주문일, 납기일, 거래처, 품목:수량 목록을 만든 다음 같은 구성끼리 묶는다.
            HashSet<int> dupMidxs = new HashSet<int>(
             dtDetail.AsEnumerable()
                .GroupBy(r => Convert.ToInt32(r["midx"]))
                .Select(g => new
                {
                    midx = g.Key,
                    orddate = Convert.ToDateTime(g.First()["orddate"]),
                    deliverydate = Convert.ToDateTime(g.First()["deliverydate"]),
                    ccode = Convert.ToInt32(g.First()["ccode"]),
                    itemsKey = string.Join("|",
                        g.OrderBy(r => r["pcode"].ToString())
                         .Select(r => $"{r["pcode"]}:{Convert.ToDouble(r["qty"])}")
                    )
                })
                .ToList()
                .GroupBy(x => new { x.orddate, x.deliverydate, x.ccode, x.itemsKey })
                .Where(g => g.Count() > 1)
                // 같은 구성의 전표 중 가장 최근 전표를 중복으로 표시
                .Select(g => g.OrderByDescending(x => x.midx).First().midx)
            );

            // The column is added after loading because it is not part of the query. m_dtMast is
            // reloaded on every search, so the flags are recomputed each time.
            if (!_dtMast.Columns.Contains("is_duplicate"))
                _dtMast.Columns.Add("is_duplicate", typeof(bool));

            // Every row gets an explicit true or false, so no row is left with a null flag.
            foreach (DataRow row in _dtMast.Rows)
            {
                int midx = Convert.ToInt32(row["midx"]);
                row["is_duplicate"] = dupMidxs.Contains(midx); 
            }
        }
        #endregion


        #region 납기일 일괄변경
        /// <summary>
        /// Collects the selected orders and refuses the whole batch if any has input_type 98. It
        /// drops orders whose customer lock fails and passes the rest to the date-change dialog.
        /// </summary>
        private void btnChangeDate_Click(object sender, RoutedEventArgs e)
        {
            //납기일 변경 전 권한 확인 후 먼저 있던 오류 data table 초기화
            if (GVar.Auth.CheckAuth("SaleOrderSaveUC", m_bizMode.ToString(), AuthorityType.EDIT) == false)
            {
                return;
            }
            // Errors from an earlier run are cleared so the summary lists only this run.
            m_dtTable_Err.Clear();

            int iCount = 0;
            DataTable dt = new DataTable();
            // dt has m_dtMast's columns but no rows. The selected rows are imported into it.
            dt = m_dtMast.Clone();
            // Rows.Find below needs a primary key. Without the Allalor add-on, the table does not
            // get one on load.
            m_dtMast.PrimaryKey = new DataColumn[] { m_dtMast.Columns["midx"] };

            string canNotChangeMidx = string.Empty;

            foreach (DataRowView rowv in dataGrid1.SelectedItems)
            {
                DataRow row = rowv.Row;
                int iMidx = GMod.ConvertToInt(row["midx"].ToString());
                if (iMidx > 0)
                {
                    // Rows with midx 0 or less are skipped, so iCount counts only the rows that
                    // are actually imported.
                    dt.ImportRow(m_dtMast.Rows.Find(iMidx));
                    iCount++;
                }

                // 쇼핑몰에서 등록한 수주서는 변경 안함.
                if (GMod.ConvertToInt(row["input_type"].ToString()) == 98)
                {
                    // An input_type 98 order is still imported and counted. The check after the
                    // loop then stops the whole batch.
                    canNotChangeMidx += iMidx.ToString() + ",";
                }

            }

            if (canNotChangeMidx.EndsWith(","))
            {
                canNotChangeMidx = canNotChangeMidx.Substring(0, canNotChangeMidx.Length - 1);
            }

            string sMsg = string.Empty;

            if (iCount <= 0)
            {
                MessageBox.Show(sMsg + "※ 변경할 전표를 선택하지 않았거나, 변경 가능한 전표가 없습니다.", Properties.Resources.Str01055);
                return;
            }

            if (canNotChangeMidx.Length > 0)
            {
                // Any listed order blocks the batch, and the message shows their ids, for example
                // "12,15".
                MessageBox.Show(sMsg + "※ 선택한 전표중 쇼핑몰에서 등록한 내역이 있습니다.(주문번호: " + canNotChangeMidx + ")", Properties.Resources.Str01055);
                return;
            }

            if (sMsg != string.Empty)
                MessageBox.Show(sMsg, Properties.Resources.Str01055);

            // The loop walks backwards because RemoveAt shifts later indexes.
            for (int i = dt.Rows.Count - 1; i >= 0; i--)
            {
                DataRow dr = dt.Rows[i];
                // Rows whose customer lock cannot be taken are dropped, and an error entry is
                // recorded for each one.
                if (CustLockAcqurie(dr) == false)
                {
                    dt.Rows.RemoveAt(i);
                }
            }

            // If every lock failed, the dialog is skipped, and the refresh and the summary still
            // run.
            if (dt != null && dt.Rows.Count > 0)
            {
                // The dialog receives only the orders whose customer lock was taken.
                var SODChange = new SaleOrderDateChangeDialog(m_bizMode, dt);

                SODChange.Owner = this.Owner;
                // If the dialog is cancelled, the grid is not refreshed and no error summary is
                // shown.
                if (SODChange.ShowDialog() != true)
                {
                    return;
                }
            }

            // The list refreshes whether or not any order reached the dialog.
            RefreshSheet();

            // A shortfall is reported only through ShowErrDataTable, which shows nothing when the
            // lock option is off.
            if (iCount != dt.Rows.Count)
                ShowErrDataTable("※ 처리대상 " + iCount.ToString() + "건 중 " + dt.Rows.Count.ToString() + "건 성공");

        }




        #endregion

        // 수주서 및 발주서 목록 선택 자료 별도 삭제
        #region 선택 자료 일괄 삭제
        private void btnSelDel_Click(object sender, RoutedEventArgs e)
        {
            //삭제 전 권한 확인 후 먼저 있던 오류 data table 초기화
            if (GVar.Auth.CheckAuth("SaleOrderSaveUC", m_bizMode.ToString(), AuthorityType.DEL) == false)
            {
                return;
            }
            // Errors from an earlier run are cleared so the summary lists only this run.
            m_dtTable_Err.Clear();

            // 품목의 유무 상관없이 마스터 삭제
            if (MsgBox.ShowYesNo("선택한 전표를 일괄삭제 하시겠습니까?", Properties.Resources.Str01055) == MessageBoxResult.No)
            {
                return;
            }

            int iCount = 0;
            DataTable dt = new DataTable();
            dt = m_dtMast.Clone();
            m_dtMast.PrimaryKey = new DataColumn[] { m_dtMast.Columns["midx"] };

            string canNotDeleteMidx = string.Empty;

            foreach (DataRowView rowv in dataGrid1.SelectedItems)
            {
                DataRow row = rowv.Row;
                int iMidx = GMod.ConvertToInt(row["midx"].ToString());
                if (iMidx > 0)
                {
                    // Only orders with a positive midx are imported and counted. The input_type
                    // check then runs for every selected row.
                    dt.ImportRow(m_dtMast.Rows.Find(iMidx));
                    iCount++;
                }

                // 쇼핑몰에서 등록한 수주서는 삭제 안함.
                if (GMod.ConvertToInt(rowv["input_type"].ToString()) == 98)
                {
                    canNotDeleteMidx += iMidx.ToString() + ",";
                }
            }

            if (canNotDeleteMidx.EndsWith(","))
            {
                canNotDeleteMidx = canNotDeleteMidx.Substring(0, canNotDeleteMidx.Length - 1);
            }

            string sMsg = string.Empty;

            if (iCount <= 0)
            {
                MessageBox.Show(sMsg + "※ 삭제할 전표를 선택하지 않았거나, 삭제 가능한 전표가 없습니다.", Properties.Resources.Str01055);
                return;
            }

            if (canNotDeleteMidx.Length > 0)
            {
                // Any input_type 98 order blocks the whole delete, and its id is listed.
                MessageBox.Show(sMsg + "※ 선택한 전표중 쇼핑몰에서 등록한 내역이 있습니다.(주문번호: " + canNotDeleteMidx + ")", Properties.Resources.Str01055);
                return;
            }

            if (sMsg != string.Empty)
                MessageBox.Show(sMsg, Properties.Resources.Str01055);

            bool bIsDelete = false;

            bIsDelete = true;

            SaleOrderMstTable db = new SaleOrderMstTable(GVar.Db, m_bizMode);

            if (bIsDelete == true)
            {
                int iCont = 0;
                foreach (DataRow dr in dt.Rows)
                {
                    // iCont counts orders whose lock was acquired, not orders that were actually
                    // deleted. A failed DeleteRow still counts as a success in the summary.
                    if (CustLockAcqurie(dr, true))
                    {
                        string l_sSql = string.Empty;

                        // A new line-table object per order deletes that order's lines.
                        SaleOrderDetTable db2 = new SaleOrderDetTable(GVar.Db, m_bizMode, BelnenorMakeType.BASIC);

                        // All lines are read whatever their status, so each line is deleted before
                        // the master.
                        l_sSql = $" SELECT * FROM {(m_bizMode == BizMode.SALE ? "sale_ord_d" : "buy_ord_d")} AS d WHERE d.midx={dr["midx"]}";
                        DataTable lt_Details = GVar.Db.GetDataTable(l_sSql);
                        ProgressDialog wnd = null;
                        // A progress dialog appears only for orders with two or more lines.
                        if (lt_Details.Rows.Count > 1)
                        {
                            wnd = new ProgressDialog();
                            wnd.Show(this.Owner, Properties.Resources.Str04339, lt_Details.Rows.Count);
                        }

                        for (int j = 0; j < lt_Details.Rows.Count; j++)
                        {
                            // Detail lines are deleted before the master. The progress bar only
                            // advances on successful line deletes.
                            if (db2.DeleteRow(lt_Details.Rows[j]["midx"].ToString(), lt_Details.Rows[j]["seq"].ToString(), true) == true)
                                if (wnd != null) wnd.Increase();
                        }

                        iCont++;

                        if (wnd != null)
                            wnd.Close();

                        if (db.DeleteRow(dr["midx"].ToString(), false))
                        {
                            // RefreshSheet replaces m_dtMast after each master delete. The loop
                            // iterates over the separate clone dt, so it is unaffected.
                            RefreshSheet();
                        }
                    }
                }
                // The summary appears only when some orders did not get their lock.
                if (iCount != iCont)
                    ShowErrDataTable("※ 처리대상 " + iCount.ToString() + "건 중 " + iCont.ToString() + "건 성공");
            }
        }

        #endregion

        #region 잠금권한
        /// <summary>
        /// 잠금시 에러 DataTable data 보기
        /// </summary>
        /// <param name="sMsg"></param>
        private void ShowErrDataTable(string sMsg)
        {
            // With locking off, nothing is shown. SetErrDataTable records nothing in that case
            // either.
            if (m_bOptLock == false) return;

            SLinkerErrDialog wnd = new SLinkerErrDialog(3);

            wnd.m_dtTable = m_dtTable_Err;
            wnd.m_TotalMsg = sMsg;
            wnd.Owner = this;
            wnd.ShowDialog();
        }

        /// <summary>
        /// 잠금으로 사용못하게 된 거래처 내역 
        /// </summary>
        /// <param name="_nRow"></param>
        /// <param name="_sMsg"></param>
        private void SetErrDataTable(DataRow _nRow, string _sMsg)
        {
            if (m_bOptLock == false) return;

            // Each entry is keyed by the order's midx. Its text is the customer name followed by
            // the reason on a new line.
            DataRow nRow = this.m_dtTable_Err.NewRow();

            nRow["midx"] = _nRow["midx"].ToString();
            nRow["msg"] = "거래처: "+ _nRow["comp_name"].ToString() + Environment.NewLine + _sMsg;
            this.m_dtTable_Err.Rows.Add(nRow);
        }

        /// <summary>
        /// 해당 거래처의 잠금을 얻을 수 있는지 확인
        /// </summary>
        /// <param name="dataRow">확인할 전표 행</param>
        /// <param name="bDel">삭제 처리 여부(false면 일자변경)</param>
        /// <returns>잠금을 얻었으면 true, 아니면 false</returns>
        private bool CustLockAcqurie(DataRow dataRow, bool bDel = false)
        {
            // With per-customer locking off, every row passes.
            if (m_bOptLock == false) return true;

            int iCustCode = GMod.ConvertToInt(dataRow["ccode"].ToString());
            string sResult = string.Empty;

            if (iCustCode != -1)
            {
                // A non-empty result means the lock was taken for the logged-in user.
                sResult = m_dbLock.LockAcqurie(iCustCode, GVar.LoginUser.UserCode);
            }

            // An empty or null result from LockAcqurie means the lock was not obtained. A customer
            // code of -1 skips the call and so always counts as not obtained.
            if (sResult == null || sResult == "")
            {
                string sMsg = string.Format("해당 거래처는 다른사용자가 사용중에 있어 읽기 모드로 전환되어 {0}되지 않았습니다.",
                     (bDel == true ? "삭제" : "일자변경"));
                SetErrDataTable(dataRow, sMsg);
                return false;
            }

            return true;
        }
        #endregion

        #region 발행 여부 표시
        private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            // A negative list index has no source row, so no value is set.
            if (e.ListSourceRowIndex < 0)
            {
                return;
            }

            string fieldName = e.Column.FieldName;
            // The list index is converted to a row handle so the row is found in the current sort
            // order.
            int RowListIndex = this.dataGrid1.GetRowHandleByListIndex(e.ListSourceRowIndex);
            DataRowView rowv = this.dataGrid1.GetRow(RowListIndex) as DataRowView;
            if (rowv == null)
            {
                return;
            }
            DataRow drCurrent = rowv.Row;

            // Only print_yn_text is handled here. Any other unbound column is left unset.
            if (fieldName != null && fieldName == "print_yn_text")
            {
                string l_yes = Properties.Resources.Str14231;
                string l_no = Properties.Resources.Str14232;
                // With Weblink, fixed labels replace the resource texts.
                if (GVar.ConfigDB.AddonWeblink)
                {
                    l_yes = "발행";
                    l_no = "미발행";
                }
                // Only the string "False" means not printed. Any other value, including null,
                // shows as printed.
                if (drCurrent["print_yn"].ToString() == "False")
                {
                    e.Value = l_no;
                }
                else
                {
                    e.Value = l_yes;
                }
            }
        }
        #endregion

        #region 전표 인쇄

        //[(기본) - [관리] - 전표인쇄 화면 기능개선
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            #region 전표인쇄 권한 유저인지 확인
            // Printing needs the print right. The F7 shortcut reaches this only in SALE mode.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068, "");
                return;
            }
            #endregion


            if (dataGrid1.VisibleRowCount <= 0)
            {
                MsgBox.ShowExclamation(this, Properties.Resources.Str05365, "");
                return;
            }

            if (dataGrid1.SelectedItems.Count <= 0)
            {
                MsgBox.ShowExclamation(this, Properties.Resources.Str05366, "");
                return;
            }

            bool isLandscape = true;
            int iPageWidth = 0;
            int iPageHieght = 0;

            System.Windows.Forms.PrintDialog printDialog = new System.Windows.Forms.PrintDialog();
            // Cancelling the dialog returns before anything is built, so no slip is marked as
            // printed.
            if (printDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Only the chosen printer's default page settings are read. PaperSize reports
                // hundredths of an inch.
                isLandscape = printDialog.PrinterSettings.DefaultPageSettings.Landscape;
                iPageWidth = printDialog.PrinterSettings.DefaultPageSettings.PaperSize.Width;
                iPageHieght = printDialog.PrinterSettings.DefaultPageSettings.PaperSize.Height;
            }
            else
            {
                return;
            }

            // The arrays are sized by the selection and filled in midx-descending order, so index
            // k holds the k-th printed slip.
            MjDataGridPrintContent[] prtContent = new MjDataGridPrintContent[dataGrid1.SelectedItems.Count];
            SaleOrderSaveUC[] panel = new SaleOrderSaveUC[dataGrid1.SelectedItems.Count];
            MjDataGrid[] dataGrid = new MjDataGrid[dataGrid1.SelectedItems.Count];
            string sMidxs = string.Empty;

            DataTable dt = m_dtMast.Clone();
            foreach (DataRowView rowv in dataGrid1.SelectedItems )
            {
                dt.ImportRow(rowv.Row);
            }
            // The selected rows are copied and sorted by descending midx, so slips print in that
            // order whatever order they were selected in.
            dt.DefaultView.Sort = "midx DESC";
            dt = dt.DefaultView.ToTable();

            int DGcount = 0;
            foreach (DataRow row in dt.Rows)
            {
                // A new panel that is never shown is created per slip. It supplies the print grid
                // and the line data.
                panel[DGcount] = new SaleOrderSaveUC(m_bizMode);
                IConfigManager cfgForm = GMod.GetUserConfig(panel[DGcount].GetType().Name + "_" + m_bizMode.ToString(), 1);
                GMod.GetUserGridConfig(cfgForm.GetID());

                prtContent[DGcount] = new MjDataGridPrintContent();

                prtContent[DGcount].Header.Title = Properties.Resources.Str04275 + " - " + GVar.LoginUser.OfficeName;
                prtContent[DGcount].Header.CenterTextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
                prtContent[DGcount].LeftHeaderOnly = true;
                // With this option on, the header carries no order information.
                if (Boolean.Parse(cfgForm.GetValue("수주서인쇄_수주정보출력안함", false.ToString())) == false)
                {
                    bool l_bIsPrintRemarkDeliveryAll = bool.Parse(cfgForm.GetValue("수주서인쇄_주문비고배송메모_모두_인쇄", false.ToString()));

                    // When all consignee fields are blank, the customer's own phone and address
                    // are printed instead.
                    if (row["consignee_name"].ToString() == string.Empty &&
                            row["consignee_addr_m"].ToString() == string.Empty &&
                            row["consignee_addr_d"].ToString() == string.Empty)
                    {
                        prtContent[DGcount].Header.LeftText += "[" + Properties.Resources.Str00486 + "] " + row["midx"].ToString() + "\n";
                        prtContent[DGcount].Header.LeftText += Properties.Resources.Str04274 + row["comp_name"].ToString() + "\n";
                        // The default "True" hides the total. Otherwise the total is appended
                        // after padding and a tab.
                        if (GVar.ConfigDB.GetValue("합계금액숨김", "True") == "True")
                        {
                            prtContent[DGcount].Header.LeftText += Properties.Resources.Str04281 + row["consignee_name"].ToString() + "\n";

                        }
                        else
                        {
                            prtContent[DGcount].Header.LeftText += Properties.Resources.Str04281 + row["consignee_name"].ToString() + " ".PadLeft(40, ' ')
                            + "\t" + "[" + Properties.Resources.Str00120 + "]" + row["sumtot"].ToString() + "\n";
                        }
                        prtContent[DGcount].Header.LeftText += Properties.Resources.Str04282 + row["orddate"].ToString() + "\n";
                        prtContent[DGcount].Header.LeftText += Properties.Resources.Str04283 + row["deliverydate"].ToString() + "\n";
                        prtContent[DGcount].Header.LeftText += Properties.Resources.Str04284 + row["telno"].ToString() + " " + row["hpno"].ToString() + "\n";
                        prtContent[DGcount].Header.LeftText += Properties.Resources.Str04278 + row["addr_m"].ToString() + " " + row["addr_d"].ToString() + "\n";
                    }
                    else
                    {
                        prtContent[DGcount].Header.LeftText += "[" + Properties.Resources.Str00486 + "] " + row["midx"].ToString() + "\n";
                        prtContent[DGcount].Header.LeftText += Properties.Resources.Str04274 + row["comp_name"].ToString() + "\n";
                        if (GVar.ConfigDB.GetValue("합계금액숨김", "True") == "True")
                        {
                            prtContent[DGcount].Header.LeftText += Properties.Resources.Str04281 + row["consignee_name"].ToString() + "\n";
                        }
                        else
                        {
                            prtContent[DGcount].Header.LeftText += Properties.Resources.Str04281 + row["consignee_name"].ToString() + " ".PadLeft(40, ' ')
                                + "\t" + "[" + Properties.Resources.Str00120 + "]" + row["sumtot"].ToString() + "\n";
                        }
                        prtContent[DGcount].Header.LeftText += Properties.Resources.Str04282 + row["orddate"].ToString() + "\n";
                        prtContent[DGcount].Header.LeftText += Properties.Resources.Str04283 + row["deliverydate"].ToString() + "\n";
                        prtContent[DGcount].Header.LeftText += Properties.Resources.Str04284 + row["consignee_telno"].ToString() + " " + row["consignee_hpno"].ToString() + "\n";

                        #region 주문비고 배송메모 모두 인쇄여부 체크
                        prtContent[DGcount].Header.LeftText += Properties.Resources.Str04278 + row["consignee_addr_m"].ToString() + " " + row["consignee_addr_d"].ToString() + "\n";
                        // With the remark option, both the remarks and a non-empty transport
                        // message are printed. Otherwise only the transport message is printed
                        // under the Str04285 label.
                        if (l_bIsPrintRemarkDeliveryAll)
                        {
                            prtContent[DGcount].Header.LeftText += Properties.Resources.Str04285 + row["remarks"].ToString() + "\n";
                            if (!string.IsNullOrEmpty(row["transport_msg"].ToString()))
                            {
                                prtContent[DGcount].Header.LeftText += Properties.Resources.Str04279 + " " + row["transport_msg"].ToString() + "\n";
                            }
                        }
                        else
                        {
                            prtContent[DGcount].Header.LeftText += Properties.Resources.Str04285 + row["transport_msg"].ToString() + "\n";
                        }
                        #endregion
                    }
                }

                prtContent[DGcount].IsLandscape = isLandscape;
                if (isLandscape == true)
                {
                    // In landscape, the longer paper side becomes PageX. For example, 827×1169
                    // becomes X=1169, Y=827.
                    if (iPageWidth < iPageHieght)
                    {
                        prtContent[DGcount].PageX = iPageHieght;
                        prtContent[DGcount].PageY = iPageWidth;
                    }
                    else
                    {
                        prtContent[DGcount].PageX = iPageWidth;
                        prtContent[DGcount].PageY = iPageHieght;
                    }
                }
                else
                {
                    prtContent[DGcount].PageX = iPageWidth;
                    prtContent[DGcount].PageY = iPageHieght;
                }

                dataGrid[DGcount] = panel[DGcount].dataGrid1;
                panel[DGcount].InitSpread(dataGrid[DGcount]);

                string sOrderBy = string.Empty;
                // The stored order setting maps 0 to seq, 1 to load place, 2 to name and 3 to
                // colour code, each ending with seq. Any other value leaves sOrderBy empty.
                switch (cfgForm.GetValue("수발주인쇄순서", "0").ToString())
                {
                    case "0":
                        sOrderBy = "a.seq";
                        break;
                    case "1":
                        sOrderBy = "pd.loadplace, a.seq";
                        break;
                    case "2":
                        sOrderBy = "a.pname, a.seq";
                        break;
                    case "3":
                        sOrderBy = "p.color_code, a.seq ";
                        break;
                    default:
                        break;
                }

                #region 인쇄용 세부 데이터 및 번호 컬럼
                // ocode is cast directly to int, so the master query must keep returning m.ocode.
                dataGrid[DGcount].ItemsSource = panel[DGcount].GetDetailDataForPrint(int.Parse(row["midx"].ToString()), (int)row["ocode"], sOrderBy);//객체를 템프에 넘김
                // The No column is added to the data and to the grid only when the print grid asks
                // for it.
                if (dataGrid[DGcount].IsPrintNoColumn == true)
                {
                    System.Data.DataTable l_dt = dataGrid[DGcount].ItemsSource as System.Data.DataTable;
                    if (l_dt != null && !l_dt.Columns.Contains("No"))
                    {
                        System.Data.DataColumn l_dataColumn = new System.Data.DataColumn("No", typeof(double));
                        l_dt.Columns.Add(l_dataColumn);
                        l_dataColumn.SetOrdinal(0);
                        for (int i = 0; i < l_dt.Rows.Count; i++)
                        {
                            // The No column is numbered from 1 in data order.
                            l_dt.Rows[i]["No"] = (i + 1);
                        }
                    }

                    List<GridColumn> l_lstGridColumn = new List<GridColumn>();

                    foreach (DevExpress.Xpf.Grid.GridColumn l_GridClounmn in dataGrid[DGcount].Columns)
                    {
                        if (l_GridClounmn.FieldName == "No")
                        {
                            l_lstGridColumn.Add(l_GridClounmn);
                        }
                    }

                    // Existing No columns are removed before one is added, so the grid never shows
                    // two.
                    foreach (DevExpress.Xpf.Grid.GridColumn l_GridClounmn in l_lstGridColumn)
                    {
                        dataGrid[DGcount].Columns.Remove(l_GridClounmn);
                    }

                    dataGrid[DGcount].Columns.Add(new DevExpress.Xpf.Grid.GridColumn { FieldName = "No", Header = "No" });
                    dataGrid[DGcount].Columns["No"].Visible = true;
                    dataGrid[DGcount].Columns["No"].VisibleIndex = 0;
                    dataGrid[DGcount].Columns["No"].Width = 60;
                    dataGrid[DGcount].Columns["No"].HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                    DevExpress.Xpf.Editors.Settings.TextEditSettings l_Settings = new DevExpress.Xpf.Editors.Settings.TextEditSettings();
                    l_Settings.HorizontalContentAlignment = DevExpress.Xpf.Editors.Settings.EditSettingsHorizontalAlignment.Left;
                    dataGrid[DGcount].Columns["No"].EditSettings = l_Settings;
                }
                #endregion

                // The midx of each built slip is collected as text such as "12,15," for the print
                // flag UPDATE.
                sMidxs += row["midx"].ToString() + ",";
                DGcount += 1;
            }

            // All slips go to one print dialog. PrintYN true afterwards triggers marking them as
            // printed.
            dataGrid1.PrintDialog(
                prtContent,                 dataGrid,                 dataGrid1.SelectedItems.Count,                 true                );
            if (dataGrid1.PrintYN == true)
            {
                string sql = string.Empty;
                // Removes the trailing comma, so "12,15," becomes "12,15".
                sMidxs = sMidxs.Substring(0, sMidxs.Length - 1);

                if (dataGrid1.PrintYN == true)
                {

                    // All printed slips are flagged in one UPDATE through their midx list.
                    sql = "UPDATE " + MST_TABLE_NAME + " SET print_yn = True WHERE midx in (" + sMidxs + ")";
                    // If nothing is updated, an error is shown and any open input panel is not
                    // refreshed.
                    if (GVar.Db.ExecuteNonQuery(sql) <= 0)
                    {
                        MsgBox.ShowError(this, Properties.Resources.Str04280, "");
                        return;
                    }

                    //열려 있는 입력 화면이 있으면 현재 전표만 새로고침
                    string SaleOrderSaveUCName = string.Format("{0}_{1}", typeof(SaleOrderSaveUC).Name, m_bizMode.ToString());
                    // Looks up an open entry panel without creating one. When none is open,
                    // nothing more happens.
                    var b_SaleOrderSaveUC = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(SaleOrderSaveUCName, false) as SaleOrderSaveUC;
                    if (b_SaleOrderSaveUC == null) return;
                    // Only the order currently shown in an open input panel is reloaded, to pick
                    // up print_yn.
                    b_SaleOrderSaveUC.RefreshDataTable(b_SaleOrderSaveUC.MasterIndex);
                }
            }
        }
        #endregion
    }
}

/*
 * Head-office screen for reviewing sale orders and switching their shipment approval on or off,
 * with per-line editing of the approved quantity. Window_Loaded fills the filter controls from the
 * saved form config and styles both grids. Window_ContentRendered then closes the screen for users
 * without view authority or an office code other than 1. A query fills m_dtMast into dataGrid1,
 * and moving the current master row reloads that order's lines into m_dtDet and dataGrid2, where
 * approval_qty edits are validated and written through m_dbObject_Det. The approve and cancel
 * buttons (F2/F4) run ApprovalProc over the selected master rows, which writes through m_dbObject
 * and updates ship_approval in the grid rows.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using DevExpress.Xpf.Docking.Base;
using MjLib;

namespace J3Main
{
    #region << 물류센터 출고승인관리 >> Class HanShipApprovalManageUC
    /// <summary>
    /// << 물류센터 출고승인관리 >> Class
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class HanShipApprovalManageUC : MdiChildCommon
    {
        #region DataTable 선언부

        /// <summary>
        /// Master DataTable을 선언한다.
        /// </summary>
        private DataTable m_dtMast = null;

        /// <summary>
        /// Detail DataTable을 선언한다.
        /// </summary>
        private DataTable m_dtDet = null;


        #endregion

        #region 화면설정(IConfigManager) 및 그리드(Spread) 선언부

        /// <summary>
        /// 화면설정(IConfigManager)를 선언한다.
        /// </summary>
        private IConfigManager m_cfgForm = null;

        /// <summary>
        /// 첫번째 Grid(Spread)를 선언한다.
        /// </summary>
        private IConfigManager m_cfgGrid1 = null;

        /// <summary>
        /// 두번째 Grid(Spread)를 선언한다.
        /// </summary>
        private IConfigManager m_cfgGrid2 = null;
        #endregion

        #region DbObject 선언부

        /// <summary>
        /// 메인 거래 정보를 저장하기 위해 DbObject를 선언한다.
        /// </summary>
        private J3Main.DbObject.SaleOrderMstTable m_dbObject = null;

        /// <summary>
        /// 상세 거래 정보를 저장하기 위해 DbObject를 선언한다.
        /// </summary>
        private J3Main.DbObject.SaleOrderDetTable m_dbObject_Det = null;

        #endregion

        #region 페이지 폼 변수

        /// <summary>
        /// 그리드 포커싱 변수
        /// </summary>
        private bool m_bFirstGridFocus = false;

        /// <summary>
        /// 강제로 CellValueChanged를 실행한다.
        /// </summary>
        private bool m_bForceCellValueChanged = false;
        #endregion


        #region << Page Init >>

        /// <summary>
        /// << 물류센터 출고승인관리 >> Initialize
        /// </summary>
        public HanShipApprovalManageUC()
        {
            // Initialize Component
            InitializeComponent();

            // DbObject
            m_dbObject = new J3Main.DbObject.SaleOrderMstTable(GVar.Db, BizMode.SALE);
            // The detail object is the one UpdateDetail writes edited approval quantities through,
            // while the master object above is used only by ApprovalProc to set or clear
            // ship_approval.
            m_dbObject_Det = new J3Main.DbObject.SaleOrderDetTable(GVar.Db, BizMode.SALE, BelnenorMakeType.BASIC);

            // Config
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            // Both grid configs are keyed from the form config's ID plus "_1" or "_2", so
            // m_cfgForm must be created first. InitSpread1 and InitSpread2 later hand them to
            // SetMjStyle.
            m_cfgGrid1 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_1");
            m_cfgGrid2 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_2");
        }

        /// <summary>
        /// 로딩 시 로직 처리
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // 화면 설정 초기화
            if (!LoadedCommon(m_cfgForm))
            {
                // When LoadedCommon fails, the screen closes before any combo is filled or grid
                // styled. The return keeps the remaining setup from running on a closing window.
                Close();
                return;
            }

            // 거래거래처
            J3Main.Modules.FillComboBoxUtil.Fill(cmbAffCcode, J3Main.DbObject.OfficesTable.GetFillComboBoxData_ValriNor(), J3Main.Modules.FillComboBoxUtil.TopItemType.ALL);

            // 폐점포함
            chkIncludeDeleted.IsChecked = m_cfgForm.GetValue("chkIncludeDeleted", bool.FalseString) == bool.TrueString;

            // 스케쥴
            J3Main.Modules.FillComboBoxUtil.Fill(cmbSCHcode, J3Main.DbObject.HanSchedulesOrdMstTable.GetFillComboBoxData((bool)chkIncludeDeleted.IsChecked), J3Main.Modules.FillComboBoxUtil.TopItemType.ALL);

            // 승인구분
            List<KeyValuePair<int, string>> lstPurcGubun = new List<KeyValuePair<int, string>>();
            // The list index doubles as the filter code. RefreshData_Mast maps index 1 to
            // ship_approval = 1 and index 2 to ship_approval = 0, and adds no condition for index
            // 0, so the order of these Add calls must match that mapping.
            lstPurcGubun.Add(new KeyValuePair<int, string>(0, "전체"));
            lstPurcGubun.Add(new KeyValuePair<int, string>(1, "승인건만"));
            lstPurcGubun.Add(new KeyValuePair<int, string>(2, "미승인건만"));
            cmbApprovalType.ItemsSource = lstPurcGubun;
            // Restores the index that cmbApprovalType_SelectionChanged saves. Because nothing was
            // selected before, the SelectionChanged raised here has no removed items, so the
            // handler's guard neither saves nor queries during loading.
            cmbApprovalType.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbApprovalType", "0"));

            // 자동발주구분
            List<KeyValuePair<int, string>> lstAutoGubun = new List<KeyValuePair<int, string>>();
            // Same index-to-filter scheme as the approval list, but RefreshData_Mast applies it to
            // m.auto_order_yn: 1 adds auto_order_yn = 1, 2 adds auto_order_yn = 0, and 0 adds
            // nothing.
            lstAutoGubun.Add(new KeyValuePair<int, string>(0, "전체"));
            lstAutoGubun.Add(new KeyValuePair<int, string>(1, "자동건만"));
            lstAutoGubun.Add(new KeyValuePair<int, string>(2, "수동건만"));
            cmbAutoType.ItemsSource = lstAutoGubun;
            // Restored from config the same way as cmbApprovalType, and for the same reason it
            // does not trigger a query while the screen loads.
            cmbAutoType.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbAutoType", "0"));

            // Unlike the combos, the date range is not read from m_cfgForm but set by ToDay on
            // each load. RefreshData_Mast reads its Text1 and Text2 as the lower and upper bounds.
            termDate.ToDay();

            // Init
            InitSpread();
        }

        /// <summary>
        /// Mygrid를 화면설정에 따라 초기화한다.
        /// </summary>
        private void InitSpread()
        {
            // Columns are styled before the row heights are applied, and each grid is set up by
            // its own method so its saved layout comes from its own config.
            InitSpread1();
            InitSpread2();

            // SaveColumnDefinition stores the rows' ActualHeight in pixels, and here those numbers
            // are reapplied as star weights, so only their ratio matters. Example: saved 300 and
            // 150 give a 2:1 split at any window size. A value of 0 (the default when nothing was
            // saved) leaves the XAML height in place.
            double dRowHeight1 = GMod.ConvertToDouble(m_cfgForm.GetValue("gridrow1Height", "0"));
            double dRowHeight2 = GMod.ConvertToDouble(m_cfgForm.GetValue("gridrow2Height", "0"));
            if (dRowHeight1 != 0)
                gridrow1.Height = new GridLength(dRowHeight1, GridUnitType.Star);
            if (dRowHeight2 != 0)
                gridrow2.Height = new GridLength(dRowHeight2, GridUnitType.Star);
        }

        /// <summary>
        /// Spread1을 화면설정에 따라 초기화한다.
        /// </summary>
        private void InitSpread1()
        {
            // Numeric formats use the configured decimal places: cnt is a whole count, sumqty
            // follows the quantity setting, and the sum amounts follow the amount setting. These
            // names match the aliases produced by RefreshData_Mast.
            dataGrid1.SetMjStyle(m_cfgGrid1, this);
            dataGrid1.SetColumnTypeNumber("cnt", 0);
            dataGrid1.SetColumnTypeNumber("sumqty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("sumamt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("sumvat", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("sumtot", GVar.ConfigDB.OptAmtDecNum);
        }

        /// <summary>
        /// Spread2를 화면설정에 따라 초기화한다.
        /// </summary>
        private void InitSpread2()
        {
            // dataGrid2 is the editable detail grid, and unlike dataGrid1 it passes an explicit
            // style. The column names match the aliases of the RefreshData_Det_Sub query,
            // including jegoqty and the approval_qty fallback.
            dataGrid2.SetMjStyle(m_cfgGrid2, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);
            dataGrid2.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid2.SetColumnTypeNumber("approval_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid2.SetColumnTypeNumber("jegoqty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid2.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
            dataGrid2.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptQtyDecNum);
            dataGrid2.SetColumnTypeNumber("vat", GVar.ConfigDB.OptQtyDecNum);
            dataGrid2.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptQtyDecNum);
        }

        /// <summary>
        /// 권한 체크 / 포커싱
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // 페이지 권한 체크
            if (!GVar.Auth.CheckAuth(GetType().Name, J3Main.DbObject.AuthorityType.VIEW_OR_USE, false, true, true))
            {
                // Without view-or-use authority the screen closes here, after Window_Loaded has
                // already filled the filters.
                Close();
                return;
            }

            // 본사아이디가 아니면 입력불가
            if (GVar.LoginUser.OfficeCode != 1)
            {
                // Only the login office with code 1 may use this screen. Other offices see the
                // message and the window closes, so no query is ever run for them.
                MessageBox.Show("해당메뉴는 본사전용 메뉴입니다.", "확인");
                Close();
                return;
            }
        }
        #endregion

        #region << Window Closing Event >>
        /// <summary>
        /// Window 종료 시
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            // ClosingCommon runs first, then each grid saves its layout to its own config.
            // SaveColumnDefinition writes the row heights into m_cfgForm, and InitSpread reads
            // them back on the next open.
            ClosingCommon(m_cfgForm);

            // 레이아웃 저장
            dataGrid1.MjSaveLayout();
            dataGrid2.MjSaveLayout();

            // 그리드 레이아웃 저장
            SaveColumnDefinition();
        }

        /// <summary>
        /// 핫키 이벤트 정의
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Each hotkey acts only when no modifier key is held. A modified press just breaks
            // out, leaving e.Handled false so the key passes on. PerformClick goes through the
            // button handlers, so their authority checks still apply.
            switch (e.Key)
            {
                case Key.F2:      // F2: 승인처리
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        break;
                    // F2 runs approval through btnApproval_Click, which requires INPUT authority.
                    J3Main.Modules.ControlsUtil.PerformClick(btnApproval);
                    e.Handled = true;
                    break;
                case Key.F4:      // F4: 승인취소
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        break;
                    // F4 runs approval cancel through btnApprovalCancel_Click, which requires DEL
                    // authority rather than INPUT.
                    J3Main.Modules.ControlsUtil.PerformClick(btnApprovalCancel);
                    e.Handled = true;
                    break;
                case Key.F5:      // F5: 조회
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        break;
                    J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
                    e.Handled = true;
                    break;
                case Key.Escape:  // Esc: 종료
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        break;
                    J3Main.Modules.ControlsUtil.PerformClick(btnClose);
                    e.Handled = true;
                    break;
            }
        }
        #endregion

        #region << 버튼 Click Event >>

        /// <summary>
        /// << 닫기 >> 버튼 Click Event
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// << 조회 >> 버튼 Click Event
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // The wait cursor covers the synchronous database call in RefreshData_Mast and is put
            // back once it returns.
            Cursor = Cursors.Wait;
            RefreshData_Mast();
            Cursor = Cursors.Arrow;
        }
        #endregion

        #region << ComboBox SelectionChanged Event >>

        /// <summary>
        /// 거래거래처(cmbAffCcode)의 SelectionChanged Event를 체크한다.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void cmbAffCcode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // RemovedItems is empty when a combo gets its first selection, for example while it is
            // filled on load. Only a change away from an existing selection re-queries.
            if (e.RemovedItems.Count == 0)
                return;
            J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// 기간구분(cmbDateType)의 SelectionChanged Event를 체크한다.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void cmbDateType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Besides re-querying, this combo chooses which date column RefreshData_Mast filters
            // on, by index into its strDateFields array.
            if (e.RemovedItems.Count == 0)
                return;
            J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// 스케쥴(cmbSCHcode)의 SelectionChanged Event를 체크한다.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void cmbSCHcode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same guard as the other filters: the first selection after the combo is filled does
            // not start a query.
            if (e.RemovedItems.Count == 0)
                return;
            J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// 폐점포함(chkIncludeDeleted)의 Click Event를 체크한다.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void chkIncludeDeleted_Changed(object sender, RoutedEventArgs e)
        {
            // Returns while m_cfgForm is still null, that is, for any change raised before the
            // constructor assigns it. Otherwise the check state is saved as a bool string that
            // Window_Loaded compares against bool.TrueString.
            if (m_cfgForm == null)
                return;
            m_cfgForm.SetValue("chkIncludeDeleted", chkIncludeDeleted.IsChecked == true ? bool.TrueString : bool.FalseString);

            // 스케쥴검색조건 갱신
            var value = cmbSCHcode.SelectedValue;
            // The schedule list is rebuilt with or without closed schedules to match the checkbox.
            // The previous selected value is set back only when one existed, so an active filter
            // survives the refill.
            J3Main.Modules.FillComboBoxUtil.Fill(cmbSCHcode, J3Main.DbObject.HanSchedulesOrdMstTable.GetFillComboBoxData(chkIncludeDeleted.IsChecked == true),
                J3Main.Modules.FillComboBoxUtil.TopItemType.ALL);
            if (value != null)
                cmbSCHcode.SelectedValue = value;
        }

        /// <summary>
        /// 승인구분(cmbApprovalType)의 SelectionChanged Event를 체크한다.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void cmbApprovalType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only user changes (with a previous selection) reach the save, so the value restored
            // in Window_Loaded is not written back there.
            if (e.RemovedItems.Count == 0)
                return;

            // 승인구분 저장 후 조회
            m_cfgForm.SetValue("cmbApprovalType", cmbApprovalType.SelectedIndex.ToString());
            // The index is saved before the query so the filter choice persists even if the query
            // shows no rows.
            J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// 자동발주구분(cmbAutoType)의 SelectionChanged Event를 체크한다.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void cmbAutoType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            // 자동발주구분 저장 후 조회
            m_cfgForm.SetValue("cmbAutoType", cmbAutoType.SelectedIndex.ToString());
            J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
        }
        #endregion

        // ============================================================================================ //

        #region 자료조회 >> RefreshData_Mast()
        /// <summary>
        /// 자료 조회
        /// </summary>
        private void RefreshData_Mast()
        {
            // ============================================================================================ //

            // 쿼리 작성
            string strQuery = string.Empty;
            // Builds one row per order. The inner join to sale_ord_d with GROUP BY yields cnt (the
            // line count) and the quantity and amount sums, so an order with no lines does not
            // appear at all.
            strQuery = "SELECT";
            strQuery += " m.midx, m.orddate, m.deliverydate, m.ccode,";
            strQuery += " m.remarks, m.print_yn, m.data_created, m.data_creator, m.data_updated, m.data_updater,";
            strQuery += " c.comp_name, c.comp_alias, m.ordstate, m.s_nidx, m.close_datatime, m.auto_order_yn, m.ship_approval,";
            strQuery += " IFNULL(h.name, '') AS sname,";
            // auto_memo is filled only for auto orders and combines a fixed label with
            // data_created; manual orders get an empty string.
            strQuery += " CASE WHEN m.auto_order_yn = 1 THEN CONCAT( '자동발주확정','(', m.data_created,')') ELSE '' END auto_memo,";
            strQuery += " COUNT(*) AS cnt, SUM(d.qty) AS sumqty, SUM(d.tot_amt) AS sumtot,";
            strQuery += " SUM(d.sup_amt) AS sumamt, SUM(d.vat) AS sumvat";
            strQuery += " FROM sale_ord_m AS m";
            strQuery += " INNER JOIN sale_ord_d AS d ON m.midx = d.midx";
            strQuery += " INNER JOIN customers AS c ON m.ccode = c.code";
            // This inner join keeps only customers linked in ocustlink from the login office
            // (ocode_from).
            strQuery += " INNER JOIN (";
            strQuery += " SELECT a.ccode FROM ocustlink AS a";
            strQuery += " WHERE";
            strQuery += " a.ocode_from = " + GVar.LoginUser.OfficeCode.ToString();
            strQuery += " ) AS o ON c.code = o.ccode";
            // The schedule join is a LEFT JOIN so orders without a schedule still appear, and
            // IFNULL turns their missing name into an empty sname.
            strQuery += " LEFT JOIN han_schedules_ord_m AS h ON m.s_nidx = h.nidx";

            // Index 0 of cmbDateType filters on close_datatime and pads the bounds with times, so
            // the first day counts from 00:00:00 and the last through 23:59:59. The other index
            // filters orddate with the bare dates.
            string[] strDateFields = { "m.close_datatime", "m.orddate" };
            if (cmbDateType.SelectedIndex == 0)
                strQuery += string.Format(" WHERE {0} BETWEEN '{1}' AND '{2}'", strDateFields[cmbDateType.SelectedIndex], termDate.Text1 + " 00:00:00", termDate.Text2 + " 23:59:59");
            else
                strQuery += string.Format(" WHERE {0} BETWEEN '{1}' AND '{2}'", strDateFields[cmbDateType.SelectedIndex], termDate.Text1, termDate.Text2);

            // Index 0 is the ALL item that FillComboBoxUtil puts on top, so only a real choice
            // adds a condition. The selected value is appended unquoted as a numeric code.
            if (cmbAffCcode.SelectedIndex > 0)
                strQuery += " AND m.ccode = " + cmbAffCcode.SelectedValue.ToString();

            // 스케쥴
            if (cmbSCHcode.SelectedIndex > 0)
                strQuery += " AND m.s_nidx = " + cmbSCHcode.SelectedValue.ToString();

            // 승인구분
            if (cmbApprovalType.SelectedIndex == 1)
                strQuery += " AND m.ship_approval = 1";
            else if (cmbApprovalType.SelectedIndex == 2)
                strQuery += " AND m.ship_approval = 0";

            // 자동발주구분
            if (cmbAutoType.SelectedIndex == 1)
                strQuery += " AND m.auto_order_yn = 1";
            else if (cmbAutoType.SelectedIndex == 2)
                strQuery += " AND m.auto_order_yn = 0";

            // Orders are limited to those whose ocode is the login office. Together with the check
            // in Window_ContentRendered, this means office 1's own orders.
            strQuery += " AND m.ocode = " + GVar.LoginUser.OfficeCode.ToString();

            // The GROUP BY repeats every non-aggregated column of the SELECT list, with h.name
            // standing for the sname alias.
            strQuery += " GROUP BY";
            strQuery += " m.midx, m.orddate, m.deliverydate, m.ccode,";
            strQuery += " m.remarks, m.print_yn, m.data_created, m.data_creator, m.data_updated, m.data_updater,";
            strQuery += " c.comp_name, c.comp_alias, m.ordstate, m.s_nidx, m.close_datatime, m.auto_order_yn, m.ship_approval, h.name";
            // Newest orders come first, since midx is the order serial.
            strQuery += " ORDER BY m.midx DESC";

            // 기존 데이터 정리
            if (m_dtMast != null)
                m_dtMast.Dispose();

            // midx becomes the primary key of the master table. The grid is rebound on every
            // query, replacing the table disposed just above.
            m_dtMast = GVar.Db.GetDataTable(strQuery, true, false);
            GVar.Db.CreateTablePrimaryKey(m_dtMast, "midx");
            dataGrid1.ItemsSource = m_dtMast;

            if (m_dtMast.Rows.Count == 0)
            {
                // With no rows, the grid is still bound to the empty table so earlier results
                // disappear. A float message shows for 1000 ms and focus is not moved.
                MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_FIND_FAIL, false, 1000);
                return;
            }
            dataGrid1.View.Focus();
        }
        #endregion

        #region 자료조회(상세) >> RefreshData_Det(DataRowView _rowv)
        /// <summary>
        /// 상세자료를 조회한다.
        /// </summary>
        private void RefreshData_Det(DataRowView _rowv)
        {
            // Clearing first means a null row leaves dataGrid2 empty rather than showing the
            // previous order's lines.
            ClearDetailGrids();
            if (_rowv == null)
                return;

            // midx is unboxed as int, so the master column is expected to come back as a 32-bit
            // integer.
            int midx = (int)_rowv["midx"];

            // 출고상세
            RefreshData_Det_Sub(midx);
        }
        #endregion

        #region 상세자료화면 정리 >> ClearDetailGrids()
        /// <summary>
        /// 상세자료화면을 정리한다.
        /// </summary>
        private void ClearDetailGrids()
        {
            // Clear removes only the rows. The table object and the grid binding stay until
            // RefreshData_Det_Sub disposes and replaces them.
            if (m_dtDet != null)
                m_dtDet.Clear();
        }
        #endregion

        #region 거래상세자료(sale_ord_d) 조회 >> RefreshData_Det_Sub(int _midx)
        /// <summary>
        /// 거래상세자료(sale_ord_d)를 조회한다.
        /// </summary>
        /// <param name="_midx">거래일련번호</param>
        private void RefreshData_Det_Sub(int _midx)
        {
            // ============================================================================================ //

            StringBuilder sqlQuery = new StringBuilder();
            sqlQuery.Append("SELECT");
            // approval_qty falls back to the ordered qty when it is NULL, so a line nobody has
            // edited shows its full quantity as approvable. The same IFNULL expression is repeated
            // in the GROUP BY.
            sqlQuery.Append(" a.midx, a.seq, a.pcode, a.pname, a.pnorm, a.qty, IFNULL(a.approval_qty, a.qty) AS  approval_qty, a.price, a.sup_amt, a.vat, a.tot_amt, a.remarks,");
            // jegoqty sums every current-stock row for the product, and IFNULL gives 0 when there
            // is none. Example: two stock rows of 5 and 3 give jegoqty 8 on a single order line,
            // because the GROUP BY collapses the joined rows.
            sqlQuery.Append(" p.code1 AS pcode1, p.pce_bcode1,  p.packqty, p.bowlpackqty, IFNULL(SUM(s.qty), 0) AS jegoqty");                                       // 상세거래
            sqlQuery.Append(" FROM sale_ord_d AS a");
            sqlQuery.Append(" INNER JOIN product_m AS p ON a.pcode = p.code");
            // The office condition sits in the LEFT JOIN's ON clause rather than the WHERE, so a
            // product with no stock in this office keeps its line and gets jegoqty 0.
            sqlQuery.AppendFormat(" LEFT JOIN stock_current AS s ON s.pcode = p.code AND s.ocode = {0}", GVar.LoginUser.OfficeCode);
            sqlQuery.AppendFormat(" WHERE a.midx = {0}", _midx);
            sqlQuery.Append(" GROUP BY");
            sqlQuery.Append(" a.midx, a.seq, a.pcode, a.pname, a.pnorm, a.qty, IFNULL(a.approval_qty, a.qty), a.price, a.sup_amt, a.vat, a.tot_amt, a.remarks,");
            sqlQuery.Append(" p.code1, p.pce_bcode1,  p.packqty, p.bowlpackqty");
            // Lines are shown in their seq order within the order.
            sqlQuery.Append(" ORDER BY a.seq");

            string strQuery = sqlQuery.ToString();

            // 기존 데이터 정리
            if (m_dtDet != null)
                m_dtDet.Dispose();

            // 자료 가져오기
            m_dtDet = GVar.Db.GetDataTable(strQuery, true, false);

            // 발주상세
            dataGrid2.ItemsSource = m_dtDet;

            // ============================================================================================ //
        }
        #endregion

        #region 그리드 레이아웃 저장 >> SaveColumnDefinition()
        /// <summary>
        /// 그리드 레이아웃을 저장한다.
        /// </summary>
        private void SaveColumnDefinition()
        {
            // ActualHeight is in pixels. InitSpread turns these numbers back into star weights, so
            // only their proportion is kept.
            m_cfgForm.SetValue("gridrow1Height", gridrow1.ActualHeight.ToString());
            m_cfgForm.SetValue("gridrow2Height", gridrow2.ActualHeight.ToString());
        }
        #endregion

        // ============================================================================================ //

        #region dataGrid1의 CurrentItemChanged Event >> dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        /// <summary>
        /// dataGrid1의 CurrentItemChanged Event를 체크한다.
        /// </summary>
        private void dataGrid1_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
        {
            // Selection is synced first. A null NewItem (for example, after the grid is emptied)
            // clears the detail grid. Any other row reloads that order's lines, so each move costs
            // one database query.
            dataGrid1.RowChangedSelection(e);
            if (e.NewItem == null)
            {
                ClearDetailGrids();
                return;
            }
            RefreshData_Det(e.NewItem as DataRowView);
        }
        #endregion

        #region dataGrid1의 CustomUnboundColumnData Event >> dataGrid1_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        /// <summary>
        /// dataGrid1의 CustomUnboundColumnData Event를 체크한다.
        /// </summary>
        private void dataGrid1_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
            // 승인여부
            if (e.IsGetData && e.Column == col_ship_approval_name)
            {
                // Shows the label for ship_approval 0 or 1, and an empty string for DBNull or any
                // other value. Because ApprovalProc writes ship_approval into the row, this column
                // follows approval changes without a re-query.
                string strApprovalState = string.Empty;
                if (e.GetListSourceFieldValue("ship_approval") != DBNull.Value)
                {
                    int iApprovalYn = Convert.ToInt32(e.GetListSourceFieldValue("ship_approval"));
                    if (iApprovalYn == 0)
                        strApprovalState = "미승인";
                    else if (iApprovalYn == 1)
                        strApprovalState = "승인";
                }

                e.Value = strApprovalState;
            }
        }
        #endregion

        // ============================================================================================ //

        #region dataGrid2의 CurrentColumnChanged Event >> dataGrid2_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        /// <summary>
        /// dataGrid2의 CurrentColumnChanged Event를 체크한다.
        /// </summary>
        private void dataGrid2_CurrentColumnChanged(object sender, DevExpress.Xpf.Grid.CurrentColumnChangedEventArgs e)
        {
            // Column changes raised before the control is initialized are ignored.
            if (!IsInitialized)
                return;

            // 편집상태에서 처리한다.
            if (!m_bFirstGridFocus)
            {
                // While m_bFirstGridFocus is false, column moves made by mouse or Tab are left
                // alone. Only a move that happens with Enter down (checked through the keyboard or
                // the grid's own flag) goes on to the skip below.
                if (!(Keyboard.IsKeyDown(Key.Return) || dataGrid2.IsEnterKeyPressed))
                    return;
            }

            // TabStopColumn 이 아니면 다음 컬럼으로 이동한다.
            if (!IsTabStopColumn(e.NewColumn.FieldName))
                dataView2.MoveNextCell();
        }
        #endregion

        #region dataGrid2의 CurrentItemChanged Event >> dataGrid2_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        /// <summary>
        /// dataGrid2의 CurrentItemChanged Event를 체크한다.
        /// </summary>
        private void dataGrid2_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
        {
            // The detail grid only syncs its selection on row change; nothing is reloaded.
            dataGrid2.RowChangedSelection(e);
        }
        #endregion

        #region TabStopColumn 여부 체크 >> bool IsTabStopColumn(string _fieldName)
        /// <summary>
        /// TabStopColumn 여부를 체크한다.
        /// </summary>
        private bool IsTabStopColumn(string _fieldName)
        {
            bool bIsTabStopColumn;
            // approval_qty is the only field that Enter navigation in dataGrid2 stops on.
            if (_fieldName == "approval_qty")
                bIsTabStopColumn = true;
            else
                bIsTabStopColumn = false;

            return bIsTabStopColumn;
        }
        #endregion

        #region dataView2의 CellValueChanged Event >> dataView2_CellValueChanged(object sender, CellValueChangedEventArgs e)
        /// <summary>
        /// dataView2의 CellValueChanged Event를 체크한다.
        /// </summary>
        private void dataView2_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            // 입력권한 체크
            if (!GVar.Auth.CheckAuth(GetType().Name, J3Main.DbObject.AuthorityType.INPUT, false, true, true))
                return;

            // Without INPUT authority the handler returns before this point, so no check or
            // database write is done for the edit.
            object value = e.Value;         // 수정하려는 데이터
            double dQty = 0;                // 주문수량
            DataRow row = ((DataRowView)e.Row).Row;

            // NULL 체크
            if (value == System.DBNull.Value)
            {
                // 데이터 타입에 맞는 NULL인 "", 0 으로 체크
                value = GVar.Db.GetDbNotNullValue(m_dtDet.Columns[e.Column.FieldName].DataType);
                // A cleared cell is replaced by the column type's non-null value, and that value
                // is written into the row. The rest of the checks then treat it like any typed
                // value.
                row[e.Column.FieldName] = value;
            }

            // 기존 값과 동일한 경우
            if (e.OldValue == value || e.OldValue.Equals(value))
            {
                // 예약필드를 변경하는 경우가 아니면 계속 진행한다.
                if (!m_bForceCellValueChanged)
                    return;
            }

            // An unchanged value returns above unless m_bForceCellValueChanged is set. Resetting
            // it here means a forced pass applies to one edit only.
            m_bForceCellValueChanged = false;
            int iListIndex = dataGrid2.GetListIndexByRowHandle(e.RowHandle);

            // 승인여부 체크
            if (GetApprovalYn(row) == 1)
            {
                // ship_approval is read fresh from sale_ord_m through GetApprovalYn, not from the
                // master grid row. RejectChanges puts the edited row back to its original values.
                MessageBox.Show("승인처리된 자료는 수정불가합니다.", "확인");
                row.RejectChanges();
                return;
            }

            // 주문수량 체크
            dQty = (double)row["qty"];

            // The typed value is parsed through its text and compared with the ordered qty, which
            // is unboxed as double; an equal value is accepted. Example: with qty 10, entering 10
            // passes and 12 is refused and rolled back.
            if (double.Parse(value.ToString()) > dQty)
            {
                MessageBox.Show("승인수량은 발주수량보다 같거나 작아야 합니다.", "확인");
                row.RejectChanges();
                return;
            }
         
            // 강제로 Pending -> Modified로 상태 변경
            if (row.RowState == DataRowState.Unchanged && row.HasVersion(DataRowVersion.Proposed))
                row.EndEdit();

            // The EndEdit step above commits a pending proposed value, so the row is Modified when
            // UpdateDetail hands it on. A false result rolls the row back to its original values.
            if (!UpdateDetail(row))
            {
                row.RejectChanges();
                return;
            }
        }

        /// <summary>
        /// 승인여부 체크
        /// </summary>
        private int GetApprovalYn(DataRow _dtRow)
        {
            // Returns ship_approval for the row's midx as an int. When the query returns no table
            // it returns 0, so the edit is treated as on an unapproved order and goes ahead.
            string strQuery = string.Empty;
            DataTable dtList = null;
            int iGetShipApproval = 0;

            strQuery = "SELECT a.ship_approval FROM sale_ord_m AS a WHERE a.midx = " + _dtRow["midx"].ToString();
            dtList = GVar.Db.GetDataTable(strQuery, true, true);
            if (dtList == null)
                return iGetShipApproval;
            // Only the first row is read, since midx selects a single master.
            iGetShipApproval = int.Parse(dtList.Rows[0]["ship_approval"].ToString());

            return iGetShipApproval;
        }

        /// <summary>
        /// 출고상세정보 변경
        /// </summary>
        private bool UpdateDetail(DataRow _dtRow)
        {
            // UpdateDetail passes on only the boolean result of UpdateRow_Han;
            // dataView2_CellValueChanged uses it to decide whether to roll the row back.
            if (!m_dbObject_Det.UpdateRow_Han(_dtRow, 0))
                return false;

            return true;
        }
        #endregion

        // ============================================================================================ //

        #region dataView2의 GotFocus Event >> dataView2_GotFocus(object sender, RoutedEventArgs e)
        /// <summary>
        /// dataView2의 GotFocus Event를 체크한다.
        /// </summary>
        private void dataView2_GotFocus(object sender, RoutedEventArgs e)
        {
            // When details are loaded and no editor is open, focusing the grid opens the editor,
            // so typing goes straight into the current cell. The focus flag is then cleared.
            if (m_dtDet != null && dataView2.ActiveEditor == null)
                dataView2.ShowEditor();
            m_bFirstGridFocus = false;
        }
        #endregion

        #region dataview2의 ShownEditor Event >> dataview2_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        /// <summary>
        /// dataview2의 ShownEditor Event를 체크한다.
        /// </summary>
        private void dataview2_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        {
            // SelectAll is deferred through the Dispatcher so it runs after the editor has
            // finished showing. New typing then replaces the whole value.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                e.Editor.SelectAll();
            }));
        }
        #endregion

        // ============================================================================================ //

        #region 승인처리 버튼 Click Event >> btnApproval_Click(object sender, RoutedEventArgs e)     
        /// <summary>
        /// 승인처리 버튼 Click Event
        /// </summary>
        private void btnApproval_Click(object sender, RoutedEventArgs e)
        {
            // 입력권한 체크
            if (!GVar.Auth.CheckAuth(GetType().Name, J3Main.DbObject.AuthorityType.INPUT, false, true, true))
                return;

            // Type 0 means approve. Only selected rows whose ship_approval is 0 are processed.
            ApprovalProc(0);
        }
        #endregion

        #region 승인취소 버튼 Click Event >> btnApprovalCancel_Click(object sender, RoutedEventArgs e)
        /// <summary>
        /// 승인취소 버튼 Click Event
        /// </summary>
        private void btnApprovalCancel_Click(object sender, RoutedEventArgs e)
        {
            // 삭제권한 체크
            if (!GVar.Auth.CheckAuth(GetType().Name, J3Main.DbObject.AuthorityType.DEL, false, true, true))
                return;

            // Type 1 means cancel approval. Only approved rows with no distributed or shipped
            // quantity are reset.
            ApprovalProc(1);
        }
        #endregion

        #region 승인처리 >> void ApprovalProc(int _iType)
        /// <summary>
        /// 승인처리
        /// </summary>
        private void ApprovalProc(int _iType)
        {
            string strMessage = string.Empty;
            string strProgressMessage = string.Empty;

            double dRecCount;
            int iSuccessCount;
            int iProcessingCount = 0;

            // 유효성 체크
            if (!ApprovalProcValid(_iType))
                return;

            if (_iType == 0)
            {
                strMessage = "정말 선택한 발주자료를 승인처리 하시겠습니까?";
                strProgressMessage = "승인처리 진행중...";
            }
            else
            {
                strMessage = "정말 선택한 발주자료를 승인취소 하시겠습니까?\n";
                strMessage += "※ 배분, 출고처리된 자료인 경우에는 제외됩니다.";
                strProgressMessage = "승인취소 진행중...";
            }

            // Choosing No ends without any database change.
            if (MjLib.MsgBox.ShowYesNo(strMessage, "확인", false) == MessageBoxResult.No)
                return;

            // The selected count, passed through a string to get a double, becomes the progress
            // maximum, even though fewer rows may be processed.
            dRecCount = double.Parse(dataGrid1.SelectedItems.Count.ToString());

            iSuccessCount = 0;
            iProcessingCount = 0;

            MjWpfForms.ProgressDialog pb = new MjWpfForms.ProgressDialog();
            // The dialog is shown with the window's Owner, the message picked above and the
            // selected-row count.
            pb.Show(Owner, strProgressMessage, dRecCount);

            // 선택된 자료 승인/승인취소 처리
            foreach (object obj in dataGrid1.SelectedItems)
            {
                DataRow nRow = ((DataRowView)obj).Row;

                // 승인 처리
                if (_iType == 0)
                {
                    // 미승인된 건인 경우에만 체크
                    if (int.Parse(nRow["ship_approval"].ToString()) == 0)
                    {
                        // Progress advances only for rows in the state being changed. Example:
                        // with 5 selected and 3 unapproved, approving advances the bar 3 steps of
                        // 5, and the other 2 rows are skipped without being counted.
                        pb.Increase();
                        iProcessingCount++;

                        // A return above 0 from HanOrderApprovalUpdate counts as success. The
                        // row's ship_approval is then set and accepted, so the grid's label
                        // updates without a re-query and no pending change is left. On failure the
                        // row stays as it was but still counts as processed.
                        if (m_dbObject.HanOrderApprovalUpdate(int.Parse(nRow["midx"].ToString()), 1) > 0)
                        {
                            nRow["ship_approval"] = 1;
                            nRow.AcceptChanges();
                            iSuccessCount++;
                        }
                    }
                }

                // 승인 취소 처리
                else
                {
                    // 승인된 건인 경우에만 체크
                    if (int.Parse(nRow["ship_approval"].ToString()) == 1)
                    {
                        // A cancel candidate is counted as processed before the distribution and
                        // shipment check. Example: 4 approved rows with 1 already shipped report 4
                        // processed and 3 successful.
                        pb.Increase();
                        iProcessingCount++;

                        // 배분, 출고된 건은 제외
                        if (!ApprovalProcValid_Det(nRow))
                            continue;

                        // Passing 0 clears approval in the database, and the grid row is then
                        // reset and accepted the same way as for approval.
                        if (m_dbObject.HanOrderApprovalUpdate(int.Parse(nRow["midx"].ToString()), 0) > 0)
                        {
                            nRow["ship_approval"] = 0;
                            nRow.AcceptChanges();
                            iSuccessCount++;
                        }
                    }
                }



            }

            // The summary reports processed rows against successful ones. Skipped rows in the
            // wrong state are in neither count.
            pb.Close();
            MjWpfForms.FloatMsg.Show("※ 처리대상 " + iProcessingCount.ToString() + "건 중 " + iSuccessCount.ToString() + "건 성공", this);

            // 다시 그리드로 포커싱 이동
            dataGrid1.Focus();
        }
        #endregion

        #region 승인처리 유효성 체크 >> bool ApprovalProcValid(int _iType)
        /// <summary>
        /// 승인처리 유효성 체크
        /// </summary>
        /// <returns></returns>
        private bool ApprovalProcValid(int _iType)
        {
            // Checks run in order: no query yet (m_dtMast null), then no selection, then whether
            // at least one selected row qualifies. The scan stops at the first row that qualifies.
            int iCnt = 0;

            // 발주자료 없는 경우
            if (m_dtMast == null)
            {
                MessageBox.Show("검색된 발주자료가 없습니다.", J3Main.Properties.Resources.Str01055);
                return false;
            }

            // 발주자료 선택하지 않는 경우
            if (dataGrid1.SelectedItems.Count == 0)
            {
                if (_iType == 0)
                    MessageBox.Show("[승인처리]를 실행할 발주자료를 선택하여 주십시오.", J3Main.Properties.Resources.Str01055);
                else
                    MessageBox.Show("[승인취소]를 실행할 발주자료를 선택하여 주십시오.", J3Main.Properties.Resources.Str01055);
                return false;
            }

            // 승인처리할건 선택여부 체크
            iCnt = 0;
            // This test always holds here, because an empty selection returned above.
            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (var i in dataGrid1.SelectedItems)
                {
                    DataRow nRow = ((DataRowView)i).Row;

                    // 승인처리
                    if (_iType == 0)
                    {
                        // For approval, the first row with ship_approval 0 is enough.
                        if (int.Parse(nRow["ship_approval"].ToString()) != 0)
                            continue;

                        iCnt++;
                        break;
                    }

                    // 승인취소
                    else
                    {
                        // 승인취소는 승인된 건 중에 배분, 출고되지 않은 건이 유효성 체크 대상임
                        if (int.Parse(nRow["ship_approval"].ToString()) != 1)
                            continue;

                        // 배분, 출고된 건은 제외
                        if (!ApprovalProcValid_Det(nRow))
                            continue;

                        // For cancel, a row qualifies only if it is approved and
                        // ApprovalProcValid_Det allows it. Each approved row that fails costs one
                        // query here, and ApprovalProc later repeats that query.
                        iCnt++;
                        break;
                    }
                }
            }

            // No qualifying row gives a type-specific message and stops ApprovalProc before the
            // confirmation.
            if (iCnt == 0)
            {
                if (_iType == 0)
                    MessageBox.Show("[승인처리]를 실행할 자료가 없습니다.", J3Main.Properties.Resources.Str01055);
                else
                    MessageBox.Show("[승인취소]를 실행할 자료가 없습니다.", J3Main.Properties.Resources.Str01055);
                return false;
            }

            return true;
        }
        #endregion

        #region 승인처리 유효성 체크 >> bool ApprovalProcValid_Det(DataRow _nRow)
        /// <summary>
        /// 승인처리 유효성 체크
        /// </summary>
        /// <returns></returns>
        private bool ApprovalProcValid_Det(DataRow _nRow)
        {
            // 쿼리 작성
            string strQuery = string.Empty;
            // Returns false when the order's lines have any distributed or shipped quantity, which
            // blocks cancelling approval. A missing result table or an empty result allows the
            // cancel.
            DataTable dtList = null;

            strQuery = "SELECT";
            // IFNULL covers both sums, so a NULL sum reaches double.Parse as 0.
            strQuery += " IFNULL(SUM(a.distribution_qty), 0) AS distribution_qty, IFNULL(SUM(out_tot_qty), 0) AS out_tot_qty";
            strQuery += " FROM sale_ord_d AS a";
            strQuery += " WHERE";
            // The sums cover every line of the order given by midx.
            strQuery += " a.midx = " + _nRow["midx"].ToString();

            // 자료 가져오기
            dtList = GVar.Db.GetDataTable(strQuery, true, true);
            if (dtList == null)
                return true;

            // An aggregate query without GROUP BY returns a single row even when no lines match,
            // so this guard covers only a result with no rows at all.
            if (dtList.Rows.Count == 0)
                return true;

            // 배분, 출고된 건은 제외
            if (double.Parse(dtList.Rows[0]["distribution_qty"].ToString()) != 0 || double.Parse(dtList.Rows[0]["out_tot_qty"].ToString()) != 0)
                return false;

            return true; ;
        }
        #endregion

        // ============================================================================================ //
    }
    #endregion
}

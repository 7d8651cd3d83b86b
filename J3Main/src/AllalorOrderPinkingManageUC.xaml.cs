/*
 * Assigns picking-list numbers to sales order detail lines, cancels those assignments and prints
 * picking lists, in two modes picked by radio buttons: ordinary orders (picking_type 0) and bulk
 * in/out orders (picking_type 1). Each mode has a before grid of lines with an empty picking_num
 * and an after grid of numbered lines grouped by picking number. The enabled buttons depend on the
 * mode and on the selected tab. A query builds MySQL text from the filter controls, loads it into
 * a DataTable field and binds that table to its grid; picking, cancelling and printing read the
 * selected rows of those grids and update sale_ord_d one line at a time. Filter choices persist in
 * m_cfgForm, and Set_Form and Set_Button_Enabled read the mode from the stored "rdoType" value,
 * not from the radio buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Printing;
using System.Drawing.Printing;

using MjLib;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Printing;
using DevExpress.XtraReports.UI;
using DevExpress.Xpf.Grid;

using J3Main.BaseClasses;
using J3Main.BaseClasses.Report;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;

using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// AllalorOrderPinkingManageUC
    /// </summary>
    /// <remarks>
    /// Module : (출고관리 모듈)<para/>
    /// -----------------------------------------------------------<para/>
    /// 피킹리스트를 출력하기 위해 주문을 피킹처리 합니다.<para/>
    /// 피킹처리한 데이터는 피킹리스트로 출력합니다.<para/>
    /// -----------------------------------------------------------<para/>
    /// </remarks>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class AllalorOrderPinkingManageUC : MdiChildCommon
    {
        #region 화면내부 전역 변수 선언

        /// <summary>
        /// Rows bound to dataGrid1_Bf: ordinary order lines that have no picking number yet. Each
        /// before-tab query disposes the previous table and replaces it.
        /// </summary>
        private DataTable m_dtTable1_Bf;        // 메인(일반주문)
        /// <summary>
        /// Rows bound to dataGrid1_Af: ordinary order lines that carry a picking number, keyed by
        /// the generated rowkey column so that cancelled rows can be removed locally without a
        /// requery.
        /// </summary>
        private DataTable m_dtTable1_Af;        // 메인(일반주문)
        /// <summary>
        /// Rows bound to dataGrid2_Bf: bulk in/out lines without a picking number, built by the
        /// same query shape as the ordinary before tab.
        /// </summary>
        private DataTable m_dtTable2_Bf;        // 메인(대량입출고주문)
        /// <summary>
        /// Rows bound to dataGrid2_Af: bulk lines with picking_type 1, keyed by rowkey in the same
        /// way as the ordinary after table.
        /// </summary>
        private DataTable m_dtTable2_Af;        // 메인(대량입출고주문)
        /// <summary>
        /// Error rows with midx and msg columns, shown by ShowErrDataTable after a picking run when
        /// it is not empty; cleared at the start of every run.
        /// </summary>
        private DataTable m_dtTable_Err;        // 일괄처리예외리스트 리턴
        /// <summary>
        /// Holds the latest picking number. The update statements read picking_date, picking_seq
        /// and picking_num from its first row, so it must hold a row before any line is updated.
        /// </summary>
        private DataTable m_dtTable_Picking;    // 일반 피킹테이블 조회리스트 리턴
        /// <summary>
        /// Detail-table helper built for BizMode.SALE; here it is used only to get the next picking
        /// number.
        /// </summary>
        private SaleOrderDetTable m_dbDet;      // 주문상세

        /// <summary>
        /// Per-user form settings, read and written under string keys; values are stored as text,
        /// so booleans appear as "True" or "False".
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout settings, looked up through the form config's ID and passed to every grid's
        /// SetMjStyle.
        /// </summary>
        private IConfigManager m_cfgGrid;
        // 전역 파라미터 값
        private CustomersFindWindow.Params m_parm = new CustomersFindWindow.Params("");  // 파인드창 필터링
        /// <summary>
        /// Storehouse code. It is set from the first cached storehouse of m_iOcode each time a
        /// query or a picking-list print starts, and it feeds the stock join and the report.
        /// </summary>
        private int m_iScode;                       // 창고코드
        /// <summary>
        /// Office code for the stock joins, the keep-stock lookup and the report: the office combo
        /// value when it is above zero, otherwise the login user's office.
        /// </summary>
        private int m_iOcode;                       // 지사코드
        /// <summary>
        /// Set in Window_ContentRendered from the view right on "StockFinalReportUC". When false,
        /// the queries leave out the jqty column and the stock join, and keepqty is never filled.
        /// </summary>
        private bool m_bStockViewYn;                // 재고보는 권한 여부

        /// <summary>
        /// The three out-type checkboxes in index order. Index i is stored under the config key
        /// "chkOutType" + i, so changing the order would move the saved states.
        /// </summary>
        CheckBox[] m_chkOutTypes;
        #endregion


        /// <summary>
        /// 생성자
        /// </summary>
        public AllalorOrderPinkingManageUC()
        {
            // InitializeComponent must run first, because the fields and configs below are used by
            // handlers that the XAML wires up.
            InitializeComponent();

            // 전역 변수초기화
            m_dtTable_Err = null;
            m_dtTable_Picking = null;
            // The helper is built once and reused for every picking number requested while the
            // control is open.
            m_dbDet = new SaleOrderDetTable(GVar.Db, BizMode.SALE, BelnenorMakeType.BASIC);

            // The form config is keyed by this control's type name, and the grid config is keyed
            // by the form config's ID, so the grid layouts follow the form's settings.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }


        #region Form Events
        /// <summary>
        /// 화면로딩(처음에 보여지는 초기화면)
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When LoadedCommon fails, the control closes before any combo or grid is filled.
            if (LoadedCommon(m_cfgForm) == false) { this.Close(); return; }

            // 지사(사업장)
            if (GVar.ConfigDB.AddonOfficesDirector)
                FillComboBoxUtil.Fill(cmbOfficeCategory, OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            else
                FillComboBoxUtil.Fill(cmbOfficeCategory, OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            // Only administrators can change the office; other users stay on their login office,
            // which was passed to Fill as the selected value.
            if (GVar.LoginUser.IsAdmin)
                cmbOfficeCategory.IsEnabled = true;

            // Moves the start of the date range one day back, so the default range covers the
            // previous day as well as the end date.
            dtpDate.SelectedDate1 = dtpDate.SelectedDate1.AddDays(-1);

            // Each option combo gets fixed integer keys, and its selected index is restored from
            // config. The stored values are indices, so reordering the items changes what a saved
            // setting selects.
            List<KeyValuePair<int, string>> itemList = new List<KeyValuePair<int, string>>();
            itemList.Add(new KeyValuePair<int, string>(0, "전일 미납분"));
            itemList.Add(new KeyValuePair<int, string>(1, "오늘 주문분"));
            cmbDeliveryTarget.ItemsSource = itemList;
            // Int32.Parse throws on a stored value that is not a number. The default "0" selects
            // the first item when nothing has been saved.
            cmbDeliveryTarget.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("무토피킹리스트_출고대상", "0"));

            itemList = new List<KeyValuePair<int, string>>();
            itemList.Add(new KeyValuePair<int, string>(0, "토탈"));
            itemList.Add(new KeyValuePair<int, string>(1, "개별"));
            cmbPickingType.ItemsSource = itemList;
            // Picking type index 1 forces one order per picking number in the picking runs,
            // whatever txtOrderTotal holds.
            cmbPickingType.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("무토피킹리스트_피킹선택", "0"));

            itemList = new List<KeyValuePair<int, string>>();
            itemList.Add(new KeyValuePair<int, string>(0, "상품명순"));
            itemList.Add(new KeyValuePair<int, string>(1, "로케이션명순"));
            cmbOrderBy.ItemsSource = itemList;
            // The ordering choice is only restored here and saved when it changes; none of the
            // queries in this control read it.
            cmbOrderBy.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("무토피킹리스트_정렬", "0"));

            //우리주문
            expander1.IsExpanded = Boolean.Parse(m_cfgForm.GetValue("expander1", false.ToString()));

            //우리 주문 && 대량입출고[입고/출고]
            if(m_cfgForm.GetValue("rdoType", "0") == "0")
            {
                // rdoType is stored as "0", "1" or "2" for ordinary, bulk in and bulk out. Any
                // other stored value leaves all three radios in their XAML state.
                rdoGeneral_Both.IsChecked = true;
            }
            else if (m_cfgForm.GetValue("rdoType", "0") == "1")
            {
                rdoBulk_In.IsChecked = true;
            }
            else if (m_cfgForm.GetValue("rdoType", "0") == "2")
            {
                rdoBulk_Out.IsChecked = true;
            }

            // Keep-quantity defaults to on when no value is saved. The comparison is against
            // bool.ToString(), the same text the click handlers write.
            if (m_cfgForm.GetValue("chkKeepQty", true.ToString()) == true.ToString())
            {
                chkKeepQty.IsChecked = true;
            }
            else
            {
                chkKeepQty.IsChecked = false;
            }

            // The order-state filter defaults to off; when checked, the before queries keep only
            // orders with ordstate above zero.
            if (m_cfgForm.GetValue("chkOrdExcept", false.ToString()) == true.ToString())
            {
                chkOrdExcept.IsChecked = true;
            }
            else
            {
                chkOrdExcept.IsChecked = false;
            }

            // The picking-exception product filter defaults to on, and the CCC order exclusion
            // below defaults to off.
            if (m_cfgForm.GetValue("chkPinking_Except", true.ToString()) == true.ToString())
            {
                chkPinking_Except.IsChecked = true;
            }
            else
            {
                chkPinking_Except.IsChecked = false;
            }

            if (m_cfgForm.GetValue("chkCcc_Except", false.ToString()) == true.ToString())
            {
                chkCcc_Except.IsChecked = true;
            }
            else
            {
                chkCcc_Except.IsChecked = false;
            }

            // Each out-type box takes its saved state, or keeps its XAML state when nothing was
            // saved for its index.
            m_chkOutTypes = new CheckBox[] { chkOutType1, chkOutType2, chkOutType3 };
            for (int i = 0; i < m_chkOutTypes.Length; i++)
            {
                m_chkOutTypes[i].IsChecked = m_cfgForm.GetValue("chkOutType" + i, m_chkOutTypes[i].IsChecked.ToString()) == "True";
            }

            // Default number of distinct orders per picking number when the picking type is index
            // 0. Pinking_*_Mast parse this text again on every run.
            txtOrderTotal.Text = "9";

            // Set_Form runs before the first query so that the correct panel and buttons show. It
            // reads rdoType from config, the same value just used to check a radio.
            Set_Form();

            // 고객분류
            FillComboBoxUtil.Fill(cmbCustomerCategory, CustomerCategoryTable.GetFillComboBoxData("customer_category"), Properties.Resources.Str01661);
            // The second and third customer category combos get their own category keys; index 0
            // of each is the leading item that Fill adds, which the queries treat as no filter.
            FillComboBoxUtil.Fill(cmbCustomerCategory2, CustomerCategoryTable.GetFillComboBoxData("customer_category2"), Properties.Resources.Str01663);
            FillComboBoxUtil.Fill(cmbCustomerCategory3, CustomerCategoryTable.GetFillComboBoxData("customer_category3"), Properties.Resources.Str01664);

            // 스프레드 초기화
            InitSpread();

            // 고객파인드창 필터링
            m_parm = new CustomersFindWindow.Params("");
            // The customer finder is limited to the chosen office when one above zero is selected,
            // and multi-select is allowed; a multi-selection fills ResultMutiCode, which the
            // queries use in place of the single code.
            if (Int32.Parse(cmbOfficeCategory.SelectedValue.ToString()) > 0) { m_parm.Ocode = Int32.Parse(cmbOfficeCategory.SelectedValue.ToString()); }
            m_parm.BizMode = BizMode.SALE;
            m_parm.IsAllowMultiSelect = true;
            fbCustomers.Parms = m_parm;

            // A separate copy of the empty error schema; picking runs clear and fill this copy.
            m_dtTable_Err = ModShopLinker.GetSLErrEmptyTable().Copy();

            // Must run before the first picking, since btnPinking_Click clears m_dtTable_Picking
            // and passes it to GetNextPickingNum.
            EmptyPickingTable();
        }

        /// <summary>
        /// 테이블 빈껍데기 만들기
        /// </summary>
        private void EmptyPickingTable()
        {
            // Builds an empty table that has the three picking columns, so later code always has a
            // schema to clear and pass on.
            string zSql = string.Empty;

            // midx = -1 matches no detail line, so only the column schema comes back.
            zSql = "SELECT a.picking_date, a.picking_seq, a.picking_num FROM sale_ord_d AS a WHERE a.midx = -1";
            m_dtTable_Picking = GVar.Db.GetDataTable(zSql, true, false);
        }

        /// <summary>
        /// 스프레드쉬트 초기화
        /// </summary>
        private void InitSpread()
        {
            // All four grids are set up whatever the mode, because both panels exist in the view
            // and only their row heights switch.
            InitSpread_1Bf();
            InitSpread_1Af();
            InitSpread_2Bf();
            InitSpread_2Af();
        }

        /// <summary>
        /// 스프레드쉬트 초기화
        /// </summary>
        private void InitSpread_1Bf()
        {
            // Box and piece quantity columns are hidden when box units are off.
            dataGrid1_Bf.SetColumnHidden("box_qty", !GVar.IsBoxUse);
            dataGrid1_Bf.SetColumnHidden("pce_qty", !GVar.IsBoxUse);

            // The creator and updater combo columns get employee items, so stored codes display as
            // names.
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

            // The style and saved layout are applied before the number formats below are set on
            // the columns.
            dataGrid1_Bf.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);

            //수량
            dataGrid1_Bf.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            dataGrid1_Bf.SetColumnTypeNumber("box_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            dataGrid1_Bf.SetColumnTypeNumber("pce_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            dataGrid1_Bf.SetColumnTypeNumber("jqty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            dataGrid1_Bf.SetColumnTypeNumber("keepqty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
        }

        /// <summary>
        /// 스프레드쉬트 초기화
        /// </summary>
        private void InitSpread_1Af()
        {
            // The ordinary after grid hides the same box and piece columns as the before grid.
            dataGrid1_Af.SetColumnHidden("box_qty", !GVar.IsBoxUse);
            dataGrid1_Af.SetColumnHidden("pce_qty", !GVar.IsBoxUse);

            // The after grid gets the same view style and layout settings.
            dataGrid1_Af.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);

            //수량
            dataGrid1_Af.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            // Same quantity formats as the before grid, so both tabs show numbers alike.
            dataGrid1_Af.SetColumnTypeNumber("box_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            dataGrid1_Af.SetColumnTypeNumber("pce_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            dataGrid1_Af.SetColumnTypeNumber("jqty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            dataGrid1_Af.SetColumnTypeNumber("keepqty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
        }

        /// <summary>
        /// 스프레드쉬트 초기화
        /// </summary>
        private void InitSpread_2Bf()
        {
            // Bulk before grid: same box and piece visibility rule.
            dataGrid2_Bf.SetColumnHidden("box_qty", !GVar.IsBoxUse);
            dataGrid2_Bf.SetColumnHidden("pce_qty", !GVar.IsBoxUse);

            // Bulk before grid style and layout.
            dataGrid2_Bf.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);

            //수량
            dataGrid2_Bf.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            // Bulk before quantity formats.
            dataGrid2_Bf.SetColumnTypeNumber("box_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            dataGrid2_Bf.SetColumnTypeNumber("pce_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            dataGrid2_Bf.SetColumnTypeNumber("jqty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            dataGrid2_Bf.SetColumnTypeNumber("keepqty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
        }

        /// <summary>
        /// 스프레드쉬트 초기화
        /// </summary>
        private void InitSpread_2Af()
        {
            // Bulk after grid: same box and piece visibility rule.
            dataGrid2_Af.SetColumnHidden("box_qty", !GVar.IsBoxUse);
            dataGrid2_Af.SetColumnHidden("pce_qty", !GVar.IsBoxUse);

            // Bulk after grid style and layout.
            dataGrid2_Af.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);

            //수량
            dataGrid2_Af.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            // Bulk after quantity formats.
            dataGrid2_Af.SetColumnTypeNumber("box_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            dataGrid2_Af.SetColumnTypeNumber("pce_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            dataGrid2_Af.SetColumnTypeNumber("jqty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            dataGrid2_Af.SetColumnTypeNumber("keepqty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
        }

        /// <summary>
        /// 화면에 나타난후 이벤트
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Closes when the user lacks the view or use right on this control.
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE) == false) { this.Close(); return; }

            // Stock columns appear only for users who may view the final stock report.
            if (GVar.Auth.CheckAuth("StockFinalReportUC", AuthorityType.VIEW_OR_USE) == true)
                m_bStockViewYn = true;
            else
                m_bStockViewYn = false;

            // The first query runs here, not in Window_Loaded, so it runs only after
            // m_bStockViewYn is known and the stock columns match the user's right.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// 창닫기전 이벤트(창이 닫히지 않도록 하려면 e.Cancel = true;)
        /// </summary>
        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            // Common closing steps run first, then each grid's layout is saved.
            ClosingCommon(m_cfgForm);

            dataGrid1_Bf.MjSaveLayout();
            dataGrid1_Af.MjSaveLayout();
            dataGrid2_Bf.MjSaveLayout();
            dataGrid2_Af.MjSaveLayout();

            // Out-type states are saved only when at least one box is checked, so an all-unchecked
            // state is never stored and the next load restores the last state that had a
            // selection.
            if (IsExistChecked())
            {
                for (int i = 0; i < m_chkOutTypes.Length; i++)
                {
                    m_cfgForm.SetValue("chkOutType" + i, m_chkOutTypes[i].IsChecked.ToString());
                }
            }
        }

        /// <summary>
        /// Returns true as soon as one out-type box is checked.
        /// </summary>
        private bool IsExistChecked()
        {
            for (int i = 0; i < m_chkOutTypes.Length; i++)
            {
                if (m_chkOutTypes[i].IsChecked == true)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Counts checked out-type boxes, 0 to 3. RefreshSheet_Both_SubBf uses the count to skip
        /// the filter when all three are checked and to decide whether to wrap the terms in
        /// parentheses.
        /// </summary>
        private int GetCheckedCount()
        {
            int iResult = 0;
            for (int i = 0; i < m_chkOutTypes.Length; i++)
            {
                if (m_chkOutTypes[i].IsChecked == true)
                    iResult++;
            }
            return iResult;
        }

        /// <summary>
        /// PreviewKeyDown
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Shortcuts act only with no modifier held, and handled keys are marked so they do not
            // reach the focused control. F7 prints the visible grid through btnPrint; it does not
            // print the picking list.
            switch (e.Key)
            {
                case Key.F4:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnDel); e.Handled = true; }
                    break;
                case Key.F6:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnPinking); e.Handled = true; }
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnQuery); e.Handled = true; }
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnPrint); e.Handled = true; }
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnExcel); e.Handled = true; }
                    break;
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnClose); e.Handled = true; }
                    break;
            }
        }
        #endregion


        #region 인쇄, 엑셀버튼 삽입

        /// <summary>
        /// 인쇄버튼
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Stops when the user has no print right.
            if (GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE) == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            MjDataGridPrintContent zPrintInfo = new MjDataGridPrintContent();
            zPrintInfo.Header.Title = Title;
            zPrintInfo.IsLandscape = true;
            // The printed grid depends on the radio and the tab; both bulk radios share TabMain2.
            if (rdoGeneral_Both.IsChecked == true)
            {
                switch (TabMain1.SelectedIndex)
                {
                    case 0: dataGrid1_Bf.PrintDialog(zPrintInfo); break;
                    case 1: dataGrid1_Af.PrintDialog(zPrintInfo); break;
                }
            }
            else
            {
                switch (TabMain2.SelectedIndex)
                {
                    case 0: dataGrid2_Bf.PrintDialog(zPrintInfo); break;
                    case 1: dataGrid2_Af.PrintDialog(zPrintInfo); break;
                }
            }
        }

        /// <summary>
        /// 엑셀버튼
        /// </summary>
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Excel export picks its grid by the same radio and tab rule as printing.
            if (rdoGeneral_Both.IsChecked == true)
            {
                switch (TabMain1.SelectedIndex)
                {
                    case 0: GMod.ExportToExcel(dataGrid1_Bf); break;
                    case 1: GMod.ExportToExcel(dataGrid1_Af); break;
                }
            }
            else
            {
                switch (TabMain2.SelectedIndex)
                {
                    case 0: GMod.ExportToExcel(dataGrid2_Bf); break;
                    case 1: GMod.ExportToExcel(dataGrid2_Af); break;
                }
            }
        }

        #endregion

        #region 닫기버튼

        /// <summary>
        /// Escape reaches this handler through the key handler.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

        #region 피킹처리 전 쿼리

        /// <summary>
        /// 조회버튼
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // The office is resolved here because the stock joins and keep-stock lookups need it.
            // The storehouse comes from the first cached entry for that office.
            if (Int32.Parse(cmbOfficeCategory.SelectedValue.ToString()) > 0) { m_iOcode = Int32.Parse(cmbOfficeCategory.SelectedValue.ToString()); }
            else { m_iOcode = GVar.LoginUser.OfficeCode; }

            m_iScode = StoreHousesTable.GetFirstDataInCache(GVar.Db, m_iOcode);

            // Both bulk radios run the same query; the SQL shown has no condition that tells
            // inbound lines from outbound ones.
            if (rdoGeneral_Both.IsChecked == true)
            {
                this.Cursor = Cursors.Wait;
                RefreshSheet_Both_Main();
                this.Cursor = Cursors.Arrow;
            }
            else if (rdoBulk_In.IsChecked == true)
            {
                this.Cursor = Cursors.Wait;
                RefreshSheet_InOut_Main();
                this.Cursor = Cursors.Arrow;
            }
            else if (rdoBulk_Out.IsChecked == true)
            {
                this.Cursor = Cursors.Wait;
                RefreshSheet_InOut_Main();
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// 우리 주문(일반)/우리 주문(반품)
        /// </summary>
        private void RefreshSheet_Both_Main()
        {
            // Only the visible tab's grid is reloaded; the other tab keeps its last results until
            // a query runs while it is selected.
            switch (TabMain1.SelectedIndex)
            {
                case 0: RefreshSheet_Both_SubBf(); break;
                case 1: RefreshSheet_Both_SubAf(); break;
            }
        }

        /// <summary>
        /// 우리 주문(일반)/우리 주문(반품)
        /// </summary>
        /// <summary>
        /// 거래처코드 조건 (숫자 코드만 조건으로 사용)
        /// </summary>
        private static string GetCustomerCodeWhere(string _sCode)
        {
            // Only text that parses as a long becomes a condition, written with the invariant
            // culture. For example "1203" gives " AND m.ccode = 1203", while "A12" gives " AND 1 =
            // 0", which returns no rows instead of leaving the filter off.
            long lCode;
            if (long.TryParse(_sCode, out lCode))
            {
                return " AND m.ccode = " + lCode.ToString(CultureInfo.InvariantCulture);
            }
            return " AND 1 = 0";
        }

        private void RefreshSheet_Both_SubBf()
        {
            string zSql = string.Empty;
            string zWhere = string.Empty;

            // Starting with " 1 = 1" lets every later condition begin with " AND".
            zWhere = " 1 = 1";
            if (Int32.Parse(cmbOfficeCategory.SelectedValue.ToString()) > 0)
            {
                // Office 0 adds no office condition, so all offices are listed.
                zWhere += string.Format(" AND m.ocode = {0}", cmbOfficeCategory.SelectedValue);
            }

            // Before-tab lines: no picking number yet, positive qty and an empty
            // invoiceno_det_moto.
            zWhere += " AND d.picking_num = ''";
            // The picker text is parsed to dates and written as yyyy-MM-dd; BETWEEN includes both
            // ends.
            zWhere += string.Format(" AND m.orddate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", Convert.ToDateTime(dtpDate.Text1), Convert.ToDateTime(dtpDate.Text2));
            zWhere += " AND d.qty > 0";
            zWhere += " AND d.invoiceno_det_moto = ''";

            // A multi-selection takes priority; the single code is used only when ResultMutiCode
            // is empty or null.
            if (fbCustomers.ResultMutiCode == "" || fbCustomers.ResultMutiCode == null)
            {
                if (!fbCustomers.Code.Equals(String.Empty) && fbCustomers.Code != null)
                {
                    zWhere += GetCustomerCodeWhere(fbCustomers.Code);
                }
            }
            else
            {
                //마우스로 스페이스바를 이용하여 거래처를 선택한경우 검색조건은 >> in(ㅇㅇㅇ,ㅌㅌㅌ,ㄶㄶㄶ)
                zWhere += string.Format(" AND m.ccode {0}", fbCustomers.ResultMutiCode);
            }

            // SelectedIndex above 0 skips the leading item added by Fill, which means no category
            // filter.
            if (cmbCustomerCategory.SelectedIndex > 0)
                zWhere += " AND c.cust_cate_code = " + cmbCustomerCategory.SelectedValue?.ToString();
            if (cmbCustomerCategory2.SelectedIndex > 0)
                zWhere += " AND c.cust_cate2_code = " + cmbCustomerCategory2.SelectedValue?.ToString();
            if (cmbCustomerCategory3.SelectedIndex > 0)
                zWhere += " AND c.cust_cate3_code = " + cmbCustomerCategory3.SelectedValue?.ToString();

            // Only orders with ordstate 1 or above are kept.
            if (chkOrdExcept.IsChecked == true) { zWhere += " AND m.ordstate > 0"; }    //접수이상
            // Products flagged with pinking_except are left out of the before list.
            if (chkPinking_Except.IsChecked == true) { zWhere += " AND p.pinking_except = 0"; }    //피킹처리 예외 상품 제외처리

            int checkedCount = GetCheckedCount();
            // The out-type filter applies only when fewer than all three boxes are checked. With
            // boxes 1 and 3 checked, the text becomes " AND ((ABS(d.qty) > ABS(d.out_tot_qty) OR
            // d.qty = 0) OR d.cancel_qty <> 0)"; outer parentheses are added only for two or more
            // terms, so the ORs stay inside one AND term.
            if (checkedCount < m_chkOutTypes.Length)
            {
                // isExistOr records whether a term has been written, so " OR " goes between terms
                // and never before the first.
                bool isExistOr = false;
                zWhere += " AND ";
                if (checkedCount > 1)
                    zWhere += "(";
                if (chkOutType1.IsChecked == true)
                {
                    isExistOr = true;
                    // Type 1: the absolute ordered qty is still above the absolute out_tot_qty, or
                    // qty is zero.
                    zWhere += "(ABS(d.qty) > ABS(d.out_tot_qty) OR d.qty = 0)";
                }
                if (chkOutType2.IsChecked == true)
                {
                    if (isExistOr) zWhere += " OR ";
                    else isExistOr = true;
                    // Type 2: out_tot_qty has reached or passed qty, and delivery_qty is not zero.
                    zWhere += "(ABS(d.qty) <= ABS(d.out_tot_qty) AND d.delivery_qty <> 0)";
                }
                if (chkOutType3.IsChecked == true)
                {
                    if (isExistOr) zWhere += " OR ";
                    else isExistOr = true;
                    // Type 3: any line with a nonzero cancel_qty.
                    zWhere += "d.cancel_qty <> 0";
                }
                if (checkedCount > 1)
                    zWhere += ")";
            }

            #region 주문리스트 쿼리
            // midx and seq pick out the detail line that the picking update writes to.
            zSql = "SELECT";
            zSql += " m.midx, d.seq, d.picking_num,";
            zSql += " DATE_FORMAT(m.orddate, '%Y-%m-%d') AS orddate,";
            zSql += " DATE_FORMAT(m.deliverydate, '%Y-%m-%d') AS deliverydate,";
            zSql += " c.comp_name, c.comp_alias, p.pce_bcode1, p.color_name,";
            zSql += " d.pcode, d.pname, d.pnorm, m.ccode,";
            zSql += " d.qty, d.box_qty, d.pce_qty,";
            zSql += " d.invoiceno_cnt, m.invoiceno_moto, m.ocode";

            // 주문메모관련
            zSql += " , m.remarks AS m_remarks, m.transport_msg, d.remarks AS d_remarks";

            // jqty is selected only when stock viewing is allowed, because the sc join below
            // exists only then.
            if (m_bStockViewYn == true)
            {
                zSql += ", IFNULL(sc.qty, 0) as jqty";
            }

            // Turns ordstate values -1 to 3 into labels; any other value gives NULL.
            zSql += ", CASE m.ordstate WHEN -1 THEN '작성' WHEN 0 THEN '신청'";
            zSql += " WHEN 1 THEN '접수'WHEN 2 THEN '배송'WHEN 3 THEN '도착'";
            zSql += " END as ordstatename";

            zSql += " FROM sale_ord_m AS m";
            zSql += " INNER JOIN sale_ord_d AS d ON m.midx = d.midx";
            zSql += " INNER JOIN customers AS c ON m.ccode = c.code";
            zSql += " INNER JOIN product_m AS p ON d.pcode = p.code";
            if (m_bStockViewYn == true)
            {
                // With AddonWms, stock rows of m_iScode are summed per pcode, ocode and scode
                // first, so each product joins at most one stock row. Otherwise stock_current is
                // joined directly on pcode, office and storehouse.
                if (GVar.ConfigDB.AddonWms)
                {
                    zSql += " LEFT JOIN (SELECT a.pcode, a.ocode, a.scode, SUM(a.qty) AS qty FROM stock_current AS a";
                    zSql += " WHERE";
                    zSql += " a.scode = " + m_iScode.ToString();
                    zSql += " GROUP BY a.pcode, a.ocode, a.scode) AS sc ON (p.code = sc.pcode AND sc.ocode = " + m_iOcode.ToString() + " AND sc.scode = " + m_iScode.ToString() + ")";
                }
                else
                {
                    zSql += " LEFT JOIN stock_current AS sc ON (p.code = sc.pcode AND sc.ocode = " + m_iOcode.ToString() + " AND sc.scode = " + m_iScode.ToString() + ")";
                }
            }
            zSql += " WHERE";
            zSql += zWhere;

            // The subquery reuses zWhere and drops every order that has at least one product with
            // ccc_except = 1, so the whole order leaves the list, not only that line.
            if (chkCcc_Except.IsChecked == true)   //주문예외처리(CCC피킹처리예외분)
            {
                zSql += " AND m.midx NOT IN (";
                zSql += " SELECT m.midx";
                zSql += " FROM sale_ord_m AS m";
                zSql += " INNER JOIN sale_ord_d AS d ON m.midx = d.midx";
                zSql += " INNER JOIN customers AS c ON m.ccode = c.code";
                zSql += " INNER JOIN product_m AS p ON d.pcode = p.code";
                zSql += " WHERE";
                zSql += zWhere;
                zSql += " AND p.ccc_except = 1";
                zSql += " GROUP BY m.midx";
                zSql += " )";
            }
            // Ordering by midx, then seq, keeps an order's lines together; the rowstyle banding
            // below depends on that.
            zSql += " ORDER BY d.midx, d.seq";

            // The old table is disposed before the new result replaces it.
            if (m_dtTable1_Bf != null) { m_dtTable1_Bf.Dispose(); }
            m_dtTable1_Bf = GVar.Db.GetDataTable(zSql, true, false);
            if (m_dtTable1_Bf != null)
            {
                if (m_bStockViewYn == true)
                {
                    // The keepqty column is added only when stock viewing and keep-quantity are
                    // both on; RefreshSheetStock_Allalor fills it.
                    if (chkKeepQty.IsChecked == true)
                    {
                        if (m_dtTable1_Bf.Columns.IndexOf("keepqty") == -1)
                        {
                            DataColumn zCol_keepqty = new DataColumn("keepqty", typeof(double));
                            m_dtTable1_Bf.Columns.Add(zCol_keepqty);
                        }
                        RefreshSheetStock_Allalor(m_dtTable1_Bf);
                    }
                }

                // rowstyle alternates 0 and 1 each time midx changes. sKey1 starts empty, so the
                // first row already flips iRow to 1. Example: midx 10, 10, 11, 12 give 1, 1, 0, 1.
                if (m_dtTable1_Bf.Columns.IndexOf("rowstyle") == -1)    //행색상
                {
                    int iRow = 0;
                    string sKey1 = string.Empty;
                    string sKey2 = string.Empty;
                    DataColumn zCol = new DataColumn("rowstyle", typeof(int));
                    zCol.DefaultValue = iRow;
                    m_dtTable1_Bf.Columns.Add(zCol);
                    foreach (DataRow zRow in m_dtTable1_Bf.Rows)
                    {
                        sKey2 = zRow["midx"].ToString();
                        if (sKey1 != null && sKey2 != sKey1)
                        {
                            if (iRow == 0) { iRow = 1; }
                            else { iRow = 0; }
                        }
                        zRow["rowstyle"] = iRow;
                        sKey1 = sKey2;
                    }
                }
            }
            // Bound even when the query returned null, which empties the grid.
            dataGrid1_Bf.ItemsSource = m_dtTable1_Bf;
            #endregion

        }

        /// <summary>
        /// 우리 주문(일반)/우리 주문(반품)
        /// </summary>
        private void RefreshSheet_Both_SubAf()
        {
            string zSql = string.Empty;
            string zWhere = string.Empty;

            zWhere = " 1 = 1";
            if (Int32.Parse(cmbOfficeCategory.SelectedValue.ToString()) > 0)
            {
                zWhere += string.Format(" AND m.ocode = {0}", cmbOfficeCategory.SelectedValue);
            }

            // After-tab lines: a picking number is set and picking_type is 0, as Pinking_Both_Det
            // writes. No qty, invoice or checkbox filters apply here.
            zWhere += " AND d.picking_num <> ''";
            // The order-date range still limits which numbered lines are shown.
            zWhere += string.Format(" AND m.orddate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", Convert.ToDateTime(dtpDate.Text1), Convert.ToDateTime(dtpDate.Text2));
            zWhere += " AND d.picking_type = 0";

            if (fbCustomers.ResultMutiCode == "" || fbCustomers.ResultMutiCode == null)
            {
                if (!fbCustomers.Code.Equals(String.Empty) && fbCustomers.Code != null)
                {
                    // The same customer condition as the before tab, so both tabs list the same
                    // customers.
                    zWhere += GetCustomerCodeWhere(fbCustomers.Code);
                }
            }
            else
            {
                //마우스로 스페이스바를 이용하여 거래처를 선택한경우 검색조건은 >> in(ㅇㅇㅇ,ㅌㅌㅌ,ㄶㄶㄶ)
                zWhere += string.Format(" AND m.ccode {0}", fbCustomers.ResultMutiCode);
            }

            if (cmbCustomerCategory.SelectedIndex > 0)
                zWhere += " AND c.cust_cate_code = " + cmbCustomerCategory.SelectedValue?.ToString();
            if (cmbCustomerCategory2.SelectedIndex > 0)
                zWhere += " AND c.cust_cate2_code = " + cmbCustomerCategory2.SelectedValue?.ToString();
            if (cmbCustomerCategory3.SelectedIndex > 0)
                zWhere += " AND c.cust_cate3_code = " + cmbCustomerCategory3.SelectedValue?.ToString();

            #region 주문리스트 쿼리

            // The MySQL user variable @RNUM numbers the rows of the ordered inner query as rowkey.
            // The cross join with (select @RNUM:= 0) resets it to zero on each run, so a result of
            // 3 rows gets rowkeys 1, 2, 3.
            zSql = "SELECT @RNUM:= @RNUM + 1 as rowkey, a.* FROM (";
            zSql += " SELECT";
            zSql += " m.midx, d.seq, d.picking_num,";
            zSql += " DATE_FORMAT(m.orddate, '%Y-%m-%d') AS orddate,";
            zSql += " DATE_FORMAT(m.deliverydate, '%Y-%m-%d') AS deliverydate,";
            zSql += " c.comp_name, c.comp_alias, p.pce_bcode1, p.color_name,";
            zSql += " d.pcode, d.pname, d.pnorm, m.ccode,";
            zSql += " d.qty, d.box_qty, d.pce_qty,";
            // picking_confirm and picking_printyn feed the cancel check, the print check and the
            // two unbound label columns.
            zSql += " d.invoiceno_cnt, m.invoiceno_moto, m.ocode, d.picking_confirm, d.picking_printyn";

            // 주문메모관련
            zSql += " , m.remarks AS m_remarks, m.transport_msg, d.remarks AS d_remarks";

            if (m_bStockViewYn == true)
            {
                zSql += ", IFNULL(sc.qty, 0) as jqty";
            }

            zSql += ", CASE m.ordstate WHEN -1 THEN '작성' WHEN 0 THEN '신청'";
            zSql += " WHEN 1 THEN '접수'WHEN 2 THEN '배송'WHEN 3 THEN '도착'";
            zSql += " END as ordstatename";

            zSql += " FROM sale_ord_m AS m";
            zSql += " INNER JOIN sale_ord_d AS d ON m.midx = d.midx";
            zSql += " INNER JOIN customers AS c ON m.ccode = c.code";
            zSql += " INNER JOIN product_m AS p ON d.pcode = p.code";
            if (m_bStockViewYn == true)
            {
                if (GVar.ConfigDB.AddonWms)
                {
                    zSql += " LEFT JOIN (SELECT a.pcode, a.ocode, a.scode, SUM(a.qty) AS qty FROM stock_current AS a";
                    zSql += " WHERE";
                    zSql += " a.scode = " + m_iScode.ToString();
                    zSql += " GROUP BY a.pcode, a.ocode, a.scode) AS sc ON (p.code = sc.pcode AND sc.ocode = " + m_iOcode.ToString() + " AND sc.scode = " + m_iScode.ToString() + ")";
                }
                else
                {
                    zSql += " LEFT JOIN stock_current AS sc ON (p.code = sc.pcode AND sc.ocode = " + m_iOcode.ToString() + " AND sc.scode = " + m_iScode.ToString() + ")";
                }
            }
            zSql += " WHERE";
            zSql += zWhere;
            // The ordering inside the subquery fixes which row gets which rowkey.
            zSql += " ORDER BY d.midx, d.seq";
            zSql += " ) AS a, (select @RNUM:= 0) AS b";

            if (m_dtTable1_Af != null) { m_dtTable1_Af.Dispose(); }
            m_dtTable1_Af = GVar.Db.GetDataTable(zSql, true, false);
            if (m_dtTable1_Af != null)
            {
                if (m_bStockViewYn == true)
                {
                    if (chkKeepQty.IsChecked == true)
                    {
                        if (m_dtTable1_Af.Columns.IndexOf("keepqty") == -1)
                        {
                            DataColumn zCol_keepqty = new DataColumn("keepqty", typeof(double));
                            m_dtTable1_Af.Columns.Add(zCol_keepqty);
                        }
                        RefreshSheetStock_Allalor(m_dtTable1_Af);
                    }
                }
            }

            // The primary key on rowkey lets DataRowDelete find cancelled rows by that key.
            GVar.Db.CreateTablePrimaryKey(m_dtTable1_Af ,"rowkey");
            dataGrid1_Af.ItemsSource = m_dtTable1_Af;
            // Grouping is cleared, then set on picking_num only when rows exist, and all groups
            // are expanded so the lines show under each picking number.
            dataGrid1_Af.ClearGrouping();
            if (m_dtTable1_Af.Rows.Count > 0)
            {
                dataGrid1_Af.Columns["picking_num"].GroupIndex = 0;
                dataGrid1_Af.ExpandAllGroups();
            }
            #endregion

        }

        /// <summary>
        /// 창고입고 - 출고
        /// </summary>
        private void RefreshSheet_InOut_Main()
        {
            // Reloads only the visible bulk tab.
            switch (TabMain2.SelectedIndex)
            {
                case 0: RefreshSheet_InOut_SubBf(); break;
                case 1: RefreshSheet_InOut_SubAf(); break;
            }
        }

        /// <summary>
        /// 창고입고 - 출고
        /// </summary>
        private void RefreshSheet_InOut_SubBf()
        {
            string zSql = string.Empty;
            string zWhere = string.Empty;

            zWhere = " 1 = 1";
            if (Int32.Parse(cmbOfficeCategory.SelectedValue.ToString()) > 0)
            {
                zWhere += string.Format(" AND m.ocode = {0}", cmbOfficeCategory.SelectedValue);
            }

            // Bulk before lines use the same line conditions as ordinary ones, but no out-type
            // condition is added in this method, although the out-type dock stays visible.
            zWhere += " AND d.picking_num = ''";
            zWhere += string.Format(" AND m.orddate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", Convert.ToDateTime(dtpDate.Text1), Convert.ToDateTime(dtpDate.Text2));
            zWhere += " AND d.qty > 0";
            zWhere += " AND d.invoiceno_det_moto = ''";

            if (fbCustomers.ResultMutiCode == "" || fbCustomers.ResultMutiCode == null)
            {
                if (!fbCustomers.Code.Equals(String.Empty) && fbCustomers.Code != null)
                {
                    zWhere += GetCustomerCodeWhere(fbCustomers.Code);
                }
            }
            else
            {
                //마우스로 스페이스바를 이용하여 거래처를 선택한경우 검색조건은 >> in(ㅇㅇㅇ,ㅌㅌㅌ,ㄶㄶㄶ)
                zWhere += string.Format(" AND m.ccode {0}", fbCustomers.ResultMutiCode);
            }

            if (cmbCustomerCategory.SelectedIndex > 0)
                zWhere += " AND c.cust_cate_code = " + cmbCustomerCategory.SelectedValue?.ToString();
            if (cmbCustomerCategory2.SelectedIndex > 0)
                zWhere += " AND c.cust_cate2_code = " + cmbCustomerCategory2.SelectedValue?.ToString();
            if (cmbCustomerCategory3.SelectedIndex > 0)
                zWhere += " AND c.cust_cate3_code = " + cmbCustomerCategory3.SelectedValue?.ToString();

            // The order-state and picking-exception filters match the ordinary before query.
            if (chkOrdExcept.IsChecked == true) { zWhere += " AND m.ordstate > 0"; }    //접수이상
            if (chkPinking_Except.IsChecked == true) { zWhere += " AND p.pinking_except = 0"; }    //피킹처리 예외 상품 제외처리

            #region 주문리스트 쿼리
            zSql = "SELECT";
            zSql += " m.midx, d.seq, d.picking_num,";
            zSql += " DATE_FORMAT(m.orddate, '%Y-%m-%d') AS orddate,";
            zSql += " DATE_FORMAT(m.deliverydate, '%Y-%m-%d') AS deliverydate,";
            zSql += " c.comp_name, c.comp_alias, p.pce_bcode1, p.color_name,";
            zSql += " d.pcode, d.pname, d.pnorm, m.ccode,";
            zSql += " d.qty, d.box_qty, d.pce_qty,";
            zSql += " d.invoiceno_cnt, m.invoiceno_moto, m.ocode";

            // 주문메모관련
            zSql += " , m.remarks AS m_remarks, m.transport_msg, d.remarks AS d_remarks";

            if (m_bStockViewYn == true)
            {
                zSql += ", IFNULL(sc.qty, 0) as jqty";
            }

            zSql += ", CASE m.ordstate WHEN -1 THEN '작성' WHEN 0 THEN '신청'";
            zSql += " WHEN 1 THEN '접수'WHEN 2 THEN '배송'WHEN 3 THEN '도착'";
            zSql += " END as ordstatename";

            zSql += " FROM sale_ord_m AS m";
            zSql += " INNER JOIN sale_ord_d AS d ON m.midx = d.midx";
            zSql += " INNER JOIN customers AS c ON m.ccode = c.code";
            zSql += " INNER JOIN product_m AS p ON d.pcode = p.code";
            if (m_bStockViewYn == true)
            {
                if (GVar.ConfigDB.AddonWms)
                {
                    zSql += " LEFT JOIN (SELECT a.pcode, a.ocode, a.scode, SUM(a.qty) AS qty FROM stock_current AS a";
                    zSql += " WHERE";
                    zSql += " a.scode = " + m_iScode.ToString();
                    zSql += " GROUP BY a.pcode, a.ocode, a.scode) AS sc ON (p.code = sc.pcode AND sc.ocode = " + m_iOcode.ToString() + " AND sc.scode = " + m_iScode.ToString() + ")";
                }
                else
                {
                    zSql += " LEFT JOIN stock_current AS sc ON (p.code = sc.pcode AND sc.ocode = " + m_iOcode.ToString() + " AND sc.scode = " + m_iScode.ToString() + ")";
                }
            }
            zSql += " WHERE";
            zSql += zWhere;

            // Same CCC whole-order exclusion, built from this method's zWhere.
            if (chkCcc_Except.IsChecked == true)   //주문예외처리(CCC피킹처리예외분)
            {
                zSql += " AND m.midx NOT IN (";
                zSql += " SELECT m.midx";
                zSql += " FROM sale_ord_m AS m";
                zSql += " INNER JOIN sale_ord_d AS d ON m.midx = d.midx";
                zSql += " INNER JOIN customers AS c ON m.ccode = c.code";
                zSql += " INNER JOIN product_m AS p ON d.pcode = p.code";
                zSql += " WHERE";
                zSql += zWhere;
                zSql += " AND p.ccc_except = 1";
                zSql += " GROUP BY m.midx";
                zSql += " )";
            }
            // midx and seq order, which the banding below needs.
            zSql += " ORDER BY d.midx, d.seq";

            if (m_dtTable2_Bf != null) { m_dtTable2_Bf.Dispose(); }
            m_dtTable2_Bf = GVar.Db.GetDataTable(zSql, true, false);
            if (m_dtTable2_Bf != null)
            {
                if (m_bStockViewYn == true)
                {
                    if (chkKeepQty.IsChecked == true)
                    {
                        if (m_dtTable2_Bf.Columns.IndexOf("keepqty") == -1)
                        {
                            DataColumn zCol_keepqty = new DataColumn("keepqty", typeof(double));
                            m_dtTable2_Bf.Columns.Add(zCol_keepqty);
                        }
                        RefreshSheetStock_Allalor(m_dtTable2_Bf);
                    }
                }

                // Same 0/1 banding by midx change as the ordinary before grid.
                if (m_dtTable2_Bf.Columns.IndexOf("rowstyle") == -1)    //행색상
                {
                    int iRow = 0;
                    string sKey1 = string.Empty;
                    string sKey2 = string.Empty;
                    DataColumn zCol = new DataColumn("rowstyle", typeof(int));
                    zCol.DefaultValue = iRow;
                    m_dtTable2_Bf.Columns.Add(zCol);
                    foreach (DataRow zRow in m_dtTable2_Bf.Rows)
                    {
                        sKey2 = zRow["midx"].ToString();
                        if (sKey1 != null && sKey2 != sKey1)
                        {
                            if (iRow == 0) { iRow = 1; }
                            else { iRow = 0; }
                        }
                        zRow["rowstyle"] = iRow;
                        sKey1 = sKey2;
                    }
                }
            }
            dataGrid2_Bf.ItemsSource = m_dtTable2_Bf;
            #endregion

        }


        /// <summary>
        /// 창고입고 - 출고
        /// </summary>
        private void RefreshSheet_InOut_SubAf()
        {
            string zSql = string.Empty;
            string zWhere = string.Empty;

            zWhere = " 1 = 1";
            if (Int32.Parse(cmbOfficeCategory.SelectedValue.ToString()) > 0)
            {
                zWhere += string.Format(" AND m.ocode = {0}", cmbOfficeCategory.SelectedValue);
            }

            // picking_type 1 matches what Pinking_InOut_Det writes, so ordinary and bulk numbered
            // lines never mix.
            zWhere += " AND d.picking_num <> ''";
            zWhere += string.Format(" AND m.orddate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", Convert.ToDateTime(dtpDate.Text1), Convert.ToDateTime(dtpDate.Text2));
            zWhere += " AND d.picking_type = 1";

            if (fbCustomers.ResultMutiCode == "" || fbCustomers.ResultMutiCode == null)
            {
                if (!fbCustomers.Code.Equals(String.Empty) && fbCustomers.Code != null)
                {
                    zWhere += GetCustomerCodeWhere(fbCustomers.Code);
                }
            }
            else
            {
                //마우스로 스페이스바를 이용하여 거래처를 선택한경우 검색조건은 >> in(ㅇㅇㅇ,ㅌㅌㅌ,ㄶㄶㄶ)
                zWhere += string.Format(" AND m.ccode {0}", fbCustomers.ResultMutiCode);
            }

            if (cmbCustomerCategory.SelectedIndex > 0)
                zWhere += " AND c.cust_cate_code = " + cmbCustomerCategory.SelectedValue?.ToString();
            if (cmbCustomerCategory2.SelectedIndex > 0)
                zWhere += " AND c.cust_cate2_code = " + cmbCustomerCategory2.SelectedValue?.ToString();
            if (cmbCustomerCategory3.SelectedIndex > 0)
                zWhere += " AND c.cust_cate3_code = " + cmbCustomerCategory3.SelectedValue?.ToString();

            #region 주문리스트 쿼리

            // Same @RNUM row numbering, giving the rowkey used as primary key.
            zSql = "SELECT @RNUM:= @RNUM + 1 as rowkey, a.* FROM (";
            zSql += " SELECT";
            zSql += " m.midx, d.seq, d.picking_num,";
            zSql += " DATE_FORMAT(m.orddate, '%Y-%m-%d') AS orddate,";
            zSql += " DATE_FORMAT(m.deliverydate, '%Y-%m-%d') AS deliverydate,";
            zSql += " c.comp_name, c.comp_alias, p.pce_bcode1, p.color_name,";
            zSql += " d.pcode, d.pname, d.pnorm, m.ccode,";
            zSql += " d.qty, d.box_qty, d.pce_qty,";
            zSql += " d.invoiceno_cnt, m.invoiceno_moto, m.ocode, d.picking_confirm, d.picking_printyn";

            // 주문메모관련
            zSql += " , m.remarks AS m_remarks, m.transport_msg, d.remarks AS d_remarks";

            if (m_bStockViewYn)
            {
                zSql += ", IFNULL(sc.qty, 0) as jqty";
            }

            zSql += ", CASE m.ordstate WHEN -1 THEN '작성' WHEN 0 THEN '신청'";
            zSql += " WHEN 1 THEN '접수'WHEN 2 THEN '배송'WHEN 3 THEN '도착'";
            zSql += " END as ordstatename";

            zSql += " FROM sale_ord_m AS m";
            zSql += " INNER JOIN sale_ord_d AS d ON m.midx = d.midx";
            zSql += " INNER JOIN customers AS c ON m.ccode = c.code";
            zSql += " INNER JOIN product_m AS p ON d.pcode = p.code";
            if (m_bStockViewYn)
            {
                if (GVar.ConfigDB.AddonWms)
                {
                    zSql += " LEFT JOIN (SELECT a.pcode, a.ocode, a.scode, SUM(a.qty) AS qty FROM stock_current AS a";
                    zSql += " WHERE";
                    zSql += " a.scode = " + m_iScode.ToString();
                    zSql += " GROUP BY a.pcode, a.ocode, a.scode) AS sc ON (p.code = sc.pcode AND sc.ocode = " + m_iOcode.ToString() + " AND sc.scode = " + m_iScode.ToString() + ")";
                }
                else
                {
                    zSql += " LEFT JOIN stock_current AS sc ON (p.code = sc.pcode AND sc.ocode = " + m_iOcode.ToString() + " AND sc.scode = " + m_iScode.ToString() + ")";
                }
            }
            zSql += " WHERE";
            zSql += zWhere;
            zSql += " ORDER BY d.midx, d.seq";
            zSql += " ) AS a, (select @RNUM:= 0) AS b";

            if (m_dtTable2_Af != null) { m_dtTable2_Af.Dispose(); }
            m_dtTable2_Af = GVar.Db.GetDataTable(zSql, true, false);
            if (m_dtTable2_Af != null)
            {
                if (m_bStockViewYn == true)
                {
                    if (chkKeepQty.IsChecked == true)
                    {
                        if (m_dtTable2_Af.Columns.IndexOf("keepqty") == -1)
                        {
                            DataColumn zCol_keepqty = new DataColumn("keepqty", typeof(double));
                            m_dtTable2_Af.Columns.Add(zCol_keepqty);
                        }
                        RefreshSheetStock_Allalor(m_dtTable2_Af);
                    }
                }
            }

            // Primary key for removing cancelled rows, then grouping by picking number when rows
            // exist.
            GVar.Db.CreateTablePrimaryKey(m_dtTable2_Af, "rowkey");
            dataGrid2_Af.ItemsSource = m_dtTable2_Af;
            dataGrid2_Af.ClearGrouping();
            if (m_dtTable2_Af.Rows.Count > 0)
            {
                dataGrid2_Af.Columns["picking_num"].GroupIndex = 0;
                dataGrid2_Af.ExpandAllGroups();
            }
            #endregion
        }


        #endregion

        #region 피킹처리

        private void btnPinking_Click(object sender, RoutedEventArgs e)
        {
            // Both tables are cleared so the counts and errors reflect only this run and
            // GetNextPickingNum gets an empty table.
            m_dtTable_Err.Clear();
            m_dtTable_Picking.Clear();

            // Both bulk radios share one picking path, which writes picking_type 1.
            if (rdoGeneral_Both.IsChecked == true)
            {
                Pinking_Both();
            }
            else if (rdoBulk_In.IsChecked == true)
            {
                Pinking_InOut();
            }
            else if (rdoBulk_Out.IsChecked == true)
            {
                Pinking_InOut();
            }
        }

        /// <summary>
        /// 쉼표로 구분된 목록에 값이 그대로 들어있는지 확인
        /// </summary>
        private static bool ContainsKey(string _sList, string _sKey)
        {
            // Both sides are wrapped in commas so only whole items match. Example: list "112,5"
            // and key "12" check ",112,5," for ",12," and find nothing; key "5" matches ",5,".
            return ("," + _sList + ",").Contains("," + _sKey + ",");
        }

        #region 우리주문(일반/반품)

        private void Pinking_Both()
        {
            // Validation runs before the wait cursor is set, so a rejected click never changes the
            // cursor.
            if (Pinking_Both_Valid() == false) { return; }

            this.Cursor = Cursors.Wait;
            Pinking_Both_Mast();
            this.Cursor = Cursors.Arrow;
        }

        private bool Pinking_Both_Valid()
        {
            // Needs a loaded table with rows and at least one selected line.
            if (m_dtTable1_Bf == null) { MsgBox.ShowInformation("피킹처리할 주문자료를 선택하여 주십시오.", ""); return false; }
            if (m_dtTable1_Bf.Rows.Count == 0) { MsgBox.ShowInformation("피킹처리할 주문자료를 선택하여 주십시오.", ""); return false; }
            if (dataGrid1_Bf.SelectedItems.Count == 0) { MessageBox.Show("피킹처리할 주문자료를 선택하여 주십시오.", Properties.Resources.Str01055); return false; }
            return true;
        }

        private void Pinking_Both_Mast()
        {
            int iSuccCnt = 0;
            int iTotCnt = 0;

            // Chunk size comes from txtOrderTotal and becomes 0 when parsing fails.
            int iDecNum; Int32.TryParse(txtOrderTotal.Text, out iDecNum);
            // Picking type index 1 gives every order its own picking number; any value at or below
            // zero falls back to 1.
            if (cmbPickingType.SelectedIndex == 1) { iDecNum = 1; }
            if (iDecNum <= 0) { iDecNum = 1; }  //기본값

            // Collects the distinct midx values of the selected lines in selection order, joined
            // by commas; ContainsKey keeps a second line of the same order from adding it again.
            string sSelMiDxs = string.Empty;
            if (dataGrid1_Bf.SelectedItems.Count > 0)
            {
                foreach (DataRowView zRowView in dataGrid1_Bf.SelectedItems)
                {
                    DataRow zRow = zRowView.Row;
                    if (sSelMiDxs == "")
                    {
                        sSelMiDxs = zRow["midx"].ToString();
                    }
                    else if (!ContainsKey(sSelMiDxs, zRow["midx"].ToString()))
                    {
                        sSelMiDxs += "," + zRow["midx"].ToString();
                    }
                }

                // iCnt is the number of picking numbers: distinct orders divided by chunk size,
                // rounded up. Example: 20 orders with size 9 give 2 remainder 2, so iCnt is 3.
                string[] sRow = sSelMiDxs.Split(',');
                int iTotalQty = sRow.Length;
                int iArrayCnt = 0;
                int iCnt = 0;

                if (iDecNum > 0)
                {
                    iArrayCnt = iTotalQty / iDecNum;
                    int iRemainder = iTotalQty % iDecNum;

                    iCnt = iArrayCnt;
                    if (iRemainder > 0)
                    {
                        iCnt++;
                    }
                    if (iCnt == 0)
                    {
                        iCnt = iDecNum;
                    }
                }

                // Each slot holds the comma-joined midx list for one picking number. Slots fill in
                // order and move on after iDecNum orders, so 20 orders with size 9 fill slots of
                // 9, 9 and 2.
                string[] sArrayCnt = new string[iCnt];
                int iArrayLen = sArrayCnt.Length;
                int iArrayIdx = 0;
                int iArrayStep = 0;
                int i = 0;

                if (iArrayLen > 0)
                {
                    for (i = 0; i < iArrayLen; i++)
                    {
                        sArrayCnt[i] = "";
                    }

                    for (i = 0; i < iTotalQty; i++)
                    {
                        // iArrayStep counts orders in the current slot and resets when the slot is
                        // full.
                        iArrayStep++;
                        if (sArrayCnt[iArrayIdx] == "")
                        {
                            sArrayCnt[iArrayIdx] = sRow[i];
                        }
                        else if (ContainsKey(sArrayCnt[iArrayIdx], sRow[i]) == false)
                        {
                            sArrayCnt[iArrayIdx] += "," + sRow[i];
                        }
                        if (iArrayStep == iDecNum)
                        {
                            iArrayStep = 0;
                            iArrayIdx++;
                        }
                    }

                    sSelMiDxs = string.Empty;
                    double dMaxValue = 0;
                    // The progress maximum is the selected line count, because each slot's pass
                    // walks every selected line.
                    dMaxValue = double.Parse(dataGrid1_Bf.SelectedItems.Count.ToString());
                    // Each slot gets a new picking number before its lines are updated. A failure
                    // returns at once, leaving earlier slots' lines numbered and the grid not
                    // refreshed.
                    for (i = 0; i < iArrayLen; i++)
                    {
                        //피킹처리
                        m_dtTable_Picking = m_dbDet.GetNextPickingNum(m_dtTable_Picking).Copy();
                        if (m_dtTable_Picking == null)
                        {
                            MessageBox.Show("피킹출력번호가 생성되지 않았습니다.\n다시 시도하여 주십시오.", "확인");
                            return;
                        }
                        if (m_dtTable_Picking.Rows.Count == 0)
                        {
                            MessageBox.Show("피킹출력번호가 생성되지 않았습니다.\n다시 시도하여 주십시오.", "확인");
                            return;
                        }
                        ProgressDialog zWin = new ProgressDialog();
                        // The progress title shows the picking number being assigned.
                        zWin.Show(this.Owner, "[" + m_dtTable_Picking.Rows[0]["picking_num"].ToString() + "] 피킹리스트 생성...", dMaxValue);
                        // Every selected line of an order in this slot gets the same picking
                        // number; iTotCnt counts lines, not orders.
                        foreach (DataRowView zRowView in dataGrid1_Bf.SelectedItems)
                        {
                            DataRow zRow_BF = zRowView.Row;
                            if (ContainsKey(sArrayCnt[i], zRow_BF["midx"].ToString()))
                            {
                                iTotCnt++;
                                if (Pinking_Both_Det(zRow_BF) == true) { iSuccCnt++; }
                            }
                            zWin.Increase();
                        }
                        zWin.Close();
                    }
                }
            }

            // Requeries only when some line was updated; numbered lines then leave the before grid
            // because picking_num is no longer empty.
            if (iSuccCnt > 0) { RefreshSheet_Both_SubBf(); }

            // When errors were recorded, the dialog shows them with the summary; otherwise the
            // summary appears as a floating message.
            if (m_dtTable_Err != null)
            {
                if (m_dtTable_Err.Rows.Count > 0)
                {
                    ShowErrDataTable(string.Format("※ 처리대상 {0}건 중 {1}건 성공", iTotCnt, iSuccCnt));
                }
                else
                {
                    FloatMsg.Show(string.Format("※ 처리대상 {0}건 중 {1}건 성공", iTotCnt, iSuccCnt), this);
                }
            }
            else
            {
                FloatMsg.Show(string.Format("※ 처리대상 {0}건 중 {1}건 성공", iTotCnt, iSuccCnt), this);
            }
        }

        /// <summary>
        /// Writes the current picking number from m_dtTable_Picking's first row into one detail
        /// line found by midx and seq, with picking_type 0 so it shows in the ordinary after grid.
        /// Returns false when the update changed no row.
        /// </summary>
        private bool Pinking_Both_Det(DataRow _nRow)
        {
            bool bResult = true;
            String zSql = string.Empty;

            // 주문상세 피킹처리
            zSql = "UPDATE sale_ord_d AS a SET";
            // picking_date goes through DateTime so it is written as yyyy-MM-dd whatever the
            // table's format.
            zSql += " a.picking_date = '" + Convert.ToDateTime(m_dtTable_Picking.Rows[0]["picking_date"].ToString()).ToString("yyyy-MM-dd") + "'";
            zSql += " , a.picking_seq = " + m_dtTable_Picking.Rows[0]["picking_seq"].ToString();
            zSql += " , a.picking_num = '" + m_dtTable_Picking.Rows[0]["picking_num"].ToString() + "'";
            zSql += " , a.picking_type = 0";
            zSql += " WHERE";
            zSql += " a.midx = " + _nRow["midx"].ToString();
            zSql += " AND a.seq = " + _nRow["seq"].ToString();
            if (GVar.Db.ExecuteNonQuery(zSql) <= 0) { bResult = false; }

            return bResult;
        }

        #endregion

        #region 대량입출고(입고/출고)
        private void Pinking_InOut()
        {
            // Same validate, wait-cursor and process sequence as the ordinary path.
            if (Pinking_InOut_Valid() == false) { return; }

            this.Cursor = Cursors.Wait;
            Pinking_InOut_Mast();
            this.Cursor = Cursors.Arrow;
        }

        private bool Pinking_InOut_Valid()
        {
            // Needs a loaded bulk table with rows and a selection.
            if (m_dtTable2_Bf == null) { MsgBox.ShowInformation("피킹처리할 주문자료를 선택하여 주십시오.", ""); return false; }
            if (m_dtTable2_Bf.Rows.Count == 0) { MsgBox.ShowInformation("피킹처리할 주문자료를 선택하여 주십시오.", ""); return false; }
            if (dataGrid2_Bf.SelectedItems.Count == 0) { MessageBox.Show("피킹처리할 주문자료를 선택하여 주십시오.", Properties.Resources.Str01055); return false; }
            return true;
        }

        private void Pinking_InOut_Mast()
        {
            int iSuccCnt = 0;
            int iTotCnt = 0;

            // Same chunk-size rule: txtOrderTotal, forced to 1 for picking type index 1, and at
            // least 1.
            int iDecNum; Int32.TryParse(txtOrderTotal.Text, out iDecNum);
            if (cmbPickingType.SelectedIndex == 1) { iDecNum = 1; }
            if (iDecNum <= 0) { iDecNum = 1; }  //기본값

            // Distinct selected midx values, joined with the same whole-item check.
            string sSelMiDxs = string.Empty;
            if (dataGrid2_Bf.SelectedItems.Count > 0)
            {
                foreach (DataRowView zRowView in dataGrid2_Bf.SelectedItems)
                {
                    DataRow zRow = zRowView.Row;
                    if (sSelMiDxs == "")
                    {
                        sSelMiDxs = zRow["midx"].ToString();
                    }
                    else if (!ContainsKey(sSelMiDxs, zRow["midx"].ToString()))
                    {
                        sSelMiDxs += "," + zRow["midx"].ToString();
                    }
                }

                // Same rounded-up count of picking numbers.
                string[] sRow = sSelMiDxs.Split(',');
                int iTotalQty = sRow.Length;
                int iArrayCnt = 0;
                int iCnt = 0;

                if (iDecNum > 0)
                {
                    iArrayCnt = iTotalQty / iDecNum;
                    int iRemainder = iTotalQty % iDecNum;

                    iCnt = iArrayCnt;
                    if (iRemainder > 0)
                    {
                        iCnt++;
                    }
                    if (iCnt == 0)
                    {
                        iCnt = iDecNum;
                    }
                }

                // Same slot filling, iDecNum orders per slot.
                string[] sArrayCnt = new string[iCnt];
                int iArrayLen = sArrayCnt.Length;
                int iArrayIdx = 0;
                int iArrayStep = 0;
                int i = 0;

                if (iArrayLen > 0)
                {
                    for (i = 0; i < iArrayLen; i++)
                    {
                        sArrayCnt[i] = "";
                    }

                    for (i = 0; i < iTotalQty; i++)
                    {
                        iArrayStep++;
                        if (sArrayCnt[iArrayIdx] == "")
                        {
                            sArrayCnt[iArrayIdx] = sRow[i];
                        }
                        else if (ContainsKey(sArrayCnt[iArrayIdx], sRow[i]) == false)
                        {
                            sArrayCnt[iArrayIdx] += "," + sRow[i];
                        }
                        if (iArrayStep == iDecNum)
                        {
                            iArrayStep = 0;
                            iArrayIdx++;
                        }
                    }

                    sSelMiDxs = string.Empty;
                    double dMaxValue = 0;
                    dMaxValue = double.Parse(dataGrid2_Bf.SelectedItems.Count.ToString());
                    // One new picking number per slot; a failure stops the run at that point.
                    for (i = 0; i < iArrayLen; i++)
                    {
                        //피킹처리
                        m_dtTable_Picking = m_dbDet.GetNextPickingNum(m_dtTable_Picking).Copy();
                        if (m_dtTable_Picking == null)
                        {
                            MessageBox.Show("피킹출력번호가 생성되지 않았습니다.\n다시 시도하여 주십시오.", "확인");
                            return;
                        }
                        if (m_dtTable_Picking.Rows.Count == 0)
                        {
                            MessageBox.Show("피킹출력번호가 생성되지 않았습니다.\n다시 시도하여 주십시오.", "확인");
                            return;
                        }
                        ProgressDialog zWin = new ProgressDialog();
                        zWin.Show(this.Owner, "[" + m_dtTable_Picking.Rows[0]["picking_num"].ToString() + "] 피킹리스트 생성...", dMaxValue);
                        // Lines of orders in this slot get the slot's picking number through the
                        // bulk update.
                        foreach (DataRowView zRowView in dataGrid2_Bf.SelectedItems)
                        {
                            DataRow zRow_BF = zRowView.Row;
                            if (ContainsKey(sArrayCnt[i], zRow_BF["midx"].ToString()))
                            {
                                iTotCnt++;
                                if (Pinking_InOut_Det(zRow_BF) == true) { iSuccCnt++; }
                            }
                            zWin.Increase();
                        }
                        zWin.Close();
                    }
                }
            }

            // Requeries the bulk before tab only when at least one line was numbered.
            if (iSuccCnt > 0) { RefreshSheet_InOut_SubBf(); }

            if (m_dtTable_Err != null)
            {
                if (m_dtTable_Err.Rows.Count > 0)
                {
                    ShowErrDataTable(string.Format("※ 처리대상 {0}건 중 {1}건 성공", iTotCnt, iSuccCnt));
                }
                else
                {
                    FloatMsg.Show(string.Format("※ 처리대상 {0}건 중 {1}건 성공", iTotCnt, iSuccCnt), this);
                }
            }
            else
            {
                FloatMsg.Show(string.Format("※ 처리대상 {0}건 중 {1}건 성공", iTotCnt, iSuccCnt), this);
            }
        }

        /// <summary>
        /// Same update as the ordinary one except picking_type 1, which routes the line to the bulk
        /// after grid.
        /// </summary>
        private bool Pinking_InOut_Det(DataRow _nRow)
        {
            bool bResult = true;
            String zSql = string.Empty;

            // 주문상세 피킹처리
            zSql = "UPDATE sale_ord_d AS a SET";
            zSql += " a.picking_date = '" + Convert.ToDateTime(m_dtTable_Picking.Rows[0]["picking_date"].ToString()).ToString("yyyy-MM-dd") + "'";
            zSql += " , a.picking_seq = " + m_dtTable_Picking.Rows[0]["picking_seq"].ToString();
            zSql += " , a.picking_num = '" + m_dtTable_Picking.Rows[0]["picking_num"].ToString() + "'";
            zSql += " , a.picking_type = 1";
            zSql += " WHERE";
            zSql += " a.midx = " + _nRow["midx"].ToString();
            zSql += " AND a.seq = " + _nRow["seq"].ToString();
            if (GVar.Db.ExecuteNonQuery(zSql) <= 0) { bResult = false; }

            return bResult;
        }

        #endregion

        #endregion
        #region 피킹취소

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {

            // Both bulk radios cancel through the same path.
            if (rdoGeneral_Both.IsChecked == true)
            {
                UnPinking_Both();
            }
            else if (rdoBulk_In.IsChecked == true)
            {
                UnPinking_InOut();
            }
            else if (rdoBulk_Out.IsChecked == true)
            {
                UnPinking_InOut();
            }
        }

        #region 우리 주문(일반)/우리 주문(반품)
        private void UnPinking_Both()
        {
            if (UnPinking_Both_Valid() == false) { return; }

            this.Cursor = Cursors.Wait;
            UnPinking_Both_Mast();
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Passes only when at least one selected line has picking_confirm 0; confirmed lines are
        /// never cancelled. Int32.Parse on that column throws when it holds no number.
        /// </summary>
        private bool UnPinking_Both_Valid()
        {
            bool bDelYn = false;

            if (m_dtTable1_Af == null) { MsgBox.ShowInformation("피킹취소할 피킹자료를 선택하여 주십시오.", ""); return false; }
            if (m_dtTable1_Af.Rows.Count == 0) { MsgBox.ShowInformation("피킹취소할 피킹자료를 선택하여 주십시오.", ""); return false; }
            if (dataGrid1_Af.SelectedItems.Count == 0) { MessageBox.Show("피킹취소할 피킹자료를 선택하여 주십시오.", Properties.Resources.Str01055); return false; }

            foreach (DataRowView zRowView in dataGrid1_Af.SelectedItems)
            {
                DataRow zRow = zRowView.Row;
                if (Int32.Parse(zRow["picking_confirm"].ToString()) == 0)
                {
                    bDelYn = true;
                    break;
                }
            }

            if (bDelYn == false) { MessageBox.Show("선택된 피킹자료 중 미확정된 자료가 없습니다.\n확정된 자료는 취소 불가합니다.", Properties.Resources.Str01055); return false; }
            return true;
        }

        private void UnPinking_Both_Mast()
        {
            // A first pass counts unconfirmed selected lines for the progress maximum and the
            // total in the summary.
            int iSuccCnt = 0;
            int iTotCnt = 0;
            string zValues = string.Empty;

            foreach (DataRowView zRowView in dataGrid1_Af.SelectedItems)
            {
                DataRow zRow = zRowView.Row;
                if (Int32.Parse(zRow["picking_confirm"].ToString()) == 0)
                {
                    iTotCnt++;
                }
            }

            ProgressDialog zWin = new ProgressDialog();
            zWin.Show(this.Owner, "피킹취소중...", Convert.ToDouble(iTotCnt));
            foreach (DataRowView zRowView in dataGrid1_Af.SelectedItems)
            {
                DataRow zRow = zRowView.Row;
                if (Int32.Parse(zRow["picking_confirm"].ToString()) == 0)
                {
                    // rowkeys of cancelled lines are collected, and the rows are removed only
                    // after the loop, so the loop walks an unchanged selection.
                    if (UnPinking_Both_Det(zRow) == true)
                    {
                        if (zValues == "")
                        {
                            zValues = zRow["rowkey"].ToString();
                        }
                        else
                        {
                            zValues = zValues + "," + zRow["rowkey"].ToString();
                        }

                        iSuccCnt++;
                    }

                    zWin.Increase();
                }
            }
            zWin.Close();

            if (zValues != string.Empty)
            {
                string[] sValueLine = zValues.Split(',');
                for (int i = 0; i < sValueLine.Length; i++)
                {
                    // Rows are removed from the local table by their rowkey primary key instead of
                    // requerying, so the remaining rows and grouping stay as shown.
                    GVar.Db.DataRowDelete(m_dtTable1_Af, sValueLine[i]);
                }
            }

            FloatMsg.Show(string.Format("※ 처리대상 {0}건 중 {1}건 성공", iTotCnt, iSuccCnt), this);
            
        }

        /// <summary>
        /// Clears every picking field, sets picking_type back to 0 and packing_num to 0, and
        /// appends a fixed tag to remarks. It returns true whatever the update did, so every
        /// unconfirmed selected line counts as a success and is removed from the grid.
        /// </summary>
        private bool UnPinking_Both_Det(DataRow _nRow)
        {
            String zSql = string.Empty;

            // 주문상세 피킹취소
            zSql = "UPDATE sale_ord_d AS a";
            zSql += " SET";
            zSql += " a.picking_date = NULL";
            zSql += " , a.picking_num = ''";
            zSql += " , a.picking_seq = NULL";
            zSql += " , a.picking_type = 0";
            zSql += " , a.picking_confirm_seq = NULL";
            zSql += " , a.picking_confirm = 0";
            zSql += " , a.picking_printyn = 0";
            zSql += " , a.packing_num = 0";
            zSql += " , a.remarks = concat(a.remarks, '[피킹보류건]')";
            zSql += " , a.data_updated = a.data_updated";    //자동갱신 방지
            zSql += " WHERE";
            zSql += " a.midx = " + _nRow["midx"].ToString();
            zSql += " AND a.seq = " + _nRow["seq"].ToString();
            GVar.Db.ExecuteNonQuerySilent(zSql);

            return true;
        }

        #endregion
        #region 대량입출고(입고/출고)

        /// <summary>
        /// Bulk cancel follows the same order: validate, then process with the wait cursor.
        /// </summary>
        private void UnPinking_InOut()
        {
            if (UnPinking_InOut_Valid() == false) { return; }

            this.Cursor = Cursors.Wait;
            UnPinking_InOut_Mast();
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Same rule for bulk: at least one selected line must be unconfirmed.
        /// </summary>
        private bool UnPinking_InOut_Valid()
        {
            bool bDelYn = false;

            if (m_dtTable2_Af == null) { MsgBox.ShowInformation("피킹취소할 피킹자료를 선택하여 주십시오.", ""); return false; }
            if (m_dtTable2_Af.Rows.Count == 0) { MsgBox.ShowInformation("피킹취소할 피킹자료를 선택하여 주십시오.", ""); return false; }
            if (dataGrid2_Af.SelectedItems.Count == 0) { MessageBox.Show("피킹취소할 피킹자료를 선택하여 주십시오.", Properties.Resources.Str01055); return false; }

            foreach (DataRowView zRowView in dataGrid2_Af.SelectedItems)
            {
                DataRow zRow = zRowView.Row;
                if (Int32.Parse(zRow["picking_confirm"].ToString()) == 0)
                {
                    bDelYn = true;
                    break;
                }
            }

            if (bDelYn == false) { MessageBox.Show("선택된 피킹자료 중 미확정된 자료가 없습니다.\n확정된 자료는 취소 불가합니다.", Properties.Resources.Str01055); return false; }
            return true;
        }

        /// <summary>
        /// Counts, cancels and then removes bulk rows by rowkey, as the ordinary path does.
        /// </summary>
        private void UnPinking_InOut_Mast()
        {
            int iSuccCnt = 0;
            int iTotCnt = 0;
            string zValues = string.Empty;

            foreach (DataRowView zRowView in dataGrid2_Af.SelectedItems)
            {
                DataRow zRow = zRowView.Row;
                if (Int32.Parse(zRow["picking_confirm"].ToString()) == 0)
                {
                    iTotCnt++;
                }
            }

            ProgressDialog zWin = new ProgressDialog();
            zWin.Show(this.Owner, "피킹취소중...", Convert.ToDouble(iTotCnt));
            foreach (DataRowView zRowView in dataGrid2_Af.SelectedItems)
            {
                DataRow zRow = zRowView.Row;
                if (Int32.Parse(zRow["picking_confirm"].ToString()) == 0)
                {
                    if (UnPinking_InOut_Det(zRow) == true)
                    {
                        if (zValues == "")
                        {
                            zValues = zRow["rowkey"].ToString();
                        }
                        else
                        {
                            zValues = zValues + "," + zRow["rowkey"].ToString();
                        }

                        iSuccCnt++;
                    }

                    zWin.Increase();
                }
            }
            zWin.Close();
            if (zValues != string.Empty)
            {
                string[] sValueLine = zValues.Split(',');
                for (int i = 0; i < sValueLine.Length; i++)
                {
                    GVar.Db.DataRowDelete(m_dtTable2_Af, sValueLine[i]);
                }
            }

            FloatMsg.Show(string.Format("※ 처리대상 {0}건 중 {1}건 성공", iTotCnt, iSuccCnt), this);
        }

        /// <summary>
        /// Resets the same fields as the ordinary cancel, including picking_type 0, and also always
        /// returns true.
        /// </summary>
        private bool UnPinking_InOut_Det(DataRow _nRow)
        {
            String zSql = string.Empty;

            // 주문상세 피킹취소
            zSql = "UPDATE sale_ord_d AS a";
            zSql += " SET";
            zSql += " a.picking_date = NULL";
            zSql += " , a.picking_num = ''";
            zSql += " , a.picking_seq = NULL";
            zSql += " , a.picking_type = 0";
            zSql += " , a.picking_confirm_seq = NULL";
            zSql += " , a.picking_confirm = 0";
            zSql += " , a.picking_printyn = 0";
            zSql += " , a.packing_num = 0";
            zSql += " , a.remarks = concat(a.remarks, '[피킹보류건]')";
            zSql += " , a.data_updated = a.data_updated";    //자동갱신 방지
            zSql += " WHERE";
            zSql += " a.midx = " + _nRow["midx"].ToString();
            zSql += " AND a.seq = " + _nRow["seq"].ToString();
            GVar.Db.ExecuteNonQuerySilent(zSql);

            return true;
        }

        #endregion

        #endregion
        #region 피킹리스트발행

        private void btnPinkingPrint_Click(object sender, RoutedEventArgs e)
        {
            // Office and storehouse are refreshed here because the report is built with them.
            if (Int32.Parse(cmbOfficeCategory.SelectedValue.ToString()) > 0) { m_iOcode = Int32.Parse(cmbOfficeCategory.SelectedValue.ToString()); }
            else { m_iOcode = GVar.LoginUser.OfficeCode; }

            m_iScode = StoreHousesTable.GetFirstDataInCache(GVar.Db, m_iOcode);

            // Printing runs only when the after tab (index 1) of the current mode is selected; on
            // a before tab the click does nothing.
            if (rdoGeneral_Both.IsChecked == true)
            {
                if (TabMain1.SelectedIndex == 1)
                {
                    PinkingPrint_Both_Main();
                }
            }
            else if (rdoBulk_In.IsChecked == true)
            {
                if (TabMain2.SelectedIndex == 1)
                {
                    PinkingPrint_InOut_Main();
                }
            }
            else if (rdoBulk_Out.IsChecked == true)
            {
                if (TabMain2.SelectedIndex == 1)
                {
                    PinkingPrint_InOut_Main();
                }
            }
        }

        #region 우리주문(일반)/우리주문(반품)
        private void PinkingPrint_Both_Main()
        {
            if (PinkingPrint_Both_Valid() == false) { return; }

            this.Cursor = Cursors.Wait;
            PinkingPrint_Both_Mast();
            this.Cursor = Cursors.Arrow;
        }

        private bool PinkingPrint_Both_Valid()
        {
            // 프린트 조회
            PrintServer ps = new PrintServer();
            // Stops with a message when the local print server lists no printer queue.
            if (ps.GetPrintQueues().Count() == 0)
            {
                MessageBox.Show(Properties.Resources.Str04062, Properties.Resources.Str01055);
                return false;
            }

            if (m_dtTable1_Af == null) { MsgBox.ShowInformation("출력할 피킹리스트를 선택하여 주십시오.", ""); return false; }
            if (m_dtTable1_Af.Rows.Count == 0) { MsgBox.ShowInformation("출력할 피킹리스트를 선택하여 주십시오.", ""); return false; }
            if (dataGrid1_Af.SelectedItems.Count == 0) { MessageBox.Show("출력할 피킹리스트를 선택하여 주십시오.", Properties.Resources.Str01055); return false; }

            // When any selected line is already printed, the user must confirm before printing
            // again.
            bool bPrintYn = false;
            foreach (DataRowView zRowView in dataGrid1_Af.SelectedItems)
            {
                DataRow zRow = zRowView.Row;
                if (Int32.Parse(zRow["picking_printyn"].ToString()) == 1)
                {
                    bPrintYn = true;
                    break;
                }
            }

            if (bPrintYn == true)
            {
                if (MessageBox.Show("기출력된 피킹리스트가 존재합니다.\n\n그래도 출력하시겠습니까?", Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No) { return false; }
            }
            return true;
        }

        private void PinkingPrint_Both_Mast()
        {
            // Collects the picking numbers of the selected lines, one entry per number, joined by
            // commas and then split into the report key array.
            string sSelPickingNos = string.Empty;
            foreach (DataRowView zRowView in dataGrid1_Af.SelectedItems)
            {
                DataRow zRow = zRowView.Row;
                if (sSelPickingNos == "")
                {
                    sSelPickingNos = zRow["picking_num"].ToString();
                }
                else if (!sSelPickingNos.Contains(zRow["picking_num"].ToString()))
                {
                    sSelPickingNos = sSelPickingNos + "," + zRow["picking_num"].ToString();
                }
            }

            if (sSelPickingNos == string.Empty) { return; }
            string[] sCode = sSelPickingNos.Split(',');
            PinkingPrint_Both_Det(sCode);
        }

        private void PinkingPrint_Both_Det(string[] _sPinking_Keys)
        {
            // One report per picking number, each built from the number, office, storehouse and
            // keep-quantity flag and printed on A4. Their pages are appended to one combined
            // report, so a single preview shows every list.
            int iCount = _sPinking_Keys.Length;
            XtraReport zRptAll = new XtraReport();
            XtraReport[] zRptMoto = new XtraReport[iCount];

            ProgressDialog zWin = new ProgressDialog();
            zWin.Show(this.Owner, "피킹리스트 출력중..", Convert.ToDouble(iCount));
            for (int i = 0; i < iCount; ++i)
            {
                zRptMoto[i] = new AllalorOrderPinkingBacode_Kr(_sPinking_Keys[i], m_iOcode, m_iScode, chkKeepQty.IsChecked.Value);
                zRptMoto[i].PrintingSystem.ContinuousPageNumbering = true;
                zRptMoto[i].PaperKind = PaperKind.A4;
                zRptMoto[i].CreateDocument();
                zRptAll.Pages.AddRange(zRptMoto[i].Pages);
                zWin.Increase();
            }
            zWin.Close();
            zRptAll.PrintingSystem.ContinuousPageNumbering = false;

            // The preview is modal and maximized, with open, save, document map and send hidden.
            DocumentPreviewWindow zPreviewWindow = new DocumentPreviewWindow();
            zPreviewWindow.Owner = Window.GetWindow(this);
            MjXtraReportPreviewModel zPreviewModel = new MjXtraReportPreviewModel(zRptAll, zPreviewWindow);
            zPreviewModel.IsOpenButtonVisible = false;
            zPreviewModel.IsSaveButtonVisible = false;
            zPreviewModel.IsDocumentMapVisible = false;
            zPreviewModel.IsSendVisible = false;
            zPreviewWindow.Model = zPreviewModel;
            zPreviewWindow.WindowState = System.Windows.WindowState.Maximized;
            zPreviewWindow.ShowDialog();

            // Lines are marked printed once the preview closes, whatever the user did in it.
            PinkIngPrintYn_Main(_sPinking_Keys, 0);     //피킹리스트 출력여부 체크
        }

        /// <summary>
        /// Runs in two passes. The first marks each picking number printed in the database and in
        /// the local after table selected by _iType. The second reads each number's detail lines
        /// and sends a status change per line to Godo, and to Cafe24 when the add-on is on and the
        /// line has a cafe24_key_c.
        /// </summary>
        private void PinkIngPrintYn_Main(string[] _sPinking_Keys, int _iType) //_iType => 0: 우리주문 1:대량입출고
        {
            int i = 0;
            int iCount = _sPinking_Keys.Length;
            string zSql = string.Empty;
            DataTable zTable = null;

            ProgressDialog zWin = new ProgressDialog();
            zWin.Show(this.Owner, "피킹리스트 출력확인중..", Convert.ToDouble(iCount));
            for (i = 0; i < iCount; i++)
            {
                PinkIngPrintYn_Det1(_sPinking_Keys[i], _iType);
                zWin.Increase();
            }
            zWin.Close();//닫아

            ProgressDialog zWin2 = new ProgressDialog();
            // The progress title names Cafe24 as well only when that add-on is on.
            if (GVar.ConfigDB.AddonCafe24)
                zWin2.Show(this.Owner, "고도몰/카페24 연동 체크 진행중..", Convert.ToDouble(iCount));
            else
                zWin2.Show(this.Owner, "고도몰 연동 체크 진행중..", Convert.ToDouble(iCount));
            for (i = 0; i < iCount; i++)
            {
                zSql = string.Empty;
                zTable = null;
                zSql = "SELECT a.midx, a.seq ";
                // Cafe24 columns are selected only with the add-on; the check below tests the
                // add-on first, so cafe24_key_c is never read from a table that lacks it.
                if (GVar.ConfigDB.AddonCafe24)
                {
                    zSql += " , a.cafe24_orderno_mast, a.cafe24_orderno_det, a.cafe24_key_c";
                }
                zSql += " FROM sale_ord_d AS a";
                zSql += " WHERE";
                zSql += " a.picking_num = '" + _sPinking_Keys[i] + "'";
                zSql += " ORDER BY a.seq";
                zTable = GVar.Db.GetDataTable(zSql, true, false);
                if (zTable != null)
                {
                    if (zTable.Rows.Count > 0)
                    {
                        foreach (DataRow row in zTable.Rows)
                        {
                            // The Godo status change is called for every line of the picking
                            // number, passing 0 as the last argument.
                            ModGodo5.GodoStatusChange(GVar.Db, row ,0);

                            if (GVar.ConfigDB.AddonCafe24 && row["cafe24_key_c"].ToString() != "")
                            {
                                ModCafe24.Instance.Cafe24StatusChange(GVar.Db, row, 0);
                            }
                        }
                    }
                }
            }
            zWin2.Close();//닫아
        }

        /// <summary>
        /// Only lines still unprinted in the local table count; when there are none, the database
        /// update is skipped. After the update, the local flag is set to 1 and AcceptChanges leaves
        /// the row unmodified. _iType 0 uses m_dtTable1_Af and 1 uses m_dtTable2_Af.
        /// </summary>
        private void PinkIngPrintYn_Det1(string _sPinking_Key, int _iType)
        {
            if (_iType == 0)
            {
                DataRow[] zRows = m_dtTable1_Af.Select(" picking_num = '" + _sPinking_Key + "' AND picking_printyn = 0");
                if (zRows.Length > 0)
                {
                    if (PinkIngPrintYn_Det2_New(_sPinking_Key) == true)
                    {
                        for (int i = 0; i < zRows.Length; i++)
                        {
                            zRows[i]["picking_printyn"] = 1;
                            zRows[i].AcceptChanges();
                        }
                    }
                }
            }
            else if (_iType == 1)
            {
                DataRow[] zRows = m_dtTable2_Af.Select(" picking_num = '" + _sPinking_Key + "' AND picking_printyn = 0");
                if (zRows.Length > 0)
                {
                    if (PinkIngPrintYn_Det2_New(_sPinking_Key) == true)
                    {
                        for (int i = 0; i < zRows.Length; i++)
                        {
                            zRows[i]["picking_printyn"] = 1;
                            zRows[i].AcceptChanges();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets picking_printyn to 0 for one line found by midx and seq, and always returns true.
        /// </summary>
        private bool PinkIngPrintYn_Det2(DataRow _nRow)
        {
            String zSql = string.Empty;
            zSql = "UPDATE sale_ord_d AS a";
            zSql += " SET";
            zSql += " a.picking_printyn = 0";
            zSql += " , a.data_updated = a.data_updated";    //자동갱신 방지
            zSql += " WHERE";
            zSql += " a.midx = " + _nRow["midx"].ToString();
            zSql += " AND a.seq = " + _nRow["seq"].ToString();
            GVar.Db.ExecuteNonQuerySilent(zSql);

            return true;
        }

        /// <summary>
        /// Sets picking_printyn to 1 for every still-unprinted line of the picking number in one
        /// statement; it returns true whatever the statement did.
        /// </summary>
        private bool PinkIngPrintYn_Det2_New(string _sPicking_num)
        {
            string zSql = string.Empty;
            zSql = "UPDATE sale_ord_d AS a";
            zSql += " SET";
            zSql += " a.picking_printyn = 1";
            zSql += " , a.data_updated = a.data_updated";    //자동갱신 방지
            zSql += " WHERE";
            zSql += " a.picking_num = '" + _sPicking_num + "'";
            zSql += " AND a.picking_printyn = 0";
            GVar.Db.ExecuteNonQuerySilent(zSql);

            return true;
        }
        #endregion
        #region 대량입출고(입고/출고)

        private void PinkingPrint_InOut_Main()
        {
            // Bulk printing follows the same validate-then-print order.
            if (PinkingPrint_InOut_Valid() == false) { return; }

            this.Cursor = Cursors.Wait;
            PinkingPrint_InOut_Mast();
            this.Cursor = Cursors.Arrow;
        }

        private bool PinkingPrint_InOut_Valid()
        {
            // 프린트 조회
            PrintServer ps = new PrintServer();
            // Same printer-queue check as the ordinary print.
            if (ps.GetPrintQueues().Count() == 0)
            {
                MessageBox.Show(Properties.Resources.Str04062, Properties.Resources.Str01055);
                return false;
            }

            if (m_dtTable2_Af == null) { MsgBox.ShowInformation("출력할 피킹리스트를 선택하여 주십시오.", ""); return false; }
            if (m_dtTable2_Af.Rows.Count == 0) { MsgBox.ShowInformation("출력할 피킹리스트를 선택하여 주십시오.", ""); return false; }
            if (dataGrid2_Af.SelectedItems.Count == 0) { MessageBox.Show("출력할 피킹리스트를 선택하여 주십시오.", Properties.Resources.Str01055); return false; }

            // Asks for confirmation when any selected bulk line was printed before.
            bool bPrintYn = false;
            foreach (DataRowView zRowView in dataGrid2_Af.SelectedItems)
            {
                DataRow zRow = zRowView.Row;
                if (Int32.Parse(zRow["picking_printyn"].ToString()) == 1)
                {
                    bPrintYn = true;
                    break;
                }
            }

            if (bPrintYn == true)
            {
                if (MessageBox.Show("기출력된 피킹리스트가 존재합니다.\n\n그래도 출력하시겠습니까?", Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No) { return false; }
            }
            return true;
        }

        private void PinkingPrint_InOut_Mast()
        {
            // Collects the bulk picking numbers to print in the same way.
            string sSelPickingNos = string.Empty;
            foreach (DataRowView zRowView in dataGrid2_Af.SelectedItems)
            {
                DataRow zRow = zRowView.Row;
                if (sSelPickingNos == "")
                {
                    sSelPickingNos = zRow["picking_num"].ToString();
                }
                else if (!sSelPickingNos.Contains(zRow["picking_num"].ToString()))
                {
                    sSelPickingNos = sSelPickingNos + "," + zRow["picking_num"].ToString();
                }
            }

            if (sSelPickingNos == string.Empty) { return; }
            string[] sCode = sSelPickingNos.Split(',');
            PinkingPrint_InOut_Det(sCode);
        }

        private void PinkingPrint_InOut_Det(string[] _sPinking_Keys)
        {
            // Builds the combined bulk report with the same report class and settings.
            int iCount = _sPinking_Keys.Length;
            XtraReport zRptAll = new XtraReport();
            XtraReport[] zRptMoto = new XtraReport[iCount];

            ProgressDialog zWin = new ProgressDialog();
            zWin.Show(this.Owner, "피킹리스트 출력중..", Convert.ToDouble(iCount));
            for (int i = 0; i < iCount; ++i)
            {
                zRptMoto[i] = new AllalorOrderPinkingBacode_Kr(_sPinking_Keys[i], m_iOcode, m_iScode, chkKeepQty.IsChecked.Value);
                zRptMoto[i].PrintingSystem.ContinuousPageNumbering = true;
                zRptMoto[i].PaperKind = PaperKind.A4;
                zRptMoto[i].CreateDocument();
                zRptAll.Pages.AddRange(zRptMoto[i].Pages);
                zWin.Increase();
            }
            zWin.Close();
            zRptAll.PrintingSystem.ContinuousPageNumbering = false;

            DocumentPreviewWindow zPreviewWindow = new DocumentPreviewWindow();
            zPreviewWindow.Owner = Window.GetWindow(this);
            MjXtraReportPreviewModel zPreviewModel = new MjXtraReportPreviewModel(zRptAll, zPreviewWindow);
            zPreviewModel.IsOpenButtonVisible = false;
            zPreviewModel.IsSaveButtonVisible = false;
            zPreviewModel.IsDocumentMapVisible = false;
            zPreviewModel.IsSendVisible = false;
            zPreviewWindow.Model = zPreviewModel;
            zPreviewWindow.WindowState = System.Windows.WindowState.Maximized;
            zPreviewWindow.ShowDialog();

            // _iType 1 marks the rows of m_dtTable2_Af as printed.
            PinkIngPrintYn_Main(_sPinking_Keys, 1);     //피킹리스트 출력여부 체크
        }
        #endregion

        #endregion


        #region 옵션라디오버튼 이벤트

        /// <summary>
        /// 1.우리주문(일반/반품)
        /// </summary>
        private void rdoGeneral_Both_Click(object sender, RoutedEventArgs e)
        {
            // SetRdoValue must run before Set_Form, since Set_Form reads the mode from config. The
            // requery then loads the grid of the panel just shown.
            SetRdoValue();
            Set_Form();

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// 2.대량입출고(입고/출고)
        /// </summary>
        private void rdoBulk_In_Click(object sender, RoutedEventArgs e)
        {
            // Bulk in: store the mode, switch panels, requery.
            SetRdoValue();
            Set_Form();

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void rdoBulk_Out_Click(object sender, RoutedEventArgs e)
        {
            // Bulk out: the same steps as bulk in.
            SetRdoValue();
            Set_Form();

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void SetRdoValue()
        {
            // Writes "0", "1" or "2" for the checked radio; Window_Loaded reads the same values
            // back.
            if (rdoGeneral_Both.IsChecked == true)
            {
                m_cfgForm.SetValue("rdoType", "0");
            }
            else if (rdoBulk_In.IsChecked == true)
            {
                m_cfgForm.SetValue("rdoType", "1");
            }
            else if (rdoBulk_Out.IsChecked == true)
            {
                m_cfgForm.SetValue("rdoType", "2");
            }
        }

        /// <summary>
        /// Mode "0" shows panel rdf_1 and collapses rdf_2 with the sale background; any other mode
        /// shows rdf_2 with the buy background. Example: rdoType "2" sets bSeting false, so the
        /// bulk panel is shown.
        /// </summary>
        private void Set_Form()
        {
            bool bSeting = true;
            if (m_cfgForm.GetValue("rdoType", "0") == "0")
            {
                bSeting = true;
            }
            else
            {
                bSeting = false;
            }

			// GridLengthConverter turns "1*" into a star-sized row that fills the space and "0"
			// into a zero-height row.
			GridLengthConverter zConv = new GridLengthConverter();
			if (bSeting == true)
            {
                rdf_1.Height = (GridLength)zConv.ConvertFromString("1*");
                rdf_2.Height = (GridLength)zConv.ConvertFromString("0");
                
                ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE);
            }
            else
            {
                rdf_1.Height = (GridLength)zConv.ConvertFromString("0");
                rdf_2.Height = (GridLength)zConv.ConvertFromString("1*");

                ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY);
            }

            // Button states follow the panel, since each mode has its own tab control.
            Set_Button_Enabled();
        }

        /// <summary>
        /// 3.버튼 설정
        /// </summary>
        private void Set_Button_Enabled()
        {
            // The mode is read from config, like Set_Form, so the two stay consistent.
            bool bSeting = true;
            if (m_cfgForm.GetValue("rdoType", "0") == "0")
            {
                bSeting = true;
            }
            else
            {
                bSeting = false;
            }

            if (bSeting == true)
            {
                // A before tab enables picking and shows the filters, including the out-type dock.
                // An after tab enables cancel and print and hides those filters, which the after
                // queries do not use.
                if (TabMain1.SelectedIndex == 0)
                {
                    btnPinking.IsEnabled = true;

                    chkOrdExcept.Visibility = Visibility.Visible;
                    chkPinking_Except.Visibility = Visibility.Visible;
                    chkCcc_Except.Visibility = Visibility.Visible;
                    dck_OutType.Visibility = Visibility.Visible;

                    btnDel.IsEnabled = false;
                    btnPinkingPrint.IsEnabled = false;
                }
                else if (TabMain1.SelectedIndex == 1)
                {
                    btnPinking.IsEnabled = false;

                    chkOrdExcept.Visibility = Visibility.Collapsed;
                    chkPinking_Except.Visibility = Visibility.Collapsed;
                    chkCcc_Except.Visibility = Visibility.Collapsed;
                    dck_OutType.Visibility = Visibility.Collapsed;

                    btnDel.IsEnabled = true;
                    btnPinkingPrint.IsEnabled = true;
                }
            }
            else
            {
                // The bulk panel applies the same before/after rule to TabMain2.
                if (TabMain2.SelectedIndex == 0)
                {
                    btnPinking.IsEnabled = true;

                    chkOrdExcept.Visibility = Visibility.Visible;
                    chkPinking_Except.Visibility = Visibility.Visible;
                    chkCcc_Except.Visibility = Visibility.Visible;
                    dck_OutType.Visibility = Visibility.Visible;
                    btnDel.IsEnabled = false;
                    btnPinkingPrint.IsEnabled = false;
                }
                else if (TabMain2.SelectedIndex == 1)
                {
                    btnPinking.IsEnabled = false;

                    chkOrdExcept.Visibility = Visibility.Collapsed;
                    chkPinking_Except.Visibility = Visibility.Collapsed;
                    chkCcc_Except.Visibility = Visibility.Collapsed;
                    dck_OutType.Visibility = Visibility.Collapsed;

                    btnDel.IsEnabled = true;
                    btnPinkingPrint.IsEnabled = true;
                }
            }
        }

        #endregion

        #region 기타

        private void cmbOfficeCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection events with no removed item, such as the first selection made while
            // filling, are ignored.
            if (e.RemovedItems.Count == 0) { return; }

            // Choosing office 0 keeps the finder's previous Ocode; only a positive office replaces
            // it.
            if (Int32.Parse(cmbOfficeCategory.SelectedValue.ToString()) > 0)
            {
                m_parm.Ocode = Int32.Parse(cmbOfficeCategory.SelectedValue.ToString());
            }
            fbCustomers.Parms = m_parm;

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// 펼치기
        /// </summary>
        private void expander1_Expanded(object sender, RoutedEventArgs e)
        {
            // Saves the expander state so the next load restores it.
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
        }

        /// <summary>
        /// 접기
        /// </summary>
        private void expander1_Collapsed(object sender, RoutedEventArgs e)
        {
            // Collapsing saves the same key with false.
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
        }

        #endregion

        #region 예외리스트 데이타테이블

        /// <summary>
        /// Adds one error row holding the line's midx and a message.
        /// </summary>
        private void SetErrDataTable(DataRow _nRow, string _sMsg)
        {
            DataRow zRow = m_dtTable_Err.NewRow();
            zRow["midx"] = _nRow["midx"].ToString();
            zRow["msg"] = _sMsg;
            m_dtTable_Err.Rows.Add(zRow);
        }

        private void ShowErrDataTable(string _sMsg)
        {
            // Shows the error table and summary in a modal dialog owned by this control's owner.
            SLinkerErrDialog zDlg = new SLinkerErrDialog(3);
            zDlg.m_dtTable = m_dtTable_Err;
            zDlg.m_TotalMsg = _sMsg;
            zDlg.Owner = this.Owner;
            zDlg.ShowDialog();
        }

        #endregion

        private void cmbDeliveryTarget_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Saves the delivery-target index when the user changes it.
            if (e.RemovedItems.Count == 0) { return; }
            m_cfgForm.SetValue("무토피킹리스트_출고대상", cmbDeliveryTarget.SelectedIndex.ToString());
        }

        private void cmbPickingType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }
            // The saved picking type is restored on the next load; the picking runs read the
            // combo's current index.
            m_cfgForm.SetValue("무토피킹리스트_피킹선택", cmbPickingType.SelectedIndex.ToString());
        }


        #region 탭컨트롤
        private void TabMain1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A tab change only updates buttons and filter visibility; no query runs.
            if (e.RemovedItems.Count == 0) { return; }

            Set_Button_Enabled();
        }

        private void TabMain2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same for the bulk tabs.
            if (e.RemovedItems.Count == 0) { return; }

            Set_Button_Enabled();
        }
        #endregion

        private void dataGrid1_Af_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
            // Turns picking_confirm and picking_printyn values 0 and 1 into labels; DBNull or any
            // other value shows as an empty string.
            if (e.IsGetData == true)
            {
                if (e.Column == col1A_picking_confirm_name)
                {
                    string sResult = string.Empty;
                    if (e.GetListSourceFieldValue("picking_confirm") != DBNull.Value)
                    {
                        int iValue = Convert.ToInt32(e.GetListSourceFieldValue("picking_confirm"));
                        if (iValue == 0)
                        {
                            sResult = "미확정";
                        }
                        else if (iValue == 1)
                        {
                            sResult = "확정";
                        }
                    }
                    e.Value = sResult;
                }
                else if (e.Column == col1A_picking_printyn_name)
                {
                    string sResult = string.Empty;
                    if (e.GetListSourceFieldValue("picking_printyn") != DBNull.Value)
                    {
                        int iValue = Convert.ToInt32(e.GetListSourceFieldValue("picking_printyn"));
                        if (iValue == 0)
                        {
                            sResult = "미출력";
                        }
                        else if (iValue == 1)
                        {
                            sResult = "출력";
                        }
                    }
                    e.Value = sResult;
                }
            }
        }

        private void dataGrid2_Af_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
            // Same label mapping for the bulk after grid's unbound columns.
            if (e.IsGetData == true)
            {
                if (e.Column == col2A_picking_confirm_name)
                {
                    string sResult = string.Empty;
                    if (e.GetListSourceFieldValue("picking_confirm") != DBNull.Value)
                    {
                        int iValue = Convert.ToInt32(e.GetListSourceFieldValue("picking_confirm"));
                        if (iValue == 0)
                        {
                            sResult = "미확정";
                        }
                        else if (iValue == 1)
                        {
                            sResult = "확정";
                        }
                    }
                    e.Value = sResult;
                }
                else if (e.Column == col2A_picking_printyn_name)
                {
                    string sResult = string.Empty;
                    if (e.GetListSourceFieldValue("picking_printyn") != DBNull.Value)
                    {
                        int iValue = Convert.ToInt32(e.GetListSourceFieldValue("picking_printyn"));
                        if (iValue == 0)
                        {
                            sResult = "미출력";
                        }
                        else if (iValue == 1)
                        {
                            sResult = "출력";
                        }
                    }
                    e.Value = sResult;
                }
            }
        }

        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            // A successful customer find reruns the query with the new customer condition.
            if (succ == false) { return; }

            ControlsUtil.PerformClick(btnQuery);
        }

        private void cmbCustomerCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }
            // Stores the chosen category value; with no selection, the stored value is written
            // back unchanged, then the query reruns.
            if (cmbCustomerCategory.SelectedValue != null)
                m_cfgForm.SetValue("분류변경", cmbCustomerCategory.SelectedValue.ToString());
            else
                m_cfgForm.SetValue("분류변경", m_cfgForm.GetValue("분류변경", "-1"));

            ControlsUtil.PerformClick(btnQuery);
        }

        private void cmbCustomerCategory2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }
            // Same save and requery for the second category.
            if (cmbCustomerCategory2.SelectedValue != null)
                m_cfgForm.SetValue("분류변경2", cmbCustomerCategory2.SelectedValue.ToString());
            else
                m_cfgForm.SetValue("분류변경2", m_cfgForm.GetValue("분류변경2", "-1"));

            ControlsUtil.PerformClick(btnQuery);
        }

        private void cmbCustomerCategory3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }
            // Same save and requery for the third category.
            if (cmbCustomerCategory3.SelectedValue != null)
                m_cfgForm.SetValue("분류변경3", cmbCustomerCategory3.SelectedValue.ToString());
            else
                m_cfgForm.SetValue("분류변경3", m_cfgForm.GetValue("분류변경3", "-1"));

            ControlsUtil.PerformClick(btnQuery);
         }

        private void dataGrid1_Bf_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Only a left double-click on a focused row with a midx opens the order.
            if (e.ChangedButton != MouseButton.Left) { return; }
            DataRowView rowView = dataGrid1_Bf.GetRow(dataGrid1_Bf.View.FocusedRowHandle) as DataRowView;
            if (rowView == null) { return; }
            if (rowView["midx"].ToString() == string.Empty) { return; }

            string zTagName = "SaleOrderSaveUC_SALE";
            if (rowView != null)
            {
                SaleOrderSaveUC zUc = null;
                // An existing sale order panel with this tag is reused and reloaded with the midx;
                // otherwise a new panel opens for that order.
                zUc = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(zTagName, true) as SaleOrderSaveUC;
                if (zUc == null)
                {
                    zUc = new SaleOrderSaveUC(BizMode.SALE, Int32.Parse(rowView["midx"].ToString()), 0, 0);
                    ((MainWindow)Application.Current.MainWindow).MdiChildShow(zUc);
                }
                else
                {
                    zUc.RefreshDataTable(Int32.Parse(rowView["midx"].ToString()), false);
                }
            }
        }

        private void dataGrid2_Bf_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Opens the bulk before line's order the same way.
            if (e.ChangedButton != MouseButton.Left) { return; }
            DataRowView rowView = dataGrid2_Bf.GetRow(dataGrid2_Bf.View.FocusedRowHandle) as DataRowView;
            if (rowView == null) { return; }
            if (rowView["midx"].ToString() == string.Empty) { return; }

            string zTagName = "SaleOrderSaveUC_SALE";
            if (rowView != null)
            {
                SaleOrderSaveUC zUc = null;
                zUc = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(zTagName, true) as SaleOrderSaveUC;
                if (zUc == null)
                {
                    zUc = new SaleOrderSaveUC(BizMode.SALE, Int32.Parse(rowView["midx"].ToString()), 0, 0);
                    ((MainWindow)Application.Current.MainWindow).MdiChildShow(zUc);
                }
                else
                {
                    zUc.RefreshDataTable(Int32.Parse(rowView["midx"].ToString()), false);
                }
            }
        }

        private void dataGrid1_Af_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Opens the ordinary after line's order the same way.
            if (e.ChangedButton != MouseButton.Left) { return; }
            DataRowView rowView = dataGrid1_Af.GetRow(dataGrid1_Af.View.FocusedRowHandle) as DataRowView;
            if (rowView == null) { return; }
            if (rowView["midx"].ToString() == string.Empty) { return; }

            string zTagName = "SaleOrderSaveUC_SALE";
            if (rowView != null)
            {
                SaleOrderSaveUC zUc = null;
                zUc = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(zTagName, true) as SaleOrderSaveUC;
                if (zUc == null)
                {
                    zUc = new SaleOrderSaveUC(BizMode.SALE, Int32.Parse(rowView["midx"].ToString()), 0, 0);
                    ((MainWindow)Application.Current.MainWindow).MdiChildShow(zUc);
                }
                else
                {
                    zUc.RefreshDataTable(Int32.Parse(rowView["midx"].ToString()), false);
                }
            }
        }

        private void dataGrid2_Af_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Opens the bulk after line's order the same way.
            if (e.ChangedButton != MouseButton.Left) { return; }
            DataRowView rowView = dataGrid2_Af.GetRow(dataGrid2_Af.View.FocusedRowHandle) as DataRowView;
            if (rowView == null) { return; }
            if (rowView["midx"].ToString() == string.Empty) { return; }

            string zTagName = "SaleOrderSaveUC_SALE";
            if (rowView != null)
            {
                SaleOrderSaveUC zUc = null;
                zUc = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(zTagName, true) as SaleOrderSaveUC;
                if (zUc == null)
                {
                    zUc = new SaleOrderSaveUC(BizMode.SALE, Int32.Parse(rowView["midx"].ToString()), 0, 0);
                    ((MainWindow)Application.Current.MainWindow).MdiChildShow(zUc);
                }
                else
                {
                    zUc.RefreshDataTable(Int32.Parse(rowView["midx"].ToString()), false);
                }
            }
        }

        #region 일자별 잔여재고 구하기

        /// <summary>
        /// 일자별 잔여재고 구하기
        /// </summary>
        private void RefreshSheetStock_Allalor(DataTable _dtTable)
        {
            // For each row with no keepqty, looks up the keep stock by pcode and office. A found
            // value is copied to every other row with that pcode, so those rows skip the lookup.
            // Example: pcodes 7, 7, 9 need two lookups when values are found; when a lookup
            // returns no value, the rows stay DBNull and the next row with that pcode looks up
            // again.
            if (_dtTable == null) { return; }
            if (_dtTable.Rows.Count == 0) { return; }

            for (int i = 0; i < _dtTable.Rows.Count; i++)
            {
                DataRow zRow = _dtTable.Rows[i];
                if (zRow["keepqty"] == DBNull.Value)
                {
                    // The (int) cast needs pcode to come back as an int column.
                    Nullable<double> dValue = StockCurrentTable.GetAllalorKeepStock((int)zRow["pcode"], m_iOcode);
                    if (dValue.HasValue == false)
                    {
                        zRow["keepqty"] = DBNull.Value;
                        // AcceptChanges keeps filled rows from showing as modified.
                        zRow.AcceptChanges();
                    }
                    else
                    {
                        zRow["keepqty"] = dValue;
                        zRow.AcceptChanges();
                        AutoKeepStockLine_Allalor(zRow, _dtTable);
                    }
                }
            }
        }

        /// <summary>
        /// 잔여재고 같은 품명의 데이타에 강제삽입
        /// </summary>
        private void AutoKeepStockLine_Allalor(DataRow _dtRow, DataTable _dtTable)
        {
            // Selects the rows with the same pcode and fills only those still DBNull, so values
            // already set are kept.
            if (_dtTable == null) { return; }
            if (_dtTable.Rows.Count > 0)
            {
                string zQuery = string.Empty;

                zQuery += " pcode = " + _dtRow["pcode"].ToString();

                DataRow[] zRows = _dtTable.Select(zQuery);
                if (zRows.Length > 0)
                {
                    for (int i = 0; i < zRows.Length; i++)
                    {
                        if (zRows[i]["keepqty"] == DBNull.Value)
                        {
                            if (_dtRow["keepqty"] == DBNull.Value)
                            {
                                zRows[i]["keepqty"] = DBNull.Value;
                            }
                            else
                            {
                                zRows[i]["keepqty"] = (double)_dtRow["keepqty"];
                            }
                            zRows[i].AcceptChanges();
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Saves keep-quantity and requeries; the same flag also goes to the picking-list report.
        /// </summary>
        private void chkKeepQty_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkKeepQty", chkKeepQty.IsChecked.ToString());

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void chkOrdExcept_Click(object sender, RoutedEventArgs e)
        {
            // Saves the order-state filter and reruns the query.
            m_cfgForm.SetValue("chkOrdExcept", chkOrdExcept.IsChecked.ToString());

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void chkPinking_Except_Click(object sender, RoutedEventArgs e)
        {
            // Saves the picking-exception filter and reruns the query.
            m_cfgForm.SetValue("chkPinking_Except", chkPinking_Except.IsChecked.ToString());

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void chkCcc_Except_Click(object sender, RoutedEventArgs e)
        {
            // Saves the CCC exclusion and reruns the query.
            m_cfgForm.SetValue("chkCcc_Except", chkCcc_Except.IsChecked.ToString());

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        #region 정렬 여부
        //정렬 [0:상품명순 1:로케이션명순]
        private void cmbOrderBy_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }
            // Saves the ordering index under its config key.
            m_cfgForm.SetValue("무토피킹리스트_정렬", cmbOrderBy.SelectedIndex.ToString());
        }
        #endregion

        private void btnOutTypeAll_Click(object sender, RoutedEventArgs e)
        {
            // Checks all three out-type boxes, which removes the out-type condition from the next
            // ordinary before query. No query runs here, and the states are saved on closing.
            chkOutType1.IsChecked = true;
            chkOutType2.IsChecked = true;
            chkOutType3.IsChecked = true;
        }
    }

}

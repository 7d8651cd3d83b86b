/*
 * Lists issued release slips (release_num) for sales orders and lets the user review, print,
 * export or cancel them. A query fills the master grid with one row per release number and office.
 * Choosing a row loads three detail grids: door lines (belnenor_type 1), frame lines (type 2) and
 * type-0 lines. Choosing a door or frame line loads its parts from makeord_belnenor_w, shows lot
 * text per part, and writes a summary to a remarks box. Parts are added through a blank row at the
 * end of the grid, which the cell-change handlers save one product at a time; lots are assigned in
 * a separate window. Both halves share the master row, office combo, customer box and the last
 * product search result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using MjLib;
using MjWpfControls;
using MjWpfForms;

using J3Main.Modules;
using J3Main.DbObject;
using J3Main.BaseClasses;
using J3Main.BaseClasses.Report;

using DevExpress.Xpf.Core;
using DevExpress.XtraReports.UI;
using DevExpress.Xpf.Printing;

namespace J3Main
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class MakeOrdBelnenorReleaseList : MdiChildCommon
    {

        #region 폼 변수
        // 수주주생산 출고증
        private readonly string MST_TABLE_NAME;
        private readonly string DET_TABLE_NAME;
        private readonly string RAW_TABLE_NAME;
        /// <summary>
        /// Master list, with one row per release_num and ocode pair. Refresh_MakeOrdMain replaces
        /// it on every query and keys it on release_num.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// Row behind the current master item. ClearDetailGrids clears it. Product search, product
        /// input, the Excel export and release cancel read its release_num or ocode.
        /// </summary>
        private DataRow m_dtRowMast;
        private DataTable m_dtTable_Det_D;
        private DataRow m_dtRowDet_D;
        private DataTable m_dtTable_Det_F;
        private DataRow m_dtRowDet_F;
        private DataTable m_dtTable_Det_B;
        private DataRow m_dtRowDet_B;
        /// <summary>
        /// Per-user form settings. They hold panel sizes and the category choice. Their ID prefixes
        /// every grid config key built in the constructor and is the name checked for input, edit
        /// and delete rights.
        /// </summary>
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid1;
        private IConfigManager m_cfgGrid2_D;
        private IConfigManager m_cfgGrid3_D;
        private IConfigManager m_cfgGrid2_F;
        private IConfigManager m_cfgGrid3_F;
        private IConfigManager m_cfgGrid2_B;
        private IConfigManager m_cfgGrid_Excel;
        /// <summary>
        /// Set to false in the constructor and not changed in this class. When it is true, cell
        /// edits and row updates stop with a read-only message.
        /// </summary>
        private bool m_isReadOnlyAuth;
        private DataTable m_dtTableRaw_D;
        private DataTable m_dtTableRaw_F;
        private DataTable m_dtTableRaw_B;
        /// <summary>
        /// Persistence helpers for the door and frame parts. They create new rows, expose the key
        /// field names read by the delete and input code, and perform the insert, update and delete
        /// calls.
        /// </summary>
        private MakeOrdBelnenorRawTable m_dbRaw_D;
        private MakeOrdBelnenorRawTable m_dbRaw_F;
        /// <summary>
        /// Release number of the last master row loaded on the door side. The Excel export filters
        /// on it, so the export matches nothing until a master row has been chosen.
        /// </summary>
        private string m_sReleaseNum=string.Empty;
        /// <summary>
        /// Quantity before the latest edit to a saved parts row. Both cell-change handlers set it
        /// before updating the row.
        /// </summary>
        private double m_dOldQty_2;
        /// <summary>
        /// Rows picked in the last product search. The door and frame sides share it. The pname
        /// Validate handlers fill it, and the cell-change handlers then save its rows one per parts
        /// row.
        /// </summary>
        private DataTable m_prodFindedTable;
        #endregion

        #region 폼 이벤트
        // 생성자
        public MakeOrdBelnenorReleaseList()
        {
            InitializeComponent();

            // Table names used in the SQL built throughout the form: order master, order detail,
            // and the parts table whose rows hang off a detail line by midx and seq.
            MST_TABLE_NAME = "sale_ord_m";
            DET_TABLE_NAME = "sale_ord_d";
            RAW_TABLE_NAME = "makeord_belnenor_w";
            m_isReadOnlyAuth = false;
            // Grid config keys are the form config ID plus a suffix: _1 for the master, _2_D, _2_F
            // and _2_B for the detail grids, _3_D and _3_F for the parts grids, and _Excel for the
            // hidden export grid.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name,1);
            m_cfgGrid1 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_1");
            m_cfgGrid2_D = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_2_D");
            m_cfgGrid3_D = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_3_D");
            m_cfgGrid2_F = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_2_F");
            m_cfgGrid3_F = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_3_F");
            m_cfgGrid2_B = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_2_B");
            m_cfgGrid_Excel = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Excel");
            // DOOR and FRAME helpers work on the same parts table. No helper is created for the
            // type-0 detail grid, which has no parts grid wired to it.
            m_dbRaw_D = new MakeOrdBelnenorRawTable(GVar.Db, BelnenorMakeType.DOOR);
            m_dbRaw_F = new MakeOrdBelnenorRawTable(GVar.Db, BelnenorMakeType.FRAME);

            // Only the frame-side panels get this background call; the door-side panels keep their
            // default look.
            ControlsUtil.SetDocumentPanelBackground_Belnenor(grb_Main_F, BizMode.BOTH, true);
            ControlsUtil.SetDocumentPanelBackground_Belnenor(grb_sub_F, BizMode.BOTH, true);
            ControlsUtil.SetDocumentPanelBackground_Belnenor(gsp_F1, BizMode.BOTH, true);
            ControlsUtil.SetDocumentPanelBackground_Belnenor(gsp_F2, BizMode.BOTH, true);
            ControlsUtil.SetDocumentPanelBackground_Belnenor(wrp_Sub_F, BizMode.BOTH, true);

        }

        // 폼 로드 이벤트
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

            // If the shared load step fails, the window closes at once and none of the filling
            // below runs.
            if (!LoadedCommon(m_cfgForm))
            {
                Close();
                return;
            }

            // The office list is filled with a different argument when the AddonOfficesDirector
            // option is on. Either way the login user's office is preselected, so the first query
            // filters on that office.
            if (GVar.ConfigDB.AddonOfficesDirector == true)
            { FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode); }
            else
            { FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode); }
            
            // 당월 1일 - 말일로 세팅
            dtpDate.SelectedDate1 = dtpDate.SelectedDate1.AddDays(1 - dtpDate.SelectedDate1.Day);
            // Sets the range to the whole month. For a date on the 17th, AddDays(1 - 17) gives the
            // 1st. For January 17, AddMonths(1) gives February 17, and subtracting that Day of 17
            // lands on January 31. A January 31 start also works: AddMonths clamps to February 28,
            // and minus 28 days gives January 31.
            dtpDate.SelectedDate2 = dtpDate.SelectedDate2.AddMonths(1).AddDays(-dtpDate.SelectedDate2.AddMonths(1).Day);
            // Customer lookup is limited to sales-side customers. A successful lookup requeries
            // through fbCustomer_AfterFind.
            CustomersFindWindow.Params customer_param = new CustomersFindWindow.Params("");
            customer_param.BizMode = BizMode.SALE;
            fbCustomer.Parms = customer_param;
            // Grids are styled after the office combo and date range are set, so a later query
            // binds to grids that already carry their saved layouts and number formats.
            InitSpread_Main();
        }

        // 그리드 초기화
        private void InitSpread_Main()
        {
            // 문짝,문틀,부자재 스프레드 초기화
            InitSpread_MakeOrdMain();
            // Detail and parts grids are styled once at load, before any data is bound. Later
            // refreshes only swap their ItemsSource.
            InitSpread_MakeOrdDet();
            InitSpread_MakeOrdRaw();
            //excel
            dataGrid_Excel.SetMjStyle(m_cfgGrid_Excel, this, MjWpfControls.MjDataGrid.MjDataGridStyle.DETAIL, MjDataGrid.CustomSummaryType.None);

            // Stored sizes are the strings Window_Closing saved from GridLength.ToString(), so
            // values such as 250, Auto or 2* convert back through the same converter. The -1
            // default marks a key that was never saved, and that case gets a fixed default
            // instead.
            GridLengthConverter gridLengthConverter = new GridLengthConverter();
            //타이틀 메인 리스트
            if (m_cfgForm.GetValue("cdf_Main", "-1") == "-1")
            {
                // Master list width defaults to 200 when nothing is stored.
                cdf_Main.Width = (GridLength)gridLengthConverter.ConvertFromString("200");
            }
            else
            {
                cdf_Main.Width = (GridLength)gridLengthConverter.ConvertFromString(m_cfgForm.GetValue("cdf_Main", "0").ToString());
            }
            //문틀 출고증
            if (m_cfgForm.GetValue("cdf_Sub_F", "-1") == "-1")
            {
                // Frame and door slip columns default to 800 each until the user resizes them and
                // closes the form.
                cdf_Sub_F.Width = (GridLength)gridLengthConverter.ConvertFromString("800");
            }
            else
            {
                cdf_Sub_F.Width = (GridLength)gridLengthConverter.ConvertFromString(m_cfgForm.GetValue("cdf_Sub_F", "0").ToString());
            }
            //문짝 출고증
            if (m_cfgForm.GetValue("cdf_Sub_D", "-1") == "-1")
            {
                cdf_Sub_D.Width = (GridLength)gridLengthConverter.ConvertFromString("800");
            }
            else
            {
                cdf_Sub_D.Width = (GridLength)gridLengthConverter.ConvertFromString(m_cfgForm.GetValue("cdf_Sub_D", "0").ToString());
            }
            //문짝목록
            if (m_cfgForm.GetValue("crf_Main", "-1") == "-1")
            {
                // Door and frame list rows default to 300 high, and the two LOT (parts) rows below
                // default to 200.
                crf_Main.Height = (GridLength)gridLengthConverter.ConvertFromString("300");
            }
            else
            {
                crf_Main.Height = (GridLength)gridLengthConverter.ConvertFromString(m_cfgForm.GetValue("crf_Main", "0").ToString());
            }
            //문틀 목록
            if (m_cfgForm.GetValue("crf_Main2", "-1") == "-1")
            {
                crf_Main2.Height = (GridLength)gridLengthConverter.ConvertFromString("300");
            }
            else
            {
                crf_Main2.Height = (GridLength)gridLengthConverter.ConvertFromString(m_cfgForm.GetValue("crf_Main2", "0").ToString());
            }
            //문짝LOT
            if (m_cfgForm.GetValue("cdf_Raw_D", "-1") == "-1")
            {
                cdf_Raw_D.Height = (GridLength)gridLengthConverter.ConvertFromString("200");
            }
            else
            {
                cdf_Raw_D.Height = (GridLength)gridLengthConverter.ConvertFromString(m_cfgForm.GetValue("cdf_Raw_D", "0").ToString());
            }
            //문틀LOT
            if (m_cfgForm.GetValue("cdf_Raw_F", "-1") == "-1")
            {
                cdf_Raw_F.Height = (GridLength)gridLengthConverter.ConvertFromString("200");
            }
            else
            {
                cdf_Raw_F.Height = (GridLength)gridLengthConverter.ConvertFromString(m_cfgForm.GetValue("cdf_Raw_F", "0").ToString());
            }
        }

        /// <summary>
        /// The master grid carries only release_num and ocode, so it needs styling only and no
        /// number formats.
        /// </summary>
        private void InitSpread_MakeOrdMain()
        {
            // 스프레드 초기화
            dataGrid1.SetMjStyle(m_cfgGrid1, this, MjWpfControls.MjDataGrid.MjDataGridStyle.DETAIL, MjDataGrid.CustomSummaryType.None);
        }

        /// <summary>
        /// Styles the door, frame and type-0 detail grids in turn. None of them depends on another.
        /// </summary>
        private void InitSpread_MakeOrdDet()
        {
            // 스프레드 초기화
            InitSpread_MakeOrdDet_D();
            InitSpread_MakeOrdDet_F();
            InitSpread_MakeOrdDet_B();
        }
        private void InitSpread_MakeOrdDet_D()
        {
            // 스프레드 초기화
            dataGrid2_D.SetMjStyle(m_cfgGrid2_D, this, MjWpfControls.MjDataGrid.MjDataGridStyle.DETAIL, MjDataGrid.CustomSummaryType.None);
            // Quantity columns use the configured number of quantity decimals. Width and height
            // use the default number format.
            dataGrid2_D.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid2_D.SetColumnTypeNumber("belnenor_width");
            dataGrid2_D.SetColumnTypeNumber("belnenor_height");
            dataGrid2_D.SetColumnTypeNumber("belnenor_left_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid2_D.SetColumnTypeNumber("belnenor_right_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid2_D.SetColumnTypeNumber("belnenor_both_qty", GVar.ConfigDB.OptQtyDecNum);
        }
        private void InitSpread_MakeOrdDet_F()
        {
            // 스프레드 초기화
            dataGrid2_F.SetMjStyle(m_cfgGrid2_F, this, MjWpfControls.MjDataGrid.MjDataGridStyle.DETAIL, MjDataGrid.CustomSummaryType.None);
            // Same column setup as the door detail grid, so both show sizes and left, right and
            // both-side quantities alike.
            dataGrid2_F.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid2_F.SetColumnTypeNumber("belnenor_width");
            dataGrid2_F.SetColumnTypeNumber("belnenor_height");
            dataGrid2_F.SetColumnTypeNumber("belnenor_left_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid2_F.SetColumnTypeNumber("belnenor_right_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid2_F.SetColumnTypeNumber("belnenor_both_qty", GVar.ConfigDB.OptQtyDecNum);
        }
        private void InitSpread_MakeOrdDet_B()
        {
            // 스프레드 초기화
            dataGrid2_B.SetMjStyle(m_cfgGrid2_B, this, MjWpfControls.MjDataGrid.MjDataGridStyle.DETAIL, MjDataGrid.CustomSummaryType.None);
            // Only qty gets a number format on the type-0 grid.
            dataGrid2_B.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
        }
        private void InitSpread_MakeOrdRaw()
        {
            //스프레드 초기화
            InitSpread_MakeOrdRaw_D();
            InitSpread_MakeOrdRaw_F();
        }
        private void InitSpread_MakeOrdRaw_D()
        {
            // 스프레드 초기화
            dataGrid3_D.SetMjStyle(m_cfgGrid3_D, this, MjWpfControls.MjDataGrid.MjDataGridStyle.DETAIL, MjDataGrid.CustomSummaryType.None);
            // Combobox Grid
            cmbColMaketype_D.ItemsSource = GMod.GetCodeDictionary(CodeType.MakeType);
            // Make-type and employee combo columns map the codes stored in parts rows to display
            // names. The creator and updater lists are read from the database each time the form
            // loads.
            dataGrid3_D.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            // Creator and updater columns share one employee source, so any employee code written
            // as data_creator or data_updater shows as a name.
            cmbColDataCreator3_D.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater3_D.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
        }
        private void InitSpread_MakeOrdRaw_F()
        {
            // 스프레드 초기화
            dataGrid3_F.SetMjStyle(m_cfgGrid3_F, this, MjWpfControls.MjDataGrid.MjDataGridStyle.DETAIL, MjDataGrid.CustomSummaryType.None);
            // Combobox Grid
            cmbColMaketype_F.ItemsSource = GMod.GetCodeDictionary(CodeType.MakeType);
            // Frame parts grid gets the same combos and qty format as the door parts grid.
            dataGrid3_F.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            cmbColDataCreator3_F.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater3_F.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
        }

        // 창 로드완료
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Rights are checked after the window has rendered. Without view-or-use rights it
            // closes even though the load step succeeded.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true))
            {
                Close();
                return;
            }
        }

        // 창 닫힘
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Grid layouts and panel sizes are written back so InitSpread_Main can restore them
            // next time. The Excel grid's layout is not saved here.
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
            dataGrid2_D.MjSaveLayout();
            dataGrid3_D.MjSaveLayout();
            dataGrid2_F.MjSaveLayout();
            dataGrid3_F.MjSaveLayout();
            dataGrid2_B.MjSaveLayout();
            //타이틀 메인 리스트
            m_cfgForm.SetValue("cdf_Main", cdf_Main.Width.ToString());
            //문틀 출고증
            m_cfgForm.SetValue("cdf_Sub_F", cdf_Sub_F.Width.ToString());
            //문짝 출고증
            m_cfgForm.SetValue("cdf_Sub_D", cdf_Sub_D.Width.ToString());
            //문짝목록
            m_cfgForm.SetValue("crf_Main", crf_Main.Height.ToString());
            //문짝LOT
            m_cfgForm.SetValue("cdf_Raw_D", cdf_Raw_D.Height.ToString());
            //문틀LOT
            m_cfgForm.SetValue("cdf_Raw_F", cdf_Raw_F.Height.ToString());
            //문틀 목록
            m_cfgForm.SetValue("crf_Main2", crf_Main2.Height.ToString());
        }
        // 작업창 단축키 등록
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Each shortcut acts only when Ctrl, Alt and Shift are all up. With a modifier the
            // handler returns and the key keeps routing. PerformClick reuses each button's own
            // click handler, including its checks.
            switch (e.Key)
            {
                case Key.F4:    //삭제
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
                    ControlsUtil.PerformClick(btnDelAll);
                    e.Handled = true;
                    break;
                case Key.F5:    //조회
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
                    ControlsUtil.PerformClick(btnQuery);
                    e.Handled = true;
                    break;
                case Key.F8:    //엑셀
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
                    ControlsUtil.PerformClick(btnExcel);
                    // F8 clicks Excel but leaves the key unhandled, so it also continues to the
                    // focused control.
                    break;
                case Key.F9:    //출력
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
                    ControlsUtil.PerformClick(btnPrint_Result);
                    e.Handled = true;
                    break;
                // F6 and F7 are caught but do nothing on this form.
                case Key.F6:    //신규
                case Key.F7:    //수정
                    
                    break;
                case Key.Escape:    //닫기
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
                    ControlsUtil.PerformClick(btnClose);
                    e.Handled = true;
                    break;
            }
        }

        // 닫기 버튼
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion

        #region 콤보박스 변경, 품종보기, 조회 이벤트

        // 조회 버튼 클릭
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {

            // Wait cursor is shown while the query runs on the UI thread, then restored.
            this.Cursor = System.Windows.Input.Cursors.Wait;
            Refresh_MakeOrdMain();
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        // 출력 버튼 클릭
        private void btnPrint_Result_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs at least one installed print queue. This check comes before any check
            // on the data.
            System.Printing.PrintServer printServer = new System.Printing.PrintServer();
            if (printServer.GetPrintQueues().Count() == 0)
            {
                MessageBox.Show(Properties.Resources.Str04062, Properties.Resources.Str01055);
                return;
            }
            // 데이터 없음
            if (m_dtTable == null)
            {
                MessageBox.Show("출력할 자료를 선택하여 주십시오.", "확인");
                return;
            }
            if (m_dtTable.Rows.Count == 0)
            {
                MessageBox.Show("출력할 자료를 선택하여 주십시오.", "확인");
                return;
            }
            // The report covers every selected master row, not just the focused one, so an empty
            // selection stops here.
            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("출력할 자료를 선택하여 주십시오.", "확인");
                return;
            }
            PrintResultMain();
        }

        // 제품 카테고리
        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A change with nothing removed is ignored, such as the first selection made while the
            // box is filled. Only later user changes save the choice and requery.
            if (e.RemovedItems.Count == 0 || cmbProductCategory.Items.Count == 0)
            {
                return;
            }
            if (cmbProductCategory.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbProductCategory", cmbProductCategory.SelectedValue.ToString());
            }
            else
            {
                // With no selection, the stored value is written back unchanged (-1 when never
                // set), so the saved choice is kept.
                m_cfgForm.SetValue("cmbProductCategory", m_cfgForm.GetValue("cmbProductCategory", "-1"));
            }
            // Raising Click runs btnQuery_Click exactly as pressing the button would.
            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        // 부서 변경
        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same guard as the category combo: only a real change of office requeries.
            if (e.RemovedItems.Count == 0 || cmbOffice.Items.Count == 0)
            {
                return;
            }
            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }
        //제품 단순 검색
        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            // The popup's chosen subcategory code becomes the category combo value, and then a
            // query is raised explicitly.
            ProductCategoryPopUpWindow prod_Win = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            prod_Win.Owner = this.Owner;
            if (prod_Win.ShowDialog() == true)
            {
                cmbProductCategory.SelectedValue = prod_Win.Code2_Sub_Result;
                btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
            }

        }
        // 거래처 입력후
        private void fbCustomer_AfterFind(object sender, bool succ)
        {
            // Only a successful lookup requeries. A failed one leaves the lists as they are.
            if (!succ) return;
            ControlsUtil.PerformClick(btnQuery);
        }

        #endregion

        #region MakeOrd 1,2,3

        #region MakeOrd Main

        // MakeOrd 조회
        private void Refresh_MakeOrdMain()
        {
            // Builds one row per release number and office from detail lines that carry a
            // release_num. Rows are limited to orders dated in the picker range, the selected
            // office and, when one is set, the customer. For example, three lines from two orders
            // that share release R1 in office 5 give a single row (R1, 5).
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT");
            sb.Append(" b.release_num, a.ocode");
            sb.AppendFormat(" FROM {0} AS a ", MST_TABLE_NAME);
            sb.AppendFormat(" INNER JOIN {0}  AS b ON a.midx = b.midx ", DET_TABLE_NAME);
            sb.Append(" WHERE");
            sb.Append(" b.release_num IS NOT null");
            sb.AppendFormat(" AND a.orddate BETWEEN '{0}' AND '{1}'", dtpDate.Text1, dtpDate.Text2);
            // The office value is written unquoted, so the combo's selected value has to be
            // numeric for the query to run.
            sb.AppendFormat(" AND a.ocode = {0}", cmbOffice.SelectedValue);
            if (fbCustomer.Code != string.Empty)
            {
                sb.AppendFormat(" AND a.ccode = {0} ", fbCustomer.GetCodeToInt());
            }
            sb.Append(" GROUP BY b.release_num, a.ocode");
            sb.Append(" ORDER BY b.release_num DESC");
            string sQuery = sb.ToString();


            // The previous table is disposed before the new one replaces it as the grid source.
            if (m_dtTable != null)
            {
                m_dtTable.Dispose();
            }
            m_dtTable = GVar.Db.GetDataTable(sQuery, true, false);
            // Keyed on release_num, the value SetMainGridDetAfter passes to DataRowDelete when a
            // release loses its last line.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "release_num");

            dataGrid1.ItemsSource = m_dtTable;
            // 조회된 데이터가 없다면
            if (m_dtTable.Rows.Count == 0)
            {
                // An empty result shows a brief not-found message and leaves focus where it was.
                FloatMsg.Show(Properties.Resources.MSG_FIND_FAIL, false);
                return;
            }
            dataGrid1.View.Focus();
        }

        // MakeOrd Main Item 선택시
        private void dataGrid1_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
        {
            // Detail views are cleared on every master change, including a change to no item, so
            // door and frame parts from the previous release never stay on screen.
            if (e.NewItem == null)
            {
                ClearDetailGrids();
                return;
            }
            ClearDetailGrids();
            DataRowView rowv = e.NewItem as DataRowView;
            if (rowv == null)
            {
                return;
            }
            // Stored for later reads of release_num and ocode by product search, product input,
            // the Excel export and release cancel.
            m_dtRowMast = rowv.Row;
            // All three detail grids reload for the chosen release and office. Door and frame
            // parts reload only when a detail row becomes current.
            Refresh_MakeOrdDet1_D(rowv);
            Refresh_MakeOrdDet1_F(rowv);
            Refresh_MakeOrdDet1_B(rowv);

        }
        #endregion
        #region MakeOrd Detail 1,2,3
        // 상세 초기화
        private void ClearDetailGrids()
        {
            // Empties the door and frame detail and parts tables in place, so the same DataTable
            // objects stay bound to their grids. Also blanks both remarks boxes.
            m_dtRowMast = null;
            txtRemarks_Door.Text = "";
            txtRemarks_Frame.Text = "";
            if (m_dtTable_Det_D != null)
            {
                m_dtTable_Det_D.Clear();
            }
            if (m_dtTableRaw_D != null)
            {
                m_dtTableRaw_D.Clear();
            }
            if (m_dtTable_Det_F != null)
            {
                m_dtTable_Det_F.Clear();
            }
            if (m_dtTableRaw_F != null)
            {
                m_dtTableRaw_F.Clear();
            }
        }
        #region MakeOrd Detail 1
        //문짝
        // Detail 1 조회
        private void Refresh_MakeOrdDet1_D(DataRowView _rowv)
        {
            // Only the door path records the release number. The Excel export reads it later, even
            // when the door list turns out empty.
            m_sReleaseNum = _rowv["release_num"].ToString();
            // ocode is cast straight to int, so the master query has to return it as an integer
            // column.
            int iOcode = (int)_rowv["ocode"];

            Refresh_MakeOrdDet2_D(m_sReleaseNum, iOcode);
        }

        // Detail 2 조회
        private void Refresh_MakeOrdDet2_D(string _sRelease_num, int _iOcode)
        {
            // Loads the release's door lines (belnenor_type 1) with product, office and customer
            // columns, sorted by customer, order and line. It applies the same customer filter as
            // the master query, so both lists agree.
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT d.*");
            sb.Append(" , p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.box_bcode1, p.packqty, p.bowlpackqty");
            sb.Append(" , p.unit, p.name as pname, p.norm as pnorm, a.ocode, c.comp_name, c.comp_alias");
            sb.AppendFormat(" FROM {0} AS d", DET_TABLE_NAME);
            sb.AppendFormat(" INNER JOIN sale_ord_m AS a ON d.midx = a.midx", MST_TABLE_NAME);
            sb.Append(" INNER JOIN product_m AS p ON d.pcode = p.code");
            sb.Append(" INNER JOIN customers AS c ON a.ccode = c.code");
            // Single quotes in the release number are doubled so the value stays one SQL string
            // literal.
            sb.AppendFormat(" WHERE d.release_num = '{0}'", _sRelease_num.Replace("'", "''"));
            sb.AppendFormat(" AND a.ocode = {0}", _iOcode);
            // 거래처조건
            if (fbCustomer.Code != string.Empty)
            {
                sb.AppendFormat(" AND a.ccode = {0} ", fbCustomer.GetCodeToInt());
            }
            sb.Append(" AND a.belnenor_type = 1");
            sb.Append(" ORDER BY a.ccode, d.midx, d.seq");
            string sQuery = sb.ToString();

            if (m_dtTable_Det_D != null)
            {
                m_dtTable_Det_D.Dispose();
            }
            m_dtTable_Det_D = GVar.Db.GetDataTable(sQuery, true, false);
            // Keyed on midx and seq, which together identify an order line. DelReleaseDoor removes
            // cancelled lines by this pair.
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Det_D, "midx", "seq");
            dataGrid2_D.ItemsSource = m_dtTable_Det_D;
        }
        #endregion
        #region MakeOrd Detail 2
        //문틀
        // Detail 1 조회
        private void Refresh_MakeOrdDet1_F(DataRowView _rowv)
        {
            string release_num = _rowv["release_num"].ToString();
            int iOcode = (int)_rowv["ocode"];

            Refresh_MakeOrdDet2_F(release_num, iOcode);
        }

        // Detail 2 조회
        private void Refresh_MakeOrdDet2_F(string _sRelease_num, int _iOcode)
        {
            // Same query as the door version but for belnenor_type 2. It does not touch
            // m_sReleaseNum.
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT d.*");
            sb.Append(" , p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.box_bcode1, p.packqty, p.bowlpackqty");
            sb.Append(" , p.unit, p.name as pname, p.norm as pnorm, a.ocode, c.comp_name, c.comp_alias");
            sb.AppendFormat(" FROM {0} AS d", DET_TABLE_NAME);
            sb.AppendFormat(" INNER JOIN sale_ord_m AS a ON d.midx = a.midx", MST_TABLE_NAME);
            sb.Append(" INNER JOIN product_m AS p ON d.pcode = p.code");
            sb.Append(" INNER JOIN customers AS c ON a.ccode = c.code");
            sb.AppendFormat(" WHERE d.release_num = '{0}'", _sRelease_num.Replace("'", "''"));
            sb.AppendFormat(" AND a.ocode = {0}", _iOcode);
            // 거래처조건
            if (fbCustomer.Code != string.Empty)
            {
                sb.AppendFormat(" AND a.ccode = {0} ", fbCustomer.GetCodeToInt());
            }
            sb.Append(" AND a.belnenor_type = 2");
            sb.Append(" ORDER BY a.ccode, d.midx, d.seq");
            string sQuery = sb.ToString();

            if (m_dtTable_Det_F != null)
            {
                m_dtTable_Det_F.Dispose();
            }
            m_dtTable_Det_F = GVar.Db.GetDataTable(sQuery, true, false);
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Det_F, "midx", "seq");
            dataGrid2_F.ItemsSource = m_dtTable_Det_F;
        }

        #endregion
        #region MakeOrd Detail 3
        //일반 완제품
        // Detail 1 조회
        private void Refresh_MakeOrdDet1_B(DataRowView _rowv)
        {
            string release_num = _rowv["release_num"].ToString();
            int iOcode = (int)_rowv["ocode"];

            Refresh_MakeOrdDet2_B(release_num, iOcode);
        }

        // Detail 2 조회
        private void Refresh_MakeOrdDet2_B(string _sRelease_num, int _iOcode)
        {
            // Same query for belnenor_type 0 lines. These have no parts grid, so selecting one
            // loads nothing further.
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT d.*");
            sb.Append(" , p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.box_bcode1, p.packqty, p.bowlpackqty");
            sb.Append(" , p.unit, p.name as pname, p.norm as pnorm, a.ocode, c.comp_name, c.comp_alias");
            sb.AppendFormat(" FROM {0} AS d", DET_TABLE_NAME);
            sb.AppendFormat(" INNER JOIN sale_ord_m AS a ON d.midx = a.midx", MST_TABLE_NAME);
            sb.Append(" INNER JOIN product_m AS p ON d.pcode = p.code");
            sb.Append(" INNER JOIN customers AS c ON a.ccode = c.code");
            sb.AppendFormat(" WHERE d.release_num = '{0}'", _sRelease_num.Replace("'", "''"));
            sb.AppendFormat(" AND a.ocode = {0}", _iOcode);
            // 거래처조건
            if (fbCustomer.Code != string.Empty)
            {
                sb.AppendFormat(" AND a.ccode = {0} ", fbCustomer.GetCodeToInt());
            }
            sb.Append(" AND a.belnenor_type = 0");
            sb.Append(" ORDER BY a.ccode, d.midx, d.seq");
            string sQuery = sb.ToString();

            if (m_dtTable_Det_B != null)
            {
                m_dtTable_Det_B.Dispose();
            }
            m_dtTable_Det_B = GVar.Db.GetDataTable(sQuery, true, false);
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Det_B, "midx", "seq");
            dataGrid2_B.ItemsSource = m_dtTable_Det_B;
        }
        #endregion

        // MakeOrd Detail 1 Item 선택시
        private void dataGrid2_D_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
        {
            // A change to no item leaves the parts grid as it is. A real row becomes m_dtRowDet_D,
            // the parent that every door parts query, new row and delete uses.
            if (e.NewItem == null)
            {
                return;
            }
            DataRowView rowv = e.NewItem as DataRowView;
            if (rowv == null)
            {
                return;
            }
            m_dtRowDet_D = rowv.Row;
            RefreshSheet_Raw_D();
        }
        // MakeOrd Detail 2 Item 선택시
        private void dataGrid2_F_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
        {
            // Frame counterpart: the current frame line becomes m_dtRowDet_F and its parts reload.
            if (e.NewItem == null)
            {
                return;
            }
            DataRowView rowv = e.NewItem as DataRowView;
            if (rowv == null)
            {
                return;
            }
            m_dtRowDet_F = rowv.Row;
            RefreshSheet_Raw_F();
        }
        #endregion
        #region MakeOrd Print

        private void PrintResultMain()
        {
            // Builds one report per selected master row, renders each one, and appends its pages
            // to a single combined report shown in a preview window. For example, three selected
            // releases become three reports whose pages follow each other in selection order.
            int count = 0;
            // The selection count is turned into a double for the progress dialog's total, and
            // back into an int to size the report array.
            double rcount = double.Parse(dataGrid1.SelectedItems.Count.ToString());
            XtraReport x_report_main = new XtraReport();
            XtraReport[] x_report = new XtraReport[int.Parse(rcount.ToString())];
            //작업진행바
            MjWpfForms.ProgressDialog progressdialog = new MjWpfForms.ProgressDialog();
            progressdialog.Show(Application.Current.MainWindow, "출고증 자료생성중..", rcount);

            foreach (DataRowView item in dataGrid1.SelectedItems)
            {
                DataRow row = item.Row;

                x_report[count] = new MakeOrdBelnenorRListReport(row["release_num"].ToString(), (int)row["ocode"]);
                // Each report is set to number its pages continuously, on A4, before it is
                // rendered.
                x_report[count].PrintingSystem.ContinuousPageNumbering = true;
                x_report[count].PaperKind = System.Drawing.Printing.PaperKind.A4;
                // CreateDocument builds the pages, so it has to run before Pages is read for
                // copying into the combined report.
                x_report[count].CreateDocument();
                x_report_main.Pages.AddRange(x_report[count].Pages);
                count = count + 1;
                progressdialog.Increase();
            }

            // ProgressDialog 강제 닫기
            progressdialog.Close();

            x_report_main.PrintingSystem.ContinuousPageNumbering = false;

            // The preview opens modally and maximised over this window, with open, save, document
            // map and send hidden.
            DocumentPreviewWindow preview = new DocumentPreviewWindow();
            preview.Owner = Window.GetWindow(this);
            MjXtraReportPreviewModel model = new MjXtraReportPreviewModel(x_report_main, preview);
            model.IsOpenButtonVisible = false;
            model.IsSaveButtonVisible = false;
            model.IsDocumentMapVisible = false;
            model.IsSendVisible = false;
            preview.Model = model;
            preview.WindowState = System.Windows.WindowState.Maximized;
            preview.ShowDialog();
        }
        #endregion
        #endregion
        #region 문짝 #region 문틀 출고증 목록(col3)

        //문짝
        // Raw Sheet 조회
        private void RefreshSheet_Raw_D()
        {
            // Clears the grid first, so a detail line that fails the checks below shows an empty
            // parts grid rather than the previous line's parts.
            if (m_dtTableRaw_D != null)
            {
                m_dtTableRaw_D.Clear();
            }

            if (m_dtRowDet_D == null)
            {
                return;
            }

            // A seq of 0 stops the load and leaves the parts grid empty.
            if (GMod.ConvertToInt(m_dtRowDet_D["seq"].ToString()) == 0)
            {
                return;
            }

            StringBuilder sb = new StringBuilder();
            sb.Clear();
            // Loads the parts stored for the current door line in wseq order, joined to product,
            // storehouse and office so the grid can show their names.
            sb.Append("SELECT a.*");
            sb.Append(" , p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.box_bcode1, p.packqty, p.bowlpackqty");
            sb.Append(" , p.unit, s.name AS sname, p.name as pname, p.norm as pnorm, o.comp_name AS oname");
            sb.AppendFormat(" FROM ((({0} AS a", RAW_TABLE_NAME);
            sb.Append(" INNER JOIN product_m AS p ON a.pcode = p.code)");
            sb.Append(" INNER JOIN storehouses AS s ON a.scode = s.code)");
            sb.Append(" INNER JOIN offices AS o ON a.ocode = o.code)");
            sb.AppendFormat(" WHERE a.midx = {0}", GMod.ConvertToInt(m_dtRowDet_D["midx"].ToString()));
            sb.AppendFormat(" AND a.seq = {0}", GMod.ConvertToInt(m_dtRowDet_D["seq"].ToString()));
            sb.Append(" ORDER BY a.wseq");
            string sQuery = sb.ToString();

            if (m_dtTableRaw_D != null)
            {
                m_dtTableRaw_D.Dispose();
            }
            m_dtTableRaw_D = GVar.Db.GetDataTable(sQuery, true, false);

            // A null result stops here before binding.
            if (m_dtTableRaw_D == null)
            {
                return;
            }
            // Keyed on wseq, the part's number within its detail line.
            GVar.Db.CreateTablePrimaryKey(m_dtTableRaw_D, "wseq");
            dataGrid3_D.ItemsSource = m_dtTableRaw_D;

            // When the query does not return lot_num, it is added as a display column. Its default
            // is the placeholder text that rows without lots show, and the lot button sits in this
            // column.
            if (m_dtTableRaw_D.Columns.IndexOf("lot_num") == -1)
            {
                DataColumn colcheck = new DataColumn("lot_num", typeof(string));
                colcheck.DefaultValue = "등록/보기";
                m_dtTableRaw_D.Columns.Add(colcheck);
            }

            // Lot text and the remarks summary are built only when the line already has parts.
            if (m_dtTableRaw_D != null && m_dtTableRaw_D.Rows.Count > 0)
            {
                RefreshSheetLotTotal_D();
                RefreshSheet_Raw_D_List();
            }

            // A blank entry row is appended and focused on pname so the user can type a product at
            // once. Delete treats this last row as the entry row, and the cell-change handler
            // treats Added rows as new input.
            if (m_dtRowDet_D["seq"].ToString() != "0")
            {
                AddNewRow_Raw_D();
                tableView3_D.MoveLastRow();
                dataGrid3_D.CurrentColumn = dataGrid3_D.Columns["pname"];
                dataGrid3_D.SelectItem(dataGrid3_D.View.FocusedRowHandle);
            }
        }

        //문짝
        // Raw Lot Group By Text 조회
        private void RefreshSheet_Raw_D_List()
        {
            // 텍스트 박스 초기화
            txtRemarks_Door.Text = "";

            string sQuery = string.Empty;   
            string sHeadRemarks = string.Empty;
            string sCntRemarks = string.Empty;
            int iRowNum = 0;
            DataTable dt = null;


            if (m_dtRowDet_D == null)
            {
                return;
            }

            if (GMod.ConvertToInt(m_dtRowDet_D["seq"].ToString()) == 0)
            {
                return;
            }

            // The union yields, for each part (wseq), one t_type 0 row per lot assigned to it, or
            // a single lot-less row if it has none. It adds one t_type 1 row with the quantity not
            // yet covered by lots when that remainder is positive. For example, part qty 10 with
            // lots of 3 and 4 gives rows with lot_qty 3 and 4, then a t_type 1 row with qty 3.
            sQuery = "SELECT";
            sQuery += " a.midx, a.seq, a.wseq, a.t_type,";
            sQuery += " a.comp_name, a.orddate, a.dealdate, a.pcode1, a.pcode2,";
            sQuery += " a.pname, a.pnorm, a.pcode1_w, a.pcode2_w,";
            sQuery += " a.pname_w, a.pnorm_w, a.qty, a.lot_num, a.lot_qty, a.lot_midx,";
            sQuery += " a.bm_dealdate";
            sQuery += " FROM(";

            // 1단계 발주된 내역;
            sQuery += " SELECT";
            sQuery += " w.midx, w.seq, w.wseq, 0 AS t_type,";
            sQuery += " c.comp_name, m.orddate, m.dealdate, p.code1 AS pcode1, p.code2 AS pcode2,";
            sQuery += " p.name AS pname, p.norm AS pnorm, pw.code1 AS pcode1_w, pw.code2 AS pcode2_w,";
            sQuery += " pw.name AS pname_w, pw.norm AS pnorm_w, w.qty, l.lot_num, l.qty AS lot_qty, l.lot_midx, bm.dealdate AS bm_dealdate";
            sQuery += " FROM sale_ord_m AS m";
            sQuery += " INNER JOIN sale_ord_d AS d ON m.midx = d.midx";
            sQuery += " INNER JOIN makeord_belnenor_w AS w ON d.midx = w.midx AND d.seq = w.seq";
            sQuery += " INNER JOIN product_m AS p ON d.pcode = p.code";
            sQuery += " INNER JOIN product_m AS pw ON w.pcode = pw.code";
            sQuery += " INNER JOIN customers AS c ON m.ccode = c.code";
            // Left joins keep parts that have no lot; those come back with null lot columns.
            sQuery += " LEFT JOIN makeord_belnenor_lot AS l ON w.midx = l.midx AND w.seq = l.seq AND w.wseq = l.wseq";
            sQuery += " LEFT JOIN lot_stock AS ls ON l.lot_midx = ls.midx";
            sQuery += " LEFT JOIN buy_m AS bm ON bm.midx = ls.link_key_mast";
            sQuery += " WHERE";
            sQuery = sQuery + " d.midx = " + GMod.ConvertToInt(m_dtRowDet_D["midx"].ToString()).ToString();
            sQuery = sQuery + " AND d.seq = " + GMod.ConvertToInt(m_dtRowDet_D["seq"].ToString()).ToString();
            sQuery += " UNION all";
            // 2단계 미발주된 내역;
            sQuery += " SELECT";
            sQuery += " a.midx, a.seq, a.wseq, a.t_type,";
            sQuery += " a.comp_name, a.orddate, a.dealdate, a.pcode1, a.pcode2,";
            sQuery += " a.pname, a.pnorm, a.pcode1_w, a.pcode2_w,";
            sQuery += " a.pname_w, a.pnorm_w, a.qty - a.lot_qty AS qty, a.lot_num, a.lot_qty, a.lot_midx,";
            sQuery += " a.bm_dealdate";
            sQuery += " FROM";
            sQuery += " (SELECT";
            sQuery += " w.midx, w.seq, w.wseq, 1 AS t_type,";
            sQuery += " c.comp_name, m.orddate, m.dealdate, p.code1 AS pcode1, p.code2 AS pcode2,";
            sQuery += " p.name AS pname, p.norm AS pnorm, pw.code1 AS pcode1_w, pw.code2 AS pcode2_w,";
            // Only lots reachable through lot_stock and buy_m count in sum(l.qty), because these
            // joins are inner.
            sQuery += " pw.name AS pname_w, pw.norm AS pnorm_w, w.qty, null AS lot_num, sum(l.qty) AS lot_qty, null as lot_midx,";
            sQuery += " null AS bm_dealdate";
            sQuery += " FROM sale_ord_m AS m";
            sQuery += " INNER JOIN sale_ord_d AS d ON m.midx = d.midx";
            sQuery += " INNER JOIN makeord_belnenor_w AS w ON d.midx = w.midx AND d.seq = w.seq";
            sQuery += " INNER JOIN product_m AS p ON d.pcode = p.code";
            sQuery += " INNER JOIN product_m AS pw ON w.pcode = pw.code";
            sQuery += " INNER JOIN customers AS c ON m.ccode = c.code";
            sQuery += " INNER JOIN makeord_belnenor_lot AS l ON w.midx = l.midx AND w.seq = l.seq AND w.wseq = l.wseq";
            sQuery += " INNER JOIN lot_stock AS ls ON l.lot_midx = ls.midx";
            sQuery += " INNER JOIN buy_m AS bm ON bm.midx = ls.link_key_mast";
            sQuery += " WHERE";
            sQuery = sQuery + " d.midx = " + GMod.ConvertToInt(m_dtRowDet_D["midx"].ToString()).ToString();
            sQuery = sQuery + " AND d.seq = " + GMod.ConvertToInt(m_dtRowDet_D["seq"].ToString()).ToString();
            sQuery += " GROUP BY";
            sQuery += " w.midx, w.seq, w.wseq, c.comp_name, m.orddate, m.dealdate,";
            sQuery += " p.code1, p.code2, p.name, p.norm, pw.code1, pw.code2, pw.name, pw.norm, w.qty";
            sQuery += " ) AS a";
            sQuery += " WHERE";
            // Parts whose lots cover their full quantity, or more, produce no remainder row.
            sQuery += " a.qty - a.lot_qty > 0) AS a";
            // 정렬조건
            sQuery += " ORDER BY a.midx, a.seq, a.wseq, a.t_type";

            // An empty or failed result leaves the remarks box blank, as cleared at the top.
            dt = GVar.Db.GetDataTable(sQuery, true, false);
            if (dt == null)
            {
                return;
            }

            if (dt.Rows.Count == 0)
            {
                return;
            }

            // Header lines come from the first row. Every row shares the same order, customer and
            // detail product because the query filters on a single detail line.
            sHeadRemarks = "거 래 처 : " + dt.Rows[0]["comp_name"].ToString() + "\n\n";
            sHeadRemarks = sHeadRemarks + "품목(품명) : " + dt.Rows[0]["pname"].ToString() + "\n\n";
            sHeadRemarks = sHeadRemarks + "규    격 : " + dt.Rows[0]["pnorm"].ToString() + "\n\n";
            sHeadRemarks = sHeadRemarks + "주문일자 : " + DateTime.Parse(dt.Rows[0]["orddate"].ToString()).ToString("yyyy-MM-dd");

            foreach (DataRow dr in dt.Rows)
            {
                iRowNum++;
                // t_type 1 rows print the remaining quantity. t_type 0 rows with a lot print lot
                // number, lot quantity and purchase deal date. t_type 0 rows without a lot print
                // the part's own quantity. Numbering runs across all rows in query order.
                if (dr["t_type"].ToString() == "1")
                {
                    sCntRemarks = sCntRemarks + iRowNum.ToString() + "." + dr["pname_w"].ToString() + " ( 수량:" + dr["qty"].ToString() + " ) / " + dr["pnorm_w"].ToString() + "\n\n";
                }
                else
                {
                    if (dr["lot_num"].ToString() != "")
                    {
                        sCntRemarks = sCntRemarks + iRowNum.ToString() + "." + dr["lot_num"].ToString() + " / " + dr["pname_w"].ToString() + " ( 수량:" + dr["lot_qty"].ToString() + " ) / " + dr["pnorm_w"].ToString() + " / " + DateTime.Parse(dr["bm_dealdate"].ToString()).ToString("yyyy-MM-dd") + "\n\n";
                    }
                    else
                    {
                        sCntRemarks = sCntRemarks + iRowNum.ToString() + "." + dr["pname_w"].ToString() + " ( 수량:" + dr["qty"].ToString() + " ) / " + dr["pnorm_w"].ToString() + "\n\n";
                    }

                }

            }
            // The box is filled only when at least one material line was listed.
            if (sCntRemarks != "")
            {
                txtRemarks_Door.Text = sHeadRemarks + "\n\n자재내역 : \n\n" + sCntRemarks;
            }
        }

        //문짝
        // Raw Lot 조회
        private void RefreshSheetLotTotal_D()
        {
            int i;
            string sQuery = string.Empty;
            string sSeq = string.Empty;
            string sRealLotNum = string.Empty;
            string sLotNum = string.Empty;
            DataTable dt;
            // Collects the seq values of the loaded parts as a comma list for the IN clause,
            // skipping a value whose text already appears in the list. The parts query filters on
            // one seq, so this is normally a single number.
            foreach (DataRow d in m_dtTableRaw_D.Rows)
            {
                if (sSeq == "")
                {
                    sSeq = d["seq"].ToString();
                }
                else if (!sSeq.Contains(d["seq"].ToString()))
                {
                    sSeq = sSeq + "," + d["seq"].ToString();
                }
            }
            if (sSeq == "")
            {
                return;
            }
            // Loads all lot rows for the line in one query, then matches them to parts in memory
            // instead of querying once per part.
            sQuery = "SELECT * FROM makeord_belnenor_lot AS a";
            sQuery += " WHERE";
            sQuery = sQuery + " a.midx  = " + GMod.ConvertToInt(m_dtRowDet_D["midx"].ToString()).ToString();
            sQuery = sQuery + " AND a.seq in (" + sSeq + ")";
            sQuery += " ORDER BY a.midx, a.seq, a.wseq, a.lot_num, a.lot_num_real";
            dt = GVar.Db.GetDataTable(sQuery, true, false);
            if (dt == null)
            {
                return;
            }

            if (dt.Rows.Count == 0)
            {
                return;
            }
            foreach (DataRow d in m_dtTableRaw_D.Rows)
            {
                // Lots for one part are matched on midx, seq and wseq and sorted by lot_num, then
                // lot_num_real. int.Parse turns each key into plain digits for the filter
                // expression.
                DataRow[] drs = dt.Select(" midx = " + int.Parse(d["midx"].ToString()).ToString() + " AND seq = " + int.Parse(d["seq"].ToString()).ToString() + " AND wseq = " + int.Parse(d["wseq"].ToString()).ToString(), "lot_num, lot_num_real");
                sLotNum = string.Empty;
                if (drs.Length != 0)
                {
                    for (i = 0; i < drs.Length; i++)
                    {
                        sRealLotNum = string.Empty;
                        // Each lot appears as lot_num_real followed by its quantity in brackets.
                        // The format adds thousands separators and up to four decimals, so 1234.5
                        // shows as 1,234.5 and 3 shows as 3. Several lots are joined with commas.
                        sRealLotNum = drs[i]["lot_num_real"].ToString() + "[" + string.Format("{0:#,##0.####}", drs[i]["qty"]) + "]";
                        if (sLotNum == "")
                        {
                            sLotNum = sRealLotNum;
                        }
                        else
                        {
                            sLotNum = sLotNum + "," + sRealLotNum;
                        }
                    }
                }
                if (sLotNum != "")
                {
                    d["lot_num"] = sLotNum;
                    // AcceptChanges stops this display-only text from leaving the loaded row
                    // marked as modified. Parts without lots keep the column's placeholder.
                    d.AcceptChanges();
                }
            }
        }

        //문짝
        // 행 추가
        private DataRow AddNewRow_Raw_D(int _insertPos = -1, DataRow _nRow = null)
        {
            // Creates a blank parts row for a door line and fills defaults: zero qty and price,
            // the office picked in the combo with its name, that office's first storehouse, the
            // lot placeholder, and the login user as creator and updater. The parent is the
            // focused door detail row unless one is passed in. With no focused detail row, nothing
            // is created and null is returned.
            DataRow rtnRow = null;
            int iOcode = int.Parse(cmbOffice.SelectedValue.ToString());
            string sOname = GetOfficeName(iOcode);
            int iScode;
            string sSname;
            iScode = StoreHousesTable.GetFirstData(GVar.Db, iOcode, out sSname);

            DataRow dr;
            if (_nRow == null)
            {
                int _listIndex = dataGrid2_D.View.FocusedRowHandle;
                if (_listIndex < 0)
                {
                    return null;
                }
                DataRowView rowv = dataGrid2_D.GetRow(_listIndex) as DataRowView;
                rtnRow = rowv.Row;  // 입력이 될 상위 디테일 행
            }
            else
            {
                rtnRow = _nRow;
            }
            // GetNewRow_Key3 creates the row in m_dtTableRaw_D at _insertPos; callers pass -1 when
            // the row belongs at the end. The shown code reads its KeyField3 as unsaved while it
            // is not positive.
            dr = m_dbRaw_D.GetNewRow_Key3(m_dtTableRaw_D, _insertPos);
            dr["midx"] = rtnRow["midx"];
            dr["seq"] = rtnRow["seq"];

            dr["unit"] = DBNull.Value;
            dr["qty"] = 0;
            dr["price"] = 0;
            dr["ocode"] = iOcode;
            dr["oname"] = sOname;
            dr["scode"] = iScode;
            dr["sname"] = sSname;
            dr["lot_num"] = "등록/보기";
            dr["data_creator"] = GVar.LoginUser.UserCode;
            dr["data_updater"] = GVar.LoginUser.UserCode;

            if (m_dtTableRaw_D.Rows.Count <= 1)
            {
                dr["ocode"] = iOcode;
                dr["oname"] = sOname;
                dr["scode"] = iScode;
                dr["sname"] = sSname;
            }

            // The row is already in the table, so callers may ignore the return value.
            return dr;
        }

        //문짝
        // 사업장명
        private string GetOfficeName(int _iOcode)
        {
            // Returns the office's comp_name by code through a scalar query. The code is an int,
            // so it goes into the SQL unquoted.
            string sQuery = string.Empty, sRtn = string.Empty;
            sQuery = "SELECT a.comp_name FROM offices AS a WHERE a.code = " + _iOcode.ToString();
            sRtn = GVar.Db.ExecuteScalar(sQuery, false);
            return sRtn;
        }

        //문짝
        // Raw Sheet - 셀 이동
        private void dataGrid3_D_CurrentColumnChanged(object sender, DevExpress.Xpf.Grid.CurrentColumnChangedEventArgs e)
        {
            // Nothing happens before the form is initialised.
            if (!this.IsInitialized)
            {
                return;
            }
            // Skipping applies only to moves made by Enter, either pressed now or flagged by the
            // grid. Mouse and arrow moves can still land on read-only columns.
            if (!System.Windows.Input.Keyboard.IsKeyDown(Key.Return) && !dataGrid3_D.IsEnterKeyPressed)
            {
                // 엔터키 입력이 아닐 때
                return;
            }
            // When Enter lands on a column the user cannot edit, the cursor moves on. The next
            // move raises this event again, so a run of read-only columns is passed over.
            if (!IsTabStopColumn_Raw_D(e.NewColumn.FieldName))
            {
                tableView3_D.MoveNextCell();
            }
        }

        // Raw 시트 - Tab Stop 인지
        private bool IsTabStopColumn_Raw_D(string _fieldName)
        {
            // A column counts as a tab stop unless it is missing or its AllowEditing is explicitly
            // False. Default and True both count.
            bool rtn = true;
            if (dataGrid3_D.Columns[_fieldName] == null)
            {
                return false;
            }
            if ((DevExpress.Utils.DefaultBoolean)dataGrid3_D.Columns[_fieldName].GetValue(DevExpress.Xpf.Grid.ColumnBase.AllowEditingProperty) ==
            DevExpress.Utils.DefaultBoolean.False)
            {
                rtn = false;
            }
            return rtn;
        }

        //문짝
        // Raw Sheet - Lot 버튼 클릭
        private void ButtonEditSettings_D_LotButtonClick(object sender, RoutedEventArgs e)
        {
            // Deferred through the dispatcher so the lot window opens only after the grid has
            // finished handling the button click.
            this.Dispatcher.BeginInvoke(new Action(LotButtonClick_D), null);
        }

        //문짝
        // Raw Sheet - Lot 버튼 클릭
        private void LotButtonClick_D()
        {
            // Works on the focused parts row. A wseq of 0 shows the enter-product-first message,
            // and no lot window opens.
            int iFocusedRowHandle = tableView3_D.FocusedRowHandle;
            DataRow dr = (dataGrid3_D.GetRow(iFocusedRowHandle) as DataRowView).Row;
            int iSeq = 0;
            int iWseq = 0;
            iSeq = int.Parse(dr["seq"].ToString());
            iWseq = int.Parse(dr["wseq"].ToString());
            if (iWseq == 0)
            {
                MessageBox.Show("상품을 먼저 입력하여 주십시오.", "확인");
                return;
            }
            // The lot window works on this part's midx, seq and wseq. On OK, the row's lot text
            // and the remarks box are rebuilt from the database.
            LotNumBelnenorOutWindow itemWin = new LotNumBelnenorOutWindow(int.Parse(dr["midx"].ToString()), iSeq, iWseq);
            itemWin.Owner = this.Owner;

            bool? promt = itemWin.ShowDialog();
            if (promt == true)
            {
                RefreshSheetLotRow_D(dr);
                RefreshSheet_Raw_D_List();
            }

            // After the dialog closes, if the lot column is editable and the row has a product,
            // the Enter flag is raised and the cursor moves on, as if Enter had been pressed in
            // that cell.
            if (IsTabStopColumn_Raw_D("lot_num"))
            {
                if (dataGrid3_D.GetCellValue(dataGrid3_D.View.FocusedRowHandle, "pname").ToString() != string.Empty)
                {
                    this.dataGrid3_D.IsEnterKeyPressed = true;
                    tableView3_D.MoveNextCell();
                }
            }
        }

        //문짝
        // Lot 초기화
        private void RefreshSheetLotRow_D(DataRow _nRow)
        {
            // Rebuilds one part's lot text from makeord_belnenor_lot in the same name[qty] comma
            // format as RefreshSheetLotTotal_D. No lots, or a failed query, puts the placeholder
            // back. Every path ends in AcceptChanges so the text change is not left as a pending
            // edit.
            int i;
            string sQuery = string.Empty;
            string sLotNum = string.Empty;
            string sLotTxt = string.Empty;
            DataTable dt;


            sQuery = "SELECT * FROM makeord_belnenor_lot AS a";
            sQuery += " WHERE";
            // Keys are taken from the row's own values, which are numbers read from the parts
            // table.
            sQuery = sQuery + " a.midx = " + _nRow["midx"].ToString();
            sQuery = sQuery + " AND a.seq = " + _nRow["seq"].ToString();
            sQuery = sQuery + " AND a.wseq = " + _nRow["wseq"].ToString();
            sQuery += " ORDER BY a.midx, a.seq, a.wseq, a.lot_num, a.lot_num_real";
            dt = GVar.Db.GetDataTable(sQuery, true, false);
            if (dt == null)
            {
                _nRow["lot_num"] = "등록/보기";
                _nRow.AcceptChanges();
                return;
            }

            // A part whose lots were all removed returns to the placeholder here.
            if (dt.Rows.Count == 0)
            {
                _nRow["lot_num"] = "등록/보기";
                _nRow.AcceptChanges();
                return;
            }
            for (i = 0; i < dt.Rows.Count; i++)
            {
                sLotTxt = string.Empty;
                sLotTxt = dt.Rows[i]["lot_num_real"].ToString() + "[" + string.Format("{0:#,##0.####}", dt.Rows[i]["qty"]) + "]";
                if (sLotNum == "")
                {
                    sLotNum = sLotTxt;
                }
                else
                {
                    sLotNum = sLotNum + "," + sLotTxt;
                }
            }
            if (sLotNum != "")
            {
                _nRow["lot_num"] = sLotNum;
                _nRow.AcceptChanges();
                return;
            }
            _nRow["lot_num"] = "등록/보기";
            _nRow.AcceptChanges();
        }

        //문짝
        // Raw Sheet - 셀 버튼 클릭
        private void ButtonEditSettings2_D_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(CellButtonClick2_D), null);
        }

        //문짝
        // Raw Sheet - 셀 버튼 클릭
        private void CellButtonClick2_D()
        {
            // Clears the active cell editor and reopens it, leaving an empty editor on the same
            // cell.
            if (dataGrid3_D.View.ActiveEditor == null)
            {
                return;
            }

            // An empty editor first gets 1, so that the following assignment of an empty string is
            // a real value change rather than a repeat of the same value.
            if (dataGrid3_D.View.ActiveEditor.EditValue.ToString() == string.Empty)
            {
                dataGrid3_D.View.ActiveEditor.EditValue = 1;
            }

            dataGrid3_D.View.ActiveEditor.EditValue = string.Empty;
            dataGrid3_D.View.CloseEditor();
            dataGrid3_D.View.ShowEditor();
        }

        //문짝
        // 키다운-엔터키 입력
        private void tableView3_D_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Acts only on Enter while a cell editor is open.
            if (e.Key != Key.Return)
            {
                return;
            }
            if (dataGrid3_D.View.ActiveEditor == null)
            {
                return;
            }

            // pname, oname and sname are the columns whose Validate handlers open a find window.
            string[] columnChk = { "pname", "oname", "sname" };

            if (!columnChk.Contains(dataGrid3_D.CurrentColumn.FieldName))
            {
                return;
            }

            string col1 = string.Empty;
            string col2 = string.Empty;

            if (dataGrid3_D.GetFocusedValue() != null)
            {
                col1 = dataGrid3_D.GetFocusedValue().ToString();
            }

            if (dataGrid3_D.View.ActiveEditor != null &&
                dataGrid3_D.View.ActiveEditor.EditValue != null)
            {
                col2 = dataGrid3_D.View.ActiveEditor.EditValue.ToString();
            }

            // When both the stored value and the editor text are empty, the editor value is set to
            // 1 and back to empty so it registers as edited. Committing then goes through the
            // column's Validate handler, so Enter on an empty cell still opens the find window
            // with an empty search.
            if (col1 == string.Empty && col2 == string.Empty)
            {
                dataGrid3_D.View.ActiveEditor.EditValue = 1;
                dataGrid3_D.View.ActiveEditor.EditValue = string.Empty;
            }
        }

        //문짝
        // Raw Sheet - 셀에 입력
        private void tableView3_D_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            if (e.OldValue == e.Value)
            {
                return;
            }
            if (m_isReadOnlyAuth)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04008, "");
                return;
            }

           
            // The grid's row handle is turned into a list index to reach the matching DataRow in
            // m_dtTableRaw_D.
            int _listIndex = dataGrid3_D.GetListIndexByRowHandle(e.RowHandle);
            DataRow dr = m_dtTableRaw_D.Rows[_listIndex];

            // An Added row is a new entry row. It needs input rights, and only a pname change is
            // accepted; any other column is set back to its old value.
            if (dr.RowState == DataRowState.Added)
            {
                if (!GVar.Auth.CheckAuth(m_cfgForm.GetID(), AuthorityType.INPUT, false, true, true))
                {
                    dr[e.Column.FieldName] = e.OldValue;
                    return;
                }

                if (e.Column.FieldName != "pname")
                {
                    dr[e.Column.FieldName] = e.OldValue;
                    return;
                }

                // Saves the products picked in the last search, one per row. Each pass inserts
                // nRow and refreshes its lot text. It then adds a row: at the end when the saved
                // row was last, otherwise right after it while products remain. Finally it fills
                // the last row with the next product. Example with three products on the last row:
                // save, add, fill product 2, save, add, fill product 3, save, add, stop. A blank
                // entry row remains at the end.
                int iInsertCnt = 0;
                int iListInsertCnt = 0;
                DataRow nRow = dr;
                // A failed insert ends the loop at once, and later picked products are not saved.
                while (m_dbRaw_D.InsertRow(nRow, nRow,true))
                {
                    RefreshSheetLotRow_D(nRow);
                    iInsertCnt++;
                    if (_listIndex == m_dtTableRaw_D.Rows.Count - 1)
                    {
                        AddNewRow_Raw_D(-1);
                    }
                    else
                    {
                        // When the edit was not on the last row, a new row goes in at _listIndex +
                        // 1 only while more products remain.
                        if (iListInsertCnt < m_prodFindedTable.Rows.Count - 1)
                        {
                            AddNewRow_Raw_D(_listIndex + 1);
                        }
                    }
                    iListInsertCnt++;
                    if (iListInsertCnt >= m_prodFindedTable.Rows.Count)
                    {
                        break;
                    }

                    // The next product goes into the table's last row. When the saved row was at
                    // the end, that is the row just added.
                    _listIndex = m_dtTableRaw_D.Rows.Count - 1;
                    nRow = m_dtTableRaw_D.Rows[_listIndex];
                    InputProduct_Raw_D(_listIndex, m_prodFindedTable.Rows[iListInsertCnt], false);
                }

                // The remarks summary is rebuilt once, after all inserts.
                RefreshSheet_Raw_D_List();
                return;
            }
            // 수정
            if (!GVar.Auth.CheckAuth(m_cfgForm.GetID(), AuthorityType.EDIT, false, true, true))
            {
                // Without edit rights, every pending change to the row is rolled back.
                dr.RejectChanges();
                return;
            }

            // Changing the office resets the storehouse to that office's first one.
            // GridColumn3_D_Oname_Validate wrote the new ocode before this event fired.
            if (e.Column.FieldName == "oname")
            {
                int iScode = 0;
                string sSname = string.Empty;
                string f = "sname";
                string c = "scode";

                iScode = StoreHousesTable.GetFirstData(GVar.Db, (int.Parse(dataGrid3_D.GetCellValue(e.RowHandle, "ocode").ToString())), out sSname);
                m_dtTableRaw_D.Rows[dataGrid3_D.GetListIndexByRowHandle(e.RowHandle)][c] = iScode;
                m_dtTableRaw_D.Rows[dataGrid3_D.GetListIndexByRowHandle(e.RowHandle)][f] = sSname;
            }

            // Records the quantity before the edit: the old cell value when the edited column is
            // named qty, otherwise the row's current qty.
            m_dOldQty_2 = 0;
            if (e.Column.Name == "qty")
            {
                m_dOldQty_2 = double.Parse(e.OldValue.ToString());
            }
            else
            {
                m_dOldQty_2 = (double)dr["qty"];
            }
            //디테일 컬럼 변경 필드가 1개인 경우에 DataRowchange 에서 Dr.EndEdit()로 처리
            //즉 Unchanged 상태가 될 때 Proposed 상태를 만들어 주는 역할
            if (dr.RowState == DataRowState.Unchanged && dr.HasVersion(DataRowVersion.Proposed))
            {
                // An Unchanged row that still holds a Proposed version is inside an open edit.
                // EndEdit commits it so the row becomes Modified and can be saved.
                dr.EndEdit();
            }
            // A failed update rolls the row back to its last accepted values.
            if (!UpdateDetail_Raw_D(dr, e.Column.FieldName, _listIndex))
            {
                dr.RejectChanges();
            }
        }

        //문짝
        // Raw Sheet 상품 입력
        private bool InputProduct_Raw_D(int _listindex, DataRow _prodFindedRow, bool _isActiveEditor)
        {
            // Copies a found product into parts row _listindex: name, norm, unit, code, and
            // buyprice as the price. Quantity comes from the found row only for unsaved rows; a
            // saved row keeps its own qty.
            double dBuyPrice = 0; ;
            DataRow dr = m_dtTableRaw_D.Rows[_listindex];
            double dOldQty = (double)dr["qty"];
            // A positive KeyField3 marks a row already saved to the parts table.
            bool isAutoAdded = ((int)dr[m_dbRaw_D.KeyField3]) > 0;	// 저장된 행
            int iOcode = (int)m_dtRowMast["ocode"]; // 출고처
            int iCcode = fbCustomer.GetCodeToInt();

            int iUninb = (int)_prodFindedRow["code"]; // 상품코드
            double dQty;

            if (isAutoAdded)
            {
                dQty = (double)dr["qty"]; // 기존값
            }
            else
            {
                dQty = System.Convert.ToDouble(_prodFindedRow["qty"]);
            }
            //품명
            if (_isActiveEditor)
            {
                dataGrid3_D.View.ActiveEditor.EditValue = _prodFindedRow["name"];
            }
            else
            {
                dr["pname"] = _prodFindedRow["name"];
            }

            //규격
            dr["pnorm"] = _prodFindedRow["norm"];

            //단위
            dr["unit"] = _prodFindedRow["unit"];

            // 상품코드
            dr["pcode"] = _prodFindedRow["code"];

            // 가격
            dBuyPrice = (double)_prodFindedRow["buyprice"];
            // buyprice is cast to double, so the found table must hold it as a double.
            dr["price"] = dBuyPrice;

            // Unsaved rows take the quantity offered by the search result; saved rows keep theirs.
            if (!isAutoAdded)
            {
                dr["qty"] = dQty;
            }
            return true;
        }

        //문짝
        // Raw Sheet 수정
        private bool UpdateDetail_Raw_D(DataRow _dtRow, string _fieldName, int _listindex)
        {
            // Stamps the updater, saves the row and, on success, refreshes its lot text and the
            // remarks box. It returns false in read-only mode or when the save fails, and the
            // caller then rolls the row back.
            if (m_isReadOnlyAuth)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04008, "");
                return false;
            }
            // data_updater is set before UpdateRow so the saved row records the login user.
            _dtRow["data_updater"] = GVar.LoginUser.UserCode;

            if (!m_dbRaw_D.UpdateRow(_dtRow, _dtRow, false))
            {
                return false;
            }
            RefreshSheetLotRow_D(_dtRow);
            RefreshSheet_Raw_D_List();
            return true;
        }

        //문짝
        // Raw Sheet - 상품 Validate 이벤트
        private void GridColumn3_D_Pname_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            // Runs when a pname cell is committed. The typed text seeds a product search that can
            // return several rows, stored in m_prodFindedTable for the cell-change handler. Both
            // search windows get the same sales, customer, master office and login storehouse
            // filters.
            DataRowView rowv = e.Row as DataRowView;
            int _listindex = dataGrid3_D.GetListIndexByRowHandle(e.RowHandle);
            int iProductRowCount = m_dtTableRaw_D.Rows.Count;

            // A PC-level setting chooses the informal search window over the full one. It is read
            // as a bool each time, defaulting to False.
            if ((bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False"))) == false)
            {
                ProductFindWindow.Params param = new ProductFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                param.IsAllowProdAddNew = false;
                param.Ccode = fbCustomer.GetCodeToInt();
                param.BizMode = BizMode.SALE;
                param.IsShowSetData = false;
                param.Ocode = (int)m_dtRowMast["ocode"];
                param.Scode = GVar.LoginUser.StoreHouseCode;
                IFindBox findBox = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(findBox, param, Window.GetWindow(this));
            }
            else
            {
                ProductInformalFindWindow.Params param = new ProductInformalFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                param.IsAllowProdAddNew = false;
                param.Ccode = fbCustomer.GetCodeToInt();
                param.BizMode = BizMode.SALE;
                param.IsShowSetData = false;
                param.Ocode = (int)m_dtRowMast["ocode"];
                param.Scode = GVar.LoginUser.StoreHouseCode;
                IFindBox findBox = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(findBox, param, Window.GetWindow(this));
            }

            // The door line's own product cannot be added as its part. Choosing it shows a
            // message, cancels the edit, and keeps the cursor in place when Enter was used.
            if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 0)
            {
                if (m_prodFindedTable.Rows[0]["code"].ToString() == m_dtRowDet_D["pcode"].ToString())
                {
                    MessageBox.Show(Properties.Resources.Str08234, Properties.Resources.Str01055);
                    dataGrid3_D.View.HideEditor();
                    if (dataGrid3_D.IsEnterKeyPressed == true)
                    {
                        dataGrid3_D.StayCurrentCell(e);
                    }
                    return;
                }
                // Only the first found product goes in here. The cell-change handler saves it and
                // places the rest.
                InputProduct_Raw_D(_listindex, m_prodFindedTable.Rows[0], true);
            }
            else
            {
                // A cancelled or empty search cancels the edit. After Enter, the cursor stays on
                // the cell.
                dataGrid3_D.View.HideEditor();
                if (dataGrid3_D.IsEnterKeyPressed == true)
                {
                    dataGrid3_D.StayCurrentCell(e);
                }
            }
        }

        //문짝
        // Raw Sheet - 창고 Validate 이벤트
        private void GridColumn3_D_Oname_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            // Office search seeded with the typed text. The chosen office's code goes into the
            // row's ocode and its name into the editor. The resulting oname change then resets the
            // storehouse in the cell-change handler.
            FindWindowParamsBase param = new OfficesFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            IFindBox findBox = new OfficesTable.DataFind();

            // The pattern match both checks that a DataRow came back and names it; anything else
            // counts as cancel.
            if (TableBase.ShowFindWindow(findBox, param, Window.GetWindow(this)) is DataRow OfficesFindedRow)
            {
                int _listindex = dataGrid3_D.GetListIndexByRowHandle(e.RowHandle);
                m_dtTableRaw_D.Rows[_listindex]["ocode"] = OfficesFindedRow["code"];
                dataGrid3_D.View.ActiveEditor.EditValue = OfficesFindedRow["comp_name"];
            }
            else
            {
                dataGrid3_D.View.HideEditor();
                if (dataGrid3_D.IsEnterKeyPressed == true)
                {
                    dataGrid3_D.StayCurrentCell(e);
                }
            }
        }

        //문짝
        // Raw Sheet - 장소 Validate 이벤트
        private void GridColumn3_D_Sname_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            // Storehouse search limited to the row's current office. The chosen code goes into
            // scode and its name into the editor.
            StoreHousesFindWindow.Params param = new StoreHousesFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            // ocode is read from the row rather than the combo, so an office chosen in the oname
            // cell narrows this search.
            param.Ocode = (int)m_dtTableRaw_D.Rows[dataGrid3_D.GetListIndexByRowHandle(e.RowHandle)]["ocode"];
            IFindBox findBox = new StoreHousesTable.DataFind();

            if (TableBase.ShowFindWindow(findBox, param, Window.GetWindow(this)) is DataRow storeHousesfindedRow)
            {
                int _listindex = dataGrid3_D.GetListIndexByRowHandle(e.RowHandle);
                m_dtTableRaw_D.Rows[_listindex]["scode"] = storeHousesfindedRow["code"];
                dataGrid3_D.View.ActiveEditor.EditValue = storeHousesfindedRow["name"];
            }
            else
            {
                dataGrid3_D.View.HideEditor();
                if (dataGrid3_D.IsEnterKeyPressed == true)
                {
                    dataGrid3_D.StayCurrentCell(e);
                }
            }
        }

        //문짝
        // 삭제 버튼
        private void btnDel_Raw_D_Click(object sender, RoutedEventArgs e)
        {
            if (m_dtTableRaw_D == null)
            {
                return;
            }
            if (m_dtTableRaw_D.Rows.Count == 0)
            {
                return;
            }

            // The success message and remarks rebuild follow only when at least one saved part was
            // deleted.
            if (DeleteDetail_Raw_D() > 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false);
                RefreshSheet_Raw_D_List();
            }
        }

        //문짝
        // 여러 개 행 삭제
        private int DeleteDetail_Raw_D(bool _isAllDelete = false)
        {
            // Deletes the selected parts, or all of them with _isAllDelete, and returns how many
            // were deleted from the database. It needs delete rights, a loaded door list and more
            // than one parts row, because the last row is treated as the entry row.
            if (!GVar.Auth.CheckAuth(m_cfgForm.GetID(), AuthorityType.DEL, false, true, true))
            {
                return 0;
            }
            // With only the entry row present there is nothing saved to delete, so it returns 0
            // without a message.
            if (!(m_dtTable_Det_D.Rows.Count > 0 && m_dtTableRaw_D.Rows.Count > 1))
            {
                return 0;
            }
            // If nothing is selected, the focused row is selected for this delete. _resetSelected
            // makes the early exits clear that temporary selection.
            bool _resetSelected = false;
            if (!_isAllDelete)
            {
                if (dataGrid3_D.SelectedItems.Count == 0)
                {
                    dataGrid3_D.SelectItem(tableView3_D.FocusedRowHandle);
                    _resetSelected = true;
                }
            }
            else
            {
                dataGrid3_D.SelectAll();
                _resetSelected = true;
            }

            // 마지막 행 제외
            int iRowHandle_Last = dataGrid3_D.GetRowHandleByListIndex(m_dtTableRaw_D.Rows.Count - 1);

            // A single selection of the entry row is refused with a message.
            if (dataGrid3_D.SelectedItems.Count == 1)
            {
                // 신규입력 행이 선택 됬을 때 삭제 안됨
                if (dataGrid3_D.GetSelectedRowHandles()[0] == iRowHandle_Last)
                {
                    MsgBox.ShowInformation(Properties.Resources.MSG_DEL_LAST_ROW);
                    if (_resetSelected)
                    {
                        dataGrid3_D.UnselectAll();
                    }
                    return 0;
                }
                // 확정된 행이 아닐시에 삭제
                int iSeq = (int)(dataGrid3_D.SelectedItems[0] as DataRowView)[m_dbRaw_D.KeyField3];
                // A single unsaved row (negative key) is only removed from the table and counts as
                // zero deletions, so no success message follows.
                if (iSeq < 0)
                {
                    GVar.Db.DataRowDelete(m_dtTableRaw_D, iSeq);
                    return 0;
                }
            }

            // The entry row is removed from a larger selection before the confirmation message
            // takes the count.
            dataGrid3_D.UnselectItem(iRowHandle_Last);

            string sTitle;
            string sMsg;

            // The confirmation shows the selected count for a normal delete and a delete-all
            // message otherwise. No leaves the rows untouched.
            if (!_isAllDelete)
            {
                sTitle = Properties.Resources.Str02600;
                sMsg = string.Format(Properties.Resources.Str04025, Properties.Resources.MSG_DEL_YN, dataGrid3_D.SelectedItems.Count);
            }
            else
            {
                sTitle = Properties.Resources.Str00003;
                sMsg = string.Format("{0}", Properties.Resources.MSG_DEL_ALL_YN);
            }

            if (MsgBox.ShowYesNo(sMsg, sTitle) == MessageBoxResult.No)
            {
                if (_resetSelected)
                {
                    dataGrid3_D.UnselectAll();
                }
                return 0;
            }

            // DB Delete

            string[] midx = new string[dataGrid3_D.SelectedItems.Count];
            // Keys are copied out first because removing rows changes SelectedItems. The array
            // named midx holds KeyField3 values and iSeqs holds KeyField2 values.
            string[] iSeqs = new string[dataGrid3_D.SelectedItems.Count];

            int k = 0;
            foreach (DataRowView rowv in dataGrid3_D.SelectedItems)
            {
                midx[k] = rowv[m_dbRaw_D.KeyField3].ToString();
                iSeqs[k] = rowv[m_dbRaw_D.KeyField2].ToString();
                k++;
            }
            int iDeleteCount = 0;
            for (int j = 0; j < midx.Length; j++)
            {
                // Each DeleteRow gets the door line's midx plus the part's two key values. The
                // first failure stops the loop and returns the count so far; earlier deletions
                // stay.
                if (!m_dbRaw_D.DeleteRow(m_dtRowDet_D["midx"].ToString(), iSeqs[j], midx[j], false))
                {
                    return iDeleteCount;
                }
                iDeleteCount++;
                // A deleted part also leaves the local table, found by its KeyField3 value.
                GVar.Db.DataRowDelete(m_dtTableRaw_D, midx[j]);
            }
            return iDeleteCount;
        }
        #endregion

        #region 문짝 #region 문틀 출고증 목록(col3)

        //문틀
        // Raw Sheet 조회
        private void RefreshSheet_Raw_F()
        {
            // Frame counterpart of RefreshSheet_Raw_D: the same query, placeholder column and
            // entry row, driven by m_dtRowDet_F and bound to dataGrid3_F.
            if (m_dtTableRaw_F != null)
            {
                m_dtTableRaw_F.Clear();
            }

            if (m_dtRowDet_F == null)
            {
                return;
            }

            if (GMod.ConvertToInt(m_dtRowDet_F["seq"].ToString()) == 0)
            {
                return;
            }

            StringBuilder sb = new StringBuilder();
            sb.Clear();
            sb.Append("SELECT a.*");
            sb.Append(" , p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.box_bcode1, p.packqty, p.bowlpackqty");
            sb.Append(" , p.unit, s.name AS sname, p.name as pname, p.norm as pnorm, o.comp_name AS oname");
            sb.AppendFormat(" FROM ((({0} AS a", RAW_TABLE_NAME);
            sb.Append(" INNER JOIN product_m AS p ON a.pcode = p.code)");
            sb.Append(" INNER JOIN storehouses AS s ON a.scode = s.code)");
            sb.Append(" INNER JOIN offices AS o ON a.ocode = o.code)");
            sb.AppendFormat(" WHERE a.midx = {0}", GMod.ConvertToInt(m_dtRowDet_F["midx"].ToString()));
            sb.AppendFormat(" AND a.seq = {0}", GMod.ConvertToInt(m_dtRowDet_F["seq"].ToString()));
            sb.Append(" ORDER BY a.wseq");
            string sQuery = sb.ToString();

            if (m_dtTableRaw_F != null)
            {
                m_dtTableRaw_F.Dispose();
            }

            m_dtTableRaw_F = GVar.Db.GetDataTable(sQuery, true, false);

            if (m_dtTableRaw_F == null)
            {
                return;
            }
            GVar.Db.CreateTablePrimaryKey(m_dtTableRaw_F, "wseq");
            dataGrid3_F.ItemsSource = m_dtTableRaw_F;

            if (m_dtTableRaw_F.Columns.IndexOf("lot_num") == -1)
            {
                DataColumn colcheck = new DataColumn("lot_num", typeof(string));
                colcheck.DefaultValue = "등록/보기";
                m_dtTableRaw_F.Columns.Add(colcheck);
            }

            if (m_dtTableRaw_F != null && m_dtTableRaw_F.Rows.Count > 0)
            {
                RefreshSheetLotTotal_F();
                RefreshSheet_Raw_F_List();
            }

            // As on the door side, a blank entry row is appended and focused on pname.
            if (m_dtRowDet_F["seq"].ToString() != "0")
            {
                AddNewRow_Raw_F();
                tableView3_F.MoveLastRow();
                dataGrid3_F.CurrentColumn = dataGrid3_F.Columns["pname"];
                dataGrid3_F.SelectItem(dataGrid3_F.View.FocusedRowHandle);
            }
        }

        //문틀
        // Raw Lot Group By Text 조회
        private void RefreshSheet_Raw_F_List()
        {
            // 문틀 자재내역 구하기
            // 텍스트 박스 초기화
            txtRemarks_Frame.Text = "";

            // Frame counterpart of RefreshSheet_Raw_D_List. It writes the header and material
            // lines into txtRemarks_Frame.
            string sQuery = string.Empty;
            string sHeadRemarks = string.Empty;
            string sCntRemarks = string.Empty;
            int iRowNum = 0;
            DataTable dt = null;


            if (m_dtRowDet_F == null)
            {
                return;
            }

            if (GMod.ConvertToInt(m_dtRowDet_F["seq"].ToString()) == 0)
            {
                return;
            }

            // Same union of lot rows and remainder rows as the door version, filtered on the frame
            // line's midx and seq.
            sQuery = "SELECT";
            sQuery += " a.midx, a.seq, a.wseq, a.t_type,";
            sQuery += " a.comp_name, a.orddate, a.dealdate, a.pcode1, a.pcode2,";
            sQuery += " a.pname, a.pnorm, a.pcode1_w, a.pcode2_w,";
            sQuery += " a.pname_w, a.pnorm_w, a.qty, a.lot_num, a.lot_qty, a.lot_midx,";
            sQuery += " a.bm_dealdate";
            sQuery += " FROM(";

            // 1단계 발주된 내역;
            sQuery += " SELECT";
            sQuery += " w.midx, w.seq, w.wseq, 0 AS t_type,";
            sQuery += " c.comp_name, m.orddate, m.dealdate, p.code1 AS pcode1, p.code2 AS pcode2,";
            sQuery += " p.name AS pname, p.norm AS pnorm, pw.code1 AS pcode1_w, pw.code2 AS pcode2_w,";
            sQuery += " pw.name AS pname_w, pw.norm AS pnorm_w, w.qty, l.lot_num, l.qty AS lot_qty, l.lot_midx, bm.dealdate AS bm_dealdate";
            sQuery += " FROM sale_ord_m AS m";
            sQuery += " INNER JOIN sale_ord_d AS d ON m.midx = d.midx";
            sQuery += " INNER JOIN makeord_belnenor_w AS w ON d.midx = w.midx AND d.seq = w.seq";
            sQuery += " INNER JOIN product_m AS p ON d.pcode = p.code";
            sQuery += " INNER JOIN product_m AS pw ON w.pcode = pw.code";
            sQuery += " INNER JOIN customers AS c ON m.ccode = c.code";
            sQuery += " LEFT JOIN makeord_belnenor_lot AS l ON w.midx = l.midx AND w.seq = l.seq AND w.wseq = l.wseq";
            sQuery += " LEFT JOIN lot_stock AS ls ON l.lot_midx = ls.midx";
            sQuery += " LEFT JOIN buy_m AS bm ON bm.midx = ls.link_key_mast";
            sQuery += " WHERE";
            sQuery = sQuery + " d.midx = " + GMod.ConvertToInt(m_dtRowDet_F["midx"].ToString()).ToString();
            sQuery = sQuery + " AND d.seq = " + GMod.ConvertToInt(m_dtRowDet_F["seq"].ToString()).ToString();
            sQuery += " UNION all";
            // 2단계 미발주된 내역;
            sQuery += " SELECT";
            sQuery += " a.midx, a.seq, a.wseq, a.t_type,";
            sQuery += " a.comp_name, a.orddate, a.dealdate, a.pcode1, a.pcode2,";
            sQuery += " a.pname, a.pnorm, a.pcode1_w, a.pcode2_w,";
            sQuery += " a.pname_w, a.pnorm_w, a.qty - a.lot_qty AS qty, a.lot_num, a.lot_qty, a.lot_midx,";
            sQuery += " a.bm_dealdate";
            sQuery += " FROM";
            sQuery += " (SELECT";
            sQuery += " w.midx, w.seq, w.wseq, 1 AS t_type,";
            sQuery += " c.comp_name, m.orddate, m.dealdate, p.code1 AS pcode1, p.code2 AS pcode2,";
            sQuery += " p.name AS pname, p.norm AS pnorm, pw.code1 AS pcode1_w, pw.code2 AS pcode2_w,";
            sQuery += " pw.name AS pname_w, pw.norm AS pnorm_w, w.qty, null AS lot_num, sum(l.qty) AS lot_qty, null as lot_midx,";
            sQuery += " null AS bm_dealdate";
            sQuery += " FROM sale_ord_m AS m";
            sQuery += " INNER JOIN sale_ord_d AS d ON m.midx = d.midx";
            sQuery += " INNER JOIN makeord_belnenor_w AS w ON d.midx = w.midx AND d.seq = w.seq";
            sQuery += " INNER JOIN product_m AS p ON d.pcode = p.code";
            sQuery += " INNER JOIN product_m AS pw ON w.pcode = pw.code";
            sQuery += " INNER JOIN customers AS c ON m.ccode = c.code";
            sQuery += " INNER JOIN makeord_belnenor_lot AS l ON w.midx = l.midx AND w.seq = l.seq AND w.wseq = l.wseq";
            sQuery += " INNER JOIN lot_stock AS ls ON l.lot_midx = ls.midx";
            sQuery += " INNER JOIN buy_m AS bm ON bm.midx = ls.link_key_mast";
            sQuery += " WHERE";
            sQuery = sQuery + " d.midx = " + GMod.ConvertToInt(m_dtRowDet_F["midx"].ToString()).ToString();
            sQuery = sQuery + " AND d.seq = " + GMod.ConvertToInt(m_dtRowDet_F["seq"].ToString()).ToString();
            sQuery += " GROUP BY";
            sQuery += " w.midx, w.seq, w.wseq, c.comp_name, m.orddate, m.dealdate,";
            sQuery += " p.code1, p.code2, p.name, p.norm, pw.code1, pw.code2, pw.name, pw.norm, w.qty";
            sQuery += " ) AS a";
            sQuery += " WHERE";
            sQuery += " a.qty - a.lot_qty > 0) AS a";
            // 정렬조건
            sQuery += " ORDER BY a.midx, a.seq, a.wseq, a.t_type";

            dt = GVar.Db.GetDataTable(sQuery, true, false);
            if (dt == null)
            {
                return;
            }

            if (dt.Rows.Count == 0)
            {
                return;
            }

            // The header uses the first row's customer, detail product, norm and order date.
            sHeadRemarks = "거 래 처 : " + dt.Rows[0]["comp_name"].ToString() + "\n\n";
            sHeadRemarks = sHeadRemarks + "품목(품명) : " + dt.Rows[0]["pname"].ToString() + "\n\n";
            sHeadRemarks = sHeadRemarks + "규    격 : " + dt.Rows[0]["pnorm"].ToString() + "\n\n";
            sHeadRemarks = sHeadRemarks + "주문일자 : " + DateTime.Parse(dt.Rows[0]["orddate"].ToString()).ToString("yyyy-MM-dd");

            foreach (DataRow dr in dt.Rows)
            {
                iRowNum++;
                if (dr["t_type"].ToString() == "1")
                {
                    sCntRemarks = sCntRemarks + iRowNum.ToString() + "." + dr["pname_w"].ToString() + " ( 수량:" + dr["qty"].ToString() + " ) / " + dr["pnorm_w"].ToString() + "\n\n";
                }
                else
                {
                    if (dr["lot_num"].ToString() != "")
                    {
                        sCntRemarks = sCntRemarks + iRowNum.ToString() + "." + dr["lot_num"].ToString() + " / " + dr["pname_w"].ToString() + " ( 수량:" + dr["lot_qty"].ToString() + " ) / " + dr["pnorm_w"].ToString() + " / " + DateTime.Parse(dr["bm_dealdate"].ToString()).ToString("yyyy-MM-dd") + "\n\n";
                    }
                    else
                    {
                        sCntRemarks = sCntRemarks + iRowNum.ToString() + "." + dr["pname_w"].ToString() + " ( 수량:" + dr["qty"].ToString() + " ) / " + dr["pnorm_w"].ToString() + "\n\n";
                    }

                }

            }
            if (sCntRemarks != "")
            {
                txtRemarks_Frame.Text = sHeadRemarks + "\n\n자재내역 : \n\n" + sCntRemarks;
            }
        }

        //문틀
        // Raw Lot 조회
        private void RefreshSheetLotTotal_F()
        {
            // Frame version of RefreshSheetLotTotal_D. It writes name[qty] lot text into the
            // m_dtTableRaw_F rows and accepts the change.
            int i;
            string sQuery = string.Empty;
            string sSeq = string.Empty;
            string sRealLotNum = string.Empty;
            string sLotNum = string.Empty;
            DataTable dt;
            foreach (DataRow d in m_dtTableRaw_F.Rows)
            {
                if (sSeq == "")
                {
                    sSeq = d["seq"].ToString();
                }
                else if (!sSeq.Contains(d["seq"].ToString()))
                {
                    sSeq = sSeq + "," + d["seq"].ToString();
                }
            }
            if (sSeq == "")
            {
                return;
            }
            sQuery = "SELECT * FROM makeord_belnenor_lot AS a";
            sQuery += " WHERE";
            sQuery = sQuery + " a.midx  = " + GMod.ConvertToInt(m_dtRowDet_F["midx"].ToString()).ToString();
            sQuery = sQuery + " AND a.seq in (" + sSeq + ")";
            sQuery += " ORDER BY a.midx, a.seq, a.wseq, a.lot_num, a.lot_num_real";
            dt = GVar.Db.GetDataTable(sQuery, true, false);
            if (dt == null)
            {
                return;
            }

            if (dt.Rows.Count == 0)
            {
                return;
            }
            foreach (DataRow d in m_dtTableRaw_F.Rows)
            {
                DataRow[] drs = dt.Select(" midx = " + int.Parse(d["midx"].ToString()).ToString() + " AND seq = " + int.Parse(d["seq"].ToString()).ToString() + " AND wseq = " + int.Parse(d["wseq"].ToString()).ToString(), "lot_num, lot_num_real");
                sLotNum = string.Empty;
                if (drs.Length != 0)
                {
                    for (i = 0; i < drs.Length; i++)
                    {
                        sRealLotNum = string.Empty;
                        sRealLotNum = drs[i]["lot_num_real"].ToString() + "[" + string.Format("{0:#,##0.####}", drs[i]["qty"]) + "]";
                        if (sLotNum == "")
                        {
                            sLotNum = sRealLotNum;
                        }
                        else
                        {
                            sLotNum = sLotNum + "," + sRealLotNum;
                        }
                    }
                }
                if (sLotNum != "")
                {
                    d["lot_num"] = sLotNum;
                    d.AcceptChanges();
                }
            }
        }

        //문틀
        // Raw Sheet - 셀 이동
        private void dataGrid3_F_CurrentColumnChanged(object sender, DevExpress.Xpf.Grid.CurrentColumnChangedEventArgs e)
        {
            // Same Enter-only skipping of read-only columns as the door parts grid.
            if (!this.IsInitialized)
            {
                return;
            }
            if (!System.Windows.Input.Keyboard.IsKeyDown(Key.Return) && !dataGrid3_F.IsEnterKeyPressed)
            {
                // 엔터키 입력이 아닐 때
                return;
            }
            if (!IsTabStopColumn_Raw_F(e.NewColumn.FieldName))
            {
                tableView3_F.MoveNextCell();
                      
            }
        }

        // Raw 시트 - Tab Stop 인지
        private bool IsTabStopColumn_Raw_F(string _fieldName)
        {
            // Same tab-stop rule as the door grid: a column is a stop unless it is missing or
            // AllowEditing is False.
            bool rtn = true;
            if (dataGrid3_F.Columns[_fieldName] == null)
            {
                return false;
            }
            if ((DevExpress.Utils.DefaultBoolean)dataGrid3_F.Columns[_fieldName].GetValue(DevExpress.Xpf.Grid.ColumnBase.AllowEditingProperty) ==
            DevExpress.Utils.DefaultBoolean.False)
            {
                rtn = false;
            }
            return rtn;
        }

        //문틀
        // Raw Sheet - Lot 버튼 클릭
        private void ButtonEditSettings_F_LotButtonClick(object sender, RoutedEventArgs e)
        {
            // Deferred so the lot window opens after the grid finishes the click.
            this.Dispatcher.BeginInvoke(new Action(LotButtonClick_F), null);
        }

        //문틀
        // Raw Sheet - Lot 버튼 클릭
        private void LotButtonClick_F()
        {
            // Frame lot flow. It needs a part with a wseq, opens the same lot window, then
            // rebuilds that row's lot text and the frame remarks on OK.
            int iFocusedRowHandle = tableView3_F.FocusedRowHandle;
            DataRow dr = (dataGrid3_F.GetRow(iFocusedRowHandle) as DataRowView).Row;
            int iSeq = 0;
            int iWseq = 0;
            iSeq = int.Parse(dr["seq"].ToString());
            iWseq = int.Parse(dr["wseq"].ToString());
            if (iWseq == 0)
            {
                MessageBox.Show("상품을 먼저 입력하여 주십시오.", "확인");
                return;
            }
            LotNumBelnenorOutWindow itemWin = new LotNumBelnenorOutWindow(int.Parse(dr["midx"].ToString()), iSeq, iWseq);
            itemWin.Owner = this.Owner;

            bool? promt = itemWin.ShowDialog();
            if (promt == true)
            {
                RefreshSheetLotRow_F(dr);
                RefreshSheet_Raw_F_List();
            }

            if (IsTabStopColumn_Raw_F("lot_num"))
            { 
                if (dataGrid3_F.GetCellValue(dataGrid3_F.View.FocusedRowHandle, "pname").ToString() != string.Empty)
                {
                    this.dataGrid3_F.IsEnterKeyPressed = true;
                    tableView3_F.MoveNextCell();
                }
            }
        }

        //문틀
        // Lot 초기화
        private void RefreshSheetLotRow_F(DataRow _nRow)
        {
            // Frame copy of RefreshSheetLotRow_D, with the same placeholder fallback and
            // AcceptChanges on every path.
            int i;
            string sQuery = string.Empty;
            string sRealLotNum = string.Empty;
            string sLotNum = string.Empty;
            string sLotTxt = string.Empty;
            DataTable dt;


            sQuery = "SELECT * FROM makeord_belnenor_lot AS a";
            sQuery += " WHERE";
            sQuery = sQuery + " a.midx = " + _nRow["midx"].ToString();
            sQuery = sQuery + " AND a.seq = " + _nRow["seq"].ToString();
            sQuery = sQuery + " AND a.wseq = " + _nRow["wseq"].ToString();
            sQuery += " ORDER BY a.midx, a.seq, a.wseq, a.lot_num, a.lot_num_real";
            dt = GVar.Db.GetDataTable(sQuery, true, false);
            if (dt == null)
            {
                _nRow["lot_num"] = "등록/보기";
                _nRow.AcceptChanges();
                return;
            }

            if (dt.Rows.Count == 0)
            {
                _nRow["lot_num"] = "등록/보기";
                _nRow.AcceptChanges();
                return;
            }
            for (i = 0; i < dt.Rows.Count; i++)
            {
                sLotTxt = string.Empty;
                sLotTxt = dt.Rows[i]["lot_num_real"].ToString() + "[" + string.Format("{0:#,##0.####}", dt.Rows[i]["qty"]) + "]";
                if (sLotNum == "")
                {
                    sLotNum = sLotTxt;
                }
                else
                {
                    sLotNum = sLotNum + "," + sLotTxt;
                }
            }
            if (sLotNum != "")
            {
                _nRow["lot_num"] = sLotNum;
                _nRow.AcceptChanges();
                return;
            }
            _nRow["lot_num"] = "등록/보기";
            _nRow.AcceptChanges();
        }

        //문틀
        // Raw Sheet - 셀 버튼 클릭
        private void ButtonEditSettings2_F_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(CellButtonClick2_F), null);
        }

        //문틀
        // Raw Sheet - 셀 버튼 클릭
        private void CellButtonClick2_F()
        {
            // Frame copy of CellButtonClick2_D: an empty editor goes to 1 and back to empty, then
            // the editor is closed and reopened.
            if (dataGrid3_F.View.ActiveEditor == null)
            {
                return;
            }

            if (dataGrid3_F.View.ActiveEditor.EditValue.ToString() == string.Empty)
            {
                dataGrid3_F.View.ActiveEditor.EditValue = 1;
            }

            dataGrid3_F.View.ActiveEditor.EditValue = string.Empty;
            dataGrid3_F.View.CloseEditor();
            dataGrid3_F.View.ShowEditor();
        }

        //문틀
        // 삭제 버튼
        private void btnDel_Raw_F_Click(object sender, RoutedEventArgs e)
        {
            if (m_dtTableRaw_F == null)
            {
                return;
            }
            if (m_dtTableRaw_F.Rows.Count == 0)
            {
                return;
            }

            // Frame delete reports success and rebuilds the frame remarks only when a saved part
            // was removed.
            if (DeleteDetail_Raw_F() > 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false);
                RefreshSheet_Raw_F_List();
            }
        }

        //문틀
        // 키다운-엔터키 입력
        private void tableView3_F_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Frame copy of the door Enter handling, so Enter on an empty pname, oname or sname
            // cell still reaches the find window.
            if (e.Key != Key.Return)
            {
                return;
            }

            if (dataGrid3_F.View.ActiveEditor == null)
            {
                return;
            }

            string[] columnChk = { "pname", "oname", "sname" };

            if (!columnChk.Contains(dataGrid3_F.CurrentColumn.FieldName))
            {
                return;
            }

            string col1 = string.Empty;
            string col2 = string.Empty;

            if (dataGrid3_F.GetFocusedValue() != null)
            {
                col1 = dataGrid3_F.GetFocusedValue().ToString();
            }

            if (dataGrid3_F.View.ActiveEditor != null &&
                dataGrid3_F.View.ActiveEditor.EditValue != null)
            {
                col2 = dataGrid3_F.View.ActiveEditor.EditValue.ToString();
            }

            if (col1 == string.Empty && col2 == string.Empty)
            {
                dataGrid3_F.View.ActiveEditor.EditValue = 1;
                dataGrid3_F.View.ActiveEditor.EditValue = string.Empty;
            }
        }

        //문틀
        // Raw Sheet - 셀에 입력
        private void tableView3_F_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            // Frame copy of tableView3_D_CellValueChanged. The m_prodFindedTable it reads comes
            // from GridColumn3_F_Pname_Validate, which runs before this event.
            if (e.OldValue == e.Value)
            {
                return;
            }
            if (m_isReadOnlyAuth)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04008, "");
                return;
            }
            int _listIndex = dataGrid3_F.GetListIndexByRowHandle(e.RowHandle);
            DataRow dr = m_dtTableRaw_F.Rows[_listIndex];

            if (dr.RowState == DataRowState.Added)
            {
                if (!GVar.Auth.CheckAuth(m_cfgForm.GetID(), AuthorityType.INPUT, false, true, true))
                {
                    dr[e.Column.FieldName] = e.OldValue;
                    return;
                }

                if (e.Column.FieldName != "pname")
                {
                    dr[e.Column.FieldName] = e.OldValue;
                    return;
                }

                int iInsertCnt = 0;
                int iListInsertCnt = 0;
                DataRow nRow = dr;
                // Same insert loop as the door side: save, add a row, fill the next product. A
                // failed insert stops it.
                while (m_dbRaw_F.InsertRow(nRow, nRow,true))
                {
                    RefreshSheetLotRow_F(nRow);
                    iInsertCnt++;
                    if (_listIndex == m_dtTableRaw_F.Rows.Count - 1)
                    {
                        AddNewRow_Raw_F(-1);
                    }
                    else
                    {
                        if (iListInsertCnt < m_prodFindedTable.Rows.Count - 1)
                        {
                            AddNewRow_Raw_F(_listIndex + 1);
                        }
                    }
                    iListInsertCnt++;
                    if (iListInsertCnt >= m_prodFindedTable.Rows.Count)
                    {
                        break;
                    }

                    _listIndex = m_dtTableRaw_F.Rows.Count - 1;
                    nRow = m_dtTableRaw_F.Rows[_listIndex];
                    InputProduct_Raw_F(_listIndex, m_prodFindedTable.Rows[iListInsertCnt], false);
                }

                RefreshSheet_Raw_F_List();
                return;
            }
            // 수정
            if (!GVar.Auth.CheckAuth(m_cfgForm.GetID(), AuthorityType.EDIT, false, true, true))
            {
                dr.RejectChanges();
                return;
            }

            // An office change resets the storehouse to the new office's first one.
            if (e.Column.FieldName == "oname")
            {
                int iScode = 0;
                string sSname = string.Empty;
                string f = "sname";
                string c = "scode";

                iScode = StoreHousesTable.GetFirstData(GVar.Db, (int.Parse(dataGrid3_F.GetCellValue(e.RowHandle, "ocode").ToString())), out sSname);
                m_dtTableRaw_F.Rows[dataGrid3_F.GetListIndexByRowHandle(e.RowHandle)][c] = iScode;
                m_dtTableRaw_F.Rows[dataGrid3_F.GetListIndexByRowHandle(e.RowHandle)][f] = sSname;
            }

            // Records the quantity before the edit, as on the door side.
            m_dOldQty_2 = 0;
            if (e.Column.Name == "qty")
            {
                m_dOldQty_2 = double.Parse(e.OldValue.ToString());
            }
            else
            {
                m_dOldQty_2 = (double)dr["qty"];
            }
            //디테일 컬럼 변경 필드가 1개인 경우에 DataRowchange 에서 Dr.EndEdit()로 처리
            //즉 Unchanged 상태가 될 때 Proposed 상태를 만들어 주는 역할
            if (dr.RowState == DataRowState.Unchanged && dr.HasVersion(DataRowVersion.Proposed))
            {
                dr.EndEdit();
            }
            int iSeq = fbCustomer.GetCodeToInt();
            if (!UpdateDetail_Raw_F(dr, e.Column.FieldName, _listIndex))
            {
                dr.RejectChanges();
            }
        }

        //문틀
        // 행 추가
        private DataRow AddNewRow_Raw_F(int _insertPos = -1, DataRow _nRow = null)
        {
            // Frame version of AddNewRow_Raw_D. The parent comes from the focused dataGrid2_F row,
            // and the row is created through m_dbRaw_F.
            DataRow rtnRow = null;
            int iOcode = int.Parse(cmbOffice.SelectedValue.ToString());
            string sOname = GetOfficeName(iOcode);
            int iScode;
            string sSname;
            iScode = StoreHousesTable.GetFirstData(GVar.Db, iOcode, out sSname);

            DataRow dr;
            if (_nRow == null)
            {
                int _listIndex = dataGrid2_F.View.FocusedRowHandle;
                if (_listIndex < 0)
                {
                    return null;
                }
                DataRowView rowv = dataGrid2_F.GetRow(_listIndex) as DataRowView;
                rtnRow = rowv.Row;  // 입력이 될 상위 디테일 행
            }
            else
            {
                rtnRow = _nRow;
            }
            dr = m_dbRaw_F.GetNewRow_Key3(m_dtTableRaw_F, _insertPos);
            dr["midx"] = rtnRow["midx"];
            dr["seq"] = rtnRow["seq"];

            dr["unit"] = DBNull.Value;
            dr["qty"] = 0;
            dr["price"] = 0;
            dr["ocode"] = iOcode;
            dr["oname"] = sOname;
            dr["scode"] = iScode;
            dr["sname"] = sSname;
            dr["lot_num"] = "등록/보기";
            dr["data_creator"] = GVar.LoginUser.UserCode;
            dr["data_updater"] = GVar.LoginUser.UserCode;

            if (m_dtTableRaw_F.Rows.Count <= 1)
            {
                dr["ocode"] = iOcode;
                dr["oname"] = sOname;
                dr["scode"] = iScode;
                dr["sname"] = sSname;
            }

            return dr;
        }
        //문틀
        // Raw Sheet 수정
        private bool UpdateDetail_Raw_F(DataRow _dtRow, string _fieldName, int _listindex)
        {
            // Frame version of UpdateDetail_Raw_D: stamp the updater, save, then refresh the lot
            // text and frame remarks.
            if (m_isReadOnlyAuth)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04008, "");
                return false;
            }
            _dtRow["data_updater"] = GVar.LoginUser.UserCode;

            if (!m_dbRaw_F.UpdateRow(_dtRow, _dtRow, false))
            {
                return false;
            }
            RefreshSheetLotRow_F(_dtRow);
            RefreshSheet_Raw_F_List();
            return true;
        }
        //문틀
        // Raw Sheet - 상품 Validate 이벤트
        private void GridColumn3_F_Pname_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            // Frame product search with the same filters as the door side. A match on the frame
            // line's own pcode is refused.
            DataRowView rowv = e.Row as DataRowView;
            int _listindex = dataGrid3_F.GetListIndexByRowHandle(e.RowHandle);
            int iProductRowCount = m_dtTableRaw_F.Rows.Count;

            if ((bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False"))) == false)
            {
                ProductFindWindow.Params param = new ProductFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                param.IsAllowProdAddNew = false;
                param.Ccode = fbCustomer.GetCodeToInt();
                param.BizMode = BizMode.SALE;
                param.IsShowSetData = false;
                param.Ocode = (int)m_dtRowMast["ocode"];
                param.Scode = GVar.LoginUser.StoreHouseCode;
                IFindBox findBox = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(findBox, param, Window.GetWindow(this));
            }
            else
            {
                ProductInformalFindWindow.Params param = new ProductInformalFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                param.IsAllowProdAddNew = false;
                param.Ccode = fbCustomer.GetCodeToInt();
                param.BizMode = BizMode.SALE;
                param.IsShowSetData = false;
                param.Ocode = (int)m_dtRowMast["ocode"];
                param.Scode = GVar.LoginUser.StoreHouseCode;
                IFindBox findBox = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(findBox, param, Window.GetWindow(this));
            }

            if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 0)
            {
                if (m_prodFindedTable.Rows[0]["code"].ToString() == m_dtRowDet_F["pcode"].ToString())
                {
                    MessageBox.Show(Properties.Resources.Str08234, Properties.Resources.Str01055);
                    dataGrid3_F.View.HideEditor();
                    if (dataGrid3_F.IsEnterKeyPressed == true)
                    {
                        dataGrid3_F.StayCurrentCell(e);
                    }
                    return;
                }
                InputProduct_Raw_F(_listindex, m_prodFindedTable.Rows[0], true);
            }
            else
            {
                dataGrid3_F.View.HideEditor();
                if (dataGrid3_F.IsEnterKeyPressed == true)
                {
                    dataGrid3_F.StayCurrentCell(e);
                }
            }
        }
        //문틀
        // Raw Sheet - 창고 Validate 이벤트
        private void GridColumn3_F_Oname_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            // Office search for the frame parts grid; the chosen code goes into ocode and the name
            // into the editor.
            FindWindowParamsBase param = new OfficesFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            IFindBox findBox = new OfficesTable.DataFind();

            if (TableBase.ShowFindWindow(findBox, param, Window.GetWindow(this)) is DataRow OfficesFindedRow)
            {
                int _listindex = dataGrid3_F.GetListIndexByRowHandle(e.RowHandle);
                m_dtTableRaw_F.Rows[_listindex]["ocode"] = OfficesFindedRow["code"];
                dataGrid3_F.View.ActiveEditor.EditValue = OfficesFindedRow["comp_name"];
            }
            else
            {
                dataGrid3_F.View.HideEditor();
                if (dataGrid3_F.IsEnterKeyPressed == true)
                {
                    dataGrid3_F.StayCurrentCell(e);
                }
            }
        }
        //문틀
        // Raw Sheet - 장소 Validate 이벤트
        private void GridColumn3_F_Sname_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            // Storehouse search limited to the frame row's office.
            StoreHousesFindWindow.Params param = new StoreHousesFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            param.Ocode = (int)m_dtTableRaw_F.Rows[dataGrid3_F.GetListIndexByRowHandle(e.RowHandle)]["ocode"];
            IFindBox findBox = new StoreHousesTable.DataFind();

            if (TableBase.ShowFindWindow(findBox, param, Window.GetWindow(this)) is DataRow storeHousesfindedRow)
            {
                int _listindex = dataGrid3_F.GetListIndexByRowHandle(e.RowHandle);
                m_dtTableRaw_F.Rows[_listindex]["scode"] = storeHousesfindedRow["code"];
                dataGrid3_F.View.ActiveEditor.EditValue = storeHousesfindedRow["name"];
            }
            else
            {
                dataGrid3_F.View.HideEditor();
                if (dataGrid3_F.IsEnterKeyPressed == true)
                {
                    dataGrid3_F.StayCurrentCell(e);
                }
            }
        }

        //문틀
        // Raw Sheet 상품 입력
        private bool InputProduct_Raw_F(int _listindex, DataRow _prodFindedRow, bool _isActiveEditor)
        {
            // Frame version of InputProduct_Raw_D. A saved row keeps its qty, and an unsaved one
            // takes the search result's qty.
            double dBuyPrice = 0; ;
            DataRow dr = m_dtTableRaw_F.Rows[_listindex];
            double dOldQty = (double)dr["qty"];
            bool isAutoAdded = ((int)dr[m_dbRaw_F.KeyField3]) > 0;	// 저장된 행
            int iOcode = (int)m_dtRowMast["ocode"]; // 출고처
            int iCcode = fbCustomer.GetCodeToInt();
            int iUninb = (int)_prodFindedRow["code"]; // 상품코드
            double dQty;

            if (isAutoAdded)
            {
                dQty = (double)dr["qty"]; // 기존값
            }
            else
            {
                dQty = System.Convert.ToDouble(_prodFindedRow["qty"]);
            }
            //품명
            if (_isActiveEditor)
            {
                dataGrid3_F.View.ActiveEditor.EditValue = _prodFindedRow["name"];
            }
            else
            {
                dr["pname"] = _prodFindedRow["name"];
            }

            //규격
            dr["pnorm"] = _prodFindedRow["norm"];

            //단위
            dr["unit"] = _prodFindedRow["unit"];

            // 상품코드
            dr["pcode"] = _prodFindedRow["code"];

            // 가격
            dBuyPrice = (double)_prodFindedRow["buyprice"];
            dr["price"] = dBuyPrice;

            if (!isAutoAdded)
            {
                dr["qty"] = dQty;
            }
            return true;
        }

        // 문틀
        // 여러 개 행 삭제
        private int DeleteDetail_Raw_F(bool _isAllDelete = false)
        {
            // Frame delete with the same rules as DeleteDetail_Raw_D: the last entry row is
            // excluded, a single unsaved row is removed locally, and the loop stops on the first
            // failed DeleteRow.
            if (!GVar.Auth.CheckAuth(m_cfgForm.GetID(), AuthorityType.DEL, false, true, true))
            {
                return 0;
            }

            if (!(m_dtTable_Det_F.Rows.Count > 0 && m_dtTableRaw_F.Rows.Count > 1))
            {
                return 0;
            }

            bool _resetSelected = false;
            if (!_isAllDelete)
            {
                if (dataGrid3_F.SelectedItems.Count == 0)
                {
                    dataGrid3_F.SelectItem(tableView3_F.FocusedRowHandle);
                    _resetSelected = true;
                }
            }
            else
            {
                dataGrid3_F.SelectAll();
                _resetSelected = true;
            }

            // 마지막 행 제외
            int iRowHandle_Last = dataGrid3_F.GetRowHandleByListIndex(m_dtTableRaw_F.Rows.Count - 1);

            if (dataGrid3_F.SelectedItems.Count == 1)
            {
                // 신규입력 행이 선택 됬을 때 삭제 안됨
                if (dataGrid3_F.GetSelectedRowHandles()[0] == iRowHandle_Last)
                {
                    MsgBox.ShowInformation(Properties.Resources.MSG_DEL_LAST_ROW);
                    if (_resetSelected)
                    {
                        dataGrid3_F.UnselectAll();
                    }
                    return 0;
                }
                // 확정된 행이 아닐시에 삭제
                int iSeq = (int)(dataGrid3_F.SelectedItems[0] as DataRowView)[m_dbRaw_F.KeyField3];
                if (iSeq < 0)
                {
                    GVar.Db.DataRowDelete(m_dtTableRaw_F, iSeq);
                    return 0;
                }
            }

            // The entry row is removed from the selection before the count is shown.
            dataGrid3_F.UnselectItem(iRowHandle_Last);

            string sTitle;
            string sMsg;

            if (!_isAllDelete)
            {
                sTitle = Properties.Resources.Str02600;
                sMsg = string.Format(Properties.Resources.Str04025, Properties.Resources.MSG_DEL_YN, dataGrid3_F.SelectedItems.Count);
            }
            else
            {
                sTitle = Properties.Resources.Str00003;
                sMsg = string.Format("{0}", Properties.Resources.MSG_DEL_ALL_YN);
            }

            if (MsgBox.ShowYesNo(sMsg, sTitle) == MessageBoxResult.No)
            {
                if (_resetSelected)
                {
                    dataGrid3_F.UnselectAll();
                }
                return 0;
            }

            // DB Delete

            string[] midx = new string[dataGrid3_F.SelectedItems.Count];
            string[] iSeqs = new string[dataGrid3_F.SelectedItems.Count];

            int k = 0;
            foreach (DataRowView rowv in dataGrid3_F.SelectedItems)
            {
                midx[k] = rowv[m_dbRaw_F.KeyField3].ToString();
                iSeqs[k] = rowv[m_dbRaw_F.KeyField2].ToString();
                k++;
            }
            int iDeleteCount = 0;
            for (int j = 0; j < midx.Length; j++)
            {
                if (!m_dbRaw_F.DeleteRow(m_dtRowDet_F["midx"].ToString(), iSeqs[j], midx[j], false))
                {
                    return iDeleteCount;
                }
                iDeleteCount++;
                GVar.Db.DataRowDelete(m_dtTableRaw_F, midx[j]);
            }
            return iDeleteCount;
        }
        #endregion

        #region 부자재 소요자재 및 출고(col2)
        // 출고 취소 버튼 클릭
        private void btnDelAll_Click(object sender, RoutedEventArgs e)
        {
            // Cancels the release for the selected lines in each of the three detail grids. Each
            // group with a selection has its lines' release_num cleared and the lines removed from
            // its grid. Door and frame groups also have their parts view cleared. When any line
            // was cancelled, the master row is removed if its release has no lines left.
            bool bDoorDel = false;
            bool bFrameDel = false;
            bool bBasicDel = false;
            int iCnt_Door = 0;
            int iCnt_Frame = 0;
            int iCnt_Basic = 0;
            if (!ReleaseDelValid(out bDoorDel, out bFrameDel, out bBasicDel))
            {
                return;
            }
            if (bDoorDel)
            {
                this.Cursor = System.Windows.Input.Cursors.Wait;
                iCnt_Door = DelReleaseDoor();
                this.Cursor = System.Windows.Input.Cursors.Arrow;
                if (iCnt_Door > 0)
                {
                    txtRemarks_Door.Text = "";
                    if (m_dtTableRaw_D != null)
                    {
                        m_dtTableRaw_D.Clear();
                    }
                    dataGrid2_D.View.Focus();
                }
            }

            if (bFrameDel)
            {
                this.Cursor = System.Windows.Input.Cursors.Wait;
                iCnt_Frame = DelReleaseFrame();
                this.Cursor = System.Windows.Input.Cursors.Arrow;
                if (iCnt_Frame > 0)
                {
                    txtRemarks_Frame.Text = "";
                    if (m_dtTableRaw_F != null)
                    {
                        m_dtTableRaw_F.Clear();
                    }
                    dataGrid2_F.View.Focus();
                }
            }

            if (bBasicDel)
            {
                this.Cursor = System.Windows.Input.Cursors.Wait;
                iCnt_Basic = DelReleaseBasic();
                this.Cursor = System.Windows.Input.Cursors.Arrow;
                if (iCnt_Basic > 0)
                {
                    txtRemarks_Frame.Text = "";
                    if (m_dtTableRaw_B != null)
                    {
                        m_dtTableRaw_B.Clear();
                    }
                    dataGrid2_B.View.Focus();
                }
            }

            // One message is shown when at least one group cancelled any line.
            if (iCnt_Door > 0 || iCnt_Frame > 0 || iCnt_Basic > 0)
            {
                if (m_dtRowMast != null)
                {
                    // Checks whether the release still has lines in this office, which decides if
                    // the master row stays.
                    SetMainGridDetAfter(m_dtRowMast["release_num"].ToString(), (int)m_dtRowMast["ocode"]);
                }
                FloatMsg.Show("[출고증] 취소처리가 완료되었습니다.", this, false);
            }
        }

        // 출고증 취소자료 유효성
        private bool ReleaseDelValid(out bool bDoorDel, out bool bFrameDel, out bool bBasicDel)
        {
            // Sets one flag per detail grid that is loaded and has a selection. Returns true when
            // at least one flag is set; otherwise it shows a message and returns false.
            bool bResult = false;
            bDoorDel = false;
            bFrameDel = false;
            bBasicDel = false;
            if (m_dtTable_Det_D == null)
            {
                bDoorDel = false;
            }
            if (m_dtTable_Det_D != null)
            {
                if (dataGrid2_D.SelectedItems.Count == 0)
                {
                    bDoorDel = false;
                }
                if (dataGrid2_D.SelectedItems.Count > 0)
                {
                    bDoorDel = true;
                }
            }
            if (m_dtTable_Det_F == null)
            {
                bFrameDel = false;
            }
            if (m_dtTable_Det_F != null)
            {
                if (dataGrid2_F.SelectedItems.Count == 0)
                {
                    bFrameDel = false;
                }
                if (dataGrid2_F.SelectedItems.Count > 0)
                {
                    bFrameDel = true;
                }
            }
            if (m_dtTable_Det_B == null)
            {
                bBasicDel = false;
            }
            if (m_dtTable_Det_B != null)
            {
                if (dataGrid2_B.SelectedItems.Count == 0)
                {
                    bBasicDel = false;
                }
                if (dataGrid2_B.SelectedItems.Count > 0)
                {
                    bBasicDel = true;
                }
            }
            if (!bDoorDel && !bFrameDel && !bBasicDel)
            {
                MessageBox.Show("[출고증]취소 처리할 자료를 선택하여 주십시오.", Properties.Resources.Str01055);
            }
            if (bDoorDel || bFrameDel || bBasicDel)
            {
                bResult = true;
            }
            return bResult;
        }

        // 문짝 출고증 취소
        private int DelReleaseDoor()
        {
            // Cancels each selected door line in turn. The array named declarationList1 holds midx
            // values and launitprice holds seq values, both read before any row is removed.
            double rcount = double.Parse(dataGrid2_D.SelectedItems.Count.ToString());
            int[] declarationList1 = new int[dataGrid2_D.SelectedItems.Count];
            int[] launitprice = new int[dataGrid2_D.SelectedItems.Count];
            int k = -1;
            foreach (DataRowView rowv in dataGrid2_D.SelectedItems)
            {
                k += 1;
                declarationList1[k] = (int)rowv["midx"];
                launitprice[k] = (int)rowv["seq"];
            }
            MjWpfForms.ProgressDialog progdlg = null;
            // A progress dialog is shown only when more than one line is being cancelled.
            if (launitprice.Length > 1)
            {
                progdlg = new MjWpfForms.ProgressDialog();
                progdlg.Show(this.Owner, "[문짝]출고증 취소중...", launitprice.Length);
            }

            int iDeleteCount = 0;
            for (int i = 0; i < launitprice.Length; i++)
            {
                // A failed update stops the loop and returns how many lines were cancelled so far;
                // those lines stay cancelled.
                if (!DelRelease_Det(int.Parse(declarationList1[i].ToString()), int.Parse(launitprice[i].ToString())))
                {
                    return iDeleteCount;
                }
                iDeleteCount++;
                // The cancelled line leaves the door detail table by its midx and seq key.
                GVar.Db.DataRowDelete(m_dtTable_Det_D, declarationList1[i], launitprice[i]);
                if (progdlg != null)
                {
                    progdlg.Increase();
                }
            }
            if (progdlg != null)
            {
                progdlg.Close();
            }
            return iDeleteCount;
        }

        // 문틀 출고증 취소
        private int DelReleaseFrame()
        {
            // Frame version of DelReleaseDoor, working on dataGrid2_F and m_dtTable_Det_F.
            double rcount = double.Parse(dataGrid2_F.SelectedItems.Count.ToString());
            int[] declarationList1 = new int[dataGrid2_F.SelectedItems.Count];
            int[] launitprice = new int[dataGrid2_F.SelectedItems.Count];
            int k = -1;
            foreach (DataRowView rowv in dataGrid2_F.SelectedItems)
            {
                k += 1;
                declarationList1[k] = (int)rowv["midx"];
                launitprice[k] = (int)rowv["seq"];
            }
            MjWpfForms.ProgressDialog progdlg = null;
            if (launitprice.Length > 1)
            {
                progdlg = new MjWpfForms.ProgressDialog();
                progdlg.Show(this.Owner, "[문틀]출고증 취소중...", launitprice.Length);
            }

            int iDeleteCount = 0;
            for (int i = 0; i < launitprice.Length; i++)
            {
                if (!DelRelease_Det(int.Parse(declarationList1[i].ToString()), int.Parse(launitprice[i].ToString())))
                {
                    return iDeleteCount;
                }
                iDeleteCount++;
                GVar.Db.DataRowDelete(m_dtTable_Det_F, declarationList1[i], launitprice[i]);
                if (progdlg != null)
                {
                    progdlg.Increase();
                }
            }
            if (progdlg != null)
            {
                progdlg.Close();
            }
            return iDeleteCount;
        }

        // 일반 출고증 취소
        private int DelReleaseBasic()
        {
            // Type-0 version of DelReleaseDoor, working on dataGrid2_B and m_dtTable_Det_B.
            double rcount = double.Parse(dataGrid2_B.SelectedItems.Count.ToString());
            int[] declarationList1 = new int[dataGrid2_B.SelectedItems.Count];
            int[] launitprice = new int[dataGrid2_B.SelectedItems.Count];
            int k = -1;
            foreach (DataRowView rowv in dataGrid2_B.SelectedItems)
            {
                k += 1;
                declarationList1[k] = (int)rowv["midx"];
                launitprice[k] = (int)rowv["seq"];
            }
            MjWpfForms.ProgressDialog progdlg = null;
            if (launitprice.Length > 1)
            {
                progdlg = new MjWpfForms.ProgressDialog();
                progdlg.Show(this.Owner, "[일반]출고증 취소중...", launitprice.Length);
            }

            int iDeleteCount = 0;
            for (int i = 0; i < launitprice.Length; i++)
            {
                if (!DelRelease_Det(int.Parse(declarationList1[i].ToString()), int.Parse(launitprice[i].ToString())))
                {
                    return iDeleteCount;
                }
                iDeleteCount++;
                GVar.Db.DataRowDelete(m_dtTable_Det_B, declarationList1[i], launitprice[i]);
                if (progdlg != null)
                {
                    progdlg.Increase();
                }
            }
            if (progdlg != null)
            {
                progdlg.Close();
            }
            return iDeleteCount;
        }

        // UPDATE 출고 발행번호 NUll
        private bool DelRelease_Det(int _iMidx, int _iSeq)
        {
            // Detaches one order line from its release by setting release_num to NULL. A negative
            // result from ExecuteNonQuerySilent counts as failure; zero affected rows still counts
            // as success.
            string sQuery = string.Empty;

            sQuery = "UPDATE sale_ord_d AS a SET";
            sQuery += " a.release_num = NULL";
            // Assigning data_updated to itself keeps that column's value even if it is defined to
            // refresh on every update.
            sQuery += " , a.data_updated = a.data_updated";
            sQuery += " WHERE";
            sQuery = sQuery + " a.midx = " + _iMidx.ToString();
            sQuery = sQuery + " AND a.seq = " + _iSeq.ToString();
            if (GVar.Db.ExecuteNonQuerySilent(sQuery) < 0)
            {
                return false;
            }
            return true;
        }

        // 남은 출고 상세가 없으면 메인 목록에서 제거
        private void SetMainGridDetAfter(string _sRelease_num, int _iOcode)
        {
            // Counts order lines in the office that still carry this release number. At zero, the
            // master row is removed by its release_num key and the master grid takes focus. For
            // example, cancelling two of five lines leaves three, so the row stays.
            string sQuery = string.Empty;

            sQuery = "SELECT COUNT(*) AS cnt";
            sQuery = sQuery + " FROM " + MST_TABLE_NAME + " AS m";
            sQuery = sQuery + " INNER JOIN " + DET_TABLE_NAME + " AS b ON m.midx = b.midx";
            sQuery += " WHERE";
            sQuery = sQuery + " m.ocode = " + _iOcode.ToString();
            sQuery = sQuery + " AND b.release_num = '" + _sRelease_num.Replace("'", "''") + "'";
            // ExecuteScalar returns text, so the count is parsed back to an int.
            if (int.Parse(GVar.Db.ExecuteScalar(sQuery, true)) == 0)
            {
                GVar.Db.DataRowDelete(m_dtTable, _sRelease_num);
                dataGrid1.Focus();
            }
        }

        // 엑셀버튼 클릭
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Exports, through the hidden Excel grid, lines of the release last loaded on the door
            // side whose product norm contains the star mark. The export covers every order type.
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT d.*");
            sb.Append(" , p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.box_bcode1, p.packqty, p.bowlpackqty");
            sb.Append(" , p.unit, p.name as pname, p.norm as pnorm, a.ocode, c.comp_name, c.comp_alias");
            // row_num numbers the rows with a MySQL user variable: the joined derived table sets
            // it to 0 once, and each output row adds 1. User variable names are not
            // case-sensitive, so @ROW_NUMBER and @row_number are the same variable.
            sb.Append(" , (@row_number:= @row_number + 1) AS row_num");
            sb.AppendFormat(" FROM {0} AS d", DET_TABLE_NAME);
            sb.AppendFormat(" INNER JOIN sale_ord_m AS a ON d.midx = a.midx", MST_TABLE_NAME);
            sb.Append(" INNER JOIN product_m AS p ON d.pcode = p.code");
            sb.Append(" INNER JOIN customers AS c ON a.ccode = c.code");
            sb.Append(" INNER JOIN (SELECT @ROW_NUMBER:= 0) AS INIT");
            sb.AppendFormat(" WHERE d.release_num = '{0}'", m_sReleaseNum.Replace("'", "''"));
            // Office is the master row's ocode, or the login user's office when no master row is
            // set.
            sb.AppendFormat(" AND a.ocode = {0}", m_dtRowMast != null ? m_dtRowMast["ocode"] : GVar.LoginUser.OfficeCode);
            // 호수조건
            sb.Append(" AND p.norm LIKE '%★%'");
            // 거래처조건
            if (fbCustomer.Code != string.Empty)
            {
                sb.AppendFormat(" AND a.ccode = {0} ", fbCustomer.GetCodeToInt());
            }
            sb.Append(" ORDER BY a.ccode, d.midx, d.seq");
            string sQuery = sb.ToString();

            DataTable dtTable = GVar.Db.GetDataTable(sQuery, true, false);
            // Nothing is exported, and no message is shown, when the query fails or finds no rows.
            if (dtTable != null)
            {
                if (dtTable.Rows.Count > 0)
                {
                    dataGrid_Excel.ItemsSource = dtTable;
                    GMod.ExportToExcel(dataGrid_Excel, false, "", false, true, false, true, false);
                }
            }
        }
        #endregion
    }
}

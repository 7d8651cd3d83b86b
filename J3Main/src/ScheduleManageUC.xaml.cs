/*
 * A window that shows rows from the schedules table in a DevExpress scheduler, either as a month
 * grid or as a single day, or as a flat grid list for one day. Every reload builds the same filter
 * clauses from the charge, type, hidden and search controls and appends them to each query. Month
 * view expands the repeating rows (weekly, daily-stepped, month-period) into dated copies held in
 * m_dtTable. Day view and the list ask the database for the rows that fall on one date. The date
 * picker, LimitInterval, lastDate and seletedDate carry the current position between handlers.
 * Changing the scheduler view reloads data through a short BackgroundWorker delay. The window can
 * also delete schedules, open ScheduleSaveWindow to add or edit one, and print the list, the
 * month, the day or one chosen day.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Scheduler;
using DevExpress.XtraScheduler;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using J3Main.DbObject;
using J3Main.BaseClasses.Report;
using J3Main.Properties;
using J3Main.BaseClasses;
using J3Main.Modules;
using DevExpress.XtraScheduler.Reporting;
using DevExpress.Xpf.Scheduler.Reporting;
using System.Windows.Markup;
using DevExpress.Xpf.Printing;
using DevExpress.XtraReports.UI;

namespace J3Main
{
    /// <summary>
    /// ScheduleManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class ScheduleManageUC : MdiChildCommon
    {
        // 목록 인쇄 설정
        Dictionary<string, object> m_Items = new Dictionary<string, object>();
        /// <summary>
        /// Table bound to the scheduler's appointment storage. RefreshSheet and RefreshSheet_Day
        /// replace it on each reload, and it holds both database rows and the copies generated for
        /// repeating schedules.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// Per-form settings store. It is read for font sizes, the default charge, the hidden flag
        /// and print options, written when the charge or hidden flag changes, and handed to the
        /// option and print-setting dialogs.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Created again before each delete and used only for the DeleteDate call.
        /// </summary>
        private SchedulesTable m_dbObject;
        /// <summary>
        /// Font size applied to the scheduler at the start of RefreshSheet_Day. It is loaded by
        /// InitFormConfig and reloaded after the option dialog closes with OK.
        /// </summary>
        private int m_iDailyFont;
        /// <summary>
        /// Font size applied to the scheduler at the start of RefreshSheet (month view), loaded the
        /// same way as m_iDailyFont.
        /// </summary>
        private int m_iMonthlyFont;

        /// <summary>
        /// Source of dataGrid1 in list mode, filled by RefreshSheet_ListView. btnPrint hands this
        /// same table to the list report, so printing reflects the last list query, not the current
        /// control values.
        /// </summary>
        private DataTable m_dtTable_list;
        /// <summary>
        /// Grid layout settings, keyed by the form config's ID and shared by dataGrid1 and
        /// dataGridPrint.
        /// </summary>
        private IConfigManager m_cfgGrid;

        /// <summary>
        /// Reused by every month or day print. ReportInstance and SchedulerPrintAdapter are
        /// overwritten before each preview.
        /// </summary>
        private SchedulerPrintingSettings printingSettings = new SchedulerPrintingSettings();
        /// <summary>
        /// Day currently shown in day view. Previous/next in day view step from this value rather
        /// than from the picker, and double-click reloads with it.
        /// </summary>
        DateTime lastDate;
        /// <summary>
        /// Day used by DataDelete when nothing is selected. In month view it is set only by
        /// dataScheduler1_SelectionChanged; the delete paths set it from the picker in other views.
        /// </summary>
        DateTime seletedDate;
        /// <summary>
        /// Worker created by ActiveViewChange. Only one exists at a time, and the previous one is
        /// disposed before a new one starts.
        /// </summary>
        private System.ComponentModel.BackgroundWorker thread;

        /// <summary>
        /// Loads both configuration stores before Loaded fires, because InitControls and the
        /// handlers read m_cfgForm. The list-view toggle button is made visible only for three
        /// fixed database user names.
        /// </summary>
        public ScheduleManageUC()
        {
            InitializeComponent();

            // The grid config is looked up by the ID of the form config loaded on the previous
            // line, so this order is required.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // 특정 사용자만 일별조회 펼치기 버튼 보임
            if (GVar.Db.DbUser == "demo_user1" || GVar.Db.DbUser == "demo_user2" || GVar.Db.DbUser == "demo_user3")
                btnListView.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// If initialization fails (for example LoadedCommon refuses the saved config), the window
        /// closes before anything is queried.
        /// </summary>
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            if (!InitControls())
            {
                Close();
                return;
            }
        }

        /// <summary>
        /// The view permission is checked after rendering and before the first query. Without it
        /// the window closes and no schedule data is loaded.
        /// </summary>
        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true))
            {
                Close();
                return;
            }

            // First data load. The scheduler starts in the current month, set up by InitControls.
            RefreshSheet();
        }

        /// <summary>
        /// Saves the form settings and the list grid's column layout when the panel closes.
        /// </summary>
        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        /// <summary>
        /// 컨트롤 초기화 및 폼 환경저장 파일 초기화
        /// </summary>
        private bool InitControls()
        {
            // LoadedCommon returning false makes Loaded close the window.
            if (!LoadedCommon(m_cfgForm))
                return false;

            // 시작일
            dtpDate.ToDay();

            // 한달 간격을 설정
            DateTime curDate = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-01"));
            // LimitInterval spans the first day of the current month up to the first day of the
            // next month. RefreshSheet, the printing code and the month navigation all read the
            // displayed month from LimitInterval.Start.
            DateTime toDate = curDate.AddMonths(1);
            this.dataScheduler1.LimitInterval = new TimeInterval(curDate, toDate);

            // Sizes the month grid to exactly the weeks the month touches, so no empty week rows
            // are shown.
            if (dataScheduler1.ActiveViewType == SchedulerViewType.Month)
            {
                var firstDate = new DateTime(curDate.Year, curDate.Month, 1);
                int daysInMonth = DateTime.DaysInMonth(curDate.Year, curDate.Month);
                // DayOfWeek counts Sunday as 0, so this counts the blank leading cells plus the
                // month's days in weeks. A 31-day month starting on Thursday (4) gives ceil(35/7)
                // = 5 weeks. One starting on Saturday (6) gives ceil(37/7) = 6. A 28-day February
                // starting on Sunday gives 4.
                int totalWeeks = (int)Math.Ceiling(((int)firstDate.DayOfWeek + daysInMonth) / 7.0);

                this.dataScheduler1.MonthView.WeekCount = totalWeeks;
            }

            // Keys 0, 1 and 2 match the SelectedIndex cases in every query builder. 0 means ocode
            // and charge_code are both zero, 1 means the login user's office with charge_code
            // zero, and 2 means one person's charge_code.
            var chargeItems = new List<KeyValuePair<int, string>>();
            chargeItems.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str04728));
            chargeItems.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str04729));
            chargeItems.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str04756));

            cmbCharge.ItemsSource = chargeItems;
            cmbCharge.DisplayMemberPath = "Value";
            cmbCharge.SelectedValuePath = "Key";

            // One saved flag decides which saved key supplies the starting charge: the fixed
            // default, or the value last saved by cmbCharge_SelectionChanged. bool.Parse throws if
            // the stored text is not True or False.
            if (bool.Parse(m_cfgForm.GetValue("스케줄관리_기본용도구분사용", false.ToString())) == true)
                cmbCharge.SelectedValue = GMod.ConvertToInt(m_cfgForm.GetValue("스케줄관리_기본용도구분", "0"));
            else
                cmbCharge.SelectedValue = GMod.ConvertToInt(m_cfgForm.GetValue("스케줄관리_용도구분", "0"));

            // The ALL entry sits at index 0, which is why every query adds a type filter only when
            // SelectedIndex is greater than 0.
            Modules.FillComboBoxUtil.Fill(cmbType, SchedulesTable.GetFillComboBoxDataType(), FillComboBoxUtil.TopItemType.ALL, null);

            // The hidden flag comes from the form config. The start-up notice flag comes from
            // GVar.ConfigPC and is saved back there by chkShowStart_Click.
            chkHidden.IsChecked = bool.Parse(m_cfgForm.GetValue("스케줄관리_종결숨김", false.ToString()));
            chkShowStart.IsChecked = bool.Parse(GVar.ConfigPC.GetValue("스케줄관리_시작시알림", true.ToString()));

            this.dtpDate.ToDay();

            // Selects a zero-length interval at the current moment for resource 101. The same
            // pattern is repeated wherever the month view is moved to a new date.
            Resource DevResource = this.dataScheduler1.Storage.CreateResource(101);
            this.dataScheduler1.ActiveView.SetSelection(new TimeInterval(DateTime.Now, new TimeSpan(0, 0, 0)), DevResource);

            this.dataScheduler1.GroupType = SchedulerGroupType.Resource;

            // The employee box starts on the login user. The queries use it only while it is
            // enabled, which happens when charge index 2 is picked.
            fbEmployee.SetTextCode(GVar.LoginUser.UserCode, GVar.LoginUser.UserName);

            // 0 : 통합검색, 1 : 타이틀, 2 : 내용
            var searchItems = new List<KeyValuePair<int, string>> { new KeyValuePair<int, string>(0, Properties.Resources.Str06308), new KeyValuePair<int, string>(1, Properties.Resources.Str01069), new KeyValuePair<int, string>(2, Properties.Resources.Str01068) };

            // Index 0 searches note and subject, 1 searches subject and 2 searches note. This
            // matches the switch in every query builder.
            cmbSearchType.ItemsSource = searchItems;
            cmbSearchType.SelectedIndex = 0;

            // The fonts must be loaded here, because the first RefreshSheet runs from
            // ContentRendered and applies m_iMonthlyFont.
            InitFormConfig();

            this.dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);

            // dataGridPrint is the hidden grid PrintSchedules fills and prints. It gets a COUNT
            // summary, while the on-screen list does not.
            dataGridPrint.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL, MjWpfControls.MjDataGrid.CustomSummaryType.COUNT);
            return true;
        }

        /// <summary>
        /// 폼 환경설정 초기화
        /// </summary>
        private void InitFormConfig()
        {
            // int.Parse throws on any non-numeric stored value. Both sizes default to 12.
            m_iDailyFont = int.Parse(m_cfgForm.GetValue("일별조회폰트크기", "12"));
            m_iMonthlyFont = int.Parse(m_cfgForm.GetValue("월별조회폰트크기", "12"));
        }

        /// <summary>
        /// SQL 문자열 값 이스케이프
        /// </summary>
        private static string EscapeSql(string value)
        {
            // A null input becomes an empty string, so a LIKE clause becomes '%%'. Backslashes are
            // doubled and single quotes are doubled: O'Neil becomes O''Neil, and a\b becomes a\\b.
            // Only type and search text pass through here; numeric codes are appended directly.
            if (value == null)
                return string.Empty;

            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

        #region 컨트롤 이벤트
        /// <summary>
        /// Key Event 처리
        /// </summary>
        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Shortcuts fire only with no modifier key held: F4 delete, F5 query, F7 print, F8
            // print the chosen day, F9 print options. PerformClick runs the normal button
            // handlers, so their permission checks still apply.
            switch (e.Key)
            {
                case Key.F4:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnDel);
                    }

                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnQuery);
                    }
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnPrint);
                    }
                    break;

                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnSelectDayPrint);
                    }
                    break;
                case Key.F9:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnPrintOption);
                    }
                    break;
                default:
                    break;
            }
        }

        // 인쇄
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Three outputs are possible. When the list grid is visible, the list report is built
            // from m_dtTable_list. Otherwise month view prints the scheduler month, and any other
            // view is switched to Day and printed as a day report.
            try
            {
                if (dpDataGrid.Visibility == Visibility.Visible)
                {
                    // The legend reads "( date, charge text[, employee] )". The employee part
                    // appears only when the box is enabled and holds a code, mirroring the filter
                    // the queries apply.
                    string legend = "( " + dtpDate.DateText;
                    legend += ", " + cmbCharge.Text;

                    if (fbEmployee.IsEnabled && fbEmployee.Code != string.Empty)
                        legend += ", " + fbEmployee.Text;

                    legend += " )";
                    
                    // Must run before the report is built, because the report reads the row height
                    // and font size from m_Items.
                    PrintSetting();

                    BradazaScheduleListReport r = new BradazaScheduleListReport(m_dtTable_list, legend, GVar.LoginUser.OfficeName, DateTime.Now.ToString("yyyy-MM-dd"), m_Items);
                    // Continuous numbering is switched on only while CreateDocument runs and off
                    // again afterwards.
                    r.PrintingSystem.ContinuousPageNumbering = true;
                    r.PaperKind = System.Drawing.Printing.PaperKind.A4;
                    r.CreateDocument();
                    r.PrintingSystem.ContinuousPageNumbering = false;

                    // A modal, maximized preview owned by this window, with the open, save,
                    // document map and send buttons hidden.
                    var window = new DocumentPreviewWindow();
                    window.Owner = Window.GetWindow(this);
                    var model = new MjWpfControls.MjXtraReportPreviewModel(r, window);
                    model.IsOpenButtonVisible = false;
                    model.IsSaveButtonVisible = false;
                    model.IsDocumentMapVisible = false;
                    model.IsSendVisible = false;

                    window.Model = model;
                    window.WindowState = WindowState.Maximized;
                    window.ShowDialog();
                }
                else
                {
                    if (dataScheduler1.ActiveViewType == SchedulerViewType.Month)
                    {
                        // Month print font comes from the config, defaulting to 9.75. float.Parse
                        // throws on bad text and lands in the catch below.
                        float fixFont = float.Parse(m_cfgForm.GetValue("스케줄관리_인쇄_월별_스케줄폰트크기", "9.75"));

                        MJSchedulerReport report = new MJSchedulerReport();
                        // The adapter prints from the live scheduler over the displayed month's
                        // LimitInterval.
                        printAdapter.SchedulerControl = dataScheduler1;
                        printAdapter.TimeInterval = dataScheduler1.LimitInterval;

                        report.SetAppointmentFontSize(fixFont);

                        report.CreateDocument(true);

                        // The month legend shows only yyyy-MM of the displayed month. The day
                        // branch below uses the full date.
                        string legend = "( " + dataScheduler1.LimitInterval.Start.ToString("yyyy-MM");
                        legend += ", " + cmbCharge.Text;

                        if (fbEmployee.IsEnabled && fbEmployee.Code != string.Empty)
                            legend += ", " + fbEmployee.Text;

                        legend += " )";

                        report.SetTopCenterText(legend);
                        report.SetLeftCenterText(GVar.LoginUser.OfficeName);
                        report.SetBottomCenterText(Properties.Resources.Str04758 + " " + System.DateTime.Now.ToString("yyyy-MM-dd"));

                        printingSettings.ReportInstance = report;
                        printingSettings.SchedulerPrintAdapter = printAdapter;

                        // Applies the report and adapter pair to the scheduler printing settings
                        // before the preview is shown.
                        new SchedulerReportConfigurator().Configure(printingSettings);
                        PrintHelper.ShowPrintPreview(this, printingSettings.ReportInstance, Properties.Resources.Str04759);
                    }
                    else
                    {
                        // Day print font defaults to 9 and is stored under the same key
                        // PrintSchedules later reads for the grid print font.
                        float dayFixFont = float.Parse(m_cfgForm.GetValue("스케줄관리_인쇄_일별_스케줄폰트크기", "9"));

                        // Forces Day view for printing. A change of view is picked up by
                        // dataScheduler1_ActiveViewChanged, which schedules the delayed day
                        // reload.
                        this.dataScheduler1.ActiveViewType = SchedulerViewType.Day;
                        MJDaySchedulerReport dayreport = new MJDaySchedulerReport();
                        printAdapter.SchedulerControl = dataScheduler1;
                        printAdapter.TimeInterval = dataScheduler1.LimitInterval;

                        dayreport.SetAppointmentFontSize(dayFixFont);

                        dayreport.CreateDocument(true);

                        string legend = "( " + dataScheduler1.LimitInterval.Start.ToString("yyyy-MM-dd");
                        legend += ", " + cmbCharge.Text;

                        if (fbEmployee.IsEnabled && fbEmployee.Code != string.Empty)
                            legend += ", " + fbEmployee.Text;

                        legend += " )";

                        dayreport.SetTopCenterText(legend);
                        dayreport.SetLeftCenterText(GVar.LoginUser.OfficeName);
                        dayreport.SetBottomCenterText(Properties.Resources.Str04758 + " " + System.DateTime.Now.ToString("yyyy-MM-dd"));

                        printingSettings.ReportInstance = dayreport;
                        printingSettings.SchedulerPrintAdapter = printAdapter;

                        new SchedulerReportConfigurator().Configure(printingSettings);
                        PrintHelper.ShowPrintPreview(this, printingSettings.ReportInstance, Properties.Resources.Str04759);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while building either report is shown as a message box, and no
                // preview opens.
                MsgBox.ShowError(ex.Message.ToString());
            }
        }

        /// <summary>
        /// 조회 버튼 클릭 이벤트
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // List mode takes priority, whatever view the hidden scheduler is in. Day view reloads
            // the picker date; all other views reload the displayed month.
            if (dpDataGrid.Visibility == Visibility.Visible)
            {
                RefreshSheet_ListView();
                return;
            }

            if (dataScheduler1.ActiveViewType == SchedulerViewType.Day)
                RefreshSheet_Day(dtpDate.DateTime);
            else
                RefreshSheet(true);
        }

        /// <summary>
        /// 닫기 버튼 클릭 이벤트
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// searchtext_Query 이벤트 처리기
        /// </summary>
        private void searchManageBox_Query(object sender, EventArgs e)
        {
            ControlsUtil.PerformClick(this.btnQuery);
        }
        #endregion

        /// <summary>
        /// 조회
        /// </summary>
        private void RefreshSheet(bool isSkipMsgBox = false)
        {
            // The storage is detached first, so the scheduler never sees the table while it is
            // being rebuilt. If the load fails, the scheduler stays empty.
            this.dataScheduler1.Storage.AppointmentStorage.DataSource = null;

            dataScheduler1.FontSize = m_iMonthlyFont;

            int iLoop = 0;
            string sWhereText = string.Empty;

            // The query range covers the whole month grid, including days borrowed from the
            // adjacent months, not just the month in LimitInterval.
            TimeInterval visibleInterval = dataScheduler1.LimitInterval;
            DateTime firstDay = new DateTime(visibleInterval.Start.Year, visibleInterval.Start.Month, 1); // 달력의 첫날
            int dayOfWeek = (int)firstDay.DayOfWeek; // 달력의 첫날이 어떤 요일인지 확인
            DateTime firstSun = firstDay.AddDays(-dayOfWeek); // 달력에서 첫 일요일을 확인

            DateTime lastDay = new DateTime(visibleInterval.Start.Year, visibleInterval.Start.Month, DateTime.DaysInMonth(visibleInterval.Start.Year, visibleInterval.Start.Month)); // 달력의 마지막 날
            int value = (int)(DayOfWeek.Saturday - lastDay.DayOfWeek + 7) % 7; // 달력의 마지막 날이 어떤 요일인지 확인
            // Example: a month whose last day is a Tuesday (2) gives value = (6 - 2 + 7) % 7 = 4,
            // so lastSat is 4 days later. A last day on Saturday gives 0. firstSun steps back by
            // DayOfWeek in the same way.
            DateTime lastSat = lastDay.AddDays(value); // 달력의 마지막 토요일 확인

            // realDiv starts empty on database rows. The expansions below fill it on generated
            // copies, and EditAppointmentFormShowing refuses to edit a row whose realDiv is not
            // empty. scheduleTime joins date and time into the text that the mapping later uses as
            // start and end.
            sWhereText = " SELECT *, '' AS realDiv, CONCAT(start_date, ' ', start_time) AS scheduleTime";
            sWhereText += " FROM schedules";
            // Both arguments are already formatted strings, so the {0:yyyy-MM-dd} specifier has no
            // effect on them.
            sWhereText += string.Format(" WHERE(start_date BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'",
                firstSun.ToString("yyyy-MM-dd"),
                lastSat.ToString("yyyy-MM-dd"));
            // The base select takes one-off rows in the grid range plus every repeating row of any
            // date, then removes cycles 1, 4 and 5. Those three are loaded and expanded
            // separately, so cycles 2 and 3 (and any other value) arrive here undated and are
            // placed by the normalization loop below.
            sWhereText += " OR cycle > 0  ) ";
            sWhereText += " AND cycle <> 1 "; // 1 : 요일 cycle
            sWhereText += " AND cycle <> 4 "; // 4 : 장기 cycle
            sWhereText += " AND cycle <> 5"; // 5 : 지급 cycle

            // One shared filter string, appended to all four selects, so every set of rows obeys
            // the same hidden, charge, type and search limits.
            string _Query = string.Empty;

            if (chkHidden.IsChecked == true)
                _Query += " AND hidden = 0";

            // Case 2 uses the employee box only while it is enabled and holds a code; otherwise it
            // falls back to the login user's code. Any other index adds no charge filter.
            switch (cmbCharge.SelectedIndex)
            {
                case 0: // 전체공용
                    _Query += " AND ocode = 0 AND charge_code = 0";
                    break;
                case 1: // 사업장공용
                    _Query += " AND ocode = " + GVar.LoginUser.OfficeCode.ToString() + " AND charge_code = 0";
                    break;
                case 2: // 개인용
                    if (fbEmployee.Code != string.Empty && fbEmployee.IsEnabled)
                        _Query += " AND charge_code = " + GMod.ConvertToInt(fbEmployee.Code);
                    else
                        _Query += " AND charge_code = " + GVar.LoginUser.UserCode.ToString();
                    break;
                default:
                    break;
            }

            // SelectedValue is escaped and quoted because type is compared as text.
            if (cmbType.SelectedIndex > 0)
            {
                _Query += " AND type = '" + EscapeSql(cmbType.SelectedValue?.ToString()) + "'";
            }

            // An empty search box adds nothing. Index 0 needs the term twice, once for note and
            // once for subject.
            if (!string.IsNullOrEmpty(txtSearchterms.Text))
            {
                switch (cmbSearchType.SelectedIndex)
                {
                    case 0: // 통합검색
                        _Query += string.Format(" AND (note LIKE '%{0}%' OR subject LIKE '%{1}%')", EscapeSql(txtSearchterms.Text), EscapeSql(txtSearchterms.Text));
                        break;
                    case 1: // 타이틀
                        _Query += string.Format(" AND subject LIKE '%{0}%'", EscapeSql(txtSearchterms.Text));
                        break;
                    case 2: // 내용
                        _Query += string.Format(" AND note LIKE '%{0}%'", EscapeSql(txtSearchterms.Text));
                        break;
                    default:
                        break;
                }
            }

            try
            {
                //  ==================  일정정보 정상한 Table Select ==================
                sWhereText += _Query;
                // m_dtTable is created from this first select. The rows from the later selects are
                // appended into its columns by ItemArray, so those selects use the same SELECT
                // list.
                m_dtTable = GVar.Db.GetDataTable(sWhereText);

                //  ==================  요일간격 Table Select ==================  
                sWhereText = " SELECT *, '' AS realDiv, CONCAT(start_date, ' ', start_time) AS scheduleTime";
                // Weekly rows: any row that started before lastSat can have an occurrence inside
                // the grid.
                sWhereText += " FROM schedules WHERE cycle = 1 ";
                sWhereText += string.Format(" AND start_date < '{0:yyyy-MM-dd}'", lastSat.ToString("yyyy-MM-dd"));
                sWhereText += _Query;

                DataTable _dtCycleWeek = GVar.Db.GetDataTable(sWhereText);

                // Each weekly row is walked forward in 7-day steps. The first pass (i == 0) adds
                // the unchanged row only if it starts on or after firstSun, and that copy keeps
                // realDiv empty. Later passes add a dated copy with realDiv set to the original
                // start date, for every step between firstSun and lastSat. The walk stops at the
                // first step past lastSat. Example: a start 10 days before firstSun is skipped at
                // +7 (3 days before) and added at +14 and every 7 days after.
                if (_dtCycleWeek.Rows.Count > 0)
                {
                    for (iLoop = 0; iLoop < _dtCycleWeek.Rows.Count; iLoop++)
                    {
                        DateTime _dateTime = DateTime.Parse(_dtCycleWeek.Rows[iLoop]["start_date"].ToString());
                        DateTime realDate = _dateTime;

                        var b = false;
                        var i = 0;
                        while (!b)
                        {
                            if (i == 0)
                            {
                                if (_dateTime.CompareTo(firstSun) >= 0)
                                {
                                    m_dtTable.Rows.Add(_dtCycleWeek.Rows[iLoop].ItemArray);
                                }
                            }
                            else
                            {
                                _dateTime = _dateTime.AddDays(7);

                                if (_dateTime.CompareTo(firstSun) >= 0 && _dateTime.CompareTo(lastSat) <= 0)
                                {
                                    // The source row itself is overwritten and its ItemArray
                                    // copied on each pass, so every added copy carries that pass's
                                    // date.
                                    _dtCycleWeek.Rows[iLoop]["start_date"] = _dateTime;
                                    _dtCycleWeek.Rows[iLoop]["realDiv"] = realDate.ToString("yyyy-MM-dd");
                                    _dtCycleWeek.Rows[iLoop]["scheduleTime"] = string.Format("{0} {1}", _dateTime.ToString("yyyy-MM-dd"), _dtCycleWeek.Rows[iLoop]["start_time"].ToString());

                                    // 매주 반복서식 스케줄을 추가
                                    m_dtTable.Rows.Add(_dtCycleWeek.Rows[iLoop].ItemArray);
                                }
                                else if (_dateTime.CompareTo(lastSat) > 0)
                                {
                                    b = true;
                                }
                            }

                            i += 1;
                        }
                    }
                }

                //  ==================  순번간격 Table Select ==================
                sWhereText = " SELECT *, '' AS realDiv, CONCAT(start_date, ' ', start_time) AS scheduleTime";
                // Daily-stepped rows (cycle 5) that started before lastSat are loaded next.
                sWhereText += " FROM schedules WHERE cycle = 5 ";
                sWhereText += string.Format(" AND start_date < '{0:yyyy-MM-dd}'", lastSat.ToString("yyyy-MM-dd"));
                sWhereText += _Query;

                DataTable _dtCycleWeeks = GVar.Db.GetDataTable(sWhereText);

                if (_dtCycleWeeks.Rows.Count > 0)
                {
                    // Each row is walked one day at a time from its start. A copy is added for
                    // every day in [firstSun, lastSat], and the walk stops after lastSat. realDiv
                    // is set to the occurrence's own date, so even the first copy in range is
                    // non-empty and cannot be edited from the scheduler.
                    for (iLoop = 0; iLoop < _dtCycleWeeks.Rows.Count; iLoop++)
                    {
                        DateTime _dateTime = DateTime.Parse(_dtCycleWeeks.Rows[iLoop]["start_date"].ToString());

                        var b = false;
                        while (!b)
                        {
                            if (_dateTime.CompareTo(firstSun) >= 0 && _dateTime.CompareTo(lastSat) <= 0)
                            {
                                _dtCycleWeeks.Rows[iLoop]["start_date"] = _dateTime;
                                _dtCycleWeeks.Rows[iLoop]["realDiv"] = _dateTime.ToString("yyyy-MM-dd");
                                _dtCycleWeeks.Rows[iLoop]["scheduleTime"] = string.Format("{0} {1}", _dateTime.ToString("yyyy-MM-dd"), _dtCycleWeeks.Rows[iLoop]["start_time"].ToString());

                                // 매일 반복서식 스케줄을 추가
                                m_dtTable.Rows.Add(_dtCycleWeeks.Rows[iLoop].ItemArray);
                            }
                            else if (_dateTime.CompareTo(lastSat) > 0)
                            {
                                b = true;
                            }

                            _dateTime = _dateTime.AddDays(1);
                        }
                    }
                }

                //  ==================  개월간격 Table Select ==================
                sWhereText = " SELECT *, '' AS realDiv, CONCAT(start_date, ' ', start_time) AS scheduleTime";
                // Month-period rows (cycle 4) are compared with <=, unlike the strict < used for
                // cycles 1 and 5.
                sWhereText += " FROM schedules WHERE cycle = 4 ";
                sWhereText += string.Format(" AND start_date <= '{0:yyyy-MM-dd}'", lastSat.ToString("yyyy-MM-dd"));
                sWhereText += _Query;

                DataTable dtMonths = GVar.Db.GetDataTable(sWhereText);

                if (dtMonths.Rows.Count > 0)
                {
                    // A row starting inside the grid is added unchanged with realDiv empty. It may
                    // then get at most one more copy, at start plus diffOfMonths months, when that
                    // gap is a multiple of period. Example: start in month M, lastSat in month M+4
                    // gives 4 - 1 = 3, and period 3 adds a copy 3 months after the start.
                    // AddMonths clamps the day, so a start on the 31st lands on a 30th in a 30-day
                    // month.
                    foreach (DataRow dw in dtMonths.Rows)
                    {
                        DateTime dt = DateTime.Parse(dw["start_date"].ToString());

                        if (dt >= firstSun && dt <= lastSat)
                        {
                            dw["start_date"] = dt;
                            m_dtTable.Rows.Add(dw.ItemArray);
                        }

                        var end = lastSat;
                        int diffOfMonths = (end.Year - dt.Year) * 12 + end.Month - dt.Month;
                        diffOfMonths -= 1;

                        // period is parsed with int.Parse, so an empty or non-numeric value throws
                        // and the whole refresh ends in the catch with the scheduler empty. A
                        // period of 0 is skipped by the months != 0 test.
                        var months = int.Parse(dw["period"].ToString());

                        if (diffOfMonths > 0 && months != 0 && diffOfMonths % months == 0)
                        {
                            DateTime d = dt.AddMonths(diffOfMonths);
                            dw["start_date"] = d;
                            dw["realDiv"] = dt.ToString("yyyy-MM-dd");

                            m_dtTable.Rows.Add(dw.ItemArray);
                        }
                    }
                }

                // When closed rows are shown, their subject gets the Str04744 resource text as a
                // prefix so they can be told apart. The Contains check keeps a subject that
                // already holds that text from getting it twice. The (bool) cast expects hidden to
                // come back as a boolean column.
                if (chkHidden.IsChecked == false)
                {
                    for (iLoop = 0; iLoop < m_dtTable.Rows.Count; iLoop++)
                    {
                        if ((bool)m_dtTable.Rows[iLoop]["hidden"])
                        {
                            if (!m_dtTable.Rows[iLoop]["subject"].ToString().Contains(Properties.Resources.Str04744))
                                m_dtTable.Rows[iLoop]["subject"] = Properties.Resources.Str04744 + " " + m_dtTable.Rows[iLoop]["subject"]?.ToString();
                        }
                    }
                }

                string _setDate = string.Empty;
                // Extra copies made for the borrowed days are gathered here and added after the
                // loop. Adding them inside the loop would grow Rows.Count, and the copies would be
                // rewritten again as if they were source rows.
                var dtTable = new List<DataRow>();

                for (int i = 0; i < m_dtTable.Rows.Count; i++)
                {
                    // Moves each repeating row onto the displayed month. The continue statements
                    // skip to the next row and leave the current row's date untouched. Cycle 0
                    // rows keep their own date.
                    switch (int.Parse(m_dtTable.Rows[i]["cycle"].ToString()))
                    {
                        case 0: // 반복안함
                            break;
                        case 1: // 매주
                            // Weekly copies outside the displayed month (the borrowed grid days)
                            // keep their dates. Those inside it are rewritten with the displayed
                            // year and month and the same day.
                            if (DateTime.Parse(m_dtTable.Rows[i]["start_date"].ToString()).Month != dataScheduler1.LimitInterval.Start.Month)
                                continue;

                            _setDate = dataScheduler1.LimitInterval.Start.ToString("yyyy-MM-") + DateTime.Parse(m_dtTable.Rows[i]["start_date"].ToString()).ToString("dd");
                            m_dtTable.Rows[i]["start_date"] = _setDate;
                            m_dtTable.Rows[i]["scheduleTime"] = string.Format("{0} {1}", _setDate, m_dtTable.Rows[i]["start_time"].ToString());

                            break;
                        case 3: // 매년
                            // Yearly rows come from the base select whatever their year. Those
                            // whose month matches the displayed month are moved to the displayed
                            // year on the same day, and the rest keep their original date.
                            if (dataScheduler1.LimitInterval.Start.Month != DateTime.Parse(m_dtTable.Rows[i]["start_date"].ToString()).Month)
                                continue;

                            _setDate = dataScheduler1.LimitInterval.Start.ToString("yyyy-MM-") + DateTime.Parse(m_dtTable.Rows[i]["start_date"].ToString()).ToString("dd");
                            m_dtTable.Rows[i]["start_date"] = _setDate;
                            m_dtTable.Rows[i]["scheduleTime"] = string.Format("{0} {1}", _setDate, m_dtTable.Rows[i]["start_time"].ToString());

                            break;
                        case 5: // 지급일
                            if (dataScheduler1.LimitInterval.Start.Month != DateTime.Parse(m_dtTable.Rows[i]["start_date"].ToString()).Month)
                                continue;

                            // Cycle 5 copies already fall inside the grid. Those in the displayed
                            // month get the displayed year and month forced onto them.
                            _setDate = dataScheduler1.LimitInterval.Start.ToString("yyyy-MM-") + DateTime.Parse(m_dtTable.Rows[i]["start_date"].ToString()).ToString("dd");
                            m_dtTable.Rows[i]["start_date"] = _setDate;
                            m_dtTable.Rows[i]["scheduleTime"] = string.Format("{0} {1}", _setDate, m_dtTable.Rows[i]["start_time"].ToString());

                            break;
                        // Monthly rows (cycle 2 and any unlisted value) keep their day number and
                        // take the displayed year and month. A day that does not exist in the
                        // month is clamped to its last day: a row on the 31st shows on the 30th of
                        // a 30-day month.
                        default: // 매월
                            string _setDay = DateTime.Parse(m_dtTable.Rows[i]["start_date"].ToString()).ToString("dd");
                            _setDate = dataScheduler1.LimitInterval.Start.ToString("yyyy-MM-") + _setDay;

                            // 매월반복 특정일이 없을 경우
                            if (!this.IsDate(_setDate) && int.Parse(_setDay) >= 29)
                                _setDate = dataScheduler1.LimitInterval.Start.ToString("yyyy-MM-") + DateTime.DaysInMonth(dataScheduler1.LimitInterval.Start.Year, dataScheduler1.LimitInterval.Start.Month).ToString();

                            m_dtTable.Rows[i]["start_date"] = _setDate;
                            m_dtTable.Rows[i]["scheduleTime"] = string.Format("{0} {1}", _setDate, m_dtTable.Rows[i]["start_time"].ToString());

                            // 표시달의 전달인지 확인
                            if (firstSun.Month != dataScheduler1.LimitInterval.Start.Month)
                            {
                                string _setDate20 = firstSun.ToString("yyyy-MM-") + _setDay;

                                // 해당일자가 정상인지확인
                                if (IsDate(_setDate20))
                                {
                                    DateTime tempDate = DateTime.Parse(_setDate20);

                                    // 표시범위내에 해당일자가 들어오는지확인
                                    if (tempDate >= firstSun && tempDate < new DateTime(dataScheduler1.LimitInterval.Start.Year, dataScheduler1.LimitInterval.Start.Month, 1))
                                    {
                                        DataRow row = m_dtTable.NewRow();
                                        // The copy is made from a cloned ItemArray, so the source
                                        // row stays on its displayed-month date.
                                        row.ItemArray = (object[])m_dtTable.Rows[i].ItemArray.Clone();
                                        row["start_date"] = _setDate20;
                                        row["scheduleTime"] = string.Format("{0} {1}", _setDate20, m_dtTable.Rows[i]["start_time"].ToString());
                                        dtTable.Add(row);
                                    }
                                }
                            }

                            // 표시달의 다음달인지 확인
                            if (lastSat.Month != dataScheduler1.LimitInterval.Start.Month)
                            {
                                string _setDate20 = lastSat.ToString("yyyy-MM-") + _setDay;

                                // 해당일자가 정상인지확인
                                if (IsDate(_setDate20))
                                {
                                    DateTime tempDate = DateTime.Parse(_setDate20);

                                    // 표시범위내에 해당일자가 들어오는지확인
                                    if (tempDate >= new DateTime(dataScheduler1.LimitInterval.Start.Year, dataScheduler1.LimitInterval.Start.Month, 1).AddMonths(1) && tempDate <= lastSat)
                                    {
                                        DataRow row = m_dtTable.NewRow();
                                        row.ItemArray = (object[])m_dtTable.Rows[i].ItemArray.Clone();
                                        row["start_date"] = _setDate20;
                                        row["scheduleTime"] = string.Format("{0} {1}", _setDate20, m_dtTable.Rows[i]["start_time"].ToString());
                                        dtTable.Add(row);
                                    }
                                }
                            }

                            break;
                    }
                }

                // The borrowed-day copies are added only after the rewriting loop has finished.
                foreach (var r in dtTable)
                {
                    m_dtTable.Rows.Add(r);
                }
            }
            catch (Exception ex)
            {
                // Any query, parse or cast failure is reported by ExceptionCommon. The method
                // returns with the storage still detached, so the scheduler shows nothing.
                GMod.ExceptionCommon(ex);
                return;
            }

            // 스케줄러에 넘김
            this.dataScheduler1.Storage.AppointmentStorage.DataSource = m_dtTable;
            // Start and End both map to scheduleTime, so every appointment is zero-length at its
            // start time. Setting the view to Month here means any caller of RefreshSheet ends up
            // in month view.
            dataScheduler1.ActiveViewType = SchedulerViewType.Month;

            thisMapping.Start = "scheduleTime";
            thisMapping.End = "scheduleTime";
            thisMapping.Subject = "subject";
            thisMapping.Description = "note";
        }

        /// <summary>
        /// 하루조회
        /// </summary>
        private void RefreshSheet_Day(DateTime dt)
        {
            // Detached first, as in RefreshSheet, so a failed load leaves the day empty.
            this.dataScheduler1.Storage.AppointmentStorage.DataSource = null;

            dataScheduler1.FontSize = m_iDailyFont;

            string _Query = string.Empty;
            string WhereQuery = string.Empty;

            // The base select matches rows on the exact date, plus repeating rows that started
            // before it and share its day of the month (cycle 2), its weekday (cycle 1) or its
            // month and day (cycle 3). Cycles 4 and 5 are excluded and loaded separately below.
            _Query += " SELECT * ";
            _Query += " FROM schedules";
            _Query += string.Format(" WHERE (start_date = '{0:yyyy-MM-dd}'", dt.ToString("yyyy-MM-dd"));
            // SUBSTRING(start_date, 9, 2) on a yyyy-MM-dd value takes the day digits. For example,
            // a date ending in -07 yields 07, which is compared with dt's dd.
            _Query += string.Format("  OR (SUBSTRING(start_date, 9,2) = '{0}' AND cycle = 2 AND start_date < '{1}' )", dt.ToString("dd"), dt.ToString("yyyy-MM-dd"));
            // The database WEEKDAY counts Monday as 0, while DayOfWeek counts Sunday as 0, hence
            // the shift by six days modulo seven.
            _Query += string.Format("  OR (WEEKDAY(start_date) = {0} AND cycle = 1 AND start_date < '{1}') ", ((int)dt.DayOfWeek + 6) % 7, dt.ToString("yyyy-MM-dd"));
            // SUBSTRING(start_date, 6, 5) takes the MM-dd part, so a yearly row matches on month
            // and day whatever its year.
            _Query += string.Format("  OR (SUBSTRING(start_date, 6,5) = '{0}' AND cycle = 3 AND start_date < '{1}')", dt.ToString("MM-dd"), dt.ToString("yyyy-MM-dd"));
            _Query += ")";
            _Query += " AND cycle <> 4";
            _Query += " AND cycle <> 5";

            // Assigned rather than appended, because WhereQuery starts empty. It is kept separate
            // from _Query so the later selects can reuse it.
            if (chkHidden.IsChecked == true)
                WhereQuery = " AND hidden = 0";

            switch (cmbCharge.SelectedIndex)
            {
                case 0: // 전체공용
                    WhereQuery += " AND ocode = 0 AND charge_code = 0";
                    break;
                case 1: // 사업장공용
                    WhereQuery += " AND ocode = " + GVar.LoginUser.OfficeCode.ToString() + " AND charge_code = 0";
                    break;
                case 2: // 개인용
                    if (fbEmployee.Code != string.Empty && fbEmployee.IsEnabled)
                        WhereQuery += " AND charge_code = " + GMod.ConvertToInt(fbEmployee.Code);
                    else
                        WhereQuery += " AND charge_code = " + GVar.LoginUser.UserCode.ToString();
                    break;
                default:
                    break;
            }

            if (cmbType.SelectedIndex > 0)
            {
                WhereQuery += " AND type = '" + EscapeSql(cmbType.SelectedValue?.ToString()) + "'";
            }

            if (!string.IsNullOrEmpty(txtSearchterms.Text))
            {
                switch (cmbSearchType.SelectedIndex)
                {
                    case 0: // 통합검색
                        WhereQuery += string.Format(" AND (note LIKE '%{0}%' OR subject LIKE '%{1}%')", EscapeSql(txtSearchterms.Text), EscapeSql(txtSearchterms.Text));
                        break;
                    case 1: // 타이틀
                        WhereQuery += string.Format(" AND subject LIKE '%{0}%'", EscapeSql(txtSearchterms.Text));
                        break;
                    case 2: // 내용
                        WhereQuery += string.Format(" AND note LIKE '%{0}%'", EscapeSql(txtSearchterms.Text));
                        break;
                    default:
                        break;
                }
            }

            // The filters are appended after the closing parenthesis of the OR group, so they
            // limit every branch of it.
            _Query += WhereQuery;

            try
            {
                //  ==================  일정정보 정상한 Table Select ==================
                m_dtTable = GVar.Db.GetDataTable(_Query);

                //  ==================  순번간격 Table Select ==================  
                _Query = "SELECT * FROM schedules AS s";
                // Cycle 5 rows are taken with no date limit in SQL. The loop below keeps those
                // that started on or before dt, so they appear on every day from their start
                // onward, as in the month expansion.
                _Query += " WHERE";
                _Query += " s.cycle = 5";
                _Query += WhereQuery;

                DataTable _dtCycleWeeks = GVar.Db.GetDataTable(_Query);

                if (_dtCycleWeeks != null)
                {
                    for (int i = 0; i < _dtCycleWeeks.Rows.Count; i++)
                    {
                        DateTime _dateTime = DateTime.Parse(_dtCycleWeeks.Rows[i]["start_date"].ToString());

                        // Formatting dt as yyyy-MM-dd and parsing it back drops the time of day
                        // before comparing with the start date.
                        if (DateTime.Parse(dt.ToString("yyyy-MM-dd")).CompareTo(_dateTime) >= 0)
                        {
                            m_dtTable.Rows.Add(_dtCycleWeeks.Rows[i].ItemArray);
                        }
                    }
                }

                //  ==================  개월간격 Table Select ==================  
                if (m_dtTable != null)
                {
                    // Month-period rows started on or before dt. A row on dt itself is added as
                    // is; otherwise it is added only when dt is a whole multiple of period months
                    // after the start and the shifted date is dt itself.
                    _Query = " SELECT *";
                    _Query += " FROM schedules WHERE cycle = 4 ";
                    _Query += string.Format(" AND start_date <= '{0:yyyy-MM-dd}'", dt.ToString("yyyy-MM-dd"));
                    _Query += WhereQuery;

                    DataTable _dtMonths = GVar.Db.GetDataTable(_Query);

                    if (_dtMonths.Rows.Count > 0)
                    {
                        foreach (DataRow dw in _dtMonths.Rows)
                        {
                            DateTime dt20 = DateTime.Parse(dw["start_date"].ToString());

                            // Comparing ToShortDateString results ignores the time part. Both
                            // sides are formatted with the same current culture.
                            if (dt20.Date.ToShortDateString() == dt.ToShortDateString())
                            {
                                dw["start_date"] = dt20;
                                m_dtTable.Rows.Add(dw.ItemArray);
                                continue;
                            }
                            var end = dt;
                            // Unlike the month view there is no minus one here, because the target
                            // is dt itself. Example: a start on the 15th with period 2 matches a
                            // dt two months later on the 15th. A dt on the 14th gives a shifted
                            // date of the 15th and is skipped.
                            int diffOfMonths = (end.Year - dt20.Year) * 12 + end.Month - dt20.Month;
                            var months = int.Parse(dw["period"].ToString());

                            if (diffOfMonths > 0 && months != 0 && diffOfMonths % months == 0)
                            {
                                DateTime d = dt20.AddMonths(diffOfMonths);

                                if (d.Date.ToShortDateString() == dt.ToShortDateString())
                                {
                                    dw["start_date"] = d;
                                    m_dtTable.Rows.Add(dw.ItemArray);
                                }
                            }
                        }
                    }
                }

                // The same prefix as in RefreshSheet, added without the Contains check.
                if (chkHidden.IsChecked == false)
                {
                    for (int i = 0; i < m_dtTable.Rows.Count; i++)
                    {
                        if ((bool)m_dtTable.Rows[i]["hidden"])
                        {
                            m_dtTable.Rows[i]["subject"] = Properties.Resources.Str04744 + " " + m_dtTable.Rows[i]["subject"]?.ToString();
                        }
                    }
                }

                string getDate = string.Empty;
                string getTime = string.Empty;
                // The start_time column is rewritten into a full "date time" text. Recurring rows
                // (cycle > 0) take dt as their date, and one-off rows keep their own. An empty
                // time becomes 00:00. Example: a weekly row with 09:30 becomes dt's date followed
                // by 09:30. This column is what the day mapping set in thread_RunWorkerCompleted
                // reads.
                for (int i = 0; i < m_dtTable.Rows.Count; i++)
                {
                    if (GMod.ConvertToInt(m_dtTable.Rows[i]["cycle"].ToString()) > 0)
                    {
                        getDate = dt.ToString("yyyy-MM-dd");
                        getTime = m_dtTable.Rows[i]["start_time"].ToString();
                    }
                    else
                    {
                        getDate = DateTime.Parse(m_dtTable.Rows[i]["start_date"].ToString()).ToString("yyyy-MM-dd");
                        getTime = m_dtTable.Rows[i]["start_time"].ToString();
                    }

                    if (getTime == "")
                        getTime = getDate + " 00:00";
                    else
                        getTime = getDate + " " + getTime;

                    // 날짜로 변환
                    m_dtTable.Rows[i]["start_time"] = getTime;
                }
            }
            catch (Exception ex)
            {
                // On failure the storage stays detached and the day shows nothing.
                GMod.ExceptionCommon(ex);
                return;
            }

            // 스케줄러에 넘김
            this.dataScheduler1.Storage.AppointmentStorage.DataSource = m_dtTable;
        }

        /// <summary>
        /// 날짜 확인
        /// </summary>
        protected bool IsDate(string date)
        {
            // Uses DateTime.TryParse with the current culture. RefreshSheet relies on it to reject
            // day numbers the displayed month does not have, such as yyyy-02-30.
            DateTime dt;

            if (DateTime.TryParse(date, out dt))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 목록조회
        /// </summary>
        private void RefreshSheet_ListView()
        {
            // Clears the grid first, so a failed query leaves it empty rather than showing the
            // previous day.
            dataGrid1.ItemsSource = null;

            string _Query = string.Empty;

            // @RNUM is a MySQL session variable. The cross-joined (select @RNUM:= 0) resets it on
            // each run, so seq numbers the result rows from 1.
            _Query = " SELECT @RNUM:= @RNUM + 1 as seq,";
            _Query += " nidx, start_time, hidden, type, ";
            // Closed rows get the Str04744 text prefixed in SQL. The resource text is placed
            // straight into the SQL literal.
            _Query += " CASE WHEN hidden = 1 THEN CONCAT('" + Properties.Resources.Str04744 + " ', subject) ELSE subject END AS subject, ";
            // Cycles 0 to 3 get fixed text labels. Every other value, including 4 and 5, falls
            // into the ELSE label.
            _Query += " CASE WHEN cycle = 0 THEN '없음' WHEN cycle = 1 THEN '매주' ";
            _Query += " WHEN cycle = 2 THEN '매월' WHEN cycle = 3 THEN '매년' ELSE '개월주기' END AS cycle, ";
            // charge_name distinguishes company-wide rows, office rows and rows with charge_code
            // exactly 1. Any other charge_code leaves charge_name NULL, because the CASE has no
            // ELSE.
            _Query += " CASE WHEN charge_code = 0 AND ocode = 0 THEN '전체공용' ";
            _Query += " WHEN charge_code = 0 AND ocode <> 0 THEN '사업장용' ";
            _Query += " WHEN charge_code = 1 THEN '개인용' END AS charge_name";

            _Query += " FROM schedules ";
            _Query += " ,(select @RNUM:= 0) AS r ";
            // The date conditions match RefreshSheet_Day, but cycles 4 and 5 are neither excluded
            // nor expanded, so those rows are listed only on their own start date.
            _Query += string.Format(" WHERE (start_date = '{0:yyyy-MM-dd}'", dtpDate.DateText);
            _Query += string.Format("  OR (SUBSTRING(start_date, 9,2) = '{0}' AND cycle = 2 AND start_date < '{1}' )", dtpDate.DateTime.ToString("dd"), dtpDate.DateText);
            _Query += string.Format("  OR (WEEKDAY(start_date) = {0} AND cycle = 1 AND start_date < '{1}') ", ((int)dtpDate.DateTime.DayOfWeek + 6) % 7, dtpDate.DateText);
            // The trailing parenthesis closes the whole OR group, so the filters appended below
            // apply to all of it.
            _Query += string.Format("  OR (SUBSTRING(start_date, 6,5) = '{0}' AND cycle = 3 AND start_date < '{1}'))", dtpDate.DateTime.ToString("MM-dd"), dtpDate.DateText);

            string _WhereQuery = string.Empty;
            if (chkHidden.IsChecked == true)
                _WhereQuery += " AND hidden = 0";

            switch (cmbCharge.SelectedIndex)
            {
                case 0: // 전체공용
                    _WhereQuery += " AND ocode = 0 AND charge_code = 0";
                    break;
                case 1: // 사업장공용
                    _WhereQuery += " AND ocode = " + GVar.LoginUser.OfficeCode.ToString() + " AND charge_code = 0";
                    break;
                case 2: // 개인용
                    if (fbEmployee.Code != string.Empty && fbEmployee.IsEnabled)
                        _WhereQuery += " AND charge_code = " + GMod.ConvertToInt(fbEmployee.Code);
                    else
                        _WhereQuery += " AND charge_code = " + GVar.LoginUser.UserCode.ToString();
                    break;
                default:
                    break;
            }

            if (cmbType.SelectedIndex > 0)
            {
                _WhereQuery += " AND type = '" + EscapeSql(cmbType.SelectedValue?.ToString()) + "'";
            }

            if (!string.IsNullOrEmpty(txtSearchterms.Text))
            {
                switch (cmbSearchType.SelectedIndex)
                {
                    case 0: // 통합검색
                        _WhereQuery += string.Format(" AND (note LIKE '%{0}%' OR subject LIKE '%{1}%')", EscapeSql(txtSearchterms.Text), EscapeSql(txtSearchterms.Text));
                        break;
                    case 1: // 타이틀
                        _WhereQuery += string.Format(" AND subject LIKE '%{0}%'", EscapeSql(txtSearchterms.Text));
                        break;
                    case 2: // 내용
                        _WhereQuery += string.Format(" AND note LIKE '%{0}%'", EscapeSql(txtSearchterms.Text));
                        break;
                    default:
                        break;
                }
            }

            try
            {
                //  ==================  일정정보 정상한 Table Select ==================

                _Query += _WhereQuery;

                // Rows are ordered by nidx, and nidx becomes the primary key on the next steps.
                _Query += " ORDER BY nidx ";

                m_dtTable_list = GVar.Db.GetDataTable(_Query);
                // A primary key on nidx lets the table find rows by nidx.
                GVar.Db.CreateTablePrimaryKey(m_dtTable_list, new string[] { "nidx" });

                dataGrid1.ItemsSource = m_dtTable_list;

                // An empty result shows a short floating notice instead of a message box.
                if (m_dtTable_list.Rows.Count == 0)
                    FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);

                this.dataGrid1.View.Focus();
            }
            catch (Exception ex)
            {
                // Errors are reported by ExceptionCommon, and the grid stays unbound.
                GMod.ExceptionCommon(ex);
            }
        }

        private void PrintSetting()
        {
            // m_Items is rebuilt on each print, so the list report always gets the current config
            // values. The row height defaults to 26 and the font size to 9.
            m_Items.Clear();

            m_Items.Add("스케줄관리_목록조회인쇄줄높이", m_cfgForm.GetValue("스케줄관리_목록조회인쇄줄높이", "26"));
            m_Items.Add("스케줄관리_목록조회인쇄폰트크기", m_cfgForm.GetValue("스케줄관리_목록조회인쇄폰트크기", "9"));
        }

        /// <summary>
        /// 이전달 클릭 이벤트 처리기
        /// </summary>
        private void btnPrevMonth_Click(object sender, RoutedEventArgs e)
        {
            // In list mode the picker moves back one day, lastDate follows it, and the list is
            // reloaded for the new day.
            if (btnListView.IsChecked == true && dpDataGrid.Visibility == Visibility.Visible)
            {
                var _prevDate = dataScheduler1.LimitInterval;
                _prevDate.Start = dtpDate.DateTime.AddDays(-1);
                _prevDate.End = dtpDate.DateTime.AddDays(-1);
                dtpDate.DateTime = _prevDate.Start;
                lastDate = dtpDate.DateTime;
                RefreshSheet_ListView();
            }
            else
            {

                // In month view the interval moves back a whole month. End is computed from the
                // Start just changed, so the span stays one month long. The picker also moves back
                // a month, with AddMonths clamping the day, for example from the 31st to the 30th.
                if (dataScheduler1.ActiveViewType == SchedulerViewType.Month)
                {
                    var nextImsiDate = dataScheduler1.LimitInterval;

                    nextImsiDate.Start = nextImsiDate.Start.AddMonths(-1);
                    nextImsiDate.End = nextImsiDate.Start.AddMonths(1);

                    this.dtpDate.DateTime = this.dtpDate.DateTime.AddMonths(-1);
                    this.dataScheduler1.LimitInterval = nextImsiDate;

                    Resource DevResource = this.dataScheduler1.Storage.CreateResource(101);
                    // The month selection is set on the picker date before the reload.
                    this.dataScheduler1.ActiveView.SetSelection(new TimeInterval(dtpDate.DateTime, new TimeSpan(0, 0, 0)), DevResource);

                    btnMonthView.Content = Properties.Resources.Str00995;
                    RefreshSheet(false);
                }
                else
                {
                    // In day view the step is taken from lastDate, not from the picker.
                    // LimitInterval becomes a zero-length interval on the new day, and lastDate is
                    // updated so the next step continues from there.
                    var day = dataScheduler1.LimitInterval;
                    day.Start = lastDate.AddDays(-1);
                    day.End = lastDate.AddDays(-1);
                    dtpDate.DateTime = day.Start;

                    this.dataScheduler1.LimitInterval = day;
                    lastDate = dtpDate.DateTime;
                    RefreshSheet_Day(dtpDate.DateTime);
                }
            }
        }

        /// <summary>
        /// 다음달 클릭 이벤트 처리기
        /// </summary>
        private void btnNextMonth_Click(object sender, RoutedEventArgs e)
        {
            // Mirror of btnPrevMonth_Click one unit forward: one day in list mode, one month in
            // month view, and one day from lastDate in day view.
            if (btnListView.IsChecked == true && dpDataGrid.Visibility == Visibility.Visible)
            {
                var _nextDate = dataScheduler1.LimitInterval;
                _nextDate.Start = dtpDate.DateTime.AddDays(1);
                _nextDate.End = dtpDate.DateTime.AddDays(1);
                dtpDate.DateTime = _nextDate.Start;
                lastDate = dtpDate.DateTime;
                RefreshSheet_ListView();
            }
            else
            {

                if (dataScheduler1.ActiveViewType == SchedulerViewType.Month)
                {
                    var nextImsiDate = dataScheduler1.LimitInterval;
                    nextImsiDate.Start = nextImsiDate.Start.AddMonths(1);
                    nextImsiDate.End = nextImsiDate.Start.AddMonths(1);
                    this.dtpDate.DateTime = this.dtpDate.DateTime.AddMonths(1);
                    this.dataScheduler1.LimitInterval = nextImsiDate;

                    Resource DevResource = this.dataScheduler1.Storage.CreateResource(101);
                    this.dataScheduler1.ActiveView.SetSelection(new TimeInterval(dtpDate.DateTime, new TimeSpan(0, 0, 0)), DevResource);

                    btnMonthView.Content = Properties.Resources.Str00995;
                    RefreshSheet(false);
                }
                else
                {
                    var day = dataScheduler1.LimitInterval;
                    day.Start = lastDate.AddDays(1);
                    day.End = lastDate.AddDays(1);
                    dtpDate.DateTime = day.Start;

                    this.dataScheduler1.LimitInterval = day;
                    lastDate = dtpDate.DateTime;

                    RefreshSheet_Day(dtpDate.DateTime);
                }
            }
        }

        /// <summary>
        /// 월/주/일 보기 변경 클릭 이벤트 처리기
        /// </summary>
        private void btnMonthView_Click(object sender, RoutedEventArgs e)
        {
            // Leaving list mode comes first: the grid is hidden, the scheduler is shown and the
            // toggle is cleared, so the view switch below is visible.
            if (btnListView.IsChecked == true && dpDataGrid.Visibility == Visibility.Visible)
            {
                dpDataGrid.Visibility = Visibility.Collapsed;
                dpScheduler.Visibility = Visibility.Visible;
                btnListView.IsChecked = false;
            }

            // 일에서 달로 변환
            if (dataScheduler1.ActiveViewType == SchedulerViewType.Day)
            {
                // From day view: LimitInterval is set to the month that contains lastDate, from
                // its 1st to the 1st of the next month, and that day is selected.
                var _startDate = DateTime.Parse(lastDate.ToString("yyyy-MM-01"));
                var _endDate = _startDate.AddMonths(1);
                dataScheduler1.LimitInterval = new TimeInterval(_startDate, _endDate);

                if (dataScheduler1.ActiveViewType == SchedulerViewType.Month)
                {
                    var firstDate = new DateTime(_startDate.Year, _startDate.Month, 1);
                    int daysInMonth = DateTime.DaysInMonth(_startDate.Year, _startDate.Month);
                    int totalWeeks = (int)Math.Ceiling(((int)firstDate.DayOfWeek + daysInMonth) / 7.0);

                    this.dataScheduler1.MonthView.WeekCount = totalWeeks;
                }

                dataScheduler1.ActiveViewType = SchedulerViewType.Month;
                Resource DevResource = this.dataScheduler1.Storage.CreateResource(101);
                this.dataScheduler1.ActiveView.SetSelection(new TimeInterval(lastDate, new TimeSpan(0, 0, 0)), DevResource);

                btnMonthView.Content = Properties.Resources.Str00995;
                // The month is loaded directly. The view change also reaches
                // dataScheduler1_ActiveViewChanged, which reloads through the worker.
                RefreshSheet(false);
            }
            // 일, 달 >> 일
            else
            {
                // From month or any other view to Day: the picker date is selected and lastDate is
                // taken from that selection. No reload is called here; the day is loaded through
                // dataScheduler1_ActiveViewChanged and thread_RunWorkerCompleted.
                dataScheduler1.ActiveViewType = SchedulerViewType.Day;
                Resource DevResource = this.dataScheduler1.Storage.CreateResource(101);
                this.dataScheduler1.ActiveView.SetSelection(new TimeInterval(dtpDate.DateTime, new TimeSpan(0, 0, 0)), DevResource);

                lastDate = dataScheduler1.ActiveView.SelectedInterval.Start;

                btnMonthView.Content = Properties.Resources.Str04745;
            }

        }

        /// <summary>
        /// 사용자(FindBox) 조회 완료했을때
        /// </summary>
        private void fbEmployee_AfterFind(object sender, bool succ)
        {
            // Reloads whichever display is active once an employee lookup finishes. The success
            // flag is not checked.
            if (btnListView.IsChecked == true && dpDataGrid.Visibility == Visibility.Visible)
            {
                RefreshSheet_ListView();
                return;
            }

            if (dataScheduler1.ActiveViewType == SchedulerViewType.Day)
                RefreshSheet_Day(dtpDate.DateTime);
            else
                RefreshSheet(false);
        }

        private void cmbCharge_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // When the starting value is set in InitControls there was no previous item, so this
            // returns without refreshing and without saving the config.
            if (e.RemovedItems.Count == 0)
                return; // 스케쥴알림에서 값이변경될시 무한루프

            // The employee box is usable only for the personal charge. The queries ignore its code
            // while it is disabled.
            if (cmbCharge.SelectedIndex == 2)
                fbEmployee.IsEnabled = true;
            else
                fbEmployee.IsEnabled = false;

            if (btnListView.IsChecked == true && dpDataGrid.Visibility == Visibility.Visible)
                RefreshSheet_ListView();
            else
            {
                if (dataScheduler1.ActiveViewType == SchedulerViewType.Day)
                    RefreshSheet_Day(dtpDate.DateTime);
                else
                    RefreshSheet();
            }

            // Saves the key (0, 1 or 2) under the charge key that InitControls reads when the
            // default-charge flag is off.
            m_cfgForm.SetValue("스케줄관리_용도구분", cmbCharge.SelectedValue.ToString());
        }

        private void cmbType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same guard as cmbCharge_SelectionChanged: the first selection made while the combo
            // is filled does not trigger a reload.
            if (e.RemovedItems.Count == 0)
                return; // 스케쥴알림에서 값이변경될시 무한루프

            if (btnListView.IsChecked == true && dpDataGrid.Visibility == Visibility.Visible)
            {
                RefreshSheet_ListView();
                return;
            }

            if (dataScheduler1.ActiveViewType == SchedulerViewType.Day)
                RefreshSheet_Day(dtpDate.DateTime);
            else
                RefreshSheet();
        }

        /// <summary>
        /// 검색조건 액션 처리기
        /// </summary>
        private void txtSearchterms_Enter(object sender, KeyEventArgs e)
        {
            // Only Enter reloads; other keys just edit the text.
            if (e.Key == Key.Return)
            {
                if (btnListView.IsChecked == true && dpDataGrid.Visibility == Visibility.Visible)
                {
                    RefreshSheet_ListView();
                    return;
                }

                if (dataScheduler1.ActiveViewType == SchedulerViewType.Day)
                    RefreshSheet_Day(dtpDate.DateTime);
                else
                    RefreshSheet();
            }
        }

        /// <summary>
        /// 시작하기를 누를시 알림창에 적용하는 부분
        /// </summary>
        private void chkShowStart_Click(object sender, RoutedEventArgs e)
        {
            // Stored in GVar.ConfigPC rather than the form config, and read back by InitControls.
            GVar.ConfigPC.SetValue("스케줄관리_시작시알림", chkShowStart.IsChecked.ToString());
        }

        /// <summary>
        /// 오늘 버튼 클릭 이벤트 처리기
        /// </summary>
        private void btnToday_Click(object sender, RoutedEventArgs e)
        {
            // 달력 이동시 갱신필요하도록함
            var toDayIsPrevMonth = false;

            // The flag is true when the picker is not already in today's month and year. Only then
            // is the month reloaded after jumping to today; within the same month only the
            // selection moves.
            if (dtpDate.DateTime.Month == DateTime.Now.Month && dtpDate.DateTime.Year == DateTime.Now.Year)
                toDayIsPrevMonth = false;
            else
                toDayIsPrevMonth = true;

            this.dtpDate.ToDay();

            Resource DevResource = this.dataScheduler1.Storage.CreateResource(101);
            this.dataScheduler1.ActiveView.SetSelection(new TimeInterval(DateTime.Now, new TimeSpan(0, 0, 0)), DevResource);

            if (toDayIsPrevMonth)
                RefreshSheet(false);
        }

        /// <summary>
        /// 삭제 버튼 클릭 이벤트 처리기
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // Delete needs the DEL permission. The branch follows the list toggle's checked state.
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.DEL, false, true, true))
                return;

            if (btnListView.IsChecked == false)
                DataDelete();
            else
                DataDeleteListView();
        }

        /// <summary>
        /// 스케쥴 삭제
        /// </summary>
        private void DataDelete()
        {
            string whereQuery = string.Empty;
            string strMsg = string.Empty;
            Appointment apt = null;

            // In personal mode, deleting another employee's schedules is refused. GetCodeToInt(0)
            // yields 0 when the box has no code.
            if (cmbCharge.SelectedIndex == 2 && fbEmployee.GetCodeToInt(0) != GVar.LoginUser.UserCode)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04746);
                return;
            }

            List<int> trueCycle = new List<int>();

            if (dataScheduler1.SelectedAppointments.Count > 0)
            {
                // With an appointment selected, only the first selected one is deleted, by its
                // nidx. An empty nidx stops the delete with a notice.
                apt = dataScheduler1.SelectedAppointments[0];

                string _getNidx = apt.CustomFields["nidx"].ToString();

                if (_getNidx == string.Empty)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04747);
                    return;
                }

                whereQuery = " AND nidx = " + _getNidx;

                strMsg = string.Format(Properties.Resources.Str04748, apt.CustomFields["subject"].ToString());
            }
            else
            {
                // With nothing selected, every schedule falling on seletedDate within the current
                // charge filter is gathered: one-off rows on that date, monthly rows with the same
                // day number and yearly rows with the same MM-dd. The type, search and hidden
                // filters are not applied to this set.
                string _findQurey = string.Empty; ;
                // 해당일의 실제 스케쥴 조회
                if (dataScheduler1.ActiveViewType != SchedulerViewType.Month)
                    seletedDate = dtpDate.DateTime;
                _findQurey = " SELECT nidx FROM schedules";
                _findQurey += string.Format(" WHERE ((start_date = '{0:yyyy-MM-dd}'", seletedDate.ToString("yyyy-MM-dd"));
                _findQurey += " AND cycle = 0  ) ";
                _findQurey += " OR (cycle = 2 AND SUBSTRING(start_date, 9, 2) = '" + seletedDate.ToString("dd") + "' ) ";
                _findQurey += " OR (cycle = 3 AND SUBSTRING(start_date, 6, 5) = '" + seletedDate.ToString("MM-dd") + "' )) ";

                switch (cmbCharge.SelectedIndex)
                {
                    case 0: // 전체공용
                        whereQuery += " AND ocode = 0 AND charge_code = 0";
                        break;
                    case 1: // 사업장공용
                        whereQuery += " AND ocode = " + GVar.LoginUser.OfficeCode.ToString() + " AND charge_code = 0";
                        break;
                    case 2: // 개인용
                        if (fbEmployee.Code != string.Empty && fbEmployee.IsEnabled)
                            whereQuery += " AND charge_code = " + GMod.ConvertToInt(fbEmployee.Code);
                        else
                            whereQuery += " AND charge_code = " + GVar.LoginUser.UserCode.ToString();
                        break;
                    default:
                        break;
                }

                _findQurey += whereQuery;

                var getDataTable = GVar.Db.GetDataTable(_findQurey);
                if (getDataTable.Rows.Count > 0)
                {
                    // The first column of each row is nidx, converted to int.
                    trueCycle = getDataTable.AsEnumerable().Select(r => GMod.ConvertToInt(r[0].ToString())).ToList();
                }

                // 현재 스케줄의 날짜에 해당하는 주간 조회
                TimeInterval scheduleView = this.dataScheduler1.LimitInterval;
                // Weekly rows that started before the end of LimitInterval are loaded, then
                // filtered in memory to those on seletedDate's weekday.
                _findQurey = " SELECT nidx, ";
                // WEEKDAY + 1 maps Monday to 1 through Sunday to 7. The selected date's DayOfWeek
                // (Sunday 0) is shifted the same way below, so Sunday compares as 7.
                _findQurey += " WEEKDAY(start_date) + 1 AS dayofweek FROM schedules WHERE cycle = 1 ";
                _findQurey += string.Format(" AND start_date < '{0:yyyy-MM-dd}'", scheduleView.End.ToString("yyyy-MM-dd"));
                _findQurey += whereQuery;

                DataTable _dtCycleWeek = GVar.Db.GetDataTable(_findQurey);

                if (_dtCycleWeek.Rows.Count > 0)
                {
                    // Example: a Sunday (0) gives (0 + 6) % 7 + 1 = 7, and a Wednesday (3) gives
                    // 3, matching the shifted WEEKDAY values from the query.
                    var getCycleWeek = _dtCycleWeek.Select(" dayofweek = " + (((int)seletedDate.DayOfWeek + 6) % 7 + 1));

                    if (getCycleWeek.Length > 0)
                    {
                        var thisWeek = getCycleWeek.AsEnumerable().Select(r => GMod.ConvertToInt(r[0].ToString())).ToList();
                        trueCycle = trueCycle.Concat(thisWeek).ToList();
                    }
                }

                if (trueCycle.Count > 0)
                {
                    // With matches, the clause is replaced by an id list such as " AND nidx in (
                    // 3, 8 ) ".
                    whereQuery = " AND nidx in ( " + string.Join(", ", trueCycle.ToArray()) + " ) ";
                }

                strMsg = Properties.Resources.Str04750;
            }

            // Nothing selected and no matching rows means there is nothing to delete, so the user
            // is asked to select one.
            if (dataScheduler1.SelectedAppointments.Count == 0 && trueCycle.Count == 0)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
                return;
            }

            // The caption is seletedDate formatted with the Str04751 resource as the format
            // string. Answering No cancels the delete.
            if (MsgBox.ShowYesNo(strMsg, seletedDate.ToString(Properties.Resources.Str04751)) == MessageBoxResult.No)
                return;

            m_dbObject = new SchedulesTable(GVar.Db);
            // DeleteDate receives a clause that starts with " AND". A false result shows a failure
            // notice and skips the reload.
            if (!m_dbObject.DeleteDate(whereQuery))
            {
                FloatMsg.Show(Properties.Resources.MSG_DEL_FAIL);
                return;
            }

            FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, Owner);
            // Reloads through RefreshSheet, which also puts the scheduler into Month view.
            RefreshSheet();
        }

        /// <summary>
        /// 목록보기 > 스케쥴 삭제
        /// </summary>
        private void DataDeleteListView()
        {
            string whereQuery = string.Empty;
            string strMsg = string.Empty;

            // Same rules as DataDelete, but the selection comes from the list grid and the date
            // always comes from the picker.
            if (cmbCharge.SelectedIndex == 2 && fbEmployee.GetCodeToInt(0) != GVar.LoginUser.UserCode)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04746);
                return;
            }

            List<int> trueCycle = new List<int>();

            if (dataGrid1.SelectedItems.Count > 0)
            {
                var _getNidx = ((DataRowView)dataGrid1.SelectedItems[0])["nidx"].ToString();

                if (_getNidx == string.Empty)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04747);
                    return;
                }

                whereQuery = " AND nidx = " + _getNidx;

                strMsg = string.Format(Properties.Resources.Str04748, ((DataRowView)dataGrid1.SelectedItems[0])["subject"].ToString());
            }
            else
            {
                string _findQurey = string.Empty; ;
                // 해당일의 실제 스케쥴 조회
                seletedDate = dtpDate.DateTime;
                _findQurey = " SELECT nidx FROM schedules";
                _findQurey += string.Format(" WHERE ((start_date = '{0:yyyy-MM-dd}'", seletedDate.ToString("yyyy-MM-dd"));
                _findQurey += " AND cycle = 0  ) ";
                _findQurey += " OR (cycle = 2 AND SUBSTRING(start_date, 9, 2) = '" + seletedDate.ToString("dd") + "' ) ";
                _findQurey += " OR (cycle = 3 AND SUBSTRING(start_date, 6, 5) = '" + seletedDate.ToString("MM-dd") + "' )) ";

                switch (cmbCharge.SelectedIndex)
                {
                    case 0: // 전체공용
                        whereQuery += " AND ocode = 0 AND charge_code = 0";
                        break;
                    case 1: // 사업장공용
                        whereQuery += " AND ocode = " + GVar.LoginUser.OfficeCode.ToString() + " AND charge_code = 0";
                        break;
                    case 2: // 개인용
                        if (fbEmployee.Code != string.Empty && fbEmployee.IsEnabled)
                            whereQuery += " AND charge_code = " + GMod.ConvertToInt(fbEmployee.Code);
                        else
                            whereQuery += " AND charge_code = " + GVar.LoginUser.UserCode.ToString();
                        break;
                    default:
                        break;
                }

                _findQurey += whereQuery;

                var getDataTable = GVar.Db.GetDataTable(_findQurey);
                if (getDataTable.Rows.Count > 0)
                {
                    trueCycle = getDataTable.AsEnumerable().Select(r => GMod.ConvertToInt(r[0].ToString())).ToList();
                }

                // 현재 선택일 이전의 주간 조회
                _findQurey = " SELECT nidx, ";
                _findQurey += " WEEKDAY(start_date) + 1 AS dayofweek FROM schedules WHERE cycle = 1 ";
                // Weekly candidates here must start strictly before the picker date.
                _findQurey += string.Format(" AND start_date < '{0:yyyy-MM-dd}'", dtpDate.DateText);
                _findQurey += whereQuery;

                DataTable _dtCycleWeek = GVar.Db.GetDataTable(_findQurey);

                if (_dtCycleWeek.Rows.Count > 0)
                {
                    var getCycleWeek = _dtCycleWeek.Select(" dayofweek = " + (((int)seletedDate.DayOfWeek + 6) % 7 + 1));

                    if (getCycleWeek.Length > 0)
                    {
                        var thisWeek = getCycleWeek.AsEnumerable().Select(r => GMod.ConvertToInt(r[0].ToString())).ToList();
                        trueCycle = trueCycle.Concat(thisWeek).ToList();
                    }
                }

                if (trueCycle.Count > 0)
                {
                    whereQuery = " AND nidx in ( " + string.Join(", ", trueCycle.ToArray()) + " ) ";
                }

                strMsg = Properties.Resources.Str04750;
            }

            if (dataGrid1.SelectedItems.Count == 0 && trueCycle.Count == 0)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
                return;
            }

            if (MsgBox.ShowYesNo(strMsg, seletedDate.ToString(Properties.Resources.Str04751)) == MessageBoxResult.No)
                return;

            // After a successful delete the list is reloaded, not the scheduler.
            m_dbObject = new SchedulesTable(GVar.Db);
            if (!m_dbObject.DeleteDate(whereQuery))
            {
                FloatMsg.Show(Properties.Resources.MSG_DEL_FAIL);
                return;
            }

            FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, Owner);
            RefreshSheet_ListView();
        }

        /// <summary>
        /// 스케쥴러 팝업 무효화
        /// </summary>
        private void dataScheduler1_PopupMenuShowing(object sender, SchedulerMenuEventArgs e)
        {
            // Removes every entry from the scheduler's right-click menu.
            e.Menu.Items.Clear();
        }

        /// <summary>
        /// 스케쥴러 편집 form 스키쥴러의 form
        /// </summary>
        private void dataScheduler1_EditAppointmentFormShowing(object sender, EditAppointmentFormEventArgs e)
        {
            // The built-in edit form is suppressed, and ScheduleSaveWindow is shown instead.
            e.Form = null;
            e.Cancel = true;

            ScheduleSaveWindow window = null;
            Appointment apt = null;

            if (dataScheduler1.SelectedAppointments.Count > 0)
            {
                window = new ScheduleSaveWindow(SaveMode.EDIT);
                window.m_SelectedDate = dataScheduler1.SelectedInterval.Start;

                apt = dataScheduler1.SelectedAppointments[0];

                // A non-empty realDiv marks a generated copy of a repeating schedule. It is
                // refused, and the message shows the realDiv value: the original date for most
                // copies, the occurrence date itself for daily-stepped ones.
                if (apt.CustomFields["realDiv"].ToString() != "")
                {
                    MsgBox.ShowExclamation(Properties.Resources.Str04749 + apt.CustomFields["realDiv"].ToString());
                    return;
                }
            }
            else
            {
                window = new ScheduleSaveWindow(SaveMode.ADDNEW);
                window.m_SelectedDate = dataScheduler1.SelectedInterval.Start;
                // New schedules start with the charge key selected in the combo.
                window.m_Charge = GMod.ConvertToInt(cmbCharge.SelectedValue);
                apt = e.Appointment;
            }

            window.m_SchedulerViewType = dataScheduler1.ActiveViewType;
            window.m_apt = apt;

            window.Owner = Window.GetWindow(this);
            window.ShowDialog();

            if (window.DialogResult == true)
            {
                // After OK the month is reloaded, which also sets Month view.
                RefreshSheet();
            }
        }

        /// <summary>
        /// 종결은 숨기기
        /// </summary>
        private void chkHidden_Click(object sender, RoutedEventArgs e)
        {
            // The choice is saved to the form config before the reload, so InitControls restores
            // it next time.
            m_cfgForm.SetValue("스케줄관리_종결숨김", chkHidden.IsChecked.ToString());

            if (btnListView.IsChecked == true && dpDataGrid.Visibility == Visibility.Visible)
            {
                RefreshSheet_ListView();
                return;
            }

            if (dataScheduler1.ActiveViewType == SchedulerViewType.Day)
                RefreshSheet_Day(dtpDate.DateTime);
            else
                RefreshSheet();
        }

        /// <summary>
        /// 해당일에 맞게 스케쥴러를 변경
        /// </summary>
        private void dtpDate_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            // 리스트인 상황
            if (btnListView.IsChecked == true && dpDataGrid.Visibility == Visibility.Visible)
            {
                // In list mode the new date becomes lastDate and the list is reloaded.
                lastDate = dtpDate.DateTime;
                RefreshSheet_ListView();
                return;
            }

            if (dataScheduler1.ActiveViewType == SchedulerViewType.Month)
            {
                // In month view only LimitInterval and the week count are updated to the picked
                // month. No data query runs here.
                ChangeWeekCount();
                return;
            }

            // 일인 상황
            var day = dataScheduler1.LimitInterval;

            // In day view LimitInterval becomes a zero-length interval on the picked day, which is
            // then loaded.
            day.Start = dtpDate.DateTime;

            day.End = dtpDate.DateTime;
            this.dataScheduler1.LimitInterval = day;

            // Day 인경우 해당 Day를 넘김
            RefreshSheet_Day(dtpDate.DateTime);
        }

        /// <summary>
        /// 스케쥴러 작성 더블클릭시 창출력 
        /// </summary>
        private void dataScheduler1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Marks the double-click handled, so the scheduler's own handling of it does not also
            // run.
            e.Handled = true;
            ScheduleSaveWindow window = null;
            Appointment apt = null;

            if (dataScheduler1.SelectedAppointments.Count == 0)
            {
                window = new ScheduleSaveWindow(SaveMode.ADDNEW);
                window.m_SelectedDate = dataScheduler1.SelectedInterval.Start;
                window.m_Charge = GMod.ConvertToInt(cmbCharge.SelectedValue);
                // With nothing selected, a new Normal appointment from the storage is handed to
                // the save window.
                apt = this.dataScheduler1.Storage.CreateAppointment(AppointmentType.Normal);
            }
            else
            {
                window = new ScheduleSaveWindow(SaveMode.EDIT);
                window.m_SelectedDate = dataScheduler1.SelectedInterval.Start;
                apt = dataScheduler1.SelectedAppointments[0];
            }

            window.m_SchedulerViewType = dataScheduler1.ActiveViewType;
            window.m_apt = apt;

            window.Owner = Window.GetWindow(this);
            window.ShowDialog();

            // Month view reloads the month. Other views reload the day held in lastDate.
            if (dataScheduler1.ActiveViewType == SchedulerViewType.Month)
            {
                if (window.DialogResult == true)
                {
                    RefreshSheet();
                }
            }
            else
            {
                if (window.DialogResult == true)
                {
                    RefreshSheet_Day(lastDate);
                }
            }


        }

        /// <summary>
        /// 선택된 일 변경시 날짜변경
        /// </summary>
        private void dataScheduler1_SelectionChanged(object sender, EventArgs e)
        {
            // Only month view syncs the picker. Selections on days borrowed from adjacent months
            // fall outside [LimitInterval.Start, End), are ignored, and leave both seletedDate and
            // the picker unchanged.
            if (dataScheduler1.ActiveViewType == SchedulerViewType.Month)
            {
                if (dataScheduler1.LimitInterval.Start.CompareTo(dataScheduler1.ActiveView.SelectedInterval.Start) <= 0)
                {
                    if (dataScheduler1.LimitInterval.End.CompareTo(dataScheduler1.ActiveView.SelectedInterval.Start) > 0)
                    {
                        seletedDate = dataScheduler1.ActiveView.SelectedInterval.Start;
                        dtpDate.DateTime = seletedDate;
                    }
                }
            }
        }

        /// <summary>
        /// 스케줄러 크기 조절 무효화
        /// </summary>
        private void dataScheduler1_AppointmentResizing(object sender, DevExpress.XtraScheduler.AppointmentResizeEventArgs e)
        {
            // Resizing an appointment by dragging is refused.
            e.Handled = true;
            e.Allow = false;
        }

        /// <summary>
        /// 이전,다음 클릭시 반응없도록
        /// </summary>
        private void dataScheduler1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Every key pressed inside the scheduler is marked handled, which blocks its keyboard
            // navigation. PreviewKeyDown tunnels from the outer element inward, so the form's
            // F-key handler has already run by then.
            e.Handled = true;
        }

        /// <summary>
        /// 주 갯수 변경
        /// </summary>
        private void ChangeWeekCount()
        {
            // LimitInterval is reset to the picker's whole month. In month view the week rows are
            // sized with the same formula as InitControls; for example, a 30-day month starting on
            // Friday (5) gives ceil(35/7) = 5.
            var _startDate = DateTime.Parse(dtpDate.DateTime.ToString("yyyy-MM-01"));
            var _endDate = _startDate.AddMonths(1);
            dataScheduler1.LimitInterval = new TimeInterval(_startDate, _endDate);

            if (dataScheduler1.ActiveViewType == SchedulerViewType.Month)
            {
                var firstDate = new DateTime(_startDate.Year, _startDate.Month, 1);
                int daysInMonth = DateTime.DaysInMonth(_startDate.Year, _startDate.Month);
                int totalWeeks = (int)Math.Ceiling(((int)firstDate.DayOfWeek + daysInMonth) / 7.0);

                this.dataScheduler1.MonthView.WeekCount = totalWeeks;
            }
        }

        /// <summary>
        /// thread 리셋
        /// </summary>
        private void thread_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Only a 50 ms pause on a worker thread. The completed handler runs after it, outside
            // the ActiveViewChanged call in which the view changed.
            System.Threading.Thread.Sleep(50);
        }

        /// <summary>
        /// 스레드 리셋 알림
        /// </summary>
        private void thread_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // The mapping object may not exist yet while the control is still being built.
            if (thisMapping == null)
                return;

            // Any view other than Month is forced to Day. The picker and lastDate follow the
            // selected day, Start and End map to the start_time and end_time columns, and the day
            // is loaded. RefreshSheet_Day rewrites start_time into full date-time text for this
            // mapping.
            if (dataScheduler1.ActiveViewType != SchedulerViewType.Month)
            {
                // 달력 초기화
                lastDate = dataScheduler1.ActiveView.SelectedInterval.Start;
                dtpDate.DateTime = lastDate;
                btnMonthView.Content = Properties.Resources.Str04745;
                dataScheduler1.ActiveViewType = SchedulerViewType.Day;

                // 일별 화면으로 변경
                thisMapping.Start = "start_time";
                thisMapping.End = "end_time";
                thisMapping.Subject = "subject";
                thisMapping.Description = "note";
                RefreshSheet_Day(dataScheduler1.SelectedInterval.Start);
            }
            else
            {
                // 월별 화면으로 변경
                dataScheduler1.ActiveViewType = SchedulerViewType.Month;
                // Month maps to start_date first. RefreshSheet then remaps Start and End to
                // scheduleTime after binding the new table.
                thisMapping.Start = "start_date";
                thisMapping.End = "start_date";
                thisMapping.Subject = "subject";
                thisMapping.Description = "note";
                RefreshSheet();
            }

            // The worker disposes of itself once the reload is done.
            thread.Dispose();
        }

        /// <summary>
        /// 화면 변경 호출
        /// </summary>
        private void ActiveViewChange()
        {
            // Each view change replaces any earlier worker, and a fresh one with the same two
            // handlers is started.
            if (thread != null)
            {
                thread.Dispose();
                thread = null;
            }

            thread = new System.ComponentModel.BackgroundWorker();
            thread.DoWork += new System.ComponentModel.DoWorkEventHandler(thread_DoWork);
            thread.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(thread_RunWorkerCompleted);
            thread.RunWorkerAsync();
        }

        /// <summary>
        /// 스케줄러 보기 변경시 실행
        /// </summary>
        private void dataScheduler1_ActiveViewChanged(object sender, EventArgs e)
        {
            // View changes raised before the mapping exists are ignored.
            if (thisMapping == null)
                return;

            ActiveViewChange();
        }

        /// <summary>
        /// 옵션창 호출
        /// </summary>
        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            // The option dialog edits m_cfgForm directly. On OK only the font fields are re-read,
            // and they take effect at the next reload.
            var _frmscheduleoption = new ScheduleOptionWindow(m_cfgForm);
            _frmscheduleoption.Owner = this.Owner;

            if (_frmscheduleoption.ShowDialog() != true)
                return;

            InitFormConfig();
        }

        /// <summary>
        /// 펼쳐보기
        /// </summary>
        private void btnListView_Click(object sender, RoutedEventArgs e)
        {
            // Checked shows the list grid for the picker date. Unchecked returns to the scheduler
            // with LimitInterval set to the picker's month.
            if (btnListView.IsChecked == true)
            {
                dpScheduler.Visibility = Visibility.Collapsed;
                dpDataGrid.Visibility = Visibility.Visible;
                RefreshSheet_ListView();
                return;
            }
            
            dpScheduler.Visibility = Visibility.Visible;
            dpDataGrid.Visibility = Visibility.Collapsed;

            DateTime _startDate = dtpDate.DateTime;
            var _nowDate = DateTime.Parse(_startDate.ToString("yyyy-MM-01"));
            var _endDate = _nowDate.AddMonths(1);
            dataScheduler1.LimitInterval = new TimeInterval(_nowDate, _endDate);

            if (dataScheduler1.ActiveViewType == SchedulerViewType.Month)
            {
                // In month view the picker date is selected and the month is reloaded.
                Resource DevResource = this.dataScheduler1.Storage.CreateResource(101);
                this.dataScheduler1.ActiveView.SetSelection(new TimeInterval(dtpDate.DateTime, new TimeSpan(0, 0, 0)), DevResource);

                RefreshSheet();
            }
            else
            {
                // Otherwise LimitInterval becomes a zero-length interval on the picker date,
                // lastDate follows it, and the day is loaded.
                var day = dataScheduler1.LimitInterval;
                lastDate = dtpDate.DateTime;
                day.Start = dtpDate.DateTime;
                day.End = dtpDate.DateTime;

                dataScheduler1.LimitInterval = day;
                RefreshSheet_Day(dtpDate.DateTime);
            }

        }

        /// <summary>
        /// Grid 더블클릭시 작성창 호출
        /// </summary>
        private void dataGridView_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            // Opens the save window in edit mode by nidx, with no appointment object, using the
            // picker date and Day as context. After OK only the list is reloaded.
            if (dataGrid1.SelectedItem != null)
            {
                DataRowView getdataDrv = (DataRowView)dataGrid1.SelectedItems[0];

                ScheduleSaveWindow window = new ScheduleSaveWindow(SaveMode.EDIT);
                window.m_SelectedDate = dtpDate.DateTime;
                window.m_SchedulerViewType = SchedulerViewType.Day;
                window.m_apt = null;
                window.getNidx = GMod.ConvertToInt(getdataDrv.Row["nidx"].ToString());

                window.Owner = Window.GetWindow(this);
                window.ShowDialog();

                // 리스트 화면에서만
                if (window.DialogResult == true)
                {
                    RefreshSheet_ListView();
                }
            }
        }

        /// <summary>
        /// 인쇄옵션 호출
        /// </summary>
        private void btnPrintOption_Click(object sender, RoutedEventArgs e)
        {
            // The dialog writes the print options into m_cfgForm, and btnPrint, PrintSetting and
            // PrintSchedules read them at print time.
            var wnd = new ScheduleManagePrintSettingDialog(m_cfgForm);
            wnd.Owner = Window.GetWindow(this);
            wnd.ShowDialog();
        }

        /// <summary>
        /// 지정일 출력
        /// </summary>
        private void btnSelectDayPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing the chosen day needs the (GV)PrintYn permission; without it a notice is
            // shown.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            PrintSchedules(dtpDate.DateTime);
        }

        private void PrintSchedules(DateTime _date)
        {
            string sWhereText = string.Empty;
            string _msg = string.Empty;
            DataTable dtList = null;

            // The select returns rows on _date plus every repeating row except cycle 4, with no
            // date limit. The last OR repeats the first condition for cycle 0. Weekday, day and
            // month-day matching is done in memory below.
            sWhereText = "SELECT *";
            sWhereText += " FROM schedules";
            sWhereText += string.Format(" WHERE ((start_date = '{0:yyyy-MM-dd}'", _date.ToString("yyyy-MM-dd"));
            sWhereText += " OR cycle > 0)";
            sWhereText += string.Format(" OR (start_date = '{0:yyyy-MM-dd}' AND cycle = 0 ))", _date.ToString("yyyy-MM-dd"));
            sWhereText += " AND cycle <> 4";

            if (chkHidden.IsChecked == true)
                _msg += " AND hidden = 0";

            switch (cmbCharge.SelectedIndex)
            {
                case 0: // 전체공용
                    _msg += " AND ocode = 0 AND charge_code = 0";
                    break;
                case 1: // 사업장공용
                    _msg += " AND ocode = " + GVar.LoginUser.OfficeCode.ToString() + " AND charge_code = 0";
                    break;
                case 2: // 개인용
                    if (fbEmployee.Code != string.Empty && fbEmployee.IsEnabled)
                        _msg += " AND charge_code = " + GMod.ConvertToInt(fbEmployee.Code);
                    else
                        _msg += " AND charge_code = " + GVar.LoginUser.UserCode.ToString();
                    break;
                default:
                    break;
            }

            if (cmbType.SelectedIndex > 0)
            {
                _msg += " AND type = '" + EscapeSql(cmbType.SelectedValue?.ToString()) + "'";
            }

            if (!string.IsNullOrEmpty(txtSearchterms.Text))
            {
                var selectedIndex = cmbSearchType.SelectedIndex;
                switch (selectedIndex)
                {
                    case 0: // 통합검색
                        _msg += string.Format(" AND (note LIKE '%{0}%' OR subject LIKE '%{1}%')", EscapeSql(txtSearchterms.Text), EscapeSql(txtSearchterms.Text));
                        break;
                    case 1: // 타이틀
                        _msg += string.Format(" AND subject LIKE '%{0}%'", EscapeSql(txtSearchterms.Text));
                        break;
                    case 2: // 내용
                        _msg += string.Format(" AND note LIKE '%{0}%'", EscapeSql(txtSearchterms.Text));
                        break;
                    default:
                        break;
                }
            }

            // Rows are ordered by office, charge, date and time. The final result is sorted again
            // by start_time.
            sWhereText += _msg;
            sWhereText += " ORDER BY ocode, charge_code, start_date, start_time";


            try
            {
                //  ==================  일정정보 정상한 Table Select ==================
                dtList = GVar.Db.GetDataTable(sWhereText);

                if (dtList != null)
                {
                    //  ==================  개월간격 Table Select ==================
                    sWhereText = " SELECT *";
                    sWhereText += " FROM schedules WHERE cycle = 4 ";
                    sWhereText += string.Format(" AND start_date <= '{0:yyyy-MM-dd}'", _date.ToString("yyyy-MM-dd"));
                    sWhereText += _msg;

                    DataTable _dtMonths = GVar.Db.GetDataTable(sWhereText);

                    if (_dtMonths.Rows.Count > 0)
                    {
                        foreach (DataRow dw in _dtMonths.Rows)
                        {
                            DateTime dt20 = DateTime.Parse(dw["start_date"].ToString());

                            if (dt20.Date.ToShortDateString() == _date.ToShortDateString())
                            {
                                dw["start_date"] = dt20;
                                dtList.Rows.Add(dw.ItemArray);
                            }
                            else
                            {
                                var end = _date;
                                int diffOfMonths = (end.Year - dt20.Year) * 12 + end.Month - dt20.Month;
                                var months = int.Parse(dw["period"].ToString());

                                if (diffOfMonths > 0 && months != 0 && diffOfMonths % months == 0)
                                {
                                    DateTime d = dt20.AddMonths(diffOfMonths);

                                    if (d.Date.ToShortDateString() == _date.ToShortDateString())
                                    {
                                        dw["start_date"] = d;
                                        dtList.Rows.Add(dw.ItemArray);
                                    }
                                }
                            }
                        }

                        _dtMonths.Dispose();
                        _dtMonths = null;
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure is reported by ExceptionCommon and nothing is printed.
                GMod.ExceptionCommon(ex);
                return;
            }

            if (dtList.Rows.Count == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str14216);
                return;
            }


            // Clone copies only the schema, so _dtResult starts empty with the same columns.
            DataTable _dtResult = dtList.Clone();

            for (int i = 0; i < dtList.Rows.Count; i++)
            {
                var _boolSetRow = true;
                // The cast expects start_date to come back as a DateTime column.
                var dt = (DateTime)dtList.Rows[i]["start_date"];
                var selectedIndex = int.Parse(dtList.Rows[i]["cycle"].ToString());
                // Weekly rows are kept on the same weekday, monthly rows on the same day number,
                // and yearly rows on the same month and day. Cycle 0 and any other cycle,
                // including 4 and 5, have no case that clears the flag, so they are always kept.
                switch (selectedIndex)
                {
                    case 1: // 매주
                        if (dt.DayOfWeek != _date.DayOfWeek)
                            _boolSetRow = false;
                        break;
                    case 2: // 매월
                        if (dt.Day != _date.Day)
                            _boolSetRow = false;
                        break;

                    case 3: // 매년
                        if (dt.Month == _date.Month && dt.Day == _date.Day)
                            _boolSetRow = true;
                        else
                            _boolSetRow = false;
                        break;

                    case 0: // 반복없음
                        break;
                }

                if (_boolSetRow == true)
                {
                    DataRow dw = _dtResult.NewRow();
                    dw.ItemArray = dtList.Rows[i].ItemArray;
                    // Surrounding whitespace is trimmed from note so the printed cell holds only
                    // the text.
                    dw["note"] = dw["note"].ToString().Trim();
                    _dtResult.Rows.Add(dw);
                }
            }

            dtList.Dispose();
            dtList = null;

            // Every row may be filtered out even when the query returned some, so the empty check
            // is repeated.
            if (_dtResult.Rows.Count == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str14216);
                return;
            }

            // 정렬
            _dtResult = new DataView(_dtResult) { Sort = "start_time ASC" }.ToTable();

            // 그리드 뷰 출력
            dataGridPrint.ItemsSource = _dtResult;
            // The title is the date followed by the Str04816 text filled with the weekday name.
            // The office name is on the left, and the page is landscape.
            MjDataGridPrintContent content = new MjDataGridPrintContent();
            content.Header.Title = _date.ToString("yyyy-MM-dd") + string.Format(Properties.Resources.Str04816, _date.ToString("dddd"));
            content.Header.LeftText = GVar.LoginUser.OfficeName;
            content.IsLandscape = true;

            ((DevExpress.Xpf.Grid.TableView)dataGridPrint.View).BestFitColumns();
            // The grid print font uses the same config key as the day scheduler print, defaulting
            // to 9.
            dataGridPrint.mjdatagridprintoption.PrintTextFont = double.Parse(m_cfgForm.GetValue("스케줄관리_인쇄_일별_스케줄폰트크기", "9"));

            // 그리드 결과출력
            dataGridPrint.PrintDialog(content);

            // 초기화
            dataGridPrint.ItemsSource = null;

            // Unbound first, then disposed, so the print grid does not keep the table.
            _dtResult.Dispose();
            _dtResult = null;
        }

        /// <summary>
        /// Only the charge_code column is rewritten. Its text uses the same three resources as the
        /// charge combo.
        /// </summary>
        private void dataGridPrint_CustomColumnDisplayText(object sender, DevExpress.Xpf.Grid.CustomColumnDisplayTextEventArgs e)
        {
            if (e.Column.FieldName != "charge_code")
                return;

            var _dr = e.Row as DataRowView;

            // Both codes zero gives the first label, a non-zero office with charge zero gives the
            // second, and any non-zero charge_code gives the third.
            if (_dr["ocode"].ToString() == "0" && _dr["charge_code"].ToString() == "0")
                e.DisplayText = Properties.Resources.Str04728;
            else if (_dr["ocode"].ToString() != "0" && _dr["charge_code"].ToString() == "0")
                e.DisplayText = Properties.Resources.Str04729;
            else
                e.DisplayText = Properties.Resources.Str04756;
        }
    }
}

/*
 * Lists the accounting voucher detail lines of the logged-in office in a grid grouped by deal
 * date, and lets the user query, edit, multi-edit, delete, print, export them and generate journal
 * entries that are still missing for payment and receive rows. The constructor creates the master
 * and detail table objects and loads the form and grid configs; Window_Loaded then runs
 * InitControls and InitSpread, and Window_ContentRendered checks authority and clicks the query
 * button. RefreshSheet builds SQL from GetSqlSelect plus a WHERE clause chosen by the filter
 * controls, and loads m_dtTableMain, which is the grid's ItemsSource and is keyed on midx plus seq
 * for later lookups. Other screens call the static SendDataChangedMsg to set NeedRefreshState, and
 * the next tab activation reloads the sheet when it is above zero. Deleting removes detail rows
 * from the database and from m_dtTableMain, then drops each master whose detail lines are all gone
 * from the loaded table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using DevExpress.Xpf.Docking;
using MjWpfForms;
using MjWpfControls;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Core;
using DevExpress.XtraReports.UI;
using MjLib;

namespace J3Main
{
	/// <summary>
	/// 회계전표 관리 [UC]
	/// </summary>
	[System.ComponentModel.DesignTimeVisible(false)]
	public partial class AcntBookManageUC : MdiChildCommon
	{
		#region * NeedRefreshState : int - (0:DoNothing, 1:ManageWindow-JustRefresh)
		/// <summary>
		/// Set from outside through SendDataChangedMsg and read in Window_MdiTabActivated, which
		/// reloads for any value above zero and then resets it to 0.
		/// </summary>
		int NeedRefreshState { get; set; }
		#endregion

		#region + SendDataChangedMsg(_state) : void
		/// <summary>
		/// 메인 윈도우에 NeedRefresh 상태를 보냄
		/// </summary>
		public static void SendDataChangedMsg(int _state)
		{
			// The lookup key is the type name, an underscore and an empty suffix, so it is always
			// "AcntBookManageUC_".
			string winKey = string.Format("{0}_{1}", typeof(AcntBookManageUC).Name, string.Empty);
			// The "as" cast gives null when the panel is missing or is not this control, and the
			// method then returns without changing any state.
			var manageWindow = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(winKey, false) as AcntBookManageUC;
			if (manageWindow == null) {
				return;
			}

			// 자료갱신 필요표시
			manageWindow.NeedRefreshState = _state;
		}
		#endregion

        #region + CONSTRUCTS
        public AcntBookManageUC()
        {
            this.InitializeComponent();

            // The master and detail table objects share GVar.Db; m_dbDet supplies the key field
            // names used for Find, the primary key and deletes.
            m_dbMst = new DbObject.AccountBookMstTable(GVar.Db);
            m_dbDet = new DbObject.AccountBookDetTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            // The grid config is looked up by the form config's ID, so m_cfgForm must be loaded
            // first.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            // The first MdiTabActivated event is skipped because Window_ContentRendered already
            // performs the initial query.
            m_isFirstActivate = true;

            // Starts at 0 so that activation does nothing until another screen reports a change.
            NeedRefreshState = 0;
        }
        public AcntBookManageUC(Params _pa) : this()
        {
            // The parameterless constructor leaves m_initParm null, and Window_Loaded replaces it
            // with default Params before it is read.
            m_initParm = _pa;
        }
        #endregion

        #region + CONFIGS

        /// <summary>
        /// Used in the FROM and INNER JOIN of GetSqlSelect, where master and detail rows are joined
        /// on midx.
        /// </summary>
        const string MST_TABLE_NAME = "accountbook_m";
        const string DET_TABLE_NAME = "accountbook_d";

        #endregion

        #region + VARIABLES
        DbObject.AccountBookMstTable m_dbMst;
        DbObject.AccountBookDetTable m_dbDet;
        /// <summary>
        /// Holds the rows of the last RefreshSheet. It is null until a query succeeds and carries a
        /// primary key on midx plus seq, which delete, copy and RefreshSheetMidx rely on for
        /// Rows.Find.
        /// </summary>
        DataTable m_dtTableMain;
        MjLib.IConfigManager m_cfgForm;
        MjLib.IConfigManager m_cfgGrid;
        /// <summary>
        /// True only until the first tab activation.
        /// </summary>
        bool m_isFirstActivate;
        /// <summary>
        /// Initial filter values: dates, customer and account. Zero or empty values mean no preset.
        /// </summary>
        AcntBookManageUC.Params m_initParm;
        #endregion

        #region # Window_Loaded(sender, e) : void - 컨트롤 초기화
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Defaults are today for both dates and no customer or account preset.
            if (m_initParm == null)
            {
                m_initParm = new Params();
            }

            // LoadedCommon decides whether the screen may open at all; on false the control closes
            // before any controls are filled.
            if (!LoadedCommon(m_cfgForm))
            {
                this.Close();
                return;
            }

            if (!InitControls())
                this.Close();
        }
        #endregion

        #region # static DateTime m_lastCrateCheckTime;
        /// <summary>
        /// Static, so the ten-minute throttle in RefreshSheet is shared by every instance. Its
        /// default value is DateTime.MinValue, so the first check after start-up always runs.
        /// </summary>
        static DateTime m_lastCrateCheckTime;
        #endregion

        #region # InitControls() : bool - 컨트롤 초기화
        private bool InitControls()
        {
            termDate.SelectedDate1 = m_initParm.Date1;
            termDate.SelectedDate2 = m_initParm.Date2;
            // The customer find box is limited to the logged-in user's office code.
            AcntCustomersFindWindow.Params parms = new AcntCustomersFindWindow.Params("");
            parms.Ocode = GVar.LoginUser.OfficeCode;
            fbAcntCustomer.Parms = parms;
            // A customer code of 0 means no preset; otherwise the find box shows the given code
            // and name.
            if (m_initParm.AcntCustomerCode != 0)
            {
                fbAcntCustomer.SetTextCode(m_initParm.AcntCustomerCode, m_initParm.AcntCustomerName);
            }
            // An empty account code leaves the account find box blank.
            if (m_initParm.AccountCode != string.Empty)
            {
                fbAcntCode.SetTextCode(m_initParm.AccountCode, m_initParm.AccountName);
            }

            cmbInputType.ItemsSource = GMod.GetCodeDictionaryAcntInputType().DefaultView;
            // Index 0 is selected during setup. ComboBox_SelectionChanged ignores a change with no
            // removed items, so this initial selection does not start a query.
            cmbInputType.SelectedIndex = 0;

            // The slip type combo gets an ALL entry on top, and RefreshSheet treats index 0 as no
            // slip type filter.
            J3Main.Modules.FillComboBoxUtil.Fill(this.cmbslip_type, GMod.GetCodeDictionary_Dt(20), J3Main.Modules.FillComboBoxUtil.TopItemType.ALL);

            InitSpread();
            InitFormConfig();

            return true;
        }
        #endregion

        #region # InitSpread()
        private void InitSpread()
        {
            // The VIEW style uses the layout stored in m_cfgGrid; Window_Closing saves it back
            // through MjSaveLayout.
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
            // The creator and updater columns are given separate lists built by the same call.
            this.cmbColDataCreator.ItemsSource = DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);
            this.cmbColDataUpdater.ItemsSource = DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);
            
            this.cmbColInputType.ItemsSource = GMod.GetCodeDictionary(7);
            
            // Both amount columns use the decimal count from the database config, which is the
            // same value passed to the summaries below.
            dataGrid1.SetColumnTypeNumber("dr_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("cr_amt", GVar.ConfigDB.OptAmtDecNum);

            // Grouping by deal date matches the ORDER BY in RefreshSheet; RefreshSheet expands all
            // groups after loading.
            dataGrid1.GroupBy(this.col_dealdate);
            // The Custom type routes the total calculation through dataGrid1_CustomSummary, which
            // swaps amounts for deposit and payment slips.
            dataGrid1.AddTotalSummary("dr_amt", GVar.ConfigDB.OptAmtDecNum, DevExpress.Data.SummaryItemType.Custom);
			dataGrid1.AddTotalSummary("cr_amt", GVar.ConfigDB.OptAmtDecNum, DevExpress.Data.SummaryItemType.Custom);
        }
        #endregion

        #region # InitFormConfig() : 설정에 의한 폼 초기화
        private void InitFormConfig()
        {
        }
        #endregion

        #region # Window_ContentRendered(sender, e) - 컨텐츠 렌더링이 끝난후 - 조회
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Without view/use authority the control closes before any data is loaded.
            if (GVar.Auth.CheckAuth(this.GetType().Name, DbObject.AuthorityType.VIEW_OR_USE, false, true, true) == false)
            {
                this.Close();
                return;
            }

            // Raising Click runs btnQuery_Click, so the initial load also goes through the amount
            // range check in IsValidRange.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
        #endregion

        #region # Window_Closing(sender, e) : 폼 닫힐때
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // ClosingCommon receives the form config and the grid layout is saved, so the next
            // open restores both.
            this.ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }
        #endregion

        #region # Window_MdiTabActivated(sender, e) : 활성화되면 - 자료갱신이 필요하면 갱신
        /// <summary>
        /// 활성화되면 - 자료갱신이 필요하면 갱신
        /// </summary>
        private void Window_MdiTabActivated(object sender, DevExpress.Xpf.Docking.Base.DockItemActivatedEventArgs e)
        {
            // The first activation only clears the flag, because Window_ContentRendered handles
            // the first load.
            if (m_isFirstActivate)
            {
                m_isFirstActivate = false;
                return;
            }

            // Another screen set a positive state while this tab was inactive, so the data is
            // reloaded and the flag cleared, which prevents a second reload on the next
            // activation.
            if (NeedRefreshState > 0)
            {
                RefreshSheet();
                NeedRefreshState = 0;
            }
        }
        #endregion

        #region # Window_PreviewKeyDown(sender, e) - B단축키 처리

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 new, F4 delete, F5 query and F7 print act only when no modifier is held and then
            // mark the key handled. F3, F6 and every other key pass on unhandled.
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        Modules.ControlsUtil.PerformClick(btnNew);
                        e.Handled = true;
                    }
                    break;

                case Key.F4:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        Modules.ControlsUtil.PerformClick(btnDel);
                        e.Handled = true;
                    }
                    break;

                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        Modules.ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;

                case Key.F3:
                case Key.F6:
                    break;

                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        Modules.ControlsUtil.PerformClick(btnPrint);
                        e.Handled = true;
                    }
                    break;
            }
        }
        #endregion

        #region # btnNew_Click(sender, e) : 신규
        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            // MdiChildShow may return an already open save screen instead of the new instance, so
            // both cases are handled below.
            var win = new AcntBookSaveUC();
            var win2 = ((MainWindow)Application.Current.MainWindow).MdiChildShow(win, false, true) as AcntBookSaveUC;
            if (win2 == null)
                return;

            var nowTime = DateTime.Today;
            // A freshly shown screen receives today's date through SetArgs. An existing screen is
            // told to start a new slip with DoNewSlip instead.
            if (win2 == win)
            {
                // Built from today's year, month and day with no time part, so it equals
                // DateTime.Today.
                var dt = new DateTime(nowTime.Year, nowTime.Month, nowTime.Day);
                var dict = new Dictionary<string, object>();
                dict.Add("dealdate", dt);
                win2.SetArgs(dict);
            }
            else
            {
                win2.DoNewSlip(nowTime);
            }
        }
        #endregion

        #region # btnPay_Click(sender, e) : 입금/출금지급 버튼
        private void btnPay_Click(object sender, RoutedEventArgs e)
        {
            BizMode mode = BizMode.SALE;
            // The receive button selects SALE; any other sender, the pay button included, selects
            // BUY.
            if (sender == btnRecv)
                mode = BizMode.SALE;
            else
                mode = BizMode.BUY;

            // The modeless check applies only when the PC config value is exactly "True". An open
            // modeless window is closed first and then looked up again.
            Window win = GVar.ConfigPC.GetValue("입금모달리스", "False") == "True" ? Modules.ControlsUtil.GetExistWindow(typeof(CallaVel.RecvPaySaveWindow_modeless)) : null;
            if (win != null)
            {
                win.Close();
                win = Modules.ControlsUtil.GetExistWindow(typeof(CallaVel.RecvPaySaveWindow_modeless));
            }
            // When the window still exists after Close, for example because closing was cancelled,
            // no second window is opened.
            if (win != null)
                return;

            if (GVar.ConfigPC.GetValue("입금모달리스", "False") == "True")
            {
                // The modeless window is shown and the method returns at once, so the sheet is not
                // refreshed on this path.
                var paySaveWindow = new CallaVel.RecvPaySaveWindow_modeless(SaveMode.ADDNEW, mode, -1) {                
                    Owner = this.Owner,
                    IsShowContinue = false,
                    m_bSaleYn = false,
                    m_SaleBuyCode = -1,
                };

                paySaveWindow.Show();
                return;
            }

            // The modal dialog refreshes the sheet only when it returns true.
            if (new RecvPaySaveWindow(SaveMode.ADDNEW, mode, -1) { Owner = this.Owner, IsShowContinue = false, m_bSaleYn = false, m_SaleBuyCode = -1 }.ShowDialog() == true)
                RefreshSheet();
        }
        #endregion

        #region # btnPrint_Click(sender, e) : 인쇄 - 그리드뷰
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Without print authority an information message is shown and nothing is printed.
            if (GVar.Auth.GetValue("(GV)PrintYn", DbObject.AuthorityType.VIEW_OR_USE) == false) //인쇄 권한이 없습니다.
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str11068, "");
                return;
            }

            MjDataGridPrintContent printData = new MjDataGridPrintContent();
            printData.Header.Title = Title;
            printData.Header.LeftText = GVar.LoginUser.OfficeName;
            // With a voucher id entered the header shows that id, because RefreshSheet then
            // ignores the date range; otherwise it shows the two dates.
            if (txtMidx.Text != string.Empty)
            {
                printData.Header.CenterText = string.Format(Properties.Resources.Str06834, txtMidx.Text);
            }
            else
            {
                printData.Header.CenterText = string.Format(Properties.Resources.Str06835, termDate.SelectedDate1.ToShortDateString(), termDate.SelectedDate2.ToShortDateString());
            }
            printData.IsLandscape = true;
            dataGrid1.PrintDialog(printData);
        }
        #endregion

        #region # btnMultiPrint_Click(sender, e) : 다건인쇄 - 편집기를 사용한 인쇄. 동시에 여러개의 결의서를 인쇄 가능하다.
        private void btnMultiPrint_Click(object sender, RoutedEventArgs e)
        {
            // Approval line and column widths come from the save screen's user config, filled in
            // by PrintSetting.
            Dictionary<string, object> printSettings = new Dictionary<string, object>();
            this.PrintSetting(printSettings);

            // An open multi-print window is reused below instead of creating a second one.
            Window win = Modules.ControlsUtil.GetExistWindow(typeof(AcntBookMultiPrintWindow));
            List<string> sMidxList = new List<string>();
            string temp_midx = string.Empty;
            AcntBookMultiPrintWindow.Params param = new AcntBookMultiPrintWindow.Params();
            param.Date1 = termDate.SelectedDate1;
            param.Date2 = termDate.SelectedDate2;
            //
            // 선택row 
            //
            foreach (var selected in dataGrid1.SelectedItems)
            {
                var row = ((DataRowView)selected).Row;
                // Only a change from the previous row's midx adds an entry, so consecutive
                // selected rows of one voucher give one entry; for example selected midx 5, 5, 7
                // give [5, 7].
                if (temp_midx != row["midx"].ToString())
                {
                    temp_midx = row["midx"].ToString();
                    sMidxList.Add(temp_midx);
                }
            }
            param.sMidxList = sMidxList;

            // A new window receives the settings in its constructor; an existing one is
            // reinitialised through SetInitWindow and then brought to the front.
            if (win == null)
            {
                win = new AcntBookMultiPrintWindow(printSettings, param);
                win.Show();
            }
            else
            {
                (win as AcntBookMultiPrintWindow).SetInitWindow(printSettings, param);
                win.Show();
                win.Focus();
            }
        }
        #endregion
        #region # btnMidxGroupPrint_Click(sender, e) : midx 기준 분리인쇄
        private void btnMidxGroupPrint_Click(object sender, RoutedEventArgs e)
        {
            // With nothing selected a message is shown and no report is built.
            if (dataGrid1.SelectedItems.Count <= 0)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return;
            }

            Dictionary<string, object> printSettings = new Dictionary<string, object>();
            this.PrintSetting(printSettings);

            XtraReport op_rpt = new XtraReport();
            List<string> sMidxList = new List<string>();
            string temp_midx = string.Empty;
            string str_midx = string.Empty;
            //
            // 선택row 
            //
            foreach (var selected in dataGrid1.SelectedItems)
            {
                var row = ((DataRowView)selected).Row;
                // Collects the distinct consecutive midx values and also builds a comma list for
                // the UPDATE below; for example midx 12 then 15 give "12,15".
                if (temp_midx != row["midx"].ToString())
                {
                    temp_midx = row["midx"].ToString();
                    sMidxList.Add(temp_midx);

                    if (str_midx != string.Empty)
                        str_midx += ",";
                    str_midx += temp_midx;
                }
            }
            // One report per voucher. Each is rendered on its own and its pages are appended to
            // op_rpt.
            XtraReport[] rpts = new XtraReport[sMidxList.Count];

            for (int i = 0; i < sMidxList.Count; i++)
            {
                string sqlSlct = string.Empty;
                sqlSlct = GetSqlSelect();
                //
                // midx에 대한 자료 조회 where 필수
                //
                sqlSlct = sqlSlct + " WHERE " + string.Format("m.midx = {0}", sMidxList[i]);
                sqlSlct = sqlSlct + " AND " + string.Format("m.ocode = {0}", GVar.LoginUser.OfficeCode);
                sqlSlct = sqlSlct + " AND " + "d.is_cash_side = 0";

                System.Data.DataTable dt = GVar.Db.GetDataTable(sqlSlct, true, false);

                // dt2 is a one-row header table (date, id, number, remarks, office name, creator,
                // creation time) taken from the first detail row of the voucher.
                DataTable dt2 = new DataTable();
                dt2.Columns.Add("dealdate", typeof(string));
                dt2.Columns.Add("midx", typeof(string));
                dt2.Columns.Add("dealnum", typeof(string));
                dt2.Columns.Add("remarks", typeof(string));
                dt2.Columns.Add("comp_name", typeof(string));
                dt2.Columns.Add("data_creator_name", typeof(string));
                dt2.Columns.Add("data_created_m", typeof(System.DateTime));

                DataRow row2 = dt2.NewRow();
                // The deal date is formatted as yyyy-MM-dd text because the header column is typed
                // string.
                row2["dealdate"] = string.Format("{0:yyyy-MM-dd}", dt.Rows[0]["dealdate"]);
                row2["remarks"] = dt.Rows[0]["remarks"].ToString();
                row2["midx"] = dt.Rows[0]["midx"].ToString();
                row2["dealnum"] = dt.Rows[0]["dealnum"].ToString();
                row2["comp_name"] = dt.Rows[0]["comp_name"].ToString();
                row2["data_creator_name"] = dt.Rows[0]["data_creator_name"].ToString();
                row2["data_created_m"] = dt.Rows[0]["data_created_m"];
                dt2.Rows.Add(row2);

                // The report receives the header table, the detail rows and the print settings.
                rpts[i] = new J3Main.BaseClasses.Report.AcntReport(dt2, dt, printSettings);
                rpts[i].CreateDocument();
                // After CreateDocument the voucher's pages are added to the combined report, so
                // one preview shows every selected voucher in order.
                op_rpt.Pages.AddRange(rpts[i].Pages);
            }

            // Page numbers run through the merged pages instead of restarting for each voucher.
            op_rpt.PrintingSystem.ContinuousPageNumbering = true;
            //프린트 미리보기 표시
            var model = new MjXtraReportPreviewModel(op_rpt);
            // The preview hides the open, save, document map and send options.
            model.IsOpenButtonVisible = false;
            model.IsSaveButtonVisible = false;
            model.IsDocumentMapVisible = false;
            model.IsSendVisible = false;
            op_rpt.PrintingSystem.ContinuousPageNumbering = true; ;
            new DevExpress.Xpf.Printing.DocumentPreviewWindow()
            {
                Owner = Window.GetWindow(this),
                Model = model,
                WindowState = WindowState.Maximized
            }.ShowDialog();

            string result = string.Empty;
            // Only a preview that reports a print sets receipt_yn for every voucher in the comma
            // list.
            if (model.bPrintResult == true)
            {
                result = "UPDATE accountbook_m SET receipt_yn = True WHERE midx in (" + str_midx + ")";

                // An error message is shown when the UPDATE affects no rows.
                if (GVar.Db.ExecuteNonQuery(result) <= 0)
                {
                    MsgBox.ShowError(J3Main.Properties.Resources.Str04280, ""); //"결재받음을 정상적으로 적용하지 못했습니다.");
                    return;
                }
            }

        }
        /// <summary>
        /// Reads the print settings from the save screen's user config and adds them to the
        /// dictionary under the same key names. The caller passes a new dictionary, because Add
        /// throws on a key that already exists.
        /// </summary>
        private void PrintSetting(Dictionary<string, object> _printSettings)
        {
            //인쇄 설정 읽어서 보내기
            var conf = GMod.GetUserConfig(typeof(AcntBookSaveUC).Name);

            // The approval line defaults to ";;;" when it has not been configured.
            var top = conf.GetValue("회계전표_결재라인", ";;;");
            _printSettings.Add("회계전표_결재라인", top);
            // bool.Parse and double.Parse below throw when a stored value is not a valid bool or
            // number.
            bool bFoot = bool.Parse(conf.GetValue("회계전표_등록일시표시", false.ToString()));
            _printSettings.Add("회계전표_등록일시표시", bFoot);

            double cl1, cl2, cl3, cl4, cl5, cl6, total;
            cl1 = 0; cl2 = 0; cl3 = 0; cl4 = 0; cl5 = 0; cl6 = 0; total = 0;
            // The six column widths default to 140, 155, 182, 119, 119 and 0, and each is added to
            // the running total.
            cl1 = double.Parse(conf.GetValue("회계전표_칼럼길이1", "140"));
            _printSettings.Add("회계전표_칼럼길이1", cl1);
            total = total + cl1;
            cl2 = double.Parse(conf.GetValue("회계전표_칼럼길이2", "155"));
            _printSettings.Add("회계전표_칼럼길이2", cl2);
            total = total + cl2;
            cl3 = double.Parse(conf.GetValue("회계전표_칼럼길이3", "182"));
            _printSettings.Add("회계전표_칼럼길이3", cl3);
            total = total + cl3;
            cl4 = double.Parse(conf.GetValue("회계전표_칼럼길이4", "119"));
            _printSettings.Add("회계전표_칼럼길이4", cl4);
            total = total + cl4;
            cl5 = double.Parse(conf.GetValue("회계전표_칼럼길이5", "119"));
            _printSettings.Add("회계전표_칼럼길이5", cl5);
            total = total + cl5;
            cl6 = double.Parse(conf.GetValue("회계전표_칼럼길이6", "0"));
            _printSettings.Add("회계전표_칼럼길이6", cl6);
            total = total + cl6;
            // The total is the sum of the six widths: 715 with the defaults.
            _printSettings.Add("회계전표_총길이", total);

        }
        #endregion

        #region # btnExcel_Click(sender, e) : 엑셀 버튼
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // 2015-01-22 수정. 그룹별로 금액이 출력되지 않음.
            dataGrid1.ClearGrouping();

            // Grouping is cleared and the deal date column moved to the front, so the export has a
            // flat table with the date first.
            dataGrid1.Columns["dealdate"].VisibleIndex = 0;
            // Blank amount cells in the loaded table are set to 0 before exporting; RefreshSheet
            // at the end reloads from the database and discards these changes.
            foreach (DataRow row in m_dtTableMain.Rows)
            {
                if(row["dr_amt"].ToString().Equals(""))
                {
                    row["dr_amt"] = 0;
                }
                if (row["cr_amt"].ToString().Equals(""))
                {
                    row["cr_amt"] = 0;
                }                
            }

            // The grid is exported with fixed options, then regrouped by deal date.
            GMod.ExportToExcel(dataGrid1, false, "", false, false, false, true, false, false, "", "", false);
            this.dataGrid1.GroupBy(this.col_dealdate);

            RefreshSheet();
        }
        #endregion


        #region # btnOption_Click(sender, e) : 옵션
        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            // InitFormConfig runs again only when the options dialog returns true.
            if (new AcntBookManageOptionWindow(m_cfgForm) { Owner = this.Owner }.ShowDialog() != true)
                return;

            InitFormConfig();
        }
        #endregion

        #region # btnCheckCreateAcnt_Click(sender, e)

        /// <summary>
        /// 미생성 분개자료 생성주기화
        /// </summary>
        private void btnCheckCreateAcnt_Click(object sender, RoutedEventArgs e)
        {
            // Non-silent mode asks for confirmation and reports how many entries were created.
            CheckCreateAcnt(false);
        }

        #endregion

        #region # btnQuery_Click : 버튼-조회
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // A "from" amount larger than "to" stops the query with a message.
            if (!IsValidRange())
				return;

            RefreshSheet();
        }
        #endregion

        #region # btnClose_Click : 버튼-닫기
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

        #region # btnDel_Click : 버튼-삭제
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // DeleteDetails returns the number of detail rows deleted. Only a positive count shows
            // the success message and tells the save screen that data changed.
            if (DeleteDetails() > 0)
            {
                FloatMsg.Show(J3Main.Properties.Resources.MSG_DEL_SUCC, this, false);
                AcntBookSaveUC.SendDataChangedMsg((int)SaveMode.EDIT);
            }
            // Focus returns to the grid whether or not anything was deleted.
            dataGrid1.View.Focus();
        }
        #endregion

        #region # btnMultiEdit_Click(sender, e) : 다중편집

        private void btnMultiEdit_Click(object sender, RoutedEventArgs e)
        {
            MutilEdit();
        }
        #endregion

        #region # findbox_AfterFind(sender, findData) : FindBox거래처, 상대계정 - 검색후 자료조회

        private void findbox_AfterFind(object sender, bool succ)
        {
            // Only a successful find re-runs the query.
            if (!succ)
                return;

            Modules.ControlsUtil.PerformClick(btnQuery);
        }
        #endregion

        #region # TextBox_KeyDown(sender, e) : KeyDown 이벤트 처리
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox _txtBox = sender as TextBox;

            // Enter runs the query and then puts focus back in the text box, because a query that
            // finds rows moves focus to the grid. Other keys go to MyMoveFocus.
            if (e.Key == Key.Return == true)
            {
                Modules.ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
                _txtBox.Focus();
            }
            else
                Modules.ControlsUtil.MyMoveFocus(sender, e);
        }
        #endregion

        #region # SetEnabledAllControls(_isEnabled) : 날자 제외한 모든 컨트롤의 Enabled설정값 처리
        /// <summary>
        /// termDate.IsEnabled stands for the current state of the whole group, so when it already
        /// matches the request nothing is changed.
        /// </summary>
        private void SetEnabledAllControls(bool _isEnabled)
        {
            if (termDate.IsEnabled == _isEnabled)
                return;

            // Both text boxes are disabled too; the TextChanged handlers enable the one being
            // edited again afterwards.
            txtMidx.IsEnabled = _isEnabled;
            txtDealNum.IsEnabled = _isEnabled;
            termDate.IsEnabled = _isEnabled;
            fbAcntCustomer.IsEnabled = _isEnabled;
            fbAcntCode.IsEnabled = _isEnabled;
            fbCreator.IsEnabled = _isEnabled;
            txtMstRemarks.IsEnabled = _isEnabled;
            txtBriefCont.IsEnabled = _isEnabled;
            cmbAutoSlip.IsEnabled = _isEnabled;
            cmbInputType.IsEnabled = _isEnabled;
            cmbIsPrint.IsEnabled = _isEnabled;
        }
        #endregion

        #region # txtMidx_TextChanged(sender, e) : 전표번호 텍스트가 바뀌었을때 컨트롤 활성화 비활성화 처리
        private void txtMidx_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Any text in the voucher id box disables the other filters, because RefreshSheet then
            // filters only by midx and office. Clearing the box enables them again.
            SetEnabledAllControls(this.txtMidx.Text == string.Empty);
            this.txtMidx.IsEnabled = true;
        }
        #endregion

        #region # txtDealNum_TextChanged(sender, e) : 전표번호(일자별1,2,3,4..) 텍스트가 바뀌었을때 컨트롤 활성화 비활성화 처리
        private void txtDealNum_TextChanged(object sender, TextChangedEventArgs e)
        {
            // A deal number works the same way: RefreshSheet then filters only by deal number and
            // office.
            SetEnabledAllControls(this.txtDealNum.Text == string.Empty);
            this.txtDealNum.IsEnabled = true;
        }
        #endregion

        #region # ComboBox_SelectionChanged(sender, e) - 전체 처리
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A change with no removed items, such as the first selection during setup, does not
            // start a query.
            if (e.RemovedItems.Count == 0)
                return;

            Modules.ControlsUtil.PerformClick(btnQuery);
        }

        #endregion
        #region # GetSqlSelect() : SQL-SELECT 문 (조건 없이 전체 Select SQL)

        /// <summary>
        /// Returns a SELECT without a WHERE clause; callers append their own conditions. Every join
        /// except account_cust is INNER, so detail lines whose slip type, account, charge employee,
        /// department, office or creator has no match are not returned, while lines without a
        /// customer are still listed.
        /// </summary>
        private string GetSqlSelect()
        {
            StringBuilder colSql = new StringBuilder();
            colSql.Append("SELECT m.midx, m.dealdate, m.dealnum, m.input_type, m.ocode");
            colSql.Append(", m.remarks");
            // input_type values from 50 to 59 get the second resource text and all others get the
            // first; the 50–59 range is the same one tested by the auto-slip filter in
            // RefreshSheet.
            colSql.AppendFormat(", IF(m.input_type < 50 OR m.input_type > 59, '{0}', '{1}') AS autoinput_text"
                , Properties.Resources.Str07009, Properties.Resources.Str02874);
            colSql.Append(", d.seq, d.slip_type, d.account_code, d.ac_ccode, d.brief_no, d.brief_cont");
            colSql.Append(", d.dr_amt, d.cr_amt, d.cash_amt, d.charge_code, d.dept_code, d.billnote_code");
            colSql.Append(", d.is_cash_side, d.data_created, d.data_creator, d.data_updated, d.data_updater");
            colSql.Append(", c20.name AS slip_type_name");
            // The account name is read through the alias that TransTblAlias builds from "b"; the
            // join added after the accounts join supplies it.
            colSql.AppendFormat(", {0}.name AS account_name", DbObject.AccountsTable.TransTblAlias("b"));
            colSql.Append(", c.co_name, c.comp_sn");
            colSql.Append(", e.name AS charge_name");
            colSql.Append(", d2.name AS dept_name");
            colSql.Append(", o.comp_name, e2.name AS data_creator_name");
            colSql.Append(", m.data_created AS data_created_m");
            colSql.Append(", m.receipt_yn");
            colSql.AppendFormat(" FROM {0} AS m", MST_TABLE_NAME);
            colSql.AppendFormat(" INNER JOIN {0} d ON m.midx = d.midx", DET_TABLE_NAME);
            // Slip type names come from code dictionary category 20, joined on the slip type code
            // together with GetTransWhr's condition.
            colSql.Append(" INNER JOIN " + GMod.GetTransTable("code_dictionary") + " c20 ON (d.slip_type=c20.code AND c20.cate_code=20" + GMod.GetTransWhr("c20") + ")");
            colSql.Append(" INNER JOIN accounts b ON d.account_code=b.code");
            colSql.Append(DbObject.AccountsTable.TransTblJoin("accounts", "b"));
            colSql.Append(" INNER JOIN employees e ON d.charge_code=e.code");
            colSql.Append(" INNER JOIN depart d2 ON d.dept_code=d2.code");
            colSql.Append(" INNER JOIN offices o ON m.ocode = o.code");
            colSql.Append(" INNER JOIN employees e2 ON m.data_creator = e2.code");
            colSql.Append(" LEFT JOIN account_cust c ON d.ac_ccode=c.code");
            // The amount subquery is added only when no voucher id is entered and at least one
            // amount bound is non-zero.
            if (txtMidx.Text == string.Empty) // midx 조건없을때
            {
                if (GMod.ConvertToDouble(txtFrom.Text) != 0 || GMod.ConvertToDouble(txtTo.Text) != 0)
                {
                    // For each voucher, t sums the non-cash-side debit and credit amounts under
                    // the same date, office, customer, creator and text filters, but without the
                    // account filter. For example, lines of 100 and 50 debit give t.dr_amt 150.
                    colSql.Append(" LEFT JOIN ( SELECT mm.midx, sum(dd.dr_amt) AS dr_amt, SUM(dd.cr_amt) AS cr_amt ");
                    colSql.Append(" FROM accountbook_m AS mm ");
                    colSql.Append(" INNER JOIN accountbook_d AS dd ON mm.midx = dd.midx ");
                    // BETWEEN includes both end dates, which are taken as text from the date
                    // control.
                    colSql.AppendFormat(" WHERE mm.dealdate BETWEEN '{0}' AND '{1}'", termDate.Text1, termDate.Text2);
                    colSql.Append(" AND dd.is_cash_side = 0");
                    colSql.AppendFormat(" AND mm.ocode = {0}", GVar.LoginUser.OfficeCode);
                    if (fbAcntCustomer.Code != string.Empty)
                        colSql.AppendFormat(" AND dd.ac_ccode = '{0}'", GVar.Db.AddSlashes(fbAcntCustomer.Code));
                    if (fbCreator.Code != string.Empty)
                        colSql.AppendFormat(" AND mm.data_creator = '{0}'", GVar.Db.AddSlashes(fbCreator.Code));
                    if (this.txtMstRemarks.Text != string.Empty)
                        colSql.AppendFormat(" AND mm.remarks LIKE '%{0}%'", GVar.Db.AddSlashes(this.txtMstRemarks.Text));
                    if (this.txtBriefCont.Text != string.Empty)
                        colSql.AppendFormat(" AND dd.brief_cont LIKE '%{0}%'", GVar.Db.AddSlashes(this.txtBriefCont.Text));
                    colSql.Append(" GROUP BY mm.midx ");
                    // The LEFT JOIN keeps rows that have no t match; RefreshSheet's amount
                    // condition then tests the t sums.
                    colSql.Append(" ) AS t ON m.midx = t.midx ");
                }
            }

            return colSql.ToString();
        }

        #endregion

        #region # RefreshSheet() : 시트 자료갱신
        private void RefreshSheet()
        {
            // When the form option named by resource Str06833 is true, missing entries are
            // generated silently at most once every ten minutes before the query.
            if (m_cfgForm.GetValue(J3Main.Properties.Resources.Str06833, false.ToString()) == bool.TrueString)
            {
                if (DateTime.Now.Subtract(m_lastCrateCheckTime).TotalMinutes >= 10)
                {
                    CheckCreateAcnt(true);
                }
            }
            // The old table is cleared first, so a failed query leaves the grid empty instead of
            // showing stale rows.
            if (m_dtTableMain != null)
            {
                m_dtTableMain.Clear();
            }

            var sql = new StringBuilder();
            sql.Append(GetSqlSelect());

            // Filter priority is voucher id, then deal number, then the full filter set. Only the
            // full set excludes cash-side lines, so the first two modes list every line of the
            // voucher.
            if (txtMidx.Text != string.Empty) // midx 조건있을때
            {
                sql.AppendFormat(" WHERE m.midx = '{0}'", GVar.Db.AddSlashes(txtMidx.Text));
                sql.AppendFormat(" AND m.ocode = {0}", GVar.LoginUser.OfficeCode);
            }
            else if (txtDealNum.Text != string.Empty) // 전표번호 조건 있을때
            {
                // Dashes are removed before matching; for example "12-3" becomes "123".
                sql.AppendFormat(" WHERE m.dealnum = '{0}'", GVar.Db.AddSlashes(txtDealNum.Text.Replace("-", "")));
                sql.AppendFormat(" AND m.ocode = {0}", GVar.LoginUser.OfficeCode);
            }
            else
            {
                sql.AppendFormat(" WHERE m.dealdate BETWEEN '{0}' AND '{1}'", termDate.Text1, termDate.Text2);
                sql.Append(" AND d.is_cash_side = 0");
                sql.AppendFormat(" AND m.ocode = {0}", GVar.LoginUser.OfficeCode);
                if (fbAcntCustomer.Code != string.Empty)
                    sql.AppendFormat(" AND d.ac_ccode = '{0}'", GVar.Db.AddSlashes(fbAcntCustomer.Code));
                if (fbAcntCode.Code != string.Empty)
                    sql.AppendFormat(" AND d.account_code = '{0}'", GVar.Db.AddSlashes(fbAcntCode.Code));
                if (fbCreator.Code != string.Empty)
                    sql.AppendFormat(" AND m.data_creator = '{0}'", GVar.Db.AddSlashes(fbCreator.Code));
                if (this.txtMstRemarks.Text != string.Empty)
                    sql.AppendFormat(" AND m.remarks LIKE '%{0}%'", GVar.Db.AddSlashes(this.txtMstRemarks.Text));
                if (this.txtBriefCont.Text != string.Empty)
                    sql.AppendFormat(" AND d.brief_cont LIKE '%{0}%'", GVar.Db.AddSlashes(this.txtBriefCont.Text));

                // Index 0 applies no auto-slip filter, 1 excludes input types 50–59 and 2 keeps
                // only 50–59.
                if (cmbAutoSlip.SelectedIndex == 1) // 일반자료
                    sql.Append(" AND (m.input_type < 50 OR m.input_type > 59)");
                else if (cmbAutoSlip.SelectedIndex == 2) // 생성자료
                    sql.Append(" AND m.input_type >= 50 AND m.input_type <= 59");

                // Selected value -2 restricts to input types 1, 30 and 40, and a value of 1 or
                // more matches that type alone, with 54 also matching 58. Zero and other negative
                // values add no condition. Convert.ToSByte throws for values outside -128 to 127.
                var sel = Convert.ToSByte(cmbInputType.SelectedValue);

                if (sel == -2)
                    sql.AppendFormat(" AND m.input_type IN (1, 30, 40)");
                else if (sel >= 1)
                {
                    if (sel == 54)
                        sql.AppendFormat(" AND m.input_type in ({0}, 58)", sel);// 거래일보에서 만들어진 수동분개 같이 보이기
                    else
                        sql.AppendFormat(" AND m.input_type = {0}", sel);
                }

                // Index 1 keeps only vouchers with receipt_yn true, 2 keeps only false, and 0
                // keeps both.
                if (cmbIsPrint.SelectedIndex == 1) // 결재받음 선택
                    sql.Append(" AND m.receipt_yn = True");
                else if (cmbIsPrint.SelectedIndex == 2) ////결재받지 않음 선택
                    sql.Append(" AND m.receipt_yn = False");
                
                #region 2015-04-14 수정. slip_type 이 select 되지 않음.
                // Index 0 is the ALL entry added when the combo was filled, so it adds no slip
                // type condition.
                if (this.cmbslip_type.SelectedIndex > 0)
                {
                    //slip_type
                    sql.AppendFormat(" AND c20.code = {0}", this.cmbslip_type.SelectedIndex);
                }
                #endregion

                #region 차대변 금액검색
                // A voucher matches when either its debit sum or its credit sum lies within the
                // range, bounds included; for example bounds 0 and 500 keep a voucher whose debit
                // total is 150.
                if (GMod.ConvertToDouble(txtFrom.Text) != 0 || GMod.ConvertToDouble(txtTo.Text) != 0)
                {
                    // 2015-01-22 수정 : 전표에서 금액 범위검색 되지 않음. 
                    sql.AppendFormat(" AND (t.dr_amt BETWEEN {0} AND {1} ", GMod.ConvertToDouble(txtFrom.Text), GMod.ConvertToDouble(txtTo.Text));
                    sql.AppendFormat(" OR t.cr_amt BETWEEN {0} AND {1} ) ", GMod.ConvertToDouble(txtFrom.Text), GMod.ConvertToDouble(txtTo.Text));
                }
                #endregion
            }

            // Matches the deal date grouping and keeps each voucher's lines together in seq order.
            sql.Append(" ORDER BY m.dealdate, m.midx, d.seq");

            var dbSql = sql.ToString();
            // A null result leaves the grid bound to the cleared table.
            m_dtTableMain = GVar.Db.GetDataTable(dbSql, true, false);
            if (m_dtTableMain == null)
                return;

            // The key on midx plus seq is what Rows.Find relies on in DeleteDetails,
            // CopySelectedRows and RefreshSheetMidx.
            GVar.Db.CreateTablePrimaryKey(this.m_dtTableMain, new string[] { m_dbDet.KeyField, m_dbDet.KeyField2 });
            this.dataGrid1.ItemsSource = m_dtTableMain;

            if (m_dtTableMain.Rows.Count == 0)
            {
                FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO, this, false);
            }
            else
            {
                // After a non-empty load all groups are expanded and focus moves to the last row.
                dataGrid1.ExpandAllGroups();
                dataGrid1.View.MoveLastRow();
                dataGrid1.View.Focus();
            }
        }

        #endregion

        #region # dataview_RowDoubleClick(sender, e) : 자료에서 더블클릭 하면
        private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            // Only a left-button double click opens the editor.
            if (e.ChangedButton != MouseButton.Left)
                return;

            DataEdit();
        }
        #endregion

        #region # dataGrid1_PreviewKeyDown(sender, e) : 그리드에서 키보드 이벤트 처리
        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter is marked handled before the edit opens, so the grid does not also process
                // the key.
                e.Handled = true;
                DataEdit();
            }
        }
        #endregion

        #region # dataGrid1_CustomSummary(sender, e) : CustomSummary 발생시 tags 에 관련자료 추가
        private void dataGrid1_CustomSummary(object sender, DevExpress.Data.CustomSummaryEventArgs e)
        {
            // Group summaries are left to their default calculation; only the grid totals are
            // computed here.
            if (e.IsTotalSummary == false)
                return; // 그룹 건너띔

            var item = (DevExpress.Xpf.Grid.GridSummaryItem)e.Item;

            if (e.SummaryProcess == DevExpress.Data.CustomSummaryProcess.Start)
            {
                e.TotalValue = (double)0;
            }
            else if (e.SummaryProcess == DevExpress.Data.CustomSummaryProcess.Calculate)
            {
                var rv = (System.Data.DataRowView)e.Row;
                var slipType = (AccountBookType)Convert.ToSByte(rv["slip_type"]);
                double val = e.FieldValue == null ? 0 : (double)e.FieldValue;
                // For a deposit slip row the debit total adds the row's credit amount, and for a
                // payment voucher row the credit total adds its debit amount. For example, a
                // payment voucher row with debit 300 adds 300 to both totals.
                if (item.FieldName == "dr_amt") // 차변합계 : 입금전표의 경우 값 바꿔치기
                {
                    if (slipType == AccountBookType.DepositSlip)
                        val = rv["cr_amt"] == DBNull.Value ? 0 : (double)rv["cr_amt"];
                }
                else if (item.FieldName == "cr_amt") // 대변합계 : 출금전표의 경우 값 바꿔치기
                {
                    if (slipType == AccountBookType.PaymentVoucher)
                        val = rv["dr_amt"] == DBNull.Value ? 0 : (double)rv["dr_amt"];
                }

                e.TotalValue = Convert.ToDouble(e.TotalValue) + val;
            }
        }
        #endregion

        #region # DataEdit() : 자료를 편집을 위한 페이지 호출
        private void DataEdit()
        {
            // A focused group row resolves to a data row of that group, so Enter or a double click
            // on a group header also opens a voucher.
            var row = GetFocusedRowView();
            if (row == null)
                return;

            int midx = (int)row["midx"];
            int seq = (int)row["seq"];
            // The save screen is created for the focused voucher and detail line. When
            // MdiChildShow returns an already open screen, that screen is told to load the line
            // instead.
            var win = new AcntBookSaveUC(midx, seq);
            var win2 = ((MainWindow)Application.Current.MainWindow).MdiChildShow(win) as AcntBookSaveUC;
            
            if (win2 == null)
                return;

            if (win2 != win)
                win2.RefreshDataTable(midx, seq);
        }
        #endregion

        #region # GetFocusedRowMidx() : 커서가 위치한 Row 의 저표번호(midx)를 가져옴
        /// <summary>
        /// 커서가 위치한 Row 의 저표번호(midx)를 가져옴
        /// </summary>
        private int GetFocusedRowMidx()
        {
            // Negative handles (group rows or no focus) and rows that are not DataRowViews give
            // -1.
            int focusedHandle = dataGrid1.View.FocusedRowHandle;
            if (focusedHandle < 0)
                return -1;

            var rv = dataGrid1.GetRow(focusedHandle) as System.Data.DataRowView;
            if (rv == null)
                return -1;

            return (int)rv.Row["midx"];
        }
        #endregion

        #region # GetFocusedRowView() : 커서가 위치한 Row 의 DataRowView 를 반환
        /// <summary>
        /// 커서가 위치한 Row 의 DataRowView 를 반환
        /// </summary>
        private System.Data.DataRowView GetFocusedRowView()
        {
            int focusedHandle = dataGrid1.View.FocusedRowHandle;
            // int.MinValue is the grid's invalid handle, so null is returned when no row is
            // focused.
            if (focusedHandle == int.MinValue)
                return null;

            // Other negative handles are group rows and are mapped to a data row inside that
            // group.
            if (dataGrid1.IsGroupRowHandle(focusedHandle))
                focusedHandle = dataGrid1.GetDataRowHandleByGroupRowHandle(focusedHandle);

            return dataGrid1.GetRow(focusedHandle) as System.Data.DataRowView;
        }
        #endregion

        #region # GetRowMidx(int _rowHandle) : 인자의 핸들에 해당하는 자료행의 저표번호(midx)를 반환
        /// <summary>
        /// 인자의 핸들에 해당하는 자료행의 저표번호(midx)를 반환
        /// </summary>
        private int GetRowMidx(int _rowHandle)
        {
            // Group and invalid handles are negative and give -1 instead of a midx.
            if (_rowHandle < 0)
                return -1;

            var rv = dataGrid1.GetRow(_rowHandle) as System.Data.DataRowView;
            if (rv == null)
                return -1;

            return (int)rv.Row["midx"];
        }
        #endregion

        #region # GetRowView(int _rowHandle) : 인자의 핸들에 해당하는 DataRowView 를 반환
        /// <summary>
        /// 인자의 핸들에 해당하는 DataRowView 를 반환
        /// </summary>
        private System.Data.DataRowView GetRowView(int _rowHandle)
        {
            // Negative handles return null without asking the grid.
            if (_rowHandle < 0)
                return null;

            return dataGrid1.GetRow(_rowHandle) as System.Data.DataRowView;
        }
        #endregion

        #region # IsValidDeleteMst(_dtRow) : 마스터 자료가 삭제가능한지 확인
        /// <summary>
        /// 마스터 자료가 삭제가능한지 확인
        /// </summary>
        private bool IsValidDeleteMst(DataRow _dtRow)
        {
            return true;
        }
        #endregion

        #region # DeleteDetails() : 디테일 자료 삭제
        /// <summary>
        /// 디테일 자료 삭제
        /// </summary>
        /// <returns>삭제된 자료의 수</returns>
        private int DeleteDetails()
        {
            // Every selected row is checked before anything is deleted, and the first failure
            // returns 0 with a message.
            if (dataGrid1.SelectedItems.Count == 0)
            {
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.MSG_DEL_SELECT);
                return 0;
            }

            if (!GVar.Auth.CheckAuth(typeof(AcntBookSaveUC).Name, DbObject.AuthorityType.DEL))
                return 0;

            string caption = J3Main.Properties.Resources.Str02600;
            // 전표를 {0} 건 삭제하시겠습니까?
            if (MjLib.MsgBox.ShowYesNo(string.Format(J3Main.Properties.Resources.Str04025, J3Main.Properties.Resources.MSG_DEL_YN, dataGrid1.SelectedItems.Count), caption) == MessageBoxResult.No)
                return 0;

            List<int> midxList = new List<int>();
            foreach (System.Data.DataRowView vi in dataGrid1.SelectedItems) {

                // Integer division maps input types 50 to 59 to 5, for example 54 / 10 = 5, and
                // those rows block the delete.
                int input_type = Convert.ToSByte(vi["input_type"]) / 10;

                if (input_type == 5) // 수동 자동분개 (5, 50~59)는 자동분개 삭제함
                {
                    MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str06836);
                    return 0;
                }

                DateTime deal_dt = (DateTime)vi["dealdate"];
                // Rows dated on or before the last closing date cannot be deleted.
                if (deal_dt.CompareTo(GVar.ConfigDB.LastClosingDate) <= 0)
                {
                    MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.MSG_DATA_CLOSED);
                    return 0;
                }

                // The debit/credit balance is checked once per voucher, over all selected lines of
                // that voucher.
                if(!midxList.Contains((int)vi["midx"]))
                {
                    // 대차금액 확인
                    if(!CheckSelectedItemsCrDr((int)vi["midx"]))
                    {
                        MjLib.MsgBox.ShowInformation("선택된 자료들의 대차금액이 일치하지 않습니다. 차변과 대변을 같이 선택해야 삭제가능합니다.");
                        return 0;
                    }
                    midxList.Add((int)vi["midx"]);
                }
            }

            // 선택된 Row의 midx 및 seq 값 가져오기
            string[] midxs = new string[dataGrid1.SelectedItems.Count];
            string[] seqs = new string[dataGrid1.SelectedItems.Count];

            int ii = -1;
            foreach (var item in dataGrid1.SelectedItems)
            {
                ii++;
                // midxs and seqs are parallel arrays; index n holds the key of the n-th selected
                // row.
                midxs[ii] = ((System.Data.DataRowView)item)[m_dbDet.KeyField].ToString();
                seqs[ii] = ((System.Data.DataRowView)item)[m_dbDet.KeyField2].ToString();
            }

            ProgressDialog dlg = null;
            // The progress dialog is shown only when more than one line is being deleted.
            if (seqs.Length > 1)
            {
                dlg = new ProgressDialog();
                dlg.Show(this.Owner, J3Main.Properties.Resources.Str04026, seqs.Length);
            }

            int deletedExpenseCount = 0;
            bool isErr = false;
            // The loop stops at the first line that fails validation or deletion; lines already
            // deleted stay deleted and are counted.
            for (int index = 0; index < seqs.Length; index++)
            {
                // 마스터 및 디테일 자료 삭제
                if (m_dbDet.IsValidDelete(midxs[index].ToString(), seqs[index]) == false)
                {
                    if (m_dbDet.LastInvalidErrMessage != string.Empty)
                        MessageBox.Show(m_dbDet.LastInvalidErrMessage);
                    else
                        MessageBox.Show(J3Main.Properties.Resources.Str03985);
                    isErr = true;
                    break;
                }
                else
                {
                    if (m_dbDet.DeleteRow(midxs[index].ToString(), seqs[index], true))
                    {
                        deletedExpenseCount++;
                        // The deleted line is found by its string key in the loaded table, logged
                        // and then removed, so the count below sees only the remaining lines.
                        var dr = m_dtTableMain.Rows.Find(new string[] { midxs[index], seqs[index] });
                        m_dbDet.WriteDeletedLog(dr, dr, DataInputPath.ACNT_BASIC);
                        m_dtTableMain.Rows.Remove(dr);

                        if (dlg != null)
                        {
                            dlg.Increase();
                        }
                    }
                    else
                    {
                        isErr = true;
                        break;
                    }
                }
            }

            // 해당 전표 midx의 디테일 자료가 하나도 없으면 전표도 삭제
            string[] midxsDistinct = midxs.Distinct().ToArray();
            // The remaining lines of each affected voucher are counted in m_dtTableMain, not in
            // the database. A count of zero deletes the master and unlinks its bank log entries;
            // otherwise only the master's update time and user are set.
            for (int index = 0; index < midxsDistinct.Length; index++)
            {
                int midx = int.Parse(midxsDistinct[index]);
                if ((int)m_dtTableMain.Compute("COUNT(midx)", "midx=" + midxsDistinct[index]) == 0)
                {
                    m_dbMst.DeleteEmptyMaster(midx);
                    Delete_BankLogData(midx.ToString()); // 결재받음 후 전표가 삭제되면 결재받음이 남아있기 때문에 지워줌
                }
                else
                {
                    m_dbMst.UpdateDataTimeOnly(midx, GVar.LoginUser.UserCode);
                }
            }

            if (dlg != null)
                dlg.Close();

            return deletedExpenseCount;
        }
        #endregion

        /// <summary>
        /// 선택된 자료 중 해당 전표의 대차금액 일치 여부 확인
        /// </summary>
        private bool CheckSelectedItemsCrDr(int _midx)
        {
            // Sums the selected lines of one voucher. A payment voucher's debit also counts as
            // credit and a deposit slip's credit also counts as debit, so a one-sided slip
            // balances on its own. Example: lines debit 100 and credit 100 are equal, while the
            // debit line alone gives 100 against 0 and fails.
            double dr_amt = 0;
            double cr_amt = 0;
            foreach (System.Data.DataRowView vi in dataGrid1.SelectedItems)
            {
                if ((int)vi["midx"] == _midx)
                {
                    AccountBookType slipType = (AccountBookType)Convert.ToSByte(vi["slip_type"]);
                    if (vi["dr_amt"] != DBNull.Value)
                    {
                        dr_amt += (double)vi["dr_amt"];
                        if (slipType == AccountBookType.PaymentVoucher)
                            cr_amt += (double)vi["dr_amt"];
                    }
                    else
                    {
                        cr_amt += GMod.ConvertDbToDouble(vi["cr_amt"]);
                        if (slipType == AccountBookType.DepositSlip)
                            dr_amt += (double)vi["cr_amt"];
                    }
                }
            }
            // Debit and credit totals are compared as doubles for exact equality.
            return (dr_amt == cr_amt);
        }

        #region # CopySelectedRows() : 선택된 Row목록 복사
        /// <summary>
        /// 선택된 Row목록 복사
        /// </summary>
        private System.Data.DataTable CopySelectedRows() {
            DataTable dt;

            // When the selection count equals the table's row count, the whole table is copied in
            // its own order. Otherwise the schema is cloned and each selected row is imported by
            // key in the grid's sorted selection order.
            if (dataGrid1.SelectedItems.Count == m_dtTableMain.Rows.Count) {
                dt = m_dtTableMain.Copy();
            } else {
                dt = m_dtTableMain.Clone();
                foreach (System.Data.DataRowView vi in dataGrid1.SortedSelectedItems) {
                    dt.ImportRow(m_dtTableMain.Rows.Find(new object[]{
                        vi[m_dbDet.KeyField], // midx
                        vi[m_dbDet.KeyField2] // seq
                    }));
                }
            }

            return dt;

        }
        #endregion

        #region # IsValidSelectedEdit(_title) : 편집을 위해 선택된 Row가 유효한확인(선택유무, 수정권한, 자료보호일 등)
        /// <summary>
        /// 편집을 위해 선택된 Row가 유효한확인(선택유무, 수정권한, 자료보호일 등)
        /// </summary>
        /// <param name="_title">선택선무 메시지에 들어갈 타이틀</param>
        private bool IsValidSelectedEdit(string _title)
        {
            // Uses the same checks as DeleteDetails (selection, authority, input types 50–59,
            // closing date) but has no balance check.
            if (dataGrid1.SelectedItems.Count == 0)
            {
                MjLib.MsgBox.ShowInformation(_title + J3Main.Properties.Resources.Str04349);
                // + "할 전표을 선택해 주세요.
                return false;
            }

            if (!GVar.Auth.CheckAuth(typeof(AcntBookSaveUC).Name, DbObject.AuthorityType.EDIT))
                return false;

            foreach (System.Data.DataRowView vi in dataGrid1.SelectedItems)
            {
                int input_type = Convert.ToSByte(vi["input_type"]) / 10;
                if (input_type == 5) // 수동 자동분개 (5, 50~59)는 자동분개 수정함
                {
                    MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str06838);
                    return false;
                }

                DateTime deal_dt = (DateTime)vi["dealdate"];
                if (deal_dt.CompareTo(GVar.ConfigDB.LastClosingDate) <= 0)
                {
                    MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.MSG_DATA_CLOSED);
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region # MutilEdit() : 다중편집
        private bool MutilEdit()
        {
            string caption = J3Main.Properties.Resources.Str00055;
            if (IsValidSelectedEdit(caption) == false)
                return false;

            // The confirmation shows the caption and the number of selected rows.
            if (MjLib.MsgBox.ShowYesNo(string.Format(J3Main.Properties.Resources.Str04311,
                     caption, dataGrid1.SelectedItems.Count), caption) == MessageBoxResult.No)
                return false;

            // The multi-edit window works on a copy of the selected rows. Only a true result
            // notifies the save screen and reloads the sheet.
            if (new AcntBookMutilSaveWindow(CopySelectedRows()) { Owner =  this.Owner }.ShowDialog() != true)
                return false;

            AcntBookSaveUC.SendDataChangedMsg((int)SaveMode.EDIT);

            RefreshSheet();
            return true;
        }
        #endregion        
        
        #region + CheckCreateAcnt(_isSilent) : 미생성 분개자료 생성
        /// <summary>
        /// 미생성 분개자료 생성
        /// </summary>
        /// <param name="_isSilent">참이면 확인 및 결과 메시지 출력 안함</param>
        void CheckCreateAcnt(bool _isSilent)
        {
            ProgressDialog dlg = null;
            // Silent mode skips both the confirmation and the result message.
            if (!_isSilent)
            {
                if (MsgBox.ShowYesNo(Properties.Resources.Str06839, "") == MessageBoxResult.No)
                return;
            }
            // The timestamp is set before the work starts, so RefreshSheet's ten-minute throttle
            // counts from the start of this run.
            m_lastCrateCheckTime = DateTime.Now;


            var rpTable = new DbObject.RecvPayTable(GVar.Db);
            // Tables and captions are index-aligned; the index is also cast to BizMode for
            // SetAccount, 0 for payment and 1 for receive.
            string[] Tables = { "payment", "receive" };
            string[] sCaptions = { Properties.Resources.Str00804, Properties.Resources.Str00803 };
            var sql = new StringBuilder();
            int updatedCount = 0;
            for (int iTable = 0; iTable < 2; iTable++)
            {
                sql.Clear();
                sql.AppendFormat("SELECT * FROM {0}", Tables[iTable]);
                sql.Append(" WHERE accountbook_code IS NULL");
                // Rows created in the last 30 seconds are left for a later run.
                sql.Append(" AND data_created < NOW() - INTERVAL 30 SECOND"); // 현재보다 30초 전
                
                var dt = GVar.Db.GetDataTable(sql.ToString());
                // A table with no pending rows is skipped, and the progress dialog is created only
                // when some table has rows.
                if (dt == null || dt.Rows.Count == 0)
                    continue;
                
                if (dlg == null)
                    dlg = new ProgressDialog();
                // xx 거래처 분개자료 생성중
                dlg.Show(this.Owner, sCaptions[iTable] + Properties.Resources.Str06840, dt.Rows.Count);
                foreach (DataRow row in dt.Rows)
                {
                    sql.Clear();
                    sql.AppendFormat("UPDATE {0} SET", Tables[iTable]);
                    // The UPDATE applies only while accountbook_code is still NULL. A row that
                    // another session has claimed since the SELECT affects no rows and is skipped,
                    // so each row gets one entry.
                    sql.Append(" accountbook_code = 0"); // 처리중으로 하기위해 잠시 0으로 설정
                    sql.AppendFormat(" WHERE nidx = {0}", row["nidx"]);
                    sql.Append(" AND accountbook_code IS NULL");
                    if (GVar.Db.ExecuteNonQuery(sql.ToString()) > 0)
                    {
                        // The entry is created only for rows this run claimed, and only those are
                        // counted.
                        rpTable.SetAccount(GVar.Db, row, (BizMode)iTable, SaveMode.ADDNEW, -1, GVar.LoginUser.UserCode, false, false);
                        updatedCount++;
                    }
                    // Progress advances for every row, claimed or not, and the dialog closes after
                    // each table.
                    dlg.Increase();
                }
                dlg.Close();
            }

            if (!_isSilent)
            {
                if(updatedCount == 0)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str06841);
                }
                else
                {
                    // xx 건 분개자료 생성 완료
                    MsgBox.ShowInformation(string.Format(Properties.Resources.Str06842, updatedCount));
                }
            }
        }
        #endregion

        #region + IsValidRange() : 금액 범위 유효성 검증
        private bool IsValidRange()
        {
            // Equal bounds are allowed. Both at 0 means no amount filter in RefreshSheet.
            double from = (double)txtFrom.Value;
            double to = (double)txtTo.Value;
            if (from > to)
            {
                MsgBox.ShowInformation("금액 시작범위가 종료범위보다 큽니다.");
                return false;
            }
            return true;
        }
        #endregion

        /// <summary>
        /// 해당 거래자료를 포커스
        /// </summary>
        public void RefreshSheetMidx(int _midx, int _seq)
        {
            // Setting the voucher id triggers txtMidx_TextChanged, which disables the other
            // filters, and RefreshSheet then loads only that voucher.
            txtMidx.Text = _midx.ToString();
            RefreshSheet();

            // The key is passed as int objects; when the line is found, its table index is turned
            // into a row handle and a visible index so the view can scroll to it and focus it.
            DataRow dr = m_dtTableMain.Rows.Find(new object[] { _midx, _seq });
            if(dr != null)
            {
                int index = m_dtTableMain.Rows.IndexOf(dr);
                int rowHandle = dataGrid1.GetRowHandleByListIndex(index);
                int visibleIndex = dataGrid1.GetRowVisibleIndexByHandle(rowHandle);
                tableView1.ScrollIntoView(rowHandle);
                tableView1.MoveFocusedRow(visibleIndex);
            }
        }

        private void Delete_BankLogData(string _code)
        {
            string sql = string.Empty;
            // Bank log rows with link type 3 that point to this midx are unlinked; the number of
            // affected rows is not checked.
            sql = "UPDATE bank_log SET linktype = null, linkcode = 0 WHERE linktype = 3 AND linkcode = " + _code;
            GVar.Db.ExecuteNonQuery(sql);
        }

        #region + Params : 초기 조회조건
        /// <summary>
        /// Initial filter values passed to the constructor. The defaults (today for both dates,
        /// customer code 0, empty names and account) leave the customer and account boxes blank in
        /// InitControls.
        /// </summary>
        public class Params
        {
            public DateTime Date1 { get; set; }
            public DateTime Date2 { get; set; }
            public int AcntCustomerCode { get; set; }
            public string AcntCustomerName { get; set; }
            public string AccountCode { get; set; }
            public string AccountName { get; set; }

            public Params()
            {
                Date1 = DateTime.Today;
                Date2 = DateTime.Today;
                AcntCustomerCode = 0;
                AcntCustomerName = string.Empty;
                AccountCode = string.Empty;
                AccountName = string.Empty;
            }
        }
        #endregion
    }
}

/*
 * Admin screen that lists bankbook_transfer records joined with their customer, buy account,
 * office and bank, filtered by a date range, state, office, customer and creating employee.
 * RefreshSheet builds the SELECT from the filter controls and binds the grid to a fresh DataTable;
 * changes to the office, state and date-type combos, finder results and successful actions all
 * rerun it through the query button. Three actions move the selected rows between states: request
 * cancel (1 to 0), transfer (1 to 2) and transfer cancel (2 to 1). Each action checks the selected
 * states, asks for confirmation, then validates and updates row by row, stopping at the first
 * failure. Double-clicking a row whose customer has biztype 0 opens the customer ledger, which is
 * filled once that window has rendered.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Core;
using System.Data;


using MjLib;

using MjWpfControls;
using MjWpfForms;
using J3Main;
using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main {
    /// <summary>
    /// 은행에금/송금 신청 및 입력
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class BankbookTransferAdminSaveUC : MdiChildCommon
    {
        // 사용한 테이블정보
        private const string TABLE_NAME = "bankbook_transfer";
        private BankbookTransferTable m_dbObject = null;				// 데이터 처리를 위한 DbObject }
        
        private DataTable m_dtTable;                                    // 데이터를 담을 테이블 
        private IConfigManager m_cfgForm;								// 화면상 설정(순서,Visible 등)을 저장하기 위한 IConfigManager
        /// <summary>
        /// Grid layout config, looked up with the form config's ID, so it can only be created after
        /// m_cfgForm exists.
        /// </summary>
        private IConfigManager m_cfgGrid;
        private CustomersFindWindow.Params m_parm_cust = null;          // 거래처검색 파라메타

        // 생성자
        public BankbookTransferAdminSaveUC() {
            InitializeComponent();
            m_dbObject = new BankbookTransferTable(GVar.Db);
            // Form config is keyed by this class's type name; the grid config on the next line
            // depends on its ID, so these two lines must stay in this order.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        // 화면 Load시 발생되는 Evnet
        private void Window_Loaded(object sender, RoutedEventArgs e) {
            // The common load step gets the form config; if it fails, the screen closes before any
            // control is initialised.
            if(!LoadedCommon(m_cfgForm)) {
                Close();
                return;
            }

            if(!InitControls()) {
                Close();
                return;
            }
        }

        // 버튼, 컴버콤보 등등을 초기화...
        private bool InitControls() {
            // 날짜 검색 시작/끝 날짜 설정
            termDate1.SelectedDate1 = System.DateTime.Now.AddDays(-1);
            // Default search window runs from yesterday to tomorrow, a three-day range centred on
            // today.
            termDate1.SelectedDate2 = System.DateTime.Now.AddDays(+1);
            // 센터콤보 설정...
            FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            // 관리자 권한이 없는 사람은 센터 구분 없게...
            if(!GVar.LoginUser.IsAdmin) { cmbOffice.IsEnabled = false; }

            // 스프레드 기본 세팅
            InitSpread();

            // 거래처검색 파라메타에 센터 콤보 설정
            m_parm_cust = new CustomersFindWindow.Params("");
            // The office combo was just filled and preset to the login user's office, so its value
            // must parse as an int or this line throws.
            m_parm_cust.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());


            // 5월 5일자로 송금/입금 구분 ( 승인일을 기준으로 ) 으로 검색하게 변경건 관련 요청건 회의....어둠의 경로로 알아낸 관리자를 위해 임시방편을 제공
            cmbDateType.SelectedIndex = int.Parse(m_cfgForm.GetValue("날짜검색Type", "0"));

            fbCustomers.Parms = m_parm_cust;
            return true;
        }

        private void InitSpread() {
            // Applies the view-only grid style with sum summaries, using the grid config loaded in
            // the constructor.
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.SUM, true);

            // 일반적인 숫자 표시
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            // Creator and updater columns both show employee names from the same combo item list,
            // matched by employee code.
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            // Balance and amount columns use the configured amount decimal count from
            // OptAmtDecNum.
            dataGrid1.SetColumnTypeNumber("arrear_baln", GVar.ConfigDB.OptAmtDecNum, false, false, true);
            dataGrid1.SetColumnTypeNumber("account_baln", GVar.ConfigDB.OptAmtDecNum, false, false, true);
            dataGrid1.SetColumnTypeNumber("arrear_account_baln", GVar.ConfigDB.OptAmtDecNum, false, false, true);
            dataGrid1.SetColumnTypeNumber("approval_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true);
            // 합계 표시
            dataGrid1.AddTotalSummary("approval_amt", GVar.ConfigDB.OptAmtDecNum);
        }

        // 실제 화면이 Rendering이 된 다음 실행되는 Evnet
        private void Window_ContentRendered(object sender, EventArgs e) {
            // Non-admins get a message and the screen is closed; cmbOffice is also locked for them
            // in InitControls.
            if(!GVar.LoginUser.IsAdmin) {
                MsgBox.ShowExclamation(Properties.Resources.Str05051);
                Close();
            }
            // 검색버튼 강제 클릭...
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        // 떠 있는 화면 중에서 활성화가 되면 실행되는 Event
        private void Window_MdiTabActivated(object sender, DevExpress.Xpf.Docking.Base.DockItemActivatedEventArgs ea) {
            // 스프레드가 활서화되지 않는 문제 해결
            BugFixGridFocus(dataGrid1, cmbOffice);
        }

        // 화면 닫기를 하였을 때 실행되는 Event
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e) {
            // Saves form settings (including the date search type) and the grid layout so they are
            // restored on the next open.
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        // 화면에서 키가 눌러졌을 때 실행되는 Event
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e) {
            switch(e.Key) {
                case Key.F5:			// 검색버튼
                    if(e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnQuery); e.Handled = true; }
                    break;
                case Key.F7:
                    if(e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnPrint); e.Handled = true; }
                    break;
                case Key.F8:
                    if(e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnExcel); e.Handled = true; }
                    break;
                case Key.Escape:		// 닫기버튼
                    // While a grid cell editor is open, Escape is left unhandled so the editor can
                    // cancel its edit instead of the screen closing.
                    if(dataGrid1.View.ActiveEditor != null) {
                        return;
                    } else if(e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnClose); e.Handled = true; }
                    break;
                case Key.F6:
                    break;
            }
        }
		
		// 검색버튼 클릭...
        private void btnQuery_Click(object sender, RoutedEventArgs e) {
            Cursor = Cursors.Wait;
            RefreshSheet();
            Cursor = Cursors.Arrow;
        }

        // 요청취소 버튼 클릭.
        private void btnRequestCancel_Click(object sender, RoutedEventArgs e) {
            bool bRet = false;
            // Requery and success message happen only when at least one row changed; a declined
            // confirmation or a failure on the first row leaves the grid as it was.
            if(RequestCancelDetail() > 0) {
                bRet = true;
                ControlsUtil.PerformClick(btnQuery);
            }

            if(bRet) {
                FloatMsg.Show(Properties.Resources.Str05050, this);
            }
            dataGrid1.View.Focus();
        }

        // 송금취소 버튼 클릭.
        private void btnTransferCancel_Click(object sender, RoutedEventArgs e) {
            bool bRet = false;
            if(TransferCancelDetail() > 0) {
                bRet = true;
                ControlsUtil.PerformClick(btnQuery);
            }

            if(bRet) {
                FloatMsg.Show("송금취소가 완료 되었습니다.", this);
            }
            dataGrid1.View.Focus();
        }

        // 인쇄버튼 클릭
        private void btnPrint_Click(object sender, RoutedEventArgs e) {
            // Printing needs the (GV)PrintYn view-or-use authority; without it a message is shown
            // and nothing prints.
            if(!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true)) {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            MjDataGridPrintContent prtContent = new MjDataGridPrintContent();
            prtContent.Header.Title = this.Title;
            prtContent.Header.LeftText = GVar.LoginUser.OfficeName;
            // Header centre text formats the start and end date texts of the search range.
            prtContent.Header.CenterText = String.Format(Properties.Resources.Str04019, termDate1.Text1, termDate1.Text2);
            prtContent.IsLandscape = false;
            dataGrid1.PrintDialog(prtContent, false);
        }

        // 엑셀버튼 클릭
        private void btnExcel_Click(object sender, RoutedEventArgs e) {
            GMod.ExportToExcel(dataGrid1, true, "", false, false, false, true, false, false);
        }

        // 금고 입금/출금 입력창 오픈
        private void btnBankMove_Click(object sender, RoutedEventArgs e) {
            CashBookBankMoveDialog dlg = new CashBookBankMoveDialog();
            dlg.Owner = this.Owner;
            bool? bRet = dlg.ShowDialog();
            // Only a dialog result of true refreshes the list; cancel or close leaves it
            // unchanged.
            if(bRet != true) { return; }

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        // 닫기버튼 클릭
        private void btnClose_Click(object sender, RoutedEventArgs e) {
            this.Close();
        }

        //----------------------------------------- 기타 Function들 ----------------------------------------

        // 그리드데이타를 채우는 메서드...
        private bool RefreshSheet() {
            string sQuery = string.Empty;
            
            // Columns from a are the transfer record; state_name maps state 0 to waiting, 1 to
            // request and any other value to transfer.
            sQuery = "SELECT a.nidx, a.dealdate, a.ccode, a.brief, a.arrear_baln, a.account_baln, a.arrear_account_baln, a.approval_amt, a.state, a.ocode";
            sQuery += ", a.data_created, a.data_creator, a.data_updated, a.data_updater";
            sQuery += ", CASE WHEN a.state = 0 THEN '대기' WHEN a.state = 1 THEN '요청' ELSE '송금' END AS state_name";
            sQuery += ", b.code1 AS ccode1, b.comp_name, b.comp_alias, b.cust_bankbook, b.cust_bankcode, b.cust_accountholder, b.cust_bank_remarks";
            sQuery += ", b.telno";
            sQuery += ", b.hpno";
            // Customers with biztype 1 show an empty account name; all others show the joined
            // buy-account name.
            sQuery += ", CASE WHEN b.biztype = 1 THEN '' ELSE c.name END AS account_name";
            sQuery += ", d.name AS cust_bankname";
            sQuery += ", o.comp_name AS oname";

            sQuery += " FROM " + TABLE_NAME + " a";
            // The inner joins drop any transfer whose customer, buy account or office row is
            // missing, while the bank join is LEFT so customers without a bank code still appear
            // with a null bank name.
            sQuery += " INNER JOIN customers b ON a.ccode = b.code";
            sQuery += " INNER JOIN accounts c ON b.acnt_code_buy = c.code";
            sQuery += " INNER JOIN offices o ON a.ocode = o.code";
            sQuery += " LEFT JOIN bank d ON b.cust_bankcode = d.code";

            // 기본 기간
            if(cmbDateType.SelectedIndex == 0) {
                // Deal-date search compares date-only strings, e.g. 2 to 4 selected gives BETWEEN
                // 'yyyy-MM-02' AND 'yyyy-MM-04'.
                sQuery += string.Format(" WHERE a.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", termDate1.SelectedDate1, termDate1.SelectedDate2);
            } else {    // 변경된건 기간
                // 입금,송금처리관리는 수정시한 날짜로 순서 검색을 했다고 함...
                sQuery += string.Format("  WHERE a.data_updated BETWEEN '{0:yyyy-MM-dd} 00:00:00' AND '{1:yyyy-MM-dd} 23:59:59'", termDate1.SelectedDate1, termDate1.SelectedDate2);
            }

            // 처리 상태 검색조건.
            if(cmbTransferType.SelectedIndex > 0) {
                // The combo index is used directly as the state code, so item 1 must be request
                // (1) and item 2 transfer (2); index 0 instead shows every state above 0, hiding
                // waiting rows.
                sQuery += string.Format(" AND a.state = {0}", cmbTransferType.SelectedIndex);
            } else {
                sQuery += " AND a.state > 0";
            }

            // 센터검색
            if(cmbOffice.SelectedIndex > 0) {
                // Index 0 is the ALL item added by FillComboBoxUtil, so any other index filters by
                // that office code.
                sQuery += string.Format(" AND a.ocode = {0}", cmbOffice.SelectedValue);
            }

            // 거래처 검색
            if(fbCustomers.Code != "") {
                long nCustCode;
                // If the finder code is not a number, TryParse leaves 0 and the filter becomes
                // ccode = 0.
                long.TryParse(fbCustomers.Code, out nCustCode);
                sQuery += string.Format(" AND a.ccode = {0}", nCustCode);
            }

            // 담당자 검색
            if(fbEmployees.Code != "") {
                long nEmpCode;
                long.TryParse(fbEmployees.Code, out nEmpCode);
                // Employee filter matches the record's creator, not its last updater.
                sQuery += string.Format(" AND a.data_creator = {0}", nEmpCode);
            }

            //데이터테이블에 원하는 결과 가져오기
            sQuery += " ORDER BY a.dealdate, a.nidx, a.ccode";

            // The previous table is disposed before it is replaced, so the grid must be rebound
            // below.
            if(m_dtTable != null) { m_dtTable.Dispose(); }
            m_dtTable = GVar.Db.GetDataTable(sQuery, true);
            if(m_dtTable == null) { return false; }
            // Primary 키 지정
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "nidx" });
            // Insert를 위해 no 컬럼을 임시로 KeyField는 Null이 가능하게 설정
            m_dtTable.Columns["nidx"].AllowDBNull = true;

            // 스프레드에 데이터테이블을 붙여넣기
            dataGrid1.ItemsSource = m_dtTable;
            // After binding, focus goes to the last row and the company name column, and that row
            // is selected.
            tableView1.MoveLastRow();
            if(dataGrid1.CurrentColumn != col_comp_name) {
                dataGrid1.CurrentColumn = col_comp_name;
            }
            dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);

            // The grid only takes keyboard focus when there are rows to show.
            if(m_dtTable.Rows.Count > 0) { dataGrid1.View.Focus(); }
            return true;
        }

        // 요청취소 처리
        private int RequestCancelDetail() {
            // No loaded rows means nothing to cancel and 0 is returned without any message.
            if(m_dtTable.Rows.Count <= 0) {
                return 0;
            }

            // 신청건만 승인할 수있음.
            foreach(DataRowView rv in dataGrid1.SelectedItems) {
                if(Convert.ToInt64(rv["state"]) != 1) {
                    MsgBox.ShowInformation(Properties.Resources.Str05036);
                    return 0;
                }
            }

            string sCaption = Properties.Resources.Str01515;
            if(MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04025, Properties.Resources.Str05035, dataGrid1.SelectedItems.Count), sCaption) == MessageBoxResult.No) {
                return 0;
            }

            var idxs = new string[dataGrid1.SelectedItems.Count];
            int j = 0;
            foreach(DataRowView rv in dataGrid1.SelectedItems) {
                // Key values are copied out first so the updates below do not depend on the grid
                // selection, which can change.
                idxs[j++] = rv[m_dbObject.KeyField].ToString();
            }


            ProgressDialog progress = null;
            if(idxs.Length > 0) {
                progress = new ProgressDialog();
                progress.Show(this.Owner, Properties.Resources.Str05037, idxs.Length);
            }

            int nRet = 0;
            for(int i = 0; i < idxs.Length; i++) {
                // 입력값 검사하기
                if(!m_dbObject.IsValidDelete(idxs[i])) {
                    if(m_dbObject.LastInvalidErrMessage != string.Empty) {
                        MessageBox.Show(m_dbObject.LastInvalidErrMessage);
                    } else { MessageBox.Show(Properties.Resources.Str03985); }
                    if(progress != null) { progress.Close(); }
                    return nRet;
                }

                // 2018-08-10 :: 취소는 대기(0) 상태로 업데이트 하기로 함.
                string sSql = string.Empty;
                // The state = 1 condition makes the update a no-op if the row has already left
                // request state; then ExecuteNonQuery returns 0 and the loop stops. E.g. with
                // three rows selected and the second already changed, 1 is returned.
                sSql = "UPDATE bankbook_transfer SET state = 0, data_updater = " + GVar.LoginUser.UserCode.ToString()
                        + " WHERE nidx = " + idxs[i] + " AND state = 1";
                if(GVar.Db.ExecuteNonQuery(sSql) == 0) { if(progress != null) { progress.Close(); } return nRet; }

                nRet++;
                // Progress advances once per updated row, out of the total set in Show.
                if(progress != null) { progress.Increase(); }
            }
            if(progress != null) { progress.Close(); }

            return nRet;
        }

        // 송금취소 처리
        private int TransferCancelDetail() {
            if(m_dtTable.Rows.Count <= 0) {
                return 0;
            }

            foreach(DataRowView rv in dataGrid1.SelectedItems) {
                // Only transfer-state (2) rows can be cancelled; any other selected state aborts
                // before confirmation.
                if(Convert.ToInt64(rv["state"]) != 2) {
                    MsgBox.ShowInformation("송금상태인 건만 송금취소할 수 있습니다.");
                    return 0;
                }
            }

            string sCaption = "송금취소";
            if(MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04025, "선택된 자료를 송금취소 하시겠습니까?", dataGrid1.SelectedItems.Count), sCaption) == MessageBoxResult.No) {
                return 0;
            }

            var idxs = new string[dataGrid1.SelectedItems.Count];
            int j = 0;
            foreach(DataRowView rv in dataGrid1.SelectedItems) {
                idxs[j++] = rv[m_dbObject.KeyField].ToString();
            }


            ProgressDialog progress = null;
            if(idxs.Length > 0) {
                progress = new ProgressDialog();
                progress.Show(this.Owner, "송금취소중...", idxs.Length);
            }

            int nRet = 0;
            for(int i = 0; i < idxs.Length; i++) {
                // 입력값 검사하기
                if(!m_dbObject.IsValidDelete(idxs[i])) {
                    if(m_dbObject.LastInvalidErrMessage != string.Empty) {
                        MessageBox.Show(m_dbObject.LastInvalidErrMessage);
                    } else { MessageBox.Show(Properties.Resources.Str03985); }
                    if(progress != null) { progress.Close(); }
                    return nRet;
                }

                // 송금취소는 요청(1) 상태로 되돌림.
                string sSql = string.Empty;
                // Transfer cancel returns the row to request (1); the state = 2 condition stops
                // the loop when a row was already changed.
                sSql = "UPDATE bankbook_transfer SET state = 1, data_updater = " + GVar.LoginUser.UserCode.ToString()
                        + " WHERE nidx = " + idxs[i] + " AND state = 2";
                if(GVar.Db.ExecuteNonQuery(sSql) == 0) { if(progress != null) { progress.Close(); } return nRet; }

                nRet++;
                if(progress != null) { progress.Increase(); }
            }
            if(progress != null) { progress.Close(); }

            return nRet;
        }

		// 송금처리
        private int TransferDetail() {
            if(m_dtTable.Rows.Count <= 0) {
                return 0;
            }

            foreach(DataRowView rv in dataGrid1.SelectedItems) {
                // Only request-state (1) rows can be transferred; one row in another state aborts
                // the whole batch.
                if(Convert.ToInt64(rv["state"]) != 1) {
                    MsgBox.ShowInformation(Properties.Resources.Str05041);
                    return 0;
                }
            }
            
            string sCaption = Properties.Resources.Str01516;
            if(MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04025, Properties.Resources.Str05040, dataGrid1.SelectedItems.Count), sCaption) == MessageBoxResult.No) {
                return 0;
            }

            var idxs = new string[dataGrid1.SelectedItems.Count];
            int j = 0;
            foreach(DataRowView rv in dataGrid1.SelectedItems) {
                idxs[j++] = rv[m_dbObject.KeyField].ToString();
            }
			

			ProgressDialog progress = null;
            if(idxs.Length > 0) {
                progress = new ProgressDialog();
                progress.Show(this.Owner, Properties.Resources.Str05039, idxs.Length);
            }

            int nRet = 0;
            for(int i = 0; i < idxs.Length; i++) {
                // 입력값 검사하기
                if(!m_dbObject.IsValidDelete(idxs[i])) {
                    if(m_dbObject.LastInvalidErrMessage != string.Empty) {
                        MessageBox.Show(m_dbObject.LastInvalidErrMessage);
                    } else { MessageBox.Show(Properties.Resources.Str03985); }
                    if(progress != null) { progress.Close(); }
                    return nRet;
                }

                // 요청(1) 건을 송금(2) 상태로 업데이트.
                string sSql = string.Empty;
                // Request rows become transfer (2), with the login user recorded as updater; a
                // zero row count ends the loop and returns the number done so far.
                sSql = "UPDATE bankbook_transfer SET state = 2, data_updater = " + GVar.LoginUser.UserCode.ToString()
                        + " WHERE nidx = " + idxs[i] + " AND state = 1";
                if(GVar.Db.ExecuteNonQuery(sSql) == 0) { if(progress != null) { progress.Close(); } return nRet; }

                nRet++;
                if(progress != null) { progress.Increase(); }
            }
			if(progress != null) { progress.Close(); }
            
            return nRet;
        }
		
        // 테이블 수정
        private bool UpdateDetail(DataRow _dtRow, string _fieldName, int _listindex) {
            // 입력 유저 코드 추가하기
            _dtRow["data_updater"] = GVar.LoginUser.UserCode;

            // Stamps the updater, validates the row in EDIT mode and saves it through UpdateRow; a
            // validation failure shows the DbObject message, or a generic one when it is empty.
            if(!m_dbObject.IsValidInput(SaveMode.EDIT, _dtRow)) {
                if(m_dbObject.LastInvalidErrMessage != string.Empty) {
                    MessageBox.Show(m_dbObject.LastInvalidErrMessage);
                } else { MessageBox.Show(Properties.Resources.Str03985); }
                return false;
            }

            if(!m_dbObject.UpdateRow(_dtRow, true)) { return false; }
            return true;
        }

        // 센타 콤보 박스 변경
        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // Changes made during initialisation arrive with no removed items and are skipped, so
            // only user changes requery.
            if(e.RemovedItems.Count == 0) { return; } // 초기화 시점을 제외하고 실행...
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        // 처리상태 콤보박스 변경
        private void cmbTransferType_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if(e.RemovedItems.Count == 0) { return; } // 초기화 시점을 제외하고 실행...
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        // 담당자 검색
        private void fbEmployees_AfterFind(object sender, bool succ) {
            // The list is requeried whether or not the employee find succeeded.
            ControlsUtil.PerformClick(btnQuery);
        }


        // 거래처 검색
        private void fbCustomers_AfterFind(object sender, bool succ) {
            // The list is requeried whether or not the customer find succeeded.
            ControlsUtil.PerformClick(btnQuery);
        }

        // 송금 버튼 클릭.
        private void btnRequest_Click(object sender, RoutedEventArgs e) {
            bool bRet = false;
            // This button runs TransferDetail, moving request rows to transfer state, then
            // requeries only when at least one row changed.
            if(TransferDetail() > 0) {
                bRet = true;
                ControlsUtil.PerformClick(btnQuery);
            }

            if(bRet) {
                FloatMsg.Show(Properties.Resources.Str05038, this);
            }
            dataGrid1.View.Focus();
        }

        // 더블클릭하면 거래처원장으로 이동
        private void dataGrid1_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            // Only a left-button double-click opens the ledger.
            if(e.ChangedButton != MouseButton.Left) { return; }

            DataRowView rowView = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;
            if(rowView == null) { return; }

            string sSql = string.Empty;
            string sRet = string.Empty;
            // The customer's biztype is read fresh from the database; the ledger opens only when
            // it is "0".
            sSql = "SELECT a.biztype FROM customers AS a WHERE a.code = " + rowView["ccode"].ToString();
            sRet = GVar.Db.ExecuteScalar(sSql, true);
            if(sRet != "0") { return; } // 개인일 경우만 실행...

            // 거래처 원장 화면오픈
            CustomerLedgerReportUC uc = new CustomerLedgerReportUC(BizMode.BUY, -1);

            MainWindow mainWin = (MainWindow)System.Windows.Application.Current.MainWindow;
            mainWin.MdiChildClose(uc);

            // The ledger is shown first and its data loaded later in ContentRendered, because
            // clicking its query button before it has rendered is not handled.
            MdiChildCommon dicChildUC = mainWin.MdiChildShow(uc, true, true);
            // ** 반드시 이벤트가 띄운 다음 <== 이 부분 주의 ControlsUtil.PerformClick(btnQuery) 강제 클릭 시 내부 이벤트 중에 처리가 안되트러
            dicChildUC.ContentRendered += dataGrid1_LinkWin_ContentRendered;
        }
        private void dataGrid1_LinkWin_ContentRendered(object sender, EventArgs e) {
            CustomerLedgerReportUC cldUC = sender as CustomerLedgerReportUC;
            // The focused row is read again at render time, so it is whatever row is focused when
            // the ledger finishes rendering.
            DataRowView rowView = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;
            if(cldUC == null || rowView == null) { return; }

            // The ledger range comes from the date texts parsed with DateTime.Parse, so they must
            // be in a format the current culture accepts.
            DateTime dtStart = DateTime.Parse(termDate1.Text1);
            DateTime dtEnd = DateTime.Parse(termDate1.Text2);
            // 거래처원장으로 이동...
            cldUC.RefreshSheetFromCustomerBalance(rowView["ccode"].ToString(), rowView["comp_alias"].ToString(), false, dtStart, dtEnd);
            ControlsUtil.PerformClick(cldUC.btnQuery);
            // Unsubscribes after the first render so later renders of that ledger do not reload
            // it.
            cldUC.ContentRendered -= dataGrid1_LinkWin_ContentRendered;
        }

        private void cmbDateType_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if(e.RemovedItems.Count == 0) { return; } // 초기화 시점을 제외하고 실행...
            // Saves the chosen date type to the form config; Window_Closing persists it and
            // InitControls restores it next time.
            m_cfgForm.SetValue("날짜검색Type", cmbDateType.SelectedIndex.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
    }
}

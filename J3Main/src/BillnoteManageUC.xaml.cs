/*
 * Shows bill and check records for one office scope in a main grid, and for the focused record a
 * detail grid of the receive and payment rows tied to it. A BUY/SALE mode selects which billpart
 * value is listed, and switching mode restyles the form and reloads. btnQuery builds the whole
 * list from GetSqlSelect plus the filter controls, while the add, edit and delete paths patch
 * single rows of m_dtTable in place and keep the two row counters in step. Setup must run in
 * order: Loaded fills the controls, then ContentRendered checks view rights, counts all rows and
 * runs the first SALE query.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Docking.Base;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using J3Main.Modules;

namespace J3Main
{
    /// <summary>
	/// 어음/수표 관리 화면
	/// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class BillnoteManageUC : MdiChildCommon
    {
        #region 데이테이블

        /// <summary>
        /// Table helper used for the row key field, the table name for the total count, and
        /// deletes.
        /// </summary>
        J3Main.DbObject.BillnoteTable	m_dbObject;
        /// <summary>
        /// Rows shown in dataGrid1; replaced on every query and patched by RefreshSheetRow and
        /// DataDelete, so it must exist before either runs.
        /// </summary>
        DataTable						m_dtTable;				// 메인 그리드 조회
        /// <summary>
        /// Detail rows for the focused record; disposed and rebuilt each time the current row
        /// changes.
        /// </summary>
        DataTable						m_dtTableDet;			// 상세 그리드 조회

        #endregion

        #region 화면공통변수

        IConfigManager                  m_cfgForm;
		IConfigManager					m_cfgGrid;
        /// <summary>
        /// BUY or SALE; set only by the radio button handlers and read by the query, print and
        /// save-window paths.
        /// </summary>
        BizMode							m_bizMode;
                
        // 검색설정
        MjWpfForms.FindSetupWindow      m_FindSetupWindow;
        /// <summary>
        /// Total rows in the table, not just the loaded ones; stays -1 until ContentRendered reads
        /// it, then is adjusted by one on each add and delete instead of being recounted.
        /// </summary>
        int                             m_countAll = -1;

        // FindBox 파라미터
        CustomersFindWindow.Params m_parm_cust;

        #endregion

        /// <summary>
		/// 생성자
		/// </summary>
        public BillnoteManageUC()
        {
            // Controls must exist before the config and find setup objects below are tied to them.
            InitializeComponent();

            m_dbObject = new J3Main.DbObject.BillnoteTable(GVar.Db);
            // The grid config and the find-setup config are keyed off this form config's ID, so
            // each user keeps separate settings per screen.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));
        }

        /// <summary>
        /// If InitControls fails, the screen closes at once and ContentRendered's query never uses
        /// the half-built controls.
        /// </summary>
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // 인터페이스 초기화하기
            if (this.InitControls() == false)
            {
                this.Close();
                return;
            }
        }

        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
		{
            // Without view rights the screen closes before any data is read.
            if (GVar.Auth.CheckAuth(this.GetType().Name, J3Main.DbObject.AuthorityType.VIEW_OR_USE, false, true, true) == false)
			{
                this.Close();
                return;
			}

            // Counted once here; later adds and deletes only nudge this value by one.
            m_countAll = GVar.Db.GetRowCount(m_dbObject.TableName);
			// Raising Click runs rdoSale_Click, which sets SALE mode and queries; it does not
			// toggle the radio, so IsChecked is set by hand.
			rdoSale.RaiseEvent(new RoutedEventArgs(Button.ClickEvent)); rdoSale.IsChecked = true;
            // Called again after the click handler; the effect is the same SALE styling and
            // cleared customer box.
            this.Set_Form();

            // An empty result after the first query opens the add window right away.
            if (this.dataGrid1.VisibleRowCount == 0)
                ControlsUtil.PerformClick(btnAdd);
            
        }

        private void MdiChildCommon_Closing(object sender, ItemCancelEventArgs e)
        {
            // The find-setup window is owned separately and would outlive the screen if not closed
            // here.
            m_FindSetupWindow.Close();

            this.ClosingCommon(m_cfgForm); // 부모창 종료시 호출필수
            // Saves the grid's column layout so the next open restores it.
            dataGrid1.MjSaveLayout();
        }

        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Shortcut keys act only with no modifier held; each one clicks its button so the same
            // rights checks and prompts apply as with the mouse.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnAdd);
                e.Handled = true;
            }
            else if (e.Key == Key.F3 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnEdit);
                e.Handled = true;
            }
            else if (e.Key == Key.F4 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnDel);
                e.Handled = true;
            }
            else if (e.Key == Key.F5 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
            else if (e.Key == Key.F7 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnPrint);
                e.Handled = true;
            }
            else if (e.Key == Key.F8 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnExcel);
                e.Handled = true;
            }
            else if (e.Key == Key.Escape && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnClose);
                e.Handled = true;
            }
        }

        #region 버튼 클릭 이벤트

        /// <summary>
        /// Adds always start in BeginBill input mode with the current BUY/SALE mode.
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            BillnoteSaveWindow save = new BillnoteSaveWindow(SaveMode.ADDNEW);
            save.Owner = this.Owner;
            save.IsShowContinue = true;
            // Unlike edit, the dialog result is not checked; new rows reach the grid only through
            // this handler, which the save window calls with the saved code.
            save.CallerHandler = new J3Main.SaveWindowDelegate(this.SaveWindowHandler);
            save.m_BizMode = m_bizMode;
            save.m_InputMode = BillMode.BeginBill;
            save.ShowDialog();
        }

        private void SaveWindowHandler(string _code, SaveMode _saveMode)
        {
            // Forwards the saved code and mode unchanged so add and edit share one refresh
            // routine.
            RefreshSheetRow(_code, _saveMode);
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            // Null when no data row is focused, which stops the edit before any window opens.
            string code = GetRowKey(this.dataGrid1.View.FocusedRowHandle);
            if (code == null)
            {
                MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT);
                return;
            }

            BillnoteSaveWindow save = new BillnoteSaveWindow(SaveMode.EDIT);
            save.Code = code;
            save.Owner = this.Owner;
            save.m_BizMode = m_bizMode;
            save.m_InputMode = BillMode.BeginBill;

            // Only a true result means the record was saved; cancel or close leaves the grid as
            // is.
            bool? result = save.ShowDialog();
            if (result == true)
                RefreshSheetRow(code, SaveMode.EDIT);
        }

        #endregion

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // Delete needs its own DEL right on top of the view right checked at start.
            if (GVar.Auth.CheckAuth(this.GetType().Name, J3Main.DbObject.AuthorityType.DEL, false, true, true) == false)
                return;

            DataDelete(this.dataGrid1.View.FocusedRowHandle);
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // A user without the print flag sees a notice and no print dialog opens.
            if (GVar.Auth.GetValue("(GV)PrintYn", J3Main.DbObject.AuthorityType.VIEW_OR_USE, false, true) == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }
            MjDataGridPrintContent printContent = new MjDataGridPrintContent();
            printContent.Header.Title = this.Title;

            // The centre header text depends on mode; any other mode leaves it unset.
            if (m_bizMode == BizMode.BUY)
            {
                printContent.Header.CenterText = Properties.Resources.Str05638;
            }
            else if (m_bizMode == BizMode.SALE)
            {
                printContent.Header.CenterText = Properties.Resources.Str05641;
            }

            printContent.Header.LeftText = GVar.LoginUser.OfficeName;


            printContent.IsLandscape = true;
            this.dataGrid1.PrintDialog(printContent, false);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(this.dataGrid1, false);
        }

        #region 데이타 수정 후 바뀌는 값

        /// <summary>
        /// Reloads one record with the same SELECT and GROUP BY as btnQuery, so the row's columns,
        /// including the computed remainamt, match the ones in the grid.
        /// </summary>
        private void RefreshSheetRow(string _code, SaveMode _savemode)
        {
            string sql = this.GetSqlSelect() + " WHERE " +
                "a.code = '" + (_code ?? string.Empty).Replace("'", "''") + "' ";
            // This GROUP BY list mirrors the non-summed columns of GetSqlSelect and is repeated in
            // btnQuery; a column added to the SELECT must be added to both lists.
            sql += " GROUP BY a.code, a.ocode, a.billpart, a.billtype, b.name, a.bankcode, c.bankalias, a.publisher, a.issuedate, a.expiredate, a.backsign";
            sql += ", a.ccode, d.comp_name, a.dealdate, a.hidden, a.remarks, a.billstat, e.name, a.ccode2, f.comp_name, a.outdate, a.outbigo, a.amount, a.outamount";
            sql += ", a.data_created, a.data_creator, a.data_updated, a.data_updater";

            DataRow drow = GVar.Db.GetDataRow(sql);
            // If the code no longer matches a row, nothing in the grid changes.
            if (drow == null)
                return;

            switch (_savemode)
            {
                case SaveMode.ADDNEW:
                    m_dtTable.ImportRow(drow);
                    // The imported row is last in the table, so with 5 rows before import the
                    // count becomes 6 and list index 5 is selected.
                    this.dataGrid1.SelectedItem = this.dataGrid1.GetRowByListIndex((m_dtTable.Rows.Count - 1));
                    m_countAll++; RefreshDataCount();
                    break;

                case SaveMode.EDIT:
                    // Replaces the values of the existing row rather than adding a second one.
                    GVar.Db.DataRowOverwrite(drow, m_dtTable);
                    break;
            }
        }

        /// <summary>
        /// Lists every receive and payment row that points at the given bill code, each tagged with
        /// a fixed part text for its source, joined to the customer name.
        /// </summary>
        private void RefreshSheet_Det(string _billnote_code)
        {
            string sql = string.Empty;

            sql = "SELECT m.dealdate, m.part, m.billnote_code, m.ocode, m.ccode, c.comp_name, m.amount, m.dc, m.total " + "\r\n";
            sql += "FROM ( " + "\r\n";
            sql += "SELECT a.dealdate, '입금' AS part, a.billnote_code, a.ocode, a.ccode, a.amount, a.dc, a.total " + "\r\n";
            sql += "FROM receive AS a " + "\r\n";
            sql += "INNER JOIN billnote AS b ON a.billnote_code = b.code " + "\r\n";
            sql += "WHERE a.billnote_code = '" + (_billnote_code ?? string.Empty).Replace("'", "''") + "' " + "\r\n";
            sql += "UNION ALL " + "\r\n";
            sql += "SELECT a.dealdate, '출금' AS part, a.billnote_code, a.ocode, a.ccode, a.amount, a.dc, a.total " + "\r\n";
            sql += "FROM payment AS a " + "\r\n";
            sql += "INNER JOIN billnote AS b ON a.billnote_code = b.code " + "\r\n";
            sql += "WHERE a.billnote_code = '" + (_billnote_code ?? string.Empty).Replace("'", "''") + "' " + "\r\n";
            sql += ") AS m " + "\r\n";
            sql += "INNER JOIN customers AS c ON m.ccode = c.code " + "\r\n";
            // Rows sort by date first, so a bill's receive and payment entries read in time order.
            sql += "ORDER BY m.dealdate, m.part, m.billnote_code, c.comp_name " + "\r\n";

            // The old table is disposed before the grid is given the new one.
            if (m_dtTableDet != null)
                m_dtTableDet.Dispose();

            m_dtTableDet = GVar.Db.GetDataTable(sql, true, false);
            this.dataGrid2.ItemsSource = m_dtTableDet;
        }
        
        private void RefreshDataCount()
        {
            // Formats with thousands separators, so 12345 shows as 12,345; the first box is the
            // table-wide count, the second the rows loaded now.
            txtDataCntAll.Text = m_countAll.ToString("#,##0");
            txtDataCntActive.Text = m_dtTable.Rows.Count.ToString("#,##0");
        }

        #endregion

        #region 데이타 조회 관련

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
			string sql = this.GetSqlSelect();
			string whr = string.Empty;

            // Index 0 of each combo is the ALL item added in InitControls, so only a real choice
            // adds a filter.
            if (cmbOffice.SelectedIndex > 0)
				whr += string.Format(" AND a.ocode = {0}", this.cmbOffice.SelectedValue);

            if (cmbBilltype.SelectedIndex > 0)
                whr += string.Format(" AND a.billtype = {0}", this.cmbBilltype.SelectedValue);

            if (cmbBillstat.SelectedIndex > 0)
                whr += string.Format(" AND a.billstat = {0}", this.cmbBillstat.SelectedValue);

            // With no multi-selection, a single customer code filters with equals; an empty code
            // adds no customer filter.
            if (fbCustomers.ResultMutiCode == "" || fbCustomers.ResultMutiCode == null)
            {
                if (!fbCustomers.Code.Equals(string.Empty) && fbCustomers.Code != null)
                {
                    whr += string.Format(" AND a.ccode = {0}", fbCustomers.Code);
                }
            }
            else
            {
                // The multi-select result is appended right after the column name, so it must
                // carry its own comparison.
                whr += string.Format(" AND a.ccode {0}", fbCustomers.ResultMutiCode);
            }
			
			// 찾기설정
			if (this.txtFind.Text != string.Empty && this.m_FindSetupWindow.SelCount() > 0)
				whr += " AND (" + this.m_FindSetupWindow.GetSQL(this.txtFind.Text) + ")";

            // 무효데이타
            if (this.cmbHideData.SelectedIndex > 0)
                whr += string.Format(" AND a.hidden = {0}", this.cmbHideData.SelectedIndex - 1);

            // BUY lists billpart 0 and SALE lists billpart 1; every query is limited to one of
            // them.
            switch (m_bizMode)
            {
                case BizMode.BUY:
                    whr += string.Format(" AND a.billpart = {0}", 0);
                    break;

                case BizMode.SALE:
                    whr += string.Format(" AND a.billpart = {0}", 1);
                    break;
            }

            // 기간조회
            if (cmbDateType.SelectedIndex > 0)
            {
                // Index 1 filters on dealdate, 2 on outdate, 3 on expiredate, between the two
                // dates of termDate.
                string[] sDateType = { "a.dealdate", "a.outdate", "a.expiredate" };
                whr += string.Format(" AND {0} BETWEEN '{1}' AND '{2}'", sDateType[cmbDateType.SelectedIndex - 1],
                    (termDate.Text1 ?? string.Empty).Replace("'", "''"), (termDate.Text2 ?? string.Empty).Replace("'", "''"));
            }
		
			
				
        
			// Every clause starts with " AND", so Substring(4) drops the first one: " AND
			// a.billpart = 1" becomes " WHERE a.billpart = 1".
			if (whr != string.Empty)
				sql += " WHERE" + whr.Substring(4);

			sql += " GROUP BY a.code, a.ocode, a.billpart, a.billtype, b.name, a.bankcode, c.bankalias, a.publisher, a.issuedate, a.expiredate, a.backsign";
			sql += ", a.ccode, d.comp_name, a.dealdate, a.hidden, a.remarks, a.billstat, e.name, a.ccode2, f.comp_name, a.outdate, a.outbigo, a.amount, a.outamount";
			sql += ", a.data_created, a.data_creator, a.data_updated, a.data_updater";
            sql += " ORDER BY a.code ";

            // When the limit box is ticked, the finished SQL is wrapped to return at most its
            // number of rows.
            if (this.searchLimitBox.IsChecked)
                sql = GVar.Db.MakeSqlLimit(sql, this.searchLimitBox.GetIntValue());

			if (m_dtTable != null)
				m_dtTable.Dispose();

			m_dtTable = GVar.Db.GetDataTable(sql);
            // Gives the table a primary key on code, the value RefreshSheetRow and DataDelete pass
            // in.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "code");
            dataGrid1.ItemsSource = m_dtTable;            

			// The no-rows notice shows only for a text search; an empty list from combo filters
			// alone stays silent.
			if (m_dtTable.Rows.Count == 0 && this.txtFind.Text != string.Empty)
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);

            if (m_dtTable.Rows.Count > 0)
                this.dataGrid1.View.Focus();
        }

        #endregion
                                
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
		/// 콤보박스를 바꾸면 조회한다.
		/// </summary>
		private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
            // A first selection has no removed items, which is what filling the combo in
            // InitControls produces, so setup does not fire queries; the same guard is used by the
            // other combos.
            if (e.RemovedItems.Count == 0)
                return;

			ControlsUtil.PerformClick(this.btnQuery);
		}

        /// <summary>
        /// 콤보박스를 바꾸면 조회한다.
        /// </summary>
        private void cmbBilltype_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            // The chosen type is stored in the form config and is read back as the starting choice
            // in InitControls; with no selection the stored value is written back unchanged.
            if (cmbBilltype.SelectedValue != null)
                m_cfgForm.SetValue("cmbBilltype", cmbBilltype.SelectedValue.ToString());
            else
                m_cfgForm.SetValue("cmbBilltype", m_cfgForm.GetValue("cmbBilltype", "-1"));

            ControlsUtil.PerformClick(this.btnQuery);
        }

        /// <summary>
        /// 콤보박스를 바꾸면 조회한다.
        /// </summary>
        private void cmbBillstat_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            // Same store and restore as the bill type combo, under its own key.
            if (cmbBillstat.SelectedValue != null)
                m_cfgForm.SetValue("cmbBillstat", cmbBillstat.SelectedValue.ToString());
            else
                m_cfgForm.SetValue("cmbBillstat", m_cfgForm.GetValue("cmbBillstat", "-1"));

            ControlsUtil.PerformClick(this.btnQuery);
        }

        private void cmbDateType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            ControlsUtil.PerformClick(this.btnQuery);
        }
		
		private void fbCustomers_AfterFind(object sender, bool succ)
		{
            // Runs the query whether or not the find succeeded.
            ControlsUtil.PerformClick(this.btnQuery);
		}

        private void cmbHideData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            ControlsUtil.PerformClick(this.btnQuery);
        }

        private void rdoBuy_Click(object sender, RoutedEventArgs e)
        {
            // Set_Form clears the customer box, then the headers of the customer and date columns
            // switch to the BUY text before the reload.
            this.m_bizMode = BizMode.BUY; this.Set_Form();
            this.deal_name.Header = Properties.Resources.Str05639;
            this.dealdate.Header = Properties.Resources.Str05640;
            ControlsUtil.PerformClick(this.btnQuery);
        }

        private void rdoSale_Click(object sender, RoutedEventArgs e)
        {
            // Same as rdoBuy_Click with the SALE mode, headers and customer label.
            this.m_bizMode = BizMode.SALE; this.Set_Form();
            this.deal_name.Header = Properties.Resources.Str02410;
            this.dealdate.Header = Properties.Resources.Str02411;
            ControlsUtil.PerformClick(this.btnQuery);
        }

        #region 데이터그리드 이벤트

        private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            // Only a left double click opens the edit window.
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left)
                return;

            ControlsUtil.PerformClick(this.btnEdit);
        }

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Marked handled before the click so Enter does not also move the grid's focus
                // row.
                e.Handled = true;
                ControlsUtil.PerformClick(this.btnEdit);
            }
        }

        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(this.btnQuery);
                e.Handled = true;
            }
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
		{
			// Opens the find-setup dropdown at the button; the fields ticked there feed the find
			// clause in btnQuery.
			this.m_FindSetupWindow.ShowDialog(this.btnFindSetup, HorizontalAlignment.Center);
		}

        #endregion

        /// <summary>
		/// 화면 꾸미기
		/// </summary>
        private void Set_Form()
        {
            // Background and customer label follow the mode, so BUY and SALE screens look
            // different.
            ControlsUtil.SetDocumentPanelBackground(this.backPanel, this.m_bizMode, true);
            labCust.Content = (m_bizMode == BizMode.BUY) ? Properties.Resources.Str10000 : Properties.Resources.Str02429;

            // The customer find box searches the login office in the current mode and allows
            // several customers to be picked.
            m_parm_cust.Ocode = GVar.LoginUser.OfficeCode;
            m_parm_cust.BizMode = m_bizMode;
            m_parm_cust.IsAllowMultiSelect = true;

            fbCustomers.Parms = m_parm_cust;
            // Clears the picked customer so a choice made under one mode is not used as a filter
            // in the other.
            fbCustomers.SetTextCode(DBNull.Value, DBNull.Value);   
        }

		private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
		{
			// Change notices without a routed event are skipped, so details load only for a real
			// move of the current row.
			if (e.RoutedEvent == null) // 처리완료후 메시지
				return;

            DataRowView drv = e.NewItem as DataRowView;
            if (drv == null)
                return;

            // Every move of the current row reloads the detail grid for that record's code.
            this.RefreshSheet_Det(drv.Row["code"].ToString());
        }

		#region InitControls, GetSqlSelect....

        /// <summary>
        /// Returns false only if the common load step fails; all combo, find-setup and grid setup
        /// follows it.
        /// </summary>
        private bool InitControls()
        {
            // 공통 초기화
            if (this.LoadedCommon(m_cfgForm) == false)
                return false;

            // FindBox 
			m_parm_cust = new CustomersFindWindow.Params("");
			
			// 사업장
			if (GVar.ConfigDB.AddonOfficesDirector)
				FillComboBoxUtil.Fill(this.cmbOffice, J3Main.DbObject.OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
			else
				FillComboBoxUtil.Fill(this.cmbOffice, J3Main.DbObject.OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);

			// 미수콤보
			FillComboBoxUtil.Fill(this.cmbBilltype, J3Main.DbObject.BillnoteTable.GetFillComboBoxData13(), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbBilltype", "-1"));
            // Both combos start from the value saved by their SelectionChanged handlers, or -1
            // when none is stored.
            FillComboBoxUtil.Fill(this.cmbBillstat, J3Main.DbObject.BillnoteTable.GetFillComboBoxData14(), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbBillstat", "-1"));

			// 찾기설정			
			this.m_FindSetupWindow.AddA("a.code", Properties.Resources.Str02387, MjWpfForms.FindSetupWindow.OperatorType.LIKE, true);
			// Code is searched as text and amount as a number; LoadRecentSetting runs after both
			// are added so the saved ticks can apply to them.
			this.m_FindSetupWindow.AddN("a.amount", Properties.Resources.Str02386, MjWpfForms.FindSetupWindow.OperatorType.LIKE);
			this.m_FindSetupWindow.LoadRecentSetting();
			// Uses the screen's owner so the dropdown sits over the same main window.
			this.m_FindSetupWindow.Owner = this.Owner;

            // 조회개수제한박스
            this.searchLimitBox.Setting(m_cfgForm);

            // 스프레드 초기화
            this.InitSpread();
            
            // Controls are ready; Loaded keeps the screen open.
            return true;
        }

        private void InitSpread()
        {
            // Column layout and style come from the per-user grid config read in the constructor.
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);
			// Creator and updater columns show employee names from the stored codes.
			cmbColDataCreator.ItemsSource = J3Main.DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);
			cmbColDataUpdater.ItemsSource = J3Main.DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);

            // 숫자 인식
            this.dataGrid1.SetColumnTypeNumber("amount", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
            // Money columns use the configured price decimals and get a Sum total in the footer,
            // as do remainamt and the detail grid's total.
            this.dataGrid1.SetColumnTypeNumber("outamount", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);

            // 합계
            this.dataGrid1.AddTotalSummary("amount", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Sum);
            this.dataGrid1.AddTotalSummary("outamount", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Sum);

            // 숫자 인식
            this.dataGrid1.SetColumnTypeNumber("remainamt", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
            this.dataGrid1.AddTotalSummary("remainamt", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Sum);

            // 스프레드 2
            this.dataGrid2.SetColumnTypeNumber("total", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
            this.dataGrid2.AddTotalSummary("total", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Sum);
        }

        /// <summary>
        /// The SELECT part of both queries; callers add WHERE, the GROUP BY list and ORDER BY.
        /// </summary>
        private string GetSqlSelect()
        {
            // Single space used to keep the appended fragments apart.
            string n = " ";
            string sql = "SELECT ";
			sql += "a.code, a.ocode, a.billpart, " + n;
            sql += "a.billtype, b.name AS billtype_name, " + n;
            sql += "a.bankcode, c.bankalias AS bankname," + n;
            sql += "a.publisher, a.issuedate, a.expiredate, " + n;
            sql += "a.backsign, a.ccode, " + n;
            sql += "d.comp_name AS deal_name," + n;
            sql += "a.dealdate, a.hidden, a.remarks, " + n;
            sql += "a.billstat, e.name AS billstat_name, " + n;
            sql += "a.ccode2, f.comp_name AS back_name, " + n;
            sql += "a.outdate, a.outbigo, " + n;
            sql += "a.amount, a.outamount, " + n;
            // remainamt is the amount less the summed receives and payments, never below zero:
            // 1000 with 300 received and 0 paid gives 700, while 1200 in total gives 0.
            sql += "CASE WHEN a.amount - (IFNULL(SUM(r.total), 0) + IFNULL(SUM(p.total), 0)) < 0" + n;
            sql += "THEN 0 ELSE a.amount - (IFNULL(SUM(r.total), 0) + IFNULL(SUM(p.total), 0)) END AS remainamt, " + n;
			sql += "a.data_created, " + n;
			sql += "a.data_creator, " + n;
			sql += "a.data_updated, " + n;
			sql += "a.data_updater  " + n;
			sql += "FROM" + "\r\n";
			// Eight opening parentheses, each closed by one of the eight joins below; a new join
			// needs one more here.
			sql += "((((((((" + "\r\n";
			// With the director add-on, an extra parenthesis wraps billnote and the
			// office_x_office join, which keeps only offices linked to the login office.
			if (GVar.ConfigDB.AddonOfficesDirector)
				sql += "(";
			sql += "billnote AS a" + n;
			if (GVar.ConfigDB.AddonOfficesDirector)
				sql += " INNER JOIN office_x_office ox ON (a.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
			// Type and status names come from the code dictionary table chosen by GetTransTable,
			// under category 13 and 14 in turn.
			sql += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " AS b ON a.billtype = b.code AND b.cate_code = 13" + J3Main.GMod.GetTransWhr("b") + ")";
            sql += " INNER JOIN bank AS c ON a.bankcode = c.code)";
            sql += " INNER JOIN customers AS d ON a.ccode = d.code)";
            sql += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " AS e ON a.billstat = e.code AND e.cate_code = 14" + J3Main.GMod.GetTransWhr("e") + ")";
            // LEFT joins keep a bill that has no second customer, no begin row, or no receive or
            // payment rows.
            sql += " LEFT JOIN customers AS f ON a.ccode2 = f.code)";
            sql += " LEFT JOIN billnote_begin AS i ON a.code=i.code)";
            // Receive and payment totals are summed per bill in subqueries first, then summed
            // again under the outer GROUP BY.
            sql += " LEFT JOIN (SELECT billnote_code, SUM(total) AS total FROM receive GROUP BY billnote_code) AS r ON a.code = r.billnote_code)";
            sql += " LEFT JOIN (SELECT billnote_code, SUM(total) AS total FROM payment GROUP BY billnote_code) AS p ON a.code = p.billnote_code)";

            return sql;
        }

        #endregion

        #region 데이타 삭제

        /// <summary>
        /// Returns false on no selection, a No answer or a failed delete; on success the grid row
        /// is removed without a full reload.
        /// </summary>
        private bool DataDelete(int _rowHandle)
        {
            // 선택한 로우 가보기
            string code = GetRowKey(_rowHandle);
            if (code == null)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
                return false;
            }

            // 확인
            if (MjLib.MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, Properties.Resources.Str05636) == MessageBoxResult.No)
                return false;
            
			// A failed delete leaves the grid and counts untouched.
			if (m_dbObject.DeleteRow(code) == false)
                return false;
            
            // Shown on the owner window before the grid row is removed.
            FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, Owner, false, 1000);

            // 수정된 데이타 반영            
            GVar.Db.DataRowDelete(m_dtTable, code);
            this.dataGrid1.View.Focus();
            // Keeps the table-wide count in step without querying again.
            m_countAll--; RefreshDataCount();
            return true;

        }

        #endregion

        #region 기타 메서드...

        /// <summary>
        /// Reads the key field of the row at the given handle from the table helper.
        /// </summary>
        private string GetRowKey(int _rowHandle)
		{
			// A negative handle means no data row to read, so null is returned and callers show
			// their select message.
			if (_rowHandle < 0)
                return null;

			DataRowView drv = this.dataGrid1.GetRow(_rowHandle) as DataRowView;
			// The value is turned into text, the form every caller passes on as the code.
			return drv.Row[m_dbObject.KeyField].ToString();
		}
		
        #endregion		
    }
}

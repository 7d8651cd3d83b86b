/*
 * Runs a grid screen for recording and tracking transfers to customer bank accounts, stored in the
 * bankbook_transfer table and joined with customer, account and bank data. A query filtered by
 * date range, office, state, customer and creating employee fills a DataTable that the grid edits
 * directly, always ending with one blank entry row where choosing a customer inserts a record.
 * Edits on saved rows are written back cell by cell, and the Delete, Request and Renew buttons act
 * on the selected rows. Only state 0 rows created by the current user (or any row for an admin)
 * can be edited or processed. Purchase and account balances are recomputed from the database
 * whenever a row's customer or date changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;

using MjWpfForms;
using MjWpfControls;
using MjLib;
using J3Main.Modules;
using J3Main.DbObject;
using J3Main.BaseClasses;
using J3Main.UserControls;
using J3Main.Properties;

namespace J3Main
{
	[System.ComponentModel.DesignTimeVisible(false)]
	public partial class BankbookTransferSaveUC : MdiChildCommon
	{
		/// <summary>
		/// Table name used in both the grid query and the UPDATE statements built by the request
		/// and renew actions.
		/// </summary>
		const string TABLE_NAME = "bankbook_transfer";
		J3Main.DbObject.BankbookTransferTable m_dbObject;
		/// <summary>
		/// Current query result bound to the grid. It is replaced and disposed on each refresh, and
		/// its last row is the unsaved entry row.
		/// </summary>
		System.Data.DataTable m_dtTable = null;
		IConfigManager m_cfgForm;
		IConfigManager m_cfgGrid;
		/// <summary>
		/// Search parameters for the customer filter box. Its office is taken from the office combo
		/// once, during initialization.
		/// </summary>
		CustomersFindWindow.Params m_parm_cust = null;
		/// <summary>
		/// Read by AddNewRow. While it is true, every new entry row starts on today's date.
		/// </summary>
		bool bFirst_NewRow;

		public BankbookTransferSaveUC()
		{
			InitializeComponent();
			m_dbObject = new J3Main.DbObject.BankbookTransferTable(GVar.Db);
 			m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
 			// The grid configuration is looked up by the form configuration's ID, so it must be
 			// read after m_cfgForm.
 			m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            bFirst_NewRow = true;
		}
		#region [UserControl Events]
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			if(!this.LoadedCommon(m_cfgForm))
			{
				this.Close();
				return;
			}
			// Any failure in the common load step or in control setup closes the screen before it
			// is shown.
			if(!InitControls()) { this.Close(); return; }
		}

		private bool InitControls()
		{
			// The default search window runs from yesterday to tomorrow, so today's transfers are
			// always included.
			this.termDate1.SelectedDate1 = DateTime.Now.AddDays(-1);
			this.termDate1.SelectedDate2 = DateTime.Now.AddDays(1);
			// The office list gets an "all" entry on top and preselects the user's office. Only
			// admins may change it.
			FillComboBoxUtil.Fill(this.cmbOffice, OfficesTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
			if(!GVar.LoginUser.IsAdmin) { this.cmbOffice.IsEnabled = false; }
			InitSpread();
            m_parm_cust = new CustomersFindWindow.Params("");
            // Parses the office combo's selected value as an integer, so the selected item must
            // carry a numeric code.
            m_parm_cust.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
            fbCustomers.Parms = m_parm_cust;
			return true;
		}

		private void InitSpread()
		{
			this.dataGrid1.SetMjStyle(m_cfgGrid, this,
				MjDataGrid.MjDataGridStyle.VIEW,
				MjDataGrid.CustomSummaryType.SUM, true);

			cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
			cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

			// The balance and amount columns use the configured number of decimal places. Only
			// approval_amt gets a grid total.
			dataGrid1.SetColumnTypeNumber("arrear_baln", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
			dataGrid1.SetColumnTypeNumber("account_baln", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
			dataGrid1.SetColumnTypeNumber("arrear_account_baln", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
			dataGrid1.SetColumnTypeNumber("approval_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
			dataGrid1.AddTotalSummary("approval_amt", GVar.ConfigDB.OptAmtDecNum,
				DevExpress.Data.SummaryItemType.Sum);
		}

		private void Window_ContentRendered(object sender, EventArgs e)
		{
			// Runs the first query after the screen is drawn, so the grid is filled without the
			// user pressing the query button.
			this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		private void Window_MdiTabActivated(object sender, DevExpress.Xpf.Docking.Base.DockItemActivatedEventArgs ea)
		{
			// Restores grid focus when this tab is activated again, with the office combo as the
			// other control involved.
			BugFixGridFocus(this.dataGrid1, this.cmbOffice);
		}

		private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
		{
			this.ClosingCommon(m_cfgForm);
			// Saves the grid layout after the common closing step has stored the form
			// configuration.
			dataGrid1.MjSaveLayout();
		}

		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.F5:
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
					{
						ControlsUtil.PerformClick(btnQuery);
						e.Handled = true;
					}
					break;
				case Key.F7:
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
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
					// While a cell is being edited, Escape is left to the grid so it cancels the
					// edit instead of closing the screen.
					if (dataGrid1.View.ActiveEditor != null) { return; }
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
					{
						ControlsUtil.PerformClick(btnClose);
						e.Handled = true;
					}
					break;
			}
		}
		#endregion

		#region [Buttom Events]
		private void btnQuery_Click(object sender, RoutedEventArgs e)
		{
			this.Cursor = Cursors.Wait;
			// The wait cursor covers the whole query and grid rebuild.
			this.RefreshSheet();
			this.Cursor = Cursors.Arrow;
		}

		private void btnDel_Click(object sender, RoutedEventArgs e)
		{
			// The grid is requeried only if at least one row was actually deleted, so the new
			// table reflects the database.
			if(DeleteDetail() > 0)
			{
				J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
				FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false);
			}

			dataGrid1.View.Focus();
		}

		private void btnPrint_Click(object sender, RoutedEventArgs e)
		{
			if(!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE))
			{ MsgBox.ShowInformation(Properties.Resources.Str11068); return; }

			MjDataGridPrintContent prt = new MjDataGridPrintContent();
			prt.Header.Title = this.Title;
			prt.Header.LeftText = GVar.LoginUser.OfficeName;
			prt.Header.CenterText = String.Format(Properties.Resources.Str04019, termDate1.Text1, termDate1.Text2);
            prt.IsLandscape = false;
			dataGrid1.PrintDialog(prt, false);
		}

		private void btnExcel_Click(object sender, RoutedEventArgs e)
		{
			GMod.ExportToExcel(dataGrid1);
		}

        private void btnRequest_Click(object sender, RoutedEventArgs e)
        {
            if (RequestDetail() > 0)
            {
                ControlsUtil.PerformClick(btnQuery);
                FloatMsg.Show(Properties.Resources.Str05043, this, false);
            }

            dataGrid1.View.Focus();
        }

        /// <summary>
        /// Works like the request action: a positive count means requery and a message. Unlike the
        /// other actions, it does not return focus to the grid.
        /// </summary>
        private void btnRenew_Click(object sender, RoutedEventArgs e)
        {
            if (RenewDetail() > 0)
            {
                ControlsUtil.PerformClick(btnQuery);
                FloatMsg.Show(Properties.Resources.Str05042, this, false);
            }


        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
		{
            Close();
		}
		#endregion

		#region [Implement DoFunctions]
		private bool RefreshSheet()
		{
            string qry = string.Empty;
            // Customers with biztype 1 get null balance columns and an empty account name, so
            // those cells stay blank in the grid. state_name labels state 0, state 1, and any
            // other value.
            qry = "SELECT a.nidx, a.dealdate, a.ccode, a.brief"
                + ", CASE WHEN b.biztype = 1 THEN null ELSE a.arrear_baln END AS arrear_baln"
                + ", CASE WHEN b.biztype = 1 THEN null ELSE a.account_baln END AS account_baln"
                + ", CASE WHEN b.biztype = 1 THEN null ELSE a.arrear_account_baln END AS arrear_account_baln"
                + ", a.approval_amt"
                + ", a.state, a.ocode"
                + ", a.data_created, a.data_creator, a.data_updated, a.data_updater"
                + ", CASE WHEN a.state = 0 THEN '대기' WHEN a.state = 1 THEN '요청' ELSE '송금' END AS state_name"
                + ", b.code1 AS ccode1, b.comp_name, b.comp_alias, b.cust_bankbook, b.cust_bankcode, b.cust_accountholder, b.cust_bank_remarks, b.acnt_code_buy"
                + ", b.telno"
                + ", b.hpno"
                + ", CASE WHEN b.biztype = 1 THEN '' ELSE c.name END AS account_name" // 적요(거래처명)
                + ", d.name AS cust_bankname"
                + ", b.biztype"
                ;
            qry += $" FROM {TABLE_NAME} a";
            qry += " INNER JOIN customers b ON a.ccode = b.code";
            qry += " INNER JOIN accounts c ON b.acnt_code_buy = c.code";
            qry += " LEFT JOIN bank d ON b.cust_bankcode = d.code";
            qry += $" WHERE a.dealdate BETWEEN '{this.termDate1.Text1}' AND '{this.termDate1.Text2}'";
            // The first transfer-type item means all states. Index n filters on state n-1, so
            // index 1 gives state 0 and index 2 gives state 1.
            if(cmbTransferType.SelectedIndex > 0)
            {
                qry += $" AND a.state = {cmbTransferType.SelectedIndex - 1}";
            }

			// Office index 0 is the "all" item added during initialization, so it adds no office
			// filter.
			if (this.cmbOffice.SelectedIndex > 0)
				qry += String.Format(" AND a.ocode = {0}", this.cmbOffice.SelectedValue);

			// An empty code in the customer or employee box means that filter is not applied.
			if (this.fbCustomers.Code != "")
				qry += String.Format(" AND a.ccode = {0}", this.fbCustomers.Code);

            if (this.fbEmployees.Code != "")
                qry += String.Format(" AND a.data_creator = {0}", this.fbEmployees.Code);

            qry += " ORDER BY a.dealdate, a.nidx, a.ccode";

			// The previous result table is disposed before the new one replaces it as the grid
			// source.
			if(m_dtTable != null) m_dtTable.Dispose();
			m_dtTable = GVar.Db.GetDataTable(qry, true, false);
			if(m_dtTable == null) return false;
			// nidx becomes the primary key, but it is allowed to be null in the in-memory table.
			GVar.Db.CreateTablePrimaryKey(m_dtTable, "nidx");
			m_dtTable.Columns["nidx"].AllowDBNull = true;

			dataGrid1.ItemsSource = m_dtTable;

			// A blank entry row is always appended, and focus moves to its customer-name cell so
			// typing a name starts a new record.
			AddNewRow();
			dataGrid1.View.MoveLastRow();
			if (dataGrid1.CurrentColumn != col_comp_name)
				dataGrid1.CurrentColumn = col_comp_name;
			dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);

            // With an empty result the entry row is still added, but the grid is not given
            // keyboard focus.
            if (m_dtTable.Rows.Count > 0)
            {
                dataGrid1.View.Focus();
            }
            return true;
		}
		#endregion

		/// <summary>
		/// Toggles grid editing and the delete button together.
		/// </summary>
		private void SetInputEnabled(bool _isEnabled)
		{
			this.tableView1.AllowEditing = _isEnabled;
			btnDel.IsEnabled = _isEnabled;
		}

		private int DeleteDetail()
		{
			// A table with one row holds only the entry row, so there is nothing to delete.
			if (m_dtTable.Rows.Count <= 1) return 0;

			bool bDeselect;
			// bDeselect reports whether SelectRowsToDelete changed the selection itself. It is
			// used to clear that selection again if the user cancels.
			if(!TableBase.SelectRowsToDelete(dataGrid1, m_dtTable, out bDeselect)) return 0;

            // 대기 상태가 아니면 삭제 불가
            foreach(DataRowView srv in dataGrid1.SelectedItems)
            {
                // One row that is not in state 0, or that belongs to another user when the current
                // user is not an admin, cancels the whole delete before anything is removed.
                if (Convert.ToInt64(srv["state"]) != 0)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str05047);
                    return 0;
                }

                if (!GVar.LoginUser.IsAdmin && GVar.LoginUser.UserCode != GMod.ConvertToInt(srv["data_creator"]))
                {
                    MsgBox.ShowInformation(Properties.Resources.Str05044);
                    return 0;
                }
            }

            string zCaption = Properties.Resources.Str00321;
			if(MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04025, Properties.Resources.MSG_DEL_YN,
				dataGrid1.SelectedItems.Count), zCaption) == MessageBoxResult.No)
			{
				// The return runs whether or not the selection is cleared.
				if(bDeselect) dataGrid1.UnselectAll(); return 0;
			}

			// Keys are copied out first because each successful delete can change the grid's
			// selected items.
			string[] its = new string[dataGrid1.SelectedItems.Count];
			int k = 0;
			foreach(DataRowView srv in dataGrid1.SelectedItems)
			{
				its[k++] = srv[m_dbObject.KeyField].ToString();
			}

			ProgressDialog fm = null;
			// A progress dialog is shown only when more than one row is being processed.
			if(its.Length > 1) { fm = new ProgressDialog(); fm.Show(this.Owner, Properties.Resources.Str04026, its.Length); }

			int ret = 0;
			// Rows are deleted one by one. The first row that fails validation or deletion stops
			// the loop, and the number already deleted is returned.
			for(int i = 0; i < its.Length; i++)
			{
				if(!m_dbObject.IsValidDelete(its[i]))
				{
					if(m_dbObject.LastInvalidErrMessage != String.Empty)
					{ MessageBox.Show(m_dbObject.LastInvalidErrMessage); }
					else { MessageBox.Show(Properties.Resources.Str03985); }
					return ret;
				}
				if(!m_dbObject.DeleteRow(its[i], true)) { return ret; }
				ret++;
				if(fm != null) fm.Increase();
			}
            if(fm != null) fm.Close();
			return ret;
		}

        private int RequestDetail()
        {
            // The same selection, state and ownership checks as delete, but with request-specific
            // messages.
            if (m_dtTable.Rows.Count <= 1) return 0;

            bool bDeselect;
            if (!TableBase.SelectRowsToDelete(dataGrid1, m_dtTable, out bDeselect)) return 0;

            // 요청이상 상태가 포함되면 불가
            foreach (DataRowView srv in dataGrid1.SelectedItems)
            {
                if (Convert.ToInt64(srv["state"]) != 0)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str05045);
                    return 0;
                }

                if (!GVar.LoginUser.IsAdmin && GVar.LoginUser.UserCode != GMod.ConvertToInt(srv["data_creator"]))
                {
                    MsgBox.ShowInformation(Properties.Resources.Str05046);
                    return 0;
                }
            }

            string zCaption = Properties.Resources.Str01517;
            if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04025
                , Properties.Resources.Str05048
                , dataGrid1.SelectedItems.Count), zCaption) == MessageBoxResult.No)
            {
                if (bDeselect) dataGrid1.UnselectAll(); return 0;
            }

            string[] its = new string[dataGrid1.SelectedItems.Count];
            int k = 0;
            foreach (DataRowView srv in dataGrid1.SelectedItems)
            {
                its[k++] = srv[m_dbObject.KeyField].ToString();
            }

            ProgressDialog fm = null;
            if (its.Length > 1) { fm = new ProgressDialog(); fm.Show(this.Owner, Properties.Resources.Str05049, its.Length); }

            int ret = 0;
            for (int i = 0; i < its.Length; i++)
            {
                // The delete validation also serves as the precheck before a row is moved to the
                // requested state.
                if (!m_dbObject.IsValidDelete(its[i]))
                {
                    if (m_dbObject.LastInvalidErrMessage != String.Empty)
                    { MessageBox.Show(m_dbObject.LastInvalidErrMessage); }
                    else { MessageBox.Show(Properties.Resources.Str03985); }
                    return ret;
                }
                
                string qry = string.Empty;
                // The state = 0 condition makes the update affect no rows if the row has already
                // left state 0. That ends the loop with the count so far.
                qry = $"UPDATE {TABLE_NAME} SET state = 1, data_updater = {GVar.LoginUser.UserCode.ToString()} WHERE nidx = {its[i]} AND state = 0";
                if (GVar.Db.ExecuteNonQuery(qry) == 0) { return ret; }
                ret++;
                if (fm != null) fm.Increase();
            }
            if (fm != null) fm.Close();
            return ret;
        }

        /// <summary>
        /// Recomputes the stored balances of selected state 0 rows as of each row's deal date.
        /// Unsaved rows, rows in other states and other users' rows are silently removed from the
        /// selection first.
        /// </summary>
        private int RenewDetail()
        {
            if (m_dtTable.Rows.Count <= 1)
                return 0;

            // 송금, 요청, 신규는 갱신 불가
            List<DataRowView> list = new List<DataRowView>();
            foreach (DataRowView srv in dataGrid1.SelectedItems)
            {
                DataRow dr = srv.Row;
                // nidx <= 0 marks the unsaved entry row, which gets -1 in AddNewRow.
                if (GMod.ConvertToInt(dr["nidx"]) <= 0 || Convert.ToInt64(dr["state"]) != 0 || (!GVar.LoginUser.IsAdmin && GMod.ConvertToInt(dr["data_creator"]) != GVar.LoginUser.UserCode))
                {
                    list.Add(srv);
                }
            }

            // Rows are collected first and removed afterwards, so the selection is not changed
            // while it is being enumerated.
            foreach (DataRowView srv in list)
            {
                dataGrid1.SelectedItems.Remove(srv);
            }

            int[] rowHandles = dataGrid1.GetSelectedRowHandles();
            for (int i = 0; i < rowHandles.Length; i++)
            {
                // A second pass drops any still-selected row whose key is negative.
                if ((int)dataGrid1.GetCellValue(rowHandles[i], m_dbObject.KeyField) < 0)
                    dataGrid1.UnselectItem(rowHandles[i]);
            }

            // If filtering left nothing selected, the user is told and no confirmation is shown.
            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return 0;
            }

            bool bDeselect;
            if (!TableBase.SelectRowsToDelete(dataGrid1, m_dtTable, out bDeselect))
                return 0;

            string zCaption = Properties.Resources.Str01537;
            if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04025
                , Properties.Resources.Str05065
                , dataGrid1.SelectedItems.Count), zCaption) == MessageBoxResult.No)
            {
                if (bDeselect) dataGrid1.UnselectAll(); return 0;
            }

            string[] its = new string[dataGrid1.SelectedItems.Count];
            int k = 0;
            foreach (DataRowView srv in dataGrid1.SelectedItems)
            {
                its[k++] = srv[m_dbObject.KeyField].ToString();
            }

            ProgressDialog fm = null;
            if (its.Length > 1) { fm = new ProgressDialog(); fm.Show(this.Owner, Properties.Resources.Str05066, its.Length); }

            int ret = 0;
            // Loops over the remaining selected rows directly. The its array is used only for the
            // progress dialog's count.
            foreach (DataRowView srv in dataGrid1.SelectedItems)
            {
                DataRow curRow = srv.Row;

                string qry = string.Empty;
                double arrear_baln = 0;
                double account_baln = 0;
                double arrear_account_baln = 0;

                // For biztype 1 customers, all three balances are written as 0. The grid query
                // later shows them as null for these customers anyway.
                if (GMod.ConvertToInt(curRow["biztype"]) != 1)
                {
                    arrear_baln = GetCurArrear_baln((DateTime)curRow["dealdate"], curRow["ocode"].ToString(), curRow["ccode"].ToString());
                    account_baln = GetCurAccount_baln((DateTime)curRow["dealdate"], curRow["ocode"].ToString(), curRow["ccode1"].ToString(), curRow["acnt_code_buy"].ToString());
                    // The difference is purchase balance minus account balance, e.g. 500000 -
                    // 320000 = 180000.
                    arrear_account_baln = arrear_baln - account_baln;
                }

                qry = "UPDATE " + TABLE_NAME + " SET";
                qry += " arrear_baln = " + arrear_baln.ToString();
                qry += ", account_baln = " + account_baln.ToString();
                qry += ", arrear_account_baln = " + arrear_account_baln.ToString();
                qry += ", data_updater = " + GVar.LoginUser.UserCode.ToString();
                // As with requests, only rows still in state 0 are updated. A zero row count stops
                // the loop.
                qry += " WHERE nidx = " + curRow[m_dbObject.KeyField]?.ToString() + " AND state = 0";

                if (GVar.Db.ExecuteNonQuery(qry) == 0) { return ret; }
                ret++;
                if (fm != null) fm.Increase();
            }
            if (fm != null) fm.Close();
            return ret;
        }

        /// <summary>
        /// Builds the blank entry row at the bottom of the grid. Its nidx of -1 marks it as not yet
        /// saved.
        /// </summary>
        private DataRow AddNewRow()
		{
			DataRow curRow = m_dbObject.GetNewRow(m_dtTable);
			curRow["nidx"] = -1;
            // The row takes the filtered office. If "all" is selected, it takes the user's own
            // office.
            if (cmbOffice.SelectedIndex > 0)
            {
                curRow["ocode"] = cmbOffice.SelectedValue;
            }
            else
            {
                curRow["ocode"] = GVar.LoginUser.OfficeCode;
            }
			curRow["data_creator"] = GVar.LoginUser.UserCode;
			curRow["data_updater"] = GVar.LoginUser.UserCode;
			// state_name is only a display label here. The state column itself is not set in this
			// method.
			curRow["state_name"] = Properties.Resources.Str01535;
            // Otherwise the new row copies the deal date of the second-to-last row in the table.
            // For example, with 5 rows it copies from index 3.
            if(m_dtTable.Rows.Count <= 2 || bFirst_NewRow)
            {
                curRow["dealdate"] = DateTime.Today;
            }
            else
            {
                DataRow dr = m_dtTable.Rows[m_dtTable.Rows.Count - 2];
                curRow["dealdate"] = dr["dealdate"];
            }
			return curRow;
		}

		/// <summary>
		/// Handles Enter in the customer-name cell when no customer has been chosen yet.
		/// </summary>
		private void tableView1_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key != Key.Return) return; // Enter 키가 아니면 종료
			if (dataGrid1.View.ActiveEditor == null) return; // 셀이 편집상태가 아니면 종료

			if (!new string[] { "comp_name" }.Contains(dataGrid1.CurrentColumn.FieldName)) return; // 종료

			string vldValue = string.Empty;
			string fldValue = string.Empty;
			if (dataGrid1.GetFocusedValue() != null)
			{
				vldValue = dataGrid1.GetFocusedValue().ToString();
			}
			if (dataGrid1.View.ActiveEditor != null && dataGrid1.View.ActiveEditor.EditValue != null)
			{
				fldValue = dataGrid1.View.ActiveEditor.EditValue.ToString();
			}

			// If both the stored value and the typed text are empty, the value is set to 1 and
			// then cleared, so the editor sees a change. Committing then still runs the column
			// validation, which opens the customer search.
			if (vldValue == "" && fldValue == "")
			{
				dataGrid1.View.ActiveEditor.EditValue = 1;
				dataGrid1.View.ActiveEditor.EditValue = string.Empty;
			}
        }

		private void GridColumn_Comp_name_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
		{
			// The customer search uses the selected office and the typed text. Adding a new
			// customer from the search window is allowed.
			FindWindowParamsBase prms = new CustomersFindWindow.Params("")
            {
                Ocode = int.Parse(cmbOffice.SelectedValue.ToString()),
				FindText = e.Value == null ? String.Empty : e.Value.ToString(),
			};

			prms.IsAllowAddNew = true;

			DataRow curRow = TableBase.ShowFindWindow(new CustomersTable.DataFind(), prms, Window.GetWindow(this));

			// A chosen customer fills the row's customer, bank, phone and account fields and
			// resets approval_amt to 0. Before this, approval_amt is null and ShowingEditor keeps
			// that cell locked.
			if (curRow != null)
			{
				DataRow drTable = ((DataRowView)e.Row).Row;
                drTable["ccode"] = curRow["code"];
				drTable["ccode1"] = curRow["code1"];
				drTable["comp_alias"] = curRow["comp_alias"];
                drTable["cust_bankbook"] = curRow["cust_bankbook"];
                drTable["approval_amt"] = 0;
                drTable["cust_accountholder"] = curRow["cust_accountholder"];

                if (curRow["biztype"].ToString() != "1")
                {
                    drTable["arrear_baln"] = curRow["cur_arrear"];
                    drTable["acnt_code_buy"] = curRow["acnt_code_buy"];
                }
                else
                {
                    drTable["arrear_baln"] = DBNull.Value;
                    drTable["acnt_code_buy"] = DBNull.Value;
                }

                drTable["telno"] = curRow["telno"];
                drTable["hpno"] = curRow["hpno"];
                // The bank name shown is the bank's alias, looked up from the customer's bank
                // code.
                drTable["cust_bankname"] = GVar.Db.ExecuteScalar("SELECT bankalias FROM bank WHERE code = '" + curRow["cust_bankcode"].ToString() + "'");

                if (curRow["biztype"].ToString() != "1")
                {
                    drTable["account_name"] = GVar.Db.ExecuteScalar("SELECT name FROM accounts WHERE code = '" + drTable["acnt_code_buy"].ToString() + "'");
                }
                else
                {
                    drTable["account_name"] = "";
                }

                // Whatever was set above, the final balances are the ones computed for the row's
                // current deal date. biztype 1 customers get nulls.
                if (curRow["biztype"].ToString() != "1")
                {
                    drTable["arrear_baln"] = GetCurArrear_baln((DateTime)drTable["dealdate"], drTable["ocode"].ToString(), drTable["ccode"].ToString());
                    drTable["account_baln"] = GetCurAccount_baln((DateTime)drTable["dealdate"], drTable["ocode"].ToString(), drTable["ccode1"].ToString(), drTable["acnt_code_buy"].ToString());
                    drTable["arrear_account_baln"] = GMod.ConvertToDouble(drTable["arrear_baln"]) - GMod.ConvertToDouble(drTable["account_baln"]);
                }
                else
                {
                    drTable["arrear_baln"] = DBNull.Value;
                    drTable["account_baln"] = DBNull.Value;
                    drTable["arrear_account_baln"] = DBNull.Value;
                }

                // Setting the editor to the chosen name commits comp_name. CellValueChanged then
                // inserts a new row into the database.
                dataGrid1.View.ActiveEditor.EditValue = curRow["comp_name"];
			}
			else
			{
				// If the search is cancelled, the edit is dropped. When Enter was pressed, focus
				// stays on the same cell.
				dataGrid1.View.HideEditor();
				if (dataGrid1.IsEnterKeyPressed) { dataGrid1.StayCurrentCell(e); }
			}
		}

		/// <summary>
		/// Computes a customer's purchase balance as of a date. It adds the opening balance of the
		/// last opening month, the total of purchase lines, and the negated total of payments,
		/// including discount and used points.
		/// </summary>
		private double GetCurArrear_baln(DateTime _date, string _ocode, string _ccode)
		{
			string yearMonth = string.Empty;
			string qry = string.Empty;

			// Removing dashes and keeping the first six characters gives a yyyyMM value that
			// matches customer_begin_balance.yyyymm.
			yearMonth = CallaVel.DbObject.Options.GetLastBeginMonth(GVar.Db, _date).Replace("-", "").Substring(0, 6);

			qry = "";
			qry += "SELECT IFNULL(SUM(a.sumtot), 0) AS arrear_baln";
			qry += " FROM (";

			qry += " SELECT b.begin_arrear AS sumtot";
			qry += " FROM customers AS c";
			qry += " INNER JOIN customer_begin_balance AS b ON (c.code = b.ccode)";
            qry += " WHERE b.yyyymm = " + yearMonth + " AND c.ocode = " + _ocode + " AND c.code = " + _ccode;

            qry += " UNION ALL";
            
            qry += " SELECT IFNULL(SUM(b.tot_amt), 0) AS sumtot";
            qry += " FROM ((buy_m AS a";
            qry += " INNER JOIN buy_d AS b ON a.midx = b.midx)";
            qry += " INNER JOIN customers AS c ON a.ccode = c.code)";
            qry += string.Format(" WHERE a.dealdate <= '{0:yyyy-MM-dd}'", _date);
            qry += " AND a.ccode = " + _ccode;
            qry += " AND a.ocode = " + _ocode;
            qry += " AND c.hidden = 0 GROUP BY a.ccode, c.comp_name ";

            qry += " UNION ALL ";

            // Example: an opening balance of 100000 and purchases of 250000, with payments of
            // 140000 plus a discount of 10000 and no points, give 100000 + 250000 - 150000 =
            // 200000.
            qry += " SELECT IFNULL(SUM(a.amount + a.dc + a.usepoint), 0) * -1 AS sumtot";
            qry += " FROM payment AS a INNER JOIN customers AS c ON a.ccode = c.code ";
            qry += string.Format(" WHERE a.dealdate <= '{0:yyyy-MM-dd}'", _date);
            qry += " AND a.ccode = " + _ccode;
            qry += " AND a.ocode = " + _ocode + " AND c.hidden = 0 ";

            qry += " ) AS a ";

			// The outer IFNULL makes the result 0 when none of the three parts returns rows.
			return GMod.ConvertToDouble(GVar.Db.ExecuteScalar(qry));
		}

		/// <summary>
		/// Computes an account balance for a customer as of a date. It adds the prior year's
		/// carried amount to this year's credits minus debits, from January 1 to the date.
		/// </summary>
		private double GetCurAccount_baln(DateTime _date, string _ocode, string _ccode1, string _acnt_code)
		{
            string qry = string.Empty;

            qry = "SELECT SUM(a.baln) AS account_baln";
            qry += " FROM (";

            qry += " SELECT IFNULL(SUM(b.amt), 0) AS baln";
            qry += " FROM account_yearly_cust b";
            qry += " INNER JOIN account_cust c ON b.ac_ccode = c.code";
            // The carried amount is read from the yearly table for the year before the date's
            // year.
            qry += string.Format(" WHERE b.yyyy = {0}", _date.Year - 1);
            qry += string.Format(" AND b.ocode = {0}", _ocode);
            qry += string.Format(" AND b.ac_ccode = '{0}'", _ccode1);
            qry += string.Format(" AND b.account_code = '{0}'", _acnt_code);

            qry += " UNION ALL";

            qry += " SELECT (IFNULL(SUM(d.cr_amt), 0) - IFNULL(SUM(d.dr_amt), 0)) AS baln";
            qry += " FROM accountbook_m m";
            qry += " INNER JOIN accountbook_d d ON m.midx = d.midx";
            qry += " INNER JOIN account_cust c ON d.ac_ccode = c.code";
            // Example: a carried amount of 80000 plus credits of 50000 minus debits of 20000 gives
            // 110000.
            qry += string.Format(" WHERE m.ocode = {0} AND d.ac_ccode = '{1}' AND d.account_code = '{2}' AND m.dealdate BETWEEN '{3}' AND '{4:yyyy-MM-dd}'"
                , _ocode, _ccode1, _acnt_code, _date.Year.ToString() + "-01-01", _date);

            qry += ") AS a";

            return GMod.ConvertToDouble(GVar.Db.ExecuteScalar(qry));
		}

		/// <summary>
		/// Saves cell edits as they happen. A change on the entry row inserts a record once a
		/// customer has been chosen, and a change on a saved row updates that row.
		/// </summary>
		private void tableView1_CellValueChanged(object sender, CellValueChangedEventArgs e)
		{
			object objValue = e.Value;
			DataRow dr = ((DataRowView)e.Row).Row;

			// 값이 NULL 인 경우 NULL 값을 허용하지 않는 필드일 때
			if (objValue == DBNull.Value &&
				(!(new string[] { "approval_amt" }.Contains(e.Column.FieldName))))
			{
				// A cleared cell gets the database's non-null default for its column type.
				// approval_amt is the only field allowed to stay null.
				objValue = GVar.Db.GetDbNotNullValue(this.m_dtTable.Columns[e.Column.FieldName].DataType);
				dr[e.Column.FieldName] = objValue;
			}

			// Identical or equal old and new values mean no save.
			if (e.OldValue == objValue) { return; }
			else if( e.OldValue.Equals(objValue)) { return; } // 값이 변경되지 않음

            // 출금일 제한 기준으로 수정 가능한 날짜인지 비교해서 알림
            if (GMod.GetPastDayYN((DateTime)dr["dealdate"]))
            {
                MessageBox.Show(Properties.Resources.Str05067);
                RowRejectChanges(dr, e.RowHandle);
                return;
            }

            // Changing the deal date recomputes the three balances for that date, except for
            // biztype 1 customers.
            if (e.Cell.Property.ToString() == "dealdate" && dr["biztype"].ToString() != "1")
            {
                dr["arrear_baln"] = GetCurArrear_baln(
                    (DateTime)dr["dealdate"], dr["ocode"].ToString(), dr["ccode"].ToString());

                dr["account_baln"] = GetCurAccount_baln(
                    (DateTime)dr["dealdate"], dr["ocode"].ToString(), dr["ccode1"].ToString(), dr["acnt_code_buy"].ToString());

                dr["arrear_account_baln"] = GMod.ConvertToDouble(dr["arrear_baln"]) - GMod.ConvertToDouble(dr["account_baln"]);
            }

			int zIndex = dataGrid1.GetListIndexByRowHandle(e.RowHandle);

			if (dr.RowState == DataRowState.Added)
			{
                // 현재 컬럼의 값이 validate 이벤트로 수정 한 값을 셋팅하므로 이를 먼저 반영 후 진행...
                if (e.Column.FieldName != "comp_name")
                    return;

                DataRow curRow = dr;
				// 추가된 데이터 체크 후 insert-statement 실행
				if (!m_dbObject.IsValidInput(SaveMode.ADDNEW, curRow))
				{
					if (m_dbObject.LastInvalidErrMessage != String.Empty) { System.Windows.MessageBox.Show(m_dbObject.LastInvalidErrMessage); }
					else { MessageBox.Show(Properties.Resources.Str03985); }

					// If validation fails, only the edited cell goes back to its old value. The
					// row stays unsaved.
					curRow[e.Column.FieldName] = e.OldValue;
					return;
				}
				else
				{
					// A successful insert turns this row into a saved row, and a new blank entry
					// row is added below it.
					if (m_dbObject.InsertRow(curRow, true)) { this.AddNewRow(); }
				}
			}
			else
			{
				// Closes a pending edit so the proposed values become current before the update.
				if (dr.RowState == DataRowState.Unchanged && dr.HasVersion(DataRowVersion.Proposed))
				{
					dr.EndEdit();
				}

				// 변경된 데이터로 UPDATE-STATEMENT 실행
				if (!UpdateDetail(dr, e.Column.FieldName, zIndex)) dr.RejectChanges();
			}
		}

		/// <summary>
		/// Undoes a rejected edit. On the entry row, RejectChanges removes the added row, so a new
		/// blank row is created and focus moves to it.
		/// </summary>
		private void RowRejectChanges(DataRow dtRow, int _rowHandle)
		{
			if (dtRow.RowState == DataRowState.Added)
			{
				dtRow.RejectChanges();
				this.AddNewRow();
				dataGrid1.View.MoveNextRow();
			}
			else
			{
				dtRow.RejectChanges();
			}
		}

		private bool UpdateDetail(DataRow _dtRow, string _fieldName, int _listindex)
		{
			// The current user is recorded as updater before validation, so the saved row carries
			// it.
			_dtRow["data_updater"] = GVar.LoginUser.UserCode;
			if (!m_dbObject.IsValidInput(SaveMode.EDIT, _dtRow))
			{
				if (m_dbObject.LastInvalidErrMessage != String.Empty) { System.Windows.MessageBox.Show(m_dbObject.LastInvalidErrMessage); }
				else { MessageBox.Show(Properties.Resources.Str03985); }
				return false;
			}

			if (!m_dbObject.UpdateRow(_dtRow, true))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Opens the cell editor as soon as the grid gets focus, so typing edits the current cell
		/// directly.
		/// </summary>
		private void tableView1_GotFocus(object sender, RoutedEventArgs e)
		{
			if (m_dtTable != null && m_dtTable.Rows.Count >= 1 && dataGrid1.View.ActiveEditor == null)
			{
				dataGrid1.View.ShowEditor();
			}
		}

		private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
		{
			dataGrid1.RowChangedSelection(e);
		}

		private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
		{
            if (this.IsLoaded == false) return;
		}

		/// <summary>
		/// Edits are blocked on rows past state 0 and on other users' rows for non-admins.
		/// approval_amt is also blocked while it is null, which lasts until a customer is chosen.
		/// </summary>
		private void tableView1_ShowingEditor(object sender, DevExpress.Xpf.Grid.ShowingEditorEventArgs e)
		{
            System.Data.DataRowView drv = (System.Data.DataRowView)e.Row;
            if (Convert.ToInt64(drv["state"]) > 0)
            {
                e.Cancel = true;
                return;
            }

            if (!GVar.LoginUser.IsAdmin && GVar.LoginUser.UserCode != GMod.ConvertToInt(drv["data_creator"]))
            {
                e.Cancel = true;
                return;
            }

            if (e.Column == this.col_approval_amt && e.Value == DBNull.Value)
            {
                e.Cancel = true;
                return;
            }
        }

        private void ButtonEditSettings_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // Deferred through the dispatcher so the editor work runs after the button click has
            // finished processing.
            Dispatcher.BeginInvoke(new Action(this.CellButtonClick));
        }


        private void CellButtonClick()
        {
            if (dataGrid1.View.ActiveEditor == null)
                return;
            // The value is changed and then cleared, so closing the editor commits a change. That
            // runs the customer validation with empty search text, and the editor is reopened
            // afterwards.
            if (dataGrid1.View.ActiveEditor.EditValue == null || dataGrid1.View.ActiveEditor.EditValue.ToString() == string.Empty)
                dataGrid1.View.ActiveEditor.EditValue = 1;
            dataGrid1.View.ActiveEditor.EditValue = string.Empty;
            dataGrid1.View.CloseEditor();
            dataGrid1.View.ShowEditor();
        }

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // No removed items means the first selection made while the combo is filled, so no
            // query is run then.
            if (e.RemovedItems.Count == 0) return;
            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbTransferType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;
            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Requeries after every customer or employee lookup, whether or not it succeeded.
        /// </summary>
        private void fbEmployees_AfterFind(object sender, bool succ)
        {
            ControlsUtil.PerformClick(btnQuery);
        }

        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            ControlsUtil.PerformClick(btnQuery);
        }

        private void dataGrid1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left)
                return;

            DataRowView curRow = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;
            if (curRow == null)
                return;

            string qry = string.Empty;
            string bizType = string.Empty;

            // The clicked row's customer type is read from the database. Only biztype 0 opens the
            // linked ledger screen.
            qry = "SELECT a.biztype FROM customers AS a WHERE a.code = " + curRow["ccode"].ToString();
            bizType = GVar.Db.ExecuteScalar(qry, true);

            if (bizType != "0")
                return;

            CustomerLedgerReportUC uc = new CustomerLedgerReportUC(BizMode.BUY, -1);
            MainWindow mainWindow = (MainWindow)System.Windows.Application.Current.MainWindow;
            // Any open ledger screen is closed first. The new one is filled from this row once its
            // content is rendered.
            mainWindow.MdiChildClose(uc);
            mainWindow.MdiChildShow(uc, true).ContentRendered += dataGrid1_LinkWin_ContentRendered;
        }

        /// <summary>
        /// Fills the ledger screen with the focused row's customer and this screen's date range,
        /// then runs its query.
        /// </summary>
        private void dataGrid1_LinkWin_ContentRendered(object sender, EventArgs e)
        {
            CustomerLedgerReportUC wnd = sender as CustomerLedgerReportUC;

            DataRowView curRow = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;

            if (wnd == null || curRow == null)
                return;

            // Parses the date range text of this screen's filter, so the text must be in a format
            // DateTime.Parse accepts.
            DateTime dtTime1 = DateTime.Parse(termDate1.Text1);
            DateTime dtTime2 = DateTime.Parse(termDate1.Text2);

            wnd.RefreshSheetFromCustomerBalance(
                curRow["ccode"].ToString(), // 거래처 코드
                curRow["comp_alias"].ToString(),  // 거래처 명
                false,
                dtTime1, dtTime2);

            ControlsUtil.PerformClick(wnd.btnQuery);
            // Unsubscribes so the ledger is filled only on its first render.
            wnd.ContentRendered -= dataGrid1_LinkWin_ContentRendered;
        }
    }
}

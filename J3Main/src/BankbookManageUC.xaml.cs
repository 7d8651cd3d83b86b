/*
 * Lists the logged-in office's bankbook accounts in a grid, optionally with a balance computed in
 * SQL, and lets the user add, edit, delete, print and export them and refresh the shared bank code
 * list from a web service. The constructor builds the table objects and per-user configs.
 * Window_Loaded registers the searchable fields and restores the check box state, and
 * Window_ContentRendered checks view rights, counts all rows and fires the query. btnQuery_Click
 * rebuilds m_dtTable from GetSqlSelect plus filters; add, edit and delete then patch that table in
 * place, while m_countAll tracks the total. The bank code refresh downloads JSON, turns it into a
 * DataTable and reconciles it with the bank table row by row.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Linq;
using System.Text;
using System.Web;

using MjLib;
using MjWpfForms;
using MjWpfControls;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Docking.Base;
using System.Data.SqlClient;
using System.Configuration;
using J3Main.Modules;
using J3Main.DbObject;
using Newtonsoft.Json.Linq;
using DevExpress.Xpf.Bars;

namespace J3Main
{
	/// <summary>
	/// 통장관리UC에 대한 상호 작용 논리
	/// </summary>
	[System.ComponentModel.DesignTimeVisible(false)]
	public partial class BankbookManageUC : MdiChildCommon
	{
        /// <summary>
        /// Bankbook table access: its TableName feeds the total count, its KeyField names the grid
        /// row key, and DeleteRow removes a record.
        /// </summary>
        private BankbookTable m_dbObject;
		/// <summary>
		/// Data source of the grid. It is replaced on every query, and between queries rows are
		/// imported, overwritten or deleted in place so the grid changes without a requery.
		/// </summary>
		private DataTable m_dtTable;

		private IConfigManager m_cfgForm = null;
		private IConfigManager m_cfgGrid = null;

		private FindSetupWindow m_FindSetupWindow;

		/// <summary>
		/// Total row count, independent of the filters. It stays -1 until Window_ContentRendered
		/// and is then moved by one on each add or delete rather than recounted.
		/// </summary>
		private int m_countAll = -1;
		/// <summary>
		/// Bank table access, used only when reconciling downloaded bank codes in UpdateDataTable.
		/// </summary>
		private BankTable m_dbObjectBank;

        /// <summary>
        /// Static, and every constructor overwrites it, so all instances share the address built by
        /// the most recent one.
        /// </summary>
        private static string m_sBankCheck = "https://image2.vendor.example/image/bankbook.php";

        public BankbookManageUC()
		{
			InitializeComponent();
			m_dbObject = new BankbookTable(GVar.Db);

			m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
			m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
			// The search setup keeps its own config, keyed by this form's config ID plus
			// "_FindSetup".
			m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));
			m_dbObjectBank = new BankTable(GVar.Db);
			// Rebuilds the shared address from GVar.IMAGE2_VELMETOR_URL, replacing the initializer
			// value.
			m_sBankCheck = "https://" + GVar.IMAGE2_VELMETOR_URL + "/image/bankbook.php";
		}
        //---------------------------------------------------------------------------
        private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// If the common load step fails, the form closes before any control is set up.
			if (LoadedCommon(m_cfgForm) == false) { Close(); return; }

			searchLimitBox.Setting(m_cfgForm);

			InitSpread();

			//---------------------------------------------------------------------------
			// 자료검색 설정		
			//---------------------------------------------------------------------------
			m_FindSetupWindow.AddN("a.nidx", Properties.Resources.Str00270, FindSetupWindow.OperatorType.EQUAL, true);	// 관리번호
			// Search columns use the aliases a (bankbook) and b (bank) from GetSqlSelect, so they
			// must stay in step with that query.
			m_FindSetupWindow.AddA("b.bankalias", Properties.Resources.Str01490, FindSetupWindow.OperatorType.LIKE, false);	// 약칭
			m_FindSetupWindow.AddA("a.acntnumber", Properties.Resources.Str01492, FindSetupWindow.OperatorType.LIKE, false);				// 계좌번호
			m_FindSetupWindow.AddA("a.name", Properties.Resources.Str02348, FindSetupWindow.OperatorType.LIKE, false);							// 별칭
			m_FindSetupWindow.AddA("a.accountholder", Properties.Resources.Str02349, FindSetupWindow.OperatorType.LIKE, false);			// 예금주
			m_FindSetupWindow.AddA("a.remarks", Properties.Resources.Str00126, FindSetupWindow.OperatorType.LIKE, false);							// 비고

			// Recent choices are restored only after every field has been registered.
			m_FindSetupWindow.LoadRecentSetting();
			m_FindSetupWindow.Owner = Owner;
			// Check box states are stored as bool.ToString() text ("True"/"False"). With no stored
			// value, the balance column is hidden, while the fee option defaults to checked.
			if (m_cfgForm.GetValue("chkViewRemain", false.ToString()) == false.ToString())
			{
				chkViewRemain.IsChecked = false;
				remain.Visible = false;

				chkInCludeFees.IsChecked = false;
				chkInCludeFees.Visibility = Visibility.Collapsed;
			}
			else
			{
				chkViewRemain.IsChecked = true;
				remain.Visible = true;

				if (m_cfgForm.GetValue("chkInCludeFees", true.ToString()) == false.ToString())
				{
					chkInCludeFees.IsChecked = false;
				}
				else
				{
					chkInCludeFees.IsChecked = true;
				}
			}

			if (GVar.License.IsCmsAutoYn == true)
			{
				btnCmsAutoDownLoad.Visibility = Visibility.Visible;
			}

			// 관리자고 인터넷뱅킹 라이선스 있고 PETShop 일 경우
			if (GVar.LoginUser.IsAdmin && GVar.License.OnlineBankLicenseNum > 0 && GVar.Db.DbUser == "tordanex")
			{
				// Shown only to admin users with at least one online banking license when the
				// database user is exactly "tordanex".
				btnBankbookEmp.Visibility = Visibility.Visible;
			}
		}

		//---------------------------------------------------------------------------
		// SpreadSheet
		//---------------------------------------------------------------------------
		#region SpreadSheet
		private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);

            // Creator and updater columns show employees through combo lookups on the stored
            // codes.
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

            // Both money columns get number formatting and a grid-wide sum in the footer.
            dataGrid1.SetColumnTypeNumber("begin_amount", 0, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("remain", 0, false, false, true, false);

            dataGrid1.AddTotalSummary("begin_amount", 0, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("remain", 0, DevExpress.Data.SummaryItemType.Sum);

            // Without the CMS license the autoyn column is hidden and also removed from the column
            // chooser, so users cannot bring it back.
            if (GVar.License.IsCmsAutoYn == false)
            {
                dataGrid1.Columns.GetColumnByFieldName("autoyn").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("autoyn").ShowInColumnChooser = false;
            }
		}
		#endregion

		//---------------------------------------------------------------------------
		// Window 그외 관리 함수
		//---------------------------------------------------------------------------
		#region Window Event
		private void Window_ContentRendered(object sender, EventArgs e)
		{
			// Rights are checked here, before any data is loaded. Without them the form closes.
			if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE) == false) { Close(); return; }

			// The total is counted from the table name alone, with none of the query's filters
			// applied.
			m_countAll = GVar.Db.GetRowCount(m_dbObject.TableName);
			// Raising Click runs the same path as pressing the query button.
			btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}
		//---------------------------------------------------------------------------
		private void Window_Closing(object sender, ItemCancelEventArgs e)
		{
			// Closes the search setup window and saves the form config and grid layout.
			m_FindSetupWindow.Close();
			ClosingCommon(m_cfgForm);
			dataGrid1.MjSaveLayout();
		}
        //---------------------------------------------------------------------------
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Function keys act as button shortcuts only with no modifier held. Handled stops the
            // key from reaching the focused control.
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnAdd);
                        e.Handled = true;
                    }
                    break;
                case Key.F3:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnEdit);
                        e.Handled = true;
                    }
                    break;
                case Key.F4:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnDel);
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
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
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
            }
        }
		#endregion
        
		//---------------------------------------------------------------------------
		// 버튼 클릭 처리 함수
		//---------------------------------------------------------------------------
		#region 버튼 클릭	// private void btn~_Click(object sender, EventArgs e)
		private void btnPrint_Click(object sender, RoutedEventArgs e)
		{
            // Printing needs its own permission, separate from the view right.
            if (GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true) == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            MjDataGridPrintContent printContent = new MjDataGridPrintContent();
            printContent.Header.Title = Title;
            printContent.Header.LeftText = GVar.LoginUser.OfficeName;
            printContent.IsLandscape = true;

            this.dataGrid1.PrintDialog(printContent, false);
		}
        //---------------------------------------------------------------------------
        private void btnExcel_Click(object sender, RoutedEventArgs e)
		{
			GMod.ExportToExcel(this.dataGrid1);
		}
        //---------------------------------------------------------------------------
        private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}
        //---------------------------------------------------------------------------
        private void btnQuery_Click(object sender, RoutedEventArgs e)
		{
            // Each filter adds a clause starting with " AND". The first one is trimmed off below.
            string sSql = GetSqlSelect();

            string sAdd = string.Empty;
			// 숨김
			if (cmbHideData.SelectedIndex > 0)
			{
				// Index 0 means no filter. Indexes 1 and 2 map to hidden = 0 and hidden = 1.
				sAdd += string.Format(" AND a.hidden = {0}", (cmbHideData.SelectedIndex - 1));
			}
			// 찾기
			if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
			{
				// The search condition is wrapped in parentheses so any OR inside it cannot escape
				// the surrounding AND.
				sAdd += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text, false, false) + ")";
			}

            // The office filter is always added, so sAdd is never empty and a WHERE clause is
            // always written.
            sAdd += string.Format(" AND a.ocode = {0}", GVar.LoginUser.OfficeCode);

            if (sAdd != string.Empty)
			{
				// Substring(4) drops the leading " AND". For example, " AND a.ocode = 3" becomes "
				// a.ocode = 3", giving "WHERE a.ocode = 3".
				sSql += " WHERE" + sAdd.Substring(4);
			}
			sSql += " ORDER BY a.nidx";
			
            if (searchLimitBox.IsChecked == true)
            {
                // The limit is applied last so it wraps the complete ordered statement.
                sSql = GVar.Db.MakeSqlLimit(sSql, searchLimitBox.GetIntValue());
            }

            // The previous table is disposed before being replaced.
            if (m_dtTable != null)
			{
				m_dtTable.Dispose();
			}
			m_dtTable = GVar.Db.GetDataTable(sSql);
			// Gives the table a key on nidx, the column that RefreshSheetRow and DataDelete use to
			// find rows.
			GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "nidx" });
			dataGrid1.ItemsSource = m_dtTable;
			RefreshDataCount();

			// The "no rows" notice appears only when search text was entered. An empty unfiltered
			// list stays silent.
			if (m_dtTable.Rows.Count == 0 && txtFind.Text != string.Empty)
			{
				FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
			}

			// Focus moves to the grid only when there is a row to land on.
			if (m_dtTable.Rows.Count > 0)
			{
				dataGrid1.View.Focus();
			}
		}
        //---------------------------------------------------------------------------
        private string GetSqlSelect()
        {
            // Returns SELECT and FROM with no WHERE, so callers can append their own conditions.
            // The inner joins drop any bankbook without a matching bank or bankbook_begin row.
            string sSql = string.Empty;

            sSql += "SELECT a.*, b.code, b.bankalias, c.yyyymm, c.begin_amount";

            // A remain column exists in both cases (0 when hidden), so the grid column always has
            // a field to bind to.
            if (chkViewRemain.IsChecked == true)
            {
                sSql += ", r.remain";
            }
            else
            {
                sSql += ", 0 as remain";
            }

            sSql += " FROM ((bankbook as a ";
            sSql += " INNER JOIN bank as b ON a.bankcode = b.code) ";
            sSql += " INNER JOIN bankbook_begin as c ON a.nidx = c.bankbook_code) ";

            if (chkViewRemain.IsChecked == true)
            {
                // A LEFT JOIN keeps bankbooks with no movements; their remain comes back NULL.
                sSql += " LEFT JOIN ";

                // Per bankbook, sums the opening balance, minus payments, plus receipts, plus
                // cashbook income minus outlay. Example with fees: opening 1,000,000, payments
                // 300,000 with fee 1,000, receipts 200,000, cashbook income 50,000 and outlay
                // 20,000 gives 1,000,000 - 301,000 + 200,000 + 30,000 = 929,000.
                sSql += " (SELECT bcode,  SUM(remain) AS remain ";
                sSql += " FROM ( ";

                sSql += " SELECT  ";
                sSql += " a.bankbook_code as bcode, ";
                sSql += " a.begin_amount AS remain ";
                sSql += " FROM bankbook_begin AS a ";
                // Only the begin row with yyyymm = 0 counts as the opening amount.
                sSql += " WHERE a.yyyymm = 0 ";

                sSql += " UNION ALL ";

                sSql += " SELECT ";
                sSql += " a.bankbook_code as bcode, ";

                if (chkInCludeFees.IsChecked == true)
                {
                    // When fees are included, the payment fee is added to the amount before
                    // negating, so fees reduce the balance.
                    sSql += " (IFNULL(SUM(a.amount),0) + IFNULL(SUM(a.fee),0)) * -1 AS remain ";
                }
                else
                {
                    sSql += " (IFNULL(SUM(a.amount),0)) * -1 AS remain ";
                }

                sSql += " FROM payment AS a ";
                sSql += " WHERE ";
                // Only payments settled through a bankbook are counted.
                sSql += " a.dealtype = " + ((sbyte)PaymentType.BANK_BOOK);
                sSql += " GROUP BY a.bankbook_code ";

                sSql += " UNION ALL ";

                sSql += " SELECT ";
                sSql += " a.bankbook_code as bcode, ";

                if (chkInCludeFees.IsChecked == true)
                {
                    sSql += " (IFNULL(SUM(a.amount),0) + IFNULL(SUM(a.fee),0)) AS remain ";
                }
                else
                {
                    sSql += " (IFNULL(SUM(a.amount),0)) AS remain ";
                }

                sSql += " FROM receive AS a ";
                sSql += " WHERE ";
                sSql += " a.dealtype = " + ((sbyte)PaymentType.BANK_BOOK);
                sSql += " GROUP BY a.bankbook_code ";

                sSql += " UNION ALL ";

                sSql += " SELECT ";
                // Cashbook rows link to the bankbook through subcode rather than bankbook_code.
                sSql += " a.subcode as bcode, ";
                sSql += " IFNULL(SUM(a.income),0) - IFNULL(SUM(a.outlay),0) AS remain ";
                sSql += " FROM cashbook AS a ";
                sSql += " WHERE ";
                sSql += " a.ctype = " + ((sbyte)PaymentType.BANK_BOOK);
                sSql += " GROUP BY a.subcode ) AS a GROUP BY a.bcode) AS r on a.nidx  = r.bcode ";
            }

            return sSql;
        }
        //---------------------------------------------------------------------------
        private void btnAdd_Click(object sender, RoutedEventArgs e)
		{
            (new BankbookSaveWindow(SaveMode.ADDNEW, -1) {
                Owner = Owner,
                IsShowContinue = true,
                CallerHandler = new SaveWindowDelegate(SaveWindowHandler)
            }).ShowDialog();
        }

        /// <summary>
        /// Called by the save window with the saved key and mode, so each save there is merged into
        /// the grid.
        /// </summary>
        private void SaveWindowHandler(string _code, SaveMode _saveMode)
        {
            RefreshSheetRow(_code, _saveMode);
        }

        //---------------------------------------------------------------------------
        private void btnEdit_Click(object sender, RoutedEventArgs e)
		{
			// A null key means no row is focused.
			string sCode = GetRowKey(dataGrid1.View.FocusedRowHandle);
			if (sCode == null)
			{
				MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT);
				return;
			}

			// The grid row is refreshed only when the dialog returns true.
			bool? bRet = (new BankbookSaveWindow(SaveMode.EDIT, -1) { Owner = Owner, Code = sCode }).ShowDialog();
			if (bRet == null || bRet == false)
			{
				return;
			}
			RefreshSheetRow(sCode, SaveMode.EDIT);
		}
        //---------------------------------------------------------------------------
        private void RefreshSheetRow(string _code, SaveMode _savemode)
		{
			// Reuses the current select, including the balance settings, and filters it to the
			// single saved key.
			string sSql = string.Format("{0} WHERE a.nidx = {1}", GetSqlSelect(), _code);
			DataRow dr = GVar.Db.GetDataRow(sSql);
			// If the row no longer satisfies the inner joins, nothing comes back and the grid is
			// left unchanged.
			if (dr == null) { return; }
			switch (_savemode)
			{
				case SaveMode.ADDNEW:
					// The imported row is appended at the end, so the last list index selects it.
					// It is added even if it would not match the current filters.
					m_dtTable.ImportRow(dr);
					dataGrid1.SelectedItem = dataGrid1.GetRowByListIndex(m_dtTable.Rows.Count - 1);
					m_countAll++;
					RefreshDataCount();
					break;

				case SaveMode.EDIT:
					// Replaces the matching row in m_dtTable with the fresh values.
					GVar.Db.DataRowOverwrite(dr, m_dtTable);
					break;
			}
		}
        //---------------------------------------------------------------------------
        private void btnDel_Click(object sender, RoutedEventArgs e)
		{
			// Deleting needs the delete right. Without it the call returns silently.
			if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL) == false) { return; }
			DataDelete(dataGrid1.View.FocusedRowHandle);
		}
		//---------------------------------------------------------------------------
		// 데이터행 삭제
		private bool DataDelete(int _rowHandle)
		{
			string sCode = GetRowKey(_rowHandle);
			if (sCode == null)
			{
				MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
				return false;
			}

			if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, Properties.Resources.Str05595, false) == MessageBoxResult.No) { return false; }
			// The database delete runs first, and the grid row is removed only when it succeeds.
			if (m_dbObject.DeleteRow(sCode) == false) { return false; }
			FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);
			GVar.Db.DataRowDelete(m_dtTable, sCode);
			dataGrid1.View.Focus();
			m_countAll--;
			RefreshDataCount();
			return true;
		}
		#endregion

		//---------------------------------------------------------------------------
		// 각종 이벤트 처리
		//---------------------------------------------------------------------------
		#region 각종 이벤트 처리 함수
		private void txtFind_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				ControlsUtil.PerformClick(btnQuery);
				e.Handled = true;
			}
		}
        //---------------------------------------------------------------------------
        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
		{
			m_FindSetupWindow.ShowDialog(btnFindSetup, HorizontalAlignment.Center);
		}
        //--------------------------------------------------------------------------- 

        private void cmbHideData_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// No items are removed on the initial selection, so this avoids an extra query while
			// the form loads.
			if (e.RemovedItems.Count == 0) { return; }
			btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}
		//---------------------------------------------------------------------------
		// 데이터행 키 가져오기
		private string GetRowKey(int _rowHandle)
		{
			// A negative handle, such as no focused row, yields null.
			if (_rowHandle < 0) { return null; }

			DataRowView view = (dataGrid1.GetRow(_rowHandle) as DataRowView);
			DataRow tempRow = view.Row;
			// The key column name comes from m_dbObject, and the value is returned as text.
			return tempRow[m_dbObject.KeyField].ToString();
		}
		//---------------------------------------------------------------------------
		// 데이터행 숫자 표시함수
		private void RefreshDataCount()
		{
			// "#,##0" adds group separators, so 12345 shows as "12,345". Before
			// Window_ContentRendered the total shows "-1".
			txtDataCntAll.Text = m_countAll.ToString("#,##0");
			txtDataCntActive.Text = m_dtTable.Rows.Count.ToString("#,##0");
		}
        //--------------------------------------------------------------------------- 
        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
		{
			// Only a left double click opens the edit window.
			if (e.ChangedButton != System.Windows.Input.MouseButton.Left) { return; }
			ControlsUtil.PerformClick(btnEdit);
		}
		//---------------------------------------------------------------------------
		private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				// Marked handled before opening edit, so the grid does not also process Enter.
				e.Handled = true;
				ControlsUtil.PerformClick(btnEdit);
			}
		}
		#endregion

		#region 은행코드 등록 / 수정
		private void btnBankCode_Click(object sender, RoutedEventArgs e)
		{
			// BankCodeUpdate_New catches exceptions from its work, so the arrow cursor is restored
			// afterwards.
			this.Cursor = Cursors.Wait;
			BankCodeUpdate_New();
			this.Cursor = Cursors.Arrow;
		}

        private void BankCodeUpdate()
        {
            // Reads the stored patch level from the config database. A non-numeric value makes
            // int.Parse throw.
            int iVer = int.Parse(GVar.ConfigDB.GetValue("은행코드버젼", "0"));

            if (iVer == 4)
            {
                MessageBox.Show(Properties.Resources.Str05600, Properties.Resources.Str01055);
                return;
            }
            // A stored level above 4 is reset to 0, so every patch runs again.
            if (iVer > 4)
            {
                iVer = 0;
                GVar.ConfigDB.SetValue("은행코드버젼", "0");
            }
            if (BankVerPatch(iVer) == false)
            {
                MessageBox.Show(Properties.Resources.Str05602, Properties.Resources.Str01055);
                return;
            }

            // Records level 4 only after all needed patches succeed.
            GVar.ConfigDB.SetValue("은행코드버젼", 4.ToString());

            MessageBox.Show(Properties.Resources.Str05601, Properties.Resources.Str01055);
        }
        private bool BankVerPatch(int _curVer)
        {
			// Each patch runs only if the stored level is below its number, in ascending order,
			// stopping at the first failure. For example, a stored level of 2 runs v3, v4 and v5.
			if (_curVer < 1 && Patch_v1() == false) { return false; }
			if (_curVer < 2 && Patch_v2() == false) { return false; }
			if (_curVer < 3 && Patch_v3() == false) { return false; }
			if (_curVer < 4 && Patch_v4() == false) { return false; }
			if (_curVer < 5 && Patch_v5() == false) { return false; }

            return true;
        }

        //---------------------------------------------------------------------------
        private bool IsBankCode(string _Code)
		{
			string sSql = string.Empty;
			// Counts rows with the given code. The count is read back through ExecuteScalar as
			// text.
			sSql = "SELECT COUNT(*) AS cnt FROM bank WHERE code = '" + _Code + "'";
			int count = int.Parse(GVar.Db.ExecuteScalar(sSql).ToString());

            if (count == 0) return false;

            return true;
		}
		//---------------------------------------------------------------------------
		// 2013.03.25 - 업데이트버젼 = 1 : 케이뱅크 코드 추가
		private bool Patch_v1()
		{
            // Inserts two codes only when absent and renames an existing code, so running it again
            // changes nothing.
            string sSql = string.Empty;
			// 케이뱅크 코드 없으면 추가
			if (IsBankCode("089") == false)
			{
				sSql = " INSERT INTO `bank` (`code`, `name`, `bankalias`) VALUES ('089', '케이뱅크', '케이뱅크') "; // 2024/12/18 이름 변경
                GVar.Db.ExecuteNonQuery(sSql);
			}

			// 카카오뱅크 코드 없으면 추가
			if (IsBankCode("090") == false)
			{
				sSql = " INSERT INTO `bank` (`code`, `name`, `bankalias`) VALUES ('090', '카카오뱅크', '카카오뱅크') ";
                GVar.Db.ExecuteNonQuery(sSql);
			}

			// 신한은행 당좌코드 있으면 수정
			if (IsBankCode("026") == true)
			{
				sSql = " UPDATE `bank` SET `name`='신한은행(구)', `bankalias`='신한은행(구)' WHERE  `code`='026' ";
                GVar.Db.ExecuteNonQuery(sSql);
			}
			return true;
		}
		//---------------------------------------------------------------------------
		// 2014.04.09 - 업데이트버젼 = 2 : J.P.Morgan 코드 추가
		private bool Patch_v2()
		{
            string sSql = string.Empty;
            // Inserts the code only when absent, so repeated runs add no duplicates.
            if (IsBankCode("091") == false)
			{
				sSql = " INSERT INTO `bank` (`code`, `name`, `bankalias`) VALUES ('091', 'JPMorgan Chase & Co', 'J.P.Morgan') ";
                GVar.Db.ExecuteNonQuery(sSql);
			}
			return true;
		}
        //---------------------------------------------------------------------------
        // 2015.04.24 - 업데이트버젼 = 3 : 토스뱅크 코드 추가
        private bool Patch_v3()
        {
            string sSql = string.Empty;
            // Inserts the code only when absent.
            if (IsBankCode("092") == false)
            {
                sSql = " INSERT INTO `bank` (`code`, `name`, `bankalias`) VALUES ('092', '토스뱅크', '토스뱅크') ";
                GVar.Db.ExecuteNonQuery(sSql);
            }
            return true;
        }
        //---------------------------------------------------------------------------
        // 2017.01.26 - 업데이트버젼 = 4 : SC제일은행 코드 명 수정
        private bool Patch_v4()
        {
            string sSql = string.Empty;

            // Renames only when the code already exists.
            if (IsBankCode("023") == true)
            {
                sSql = " UPDATE `bank` SET `name`='스탠다드차타드은행(SC제일은행)', `bankalias`='SC제일은행' WHERE  `code`='023' ";
                GVar.Db.ExecuteNonQuery(sSql);
            }

            return true;
        }
        //---------------------------------------------------------------------------
        // 2024.05.13 - 업데이트버젼 = 5 : 산림조합 코드 추가
        private bool Patch_v5()
        {
            string sSql = string.Empty;
            // Inserts the code only when absent.
            if (IsBankCode("064") == false)
            {
                sSql = " INSERT INTO `bank` (`code`, `name`, `bankalias`) VALUES ('064', '산림조합', '산림조합') ";
                GVar.Db.ExecuteNonQuery(sSql);
            }
            return true;
        }
        #endregion

		//---------------------------------------------------------------------------
		private void chkViewRemain_Click(object sender, RoutedEventArgs e)
		{
			// Stored in the same "True"/"False" form that Window_Loaded reads. The query reruns
			// because GetSqlSelect changes with this box.
			m_cfgForm.SetValue("chkViewRemain", chkViewRemain.IsChecked.ToString());
			if (chkViewRemain.IsChecked == true)
			{
				remain.Visible = true;
				chkInCludeFees.Visibility = Visibility.Visible;
			}
			else
			{
				remain.Visible = false;
				chkInCludeFees.Visibility = Visibility.Collapsed;
			}
			ControlsUtil.PerformClick(btnQuery);
			e.Handled = true;
		}

        private void btnCmsAutoDownLoad_Click(object sender, RoutedEventArgs e)
        {
            // The installer download is started through the shell only when the CMS license is
            // present.
            if (GVar.License.IsCmsAutoYn == true)
            {
                System.Diagnostics.Process.Start("http://www.vendor.example/download/CmsAutoSub_setup.exe");
            }
        }

        private void chkInCludeFees_Click(object sender, RoutedEventArgs e)
		{
			// Saves the choice and requeries, because the fee terms in GetSqlSelect depend on it.
			m_cfgForm.SetValue("chkInCludeFees", chkInCludeFees.IsChecked.ToString());
			ControlsUtil.PerformClick(btnQuery);
			e.Handled = true;
		}

        //---------------------------------------------------------------------------
        private void BankCodeUpdate_New()
		{
			string returnCode = string.Empty;
			DataTable dtBank = null;
			DataTable dtBankNew = null;
			try
			{
				// Posts an empty body to m_sBankCheck using UTF-8 both ways. An empty reply is
				// reported as an error and nothing is changed.
				returnCode = NetUtil.GetWebPostResult(m_sBankCheck, string.Empty, Encoding.UTF8, Encoding.UTF8, false, "");
				if (returnCode.ToString() != "")
				{
					dtBankNew = ConvertToDataTable(returnCode);
					dtBank = GVar.Db.GetDataTable("SELECT * FROM bank");
					// Reconciliation runs only when both lists have rows, so an empty download
					// cannot delete every bank. The success message is still shown when it is
					// skipped.
					if (dtBankNew != null && dtBankNew.Rows.Count > 0 && dtBank != null && dtBank.Rows.Count > 0)
					{
						UpdateDataTable(dtBank, dtBankNew);
					}

					MessageBox.Show(Properties.Resources.Str05601, Properties.Resources.Str01055);
				}
				else
				{
					MessageBox.Show("최신 은행코드정보를 가져오는 중 오류가 발생하였습니다.", Properties.Resources.Str01055);
					return;
				}
			}
			catch (Exception)
			{
				// Any failure in parsing or in the database work shows the same failure message.
				MessageBox.Show(Properties.Resources.Str05602, Properties.Resources.Str01055);
			}
		}

		// 2024/07/17
		// 은행코드 새로고침 시 JSON을 List<T>가 아닌 DataTable로 변환
		public DataTable ConvertToDataTable(string json)
		{
			// JArray.Parse throws when the text is not a JSON array; the caller catches it.
			JArray jsonArray = JArray.Parse(json);  // JArray로 배열을 처리

			DataTable dtBankNew = new DataTable();

			// JSON 객체에서 컬럼 생성
			if (jsonArray.Count > 0)
			{
				// Columns come only from the first object's properties, all typed as string. A
				// later object with a property the first lacks throws when its column is indexed,
				// and missing properties stay DBNull.
				foreach (JToken property in jsonArray[0])
				{
					JProperty prop = (JProperty)property;
					dtBankNew.Columns.Add(prop.Name, typeof(string));
				}
			}

			// JSON 배열을 DataTable로 변환
			foreach (JObject item in jsonArray)
			{
				DataRow row = dtBankNew.NewRow();

				foreach (JProperty prop in item.Properties())
				{
					row[prop.Name] = prop.Value.ToString();
				}
				dtBankNew.Rows.Add(row);
			}
			// An empty array yields a table with no columns and no rows.
			return dtBankNew;
		}

		public void UpdateDataTable(DataTable dtBank, DataTable dtBankNew)
		{
			// Snapshot of the existing codes, taken before any update or delete, used later to
			// find new codes.
			HashSet<object> bankKey = new HashSet<object>(dtBank.AsEnumerable().Select(row => row["code"]));

			// 딕셔너리를 만들어서 키 기반으로 빠르게 조회
			var updatedDictionary = new Dictionary<object, DataRow>();
			// If the download repeats a code, the last row for it wins.
			foreach (var row in dtBankNew.Rows.Cast<DataRow>())
			{
				updatedDictionary[row["code"]] = row;
			}
			// 기존 DataTable 업데이트
			foreach (DataRow row in dtBank.Rows)
			{
				DataRow updatedRow;

				// Existing codes are looked up by their text. Matches get name and alias
				// overwritten and saved; codes absent from the download are deleted from the bank
				// table.
				if (updatedDictionary.TryGetValue(row["code"].ToString(), out updatedRow))
				{
					row["name"] = updatedRow["name"];
					row["bankalias"] = updatedRow["bankalias"];
					m_dbObjectBank.UpdateRow(row);
				}
				else
				{
					m_dbObjectBank.DeleteRow(row["code"].ToString());
				}
			}

			// 새 목록 중 기존에 없는 code만
			var missingCodes = dtBankNew.AsEnumerable()
										 .Where(row => !bankKey.Contains(row["code"]));

			// Inserts downloaded rows whose code was not in the snapshot. Example: existing {A, B}
			// and download {B, C} updates B, deletes A and inserts C.
			foreach (DataRow row in missingCodes)
			{
				m_dbObjectBank.InsertRow(row);
			}
		}

        //---------------------------------------------------------------------------
        private void btnBankbookEmp_Click(object sender, RoutedEventArgs e)
        {
            // Opens the bankbook-employee window modally, owned by this form's owner.
            BankBookXEmpSaveWindow empSaveWindow = new BankBookXEmpSaveWindow() { Owner = Owner };
            empSaveWindow.ShowDialog();
        }
    }
}

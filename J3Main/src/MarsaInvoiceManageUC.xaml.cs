/*
 * Lists invoice barcode records from the marsa_invoice table in a grid and lets the user add, flag
 * as deleted and edit them in place. The query button builds a SELECT with date-range, delete-flag
 * and barcode filters, loads the result into m_dtTable and binds it to dataGrid1. Adding inserts a
 * row through m_dbObject and, on success, copies it into the bound table so the grid shows it
 * without a new query. Deleting sets deleteyn on the selected rows and saves each one, and a
 * changed cell is saved at once through UpdateDetail. Form and grid settings are loaded in the
 * constructor, applied on load and saved on close.
 */
namespace J3Main
{
    using J3Main.DbObject;
    using J3Main.Modules;
    using J3Main.Properties;
    using MjLib;
    using MjLib.DB;
    using MjWpfControls;
    using MjWpfForms;
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Animation;

    /// <summary>
    /// MarsaInvoiceManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class MarsaInvoiceManageUC : MdiChildCommon
    {
        /// <summary>
        /// Validates, inserts and updates rows; its TableName shapes the empty table used for new
        /// rows and its KeyField names the key read by GetRowKey.
        /// </summary>
        BramezaInvoiceTable m_dbObject;
        /// <summary>
        /// Rows from the last query, bound as the grid's ItemsSource; it is null until the first
        /// query and is replaced, with the old table disposed, on each query.
        /// </summary>
        DataTable m_dtTable;
        /// <summary>
        /// Form-level settings keyed by this class's type name; it also stores the chkLock state.
        /// </summary>
        IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout settings looked up by the form config's ID, so the form config must be
        /// created first, as the constructor does.
        /// </summary>
        IConfigManager m_cfgGrid;

        /// <summary>
        /// 검색결과에서 처음 입력시 트리거
        /// </summary>
        private bool m_bFirstGridFocus = false;
        /// <summary>
        /// When true, dataview_CellValueChanged goes on to save even if the old and new values
        /// compare equal; it is cleared after each pass through that check.
        /// </summary>
        private bool m_bForceCellValueChanged = false;
        public MarsaInvoiceManageUC()
        {
            this.InitializeComponent();
            m_dbObject = new BramezaInvoiceTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails for this form's config, the window closes before any
            // control is set up.
            if (!LoadedCommon(m_cfgForm))
            {
                Close();
                return;
            }

            // Index 0 makes the query filter on creation time; any other index filters on update
            // time.
            cmbDateType.SelectedIndex = 0;

            #region 상단고정 체크박스설정
            // The state is stored as the bool's text, so a missing key (defaulting to false's
            // text) or a stored false text leaves the box unchecked, and any other stored text
            // checks it.
            if (m_cfgForm.GetValue("chkLock", false.ToString()) == false.ToString())
            {
                chkLock.IsChecked = false;
            }
            else
            {
                chkLock.IsChecked = true;
            }
            #endregion

            InitSpread();
        }
        void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this);

            // The creator and updater columns both show entries from the same employee item list
            // loaded from the database.
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
        }
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The view permission is checked after rendering; without it the window closes before
            // any data is queried.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE))
            {
                Close();
                return;
            }

            // Runs the first query automatically by raising the query button's Click event.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Form settings and then the grid layout are saved so the next opening restores them.
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }
        /// <summary>
        /// 윈도우에 단축키를 적용한다.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Each shortcut acts only when no modifier key is held, and a handled key is marked so
            // other controls don't process it as well.
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnAdd);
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
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // 프린트 권한 기능
            if (!GVar.Auth.GetValue("(GV)PrintYn", DbObject.AuthorityType.VIEW_OR_USE, false, true))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068, "");   //"※ 출력권한이 없는 사용자입니다.", ""
                return;
            }

            // Prints the grid contents in landscape, with the window title as the header.
            MjDataGridPrintContent content = new MjDataGridPrintContent();
            content.Header.Title = this.Title;
            content.IsLandscape = true;
            this.dataGrid1.PrintDialog(content);
        }
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1, false, "", false, false, false, true, false, false, "", "", false, null, false);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            string sql = GetSqlSelect();
            string sqlWhere = string.Empty;


            // Each filter is added as a fragment starting with " AND", so the fragments can be
            // chained in any combination.
            if (cmbDateType.SelectedIndex == 0)
            {
                // The range covers whole days, from midnight of the first date to 23:59:59 of the
                // second, with dates in the current culture's short date format.
                sqlWhere += string.Format(" AND a.data_created BETWEEN '{0} 00:00:00' AND '{1} 23:59:59' ", dtpDate.SelectedDate1.ToShortDateString(), dtpDate.SelectedDate2.ToShortDateString());
            }
            else
            {
                sqlWhere += string.Format(" AND a.data_updated BETWEEN '{0} 00:00:00' AND '{1} 23:59:59' ", dtpDate.SelectedDate1.ToShortDateString(), dtpDate.SelectedDate2.ToShortDateString());
            }

            // 삭제 여부
            if (cmbDeleteData.SelectedIndex > 0)
            {
                // Index 0 adds no delete filter; index 1 gives Convert.ToBoolean(0) = False and
                // index 2 gives True, so the list shows only kept or only flagged rows.
                sqlWhere += string.Format(" AND a.deleteyn = {0}", Convert.ToBoolean(cmbDeleteData.SelectedIndex - 1));
            }

            if (txtSearch_Invoice.Text != string.Empty)
            {
                // Quotes are doubled so the text stays inside the SQL literal; the barcode is
                // matched anywhere within the value.
                sqlWhere = sqlWhere + " AND a.invoice_barcode LIKE '%" + txtSearch_Invoice.Text.Replace("'", "''") + "%'";
            }

            if (sqlWhere != string.Empty)
            {
                // The first four characters, the leading " AND", are cut off: " AND a.deleteyn =
                // True AND a.invoice_barcode LIKE ..." becomes " WHERE a.deleteyn = True AND
                // a.invoice_barcode LIKE ...".
                sql = sql + " WHERE" + sqlWhere.Substring(4);
            }

            sql += " ORDER BY a.invoice_barcode";

            if (m_dtTable != null)
                m_dtTable.Dispose();

            m_dtTable = GVar.Db.GetDataTable(sql);
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "code" });
            dataGrid1.ItemsSource = m_dtTable;

            // Focus moves to the grid only when rows came back, which lets dataview_GotFocus open
            // the editor when exactly one row was found.
            if (m_dtTable.Rows.Count > 0)
            {
                dataGrid1.View.Focus();
            }
        }
        /// <summary>
        /// Returns the base SELECT; its table alias "a" is the prefix every filter in
        /// btnQuery_Click relies on.
        /// </summary>
        string GetSqlSelect()
        {
            string strSql = string.Empty;
            strSql =
                @"SELECT* FROM marsa_invoice AS a";

            return strSql;
        }
       
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = Cursors.Wait;
            if (DeleteDetail(false) > 0)
            {
                // The success message shows only when at least one row was flagged.
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);
            }
            dataGrid1.View.Focus();
            this.Cursor = Cursors.Arrow;
        }
        int DeleteDetail(bool _isAllDelete)
        {
            // With an empty table, returns 0 without asking the user.
            if (m_dtTable.Rows.Count == 0)
                return 0;

            bool isRowSelected = false;
            if (!_isAllDelete)
            {
                // When nothing is selected, the focused row is selected so it alone can be
                // deleted; isRowSelected records that this method made the selection, so a cancel
                // can undo it.
                if (dataGrid1.SelectedItems.Count == 0)
                {
                    dataGrid1.SelectItem(dataview.FocusedRowHandle);
                    isRowSelected = true;
                }
            }
            else
            {
                dataGrid1.SelectAll();
                isRowSelected = true;
            }

            string title, msg;

            if (!_isAllDelete)
            {
                title = Properties.Resources.Str02600;
                msg = Properties.Resources.MSG_DEL_YN;
                // The confirmation text includes the number of selected rows.
                msg = String.Format(Properties.Resources.Str04025, msg, dataGrid1.SelectedItems.Count);
            }
            else
            {
                title = Properties.Resources.Str00003;
                msg = String.Format("{0}", Properties.Resources.MSG_DEL_ALL_YN);
            }

            // On No, any selection this method made is cleared and nothing is changed.
            if (MsgBox.ShowYesNo(msg, title) == MessageBoxResult.No)
            {
                if (isRowSelected)
                    dataGrid1.UnselectAll();
                return 0;
            }

            int cnt = 0;

            ProgressDialog progress = null;

            // Rows are not removed, only flagged with deleteyn and saved one by one; the first
            // failed save stops the loop and returns the count saved so far, and rows saved before
            // it stay flagged.
            foreach (DataRowView drv in this.dataGrid1.SelectedItems)
            {
                drv.Row["deleteyn"] = true;
                if (!m_dbObject.UpdateRow(drv.Row, true))
                    return cnt;
                cnt++;
                if (progress != null) progress.Increase();
            }
            if (progress != null) progress.Close();

            return cnt;
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            string invoice = string.Empty;

            invoice = txtInvoice.Text;
            // An empty invoice text stops the add with a message and puts focus back in the input
            // box.
            if(invoice == "")
            {
                MessageBox.Show("송장번호를 입력하여 주십시오.", "확인");
                txtInvoice.Focus();
                return;
            }
            DataRow newRow = null;
            // The new row comes from an empty table shaped like the database table, kept apart
            // from the grid's table until the insert succeeds.
            DataTable dtTable = GVar.Db.GetEmptyDataTable(m_dbObject.TableName);
            newRow = m_dbObject.GetNewRow(dtTable);

            newRow["invoice_barcode"] = invoice;
            newRow["data_creator"] = GVar.LoginUser.UserCode;
            newRow["data_updater"] = GVar.LoginUser.UserCode;

            // Validation runs before the insert; the table object's own error text is shown when
            // it has one, otherwise a general message.
            if (!m_dbObject.IsValidInput(SaveMode.ADDNEW, newRow))
            {
                if (m_dbObject.LastInvalidErrMessage != string.Empty)
                    MessageBox.Show(m_dbObject.LastInvalidErrMessage, Properties.Resources.Str01055);
                else
                    MessageBox.Show(Properties.Resources.Str03985, Properties.Resources.Str01055);
                return;
            }
            // After a successful insert the values are copied into a new row of m_dtTable, so the
            // grid shows the invoice without a new query, and the input box is cleared for the
            // next entry.
            if (m_dbObject.InsertRow(newRow, true))
            {
                DataRow dr = m_dtTable.NewRow();
                dr.ItemArray = newRow.ItemArray.Clone() as object[];
                m_dtTable.Rows.Add(dr);
                txtInvoice.Text = "";
            }
            else
            {
                MessageBox.Show("송장번호 등록이 실패하였습니다.", "확인");
            }
           
        }
        private string GetRowKey(int _rowHandle)
        {
            // Returns null for a negative handle; otherwise the key field value of that grid row
            // as text.
            if (_rowHandle < 0)
                return null;
            return ((DataRowView)dataGrid1.GetRow(_rowHandle)).Row[m_dbObject.KeyField].ToString();
        }

        #region 그리드에서의 셀의 수정(입력을 위한 이벤트함수)
        /// <summary>
        /// 그리드에서의 셀의 수정
        /// </summary>
        private void dataview_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            object oValue = e.Value;
            DataRow oRow = ((DataRowView)e.Row).Row;

            // A cleared cell is given the database's non-null value for the column's type and
            // written back, so the column does not stay null.
            if (oValue == System.DBNull.Value)
            {
                oValue = GVar.Db.GetDbNotNullValue(m_dtTable.Columns[e.Column.FieldName].DataType);
                oRow[e.Column.FieldName] = oValue;
            }

            // An unchanged value ends here unless m_bForceCellValueChanged is set.
            if (e.OldValue == oValue || e.OldValue.Equals(oValue))
            {
                if (!m_bForceCellValueChanged) return;
            }
            m_bForceCellValueChanged = false;
            int nRowIdx = dataGrid1.GetListIndexByRowHandle(e.RowHandle);
            DataRow nowRow = dataGrid1.GetRow(nRowIdx) as DataRow;

            #region 상단고정
            // With chkLock checked, every edit needs confirmation showing the old value; No writes
            // the old value back and skips saving.
            if (chkLock.IsChecked == true)
            {
                if (MessageBox.Show(

                        Properties.Resources.Str05258 + "\n" +
                        Properties.Resources.Str05259 + e.OldValue.ToString(),   // 선택한 셀의 내용으로 변경하어야 합니다.  // 원본자료:

                        Properties.Resources.Str01055,
                        MessageBoxButton.YesNo,
                        MessageBoxImage.Question) == MessageBoxResult.No)
                {
                    oRow[e.Column.FieldName] = e.OldValue;
                    return;
                }
            }
            #endregion

            // A row still marked Unchanged but holding a proposed value has its edit ended, so the
            // new value becomes current before it is saved.
            if (oRow.RowState == DataRowState.Unchanged && oRow.HasVersion(DataRowVersion.Proposed))
            {
                oRow.EndEdit();
            }
            // If validation or saving fails, the row's changes are rejected and it returns to its
            // last accepted values.
            if (!UpdateDetail(oRow))
            {
                oRow.RejectChanges();
            }
        }
        private bool UpdateDetail(DataRow _dtRow)
        {
            // The current user is set as updater before validation, so that value is validated and
            // saved with the row.
            _dtRow["data_updater"] = GVar.LoginUser.UserCode;
            if (!m_dbObject.IsValidInput(SaveMode.EDIT, _dtRow))
            {
                if (m_dbObject.LastInvalidErrMessage != string.Empty)
                    MessageBox.Show(m_dbObject.LastInvalidErrMessage);
                else
                    MessageBox.Show(Properties.Resources.Str03985);
                return false;
            }

            if (!m_dbObject.UpdateRow(_dtRow, true))
                return false;
            return true;
        }
        #endregion

        #region 그리드 셀에서 자동입력 모드로의 진입, 인델리전스 입력

        private void dataview_GotFocus(object sender, RoutedEventArgs e)
        {
            // When the query returned exactly one row and no editor is open, focusing the grid
            // opens the cell editor at once; the first-focus flag is then cleared.
            if (m_dtTable != null && 
                m_dtTable.Rows.Count == 1 && 
                dataview.ActiveEditor == null)
            {
                dataview.ShowEditor();
            }

            m_bFirstGridFocus = false;
        }
        private void dataGrid1_CurrentColumnChanged(object sender, DevExpress.Xpf.Grid.CurrentColumnChangedEventArgs e)
        {
            // 이벤트진입부 후처리 셀이동관련 코드
            if (this.IsInitialized == false) return;

            // Column skipping applies only on the first grid focus or when Enter drove the move,
            // so mouse and arrow navigation can land on any column.
            if (!m_bFirstGridFocus
                && !Keyboard.IsKeyDown(Key.Return)
                && dataGrid1.IsEnterKeyPressed == false) return;

            /// Tab이동 가능한 컬럼으로만 이동하고 나머지는 건너뛴다.
            if (!IsTabStopColumn(e.NewColumn.FieldName))
                dataview.MoveNextCell();

        }
        /// <summary>
        /// Returns true only for invoice_barcode; every other field returns false and is skipped by
        /// the Enter navigation.
        /// </summary>
        bool IsTabStopColumn(string _fieldName)
        {
            bool bTabStop = false;
            switch (_fieldName)
            {
                case "invoice_barcode":

                    bTabStop = true;
                    break;
            }

            return bTabStop;
        }
        #endregion

        private void dataGrid1_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
        {
            dataGrid1.RowChangedSelection(e);
        }

        #region 상단고정
        private void chkLock_Click(object sender, RoutedEventArgs e)
        {
            // Saved as the bool's text, the same form that Window_Loaded reads back.
            m_cfgForm.SetValue("chkLock", chkLock.IsChecked.ToString());
        }
        #endregion


        private void txtSearch_Invoice_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {

                // Enter in the search box runs the query.
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        private void txtInvoice_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {

                // Enter in the invoice box adds the entry at once, so each code typed or read in
                // and followed by Enter is stored without a click.
                ControlsUtil.PerformClick(btnAdd);
                e.Handled = true;
            }
        }

        private void cmbDeleteData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //닫히기전에 조회되는버그 해결
            if (e.RemovedItems.Count == 0) return;

            // Reached only when a previous selection was replaced, so the query reruns with the
            // new delete filter only on a real change.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
    }
}

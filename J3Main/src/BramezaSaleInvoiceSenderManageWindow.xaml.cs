/*
 * Shows every row of the brameza_sale_invoice_sender table in an editable grid and writes each
 * edit straight to the database. RefreshSheet loads the table, binds it to the grid and appends a
 * blank entry row through AddNewRow. A name typed into that blank row inserts it. Edits to other
 * rows update them at once. Deletion asks for confirmation, then removes the row from the database
 * and from the bound table. F4, F7 and F8 trigger delete, print and Excel export.
 */
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using System;
using System.Windows;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// BramezaSaleInvoiceSenderManageWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class BramezaSaleInvoiceSenderManageWindow : Window
    {
        IConfigManager m_cfgForm = null;
        IConfigManager m_cfgGrid = null;

        /// <summary>
        /// Table access object for inserts, updates, deletes and new rows, while m_dtMain is the
        /// in-memory table bound to the grid and replaced on every refresh.
        /// </summary>
        BramezaSaleInvoiceSenderTable m_dbMain = null; // 기초정보 - 송장정보
        System.Data.DataTable m_dtMain = null; // 기초정보 - 송장정보

        public BramezaSaleInvoiceSenderManageWindow()
        {
            InitializeComponent();

            m_dbMain = new BramezaSaleInvoiceSenderTable(GVar.Db);

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // The grid config is looked up by the form config's ID, so the form config must be
            // loaded first.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        #region Forms 이벤트

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load check fails, the window closes before the grid is styled.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            InitSpread();
        }

        /// <summary>
        /// 스프레드 초기화
        /// </summary>
        void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);

            // Runs on every close, so the grid layout the user left is saved each time.
            dataGrid1.MjSaveLayout();
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Data is loaded only after the window's first render, not in the constructor or
            // Loaded.
            RefreshSheet();
        }

        /// <summary>
        /// 마우스 클릭이나 텍스트 Change 이벤트 발생전에 Key에 대한 처리를 할때 사용 하는 Preview 이벤트
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F4:
                    // Only unmodified keys act, so Shift+F4 or Ctrl+F7 pass through unhandled;
                    // setting Handled stops the key from reaching the focused control.
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        break;
                    ControlsUtil.PerformClick(btnDel);
                    e.Handled = true;
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        break;
                    ControlsUtil.PerformClick(btnPrint);
                    e.Handled = true;
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        break;
                    ControlsUtil.PerformClick(btnExcel);
                    e.Handled = true;
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region Control 이벤트

        /// <summary>
        /// 삭제처리 버튼 클릭
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            DeleteSelectedRow();
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs the "(GV)PrintYn" authority; without it only an information message
            // is shown.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);                     
                return;
            }
            MjDataGridPrintContent printInfo = new MjDataGridPrintContent();
            printInfo.Header.Title = this.Title;
            printInfo.IsLandscape = true;
            dataGrid1.PrintDialog(printInfo, false);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1, false);
        }

        #region data view
        /// <summary>
        /// 데이터 변경이벤트 발생
        ///     변경 이벤트가 발생하면 insert, update 모드로 처리.
        /// </summary>
        private void dataView_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            // Changes made while this grid flag is set are ignored, so they are not written to the
            // database.
            if (dataGrid1.isCellValueChangedNotEvent == true)
                return;

            System.Data.DataRow drChg = ((System.Data.DataRowView)e.Row).Row;
            object newValue = e.Value;
            string strField = e.Column.FieldName;

            if (newValue == System.DBNull.Value)
            {
                // A cleared cell gets the database's not-null default for the column type, written
                // back into the row so row and grid agree.
                newValue = GVar.Db.GetDbNotNullValue(m_dtMain.Columns[strField].DataType);
                drChg[strField] = newValue;
            }
            // Compares by reference first, then by Equals, so a separately boxed but equal value
            // such as "abc" replacing "abc" causes no write.
            if (newValue == e.OldValue || e.OldValue.Equals(newValue) == true)
                return;

            // An Added row is the blank entry row; edits to its other columns stay in memory until
            // the name column is set, which triggers the insert.
            if (drChg.RowState == System.Data.DataRowState.Added)
            {
                // 뉴로우이면서 이름 필드의 값이 변경되면 신규행 추가
                if (strField != "name") return;

                if (m_dbMain.InsertRow(drChg, false) == false)
                {
                    // RejectChanges on an Added row removes it from the table, so a fresh blank
                    // row is appended to keep one entry row at the end.
                    drChg.RejectChanges();
                    AddNewRow();

                    if (m_dbMain.LastInvalidErrMessage != String.Empty)
                        MessageBox.Show(m_dbMain.LastInvalidErrMessage);
                    else
                        MessageBox.Show(Properties.Resources.Str03985);

                    return;
                }
                // After a successful insert the former blank row holds data, so another blank row
                // is appended.
                AddNewRow();
            }
            else
            {
                // Unchanged with a Proposed version means an edit is still open; EndEdit commits
                // it so UpdateRow sees the new value.
                if (drChg.RowState == System.Data.DataRowState.Unchanged && drChg.HasVersion(System.Data.DataRowVersion.Proposed))
                    drChg.EndEdit();

                if (m_dbMain.UpdateRow(drChg, false) == false)
                {
                    // Restores the row's original values so the grid matches the database after a
                    // failed update.
                    drChg.RejectChanges();

                    if (m_dbMain.LastInvalidErrMessage != String.Empty)
                        MessageBox.Show(m_dbMain.LastInvalidErrMessage);
                    else
                        MessageBox.Show(Properties.Resources.Str03985);

                    return;
                }
            }
        }
        #endregion data view

        #endregion


        #region 메서드

        private void RefreshSheet()
        {
            string sQry = "SELECT m.*";
            sQry += " FROM brameza_sale_invoice_sender AS m";
            // The previous bound table is disposed before it is replaced.
            if (m_dtMain != null)
                m_dtMain.Dispose();

            m_dtMain = GVar.Db.GetDataTable(sQry);
            dataGrid1.ItemsSource = m_dtMain;
            
            // The blank row is appended, focused, and its first editable column made current, so
            // typing starts a new entry.
            AddNewRow();
            dataView.MoveLastRow();
            dataView.Focus();
            dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(IsTabStopColumn);
            dataGrid1.SelectItem(dataView.FocusedRowHandle);
        }

        System.Data.DataRow AddNewRow()
        {
            if (m_dtMain == null)
                return null;

            return m_dbMain.GetNewRow(m_dtMain);
        }

        bool IsTabStopColumn(string _fieldName)
        {
            bool bReturn = true;
            // Returns false for an unknown column, and false when AllowEditing is explicitly
            // False; Default or True counts as a tab stop.
            if (dataGrid1.Columns[_fieldName] == null)
                return false;

            if ((DevExpress.Utils.DefaultBoolean)dataGrid1.Columns[_fieldName].GetValue(DevExpress.Xpf.Grid.ColumnBase.AllowEditingProperty) == DevExpress.Utils.DefaultBoolean.False)
                bReturn = false;

            return bReturn;
        }

        /// <summary>
        /// SelectedItem을 삭제한다
        /// (SELECT 가능하도록 바운드 되어 있을 때 값이 삭제됨 - SelectedItem 이용하므로)
        /// </summary>
        /// <returns>성공/실패</returns>
        bool DeleteSelectedRow()
        {
            // A count of one means only the blank entry row remains, so there is nothing to
            // delete.
            if (m_dtMain == null
                || dataGrid1.SelectedItem == null
                || m_dtMain.Rows.Count <= 1)    // 마지막 뉴로우 1행이 있으므로 1 이하인 경우만 처리 안함.
                return false;

            // 데이터 삭제로우 선택
            bool bResult;
            // Deletion stops when this helper returns false, before any confirmation is shown.
            if (J3Main.DbObject.TableBase.SelectRowsToDelete(dataGrid1, m_dtMain, out bResult) == false)
                return false;

            if (MsgBox.ShowYesNo(J3Main.Properties.Resources.MSG_DEL_YN, J3Main.Properties.Resources.Str02600) == MessageBoxResult.No)
                return false;

            // 데이터 삭제결과 반영
            System.Data.DataRow drSel = ((System.Data.DataRowView)dataGrid1.SelectedItem).Row;
            // A row whose key field is DBNull has no key to delete by, so it is only removed from
            // the bound table.
            if (drSel[m_dbMain.KeyField] != DBNull.Value)
            {
                if (m_dbMain.DeleteRow(drSel[m_dbMain.KeyField].ToString(), false) == false)
                    return false;
            }

            // Removing the row from the bound table also removes it from the grid.
            m_dtMain.Rows.Remove(drSel);
            return true;
        }

        private void col_name_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            // Rejects a null or empty name and keeps the cell invalid, so the name column that
            // drives inserts cannot be left blank.
            if (e.Value == null || string.IsNullOrEmpty( e.Value.ToString()))
            {
                MsgBox.ShowInformation( "이름을 입력해주세요.");
                e.IsValid = false;
                return;
            }
        }

        #endregion
    }
}

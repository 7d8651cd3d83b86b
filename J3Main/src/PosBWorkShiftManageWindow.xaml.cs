// PosBWorkShiftManageWindow: the list of work shifts (workshift) that the cashier-change window opens to add, edit and
// delete shifts (no file of the first commit defines it); written as the sibling manage windows, over WorkShitfTable,
// with PosBWorkShiftSaveWindow for one shift and the shift list query of PosChgCashierSelect.
using System;
using System.Data;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main
{
    public partial class PosBWorkShiftManageWindow : Window
    {
        /// <summary>
        /// Table object for workshift, used here only for its key column name and for deletes; the
        /// list itself is loaded by raw SQL through GVar.Db.
        /// </summary>
        private WorkShitfTable m_dbObject;
        private DataTable m_dtTable;
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        public PosBWorkShiftManageWindow()
        {
            InitializeComponent();

            m_dbObject = new WorkShitfTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            // The grid settings are found through the form config's ID, so the form config has to
            // be fetched first.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When the common load step fails, the window closes at once and the grid is never
            // styled or filled.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
        }

        /// <summary>
        /// Loading waits until the content has rendered, so the empty window appears before the
        /// query runs.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            DataQuery();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only unmodified keys act as shortcuts; Shift+F2 or Ctrl+F5, for example, pass
            // through untouched.
            if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
            switch (e.Key)
            {
                // PerformClick goes through the button, so each shortcut runs the same handler as
                // its button.
                case Key.F2: ControlsUtil.PerformClick(btnAdd); e.Handled = true; break;
                case Key.F3: ControlsUtil.PerformClick(btnEdit); e.Handled = true; break;
                case Key.F4: ControlsUtil.PerformClick(btnDel); e.Handled = true; break;
                case Key.F5: ControlsUtil.PerformClick(btnQuery); e.Handled = true; break;
                case Key.Escape: Close(); e.Handled = true; break;
            }
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e) { DataQuery(); }
        private void btnAdd_Click(object sender, RoutedEventArgs e) { DataAdd(); }
        private void btnEdit_Click(object sender, RoutedEventArgs e) { DataEdit(); }
        private void btnDel_Click(object sender, RoutedEventArgs e) { DataDelete(); }
        private void btnClose_Click(object sender, RoutedEventArgs e) { Close(); }
        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e) { DataEdit(); }

        private void DataQuery()
        {
            // The inner join drops any shift whose regucode has no matching employees row, and the
            // highest codes come first.
            m_dtTable = GVar.Db.GetDataTable(" select a.code, a.shifttime, a.remarks,  a.regucode, b.name as reguname  from workshift as a  inner join employees as b on a.regucode = b.code ORDER BY a.code DESC");
            // On a null result the grid keeps whatever it showed before.
            if (m_dtTable == null) return;
            // A primary key on code lets DataRowDelete find the row by its code after a delete.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "code");
            dataGrid1.ItemsSource = m_dtTable;
        }

        private string GetRowKey(int _rowHandle)
        {
            // Negative handles return null, which the callers treat as no selection.
            if (_rowHandle < 0) return null;
            DataRowView rowView = dataGrid1.GetRow(_rowHandle) as DataRowView;
            // The key is read from the column named by m_dbObject.KeyField, so the query must
            // select that column.
            return rowView == null ? null : rowView.Row[m_dbObject.KeyField].ToString();
        }

        private void DataAdd()
        {
            // The list is reloaded only when the save window returns true; cancelling leaves it as
            // it is.
            if (new PosBWorkShiftSaveWindow(SaveMode.ADDNEW) { Owner = this }.ShowDialog() == true)
                DataQuery();
        }

        private void DataEdit()
        {
            string code = GetRowKey(dataGrid1.View.FocusedRowHandle);
            if (code == null)
            {
                MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT);
                return;
            }
            // Code is set before ShowDialog so the save window opens on the focused shift.
            if (new PosBWorkShiftSaveWindow(SaveMode.EDIT) { Owner = this, Code = code }.ShowDialog() == true)
                DataQuery();
        }

        private void DataDelete()
        {
            string code = GetRowKey(dataGrid1.View.FocusedRowHandle);
            if (code == null)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
                return;
            }
            if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, Title) == MessageBoxResult.No) return;
            // A failed delete returns without a message here and leaves the grid unchanged.
            if (!m_dbObject.DeleteRow(code, false)) return;

            FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, Owner);
            // The deleted row is removed from the bound table in place instead of running the
            // query again.
            GVar.Db.DataRowDelete(m_dtTable, code);
        }
    }
}

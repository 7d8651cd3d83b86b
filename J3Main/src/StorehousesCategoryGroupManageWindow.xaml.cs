// StorehousesCategoryGroupManageWindow: the storehouse categories (storehouses_category) that StoreHouseManageUC and
// StoreHouseSaveWindow open (no file of the first commit defines it). A list over StorehousesCategoryGroupTable as the
// other category windows (WmsRackCategoryManageWindow): add, rename (name asked with InputBox) and delete; returns true
// when something changed so the caller refills its category combo.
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
    public partial class StorehousesCategoryGroupManageWindow : Window
    {
        /// <summary>
        /// Reads, inserts, updates and deletes storehouses_category rows, and supplies the table
        /// name and key field used in DataQuery and DataDelete.
        /// </summary>
        private StorehousesCategoryGroupTable m_dbObject;
        private DataTable m_dtTable;
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;
        /// <summary>
        /// Set after any successful add, edit or delete. Window_Closing turns it into DialogResult
        /// true so the caller knows to refill its combo.
        /// </summary>
        private bool m_isModified;

        public StorehousesCategoryGroupManageWindow()
        {
            InitializeComponent();
            m_dbObject = new StorehousesCategoryGroupTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Without the VIEW_OR_USE right the window closes before anything is queried.
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true))
            {
                Close();
                return;
            }
            DataQuery();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();
            if (m_isModified)
            {
                // DialogResult is set only when something changed. Otherwise it stays unset and
                // ShowDialog returns false.
                DialogResult = true;
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
            switch (e.Key)
            {
                case Key.F2: ControlsUtil.PerformClick(btnAdd); e.Handled = true; break;
                case Key.F3: ControlsUtil.PerformClick(btnEdit); e.Handled = true; break;
                case Key.F4: ControlsUtil.PerformClick(btnDel); e.Handled = true; break;
                case Key.F5: ControlsUtil.PerformClick(btnQuery); e.Handled = true; break;
                // Escape closes directly instead of going through btnClose.
                case Key.Escape: Close(); e.Handled = true; break;
            }
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e) { DataQuery(); }
        private void btnAdd_Click(object sender, RoutedEventArgs e) { DataAdd(); }
        private void btnEdit_Click(object sender, RoutedEventArgs e) { DataEdit(); }
        private void btnDel_Click(object sender, RoutedEventArgs e) { DataDelete(); }
        private void btnClose_Click(object sender, RoutedEventArgs e) { Close(); }
        /// <summary>
        /// A double-click with any mouse button opens the rename prompt for the focused row.
        /// </summary>
        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e) { DataEdit(); }

        private void DataQuery()
        {
            // Loads the whole table ordered by code. The primary key is set on KeyField so
            // DataRowDelete can later find a row by its code.
            m_dtTable = GVar.Db.GetDataTable(string.Format("SELECT a.* FROM {0} a ORDER BY a.code", m_dbObject.TableName));
            // When the query fails, the grid keeps its previous table.
            if (m_dtTable == null) return;
            GVar.Db.CreateTablePrimaryKey(m_dtTable, m_dbObject.KeyField);
            dataGrid1.ItemsSource = m_dtTable;
        }

        private DataRow GetFocusedDataRow()
        {
            DataRowView rowView = dataGrid1.GetFocusedRow() as DataRowView;
            return rowView == null ? null : rowView.Row;
        }

        private void DataAdd()
        {
            string name = InputBox.Show(this, "창고구분", string.Empty, Title);
            if (string.IsNullOrEmpty(name)) return;

            // Clone gives an empty table with the same columns, so the new row is built without
            // touching the displayed table.
            DataTable dtNew = m_dtTable.Clone();
            DataRow row = m_dbObject.GetNewRow(dtNew);
            row["name"] = name;
            row["remarks"] = string.Empty;
            row["data_creator"] = GVar.LoginUser.UserCode;
            row["data_updater"] = GVar.LoginUser.UserCode;
            // A failed insert ends silently and leaves m_isModified unchanged.
            if (!m_dbObject.InsertRow(row)) return;

            m_isModified = true;
            // A full requery shows the new row with the code the insert gave it.
            DataQuery();
        }

        private void DataEdit()
        {
            DataRow row = GetFocusedDataRow();
            if (row == null)
            {
                MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT);
                return;
            }
            string name = InputBox.Show(this, "창고구분", row["name"].ToString(), Title);
            // A cancelled or blank prompt, or an unchanged name, writes nothing.
            if (string.IsNullOrEmpty(name) || name == row["name"].ToString()) return;

            // The bound row is changed in place. A failed update restores the old name with
            // RejectChanges, and a successful one is marked unchanged with AcceptChanges.
            row["name"] = name;
            row["data_updater"] = GVar.LoginUser.UserCode;
            if (!m_dbObject.UpdateRow(row))
            {
                row.RejectChanges();
                return;
            }
            row.AcceptChanges();
            m_isModified = true;
        }

        private void DataDelete()
        {
            // Deleting needs the DEL right, checked before any row is read.
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.DEL, false, true, true)) return;

            DataRow row = GetFocusedDataRow();
            if (row == null)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
                return;
            }
            string code = row[m_dbObject.KeyField].ToString();
            if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, Title) == MessageBoxResult.No) return;
            if (!m_dbObject.DeleteRow(code)) return;

            FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, Owner);
            // Removes the deleted row from the local table by its key, which relies on the primary
            // key set in DataQuery.
            GVar.Db.DataRowDelete(m_dtTable, code);
            m_isModified = true;
        }
    }
}

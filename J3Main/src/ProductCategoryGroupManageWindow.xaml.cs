// ProductCategoryGroupManageWindow: the list of product category groups (group 1 = product_category2, group 2 =
// product_category3) that the product screens open to add, edit and delete groups (no file of the first commit defines
// it); written as its sibling ProductMakerManageWindow over ProductCategoryGroupTable, with
// ProductCategoryGroupSaveWindow for one group.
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
    /// <summary>Which list ProductManageUC opens: the category groups.</summary>
    public enum ProductCategoryOrShape { CATEGORY = 0 }

    public partial class ProductCategoryGroupManageWindow : Window
    {
        /// <summary>
        /// Table object for the group table this window lists and deletes from; the constructor
        /// fixes its TableName, and DataQuery and DataDelete both use it.
        /// </summary>
        private ProductCategoryGroupTable m_dbObject;
        /// <summary>
        /// Rows the grid shows. DataQuery replaces it on every refresh, and DataDelete removes rows
        /// from it in place.
        /// </summary>
        private DataTable m_dtTable;
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;
        /// <summary>
        /// Becomes true after any successful add, edit or delete and stays true until the window
        /// closes.
        /// </summary>
        private bool m_isModified;

        /// <param name="_groupIndex">0: group 1 (product_category2), 1: group 2 (product_category3)</param>
        public ProductCategoryGroupManageWindow(int _groupIndex)
        {
            InitializeComponent();

            m_dbObject = new ProductCategoryGroupTable(GVar.Db);
            // Only index 1 selects product_category3. Every other value, including 0, negatives
            // and anything above 1, selects product_category2, so passing 2 lists
            // product_category2.
            m_dbObject.TableName = (_groupIndex == 1) ? "product_category3" : "product_category2";
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            // The grid config is keyed by the form config's ID, so the form config must be loaded
            // first.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        /// <summary>
        /// CATEGORY is 0, so this overload always opens the product_category2 list.
        /// </summary>
        public ProductCategoryGroupManageWindow(ProductCategoryOrShape _kind) : this((int)_kind) { }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step fails, the window closes before the grid is styled.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // View permission is checked after the window is drawn, and the rows load only when it
            // passes.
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
            // True only when a group was saved or deleted, so the caller refills its group combos.
            if (m_isModified)
            {
                DialogResult = true;
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Keys pressed with a modifier, such as Shift+F2, fall through to normal handling.
            if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
            switch (e.Key)
            {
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
            // The table name put into the SQL is always one of the two literal names set in the
            // constructor. Rows are sorted by code.
            m_dtTable = GVar.Db.GetDataTable(string.Format("SELECT a.* FROM {0} a ORDER BY a.code", m_dbObject.TableName));
            // A null result leaves the previous table and grid contents as they were.
            if (m_dtTable == null) return;
            // The key on code lets DataRowDelete find the deleted row by its code later without a
            // refetch.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "code");
            dataGrid1.ItemsSource = m_dtTable;
        }

        private string GetRowKey(int _rowHandle)
        {
            // A negative handle returns null, which the edit and delete paths report as no row
            // selected.
            if (_rowHandle < 0) return null;
            DataRowView rowView = dataGrid1.GetRow(_rowHandle) as DataRowView;
            // The key is returned as text, which is why DataEdit compares it with the string "0".
            return rowView == null ? null : rowView.Row[m_dbObject.KeyField].ToString();
        }

        private void DataAdd()
        {
            var sw = new ProductCategoryGroupSaveWindow(SaveMode.ADDNEW, m_dbObject.TableName) { Owner = this };
            // A cancelled or closed dialog changes nothing. Only a true result marks the list
            // modified and reloads it.
            if (sw.ShowDialog() != true) return;
            m_isModified = true;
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
            // Code 0 is the default group, which may not be edited (ProductCategoryGroupTable).
            if (code == "0")
            {
                MessageBox.Show(Properties.Resources.MSG_DONT_EDIT_DEF_DATA);
                return;
            }
            var sw = new ProductCategoryGroupSaveWindow(SaveMode.EDIT, m_dbObject.TableName) { Owner = this, Code = code };
            if (sw.ShowDialog() != true) return;
            m_isModified = true;
            DataQuery();
        }

        private void DataDelete()
        {
            // Delete permission is checked before the selection, so a user without it gets no
            // selection prompt.
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.DEL, false, true, true)) return;

            string code = GetRowKey(dataGrid1.View.FocusedRowHandle);
            if (code == null)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
                return;
            }
            if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, Title) == MessageBoxResult.No) return;
            // When DeleteRow returns false, this method shows no message of its own and leaves the
            // grid and flag unchanged.
            if (!m_dbObject.DeleteRow(code, false)) return;

            FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, Owner);
            // Removes the row from the local table instead of querying again.
            GVar.Db.DataRowDelete(m_dtTable, code);
            m_isModified = true;
        }
    }
}

/*
 * Lets the user pick one product when a barcode matches several rows. The caller passes the
 * barcode and the table of matching rows. The dialog shows a count label, binds the table to the
 * grid and applies the sort chosen in cmbSortType, which is remembered in the user config. OK,
 * Enter or a left double-click returns the selected DataRow through SelectionRow with a true
 * dialog result, and the Up and Down keys move the selection with wrap-around.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfControls;

using J3Main.Modules;

namespace J3Main
{
    /// <summary>
    /// Interaction logic for SameBarcodeProdSelectDialog.xaml
    /// </summary>
    public partial class SameBarcodeProdSelectDialog : Window
    {
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;
        private string m_sBarcode;
        private DataTable m_dtTable;

        /// <summary>
        /// Set only by btnOk_Click, just before DialogResult = true, so it stays null when the
        /// dialog is closed any other way.
        /// </summary>
        public DataRow SelectionRow { get; set; }

        public SameBarcodeProdSelectDialog(string _sbarcode, DataTable _dtTable)
        {
            InitializeComponent();
            this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            this.m_cfgGrid = GMod.GetUserGridConfig(this.m_cfgForm.GetID());

            this.m_sBarcode = _sbarcode;
            // The caller's table is bound directly, so sorting changes that table's DefaultView.
            this.m_dtTable = _dtTable;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                this.Close();
                return;
            }

            // A false result from either init step closes the window in the same way as a failed
            // common load.
            if (this.InitControls() == false)
            {
                this.Close();
                return;
            }

            if (this.InitSpread() == false)
            {
                this.Close();
                return;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid.MjSaveLayout();
        }

        private void Window_ContentRendered(object sender, System.EventArgs e)
        {
        }

        private void cmbSortType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Returns early when the event carries no routed event or the table is not set.
            // Otherwise the index is saved so that the next opening reuses the same sort.
            if (e.RoutedEvent == null || this.m_dtTable == null)
            {
                return;
            }

            m_cfgForm.SetValue("POS_동일바코드번호발견_선택그리드", this.cmbSortType.SelectedIndex.ToString());
            this.DataSort();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // With no selected row, a message is shown and the dialog stays open.
            DataRowView row = this.dataGrid.SelectedItem as DataRowView;
            if (row == null)
            {
                MessageBox.Show(Properties.Resources.Str05397);
                return;
            }

            this.SelectionRow = row.Row;
            this.DialogResult = true;
        }

        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Only a left-button double-click confirms, and it goes through btnOk so that the same
            // no-selection check applies.
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left)
            {
                return;
            }

            ControlsUtil.PerformClick(this.btnOk);
        }

        private bool InitControls()
        {
            this.lbBarcodeInfo.Content = string.Format(Properties.Resources.Str14091, this.m_sBarcode, this.m_dtTable.Rows.Count);
            this.dataGrid.ItemsSource = this.m_dtTable;

            // The stored index is parsed with int.Parse, so a non-numeric stored value throws.
            // DataSort is also called directly, so the sort is applied even when the index does
            // not change.
            this.cmbSortType.SelectedIndex = int.Parse(this.m_cfgForm.GetValue("POS_동일바코드번호발견_선택그리드", "0"));
            this.DataSort();

            return true;
        }

        private bool InitSpread()
        {
            this.dataGrid.SetMjStyle(this.m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.None);
            // saleprice uses the configured decimal count for amounts.
            this.dataGrid.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            
            return true;
        }

        private void DataSort()
        {
            // Indices 0, 1 and 2 sort ascending by code1, name and code2. Any other index keeps
            // the current sort, and the grid is refreshed either way.
            switch (this.cmbSortType.SelectedIndex)
            {
                case 0:
                    this.m_dtTable.DefaultView.Sort = "code1 ASC";
                    break;
                case 1:
                    this.m_dtTable.DefaultView.Sort = "name ASC";
                    break;
                case 2:
                    this.m_dtTable.DefaultView.Sort = "code2 ASC";
                    break;
            }
            this.dataGrid.RefreshData();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            Key key = e.Key;
            switch (key)
            {
                case Key.Up:
                    {
                        // A negative handle (no focused row) goes to 0, a handle above 0 moves up
                        // one row, and the first row wraps to the last; with 5 visible rows, 0
                        // becomes 4.
                        int handle = this.dataview.FocusedRowHandle;
                        if (handle < 0)
                        {
                            handle = 0;
                        }
                        else if (handle > 0)
                        {
                            handle--;
                        }
                        else
                        {
                            handle = this.dataGrid.VisibleRowCount - 1;
                        }
                        this.dataview.FocusedRowHandle = handle;
                        // The selection follows the focused row, so btnOk_Click reads the row that
                        // the keys moved to.
                        this.dataGrid.SelectedItem = this.dataGrid.GetRow(handle);
                        e.Handled = true;
                        break;
                    }
                case Key.Down:
                    {
                        // A negative handle goes to 0, a handle below the last row moves down one,
                        // and the last row wraps to 0; with 5 visible rows, 4 becomes 0.
                        int handle = this.dataview.FocusedRowHandle;
                        if (handle < 0)
                        {
                            handle = 0;
                        }
                        else if (handle < this.dataGrid.VisibleRowCount - 1)
                        {
                            handle++;
                        }
                        else
                        {
                            handle = 0;
                        }
                        this.dataview.FocusedRowHandle = handle;
                        this.dataGrid.SelectedItem = this.dataGrid.GetRow(handle);
                        e.Handled = true;
                        break;
                    }
                case Key.Enter:
                    {
                        // Enter confirms through btnOk, so the no-selection check also applies
                        // here.
                        ControlsUtil.PerformClick(this.btnOk);
                        e.Handled = true;
                        break;
                    }
            }
        }
    }
}

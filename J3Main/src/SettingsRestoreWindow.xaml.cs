/*
 * Shows the DataTable passed in by the caller in a grid and lets the user pick one row, returning
 * that row's "settings" column text through ResultData. Double-clicking a row and pressing Enter
 * both go through the select button, so every path ends in DataSelect, which checks the focused
 * row, stores the value and closes the dialog with a true result.
 */
using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using J3Main.DbObject;
using J3Main.Modules;
using DevExpress.Xpf.Grid;
using MjWpfControls;
using J3Main.UserControls;
using MjWpfForms;
using DevExpress.Xpf.Editors.Settings;
using J3Main.Properties;

namespace J3Main
{
    public partial class SettingsRestoreWindow : Window
    {
        /// <summary>
        /// Supplied by the caller and bound to the grid as-is once the window loads; its rows must
        /// contain a "settings" column for DataSelect to read.
        /// </summary>
        DataTable m_dtTable;

        public string ResultData { get; private set; }

        //------------------------------------------------------------------------------------------------------------------------------

        public SettingsRestoreWindow(DataTable _tbl)
        {
            InitializeComponent();

            m_dtTable = _tbl;
            // Stays empty unless a row is chosen, so a caller that reads it after Close or Escape
            // gets an empty string rather than null.
            this.ResultData = string.Empty;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            InitSpread();

            dataGrid1.ItemsSource = m_dtTable;
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
        }

        private void InitSpread()
        {
        }

        //------------------------------------------------------------------------------

        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            DataSelect();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Only the left button opens the selection; right or middle double-clicks are ignored.
            if (e.ChangedButton != MouseButton.Left) return;
            ControlsUtil.PerformClick(btnSelect);
        }

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Marked handled before the click so the grid does not also move focus to the next
                // row on Enter.
                e.Handled = true;
                ControlsUtil.PerformClick(btnSelect);
            }
        }

        private void DataSelect()
        {
            // A negative handle means no data row is focused, for example on an empty grid.
            int rowhandle = dataview.FocusedRowHandle;
            if (rowhandle < 0)
            {
                System.Windows.MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return;
            }

            DataRowView row = dataGrid1.GetRow(rowhandle) as System.Data.DataRowView;
            if (row == null)
            {
                System.Windows.MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return;
            }

            this.ResultData = row.Row["settings"].ToString();

            // Setting DialogResult closes the window and makes ShowDialog return true to the
            // caller.
            this.DialogResult = true;
        }
    }
}

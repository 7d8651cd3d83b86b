/*
 * Lists work-shift records for the logged-in user's office within a chosen date range, with the
 * name of the employee who registered each one, and prints a receipt for the record the user
 * picks. The constructor loads form and grid settings, Window_Loaded applies them and prepares the
 * controls, and ContentRendered runs the first query through RefreshSheet. A double-click on a
 * row, Enter on the grid and the select button all end in btnSelect_Click. That method reads the
 * focused row's key through GetRowKey, calls PosReceiptPrint.PrintRcpt and closes with
 * DialogResult true. Closing saves the form settings and the grid layout.
 */
using MjLib;
using MjWpfControls;
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.Modules;
using J3Main.BaseClasses;

using J3Main.DbObject;

namespace J3Main
{
    /// <summary>
    /// PosChgCashierSelect.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PosChgCashierSelect : Window
    {
        /// <summary>
        /// Only its KeyField is used, by GetRowKey, to pick the key column from the selected row.
        /// </summary>
        private WorkShitfTable m_dbObject;
        /// <summary>
        /// Holds the current query result bound to the grid; each refresh disposes the old table
        /// and replaces it.
        /// </summary>
        private DataTable m_dtTable;

        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        public PosChgCashierSelect()
        {
            InitializeComponent();

            m_dbObject = new WorkShitfTable(GVar.Db);

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // The grid settings are found by the form settings' ID, so m_cfgForm must be loaded
            // first.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step or control setup fails, the window closes before any query
            // runs.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }

            if (!InitControls())
            {
                this.Close();
                return;
            }
        }

        private bool InitControls()
        {
            DevExpress.Xpf.Core.ThemeManager.SetThemeName(termDealdate, "Default");
            // This runs before Window_ContentRendered, so the first query uses the date range set
            // here.
            termDealdate.ToDay();

            InitSpread();

            return true;
        }

        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            termDealdate.Focus();
            RefreshSheet();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    // Only the bare key is handled, so Esc or F5 with a modifier passes through.
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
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
            }
        }

        private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            // Only a left-button double-click selects; other buttons do nothing.
            if (e.ChangedButton != MouseButton.Left) return;

            ControlsUtil.PerformClick(btnSelect);
        }

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Marking the key handled keeps the grid from also processing Enter.
                e.Handled = true;
                ControlsUtil.PerformClick(btnSelect);
            }
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            // A handle below zero means no data row is focused, which includes an empty grid.
            if (dataGrid1.View.FocusedRowHandle < 0)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return;
            }

            // The key text is parsed to an int for PrintRcpt, and the dialog's Owner is passed
            // rather than this window.
            PosReceiptPrint.PrintRcpt(int.Parse(GetRowKey(dataGrid1.View.FocusedRowHandle)), 3, this.Owner, 3);

            this.DialogResult = true;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void RefreshSheet()
        {
            string sqlSelect = GetSqlSelect();

            string sqlWhere = string.Empty;

            // Text1 and Text2 are padded to the day's first and last second, so both end days
            // count in full: one date in both gives 00:00:00 to 23:59:59 of that day.
            sqlWhere += string.Format(" AND a.shifttime BETWEEN '{0}' AND '{1}'",
                termDealdate.Text1 + " 00:00:00",
                termDealdate.Text2 + " 23:59:59");

            sqlWhere += string.Format(" AND a.ocode = '{0}' ", GVar.LoginUser.OfficeCode);

            if (sqlWhere != string.Empty)
            {
                // Every condition starts with " AND", so Substring(4) drops the first one and
                // leaves a valid clause after WHERE.
                sqlSelect += " WHERE" + sqlWhere.Substring(4);
            }

            if (m_dtTable != null) m_dtTable.Dispose();
            m_dtTable = GVar.Db.GetDataTable(sqlSelect, true, false);
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "code" });

            dataGrid1.ItemsSource = m_dtTable;

            // With no rows, the grid is still bound to the empty table, so old rows are cleared;
            // the message is shown and focus stays put.
            if (m_dtTable.Rows.Count == 0)
            {
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_FIND_FAIL);
                return;
            }

            dataGrid1.View.Focus();
        }

        private string GetSqlSelect()
        {
            // Because of the inner join, a shift whose regucode has no matching employee row is
            // not listed.
            return
@" select a.code, a.shifttime, a.remarks,  a.regucode, b.name as reguname  from workshift as a  inner join employees as b on a.regucode = b.code ";

        }

        private string GetRowKey(int _rowHandle)
        {
            // A negative handle returns null; btnSelect_Click never passes one, because it checks
            // the handle first.
            if (_rowHandle < 0) return null;

            return
                        (dataGrid1.GetRow(_rowHandle) as System.Data.DataRowView).Row[m_dbObject.KeyField].ToString();
        }
    }
}

/*
 * Lets the user search for and pick a return category from allalor_return_category. Most of the
 * work goes to FindWindowHelper, which the constructor builds from the grid, an AllalorRcTable, a
 * FindSetupWindow and the form config. This window supplies the base SELECT, wires keys and
 * buttons to the query or select steps, and exposes the helper's selection through the IFindWindow
 * result methods. On first render it queries, then lets FormShownCommon choose whether to close,
 * select at once or wait for the user.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Data;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using J3Main.Modules;
using J3Main.DbObject;
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.UserControls;
using MjLib.DB;

namespace J3Main
{
    /// <summary>
    /// AllalorSaleOrdRCateFindWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class AllalorSaleOrdRCateFindWindow : Window, IFindWindow
    {
        /// <summary>
        /// Find parameters for this window. Adding new entries is switched off in the constructor.
        /// </summary>
        public class Params : FindWindowParamsBase
        {
            public bool IsShowHiddenData { get; set; }

            public Params(string _findText = "") : base(_findText)
            {
                IsAllowAddNew = false;
            }
        }


        private Params m_parms;
        private FindWindowHelper m_helper;
        private FindSetupWindow m_FindSetupWindow;

        private AllalorRcTable m_dbObject;
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        public AllalorSaleOrdRCateFindWindow(object _parms)
        {
            InitializeComponent();

            // An argument of any other type, or null, falls back to default parameters with empty
            // find text.
            m_parms = (_parms as Params) ?? new Params("");

            m_dbObject = new AllalorRcTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            // The find-setup settings are stored under the form config ID plus "_FindSetup".
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));
            // The helper receives "a" as the table alias, which matches the alias in GetSqlSelect
            // and the "a.name" find field.
            m_helper = new FindWindowHelper(this, dataGrid1, "반품사유", m_dbObject, m_FindSetupWindow, m_cfgForm, "a", null);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            InitSpread();

            // Registers a.name as a search field, then restores the user's last search-setup
            // choices.
            m_FindSetupWindow.AddA("a.name", "반품구분", default(FindSetupWindow.OperatorType), true);
            m_FindSetupWindow.LoadRecentSetting();
            m_FindSetupWindow.Owner = this;

            // The find text is put in the box here, before ContentRendered runs the first query
            // with it.
            txtFind.Text = m_parms.FindText;
        }

        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, default(MjDataGrid.CustomSummaryType));
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F5 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            RefreshSheet(true);

            // The first query has already run, so FormShownCommon can close the window or select a
            // row straight away.
            switch (m_helper.FormShownCommon(m_parms, ""))
            {
                case FindWindowHelper.FindResult.CLOSE:
                    Close();
                    break;
                case FindWindowHelper.FindResult.SELECTED:
                    DataSelect();
                    break;
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // The setup window is owned by this one, so it is closed first.
            m_FindSetupWindow.Close();
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet(false);
        }

        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            DataSelect();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            m_FindSetupWindow.ShowDialog(btnFindSetup, HorizontalAlignment.Center);
        }

        private void dataview1_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Only a left-button double-click selects a row.
            if (e.ChangedButton != MouseButton.Left)
                return;

            ControlsUtil.PerformClick(btnSelect);
        }

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter in the grid selects the current row. Marking it handled stops the grid's
                // own Enter handling.
                e.Handled = true;
                ControlsUtil.PerformClick(btnSelect);
            }
        }

        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter in the search box runs a query rather than a selection.
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        private bool DataSelect()
        {
            return m_helper.DataSelectCommon();
        }

        /// <summary>
        /// The three result methods below return what the helper recorded during DataSelectCommon.
        /// </summary>
        public DataRow GetResultRow()
        {
            return m_helper.GetResultRowCommon();
        }

        public DataTable GetResultTable()
        {
            return m_helper.SelectedDataTable;
        }

        public string GetResultCallType()
        {
            return m_helper.CallType;
        }

        private string GetSqlSelect()
        {
            // No WHERE clause here; filtering comes from the find text passed to
            // RefreshSheetCommon.
            return " SELECT a.* FROM allalor_return_category AS a";
        }

        private void RefreshSheet(bool _isFirstQuery = false)
        {
            string sqlWhere = string.Empty;
            // The WHERE argument is empty, so only the helper's find text and setup conditions
            // narrow the result.
            m_helper.RefreshSheetCommon(GetSqlSelect(), sqlWhere, txtFind.Text, null, _isFirstQuery, "", false, "", "", null, false, false, false, false, true);
        }

        private void RefreshSheetRow(string _code, SaveMode _savemode)
        {
            m_helper.RefreshSheetRowCommon(GetSqlSelect(), _code, _savemode, "", false, false, false, 1, "");
        }
    }
}

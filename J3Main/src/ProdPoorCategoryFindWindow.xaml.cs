/*
 * Lists the rows of the prod_poor_category table in a grid so the caller can pick one, add a new
 * one or edit the focused one. The constructor builds the table object, the form and grid
 * configurations and a search-setup dialog, then gives them all to a FindWindowHelper that runs
 * the queries and handles selection. On load the grid and search fields are set up. Once the
 * content is rendered, the first query runs, and the helper's verdict decides whether the window
 * closes, selects at once, opens the add dialog or waits for the user. Callers read the result
 * back through the IFindWindow getters.
 */
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using J3Main.UserControls;
using MjLib;
using MjLib.DB;
using MjWpfForms;
using MjWpfControls;
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// ProdPoorCategoryFindWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProdPoorCategoryFindWindow : Window, IFindWindow
    {
        /// <summary>
        /// Caller options. Never null after the constructor, because a missing or non-Params
        /// argument is replaced by defaults with empty search text.
        /// </summary>
        private Params m_parms;
        private FindWindowHelper m_helper;
        /// <summary>
        /// Search-condition dialog shared with the helper. Its fields are registered only in
        /// Window_Loaded.
        /// </summary>
        private FindSetupWindow m_FindSetupWindow;

        private ProdPoorCategoryGroupTable m_dbObject;
        private IConfigManager m_cfgForm, m_cfgGrid;

        public ProdPoorCategoryFindWindow(object _parms)
        {
            InitializeComponent();

            // The is test already fails on null. Anything that is not a Params, such as a plain
            // string, falls back to defaults instead of throwing.
            if (_parms == null || !(_parms is Params))
            {
                m_parms = new Params("");
            }
            else
            {
                m_parms = (Params)_parms;
            }

            // The runtime type name keys the saved user configuration, so form, grid and
            // search-setup settings are stored per window class. The search setup is keyed by the
            // form ID plus "_FindSetup".
            string sWindowCaption = GetType().Name;

            m_dbObject = new ProdPoorCategoryGroupTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(sWindowCaption);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_FindSetupWindow = new MjWpfForms.FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));

            // Must come after the objects above, because the helper receives the grid, table
            // object, setup dialog and form config. "a" matches the table alias in GetSqlSelect.
            m_helper = new FindWindowHelper(this, dataGrid1, Properties.Resources.Str01333, m_dbObject, m_FindSetupWindow, m_cfgForm, "a");
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails, the window closes before any grid or search setup
            // happens.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }

            searchLimitBox.Setting(m_cfgForm);

            InitSpread();

            // Code is matched exactly and name by LIKE. Both fields are registered before
            // LoadRecentSetting, so the restored values have fields to attach to.
            m_FindSetupWindow.AddN("a.code", Properties.Resources.Str00270, FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA("a.name", "불량명", FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.LoadRecentSetting();
            m_FindSetupWindow.Owner = this;

            // Prefills the search box so the first RefreshSheet in ContentRendered uses the
            // caller's text.
            txtFind.Text = m_parms.FindText;
        }

        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);

            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The first query runs, with the first-query flag, before FormShownCommon is asked
            // what to do next.
            RefreshSheet(true);


            switch (m_helper.FormShownCommon(m_parms, ""))
            {
                case FindWindowHelper.FindResult.CLOSE:
                    Close();
                    break;
                case FindWindowHelper.FindResult.SELECTED:
                    DataSelect();
                    break;
                // Opens the add dialog straight away. The new row is selected only if the dialog
                // was confirmed, and the window closes either way.
                case FindWindowHelper.FindResult.SHOW_ADDNEW:
                    if (DataAdd())
                    {
                        DataSelect();
                    }
                    Close();
                    break;
                // Any unlisted result falls through to SHOW_DIALOG and leaves the window open for
                // the user.
                default:
                case FindWindowHelper.FindResult.SHOW_DIALOG:
                    break;
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // The setup dialog is closed together with this window, and the grid layout is saved
            // last.
            m_FindSetupWindow.Close();
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        /// <summary>
        /// The shortcuts act only when no modifier is held, so for example Ctrl+F5 passes through
        /// untouched. F2 adds, F3 edits and F5 queries, each through its button.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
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
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;
            }
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            DataSelect();
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            DataAdd();
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            // If the helper finds no key for the focused row, DataEdit shows a message instead of
            // opening the dialog.
            DataEdit(dataGrid1.View.FocusedRowHandle);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            m_FindSetupWindow.ShowDialog(btnFindSetup);
        }

        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Only a left-button double-click selects. Right or middle double-clicks are ignored.
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }

            ControlsUtil.PerformClick(btnSelect);
        }

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    // Return inside the grid is consumed and turned into a select.
                    e.Handled = true;
                    ControlsUtil.PerformClick(btnSelect);
                    break;
            }
        }

        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    // Return in the search box runs the query rather than selecting.
                    ControlsUtil.PerformClick(btnQuery);
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// The selection and its result live in the helper, which the public getters below read.
        /// </summary>
        private bool DataSelect()
        {
            return m_helper.DataSelectCommon();
        }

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

        public class Params : FindWindowParamsBase
        {
            public Params(string _findText = "")
                : base(_findText)
            {
                // Add-new is switched on for every instance, including the defaults the
                // constructor builds.
                this.IsAllowAddNew = true;
            }
        }

        // 기능로직

        private string GetSqlSelect()
        {
            string sWhere = "";
            // The columns use alias a, which matches the alias handed to the helper and the setup
            // fields a.code and a.name. The search text and row limit are passed separately to the
            // helper.
            string sQuery = @"
SELECT a.code, a.name, a.remarks,
 a.data_created, a.data_creator, a.data_updated, a.data_updater
 FROM prod_poor_category AS a";
            return sQuery + sWhere;
        }

        private void RefreshSheet(bool _isFirstQuery = false)
        {
            m_helper.RefreshSheetCommon(GetSqlSelect(), "", txtFind.Text, searchLimitBox, _isFirstQuery);
        }

        private void RefreshSheetRow(string _code, SaveMode _savemode)
        {
            // Passes the same query with the saved code so the helper can reload that one row.
            m_helper.RefreshSheetRowCommon(GetSqlSelect(), _code, _savemode);
        }

        private bool DataAdd()
        {
            ProdPoorCategorySaveWindow dlg = new ProdPoorCategorySaveWindow(SaveMode.ADDNEW, m_dbObject.TableName);
            dlg.Owner = this;
            // ShowDialog returns null or false on cancel. Only an explicit true counts as saved.
            if (dlg.ShowDialog() != true)
            {
                return false;
            }

            // The new key is read from the dialog after saving, since it is not known beforehand.
            string sCode = dlg.Code;
            RefreshSheetRow(sCode, SaveMode.ADDNEW);
            return true;
        }

        private bool DataEdit(int _rowHandle)
        {
            string sCode = m_helper.GetRowKey(_rowHandle);
            if (sCode == null)
            {
                MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT);
                return false;
            }

            ProdPoorCategorySaveWindow dlg = new ProdPoorCategorySaveWindow(SaveMode.EDIT, m_dbObject.TableName);
            dlg.Owner = this;
            // Code is set before ShowDialog so the dialog opens on that record.
            dlg.Code = sCode;
            if (dlg.ShowDialog() != true)
            {
                return false;
            }

            // Reuses the key that was read before the dialog opened.
            RefreshSheetRow(sCode, SaveMode.EDIT);
            return true;
            
        }

        private void visibleSetOfOfflineMode()
        {
            // Hidden keeps the buttons' layout space, unlike Collapsed.
            btnAdd.Visibility = Visibility.Hidden;
            btnEdit.Visibility = Visibility.Hidden;
        }
    }
}

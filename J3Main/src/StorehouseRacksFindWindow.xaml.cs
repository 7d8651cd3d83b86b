/*
 * Shows a searchable grid of storehouse racks and returns the row or rows the user picks to the
 * window that opened it. The constructor builds the shared pieces: a rack table object, per-user
 * form and grid settings, a search-condition window, and a FindWindowHelper. The helper runs the
 * queries, tracks the selection and answers the result getters. On load the window registers the
 * rack-code search condition and fills the search box. After rendering, the first query runs and
 * the helper decides whether to close, select at once, open the add dialog or stay open.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfForms;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;

namespace J3Main
{
    /// <summary>
    /// 팝업 검색창 - 그리드를 사용한 검색창
    /// </summary>
    public partial class StorehouseRacksFindWindow : Window, IFindWindow
    {
        /// <summary>
        /// 검색창의 파라미터 클래스
        /// </summary>
        public class Params : FindWindowParamsBase
        {
            /// <summary>
            /// When false, RefreshSheet keeps only rows whose a.hidden is 0.
            /// </summary>
            public bool IsShowHiddenData { get; set; }
            public int StoreHouseCode { get; set; }

            // 생성자
            public Params(string _findText = "")
                : base(_findText)
            { }

            public bool IsAgencyYn { get; set; }

        }
        
        private Params m_parms;
        private FindWindowHelper m_helper;
        /// <summary>
        /// Owned by this window: it gets this window as Owner on load and is closed in
        /// Window_Closing.
        /// </summary>
        private FindSetupWindow m_FindSetupWindow;

        private StorehouseRacksTable m_dbObject;
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;
        public StorehouseRacksFindWindow(object _parms)
        {
            InitializeComponent();

            // A null argument or one of another type gives default parameters with empty search
            // text, so the window still opens.
            if (_parms == null || (_parms is Params) == false)
            {
                m_parms = new Params("");
            }
            else
            {
                m_parms = (Params)_parms;
            }

            string formName = this.GetType().Name;
            m_dbObject = new StorehouseRacksTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(formName, 1);
            // Grid settings are keyed by the form config's ID, so each form keeps its own column
            // layout.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // The setup window's settings live under the form ID plus "_FindSetup", apart from the
            // form's own settings.
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));
            // The alias "a" matches the alias in GetSqlSelect and in the a.rack_code and a.hidden
            // fragments used elsewhere in this class.
            m_helper = new FindWindowHelper(this, this.dataGrid1, Properties.Resources.Str01333, m_dbObject, m_FindSetupWindow, m_cfgForm, "a");
            
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step reports failure, the window closes before any grid or search
            // setup.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                Close();
                return;
            }
            searchLimitBox.Setting(m_cfgForm);
            InitSpread();

            // Registration comes before LoadRecentSetting, which restores the remembered setup.
            m_FindSetupWindow.AddA("a.rack_code", "렉코드", FindSetupWindow.OperatorType.LIKE);
            m_FindSetupWindow.LoadRecentSetting();
            m_FindSetupWindow.Owner = this;
            // The caller's search text also becomes the default rack name if the user adds a rack
            // from here.
            this.txtFind.Text = m_parms.FindText;
        }

        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);

            // The creator and updater columns use employee combo items, so the grid shows names in
            // place of stored codes.
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

            // Multi-select is set up only when the caller asks for it; GetResultTable returns that
            // selection.
            if (m_parms.IsAllowMultiSelect)
            {
                m_helper.InitMultiSelectGrid();
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The first query runs before FormShownCommon decides what to do, and passes true to
            // mark it as the initial search.
            RefreshSheet(true);

            switch (m_helper.FormShownCommon(m_parms))
            {
                case FindWindowHelper.FindResult.CLOSE:
                    Close();
                    return;
                case FindWindowHelper.FindResult.SELECTED:
                    DataSelect();
                    return;
                // The window closes whether or not a rack was saved; when one was saved, its
                // reloaded row is selected first.
                case FindWindowHelper.FindResult.SHOW_ADDNEW:
                    if (DataAdd() == true)
                    {
                        DataSelect();
                    }
                    Close();
                    return;
                case FindWindowHelper.FindResult.SHOW_DIALOG:      // 단순히 창을 더이상 닫지 않고 띄울 때
                default:
                    return;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The setup window is closed together with this one, and the grid layout is saved on
            // every close.
            m_FindSetupWindow.Close();
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F2:    // 추가
                    // Each shortcut acts only with no modifier key held, and PerformClick runs the
                    // same handler as the matching button.
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnAdd);
                        e.Handled = true;
                    }
                    break;
                case Key.F3:    // 수정
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnEdit);
                        e.Handled = true;
                    }
                    break;
                case Key.F5:    // 재검색
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;
                case Key.Escape: // 나가기
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
                default:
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
            DataEdit(this.dataGrid1.View.FocusedRowHandle);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            m_FindSetupWindow.ShowDialog(btnFindSetup);
        }

        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Only a left-button double-click selects; other buttons do nothing.
            if (e.ChangedButton != MouseButton.Left)
                return;

            ControlsUtil.PerformClick(btnSelect);
        }        

        private void dataGrid1_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Handled is set first so the grid does not also act on Enter.
                e.Handled = true;

                ControlsUtil.PerformClick(btnSelect);
            }
        }

        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter in the search box runs the same query as the F5 key and the query button.
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        #region "local_functions"

        private string GetSqlSelect()
        {
            // Both the full refresh and the single-row reload start from this query.
            return "SELECT a.* FROM storehouse_racks AS a";
        }

        private void RefreshSheet(bool _isFirstQuery = false)
        {
            string sqlAddWhere = String.Empty;

            // With hidden rows allowed, an empty fragment is passed and no extra condition is
            // added.
            if (!m_parms.IsShowHiddenData)
            {
                sqlAddWhere += " AND a.hidden = 0";
            }

            m_helper.RefreshSheetCommon(this.GetSqlSelect(), sqlAddWhere, this.txtFind.Text, this.searchLimitBox,
                _isFirstQuery,
                ""
                );
        }

        private void RefreshSheetRow(string _code, SaveMode _savemode)
        {
            // Only the row for this code is reloaded after an add or edit, so the grid keeps its
            // other rows and focus.
            m_helper.RefreshSheetRowCommon(this.GetSqlSelect(), _code, _savemode, "");
        }

        private bool DataSelect()
        {
            return m_helper.DataSelectCommon();
        }

        private bool DataAdd()
        {
            StorehouseRacksSaveWindow saveWindow
                = new StorehouseRacksSaveWindow(SaveMode.ADDNEW);
            saveWindow.Owner = this;
            // The typed search text is offered as the new rack's name; the save window writes it
            // into rack_name.
            saveWindow.AddNewDefaultText = this.txtFind.Text;

            if (saveWindow.ShowDialog() != true)
            {
                return false;
            }
            // RackNo now holds the rack_no that DbInsert read back after the insert.
            RefreshSheetRow(saveWindow.RackNo, SaveMode.ADDNEW);

            return true;
        }

        private bool DataEdit(int _rowHandle)
        {
            string code = m_helper.GetRowKey(_rowHandle);

            // A null key means no usable row is focused, so no edit window opens.
            if (code == null)
            {
                MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT);
                return false;
            }
            StorehouseRacksSaveWindow saveWindow
                = new StorehouseRacksSaveWindow(SaveMode.EDIT);
            saveWindow.Owner = this;
            saveWindow.RackNo = code;

            if (saveWindow.ShowDialog() != true)
            {
                return false;
            }
            RefreshSheetRow(code, SaveMode.EDIT);

            return true;
        }

        #endregion

        #region "interface implementation"

        // 오픈폼의 결과행 리턴 함수
        public DataRow GetResultRow()
        {
            return m_helper.GetResultRowCommon();
        }

        // 오픈폼의 멀티선택결과 데이터 리턴
        public DataTable GetResultTable()
        {
            return m_helper.SelectedDataTable;
        }

        // 폼을 연 데이터를 요청하는 폼에 리턴해줌
        public string GetResultCallType()
        {
            return m_helper.CallType;
        }
        #endregion


        private void visibleSetOfOfflineMode()
        {
            btnAdd.Visibility = Visibility.Collapsed;
            btnEdit.Visibility = Visibility.Collapsed;
        }
        
    }

}

/*
 * A WPF lookup window that lists rows of mft_process_m and lets a caller pick one. The constructor
 * builds the table object, the saved form and grid settings, a filter-setup window and a
 * FindWindowHelper that ties them to the grid. Querying, selection and result storage are all
 * handed to that helper. On load the code and name filter fields are registered and the last
 * filter restored. Once content is rendered the first query runs, and the helper's verdict decides
 * whether the window closes, selects or waits for the user, who is then read back through
 * GetResultRow, GetResultTable and GetResultCallType.
 */
using System;
using System.Data;
using J3Main.BaseClasses;
using J3Main.Modules;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using J3Main.DbObject;

namespace J3Main
{
    public partial class MakeProcessInfoFindWindow : System.Windows.Window, IFindWindow
    {
        /// <summary>
        /// Caller options; the find text goes to the base class and IsAllowAddNew is forced to
        /// false for this window.
        /// </summary>
        public class Params : FindWindowParamsBase
        {
            /// <summary>
            /// False by default, in which case RefreshSheet limits results to rows whose hidden
            /// column is 0.
            /// </summary>
            public bool IsShowHiddenData { get; set; }

            public Params(string _findText = "")
                : base(_findText)
            {
                IsAllowAddNew = false;
            }
        }

        MakeProcessInfoFindWindow.Params m_parms;
        /// <summary>
        /// Shared helper that every query, select and result call defers to, so it must exist
        /// before any window event fires.
        /// </summary>
        FindWindowHelper m_helper;
        FindSetupWindow m_FindSetupWindow;
        MakeFtMstTable m_dbObject;                  // データベースオブジェクト

        IConfigManager m_cfgForm;       // MjWpfFormクラスの設定ファイル
        IConfigManager m_cfgGrid;       // MjDataGridクラスの設定ファイル

        public MakeProcessInfoFindWindow(object _parms)
        {

            InitializeComponent();

            // Null or any object that is not a Params gets defaults: empty find text and hidden
            // rows filtered out.
            if (_parms == null || !(_parms is Params))
            {
                m_parms = new MakeProcessInfoFindWindow.Params();
            }
            else
            {
                m_parms = (MakeProcessInfoFindWindow.Params)_parms;
            }

            // The type name keys the form settings; the grid settings and the filter settings (ID
            // plus "_FindSetup") are keyed from that form's ID, so each window keeps its own
            // layout and filters.
            string key = this.GetType().Name;
            m_dbObject = new MakeFtMstTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(key);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));
            // Built last because it needs the grid, the table object, the filter window and the
            // form settings created above.
            m_helper = new FindWindowHelper(this, dataGrid_mftm, Properties.Resources.Str01333, m_dbObject, m_FindSetupWindow, m_cfgForm);
        }

        // 初期化、表示時
        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // If the common load step fails the window closes at once and none of the setup below
            // runs.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            btnAdd.Visibility = System.Windows.Visibility.Collapsed;
            btnEdit.Visibility = System.Windows.Visibility.Collapsed;

            // ユーザがFindSetupで区切りを設定した件数
            searchLimitBox.Setting(m_cfgForm);

            // 画面初期化            
            InitSpread();

            // 絞り込み条件の初期化
            m_FindSetupWindow.AddN("a.code", Properties.Resources.Str00270, FindSetupWindow.OperatorType.LIKE);
            // Both filter fields use LIKE; recent values are restored only after the two fields
            // are registered.
            m_FindSetupWindow.AddA("a.name", Properties.Resources.Str08122, FindSetupWindow.OperatorType.LIKE);
            m_FindSetupWindow.LoadRecentSetting();  // 前回値呼び出し
            // Makes the filter window owned by this one; it is closed explicitly in
            // Window_Closing.
            m_FindSetupWindow.Owner = this;

            // 初期化
            txtFind.Text = m_parms.FindText;

        }

        // グリッドの設定
        private void InitSpread()
        {
            dataGrid_mftm.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.None);
            // Creator and updater columns each get their own list of employee entries from the
            // database.
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
        }

        //画面描画後に発生
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The first query runs with the first-query flag set, before the helper decides how
            // the window proceeds.
            RefreshSheet(true);

            // 共通初期横時処理終了値で遷移処理を行う。
            switch (m_helper.FormShownCommon(m_parms))
            {
                // CLOSE closes, SELECTED selects the current row, SHOW_ADDNEW tries DataAdd and
                // selects only if it returns true but closes either way; any other result leaves
                // the window open.
                case FindWindowHelper.FindResult.CLOSE:
                    Close();
                    break;
                case FindWindowHelper.FindResult.SELECTED:
                    DataSelect();
                    break;
                case FindWindowHelper.FindResult.SHOW_ADDNEW:
                    if (DataAdd())
                    {
                        DataSelect();
                    }
                    Close();
                    break;
                default:
                    break;
            }

        }

        // 画面表示終了時の処理
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // 絞込み条件ウィンドウを閉じる
            m_FindSetupWindow.Close();

            // 終了処理
            GMod.WindowClosingCommon(this, m_cfgForm);
            // Grid layout is saved after the common closing step stores the form settings.
            dataGrid_mftm.MjSaveLayout();
        }

        // キーダウン動作
        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // F2, F3 and F5 with no modifier click Add, Edit and Query and mark the key handled;
            // with Ctrl, Shift or Alt held the key passes through untouched.
            switch (e.Key)
            {
                case System.Windows.Input.Key.F2:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                    {
                        btnAdd.PerformClick();
                        e.Handled = true;
                    }
                    break;

                case System.Windows.Input.Key.F3:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                    {
                        btnEdit.PerformClick();
                        e.Handled = true;
                    }
                    break;

                case System.Windows.Input.Key.F5:

                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                    {
                        btnQuery.PerformClick();
                        e.Handled = true;
                    }
                    break;
            }
        }

        private void btnQuery_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            RefreshSheet();
        }

        private void btnSelect_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DataSelect();
        }

        private void btnAdd_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DataAdd();
        }

        private void btnEdit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Edit works on whichever row currently has focus.
            DataEdit(dataGrid_mftm.View.FocusedRowHandle);
        }

        private void btnClose_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnFindSetup_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The filter window opens centered under the filter button and blocks until closed.
            m_FindSetupWindow.ShowDialog(btnFindSetup, System.Windows.HorizontalAlignment.Center);
        }

        private bool DataSelect()
        {
            // Returns whatever the helper reports for the selection.
            return m_helper.DataSelectCommon();
        }

        public System.Data.DataRow GetResultRow()
        {
            return m_helper.GetResultRowCommon();
        }

        public System.Data.DataTable GetResultTable()
        {
            return m_helper.SelectedDataTable;
        }

        // 呼出値区分
        public string GetResultCallType()
        {
            return m_helper.CallType;
            
        }


        private void dataview_mftm_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            // Only left-button double-clicks select a row; other buttons are ignored.
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left)
            {
                return;
            }
            btnSelect.PerformClick();
        }

        // 下段のスプレッドシートでのキー操作
        private void dataGrid_mftm_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Return is marked handled so the grid does not act on it, then the row is selected.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                e.Handled = true;
                // returnで確定ボタンを押す
                btnSelect.PerformClick();
            }
        }

        private void txtFind_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter in the search box runs the same query as the Query button.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                btnQuery.PerformClick();
                e.Handled = true;
            }
        }

        /// <summary>
        /// One column list feeds both the full refresh and the single-row refresh.
        /// </summary>
        private string GetSqlSelect()
        {
            return " SELECT"
                + " a.code"
                + ", a.name"
                + ", a.remarks"
                + ", a.hidden"
                + ", a.data_created"
                + ", a.data_creator"
                + ", a.data_updated"
                + ", a.data_updater"
                + " FROM mft_process_m AS a";
        }

        // 再描画処理
        private void RefreshSheet(bool _isFirstQuery = false)
        {
            // Each condition starts with AND; with hidden rows excluded the string becomes " AND
            // a.hidden = 0", otherwise it stays empty.
            String sqlWhere = String.Empty;

            // 隠し
            if (!m_parms.IsShowHiddenData)
            {
                sqlWhere += " AND a.hidden = 0";
            }

            // Passes the search box text and the result limit along with the SELECT and extra
            // conditions.
            m_helper.RefreshSheetCommon(GetSqlSelect(), sqlWhere, txtFind.Text, searchLimitBox, _isFirstQuery);
        }

        // 再描画処理(行指定)
        private void RefreshSheetRow(string _code, SaveMode _savemode)
        {
            // Reloads a single row by its code, using the given save mode.
            m_helper.RefreshSheetRowCommon(GetSqlSelect(), _code, _savemode);
        }

        private bool DataAdd()
        {
            return true;
        }

        private bool DataEdit(int _rowHandle)
        {
            
            return true;
        }

        /// <summary>
        /// ある省略された機能をオフラインの際、非表示にするメソッド
        /// </summary>
        private void visibleSetOfOfflineMode()
        {
            btnAdd.Visibility = System.Windows.Visibility.Collapsed;
            btnEdit.Visibility = System.Windows.Visibility.Collapsed;
        }
    }
}

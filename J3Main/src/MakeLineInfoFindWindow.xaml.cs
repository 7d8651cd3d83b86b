/*
 * Provides a search dialog over the makeline_m master table, with its query, selection and result
 * handling delegated to a shared FindWindowHelper. The constructor builds the helper around the
 * grid, the table object, a find-setup window and per-user config. Window_Loaded then runs common
 * load handling, hides the add and edit buttons, styles the grid and registers the search fields.
 * ContentRendered runs the first query and acts on the helper's verdict. Callers read the selected
 * rows through GetResultRow, GetResultTable and GetResultCallType, all of which read from the
 * helper.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using MjLib.DB;
using MjWpfForms;
using MjWpfControls;
using J3Main.Properties;
using J3Main.Modules;

namespace J3Main
{
	/// <summary>
	/// MakeLineInfoFindWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class MakeLineInfoFindWindow : Window, BaseClasses.IFindWindow
	{
		//引数
		public class Params : BaseClasses.FindWindowParamsBase
		{
			/// <summary>
			/// When false, which is the default, RefreshSheet adds a.hidden = 0 so that rows
			/// flagged hidden are left out of every query.
			/// </summary>
			public bool IsShowHiddenData { set; get; }

			public Params(string _findText = "")
				: base(_findText)
			{
				// Adding new records is switched off for this finder, while the base constructor
				// still receives the initial search text.
				this.IsAllowAddNew = false;
			}
		}
		private Params m_parms;


		private BaseClasses.FindWindowHelper m_helper;
		private FindSetupWindow m_FindSetupWindow;
		private DbObject.MakeLineTable m_dbObject;
		private IConfigManager m_cfgForm;
		private IConfigManager m_cfgGrid;


        public MakeLineInfoFindWindow(object _parms)
        {
            InitializeComponent();

            //引数が未指定の時はデフォルト値を入れておく
            if (_parms == null || (_parms as Params) == null)
            {
                // The earlier check covers both null and a non-Params argument, so either one
                // falls back to defaults: empty search text and hidden rows excluded.
                this.m_parms = new Params();
            }
            else
            {
                this.m_parms = (Params)_parms;
            }

            //ローカル変数の初期化
            var formID = this.GetType().Name;
            // The same table object is handed to the helper below, so every query and row refresh
            // goes through it.
            m_dbObject = new DbObject.MakeLineTable(GVar.Db);

            m_cfgForm = GMod.GetUserConfig(formID);
            // The grid config is keyed by the form config's ID, and the find-setup config by that
            // ID plus "_FindSetup", so all three stay tied to this window's class name.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));

            // The helper needs every one of these objects, so it is created only after the config
            // and the find-setup window exist.
            m_helper = new BaseClasses.FindWindowHelper(this, this.dataGrid_line, Properties.Resources.Str01333, m_dbObject, this.m_FindSetupWindow, this.m_cfgForm);

        }

        /// <summary>
        /// フォームロード前処理
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails, the window closes and returns before any grid or
            // search-field setup runs.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                //フォームロードに失敗したので終了する
                this.Close();
                return;
            }

            //ボタンの表示を制御する
            this.btnAdd.Visibility = Visibility.Collapsed;
            this.btnEdit.Visibility = Visibility.Collapsed;

            // The search-limit box reads its setting from the same form config that is saved on
            // closing.
            this.searchLimitBox.Setting(m_cfgForm);

            InitSpread();

            //検索枠設定初期化
            this.m_FindSetupWindow.AddN("a.code", Properties.Resources.Str00270, FindSetupWindow.OperatorType.EQUAL);
            // Code is searched with an equality operator and name with the second field kind.
            // Recent settings are loaded only after both fields are registered.
            this.m_FindSetupWindow.AddA("a.name", Properties.Resources.Str08122);
            this.m_FindSetupWindow.LoadRecentSetting();
            this.m_FindSetupWindow.Owner = this;

            //パラメータによる初期値設定
            this.txtFind.Text = this.m_parms.FindText;
        }

        private void InitSpread()
        {
            this.dataGrid_line.SetMjStyle(this.m_cfgGrid, this);

            //スタッフコンボボックス
            this.cmbColDataCreator.ItemsSource = DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);
            // Each audit combo column gets its own item list fetched from the employees table.
            this.cmbColDataUpdater.ItemsSource = DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);
            

        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The function keys act only without modifier keys: F2 clicks Add, F3 clicks Edit and
            // F5 clicks Query. Any other key combination passes through unhandled.
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        this.btnAdd.PerformClick();
                        e.Handled = true;
                    }
                    break;

                case Key.F3:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        this.btnEdit.PerformClick();
                        e.Handled = true;
                    }
                    break;

                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        this.btnQuery.PerformClick();
                        e.Handled = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// 初回フォーム表示後
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            //シートをリフレッシュ
            this.RefreshSheet(true);

            // The helper judges the first query against the parameters. CLOSE closes the window
            // and SELECTED selects at once. SHOW_ADDNEW tries an add, selects only if the add
            // reports success, and then closes either way. SHOW_DIALOG leaves the window open for
            // the user.
            var res = this.m_helper.FormShownCommon(m_parms);
            switch (res)
            {
                case BaseClasses.FindWindowHelper.FindResult.CLOSE:
                    this.Close();
                    break;

                case BaseClasses.FindWindowHelper.FindResult.SELECTED:
                    this.DataSelect();
                    break;

                case BaseClasses.FindWindowHelper.FindResult.SHOW_ADDNEW:
                    if (this.DataAdd() == true)
                    {
                        this.DataSelect();
                    }
                    this.Close();
                    break;

                case BaseClasses.FindWindowHelper.FindResult.SHOW_DIALOG:
                    break;
            }
        }

        /// <summary>
        /// The find-setup window is closed first. The form config and the grid layout are then
        /// saved.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            //ローカル変数の解放
            this.m_FindSetupWindow.Close();


            GMod.WindowClosingCommon(this, m_cfgForm);
            this.dataGrid_line.MjSaveLayout();

        }


        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {

            this.RefreshSheet();
        }

        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            this.DataSelect();
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            this.DataAdd();
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            // The grid's focused row handle identifies the row to edit.
            this.DataEdit(this.dataGrid_line.View.FocusedRowHandle);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            this.m_FindSetupWindow.ShowDialog(this.btnFindSetup, HorizontalAlignment.Center);
        }

        private void dataview_line_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            // Only a left-button double-click counts as a selection.
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }

            btnSelect.PerformClick();
        }

        private void dataGrid_line_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // The key press is marked handled before selecting, so Enter goes no further
                // through the grid's own handling.
                e.Handled = true;
                btnSelect.PerformClick();
            }
        }

        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.Key == Key.Return)
            {
                this.btnQuery.PerformClick();
                e.Handled = true;
            }
        }

        private bool DataSelect()
        {
            return this.m_helper.DataSelectCommon();
        }
        public DataRow GetResultRow()
        {
            return this.m_helper.GetResultRowCommon();
        }
        public DataTable GetResultTable()
        {
            return this.m_helper.SelectedDataTable;
        }

        public string GetResultCallType()
        {
            return this.m_helper.CallType;
        }
        
        /// <summary>
        /// The SELECT has no WHERE clause of its own. RefreshSheet and RefreshSheetRow both reuse
        /// it, so the column list stays identical for full refreshes and single-row refreshes.
        /// </summary>
        private String GetSqlSelect()
        {
            //SQL文字列作成
            String sql = " "
                       + " SELECT "
                       + "   a.code, "
                       + "   a.name, "
                       + "   a.remarks, "
                       + "   a.hidden, "
                       + "   a.data_created, "
                       + "   a.data_creator, "
                       + "   a.data_updated, "
                       + "   a.data_updater "
                       + " FROM makeline_m AS a"
                       + "";

            // The returned string starts with a space, and the hidden filter built in RefreshSheet
            // begins with " AND ", so the helper is the one that joins them.
            return sql;
        }
        private void RefreshSheet(bool _isFirstQuery = false)
        {

            // The condition string starts empty. With IsShowHiddenData set it stays empty, and
            // otherwise it becomes " AND a.hidden = 0".
            var where = String.Empty;

            // 論理削除
            if (!m_parms.IsShowHiddenData)
            {
                where += " AND a.hidden = 0";
            }

            // Besides the search text, the limit box and the first-query flag, the call passes
            // only fixed empty strings and false.
            this.m_helper.RefreshSheetCommon(GetSqlSelect(), 
                                             where,
                                             this.txtFind.Text ,
                                             this.searchLimitBox, 
                                             _isFirstQuery,
                                             "",
                                             false,
                                             "",
                                             "" );

        }
        private void RefreshSheetRow(String _code,SaveMode _savemode)
        {
            // This reloads one grid row by its code with the same SELECT, and the save mode is
            // passed through to the helper.
            this.m_helper.RefreshSheetRowCommon(GetSqlSelect(), _code, _savemode);
        }


        private bool DataAdd()
        {
            return true;
        }

        private bool DataEdit(Int32 _rowHandle)
        {
            return true;
        }

    }
}

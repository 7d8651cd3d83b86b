/*
 * Lookup window that lists shop code and name pairs from the code table, restricted to category 1
 * and to names starting with the text in txtFind, and hands the chosen row back through
 * IFindWindow. The constructor builds the options, table object, saved configs, search-setup
 * window and FindWindowHelper. Window_Loaded then registers the search fields and styles the grid.
 * ContentRendered runs the first query and lets the helper's result close the window, select at
 * once, or leave it open. Querying, row refresh, selection and result retrieval are all delegated
 * to m_helper, which keeps the selected data. A separate button fetches the remote shop list,
 * upserts it into the same table and re-queries.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
using MjLib;

namespace J3Main
{
    public partial class PlayAutoShopFindWindow : Window, IFindWindow
    {
        /// <summary>
        /// Caller options; never null after the constructor, because a missing or wrongly typed
        /// argument falls back to a default Params.
        /// </summary>
        private Params m_parms;
        /// <summary>
        /// Shared search logic bound to dataGrid1 and m_dbObject; the grid, the selection state and
        /// the results returned by the interface methods all pass through it.
        /// </summary>
        private FindWindowHelper m_helper;

        private MjWpfForms.FindSetupWindow m_FindSetupWindow;
        private PlayAutoKeyTable m_dbObject;
        private IConfigManager m_cfgForm, m_cfgGrid;

        /// <summary>
        /// Options supplied by callers; the base holds the find text and the multi-select flag read
        /// in InitSpread, and the two extra properties default to false and 0.
        /// </summary>
        public class Params : FindWindowParamsBase
        {
            public bool IsShowHiddenData { get; set; }
            public int Ocode { get; set; }

            public Params(string _findText = "")
                : base(_findText, "")
            {
                IsShowHiddenData = false;
                Ocode = 0;
            }
        }

        public PlayAutoShopFindWindow(object _parms)
        {
            InitializeComponent();

            // A null argument or one of another type is treated as no options instead of raising,
            // so the search starts with an empty find text.
            if (_parms == null || !(_parms is Params))
            {
                m_parms = new Params();
            }
            else
            {
                m_parms = (Params)_parms;
            }

            String thisName = this.GetType().Name;
            m_dbObject = new PlayAutoKeyTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(thisName);
            // The grid config is keyed by the form config's ID, so the form config has to be read
            // first.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // Search-setup settings are stored under the form ID plus a suffix, separate from the
            // form and grid layouts.
            m_FindSetupWindow = new MjWpfForms.FindSetupWindow(GVar.Db.DataBaseKind,
                GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));
            // The "a" passed here is the same table alias used in GetSqlSelect and in the
            // conditions built by RefreshSheet.
            m_helper = new FindWindowHelper(this, dataGrid1, J3Main.Properties.Resources.Str00792, m_dbObject, m_FindSetupWindow, m_cfgForm, "a");
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails, the window closes before any search field or grid
            // setup is done.
            if (!InitControls())
            {
                Close();
                return;
            }
        }

        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this);

            // Single-pick grid mode is applied only when the caller did not allow multi-select.
            if (!m_parms.IsAllowMultiSelect)
            {
                m_helper.InitOneSelectGrid();
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The first query runs after rendering with the first-query flag. Results other than
            // CLOSE and SELECTED fall through and leave the window open for the user.
            RefreshSheet(true);

            switch (m_helper.FormShownCommon(m_parms))
            {
                case FindWindowHelper.FindResult.CLOSE:
                    this.Close();
                    break;

                case FindWindowHelper.FindResult.SELECTED:
                    DataSelect();
                    break;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The search-setup window has this window as owner, so it is closed here before the
            // common close step and the grid layout save.
            m_FindSetupWindow.Close();

            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only a plain F5 refreshes; with Ctrl, Shift or Alt held, the key passes through.
            if (e.Key == Key.F5 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
                return;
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

        #region 조회조건관련
        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            m_FindSetupWindow.ShowDialog(btnFindSetup);
        }
        #endregion 조회조건관련

        #region memberChange 관련
        private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            // Only a left-button double-click selects, and it goes through btnSelect so the same
            // handler runs as for a click.
            if (e.ChangedButton != MouseButton.Left)
                return;

            ControlsUtil.PerformClick(btnSelect);
        }

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnSelect);
                e.Handled = true;
            }
        }

        #endregion memberChange 관련

        #region 내부처리함수
        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
                return;
            }
        }

        bool InitControls()
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
                return false;

            // Both searchable columns use starts-with and are registered before the last saved
            // setting is loaded, so that setting can apply to them.
            m_FindSetupWindow.AddN("site_code", "사이트코드", MjWpfForms.FindSetupWindow.OperatorType.StartsWith, true);
            m_FindSetupWindow.AddN("site_name", "사이트명", MjWpfForms.FindSetupWindow.OperatorType.StartsWith, true);
            m_FindSetupWindow.LoadRecentSetting();
            m_FindSetupWindow.Owner = this;


            // The caller's find text prefills the box, so the first query in ContentRendered is
            // filtered by it.
            this.txtFind.Text = m_parms.FindText;

            InitSpread();
            return true;
        }

        string GetSqlSelect()
        {
            string query = string.Empty;
            // RefreshSheet's conditions refer to the alias a, so it must stay on this table.
            query += " SELECT code, name FROM playauto_code as a ";
            return query;
        }

        /// <summary>
        /// Doubles each backslash and each single quote so the text can sit inside a quoted SQL
        /// literal; null becomes empty. Example: O'Ne\x becomes O''Ne\\x.
        /// </summary>
        static string EscapeSqlText(string _text)
        {
            if (_text == null)
                return string.Empty;
            return _text.Replace("\\", "\\\\").Replace("'", "''");
        }

        void RefreshSheet(bool _isFirstQuery = false)
        {
            String appendWhere = String.Empty;
            // Conditions begin with AND because the helper appends them to its own where clause.
            // Only category 1 is listed, the same category the update button writes. The typed
            // text becomes a prefix match: ab gives name like 'ab%', and an empty box gives like
            // '%', which lists every category 1 row.
            appendWhere += " AND a.cate_code=1 ";
            appendWhere += " AND a.name like '" + EscapeSqlText(txtFind.Text) + "%' ";
            m_helper.RefreshSheetCommon(GetSqlSelect(), appendWhere, txtFind.Text, null, _isFirstQuery);
        }

        void RefreshSheetRow(string _code, SaveMode _savemode)
        {
            // Re-reads a single row by code through the same select, so the grid can refresh just
            // that row.
            m_helper.RefreshSheetRowCommon(GetSqlSelect(), _code, _savemode);
        }

        bool DataSelect()
        {
            return m_helper.DataSelectCommon();
        }
        #endregion 내부처리함수

        #region 인터페이스 메서드 구현
        public System.Data.DataRow GetResultRow()
        {
            return m_helper.GetResultRowCommon();
        }
        public System.Data.DataTable GetResultTable()
        {
            return m_helper.SelectedDataTable;
        }

        public string GetResultCallType()
        {
            return m_helper.CallType;
        }
        #endregion 인터페이스 메서드 구현


        private void SaveWindowHandler(String _code, SaveMode _saveMode)
        {
            RefreshSheetRow(_code, SaveMode.ADDNEW);
        }

        private void btnUpdateShopList_Click(object sender, RoutedEventArgs e)
        {
            // Answering No leaves the table untouched.
            if (MsgBox.ShowYesNo("플레이오토 쇼핑몰 정보를 갱신하시겠습니까?", J3Main.Properties.Resources.Str01055) == MessageBoxResult.No)
                return;

            MjWpfForms.ProgressDialog oDlg = new MjWpfForms.ProgressDialog();
            try
            {
                DataTable dtShopList = ModPlayAuto20.Instance.PlayAutoShopList("true", "false", "false");
                oDlg.Show(Owner, "쇼핑몰정보 갱신중...", dtShopList.Rows.Count);
                foreach (DataRow dr in dtShopList.Rows)
                {
                    String shopCode = dr["shop_cd"].ToString();
                    String shopName = dr["shop_name"].ToString();
                    // Rows with an empty code or an empty name are skipped and do not advance the
                    // progress bar.
                    if (shopCode != string.Empty && shopName != string.Empty)
                    {
                        // Each shop is written as category 1 with a fixed remark. If the key
                        // already exists, only the name is overwritten, so repeated updates keep
                        // one row per key and leave its remark and category as they were.
                        String query = "INSERT INTO playauto_code (cate_code, code, name, remarks) " +
                                       string.Format("VALUES (1, '{0}', '{1}', '쇼핑몰') ", EscapeSqlText(shopCode), EscapeSqlText(shopName)) +
                                       "ON DUPLICATE KEY UPDATE name = VALUES(name)";
                        // An exception from the fetch or from any insert jumps to the catch. Rows
                        // written before it stay in the table, and the grid is not re-queried.
                        GVar.Db.ExecuteNonQuerySilent(query);
                        oDlg.Increase();
                    }
                }
                oDlg.Close();
                // Re-queries with the first-query flag so the new or renamed shops appear.
                RefreshSheet(true);
            }
            catch (Exception ex)
            {
                MsgBox.ShowExclamation("업데이트 중 오류 발생: " + ex.Message, "플레이오토");
                oDlg.Close();
                return;
            }

        }
        
    }
}

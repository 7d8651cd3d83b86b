/*
 * Runs a modal search window for account customers: it filters account_cust rows into a grid and
 * hands the chosen row back to the caller through the IFindWindow methods. The constructor reworks
 * the incoming search text and builds one FindWindowHelper, and every query, row refresh and
 * selection goes through it. On load the window registers the searchable columns with the
 * find-setup window. Once content is rendered, it runs a first query and lets the helper choose
 * between selecting, opening an add-new dialog or closing. Each query joins the base SELECT from
 * GetSqlSelect with WHERE fragments built from the Params options.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using DevExpress.Xpf.Grid;
using MjWpfControls;
using MjWpfForms;
using MjWpfForms.ZipCode;
using J3Main.BaseClasses;
using J3Main.Modules;
using J3Main.DbObject;
using MjLib;

namespace J3Main
{
    /// <summary>
    /// AcntCustomersFindWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class AcntCustomersFindWindow : Window, IFindWindow
    {
        /// <summary>
        /// Options the caller passes in; if the constructor gets null or any other type, a fresh
        /// Params with its defaults is used instead.
        /// </summary>
        public class Params : FindWindowParamsBase
        {
            public bool IsShowHiddenData { get; set; }
            public BizMode BizMode { get; set; }
            /// <summary>
            /// A value of zero or less means no filter on a.ocode; a positive value limits every
            /// query and is also handed to records created through DataAdd.
            /// </summary>
            public int Ocode { get; set; }

            public Params(string _findText = "")
                : base(_findText)
            {
                this.Ocode = 0;
                // With BOTH, RefreshSheet adds no biztype condition, so sales and purchase
                // accounts are both listed.
                this.BizMode = BizMode.BOTH;
            }
        }

        private Params m_parms = null;
        /// <summary>
        /// Runs the shared query, row refresh and selection work; all three result getters at the
        /// end read from it.
        /// </summary>
        private FindWindowHelper m_helper = null;
        /// <summary>
        /// Holds the searchable columns added in InitControls; it is a separate window and is
        /// closed in Window_Closing.
        /// </summary>
        private FindSetupWindow m_FindSetupWindow = null;
        private AccountCustTable m_dbObject = null;
        private IConfigManager m_cfgForm = null;
        private IConfigManager m_cfgGrid = null;

        public AcntCustomersFindWindow(object _parms)
        {
            InitializeComponent();

            if (_parms == null || (_parms is Params) == false)
            {
                this.m_parms = new Params();
            }
            else
            {
                this.m_parms = (Params)_parms;

                if (this.m_parms.FindText != string.Empty)
                {
                    // A five-character text that starts with 튜 and has a numeric remainder gets
                    // that first character replaced, so 튜1234 becomes XB1234. A six-character text
                    // that starts with ㅌㅊ and has a numeric remainder gets those two characters
                    // replaced by XC. Any other text is left as it is.
                    if (this.m_parms.FindText.StartsWith("튜") && this.m_parms.FindText.Length == 5 && DataVerify.IsNumeric(this.m_parms.FindText.Substring(1)) == true)
                        this.m_parms.FindText = "XB" + this.m_parms.FindText.Substring(1);
                    else if (this.m_parms.FindText.StartsWith("ㅌㅊ") && this.m_parms.FindText.Length == 6 && DataVerify.IsNumeric(this.m_parms.FindText.Substring(2)) == true)
                        this.m_parms.FindText = "XC" + this.m_parms.FindText.Substring(2);
                }
            }

            string _cfgFormId = this.GetType().Name;

            this.m_dbObject = new AccountCustTable(GVar.Db);

            this.m_cfgForm = GMod.GetUserConfig(_cfgFormId);
            // The grid configuration is looked up by the form configuration's ID, so the form
            // configuration must be read first.
            this.m_cfgGrid = GMod.GetUserGridConfig(this.m_cfgForm.GetID());

            // Find-setup settings are stored under the form ID with _FindSetup appended.
            this.m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(this.m_cfgForm.GetID() + "_FindSetup"));
            this.m_helper = new FindWindowHelper(this, dataGrid1, Properties.Resources.Str04554, m_dbObject, m_FindSetupWindow, m_cfgForm);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load setup or InitControls fails, the window closes at once.
            if (this.InitControls() == false)
            {
                this.Close();
                return;
            }
        }

        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid,
                        this,
                        MjDataGrid.MjDataGridStyle.VIEW,
                        MjDataGrid.CustomSummaryType.SUM);

            // The account-holder column is offered in the column chooser only when the Weblink
            // add-on is on, which is also the only case in which GetSqlSelect returns that column.
            if (GVar.ConfigDB.AddonWeblink)
                dataGrid1.Columns["cust_accountholder"].ShowInColumnChooser = true;
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The grid is filled before FormShownCommon picks the outcome, so the helper sees the
            // first query's rows.
            this.RefreshSheet(true);

            switch (m_helper.FormShownCommon(m_parms))
            {
                case FindWindowHelper.FindResult.SELECTED:
                    this.DataSelect();
                    break;
                // In the add-new case the window closes whether or not a record was added; the new
                // row is selected first only when DataAdd returns true.
                case FindWindowHelper.FindResult.SHOW_ADDNEW:
                    if (this.DataAdd())
                        this.DataSelect();
                    this.Close();
                    break;
                case FindWindowHelper.FindResult.CLOSE:
                    this.Close();
                    break;
            }
        }

        /// <summary>
        /// Opens the customer save dialog seeded with the current search text. It then looks up the
        /// account_cust code for the saved customer's ccode and refreshes that grid row. Returns
        /// false only when the dialog is not confirmed.
        /// </summary>
        private bool DataAdd()
        {
            CustomersSaveWindow _window = new CustomersSaveWindow(SaveMode.ADDNEW, true);

            //자식창이 먼저 닫히도록 하기위한 설정
            _window.Owner = this;

            _window.BizType = BizMode.BOTH;
            _window.Owner = this;
            _window.AddNewDefaultText = txtFind.Text; // 검색어 초기값 세팅.
            _window.CallerHandler = SaveWindowHandler;

            // Only a positive Ocode is passed on, the same rule RefreshSheet uses for its filter.
            if (m_parms.Ocode > 0)
                _window.Ocode = m_parms.Ocode;

            if (_window.ShowDialog() != true)
                return false;

            // 선택 데이터 Seq 가져오기
            string _code = _window.Code;
            string _acnt_code = "";
            int _ccode;
            // If the dialog's Code is empty or not an integer, or no account_cust row matches,
            // _acnt_code stays empty and RefreshSheetRow is still called with it.
            if (!string.IsNullOrEmpty(_code) && int.TryParse(_code, out _ccode))
            {
                string _sql = "";
                _sql = string.Format(@"SELECT a.code FROM account_cust AS a WHERE a.ccode = {0}", _ccode);

                DataTable _dt = GVar.Db.GetDataTable(_sql, true);
                if (_dt != null && _dt.Rows.Count > 0)
                {
                    // When several rows match the ccode, only the first one's code is used.
                    _acnt_code = _dt.Rows[0]["code"].ToString();
                }
            }
            this.RefreshSheetRow(_acnt_code, SaveMode.ADDNEW);
            return true;
        }

        /// <summary>
        /// Callback from the save dialog. A saved customer's row is refreshed only when its BizMode
        /// equals this window's BizMode exactly, so under the default BOTH only BOTH customers are
        /// refreshed this way.
        /// </summary>
        private void SaveWindowHandler(string _code, SaveMode _saveMode, BizMode _bizMode)
        {
            if (_bizMode == m_parms.BizMode)
            {
                RefreshSheetRow(_code, SaveMode.ADDNEW);
            }
        }


        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            m_FindSetupWindow.Close();

            GMod.WindowClosingCommon(this, m_cfgForm);

            // 그리드 레이아웃이 변경된 경우 스타일정보 백업하여 다음에 자동 레이아웃을 위해 자동 백업처리.
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    // Escape and F5 act only when no modifier key is held, and are then marked
                    // handled so they go no further.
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

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            this.RefreshSheet(false);
        }

        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            this.DataSelect();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            m_FindSetupWindow.ShowDialog(btnFindSetup, System.Windows.HorizontalAlignment.Center);
        }

        private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            // Only left-button double-clicks select a row.
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left)
                return;

            ControlsUtil.PerformClick(btnSelect);
        }

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                e.Handled = true; // must come first
                ControlsUtil.PerformClick(btnSelect);
            }
        }

        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        private bool InitControls()
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                return false;
            }

            searchLimitBox.Setting(this.m_cfgForm);

            // 그리드 초기화
            this.InitSpread();

            // Registers the searchable columns as field, caption and operator: the code must match
            // exactly, and the other fields match by prefix.
            m_FindSetupWindow.AddA("a.code", Properties.Resources.Str00270, FindSetupWindow.OperatorType.EQUAL);
            m_FindSetupWindow.AddA("a.co_name", Properties.Resources.Str00516, FindSetupWindow.OperatorType.StartsWith, true);
            m_FindSetupWindow.AddA("a.comp_sn", Properties.Resources.Str06874, FindSetupWindow.OperatorType.StartsWith);
            m_FindSetupWindow.AddA("a.ps_name", Properties.Resources.Str01156, FindSetupWindow.OperatorType.StartsWith);
            m_FindSetupWindow.AddA("c1.comp_name", Properties.Resources.Str00288, FindSetupWindow.OperatorType.StartsWith);
            if (GVar.ConfigDB.AddonWeblink)
            {
                m_FindSetupWindow.AddA("c.cust_accountholder", Properties.Resources.Str02349, FindSetupWindow.OperatorType.StartsWith, true);
            }

            // Recent settings are loaded after every column is registered, including the optional
            // Weblink column.
            m_FindSetupWindow.LoadRecentSetting();
            m_FindSetupWindow.Owner = this;

            // The search box shows the text as reworked by the constructor.
            txtFind.Text = m_parms.FindText;

            return true;
        }

        /// <summary>
        /// Builds the base query without any WHERE clause. The inner join on code_dictionary
        /// category 21 supplies the type name and drops accounts that have no matching type entry.
        /// The customers table is left-joined twice; the second join, made only with Weblink,
        /// supplies cust_accountholder only when ccode_type is 1.
        /// </summary>
        private string GetSqlSelect()
        {
            StringBuilder _sb1 = new StringBuilder();
            _sb1.Append("SELECT a.*, c21.name AS ccode_type_name");
            if (GVar.ConfigDB.AddonWeblink)
            {
                _sb1.Append(", c.cust_accountholder");
            }
            // IFNULL turns a missing customer name into an empty string instead of null.
            _sb1.Append(", IFNULL(c1.comp_name, '') AS comp_name");
            _sb1.Append(" FROM account_cust AS a");
            _sb1.AppendFormat(" INNER JOIN {0} c21 ON (a.ccode_type = c21.code AND c21.cate_code=21{1})", GMod.GetTransTable("code_dictionary"), GMod.GetTransWhr("c21"));
            _sb1.Append(" LEFT JOIN customers c1 ON (a.ccode = c1.code )");
            if (GVar.ConfigDB.AddonWeblink)
            {
                _sb1.Append(" LEFT JOIN customers AS c ON (a.ccode = c.code AND a.ccode_type = 1)");
            }
            return _sb1.ToString();
        }

        private void RefreshSheet(bool _isFirstQuery = false)
        {
            // Each fragment starts with AND. For example, Ocode 7 with hidden rows excluded and
            // BizMode BUY gives " AND a.ocode = 7 AND a.hidden = 0 AND a.biztype <> " followed by
            // the SALE value.
            string _appendWhere = string.Empty;
            if (m_parms.Ocode > 0)
            {
                _appendWhere += string.Format(" AND a.ocode = {0}", m_parms.Ocode);
            }
            if (!this.m_parms.IsShowHiddenData)
                _appendWhere += " AND a.hidden = 0";
            // BUY and SALE each exclude only the opposite type, so accounts of type BOTH appear
            // under either mode.
            if (m_parms.BizMode == BizMode.BUY)
                _appendWhere += string.Format(" AND a.biztype <> {0}", (int)BizMode.SALE); // 매출 거래처 제외
            else if (m_parms.BizMode == BizMode.SALE)
                _appendWhere += string.Format(" AND a.biztype <> {0}", (int)BizMode.BUY); // 매입 거래처 제외

            m_helper.RefreshSheetCommon(this.GetSqlSelect(), _appendWhere, txtFind.Text, searchLimitBox, _isFirstQuery);
        }

        private void RefreshSheetRow(string _code, SaveMode _savemode)
        {
            // Reuses the same base SELECT, so a refreshed row has the same columns as the full
            // query.
            m_helper.RefreshSheetRowCommon(this.GetSqlSelect(), _code, _savemode);
        }

        private bool DataSelect()
        {
            return m_helper.DataSelectCommon();
        }

        #region IFindWindow member

        /// <summary>
        /// Result getters return whatever the helper recorded during DataSelect.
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
        #endregion
    }
}

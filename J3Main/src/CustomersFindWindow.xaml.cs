/*
 * Runs a customer lookup dialog that queries the customers table, shows the rows in a grid and
 * hands the chosen rows back to the caller. The constructor reads the Params and builds a
 * FindWindowHelper, which does the querying, fills the grid and stores the selection.
 * Window_Loaded then fills the combos, grid columns and search fields, and ContentRendered runs
 * the first query and acts on the helper's first-show result. RefreshSheet builds a WHERE fragment
 * from Params, configuration flags and combo values, and GetSelectSql supplies the SELECT and
 * JOINs. Callers read the result through the GetResult methods after DialogResult is set. In
 * multi-select mode m_sCCodeList collects the selected codes, so a selection survives a re-query.
 */
using DevExpress.Xpf.Grid;
using FluentFTP.Helpers;
using CallaVel.BaseClasses;
using CallaVel.DbObject;
using CallaVel.Properties;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Input;
using J3Main;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;

namespace J3Main
{
    /// <summary>
    /// CustomersFindWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CustomersFindWindow : Window, IFindWindow
    {
        #region Member Variables
        /// <summary>
        /// Always a Params instance once the constructor has run. RefreshSheet, GetSelectSql and
        /// the selection methods read its flags.
        /// </summary>
        Params m_parms = null;
        /// <summary>
        /// Shared search engine for the window: it runs the grid queries, keeps the loaded table
        /// (m_dtTable) and the selection table (SelectedDataTable), and reports the first-show
        /// action.
        /// </summary>
        FindWindowHelper m_helper;
        /// <summary>
        /// Holds the searchable column list that InitControls registers. It is closed when this
        /// window closes.
        /// </summary>
        FindSetupWindow m_FindSetupWindow;
        private CustomersTable m_dbObject = null;
        /// <summary>
        /// Per-form user settings keyed by this class's name. Remembered search options, sort order
        /// and category choices are read from and written to this store.
        /// </summary>
        IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout settings, looked up by the form config's ID, so they are tied to m_cfgForm.
        /// </summary>
        IConfigManager m_cfgGrid;
        /// <summary>
        /// Created at the end of InitControls and closed in Window_ContentRendered once the first
        /// query has run. It is null outside that span.
        /// </summary>
        WaitDialog m_Wait = null;
        /// <summary>
        /// 체크박스 선택시 바인딩하기위한 리스트
        /// </summary>
        List<string> m_sCCodeList = null;
        #endregion
        #region 생성자
        /// <summary>
        /// Accepts an untyped argument so it can be created generically. Configuration objects are
        /// built before the helper because the helper constructor takes m_cfgForm and
        /// m_FindSetupWindow.
        /// </summary>
        public CustomersFindWindow(object _parms)
        {
            InitializeComponent();

            // A null or non-Params argument falls back to a default Params with empty find text,
            // so m_parms is never null afterwards.
            if (_parms == null || !(_parms is Params))
            {
                m_parms = new Params("");
            }
            else
            {
                m_parms = (Params)_parms;
            }
            var className = this.GetType().Name;
            m_dbObject = new CustomersTable(GVar.Db);

            // The grid config and the find-setup config derive their keys from this form config's
            // ID. The find-setup key is that ID followed by "_FindSetup".
            m_cfgForm = GMod.GetUserConfig(className);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));

            m_helper = new FindWindowHelper(this, dataGrid1, Properties.Resources.Str00705, m_dbObject, m_FindSetupWindow, m_cfgForm);

            // An extra title is appended in brackets, e.g. a title "X" with AddTitleName "Y"
            // becomes "X [Y]".
            if (m_parms.AddTitleName != "")
                Title += " [" + m_parms.AddTitleName + "]";

            GMod.WindowLoadedCommon(this, m_cfgForm);

            // The default style key of btnNameOrAlias is captured before the theme is applied. It
            // is then assigned to both that button and btnFindSetup, so after the switch both use
            // the key btnNameOrAlias had before it.
            if (m_parms.ThemeName != string.Empty)
            {
                object tmpKey = DevExpress.Xpf.Core.DefaultStyleKeyHelper.GetDefaultStyleKey(btnNameOrAlias);
                DevExpress.Xpf.Core.ThemeManager.SetThemeName(this, m_parms.ThemeName);
                DevExpress.Xpf.Core.DefaultStyleKeyHelper.SetDefaultStyleKey(btnNameOrAlias, tmpKey);
                DevExpress.Xpf.Core.DefaultStyleKeyHelper.SetDefaultStyleKey(btnFindSetup, tmpKey);
            }
        }
        #endregion
        #region WPF Events
        /// <summary>
        /// Controls are set up at load time, but the first query waits for ContentRendered, so the
        /// wait dialog created here can be shown first.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (InitControls() == false)
                Close();
        }
        /// <summary>
        /// 그리드 초기화
        /// </summary>
        private void InitSpread()
        {
            // Applies the stored grid layout before any column changes, so the headers and
            // visibility set below take effect on top of it.
            dataGrid1.SetMjStyle(m_cfgGrid, this);

            // A non-null m_sCCodeList is what marks multi-select mode. SetCCodeList and the
            // selection-count handlers return early when it is null.
            if (m_parms.IsAllowMultiSelect)
            {
                m_sCCodeList = new List<string>();
            }
            else
            {
                m_helper.InitOneSelectGrid();
                dpSelect.Visibility = Visibility.Collapsed;
            }

            // Formats the derived cur_bal column (see GetSelectSql) with the configured number of
            // amount decimals.
            dataGrid1.SetColumnTypeNumber("cur_bal", GVar.ConfigDB.OptAmtDecNum, false, false, true);

            // With that add-on enabled, non-admin users cannot see the created and updated
            // timestamp columns.
            if (GVar.ConfigDB.AddonToolSmart)
            {
                if (GVar.LoginUser.IsAdmin == false)
                {
                    this.dataGrid1.SetColumnHidden("data_created", true);
                    this.dataGrid1.SetColumnHidden("data_updated", true);
                }
            }

            // Sets the headers of extra columns 1 to 8 from configuration. If no name is stored,
            // the header is the resource text plus the index, e.g. index 3 gives that text
            // followed by "3".
            for (int i = 1; i <= 8; i++)
            {
                if (GVar.ConfigDB.GetValue("거래처추가항목명칭_" + i, "") != string.Empty)
                {
                    dataGrid1.Columns["user_define" + i].Header = GVar.ConfigDB.GetValue("거래처추가항목명칭_" + i, "");
                }
                else
                {
                    dataGrid1.Columns["user_define" + i].Header = Properties.Resources.Str01794 + i;
                }
            }

            // Without the Weblink add-on, extra columns 9 to 16 and the eight contact-name columns
            // are hidden and removed from the column chooser, so users cannot show them again.
            if (!GVar.ConfigDB.AddonWeblink)
            {
                //추가항목
                for (int i = 9; i <= 16; i++)
                {
                    dataGrid1.Columns.GetColumnByFieldName("user_define" + i).Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("user_define" + i).ShowInColumnChooser = false;
                }

                //거래처담당자
                for (int i = 1; i <= 8; i++)
                {
                    dataGrid1.Columns.GetColumnByFieldName("wlcharge_name" + i).Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("wlcharge_name" + i).ShowInColumnChooser = false;
                }
            }
            else
            {
                // With Weblink, columns 9 to 16 get the same naming rule as 1 to 8 and are forced
                // visible.
                for (int i = 9; i <= 16; i++)
                {
                    string strName = GVar.ConfigDB.GetValue("거래처추가항목명칭_" + i, "");
                    dataGrid1.Columns["user_define" + i].Header = strName != string.Empty ? strName : Properties.Resources.Str01794 + i;
                    dataGrid1.Columns["user_define" + i].Visible = true;
                }

                for (int i = 1; i <= 8; i++)
                {
                    // When no name is configured, the contact-name column defaults to the fixed
                    // prefix followed by the index.
                    string strName = GVar.ConfigDB.GetValue("거래처담당자명칭_" + i, "담당자" + i);
                    dataGrid1.Columns["wlcharge_name" + i].Header = strName;
                    dataGrid1.Columns["wlcharge_name" + i].Visible = true;
                }
            }


        }
        /// <summary>
        /// The first query passes true to mark the initial load. The helper's first-show result
        /// then decides whether the window closes, selects, adds or stays open.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            RefreshSheet(true);

            if (this.m_Wait != null)
            {
                this.m_Wait.Close();
                this.m_Wait = null;
            }

            // CLOSE closes the window, and SELECTED selects immediately. SHOW_ADDNEW opens the add
            // dialog, selects the new row on success, then closes. SHOW_OPTIONADDNEW returns a
            // placeholder row built from the find text.
            switch (m_helper.FormShownCommon(m_parms))
            {
                case FindWindowHelper.FindResult.CLOSE:
                    Close();
                    break;
                case FindWindowHelper.FindResult.SELECTED:
                    DataSelect();
                    break;
                case FindWindowHelper.FindResult.SHOW_ADDNEW:
                    // DataSelect already closes the window on success. The Close below also covers
                    // the case where the add is cancelled.
                    if (DataAdd() == true)
                        DataSelect();
                    Close();
                    break;
                case FindWindowHelper.FindResult.SHOW_OPTIONADDNEW:
                    DataSelectEmpty();
                    break;
                default:
                    if (m_parms.IsShortCutYn) {
                        this.txtFind.Focus();
                    }

                    // The find box is focused only when the default-cursor option is on and the
                    // stored cursor position is 0. bool.Parse throws if the stored flag is not
                    // "True" or "False".
                    if (bool.Parse(this.m_cfgForm.GetValue("기본커서사용여부", false.ToString())) && GMod.ConvertToInt(this.m_cfgForm.GetValue("기본커서위치", "0")) == 0)
                    {
                        this.txtFind.Focus();
                    }

                    break;
            }
        }
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The find-setup window is closed explicitly before the common save routine, then the
            // grid layout is saved.
            m_FindSetupWindow.Close();
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();
        }
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2, F3 and F5 act as add, edit and query only when no modifier key is held.
            // Otherwise the key passes through unhandled.
            switch (e.Key)
            {
                case Key.F2:
                    if(e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnAdd);
                        e.Handled = true;
                    }
                    break;
                case Key.F3:
                    if(e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnEdit);
                        e.Handled = true;
                    }
                    break;
                case Key.F5:
                    if(e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;
            }
        }
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // Stores the current grid selection before re-querying, so multi-select picks are not
            // lost when the grid reloads. RefreshSheet calls this again, and the IndexOf check
            // prevents duplicate codes.
            SetCCodeList();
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
            // Edits the focused row, not the selection. DataEdit shows a message if that row has
            // no key.
            DataEdit(dataGrid1.View.FocusedRowHandle);
        }
        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            m_FindSetupWindow.ShowDialog(btnFindSetup);
        }
        private void btnNameOrAlias_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(CallaVel.Properties.Resources.Str09147, GMod.GetApplicationProductName());
        }
        private void cmbCustCateCode_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // A change with no removed item is the initial assignment during filling, so it skips
            // both saving and re-querying.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // Only for these two database users, and only when the remember-last-category option
            // is on, is the chosen category stored. A null selection writes back the stored value,
            // which defaults to "-1".
            if (GVar.Db.DbUser.Equals("demo_user1") || GVar.Db.DbUser.Equals("demo_user2"))
            {
                if (bool.Parse(m_cfgForm.GetValue("거래처최종검색분류저장", "False")))
                {
                    if (cmbCustCateCode.SelectedValue != null)
                    {
                        m_cfgForm.SetValue("거래처검색_분류변경", this.cmbCustCateCode.SelectedValue.ToString());
                    }
                    else
                    {
                        m_cfgForm.SetValue("거래처검색_분류변경", m_cfgForm.GetValue("거래처검색_분류변경", "-1"));
                    }
                }
            }

            // Every real category change re-runs the query through the query button, which also
            // stores the multi-select codes first.
            ControlsUtil.PerformClick(this.btnQuery);
        }

        private void cmbCustCateCode2_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Same rule as the first category combo, applied to the second category and its own
            // stored key.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            if (GVar.Db.DbUser.Equals("demo_user1") || GVar.Db.DbUser.Equals("demo_user2"))
            {
                if (bool.Parse(m_cfgForm.GetValue("거래처최종검색분류저장", "False")))
                {
                    if (cmbCustCate2Code.SelectedValue != null)
                    {
                        m_cfgForm.SetValue("거래처검색_분류2변경", this.cmbCustCate2Code.SelectedValue.ToString());
                    }
                    else
                    {
                        m_cfgForm.SetValue("거래처검색_분류2변경", m_cfgForm.GetValue("거래처검색_분류2변경", "-1"));
                    }
                }
            }

            ControlsUtil.PerformClick(this.btnQuery);
        }

        private void cmbCustCateCode3_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Same rule as the first category combo, applied to the third category and its own
            // stored key.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            if (GVar.Db.DbUser.Equals("demo_user1") || GVar.Db.DbUser.Equals("demo_user2"))
            {
                if (bool.Parse(m_cfgForm.GetValue("거래처최종검색분류저장", "False")))
                {
                    if (cmbCustCate3Code.SelectedValue != null)
                    {
                        m_cfgForm.SetValue("거래처검색_분류3변경", this.cmbCustCate3Code.SelectedValue.ToString());
                    }
                    else
                    {
                        m_cfgForm.SetValue("거래처검색_분류3변경", m_cfgForm.GetValue("거래처검색_분류3변경", "-1"));
                    }
                }
            }

            ControlsUtil.PerformClick(this.btnQuery);
        }
        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Only a left-button double-click selects, so other buttons do not close the dialog.
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left)
                return;

            ControlsUtil.PerformClick(btnSelect);
        }
        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter selects. Up and Down wrap around: with 5 visible rows, Down on handle 4 moves
            // to the first row and Up on handle 0 moves to the last.
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnSelect);
                e.Handled = true;
            }
            else if (e.Key == Key.Up)
            {
                if (dataGrid1.View.FocusedRowHandle == 0)
                {
                    dataGrid1.View.MoveLastRow();
                }
                else
                {
                    dataGrid1.View.MovePrevRow();
                }
                e.Handled = true;
            }
            else if (e.Key == Key.Down)
            {
                if (dataGrid1.View.FocusedRowHandle == dataGrid1.VisibleRowCount - 1)
                {
                    dataGrid1.View.MoveFirstRow();
                }
                else
                {
                    dataGrid1.View.MoveNextRow();
                }
                e.Handled = true;
            }
        }
        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the find box runs the query instead of selecting.
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// 화면 콘트롤 초기화
        /// </summary>
        private bool InitControls()
        {
            // The three category combos are filled when categories are in use. Stored selections
            // are preselected only for the two listed database users with the remember option on.
            // Otherwise nothing is preselected.
            if (m_parms.IsUseCustomerCategory)
            {
                if (GVar.Db.DbUser.Equals("demo_user1") || GVar.Db.DbUser.Equals("demo_user2"))
                {
                    if (bool.Parse(m_cfgForm.GetValue("거래처최종검색분류저장", "False")) == true)
                    {
                        FillComboBoxUtil.Fill(cmbCustCateCode, CustomerCategoryTable.GetFillComboBoxData("customer_category"), Properties.Resources.Str01661, m_cfgForm.GetValue("거래처검색_분류변경", "-1"));
                        FillComboBoxUtil.Fill(cmbCustCate2Code, CustomerCategoryTable.GetFillComboBoxData("customer_category2"), Properties.Resources.Str01663, m_cfgForm.GetValue("거래처검색_분류2변경", "-1"));
                        FillComboBoxUtil.Fill(cmbCustCate3Code, CustomerCategoryTable.GetFillComboBoxData("customer_category3"), Properties.Resources.Str01664, m_cfgForm.GetValue("거래처검색_분류3변경", "-1"));
                    }
                    else
                    {
                        FillComboBoxUtil.Fill(cmbCustCateCode, CustomerCategoryTable.GetFillComboBoxData("customer_category"), Properties.Resources.Str01661, null);
                        FillComboBoxUtil.Fill(cmbCustCate2Code, CustomerCategoryTable.GetFillComboBoxData("customer_category2"), Properties.Resources.Str01663, null);
                        FillComboBoxUtil.Fill(cmbCustCate3Code, CustomerCategoryTable.GetFillComboBoxData("customer_category3"), Properties.Resources.Str01664, null);
                    }
                }
                else
                {
                    FillComboBoxUtil.Fill(cmbCustCateCode, CustomerCategoryTable.GetFillComboBoxData("customer_category"), Properties.Resources.Str01661, null);
                    FillComboBoxUtil.Fill(cmbCustCate2Code, CustomerCategoryTable.GetFillComboBoxData("customer_category2"), Properties.Resources.Str01663, null);
                    FillComboBoxUtil.Fill(cmbCustCate3Code, CustomerCategoryTable.GetFillComboBoxData("customer_category3"), Properties.Resources.Str01664, null);
                }
            }
            else
            {
                // Hiding the panel is enough, because RefreshSheet adds category filters only when
                // IsUseCustomerCategory is true.
                pnlCustCateCode.Visibility = Visibility.Collapsed;
            }

            searchLimitBox.Setting(m_cfgForm);
            // bool.Parse requires the stored value to be "True" or "False", and the default
            // written here is false.ToString().
            chkViewCName.IsChecked = bool.Parse(m_cfgForm.GetValue("거래처검색_상호명보기", false.ToString()));
            // The grid is set up after the combos and the search limit, but before the search
            // fields are registered.
            InitSpread();

            // Registers the searchable columns with their labels and comparison operators. Code
            // and extra-field columns compare with EQUAL, and text columns use LIKE.
            m_FindSetupWindow.AddA("a.code1", Properties.Resources.Str00270, FindSetupWindow.OperatorType.EQUAL, true); //코드1
            m_FindSetupWindow.AddA("a.code2", Properties.Resources.Str00085, FindSetupWindow.OperatorType.EQUAL, true); //코드2
            m_FindSetupWindow.AddA("a.comp_name", Properties.Resources.Str03200, FindSetupWindow.OperatorType.LIKE, true); //상호명
            m_FindSetupWindow.AddA("a.comp_alias", Properties.Resources.Str01636, FindSetupWindow.OperatorType.LIKE, true); //약칭
            m_FindSetupWindow.AddA("a.ceo_name", Properties.Resources.Str01156, FindSetupWindow.OperatorType.LIKE); //대표자명
            m_FindSetupWindow.AddA("e.name", Properties.Resources.Str01665, FindSetupWindow.OperatorType.LIKE); //거래처담당1
            m_FindSetupWindow.AddA("f.name", Properties.Resources.Str01666, FindSetupWindow.OperatorType.LIKE); //거래처담당2
            m_FindSetupWindow.AddA("a.telno", Properties.Resources.Str00185, FindSetupWindow.OperatorType.LIKE); //전화번호
            m_FindSetupWindow.AddA("a.hpno", Properties.Resources.Str00294, FindSetupWindow.OperatorType.LIKE); //핸드폰번호
            m_FindSetupWindow.AddA("a.faxno", Properties.Resources.Str00189, FindSetupWindow.OperatorType.LIKE); //팩스번호
            m_FindSetupWindow.AddA("a.comp_sn", Properties.Resources.Str00295, FindSetupWindow.OperatorType.LIKE); //사업자번호
            m_FindSetupWindow.AddA("a.addr_m", Properties.Resources.Str00770, FindSetupWindow.OperatorType.LIKE); //주소지
            m_FindSetupWindow.AddA("a.addr_d", Properties.Resources.Str00762, FindSetupWindow.OperatorType.LIKE); //나머지주소
            m_FindSetupWindow.AddA("a.remarks", Properties.Resources.Str00126, FindSetupWindow.OperatorType.LIKE); //비고
            m_FindSetupWindow.AddA("a.memo", Properties.Resources.Str00034, FindSetupWindow.OperatorType.LIKE); //메모
            m_FindSetupWindow.AddA("a.cust_accountholder", Properties.Resources.Str01520, FindSetupWindow.OperatorType.LIKE); //담당자명

            // Labels for extra fields 1 to 8 follow the same rule as the grid headers, so the
            // search list and the grid show matching names.
            for (int i = 1; i <= 8; i++)
            {
                string strName = GVar.ConfigDB.GetValue("거래처추가항목명칭_" + i, "");
                if (strName != string.Empty)
                {
                    m_FindSetupWindow.AddA("a.user_define" + i, strName, FindSetupWindow.OperatorType.EQUAL, true); //추가항목
                }
                else
                {
                    m_FindSetupWindow.AddA("a.user_define" + i, Properties.Resources.Str01794 + i, FindSetupWindow.OperatorType.EQUAL, true); //추가항목
                }
            }

            // Extra fields 9 to 16 are searchable only with Weblink, matching the columns
            // InitSpread makes visible.
            if (GVar.ConfigDB.AddonWeblink)
            {
                for (int i = 9; i <= 16; i++)
                {
                    string strName = GVar.ConfigDB.GetValue("거래처추가항목명칭_" + i, "");
                    if (strName != string.Empty)
                    {
                        m_FindSetupWindow.AddA("a.user_define" + i, strName, FindSetupWindow.OperatorType.EQUAL, true); //추가항목
                    }
                    else
                    {
                        m_FindSetupWindow.AddA("a.user_define" + i, Properties.Resources.Str01794 + i, FindSetupWindow.OperatorType.EQUAL, true); //추가항목
                    }
                }
            }

            // The recent search setting is loaded only after every field is registered, so the
            // saved choices can match fields that exist.
            m_FindSetupWindow.LoadRecentSetting();

            m_FindSetupWindow.Owner = this;

            // Pre-fills the search text from the caller. The first query in ContentRendered uses
            // it.
            txtFind.Text = m_parms.FindText;
            //대기화면 조정
            this.m_Wait = new WaitDialog(this, CallaVel.Properties.Resources.Str05109);

            // The keys 0 to 3 match the SelectedIndex branches in RefreshSheet: code1 order, name
            // order, code2 order and category order.
            List<KeyValuePair<int, string>> list = new List<KeyValuePair<int, string>>();
            list.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00909)); //코드1,2
            list.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str03448)); //상호
            list.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str00901)); //코드2,1
            list.Add(new KeyValuePair<int, string>(3, Properties.Resources.Str01661)); //분류
            cmbOrderBY.ItemsSource = list;
            // int.Parse of the stored index throws on a non-numeric value. A value outside 0 to 3
            // does not match a list item.
            cmbOrderBY.SelectedIndex = int.Parse(m_cfgForm.GetValue("거래처검색_정렬구분", "0"));

            return true;
        }
        /// <summary>
        /// Builds the WHERE fragment as a chain of " AND ..." clauses appended to a caller-supplied
        /// base condition. The fragment, sort order and any contact-phone extra clause then go to
        /// the helper.
        /// </summary>
        private void RefreshSheet(bool _isFirstQuery = false)
        {
            SetCCodeList();

            string strWhere = "";

            // iCustType 1 keeps domestic rows, and 2 keeps foreign ones. Any other value, such as
            // the default 0, adds no filter.
            if (GVar.ConfigDB.AddonAllalor)
            {
                if (m_parms.iCustType == 1)  //거래처
                {
                    strWhere += " AND a.foreign_allalor = 0";
                }
                else if (m_parms.iCustType == 2) //해외거래처
                {
                    strWhere += " AND a.foreign_allalor = 1";
                }
            }

            //숨김
            if (m_parms.IsShowHiddenData == false)
                strWhere += " AND a.hidden = 0";

            // IsOnlyBizeModeBoth restricts results to BOTH. Otherwise BUY excludes SALE-only rows
            // and SALE excludes BUY-only rows, so BOTH rows always pass. BizMode BOTH adds no
            // filter.
            if (m_parms.IsOnlyBizeModeBoth)
            {
                //거래구분
                strWhere += string.Format(" AND a.biztype = {0}", (int)BizMode.BOTH);
            }
            else
            {
                // BizMode BUY keeps every row whose biztype is not SALE.
                if (m_parms.BizMode == BizMode.BUY)
                {
                    strWhere += string.Format(" AND a.biztype <> {0}", (int)BizMode.SALE);
                }
                else if (m_parms.BizMode == BizMode.SALE)
                {
                    strWhere += string.Format(" AND a.biztype <> {0}", (int)BizMode.BUY);
                }
            }

            //발주자탐색은 거래처 조회시 발주자 조회
            if (m_parms.IsPlayAutoYn == false) {

                // Ocode 0 limits results to the login user's office plus shared customers, and a
                // positive Ocode uses that office. A negative value adds no office filter.
                if (m_parms.Ocode == 0 ) {
                    strWhere += string.Format(" AND (a.ocode = {0} OR a.custshare = true)", GVar.LoginUser.OfficeCode);
                }
                else if (m_parms.Ocode > 0)
                {
                    strWhere += string.Format(" AND (a.ocode = {0} OR a.custshare = true)", m_parms.Ocode);
                }
            }

            //고객분류 1
            if (m_parms.IsUseCustomerCategory && cmbCustCateCode.SelectedIndex > 0)
                strWhere += string.Format(" AND a.cust_cate_code = {0}", cmbCustCateCode.SelectedValue);
            //고객분류 2
            if (m_parms.IsUseCustomerCategory && cmbCustCate2Code.SelectedIndex > 0)
                strWhere += string.Format(" AND a.cust_cate2_code = {0}", cmbCustCate2Code.SelectedValue);
            //고객분류 3
            if (m_parms.IsUseCustomerCategory && cmbCustCate3Code.SelectedIndex > 0)
                strWhere += string.Format(" AND a.cust_cate3_code = {0}", cmbCustCate3Code.SelectedValue);

            // Both ID flags together match a row that has either ID. A single flag requires only
            // its own ID to be non-empty.
            if (m_parms.IsCheckQuickorderID && m_parms.IsCheckOrdLoginID)
            {
                strWhere += string.Format(" AND (a.quickorder_id <> '' OR a.login_id <> '')");
            }
            else if (m_parms.IsCheckQuickorderID)
            {
                strWhere += string.Format(" AND a.quickorder_id <> ''");
            }
            else if (m_parms.IsCheckOrdLoginID)
            {
                strWhere += string.Format(" AND a.login_id <> ''");
            }

            // Only made-type rows are kept, and only when both the add-on and the caller flag are
            // set. RefreshSheetRow applies the same rule.
            if (GVar.ConfigDB.AddonJejoPro && m_parms.IsMakeTypeOnlyYn)
            {
                strWhere += " AND a.maketype = 1";
            }

            // When CustomExtra1 equals this specific value, results are filtered by user_define8
            // equal to CustomExtra2.
            if (m_parms.CustomExtra1 == "C14596")
            {
                strWhere += string.Format(" AND a.user_define8 = '{0}'", GVar.Db.AddSlashes(m_parms.CustomExtra2));
            }

            // With that add-on enabled, users without the total-customer right see only the
            // customers they are assigned to. Otherwise the named view permission decides, and a
            // user lacking it sees rows where they are the first or second assignee.
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                if (!GVar.Auth.IsEnabledTotalCustomerYn)
                {
                    strWhere += string.Format(" AND a.charge_code = {0}", GVar.LoginUser.UserCode);
                }
            }
            else
            {
                if (!GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE))
                {
                    strWhere += string.Format(" AND (a.charge_code = {0}", GVar.LoginUser.UserCode);
                    strWhere += string.Format(" OR a.charge_code2 = {0})", GVar.LoginUser.UserCode);                    
                }
            }

            //거래처 복사에서 조회 시 동일한 거래구분 조회되도록 수정
            if (m_parms.IsCopyCustomer)
                strWhere += string.Format(" AND a.biztype = {0}", (int)m_parms.BizMode);

            //거래처코드통합대상
            if (GVar.ConfigDB.AddonRenlevik && !string.IsNullOrEmpty(m_parms.RenlevikCcode))
            {
                //코드통합완료된데이터
                strWhere += string.Format(" AND a.code <> '{0}'", GVar.Db.AddSlashes(m_parms.RenlevikCcode));
                // Together with the code exclusion above, results are limited to rows whose
                // bcnccode is set.
                strWhere += string.Format(" AND a.bcnccode <> ''");
            }

            //공유거래처검색
            if (GVar.ConfigDB.AddonCustShare && m_parms.IsOnlyCustShare)
            {
                // Shared-only search, applied only when both the add-on and the caller flag are
                // set.
                strWhere += string.Format(" AND a.custshare = 1");
            }

            //정렬방식
            string strOrderby = string.Empty;
            // Index 0 sorts by code1, 1 by name, and 2 by code2 then code1. Any other index,
            // including 3 and -1, falls to category order.
            if (cmbOrderBY.SelectedIndex == 0)
            {
                strOrderby = " a.code1, a.comp_alias, a.comp_name";
            }
            else if (cmbOrderBY.SelectedIndex == 1)
            {
                strOrderby = " a.comp_alias, a.comp_name, a.code";
            }
            else if (cmbOrderBY.SelectedIndex == 2)
            {
                strOrderby = " a.code2, a.code1, a.comp_alias, a.comp_name";
            }
            else
            {
                strOrderby = " a.cust_cate_code, a.code1";
            }

            // Holds an extra OR clause handed to the helper. It stays empty unless the Weblink
            // phone lookup finds matches.
            string cCodeextra = string.Empty;

            if (GVar.ConfigDB.AddonWeblink)
            {
                string strSql = string.Empty;
                // With Weblink, the search text is also matched against contact phone and mobile
                // numbers. The matching customer codes are joined into one list, e.g. codes 5 and
                // 9 give " OR (a.code in (5,9))", so those customers appear even if the main
                // search misses them.
                if (txtFind.Text != string.Empty)
                {
                    strSql = "SELECT a.code FROM customers AS a INNER JOIN customer_contact AS ct ON a.code = ct.ccode";
                    strSql += " WHERE ct.telno LIKE '%" + GVar.Db.AddSlashes(txtFind.Text) + "%' OR ct.hpno LIKE '%" + GVar.Db.AddSlashes(txtFind.Text) + "%'";
                    strSql += " GROUP BY a.code";

                    
                    // Rows are only read when the table is non-null and has rows, so a missing
                    // result leaves cCodeextra empty.
                    DataTable contactInfo = GVar.Db.GetDataTable(strSql, true);

                    if (contactInfo != null && contactInfo.Rows.Count > 0)
                    {
                        foreach (DataRow row in contactInfo.Rows)
                        {
                            if (cCodeextra != string.Empty)
                            {
                                cCodeextra += ",";
                            }
                            cCodeextra += row["code"]?.ToString();
                        }
                    }

                    if (cCodeextra != string.Empty)
                    {
                        cCodeextra = " OR (a.code in (" + cCodeextra + "))";
                    }
                }
            }

            //검색시공백무시
            bool isSpaceCutYn = bool.Parse(m_cfgForm.GetValue("검색시공백무시", "False"));
            
            // strWhere is passed twice: once inside GetSelectSql, where it is used only by the
            // no-trade-exclusion subqueries, and once directly for the helper's outer filtering.
            // The find text, search limit, sort order, phone clause and the stored multi-select
            // codes go along with it.
            m_helper.RefreshSheetCommon(GetSelectSql(strWhere), strWhere, txtFind.Text, searchLimitBox, _isFirstQuery, strOrderby, false, cCodeextra, "a.code", m_sCCodeList, chkSelectedOnly.IsChecked.Value, isSpaceCutYn, false, GVar.ConfigDB.OptSearchSpaceCut, true);

        }
        /// <summary>
        /// Reloads one customer row by code after an add or edit, so the whole grid need not be
        /// re-queried. The made-type rule is applied here too.
        /// </summary>
        private void RefreshSheetRow(string _code, SaveMode _savemode)
        {
            string extraText = string.Empty;
            if (GVar.ConfigDB.AddonJejoPro && m_parms.IsMakeTypeOnlyYn)
            {
                extraText = " AND a.maketype = 1";
            }
            m_helper.RefreshSheetRowCommon(GetSelectSql(""), _code, _savemode, "", false, false, false, 1, extraText);
        }
        /// <summary>
        /// Returns the SELECT, FROM and JOINs without a WHERE. The where argument is used only
        /// inside the subqueries built when no-trade exclusion is on.
        /// </summary>
        private string GetSelectSql(string where = "")
        {
            //기초쿼리
            string strSql = string.Empty;
            strSql += "SELECT ";
            strSql += " a.*";
            strSql += ", b.name AS cust_cate_name";
            strSql += ", c.name AS cust_cate2_name";
            strSql += ", d.name AS cust_cate3_name";
            strSql += ", e.name AS charge_name";
            strSql += ", f.name AS charge2_name ";
            strSql += ", IF(a.limit_amt_off_yn = 1, 'O', 'X') AS limit_amt_off_yn_nm ";

            //#웹링크
            if (GVar.ConfigDB.AddonWeblink)
            {
                strSql += ", wc1.name AS wlcharge_name1, wc2.name AS wlcharge_name2, wc3.name AS wlcharge_name3, wc4.name AS wlcharge_name4";
                strSql += ", wc5.name AS wlcharge_name5, wc6.name AS wlcharge_name6, wc7.name AS wlcharge_name7, wc8.name AS wlcharge_name8";
            }

            // cur_bal depends on BizMode: BUY shows arrears, SALE shows receivables, and BOTH
            // shows receivables minus arrears. For example, 500 receivable and 200 arrear give
            // 300.
            switch (m_parms.BizMode)
            {
                case BizMode.BUY:
                    strSql += ", a.cur_arrear";
                    break;
                case BizMode.SALE:
                    strSql += ", a.cur_recvbl";
                    break;
                case BizMode.BOTH:
                    strSql += ", a.cur_recvbl - cur_arrear";
                    break;
            }
            strSql += " AS cur_bal ";


            //만약 무거래업체 제외 옵션이 켜져있을 경우.
            if (!bool.Parse(this.m_cfgForm.GetValue("무거래업체검색제외", "False")))
            {
                // With no-trade exclusion off, the customers table is used directly.
                strSql += " FROM customers AS a ";
            }
            else
            {
                string startDate = string.Empty;

                // The stored period picks the look-back window: 0 is 1 month, 1 is 3 months, 2 is
                // 6 months, 3 is 1 year and 4 is 2 years. Any other value uses 1 year.
                switch (GMod.ConvertToInt(this.m_cfgForm.GetValue("무거래업체검색제외_기간", "0")))
                {
                    case 0:
                        startDate = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd");
                        break;
                    case 1:
                        startDate = DateTime.Now.AddMonths(-3).ToString("yyyy-MM-dd");
                        break;
                    case 2:
                        startDate = DateTime.Now.AddMonths(-6).ToString("yyyy-MM-dd");
                        break;
                    case 3:
                        startDate = DateTime.Now.AddYears(-1).ToString("yyyy-MM-dd");
                        break;
                    case 4:
                        startDate = DateTime.Now.AddYears(-2).ToString("yyyy-MM-dd");
                        break;
                    default:
                        startDate = DateTime.Now.AddYears(-1).ToString("yyyy-MM-dd");
                        break;
                }

                // The derived table keeps only customers that have a sale, sale order, purchase or
                // purchase order in the login office since startDate. Each branch applies the same
                // where fragment, and UNION DISTINCT removes customers found in several branches.
                // The result is aliased "a" again so the joins and filters below still work.
                strSql += " FROM (";
                strSql += " SELECT a.*";
                strSql += " FROM customers AS a";
                strSql += string.Format(" LEFT JOIN(SELECT midx, ccode FROM sale_m WHERE dealdate >= '{0}' AND ocode = {1} GROUP BY ccode) AS s ON a.code = s.ccode", startDate, GVar.LoginUser.OfficeCode);
                strSql += string.Format(" WHERE s.midx IS not NULL {0}", where);
                strSql += " GROUP BY a.code";
                strSql += " UNION DISTINCT";

                strSql += " SELECT a.*";
                strSql += " FROM customers AS a";
                strSql += string.Format(" LEFT JOIN(SELECT midx, ccode FROM sale_ord_m WHERE orddate >= '{0}' AND ocode = {1} GROUP BY ccode) AS so ON so.ccode = a.code", startDate, GVar.LoginUser.OfficeCode);
                strSql += string.Format(" WHERE so.midx IS NOT NULL {0}", where);
                strSql += " GROUP BY a.code";
                strSql += " UNION DISTINCT";

                strSql += " SELECT a.*";
                strSql += " FROM customers AS a";
                strSql += string.Format(" LEFT JOIN(SELECT midx, ccode FROM buy_m WHERE dealdate >= '{0}' AND ocode = {1} GROUP BY ccode) AS b ON a.code = b.ccode", startDate, GVar.LoginUser.OfficeCode);
                strSql += string.Format(" WHERE b.midx IS not NULL {0}", where);
                strSql += " GROUP BY a.code";
                strSql += " UNION DISTINCT";

                strSql += " SELECT a.*";
                strSql += " FROM customers AS a";
                strSql += string.Format(" LEFT JOIN(SELECT midx, ccode FROM buy_ord_m WHERE orddate >= '{0}' AND ocode = {1} GROUP BY ccode) AS bo ON bo.ccode = a.code", startDate, GVar.LoginUser.OfficeCode);
                strSql += string.Format(" WHERE bo.midx IS NOT NULL {0}", where);
                strSql += " GROUP BY a.code";
                strSql += " ORDER BY code) AS a ";
            }

            // These are inner joins, so a customer whose category codes or charge codes have no
            // matching row is left out of every result.
            strSql += " INNER JOIN customer_category AS b ON a.cust_cate_code = b.code ";
            strSql += " INNER JOIN customer_category2 AS c ON a.cust_cate2_code = c.code ";
            strSql += " INNER JOIN customer_category3 AS d ON a.cust_cate3_code = d.code ";
            strSql += " INNER JOIN employees AS e ON a.charge_code = e.code ";
            strSql += " INNER JOIN employees AS f ON a.charge_code2 = f.code ";

            //#웹링크
            if (GVar.ConfigDB.AddonWeblink)
            {
                // With Weblink, all eight contact employees are also inner-joined, so each
                // wlcharge code must match an employee row for the customer to appear.
                strSql += " INNER JOIN employees AS wc1 ON a.wlcharge_code1 = wc1.code ";
                strSql += " INNER JOIN employees AS wc2 ON a.wlcharge_code2 = wc2.code ";
                strSql += " INNER JOIN employees AS wc3 ON a.wlcharge_code3 = wc3.code ";
                strSql += " INNER JOIN employees AS wc4 ON a.wlcharge_code4 = wc4.code ";
                strSql += " INNER JOIN employees AS wc5 ON a.wlcharge_code5 = wc5.code ";
                strSql += " INNER JOIN employees AS wc6 ON a.wlcharge_code6 = wc6.code ";
                strSql += " INNER JOIN employees AS wc7 ON a.wlcharge_code7 = wc7.code ";
                strSql += " INNER JOIN employees AS wc8 ON a.wlcharge_code8 = wc8.code ";
            }

            return strSql;
        }
        /// <summary>
        /// 윈도우 결과: 선택된 항목의 행(Row)<br />
        /// SelectedDataTable.Rows[0] 으로 액세스
        /// </summary>
        public DataRow GetResultRow()
        {
            // Returns the selected row as the helper reports it. This is meaningful only after a
            // selection has set DialogResult.
            return m_helper.GetResultRowCommon();
        }
        /// <summary>
        /// 윈도우 결과: 선택된 항목의 데이터테이블<br />
        /// SelectedDataTable.Rows[0] 으로 액세스
        /// </summary>
        public DataTable GetResultTable()
        {
            // The full selection table, which holds several rows in multi-select mode.
            return m_helper.SelectedDataTable;
        }
        /// <summary>
        /// 윈도우 결과: 선택된 파라미터 CallType
        /// </summary>
        public string GetResultCallType()
        {
            // Returns the call type that the helper holds.
            return m_helper.CallType;
        }
        /// <summary>
        /// In single-select mode the helper does the work. In multi-select mode the current grid
        /// selection and the stored codes are combined into SelectedDataTable, then the dialog
        /// closes with true.
        /// </summary>
        private bool DataSelect()
        {
            if (!m_parms.IsAllowMultiSelect)
                return m_helper.DataSelectCommon();

            // With nothing picked anywhere, the focused row is selected as a fallback. When no row
            // is focused, a message is shown and nothing is returned to the caller.
            if (this.dataGrid1.SelectedItems.Count == 0 && m_sCCodeList.Count == 0)
            {
                if (this.dataGrid1.View.FocusedRowHandle < 0)
                {
                    MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                    return false;
                }

                this.dataGrid1.SelectItem(this.dataGrid1.View.FocusedRowHandle);
            }

            // Clone copies only the schema, so the selection starts empty with the loaded table's
            // columns and key.
            m_helper.SelectedDataTable = m_helper.m_dtTable.Clone();
            string code;
            foreach (var item in this.dataGrid1.SelectedItems)
            {
                code = ((DataRowView)item).Row[m_dbObject.KeyField].ToString();
                // Each selected grid row is found by primary key in the loaded table and copied
                // into the selection.
                m_helper.SelectedDataTable.ImportRow(m_helper.m_dtTable.Rows.Find(code));
            }


            // Codes stored from earlier queries may not be in the current grid, so they are
            // fetched again with an IN list. For example, codes 3 and 7 become "WHERE a.code in
            // (3,7)".
            if (m_sCCodeList != null && m_sCCodeList.Count > 0)
            {
                string strSql = GetSelectSql("");
                string tmpWhere = string.Empty;
                foreach (var item2 in m_sCCodeList)
                {
                    if (tmpWhere != "")
                    {
                        tmpWhere = tmpWhere + ",";
                    }
                    tmpWhere = tmpWhere + item2;
                }
                strSql += string.Format(" WHERE a.code in ({0})", tmpWhere);
                DataTable dtTmp = GVar.Db.GetDataTable(strSql, true);

                if (dtTmp.Rows.Count > 0)
                {
                    foreach (var item2 in dtTmp.Rows)
                    {
                        m_helper.SelectedDataTable.ImportRow((DataRow)item2);
                    }
                }
            }

            // Setting DialogResult tells the caller that a result is available.
            this.DialogResult = true;
            this.Close();
            return true;
        }
        /// <summary>
        /// Opens the customer editor in add mode, pre-filled with the find text. A successful add
        /// reloads just the new row.
        /// </summary>
        private bool DataAdd()
        {
            CustomersSaveWindow saveWindow = new CustomersSaveWindow(SaveMode.ADDNEW, true);
            saveWindow.Owner = this;
            saveWindow.BizType = m_parms.BizMode;
            saveWindow.Owner = this;
            saveWindow.AddNewDefaultText = txtFind.Text;
            // The editor can report further saves through SaveWindowHandler while it is open.
            saveWindow.CallerHandler = SaveWindowHandler;
            // A positive office code from the caller is passed on, so the new customer belongs to
            // that office.
            if (m_parms.Ocode > 0)
            {
                saveWindow.Ocode = m_parms.Ocode;
            }
            if (saveWindow.ShowDialog() != true)
                return false;

            string code = saveWindow.Code;

            RefreshSheetRow(code, SaveMode.ADDNEW);

            return true;
        }
        /// <summary>
        /// GetRowKey returns null when the handle has no row, for example when no row is focused.
        /// </summary>
        private bool DataEdit(int _rowHandle)
        {
            string code = m_helper.GetRowKey(_rowHandle);
            if (code == null)
            {
                MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT);
                return false;
            }

            var editWindow = new CustomersSaveWindow(SaveMode.EDIT, true);
            // The edit dialog is owned by this window's owner, unlike the add dialog, which is
            // owned by this window.
            editWindow.Owner = Owner;
            editWindow.Code = code;
            editWindow.BizType = m_parms.BizMode;
            if (editWindow.ShowDialog() != true)
                return false;

            RefreshSheetRow(code, SaveMode.EDIT);

            return true;
        }
        /// <summary>
        /// Saves for a different business mode are ignored. Matching saves reload the row as an
        /// add.
        /// </summary>
        private void SaveWindowHandler(string _code, SaveMode _saveMode, BizMode _bizMode)
        {
            if (_bizMode != m_parms.BizMode)
                return;
            RefreshSheetRow(_code, SaveMode.ADDNEW);
        }
        private void chkViewCName_Click(object sender, RoutedEventArgs e)
        {
            // The "show company name" choice is stored straight away and read back in InitControls
            // next time.
            m_cfgForm.SetValue("거래처검색_상호명보기", chkViewCName.IsChecked.ToString());
        }

        private void cmbOrderBY_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Ignores the initial assignment from InitControls, so only user changes are saved and
            // re-queried.
            if (e.RemovedItems.Count == 0)
                return;
            m_cfgForm.SetValue("거래처검색_정렬구분", cmbOrderBY.SelectedIndex.ToString());
            ControlsUtil.PerformClick(btnQuery);
        }
        /// <summary>
        /// Adds the code of each selected grid row to m_sCCodeList, skipping codes already stored.
        /// It does nothing outside multi-select mode.
        /// </summary>
        private void SetCCodeList()
        {
            if (m_sCCodeList == null)
                return;

            foreach (DataRowView rowView in this.dataGrid1.SelectedItems)
            {
                if (m_sCCodeList.IndexOf(rowView.Row["code"].ToString()) < 0)
                    m_sCCodeList.Add(rowView.Row["code"].ToString());
            }
        }

        private void chkSelectedOnly_Click(object sender, RoutedEventArgs e)
        {
            // Re-queries with the "selected only" flag, then shows the stored codes plus the
            // current grid selection. A code in both is counted twice.
            RefreshSheet(false);
            this.lblSelectCount.Content = (m_sCCodeList.Count + this.dataGrid1.SelectedItems.Count).ToString();
        }

        /// <summary>
        /// Inverts the grid selection. If rows A, B and C are visible and only A is selected, the
        /// result is B and C. Codes already stored in m_sCCodeList are not affected.
        /// </summary>
        private void btnTrun_Click(object sender, RoutedEventArgs e)
        {
            List<string> selectCCodeList = new List<string>();
            foreach (DataRowView rowView in this.dataGrid1.SelectedItems)
            {
                selectCCodeList.Add(rowView.Row["code"].ToString());
            }

            // Selects everything first, then unselects the rows whose code was previously
            // selected, matching rows by their visible index.
            this.dataGrid1.SelectAll();
            if (selectCCodeList.Count > 0)
            {
                for (int i = 0; i < this.dataGrid1.VisibleRowCount; i++)
                {
                    if (selectCCodeList.IndexOf(this.dataGrid1.GetCellValue(i, "code").ToString()) >= 0)
                        this.dataGrid1.UnselectItem(i);
                }
            }

            this.lblSelectCount.Content = (m_sCCodeList.Count + this.dataGrid1.SelectedItems.Count).ToString();
        }

        /// <summary>
        /// Clears both the stored codes and the grid selection, so the count resets to zero.
        /// </summary>
        private void btnDeSelectAll_Click(object sender, RoutedEventArgs e)
        {
            m_sCCodeList.Clear();
            this.dataGrid1.UnselectAll();
            this.lblSelectCount.Content = "0";
        }

        /// <summary>
        /// Updates the count after a mouse selection. It returns early outside multi-select mode,
        /// where the list is null.
        /// </summary>
        private void dataGrid1_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (m_sCCodeList == null)
                return;

            this.lblSelectCount.Content = (m_sCCodeList.Count + this.dataGrid1.SelectedItems.Count).ToString();
        }


        private void dataview_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            if ( m_sCCodeList == null)
                return;

            // The count is updated here only when the event's ControllerRow is negative. Mouse
            // selections are counted in the mouse-up handler.
            if (e.ControllerRow < 0)
            {
                this.lblSelectCount.Content = (m_sCCodeList.Count + this.dataGrid1.SelectedItems.Count).ToString();            
            }
        }

        private void visibleSetOfOfflineMode() {
            btnEdit.Visibility = Visibility.Collapsed;
            btnAdd.Visibility = Visibility.Collapsed;
        }

        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            // The option dialog edits m_cfgForm directly. On OK only the search limit control is
            // reapplied, and the other options are read when they are next used.
            var optionWindow = new CustomersFindOptionWindow(this.m_cfgForm);
            optionWindow.Owner = this;
            if (optionWindow.ShowDialog() != true)
                return;

            this.searchLimitBox.Setting(this.m_cfgForm);
        }
        /// <summary>
        /// Runs a query that returns no rows (code = -1) only to get an empty table with the grid's
        /// schema. It then adds a row with code 0 and the find text as the company name, and
        /// returns it as the selection.
        /// </summary>
        private bool DataSelectEmpty()
        {
            m_helper.RefreshSheetCommon(GetSelectSql(""), " AND a.code = -1", txtFind.Text, searchLimitBox, true, "", false, "", "", null, false, false);

            DataRow drNew = m_helper.m_dtTable.NewRow();
            drNew["code"] = 0;
            drNew["comp_name"] = txtFind.Text;
            // AcceptChanges runs before the row is added, so the new row is the only pending
            // change.
            m_helper.m_dtTable.AcceptChanges();
            m_helper.m_dtTable.Rows.Add(drNew);

            m_helper.SelectedDataTable = m_helper.m_dtTable.Clone();
            // The selection table's primary key is cleared, so importing the row does not clash on
            // the key.
            m_helper.SelectedDataTable.PrimaryKey = null; //중복행 추가
            // Handle 0 is the single placeholder row just added, with code 0, which Find then
            // locates in the loaded table.
            string code = m_helper.GetRowKey(0);
            m_helper.SelectedDataTable.ImportRow(m_helper.m_dtTable.Rows.Find(code));

            DialogResult = true;
            Close();
            return true;
        }
        #endregion
        #region Design Class: Params
        /// <summary>
        /// Caller options for the lookup. RefreshSheet and GetSelectSql read them to build the
        /// filters and the balance column, and InitSpread reads them for the selection mode.
        /// </summary>
        public class Params : FindWindowParamsBase
        {
            public bool IsShowHiddenData { get; set; }
            public bool IsCopyCustomer { get; set; } //복사를 위한 조회인지
            public BizMode BizMode { get; set; }
            public bool IsUseCustomerCategory { get; set; } //거래처 카테고리1 사용여부
            public int Ocode { get; set; }
            public bool IsOnlyBizeModeBoth { get; set; }
            public bool IsCheckOrdLoginID { get; set; }
            public bool IsShortCutYn { get; set; }
            public bool IsMakeTypeOnlyYn { get; set; }
            public string AddTitleName { get; set; }
            public string RenlevikCcode { get; set; }

            public int iCustType { get; set; }  //0(거래처포함), 1(거래처),  2(해외거래처)
            public bool IsPlayAutoYn { get; set; } //플레이오토사용여부
            public bool IsOnlyCustShare { get; set; } //공유거래처 전용 검색
            public bool IsCheckQuickorderID { get; set; }

            /// <summary>
            /// Defaults: BizMode BOTH, customer categories on, office code 0 (the login office),
            /// customer type 0 (no domestic or foreign filter), and every other flag off or empty.
            /// </summary>
            public Params(string _findText = "")
                : base(_findText, "")
            {
                this.IsShowHiddenData = false;
                this.IsCheckOrdLoginID = false;
                this.BizMode = BizMode.BOTH;
                this.Ocode = 0;
                this.IsUseCustomerCategory = true;
                this.IsOnlyBizeModeBoth = false;
                this.IsShortCutYn = false;
                this.IsMakeTypeOnlyYn = false;
                this.AddTitleName = string.Empty;
                this.RenlevikCcode = string.Empty;
                this.iCustType = 0;
                this.IsOnlyCustShare = false;
                this.IsCheckQuickorderID = false;
            }
        }
        #endregion
    }
}

/*
 * A search dialog for account book entries. The constructor loads per-user form and grid settings.
 * Loading restores the window and sets up the filter controls and grid, and the first query runs
 * once the content has rendered. RefreshSheet builds a SQL query from the filter controls that
 * joins master rows to their detail lines, then binds the result to dataGrid1. Selecting a row
 * with a double-click, Enter or the select button stores that row's midx in ResultMasterIdx and
 * sets DialogResult to true.
 */
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using J3Main.UserControls;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// AcntBookFindWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class AcntBookFindWindow : Window
    {
        /// <summary>
        /// These names are used in the main query, but the amount subquery in RefreshSheet writes
        /// accountbook_m and accountbook_d out literally, so renaming a table means changing both
        /// places.
        /// </summary>
        private const string MST_TABLE_NAME = "accountbook_m";
        private const string DET_TABLE_NAME = "accountbook_d";

        /// <summary>
        /// This is the grid's current data source; RefreshSheet disposes it and replaces it on
        /// every query.
        /// </summary>
        private DataTable m_dtTable;

        /// <summary>
        /// 검색결과 전표번호
        /// </summary>
        public int ResultMasterIdx { get; private set; }

        /// <summary>
        /// The form settings are keyed by the class name, and the grid settings are keyed by the
        /// form settings' ID.
        /// </summary>
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        public AcntBookFindWindow()
        {
            InitializeComponent();

            // A value of -1 means no selection; it changes only when DataSelect finds a valid
            // focused row.
            ResultMasterIdx = -1;

            // 사용자 설정공간
            m_cfgForm = GMod.GetUserConfig(GetType().Name);
            // This depends on m_cfgForm, so the two assignments must stay in this order.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        #region << Window & Control Events >>

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            #region [ Window 초기화 ]

            // Window Load시 사용자 Config로부터 Window 크기 및 상태 복원
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                // If restoring the window fails, the dialog closes and the return skips
                // InitControls.
                Close();
                return;
            }

            #endregion [ Window 초기화 ]

            // 컨트롤 초기화
            if (!InitControls())
            {
                Close();
                return;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The first query runs after rendering, so the window is visible before the database
            // call; it uses the date range set by termDate.ToDay() and does not go through
            // IsValidRange.
            RefreshSheet();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Window가 Close되기 전에 시트 옵션 저장(옵션: Settings.Default.Save() 실행함)
            GMod.WindowClosingCommon(this, m_cfgForm);

            // The grid layout is saved after the common closing step, so it is stored on every
            // close, including cancel and Esc.
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F5, F8 and Esc act only with no modifier keys held. They click the query, export and
            // close buttons, so keyboard and mouse take the same handler path.
            switch (e.Key)
            {
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnExcel);
                        e.Handled = true;
                    }
                    break;
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }

        #region << Control ClickEvent >>

        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // 왼쪽 버튼 외의 행더블클릭은 무시
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left)
                return;

            // Double-clicking routes through the select button, so it takes the same path as the
            // button.
            ControlsUtil.PerformClick(btnSelect);
        }

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Marking Enter handled before the grid processes it makes Enter select the
                // focused row instead of moving to another row.
                e.Handled = true;

                ControlsUtil.PerformClick(btnSelect);
            }
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // When the amount range is invalid, the grid keeps its previous results.
            if (!IsValidRange())
            {
                return;
            }
            RefreshSheet();
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1, false);
        }

        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            DataSelect();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            // Going through btnQuery means the amount range check also applies to radio button
            // changes.
            ControlsUtil.PerformClick(btnQuery);
        }

        private void findbox_AfterFind(object sender, bool succ)
        {
            // Only a successful lookup in a find box triggers a new query.
            if (!succ)
                return;

            ControlsUtil.PerformClick(btnQuery);
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // 특수하게, TextBox에서 엔터키를 누르면 조회처리를 하도록 한다.
            var txtbox = sender as TextBox;

            if (e.Key == Key.Return)
            {
                // 조회처리
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;

                // RefreshSheet moves focus to the grid when rows are found, so focus is put back
                // on the text box the user was typing in.
                txtbox.Focus();
                return;
            }

            // 일반적으로 방향키(Left, Right)로 포커스를 이동시킴
            ControlsUtil.MyMoveFocus(sender, e);
        }
        private void txtMidx_TextChanged(object sender, TextChangedEventArgs e)
        {
            // A non-empty midx makes RefreshSheet ignore every other filter, so those controls are
            // disabled to match.
            bool disabled = txtMidx.Text == string.Empty;
            // This skips the work when the enabled state already matches, since the handler runs
            // on every keystroke.
            if (termDate.IsEnabled == disabled)
            {
                return;
            }
           
            termDate.IsEnabled = disabled;
            fbAcntCustomer.IsEnabled = disabled;
            fbAcnt.IsEnabled = disabled;
            fbCreator.IsEnabled = disabled;
            txtMstRemarks.IsEnabled = disabled;
            txtBriefCont.IsEnabled = disabled;

        }
        #endregion

        #endregion [ Window & Control Events ]

        /// <summary>
        /// 컨트롤 초기화
        /// </summary>
        /// <returns></returns>
        private bool InitControls()
        {
            // '오늘' 버튼 클릭 [Fixed]
            termDate.ToDay();

            var parms = new AcntCustomersFindWindow.Params("");
            // The customer find box lists only customers of the logged-in user's office.
            parms.Ocode = GVar.LoginUser.OfficeCode;
            fbAcntCustomer.Parms = parms;

            // Spread 초기화
            InitSpread();

            return true;
        }

        /// <summary>
        /// Spread 초기화
        /// </summary>
        private void InitSpread()
        {
            // Set Column's Data
            dataGrid1.SetMjStyle(m_cfgGrid, this);

            // The creator and updater columns get employee combo items so that stored codes
            // display as names.
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

            // Set Columns
            dataGrid1.SetColumnTypeNumber("dr_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("cr_amt", GVar.ConfigDB.OptAmtDecNum);
        }

        #region << Internal Functions >>

        /// <summary>
        /// 시트조회
        /// </summary>
        private void RefreshSheet()
        {
            var sb = new StringBuilder();

            #region [ 전표 조회 ]

            // Each result row is one detail line joined to its master row, so a master with
            // several lines appears several times.
            sb.Append($"SELECT m.midx, m.dealdate, m.input_type, m.remarks");
            // An input_type outside 50..59 shows Str07009, and one inside shows Str02874; for
            // example, 55 gives Str02874 and 49 gives Str07009.
            sb.Append($", IF(m.input_type < 50 OR m.input_type > 59, '{Properties.Resources.Str07009}', '{Properties.Resources.Str02874}') AS autoinput_text");
            sb.Append($", d.seq, d.slip_type, d.account_code, d.ac_ccode, d.brief_no, d.brief_cont, d.dr_amt, d.cr_amt, d.cash_amt, d.charge_code, d.billnote_code, d.is_cash_side, d.data_created, d.data_creator, d.data_updated, d.data_updater");
            sb.Append($", c20.name AS slip_type_name");
            sb.Append($", {AccountsTable.TransTblAlias("b")}.name AS account_name");
            sb.Append($", c.co_name");
            sb.Append($", e.name AS charge_name");
            sb.Append($", d2.name AS dept_name");
            sb.Append($" FROM {MST_TABLE_NAME} AS m");
            sb.Append($" INNER JOIN {DET_TABLE_NAME} d ON m.midx = d.midx");
            // Slip type names come from code_dictionary category 20, resolved through the GMod
            // translation table and condition.
            sb.Append($" INNER JOIN " + GMod.GetTransTable("code_dictionary") + " c20 ON (d.slip_type=c20.code AND c20.cate_code=20" + GMod.GetTransWhr("c20") + ")");
            // The inner joins drop any detail line that has no matching account, employee or
            // department. The left join to account_cust keeps lines without a customer, leaving
            // co_name null.
            sb.Append($" INNER JOIN accounts b ON d.account_code=b.code" + AccountsTable.TransTblJoin("accounts", "b"));
            sb.Append($" INNER JOIN employees e ON d.charge_code=e.code");
            sb.Append($" INNER JOIN depart d2 ON d.dept_code=d2.code");
            sb.Append($" LEFT JOIN account_cust c ON d.ac_ccode=c.code");
            
            // 금액 범위에 값이 없으면 무시
            if(txtMidx.Text == string.Empty)
            {
                // The amount subquery is built only when midx is empty and either bound is
                // non-zero. It sums dr_amt and cr_amt per midx over lines that pass the same
                // filters, so the range is compared with slip totals rather than single lines.
                if(GMod.ConvertToDouble(txtFrom.Text) != 0 || GMod.ConvertToDouble(txtTo.Text) != 0)
                {
                    sb.Append($" LEFT JOIN ( SELECT mm.midx, sum(dd.dr_amt) AS dr_amt, SUM(dd.cr_amt) AS cr_amt ");
                    sb.Append($" FROM accountbook_m AS mm ");
                    sb.Append($" INNER JOIN accountbook_d AS dd ON mm.midx = dd.midx ");
                    sb.Append($" WHERE mm.dealdate BETWEEN '{termDate.Text1}' AND '{termDate.Text2}'");
                    sb.Append($" AND dd.is_cash_side = 0");
                    sb.Append($" AND mm.ocode = {GVar.LoginUser.OfficeCode}");

                    if (fbAcntCustomer.Code != string.Empty)
                    {
                        sb.Append($" AND dd.ac_ccode = '{GVar.Db.AddSlashes(fbAcntCustomer.Code)}'");
                    }

                    if (fbAcnt.Code != string.Empty)
                    {
                        sb.Append($" AND dd.account_code = '{GVar.Db.AddSlashes(fbAcnt.Code)}'");
                    }

                    if (fbCreator.Code != string.Empty)
                    {
                        sb.Append($" AND mm.data_creator = '{GVar.Db.AddSlashes(fbCreator.Code)}'");
                    }

                    if (txtMstRemarks.Text != string.Empty)
                    {
                        sb.Append($" AND mm.remarks LIKE '%{GVar.Db.AddSlashes(txtMstRemarks.Text)}%'");
                    }

                    if (txtBriefCont.Text != string.Empty)
                    {
                        sb.Append($" AND dd.brief_cont LIKE '%{GVar.Db.AddSlashes(txtBriefCont.Text)}%'");
                    }
                    // Grouping by mm.midx gives one total row per master, joined back as t.
                    sb.Append($" GROUP BY mm.midx ");
                    sb.Append($" ) AS t ON m.midx = t.midx ");
                }
            }

            // [ 조회조건 설정 ]
            if (txtMidx.Text != string.Empty)
            {
                int midx;
                // If parsing fails, midx stays 0 and the query filters on m.midx = 0.
                int.TryParse(txtMidx.Text, out midx);
                // In midx mode the date, customer, account, creator, text and amount filters are
                // all skipped; only the office restriction still applies.
                sb.Append($" WHERE m.midx = {midx}");

                // 사업장
                sb.Append($" AND m.ocode = {GVar.LoginUser.OfficeCode}");
            }
            else
            {
                // 기본조건문
                sb.Append($" WHERE m.dealdate BETWEEN '{termDate.Text1}' AND '{termDate.Text2}'");

                // 전표 상대편 무시
                sb.Append($" AND d.is_cash_side = 0");

                // 사업장
                sb.Append($" AND m.ocode = {GVar.LoginUser.OfficeCode}");

                if (fbAcntCustomer.Code != string.Empty)
                {
                    sb.Append($" AND d.ac_ccode = '{GVar.Db.AddSlashes(fbAcntCustomer.Code)}'");
                }

                if (fbAcnt.Code != string.Empty)
                {
                    sb.Append($" AND d.account_code = '{GVar.Db.AddSlashes(fbAcnt.Code)}'");
                }

                if (fbCreator.Code != string.Empty)
                {
                    sb.Append($" AND m.data_creator = '{GVar.Db.AddSlashes(fbCreator.Code)}'");
                }

                if (txtMstRemarks.Text != string.Empty)
                {
                    sb.Append($" AND m.remarks LIKE '%{GVar.Db.AddSlashes(txtMstRemarks.Text)}%'");
                }

                if (txtBriefCont.Text != string.Empty)
                {
                    sb.Append($" AND d.brief_cont LIKE '%{GVar.Db.AddSlashes(txtBriefCont.Text)}%'");
                }

                // A slip passes if its debit total or its credit total lies within the range,
                // bounds included. For example, from 0 to 1000 accepts dr 800/cr 800 and rejects
                // dr 1200/cr 1200. Because t is left-joined, a slip with no t row has null totals
                // and fails both BETWEEN tests.
                if (GMod.ConvertToDouble(txtFrom.Text) != 0 || GMod.ConvertToDouble(txtTo.Text) != 0)
                {
                    sb.Append($" AND (t.dr_amt BETWEEN {GMod.ConvertToDouble(txtFrom.Text)} AND {GMod.ConvertToDouble(txtTo.Text)} ");
                    sb.Append($" OR t.cr_amt BETWEEN {GMod.ConvertToDouble(txtFrom.Text)} AND {GMod.ConvertToDouble(txtTo.Text)} ) ");
                }
            }

            // 정렬조건
            sb.Append($" ORDER BY m.dealdate DESC, m.midx DESC, d.seq");
            
            #endregion [ 전표 조회 ]

            var sql = sb.ToString();

            // The previous table is disposed before it is replaced.
            if (m_dtTable != null)
            {
                m_dtTable.Dispose();
            }
            // 시트 조회
            m_dtTable = GVar.Db.GetDataTable(sql);

            dataGrid1.ItemsSource = m_dtTable;

            // When the result is empty, the grid is still bound to the empty table, a floating
            // message is shown and focus is left where it was.
            if (m_dtTable.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_FIND_FAIL);
                return;
            }

            // 포커스
            dataGrid1.View.Focus();
        }

        private void DataSelect()
        {
            // A negative row handle is treated as no selection.
            int rowIndex = dataview.FocusedRowHandle;
            if (rowIndex < 0)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return;
            }

            // The row must come back as a DataRowView to read midx; any other result counts as no
            // selection.
            if (!(dataGrid1.GetRow(rowIndex) is DataRowView dataRow))
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return;
            }

            // midx is cast directly to int. Setting DialogResult to true closes a window opened
            // with ShowDialog and reports success to the caller.
            ResultMasterIdx = (int)dataRow.Row["midx"];

            DialogResult = true;
        }

        private bool IsValidRange()
        {
            // The check reads the Value properties, while RefreshSheet reads Text through
            // ConvertToDouble. Equal bounds pass, and only from greater than to is rejected.
            var from = (double)txtFrom.Value;
            var to = (double)txtTo.Value;

            if (from > to)
            {
                MsgBox.ShowInformation("금액 시작범위가 종료범위보다 큽니다.");
                return false;
            }

            return true;
        }

        #endregion [ Internal Functions ]
    }
}

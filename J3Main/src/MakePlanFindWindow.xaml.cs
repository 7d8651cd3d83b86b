/*
 * Shows a lookup dialog that queries production request masters from makerequest_m, joined to the
 * two responsible employees and the customer, and returns the midx of the row the user picks. The
 * constructor loads the window and grid settings, Loaded sets up the controls, and the first query
 * runs once the window has rendered. F5, the radio buttons and a successful customer lookup all
 * rerun the query through btnQuery. Double-click, Enter and the select button all go through
 * DataSelect, which stores ResultMasterIdx and sets DialogResult to true.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using MjLib;
using MjLib.DB;
using MjWpfControls;
using DevExpress.Xpf.Printing;

using J3Main.Modules;

namespace J3Main
{
    /// <summary>
    /// MakePlanFindWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MakePlanFindWindow : Window
    {
        /// <summary>
        /// Stays -1 until DataSelect succeeds, so callers can tell "no selection" apart from a real
        /// midx.
        /// </summary>
        public int ResultMasterIdx { get; private set; }

        readonly string MST_TABLE_NAME;

        private DataTable m_dtTable;

        /// <summary>
        /// -1 means no office has been set; RefreshSheet replaces it with the login user's office
        /// code. A caller can set it before the first query to search another office.
        /// </summary>
        public int m_ocode;

        // 사용자 환경설정
        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;

        public MakePlanFindWindow()
        {
            InitializeComponent();

            ResultMasterIdx = -1;

            m_ocode = -1;

            // 질의 기본 테이블
            MST_TABLE_NAME = "makerequest_m";


            // 윈도우 환경설정 정보
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            // The grid settings are keyed by the form settings' ID, so this must run after
            // m_cfgForm is assigned.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        #region Events

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step or the control setup fails, the dialog closes before any
            // query runs.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            if (!InitControls())
            {
                Close();
                return;
            }
        }

        /// <summary>
        /// The first query runs after the window is drawn, not in Loaded.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            RefreshSheet();
        }

        /// <summary>
        /// Saves the window settings and the grid layout so the next open restores them.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);

            // 그리드 환경설정 save
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F5:
                    // Only the bare key counts; a key with Ctrl, Shift or Alt is left to other
                    // handlers.
                    if (e.KeyboardDevice.Modifiers == 0)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;

                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == 0)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }

        #region 그리드 이벤트

        private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            // Only a left-button double-click selects a row.
            if (e.ChangedButton != MouseButton.Left)
                return;

            ControlsUtil.PerformClick(btnSelect);
        }

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return) return;

            // The key is marked handled before selecting, so the grid does not also act on Enter.
            e.Handled = true;
            ControlsUtil.PerformClick(btnSelect);
        }

        #endregion


        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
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
            ControlsUtil.PerformClick(btnQuery);
        }

        #endregion



        #region User Function

        private bool InitControls()
        {
            termDealdate.ToDay();

            // Limits the customer picker to BizMode.SALE customers.
            var parms = new CustomersFindWindow.Params("");
            parms.BizMode = BizMode.SALE;
            fbCustomer.Parms = parms;

            InitSpread();

            return true;
        }

        #region 스프레드 관련 함수

        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
        }

        #endregion

        #region 조회 함수

        private void fbCustomer_AfterFind(object sender, bool succ)
        {
            if (!succ)
                return;

            ControlsUtil.PerformClick(btnQuery);
        }
        

        /// <summary>
        /// Doubles backslashes and single quotes so a value can sit inside a quoted SQL literal,
        /// and turns null into an empty string. For example, O'Neil becomes O''Neil.
        /// </summary>
        private static string SqlText(string value)
        {
            if (value == null) return string.Empty;
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

        private void RefreshSheet()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT");
            sb.Append(" a.midx,");
            sb.Append(" a.makemode, ");
            // A makemode of 0 gets the first label; any other value gets the second.
            sb.Append(" case when a.makemode = 0 then '정생산' ELSE '역생산' end makemode_name,");
            sb.Append(" IFNULL(c.comp_name,'') AS comp_name, IFNULL(c.comp_alias, '') AS comp_alias,");
            sb.Append(" a.reqdate, a.reqnum, a.reqseq, ");
            sb.Append(" a.makedate, a.makenum, a.makeseq, ");
            sb.Append(" a.confirm_yn, a.confirm_date, a.ord_code, ");
            sb.Append(" a.remarks, a.charge_code, e.name AS charge_name,");
            sb.Append(" a.make_charge_code, e1.name AS make_charge_name,");
            sb.Append(" a.data_created, a.data_creator, a.data_updated, a.data_updater");
            sb.AppendFormat(" FROM ((({0} AS a ", MST_TABLE_NAME);
            // Both employee joins are inner, so a row whose charge_code or make_charge_code has no
            // match in employees is dropped. The customer join is a left join, so a missing
            // customer only blanks comp_name and comp_alias.
            sb.Append(" INNER JOIN employees AS e ON a.charge_code = e.code)");
            sb.Append(" INNER JOIN employees AS e1 ON a.make_charge_code = e1.code)");
            sb.Append(" LEFT JOIN customers AS c ON a.ccode = c.code)");
            sb.Append(" WHERE");
            sb.AppendFormat(" a.makefrim_yn = {0} ", 1);
            // The office code is filled in on the first query and then kept for later ones.
            if (m_ocode == -1) m_ocode = GVar.LoginUser.OfficeCode;
            sb.AppendFormat(" and a.ocode = {0} ", m_ocode);
            
            if (fbCustomer.Code != String.Empty)
                sb.AppendFormat(" AND a.ccode = '{0}' ", SqlText(fbCustomer.Code));

            // BETWEEN includes both ends, so records on the first and last day of the range are
            // returned.
            sb.AppendFormat(" and a.makedate BETWEEN '{0}' AND '{1}'", SqlText(termDealdate.Text1), SqlText(termDealdate.Text2));

            sb.Append(" ORDER BY a.midx DESC");

            string sql = sb.ToString();

            
            // With rdoLimit0 checked, the database helper caps the result at 10 rows, which are
            // the newest by midx given the descending order.
            if (rdoLimit0.IsChecked == true)
            {
                sql = GVar.Db.MakeSqlLimit(sql, 10);
            }
            
            // The previous table is disposed before it is replaced, so only one result table is
            // held at a time.
            if (m_dtTable != null) m_dtTable.Dispose();

            m_dtTable = GVar.Db.GetDataTable(sql, true, false);
            dataGrid1.ItemsSource = m_dtTable;


            if (m_dtTable.Rows.Count == 0)
            {
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_FIND_FAIL, false, 1000);
                return;
            }

            // Focusing the grid lets Enter select the top row straight away.
            dataGrid1.View.Focus();
        }

        #endregion

        #region 선택함수

        private void DataSelect()
        {
            // A negative handle means no data row has focus.
            int r = dataview.FocusedRowHandle;
            if (r < 0)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return;
            }

            DataRowView obj = dataGrid1.GetRow(r) as DataRowView;

            if (obj == null)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return;
            }
            ResultMasterIdx = (int)obj.Row["midx"];
            // Setting DialogResult closes a window opened with ShowDialog and returns true to the
            // caller.
            DialogResult = true;
        }

        #endregion

        #endregion

    }
}

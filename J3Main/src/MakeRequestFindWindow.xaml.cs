/*
 * Shows a modal search over make-request master records, filtered by office, optional customer and
 * request date range, and returns the chosen record's midx. The constructor loads per-user form
 * and grid settings, Window_Loaded applies them and closes the window if setup fails, and
 * ContentRendered runs the first query. The query button, F5, the limit radio buttons and a
 * successful customer lookup all go through btnQuery into RefreshSheet. Double-click, Enter and
 * btnSelect go through DataSelect, which stores ResultMasterIdx and sets DialogResult. Closing
 * saves the window and grid layout.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Input;
using J3Main.Modules;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using System.Text;
using DevExpress.Xpf.Grid;

namespace J3Main
{
	/// 
	/// MakeRequestFindWindow.xaml에 대한 상호 작용 논리
	/// 
	public partial class MakeRequestFindWindow : Window
    {
        /// <summary>
        /// Stays -1 unless DataSelect succeeds, so callers should read it only when the dialog
        /// returned true.
        /// </summary>
        public int ResultMasterIdx { get; private set; }

        readonly string MST_TABLE_NAME;
        private DataTable m_dtTable;
        /// <summary>
        /// -1 means unset; RefreshSheet replaces it with the login user's office code, so a caller
        /// can assign another office before the window is shown.
        /// </summary>
        public int m_ocode;

        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        public MakeRequestFindWindow()
        {
            InitializeComponent();

            ResultMasterIdx = -1;

            m_ocode = -1;

            MST_TABLE_NAME = "makerequest_m";

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // The grid settings are looked up by the form settings' ID, so this must run after
            // m_cfgForm is assigned.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        // 설정 : 폼로드
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            if (!InitControls()) { Close(); return; }
        }

        // 설정 : 윈도우 표시
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            RefreshSheet();
        }

        //화면 종료
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            this.dataGrid1.MjSaveLayout();
        }

        // 조회 단축키
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    // The key is handled only with no modifiers; otherwise the event is left
                    // unhandled.
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
                    ControlsUtil.PerformClick(btnClose);
                    e.Handled = true;
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
                    ControlsUtil.PerformClick(btnQuery);
                    e.Handled = true;
                    break;
            }
        }

        // 데이터 그리드 더블 클릭
        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Only a left-button double-click selects; other buttons are ignored.
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left) return;

            ControlsUtil.PerformClick(btnSelect);
        }

        // 그리드 엔터키 : 선택
        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                e.Handled = true;
                ControlsUtil.PerformClick(btnSelect);
            }
        }

		// 버튼 : 조회
		private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        // 버튼 : 선택
        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            DataSelect();
        }

        // 버튼 : 닫기
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        // 가장 최근 10개 조회
        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            ControlsUtil.PerformClick(this.btnQuery);
        }

        // 찾기버티완료시
        private void fbCustomer_AfterFind(object sender, bool succ)
        {
            if (!succ)
                return;

            ControlsUtil.PerformClick(this.btnQuery);
        }


        #region 사용자 정의 함수
        private bool InitControls()
        {
            this.termDealdate.ToDay();

            var param = new CustomersFindWindow.Params("");
            // The customer finder is limited to BizMode.SALE before the grid is styled.
            param.BizMode = BizMode.SALE;
            this.fbCustomer.Parms = param;

            InitSpread();

            return true;
        }

        // 스프레드 초기화
        private void InitSpread()
        {
            this.dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
        }

        // 데이터 리프레시
        private void RefreshSheet()
        {
            var query = new StringBuilder();
            query.Append("SELECT");
            query.Append(" a.midx,");
            query.Append(" a.makemode, ");
            // makemode 0 is labelled forward production and any other value reverse production.
            query.Append(" case when a.makemode = 0 then '정생산' ELSE '역생산' end makemode_name,");
            query.Append(" IFNULL(c.comp_name,'') AS comp_name, IFNULL(c.comp_alias, '') AS comp_alias,");
            query.Append(" a.reqdate, a.reqnum, a.reqseq, ");
            query.Append(" a.confirm_yn, a.confirm_date, a.ord_code, ");
            query.Append(" a.remarks, a.charge_code, e.name AS charge_name,");
            query.Append(" a.data_created, a.data_creator, a.data_updated, a.data_updater");
            // The parentheses nest the joins. The INNER JOIN drops requests whose charge_code has
            // no employees row, while the LEFT JOIN keeps requests without a customer and IFNULL
            // turns their names into ''.
            query.AppendFormat(" FROM (({0} AS a ", MST_TABLE_NAME);
            query.Append(" INNER JOIN employees AS e ON a.charge_code = e.code)");
            query.Append(" LEFT JOIN customers AS c ON a.ccode = c.code)");
            query.Append(" WHERE");
            // Only rows with input_mode 0 are ever listed.
            query.AppendFormat(" a.input_mode = {0} ", 0);
            if (m_ocode == -1)
                m_ocode = GVar.LoginUser.OfficeCode;

            query.AppendFormat(" AND a.ocode = {0} ", m_ocode);

            // 거래처
            if (fbCustomer.Code != string.Empty)
            {
                long ccode;
                // An empty code adds no customer filter. A non-numeric code adds 1 = 0, so the
                // query returns no rows instead of failing.
                if (long.TryParse(fbCustomer.Code, out ccode))
                    query.AppendFormat(" AND a.ccode = {0} ", ccode);
                else
                    query.Append(" AND 1 = 0 ");
            }

            // 날짜
            query.AppendFormat(" AND a.reqdate BETWEEN '{0}' AND '{1}'", this.termDealdate.Text1, this.termDealdate.Text2);

            query.Append(" ORDER BY a.midx DESC");

            // The limit wraps the already ordered statement. With midx descending, the recent-10
            // option is meant to keep the highest midx values.
            string sql = query.ToString();
            // 최근 10개 조회
            if (this.rdoLimit0.IsChecked == true)
                sql = GVar.Db.MakeSqlLimit(sql, 10);

            // The previous table is disposed before the grid is rebound to the new one.
            if (m_dtTable != null) m_dtTable.Dispose();
            m_dtTable = GVar.Db.GetDataTable(sql);

            this.dataGrid1.ItemsSource = m_dtTable;

            // With no rows, the grid still shows the empty table and focus is not moved into it.
            if (m_dtTable.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_FIND_FAIL);
                return;
            }

            this.dataGrid1.View.Focus();
        }

        // 선택
        private void DataSelect()
        {
            // A negative handle means no data row is focused, for example when a group row is
            // focused or the grid is empty.
            int nFocusIdx = dataview.FocusedRowHandle;
            if (nFocusIdx < 0)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return;
            }

            DataRowView row = dataGrid1.GetRow(nFocusIdx) as DataRowView;
            if (row == null)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return;
            }

            // The cast requires midx to come back as an int. Setting DialogResult to true closes
            // the modal window.
            ResultMasterIdx = (int)row["midx"];
            DialogResult = true;
        }
        #endregion
    }
}

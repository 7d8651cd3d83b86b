/*
 * Shows a search dialog over production order masters (makeord_m), filtered by BOM mode, deal-date
 * range and an optional customer, and hands back the chosen master's midx. The constructor picks
 * the title, window name and panel colour from the mode and loads the user settings. Window_Loaded
 * then prepares the controls, and ContentRendered runs the first query. The select button, a left
 * double-click and Enter all lead to DataSelect, which sets ResultMasterIdx and DialogResult.
 * Closing saves the form settings and the grid layout.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// MakeOrdFindWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MakeOrdFindWindow : Window
    {
        private readonly string MST_TABLE_NAME;
        private readonly string DET_TABLE_NAME;

        private DataTable m_dtTable = null;
        private BomMode m_BomMode;
        public int m_ocode;

        // 설정관련 클래스
        private IConfigManager m_cfgForm;   // 프로그램폼 설정
        private IConfigManager m_cfgGrid;   // 스프레드 설정

        /// <summary>
        /// Stays -1 unless DataSelect finds a row, so callers should read it only after a true
        /// dialog result.
        /// </summary>
        public int ResultMasterIdx { get; private set; }
        public MakeOrdFindWindow(BomMode _bomMode)
        {
            InitializeComponent();
            this.ResultMasterIdx = -1;

            m_BomMode = _bomMode;
            MST_TABLE_NAME = "makeord_m";
            DET_TABLE_NAME = "makeord_d";

            if (m_BomMode == BomMode.YEO)
            {
                this.Title = "작업지시서 검색(역생산)";
                // Joins the mode and MakeType.NORMAL enum names, for example "YEO_NORMAL".
                this.Name = BomMode.YEO.ToString() + "_" + MakeType.NORMAL.ToString();
                ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY, true);
            }
            else
            {
                this.Title = "작업지시서 검색(정생산)";
                this.Name = BomMode.JEONG.ToString() + "_" + MakeType.NORMAL.ToString();
                ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE, true);
            }

            // The key is the class name plus the mode, so each BOM mode keeps its own form
            // settings. The grid settings are looked up by the form config's ID, so this line must
            // run first.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name + "_" + _bomMode.ToString(), 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The window closes at once if the shared load step or the control setup fails.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                this.Close();
                return;
            }

            if (InitControls() == false)
            {
                this.Close();
                return;
            }
        }
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The first query waits for rendering, after Window_Loaded has set the date range and
            // the customer filter.
            RefreshSheet();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            // Saves the column layout for the next time the window opens.
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    // Esc and F5 act only with no modifier key, and they click the buttons so the
                    // same handlers run.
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

        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Only a left-button double-click selects the row.
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left)
                return;
            ControlsUtil.PerformClick(btnSelect);
        }

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter is marked handled before selecting, so the grid does not also act on the
                // key.
                e.Handled = true;
                ControlsUtil.PerformClick(btnSelect);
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
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            // Any change of the row-limit radio buttons runs the query again.
            ControlsUtil.PerformClick(btnQuery);
        }

        private void fbCustomer_AfterFind(object sender, bool succ)
        {
            // A failed customer lookup leaves the current results unchanged.
            if (succ == false)
                return;
            ControlsUtil.PerformClick(btnQuery);
        }

        private bool InitControls()
        {
            // 등록날짜
            termDealdate.ToDay();

            // 판매처 (매출처)
            CustomersFindWindow.Params paramsSale = new CustomersFindWindow.Params("");
            // The customer picker offers only sales customers.
            paramsSale.BizMode = BizMode.SALE;
            fbCustomer.Parms = paramsSale;

            InitSpread();

            return true;
        }

        private void InitSpread()
        {
            /*
             파라미터 1 : 사용자 그리드 정보
             파라미터 2 : WPF 컨트롤
             파라미터 3 : 스타일 지정
             파라미터 4 : 통계항목 보여주기(CustomSummaryType.TotalCount)
             파라미터 5 : 상태창 보여주기
             파라미터 6 : 상태창에 표시할 문장
             파라미터 7 : 상태창에 데이터 Count 문장을 보여줄지 여부
             파라미터 8 : 상태창에 선택된 Row Count 를 보여줄지 여부
            */
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.COUNT);
        }
        //########################################################################################
        //  1. 스프레드 관련
        //########################################################################################
        private void RefreshSheet()
        {
            //==================================================================================
            // SQL 쿼리
            //==================================================================================
            StringBuilder sbQry = new StringBuilder();
            sbQry.Append("SELECT");
            sbQry.Append(" a.midx, a.dealdate, a.dlvdate,");
            sbQry.Append(" IFNULL(c.comp_name,'') AS comp_name, IFNULL(c.comp_alias, '') AS comp_alias,");
            sbQry.Append(" a.remarks");
            sbQry.AppendFormat(" FROM ({0} AS a ", MST_TABLE_NAME);
            sbQry.Append(" LEFT JOIN customers AS c ON a.ccode = c.code)");
            sbQry.Append(" WHERE");
            // The mode is compared by its integer enum value.
            sbQry.AppendFormat(" a.makemode = {0} ", (int)m_BomMode);
            // The dates are inserted as text from the date-range control, and BETWEEN includes
            // both ends.
            sbQry.AppendFormat(" and a.dealdate BETWEEN '{0}' AND '{1}'", termDealdate.Text1, termDealdate.Text2);

            // 판매처
            if (fbCustomer.Code != String.Empty)
                sbQry.AppendFormat(" AND a.ccode = {0} ", fbCustomer.Code);

            // 정렬순서
            sbQry.Append(" ORDER BY a.midx DESC");

            // 보여줄 건수를 제한한다 : 
            string queryStr = sbQry.ToString();
            // With the limit option checked, only the 10 highest midx values are fetched, which
            // are the newest masters given the DESC order. Otherwise every matching row is
            // returned.
            if (rdoLimit0.IsChecked == true)
                queryStr = GVar.Db.MakeSqlLimit(queryStr, 10);

            //==================================================================================
            // 데이터 조회
            //==================================================================================
            if (m_dtTable != null)
                m_dtTable.Dispose();
            // The previous result table is disposed first, then replaced and rebound to the grid.
            m_dtTable = GVar.Db.GetDataTable(queryStr);
            dataGrid1.ItemsSource = m_dtTable;

            // 데이터가 없다면..   
            if (m_dtTable.Rows.Count == 0)
            {
                // An empty result still stays bound, so the grid shows no rows and focus is not
                // moved.
                FloatMsg.Show(Properties.Resources.MSG_FIND_FAIL);
                return;
            }

            dataGrid1.View.Focus();
        }
        private void DataSelect()
        {
            // 현재 표시되는 행인덱스 구하기
            int rowIndex = dataview.FocusedRowHandle;
            // A negative handle means no data row is focused.
            if (rowIndex < 0)
            { 
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return;
            }

            // 선택된 행 가져오기
            DataRowView dr = dataGrid1.GetRow(rowIndex) as DataRowView;
            if (dr == null)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return;
            }

            // The cast needs midx to come back from the database as a boxed int. Setting
            // DialogResult ends the dialog when it was opened with ShowDialog.
            ResultMasterIdx = (int)dr.Row["midx"];
            DialogResult = true;
        }

    }
}

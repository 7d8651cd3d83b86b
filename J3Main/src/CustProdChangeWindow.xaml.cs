/*
 * Lists customers that have a non-empty login or quick-order id and at least one custprodinterest
 * row, with one grid row per customer, and deletes all interest rows of the customers the user
 * selects. On Loaded, the searchable columns are registered in the find-setup popup, and the first
 * query runs after rendering. The query button, Enter in the search box and each successful
 * deletion all rerun RefreshSheet, which rebuilds the SQL and rebinds m_dtMst to the grid.
 * BatchDelete reads the ccode alias from the selected rows, so the query and the delete must stay
 * in step.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using MjLib;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// CustProdChangeWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CustProdChangeWindow : Window
    {
        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;
        BizMode m_bizMode;

        DataTable m_dtMst; // 원본 데이타 테이블

        FindSetupWindow m_FindSetupWindow;

        #region 생성자
        public CustProdChangeWindow()
        {
            InitializeComponent();

            m_bizMode = BizMode.SALE;
            // Form settings are keyed by this class name, and their ID also keys the grid settings
            // and the find-setup settings created next.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind,
                GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));
        }
        #endregion

        #region Event Handler Procedure
        //윈도우 클로징
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The find-setup popup is a separate window created in the constructor, so it is
            // closed together with this one.
            m_FindSetupWindow.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step fails, the window closes before any search fields are
            // registered.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) { Close(); return; }

            InitControls();
        }

        // 폼 랜더링 완료
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The first query runs only after rendering, by which time InitControls has registered
            // the search fields during Loaded.
            RefreshSheet();
        }
        #endregion
        //Control Event
        #region Control Event Procedure
        //일괄삭제 이벤트
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog and tells the caller
            // that rows were deleted; a cancelled or failed delete leaves the window open.
            if (BatchDelete())
                DialogResult = true;
        }
        #endregion
        #region Window Procedure
        // 검색설정 항목 등록
        private bool InitControls()
        {
            // Column names use the c. alias from RefreshSheet's FROM clause; the two codes match
            // anywhere through LIKE, while name and alias match by prefix.
            m_FindSetupWindow.AddA("c.code1", Properties.Resources.Str00270, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("c.code2", Properties.Resources.Str00085, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("c.comp_name", Properties.Resources.Str03200, FindSetupWindow.OperatorType.StartsWith, true);
            m_FindSetupWindow.AddA("c.comp_alias", Properties.Resources.Str01636, FindSetupWindow.OperatorType.StartsWith, true);

            return true;
        }

        // 유효성검사
        private bool IsValid()
        {
            if(dataGrid1.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show("일괄삭제할 관심상품 등록된 거래처를 선택해주십시오");
                return false;
            }

            return true;
        }

        //텍스트 박스 엔터키 다운
        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                Modules.ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }
        //쿼리버튼
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }
        //세팅 버튼
        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            m_FindSetupWindow.ShowDialog(btnFindSetup, System.Windows.HorizontalAlignment.Center);
        }
        // 화면 새로최신화
        private void RefreshSheet()
        {
            //쿼리 처리
            string sSql = string.Empty;

            sSql = "SELECT c.code AS ccode, c.code1 AS ccode1, c.comp_name AS compname, c.ocode";
            sSql += " FROM customers AS c";
            sSql += " INNER JOIN custprodinterest AS ci ON c.code = ci.ccode ";
            sSql += " WHERE ((c.login_id IS NOT NULL AND c.login_id != '')";
            sSql += " OR (c.quickorder_id IS NOT NULL AND c.quickorder_id != '')) ";
            // The user's filter is added only when there is search text and at least one search
            // field is selected; otherwise every qualifying customer is listed.
            if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
                sSql += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text, false) + ")";

            // The join yields one row per interest record, so grouping on the selected customer
            // columns collapses them to one grid row per customer.
            sSql += " GROUP BY c.code, c.code1, c.comp_name, c.ocode ";
           

            try
            {
                // The table is replaced as a whole on each successful query.
                m_dtMst = GVar.Db.GetDataTable(sSql, true, false);
            }
            catch (Exception ex)
            {
                // On failure the error is reported and the grid keeps its previous ItemsSource.
                GMod.ExceptionCommon(ex, true);
                return;
            }

            dataGrid1.ItemsSource = m_dtMst;
        }

        // 일괄삭제
        private bool BatchDelete()
        {
            if(!IsValid())
            {
                return false;
            }

            if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, Properties.Resources.Str01304) == MessageBoxResult.No)//정말로 선택하신 항목을 삭제하시겠습니까?
                return false;

            // Each selected item is a DataRowView over m_dtMst, so ccode is the customer code
            // aliased in the query.
            foreach (DataRowView drv in this.dataGrid1.SelectedItems)
            {
                string strQuery = string.Empty;

                // This removes every interest row of that customer, not a single product; ccode is
                // converted to Int64 so that only a number goes into the statement.
                strQuery = string.Format("DELETE FROM custprodinterest WHERE ccode = {0}", Convert.ToInt64(drv["ccode"]));

                // A delete that affects no rows stops the loop and returns false, and statements
                // already executed for earlier selections remain applied.
                if (GVar.Db.ExecuteNonQuery(strQuery) <= 0)
                {
                    return false;
                }
            }


            FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this,false);
            dataGrid1.View.Focus();
            // Reloading drops the customers whose interest rows were just removed.
            RefreshSheet();
            return true;
        }
        #endregion
    }
}

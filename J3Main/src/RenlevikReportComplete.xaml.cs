/*
 * Shows supply-contract report entries for a range of months, fetched through the shared
 * ModRenlevik module, and lets the user mark one entry as reported. Two buttons hold the start and
 * end months as yyyy-MM text; both start at the current month and are changed through a date input
 * box. The query button signs in with the credentials from ObtainIdandPw, asks the module for
 * supply contracts in that range, and copies the module's reportlist into a local DataTable of
 * string columns bound to the grid. The report button sends the focused row's suplyContStdmt to
 * ReportComplete and then re-runs the query so the grid reflects the change.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Properties;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using Task = System.Threading.Tasks.Task;
using DevExpress.XtraReports.UI;
using ArgumentNullException = System.ArgumentNullException;
using Exception = System.Exception;
using ControlsUtil = J3Main.Modules.ControlsUtil;
using System.Data;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using WpfAnimatedGif;
using J3Main.BaseClasses;

namespace J3Main {
    /// <summary>
    /// RenlevikReportComplete.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class RenlevikReportComplete : Window
    {
        #region 멤버필드

        private const int CODE_MAX_LENGTH = 4;
        /// <summary>
        /// DB 오브젝트
        /// </summary>      
        private RenlevikStdCdInfoUDITable m_dbObject;
        /// <summary>
        /// 데이터 테이블
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// 폼 설정 매니저
        /// </summary>
        private IConfigManager m_cfgForm;

        #endregion

        #region 프로퍼티
        /// <summary>
        /// 저장 모드
        /// </summary>
        private SaveMode m_saveMode;
        /// <summary>
        /// 코드
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// 콜백 함수
        /// </summary>
        public SaveWindowDelegate CallerHandler { private get; set; }
        #endregion
        public int m_ocode;
        public ModRenlevik m_modmdeq;
        #region 생성자 RenlevikReportComplete()
        /// <summary>
        /// 생성자
        /// </summary>
        public RenlevikReportComplete()
        {
            InitializeComponent();

            // 멤버데이터 초기화
            m_dbObject = new RenlevikStdCdInfoUDITable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(GetType().Name);

            // Code starts as "-1" and m_ocode starts as -1 when the window is created.
            Code = "-1";
            m_ocode = -1;
            m_modmdeq = ModRenlevik.Instance;
            // The table and its string columns are built once here. Each query only clears and
            // refills the rows, and the grid binds to these column names.
            m_dtTable = new DataTable();
            DataColumn col1 = new DataColumn("suplyContStdmt", typeof(string));
            m_dtTable.Columns.Add(col1);
            DataColumn col2 = new DataColumn("reportStatus", typeof(string));
            m_dtTable.Columns.Add(col2);
            DataColumn col3 = new DataColumn("lastReportTime", typeof(string));
            m_dtTable.Columns.Add(col3);
            DataColumn col4 = new DataColumn("suplyCnt", typeof(string));
            m_dtTable.Columns.Add(col4);
            DataColumn col5 = new DataColumn("reportCnt", typeof(string));
            m_dtTable.Columns.Add(col5);
            DataColumn col6 = new DataColumn("lastReportDateLimit", typeof(string));
            m_dtTable.Columns.Add(col6);
            // Each fetched row puts a fixed label text in this column.
            DataColumn col7 = new DataColumn("Button", typeof(string));
            m_dtTable.Columns.Add(col7);
    } 
        #endregion


        #region Window_Loaded()
        /// <summary>
        /// Window_Loaded
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //권한에 따른 사용기능 설정
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                // If the common permission check fails, the window closes before the month buttons
                // are filled in.
                Close();
                return;
            }

            // 모듈 초기화
            btnDate1.Content = DateTime.Today.ToString("yyyy-MM");
            // Both buttons start at the current month, so the initial range covers a single month.
            btnDate2.Content = DateTime.Today.ToString("yyyy-MM");
        }
        #endregion
        #region Window_Closing()
        /// <summary>
        /// 폼 닫기
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }
        #endregion

        #region Window_PreviewKeyDown()
        /// <summary>
        /// Preview Key Down 이벤트
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }
        #endregion

        private void Window_ContentRendered(object sender, EventArgs e)
        {

        }

        #region btnDate1_Click()
        /// <summary>
        /// 시작일 버튼 클릭
        /// </summary>
        private void btnDate1_Click(object sender, RoutedEventArgs e)
        {
            // The current month is read back from the button text to preset the input box.
            DateTime oldDate = GetDate1();
            // Cancelling the input box returns null and leaves the button text unchanged.
            DateTime? date = InputBox.ShowDate(Owner, Properties.Resources.Str04219, oldDate, Properties.Resources.Str00448);
            if (date == null) return;
            // Only the year and month are kept in the yyyy-MM text, so a date in the same month
            // changes nothing and the method returns early.
            if (oldDate.Year == date.Value.Year)
                if (oldDate.Month == date.Value.Month)
                    return;
            btnDate1.Content = date.Value.ToString("yyyy-MM");
        }
        #endregion
        #region GetDate1()
        /// <summary>
        /// 시작일 반환
        /// </summary>
        private DateTime GetDate1()
        {

            // Adding "-01" to the yyyy-MM text gives a full date string, which DateTime.Parse
            // reads as the first day of that month.
            return DateTime.Parse(btnDate1.Content.ToString() + "-01");
        }
        #endregion

        #region btnDate2_Click()
        /// <summary>
        /// 종료일 버튼 클릭
        /// </summary>
        private void btnDate2_Click(object sender, RoutedEventArgs e)
        {
            DateTime oldDate = GetDate2();

            // Unlike the start month, a choice in the same month is still written back to the
            // button.
            DateTime? date = InputBox.ShowDate(Owner, Properties.Resources.Str04219, oldDate, Properties.Resources.Str00448);
            if (date == null) return;
            btnDate2.Content = date.Value.ToString("yyyy-MM");
        }
        #endregion
        #region GetDate2()
        /// <summary>
        /// 종료일 반환
        /// </summary>
        private DateTime GetDate2()
        {

            return DateTime.Parse(btnDate2.Content.ToString() + "-01");
        }
        #endregion

        #region btnQuery_Click
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // Clear removes the rows but keeps the columns defined in the constructor.
            if (m_dtTable != null)
                m_dtTable.Clear();
            // The first two columns of the returned row are passed to ObtainAccessToken. A null
            // row skips the sign-in and the fetch.
            DataRow idaPw = m_modmdeq.ObtainIdandPw();
            if (idaPw != null && m_modmdeq.ObtainAccessToken(idaPw[0].ToString(), idaPw[1].ToString(), false))
                m_modmdeq.ObtainSuplyCont(btnDate1.Content.ToString().Replace("-", ""), btnDate2.Content.ToString().Replace("-", ""));
            // reportlist is read whether or not the sign-in and fetch ran, so the grid shows
            // whatever the module last holds.
            if (m_modmdeq.reportlist != null)
                for (int i = 0; i < m_modmdeq.reportlist.Items.Count; i++)
                {
                    DataRow tmp = m_dtTable.NewRow();
                    tmp["lastReportDateLimit"] = m_modmdeq.reportlist.Items[i].lastReportDateLimit;
                    // DataTable column lookup falls back to a case-insensitive match, so this name
                    // resolves to the lastReportTime column.
                    tmp["lastreporttime"] = m_modmdeq.reportlist.Items[i].lastreporttime;
                    tmp["reportCnt"] = m_modmdeq.reportlist.Items[i].reportCnt;
                    tmp["reportStatus"] = m_modmdeq.reportlist.Items[i].reportStatus;
                    tmp["suplyCnt"] = m_modmdeq.reportlist.Items[i].suplyCnt;
                    tmp["suplyContStdmt"] = m_modmdeq.reportlist.Items[i].suplyContStdmt;
                    tmp["Button"] = "버튼";
                    // Adding tmp.ItemArray creates a new row with tmp's values; tmp itself is
                    // never attached to the table.
                    m_dtTable.Rows.Add(tmp.ItemArray);
                }
            // The same table instance is bound again after its rows are refilled.
            dataGrid1.ItemsSource = m_dtTable;
        }
        #endregion
        #region btnClose_Click() 닫기
        /// <summary>
        /// 닫기 버튼 클릭
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion

        #region btnReport_Click() 보고 완료
        /// <summary>
        /// 보고 완료 버튼 클릭
        /// </summary>
        private void btnReport_Click(object sender, RoutedEventArgs e)
        {
            // A negative focused-row handle means no data row is selected, so the user is told and
            // nothing is sent.
            if (dataGrid1.View.FocusedRowHandle < 0)
            {
                MessageBox.Show("선택된 내역이 없습니다.");
                return;
            }
            DataRowView row = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;

            if (row == null)
                return;
            // The module signs in again before each report call, using the same credential row as
            // the query.
            DataRow idaPw = m_modmdeq.ObtainIdandPw();
            if (idaPw != null && m_modmdeq.ObtainAccessToken(idaPw[0].ToString(), idaPw[1].ToString(), false))
                m_modmdeq.ReportComplete(row["suplyContStdmt"].ToString());
            // Re-running the query clears and refills the grid, so the reported entry shows its
            // new status.
            ControlsUtil.PerformClick(btnQuery);
        }
        #endregion
    
    }
}

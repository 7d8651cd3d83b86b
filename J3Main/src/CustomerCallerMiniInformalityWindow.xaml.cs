/*
 * Small pop-up that shows a caller's number and customer name, stacked in the bottom-right corner
 * of the work area, and can fade out by itself after a configured delay. The constructor stores
 * the number and name. Window_Loaded then calls ShowAlert, which places, shows and fills the
 * window, and a one-shot timer drives the fade and the close. Refresh_CustInfo reads the customer
 * by m_iCcode, Save inserts a call-history row built from the stored fields, and WriteTelLog
 * appends a line to a text log.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace J3Main
{
    /// <summary>
    /// CustomerCallerMiniInformalityWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class CustomerCallerMiniInformalityWindow : Window
    {
        #region 멤버변수
        DataTable m_CustTable;  //Customer 조회 DataTable
        J3Main.DbObject.CallHistoryTable m_db;
        DataTable m_dtTable_call;
        int m_iCcode;
        string m_sCName;
        string m_sTelNo = string.Empty;
        int m_iChannel;
        string m_sCallDt;
        System.Timers.Timer timer1;
        int x;
        int y;
        #endregion


        /// <summary>
        /// 생성자
        /// </summary>

        public CustomerCallerMiniInformalityWindow(string _telno, string _cname)
        {
            this.InitializeComponent();

            // The call-history table object uses the shared database connection and is what Save
            // writes through.
            this.m_db = new J3Main.DbObject.CallHistoryTable(GVar.Db);
            this.m_sCName = _cname;
            this.m_sTelNo = _telno;
        }
        private bool InitControls()
        {
            tbTelNo.Text = string.Empty;
            tbComp_Name.Text = string.Empty;

            return true;
        }

        private void Refresh_CustInfo()
        {
            string sql = string.Empty;

            sql = @"SELECT comp_name, code, case when biztype=0 then cur_arrear else cur_recvbl end as cur_balance, telno, hpno,
                  TRIM(CONCAT(zipcode , ' ', addr_m , ' ', addr_d)) as address, memo";
            sql += " FROM customers";
            // Looks up one customer by m_iCcode. Only the first returned row fills the text
            // blocks, and an empty result leaves them unchanged.
            sql += string.Format(" WHERE code ={0}", m_iCcode);

            try
            {
                this.m_CustTable = GVar.Db.GetDataTable(sql, true, false);

                //목록에 표시

                if (m_CustTable.Rows.Count > 0)
                {
                    tbTelNo.Text = m_CustTable.Rows[0]["telno"].ToString();
                    tbComp_Name.Text = m_CustTable.Rows[0]["comp_name"].ToString();
                }



            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex, true, "");

                return;
            }
        }
        private void WriteTelLog(string sLog)
        {
            StringBuilder strbuilder = new StringBuilder();

            strbuilder.AppendLine(string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now) + " " + sLog);

            // Each entry is one timestamped line appended to a text file in the application's base
            // directory; any I/O failure is silently ignored.
            string sFilePath = AppDomain.CurrentDomain.BaseDirectory + @"\" + "CID수신목록.txt";

            try
            {
                System.IO.File.AppendAllText(sFilePath, strbuilder.ToString());
            }
            catch (Exception)
            {
            }
        }

        private void Save()
        {
            // select문으로 읽어 옴
            this.m_dtTable_call = this.m_db.GetDataTable("-1");

            //row를 하나 생성하고
            DataRow dr = this.m_dtTable_call.NewRow();

            // The table fetched with the argument -1 supplies the column layout for the new row.
            // The row is added to that local table and then passed to InsertRow for storage.
            // calltype 0 marks an incoming call, and calltime starts at zero.
            dr["uniqid"] = "";
            dr["ccode"] = m_iCcode;  //거래처코드
            dr["callstrdate"] = m_sCallDt;    //전화상담일시
            dr["calltype"] = 0;       //상담종류  0:수신
            dr["callnumber"] = m_sTelNo;       //전화번호

            dr["channel"] = m_iChannel;       //전화번호 , 상담채널(0:유선전화, 1:휴대폰)
            dr["calltime"] = 0;       //전화시간/초
            dr["data_creator"] = GVar.LoginUser.UserCode;
            dr["data_updater"] = GVar.LoginUser.UserCode;


            // datatable 에 add
            this.m_dtTable_call.Rows.Add(dr);

            // 저장
            this.m_db.InsertRow(dr);
        }
        #region Window Event

        public void ShowAlert()
        {
            this.WindowStartupLocation = WindowStartupLocation.Manual;

            string sName = string.Empty;
            // Claims the first name from Alert1 to Alert9 not used by another open pop-up of this
            // type and stacks the window upward by that slot. For example, with a work area 1040
            // pixels high, a 100-pixel window and slot 2, Top is 1040 - 200 - 10 = 830. If all
            // nine names are taken, the loop sets neither Left nor Top.
            for (int i = 1; i < 10; i++)
            {
                sName = "Alert" + i.ToString();

                if (Application.Current.Windows.OfType<CustomerCallerMiniInformalityWindow>().FirstOrDefault(w => w.Name == sName) == null)
                {
                    base.Name = sName;
                    x = (int)SystemParameters.WorkArea.Width - (int)this.Width - 10;
                    y = (int)SystemParameters.WorkArea.Height - (int)this.Height * i - (5 * i);
                    this.Left = x;
                    this.Top = y;
                    break;
                }
            }

            x = (int)SystemParameters.WorkArea.Width - (int)this.Width - 5;
            this.Background = System.Windows.Media.Brushes.SeaGreen;
            Show();


            tbTelNo.Text = m_sTelNo;
            tbComp_Name.Text = m_sCName;


            // 자동으로 닫히기 설정 확인
            if (J3Main.Properties.Settings.Default.PopupCloseUSE_DCS == true && J3Main.Properties.Settings.Default.PopupCloseTime_DCS > 0)
            {
                // Auto-close runs only when it is enabled with a positive delay. The delay is set
                // in seconds, so 5 gives 5000 ms, and AutoReset false makes the timer fire once.
                timer1 = new System.Timers.Timer();
                timer1.Interval = J3Main.Properties.Settings.Default.PopupCloseTime_DCS * 1000;

                timer1.Elapsed += Timer1_Elapsed;
                timer1.AutoReset = false;
                timer1.Start();
            }
        }
       

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ShowAlert();
        }

        private void Window_Closed(object sender, EventArgs e)
        {

        }

        private void Image_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Clicking the image closes the pop-up immediately.
            Close();
        }

        #endregion

        private void Timer1_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // The timer fires on a worker thread, so the fade is started through the window's
            // dispatcher; a two-second opacity animation from 1 to 0 closes the window when it
            // completes.
            this.Dispatcher.Invoke(new Action(() =>
            {
                var animation = new System.Windows.Media.Animation.DoubleAnimation { From = 1, To = 0, Duration = TimeSpan.FromSeconds(2) };
                animation.Completed += (s, _) => this.Close();
                this.BeginAnimation(UIElement.OpacityProperty, animation);
            }));

            // Will close after 2 seconds
        }

        private static List<CustomerCallerMiniInformalityWindow> openWindows = new List<CustomerCallerMiniInformalityWindow>();
    }
}

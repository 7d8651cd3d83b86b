// DataRepairWindow: 각 장부 수치오류 점검 — 거래처마다 현재 미지급(cur_arrear)/미수(cur_recvbl) 잔액을 기초잔액과
// 전표로 다시 계산해 고친다 (RepairListTable.RealBaln, CustomersTable.UpdateCurrentBalanceTotal). 다 마치면 점검한
// 날(LastRepairAllDate)을 남긴다: 이월(DataBoltUpWindow)은 오늘 점검한 장부에서만 진행한다.
using System;
using System.Data;
using System.Windows;
using System.Windows.Threading;
using MjLib;
using J3Main.DbObject;

namespace J3Main
{
    public partial class DataRepairWindow : Window
    {
        private readonly IConfigManager m_cfgForm;

        public DataRepairWindow()
        {
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(GetType().Name);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) { Close(); return; }
            // A missing value defaults to "" and is shown as 없음.
            string sLast = GVar.ConfigDB.GetValue("LastRepairAllDate", "");
            txtLastRepair.Text = "마지막 점검일 : " + (sLast == "" ? "없음" : sLast);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        /// <summary>
        /// 모든 거래처의 현재 잔액을 다시 계산한다. _progress: (처리한 수, 전체 수)마다 불린다. false: 저장 오류.
        /// </summary>
        public static bool RepairCustomerBalances(Action<int, int> _progress)
        {
            // Only customers with a code above 0 are read, in code order.
            DataTable dt = GVar.Db.GetDataTable("SELECT code FROM customers WHERE code > 0 ORDER BY code");
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                int iCode = GMod.ConvertToInt(dt.Rows[i]["code"]);
                double dBuy = RepairListTable.RealBaln(iCode, BizMode.BUY);
                double dSale = RepairListTable.RealBaln(iCode, BizMode.SALE);
                // Stops at the first customer whose update fails. Customers before it keep their
                // new balances.
                if (!CustomersTable.UpdateCurrentBalanceTotal(GVar.Db, iCode.ToString(), dBuy, dSale)) return false;
                // Progress is 1-based. For example, (1, 250) is reported after the first of 250
                // customers.
                if (_progress != null) _progress(i + 1, dt.Rows.Count);
            }
            return true;
        }

        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            // The loop runs on the UI thread, and the Background-priority pump in the callback
            // also processes pending input, so both buttons are disabled to block a second start
            // or a close.
            btnStart.IsEnabled = btnClose.IsEnabled = false;
            Cursor = System.Windows.Input.Cursors.Wait;

            // The callback updates the bar and the text before pumping the dispatcher, so each
            // pump draws the latest count.
            bool bOk = RepairCustomerBalances((done, total) =>
            {
                pgbRepair.Maximum = total;
                pgbRepair.Value = done;
                txtProgress.Text = string.Format("{0:#,##0} / {1:#,##0}", done, total);
                // 화면이 진행을 보이도록 그리기를 돌린다
                Dispatcher.Invoke(DispatcherPriority.Background, new Action(() => { }));
            });

            Cursor = System.Windows.Input.Cursors.Arrow;
            btnStart.IsEnabled = btnClose.IsEnabled = true;

            if (!bOk)
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL, Title);
                return;
            }

            // The date is written only when every customer succeeded, formatted as yyyy-MM-dd.
            GVar.ConfigDB.SetValue("LastRepairAllDate", DateTime.Today.ToString("yyyy-MM-dd"));
            MessageBox.Show("점검을 마쳤습니다.", Title);
            DialogResult = true;
        }
    }
}

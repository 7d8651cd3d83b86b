// DataClearPartWindow: 일부자료삭제 [전문가용] — 고른 기간의 매출/매입(전표와 명세), 입금/출금, 금전출납 자료를 지운다.
// 자료삭제(DataClearWindow)처럼 관리자만, ADMIN 암호를 확인한 뒤에 한다. 지운 뒤 거래처 잔액을 장부로 다시 계산한다
// (DataRepairWindow.RepairCustomerBalances).
using System;
using System.Data.Common;
using System.Windows;
using MjLib;

namespace J3Main
{
    public partial class DataClearPartWindow : Window
    {
        private readonly IConfigManager m_cfgForm;

        public DataClearPartWindow()
        {
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(GetType().Name);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) { Close(); return; }
            dtpDate.ThisMonth();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (GVar.LoginUser.IsAdmin == false)
            {
                MsgBox.ShowExclamation(Properties.Resources.Str04034);
                return;
            }
            if (GVar.Db.GetRowCount("employees", string.Format("login_id = 'ADMIN' AND login_passwd = '{0}'", Crypto.GetSHA256Hash(txtPassword.Password)), false) <= 0)
            {
                MsgBox.ShowError(Properties.Resources.Str04037);
                txtPassword.Focus();
                return;
            }
            if (chkSale.IsChecked != true && chkBuy.IsChecked != true && chkReceive.IsChecked != true && chkPayment.IsChecked != true && chkCashBook.IsChecked != true)
            {
                MessageBox.Show("지울 자료를 고르세요.", Title);
                return;
            }
            if (MsgBox.ShowYesNo(string.Format("{0:yyyy-MM-dd} ~ {1:yyyy-MM-dd} 기간의 자료를 지웁니다.\n\n지운 자료는 되살릴 수 없습니다. 계속하시겠습니까?",
                dtpDate.SelectedDate1, dtpDate.SelectedDate2), Title) == MessageBoxResult.No) return;

            DbParameter[] param = new DbParameter[] {
                GVar.Db.CreateDbParameter("@from", dtpDate.SelectedDate1.Date), GVar.Db.CreateDbParameter("@to", dtpDate.SelectedDate2.Date) };

            Cursor = System.Windows.Input.Cursors.Wait;
            bool bOk = true;
            if (chkSale.IsChecked == true)
                bOk &= GVar.Db.ExecuteNonQuery("DELETE d FROM sale_d AS d INNER JOIN sale_m AS m ON d.midx = m.midx WHERE m.dealdate BETWEEN @from AND @to", param) >= 0
                    && GVar.Db.ExecuteNonQuery("DELETE FROM sale_m WHERE dealdate BETWEEN @from AND @to", param) >= 0;
            if (chkBuy.IsChecked == true)
                bOk &= GVar.Db.ExecuteNonQuery("DELETE d FROM buy_d AS d INNER JOIN buy_m AS m ON d.midx = m.midx WHERE m.dealdate BETWEEN @from AND @to", param) >= 0
                    && GVar.Db.ExecuteNonQuery("DELETE FROM buy_m WHERE dealdate BETWEEN @from AND @to", param) >= 0;
            if (chkReceive.IsChecked == true)
                bOk &= GVar.Db.ExecuteNonQuery("DELETE FROM receive WHERE dealdate BETWEEN @from AND @to", param) >= 0;
            if (chkPayment.IsChecked == true)
                bOk &= GVar.Db.ExecuteNonQuery("DELETE FROM payment WHERE dealdate BETWEEN @from AND @to", param) >= 0;
            if (chkCashBook.IsChecked == true)
                bOk &= GVar.Db.ExecuteNonQuery("DELETE FROM cashbook WHERE sdate BETWEEN @from AND @to", param) >= 0;

            bOk &= DataRepairWindow.RepairCustomerBalances(null);
            Cursor = System.Windows.Input.Cursors.Arrow;

            MessageBox.Show(bOk ? Properties.Resources.MSG_DEL_SUCC : Properties.Resources.MSG_SAVE_FAIL, Title);
            if (bOk) DialogResult = true;
        }
    }
}

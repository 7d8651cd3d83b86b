// CustomerLedgerReportUC: what its first-commit files name and no file had — the query/close/print/excel
// buttons its code-built view wires (print and excel as the screen's own e-mail send lays out the same
// grid), and the grouping and option-slot names its balance rows compare with.
using System.Windows;
using MjWpfControls;
using J3Main.DbObject;

namespace J3Main
{
    public partial class CustomerLedgerReportUC : MdiChildCommon
    {
        /// <summary>
        /// 집계구분 (cmbGroupBy의 순서): 일자별, 품목별, 거래처별일자별, 월별. 결제일별(PAYMENTDATE)은 이 판의
        /// 집계구분 목록에 없다.
        /// </summary>
        public enum GroupBy { DATE = 0, PRODUCT = 1, CUSTOMER_DATE = 2, MONTH = 3, PAYMENTDATE = 4 }

        /// <summary>
        /// isChecked 안의 위치: PayDt(결제일 표시)는 이 판의 옵션창에 없는 자리(chk9)라 늘 꺼져 있다.
        /// </summary>
        static class Column
        {
            public const int PayDt = 8;
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet(dataGrid1);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true))
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            string sTitle = m_PrintTitle == string.Empty ? Title : m_PrintTitle;
            if (isChecked[14] == true && fbCustomersBuy.Code != string.Empty)
                sTitle = fbCustomersBuy.Text + " " + sTitle;

            MjDataGridPrintContent ct = new MjDataGridPrintContent();
            ct.Header.Title = sTitle;
            ct.Header.LeftText = GVar.LoginUser.OfficeName;
            ct.Header.CenterText = Properties.Resources.Str04545 + " " + dtpDate.SelectedDate1.ToShortDateString() + " ~ " + dtpDate.SelectedDate2.ToShortDateString() + ")";
            ct.Header.RightText = getCustomerAcnt(fbCustomersBuy.Code);
            ct.IsLandscape = true;

            dataGrid1.PrintDialog(ct, false, null, true);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1, true, Title, true);
        }
    }
}

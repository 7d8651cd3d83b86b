/*
 * Builds a purchase-order PDF for the current order and hands it to the email window. SendEmail
 * first checks that a customer, detail rows and an order number are present, then asks for an
 * email login. It then fills a print master row, renders the report for a modal preview, exports
 * it as a PDF and opens the send window with it. When that window returns true on a purchase
 * screen, the order's email send date is stamped in buy_ord_m.
 */
using System;
using System.Data;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using System.Windows.Threading;
using DevExpress.Xpf.Grid;
using System.Collections.Concurrent;
using DevExpress.XtraReports.UI;
using MjLib;
using MjLib.DB;
using MjLib.Email;
using MjWpfForms;
using MjWpfForms.Email;
using MjWpfControls;
using J3Main.BaseClasses;
using J3Main.DbObject;
using System.Web;
using J3Main.BaseClasses.Report;
using J3Main.UserControls;

namespace J3Main
{
    /// <summary>
    /// SaleOrderSaveUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleOrderSaveUC : MdiChildCommon
    {
        #region SendEmail(발주서 메일 전송)
        /// <summary>
        /// 발주서 메일 전송
        /// </summary>
        private void SendEmail()
        {
            // An empty customer box stops the send before any window opens or any file is written.
            if (this.fbCustomer.Text == string.Empty)
            {
                MsgBox.ShowExclamation(Properties.Resources.Str04056);
                return;
            }
            // A blank order number is rejected here because it is parsed with int.Parse further
            // down.
            if (m_dtTableDet.Rows.Count < 1 || txtMidx.Text.Trim().Equals(string.Empty))
            {
                MsgBox.ShowError(Properties.Resources.Str04054);
                return;
            }

            // SetOfficeInfo must succeed, because m_dtRowOffice is passed to the report below.
            if (!SetOfficeInfo())
            {
                return;
            }

            this.PrintSetting();

            // This default is replaced in both branches below, so the report always receives the
            // amount caption rather than "VAT".
            string aPrintType = "VAT";

            string aEmail = fbCustomer.Text;
            int aOption = 0;

            // The login dialog comes before the report is built, so cancelling it creates no PDF.
            // Its point and user fields are later copied onto the send window.
            EmailLoginWindow aEmailLoginWindow = new EmailLoginWindow();
            aEmailLoginWindow.Owner = System.Windows.Window.GetWindow(this);
            bool? aResult = aEmailLoginWindow.ShowDialog();
            if (aResult != true) return;

            // m_isPrintVat chooses which total the caption uses: txtTotAmt when set, txtTotSupl
            // otherwise. The fraction is dropped before StringUtil.GetNumberToHangul, but the
            // displayed text is appended unchanged. For a total shown as "1,234", the caption ends
            // with "원정  (\ 1,234)".
            if (m_isPrintVat)
            {
                aPrintType = Math.Truncate(Double.Parse(this.txtTotAmt.Content.ToString())).ToString();
                aPrintType = StringUtil.GetNumberToHangul(aPrintType);
                aPrintType = "일금" + aPrintType + "원정  (";
                aPrintType += "\\";
                aPrintType = aPrintType + " " + this.txtTotAmt.Content.ToString() + ")";
            }
            else
            {
                aPrintType = Math.Truncate(Double.Parse(this.txtTotSupl.Content.ToString())).ToString();
                aPrintType = StringUtil.GetNumberToHangul(aPrintType);
                aPrintType = "일금" + aPrintType + "원정  (";
                aPrintType += "\\";
                aPrintType = aPrintType + " " + this.txtTotSupl.Content.ToString() + ")";
            }

            #region Output Data 설정
            // The row comes from m_dtTableMst.NewRow, so it has the master table's columns, but it
            // is never added to that table. It only feeds the report.
            DataRow dtRowPrintMst = m_dtTableMst.NewRow();
            // Both dates are formatted as yyyy-MM-dd for printing.
            dtRowPrintMst["deliverydate"] = string.Format("{0:yyyy-MM-dd}", m_dtRowMst["deliverydate"]);
            dtRowPrintMst["orddate"] = string.Format("{0:yyyy-MM-dd}", m_dtRowMst["orddate"]);
            dtRowPrintMst["comp_name"] = fbCustomer.Text;
            dtRowPrintMst["telno"] = txtTelNo1.Text;
            dtRowPrintMst["faxno"] = txtFaxNo.Text;
            dtRowPrintMst["midx"] = int.Parse(txtMidx.Text);
            dtRowPrintMst["email"] = m_dtRowCust["email"].ToString();

            //수하인
            dtRowPrintMst["consignee_name"] = fbCustomer2.Text;
            dtRowPrintMst["tracking_number"] = txtTrackingNumber.Text;
            dtRowPrintMst["consignee_telno"] = txtConsigneeTelno.Text;
            dtRowPrintMst["consignee_hpno"] = txtConsigneeHpno.Text;
            dtRowPrintMst["consignee_zipcode"] = txtConsigneeZipcode.Text;
            dtRowPrintMst["consignee_addr_m"] = txtConsigneeAddrM.Text;
            dtRowPrintMst["consignee_addr_d"] = txtConsigneeAddrD.Text;
            dtRowPrintMst["transport_msg"] = txtTransportMsg.Text;
            #endregion

            #region Print To PDF(발주서 PDF 생성)
            CustomDocumentPreviewControl aDocControl = new CustomDocumentPreviewControl();

            System.Data.DataTable dt = new System.Data.DataTable();
            // The report works on a copy, so whatever UpdateDataGridIndex changes does not touch
            // m_dtTableDet, the grid's own detail table.
            dt = m_dtTableDet.Copy();
            UpdateDataGridIndex(dt);

            DevExpress.XtraReports.UI.XtraReport aReport = new J3Main.BaseClasses.Report.BuyOrdeReportr(dtRowPrintMst, dt, null, m_dtRowOffice, aPrintType, columnWidth, m_DataGridPrintWith, m_Items);
            // CreateDocument builds the pages once, and both the preview and the PDF export below
            // use that result.
            aReport.CreateDocument();

            aDocControl.CommandBarStyle = DevExpress.Xpf.DocumentViewer.CommandBarStyle.None;
            aDocControl.DocumentSource = aReport;
            System.Windows.Window aWindow = new System.Windows.Window();
            aWindow.Content = aDocControl;
            aWindow.WindowState = System.Windows.WindowState.Maximized;
            aWindow.Title = Properties.Resources.Str00248;
            // The preview is modal, and the export runs after it closes, however it was closed.
            aWindow.ShowDialog();


            string dirPath = AppDomain.CurrentDomain.BaseDirectory + "ExpBillPrint";
            if (!Directory.Exists(dirPath)) Directory.CreateDirectory(dirPath);

            // The file name joins the customer text, passed through GMod.SpecialCharChange, with a
            // yyMMdd_HHmmss stamp. At 14:05:09 the name ends in "_140509.pdf", so repeated sends
            // do not overwrite each other.
            string aFileName = dirPath + "\\발주서_" + GMod.SpecialCharChange(aEmail, "") + System.DateTime.Now.ToString("yyMMdd_HHmmss") + ".pdf";
            aReport.ExportToPdf(aFileName);

            #endregion

            #region 이메일 발송 팝업창

            string[] aFiles = { aFileName };
            if (aFiles[0] != string.Empty)
            {
                bool aShowProgressBar = true;
                // With the AddonToolSmart option on, the send window is opened without its
                // progress bar.
                if (GVar.ConfigDB.AddonToolSmart)
                {
                    aShowProgressBar = false;
                }

                // The customer's contact rows are loaded by the selected customer code and passed
                // to the send window.
                DataTable cusContactDt = CustomerContactTable.GetDataTableWithCustomerCode(this.fbCustomer.Code);

                // The send date is written only when the email window returns true, the screen is
                // a purchase order (buy_ord_m) and a master row exists, so unsaved orders are never stamped.
                if ((new SendEmailWindow(GVar.ConfigEmail, GVar.LoginUser.OfficeName, aEmail, m_dtRowCust["email"].ToString(),
                    aFiles[0], GVar.CRYPT_KEY, aOption, String.Format("[{0}]발주서", GVar.LoginUser.OfficeName), aShowProgressBar, m_dtRowCust["email_add"].ToString(), cusContactDt, m_cfgGridMail, GVar.ConfigDB.OptMailCap)
                {
                    Owner = System.Windows.Window.GetWindow(this),
                    m_nCurPoint = aEmailLoginWindow.m_nCurPoint,
                    m_bFixedPoint = aEmailLoginWindow.m_bFixedPoint,
                    m_sExprieDate = aEmailLoginWindow.m_sExprieDate,
                    m_sPtUserID = aEmailLoginWindow.m_sPtUserID,
                    m_sPtUserName = aEmailLoginWindow.m_sPtUserName
                }).ShowDialog() == true
                && m_bizMode == BizMode.BUY
                && m_dtRowMst != null) //이메일전송이 성공하였을 경우
                {
                    //매입발주 이메일전송일자 설정.
                    long aMidx;
                    // The midx comes from the loaded master row, not from the text box. It is
                    // formatted with the invariant culture before being joined into the SQL text.
                    if (long.TryParse(m_dtRowMst["midx"].ToString(), out aMidx))
                    {
                        string query = "update buy_ord_m set email_send_date = now() where midx=" + aMidx.ToString(CultureInfo.InvariantCulture);
                        GVar.Db.ExecuteNonQuery(query);
                    }
                }
            }
            #endregion
        }
        #endregion //SendEmail(발주서 메일 전송)
    }
}

/*
 * Sends a tax-refund cancellation for a stored refund and records the reversal. The cancel method
 * reads the taxrefunddata row for the given master index and the office data, then builds a
 * caret-separated request. It posts the request with WinHttp and parses the JSONP reply, inserting
 * a negated taxrefunddata row on success or showing the error code otherwise.
 * CheckTaxRefundPossible fills m_dTaxPriceTotalList, which that insert reads, and SqlLiteral
 * escapes the text values written into it.
 */
using DevExpress.Xpf.Grid;
using J3Main.UserControls;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Text;
using System.Windows;

namespace J3Main
{
    /// <summary>
    /// PosWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PosWindow : Window
    {
        /// <summary>
        /// A taxrefunddata row with midx equal to _iNidx must exist, because Rows[0] is read before
        /// anything is sent.
        /// </summary>
        private void SendTaxRefund_KICC_Cancel(int _iNidx)
        {
            var sSql = default(string);
            var sParam = default(string);

            sSql = "SELECT * FROM"
                 + " taxrefunddata AS s"
                 + " WHERE"
                 + string.Format(" s.midx = {0}", _iNidx);

            var oData = GVar.Db.GetDataTable(sSql);
            var oDataOffice = this.GetOfficeData().Copy();

            // Each "^" closes one field, so the empty fields stay as bare carets and every field
            // keeps its position.
            sParam = "T2^";
            sParam += DateTime.Now.ToString("yyyyMMdd") + "^";
            sParam += string.Format("{0}^", oData.Rows[0]["recv_tot_price"]);
            sParam += "00^";
            sParam += string.Format("{0}^", oData.Rows[0]["agreedate"]);
            sParam += string.Format("{0}^", oData.Rows[0]["agreeno"]);
            sParam += "^";
            sParam += "^";
            sParam += "^";
            sParam += "^";
            sParam += "^";
            sParam += "30^";
            sParam += string.Format("{0}^", oData.Rows[0]["recv_vat"]);
            // The product list is wrapped in pipes and sent as a single field.
            sParam += "|" + this.TaxRefund_MakeProdList() + "|^";
            sParam += "^";
            // A refund_type of "1" sends "PR"; any other value sends "40".
            if (oData.Rows[0]["refund_type"].ToString().Equals("1"))
            {
                sParam += "PR^";
            }
            else
            {
                sParam += "40^";
            }
            sParam += "^";
            sParam += string.Format("{0}#{1}#{2}", m_sPassPortName, m_sPassPortNumber, m_sPassPortCountry) + "^";
            sParam += string.Format("{0}^", oData.Rows[0]["total_qty"]);
            sParam += "^";
            sParam += "^";
            sParam += "^";
            // The office fields are joined with '#', and the business number has its hyphens
            // removed.
            sParam += string.Format("{0}#{1}#{2}#{3}#{4}^", oDataOffice.Rows[0]["comp_sn"].ToString().Replace("-", ""), oDataOffice.Rows[0]["comp_name"].ToString(), oDataOffice.Rows[0]["ceo_name"].ToString(), oDataOffice.Rows[0]["addr"].ToString(), oDataOffice.Rows[0]["telno1"].ToString());
            sParam += "^";
            sParam += "^";
            sParam += "^";
            sParam += "^";
            sParam += "^";
            sParam += "^";
            sParam += "^";
            sParam += "^";
            sParam += "^";
            sParam += "^";
            sParam += "^";
            sParam += "^";
            sParam += "^";

            // "%" is replaced first so the escapes added afterwards are not encoded again, e.g.
            // "A&B 5%" becomes "A%26B%205%25".
            sParam = sParam.Replace("%", "%25").Replace("&", "%26").Replace("+", "%2B").Replace(" ", "%20");
            var sURL = string.Format("{0}?{1}&REQ={2}", tb_url, cb, sParam);
            // '#' is escaped only after the URL is assembled; left bare, it would start the URL
            // fragment and cut off the rest of REQ, including the passport and office fields.
            sURL = sURL.Replace("#", "%23");

            // The request opens asynchronously, but WaitForResponse blocks until a reply arrives
            // or the 60-second timeouts end.
            dynamic http_object = Activator.CreateInstance(Type.GetTypeFromProgID("WinHttp.WinHttpRequest.5.1"));

            http_object.SetTimeouts(60000, 60000, 60000, 60000);
            http_object.Open("POST", sURL, true);

            http_object.Send();
            http_object.WaitForResponse();

            var ox = default(string);
            // The body is decoded with the system default code page, and an empty reply skips all
            // handling with no message.
            bool oStatus = (string.IsNullOrEmpty(ox = Encoding.Default.GetString(http_object.ResponseBody)));

            if (!oStatus)
            {
                var dic = ParseJsonp(ox);

                var sReturnCode = GetTagValue(dic, "RS04");
                var sReturnMessage = GetTagValue(dic, "RS10");

                // Only RS04 "0000" counts as success; RS16 carries the detail text for any other
                // code.
                if (sReturnCode.Equals("0000"))
                {
                    m_taxRefund_AgreeNO = GetTagValue(dic, "RS09");

                    sSql = "";
                    sSql = "INSERT INTO taxrefunddata (agreeno, agreedate, returnstate, recv_tot_price, recv_vat, dpl_tax, ic_tax, total_qty, refund_price, refund_type, SerialNumber, terminalID, passport_Number, passport_Name, passport_NA, data_created, data_creator, data_updater)";
                    sSql += " VALUES";
                    sSql += " (";
                    sSql += string.Format("'{0}', ", SqlLiteral(m_taxRefund_AgreeNO));
                    // The first six characters of RS07 are stored as agreedate, so RS07 must be at
                    // least six characters long.
                    sSql += string.Format("'{0}', ", SqlLiteral(GetTagValue(dic, "RS07").Substring(0, 6)));
                    sSql += string.Format("{0}, ", 1);
                    // The amounts are negated so the cancellation row offsets the original, e.g. a
                    // total of 20000 is stored as -20000.
                    sSql += string.Format("{0}, ", m_dTaxPriceTotalList[0] * -1);
                    sSql += string.Format("{0}, ", double.Parse(GetTagValue(dic, "RS12")) * -1);
                    sSql += string.Format("{0}, ", double.Parse(GetTagValue(dic, "RS14")) * -1);
                    sSql += string.Format("{0}, ", double.Parse(GetTagValue(dic, "RS13")) * -1);
                    sSql += string.Format("{0}, ", this.TaxRefund_TotalQty());
                    sSql += string.Format("'{0}', ", double.Parse(GetTagValue(dic, "RS10")) * -1);
                    // refund_type is 1 in refund state when txtTaxRefund, with commas removed, is
                    // above zero, e.g. "1,500" becomes 1500, which gives 1.
                    if (m_bIsTaxRefundState && double.Parse(txtTaxRefund.Text.Replace(",", "")) > 0)
                    {
                        sSql += string.Format("{0}, ", 1);
                    }
                    else if (m_bIsTaxRefundState)
                    {
                        sSql += string.Format("{0}, ", 0);
                    }
                    sSql += string.Format("'{0}', ", SqlLiteral(GetTagValue(dic, "RS30")));
                    sSql += string.Format("'{0}', ", SqlLiteral(GetTagValue(dic, "RQ02")));
                    sSql += string.Format("'{0}', ", MjLib.Crypto.EncryptDES(m_sPassPortNumber, "<DESKEY>"));
                    sSql += string.Format("'{0}', ", MjLib.Crypto.EncryptDES(m_sPassPortName, "<DESKEY>"));
                    sSql += string.Format("'{0}', ", MjLib.Crypto.EncryptDES(m_sPassPortCountry, "<DESKEY>"));
                    sSql += string.Format("{0}, ", "NOW()");
                    sSql += string.Format("{0}, ", GVar.LoginUser.UserCode);
                    sSql += string.Format("{0} ", GVar.LoginUser.UserCode);
                    sSql += ")";
                    GVar.Db.ExecuteNonQuery(sSql);
                }
                else
                {
                    var sDetailmessage = GetTagValue(dic, "RS16");
                    MjLib.MsgBox.ShowError(string.Format("오류코드 : {0}\n{1}", sReturnCode, sDetailmessage), "텍스리펀취소 오류");
                }
            }
        }

        /// <summary>
        /// A null value becomes empty; backslashes are doubled and quotes are doubled, e.g. O'B\
        /// becomes O''B\\.
        /// </summary>
        private static string SqlLiteral(string _sValue)
        {
            if (_sValue == null)
            {
                return string.Empty;
            }
            return _sValue.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Shows an error and returns false when there are more than 50 lines or the taxable total
        /// is below 15000 (14999 fails, 15000 passes).
        /// </summary>
        private bool CheckTaxRefundPossible()
        {
            if (m_dtTableDet.Rows.Count > 50)
            {
                MjLib.MsgBox.ShowError("텍스리펀이 가능한 상품의 최대 항목 수는 50개 입니다.", "");
                return false;
            }

            // The totals are kept in the field, and index 0 is the value the cancel insert
            // negates.
            m_dTaxPriceTotalList = GetTaxFreeTotalPrice();
            if (m_dTaxPriceTotalList[0] < 15000)
            {
                MjLib.MsgBox.ShowError("과세 합계금액이 최소금액(15,000원)보다 작습니다.", "");
                return false;
            }

            return true;
        }

        /// <summary>
        /// The finder code is parsed with int.Parse, and focus returns to txtInput even when no
        /// customer is chosen.
        /// </summary>
        private void fbCustomer_ReTryEnterKeyDown(object sender, int extra1)
        {
            if (!string.IsNullOrEmpty(fbCustomer.Code))
            {
                RefreshCustomerInfo(int.Parse(fbCustomer.Code));
            }
            txtInput.Focus();
        }
    }
}

/*
 * Cancels a stored tax refund through the KICC agent and records the cancellation.
 * SendTaxRefund_KICC_Cancel reads the original refund row and the office data, then builds a
 * caret-delimited request from them and from window fields. The m_sProdList and m_sTaxRefund_*
 * fields must be set before the call. The request is percent-encoded into a URL and posted through
 * WinHttp, and the JSONP reply is read with ParseJsonp and GetTagValue. On result "0000" a row
 * with negated amounts is inserted into taxrefunddata; otherwise the returned message is shown.
 */
using MjLib;
using MjLib.DB;
using MjWpfControls;
using Newtonsoft.Json;
using OpenNETCF.Desktop.Communication;
using System;
using System.Data;
using System.Runtime.Remoting.Contexts;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using J3Main.UserControls;
using System.Speech;
using System.Speech.Synthesis;
using NAudio.Wave;
using System.IO.Ports;
using DevExpress.XtraPrinting;
using DevExpress.Xpf.DocumentViewer;
using System.Net.Http;

namespace J3Main
{
    /// <summary>
    /// PosCashPayWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PosCashPayWindow : Window
    {
        public enum CashPayType : int
        {
            CASH = 0,
            RECEIPT = 1,
            CARD = 2,
        }

        private static readonly TimeSpan CardApproveQuietTime = TimeSpan.FromMilliseconds(400);

        /// <summary>
        /// Doubles backslashes and single quotes so the value can sit inside a quoted SQL literal,
        /// e.g. O'Neil becomes O''Neil; null becomes an empty string.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? "" : value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Requires a taxrefunddata row for _iNidx, because dt.Rows[0] is read without a check and
        /// throws if the table is empty.
        /// </summary>
        private void SendTaxRefund_KICC_Cancel(int _iNidx)
        {
            var sql = $"";

            #region 원거래 데이터 갖고 오기

            sql = $"SELECT * FROM";
            sql += $" taxrefunddata AS s";
            sql += $" WHERE";
            // _iNidx is an int, so it can go into the SQL text without quoting or escaping.
            sql += $" s.midx = {_iNidx}";

            var dt = GVar.Db.GetDataTable(sql, true, false);

            #endregion

            #region 업체 정보 갖고 오기

            var dt2 = this.GetOfficeData().Copy();

            #endregion

            #region 전문 만들기

            // Each field ends with '^' and the receiver reads fields by position, so the empty '^'
            // entries hold places; removing one shifts every later field.
            string szData = "";

            szData += "T2" + "^";                                     //(취소코드)
            szData += DateTime.Now.ToString("yyyyMMdd") + "^";        //(취소 날짜)
            szData += $"{dt.Rows[0]["recv_tot_price"]}" + "^";        //(취소 금액, 결제 총 금액)
            szData += "00" + "^";                                //(이전에 발행된 결제 키, 응답 전문 RS28의 10글자 + 입력창 00)
            szData += $"{dt.Rows[0]["agreedate"]}" + "^";             //(원 거래 일자)
            szData += $"{dt.Rows[0]["agreeno"]}" + "^";               //(원 승인번호)
            szData += "^";
            szData += "^";
            szData += "^";
            szData += "^";
            szData += "^";
            szData += "30" + "^";                           //(지정된 값, 고정값)
            szData += $"{dt.Rows[0]["recv_vat"]}" + "^";              //(환급 세액)
            szData += "|" + m_sProdList + "|" + "^";             //(판매 품목)
            szData += "^";
            //(환급 받을 방법 코드)
            if (dt.Rows[0]["refund_type"].ToString().Equals("1")) { szData += "PR" + "^"; }
            else { szData += "40" + "^"; }
            szData += "^";
            szData += $"{m_sTaxRefund_Name}#{m_sTaxRefund_PassPort}#{m_sTaxRefund_Country}" + "^";                      //(한글명 + 외국인 여권번호 + 국적코드)
            szData += $"{dt.Rows[0]["total_qty"]}" + "^";             //(판매 품목 건수)
            szData += "^";
            szData += "^";
            szData += "^";
            // Hyphens are removed from the business number, e.g. 123-45-67890 becomes 1234567890.
            szData += $"{dt2.Rows[0]["comp_sn"].ToString().Replace("-", "")}#{dt2.Rows[0]["comp_name"]}#{dt2.Rows[0]["ceo_name"]}#{dt2.Rows[0]["addr"]}#{dt2.Rows[0]["telno1"]}" + "^";      //(소매업체 사업자번호)
            szData += "^";
            szData += "^";                              //(현지 환불시 ATM사용할 경우 사용할 사용자 언어 코드 Default는 KOR(한국어))
            szData += "^";
            szData += "^";
            szData += "^";
            szData += "^";
            szData += "^";
            szData += "^";
            szData += "^";
            szData += "^";
            szData += "^";
            szData += "^";
            szData += "^";

            #endregion

            #region Win32 API 사용

            string szUrl1 = "";

            // '%' is encoded first so the escapes added afterwards are not encoded again, e.g.
            // "5%+" becomes "5%25%2B".
            szData = szData.Replace("%", "%25").Replace("&", "%26").Replace("+", "%2B").Replace(" ", "%20");
            szUrl1 = $"{tb_url}?{cb}&REQ={szData}";
            // '#' is encoded after the URL is built, because an unencoded '#' would start a URL
            // fragment and cut off the rest of the request.
            szUrl1 = szUrl1.Replace("#", "%23");

            // The WinHttp COM object is late-bound through dynamic, so its member calls are
            // resolved only at run time.
            dynamic xmlhttp = Activator.CreateInstance(Type.GetTypeFromProgID("WinHttp.WinHttpRequest.5.1"));
            xmlhttp.SetTimeouts(60000, 60000, 60000, 60000);             // 타임아웃 설정, 60초
            // With async set to true, Send returns at once, and WaitForResponse blocks until the
            // reply arrives or the 60-second timeouts expire.
            xmlhttp.Open("POST", szUrl1, true);       // 최초 전문 보낼 경우 //결제방식(POST/GET), url, true 하면 비동기며, receive를 기다리지 않고 진행
            xmlhttp.Send();                                              // 서버에 보내기
            xmlhttp.WaitForResponse();                                  // 비동기인 경우 wait
            var response = xmlhttp.ResponseBody;                      // 서버 응답
            // The reply bytes are decoded with the system's default ANSI code page.
            string sText = Encoding.Default.GetString(response);

            #endregion

            // An empty reply ends the method with no message and no database change.
            if (!string.IsNullOrEmpty(sText))
            {
                var map = ParseJsonp(sText);

                string sResultCode = GetTagValue(map, "RS04");
                string sAgreeTime = GetTagValue(map, "RS10");

                if (sResultCode.Equals("0000"))
                {
                    m_taxRefund_AgreeNO = GetTagValue(map, "RS09");

                    sql = "";
                    sql += $"INSERT INTO taxrefunddata (agreeno, agreedate, returnstate, recv_tot_price, recv_vat, dpl_tax, ic_tax, total_qty, refund_price, refund_type, SerialNumber, terminalID, passport_Number, passport_Name, passport_NA, data_created, data_creator, data_updater)";
                    sql += $" VALUES";
                    sql += $" (";
                    sql += $"'{SqlEscape(m_taxRefund_AgreeNO)}', ";                             //승인번호
                    // Only the first six characters of RS07 are stored, and Substring throws if
                    // RS07 is shorter.
                    sql += $"'{SqlEscape(GetTagValue(map, "RS07").Substring(0, 6))}', ";        //승인일시
                    sql += $"{1}, ";                                                     //환불구분
                    // Amounts are negated so the cancel row offsets the original one, e.g. a total
                    // of "12,000" is stored as -12000.
                    sql += $"{double.Parse(m_dtTable.Rows[0]["total"].ToString().Replace(",", "")) * -1}, ";            //구매금액
                    sql += $"{double.Parse(GetTagValue(map, "RS12")) * -1}, ";       //부가세
                    sql += $"{double.Parse(GetTagValue(map, "RS14")) * -1}, ";       //개소세
                    sql += $"{double.Parse(GetTagValue(map, "RS13")) * -1}, ";       //관세
                    sql += $"{m_sProdListTotal}, ";
                    sql += $"'{double.Parse(GetTagValue(map, "RS10")) * -1}', ";      //환불금액
                    // The completion flag is 1 only when TRS is in use and m_sTaxRefundPrice is
                    // above zero; with TRS off, no value is added at this point.
                    if (m_bUseTRS && double.Parse(m_sTaxRefundPrice) > 0)
                    {
                        sql += $"{1}, ";    //환불완료 체크
                    }
                    else if (m_bUseTRS)
                    {
                        sql += $"{0}, ";    //환불완료 체크
                    }
                    sql += $"'{SqlEscape(GetTagValue(map, "RS30"))}', ";                        //Serial Number
                    sql += $"'{SqlEscape(GetTagValue(map, "RQ02"))}', ";                        //단말기번호
                    // Passport number, name and country are stored DES-encrypted rather than as
                    // plain text.
                    sql += $"'{MjLib.Crypto.EncryptDES(m_sTaxRefund_PassPort, "<DESKEY>")}', ";           //여권번호
                    sql += $"'{MjLib.Crypto.EncryptDES(m_sTaxRefund_Name, "<DESKEY>")}', ";                //이름
                    sql += $"'{MjLib.Crypto.EncryptDES(m_sTaxRefund_Country, "<DESKEY>")}', ";           //국적
                    sql += $"{"NOW()"}, ";                                  //생성일시
                    sql += $"{GVar.LoginUser.UserCode}, ";                  //생성자
                    sql += $"{GVar.LoginUser.UserCode} ";                  //수정자
                    sql += ")";
                    GVar.Db.ExecuteNonQuery(sql);
                }
                else
                {
                    // On failure, RS16 holds the message text that is shown together with the
                    // result code.
                    string sResultMsg = GetTagValue(map, "RS16");

                    MsgBox.ShowError($"오류코드 : {sResultCode}\n{sResultMsg}", "텍스리펀취소 오류");
                }
            }
        }
    }

}

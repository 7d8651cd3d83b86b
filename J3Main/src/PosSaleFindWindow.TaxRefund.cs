/*
 * Cancels an earlier tax refund approval through a local refund agent and records the
 * cancellation. SendTaxRefund_KICC_Cancel reads the stored original approval and the office
 * details, builds a "^"-separated request (with the item list from TaxRefund_MakeProdList), sends
 * it as a WinHttp POST and parses the JSONP reply with ParseJsonp and GetTagValue. On success it
 * fills m_ListTaxRefundReturnData with eleven positional values and shows the refund totals taken
 * from m_dtTable_receipt. InsertTaxRefundData reads those values by index, so it must run only
 * after the cancel call has returned true. Both methods also share the passport fields and
 * m_dtTable_det.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using MjLib.DB;
using DevExpress.Xpf.Printing;
using System.Text.RegularExpressions;
using System.Data;
using System.Data.SqlClient;
using System.Speech.Synthesis;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Scheduler;
using DevExpress.Utils;
using Binding = System.Windows.Data.Binding;
using Brushes = System.Windows.Media.Brushes;
using Color = System.Windows.Media.Color;
using Image = System.Windows.Controls.Image;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using Point = System.Windows.Point;
using Exception = System.Exception;

namespace J3Main
{
    /// <summary>
    /// PosSaleFindWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PosSaleFindWindow : Window
    {
        /// <summary>
        /// Returns true only when the agent answers with code "0000" and all eleven result values
        /// have been collected. A missing original approval or office row shows an error and
        /// returns false before any request is sent. A reply that isn't in callback form makes
        /// ParseJsonp throw, and that exception is not caught here.
        /// </summary>
        private bool SendTaxRefund_KICC_Cancel(int _iNidx)
        {
            // The list is cleared first, so a failed lookup can't leave the previous call's values
            // behind for InsertTaxRefundData.
            m_ListTaxRefundReturnData.Clear();

            string sSql = "";
            string REQ_Data = "";

            // 텍스리펀 원승인 자료 조회하기
            sSql = "SELECT * FROM";
            sSql += " taxrefunddata AS s";
            sSql += " WHERE";
            // _iNidx is the receive key of the original sale, and only the first matching row is
            // read below.
            sSql += string.Format(" s.recv_nidx = {0}", _iNidx);

            DataTable dt = GVar.Db.GetDataTable(sSql, true, false);

            // 사업자 정보 알아오기
            DataTable dt_2 = GetOfficeData();

            if (dt == null || dt.Rows.Count == 0 ||
                dt_2 == null || dt_2.Rows.Count == 0)
            {
                // 원승인 또는 사업자 정보 없음
                MjLib.MsgBox.ShowError("텍스리펀 원승인 자료나 사업장 정보가 없습니다.", "텍스리펀 취소 오류");
                return false;
            }

            // Each field ends with "^", and the receiver reads the fields by position. The order
            // of these appends is the message layout, so adding or removing a line shifts every
            // later field.
            REQ_Data += "T2" + "^";                                         // 거래구분
            REQ_Data += System.DateTime.Now.ToString("yyyyMMdd") + "^";     // 거래일자
            REQ_Data += string.Format("{0}^", dt.Rows[0]["recv_tot_price"]);// 판매금액
            REQ_Data += "00" + "^";                                         // 할부개월수
            REQ_Data += string.Format("{0}^", dt.Rows[0]["agreedate"]);   // 원승인일자
            REQ_Data += string.Format("{0}^", dt.Rows[0]["agreeno"]);     // 원승인번호
            REQ_Data += "" + "^";                                           // 예비항목1          // 주분류
            REQ_Data += "" + "^";                                           // 예비항목1          // 주분류
            REQ_Data += "" + "^";                                           // 예비항목2
            REQ_Data += "" + "^";                                           // 예비항목3
            REQ_Data += "" + "^";                                           // 예비항목4
            REQ_Data += "30" + "^";                                         // 카드사코드;
            REQ_Data += string.Format("{0}^", dt.Rows[0]["recv_vat"]); ;   // 부가세        // 부가세
            // The item list is wrapped in "|" so that its own "^" and "#" separators stay inside
            // this single field.
            REQ_Data += "|" + TaxRefund_MakeProdList() + "|" + "^";         // 항목리스트    // 항목리스트
            REQ_Data += "" + "^";                                           // 예비항목5
            // A stored refund_type of "1" sends "PR" in this field, and any other value sends
            // "40".
            if (dt.Rows[0]["refund_type"].ToString().Equals("1"))
            {
                REQ_Data += "PR" + "^";                                     // 예비항목6          // 별도환급방식여부
            }
            else
            {
                REQ_Data += "40" + "^";                                     // 예비항목6          // 별도환급방식여부
            }
            REQ_Data += "" + "^";                                           // 예비항목7
            // Passport name, number and country are joined with "#" in that order. They come from
            // the window's fields, not from the stored approval row.
            REQ_Data += string.Format("{0}#{1}#{2}", m_sPassPortName, m_sPassPortNumber, m_sPassPortCountry) + "^"; // 예비항목8
            REQ_Data += string.Format("{0}^", dt.Rows[0]["total_qty"]);     // 예비항목9          // 총수량
            REQ_Data += "" + "^";                                           // 예비항목10
            REQ_Data += "" + "^";                                           // 예비항목11
            REQ_Data += "" + "^";
            // The office registration number has its dashes removed. The five office values are
            // joined with "#".
            REQ_Data += string.Format("{0}#{1}#{2}#{3}#{4}^", dt_2.Rows[0]["comp_sn"].ToString().Replace("-", ""), dt_2.Rows[0]["comp_name"].ToString(), dt_2.Rows[0]["ceo_name"].ToString(), dt_2.Rows[0]["addr"].ToString(), dt_2.Rows[0]["telno1"].ToString()); // 예비항목12
            REQ_Data += "" + "^";                                           // 예비항목13
            REQ_Data += "" + "^";                                           // 예비항목14
            REQ_Data += "" + "^";                                           // 예비항목15
            REQ_Data += "" + "^";                                           // 예비항목16
            REQ_Data += "" + "^";                                           // 예비항목17
            REQ_Data += "" + "^";                                           // 예비항목18
            REQ_Data += "" + "^";                                           // 예비항목19
            REQ_Data += "" + "^";                                           // 예비항목20
            REQ_Data += "" + "^";
            REQ_Data += "" + "^";
            REQ_Data += "" + "^";
            REQ_Data += "" + "^";
            REQ_Data += "" + "^";

            string url = "";

            // "%" is escaped first, so the "%" signs added by the later replacements aren't
            // escaped a second time. For example, "A&B C" becomes "A%26B%20C".
            REQ_Data = REQ_Data.Replace("%", "%25").Replace("&", "%26").Replace("+", "%2B").Replace(" ", "%20");
            url = string.Format("{0}?{1}&REQ={2}", tb_url, cb, REQ_Data);
            // "#" is escaped across the whole URL after it is assembled, because anything after an
            // unescaped "#" is treated as a fragment and not sent.
            url = url.Replace("#", "%23");

            // The WinHttp COM object is created from its ProgID and used through dynamic, so its
            // calls are bound at run time.
            dynamic objV = Activator.CreateInstance(Type.GetTypeFromProgID("WinHttp.WinHttpRequest.5.1"));

            // The resolve, connect, send and receive timeouts are each 60,000 ms.
            objV.SetTimeouts(60000, 60000, 60000, 60000);

            // The request is opened asynchronously, so the WaitForResponse call below is what
            // blocks until the reply arrives or a timeout hits. All data travels in the URL, and
            // Send has no body.
            objV.Open("POST", url, true);

            //Call POST
            objV.Send();

            //Get Response
            objV.WaitForResponse();

            // The response bytes are decoded with Encoding.Default, so the resulting text depends
            // on that platform encoding.
            String strResult = Encoding.Default.GetString(objV.ResponseBody);
            string sOperCode = "";
            m_ListTaxRefundReturnData.Clear();
            if (!string.IsNullOrEmpty(strResult))
            {
                // JSONP 파싱
                Dictionary<string, string> parsedData = ParseJsonp(strResult);

                sOperCode = GetTagValue(parsedData, "RS04");
                GetTagValue(parsedData, "RS10");
                // "0000" is the only result code treated as success. Any other code is shown to
                // the user together with the RS16 text.
                if (sOperCode.Equals("0000"))
                {
                    // The order here is the contract with InsertTaxRefundData: 0 agreeno, 1
                    // agreedate, 2 recv_tot_price, 3 recv_vat, 4 dpl_tax, 5 ic_tax, 6 total_qty, 7
                    // refund_price, 8 refund_type, 9 SerialNumber, 10 terminalID.
                    m_ListTaxRefundReturnData.Add(GetTagValue(parsedData, "RS09"));
                    // Substring(0, 6) throws when RS07 is shorter than six characters, including
                    // when the tag is absent and GetTagValue returns "".
                    m_ListTaxRefundReturnData.Add(GetTagValue(parsedData, "RS07").Substring(0, 6));
                    m_ListTaxRefundReturnData.Add(dt.Rows[0]["recv_tot_price"].ToString());
                    m_ListTaxRefundReturnData.Add(GetTagValue(parsedData, "RS12"));
                    m_ListTaxRefundReturnData.Add(GetTagValue(parsedData, "RS14"));
                    m_ListTaxRefundReturnData.Add(GetTagValue(parsedData, "RS13"));
                    m_ListTaxRefundReturnData.Add(dt.Rows[0]["total_qty"].ToString());
                    m_ListTaxRefundReturnData.Add(GetTagValue(parsedData, "RS10"));
                    m_ListTaxRefundReturnData.Add(dt.Rows[0]["refund_type"].ToString());
                    m_ListTaxRefundReturnData.Add(GetTagValue(parsedData, "RS30"));
                    m_ListTaxRefundReturnData.Add(GetTagValue(parsedData, "RQ02"));

                    // Taxrefund 환급금액 표시
                    ZALRORIA.TaxRefund.TaxRefundResultDialog dlg = new ZALRORIA.TaxRefund.TaxRefundResultDialog();
                    dlg.m_dTotalPrice = 0;
                    dlg.m_dTotalReturnPrice = 0;

                    double dPrice_Card = 0;
                    double dPrice_Cash = 0;
                    double dPrice_Etc = 0;

                    // Receipt rows are totalled by payment type, and rows labelled as the refund
                    // amount are skipped. Every "total" must parse as a number. For example, card
                    // 30000 plus cash 20000 gives a return price of 50000.
                    for (int i = 0; i < m_dtTable_receipt.Rows.Count; i++)
                    {
                        DataRow dr = m_dtTable_receipt.Rows[i];

                        if (!dr["dealtypename"].ToString().Equals("환급금액"))
                        {
                            if (dr["dealtypename"].ToString().Equals("카드"))
                                dPrice_Card += double.Parse(dr["total"].ToString());
                            else if (dr["dealtypename"].ToString().Equals("현금"))
                                dPrice_Cash += double.Parse(dr["total"].ToString());
                            else
                                dPrice_Etc += double.Parse(dr["total"].ToString());
                        }
                    }

                    if (dt.Rows[0]["refund_type"].ToString().Equals("0"))
                    {
                        dlg.m_dReturnPrice = dPrice_Card + dPrice_Cash + dPrice_Etc;
                    }
                    else
                    {
                        dlg.m_dReturnPrice = dPrice_Card + dPrice_Cash + dPrice_Etc;
                    }

                    // Dialog 메시지 설정
                    string sCashReturn = dPrice_Cash.ToString();
                    string sCardReturn = dPrice_Card.ToString();
                    string sMsgEtc = "";

                    // A payment type is left out of the message when its total's text is "0". For
                    // example, cash 20000 and card 0 gives "환불금액:20,000" followed by a single " -
                    // 현금 : 20,000" line.
                    if (!sCashReturn.Equals("0"))
                        sMsgEtc = string.Format(" - 현금 : {0:#,###}", double.Parse(sCashReturn));

                    if (!sCardReturn.Equals("0"))
                    {
                        if (!string.IsNullOrEmpty(sMsgEtc))
                            sMsgEtc += "\n";
                        sMsgEtc += string.Format(" - 카드 : {0:#,###}", double.Parse(sCardReturn));
                    }

                    // The headline amount is cash plus card only; other payment types count toward
                    // m_dReturnPrice but not toward this figure.
                    dlg.m_sMessage = string.Format("환불금액:{0:#,###}\n{1}", double.Parse(sCashReturn) + double.Parse(sCardReturn), sMsgEtc);



                    // The dialog is modal, so the method doesn't return until it is closed.
                    dlg.ShowDialog();
                }
                else
                {
                    string strReason = GetTagValue(parsedData, "RS16");
                    MjLib.MsgBox.ShowError(string.Format("오류코드 : {0}\n{1}", sOperCode, strReason), "텍스리펀 오류");
                }
            }

            // Only the success path adds entries, so a count of eleven means the cancellation was
            // approved.
            return (m_ListTaxRefundReturnData.Count == 11);
        }

        /// <summary>
        /// Writes a taxrefunddata row for the cancelling receive record _iNewNidx and then links
        /// that receive row to it. It indexes entries 0 to 10 of m_ListTaxRefundReturnData, so it
        /// needs a prior successful cancel call.
        /// </summary>
        private void InsertTaxRefundData(int _iNewNidx)
        {
            string sSql = "";

            sSql = "INSERT INTO taxrefunddata (recv_nidx, agreeno, agreedate, returnstate, recv_tot_price, recv_vat, dpl_tax, ic_tax, total_qty, refund_price, refund_type, SerialNumber, terminalID, passport_Number, passport_Name, passport_NA, data_created, data_creator, data_updater)";
            sSql += " VALUES";
            sSql += " (";

            sSql += string.Format("'{0}', ", _iNewNidx);
            sSql += string.Format("'{0}', ", EscapeSqlValue(m_ListTaxRefundReturnData[0]));
            sSql += string.Format("'{0}', ", EscapeSqlValue(m_ListTaxRefundReturnData[1]));
            sSql += string.Format("{0}, ", 0);
            // Amounts and quantity are stored negated so this row offsets the original one. For
            // example, "50,000" has its commas removed and becomes -50000. Only this entry has
            // commas stripped; the others must already parse as plain numbers.
            sSql += string.Format("{0}, ", double.Parse(m_ListTaxRefundReturnData[2].Replace(",", "")) * -1);
            sSql += string.Format("{0}, ", double.Parse(m_ListTaxRefundReturnData[3]) * -1);
            sSql += string.Format("{0}, ", double.Parse(m_ListTaxRefundReturnData[4]) * -1);
            sSql += string.Format("{0}, ", double.Parse(m_ListTaxRefundReturnData[5]) * -1);
            sSql += string.Format("{0}, ", double.Parse(m_ListTaxRefundReturnData[6]) * -1);
            // refund_price is negated like the other amounts but written as a quoted value.
            sSql += string.Format("'{0}', ", double.Parse(m_ListTaxRefundReturnData[7]) * -1);
            sSql += string.Format("'{0}', ", EscapeSqlValue(m_ListTaxRefundReturnData[8]));
            sSql += string.Format("'{0}', ", EscapeSqlValue(m_ListTaxRefundReturnData[9]));
            sSql += string.Format("'{0}', ", EscapeSqlValue(m_ListTaxRefundReturnData[10]));
            // The passport fields are stored only in the form returned by MjLib.Crypto.EncryptDES.
            sSql += string.Format("'{0}', ", MjLib.Crypto.EncryptDES(m_sPassPortNumber, "<DESKEY>"));
            sSql += string.Format("'{0}', ", MjLib.Crypto.EncryptDES(m_sPassPortName, "<DESKEY>"));
            sSql += string.Format("'{0}', ", MjLib.Crypto.EncryptDES(m_sPassPortCountry, "<DESKEY>"));
            // NOW() is written unquoted, so the database fills in its own current time.
            sSql += string.Format("{0}, ", "NOW()");
            sSql += string.Format("{0}, ", GVar.LoginUser.UserCode);
            sSql += string.Format("{0} ", GVar.LoginUser.UserCode);
            sSql += ")";

            GVar.Db.ExecuteNonQuery(sSql);

            // This read must come directly after the INSERT, with no other insert in between, to
            // get the new row's key.
            int iTaxRefundKey = GVar.Db.GetLastInsertID();

            // The receive row points to its tax refund row through taxRefund_Key.
            sSql = "UPDATE receive AS r";
            sSql += " SET";
            sSql += string.Format(" r.taxRefund_Key = '{0}'", iTaxRefundKey);
            sSql += " WHERE";
            sSql += string.Format(" r.nidx = {0}", _iNewNidx);

            GVar.Db.ExecuteNonQuery(sSql);
        }

        /// <summary>
        /// Returns the logged-in user's office row, with the address built from addr_m and addr_d.
        /// The cancel request takes its office fields from this row.
        /// </summary>
        private DataTable GetOfficeData()
        {
            string sSql = "";

            sSql = "";
            sSql += "SELECT o.comp_sn, o.comp_name, CONCAT(o.addr_m, o.addr_d) AS addr, o.telno1, o.ceo_name";
            sSql += " FROM offices AS o";
            sSql += " WHERE";
            sSql += " o.code = " + GVar.LoginUser.OfficeCode.ToString();

            return GVar.Db.GetDataTable(sSql, true, false);
        }

        /// <summary>
        /// Expects text such as cb({...}). The greedy match takes everything from the first "{" to
        /// the last "}", and "." doesn't match newlines, so a body spread over several lines
        /// throws. Only single-quoted 'key':'value' pairs are read, and a repeated key keeps its
        /// last value. For example, "cb({'RS04':'0000','RS16':''})" gives RS04 = "0000" and RS16 =
        /// "".
        /// </summary>
        private Dictionary<string, string> ParseJsonp(string jsonp)
        {
            // JSONP 데이터에서 JSON 형식만 추출
            Match match = Regex.Match(jsonp, @"\w+\((?<json>\{.*\})\)");
            if (!match.Success)
            {
                throw new ArgumentException("Invalid JSONP format.");
            }

            string jsonContent = match.Groups["json"].Value;

            // JSON 내용에서 key-value 쌍을 파싱
            Dictionary<string, string> result = new Dictionary<string, string>();
            foreach (Match item in Regex.Matches(jsonContent, @"'(?<key>.*?)':'(?<value>.*?)'"))
            {
                string key = item.Groups["key"].Value;
                string value = item.Groups["value"].Value;
                result[key] = value;
            }

            return result;
        }

        /// <summary>
        /// A missing tag gives "" rather than throwing, so callers can compare the result without a
        /// null check.
        /// </summary>
        private string GetTagValue(Dictionary<string, string> data, string tag)
        {
            if (data.ContainsKey(tag))
                return data[tag];
            return "";
        }

        /// <summary>
        /// Builds a three-digit count followed by one record per item line, with fields separated
        /// by "^" and each record ending in "#". A null or empty detail table gives "000", and rows
        /// after the fiftieth are left out. For example, one row "Cap" with qty 2, price 1500 and
        /// vat 273 gives "001001^Cap^2^1500^3000^273^0^0^0#".
        /// </summary>
        private string TaxRefund_MakeProdList()
        {
            string sTemp = "";
            int iCnt = 0;
            string sCnt = "";

            if (m_dtTable_det == null || m_dtTable_det.Rows.Count == 0)
                return "000";

            if (m_dtTable_det.Rows.Count > 50)
            {
                iCnt = 50;
            }
            else
            {
                iCnt = m_dtTable_det.Rows.Count;
            }

            sCnt = string.Format("{0:000}", iCnt);

            for (int i = 0; i < iCnt; i++)
            {
                DataRow dr = m_dtTable_det.Rows[i];
                string sNum = string.Format("{0:000}", i + 1);
                // "#" in a product name becomes a full-width "＃" so it can't end the record early.
                var sProdname = dr["pname"].ToString().Replace("#", "＃");
                var sQty = dr["qty"].ToString();
                var sPrice = dr["price"].ToString();
                // The line total is price times quantity in double arithmetic, so both fields must
                // parse as numbers.
                var sTotPrice = (double.Parse(dr["price"].ToString()) * double.Parse(dr["qty"].ToString())).ToString();
                var svat = dr["vat"].ToString();
                var sToppum = "0";
                var sFtax = "0";
                var sAnti = "0";

                string sTemp2 = string.Format("{0}^{1}^{2}^{3}^{4}^{5}^{6}^{7}^{8}#", sNum, sProdname, sQty, sPrice, sTotPrice, svat, sToppum, sFtax, sAnti);

                sTemp += sTemp2;
            }

            sTemp = sCnt + sTemp;

            return sTemp;
        }

        /// <summary>
        /// Looks up yearmon in vanindata for an approval number. Any exception during the query
        /// returns an empty string.
        /// </summary>
        private string FindCardType(string sAgreeno)
        {
            try
            {
                string sSql = string.Empty;

                sSql = "SELECT yearmon";
                sSql += " FROM vanindata";
                sSql += " WHERE";
                sSql += string.Format(" agreeno = '{0}'", EscapeSqlValue(sAgreeno));

                return GVar.Db.ExecuteScalar(sSql, false);
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Doubles backslashes and single quotes so the value can sit inside a quoted SQL literal,
        /// and null becomes "". For example, O'Neil becomes O''Neil.
        /// </summary>
        private static string EscapeSqlValue(string sValue)
        {
            if (sValue == null)
                return "";
            return sValue.Replace("\\", "\\\\").Replace("'", "''");
        }
    }
}

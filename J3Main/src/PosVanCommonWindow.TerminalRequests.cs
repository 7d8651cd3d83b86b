/*
 * Runs one card, cash or simple-pay payment through the VAN module selected by m_iVanType and
 * records it in the vanin and vanout tables. btnSave_Click dispatches to a VanRequest_* method,
 * and most of them follow the same order. First ModVan.SetVanSetup loads the VAN settings. Then
 * SetVanDB fills and inserts the request row. ModVan.MakeTextLayOut builds the request text, which
 * is sent to a terminal, reader or agent, and ModVan.SetTextRecvData or SetTextRecvData_Json reads
 * the reply. When that reply is read as true, a vanout row is inserted and the vanin row is
 * updated; otherwise the vanin row is deleted. All of these share state through ModVan's static
 * row-0 tables, and setting DialogResult closes the window. The lookup helpers find the original
 * approval for cancellations, and MakeTextLayOut_KAKAO writes a fixed-width barcode request into a
 * byte buffer.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Net.Sockets;
using System.IO;
using System.Threading.Tasks;
using System.Xaml;
using J3Main.BaseClasses;
using KISReader = J3Main.BaseClasses.KIS.KISReader;
using J3Main.BaseClasses.KIS.KISDevice;
using J3Main.DbObject;
using MjLib;
using MjWpfControls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace J3Main
{
    /// <summary>
    /// PosVanCommonWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PosVanCommonWindow : Window
    {
        /// <summary>
        /// Serial-port path that runs synchronously on the calling (UI) thread, so the window stays
        /// unresponsive until the terminal answers or the wait below expires.
        /// </summary>
        private void VanRequest_KIS()
        {
            string validation = string.Empty;
            // A setup failure returns before SetVanDB, so no vanin row has been written yet.
            if (!ModVan.SetVanSetup(m_VanType))
            {
                MessageBox.Show("Van사 관련정보를 가져오는 오류가 발생하였습니다.");
                DialogResult = false;
                return;
            }

            // SetVanDB fills the shared ModVan request row and inserts it into vanin, so from here
            // on the failure branch must remove it with DbDeleteVanIn.
            this.SetVanDB();

            //전문 구성 Text LayOut
            validation = ModVan.MakeTextLayOut();
            // MakeTextLayOut signals a layout failure by returning an empty string.
            if (validation == "")
            {
                MessageBox.Show("VAN사 요청전문 생성시 오류가 발생하였습니다.");
                DialogResult = false;
                return;
            }

            //WriteLog
            if (GMod.GetUserConfig(nameof(PosSetUpWindow), 1).GetValue("POS_카드결제로그남김", false.ToString()) == true.ToString())
            {
                this.WriteLog("IN:" + validation);
            }

            //시리얼 통신
            string port = J3Main.Properties.Settings.Default.POS_KcpPort;
            int rate = Convert.ToInt32(J3Main.Properties.Settings.Default.POS_KcpRate);

            // Code page 1252 maps each character to one byte; characters it cannot represent are
            // replaced with '?' by the default fallback.
            byte[] requestTelegram = Encoding.GetEncoding(1252).GetBytes(validation);

            // The using block disposes the serial client when the block ends, including when
            // SendAndReceiveFrame throws.
            using (var client = new KisSerialClient(port, rate))
            {
                byte[] frame = KisFrame.BuildFrame(requestTelegram);
                // Writes a hex trace of the framed bytes to console output for diagnostics.
                Console.WriteLine("TX HEX: " + HexDump.ToHex(frame));
                // The timeout is 180000 ms, which is three minutes of blocking the UI thread.
                byte[] response = client.SendAndReceiveFrame(requestTelegram, true, 180000);
                showMessage("요청전문 송신 성공", 1);
                // SetTextRecvData reads the reply into the shared ModVan tables; only a true
                // result leads to saving.
                if (ModVan.SetTextRecvData(response) == true)
                {
                    // The response row is inserted first, then the request row is updated, which
                    // also stamps data_updater with the current user.
                    this.DbInsertVanOut();
                    this.DbUpdateVanIn();
                    showMessage("응답전문 수신 완료", 1);
                    showMessage("결재완료", 1);
                    DialogResult = true;
                }
                else
                {
                    // A rejected or unreadable reply removes the request row that SetVanDB
                    // inserted.
                    this.DbDeleteVanIn();
                    showMessage("결재실패", 1);
                    DialogResult = false;
                }
            }
        }

        /// <summary>
        /// Reader-agent path: the request text is split on '|' into positional fields, which are
        /// copied onto the agent object according to m_VanType. The call then runs asynchronously,
        /// and its result is handled in a continuation scheduled back on the UI thread.
        /// </summary>
        private void VanRequest_KIS_READER()
        {
            string validation = string.Empty;

            if (!ModVan.SetVanSetup(m_VanType))
            {
                MessageBox.Show("Van사 관련정보를 가져오는 오류가 발생하였습니다.");
                DialogResult = false;
                return;
            }

            this.SetVanDB();

            validation = ModVan.MakeTextLayOut();

            if (validation == "")
            {
                MessageBox.Show("VAN사 요청전문 생성시 오류가 발생하였습니다.");
                DialogResult = false;
                return;
            }

            List<string> listResult = new List<string>();
            // Split returns one element per '|'-separated field, so "a|b|c" gives three; each
            // branch below indexes these by position, and a layout with fewer fields than a branch
            // reads throws ArgumentOutOfRangeException inside the callback.
            listResult = validation.Split('|').ToList();
            
            if (listResult.Count == 0)
            {
                MessageBox.Show("VAN사 요청전문 생성시 오류가 발생하였습니다.");
                DialogResult = false;
                return;
            }



            //WriteLog
            if (GMod.GetUserConfig(nameof(PosSetUpWindow), 1).GetValue("POS_카드결제로그남김", false.ToString()) == true.ToString())
            {
                this.WriteLog("IN:" + validation);
            }

            // This must be captured on the UI thread before the task starts, so the continuation
            // can touch txtReceipt and DialogResult; FromCurrentSynchronizationContext throws
            // InvalidOperationException when no synchronization context is present.
            TaskScheduler uiScheduler = TaskScheduler.FromCurrentSynchronizationContext();

            var task = CallaVel.BaseClasses.KISMain.kisRunner.SendIcApprovalAsync(ax =>
            {
                ax.Init();

                // The agent address and port come from static KISMain settings, not from the
                // request text.
                ax.inAgentIP = CallaVel.BaseClasses.KISMain.KISAgentIP;
                ax.inAgentPort = CallaVel.BaseClasses.KISMain.KISAgentPort;
                // Both sides are cast to int, which compares the same enum values. Card approval
                // and card cancel share the first eight fields; cancel then reads the original
                // date and number, and its free amount sits at index 10 instead of 8.
                if ((int)m_VanType == (int)VanRequestType.CARD_APP || m_VanType == VanRequestType.CARD_CANCEL)
                {
                    ax.inTranCode = listResult[0];
                    ax.inTradeType = listResult[1];
                    ax.inTranAmt = listResult[2];
                    ax.inVatAmt = listResult[3];
                    ax.inSvcAmt = listResult[4];
                    ax.inInstallment = listResult[5];
                    ax.inSignYN = listResult[6];
                    ax.inSignFileName = listResult[7];
                    if (m_VanType == VanRequestType.CARD_CANCEL)
                    {
                        // The original date loses its dashes and keeps six characters starting at
                        // index 2, so "YYYY-MM-DD" becomes "YYMMDD"; fewer than eight characters
                        // after removing dashes throws.
                        ax.inOrgAuthDate = listResult[8].Replace("-", "").Substring(2, 6);
                        ax.inOrgAuthNo = listResult[9];
                        ax.inFreeAmt = listResult[10];
                    }
                    else
                    {
                        ax.inFreeAmt = listResult[8];
                    }
                        
                }
                else if (m_VanType == VanRequestType.CASH_APP)
                {
                    ax.inTranCode = listResult[0];
                    ax.inTradeType = listResult[1];
                    ax.inTranAmt = listResult[2];
                    ax.inVatAmt = listResult[3];
                    ax.inSvcAmt = listResult[4];
                    ax.inInstallment = listResult[5];
                    ax.inCashAuthId = listResult[6];
                    ax.inSignYN = listResult[7];
                    ax.inSignFileName = listResult[8];
                    ax.inFreeAmt = listResult[9];
                }
                else if (m_VanType == VanRequestType.CASH_CANCEL)
                {
                    // Cash cancel carries no VAT, service or installment, and unlike card cancel
                    // its original date is passed on unchanged.
                    ax.inTranCode = listResult[0];            // inTranCode
                    ax.inTradeType = listResult[1];            // inTradeType
                    ax.inTranAmt = listResult[2];            // inTranAmt
                    ax.inOrgAuthDate = listResult[3];            // inOrgAuthDate
                    ax.inOrgAuthNo = listResult[4];            // inOrgAuthNo
                    ax.inSignYN = listResult[5];            // inSignYN
                    ax.inSignFileName = listResult[6];            // inSignFileName
                    ax.inFreeAmt = listResult[7];            // inFreeAmt
                }
                else if (m_VanType == VanRequestType.SIMPLEPAY)
                {
                    // The simple-pay layout needs thirteen fields, with the barcode number at
                    // index 4 ahead of the amounts.
                    ax.inTranCode = listResult[0]; //String (3) O 거래구분자 
                    ax.inTradeType = listResult[1]; //String (3) O 결제타입 
                    ax.inUnitUIMode = listResult[2]; //String (1) X UI표시여부 
                    ax.inTranGubun = listResult[3]; //String (1) X 처리구분 
                    ax.inBarCodeNumber = listResult[4]; //String (20) O 바코드번호 
                    ax.inTranAmt = listResult[5]; //N (10) O 총_결제금액 
                    ax.inVatAmt = listResult[6]; //N (9) X VAT 
                    ax.inSvcAmt = listResult[7]; //N (9) X 봉사료 
                    ax.inFreeAmt = listResult[8]; //N (9) X 면세금액 
                    ax.inInstallment = listResult[9]; //N (2) X 할부개월 
                    ax.inSignYN = listResult[10]; //String (1) O 싸인값 
                    ax.inSignFileName = listResult[11]; //String (30) X 싸인파일명 
                    ax.inStructVer = listResult[12]; //String (3) O Struct 버전 
                }
                else if (m_VanType == VanRequestType.SIMPLEPAY_CANCEL)
                {
                    // The simple-pay cancel order differs from approval: the original date and
                    // number come right after the type, and installment follows the sign fields.
                    ax.inTranCode = listResult[0]; //String (3) O 거래구분자 
                    ax.inTradeType = listResult[1]; //String (3) O 결제타입 
                    ax.inOrgAuthDate = listResult[2]; //String (6) O 승인일자 
                    ax.inOrgAuthNo = listResult[3]; //String (12) O 승인번호 
                    ax.inSignYN = listResult[4]; //String (1) O 싸인값 
                    ax.inSignFileName = listResult[5]; //String (30) X 싸인파일명 
                    ax.inInstallment = listResult[6]; //N (1) O 할부개월 
                    ax.inTranAmt = listResult[7]; //N (10) X 총_거래금액 
                    ax.inVatAmt = listResult[8]; //N (9) X VAT 
                    ax.inSvcAmt = listResult[9]; //N (9) X 봉사료 
                    ax.inFreeAmt = listResult[10]; //N (9) X 면세금액 
                }
            }, 30000);

            // --- [Continuation: UI 스레드에서 실행됨(중요)] ---
            task.ContinueWith(t =>
            {
                KISReader.KisApprovalResult result = null;
                // NullValueHandling.Ignore leaves null properties out of the JObject, so
                // SetTextRecvData_Json sees missing keys rather than null values.
                var st = new JsonSerializerSettings { NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore };
                try
                {
                    // 통신 결과
                    result = t.Result;
                }
                catch (Exception ex)
                {
                    // The fault becomes a normal result object with AgentCode "TASK_FAULT", so it
                    // flows into the same parse-and-save decision as a real reply.
                    result = new KISReader.KisApprovalResult {
                        AgentCode = "TASK_FAULT",
                        Msg1 = ex.GetType().Name,
                        Msg2 = ex.Message
                    };
                }
                foreach (var kv in result.Extras)
                {
                }
                // The result object is converted to JSON and handed to SetTextRecvData_Json with
                // the "IC" mode, then the same save-or-delete branches as the serial path follow.
                if (ModVan.SetTextRecvData_Json(JObject.FromObject(result, JsonSerializer.Create(st)), "IC") == true)
                {
                    this.DbInsertVanOut();
                    this.DbUpdateVanIn();
                    showMessage("결제 완료", 1);
                    DialogResult = true;
                }
                else
                {
                    this.DbDeleteVanIn();
                    showMessage("결재실패", 1);
                    DialogResult = false;
                }
            }, uiScheduler);

        }

        /// <summary>
        /// Inserts row 0 of ModVan.m_VanInTable through m_dbVanIn; returns false when InsertRow
        /// reports failure. SetVanDB calls this and ignores the result.
        /// </summary>
        private bool DbInsertVanIn()
        {
            if (m_dbVanIn.InsertRow(ModVan.m_VanInTable.Rows[0], true) == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Stamps the current user as data_updater on row 0 before writing it back; row 0 must
        /// exist, or Rows[0] throws.
        /// </summary>
        private bool DbUpdateVanIn()
        {
            ModVan.m_VanInTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            if (m_dbVanIn.UpdateRow(ModVan.m_VanInTable.Rows[0], true) == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Deletes the request row by the value in the code column of row 0; returns false when the
        /// table is null or DeleteRow fails.
        /// </summary>
        private bool DbDeleteVanIn()
        {
            string pk = "";

            if (ModVan.m_VanInTable == null)
            {
                return false;
            }

            pk = ModVan.m_VanInTable.Rows[0]["code"].ToString();
            if (pk == null)
            {
                return false;
            }

            if (m_dbVanIn.DeleteRow(pk, false) == false)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Inserts row 0 of ModVan.m_VanOutTable, the response row that SetVanDB prepared and the
        /// reply parsing filled.
        /// </summary>
        private bool DbInsertVanOut()
        {
            if (m_dbVanOut.InsertRow(ModVan.m_VanOutTable.Rows[0], true) == false)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Same pattern as DbUpdateVanIn, applied to row 0 of the response table.
        /// </summary>
        private bool DbUpdateVanOut()
        {
            ModVan.m_VanOutTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            if (m_dbVanOut.UpdateRow(ModVan.m_VanOutTable.Rows[0], true) == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds both VAN rows from row 0 of m_dtTable (the sale being paid). The request row gets
        /// office, deal, type, amounts, installment and, for cancellations, the original approval
        /// data; it is inserted at once. The response row gets only office, deal and audit fields,
        /// leaving the rest for the reply parsing.
        /// </summary>
        private void SetVanDB()
        {
            DataRow sendRow = m_dtTable.Rows[0];

            ModVan.m_VanInTable.Clear();
            // cnDealidx carries the deal index of the original approval for cancellations; it is
            // set further down.
            ModVan.m_VanInTable.Columns.Add("cnDealidx");
            ModVan.m_dbRowVanIn = m_dbVanIn.GetNewRow(ModVan.m_VanInTable);
            ModVan.m_dbRowVanIn["ocode"] = GVar.LoginUser.OfficeCode;
            // When m_bMisuSave is true, no dealidx is written, so the rows are not linked to a
            // deal.
            if (m_bMisuSave == false)
            {
                ModVan.m_dbRowVanIn["dealidx"] = Convert.ToInt32(sendRow["dealidx"]);
            }
            ModVan.m_dbRowVanIn["cashcard"] = (int)m_VanType;
            ModVan.m_dbRowVanIn["sno"] = "";
            ModVan.m_dbRowVanIn["danno"] = "";
            ModVan.m_dbRowVanIn["cardgu"] = "A";
            ModVan.m_dbRowVanIn["cardno"] = "";
            ModVan.m_dbRowVanIn["yearmon"] = "";
            // amount is unboxed straight to double, so that column must hold a double; vat goes
            // through ToString and Parse instead.
            ModVan.m_dbRowVanIn["price"] = (double)sendRow["amount"];
            ModVan.m_dbRowVanIn["vat"] = double.Parse(sendRow["vat"].ToString());
            ModVan.m_dbRowVanIn["allot"] = sendRow["allot"].ToString();
            // Each cancel type copies the original approval number from remarks and looks up that
            // approval's date and deal index.
            if (m_VanType == VanRequestType.CARD_CANCEL || m_VanType == VanRequestType.CASH_CANCEL || m_VanType == VanRequestType.SIMPLEPAY_CANCEL)
            {
                ModVan.m_dbRowVanIn["agreeno"] = sendRow["remarks"].ToString();
                ModVan.m_dbRowVanIn["agreedate"] = FindAgreeDate(sendRow["remarks"].ToString());
                // FindAgreeDate returns an empty string when no approval is found or any error
                // occurs; then the sale's deal date formatted as yyyy-MM-dd is used instead.
                if (ModVan.m_dbRowVanIn["agreedate"].ToString() == string.Empty)
                {
                    ModVan.m_dbRowVanIn["agreedate"] = DateTime.Parse(sendRow["dealdate"].ToString()).ToString("yyyy-MM-dd");
                }
                ModVan.m_dbRowVanIn["cnDealidx"] = FindDealidx(sendRow["remarks"].ToString());
            }
            else
            {
                ModVan.m_dbRowVanIn["agreeno"] = "";
                ModVan.m_dbRowVanIn["agreedate"] = "";
            }
            ModVan.m_dbRowVanIn["passwd"] = "";
            if (m_VanType == VanRequestType.CASH_APP || m_VanType == VanRequestType.CASH_CANCEL)
            {
                ModVan.m_dbRowVanIn["cashtype"] = sendRow["approvaltype"]; //개인(1)/사업자(2) 현금영수증 구분
            }
            else
            {
                // Card and simple-pay types store cashtype 0.
                ModVan.m_dbRowVanIn["cashtype"] = 0;
            }

            ModVan.m_dbRowVanIn["data_creator"] = GVar.LoginUser.UserCode;
            ModVan.m_dbRowVanIn["data_updater"] = GVar.LoginUser.UserCode;

            // AcceptChanges marks the row's current values as unchanged before DbInsertVanIn
            // writes row 0 of the request table.
            ModVan.m_dbRowVanIn.AcceptChanges();

            this.DbInsertVanIn();

            ModVan.m_VanOutTable.Clear();
            ModVan.m_dbRowVanOut = m_dbVanOut.GetNewRow(ModVan.m_VanOutTable);
            ModVan.m_dbRowVanOut["ocode"] = GVar.LoginUser.OfficeCode;
            if (m_bMisuSave == false)
            {
                ModVan.m_dbRowVanOut["dealidx"] = Convert.ToInt32(sendRow["dealidx"]);
            }

            ModVan.m_dbRowVanOut["data_creator"] = GVar.LoginUser.UserCode;
            ModVan.m_dbRowVanOut["data_updater"] = GVar.LoginUser.UserCode;

            ModVan.m_dbRowVanIn.AcceptChanges();

            // Copies the tax-free amount into ModVan for the request layout.
            ModVan.m_dNoTax = m_dNoTax;
        }

        /// <summary>
        /// Returns the approval date of the latest (highest code) successful vanoutdata row with
        /// this approval number, reformatted per VAN type, or an empty string. For FDK, TPay and
        /// both Kocespay types the success code is '0000'; for other types it is 'O'. Doubling
        /// single quotes keeps the number inside the SQL literal.
        /// </summary>
        private string FindAgreeDate(String sAgreeno)
        {
            try
            {
                string SQL = string.Empty;
                SQL = " SELECT agreedate FROM vanoutdata";
                SQL = SQL + " WHERE 1 = 1 ";
                if (m_iVanType == (int)GVar.eVanType.FDK || m_iVanType == (int)GVar.eVanType.TPay || m_iVanType == (int)GVar.eVanType.Kocespay || m_iVanType == (int)GVar.eVanType.Kocespay_IC)
                {
                    SQL = SQL + " AND response = '0000' ";
                }
                else
                {
                    SQL = SQL + " AND response = 'O' ";
                }
                SQL = SQL + "AND agreeno = '" + (sAgreeno ?? "").Replace("'", "''") + "'";
                SQL = SQL + " ORDER BY code DESC";

                string sResult = GVar.Db.ExecuteScalar(SQL);

                // An empty scalar result is returned as is, without formatting.
                if (sResult != string.Empty)
                {
                    // FDK keeps the first eight digits and inserts dashes, so "YYYYMMDDhhmm"
                    // becomes "YYYY-MM-DD". Kocespay removes dashes and keeps eight characters.
                    // The other types, except the two simple-pay types, take six characters
                    // "YYMMDD" and return "20YY-MM-DD". The simple-pay types return the stored
                    // value unchanged, and a value that is too short throws and is caught as an
                    // empty string.
                    if (m_iVanType == (int)GVar.eVanType.FDK)
                    {
                        sResult = sResult.Substring(0, 8).Insert(4, "-").Insert(7, "-");
                    }
                    else if (m_iVanType == (int)GVar.eVanType.Kocespay || m_iVanType == (int)GVar.eVanType.Kocespay_IC)
                    {
                        sResult = sResult.Replace("-", "").Substring(0, 8);
                    }
                    else if (m_iVanType != (int)GVar.eVanType.TheBestPaySimple && m_iVanType != (int)GVar.eVanType.TosspaySimple)
                    {
                        sResult = ("20" + sResult.Substring(0, 6)).Insert(4, "-").Insert(7, "-");
                    }
                }
                return sResult;
            }
            catch
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Same filter and ordering as FindAgreeDate, but returns the matching deal index as text,
        /// or an empty string on any error.
        /// </summary>
        private string FindDealidx(String sAgreeno)
        {
            try
            {
                string SQL = string.Empty;
                SQL = " SELECT dealidx FROM vanoutdata";
                SQL = SQL + " WHERE 1 = 1 ";
                if (m_iVanType == (int)GVar.eVanType.FDK || m_iVanType == (int)GVar.eVanType.TPay || m_iVanType == (int)GVar.eVanType.Kocespay || m_iVanType == (int)GVar.eVanType.Kocespay_IC)
                {
                    SQL = SQL + " AND response = '0000' ";
                }
                else
                {
                    SQL = SQL + " AND response = 'O' ";
                }
                SQL = SQL + "AND agreeno = '" + (sAgreeno ?? "").Replace("'", "''") + "'";
                SQL = SQL + " ORDER BY code DESC";

                string sResult = GVar.Db.ExecuteScalar(SQL);

                return sResult;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 간편결제 취소 시 원승인의 결제수단 코드(yearmon) 조회.
        /// 정상승인(vanoutdata.response='O')·연결된 카드 승인(401A/101A/121A)만 채택.
        /// </summary>
        /// <param name="includeTossSimplePay">TheBestPay 간편결제 취소: 토스 간편 매입 '801A'도 허용</param>
        /// <returns>성공 시 yearmon 값, 실패·불일치 시 빈 문자열. 상세 사유는 detail에 담김.</returns>
        private string FindOriginalCardTypeForBestPay(string approvalNo, out string detail, bool includeTossSimplePay = false)
        {
            // A null or blank approval number returns "" at once and explains why in detail.
            detail = "";
            string approvalTrim = (approvalNo ?? "").Trim();
            if (approvalTrim.Length == 0)
            {
                detail = "원승인번호(remarks)가 비어 있습니다.";
                return "";
            }

            // Single quotes are doubled for the SQL literals, and every query is limited to the
            // logged-in office.
            string lit = approvalTrim.Replace("'", "''");
            string officeScope = "o.ocode = " + GVar.LoginUser.OfficeCode.ToString();

            try
            {
                // 거래(i.dealidx) ↔ 전문(o.dealidx) 연결 + 승인번호 앞10자 비교
                string sql = "SELECT TRIM(i.yearmon) AS yearmon";
                // The join links response and request rows of the same office and deal, where the
                // request's approval number equals the first ten characters of the response's; for
                // example, a response number "ABCDEFGHIJKL" matches a request number "ABCDEFGHIJ".
                sql += " FROM vanoutdata AS o";
                sql += " INNER JOIN vanindata AS i ON i.ocode = o.ocode";
                sql += " AND i.dealidx = o.dealidx";
                sql += " AND TRIM(i.agreeno) = LEFT(TRIM(o.agreeno), 10)";
                sql += " WHERE " + officeScope;
                sql += " AND TRIM(o.agreeno) = '" + lit + "'";
                sql += " AND o.response = 'O'";
                // SetVanDB stores the request type as an int in cashcard, so only requests whose
                // type value is 0 qualify.
                sql += " AND i.cashcard = 0";
                // '801A' is accepted only when the caller passes includeTossSimplePay and the
                // current VAN type is TosspaySimple; otherwise only the six listed codes match.
                sql += includeTossSimplePay && m_iVanType == (int)GVar.eVanType.TosspaySimple
                    ? " AND TRIM(i.yearmon) IN ('401A', '101A', '121A', '801A', '401', '101', '121')"
                    : " AND TRIM(i.yearmon) IN ('401A', '101A', '121A', '401', '101', '121')";
                // Fetching at most two rows is enough to tell a unique match from an ambiguous
                // one.
                sql += " ORDER BY i.code DESC LIMIT 2";

                DataTable dt = GVar.Db.GetDataTable(sql, true);
                // Exactly one match is the only success case; a DBNull yearmon comes back as an
                // empty string.
                if (dt != null && dt.Rows.Count == 1)
                {
                    string ym = dt.Rows[0]["yearmon"] == DBNull.Value ? "" : dt.Rows[0]["yearmon"].ToString();
                    return ym.Trim();
                }

                // Two or more linked approvals stop the automatic cancel instead of picking one.
                if (dt != null && dt.Rows.Count > 1)
                {
                    detail = "동일 원승인번호에 연결되는 카드 승인 기록이 여러 건입니다. 자동 취소를 중단합니다.";
                    return "";
                }

                // 조인 실패 시 원인 확인용 카운트 (정상승인 전문 / 승인번호 앞10자 일치 카드거래)
                string countWhere = "ocode = " + GVar.LoginUser.OfficeCode.ToString() + " AND TRIM(agreeno) = '" + lit + "' AND response = 'O'";
                string ivApprPrefix = approvalTrim.Substring(0, Math.Min(10, approvalTrim.Length));
                string litPrefix = ivApprPrefix.Replace("'", "''");
                string countI = "ocode = " + GVar.LoginUser.OfficeCode.ToString() + " AND TRIM(agreeno) = '" + litPrefix + "' AND cashcard = 0";
                string nOut = GVar.Db.ExecuteScalar("SELECT COUNT(*) FROM vanoutdata WHERE " + countWhere);
                string nIn = GVar.Db.ExecuteScalar("SELECT COUNT(*) FROM vanindata WHERE " + countI);
                // Only the last four characters of the approval number go into the message;
                // numbers of four characters or fewer are shown whole.
                string tail4 = approvalTrim.Length > 4 ? approvalTrim.Substring(approvalTrim.Length - 4) : approvalTrim;
                detail = "승인번호 끝4자리=" + tail4 + ", vanoutdata 정상승인=" + nOut + "건, vanindata 승인번호 앞10자리 일치=" + nIn + "건. 사업장코드·전표번호·원승인 전문을 확인해 주세요.";
                return "";
            }
            catch (Exception ex)
            {
                // Any query error returns "" with the exception message in detail.
                detail = "DB 원승인 조회 오류: " + ex.Message;
                return "";
            }
        }

        /// <summary>
        /// Returns yearmon from the first vanindata row with this approval number, with no office
        /// or response filter; on any error it returns an empty string.
        /// </summary>
        private string FindCardType(String sAgreeno)
        {
            try
            {
                string SQL = string.Empty;
                SQL = "SELECT yearmon";
                SQL = SQL + " FROM vanindata";
                SQL = SQL + " WHERE";
                SQL = SQL + string.Format(" agreeno = '{0}'", (sAgreeno ?? "").Replace("'", "''"));

                string sResult = GVar.Db.ExecuteScalar(SQL);

                return sResult;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Appends text to the receipt box and scrolls to the end; newline 1 adds CRLF, and any
        /// other value continues on the same line.
        /// </summary>
        private void showMessage(string msg, int newline = 1)
        {
            this.txtReceipt.Text += msg;
            if (newline == 1) this.txtReceipt.Text += "\r\n";
            this.txtReceipt.SelectionStart = this.txtReceipt.Text.Length;
            this.txtReceipt.ScrollToEnd();
        }

        /// <summary>
        /// Type 0 decodes the bytes with code page 949. Type 1 maps each byte to the char of the
        /// same code (0x41 gives 'A'). Type 2 writes two-digit hex values separated by spaces, so
        /// {0x02, 0x1C} gives "02 1C". Any other type appends nothing but still honours newline.
        /// </summary>
        private void showMessage(byte[] msg, int type, int newline)
        {
            // TYPE-0 : SYMBOL (SMART전용)
            // TYPE-1 : ASCII
            // TYPE-2 : Hex

            if (type == 0)
            {
                this.txtReceipt.Text += Encoding.GetEncoding(949).GetString(msg);
            }
            else
            {
                if (type == 1)
                {
                    foreach (byte b in msg)
                    {
                        this.txtReceipt.Text += string.Format("{0}", System.Convert.ToChar(b));
                    }
                }
                else if (type == 2)
                {
                    for (int i = 0; i < msg.Length; i++)
                    {
                        this.txtReceipt.Text += string.Format("{0:X2}", msg[i]);
                        if (i < msg.Length - 1) this.txtReceipt.Text += " ";
                    }
                }
            }
            if (newline == 1) this.txtReceipt.Text += "\r\n";
            this.txtReceipt.SelectionStart = this.txtReceipt.Text.Length;
            this.txtReceipt.ScrollToEnd();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Exit();
        }

        /// <summary>
        /// Closes the asynchronous CAT connection, then closes the window without a payment result.
        /// </summary>
        private void Exit()
        {
            ModksNet_Dongle.CATAsyncClose();
            DialogResult = false;
        }

        /// <summary>
        /// KSNET, KICC, NICE, tPay 결제요청, VanRequest_Koces와 같은 단계: VAN 설정과 VAN DB(요청 행), 요청전문,
        /// 단말기 호출(fnTerminal: 요청전문을 보내 응답을 버퍼에 받고 받은 길이, 0 이하면 받지 못했다), 받은 전문으로
        /// VAN 행 저장. bJson이면 받은 전문은 JSON(KICC IC)이다.
        /// </summary>
        private void VanRequest_Terminal(string sVanName, Func<string, byte[], int> fnTerminal, bool bJson = false)
        {
            // VanRequest_SetVanDB has already shown the error and set DialogResult when it fails.
            if (!VanRequest_SetVanDB())
                return;

            string s_SendMeseage = ModVan.MakeTextLayOut();
            if (s_SendMeseage == "")
            {
                MessageBox.Show("VAN사 요청전문 생성시 오류가 발생하였습니다.");
                this.DialogResult = false;
                return;
            }

            if (GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_카드결제로그남김", false.ToString()) == true.ToString())
            {
                WriteLog("IN:" + s_SendMeseage);
            }

            showMessage(sVanName + " 단말기 요청전문전송");
            // The reply buffer is fixed at 4096 bytes; fnTerminal returns how many of them it
            // filled.
            byte[] sRecvBuf = new byte[4096];
            int nRtn;
            try
            {
                // A missing terminal DLL is turned into -1 so it takes the same not-connected
                // branch; other exceptions are not caught here.
                nRtn = fnTerminal(s_SendMeseage, sRecvBuf);
            }
            catch (DllNotFoundException)
            {
                // 단말기 라이브러리(ksnetcomm.dll, KiccPos.dll)가 없는 PC: 연결된 단말기가 없다.
                nRtn = -1;
            }

            // Zero or a negative return means nothing was received: the request row is removed,
            // and the return code is shown in the message.
            if (nRtn <= 0)
            {
                DbDeleteVanIn();
                showMessage("요청전문 송신 실패");
                MessageBox.Show(sVanName + " 단말기가 연결되어 있지 않거나 응답이 없습니다. (" + nRtn + ")");
                this.DialogResult = false;
                return;
            }

            showMessage("요청전문 송신 성공");
            // Only the first nRtn bytes of the buffer are passed on to parsing.
            byte[] sRecv = ModVan.SplitArray(sRecvBuf, 0, nRtn);
            // In JSON mode the bytes are decoded with code page 949 before JObject.Parse, which
            // throws JsonReaderException on malformed text.
            VanRequest_Recv(bJson ? ModVan.SetTextRecvData_Json(JObject.Parse(Encoding.GetEncoding(949).GetString(sRecv)))
                                  : ModVan.SetTextRecvData(sRecv));
        }

        /// <summary>VAN 공통변수(설정, vanin/vanout 테이블)를 읽고 요청 행을 남긴다.</summary>
        private bool VanRequest_SetVanDB()
        {
            // Shared by VanRequest_Terminal and VanRequest_FDK so that setup failure handling is
            // the same for both.
            if (ModVan.SetVanSetup(m_VanType) == false)
            {
                MessageBox.Show("Van사 관련정보를 가져오는 오류가 발생하였습니다.");
                this.DialogResult = false;
                return false;
            }
            SetVanDB();
            return true;
        }

        /// <summary>받은 전문을 읽은 결과: 승인이면 응답 행을 넣고 요청 행을 고치며, 아니면 요청 행을 지운다.</summary>
        private void VanRequest_Recv(bool bRecv)
        {
            // Success inserts the response row before updating the request row; failure removes
            // the request row; both paths close the window through DialogResult.
            if (bRecv)
            {
                DbInsertVanOut();
                DbUpdateVanIn();
                showMessage("응답전문 수신 완료");
                showMessage("결제 완료");
                this.DialogResult = true;
            }
            else
            {
                DbDeleteVanIn();
                showMessage("응답전문 수신 완료");
                showMessage("결제 실패");
                this.DialogResult = false;
            }
        }

        /// <summary>KSNET: CAT 단말기와 시리얼로 주고받는다 (KS_KCP 전문).</summary>
        private void VanRequest_KsNet()
        {
            // Passes TextWriteRead directly as the terminal callback.
            VanRequest_Terminal("KSNET", ModksNet_Dongle.TextWriteRead);
        }

        /// <summary>
        /// KSNET IC: 길이(4자리)를 앞에 붙인 KS_IC 전문으로 리더기 승인(KSCATApproval)을 KSNET 서버
        /// (VanOfficeNoRequest의 실서버)에 요청한다.
        /// </summary>
        private void VanRequest_KsNet_Ic()
        {
            VanRequest_Terminal("KSNET IC", (sText, sRecv) =>
            {
                // Prefixes the text with its length as four zero-padded digits, so a 123-character
                // text is sent as "0123" followed by the text; PadLeft does not truncate, so
                // lengths over 9999 give a longer prefix.
                string sSend = sText.Length.ToString().PadLeft(4, '0') + sText;
                // The return value is used by VanRequest_Terminal as the received byte count.
                return ModksNet_Dongle.KSCATApproval(sRecv, "210.181.28.137", 9563, sSend, sSend.Length, 0);
            });
        }

        /// <summary>KICC: KiccPos 단말기 (KICC_KCP 전문).</summary>
        private void VanRequest_Kicc()
        {
            VanRequest_Terminal("KICC", ModKicc_Dongle.Request);
        }

        /// <summary>KICC IC: 리더기 에이전트 ('^' 구분 전문, JSON 응답).</summary>
        private void VanRequest_Kicc_Ic()
        {
            // bJson true makes VanRequest_Terminal parse the reply as JSON.
            VanRequest_Terminal("KICC IC", ModKiccIc_Dongle.Request, true);
        }

        /// <summary>
        /// FDK: ModVan.FDK_Auth가 단말기 요청(이름 붙은 입력값, 실행, 출력값)과 VAN 행 채우기를 한다.
        /// </summary>
        private void VanRequest_FDK()
        {
            string sError;

            // FDK skips MakeTextLayOut and request logging; ModVan.FDK_Auth returning true is
            // taken as an approved reply and saved without further parsing.
            if (!VanRequest_SetVanDB())
                return;

            showMessage("FDK 단말기 승인요청");
            if (ModVan.FDK_Auth(out sError))
            {
                showMessage("요청전문 송신 성공");
                VanRequest_Recv(true);
            }
            else
            {
                DbDeleteVanIn();
                showMessage("요청전문 송신 실패");
                MessageBox.Show(sError);
                this.DialogResult = false;
            }
        }

        /// <summary>NICE: NICE 단말기 (NICE_KCP 전문, FS 구분).</summary>
        private void VanRequest_Nice()
        {
            VanRequest_Terminal("NICE", ModNice_Dongle.Request);
        }

        /// <summary>NICE IC: 니스본 에이전트 (NICE_IC 전문, FS 구분).</summary>
        private void VanRequest_Nice_Ic()
        {
            // Uses the same ModNice_Dongle.Request callback as VanRequest_Nice; only the label
            // passed differs here.
            VanRequest_Terminal("NICE IC", ModNice_Dongle.Request);
        }

        /// <summary>tPay: tPay 단말기 (TPAY_KCP 전문).</summary>
        private void VanRequest_tPay()
        {
            VanRequest_Terminal("tPay", ModTPay_Dongle.Request);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // While _isProcessing is set, the click does nothing.
            if (_isProcessing)
            {
                return;
            }
            Grp_Main.Visibility = Visibility.Visible;
            // A VAN type with no case sends nothing, but the buttons below are still disabled.
            switch (m_iVanType)
            {
                case (int)GVar.eVanType.KSNET:
                    VanRequest_KsNet();
                    break;
                case (int)GVar.eVanType.KsnetPay_IC:
                    VanRequest_KsNet_Ic();
                    break;
                case (int)GVar.eVanType.KIPS_NICE:
                    VanRequest_Kicc();
                    break;
                case (int)GVar.eVanType.Kicc_IC:
                    VanRequest_Kicc_Ic();
                    break;
                case (int)GVar.eVanType.FDK:
                    VanRequest_FDK();
                    break;
                case (int)GVar.eVanType.Nicepay:
                    VanRequest_Nice();
                    break;
                case (int)GVar.eVanType.NicePay_IC:
                    VanRequest_Nice_Ic();
                    break;
                case (int)GVar.eVanType.TPay:
                    VanRequest_tPay();
                    break;
                case (int)GVar.eVanType.Kocespay:
                    VanRequest_Koces();
                    break;
                case (int)GVar.eVanType.Kocespay_IC:
                    VanRequest_Koces_Ic();
                    break;
                case (int)GVar.eVanType.TheBestPaySimple:
                    VanRequest_TheBestPay(false);
                    break;
                case (int)GVar.eVanType.TosspaySimple:
                    VanRequest_TheBestPay_TossFront();
                    break;
                case (int)GVar.eVanType.KIS:
                    VanRequest_KIS();
                    break;
                case (int)GVar.eVanType.KIS_READER:
                    VanRequest_KIS_READER();
                    break;
            }
            
            // The buttons are disabled after dispatch. On the synchronous paths the payment has
            // already finished by then; on the KIS_READER path the request is still running.
            btnSave.IsEnabled = false;
            btnClose.IsEnabled = false;
        }

        /// <summary>
        /// Appends a timestamped line to a per-VAN log under Log\POS in the current directory,
        /// creating the folder if needed.
        /// </summary>
        private void WriteLog(string sLog)
        {
            try
            {
                string sPath;
                string sFileName;
                
                sPath = Environment.CurrentDirectory + "\\Log\\POS";

                if (Directory.Exists(sPath) == false)
                {
                    Directory.CreateDirectory(sPath);
                }
                sFileName = "cashcardlog_{0}.txt";
                // VAN types without a case keep the literal "{0}" in the file name.
                switch (m_iVanType)
                {
                    case (int)GVar.eVanType.KSNET:
                        sFileName = string.Format(sFileName, "KSNET");
                        break;
                    case (int)GVar.eVanType.KsnetPay_IC:
                        sFileName = string.Format(sFileName, "KSNET_IC");
                        break;
                    case (int)GVar.eVanType.KIPS_NICE:
                        sFileName = string.Format(sFileName, "KICC");
                        break;
                    case (int)GVar.eVanType.Kicc_IC:
                        sFileName = string.Format(sFileName, "KICC_IC");
                        break;
                    case (int)GVar.eVanType.FDK:
                        sFileName = string.Format(sFileName, "FDK");
                        break;
                    case (int)GVar.eVanType.Nicepay:
                        sFileName = string.Format(sFileName, "NICE");
                        break;
                    case (int)GVar.eVanType.TPay:
                        sFileName = string.Format(sFileName, "TPAY");
                        break;
                    case (int)GVar.eVanType.Kocespay:
                    case (int)GVar.eVanType.Kocespay_IC:
                        sFileName = string.Format(sFileName, "KOCES");
                        break;
                }
                string sSaveString = string.Empty;
                sSaveString = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + sLog;
                File.AppendAllText(sPath + "\\" + sFileName, sSaveString + Environment.NewLine);
            }
            catch (Exception ex)
            {
                // Any logging error is reported through GMod.ExceptionCommon and not rethrown, so
                // a logging failure does not stop the payment.
                GMod.ExceptionCommon(ex, true);
            }
        }

        /// <summary>
        /// Writes a fixed-width barcode payment request into the caller's buffer and returns its
        /// length. Every field has a fixed size, so the buffer must hold at least 456 bytes.
        /// Amounts come from ModVan.m_dbRowVanIn and m_dNoTax, so SetVanDB must run first.
        /// </summary>
        int MakeTextLayOut_KAKAO(string _kakaoBarcode, int type, byte[] requestTelegram)
        {
            int length = 0;
            double vat = 0.0;
            double money = 0.0;
            double service = 0.0;
            double sum = 0.0;

            // An empty VAT or "-1" is treated as zero VAT.
            if (ModVan.m_dbRowVanIn["vat"].ToString() == "" || ModVan.m_dbRowVanIn["vat"].ToString() == "-1")
                vat = 0;
            else
                vat = double.Parse(ModVan.m_dbRowVanIn["vat"].ToString());

            sum = double.Parse(ModVan.m_dbRowVanIn["price"].ToString());

            // Splits the sum into taxable money and service. No tax-free amount means all money.
            // Zero VAT means all service. Otherwise service is m_dNoTax and money is the rest; for
            // example, sum 11000, VAT 1000 and tax-free 500 give service 500 and money 10500.
            // Service drops to 0 when money is not above zero or not above VAT.
            if (m_dNoTax == 0)
            {
                service = 0;
                money = sum;
            }
            else if (vat == 0)
            {
                money = 0;
                service = sum;
            }
            else
            {
                service = m_dNoTax;
                money = sum - service;

                //돈이 0보다 작을 경우 이미 봉사료로 계산되었음으로 처리하지 않는다.
                if (money <= 0)
                {
                    service = 0;
                }
                else if ((money - vat) <= 0)
                {
                    service = 0;
                }
            }


            // Absolute values let cancellation amounts be written without a minus sign, since the
            // fields are digit-only.
            vat = Math.Abs(vat);
            money = Math.Abs(money);
            service = Math.Abs(service);
            sum = Math.Abs(sum);

            string DATA_LEN = "";

            int pos = 0;

            //전체 길이
            Array.Clear(requestTelegram, 0, requestTelegram.Length);
            Array.Copy(Encoding.Default.GetBytes("0000"), 0, requestTelegram, pos, 4);
            pos += 4;

            //전문시작
            requestTelegram[pos] = (byte)0x02;//STX
            pos += 1;


            //SPEC_ALL (전자서명PC구분)
            Array.Copy(Encoding.Default.GetBytes("PC"), 0, requestTelegram, pos, 2);
            pos += 2;

            //SPEC_SIZE (전문Size)
            Array.Copy(Encoding.Default.GetBytes("11"), 0, requestTelegram, pos, 2);
            pos += 2;

            //TRAN_CODE
            Array.Copy(Encoding.Default.GetBytes("0200"), 0, requestTelegram, pos, 4);
            pos += 4;

            //INSERT_TYPE
            Array.Copy(Encoding.Default.GetBytes("N"), 0, requestTelegram, pos, 1);
            pos += 1;

            //단말기번호
            Array.Copy(Encoding.Default.GetBytes(J3Main.Properties.Settings.Default.POS_TerminalNo), 0, requestTelegram, pos, 10);
            pos += 10;

            //포스번호
            Array.Copy(Encoding.Default.GetBytes("    "), 0, requestTelegram, pos, 4);
            pos += 4;

            //전표번호
            Array.Copy(Encoding.Default.GetBytes("000000000000"), 0, requestTelegram, pos, 12);
            pos += 12;

            //전문구분: Barcode
            Array.Copy(Encoding.Default.GetBytes("B"), 0, requestTelegram, pos, 1);
            pos += 1;

            Array.Copy(Encoding.Default.GetBytes("                    "), 0, requestTelegram, pos, 20);
            pos += 20;

            // The second 20-byte field is filled with spaces byte by byte.
            for (int i = pos; i < pos + 20; i++)
            {
                requestTelegram[i] = 0x20;
            }

            pos += 20;

            //메세지 구분
            Array.Copy(Encoding.Default.GetBytes("9"), 0, requestTelegram, pos, 1);
            pos += 1;


            //카드번호
            Array.Copy(Encoding.Default.GetBytes("################"), 0, requestTelegram, pos, 16);
            pos += 16;

            Array.Copy(Encoding.Default.GetBytes("################"), 0, requestTelegram, pos, 16);
            pos += 16;

            //RESERVE
            for (int i = pos; i < pos + 40; i++)
            {
                requestTelegram[i] = 0x20;
            }

            pos += 40;

            //BARCODE
            if (_kakaoBarcode.Length > 0)
                Array.Copy(Encoding.Default.GetBytes(_kakaoBarcode), 0, requestTelegram, pos, _kakaoBarcode.Length);
            if (37 - _kakaoBarcode.Length > 0)
            {
                for (int i = pos + _kakaoBarcode.Length; i < pos + 37; i++)
                {
                    requestTelegram[i] = 0x20;
                }
            }

            pos += 37;

            requestTelegram[pos] = 0x1c; //FS
            pos += 1;

            Array.Copy(Encoding.Default.GetBytes("  "), 0, requestTelegram, pos, 2);
            pos += 2;

            //거래금액
            Array.Copy(Encoding.Default.GetBytes(string.Format("{0:000000000000}", sum)), 0, requestTelegram, pos, 12);
            pos += 12;

            //거래세금 (N/A)
            Array.Copy(Encoding.Default.GetBytes("000000000000"), 0, requestTelegram, pos, 12);
            pos += 12;

            Array.Copy(Encoding.Default.GetBytes(string.Format("{0:000000000000}", vat)), 0, requestTelegram, pos, 12);
            pos += 12;

            // This field carries money minus VAT; with the example above it is 10500 - 1000 =
            // 9500.
            Array.Copy(Encoding.Default.GetBytes(string.Format("{0:000000000000}", (money - vat))), 0, requestTelegram, pos, 12);
            pos += 12;

            //봉사료금액
            Array.Copy(Encoding.Default.GetBytes(string.Format("{0:000000000000}", service)), 0, requestTelegram, pos, 12);
            pos += 12;

            Array.Copy(Encoding.Default.GetBytes("AA"), 0, requestTelegram, pos, 2);
            pos += 2;

            Array.Copy(Encoding.Default.GetBytes("                "), 0, requestTelegram, pos, 16);
            pos += 16;

            Array.Copy(Encoding.Default.GetBytes("            "), 0, requestTelegram, pos, 12);
            pos += 12;

            Array.Copy(Encoding.Default.GetBytes("            "), 0, requestTelegram, pos, 6);
            pos += 6;

            for (int i = pos; i < pos + 45; i++)
            {
                requestTelegram[i] = 0x20;
            }

            pos += 45;

            //KAKAO_BARCODE
            Array.Copy(Encoding.Default.GetBytes("KKOM"), 0, requestTelegram, pos, 4);
            pos += 4;

            //RESERVED(114)
            for (int i = pos; i < pos + 114; i++)
            {
                requestTelegram[i] = 0x20;
            }

            pos += 114;

            //PAY_TYPE (반드시 "N")
            Array.Copy(Encoding.Default.GetBytes("N"), 0, requestTelegram, pos, 1);
            pos += 1;

            // The frame ends with ETX followed by a carriage return.
            requestTelegram[pos] = 0x03; //ETX
            pos++;
            requestTelegram[pos] = 0x0D; //FIN
            pos++;

            length = pos;

            // Once every field is written, pos is 456; the length field excludes its own four
            // bytes, so "0452" is written over the placeholder.
            DATA_LEN = string.Format("{0:0000}", length - 4);
            Array.Copy(Encoding.Default.GetBytes(DATA_LEN), 0,
                requestTelegram, 0, 4);

            // The returned length is pos plus 4, which is 460 for this layout.
            length += 4;

            return length;


        }
    }
}

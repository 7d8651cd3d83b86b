/*
 * Runs the POS window's one-step payment and sends a tax refund request for a foreign buyer's
 * purchase. The pay handler checks the sale, saves it and deletes a master that has no detail
 * rows. It then opens the card payment dialog in simple-pay mode, or in extra-collection mode when
 * there are no items. After a confirmed payment it keeps the finished master index and receipt
 * type, then starts a new sale. The tax refund path builds a caret- and hash-delimited request
 * from the detail rows, the office record and the passport fields, posts it through a WinHttp COM
 * object, and on success inserts the approval into taxrefunddata.
 */
using DevExpress.Xpf.Printing;
using MjLib;
using J3Main;
using J3Main.DbObject;
using J3Main.Properties;
using J3Main.UserControls;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Printing;
using System.Runtime.CompilerServices;
using System.Speech.Synthesis;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.TextFormatting;
using System.Windows.Threading;
using MjWpfControls;
using MjWpfForms;
using Newtonsoft.Json.Linq;
using System.Windows.Forms.Integration;

namespace J3Main
{
    public partial class PosWindow : Window
    {
        /// <summary>
        /// 일괄결제 처리
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPay_SimplePay_Click(object sender, RoutedEventArgs e)
        {
            #region 수량이 0개인경우 체크
            // The setting is stored as text, so the check runs only when it equals
            // true.ToString(); a missing setting defaults to false.ToString() and skips the check.
            var User_Config = GMod.GetUserConfig("PosSetUpWindow");
            bool isCheck = false;
            if (User_Config.GetValue("POS_결제시수량0개체크", isCheck.ToString()) == true.ToString()
                && CheckQntZero() == true)
            {
                // Answering No stops the payment before anything is saved, so the zero-quantity
                // rows stay editable.
                if(MessageBox.Show(Properties.Resources.Str10101, Properties.Resources.Str02637, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                {
                    return;
                }
            }
            #endregion
            // With this addon on, an existing master that IsValidChanged_SignupIng rejects cannot
            // be paid; focus goes back to the input box.
            if (GVar.ConfigDB.AddonMelsavia)
            {
                if (MasterIndex != -1)
                {
                    if (m_dbMst.IsValidChanged_SignupIng(MasterIndex) == false)
                    {
                        MsgBox.ShowInformation(this, "매출처리가 진행중이여서 결제할 수 없습니다.", GMod.GetApplicationProductName());
                        this.txtInput.Focus();
                        return;
                    }
                }
            }
            // isPlus marks a payment that collects money with no new items, instead of paying for
            // a regular sale.
            bool isPlus = false;
            // The grid is saved first so the checks below see the stored detail rows, not unsaved
            // edits.
            SaleDataSave();
            if (MasterIndex != -1)
            {
                // A master left with no detail rows is deleted and the index reset to -1, so the
                // next block treats the sale as new.
                if (m_dtTableDet == null || m_dtTableDet.Rows.Count == 0)
                {
                    this.m_dbMst.DeleteEmptyMaster(this.MasterIndex);
                    this.MasterIndex = -1;
                    lblSaleNo.Content = Properties.Resources.Str02841;
                }
            }
            // With no master, an empty sale may continue only as extra collection after the user
            // agrees; a sale with rows but no master returns without opening the dialog.
            if (MasterIndex == -1)
            {
                if (m_dtTableDet == null || m_dtTableDet.Rows.Count == 0)
                {
                    if (MessageBox.Show(Properties.Resources.Str06955, Properties.Resources.Str06956, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                    {
                        return;
                    }
                    else
                    {
                        isPlus = true;
                    }
                }
                else
                {
                    return;
                }
            }

            PosCashPayWindow win = new PosCashPayWindow(PosCashPayWindow.CashPayType.CARD);

            win.Owner = this;

            // The dialog gets the customer, whether it is an extra collection, and the simple-pay
            // flag before it is shown.
            win.m_iCcode = fbCustomer.GetCodeToInt(0);
            win.m_bMisuSave = isPlus;
            win.m_isSimplePay = true;
            if (GVar.ConfigDB.AddonProjectManage)
            {
                win.m_ProjectCode = this.fbProject.GetCodeToInt(0);
            }
            win.m_bCredit = this.m_bCredit;

            // m_iReceiveType is set before the dialog opens: 1 for extra collection, 0 for a
            // normal sale.
            if (isPlus)
            {
                //추가 수금
                m_iReceiveType = 1;
            }
            else
            {
                //일반 매출
                m_iReceiveType = 0;
            }

            // In the extra-collection case this passes -1, because no master exists.
            win.ResultMasterIdx = this.MasterIndex;
            var rst = win.ShowDialog();
            // Cancel or close returns null or false; CalTotalMisu is rerun so the totals shown
            // reflect the unchanged sale.
            if (rst == null || rst == false)
            {
                CalTotalMisu();
                return;
            }

            // Only for input path 61 is PosCloseKeyUpdate applied to the paid master.
            if (m_iInputPath == 61)
            {
                m_dbMst.PosCloseKeyUpdate(MasterIndex);
            }

            // These are captured before NewSale, which starts a fresh sale in the window.
            mIBeforeMast = MasterIndex;
            mIBeforeReceiptType = GMod.ConvertToInt(win.cmbReceiptType.SelectedValue);

            NewSale();
            this.Focus();
            // Focus goes to the customer box or the input box, depending on
            // m_bIsFirstCursorCustomer.
            if (m_bIsFirstCursorCustomer ==  true)
            {
                fbCustomer.Focus();
            }
            else
            {
                txtInput.Focus();
            }
        }

        private void CallFirstProdFindWindow()
        {
        }

        #region 텍스리펀 KICC 처리 부분 

        /// <summary>
        /// Builds the product part of the refund request: a three-digit row count, then one record
        /// per detail row with nine caret-separated fields, each ending in '#'. Only the first 50
        /// rows are sent. Two rows give "002001^Pen^2^500^1000^91^0^0^0#002^...#". A '#' in a
        /// product name becomes a full-width ＃ so it cannot end a record early.
        /// </summary>
        private string TaxRefund_MakeProdList()
        {
            string result = "";
            int qty = 0;
            string codes = "";//각 제품별 라인수 모음

            //det테이블을 돌면서 각 줄별로 출력
            if (m_dtTableDet.Rows.Count > 50)
            {
                qty = 50;//만약 테이블 갯수가 50개가 넘으면 50개까지만 전송
            }
            else
            {
                qty = m_dtTableDet.Rows.Count;
            }
            codes = string.Format("{0:000}", qty);//총 수량
            for (int i = 0; i < qty; i++)
            {
                DataRow row = m_dtTableDet.Rows[i];

                string lineNumber = string.Format("{0:000}", i + 1);//순번
                string productName = row["pname"].ToString().Replace("#", "＃");//상품명
                string quantity = row["qty"].ToString();//수량
                string price = row["price"].ToString();//단가
                // The sale amount is price times quantity, parsed as doubles: price 1500 and qty 3
                // give "4500". A non-numeric cell makes Parse throw.
                string saleAmount = (double.Parse(row["price"].ToString()) * double.Parse(row["qty"].ToString())).ToString();
                string vat = row["vat"].ToString();//부가세
                // Tip, additional tax and refund are always sent as 0.
                string tip = "0";
                string additionalTax = "0";
                string refund = "0";

                string PartOfProdList = string.Format("{0}^{1}^{2}^{3}^{4}^{5}^{6}^{7}^{8}#", lineNumber,
                                                                                                                          productName,
                                                                                                                          quantity,
                                                                                                                          price,
                                                                                                                          saleAmount,
                                                                                                                          vat,
                                                                                                                          tip,
                                                                                                                          additionalTax,
                                                                                                                          refund);

                result += PartOfProdList;
            }
            result = codes + result;
            return result;
        }

        /// <summary>
        /// Returns true when at least one process named EasyCard is running.
        /// </summary>
        private bool UsedEasyCard()
        {
            if (Process.GetProcessesByName("EasyCard").Length < 1)
            {
                return false;
            }
            else
            {
                return true;
            }

        }

        /// <summary>
        /// Reads the logged-in user's office row; the address joins the main and detail parts with
        /// no separator.
        /// </summary>
        private DataTable GetOfficeData()
        {
            string sql = "";
            sql = "";
            sql += "SELECT o.comp_sn, o.comp_name, CONCAT(o.addr_m, o.addr_d) AS addr, o.telno1, o.ceo_name";
            sql += " FROM offices AS o";
            sql += " WHERE";
            sql += " o.code = " + GVar.LoginUser.OfficeCode.ToString();
            return GVar.Db.GetDataTable(sql, true, false);
        }

        /// <summary>
        /// Doubles backslashes and single quotes so the value fits inside a quoted SQL literal:
        /// O'Neil becomes O''Neil. Null is returned unchanged.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            if (value == null)
            {
                return value;
            }
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Returns false on an empty response or any result code other than "0000", after showing
        /// an error. refundType 0 sends product code 40, while any other value sends PR. refundType
        /// 1 sends collection code "0X", while any other value sends "1X".
        /// </summary>
        private bool SendTaxRefund_KICC(int refundType)
        {
            bool result = true;
            string reqData = "";

            // The code below reads Rows[0], so the office query must return at least one row.
            DataTable dataTable = GetOfficeData().Copy();

            reqData = "T1^";//TEXT타입
            reqData += DateTime.Now.ToString("yyyyMMdd") + "^";//거래일자

           
            // Index 0 of m_dTaxPriceTotalList holds the total amount and index 1 the VAT.
            reqData += m_dTaxPriceTotalList[0].ToString() + "^";//총금액
            reqData += "00^";//특수허가금액(사용하지 않음)
            reqData += "^";//조정금액 -> 책임자가 마지막에 조정금액을 수정하기 때문에 처음부터 해줄 필요 없음
            reqData += "^";//신용카드금액
            reqData += "^";//직불카드금액
            reqData += "^";//수표금액
            reqData += "^";//상품권금액
            reqData += "^";//계좌이체금액 -> 내국인일 때만 사용
            reqData += "^";//외화현찰금액
            reqData += "30^";//전표발행구분코드 종이전표/외화(사용 : 30)
            reqData += m_dTaxPriceTotalList[1].ToString() + "#0#0#0^";//부가세//면세가(금액의 모든 합이 금액란의 총금액과 같아야 한다.//봉사료 자리에는 카운트 0를 넣으므로 0이라고 입력(봉사료#카운트#국내소비세)
            // The product list is wrapped in pipes, and its caret separators sit inside this
            // single field.
            reqData += "|" + TaxRefund_MakeProdList() + "|^";//바로 앞의 구분자 "^"를 생략

            reqData += "^";//전산상품코드 사용하지 않음

            if (refundType == 0)
            {
                reqData += "40^";//상품정보사용구분코드(40:텍스리펀 상품 테이블 원함)
            }
            else
            {
                reqData += "PR^";//상품정보사용구분코드
            }

            reqData += "^";//사용하지 않는 칸
            // Buyer name, passport number and country are joined with '#' in one field.
            reqData += string.Format("{0}#{1}#{2}", m_sPassPortName, m_sPassPortNumber, m_sPassPortCountry) + "^";//구매자 명#여권번호#국적

            // The item count comes from TaxRefund_TotalQty, which also fills the total_qty column
            // on success.
            reqData += TaxRefund_TotalQty() + "^";//상품 갯수

            reqData += "^";//합계(지금까지 동일)
            reqData += "^";//거스름돈을 위한 금액?
            reqData += "^";//거스름돈을 위한 금액?


            //상단은 공통부분, 아래부터 환불 구분 입력부
            reqData += string.Format("{0}#{1}#{2}#{3}#{4}^",    dataTable.Rows[0]["comp_sn"].ToString().Replace("-", "")    //재화(용역)을 공급하는 사업자등록번호
                                                                                                       , dataTable.Rows[0]["comp_name"].ToString()                   //상호
                                                                                                       , dataTable.Rows[0]["ceo_name"].ToString()                    //대표자 성명
                                                                                                       , dataTable.Rows[0]["addr"].ToString()                               //사업장 소재지
                                                                                                       , dataTable.Rows[0]["telno1"].ToString()
                                                                                                        );

            reqData += "^"; //홍콩 : 신원 또는 집주소 
            reqData += "^"; //카드 단말기 ID 부가정보
            reqData += "^"; //xFramework에서 사용하는 사업자번호
            reqData += "^"; //입력값에 따라 카드결제 또는 현금 교환 처리. 단위농협 ONLY 
            reqData += "^"; //TAX refund게이트 서버 발행 송장번호 == POS는 일반 신용카드매출과 구분하는 키값
            reqData += "^";
            reqData += "^";

            string sReqRefundTypeCode = "";//text

            // The first character of the collection code depends on refundType, and the 'X' suffix
            // is always added.
            if (refundType == 1)
            {
                sReqRefundTypeCode = "0";
            }
            else
            {
                sReqRefundTypeCode = "1";
            }

            sReqRefundTypeCode += "X";


            reqData += sReqRefundTypeCode + "^"; // 환급 방식 Collection Point - X : Airport(공항Kiosk)   
            reqData += "^";                                                     //서버에서 전송(값이 들어가 있으면 전송 실패 시 자동 취소)기능  
            reqData += "^";                                                     //PR상품명칭(PR상품코드 사용시에만 입력)
            reqData += "^";                                                     //PR상품규격(밀,비,표준,P.Quart등 규격정보입력)
            reqData += "^";                                                     //Buff 항목1 포멧   체계를 정의(송신조회시 동일 방식으로 요청됨)

            string url = "";
            // '%' is encoded first so the percent signs added by the later replacements are not
            // encoded again: "a b&c" becomes "a%20b%26c".
            reqData = reqData.Replace("%", "%25").Replace("&", "%26").Replace("+", "%2B").Replace(" ", "%20");
            url = string.Format("{0}?{1}&REQ={2}", tb_url, cb, reqData);
            
            // '#' is encoded only after the URL is assembled, so any '#' in tb_url or cb is
            // encoded too.
            url = url.Replace("#", "%23");

            // The WinHttp object is created late-bound from its ProgID, with 60-second resolve,
            // connect, send and receive timeouts. It is opened in async mode, but WaitForResponse
            // blocks until the reply arrives.
            dynamic request = Activator.CreateInstance(Type.GetTypeFromProgID("WinHttp.WinHttpRequest.5.1"));
            request.SetTimeouts(60 * 1000, 1 * 60 * 1000, 1 * 60 * 1000, 1 * 60 * 1000);
            request.Open("POST", url, true);
            request.Send();
            request.WaitForResponse();

            // The response body bytes are decoded with the system default encoding before parsing.
            string responseText = Encoding.Default.GetString(request.ResponseBody);
            
            if (responseText != null && responseText.Length > 0)
            {
                // ParseJsonp turns the reply into tag/value pairs; RS04 holds the result code and
                // "0000" means approval.
                Dictionary<string, string> tags = ParseJsonp(responseText);
                string sErrorCode = GetTagValue(tags, "RS04");
                string sErrorMg = GetTagValue(tags, "RS10");
                if (sErrorCode.Equals("0000"))
                {
                    // The approval number is kept in m_taxRefund_AgreeNO and also written as the
                    // first column.
                    m_taxRefund_AgreeNO = GetTagValue(tags, "RS09");
                    string query = "";
                    query = "INSERT INTO taxrefunddata (agreeno, agreedate, returnstate, recv_tot_price, recv_vat, dpl_tax, ic_tax, total_qty, refund_price, refund_type, SerialNumber, terminalID, passport_Number, passport_Name, passport_NA, data_created, data_creator, data_updater)";
                    query += " VALUES";
                    query += " (";
                    query += string.Format("'{0}', ", EscapeSqlValue(m_taxRefund_AgreeNO));                 //동의 번호
                    // Only the first six characters of RS07 are stored; a shorter value makes
                    // Substring throw.
                    query += string.Format("'{0}', ", EscapeSqlValue(GetTagValue(tags, "RS07").Substring(0, 6)));//동의 일자
                    query += string.Format("{0}, ", 1);                                     //반송 상태_승인,정산보류
                    query += string.Format("{0}, ", m_dTaxPriceTotalList[0]);               //판매가 총액

                    // RS12, RS14, RS13 and RS10 are parsed as doubles, and a non-numeric tag makes
                    // Parse throw.
                    query += string.Format("{0}, ", double.Parse(GetTagValue(tags, "RS12")));//부가세
                    query += string.Format("{0}, ", double.Parse(GetTagValue(tags, "RS14")));//DP에서 공급받을 관세환급총액
                    query += string.Format("{0}, ", double.Parse(GetTagValue(tags, "RS13")));//경제건설세(IC텍스) 환급액
                    query += string.Format("{0}, ", TaxRefund_TotalQty());                  //상품 갯수

                    query += string.Format("'{0}', ", double.Parse(GetTagValue(tags, "RS10")));//여행자 환급액

                    // When m_bIsTaxRefundState is set, the status value is 1 if txtTaxRefund, with
                    // commas removed, is above 0, and 0 otherwise. When it is clear, no status
                    // value is appended.
                    if (m_bIsTaxRefundState && (double.Parse(txtTaxRefund.Text.Replace(",", ""))) > 0)
                    {
                        query += string.Format("{0}, ", 1);                                     //여행객 환급상태
                    }
                    else if (m_bIsTaxRefundState)
                    {
                        query += string.Format("{0}, ", 0);                                     //여행객 환급상태
                    }
                    query += string.Format("'{0}', ", EscapeSqlValue(GetTagValue(tags, "RS30")));           //광고문구
                    query += string.Format("'{0}', ", EscapeSqlValue(GetTagValue(tags, "RQ02")));           //전표발행 구분
                    // Passport number, name and country are DES-encrypted before the SQL escaping
                    // is applied.
                    query += string.Format("'{0}', ", EscapeSqlValue(Crypto.EncryptDES(m_sPassPortNumber,
                                                                            "<DESKEY>")));           //여권번호
                    query += string.Format("'{0}', ", EscapeSqlValue(Crypto.EncryptDES(m_sPassPortName,
                                                                            "<DESKEY>")));           //이름

                    query += string.Format("'{0}', ", EscapeSqlValue(Crypto.EncryptDES(m_sPassPortCountry,
                                                                            "<DESKEY>")));           //국적


                    // NOW() fills the creation time, and the login user's code fills both the
                    // creator and updater columns.
                    query += string.Format("{0}, ", "NOW()");
                    query += string.Format("{0}, ", GVar.LoginUser.UserCode);
                    query += string.Format("{0} ", GVar.LoginUser.UserCode);
                    query += ")";

                    GVar.Db.ExecuteNonQuery(query);
                    // The new row's id is kept in m_taxRefund_Code.
                    m_taxRefund_Code = GVar.Db.GetLastInsertID();
                }
                else
                {
                    // On a rejected request nothing is inserted; the code and the RS16 message are
                    // shown to the user.
                    result = false;
                    string sErrorCode_MSG = GetTagValue(tags, "RS16");
                    MsgBox.ShowError(string.Format("오류코드 : {0}\n{1}", sErrorCode, sErrorCode_MSG), "텍스리펀 오류");
                }
            }
            else
            {
                // An empty reply also returns false, and the message asks the user to cancel the
                // slip and pay again.
                result = false;
                MsgBox.ShowError("응답결과가 없습니다.\n전표 취소 후 다시 결제해주세요.", "텍스리펀 오류");
            }//응답이 없을 경우
            return result;
        }

        #endregion

    }

}

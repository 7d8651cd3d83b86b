/*
 * Issues an amended electronic tax invoice for one selected grid row that was transmitted
 * successfully, and redraws selected invoices for reprinting. The button handler runs the gates in
 * order (input authority, a single selected row on the current DB, a check of which program issued
 * the row), then shows the reason dialog and passes the chosen code to ETax2_Change. That method
 * refreshes the expiry date and point balance, loads the original bill, builds its edit and send
 * tables, and issues one or two bills. It then offers printing and an internal record or deletion,
 * and refreshes the grid. The m_sTaxCng fields are shared state: they are set from the original
 * bill before the tables are built and reassigned to each issued bill before its print table is
 * made.
 */
using System;
using System.Linq;
using System.Data;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Markup;
using MjLib;
using MjWpfControls;
using MjLib.DB;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using J3Main.DbObject;
using System.Text;
using MjLib.Email;
using MjWpfForms;
using MjWpfForms.PhpBridge;
using J3Main.BaseClasses;
using ETaxV3IssueDiag5Window = CallaVel.ETaxV3IssueDiag5Window;

namespace J3Main
{
    public partial class ETaxV3ManageUC : MdiChildCommon
    {
        #region KorPad
        /// <summary>
        /// Pads or truncates text to exactly length bytes in Encoding.Default and returns it
        /// decoded as a string. Example: "ab" with length 5 gives bytes "ab   ", or "   ab" when
        /// isLeftPad is true. When truncating, the kept bytes are scanned backward from position
        /// length-1 while their high bit is set. If that run is odd, the last kept byte is a lone
        /// lead byte and becomes a space. Example: bytes 41 B0 A1 B0 A1 at length 4 give a run of
        /// 3, so byte 3 turns into a space.
        /// </summary>
        private string KorPad(string text, int length, bool isLeftPad)
        {
            // A zero length returns an empty string before any buffer is allocated.
            if (length == 0)
            {
                return "";
            }

            byte[] srcBuffer;
            // The target buffer is pre-filled with the encoded space byte so that every position
            // the text does not reach reads as padding.
            byte[] dstBuffer = new byte[length];
            for (int i = 0; i < dstBuffer.Length; i++)
            {
                dstBuffer[i] = System.Text.Encoding.Default.GetBytes(" ")[0];
            }

            // if text is null, return string filled with blanks.
            if (text == null)
            {
                // Null text is not an error: it yields length spaces.
                return System.Text.Encoding.Default.GetString(dstBuffer, 0, dstBuffer.Length);
            }

            // convert a string into byte array
            try
            {
                srcBuffer = System.Text.Encoding.Default.GetBytes(text);
            }
            catch (Exception)
            {
                // An encoding failure returns an empty string, not a padded one, so callers can
                // get a shorter result than length.
                return "";
            }

            if (srcBuffer.Length <= length)
            {
                if (isLeftPad)
                {
                    // Left padding right-aligns the text by copying it to the end of the
                    // space-filled buffer.
                    Array.Copy(srcBuffer, 0, dstBuffer, (int)(length - srcBuffer.Length), srcBuffer.Length);
                }
                else
                {
                    Array.Copy(srcBuffer, 0, dstBuffer, 0, srcBuffer.Length);
                }
            }
            else
            {
                int tailLeadByteCount = 0;
                // The scan starts at the last byte that will be kept and stops at the first byte
                // below 0x80. The parity test therefore treats each pair of high-bit bytes in the
                // run as one double-byte character.
                for (int i = (int)(length - 1); 0 <= i; i--)
                {
                    if ((srcBuffer[i] & 0x80) == 0)
                    {
                        break;
                    }
                    tailLeadByteCount++;
                }

                if (tailLeadByteCount % 2 == 1)
                {
                    // This overwrites srcBuffer in place; it is a local copy from GetBytes, so the
                    // caller's text is untouched.
                    srcBuffer[length - 1] = System.Text.Encoding.Default.GetBytes(" ")[0];
                }

                // Exactly length bytes are copied, so the result never exceeds the requested byte
                // width.
                Array.Copy(srcBuffer, 0, dstBuffer, 0, length);
            }

            try
            {
                return System.Text.Encoding.Default.GetString(dstBuffer, 0, dstBuffer.Length);
            }
            catch (Exception)
            {
                return "";
            }

        }
        #endregion

        #region ETC Control
        /// <summary>
        /// Each gate returns silently on failure, in this order: INPUT authority for this control's
        /// type name, then the single-row selection rules, then the confirmation about the issuing
        /// program. The issuing program is checked in single-row mode, so a No answer there also
        /// cancels.
        /// </summary>
        private void btnChangeETax2_Click(object sender, RoutedEventArgs e)
        {
            string sETaxType = string.Empty;
            string sCompanyCode = string.Empty;

            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true))
            {
                return;
            }

            // 수정세금계산서 관련 조건체크
            if (!ChangeETax_Validation())
            {
                return;
            }

            if (!CheckPgm_Validation(false, out sCompanyCode))
            {
                return;
            }

            // The option window reports the chosen amendment reason through m_sOptionCode. An
            // empty code means nothing was picked, and no issuing starts even when the dialog
            // returns true.
            ETaxV3IssueDiag3Window wnd = new ETaxV3IssueDiag3Window();
            wnd.Owner = this.Owner;
            if (wnd.ShowDialog() == true)
            {
                sETaxType = wnd.m_sOptionCode;

                if (sETaxType != "")
                {
                    ETax2_Change(sETaxType);
                }
            }
        }
        #endregion

        #region CheckPgm_Queston
        /// <summary>
        /// Compares each selected row's app_code with this program's own code, which is the numeric
        /// value of IMS.SP turned into text and compared as a string. In single mode (_bMutilYn
        /// false) the last selected row decides; after ChangeETax_Validation there is only one. An
        /// empty or different code asks a Yes/No question, and No returns false. In multi mode
        /// nothing is asked and the result is true. _sOutMsg then carries a warning if any row came
        /// from another program, for the caller to show.
        /// </summary>
        private bool CheckPgm_Validation(bool _bMutilYn, out string _sOutMsg)
        {
            string sMyCompanyNo = (int)(IMS.SP) + "";
            string sCompanyNo = string.Empty;
            string sCompanyName = string.Empty;
            string sQuestion = string.Empty;
            bool bCompanyTypeCheck = false;

            _sOutMsg = "";

            if (!_bMutilYn)
            {
                // The loop overwrites the values on each pass, so only the final selected row is
                // kept.
                foreach (DataRowView dr in dataGrid1.SelectedItems)
                {
                    sCompanyNo = dr.Row["app_code"].ToString();
                    sCompanyName = dr.Row["app_name"].ToString();
                }

                // An empty app_code gets the same warning as a foreign code, but without a program
                // name, because none is recorded.
                if (sCompanyNo == "")
                {
                    sQuestion = "선택된 전자세금계산서는 해당 프로그램에서 발행된 자료가\n\n아닙니다.\n\n그래도 수정세금계산서를 발행하시겠습니까?\n\n※ 최초 발행한 프로그램에서 문제가 발생 될 가능성이 있습니다.";

                }
                else if (sMyCompanyNo != sCompanyNo)
                {
                    sQuestion = "선택된 전자세금계산서는 해당 프로그램에서 발행된 자료가\n\n아닙니다.\n\n그래도 수정세금계산서를 발행하시겠습니까?\n\n최초 발행한 프로그램: " + sCompanyName + "\n\n※ 최초 발행한 프로그램에서 문제가 발생 될 가능성이 있습니다.";
                }
            }
            else
            {
                foreach (DataRowView dr in dataGrid1.SelectedItems)
                {
                    sCompanyNo = dr.Row["app_code"].ToString();
                    sCompanyName = dr.Row["app_name"].ToString();

                    // Any one foreign or blank row sets the flag; later rows cannot clear it.
                    if (sCompanyNo == "")
                    {
                        bCompanyTypeCheck = true;
                    }
                    else if (sMyCompanyNo != sCompanyNo)
                    {
                        bCompanyTypeCheck = true;
                    }
                }

                if (bCompanyTypeCheck)
                {
                    sQuestion = "[선택된 전자세금계산서 중 해당 프로그램에서\n발행된 자료가 아닌 건이 존재합니다.\n최초 발행한 프로그램에서 문제가 발생 될 가능성이 있습니다.]\n\n";
                    _sOutMsg = sQuestion;
                }

                // Multi mode returns here before the question block below, so it never shows a
                // dialog itself.
                return true;
            }

            if (sQuestion != "")
            {
                // Yes is the default button, so pressing Enter continues with the amendment.
                if (System.Windows.MessageBoxResult.No == System.Windows.MessageBox.Show(sQuestion, Properties.Resources.Str01055, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question, System.Windows.MessageBoxResult.Yes))
                {
                    return false;
                }
            }

            return true;
        }
        #endregion

        /// <summary>
        /// Rejects index 1 of cmbDBtype, which the message calls the past DB. It then requires
        /// exactly one selected row, because the amendment flow handles one invoice at a time.
        /// </summary>
        private bool ChangeETax_Validation()
        {
            if (cmbDBtype.SelectedIndex == 1)
            {
                System.Windows.MessageBox.Show("과거DB는 지원하지 않는 기능입니다.");
                return false;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show("먼저 수정계산서를 발행할 대상 자료를 선택하세요\n\n수정계산서는 한번에 한건씩 처리가능합니다", Properties.Resources.Str01055);
                return false;
            }
                    
            if (dataGrid1.SelectedItems.Count > 1)
            {
                System.Windows.MessageBox.Show("수정계산서는 한번에 한건씩 처리가능합니다.\n\n선택칸의 체크를 모두 해제해 주십시오", Properties.Resources.Str01055);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs the whole amendment for the selected row. It confirms the reason, checks the expiry
        /// date and points, and loads the original bill by approval number. It builds three tables
        /// from that bill: sendDTDisPlay to edit, tempDTOldMinus as the cancelling copy, and
        /// sendDTNoTax with the adjusted issue date. Codes 01 and 06 issue tempDTOldMinus. Code 01
        /// also issues the edited table, and codes 02, 03 and 04 issue only an edited table. Any
        /// early return skips RefreshSheet at the end.
        /// </summary>
        private void ETax2_Change(string sETaxType)
        {
            DataTable tempDTOrginal = null;
            DataTable tempDTOldMinus = null;
            DataTable sendDTDisPlay = null;
            DataTable sendDTOldMinus = null;
            DataTable sendDTNoTax = null;

            bool issueRole = false;
            bool issueRoleSecond = false;

            // Only codes 01, 02, 03, 04 and 06 have a case. Any other code, or a No on the
            // confirmation, leaves issueRole false and the method returns before any network call.
            switch (sETaxType)
            {
                case "01":
                    if (System.Windows.MessageBox.Show("선택건에 대하여 정말 [수정세금계산서-기재사항 착오정정]발행을\n하시겠습니까?\n\n처리시 당초 취소분(마이너스) 1장(자동발급)과 수정분(직접입력) 1장해서 총 2장이 발행됩니다.\n\n"+"공급받는자 정보등의 일부만 수정가능하며, 거래내역등의 수정은 매출전표를 통해서 수정발행 가능합니다."
                        , Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                    {
                        break;
                    }
                    else
                    {
                        issueRole = true;
                        break;
                    }
                case "02":
                    if (System.Windows.MessageBox.Show("선택건에 대하여 정말 [수정세금계산서-공급가액변동]발행을\n하시겠습니까?\n\n증감시킬 금액에 대해 정(+) 또는 부(-)의 수정분(직접입력)이\n발행됩니다."
                        , Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                    {
                        break;
                    }
                    else
                    {
                        issueRole = true;
                        break;
                    }
                case "03":
                    if (System.Windows.MessageBox.Show("선택건에 대하여 정말 [수정세금계산서-환입]발행을\n하시겠습니까?\n\n반품된 금액만큼만 부(-)의 수정분(직접입력)이 발행됩니다."
                        , Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                    {
                        break;
                    }
                    else
                    {
                        issueRole = true;
                        break;
                    }
                case "04":
                    if (System.Windows.MessageBox.Show("선택건에 대하여 정말 [수정세금계산서-계약의 해제]발행을\n하시겠습니까?\n\n처리시 해당건에 대한 마이너스 수정계산서가 발행됩니다."
                        , Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                    {
                        break;
                    }
                    else
                    {
                        issueRole = true;
                        break;
                    }
                case "06":
                    if (System.Windows.MessageBox.Show("선택건에 대하여 정말 [수정세금계산서-이중발행 정정]발행을\n하시겠습니까?\n\n처리시 해당건에 대한 마이너스 수정계산서가 발행됩니다."
                        , Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                    {
                        break;
                    }
                    else
                    {
                        issueRole = true;
                        break;
                    }
            }

            if (!issueRole)
            {
                return;
            }

            // The shared expiry and point fields are cleared and then filled by the two lookups.
            // If either lookup fails, a message is shown and nothing is issued.
            BaseClasses.ModETax_OpenNet.m_sExprieDate = "";
            BaseClasses.ModETax_OpenNet.m_lCurTotalPoint = 0;

            if (!PhpBridgeDialog.GetExpireDate(this.Owner, BaseClasses.ModETax_OpenNet.OPNET_GetUserID(), out BaseClasses.ModETax_OpenNet.m_sExprieDate, false))
            {
                MessageBox.Show(Properties.Resources.Str06040 + "\n\n" + Properties.Resources.Str06031, Properties.Resources.Str01055);
                return;
            }
            if (!PhpBridgeDialog.GetCurTotalPoint(this.Owner, BaseClasses.ModETax_OpenNet.OPNET_GetUserID(), out BaseClasses.ModETax_OpenNet.m_lCurTotalPoint, false))
            {
                MessageBox.Show(Properties.Resources.Str06041 + "\n\n" + Properties.Resources.Str06031, Properties.Resources.Str01055);
                return;
            }

            // ChangeETax_Validation allows one selected row, so this loop body runs once in
            // practice.
            foreach (DataRowView dr in dataGrid1.SelectedItems)
            {
                // Only rows whose nts_tx equals the Str02544 resource text may be amended; the
                // message names it as successfully transmitted.
                if (dr.Row["nts_tx"].ToString() != Properties.Resources.Str02544)
                {
                    System.Windows.MessageBox.Show("[전송성공]건에 대해서만 [수정계산서발행]이 가능합니다.", Properties.Resources.Str01055);
                    return;
                }
          
                // For returns (03) and contract cancellation (04), a negative tot_amt is refused.
                // A non-numeric tot_amt makes double.Parse throw.
                if (sETaxType == "03" || sETaxType == "04")
                {
                    if (double.Parse(dr.Row["tot_amt"].ToString()) < 0)
                    {
                        System.Windows.MessageBox.Show("수정사유가 [재화환입], [계약의해제]인 경우 플러스(+) 금액만 가능합니다.", Properties.Resources.Str01055);
                        return;
                    }
                }

                if (m_sTaxCngReason != "")
                {
                    m_sTaxCngReason = "";
                }
                if (m_sTaxCngAPPV != "")
                {
                    m_sTaxCngAPPV = "";
                }

                if (m_sTaxCngDate != "")
                {
                    m_sTaxCngDate = "";
                }

                // These three fields hold the reason code, the original approval number and the
                // write date as yyyyMMdd. They are set before GetEtaxChangeTable and related
                // builders run on this bill.
                m_sTaxCngReason = sETaxType;
                m_sTaxCngAPPV = dr.Row["etaxbil_appv_no"].ToString();
                m_sTaxCngDate = System.Convert.ToDateTime(dr.Row["write_dt"].ToString()).ToString("yyyyMMdd");

                // The original bill is fetched again by its approval number. A null or empty
                // result stops the flow before any table is built.
                tempDTOrginal = BaseClasses.ModETax_OpenNet.OPNET_GetBillData(m_sTaxCngAPPV); // <<데이터 접수된 결과 (당초 이세로 데이터)

                if (tempDTOrginal == null || tempDTOrginal.Rows.Count == 0)
                {
                    MessageBox.Show("당초 전자세금계산서 자료를 가져오지 못했습니다!", Properties.Resources.Str01055);
                    return;
                }

                // The header row's pubcode identifies the invoice in this program's DB. It is
                // passed to CheckAutoMinusTax here and to EtaxRemoveDBUpdate in cases 04 and 06.
                DataRow dr1 = tempDTOrginal.Rows[0];
                CheckAutoMinusTax(dr1["pubcode"].ToString());
                 
                // 다이얼로그에서 수정될 데이터 - 취소되는 세금계산서에는 변화되는값을 바로 입력한다.
                sendDTDisPlay = GetEtaxChangeDisPlayTable(tempDTOrginal).Copy();
                
                //GetEtaxChangeTable = 'input/output' 
                //'input: 당초 e세로 데이터 (sappvno,appv_case 등 헤더를 제외한다.) 'output: 수정계산서용 tax dbset (데이터 조정용)
                tempDTOldMinus = GetEtaxChangeTable(tempDTOrginal).Copy();
                
                // The remarks are computed on the cancelling table and copied into the display
                // table by row index, so both tables must keep the same row order and count.
                for (int i = 0; i < tempDTOldMinus.Rows.Count; i++)
                {
                    BaseClasses.ModETax_OpenNet.GetChangeEtaxBigo(tempDTOldMinus.Rows[i]);
                    sendDTDisPlay.Rows[i]["remarks_m"] = tempDTOldMinus.Rows[i]["remarks_m"];
                }
                // AcceptChanges marks the copied remarks as unchanged before the table goes to the
                // edit dialogs.
                sendDTDisPlay.AcceptChanges();

                //수정계산서용 tax dbset - 발행일자 조정됨.
                sendDTNoTax = GetEtaxChangeDisPlayTable(tempDTOldMinus).Copy();

                // Error correction issues two bills. The cancelling copy is reviewed in the first
                // dialog, and the corrected content is entered in the second.
                if (sETaxType == "01") // 기재사항착오
                {

                    // 화면에 보여주는 윈도우
                    bool? result = new ETaxV3IssueDiag4Window(sendDTNoTax, false) { Owner = this.Owner }.ShowDialog();
                    // Cancelling either dialog returns before anything is issued.
                    if (result == false) return;

                    // 화면에 보여주는 윈도우2
                    result = new ETaxV3IssueDiag5Window(sendDTDisPlay, sETaxType) { Owner = this.Owner, m_dtTable_Back = sendDTDisPlay.Copy() }.ShowDialog();
                    if (result == false) return;

                    // The send table is built after the dialog, so it reflects the user's edits to
                    // sendDTDisPlay.
                    sendDTOldMinus = GetEtaxChangeSendTable(sendDTDisPlay).Copy();

                    // The cancelling bill is issued first. If it fails, the corrected bill is
                    // never sent.
                    if (!BaseClasses.ModETax_OpenNet.OPNET_PubLargeEbill_Case(tempDTOldMinus, Owner, false))
                    {
                        System.Windows.MessageBox.Show("기재사항 착오 (-)세금계산서 발급시 오류가 발행 하였습니다!", Properties.Resources.Str01055);
                        return;
                    }

                    issueRoleSecond = true;

                    if (issueRoleSecond)
                    {
                        // If the corrected bill fails after the cancelling bill succeeded,
                        // issueRoleSecond is reset. The closing message and point refresh are then
                        // skipped, but RefreshSheet still runs.
                        if (!BaseClasses.ModETax_OpenNet.OPNET_PubLargeEbill_Case(sendDTOldMinus, Owner, false))
                        {
                            System.Windows.MessageBox.Show("기재사항 착오 수정분 세금계산서 발급시 오류가 발행 하였습니다!", Properties.Resources.Str01055);
                            issueRoleSecond = false;
                        }
                        else
                        {
                            if (System.Windows.MessageBox.Show("수정세금계산서 접수를 완료하였습니다.\n\n발행내역은 재조회시 나타납니다.\n\n" + Properties.Resources.Str06009,
                                Properties.Resources.Str01055, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.Yes)
                            {
                                DataTable tempDT = null;

                                DataRow dr2 = tempDTOldMinus.Rows[0];

                                // The shared change fields are pointed at the newly issued
                                // cancelling bill before its data is fetched for printing. They
                                // are reassigned below for the corrected bill.
                                m_sTaxCngAPPV = dr2["sappvno"].ToString();
                                m_sTaxCngDate = dr2["writedate"].ToString();

                                tempDT = BaseClasses.ModETax_OpenNet.OPNET_GetBillData(dr2["sappvno"].ToString());
                                tempDT = GetEtaxChangeDisPlayTable(tempDT).Copy();

                                SetEtaxPrintTable(tempDT);

                                DataTable tempDT1 = null;

                                DataRow dr3 = sendDTOldMinus.Rows[0];

                                m_sTaxCngAPPV = dr3["sappvno"].ToString();
                                m_sTaxCngDate = dr3["writedate"].ToString();

                                tempDT1 = BaseClasses.ModETax_OpenNet.OPNET_GetBillData(dr3["sappvno"].ToString());
                                tempDT1 = GetEtaxChangeDisPlayTable(tempDT1).Copy();

                                SetEtaxPrintTable(tempDT1);

                                // Both issued bills are printed together as a pair.
                                PaperPrint_Double(tempDT, tempDT1);
                            }

                            if (System.Windows.MessageBox.Show("프로그램 내부용 세금계산서를 생성하시겠습니까?\n\n※ 세금계산서 합계표에 취합하기 위해선 국세청용 외에 내부용 계산서도 필요합니다.",
                                Properties.Resources.Str01055, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.Yes)
                            {
                                // The internal records are saved as the cancelling record first,
                                // then the new one with the flag set to false.
                                SaveAutoMinusTax(tempDTOldMinus);
                                SaveAutoNewTax(sendDTOldMinus, false);
                            }

                            issueRoleSecond = true;
                        }
                    }
                }
                else if (sETaxType == "02") // 공급가액변동
                {
                    // Supply value change edits the display table directly. Only the adjusted bill
                    // is issued, with no cancelling copy.
                    bool? result = new ETaxV3IssueDiag5Window(sendDTDisPlay, sETaxType) { Owner = this.Owner, m_dtTable_Back = sendDTDisPlay.Copy() }.ShowDialog();
                    if (result == false) { return; }

                    sendDTOldMinus = GetEtaxChangeSendTable(sendDTDisPlay).Copy();

                    if (!BaseClasses.ModETax_OpenNet.OPNET_PubLargeEbill_Case(sendDTOldMinus, Owner, false))
                    {
                        System.Windows.MessageBox.Show("공급가액변동 수정분 세금계산서 발급시 오류가 발행 하였습니다!", Properties.Resources.Str01055);
                        return;
                    }

                    issueRoleSecond = true;

                    if (System.Windows.MessageBox.Show("수정세금계산서 접수를 완료하였습니다.\n\n발행내역은 재조회시 나타납니다.\n\n" + Properties.Resources.Str06009,
                        Properties.Resources.Str01055, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.Yes)
                    {
                        DataTable tempDT = null;

                        DataRow dr4 = sendDTOldMinus.Rows[0];

                        m_sTaxCngAPPV = dr4["sappvno"].ToString();
                        m_sTaxCngDate = dr4["writedate"].ToString();

                        tempDT = BaseClasses.ModETax_OpenNet.OPNET_GetBillData(dr4["sappvno"].ToString());
                        tempDT = GetEtaxChangeDisPlayTable(tempDT).Copy();

                        SetEtaxPrintTable(tempDT);
                        PaperPrint(tempDT, 1, "");
                    }

                    if (System.Windows.MessageBox.Show("프로그램 내부용 세금계산서를 생성하시겠습니까?\n\n※ 세금계산서 합계표에 취합하기 위해선 국세청용 외에 내부용 계산서도 필요합니다.",
                        Properties.Resources.Str01055, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.Yes)
                    {
                        // A single new internal record is saved, with the flag set to true.
                        SaveAutoNewTax(sendDTOldMinus, true);
                    }
                }
                else if (sETaxType == "03") // 재화환입 
                {
                    // Returns start from sendDTNoTax, the table with the adjusted issue date,
                    // rather than the display table.
                    bool? result = new ETaxV3IssueDiag5Window(sendDTNoTax, sETaxType) { Owner = this.Owner, m_dtTable_Back = sendDTNoTax.Copy() }.ShowDialog();
                    if (result == false) { return; }

                    sendDTOldMinus = GetEtaxChangeSendTable(sendDTNoTax).Copy();

                    if (!BaseClasses.ModETax_OpenNet.OPNET_PubLargeEbill_Case(sendDTOldMinus, Owner, false))
                    {
                        System.Windows.MessageBox.Show("재화환입 수정분 세금계산서 발급시 오류가 발행 하였습니다!", Properties.Resources.Str01055);
                        return;
                    }

                    issueRoleSecond = true;

                    if (System.Windows.MessageBox.Show("수정세금계산서 접수를 완료하였습니다.\n\n발행내역은 재조회시 나타납니다.\n\n" + Properties.Resources.Str06009,
                        Properties.Resources.Str01055, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.Yes)
                    {
                        DataTable tempDT = null;

                        DataRow dr5 = sendDTOldMinus.Rows[0];

                        m_sTaxCngAPPV = dr5["sappvno"].ToString();
                        m_sTaxCngDate = dr5["writedate"].ToString();

                        tempDT = BaseClasses.ModETax_OpenNet.OPNET_GetBillData(dr5["sappvno"].ToString());
                        tempDT = GetEtaxChangeDisPlayTable(tempDT).Copy();

                        SetEtaxPrintTable(tempDT);
                        PaperPrint(tempDT, 1,"");
                    }

                    if (System.Windows.MessageBox.Show("프로그램 내부용 세금계산서를 생성하시겠습니까?\n\n※ 세금계산서 합계표에 취합하기 위해선 국세청용 외에 내부용 계산서도 필요합니다.",
                        Properties.Resources.Str01055, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.Yes)
                    {
                        SaveAutoNewTax(sendDTOldMinus, true);
                    }
                }
                else if (sETaxType == "04") //계약의 해제
                {
                    // Contract cancellation also starts from sendDTNoTax and issues one bill built
                    // from the edited table.
                    bool? result = new ETaxV3IssueDiag5Window(sendDTNoTax, sETaxType) { Owner = this.Owner, m_dtTable_Back = sendDTNoTax.Copy() }.ShowDialog();
                    if (result == false) { return; }

                    sendDTOldMinus = GetEtaxChangeSendTable(sendDTNoTax).Copy();

                    if (!BaseClasses.ModETax_OpenNet.OPNET_PubLargeEbill_Case(sendDTOldMinus, Owner, false))
                    {
                        System.Windows.MessageBox.Show("계약의 해제시 오류가 발생하였습니다!", Properties.Resources.Str01055);
                        return;
                    }

                    issueRoleSecond = true;

                    if (System.Windows.MessageBox.Show("수정세금계산서 접수를 완료하였습니다.\n\n발행내역은 재조회시 나타납니다.\n\n" + Properties.Resources.Str06009,
                        Properties.Resources.Str01055, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.Yes)
                    {
                        DataTable tempDT = null;

                        DataRow dr6 = sendDTOldMinus.Rows[0];

                        m_sTaxCngAPPV = dr6["sappvno"].ToString();
                        m_sTaxCngDate = dr6["writedate"].ToString();

                        tempDT = BaseClasses.ModETax_OpenNet.OPNET_GetBillData(dr6["sappvno"].ToString());
                        tempDT = GetEtaxChangeDisPlayTable(tempDT).Copy();

                        SetEtaxPrintTable(tempDT);
                        PaperPrint(tempDT, 1,"");
                    }

                    // Deleting the original is offered only when m_bChangeDeleteSaleTax is set and
                    // the user has DEL authority. Otherwise the user is offered an internal minus
                    // record.
                    if (m_bChangeDeleteSaleTax && GVar.Auth.CheckAuth(this.GetType().Name, DbObject.AuthorityType.DEL, false, true))
                    {
                        if (System.Windows.MessageBox.Show("기존 세금계산서를 삭제하고 미발행 처리하시겠습니까?\n\n※ 프로그램DB의 해당 세금계산서가 삭제되고 매출과의 연결이 해제됩니다.",
                             Properties.Resources.Str01055, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.Yes)
                        {
                            // The two removal flags are set before EtaxRemoveDBUpdate is called
                            // with the original pubcode.
                            m_bRemoveQuesion = false;
                            m_bRemove = true;
                            EtaxRemoveDBUpdate(dr1["pubcode"].ToString());
                        }
                    }
                    else
                    {
                        if (System.Windows.MessageBox.Show("프로그램 내부용 세금계산서를 생성하시겠습니까?\n\n※ 세금계산서 합계표에 취합하기 위해선 국세청용 외에 내부용 계산서도 필요합니다.",
                            Properties.Resources.Str01055, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.Yes)
                        {
                            SaveAutoMinusTax(sendDTOldMinus);
                        }
                    }
                }
                else if (sETaxType == "06") // 이중 발행 정정
                {
                    // Double issue correction first asks OPNET_GetIsDupBill how many bills match
                    // this buyer number, write date, supply amount and VAT. For example, n1 = 1
                    // means only this bill matches, so the user must confirm. n1 = 2 or more goes
                    // ahead. A failed lookup returns silently.
                    int n1 = 0;
                    string sCompanyCode = string.Empty;
                    string sDate = string.Empty;
                    double dblSupAmt = 0, dblVatAmt = 0;

                    DataRow dr7 = sendDTDisPlay.Rows[0];

                    sCompanyCode = dr7["c_comp_sn"].ToString();
                    sDate = Convert.ToDateTime(dr7["writedate"].ToString()).ToString("yyyyMMdd");
                    dblSupAmt = double.Parse(dr7["sup_amt"].ToString());
                    dblVatAmt = double.Parse(dr7["vat"].ToString());

                    if (BaseClasses.ModETax_OpenNet.OPNET_GetIsDupBill(sCompanyCode, sDate, dblSupAmt, dblVatAmt, out n1)==true)
                    {
                        if (n1 <= 1)
                        {
                            if (System.Windows.MessageBox.Show("선택된 자료는 이중발행건이 아닙니다.\n\n그래도, [이중발행 정정]으로 처리하시겠습니까?", Properties.Resources.Str01055, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.No)
                            {
                                return;
                            }
                        }
                    }
                    else
                    {
                        return;
                    }

                    // The review dialog reuses ETaxV3IssueDiag4Window with both labels hidden and
                    // its own title. Only the cancelling copy tempDTOldMinus is then issued.
                    bool? result = new ETaxV3IssueDiag4Window(sendDTNoTax, false) { Owner = this.Owner, lab1 = { Visibility = Visibility.Collapsed }, lab2 = { Visibility = Visibility.Collapsed }
                        , Title = "이중발행 수정분 확인(수정전자세금계산서)"
                    }.ShowDialog();
                    if (result == false) return;

                    if (!BaseClasses.ModETax_OpenNet.OPNET_PubLargeEbill_Case(tempDTOldMinus, Owner, false))
                    {
                        System.Windows.MessageBox.Show("이중발행 정정시 오류가 발생하였습니다!", Properties.Resources.Str01055);
                        return;
                    }

                    issueRoleSecond = true;

                    if (System.Windows.MessageBox.Show("수정세금계산서 접수를 완료하였습니다.\n\n발행내역은 재조회시 나타납니다.\n\n" + Properties.Resources.Str06009,
                        Properties.Resources.Str01055, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.Yes)
                    {
                        DataTable tempDT = null;

                        DataRow dr8 = tempDTOldMinus.Rows[0];

                        m_sTaxCngAPPV = dr8["sappvno"].ToString();
                        m_sTaxCngDate = dr8["writedate"].ToString();

                        tempDT = BaseClasses.ModETax_OpenNet.OPNET_GetBillData(dr8["sappvno"].ToString());
                        tempDT = GetEtaxChangeDisPlayTable(tempDT).Copy();

                        SetEtaxPrintTable(tempDT);
                        PaperPrint(tempDT, 1, "");
                    }

                    if (m_bChangeDeleteSaleTax && GVar.Auth.CheckAuth(this.GetType().Name, DbObject.AuthorityType.DEL, false, true))
                    {
                        if (System.Windows.MessageBox.Show("기존 세금계산서를 삭제하고 미발행 처리하시겠습니까?\n\n※ 프로그램DB의 해당 세금계산서가 삭제되고 매출과의 연결이 해제됩니다.",
                             Properties.Resources.Str01055, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.Yes)
                        {
                            m_bRemoveQuesion = false;
                            m_bRemove = true;
                            EtaxRemoveDBUpdate(dr1["pubcode"].ToString());
                        }
                    }
                    else
                    {
                        if (System.Windows.MessageBox.Show("프로그램 내부용 세금계산서를 생성하시겠습니까?\n\n※ 세금계산서 합계표에 취합하기 위해선 국세청용 외에 내부용 계산서도 필요합니다.",
                            Properties.Resources.Str01055, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.Yes)
                        {
                            SaveAutoMinusTax(tempDTOldMinus);
                        }
                    }
                }
            }

            // Reached only after a successful issue. The point balance is re-read for display, and
            // a failed lookup shows zero.
            if (issueRoleSecond)
            {
                System.Windows.MessageBox.Show("수정세금계산서 접수를 완료하였습니다.", Properties.Resources.Str01055);
                Int64 itotalpoint = 0;

                if (!PhpBridgeDialog.GetCurTotalPoint(this.Owner, BaseClasses.ModETax_OpenNet.OPNET_GetUserID(), out itotalpoint, false))
                {
                    itotalpoint = 0;
                }

                txtPoint.Text = itotalpoint.ToString("#.##0");
            }

            // The grid is reloaded on every path that gets this far, including after a failed
            // corrected bill in case 01.
            RefreshSheet();
        }

        #region Event
        /// <summary>
        /// 결과값을 전달해 준다.
        /// </summary>
        /// <param name="_sEtax_no"></param>
        public void SetResult(string _sEtax_no = "")
        {
            // An empty number does nothing. Otherwise, if m_nBIZNO_ID is still zero, a login runs
            // first; a failed login closes this control. The grid is then reloaded for the given
            // number and all its rows are selected.
            if (_sEtax_no != "")
            {
                if (m_nBIZNO_ID == 0)
                {
                    if (!BaseClasses.ModETax_OpenNet.OPNET_LogIn(this.Owner, false))
                    {
                        this.Close();
                        return;
                    }

                    Refresh_BasicDate();
                }

                this.RefreshSheet(_sEtax_no);
                this.dataGrid1.SelectAll();
            }
        }

        private void cmbDBtype_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // A selection with no removed item is skipped, so the first setting of cmbDBtype does
            // not trigger a query. Later changes raise a click on the query button to reload from
            // the chosen DB.
            if (e.RemovedItems.Count == 0) return;
            this.btnQuery.RaiseEvent(new System.Windows.RoutedEventArgs(Button.ClickEvent));
        }
        #endregion
        #region PaperPrint
        /// <summary>
        /// Collects, for each selected row, every sale_tax_m and sale_tax_d pair whose etax_srvc_no
        /// matches, then draws one page per distinct midx. Example: pairs (10,1), (10,2) and (12,1)
        /// give midx list ["10","12"] and seq lists ["-1,1,2","-1,1"]. That makes two pages.
        /// </summary>
        void RePrint(PrintPreviewWindow _wnd)
        {
            int nRowCnt = 0;
            string sMidx = string.Empty;
            string sMidx2 = string.Empty;
            string sql = string.Empty;
            DataTable dt = new DataTable();

            nRowCnt = 0;

            foreach (DataRowView dr in dataGrid1.SelectedItems)
            {
                nRowCnt = nRowCnt + 1;
             
                sql = " select a.midx, b.seq from sale_tax_m as a ";
                sql = sql + " inner join sale_tax_d as b on a.midx=b.midx ";
                // Single quotes in the service number are doubled so they stay inside the SQL
                // string literal.
                sql = sql + string.Format(" where a.etax_srvc_no='{0}'", dr.Row["srvc_busn_mgmt_no"].ToString().Replace("'", "''"));

                DataTable dtRow = GVar.Db.GetDataTable(sql, true, false);
                // Merging into dt keeps every row across all selections. It is used below to
                // regroup the seq values by midx.
                dt.Merge(dtRow);

                foreach (DataRow row in dtRow.Rows)
                {
                    sMidx = sMidx + string.Format("{0},", row["midx"].ToString());
                }
            }  
            
            // The trailing comma is dropped so that Split does not produce an empty last entry.
            if (sMidx.EndsWith(",") == true) sMidx = sMidx.Substring(0, sMidx.Length - 1);

            string[] strArray = sMidx.Split(new char[] { ',' });
            string[] uStrArray = strArray.Distinct().ToArray();
            string[] dStrArray = strArray.Distinct().ToArray();

            // Each seq list starts with "-1" followed by the matching seq values. dStrArray has
            // the same length as uStrArray, so the two arrays line up by index.
            for (int i = 0; i < uStrArray.Length; i++)
            {
                dStrArray[i] = String.Empty;
                dStrArray[i] = string.Format("{0}", "-1"); ;

                foreach (DataRow row2 in dt.Rows)
                {
                    if (uStrArray[i].ToString() == row2["midx"].ToString())
                    {
                        dStrArray[i] = dStrArray[i] + string.Format(",{0}", row2["seq"].ToString());
                    }
                }
            }

            // The page count must be set before InitializeDocument so that the document is created
            // with one page per distinct midx.
            _wnd.m_PageCount = uStrArray.Length;
            _wnd.InitializeDocument();

            for (int i2 = 0; i2 < _wnd.m_PageCount; i2++)
                _wnd.pageSpinner.Text = (_wnd.Document.CurrentPageIndex + 1).ToString();

            // For each page the canvas is cleared and the page index is moved first. Print_SQL
            // then loads that midx with its seq list, and the drawing steps run only when
            // m_dtTable has rows.
            for (int i3 = 0; i3 < _wnd.m_PageCount; i3++)
            {
                _wnd.pageCanvas.Children.Clear();
                _wnd.Document.CurrentPageIndex = i3;

                var temp = _wnd.Document.CurrentPage;

                Print_SQL(GMod.ConvertToInt(uStrArray[i3]), dStrArray[i3], false);

                if (m_dtTable != null && m_dtTable.Rows.Count > 0)
                {
                    Print_Background(_wnd);
                    Print_Header_Data(_wnd);
                    Print_Product_Data(_wnd);
                    _wnd.DrawPage();
                }
            }
        }
        #endregion
    }
}

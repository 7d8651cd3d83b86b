/*
 * Issues electronic tax invoices for the sale rows chosen on this screen, then offers paper
 * printing and opening the invoice management screen. ETaxRePrint and ETaxPrint both reload the
 * per-PC print settings, validate and optionally preview, and ask through ETaxV3IssueDiag1Window
 * whether this is a normal or an amended issue. They then call ETax_Main, which logs in, checks
 * the account's expiry date and point balance, builds one table per invoice from SQL and sends
 * each in turn. Two comma-prefixed strings carry state between these methods: m_sPrnno lists the
 * target invoice ids and m_sPrnno_Succ collects the ids that were sent. DeleteTaxNO uses the
 * difference between them to undo tax numbers on invoices that were not sent.
 */
using System;
using J3Main.eldenix;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using MjWpfControls;
using MjWpfForms;
using MjWpfForms.PhpBridge;
using MjWpfForms.ZipCode;
using MjLib.DB;

using MjLib;
using System.Data;
using System.Windows.Media.Effects;
using DevExpress.Xpf.Charts;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Web;
using System.Windows.Markup;
using System.Drawing.Printing;
using System.Drawing.Imaging;


using DevExpress.Xpf.DocumentViewer;
// -------------------------------------
//
// 적송품 판매 관리 - 세금계산서 출력/메일발행 화면
//
// -------------------------------------

namespace J3Main
{
    public partial class SaleTaxManageUC : MdiChildCommon
    {        
        /// <summary>
        /// 화면에서 사용하는 인쇄 설정들을 읽어옴
        /// </summary>
        private void SetPrnSetting()
        {
            // Each flag is read from GVar.ConfigPC with a default for when the key is absent, so a
            // fresh PC gets all options off, font size 7 and zero margins; bool.Parse, int.Parse
            // and double.Parse throw if a stored value cannot be parsed.
            m_bchkSMS = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_SMS발송", false.ToString()));
            m_bchkSeal = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_도장인쇄여부", false.ToString()));
            m_iSealKInd = int.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_도장종류", "0"));
            m_bchkFreeTaxForm = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_면세양식", false.ToString()));
            m_bchkSkipPreview = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_미리보기생략", false.ToString()));
            m_bchkPrnSerial = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_일련번호인쇄", false.ToString()));
            m_bchkPrnBookNo = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_책번호인쇄", false.ToString()));
            m_bchkZeroTaxForm = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_영세발행", false.ToString()));
            m_bchkCPPrn = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_공급자정보인쇄", false.ToString()));
            m_bchkDamDang = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_담당자인쇄", false.ToString()));
            m_bchkDamDangConfirmation = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_공급받는자확인생략", false.ToString()));
            m_bchk_Phone = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_공급자", false.ToString()));
            m_bchkTaxZero = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_부가세0표시", false.ToString()));
            m_bchkPrintBigo = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_비고표기", false.ToString()));
            m_bchkEtaxType = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_외 몇건으로 표기", false.ToString()));
            m_iPaperStyle = int.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_용지선택", "0"));
            m_iPaperStyle_Email = int.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_이메일양식선택", "0"));
            m_dFontSize = double.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_상품명폰트", "7"));
            m_dUpMargin = double.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_위쪽여백", "0"));
            m_dLeftMargin = double.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_왼쪽여백", "0"));
            m_bDetDateExcept = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_거래일자표기안함", false.ToString()));            
            // The bank account key embeds the logged-in user's office code plus a fixed suffix, so
            // each office keeps its own stored account, defaulting to empty.
            m_sBankAccount = GVar.ConfigPC.GetValue("세금계산서인쇄_계좌번호_" + GVar.LoginUser.OfficeCode.ToString() + "_1", "");
            m_bchkPrintETaxRemarks = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_전자비고표기", false.ToString()));
            m_ShowSingleProdInfo = bool.Parse(GVar.ConfigPC.GetValue("집계발행상품한건수량_단가표기", false.ToString()));
            m_HiddenZipCode = bool.Parse(GVar.ConfigPC.GetValue("세금계산서_우편번호생략", false.ToString()));

            // The literal 1 is overwritten at once by the stored value, whose default "1" gives
            // the same result when the key is missing; the deal date type on the following lines
            // works the same way.
            m_iPrintDateType = 1;
            m_iPrintDateType = int.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_작성일자rdo", "1"));
            m_iDealDateType = 1;
            m_iDealDateType = int.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_거래일자rdo", "1"));
        }

        
                
        /// <summary>
        /// 전자세금계산서 긴급 재발행 작업 수행
        /// </summary>
        private void ETaxRePrint()
        {
            // Settings are reloaded on every run, so changes made in the print-settings window
            // apply without reopening this screen.
            SetPrnSetting();
            // Both id lists are rebuilt from scratch; only selected rows whose etax_srvc_no is
            // empty are added, each as ",prnsn", so selecting rows 12 and 15 gives ",12,15", and
            // readers drop the leading comma with Substring(1).
            m_sPrnno = string.Empty;
            m_sPrnno_Succ = string.Empty;
            foreach (DataRowView r in dataGrid1.SelectedItems)
            {
                if (r.Row["etax_srvc_no"].ToString() == string.Empty || r.Row["etax_srvc_no"].ToString() == "")
                    m_sPrnno += string.Format(",{0}", r.Row["prnsn"].ToString());  // 개별 전송 대상건
            }

            // 전자세금계산서 관련 항목 체크 후 이상시 메세지출력 후 리턴
            if (ETax_Validate() == false)
                return;


            // 미리보기 생략시 미리보기 화면 출력시키고 출력버튼 클릭시 넘어가게함
            if (m_bchkSkipPreview == false)
            {
                // When preview is not skipped, a false return from EtaxPreView cancels the run
                // before any dialog or server work.
                if (EtaxPreView() == false)
                    return;
            }
            
            // The amendment fields are cleared first so values from an earlier amended issue
            // cannot leak into a normal one.
            m_sTaxCngReason = "";
            m_sTaxCngAPPV = "";
            m_sTaxCngDate = "";
            m_sOriginTaxtype = "";

            // The dialog gets the company id from the focused row and the invoice count m_PrnCnt;
            // cancelling it ends the run with nothing sent.
            ETaxV3IssueDiag1Window dlg = new ETaxV3IssueDiag1Window();
            dlg.Owner = Owner;
            dlg.m_sComNo = dataGrid1.GetFocusedRowCellValue("comp_sn").ToString();
            dlg.m_iEtaxCnt = m_PrnCnt;
            if (dlg.ShowDialog() == false)
                return;

            // Type 0 is a normal issue; any other value copies the reason, original approval
            // number and date from the dialog and sets m_bTaxKindChange, which switches ETax_Main
            // to its amended-invoice path.
            if (dlg.m_iEtaxType == 0)
            {
                m_bTaxKindChange = false;
            }
            else
            {
                m_sTaxCngReason = dlg.m_sTaxCngReason;
                m_sTaxCngAPPV = dlg.m_sTaxCngAPPV;
                m_sTaxCngDate = dlg.m_sTaxCngDate;
                m_bTaxKindChange = true;
            }

            // 토탈 전자세금계산서 발행
            IssueStateUpdate();
            // IssueStateUpdate runs before sending. On failure a short floating message is shown,
            // and the grid is re-queried by raising the query button's click only when some
            // invoices were already sent before the failure.
            if (ETax_Main() == false)
            {
                FloatMsg.Show(Properties.Resources.Str06008, this, false, 1000);
                if(m_sPrnno_Succ != "")
                    btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                return;
            }
            else
            {
                // Amended path: sale data is refreshed and re-queried before asking about paper
                // output, so the print sees the new invoice state.
                if (m_bTaxKindChange)
                {
                    SaleDataRefresh();
                    FloatMsg.Show(Properties.Resources.Str06006, this, false, 1000);

                    btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    // Paper printing is offered only when the form setting chkPaperPrintYN is
                    // False and the user answers Yes.
                    if (Convert.ToBoolean(m_cfgForm.GetValue("chkPaperPrintYN", "False")) == false &&
                        MessageBoxResult.Yes == MessageBox.Show(Properties.Resources.Str06009, Properties.Resources.Str06027, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes))
                    {
                        // m_iUpDown holds the one-side print setting only for the duration of
                        // PaperPrint and is reset to 0 right after, so other print paths see 0.
                        m_iUpDown = int.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_한면만인쇄", "0"));
                        PaperPrint(false, false);
                        m_iUpDown = 0;
                    }
                    // Offers to open ETaxV3ManageUC as a new MDI child of the main window.
                    if (MessageBoxResult.Yes == MessageBox.Show(Properties.Resources.Str06037 + "\n\n"+ Properties.Resources.Str06039 + "\n\n" + Properties.Resources.Str06028, 
                                                                Properties.Resources.Str06029, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes))
                    {
                        // 공인인증서 로그인
                        MdiChildCommon uc = new ETaxV3ManageUC();
                        (System.Windows.Application.Current.MainWindow as MainWindow).MdiChildShow(uc);
                    }
                }
                else
                {
                    // Normal path: refresh, paper print and the follow-up prompt happen only when
                    // at least one invoice was sent.
                    if (m_sPrnno_Succ != "")
                    {
                        SaleDataRefresh(); // 2016-03-13 추가, 2016-03-26 위치 수정
                        if (Convert.ToBoolean(m_cfgForm.GetValue("chkPaperPrintYN", "False")) == false &&
                            MessageBoxResult.Yes == MessageBox.Show(Properties.Resources.Str06009, Properties.Resources.Str06027, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes))
                        {
                            m_iUpDown = int.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_한면만인쇄", "0"));
                            PaperPrint(false, false);
                            m_iUpDown = 0;
                        }

                        btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                        if (MessageBoxResult.Yes == MessageBox.Show(Properties.Resources.Str06037 + "\n\n" + Properties.Resources.Str06039 + "\n\n" + Properties.Resources.Str06028,
                                                                Properties.Resources.Str06029, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes))
                        {
                            // 공인인증서 로그인
                            MdiChildCommon uc = new ETaxV3ManageUC();
                            (System.Windows.Application.Current.MainWindow as MainWindow).MdiChildShow(uc);
                        }
                    }                    
                }                
            }
        }


        /// <summary>
        /// Works like ETaxRePrint but on dataGrid1_Select and with m_sPrnno as it already stands;
        /// every early exit calls DeleteTaxNO so unsent invoices lose their tax numbers, and shows
        /// an error when that undo fails.
        /// </summary>
        private void ETaxPrint()
        {
            SetPrnSetting();

            // 전자 세금 계산서 관련 항목 체크
            if (ETax_Validate() == false)
            {
                // A validation failure still undoes the tax numbers before returning, so invoices
                // that were never sent cannot be printed with a number.
                if (!DeleteTaxNO())
                {
                    MessageBox.Show(Properties.Resources.Str06038 + "\n\n" + Properties.Resources.Str06030, Properties.Resources.Str01055);
                }
                return;
            }


            // 미리보기 생략 시 미리보기 화면 출력시키고 출력 버튼 클릭시 넘어가게 함
            if (!m_bchkSkipPreview)
            {
                if (EtaxPreView() == false)
                {
                    if (!DeleteTaxNO())
                    {
                        MessageBox.Show(Properties.Resources.Str06038 + "\n\n" + Properties.Resources.Str06030, Properties.Resources.Str01055);
                    }
                  
                    return;
                }
            }


            m_sTaxCngReason = "";
            m_sTaxCngAPPV = "";
            m_sTaxCngDate = "";

            ETaxV3IssueDiag1Window dlg = new ETaxV3IssueDiag1Window();
            dlg.Owner = Owner;
            // Besides the company id, the dialog receives the focused row's tax_yn value as
            // m_sInTaxType.
            dlg.m_sComNo = dataGrid1_Select.GetFocusedRowCellValue("comp_sn").ToString();
            dlg.m_iEtaxCnt = m_PrnCnt;
            dlg.m_sInTaxType = dataGrid1_Select.GetFocusedRowCellValue("tax_yn").ToString();
            if (dlg.ShowDialog() == false)
            {
                if (!DeleteTaxNO())
                {
                    MessageBox.Show(Properties.Resources.Str06038 + "\n\n" + Properties.Resources.Str06030, Properties.Resources.Str01055);
                }
                return;
            }

            // dlg의 영수청구 구분 판단 후 세금계산서 인쇄 구분
            if (dlg.m_iEtaxType == 0)
            {
                m_bTaxKindChange = false;
            }
            else
            {
                m_sTaxCngReason = dlg.m_sTaxCngReason;
                m_sTaxCngAPPV = dlg.m_sTaxCngAPPV;
                m_sTaxCngDate = dlg.m_sTaxCngDate;
                m_bTaxKindChange = true;
            }

            // 토탈 전자세금계산서 발행
            IssueStateUpdate();
            // On send failure the numbers are undone in both branches; when m_bETaxLogin is false
            // the method returns quietly, otherwise it also shows the failure message and
            // re-queries the grid.
            if (ETax_Main() == false)
            {                
                if (!m_bETaxLogin)
                {
                    if (!DeleteTaxNO())
                    {
                        MessageBox.Show(Properties.Resources.Str06038 + "\n\n" + Properties.Resources.Str06030, Properties.Resources.Str01055);
                    }
                    return;
                }
                else
                {
                    if (!DeleteTaxNO())
                    {
                        MessageBox.Show(Properties.Resources.Str06038 + "\n\n" + Properties.Resources.Str06030, Properties.Resources.Str01055);
                    }
                    FloatMsg.Show(Properties.Resources.Str06008, this, false, 1000);
                    btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    
                }                
            }
            else
            {
                // 수정전자세금계산서일 경우 발행 후 작업
                if (m_bTaxKindChange)
                {
                    //마이너스 세금계산서 경우 기존 영수증정보 초기화, 새로불러오기
                    Delete_Selected();
                    // For an amended issue the selection grid is cleared with Delete_Selected
                    // before the refresh, and DeleteTaxNO is not called on this branch.
                    SaleDataRefresh();

                    // Confirms the amended issue, then the same paper-print and manage-screen
                    // prompts follow as in the normal branch.
                    FloatMsg.Show(Properties.Resources.Str06006, this, false, 1000);

                    if (Convert.ToBoolean(m_cfgForm.GetValue("chkPaperPrintYN", "False")) == false &&
                        MessageBoxResult.Yes == MessageBox.Show(Properties.Resources.Str06009, Properties.Resources.Str06027, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes))
                    {
                        m_iUpDown = int.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_한면만인쇄", "0"));
                        PaperPrint(false, false);
                        m_iUpDown = 0;
                    }

                    if (MessageBoxResult.Yes == MessageBox.Show(Properties.Resources.Str06037 + "\n\n" + Properties.Resources.Str06039 + "\n\n" + Properties.Resources.Str06028,
                                                        Properties.Resources.Str06029, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes))
                    {
                        // 공인인증서 로그인
                        MdiChildCommon uc = new ETaxV3ManageUC();
                        (System.Windows.Application.Current.MainWindow as MainWindow).MdiChildShow(uc);
                    }
                }
                else
                {                    
                    // Even after a successful run some invoices may have been held back or not
                    // sent, so DeleteTaxNO runs here too and undoes only those.
                    if (!DeleteTaxNO())
                    {
                        MessageBox.Show(Properties.Resources.Str06038 + "\n\n" + Properties.Resources.Str06030, Properties.Resources.Str01055);
                    }

                    // The follow-up steps run only when at least one invoice went out; the query
                    // comes before the refresh here, in the reverse order from ETaxRePrint.
                    if (m_sPrnno_Succ != "")
                    {
                        btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));

                        SaleDataRefresh();
                        // 전자세금계산서 발행 성공 후 출력
                        if (Convert.ToBoolean(m_cfgForm.GetValue("chkPaperPrintYN", "False")) == false &&
                            MessageBoxResult.Yes == MessageBox.Show(Properties.Resources.Str06009, Properties.Resources.Str06027, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes))
                        {
                            m_iUpDown = int.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_한면만인쇄", "0"));
                            PaperPrint(false, false);
                            m_iUpDown = 0;
                        }
                        if (MessageBoxResult.Yes == MessageBox.Show(Properties.Resources.Str06037 + "\n\n" + Properties.Resources.Str06039 + "\n\n" + Properties.Resources.Str06028,
                                                                Properties.Resources.Str06029, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes))
                        {
                            // 공인인증서 로그인
                            MdiChildCommon uc = new ETaxV3ManageUC();
                            (System.Windows.Application.Current.MainWindow as MainWindow).MdiChildShow(uc);
                        }
                    } // end of if
                } // end of else
            }

            // 전송 성공 처리.. (내부발행)
            if ((GVar.ConfigDB.GetValue("전자세금계산서_내부발행값구분", "False")) == "True" && !string.IsNullOrEmpty(m_sPrnno_Succ))
            {
                // In internal-issue mode, read from the DB config as the string "True", each
                // distinct sent id has etax_inner set to 0 in sale_tax_m; Distinct keeps an id
                // listed twice from being updated twice.
                string[] _arrPrnno = m_sPrnno_Succ.Substring(1).Split(',').Distinct().ToArray();
                string _sSql = string.Empty;
                for (int i = 0; i < _arrPrnno.Length; i++)
                {                    
                    _sSql = string.Format("UPDATE sale_tax_m SET etax_inner = 0 WHERE midx = {0}", _arrPrnno[i]);                    
                    GVar.Db.ExecuteNonQuerySilent(_sSql);
                }
            }
        }




        /// <summary>
        /// Joins the midx and seq of every selected row into two lists, leaving the comma off the
        /// last item so both splits yield equal counts; rows (5,1) and (5,2) give "5,5" and "1,2",
        /// which pair up by index.
        /// </summary>
        private void DeleteHighGrid()
        {
            int _iCnt = 0;
            string _sMidx = string.Empty;         // ex) midx, midx, 
            string _sSeq = string.Empty;          // ex) seq, seq, seq,  
            string _sSql = string.Empty;
            DataTable _dtTable = null;
            foreach (DataRowView r in dataGrid1_Select.SelectedItems)
            {
                _iCnt++;
                if (_iCnt == dataGrid1_Select.SelectedItems.Count)
                {                    
                    _sMidx += string.Format("{0}", r.Row["midx"].ToString());
                    _sSeq += string.Format("{0}", r.Row["seq"].ToString());
                    continue;
                }
                    _sMidx += string.Format("{0},", r.Row["midx"].ToString());
                    _sSeq += string.Format("{0},", r.Row["seq"].ToString());
            }

            string[] _arrMidx = _sMidx.Split(',');
            string[] _arrSeq =_sSeq.Split(',');

            for (int i = 0; i < _arrMidx.Length; i++)
            {
                _dtTable = null;
                
                // A pair is removed from the detail grid only when its sale_d row already has a
                // non-empty taxno; ifnull turns a NULL taxno into an empty string for that test.
                _sSql = "select ifnull(taxno,'') as taxno from sale_d where midx = " + _arrMidx[i] + " and seq = " + _arrSeq[i];
                _dtTable = GVar.Db.GetDataTable(_sSql, true, false);
                if (_dtTable.Rows.Count > 0 && _dtTable.Rows[0]["taxno"].ToString() != "")
                {
                    DeleteHighGrid_Detail(int.Parse(_arrMidx[i]), int.Parse(_arrSeq[i]));
                }                
            }
        }

        /// <summary>
        /// Scans m_dtTable and, for each row whose midx and seq match as strings, deletes it
        /// through GVar.Db.DataRowDelete keyed by that row's mkey value.
        /// </summary>
        private void DeleteHighGrid_Detail(int _iMidx, int _iSeq)
        {
            DataRow _dr;
            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                _dr = m_dtTable.Rows[i];
                if (_dr["midx"].ToString() == _iMidx.ToString() && _dr["seq"].ToString() == _iSeq.ToString())
                    GVar.Db.DataRowDelete(m_dtTable, _dr["mkey"]);
            }
        }

        /// <summary>
        /// 전송 실패시 출력 방지를 위해 기존 세금계산서번호 데이터 처리
        /// </summary>
        /// <returns></returns>
        private bool DeleteTaxNO()
        {
            // Delegates to DeleteTaxNO_Mutil; DeleteTaxNO_Single below holds the per-invoice
            // logic.
            return DeleteTaxNO_Mutil();
        }

        /// <summary>
        /// Returns false as soon as one DeleteTax call fails, and true when every attempted undo
        /// succeeds.
        /// </summary>
        private bool DeleteTaxNO_Single()
        {
            bool _bResult = true;
            // Target ids have the leading comma removed and duplicates dropped; m_sPrnno must
            // therefore start with a comma.
            string[] _arrPrnno = m_sPrnno.Substring(1).Split(',').Distinct().ToArray();

            // 전송 실패
            if (m_sPrnno_Succ == "")
            {
                // Nothing was sent, so every target invoice has its tax number undone.
                for (int i = 0; i < _arrPrnno.Length; i++)
                {
                    if (!DeleteTax(Int32.Parse(_arrPrnno[i].ToString())))
                    {
                        _bResult = false;
                        break;
                    }
                    // Resetting to true after each success keeps the result true until some
                    // DeleteTax fails.
                    _bResult = true;
                }
            }
            else
            {
                // Mixed outcome: for m_sPrnno ",3,4,5" and m_sPrnno_Succ ",4", id 4 is removed
                // from the selection table while DeleteTax runs for 3 and 5.
                string[] _arrPrnno_Succ = m_sPrnno_Succ.Substring(1).Split(',').Distinct().ToArray();

                for (int i = 0; i < _arrPrnno.Length; i++)
                {
                    bool _bCheck = true;
                    for (int j = 0; j < _arrPrnno_Succ.Length; j++)
                    {
                        if (_arrPrnno[i].ToString() == _arrPrnno_Succ[j].ToString())
                        {
                            // m_bSelectSumViewYn is held false only while the sent row is deleted
                            // from m_dtTable_Select and set back to true immediately afterwards.
                            m_bSelectSumViewYn = false;
                            GVar.Db.DataRowDelete(m_dtTable_Select, _arrPrnno_Succ[j]);
                            m_bSelectSumViewYn = true;
                            _bCheck = false;
                            break;
                        }
                    }

                    // 성공되지 않은 녀석들을 대상으로 함.
                    if (_bCheck)
                    {
                        if (!DeleteTax(Int32.Parse(_arrPrnno[i].ToString())))
                        {
                            _bResult = false;
                            break;
                        }
                        _bResult = true;
                    }
                } //end of for
            } // end of else

            return _bResult;
        }



        #region [전자세금계산서 발행 서버와 통신 기능]

        /// <summary>
        /// Returns true only when the whole batch finishes. Each early return closes the progress
        /// dialog and leaves m_sPrnno_Succ with the ids sent so far, so callers can tell a partial
        /// run from none.
        /// </summary>
        private bool ETax_Main()
        {
            DataTable _dt = null;
            DataTable _dtResult = null;
            DataTable _dtResult2 = null;
            DataTable _dtTax = null;
            string _sSql = string.Empty;

            long _lCnt = 0;
            long _lCnt_Succ = 0;

            // 로그인
            if (!ETax_LogIn(1))
                    return false;

            // The expiry date and point balance are static fields of ModETax_OpenNet; they are
            // reset and then fetched for the logged-in user, and failing either call stops the run
            // before any invoice is read.
            BaseClasses.ModETax_OpenNet.m_sExprieDate = "";
            BaseClasses.ModETax_OpenNet.m_lCurTotalPoint = 0;
            if (PhpBridgeDialog.GetExpireDate(Owner, BaseClasses.ModETax_OpenNet.OPNET_GetUserID(), out BaseClasses.ModETax_OpenNet.m_sExprieDate) == false)
            {
                MessageBox.Show(Properties.Resources.Str06040 + "\n\n" + Properties.Resources.Str06031, Properties.Resources.Str01055);
                return false;
            }

            if (PhpBridgeDialog.GetCurTotalPoint(Owner, BaseClasses.ModETax_OpenNet.OPNET_GetUserID(), out BaseClasses.ModETax_OpenNet.m_lCurTotalPoint) == false)
            {
                MessageBox.Show(Properties.Resources.Str06041 + "\n\n" + Properties.Resources.Str06031, Properties.Resources.Str01055);
                return false;
            }

            // Duplicate ids are dropped, and the progress dialog is sized to the count that
            // remains.
            string[] _arrPrnno = m_sPrnno.Substring(1).Split(',').Distinct().ToArray();

            ProgressDialog _dlg = new ProgressDialog();
            _dlg.Show(Owner, Properties.Resources.Str06032, _arrPrnno.Length);

            // 수정세금계산서 발행인 경우
            if (m_bTaxKindChange)
            {
                // Amended path: each id is processed fully and sent before the next one, and any
                // failure stops the whole batch.
                for (int i = 0; i < _arrPrnno.Length; i++)
                {

                    // 계산서 정보 세팅
                    _sSql = string.Empty;
                    // Each invoice is read by appending a midx filter to GetEtaxSql, ordered by
                    // master then detail seq; the previous table is disposed before reuse.
                    _sSql = GetEtaxSql();
                    _sSql += " WHERE m.midx  =  " + _arrPrnno[i];
                    _sSql += " ORDER BY m.midx, d.seq";

                    if (_dt != null)
                        _dt.Dispose();
                    _dt = GVar.Db.GetDataTable(_sSql, true);
                    // An id with no rows, or with 99 or more detail rows, aborts the batch, the
                    // latter with a message.
                    if (_dt.Rows.Count == 0)
                    {
                        _dlg.Close();
                        return false;
                    }
                    if (_dt.Rows.Count >= 99)
                    {
                        MessageBox.Show(Properties.Resources.Str06043, Properties.Resources.Str01055);
                        _dlg.Close();
                        return false;
                    }

                    // 변경전 계산서 정보 가지고 오기
                    _dtResult2 = BaseClasses.ModETax_OpenNet.OPNET_GetBillData(m_sTaxCngAPPV);     // 원본승인번호

                    // The original invoice is fetched by the approval number from the dialog; the
                    // same number is used for every id in the loop, and a null result aborts.
                    if (_dtResult2 == null)
                    {
                        _dlg.Close();
                        return false;
                    }

                    // 수정사유가 1번 혹은 5번일때만 원본승인이 필수사항이고 아래 로직 처리
                    if (m_sTaxCngReason == "01" || m_sTaxCngReason == "05")
                    {
                        // For reasons "01" and "05" only, the original's first row supplies
                        // pubcode to CheckAutoMinusTax, which sets m_midx_change. The original
                        // data is then shown in ETaxV3IssueDiag4Window, and cancelling it aborts.
                        DataRow _r2 = _dtResult2.Rows[0];
                        CheckAutoMinusTax(_r2["pubcode"].ToString());
                        _dtTax = GetEtaxChangeTable(_dtResult2);                // 원본 세금계산서 정보
                        ETaxV3IssueDiag4Window _dlg1 = new ETaxV3IssueDiag4Window(GetEtaxChangeDisPlayTable(_dtTax))
                        {
                            Owner = Owner
                        };
                        if (_dlg1.ShowDialog() == false)
                        {
                            _dlg.Close();
                            return false;
                        }
                    }
                          
                    // 의미상 테이블 재생성
                    _dtResult = GetEtaxTable(_dt);

                    // 발행전 체크 함수
                    if (!BaseClasses.ModETax_OpenNet.ETAX_V3_Data2_Validation(_dtResult, _dtResult2))
                    {
                        // ETAX_V3_Data2_Validation checks the new invoice table against the
                        // original before anything is sent.
                        _dlg.Close();
                        return false;
                    }

                    // 수정사유별로 원본 발행시 차감 해야할 금액 출력..
                    if (m_sTaxCngReason == "01" || m_sTaxCngReason == "05")
                    {
                        // For reasons "01" and "05", the change table built from the original is
                        // sent through ETaxChange_Send before the new invoice itself.
                        if (!ETaxChange_Send(_dtTax))
                        {
                            MessageBox.Show(Properties.Resources.Str06042);
                            _dlg.Close();
                            return false;
                        }
                    }
                    // Progress advances before the send, and Thread.Sleep(1) pauses the calling
                    // thread for about a millisecond.
                    _dlg.Increase();
                    System.Threading.Thread.Sleep(1);
                    if (!ETax_Send(_dtResult))
                    {
                        _dlg.Close();
                        return false;
                    }

                    // An id is recorded as sent only after ETax_Send succeeds.
                    m_sPrnno_Succ += string.Format(",{0}", _arrPrnno[i].ToString());
                } // end of for
            }
            // 수정전자세금계산서 발행이 아닐경우
            else
            {                               
                // Normal path: ETAX_Base_Validation must pass before any invoice data is read.
                bool _bPubYn = false;
                if (!BaseClasses.ModETax_OpenNet.ETAX_Base_Validation(out _bPubYn))
                {
                    _dlg.Close();
                    return false;
                }

                // The first pass builds one table per id; a query with no rows stores an empty
                // copy, so _drResult[i] always lines up with _arrPrnno[i].
                _lCnt = _arrPrnno.Length;
                DataTable[] _drResult = new DataTable[_arrPrnno.Length];
                for (int i = 0; i < _arrPrnno.Length; i++)
                {
                    // 데이터 가공
                    _sSql = string.Empty;
                    _sSql = GetEtaxSql();
                    _sSql += " WHERE m.midx  =  " + _arrPrnno[i];
                    _sSql += " ORDER BY m.midx, d.seq";
                    if (_dt != null)
                        _dt.Dispose();
                    _dt = GVar.Db.GetDataTable(_sSql, true);
                    if (_dt.Rows.Count == 0)
                    {   // 계산서 정보 부족
                        _drResult[i] = _dt.Copy();
                        continue;
                    }

                    // 의미상 테이블 재생성
                    _dtResult = GetEtaxTable(_dt);
                    _drResult[i] = _dtResult.Copy();                                     
                }

                // The status table gets its columns from a single-row select whose row is removed.
                // Then one row per invoice is added with num = i, an empty msg, question 0 and
                // pubyn 0.
                DataTable _dt3 = null;
                _sSql = "select 0 as num, '' as msg, 0 as question,  0 as pubyn";
                _dt3 = GVar.Db.GetDataTable(_sSql, true);
                _dt3.Rows.RemoveAt(0);
                for (int i = 0; i < _drResult.Length; i++)
                {
                    DataRow _row3 = _dt3.NewRow();
                    _row3["num"] = i;
                    _row3["msg"] = string.Empty;
                    _row3["question"] = 0;
                    _row3["pubyn"] = 0;
                    _dt3.Rows.Add(_row3);

                    // 계산서 정보 부족할 경우
                    if (_drResult[i].Rows.Count == 0)
                    {
                        _dt3.Rows[i]["msg"] = Properties.Resources.Str06036;
                        continue;
                    }

                    // 발행할 계산서 내 상세 내역건수가 99건 이상일 경우
                    if (_drResult[i].Rows.Count >= 99)
                    {
                        _dt3.Rows[i]["msg"] = Properties.Resources.Str06043;
                        continue;
                    }

                    // 전자계산서 발행시 체크해야할 항목체크 
                    BaseClasses.ModETax_OpenNet.ETAX_Detail_Validation(_drResult[i], _dt3.Rows[i]);                    
                }

                // 전자계산서 발행 문의에 대한 답변 체크
                DataRow _row = null;
                bool _bQuestionYn = false;
                
                long _iQuestionTotalCnt = 0;    // 전체 발행 문의 건수
                bool _bYn1 = false;
                long _iYn1 = 0;     // 종사업장번호 문의건수
                bool _bYn2 = false;
                long _iYn2 = 0;     // 공급가액 0 문의건수
                bool _bYn3 = false;
                long _iYn3 = 0;     // 세액 0 문의건수

                // Rows with pubyn 0 count toward the general question; rows with pubyn 1 and
                // question 1, 2 or 3 are counted per kind, so each kind can be confirmed in one
                // prompt.
                for (int i = 0; i < _dt3.Rows.Count; i++)
                {
                    _row = _dt3.Rows[i];
                    if (int.Parse(_row["pubyn"].ToString()) == 0)
                    {
                        _iQuestionTotalCnt++;
                        _bQuestionYn = true;
                    }

                    if (int.Parse(_row["pubyn"].ToString()) == 1 && int.Parse(_row["question"].ToString()) == 1)
                    {
                        _iYn1++;
                        _bYn1 = true;
                    }

                    if (int.Parse(_row["pubyn"].ToString()) == 1 && int.Parse(_row["question"].ToString()) == 2)
                    {
                        _iYn2++;
                        _bYn2 = true;
                    }

                    if (int.Parse(_row["pubyn"].ToString()) == 1 && int.Parse(_row["question"].ToString()) == 3)
                    {
                        _iYn3++;
                        _bYn3 = true;
                    }
                } // end of for

                // 종업장 번호
                if (_bYn1)
                {
                    // Answering No to the first kind moves all such rows to pubyn 0, holding them
                    // back from sending.
                    if (MessageBox.Show(string.Format(Properties.Resources.Str06044, _iYn1.ToString()) + "\n\n" +
                                Properties.Resources.Str06045 + "\n\n" + Properties.Resources.Str06047,
                                Properties.Resources.Str06035, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                    {
                        for (int i = 0; i < _dt3.Rows.Count; i++)
                        {
                            _row = _dt3.Rows[i];
                            if (int.Parse(_row["pubyn"].ToString()) == 1 && int.Parse(_row["question"].ToString()) == 1)
                            {
                                _row["pubyn"] = 0;
                            }
                        }
                    }
                }

                // 무과세가액 0 
                if (_bYn2)
                {
                    // The second kind works the same way: No holds every matching row back.
                    if (MessageBox.Show(string.Format(Properties.Resources.Str06034, _iYn2.ToString()) + "\n\n" +
                        Properties.Resources.Str06045 + "\n\n" +
                        Properties.Resources.Str06049 + "\n\n" + Properties.Resources.Str06048 + "\n\n" + Properties.Resources.Str06047,
                        Properties.Resources.Str06035,  MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                    {
                        for (int i = 0; i < _dt3.Rows.Count; i++)
                        {
                            _row = _dt3.Rows[i];
                            if (int.Parse(_row["pubyn"].ToString()) == 1 && int.Parse(_row["question"].ToString()) == 2)
                            {
                                _row["pubyn"] = 0;
                            }
                        }
                    }
                }

                if (_bYn3)
                {
                    // For the third kind the polarity is reversed: answering Yes moves the
                    // matching rows to pubyn 0.
                    if (MessageBox.Show(string.Format(Properties.Resources.Str06046, _iYn3.ToString()) + "\n\n" +
                                        Properties.Resources.Str06047, Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        for (int i = 0; i < _dt3.Rows.Count; i++)
                        {
                            _row = _dt3.Rows[i];
                            if (int.Parse(_row["pubyn"].ToString()) == 1 && int.Parse(_row["question"].ToString()) == 3)
                            {
                                _row["pubyn"] = 0;
                            }
                        }
                    }
                }

                // When any row has pubyn 0, ETaxV3IssueDiag6Window is shown with the invoice
                // tables and the status table; its result is not checked, and the send loop then
                // reads pubyn from that same status table.
                if (_bQuestionYn)
                {
                    ETaxV3IssueDiag6Window _dlg1 = new ETaxV3IssueDiag6Window(_drResult, _dt3)
                    {
                        Owner = Owner
                    };
                    _dlg1.ShowDialog();
                }
                

                // Only rows with pubyn 1 are sent, with ETax_Send's second argument set to true.
                // The first failure closes progress, reports the partial count if anything went
                // out, and returns false.
                for (int i = 0; i < _dt3.Rows.Count; i++)
                {
                    _dlg.Increase();
                    _row = _dt3.Rows[i];
                    if (int.Parse(_row["pubyn"].ToString()) == 1)
                    {
                        // 발행
                        if(ETax_Send(_drResult[i], true))
                        {
                            _lCnt_Succ++;
                            m_sPrnno_Succ += string.Format(",{0}", _arrPrnno[i].ToString());
                        }
                        else
                        {
                            _dlg.Close();
                            if(_lCnt_Succ > 0)
                                MessageBox.Show(string.Format(Properties.Resources.Str06053, _lCnt.ToString(), _lCnt_Succ.ToString()), Properties.Resources.Str01055);
                            return false;                            
                        }
                    }
                } // end of for
            }
            _dlg.Close();

            // The summary shows only for normal issues; with 5 targets and 3 sent, Str06053 is
            // formatted with 5 and 3.
            if (!m_bTaxKindChange)
                MessageBox.Show(string.Format(Properties.Resources.Str06053, _lCnt.ToString(), _lCnt_Succ.ToString()), Properties.Resources.Str01055);

            return true;
        }
        #endregion

        /// <summary>
        /// m_midx_change is cleared first, so it stays empty when pubcode is empty or null, when no
        /// sale_tax_m row has that service number, or when the found master has no sale_tax_d rows.
        /// </summary>
        private void CheckAutoMinusTax(string _sPubcode)
        {
            m_midx_change = "";
            if (_sPubcode == "" || _sPubcode == null)
                return;

            DataTable _dtTax = null;
            string _sSql = string.Empty;
            _sSql = "";
            _sSql += "select midx from sale_tax_m";
            // Backslashes and single quotes in the pubcode are doubled before it is placed inside
            // the quoted SQL literal.
            _sSql += " where etax_srvc_no = '" + _sPubcode.Replace("\\", "\\\\").Replace("'", "''") + "'";

            _dtTax = GVar.Db.GetDataTable(_sSql, true);
            if (_dtTax.Rows.Count == 0)
                return;
            DataRow _dr = _dtTax.Rows[0];

            _sSql = "";
            _sSql += "select seq from sale_tax_d";
            _sSql += " where midx = " + _dr["midx"].ToString();
            if (GVar.Db.GetDataTable(_sSql, true).Rows.Count == 0)
                return;

            // Only the first matching master is used; if pubcode matches midx 42 and sale_tax_d
            // holds rows for 42, m_midx_change becomes "42".
            m_midx_change = _dr["midx"].ToString();
        }
    }
}

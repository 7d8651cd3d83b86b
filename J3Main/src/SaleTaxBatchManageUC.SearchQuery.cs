/*
 * Builds the queries and checks behind the batch sales-tax invoice screen. Two search modes fill
 * either the per-invoice grid or the per-customer grid, and an electronic-invoice path validates
 * the selection before the data query is built. btnQuery_Click picks the mode from two radio
 * buttons: the invoice mode loads rows from GetSqlSelect_Take grouped by invoice, while the
 * customer mode builds its own WHERE clause, loads one row per customer and may filter it with
 * StandAddWhere. ETax_Validate checks the first row of m_dtTable_From, the dates and each selected
 * customer through ETax_Validate_Cust, which can open a contact-selection dialog. The flags and
 * arrays that validation sets (m_bSelectEtax, m_bSelectEtaxMast, m_bSelectEtaxDet, m_sEtaxMast,
 * m_sEtaxDet) decide whether GetEtaxSql reads contact columns from customers or writes the chosen
 * values in as literals.
 */
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using J3Main.DbObject;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting.Messaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;

namespace J3Main
{
    public partial class SaleTaxBatchManageUC : MdiChildCommon
    {
        #region 전자세금계산서
        /// <summary>
        /// Prepares a value to be placed between single quotes in SQL text. Null becomes an empty
        /// string, and each backslash and each single quote is doubled, so O'Neil becomes O''Neil
        /// and a\b becomes a\\b. Doubling the backslash matters for databases that treat it as an
        /// escape character inside string literals.
        /// </summary>
        private static string EscapeSqlText(string _sValue)
        {
            if (_sValue == null)
            {
                return string.Empty;
            }

            return _sValue.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Returns the SELECT list and joins for electronic invoice data, one row per detail line
        /// of sale_tax_m joined to its customer and its issuing office. The text ends after the
        /// joins, with no WHERE or ORDER BY. The customer contact columns depend on flags set
        /// during ETax_Validate, so the result reflects the latest validation run.
        /// </summary>
        private string GetEtaxSql()
        {
            string sSQL = string.Empty;

            sSQL = " select ";           
            sSQL += " m.midx, m.writedate, ";
            // LPAD pads the codes to two characters, so a tax_type of 1 comes back as '01' and 0
            // as '00'.
            sSQL += " LPAD(m.tax_type,2,'0') AS tax_type, ";
			sSQL += " LPAD(m.recved_yn,2,'0') as recved_yn, ";
            sSQL += " m.remarks as remarks_m, ";

            // Hyphens are stripped from business numbers, so 123-45-67890 is returned as
            // 1234567890. The customer number and the contact phone columns get the same treatment
            // below.
            sSQL += " replace(o.comp_sn,'-','') as o_comp_sn, ";
            sSQL += " o.sub_comp_sn as o_sub_comp_sn, ";
            sSQL += " o.ceo_name as o_ceo_name, o.comp_name as o_comp_name, ";
            sSQL += " o.biz_status as o_biz_status, o.biz_item as o_biz_item, ";            
            sSQL += " concat(o.addr_m,' ',o.addr_d) as o_addr, ";
            sSQL += " o.tax_charge_name as o_tax_charge_name, ";
            sSQL += " replace(o.tax_charge_hpno,'-','') as o_tax_charge_hpno, ";
            sSQL += " o.tax_charge_email as o_tax_charge_email, ";

            sSQL += " replace(c.comp_sn,'-','') as c_comp_sn, ";
            sSQL += " c.sub_comp_sn as c_sub_comp, ";
            sSQL += " c.ceo_name as c_ceo_name, ";

            // This database-level setting is stored as text, and only the exact string "True"
            // switches to comp_alias. Both branches return the column as c_comp_name.
            if (GVar.ConfigDB.GetValue("세금계산서인쇄_공급받는자약칭전송", false.ToString(), true) == true.ToString())
            {
                sSQL += " c.comp_alias as c_comp_name, "; 
            }
            else
            {
                sSQL += " c.comp_name as c_comp_name, "; 
            }

            sSQL += " c.biz_status as c_biz_status, c.biz_item as c_biz_item, ";
            sSQL += " c.taxptype, ";
            sSQL += " concat(c.addr_m,' ',c.addr_d) as c_addr, ";

            // m_bSelectEtax is true only when ETax_Validate found a single customer code in the
            // selection with the mail-selection option on. In that case each contact set comes
            // either from the dialog choice, as an escaped literal, or from the customer columns.
            if (m_bSelectEtax == true)
            {
                if (m_bSelectEtaxMast == true)
                {
                    // The dialog's primary contact is written in as constant columns, so every
                    // returned row carries the same name, phone and email. EscapeSqlText keeps
                    // quotes in those values from ending the literal early. The phone keeps
                    // whatever format the dialog returned, unlike the column path, which strips
                    // hyphens.
                    sSQL += "'" + EscapeSqlText(m_sEtaxMast[0]) + "' as c_tax_charge_name, '" + EscapeSqlText(m_sEtaxMast[1]) + "' as c_tax_charge_hpno, '" + EscapeSqlText(m_sEtaxMast[2]) + "' as c_tax_charge_email, ";
                }
                else
                {
                    sSQL += " c.tax_charge_name as c_tax_charge_name, ";
                    sSQL += " replace(c.tax_charge_hpno,'-','') as c_tax_charge_hpno, ";
                    sSQL += " c.tax_charge_email as c_tax_charge_email, ";
                }

                // The second contact is chosen independently of the primary one, so one set can
                // come from the dialog and the other from the customer record.
                if (m_bSelectEtaxDet == true)
                {
                    sSQL += "'" + EscapeSqlText(m_sEtaxDet[0]) + "' as c_tax_charge_name2, '" + EscapeSqlText(m_sEtaxDet[1]) + "' as c_tax_charge_hpno2, '" + EscapeSqlText(m_sEtaxDet[2]) + "' as c_tax_charge_email2, ";
                }
                else
                {
                    sSQL += " c.tax_charge_name2 as c_tax_charge_name2, ";
                    sSQL += " replace(c.tax_charge_hpno2,'-','') as c_tax_charge_hpno2, ";
                    sSQL += " c.tax_charge_email2 as c_tax_charge_email2, ";
                }
            }
            else
            {
                // Without a dialog choice, both contact sets come straight from the customer row.
                sSQL += " c.tax_charge_name as c_tax_charge_name, ";
                sSQL += " replace(c.tax_charge_hpno,'-','') as c_tax_charge_hpno, ";
                sSQL += " c.tax_charge_email as c_tax_charge_email, ";

                sSQL += " c.tax_charge_name2 as c_tax_charge_name2, ";
                sSQL += " replace(c.tax_charge_hpno2,'-','') as c_tax_charge_hpno2, ";
                sSQL += " c.tax_charge_email2 as c_tax_charge_email2, ";
            }           

            // Detail columns close the list. Because every join is an inner join, a master with no
            // detail rows does not appear. A master is also dropped when no customer matches
            // m.ccode or no office matches m.ocode.
            sSQL += " d.seq, d.dealdate, d.pname, d.pnorm, d.unit, d.qty, d.price, d.sup_amt, d.vat, d.remarks as remarks_d ";
            sSQL += " from sale_tax_m as m ";
            sSQL += " inner join sale_tax_d as d on m.midx = d.midx ";
            sSQL += " inner join customers as c on m.ccode = c.code ";
            sSQL += " inner join offices as o on m.ocode = o.code ";

            return sSQL;
        }

        /// <summary>
        /// Checks everything needed before electronic issue. It returns false at the first failure
        /// after telling the user. The checks run in this order: the number, the optional
        /// closed-business lookup, the email, future dates, the mail-selection mode, and finally
        /// each selected customer. On every run that reaches the mail-selection step, the
        /// contact-selection state is reset.
        /// </summary>
        private bool ETax_Validate()
        {
            // Only the first row of m_dtTable_From is read, so the table must hold at least one
            // row before this is called. Its comp_sn and tax_charge_email are checked here.
            DataRow row = m_dtTable_From.Rows[0];

            // m_sPrnno is expected to start with a separator, which Substring(1) drops. For
            // ",5,7,5" the split gives 5, 7 and 5; Distinct leaves 5 and 7, so m_PrnCnt becomes 2.
            string[] arrPrnno = m_sPrnno.Substring(1).Split(',').Distinct().ToArray();
            m_PrnCnt = arrPrnno.Length;

            // 사업자 번호 체크
            if (row["comp_sn"].ToString() == "")
            {
                MessageBox.Show(J3Main.Properties.Resources.Str06062 + "\n\n" + J3Main.Properties.Resources.Str06059, J3Main.Properties.Resources.Str01055);
                return false;
            }
            else
            {
                if (MjLib.DataVerify.IsValidSaUpNumb(row["comp_sn"].ToString(), false) == false)
                {
                    MessageBox.Show(string.Format(J3Main.Properties.Resources.Str06064, row["comp_sn"].ToString()) + "\n\n" + J3Main.Properties.Resources.Str06059, J3Main.Properties.Resources.Str01055);
                    return false;
                }

                // The closed-business lookup runs only when this database setting is the string
                // "True".
                if (GVar.ConfigDB.GetValue("전자세금계산서_폐업자유무확인", false.ToString(), true) == true.ToString())
                {
                    string _sMsg = "";

                    // 사업자번호인 경우에만 실행 (주민번호는 확인불가능)
                    if (row["comp_sn"].ToString().Replace("-", "").Length <= 10)
                    {
                        // The shared flag is set to true before each lookup. It is turned false
                        // only when the user chooses to continue past a failed server response.
                        GetCrnRequest.m_bCheckCrnYn = true;

                        if (GetCrnRequest.CheckCrnYn_API(row["comp_sn"].ToString(), out _sMsg) == false)
                        {
                            // A message containing "400" is treated as a service failure, and the
                            // user may continue or stop. Any other failure message is shown
                            // together with the number and stops issue.
                            if (_sMsg.Contains("400") == true)
                            {
                                // 국세청 서버 장애 정지 400 오류
                                if (MessageBox.Show("국세청 서버문제로 폐업유무 확인이 실패하였습니다. 계속 진행하시겠습니까?", "폐업유무 확인 실패", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                                {
                                    return false;
                                }
                                else
                                {
                                    GetCrnRequest.m_bCheckCrnYn = false;
                                }
                            }
                            else
                            {
                                _sMsg = "공급자(" + row["comp_sn"].ToString() + ") 사업장상태: " + _sMsg;
                                MessageBox.Show(_sMsg, J3Main.Properties.Resources.Str01055);

                                return false;
                            }
                        }
                    }
                }
            }

            // An empty email on this row stops issue without offering to continue.
            if (row["tax_charge_email"].ToString() == "")
            {
                MessageBox.Show(J3Main.Properties.Resources.Str06058, J3Main.Properties.Resources.Str01055);
                return false;
            }

            // Write and deal dates are checked only when their options are on. A date after today
            // fails, while today itself passes.
            if (m_bWritedate_yn == true)
            {
                if (m_dWritedate > DateTime.Today)
                {                    
                    MessageBox.Show(J3Main.Properties.Resources.Str06056, J3Main.Properties.Resources.Str01055);
                    return false;
                }
            }
            if (m_bDealdate_yn == true)
            {
                if (m_dDealdate > DateTime.Today)
                {
                    MessageBox.Show(J3Main.Properties.Resources.Str06061, J3Main.Properties.Resources.Str01055);
                    return false;
                }
            }

            // 전자세금계산서 정보 선택 검증
            int iCcode = -1;
            int iPrevCcode = -1;
            int iCcodeCnt = 0;

            // 팝업해야할 지 확인
            if (bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_메일선택", false.ToString())) == true)
            {
                // This block is reached only when the PC-level mail-selection option parses as
                // true. rdoRePrn_Stand picks the customer grid; otherwise the invoice grid is
                // used. Each selected row's code is compared with the previous one, so iCcodeCnt
                // counts changes of code in selection order and the loop stops at 2. Codes 3, 3, 3
                // give 1; codes 3, 5 give 2; an empty selection gives 0.
                if (rdoRePrn_Stand.IsChecked == true)
                {
                    foreach (DataRowView item in dataGrid1_Select.SelectedItems)
                    {
                        iCcode = int.Parse(item.Row["code"].ToString());

                        if (iCcode != iPrevCcode)
                        {
                            iPrevCcode = iCcode;
                            iCcodeCnt++;
                            if (iCcodeCnt > 1)
                            {
                                // 두개 이상의 발행처가 존재
                                break;
                            }
                        }
                    }
                }
                else
                {
                    foreach (DataRowView item in dataGrid1.SelectedItems)
                    {
                        iCcode = int.Parse(item.Row["code"].ToString());

                        if (iCcode != iPrevCcode)
                        {
                            iPrevCcode = iCcode;
                            iCcodeCnt++;
                            if (iCcodeCnt > 1)
                            {
                                // 두개 이상의 발행처가 존재
                                break;
                            }
                        }
                    }                    
                }

                // The dialog path is enabled only for exactly one code. With two or more codes, or
                // none, contacts come from each customer row. Both choice flags are cleared on
                // every run, so an earlier choice is not reused before ETax_Validate_Cust sets
                // them again.
                if (iCcodeCnt == 1)
                {
                    // 1개 일때만 발행처 정보에서 가져오기.    
                    m_bSelectEtax = true;                    
                }
                else
                {
                    m_bSelectEtax = false;                    
                }

                m_bSelectEtaxMast = false;
                m_bSelectEtaxDet = false;

                InitEtaxMail();
            }
            else
            {
                m_bSelectEtax = false;
                m_bSelectEtaxMast = false;
                m_bSelectEtaxDet = false;

                InitEtaxMail();
            }
            
            // 발행처별 검증
            iPrevCcode = -1;
            // The three prompt flags are reset here so that each warning about a missing phone,
            // name or email is shown at most once per validation run, however many customers lack
            // the value.
            m_bSmsQuesion = true;
            m_bNameQuesion = true;
            m_bEmailQuesion = true;

            // Each change of code triggers ETax_Validate_Cust, so consecutive rows of one customer
            // are checked once. A customer whose rows are separated by another customer's rows in
            // the selection is checked again. The first failing customer ends the whole
            // validation.
            if (rdoRePrn_Stand.IsChecked == true)
            {
                foreach (DataRowView item in dataGrid1_Select.SelectedItems)
                {
                    iCcode = int.Parse(item.Row["code"].ToString());

                    if (iCcode != iPrevCcode)
                    {
                        if (ETax_Validate_Cust(iCcode) == false)
                        {
                            return false;
                        }

                        iPrevCcode = iCcode;
                    }
                }                
            }
            else
            {
                foreach (DataRowView item in dataGrid1.SelectedItems)
                {
                    iCcode = int.Parse(item.Row["code"].ToString());

                    if (iCcode != iPrevCcode)
                    {
                        if (ETax_Validate_Cust(iCcode) == false)
                        {
                            return false;
                        }

                        iPrevCcode = iCcode;
                    }
                }                
            }

            return true;
        }

        /// <summary>
        /// Loads the customer with the given code into m_dtTable_To and checks its number and
        /// contacts. It returns false on any failure or when the user declines a warning. When
        /// m_bSelectEtax is set, it also opens EtaxMailSelWindow and stores the chosen contacts in
        /// m_sEtaxMast and m_sEtaxDet for GetEtaxSql. The later name and email checks use the
        /// chosen values when a set was picked, and the customer row's values otherwise.
        /// </summary>
        private bool ETax_Validate_Cust(int _iCurCcode)
        {
            // 발행처 선택 데이터 검증
            string _sSql = string.Empty;
            string _sComp_Name = string.Empty;
            string _sComp_SN = string.Empty;
            string _sCharge_Name = string.Empty;
            string _sCharge_HpNo = string.Empty;
            string _sCharge_Email = string.Empty;            
            string _sCharge_Name2 = string.Empty;
            string _sCharge_HpNo2 = string.Empty;
            string _sCharge_Email2 = string.Empty;
            string _sCeo_Name = string.Empty;

            _sSql = " select * from customers where ";
            _sSql += " code = " + _iCurCcode.ToString();

            // The previous customer table is disposed before being replaced, so m_dtTable_To holds
            // the most recently checked customer.
            if (m_dtTable_To != null)
            {
                m_dtTable_To.Dispose();
            }

            m_dtTable_To = GVar.Db.GetDataTable(_sSql);

            // A code with no customer row shows a message and fails. Otherwise only the first row
            // is used.
            if (m_dtTable_To.Rows.Count > 0)
            {
                DataRow row = m_dtTable_To.Rows[0];

                _sComp_SN = row["comp_sn"].ToString();
                _sComp_Name = row["comp_name"].ToString();
                _sCharge_Name = row["tax_charge_name"].ToString();
                _sCharge_HpNo = row["tax_charge_hpno"].ToString();
                _sCharge_Email = row["tax_charge_email"].ToString();
                _sCharge_Name2 = row["tax_charge_name2"].ToString();
                _sCharge_HpNo2 = row["tax_charge_hpno2"].ToString();
                _sCharge_Email2 = row["tax_charge_email2"].ToString();
                _sCeo_Name = row["ceo_name"].ToString();
            }
            else
            {
                MessageBox.Show(J3Main.Properties.Resources.Str06052, J3Main.Properties.Resources.Str01055);
                return false;
            }

            if (_sComp_SN == "")
            {
                MessageBox.Show(string.Format(J3Main.Properties.Resources.Str06051, _sComp_Name), J3Main.Properties.Resources.Str01055);
                return false;
            }

            #region 사업자/주민 번호 검증
            bool bSavale = true;
            // The number is classified by its digit count after trimming and removing hyphens. Ten
            // digits are checked as a business number, 13 as a resident number, and any other
            // length shows the number and customer name and fails. For 123-45-67890 the count is
            // 10. The validators receive the original text, hyphens included.
            string t = _sComp_SN.Trim().Replace("-", "");

            switch (t.Length)
            {
                case 10:    // 사업자등록번호
                    if (DataVerify.IsValidSaUpNumb(_sComp_SN) == false)
                        bSavale = false;
                    break;

                case 13:    // 주민등록번호
                    if (DataVerify.IsValidJuMinNumb(_sComp_SN) == false)
                        bSavale = false;
                    break;

                default:
                    MessageBox.Show(string.Format(J3Main.Properties.Resources.Str06067, _sComp_SN) + "\n\n" + J3Main.Properties.Resources.Str02146 + " " + _sComp_Name, J3Main.Properties.Resources.Str01055);
                    bSavale = false;
                    break;
            }

            if (bSavale == false)
            {
                // 발행처 사업자/주민번호 오류
                return false;
            }
            #endregion

            // 발행처 SMS수신 번호 검증....
            if (m_bchkSMS == true)
            {
                // This check applies only when SMS sending is on. An empty phone prompts once: Yes
                // clears m_bSmsQuesion, so later customers with no phone pass silently, while No
                // fails. The phone checked is the customer record's, before any dialog choice
                // below.
                if (_sCharge_HpNo == "" && m_bSmsQuesion == true)
                {
                    MessageBoxResult _mResult = MessageBox.Show(J3Main.Properties.Resources.Str06070 + "\n\n"
                                                              + J3Main.Properties.Resources.Str02146 + " " + _sComp_Name + "\n\n"
                                                              + J3Main.Properties.Resources.Str06071 + "\n\n"
                                                              + J3Main.Properties.Resources.Str06072
                                                              , J3Main.Properties.Resources.Str06073, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes);

                    if (_mResult == MessageBoxResult.No)
                    {
                        return false;
                    }

                    m_bSmsQuesion = false;
                }
            }

            // The dialog is keyed by customer code and owned by this screen's owner window.
            // Cancelling it, or leaving a set unchosen, clears the matching flag so GetEtaxSql
            // falls back to the customer columns. Picked values also replace the local copies used
            // by the checks that follow.
            if (m_bSelectEtax == true)
            {
                // 전자세금계산서 정보 선택 검증..... 다이얼로그 띄우기
                EtaxMailSelWindow _wnd = new EtaxMailSelWindow();
                _wnd.Owner = Owner;
                _wnd.Code = _iCurCcode.ToString();
                bool? result = _wnd.ShowDialog();
                if (result == true)
                {
                    if (_wnd.R_bMastYn == true)
                    {
                        _sCharge_Name = _wnd.R_tax_charge_name;
                        _sCharge_HpNo = _wnd.R_tax_charge_hpno;
                        _sCharge_Email = _wnd.R_tax_charge_email;

                        m_sEtaxMast[0] = _wnd.R_tax_charge_name;
                        m_sEtaxMast[1] = _wnd.R_tax_charge_hpno;
                        m_sEtaxMast[2] = _wnd.R_tax_charge_email;
                        m_bSelectEtaxMast = true;
                    }
                    else
                    {
                        m_bSelectEtaxMast = false;
                    }

                    if (_wnd.R_bDetYn == true)
                    {
                        _sCharge_Name2 = _wnd.R_tax_charge_name2;
                        _sCharge_HpNo2 = _wnd.R_tax_charge_hpno2;
                        _sCharge_Email2 = _wnd.R_tax_charge_email2;

                        m_sEtaxDet[0] = _wnd.R_tax_charge_name2;
                        m_sEtaxDet[1] = _wnd.R_tax_charge_hpno2;
                        m_sEtaxDet[2] = _wnd.R_tax_charge_email2;
                        m_bSelectEtaxDet = true;
                    }
                    else
                    {
                        m_bSelectEtaxDet = false;
                    }
                }
                else
                {
                    m_bSelectEtaxMast = false;
                    m_bSelectEtaxDet = false;
                }
            }

            // A missing contact name is accepted without a prompt when m_bchkDamDangConfirmation
            // is on. Either way the flag is cleared, so the question is not repeated for later
            // customers in this run.
            if (_sCharge_Name == "" && m_bNameQuesion == true)
            {
                if (this.m_bchkDamDangConfirmation == true)
                {
                    m_bNameQuesion = false;
                }
                else
                {
                    MessageBoxResult _mResult = MessageBox.Show(J3Main.Properties.Resources.Str06074 + "\n\n"
                                                                + J3Main.Properties.Resources.Str02146 + " " + _sComp_Name + "\n\n"
                                                                + J3Main.Properties.Resources.Str06071 + "\n\n"
                                                                + J3Main.Properties.Resources.Str06072 + "\n\n"
                                                                + J3Main.Properties.Resources.Str08084
                                                                , J3Main.Properties.Resources.Str06076, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes);

                    if (_mResult == MessageBoxResult.No)
                    {
                        return false;
                    }

                    m_bNameQuesion = false;
                }
            }

            // The same one-time prompt applies to a missing primary email. Only the primary
            // contact's name and email are checked here, never the second set.
            if (_sCharge_Email == "" && m_bEmailQuesion == true)
            {
                MessageBoxResult _mResult = MessageBox.Show(J3Main.Properties.Resources.Str06075 + "\n\n"
                                                          + J3Main.Properties.Resources.Str02146 + " " + _sComp_Name + "\n\n"
                                                          + J3Main.Properties.Resources.Str06071 + "\n\n"
                                                          + J3Main.Properties.Resources.Str06072
                                                          , J3Main.Properties.Resources.Str06083, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes);

                if (_mResult == MessageBoxResult.No)
                {
                    return false;
                }

                m_bEmailQuesion = false;
            }

            return true;
        }
        #endregion
    
        #region 재출력
        /// <summary>
        /// Runs the search for the chosen re-print mode. Both radio buttons are tested separately,
        /// so if neither is checked nothing is loaded. The account-note option is read from PC
        /// settings on every search and must be stored as "True" or "False" for bool.Parse to
        /// succeed.
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            m_bBigoBankbookYn = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_계좌표기", false.ToString()));

            //####################################################
            // 인쇄할려는 거래내역서에 출력    
            //####################################################
            if (rdoRePrn_Take.IsChecked == true)
            {
                // 재출력할 거래내역서 검색 및 표시
                if (m_dtTable != null)
                {
                    m_dtTable = null;
                }

                // The grid is detached and its selection cleared before reloading, so no selection
                // refers to rows of the dropped table.
                dataGrid1.ItemsSource = null;
                dataGrid1.SelectedItems.Clear();

                this.Cursor = Cursors.Wait;
                RefreshSheet_Take();
                this.Cursor = Cursors.Arrow;
            }

            //#######################################################
            // 인쇄할려는 거래내역서와 상관없이 출력
            //#######################################################
            if (rdoRePrn_Stand.IsChecked == true)
            {
                // 재출력할 거래처 검색 및 표시
                m_bchkUseSaleBigo = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_매출비고표기", false.ToString()));

                if (m_dtTable_Select != null)
                {
                    m_dtTable_Select = null;
                }

                dataGrid1_Select.ItemsSource = null;
                dataGrid1_Select.SelectedItems.Clear();

                // The wait cursor covers only the query and binding. The refresh methods show
                // their own message when nothing is found.
                this.Cursor = Cursors.Wait;
                RefreshSheet_Stand();
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Loads invoice rows for the invoice re-print mode and shows them grouped by prnsnview,
        /// with one group per invoice label, all expanded. The primary key is mkey, the running row
        /// number, because an invoice contributes one row per detail line and midx alone repeats.
        /// </summary>
        private void RefreshSheet_Take()
        {
            string _sSQL = GetSqlSelect_Take();

            if (m_dtTable != null)
            {
                m_dtTable.Dispose();
            }            

            m_dtTable = GVar.Db.GetDataTable(_sSQL);
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "mkey" });

            dataGrid1.ItemsSource = m_dtTable;
            dataGrid1.ClearGrouping();

            if (m_dtTable.Rows.Count > 0)
            {                
                // Grouping is applied only when rows exist. cmbOrderIng_p index 0 sorts the groups
                // ascending; any other index sorts them descending.
                dataGrid1.Columns["prnsnview"].GroupIndex = 0;

                if (cmbOrderIng_p.SelectedIndex == 0)
                {
                    dataGrid1.Columns["prnsnview"].SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
                }
                else
                {
                    dataGrid1.Columns["prnsnview"].SortOrder = DevExpress.Data.ColumnSortOrder.Descending;
                }
                dataGrid1.ExpandAllGroups();
            }

            if (m_dtTable.Rows.Count == 0)
            {
                // An empty result still leaves the empty table bound to the grid.
                FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
            }
        }

        private string GetSqlSelect_Take()
        {
            string SqlWhere = string.Empty;

            string SqlSelect = string.Empty;

            SqlSelect = @" select @RNUM:=@RNUM + 1 as mkey , a.* ";

            // cmbOrderType_p chooses the group label. With code1 A01 and invoice 57, index 0
            // yields [A01] 57 and index 3 yields just 57. Index 4 puts the write date in the
            // brackets instead.
            if (cmbOrderType_p.SelectedIndex == 0)
            {
                SqlSelect += " , concat('[',a.code1,'] ', a.prnsn) as prnsnview";
            }
            else if (cmbOrderType_p.SelectedIndex == 1)
            {
                SqlSelect += " , concat('[',a.comp_name ,'] ', a.prnsn) as prnsnview";
            }
            else if (cmbOrderType_p.SelectedIndex == 2)
            {
                SqlSelect += " , concat('[',a.comp_sn ,'] ', a.prnsn) as prnsnview";
            }
            else if (cmbOrderType_p.SelectedIndex == 3)
            {
                SqlSelect += " , a.prnsn as prnsnview";
            }
            else if (cmbOrderType_p.SelectedIndex == 4)
            {
                SqlSelect += " , concat('[',a.prndate ,'] ', a.prnsn) as prnsnview";
            }

            SqlSelect += " from ";
            SqlSelect += " (select  ";
            SqlSelect += " c.code, c.code1, c.comp_sn, c.comp_name, ";
            SqlSelect += " a.writedate as prndate, a.midx AS prnsn, b.seq, ";
            SqlSelect += " b.dealdate, b.pname, b.pnorm, b.unit, a.immd_yn, ";
            SqlSelect += " b.qty, b.price, b.sup_amt, b.vat, b.sup_amt + b.vat as tot_amt, ";
            SqlSelect += " a.remarks, b.remarks as remarks_det,a.etax_srvc_no, a.etax_appv_no, ";
            SqlSelect += " a.ocode, c.charge_code, c.charge_code2, a.ccode, c.cust_cate_code, ";
            SqlSelect += " c.cust_cate2_code, c.cust_cate3_code, a.tax_type, ";
            // An empty service number is labelled 일반 and any other value 전자. card_yn 0, 1 and 2
            // map to 일반, 카드 and 현영. Because the CASE expressions have no ELSE, any other card_yn
            // value, and any taxptype not listed, gives NULL.
            SqlSelect += " CASE a.etax_srvc_no WHEN '' THEN '일반' ELSE '전자' END as publishtype, a.card_yn, ";
            SqlSelect += " CASE a.card_yn WHEN 0 THEN '일반' WHEN 1 THEN '카드' WHEN 2 THEN '현영' END as cashtype,";
            SqlSelect += " a.data_created, a.data_creator, a.data_updated, a.data_updater ";
            SqlSelect += " , c.ceo_name, c.email";
            SqlSelect += " , CONCAT(c.zipcode, c.addr_m, c.addr_d) as addr, c.biz_status, c.biz_item";
            SqlSelect += " , c.taxptype";
            SqlSelect += " , CASE c.taxptype WHEN 0 THEN '미지정' WHEN 1 THEN '종이발행' WHEN 2 THEN '이메일발행' WHEN 3 THEN '국세청전송' WHEN 5 THEN '역발행' END AS taxptypenm";
            SqlSelect += " from sale_tax_m a ";
            SqlSelect += " inner join sale_tax_d b on a.midx = b.midx ";
            SqlSelect += " inner join customers c on a.ccode = c.code ";

            if (m_key_code == -1)
            {
                // -1 : 조회버튼 클릭시 들어옴
                // 다른값 : 세부내역보기에서 클릭시

                if (cmbOffice.SelectedValue != null)
                {
                    // Each condition begins with a space and a three-letter AND, so every fragment
                    // shares the same four-character prefix. The WHERE step later strips that
                    // prefix from the first fragment.
                    SqlWhere += string.Format(" AND a.ocode = {0}", cmbOffice.SelectedValue);
                }

                // The date range is inclusive at both ends and uses the picker's text values as
                // given.
                SqlWhere += string.Format(" and a.writedate between '{0}' and '{1}'", dtpDate.Text1, dtpDate.Text2);

                // CmbUserType chooses whether the selected employee is matched as the customer's
                // charge_code (index 0) or charge_code2 (index 1). With no employee selected,
                // neither condition applies.
                if (CmbUserType.SelectedIndex == 0)
                {
                    // 담당자
                    if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    {
                        SqlWhere += string.Format(" and c.charge_code = {0}", fbEmployees.Code);
                    }
                }
                else if (CmbUserType.SelectedIndex == 1)
                {
                    // 관리자
                    if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    {
                        SqlWhere += string.Format(" and c.charge_code2 = {0}", fbEmployees.Code);
                    }
                }
                                         
                // 기타거래처 권한 조회
                if (GVar.ConfigDB.AddonMarsaYn == true)
                {                    
                    // 애드온 사용자정보권한 제어기준
                    if (GVar.Auth.IsEnabledTotalCustomerYn == false)
                    {                        
                        SqlWhere += string.Format(" and c.charge_code = {0}", GVar.LoginUser.UserCode);
                    }
                }
                else
                {              
                    // 일반 사용자정보권한 제어기준
                    if (GVar.Auth.GetValue("(GV)OtherCustCharge_3CS",
                                           AuthorityType.VIEW_OR_USE, false, true) == false)
                    {                                            
                        SqlWhere += string.Format(" and c.charge_code = {0}", GVar.LoginUser.UserCode);
                    }
                }

                // 거래처 선택
                if (fbCustomers.Code != "" && fbCustomers.Code != null)
                {
                    SqlWhere += string.Format(" and a.ccode = {0}", fbCustomers.Code);
                }

                // Each category filter applies only for an index above 0; index 0 adds no
                // condition.
                if (cmbGroup1.SelectedIndex > 0)   // 매출거래처 업종 그룹1
                {
                    SqlWhere += string.Format(" AND c.cust_cate_code = {0}", cmbGroup1.SelectedValue);
                }

                if (cmbGroup2.SelectedIndex > 0)   // 매출거래처 업종 그룹2
                {
                    SqlWhere += string.Format(" AND c.cust_cate2_code = {0}", cmbGroup2.SelectedValue);
                }

                if (cmbGroup3.SelectedIndex > 0)   // 매출거래처 업종 그룹3
                {
                    SqlWhere += string.Format(" AND c.cust_cate3_code = {0}", cmbGroup3.SelectedValue);
                }

                if (cmbTaxptype_Take.SelectedIndex > 0)    // 발행처 유형
                {
                    SqlWhere += string.Format(" AND c.taxptype = {0}", cmbTaxptype_Take.SelectedValue);
                }

                #region 매출구분 조건
                // The three radio buttons map to tax_type 1, 0 and 2. When none is checked, all
                // types are included.
                if (rdoVat_Tax.IsChecked == true)
                {
                    SqlWhere += string.Format(" and a.tax_type = 1");
                }

                if (rdoVat_Free.IsChecked == true)
                {
                    SqlWhere += string.Format(" and a.tax_type = 0");
                }

                if (rdoVat_Zero.IsChecked == true)
                {
                    SqlWhere += string.Format(" and a.tax_type = 2");
                }
                #endregion

                #region 매출종류 조건
                // In filter mode, only rows with both immd_yn and batch_immd_yn equal to 1 are
                // returned.
                SqlWhere += string.Format(" and a.immd_yn = 1 and a.batch_immd_yn = 1");
                #endregion

                #region 거래상태 조건
                // cmbCardType indices 1 to 3 select card_yn 0 to 2; index 0 adds no condition.
                if (cmbCardType.SelectedIndex > 0) // 거래상태    
                {
                    if (cmbCardType.SelectedIndex == 1)
                    {
                        SqlWhere += string.Format(" and a.card_yn = 0 ");
                    }
                    else if (cmbCardType.SelectedIndex == 2)
                    {
                        SqlWhere += string.Format(" and a.card_yn = 1 ");
                    }
                    else if (cmbCardType.SelectedIndex == 3)
                    {
                        SqlWhere += string.Format(" and a.card_yn = 2 ");
                    }
                }
                #endregion

                #region 발행유형 조건
                // Index 1 keeps invoices with an empty service number, and index 2 keeps those
                // with one.
                if (cmbPublishType.SelectedIndex > 0) // 발행유형
                {                    
                    if (cmbPublishType.SelectedIndex == 1)
                    {
                        SqlWhere += string.Format(" and a.etax_srvc_no = ''");
                    }
                    else if (cmbPublishType.SelectedIndex == 2)
                    {
                        SqlWhere += string.Format(" and a.etax_srvc_no <> ''");
                    }
                }
                #endregion

                if (cmbAcntType_Take.SelectedIndex == 1)     // 정산유형 : 정산
                {
                    SqlSelect += string.Format(" and a.accountbook_code is not null");
                }
                else if (cmbAcntType_Take.SelectedIndex == 2)// 정산유형 : 미정산
                {
                    SqlSelect += string.Format(" and a.accountbook_code is null");
                }
            }
            else
            {
                // This is the detail-view path: only the invoice whose midx equals m_key_code is
                // selected, without date or permission conditions.
                SqlWhere += string.Format(" AND a.midx = {0}", m_key_code);
            }

            // WHERE 문자 첨부
            if (SqlWhere != string.Empty)
            {
                // Substring(4) drops the first four characters of the first condition, so " AND
                // a.ocode = 3 and ..." becomes " WHERE a.ocode = 3 and ...".
                SqlSelect = SqlSelect + " WHERE" + SqlWhere.Substring(4);
            }


            // This closes the derived table and cross-joins the variable reset. mkey only needs to
            // be unique for the primary key set on the loaded table.
            SqlSelect += " ) a, (select @RNUM:=0) AS b ";
            SqlSelect += " ORDER BY a.code1, a.prndate, a.prnsn";

            if (m_key_code != -1)
            {
                m_key_code = -1;
            }

            #region ReturnValue
            return SqlSelect;
            #endregion
        }

        /// <summary>
        /// 일반 재출력화면 재조회시
        /// </summary>
        private void RefreshSheet_Stand()
        {
            // Appends employee, permission, customer and category conditions on customers c to the
            // text from GetSqlSelect_Stand, then loads one row per customer keyed by code. Unlike
            // the invoice search, this method adds no date, office or tax-type condition.
            string _sSql = GetSqlSelect_Stand();
            string _sWhere = string.Empty;

            #region WHERE 조건
            if (CmbUserType.SelectedIndex == 0)
            {
                // 담당자
                if (fbEmployees.Code != "" && fbEmployees.Code != null)
                {
                    _sWhere += string.Format(" AND c.charge_code = {0}", fbEmployees.Code);
                }
            }
            else if (CmbUserType.SelectedIndex == 1)
            {
                // 관리자
                if (fbEmployees.Code != "" && fbEmployees.Code != null)
                {
                    _sWhere += string.Format(" AND c.charge_code2 = {0}", fbEmployees.Code);
                }
            }
                                     
            // 기타거래처 권한 조회
            if (GVar.ConfigDB.AddonMarsaYn == true)
            {                
                // 애드온 사용자정보권한 제어기준
                if (GVar.Auth.IsEnabledTotalCustomerYn == false)
                {                    
                    _sWhere += string.Format(" and c.charge_code = {0}", GVar.LoginUser.UserCode);
                }
            }
            else
            {                
                // 일반 사용자정보권한 제어기준
                if (GVar.Auth.GetValue("(GV)OtherCustCharge_3CS",
                                       AuthorityType.VIEW_OR_USE, false, true) == false)
                {                    
                    _sWhere += string.Format(" and c.charge_code = {0}", GVar.LoginUser.UserCode);
                }
            }

            // 거래처 선택
            if (fbCustomers.Code != "" && fbCustomers.Code != null)
            {
                _sWhere += string.Format(" AND c.code = {0}", fbCustomers.Code);
            }

            // 고유번호포함
            if (chkNoCompNo.IsChecked == true)
            {
                // chkNoCompNo keeps only customers with a non-empty number.
                _sWhere += " AND c.comp_sn <> '' ";
            }

            if (cmbGroup1.SelectedIndex > 0)   // 거래처 업종 그룹1
            {
                _sWhere += string.Format(" AND c.cust_cate_code = {0}", cmbGroup1.SelectedValue);
            }

            if (cmbGroup2.SelectedIndex > 0)   // 거래처 업종 그룹2
            {
                _sWhere += string.Format(" AND c.cust_cate2_code = {0}", cmbGroup2.SelectedValue);
            }

            if (cmbGroup3.SelectedIndex > 0)   // 거래처 업종 그룹3
            {
                _sWhere += string.Format(" AND c.cust_cate3_code = {0}", cmbGroup3.SelectedValue);
            }
            #endregion

            #region WHERE 붙임
            if (_sWhere != string.Empty)
            {
                // This uses the same four-character strip as GetSqlSelect_Take; every fragment
                // here also begins with " AND" or " and".
                _sSql = _sSql + " WHERE" + _sWhere.Substring(4);
            }

            _sSql += " ORDER BY c.code";

            if (m_dtTable_Select != null)
            {
                m_dtTable_Select.Dispose();
            }

            m_dtTable_Select = GVar.Db.GetDataTable(_sSql);
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Select, new string[] { "code" });

            // With no rows, the empty table is bound and the method returns before ReceiveCalcVat,
            // StandAddWhere and SelectSumView run.
            if (m_dtTable_Select.Rows.Count == 0)
            {
                dataGrid1_Select.ItemsSource = m_dtTable_Select;
                FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
                return;
            }

            // ReceiveCalcVat and StandAddWhere work on m_dtTable_Select before it is bound, and
            // StandAddWhere may replace the table object. That is why the grid is given
            // m_dtTable_Select only after both have finished.
            ReceiveCalcVat();
            StandAddWhere();

            dataGrid1_Select.ItemsSource = m_dtTable_Select;

            SelectSumView();
            #endregion
        }

        /// <summary>
        /// Optionally drops rows by their n_tot_amt value, using a DataTable.Select filter that
        /// starts as "1 = 1" so each option can append its own AND. With amounts 100, 0 and -50 and
        /// both boxes checked, the filter becomes "1 = 1 and n_tot_amt &gt; -1 AND n_tot_amt
        /// &lt;&gt; 0" and only 100 remains.
        /// </summary>
        private void StandAddWhere()
        {
            string sWhere = string.Empty;
            bool bWhere = false;

            // 마이너스, 0원 제외 where 삽입.
            sWhere = string.Empty;
            sWhere = "1 = 1";

            if (chkNoMinus.IsChecked == true)
            {
                bWhere = true;
                sWhere += " and n_tot_amt > -1";
            }

            if (chkNoZero.IsChecked == true)
            {
                bWhere = true;
                sWhere += " AND n_tot_amt <> 0";
            }

            // where문이 없으면 필터 필요없음
            if (bWhere == false)
            {
                // With neither box checked, the table is left unchanged.
                return;
            }

            System.Data.DataTable _dt = null;
            // Matching rows are copied value by value into an empty clone with the same columns,
            // so the result is a separate table ordered by code.
            _dt = m_dtTable_Select.Clone();
            DataRow[] _drArray = m_dtTable_Select.Select(sWhere, "code");

            if (_drArray.Length > 0)
            {
                for (int i = 0; i < _drArray.Length; i++)
                {
                    DataRow dr = _dt.NewRow();

                    for (int j = 0; j < _dt.Columns.Count; j++)
                    {
                        dr[_dt.Columns[j].ColumnName] = _drArray[i][_dt.Columns[j].ColumnName];
                    }

                    _dt.Rows.Add(dr);
                }
            }

            // The copy replaces m_dtTable_Select only when at least one row passed the filter.
            if (_dt.Rows.Count > 0)
            {
                // 받아온 값 복제. 
                m_dtTable_Select = null;
                m_dtTable_Select = _dt.Copy();
            }
        }
        #endregion
    }
}

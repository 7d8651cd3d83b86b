/*
 * Checks and loads the data needed to issue electronic tax invoices from the sales tax screen, and
 * reloads the screen's grids. ETax_Validate checks the supplier row, the date flags and each
 * selected customer through ETax_Validate_Cust. That check can open a mail-selection dialog and
 * store the chosen recipient contacts in m_sEtaxMast and m_sEtaxDet, along with the m_bSelectEtax
 * flags. GetEtaxSql reads those same flags, so it emits the chosen contacts only when validation
 * has run first. btnQuery_Click refills the grid picked by rdoRePrn_Take or rdoRePrn_Stand,
 * storing receipt-based join and filter fragments in fields before the refresh routines run.
 */
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Properties;
using J3Main.UserControls;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    public partial class SaleTaxManageUC : MdiChildCommon
    {
        #region 함수 모음

        #region 전자세금계산서

        /// <summary>
        /// Doubles each backslash and each single quote so a value can sit inside a quoted SQL
        /// literal, e.g. O'Neil becomes O''Neil. A null value becomes an empty literal.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? "" : value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Builds the SELECT and FROM part of the invoice query, with no WHERE clause; callers
        /// append their own filter. Each result row is one detail line (sale_tax_d) joined to its
        /// master (sale_tax_m), the customer (c, receiver) and the office (o, supplier). The
        /// recipient contact columns depend on m_bSelectEtax, m_bSelectEtaxMast and
        /// m_bSelectEtaxDet, which ETax_Validate and ETax_Validate_Cust set, so this must be called
        /// after validation.
        /// </summary>
        private string GetEtaxSql()
        {
            string SQL = string.Empty;
            SQL = " select ";
            SQL = SQL + " m.midx, m.writedate, ";
            // LPAD pads to two characters with zeros, so a tax_type of 1 comes back as '01';
            // recved_yn is padded the same way.
            SQL = SQL + " LPAD(m.tax_type,2,'0') AS tax_type, ";
            SQL = SQL + " LPAD(m.recved_yn,2,'0') as recved_yn, ";
            SQL = SQL + " m.remarks as remarks_m, ";
            // Hyphens are stripped from registration and phone numbers here, so consumers get
            // digits only, e.g. 123-45-67890 becomes 1234567890.
            SQL = SQL + " replace(o.comp_sn,'-','') as o_comp_sn, ";
            SQL = SQL + " o.sub_comp_sn as o_sub_comp_sn, ";
            SQL = SQL + " o.ceo_name as o_ceo_name, o.comp_name as o_comp_name, ";
            SQL = SQL + " o.biz_status as o_biz_status, o.biz_item as o_biz_item, ";
            SQL = SQL + " concat(o.addr_m,' ',o.addr_d) as o_addr, ";
            SQL = SQL + " o.tax_charge_name as o_tax_charge_name, ";
            SQL = SQL + " replace(o.tax_charge_hpno,'-','') as o_tax_charge_hpno, ";
            SQL = SQL + " o.tax_charge_email as o_tax_charge_email, ";
            SQL = SQL + " replace(c.comp_sn,'-','') as c_comp_sn, ";
            SQL = SQL + " c.sub_comp_sn as c_sub_comp, ";
            SQL = SQL + " c.ceo_name as c_ceo_name, ";

            // The setting is stored as text, so it is compared with "True"; when it is missing,
            // the default "False" selects the full customer name.
            if (GVar.ConfigDB.GetValue("세금계산서인쇄_공급받는자약칭전송", false.ToString(), true) == true.ToString())
            {
                SQL = SQL + " c.comp_alias as c_comp_name, ";
            }
            else
            {
                SQL = SQL + " c.comp_name as c_comp_name, ";
            }

            SQL = SQL + " c.biz_status as c_biz_status, c.biz_item as c_biz_item, ";

            SQL = SQL + " c.taxptype, ";

            SQL = SQL + " concat(c.addr_m,' ',c.addr_d) as c_addr, ";

            // m_bSelectEtax is true only when the selection held a single customer code. Only then
            // can dialog-chosen contacts replace the customer's stored ones.
            if (m_bSelectEtax == true)
            {
                if (m_bSelectEtaxMast == true)
                {
                    // The contact chosen in the dialog is written into the query as constant
                    // columns, escaped, so every row carries the same main recipient.
                    SQL = SQL + "'" + EscapeSqlLiteral(m_sEtaxMast[0]) + "' as c_tax_charge_name, '" + EscapeSqlLiteral(m_sEtaxMast[1]) + "' as c_tax_charge_hpno, '" + EscapeSqlLiteral(m_sEtaxMast[2]) + "' as c_tax_charge_email, ";
                }
                else
                {
                    SQL = SQL + " c.tax_charge_name as c_tax_charge_name, ";
                    SQL = SQL + " replace(c.tax_charge_hpno,'-','') as c_tax_charge_hpno, ";
                    // tax_charge_main_base picks which stored address is the main email: 0 gives
                    // tax_charge_email, 1 to 3 give add_email1 to add_email3, and any other value,
                    // including NULL, falls to add_email4. For example, base 2 returns
                    // tax_charge_main_add_email2.
                    SQL = SQL + " (CASE c.tax_charge_main_base WHEN 0 THEN c.tax_charge_email ";
                    SQL = SQL + " WHEN 1 THEN c.tax_charge_main_add_email1 ";
                    SQL = SQL + " WHEN 2 THEN c.tax_charge_main_add_email2 ";
                    SQL = SQL + " WHEN 3 THEN c.tax_charge_main_add_email3 ";
                    SQL = SQL + " ELSE c.tax_charge_main_add_email4 END ) AS c_tax_charge_email, ";
                }

                // Handled independently of the main contact, so the dialog may replace one contact
                // and keep the other from the customer record.
                if (m_bSelectEtaxDet == true)
                {
                    SQL = SQL + "'" + EscapeSqlLiteral(m_sEtaxDet[0]) + "' as c_tax_charge_name2, '" + EscapeSqlLiteral(m_sEtaxDet[1]) + "' as c_tax_charge_hpno2, '" + EscapeSqlLiteral(m_sEtaxDet[2]) + "' as c_tax_charge_email2, ";
                }
                else
                {
                    SQL = SQL + " c.tax_charge_name2 as c_tax_charge_name2, ";
                    SQL = SQL + " replace(c.tax_charge_hpno2,'-','') as c_tax_charge_hpno2, ";
                    SQL = SQL + " (CASE c.tax_charge_sub_base WHEN 0 THEN c.tax_charge_email2 ";
                    SQL = SQL + " WHEN 1 THEN c.tax_charge_sub_add_email1 ";
                    SQL = SQL + " WHEN 2 THEN c.tax_charge_sub_add_email2 ";
                    SQL = SQL + " WHEN 3 THEN c.tax_charge_sub_add_email3 ";
                    SQL = SQL + " ELSE c.tax_charge_sub_add_email4 END ) AS c_tax_charge_email2, ";
                }
            }
            else
            {
                // Without a single-customer selection, both contacts always come from the customer
                // row, using the same email CASE rules as above.
                SQL = SQL + " c.tax_charge_name as c_tax_charge_name, ";
                SQL = SQL + " replace(c.tax_charge_hpno,'-','') as c_tax_charge_hpno, ";

                SQL = SQL + " c.tax_charge_name2 as c_tax_charge_name2, ";
                SQL = SQL + " replace(c.tax_charge_hpno2,'-','') as c_tax_charge_hpno2, ";

                SQL = SQL + " (CASE c.tax_charge_main_base WHEN 0 THEN c.tax_charge_email ";
                SQL = SQL + " WHEN 1 THEN c.tax_charge_main_add_email1 ";
                SQL = SQL + " WHEN 2 THEN c.tax_charge_main_add_email2 ";
                SQL = SQL + " WHEN 3 THEN c.tax_charge_main_add_email3 ";
                SQL = SQL + " ELSE c.tax_charge_main_add_email4 END ) AS c_tax_charge_email, ";

                SQL = SQL + " (CASE c.tax_charge_sub_base WHEN 0 THEN c.tax_charge_email2 ";
                SQL = SQL + " WHEN 1 THEN c.tax_charge_sub_add_email1 ";
                SQL = SQL + " WHEN 2 THEN c.tax_charge_sub_add_email2 ";
                SQL = SQL + " WHEN 3 THEN c.tax_charge_sub_add_email3 ";
                SQL = SQL + " ELSE c.tax_charge_sub_add_email4 END ) AS c_tax_charge_email2, ";
            }

            SQL = SQL + " d.seq, d.dealdate, d.pname, ";
            SQL = SQL + " d.pname_trans, ";
            // remarks_d is the last column and has no trailing comma; any column added after it
            // needs a comma here.
            SQL = SQL + " d.pnorm, d.unit, d.qty, d.price, d.sup_amt, d.vat, d.remarks as remarks_d ";
            SQL = SQL + " from sale_tax_m as m ";
            SQL = SQL + " inner join sale_tax_d as d on m.midx = d.midx ";
            SQL = SQL + " inner join customers as c on m.ccode = c.code ";
            SQL = SQL + " inner join offices as o on m.ocode = o.code ";
            return SQL;
        }

        /// <summary>
        /// Returns false at the first failed check, after showing a message. The order is supplier
        /// data, optional closed-business lookup, supplier email, dates, then each selected
        /// customer. It reads the supplier from m_dtTable_From row 0, so that table must hold at
        /// least one row. It also resets the mail-selection flags, which GetEtaxSql later depends
        /// on.
        /// </summary>
        private bool ETax_Validate()
        {
            DataRow dr = m_dtTable_From.Rows[0];

            // m_sPrnno is a comma list with one leading character dropped before splitting;
            // duplicates count once. For example, ",12,15,12" gives "12,15,12", then {12,15}, so
            // m_PrnCnt is 2.
            string[] PrnArr = m_sPrnno.Substring(1).Split(',').Distinct().ToArray();
            m_PrnCnt = PrnArr.Length;

            #region 데이타유무 점검

            if (dr["comp_sn"].ToString() == "")
            {
                MessageBox.Show(Properties.Resources.Str06062 +
                    "\n\n" + Properties.Resources.Str06059, Properties.Resources.Str01055);

                return false;
            }

            // The supplier's registration number must pass the business-number check before
            // anything is sent.
            if (DataVerify.IsValidSaUpNumb(dr["comp_sn"].ToString(), false) == false)
            {
                MessageBox.Show(string.Format(Properties.Resources.Str06064, dr["comp_sn"].ToString()) +
                    "\n\n" + Properties.Resources.Str06059, Properties.Resources.Str01055);

                return false;
            }

            #region 폐업자 조회 - 사업자의 경우 (11자리 넘어가는 값으로 넘어올 경우 체크안하도록 함)

            if (GVar.ConfigDB.GetValue("전자세금계산서_폐업자유무확인", false.ToString(), true) == true.ToString())
            {
                string strResult = "";
                // Only values of up to 10 characters after removing hyphens go to the lookup;
                // longer numbers skip it.
                if (dr["comp_sn"].ToString().Replace("-", "").Length <= 10)
                {
                    // The flag is set to true before each lookup and cleared only when the user
                    // chooses to continue after a failed lookup, so later code can tell whether
                    // the check took place.
                    GetCrnRequest.m_bCheckCrnYn = true;
                    if (GetCrnRequest.CheckCrnYn_API(dr["comp_sn"].ToString(), out strResult) == false)
                    {
                        // A result containing "400" is treated as a lookup failure: the user may
                        // continue or stop. Any other failing result is shown as the supplier's
                        // business status, and validation stops.
                        if (strResult.Contains("400") == true)
                        {
                            if (MessageBox.Show("국세청 서버문제로 폐업유무 확인이 실패하였습니다. 계속 진행하시겠습니까?",
                                "폐업유무 확인 실패",
                                MessageBoxButton.YesNo,
                                MessageBoxImage.Question) == MessageBoxResult.No)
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
                            strResult = "공급자(" + dr["comp_sn"].ToString() + ") 사업장상태: " + strResult;
                            MessageBox.Show(strResult, Properties.Resources.Str08000);
                            return false;
                        }
                    }
                }
            }

            #endregion

            // The supplier's invoice-contact email is required; an empty value stops validation.
            if (dr["tax_charge_email"].ToString() == "")
            {
                MessageBox.Show(Properties.Resources.Str06058, Properties.Resources.Str01055);
                return false;
            }

            #endregion

            #region 날짜값 오류 체크

            // Future dates are rejected only when their flags are set, i.e. when a write date or
            // deal date is being applied.
            if (m_bWritedate_yn == true)
            {
                if (m_dWritedate > DateTime.Today)
                {
                    MessageBox.Show(Properties.Resources.Str06056, Properties.Resources.Str01055);
                    return false;
                }
            }

            if (m_bDealdate_yn == true)
            {
                if (m_dDealdate > DateTime.Today)
                {
                    MessageBox.Show(Properties.Resources.Str06061, Properties.Resources.Str01055);
                    return false;
                }
            }

            #endregion

            #region 단일 전송.... 양방향

            int iCurCcode = -1;
            int iCount = 0;

            // When the mail-selection option is on, count distinct customer codes among the
            // selected rows of the active grid. Each change of code from the previous row adds
            // one, and the loop stops once it reaches 2, so the exact total beyond one is never
            // needed.
            if (bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_메일선택", false.ToString())) == true)
            {
                iCount = 0;
                if (rdoRePrn_Stand.IsChecked == true)
                {
                    foreach (var rdr in dataGrid1_Select.SelectedItems)
                    {
                        int iCode = int.Parse(((DataRowView)rdr).Row["code"].ToString());

                        if (iCode != iCurCcode)
                        {
                            iCurCcode = iCode;
                            iCount++;
                            if (iCount > 1)
                            {
                                break;
                            }
                        }
                    }
                }
                else
                {
                    foreach (var rdr in dataGrid1.SelectedItems)
                    {
                        int iCode = int.Parse(((DataRowView)rdr).Row["code"].ToString());

                        if (iCode != iCurCcode)
                        {
                            iCurCcode = iCode;
                            iCount++;
                            if (iCount > 1)
                            {
                                break;
                            }
                        }
                    }
                }

                // The dialog path is enabled only for exactly one customer. No selected rows
                // leaves iCount at 0, and several customers give 2; both turn it off.
                if (iCount == 1)
                {
                    m_bSelectEtax = true;
                }
                else
                {
                    m_bSelectEtax = false;
                }

                // Previous dialog choices are always cleared before the per-customer checks, so
                // GetEtaxSql cannot reuse contacts from an earlier run.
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

            #endregion

            iCurCcode = -1;
            // The three question flags let each missing-phone, missing-name or missing-email
            // prompt appear at most once per validation run, even across many customers.
            m_bSmsQuesion = true;
            m_bNameQuesion = true;
            m_bEmailQuesion = true;

            #region 사업자번호 있는지 없는지 체크
            // Each customer is checked once per run of equal consecutive codes. iCount is reused
            // here to hold the customer code. A code that comes back later after a different one
            // is checked again.
            if (rdoRePrn_Stand.IsChecked == true)
            {
                foreach (var rdr in dataGrid1_Select.SelectedItems)
                {
                    iCount = int.Parse(((DataRowView)rdr).Row["code"].ToString());

                    if (iCount != iCurCcode)
                    {
                        if (false == ETax_Validate_Cust(iCount))
                        {
                            return false;
                        }
                        iCurCcode = iCount;
                    }
                }
            }
            else
            {
                foreach (var rdr in dataGrid1.SelectedItems)
                {
                    iCount = int.Parse(((DataRowView)rdr).Row["code"].ToString());

                    if (iCount != iCurCcode)
                    {
                        if (false == ETax_Validate_Cust(iCount))
                        {
                            return false;
                        }
                        iCurCcode = iCount;
                    }
                }
            }
            #endregion
            return true;
        }

        /// <summary>
        /// Loads the customer by code into m_dtTable_To, replacing and disposing any earlier table,
        /// then checks it as an invoice receiver. Missing record, missing or invalid registration
        /// number, or a declined prompt returns false. Missing phone, contact name or email can
        /// each be accepted once per run through the question flags. When m_bSelectEtax is set, it
        /// also opens the mail-selection dialog and records the chosen contacts for GetEtaxSql.
        /// </summary>
        private bool ETax_Validate_Cust(int _iCurCcode)
        {
            string _sComp_sn = string.Empty;
            string _sComp_name = string.Empty;
            string _sTax_charge_nm = string.Empty;
            string _sTax_charge_hp = string.Empty;
            string _sTax_charge_email = string.Empty;

            string _sTax_charge_nm2 = string.Empty;
            string _sTax_charge_hp2 = string.Empty;
            string _sTax_charge_email2 = string.Empty;

            string _sCeo_name = string.Empty;

            #region 수신자 정보 셋팅

            string SQL = string.Empty;

            SQL = " select * from customers where ";
            // The code is an int, so only digits end up in the query text.
            SQL = SQL + " code = " + _iCurCcode.ToString();

            if (m_dtTable_To != null)
            {
                m_dtTable_To.Dispose();
            }

            m_dtTable_To = GVar.Db.GetDataTable(SQL, true, false);

            if (m_dtTable_To.Rows.Count > 0)
            {
                DataRow drTo = m_dtTable_To.Rows[0];
                _sComp_sn = drTo["comp_sn"].ToString();
                _sComp_name = drTo["comp_name"].ToString();
                _sTax_charge_nm = drTo["tax_charge_name"].ToString();
                _sTax_charge_hp = drTo["tax_charge_hpno"].ToString();
                _sTax_charge_email = drTo["tax_charge_email"].ToString();
                _sTax_charge_nm2 = drTo["tax_charge_name2"].ToString();
                _sTax_charge_hp2 = drTo["tax_charge_hpno2"].ToString();
                _sTax_charge_email2 = drTo["tax_charge_email2"].ToString();
                _sCeo_name = drTo["ceo_name"].ToString();
            }
            else
            {
                MessageBox.Show(Properties.Resources.Str06052, Properties.Resources.Str01055);
                return false;
            }

            if (_sComp_sn == "")
            {
                MessageBox.Show(string.Format(Properties.Resources.Str06051, _sComp_name), Properties.Resources.Str01055);
                return false;
            }

            #endregion

            #region 사업자번호 체크

            // The number is classified by its digit count after removing hyphens and spaces at the
            // ends: 10 digits is checked as a business number, 13 as a resident number. Any other
            // length shows a message naming the customer and fails. For example, 123-45-67890 has
            // 10 digits.
            string sNoCheck = _sComp_sn.Trim().Replace("-", "");

            bool bCheckNumb = true;

            switch (sNoCheck.Length)
            {
                case 10:
                    if (DataVerify.IsValidSaUpNumb(_sComp_sn) == false)
                    {
                        bCheckNumb = false;
                    }
                    break;
                case 13:
                    if (DataVerify.IsValidJuMinNumb(_sComp_sn) == false)
                    {
                        bCheckNumb = false;
                    }
                    break;
                default:
                    MessageBox.Show(string.Format(Properties.Resources.Str06067, _sComp_sn) +
                    "\n\n" + Properties.Resources.Str02146 + " " + _sComp_name, Properties.Resources.Str01055);
                    bCheckNumb = false;
                    break;
            }

            // For an invalid 10- or 13-digit number, validation fails here without a message of
            // its own.
            if (bCheckNumb == false)
            {
                return false;
            }

            #endregion

            #region 휴대폰번호 유무 체크

            // A missing mobile number matters only when SMS sending is on. Answering Yes once
            // accepts missing numbers for all remaining customers in this run.
            if (m_bchkSMS == true)
            {
                if (_sTax_charge_hp == "")
                {
                    if (m_bSmsQuesion == true)
                    {
                        if (MessageBoxResult.No == MessageBox.Show(Properties.Resources.Str06070 +
                                "\n\n" + Properties.Resources.Str02146 + " " + _sComp_name +
                                "\n\n" + Properties.Resources.Str06071 +
                                "\n\n" + Properties.Resources.Str06072, Properties.Resources.Str06073,
                                MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes))
                        {
                            return false;
                        }
                        else
                        {
                            m_bSmsQuesion = false;
                        }
                    }
                }
            }

            #endregion

            #region 이멜 선택 창 뛰우기

            // The dialog receives the customer code and returns main (Mast) and sub (Det) contacts
            // separately. Each chosen one replaces the local values for the checks below and is
            // stored with its flag for GetEtaxSql. Cancelling clears both flags, so the stored
            // customer contacts are used.
            if (m_bSelectEtax == true)
            {
                EtaxMailSelWindow f = new EtaxMailSelWindow();
                f.Owner = this.Owner;

                f.Code = _iCurCcode.ToString();

                if (f.ShowDialog() == true)
                {
                    if (f.R_bMastYn == true)
                    {
                        _sTax_charge_nm = f.R_tax_charge_name;
                        _sTax_charge_hp = f.R_tax_charge_hpno;
                        _sTax_charge_email = f.R_tax_charge_email;

                        m_sEtaxMast[0] = f.R_tax_charge_name;
                        m_sEtaxMast[1] = f.R_tax_charge_hpno;
                        m_sEtaxMast[2] = f.R_tax_charge_email;

                        m_bSelectEtaxMast = true;
                    }
                    else
                    {
                        m_bSelectEtaxMast = false;
                    }

                    if (f.R_bDetYn == true)
                    {
                        _sTax_charge_nm2 = f.R_tax_charge_name2;
                        _sTax_charge_hp2 = f.R_tax_charge_hpno2;
                        _sTax_charge_email2 = f.R_tax_charge_email2;

                        m_sEtaxDet[0] = f.R_tax_charge_name2;
                        m_sEtaxDet[1] = f.R_tax_charge_hpno2;
                        m_sEtaxDet[2] = f.R_tax_charge_email2;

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

            #endregion

            #region 담당자 유무 체크

            // A missing contact name is checked after any dialog choice. With
            // m_bchkDamDangConfirmation set, the name is accepted silently for the rest of the
            // run; otherwise the user is asked once.
            if (_sTax_charge_nm == "")
            {
                if (m_bNameQuesion == true)
                {
                    if (m_bchkDamDangConfirmation == true)
                    {
                        m_bNameQuesion = false;
                    }
                    else
                    {
                        if (MessageBoxResult.No == MessageBox.Show(Properties.Resources.Str06074 +
                                "\n\n" + Properties.Resources.Str02146 + " " + _sComp_name +
                                "\n\n" + Properties.Resources.Str06071 +
                                "\n\n" + Properties.Resources.Str06072 +
                                "\n\n" + Properties.Resources.Str08084, Properties.Resources.Str06076,
                                MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes))
                        {
                            return false;
                        }
                        else
                        {
                            m_bNameQuesion = false;
                        }
                    }
                }
            }

            #endregion

            #region 이멜 유무 체크

            // The email checked is the customer's tax_charge_email column or the dialog choice,
            // not the CASE-selected address GetEtaxSql returns.
            if (_sTax_charge_email == "")
            {
                if (m_bEmailQuesion == true)
                {
                    if (MessageBoxResult.No == MessageBox.Show(Properties.Resources.Str06075 +
                            "\n\n" + Properties.Resources.Str02146 + " " + _sComp_name +
                            "\n\n" + Properties.Resources.Str06071 +
                            "\n\n" + Properties.Resources.Str06072, Properties.Resources.Str06083,
                            MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes))
                    {
                        return false;
                    }
                    else
                    {
                        m_bEmailQuesion = false;
                    }
                }
            }

            #endregion

            return true;
        }

        #endregion

        #region 조회

        /// <summary>
        /// Refreshes whichever grid's radio button is checked; each branch clears the grid first,
        /// then reloads it. Account and bank-note settings are read on every query, so changes to
        /// them take effect without reopening the screen.
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            m_bBigoBankbookYn = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_계좌표기", false.ToString()));

            // The account number setting is per office: the key ends with the login office code
            // followed by "_1".
            m_sBankAccount = GVar.ConfigPC.GetValue("세금계산서인쇄_계좌번호_" + GVar.LoginUser.OfficeCode.ToString() + "_1", "");

            if (rdoRePrn_Take.IsChecked == true)
            {
                if (m_dtTable != null)
                {
                    m_dtTable = null;
                }

                this.dataGrid1.ItemsSource = null;
                this.dataGrid1.SelectedItems.Clear();

                m_sSel_Take = string.Empty;
                // Builds a comma list of the selected tax-type keys. Each item's text is cut at
                // its first comma and '[' is removed, so an item shown as "[3, Name]" gives "3".
                // The trailing comma is then dropped, and no selection gives an empty string.
                for (int i = 0; i < ((System.Collections.ObjectModel.ObservableCollection<object>)cmbTaxptype_Take.SelectedItems).Count; i++)
                {
                    m_sSel_Take += ((System.Collections.ObjectModel.ObservableCollection<object>)cmbTaxptype_Take.SelectedItems)[i].ToString().Split(',')[0].Replace("[", "") + ",";
                }
                m_sSel_Take = (m_sSel_Take == string.Empty) ? "" : m_sSel_Take.Substring(0, m_sSel_Take.Length - 1);
                // The list is saved to the form settings, so the same tax types are preselected
                // next time.
                m_cfgForm.SetValue("계산서형태_내역", m_sSel_Take.ToString());

                this.Cursor = System.Windows.Input.Cursors.Wait;
                RefreshSheet_Take(false);
                this.Cursor = System.Windows.Input.Cursors.Arrow;
            }

            if (rdoRePrn_Stand.IsChecked == true)
            {
                dataGrid1_Select.ClearGrouping();

                m_bchkUseSaleBigo = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_매출비고표기", false.ToString()));

                if (m_dtTable_Select != null)
                {
                    m_dtTable_Select = null;
                }

                this.dataGrid1_Select.ItemsSource = null;
                this.dataGrid1_Select.SelectedItems.Clear();

                m_sSel_Stand = string.Empty;
                for (int i = 0; i < ((System.Collections.ObjectModel.ObservableCollection<object>)cmbTaxptype_Stand.SelectedItems).Count; i++)
                {
                    m_sSel_Stand += ((System.Collections.ObjectModel.ObservableCollection<object>)cmbTaxptype_Stand.SelectedItems)[i].ToString().Split(',')[0].Replace("[", "") + ",";
                }
                m_sSel_Stand = (m_sSel_Stand == string.Empty) ? "" : m_sSel_Stand.Substring(0, m_sSel_Stand.Length - 1);
                m_cfgForm.SetValue("계산서형태_대기", m_sSel_Stand.ToString());


                // These fill m_sLeftJoin, m_sWhere and m_sLeftJoin_cash for the refresh routines
                // below, so they must run before any refresh.
                SetCardCommodLeftJoin_New();
                SetCardCommodWhere();

                SetCashCommodLeftJoin_New();

                this.Cursor = System.Windows.Input.Cursors.Wait;
                // Each checked view has its own refresh routine. ReCalcVat runs after whichever
                // ones were called.
                if (rdoGrid_Sum.IsChecked == true)
                {
                    RefreshSheet_Sum_New();
                }

                if (rdoGrid_Detail.IsChecked == true)
                {
                    RefreshSheet_Detail_New();
                }

                if (rdoGrid_Product.IsChecked == true)
                {
                    RefreshSheet_Product_New();
                }

                if (rdoGrid_Dealnum.IsChecked == true)
                {
                    RefreshSheet_Dealnum_New();
                }

                if (rdoGrid_DealnumSum.IsChecked == true)
                {
                    RefreshSheet_DealnumSum_New();
                }
                ReCalcVat();
                this.Cursor = System.Windows.Input.Cursors.Arrow;
            }
        }

        /// <summary>
        /// Builds a LEFT JOIN, aliased rr, listing the deals that have at least one receipt with a
        /// card_code. The inner subquery limits receipts to the chosen office and customer(s), or
        /// to one deal when m_key_code is not -1. The fragment joins on a.midx, so the outer query
        /// must alias its master table as a. When cmbCardView is 0, m_sLeftJoin becomes empty.
        /// </summary>
        private void SetCardCommodLeftJoin()
        {
            string sLeftJoin = "";
            if (int.Parse(m_cfgForm.GetValue("cmbCardView", "0").ToString()) > 0)
            {
                sLeftJoin = "";
                sLeftJoin = sLeftJoin + " LEFT join ( ";
                sLeftJoin = sLeftJoin + " SELECT r_sub3.dealidx FROM (receive AS r_sub3  ";
                sLeftJoin = sLeftJoin + " INNER JOIN ( ";
                sLeftJoin = sLeftJoin + " SELECT r_sub1.dealidx FROM receive AS r_sub1  ";
                sLeftJoin = sLeftJoin + " WHERE  ";
                sLeftJoin = sLeftJoin + " 1 = 1  ";

                if (m_key_code == -1)
                {
                    if (cmbOffice.SelectedValue != null)
                        sLeftJoin = sLeftJoin + string.Format(" AND r_sub1.ocode = {0}", cmbOffice.SelectedValue);

                    if (fbCustomers.ResultMutiCode != string.Empty)
                    {
                        // ResultMutiCode is appended right after the column name, so it must carry
                        // its own operator and values, such as an IN list.
                        sLeftJoin = sLeftJoin + string.Format(" and r_sub1.ccode {0}", fbCustomers.ResultMutiCode);
                    }
                    else
                    {
                        if (fbCustomers.Code != "" && fbCustomers.Code != null)
                            sLeftJoin = sLeftJoin + string.Format(" and r_sub1.ccode = {0}", fbCustomers.Code);
                    }
                }
                else
                {
                    sLeftJoin = sLeftJoin + string.Format(" AND r_sub1.dealidx = {0}", m_key_code);

                    if (cmbOffice.SelectedValue != null)
                        sLeftJoin = sLeftJoin + string.Format(" AND r_sub1.ocode = {0}", cmbOffice.SelectedValue);
                }

                sLeftJoin = sLeftJoin + " AND r_sub1.dealidx IS NOT NULL  ";
                sLeftJoin = sLeftJoin + " GROUP BY r_sub1.dealidx  ";
                sLeftJoin = sLeftJoin + " ) AS r_sub2 ON r_sub2.dealidx = r_sub3.dealidx) ";
                sLeftJoin = sLeftJoin + " WHERE r_sub3.card_code IS NOT NULL  ";
                sLeftJoin = sLeftJoin + " GROUP BY r_sub3.dealidx) as rr on a.midx = rr.dealidx";
            }

            m_sLeftJoin = sLeftJoin;
        }

        /// <summary>
        /// Turns the cmbCardView setting into an extra condition on rr: 1 keeps deals without card
        /// receipts, and 2 keeps only deals with them. Any other value adds nothing. It needs the
        /// rr join built when the setting is above 0.
        /// </summary>
        private void SetCardCommodWhere()
        {
            string sWhere = "";
            switch (int.Parse(m_cfgForm.GetValue("cmbCardView", "0").ToString()))
            {
                case 1:	//표시안함
                    sWhere = " and rr.dealidx is null";
                    break;
                case 2:	//표시만
                    sWhere = " and rr.dealidx is not null";
                    break;
                default:
                    break;
            }
            m_sWhere = sWhere;
        }

        /// <summary>
        /// Same pattern as the card join, but the alias is rr2 and it matches receipts whose
        /// approvaltype is not 0 or 4. It also sets m_sWhere_cash in the same call. The join goes
        /// to m_sLeftJoin_cash first, because sLeftJoin is then reused for the condition.
        /// </summary>
        private void SetCashCommodLeftJoin()
        {
            string sLeftJoin = "";
            if (int.Parse(m_cfgForm.GetValue("cmbCashView", "0").ToString()) > 0)
            {
                sLeftJoin = "";
                sLeftJoin = sLeftJoin + " LEFT join ( ";
                sLeftJoin = sLeftJoin + " SELECT r_sub3.dealidx FROM (receive AS r_sub3  ";
                sLeftJoin = sLeftJoin + " INNER JOIN ( ";
                sLeftJoin = sLeftJoin + " SELECT r_sub1.dealidx FROM receive AS r_sub1  ";
                sLeftJoin = sLeftJoin + " WHERE  ";
                sLeftJoin = sLeftJoin + " 1 = 1  ";

                if (m_key_code == -1)
                {
                    if (cmbOffice.SelectedValue != null)
                        sLeftJoin = sLeftJoin + string.Format(" AND r_sub1.ocode = {0}", cmbOffice.SelectedValue);

                    if (fbCustomers.ResultMutiCode != string.Empty)
                    {
                        sLeftJoin = sLeftJoin + string.Format(" and r_sub1.ccode {0}", fbCustomers.ResultMutiCode);
                    }
                    else
                    {
                        if (fbCustomers.Code != "" && fbCustomers.Code != null)
                            sLeftJoin = sLeftJoin + string.Format(" and r_sub1.ccode = {0}", fbCustomers.Code);
                    }
                }
                else
                {
                    sLeftJoin = sLeftJoin + string.Format(" AND r_sub1.dealidx = {0}", m_key_code);

                    if (cmbOffice.SelectedValue != null)
                        sLeftJoin = sLeftJoin + string.Format(" AND r_sub1.ocode = {0}", cmbOffice.SelectedValue);
                }

                sLeftJoin = sLeftJoin + " AND r_sub1.dealidx IS NOT NULL  ";
                sLeftJoin = sLeftJoin + " GROUP BY r_sub1.dealidx  ";
                sLeftJoin = sLeftJoin + " ) AS r_sub2 ON r_sub2.dealidx = r_sub3.dealidx) ";
                sLeftJoin = sLeftJoin + " WHERE r_sub3.approvaltype NOT IN (0, 4) ";
                sLeftJoin = sLeftJoin + " GROUP BY r_sub3.dealidx) as rr2 on a.midx = rr2.dealidx";
            }

            m_sLeftJoin_cash = sLeftJoin;

            // Setting 1 keeps only deals with no matching receipt, and 2 only deals with one. For
            // 0 or other values, the variable still holds the join text, which is empty for 0.
            switch (int.Parse(m_cfgForm.GetValue("cmbCashView", "0").ToString()))
            {
                case 1:	//표시안함
                    sLeftJoin = " and rr2.dealidx is null";
                    break;
                case 2:	//표시만
                    sLeftJoin = " and rr2.dealidx is not null";
                    break;
                default:
                    break;
            }
            m_sWhere_cash = sLeftJoin;
        }

        #endregion

        #endregion
    }
}

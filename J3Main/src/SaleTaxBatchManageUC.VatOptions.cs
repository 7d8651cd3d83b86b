/*
 * Manages batch sales tax invoice work on one WPF screen, switching its layout between an
 * rdoRePrn_Take mode and an rdoRePrn_Stand mode. Filter and option radios save their choice to
 * m_cfgForm and either re-run the query or, after a Yes/No prompt, recalculate VAT over
 * m_dtTable_Select, reverting the radio on No. PrnTaxNO turns the selected rows of
 * dataGrid1_Select into sale_tax_m master rows and sale_tax_d detail rows. Grid handlers keep
 * supply amount and VAT in step with an edited total and refresh the summaries. Double-click opens
 * a per-customer detail window, and the delete button hands the work to UnPrnTaxNO.
 */
using System;
using System.Data;
using System.Globalization;

using J3Main.Modules;
using MjWpfForms;

namespace J3Main
{
    public partial class SaleTaxBatchManageUC : MdiChildCommon
    {
        /// <summary>
        /// Sets up the screen for whichever mode radio is checked: visibility and enabled state of
        /// filters, serial boxes, office combo and delete button, the row heights of the two grids,
        /// the panel background, and saved combo indices.
        /// </summary>
        private void Set_Form()
        {
            // Reused as the TryParse output for both saved combo indices; a stored value that is
            // not an integer falls back to index 0.
            int giInitSelect = 0;
            // Converts the strings "1*" and "0" into GridLength, so one of rdf_1 and rdf_2 fills
            // the space and the other collapses to zero height.
            System.Windows.GridLengthConverter GLConverter = new System.Windows.GridLengthConverter();
            if (rdoRePrn_Take.IsChecked == true)
            {
                rdf_1.Height = (System.Windows.GridLength)GLConverter.ConvertFromString("1*");
                rdf_2.Height = (System.Windows.GridLength)GLConverter.ConvertFromString("0");

                // This mode uses the BUY background and the other mode uses SALE.
                ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY, true);
                dck_vat.Visibility = System.Windows.Visibility.Visible;
                dck_CardType.Visibility = System.Windows.Visibility.Visible;
                dck_PublishType.Visibility = System.Windows.Visibility.Visible;

                // The four VAT filter radios take the foreground brush of rdoRePrn_Take.
                rdoVat_Total.Foreground = rdoRePrn_Take.Foreground;
                rdoVat_Tax.Foreground = rdoRePrn_Take.Foreground;
                rdoVat_Free.Foreground = rdoRePrn_Take.Foreground;
                rdoVat_Zero.Foreground = rdoRePrn_Take.Foreground;

                cmbCardType.IsEnabled = true;
                cmbPublishType.IsEnabled = true;

                // In this mode the auto-serial checkbox is hidden and the three serial boxes are
                // always disabled, whatever chkAutoSn holds.
                chkAutoSn.Visibility = System.Windows.Visibility.Hidden;
                txtTaxSn.IsEnabled = false;
                txtBookNo.IsEnabled = false;
                txtIsueNo.IsEnabled = false;



                // 삭제 체크
                if (GVar.Auth.GetValue("SaleImmdTaxManageUC", BizMode.SALE.ToString(), DbObject.AuthorityType.INPUT, false, true) == false)
                {
                    // The check uses the "SaleImmdTaxManageUC" key with INPUT authority, not this
                    // class name; btnDel_Click checks DEL authority separately.
                    btnDel.IsEnabled = false;
                }
                else
                {
                    btnDel.IsEnabled = true;
                }

                cmbOffice.IsEnabled = true;

                dck_Acnt_Take.Visibility = System.Windows.Visibility.Visible;
                // Restores the saved selection index for cmbAcntType_Take, defaulting to "0" when
                // nothing is stored.
                if (!int.TryParse(m_cfgForm.GetValue("회계반영여부_내역", "0"), out giInitSelect)) giInitSelect = 0;
                this.cmbAcntType_Take.SelectedIndex = giInitSelect;

                dck_POrder.Visibility = System.Windows.Visibility.Visible;
                dck_Taxptype_Take.Visibility = System.Windows.Visibility.Visible;
                // Same restore pattern for cmbTaxptype_Take under its own config key.
                if (!int.TryParse(m_cfgForm.GetValue("계산서형태_내역", "0"), out giInitSelect)) giInitSelect = 0;
                this.cmbTaxptype_Take.SelectedIndex = giInitSelect;
            }
            // This is a separate if, not an else: when neither mode radio is checked the method
            // changes nothing.
            if (rdoRePrn_Stand.IsChecked == true)
            {
                // m_ChangeOcodeSearchYn is false only while the office combo is set to the login
                // user's office, and is set back to true straight after.
                m_ChangeOcodeSearchYn = false;
                cmbOffice.SelectedValue = GVar.LoginUser.OfficeCode;
                m_ChangeOcodeSearchYn = true;

                // The setting is stored as a bool string. A stored "False", or no entry at all,
                // turns auto-serial off and fills the serial boxes at once through SetStartSerial.
                // Any other stored text turns it on.
                if (m_cfgForm.GetValue("chkAutoSn", false.ToString()) == false.ToString())
                {
                    chkAutoSn.IsChecked = false;
                    SetStartSerial();
                }
                else
                {
                    chkAutoSn.IsChecked = true;
                }
                // The serial boxes can be edited only when auto-serial is off. The same three
                // assignments are repeated just below.
                txtTaxSn.IsEnabled = (bool)chkAutoSn.IsChecked ? false : true;
                txtBookNo.IsEnabled = (bool)chkAutoSn.IsChecked ? false : true;
                txtIsueNo.IsEnabled = (bool)chkAutoSn.IsChecked ? false : true;

                rdf_1.Height = (System.Windows.GridLength)GLConverter.ConvertFromString("0");
                rdf_2.Height = (System.Windows.GridLength)GLConverter.ConvertFromString("1*");

                ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE, true);

                cmbCardType.IsEnabled = false;
                cmbPublishType.IsEnabled = false;

                dck_vat.Visibility = System.Windows.Visibility.Collapsed;
                dck_CardType.Visibility = System.Windows.Visibility.Collapsed;
                dck_PublishType.Visibility = System.Windows.Visibility.Collapsed;

                chkAutoSn.Visibility = System.Windows.Visibility.Visible;
                txtTaxSn.IsEnabled = (bool)chkAutoSn.IsChecked ? false : true;
                txtBookNo.IsEnabled = (bool)chkAutoSn.IsChecked ? false : true;
                txtIsueNo.IsEnabled = (bool)chkAutoSn.IsChecked ? false : true;

                // Delete is always disabled in this mode, with no authority check.
                btnDel.IsEnabled = false;

                cmbOffice.IsEnabled = false;

                dck_Acnt_Take.Visibility = System.Windows.Visibility.Collapsed;

                dck_POrder.Visibility = System.Windows.Visibility.Collapsed;

                // int.Parse throws if the office combo has no value or a non-numeric one. The
                // customer finder's parameters are rebuilt only when the office actually differs,
                // and then SetTextCode receives DBNull for both arguments.
                if (m_parm_cust.Ocode != int.Parse(cmbOffice.SelectedValue.ToString()))
                {
                    m_parm_cust.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
                    m_parm_cust.BizMode = BizMode.SALE;
                    fbCustomers.Parms = m_parm_cust;
                    fbCustomers.SetTextCode(DBNull.Value, DBNull.Value);
                }

                dck_Taxptype_Take.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Each VAT filter radio saves its own checked state under its own name, then raises
        /// btnQuery's Click event so the list is queried again with the new filter. The next three
        /// handlers follow the same pattern.
        /// </summary>
        private void rdoVat_Total_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            m_cfgForm.SetValue("rdoVat_Total", rdoVat_Total.IsChecked.ToString());
            // RaiseEvent with ButtonBase.ClickEvent runs btnQuery's Click handlers as though the
            // button had been pressed.
            btnQuery.RaiseEvent(new System.Windows.RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        private void rdoVat_Tax_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            m_cfgForm.SetValue("rdoVat_Tax", rdoVat_Tax.IsChecked.ToString());
            btnQuery.RaiseEvent(new System.Windows.RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        private void rdoVat_Free_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            m_cfgForm.SetValue("rdoVat_Free", rdoVat_Free.IsChecked.ToString());
            btnQuery.RaiseEvent(new System.Windows.RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        private void rdoVat_Zero_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            m_cfgForm.SetValue("rdoVat_Zero", rdoVat_Zero.IsChecked.ToString());
            btnQuery.RaiseEvent(new System.Windows.RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        /// <summary>
        /// Removes the selected rows of dataGrid1_Select from m_dtTable_Select by their mkey values
        /// through GVar.Db.DataRowDelete. The keys are first joined with commas and then split
        /// back; for example, mkeys 5, 8 and 9 become "5,8,9" and then { "5", "8", "9" }.
        /// </summary>
        private void Delete_Selected()
        {
            string querys = string.Empty;
            int i = 0;

            // With nothing selected the method returns before building the key list.
            if (dataGrid1_Select.SelectedItems.Count == 0) return;
            foreach (DataRowView drv in dataGrid1_Select.SelectedItems)
            {
                i = i + 1;
                // The counter reaches the selection count only on the last row, which is why that
                // key is written without a trailing comma.
                if (i == dataGrid1_Select.SelectedItems.Count)
                {
                    // 마지막줄은 (,) 제외
                    querys += string.Format("{0}", drv.Row["mkey"].ToString());
                }
                else
                {
                    querys += string.Format("{0},", drv.Row["mkey"].ToString());
                }
            }
            string[] mkeys = querys.Split(',');
            for (int k = 0; k < mkeys.Length; k++)
            {
                // m_bSelectSumViewYn is false during each single delete and true again between
                // deletes.
                m_bSelectSumViewYn = false;
                GVar.Db.DataRowDelete(m_dtTable_Select, mkeys[k]);
                m_bSelectSumViewYn = true;
            }
        }
		
		/// <summary>
		/// Writes tax invoices for the rows selected in dataGrid1_Select. A new sale_tax_m master
		/// is written whenever the row's customer code or month differs from the previous row's,
		/// and every row adds one sale_tax_d detail under the current master. Because grouping
		/// looks only at the previous row, customers A, A, B, A give three masters. The method
		/// returns false if a serial fails to parse or an insert affects no rows, leaving earlier
		/// inserts in place. It returns true once anything is written, and false when nothing is
		/// selected.
		/// </summary>
		private bool PrnTaxNO(bool bDelLine = true)
        {
            bool bRet = false;
            string sChkCode = string.Empty;
            string sChkOffice = string.Empty;
            string sChkYm = string.Empty;

            string queryS = string.Empty;
            int idx;
            int oChkCode;
            string sSrcterm;
            string oChkYm;
            string queryd = string.Empty;

            double n_qty1 = 0;
            double n_tot1;
            double n_sup1;
            double n_vat1;

            // Keeps a copy of the selection table in m_dtTable_Select_Back before the loop
            // overwrites each selected row's dealdate.
            m_dtTable_Select_Back = null;
            m_dtTable_Select_Back = m_dtTable_Select.Copy();
            idx = -1;
            sChkYm = "";

            int imkey;
            int seq = 0;
            imkey = 0;

            // m_sPrnno collects a leading comma and then the id of each master written, for
            // example ",101,102". m_sPrnno_Succ is only cleared here.
            m_sPrnno = string.Empty;
            m_sPrnno_Succ = string.Empty; // 프린트로그 성공건

            ProgressDialog pd = new ProgressDialog();
            // The progress dialog's total is the selection count, and it is stepped once per row.
            // Every return path below closes it first.
            pd.Show(Owner, Properties.Resources.Str06077, dataGrid1_Select.SelectedItems.Count);

            string sinserted_date = string.Empty;
            string sdeal_date = string.Empty;
            int min_midx = 0;
            int max_midx = 0;
            int prn_cou = 0;

            // The issue time is taken once, so the print log for the whole batch carries a single
            // timestamp.
            sIssueTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            foreach (DataRowView drv in dataGrid1_Select.SelectedItems)
            {
                pd.Increase();
                System.Threading.Thread.Sleep(1);

                // sChkCode and oChkCode both come from the customer code column. Their comparisons
                // with sChkOffice and idx both detect a change of customer from the previous row.
                sChkCode = drv.Row["code"].ToString();
                // 화면상의 일자값으로 계산
                drv.Row["dealdate"] = dtpDealDate.DateTime;
                // Each row's dealdate was just overwritten with dtpDealDate, so oChkYm is the same
                // for every row and a new master in fact starts only when the customer code
                // changes.
                oChkCode = int.Parse(drv.Row["code"].ToString());
                oChkYm = DateTime.Parse(drv.Row["dealdate"].ToString()).ToString("yyyyMM");
                // 면세
                if (drv.Row["tax_yn"].ToString() == "3")
                {
                    sSrcterm = "0";
                }
                // 영세
                else if (drv.Row["tax_yn"].ToString() == "4")
                {
                    sSrcterm = "2";
                }
                // 과세
                else
                {
                    sSrcterm = "1";
                }
                // Each detail line is one unit priced at the row total. For example, total 11000,
                // supply 10000 and VAT 1000 give qty 1, price 11000, sup_amt 10000, vat 1000.
                // Dividing by 1 leaves the values unchanged.
                n_qty1 = 1;
                n_tot1 = (double)double.Parse(drv.Row["n_tot_amt"].ToString()) / 1;
                n_sup1 = (double)double.Parse(drv.Row["n_sup_amt"].ToString()) / 1;
                n_vat1 = (double)double.Parse(drv.Row["n_vat"].ToString()) / 1;
                string n_unitprice = ((double)double.Parse(drv.Row["n_tot_amt"].ToString()) / 1).ToString();

                // Cleared for each row so a detail date is never carried over from the row before.
                sdeal_date = string.Empty; // 화면이 닫혀도 마지막날짜만 유지되므로 다음 신규데이터에 대해선 동일하게 초기화 해준다.
                // 원장번호 바뀔때 마스터/상세에 입력
                if (sChkCode != sChkOffice || oChkCode != idx || oChkYm != sChkYm)
                {
                    queryS = string.Empty;
                    sChkOffice = sChkCode;
                    sChkYm = oChkYm;
                    idx = oChkCode;
                    seq = 0;
                    // 채번은 자동일번호 일때만 유효함.
                    if (chkAutoSn.IsChecked == false)
                    {
                        if (prn_cou > 0)
                            SetStartSerial();
                    }
                    else
                    {
                        SetStartSerial();
                    }
                    long nTaxSn, nBookNo, nIsueNo;
                    // All three serial boxes must hold invariant-culture integers. If any fails,
                    // the dialog closes and false is returned without writing this master.
                    if (!long.TryParse(txtTaxSn.Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out nTaxSn)
                        || !long.TryParse(txtBookNo.Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out nBookNo)
                        || !long.TryParse(txtIsueNo.Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out nIsueNo))
                    {
                        pd.Close();
                        return false;
                    }
                    // The values follow this column order: ocode comes from m_sOcode for every
                    // master, immd_yn and batch_immd_yn are 1, tax_type is the mapped code, and
                    // ccode is the customer code.
                    queryS = "INSERT INTO sale_tax_m ( ocode, taxsn, bookno1, bookno2, immd_yn, batch_immd_yn, tax_type, ccode, writedate, ";
                    queryS += "issue_dttime, blank, remarks, recved_yn, card_yn, etax_appv_no, etax_srvc_no, cng_reason, ";
                    queryS += "data_created, data_creator,data_updater) VALUES (";
                    queryS += m_sOcode;
                    queryS += ", " + nTaxSn.ToString(CultureInfo.InvariantCulture);
                    queryS += ", " + nBookNo.ToString(CultureInfo.InvariantCulture);
                    queryS += ", " + nIsueNo.ToString(CultureInfo.InvariantCulture);
                    queryS += ", " + 1;
                    queryS += ", " + 1;
                    queryS += ", " + sSrcterm;
                    queryS += ", " + idx.ToString();
                    // Write date: the chosen m_dWritedate when m_bWritedate_yn is set. Otherwise
                    // it is the deal date when that falls in the current month, or else the last
                    // day of the deal's month. For example, a deal dated mid-month in an earlier
                    // 30-day month is written on day 30 of that month.
                    if (m_bWritedate_yn)
                    {
                        // 일자선택
                        queryS += ", '" + m_dWritedate.ToString("yyyy-MM-dd") + "'";
                        // sinserted_date is set on both branches because issue_dttime and the
                        // detail-date clamp below both read it.
                        sinserted_date = m_dWritedate.ToString("yyyy-MM-dd");
                    }
                    else
                    {
                        var sameYM = DateTime.Today.ToString("yyyyMM") == DateTime.Parse(drv.Row["dealdate"].ToString()).ToString("yyyyMM");
                        if(sameYM)
                        {
                            // Sale거래중에 선택한 (년도가 이번달)
                            sinserted_date = DateTime.Parse(drv.Row["dealdate"].ToString()).ToString("yyyy-MM-dd");
                        }
                        else 
                        {
                            // Sale거래중에 선택한 (년도가 지난달의)finalday
                            sinserted_date = DateTimeUtil.LastDayOfMonthToString(DateTime.Parse(drv.Row["dealdate"].ToString()));
                        }
                        queryS += ", '" + sinserted_date + "'";
                    }
                    // issue_dttime is the write date at midnight.
                    queryS += " , '" + sinserted_date + " 00:00:00'";
                    queryS += ", " + 0; // 발행시 상태값, 이때는 그냥 0으로 넣는다. Taxless에서 조회시 변환해서 보여줌(발행)
                    // EscapeSql keeps the row's remark inside its quoted SQL literal.
                    queryS += ", '" + EscapeSql(drv.Row["remarks"].ToString()) + "'"; // 적요
                    queryS += ", " + m_iRecveid_yn;
                    queryS += ", " + m_iCard_yn;
                    queryS += ", ''";
                    queryS += ", ''";
                    queryS += ", ''";
                    queryS += ", NOW()";
                    queryS += ", " + GVar.LoginUser.UserCode.ToString();
                    queryS += ", " + GVar.LoginUser.UserCode.ToString();
                    queryS += " )";
                    // An insert that reports zero or fewer affected rows counts as a failure.
                    if (GVar.Db.ExecuteNonQuery(queryS) <= 0)
                    {
                        pd.Close();
                        return false;
                    }
                    
                    // The id of the master just inserted becomes midx for this row's detail and
                    // for the details of following rows with the same customer.
                    imkey = m_dbObject.GetLastID();
                    m_sPrnno += string.Format(",{0}", imkey);
                    bRet = true;

                    // prn_cou counts masters. min_midx is set by the first one and max_midx by
                    // each one, giving the id range passed to the print log.
                    prn_cou = prn_cou + 1;
                    if (prn_cou == 1)
                        min_midx = imkey;
                    max_midx = imkey;
                }
                //  마스터추가 - End
                // 상세추가
                seq = seq + 1;
                queryd = string.Empty;
                queryd = "INSERT INTO sale_tax_d ( midx, seq, dealdate, pname, pnorm, unit, ";
                queryd += "qty, price, sup_amt, vat, remarks, ";
                queryd += "data_created, data_creator,data_updater) VALUES (";
                queryd += " " + imkey.ToString();
                queryd += ", " + seq.ToString();
                // Detail date: the chosen m_dDealdate when m_bDealdate_yn is set. Otherwise it is
                // worked out by the same current-month or last-day rule as the write date and then
                // clamped below.
                if (m_bDealdate_yn)
                {
                    // 일자선택
                    queryd += ", '" + m_dDealdate.ToString("yyyy-MM-dd") + "'";
                }
                else
                {
                    var sameYM = DateTime.Today.ToString("yyyyMM") == DateTime.Parse(drv.Row["dealdate"].ToString()).ToString("yyyyMM");
                    if (sameYM)
                    {
                        // Sale거래중에 선택한 (년도가 이번달)
                        sdeal_date = DateTime.Parse(drv.Row["dealdate"].ToString()).ToString("yyyy-MM-dd");
                    }
                    else
                    {
                        // Sale거래중에 선택한 (년도가 지난달의)finalday
                        sdeal_date = DateTimeUtil.LastDayOfMonthToString(DateTime.Parse(drv.Row["dealdate"].ToString()));
                    }

                    // 등록월의 마지막 날짜보다 거래월의 마지막 날짜가 이후 일수가 크다면 등록월 마지막날짜로 변경.
                    var sDiff = (Convert.ToDateTime(sinserted_date) - Convert.ToDateTime(sdeal_date));
                    // Compares month numbers only. When both dates fall in that month and the deal
                    // date is later than the write date, the deal date is lowered to the write
                    // date. For example, write date the 10th and computed deal date the 30th give
                    // a Days value of -20, so the detail uses the 10th.
                    var sKeepDate = Convert.ToDateTime(sinserted_date);
                    var sInput_Date = Convert.ToDateTime(sdeal_date);
                    if (sKeepDate.Month == sInput_Date.Month && sDiff.Days < 0)
                        sdeal_date = sinserted_date;

                    queryd += ", '" + sdeal_date + "'";
                }
                // The product name comes from txtProd for every detail line, not from the grid
                // row.
                queryd += ", '" + EscapeSql(this.txtProd.Text.ToString()) + "'";
                queryd += ", ''"; // 규격
                queryd += ", ''"; // 단위
                queryd += ", " + n_qty1.ToString(); // 수량(1 고정)
                queryd += ", " + n_tot1.ToString(); // 단가
                queryd += ", " + n_sup1.ToString(); // 공급가
                queryd += ", " + n_vat1.ToString(); // 세액
                queryd += ", ''"; // 적요
                queryd += ", NOW()";
                queryd += ", " + GVar.LoginUser.UserCode.ToString();
                queryd += ", " + GVar.LoginUser.UserCode.ToString();
                queryd += " )";
                if (GVar.Db.ExecuteNonQuery(queryd) <= 0)
                {
                    pd.Close();
                    return false;
                }
                // Set after each detail, so a batch whose first master and detail succeed returns
                // true even if a later step does not run.
                bRet = true;
            }
            pd.Close();

            // The print log is written only when at least one master exists and the loop ran to
            // the end; early returns skip it.
            if (prn_cou > 0)
                m_dbObject.WriteInnerPrnLog(prn_cou, min_midx, max_midx, sIssueTime);

            return bRet;
        }

        /// <summary>
        /// Doubles backslashes first and single quotes second, so O'Neil\ becomes O''Neil\\. A null
        /// value throws.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Saves the current VAT-inclusion mode as the previous one, then sets 1 for rdoVatType_In
        /// or 2 for rdoVatType_Out. If neither is checked the value is left unchanged.
        /// </summary>
        private void SetCfgForm_VatType()
        {
            m_vattype_before = m_vattype;

            if (rdoVatType_In.IsChecked == true)
                m_vattype = 1;
            else if (rdoVatType_Out.IsChecked == true)
                m_vattype = 2;
        }

        /// <summary>
        /// Undoes SetCfgForm_VatType by restoring the saved mode; a radio is re-checked only when
        /// that mode is 1 or 2.
        /// </summary>
        private void SetVatTypeBefore()
        {
            m_vattype = m_vattype_before;

            if (m_vattype_before == 1)
                rdoVatType_In.IsChecked = true;
            else if (m_vattype_before == 2)
                rdoVatType_Out.IsChecked = true;
        }

        /// <summary>
        /// The new mode is recorded before the checks, so with no selection table or no rows it is
        /// kept without a prompt. Otherwise Yes recalculates through ReceiveCalcVat and No puts
        /// back the previous mode and radio.
        /// </summary>
        private void rdoVatType_In_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            SetCfgForm_VatType();

            if (m_dtTable_Select == null) return;
            if (m_dtTable_Select.Rows.Count == 0) return;
            if (System.Windows.MessageBox.Show(Properties.Resources.Str06080, Properties.Resources.Str01055,
                System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question)
                == System.Windows.MessageBoxResult.Yes)
            {
                // The wait cursor covers only the recalculation and is reset to the arrow
                // afterwards.
                this.Cursor = System.Windows.Input.Cursors.Wait;
                ReceiveCalcVat();
                this.Cursor = System.Windows.Input.Cursors.Arrow;
            }
            else
            {
                SetVatTypeBefore();
            }
        }

        /// <summary>
        /// Same flow as rdoVatType_In_Click, using the exclusive-mode prompt resource.
        /// </summary>
        private void rdoVatType_Out_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            SetCfgForm_VatType();

            if (m_dtTable_Select == null) return;
            if (m_dtTable_Select.Rows.Count == 0) return;
            if (System.Windows.MessageBox.Show(Properties.Resources.Str06081, Properties.Resources.Str01055,
                System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question)
                == System.Windows.MessageBoxResult.Yes)
            {
                this.Cursor = System.Windows.Input.Cursors.Wait;
                ReceiveCalcVat();
                this.Cursor = System.Windows.Input.Cursors.Arrow;
            }
            else
            {
                SetVatTypeBefore();
            }
        }

        /// <summary>
        /// The four print-VAT radios follow the same record, confirm, recalculate-or-revert
        /// pattern. Each prompt names the category that the printed rows will be recalculated to.
        /// </summary>
        private void rdoPrintVat_Base_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            SetCfgForm_PrintVat();

            if (m_dtTable_Select == null) return;
            if (m_dtTable_Select.Rows.Count == 0) return;
            if (System.Windows.MessageBox.Show("출력된 자료들의 [과세/면세/영세]구분을 [기본]으로 재계산 하겠습니까?", Properties.Resources.Str01055,
                System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question)
                == System.Windows.MessageBoxResult.Yes)
            {
                this.Cursor = System.Windows.Input.Cursors.Wait;
                ReceiveCalcVat();
                this.Cursor = System.Windows.Input.Cursors.Arrow;
            }
            else
            {
                SetPrintVatBefore();
            }
        }

        private void rdoPrintVat_Tax_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            SetCfgForm_PrintVat();

            if (m_dtTable_Select == null) return;
            if (m_dtTable_Select.Rows.Count == 0) return;
            if (System.Windows.MessageBox.Show("출력된 자료들의 [과세/면세/영세]구분을 [과세]로 재계산 하겠습니까?", Properties.Resources.Str01055,
                System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question)
                == System.Windows.MessageBoxResult.Yes)
            {
                this.Cursor = System.Windows.Input.Cursors.Wait;
                ReceiveCalcVat();
                this.Cursor = System.Windows.Input.Cursors.Arrow;
            }
            else
            {
                SetPrintVatBefore();
            }
        }

        private void rdoPrintVat_Free_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            SetCfgForm_PrintVat();

            if (m_dtTable_Select == null) return;
            if (m_dtTable_Select.Rows.Count == 0) return;
            if (System.Windows.MessageBox.Show("출력된 자료들의 [과세/면세/영세]구분을 [면세]로 재계산 하겠습니까?", Properties.Resources.Str01055,
                System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question)
                == System.Windows.MessageBoxResult.Yes)
            {
                this.Cursor = System.Windows.Input.Cursors.Wait;
                ReceiveCalcVat();
                this.Cursor = System.Windows.Input.Cursors.Arrow;
            }
            else
            {
                SetPrintVatBefore();
            }
        }

        private void rdoPrintVat_Zero_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            SetCfgForm_PrintVat();

            if (m_dtTable_Select == null) return;
            if (m_dtTable_Select.Rows.Count == 0) return;
            if (System.Windows.MessageBox.Show("출력된 자료들의 [과세/면세/영세]구분을 [영세]로 재계산 하겠습니까?", Properties.Resources.Str01055,
                System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question)
                == System.Windows.MessageBoxResult.Yes)
            {
                this.Cursor = System.Windows.Input.Cursors.Wait;
                ReceiveCalcVat();
                this.Cursor = System.Windows.Input.Cursors.Arrow;
            }
            else
            {
                SetPrintVatBefore();
            }
        }

        /// <summary>
        /// Stores the print-VAT category as 1 (base), 2 (taxable), 3 (tax-free) or 4 (zero-rated)
        /// after saving the previous one. dck_VatType is shown only for 2, so the
        /// inclusive/exclusive choice appears only for taxable printing.
        /// </summary>
        private void SetCfgForm_PrintVat()
        {
            m_printvat_before = m_printvat;

            if (rdoPrintVat_Base.IsChecked == true)
            {
                // 기본
                m_printvat = 1;
                dck_VatType.Visibility = System.Windows.Visibility.Collapsed;
            }
            else if (rdoPrintVat_Tax.IsChecked == true)
            {
                // 과세
                m_printvat = 2;
                dck_VatType.Visibility = System.Windows.Visibility.Visible;
            }
            else if (rdoPrintVat_Free.IsChecked == true)
            {
                // 면세
                m_printvat = 3;
                dck_VatType.Visibility = System.Windows.Visibility.Collapsed;
            }
            else if (rdoPrintVat_Zero.IsChecked == true)
            {
                // 영세
                m_printvat = 4;
                dck_VatType.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Restores the saved category together with its radio and the matching dck_VatType
        /// visibility; a value outside 1 to 4 changes only m_printvat.
        /// </summary>
        private void SetPrintVatBefore()
        {
            m_printvat = m_printvat_before;

            if (m_printvat_before == 1)
            {
                // 기본
                rdoPrintVat_Base.IsChecked = true;
                dck_VatType.Visibility = System.Windows.Visibility.Collapsed;
            }
            else if (m_printvat_before == 2)
            {
                // 과세
                rdoPrintVat_Tax.IsChecked = true;
                dck_VatType.Visibility = System.Windows.Visibility.Visible;
            }
            else if (m_printvat_before == 3)
            {
                // 면세
                rdoPrintVat_Free.IsChecked = true;
                dck_VatType.Visibility = System.Windows.Visibility.Collapsed;
            }
            else if (m_printvat_before == 4)
            {
                // 영세
                rdoPrintVat_Zero.IsChecked = true;
                dck_VatType.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <remarks>
        /// 현재셀 변경
        /// </remarks>
        private void dataGrid1_Select_CurrentColumnChanged(object sender, DevExpress.Xpf.Grid.CurrentColumnChangedEventArgs e)
        {
            // 1. Init 전이면 exit
            if (!this.IsInitialized) return;

            // 2. Enter키 press 이벤트가 아니면 exit(rdgView_CurrentItemChanged()에서 처리!!)
            if (!System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.Return)
                && !dataGrid1_Select.IsEnterKeyPressed) return;

            // 3. tabStop한 cell에 exit(=여기서 처리할 필요 없음)
            if (IsTabStopColumn(e.NewColumn.FieldName)) return;

            // 4. 콤보 포커스와 삽입행에 대해 (컬럼이동한 후에 Insertmode 처리해야 됨)
            dataview_select.MoveNextCell(); //循环到下一列

        }

        /// <remarks>
        /// true: 현재셀이 이동이 필요없을때(즉, 편집 가능하지 않은 컬럼의 포커스를 뺌)
        /// </remarks>
        private bool IsTabStopColumn(string _fieldName)
        {
            // Returns true by default. It returns false for a column name the grid does not have
            // and for a column whose AllowEditing is explicitly False. The Enter-key handler above
            // moves to the next cell only on a false result, so Enter skips those columns.
            bool tabStop = true;

            if (dataGrid1_Select.Columns[_fieldName] == null) return false; // 없는 컬럼명 등
            // AllowEditing is a DefaultBoolean, so Default and True both keep the column a stop.
            if ((DevExpress.Utils.DefaultBoolean)dataGrid1_Select.Columns[_fieldName].GetValue(DevExpress.Xpf.Grid.ColumnBase.AllowEditingProperty) == DevExpress.Utils.DefaultBoolean.False)
            {
                tabStop = false; // 실제 포커스 이동(엔터키로 컬럼 이동하여 함께 포커스 이동 처리됨)
            }
            return tabStop;
        }
        /// <remarks>
        /// 다른 계산을 하는 컬럼 확인
        /// <param name="_dtRow">data row</param>
        /// <param name="_fieldName">update column field name</param>
        /// <param name="_listindex">listview index</param>
        /// </remarks>
        private bool CellValueChange(DataRow _dtRow, string _fieldName, int _listindex)
        {
            // A remark edit is committed at once, and a total edit recomputes supply and VAT. Any
            // other field is left as edited. The method always returns true.
            switch (_fieldName)
            {
                case "remarks":  // 메모
                    _dtRow.AcceptChanges();
                    break;
                case "n_tot_amt": // 합계금액
                    CellValueChanged_Total(_dtRow);
                    break;
            }
            return true;
        }

        /// <summary>
        /// Splits an edited total into supply amount and VAT according to tax_yn. For 3 (tax-free)
        /// or 4 (zero-rated), the supply equals the total and VAT is 0; for example, 5000 gives
        /// 5000 and 0. For 2 or any other value, VAT comes from CalcVatIncluding and the supply is
        /// the total minus that VAT.
        /// </summary>
        private bool CellValueChanged_Total(DataRow _dtRow)
        {

            var taxRoundType = GVar.ConfigDB.OptTaxRoundType;
            double n_sup = 0;
            double n_vat = 0;
            var n_calctype = 1;
            // An unboxing cast: n_tot_amt must hold a double, or this throws InvalidCastException.
            // int.Parse below throws on a non-numeric tax_yn.
            double n_total = (double)_dtRow["n_tot_amt"];
            if (int.Parse(_dtRow["tax_yn"].ToString()) == 3)
            {
                n_calctype = 0;
            }
            else if (int.Parse(_dtRow["tax_yn"].ToString()) == 2)
            {
                n_calctype = 1;
            }
            else if (int.Parse(_dtRow["tax_yn"].ToString()) == 4)
            {
                n_calctype = 0;
            }
            if (n_calctype == 0)
            {
                // 면세, 영세
                n_sup = n_total;
                n_vat = 0;
            }
            else
            {
                // 과세
                n_vat = DbObject.FnPrice.CalcVatIncluding(n_total);
                n_sup = n_total - n_vat;
            }
                                    
            // AcceptChanges commits the recalculated values, so the row does not stay in the
            // Modified state.
            _dtRow["n_sup_amt"] = n_sup;
            _dtRow["n_vat"] = n_vat;
            _dtRow.AcceptChanges();
            return true;
        }

        private void dataview_select_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            // Both values are typed as object, so == compares references; equal values held in
            // separate boxes still go on through.
            if (e.OldValue == e.Value) return; // 데이타 변경이 없으면 처리 X(포맷+콤마 처리시 무한반복 발생함)
            // The grid's list index is used directly as the row position in m_dtTable_Select.
            int iRow = dataGrid1_Select.GetListIndexByRowHandle(e.RowHandle);
            DataRow dr = m_dtTable_Select.Rows[iRow];
            if (!CellValueChange(dr, e.Column.FieldName, iRow))
            {
                dr.RejectChanges();
            }
            // The selection sums and the grid's total summary are refreshed after every handled
            // edit.
            SelectSumView();
            dataGrid1_Select.UpdateTotalSummary();
        }

        private void dataview_select_ShowingEditor(object sender, DevExpress.Xpf.Grid.ShowingEditorEventArgs e)
        {
            // The only check made is the early exit when the row is not a DataRowView.
            var drv = e.Row as System.Data.DataRowView;
            if (drv == null) return; // 새 레코드입력시
        }

        /// <remarks>
        /// 더블 클릭 부분
        /// </remarks>
        private void dataview_select_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            // Reacts only to the left button; a negative focused row handle means no row, so a
            // message is shown instead.
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left) return;

            var nRows = dataGrid1_Select.View.FocusedRowHandle;
            if (nRows < 0)
            {
                System.Windows.MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return;
            }

            // The focused row supplies the customer code and name, and the office and the period
            // come from the current filters.
            DataRowView dataRow = dataGrid1_Select.GetRow(nRows) as DataRowView;
            string sCCode = dataRow.Row["code"].ToString();
            string sCName = dataRow.Row["comp_name"].ToString();
            string sOCode = cmbOffice.SelectedValue.ToString();
            string sSdate = dtpDate.Text1.ToString();
            string sEdate = dtpDate.Text2.ToString();
            string sTitle = string.Empty;

            // The title combines the period and the customer name, and the detail window opens
            // modally with this screen's owner.
            sTitle = "[기간:" + sSdate + " ~ " + sEdate + "] [거래처명:" + sCName + "]";
            SaleTaxBatchDetailWindow dtl_wnd = new SaleTaxBatchDetailWindow();
            dtl_wnd.m_sCCode = sCCode;
            dtl_wnd.m_sOCode = sOCode;
            dtl_wnd.m_sSdate = sSdate;
            dtl_wnd.m_sEdate = sEdate;
            dtl_wnd.m_sTitle = sTitle;
            dtl_wnd.Owner = Owner;
            dtl_wnd.ShowDialog();
        }

        /// <summary>
        /// Requires DEL authority under this class's own name. It then needs a queried m_dtTable
        /// and at least one row selected in dataGrid1, not dataGrid1_Select, before UnPrnTaxNO runs
        /// under a wait cursor.
        /// </summary>
        private void btnDel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // 권한 체크
            if (!GVar.Auth.CheckAuth(GetType().Name, J3Main.DbObject.AuthorityType.DEL, false, true, true)) return;

            if (m_dtTable == null) return; // 조회를 한번도 하지 않은 경우
            if (dataGrid1.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str05667); // 선택된 자료가 없습니다.
                return;
            }

            this.Cursor = System.Windows.Input.Cursors.Wait;
            UnPrnTaxNO();
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Returns true as soon as any row selected in dataGrid1 has a non-empty etax_srvc_no, and
        /// false when none do or nothing is selected.
        /// </summary>
        private bool ChkTaxYn()
        {
            bool bChk = false;
            foreach (var dr in dataGrid1.SelectedItems)
            {
                if (((DataRowView)dr).Row["etax_srvc_no"].ToString() != string.Empty)
                {
                    bChk = true;
                    break;
                }
            }
            return bChk;
        }
    }
}

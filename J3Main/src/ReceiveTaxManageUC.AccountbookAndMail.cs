/*
 * Handles the accounting and print steps that follow issuing sales tax invoices, plus a few screen
 * handlers. GetETaxStartSerial finds the office, customer and year for a grid row or for a saved
 * master. It then writes the next tax serial, book number and issue number into the shared fields
 * m_sTaxSn, m_sBookNo and m_sIsueNo. InsertAccountbook_Mast and IssueStateUpdate both read the
 * master index list in m_sPrnno. For each index, InsertAccountbook_Det builds a balanced voucher
 * and stores its index on sale_tax_m. The remaining members save screen settings, pad text to a
 * byte width, total the selected amounts and open the e-tax print preview.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Printing;
using MjLib;
using MjLib.DB;
using J3Main.DbObject;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// ReceiveTaxManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ReceiveTaxManageUC : MdiChildCommon
    {
        /// <summary>
        /// Null becomes an empty string. Backslashes are doubled before single quotes, so "O'K\"
        /// becomes "O''K\\" inside a quoted SQL literal.
        /// </summary>
        private static string EscapeSql(string _sValue)
        {
            if (_sValue == null)
            {
                return string.Empty;
            }
            return _sValue.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Returns nothing; the results are left in m_sTaxSn, m_sBookNo and m_sIsueNo, and
        /// m_sOcode_Hide and m_sCcode_Hide for unsaved rows.
        /// </summary>
        private void GetETaxStartSerial(DataRow _dRow)
        {
            string strSql;
            int iOCode;
            string sWriteDate;
            string sLastBookNo;

            string sRowMIdx = _dRow["midx"].ToString();

            DataTable dt;
            // An empty midx means the row has no saved master, so the office and customer are
            // looked up by their registration numbers.
            if (sRowMIdx == "")
            {
                string sComp_sn = _dRow["o_comp_sn"].ToString();

                string sCust_comp_sn = _dRow["c_comp_sn"].ToString();

                // Cleared first so that an early return leaves these codes empty and never holds
                // codes from a previous row.
                m_sOcode_Hide = string.Empty;
                m_sCcode_Hide = string.Empty;

                // Ten digits are reshaped as 3-2-5 to match the stored form, e.g. "1234567890"
                // becomes "123-45-67890". Any other length is searched as it stands.
                if(sComp_sn.Length == 10)
                {
                    sComp_sn = sComp_sn.Substring(0, 3) + "-" + sComp_sn.Substring(3, 2) + "-" + sComp_sn.Substring(5, 5);
                }

                strSql = "";
                strSql = "select code from offices as a where a.comp_sn = '" + EscapeSql(sComp_sn) + "' and a.hidden = 0";
                dt = GVar.Db.GetDataTable(strSql);
                if (dt.Rows.Count == 0)
                {
                    MessageBox.Show(Properties.Resources.Str06164, Properties.Resources.Str01055);
                    // This return comes before the serial fields are reset below, so m_sTaxSn,
                    // m_sBookNo and m_sIsueNo keep their earlier values.
                    return;
                }

                m_sOcode_Hide = dt.Rows[0]["code"].ToString();
                // int.Parse throws if the office code is not an integer.
                iOCode = int.Parse(m_sOcode_Hide);


                if(sCust_comp_sn.Length == 10)
                {
                    sCust_comp_sn = sCust_comp_sn.Substring(0, 3) + "-" + sCust_comp_sn.Substring(3, 2) + "-" + sCust_comp_sn.Substring(5, 5);
                }
                else if(sCust_comp_sn.Length == 13)
                {
                    // Thirteen digits are split 6-7, e.g. "1234561234567" becomes
                    // "123456-1234567".
                    sCust_comp_sn = sCust_comp_sn.Substring(0, 6) + "-" + sCust_comp_sn.Substring(6, 7);
                }

                strSql = "";
                strSql = "select code, comp_name from customers as a where a.comp_sn = '" + EscapeSql(sCust_comp_sn) + "' and a.hidden = 0 order by code";
                dt = GVar.Db.GetDataTable(strSql);
                if (dt.Rows.Count == 0)
                {
                    MessageBox.Show(String.Format(Properties.Resources.Str06163, sCust_comp_sn), Properties.Resources.Str01055);
                    return;
                }
                else if(dt.Rows.Count > 1)
                {
                    // With duplicates, the user is shown the lowest code (the query orders by
                    // code) and processing goes on with that first row.
                    MessageBox.Show(
                        String.Format(Properties.Resources.Str06129, sCust_comp_sn) + "\n\n[" + dt.Rows[0]["code"].ToString() +
                        "] " + dt.Rows[0]["comp_name"].ToString() + Properties.Resources.Str06131, Properties.Resources.Str01055);
                }

                m_sCcode_Hide = dt.Rows[0]["code"].ToString();

                // Takes the first four characters of the row's writedate text as the year used by
                // the serial filter.
                sWriteDate = _dRow["writedate"].ToString().Substring(0, 4);
            }
            else
            {
                strSql = "";
                // Parsing and re-printing midx means only a plain integer reaches the SQL;
                // non-numeric text throws here.
                strSql = "select ocode, date_format(writedate,'%Y') as writedate from sale_tax_m where midx = " + int.Parse(sRowMIdx).ToString();
                dt = GVar.Db.GetDataTable(strSql);
                if(dt.Rows.Count == 0)
                {
                    // If the master is gone, the login user's office and the current year are used
                    // instead.
                    iOCode = GVar.LoginUser.OfficeCode;
                    sWriteDate = System.DateTime.Now.ToString("yyyy");
                }
                else
                {
                    DataRow dmRow = dt.Rows[0];
                    iOCode = int.Parse(dmRow["ocode"].ToString());
                    sWriteDate = dmRow["writedate"].ToString();
                }
            }



            m_sTaxSn = string.Empty;
            m_sBookNo = string.Empty;
            m_sIsueNo = string.Empty;


            // This filter (office plus year prefix) is shared by all three code lookups below.
            strSql = " ocode = " + iOCode.ToString();
            strSql += " and writedate like '" + EscapeSql(sWriteDate) + "%'";  //년도



            m_sTaxSn = m_dbObject.GetNextCode(strSql, "taxsn", 6).ToString();

            sLastBookNo = m_dbObject.GetMaxCode(strSql, "bookno1", 3).ToString();

            // A maximum of 0 means no book exists yet for that office and year, so numbering
            // starts at book "001".
            if (int.Parse(sLastBookNo) == 0)
            {
                m_sBookNo = "001";
            }
            else
            {
                m_sBookNo = sLastBookNo;
            }


            // Narrows the filter to the current book, so the next issue number is counted inside
            // that book only.
            strSql = strSql + " and bookno1 = " + int.Parse(m_sBookNo).ToString();

            sLastBookNo = m_dbObject.GetNextCode(strSql, "bookno2", 3).ToString();

            // More than three digits means the book is full. For example, book "003" with next
            // issue "1000" moves to book "004", and the issue number restarts at "001".
            if (sLastBookNo.Length > 3)
            {
                m_sBookNo = (int.Parse(m_sBookNo) + 1).ToString().PadLeft(3, '0');
                sLastBookNo = "001";
            }

            m_sIsueNo = sLastBookNo;
        }




        /// <summary>
        /// Returns at once only when the setting reads exactly "False"; when the setting is
        /// missing, the default "True" lets posting go on.
        /// </summary>
        private void InsertAccountbook_Mast()
        {
            //회계자동연결 체크해제되어 있으면 바로 끝냄
            if (GVar.ConfigDB.GetValue("세금계산서회계자동생성(매출)", (true).ToString()) == (false).ToString())
            {
                return;
            }

            bool bExist;
            int i;
            int j;
            // Substring(1) drops the first character, so m_sPrnno is expected to start with a
            // comma, e.g. ",12,15". Distinct stops an index from being posted twice.
            string[] strarr = m_sPrnno.Substring(1).Split(',').Distinct().ToArray();

            string sSubject = string.Empty;
            if (GVar.License.IsAcntDbLicensed)
            {
                sSubject = Properties.Resources.Str06150; //세금계산서와 연결되어 있는 회계전표를 생성 중입니다.
            }
            else
            {
                sSubject = Properties.Resources.Str06151; //세금계산서 발행명세서에 회계전표처리 상태를 갱신 중입니다.
            }

            // The wait dialog stays up while every voucher is created and is closed after the
            // loops.
            WaitDialog dlg = new WaitDialog(Application.Current.MainWindow, sSubject);

            // An empty success list means every index in m_sPrnno is posted.
            if (m_sPrnno_Succ == "")
            {
                for (i = 0; i < strarr.Length; i++)
                {
                    InsertAccountbook_Det(int.Parse(strarr[i].ToString()));
                }
            }
            else
            {
                //발행 성공건에 대해서만 회계 테이블에 내용 생성
                string[] strarr_Succ = m_sPrnno_Succ.Substring(1).Split(',').Distinct().ToArray();

                // Otherwise only indexes found in both lists are posted. For example, ",3,5,7"
                // with a success list of ",5" posts only 5.
                for (i = 0; i < strarr.Length; i++)
                {
                    bExist = false;

                    for (j = 0; j < strarr_Succ.Length; j++)
                    {
                        if (strarr[i].ToString() == strarr_Succ[j].ToString())
                        {
                            bExist = true;
                            break;
                        }

                    }

                    if (bExist)
                    {
                        InsertAccountbook_Det(int.Parse(strarr[i].ToString()));
                    }

                }
            }
            dlg.Close();
        }
        

        /// <summary>
        /// Builds one voucher for one sales tax master and writes its index back to
        /// sale_tax_m.accountbook_code.
        /// </summary>
        private void InsertAccountbook_Det(int _iNidx)
        {
            string strSql = string.Empty;
            string strDebitAcntCode = string.Empty;

            strDebitAcntCode = "10800"; //외상매출금

            AccountBookCreate abCreate = new AccountBookCreate(GVar.Db);

            // All joins are inner. A master with no account_cust or customers row gives no rows,
            // so nothing is posted for it. The derived table t repeats that master's supply and
            // VAT totals on every detail line.
            strSql = "select m.midx, d.seq, m.ccode, c.code, d.pname, d.sup_amt, t.sumamt, t.sumvat, f.acnt_code_sale";
            strSql += " from ((((sale_tax_m as m ";
            strSql += " inner join sale_tax_d as d on m.midx = d.midx) ";
            strSql += " inner join ";
            strSql += " (select m.midx, sum(sup_amt) as sumamt, sum(vat) as sumvat from sale_tax_m as m ";
            strSql += " inner join sale_tax_d as d on m.midx = d.midx ";
            strSql = strSql + " where m.midx = " + _iNidx.ToString();
            strSql += " group by m.midx) as t on m.midx = t.midx) ";
            strSql += " inner join account_cust as c on c.ccode = m.ccode) ";
            strSql += " inner join customers AS f ON f.code = m.ccode)";
            strSql += " where";
            strSql = strSql + " m.midx = " + _iNidx.ToString();
            strSql += " order by d.seq";

            DataTable dt = GVar.Db.GetDataTable(strSql);

            // With no rows there is no voucher and no update, so accountbook_code stays as it was.
            if (dt.Rows.Count == 0)
            {
                return;
            }

            // The fixed default above is always replaced by the customer's sales account once rows
            // exist.
            strDebitAcntCode = dt.Rows[0]["acnt_code_sale"].ToString();
            //-------------
            //전표 Mast
            //-------------
            int midx = abCreate.CreateMaster(DateTime.Today, GVar.LoginUser.OfficeCode, DataInputPath.ACNT_AUTO_TAX_SALE, -1);
            //-------------
            //전표 Det
            //-------------
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dRow = dt.Rows[i];

                //차변
                if (i == 0)
                {
                    // The single debit is posted once, on the first line, for supply plus VAT. The
                    // (double) casts need these columns to arrive as double, or they throw
                    // InvalidCastException.
                    abCreate.AddDetail(AccountBookType.Debit, strDebitAcntCode,
                                        (double)dRow["sumamt"] + (double)dRow["sumvat"],//금액
                                        0,
                                        string.Empty,
                                        dRow["code"].ToString(),
                                        -1,
                                        m_iTaxclassification);
                }
                //대변
                abCreate.AddDetail(AccountBookType.Credit, "40100",
                                   (double)dRow["sup_amt"], //금액
                                   0,
                                   dRow["pname"].ToString(),
                                   dRow["code"].ToString(),
                                   -1,
                                   m_iTaxclassification);
                // VAT is credited once, after the last line, and only if it is non-zero. For
                // example, lines of 100 and 200 with VAT 30 give a debit of 330 and credits of
                // 100, 200 and 30, which balance.
                if (i == dt.Rows.Count - 1)
                {
                    if((double)dRow["sumvat"] != 0.0)
                    {
                        abCreate.AddDetail(AccountBookType.Credit, "25500",
                                       (double)dRow["sumvat"], //금액
                                       0,
                                       string.Empty,
                                       dRow["code"].ToString(),
                                       -1,
                                       m_iTaxclassification);
                    }
                }
            }

            // Links the master to the new voucher so later code can find it by accountbook_code.
            strSql = "update sale_tax_m set";
            strSql = strSql + " accountbook_code = " + midx.ToString();
            strSql += " where";
            strSql = strSql + " midx = " + _iNidx.ToString();

            GVar.Db.ExecuteNonQuery(strSql);
        }

        /// <summary>
        /// Passes on DeleteMaster's result: true when that call reports success, otherwise false.
        /// </summary>
        private bool DeleteAccountbook(int _iMstIdx)
        {
            AccountBookCreate abCreate = new AccountBookCreate(GVar.Db);
            if (abCreate.DeleteMaster(_iMstIdx))
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Both expander events save the new state under the same "expander1" key, so the form can
        /// reopen in its last state.
        /// </summary>
        private void expander1_Collapsed(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander1", this.expander1.IsExpanded.ToString());
        }

        private void expander1_Expanded(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander1", this.expander1.IsExpanded.ToString());
        }

        private void InitEtaxMail()
        {
            // Resets only the first three entries of each array, so both arrays need at least
            // three slots.
            for (int i = 0; i < 3; i++)
            {
                m_sEtaxMast[i] = "";
                m_sEtaxDet[i] = "";
            }
        }


        /// <summary>
        /// Pads or cuts text to a byte length under Encoding.Default, so a double-byte character
        /// takes two of the length positions.
        /// </summary>
        private string KorPad(string text, int length, bool isLeftPad)
        {
            if (length == 0)
            {
                return "";
            }

            //text 가 null 일때 공백 return
            byte[] arrBytes;

            // The buffer is filled with space bytes first, so any unused positions come out as
            // padding.
            byte[] retBytes = new byte[length];

            for (int i = 0; i < retBytes.Length; i++)
                retBytes[i] = Encoding.Default.GetBytes(" ")[0];

            
            if (text == null)
            {
                return Encoding.Default.GetString(retBytes, 0, retBytes.Length);
            }

            try
            {
                arrBytes = Encoding.Default.GetBytes(text);    //자동완성으로 Encoding.UTF8을 입력할때 2byte이상의 문자 사용시 짤림
            }
            catch (System.Exception)
            {
                // Text that cannot be encoded gives an empty string, not a padded one.
                return "";
            }

            // If the text fits, left padding right-aligns it; otherwise it is left-aligned. For
            // example, "AB" with length 5 and left padding gives "   AB". When the text is cut, it
            // is always kept from the left.
            if (arrBytes.Length <= length)
            {
                if (isLeftPad)
                {
                    System.Array.Copy(arrBytes, 0, retBytes, length - arrBytes.Length, arrBytes.Length);
                }
                else
                {
                    System.Array.Copy(arrBytes, 0, retBytes, 0, arrBytes.Length);
                }
            }
            else
            {
                //짝수 = 한글, 홀수 = 자리수 + 1
                int iKorCount = 0;
                // Counts high-bit bytes backward from the last kept byte until an ASCII byte is
                // found.
                for (int i = length - 1; i >= 0; i--)
                {
                    if ((arrBytes[i] & 0x80) == 0)
                    {
                        break; // 한글이아님 = 영문
                    }
                    iKorCount = iKorCount + 1;   //한글자리수계산
                }

                // An odd count means the cut splits a double-byte character. That half byte
                // becomes a space: from bytes a1 a2 b1 b2 cut to 3, b1 is replaced and the result
                // is the first character plus a space.
                if ((iKorCount % 2) == 1)
                {
                    arrBytes[length - 1] = Encoding.Default.GetBytes(" ")[0]; // 홀수이면 공백
                }

                System.Array.Copy(arrBytes, 0, retBytes, 0, length);
            }
            //잘라서 String으로 다시 합침.. 한글의 반자리는 ?로 치환 되버림..
            try
            {
                return Encoding.Default.GetString(retBytes, 0, retBytes.Length);
            }
            catch (System.Exception)
            {
                return "";
            }
        }


        private void cmbPublishType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changes with no removed item, such as the first selection, are ignored, so the
            // setting is not saved and no query is run.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            m_cfgForm.SetValue("발행구분", this.cmbPublishType.SelectedIndex.ToString());

            // Raising Click reruns the query with the new issue type.
            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void dataGrid1_Select_SelectionChanged(object sender, DevExpress.Xpf.Grid.GridSelectionChangedEventArgs e)
        {
            SelectSumView();
        }

        private void SelectSumView()
        {
            double dSup = 0.0;
            double dVat = 0.0;
            double dTotal = 0.0;

            // When m_bSelectSumViewYn is false or nothing is selected, all three boxes show 0.
            if (m_bSelectSumViewYn && dataGrid1_Select.SelectedItems.Count > 0)
            {
                foreach (DataRowView drv in dataGrid1_Select.SelectedItems)
                {
                    dSup += Convert.ToDouble(drv.Row["sup_amt"]);
                    dVat += Convert.ToDouble(drv.Row["vat"]);
                    dTotal += Convert.ToDouble(drv.Row["tot_amt"]);
                }
            }

            // The format adds group separators and up to five decimals, e.g. 1234.5 shows as
            // "1,234.5".
            this.txt_Sup.Text = string.Format("{0:#,##0.#####}", dSup);
            this.txt_Vat.Text = string.Format("{0:#,##0.#####}", dVat);
            this.txt_Total.Text = string.Format("{0:#,##0.#####}", dTotal);
        }

        /// <summary>
        /// 전자세금계산서 미리보기
        /// </summary>
        /// <returns></returns>
        private bool EtaxPreView()
        {
            // Returns true only when a preview dialog returns true.
            bool bRtn = false;

            string strDefaultPrinter = string.Empty;

            PrintPreviewWindow prvWnd = new PrintPreviewWindow(true);
            prvWnd.Owner = this.Owner;
            prvWnd.m_bEtaxPreviewYn = true;


            // The system default printer is read only when GMod.DrivePrintYn allows it; otherwise
            // the fallback printer name is empty.
            if (GMod.DrivePrintYn())
            {
                strDefaultPrinter = new LocalPrintServer().DefaultPrintQueue?.FullName ?? string.Empty;
            }

            // A saved e-tax printer takes priority over the default printer.
            if (J3Main.Properties.Settings.Default.Printer_ETax == "")
            {
                prvWnd.m_PrintName = strDefaultPrinter;
            }
            else
            {
                prvWnd.m_PrintName = J3Main.Properties.Settings.Default.Printer_ETax;
            }

            // SetPrnSetting runs before m_bchkSkipPreview is copied into the preview window.
            SetPrnSetting();

            prvWnd.m_bPreviewSkip = m_bchkSkipPreview;

            // The two radio checks are separate ifs. If neither is checked, no dialog opens and
            // false is returned.
            if (rdoRePrn_Take.IsChecked == true)//영수용
            {
                this.Cursor = Cursors.Wait;
                RePrint(prvWnd);
                this.Cursor = Cursors.Arrow;

                if (prvWnd.ShowDialog() == true)
                {
                    bRtn = true;
                }
            }

            if (rdoRePrn_Stand.IsChecked == true) //청구용
            {
                this.Cursor = Cursors.Wait;
                Print(prvWnd);
                this.Cursor = Cursors.Arrow;

                if (prvWnd.ShowDialog() == true)
                {
                    bRtn = true;
                }
            }
            return bRtn;
        }

        private void btnSendEmail_Click(object sender, RoutedEventArgs e)
        {
            // The method shows a message and returns without sending anything.
            MessageBox.Show("현재 사용할 수 없는 기능입니다.", Properties.Resources.Str01055); return;
        }

        private void chkHideGroup_Click(object sender, RoutedEventArgs e)
        {
            // Saves the hide-subtotal choice, then requeries so the grid uses it.
            m_cfgForm.SetValue("입금세금계산서_조회시소계숨김", this.chkHideGroup.IsChecked.ToString());
            
            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }


        /// <summary>
        /// Marks every master in m_sPrnno as issued, each with its own update.
        /// </summary>
        private bool IssueStateUpdate()
        {
            string[] arrMidx = m_sPrnno.Substring(1).Split(',').Distinct().ToArray();
            for (int i = 0; i < arrMidx.Length;i++)
            {
                string strSql = string.Empty;
                strSql = " update sale_tax_m set ";
                strSql += " issue_state = 1";
                strSql += " where ";
                strSql = strSql + " midx = " + arrMidx[i].ToString();

                // The first negative result stops the loop and returns false. Updates already run
                // stay applied.
                if(GVar.Db.ExecuteNonQuery(strSql) < 0)
                {
                    return false;
                }
            }

            return true;
        }

        private bool IsSingleCust(MjDataGrid _dataGrid)
        {
            bool bSame = true;
            string strCcode = string.Empty;

            // When a customer is chosen in fbCustomers, the result is true without looking at the
            // grid.
            if ((fbCustomers.Code != "") && (fbCustomers.Code != null))
            {
                strCcode = fbCustomers.Code;
                bSame = true;
            }
            else
            {
                // With no grid or no selected rows, the result is false.
                if (_dataGrid == null || _dataGrid.SelectedItems.Count == 0)
                {
                    return false;
                }

                foreach (DataRowView drv in _dataGrid.SelectedItems)
                {
                    // The first non-empty code becomes the reference value. Rows with an empty
                    // code are skipped until one is found, and any later row with a different code
                    // returns false.
                    if (string.IsNullOrEmpty(strCcode))
                    {
                        strCcode = drv["code"].ToString();
                    }
                    else if (strCcode != drv["code"].ToString())
                    {
                        bSame = false;
                        return false;
                    }
                }
            }

            return bSame;
        }
    }
}

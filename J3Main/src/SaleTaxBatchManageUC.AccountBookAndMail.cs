/*
 * Turns the tax invoices chosen on this batch screen into sales journal entries, reserves invoice,
 * book and issue numbers, and supports the paper-invoice email, print preview, issue-state and
 * filter handlers. InsertAccountbook_Mast reads the comma-prefixed invoice list in m_sPrnno,
 * optionally narrowed by m_sPrnno_Succ, and calls InsertAccountbook_Det for each invoice.
 * InsertAccountbook_Det uses GetSaleAccountbookYn to subtract amounts already posted from linked
 * sale lines, then UpdateAcntStat_BaseTax marks those sale headers as posted. GetETaxStartSerial
 * fills the shared fields m_sTaxSn, m_sBookNo, m_sIsueNo and the hidden office/customer codes for
 * later issuing. Combo and check handlers save their choice in m_cfgForm and rerun the query.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using System.Printing;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.Modules;


namespace J3Main
{
    /// <summary>
    /// 일괄 처리 (세금계산서) 매입매출관리 (출력/이메일)
    /// </summary>
    public partial class SaleTaxBatchManageUC : MdiChildCommon
    {
        #region MdiChildCommon
        /// <summary>
        /// An empty midx means the row has no sale_tax_m record yet, so the office and customer are
        /// looked up by business number and the year comes from the row's writedate. Otherwise
        /// ocode and year are read from the stored invoice. On a failed lookup it shows a message
        /// and returns early, leaving m_sTaxSn, m_sBookNo and m_sIsueNo as they were.
        /// </summary>
        void GetETaxStartSerial(DataRow _dRow)
        {
            // 계산서번호 / 책번호 / 일련번호
            //  회계자동생성 된 내역은 다시 불러와 처리를 한다.
            string sMidx = _dRow["midx"].ToString();
            string sQry;
            string sYear;
            int iCode;
            DataTable dtTemp;
            if (sMidx == "")
            {
                string sOcomp_sn = _dRow["o_comp_sn"].ToString();
                string sCcomp_sn = _dRow["c_comp_sn"].ToString();

                // The hidden codes are cleared first, so an early return leaves them empty rather
                // than pointing at a previous row.
                m_sOcode_Hide = string.Empty;
                m_sCcode_Hide = string.Empty;

                if (sOcomp_sn.Length == 10)
                {
                    // A 10-digit number is stored in 3-2-5 form, e.g. 1234567890 becomes
                    // 123-45-67890, so it must be reformatted to match offices.comp_sn.
                    sOcomp_sn = sOcomp_sn.Substring(0, 3) + "-" + sOcomp_sn.Substring(3, 2) + "-" + sOcomp_sn.Substring(5, 5);
                }

                // 발행자 숨김으로 보이게 처리한다.
                sQry = "";
                // Backslashes and single quotes are doubled so the value stays inside the SQL
                // string literal, and only rows with hidden = 0 are matched.
                sQry = "select code from offices as a where a.comp_sn = '" + sOcomp_sn.Replace("\\", "\\\\").Replace("'", "''") + "' and a.hidden = 0";
                dtTemp = GVar.Db.GetDataTable(sQry);
                if (dtTemp.Rows.Count == 0)
                {
                    MessageBox.Show(Properties.Resources.Str06164, Properties.Resources.Str01055);
                    return;
                }

                m_sOcode_Hide = dtTemp.Rows[0]["code"].ToString();
                // Throws if the office code is not numeric; iCode scopes the serial lookups below
                // to this office.
                iCode = int.Parse(m_sOcode_Hide);

                if (sCcomp_sn.Length == 10)
                {
                    sCcomp_sn = sCcomp_sn.Substring(0, 3) + "-" + sCcomp_sn.Substring(3, 2) + "-" + sCcomp_sn.Substring(5, 5);
                }
                else if (sCcomp_sn.Length == 13)
                {
                    // A 13-digit number is split 6-7 and any other length is searched unchanged.
                    sCcomp_sn = sCcomp_sn.Substring(0, 6) + "-" + sCcomp_sn.Substring(6, 7);
                }

                sQry = "";
                sQry = "select code, comp_name from customers as a where a.comp_sn = '" + sCcomp_sn.Replace("\\", "\\\\").Replace("'", "''") + "' and a.hidden = 0 order by code";                
                dtTemp = GVar.Db.GetDataTable(sQry);
                if (dtTemp.Rows.Count == 0)
                {
                    MessageBox.Show(string.Format(Properties.Resources.Str06163, sCcomp_sn), Properties.Resources.Str01055);
                    return;
                }
                // With several matching customers the user is told, and the lowest code, first by
                // the order by, is used.
                if (dtTemp.Rows.Count > 1)
                {
                    string strMsg = string.Format(Properties.Resources.Str06129, sCcomp_sn) + "\n\n[" + dtTemp.Rows[0]["code"].ToString() + "] " + dtTemp.Rows[0]["comp_name"].ToString() + Properties.Resources.Str06131;
                    MessageBox.Show(strMsg, Properties.Resources.Str01055);
                }

                m_sCcode_Hide = dtTemp.Rows[0]["code"].ToString();

                // Assumes writedate starts with a four-digit year; a shorter value throws.
                sYear = _dRow["writedate"].ToString().Substring(0, 4);
            }
            else
            {
                sQry = "";
                sQry = "select ocode, date_format(writedate,'%Y') as writedate from sale_tax_m where midx = " + int.Parse(sMidx).ToString();
                dtTemp = GVar.Db.GetDataTable(sQry);
                if (dtTemp.Rows.Count == 0)
                {
                    // When the stored invoice is gone, the numbering falls back to the logged-in
                    // office and the current year.
                    iCode = GVar.LoginUser.OfficeCode;
                    sYear = DateTime.Now.ToString("yyyy");
                }
                else
                {
                    DataRow dRow = dtTemp.Rows[0];
                    iCode = int.Parse(dRow["ocode"].ToString());
                    sYear = dRow["writedate"].ToString();
                }
            }
            m_sTaxSn = string.Empty;
            m_sBookNo = string.Empty;
            m_sIsueNo = string.Empty;

            // Every serial below is counted within one office and one calendar year, matched by a
            // writedate prefix such as '2024%'.
            string sWhere = " ocode = " + iCode.ToString();
            sWhere += " and writedate like '" + sYear + "%'";

            m_sTaxSn = m_dbObject.GetNextCode(sWhere, "taxsn", 6).ToString();
            // A maximum of 0 means no book exists yet for this office and year, so numbering
            // starts at book 001.
            string sCode = m_dbObject.GetMaxCode(sWhere, "bookno1", 3).ToString();
            if (int.Parse(sCode) == 0)
            {
                m_sBookNo = "001";
            }
            else
            {
                m_sBookNo = sCode;
            }

            // The issue number is then the next bookno2 inside the chosen book.
            sWhere = sWhere + " and bookno1 = " + int.Parse(m_sBookNo).ToString();
            sCode = m_dbObject.GetNextCode(sWhere, "bookno2", 3).ToString();
            // A result longer than three digits means the book is full, so the book advances and
            // issuing restarts. For example, book 004 with next issue 1000 gives book 005 and
            // issue 001.
            if (sCode.Length > 3)
            {
                m_sBookNo = (int.Parse(m_sBookNo) + 1).ToString().PadLeft(3, '0');
                sCode = "001";
            }
            m_sIsueNo = sCode;
        }

        /// <summary>
        /// 세금계산서와 계정계 연결 (+생성)
        /// 1. 매출 회계자동생성 true --> 0 or 2만 세금신고 처리(전자세금계산서)
        /// 2. 1번 제외는 ACNT_CODE_SALE = 40100;  // 매출액
        /// 3. 세금계산서 금액만큼 생성한다. (2 에 대해서 - 차감 처리)               
        /// </summary>               
        void InsertAccountbook_Mast()
        {
            // Posting is skipped entirely when the configuration value is set to False; a missing
            // value defaults to True.
            if (GVar.ConfigDB.GetValue("세금계산서회계자동생성(매출)", bool.TrueString) == bool.FalseString) return;
            bool bChkYn;
            int i, y;

            // m_sPrnno must start with one separator character and must not be empty, or
            // Substring(1) throws. For example ",12,15,12" yields the distinct ids 12 and 15.
            string[] arrSplit = m_sPrnno.Substring(1).Split(',').Distinct().ToArray();
            string sMsg = string.Empty;
            if (GVar.License.IsAcntDbLicensed)
            {
                sMsg = Properties.Resources.Str06150;
            }
            else
            {
                sMsg = Properties.Resources.Str06151;
            }
            // The message depends on the accounting-DB license. The dialog is closed only after
            // the loop finishes.
            var waitFrom = new WaitDialog(Application.Current.MainWindow, sMsg);

            if (m_sPrnno_Succ == "")
            {
                for (i = 0; i < arrSplit.Length; i++)
                {
                    // With no success list, every selected invoice is posted.
                    InsertAccountbook_Det(int.Parse(arrSplit[i].ToString()), false);
                }
            }
            else
            {
                // With a success list, only invoices present in both lists are posted, e.g.
                // selected 12,15 and succeeded 15 posts 15 only.
                string[] arrSucc = m_sPrnno_Succ.Substring(1).Split(',').Distinct().ToArray();
                for (i = 0; i < arrSplit.Length; i++)
                {
                    bChkYn = false;
                    for (y = 0; y < arrSucc.Length; y++)
                    {
                        if (arrSplit[i].ToString() == arrSucc[y].ToString())
                        {
                            bChkYn = true;
                            break;
                        }
                    }

                    if (bChkYn == true)
                    {
                        InsertAccountbook_Det(int.Parse(arrSplit[i].ToString()), false);
                    }
                }
            }
            waitFrom.Close();
        }
        /// <summary>
        /// 세금계산서와 계정계 연결 (+생성)
        /// </summary>
        void InsertAccountbook_Det(int _iNidx, bool _bOption = false)
        {
            // Builds one journal entry for a tax invoice. The debit goes to the customer's
            // acnt_code_sale account for supply plus VAT, the credit to 40100 for supply and to
            // 25500 for nonzero VAT, and the new master index is stored in
            // sale_tax_m.accountbook_code. With _bOption true the linked-sale check and the
            // acnt_stat update are both skipped.
            string sqry = string.Empty;

            bool bYn = false;
            string sGubun = string.Empty;
            DateTime dt;
            DataTable dtTable;
            int iNidx;            

            DbObject.AccountBookCreate createAccount = new DbObject.AccountBookCreate(GVar.Db);
            DataTable dtMax;
            DataTable dtMin;
            double dlSumamt_m = 0;
            double dlSumvat_m = 0;
            double dlSumamt = 0;
            double dlSumvat = 0;

            if (_bOption)
            {
                bYn = false;
            }
            else
            {
                bYn = GetSaleAccountbookYn(_iNidx);
            }

            sqry = "SELECT a.writedate FROM sale_tax_m AS a WHERE a.midx = " + _iNidx.ToString();
            dtTable = GVar.Db.GetDataTable(sqry);
            // With no invoice row there is no date for the entry, so nothing is posted.
            if (dtTable == null)
            {
                return;
            }

            if (dtTable.Rows.Count == 0)
            {
                return;
            }

            dt = (DateTime)dtTable.Rows[0]["writedate"];

            string sRemarks = string.Empty;
            int iCount = 0;
            // The default remark is a resource text plus the invoice id and a closing bracket. It
            // is kept only if no item names are found below.
            sRemarks = Properties.Resources.Str05660 + _iNidx.ToString() + "]";
            DataTable dtRemarks;
            if (bYn)
            {                
                // Item names come from linked sale lines not yet posted (acnt_stat <> 2).
                sqry = "SELECT d.pname";
                sqry = sqry + " FROM sale_m AS m";
                sqry = sqry + " INNER JOIN sale_d AS d ON m.midx = d.midx";
                sqry = sqry + " WHERE d.taxno = " + _iNidx.ToString();
                sqry = sqry + " AND m.acnt_stat <> 2";
                sqry = sqry + " ORDER BY d.seq";
                dtRemarks = GVar.Db.GetDataTable(sqry);
                if (dtRemarks != null)
                {
                    iCount = dtRemarks.Rows.Count;
                    if (iCount > 0)
                    {
                        sRemarks = dtRemarks.Rows[0]["pname"].ToString();
                        if (iCount > 1)
                        {
                            // The remark shows the first item and the count of the rest, e.g.
                            // three lines give "pname 외 2건".
                            iCount--;
                            sRemarks = sRemarks + " 외 " + iCount.ToString() + "건";
                        }
                    }
                }

                // Totals of linked sale lines already posted (acnt_stat = 2) are read here so they
                // can be subtracted from the invoice totals; only the first grouped row is used.
                sqry = "SELECT a.midx, a.ccode, b.code, a.sumamt, a.sumvat";
                sqry = sqry + " FROM";
                sqry = sqry + " (SELECT d.taxno AS midx, m.ccode, SUM(d.sup_amt) AS sumamt, SUM(d.vat) AS sumvat";
                sqry = sqry + " FROM sale_m AS m";
                sqry = sqry + " INNER JOIN sale_d AS d ON m.midx = d.midx";
                sqry = sqry + " WHERE d.taxno = " + _iNidx.ToString();
                sqry = sqry + " AND m.acnt_stat = 2";
                sqry = sqry + " GROUP BY d.taxno, m.ccode) as a";
                sqry = sqry + " INNER JOIN account_cust AS b ON a.ccode = b.ccode";
                dtMax = GVar.Db.GetDataTable(sqry);
                if (dtMax != null)
                {
                    if (dtMax.Rows.Count > 0)
                    {
                        dlSumamt = (double)dtMax.Rows[0]["sumamt"];
                        dlSumvat = (double)dtMax.Rows[0]["sumvat"];
                    }
                }
            }
            else
            {
                sqry = "SELECT d.pname";
                sqry = sqry + " FROM sale_tax_m AS m";
                sqry = sqry + " INNER JOIN sale_tax_d AS d ON m.midx = d.midx";
                sqry = sqry + " WHERE";
                sqry = sqry + " m.midx = " + _iNidx.ToString();
                sqry = sqry + " ORDER BY d.seq";
                dtRemarks = GVar.Db.GetDataTable(sqry);
                if (dtRemarks != null)
                {
                    iCount = dtRemarks.Rows.Count;
                    if (iCount > 0)
                    {
                        sRemarks = dtRemarks.Rows[0]["pname"].ToString();
                        if (iCount > 1)
                        {
                            iCount--;
                            sRemarks = sRemarks + " 외 " + iCount.ToString() +"건";
                        }
                    }
                }
            }            

            sGubun = "10800";
            // The invoice totals come from sale_tax_m/sale_tax_d. The inner joins mean a customer
            // without account_cust and customers rows gives no result, and so no entry.
            sqry = "SELECT a.midx, a.ccode, b.code, a.sumamt, a.sumvat, c.acnt_code_sale";
            sqry = sqry + " FROM";
            sqry = sqry + " (((SELECT m.midx, m.ccode, SUM(sup_amt) AS sumamt, SUM(vat) AS sumvat";
            sqry = sqry + " FROM sale_tax_m AS m";
            sqry = sqry + " INNER JOIN sale_tax_d AS d ON m.midx = d.midx";
            sqry = sqry + " WHERE m.midx = " + _iNidx.ToString();
            sqry = sqry + " GROUP BY m.midx, m.ccode) AS a";
            sqry = sqry + " INNER JOIN account_cust AS b ON a.ccode = b.ccode)";
            sqry = sqry + " INNER JOIN customers AS c ON a.ccode = c.code)";
            
            dtMin = GVar.Db.GetDataTable(sqry);
            if (dtMin == null)
            {
                return;
            }

            if (dtMin.Rows.Count == 0)
            {
                return;
            }

            dlSumamt_m = (double)dtMin.Rows[0]["sumamt"];
            dlSumvat_m = (double)dtMin.Rows[0]["sumvat"];

            // Only the unposted part is journalled. For example, invoice 100,000 + 10,000 with
            // posted sales of 60,000 + 6,000 leaves 40,000 + 4,000.
            dlSumamt_m = dlSumamt_m - dlSumamt;
            dlSumvat_m = dlSumvat_m - dlSumvat;

            if (bYn)
            {
                // When linked sales already cover the whole invoice, no entry is created. Without
                // linked sales a zero invoice is still posted.
                if (dlSumamt_m + dlSumvat_m == 0)
                {
                    return;
                }
            }

            // The debit account is taken from the customer record and replaces the value assigned
            // earlier.
            sGubun = dtMin.Rows[0]["acnt_code_sale"].ToString();

            // The entry is dated with the invoice writedate and filed under the logged-in office
            // with the automatic sale tax input path.
            iNidx = createAccount.CreateMaster(dt, GVar.LoginUser.OfficeCode, DataInputPath.ACNT_AUTO_TAX_SALE, -1, "");
            createAccount.AddDetail(AccountBookType.Debit, sGubun, (dlSumamt_m + dlSumvat_m), 0, sRemarks, dtMin.Rows[0]["code"].ToString(), -1, 0);
            createAccount.AddDetail(AccountBookType.Credit, "40100", dlSumamt_m, 0, sRemarks, dtMin.Rows[0]["code"].ToString(), -1, 0);
            // A VAT credit line is added only for nonzero VAT, so zero-rated invoices get just two
            // lines.
            if (dlSumvat_m != 0)
            {
                createAccount.AddDetail(AccountBookType.Credit, "25500", dlSumvat_m, 0, sRemarks, dtMin.Rows[0]["code"].ToString(), -1, 0);
            }

            sqry = "update sale_tax_m set";
            sqry = sqry + " accountbook_code = " + iNidx.ToString();
            sqry = sqry + " where";
            sqry = sqry + " midx = " + _iNidx.ToString();
            GVar.Db.ExecuteNonQuery(sqry);

            if (!_bOption)
            {
                // Runs after the link is saved and marks the linked unposted sale headers.
                UpdateAcntStat_BaseTax(_iNidx);
            }            
        }

        /// <summary>
        /// Returns true when at least one sale line linked to this invoice belongs to a header with
        /// acnt_stat = 2. A null or unexpected result counts as false.
        /// </summary>
        bool GetSaleAccountbookYn(int _iNidx)
        {
            string sqry = string.Empty;
            DataTable dtTable = null;

            sqry = "";
            sqry += "SELECT COUNT(*) AS cnt";
            sqry += " FROM sale_m AS m";
            sqry += " INNER JOIN sale_d AS d ON m.midx = d.midx";
            sqry += " WHERE";
            sqry += " d.taxno = " + _iNidx.ToString();
            sqry += " AND m.acnt_stat = 2";
            dtTable = GVar.Db.GetDataTable(sqry);
            if (dtTable == null)
            {
                return false;
            }

            if (dtTable.Rows.Count == 1)
            {
                if (int.Parse(dtTable.Rows[0]["cnt"].ToString()) > 0)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Sets acnt_stat from 0 to 1 on each sale header with a line linked to the invoice. GROUP
        /// BY gives one update per header even when it has several linked lines.
        /// </summary>
        void UpdateAcntStat_BaseTax(int _iNidx)
        {
            string sqry = string.Empty;
            DataTable dtTable = null;

            sqry = "";
            sqry += "SELECT m.midx";
            sqry += " FROM sale_m AS m";
            sqry += " INNER JOIN sale_d AS d ON m.midx = d.midx";
            sqry += " WHERE";
            sqry += " d.taxno = " + _iNidx.ToString();
            sqry += " AND m.acnt_stat = 0";
            sqry += " GROUP BY m.midx";
            dtTable = GVar.Db.GetDataTable(sqry);
            if (dtTable == null)
            {
                return;
            }
            if (dtTable.Rows.Count > 0)
            {
                for (int i = 0; i < dtTable.Rows.Count; i++)
                {
                    DataRow drRow = dtTable.Rows[i];

                    sqry = "";
                    sqry += "UPDATE sale_m SET";
                    sqry += " acnt_stat = 1";
                    sqry += " WHERE";
                    sqry += " midx = " + drRow["midx"]?.ToString();
                    GVar.Db.ExecuteNonQuery(sqry);
                }
            }
        }

        /// <summary>
        /// Removes an account book master through AccountBookCreate and returns the result of
        /// DeleteMaster.
        /// </summary>
        bool DeleteAccountbook(int _iMstIdx)
        {
            DbObject.AccountBookCreate createAccount = new DbObject.AccountBookCreate(GVar.Db);

            if (createAccount.DeleteMaster(_iMstIdx))
            {
                return true;
            }
            return false;
        }

        private void expander1_Collapsed(object sender, RoutedEventArgs e)
        {
            // Both expander events store the current IsExpanded value, so the saved state always
            // matches the control.
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
        }

        private void expander1_Expanded(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
        }
        #endregion

        #region E-MAIL 변수
        /// <summary>
        /// Clears the first three slots of the e-mail master and detail arrays; both arrays must
        /// hold at least three elements.
        /// </summary>
        private void InitEtaxMail()
        {
            for (int i = 0; i < 3; i++)
            {
                m_sEtaxMast[i] = "";
                m_sEtaxDet[i] = "";
            }
        }
        #endregion

        #region COMMBOBOX 이벤트
        private void cmbCardType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A change with no removed item, such as the first selection, is ignored, so it
            // neither saves nor requeries.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            m_cfgForm.SetValue("결제구분", cmbCardType.SelectedIndex.ToString());

            // Raising Click on btnQuery reruns the search with the new filter.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbPublishType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            m_cfgForm.SetValue("발행구분", cmbPublishType.SelectedIndex.ToString());

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbAcntType_Take_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            m_cfgForm.SetValue("회계반영여부_내역", cmbAcntType_Take.SelectedIndex.ToString());

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbOrderType_p_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            m_cfgForm.SetValue("정렬구분_P", cmbOrderType_p.SelectedIndex.ToString());

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbOrderIng_p_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            m_cfgForm.SetValue("정렬차순_P", cmbOrderIng_p.SelectedIndex.ToString());

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbTaxptype_Take_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            m_cfgForm.SetValue("계산서형태_내역", cmbTaxptype_Take.SelectedIndex.ToString());

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
        #endregion

        #region 기타
        private string KorPad(string text, int length, bool isLeftPad)
        {
            // Pads or cuts text to a byte width in Encoding.Default rather than a character count.
            // A length of 0 gives "" and a null text gives all spaces.
            if (length == 0) return "";

            byte[] bytesTemp;
            byte[] bytesChannel = new byte[length];

            for (int i = 0; i < bytesChannel.Length; i++)
            {
                bytesChannel[i] = Encoding.Default.GetBytes(" ")[0];
            }
            
            if (text == null)
            {
                return Encoding.Default.GetString(bytesChannel, 0, bytesChannel.Length);
            }

            try
            {
                bytesTemp = Encoding.Default.GetBytes(text);
            }
            catch (Exception)
            {
                return "";
            }

            if (bytesTemp.Length <= length)
            {
                if (isLeftPad)
                {
                    // A left pad right-aligns the bytes, e.g. "AB" at width 5 becomes "   AB".
                    Array.Copy(bytesTemp, 0, bytesChannel, length - bytesTemp.Length, bytesTemp.Length);
                }
                else
                {
                    Array.Copy(bytesTemp, 0, bytesChannel, 0, bytesTemp.Length);
                }
            }
            else
            {
                // Counts the high-bit bytes just before the cut. In a double-byte code page where
                // both bytes of a character have the high bit set, an odd count means the cut
                // splits a character.
                int count485Char = 0;
                for (int i = length - 1; i >= 0; i--)
                {
                    if ((bytesTemp[i] & 0x80) == 0) break; // ASCII
                    count485Char++;
                }

                // Example at width 5: "AB가나" is A B h1 t1 h2 t2. Bytes 4, 3 and 2 are high, so the
                // count is 3 (odd), and byte 4 becomes a space, giving "AB가 ".
                if (count485Char % 2 == 1) bytesTemp[length - 1] = Encoding.Default.GetBytes(" ")[0];

                Array.Copy(bytesTemp, 0, bytesChannel, 0, length);
            }

            try
            {
                return Encoding.Default.GetString(bytesChannel, 0, bytesChannel.Length);
            }
            catch (Exception)
            {
                return "";
            }
        }

        private void dataGrid1_Select_SelectionChanged(object sender, DevExpress.Xpf.Grid.GridSelectionChangedEventArgs e)
        {
            SelectSumView();
        }

        private void SelectSumView()
        {
            double sup_amt = 0;
            double vat = 0;
            double tot_amt = 0;
            // Totals are shown only while m_bSelectSumViewYn is set and rows are selected;
            // otherwise every field shows 0.
            if (m_bSelectSumViewYn && dataGrid1_Select.SelectedItems.Count > 0)
            {
                foreach (DataRowView drv in dataGrid1_Select.SelectedItems)
                {
                    sup_amt += Convert.ToDouble(drv.Row["n_sup_amt"]);
                    vat += Convert.ToDouble(drv.Row["n_vat"]);
                    tot_amt += Convert.ToDouble(drv.Row["n_tot_amt"]);
                }
            }
            // The format groups thousands and shows up to five decimals, e.g. 1234567.5 becomes
            // "1,234,567.5" and 0 becomes "0".
            txt_Sup.Text = string.Format("{0:#,##0.#####}", sup_amt);
            txt_Vat.Text = string.Format("{0:#,##0.#####}", vat);
            txt_Total.Text = string.Format("{0:#,##0.#####}", tot_amt);
        }
        private void chkNoCompNo_Click(object sender, RoutedEventArgs e)
        {
            // The checkbox state is saved and the query reruns immediately, like the combo
            // handlers.
            m_cfgForm.SetValue("chkNoCompNo", chkNoCompNo.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void chkNoMinus_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkNoMinus", chkNoMinus.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void chkNoZero_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkNoZero", chkNoZero.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void chkNoDCYn_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkNoDCYn", chkNoDCYn.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
        #endregion

        /// <summary>
        /// Asks the user to confirm sending a paper invoice by e-mail, then makes sure the issuing
        /// company in m_dtTable_From row 0 is a verified member. An unjoined company gets the join
        /// window and a joined one gets the login window. It returns false on refusal, cancel or a
        /// failed recheck.
        /// </summary>
        bool EMailTax_ST1_Main()
        {
            // 이메일로 계산서 전송하시겠습니까?
            if (MessageBoxResult.No == MessageBox.Show("거래처 e메일로 [종이계산서]를 전송하시겠습니까?\r\n\r\n" +
                                                               "※ e메일계산서는 국세청 전자세금계산서가 아닌 [종이계산서]입니다."
                                      , Properties.Resources.Str06027, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes))
            {
                return false;
            }

            // TASP 회원확인
            if (!EtaxDB.IsPassMember(m_dtTable_From.Rows[0]["comp_sn"].ToString()))
            {
                if (!EtaxDB.IsJoinedMember(Owner, m_dtTable_From.Rows[0]["comp_sn"].ToString()))
                {
                    var w = new ETaxJoinWindow { Owner = Owner };
                    w.Params(m_dtTable_From.Rows[0]["comp_sn"].ToString(),
                             m_dtTable_From.Rows[0]["comp_name"].ToString());
                    w.ShowDialog();

                    // Membership is checked again after the join window, because closing it does
                    // not mean joining succeeded.
                    if (!EtaxDB.IsPassMember(m_dtTable_From.Rows[0]["comp_sn"].ToString()))
                    {
                        return false;
                    }
                }
                else
                {
                    var w = new ETaxLoginWindow { Owner = Owner };
                    w.Params(m_dtTable_From.Rows[0]["comp_sn"].ToString(),
                             m_dtTable_From.Rows[0]["comp_name"].ToString());
                    // Cancelling the login window aborts the send.
                    if (w.ShowDialog() == false)
                    {
                        return false;
                    }

                    if (!EtaxDB.IsPassMember(m_dtTable_From.Rows[0]["comp_sn"].ToString()))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        bool EMailTax_ST3_Send()
        {
            return true;
        }

        bool EtaxPreView()
        {
            bool _TF = false;
            string sPrinter = string.Empty;
            PrintPreviewWindow win = new PrintPreviewWindow(true);
            win.Owner = Owner;

            win.m_bEtaxPreviewYn = true;

            // The Windows default queue is read only when DrivePrintYn allows it; otherwise
            // sPrinter stays empty.
            if (GMod.DrivePrintYn())
            {
                //  instance of another printer server 
                //  have to be created to determine default print queue
                LocalPrintServer ps = new LocalPrintServer();
                //  get default printer ...
                sPrinter = ps.DefaultPrintQueue?.FullName ?? string.Empty;
            }
            // A saved Printer_ETax setting overrides the default printer.
            if (Properties.Settings.Default.Printer_ETax == "")
            {
                win.m_PrintName = sPrinter;
            }
            else
            {
                win.m_PrintName = Properties.Settings.Default.Printer_ETax;
            }

            // Print settings are applied before m_bchkSkipPreview is copied into the preview
            // window.
            SetPrnSetting();

            win.m_bPreviewSkip = m_bchkSkipPreview;

            // The reprint radio fills the window from stored invoices and the standard radio fills
            // it from the current data. If neither is checked, no window is shown and false is
            // returned.
            if (rdoRePrn_Take.IsChecked == true)
            {
                this.Cursor = Cursors.Wait;
                RePrint(win, false);
                this.Cursor = Cursors.Arrow;
                if (win.ShowDialog() == true)
                {
                    _TF = true;
                }
            }

            if (rdoRePrn_Stand.IsChecked == true)
            {
                this.Cursor = Cursors.Wait;
                Print(win);
                this.Cursor = Cursors.Arrow;
                if (win.ShowDialog() == true)
                {
                    _TF = true;
                }
            }

            return _TF;
        }

        bool IssueStateUpdate()
        {
            // Sets issue_state = 1 on every distinct invoice in m_sPrnno. A negative result stops
            // the loop and returns false, and earlier updates stay in place.
            string[] arrSplit = m_sPrnno.Substring(1).Split(',').Distinct().ToArray();

            for (int i = 0; i < arrSplit.Length; i++)
            {
                string sqry = string.Empty;
                sqry = " update sale_tax_m set ";
                sqry = sqry + " issue_state = 1";
                sqry = sqry + " where ";
                sqry = sqry + " midx = " + arrSplit[i].ToString();
                if (GVar.Db.ExecuteNonQuery(sqry) < 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True when a customer is picked in fbCustomers, without looking at the grid. Otherwise
        /// every selected row must share one code, and no selection gives false.
        /// </summary>
        private bool IsSingleCust(MjDataGrid _dataGrid)
        {
            bool _TF = true;
            string strCode = string.Empty;
            if ((fbCustomers.Code != "") && (fbCustomers.Code != null))
            {
                strCode = fbCustomers.Code;
                _TF = true;
            }
            else
            {
                if (_dataGrid == null || _dataGrid.SelectedItems.Count == 0)
                {
                    return false;
                }

                foreach (DataRowView drv in _dataGrid.SelectedItems)
                {
                    // Rows are compared with the first nonempty code. For example, codes "", "A",
                    // "B" give false when "B" is reached.
                    if (string.IsNullOrEmpty(strCode))
                    {
                        strCode = drv["code"].ToString();
                    }
                    else if (strCode != drv["code"].ToString())
                    {
                        _TF = false;
                        return false;
                    }
                }
            }

            return _TF;
        }
    }
}

/*
 * Undoes issued sales tax invoices and prints or reprints them for the batch screen. UnPrnTaxNO
 * works from the selected grid rows and UnTempPrnTaxNO from the numbers held in m_sPrnno. Both
 * pass distinct invoice numbers in turn to DeleteTax and stop at the first failure. DeleteTax
 * removes the invoice detail and master rows, detaches the sale lines that pointed at the invoice,
 * and clears any linked account book entry. Print and RePrint set a page count on a
 * PrintPreviewWindow, then for each page call Print_SQL to load one invoice into m_dtTable_Print
 * before the drawing calls and DrawPage.
 */
using System;
using System.Linq;
using System.Data;
using System.IO.Packaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Xps.Packaging;
using System.Windows.Media.Animation;

using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Grid;

using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using J3Main.BaseClasses;

namespace J3Main
{
    /// <summary>
    /// SaleBatchManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleTaxBatchManageUC : MdiChildCommon
    {
        /// <summary>
        /// 세금계산서 전표 확정된 부분 전체(검색된 부분 전체)를 확정 취소한다.
        /// </summary>
        private void UnPrnTaxNO()
        {
            bool bSucc;
            int i;
            // The row count is taken once here and reused by the inner scan below, because rows
            // are removed from m_dtTable only after that scan has finished.
            int iCount = m_dtTable.Rows.Count;
            if (iCount == 0)
            {
                return;
            }
            //-------------------------------------------
            // 발급여부
            //-------------------------------------------
            if (ChkTaxYn())
            {
                // When ChkTaxYn reports true, the undo is refused before any confirmation or
                // database work takes place.
                MessageBox.Show(Properties.Resources.Str06082 + "\n\n" + Properties.Resources.Str06084, Properties.Resources.Str01055);
                return;
            }
            //---------------------------------------------------------
            // 조회된 내역중 관리선택이 체크된 행의 전부를 무효화합니다.
            //---------------------------------------------------------
            if (MessageBox.Show(Properties.Resources.Str05665, Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
            {
                return;
            }

            this.Cursor = Cursors.Wait;

            // bSucc becomes true only after a DeleteTax call succeeds. If no rows are selected, it
            // stays false and the failure message is shown at the end.
            bSucc = false;
            string sKeyList;
            string sPrnnoList;
            sKeyList = string.Empty;
            sPrnnoList = string.Empty;

            // The loop builds a comma list of the prnsn of every selected row, with no trailing
            // comma. For example, rows with prnsn 7, 7 and 9 give "7,7,9".
            int iSeq = 0;
            foreach (DataRowView dr in dataGrid1.SelectedItems)
            {
                iSeq++;
                if (iSeq == dataGrid1.SelectedItems.Count)
                {
                    sPrnnoList += string.Format("{0}", dr.Row["prnsn"].ToString());
                }
                else
                {
                    sPrnnoList += string.Format("{0},", dr.Row["prnsn"].ToString());
                }
            }

            if (sPrnnoList != string.Empty)
            {
                // Distinct collapses the repeated invoice numbers, so "7,7,9" becomes ["7","9"]
                // and each invoice is deleted only once.
                string[] sPrnnoArray = sPrnnoList.Split(',').Distinct().ToArray();

                ProgressDialog progress = new ProgressDialog();
                // The progress dialog counts one step per distinct invoice, not per selected row.
                progress.Show(this.Owner, Properties.Resources.Str06261, sPrnnoArray.Length);
                for (int j = 0; j < sPrnnoArray.Length; j++)
                {
                    progress.Increase();
                    // On the first failed delete, the loop stops. The mkeys already collected for
                    // earlier successful invoices are still removed from the table below.
                    if (!DeleteTax(int.Parse(sPrnnoArray[j].ToString())))
                    {
                        bSucc = false;
                        break;
                    }
                    bSucc = true;

                    for (i = 0; i < iCount; i++)
                    {
                        DataRow dr;

                        // The scan reads m_dtTable directly, so rows hidden by a grid filter or
                        // moved by a grid sort are still checked against the prnsn.
                        dr = m_dtTable.Rows[i];

                        // Every table row that carries this prnsn is collected, including rows
                        // that were not selected. This keeps the grid in step with the invoice
                        // that was deleted as a whole.
                        if (dr["prnsn"].ToString() == sPrnnoArray[j].ToString())
                        {
                            // Each key is written with a leading comma, so the list reads like
                            // ",21,22"; the first character is cut off later with Substring(1).
                            sKeyList += string.Format(",{0}", dr["mkey"].ToString());
                        }
                    }
                }
                // The progress dialog is also closed after the break, because break only leaves
                // the for loop.
                progress.Close();
            }

            string[] sKeyArray;

            if (sKeyList != string.Empty)
            {
                // Substring(1) drops the leading comma: ",21,22" becomes ["21","22"].
                sKeyArray = sKeyList.Substring(1).Split(',');

                for (i = 0; i < sKeyArray.Length; i++)
                {
                    // Rows are removed only after the scan, so the row indexes used above
                    // are not shifted while looping.
                    GVar.Db.DataRowDelete(m_dtTable, sKeyArray[i]);
                }
            }

            if (bSucc == true)
            {
                FloatMsg.Show(Properties.Resources.Str06086, this, false);
            }
            else
            {
                FloatMsg.Show(Properties.Resources.Str06085, this, false);
            }

            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Undoes the invoices whose numbers are held in m_sPrnno. On success it restores the
        /// selection grid from its backup table, or requeries when there is no backup.
        /// </summary>
        private void UnTempPrnTaxNO()
        {
            bool bSucc = false;

            this.Cursor = Cursors.Wait;

            if (m_sPrnno != string.Empty)
            {
                string[] sPrnnoArray;

                // m_sPrnno can start with a comma, so splitting ",12,15" yields an empty first
                // entry. That entry is skipped below instead of being parsed.
                sPrnnoArray = m_sPrnno.Split(',').Distinct().ToArray();

                for (int j = 0; j < sPrnnoArray.Length; j++)
                {
                    if (sPrnnoArray[j].ToString() != "")
                    {
                        // A failed delete stops the loop. Invoices deleted before that point stay
                        // deleted.
                        if (!DeleteTax(int.Parse(sPrnnoArray[j].ToString())))
                        {
                            bSucc = false;
                            break;
                        }
                        bSucc = true;
                    }

                }
            }

            if (bSucc == true)
            {
                // When a backup of the selection table exists, the grid is rebuilt from a copy of
                // it rather than by querying again.
                if (m_dtTable_Select_Back != null)
                {
                    if (m_dtTable_Select != null)
                    {
                        m_dtTable_Select = null;
                    }

                    // The ItemsSource is detached and the selection cleared before the table is
                    // swapped, so the grid does not keep the old rows or selection.
                    dataGrid1_Select.ItemsSource = null;
                    dataGrid1_Select.SelectedItems.Clear();

                    m_dtTable_Select = m_dtTable_Select_Back.Copy();
                    // A primary key on mkey is restored on the copy, so lookups by mkey work on
                    // the new table.
                    GVar.Db.CreateTablePrimaryKey(m_dtTable_Select, "mkey");
                    dataGrid1_Select.ItemsSource = m_dtTable_Select;

                    // The backup is cleared after use, so a later undo with no new backup falls
                    // through to the requery branch.
                    m_dtTable_Select_Back = null;
                }
                else
                {
                    // Raising the Click event on btnQuery reruns the screen's search through its
                    // normal button handler.
                    btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                }

            }
            else
            {
                FloatMsg.Show(Properties.Resources.Str06085, this, false);
            }

            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Deletes one sales tax invoice by its midx and returns false if the detail or master
        /// delete affects no rows. A failed DeleteAccountbook call only shows a message and does
        /// not change the result.
        /// </summary>
        private bool DeleteTax(int _iMidx)
        {
            string sQry = string.Empty;
            string accbook = string.Empty;

            //-------------------------------------------------
            // 2019. 책임: 매출전표에 할당되어 있는 세금계산서 내역 가져옴,
            //-------------------------------------------------
            sQry = "";
            // This query runs before the deletes. It records which sale_m masters have lines
            // linked to this invoice, and that list is needed later for the refresh and the
            // acnt_stat reset.
            sQry = "SELECT a.midx FROM sale_m AS a INNER JOIN sale_d AS b ON a.midx = b.midx";
            sQry += " WHERE";
            sQry += " b.taxno = " + _iMidx;
            sQry += " GROUP BY a.midx";
            DataTable dtSaleTax = GVar.Db.GetDataTable(sQry, true, false);

            bool bSucc = false;

            //-------------------------------------------------
            // 매입전표도 지우는 소스 추가
            //-------------------------------------------------
            sQry = "select accountbook_code from sale_tax_m where midx = " + _iMidx;
            // The account book code is read before sale_tax_m is deleted, because afterwards the
            // master row can no longer be read.
            accbook = GVar.Db.ExecuteScalar(sQry, false);

            sQry = string.Empty;
            sQry = "delete from sale_tax_d ";
            sQry += " where midx = " + _iMidx;
            // Detail rows are deleted before the master. An invoice with no detail rows returns
            // false here, and its master is left in place.
            if (GVar.Db.ExecuteNonQuery(sQry) <= 0)
            {
                return false;
            }
            bSucc = true;

            sQry = string.Empty;
            sQry = "delete from sale_tax_m ";
            sQry += " where midx = " + _iMidx;
            if (GVar.Db.ExecuteNonQuery(sQry) <= 0)
            {
                return false;
            }
            bSucc = true;

            //-----------------------------------------------------------
            // 표시될 세금계산서 정보를 다시 세팅 해준다.
            //-----------------------------------------------------------
            if (dtSaleTax != null && dtSaleTax.Rows.Count > 0)
            {
                //-------------------------------------------------
                // 2019. 책임: 매출전표 삭제시 - 부품 시트에서 해당 세금계산서 번호 지워지도록,
                //-------------------------------------------------
                sQry = string.Empty;
                // sale_d lines that pointed at the deleted invoice get a null taxno. Zero affected
                // rows counts as success here, unlike the deletes above, so only a negative result
                // fails.
                sQry = "update sale_d set taxno = null ";
                sQry += " where taxno = " + _iMidx;
                if (GVar.Db.ExecuteNonQuery(sQry) < 0)
                {
                    return false;
                }
                bSucc = true;
                //-------------------------------------------------

                //-------------------------------------------------
                // 매출전표 변경 타입 갱신
                //-------------------------------------------------
                SendDataChangedMsg();
            }
            else
            {
                // With no linked sale lines, nothing needs detaching, and the invoice delete alone
                // counts as success.
                bSucc = true;
            }

            //-------------------------------------------------

            if (accbook != string.Empty)
            {
                // ===================================
                // 어마란스 추가
                string slip_date = string.Empty;
                string slip_num = string.Empty;

                // For these two database users only, the account book row's deal date and transseq
                // are read before DeleteAccountbook runs, then passed to m_ModAmaranth10.TransDEL
                // afterwards.
                if (GVar.Db.DbUser == "demo_user_a" || GVar.Db.DbUser == "demo_user_b")
                {
                    sQry = string.Empty;
                    sQry = "SELECT * FROM accountbook_m WHERE midx=" + accbook;
                    DataRow drResult = GVar.Db.GetDataRow(sQry);

                    if (drResult != null)
                    {
                        // The deal date is formatted as yyyyMMdd; for example, a deal date of 5
                        // March of a given year becomes that year followed by "0305".
                        slip_date = ((DateTime)drResult["dealdate"]).ToString("yyyyMMdd");
                        slip_num = drResult["transseq"].ToString();
                    }
                }
                // ===================================


                if (DeleteAccountbook(int.Parse(accbook)) == false)
                {
                    // A failure here shows a message but does not stop the steps below or change
                    // the value returned.
                    MessageBox.Show(Properties.Resources.Str05659);
                }

                //-----------------------------------------------------------
                // 2020. 책임: 원본 세금계산서 번호 갖고 있는 모든 수기분개의 번호를 0으로 변경해 줌
                //-----------------------------------------------------------
                UpdateAcntStat_BaseNoTax(dtSaleTax);

                // =============================================================
                if (GVar.Db.DbUser == "demo_user_a" || GVar.Db.DbUser == "demo_user_b")
                {
                    // 어마란스 전표 삭제
                    m_ModAmaranth10.TransDEL(accbook, slip_date, slip_num);
                }
                // =============================================================
            }

            return bSucc;
        }

        /// <summary>
        /// For each sale_m midx in the table, acnt_stat is reset from 1 to 0 once none of its
        /// sale_d lines still carries a taxno. Masters that still have any invoiced line are left
        /// unchanged.
        /// </summary>
        private void UpdateAcntStat_BaseNoTax(DataTable _dtTable)
        {
            string sQry = string.Empty;

            // A null or empty table means there were no linked sale masters, so nothing is
            // updated.
            if (_dtTable == null)
            {
                return;
            }
            if (_dtTable.Rows.Count == 0)
            {
                return;
            }

            for (int i = 0; i < _dtTable.Rows.Count; i++)
            {
                sQry = string.Empty;
                sQry = "SELECT COUNT(*) AS cnt";
                sQry += " FROM sale_d AS a";
                sQry += " WHERE";
                sQry += " a.midx = " + _dtTable.Rows[i]["midx"].ToString();
                sQry += " AND a.taxno IS NOT NULL";
                // The COUNT result is read as text and compared as a number. Only a count of 0
                // leads to the reset.
                if (Convert.ToDouble(GVar.Db.ExecuteScalar(sQry, false).ToString()) == 0)
                {
                    sQry = string.Empty;
                    sQry = "UPDATE sale_m SET";
                    sQry += " acnt_stat = 0";
                    sQry += " WHERE";
                    sQry += " midx = " + _dtTable.Rows[i]["midx"].ToString();
                    // The acnt_stat = 1 condition limits the update to masters currently in state
                    // 1. Masters in any other state are not touched.
                    sQry += " and acnt_stat = 1";

                    GVar.Db.ExecuteNonQuery(sQry);
                }
            }
        }

        /// <summary>
        /// Marks the open sales screen as needing a refresh. The PC setting decides which screen
        /// type is looked up.
        /// </summary>
        private void SendDataChangedMsg()
        {
            // Setting value "0" selects SaleManageUC, and any other value selects SaleSaveUC2. The
            // panel tag is built from the class name and BizMode.SALE, giving for example
            // "SaleManageUC_SALE".
            if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
            {
                string mdiTagName = string.Format("{0}_{1}", "SaleManageUC", BizMode.SALE.ToString());
                SaleManageUC sale = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(mdiTagName, false) as SaleManageUC;
                // If no such panel is open, there is nothing to flag.
                if (sale == null)
                {
                    return;
                }
                if (sale.NeedRefreshState == 0)
                {
                    // The state is raised to 2 only from 0, so a refresh state that is already
                    // pending is not overwritten.
                    sale.NeedRefreshState = 2;
                }
            }
            else
            {
                string mdiTagName = string.Format("{0}_{1}", "SaleSaveUC2", BizMode.SALE.ToString());
                SaleSaveUC2 sale = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(mdiTagName, false) as SaleSaveUC2;
                if (sale == null)
                {
                    return;
                }
                if (sale.NeedRefreshState == 0)
                {
                    sale.NeedRefreshState = 2;
                }
            }
        }

        /// <summary>
        /// Prints the invoices held in m_sPrnno_Succ, or in m_sPrnno when that is empty, with one
        /// page per distinct invoice. Each page prints every detail line of its invoice.
        /// </summary>
        private void Print(PrintPreviewWindow _wnd)
        {
            string[] arrMidx;

            if (m_sPrnno_Succ == "")
            {
                // Both lists start with a separator, which Substring(1) removes. For example,
                // ",12,12,15" becomes ["12","15"], which gives two pages.
                arrMidx = m_sPrnno.Substring(1).Split(',').Distinct().ToArray();
            }
            else
            {
                // 행별로 출력할 것이기 때문에, 한 세금계산서 행에 여러개의 출력이 있을 경우 block 현상 발생함. 
                // l 출력할 열은 sPrnno_Succ에 넣고, 그룹할 변수는 sPrnno
                arrMidx = m_sPrnno_Succ.Substring(1).Split(',').Distinct().ToArray(); // 실제 출력하는 출력번호
            }


            //-----------------------------------------------

            //-----------------------------------------------
            // 한 전표의 페이지 수
            // 종이 보존을 위해 그룹핑 한 출력물은 한 페이지로 출력함
            //-----------------------------------------------
            _wnd.m_PageCount = arrMidx.Length;
            // The page count must be set before InitializeDocument, because the page loop below
            // runs up to m_PageCount.
            _wnd.InitializeDocument();
            //-----------------------------------------------

            //-----------------------------------------------
            //-----------------------------------------------
            if (m_iPaperStyle == 1)
            {
                // Paper style 1 turns on background printing in the preview window; every other
                // style turns it off.
                _wnd.m_bPrintBack = true;
            }
            else
            {
                _wnd.m_bPrintBack = false;
            }

            for (int i = 0; i < _wnd.m_PageCount; i++)
            {
                _wnd.pageCanvas.Children.Clear();
                // The page canvas is cleared and the page index set before drawing, so each page
                // starts empty and is drawn to its own index.
                _wnd.Document.CurrentPageIndex = i;

                //-------------------------------------------
                // 출력물 세팅
                //--- 
                Print_SQL(int.Parse(arrMidx[i]), "", true);

                Print_Background(_wnd);

                Print_Header_Data(_wnd);

                Print_Product_Data(_wnd);


                _wnd.DrawPage();

            }
        }

        /// <summary>
        /// 한번 인쇄된 계산서 재출력
        /// </summary>
        /// <param name="_wnd">인쇄 화면</param>
        /// <param name="_bMail">보낼 계산서 rpw 넣을지</param>
        private void RePrint(PrintPreviewWindow _wnd, bool _bMail = false)
        {
            //======================================================
            // 기존 출력 형태는 페이지당 2개의 세계산서를 출력하는 형태이나
            // 개기 기능 추가로 '한 페이지에 세계산서 하나'로 변경 되어 개기 시, 
            // 2개의 행이 오른쪽/왼쪽 구분 없이 하나의 세일즈계산서 내역 란에 표시되면서 글자가 어지럽게 출력되는 현상이 발생
            // 개기 시 동일한 출력번호에 대해 분리된 세금계산서(=페이지) 리턴
            //======================================================

            int idx = 0;
            string sPrnnoList = string.Empty;

            foreach (DataRowView dr in dataGrid1.SelectedItems)
            {
                idx++;
                if (idx == dataGrid1.SelectedItems.Count)
                {
                    sPrnnoList += string.Format("{0}", dr.Row["prnsn"].ToString());
                }
                else
                {
                    sPrnnoList += string.Format("{0},", dr.Row["prnsn"].ToString());
                }
            }

            // 그룹: [3234,3234,3235] -> [3234,3235]
            string[] sIntPrnnoArray1 = sPrnnoList.Split(',');
            string[] sIntPrnnoArray2 = sIntPrnnoArray1.Distinct().ToArray();
            string[] sSeqArray = sIntPrnnoArray1.Distinct().ToArray();


            for (int i = 0; i < sIntPrnnoArray2.Length; i++)
            {
                sSeqArray[i] = string.Empty; // 개별Seq를 sSeqArray[0] -> sSeqArray[1]로 초기화
                // Each seq list starts with "-1" and the selected seq values are appended after
                // it. For prnsn 3234 with selected seqs 1 and 3, the list becomes "-1,1,3" and is
                // used in an SQL "seq in (...)" filter.
                sSeqArray[i] = string.Format("{0}", "-1"); // sSesqArray에 모든 값에 별도 표시 없이 -1 추가. sSeqArray[0] = -1 

                foreach (DataRowView dr in dataGrid1.SelectedItems)
                {
                    // 첫행엔 모두 동일한 prnsn이 들어갈 수 있음. 
                    if (sIntPrnnoArray2[i].ToString() == dr.Row["prnsn"].ToString())
                    {
                        // Every selected row is checked against each distinct prnsn, so rows of
                        // one invoice are grouped together whatever their order in the selection.
                        sSeqArray[i] += string.Format(",{0}", dr.Row["seq"].ToString());
                    }
                }
            }

            //-----------------------------------------------
            // 한 전표의 페이지 수
            //-----------------------------------------------
            _wnd.m_PageCount = sIntPrnnoArray2.Length;
            _wnd.InitializeDocument();
            //-----------------------------------------------

            //-----------------------------------------------
            //-----------------------------------------------
            if (m_iPaperStyle == 1)
            {
                _wnd.m_bPrintBack = true;
            }
            else
            {
                _wnd.m_bPrintBack = false;
            }
            //-----------------------------------------------


            //===============================================
            // 세금계산서를 보낸다.
            // 배열 초기화
            //===============================================
            if (_bMail == true)
            {
                // The email table array is sized by the count before deduplication, which is at
                // least the page count, and each page index i stores its table in slot i.
                m_dtTable_Print_email = null;
                m_dtTable_Print_email = new DataTable[sIntPrnnoArray1.Length];
            }

            for (int i = 0; i < _wnd.m_PageCount; i++)
            {
                _wnd.pageCanvas.Children.Clear();
                _wnd.Document.CurrentPageIndex = i;

                //-------------------------------------------
                // 출력물 세팅
                //--- 
                Print_SQL(int.Parse(sIntPrnnoArray2[i]), sSeqArray[i], false, _bMail, i);
                Print_Background(_wnd);
                Print_Header_Data(_wnd);
                Print_Product_Data(_wnd);

                _wnd.DrawPage();
            }
        }

        /// <summary>
        /// SQL 출력물 테이블을 세팅
        /// </summary>
        /// <param name="_midx">출력번호</param>
        private void Print_SQL(int _midx, string _seq = "", bool _print_type = false, bool _bMail = false, int _iMail_Index = 0)
        {
            string sQry = string.Empty;

            sQry = " select ";
            sQry += " a.midx, a.ocode, a.ccode, a.blank, ";
            // lpad pads with zeros to a fixed width, so taxsn 42 prints as "000042" and the book
            // numbers as three digits.
            sQry += " lpad(a.taxsn,6,0) as taxsn, ";
            sQry += " lpad(a.bookno1,3,0) as bookno1, ";
            sQry += " lpad(a.bookno2,3,0) as bookno2, ";
            // A recved_yn of 0 maps to the first label, and every other value maps to the second.
            sQry += " case a.recved_yn when 0 then '청구' else '영수' end as recved_name, ";
            sQry += " a.remarks, ";
            sQry += " date_format(a.writedate,'%Y') AS writeyear, ";
            sQry += " date_format(a.writedate,'%m') AS writemonth, ";
            sQry += " date_format(a.writedate,'%d') AS writeyday, ";
            sQry += " date_format(b.dealdate,'%m/%d') as dealdate, ";
            sQry += " date_format(b.dealdate,'%m') as dealmonth, ";
            sQry += " b.pname, b.pnorm, b.unit, b.qty, b.price, b.sup_amt, b.vat, ";
            // The totals are rounded and padded with spaces on the left to widths of 11 and 10.
            // The grand total adds the two rounded values.
            sQry += " lpad(round(e.total_sup), 11,' ') as total_sup, ";
            sQry += " lpad(round(e.total_vat), 10,' ') as total_vat, ";
            sQry += " round(e.total_sup) + round(e.total_vat) as total, ";
            sQry += " c.comp_sn, c.sub_comp_sn, c.comp_name, c.ceo_name, ";
            sQry += " CONCAT(c.zipcode, c.addr_m, c.addr_d) as addr, ";
            sQry += " c.biz_status, c.biz_item, ";
            sQry += " c.taxptype, ";   //발행형태 일반/위수탁
            sQry += " c.telno, c.hpno, c.faxno, c.email, c.charge_code, c.charge_code2, g.name as  charge_name, h.name as charge_name2, ";
            sQry += " f.comp_sn as ocomp_sn, f.sub_comp_sn as sub_ocomp_sn, f.comp_name as ocomp_name, f.ceo_name as oceo_name, ";
            sQry += " CONCAT(f.zipcode, f.addr_m, f.addr_d) as oaddr, ";
            sQry += " f.biz_status as obiz_status, f.biz_item as obiz_item,";
            sQry += " f.telno1 as otelno1, f.telno2 as otelno2, f.faxno as ofaxno, f.hpno as ohpno, f.tax_charge_name, f.tax_charge_hpno, f.tax_charge_email, ";
            sQry += " a.etax_appv_no, a.cng_reason, a.tax_type";
            sQry += " from ((((((sale_tax_m as a ";
            sQry += " inner join sale_tax_d as b on a.midx = b.midx) ";
            sQry += " inner join customers as c on a.ccode = c.code) ";
            sQry += " LEFT JOIN employees as g on c.charge_code = g.code) ";
            sQry += " LEFT JOIN employees as h on c.charge_code2 = h.code) ";
            // The totals subquery applies the same midx filter, and the seq filter when one is
            // given, as the outer query. This way the printed totals match the printed lines.
            sQry += " inner join (select midx, sum(sup_amt) as total_sup, sum(vat) as total_vat from sale_tax_d ";
            sQry += " where ";
            if (_print_type == false)
            {
                sQry += " midx = " + _midx + " and seq in (" + _seq + ")";
                sQry += " group by midx) as e on a.midx = e.midx) ";
                sQry += " inner join offices as f on a.ocode = f.code) ";
                sQry += " where ";
                sQry += " a.midx = " + _midx + " and b.seq in (" + _seq + ")";
            }
            else
            {
                sQry += " midx = " + _midx;
                sQry += " group by midx) as e on a.midx = e.midx) ";
                sQry += " inner join offices as f on a.ocode = f.code) ";
                sQry += " where ";
                sQry += " a.midx  = " + _midx;
            }

            if (m_dtTable_Print != null)
            {
                // The previous print table is disposed before it is replaced by the new query
                // result.
                m_dtTable_Print.Dispose();
            }
            m_dtTable_Print = GVar.Db.GetDataTable(sQry, true, false);

            //----------------------------------------------------------------
            // 2021. 프로젝트명 출력 처리
            //----------------------------------------------------------------
            if (m_dtTable_Print.Rows.Count > 0)
            {
                if (m_bProjectUseYn)
                {
                    // The project name is added only when projects are in use and the PC setting
                    // for printing it is true; the setting defaults to false when it is missing.
                    if (bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_프로젝트명출력", false.ToString())))
                    {
                        string sConstrtName = GetConstrtName(_midx);

                        if (sConstrtName != string.Empty)
                        {
                            for (int i = 0; i < m_dtTable_Print.Rows.Count; i++)
                            {
                                // The project name is appended in braces to every row's comp_name,
                                // for example "ABC{Site A}".
                                m_dtTable_Print.Rows[i]["comp_name"] = m_dtTable_Print.Rows[i]["comp_name"].ToString() + "{" + sConstrtName + "}";
                            }
                            m_dtTable_Print.AcceptChanges();
                        }
                    }
                }
                //----------------------------------------------------------------

                //===============================================
                // 세금계산서를 보낸다.
                //===============================================
                if (m_dtTable_Print_email != null)
                {
                    if (_bMail == true)
                    {
                        // A copy is stored so the email slot keeps this page's rows after
                        // m_dtTable_Print is replaced by the next page's query.
                        m_dtTable_Print_email[_iMail_Index] = m_dtTable_Print.Copy();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the project name linked to the invoice's sale lines, or an empty string unless
        /// exactly one project is found.
        /// </summary>
        private string GetConstrtName(int _midx)
        {
            string sQry = string.Empty;
            DataTable tmpDt = null;

            string sConstr_name = string.Empty;

            sQry = "";
            sQry = "SELECT a.gcode, b.const_name FROM sale_d AS a INNER JOIN constrt AS b ON a.gcode = b.code";
            sQry += " WHERE a.taxno = " + _midx;
            // Grouping gives one row per distinct project, so a count of 1 means all linked lines
            // share the same project.
            sQry += " GROUP BY a.gcode, b.const_name";

            tmpDt = GVar.Db.GetDataTable(sQry, true, false);

            //---------------------------------------------------
            // 세금계산서에 하나의 프로젝트명만 있을 때만 인쇄함.
            //---------------------------------------------------
            if (tmpDt == null)
            {
                return sConstr_name;
            }
            if (tmpDt.Rows.Count == 1)
            {
                // A gcode of 0 is treated as having no project, so no name is returned for it.
                if ((int)tmpDt.Rows[0]["gcode"] != 0)
                {
                    sConstr_name = tmpDt.Rows[0]["const_name"].ToString();
                }
            }
            else
            {
                return sConstr_name;
            }

            return sConstr_name;
        }
    }
}

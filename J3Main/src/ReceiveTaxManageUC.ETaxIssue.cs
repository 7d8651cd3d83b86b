/*
 * Drives issuing electronic tax invoices from this screen. ETaxPrint validates and previews, asks
 * for a normal or revised issue, and calls ETax_Main to send. ETax_Main logs in, checks the expiry
 * date and points, builds one table per invoice number taken from m_sPrnno, validates and sends
 * them, and appends each sent number to m_sPrnno_Succ. DeleteTaxNO then uses both comma lists,
 * such as ",5,7", to drop sent numbers from the selection table and delete the rest. Helpers
 * remove grid rows that already hold a tax number, find or write minus copies of a stored invoice,
 * and escape text for SQL literals.
 */
namespace J3Main
{
    using System;
    using System.Windows;
    using System.Data;
    using MjWpfControls;
    using System.Windows;
    using J3Main.DbObject;
    using System.Linq;
    using System.Printing;
    using System.Net.Sockets;
    using DevExpress.Xpf.Printing;
    using DevExpress.XtraPrinting;
    using DevExpress.Xpf.Docking;
    using DevExpress.Xpf.Grid;
    using J3Main.BaseClasses;
    using J3Main.eldenix;
    
    public partial class ReceiveTaxManageUC : MdiChildCommon
    {
        /// <summary>
        /// Runs one issue round for the numbers held in m_sPrnno. Every exit before a send, and
        /// every failed send, goes through DeleteTaxNO so the numbers taken for this round are
        /// released. When that release itself fails, a message built from two resource strings is
        /// shown in addition. Only a confirmed dialog and a true result from ETax_Main reach the
        /// success branches below.
        /// </summary>
        private void ETaxPrint() 
        { 
            // Called before validation, so it runs even when the round stops at the first check.
            SetPrnSetting();

            if (!ETax_Validate())
            {
                if (!DeleteTaxNO())
                {
                    MessageBox.Show(Properties.Resources.Str06038 + "\n\n" + Properties.Resources.Str06030, Properties.Resources.Str01055);
                }

                return;
            }

            // Preview is skipped when m_bchkSkipPreview is set. A false result from EtaxPreView
            // counts as a cancel and releases the numbers, just like a failed check.
            if (!m_bchkSkipPreview)
            {
                if (!EtaxPreView()) 
                {
                    if (!DeleteTaxNO())
                    {
                        MessageBox.Show(Properties.Resources.Str06038 + "\n\n" + Properties.Resources.Str06030, Properties.Resources.Str01055);
                    }

                    return;
                }
            }

            // The three change fields are cleared before the dialog, so a normal issue never
            // carries values left from an earlier revised issue. Only the else branch below fills
            // them again.
            m_sTaxCngReason = "";
            m_sTaxCngAPPV = "";
            m_sTaxCngDate = "";

            // The dialog gets the company serial and tax flag of the focused row of
            // dataGrid1_Select, plus m_PrnCnt as the invoice count. Calling ToString on both cells
            // requires a focused row with non-null values.
            ETaxV3IssueDiag1Window etaxDiag1Window = new ETaxV3IssueDiag1Window();
            etaxDiag1Window.Owner = this.Owner;
            etaxDiag1Window.m_sComNo = dataGrid1_Select.GetFocusedRowCellValue("comp_sn").ToString();
            etaxDiag1Window.m_sInTaxType = dataGrid1_Select.GetFocusedRowCellValue("tax_yn").ToString();
            etaxDiag1Window.m_iEtaxCnt = m_PrnCnt;

            // A false result from ShowDialog is the cancel case and releases the numbers taken for
            // this round.
            if (etaxDiag1Window.ShowDialog() == false)
            {
                if (!DeleteTaxNO())
                {
                    MessageBox.Show(Properties.Resources.Str06038 + "\n\n" + Properties.Resources.Str06030, Properties.Resources.Str01055);
                }

                return; 
            }

            // m_iEtaxType 0 selects a normal issue. Any other value selects a revised issue and
            // copies the reason code, approval number and date from the dialog; ETax_Main reads
            // the reason and approval number from these fields.
            if (etaxDiag1Window.m_iEtaxType == 0)
            {
                m_bTaxKindChange = false; //일반 전자세금계산서
            }
            else 
            {
                m_sTaxCngReason = etaxDiag1Window.m_sTaxCngReason;
                m_sTaxCngAPPV = etaxDiag1Window.m_sTaxCngAPPV;
                m_sTaxCngDate = etaxDiag1Window.m_sTaxCngDate;
                m_bTaxKindChange = true; //수정 전자세금계산서
            }

            // The issue state is updated before sending, so it changes even when ETax_Main then
            // fails.
            this.IssueStateUpdate();

            if (!ETax_Main())
            {
                // With nothing sent, ETax_Main has returned before any invoice went out. All
                // temporary numbers are released and the message is shown.
                if (m_sPrnno_Succ == "")
                {
                    if (!DeleteTaxNO())
                    {
                        MessageBox.Show(Properties.Resources.Str06038 + "\n\n" + Properties.Resources.Str06030, Properties.Resources.Str01055);
                    }

                    MjWpfForms.FloatMsg.Show(Properties.Resources.Str06008, this, false);
                    return;
                }
                else
                {
                    // Some invoices went out before the failure. DeleteTaxNO removes those from
                    // the selection table instead of deleting them and releases the rest. The
                    // query button is then clicked in code so the grid reloads.
                    if (!DeleteTaxNO())
                    {
                        MessageBox.Show(Properties.Resources.Str06038 + "\n\n" + Properties.Resources.Str06030, Properties.Resources.Str01055);
                    }

                    MjWpfForms.FloatMsg.Show(Properties.Resources.Str06008, this, false);
                    // Raising ButtonBase.ClickEvent on btnQuery runs its Click handlers as if the
                    // user had pressed it.
                    btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                    return;
                }                
            }

            // A successful revised issue skips DeleteTaxNO. The selected rows are removed by
            // Delete_Selected and the sale data is reloaded instead.
            if (m_bTaxKindChange)
            {
                this.Delete_Selected(); //OP Table에서만 Data삭제, 오픈넷 세금계산서 End One으로 정상 발행되었기 때문
                this.SaleDataRefresh(false);
                
                MjWpfForms.FloatMsg.Show(Properties.Resources.Str06006, this, false);
                
                // Yes is the default button, and answering Yes prints paper copies through
                // PaperPrint(false).
                if (MessageBoxResult.Yes == System.Windows.MessageBox.Show(Properties.Resources.Str06009, Properties.Resources.Str06027, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes))
                {
                    PaperPrint(false);
                }

                // A second Yes/No question offers to open ETaxV3ManageUC as an MDI child. The cast
                // requires Application.Current.MainWindow to be a J3Main.MainWindow.
                if (MessageBoxResult.Yes == System.Windows.MessageBox.Show(Properties.Resources.Str06037 + "\n\n" + Properties.Resources.Str06039 + "\n\n" + Properties.Resources.Str06028, Properties.Resources.Str06029, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes))
                {
                    MdiChildCommon mdiChildCommon = new ETaxV3ManageUC();
                    ((J3Main.MainWindow)Application.Current.MainWindow).MdiChildShow(mdiChildCommon);
                }
            }
            else
            {
                // For a normal issue, sent numbers are dropped from m_dtTable_Select and every
                // number ETax_Main left unsent is deleted, so excluded invoices do not stay
                // reserved.
                if (!DeleteTaxNO())
                {
                    MessageBox.Show(Properties.Resources.Str06038 + "\n\n" + Properties.Resources.Str06030, Properties.Resources.Str01055);
                }
                
                // When every invoice was excluded and none was sent, there is no reload and no
                // print or manage prompt.
                if (m_sPrnno_Succ != "")
                {
                    btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                    SaleDataRefresh(false);
                    
                    if (MessageBoxResult.Yes == System.Windows.MessageBox.Show(Properties.Resources.Str06009, Properties.Resources.Str06027, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes))
                    {
                        PaperPrint(false);
                    }

                    if (MessageBoxResult.Yes == System.Windows.MessageBox.Show(Properties.Resources.Str06037 + "\n\n" + Properties.Resources.Str06039 + "\n\n" + Properties.Resources.Str06028, Properties.Resources.Str06029, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes))
                    {
                        MdiChildCommon mdiChildCommon = new ETaxV3ManageUC();
                        ((J3Main.MainWindow)Application.Current.MainWindow).MdiChildShow(mdiChildCommon);
                    }
                }
            }
        }

        /// <summary>
        /// Removes from m_dtTable every row whose selected grid row already has a tax number in
        /// sale_d. The midx and seq values of the selected rows are joined into two comma lists and
        /// split again, so arrMidx[j] and arrSeq[j] form one key pair. For example, selections
        /// (10,1) and (12,3) give "10,12" and "1,3", which yield the pairs (10,1) and (12,3).
        /// </summary>
        private void DeleteHighGrid() 
        {
            int i = 0;

            string sMidx = string.Empty;
            string sSeq = string.Empty;

            string sSelMidx = string.Empty;
            string sSelSeq = string.Empty;

            DataTable dTable = null;
            
            foreach (DataRowView drv in dataGrid1_Select.SelectedItems)
            {
                i++;

                // The last selected row gets no trailing comma, so Split yields exactly one entry
                // per row.
                if (i == dataGrid1_Select.SelectedItems.Count)
                {
                    sMidx += string.Format("{0}", drv.Row["midx"].ToString());
                    sSeq += string.Format("{0}", drv.Row["seq"].ToString());
                }
                else
                {
                    sMidx += string.Format("{0},", drv.Row["midx"].ToString());
                    sSeq += string.Format("{0},", drv.Row["seq"].ToString());                    
                }
            }
            
            string[] arrMidx = sMidx.Split(',');
            string[] arrSeq = sSeq.Split(',');

            for (int j = 0; j < arrMidx.Length; j++ )
            {
                dTable = null;

                sSelMidx = "";
                // ifnull turns a NULL taxno into an empty string, so a missing value and an empty
                // one both count as having no tax number.
                sSelMidx = "select ifnull(taxno,'') as taxno from sale_d where midx = " + arrMidx[j] + " and seq = " + arrSeq[j];

                dTable = GVar.Db.GetDataTable(sSelMidx);

                // Keys with no sale_d row, or with an empty taxno, leave m_dtTable untouched.
                if (dTable.Rows.Count > 0 && dTable.Rows[0]["taxno"].ToString() != "")
                {
                    // int.Parse requires midx and seq to hold integer text.
                    DeleteHighGrid_Detail(int.Parse(arrMidx[j]), int.Parse(arrSeq[j]));
                }
            }
        }

        /// <summary>
        /// Scans all of m_dtTable and passes to DataRowDelete the mkey of each row whose midx and
        /// seq match the given pair. The comparison is done as text, so a cell holding "7" matches
        /// the integer 7.
        /// </summary>
        private void DeleteHighGrid_Detail(int _iMidx, int _iSeq)
        {
            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                DataRow dRow = m_dtTable.Rows[i];

                if (dRow["midx"].ToString() == _iMidx.ToString() && dRow["seq"].ToString() == _iSeq.ToString())
                {
                    GVar.Db.DataRowDelete(m_dtTable, dRow["mkey"]);
                }
            }
        }

        private Boolean DeleteTaxNO()
        {
            Boolean bFlag = true;
            Boolean bFlag_Succ;
            
            // m_sPrnno prefixes each number with a comma. Substring(1) drops the first comma and
            // Distinct removes repeats, so ",5,7,5" becomes 5 and 7. Substring(1) needs m_sPrnno
            // to be non-empty.
            string[] sDelArr = (m_sPrnno.Substring(1).Split(',')).Distinct().ToArray();

            // With nothing sent, each number is deleted through DeleteTax. The loop stops at the
            // first failure, leaving bFlag false and the remaining numbers untouched.
            if (m_sPrnno_Succ == "")
            {
                for (int j = 0; j < sDelArr.Length; j++)
                {
                    if (!DeleteTax(int.Parse(sDelArr[j].ToString())))
                    {
                        bFlag = false;
                        break;
                    }
                    else
                    {
                        bFlag = true;
                    }
                }
            }
            else
            {
                // Sent numbers use the same leading-comma format, built in ETax_Main as ",{0}".
                string[] sDelArr_Succ = (m_sPrnno_Succ.Substring(1).Split(',')).Distinct().ToArray();

                // Each number is checked against the sent list. A match is only removed from
                // m_dtTable_Select; a number not found goes to DeleteTax. For m_sPrnno ",5,7,9"
                // and m_sPrnno_Succ ",7", 5 and 9 go to DeleteTax and 7 is removed from the
                // selection table.
                for (int j = 0; j < sDelArr.Length; j++)
                {
                    bFlag_Succ = true;

                    for (int k = 0; k < sDelArr_Succ.Length; k++)
                    {
                        if (sDelArr[j].ToString() == sDelArr_Succ[k].ToString())
                        {
                            // m_bSelectSumViewYn is false only while the row is being removed and
                            // is set back to true straight after.
                            m_bSelectSumViewYn = false;
                            GVar.Db.DataRowDelete(m_dtTable_Select, sDelArr_Succ[k]);
                            m_bSelectSumViewYn = true;

                            bFlag_Succ = false;
                            break;
                        }
                    }

                    if (bFlag_Succ)
                    {
                        if (!DeleteTax(int.Parse(sDelArr[j].ToString())))
                        {
                            bFlag = false;
                            break;
                        }
                        else
                        {
                            bFlag = true;
                        }
                    }                    
                }
            }

            // True when every DeleteTax call made returned true, or when no call was made.
            return bFlag;
        }

        /// <summary>
        /// Sends the invoices listed in m_sPrnno and appends each sent number to m_sPrnno_Succ, so
        /// that on a false result ETaxPrint can tell a partial send from none. The revised path
        /// stops at the first failure. The normal path validates all invoices first, lets the user
        /// exclude some, then sends the rest and stops at the first failed send. The progress
        /// dialog is closed on every exit taken after it opens.
        /// </summary>
        private bool ETax_Main()
        {
            string sSql = string.Empty;

            DataTable dTable = null;
            DataTable dTable_OP = null;

            DataTable dtAccnut = null;
            DataTable dtTabkindAccnut = null;

            long lgSendCnt = 0;
            long lgCompCnt = 0;

            // A failed login ends the run before any shared field is changed.
            if (!ETax_LogIn(1))
            {
                return false;
            }

            // Both static fields on ModETax_OpenNet are reset, then filled through the out
            // parameters of the two lookups below.
            BaseClasses.ModETax_OpenNet.m_sExprieDate = "";
            BaseClasses.ModETax_OpenNet.m_lCurTotalPoint = 0;

            //사용기간만료일 확인
            if (!MjWpfForms.PhpBridge.PhpBridgeDialog.GetExpireDate(Owner, BaseClasses.ModETax_OpenNet.OPNET_GetUserID(), 
                out BaseClasses.ModETax_OpenNet.m_sExprieDate))
            {
                // A failed expiry-date lookup ends the run before the progress dialog opens, so
                // there is nothing to close.
                MessageBox.Show(Properties.Resources.Str06040 + "\n\n" + Properties.Resources.Str06031, Properties.Resources.Str01055);
                return false;
            }

            //현재 보유 포인트 확인
            if (!MjWpfForms.PhpBridge.PhpBridgeDialog.GetCurTotalPoint(Owner, BaseClasses.ModETax_OpenNet.OPNET_GetUserID(), 
                out BaseClasses.ModETax_OpenNet.m_lCurTotalPoint))
            {
                MessageBox.Show(Properties.Resources.Str06041 + "\n\n" + Properties.Resources.Str06031, Properties.Resources.Str01055);
                return false;
            }

            // Uses the same split as DeleteTaxNO. The order of this array defines the index shared
            // by arrdTables, the dtResult rows and the entries appended to m_sPrnno_Succ. The
            // progress maximum is the count of distinct numbers.
            string[] sSendNOArr = (m_sPrnno.Substring(1).Split(',')).Distinct().ToArray();
            MjWpfForms.ProgressDialog progressDialog = new MjWpfForms.ProgressDialog();
            progressDialog.Show(Owner, Properties.Resources.Str06032, sSendNOArr.Length); 

            // Revised path: each number is loaded, checked and sent in turn. Any failure returns
            // false at once, leaving the earlier numbers recorded in m_sPrnno_Succ.
            if (m_bTaxKindChange)
            {
                for (int i = 0; i < sSendNOArr.Length; i++)
                {
                    sSql = string.Empty;
                    // GetEtaxSql supplies the select, and the midx filter and the ordering by midx
                    // then seq are appended here.
                    sSql = GetEtaxSql();
                    sSql += " WHERE m.midx  =  " + sSendNOArr[i];
                    sSql += " ORDER BY m.midx, d.seq";

                    // The table from the previous pass is disposed before it is replaced.
                    if (dTable != null)
                    {
                        dTable.Dispose();
                    }

                    dTable = GVar.Db.GetDataTable(sSql);

                    if (dTable.Rows.Count == 0)
                    {
                        progressDialog.Close();
                        return false;
                    }

                    // 99 or more detail rows stops the run with a message, while a table of 98
                    // rows passes.
                    if (dTable.Rows.Count >= 99)
                    {
                        MessageBox.Show(Properties.Resources.Str06043, Properties.Resources.Str01055);
                        progressDialog.Close();
                        return false;
                    }

                    // The original bill is fetched by the approval number from the issue dialog,
                    // and the same number is used on every pass. A null result ends the run.
                    dtAccnut = BaseClasses.ModETax_OpenNet.OPNET_GetBillData(m_sTaxCngAPPV);
                    
                    if (dtAccnut == null)
                    {
                        progressDialog.Close();
                        return false;
                    }

                    // Reason codes "01" and "05" take an extra path. The stored invoice matching
                    // the original's pubcode is looked up, a change table is built and shown in
                    // ETaxV3IssueDiag4Window, and a cancel there ends the run.
                    if (m_sTaxCngReason == "01" || m_sTaxCngReason == "05")
                    {
                        // Rows[0] requires the bill data to hold at least one row.
                        DataRow dRow2 = dtAccnut.Rows[0];
                        CheckAutoMinusTax(dRow2["pubcode"].ToString());

                        dtTabkindAccnut = GetEtaxChangeTable(dtAccnut);

                        ETaxV3IssueDiag4Window etaxDiag4Window = new ETaxV3IssueDiag4Window(GetEtaxChangeDisPlayTable(dtTabkindAccnut), false);
                        etaxDiag4Window.Owner = this.Owner;
                        if (etaxDiag4Window.ShowDialog() == false) 
                        { 
                            progressDialog.Close();

                            return false; 
                        }
                    }

                    dTable_OP = GetEtaxTable(dTable);

                    // The invoice table is validated against the original bill before anything is
                    // sent for this number.
                    if (!BaseClasses.ModETax_OpenNet.ETAX_V3_Data2_Validation(dTable_OP, dtAccnut))
                    {
                        progressDialog.Close();
                        return false;
                    }

                    if (m_sTaxCngReason == "01" || m_sTaxCngReason == "05")
                    {
                        // For the same two reason codes, the change document is sent before the
                        // invoice itself, and a failure here stops the invoice from being sent.
                        if (!ETaxChange_Send(dtTabkindAccnut))
                        {
                            MessageBox.Show(Properties.Resources.Str06042); 
                            progressDialog.Close();

                            return false;
                        }
                    }
                    
                    // Progress rises before the send, so the bar counts numbers attempted rather
                    // than numbers sent.
                    progressDialog.Increase();
                    System.Threading.Thread.Sleep(1);                                                            

                    if (!ETax_Send(dTable_OP))
                    {
                        progressDialog.Close();

                        return false;
                    }                    

                    // Reached only after ETax_Send returns true for this number.
                    m_sPrnno_Succ += string.Format(",{0}", sSendNOArr[i].ToString());
                }
            }
            else
            {
                // Normal path: the base validation must pass before any invoice table is built.
                bool bResult = false;
                if (!BaseClasses.ModETax_OpenNet.ETAX_Base_Validation(out bResult))
                {
                    progressDialog.Close();
                    return false;
                }
                
                // lgSendCnt counts every distinct number, including ones excluded later. It
                // becomes the first figure in the final summary.
                lgSendCnt = sSendNOArr.Length;
                
                // arrdTables is indexed like sSendNOArr.
                DataTable[] arrdTables = new DataTable[sSendNOArr.Length];
                
                for (int i = 0; i < sSendNOArr.Length; i++)
                {
                    sSql = string.Empty;
                    sSql = GetEtaxSql();
                    sSql += " WHERE m.midx  =  " + sSendNOArr[i];
                    sSql += " ORDER BY m.midx, d.seq";

                    if (dTable != null)
                    {
                        dTable.Dispose();
                    }
                    
                    dTable = GVar.Db.GetDataTable(sSql);

                    // A number with no rows still gets an empty copy, so indexes stay aligned. It
                    // is reported through dtResult below instead of stopping the run.
                    if (dTable.Rows.Count == 0) { arrdTables[i] = dTable.Copy(); continue; }

                    dTable_OP = GetEtaxTable(dTable);

                    // Copy stores a separate table at each index.
                    arrdTables[i] = dTable_OP.Copy();
                }

                DataTable dtResult = null;

                // The select has no FROM and returns one row whose columns give dtResult its
                // schema. Removing that row leaves an empty table with num, msg, question and
                // pubyn. RemoveAt(0) requires that single row.
                sSql = "select 0 as num, '' as msg, 0 as question,  0 as pubyn";
                dtResult = GVar.Db.GetDataTable(sSql);
                dtResult.Rows.RemoveAt(0);

                for (int i = 0; i < arrdTables.Length; i++)
                {
                    // One result row is added per index. It starts as not to be issued (pubyn 0,
                    // question 0) with an empty message, and row i matches arrdTables[i] and
                    // sSendNOArr[i].
                    DataRow dRow = dtResult.NewRow();
                    dRow["num"] = i;
                    dRow["msg"] = string.Empty;
                    dRow["question"] = 0;
                    dRow["pubyn"] = 0;
                    dtResult.Rows.Add(dRow);

                    // Empty and oversized tables keep pubyn 0, get a message and are not
                    // validated.
                    if (arrdTables[i].Rows.Count == 0) 
                    {
                        dtResult.Rows[i]["msg"] = Properties.Resources.Str06036;
                        continue;
                    }

                    if (arrdTables[i].Rows.Count >= 99)
                    {
                        dtResult.Rows[i]["msg"] = Properties.Resources.Str06043;
                        continue;
                    }                    

                    // The result row is passed to ETAX_Detail_Validation, and the loops below read
                    // its pubyn and question. pubyn 1 with question 1, 2 or 3 marks an invoice
                    // that needs a confirmation prompt.
                    BaseClasses.ModETax_OpenNet.ETAX_Detail_Validation(arrdTables[i], dtResult.Rows[i]);
                }

                DataRow dRow_1 = null;

                bool bPromptPub = false;

                long lgPubCnt = 0;

                bool bPromptChk1 = false;
                long lgChk1Cnt = 0;

                bool bPromptChk2 = false;
                long lgChk2Cnt = 0;

                bool bPromptChk4 = false;
                long lgChk4Cnt = 0;

                // pubyn 0 sets bPromptPub, and pubyn 1 with question 1, 2 or 3 counts toward the
                // matching prompt. For the results (1,0), (1,1), (0,0), (1,1), lgChk1Cnt is 2 and
                // bPromptPub is true.
                for (int i = 0; i < dtResult.Rows.Count; i++)
                {
                    dRow_1 = dtResult.Rows[i];

                    if (int.Parse(dRow_1["pubyn"].ToString()) == 0)
                    {
                        lgPubCnt++;
                        bPromptPub = true;
                    }

                    if (int.Parse(dRow_1["pubyn"].ToString()) == 1 && int.Parse(dRow_1["question"].ToString()) == 1)
                    {
                        lgChk1Cnt++;
                        bPromptChk1 = true;
                    }

                    if (int.Parse(dRow_1["pubyn"].ToString()) == 1 && int.Parse(dRow_1["question"].ToString()) == 2)
                    {
                        lgChk2Cnt++;
                        bPromptChk2 = true;
                    }

                    if (int.Parse(dRow_1["pubyn"].ToString()) == 1 && int.Parse(dRow_1["question"].ToString()) == 3)
                    {
                        lgChk4Cnt++;
                        bPromptChk4 = true;
                    }
                }

                if (bPromptChk1) //가격차이가 과도하게 차이나는 경우
                {
                    // Answering No clears pubyn on every question-1 row so those invoices are not
                    // sent. Yes keeps them.
                    if (MessageBox.Show(string.Format(Properties.Resources.Str06044, lgChk1Cnt.ToString()) + "\n\n" +
                        Properties.Resources.Str06045 + "\n\n" + Properties.Resources.Str06047,
                        Properties.Resources.Str06035, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                    {
                        for (int i = 0; i < dtResult.Rows.Count; i++)
                        {
                            dRow_1 = dtResult.Rows[i];

                            if (int.Parse(dRow_1["pubyn"].ToString()) == 1 && int.Parse(dRow_1["question"].ToString()) == 1)
                            {
                                dRow_1["pubyn"] = 0;
                            }
                        }
                    }
                }                

                if (bPromptChk2) //적요에 특정 문장이 들어가는 경우
                {
                    // Answering No clears pubyn on every question-2 row. Yes keeps them for
                    // sending.
                    if (MessageBox.Show(string.Format(Properties.Resources.Str06034, lgChk2Cnt.ToString()) + "\n\n" +
                        Properties.Resources.Str06045 + "\n\n" + Properties.Resources.Str06049 + "\n\n" + Properties.Resources.Str06048 + "\n\n" + Properties.Resources.Str06047, 
                        Properties.Resources.Str06035, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                    {
                        for (int i = 0; i < dtResult.Rows.Count; i++)
                        {
                            dRow_1 = dtResult.Rows[i];

                            if (int.Parse(dRow_1["pubyn"].ToString()) == 1 && int.Parse(dRow_1["question"].ToString()) == 2)
                            {
                                dRow_1["pubyn"] = 0;
                            }
                        }
                    }
                }

                if (bPromptChk4) //단가, 수량이 없는 상품이 하나라도 있을 때
                {
                    // Here the sense is reversed: Yes clears pubyn on question-3 rows and No keeps
                    // them.
                    if (MessageBox.Show(string.Format(Properties.Resources.Str06046, lgChk4Cnt.ToString()) + "\n\n" +
                        Properties.Resources.Str06047,
                        Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        for (int i = 0; i < dtResult.Rows.Count; i++)
                        {
                            dRow_1 = dtResult.Rows[i];

                            if (int.Parse(dRow_1["pubyn"].ToString()) == 1 && int.Parse(dRow_1["question"].ToString()) == 3)
                            {
                                dRow_1["pubyn"] = 0;
                            }
                        }
                    }
                }

                // bPromptPub was set in the counting loop before the prompts, so rows excluded
                // only by a prompt do not open this window. It opens only when some invoice had
                // pubyn 0 from the start. The window receives arrdTables and dtResult, and its
                // result is not checked.
                if (bPromptPub) //법인/외국인/개인 분기
                {
                    ETaxV3IssueDiag6Window etaxDiag6Window = new ETaxV3IssueDiag6Window(arrdTables, dtResult);
                    etaxDiag6Window.Owner = this.Owner;
                    etaxDiag6Window.ShowDialog();
                }

                for (int i = 0; i < dtResult.Rows.Count; i++)
                {
                    // Progress rises for every result row, sent or not, so the bar reaches the
                    // count given to Show.
                    progressDialog.Increase();

                    dRow_1 = dtResult.Rows[i];

                    if (int.Parse(dRow_1["pubyn"].ToString()) == 1)
                    {
                        // The second argument true is passed only on this path; the revised path
                        // calls ETax_Send with one argument.
                        if (ETax_Send(arrdTables[i], true))
                        {
                            lgCompCnt++;
                            m_sPrnno_Succ += string.Format(",{0}", sSendNOArr[i].ToString());
                        }
                        else
                        {
                            // The first failed send stops the run and later rows are not sent. The
                            // summary of total versus completed is shown only when at least one
                            // invoice went out.
                            progressDialog.Close();

                            if (lgCompCnt > 0)
                            {
                                MessageBox.Show(string.Format(Properties.Resources.Str06053, 
                                    lgSendCnt.ToString(), lgCompCnt.ToString()), Properties.Resources.Str01055);
                            }                            

                            return false;
                        }
                    }
                }
            }

            // The summary is formatted with lgSendCnt and lgCompCnt; for 5 numbers with 3 sent it
            // shows "5" and "3". The revised path shows no summary here.
            if (!m_bTaxKindChange)
            {
                MessageBox.Show(string.Format(Properties.Resources.Str06053, 
                    lgSendCnt.ToString(), lgCompCnt.ToString()), Properties.Resources.Str01055);
            }
            
            progressDialog.Close();

            return true;
        }
        
        /// <summary>
        /// Sets m_midx_change to the midx of the first sale_tax_m row whose etax_srvc_no equals the
        /// given code. This happens only when that header has at least one sale_tax_d row; every
        /// other case leaves the field empty.
        /// </summary>
        private void CheckAutoMinusTax(string _sPubcode) //작성일자가 달콤한 E-TAX와 일치하는 경우 자동 마이너스 처리 하기위한 매입 전표번호 확인
        {
            // Cleared first, so each early return leaves it empty rather than holding the value
            // found for an earlier code.
            m_midx_change = "";

            if (_sPubcode == "" || _sPubcode == null)
            {
                return;
            }

            string sSql = string.Empty;

            DataTable dTable = null;
            DataRow dRow = null;

            sSql = "";
            sSql += "select midx from sale_tax_m";
            // The code is escaped before it is placed inside the quoted literal.
            sSql += " where etax_srvc_no = '" + EscapeSqlLiteral(_sPubcode) + "'";

            dTable = GVar.Db.GetDataTable(sSql);

            if (dTable.Rows.Count == 0)
            {
                return;
            }

            // When several headers match, only the first returned row is used.
            dRow = dTable.Rows[0];

            sSql = "";
            sSql += "select seq from sale_tax_d";
            sSql += " where midx = " + dRow["midx"].ToString();

            if (GVar.Db.GetDataTable(sSql).Rows.Count == 0)
            {
                return;
            }

            m_midx_change = dRow["midx"].ToString();            
        }

        /// <summary>
        /// Writes a new sale_tax_m header with its sale_tax_d rows, based on the first row of
        /// _dTable, which must hold at least one row. With an empty midx, the rows of _dTable
        /// themselves are inserted. With a midx, the stored invoice is copied with negated
        /// quantities and amounts. Both paths take new serials, store the new approval number,
        /// service code and reason, and post to the account book.
        /// </summary>
        private void SaveAutoMinusTax(DataTable _dTable) //작성일자가 달콤한 E-TAX와 일치하는 경우 자동 마이너스 처리
        {
            DataRow dRow = _dTable.Rows[0];

            string sSql = string.Empty;
            string sMIDX = dRow["midx"].ToString();

            string sPujangbu = dRow["pubcode"].ToString();
            string sPujangbu2 = dRow["sappvno"].ToString();
            string sCngReason = dRow["changereason"].ToString();

            // GetETaxStartSerial runs with the first row before the inserts below read m_sTaxSn,
            // m_sBookNo and m_sIsueNo. Each of these must hold integer text for int.Parse.
            GetETaxStartSerial(dRow);
            // Taken once and shared by every WriteInnerPrnLog call in this method.
            sIssueTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            int iMIDX;

            if (sMIDX == "")
            {
                string sDate = string.Empty;

                // Without both m_sOcode_Hide and m_sCcode_Hide set, nothing is written.
                if (m_sOcode_Hide == "" || m_sCcode_Hide == "") { return; }

                sSql = " INSERT INTO sale_tax_m ( ";
                sSql += " ocode, taxsn, bookno1, bookno2, immd_yn, tax_type, ccode, writedate,";
                sSql += " issue_dttime, blank, remarks, recved_yn, card_yn, etax_appv_no, etax_srvc_no, cng_reason,";
                sSql += " data_created, data_creator, data_updater)";
                sSql += " VALUES ( ";
                sSql += " " + m_sOcode_Hide;
                sSql += " , " + int.Parse(m_sTaxSn).ToString();
                sSql += " , " + int.Parse(m_sBookNo).ToString();
                sSql += " , " + int.Parse(m_sIsueNo).ToString();
                sSql += " , 1"; //OP Server에서 발행
                // tax_type_real "00", "01" and "02" map to 0, 1 and 2.
                if (dRow["tax_type_real"].ToString() == "00") //과세 전자세금계산서
                {
                    sSql += " , 0";
                }
                else if (dRow["tax_type_real"].ToString() == "01") //수입 전자세금계산서
                {
                    sSql += " , 1";
                }
                else if (dRow["tax_type_real"].ToString() == "02") //영세 전자세금계산서
                {
                    sSql += " , 2";
                }
                sSql += " , " + m_sCcode_Hide;
                // writedate arrives as yyyyMMdd text and is stored as yyyy-MM-dd, and issue_dttime
                // uses the same date at midnight. ParseExact throws on any other format.
                sDate = System.DateTime.ParseExact(dRow["writedate"].ToString(), "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture).ToString("yyyy-MM-dd");
                sSql += " , '" + sDate + "'";
                sSql += " , '" + sDate + " 00:00:00'";                
                sSql += " , 0"; //IF YN false
                sSql += " , ''"; //한줄 Reamrk
                // recved_yn "01" stores 1, and any other value stores 0.
                if (dRow["recved_yn"].ToString() == "01") { sSql += " , 1"; } else { sSql += " , 0"; }//OP Server청구
                sSql += " , 0"; //Open Net                                
                sSql += ", '" + EscapeSqlLiteral(sPujangbu2) + "'";
                sSql += ", '" + EscapeSqlLiteral(sPujangbu) + "'";
                sSql += ", '" + EscapeSqlLiteral(sCngReason) + "'";
                sSql += ", NOW()";
                sSql += ", " + GVar.LoginUser.UserCode.ToString();
                sSql += ", " + GVar.LoginUser.UserCode.ToString();
                sSql += " )";

                // A result of zero or less means no header row was written. Nothing else has been
                // written yet, so the method only reports it.
                if (GVar.Db.ExecuteNonQuery(sSql) <= 0)
                {
                    MessageBox.Show(Properties.Resources.Str06050, Properties.Resources.Str01055);
                    return;
                }

                // GetLastID returns the key of the header just inserted, and every detail row uses
                // it.
                iMIDX = m_dbObject.GetLastID();

                //Detail
                for (int i = 0; i < _dTable.Rows.Count; i++)
                {
                    DataRow dRow2 = _dTable.Rows[i];

                    sDate = "";

                    // An empty dealdate falls back to the header's writedate.
                    if (dRow2["dealdate"].ToString() == "")
                    {
                        sDate = System.DateTime.ParseExact(dRow["writedate"].ToString(), "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture).ToString("yyyy-MM-dd");
                    }
                    else
                    {
                        sDate = System.DateTime.ParseExact(dRow2["dealdate"].ToString(), "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture).ToString("yyyy-MM-dd");
                    }                    

                    sSql = " INSERT INTO sale_tax_d ( midx, seq, dealdate, pname, pnorm, unit, ";
                    sSql += " qty, price, sup_amt, vat, remarks, ";
                    sSql += " data_created, data_creator, data_updater) ";
                    sSql += " VALUES ( ";
                    sSql += " " + iMIDX.ToString();
                    // seq numbers the detail rows from 1 in _dTable order.
                    sSql += ", " + (i + 1).ToString();
                    sSql += " ,'" + sDate + "'";
                    sSql += " ,'" + EscapeSqlLiteral(dRow2["pname"].ToString()) + "'";
                    sSql += " ,'" + EscapeSqlLiteral(dRow2["pnorm"].ToString()) + "'";
                    sSql += " ,'" + EscapeSqlLiteral(dRow2["unit"].ToString()) + "'";
                    // Each amount passes through double.Parse and back to text, so every qty,
                    // price, sup_amt and vat cell must parse as a number.
                    sSql += " ," + double.Parse(dRow2["qty"].ToString()).ToString();
                    sSql += " ," + double.Parse(dRow2["price"].ToString()).ToString();
                    sSql += " ," + double.Parse(dRow2["sup_amt"].ToString()).ToString();
                    sSql += " ," + double.Parse(dRow2["vat"].ToString()).ToString();
                    sSql += " , ''"; //Detail비고
                    sSql += " , NOW()";
                    sSql += " , " + GVar.LoginUser.UserCode.ToString();
                    sSql += " , " + GVar.LoginUser.UserCode.ToString();
                    sSql += " )";

                    // If a detail insert fails, DeleteTaxNo removes the header together with any
                    // detail rows already written for iMIDX.
                    if (GVar.Db.ExecuteNonQuery(sSql) <= 0)
                    {
                        DeleteTaxNo(iMIDX);
                        MessageBox.Show(Properties.Resources.Str06050, Properties.Resources.Str01055);
                        return;
                    }

                    // The log call sits inside the loop, so one entry is written after each detail
                    // row.
                    m_dbObject.WriteInnerPrnLog(1, iMIDX, iMIDX, sIssueTime);
                }

                // The account book is posted only after all detail rows are in.
                this.InsertAccountbook_Det(iMIDX);
            }
            else
            {
                // With a midx, the header is copied from the stored invoice by INSERT ... SELECT.
                // The new serials, immd_yn 1 and the new approval number, service code and reason
                // replace those columns, and the rest come from the original row.
                sSql = " INSERT INTO sale_tax_m ( ";
                sSql += " ocode, taxsn, bookno1, bookno2, immd_yn, tax_type, ccode, writedate,";
                sSql += " issue_dttime, blank, remarks, recved_yn, card_yn, etax_appv_no, etax_srvc_no, cng_reason,";
                sSql += " data_created, data_creator, data_updater)";
                sSql += " SELECT a.ocode ";
                sSql += " , " + int.Parse(m_sTaxSn).ToString();
                sSql += " , " + int.Parse(m_sBookNo).ToString();
                sSql += " , " + int.Parse(m_sIsueNo).ToString();
                sSql += " , 1, a.tax_type, a.ccode, a.writedate,";
                sSql += " a.issue_dttime, a.blank, a.remarks, a.recved_yn, a.card_yn ";
                sSql += ", '" + EscapeSqlLiteral(sPujangbu2) + "'";
                sSql += ", '" + EscapeSqlLiteral(sPujangbu) + "'";
                sSql += ", '" + EscapeSqlLiteral(sCngReason) + "'";
                sSql += ", NOW()"; 
                sSql += ", " + GVar.LoginUser.UserCode.ToString();
                sSql += ", " + GVar.LoginUser.UserCode.ToString();
                sSql += " from sale_tax_m as a where a.midx =" + sMIDX;

                if (GVar.Db.ExecuteNonQuery(sSql) <= 0)
                {
                    MessageBox.Show(Properties.Resources.Str06050, Properties.Resources.Str01055);
                    return;
                }

                iMIDX = m_dbObject.GetLastID();

                sSql = string.Empty;

                sSql = " INSERT INTO sale_tax_d ( midx, seq, dealdate, pname, pnorm, unit, ";
                sSql += " qty, price, sup_amt, vat, remarks, ";
                sSql += " data_created, data_creator, data_updater) ";
                sSql += " SELECT ";
                sSql += iMIDX.ToString();                
                sSql += " , seq, dealdate, pname, pnorm, unit ";
                // Quantity, supply amount and VAT are negated while price keeps its sign. A line
                // with qty 3, price 1000, sup_amt 3000 and vat 300 becomes -3, 1000, -3000, -300.
                sSql += " , -qty, price, -sup_amt, -vat, remarks ";
                sSql += " , NOW()";
                sSql += " , " + GVar.LoginUser.UserCode.ToString();
                sSql += " , " + GVar.LoginUser.UserCode.ToString();
                sSql += " from sale_tax_d as a where a.midx = " + sMIDX;

                // When the stored invoice has no detail rows, the copy inserts none and the new
                // header is removed again.
                if (GVar.Db.ExecuteNonQuery(sSql) <= 0)
                {
                    DeleteTaxNo(iMIDX);
                    MessageBox.Show(Properties.Resources.Str06050, Properties.Resources.Str01055);
                    return;
                }

                // On this path the log is written once for the whole copy.
                m_dbObject.WriteInnerPrnLog(1, iMIDX, iMIDX, sIssueTime);
                this.InsertAccountbook_Det(iMIDX);
            } 

            // Only these two database user names also pass the new midx to TransInsert.
            if (GVar.Db.DbUser == "dbuser_alpha" || GVar.Db.DbUser == "dbuser_beta")
            {
                m_ModAmaranth10.TransInsert(iMIDX);
            }            
        }

        /// <summary>
        /// Detail rows are deleted first, then the header, so no sale_tax_d row is left pointing at
        /// a removed midx.
        /// </summary>
        private void DeleteTaxNo(int _iMidx)
        {
            string sSql = string.Empty;

            sSql = "delete from sale_tax_d where midx = " + _iMidx.ToString();
            GVar.Db.ExecuteNonQuery(sSql);

            sSql = "delete from sale_tax_m where midx = " + _iMidx.ToString();
            GVar.Db.ExecuteNonQuery(sSql);           
        }

        /// <summary>
        /// Returns the result of ModETax_OpenNet.OPNET_LogIn for this.Owner.
        /// </summary>
        private Boolean ETax_LogIn(int inCertFlag, Boolean bReLogin = false)
        {
            if (!BaseClasses.ModETax_OpenNet.OPNET_LogIn(this.Owner))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Backslashes are doubled first, then single quotes, for text placed inside single-quoted
        /// SQL literals; a\b'c becomes a\\b''c. null returns an empty string, so the literal
        /// becomes ''.
        /// </summary>
        private static string EscapeSqlLiteral(string _sValue)
        {
            if (_sValue == null)
            {
                return string.Empty;
            }

            return _sValue.Replace("\\", "\\\\").Replace("'", "''");
        }
    }
}

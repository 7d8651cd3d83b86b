/*
 * Runs the batch issue of electronic tax invoices from this screen. ETaxRePrint and ETaxPrint
 * check and preview the selection, then ask through an issue dialog for a normal or an amended
 * issue before calling ETax_Main. ETax_Main reads a comma-prefixed list of print serials from
 * m_sPrnno, builds an invoice table per serial with GetEtaxTable, sends it with ETax_Send and
 * appends each sent serial to m_sPrnno_Succ. After an abort or a partial run, DeleteTaxNO compares
 * the two lists: serials that were sent are dropped from m_dtTable_Select, and the rest go to
 * DeleteTax. DeleteHighGrid removes rows from m_dtTable whose sale lines already carry a tax
 * number, and CheckAutoMinusTax fills m_midx_change for the amendment path.
 */
using System;
using J3Main.eldenix;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Data;

using DevExpress.Xpf.Grid;

using MjWpfForms;

using J3Main.BaseClasses;

namespace J3Main
{
    public partial class SaleTaxBatchManageUC : MdiChildCommon
    {
        // 향상된 세금계산서 발행
        private void ETaxRePrint()
        {
            // Re-issues rows selected in dataGrid1 whose etax_srvc_no is empty, so rows that
            // already have a service number never enter m_sPrnno. Unlike ETaxPrint, no abort path
            // here calls DeleteTaxNO.
            SetPrnSetting();

            // Both lists are cleared so serials from a previous run are neither re-sent nor
            // counted as successes. Each serial is added with a leading comma, so prnsn 12 and 15
            // give ",12,15", and readers strip the first comma with Substring(1).
            m_sPrnno       = string.Empty;
            m_sPrnno_Succ  = string.Empty;

            foreach (DataRowView drv in dataGrid1.SelectedItems)
            {
                if (drv.Row["etax_srvc_no"].ToString() == string.Empty || drv.Row["etax_srvc_no"].ToString() == "")
                {
                    m_sPrnno += string.Format(",{0}", drv.Row["prnsn"].ToString());
                }
            }

            // Validation and preview run before the issue dialog, so refusing at either step
            // returns before anything is sent. When m_bchkSkipPreview is set, the preview step is
            // skipped entirely.
            if (!ETax_Validate())
            {
                return;
            }

            if (!m_bchkSkipPreview)
            {
                if (!EtaxPreView())
                {
                    return;
                }
            }

            // The amendment fields are cleared first, so values from an earlier amended run cannot
            // carry into a normal issue. They are filled again only when the dialog returns a
            // non-zero issue type.
            m_sTaxCngReason = "";
            m_sTaxCngAPPV   = "";
            m_sTaxCngDate   = "";
            m_sOriginTaxtype= "";

            var subwindow = new ETaxV3IssueDiag1Window()
            {
                Owner = this.Owner,
            };

            // The company serial comes from the focused row only, not from each selected row, and
            // the dialog is also given the count in m_PrnCnt.
            subwindow.m_sComNo    = dataGrid1.GetFocusedRowCellValue("comp_sn").ToString();
            subwindow.m_iEtaxCnt  = m_PrnCnt;

            
            // A cancelled dialog returns before IssueStateUpdate or ETax_Main, so nothing has been
            // sent.
            if (subwindow.ShowDialog() == false)
            {
                return;
            }
            else
            {
                // An issue type of 0 means a normal issue, and any other value means an amended
                // issue that takes its reason, approval number and date from the dialog. ETax_Main
                // branches on m_bTaxKindChange.
                if (subwindow.m_iEtaxType == 0)
                {
                    m_bTaxKindChange = false;
                }
                else
                {
                    m_sTaxCngReason = subwindow.m_sTaxCngReason;
                    m_sTaxCngAPPV   = subwindow.m_sTaxCngAPPV;
                    m_sTaxCngDate   = subwindow.m_sTaxCngDate;
                    m_bTaxKindChange  = true;
                }

                // IssueStateUpdate is called after the issue type is known and before any invoice
                // is sent.
                IssueStateUpdate();

                // ETax_Main can fail after some serials were already sent. When m_sPrnno_Succ is
                // not empty, raising btnQuery's Click event re-queries the grid so those sent rows
                // show their new state.
                if (!ETax_Main())
                {
                    MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.Str06008, this, false, 1000);
                    
                    if (m_sPrnno_Succ != "")
                    {
                        btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));          
                    }

                    return;
                }
                else
                {
                    // After an amended issue, the grid is re-queried before the paper-print
                    // question. The second question can open ETaxV3ManageUC as a new MDI child
                    // through the main window.
                    if ( m_bTaxKindChange )
                    {
                        MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.Str06006, this, false, 1000);

                        btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                        if (System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str06009, J3Main.Properties.Resources.Str06027, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes) == MessageBoxResult.Yes)
                        {
                            PaperPrint(false, false);
                        }

                        if (System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str06037 + "\n\n" + J3Main.Properties.Resources.Str06039 + "\n\n" + J3Main.Properties.Resources.Str06028, J3Main.Properties.Resources.Str06029, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes) == MessageBoxResult.Yes)
                        {
                            MdiChildCommon MdiChild = new ETaxV3ManageUC();
                            ((J3Main.MainWindow)(App.Current.MainWindow)).MdiChildShow(MdiChild);
                        }
                    }
                    else
                    {
                        // For a normal issue, the follow-up prompts appear only if at least one
                        // serial was sent. ETax_Main has already shown the sent-versus-total
                        // summary.
                        if (m_sPrnno_Succ != "")
                        {
                            if (System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str06009, J3Main.Properties.Resources.Str06027, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes) == MessageBoxResult.Yes)
                            {
                                PaperPrint(false, false);
                            }

                            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));

                            if (System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str06037 + "\n\n" + J3Main.Properties.Resources.Str06039 + "\n\n" + J3Main.Properties.Resources.Str06028, J3Main.Properties.Resources.Str06029, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes) == MessageBoxResult.Yes)
                            {
                                MdiChildCommon MdiChild = new ETaxV3ManageUC();
                                ((J3Main.MainWindow)(App.Current.MainWindow)).MdiChildShow(MdiChild);
                            }
                        }
                    }

                }
            }
        }

        // 향상된 세금계산서 발행
        private void ETaxPrint()
        {
            // Works from dataGrid1_Select and does not reset m_sPrnno or m_sPrnno_Succ, so it uses
            // whatever values they hold on entry. Every exit before sending (failed validation,
            // rejected preview, cancelled dialog) calls DeleteTaxNO and shows an error box if that
            // call returns false.
            SetPrnSetting();

            if (!ETax_Validate())
            {
                if (!DeleteTaxNO())
                {
                    MessageBox.Show(J3Main.Properties.Resources.Str06038 + "\n\n" + J3Main.Properties.Resources.Str06030, J3Main.Properties.Resources.Str01055);
                }

                return;
            }

            if (!m_bchkSkipPreview)
            {
                if (!EtaxPreView())
                {
                    if (!DeleteTaxNO())
                    {
                        MessageBox.Show(J3Main.Properties.Resources.Str06038 + "\n\n" + J3Main.Properties.Resources.Str06030, J3Main.Properties.Resources.Str01055);
                    }
                    return;
                }
            }

            m_sTaxCngReason = "";
            m_sTaxCngAPPV   = "";
            m_sTaxCngDate   = "";

            var subwindow = new ETaxV3IssueDiag1Window()
            {
                Owner = this.Owner,
            };

            subwindow.m_sComNo    = dataGrid1_Select.GetFocusedRowCellValue("comp_sn").ToString();
            subwindow.m_iEtaxCnt  = m_PrnCnt;
            // Unlike ETaxRePrint, the dialog also receives the focused row's tax_yn as
            // m_sInTaxType.
            subwindow.m_sInTaxType = dataGrid1_Select.GetFocusedRowCellValue("tax_yn").ToString();


            if (subwindow.ShowDialog() == false)
            {
                if (!DeleteTaxNO())
                {
                    MessageBox.Show(J3Main.Properties.Resources.Str06038 + "\n\n" + J3Main.Properties.Resources.Str06030, J3Main.Properties.Resources.Str01055);
                }
                
                return;
            }
            else
            {
                if (subwindow.m_iEtaxType == 0)
                {
                    m_bTaxKindChange = false;
                }
                else
                {
                    m_sTaxCngReason  = subwindow.m_sTaxCngReason;
                    m_sTaxCngAPPV    = subwindow.m_sTaxCngAPPV;
                    m_sTaxCngDate    = subwindow.m_sTaxCngDate;
                    m_bTaxKindChange = true;
                }

                IssueStateUpdate();

                // Both failure branches undo unsent numbers with DeleteTaxNO. When m_bETaxLogin is
                // false, the method returns with no further message. Otherwise it also shows the
                // failure message and re-queries the grid, since some serials may have been sent
                // before the failure.
                if (!ETax_Main())
                {
                    if (!m_bETaxLogin)
                    {
                        if (!DeleteTaxNO())
                        {
                            MessageBox.Show(J3Main.Properties.Resources.Str06038 + "\n\n" + J3Main.Properties.Resources.Str06030, J3Main.Properties.Resources.Str01055);
                        }

                        return;
                    }
                    else
                    {
                        if (!DeleteTaxNO())
                        {
                            MessageBox.Show(J3Main.Properties.Resources.Str06038 + "\n\n" + J3Main.Properties.Resources.Str06030, J3Main.Properties.Resources.Str01055);
                        }

                        MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.Str06008, this, false, 1000);

                        btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    }                            
                }
                else
                {
                    // An amended issue that succeeds does not call DeleteTaxNO, so
                    // m_dtTable_Select keeps its rows for the re-query.
                    if ( m_bTaxKindChange )
                    {
                        MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.Str06006, this, false, 1000);

                        btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                        if (System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str06009, J3Main.Properties.Resources.Str06027, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes) == MessageBoxResult.Yes)
                        {
                            PaperPrint(false, false);
                        }

                        if (System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str06037 + "\n\n" + J3Main.Properties.Resources.Str06039 + "\n\n" + J3Main.Properties.Resources.Str06028, J3Main.Properties.Resources.Str06029, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes) == MessageBoxResult.Yes)
                        {
                            MdiChildCommon MdiChild = new ETaxV3ManageUC();
                            ((J3Main.MainWindow)(App.Current.MainWindow)).MdiChildShow(MdiChild);
                        }                            
                    }
                    else
                    {
                        // A normal issue calls DeleteTaxNO even on success. Sent serials are
                        // dropped from m_dtTable_Select, and serials left out of m_sPrnno_Succ
                        // (those the user chose not to send) are passed to DeleteTax.
                        if (!DeleteTaxNO())
                        {
                            MessageBox.Show(J3Main.Properties.Resources.Str06038 + "\n\n" + J3Main.Properties.Resources.Str06030, J3Main.Properties.Resources.Str01055);
                        }

                        if (m_sPrnno_Succ != "")
                        {
                            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));

                            if (System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str06009, J3Main.Properties.Resources.Str06027, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes) == MessageBoxResult.Yes)
                            {
                                PaperPrint(false, false);
                            }

                            if (System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str06037 + "\n\n" + J3Main.Properties.Resources.Str06039 + "\n\n" + J3Main.Properties.Resources.Str06028, J3Main.Properties.Resources.Str06029, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes) == MessageBoxResult.Yes)
                            {
                                MdiChildCommon MdiChild = new ETaxV3ManageUC();
                                ((J3Main.MainWindow)(App.Current.MainWindow)).MdiChildShow(MdiChild);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes rows from m_dtTable for selected dataGrid1_Select lines whose sale_d record has
        /// a tax number, pairing each selected row's midx with its seq.
        /// </summary>
        private void DeleteHighGrid()
        {
            int iSelect = 0;

            string sMidx   = string.Empty;
            string sSeq   = string.Empty;

            string sSql    = string.Empty;

            System.Data.DataTable dt = null;

            foreach (DataRowView drv in dataGrid1_Select.SelectedItems)
            {
                iSelect++;

                // The last selected item gets no trailing comma. Rows (midx 5, seq 1) and (5, 2)
                // give "5,5" and "1,2", so Split yields two parallel arrays whose entries pair
                // index by index.
                if (iSelect == dataGrid1_Select.SelectedItems.Count)
                {
                    sMidx   += string.Format("{0}", drv.Row["midx"].ToString());
                    sSeq   += string.Format("{0}", drv.Row["seq"].ToString());
                }
                else
                {
                    sMidx   += string.Format("{0},", drv.Row["midx"].ToString());
                    sSeq   += string.Format("{0},", drv.Row["seq"].ToString());
                }
            }

            string[] arr_sMidx = sMidx.Split(',');
            string[] arr_sSeq = sSeq.Split(',');

            for (int i = 0; i < arr_sMidx.Length; i++)
            {
                dt = null;

                // ifnull turns a null taxno into an empty string, so only lines with a non-empty
                // tax number lead to DeleteHighGrid_Detail.
                sSql  = "select ifnull(taxno,'') as taxno from sale_d where midx = " + arr_sMidx[i] + " and seq = " + arr_sSeq[i];
                dt    = GVar.Db.GetDataTable(sSql, true, false);

                if (dt.Rows.Count > 0)
                {
                    if (dt.Rows[0]["taxno"].ToString() != "")
                    {
                        DeleteHighGrid_Detail(int.Parse(arr_sMidx[i]), int.Parse(arr_sSeq[i]   ));
                    }
                }
            }
        }

        /// <summary>
        /// Compares the string forms of midx and seq, so the int 5 matches a stored 5 whatever the
        /// column type. Each match is removed by passing its mkey to DataRowDelete.
        /// </summary>
        private void DeleteHighGrid_Detail(int _iMidx, int _iSeq)
        {
            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                DataRow dr = m_dtTable.Rows[i];

                if (dr["midx"].ToString() == _iMidx.ToString() && dr["seq"].ToString() == _iSeq.ToString())
                {
                    GVar.Db.DataRowDelete(m_dtTable, dr["mkey"]);
                }
            }
        }

        /// <summary>
        /// 세금계산서번호 생성 후 발행실패가 될 경우 DB에서 삭제하는 기능
        /// </summary>
        private bool DeleteTaxNO()
        {
            // bRst starts true, so an attempted list in which every serial was sent returns true
            // without any DeleteTax call.
            bool bRst = true;

            // Distinct handles a repeated serial once. For example, ",3,4,3" becomes {"3","4"},
            // which is the same list ETax_Main sends from.
            string[] arr_sPrnno      = m_sPrnno.Substring(1).Split(',').Distinct().ToArray();            // 발행시도건

            
            // With no successes, every attempted serial goes to DeleteTax. The loop stops at the
            // first failure and returns false, leaving later serials untouched.
            if (m_sPrnno_Succ == "")
            {
                for (int i = 0; i < arr_sPrnno.Length; i++)
                {
                    if (!DeleteTax(int.Parse(arr_sPrnno[i].ToString())))
                    {
                        bRst = false;
                        break;
                    }
                    else
                    {
                        bRst = true;
                    }
                }
            }
            else
            {
                // The success list is built the same way, then each attempted serial is checked
                // against it to decide between removing the row and deleting the tax number.
                string[] arr_sPrnno_Succ = m_sPrnno_Succ.Substring(1).Split(',').Distinct().ToArray();       // 발행성공건

                bool bDelete;

                for (int i = 0; i < arr_sPrnno.Length; i++)
                {
                    bDelete = true;

                    for (int j = 0; j < arr_sPrnno_Succ.Length; j++)
                    {
                        if (arr_sPrnno[i].ToString() == arr_sPrnno_Succ[j].ToString())
                        {
                            // m_bSelectSumViewYn is false only for the duration of the row removal
                            // and is set back to true straight after.
                            m_bSelectSumViewYn = false;

                            // The sent serial is the key passed to DataRowDelete on
                            // m_dtTable_Select. With attempts ",3,4" and successes ",3", serial 3
                            // leaves the table and serial 4 goes to DeleteTax.
                            GVar.Db.DataRowDelete(m_dtTable_Select, arr_sPrnno_Succ[j].ToString());

                            m_bSelectSumViewYn = true;

                            bDelete = false;

                            break;
                        }
                    }

                    if (bDelete)
                    {
                        if (!DeleteTax(int.Parse(arr_sPrnno[i].ToString())))
                        {
                            bRst = false;
                            break;
                        }
                        else
                        {
                            // bRst is set true again after each successful DeleteTax, but the
                            // break after a failure means the result is false whenever any
                            // DeleteTax call fails.
                            bRst = true;
                        }
                    }
                }
            }


            return bRst;
        }


        /// <summary>
        /// Main routine for ETax 
        /// </summary>
        private bool ETax_Main()
        {            
            // Returns false on any abort and true once the send loop finishes. Serials sent before
            // an abort stay in m_sPrnno_Succ for the caller's cleanup.
            System.Data.DataTable dt = null;
            System.Data.DataTable dtTable;
            System.Data.DataTable dt_change;
            System.Data.DataTable dtChangeTable = null;

            string sSql;

            long lCntEntire  = 0L;
            long lCntSuccess = 0L;

            // ETax_LogIn runs before anything else, so a failed login returns before the progress
            // dialog opens or any table is built.
            if (!ETax_LogIn(1, false))
            {
                return false;
            }

            // The expiry date and point total live in static fields on ModETax_OpenNet. They are
            // cleared here and then filled by the two fetches below, each made for the user id
            // from OPNET_GetUserID.
            BaseClasses.ModETax_OpenNet.m_sExprieDate   = "";
            BaseClasses.ModETax_OpenNet.m_lCurTotalPoint = 0L;

            // Either fetch failing shows its message and returns false before the progress dialog
            // is shown.
            if (!MjWpfForms.PhpBridge.PhpBridgeDialog.GetExpireDate(this.Owner, BaseClasses.ModETax_OpenNet.OPNET_GetUserID(), out BaseClasses.ModETax_OpenNet.m_sExprieDate, false))
            {
                System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str06040 + "\n\n" + J3Main.Properties.Resources.Str06031, J3Main.Properties.Resources.Str01055);
                return false;
            }
            if (!MjWpfForms.PhpBridge.PhpBridgeDialog.GetCurTotalPoint(this.Owner, BaseClasses.ModETax_OpenNet.OPNET_GetUserID(), out BaseClasses.ModETax_OpenNet.m_lCurTotalPoint, false))
            {
                System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str06041 + "\n\n" + J3Main.Properties.Resources.Str06031, J3Main.Properties.Resources.Str01055);
                return false;
            }

            // This uses the same dedup as DeleteTaxNO, so indices line up across both methods. The
            // progress dialog's maximum is the number of distinct serials.
            string[] arr_sPrnno = m_sPrnno.Substring(1).Split(',').Distinct().ToArray();

            MjWpfForms.ProgressDialog m_popup;
            
            m_popup = new MjWpfForms.ProgressDialog();

            m_popup.Show(this.Owner, J3Main.Properties.Resources.Str06032, arr_sPrnno.Length);

            // 세금계산서 수정발행
            if (m_bTaxKindChange == true)
            {
                // In the amendment loop, each serial is queried, checked and sent before the next
                // one starts. Any failure closes the progress dialog and returns false, while
                // serials already sent stay in m_sPrnno_Succ.
                for (int i = 0; i < arr_sPrnno.Length; i++)
                {
                    sSql = string.Empty;

                    sSql  = GetEtaxSql();
                    sSql += " WHERE m.midx  =  " + arr_sPrnno[i];
                    sSql += " ORDER BY m.midx, d.seq";

                    // The previous iteration's table is disposed before it is replaced by the next
                    // query result.
                    if (dt != null)
                    {
                        dt.Dispose();
                    }

                    dt = GVar.Db.GetDataTable(sSql, true, false);

                    if ( dt.Rows.Count == 0 )
                    {
                        m_popup.Close();
                        return false;
                    }

                    // A serial whose query returns 99 or more detail rows stops the whole
                    // amendment run with the Str06043 message.
                    if (dt.Rows.Count >= 99)
                    {
                        System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str06043, J3Main.Properties.Resources.Str01055);
                        m_popup.Close();
                        return false;
                    }

                    // The original bill data is fetched by the approval number from the dialog.
                    // The same m_sTaxCngAPPV is used on every iteration, and a null result aborts.
                    dt_change = BaseClasses.ModETax_OpenNet.OPNET_GetBillData(m_sTaxCngAPPV);

                    if (dt_change == null)
                    {
                        m_popup.Close();
                        return false;
                    }

                    // Only reasons "01" and "05" take this path. The first bill row's pubcode goes
                    // to CheckAutoMinusTax, a change table is built and shown in
                    // ETaxV3IssueDiag4Window, and cancelling that window aborts the run.
                    if (m_sTaxCngReason == "01" || m_sTaxCngReason == "05")
                    {
                        System.Data.DataRow dr1;

                        dr1 = dt_change.Rows[0];

                        //수정된 품목에 대하여 -(자동)세금계산서 유무 체크함
                        CheckAutoMinusTax(dr1["pubcode"].ToString());
                        
                        dtChangeTable = GetEtaxChangeTable(dt_change);

                        var subwindow = new ETaxV3IssueDiag4Window(GetEtaxChangeDisPlayTable(dtChangeTable), false)
                        {
                            Owner = this.Owner,
                        };

                        if (subwindow.ShowDialog() == false)
                        {
                            m_popup.Close();

                            return false;
                        }
                    }

                    dtTable = GetEtaxTable(dt);

                    // The new invoice table is validated against the original bill data before
                    // anything is sent for this serial.
                    if (!BaseClasses.ModETax_OpenNet.ETAX_V3_Data2_Validation(dtTable, dt_change))
                    {
                        m_popup.Close();

                        return false;
                    }

                    // For reasons "01" and "05", the change table is sent before the amended
                    // invoice. If that send fails, the amended invoice is not sent and the run
                    // stops.
                    if (m_sTaxCngReason == "01" || m_sTaxCngReason == "05")
                    {
                        if(!ETaxChange_Send(dtChangeTable))
                        {
                            MessageBox.Show(J3Main.Properties.Resources.Str06042);

                            m_popup.Close();

                            return false;
                        }
                    }

                    m_popup.Increase();

                    System.Threading.Thread.Sleep(1);

                    if (!ETax_Send(dtTable, false))
                    {
                        m_popup.Close();
                        return false;
                    }
                    else
                    {
                        // A serial is recorded as sent only after ETax_Send succeeds, which is
                        // what DeleteTaxNO and the callers rely on.
                        m_sPrnno_Succ += string.Format(",{0}", arr_sPrnno[i].ToString());
                    }

                }
            } //일반 세금계산서 발행
            else
            {   
                // A normal issue works in three phases: build every table, collect validation
                // results and user answers into dt_index, then send the marked rows.
                bool bPubYn;

                // 1. Validation(Data Connect)
                if (!BaseClasses.ModETax_OpenNet.ETAX_Base_Validation( out bPubYn))
                {
                    m_popup.Close();
                    return false;
                }

                // lCntEntire counts every distinct serial, including those later skipped, and
                // feeds the final sent-versus-total message.
                lCntEntire = arr_sPrnno.Length;
                
                // 2. Validation & Amend
                System.Data.DataTable[] dt_dtTable = new System.Data.DataTable[arr_sPrnno.Length];

                for (int i = 0; i < arr_sPrnno.Length; i++)
                {
                    sSql = string.Empty;

                    sSql  = GetEtaxSql();
                    sSql += " WHERE m.midx  =  " + arr_sPrnno[i];
                    sSql += " ORDER BY m.midx, d.seq";

                    if (dt != null)
                    {
                        dt.Dispose();
                    }

                    dt = GVar.Db.GetDataTable(sSql, true, false);

                    // An empty result is still stored as an empty copy, so dt_dtTable[i] stays
                    // aligned with arr_sPrnno[i]. The copies also keep the stored tables intact
                    // after dt is disposed.
                    if ( dt.Rows.Count == 0 )
                    {
                        dt_dtTable[i] = dt.Copy();
                        continue;
                    }
                    
                    dtTable = GetEtaxTable(dt);
                    
                    dt_dtTable[i] = dtTable.Copy();
                }

                #region 팝업 표시용 데이터 테이블인 dt_index & dt_index_add 생성
                System.Data.DataTable dt_index     = null;

                // The literal query returns one row whose columns are num, msg, question and
                // pubyn. Removing that row leaves an empty table with just that schema.
                sSql = "select 0 as num, '' as msg, 0 as question,  0 as pubyn";
                dt_index = GVar.Db.GetDataTable(sSql, true, false);
                dt_index.Rows.RemoveAt(0);

                for (int i = 0; i < dt_dtTable.Length; i++)
                {
                    // Rows are added in order, so dt_index.Rows[i] is the row just added, and num
                    // equals the index into dt_dtTable and arr_sPrnno.
                    System.Data.DataRow dr = dt_index.NewRow();
                
                    dr["num"]         = i;
                    dr["msg"]         = string.Empty;
                    dr["question"]    = 0;
                    dr["pubyn"]       = 0;
                    dt_index.Rows.Add(dr);

                    // Empty tables and tables with 99 or more rows get only a message and keep
                    // pubyn 0 and question 0, so they are never sent. Other tables go to
                    // ETAX_Detail_Validation together with their index row.
                    if ( dt_dtTable[i].Rows.Count == 0 )
                    {
                        dt_index.Rows[i]["msg"] = J3Main.Properties.Resources.Str06036;
                    }
                    else
                    {
                        if (dt_dtTable[i].Rows.Count >= 99)
                        {
                            dt_index.Rows[i]["msg"] = J3Main.Properties.Resources.Str06043;
                        }
                        else
                        {
                            BaseClasses.ModETax_OpenNet.ETAX_Detail_Validation(dt_dtTable[i], dt_index.Rows[i]);
                        }
                    }
                }
                #endregion

                System.Data.DataRow dr1;
                
                // Each flag and count pair covers one group of dt_index rows, and each group below
                // leads to its own question or window.
                bool bPublic		= false;
                long lPublic		= 0L;
                bool bPublicCancel	= false;
                long lPublicCancel	= 0L;
                bool bPublicChange	= false;
                long lPublicChange	= 0L;
                bool bPublicChange2	= false;
                long lPublicChange2	= 0L;
                
                // 공개형
                for (int i = 0; i < dt_index.Rows.Count; i++)
                {
                    // The count of pubyn 0 rows, which include the empty and oversized ones, is
                    // taken before the questions. So bPublic reflects pubyn as it was before any
                    // answer changes it.
                    dr1 = dt_index.Rows[i];
                    if (int.Parse(dr1["pubyn"].ToString()) == 0)
                    {
                        lPublic++;
                        bPublic = true;
                    }
                }

                // 공개형 재질문
                for (int i = 0; i < dt_index.Rows.Count; i++)
                {
                    dr1 = dt_index.Rows[i];
                    // Rows with pubyn 1 are grouped by question value 1, 2 or 3, and a row falls
                    // into at most one group. Questions 1, 1 and 3 give lPublicCancel 2 and
                    // lPublicChange2 1.
                    if (int.Parse(dr1["pubyn"].ToString()) == 1 && int.Parse(dr1["question"].ToString()) == 1)
                    {
                        lPublicCancel++;
                        bPublicCancel = true;
                    }
                }

                // 비공개형 재질문
                for (int i = 0; i < dt_index.Rows.Count; i++)
                {
                    dr1 = dt_index.Rows[i];
                    if (int.Parse(dr1["pubyn"].ToString()) == 1 && int.Parse(dr1["question"].ToString()) == 2)
                    {
                        lPublicChange++;
                        bPublicChange = true;
                    }
                }

                // 비공개형 재질문(비공개형 전환불가)
                for (int i = 0; i < dt_index.Rows.Count; i++)
                {
                    dr1 = dt_index.Rows[i];
                    if (int.Parse(dr1["pubyn"].ToString()) == 1 && int.Parse(dr1["question"].ToString()) == 3)
                    {
                        lPublicChange2++;
                        bPublicChange2 = true;
                    }
                }

                // 공개형 취소질문
                if (bPublicCancel)
                {
                    // Answering No sets pubyn to 0 on every question-1 row, which removes those
                    // rows from the send loop.
                    if (System.Windows.MessageBox.Show(string.Format(J3Main.Properties.Resources.Str06044, lPublicCancel.ToString()) + "\n\n" + J3Main.Properties.Resources.Str06045 + "\n\n" + J3Main.Properties.Resources.Str06047, J3Main.Properties.Resources.Str06035, System.Windows.MessageBoxButton.YesNo, MessageBoxImage.Question) == System.Windows.MessageBoxResult.No)
                    {
                        for (int i = 0; i < dt_index.Rows.Count; i++)
                        {
                            dr1 = dt_index.Rows[i];
                            if (int.Parse(dr1["pubyn"].ToString()) == 1 && int.Parse(dr1["question"].ToString()) == 1)
                            {
                                dr1["pubyn"] = 0;
                            }
                        }
                    }
                }

                // 비공개형 전환질문
                if (bPublicChange)
                {
                    // Answering No likewise sets pubyn to 0 on every question-2 row, so those rows
                    // are not sent.
                    if (System.Windows.MessageBox.Show(string.Format(J3Main.Properties.Resources.Str06034, lPublicChange.ToString()) + "\n\n" + J3Main.Properties.Resources.Str06045 + "\n\n" + J3Main.Properties.Resources.Str06049 + "\n\n" + J3Main.Properties.Resources.Str06048 + "\n\n" + J3Main.Properties.Resources.Str06047, J3Main.Properties.Resources.Str06035, System.Windows.MessageBoxButton.YesNo, MessageBoxImage.Question) == System.Windows.MessageBoxResult.No)
                    {
                        for (int i = 0; i < dt_index.Rows.Count; i++)
                        {
                            dr1 = dt_index.Rows[i];
                            if (int.Parse(dr1["pubyn"].ToString()) == 1 && int.Parse(dr1["question"].ToString()) == 2)
                            {
                                dr1["pubyn"] = 0;
                            }
                        }
                    }
                }

                // 비공개형 전환불가 질문
                if (bPublicChange2)
                {
                    // Here the polarity is reversed: answering Yes sets pubyn to 0 on the
                    // question-3 rows.
                    if (System.Windows.MessageBox.Show(string.Format(J3Main.Properties.Resources.Str06046, lPublicChange2.ToString()) + "\n\n" + J3Main.Properties.Resources.Str06047, J3Main.Properties.Resources.Str01055, System.Windows.MessageBoxButton.YesNo, MessageBoxImage.Question) == System.Windows.MessageBoxResult.Yes)
                    {
                        for (int i = 0; i < dt_index.Rows.Count; i++)
                        {
                            dr1 = dt_index.Rows[i];
                            if (int.Parse(dr1["pubyn"].ToString()) == 1 && int.Parse(dr1["question"].ToString()) == 3)
                            {
                                dr1["pubyn"] = 0;
                            }
                        }
                    }
                }

                // 공개형 정보 입력페이지
                if (bPublic)
                {
                    // The window receives both the table array and dt_index. Its dialog result is
                    // not checked, so sending goes ahead whatever it returns.
                    var subwindow = new ETaxV3IssueDiag6Window(dt_dtTable, dt_index){Owner = this.Owner};
                    subwindow.ShowDialog();
                }

                // 전송
                for (int i = 0; i < dt_index.Rows.Count; i++)
                {
                    // The progress bar advances once per row, whether or not that row is sent, so
                    // it reaches the maximum set when it opened.
                    m_popup.Increase();

                    dr1 = dt_index.Rows[i];
                    
                    // Only rows with pubyn 1 are sent. The first failed send closes the progress
                    // dialog, shows the partial summary if anything was sent, and returns false
                    // with the remaining rows unsent.
                    if (int.Parse(dr1["pubyn"].ToString()) == 1)
                    {
                        if (ETax_Send(dt_dtTable[i], true))
                        {
                            lCntSuccess++;
                            m_sPrnno_Succ += string.Format(",{0}", arr_sPrnno[i].ToString());
                        }
                        else
                        {
                            m_popup.Close();
                            if (lCntSuccess > 0)
                            {
                                MessageBox.Show(string.Format(J3Main.Properties.Resources.Str06053, lCntEntire.ToString(), lCntSuccess.ToString()), J3Main.Properties.Resources.Str01055);
                            }

                            return false;
                        }
                        
                    }
                }

            }

            // The summary appears only for a normal issue; for example, 3 serials with 2 sent
            // formats Str06053 with 3 and 2. In the amendment path both counters stay 0, so no
            // summary is shown.
            m_popup.Close();

            if (!m_bTaxKindChange)
            {
                MessageBox.Show(string.Format(J3Main.Properties.Resources.Str06053, lCntEntire.ToString(), lCntSuccess.ToString()), J3Main.Properties.Resources.Str01055);
            }

            // Returns true even when no row had pubyn 1 and nothing was sent.
            return true;            
        }

        /// <summary>
        /// 세금계산서 수정 - 자동마감 전자(세금)계산서가 있는지 체크 01/02
        /// </summary>
        /// <param name="_sPubcode"></param>
        private void CheckAutoMinusTax(string _sPubcode)
        {
            // m_midx_change is cleared first, so an early return never leaves a master index from
            // an earlier call.
            m_midx_change = "";

            if(_sPubcode == "" || _sPubcode == null)
            {
                return;
            }

            string sSql = string.Empty;

            sSql = "";
            sSql += "select midx from sale_tax_m";
            // Single quotes in the pubcode are doubled so the value stays inside the SQL string
            // literal.
            sSql += " where etax_srvc_no = '" + _sPubcode.Replace("'", "''") + "'";

            System.Data.DataTable dt = GVar.Db.GetDataTable(sSql, true, false);

            if( dt.Rows.Count == 0 )
            {
                return;
            }

            // If several masters share the service number, only the first returned row is used.
            System.Data.DataRow dr = dt.Rows[0];

            sSql = "";
            sSql += "select seq from sale_tax_d";
            sSql += " where midx = " + dr["midx"].ToString();
            
            // m_midx_change is set only when that master also has at least one detail line in
            // sale_tax_d.
            if( GVar.Db.GetDataTable(sSql, true, false).Rows.Count == 0 )
            {
                return;
            }

            m_midx_change = dr["midx"].ToString();
        }
    }
}

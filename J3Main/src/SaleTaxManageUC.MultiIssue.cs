/*
 * Issues and cancels sales tax invoices in batches from the rows selected in the grids.
 * PrnTaxNO_Mutil collapses the selected rows into distinct invoice keys and passes them to
 * TaxNoDelMutil, which splits the keys into chunks of a configured size. TaxNoDelMutil_Det runs
 * one thread-pool worker per key and waits for the whole chunk before starting the next. Results
 * build up in the shared fields m_iKey_Cnt, m_sPrnno and m_sKey_Mutil, which callers read
 * afterwards to remove grid rows, update serial numbers, roll back or create account entries. Mode
 * 0 issues, mode 1 cancels, and mode 2 skips result collection.
 */
#pragma warning disable IDE1006 // 명명 스타일
using System;
using System.Linq;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using System.Threading;
using System.ComponentModel.Design;
using DevExpress.Xpf.Grid;
using DevExpress.XtraEditors;
using MjLib;
using MjLib.DB;
using MjLib.Email;
using MjWpfForms;
using MjWpfControls;
using J3Main.BaseClasses;
using System.Printing;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Core;

namespace J3Main
{
    /// <summary>
    /// 세금계산서발행
    /// </summary>
    public partial class SaleTaxManageUC : MdiChildCommon
    {
        //세금계산서발행
        private bool PrnTaxNO_Mutil(bool bDelLine = true)
        {
            bool bSell = false;
            string sKeyText = string.Empty;
            string sGroup = "";
            string sCcode = "";
            string sOldCcode = "";

            // Keeps a full copy of the selection table so UnTempPrnTaxNO_Mutil can rebuild the
            // grid exactly as it was before this run.
            m_dtTable_Select_Back = null;
            m_dtTable_Select_Back = m_dtTable_Select.Copy();

            m_dtTable_Select_Mutil = null; //초기화
            // Clone copies only the schema. The selected rows are added below, and this table is
            // handed to every issuing worker as its row source.
            m_dtTable_Select_Mutil = m_dtTable_Select.Clone(); //초기화
            int dealNo = -1;
            int dealNo2 = -1;
            string sRealdate = "";
            string sRealdate2 = "";
            string sTax_Name = "";
            string sTax_Name2 = "";
            string sComp2 = "";
            string sComp2_2 = "";

            // These comma-prefixed result lists are filled by TaxNoDelMutil_Det and read later by
            // the serial, rollback and accounting methods.
            m_sPrnno = string.Empty;
            m_sPrnno_Succ = string.Empty;
            m_sKey_Mutil = string.Empty;

            // Rows are read in grid selection order. Adjacent rows with the same comparison fields
            // produce a single key, and repeats that are not adjacent are removed by Distinct
            // further down.
            foreach (DataRowView rowSelected in dataGrid1_Select.SelectedItems)
            {
                DataRow row = m_dtTable_Select_Mutil.NewRow();
                // Copying the value array means the price and qty changes below affect only this
                // worker copy, not the row shown in the grid.
                row.ItemArray = rowSelected.Row.ItemArray.Clone() as object[];

                // In summary mode, when the PC config flag is set and the row's cnt is 0, the
                // per-piece price and quantity are used in place of the summed values. If cnt is
                // not an integer, Convert.ToInt32 throws.
                if (rdoGrid_Sum.IsChecked == true && bool.Parse(GVar.ConfigPC.GetValue("집계발행상품한건수량_단가표기", false.ToString())) && Convert.ToInt32(rowSelected.Row["cnt"].ToString()) == 0)
                {
                    row["price"] = rowSelected.Row["piceprice"];
                    row["qty"] = rowSelected.Row["piceqty"];
                }

                m_dtTable_Select_Mutil.Rows.Add(row);
                    
                // A row with a group code is compared as "code||gcode", while its key carries
                // gcode as the group part. A row without a group code uses "-1" as its group.
                if (rowSelected.Row["gcode"].ToString() != "")
                {
                    sGroup = rowSelected.Row["gcode"].ToString();
                    sCcode = rowSelected.Row["code"].ToString()+"||"+ rowSelected.Row["gcode"].ToString();
                }
                else
                {
                    sGroup = "-1";
                    sCcode = rowSelected.Row["code"].ToString();
                }
                // int.Parse throws if code is not an integer, which ends the loop for the whole
                // selection.
                dealNo = int.Parse(rowSelected.Row["code"].ToString());
                sRealdate = rowSelected.Row["dealdate_real"].ToString();
                sTax_Name = rowSelected.Row["tax_name"].ToString();
                sComp2 = rowSelected.Row["comp_name_real2"].ToString();
                bool bHane = false;
                // bHane is true only when the write-date option is on and the database user is one
                // of the three listed accounts. In that case dealdate_real is left out of the
                // comparison below.
                if(m_bWritedate_yn)
                {
                    if(GVar.Db.DbUser == "dev0001" || GVar.Db.DbUser == "dev0002" ||  GVar.Db.DbUser == "dev0003") //개발용계정
                    {
                        bHane = true;
                    }
                }

                // A new key starts whenever any compared field differs from the previous row. With
                // bHane set, rows that differ only in real deal date share one key.
                if ((bHane == true && (sCcode != sOldCcode || dealNo != dealNo2 || sTax_Name != sTax_Name2 || sComp2 != sComp2_2)) || 
                    (bHane == false && (sCcode != sOldCcode || dealNo != dealNo2 || sRealdate != sRealdate2 || sTax_Name != sTax_Name2 || sComp2 != sComp2_2)))
                {
                    // Key format is group|code|realdate|taxname|company. For example, gcode 7 and
                    // code 15 give "7|15|…", and an ungrouped code 15 gives "-1|15|…".
                    sKeyText += string.Format(",{0}", sGroup + "|" + dealNo.ToString() + "|" + sRealdate + "|"+sTax_Name + "|" + sComp2);
                    sOldCcode = sCcode;
                    dealNo2 = dealNo;
                    sRealdate2 = sRealdate;
                    sTax_Name2 = sTax_Name;
                    sComp2_2 = sComp2;
                }
            }

            if (sKeyText != "")
            {
                // Substring(1) drops the leading comma added by the first append. Distinct removes
                // keys that came from rows that were not adjacent.
                string[] sKey_arary = sKeyText.Substring(1).Split(',').Distinct().ToArray();

                if (sKey_arary.Length > 0)
                {
                    m_sPrnno = string.Empty;
                    m_sPrnno_Succ = string.Empty;

                    ProgressDialog win = new ProgressDialog();
                    // The dialog maximum is the number of keys, because TaxNoDelMutil_Det calls
                    // Increase once per key on the UI thread.
                    win.Show(this.Owner, Properties.Resources.Str06077, double.Parse(sKey_arary.Length.ToString()));
                    // Mode 0 issues the invoices. It fills m_sPrnno and m_sKey_Mutil and
                    // increments m_iKey_Cnt once for each worker that succeeds.
                    TaxNoDelMutil(0, sKey_arary, win, bDelLine);


                    win.Close();
                }
            }

            // m_iKey_Cnt is not reset in this method, so its value here includes whatever it held
            // before the issue call.
            if (m_iKey_Cnt > 0)
            {

                bSell = true;

                if (bDelLine)
                {
                    if (m_sKey_Mutil != string.Empty)
                    {
                        // The list starts with a comma, so it is stripped before splitting. Each
                        // entry is a key returned by a successful worker and is used to find the
                        // row to remove from the selection table.
                        string[] sIssuedKeys = m_sKey_Mutil.Substring(1).Split(',');
                        ProgressDialog delWin = new ProgressDialog();
                        delWin.Show(this.Owner, Properties.Resources.Str06078, double.Parse(sIssuedKeys.Length.ToString()));
                        for (int i = 0; i < sIssuedKeys.Length; i++)
                        {
                            delWin.Increase();
                            // The flag is held false during each single row delete and set back to
                            // true right after it.
                            m_bSelectSumViewYn = false;
                            GVar.Db.DataRowDelete(m_dtTable_Select, sIssuedKeys[i]);
                            m_bSelectSumViewYn = true;
                        }
                        delWin.Close();
                    }
                }

                // Runs only when at least one key succeeded, whether or not rows were removed.
                SendDataChangedMsg();
            }
            return bSell;
        }
        /// <summary>
        /// 첫번재 세금계산서 발행일 때 전자세금계사서 발행 번호를 업데이트 한다.
        /// </summary>
        private void UpdateStartSerial_Mast()
        {
            //첫번재 출력일때 해당키 업데이트
            //1. 키 얻기
            //2. 업데이트

            if (m_sPrnno != "")
            {
                // m_sPrnno is the comma-prefixed list left by the last issue run. Each distinct
                // entry gets its serial values written by UpdateStartSerial_Det.
                string[] sKey_arary = m_sPrnno.Substring(1).Split(',').Distinct().ToArray();

                ProgressDialog win = new ProgressDialog();
                win.Show(Owner, "일련번호 업데이트 중..", double.Parse(sKey_arary.Length.ToString()));

                for (int i = 0; i < sKey_arary.Length; i++)
                {
                    win.Increase();
                    UpdateStartSerial_Det(sKey_arary[i]);
                }

                win.Close();

            }
        }
        /// <summary>
        /// 해당 키의 일련번호 업데이트
        /// </summary>
        private void UpdateStartSerial_Det(string _sKey)
        {
            string sSql = string.Empty;
            // SetStartSerial runs before the three text boxes are parsed, so their current content
            // is what gets written.
            SetStartSerial();

            long lTaxSn, lBookNo, lIsueNo, lKey;
            // All four values must parse as long, otherwise nothing is written. Because of this,
            // only numeric text ever reaches the SQL below.
            if (!long.TryParse(txtTaxSn.Text, out lTaxSn) || !long.TryParse(txtBookNo.Text, out lBookNo)
                || !long.TryParse(txtIsueNo.Text, out lIsueNo) || !long.TryParse(_sKey, out lKey))
            {
                return;
            }

            // Writes the tax serial, book number and issue number onto the invoice master row
            // whose midx is the given key.
            sSql = @"UPDATE sale_tax_m SET";
            sSql += " taxsn = " + lTaxSn.ToString();
            sSql += " ,bookno1 = " + lBookNo.ToString();
            sSql += " ,bookno2 = " + lIsueNo.ToString();
            sSql += " WHERE ";
            sSql += " midx = " + lKey.ToString();
            GVar.Db.ExecuteNonQuerySilent(sSql);
        }
        /// <summary>
        /// 미발행 세금계산서 
        /// </summary>
        private void UnPrnTaxNO_Mutil()
        {
            // With no rows loaded there is nothing to cancel, and no dialog is shown.
            if (m_dtTable.Rows.Count == 0)
            {
                return;
            }

            // Random billing mode asks for an extra confirmation before the general checks run.
            if (rdoBill_Random.IsChecked == true)
            {
                if (System.Windows.MessageBox.Show(Properties.Resources.Str06260, Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                {
                    return;
                }
            }
            
            //홈텍스에서 삭제 되었다면 시스템에도 미발행 상태이여야 함.

            bool bPrnTax = ChkTaxYn();
            // When ChkTaxYn returns true, cancelling is refused and a message explains why.
            if (bPrnTax)
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str06082 + "\n\n" + Properties.Resources.Str06084,
                   Properties.Resources.Str01055);
                return;
            }

            if (System.Windows.MessageBox.Show(Properties.Resources.Str05665, Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
            {
                return;
            }

            this.Cursor = Cursors.Wait;

            // TaxNoDelMutil_Det fills m_sKey_Mutil with the mkey of each row to remove, and
            // m_iKey_Cnt counts the successful cancels.
            m_sKey_Mutil = string.Empty; //리턴값으로 받는다.
            string sKeyText;

            sKeyText = string.Empty;
            m_iKey_Cnt = 0;
            int iCount;

            iCount = 0;

            // The cancel notice mail is offered only when the form option is set, and it is sent
            // before any cancel is done.
            if (bool.Parse(m_cfgForm.GetValue("chkTaxCancelMail", false.ToString())))
            {
                string sTitle = string.Empty;
                sTitle = Properties.Resources.Str01052;

                if (MsgBox.ShowYesNo("거래처 e메일로 세금계산서 발행취소 안내 메일을 전송 하시겠습니까?", sTitle, true) == MessageBoxResult.Yes)
                {
                    SendMail(false, true);
                }
            }

            //선택된 건만 발행취소
            foreach (DataRowView rowSelected in dataGrid1.SelectedItems)
            {
                // Builds a comma-separated list of prnsn values with no leading or trailing comma.
                // For example, three selected rows with prnsn 4, 4 and 9 give "4,4,9".
                iCount++;

                if (iCount == dataGrid1.SelectedItems.Count)
                {
                    sKeyText += string.Format("{0}", rowSelected.Row["prnsn"].ToString());
                }
                else
                {
                    sKeyText += string.Format("{0},", rowSelected.Row["prnsn"].ToString());
                }
            }


            if (sKeyText != string.Empty)
            {
                // Distinct collapses repeated prnsn values, so "4,4,9" becomes two cancel jobs.
                string[] sDdkey_array_real = sKeyText.Split(',').Distinct().ToArray();

                ProgressDialog win = new ProgressDialog();
                win.Show(this.Owner, Properties.Resources.Str06261, (double)sDdkey_array_real.Length);
                // Mode 1 cancels. For each success, the mkey of every row in m_dtTable whose prnsn
                // equals the returned key is appended to m_sKey_Mutil.
                TaxNoDelMutil(1, sDdkey_array_real, win);
                win.Close();
            }

            if (m_iKey_Cnt > 0)
            {                
                if (m_sKey_Mutil != string.Empty)
                {
                    // m_sKey_Mutil starts with a comma, so Substring(1) drops it before splitting
                    // into the mkeys to delete.
                    string[] sDdkey_array_real = m_sKey_Mutil.Substring(1).Split(',');

                    for (int i = 0; i < sDdkey_array_real.Length; i++)
                    {
                        GVar.Db.DataRowDelete(m_dtTable, sDdkey_array_real[i]);
                    }
                }

                // The grid is reloaded after the local row deletes, and a success message follows.
                SaleDataRefresh();
                FloatMsg.Show(Properties.Resources.Str06086, this);
            }
            else
            {
                //미발행 할 수 없습니다.
                FloatMsg.Show(Properties.Resources.Str06085, this);
            }

            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Cancels every invoice recorded in m_sPrnno by the last issue run, then rebuilds the
        /// selection grid from the backup taken in PrnTaxNO_Mutil.
        /// </summary>
        private void UnTempPrnTaxNO_Mutil()
        {
            m_sKey_Mutil = string.Empty; //리턴값으로 받는다.
            m_iKey_Cnt = 0;

            this.Cursor = Cursors.Wait;

            if (m_sPrnno != string.Empty)
            {
                // Keys that are already distinct are still deduplicated here, because the same key
                // can arrive from several workers.
                string[] sDdkey_array_real = m_sPrnno.Substring(1).Split(',').Distinct().ToArray();
                if (sDdkey_array_real.Length > 0)
                {
                    var win = new WaitDialog(Application.Current.MainWindow,Properties.Resources.Str08090);
                    // No progress dialog is passed, so the chunks wait silently behind the wait
                    // dialog.
                    TaxNoDelMutil(1, sDdkey_array_real);
                    win.Close();
                }
            }

            if (m_iKey_Cnt > 0)
            {
                // The backup exists only once after each issue run. After a restore it is set to
                // null, so a second rollback falls back to re-running the query.
                if (m_dtTable_Select_Back != null)
                {
                    if (m_dtTable_Select != null)
                        m_dtTable_Select = null;
                    dataGrid1_Select.ItemsSource = null;
                    dataGrid1_Select.SelectedItems.Clear();
                    // Restoring from a Copy drops the primary key, so it is created again on mkey
                    // before the table is rebound.
                    m_dtTable_Select = m_dtTable_Select_Back.Copy();
                    GVar.Db.CreateTablePrimaryKey(m_dtTable_Select, "mkey");
                    dataGrid1_Select.ItemsSource = m_dtTable_Select;
                    m_dtTable_Select_Back = null;
                }
                else
                {
                    // Raising Click on the query button reloads the selection table through its
                    // normal handler.
                    btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                }
            }
            else
            {
                //미발행 할 수 없습니다.
                FloatMsg.Show(Properties.Resources.Str06085, this);
            }

            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Cancels the invoices of the last issue run except those listed in m_sPrnno_Succ. Rows
        /// for listed keys are removed from the selection table instead. Returns true when no
        /// cancel was needed or at least one cancel succeeded.
        /// </summary>
        private bool DeleteTaxNO_Mutil() 
        {
            bool bSell = false;
            int i,j;
            string sKeyText = string.Empty;
            string[] sDdkey_array_real;
            string[] sDdkey_array_real2;

            bSell = false;
            m_sKey_Mutil = string.Empty; //리턴값으로 받는다.
            m_iKey_Cnt = 0;

            sDdkey_array_real = m_sPrnno.Substring(1).Split(',').Distinct().ToArray();
            // With no success list, every issued key is cancelled.
            if (m_sPrnno_Succ == "")
            {
                if (sDdkey_array_real.Length > 0)
                {
                    var win = new WaitDialog(Application.Current.MainWindow, Properties.Resources.Str08090);
                    TaxNoDelMutil(1, sDdkey_array_real);
                    win.Close();
                }
                else
                {
                    bSell = true;
                }
            }
            else
            {
                sDdkey_array_real2 = m_sPrnno_Succ.Substring(1).Split(',').Distinct().ToArray();
                // sKeyText starts as a copy of m_sPrnno, and each key found in the success list is
                // removed from it.
                sKeyText = m_sPrnno;
                for (i = 0; i < sDdkey_array_real.Length; i++)
                {
                    for (j = 0; j < sDdkey_array_real2.Length; j++)
                    {
                        if (sDdkey_array_real[i].ToString() == sDdkey_array_real2[j].ToString())
                        {
                            // The flag is held false during each row delete and set back to true
                            // right after it.
                            m_bSelectSumViewYn = false;
                            GVar.Db.DataRowDelete(m_dtTable_Select, sDdkey_array_real2[j]);
                            m_bSelectSumViewYn = true;
                            // Rebuilds the list without the matched key. For example, ",11,12,13"
                            // with 12 matched splits to "",11,12,13; Skip(1) drops the empty part,
                            // the filter removes 12, and the result is ",11,13".
                            sKeyText = string.Concat(sKeyText.Split(',').Skip(1).Where(s => s != sDdkey_array_real2[j]).Select(s => "," + s));
                            break;
                        }
                    }
                }

                if (sKeyText != "")
                {
                    // A lone comma means no keys remain to cancel, so nothing is submitted.
                    if (sKeyText != ",")
                    {
                        sDdkey_array_real = sKeyText.Substring(1).Split(',').Distinct().ToArray();
                        if (sDdkey_array_real.Length > 0)
                        {
                            var win = new WaitDialog(Application.Current.MainWindow, Properties.Resources.Str08090);
                            TaxNoDelMutil(1, sDdkey_array_real);
                            win.Close();
                        }
                    }
                }
                else
                {
                    bSell = true;
                }
            }

            // bSell is set to true only when at least one cancel worker succeeded.
            if (bSell == false && m_iKey_Cnt > 0)
            {
                bSell = true;                
            }

            return bSell;   
        }

        /// <summary>
        /// 회계프로그램 연동 전표 생성
        /// </summary>
        private void InsertAccountbook_Mutil()
        {
            // Account entries are created only when the DB config value is not "False". It is
            // treated as on when missing.
            if (GVar.ConfigDB.GetValue("세금계산서회계자동생성(매출)", true.ToString()) == false.ToString())
            {
                return;
            }

            int i,j;
            string sKeyText = string.Empty;
            string[] sDdkey_array_real = m_sPrnno.Substring(1).Split(',').Distinct().ToArray();
            string sMsg = string.Empty;
            // The wait message depends on whether the account database is licensed.
            if (GVar.License.IsAcntDbLicensed)
            {
                sMsg = Properties.Resources.Str06150;
            }
            else
            {
                sMsg = Properties.Resources.Str06151;
            }

            var win = new WaitDialog(Application.Current.MainWindow, sMsg);
            // Mode 2 runs the workers for account-entry creation. TaxNoDelMutil_Det skips
            // collecting results for this mode, so m_iKey_Cnt and the result lists are left
            // unchanged.
            if (m_sPrnno_Succ == "")
            {
                TaxNoDelMutil(2, sDdkey_array_real);
            }
            else
            {
                string[] sDdkey_array_real2 = m_sPrnno_Succ.Substring(1).Split(',').Distinct().ToArray();
                sKeyText = m_sPrnno;
                for (i = 0; i < sDdkey_array_real.Length; i++)
                {
                    for (j = 0; j < sDdkey_array_real2.Length; j++)
                    {
                        if (sDdkey_array_real[i].ToString() == sDdkey_array_real2[j].ToString())
                        {
                            // Removes a listed success from the list by plain text replacement.
                            // For example, ",11,12,13" with 12 matched becomes ",11,13".
                            sKeyText = sKeyText.Replace("," + sDdkey_array_real2[j], "");
                            break;
                        }
                    }
                }

                if (sKeyText != "")
                {
                    if (sKeyText != ",")
                    {
                        sDdkey_array_real = sKeyText.Substring(1).Split(',').Distinct().ToArray();
                        if (sDdkey_array_real.Length > 0)
                        {
                            TaxNoDelMutil(2, sDdkey_array_real);
                        }
                    }
                }
            }
            win.Close();
        }

        /// <summary>
        /// 세금계산서 멀티, _iType = 0 발행, _iType = 1 발행취소
        /// </summary>
        private void TaxNoDelMutil(int _iType, string[] _sDdkey_array_real, ProgressDialog _progWin = null, bool _bDelLine = false)
        {
            // k is computed below but not used afterwards.
            int i, j, k;
            int iLoopCnt = 0;
            int iTotalCount = 3;
            int iListCount = 0;

            // The chunk size comes from the DB config, defaulting to 3. int.Parse throws if the
            // stored value is not an integer.
            iTotalCount = int.Parse(GVar.ConfigDB.GetValue("매출세금계산서멀티개수", "3"));
            int iLength = _sDdkey_array_real.Length;
            // Example: 8 keys with chunk size 3 give iLoopCnt 2 and remainder j 2. Full chunks
            // start at 0 and 3, and a last chunk of 2 starts at 6.
            iLoopCnt = iLength / iTotalCount;
            j = iLength % iTotalCount;
            k = iLoopCnt;
            if (j > 0)
            {
                k++;
            }

            // For this one database user, a cancel first looks up the account entries linked to
            // the invoices. Each entry is sent to TransDEL with its date as yyyyMMdd and its
            // transseq.
            if (GVar.Db.DbUser == "demo0001")
            {
                string sMidxs = string.Join(",", _sDdkey_array_real);

                if (_iType == 1) //발행취소
                {
                    string sDealDate = string.Empty;
                    string sTransSeq = string.Empty;
                    DataTable dt = new DataTable();
                    string sSql = string.Empty;

                    sSql = @"SELECT a.midx, a.dealdate, a.transseq";
                    sSql += " FROM accountbook_m a";
                    sSql += " INNER JOIN sale_tax_m AS b ON a.midx=b.accountbook_code";
                    // The keys are joined directly into the IN list, so they must be numeric midx
                    // values for this query to run.
                    sSql += string.Format(" AND b.midx IN ({0})", sMidxs);
                    dt = GVar.Db.GetDataTable(sSql);
                    if (dt != null)
                    {
                        var amaranth = BaseClasses.modAmaranth10.Instance;

                        for (int nRow = 0; nRow < dt.Rows.Count; nRow++)
                        {
                            sDealDate = ((DateTime)dt.Rows[nRow]["dealdate"]).ToString("yyyyMMdd");
                            sTransSeq = dt.Rows[nRow]["transseq"].ToString();
                            amaranth.TransDEL(dt.Rows[nRow]["midx"].ToString(), sDealDate, sTransSeq);
                        }
                    }
                }
            }

            // Chunks run one after another. Each call to TaxNoDelMutil_Det blocks until every
            // worker in that chunk has finished.
            if (iLoopCnt > 0)
            {
                iListCount = 0;
                for (i = 0; i < iLoopCnt; i++)
                {
                    TaxNoDelMutil_Det(iListCount, iTotalCount, _sDdkey_array_real, _iType, _progWin, _bDelLine);
                    iListCount = iListCount + iTotalCount;
                }
            }

            if (j > 0)
            {
                // The remainder chunk uses the start index left after the full chunks, so every
                // key is submitted exactly once.
                TaxNoDelMutil_Det(iListCount, j, _sDdkey_array_real, _iType, _progWin, _bDelLine);
            }
        }

        /// <summary>
        /// 세금계산서 멀티 실행
        /// </summary>
        /// <param name="_iStart">시작건수</param>
        /// <param name="_iCap">시작건에서 몇건까지</param>
        /// <param name="_sDdkey_array_real">No배열</param>
        /// <param name="_iType">0=발행, 1=미발행</param>
        private void TaxNoDelMutil_Det(int _iStart, int _iCap, string[] _sDdkey_array_real
            , int _iType, ProgressDialog _progWin = null, bool _bDelLine = false)
        {
            int i;
            int k = 0;
            int j = 0;
            int iListCount = 0;
            string strDebts = string.Empty;

            if (m_dtTable != null)
            {
                // The row count is captured before any worker runs. The cancel matching below
                // scans only this many rows of m_dtTable.
                iListCount = m_dtTable.Rows.Count;
            }
            i = _iStart;

            // One reset event and one worker per key in this chunk. i walks the shared key array
            // from _iStart.
            ManualResetEvent[] doneEvents = new ManualResetEvent[_iCap];
            CallaVel.BaseClasses.ModTaxMutilThread[] taxTth = new CallaVel.BaseClasses.ModTaxMutilThread[_iCap];

            // 발행일때 첫 청크에서 발행 로그용 midx 수집을 초기화한다.
            if (_iType == 0)
            {
                // The midx bag and issue time persist across chunks through fields. A new run
                // starts them at the first chunk, or when a previous run cleared the bag.
                if (_iStart == 0 || m_MidxBag == null)
                {
                    m_MidxBag = new System.Collections.Concurrent.ConcurrentBag<int>();
                    this.sIssueTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    iLogWritten = 0;
                }
            }
            var midxBag = _iType == 0 ? m_MidxBag : null;

            for (j = 0; j < _iCap; j++)
            {
                doneEvents[j] = new ManualResetEvent(false);

                if (_iType == 0) // 발행일때 옵션값 파라미터로보냄
                {
                    // For issuing, every option is read from the form's fields and controls on the
                    // calling thread and passed to the worker with the copied selection table and
                    // the shared midx bag.
                    CallaVel.BaseClasses.ModTaxMutilThread taxMutilThread = new CallaVel.BaseClasses.ModTaxMutilThread(_iType, _sDdkey_array_real[i], doneEvents[j], m_dtTable_Select_Mutil, m_sOcode, m_bWritedate_yn, m_dWritedate
                        , m_iRecveid_yn, m_iCard_yn, m_bDealdate_yn, m_dDealdate, m_bPrnSum, m_bProjectView, m_SaleMastUpdateNo
                        , dtpDate.Text1, dtpDate.Text2, cmbAcntType_Stand.SelectedIndex, cmb0Skip.SelectedIndex
                        , rdoGrid_Sum.IsChecked.Value, rdoGrid_Detail.IsChecked.Value, rdoGrid_Product.IsChecked.Value, rdoGrid_Dealnum.IsChecked.Value, rdoGrid_DealnumSum.IsChecked.Value, dtpDate.SelectedDate2.Year.ToString(), cmbOffice.SelectedValue.ToString()
                        , m_sPname_TaxY, m_sPname_TaxN, cmbCardView.SelectedIndex, cmbCashView.SelectedIndex, m_iTaxclassification, _bDelLine, cmbInputTypeShop.SelectedIndex,midxBag);
                    taxTth[j] = taxMutilThread;
                    // The slot index j is passed as state, and each worker signals its own event
                    // when it finishes.
                    ThreadPool.QueueUserWorkItem(taxMutilThread.ThreadPoolCallback, j);
                }
                else // 발행취소일때
                {
                    // For cancel and account modes, only the mode, key, event and tax
                    // classification matter. All other arguments are empty defaults.
                    CallaVel.BaseClasses.ModTaxMutilThread taxMutilThread = new CallaVel.BaseClasses.ModTaxMutilThread(_iType, _sDdkey_array_real[i], doneEvents[j], null, "", false, default(DateTime)
                        , 0, 0, false, default(DateTime), false, false, -1
                        , "", "", 0, 0
                        , false, false, false, false, false, "", ""
                        , "", "", 0, 0, m_iTaxclassification, false, 0, null);
                    taxTth[j] = taxMutilThread;
                    ThreadPool.QueueUserWorkItem(taxMutilThread.ThreadPoolCallback, j);
                }

                i++;
            }

            // STA(UI) 스레드는 이벤트를 하나씩 대기하며 진행률을 올린다.
            if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA)
            {
                foreach (WaitHandle ev in doneEvents)
                {
                    if (_progWin != null)
                    {
                        _progWin.Increase();
                    }
                    WaitHandle.WaitAny(new WaitHandle[] { ev });
                }
            }
            else
            {
                WaitHandle[] waitHandles = doneEvents;
                WaitHandle.WaitAll(waitHandles);
            }

            // 발행의 마지막 청크 여부
            bool isLastChunk = (_iType == 0) && (_iStart + Math.Min(_iCap, Math.Max(0, (_sDdkey_array_real != null ? _sDdkey_array_real.Length : 0) - _iStart)) >= (_sDdkey_array_real != null ? _sDdkey_array_real.Length : 0));

            // Mode 2 collects no results. Only workers that report success change the shared
            // counters and lists.
            if (_iType != 2 && taxTth.Length > 0)
            {
                for (j = 0; j < taxTth.Length; j++)
                {
                    if (taxTth[j].m_bSuccYn == true)
                    {
                        m_iKey_Cnt++;

                        if (_iType == 0)
                        {
                            // Each issued invoice gets its serial values written using the code
                            // the worker returned.
                            UpdateStartSerial_Det(taxTth[j].m_SnewCode_Return);
                            // Returned values are appended as-is. Later readers strip the first
                            // character before splitting, so each value is expected to begin with
                            // a comma.
                            m_sPrnno += taxTth[j].m_sPrnno_Return;
                            m_sKey_Mutil += taxTth[j].m_sKey_Return;


                            if (GVar.Db.DbUser == "demo0001")
                            {
                                strDebts += taxTth[j].m_sPrnno_Return;
                            }
                        }
                        else if (_iType == 1)
                        {
                            // For a cancel, every loaded row whose prnsn matches the returned
                            // key is queued for removal. m_dtTable is read directly, so rows
                            // hidden by a grid filter are removed too.
                            if (iListCount > 0)
                            {
                                for (k = 0; k < iListCount; k++)
                                {
                                    DataRow row = m_dtTable.Rows[k];
                                    if (row["prnsn"].ToString() == taxTth[j].m_sKey_Return)
                                    {
                                        m_sKey_Mutil += string.Format(",{0}", row["mkey"].ToString());
                                    }
                                }
                            }
                        }
                    }
                }

                // For the one listed database user, issued invoices whose account entries still
                // have transseq 0 are numbered per deal date.
                if (GVar.Db.DbUser == "demo0001" && m_iKey_Cnt > 0 && _iType == 0)
                {
                    // Amaranth10의 transseq 생성
                    string strQuery = "";
                    strQuery += " SET @cur_date := '';";
                    strQuery += " SET @seq := 0;";
                    strQuery += " UPDATE accountbook_m a";
                    strQuery += " INNER JOIN (";
                    strQuery += " SELECT m1.midx, m1.dealdate,";
                    // Numbering continues from the highest nonzero transseq on that date. Example:
                    // existing max 4 on a date with two new rows, ordered by dealseq, gives 5 and
                    // then 6.
                    strQuery += " @seq := IF(@cur_date = m1.dealdate, @seq + 1, (";
                    strQuery += " SELECT IFNULL(MAX(m2.transseq), 0) + 1";
                    strQuery += " FROM accountbook_m m2";
                    strQuery += " WHERE m2.dealdate = m1.dealdate AND m2.transseq <> 0";
                    strQuery += " )) AS new_transseq,";
                    strQuery += " @cur_date := m1.dealdate";
                    strQuery += " FROM accountbook_m m1";
                    strQuery += " INNER JOIN sale_tax_m AS t ON m1.midx=t.accountbook_code";
                    strQuery += " WHERE m1.transseq = 0";
                    strQuery += string.Format(" AND t.midx IN ({0})", strDebts.TrimStart(new Char[] { ',' }));
                    strQuery += " ORDER BY m1.dealdate, m1.dealseq";
                    strQuery += " ) AS seqs";
                    strQuery += " ON a.midx = seqs.midx";
                    strQuery += " SET a.transseq = seqs.new_transseq;";

                    // The linked entries are re-read and passed to TransInsert only if the update
                    // changed at least one row.
                    if (GVar.Db.ExecuteNonQuerySilent(strQuery) > 0)
                    {
                        //transseq 값 가져와서 Amaranth10에 전송
                        string sSql = string.Empty;
                        sSql = @"SELECT a.midx, a.dealdate, a.transseq";
                        sSql += " FROM accountbook_m a";
                        sSql += " INNER JOIN sale_tax_m AS b ON a.midx=b.accountbook_code";
                        sSql += string.Format(" AND b.midx IN ({0})", strDebts.TrimStart(new Char[] { ',' }));
                        DataTable dt = new DataTable();
                        dt = GVar.Db.GetDataTable(sSql);
                        if (dt != null)
                        {
                            var amaranth = BaseClasses.modAmaranth10.Instance;

                            for (int nRow = 0; nRow < dt.Rows.Count; nRow++)
                            {
                                amaranth.TransInsert(GMod.ConvertToInt(dt.Rows[nRow]["midx"]));
                            }
                        }
                    }
                }


            }

            // 발행의 마지막 청크에서 발행 로그를 한 번만 기록한다.
            if (_iType == 0 && isLastChunk && m_MidxBag != null && !m_MidxBag.IsEmpty &&
                Interlocked.CompareExchange(ref iLogWritten, 1, 0) == 0)
            {
                // Logs the count together with the lowest and highest positive midx. Example: a
                // bag holding 5, 9, 9, 0 and 7 gives count 3, range 5 to 9.
                var list = m_MidxBag.Where(x => x > 0).Distinct().ToList();
                if (list.Count > 0)
                {
                    int bgnRange = list.Min();
                    int endRange = list.Max();
                    int cntCompleted = list.Count;
                    m_dbObject.WriteInnerPrnLog(cntCompleted, bgnRange, endRange, sIssueTime);
                }

                // Clearing these fields makes the next issue run start a fresh bag and issue time.
                m_MidxBag = null;
                sIssueTime = null;
                iLogWritten = 0;
            }
        }
        
        
        /// <summary>
        /// 회계프로그램에 사용불가한 문자 제거
        /// </summary>
        private void SetCompNameNoCom()
        {
            // Quotes are removed only when automatic account-entry creation is on. The setting
            // defaults to on when missing.
            if(GVar.ConfigDB.GetValue("세금계산서회계자동생성(매출)", true.ToString()) == true.ToString())
            {
                if (m_dtTable_Select != null && m_dtTable_Select.Rows.Count > 0)
                {
                    for (int i = 0; i < m_dtTable_Select.Rows.Count; i++)
                    {
                        DataRow row = m_dtTable_Select.Rows[i];
                        // Removes single quotes from comp_name_real2. This value is also part of
                        // the invoice key built in PrnTaxNO_Mutil, so rows that differed only by a
                        // quote now share one key.
                        row["comp_name_real2"] = row["comp_name_real2"].ToString().Replace("'", "");
                        
                        // AcceptChanges keeps the edit from counting as a pending change in the
                        // table.
                        row.AcceptChanges();
                    }
                }
            }
        }

        /// <summary>
        /// 집계발행된 건을 한건 발행건 제외하여 표시 Sheet 화면 세팅
        /// </summary>
        private void RefreshSheet_DealnumSum_New()
        {
            // m_bPrnSum is passed to each issuing worker, so this view issues in summary mode.
            m_bPrnSum = true;

            // m_key_code is saved before the SQL is built and restored afterwards, unless it was
            // -1.
            int iKeyCode = m_key_code;

            string strSQL = GetSqlSelect_DealnumSum_New();

            // Order type 4 sorts first by mkey_ccode, and the grid's group sort below is then left
            // unchanged.
            if (cmbOrderType.SelectedIndex == 4)
            {
                strSQL += " ORDER BY mkey_ccode, a.dealnum asc, a.tax_yn";
            }
            else
            {
                strSQL += " ORDER BY a.dealnum asc, a.tax_yn";
            }
            
            if (iKeyCode != -1)
            {
                m_key_code = iKeyCode;
            }

            int iFindRowHandle;
            // The current issue-target details are read before the selection table is replaced,
            // and they are applied back to the new table by SetIssueTargetKeys.
            DataTable dtTable = GetIssueTargetDetails(out iFindRowHandle);

            if (m_dtTable_Select != null)
            {
                m_dtTable_Select.Dispose();
            }

            // The old table is disposed, and a fresh one is loaded from the built SQL and keyed on
            // mkey.
            m_dtTable_Select = GVar.Db.GetDataTable(strSQL);
            SetIssueTargetKeys(2, dtTable, iFindRowHandle);
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Select, "mkey");

            // Quotes are removed before binding, so the grid and any later issue use the cleaned
            // company names.
            SetCompNameNoCom();

            // 영수증 표시 컬럼 세팅
            if (m_cfgForm.GetValue("chkViewR", false.ToString()) == true.ToString())
            {
                SetReceiveView();
            }

            dataGrid1_Select.ItemsSource = m_dtTable_Select;

            // Groups by comp_name_real unless grouping is hidden or the table is empty. With order
            // type 4, the sort order of the grouped column is not set here.
            if (chkHideGroup.IsChecked == false && m_dtTable_Select.Rows.Count > 0)
            {
                comp_name_real_select.Name = "거래번호";
                dataGrid1_Select.Columns["comp_name_real"].GroupIndex = 0;
                if (cmbOrderType.SelectedIndex != 4)
                {
                    dataGrid1_Select.Columns["comp_name_real"].SortOrder = (cmbOrderIng.SelectedIndex == 0) ? DevExpress.Data.ColumnSortOrder.Ascending : DevExpress.Data.ColumnSortOrder.Descending;
                }
                dataGrid1_Select.ExpandAllGroups();
            }

            if (m_dtTable_Select.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
            }

            // Recalculates the selection summary after the table has been rebound.
            SelectSumView();
        }
    }
}
#pragma warning restore IDE1006 // 명명 스타일

/*
 * Implements the reversal actions of the POS sale search dialog: changing a sale's payment method,
 * cancelling a credit entry, cancelling a receivable (미수금) deposit, and a full return that creates
 * a negative copy of a sale. Each action reads the focused grid row into ResultMasterIdx and
 * M_iReceiveType during validation, asks for confirmation, does its database work and, on success,
 * sets DialogResult to true, which closes the dialog. For the full return, the chosen master and
 * detail rows are copied into m_dtTable_M_SaleMst and m_dtTable_M_SaleDet with their amounts
 * negated. The master is inserted first so its new midx can be stamped into the details; the
 * details are inserted next and the refund receipt is recorded after that. If a later step fails,
 * the inserted sale is rolled back. When the POS monitoring config is "1", which is its default,
 * ModPosProc calls are made around these operations.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using J3Main.DbObject;
using MjLib;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// PosSaleFindWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PosSaleFindWindow : Window
    {
        /// <summary>
        /// Hands the focused row back as the dialog result: its midx and receivetype are stored for
        /// the caller, and DialogResult true closes the window. A negative row handle, or a row
        /// that is not a DataRowView, shows the not-selected message and leaves the dialog open.
        /// </summary>
        private void DataSelect()
        {
            int rowHandle = this.dataview.FocusedRowHandle;
            if (rowHandle < 0)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return;
            }

            DataRowView cRow = this.dataGrid1.GetRow(rowHandle) as DataRowView;
            if (cRow == null)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return;
            }
            else
            {
                // receivetype goes through ToString before int.Parse, so any numeric column type
                // works. A DBNull value becomes an empty string and makes int.Parse throw a
                // FormatException.
                this.M_iReceiveType = int.Parse(cRow.Row["receivetype"].ToString());
                this.ResultMasterIdx = (int)cRow.Row["midx"];
            }

            this.DialogResult = true;
        }

        // 결제취소 클릭
        private void btnRecvCancel_Click(object sender, RoutedEventArgs e)
        {
            // The arrow cursor comes back here even when RecvCancel returns early through
            // validation or the user's No.
            this.Cursor = Cursors.Wait;
            this.RecvCancel();
            this.Cursor = Cursors.Arrow;
        }

        #region 결제취소

        /// <summary>
        /// Cancels the receipts of a sale made today so the user can take payment again with
        /// another method. If no tax-refund receipt is involved, PosUpdateCancel is tried first;
        /// RecvMinus(true) runs when a refund receipt exists or PosUpdateCancel fails. The sale's
        /// tax data is then removed, and the dialog closes with returnType RECV_CANCEL.
        /// </summary>
        private void RecvCancel()
        {
            String sPosMsg = "결제취소가 완료되었습니다.\n\n변경할 결제방법으로 포스화면에서 입금처리하시면 됩니다.";


            if (!RecvCancelValidate())
            {
                return;
            }

            if (MsgBox.ShowYesNo("정말 선택한 판매건에 대해 [결제변경]을 하시겠습니까?\n\n※ [결제변경]이란 현금을 카드로 바꾸는 것과 같이\n계산방법을 변경하기 위한 기능입니다.", Properties.Resources.Str02760, false) == MessageBoxResult.No)
            {
                return;
            }

            // The monitoring config defaults to "1" when it is missing, so monitoring is on unless
            // it is explicitly set to something else.
            if (GVar.ConfigDB.GetValue("POS모니터링수집", "1") == "1")
            {
                BaseClasses.ModPosProc.Proc_Init(this.ResultMasterIdx, 1, 0);
            }

            // With the tax-refund add-on on, the query looks for one uncancelled receipt of this
            // deal that is linked to refund data with a positive recv_tot_price. Finding one
            // forces the RecvMinus path below.
            bool existsTaxRefundCase = false;
            if (GVar.ConfigDB.AddonTaxRefund == true)
            {
                string sql = "SELECT r.nidx FROM receive AS r";
                sql = sql + " INNER JOIN taxrefunddata AS t ON r.taxRefund_Key = t.midx";
                sql = sql + " WHERE r.dealidx = " + this.ResultMasterIdx.ToString();
                sql = sql + " AND r.cancel_flag = 0 AND t.recv_tot_price > 0 LIMIT 1";

                DataTable table = GVar.Db.GetDataTable(sql, true, false);
                if (table != null && table.Rows.Count > 0)
                {
                    existsTaxRefundCase = true;
                }
            }

            // The || short-circuits. In a tax-refund case PosUpdateCancel is never called;
            // otherwise RecvMinus(true) runs only when PosUpdateCancel returns false.
            if (existsTaxRefundCase || !RecvPayTable.PosUpdateCancel(GVar.Db, this.ResultMasterIdx))
            {
                if (!RecvMinus(true))
                {
                    if (GVar.ConfigDB.GetValue("POS모니터링수집", "1") == "1")
                    {
                        BaseClasses.ModPosProc.Proc_End();
                    }
                    System.Windows.MessageBox.Show("결제취소 중 오류가 발생하였습니다.", Properties.Resources.Str01055);
                    return;
                }
            }

            // Tax data is deleted only after one of the two receipt-cancel paths has succeeded; a
            // RecvMinus failure returns before this point.
            SaleTaxTable dbSaleTax = new SaleTaxTable(GVar.Db);
            dbSaleTax.PosDelTax(GVar.Db, this.ResultMasterIdx);

            System.Windows.MessageBox.Show(sPosMsg, Properties.Resources.Str01055);
            this.Cursor = Cursors.Arrow;
            // returnType tells the caller which action closed the dialog, alongside DialogResult.
            this.returnType = PosFindSlipReturnType.RECV_CANCEL;
            if (GVar.ConfigDB.GetValue("POS모니터링수집", "1") == "1")
            {
                BaseClasses.ModPosProc.Proc_End();
            }
            this.DialogResult = true;
        }

        /// <summary>
        /// Besides rejecting bad selections with a message, this reloads ResultMasterIdx and
        /// M_iReceiveType from the focused row, and RecvCancel depends on both after it returns
        /// true. The checks run in order, and the first failure ends the method.
        /// </summary>
        private bool RecvCancelValidate()
        {
            string sql;

            int rowHandle = this.dataview.FocusedRowHandle;
            if (rowHandle < 0)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return false;
            }

            DataRowView cRow = this.dataGrid1.GetRow(rowHandle) as DataRowView;
            if (cRow == null)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return false;
            }
            else
            {
                this.ResultMasterIdx = (int)cRow.Row["midx"];
                this.M_iReceiveType = int.Parse(cRow.Row["receivetype"].ToString());
            }

            // The direct (double) cast needs tot_amt to be stored as a double; any other column
            // type throws an InvalidCastException.
            double _total = (double)(cRow.Row["tot_amt"]);
            string dealdate = cRow.Row["dealdate"].ToString();

            // 미수금취소는 허용하지 않는다.
            if (this.M_iReceiveType == 1)
            {
                MessageBox.Show("미수금 입금은 [결제변경] 처리를 할 수 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            // 마이너스건 수정 시도
            if (_total < 0)
            {
                MessageBox.Show("마이너스건은 [결제변경] 처리를 할 수 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            // The window's receipt table must hold at least one row; a null or empty table counts
            // as nothing received.
            if (this.m_dtTable_receipt == null || this.m_dtTable_receipt.Rows.Count == 0)
            {
                MessageBox.Show("입금액이 없는 건은 [결제변경] 처리를 할 수 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            // An amount of 0 means nothing was received for the sale, so there is no payment to
            // change.
            if (double.Parse(cRow.Row["amount"].ToString()) == 0)
            {
                MessageBox.Show("입금액이 없는 건은 [결제변경] 처리를 할 수 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            // 오늘 판매한 건만 시도할 수 있음
            if (dealdate != DateTime.Today.ToString())
            {
                // The check above compares text: dealdate.ToString() must equal
                // DateTime.Today.ToString() in the current culture. A value carrying a time, such
                // as today at 14:30, therefore fails it and ends up here.
                MessageBox.Show("오늘 판매한 자료만 결제변경이 가능합니다.\n\n지난일자는 [반품 후 재등록]처리를 하셔야 합니다.", Properties.Resources.Str01055);
                return false;
            }

            // 마감등록삭제체크
            if (DateTime.Compare(DateTime.Parse(dealdate), GVar.ConfigDB.LastClosingDate) <= 0)
            {
                // Reached when dealdate is on or before LastClosingDate. Since the sale is already
                // limited to today, this only fires when the closing date is today or later.
                MessageBox.Show("마감된 월이기 때문에 전표를 변경, 등록 및 삭제할 수 없습니다.\r\n처리를 위해선 [마감해제]를 해야 합니다.", Properties.Resources.Str01055);
                return false;
            }

            // 이미 반품처리가 되어 있는가
            sql = "select * from receive where dealidx = " + this.ResultMasterIdx.ToString();
            sql = sql + " and ret_pair_nidx <> 0";
            DataTable result = GVar.Db.GetDataTable(sql, true, false);
            // Any receipt of this deal with a nonzero ret_pair_nidx rejects the payment change.
            if (result.Rows.Count > 0)
            {
                MessageBox.Show("반품건은 처리할 수 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            return true;
        }

        #endregion 결제취소

        /// <summary>
        /// Cancels a receivable deposit. After MinusMisuValidate and confirmation, only the receipt
        /// reversal runs and no negative sale is built. Proc_Init gets 1 as its third argument
        /// here, against 0 for the sale actions.
        /// </summary>
        private void btnMinusMisu_Click(object sender, RoutedEventArgs e)
        {
            if (!MinusMisuValidate())
            {
                return;
            }

            if (MsgBox.ShowYesNo("정말 선택한 미수금입금건에 대해 [취소]을 하시겠습니까?", Properties.Resources.Str02765, false) == MessageBoxResult.No)
            {
                return;
            }

            if (GVar.ConfigDB.GetValue("POS모니터링수집", "1") == "1")
            {
                BaseClasses.ModPosProc.Proc_Init(this.ResultMasterIdx, 1, 1);
            }

            if (!MinusReceive())
            {
                if (GVar.ConfigDB.GetValue("POS모니터링수집", "1") == "1")
                {
                    BaseClasses.ModPosProc.Proc_End();
                }
                return;
            }

            // On success, the index returned to the caller is the nidx of the first row of
            // m_dtTable_M_Receipt, the receipt table's own key.
            this.ResultMasterIdx = (int)(m_dtTable_M_Receipt.Rows[0]["nidx"]);

            this.DialogResult = true;
        }

        /// <summary>
        /// CreditDelValidate both checks and deletes, so a true result means the credit entry is
        /// already gone. The floating message then confirms it, and the dialog closes.
        /// </summary>
        private void btnDeleteCredit_Click(object sender, RoutedEventArgs e)
        {
            if (!CreditDelValidate())
            {
                return;
            }

            FloatMsg.Show("외상처리내역이 취소 처리되었습니다.", this.Owner, false, 1000);

            this.DialogResult = true;
        }

        #region 외상처리취소

        /// <summary>
        /// Checks permission and the focused row, then requires a sale that is not type 1, not
        /// negative, has receipt rows and a received amount of exactly 0. After confirmation it
        /// finds an uncancelled receive row with total 0 and deletes it with DeleteRow_Biz. If the
        /// user declines, no such row exists or the delete fails, it returns false without a
        /// message.
        /// </summary>
        private bool CreditDelValidate()
        {
            // IsPosDeleteCreditLimit being true blocks the user from this action.
            if (GVar.Auth.IsPosDeleteCreditLimit == true)
            {
                MessageBox.Show("[외상처리취소] 권한이 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            DataRowView cRow;
            int rowHandle = this.dataview.FocusedRowHandle;
            if (rowHandle < 0)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return false;
            }
            else
            {
                cRow = this.dataGrid1.GetRow(rowHandle) as DataRowView;
                if (cRow == null)
                {
                    MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                    return false;
                }
                else
                {
                    this.ResultMasterIdx = (int)cRow.Row["midx"];
                    this.M_iReceiveType = int.Parse(cRow.Row["receivetype"].ToString());
                }
            }

            double _total = (double)(cRow.Row["tot_amt"]);

            // 미수금입금은 X
            if (this.M_iReceiveType == 1)
            {
                MessageBox.Show("미수금 입금은 [외상처리취소] 처리를 할 수 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            // 마이너스건은 X
            if (_total < 0)
            {
                MessageBox.Show("마이너스건은 [외상처리취소] 처리를 할 수 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            // 입금액이 없는 건은 X
            if (this.m_dtTable_receipt == null || this.m_dtTable_receipt.Rows.Count == 0)
            {
                MessageBox.Show("외상처리가 없는 건은 [외상처리취소] 처리를 할 수 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            // 외상처리된 건이 아닌 경우 X
            if (double.Parse(cRow.Row["amount"].ToString()) != 0)
            {
                // A nonzero amount means money was received, so the sale is not a pure credit
                // entry and is refused.
                MessageBox.Show("외상처리가 없는 건은 [외상처리취소] 처리를 할 수 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            // Confirmation sits inside validation, so answering No only returns false, and the
            // button handler then does nothing.
            if (MsgBox.ShowYesNo("정말 선택한 외상처리건에 대해 [외상처리취소]를 하시겠습니까?", Properties.Resources.Str02764, false) == MessageBoxResult.No)
            {
                return false;
            }

            // 외상처리 nidx 확정
            string nidx = "";
            string sql = "select nidx from receive ";
            sql = sql + " where ";
            sql = sql + " dealidx = " + this.ResultMasterIdx.ToString();
            sql = sql + " and cancel_flag = 0 ";
            sql = sql + " and total = 0 ";
            DataTable result = GVar.Db.GetDataTable(sql, true, false);
            // Only the first returned row is used. The query has no ORDER BY, so with several
            // matching rows the one deleted depends on the database's row order.
            if (result != null && result.Rows.Count > 0)
            {
                nidx = result.Rows[0]["nidx"].ToString();
            }
            else
            {
                return false;
            }
            if (nidx == "")
            {
                return false;
            }

            if (!m_dbReceipt.DeleteRow_Biz(nidx, false, BizMode.SALE, true, 0, false))
            {
                return false;
            }

            return true;
        }

        #endregion 외상처리취소

        /// <summary>
        /// The arrow cursor is restored after MinusAll, whatever path it took.
        /// </summary>
        private void btnMinusAll_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = Cursors.Wait;
            this.MinusAll();
            this.Cursor = Cursors.Arrow;
        }

        #region 마이너스매출생성

        /// <summary>
        /// Full return: after MinusAllValidate and confirmation, MinusSale builds and inserts the
        /// negative sale, and MinusReceive records its refund. On failure of either, monitoring is
        /// ended and the dialog stays open. On success, the tax invoice may be saved, the cash
        /// drawer may open and statements may print before the dialog closes with MINUS_ALL.
        /// </summary>
        private void MinusAll()
        {
            if (!MinusAllValidate())
            {
                return;
            }

            if (MsgBox.ShowYesNo("정말 선택한 판매건에 대해 [전체반품]을 하시겠습니까?", Properties.Resources.Str02761, false) == MessageBoxResult.No)
            {
                return;
            }

            if (!MinusSale())
            {
                if (GVar.ConfigDB.GetValue("POS모니터링수집", "1") == "1")
                {
                    BaseClasses.ModPosProc.Proc_End();
                }
                return;
            }

            if (!MinusReceive())
            {
                if (GVar.ConfigDB.GetValue("POS모니터링수집", "1") == "1")
                {
                    BaseClasses.ModPosProc.Proc_End();
                }
                return;
            }

            // From here ResultMasterIdx points at the new negative sale, so PosSaveTax below acts
            // on it. CheckOrigSale still reads the original midx from the grid row.
            this.ResultMasterIdx = (int)(m_dtTable_M_SaleMst.Rows[0]["midx"]);
            #region 매출세금계산서 생성

            // Config text is compared with true.ToString(), which is "True"; a stored "true" or
            // "1" does not match. The invoice is also skipped when OptEtaxOnlyYn is set.
            if (GVar.ConfigDB.GetValue("POS_SAVE_TAX", false.ToString()) == true.ToString() && GVar.ConfigDB.OptEtaxOnlyYn == false)
            {
                // 새로 생긴 마이너스 매출이 아닌, 원본 매출을 조회하여 세금계산서 저장이 가능하면 생성
                if (CheckOrigSale())
                {
                    SaleTaxTable dbSaleTax = new SaleTaxTable(GVar.Db);
                    dbSaleTax.PosSaveTax(GVar.Db, this.ResultMasterIdx, true);
                }
            }

            #endregion 매출세금계산서 생성

            this.Cursor = Cursors.Arrow;
            this.returnType = PosFindSlipReturnType.MINUS_ALL;
            if (GVar.ConfigDB.GetValue("POS모니터링수집", "1") == "1")
            {
                BaseClasses.ModPosProc.Proc_End();
            }

            // The drawer opens only when the first receipt row has dealtype 0 and a nonzero total.
            // For example, dealtype 0 with total 5000 opens it, and total 0 does not.
            if (GMod.ConvertToInt(m_dtTable_receipt.Rows[0]["dealtype"]) == 0 && GMod.ConvertToInt(m_dtTable_receipt.Rows[0]["total"]) != 0)
            {
                BaseClasses.PosReceiptPrint.OpenCashDrawer(false);
            }

            // 반품시 낙장분 출력[시행령-38(계산서등 교부시기),고시-88(영수증 발행 또는 교부의무 면제대상]
            if (Convert.ToBoolean(GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_거래명세표발행", false.ToString())))
            {
                // Convert.ToBoolean above parses the stored text regardless of case and throws a
                // FormatException for text other than true or false. Receipt runs before
                // ReceiptPublish.
                this.Receipt();
                this.ReceiptPublish();
            }

            this.DialogResult = true;
        }

        /// <summary>
        /// Reads the original sale's midx from the focused grid row and counts its vanindata rows
        /// with cashcard 2. Zero or one such row gives true; two or more, or a null result, gives
        /// false. For example, one row gives true and two rows give false.
        /// </summary>
        private bool CheckOrigSale()
        {
            int rowHandle = dataview.FocusedRowHandle;
            if (rowHandle < 0)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return false;
            }
            DataRowView cRow = dataGrid1.GetRow(rowHandle) as DataRowView;
            if (cRow == null)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return false;
            }
            int midx = (int)cRow.Row["midx"];
            string sql;
            sql = string.Format("SELECT * FROM vanindata AS v WHERE v.dealidx = {0} AND v.cashcard = 2", midx);
            var dt = GVar.Db.GetDataTable(sql, true, false);
            if (dt == null)
            {
                return false;
            }
            if (dt.Rows.Count > 1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds the negative master and details, inserts the master and then the details, and
        /// finally passes the new midx to Proc_Updatekey. Only a detail insert failure triggers a
        /// rollback.
        /// </summary>
        private bool MinusSale()
        {
            if (GVar.ConfigDB.GetValue("POS모니터링수집", "1") == "1")
            {
                BaseClasses.ModPosProc.Proc_Init(this.ResultMasterIdx, 1, 0);
            }

            // The two build steps fill m_dtTable_M_SaleMst and m_dtTable_M_SaleDet; the insert
            // calls follow only after both succeed.
            if (!MinusSaleMst())
            {
                return false;
            }

            if (!MinusSaleDet())
            {
                return false;
            }

            if (!InsertSaleMst())
            {
                return false;
            }

            if (!InsertSaleDet())
            {
                MessageBox.Show("처리도중 오류가 발생했습니다. 처리된 자료를 원위치(롤백)시킵니다.\n\n확인버튼 클릭후 잠시만 기다려 주십시오", Properties.Resources.Str01055);
                // By this point the master row exists under its new midx, which is passed to
                // RollBackSale so the partial sale can be removed.
                if (!RollBackSale((int)m_dtTable_M_SaleMst.Rows[0]["midx"]))
                {
                    MessageBox.Show("롤백도중 오류가 발행했습니다.\n\n매출전표등록창에서 해당건을 직접삭제바랍니다.", Properties.Resources.Str01055);
                }
                return false;
            }

            if (GVar.ConfigDB.GetValue("POS모니터링수집", "1") == "1")
            {
                BaseClasses.ModPosProc.Proc_Updatekey(int.Parse(m_dtTable_M_SaleMst.Rows[0]["midx"].ToString()), 3);
            }

            return true;
        }

        /// <summary>
        /// Deletes each detail seq of m_dtTable_M_SaleDet under _midx, in table order. Each
        /// deletion is validated first and logged with POS_ROLLBACK, and DeleteEmptyMaster then
        /// runs on the master. The first failure stops the loop and leaves the earlier deletions in
        /// place.
        /// </summary>
        private bool RollBackSale(int _midx)
        {
            string[] seqs = new string[m_dtTable_M_SaleDet.Rows.Count];
            int seqCursor = 0;
            for (int i = 0; i < m_dtTable_M_SaleDet.Rows.Count; i++)
            {
                seqs[seqCursor++] = m_dtTable_M_SaleDet.Rows[i]["seq"].ToString();
            }

            for (int i = 0; i < seqs.Length; i++)
            {
                if (!m_dbSaleDet.IsValidDelete(_midx.ToString(), seqs[i]))
                {
                    if (m_dbSaleDet.LastInvalidErrMessage != string.Empty)
                    {
                        MessageBox.Show(m_dbSaleDet.LastInvalidErrMessage);
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.Str03985);
                    }
                    return false;
                }
                if (!m_dbSaleDet.DeleteRow(_midx.ToString(), seqs[i], true))
                {
                    return false;
                }
                // seqs was filled in row order, so index i also picks the matching detail row for
                // the log entry.
                m_dbSaleDet.WriteDeletedLog(this.m_dtTable_M_SaleMst.Rows[0], this.m_dtTable_M_SaleDet.Rows[i], false, DataInputPath.POS_ROLLBACK);
            }

            m_dbSaleMst.DeleteEmptyMaster(_midx);

            return true;
        }

        /// <summary>
        /// Loads an empty table with the master schema through midx = -1, which supplies columns
        /// only as long as no master uses -1. It then copies selected fields of the single source
        /// master into one new row dated today.
        /// </summary>
        private bool MinusSaleMst()
        {
            this.m_dtTable_M_SaleMst = null;

            // 도메인 구조
            string sql = "select * from " + this.MST_TABLE_NAME + " where midx = -1";

            if (this.m_dtTable_M_SaleMst != null)
            {
                this.m_dtTable_M_SaleMst.Dispose();
            }
            this.m_dtTable_M_SaleMst = GVar.Db.GetDataTable(sql, true, false);

            if (this.m_dtTable_M_SaleMst == null)
            {
                return false;
            }

            // 실제 데이타
            sql = "select * from " + this.MST_TABLE_NAME + " where midx = " + this.ResultMasterIdx.ToString();

            DataTable sourceTable = GVar.Db.GetDataTable(sql, true, false);
            if (sourceTable == null)
            {
                return false;
            }

            // 에러체크
            if (sourceTable.Rows.Count != 1)
            {
                // Exactly one master must match ResultMasterIdx; zero or several rows abort the
                // return.
                return false;
            }
            for (int i = 0; i < sourceTable.Rows.Count; i++)
            {
                DataRow row = sourceTable.Rows[i];
                DataRow nRow = this.m_dbSaleMst.GetNewRow(this.m_dtTable_M_SaleMst);
                // The new master is dated today, not on the original sale date. Only ccode, ocode,
                // input_type and acnt_stat are carried over from the source.
                nRow["dealdate"] = DateTime.Today;
                nRow["ccode"] = row["ccode"];
                nRow["ocode"] = row["ocode"];
                nRow["input_type"] = row["input_type"];
                nRow["acnt_stat"] = row["acnt_stat"];
                nRow["data_creator"] = GVar.LoginUser.UserCode;
                nRow["data_updater"] = GVar.LoginUser.UserCode;

                // AcceptChanges marks the new row Unchanged; later steps read it as Rows[0] of
                // m_dtTable_M_SaleMst.
                nRow.AcceptChanges();
            }
            return true;
        }

        /// <summary>
        /// Builds one negated detail per source detail. It must run after MinusSaleMst, because
        /// cost_self reads ocode from m_dtTable_M_SaleMst.Rows[0]. A source sale without details
        /// aborts the return.
        /// </summary>
        private bool MinusSaleDet()
        {
            this.m_dtTable_M_SaleDet = null;

            // 도메인 구조
            string sql = "select * from " + this.DET_TABLE_NAME + " where midx = -1";

            if (this.m_dtTable_M_SaleDet != null)
            {
                this.m_dtTable_M_SaleDet.Dispose();
            }
            this.m_dtTable_M_SaleDet = GVar.Db.GetDataTable(sql, true, false);

            if (this.m_dtTable_M_SaleDet == null)
            {
                return false;
            }

            // 실제 데이타
            sql = "select * from " + this.DET_TABLE_NAME + " where midx = " + this.ResultMasterIdx.ToString();

            DataTable sourceTable = GVar.Db.GetDataTable(sql, true, false);
            if (sourceTable == null)
            {
                return false;
            }

            // 에러체크
            if (sourceTable.Rows.Count == 0)
            {
                return false;
            }
            for (int i = 0; i < sourceTable.Rows.Count; i++)
            {
                DataRow row = sourceTable.Rows[i];
                DataRow nRow = this.m_dbSaleDet.GetNewRow(this.m_dtTable_M_SaleDet);

                nRow["seq"] = row["seq"];
                nRow["pcode"] = row["pcode"];
                nRow["pname"] = row["pname"];
                nRow["pnorm"] = row["pnorm"];
                // Quantities and amounts are negated, but price stays positive. For example, qty
                // 3, price 1000 and tot_amt 3300 become -3, 1000 and -3300. The (double) casts
                // need double-typed columns.
                nRow["qty"] = (double)row["qty"] * -1;
                nRow["price"] = row["price"];
                nRow["sup_amt"] = (double)row["sup_amt"] * -1;
                nRow["vat"] = (double)row["vat"] * -1;
                nRow["dc"] = (double)row["dc"] * -1;
                nRow["tot_amt"] = (double)row["tot_amt"] * -1;
                nRow["tax_type"] = row["tax_type"];
                nRow["scode"] = row["scode"];
                nRow["charge_code"] = row["charge_code"];
                nRow["gcode"] = row["gcode"];
                nRow["box_qty"] = (double)row["box_qty"] * -1;
                nRow["pce_qty"] = (double)row["pce_qty"] * -1;
                // origin_midx and origin_seq link each negative line back to the line it reverses.
                nRow["origin_midx"] = row["midx"];
                nRow["origin_seq"] = row["seq"];
                nRow["input_type"] = row["input_type"];
                nRow["data_creator"] = GVar.LoginUser.UserCode;
                nRow["data_updater"] = GVar.LoginUser.UserCode;

                if (nRow.Table.Columns.Contains("cost_self"))
                {
                    // cost_self is filled only when the column exists. int.Parse needs both pcode
                    // and ocode to be numeric text.
                    nRow["cost_self"] = m_dbSaleDet.selectBuyprice(int.Parse(nRow["pcode"].ToString()), int.Parse(this.m_dtTable_M_SaleMst.Rows[0]["ocode"].ToString()));
                }

                nRow.AcceptChanges();
            }
            return true;
        }

        /// <summary>
        /// Validates and inserts the master, then copies its midx into every detail row.
        /// PosCloseKeyUpdate is called with that midx, and the midx is also kept as
        /// ResultMinusMasterIdx.
        /// </summary>
        private bool InsertSaleMst()
        {
            if (!m_dbSaleMst.IsValidInput(SaveMode.ADDNEW, this.m_dtTable_M_SaleMst.Rows[0]))
            {
                if (m_dbSaleMst.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(m_dbSaleMst.LastInvalidErrMessage);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str03985);
                }
                return false;
            }

            // 이후 midx 때문에 별도 처리해야 함
            if (!m_dbSaleMst.InsertRow(this.m_dtTable_M_SaleMst.Rows[0], true))
            {
                return false;
            }

            // midx is read back from the row after InsertRow, relying on the insert having filled
            // the key in. The details cannot be inserted until they carry it.
            int midx = (int)m_dtTable_M_SaleMst.Rows[0]["midx"];

            for (int i = 0; i < this.m_dtTable_M_SaleDet.Rows.Count; i++)
            {
                DataRow det = this.m_dtTable_M_SaleDet.Rows[i];
                det["midx"] = midx;
                det.AcceptChanges();
            }

            m_dbSaleMst.PosCloseKeyUpdate(midx);

            // 반품전표번호 Set
            ResultMinusMasterIdx = midx;

            return true;
        }

        /// <summary>
        /// On both paths the wait dialog is closed and focus returns to this window.
        /// </summary>
        private bool InsertSaleDet()
        {
            WaitDialog waitDlg = new WaitDialog(this.Owner, "마이너스매출생성중..");

            if (!InsertTable(this.m_dtTable_M_SaleDet, this.m_dtTable_M_SaleMst.Rows[0]))
            {
                waitDlg.Close();
                this.Focus();
                return false;
            }
            waitDlg.Close();
            this.Focus();
            return true;
        }

        /// <summary>
        /// Every row is validated before any is inserted, so one invalid line stops the return with
        /// its message and no detail is written.
        /// </summary>
        private bool InsertTable(DataTable _dt, DataRow _nRow)
        {
            // 에러체크
            foreach (DataRow row in _dt.Rows)
            {
                if (!m_dbSaleDet.IsValidInput(SaveMode.ADDNEW, row))
                {
                    if (m_dbSaleDet.LastInvalidErrMessage != string.Empty)
                    {
                        MessageBox.Show(m_dbSaleDet.LastInvalidErrMessage);
                        return false;
                    }
                    MessageBox.Show(Properties.Resources.Str03985);
                    return false;
                }
            }

            // 실제 생성
            if (!m_dbSaleDet.InsertTable(_dt, _nRow, true))
            {
                return false;
            }

            return true;
        }

        #endregion 마이너스매출생성

        /// <summary>
        /// Records the refund through RecvMinus(false). For a type 0 sale, a failure rolls back the
        /// negative sale just created; for other types nothing is rolled back here.
        /// </summary>
        private bool MinusReceive()
        {
            if (!RecvMinus(false))
            {
                if (this.M_iReceiveType == 0)
                {
                    MessageBox.Show("입금처리를 실패하여, 진행중인 전체반품을 원위치시킵니다.\n\n확인버튼 클릭후 잠시만 기다려 주십시오", Properties.Resources.Str01055);
                    if (!RollBackSale((int)m_dtTable_M_SaleMst.Rows[0]["midx"]))
                    {
                        MessageBox.Show("롤백도중 오류가 발행했습니다.\n\n매출전표등록창에서 해당건을 직접삭제바랍니다.", Properties.Resources.Str01055);
                    }
                }
                return false;
            }

            // 일반매출 마이너스 매출에 대해 거래번호 처리
            if (this.M_iReceiveType == 0)
            {
                // 거래번호 순번 옵션 사용시 꼬리표 달아줌
                if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_거래번호순번사용", false.ToString()) == true.ToString())
                {
                    // When the sequence option is the text "True", PosSeqUpdate is called with the
                    // negative sale's midx; this only happens for type 0 sales.
                    SaleMstTable dbSale = new SaleMstTable(GVar.Db, BizMode.SALE);
                    dbSale.PosSeqUpdate((int)m_dtTable_M_SaleMst.Rows[0]["midx"]);
                }
            }

            return true;
        }
    }
}

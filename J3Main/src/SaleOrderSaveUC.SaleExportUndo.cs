/*
 * Lets a sales-order screen move shipped detail quantities back to unshipped, send the order to an
 * external order service, mark its shipping requests as manually shipped, and open an order search
 * for a customer. The two revert buttons share one click handler, which calls DeleteSaleAllMain in
 * whole-slip or selected-rows mode. Whole-slip mode goes through DeleteAllSale, which deletes
 * sub-detail rows per seq and then reloads the sheet. The order send stores the returned bundle
 * number in the current master row, and the manual-shipping handler later looks up shipping
 * requests by that bundle number.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace J3Main
{
    /// <summary>
    /// SaleOrderSaveUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleOrderSaveUC : MdiChildCommon
    {
        /// <summary>
        /// Returns -1 when the permission check fails, the slip is empty, nothing can be reverted,
        /// or the selected-rows dialog is cancelled. Otherwise it returns 0, including when the
        /// whole-slip confirmation is answered No.
        /// </summary>
        private int DeleteSaleAllMain(bool isExportSelRows)
        {
            if (!GVar.Auth.CheckAuth("SaleOrder_ExpAll", m_bizMode.ToString(), DbObject.AuthorityType.VIEW_OR_USE))
            {
                return (-1);
            }

            // The last row of m_dtTableDet is the summary row, so a table with one row has no real
            // detail lines.
            if (MasterIndex == -1 || m_dtTableDet.Rows.Count <= 1)
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str04359);
                return (-1);
            }

            DataRow[] selectedDetailRows;
            if (isExportSelRows == false)
            {
                // 주문내역 완납된 품목을 전부 출고불가 처리(out_tot_qty = 0 으로 만듬) 하는 코드
                string sFilterExpState = "";
                sFilterExpState = "(out_tot_qty > 0)";
                string sExpressSort = "seq";
                // This filtered set only decides whether there is anything to revert.
                // DeleteAllSale selects its own rows by KeyField2.
                selectedDetailRows = m_dtTableDet.Select(sFilterExpState, sExpressSort);
                if (selectedDetailRows.Length == 0)
                {
                    MjLib.MsgBox.ShowInformation("주문내역 중 미납 처리할 주문내역이 없습니다.");
                    return (-1);
                }

                if (MjLib.MsgBox.ShowYesNo("전표의 모든 완납 내역을 일괄 미납처리 하시겠습니까?") == MessageBoxResult.Yes)
                {
                    // DeleteAllSale returns the number of detail rows it walked, so the message
                    // appears only when at least one row was processed.
                    if (this.DeleteAllSale() > 0)
                    {
                        if (m_dtTableDet.Rows.Count >= 1)
                        {
                            MjWpfForms.FloatMsg.Show("일괄 미납처리하였습니다.", this, false, 1000);
                        }
                    }
                }
            }
            else
            {
                // Summary Row 선택해제
                int intSummaryRowHandle = this.dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.Count-1);
                this.dataGrid1.UnselectItem(intSummaryRowHandle);

                // Group Row 선택해제
                m_dbDet.UnSelectEmptyRows(m_dtTableDet, this.dataGrid1);

                // 내역 존재여부 확인
                if (this.dataGrid1.SelectedItems.Cast<DataRowView>().Where(rowv => Math.Abs(Convert.ToDouble(rowv["out_tot_qty"])) > 0).ToList().Count == 0)
                {
                    MjLib.MsgBox.ShowInformation("선택한 내역 중 미납 처리 가능한 상품이 없습니다.");
                    return (-1);
                }

                // These arrays include every selected row, even rows whose quantity is zero. The
                // seqs are joined as text such as "3, 5, 8" and passed to the dialog.
                selectedDetailRows = this.dataGrid1.SelectedItems.Cast<DataRowView>().Select(dr => dr.Row).ToArray();
                int[] seqs = this.dataGrid1.SelectedItems.Cast<DataRowView>().Select(rowv => Convert.ToInt32(rowv.Row["seq"])).ToArray();
                var selectedSeq = string.Join(", ", seqs);

                // 출고 선택분 전체 일괄 미납 전환 Window
                var window = new SaleOrderDeleteSaleDetailWindow(m_bizMode,this.txtMidx.Text, selectedSeq) { Owner = Owner };

                var iResult = window.ShowDialog();
                if (iResult == true)
                {

                    // A single selected row is refreshed in place by its seq, and larger
                    // selections reload the whole sheet.
                    if (selectedDetailRows.Length == 1)
                    {
                        RefreshSheetRow(seqs[0]);
                    }
                    else
                    {
                        RefreshSheet();
                    }

                    MjWpfForms.FloatMsg.Show(Properties.Resources.Str04060, this, false, 1000);
                }
                else
                {
                    return (-1);
                }
            }

            return (0);
        }

        /// <summary>
        /// Returns 0 without changing anything if the slip is empty, not editable, has no keyed
        /// rows, or txtMidx does not parse as a number. For each row whose KeyField2 is above 0, it
        /// loads that seq's sub-detail rows and deletes them one by one. The count includes rows
        /// that had no sub-details.
        /// </summary>
        private int DeleteAllSale()
        {
            if (MasterIndex == -1 || m_dtTableDet.Rows.Count <= 1)
            {
                return 0;
            }

            if (CheckEditable(true) == false)
            {
                return 0;
            }

            // 일괄 미납처리시 전체 행 미납처리 
            DataRow[] drs = m_dtTableDet.Select(string.Format("{0} > 0", m_dbDet.KeyField2));
            if (drs.Length <= 0)
            {
                return 0;
            }

            long lMidx;
            if (!long.TryParse(this.txtMidx.Text, out lMidx))
            {
                return 0;
            }

            MjWpfForms.ProgressDialog dialog = null;
            // The progress dialog is created only for more than one row, so each later use checks
            // for null.
            if (drs.Length > 1)
            {
                dialog = new MjWpfForms.ProgressDialog();
                dialog.Show(Owner, "미납처리 중...", drs.Length);
            }

            int iCnt = 0;
            foreach (DataRow dr in drs)
            {
                string sSeq = dr[m_dbDet.KeyField2].ToString();
                DataTable dtSubDet = GVar.Db.GetDataTable(string.Format("SELECT * from {0} WHERE midx = {1} and seq = {2} ", m_dbSubDet.TableName, lMidx, sSeq));

                if (dtSubDet != null && dtSubDet.Rows.Count > 0)
                {
                    foreach (DataRow drSubDet in dtSubDet.Rows)
                    {
                        // The last argument is false, and the sheet is reloaded once after the
                        // loop instead of after each delete.
                        m_dbSubDet.DeleteRow(this.txtMidx.Text, sSeq, drSubDet["subseq"].ToString(), false);
                    }
                }

                ++iCnt;

                if (dialog != null) dialog.Increase();
            }
            if (dialog != null) dialog.Close();

            this.RefreshSheet();

            return iCnt;

        }

        private void btnNoExportToSaleAll_Click(object sender, RoutedEventArgs e)
        {
            // One handler serves both buttons. The selected-rows button is recognised by
            // reference, and any other sender runs whole-slip mode.
            if (sender == btnNoExportToSaleSel)
            {
                DeleteSaleAllMain(true);
                return;
            }
            else
            {
                DeleteSaleAllMain(false);
            }
        }

        private void btnTransOrder_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("플레이오토로 주문전송하시겠습니까?", "확인", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
            {
                return;
            }

            if (m_dtTableMst == null || m_dtTableMst.Rows.Count == 0)
            {
                MessageBox.Show("주문 데이터가 없습니다.", Properties.Resources.Str01055);
                return;
            }

            if (m_dtTableDet == null || m_dtTableDet.Rows.Count == 0)
            {
                MessageBox.Show("주문 디테일 데이터가 없습니다.", Properties.Resources.Str01055);
                return;
            }

            // The error table is cleared so that only SetErrDataTable2 callbacks from this send
            // decide which message is shown.
            m_dtTable_Err.Clear();

            // The total is the number of distinct product names among rows with midx of at least
            // 1. For example, three such rows carrying two names give 2. The success count comes
            // from the send call, so the two numbers need not be on the same scale.
            int iTotal = (from r in m_dtTableDet.AsEnumerable() where GMod.ConvertToInt(r["midx"]) >= 1 select r["pname"].ToString()).Distinct().Count();

            int iSuccess = BaseClasses.ModPlayAuto20.Instance.PlayAutoOrderAdd(m_dtTableMst, m_dtTableDet, SetErrDataTable2, (midx, bundleNo) =>
                {
                    // The returned bundle number is written only into the master row on screen,
                    // and only when its midx matches. AcceptChanges stops the write from appearing
                    // as a pending edit. btnSaleReq_Manual_Click reads this value later.
                    if (m_dtRowMst != null)
                    {
                        if (m_dtRowMst["midx"].ToString() == midx)
                        {
                            m_dtRowMst["bundle_no"] = bundleNo;
                            m_dtRowMst.AcceptChanges();
                        }
                    }
                });

            if (m_dtTable_Err != null && m_dtTable_Err.Rows.Count > 0)
            {
                ShowErrDataTable(string.Format("※ 처리대상 {0}건 중 {1}건 성공", iTotal, iSuccess));
            }
            else
            {
                MjWpfForms.FloatMsg.Show(string.Format("※ 처리대상 {0}건 중 {1}건 성공", iTotal, iSuccess), this, false, 1000);
            }
        }

        /// <summary>
        /// Adds one row per failure reported by the send call. m_dtTable_Err must already have midx
        /// and msg columns.
        /// </summary>
        private void SetErrDataTable2(string _sMidx, string _sMsg)
        {
            DataRow dr = m_dtTable_Err.NewRow();

            dr["midx"] = _sMidx;
            dr["msg"] = _sMsg;

            m_dtTable_Err.Rows.Add(dr);
        }

        private void btnSaleReq_Manual_Click(object sender, RoutedEventArgs e)
        {
            if (m_dtRowMst == null)
            {
                return;
            }

            // 현재 전표의 묶음번호로 출고요청 조회
            string sBundleNo = m_dtRowMst["bundle_no"].ToString().Trim();
            if (string.IsNullOrEmpty(sBundleNo))
            {
                MessageBox.Show("플레이오토 묶음번호가 없습니다.\n주문전송을 먼저 진행해 주세요.", "확인");
                return;
            }

            string sSql = string.Empty;
            sSql += " SELECT * FROM sale_request";
            // Single quotes inside the bundle number are doubled so the value stays inside the SQL
            // literal.
            sSql += " WHERE group_no='" + sBundleNo.Replace("'", "''") + "'";
            sSql += "   AND shop_type=1";

            DataTable dtSaleReq = GVar.Db.GetDataTable(sSql, true, false);
            if (dtSaleReq == null || dtSaleReq.Rows.Count == 0)
            {
                MessageBox.Show("출고요청 내역이 없습니다.", "확인");
                return;
            }

            // 패킹완료 상태인지 확인
            bool bAllPacking = dtSaleReq.AsEnumerable().All(r => GMod.ConvertToInt(r["status"]) == 3);
            if (!bAllPacking)
            {
                MessageBox.Show("패킹완료 상태인 항목만 수동출고 처리할 수 있습니다.", "확인");
                return;
            }

            if (MessageBox.Show("수동출고 처리하시겠습니까?", "확인", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
            {
                return;
            }

            int iSuccess = 0;
            foreach (DataRow drSaleReq in dtSaleReq.Rows)
            {
                // Each row is saved on its own. AcceptChanges runs only after a successful save,
                // so a failed row stays modified and is left out of the success count.
                drSaleReq["status"] = 5;
                drSaleReq["data_updater"] = GVar.LoginUser.UserCode;
                if (m_dbSaleReq.UpdateRow(drSaleReq, null, false, DataInputPath.NONE))
                {
                    drSaleReq.AcceptChanges();
                    iSuccess++;
                }
            }

            // With three requests and one failed save, the message reads 2/3 succeeded.
            if (iSuccess == dtSaleReq.Rows.Count)
            {
                MjWpfForms.FloatMsg.Show(string.Format("수동출고 처리되었습니다. ({0}건)", iSuccess), this, false, 1000);
            }
            else
            {
                MessageBox.Show(string.Format("일부 처리 실패 ({0}/{1}건 성공)", iSuccess, dtSaleReq.Rows.Count), "확인");
            }
        }

        public void OpenFindWindowWithCustomer(int ccode, string compAlias)
        {
            // The search window is opened with the given customer code. A master index is loaded
            // only when the dialog returns true and the index is positive.
            var window = new SaleOrderFindWindow(this.m_bizMode, ccode, 0, false);
            window.Owner = Owner;
            var bResult = window.ShowDialog();
            if (bResult == true)
            {
                if (window.ResultMasterIdx > 0)
                {
                    RefreshDataTable(window.ResultMasterIdx);
                    this.dataGrid1.Focus();
                }
            }
        }
    }
}

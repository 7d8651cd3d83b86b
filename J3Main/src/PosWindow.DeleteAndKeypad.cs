/*
 * Handles deleting slip detail rows, quantity entry and the on-screen keypad, slip lookup, receipt
 * reprinting and a few toolbar actions for the POS sale window. Each of the three delete methods
 * runs the same guards in the same order before calling m_dbDet: an open slip with rows, data not
 * closed, a zero m_itaxIssuedType, and, when AddonMelsavia is on, the signup check. After the
 * guards, the delete methods remove rows from m_dtTableDet and recompute the totals with
 * AddSumGridSale. MasterIndex identifies the open slip and mIBeforeMast the previous one, and the
 * receipt code reads both. SetPrintRcpt works from MasterIndex, so MasterIndex is swapped around
 * that call when the previous slip is reprinted. Keypad buttons write into txtInput, and the
 * quantity button then validates that text.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Linq;
using System.Speech.Synthesis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Data;
using NAudio.Wave;

using MjLib;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.BaseClasses;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.TreeList;
using System.Runtime.CompilerServices;
using DevExpress.Xpf.LayoutControl;

namespace J3Main
{
    public partial class PosWindow : Window
    {
        /// <summary>
        /// Deletes the focused detail row of the open slip and returns 1 when it was removed, or 0
        /// when a guard, the validation or the database delete stops it. With AddonBundleDisCount
        /// on, deleting a gift-group row also returns the group's gift-priced items to plain lines
        /// and drops the group's discount lines. It then runs DcEvent_Bundle again so that the rows
        /// left behind are re-evaluated for bundle events.
        /// </summary>
        private int DeleteDetailPer()
        {
            // The code treats a MasterIndex of -1 as no saved slip; with no slip or no rows there
            // is nothing to delete.
            if (MasterIndex == -1 || m_dtTableDet.Rows.Count == 0)
                return 0;

            if (m_isClosedData)
            {
                MsgBox.ShowInformation(this, Properties.Resources.MSG_DATA_CLOSED, GMod.GetApplicationProductName());
                return 0;
            }

            // Any non-zero m_itaxIssuedType blocks the deletion, and the reason comes from a
            // resource message.
            if (m_itaxIssuedType != 0)
            {
                MsgBox.ShowInformation(this, Properties.Resources.Str04227, GMod.GetApplicationProductName());
                return 0;
            }

            // The signup check applies only with the AddonMelsavia addon. When
            // IsValidChanged_SignupIng returns false, the slip is reported as still being
            // processed and is left unchanged.
            if (GVar.ConfigDB.AddonMelsavia == true)
                if (m_dbMst.IsValidChanged_SignupIng(MasterIndex) == false)
                {
                    MsgBox.ShowInformation(this, "매출처리가 진행중이여서 수정 및 삭제가 불가능합니다.", GMod.GetApplicationProductName());
                    return 0;
                }

            // The row under the grid's focus is the one deleted. Its KeyField2 value identifies
            // the detail line both in the database and in m_dtTableDet.
            DataRowView row = (DataRowView)dataGrid.GetRow(dataGrid.View.FocusedRowHandle);

            string strBundleSeq = "";

            List<DataRow> ListDels = new List<DataRow>();
            bool isBundle = false;
            bool isOneInDValue = false;

            // CheckBonusBundle runs for the focused product before the delete, but its return
            // value is not used here; only the row's own bundle column decides whether a gift
            // group is followed up afterwards.
            if (GVar.ConfigDB.AddonBundleDisCount == true)
            {
                CheckBonusBundle((int)row["pcode"]);
                // Only gift ("G") groups mark their items in bigo; "B" bundle items keep an empty
                // bigo and would be taken for discount lines below.
                if (row["bundle"].ToString() == "G")
                    strBundleSeq = row["bundle_seq"].ToString();
            }

            int count = 0;

            // IsValidDelete decides whether this line may be removed. Its own error text is shown
            // when it sets one; otherwise a generic resource message is shown.
            if (!m_dbDet.IsValidDelete(MasterIndex.ToString(), row[m_dbDet.KeyField2].ToString()))
            {
                if (m_dbDet.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(m_dbDet.LastInvalidErrMessage);
                }
                else
                {
                    MessageBox.Show(J3Main.Properties.Resources.Str03985);
                }

                return count;
            }

            // DeleteRow removes the line from the database. If it fails, nothing is logged or
            // removed locally, so the grid still shows the row.
            if (!m_dbDet.DeleteRow(MasterIndex.ToString(), row[m_dbDet.KeyField2].ToString(), true))
            {
                return count;
            }

            count++;
            // The log is written before DataRowDelete because Rows.Find must still locate the row
            // in m_dtTableDet to record its contents.
            m_dbDet.WriteDeletedLog(m_dtRowMst, m_dtTableDet.Rows.Find(row[m_dbDet.KeyField2].ToString()), false, DataInputPath.POS);
            GVar.Db.DataRowDelete(m_dtTableDet, row[m_dbDet.KeyField2].ToString());

            if (GVar.ConfigDB.AddonBundleDisCount == true)
            {
                List<DataRow> ListUpdateRows = new List<DataRow>();

                // strBundleSeq holds the deleted row's gift group; when it is empty this block is skipped.
                if (!string.IsNullOrEmpty(strBundleSeq))
                {
                    // Collects the rows still in m_dtTableDet that share the deleted row's gift
                    // group. For example, bundle_seq 5 gives the DataTable.Select filter
                    // bundle_seq = '5'.
                    string strWhere = string.Format("bundle_seq = '{0}'", strBundleSeq);
                    ListDels = m_dtTableDet.Select(strWhere).ToList();

                    if (ListDels != null)
                    {
                        for (int i = 0; i < ListDels.Count; i++)
                        {
                            // A row with both bigo and bundle_midx set is a gift-priced item of
                            // the group. Its three markers are cleared, and its quantity, price
                            // and amount are recomputed so it becomes a normal line again. Its new
                            // tot_amt is then written to the matching sale_d row by midx and seq.
                            if (!string.IsNullOrEmpty(ListDels[i]["bigo"].ToString()) && !string.IsNullOrEmpty(ListDels[i]["bundle_midx"].ToString()))
                            {
                                ListDels[i]["bigo"] = "";
                                ListDels[i]["bundle"] = "";
                                ListDels[i]["bundle_midx"] = "";

                                CellValueChanged_QtyOrPrice(ListDels[i], "qty", false);
                                CellValueChanged_Amount(ListDels[i]);

                                UpdateNewDetail(ListDels[i], false);

                                if (MasterIndex != -1)
                                {
                                    string sQuery = "";
                                    sQuery = $"UPDATE sale_d AS s SET s.tot_amt = {ListDels[i]["tot_amt"].ToString()} WHERE s.midx = {ListDels[i]["midx"].ToString()} AND s.seq = {ListDels[i]["seq"].ToString()}";
                                    GVar.Db.ExecuteNonQuery(sQuery);
                                }

                                ListUpdateRows.Add(ListDels[i]);
                            }
                            else if (string.IsNullOrEmpty(ListDels[i]["bigo"].ToString()) && !string.IsNullOrEmpty(ListDels[i]["bundle_midx"].ToString()))
                            {
                                // A row with bundle_midx set but an empty bigo is treated as the
                                // group's discount line. It is deleted from sale_d and from
                                // m_dtTableDet, because the gift it discounted is gone.
                                if (MasterIndex != -1)
                                {
                                    string sQuery = "";
                                    sQuery = $"DELETE FROM sale_d WHERE midx = {ListDels[i]["midx"].ToString()} AND seq = {ListDels[i]["seq"].ToString()}";
                                    GVar.Db.ExecuteNonQuery(sQuery);
                                }

                                // Rows.Remove takes the row out of m_dtTableDet at once instead of
                                // marking it Deleted.
                                m_dtTableDet.Rows.Remove(ListDels[i]);
                            }
                        }
                    }
                }

                // Totals are refreshed right after the group cleanup, before the bundle events are
                // re-run on the remaining rows.
                AddSumGridSale();

                if (ListUpdateRows.Count > 0 && !isBundle)
                {
                    for (int i = 0; i < ListUpdateRows.Count; i++)
                    {
                        // Only rows still attached to a table are processed. Each restored row
                        // re-runs DcEvent_Bundle for its pcode, so the bundle event setup for that
                        // product is checked again.
                        if (ListUpdateRows[i].RowState != DataRowState.Detached)
                        {
                            int Howmany_vat = (int)ListUpdateRows[i]["seq"];
                            int pcode = (int)ListUpdateRows[i]["pcode"];

                            //묶음이벤트 설정 확인하기
                            DcEvent_Bundle(pcode);
                        }
                    }
                }
                // 아예 다른 상품이어서 이벤트 남기가 불가능한 경우 
                else if (!isOneInDValue)
                {
                    // When no gift item was restored, the bundle check runs for whichever row has
                    // focus after the delete. The grid can be empty by then, which is why firstRow
                    // is checked for null.
                    DataRowView firstRow = (DataRowView)dataGrid.GetRow(dataGrid.View.FocusedRowHandle);

                    if (firstRow != null)
                    {
                        DcEvent_Bundle((int)firstRow.Row["pcode"]);
                    }
                }
            }

            if (count > 0)
                AddSumGridSale();

            return count;
        }

        /// <summary>
        /// Deletes every detail row of the open slip one line at a time behind a progress dialog
        /// and returns how many lines were deleted. For each line, DeleteRow_TotalPos reports the
        /// points and outstanding amount it carried. The summed values are applied to the customer,
        /// negated, with one call each, either at the end or when a database delete fails part way.
        /// _bMsgYn controls the confirmation prompt, and _bAutoYn is passed on to both the delete
        /// and the log.
        /// </summary>
        private int DeleteDetailTotal(bool _bMsgYn = true, bool _bAutoYn = false)
        {
            if (MasterIndex == -1 || m_dtTableDet.Rows.Count == 0)
                return 0;

            if (m_isClosedData)
            {
                MsgBox.ShowInformation(this, Properties.Resources.MSG_DATA_CLOSED, GMod.GetApplicationProductName());
                return 0;
            }

            if (m_itaxIssuedType != 0)
            {
                MsgBox.ShowInformation(this, Properties.Resources.Str04227, GMod.GetApplicationProductName());
                return 0;
            }

            if (GVar.ConfigDB.AddonMelsavia == true)
                if (m_dbMst.IsValidChanged_SignupIng(MasterIndex) == false)
                {
                    MsgBox.ShowInformation(this, "매출처리가 진행중이여서 수정 및 삭제가 불가능합니다.", GMod.GetApplicationProductName());
                    return 0;
                }

            if (_bMsgYn == true)
            {
                string sCaption = Properties.Resources.Str00321;
                // The prompt includes the number of rows; for example, a slip with 4 lines asks
                // about deleting 4 rows.
                string sMsg = string.Format(Properties.Resources.Str04025, Properties.Resources.MSG_DEL_YN, m_dtTableDet.Rows.Count);
                if (MsgBox.ShowYesNo(this, sMsg, sCaption) == MessageBoxResult.No) return 0;
            }

            // All keys are collected, in grid row-handle order from 0 to Count-1, before any
            // delete. The loop below therefore works from this fixed array instead of from the
            // table or grid being changed.
            string[] sKey = new string[m_dtTableDet.Rows.Count];
            int iCount = 0;

            for (int iRow = 0; iRow < m_dtTableDet.Rows.Count; iRow++)
            {
                DataRowView row = (DataRowView)dataGrid.GetRow(iRow);
                sKey[iCount++] = row[m_dbDet.KeyField2].ToString();
            }

            // iSub_Point and iSub_Misu receive each line's values from DeleteRow_TotalPos, and
            // dSumPoint and dSumMicuAmt keep the running totals.
            double dSumPoint = 0, dSumMicuAmt = 0, iSub_Point = 0, iSub_Misu = 0;

            // ccode is parsed from the master row, so a non-numeric value throws here. ocode stays
            // -1 unless office-level customer balances are managed.
            int ccode = int.Parse(m_dtTableMst.Rows[0]["ccode"].ToString());
            int ocode = -1;

            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage == true)
            {
                ocode = GMod.ConvertToInt(m_dtTableMst.Rows[0]["ocode"]);
            }

            int count = 0;

            // progWin is the shared field that m_dbDet_DataEvent_Mutil also advances, and its
            // maximum is the row count.
            progWin = new ProgressDialog();
            progWin.Show(this, Properties.Resources.Str06963, m_dtTableDet.Rows.Count);

            for (int i = 0; i < sKey.Length; i++)
            {
                // On a validation failure the dialog is closed and the number of lines deleted so
                // far is returned.
                if (!m_dbDet.IsValidDelete(MasterIndex.ToString(), sKey[i]))
                {
                    if (m_dbDet.LastInvalidErrMessage != string.Empty)
                    {
                        MessageBox.Show(m_dbDet.LastInvalidErrMessage);
                    }
                    else
                    {
                        MessageBox.Show(J3Main.Properties.Resources.Str03985);
                    }

                    progWin.Close();
                    return count;
                }

                iSub_Point = 0;
                iSub_Misu = 0;

                // When a database delete fails, the points and balance collected from the lines
                // already deleted are still reversed before returning. For example, if the first
                // two lines returned 30 and 20 points and the third fails, UpdateCurnPoint
                // receives -50.
                if (!m_dbDet.DeleteRow_TotalPos(MasterIndex.ToString(), sKey[i], out iSub_Point, out iSub_Misu, true, _bAutoYn))
                {
                    progWin.Close();

                    if (dSumPoint != 0)
                        CustomersTable.UpdateCurnPoint(GVar.Db, ccode, dSumPoint * -1, ocode);

                    if (dSumMicuAmt != 0)
                        CustomersTable.UpdateCurrentBalance(GVar.Db, ccode, dSumMicuAmt * -1, BizMode.SALE, 0, ocode);

                    return count;
                }

                dSumPoint += iSub_Point;
                dSumMicuAmt += iSub_Misu;

                count++;
                m_dbDet.WriteDeletedLog(m_dtRowMst, m_dtTableDet.Rows.Find(sKey[i]), _bAutoYn, DataInputPath.POS);
                GVar.Db.DataRowDelete(m_dtTableDet, sKey[i]);

                progWin.Increase();
            }

            progWin.Close();

            // Reverses the totals once for all lines, and a zero sum skips the call. For example,
            // outstanding amounts of 10000 and 5000 pass -15000 to UpdateCurrentBalance in SALE
            // mode.
            if (dSumPoint != 0)
                CustomersTable.UpdateCurnPoint(GVar.Db, ccode, dSumPoint * -1, ocode);

            if (dSumMicuAmt != 0)
                CustomersTable.UpdateCurrentBalance(GVar.Db, ccode, dSumMicuAmt * -1, BizMode.SALE, 0, ocode);

            if (count > 0)
                AddSumGridSale();

            return count;
        }

        /// <summary>
        /// Deletes every detail row of the open slip with a single DeleteRow_TotalPos_New call that
        /// takes all keys at once, using a wait dialog instead of per-row progress. This method
        /// makes no point or balance adjustment itself. On success it clears m_dtTableDet and
        /// refreshes the totals.
        /// </summary>
        private int DeleteDetailTotal_New(bool _bMsgYn = true, bool _bAutoYn = false)
        {
            if (MasterIndex == -1 || m_dtTableDet.Rows.Count == 0)
                return 0;

            if (m_isClosedData)
            {
                MsgBox.ShowInformation(this, Properties.Resources.MSG_DATA_CLOSED, GMod.GetApplicationProductName());
                return 0;
            }

            if (m_itaxIssuedType != 0)
            {
                MsgBox.ShowInformation(this, Properties.Resources.Str04227, GMod.GetApplicationProductName());
                return 0;
            }

            if (GVar.ConfigDB.AddonMelsavia == true)
                if (m_dbMst.IsValidChanged_SignupIng(MasterIndex) == false)
                {
                    MsgBox.ShowInformation(this, "매출처리가 진행중이여서 수정 및 삭제가 불가능합니다.", GMod.GetApplicationProductName());
                    return 0;
                }

            if (_bMsgYn == true)
            {
                string sCaption = Properties.Resources.Str00321;
                string sMsg = string.Format(Properties.Resources.Str04025, Properties.Resources.MSG_DEL_YN, m_dtTableDet.Rows.Count);
                if (MsgBox.ShowYesNo(this, sMsg, sCaption) == MessageBoxResult.No) return 0;
            }

            string sKeyList = string.Empty;

            int ccode = int.Parse(m_dtTableMst.Rows[0]["ccode"].ToString());

            // Builds a parenthesized, comma-separated key list; for example, keys 3, 7 and 9
            // become (3,7,9).
            for (int iRow = 0; iRow < m_dtTableDet.Rows.Count; iRow++)
            {
                DataRowView row = (DataRowView)dataGrid.GetRow(iRow);
                if (sKeyList == "")
                    sKeyList = "(" + row[m_dbDet.KeyField2].ToString();
                else
                    sKeyList += "," + row[m_dbDet.KeyField2].ToString();
            }

            if (sKeyList == "")
                return 0;

            sKeyList += ")";

            WaitDialog progwin = new WaitDialog(this.Owner, Properties.Resources.Str06963);

            // When DeleteRow_TotalPos_New returns a positive count, the whole local table is
            // cleared instead of removing rows one by one.
            int count = m_dbDet.DeleteRow_TotalPos_New(m_dtRowMst, MasterIndex.ToString(), sKeyList, true, _bAutoYn);

            progwin.Close();
            // Focus is returned to the POS window after the wait dialog closes.
            this.Focus();

            if (count > 0)
            {
                m_dtTableDet.Clear();
                AddSumGridSale();
            }

            return count;
        }

        /// <summary>
        /// Raised by the detail table during multi-row deletes. It steps the progress dialog that
        /// DeleteDetailTotal creates, so it depends on progWin having been set there.
        /// </summary>
        private void m_dbDet_DataEvent_Mutil(object sender, SaleDetTable.DataRowEvent_Mutil e)
        {
            progWin.Increase();
        }

        /// <summary>
        /// Sets the focused row's quantity from txtInput after a chain of checks, in this order:
        /// discount line, empty, numeric, within ±999999999.0, the configured quantity limit, the
        /// allowed decimal places, and the AddonMelsavia signup check. Most failures show a message
        /// and return focus to txtInput; the discount-line and limit checks only show an error.
        /// After SetQty, bundle or gift events are re-applied for the row.
        /// </summary>
        private void btnQntCng_Click(object sender, RoutedEventArgs e)
        {
            string sText = string.Empty;
            sText = txtInput.Text;

            // 상품할인내역에 수량을 수정시키지 않도록 수정
            if (GVar.ConfigDB.AddonBundleDisCount == true)
            {
                // GetListIndexByRowHandle converts the focused grid handle to the m_dtTableDet
                // index, which can differ from the handle when the grid is sorted. A pcode of 1
                // with bundle_midx set marks a discount line, whose value may not be edited.
                DataRow row = m_dtTableDet.Rows[dataGrid.GetListIndexByRowHandle(dataGrid.View.FocusedRowHandle)];
                if (row["pcode"].ToString() == "1" && row["bundle_midx"].ToString() != "")
                {
                    MsgBox.ShowError("할인내역에 할인율을 입력할 수 없습니다.", "");
                    return;
                }
            }

            if (sText == "")
            {
                MessageBox.Show(Properties.Resources.Str06964, Properties.Resources.Str01055);
                txtInput.Focus();
                return;
            }

            if (!GMod.IsValidateNumber(sText))
            {
                MessageBox.Show(Properties.Resources.Str06965, Properties.Resources.Str01055);
                txtInput.Focus();
                return;
            }

            if (!IsValidCaseRange(sText, 9))
            {
                MessageBox.Show(string.Format(Properties.Resources.Str03987, Properties.Resources.Str00092, "-999999999.0", "999999999.0", sText), Properties.Resources.Str01055);
                txtInput.Focus();
                return;
            }

            m_ListLimitQtyCheckResult.Clear();
            // IsCheckQtyInputLimit returns a list whose first item must parse as a bool and whose
            // second item is the message shown when the check fails.
            m_ListLimitQtyCheckResult = GMod.IsCheckQtyInputLimit(Convert.ToDouble(sText));
            
            if(!bool.Parse(m_ListLimitQtyCheckResult[0]))
            {
                MsgBox.ShowError(m_ListLimitQtyCheckResult[1], ""); 
                return;
            }

            // The entered text must print exactly as its value rounded up to OptQtyDecNum places.
            // With 1 place, 2.5 passes, but 2.55 becomes ceil(25.5)/10 = 2.6 and is rejected.
            // Because strings are compared, 3.0 fails with 0 places, since 3 prints as "3".
            // Settings outside 0 to 4 skip this check.
            switch (GVar.ConfigDB.OptQtyDecNum)
            {
                case 0:
                    if (sText != Math.Ceiling(double.Parse(sText)).ToString())
                    {
                        MessageBox.Show(Properties.Resources.Str06336, Properties.Resources.Str01055);
                        txtInput.Focus();
                        return;
                    }
                    break;
                case 1:
                    if (sText != (Math.Ceiling(double.Parse(sText) * 10) / 10).ToString())
                    {
                        MessageBox.Show(Properties.Resources.Str06336, Properties.Resources.Str01055);
                        txtInput.Focus();
                        return;
                    }
                    break;
                case 2:
                    if (sText != (Math.Ceiling(double.Parse(sText) * 100) / 100).ToString())
                    {
                        MessageBox.Show(Properties.Resources.Str06336, Properties.Resources.Str01055);
                        txtInput.Focus();
                        return;
                    }
                    break;
                case 3:
                    if (sText != (Math.Ceiling(double.Parse(sText) * 1000) / 1000).ToString())
                    {
                        MessageBox.Show(Properties.Resources.Str06336, Properties.Resources.Str01055);
                        txtInput.Focus();
                        return;
                    }
                    break;
                case 4:
                    if (sText != (Math.Ceiling(double.Parse(sText) * 10000) / 10000).ToString())
                    {
                        MessageBox.Show(Properties.Resources.Str06336, Properties.Resources.Str01055);
                        txtInput.Focus();
                        return;
                    }
                    break;
            }

            // The signup check applies only to a saved slip; a sale without a MasterIndex can
            // change quantity without it.
            if (GVar.ConfigDB.AddonMelsavia == true)
                if (MasterIndex != -1)
                {
                    if (m_dbMst.IsValidChanged_SignupIng(MasterIndex) == false)
                    {
                        MsgBox.ShowInformation(this, "매출처리가 진행중이여서 수정 및 삭제가 불가능합니다.", GMod.GetApplicationProductName());
                        txtInput.Focus();
                        return;
                    }
                }

            SetQty(double.Parse(sText));

            if (GVar.ConfigDB.AddonBundleDisCount == true)
            {
                // The row is looked up again after SetQty. A "B" result from CheckBonusBundle
                // re-runs the bundle discount for the product, and a "G" result recomputes the
                // gift for the new quantity.
                DataRow row = m_dtTableDet.Rows[dataGrid.GetListIndexByRowHandle(dataGrid.View.FocusedRowHandle)];

                string strRealyEvent = CheckBonusBundle((int)row["pcode"]);

                if (strRealyEvent == "B")
                {
                    DcEvent_Bundle(GMod.ConvertToInt(row["pcode"].ToString()));
                }
                else if (strRealyEvent == "G")
                {
                    DcEvent_Gift(row, double.Parse(sText));
                }
            }
        }

        /// <summary>
        /// Opens the slip search for the current customer and loads the chosen slip. If return
        /// receipts are enabled, it prints the receipt that matches the return type the search
        /// window reports.
        /// </summary>
        private void btnFindSlip_Click(object sender, RoutedEventArgs e)
        {
            PosSaleFindWindow psfw = new PosSaleFindWindow();
            psfw.Owner = this;

            psfw.M_Ccode = fbCustomer.GetCodeToInt(0);
            psfw.M_Cname = fbCustomer.Text;

            // A cancelled search or a non-positive master index leaves the current sale untouched.
            if (psfw.ShowDialog() != true || psfw.ResultMasterIdx <= 0)
                return;

            if (GVar.ConfigDB.AddonMelsavia == true)
                if (psfw.ResultMasterIdx != -1)
                {
                    if (m_dbMst.IsValidChanged_SignupIng(psfw.ResultMasterIdx) == false)
                    {
                        MsgBox.ShowInformation(this, "매출처리가 진행중이여서 전표를 가져올 수 없습니다.", GMod.GetApplicationProductName());
                        txtInput.Focus();
                        return;
                    }
                }

            m_iReceiveType = psfw.M_iReceiveType;
            // RefreshDataTable loads the chosen slip and its totals are refreshed before any
            // receipt is printed.
            RefreshDataTable(psfw.ResultMasterIdx);
            AddSumGridSale();
            txtInput.Focus();

            PosViewSync(1, "0");

            // The receipt layout and the return-receipt switch come from the PosSetUpWindow
            // section of the user config, defaulting to layout 1 and printing on. The switch is
            // compared with the string "True".
            int _iReceiptType = int.Parse(GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_영수증양식", "1"));

            if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_반품영수증출력여부", true.ToString()) == true.ToString())
            {
                // MINUS_ALL and RECV_CANCEL print for MasterIndex, and RECV_CANCEL adds extra
                // trailing arguments. RESALE prints for the separate ResultMinusMasterIdx the
                // search window returns. Other return types print nothing.
                switch (psfw.returnType)
                {
                    case PosFindSlipReturnType.MINUS_ALL:
                        PosReceiptPrint.PrintRcpt(MasterIndex, m_iReceiveType, this, SetPrintRcpt(), true, _iReceiptType);
                        break;

                    case PosFindSlipReturnType.RESALE:
                        PosReceiptPrint.PrintRcpt(psfw.ResultMinusMasterIdx, m_iReceiveType, this, SetPrintRcpt(), true, _iReceiptType);
                        break;

                    case PosFindSlipReturnType.RECV_CANCEL:
                        PosReceiptPrint.PrintRcpt(MasterIndex, m_iReceiveType, this, SetPrintRcpt(), true, _iReceiptType, 0, true);
                        break;

                    default:
                        break;
                }
            }

            psfw?.Close();

            // Both new-sale buttons are enabled, and the reprint image is updated for the slip
            // just loaded.
            btnNewSale.IsEnabled = true;
            btnNewSale_BestPay.IsEnabled = true;
            UpdatePosPrintImageState();
        }

        /// <summary>
        /// Chooses the reprint button image. The previous-receipt image is used when m_dtTableDet
        /// is null, or when it is empty while mIBeforeMast holds a previous slip and MasterIndex is
        /// -1, which is the state in which btnPrnRcpt_Click reprints the previous slip. Otherwise
        /// the regular image is used, and the tax refund button follows the same choice when that
        /// addon is on.
        /// </summary>
        private void UpdatePosPrintImageState()
        {
            if (m_dtTableDet == null || (m_dtTableDet.Rows.Count == 0 && mIBeforeMast != -1 && MasterIndex == -1))
            {
                imgPrnPcrt.Source = new BitmapImage(new Uri("/Images/POS_직전영수증재발행2.png", UriKind.Relative));

                if (GVar.ConfigDB.AddonTaxRefund == true)
                    imgPrnPcrt_TaxRefund.Source = new BitmapImage(new Uri("/Images/POS_직전영수증재발행2.png", UriKind.Relative));
            }
            else
            {
                imgPrnPcrt.Source = new BitmapImage(new Uri("/Images/POS_영수증재발행.png", UriKind.Relative));

                if (GVar.ConfigDB.AddonTaxRefund == true)
                    imgPrnPcrt_TaxRefund.Source = new BitmapImage(new Uri("/Images/POS_영수증재발행.png", UriKind.Relative));
            }
        }

        private void btnNumPadEnter_Click(object sender, RoutedEventArgs e)
        {
            Input_Enter();
        }

        /// <summary>
        /// Deletes the character before the caret; for example, "1234" with the caret at 2 becomes
        /// "134" with the caret at 1. Focus is set first, and with the caret at 0 or an empty box
        /// only focus is restored.
        /// </summary>
        private void btnNumPadBack_Click(object sender, RoutedEventArgs e)
        {
            int caretIndex = txtInput.CaretIndex;

            if (txtInput.Text.Length > 0 && caretIndex > 0)
            {
                txtInput.Focus();
                txtInput.Text = txtInput.Text.Remove(caretIndex - 1, 1);
                txtInput.CaretIndex = caretIndex - 1;
            }
            else
            {
                txtInput.Focus();
            }
        }

        private void btnNumPad0_Click(object sender, RoutedEventArgs e)
        {
            SetNumPad("0");
        }

        private void btnNumPad1_Click(object sender, RoutedEventArgs e)
        {
            SetNumPad("1");
        }

        private void btnNumPad2_Click(object sender, RoutedEventArgs e)
        {
            SetNumPad("2");
        }

        private void btnNumPad3_Click(object sender, RoutedEventArgs e)
        {
            SetNumPad("3");
        }

        private void btnNumPad4_Click(object sender, RoutedEventArgs e)
        {
            SetNumPad("4");
        }

        private void btnNumPad5_Click(object sender, RoutedEventArgs e)
        {
            SetNumPad("5");
        }

        private void btnNumPad6_Click(object sender, RoutedEventArgs e)
        {
            SetNumPad("6");
        }

        private void btnNumPad7_Click(object sender, RoutedEventArgs e)
        {
            SetNumPad("7");
        }

        private void btnNumPad8_Click(object sender, RoutedEventArgs e)
        {
            SetNumPad("8");
        }

        private void btnNumPad9_Click(object sender, RoutedEventArgs e)
        {
            SetNumPad("9");
        }

        /// <summary>
        /// The two multi-zero keys append "00" and "000", and every digit key goes through
        /// SetNumPad.
        /// </summary>
        private void btnNumPadt_Click(object sender, RoutedEventArgs e)
        {
            SetNumPad("00");
        }

        private void btnNumPadtt2_Click(object sender, RoutedEventArgs e)
        {
            SetNumPad("000");
        }

        /// <summary>
        /// Appends to the end of txtInput whatever the caret position is, then moves the caret to
        /// the end.
        /// </summary>
        private void SetNumPad(string _sNum)
        {
            string strInput = string.Empty;

            txtInput.Focus();

            strInput = txtInput.Text;
            strInput += _sNum;

            txtInput.Text = strInput;
            txtInput.CaretIndex = txtInput.Text.Length;
        }

        /// <summary>
        /// Once the setup dialog is confirmed, form settings are reloaded. With office-level
        /// balances managed, the outstanding total is recomputed for an open slip; otherwise the
        /// customer information is refreshed for the selected customer code.
        /// </summary>
        private void btnSetUp_Click(object sender, RoutedEventArgs e)
        {
            PosSetUpWindow psuw = new PosSetUpWindow();
            psuw.Owner = this;

            if (psuw.ShowDialog() != true)
                return;

            InitFormConfig();

            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage == true)
            {
                if (MasterIndex != -1)
                {
                    CalTotalMisu();
                }
                else
                {
                    RefreshCustomerInfo(this.fbCustomer.GetCodeToInt(0));
                }
            }
        }

        /// <summary>
        /// Reprints a receipt. With no open slip and a previous one in mIBeforeMast, it offers to
        /// reprint the previous slip. Otherwise it asks for the receipt kind, prints the open slip
        /// and then starts a new sale. Choice 0 goes to PrintDeal, and any other choice goes to
        /// PosReceiptPrint.PrintRcpt.
        /// </summary>
        private void btnPrnRcpt_Click(object sender, RoutedEventArgs e)
        {
            if (mIBeforeMast != -1 && MasterIndex == -1)
            {
                if (MsgBox.ShowYesNo(Properties.Resources.Str10204, Properties.Resources.Str02719, true) == MessageBoxResult.Yes)
                {
                    int selRceptYN = 1;
                    // Unless per-reprint selection is enabled (it is off by default), the receipt
                    // kind stored in mIBeforeReceiptType is reused. When it is on, a popup asks,
                    // and cancelling the popup stops the reprint.
                    if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_직전영수증선택발행", false.ToString()) == false.ToString())
                    {
                        selRceptYN = mIBeforeReceiptType;
                    }
                    else
                    {
                        PosReceiptPopUpWindow _prw = new PosReceiptPopUpWindow();

                        if (_prw.ShowDialog() == true)
                        {
                            selRceptYN = _prw.Result_iReceive;
                        }
                        else
                            return;
                    }

                    if (selRceptYN == 0)
                    {
                        // MasterIndex is pointed at the previous slip around PrintDeal and
                        // restored afterwards, so the open-slip state is unchanged after printing.
                        int currentMast = MasterIndex;
                        MasterIndex = mIBeforeMast;

                        PrintDeal();

                        MasterIndex = currentMast;
                    }
                    else
                    {
                        // SetPrintRcpt reads MasterIndex, so it is pointed at the previous slip and then set back.
                        int savedMast = MasterIndex;
                        MasterIndex = mIBeforeMast;
                        int iBeforePrintDivision = SetPrintRcpt();
                        MasterIndex = savedMast;

                        // The copy count comes from a user config value that defaults to "1" and
                        // is parsed with int.Parse.
                        PosReceiptPrint.PrintRcpt(mIBeforeMast, m_iReceiveType, this, iBeforePrintDivision, true, selRceptYN, int.Parse(GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_간이영수증매수", "1")));

                        // With AddonZalletra563Yn on, the reprinted slip's sale_m and sale_d rows
                        // get a fresh data_updated stamp with the logged-in user as data_updater.
                        // ModSerialPrint records the slip index, and SendAddOrder is called only
                        // when m_iReceiveType is 0, m_bRecved is true and m_iRecvState is 1.
                        if (GVar.ConfigDB.AddonZalletra563Yn == true)
                        {
                            //data_updated 값 변경해주기
                            string strQuery = string.Empty;
                            strQuery = "UPDATE sale_m SET data_updated = NOW(), data_updater = " + GVar.LoginUser.UserCode.ToString() + " WHERE midx = " + mIBeforeMast.ToString();
                            GVar.Db.ExecuteNonQuery(strQuery);
                            strQuery = "UPDATE sale_d SET data_updated = NOW(), data_updater = " + GVar.LoginUser.UserCode.ToString() + " WHERE midx = " + mIBeforeMast.ToString();
                            GVar.Db.ExecuteNonQuery(strQuery);

                            ModSerialPrint.m_iPrintCheckMidx = mIBeforeMast;

                            if (m_iReceiveType == 0 && m_bRecved == true && m_iRecvState == 1)
                            {
                                CallaVel.BaseClasses.ModZalletra563Api.Instance.SendAddOrder(GVar.Db, mIBeforeMast);
                            }
                        }

                        // With tax refund on, the passport fields linked to the previous slip
                        // through receive.taxRefund_Key are read. When a row exists, a type 5
                        // receipt is printed with the number, name and NA values in that order.
                        if(GVar.ConfigDB.AddonTaxRefund == true)
                        {
                            string sQuery = "";

                            sQuery = "SELECT t.passport_Number, t.passport_Name, t.passport_NA FROM receive AS r";
                            sQuery += " INNER JOIN taxrefunddata AS t ON r.taxRefund_Key = t.midx";
                            sQuery += " WHERE";
                            sQuery += " r.dealidx = " + mIBeforeMast.ToString();
                            DataTable dt = GVar.Db.GetDataTable(sQuery);

                            if (dt != null && dt.Rows.Count > 0)
                            {
                                List<string> listTrInfo = new List<string>(); ;
                                listTrInfo.Add(dt.Rows[0]["passport_Number"].ToString());
                                listTrInfo.Add(dt.Rows[0]["passport_Name"].ToString());
                                listTrInfo.Add(dt.Rows[0]["passport_NA"].ToString());
                                
                                PosReceiptPrint.PrintRcpt(mIBeforeMast, 5, this.Owner, 0, false, -1, 0, false, 0, listTrInfo);
                            }
                        }
                    }
                }
            }
            else
            {
                // The default of 1 is replaced by the popup's choice; cancelling the popup returns
                // before anything is printed or reset.
                int selRceptYN = 1;

                //0 : 승인, 1 : 전표, 2 : 간이
                PosReceiptPopUpWindow _prw = new PosReceiptPopUpWindow();

                if (_prw.ShowDialog() == true)
                {
                    selRceptYN = _prw.Result_iReceive;
                }
                else
                    return;

                if (selRceptYN == 0)
                {
                    PrintDeal();
                }
                else
                {
                    PosReceiptPrint.PrintRcpt(MasterIndex, m_iReceiveType, this, SetPrintRcpt(), true, selRceptYN);

                    // Applies the same data_updated stamp, print-check index and conditional
                    // SendAddOrder as the previous-slip path, this time for the open slip.
                    if (GVar.ConfigDB.AddonZalletra563Yn == true)
                    {
                        //data_updated 값 변경해주기
                        string strQuery = string.Empty;
                        strQuery = "UPDATE sale_m SET data_updated = NOW(), data_updater = " + GVar.LoginUser.UserCode.ToString() + " WHERE midx = " + MasterIndex.ToString();
                        GVar.Db.ExecuteNonQuery(strQuery);
                        strQuery = "UPDATE sale_d SET data_updated = NOW(), data_updater = " + GVar.LoginUser.UserCode.ToString() + " WHERE midx = " + MasterIndex.ToString();
                        GVar.Db.ExecuteNonQuery(strQuery);

                        ModSerialPrint.m_iPrintCheckMidx = MasterIndex;

                        if (m_iReceiveType == 0 && m_bRecved == true && m_iRecvState == 1)
                        {
                            CallaVel.BaseClasses.ModZalletra563Api.Instance.SendAddOrder(GVar.Db, MasterIndex);
                        }
                    }
                }

                // A new sale is started by clicking btnNewSale after either kind of print; it is
                // skipped only when the popup is cancelled.
                Modules.ControlsUtil.PerformClick(btnNewSale);           // 신규
            }
        }

        /// <summary>
        /// Picks the receipt division for MasterIndex from the receive rows linked to it, matched
        /// by dealidx when m_iReceiveType is 0 and by nidx otherwise. It returns 2 only when
        /// grouping leaves exactly one dealtype and that value is 0. No rows or mixed types give 1;
        /// for example, dealtypes {0} give 2 and {0,1} give 1.
        /// </summary>
        private int SetPrintRcpt()
        {
            string sQuery = string.Empty;
            int iPrintDivision = 1;

            DataTable dt = null;
            sQuery = "select a.dealtype from receive as a";
            sQuery += " where ";

            if (m_iReceiveType == 0)
                sQuery += " a.dealidx = " + MasterIndex.ToString();
            else
                sQuery += " a.nidx = " + MasterIndex.ToString();

            sQuery += " group by a.dealtype ";
            dt = GVar.Db.GetDataTable(sQuery);
            if (dt != null && dt.Rows.Count > 0)
            {
                if (dt.Rows.Count == 1)
                {
                    if (dt.Rows[0]["dealtype"].ToString() == "0")
                    {
                        iPrintDivision = 2;  // 반품할경우
                    }
                    else
                    {
                        iPrintDivision = 1;
                    }
                }
            }

            return iPrintDivision;
        }

        private void btnPosMoney_Click(object sender, RoutedEventArgs e)
        {
            PosMoneyWindow pmw = new PosMoneyWindow();
            pmw.Owner = this;
            pmw.ShowDialog();
        }

        /// <summary>
        /// Makes sure the logged-in user has a workshift row for their office. ifnull turns the
        /// no-rows case into 0, and a result of 0 triggers InitSaveWorkShift.
        /// </summary>
        private void InitWorkShift()
        {
            string sQuery = string.Empty;
            sQuery = "";
            sQuery = "select ifnull(max(code),0) as closekey from workshift";
            sQuery += " where ";
            sQuery += " regucode = " + GVar.LoginUser.UserCode.ToString();
            sQuery += " and ocode = " + GVar.LoginUser.OfficeCode.ToString();
            if (int.Parse(GVar.Db.ExecuteScalar(sQuery, false).ToString()) == 0)
            {
                InitSaveWorkShift();
            }
        }

        /// <summary>
        /// Inserts a workshift row that holds only the user and office codes. The code = -1 query
        /// is used only for its columns, because Clear drops any rows it returned, and GetNewRow is
        /// expected to add the row read at index 0.
        /// </summary>
        private void InitSaveWorkShift()
        {
            string sQuery = string.Empty;
            WorkShitfTable db = new WorkShitfTable(GVar.Db);

            DataTable dt = null;
            sQuery = "select * from workshift where code = -1";
            dt = GVar.Db.GetDataTable(sQuery);
            if (dt == null)
                return;

            dt.Clear();
            db.GetNewRow(dt);

            DataRow row = dt.Rows[0];
            TableBase.ChangedAssign(row, "regucode", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(row, "ocode", GVar.LoginUser.OfficeCode);

            // AcceptChanges runs before InsertRow, so the row is handed over in the Unchanged
            // state.
            row.AcceptChanges();

            db.InsertRow(dt.Rows[0], true);
        }

        private void btnOpenCD_Click(object sender, RoutedEventArgs e)
        {
            // Opens the cash drawer through PosReceiptPrint without any slip or receipt involved.
            PosReceiptPrint.OpenCashDrawer(true);
        }
    }
}

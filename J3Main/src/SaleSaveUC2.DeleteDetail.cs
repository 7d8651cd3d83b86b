/*
 * Deletes the selected detail lines of a slip grid and keeps the linked database records and the
 * on-screen totals in step. DeleteDetail first runs a series of checks, each turned on by a config
 * add-on. Each check deselects rows that must not be removed, so the grid selection narrows step
 * by step until the user confirms. It then deletes each remaining line together with its
 * livestock, serial and stock-raising records, and calls CheckSerialDeletable before touching each
 * line. DeleteDetail2 is a plain delete of the selected lines of one master index.
 * CopyShippingInfoToEmptyRows fills blank rows that follow a source row.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Linq;
using System.Text;
using System.Data;

using MjLib;
using MjWpfForms;
using DevExpress.Data;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Printing;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Xps.Packaging;
using J3Main.Stockrasing;

namespace J3Main
{
    /// <summary>
    /// 각 전표 앱에서 상속하여 재정의해야 되는 함수 목록
    /// 판매     AddRowSum, AddSumGridSale, DeleteDetail, GetProfitIndex
    /// 환불     AddSumGridSale           , DeleteDetail, GetProfitIndex
    /// 매입     AddRowSum, AddSumGridSale, DeleteDetail
    /// 재고조정 AddRowSum, AddSumGridSale, DeleteDetail
    /// </summary>
    public partial class SaleSaveUC2 : MdiChildCommon
    {
        #region 삭제 처리

        /// <summary>
        /// Returns how many detail lines were removed from the database. It returns 0 if nothing
        /// qualifies, a check leaves no row selected, or the user declines. If a line fails partway
        /// through the loop, it stops and returns the count of lines already deleted.
        /// </summary>
        int DeleteDetail()
        {
            #region 소비기한 검증

            // These four locals are shared by every add-on check below, and each check resets them
            // at its start. IsExpirationOut marks that a row failed the check, and
            // sSelectedIndexCsv collects the handles of the failed rows.
            Boolean IsExpirationOut = false;
            string sExpirationOutMessage = string.Empty;
            string sSelectedIndexCsv = string.Empty;
            int setdetail = 0;

            // A detail table that is null or holds one row or fewer has nothing to delete, so the
            // method returns 0 before the grid selection is examined.
            if (m_dtTableDet == null || m_dtTableDet.Rows.Count <= 1)
                return 0;

            Boolean isAdd;
            // isAdd is read only when the user answers No to the final confirmation; in that case
            // the whole selection is cleared.
            if (!DbObject.TableBase.SelectRowsToDelete(dataGrid1, m_dtTableDet, out isAdd, false, m_dbDet.KeyField2))
                return 0;

            // Stops with 0 when CheckEditableSelectedRows rejects the current selection.
            if (CheckEditableSelectedRows(1, true, true) == false)
                return 0;

            // IsDestory can become true only in SALE mode for the three listed database users.
            // Later it decides which print warning is shown and whether the screen is cleared
            // after deleting.
            Boolean IsDestory = false;
            if (this.m_bizMode == BizMode.SALE)
            {
                if (GVar.Db.DbUser == "tenant_a_2" || GVar.Db.DbUser == "tenant_b" || GVar.Db.DbUser == "tenant_c")
                {
                    #region 임시 기능
                    // Deselects the grid row of the last detail-table row. If that leaves one
                    // fewer selected item than there are table rows, every other row was selected.
                    // For example, with 5 rows and 4 still selected, 4 + 1 == 5 sets IsDestory.
                    int seldata = dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.Count - 1);
                    dataGrid1.UnselectItem(seldata);

                    //마지막데이터선택해제인지 체크
                    if (dataGrid1.SelectedItems.Count + 1 == m_dtTableDet.Rows.Count)
                    {
                        IsDestory = true;
                    }

                    #endregion

                }


            }


            #endregion

            #region 검증(소비기한)

            // Expiration check. In SALE mode, each selected row whose expriation_yn is 1 is
            // checked by its expriation_midx with mode 1. The handles of the failing rows are
            // gathered so they can be deselected together after one message.
            if (GVar.ConfigDB.AddonExpriation)
            {
                IsExpirationOut = false;
                sExpirationOutMessage = string.Empty;
                sSelectedIndexCsv = string.Empty;
                setdetail = 0; //구성품이 아닌 prdExpirationYn

                if (m_bizMode == BizMode.SALE)
                {
                    foreach (var nSelectedRowIndex in this.dataGrid1.GetSelectedRowHandles())
                    {
                        object selectedDevExpressRowItem = this.dataGrid1.GetRow(nSelectedRowIndex);
                        // Grid rows are bound to a DataTable, so each row object is cast to
                        // DataRowView to reach its DataRow.
                        DataRowView selectedItemRowView = (DataRowView)selectedDevExpressRowItem;

                        if (Convert.ToSByte(selectedItemRowView.Row["expriation_yn"]) == 1)
                        {
                            if (!DbObject.ExpriationStockTable.DBCheckUpdateOrDeleteYn(GVar.Db, Convert.ToInt32(1), out sExpirationOutMessage, selectedItemRowView.Row["expriation_midx"].ToString(), false))
                            {
                                IsExpirationOut = true;

                                // Builds a comma-separated list of row handles. For example,
                                // failures on handles 3 and 7 give "3,7", which is split back
                                // apart below.
                                if (sSelectedIndexCsv == "")
                                {
                                    sSelectedIndexCsv = nSelectedRowIndex.ToString();
                                }
                                else
                                {
                                    sSelectedIndexCsv = sSelectedIndexCsv + "," + nSelectedRowIndex.ToString();
                                }

                            }
                        }
                    }

                    if (IsExpirationOut == true)
                    {
                        MessageBox.Show("소비기한 출고내역이 있는상품은 삭제에서 제외됩니다.", "확인");

                        if (sSelectedIndexCsv != "")
                        {
                            // Each entry is parsed back to an int row handle and deselected, which
                            // takes that row out of the later delete.
                            string[] tmp1 = sSelectedIndexCsv.Split(Convert.ToChar(","));
                            for (int i = 0; i < tmp1.Length; i++)
                            {
                                this.dataGrid1.UnselectItem(int.Parse(tmp1[i]));
                            }
                        }

                        // If every selected row failed the check, nothing is left to delete and
                        // the method returns 0 before asking for confirmation.
                        if (this.dataGrid1.SelectedItems.Count == 0)
                            return 0;
                    }
                }
                else
                {
                    // Other modes check only rows with slip_type 10. A plain line (set_yn 0) uses
                    // its own expriation_yn flag, while a set line is always treated as flagged.
                    // Such rows are checked by midx and seq with mode 4.
                    foreach (var nSelectedRowIndex in this.dataGrid1.GetSelectedRowHandles())
                    {
                        object selectedDevExpressRowItem = this.dataGrid1.GetRow(nSelectedRowIndex);
                        DataRowView selectedItemRowView = (DataRowView)selectedDevExpressRowItem;
                        SByte slip_type = Convert.ToSByte(selectedItemRowView["slip_type"]);

                        if (int.Parse(selectedItemRowView["set_yn"].ToString()) == 0)
                            setdetail = Convert.ToSByte(selectedItemRowView.Row["expriation_yn"]);
                        else
                            setdetail = 1;

                        if (slip_type == 10 && setdetail == 1)
                        {
                            if (!DbObject.ExpriationStockTable.DBCheckUpdateOrDeleteYn(GVar.Db, 4, out sExpirationOutMessage, int.Parse(selectedItemRowView.Row["midx"].ToString()), int.Parse(selectedItemRowView.Row["seq"].ToString()), false))
                            {
                                IsExpirationOut = true;

                                if (sSelectedIndexCsv == "")
                                {
                                    sSelectedIndexCsv = nSelectedRowIndex.ToString();
                                }
                                else
                                {
                                    sSelectedIndexCsv = sSelectedIndexCsv + "," + nSelectedRowIndex.ToString();
                                }

                            }
                        }

                        // This block runs inside the per-row loop. After each row is checked, the
                        // handles gathered so far are deselected, and the method returns 0 as soon
                        // as the selection is empty.
                        if (IsExpirationOut == true)
                        {
                            MessageBox.Show("[반품매출]내역 중 반품된 [소비기한]상품이 다시 출고된\n내역이 있는 상품은 삭제에서 제외됩니다.", "확인");

                            if (sSelectedIndexCsv != "")
                            {
                                string[] tmp1 = sSelectedIndexCsv.Split(Convert.ToChar(","));
                                for (int i = 0; i < tmp1.Length; i++)
                                {
                                    this.dataGrid1.UnselectItem(int.Parse(tmp1[i]));
                                }
                            }

                            if (this.dataGrid1.SelectedItems.Count == 0)
                                return 0;
                        }
                    }
                }
            }

            #endregion

            #region 검증(로트)

            // Lot-number check. It follows the same pattern as the expiration check but reads
            // mj_lot_yn and mj_lot_midx and queries MjLotStockTable. It also works with mode 1 in
            // SALE mode and mode 4 with midx and seq for slip_type 10 lines in other modes.
            if (GVar.ConfigDB.AddonLotManage)
            {
                IsExpirationOut = false;
                sExpirationOutMessage = string.Empty;
                sSelectedIndexCsv = string.Empty;
                setdetail = 0;

                if (m_bizMode == BizMode.SALE)
                {
                    foreach (var nSelectedRowIndex in this.dataGrid1.GetSelectedRowHandles())
                    {
                        object selectedDevExpressRowItem = this.dataGrid1.GetRow(nSelectedRowIndex);
                        DataRowView selectedItemRowView = (DataRowView)selectedDevExpressRowItem;

                        if (Convert.ToSByte(selectedItemRowView.Row["mj_lot_yn"]) == 1)
                        {
                            if (!DbObject.MjLotStockTable.DBCheckUpdateOrDeleteYn(GVar.Db, Convert.ToInt32(1), out sExpirationOutMessage, selectedItemRowView.Row["mj_lot_midx"].ToString(), false))
                            {
                                IsExpirationOut = true;

                                if (sSelectedIndexCsv == "")
                                {
                                    sSelectedIndexCsv = nSelectedRowIndex.ToString();
                                }
                                else
                                {
                                    sSelectedIndexCsv = sSelectedIndexCsv + "," + nSelectedRowIndex.ToString();
                                }

                            }
                        }
                    }

                    if (IsExpirationOut == true)
                    {
                        MessageBox.Show("로트번호 출고내역이 있는상품은 삭제에서 제외됩니다.", "확인");

                        if (sSelectedIndexCsv != "")
                        {
                            string[] tmp1 = sSelectedIndexCsv.Split(Convert.ToChar(","));
                            for (int i = 0; i < tmp1.Length; i++)
                            {
                                this.dataGrid1.UnselectItem(int.Parse(tmp1[i]));
                            }
                        }

                        if (this.dataGrid1.SelectedItems.Count == 0)
                            return 0;
                    }
                }
                else
                {
                    foreach (var nSelectedRowIndex in this.dataGrid1.GetSelectedRowHandles())
                    {
                        object selectedDevExpressRowItem = this.dataGrid1.GetRow(nSelectedRowIndex);
                        DataRowView selectedItemRowView = (DataRowView)selectedDevExpressRowItem;
                        SByte slip_type = Convert.ToSByte(selectedItemRowView["slip_type"]);

                        // As in the expiration check, a set line counts as flagged (setdetail 1),
                        // and a plain line takes its own mj_lot_yn value.
                        if (int.Parse(selectedItemRowView["set_yn"].ToString()) == 0)
                            setdetail = Convert.ToSByte(selectedItemRowView.Row["mj_lot_yn"]);
                        else
                            setdetail = 1;

                        if (slip_type == 10 && setdetail == 1)
                        {
                            if (!DbObject.MjLotStockTable.DBCheckUpdateOrDeleteYn(GVar.Db, 4, out sExpirationOutMessage, int.Parse(selectedItemRowView.Row["midx"].ToString()), int.Parse(selectedItemRowView.Row["seq"].ToString()), false))
                            {
                                IsExpirationOut = true;

                                if (sSelectedIndexCsv == "")
                                {
                                    sSelectedIndexCsv = nSelectedRowIndex.ToString();
                                }
                                else
                                {
                                    sSelectedIndexCsv = sSelectedIndexCsv + "," + nSelectedRowIndex.ToString();
                                }

                            }
                        }

                        if (IsExpirationOut == true)
                        {
                            MessageBox.Show("[반품매출]내역 중 반품된 [로트번호]상품이 다시 출고된\n내역이 있는 상품은 삭제에서 제외됩니다.", "확인");

                            if (sSelectedIndexCsv != "")
                            {
                                string[] tmp1 = sSelectedIndexCsv.Split(Convert.ToChar(","));
                                for (int i = 0; i < tmp1.Length; i++)
                                {
                                    this.dataGrid1.UnselectItem(int.Parse(tmp1[i]));
                                }
                            }

                            if (this.dataGrid1.SelectedItems.Count == 0)
                                return 0;
                        }
                    }
                }
            }

            #endregion


            #region 검증(전자재처리)

            // Runs only in SALE mode. Here the check's polarity is the reverse of the others: a
            // true result from CheckStock_Udi for the line's midx and seq marks the row as one
            // that cannot be deleted.
            if (GVar.ConfigDB.AddonRenlevik)
            {
                IsExpirationOut = false;
                sExpirationOutMessage = string.Empty;
                sSelectedIndexCsv = string.Empty;

                if (m_bizMode == BizMode.SALE)
                {
                    foreach (var nSelectedRowIndex in this.dataGrid1.GetSelectedRowHandles())
                    {
                        object selectedDevExpressRowItem = this.dataGrid1.GetRow(nSelectedRowIndex);
                        DataRowView selectedItemRowView = (DataRowView)selectedDevExpressRowItem;

                        // Reset for each row, so the message is shown only after a row that itself
                        // failed. The handle list still carries every earlier failure.
                        IsExpirationOut = false;
                        if (DbObject.SaleDetTable.CheckStock_Udi(GVar.Db, int.Parse(selectedItemRowView.Row["midx"].ToString()), int.Parse(selectedItemRowView.Row["seq"].ToString())))
                        {
                            IsExpirationOut = true;

                            if (sSelectedIndexCsv == "")
                            {
                                sSelectedIndexCsv = nSelectedRowIndex.ToString();
                            }
                            else
                            {
                                sSelectedIndexCsv = sSelectedIndexCsv + "," + nSelectedRowIndex.ToString();
                            }
                        }

                        if (IsExpirationOut == true)
                        {
                            MessageBox.Show("udi 상품이 출고된 내역은 삭제할 수 없습니다.", "확인");

                            if (sSelectedIndexCsv != "")
                            {
                                string[] tmp1 = sSelectedIndexCsv.Split(Convert.ToChar(","));
                                for (int i = 0; i < tmp1.Length; i++)
                                {
                                    this.dataGrid1.UnselectItem(int.Parse(tmp1[i]));
                                }
                            }

                            if (this.dataGrid1.SelectedItems.Count == 0)
                                return 0;
                        }
                    }
                }
            }

            #endregion


            #region 검증(가축)

            // Livestock-trace check. In SALE mode, any row with a nonzero animal_type is checked
            // through AnimalStockTable by animal_midx, and rows that fail are deselected after one
            // message.
            if (GVar.ConfigDB.AddonAnimalTrace)
            {
                IsExpirationOut = false;
                sExpirationOutMessage = string.Empty;
                sSelectedIndexCsv = string.Empty;
                setdetail = 0; //구성품이 아닌 animalTrace

                if (m_bizMode == BizMode.SALE)
                {
                    foreach (var nSelectedRowIndex in this.dataGrid1.GetSelectedRowHandles())
                    {
                        object selectedDevExpressRowItem = this.dataGrid1.GetRow(nSelectedRowIndex);
                        DataRowView selectedItemRowView = (DataRowView)selectedDevExpressRowItem;

                        if (Convert.ToSByte(selectedItemRowView.Row["animal_type"]) != 0)
                        {
                            if (!DbObject.AnimalStockTable.DBCheckUpdateOrDeleteYn(GVar.Db, Convert.ToInt32(1), out sExpirationOutMessage, selectedItemRowView.Row["animal_midx"].ToString(), false))
                            {
                                IsExpirationOut = true;

                                if (sSelectedIndexCsv == "")
                                {
                                    sSelectedIndexCsv = nSelectedRowIndex.ToString();
                                }
                                else
                                {
                                    sSelectedIndexCsv = sSelectedIndexCsv + "," + nSelectedRowIndex.ToString();
                                }

                            }
                        }
                    }

                    if (IsExpirationOut == true)
                    {
                        MessageBox.Show("이력번호 출고내역이 있는상품은 삭제에서 제외됩니다.", "확인");

                        if (sSelectedIndexCsv != "")
                        {
                            string[] tmp1 = sSelectedIndexCsv.Split(Convert.ToChar(","));
                            for (int i = 0; i < tmp1.Length; i++)
                            {
                                this.dataGrid1.UnselectItem(int.Parse(tmp1[i]));
                            }
                        }

                        if (this.dataGrid1.SelectedItems.Count == 0)
                            return 0;
                    }
                }
                else
                {
                    foreach (var nSelectedRowIndex in this.dataGrid1.GetSelectedRowHandles())
                    {
                        object selectedDevExpressRowItem = this.dataGrid1.GetRow(nSelectedRowIndex);
                        DataRowView selectedItemRowView = (DataRowView)selectedDevExpressRowItem;
                        SByte slip_type = Convert.ToSByte(selectedItemRowView["slip_type"]);

                        // Unlike the expiration and lot checks, a set line here counts as
                        // unflagged (setdetail 0). So only plain lines with a nonzero animal_type
                        // and slip_type 10 are checked.
                        if (int.Parse(selectedItemRowView["set_yn"].ToString()) == 0)
                            setdetail = Convert.ToSByte(selectedItemRowView.Row["animal_type"]);
                        else
                            setdetail = 0;

                        if (slip_type == 10 && setdetail != 0)
                        {
                            if (!DbObject.AnimalStockTable.DBCheckUpdateOrDeleteYn(GVar.Db, 4, out sExpirationOutMessage, int.Parse(selectedItemRowView.Row["midx"].ToString()), int.Parse(selectedItemRowView.Row["seq"].ToString()), false))
                            {
                                IsExpirationOut = true;

                                if (sSelectedIndexCsv == "")
                                {
                                    sSelectedIndexCsv = nSelectedRowIndex.ToString();
                                }
                                else
                                {
                                    sSelectedIndexCsv = sSelectedIndexCsv + "," + nSelectedRowIndex.ToString();
                                }

                            }
                        }

                        if (IsExpirationOut == true)
                        {
                            MessageBox.Show("[반품매출]내역 중 반품된 [축산물이력]상품이 다시 출고된\n내역이 있는 상품은 삭제에서 제외됩니다.", "확인");

                            if (sSelectedIndexCsv != "")
                            {
                                string[] tmp1 = sSelectedIndexCsv.Split(Convert.ToChar(","));
                                for (int i = 0; i < tmp1.Length; i++)
                                {
                                    this.dataGrid1.UnselectItem(int.Parse(tmp1[i]));
                                }
                            }

                            if (this.dataGrid1.SelectedItems.Count == 0)
                                return 0;
                        }
                    }
                }
            }

            #endregion


            #region Lot검증

            // Rows that fail the lot check are deselected with a single message, so they are
            // kept out of the delete.
            if (GVar.ConfigDB.AddonBelnenor)
            {
                // Only SALE mode is checked. A row with lot_yn 1 is tested through LotStockTable
                // by lot_midx with mode 1.
                IsExpirationOut = false;
                sExpirationOutMessage = string.Empty;
                sSelectedIndexCsv = string.Empty;
                setdetail = 0; //구성품이 아닌 LotYn

                if (m_bizMode == BizMode.SALE)
                {
                    foreach (var nSelectedRowIndex in this.dataGrid1.GetSelectedRowHandles())
                    {
                        object selectedDevExpressRowItem = this.dataGrid1.GetRow(nSelectedRowIndex);
                        DataRowView selectedItemRowView = (DataRowView)selectedDevExpressRowItem;

                        if (Convert.ToSByte(selectedItemRowView.Row["lot_yn"]) == 1)
                        {
                            if (!DbObject.LotStockTable.DBCheckUpdateOrDeleteYn(GVar.Db, Convert.ToInt32(1), out sExpirationOutMessage, selectedItemRowView.Row["lot_midx"].ToString(), false))
                            {
                                IsExpirationOut = true;

                                if (sSelectedIndexCsv == "")
                                {
                                    sSelectedIndexCsv = nSelectedRowIndex.ToString();
                                }
                                else
                                {
                                    sSelectedIndexCsv = sSelectedIndexCsv + "," + nSelectedRowIndex.ToString();
                                }

                            }
                        }
                    }

                    if (IsExpirationOut == true)
                    {
                        MessageBox.Show("Lot 출고내역이 있는상품은 삭제에서 제외됩니다.", "확인");

                        if (sSelectedIndexCsv != "")
                        {
                            string[] tmp1 = sSelectedIndexCsv.Split(Convert.ToChar(","));
                            for (int i = 0; i < tmp1.Length; i++)
                            {
                                this.dataGrid1.UnselectItem(int.Parse(tmp1[i]));
                            }
                        }

                        if (this.dataGrid1.SelectedItems.Count == 0)
                            return 0;
                    }
                }
            }

            #endregion

            // The confirmation text includes the number of rows still selected after all the
            // checks. Answering No clears the selection when isAdd was set and deletes nothing.
            string msg = Properties.Resources.Str02600;
            if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04025, Properties.Resources.MSG_DEL_YN, this.dataGrid1.SelectedItems.Count), msg, false) == MessageBoxResult.No)
            {
                if (isAdd == true)
                    this.dataGrid1.UnselectAll();
                return 0;
            }

            // Empty selected rows are handled first. The key arrays below are sized from the
            // selection count read after this call.
            m_dbDet.DeleteSelectedEmptyRows(m_dtTableDet, this.dataGrid1);

            // midx and seq are parallel arrays indexed by j. All keys are copied out before
            // anything is removed, so the deletion loop works only from these arrays and not from
            // the grid selection.
            int[] midx = new int[this.dataGrid1.SelectedItems.Count];
            int[] seq = new int[this.dataGrid1.SelectedItems.Count];
            int j = -1;

            //가축친추가
            string[] raise_yn = new string[this.dataGrid1.SelectedItems.Count];
            int[] animal_type = new int[this.dataGrid1.SelectedItems.Count];

            // isOptPosPrint becomes true when any selected row has a receipt_print_cnt other than
            // "0" for the two listed users. _PrintCount keeps the count of the last such row.
            bool isOptPosPrint = false;
            string _PrintCount = string.Empty;
            foreach (DataRowView drv in this.dataGrid1.SelectedItems)
            {
                j++;

                midx[j] = (int)drv[this.m_dbDet.KeyField];
                seq[j] = (int)drv[this.m_dbDet.KeyField2];

                if (GVar.ConfigDB.AddonAnimalTrace)
                {
                    raise_yn[j] = (string)drv["return_yn"];
                    animal_type[j] = int.Parse(drv["animal_type"].ToString());
                }

                if (m_bizMode == BizMode.SALE)
                {
                    if (GVar.Db.DbUser == "tenant_b" || GVar.Db.DbUser == "tenant_c")
                    {
                        if (drv["receipt_print_cnt"].ToString() != "0")
                        {
                            _PrintCount = drv["receipt_print_cnt"].ToString();
                            isOptPosPrint = true;
                        }
                    }
                }
            }
            if (m_bizMode == BizMode.SALE)
            {
                if (GVar.Db.DbUser == "tenant_b" || GVar.Db.DbUser == "tenant_c")
                {
                    #region 임시 기능
                    // This warning applies when a printed line is involved and not all the other
                    // rows are selected. Answering No returns 0 before any database change;
                    // answering Yes only shows a reminder to reissue the statement.
                    if (isOptPosPrint == true && IsDestory == false)
                    {
                        if (MsgBox.ShowYesNo("거래명세표가 발행된 전표입니다. \n 그래도 삭제하시겠습니까? \n인쇄횟수 :" + _PrintCount + "회", "명세표 발행") == MessageBoxResult.No)
                        {
                            return 0;
                        }
                        else
                        {
                            MsgBox.ShowExclamation("다시 거래명세표를 발행해주세요.");
                        }

                    }
                    #endregion
                }
            }
            if (m_bizMode == BizMode.SALE)
            {
                if (GVar.Db.DbUser == "tenant_a_2" || GVar.Db.DbUser == "tenant_b" || GVar.Db.DbUser == "tenant_c")
                {
                    #region 임시 기능
                    // When a printed line is involved and IsDestory was set, this only warns that
                    // the earlier statement must be discarded and does not stop the delete.
                    if (isOptPosPrint == true)
                    {
                        if (IsDestory == true)
                        {
                            MsgBox.ShowExclamation("먼저발행된 거래명세표는 반드시 폐기해 주세요.", "명세표 발행");
                        }
                    }
                    #endregion
                }
            }

            ProgressDialog dlg = null;
            // The progress dialog is shown only when more than one line is being deleted, so later
            // calls go through a null check on dlg.
            if (seq.Length > 1)
            {
                dlg = new ProgressDialog();
                dlg.Show(this.Owner, Properties.Resources.Str04026, seq.Length);
            }
            int cnt = 0;

            // errYn marks that the loop stopped early. cnt counts the lines that were fully
            // deleted from the database before the stop.
            bool errYn = false;

            for (int i = 0; i < seq.Length; i++)
            {
                // IsValidDelete and the serial check run before the livestock records and serial
                // links of this line are removed, so a refusal leaves both the records and the line.
                if (!this.m_dbDet.IsValidDelete(midx[i].ToString(), seq[i].ToString(), 0))
                {
                    // Shows the reason IsValidDelete left in LastInvalidErrMessage when there is
                    // one; otherwise it shows a generic resource message.
                    if (this.m_dbDet.LastInvalidErrMessage != string.Empty)
                    {
                        MessageBox.Show(this.m_dbDet.LastInvalidErrMessage);
                    }
                    else
                    {
                        // 해당 거래는 삭제가 확인되지않습니다.
                        MessageBox.Show(Properties.Resources.Str03985);
                    }
                    errYn = true; break;
                }

                // slip_type is read from the local detail row found by the (midx, seq) key.
                // Rows.Find with two values depends on the table's primary key being those two
                // columns. A failed serial check stops the loop before this line is touched.
                if (GVar.ConfigDB.AddonSerialManager && !CheckSerialDeletable(midx[i], seq[i], Convert.ToInt32(this.m_dtTableDet.Rows.Find(new object[] { midx[i], seq[i] })["slip_type"])))
                {
                    errYn = true; break;
                }

                #region 가축이력처리
                // animal_type picks the record type to remove. Types 1, 2, 5 and 6 use
                // AnimalTraceBuyTable and also pass raise_yn, type 3 uses AnimalTradeBuyTable, and
                // type 4 uses AnimalEggTradeBuyTable. Any other type removes nothing here.
                if (GVar.ConfigDB.AddonAnimalTrace)
                {
                    DbObject.AnimalTraceBuyTable d1 = new DbObject.AnimalTraceBuyTable(GVar.Db);
                    DbObject.AnimalTradeBuyTable d2 = new DbObject.AnimalTradeBuyTable(GVar.Db);
                    DbObject.AnimalEggTradeBuyTable d3 = new DbObject.AnimalEggTradeBuyTable(GVar.Db);
                    if (animal_type[i].ToString() == "1" || animal_type[i].ToString() == "2" || animal_type[i].ToString() == "5" || animal_type[i].ToString() == "6")
                    {
                        if (!d1.AnimalTrace_Delete(this.m_bizMode, midx[i].ToString(), seq[i].ToString(), raise_yn[i]))
                        {
                            errYn = true; break;
                        }
                    }
                    else if (animal_type[i].ToString() == "3")
                    {
                        if (!d2.AnimalTrace_Delete(this.m_bizMode, midx[i].ToString(), seq[i].ToString()))
                        {
                            errYn = true; break;
                        }
                    }
                    else if (animal_type[i].ToString() == "4")
                    {
                        if (!d3.AnimalTrace_Delete(this.m_bizMode, midx[i].ToString(), seq[i].ToString()))
                        {
                            errYn = true; break;
                        }
                    }
                }
                #endregion

                // IsSkipLog is set from IsNewMaster before DeleteRow for this line.
                this.m_dbDet.IsSkipLog = IsNewMaster(midx[i]);
                if (!this.m_dbDet.DeleteRow(midx[i].ToString(), seq[i].ToString()))
                {
                    errYn = true; break;
                }
                cnt++;

                // Both rows are looked up after the database delete but before DataRowDelete
                // below, because that call removes the detail row from the local table.
                DataRow drvDet = this.m_dtTableDet.Rows.Find(new object[] { midx[i], seq[i] });
                DataRow drvMst = this.m_dtTableMst.Rows.Find(midx[i]);

                // With IsMdiActiveYn set to true just before the test, the outcome depends only on
                // IsSkipLog. Either way, IsSkipLog is false when WriteDeletedLog is called.
                this.IsMdiActiveYn = true;
                if (this.m_dbDet.IsSkipLog && this.IsMdiActiveYn)
                {
                    this.m_dbDet.IsSkipLog = false;
                    this.IsMdiActiveYn = false;
                }
                this.m_dbDet.WriteDeletedLog(drvMst, drvDet);

                // slip_type is saved before the local row is deleted, because the serial block
                // below still needs it.
                int detSlipType = Convert.ToInt32(drvDet["slip_type"]);
                GVar.Db.DataRowDelete(this.m_dtTableDet, new object[] { midx[i], seq[i] });

                // 시리얼 처리 부분
                if (GVar.ConfigDB.AddonSerialManager)
                {
                    int slip_type = 0;
                    slip_type = detSlipType;

                    int serialType = 0;
                    // Maps the line's slip_type to a serial_d slip_type. In SALE mode, 0 maps to 2
                    // and 10 maps to 15; otherwise 0 maps to 12 and 10 maps to 5; any other value
                    // stays 0. CheckSerialDeletable uses the same mapping.
                    if (m_bizMode == BizMode.SALE)
                    {
                        if (slip_type == 0)
                        {
                            serialType = 2;
                        }
                        if (slip_type == 10)
                        {
                            serialType = 15;
                        }
                    }
                    else
                    {
                        if (slip_type == 0)
                        {
                            serialType = 12;
                        }
                        if (slip_type == 10)
                        {
                            serialType = 5;
                        }
                    }

                    string tb = "";
                    tb = "SELECT sm.serialno, sd.midx, sd.seq FROM serial_m AS sm";
                    tb += " INNER JOIN serial_d AS sd ON sm.midx = sd.midx";
                    tb += " WHERE";
                    tb += " sd.slip_midx = " + midx[i] + " AND sd.slip_seq = " + seq[i] + " AND sd.slip_type = " + serialType + " ";
                    // Fetches every serial row linked to this slip line under the mapped serial
                    // type, together with its serial number and the serial_d keys.
                    DataTable dtSerial = GVar.Db.GetDataTable(tb);


                    List<string> lstMidx = new List<string>();

                    if (dtSerial != null && dtSerial.Rows.Count > 0)
                    {
                        ProgressDialog dlg1 = new ProgressDialog();
                        dlg1.Show(Owner, "시리얼 삭제 중입니다. 잠시만 기다려주세요...", dtSerial.Rows.Count);

                        #region 시리얼 재고 및 t/o table 삭제
                        for (var r = 0; r < dtSerial.Rows.Count; r++)
                        {
                            // In SALE mode, only the serial master midx is collected here, for one
                            // bulk delete after the loop. Other modes delete the serial_d link row
                            // right away and then update or delete its master.
                            if (m_bizMode == BizMode.SALE)
                            {
                                #region sale인 경우 : stock table만 수정
                                lstMidx.Add(dtSerial.Rows[r]["midx"].ToString());
                                #endregion
                            }
                            else
                            {
                                #region sales인 경우 : t/o table, stock table 수정

                                #region t/o table 삭제
                                tb = "DELETE FROM serial_d WHERE midx = " + dtSerial.Rows[r]["midx"].ToString() + " AND seq = " + dtSerial.Rows[r]["seq"].ToString();
                                GVar.Db.ExecuteNonQuery(tb);
                                #endregion

                                #region 재고 수정
                                // With the serial stock option set to "1", the serial master is
                                // always kept and marked not shipped. Otherwise it is deleted only
                                // when no serial_d row of this serial remains.
                                if (GVar.ConfigDB.GetValue("시리얼_재고관리", "0").ToString() == "1")
                                {
                                    tb = "UPDATE serial_m AS s SET s.out_yn = 0 WHERE s.midx = " + dtSerial.Rows[r]["midx"].ToString();
                                    GVar.Db.ExecuteNonQuery(tb);
                                }
                                else
                                {
                                    // Counts the serial_d rows still left for this serial after
                                    // its link row was deleted above. When none remain, the serial
                                    // master is deleted instead of being marked not shipped.
                                    if (Convert.ToInt32(GVar.Db.ExecuteScalar("SELECT COUNT(*) FROM serial_d AS d WHERE midx = " + dtSerial.Rows[r]["midx"].ToString())) < 1)
                                    {
                                        tb = "DELETE FROM serial_m WHERE midx = " + dtSerial.Rows[r]["midx"].ToString();
                                        GVar.Db.ExecuteNonQuery(tb);
                                    }
                                    else
                                    {
                                        tb = "UPDATE serial_m AS s SET s.out_yn = 0 WHERE s.midx = " + dtSerial.Rows[r]["midx"].ToString();
                                        GVar.Db.ExecuteNonQuery(tb);
                                    }
                                }
                                #endregion

                                #endregion
                            }

                            dlg1.Increase();
                        }
                        dlg1.Close();
                        #endregion

                        #region 시리얼 재고 업데이트
                        // In SALE mode, the collected masters are removed with a single IN list.
                        // For example, midx values 11 and 12 give "DELETE FROM serial_m WHERE midx
                        // in (11,12);". An empty list sends no statement.
                        StringBuilder st = new StringBuilder("");
                        if (m_bizMode == BizMode.SALE)
                        {
                            if (lstMidx.Count > 0)
                            {
                                st.Append("DELETE FROM serial_m WHERE midx in (");
                                st.Append(string.Join(",", lstMidx));
                                st.Append(")");
                                st.Append(";");

                                GVar.Db.ExecuteNonQuery(st.ToString());
                            }
                        }
                        #endregion
                    }
                }

                #region 축사장 삭제
                // Stock-raising records are matched by slip line with type 2 in SALE mode and 12
                // otherwise. Each matching row passes its midx, seq and qnt to
                // StockRasingUtill.DeleteDetail.
                if (GVar.ConfigDB.AddonStockraising)
                {
                    int slip_type = 0;
                    if (this.m_bizMode == BizMode.SALE) slip_type = 2;
                    else slip_type = 12;

                    string tb = "";
                    tb = "SELECT sd.midx, sd.seq, sd.qnt FROM stock_raising_d AS sd ";
                    tb += " WHERE";
                    tb += " sd.slip_midx = " + midx[i] + " AND sd.slip_seq = " + seq[i] + " AND sd.slip_type = " + slip_type + " ";
                    DataTable dtSerial = GVar.Db.GetDataTable(tb);

                    if (dtSerial != null)
                    {
                        foreach (DataRow row in dtSerial.Rows)
                        {
                            // Skips any null row in the result before reading its columns.
                            if (row == null) continue;

                            StockRasingUtill.DeleteDetail
                            (
                                GMod.ConvertToInt(row["midx"]),
                                GMod.ConvertToInt(row["seq"]),
                                GMod.ConvertToDouble(row["qnt"])
                            );
                        }
                    }
                }
                #endregion

                #region 메세지
                if (dlg != null) dlg.Increase();
                #endregion 
            }
            // Runs whenever at least one line was deleted, including after an early stop, so
            // partial deletes still update the totals. Each distinct master that still has detail
            // rows gets its timestamp updated; masters with no lines left are skipped.
            if (cnt > 0)
            {
                int[] dtMaster = (from z in midx select z).Distinct().ToArray();
                for (int k = 0; k < dtMaster.Length; k++)
                {
                    // COUNT over the local detail table, filtered by master index, counts the
                    // lines that remain for that master after this delete.
                    int dr = (int)m_dtTableDet.Compute("COUNT(midx)", "midx=" + dtMaster[k].ToString());
                    if (dr > 0)
                    {
                        m_dbMst.UpdateDataTimeOnly(dtMaster[k], GVar.LoginUser.UserCode);
                    }
                }
                //관련 전표 합산
                this.RefreshSumGridAll(true, true, true);
                this.DisplayTotProfit(true);
                this.RefreshBalance();
            }
            if (dlg != null) dlg.Close();

            // After an early stop, the remaining cleanup below is skipped and the partial count is
            // returned.
            if (errYn == true)
            {
                return cnt;
            }
            else
            {
                // When exactly two rows remain and the first has a negative KeyField2, that first
                // row is removed from the local table only.
                if (m_dtTableDet.Rows.Count == 2)
                {
                    int selectRow = (int)m_dtTableDet.Rows[0][m_dbDet.KeyField2];
                    if (selectRow < 0)
                    {
                        GVar.Db.DataRowDelete(m_dtTableDet, selectRow);
                    }
                }
                // For the listed users, when printed lines were deleted with IsDestory set and at
                // most one row remains, it shows the success message and clears the screen.
                if (m_bizMode == BizMode.SALE)
                {
                    if (GVar.Db.DbUser == "tenant_a_2" || GVar.Db.DbUser == "tenant_b" || GVar.Db.DbUser == "tenant_c")
                    {
                        if (isOptPosPrint == true)
                        {
                            if (IsDestory == true && cnt > 0)
                            {
                                if (m_dtTableDet.Rows.Count <= 1)
                                {
                                    FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false);
                                    ClearScreen(false);
                                }

                            }
                        }

                    }


                }

            }
            return cnt;
        }

        /// <summary>
        /// midx 기준으로 같은 행을 다 순회해서 지운다.
        /// </summary>
        /// <param name="_midx">midx</param>
        /// <returns>삭제 row수</returns>
        int DeleteDetail2(int _midx)
        {
            // The arrays are sized by GetSelectedItemsCount for _midx. The loop below fills only
            // the selected rows whose KeyField equals _midx, so rows of other masters in the
            // selection are never deleted.
            int[] midx = new int[GetSelectedItemsCount(_midx)];
            int[] seq = new int[midx.Length];
            int j = -1;

            // 선택된 로우가 midx로 찾은 로우와 다수의 midx가 섞이면 선택된게 아닌 다른 로우가 삭제되므로
            // 같은 midx로 찾은 로우만 순회하여 지우게 수정함
            foreach (DataRowView drv in this.dataGrid1.SelectedItems)
            {
                if ((int)drv[this.m_dbDet.KeyField] != _midx)
                    continue;

                j++;
                midx[j] = (int)drv[this.m_dbDet.KeyField];
                seq[j] = (int)drv[this.m_dbDet.KeyField2];
            }

            ProgressDialog dlg = null;
            if (seq.Length > 1)
            {
                dlg = new ProgressDialog();
                dlg.Show(this.Owner, Properties.Resources.Str04287, seq.Length);
            }
            int cnt = 0;
            // This delete runs no validity checks, writes no delete logs, and leaves serial and
            // livestock records untouched. On the first DeleteRow failure it returns cnt at once,
            // before the master timestamp and sum updates below.
            for (int i = 0; i < midx.Length; i++)
            {
                // 해당 거래의 KEY로 삭제
                if (this.m_dbDet.DeleteRow(midx[i].ToString(), seq[i].ToString()) == false)
                {
                    return cnt;
                }

                cnt++;
                GVar.Db.DataRowDelete(m_dtTableDet, new object[] { midx[i], seq[i] });
                if (dlg != null) dlg.Increase();
            }
            if (cnt > 0)
            {
                int[] dtMaster = (from z in midx select z).Distinct().ToArray();
                for (int k = 0; k < dtMaster.Length; k++)
                {
                    int dr = (int)m_dtTableDet.Compute("COUNT(midx)", "midx=" + dtMaster[k].ToString());
                    if (dr > 0)
                    {
                        m_dbMst.UpdateDataTimeOnly(dtMaster[k], GVar.LoginUser.UserCode);
                    }
                    // AddSumGridSale is called for every affected master, even one that no longer
                    // has any detail lines.
                    AddSumGridSale(dtMaster[k]);
                }
            }
            if (dlg != null) dlg.Close();
            
            return cnt;
        }

        /// <summary>
        /// Serials of this line may be released only when this slip is their latest movement: the
        /// highest-seq serial_d row for that serial must carry the same serialType. One serial
        /// failing the check stops the whole delete.
        /// </summary>
        private bool CheckSerialDeletable(int slipMidx, int slipSeq, int slipType)
        {
            // Uses the same slip_type-to-serial-type mapping as the serial block in DeleteDetail.
            // A slip type other than 0 or 10 maps to 0.
            int serialType = 0;
            if (m_bizMode == BizMode.SALE)
                serialType = slipType == 0 ? 2 : (slipType == 10 ? 15 : 0);
            else
                serialType = slipType == 0 ? 12 : (slipType == 10 ? 5 : 0);

            DataTable dtSerial = GVar.Db.GetDataTable("SELECT sm.serialno, sd.midx FROM serial_m AS sm INNER JOIN serial_d AS sd ON sm.midx = sd.midx WHERE sd.slip_midx = " + slipMidx + " AND sd.slip_seq = " + slipSeq + " AND sd.slip_type = " + serialType + " ");
            // A null query result is treated as having no serials, so the line may be deleted.
            if (dtSerial == null) return true;

            string errSerialNo = string.Empty;
            foreach (DataRow row in dtSerial.Rows)
            {
                // Reads the slip_type of the highest-seq serial_d row for each serial. For
                // example, if serialType is 2 and that latest row has 12, the serial has moved
                // since, and its number is added to the error list.
                if (Convert.ToInt32(GVar.Db.ExecuteScalar(string.Format("SELECT d.slip_type FROM serial_d AS d WHERE d.midx = {0} ORDER BY d.seq DESC LIMIT 1", row["midx"]))) != serialType)
                    errSerialNo += row["serialno"]?.ToString() + ", ";
            }
            if (string.IsNullOrEmpty(errSerialNo)) return true;

            // Removes the trailing ", " from the list, so "A, B, " is shown as "A, B". The message
            // appears only when at least one serial failed.
            MessageBox.Show("수정할 수 없는 내역이 포함되어있습니다.\n시리얼번호 : " + errSerialNo.Substring(0, errSerialNo.Length - 2));
            return false;
        }

        /// <summary>
        /// Copies shipping fields from source into the blank rows that follow it. It does nothing
        /// unless in SALE mode with the delivery add-on and one of three listed database users, or
        /// while a copy is already in progress.
        /// </summary>
        private void CopyShippingInfoToEmptyRows(DataRow source)
        {
            if (m_bCopyingShippingInfo || m_bizMode != BizMode.SALE || !GVar.ConfigDB.AddonSaleDelivery || (!GVar.Db.DbUser.Equals("tenant_d_test") && !GVar.Db.DbUser.Equals("tenant_e") && !GVar.Db.DbUser.Equals("tenant_f")) || source == null || m_dtTableDet == null)
            {
                return;
            }

            int sourceIndex = m_dtTableDet.Rows.IndexOf(source);
            // A source row that is not in the detail table gives -1, so nothing is copied.
            if (sourceIndex < 0) return;

            // The flag makes any nested call made during the copy return at once, and finally
            // clears it even if an assignment throws.
            m_bCopyingShippingInfo = true;
            try
            {
                for (int i = sourceIndex + 1; i < m_dtTableDet.Rows.Count; i++)
                {
                    DataRow row = m_dtTableDet.Rows[i];
                    // The walk stops at the first row that is not a newly added, blank (no pname,
                    // pcode 0) row with the same ccode as source. So only a contiguous run of
                    // blank rows is filled.
                    if (row.RowState != DataRowState.Added ||
                        !string.IsNullOrEmpty(row["pname"].ToString()) ||
                        GMod.ConvertToInt(row["pcode"]) != 0 ||
                        !object.Equals(source["ccode"], row["ccode"]))
                    {
                        break;
                    }

                    // If both rows carry a midx and the values differ, the copy stops entirely.
                    // Rows already filled earlier in the run keep their copied values.
                    if (source["midx"] != DBNull.Value && row["midx"] != DBNull.Value && !object.Equals(source["midx"], row["midx"]))
                    {
                        return;
                    }

                    foreach (string field in ShippingCopyFields)
                    {
                        // A field is written only if the table has that column and the value
                        // differs, so columns that are absent are skipped and unchanged values are
                        // not reassigned.
                        if (m_dtTableDet.Columns.Contains(field) && !object.Equals(row[field], source[field]))
                        {
                            row[field] = source[field];
                        }
                    }
                }
            }
            finally
            {
                m_bCopyingShippingInfo = false;
            }
        }

        #endregion
    }
}

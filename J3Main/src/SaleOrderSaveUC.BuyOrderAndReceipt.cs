/*
 * Supports the order-entry screen with five jobs: turning selected order lines into a purchase
 * order, building the print settings for a purchase-order printout, moving selected lines to
 * another order with a new delivery date, showing stock for the focused product, and opening a
 * linked shipping slip or printing a statement of the unshipped lines. The last row of
 * m_dtTableDet is treated as a footer. Each selection-based action drops that row from the
 * selection before using it. ExportToBuyOrder and DetailsDlivDateChange turn the selected grid
 * rows into arrays or tables and hand them to a modal dialog, which does the actual write.
 * SetOfficeInfo fills m_dtRowOffice, which PrintSetting later reads for the seal file path.
 * btnReciptPrint_Click builds the printout header from SetFromInfo and SetToInfo.
 */
using DevExpress.Utils;
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Properties;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace J3Main
{
    /// <summary>
    /// 주문서 저장 화면
    /// </summary>
    public partial class SaleOrderSaveUC : MdiChildCommon
    {
        #region 조건 Info
        /// <summary>
        /// Returns true only when the purchase-order dialog is confirmed. It returns false if there
        /// are no data rows, the user declines, or the dialog is cancelled.
        /// </summary>
        private bool ExportToBuyOrder()
        {
            // Empty rows are removed first, so the row count below includes only real lines plus
            // the footer. A count of 1 or less means only the footer is left.
            m_dbDet.DeleteAllEmptyRows(m_dtTableDet);

            // 오류 Check
            if (MasterIndex == -1 || m_dtTableDet.Rows.Count <= 1)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04090);
                return false;
            }

            // Records whether this method selected every row itself. If the user then cancels, the
            // grid goes back to having no selection instead of keeping the forced select-all.
            bool isReset = false;

            // SelectAll 해제
            int footerHandle = dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.Count - 1); // DataGrid FooterRowHandle값
            if (dataGrid1.SelectedItems.Count == 0)
            {
                // No selection means "export everything". So are the cases where only the footer
                // row is selected, handled by the next branch.
                dataGrid1.SelectAll();
                isReset = true;
            }
            else if (dataGrid1.SelectedItems.Count == 1 && dataGrid1.GetSelectedRowHandles()[0] == footerHandle)
            {
                dataGrid1.SelectAll();
                isReset = true;
            }
            // The footer row is always deselected, so SelectedItems.Count below counts only real
            // order lines. For example, 5 lines plus the footer, all selected, gives 5.
            dataGrid1.UnselectItem(footerHandle);

            // 확인창
            if (
                MsgBox.ShowYesNo(
                    string.Format(Properties.Resources.Str04089, dataGrid1.SelectedItems.Count),
                    Properties.Resources.Str00301
                ) == MessageBoxResult.No
            )
            {
                // Deselects only the forced select-all; a selection the user made is left as it
                // was.
                if (isReset) dataGrid1.UnselectAll();

                return false;
            }
            #region Master, Detail Data 작성
            SaleOrderToBuyOrderDialog.BuyOrderMaster buyOrdMaster = new SaleOrderToBuyOrderDialog.BuyOrderMaster();
            buyOrdMaster.OfficeCode = (int)m_dtRowMst["ocode"];
            buyOrdMaster.OrderDate = dtpOrdDate.DateTime;
            buyOrdMaster.DlivDate = dtpDlivDate.DateTime;
            buyOrdMaster.Remarks = m_dtRowMst["remarks"].ToString();

            // Items are filled in the grid's selection order, one array slot per selected row,
            // using the index idx that starts at -1.
            SaleOrderToBuyOrderDialog.BuyOrderItem[] buyOrdItems = new SaleOrderToBuyOrderDialog.BuyOrderItem[dataGrid1.SelectedItems.Count];
            #region Detail Item 입력
            int idx = -1;
            foreach (DataRowView rowView in dataGrid1.SelectedItems)
            {
                idx++;
                buyOrdItems[idx] = new SaleOrderToBuyOrderDialog.BuyOrderItem();
                buyOrdItems[idx].ProductCode = (int)rowView["pcode"];
                buyOrdItems[idx].ProductName = rowView["pname"].ToString();
                buyOrdItems[idx].ProductNorm = rowView["pnorm"].ToString();
                buyOrdItems[idx].Quantity = (double)rowView["qty"];
                buyOrdItems[idx].BoxQty = (double)rowView["box_qty"];
                buyOrdItems[idx].BowlQty = (double)rowView["bowl_qty"];
                buyOrdItems[idx].PieceQty = (double)rowView["pce_qty"];
                // Pack sizes are copied only when the box-price add-on is enabled. Otherwise
                // PackQty and BowlPackQty keep the BuyOrderItem defaults.
                if (GVar.ConfigDB.AddonBoxPrice)
                {
                    buyOrdItems[idx].PackQty = (int)rowView["packqty"];
                    buyOrdItems[idx].BowlPackQty = (int)rowView["bowlpackqty"];
                }
                buyOrdItems[idx].TaxType = (TaxType)Convert.ToSByte(rowView["tax_type"]);
                buyOrdItems[idx].Remarks = rowView["remarks"].ToString();
                buyOrdItems[idx].unit_det = rowView["unit_det"].ToString();
                // int.Parse requires the customer field to hold integer text. Any other value
                // throws here, before the dialog opens.
                buyOrdItems[idx].Sale_Ord_Ccode = int.Parse(fbCustomer.Code);

             
            }
            #endregion
            #endregion
            SaleOrderToBuyOrderDialog dialog = new SaleOrderToBuyOrderDialog(buyOrdMaster, buyOrdItems, m_cfgForm, SaleOrderToBuyOrderDialog.CreateModes.APPEND_MODE);
            dialog.Owner = Owner;
            // ShowDialog returns a nullable bool, so both false and null count as cancellation.
            if (dialog.ShowDialog() != true) return false;

            // The count shown is the selection after the footer was removed, which equals
            // buyOrdItems.Length.
            MsgBox.ShowInformation(string.Format(Properties.Resources.Str04091, dataGrid1.SelectedItems.Count));

            return true;
        }

        /// <summary>
        /// Loads the office row used for printing into m_dtRowOffice. PrintSetting needs this row
        /// when the seal kind is 0, so this must run first.
        /// </summary>
        private bool SetOfficeInfo()
        {
            string query = string.Empty;
            // GMod.ConvertToInt turns the stored office code into a number before it is placed in
            // the SQL text.
            query = " SELECT * FROM offices WHERE code = " + GMod.ConvertToInt(m_PrintOfficeCode);
            try
            {
                m_dtRowOffice = GVar.Db.GetDataRow(query);
            }
            
            catch (Exception e)
            {
                GMod.ExceptionCommon(e);
                return false;
            }

            // A query that succeeds but finds no office still counts as a failure, so callers
            // never go on with a null office row.
            if (m_dtRowOffice == null)
            {
                MsgBox.ShowError(Properties.Resources.Str04092); // 오류
                return false;
            }

            return true;
        }

        /// <summary>
        /// Rebuilds m_Items from scratch with every purchase-order print option, and recomputes the
        /// column widths and their total m_DataGridPrintWith. The items are cleared first, so each
        /// key is added once per call.
        /// </summary>
        private void PrintSetting()
        {
            // The loop stops one short of the end, so only entries 0 through Length-2 are zeroed
            // here.
            for (int i = 0; i < columnWidth.Length - 1; i++)
            {
                columnWidth[i] = 0;
            }
            m_DataGridPrintWith = 0;

            m_Items.Clear();

            m_Items.Add("발주서인쇄_도장인쇄", m_isPrintSeal);
            // Seal kind 0 takes the seal file from the office row loaded by SetOfficeInfo. Any
            // other kind uses the configured path minus its first eight characters, and a path of
            // eight characters or fewer gives an empty path.
            if (m_PrintSealKInd == 0)
            {
                m_Items.Add("발주서인쇄_도장파일경로", OfficesTable.GetSealFilePath(GVar.Db, m_dtRowOffice));
            }
            else
            {
                if (m_PrintSealPath.Length > 8)
                {
                    m_Items.Add("발주서인쇄_도장파일경로", m_PrintSealPath.Substring(8));
                }
                else
                {
                    m_Items.Add("발주서인쇄_도장파일경로", "");
                }
            }           
                m_Items.Add("발주서인쇄_도장종류", m_PrintSealKInd);
                m_Items.Add("발주서인쇄_도장사이즈", m_PrintSealSize);
                m_Items.Add("발주서인쇄_일자설정", m_PrintDateFormat);
                m_Items.Add("발주서인쇄_제목텍스트", m_PrintTitle);
                m_Items.Add("발주서인쇄_사업장코드", m_PrintOfficeCode);
                m_Items.Add("발주서인쇄_사업장", m_PrintOfficeName);
                
                m_Items.Add("발주서인쇄_견적번호인쇄", m_isPrintEstiNum);
                m_Items.Add("발주서인쇄_규격인쇄", m_isPrintNorm);
                m_Items.Add("발주서인쇄_코드인쇄", m_isPrintCode);
                m_Items.Add("발주서인쇄_코드설정", m_iPrintCodeKind);
                m_Items.Add("발주서인쇄_공급자정보인쇄", m_isPrintProvider);
                m_Items.Add("발주서인쇄_합계인쇄", m_isPrintTotal);
                m_Items.Add("발주서인쇄_납품예정일인쇄", m_isPrintDeliverydate);
                m_Items.Add("발주서인쇄_수량을박스낱개로", m_isPrintConvertBox);
                m_Items.Add("발주서인쇄_수량표시type", m_PrintConvertBox);
                m_Items.Add("발주서인쇄_폰트크기", m_PrintFontSize);
                
                m_Items.Add("발주서인쇄_부가세설정", m_isPrintSetVat);
                m_Items.Add("발주서인쇄_배송정보인쇄", m_isPrintConsignee);
                m_Items.Add("발주서인쇄_단가금액인쇄", m_isPrintPriceAmt);
                m_Items.Add("발주서인쇄_참조인쇄", m_isPrintRefer);
                m_Items.Add("발주서인쇄_참조텍스트", m_PrintRefer);
            // The order remarks are printed only when enabled. Otherwise the key is still added
            // with an empty string, so the key always exists.
            if (m_isPrintRemarks)
            {
                m_Items.Add("발주서인쇄_주문비고", txtRemarks.Text);
            }
            else
            {
                m_Items.Add("발주서인쇄_주문비고", "");
            }
            m_Items.Add("발주서인쇄_발주문구", m_sPrintMungu);            
                
                m_Items.Add("발주서_프린터설정", m_PrintName);
            // Both branches read widths from the form config with a default of "100". The non-VAT
            // branch skips entries 6 and 7, so they keep the zero set above. double.Parse throws
            // if a stored value is not numeric.
            if (m_isPrintVat)
            {
                columnWidth[0] = double.Parse(m_cfgForm.GetValue("발주서_칼럼길이1", "100"));
                columnWidth[1] = double.Parse(m_cfgForm.GetValue("발주서_칼럼길이2", "100"));
                columnWidth[2] = double.Parse(m_cfgForm.GetValue("발주서_칼럼길이3", "100"));
                columnWidth[3] = double.Parse(m_cfgForm.GetValue("발주서_칼럼길이4", "100"));
                columnWidth[4] = double.Parse(m_cfgForm.GetValue("발주서_칼럼길이5", "100"));
                columnWidth[5] = double.Parse(m_cfgForm.GetValue("발주서_칼럼길이6", "100"));
                columnWidth[6] = double.Parse(m_cfgForm.GetValue("발주서_칼럼길이7", "100"));
                columnWidth[7] = double.Parse(m_cfgForm.GetValue("발주서_칼럼길이8", "100"));
                columnWidth[8] = double.Parse(m_cfgForm.GetValue("발주서_칼럼길이9", "100"));
                columnWidth[9] = double.Parse(m_cfgForm.GetValue("발주서_칼럼길이10", "100"));
                columnWidth[10] = double.Parse(m_cfgForm.GetValue("발주서_칼럼길이11", "100"));
            }
            else
            {
                // With this branch, the total below adds up only nine configured widths. For
                // example, with all defaults it is 900 instead of 1100.
                columnWidth[0] = double.Parse(m_cfgForm.GetValue("발주서_칼럼길이1", "100"));
                columnWidth[1] = double.Parse(m_cfgForm.GetValue("발주서_칼럼길이2", "100"));
                columnWidth[2] = double.Parse(m_cfgForm.GetValue("발주서_칼럼길이3", "100"));
                columnWidth[3] = double.Parse(m_cfgForm.GetValue("발주서_칼럼길이4", "100"));
                columnWidth[4] = double.Parse(m_cfgForm.GetValue("발주서_칼럼길이5", "100"));
                columnWidth[5] = double.Parse(m_cfgForm.GetValue("발주서_칼럼길이6", "100"));
                columnWidth[8] = double.Parse(m_cfgForm.GetValue("발주서_칼럼길이9", "100"));
                columnWidth[9] = double.Parse(m_cfgForm.GetValue("발주서_칼럼길이10", "100"));
                columnWidth[10] = double.Parse(m_cfgForm.GetValue("발주서_칼럼길이11", "100"));
            }
            m_Items.Add("발주서인쇄_거래처약칭인쇄", m_IsPrintComplias);
            m_Items.Add("발주서인쇄_상품라인수", m_cfgForm.GetValue("발주서인쇄_상품라인수", "20"));

            m_Items.Add("발주서인쇄_비고종류", m_PrintRemarksType);//비고종류
            // Sums every entry in columnWidth, including the last one, which the reset loop does
            // not zero.
            for (int i = 0; i < columnWidth.Length; i++)
            {
                m_DataGridPrintWith += columnWidth[i];
            }
            // 담당자 추가
            m_Items.Add("발주서인쇄_담당자인쇄", m_isPrintfbEmployee);
        }

        #endregion

        #region 전표 상세조회 - Delete All시 재정렬키값 수정 기능 추가
        /// <summary>
        /// Copies the selected detail rows into a new DataTable for the move dialog. The result
        /// keeps the source schema, and the footer row is never included.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA2000")]
        private DataTable CopySelectedRows()
        {
            DataTable dt;
            // When every data row is selected (all rows except the footer), the whole table is
            // copied and its last row, the footer, is removed.
            if (dataGrid1.SelectedItems.Count == m_dtTableDet.Rows.Count - 1)
            {
                // 상세 조회의 모두 선택은 Clone 이 아닌 Copy 되어야 합계 Row 도 포함됨.
                dt = m_dtTableDet.Copy();
                dt.Rows.RemoveAt(dt.Rows.Count - 1);
            }
            else
            {
                // For a partial selection, Clone copies only the schema. Each selected row is then
                // found by its key in KeyField2 and imported in the grid's sorted order.
                dt = m_dtTableDet.Clone();
                foreach (DataRowView rowView in dataGrid1.SortedSelectedItems)
                {
                    dt.ImportRow(m_dtTableDet.Rows.Find(rowView[m_dbDet.KeyField2]));
                }
            }

            return dt;
        }
        #endregion

        #region 공통 함수
        /// <summary> 수정 내용이 반영되어야 완료됨. </summary>
        /// <returns></returns>
        private bool IsValidSelectedEdit(string _title)
        {
            // Shared check for actions that edit the selected lines. It shows _title plus a shared
            // message when there is nothing to act on, and requires CheckEditable to pass. Unlike
            // ExportToBuyOrder it never selects everything automatically.
            m_dbDet.DeleteAllEmptyRows(m_dtTableDet);

            // 오류 Check
            if (MasterIndex == -1 || m_dtTableDet.Rows.Count <= 1)
            {
                MsgBox.ShowInformation(_title + Properties.Resources.Str04349);
                return false;
            }

            // This runs after the empty-row cleanup but before the selection checks, so a form
            // that cannot be edited stops before any selection message is shown.
            if (!CheckEditable(false)) return false;

            int footerHandle = dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.Count - 1); // DataGrid FooterRowHandle값
            if (dataGrid1.SelectedItems.Count == 0)
            {
                MsgBox.ShowInformation(_title + Properties.Resources.Str04349);
                return false;
            }
            else if (dataGrid1.SelectedItems.Count == 1 && dataGrid1.GetSelectedRowHandles()[0] == footerHandle)
            {
                MsgBox.ShowInformation(_title + Properties.Resources.Str04349);
                return false;
            }
            // On success the footer is deselected, so callers such as DetailsDlivDateChange see
            // only data rows in SelectedItems.
            dataGrid1.UnselectItem(footerHandle);

            return true;
        }

        /// <summary>
        /// Moves the selected lines to another order through SaleOrderMoveDialog, then deletes them
        /// here. It returns true once the move is confirmed, whether or not the view is refreshed
        /// afterwards.
        /// </summary>
        private bool DetailsDlivDateChange()
        {
            string title = Properties.Resources.Str00497;
            #region 오류처리부
            // 공통오류처리 함수 사용으로 통합함.
            if (!IsValidSelectedEdit(title)) return false;

            // Selecting every data row is refused, so at least one line always stays on this
            // order.
            if (dataGrid1.SelectedItems.Count == m_dtTableDet.Rows.Count - 1)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04360, title);
                return false;
            }

            // 잔량이 주문수량과 다를 경우에는 이동시킬 수 없다.
            foreach (int rowHandle in dataGrid1.GetSelectedRowHandles())
            {
                // Only lines with no partial processing can move: qty must equal remainder_qty.
                // For example, qty 10 with remainder 6 blocks the whole move.
                double qty = (double)dataGrid1.GetCellValue(rowHandle, col_qty);
                double remainder_qty = (double)dataGrid1.GetCellValue(rowHandle, col_remainder_qty);
                if (qty != remainder_qty)
                {
                    // The visible index is zero-based, so 1 is added to show a row number starting
                    // at 1 in the message.
                    int index = dataGrid1.GetRowVisibleIndexByHandle(rowHandle) + 1;
                    MsgBox.ShowInformation(string.Format(Properties.Resources.Str04361, index), title);
                    return false;
                }
            }

            // Moving removes lines from this order, so it requires delete permission and passes
            // the row-deletion checks.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, m_sCheckAuthName, AuthorityType.DEL))
                return false;

            if (!m_dbDet.IsValidDeleteSelectedRows(dataGrid1, MasterIndex))
                return false;

            if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04311, title, dataGrid1.SelectedItems.Count), title) == MessageBoxResult.No)
                return false;
            #endregion

            #region 복제 데이터 셋
            // The rows are copied before DeleteDetail2 runs. The dialog needs their values after
            // they are gone from this order.
            DataTable cloneDt = CopySelectedRows();
            #endregion

            SaleOrderMoveDialog saleMoveWnd =
                new SaleOrderMoveDialog(m_bizMode, m_dtRowMst, cloneDt);
            saleMoveWnd.Owner = Owner;
            if (saleMoveWnd.ShowDialog() != true) return false;

            // NewMasterIndex is read right after confirmation so it is available for the optional
            // jump to the destination order.
            int newMasterIndex = saleMoveWnd.NewMasterIndex;
            #region Current Master Index
            // The master row is updated only when rows were actually deleted and this master
            // already exists.
            if (DeleteDetail2() > 0)
            {
                if (!m_isNewMaster)
                {
                    UpdateMaster("data_updated");
                }
            }

            // Answering yes reloads the screen on the destination order. Answering no keeps the
            // current order shown, now without the moved lines.
            if (MsgBox.ShowYesNo(Properties.Resources.Str04362, Properties.Resources.Str04350, true) == MessageBoxResult.Yes)
            {
                RefreshDataTable(newMasterIndex, false);
            }
            #endregion
            return true;
        }

        // 재고 동시에 보기
        #region 재고 조회
        /// <summary>재고 정보 화면 비우기</summary>
        private void ClearStock()
        {
            txtStock.Text = string.Empty;
        }

        /// <summary>재고 정보 보여주기</summary>
        private void DisplayStock()
        {
            // Does nothing while the stock panel is hidden. Otherwise it clears the text first, so
            // each early return below leaves an empty display.
            if (pnlStock.Visibility != Visibility.Visible) return;

            // 우선 비우고 시작.
            ClearStock();
            if (tableView1.FocusedRowHandle < 0) return;

            int index = tableView1.FocusedRowHandle;
            DataRowView rowView = dataGrid1.GetRow(index) as DataRowView;
            if (rowView == null) return;

            int pcode = (int)rowView.Row["pcode"];
            // Product codes of 1 or less show no stock.
            if (pcode <= 1) return;

            // With stock sharing enabled, office 0 is always used. Otherwise the office of the
            // current order master is used.
            int ocode = GVar.ConfigDB.OptUseStockShare
                ? 0 // 창고 공유시 => 영업창고 고정
                : (int)m_dtRowMst["ocode"]; // 마스터테이블.사업장코드

            int stocode;
            // Config value "0" uses the logged-in user's warehouse. Any other value uses the
            // office's first cached warehouse.
            if (m_cfgForm.GetValue("재고보기_창고구분", "0") == "0")
                stocode = GVar.LoginUser.StoreHouseCode;
            else
                stocode = StoreHousesTable.GetFirstDataInCache(GVar.Db, ocode); // 사업장의 기본 창고 

            // The stock quantity comes from the cache helper, not a fresh query.
            double stockQty = StockCurrentTable.GetQtyInCache(GVar.Db, pcode, ocode, stocode);
            int packqty = (int)rowView.Row["packqty"];
            int bowlPackqty = (int)rowView.Row["bowlpackqty"];
            // && binds tighter than ||, so the box split is used when boxes are on with a positive
            // pack size, or bowls are on with a positive bowl pack size. Otherwise the raw
            // quantity is formatted: 12345.5 shows as "12,345.5" and 7 as "7".
            if (GVar.IsBoxUse && packqty > 0 || GVar.IsBowlUse && bowlPackqty > 0)
            {
                double boxQty;
                double piceQty;
                double bowlQty;
                if (GVar.IsBowlUse)
                {
                    GMod.CalculateQtyToBox(stockQty, packqty, bowlPackqty, out boxQty, out bowlQty, out piceQty);
                    txtStock.Text = boxQty + "/" + bowlQty + "/" + piceQty;
                }
                else
                {
                    GMod.CalculateQtyToBox(stockQty, packqty, out boxQty, out piceQty);
                    txtStock.Text = boxQty + "/" + piceQty;
                }
            }
            else
                txtStock.Text = string.Format("{0:#,##0.#####}", stockQty);
        }
        #endregion
        #endregion
        #region 송장연결 출고전표로 이동

        /// <summary>
        /// Opens the shipping slip linked to the focused order line, or a new slip prefilled with
        /// this order's date and customer when no link is found. It needs view-or-use permission on
        /// the slip screen for the current biz mode.
        /// </summary>
        private void btnSaleLink_Click(object _sender, RoutedEventArgs _e)
        {
            #region 권한 검사
            string query = string.Empty;
            DataRow dtRow = null;

            // query and dtRow are reused by each lookup below; every lookup resets query to ""
            // before building its SQL.
            if (!GVar.Auth.CheckAuth(typeof(SaleSaveUC).Name, m_bizMode.ToString(), AuthorityType.VIEW_OR_USE)) return;
            #endregion

            #region 변수 초기화
            int midx = 0;
            int seq = 0;
            DateTime dealDate = dtpOrdDate.DateTime;
            // midx stays 0 for an unsaved order, which sends control to the new-slip branch at the
            // end.
            if (txtMidx.Text.Trim() != "")
            {
                midx = GMod.ConvertToInt(txtMidx.Text.ToString());
            }

            // seq comes from the focused row; with no visible rows it stays 0.
            if (dataGrid1.VisibleRowCount > 0)
            {
                seq = GMod.ConvertToInt(dataGrid1.GetFocusedRowCellValue("seq").ToString());
            }
            #endregion

            #region 가장 처음 값 찾기
            // Buy mode reads its link columns from buy_ord_sd; every other mode uses sale_ord_sd.
            string table = "sale_ord_sd";
            if (m_bizMode == BizMode.BUY)
            {
                table = "buy_ord_sd";
            }

            int link_midx = 0;
            int link_seq = 0;

            if (midx > 0)
            {
                #region 첫번째 정보 가져오기
                query = "";
                // MIN collapses the matches into one row. The focused line's link is tried first.
                query = query + " SELECT MIN(dest_midx) AS dest_midx, MIN(dest_seq) AS dest_seq FROM " + table + " WHERE midx = " + midx.ToString() + " AND seq = " + seq.ToString();
                dtRow = GVar.Db.GetDataRow(query);
                #endregion

                // A missing row, or a dest_midx of 0 or less, means the focused line has no link,
                // so the loop below searches the other rows.
                if (dtRow != null && GMod.ConvertToInt(dtRow["dest_midx"].ToString()) > 0) // 첫번째 값이 송장번호
                {
                    link_midx = GMod.ConvertToInt(dtRow["dest_midx"].ToString());
                    link_seq = GMod.ConvertToInt(dtRow["dest_seq"].ToString());
                }
                else
                {
                    #region 첫번째 정보가 없을 경우 - 그리드 내에서 다시 반복하며 가져오기
                    // The loop index i is passed to GetCellValue as the row handle. The first row
                    // whose dest_midx is positive wins, and the loop breaks.
                    for (int i = 0; i < dataGrid1.VisibleRowCount; i++)
                    {
                        seq = GMod.ConvertToInt(dataGrid1.GetCellValue(i, "seq").ToString());

                        #region 나머지 정보 가져오기
                        query = "";
                        query = query + " SELECT MIN(dest_midx) AS dest_midx, MIN(dest_seq) AS dest_seq FROM " + table + " WHERE midx = " + midx.ToString() + " AND seq = " + seq.ToString();
                        dtRow = GVar.Db.GetDataRow(query);
                        #endregion

                        if (dtRow != null && GMod.ConvertToInt(dtRow["dest_midx"].ToString()) > 0) // 가장 처음 값을 찾았을 경우
                        {
                            link_midx = GMod.ConvertToInt(dtRow["dest_midx"].ToString());
                            link_seq = GMod.ConvertToInt(dtRow["dest_seq"].ToString());
                            break;
                        }
                    }
                    #endregion
                }
                #endregion

                #region 값이 있을 경우
                // A link was found, so the slip opens on that slip number and line.
                if (link_midx > 0)
                {
                    #region 출고의뢰전표
                    SaleSaveUC tempSlip = new SaleSaveUC(m_bizMode, link_midx, link_seq);
                    // MdiChildShow returns either the new instance or an already open slip window.
                    // null means nothing was shown, so the handler stops.
                    SaleSaveUC _slip = ((MainWindow)(Application.Current.MainWindow)).MdiChildShow(tempSlip) as SaleSaveUC;
                    if (_slip == null) return; // 종료
                    // A window that was already open did not receive the link through its
                    // constructor, so it is told to reload on that slip and line.
                    if (_slip != tempSlip)
                    {
                        _slip.RefreshDataTable(link_midx, link_seq);
                    }
                    #endregion
                }
                #endregion
                #region 없을 경우
                else
                {
                    #region 출고의뢰전표
                    // No link was found, so a new slip is requested. A fresh instance gets the
                    // date and customer as arguments; an already open window is told to start a
                    // new slip with the same values.
                    SaleSaveUC tempSlip1 = new SaleSaveUC(m_bizMode);
                    SaleSaveUC _slip1 = ((MainWindow)(Application.Current.MainWindow)).MdiChildShow(tempSlip1, false, true) as SaleSaveUC;
                    if (_slip1 == null) return; // 종료
                    // The same new-slip logic also appears in the else branch below, which runs
                    // when the order has no saved number.
                    if (_slip1 == tempSlip1)
                    {
                        var args = new Dictionary<string, object>();
                        args.Add("dealdate", dealDate);
                        args.Add("custcode", fbCustomer.GetCodeToInt(0));
                        args.Add("custname", fbCustomer.Text);
                        _slip1.SetArgs(args);
                    }
                    else
                    {
                        _slip1.DoNewSlip(dealDate, fbCustomer.GetCodeToInt(0), fbCustomer.Text);
                    }
                    #endregion
                }
                #endregion
            }
            else
            {
                #region 출고의뢰전표
                SaleSaveUC tempSlip2 = new SaleSaveUC(m_bizMode);
                SaleSaveUC _slip2 = ((MainWindow)(Application.Current.MainWindow)).MdiChildShow(tempSlip2, false, true) as SaleSaveUC;
                if (_slip2 == null) return; // 종료
                if (_slip2 == tempSlip2)
                {
                    var args = new Dictionary<string, object>();
                    args.Add("dealdate", dealDate);
                    args.Add("custcode", fbCustomer.GetCodeToInt(0));
                    args.Add("custname", fbCustomer.Text);
                    _slip2.SetArgs(args);
                }
                else
                {
                    _slip2.DoNewSlip(dealDate, fbCustomer.GetCodeToInt(0), fbCustomer.Text);
                }
                #endregion
            }
            #endregion
        }
        /// <summary>
        /// Prints a statement for this order's lines that are not fully shipped, using the receipt
        /// options window as the settings source. It stops with a message if the order is unsaved
        /// or no line qualifies.
        /// </summary>
        private void btnReciptPrint_Click(object _sender, RoutedEventArgs _e)
        {
            #region 에러체크
            // An empty number means the order was never saved, so there is nothing to print.
            if (txtMidx.Text == "")
            {                
                // 조회될 정보 없습니다.
                MessageBox.Show(Properties.Resources.Str06665);
                return;
            }

            #endregion
            #region 출력옵션체크
            // The options window is created here only to read its settings, and it is closed at
            // the end of the handler.
            ReceiptOptionWindow frompdata = new ReceiptOptionWindow(-1);

            #endregion
            #region  출력준비부
            FromInfo _FromInfo = new FromInfo();
            ToInfo _Toinfo = new ToInfo();
            List<PrintData> _Print = new List<PrintData>();

            List<ProductInfo> _ProductInfo = new List<ProductInfo>();            
            TotalInfo _TotalInfo = new TotalInfo();

            _FromInfo = SetFromInfo(_FromInfo, frompdata);
            _Toinfo = SetToInfo(fbCustomer.Code, _Toinfo, frompdata);

            #region 제품정보
            // Totals are built up line by line from each ProductInfo, so they match exactly the
            // lines that will print.
            foreach (DataRow _row in m_dtTableDet.Rows)
            {
                // Rows whose seq converts to 0 are skipped.
                if (GMod.ConvertToInt(_row["seq"]) == 0) continue;

                double qty = GMod.ConvertToDouble(_row["qty"]);
                double cancelqty = GMod.ConvertToDouble(_row["cancel_qty"]);
                double out_tot_qty = GMod.ConvertToDouble(_row["out_tot_qty"]);

                // A line prints when its quantity is 0 or its shipped total is smaller in absolute
                // value. For example, qty 10 with 4 shipped prints, 10 with 10 shipped is skipped,
                // and -5 with -2 shipped prints.
                if (qty == 0 || Math.Abs(out_tot_qty) < Math.Abs(qty))
                {
                    ProductInfo productinfo = GetProductInfo(_row, frompdata);
                    _TotalInfo.Dc += productinfo.Dc;
                    _TotalInfo.Qty += productinfo.Qty;
                    _TotalInfo.Amount += productinfo.Amount;
                    _TotalInfo.Vat += productinfo.Vat;
                    _TotalInfo.BoxQty += productinfo.BoxQty;
                    _TotalInfo.PceQty += productinfo.PceQty;
                    _TotalInfo.BowlQty += productinfo.BowlQty;

                    _ProductInfo.Add(productinfo);
                }
            }

            // The check happens after filtering, so an order whose lines are all fully shipped
            // shows the same message as an unsaved one.
            if (_ProductInfo.Count <= 0)
            {
                //조회될 정보 없습니다.
                MessageBox.Show(Properties.Resources.Str06665);
                return;
            }
            #endregion

            // The page count is lines divided by 10, rounded up. For example, 23 lines give 23/10
            // = 2, the remainder is 3, so 3 pages.
            int cnt = _ProductInfo.Count, pageline = 10, pagecnt = _ProductInfo.Count;
            pagecnt = cnt / pageline;
            if (cnt % pageline != 0)
            {
                pagecnt++;
            }
            PrintData printrcpt = new PrintData(frompdata, "", pagecnt, _FromInfo, _Toinfo, _ProductInfo, _TotalInfo,
                dtpOrdDate.DateText, dtpOrdDate.DateText, "", "ORD-" + txtMidx.Text, "", "", -1);

            _Print.Add(printrcpt);
            #endregion
            #region 출력작업부
            PrintPreviewWindow preview = new PrintPreviewWindow(true);
            preview.Owner = Owner;
            preview.m_PrintName = frompdata.PrinterName;
            // The paper type is switched only for this print and is restored after the preview
            // window closes.
            int oldpapertype = frompdata.PrintPapaerType;
            frompdata.PrintPapaerType = 14;
            frompdata.IsToolSmartOrder = true;
            new ReceiptPrint(frompdata, pagecnt, _Print) { IsBizMode = m_bizMode }.PrintRcpt(preview);
            preview.ShowDialog();
            frompdata.PrintPapaerType = oldpapertype;
            frompdata.Close();
            #endregion
        }

        /// <summary>
        /// Fills the sender block from an office row and returns the same object it was given. The
        /// office is the login user's when IsLoginOffice is set, otherwise the office chosen in the
        /// options.
        /// </summary>
        private FromInfo SetFromInfo(FromInfo _FromInfo, ReceiptOptionWindow receiptoption)
        {
            string query = "";
            int idx;
            idx = receiptoption.IsLoginOffice ? GVar.LoginUser.OfficeCode : receiptoption.Office;

            query += "SELECT comp_sn, comp_name, ceo_name, addr_m, addr_d, biz_status, biz_item, telno1, hpno, faxno, email ";
            query += " FROM offices ";
            query += string.Format(" WHERE code = {0}", idx);
            DataRow dtRow = GVar.Db.GetDataRow(query);

            _FromInfo.CompSn =dtRow["comp_sn"].ToString();
            _FromInfo.CompName = dtRow["comp_name"].ToString();
            _FromInfo.CeoName = dtRow["ceo_name"].ToString();
            _FromInfo.AddrM = dtRow["addr_m"].ToString();
            _FromInfo.AddrD = dtRow["addr_d"].ToString();
            _FromInfo.BizStats = dtRow["biz_status"].ToString();
            _FromInfo.BizItem = dtRow["biz_item"].ToString();
            _FromInfo.Telno = dtRow["telno1"].ToString();
            _FromInfo.Hpno = dtRow["hpno"].ToString();
            _FromInfo.Faxno = dtRow["faxno"].ToString();
            _FromInfo.Email = dtRow["email"].ToString();

            // PrintTel is set only for option values 0, 1 and 2; any other value leaves it
            // unchanged.
            switch (receiptoption.PrintFromTel)
            {
                case 0:
                    //FAX
                    _FromInfo.PrintTel = string.Format(Properties.Resources.Str05354, _FromInfo.Telno, _FromInfo.Faxno);
                    break;
                case 1:
                    //HP
                    _FromInfo.PrintTel = string.Format(Properties.Resources.Str05357, _FromInfo.Telno, _FromInfo.Hpno);
                    break;
                case 2:
                    //TEL
                    _FromInfo.PrintTel = string.Format(Properties.Resources.Str05355, _FromInfo.Hpno, _FromInfo.Faxno);
                    break;
            }

            return _FromInfo;
        }

        /// <summary>
        /// Fills the recipient block from the customer row and returns the passed object. The text
        /// is converted to an int with GMod.ConvertToInt before it goes into the SQL.
        /// </summary>
        private ToInfo SetToInfo(string _ccode, ToInfo _Toinfo, ReceiptOptionWindow receiptoption)
        {
            string query = "";
            query = "SELECT * FROM customers WHERE code = " + GMod.ConvertToInt(_ccode);
            DataRow dtRow = GVar.Db.GetDataRow(query);

            _Toinfo.Code = dtRow["code"].ToString();
            _Toinfo.Code1 = dtRow["code1"].ToString();
            _Toinfo.Code2 = dtRow["code2"].ToString();
            _Toinfo.Biztype = (BizMode)Convert.ToInt32(dtRow["biztype"]);
            _Toinfo.CompName = dtRow["comp_name"].ToString();
            _Toinfo.CompAlias = dtRow["comp_alias"].ToString();
            _Toinfo.CeoName = dtRow["ceo_name"].ToString();
            _Toinfo.CompSn = dtRow["comp_sn"].ToString();
            _Toinfo.AddrM = dtRow["addr_m"].ToString();
            _Toinfo.AddrD = dtRow["addr_d"].ToString();
            _Toinfo.Telno = dtRow["telno"].ToString();
            _Toinfo.BizStats = dtRow["biz_status"].ToString();
            _Toinfo.BizItem = dtRow["biz_item"].ToString();
            _Toinfo.Hpno = dtRow["hpno"].ToString();
            _Toinfo.Faxno = dtRow["faxno"].ToString();
            _Toinfo.Email = dtRow["email"].ToString();
            _Toinfo.CustRemarks = dtRow["remarks"].ToString();

            // memo2 is read only when that add-on is enabled.
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                _Toinfo.CustMemo2 = dtRow["memo2"].ToString();
            }

            // Project fields are loaded only when project management is on and a project is
            // chosen.
            if (GVar.ConfigDB.AddonProjectManage && fbProject.Code != string.Empty)
            {
                query = "SELECT const_name, cust_charge_name AS const_cust_charge_name, hpno AS const_hpno, faxno AS const_faxno, remarks AS const_remarks";
                query += " FROM constrt WHERE code = " + GMod.ConvertToInt(fbProject.Code);
                DataRow tmprow = GVar.Db.GetDataRow(query);

                _Toinfo.ConstName = tmprow["const_name"].ToString();
                _Toinfo.ConstCustChargeName = tmprow["const_cust_charge_name"].ToString();
                _Toinfo.ConstHpNo = tmprow["const_hpno"].ToString();
                _Toinfo.ConstFaxNo = tmprow["const_faxno"].ToString();
                _Toinfo.ConstRemarks = tmprow["const_remarks"].ToString();
            }

            // With project management and project view both on, the project's phone and fax are
            // used when the user config flag is "True" or the database user is one of three fixed
            // names. Otherwise, the same PrintToTel choice as the final else applies.
            if (GVar.ConfigDB.AddonProjectManage && receiptoption.IsProjectInfoView)
            {
                if (GMod.GetUserConfig("ReceiptManageUC", 1).GetValue("거래명세표_프로젝트별조회", "False") == "True" || GVar.Db.DbUser == "demo_user_a" || GVar.Db.DbUser == "demo_user_b" || GVar.Db.DbUser == "demo_user_c")
                {
                    _Toinfo.PrintTel = string.Format(Properties.Resources.Str05346, _Toinfo.ConstHpNo, _Toinfo.ConstFaxNo);
                }
                else
                {
                    switch (receiptoption.PrintToTel)
                    {
                        case 0: _Toinfo.PrintTel = string.Format(Properties.Resources.Str05346, _Toinfo.Telno, _Toinfo.Faxno); break;
                        case 1: _Toinfo.PrintTel = string.Format(Properties.Resources.Str05345, _Toinfo.Telno, _Toinfo.Hpno); break;
                        case 2: _Toinfo.PrintTel = string.Format(Properties.Resources.Str05347, _Toinfo.Hpno, _Toinfo.Faxno); break;
                    }
                }
            }
            else
            {
                switch (receiptoption.PrintToTel)
                {
                    case 0: _Toinfo.PrintTel = string.Format(Properties.Resources.Str05346, _Toinfo.Telno, _Toinfo.Faxno); break;
                    case 1: _Toinfo.PrintTel = string.Format(Properties.Resources.Str05345, _Toinfo.Telno, _Toinfo.Hpno); break;
                    case 2: _Toinfo.PrintTel = string.Format(Properties.Resources.Str05347, _Toinfo.Hpno, _Toinfo.Faxno); break;
                }
            }
            return _Toinfo;
        }
    }
}

/*
 * Handles the sales and purchase slip screen's product entry, row copying, stock and profit
 * display, daily log counts, the customer memo window and edit checks, all over the detail table
 * m_dtTableDet. The last row of m_dtTableDet serves as the input row: new products go into it
 * through InputProduct, and the copy, stock and edit paths unselect or remove it. Copying first
 * runs IsValidDataCopy, which deletes empty rows and trims the grid selection, then
 * CopySelectedRows, which reads that trimmed selection, then a dialog whose results pick which
 * screen is refreshed or opened. The stock and profit panels read the focused grid row, and the
 * profit panel caches the slip index it last showed in pnlTotProfit.Tag.
 */
using System;
using System.Data;
using System.Linq;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using J3Main.Modules;
using Newtonsoft.Json.Linq;
using System.Windows.Documents;
using J3Main.DbObject;
using System.Net.Http;
using System.ComponentModel;
using System.Speech.Synthesis;
using J3Main.UserControls;
using MjLib;
using System.Windows.Ink;
using System.Windows.Markup;
using System.Net.NetworkInformation;
using System.Windows.Threading;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;

namespace J3Main
{
    public partial class SaleSaveUC2 : MdiChildCommon
    {
        // 상품정보 갱신
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            // A failed search leaves both the grid and the search box as they were.
            if (!succ) return;

            // 거래처 미선택
            if (fbCustomer.Code == string.Empty || m_dtTableDet.Rows.Count == 0)
            {
                // At least one detail row is required here because later steps, including the
                // focus handler, read the last row.
                MsgBox.ShowInformation(string.Format(Properties.Resources.Str04303, Properties.Resources.Str00069), "");
                return;
            }

            // The cursor-only behaviour applies only under AddonMarsaYn. Otherwise the checkbox
            // is ignored.
            bool chkCursorP_yn = false;
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                if (ChkCursorP.IsChecked == true)
                    chkCursorP_yn = true;
            }

            // 검색된 DataRow(Tag가 있으면 복수 상품조회시 검색된 상품)
            DataRow dr = this.fbProduct.Tag as DataRow ?? fbProduct.ResultDataRow;
            if (dr == null) return;
            // Tag is cleared so the next search falls back to ResultDataRow unless a new pick is
            // stored.
            fbProduct.Tag = null;

            // Removes the currently focused row from the selection before focus moves to another
            // row.
            dataGrid1.UnselectItem(dataGrid1.View.FocusedRowHandle);

            // A quantity of 0 becomes 1 and is written back to the result row, so InputProduct and
            // the merge below both use 1 (for example, a lookup with qty 0 adds one unit).
            double qty = (double)dr["qty"];
            if (qty == 0)
            {
                qty = 1;
                dr["qty"] = qty;
            }

            DataRow[] dtRows;
            // lastMidx stays -1 when the table has only one row or the last row has no midx, so
            // the match then looks only among rows whose midx is -1.
            int lastMidx = -1;

            // 동일한 규칙으로 출하되는 자료만 동일라인처리
            if (m_dtTableDet.Rows.Count > 1 && m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 1]["midx"] != DBNull.Value)
                lastMidx = (int)m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 1]["midx"];

            // Finds earlier lines of the same product in the same slip (for example pcode 100 and
            // midx 15). The code is placed unquoted, so the filter compares it as a number.
            dtRows = m_dtTableDet.Select(string.Format("pcode = {0} AND midx = {1}", fbProduct.Code, lastMidx));

            // The lists kept from the previous search are emptied so they do not carry over into
            // this one.
            if (m_prodFindedTable != null)
                m_prodFindedTable.Clear();

            if (m_prodFindedReturnTable != null)
                m_prodFindedReturnTable.Clear();

            // When the cursor option (AddonMarsaYn with ChkCursorP checked) is on, a repeated
            // product only moves focus to its existing row and quantity is not added. A new
            // product under this option is not added here at all.
            if (chkCursorP_yn)
            {
                // When there is no match under the cursor option, nothing is added, and focus is
                // not sent back to the search box.
                if (dtRows.Length > 0)
                {
                    // 재추가 단순 포커스 이동
                    DataRow dr_2 = dtRows[dtRows.Length - 1];
                    // 생성된 행 인덱스
                    int rowIndex2 = this.dataGrid1.GetRowHandleByListIndex(this.m_dtTableDet.Rows.IndexOf(dr_2));
                    // 생성된 행 포커스 이동
                    this.tableView1.FocusedRowHandle = rowIndex2;
                    // 열 포커스 이동
                    this.dataGrid1.CurrentColumn = col_pname;
                    // 그리드 포커스
                    this.dataGrid1.Focus();
                    return;
                }
            }
            else
            {
                // A product not yet in the slip fills the input row, which is the last row. The
                // name is set only when InputProduct reports success.
                if (dtRows.Length == 0)
                {
                    //입력받은 행 포커스 이동
                    this.tableView1.MoveLastRow();
                    // 행 추가 처리
                    if (InputProduct(m_dtTableDet.Rows.Count - 1, dr, false))
                    {
                        // 열 포커스 이동
                        this.dataGrid1.CurrentColumn = col_pname;
                        // 셀 업데이트
                        m_bForceCellValueChanged = true;
                        // m_bForceCellValueChanged is set just before this write, so whatever
                        // handles the name cell change sees the flag for this write.
                        dataGrid1.SetCellValue(tableView1.FocusedRowHandle, col_pname, dr["name"]);
                    }
                }
                else // 기존 상품이 있으면 포커스 이동
                {
                    // 재추가 단순 포커스 이동
                    DataRow dr2 = dtRows[dtRows.Length - 1];
                    // 생성된 행 인덱스
                    int rowIndex2 = this.dataGrid1.GetRowHandleByListIndex(this.m_dtTableDet.Rows.IndexOf(dr2));
                    // 생성된 행 포커스 이동
                    this.tableView1.FocusedRowHandle = rowIndex2;
                    // 열 포커스 이동
                    this.dataGrid1.CurrentColumn = col_qty;
                    // A repeated product adds to the existing line. For example, a line with qty 3
                    // plus a lookup qty of 1 becomes 4. This always uses the last matching line.
                    double set_qty = (double)dr2["qty"] + qty;
                    fbProduct.Focus();
                    dataGrid1.SetCellValue(rowIndex2, col_qty, set_qty);
                }

                // Queued on the dispatcher so it runs after the grid work now pending. This
                // returns focus to the search box with its text selected, ready for the next
                // entry.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    fbProduct.Focus();
                    fbProduct.SelectAll();
                }));
            }
        }

        /// <summary>
        /// 상품바코드 체크 오브젝트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            // 거래처 미선택
            if (fbCustomer.Code == string.Empty || m_dtTableDet.Rows.Count == 0) return;

            // Under either addon, the search box's Params object decides which search window
            // opens. Otherwise the customer, mode and scode are set directly on the box.
            if (GVar.ConfigDB.AddonAllalor || GVar.ConfigDB.AddonMarsaYn)
            {
                // The PC setting is read with bool.Parse and defaults to "False". A stored value
                // other than True or False throws FormatException.
                if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
                {
                    // Parms.ToString() is compared with the nested type name, so a new Params is
                    // built only when the other kind is currently set. In both branches the scode
                    // is then refreshed from the last row on every focus.
                    if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params")
                    {
                        // 약식 체크해제시
                        ProductFindWindow.Params parms = new ProductFindWindow.Params("");
                        parms.IsAllowProdAddNew = m_bIsAllowProdAddNew;

                        if (GVar.ConfigDB.AddonAllalor)
                            parms.IsAllalorProdSerch = true;

                        if (GVar.ConfigDB.AddonMarsaYn)
                            parms.Ocode = (int)cmbOffice.SelectedValue;

                        parms.BizMode = this.m_bizMode;
                        fbProduct.Parms = parms;
                    }
                    (fbProduct.Parms as ProductFindWindow.Params).Scode = (int)m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 1]["scode"];
                }
                else
                {
                    if (fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
                    {
                        // 약식으로 체크 시
                        ProductInformalFindWindow.Params parms = new ProductInformalFindWindow.Params("");
                        parms.IsAllowProdAddNew = m_bIsAllowProdAddNew;

                        if (GVar.ConfigDB.AddonAllalor)
                            parms.IsAllalorProdSerch = true;

                        if (GVar.ConfigDB.AddonMarsaYn)
                            parms.Ocode = (int)cmbOffice.SelectedValue;

                        parms.BizMode = this.m_bizMode;
                        fbProduct.Parms = parms;
                    }
                    (fbProduct.Parms as ProductInformalFindWindow.Params).Scode = (int)m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 1]["scode"];
                }
            }
            else
            {
                // Without the addons, the box is given the customer code, mode and the last row's
                // scode each time it gains focus.
                fbProduct.ccode = fbCustomer.GetCodeToInt(0);
                fbProduct.bizmode = this.m_bizMode;
                fbProduct.isGetByBarcode = true;
                fbProduct.scode = (int)m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 1]["scode"];
                fbProduct.isSearchProduct = true;
            }
        }

        /// <summary>
        /// 복사가능 자료인가?
        /// </summary>
        /// <param name="isCopyToOffice">타지점 복사인지, 하위거래처로 복사인지 여부</param>
        /// <returns></returns>
        private bool IsValidDataCopy(bool isCopyToOffice)
        {
            // A null detail table means nothing can be selected for copying.
            if (m_dtTableDet == null)
            {
                MsgBox.ShowInformation(Properties.Resources.MSG_COPY_SELECT, "");
                return false;
            }

            // Empty rows are dropped first, so the row handle taken next belongs to the current
            // last row.
            m_dbDet.DeleteAllEmptyRows(m_dtTableDet);

            // The input row is taken out of the selection, so it is never counted or copied.
            int rowIndex = dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.Count - 1);
            dataGrid1.UnselectItem(rowIndex);

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.MSG_COPY_SELECT, "");
                return false;
            }

            // 선택된 행 중 수량체크 처리
            var selRows = this.dataGrid1.GetSelectedRowHandles();
            if (selRows == null || selRows.Length == 0) return false;

            bool b = false;
            int _rowIndex = -1;
            // Negative handles are skipped. Rows whose slip_type is 10 or 11 are unselected, and b
            // records that some rows were left out, so the prompt can add a note.
            foreach (int selRow in selRows)
            {
                if (selRow >= 0)
                {
                    _rowIndex = dataGrid1.GetListIndexByRowHandle(selRow);
                    // slip_type is converted through its text, so the column must hold an integer
                    // value.
                    if (int.Parse(m_dtTableDet.Rows[_rowIndex]["slip_type"].ToString()) == 10 || int.Parse(m_dtTableDet.Rows[_rowIndex]["slip_type"].ToString()) == 11)
                    {
                        dataGrid1.UnselectItem(selRow);
                        b = true;
                    }
                }
            }

            // 타지점 복사의 경우 문구 변경
            string captionTitle;
            string captionMsg;
            // Copying to another office uses the caption text of txtCopyToOfficeCaption in both
            // the title and the message. A normal copy uses fixed resources.
            if (isCopyToOffice)
            {
                captionTitle = txtCopyToOfficeCaption.Text;
                captionMsg = string.Format(Properties.Resources.Str04263, captionTitle);
            }
            else
            {
                captionTitle = Properties.Resources.Str00014;
                captionMsg = Properties.Resources.MSG_COPY_YN;
            }

            // 행 복사 확인
            captionMsg += string.Format(Properties.Resources.Str04246, dataGrid1.SelectedItems.Count);
            // The count added above is taken after the unselecting, so it reflects only the rows
            // that will be copied.
            if (b)
            {
                captionMsg += string.Format("\n{0}", Properties.Resources.Str14286);
            }
            // Only a Yes answer lets the copy go on.
            if (MsgBox.ShowYesNo(captionMsg, captionTitle, false) == MessageBoxResult.No)
                return false;

            return true;
        }

        /// <summary>
        /// 데이터 복사
        /// </summary>
        /// <returns></returns>
        private bool DataCopy()
        {
            // The current office is the login office, overridden by the combo under AddonMarsaYn
            // or by m_iOcode when m_bUniqueYn is set. It decides below whether the copied slip can
            // be opened here.
            var ocode = GVar.LoginUser.OfficeCode;

            // ocode is used only after the dialog, to decide whether the copied slip can be opened
            // in this office.
            if (GVar.ConfigDB.AddonMarsaYn)
                ocode = (int)cmbOffice.SelectedValue;
            else if (m_bUniqueYn)
                ocode = m_iOcode;

            // Validation comes first because it trims the selection that CopySelectedRows reads.
            if (IsValidDataCopy(false) == false)
                return false;

            // The dialog receives the selected rows as a separate table and the customer text.
            var dataTable = CopySelectedRows();

            var copyDiag = new SaleCopyDialog(m_bizMode, dataTable, this.fbCustomer.Text);
            copyDiag.Owner = this.Owner;

            bool? result = copyDiag.ShowDialog();
            // Cancelling or closing the dialog returns false, and nothing is refreshed.
            if (result != true)
                return false;

            int newMasterIdx = copyDiag.NewMasterIndex;

            // An inner copy finishes here. DEFAULT and RETURN_GOODS update the master row when it
            // is loaded and not new, then refresh the sheet. ESTIMATE asks before opening the
            // estimate screen. Other types do nothing further but still return true.
            if (copyDiag.IsInnerCopy)   // 내부복사
            {
                switch (copyDiag.CopyType)
                {
                    case SaleCopyDialog.CopyTypes.RETURN_GOODS:
                    case SaleCopyDialog.CopyTypes.DEFAULT:
                        {
                            // Rows.Find uses the master table's primary key. A slip not loaded in
                            // m_dtTableMst gives null, and the update is skipped.
                            DataRow drDetUpdated = m_dtTableMst.Rows.Find(newMasterIdx);
                            if (drDetUpdated != null && this.IsNewMaster(drDetUpdated) == false)
                                this.UpdateMaster("data_updated", drDetUpdated);

                            RefreshSheetKeep();
                        }
                        break;
                    case SaleCopyDialog.CopyTypes.ESTIMATE:
                        {
                            if (MsgBox.ShowYesNo(Properties.Resources.Str04078,                                  Properties.Resources.Str04085) == MessageBoxResult.Yes)
                            {
                                MdiChildCommon ucChild = new EstimateSaveUC(newMasterIdx);
                                // When the screen returned differs from ucChild, an existing
                                // screen was reused, so it is told to load the new slip.
                                MdiChildCommon estimateUC = ((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(ucChild);

                                if (estimateUC != null && estimateUC != ucChild)
                                    ((EstimateSaveUC)estimateUC).RefreshDataTable(newMasterIdx);
                            }
                        }
                        break;
                }
                return true;
            }

            // When the dialog asks for it, the delete button's click handler runs as if pressed.
            if (copyDiag.IsAskDel)
                ControlsUtil.PerformClick(btnDel);

            // 복사 후 실행
            bool bShowMagam = false;
            // Jumping to the new slip is offered only when an index above 0 came back and the
            // dialog did not set IsNotJump.
            if (newMasterIdx > 0 && copyDiag.IsNotJump == false && MsgBox.ShowYesNo(Properties.Resources.Str04078,                  Properties.Resources.Str04085) == MessageBoxResult.Yes)
            {
                // A slip created in another office cannot be opened here, so only an information
                // message is shown.
                if (copyDiag.ToOfficeCode != ocode)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04262, Properties.Resources.Str04247);
                }
                else
                {
                    MdiChildCommon ucChild;
                    MdiChildCommon saleUC;

                    switch (copyDiag.CopyType)
                    {
                        case SaleCopyDialog.CopyTypes.DEFAULT:
                        case SaleCopyDialog.CopyTypes.RETURN_GOODS:  // 반품 전표이동
                            // For several new masters, the sheet is reloaded for the target
                            // customer, switching customers first when needed. A single master is
                            // loaded directly by its index.
                            if (copyDiag.MasterCount > 1)
                            {
                                if (fbCustomer.GetCodeToInt(0) != copyDiag.ToCustCode)
                                {
                                    fbCustomer.SetTextCode(copyDiag.ToCustCode, copyDiag.ToCustName);
                                    RefreshCustomerInfo(fbCustomer.GetCodeToInt(0));
                                }

                                RefreshSheet(-1, 1, newMasterIdx, false);
                            }
                            else
                            {
                                RefreshDataTable(newMasterIdx);
                            }
                            // bShowMagam marks that the sheet was already reloaded, so the refresh
                            // at the end is skipped.
                            bShowMagam = true;
                            break;
                        case SaleCopyDialog.CopyTypes.REV_IO_SLIP:  // 판매조정 전표 이동
                            // Several masters open the target screen by customer and by the month
                            // shown on btnDate. One master opens it by index.
                            var parms = new Params();
                            if (copyDiag.MasterCount > 1)
                            {
                                parms.CustomerCode = copyDiag.ToCustCode;
                                parms.CustomerName = copyDiag.ToCustName;
                                parms.DealYearMonth = btnDate.Content.ToString();
                            }
                            else
                                parms.MasterIdx = newMasterIdx;

                            // The adjustment slip opens in the opposite mode: a BUY screen opens
                            // SALE, and any other mode opens BUY.
                            ucChild = new SaleSaveUC2(m_bizMode == BizMode.BUY ? BizMode.SALE : BizMode.BUY, parms);
                            saleUC = ((MainWindow)Application.Current.MainWindow).MdiChildShow(ucChild);

                            if (saleUC != null && saleUC != ucChild)
                                ((SaleSaveUC2)saleUC).RefreshDataTable(newMasterIdx);
                            break;

                        case SaleCopyDialog.CopyTypes.ESTIMATE:   // 견적서 이동
                            ucChild = new EstimateSaveUC(newMasterIdx);
                            saleUC = ((MainWindow)Application.Current.MainWindow).MdiChildShow(ucChild);

                            if (saleUC != null && saleUC != ucChild)
                                ((EstimateSaveUC)saleUC).RefreshDataTable(newMasterIdx);
                            break;

                        // MARSA keeps the current mode, while ORDER below always opens in BUY
                        // mode.
                        case SaleCopyDialog.CopyTypes.MARSA:   // 출하지시서 복사
                            ucChild = new SaleOrderSaveUC(m_bizMode, newMasterIdx);
                            saleUC = ((MainWindow)Application.Current.MainWindow).MdiChildShow(ucChild);

                            if (saleUC != null && saleUC != ucChild)
                                ((SaleOrderSaveUC)saleUC).RefreshDataTable(newMasterIdx);
                            break;
                        case SaleCopyDialog.CopyTypes.ORDER:   // 발주서 이동
                            ucChild = new SaleOrderSaveUC(BizMode.BUY, newMasterIdx);
                            saleUC = ((MainWindow)Application.Current.MainWindow).MdiChildShow(ucChild);

                            if (saleUC != null && saleUC != ucChild)
                                ((SaleOrderSaveUC)saleUC).RefreshDataTable(newMasterIdx);
                            break;
                    }

                }
            }

            // For DEFAULT and RETURN_GOODS copies with no jump (declined, another office, or
            // IsNotJump), the sheet is still refreshed in place. For example, answering No to the
            // jump prompt on a DEFAULT copy ends here.
            if (!bShowMagam)
            {
                if (copyDiag.CopyType == SaleCopyDialog.CopyTypes.DEFAULT||copyDiag.CopyType==SaleCopyDialog.CopyTypes.RETURN_GOODS)
                {
                    RefreshSheetKeep();
                }
            }

            return true;
        }

        /// <summary>
        /// 타지점 데이터 복사
        /// </summary>
        /// <returns></returns>
        private bool DataCopyToOffice()
        {
            // The same office rule as DataCopy applies. Here ocode is passed to the dialog as the
            // source office.
            var ocode = GVar.LoginUser.OfficeCode;
            if (GVar.ConfigDB.AddonMarsaYn)
                ocode = (int)cmbOffice.SelectedValue;
            else if (m_bUniqueYn)
                ocode = m_iOcode;

            if (IsValidDataCopy(true) == false)
                return false;

            var dataTable = CopySelectedRows();
            // The dialog gets the mode, office, customer code and the selected rows.
            var copyDiag = new SaleOfficeCopy2Dialog(m_bizMode, ocode, this.fbCustomer.GetCodeToInt(0), dataTable);
            copyDiag.Owner = this.Owner;

            bool? result = copyDiag.ShowDialog();
            if (result != true)
                return false;

            // 데이터 갱신
            if (GVar.ConfigDB.OptSaleOfficeBigoYn)
                RefreshSheet();
            else
            {
                // 복사된 전표 갱신에 비해 시간이 훨씬 적게 걸려 이쪽을 선택함
                foreach (DataRow drDet in dataTable.Rows)
                {
                    // Each copied row is matched back to its source row by the two key fields.
                    // This requires the detail table's primary key to be those two columns.
                    DataRow drCopyBefore = m_dtTableDet.Rows.Find(new object[] { drDet[m_dbDet.KeyField], drDet[m_dbDet.KeyField2] });

                    if (drCopyBefore != null)
                    {
                        // The copy counter is raised locally instead of reloading the slip.
                        int cntOffceCopy = (int)drCopyBefore["office_copy_count"] + 1;

                        // For example, a count going from 0 to 1 shows "○", and from 1 to 2 shows
                        // 2. The number appears from the second copy onward.
                        drCopyBefore["office_copy_count"] = cntOffceCopy;

                        // 로컬에서 수정함
                        if (cntOffceCopy == 1)
                            drCopyBefore["office_copy_count_display"] = "○";
                        else
                            drCopyBefore["office_copy_count_display"] = cntOffceCopy;
                    }
                }
            }
            return true;
        }

        #region 선택된 상품 재고확인 처리부
        /// <summary>
        /// 재고빈값
        /// </summary>
        private void ClearStock()
        {
            // Called before every stock display, so a row that ends early shows an empty box.
            this.txtStock.Text = string.Empty;
        }

        /// <summary>
        /// 선택상품 재고 표시
        /// </summary>
        private void DisplayStock()
        {
            // With the panel hidden, nothing is computed and the text is left as it was.
            if (pnlStock.Visibility != Visibility.Visible) // 화면표시 안됨
                return;

            ClearStock(); // 공란처리

            // A negative handle means no data row is focused.
            if (tableView1.FocusedRowHandle < 0) // SelectedIndex가 -1일 경우 종료
                return;

            // 선택행반환
            DataRowView drv = (DataRowView)this.dataGrid1.GetFocusedRow();
            // GetFocusedRow can still return null, for example when there is no row behind the
            // handle.
            if (drv == null)
                return;

            // 상품재고 정보
            double? qty = this.GetRowStock(drv.Row);

            // null comes from GetRowStock for empty or excluded products (pcode up to 1), leaving
            // the box blank.
            if (qty == null)
                return;

            // 재고사용여부에 따른 정보
            bool isStockItemProduct = (bool)drv["stock_mng_yn"];
            // set_yn is read as an integer. 2 selects the box child display and 1 the product set
            // display, each only under its own option.
            int set_yn = (J3Main.GMod.ConvertToInt(drv.Row["set_yn"]));

            // 구성품 재고사용여부에 따른 정보
            bool isStockChildItemProduct = GVar.ConfigDB.AddonBoxManage2 && GVar.ConfigDB.GetValue("박스상품재고_구성품재고_표시", false.ToString()) == true.ToString() && set_yn == 2;
            // Both config checks compare against "True", the text bool.ToString gives, so any
            // other stored text counts as off.
            bool isProductSetUse = GVar.ConfigDB.AddonProductSet && m_bizMode == BizMode.SALE && (this.m_cfgForm.GetValue("세트상품가용재고표시", false.ToString()) == true.ToString()) && set_yn == 1;

            // 재고를 사용하지 않는 상품
            if (isStockItemProduct == false && isStockChildItemProduct == false && isProductSetUse == false)
            {
                // A row with none of the three stock kinds shows a fixed label instead of a
                // number.
                this.txtStock.Text = "비재고";
                return;
            }

            // 박스/봉 재고사용여부에 따른 상품정보
            int packQty = (int)drv.Row["packqty"];
            // packQty is overwritten by the child calculation below, so the row's own value is
            // used only on the box and bowl path.
            int bowlPackQty = (int)drv.Row["bowlpackqty"];
            double _qty = 0;

            // 구성품 계산
            if (isStockChildItemProduct)
            {
                // Box children take their own quantity and pack size from GMod and show
                // box/remainder.
                GMod.GetBoxBowlChildQtyAndPackQty(GMod.ConvertToInt(drv.Row["pcode"]), GMod.ConvertToInt(drv.Row["ocode"]), GMod.ConvertToInt(drv.Row["scode"]), out _qty, out packQty);
                GMod.CalculateQtyToBox(_qty, packQty, out double outBox, out double outRemainQty);
                this.txtStock.Text = outBox.ToString() + '/' + outRemainQty.ToString();
                return;
            }
            // 상품세트 계산
            else if (isProductSetUse)
            {
                // 상품세트 가용재고
                double pdset_qty = GetProductSetStock(GMod.ConvertToInt(drv.Row["ocode"]), GMod.ConvertToInt(drv.Row["scode"]), GMod.ConvertToInt(drv.Row["pcode"]));
                // The format drops trailing zero decimals and groups thousands: 1234.5 shows
                // "1,234.5" and 12.0 shows "12". The plain-stock branch uses the same format.
                this.txtStock.Text = string.Format("{0:#,##0.#####}", pdset_qty);
                return;
            }
            // 박스/봉 계산
            else if (((GVar.IsBoxUse && packQty > 0) || (GVar.IsBowlUse && bowlPackQty > 0)))
            {
                // This path is taken when box use has a positive pack size or bowl use has a
                // positive bowl size. Whenever IsBowlUse is on, the three-part
                // box/remainder/remainder form is shown.
                double outBox, outRemainQty;
                double outRemainQty2;

                if (GVar.IsBowlUse)
                {
                    // 2021.06.15. 박스배수 입고/출고 필드를 구분하지 않음
                    GMod.CalculateQtyToBox((double)qty, (int)packQty, (int)bowlPackQty, out outBox, out outRemainQty, out outRemainQty2);
                    this.txtStock.Text = outBox.ToString() + '/' + outRemainQty.ToString() + '/' + outRemainQty2.ToString();
                }
                else
                {
                    GMod.CalculateQtyToBox((double)qty, (int)packQty, out outBox, out outRemainQty);
                    this.txtStock.Text = outBox.ToString() + '/' + outRemainQty.ToString();
                }
            }
            // 일반
            else
            {
                // 소수점이 .00000인 경우 자동표시제외
                this.txtStock.Text = string.Format("{0:#,##0.#####}", qty);
            }
        }

        /// <summary>
        /// 지정행 재고 갱신
        /// </summary>
        /// <param name="_dtRow"></param>
        private void RefreshRowStock(DataRow _dtRow)
        {
            // The addon refreshes run before the jqty check, so they happen even when the
            // available-stock column is hidden.
            if (GVar.ConfigDB.AddonCp2201Yn)
                RefreshRowBLStock_Cp2201(_dtRow);

            // In SALE mode every row gets the expiry refresh. In other modes only rows
            // IsBuyExpOutRow accepts get it.
            if (GVar.ConfigDB.AddonExpriation)
            {
                if (m_bizMode == BizMode.SALE)
                {
                    RefreshSheetExpSaleRow(_dtRow);
                }
                else
                {
                    if (IsBuyExpOutRow(_dtRow) == true)
                        RefreshSheetExpSaleRow(_dtRow);
                }
            }

            // Lot codes are refreshed only in SALE mode.
            if (GVar.ConfigDB.AddonLotManage == true && m_bizMode == BizMode.SALE)
            {
                RefreshSheetLotCodeSaleRow(_dtRow);
            }

            // jqty is written only when its column is visible.
            if (col_jqty.Visible == false) // 가용재고 열이 없으면 무시
                return;

            // 상품재고
            double? qty = GetRowStock(_dtRow);

            // jqty is left empty when stock is unknown or the product is not stock-managed.
            if (qty == null || (bool)_dtRow["stock_mng_yn"] == false)
                _dtRow["jqty"] = DBNull.Value;
            else
                _dtRow["jqty"] = qty;

            // AcceptChanges commits every pending value of this row, not only jqty, so the row no
            // longer reports itself as changed.
            _dtRow.AcceptChanges();
        }

        /// <summary>
        /// 지정행 NOTE 갱신
        /// </summary>
        /// <param name="_dtRow"></param>
        private string GetRowRemarks(DataRow _dtRow)
        {
            // The direct cast needs m_remarks to hold a string. DBNull would throw
            // InvalidCastException.
            return (string)_dtRow["m_remarks"];
        }

        /// <summary>
        /// 상품재고 가져오기
        /// </summary>
        /// <param name="_dtRow"></param>
        /// <returns></returns>
        private double? GetRowStock(DataRow _dtRow)
        {
            // pcode values of 1 or less mark empty or excluded rows, and they get no stock.
            var pcode = (int)_dtRow["pcode"];
            if (pcode <= 1) // 빈 자료이거나 처리제외 상품
                return null;

            // With shared stock, office 0 is passed instead of the row's office.
            var ocode = GVar.ConfigDB.OptUseStockShare ? 0 : (int)_dtRow["ocode"];
            var scode = (int)_dtRow["scode"];
            // The quantity comes from StockCurrentTable's cache keyed by product, office and
            // scode.
            return StockCurrentTable.GetQtyInCache(GVar.Db, pcode, ocode, scode);
        }

        #endregion

        #region 총이익 표시부

        /// <summary>
        /// 총이익 빈값
        /// </summary>
        private void ClearTotProfit()
        {
            // The rate shows "(0.00%)" until a rate is computed.
            this.txtTotProfitAmt.Text = "";
            this.txtTotProfitRate.Text = string.Format("({0:P2})", 0);

            // Clearing Tag makes the next DisplayTotProfit treat the slip as not yet shown.
            pnlTotProfit.Tag = null;
        }


        /// <summary>
        /// 총이익 표시
        /// </summary>
        /// <param name="_isChangedData">항목변경여부</param>
        private void DisplayTotProfit(bool _isChangedData)
        {
            // Profit is shown only outside BUY mode, with the panel visible and buy prices allowed
            // for the user.
            if (m_bizMode == BizMode.BUY)
                return;

            if (pnlTotProfit.Visibility != Visibility.Visible) // 획면표시 안됨
                return;

            if (GVar.Auth.IsShowBuyPrice == false)
                return;

            // areaCode is the midx of the focused row. Tag holds the one last shown, and -1 stands
            // for none.
            var areaCode = GetFocusedRowMidx();
            // For example, with Tag 15 and the focus still on a midx 15 row, the call returns
            // early unless _isChangedData is true. Moving to a midx 16 row recomputes.
            int beforeAreaCode = pnlTotProfit.Tag == null ? -1 : (int)pnlTotProfit.Tag;
            if (!_isChangedData && beforeAreaCode == areaCode)
                return;

            // Tag is set before the early exits below, so a slip with no rows is also cached.
            ClearTotProfit();
            pnlTotProfit.Tag = areaCode;

            // One row or fewer means only the input row, so no profit is shown.
            if (m_dtTableDet == null || m_dtTableDet.Rows.Count <= 1 || areaCode == -1)
                return;

            double sum = 0;
            double sum2 = 0;
            // Only rows of the focused slip with seq above 0 take part.
            DataRow[] dtRows = m_dtTableDet.Select(string.Format("midx = {0} AND seq > 0", areaCode));

            // With the unit-price option, both sums come from the rows: price times qty, and
            // buyprice times qty. Otherwise sales come from sum_tot in the first sum row, and only
            // the cost comes from the rows.
            if (m_cfgForm.GetValue("이익률단가기준", "False") == "True")
            {
                foreach (DataRow dr in dtRows)
                {
                    if (dr["buyprice"] != DBNull.Value && dr["qty"] != DBNull.Value)
                        sum2 += (double)dr["buyprice"] * (double)dr["qty"];
                    if (dr["saleprice"] != DBNull.Value && dr["qty"] != DBNull.Value)
                        sum += (double)dr["price"] * (double)dr["qty"];
                }
            }
            else
            {
                // An empty sum_tot leaves the panel cleared.
                if (m_dtTableSum.Rows[0]["sum_tot"] == DBNull.Value)
                    return;
                sum = (double)m_dtTableSum.Rows[0]["sum_tot"];
                foreach (DataRow dr in dtRows)
                {
                    if (dr["buyprice"] != DBNull.Value && dr["qty"] != DBNull.Value)
                        sum2 += (double)dr["buyprice"] * (double)dr["qty"];
                }
            }

            object rateWork = null;
            // With sum 1000 and cost 800: type 0 gives 0.2 "(20.00%)", type 1 gives 0.25, type 2
            // gives 1.25 and type 3 gives 0.8. A zero divisor or any other type leaves "(0.00%)".
            switch (GVar.ConfigDB.OptProfitFormulaType)
            {
                case 0:	// 총이익/공급가액 = 이익률
                    if (sum != 0) rateWork = (sum - sum2) / sum;
                    break;

                case 1:	// 총이익/단가 = 마진율
                    if (sum2 != 0) rateWork = (sum - sum2) / sum2;
                    break;

                case 2:	// 공급가액/단가 = 회전율
                    if (sum2 != 0) rateWork = sum / sum2;
                    break;

                case 3:	// 단가/공급가액 = 단가율
                    if (sum != 0) rateWork = sum2 / sum;
                    break;
            }

            if (rateWork != null)
                this.txtTotProfitRate.Text = string.Format("({0:P2})", rateWork);

            // The amount is always sales minus cost, 200 in the example above.
            this.txtTotProfitAmt.Text = string.Format("{0:#,##0.#####}", (sum - sum2));
        }

        #endregion

        #region 금일 수정, 삭제 표시부
        /// <summary>
        /// Resets the label to zero counts before a refresh.
        /// </summary>
        private void ClearTodayLog()
        {
            txtToDayLog.Text = "금일 수정(0), 삭제(0)";
        }

        /// <summary>
        /// Counts today's sale_log rows by part. Part 0 is counted as edits and the other selected
        /// part as deletions.
        /// </summary>
        private void DisplayTodayLog()
        {
            // 화면에 표시 설정되지 않음
            if (pnlTodayLog.Visibility != Visibility.Visible)
                return;

            // The day runs from 00:00:00 to 23:59:59 of the local clock's date, built as text in
            // yyyy-MM-dd form.
            string query = $"SELECT `part`, COUNT(*) FROM sale_log WHERE data_created BETWEEN '{DateTime.Now.ToString("yyyy-MM-dd 00:00:00")}' AND '{DateTime.Now.ToString("yyyy-MM-dd 23:59:59")}' AND `part` IN (0,2) GROUP BY `part`";
            var ret = GVar.Db.GetDataTable(query, true, false);
            // With no rows, the label is left as it was. The refresh button clears it first, so it
            // then reads zero.
            if (ret == null || ret.Rows.Count == 0)
                return;

            long edtCount = 0, delCount = 0;
            foreach (DataRow dr in ret.Rows)
            {
                // part is converted to a signed byte. 0 goes to edits, and any other value (only 2
                // is selected) goes to deletions.
                if (Convert.ToSByte(dr["part"]) == 0)
                    edtCount = Convert.ToInt64(dr[1]);
                else
                    delCount = Convert.ToInt64(dr[1]);
            }
            txtToDayLog.Text = $"금일 수정({edtCount}), 삭제({delCount})";
        }

        /// <summary>
        /// Recounts on request, showing the wait cursor until the query returns.
        /// </summary>
        private void btnRefreshTodayLog_Click(object sender, RoutedEventArgs e)
        {
            // Setting Cursor to null afterwards lets the control use its inherited cursor again.
            this.Cursor = Cursors.Wait;
            this.ClearTodayLog();
            this.DisplayTodayLog();
            this.Cursor = null;
        }
        #endregion

        #region 거래처 메시지 수정 처리부
        /// <summary>
        /// Opens or updates the memo window for the given customer. _isShowWindow matters only when
        /// no memo window is open.
        /// </summary>
        private void RefreshCustomerMemoWindow(bool _isShowWindow, int _ccode, string _cname)
        {
            // Normally the memo window is modeless and reused for the new customer. Under
            // AddonCp2201Yn it opens modally only when none is open, and afterwards the memo is
            // re-read into txtMemo_Jalvinix.
            if (!GVar.ConfigDB.AddonCp2201Yn)
            {
                // At most one memo window is kept. An existing one is found and reused.
                var win = ControlsUtil.GetExistWindow(typeof(CustomerMemoWindow));

                // When no window is open and _isShowWindow is false, nothing happens.
                if (win == null)
                {
                    if (_isShowWindow)
                    {
                        win = new CustomerMemoWindow(_ccode, _cname);
                        win.Owner = this.Owner;
                        win.Show();
                    }
                }
                else
                {
                    ((CustomerMemoWindow)win).ChangeCustomer(_ccode, _cname);
                    // An open window is re-pointed to the new customer even when _isShowWindow is
                    // false, so it follows customer changes.
                    win.Focus();
                }
            }
            else
            {
                // Under AddonCp2201Yn an already open window is left untouched.
                var win = ControlsUtil.GetExistWindow(typeof(CustomerMemoWindow));

                if (win == null)
                {
                    if (_isShowWindow)
                    {
                        CustomerMemoWindow window = new CustomerMemoWindow(_ccode, _cname);
                        window.Owner = this.Owner;
                        // ShowDialog blocks until the window closes, so the memo read below sees
                        // any edit saved there.
                        window.ShowDialog();

                        string customerMemo = string.Empty;
                        // The memo is read again by customer code and shown in txtMemo_Jalvinix.
                        customerMemo = GVar.Db.ExecuteScalar($"SELECT a.memo FROM customers AS a WHERE a.code = {_ccode.ToString()}");

                        this.txtMemo_Jalvinix.Text = customerMemo;
                    }
                }
            }
        }
        /// <summary>
        /// Bold blue text on the memo button marks a customer who has a memo, and normal black text
        /// marks one who has none.
        /// </summary>
        private void SetIndicateCustMemo(bool _isExistMemo)
        {
            if (_isExistMemo)
            {
                btnMemo.FontWeight = FontWeights.Bold;
                btnMemo.Foreground = Brushes.Blue;
            }
            else
            {
                btnMemo.FontWeight = FontWeights.Normal;
                btnMemo.Foreground = Brushes.Black;
            }
        }
        #endregion

        /// <summary>
        /// 거래처상세정보 창 표시
        /// </summary>
        /// <param name="_ccode"></param>
        private void ShowCustomerInfoWindow(int _ccode)
        {
            // A code of 0 means no customer is chosen, so only a message is shown.
            if (_ccode == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04056, "");
                return;
            }

            var win = new CustomersSaveWindow(SaveMode.EDIT) { Code = _ccode.ToString(), Owner = this.Owner, BizType = this.m_bizMode };
            // The customer edit window opens modally in EDIT mode for this code.
            win.ShowDialog();
        }

        /// <summary>
        /// 복사시 선택된 자료
        /// </summary>
        /// <returns></returns>
        private DataTable CopySelectedRows()
        {
            DataTable dtCopy; // 행복사 작업부
            // lastRow is the index of the input row.
            int lastRow = m_dtTableDet.Rows.Count - 1;

            bool resetIgnoreAreaCode = false;
            // A selection count equal to lastRow is taken to mean every row except the input row,
            // which IsValidDataCopy unselected. For example, with 6 rows and 5 selected, the whole
            // table is copied and its last row removed.
            if (dataGrid1.SelectedItems.Count == lastRow)
            {
                // 마지막 Row 선택전에 midx가 NULL이면 0으로 설정, Copy본에만 적용
                if (m_dtTableDet.Rows[lastRow]["midx"] == DBNull.Value)
                {
                    // A null midx on the input row is set to 0 only while the table is copied,
                    // then put back.
                    m_dtTableDet.Rows[lastRow]["midx"] = 0;
                    resetIgnoreAreaCode = true;
                }

                // Copy keeps the table's own row order rather than the grid's sort order.
                dtCopy = m_dtTableDet.Copy();
                dtCopy.Rows.RemoveAt(lastRow);

                // 마지막 Row 선택 후 midx가 0이면 NULL로 재설정
                if (resetIgnoreAreaCode)
                    m_dtTableDet.Rows[lastRow]["midx"] = DBNull.Value;
            }
            else
            {
                // For a partial selection, an empty table with the same columns is filled in the
                // grid's sorted order. Each row is found by the two key fields.
                dtCopy = m_dtTableDet.Clone();
                foreach (DataRowView drv in dataGrid1.SortedSelectedItems)
                    dtCopy.ImportRow(m_dtTableDet.Rows.Find(new object[] { drv[m_dbDet.KeyField], drv[m_dbDet.KeyField2] }));
            }
            return dtCopy;
        }

        /// <summary>
        /// 복사시 선택된 자료
        /// </summary>
        /// <returns></returns>
        private DataTable CopyMasterRows(int[] _midxs)
        {
            // Master rows are copied in the order of _midxs, looked up by primary key.
            DataTable dtCopy = m_dtTableMst.Clone();
            for (int i = 0; i < _midxs.Length; i++)
                dtCopy.ImportRow(m_dtTableMst.Rows.Find(_midxs[i]));

            return dtCopy;
        }

        /// <summary>
        /// 편집가능성 여부
        /// </summary>
        /// <param name="_title">확인창의 제목</param>
        /// <returns></returns>
        private bool IsValidSelectedEdit(string _title, bool _RenlevikTemp = false)
        {
            // Empty rows are dropped before the checks, as in IsValidDataCopy.
            m_dbDet.DeleteAllEmptyRows(m_dtTableDet);

            #region renlevik
            // This block only unselects rows. It does not stop the edit by itself unless the
            // selection is already empty.
            if (GVar.ConfigDB.AddonRenlevik)
            {
                var selRows = this.dataGrid1.GetSelectedRowHandles();
                // An empty selection under this addon returns false without a message.
                if (selRows == null || selRows.Length == 0) return false;

                bool msg = false;

                // Under AddonRenlevik, lines with a UDI or medical-supply value (unless
                // _RenlevikTemp), or with UDI stock already issued, are deselected. Each message
                // shows at most once per call.
                foreach (int selRow in this.dataGrid1.GetSelectedRowHandles())
                {
                    // Handles come from a fresh GetSelectedRowHandles call, so unselecting inside
                    // the loop does not change the array being walked.
                    DataRowView drv = (DataRowView)this.dataGrid1.GetRow(selRow);


                    if (!_RenlevikTemp)
                    {
                        if (string.IsNullOrEmpty(drv["udi"].ToString()) == false || string.IsNullOrEmpty(drv["mdeqsuply"].ToString()) == false)
                        {
                            if (msg == false)
                            {
                                msg = true;
                                if (msg == true)
                                {
                                    MessageBox.Show("UDI 사용 중인 내역은 수정할 수 없습니다.");
                                }
                            }

                            this.dataGrid1.UnselectItem(selRow);
                        }
                    }



                    // The UDI stock check runs only for rows with both midx and seq, that is, rows
                    // that already have a slip and line number.
                    if (drv.Row["midx"].ToString().Equals("") == false && drv.Row["seq"].ToString().Equals("") == false)
                    {
                        if (SaleDetTable.CheckStock_Udi(GVar.Db, int.Parse(drv.Row["midx"].ToString()), int.Parse(drv.Row["seq"].ToString())))
                        {
                            if (msg == false)
                            {
                                msg = true;
                                if (msg == true)
                                {
                                    MessageBox.Show("UDI 상품이 출고된 내역은 수정할 수 없습니다.");
                                }
                            }

                            this.dataGrid1.UnselectItem(selRow);
                        }
                    }
                }
            }
            #endregion

            // One row or fewer means only the input row exists.
            if (m_dtTableDet == null || m_dtTableDet.Rows.Count <= 1)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04308, _title);
                return false;
            }
            else
            {
                // CheckEditableSelectedRows can reject the edit here, before the selection count
                // checks.
                if (CheckEditableSelectedRows(0, true, true) == false) return false;
            }

            // The input row's handle is taken to tell a selection of only that row apart from real
            // rows.
            int rowIndex = dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.Count - 1);

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04308, _title);
                return false;
            }
            else if (dataGrid1.SelectedItems.Count == 1 && dataGrid1.GetSelectedRowHandles()[0] == rowIndex)
            {
                // A selection holding only the input row counts as no selection.
                MsgBox.ShowInformation(Properties.Resources.Str04308, _title);
                return false;
            }

            // With real rows selected, the input row is dropped from the selection before the edit
            // goes on.
            dataGrid1.UnselectItem(rowIndex);
            return true;
        }
    }
}

/*
 * Button handlers for the sale/buy management screen, sharing the grid dataGrid1, the customer box
 * fbCustomer, the form settings m_cfgForm and the mode m_bizMode with the rest of the partial
 * class. Most handlers read the focused or selected grid rows, reduce them to a midx, a tax number
 * and a deal-date range, and pass those to another window or MDI panel (payment entry, statement,
 * tax invoice, sale lookup). After a change they call DoRefreshSheet or RefreshSumGridAll and
 * RefreshBalance, and may send data-changed messages to other screens. DoRefreshSheet clears and
 * reloads the main table, restoring the previous selection by key when asked.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// SaleManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleManageUC : MdiChildCommon
    {
        private void btnPay_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // A focused group row has a negative handle, so it is first mapped to a data row
            // inside that group. This lets GetRowMidx work when the cursor sits on a group header.
            int dataRowHandle = dataGrid1.View.FocusedRowHandle;
            if (dataRowHandle < 0 && dataGrid1.IsGroupRowHandle(dataRowHandle))
            {
                dataRowHandle = dataGrid1.GetDataRowHandleByGroupRowHandle(dataRowHandle);
            }

            // selMidx of -1 means no sale row applies, and the window below then opens for the
            // customer instead of a sale.
            int selMidx = GetRowMidx(dataRowHandle);

            int officeCode = GVar.LoginUser.OfficeCode;
            // With the office add-on on, the payment is booked to the office chosen in cmbOffice,
            // not to the logged-in user's office.
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                officeCode = (int)cmbOffice.SelectedValue;
            }

            // The per-PC setting picks a modeless window (Show, no refresh afterwards) or a modal
            // one (ShowDialog, refresh on success).
            if (GVar.ConfigPC.GetValue("입금모달리스", "False") == "True")
            {
                // 동시에 입금창을 두개이상 열 수 없도록 한다.
                var winExists = J3Main.Modules.ControlsUtil.GetExistWindow(typeof(CallaVel.RecvPaySaveWindow_modeless));
                // An open modeless payment window is closed before a new one is made. The lookup
                // is repeated because closing may be cancelled, and if the window still exists the
                // click does nothing.
                if (winExists != null)
                {
                    winExists.Close();
                    winExists = J3Main.Modules.ControlsUtil.GetExistWindow(typeof(CallaVel.RecvPaySaveWindow_modeless));
                }

                if (winExists != null)
                {
                    return;
                }

                var win = new CallaVel.RecvPaySaveWindow_modeless(SaveMode.ADDNEW, m_bizMode, officeCode);

                // The owner is this panel's owner window, since the panel itself is an MDI child
                // and not a window.
                win.Owner = this.Owner;

                win.IsShowContinue = false;

                // With no sale row, the window targets the customer in fbCustomer. GetCodeToInt(0)
                // is used only when a code has been entered.
                if (selMidx == -1)
                {
                    win.m_bSaleYn = false;

                    if (fbCustomer.Code != "")
                    {
                        win.m_SaleBuyCode = fbCustomer.GetCodeToInt(0);
                    }
                    else
                    {
                        win.m_SaleBuyCode = -1; // -1이 아니면 버튼을 눌러 한번 열었다가 닫을 경우 다시 열리지 않는 증상 발생.
                    }
                }
                else
                {
                    // With a sale row, m_SaleBuyCode carries the sale's midx, and m_bSaleYn tells
                    // the window to read it that way.
                    win.m_bSaleYn = true;
                    win.m_SaleBuyCode = selMidx;
                }
                win.Show();
            }
            else
            {
                var win = new RecvPaySaveWindow(SaveMode.ADDNEW, m_bizMode, officeCode);

                win.Owner = this.Owner;

                win.IsShowContinue = false;

                if (selMidx == -1)
                {
                    win.m_bSaleYn = false;

                    if (fbCustomer.Code != "")
                    {
                        win.m_SaleBuyCode = fbCustomer.GetCodeToInt(0);
                    }
                    else
                    {
                        win.m_SaleBuyCode = -1; // -1이 아니면 버튼을 눌러 한번 열었다가 닫을 경우 다시 열리지 않는 증상 발생.
                    }
                }
                else
                {
                    win.m_bSaleYn = true;
                    win.m_SaleBuyCode = selMidx;
                }

                // Sums and balance are reloaded only when the dialog returns true. A cancelled
                // dialog leaves the screen as it was.
                if (win.ShowDialog() == true)
                {
                    //지급관리 새로고침을 유발하지 않는다.
                    RefreshSumGridAll(true, true);
                    RefreshBalance();
                }
            }
        }

        private void btnPrintDeal_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // In buy mode, users who may not see buy prices are stopped before any statement
            // window opens.
            if (m_bizMode == BizMode.BUY && GVar.Auth.IsShowBuyPrice == false)
            {
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04218);
                return;
            }

            int sel_midx = -1;
            bool isTaxed = false;
            DateTime min_dealdate;
            DateTime max_dealdate;
            // The earliest and latest deal dates of the selected rows become the date range of the
            // statement screen.
            MinMaxDateSelectedRows(out min_dealdate, out max_dealdate);

            // Without the past-day right, a selection whose earliest date counts as past per
            // GMod.GetPastDayYN is refused. The same test is repeated below for the focused row or
            // for today.
            if (GVar.Auth.GetValue("ReceiptManageUC_PastDay_SALE", DbObject.AuthorityType.VIEW_OR_USE) == false)
            {
                if (GMod.GetPastDayYN(min_dealdate) == true)
                {
                    MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04217);
                    return;
                }
            }

            bool isOneMidxSelected = IsOneMidxSelectedRows();
            string sel_buycode = fbCustomer.Code;
            string sel_buyname = fbCustomer.Text;

            // When all selected rows share one midx, the focused row decides sel_midx and isTaxed.
            // With no focused row, the statement opens with no sale (-1) and untaxed.
            if (isOneMidxSelected)
            {
                DataRowView sel_dataRow = GetFocusedRowView();

                if (sel_dataRow == null)
                {
                    if (GVar.Auth.GetValue("ReceiptManageUC_PastDay_SALE", DbObject.AuthorityType.VIEW_OR_USE) == false && GMod.GetPastDayYN(System.DateTime.Today) == true)
                    {
                        MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04217);
                        return;
                    }

                    string dt_tday = System.DateTime.Today.ToString("yyyy-MM-dd");
                    sel_midx = -1;
                    isTaxed = false;
                }
                else
                {
                    if (GVar.Auth.GetValue("ReceiptManageUC_PastDay_SALE", DbObject.AuthorityType.VIEW_OR_USE) == false && GMod.GetPastDayYN((DateTime)(sel_dataRow["dealdate"])) == true)
                    {
                        MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04217);
                        return;
                    }

                    string dt_tday = ((DateTime)(sel_dataRow["dealdate"])).ToString("yyyy-MM-dd");

                    // 선택 건수가 하나일 때
                    if (dataGrid1.SelectedItems.Count > 1)
                    {
                        sel_midx = 0;
                    }
                    else
                    {
                        sel_midx = (Int32)(sel_dataRow["midx"]);
                    }
                    // receipt_yn is read as the row's taxed flag and passed on as isTaxed.
                    isTaxed = (bool)(sel_dataRow["receipt_yn"]);
                }
            }
            else
            {
                //선택 건수가 다중일 때
                if (dataGrid1.SelectedItems.Count > 0)
                {
                    DataRowView dataRow = dataGrid1.SelectedItems[0] as DataRowView;
                    sel_midx = 0;
                    isTaxed = Convert.ToBoolean(dataRow["receipt_yn"]);
                }
                else if (dataGrid1.GetFocusedRow() != null && dataGrid1.VisibleRowCount > 1 && dataGrid1.SelectedItems.Count != 0)
                {
                    int tmprow = dataGrid1.VisibleRowCount - 2;
                    if (dataGrid1.GetCellValue(tmprow, "midx").ToString() != "")
                    {
                        sel_midx = (int)dataGrid1.GetCellValue(tmprow, "midx");
                        isTaxed = Convert.ToBoolean(dataGrid1.GetCellValue(tmprow, "receipt_yn"));
                        min_dealdate = (DateTime)dataGrid1.GetCellValue(tmprow, "dealdate");
                        max_dealdate = (DateTime)dataGrid1.GetCellValue(tmprow, "dealdate");
                    }
                }
            }

            // In sale mode, and only for the two database users named here, a row with a nonzero
            // receipt_print_cnt asks before reprinting. Answering No stops the print, while Yes
            // shows a reminder to discard the earlier statement.
            if (m_bizMode == BizMode.SALE)
            {
                // 재발행 물어보고 다시 발행 하도록 한다.
                if (GVar.Db.DbUser == "demo_user_a" || GVar.Db.DbUser == "demo_user_b")
                {
                    var selDataRow = dataGrid1.SelectedItem as System.Data.DataRowView;

                    if (selDataRow != null && selDataRow["receipt_print_cnt"].ToString() != "0")
                    {
                        if (MjLib.MsgBox.ShowYesNo("이미 발행된 거래명세표가 있습니다. \n그래도 다시 발행하시겠습니까? \n인쇄횟수: " + selDataRow["receipt_print_cnt"].ToString() + "회", "명세표 발행") == MessageBoxResult.No)
                            return;

                        MjLib.MsgBox.ShowExclamation("먼저 발행된 거래명세표는 반드시 폐기해주세요.");

                    }
                }
            }

            // The statement panel is found by a tag built from the mode, so sale and buy
            // statements are separate panels.
            string tag_name = "ReceiptManageUC_" + m_bizMode.ToString();
            MdiChildCommon win = ((MainWindow)System.Windows.Application.Current.MainWindow).GetPanelByTagName(tag_name);

            // closeOnPrint is true only when the form setting is the string "False". A missing
            // setting defaults to "True", which keeps the window open.
            bool closeOnPrint = m_cfgForm.GetValue("명세서발행창유지", "True") == "False";

            // An open statement panel is closed and replaced by a new one, so the new selection
            // and date range always take effect. The constructor call is the same in both
            // branches.
            if (win != null)
            {
                win.Close();
                var new_win = new ReceiptManageUC(m_bizMode, min_dealdate.ToString("yyyy-MM-dd"), sel_buycode, sel_buyname, sel_midx, isTaxed, false, closeOnPrint, max_dealdate.ToString("yyyy-MM-dd"), "", false);
                ((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(new_win);
            }
            else
            {
                var new_win = new ReceiptManageUC(m_bizMode, min_dealdate.ToString("yyyy-MM-dd"), sel_buycode, sel_buyname, sel_midx, isTaxed, false, closeOnPrint, max_dealdate.ToString("yyyy-MM-dd"), "", false);
                ((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(new_win);
            }
        }

        private void btnPrintTax_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (m_bizMode == BizMode.BUY && GVar.Auth.IsShowBuyPrice == false)
            {
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04218);
                return;
            }

            // The customer code and name are passed as they stand, including when they are empty.
            var sel_buyCode = fbCustomer.Code;

            var sel_buyName = fbCustomer.Text;

            int sel_midx = -1;

            int sel_taxno = 0;

            string min_dealdate = string.Empty;

            string max_dealdate = string.Empty;

            // With the date-condition setting on, the range is the whole month shown on btnDate.
            // Its content plus "-01" is parsed as the first day, and the end date is what
            // LastDayOfMonth returns for it.
            if (m_cfgForm.GetValue("일자조건대기건이동", "False") == "True")
            {
                min_dealdate = DateTime.Parse(btnDate.Content.ToString() + "-01").ToString("yyyy-MM-dd");

                max_dealdate = J3Main.Modules.DateTimeUtil.LastDayOfMonth(DateTime.Parse(btnDate.Content.ToString() + "-01")).ToString("yyyy-MM-dd");

                sel_midx = -1;

                DataRowView sel_dataRow = (DataRowView)dataGrid1.GetFocusedRow();

                if (sel_dataRow == null)
                {
                    sel_midx = -1;
                    sel_taxno = 0;
                }
                else
                {
                    sel_midx = (Int32)sel_dataRow["midx"];

                    // A null taxno becomes 0, which later means no invoice yet for this row.
                    sel_taxno = sel_dataRow["taxno"] == System.DBNull.Value ? 0 : (Int32) sel_dataRow["taxno"];
                }
            }
            else
            {
                // With nothing selected, the focused row is used only if it is a data row with a
                // midx. Otherwise sel_midx stays -1 and sel_taxno stays 0.
                if (dataGrid1.SelectedItems.Count == 0)
                {
                    var sel_row = (DataRowView)dataGrid1.GetFocusedRow();
                    if (sel_row != null && sel_row["midx"] != System.DBNull.Value)
                    {
                        DataRowView sel_dataRow = sel_row;

                        if (sel_dataRow == null)
                        {
                            sel_midx = -1;
                            sel_taxno = 0;
                        }
                        else
                        {
                            sel_midx = (Int32)sel_dataRow["midx"];

                            sel_taxno = sel_dataRow["taxno"] == System.DBNull.Value ? 0 : (Int32)sel_dataRow["taxno"];
                        }
                    }
                }
                else if (dataGrid1.SelectedItems.Count == 1)
                {
                    DataRowView sel_dataRow = null;

                    // Rows without a midx, such as summary rows, are skipped, and sel_dataRow
                    // stays null if no valid row is found.
                    foreach (DataRowView dataRow in dataGrid1.SelectedItems)
                    {
                        if (dataRow == null || dataRow["midx"] == System.DBNull.Value)
                            continue;

                        sel_dataRow = (DataRowView)dataRow;
                    }

                    if (sel_dataRow == null)
                    {
                        sel_midx = -1;
                        sel_taxno = 0;
                    }
                    else
                    {
                        sel_midx = (Int32)sel_dataRow["midx"];

                        sel_taxno = sel_dataRow["taxno"] == System.DBNull.Value ? 0 : (Int32)sel_dataRow["taxno"];
                    }
                }
                else if (dataGrid1.SelectedItems.Count > 1)
                {
                    // For several selected rows only the date range is gathered. sel_midx stays -1
                    // and sel_taxno stays 0, so the tax window gets the else-branch call with this
                    // range.
                    foreach (DataRowView dataRow in dataGrid1.SelectedItems)
                    {
                        if (dataRow == null || dataRow["midx"] == System.DBNull.Value)
                            continue;

                        // Every valid row is compared, so the earliest and latest dates are kept
                        // whatever the selection order.
                        string row_dealdate = Convert.ToDateTime(dataRow["dealdate"].ToString()).ToString("yyyy-MM-dd");
                        // "yyyy-MM-dd" strings sort in the same order as their dates, so an
                        // ordinal string compare is enough here.
                        if (min_dealdate == string.Empty || string.CompareOrdinal(row_dealdate, min_dealdate) < 0)
                        {
                            min_dealdate = row_dealdate;
                        }

                        if (max_dealdate == string.Empty || string.CompareOrdinal(row_dealdate, max_dealdate) > 0)
                        {
                            max_dealdate = row_dealdate;
                        }
                    }

                    if (min_dealdate != string.Empty && max_dealdate != string.Empty)
                    {
                        // With dashes removed, each date reads as an eight-digit yyyyMMdd number.
                        // The two are swapped if the start is later than the end.
                        if (Double.Parse(min_dealdate.Replace("-", "")) > Double.Parse(max_dealdate.Replace("-", "")))
                        {
                            string tmp = min_dealdate;
                            min_dealdate = max_dealdate;
                            max_dealdate = tmp;
                        }
                    }
                }
            }

            MdiChildCommon win = null;

            // Buy mode opens or updates the buy tax-invoice panel, and sale mode the sale one. In
            // both, an existing panel gets SetResult with true in the argument after the customer
            // name, and a newly made panel gets false there.
            if (m_bizMode == BizMode.BUY)
            {
                win = ((MainWindow)System.Windows.Application.Current.MainWindow).GetPanelByTagName("BuyTaxManageUC_");

                if (win != null)
                {
                    // In date-condition mode the panel gets no row (-1, -1), only the customer and
                    // the month range.
                    if (m_cfgForm.GetValue("일자조건대기건이동", "False") == "True")
                    {
                        ((BuyTaxManageUC)win).SetResult(-1, -1, false, sel_buyCode, sel_buyName, true, min_dealdate, max_dealdate, false);
                    }
                    else
                    {
                        // A row with an invoice number opens that invoice with its taxno, and the
                        // date range is blank. Otherwise the row's midx is passed twice, with the
                        // range gathered above.
                        if (sel_taxno > 0)
                        {
                            ((BuyTaxManageUC)win).SetResult(sel_midx, sel_taxno, true, sel_buyCode, sel_buyName, true, "", "", false);
                        }
                        else
                        {
                            ((BuyTaxManageUC)win).SetResult(sel_midx, sel_midx, false, sel_buyCode, sel_buyName, true, min_dealdate, max_dealdate, false);
                        }
                    }
                }
                else
                {
                    // The panel type is made by reflection from its full name. If the name does
                    // not resolve, Type.GetType returns null and CreateInstance throws. The panel
                    // is shown before SetResult is called on it.
                    var win_new = System.Activator.CreateInstance(System.Type.GetType("J3Main.BuyTaxManageUC")) as MdiChildCommon;
                    ((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(win_new);

                    if (m_cfgForm.GetValue("일자조건대기건이동", "False") == "True")
                    {
                        ((BuyTaxManageUC)win_new).SetResult(-1, -1, false, sel_buyCode, sel_buyName, false, min_dealdate, max_dealdate, false);
                    }
                    else
                    {
                        if (sel_taxno > 0)
                        {
                            ((BuyTaxManageUC)win_new).SetResult(sel_midx, sel_taxno, true, sel_buyCode, sel_buyName, false, "", "", false);
                        }
                        else
                        {
                            ((BuyTaxManageUC)win_new).SetResult(sel_midx, sel_midx, false, sel_buyCode, sel_buyName, false, min_dealdate, max_dealdate, false);
                        }
                    }
                }
            }
            else
            {
                // The sale branch uses the same rules as the buy branch. SaleTaxManageUC.SetResult
                // takes two more flags, passed as false and true in every call here.
                win = ((MainWindow)System.Windows.Application.Current.MainWindow).GetPanelByTagName("SaleTaxManageUC_");
                if (win != null)
                {
                    if (m_cfgForm.GetValue("일자조건대기건이동", "False") == "True")
                    {
                        ((SaleTaxManageUC)win).SetResult(-1, -1, false, false, true, sel_buyCode, sel_buyName, true, min_dealdate, max_dealdate);
                    }
                    else
                    {
                        if (sel_taxno > 0)
                        {
                            ((SaleTaxManageUC)win).SetResult(sel_midx, sel_taxno, true, false, true, sel_buyCode, sel_buyName, true, "", "");
                        }
                        else
                        {
                            ((SaleTaxManageUC)win).SetResult(sel_midx, sel_midx, false, false, true, sel_buyCode, sel_buyName, true, min_dealdate, max_dealdate);
                        }
                    }
                }
                else
                {
                    var win_new = System.Activator.CreateInstance(System.Type.GetType("J3Main.SaleTaxManageUC")) as MdiChildCommon;
                    ((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(win_new);

                    if (m_cfgForm.GetValue("일자조건대기건이동", "False") == "True")
                    {
                        ((SaleTaxManageUC)win_new).SetResult(-1, -1, false, false, true, sel_buyCode, sel_buyName, false, min_dealdate, max_dealdate);
                    }
                    else
                    {
                        if (sel_taxno > 0)
                        {
                            ((SaleTaxManageUC)win_new).SetResult(sel_midx, sel_taxno, true, false, true, sel_buyCode, sel_buyName, false, "", "");
                        }
                        else
                        {
                            ((SaleTaxManageUC)win_new).SetResult(sel_midx, sel_midx, false, false, true, sel_buyCode, sel_buyName, false, min_dealdate, max_dealdate);
                        }
                    }
                }
            }

        }

        private void btnSaleToAcnt_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            SaleFindWindow win;

            // With the office add-on on, the lookup is limited to the office in cmbOffice;
            // otherwise it gets -1.
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                win = new SaleFindWindow(m_bizMode, 0, SaleFindWindow.WinModeTypes.ACNT_MANAGE, (int)cmbOffice.SelectedValue);
            }
            else
            {
                win = new SaleFindWindow(m_bizMode, 0, SaleFindWindow.WinModeTypes.ACNT_MANAGE, -1);
            }

            win.Owner = this.Owner;
            // Data is reloaded and other screens are told only when the lookup dialog returns
            // true.
            if (win.ShowDialog() != true)
                return;

            // The sheet is rebuilt without forcing sums or keeping the selection. The sale entry
            // and account book screens are then sent a data-changed message.
            DoRefreshSheet(false, -1, false);
            SaleSaveUC.SendDataChangedMsg(m_bizMode, 1);
            AcntBookManageUC.SendDataChangedMsg(1);
        }

        private void btnCopyToOffie_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DataCopyToOffice();
        }

        private void btnCopy_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DataCopy();
        }

        private void btnExcel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1);
        }

        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            var win = new SaleManageOptionWindow(m_cfgForm, m_bizMode);
            win.Owner = this.Owner;
            if (win.ShowDialog() != true)
                return;

            // Form settings are applied again only after the options dialog is confirmed, since
            // m_cfgForm was handed to it for editing.
            InitFormConfig();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnMemo_Click(object sender, RoutedEventArgs e)
        {
            RefreshCustomerMemoWindow(true, fbCustomer.GetCodeToInt(0), fbCustomer.Text);
        }


        private void btnRefreshSum_Click(object sender, RoutedEventArgs e)
        {
            // The wait cursor is shown during the sum and balance reload and reset to the arrow
            // after it.
            this.Cursor = Cursors.Wait;
            RefreshSumGridAll(true);
            RefreshBalance();
            this.Cursor = Cursors.Arrow;
        }


        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is deleted when CustRefreshLock returns false.
            if (CustRefreshLock() == false)
                return;

            // 실제 삭제
            if (DeleteDetails() > 0)
            {
                MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_DEL_SUCC, this, false, 1000);

                SaleSaveUC.SendDataChangedMsg(m_bizMode, 1);
            }

            dataGrid1.View.Focus();
        }

        private void btnProdFilter_Click(object sender, RoutedEventArgs e)
        {
            // The product filter needs a chosen customer and at least one loaded row. Otherwise a
            // notice is shown and nothing changes.
            if (fbCustomer.Code == string.Empty || m_dtTableMain.Rows.Count == 0)
            {
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04222);
                return;
            }

            // The input box starts with the last saved filter text from the form settings.
            var filterName = MjWpfForms.InputBox.Show(this.Owner, J3Main.Properties.Resources.Str04221, m_cfgForm.GetValue("상품필터_TEXT", string.Empty), J3Main.Properties.Resources.Str00058); // 상품명을 입력하세요.
            if (string.IsNullOrWhiteSpace(filterName) == false)
            {
                // save
                m_cfgForm.SetValue("상품필터_TEXT", filterName);

                // Single quotes are doubled so the text stays inside the LIKE literal. For
                // example, O'Neil becomes '%O''Neil%'.
                dataGrid1.FilterString = "[pname] LIKE '%" + filterName.Replace("'", "''") + "%'";
                // A filter that hides every row is removed again after the notice. The typed text
                // stays saved as the next default.
                if (dataGrid1.VisibleRowCount == 0)
                {
                    MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04220 + " " + filterName); // 입력된 상품명에 대한 검색결과가 없습니다.
                    // restore
                    dataGrid1.FilterString = string.Empty;
                    return;
                }

                dataGrid1.ExpandAllGroups();
            }
            else
            {
                // An empty or whitespace-only entry clears the filter.
                dataGrid1.FilterString = string.Empty;
            }
        }

        void DoRefreshSheet(bool _isForceSum, int _midx = -1, bool _keepSelectedItems = false)
        {
            // The m_isAsked flags are reset on every reload, so any questions they track can be
            // asked again.
            Array.Clear(m_isAsked, 0, m_isAsked.Length);

            int[,] sel_seqs = null;
            // Selected keys are read before the table is cleared, because the grid rows are gone
            // afterwards.
            if (_keepSelectedItems)
            {
                sel_seqs = GetSelectedSeqs();
            }

            if (m_dtTableMain != null)
            {
                m_dtTableMain.Clear();
            }

            // 필터 해제(상품명 필터)
            dataGrid1.FilterString = string.Empty;

            this.Cursor = System.Windows.Input.Cursors.Wait;

            RefreshSheet(_midx);

            // 선택된 항목 되살림
            if (_keepSelectedItems && sel_seqs != null)
            {
                for (int i = 0; i < sel_seqs.GetLength(0); ++i)
                {
                    // Each saved pair is found by key in the reloaded table, so m_dtTableMain
                    // needs a two-column primary key in this order. Rows that no longer exist are
                    // skipped.
                    var foundRow = m_dtTableMain.Rows.Find(new Object[] { sel_seqs[i, 0], sel_seqs[i, 1] });
                    if (foundRow != null)
                    {
                        int idx = m_dtTableMain.Rows.IndexOf(foundRow);
                        if (idx >= 0)
                        {
                            // The table index is turned into a grid row handle, which follows
                            // sorting and grouping. Negative handles are not selected.
                            int rowhandle = dataGrid1.GetRowHandleByListIndex(idx);
                            if (rowhandle >= 0)
                            {
                                dataGrid1.SelectItem(rowhandle);
                            }
                        }
                    }
                }
            }

            // Sums are reloaded after the selection is restored, and _isForceSum is passed through
            // unchanged.
            RefreshSumGridAll(_isForceSum);
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }
    }
}

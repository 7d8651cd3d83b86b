/*
 * Button and menu click handlers for the sale or purchase slip entry screen, working on state
 * shared across the partial class: the master index, the detail DataTable m_dtTableDet shown in
 * dataGrid1, the customer picker fbCustomer, the trade date dtpTradeDate and m_bizMode. Most
 * handlers either open another MDI child screen in the main window and pass it the customer code,
 * name, date or master index, or edit detail rows after guard checks such as sort order,
 * CheckEditable and the web link check. The linked-window menu runs in three steps:
 * mnuLinkWin_Click stores the chosen item in m_LinkWinMenu, ShowLinkWindow opens the screen and
 * hooks ContentRendered, and LinkWin_ContentRendered reads m_LinkWinMenu to fill the new screen's
 * filters and then unhooks itself. Row edits that succeed reset m_InsertedSeq1 and m_InsertedSeq2
 * to 0, and some also call UpdateMaster("data_updated") when the relevant addon is on.
 */
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using J3Main.UserControls;
using DevExpress.Xpf.Editors;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Media;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace J3Main
{
    #region class SaleSaveUC => MdiChildCommon

    /// <summary>
    /// 매출장부등록폼2.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleSaveUC : MdiChildCommon
    {
        #region 연결지창 메뉴

        /// <summary>
        /// Deletes every detail line of the slip. DeleteDetail(true) returns a count, and a result
        /// of zero or less stops here with the screen unchanged.
        /// </summary>
        private void btnDelAll_Click(object sender, RoutedEventArgs e)
        {
            //웹링크 전용
            if (GVar.ConfigDB.AddonWeblink && !BeforeUpdateChk(m_dtRowMst))
            {
                // The web link check on the master row failed, so the slip is reloaded from
                // MasterIndex and nothing is deleted.
                RefreshDataTable(MasterIndex);
                return;
            }
            if (DeleteDetail(true) <= 0)
                return;

            // The slip counts as emptied only when one row or none is left. In that case a success
            // message floats for 1000 ms and DoNewSlip(false) starts a blank slip.
            if (m_dtTableDet.Rows.Count <= 1)
            { 
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1000);
                DoNewSlip(false);
            }
           
        }


        /// <summary>
        /// Opens the button's context menu as a drop-down under the button on a normal click. The
        /// menu is enabled and anchored to the button before IsOpen is set.
        /// </summary>
        private void btnLinkWin_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            btn.ContextMenu.IsEnabled = true;
            btn.ContextMenu.PlacementTarget = btn;
            btn.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            btn.ContextMenu.IsOpen = true;
        }

        /// <summary>
        /// 연결지창 서브메뉴
        /// </summary>
        private void mnuLinkWin_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon newUC = null;

            // The clicked item is kept in a field because LinkWin_ContentRendered runs later,
            // after rendering, and must still know which menu entry opened the screen.
            m_LinkWinMenu = (sender as MenuItem);
            if (m_LinkWinMenu == mnuLinkWin1 || m_LinkWinMenu == mnuLinkWin2)
            {
                // 거래처별거래현황보기
                newUC = new BuySaleTypeReportUC(m_bizMode);
                ShowLinkWindow(newUC);
            }
            else if (m_LinkWinMenu == mnuLinkWin3 || m_LinkWinMenu == mnuLinkWin4)
            {
                // With the AddonMarsaYn setting on, the ledger screen is scoped to the office
                // selected in cmbOffice. Otherwise -1 is passed in place of an office.
                if (GVar.ConfigDB.AddonMarsaYn)
                    newUC = new CustomerLedgerReportUC(m_bizMode, (int)cmbOffice.SelectedValue);
                else
                    newUC = new CustomerLedgerReportUC(m_bizMode, -1);
                ShowLinkWindow(newUC);
            }
            else if(m_LinkWinMenu == mnuLinkWin5)   //거래명세표통합출력
            {
                newUC = new BillPrintReportUC();
                ShowLinkWindow(newUC);
            }
        }

        /// <summary>
        /// Calls MdiChildClose and then MdiChildShow on the main window with the new screen.
        /// ContentRendered is hooked on the returned panel so the customer and date filters are set
        /// only after the screen has rendered.
        /// </summary>
        private void ShowLinkWindow(MdiChildCommon newUC)
        {
            MainWindow mw = (MainWindow)Application.Current.MainWindow;
            mw.MdiChildClose(newUC);
            var panel = mw.MdiChildShow(newUC, true, true);
            panel.ContentRendered += LinkWin_ContentRendered;
        }

        /// <summary>
        /// Fills the linked screen from this slip. Entries 1 and 2 set the customer on the trading
        /// report, and entry 2 also sets cmbReturn to index 2. Entries 3 and 4 set the customer on
        /// the ledger, and entry 4 narrows its date range to the single trade date. Entry 5 sets
        /// the customer on the bill print screen.
        /// </summary>
        private void LinkWin_ContentRendered(object sender, EventArgs e)
        {
            MdiChildCommon newUC = (sender as MdiChildCommon);
            // Returning here skips the unhook at the end. The handler stays attached and runs
            // again on a later render.
            if (!newUC.IsVisible)
                return;


            if (m_LinkWinMenu == mnuLinkWin1 || m_LinkWinMenu == mnuLinkWin2)
            {
                BuySaleTypeReportUC buySaleTypeReportUC = (newUC as BuySaleTypeReportUC);
                buySaleTypeReportUC.fbCustomers.SetTextCode(fbCustomer.Code, fbCustomer.Text);
                if (m_LinkWinMenu == mnuLinkWin2)
                    buySaleTypeReportUC.cmbReturn.SelectedIndex = 2;
            }
            else if (m_LinkWinMenu == mnuLinkWin3 || m_LinkWinMenu == mnuLinkWin4)
            {
                CustomerLedgerReportUC customerLedgerReportUC = (newUC as CustomerLedgerReportUC);
                if (m_LinkWinMenu == mnuLinkWin4)
                {
                    customerLedgerReportUC.dtpDate.SelectedDate1 = dtpTradeDate.DateTime;
                    customerLedgerReportUC.dtpDate.SelectedDate2 = dtpTradeDate.DateTime;
                }
                customerLedgerReportUC.fbCustomersBuy.SetTextCode(fbCustomer.Code, fbCustomer.Text);
                // The query is clicked automatically only when a customer is chosen, so an empty
                // picker leaves the ledger waiting for the user.
                if (fbCustomer.Code != string.Empty)
                    customerLedgerReportUC.btnQuery.PerformClick();
            }
            else if(m_LinkWinMenu == mnuLinkWin5)
            {
                BillPrintReportUC billPrintReportUC = (newUC as BillPrintReportUC);
                billPrintReportUC.fbCustomer.SetTextCode(fbCustomer.Code, fbCustomer.Text);
                // As with the ledger, the bill print query runs automatically only when a customer
                // code is present.
                if (fbCustomer.Code != string.Empty)
                    billPrintReportUC.btnQuery.PerformClick();
            }
            

            // Unhooks after the first visible render so later re-renders don't overwrite filters
            // the user has changed on that screen.
            newUC.ContentRendered -= LinkWin_ContentRendered;
        }

        #endregion


        /// <summary>
        /// Deletes the selected detail lines after the CustRefreshLock guard and, with AddonWeblink
        /// on, the web link check. On a positive count it marks a saved master as updated,
        /// refreshes BL stock when that addon column is shown, reopens the editor on the first tab
        /// column and clears the deal list number.
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            if (!CustRefreshLock()) return;

            //웹링크 전용
            if (GVar.ConfigDB.AddonWeblink && !BeforeUpdateChk(m_dtRowMst))
            {
                RefreshDataTable(MasterIndex);
                return;
            }

            int cnt = DeleteDetail(false);
            if (cnt > 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1000);
                // A new, unsaved master has no stored record to flag, so UpdateMaster runs only
                // for a master that already exists.
                if (!m_isNewMaster)
                    UpdateMaster("data_updated");

                // BL stock is recalculated only when the AddonCp2201Yn setting is on and the
                // col_blqty column is visible, since the deleted quantities change it.
                if (GVar.ConfigDB.AddonCp2201Yn && col_blqty.Visible == true)
                    RefreshSheetBLStock_Cp2201();

                // 포커스, 에디트모드 시작
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Action(() =>
                {
                    GridColumn fstCol = dataGrid1.GetFirstTabColumn(IsTabStopColumn);
                    if (fstCol != null)
                    {
                        dataGrid1.CurrentColumn = fstCol;
                        tableView1.ShowEditor();
                    }
                }));
                ClearDealListNo();
            }

            // Runs whether or not anything was deleted, so keyboard focus always returns to the
            // grid.
            dataGrid1.View.Focus();
        }

        /// <summary>
        /// 입금버튼 클릭 이벤트 때 새로 추가할 레코드 속성을 셋팅한다.
        /// </summary>
        private void btnPay_Click(object sender, RoutedEventArgs e)
        {
            // The office for the new payment starts as the logged-in user's office. With
            // AddonCustShare on, a customer whose custshare flag is false switches it to that
            // customer's ocode. AddonMarsaYn is checked last, so its cmbOffice value overrides
            // both.
            int office = GVar.LoginUser.OfficeCode;
            if (GVar.ConfigDB.AddonCustShare && m_dtRowCust != null && (bool)m_dtRowCust["custshare"] == false)
                office = (int)m_dtRowCust["ocode"];
            if (GVar.ConfigDB.AddonMarsaYn)
            // 마사지 쇼핑몰 전용 "지사" 콤보박스 선택값을 사용한다.
                office = (int)cmbOffice.SelectedValue;

            // The PC-level setting, defaulting to "False", chooses a modeless payment window,
            // which is not awaited. Otherwise a modal dialog is used and the slip is refreshed
            // after it.
            if (GVar.ConfigPC.GetValue("입금모달리스", "False") == "True")
            {
                // A modeless payment window that is already open is closed, and the lookup is
                // repeated. Only if a window is still found afterwards does the handler give up
                // without opening a new one.
                Window exist = ControlsUtil.GetExistWindow(typeof(CallaVel.RecvPaySaveWindow_modeless));
                if (exist != null)
                {
                    // 열려있는 상태에서 버튼 두번 누르면 새거래처로 바꾸어줌
                    exist.Close();
                    exist = ControlsUtil.GetExistWindow(typeof(CallaVel.RecvPaySaveWindow_modeless));
                }
                if (exist != null)
                    return;

                var winPay = new CallaVel.RecvPaySaveWindow_modeless(SaveMode.ADDNEW, m_bizMode, office);
                winPay.Owner = this.Owner;
                winPay.IsShowContinue = false;
                winPay.m_bDealdateParam = dtpTradeDate.DateTime;
                // The SALE and BUY branches set the same fields the same way. With no master
                // (MasterIndex -1), m_bSaleYn is false and m_SaleBuyCode is the customer code, or
                // -1 when no customer is picked. For example, customer "1024" gives 1024. With a
                // master, m_bSaleYn is true and m_SaleBuyCode is the master index.
                if (m_bizMode == BizMode.SALE) // 매출
                {
                    if (MasterIndex == -1)  // 매출일지 마스터에 작업중이 아닐 때
                    {
                        winPay.m_bSaleYn = false;

                        if (fbCustomer.Code != "")
                        {
                            winPay.m_SaleBuyCode = int.Parse(fbCustomer.Code);
                            //프로젝트관리
                            if (GVar.ConfigDB.AddonProjectManage)
                            {
                                if (fbProject.Code != "")
                                    winPay.m_ProjectCode = int.Parse(fbProject.Code);
                                else
                                    winPay.m_ProjectCode = -1;
                            }
                        }
                        else
                            winPay.m_SaleBuyCode = -1;
                    }
                    else
                    {
                        winPay.m_bSaleYn = true;
                        winPay.m_SaleBuyCode = MasterIndex;  // 매출마스터 번호
                        //프로젝트관리
                        if (GVar.ConfigDB.AddonProjectManage)
                        {
                            if (fbProject.Code != "")
                                winPay.m_ProjectCode = int.Parse(fbProject.Code);
                            else
                                winPay.m_ProjectCode = -1;
                        }
                    }
                }
                else    // 매입
                {
                    if (MasterIndex == -1)  // 매출일지 마스터에 작업중이 아닐 때
                    {
                        winPay.m_bSaleYn = false;

                        if (fbCustomer.Code != "")
                        {
                            winPay.m_SaleBuyCode = int.Parse(fbCustomer.Code);
                            //프로젝트관리
                            if (GVar.ConfigDB.AddonProjectManage)
                            {
                                if (fbProject.Code != "")
                                    winPay.m_ProjectCode = int.Parse(fbProject.Code);
                                else
                                    winPay.m_ProjectCode = -1;
                            }
                        }
                        else
                            winPay.m_SaleBuyCode = -1;
                    }
                    else
                    {
                        winPay.m_bSaleYn = true;
                        winPay.m_SaleBuyCode = MasterIndex;  // 매출마스터 번호
                        //프로젝트관리
                        if (GVar.ConfigDB.AddonProjectManage)
                        {
                            if (fbProject.Code != "")
                                winPay.m_ProjectCode = int.Parse(fbProject.Code);
                            else
                                winPay.m_ProjectCode = -1;
                        }
                    }
                }
                // Show returns at once, so this path does no refresh and sends no change message.
                // The modal branch below does both after a confirmed dialog.
                winPay.Show();

            }
            else
            {
                var winPay = new RecvPaySaveWindow(SaveMode.ADDNEW, m_bizMode, office);
                winPay.Owner = this.Owner;
                winPay.IsShowContinue = false;
                winPay.m_bDealdateParam = dtpTradeDate.DateTime;

                if (m_bizMode == BizMode.SALE) // 매출
                {
                    if (MasterIndex == -1)  // 매출일지 마스터에 작업중이 아닐 때
                    {
                        winPay.m_bSaleYn = false;

                        if (fbCustomer.Code != "")
                        {
                            winPay.m_SaleBuyCode = int.Parse(fbCustomer.Code);
                            //프로젝트관리
                            if (GVar.ConfigDB.AddonProjectManage)
                            {
                                if (fbProject.Code != "")
                                    winPay.m_ProjectCode = int.Parse(fbProject.Code);
                                else
                                    winPay.m_ProjectCode = -1;
                            }
                        }
                        else
                            winPay.m_SaleBuyCode = -1;
                    }
                    else
                    {
                        winPay.m_bSaleYn = true;
                        winPay.m_SaleBuyCode = MasterIndex;  // 매출마스터 번호
                        //프로젝트관리
                        if (GVar.ConfigDB.AddonProjectManage)
                        {
                            if (fbProject.Code != "")
                                winPay.m_ProjectCode = int.Parse(fbProject.Code);
                            else
                                winPay.m_ProjectCode = -1;
                        }
                    }
                }
                else    // 매입
                {
                    if (MasterIndex == -1)  // 매출일지 마스터에 작업중이 아닐 때
                    {
                        winPay.m_bSaleYn = false;

                        if (fbCustomer.Code != "")
                        {
                            winPay.m_SaleBuyCode = int.Parse(fbCustomer.Code);
                            //프로젝트관리
                            if (GVar.ConfigDB.AddonProjectManage)
                            {
                                if (fbProject.Code != "")
                                    winPay.m_ProjectCode = int.Parse(fbProject.Code);
                                else
                                    winPay.m_ProjectCode = -1;
                            }
                        }
                        else
                            winPay.m_SaleBuyCode = -1;
                    }
                    else
                    {
                        winPay.m_bSaleYn = true;
                        winPay.m_SaleBuyCode = MasterIndex;  // 매출마스터 번호
                        //프로젝트관리
                        if (GVar.ConfigDB.AddonProjectManage)
                        {
                            if (fbProject.Code != "")
                                winPay.m_ProjectCode = int.Parse(fbProject.Code);
                            else
                                winPay.m_ProjectCode = -1;
                        }
                    }
                }
                // Follow-up work runs only when the dialog returns true. It optionally publishes
                // an internal receipt per the form setting, reloads the slip and notifies the
                // management screens.
                if (winPay.ShowDialog() == true)
                {
                    // 입금등록시 내부발행
                    if (m_cfgForm.GetValue("입금등록시내부발행", false.ToString()) == "True")
                    {
                        ReceiptPublish((int)MasterIndex);
                    }

                    RefreshDataTable(MasterIndex);
                    SaleManageUC.SendDataChangedMsg(m_bizMode, 1); //1: 입금액 변경
                }
            }
        }

        // 발주서 작성
        private void btnOrder_Click(object sender, RoutedEventArgs e)
        {
            // MdiChildShow may return an already open order screen instead of newUC. A null result
            // means nothing could be shown.
            MdiChildCommon newUC = new SaleOrderSaveUC(m_bizMode);
            SaleOrderSaveUC f = (((MainWindow)Application.Current.MainWindow).MdiChildShow(newUC, false, true)) as SaleOrderSaveUC;
            if (f == null)
                return;

            // A freshly created screen receives the customer through SetArgs as "custcode" and
            // "custname". An existing screen is told to start a new order for this customer
            // instead.
            if (f == newUC)    // 최초생성
            {
                Dictionary<string, object> dictArgs = new Dictionary<string, object>();
                dictArgs.Add("custcode", fbCustomer.GetCodeToInt(0));
                dictArgs.Add("custname", fbCustomer.Text);
                f.SetArgs(dictArgs);
            }
            else
                f.DoNewSlip(fbCustomer.GetCodeToInt(0), fbCustomer.Text);
        }

        /// <summary>
        /// 거래명세표 출력 버튼 클릭 이벤트
        /// 출력전 영수회, 거래명세표 선택팝업을 띄움
        /// 팝업창에서 거래명세표 선택시 거래명세표 폼 띄우고 인쇄미리보기 보여줌(명세표 인쇄)
        /// 팝업창에서 영수증 선택시 거래명세표 폼에서 영수증양식 선택후 출력
        /// </summary>
        private void btnPrintDeal_Click(object sender, RoutedEventArgs e)
        {
            // Users without the past-day permission can't print statements for a slip whose trade
            // date GMod.GetPastDayYN reports as past.
            if (!GVar.Auth.GetValue("ReceiptManageUC_PastDay_SALE", AuthorityType.VIEW_OR_USE, false) && GMod.GetPastDayYN(dtpTradeDate.DateTime))
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str04217);
                return;
            }

            string dealdate = dtpTradeDate.DateText;


            if (m_bizMode == BizMode.BUY)
            {
                // In purchase mode, printing is refused if any line with a positive seq has a
                // quantity of zero or more, so only slips whose lines all have negative quantities
                // reach the print form.
                foreach (DataRow dr1 in m_dtTableDet.Rows)
                {
                    if (GMod.ConvertToInt(dr1["seq"]) > 0 && GMod.ConvertToDouble(dr1["qty"]) >= 0)
                    {
                        MjLib.MsgBox.ShowInformation(Properties.Resources.Str04325);
                        return;
                    }
                }
            }

            // The master number shown in txtMidx is parsed. An empty box leaves -1, which is
            // passed as "no slip".
            int midx = -1;
            if (string.IsNullOrEmpty(txtMidx.Text) == false)
                midx = int.Parse(txtMidx.Text);

            string custcode = fbCustomer.Code;
            string custname = fbCustomer.Text;

            // The tag is built from the enum name, for example "ReceiptManageUC_SALE", and is used
            // to find an already open statement screen.
            string tagName = "ReceiptManageUC_" + m_bizMode.ToString();
            var panel = (((MainWindow)Application.Current.MainWindow).GetPanelByTagName(tagName, true));
            // Read from the first master row with bool.Parse, so the text must be "True" or
            // "False". It is passed on as b_showingWindowCreate.
            bool b_showingWindowCreate = bool.Parse(m_dtTableMst.Rows[0]["receipt_yn"].ToString());

            //특정 사용자는 재발행시 확인 (실수 방지)
            if (m_bizMode == BizMode.SALE)
            {
                // For two specific database accounts only, reprinting a selected line whose
                // receipt_print_cnt is not "0" asks for confirmation. No cancels the print, and
                // Yes shows a reminder before printing goes on.
                if (GVar.Db.DbUser == "pelreria" || GVar.Db.DbUser == "bratatra")
                {
                    DataRowView drv1 = dataGrid1.SelectedItem as DataRowView;
                    if (drv1 != null && drv1["receipt_print_cnt"].ToString() != "0")
                    {
                        if (MjLib.MsgBox.ShowYesNo("이미 발행된 거래명세표가 있습니다. \n그래도 다시 발행하시겠습니까? \n인쇄횟수: " + drv1["receipt_print_cnt"].ToString() + "회", "명세표 발행") == MessageBoxResult.No)
                        {
                            return;
                        }
                        else
                            MjLib.MsgBox.ShowExclamation("먼저 발행된 거래명세표는 반드시 폐기해주세요.");

                    }
                }

            }

            bool closeAfterPrint = false;
            // The "명세서발행창유지" setting defaults to true. When it is false, the statement screen is
            // told to close itself after printing.
            if (bool.Parse(m_cfgForm.GetValue("명세서발행창유지", true.ToString())) == false)
                closeAfterPrint = true;

            // An open statement screen is closed first. Both branches then create a fresh
            // ReceiptManageUC with the current date, customer and master arguments.
            if (panel != null)
            {
                panel.Close();
                ReceiptManageUC newUC = new ReceiptManageUC(m_bizMode, dealdate, custcode, custname, midx, b_showingWindowCreate, false, closeAfterPrint, "", "", false, true);
                (((MainWindow)Application.Current.MainWindow)).MdiChildShow(newUC);
            }
            else
            {
                ReceiptManageUC newUC = new ReceiptManageUC(m_bizMode, dealdate, custcode, custname, midx, b_showingWindowCreate, false, closeAfterPrint, "", "", false, true);
                (((MainWindow)Application.Current.MainWindow)).MdiChildShow(newUC);
            }



        }

        /// <summary>
        /// 세금게산서 출력
        /// </summary>
        private void btnPrintTax_Click(object sender, RoutedEventArgs e)
        {
            // In purchase mode, printing a tax invoice is refused when the user may not see buy
            // prices.
            if (m_bizMode == BizMode.BUY && !GVar.Auth.IsShowBuyPrice)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04218);
                return;
            }

            MainWindow mw = (MainWindow)Application.Current.MainWindow;
            string custcode = fbCustomer.Code;
            string custname = fbCustomer.Text;

            MdiChildCommon panel = null;
            // A slip with no tax invoice yet opens the tax screen for the whole slip. An issued
            // one first looks up the invoice of the focused line.
            if (m_taxIssuedType == TaxIssuedType.NONE) //미발행
            {
                // Each tax branch reuses an open tax screen found by tag and passes true as the
                // last SetResult argument. Otherwise it creates the screen by type name through
                // its parameterless constructor, shows it, and then calls SetResult with false.
                if (m_bizMode == BizMode.SALE)
                {
                    panel = mw.GetPanelByTagName("SaleTaxManageUC_", true);
                    if (panel != null)
                        (panel as SaleTaxManageUC).SetResult(MasterIndex, MasterIndex, false, false, true, custcode, custname, true);
                    else
                    {
                        panel = Activator.CreateInstance(Type.GetType("J3Main.SaleTaxManageUC")) as MdiChildCommon;
                        mw.MdiChildShow(panel);
                        (panel as SaleTaxManageUC).SetResult(MasterIndex, MasterIndex, false, false, true, custcode, custname, false);
                    }
                }
                else
                {
                    panel = mw.GetPanelByTagName("BuyTaxManageUC_", true);
                    if (panel != null)
                        (panel as BuyTaxManageUC).SetResult(MasterIndex, MasterIndex, false, custcode, custname, true);
                    else
                    {
                        panel = Activator.CreateInstance(Type.GetType("J3Main.BuyTaxManageUC")) as MdiChildCommon;
                        mw.MdiChildShow(panel);
                        (panel as BuyTaxManageUC).SetResult(MasterIndex, MasterIndex, false, custcode, custname, false);
                    }
                }
            }
            else //발행
            {
                // The focused grid row is mapped to its index in the DataTable. If that is the
                // last row and more than one row exists, it steps back one. For example, with 5
                // rows and index 4 focused, row 3 is used, so the trailing row is never read.
                int rowhandle = dataGrid1.GetListIndexByRowHandle(((TableView)dataGrid1.View).FocusedRowHandle);
                if (rowhandle == m_dtTableDet.Rows.Count - 1 && m_dtTableDet.Rows.Count > 1) rowhandle--;

                DataRow drDet = m_dtTableDet.Rows[rowhandle];
                // A line with a null taxno counts as 0, which means "no invoice number".
                int taxno = drDet["taxno"] == DBNull.Value ? 0 : (int)drDet["taxno"];
                string sql_w_tax = string.Empty;
                // Looks up the highest receive nidx tied to this invoice number, and ifnull yields
                // 0 when there is none. With taxno 0 the query still runs and matches receive rows
                // whose taxno is 0.
                sql_w_tax = @"select ifnull(max(nidx),0) from receive as a where a.taxno = " + taxno;
                int inidx = 0;
                inidx = int.Parse(GVar.Db.ExecuteScalar(sql_w_tax));

                if (m_bizMode == BizMode.SALE)
                {
                    // A positive nidx means the invoice is recorded on the receive side, so the
                    // receive tax screen opens on that record and invoice number.
                    if (inidx > 0) //세금계산서 있음.
                    {
                        panel = mw.GetPanelByTagName("ReceiveTaxManageUC_", true);
                        if (panel != null)
                            (panel as ReceiveTaxManageUC).SetResult(inidx, taxno, true, custcode, custname, true);
                        else
                        {
                            panel = Activator.CreateInstance(Type.GetType("J3Main.ReceiveTaxManageUC")) as MdiChildCommon;
                            mw.MdiChildShow(panel);
                            (panel as ReceiveTaxManageUC).SetResult(inidx, taxno, true, custcode, custname, false);
                        }
                    }
                    else //세금계산서 없음
                    {
                        panel = mw.GetPanelByTagName("SaleTaxManageUC_", true);
                        if (panel != null)
                        {
                            // A line with an invoice number opens that invoice (flag true).
                            // Without one, the screen opens on the master index as for an unissued
                            // slip (flag false).
                            if (taxno != 0)
                                (panel as SaleTaxManageUC).SetResult(MasterIndex, taxno, true, false, true, custcode, custname, true);
                            else
                                (panel as SaleTaxManageUC).SetResult(MasterIndex, MasterIndex, false, false, true, custcode, custname, true);
                        }
                        else
                        {
                            panel = Activator.CreateInstance(Type.GetType("J3Main.SaleTaxManageUC")) as MdiChildCommon;
                            mw.MdiChildShow(panel);
                            if (taxno != 0)
                                (panel as SaleTaxManageUC).SetResult(MasterIndex, taxno, true, false, true, custcode, custname, false);
                            else
                                (panel as SaleTaxManageUC).SetResult(MasterIndex, MasterIndex, false, false, true, custcode, custname, false);
                        }
                    }
                }
                else
                {
                    panel = mw.GetPanelByTagName("BuyTaxManageUC_", true);
                    if (panel != null)
                    {
                        // The purchase branch works like the sale branch, minus the receive
                        // lookup: taxno opens the invoice, and 0 falls back to the master index.
                        if (taxno != 0)
                            (panel as BuyTaxManageUC).SetResult(MasterIndex, taxno, true, custcode, custname, true);
                        else
                            (panel as BuyTaxManageUC).SetResult(MasterIndex, MasterIndex, false, custcode, custname, true);
                    }
                    else
                    {
                        panel = Activator.CreateInstance(Type.GetType("J3Main.BuyTaxManageUC")) as MdiChildCommon;
                        mw.MdiChildShow(panel);
                        if (taxno != 0)
                            (panel as BuyTaxManageUC).SetResult(MasterIndex, taxno, true, custcode, custname, false);
                        else
                            (panel as BuyTaxManageUC).SetResult(MasterIndex, MasterIndex, false, custcode, custname, false);
                    }
                }
            }
        }
        
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Hands the whole grid, as currently shown, to the shared Excel export helper.
            GMod.ExportToExcel((dataGrid1));
        }



        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            // Opens the option dialog for this form's settings. When the "수동원가변경" database setting
            // is true, the visible buyprice and cost_self columns are added as cursor-move
            // choices.
            Window w = new SaleSaveOptionWindow(m_cfgForm, m_bizMode);
            w.Owner = this.Owner;
            if (bool.Parse(GVar.ConfigDB.GetValue("수동원가변경", GVar.IsDefaultCostSelfValue.ToString())))
            {
                List<string> lstCols = new List<string>();
                if (col_buyprice.Visible)
                    lstCols.Add("buyprice");
                if (col_cost_self.Visible)
                    lstCols.Add("cost_self");

                if (lstCols.Count > 0)
                    ((SaleSaveOptionWindow)w).SetAddCursorMoveSettingColumn(lstCols.ToArray());
            }
            // Settings are reloaded through InitFormConfig only when the dialog is confirmed.
            // Cancelling leaves the form as it was.
            if (w.ShowDialog() != true) return;

            InitFormConfig();
        }

        /// <summary>
        /// Opens the sale/purchase management screen for the current customer. An open one, tagged
        /// for example "SaleManageUC_SALE", is kept when no customer is picked (code 0) or when it
        /// already shows the same customer. Otherwise it is closed and reopened with the new
        /// customer. When none is open, it opens even with code 0.
        /// </summary>
        private void btnManageWin_Click(object sender, RoutedEventArgs e)
        {
            MainWindow mw = (MainWindow)Application.Current.MainWindow;
            string tag = string.Format("{0}_{1}", typeof(SaleManageUC).Name, m_bizMode.ToString());
            SaleManageUC newUC = mw.GetPanelByTagName(tag, true) as SaleManageUC;
            if (newUC != null)
            {
                if (fbCustomer.GetCodeToInt(0) == 0)
                    return;
                if (newUC.fbCustomer.GetCodeToInt(0) == fbCustomer.GetCodeToInt(0))
                    return;

                mw.MdiChildClose(newUC);
            }

            var param = new SaleManageUC.Params();
            param.CustomerCode = fbCustomer.GetCodeToInt(0);
            param.CustomerName = fbCustomer.Text;

            newUC = new SaleManageUC(m_bizMode, param);
            mw.MdiChildShow(newUC);
        }

        // 전표복사/지사전표 복사.
        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            // One handler serves both copy buttons. Comparing button names decides between copying
            // the slip and copying it to another office.
            var btn = sender as Button;
            if (btn == null)
                return;

            if (btn.Name == btnCopy.Name)
                DataCopy();
            else
                DataCopyToOffice();
        }


        private void btnCalcProfit_Click(object sender, RoutedEventArgs e)
        {
            // After the profit calculator closes, the sheet is refreshed only when the table has
            // more than one row, so an empty slip is left alone.
            var w = new ProfitCalcWindow();
            w.Owner = Window.GetWindow(this);
            w.ShowDialog();
            // 다시 SHEET REFRESH
            if(m_dtTableDet != null && m_dtTableDet.Rows.Count > 1)
                RefreshSheet();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 거래처 비고 메모장 버튼 클릭 이벤트
        /// </summary>
        private void btnMemo_Click(object sender, RoutedEventArgs e)
        {
            // Passes true with the customer's int code (0 when none) and name to
            // RefreshCustomerMemoWindow.
            RefreshCustomerMemoWindow(true, fbCustomer.GetCodeToInt(0), fbCustomer.Text);
        }

        private void btnReceiptTime_Click(object sender, RoutedEventArgs e)
        {
            // The receipt time is already in the button's tooltip, and clicking shows that same
            // text in an information box.
            MsgBox.ShowInformation(btnReceiptTime.ToolTip.ToString());
        }

        private void btnToday_Click(object sender, RoutedEventArgs e)
        {
            if (dtpTradeDate.DateTime.ToString() == DateTime.Today.ToString("yyyy-MM"))
                return;

            // DateTime.Today carries midnight as its time, so the trade date is set to the start
            // of today.
            dtpTradeDate.DateTime = DateTime.Today;
        }

        private void btnTomorrow_Click(object sender, RoutedEventArgs e)
        {
            if (dtpTradeDate.DateTime.ToString() == DateTime.Today.AddDays(1).ToString("yyyy-MM"))
                return;

            // Same as the today button, one day later.
            dtpTradeDate.DateTime = DateTime.Today.AddDays(1);
        }

        private void btnRowInsert_Click(object sender, RoutedEventArgs e)
        {
            // Inserting is blocked unless cmbSort is at index 0, the unsorted order. A sorted view
            // would put the new row in the wrong slip position.
            if (cmbSort.SelectedIndex != 0)
            {
                MsgBox.ShowInformation(string.Format(Properties.Resources.Str07021, Properties.Resources.Str00105, Properties.Resources.Str00052));  // "정렬중에는 {0}할수 없습니다.\n{1} => {2}"
                cmbSort.Focus();
                return;
            }

            if (!CheckEditable(0, true))
                return;

            // InsertEmptyRow adds the row to both the table and the grid. On success the
            // inserted-sequence markers reset to 0.
            if (m_dbDet.InsertEmptyRow(m_dtTableDet, dataGrid1, AddNewRow, IsTabStopColumn))
            {
                m_InsertedSeq1 = 0;
                m_InsertedSeq2 = 0;
            }
        }

        /// <summary>
        /// 시트에서 선택된 행을 위로 올려줌
        /// </summary>
        private void btnRowUp_Click(object sender, RoutedEventArgs e)
        {
            if (cmbSort.SelectedIndex != 0)
            {
                MsgBox.ShowInformation(string.Format(Properties.Resources.Str07021, Properties.Resources.Str00105, Properties.Resources.Str00054));  // "정렬중에는 {0}할수 없습니다.\n{1} => {2}"
                cmbSort.Focus();
                return;
            }

            if (!CheckEditable(0, true))
                return;

            // Moving works in two steps. IsValidMoveRows checks the selection and returns the
            // target index through out. MoveRows then performs the move to that index.
            int tgtIndex;
            var dir = TableBase.MoveRowDirection.UP;
            if (m_dbDet.IsValidMoveRows(m_dtTableDet, dataGrid1, dir, out tgtIndex))
            {
                if (m_dbDet.MoveRows(m_dtTableDet, dataGrid1, dir, tgtIndex))
                {
                    m_InsertedSeq1 = 0;
                    m_InsertedSeq2 = 0;


                    // With AddonWeblink on, a reorder also marks the master as updated through
                    // UpdateMaster.
                    if (GVar.ConfigDB.AddonWeblink)
                        UpdateMaster("data_updated");
                }
            }
        }

        /// <summary>
        /// 시트에서 선택된 행을 밑으로 내려줌
        /// </summary>
        private void btnRowDown_Click(object sender, RoutedEventArgs e)
        {
            if (cmbSort.SelectedIndex != 0)
            {
                MsgBox.ShowInformation(string.Format(Properties.Resources.Str07021, Properties.Resources.Str00105, Properties.Resources.Str00052));
                cmbSort.Focus();
                return;
            }

            if (!CheckEditable(0, true))
                return;

            int tgtIndex;
            var dir = TableBase.MoveRowDirection.DOWN;
            if (m_dbDet.IsValidMoveRows(m_dtTableDet, dataGrid1, dir, out tgtIndex))
            {
                // The same two-step move as for up, in the DOWN direction, with the same marker
                // reset and web link update.
                if (m_dbDet.MoveRows(m_dtTableDet, dataGrid1, dir, tgtIndex))
                {
                    m_InsertedSeq1 = 0;
                    m_InsertedSeq2 = 0;

                    if (GVar.ConfigDB.AddonWeblink)
                        UpdateMaster("data_updated");
                }
            }
        }

        /// <summary>
        /// 시트에서 선택된 행을 원하는 위치에 이동시킴(재배열)
        /// </summary>
        private void btnRowMove_Click(object sender, RoutedEventArgs e)
        {
            if (cmbSort.SelectedIndex != 0)
            {
                MsgBox.ShowInformation(string.Format(Properties.Resources.Str07021, Properties.Resources.Str00105, Properties.Resources.Str00052));
                cmbSort.Focus();
                return;
            }

            if (!CheckEditable(0, true))
                return;

            int tgtIndex;
            // DIRECT moves the selection to a target index chosen by IsValidMoveRows rather than
            // one step up or down.
            var dir = TableBase.MoveRowDirection.DIRECT;
            if (m_dbDet.IsValidMoveRows(m_dtTableDet, dataGrid1, dir, out tgtIndex))
            {
                if (m_dbDet.MoveRows(m_dtTableDet, dataGrid1, dir, tgtIndex))
                {
                    m_InsertedSeq1 = 0;
                    m_InsertedSeq2 = 0;

                    if (GVar.ConfigDB.AddonWeblink)
                        UpdateMaster("data_updated");
                }
            }
        }

        private void btnMultiEdit_Click(object sender, RoutedEventArgs e)
        {
            // Delegates to MutilEdit for bulk editing of the selected lines.
            MutilEdit();
        }

        private void btnDateChange_Click(object sender, RoutedEventArgs e)
        {
            // Delegates to DetailsDateChange to change the date of the selected lines.
            DetailsDateChange();
        }

        private void btnCustChange_Click(object sender, RoutedEventArgs e)
        {
            // When the customer change reports false, the grid selection is cleared.
            if (!DetailsCutomerChange())
            {
                dataGrid1.UnselectAll();
                return;
            }
        }

        private void btnProdFilter_Click(object sender, RoutedEventArgs e)
        {
            // Filtering needs a saved master and more than one detail row. Otherwise a message is
            // shown and nothing is filtered.
            if (MasterIndex == -1 || m_dtTableDet.Rows.Count <= 1)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04326);
                return;
            }
            string newStr = null;
            // The prompt is prefilled with the last saved filter text. Blank or whitespace input
            // clears the grid filter.
            if (string.IsNullOrWhiteSpace(newStr = InputBox.Show(Owner, Properties.Resources.Str04221, m_cfgForm.GetValue("상품필터_TEXT", string.Empty), Properties.Resources.Str00058)))
                dataGrid1.FilterString = string.Empty;
            else
            {
                m_cfgForm.SetValue("상품필터_TEXT", newStr);
                // Single quotes are doubled for the filter expression. For example, O'Neil becomes
                // [pname] LIKE '%O''Neil%'.
                dataGrid1.FilterString = "[pname] LIKE '%" + newStr.Replace("'", "''") + "%'";
                // When no rows match, a message names the text and the filter is removed. The text
                // stays saved for the next prompt.
                if (dataGrid1.VisibleRowCount == 0)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04220 + " " + newStr);
                    dataGrid1.FilterString = string.Empty;
                }
            }
        }
    }
    #endregion
}

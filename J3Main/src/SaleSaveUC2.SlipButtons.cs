/*
 * Handles the toolbar buttons of the sale and buy slip entry screen: starting a new slip,
 * searching slips, opening linked report screens, deleting selected slips, registering a payment,
 * opening an order screen, and issuing transaction statements or tax documents. Most handlers read
 * the customer box fbCustomer and the focused or selected rows of dataGrid1, which is backed by
 * m_dtTableDet, then pass the slip key midx, dates and customer to another window or MDI child.
 * Behavior is switched by form settings from m_cfgForm, add-on flags in GVar.ConfigDB, and in
 * places by the current database user or license id. Linked reports are filled in two steps:
 * mnuLinkWin_Click stores the clicked item in m_LinkWinMenu, and LinkWin_ContentRendered reads it
 * after the new screen renders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using MjWpfForms.ZipCode;
using MjLib;
using MjLib.Email;
using MjWpfControls;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using System.ComponentModel;
using System.Windows.Media.Animation;
using MjWpfForms;
using DevExpress.Xpf.Grid;

namespace J3Main
{
	/// <summary>
	/// SaleSaveUC2.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class SaleSaveUC2 : MdiChildCommon
	{
		/// <summary>
		/// Resets the screen for a new slip, either clearing everything or keeping the current
		/// customer and clearing only the detail lines, depending on the keep-customer setting.
		/// </summary>
		private void btnNew_Click(object sender, RoutedEventArgs e)
		{
			// Any stored value other than "True" takes the clear-everything path; when the setting
			// is absent the default "True" keeps the customer.
			if (m_cfgForm.GetValue("새전표거래처유지2", "True") != "True")
			{
				if (m_cfgForm.GetValue("전표오늘일자자동입력", "False") == "True")
                {
                    m_sPrevDate = DateTime.Today;
					ChangeDealdateValue(DateTime.Today);
				}
				ClearScreen();
				fbCustomer.Focus();
				return;
			}
			else
			{
				if(fbCustomer.Text != string.Empty)
				{
                    // Called only when a customer name is present, before the lines are cleared.
                    CustLockAcqurie();
				}
			
				// An empty customer stops here with the formatted Str04303 message and returns
				// focus to the customer box, so no sheet reset happens.
				if (fbCustomer.Text == string.Empty)
				{
					MsgBox.ShowInformation(string.Format(Properties.Resources.Str04303, Properties.Resources.Str03212));
                    fbCustomer.Focus();
					return;
				}
			}
			
			// A count above 1 means there are lines beyond the single row this handler leaves
			// behind; a null table or a single row skips the reset.
			if (m_dtTableDet != null && m_dtTableDet.Rows.Count > 1)
			{
				ClearSheet();
				// The date is changed before AddNewRow so the row is added after today's date is
				// in place.
				if (m_cfgForm.GetValue("전표오늘일자자동입력", "False") == "True")
                {
                    m_sPrevDate = DateTime.Today;
					ChangeDealdateValue(DateTime.Today);
				}
				// Totals, profit and balance are recomputed only after the new row exists, so they
				// reflect the cleared sheet.
				AddNewRow(-1);
				RefreshSumGridAll(true, true, true);
				DisplayTotProfit(true);
				RefreshBalance();
                // A positive m_iDivision means the grid uses groups, which are expanded so the
                // last row can be reached.
                if (m_iDivision > 0)
                    dataGrid1.ExpandAllGroups();

				// Puts focus on the last row at its first tab-stop column, so entry starts on the
				// new line.
				tableView1.MoveLastRow();
                dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(IsTabStopColumn);
				dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
				dataGrid1.Focus();

				// Under the AddonRenlevik add-on the detail panel is refreshed for the newly
				// focused row.
				if (GVar.ConfigDB.AddonRenlevik)
					RefreshDetailPanel(tableView1.FocusedRowHandle);

				// Product lookup results from the previous slip are cleared so they are not reused
				// on the new one.
				if (m_prodFindedTable != null) m_prodFindedTable.Clear();
				if (m_prodFindedReturnTable != null) m_prodFindedReturnTable.Clear();
			}
            else if(GVar.ConfigDB.AddonZalletra563Yn || GVar.Db.DbUser.Equals("cust0001") || GVar.Db.DbUser.Equals("cust0002")) {
                // When only one row remains the sheet is left as is; for this add-on or these
                // database users the fields named in ShippingCopyFields are blanked on that row
                // instead.
                foreach(var c in ShippingCopyFields)
                    m_dtTableDet.Rows[0][c] = DBNull.Value;
            }
		}

		/// <summary>
		/// Opens the slip search window, either as a fresh modal dialog or as a single reused
		/// modeless window, depending on the keep-search-window setting.
		/// </summary>
		private void btnFind_Click(object sender, RoutedEventArgs e)
		{
			// When true and a customer code is present, the search window is opened or switched to
			// that customer.
			bool isCustomerIn = m_cfgForm.GetValue("전표검색거래처유지", "False") == "True";
			
			// With the setting off, a modal window is built on each click; otherwise one modeless
			// window per mode is reused.
			if (m_cfgForm.GetValue("검색창유지", "False") != "True")
            {
				SaleFindWindow findWindow;
				// Without a customer code, or with the keep-customer setting off, no customer is
				// passed; the office comes from cmbOffice under AddonMarsaYn and from the login
				// user otherwise.
				if (fbCustomer.Code == string.Empty || isCustomerIn == false)
                {
                    if (GVar.ConfigDB.AddonMarsaYn)
                    {
                        findWindow = new SaleFindWindow(m_bizMode, (int)cmbOffice.SelectedValue);
                    }
                    else
                    {
                        findWindow = new SaleFindWindow(m_bizMode, GVar.LoginUser.OfficeCode);
                    }
				}
				else
                {
                    if (GVar.ConfigDB.AddonMarsaYn)
                    {
                        findWindow = new SaleFindWindow(m_bizMode, fbCustomer.GetCodeToInt(0), (int)cmbOffice.SelectedValue);
                    }
                    else
                    {
                        findWindow = new SaleFindWindow(m_bizMode, fbCustomer.GetCodeToInt(0), GVar.LoginUser.OfficeCode);
                    }
				}

				// ShowDialog blocks until the window closes; only a confirmed result with a
				// positive ResultMasterIdx reloads the screen through RefreshDataTable.
				findWindow.Owner = Owner;
				bool? result = findWindow.ShowDialog();
				if (result == true && findWindow.ResultMasterIdx > 0)
				{
					RefreshDataTable(findWindow.ResultMasterIdx);
					dataGrid1.Focus();
				}
			}
			else
			{
				// The lookup key combines the window type with the bizMode text, so sale and buy
				// modes each keep their own search window.
				Window existWindow = ControlsUtil.GetExistWindow(typeof(SaleFindWindow), m_bizMode.ToString());
				if (existWindow == null)
                {
                    if (fbCustomer.Code == string.Empty || isCustomerIn == false)
                    {
                        if (GVar.ConfigDB.AddonMarsaYn)
                        {
                            existWindow = new SaleFindWindow(m_bizMode, (int)cmbOffice.SelectedValue);
                        }
                        else
                        {
                            existWindow = new SaleFindWindow(m_bizMode, GVar.LoginUser.OfficeCode);
                        }
                    }
                    else
                    {
                        if (GVar.ConfigDB.AddonMarsaYn)
                        {
                            existWindow = new SaleFindWindow(m_bizMode, fbCustomer.GetCodeToInt(0), (int)cmbOffice.SelectedValue);
                        }
                        else
                        {
                            existWindow = new SaleFindWindow(m_bizMode, fbCustomer.GetCodeToInt(0), GVar.LoginUser.OfficeCode);
                        }
                    }
					// Shown modeless, so this handler does not wait for or read any result.
					existWindow.Show();

				}
				else
				{
                    // An open window is switched to the current customer only when a code is
                    // entered and the keep-customer setting is on; otherwise it is just focused.
                    if (fbCustomer.Code != string.Empty)
                    {
                        if (isCustomerIn == true)
                        {
                            (existWindow as SaleFindWindow).ChangeCustomer(fbCustomer.GetCodeToInt(0), fbCustomer.Text, -1);     // 거래처 변경
                        }
                    }
					existWindow.Focus();
				}
			}
		}

		/// <summary>
		/// Opens the button's own context menu as a drop-down placed under the button.
		/// </summary>
		private void btnLinkWin_Click(object sender, RoutedEventArgs e)
		{
			Button btn = sender as Button;
            btn.ContextMenu.IsEnabled = true;
			btn.ContextMenu.PlacementTarget = btn;
            btn.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
			btn.ContextMenu.IsOpen = true;
		}

		/// <summary>
		/// Creates the report screen for the clicked item and remembers the item in m_LinkWinMenu
		/// for LinkWin_ContentRendered; items 1 and 2 share one report type, 3 and 4 another, and 5
		/// a third, while any other sender opens nothing.
		/// </summary>
		private void mnuLinkWin_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon newUC = null;
			m_LinkWinMenu = sender as MenuItem;
			if (m_LinkWinMenu == mnuLinkWin1 || m_LinkWinMenu == mnuLinkWin2)
				newUC = new BuySaleTypeReportUC(m_bizMode);
			else if (m_LinkWinMenu == mnuLinkWin3 || m_LinkWinMenu == mnuLinkWin4)
            {
                // Under AddonMarsaYn the ledger gets the office chosen in cmbOffice; otherwise -1
                // is passed.
                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    newUC = new CustomerLedgerReportUC(m_bizMode, (int)cmbOffice.SelectedValue);
                }
                else
                {
                    newUC = new CustomerLedgerReportUC(m_bizMode, -1);
                }
			}
			else if (m_LinkWinMenu == mnuLinkWin5)
				newUC = new BillPrintReportUC();

            if (newUC != null)
				ShowLinkWindow(newUC);
		}

		/// <summary>
		/// Calls MdiChildClose with the new screen before MdiChildShow, then hooks ContentRendered
		/// on the returned child so customer and dates are set once its controls have rendered.
		/// </summary>
		private void ShowLinkWindow(MdiChildCommon newUC)
		{
			MainWindow mainWin = (MainWindow)Application.Current.MainWindow;
			mainWin.MdiChildClose(newUC);
			mainWin.MdiChildShow(newUC, true, true).ContentRendered += LinkWin_ContentRendered;
		}

		/// <summary>
		/// Fills the linked report with this screen's customer, and for some items a date or
		/// filter, according to the menu item saved in m_LinkWinMenu.
		/// </summary>
		private void LinkWin_ContentRendered(object sender, EventArgs e)
		{
			MdiChildCommon reportUC = sender as MdiChildCommon;
			// A hidden screen returns before the unsubscribe at the end, so its handler stays
			// attached for a later render.
			if (!reportUC.IsVisible) return;
			if (m_LinkWinMenu == mnuLinkWin1 || m_LinkWinMenu == mnuLinkWin2)
            {
				BuySaleTypeReportUC linkUC = reportUC as BuySaleTypeReportUC;
				linkUC.fbCustomers.SetTextCode(fbCustomer.Code, fbCustomer.Text);
				// Item 2 additionally sets cmbReturn to index 2.
				if (m_LinkWinMenu == mnuLinkWin2)
					linkUC.cmbReturn.SelectedIndex = 2;
			}
			else if (m_LinkWinMenu == mnuLinkWin3 || m_LinkWinMenu == mnuLinkWin4)
			{
                CustomerLedgerReportUC linkUC = reportUC as CustomerLedgerReportUC;
                // Item 4 narrows the ledger to one day: both ends of the range take the focused
                // row's date from GetFocusedRowDate.
                if (m_LinkWinMenu == mnuLinkWin4)
                {
                    linkUC.dtpDate.SelectedDate1 = GetFocusedRowDate();
                    linkUC.dtpDate.SelectedDate2 = linkUC.dtpDate.SelectedDate1;
                }
				linkUC.fbCustomersBuy.SetTextCode(fbCustomer.Code, fbCustomer.Text);
				// The query button is clicked automatically only when a customer code exists;
				// otherwise the screen opens with the name filled in.
				if (fbCustomer.Code != string.Empty)
					ControlsUtil.PerformClick(linkUC.btnQuery);
			}
			else if (m_LinkWinMenu == mnuLinkWin5)
			{
				BillPrintReportUC linkUC = reportUC as BillPrintReportUC;
				linkUC.fbCustomer.SetTextCode(fbCustomer.Code, fbCustomer.Text);
				if (fbCustomer.Code != string.Empty)
					ControlsUtil.PerformClick(linkUC.btnQuery);
			}
			// Unsubscribing stops later renders of the same screen from overwriting what the user
			// changes there.
			reportUC.ContentRendered -= LinkWin_ContentRendered;
		}

		/// <summary>
		/// Deletes the selected lines, then marks the affected slip masters as updated and clears
		/// the shipping fields when the sheet is left with one row.
		/// </summary>
		private void btnDel_Click(object sender, RoutedEventArgs e)
		{
			// A false result from CustRefreshLock ends the handler before any selection is read.
			if (CustRefreshLock() == false)
			{
				return;
			}
			// The master keys are collected before DeleteDetail removes the rows; a null result
			// means nothing is deleted.
			int[] midxs = GetMidxsSelectedRows();
			if (midxs == null)
			{
				return;
			}
			// For these database users in sale mode the user must confirm first, and answering No
			// cancels the whole delete.
			if (GVar.Db.DbUser.Equals("cust0004") || GVar.Db.DbUser.Equals("cust0005")) {
				// 삭제하려면 경고
				if (m_bizMode == BizMode.SALE) {
					if (MsgBox.ShowYesNo("이미 검수완료된 전표는 미검수 상태로 변경됩니다. \n선택한 전표를 삭제하시겠습니까?", Properties.Resources.Str01055, false) == MessageBoxResult.No) {
						return;
					}
				}
			}
			// DeleteDetail's return acts as a count; only a positive value runs the follow-up
			// steps.
			if (DeleteDetail() > 0)
			{
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);

				// Keys no longer found in m_dtTableMst are skipped.
				foreach (int midx in midxs)
				{
					DataRow rowMst = m_dtTableMst.Rows.Find(midx);
					if (rowMst != null)
					{
						// 키값으로 찾아서 추가된 Row 인지 확인, 아직 DB에 자료가 들어가지 않았으므로 이것으로 판단
						if (!IsNewMaster(rowMst) && GetSeqCount(midx) > 0)
						{
							// 최종변경 Check를 한다. 새로운 Row가 아니고, Detail 데이터가 있을때만 Master 변경
							UpdateMaster("data_updated", rowMst);
						}

						// Under AddonCp2201Yn with the col_blqty column shown, the BL stock
						// figures are refreshed for each affected master.
						if (GVar.ConfigDB.AddonCp2201Yn && col_blqty.Visible)
						{
							RefreshSheetBLStock_Cp2201();
						}
					}
				}
				// Runs once after all masters are handled.
				ClearDealListNo();

                // With at most one row left the handler returns without refocusing the grid; this
                // user list also includes cust0003, unlike the one in btnNew_Click.
                if (m_dtTableDet == null || m_dtTableDet.Rows.Count <= 1)
                {
                    if(GVar.ConfigDB.AddonZalletra563Yn || GVar.Db.DbUser.Equals("cust0001") || GVar.Db.DbUser.Equals("cust0002") || GVar.Db.DbUser.Equals("cust0003")) {
                        foreach(var c in ShippingCopyFields)
                            m_dtTableDet.Rows[0][c] = DBNull.Value;
                    }
                    return;
                }
			}
			dataGrid1.View.Focus();
		}
		 
		/// <summary>
		/// Opens the payment entry window for the focused slip, or for the customer when no slip
		/// key applies, and refreshes totals after a confirmed modal entry.
		/// </summary>
		private void btnPay_Click(object sender, RoutedEventArgs e)
		{
            int midx = -1;	// 매출전표 고유번호
            int gcode = -1;	// 프로젝트 번호

            DataRowView selectedrow = (DataRowView)dataGrid1.GetFocusedRow();

            // When an unsaved line (seq 0 or below, such as the blank last row) is focused and this
            // setting is on, the second-to-last visible row, the last real line, is used instead.
            if (selectedrow != null && (int)selectedrow.Row["seq"] <= 0 &&
                m_cfgForm.GetValue("마지막행(빈칸) 선택 시 마지막 거래일자로 명세서 발행", "False") == "True")
            {
                // Example: with 5 visible rows, GetRow(3) is used.
                selectedrow = (DataRowView)dataGrid1.GetRow(dataGrid1.VisibleRowCount - 2);
            }

            if (selectedrow != null &&
                selectedrow.Row["midx"] != DBNull.Value)
            {
                // midx is taken from a saved line with seq above 0, or from any row when this
                // setting is "1"; otherwise it stays -1 and the payment is tied to the customer.
                if ((int)selectedrow.Row["seq"] > 0 || m_cfgForm.GetValue("마지막줄전표번호구하기", "0") == "1")
                {
                    midx = (int)selectedrow.Row["midx"];

                    // 프로젝트 번호 얻어오기
                    if (GVar.ConfigDB.AddonProjectManage)
                    {
                        gcode = (int)selectedrow.Row["gcode"];
                        // A project code of 0 is turned into -1, the value used when no project
                        // applies.
                        if (gcode == 0)
                        {
                            gcode = -1;
                        }
                    }
                }
            }

            // 일자 지정
            DateTime dealdate = default(DateTime);

            // Without a focused row dealdate stays default(DateTime), which the later "0001-01-01"
            // checks use to skip passing a date.
            if (selectedrow != null)
            {
                dealdate = (DateTime)selectedrow.Row["dealdate"];
            }

            // The office checks run in order and each later one overrides: a unique customer's
            // office beats cmbOffice under AddonMarsaYn, which beats a non-shared customer's own
            // office, with the login office as fallback.
            int ocode = GVar.LoginUser.OfficeCode;

            if (GVar.ConfigDB.AddonCustShare && m_dtRowCust != null)
            {
                if ((bool)m_dtRowCust["custshare"] == false)
                {
                    ocode = (int)m_dtRowCust["ocode"];
                }
            }

            if (GVar.ConfigDB.AddonMarsaYn)
            {
                ocode = (int)cmbOffice.SelectedValue;
            }

            if (m_bUniqueYn && m_dtRowCust != null)
            {
                ocode = (int)m_dtRowCust["ocode"];
            }

            // Only one modeless payment window is allowed: an open one is closed, and if it is
            // still found afterwards the handler stops instead of opening a second.
            if (GVar.ConfigPC.GetValue("입금모달리스", "False") == "True")
            {
                Window w = ControlsUtil.GetExistWindow(typeof(CallaVel.RecvPaySaveWindow_modeless));
                if (w != null)
                {
                    w.Close();
                    w = ControlsUtil.GetExistWindow(typeof(CallaVel.RecvPaySaveWindow_modeless));
                }
                if (w != null)
                {
                    return;
                }

                CallaVel.RecvPaySaveWindow_modeless paySaveWin = new CallaVel.RecvPaySaveWindow_modeless( //비지니스로직과 연결하는 부분
                    SaveMode.ADDNEW, m_bizMode, ocode);
                paySaveWin.Owner = this.Owner;
                paySaveWin.IsShowContinue = false;

                // default(DateTime) formats as 0001-01-01, so a date is passed only when a row
                // supplied one.
                if (dealdate.ToString("yyyy-MM-dd") != "0001-01-01")
                {
                    paySaveWin.m_bDealdateParam = dealdate;
                }

                // midx -1 means no slip, so the window gets the customer code, or -1 with no
                // customer; otherwise it gets the slip key and m_bSaleYn is true.
                if (midx == -1)
                {
                    paySaveWin.m_bSaleYn = false;
                    if (fbCustomer.Code != "")
                    {
                        paySaveWin.m_SaleBuyCode = Int32.Parse(fbCustomer.Code);
                        if (GVar.ConfigDB.AddonProjectManage)
                        {
                            paySaveWin.m_ProjectCode = gcode;
                        }
                    }
                    else
                    {
                        paySaveWin.m_SaleBuyCode = -1;
                    }
                }
                else
                {
                    paySaveWin.m_bSaleYn = true;
                    paySaveWin.m_SaleBuyCode = midx;

                    if (GVar.ConfigDB.AddonProjectManage)
                    {
                        paySaveWin.m_ProjectCode = gcode;
                    }
                }
                // Show returns at once, so on this path nothing on this screen is refreshed
                // afterwards.
                paySaveWin.Show();
            }
            else
            {
                // Same setup as the modeless branch, but shown as a modal dialog so the result can
                // drive a refresh.
                RecvPaySaveWindow paySaveWin = new RecvPaySaveWindow( //비지니스로직과 연결하는 부분
                SaveMode.ADDNEW, m_bizMode, ocode);
                paySaveWin.Owner = this.Owner;
                paySaveWin.IsShowContinue = false;

                if (dealdate.ToString("yyyy-MM-dd") != "0001-01-01")
                {
                    paySaveWin.m_bDealdateParam = dealdate;
                }

                if (midx == -1)
                {
                    paySaveWin.m_bSaleYn = false;
                    if (fbCustomer.Code != "")
                    {
                        paySaveWin.m_SaleBuyCode = Int32.Parse(fbCustomer.Code);
                        if (GVar.ConfigDB.AddonProjectManage)
                        {
                            paySaveWin.m_ProjectCode = gcode;
                        }
                    }
                    else
                    {
                        paySaveWin.m_SaleBuyCode = -1;
                    }
                }
                else
                {
                    paySaveWin.m_bSaleYn = true;
                    paySaveWin.m_SaleBuyCode = midx;

                    if (GVar.ConfigDB.AddonProjectManage)
                    {
                        paySaveWin.m_ProjectCode = gcode;
                    }
                }

                // Only a confirmed dialog refreshes; with the internal-issue setting
                // ReceiptPublish runs for midx, which may be -1, before RefreshSheetKeep, and
                // otherwise the new-slip-refresh setting may reload the sheet.
                bool? result = paySaveWin.ShowDialog();
                if (result == true)
                {
                    if (m_cfgForm.GetValue("입금등록시내부발행", false.ToString()) == "True")
                    {
                        ReceiptPublish(midx);
                        RefreshSheetKeep(-1);
                    }
                    else if (m_cfgForm.GetValue("새전표새로고침", false.ToString()) == "True")
                    {
                        RefreshSheet(-1, -1, -1);
                    }
                    // Totals and balance are refreshed after any confirmed payment, whichever
                    // setting branch ran.
                    RefreshSumGridAll(true, true, true);
                    RefreshBalance();
                }
            }
		}

        /// <summary>
        /// Opens the order entry screen and hands it the current customer.
        /// </summary>
        private void btnOrder_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon newUC = new SaleOrderSaveUC(m_bizMode);
            // MdiChildShow can return a screen other than newUC; the comparison below tells a
            // newly shown one from a different one, and null ends the handler.
            SaleOrderSaveUC OrderUC = ((MainWindow)(Application.Current.MainWindow)).MdiChildShow(newUC, false, true) as SaleOrderSaveUC;

            if (OrderUC == null) return;

            // A new screen receives the customer through SetArgs; a different returned screen
            // starts a new slip for the customer through DoNewSlip.
            if (OrderUC == newUC)
            {
                Dictionary<string, object> dicArgs = new Dictionary<string, object>();
                dicArgs.Add("custcode", fbCustomer.GetCodeToInt(0));
                dicArgs.Add("custname", fbCustomer.Text);
                OrderUC.SetArgs(dicArgs);
            }
            else
            {
                OrderUC.DoNewSlip(fbCustomer.GetCodeToInt(0), fbCustomer.Text);
            }
        }

        /// <summary>
        /// Opens the statement issue screen for the selected slips, or for a row near the end of
        /// the grid when nothing is selected, after permission and data checks that can stop it.
        /// </summary>
        private void btnPrintDeal_Click(object sender, RoutedEventArgs e) //발행비지니스로직 실행, 거래명세서
        {
            // Deselects the last detail row first, so that row takes no part in the selection read
            // below.
            if(m_dtTableDet != null && m_dtTableDet.Rows.Count > 0)
            {
                int rowHandle = dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.Count - 1);
                dataGrid1.UnselectItem(rowHandle);
            }

            dataGrid1.View.Focus();

			int midx = -1;
            string custprintCode = fbCustomer.Code;
            string custprintName = fbCustomer.Text;
            bool receiptProcessedYn = false;
			DateTime firstDate, lastDate;
            // firstDate and lastDate start as the earliest and latest selected dates; the
            // no-selection branch below may overwrite both.
            MinMaxDateSelectedRows(out firstDate, out lastDate);
			// 과거 일자 검사
			if (GVar.Auth.GetValue("ReceiptManageUC_PastDay_SALE", AuthorityType.VIEW_OR_USE, false, true) == false && GMod.GetPastDayYN(firstDate) == true)
			{
				// Without the past-day authority, a first date that GetPastDayYN flags stops
				// issuing with message Str04217.
				MsgBox.ShowInformation(Properties.Resources.Str04217);
				return;
			}

            
            // One slip selected gives its key, several give midx 0, and no selection falls back to
            // a single row near the end of the grid.
            bool OneRowYn = IsOneMidxSelectedRows();            
            if (OneRowYn == true)
            {
                DataRowView selectedrow = dataGrid1.SelectedItem as DataRowView;
                if (selectedrow != null)
                {
                    if (selectedrow["midx"] != DBNull.Value)
                    {
                        midx = (int)selectedrow["midx"];
                    }
                    receiptProcessedYn = Convert.ToBoolean(selectedrow["receipt_yn"]);
                }

            }
            else if (dataGrid1.SelectedItems.Count > 0)
            {
                DataRowView selectedrow = dataGrid1.SelectedItems[0] as DataRowView;
                // midx 0 stands for several slips; receipt_yn comes from the first selected row
                // only.
                midx = 0;
                receiptProcessedYn = Convert.ToBoolean(selectedrow["receipt_yn"]);
            }
            else
            {
                if (dataGrid1.GetFocusedRow() != null && dataGrid1.VisibleRowCount > 1)
                {
                    // comp is the row read when nothing is selected: with the setting on, index
                    // Rows.Count - 2 of m_dtTableDet, otherwise the last visible row; 6 table rows
                    // give 4, and 6 visible rows give 5.
                    int comp = 0;
                    if (m_cfgForm.GetValue("마지막행(빈칸) 선택 시 마지막 거래일자로 명세서 발행", "False") == "True")
                    {
                        comp = m_dtTableDet.Rows.Count - 2;
                    }
                    else
                    {
                        comp = dataGrid1.VisibleRowCount - 1;
                    }

					// A missing or empty midx cell gives 0; receipt flag and both dates then come
					// from that one row.
					if (dataGrid1.GetCellValue(comp, "midx") != null && dataGrid1.GetCellValue(comp, "midx").ToString() != "")
						midx = (int)dataGrid1.GetCellValue(comp, "midx");
					else
						midx = 0;

					if (dataGrid1.GetCellValue(comp, "midx") != null)
					{
						receiptProcessedYn = Convert.ToBoolean(dataGrid1.GetCellValue(comp, "receipt_yn"));
						firstDate = (DateTime)dataGrid1.GetCellValue(comp, "dealdate");
						lastDate = (DateTime)dataGrid1.GetCellValue(comp, "dealdate");
					}
                }
            }

			// For these license ids in sale mode with cmbDateKind at index 1, the same slip choice
			// becomes a WHERE clause, and a count of zero-price lines on slips with receipt_yn 0
			// stops issuing when above 0.
			if (GVar.License.RegisterID == "cust0006" || GVar.License.RegisterID == "cust0007" || GVar.License.RegisterID == "cust0008") 
			{
				if (cmbDateKind.SelectedIndex == 1 && m_bizMode == BizMode.SALE) {
					string _strQuery = string.Empty;
					string _strWhere = string.Empty;
					if (OneRowYn == true) {
						if (midx > 0)
							_strWhere = " m.midx = " + midx.ToString();
					}
					else if (dataGrid1.SelectedItems.Count > 0)
					{
						foreach (DataRowView selectedrow in dataGrid1.SelectedItems)
						{
							if (selectedrow != null) {
								// Builds the IN list with the first key opening it and the closing
								// parenthesis added after the loop; keys 10 and 12 give " m.midx
								// in (10 ,12)".
								if (_strWhere == "")
									_strWhere = " m.midx in (" + selectedrow["midx"].ToString();
								else
									_strWhere = _strWhere + " ," + selectedrow["midx"].ToString();
							}
						}
						if (_strWhere != "")
							_strWhere += ")";
					}
					else
					{
						if (dataGrid1.GetFocusedRow() != null && dataGrid1.VisibleRowCount > 1) {
							if (midx > 0) {
								_strWhere = " m.midx = " + midx.ToString();
							}
						}
					}
					if (_strWhere != "") {
						_strQuery = "SELECT COUNT(*) AS cnt FROM sale_m AS m";
						_strQuery += " INNER JOIN sale_d AS d ON m.midx = d.midx";
						_strQuery += " WHERE";
						_strQuery += _strWhere;
						_strQuery += " AND d.price = 0";
						_strQuery += " AND m.receipt_yn = 0";
						// ExecuteScalar's result goes through GMod.ConvertToInt; any count above 0
						// shows the message and returns.
						if ( GMod.ConvertToInt(GVar.Db.ExecuteScalar(_strQuery, true)) > 0) {
							System.Windows.MessageBox.Show("단가가 0원인 상품이 있습니다.\n확인바랍니다.", "확인");
							return;
						}
					}
				}
			}

			// Under this add-on a selected line with input_type "10" needs at least one receive
			// row whose dealidx equals its midx, or issuing stops.
			if (m_bizMode == BizMode.SALE && GVar.ConfigDB.AddonZalletra563Yn) {
				DataRowView rowView = dataGrid1.SelectedItem as System.Data.DataRowView;
				if(rowView != null && rowView["input_type"].ToString() == "10") {
					if(GVar.Db.GetRowCount("receive", $"dealidx = {rowView["midx"].ToString()}", true) <= 0) {
						MsgBox.ShowInformation("입금되지 않은 포스 매출 내역입니다.");
						return;
					}
				}
			}

			// An open statement screen for this mode, found by "ReceiptManageUC_" plus the mode
			// name, is closed so the new one starts from these arguments.
			string tagName = "ReceiptManageUC_" + m_bizMode.ToString();
			MdiChildCommon existsChild = ((MainWindow)(Application.Current.MainWindow)).GetPanelByTagName(tagName);
			if (existsChild != null)
			{
				existsChild.Close();
			}
			
			#region 거래명세표 발행 수정불가 요청사항

			if (m_bizMode == BizMode.SALE)
			{
				// For these users a slip with a nonzero receipt_print_cnt needs confirmation to
				// reissue, and a confirmed reissue is followed by a warning message.
				if (GVar.Db.DbUser == "cust0009" || GVar.Db.DbUser == "cust0010")
				{
					DataRowView selectedrow = dataGrid1.SelectedItem as DataRowView;
					if (selectedrow != null && (selectedrow["receipt_print_cnt"].ToString() != "0"))
					{
						if (MsgBox.ShowYesNo("이미 발행된 거래명세표가 있습니다. \n그래도 다시 발행하시겠습니까? \n 인쇄횟수: " + selectedrow["receipt_print_cnt"].ToString() + "회", "명세표 발행", false) == MessageBoxResult.No)
						{
							return; 
						}
						else
						{
							MsgBox.ShowExclamation("먼저 발행된 거래명세표는 반드시 폐기해주세요.");
						}
					}
				}
			}
			#endregion

			// A stored "False" makes createNewTabYn true; the default "True" makes it false.
			bool createNewTabYn = m_cfgForm.GetValue("명세서발행창유지", "True") == "False";

			// Both dates are passed as yyyy-MM-dd strings, together with the customer and midx
			// chosen above.
			ReceiptManageUC night = new ReceiptManageUC(m_bizMode, firstDate.ToString("yyyy-MM-dd"), custprintCode, custprintName, midx, receiptProcessedYn, false, createNewTabYn, lastDate.ToString("yyyy-MM-dd"), "", false, true);
			((MainWindow)(Application.Current.MainWindow)).MdiChildShow(night);
		}

        // 계산서 발급하기 버튼 클릭 이벤트
        private void btnPrintTax_Click(object sender, RoutedEventArgs e) 
        {
            // In buy mode a user without permission to see buy prices is stopped here.
            if (m_bizMode == BizMode.BUY && GVar.Auth.IsShowBuyPrice == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04218);
                return;
            }

			string custprintCode = fbCustomer.Code; 	// 명세서 발행 거래처 변경 기능 강제 처리
			string custprintName = fbCustomer.Text;		// 명세서 발행 거래처 변경 기능 강제 처리
			int midx = -1;					// 매출전표 고유번호
			TaxIssuedType taxType = TaxIssuedType.NONE;
			string firstDealdate = string.Empty; // 선택한 전표 중 가장 작은 일자
			string lastDealdate = string.Empty;  // 선택한 전표 중 가장 큰 일자

            // No selection uses the focused row and one selection uses that row, both setting
            // taxType through GetTaxIssuedType; several selections only collect dates and keep
            // taxType NONE.
            if (dataGrid1.SelectedItems.Count == 0)
            {
                DataRowView focusedrow = (DataRowView)dataGrid1.GetFocusedRow();
                if (focusedrow != null && focusedrow["midx"] != DBNull.Value)
                {
                    midx = (int)focusedrow["midx"];
                    taxType = GetTaxIssuedType(midx);
                }

            }
            else if (dataGrid1.SelectedItems.Count == 1)
            {
                foreach (DataRowView selectedrow in dataGrid1.SelectedItems)
                {
                    if (selectedrow != null && selectedrow["midx"] != DBNull.Value)
                    {
                        midx = (int)selectedrow["midx"];
                        taxType = GetTaxIssuedType(midx);
                    }
                }
            }
			else if (dataGrid1.SelectedItems.Count > 1)
			{
				foreach (DataRowView selectedrow in dataGrid1.SelectedItems)
				{
					if (selectedrow != null && selectedrow["midx"] != DBNull.Value)
					{
						// firstDealdate keeps the first collected row's date and lastDealdate the
						// last one's, in selection order; only these two are compared afterwards.
						if (firstDealdate == string.Empty)
						{
							firstDealdate = Convert.ToDateTime(selectedrow["dealdate"].ToString()).ToString("yyyy-MM-dd");
						}
						lastDealdate = Convert.ToDateTime(selectedrow["dealdate"].ToString()).ToString("yyyy-MM-dd");
					}
				}

				// Removing the dashes turns each yyyy-MM-dd date into a number whose order matches
				// date order, so the two ends swap when the first is later.
				if(firstDealdate != string.Empty && lastDealdate != string.Empty && Double.Parse(firstDealdate.Replace("-", "")) > Double.Parse(lastDealdate.Replace("-", "")))
				{
					string tmpValue = firstDealdate;
					firstDealdate = lastDealdate;
					lastDealdate = tmpValue;
				}
			}

			// 직접 세금계산서 입력한 경우
			MdiChildCommon existsChild = null;
			// A slip with no tax invoice yet (or a multi-selection, which keeps NONE and passes
			// firstDealdate/lastDealdate) opens the issue screen; an issued line goes to the
			// row-based path below.
			if (taxType == TaxIssuedType.NONE)
			{
                // A reused screen gets true in the flag just before the dates and a newly created
                // one gets false; the other arguments match.
                if (m_bizMode == BizMode.SALE)
                {
					// 기존 열린 화면 가져오기
					existsChild = ((MainWindow)(Application.Current.MainWindow)).GetPanelByTagName("SaleTaxManageUC_");
					if (existsChild != null)
					{
						(existsChild as SaleTaxManageUC).SetResult(midx, midx, false, false, true, custprintCode, custprintName, true, firstDealdate, lastDealdate);
					}
					else
					{
						// The screen is created from its type name through Activator, shown, and
						// only then given its arguments.
						existsChild = Activator.CreateInstance(Type.GetType("J3Main.SaleTaxManageUC")) as MdiChildCommon;
						((MainWindow)(Application.Current.MainWindow)).MdiChildShow(existsChild);
						(existsChild as SaleTaxManageUC).SetResult(midx, midx, false, false, true, custprintCode, custprintName, false, firstDealdate, lastDealdate);
					}
                }
                else
                {
					// 기존 열린 화면 가져오기
					existsChild = ((MainWindow)(Application.Current.MainWindow)).GetPanelByTagName("BuyTaxManageUC_");
					if (existsChild != null)
					{
						(existsChild as BuyTaxManageUC).SetResult(midx, midx, false, custprintCode, custprintName, true, firstDealdate, lastDealdate);
					}
					else
					{
						existsChild = Activator.CreateInstance(Type.GetType("J3Main.BuyTaxManageUC")) as MdiChildCommon;
						((MainWindow)(Application.Current.MainWindow)).MdiChildShow(existsChild);
						(existsChild as BuyTaxManageUC).SetResult(midx, midx, false, custprintCode, custprintName, false, firstDealdate, lastDealdate);
					}
                }
            } 
			else
			{
				// Converts the focused row handle into an index of m_dtTableDet.
				int iFocusedRowIndex = dataGrid1.GetListIndexByRowHandle(tableView1.FocusedRowHandle);

				// 마지막행이고 2개이상 row가 있을 경우 -1로 연산
				if (iFocusedRowIndex == m_dtTableDet.Rows.Count - 1 && m_dtTableDet.Rows.Count > 1)
				{
					// With 4 rows and focus on index 3, index 2 is read; a single-row table keeps
					// index 0.
					iFocusedRowIndex = iFocusedRowIndex - 1;
				}	

				DataRow row = m_dtTableDet.Rows[iFocusedRowIndex];

                // A null taxno counts as 0.
                int taxno = (row["taxno"] == DBNull.Value) ? 0 : (int)row["taxno"];

				// 출력하고자하는 number에 대응되는 nidx 값 구하기
				string _strQuery = string.Empty;
				// ifnull(max(nidx),0) makes the scalar 0 when no receive row carries this taxno,
				// giving int.Parse a number in that case.
				_strQuery = "select ifnull(max(nidx),0) from receive as a where a.taxno = " + taxno.ToString();

                int nidx = 0;
				nidx = int.Parse(GVar.Db.ExecuteScalar(_strQuery, false));

				if (m_bizMode == BizMode.SALE)
				{
					// 매출의 입금 건이며 카드결제건이 아닌 경우 - 영수증 발급
					if (nidx > 0)
					{
						// 기존 열린 화면 가져오기
						existsChild = ((MainWindow)(Application.Current.MainWindow)).GetPanelByTagName("ReceiveTaxManageUC_");
						// A positive nidx in sale mode opens the receive tax screen with nidx and
						// taxno instead of the sale tax screen.
						if (existsChild != null)
						{
							(existsChild as ReceiveTaxManageUC).SetResult(nidx, taxno, true, custprintCode, custprintName, true);
						}
						else
						{
							existsChild = Activator.CreateInstance(Type.GetType("J3Main.ReceiveTaxManageUC")) as MdiChildCommon;
							((MainWindow)(Application.Current.MainWindow)).MdiChildShow(existsChild);
							(existsChild as ReceiveTaxManageUC).SetResult(nidx, taxno, true, custprintCode, custprintName, false);
						}

					}
					else
					{
						// 기존 열린 화면 가져오기
						existsChild = ((MainWindow)(Application.Current.MainWindow)).GetPanelByTagName("SaleTaxManageUC_");
						if (existsChild != null)
						{
							// A nonzero taxno opens that issued invoice with true as the third
							// argument; with 0, midx is passed for both keys and the flag is
							// false.
							if (taxno != 0)
							{
								(existsChild as SaleTaxManageUC).SetResult(midx, taxno, true, false, true, custprintCode, custprintName, true, "", "");
							}
							else
							{
								(existsChild as SaleTaxManageUC).SetResult(midx, midx, false, false, true, custprintCode, custprintName, true, "", "");
							}
						}
						else
						{
							existsChild = Activator.CreateInstance(Type.GetType("J3Main.SaleTaxManageUC")) as MdiChildCommon;
							((MainWindow)(Application.Current.MainWindow)).MdiChildShow(existsChild);
							if (taxno != 0)
							{
								(existsChild as SaleTaxManageUC).SetResult(midx, taxno, true, false, true, custprintCode, custprintName, false, "", "");
							}
							else
							{
								(existsChild as SaleTaxManageUC).SetResult(midx, midx, false, false, true, custprintCode, custprintName, false, "", "");
							}
						}

					}

				}
				else
				{
					// 기존 열린 화면 가져오기
					existsChild = ((MainWindow)(Application.Current.MainWindow)).GetPanelByTagName("BuyTaxManageUC_");
					if (existsChild != null)
					{
						// Same taxno rule as the sale branch, with the buy screen's extra trailing
						// false argument.
						if (taxno != 0)
						{
							(existsChild as BuyTaxManageUC).SetResult(midx, taxno, true, custprintCode, custprintName, true, "", "", false);
						}
						else
						{
							(existsChild as BuyTaxManageUC).SetResult(midx, midx, false, custprintCode, custprintName, true, "", "", false);
						}
					}
					else
					{
						existsChild = Activator.CreateInstance(Type.GetType("J3Main.BuyTaxManageUC")) as MdiChildCommon;
						((MainWindow)(Application.Current.MainWindow)).MdiChildShow(existsChild);
						if (taxno != 0)
						{
							(existsChild as BuyTaxManageUC).SetResult(midx, taxno, true, custprintCode, custprintName, false, "", "", false);
						}
						else
						{
							(existsChild as BuyTaxManageUC).SetResult(midx, midx, false, custprintCode, custprintName, false, "", "", false);
						}
					}

				}
			}
        }


    }
}

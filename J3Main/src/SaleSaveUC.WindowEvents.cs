/*
 * Configures a slip entry screen from per-form settings in m_cfgForm and addon flags in
 * GVar.ConfigDB, and handles the screen's window events and shortcut keys. The settings cover tab
 * stops, which price columns can be edited, which totals are visible and the saved panel layout,
 * with branches that depend on m_bizMode. With _isFirst, InitFormConfig also restores the detail
 * panel tab and the heights of grid1 rows 0 and 2. Window_Closing writes those values back
 * together with layout version "1", so each close prepares the next open. Window_ContentRendered
 * checks view and input authority before it sets focus or starts a slip from m_args, and
 * Window_MdiTabActivated reloads the current master according to NeedRefreshState, then resets
 * that state to 0. Function keys are routed to the toolbar buttons, and the find button opens
 * either a reusable modeless search window or a modal one whose result reloads the slip.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Linq;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.TreeList;
using MjLib;
using J3Main.Modules;
using J3Main.DbObject;
using Application = System.Windows.Application;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// SaleSaveUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleSaveUC : MdiChildCommon
    {
        // 폼 Config 설정
        private void InitFormConfig(bool _isFirst = false)
        {
            //거래일자
            Modules.ControlsUtil.SetTabStop(dtpTradeDate, m_cfgForm.GetValue("TabStop_거래일자", "False") == "True", KeyboardNavigationMode.Once);
            // The project picker's tab stop is only touched when the project addon is on;
            // otherwise fbProject keeps whatever IsTabStop it already had.
            if (GVar.ConfigDB.AddonProjectManage)
            {
                fbProject.IsTabStop = m_cfgForm.GetValue("TabStop_프로젝트", "False") == "True";
            }
            //전표비고
            txtRemarks.IsTabStop = m_cfgForm.GetValue("TabStop_전표비고", "False") == "True";
            //세액구분
            cmbVattype.IsTabStop = m_cfgForm.GetValue("TabStop_세액구분", "False") == "True";

            //데이터 그리드 Tabstop
            m_gridTabStops = m_cfgForm.GetValue("MainGrid_TabStop", "pname;qty;price").Split(';');
            //수동원가변경
            if (bool.Parse(GVar.ConfigDB.GetValue("수동원가변경", GVar.IsDefaultCostSelfValue.ToString())) == false)
            {
                // When manual cost change is off, the buyprice and cost_self fields are stripped
                // from the grid tab order so Enter/Tab navigation never lands on cells the user
                // may not edit; each filter removes every occurrence of the name.
                if (m_gridTabStops.Contains("buyprice"))
                    m_gridTabStops = (from x in m_gridTabStops where x != "buyprice" select x).ToArray();
                if (m_gridTabStops.Contains("cost_self"))
                    m_gridTabStops = (from x in m_gridTabStops where x != "cost_self" select x).ToArray();
            }
            // Addon columns are appended after the configured list, so they are always visited
            // last; e.g. the default "pname;qty;price" with both addons becomes pname, qty, price,
            // serialno, expiration_date.
            if (GVar.ConfigDB.AddonSerialManager)
            {
                Array.Resize<string>(ref m_gridTabStops, m_gridTabStops.Length + 1);
                m_gridTabStops[m_gridTabStops.Length - 1] = "serialno";
            }
            if (GVar.ConfigDB.AddonExpirationDate)
            {
                Array.Resize<string>(ref m_gridTabStops, m_gridTabStops.Length + 1);
                m_gridTabStops[m_gridTabStops.Length - 1] = "expiration_date";
            }

            //유통기한 Column 체크 제거
            if (GVar.ConfigDB.AddonExpriation)
            {
                // Field names listed here are collected per addon into separate arrays; the arrays
                // are left untouched when the matching addon flag is off.
                m_ExprationGridNoCheck = "charge_name;;price;box_price;dc;sup_amt;vat;tot_amt;remarks;taxno".Split(';');
            }

            if (GVar.ConfigDB.AddonLotManage)
            {
                m_LotCodeGridNoCheck = "charge_name;;price;box_price;dc;sup_amt;vat;tot_amt;remarks;taxno".Split(';');
            }

            if (GVar.ConfigDB.AddonBelnenor)
            {
                m_LotGridNoCheck = "charge_name;price;box_price;dc;sup_amt;vat;tot_amt;remarks;taxno".Split(';');
            }

            //재고표시
            pnlStock.Visibility = m_cfgForm.GetValue("재고표시", "True") == "True" ? Visibility.Visible : Visibility.Collapsed;
            // Hiding the stock panel also clears its values so no figures from an earlier product
            // remain behind the collapsed panel.
            if (pnlStock.Visibility != Visibility.Visible)
            {
                ClearStock();
            }

            //전표 이익률 표시
            pnlTotProfit.Visibility = m_cfgForm.GetValue("전표이익률표시", "False") == "True" ? Visibility.Visible : Visibility.Collapsed;

            //매입원가 바로적용
            if (m_bizMode == BizMode.SALE)
            {
                // The buy price and manual cost block runs only for database users outside the
                // five listed demo accounts; for those accounts the buyprice column keeps its
                // current state and m_bCostSelfYn is not refreshed.
                if (GVar.Db.DbUser != "demo_db01" && GVar.Db.DbUser != "demo_db02" && GVar.Db.DbUser != "demo_db03" && GVar.Db.DbUser != "demo_db04" && GVar.Db.DbUser != "demo_db05")

                # region 매입원가포트폴리오
                {
                    // Buy price becomes editable only when the form setting is on and the user
                    // also has edit authority on the product management screen; either condition
                    // failing forces it back to read-only.
                    if (m_cfgForm.GetValue("매입가바로적용", "False") == "True" &&
                            GVar.Auth.CheckAuth(typeof(ProductManageUC).Name, AuthorityType.EDIT))
                    {
                        // The ReadOnly check avoids reassigning the style when the column is
                        // already in the wanted state. An editable column borrows the price
                        // column's cell style so it looks like other input cells.
                        if (dataGrid1.Columns["buyprice"].ReadOnly == true)
                        {
                            dataGrid1.Columns["buyprice"].ReadOnly = false;
                            dataGrid1.Columns["buyprice"].CellStyle = dataGrid1.Columns["price"].CellStyle;
                        }
                    }
                    else
                    {
                        // Reverting to read-only uses the shared disabled cell style resource; if
                        // that resource lookup returns a non-Style, the cast yields null.
                        if (dataGrid1.Columns["buyprice"].ReadOnly == false)
                        {
                            dataGrid1.Columns["buyprice"].ReadOnly = true;
                            dataGrid1.Columns["buyprice"].CellStyle = Application.Current.FindResource("MjDataGrid_DisabledCellStyle") as Style;
                        }
                    }

                    //수동원가변경
                    m_bCostSelfYn = Convert.ToBoolean(GVar.ConfigDB.GetValue("수동원가변경", GVar.IsDefaultCostSelfValue.ToString()));
                }
                # endregion
            }

            //매출가 바로적용
            if (m_bizMode == default(BizMode))
            {
                // Sale price editing follows the same rule as buy price (form setting plus product
                // edit authority), but it applies when m_bizMode is the enum's default value, and
                // it also unhides the column and lists it in the column chooser.
                if (m_cfgForm.GetValue("매출가바로적용", "False") == "True" &&
                        GVar.Auth.CheckAuth(typeof(ProductManageUC).Name, AuthorityType.EDIT))
                {
                    dataGrid1.SetColumnHidden("saleprice", false);
                    dataGrid1.Columns["saleprice"].ShowInColumnChooser = true;
                    if (dataGrid1.Columns["saleprice"].ReadOnly == true)
                    {
                        dataGrid1.Columns["saleprice"].ReadOnly = false;
                        dataGrid1.Columns["saleprice"].CellStyle = dataGrid1.Columns["price"].CellStyle;
                    }
                }
                else
                {
                    if (dataGrid1.Columns["saleprice"].ReadOnly == false)
                    {
                        dataGrid1.Columns["saleprice"].ReadOnly = true;
                        dataGrid1.Columns["saleprice"].CellStyle = Application.Current.FindResource("MjDataGrid_DisabledCellStyle") as Style;
                    }
                }
            }

            //%단가 입력 사용
            if (m_bizMode == BizMode.SALE)
            {
                // In SALE mode the percent-price column is editable or read-only by the check
                // setting; in every other mode it is hidden and removed from the column chooser.
                if (m_cfgForm.GetValue("%단가입력_체크", "False") == "True")
                {
                    if (dataGrid1.Columns["percentprice"].ReadOnly == true)
                    {
                        dataGrid1.Columns["percentprice"].ReadOnly = false;
                        // The editable percent-price column copies the pnorm column's cell style
                        // rather than price's.
                        dataGrid1.Columns["percentprice"].CellStyle = dataGrid1.Columns["pnorm"].CellStyle;
                    }
                }
                else
                {
                    if (dataGrid1.Columns["percentprice"].ReadOnly == false)
                    {
                        dataGrid1.Columns["percentprice"].ReadOnly = true;
                        dataGrid1.Columns["percentprice"].CellStyle = Application.Current.FindResource("MjDataGrid_DisabledCellStyle") as Style;
                    }
                }
            }
            else
            {
                //입력창에서 %단고 입력 사용 안하는경우 해당 컬럼 숨기기
                dataGrid1.Columns["percentprice"].ShowInColumnChooser = false;
                // Hiding happens on every config pass, so a user cannot bring the column back
                // through layout restore in non-SALE modes.
                dataGrid1.Columns["percentprice"].Visible = false;
            }

            //%단가 입력 기준돈 선택
            string useOption = m_cfgForm.GetValue("%단가입력_콤보", "0");
            // Selects which price field percent input is based on: "0" sale price, "1" buy price,
            // "2" base price. Any other stored value leaves m_iPercentPrice unchanged.
            switch (useOption)
            {
                case "0":
                    m_iPercentPrice = "saleprice";
                    break;

                case "1":
                    m_iPercentPrice = "buyprice";
                    break;

                case "2":
                    m_iPercentPrice = "baseprice";
                    break;
            }

            //하단합계숨김
            Visibility db = m_cfgForm.GetValue("집계숨김", "False") == "True" ? Visibility.Hidden : Visibility.Visible;
            // Totals are set to Hidden, not Collapsed, so the footer keeps its layout space when
            // the totals are concealed.
            txtTotSupl.Visibility = db;
            txtTotVat.Visibility = db;
            txtTotDc.Visibility = db;
            txtTotAmt.Visibility = db;
            txtTotAmtTaxation.Visibility = db;
            txtTotAmtTaxFree.Visibility = db;
            txtTotQty.Visibility = db;
            txtRecvAmt.Visibility = db;
            txtRecvDc.Visibility = db;
            txtRecvTot.Visibility = db;
            txtPreBala.Visibility = db;
            txtBalance.Visibility = db;

            //전표 분류명 숨김/표기
            if (m_cfgForm.GetValue("전표분류명표기", "True") == "True")
            {
                // When category names are shown they are only offered in the column chooser,
                // leaving the user's own visibility choice alone; when not shown they are
                // force-hidden.
                dataGrid1.Columns.GetColumnByFieldName("pclassnm1").ShowInColumnChooser = true;
                dataGrid1.Columns.GetColumnByFieldName("pclassnm2").ShowInColumnChooser = true;
                dataGrid1.Columns.GetColumnByFieldName("pclassnm3").ShowInColumnChooser = true;
            }
            else
            {
                dataGrid1.SetColumnHidden("pclassnm1", true);
                dataGrid1.SetColumnHidden("pclassnm2", true);
                dataGrid1.SetColumnHidden("pclassnm3", true);
            }

            //기간 표시패널
            Modules.ControlsUtil.SetTabStop(termDate, false, KeyboardNavigationMode.Once);
            // The period panel and order grid are always removed from keyboard tab order
            // regardless of settings.
            Modules.ControlsUtil.SetTabStop(dataGrid_Order, false, KeyboardNavigationMode.Once);

            // Layout restore only happens on the first configuration pass, not when settings are
            // reapplied later.
            if (_isFirst)
            {
                int tabIndex;
                // A stored index of -1 means the detail panel was closed when the window last
                // closed (see Window_Closing), so neither the panel tab nor row heights are
                // restored.
                if (int.TryParse(m_cfgForm.GetValue("detailPanelTabIndex", "-1"), out tabIndex) && tabIndex != -1)
                {
                    // Raising Click after setting IsChecked makes the panel open exactly as a user
                    // click would. Index 2 has no case, so it opens no tab but still reaches the
                    // row height restore below.
                    switch (tabIndex)
                    {
                        case 0:
                            btnPriceInfo.IsChecked = true;
                            btnPriceInfo.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                            break;
                        case 1:
                            btnReturnInfo.IsChecked = true;
                            btnReturnInfo.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                            break;
                        case 3:
                            btnRenlevikInfo.IsChecked = true;
                            btnRenlevikInfo.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                            break;
                    }

                    // An empty layout version means the stored row heights predate this format, so
                    // they are ignored and version "1" is recorded for next time.
                    var gridLayoutVer = m_cfgForm.GetValue("grid1.LayoutVer", "");
                    if (gridLayoutVer == string.Empty)
                    {
                        m_cfgForm.SetValue("grid1.LayoutVer", "1");
                    }
                    else if (gridLayoutVer == "1")
                    {
                        // Only rows 0 and 2 are restored; row 1 is skipped, and these are the two
                        // heights Window_Closing saves.
                        for (var i = 0;  i < 3  ; ++i)
                        {
                            if (i == 1)
                                continue;

                            double height;
                            // Heights are stored as plain numbers and reapplied as star sizes. For
                            // example a stored "2.5" gives row 0 a 2.5* share, while "-1" or an
                            // unparsable value leaves the XAML height.
                            if (double.TryParse(m_cfgForm.GetValue(string.Format("grid1.Row[{0}].Height", i), "-1"), out height))
                            {
                                if (height > 0)
                                {
                                    grid1.RowDefinitions[i].Height = new GridLength(height, GridUnitType.Star);
                                }
                            }
                        }
                        // The current rowDef1 height is remembered after the restore so later
                        // toggling of the detail panel can return to it.
                        m_oldGridLen = rowDef1.Height;
                    }
                }
            }


            // autoOpen ends true only when both the auto-open memo setting and the move-cursor
            // setting are true. In that case Enter on the customer box no longer jumps to the next
            // control, leaving focus for the memo window.
            bool autoOpen = bool.Parse(m_cfgForm.GetValue("거래처메모창자동열기", "False"));

            if (autoOpen)
                autoOpen = bool.Parse(m_cfgForm.GetValue("거래처메모창커서위치이동", "True"));

            fbCustomer.EnterMoveNextControl = !autoOpen;

            // This footer setting is separate from the one above: it collapses dpSelectTotal
            // completely instead of hiding the total boxes.
            if (bool.Parse(m_cfgForm.GetValue("하단집계숨김", "False")) == false)
            {
                dpSelectTotal.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                dpSelectTotal.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            //조회 권한 체크
            if (!GVar.Auth.CheckAuth(this.GetType().Name, m_bizMode.ToString(), AuthorityType.VIEW_OR_USE))
            {
                // Users without view/use authority for this screen and biz mode get the window
                // closed before anything is focused or loaded.
                this.Close();
                return;
            }

            // Without input authority the screen stays viewable but all input is disabled, and new
            // slip and payment buttons are turned off.
            if (!GVar.Auth.GetValue(this.GetType().Name, m_bizMode.ToString(), AuthorityType.INPUT))
            {
                SetReadOnlyAuth(true);
                btnNew.IsEnabled = false;
                btnPay.IsEnabled = false;
            }

            // Focus is set first so that a later grid focus or NewSlipArgs call can override it.
            DoFirstFocus();
            if (m_args != null)
            {
                if (m_args.ContainsKey("dealdate"))
                {
                    // The caller's arguments must include dealdate for any preset slip; custcode
                    // must be a boxed int, since it is unboxed directly.
                    DateTime dealDate = Convert.ToDateTime(m_args["dealdate"]);
                    int custCode = m_args.ContainsKey("custcode") ? (int)m_args["custcode"] : 0;
                    string custName = m_args.ContainsKey("custname") ? m_args["custname"].ToString() : string.Empty;

                    // A new slip is only started when the passed date differs from the date picker
                    // or a real customer code (greater than 0) is given; otherwise the default
                    // screen stays as it is.
                    if (dealDate != dtpTradeDate.DateTime || custCode > 0)
                    {
                        NewSlipArgs(dealDate, custCode, custName);
                        return;
                    }
                }
            }
            else
            {
                // With no arguments, the grid gets focus only when a slip is already loaded
                // (MasterIndex above 0).
                if (MasterIndex > 0)
                    dataGrid1.Focus();
            }
        }

        private void Window_MdiTabActivated(object sender, DevExpress.Xpf.Docking.Base.DockItemActivatedEventArgs ea)
        {
            // The grid and txtMidx are passed to BugFixGridFocus every time the tab is activated,
            // before any reload.
            BugFixGridFocus(dataGrid1, txtMidx);

            // NeedRefreshState above 0 marks that another screen may have changed this slip; it is
            // only acted on when a slip is loaded.
            if (NeedRefreshState > 0 && MasterIndex > 0)
            {
                // State 2 forces a reload with no timestamp check. The focused row's seq is
                // captured first so the reload can return the cursor to the same line, and -1 is
                // used when there is no focused row or its seq is null.
                if (NeedRefreshState == 2)
                {
                    int seq = -1;
                    DataRowView drv = dataGrid1.GetRow(tableView1.FocusedRowHandle) as DataRowView;
                    if (drv != null && drv.Row["seq"] != DBNull.Value)
                    {
                        seq = (int)drv.Row["seq"];
                    }

                    RefreshDataTable(MasterIndex, seq);
                }
                else
                {
                    // Other refresh states compare the master's data_updated column in the
                    // database with the value loaded in m_dtRowMst, so the slip is reloaded only
                    // if it actually changed.
                    DateTime? updated = (DateTime?)GVar.Db.ExecuteScalarObject(string.Format("SELECT data_updated FROM {0} WHERE midx = {1}", MST_TABLE_NAME, MasterIndex));

                    // A null result is treated as the master no longer being available, so the
                    // screen falls back to an empty new slip without keeping the customer.
                    if (updated == null)
                    {
                        DoNewSlip(false);
                    }
                    else if (DateTime.Equals(updated.Value, (DateTime)m_dtRowMst["data_updated"]) == false)
                    {
                        int seq = -1;
                        DataRowView drv = dataGrid1.GetRow(tableView1.FocusedRowHandle) as DataRowView;
                        if (drv != null && drv.Row["seq"] != DBNull.Value)
                        {
                            seq = (int)drv.Row["seq"];
                        }

                        RefreshDataTable(MasterIndex, seq);

                    }
                }
            }
            else
            {
                // Without a pending refresh, IsMdiActiveYn is false when the detail table holds
                // exactly one row and true when it holds more; it stays unchanged if either table
                // is missing or empty.
                if (m_dtTableMst != null && m_dtTableMst.Rows.Count > 0
                    && m_dtTableDet != null && m_dtTableDet.Rows.Count > 0)
                {
                    if (m_dtTableDet.Rows.Count == 1)
                    {
                        IsMdiActiveYn = false;
                    }
                    else
                    {
                        IsMdiActiveYn = true;
                    }
                }

            }

            // The flag is cleared after every activation so the same change is not reloaded twice.
            NeedRefreshState = 0;
        }

        private void SetReadOnlyAuth(bool _isReadOnly)
        {
            // Repeating the current state is a no-op, so SetInputEnabled runs only on an actual
            // change.
            if (m_isReadOnlyAuth == _isReadOnly)
            {
                return;
            }
            m_isReadOnlyAuth = _isReadOnly;
            this.SetInputEnabled(!_isReadOnly);
        }

        private void DoFirstFocus()
        {
            // The trade date gets first focus only when it is a tab stop, which InitFormConfig
            // sets from the TabStop setting; otherwise focus starts at the customer box.
            if (dtpTradeDate.IsTabStop)
            {
                dtpTradeDate.Focus();
            }
            else
            {
                fbCustomer.Focus();
            }
        }

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // 사용자 커스텀 데이터 저장
            CustReleaseLock();

            // Version "1" is always written on close, which tells the next InitFormConfig that the
            // saved row heights are in the current format.
            m_cfgForm.SetValue("grid1.LayoutVer", "1");

            // Panel tab and row heights are saved only when the detail panel is open; otherwise -1
            // is stored for all three so the next open skips the restore.
            if (pnlProdDetail.Visibility == Visibility.Visible)
            {
                m_cfgForm.SetValue("detailPanelTabIndex", m_detailPanelTabIndex.ToString());

                // Height.Value is stored without its unit; InitFormConfig restores it as a star
                // value.
                m_cfgForm.SetValue("grid1.Row[0].Height", grid1.RowDefinitions[0].Height.Value.ToString());
                m_cfgForm.SetValue("grid1.Row[2].Height", grid1.RowDefinitions[2].Height.Value.ToString());

            }
            else
            {
                m_cfgForm.SetValue("detailPanelTabIndex", "-1");
                m_cfgForm.SetValue("grid1.Row[0].Height", "-1");
                m_cfgForm.SetValue("grid1.Row[2].Height", "-1");
            }
            // A loaded master whose detail table has at most one row is deleted as empty when the
            // window closes; MasterIndex -1 means nothing was loaded.
            if (MasterIndex != -1 && m_dtTableDet != null && m_dtTableDet.Rows.Count <= 1)
            {
                m_dbMst.DeleteEmptyMaster(MasterIndex);
            }

            // Grid layouts are saved after the common closing routine has run with the form
            // config.
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
            dataGrid_Order.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+F is tested before the switch so it opens the find window even though F alone
            // is not a handled key.
            if (e.Key == Key.F &&
                (System.Windows.Input.Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                ShowFindWindow();
                return;
            }

            // Each function key acts only with no modifier held, so combinations such as Shift+F2
            // pass through to the focused control; handled keys are marked so the grid does not
            // also process them.
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnNew);
                        e.Handled = true;
                    }
                    break;

                case Key.F3:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnFind);
                        e.Handled = true;
                    }
                    break;

                case Key.F4:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnDel);
                        e.Handled = true;
                    }
                    break;

                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPay);
                        e.Handled = true;
                    }
                    break;

                case Key.F6:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        // F6 and F8 click the same link button with different menu items.
                        ControlsUtil.PerformClick(btnLinkWin, mnuLinkWin2);
                        e.Handled = true;
                    }
                    break;

                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        // F7 jumps to the product search box only when it is enabled, but the key
                        // is consumed either way.
                        if (fbProduct.IsEnabled)
                        {
                            fbProduct.Focus();
                        }
                        e.Handled = true;
                    }
                    break;

                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnLinkWin, mnuLinkWin1);
                        e.Handled = true;
                    }
                    break;

                // WPF reports F10 and Alt combinations as Key.System, so the real key has to be
                // read from SystemKey.
                case Key.System:
                    if (e.SystemKey == Key.F10)
                    {
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        {
                            ControlsUtil.PerformClick(btnPrintDeal);
                            e.Handled = true;
                        }
                    }
                    else if (e.SystemKey == Key.I && e.KeyboardDevice.Modifiers == ModifierKeys.Alt)
                    {
                        ShowCustomerInfoWindow(fbCustomer.GetCodeToInt());
                        e.Handled = true;
                    }
                    break;

                case Key.F11:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrintTax);
                        e.Handled = true;
                    }
                    break;

                case Key.Escape:
                    // While a grid cell editor is open, Escape is left to the editor to cancel the
                    // edit instead of closing the window.
                    if (dataGrid1.View.ActiveEditor != null)
                    {
                        break;
                    }

                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;

                case Key.F12:
                    // Barcode printing needs at least one detail row, and the focused row must
                    // hold a product code; a zero code shows a message instead.
                    if (m_dtTableDet == null || m_dtTableDet.Rows.Count == 0)
                    {
                        MessageBox.Show(J3Main.Properties.Resources.Str04216);
                        break;
                    }
                    if (GMod.ConvertToInt(dataGrid1.GetFocusedRowCellValue("pcode").ToString()) == 0)
                    {
                        MessageBox.Show(J3Main.Properties.Resources.Str06713 + "\n" + J3Main.Properties.Resources.Str06712);
                        break;
                    }
                    MdiChildCommon panel = null;
                    // An already open barcode screen is looked up by its tag name so new items are
                    // added to it rather than opening a second one.
                    panel = (((MainWindow)Application.Current.MainWindow).GetPanelByTagName("BarCodePrintManageUC_", true));
                    // Clone copies only the schema, so dtDealDet receives just the selected rows;
                    // rows without a product code ("" or "0") are skipped.
                    var dtDealDet = m_dtTableDet.Clone();
                    foreach (var item in dataGrid1.SelectedItems)
                    {
                        var drDet = ((DataRowView)item).Row;
                        if (drDet["pcode"].ToString() == "" || drDet["pcode"].ToString() == "0") continue;
                        dtDealDet.Rows.Add(drDet.ItemArray);
                    }
                    dtDealDet.DefaultView.Sort = "seq";
                    // For an existing barcode panel every row is appended to that panel's current
                    // table.
                    if (panel != null)
                    {
                        foreach (DataRow dr in dtDealDet.Rows)
                            (panel as BarCodePrintManageUC).SetResult(int.Parse(dr["pcode"].ToString()), (panel as BarCodePrintManageUC).m_dtTable, double.Parse(dr["qty"].ToString()));
                        break;
                    }
                    else
                    {
                        // A new barcode screen is created and shown first. The first SetResult
                        // call is passed a null table and later calls pass the panel's m_dtTable,
                        // so the items go into the table started by the first call.
                        Type type = Type.GetType("J3Main.BarCodePrintManageUC");
                        panel = Activator.CreateInstance(type) as MdiChildCommon;
                        ((MainWindow)Application.Current.MainWindow).MdiChildShow(panel);
                        bool first = true;
                        foreach (DataRow dr in dtDealDet.Rows)
                        {
                            if (first)
                            {
                                (panel as BarCodePrintManageUC).SetResult(int.Parse(dr["pcode"].ToString()), null, double.Parse(dr["qty"].ToString()));
                                first = false;
                            }
                            else
                                (panel as BarCodePrintManageUC).SetResult(int.Parse(dr["pcode"].ToString()), (panel as BarCodePrintManageUC).m_dtTable, double.Parse(dr["qty"].ToString()));
                        }
                    }
                    break;
            }
        }

        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            // With the keep-customer setting on, the new slip keeps the current customer.
            var isKeepCust = m_cfgForm.GetValue("새전표거래처유지", "False") == "True";
            DoNewSlip(isKeepCust);
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            // The customer is passed to the search window only when this setting is on and a
            // customer is actually selected.
            var isKeepCust = m_cfgForm.GetValue("전표검색거래처유지", "False") == "True";

            // With the keep-search-window setting, the search window is modeless and reused;
            // otherwise a modal dialog is opened each time.
            if (m_cfgForm.GetValue("검색창유지", "False") == "True")
            {
                // Existing windows are matched by type and biz mode, so each mode has its own
                // search window.
                var findWindow = ControlsUtil.GetExistWindow(typeof(SaleFindWindow), m_bizMode.ToString());
                if (findWindow == null)
                {
                    // The office comes from the office combo when the AddonMarsaYn addon is on and
                    // from the logged-in user's office otherwise; the combo must then hold an int
                    // value.
                    if (fbCustomer.Code == string.Empty || isKeepCust == false)
                    {
                        if (GVar.ConfigDB.AddonMarsaYn)
                        {
                            findWindow = new SaleFindWindow(m_bizMode, (int)cmbOffice.SelectedValue);
                        }
                        else
                            findWindow = new SaleFindWindow(m_bizMode, GVar.LoginUser.OfficeCode);
                    }
                    else
                    {
                        if (GVar.ConfigDB.AddonMarsaYn)
                        {
                            findWindow = new SaleFindWindow(m_bizMode, fbCustomer.GetCodeToInt(), (int)cmbOffice.SelectedValue);
                        }
                        else
                            findWindow = new SaleFindWindow(m_bizMode, fbCustomer.GetCodeToInt(), GVar.LoginUser.OfficeCode);
                    }
                    // A modeless window is only shown here; loading its selection happens outside
                    // this method.
                    findWindow.Show();
                }
                else
                {
                    // A reused window is switched to the current customer only under the same
                    // keep-customer rule; otherwise it keeps its previous filter.
                    if (fbCustomer.Code != string.Empty && isKeepCust)
                    {
                        if (GVar.ConfigDB.AddonMarsaYn)
                        {
                            ((SaleFindWindow)findWindow).ChangeCustomer(fbCustomer.GetCodeToInt(),
                                fbCustomer.Text,
                                (int)cmbOffice.SelectedValue);
                        }
                        else
                            ((SaleFindWindow)findWindow).ChangeCustomer(fbCustomer.GetCodeToInt(),
                                fbCustomer.Text,
                                GVar.LoginUser.OfficeCode);
                    }
                    findWindow.Focus();
                }
            }
            else
            {
                // The modal path builds the window with the same customer and office rules as the
                // modeless one.
                SaleFindWindow findWindow;
                if (fbCustomer.Code == string.Empty || isKeepCust == false)
                {
                    if (GVar.ConfigDB.AddonMarsaYn)
                    {
                        findWindow = new SaleFindWindow(m_bizMode, (int)cmbOffice.SelectedValue);
                    }
                    else
                        findWindow = new SaleFindWindow(m_bizMode, GVar.LoginUser.OfficeCode);
                }
                else
                {
                    if (GVar.ConfigDB.AddonMarsaYn)
                    {
                        findWindow = new SaleFindWindow(m_bizMode, fbCustomer.GetCodeToInt(), (int)cmbOffice.SelectedValue);
                    }
                    else
                        findWindow = new SaleFindWindow(m_bizMode, fbCustomer.GetCodeToInt(), GVar.LoginUser.OfficeCode);
                }
                findWindow.Owner = this.Owner;
                // ShowDialog blocks until the search window closes; only an accepted result with a
                // master index above 0 reloads the slip, with seq -1 so no particular line is
                // refocused.
                var showed = findWindow.ShowDialog();
                if (showed == true)
                {
                    if (findWindow.ResultMasterIdx > 0)
                    {
                        RefreshDataTable(findWindow.ResultMasterIdx, -1);
                        dataGrid1.Focus();
                    }
                }
            }
        }
    }
}

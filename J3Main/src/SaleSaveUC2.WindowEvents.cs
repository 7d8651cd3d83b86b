/*
 * Configures and drives a sales or purchase slip screen whose behaviour depends on m_bizMode.
 * InitFormConfig reads per-form settings from m_cfgForm and shared settings from GVar.ConfigDB,
 * then uses them to set grid tab stops, column edit rights, panel visibility, the product search
 * box mode (m_fbboxType) and summary columns. On its first call it also restores the detail panel
 * tab and row heights. Window_Closing writes those same keys, so the two must keep matching key
 * names and value conventions. Window_ContentRendered checks permission and sets the first focus,
 * tab activation either reloads the slip or updates the unsaved-change flag, and
 * Window_PreviewKeyDown maps function keys to toolbar buttons, using m_fbboxType to choose which
 * box F7 focuses.
 */
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using J3Main.UserControls;
using MjLib;
using MjWpfForms;
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace J3Main {
     public partial class SaleSaveUC2 : MdiChildCommon {

          /// <summary>
          /// 화면갱신마다 호출함. 설정을 일시적으로 바꿨을 때, 갱신되어야 반영되는 설정들은 여기에 수록됨.
          /// </summary>
          private void InitFormConfig(bool _isFirst = false) {
               // The setting is compared to the exact text "True", so any other value, including
               // "true" in lower case, keeps the tax-type combo out of the tab order.
               cmbVattype.IsTabStop = m_cfgForm.GetValue("TabStop_세액구분", "False") == "True";

               // 기본 탭정지 대상
               // ★ 주의 : GridControl의 Columns.Name과 DataColumnName이 일치해야 함!
               m_gridTabStops = m_cfgForm.GetValue("MainGrid_TabStop2", "pname;qty;price").Split(';');
               // When the shared setting turns manual cost change off, buyprice and cost_self are
               // removed from the tab stops so Tab never lands on them. For example,
               // "pname;qty;buyprice" becomes pname, qty. bool.Parse throws if the stored value is
               // not a boolean text.
               if (!bool.Parse(GVar.ConfigDB.GetValue("수동원가변경", GVar.IsDefaultCostSelfValue.ToString()))) {
                    // Contains avoids rebuilding the array when the column is absent, and Where
                    // drops every occurrence of it, duplicates included.
                    if (m_gridTabStops.Contains("buyprice")) {
                         m_gridTabStops = m_gridTabStops.Where(x => x != "buyprice").ToArray();
                    }
                    if (m_gridTabStops.Contains("cost_self")) {
                         m_gridTabStops = m_gridTabStops.Where(x => x != "cost_self").ToArray();
                    }
               }
               // Each addon appends its own column by growing the array by one. This does not pile
               // up over repeated refreshes, because m_gridTabStops is rebuilt from the setting at
               // the start of every call. With both addons on, the default "pname;qty;price" gives
               // pname, qty, price, serialno, expiration_date.
               if (GVar.ConfigDB.AddonSerialManager) {
                    Array.Resize(ref m_gridTabStops, m_gridTabStops.Length + 1);
                    m_gridTabStops[m_gridTabStops.Length - 1] = "serialno";
               }
               //실제 유통기한 여부
               if (GVar.ConfigDB.AddonExpirationDate) {
                    Array.Resize(ref m_gridTabStops, m_gridTabStops.Length + 1);
                    m_gridTabStops[m_gridTabStops.Length - 1] = "expiration_date";
               }
               //유통기한 설정 여부
               if (GVar.ConfigDB.AddonExpriation) {
                    // Each of these three addons sets its own list of nine columns that are
                    // excluded from its check. When an addon is off, its field is not assigned
                    // here and keeps any earlier value.
                    string strCondition = "charge_name;price;box_price;dc;sup_amt;vat;tot_amt;remarks;taxno";
                    m_ExprationGridNoCheck = strCondition.Split(';');
               }
               //lot 번호 설정 여부
               if (GVar.ConfigDB.AddonLotManage) {
                    string strCondition = "charge_name;price;box_price;dc;sup_amt;vat;tot_amt;remarks;taxno";
                    m_LotCodeGridNoCheck = strCondition.Split(';');
               }
               //원진 설정 여부
               if (GVar.ConfigDB.AddonBelnenor) {
                    string strCondition = "charge_name;price;box_price;dc;sup_amt;vat;tot_amt;remarks;taxno";
                    m_LotGridNoCheck = strCondition.Split(';');
               }

               // The stock panel is shown by default. When it is hidden, ClearStock empties it so
               // stale stock figures are not left behind.
               pnlStock.Visibility = m_cfgForm.GetValue("재고표시", "True") == "True" ? Visibility.Visible : Visibility.Collapsed;
               if (pnlStock.Visibility != Visibility.Visible) {
                    ClearStock();
               }

               pnlTotProfit.Visibility = m_cfgForm.GetValue("전표이익률표시", "False") == "True" ? Visibility.Visible : Visibility.Collapsed;

               // In sale mode, buyprice becomes editable only when the form setting is on and the
               // user has edit rights on product management. The ReadOnly check means the style is
               // swapped only when the state actually changes. An unlocked column borrows the
               // price column's cell style, and a locked one gets the disabled style resource.
               if (m_bizMode == BizMode.SALE) {
                    if (m_cfgForm.GetValue("매입가바로적용", "False") == "True" && GVar.Auth.CheckAuth(typeof(ProductManageUC).Name, AuthorityType.EDIT)) {
                         if (dataGrid1.Columns["buyprice"].ReadOnly) {
                              dataGrid1.Columns["buyprice"].ReadOnly = false;
                              dataGrid1.Columns["buyprice"].CellStyle = dataGrid1.Columns["price"].CellStyle;
                         }
                    } else {
                         if (!dataGrid1.Columns["buyprice"].ReadOnly) {
                              dataGrid1.Columns["buyprice"].ReadOnly = true;
                              dataGrid1.Columns["buyprice"].CellStyle = Application.Current.FindResource("MjDataGrid_DisabledCellStyle") as Style;
                         }
                    }
                    // 실사원가 적용
                    m_bCostSelfYn = Convert.ToBoolean(GVar.ConfigDB.GetValue("수동원가변경", GVar.IsDefaultCostSelfValue.ToString()));
               }

               // The purchase-mode counterpart for saleprice. When it is enabled, the column is
               // also unhidden and offered in the column chooser. When it is disabled, the column
               // is only locked, not hidden.
               if (m_bizMode == BizMode.BUY) {
                    if (m_cfgForm.GetValue("매출가바로적용", "False") == "True" && GVar.Auth.CheckAuth(typeof(ProductManageUC).Name, AuthorityType.EDIT)) {
                         dataGrid1.SetColumnHidden("saleprice", false);
                         dataGrid1.Columns["saleprice"].ShowInColumnChooser = true;
                         if (dataGrid1.Columns["saleprice"].ReadOnly) {
                              dataGrid1.Columns["saleprice"].ReadOnly = false;
                              dataGrid1.Columns["saleprice"].CellStyle = dataGrid1.Columns["price"].CellStyle;
                         }
                    } else {
                         if (!dataGrid1.Columns["saleprice"].ReadOnly) {
                              dataGrid1.Columns["saleprice"].ReadOnly = true;
                              dataGrid1.Columns["saleprice"].CellStyle = Application.Current.FindResource("MjDataGrid_DisabledCellStyle") as Style;
                         }
                    }
               }

               // percentprice can be edited only in sale mode. In every other mode it is hidden
               // and removed from the column chooser on each call.
               if (m_bizMode == BizMode.SALE) {
                    if (m_cfgForm.GetValue("%단가입력_체크", "False") == "True") {
                         if (dataGrid1.Columns["percentprice"].ReadOnly) {
                              dataGrid1.Columns["percentprice"].ReadOnly = false;
                              dataGrid1.Columns["percentprice"].CellStyle = dataGrid1.Columns["pnorm"].CellStyle;
                         }
                    } else {
                         if (!dataGrid1.Columns["percentprice"].ReadOnly) {
                              dataGrid1.Columns["percentprice"].ReadOnly = true;
                              dataGrid1.Columns["percentprice"].CellStyle = Application.Current.FindResource("MjDataGrid_DisabledCellStyle") as Style;
                         }
                    }
               } else {
                    dataGrid1.Columns["percentprice"].ShowInColumnChooser = false;
                    dataGrid1.Columns["percentprice"].Visible = false;
               }
               // Chooses which price column the percentage price is based on. Any value other than
               // "0", "1" or "2" leaves m_iPercentPrice as it was.
               switch (m_cfgForm.GetValue("%단가입력_콤보", "0")) {
                    case "0":       // saleprice
                         m_iPercentPrice = "saleprice";
                         break;
                    case "1":       // buyprice
                         m_iPercentPrice = "buyprice";
                         break;
                    case "2":       // baseprice
                         m_iPercentPrice = "baseprice";
                         break;
               }


               // 상품검색박스종류
               if (GVar.ConfigDB.AddonRenlevik) {
                    // Each addon reads a different key for the box type. If both addons are on,
                    // the first one wins. If neither is on, m_fbboxType keeps its current value.
                    // int.Parse throws on non-numeric text.
                    m_fbboxType = int.Parse(m_cfgForm.GetValue("검색박스종류", "0"));
               } else if (GVar.ConfigDB.AddonAnimalTrace) {
                    m_fbboxType = int.Parse(m_cfgForm.GetValue("이력번호등록", "0"));
               }

               // Type 0 shows the normal product box and the same label for either addon. Type 1
               // shows a barcode lookup box for the first addon, or the traceability number panel
               // for the second, and the label of that panel depends on whether this is a sale or
               // a purchase.
               if (m_fbboxType == 0) {
                    // ★주의 : FindBox를 QuickFindBox보다 먼저 Visible상태로 하지 않으면 FindBox로 설정된 Width값이
                    //          QuickFindBox에 적용됨...
                    if (GVar.ConfigDB.AddonRenlevik) {
                         sp_Product.Visibility = Visibility.Visible;
                         sp_Product_find.Visibility = Visibility.Collapsed;
                         lbProductType.Content = J3Main.Properties.Resources.Str00069;
                         sp_Animalno.Visibility = Visibility.Collapsed;
                    } else if (GVar.ConfigDB.AddonAnimalTrace) {
                         sp_Product.Visibility = Visibility.Visible;
                         sp_Product_find.Visibility = Visibility.Collapsed;
                         lbProductType.Content = J3Main.Properties.Resources.Str00069;
                         sp_Animalno.Visibility = Visibility.Collapsed;
                    }
               } else if (m_fbboxType == 1) {
                    if (GVar.ConfigDB.AddonRenlevik) {
                         sp_Product.Visibility = Visibility.Collapsed;
                         sp_Product_find.Visibility = Visibility.Visible;
                         lbProductType.Content = "바코드 조회";
                         sp_Animalno.Visibility = Visibility.Collapsed;
                    } else if (GVar.ConfigDB.AddonAnimalTrace) {
                         sp_Product.Visibility = Visibility.Collapsed;
                         sp_Product_find.Visibility = Visibility.Collapsed;
                         sp_Animalno.Visibility = Visibility.Visible;
                         if (m_bizMode == BizMode.BUY) {
                              lbProductType.Content = "이력번호 등록";
                         } else if (m_bizMode == BizMode.SALE) {
                              lbProductType.Content = "이력번호 가져오기";
                         }
                    }
               }

               // The three classification-name columns are either offered in the column chooser or
               // hidden together.
               if (m_cfgForm.GetValue("전표분류명표기", "True") == "True") {
                    dataGrid1.Columns.GetColumnByFieldName("pclassnm1").ShowInColumnChooser = true;
                    dataGrid1.Columns.GetColumnByFieldName("pclassnm2").ShowInColumnChooser = true;
                    dataGrid1.Columns.GetColumnByFieldName("pclassnm3").ShowInColumnChooser = true;
               } else {
                    dataGrid1.SetColumnHidden("pclassnm1", true);
                    dataGrid1.SetColumnHidden("pclassnm2", true);
                    dataGrid1.SetColumnHidden("pclassnm3", true);
               }

               // 합계표 - 총수량 표시방법
               string strChkCurBoxQty = m_cfgForm.GetValue("집계총수량내품재계산", false.ToString());
               // m_lastChkCurBoxQty stores the last value applied, so the two quantity columns are
               // only touched when the setting changes between calls. On the first call,
               // col_sum_qty is left as the saved layout has it.
               if (m_lastChkCurBoxQty != strChkCurBoxQty) {
                    if (strChkCurBoxQty == true.ToString()) {
                         col_sum_cur_qty.Visible = true;
                         if (_isFirst == false) {
                              col_sum_qty.Visible = false;
                         }
                         // When GVar.IsBowlUse is set, the header lists an extra unit between box
                         // and single piece.
                         if (GVar.IsBowlUse) {
                              col_sum_cur_qty.Header = "박스/볼/낱개/총수량";
                         } else {
                              col_sum_cur_qty.Header = "박스/낱개/총수량";
                         }
                    } else {
                         col_sum_cur_qty.Visible = false;
                         if (_isFirst == false) {
                              col_sum_qty.Visible = true;
                         }
                    }
                    m_lastChkCurBoxQty = strChkCurBoxQty;
               }

               // On the first call, the saved detail tab is restored by checking its button and
               // raising Click, so the button's own handler runs as if the user had clicked it. A
               // value of -1, a non-numeric value, or an index outside 0 to 4 leaves all buttons
               // unchecked.
               if (_isFirst) {
                    int nTabIdx;
                    if (int.TryParse(m_cfgForm.GetValue("detailPanelTabIndex", "-1"), out nTabIdx) && nTabIdx != -1) {
                         if (nTabIdx == 0) {
                              btnPriceInfo.IsChecked = true;
                              btnPriceInfo.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
                         } else if (nTabIdx == 1) {
                              btnReturnInfo.IsChecked = true;
                              btnReturnInfo.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
                         } else if (nTabIdx == 2) {
                              btnAnimalInfo.IsChecked = true;
                              btnAnimalInfo.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
                         } else if (nTabIdx == 3) {
                              btnRenlevikInfo.IsChecked = true;
                              btnRenlevikInfo.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
                         } else if (nTabIdx == 4) {
                              btnSerialInfo.IsChecked = true;
                              btnSerialInfo.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
                         }

                         // An empty layout version means no heights were saved in this format yet,
                         // so the version is only marked "1". For version "1", rows 0 and 2 get
                         // their saved heights as star lengths, while row 1 keeps its own. A saved
                         // "-1", which Window_Closing writes when the panel is hidden, is not
                         // greater than zero and is skipped. This block only runs when a detail
                         // tab index was restored.
                         string layoutVer = m_cfgForm.GetValue("grid1.LayoutVer", "");
                         if (layoutVer == string.Empty) {
                              m_cfgForm.SetValue("grid1.LayoutVer", "1");
                         } else if (layoutVer == "1") {
                              for (int i = 0; i < 3; i++) {
                                   if (i == 1) continue;
                                   double newLen;
                                   if (double.TryParse(m_cfgForm.GetValue(string.Format("grid1.Row[{0}].Height", i), "-1"), out newLen)) {
                                        if (newLen > 0) {
                                             grid1.RowDefinitions[i].Height = new GridLength(newLen, GridUnitType.Star);
                                        }
                                   }
                              }
                              // Keeps rowDef1's height after the restore in m_oldGridLen.
                              m_oldGridLen = rowDef1.Height;
                         }
                    }
               } else {
                    // Later calls reload the sheet, passing -1.
                    RefreshSheetKeep(-1);
               }

               // 거래처창을 연다
               bool isOpenCustWin = bool.Parse(m_cfgForm.GetValue("거래처메모창자동열기", "False"));
               // 거래처에서 엔터키를 누르면 거래처창에 포커스가 이동한다
               if (isOpenCustWin) isOpenCustWin = bool.Parse(m_cfgForm.GetValue("거래처메모창커서위치이동", true.ToString()));

               // The Enter key moves on from the customer box only when the memo window is not set
               // to open automatically, or when it is set to open but the cursor setting is off.
               // For example, auto-open True with cursor move True gives EnterMoveNextControl =
               // false.
               fbCustomer.EnterMoveNextControl = !isOpenCustWin;

               // The bottom total panel is shown unless the hide setting is True. bool.Parse
               // throws on anything that is not a boolean text.
               if (!bool.Parse(m_cfgForm.GetValue("하단집계숨김", "False"))) {
                    dpSelectTotal.Visibility = Visibility.Visible;
               } else {
                    dpSelectTotal.Visibility = Visibility.Collapsed;
               }
          }
          private void Window_ContentRendered(object sender, EventArgs e) {

               // The permission check comes first. On failure the window closes and returns before
               // any data is loaded or focused.
               if (!GVar.Auth.CheckAuth(typeof(SaleSaveUC).Name, m_bizMode.ToString(), AuthorityType.VIEW_OR_USE, false, true, true)) {
                    Close();
                    return;
               }

               RefreshSumGridAll(false, true, true);

               if ( GVar.ConfigDB.AddonToolSmart && m_bizMode == BizMode.SALE) {
                    // Today's log is shown only in sale mode when that addon is on.
                    DisplayTodayLog();
               }

               DoFirstFocus();
               // A positive MasterIdx means an existing slip was opened, so focus moves from the
               // customer box to the grid and RefreshBalance is not called here.
               if (m_initParm.MasterIdx > 0) {
                    dataGrid1.Focus();
               } else {
                    RefreshBalance();
               }

               // When m_args contains custcode, a new slip starts for that customer, using
               // custname from the same arguments.
               if (m_args != null) {
                    if (m_args.ContainsKey("custcode")) {
                         NewSlipArgs(GMod.ConvertToInt(m_args["custcode"]), m_args["custname"].ToString());
                    }
               }

          }

          private void Window_MdiTabActivated(object sender, DevExpress.Xpf.Docking.Base.DockItemActivatedEventArgs ea) {
               // A positive NeedRefreshState makes activation reload the slip with
               // m_iLastRefreshMidx. Otherwise, a detail table with exactly one row counts as the
               // untouched initial state and clears IsMdiActiveYn, while more rows set it. Nothing
               // changes when either table is null or empty.
               if (NeedRefreshState > 0) {
                    RefreshSheetKeep(m_iLastRefreshMidx);
               } else {
                    // 수정한 경우 저장 안했다고 알림
                    if (m_dtTableMst != null && m_dtTableMst.Rows.Count > 0 && m_dtTableDet != null && m_dtTableDet.Rows.Count > 0) {
                         //row의 길이가 1일경우 아직 저장을 안한 경우. 완전 초기값.
                         if (m_dtTableDet.Rows.Count == 1) {
                              IsMdiActiveYn = false;
                         } else {
                              IsMdiActiveYn = true;
                         }
                    }
               }
               // The flag is reset on every activation, so a requested reload runs once.
               NeedRefreshState = 0;
          }

          private void SetReadOnlyAuth(bool _isReadOnly) {
               // Returns early when the state is unchanged, so SetInputEnabled is not called
               // again.
               if (m_isReadOnlyAuth == _isReadOnly) return;
               m_isReadOnlyAuth = _isReadOnly;
               SetInputEnabled(!_isReadOnly);
          }

          private void DoFirstFocus() {
               fbCustomer.Focus();
          }

          private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e) {
               // The customer lock is released first, before any settings are written.
               CustReleaseLock();

               // A SelectedIndex of -1 means nothing is selected, and the previous saved index is
               // kept.
               if (cmbDateKind.SelectedIndex >= 0) {
                    m_cfgForm.SetValue("cmbDateKind.SelectedIndex", cmbDateKind.SelectedIndex.ToString());
               }

               // The version and heights written here are what InitFormConfig's first call reads
               // back. A hidden detail panel stores -1 for the tab and the heights, which makes
               // the restore skip them on the next open.
               m_cfgForm.SetValue("grid1.LayoutVer", "1");

               if (pnlProdDetail.Visibility == Visibility.Visible) {
                    m_cfgForm.SetValue("detailPanelTabIndex", m_detailPanelTabIndex.ToString());

                    m_cfgForm.SetValue("grid1.Row[0].Height", grid1.RowDefinitions[0].Height.Value.ToString());
                    m_cfgForm.SetValue("grid1.Row[2].Height", grid1.RowDefinitions[2].Height.Value.ToString());
               } else {
                    m_cfgForm.SetValue("detailPanelTabIndex", "-1");

                    m_cfgForm.SetValue("grid1.Row[0].Height", "-1");
                    m_cfgForm.SetValue("grid1.Row[2].Height", "-1");
               }

               // Empty masters are deleted before the common closing logic runs and before both
               // grid layouts are saved.
               DeleteEmptyMasters();
               ClosingCommon(m_cfgForm);
               dataGrid1.MjSaveLayout();
               dataGridSum.MjSaveLayout();
          }


          private void Window_PreviewKeyDown(object sender, KeyEventArgs e) {
               // Ctrl+F is checked before the switch and returns at once, so F itself never
               // reaches the key cases.
               if (e.Key == Key.F && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control) {
                    ShowFindWindow();
                    return;
               }

               switch (e.Key) {
                    case Key.F2:
                         // Most shortcuts fire only when no modifier is held at all, so Shift+F2
                         // or Alt+F2 do nothing here.
                         if (e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                              btnNew.PerformClick();
                              e.Handled = true;
                         }
                         break;
                    case Key.F3:
                         // A plain F3 focuses the customer box without setting Handled, so the key
                         // keeps routing. Ctrl+F3 runs the find button.
                         if (e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                              fbCustomer.Focus();
                         } else if (e.KeyboardDevice.Modifiers == ModifierKeys.Control) {
                              btnFind.PerformClick();
                              e.Handled = true;
                         }
                         break;
                    case Key.F4:
                         if (e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                              btnDel.PerformClick();
                              e.Handled = true;
                         }
                         break;
                    case Key.F5:
                         if (e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                              btnPay.PerformClick();
                              e.Handled = true;
                         }
                         break;
                    case Key.F6:
                         if (e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                              btnLinkWin.PerformClick(mnuLinkWin2);
                              e.Handled = true;
                         }
                         break;
                    case Key.F7:
                         if (e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                              // In box type 0, F7 focuses the product box. In type 1, it focuses
                              // the barcode text box. Both depend on fbProduct.IsEnabled, which
                              // stops input when the product box is disabled.
                              if (m_fbboxType == 0) {
                                   if (fbProduct.IsEnabled) fbProduct.Focus();
                              } else if (m_fbboxType == 1) {
                                   if (fbProduct.IsEnabled) txtProductFind.Focus();
                              }
                              e.Handled = true;
                         } else if (e.KeyboardDevice.Modifiers == ModifierKeys.Control && (GVar.Db.DbUser.Contains("labeluser_a") || GVar.Db.DbUser.Contains("labeluser_b") || GVar.Db.DbUser.Contains("labeluser_c"))) {
                              btnPrintLabel.PerformClick();
                              e.Handled = true;
                         }

                         break;
                    case Key.F8:
                         if (e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                              btnLinkWin.PerformClick(mnuLinkWin1);
                              e.Handled = true;
                         }
                         break;
                    case Key.F9:
                         if (e.KeyboardDevice.Modifiers == ModifierKeys.Control && (GVar.Db.DbUser.Contains("labeluser_a") || GVar.Db.DbUser.Contains("labeluser_b") || GVar.Db.DbUser.Contains("labeluser_c"))) {
                              btnPrintLabelSettings.PerformClick();
                              e.Handled = true;
                         }

                         break;
                    case Key.F10:
                         break;
                    case Key.F11:
                         if (e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                              btnPrintTax.PerformClick();
                              e.Handled = true;
                         }
                         break;
                    case Key.F12:
                         // F12 needs at least one detail row and one selected grid row, and shows
                         // a message and returns if either is missing.
                         if (m_dtTableDet == null || m_dtTableDet.Rows.Count == 0) {
                              MessageBox.Show(J3Main.Properties.Resources.Str04216);
                              return;
                         }
                         if (dataGrid1.SelectedItems.Count == 0) {
                              MessageBox.Show(J3Main.Properties.Resources.Str06713 + "\n" + J3Main.Properties.Resources.Str06712);
                              return;
                         }

                         // Looks for an open barcode print panel by its tag name.
                         MdiChildCommon mdccRegist = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(typeof(BarCodePrintManageUC).Name + "_", true);

                         // Clone copies only the schema. Each selected row is then copied in, and
                         // rows whose pcode is empty or "0" are skipped.
                         DataTable dtPCodePrint = m_dtTableDet.Clone();
                         foreach (var item in dataGrid1.SelectedItems) {
                              DataRow dr = ((DataRowView)item).Row;

                              if (dr["pcode"].ToString() == "" || dr["pcode"].ToString() == "0") {
                                   continue;
                              }

                              dtPCodePrint.Rows.Add(dr.ItemArray);
                         }

                         dtPCodePrint.DefaultView.Sort = "seq";

                         // An open print panel gets each row added to its existing table, together
                         // with the row's qty.
                         if (mdccRegist != null) {
                              // 상품 선택 후 F12 눌러서 해당 상품 바코드 프린트
                              foreach (DataRow dr in dtPCodePrint.Rows) {
                                   ((BarCodePrintManageUC)mdccRegist).SetResult(Convert.ToInt32(dr["pcode"].ToString()), ((BarCodePrintManageUC)mdccRegist).m_dtTable, Convert.ToDouble(dr["qty"].ToString()));
                              }
                              break;
                         } else {
                              // 상품 선택 후 F12 눌러서 해당 상품 바코드 프린트
                              mdccRegist = Activator.CreateInstance(Type.GetType(typeof(BarCodePrintManageUC).FullName)) as MdiChildCommon;

                              ((MainWindow)Application.Current.MainWindow).MdiChildShow(mdccRegist);

                              // A newly created panel gets null for its first row, so the first
                              // SetResult starts with no table, and each later row is added to the
                              // panel's m_dtTable. pcode must parse as Int32 and qty as Double.
                              bool isFirst = true;
                              foreach (DataRow dr in dtPCodePrint.Rows) {
                                   if (isFirst == true) {
                                        ((BarCodePrintManageUC)mdccRegist).SetResult(Convert.ToInt32(dr["pcode"].ToString()), null, Convert.ToDouble(dr["qty"].ToString()));
                                        isFirst = false;
                                   } else {
                                        ((BarCodePrintManageUC)mdccRegist).SetResult(Convert.ToInt32(dr["pcode"].ToString()), ((BarCodePrintManageUC)mdccRegist).m_dtTable, Convert.ToDouble(dr["qty"].ToString()));
                                   }
                              }

                              break;
                         }

                    case Key.System:
                         if (e.SystemKey == Key.F10) {
                              if (e.KeyboardDevice.Modifiers == 0) {
                                   btnPrintDeal.PerformClick();
                                   e.Handled = true;
                              }
                         } else if (e.SystemKey == Key.I) {
                              if (e.KeyboardDevice.Modifiers == ModifierKeys.Alt) {
                                   // Opens the customer info window, passing
                                   // fbCustomer.GetCodeToInt(0).
                                   ShowCustomerInfoWindow(fbCustomer.GetCodeToInt(0));
                                   e.Handled = true;
                              }
                         }
                         break;

                    case Key.Escape:
                         // 품목 또는 합계 에디트모드 상태
                         if (dataGrid1.View.ActiveEditor != null) return;

                         if (e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                              // A plain Escape closes the window through the close button.
                              btnClose.PerformClick();
                              e.Handled = true;
                         }

                         break;
               }
          }
     }
}

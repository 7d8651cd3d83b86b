/*
 * Sets up and handles the sales/purchase list panel: it configures the detail grid's columns from
 * the business mode, the connected database user, add-on flags and licences, and it reacts to
 * window, keyboard and search-control events. The shared m_bizMode drives most branches, so a sale
 * panel and a purchase panel show different columns and shortcuts. Data reloads all go through
 * DoRefreshSheet, which date controls, the find dialog and tab activation call after changing
 * their inputs. Other panels (slip entry, barcode printing) are opened or reused through the main
 * window's MDI helpers and fed the current customer or selected rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NAudio.Wave;


namespace J3Main
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class SaleManageUC : MdiChildCommon
    {
        /// <summary>
        /// 그리드 초기화
        /// </summary>
        private void InitSpread()
        {
            // Styling is applied first, before any column is hidden or retyped.
            dataGrid1.SetMjStyle(m_cfgGrid, this);

            if (m_bizMode == BizMode.SALE)
            {
                // Only two specific database accounts in sale mode get the POS template, and the
                // sum grid reuses the detail grid's template so both look alike.
                if (GVar.Db.DbUser == "custdb01" || GVar.Db.DbUser == "custdb02")
                {
                    dataGrid1.Template = (ControlTemplate)FindResource("PosControlTemplate");
                    dataGridSum.Template = dataGrid1.Template;
                }
            }

            // Creator and updater columns share one employee list, each fetched by its own call;
            // the three code columns take dictionaries by group number.
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColTaxType.ItemsSource = GMod.GetCodeDictionary(4);
            cmbColInputType.ItemsSource = GMod.GetCodeDictionary(7);
            cmbColAcntStat.ItemsSource = GMod.GetCodeDictionary(24);

            if (m_bizMode == BizMode.SALE)
            {
                // In sale mode the purchase-side price, profit and cost columns are hidden;
                // cost_self is hidden again below when the manual cost option is off.
                dataGrid1.SetColumnHidden("buyprice", true);
                dataGrid1.SetColumnHidden("buy_profit_rate", true);
                dataGrid1.SetColumnHidden("dealnum", true); //2019-06-11 매입에도 동일
                dataGrid1.SetColumnHidden("cost_amt", true);
                dataGrid1.SetColumnHidden("receipt_yn", true);
                dataGrid1.SetColumnHidden("cost_self", true);
            }

            // With this add-on, only administrators see who created or updated a row.
            if (GVar.ConfigDB.AddonToolSmart && GVar.LoginUser.IsAdmin == false)
            {
                dataGrid1.SetColumnHidden("data_created", true);
                dataGrid1.SetColumnHidden("data_updated", true);
            }

            if (GVar.ConfigDB.AddonProjectManage == false)
            {
                dataGrid1.SetColumnHidden("gcode", true);
                dataGrid1.SetColumnHidden("const_name", true);
            }

            if (GVar.ConfigDB.AddonBoxPrice == false)
            {
                dataGrid1.SetColumnHidden("box_price", true);
            }
            else
            {
                // Box price is formatted with the price precision and can be re-shown from the
                // column chooser.
                dataGrid1.SetColumnTypeNumber("box_price", GVar.ConfigDB.OptPriceDecNum);
                dataGrid1.Columns.GetColumnByFieldName("box_price").ShowInColumnChooser = true;
            }

            // The option is stored as text; when it is absent the global default is used, so
            // Convert.ToBoolean must get "True" or "False".
            if (Convert.ToBoolean(GVar.ConfigDB.GetValue("수동원가변경", GVar.IsDefaultCostSelfValue.ToString())) == false)
            {
                dataGrid1.SetColumnHidden("cost_self", true);
            }

            // Pack columns are only hidden when currently visible, so a layout that already hides
            // them is left as is.
            if (!GVar.IsBoxUse && dataGrid1.Columns["packqty"].Visible)
            {
                dataGrid1.SetColumnHidden("packqty", true);
            }

            if (!GVar.IsBowlUse && dataGrid1.Columns["bowlpackqty"].Visible)
            {
                dataGrid1.SetColumnHidden("bowlpackqty", true);
            }

            // Box and piece quantities both follow the box setting, bowl quantity follows the bowl
            // setting; all three show whole numbers.
            dataGrid1.SetColumnHidden("box_qty", !GVar.IsBoxUse);
            dataGrid1.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
            dataGrid1.SetColumnHidden("pce_qty", !GVar.IsBoxUse);
            dataGrid1.SetColumnTypeNumber("box_qty", 0);
            dataGrid1.SetColumnTypeNumber("bowl_qty", 0);
            dataGrid1.SetColumnTypeNumber("pce_qty", 0);

            if (GVar.License.IsAcntDbLicensed == false && dataGrid1.Columns["acnt_stat"].Visible)
            {
                dataGrid1.SetColumnHidden("acnt_stat", true);
            }

            if (GVar.ConfigDB.AddonSaleDelivery == false)
            {
                dataGrid1.SetColumnHidden("consignee_name", true);
                dataGrid1.SetColumnHidden("consignee_zipcode", true);
                dataGrid1.SetColumnHidden("consignee_addr_m", true);
                dataGrid1.SetColumnHidden("consignee_addr_d", true);
                dataGrid1.SetColumnHidden("consignee_telno", true);
                dataGrid1.SetColumnHidden("consignee_hpno", true);
                dataGrid1.SetColumnHidden("transport_msg", true);
                dataGrid1.SetColumnHidden("tracking_number", true);
            }
            // Three accounts keep the order number column and get receiver-oriented header text;
            // every other account hides the order number instead.
            if (GVar.Db.DbUser == "custdb03" || GVar.Db.DbUser == "custdb04" || GVar.Db.DbUser == "custdb05")
            {
                col_consignee_name.Header = "수령자명";
                col_consignee_zipcode.Header = "수령자우편번호";
                col_consignee_addr_m.Header = "수령자주소";
                col_consignee_addr_d.Header = "수령자상세주소";
                col_consignee_telno.Header = "수령자전화번호";
                col_consignee_hpno.Header = "수령자핸드폰";
                col_transport_msg.Header = "배송시요구사항";
            }
            else
            {
                dataGrid1.SetColumnHidden("orderno", true);
            }

            // Quantity, price and amount columns each take their own configured decimal count, so
            // changing one option changes only that group of columns.
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);

            dataGrid1.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptPriceDecNum);
            // The profit rate shows as a percentage with two decimals.
            dataGrid1.SetColumnTypePercent("buy_profit_rate", 2, true);
            dataGrid1.SetColumnTypeNumber("cost_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("cost_self", GVar.ConfigDB.OptAmtDecNum);

            // These five columns appear only when this add-on is on, in both modes.
            dataGrid1.SetColumnHidden("autobuy_yn", !GVar.ConfigDB.AddonSoltelio);
            dataGrid1.SetColumnHidden("jqty", !GVar.ConfigDB.AddonSoltelio);
            dataGrid1.SetColumnHidden("color_name", !GVar.ConfigDB.AddonSoltelio);
            dataGrid1.SetColumnHidden("factoryreferralno", !GVar.ConfigDB.AddonSoltelio);
            dataGrid1.SetColumnHidden("cargoinvoiceno", !GVar.ConfigDB.AddonSoltelio);

            if (GVar.ConfigDB.AddonSoltelio == true)
            {
                dataGrid1.Columns["maker_name"].Header = Properties.Resources.Str04214;
                dataGrid1.Columns["pcode2"].Header = Properties.Resources.Str04215;
            }

            if (m_bizMode == BizMode.SALE)
            {
                dataGrid1.SetColumnTypeNumber("saleprice", 0);
                dataGrid1.Columns["saleprice"].ShowInColumnChooser = true;
            }

            // Rows are grouped by deal date.
            dataGrid1.GroupBy(col_dealdate);
            
            // The inspection checker columns become selectable only when the web-link add-on is on
            // in sale mode.
            if (GVar.ConfigDB.AddonWeblink && m_bizMode == BizMode.SALE)
            {
                cmbColChecker.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
                dataGrid1.SetColumnTypeNumber("check_qnt", GVar.ConfigDB.OptQtyDecNum);
                col_check_qnt.ShowInColumnChooser = true;
                col_check_bigo.ShowInColumnChooser = true;
                col_checker.ShowInColumnChooser = true;
            }

            // Without web link, the fish and inspection columns are hidden and removed from the
            // chooser; with it, inspection columns still apply only to sale mode.
            if (GVar.ConfigDB.AddonWeblink == false)
            {
                dataGrid1.Columns.GetColumnByFieldName("fish_qty").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("fish_qty").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("inspection_qty").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("inspection_qty").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("inspection_price").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("inspection_price").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("lossrate").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("lossrate").ShowInColumnChooser = false;
            }
            else
            {
                dataGrid1.SetColumnTypeNumber("fish_qty", GVar.ConfigDB.OptQtyDecNum);

                if (m_bizMode != BizMode.SALE)
                {
                    dataGrid1.Columns.GetColumnByFieldName("inspection_qty").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("inspection_qty").ShowInColumnChooser = false;
                    dataGrid1.Columns.GetColumnByFieldName("inspection_price").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("inspection_price").ShowInColumnChooser = false;
                    dataGrid1.Columns.GetColumnByFieldName("lossrate").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("lossrate").ShowInColumnChooser = false;
                }
                else
                {
                    dataGrid1.SetColumnTypeNumber("inspection_qty", GVar.ConfigDB.OptQtyDecNum);
                    dataGrid1.SetColumnTypeNumber("inspection_price", GVar.ConfigDB.OptPriceDecNum);
                    // Loss rate shows as a percentage with one decimal.
                    dataGrid1.SetColumnTypePercent("lossrate", 1, true);
                }
            }

            if (GVar.ConfigDB.AddonAllalor == false)
            {
                dataGrid1.Columns.GetColumnByFieldName("dc_bigo").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("dc_bigo").ShowInColumnChooser = false;
            }
            
            // InitSpread2 runs before the settings below, so the visibility set after it wins for
            // those columns.
            InitSpread2();

            // Both result columns are set explicitly in each branch, so earlier layout state
            // cannot leave them visible outside sale mode.
            if (GVar.ConfigDB.AddonSaleOutResult && m_bizMode == BizMode.SALE)
            {
                dataGrid1.Columns["saleoutresult"].Visible = true;
                dataGrid1.Columns["saleoutresult_date"].Visible = true;
            }
            else
            {
                dataGrid1.Columns["saleoutresult"].Visible = false;
                dataGrid1.Columns["saleoutresult_date"].Visible = false;
            }
            
            // The slip print count is visible only in sale mode for two specific accounts; every
            // other case hides it and drops it from the chooser.
            if ( m_bizMode == BizMode.SALE && (GVar.Db.DbUser == "custdb06" || GVar.Db.DbUser == "custdb07") ) //전표 출력회수 표기
            {
                dataGrid1.Columns.GetColumnByFieldName("receipt_print_cnt").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("receipt_print_cnt").ShowInColumnChooser = true;
            }
            else
            {
                dataGrid1.Columns.GetColumnByFieldName("receipt_print_cnt").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("receipt_print_cnt").ShowInColumnChooser = false;
            }

        }

        /// <summary>
        /// 주요 폼설정
        /// </summary>
        private void InitFormConfig()
        {
            // Same stored option as used for cost_self in InitSpread; in purchase mode
            // m_bCostSelfYn is left unchanged.
            if (m_bizMode == BizMode.SALE) 
                m_bCostSelfYn = Convert.ToBoolean(GVar.ConfigDB.GetValue("수동원가변경", GVar.IsDefaultCostSelfValue.ToString()));
            // Tab stop is enabled only when the stored text is exactly "True"; a missing key
            // yields "False".
            cmbVattype.IsTabStop = m_cfgForm.GetValue("TabStop_세액구분", "False") == "True";
        }

        /// <summary>
        /// 윈도우 활성화 이벤트
        /// 찾기 폼에서 호출할 수도 있음. 이 때는 기초자료 리프레시로 전표 리프레시가 걸리지만, 기초자료가 다를 수 있기 때문
        /// </summary>
        /// <param name="sender">이벤트 발생자</param>
        /// <param name="e">이벤트 인자</param>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Without view-or-use permission for this panel type and mode, the panel closes before
            // any data is loaded.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, m_bizMode.ToString(), AuthorityType.VIEW_OR_USE, false, true, true))
            {
                Close();
                return;
            }

            // Sum grids are refreshed before the focus moves to the customer box.
            RefreshSumGridAll(false, false);
            DoFirstFocus();

            // With a customer already set, the customer-found handler takes over and
            // RefreshBalance is not called here.
            if (fbCustomer.Code != string.Empty)
            {
                fbCustomer_AfterFind(fbCustomer, true);
                return;
            }

            RefreshBalance();
        }

        /// <summary>
        /// 초기 포커스 위치 지정
        /// </summary>
        private void DoFirstFocus()
        {
            fbCustomer.Focus();
        }

        /// <summary>
        /// 폼 닫히기전 발생하는 이벤트
        /// </summary>
        /// <param name="sender">이벤트 발생자</param>
        /// <param name="e">이벤트 인자</param>
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // The customer lock is released before settings and layouts are written.
            CustReleaseLock();

            // The date-kind index is stored into m_cfgForm before ClosingCommon receives that
            // config, so it is saved with the rest.
            m_cfgForm.SetValue("cmbDateKind.SelectedIndex", cmbDateKind.SelectedIndex.ToString());
            ClosingCommon(m_cfgForm);

            this.dataGrid1.MjSaveLayout();
            this.dataGridSum.MjSaveLayout();
        }


        private void Window_MdiTabActivated(object sender, DevExpress.Xpf.Docking.Base.DockItemActivatedEventArgs e)
        {
            // The first activation only clears the flag and reloads nothing.
            if (m_isFirstActivate)
            {
                m_isFirstActivate = false;
                return;
            }

            // A positive NeedRefreshState triggers a reload: value 1 passes true to
            // DoRefreshSheet, any other positive value passes false, both with index -1, then the
            // state resets to 0 so the next activation does not reload again.
            if (this.NeedRefreshState > 0)
            {
                DoRefreshSheet(this.NeedRefreshState == 1, -1);
                this.RefreshBalance();
                this.NeedRefreshState = 0;
                return;
            }
        }


        /// <summary>
        /// 키다운 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Most shortcuts act only with no modifier key held, click the matching button so its
            // own handler runs, and mark the key handled.
            switch (e.Key)
            {
                case Key.F2:     // 신규
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnNew);
                        e.Handled = true;
                    }
                    return;

                case Key.F3:     // 거래처 찾기
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        fbCustomer.Focus();
                        e.Handled = true;
                    }
                    return;

                case Key.F4:     // 삭제
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnDel);
                        e.Handled = true;
                    }
                    return;

                case Key.F5:     // 결제
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPay);
                        e.Handled = true;
                    }
                    return;

                // WPF reports F10 as Key.System, with the real key in SystemKey, so F10 must be
                // matched here and not as Key.F10.
                case Key.System:     // 전표출력
                    if ((e.SystemKey == Key.F10) && (e.KeyboardDevice.Modifiers == ModifierKeys.None))
                    {
                        ControlsUtil.PerformClick(btnPrintDeal);
                        e.Handled = true;
                    }
                    return;

                case Key.F11:     // 거래명세서 출력
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrintTax);
                        e.Handled = true;
                    }
                    return;

                // F12 checks no modifier keys, unlike the other shortcuts.
                case Key.F12:       // 바코드 출력
                    // Nothing is printed when the list is empty or was never loaded.
                    if ((m_dtTableMain == null) || (m_dtTableMain.Rows.Count == 0))
                    {
                        MessageBox.Show(Properties.Resources.Str04216); return;
                    }
                    // The focused row must have a product code other than 0; a row without a
                    // product shows two joined messages.
                    if (GMod.ConvertToInt(dataGrid1.GetFocusedRowCellValue("pcode").ToString()) == 0)
                    {
                        MessageBox.Show(Properties.Resources.Str06713 + "\n" + Properties.Resources.Str06712);
                        return;
                    }

                    // An already open barcode panel is looked up so the rows can be added to it
                    // rather than opening a second one.
                    MdiChildCommon fp = ((MainWindow)(Application.Current.MainWindow)).GetPanelByTagName("BarCodePrintManageUC_", true);
                    // Clone copies only the columns, giving an empty table with the list's schema.
                    DataTable dtTmp = m_dtTableMain.Clone();

                    foreach (DataRowView drv in dataGrid1.SelectedItems)
                    {
                        DataRow dr = drv.Row;
                        // Selected rows without a product code, empty or "0", are skipped.
                        if (dr["pcode"].ToString() == "" || dr["pcode"].ToString() == "0")
                            continue;
                        dtTmp.Rows.Add(dr.ItemArray);
                    }
                    dtTmp.DefaultView.Sort = "dealdate, midx, seq";

                    // For an existing panel each row is passed together with the panel's current
                    // table.
                    if (fp != null)
                    {
                        foreach(DataRow dr in dtTmp.Rows)
                        {
                            ((BarCodePrintManageUC)fp).SetResult(Int32.Parse(dr["pcode"].ToString()), ((BarCodePrintManageUC)fp).m_dtTable, double.Parse(dr["qty"].ToString()));
                        }
                        return;
                    }

                    // No panel was open, so one is created from its type name and shown before
                    // rows are passed.
                    fp = System.Activator.CreateInstance(Type.GetType("J3Main.BarCodePrintManageUC")) as MdiChildCommon;
                    ((MainWindow)(Application.Current.MainWindow)).MdiChildShow(fp);

                    bool isFirst = true;
                    foreach (DataRow dr in dtTmp.Rows)
                    {
                        // The first row of a new panel passes null instead of a table; every later
                        // row passes the panel's m_dtTable.
                        if (isFirst)
                        {
                            ((BarCodePrintManageUC)fp).SetResult(Int32.Parse(dr["pcode"].ToString()), null, double.Parse(dr["qty"].ToString()));
                            isFirst = false;
                        }
                        else
                        {
                            ((BarCodePrintManageUC)fp).SetResult(Int32.Parse(dr["pcode"].ToString()), ((BarCodePrintManageUC)fp).m_dtTable, double.Parse(dr["qty"].ToString()));
                        }
                    }
                    return;

                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    return;
            }
        }

        /// <summary>
        /// 검색조건의 일자옵션 선택변경 이벤트
        /// </summary>
        /// <param name="sender">이벤트 발생자</param>
        /// <param name="e">이벤트 인자</param>
        private void cmbDateKind_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 shows the first date panel; any other index shows the month panel.
            if (cmbDateKind.SelectedIndex == 0)
            {
                pnlDateKind0.Visibility = Visibility.Visible;
                pnlDateKind1.Visibility = Visibility.Collapsed;
            }
            else
            {
                pnlDateKind1.Visibility = Visibility.Visible;
                pnlDateKind0.Visibility = Visibility.Collapsed;
            }

            // With nothing removed (the first selection), only the panels switch and no reload
            // happens.
            if (e.RemovedItems.Count == 0) return;

            DoRefreshSheet(false);
        }

        /// <summary>
        /// 검색조건의 날짜 일자 변경 이벤트
        /// </summary>
        /// <param name="sender">이벤트 발생자</param>
        /// <param name="e">이벤트 인자</param>
        private void dtpDate_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            // Only month mode reacts; the button text follows the picker in year-month form.
            if (cmbDateKind.SelectedIndex == 1)
            {
                btnDate.Content = dtpDate.DateTime.ToString("yyyy-MM");
                // No reload during the first query or while the picker's Tag is set.
                if (m_isFirstQuery || dtpDate.Tag != null)
                {
                    return;
                }
                DoRefreshSheet(false);
            }
        }

        /// <summary>
        /// 검색조건의 날짜 선택 버튼 클릭 이벤트
        /// </summary>
        /// <param name="sender">이벤트 발생자</param>
        /// <param name="e">이벤트 인자</param>
        private void btnDate_Click(object sender, RoutedEventArgs e)
        {
            // The dialog starts at the current month from GetDate1.
            DateTime dt = GetDate1();
            DateTime? result = InputBox.ShowDate(this.Owner, Properties.Resources.Str04219, dt, Properties.Resources.Str00448);
            // Cancelling, or picking a day within the same year and month, changes nothing and
            // does not reload.
            if (result == null)                                                     return;
            if (dt.Year == result.Value.Year && dt.Month == result.Value.Month)     return;

            btnDate.Content = result.Value.ToString("yyyy-MM");
            dtpDate.DateTime = result.Value;

            DoRefreshSheet(false);
        }

        /// <summary>
        /// "이전월" 버튼 클릭 이벤트
        /// </summary>
        /// <param name="sender">이벤트 발생자</param>
        /// <param name="e">이벤트 인자</param>
        private void btnMonthPrev_Click(object sender, RoutedEventArgs e)
        {
            // The picker is set from a second GetDate1 call made after the button text has moved
            // back one month.
            btnDate.Content = GetDate1().AddMonths(-1).ToString("yyyy-MM");
            dtpDate.DateTime = GetDate1();
            DoRefreshSheet(false);
        }

        /// <summary>
        /// "다음월" 버튼 클릭 이벤트
        /// </summary>
        /// <param name="sender">이벤트 발생자</param>
        /// <param name="e">이벤트 인자</param>
        private void btnMonthNext_Click(object sender, RoutedEventArgs e)
        {
            // Same as the previous-month handler, moving one month forward.
            btnDate.Content = GetDate1().AddMonths(+1).ToString("yyyy-MM");
            dtpDate.DateTime = GetDate1();
            DoRefreshSheet(false);
        }

        /// <summary>
        /// "신규" 버튼 클릭 이벤트
        /// </summary>
        /// <param name="sender">이벤트 발생자</param>
        /// <param name="e">이벤트 인자</param>
        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            // A customer with the trade-stop flag is blocked when IsSaleStopYn also returns true
            // for the typed name; without a selected customer the check is skipped.
            if (fbCustomer.Code != string.Empty && (bool)m_dtRowCust["tradestop_yn"] && CustomersTable.IsSaleStopYn(fbCustomer.Text, true))
                return;

            var form = new SaleSaveUC(m_bizMode);
            // 신규의 기본값 설정
            SaleSaveUC f = ((MainWindow)(Application.Current.MainWindow)).MdiChildShow(form, false, true) as SaleSaveUC;
            // A null result means no slip panel was shown.
            if (f == null) return;

            DateTime dt = DateTime.Today;

            // The returned panel is the new instance only when it was just opened, so defaults go
            // in through SetArgs; otherwise an already open panel was returned and starts a new
            // slip directly.
            if (f == form)
            {
                var ht = new Dictionary<string, object>();
                ht["dealdate"] = dt;
                ht["custcode"] = fbCustomer.GetCodeToInt();
                ht["custname"] = fbCustomer.Text;

                f.SetArgs(ht);
                return;
            }

            f.DoNewSlip(dt, fbCustomer.GetCodeToInt(), fbCustomer.Text);
        }

        /// <summary>
        /// "찾기" 버튼 클릭 이벤트
        /// </summary>
        /// <param name="sender">이벤트 발생자</param>
        /// <param name="e">이벤트 인자</param>
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            // The current customer is passed to the find window only when this stored option is
            // exactly "True" and a customer is selected.
            bool isSaveCustomer = m_cfgForm.GetValue("전표검색거래처유지", "False") == "True";

            SaleFindWindow form;

            if (fbCustomer.Code == string.Empty || !isSaveCustomer)
            {
                // With this add-on the office comes from the office combo, otherwise from the
                // logged-in user.
                if (GVar.ConfigDB.AddonMarsaYn)
                    form = new SaleFindWindow(this.m_bizMode, Int32.Parse(cmbOffice.SelectedValue.ToString()));
                else
                    form = new SaleFindWindow(this.m_bizMode, GVar.LoginUser.OfficeCode);
            }
            else
            {
                if (GVar.ConfigDB.AddonMarsaYn)
                    form = new SaleFindWindow(this.m_bizMode, fbCustomer.GetCodeToInt(), Int32.Parse(cmbOffice.SelectedValue.ToString()));
                else
                    form = new SaleFindWindow(this.m_bizMode, fbCustomer.GetCodeToInt(), GVar.LoginUser.OfficeCode);
            }
            // The dialog gets this panel's owner window.
            form.Owner = this.Owner;

            bool? dialogResult = form.ShowDialog();

            // A reload to the chosen slip happens only when the dialog returns true with a master
            // index above 0.
            if (dialogResult == true && form.ResultMasterIdx > 0)
            {
                DoRefreshSheet(true, form.ResultMasterIdx);
            }
        }
    }
}

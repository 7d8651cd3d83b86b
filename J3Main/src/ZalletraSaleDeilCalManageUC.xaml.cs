/*
 * Lists sales master records for one office and period, marks each one by whether pending
 * shipping-invoice rows already exist for it, and lets the user create, delete or re-route those
 * pending invoices in batches. RefreshSheet builds the master query from the filter controls.
 * RefreshSheetInvoice then sets the Invoice_yn flag for sales found in zalletra_box_space_sale_m,
 * and the status combo filters the result before it is bound to dataGrid1. Moving the focused row
 * reloads two detail grids: the sale's lines and its pending invoice boxes. The three batch
 * actions share one pattern: validate the selection, act on each eligible row through a stored
 * procedure or SQL, update the local row on success, collect failures in m_dtTable_Err and report
 * a count summary. Filter choices, grid layouts and splitter sizes persist through the form's
 * config objects.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using System.Windows.Input;
using DevExpress.Xpf.Printing;
using DevExpress.XtraReports.UI;
using ICSharpCode.SharpZipLib.Zip;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using J3Main.UserControls;
using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// ZalletraSaleDeilCalManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ZalletraSaleDeilCalManageUC : MdiChildCommon
    {
        /// <summary>
        /// Source of dataGrid1, with one row per sale master after the status filter; Invoice_yn is
        /// set to 1 by RefreshSheetInvoice or by a successful batch action, and each query replaces
        /// the whole table rather than editing it.
        /// </summary>
        private DataTable m_dtTable; //그리드 자료 원본
        /// <summary>
        /// Lines of the focused sale, bound to dataGrid2; the table is disposed and fetched again
        /// on each focus change, and ClearDetailGrids empties it.
        /// </summary>
        private DataTable m_dtTable_Det_D; // 상세 자료
        /// <summary>
        /// Pending invoice box rows of the focused sale, bound to dataGrid3 and handled the same
        /// way as m_dtTable_Det_D.
        /// </summary>
        private DataTable m_dtTable_Det_H; // 대기송장 자료
        /// <summary>
        /// Failure list shared by the three batch actions: each batch clears it first,
        /// SetErrDataTable adds one midx and msg row per failed sale, and a non-empty list opens
        /// the error dialog at the end.
        /// </summary>
        private DataTable m_dtTable_Err; //에러관련 자료
        /// <summary>
        /// Per-form settings store that restores and saves the storehouse choice, the status filter
        /// index and the two splitter sizes.
        /// </summary>
        private MjLib.IConfigManager m_cfgForm;

        //GRID 설정내용 저장
        private IConfigManager m_cfgGrid1;
        private IConfigManager m_cfgGrid2;
        private IConfigManager m_cfgGrid3;

        public ZalletraSaleDeilCalManageUC()
        {
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // The three grid configs are keyed by the form config's ID plus _1, _2 and _3, so each
            // grid keeps its own saved layout under this form.
            m_cfgGrid1 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_1");
            m_cfgGrid2 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_2");
            m_cfgGrid3 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_3");
            // Stays null until the end of Window_Loaded; the batch actions call Clear on it, so
            // they depend on that load having completed.
            m_dtTable_Err = null;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

            // A failed LoadedCommon closes the form before any combo or grid is set up.
            if (!LoadedCommon(m_cfgForm)) { Close(); return; }

            // The office list source differs only in the flag passed to GetFillComboBoxData, which
            // depends on the offices add-on; in both cases the login user's office is preselected.
            if (GVar.ConfigDB.AddonOfficesDirector)
            FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            else
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);

            // The storehouse list gets an ALL item at index 0, which RefreshSheet treats as no
            // storehouse filter; the saved choice is reselected, with -1 as the default.
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode),
                FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("대기매출송장_창고", "-1"));

            // Moves the start date to day 1 of its month: on day 17, AddDays(1 - 17) steps back 16
            // days.
            dtpDate.SelectedDate1 = dtpDate.SelectedDate1.AddDays(1 - dtpDate.SelectedDate1.Day);
            // Sets the end date to the last day of its month by going one month ahead and then
            // back by that date's day number. From day 10 this reaches day 10 of the next month,
            // and minus 10 days gives the last day of the original month. A day-31 start that is
            // clamped to a shorter month still lands on day 31.
            dtpDate.SelectedDate2 = dtpDate.SelectedDate2.AddMonths(1).AddDays(-dtpDate.SelectedDate2.AddMonths(1).Day);

            var cparms = new CustomersFindWindow.Params("");
            cparms.BizMode = BizMode.SALE;
            // Customer search is limited to sales mode and the selected office; the cast expects
            // cmbOffice to hold an int value after the Fill above.
            cparms.Ocode = (int)cmbOffice.SelectedValue;
            fbCustomer.Parms = cparms;
            // Project search is wired only when the project add-on is on; otherwise its panel is
            // collapsed.
            if(GVar.ConfigDB.AddonProjectManage)
            {
                var pparms = new ProjectFindWindow.Params("");
                fbProject.Parms = pparms;
            }
            else
            {
                pnlProject.Visibility = System.Windows.Visibility.Collapsed;
            }
            // Restores the status filter index from the config: 0 shows all, 1 shows sales not yet
            // created, 2 shows sales already created, as applied in RefreshSheet.
            cmbInvoiceYn.SelectedIndex = int.Parse(m_cfgForm.GetValue("대기송장생성여부", "0"));

            InitSpread_Main();

            // Built from the shop linker's empty error schema so that SetErrDataTable can fill its
            // midx and msg columns; Copy gives this form its own table to clear and refill.
            m_dtTable_Err = ModShopLinker.GetSLErrEmptyTable().Copy();
        }

        /// <summary>
        /// 메인 Spread 초기화
        /// </summary>
        private void InitSpread_Main()
        {
            // Each grid applies its saved layout before the splitter sizes are restored.
            InitSpread1();
            InitSpread2();
            InitSpread3();

            System.Windows.GridLengthConverter gconv = new System.Windows.GridLengthConverter();
            // A stored -1 means no width has been saved yet, so the default of 600 pixels is used;
            // otherwise the string saved by Window_Closing is parsed back by GridLengthConverter.
            if (m_cfgForm.GetValue("cdf_Main", "-1") == "-1")
            {
                cdf_Main.Width = (GridLength)gconv.ConvertFromString("600");
            }
            else
            {
                cdf_Main.Width = (GridLength)gconv.ConvertFromString(m_cfgForm.GetValue("cdf_Main", "0"));
            }
            // The row splitter follows the same rule, with 300 pixels as its default.
            if (m_cfgForm.GetValue("crf_Main", "-1") == "-1")
            {
                crf_Main.Height = (GridLength)gconv.ConvertFromString("300");
            }
            else
            {
                crf_Main.Height = (GridLength)gconv.ConvertFromString(m_cfgForm.GetValue("crf_Main", "0"));
            }
        }

        /// <summary>
        /// 전표 Spread 초기화
        /// </summary>
        private void InitSpread1()
        {
            // SetMjStyle binds the grid to its saved layout config, and the column settings below
            // run after it.
            dataGrid1.SetMjStyle(m_cfgGrid1, this);

            // The creator and updater columns show employee names through lookup combos fed from
            // the employees table.
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

            // Project code and name are hidden without the project add-on because RefreshSheet
            // selects gcode and const_name only when the add-on is on.
            if(!GVar.ConfigDB.AddonProjectManage)
            {
                dataGrid1.SetColumnHidden("gcode", true);
                dataGrid1.SetColumnHidden("const_name", true);
            }            

            // Summed columns use the configured number of decimal places for quantities and for
            // amounts.
            dataGrid1.SetColumnTypeNumber("sumqty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("sumsup", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("sumvat", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("sumtot", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("sumrecv", GVar.ConfigDB.OptAmtDecNum, false, true);
        }
        /// <summary>
        /// Detail Spread 초기화
        /// </summary>
        private void InitSpread2()
        {
            dataGrid2.SetMjStyle(m_cfgGrid2, this);

            // Box price is shown, formatted and offered in the column chooser only when the
            // box-price add-on is on.
            if (!GVar.ConfigDB.AddonBoxPrice)
            {
                dataGrid2.SetColumnHidden("box_price", true);
            }
            else
            {
                dataGrid2.SetColumnTypeNumber("box_price", GVar.ConfigDB.OptPriceDecNum);
                dataGrid2.Columns.GetColumnByFieldName("box_price").ShowInColumnChooser = true;                
            }

            // Pack-quantity columns are hidden when box or bowl units are turned off; the Visible
            // check skips columns that a saved layout has already hidden.
            if (!GVar.IsBoxUse && dataGrid2.Columns["packqty"].Visible)
            {
                dataGrid2.SetColumnHidden("packqty", true);
            }

            if (!GVar.IsBowlUse && dataGrid2.Columns["bowlpackqty"].Visible)
            {
                dataGrid2.SetColumnHidden("bowlpackqty", true);
            }

            // Box, bowl and piece quantities are shown as whole numbers with 0 decimals, and the
            // piece column follows the box setting.
            dataGrid2.SetColumnHidden("box_qty", !GVar.IsBoxUse);
            dataGrid2.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
            dataGrid2.SetColumnHidden("pce_qty", !GVar.IsBoxUse);

            dataGrid2.SetColumnTypeNumber("box_qty", 0);
            dataGrid2.SetColumnTypeNumber("bowl_qty", 0);
            dataGrid2.SetColumnTypeNumber("pce_qty", 0);

            dataGrid2.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid2.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
            dataGrid2.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid2.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum);
            dataGrid2.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum);
            dataGrid2.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);
        }

        /// <summary>
        /// 대기송장 Spread 초기화
        /// </summary>
        private void InitSpread3()
        {
            // Weight, volume, the three price columns and quantity of the pending invoice boxes
            // get number formatting, and the prices and quantity also get footer sums.
            dataGrid3.SetMjStyle(m_cfgGrid3, this);

            dataGrid3.SetColumnTypeNumber("sum_weight_box", GVar.ConfigDB.OptWgtDecNum, true);
            dataGrid3.SetColumnTypeNumber("sum_volume", GVar.ConfigDB.OptWgtDecNum, true);
            dataGrid3.SetColumnTypeNumber("deli_price", GVar.ConfigDB.OptAmtDecNum, true);
            dataGrid3.SetColumnTypeNumber("add_price", GVar.ConfigDB.OptAmtDecNum, true);
            dataGrid3.SetColumnTypeNumber("island_price", GVar.ConfigDB.OptAmtDecNum, true);
            dataGrid3.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, true);

            dataGrid3.AddTotalSummary("deli_price", GVar.ConfigDB.OptAmtDecNum, DevExpress.Data.SummaryItemType.Sum);
            dataGrid3.AddTotalSummary("add_price", GVar.ConfigDB.OptAmtDecNum, DevExpress.Data.SummaryItemType.Sum);
            dataGrid3.AddTotalSummary("island_price", GVar.ConfigDB.OptAmtDecNum, DevExpress.Data.SummaryItemType.Sum);
            dataGrid3.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
        }
        
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Authorization is checked after rendering, so a user without view rights sees the
            // form close at once.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE)) { Close(); return; }
        }

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Saves the common form state first, then each grid's layout, then the splitter sizes
            // that InitSpread_Main reads back.
            ClosingCommon(m_cfgForm);
            // 그리드 셋팅 저장.
            dataGrid1.MjSaveLayout();
            dataGrid2.MjSaveLayout();
            dataGrid3.MjSaveLayout();
            //패널 크기 저장

            m_cfgForm.SetValue("cdf_Main", this.cdf_Main.Width.ToString());
            m_cfgForm.SetValue("crf_Main", this.crf_Main.Height.ToString());
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Shortcuts fire only when no modifier key is held: F4 deletes pending invoices, F5
            // queries, F9 creates with the regular procedure, F10 creates with the _Kdexp one and
            // Esc closes. Each goes through PerformClick, so the buttons' own authorization checks
            // still run.
            switch (e.Key)
            {
                case Key.F4:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnDelAll);
                        e.Handled = true;
                    }
                    break;

                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;

                case Key.F9:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnDeilCal);
                        e.Handled = true;
                    }
                    break;

                case Key.F10:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnDeilCal_Kdexp);
                        e.Handled = true;
                    }
                    break;

                case Key.Escape:
                    if ((e.KeyboardDevice.Modifiers == ModifierKeys.None))
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }

        //닫기
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        //조회
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // The wait cursor covers the whole query, including its invoice-flag lookup and the
            // status filter.
            this.Cursor = Cursors.Wait;
            RefreshSheet();
            this.Cursor = Cursors.Arrow;
        }

        // 대기송장생성
        private void btnDeilCal_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT)) return;
            // Type 0 selects the regular creation procedure for parcel sales.
            AutoDeilCal(0);
        }

        // 대기송장생성
        private void btnDeilCal_Kdexp_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT)) return;
            // Type 1 selects the _Kdexp creation procedure for parcel sales; other delivery types
            // use the same no-calc procedure as type 0.
            AutoDeilCal(1);
        }

        //대기송장 일괄삭제
        private void btnDelAll_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL)) return;
            // Needs delete rights, and only rows flagged as created are touched.
            InvoiceDel();
        }

        // 대기송장생성 여부 선택시
        private void cmbInvoiceYn_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //최초 로딩시 pass
            if (e.RemovedItems.Count == 0) return;

            // Stores the new status index so the next load restores it, then queries again,
            // because the status filter is applied only inside RefreshSheet.
            m_cfgForm.SetValue("대기송장생성여부", cmbInvoiceYn.SelectedIndex.ToString());
            ControlsUtil.PerformClick(btnQuery);
        }

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips the first selection, which is made while the combo is being filled.
            if (e.RemovedItems.Count == 0) return;

            // An empty office list skips the query.
            if (cmbOffice.Items.Count == 0) return;
            // Raises Click directly instead of going through PerformClick; in both cases
            // RefreshSheet runs with the new office.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void fb_AfterFind(object sender, bool succ)
        {
            // Shared by the customer and project finders. A new customer search resets the project
            // choice and limits project search to that customer's code (0 when there is none),
            // even when the search failed.
            if (GVar.ConfigDB.AddonProjectManage && sender == fbCustomer)
            {
                ProjectFindWindow.Params pparms = fbProject.Parms as ProjectFindWindow.Params;
                pparms.CCode = fbCustomer.GetCodeToInt(0);
                fbProject.ClearTextAndCode();
            }

            // Queries again only after a successful find.
            if (succ == false) return;

            ControlsUtil.PerformClick(btnQuery);
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox control = sender as TextBox;
            // Enter runs the query and returns focus to the same box; every other key is handed to
            // MyMoveFocus.
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
                control.Focus();
                return;
            }

            ControlsUtil.MyMoveFocus(sender, e, false);
        }

        // 오더번호 입력시
        private void txtDealListNum_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        // 창고 선택시
        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //최초 로딩시 pass
            if (e.RemovedItems.Count == 0) return;

            // With no storehouse selected, the saved value is written back unchanged; the query
            // runs again in both cases.
            if (cmbStoreHouses.SelectedValue != null)
            {
                m_cfgForm.SetValue("대기매출송장_창고", cmbStoreHouses.SelectedValue.ToString());
            }

            else
            {
                m_cfgForm.SetValue("대기매출송장_창고", m_cfgForm.GetValue("대기매출송장_창고", "-1"));
            }

            ControlsUtil.PerformClick(btnQuery);
        }

        // Sheet 쿼리
        private void RefreshSheet()
        {
            string sSql = string.Empty;

            // 오더번호 입력시 12자리가 아닌경우 리턴
            if (txtDealListNum.Text != string.Empty && txtDealListNum.Text.Length < 12)
            {
                // Deal numbers shorter than 12 characters are rejected before any query runs. The
                // length includes hyphens, which are stripped only when the number enters the SQL,
                // and an empty box skips this check.
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str04199);
                txtDealListNum.Focus();
                return;
            }

            // Builds one row per sale master with the master fields, customer and sales-rep names,
            // a detail line count and sums of quantity, supply, VAT and total. Invoice_yn starts
            // as 0 for every row and is corrected afterwards.
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT m.midx, m.dealdate, m.dealnum, m.ccode, m.remarks");
            sb.Append(", m.ocode, m.dealseq, m.receipt_date");
            sb.Append(", m.receipt_yn, m.acnt_stat, m.accountbook_code");
            sb.Append(", m.data_created, m.data_creator, m.data_updated, m.data_updater");
            sb.Append(", c.comp_name, c.comp_alias, c.ceo_name");
            if (GVar.ConfigDB.AddonProjectManage)
            {
                sb.Append(", d.gcode, g.const_name");
            }
            sb.Append(", COUNT(*) AS cnt, SUM(d.qty) AS sumqty, SUM(d.sup_amt) AS sumsup, SUM(d.vat) AS sumvat, SUM(d.tot_amt) AS sumtot");
            sb.Append(", e.name AS charge_name, 0 AS Invoice_yn, m.deli_stand");
            sb.Append(", m.visit_take");
            // Turns delivery type codes 0 to 4 into their labels; the same expression appears in
            // GROUP BY, and ChangeVisitTake writes cmbVisit_take's item index back as one of these
            // codes.
            sb.Append(", case ifnull(m.visit_take, '') when 0 then '택배' when 1 then '방문' when 2 then '직배송' when 3 then '퀵' when 4 then '배달' ELSE '' end AS visit_take_name");
            // Each join below closes one of these parentheses, so one more is opened when the
            // constrt join is added.
            sb.Append(" FROM (((");
            if (GVar.ConfigDB.AddonProjectManage)
            {
                sb.Append("(");
            }
            sb.AppendFormat("{0} AS m", "sale_m");
            sb.AppendFormat(" INNER JOIN {0} d ON m.midx = d.midx)", "sale_d");
            sb.Append(" INNER JOIN customers c ON m.ccode = c.code)");
            sb.Append(" INNER JOIN employees e ON e.code = c.charge_code)");
            if (GVar.ConfigDB.AddonProjectManage)
            {
                sb.Append(" INNER JOIN constrt g ON d.gcode = g.code)");
            }

            //## 창고 필터링 WHERE 서브 쿼리
            if (cmbStoreHouses.SelectedIndex > 0)
            {
                sb.Append(" INNER JOIN");
                sb.Append(" (SELECT m.midx");
                sb.Append(" FROM (((");
                if (GVar.ConfigDB.AddonProjectManage)
                {
                    sb.Append("(");
                }
                sb.AppendFormat("{0} AS m", "sale_m");
                sb.AppendFormat(" INNER JOIN {0} AS d ON m.midx = d.midx)", "sale_d");
                sb.Append(" INNER JOIN customers AS c ON m.ccode = c.code)");
                sb.Append(" INNER JOIN employees AS e ON e.code = c.charge_code)");
                if (GVar.ConfigDB.AddonProjectManage)
                {
                    sb.Append(" INNER JOIN constrt g ON d.gcode = g.code)");
                }
                if (txtDealListNum.Text != string.Empty)
                {
                    sb.AppendFormat(" WHERE m.dealnum = '{0}'", GVar.Db.AddSlashes(txtDealListNum.Text.Replace("-", "")));
                    if (fbCustomer.Code != string.Empty)
                    {
                        sb.AppendFormat(" AND m.ccode = {0}", fbCustomer.Code);
                    }
                }
                else
                {
                    sb.AppendFormat(" WHERE m.dealdate BETWEEN '{0}' AND '{1}'", dtpDate.Text1, dtpDate.Text2);
                    if (fbCustomer.Code != string.Empty)
                    {
                        sb.AppendFormat(" AND m.ccode = {0}", fbCustomer.Code);
                    }
                    if (fbProject.Code != string.Empty)
                    {
                        sb.AppendFormat(" AND d.gcode = {0}", fbProject.Code);
                    }
                    if (txtMstRemarks.Text != string.Empty)
                    {
                        sb.AppendFormat(" AND m.remarks LIKE '%{0}%'", GVar.Db.AddSlashes(txtMstRemarks.Text));
                    }
                }
                sb.AppendFormat(" AND m.ocode = {0}", cmbOffice.SelectedValue);
                sb.AppendFormat(" AND d.scode = {0}", cmbStoreHouses.SelectedValue);
                sb.Append(" GROUP BY m.midx");
                sb.Append(" ) AS m2 ON m.midx = m2.midx");
            }

            // A deal number overrides the date range, project and remarks filters, so only the
            // customer and office conditions still apply; hyphens are removed before matching.
            if (txtDealListNum.Text != string.Empty)
            {
                sb.AppendFormat(" WHERE m.dealnum = '{0}'", GVar.Db.AddSlashes(txtDealListNum.Text.Replace("-", "")));
                if (fbCustomer.Code != string.Empty)
                {
                    sb.AppendFormat(" AND m.ccode = {0}", fbCustomer.Code);
                }
            }
            else
            {
                // The date range uses the picker's text form of both ends and is inclusive through
                // BETWEEN.
                sb.AppendFormat(" WHERE m.dealdate BETWEEN '{0}' AND '{1}'", dtpDate.Text1, dtpDate.Text2);
                if (fbCustomer.Code != string.Empty)
                {
                    sb.AppendFormat(" AND m.ccode = {0}", fbCustomer.Code);
                }
                if (fbProject.Code != string.Empty)
                {
                    sb.AppendFormat(" AND d.gcode = {0}", fbProject.Code);
                }
                if (txtMstRemarks.Text != string.Empty)
                {
                    sb.AppendFormat(" AND m.remarks LIKE '%{0}%'", GVar.Db.AddSlashes(txtMstRemarks.Text));
                }
            }
            sb.AppendFormat(" AND m.ocode = {0}", cmbOffice.SelectedValue);
            // Grouping lists every non-aggregate column that is selected, including the project
            // columns when the add-on is on and the delivery label expression.
            sb.Append(" GROUP BY m.midx, m.dealdate, m.dealnum, m.ccode, m.remarks, m.data_created, m.data_creator, m.data_updated, m.data_updater");
            sb.Append(", m.receipt_yn, m.acnt_stat, m.accountbook_code");
            sb.Append(", c.comp_name, c.comp_alias, c.ceo_name");
            sb.Append(", e.name");
            if (GVar.ConfigDB.AddonProjectManage)
            {
                sb.Append(", d.gcode, g.const_name");
            }
            sb.Append(", m.ocode, m.dealseq, m.receipt_date");
            sb.Append(", m.visit_take");
            sb.Append(", case ifnull(m.visit_take, '') when 0 then '택배' when 1 then '방문' when 2 then '직배송' when 3 then '퀵' when 4 then '배달' ELSE '' end");
            sb.Append(" ORDER BY m.dealdate, m.midx");

            sSql = sb.ToString();
            
            // The previous result is disposed before the new one is read and the grid is rebound
            // below.
            if (m_dtTable != null)
            {
                m_dtTable.Dispose();
            }

            //자료 읽어오기
            m_dtTable = GVar.Db.GetDataTable(sSql);
            // midx becomes the primary key so that RefreshSheetInvoice can locate rows with
            // Rows.Find; the key has to exist before that call.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "midx");

            // 대기송장에 존재여부 쿼리
            if (m_dtTable != null)
            {
                // Flags are filled in before the status filter below, because that filter tests
                // Invoice_yn.
                RefreshSheetInvoice();
            }

            // [전체 / 미생성 / 생성] 전체로 되어있는 필터링을 하위로 던지는과정
            if (m_dtTable != null && m_dtTable.Rows.Count > 0)
            {
                DataTable dtTable = null;
                string sFilterText = string.Empty;

                // Index 1 keeps rows without pending invoices and 2 keeps rows with them; index 0
                // leaves the filter empty, and Select then returns every row.
                if (cmbInvoiceYn.SelectedIndex == 1)
                {
                    sFilterText = " Invoice_yn = 0";
                }
                else if (cmbInvoiceYn.SelectedIndex == 2)
                {
                    sFilterText = " Invoice_yn = 1";
                }

                DataRow[] foundRows = m_dtTable.Select(sFilterText);

                if (foundRows.Length > 0)
                {
                    // Clone copies only the schema, and the matching rows are then copied into it
                    // column by column.
                    dtTable = m_dtTable.Clone();
                    for (int i = 0; i < foundRows.Length; i++)
                    {
                        DataRow nRow = dtTable.NewRow();
                        for (int j = 0; j < m_dtTable.Columns.Count; j++)
                        {
                            nRow[m_dtTable.Columns[j].ColumnName] = foundRows[i][m_dtTable.Columns[j].ColumnName];
                        }
                        dtTable.Rows.Add(nRow);
                    }
                }

                // When nothing matches, m_dtTable ends as null. For example, status 2 with no
                // created sale finds zero rows, so the grid is cleared and the not-found message
                // shows.
                m_dtTable = null;

                if (dtTable != null && dtTable.Rows.Count > 0)
                {
                    m_dtTable = dtTable.Copy();
                }
            }

            // A query that returns an empty table skips the filter block and is bound as it is; a
            // null table and an empty one both end with the not-found message.
            dataGrid1.ItemsSource = m_dtTable;
            
            if (m_dtTable == null)
            {
                FloatMsg.Show(Properties.Resources.MSG_FIND_FAIL, false);
                return;
            }
            if (m_dtTable.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_FIND_FAIL, false);
                return;
            }
            dataGrid1.View.Focus();

            
        }

        //대기송장에 저장된여부 RefreshSheet()에 달라붙어있다가 복사되오는 코드
        private void RefreshSheetInvoice()
        {
            string sSql = string.Empty;
            DataTable dtTable = null;

            // Repeats RefreshSheet's deal-number, date, customer, project, remarks and office
            // conditions, but without the storehouse subquery.
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT m.midx");
            // Opens one more parenthesis than RefreshSheet does, to match the extra join on the
            // pending invoice table.
            sb.Append(" FROM ((((");
            if (GVar.ConfigDB.AddonProjectManage)
            {
                sb.Append("(");
            }
            sb.AppendFormat("{0} AS m", "sale_m");
            sb.AppendFormat(" INNER JOIN {0} d ON m.midx = d.midx)", "sale_d");
            sb.Append(" INNER JOIN customers c ON m.ccode = c.code)");
            sb.Append(" INNER JOIN employees e ON e.code = c.charge_code)");
            sb.Append(" INNER JOIN zalletra_box_space_sale_m AS h ON m.midx = h.midx_sale)");
            if (GVar.ConfigDB.AddonProjectManage)
            {
                sb.Append(" INNER JOIN constrt g ON d.gcode = g.code)");
            }

            if (txtDealListNum.Text != string.Empty)
            {
                sb.AppendFormat(" WHERE m.dealnum = '{0}'", GVar.Db.AddSlashes(txtDealListNum.Text.Replace("-", "")));
                if (fbCustomer.Code != string.Empty)
                {
                    sb.AppendFormat(" AND m.ccode = {0}", fbCustomer.Code);
                }
            }
            else
            {
                sb.AppendFormat(" WHERE m.dealdate BETWEEN '{0}' AND '{1}'", dtpDate.Text1, dtpDate.Text2);
                if (fbCustomer.Code != string.Empty)
                {
                    sb.AppendFormat(" AND m.ccode = {0}", fbCustomer.Code);
                }
                if (fbProject.Code != string.Empty)
                {
                    sb.AppendFormat(" AND d.gcode = {0}", fbProject.Code);
                }
                if (txtMstRemarks.Text != string.Empty)
                {
                    sb.AppendFormat(" AND m.remarks LIKE '%{0}%'", GVar.Db.AddSlashes(txtMstRemarks.Text));
                }
            }
            sb.AppendFormat(" AND m.ocode = {0}", cmbOffice.SelectedValue);
            sb.Append(" GROUP BY m.midx");

            sSql = sb.ToString();


            // This query repeats the main filters but inner-joins zalletra_box_space_sale_m. Every midx
            // it returns already has pending invoice rows, so its flag becomes 1.
            dtTable = GVar.Db.GetDataTable(sSql, true, false);

            // If the read fails, every flag stays at 0.
            if (dtTable == null) return;
            foreach (DataRow nRow in dtTable.Rows)
            {
                // A midx that is not in m_dtTable, such as a sale excluded by the storehouse
                // filter, finds no row and is ignored.
                DataRow re_row = m_dtTable.Rows.Find(nRow["midx"]);
                if (re_row != null)
                {
                    re_row["Invoice_yn"] = 1;
                }
            }
            // Accepts the flag edits so they are not left as pending changes on the freshly loaded
            // table.
            m_dtTable.AcceptChanges();
            dtTable.Dispose();
        }

        /// <summary>
        /// 상세 Sheet 쿼리
        /// </summary>
        private void RefreshSheet_Det(int _iMidx)
        {
            StringBuilder sb = new StringBuilder();
            // Selects every detail column of the sale plus product codes, piece barcode, pack
            // sizes and unit, in line order; lines whose product is missing from product_m drop
            // out through the inner join.
            sb.Append("SELECT d.*");
            sb.Append(", p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.packqty, p.bowlpackqty, p.unit");
            sb.AppendFormat(" FROM {0} d", "sale_d");
            sb.Append(" INNER JOIN product_m p ON d.pcode=p.code");
            sb.AppendFormat(" WHERE d.midx = {0}", _iMidx);
            sb.Append(" ORDER BY d.seq");

            string sSql = sb.ToString();

            //자료 초기화
            if (m_dtTable_Det_D != null)
            {
                // The previous detail table is disposed before it is fetched again.
                m_dtTable_Det_D.Dispose();
            }
            m_dtTable_Det_D = GVar.Db.GetDataTable(sSql);
            dataGrid2.ItemsSource = m_dtTable_Det_D;
        }

        /// <summary>
        /// Sheet 쿼리
        /// </summary>
        private void RefreshSheet_Invoice(int _iMidx)
        {

            string sSql = string.Empty;

            // Builds one row per pending invoice box of the given sale, with a product summary b,
            // a total quantity c and an optional packing-box lookup d.
            sSql = "SELECT";
            sSql += " b.pname,";
            sSql += " a.sum_weight,";
            sSql += " IFNULL(d.base_weight, 0) AS base_weight,";
            // Box weight adds the packing box's base weight, counted as 0 when no packing box
            // matches; for example, 4.5 of goods in a box with base weight 0.5 gives 5.0.
            sSql += " a.sum_weight + IFNULL(d.base_weight, 0) AS sum_weight_box,";
            sSql += " a.sum_volume,";
            sSql += " a.deli_price,";
            sSql += " a.add_price,";
            sSql += " a.island_price,";
            sSql += " a.deli_type,";
            // Without a matching packing box, the name falls back to one of two carrier labels
            // chosen by visit_take: 0 gives the first label and any other value gives the second.
            sSql += " IFNULL(d.box_name, CASE WHEN a.visit_take = 0 THEN '경동택배' ELSE 'CJ택배'END)  AS box_name,";
            sSql += " c.qty,";
            sSql += " a.invoiceno_det_moto";
            sSql += " FROM";
            sSql += " zalletra_box_space_sale_m AS a";
            sSql += " INNER JOIN (";
            // Builds a label such as 'A(3개), B(2개)': the inner query sums quantity per box and
            // product, and the outer one joins those entries per box with comma separators.
            sSql += " SELECT a.midx, GROUP_CONCAT(CONCAT(a.pname, '(', a.total_qty, '개)') SEPARATOR ', ') AS pname";
            sSql += " FROM(";
            sSql += " SELECT";
            sSql += " b.midx, p.name AS pname, SUM(b.qty) AS total_qty";
            sSql += " FROM zalletra_box_space_sale_m AS a";
            sSql += " INNER JOIN zalletra_box_space_sale_d AS b ON(a.midx = b.midx AND a.midx_sale = " + _iMidx;
            sSql += " )";
            sSql += " INNER JOIN product_m AS p ON b.pcode = p.code";
            sSql += " WHERE";
            sSql += " a.midx_sale = " + _iMidx;
            sSql += " GROUP BY b.midx, p.name";
            sSql += " ) AS a";
            sSql += " GROUP BY a.midx) AS b ON a.midx = b.midx";
            sSql += " INNER JOIN";
            // Total quantity per box, used for display, for the footer sum and for sorting.
            sSql += " (SELECT b.midx, SUM(b.qty) AS qty FROM zalletra_box_space_sale_m AS a";
            sSql += " INNER JOIN zalletra_box_space_sale_d AS b ON a.midx = b.midx";
            sSql += " WHERE";
            sSql += " a.midx_sale = " + _iMidx;
            sSql += " GROUP BY b.midx) AS c ON a.midx = c.midx";
            sSql += " LEFT JOIN zalletra_pakingboxlist AS d ON a.pakingbox_code = d.code";
            sSql += " WHERE";
            sSql += " a.midx_sale = " + _iMidx;
            // Sorts by delivery type, then puts the boxes with the most items first.
            sSql += " ORDER BY a.deli_type, c.qty DESC";
            // 자료 초기화
            if (m_dtTable_Det_H != null)
            {
                m_dtTable_Det_H.Dispose();
            }
            m_dtTable_Det_H = GVar.Db.GetDataTable(sSql);
            dataGrid3.ItemsSource = m_dtTable_Det_H;
        }

        private void dataGrid1_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
        {
            // Losing the current row clears both detail grids instead of running a query.
            if (e.NewItem == null)
            {
                ClearDetailGrids();
                return;
            }
            RefreshSheet2(e.NewItem as System.Data.DataRowView);
        }

        /// <summary>
        /// 선택셀 변경시 상세 Sheet 변경
        /// </summary>
        private void RefreshSheet2(DataRowView _rowv)
        {
            // Clears first so the old sale's rows never stay visible when the new row is null; the
            // (int) unboxing needs midx to hold an Int32 value.
            ClearDetailGrids();
            if (_rowv == null) return;
            int iMidx = (int)_rowv["midx"];
            RefreshSheet_Det(iMidx);
            RefreshSheet_Invoice(iMidx);
        }
        
        private void ClearDetailGrids()
        {
            // Keeps both tables and their grid bindings and only removes rows; nothing happens
            // before the first detail load.
            if (m_dtTable_Det_D != null)
            {
                m_dtTable_Det_D.Clear();
            }
            if (m_dtTable_Det_H != null)
            {
                m_dtTable_Det_H.Clear();
            }
        }

        private void dataGrid1_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
            if (e.IsGetData)
            {
                // Status column text: 1 shows created, 0 or any other number shows not created,
                // and a DBNull value leaves the cell empty.
                if (e.Column == col_Invoice_name)
                {
                    string sData = string.Empty;

                    if (e.GetListSourceFieldValue("Invoice_yn") != DBNull.Value)
                    {
                        int nVal = Convert.ToInt32(e.GetListSourceFieldValue("Invoice_yn"));
                        if (nVal == 0)
                        {
                            sData = "미생성";
                        }
                        else if (nVal == 1)
                        {
                            sData = "생성";
                        }
                        else
                        {
                            sData = "미생성";
                        }
                    }
                    e.Value = sData;
                }
                else if (e.Column == col_deli_stand_name)
                {
                    // Delivery-standard text: 0 and DBNull give an empty label, 1 gives the first
                    // carrier label and any other non-zero value gives the second.
                    string sData = string.Empty;

                    if (e.GetListSourceFieldValue("deli_stand") != DBNull.Value)
                    {
                        int nVal = Convert.ToInt32(e.GetListSourceFieldValue("deli_stand"));
                        if (nVal == 0) // 0 : 기본값 (공백)
                        {
                            sData = "";
                        }
                        else if (nVal == 1) // 1 : CJ
                        {
                            sData = "CJ택배";
                        }
                        else // 2 : 경동
                        {
                            sData = "경동택배";
                        }
                    }
                    e.Value = sData;
                }
            }
        }

        private void AutoDeilCal(int _iType)
        {
            // Clears errors from the previous batch before validation, so even a rejected batch
            // starts with an empty list.
            m_dtTable_Err.Clear();
            if (!AutoDeilCalValid()) return;
            
            // iDCnt counts the selected rows that still have no pending invoices; it becomes the
            // target count in the final message.
            int iDCnt = 0;
            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach(DataRowView drv in  dataGrid1.SelectedItems)
                {
                    if (int.Parse(drv.Row["Invoice_yn"].ToString()) == 0) iDCnt++;
                }
            }
            double dMax = double.Parse(dataGrid1.SelectedItems.Count.ToString());
            int iSCnt = 0;

            MjWpfForms.ProgressDialog iprogress = new MjWpfForms.ProgressDialog();
            
            iprogress.Show(this.Owner,"대기송장생성중...", dMax);
            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (DataRowView drv in dataGrid1.SelectedItems)
                {
                    DataRow drr = drv.Row;
                    // Rows already flagged 1 are skipped without a call, so running the same
                    // selection a second time does nothing for them.
                    if (int.Parse(drr["Invoice_yn"].ToString())==0)
                    {
                        // A successful procedure marks the row as created locally instead of
                        // querying again; with status filter 1, the row stays listed until the
                        // next query.
                        if (AutoDeilCal_Mst(drr, _iType))//_iType추가 경동 우체국은 새프로시저
                        {
                            // 성공
                            iSCnt++;
                            // 내부적으로 처리해줬었슴
                            drr["Invoice_yn"] = 1;
                        }
                        iprogress.Increase();
                    }
                }
            }
            iprogress.Close();

            // Commits the local flag changes on the master table.
            m_dtTable.AcceptChanges();

            // Any collected failure switches the report to the error dialog with the same summary
            // line; otherwise a float message shows it. For example, 5 eligible rows with 4
            // successes reads 처리대상 5건 중 4건 성공.
            if (m_dtTable_Err != null)
            {
                if (m_dtTable_Err.Rows.Count > 0)
                {
                    ShowErrDataTable("※ 처리대상 " + iDCnt.ToString() + "건 중 " + iSCnt.ToString() + "건 성공");
                }
                else
                {
                    FloatMsg.Show("※ 처리대상 " + iDCnt.ToString() + "건 중 " + iSCnt.ToString() + "건 성공", this, false);
                }
            }
            else
            {
                FloatMsg.Show("※ 처리대상 " + iDCnt.ToString() + "건 중 " + iSCnt.ToString() + "건 성공", this, false);
            }

            // Reloads the focused row's detail grids so dataGrid3 shows the invoice boxes that
            // were just created.
            if (dataGrid1.View.FocusedRowHandle > -1)
            {
                System.Data.DataRowView rowv = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;

                RefreshSheet2(rowv);
            }
        }

        private bool AutoDeilCalValid()
        {
            int iCnt = 0;
           
            // Rejects the batch when no query result exists, when nothing is selected, or when
            // every selected row already has pending invoices; each case shows its own message
            // box.
            if (m_dtTable == null)
            {
                MessageBox.Show("검색된 매출자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }
            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("[대기송장생성] 처리할 매출자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            iCnt = 0;
            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (DataRowView drv in dataGrid1.SelectedItems)
                {
                    if (int.Parse(drv.Row["Invoice_yn"].ToString()) == 0) iCnt++;
                }
            }
            if (iCnt == 0)
            {
                MessageBox.Show("[대기송장생성] 처리할 자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }
            
            return true;
        }

        private bool AutoDeilCal_Mst(DataRow _nRow, int _iType)
        {
            string sProcName = string.Empty;

            // Only delivery type 0 chooses between the regular and _Kdexp calculating procedures.
            // Every other code goes to AutoDeilNoCal_Sale, and so does a null visit_take, whose
            // ToString is empty.
            if (_nRow["visit_take"].ToString() == "0") // 0 : 택배
            {
                if (_iType == 0) // 일반 : 0, 경동우체국 : 1
                {
                    sProcName = "CALL AutoDeilCal_Sale(" + _nRow["midx"].ToString() + ")";
                }
                else
                {
                    sProcName = "CALL AutoDeilCal_Sale_Kdexp(" + _nRow["midx"].ToString() + ")";
                }
            }
            else // 1 : 방문수령, 2 : 직배송, 3 : 퀵, 4 : 배달
            {
                sProcName = "CALL AutoDeilNoCal_Sale(" + _nRow["midx"].ToString() + ")";
            }

            // The procedure's scalar result is parsed as an int. 0 counts as failure and is
            // logged, any other number counts as success, and a non-numeric result makes int.Parse
            // throw.
            if (int.Parse(GVar.Db.ExecuteScalar(sProcName)) == 0)
            {
                SetErrDataTable(_nRow, "해당건은 대기송장내역을 생성할 상품이 없는경우\n또는 생성시 오류가 발생된 자료입니다.\n확인후 다시 시도하여 주십시오.");
                return false;
            }

            return true;
        }

        private void SetErrDataTable(DataRow _nRow, string _sMsg)
        {
            // midx is stored as text next to the message, and rows accumulate until the next batch
            // clears the table.
            DataRow nRow = m_dtTable_Err.NewRow();
            nRow["midx"] = _nRow["midx"].ToString();
            nRow["msg"] = _sMsg;
            m_dtTable_Err.Rows.Add(nRow);
        }

        private void ShowErrDataTable(string _sMsg)
        {
            // Opens a modal dialog, owned by this form's owner, that lists the collected failures
            // under the summary line; 8 is passed to the dialog as it stands.
            SLinkerErrDialog nFrm = new SLinkerErrDialog(8);
            nFrm.m_dtTable = m_dtTable_Err;
            nFrm.m_TotalMsg = _sMsg;
            nFrm.Owner = this.Owner;
            nFrm.ShowDialog();
        }

        // 송장일괄삭제
        private void InvoiceDel()
        {
            // Mirrors AutoDeilCal for deletion: the eligible rows are those flagged 1, and a
            // success resets the flag to 0.
            m_dtTable_Err.Clear();
            if (!InvoiceDelValid()) return;

            int iDCnt = 0;
            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (DataRowView drv in dataGrid1.SelectedItems)
                {
                    if (int.Parse(drv.Row["Invoice_yn"].ToString()) == 1) iDCnt++;
                }
            }

            double dMax = double.Parse(dataGrid1.SelectedItems.Count.ToString());
            int iSCnt = 0;

            MjWpfForms.ProgressDialog iprogress = new MjWpfForms.ProgressDialog();

            iprogress.Show(this.Owner, "대기송장삭제중...", dMax);

            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (DataRowView drv in dataGrid1.SelectedItems)
                {
                    DataRow drr = drv.Row;
                    //미생성 창고의 데이터는 제외해야 함으로 생성인 필드만 처리함.
                    if (int.Parse(drr["Invoice_yn"].ToString()) == 1)
                    {
                        
                        // Rows flagged 0 are skipped, so sales without pending invoices are never
                        // sent a DELETE.
                        if (InvoiceDel_Mst(drr))
                        {
                            // 성공
                            iSCnt++;
                            // 내부적으로 처리해줬었슴
                            drr["Invoice_yn"] = 0;
                        }
                        iprogress.Increase();
                    }
                }
            }
            iprogress.Close();

            m_dtTable.AcceptChanges();

            if (m_dtTable_Err != null)
            {
                if (m_dtTable_Err.Rows.Count > 0)
                {
                    ShowErrDataTable("※ 처리대상 " + iDCnt.ToString() + "건 중 " + iSCnt.ToString() + "건 성공");
                }
                else
                {
                    FloatMsg.Show("※ 처리대상 " + iDCnt.ToString() + "건 중 " + iSCnt.ToString() + "건 성공", this, false);
                }
            }
            else
            {
                FloatMsg.Show("※ 처리대상 " + iDCnt.ToString() + "건 중 " + iSCnt.ToString() + "건 성공", this, false);
            }

            // Refreshes the focused row's details so dataGrid3 drops the deleted boxes.
            if (dataGrid1.View.FocusedRowHandle > -1)
            {
                System.Data.DataRowView rowv = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;

                RefreshSheet2(rowv);
            }
        }

        private bool InvoiceDelValid()
        {
            int iCnt = 0;

            // Runs the same three checks as AutoDeilCalValid, except the selection must hold at
            // least one row flagged 1.
            if (m_dtTable == null)
            {
                MessageBox.Show("검색된 매출자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }
            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("[대기송장삭제] 처리할 매출자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            iCnt = 0;
            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (DataRowView drv in dataGrid1.SelectedItems)
                {
                    if (int.Parse(drv.Row["Invoice_yn"].ToString()) == 1) iCnt++;
                }
            }
            if (iCnt == 0)
            {
                MessageBox.Show("[대기송장삭제] 처리할 자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            return true;
        }

        private bool InvoiceDel_Mst(DataRow _nRow)
        {
            string sSql = string.Empty;
            bool ret = true;

            // If any pending box of the sale already has an invoice number, the whole sale is
            // refused and nothing is deleted.
            sSql = "SELECT COUNT(*) AS cnt FROM zalletra_box_space_sale_m AS a";
            sSql += " WHERE a.midx_sale = " + _nRow["midx"].ToString();
            // Rows with a NULL invoice number are not counted here and, under SQL comparison
            // rules, are not deleted below either.
            sSql += " AND a.invoiceno_det_moto <> ''";

            if (int.Parse(GVar.Db.ExecuteScalar(sSql)) > 0)
            {
                ret = false;
            }

            if(ret) {
                // Deletes only the boxes whose invoice number is empty. Success needs at least one
                // row removed, so a sale whose pending rows are already gone is reported as
                // failed.
                sSql = "DELETE FROM zalletra_box_space_sale_m WHERE midx_sale = " + _nRow["midx"].ToString() + " AND invoiceno_det_moto = ''";
                if (GVar.Db.ExecuteNonQuerySilent(sSql) > 0)
                {
                    return true;
                }

            }
            // The refused case and the zero-row case share one message.
            SetErrDataTable(_nRow, "해당건은 송장번호가 이미 출력되었거나, 삭제 할 수 없는 자료입니다.\n송장번호를 삭제 후 다시 시도하여 주십시오.");
            return false;
        }

        // [배송구분 일괄변경] 버튼
        private void btnVisit_take_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT)) return;
            ChangeVisitTake();
        }

        // 배송구분 일괄변경
        private void ChangeVisitTake()
        {
            m_dtTable_Err.Clear();

            if (!ChangeVisitTakeValid()) return;

            // The confirmation names the target type from cmbVisit_take, and only No aborts.
            if (MessageBox.Show("정말 배송구분을 일괄변경하시겠습니까?\n\n이미 대기송장생성된 자료는 제외됩니다.\n\n변경될 배송구분 : " + cmbVisit_take.Text.ToString(), "배송구분일괄변경", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
            {
                return;
            }

            // Counts the rows without pending invoices; rows that already have them are left
            // alone, as the prompt states.
            int iDCnt = 0;

            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (DataRowView drv in dataGrid1.SelectedItems)
                {
                    if (int.Parse(drv.Row["Invoice_yn"].ToString()) == 0) iDCnt++;
                }
            }

            double dMax = double.Parse(dataGrid1.SelectedItems.Count.ToString());

            int iSCnt = 0;

            MjWpfForms.ProgressDialog iprogress = new MjWpfForms.ProgressDialog();

            iprogress.Show(this.Owner, "배송구분 일괄변경 중...", dMax);

            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (DataRowView drv in dataGrid1.SelectedItems)
                {
                    DataRow drr = drv.Row;
                    if (int.Parse(drr["Invoice_yn"].ToString()) == 0)
                    {
                        // The combo's selected index is written as the visit_take code, so its
                        // items must follow the 0 to 4 order of RefreshSheet's label expression.
                        if (ChangeVisitTake_Mst(drr, cmbVisit_take.SelectedIndex))
                        {
                            // 성공
                            iSCnt++;
                            
                            // 내부적으로 처리해줬었슴
                            drr["visit_take"] = cmbVisit_take.SelectedIndex;
                            drr["visit_take_name"] = cmbVisit_take.Text;
                        }
                        iprogress.Increase();
                    }
                }
            }
            iprogress.Close();

             m_dtTable.AcceptChanges();

            if (m_dtTable_Err != null)
            {
                if (m_dtTable_Err.Rows.Count > 0)
                {
                    ShowErrDataTable("※ 처리대상 " + iDCnt.ToString() + "건 중 " + iSCnt.ToString() + "건 성공");
                }
                else
                {
                    FloatMsg.Show("※ 처리대상 " + iDCnt.ToString() + "건 중 " + iSCnt.ToString() + "건 성공", this, false);
                }
            }
            else
            {
                FloatMsg.Show("※ 처리대상 " + iDCnt.ToString() + "건 중 " + iSCnt.ToString() + "건 성공", this, false);
            }
        }

        private bool ChangeVisitTake_Mst(DataRow _nRow, int _iVisit_take)
        {
            DataTable S_MTable = null;
            SaleMstTable S_MObj = new SaleMstTable(GVar.Db, BizMode.SALE);

            StringBuilder sb1 = new StringBuilder();
            // Loads the full master row with is_new set to 0 and the updater and creator names; a
            // sale whose creator or updater is missing from employees returns no row.
            sb1.Append("select m.*, 0 AS is_new");
            sb1.Append(", e1.name AS data_updater_name, e2.name AS data_creator_name");
            sb1.AppendFormat(" from {0} m", "sale_m");
            sb1.Append(" inner join employees e1 on m.data_updater=e1.code");
            sb1.Append(" inner join employees e2 on m.data_creator=e2.code");
            sb1.AppendFormat(" WHERE m.midx = {0}", _nRow["midx"].ToString());

            S_MTable = GVar.Db.GetDataTable(sb1.ToString());

            // A null result and an empty result get the same message.
            if (S_MTable == null)
            {
                SetErrDataTable(_nRow, "해당 매출자료를 가져오지 못하였습니다.\n확인 후 다시 시도하여 주십시오.");
                return false;
            }
            if (S_MTable.Rows.Count == 0)
            {
                SetErrDataTable(_nRow, "해당 매출자료를 가져오지 못하였습니다.\n확인 후 다시 시도하여 주십시오.");
                return false;
            }

            DataRow S_Row = S_MTable.Rows[0];

            // The new type, updater code and updater name are set on the loaded row before
            // validation.
            TableBase.ChangedAssign(S_Row, "visit_take", _iVisit_take);
            TableBase.ChangedAssign(S_Row, "data_updater", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(S_Row, "data_updater_name", GVar.LoginUser.UserName);

            // Validation runs in edit mode. Its own message is logged when there is one; otherwise
            // the resource text Str03985 is logged.
            if (!S_MObj.IsValidInput(SaveMode.EDIT, S_Row))
            {
                if (S_MObj.LastInvalidErrMessage != string.Empty)
                {
                    SetErrDataTable(_nRow, S_MObj.LastInvalidErrMessage);
                    return false;
                }
                else
                {
                    SetErrDataTable(_nRow, Properties.Resources.Str03985);
                    return false;
                }
            }

            // Only the visit_take field is written, and a false result is logged as a failure.
            if (!S_MObj.UpdateField(S_Row, "visit_take", true, false))
            {
                SetErrDataTable(_nRow, "배송구분변경시 오류가 발생하였거나 변경된 내용이 없습니다.");
                return false;
            }
            S_MTable = null;
            S_MObj = null;
            return true;
        }

        private bool ChangeVisitTakeValid()
        {
            int iCnt = 0;

            // Runs the same checks as AutoDeilCalValid, because only sales without pending
            // invoices may change delivery type.
            if (m_dtTable == null)
            {
                MessageBox.Show("검색된 매출자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }
            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("[배송구분 일괄변경] 처리할 매출자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            iCnt = 0;
            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (DataRowView drv in dataGrid1.SelectedItems)
                {
                    if (int.Parse(drv.Row["Invoice_yn"].ToString()) == 0) iCnt++;
                }
            }
            if (iCnt == 0)
            {
                MessageBox.Show("[배송구분 일괄변경] 처리할 자료가 없습니다.", Properties.Resources.Str01055);
                return false;

            }

            return true;
        }
    }
}

/*
 * Builds a POS sales report that merges sale lines and customer receipts for a date range into one
 * grid, with per-slip subtotals, a grand total and an optional outstanding-balance filter.
 * RefreshSheet builds one WHERE clause and passes it to GetRecordSale and then GetRecordReceive,
 * in that order, because the receipt query reads the midx values of the sale rows just loaded. It
 * then walks the sale rows slip by slip and, at each slip boundary, calls AddReciveRow and then
 * either AddSubRow or RefreshValue; these share the m_fSub* running sums, which AddSubRow rolls
 * into the m_fTotal* fields before clearing. Detail view lists every line and receipt and lets the
 * grid add subtotal rows, while summary view folds each slip into a single row. Selecting a row
 * that carries a midx loads that slip's lines and receipts into the two lower grids, and the
 * chosen view and lower panel height persist through the form configuration.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using J3Main.Modules;
using J3Main.UserControls;
using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// PosReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class PosReportUC : MdiChildCommon
    {
        /// <summary>
        /// Sale lines from GetRecordSale, ordered by dealnum then midx. RefreshSheet stops early
        /// when this table or m_dtTable_Recv is null.
        /// </summary>
        DataTable m_dtTable_Sale = null;
        /// <summary>
        /// Receipts from GetRecordReceive. AddReciveRow selects from it by dealidx, or by a null or
        /// zero dealidx for receipts with no slip.
        /// </summary>
        DataTable m_dtTable_Recv = null;
        /// <summary>
        /// The table bound to the main grid. It holds sale lines, receipt rows, marker rows and the
        /// grid's subtotal and total rows together. InitSpread creates it, RefreshSheet clears and
        /// refills it, and AddSubRow and AddReciveRow write into it by position.
        /// </summary>
        DataTable m_dtTable = null;
        /// <summary>
        /// Item lines of the selected slip for the lower grid. It is disposed before each reload.
        /// </summary>
        DataTable m_dtTable_det = null;
        /// <summary>
        /// Receipt lines of the selected slip for the lower receipt grid. It is disposed before
        /// each reload.
        /// </summary>
        DataTable m_dtTable_receipt = null;

        /// <summary>
        /// Per-user settings for this form. They hold the view type and lower panel height, and the
        /// same object is passed to LoadedCommon and ClosingCommon.
        /// </summary>
        IConfigManager m_cfgForm = null;
        /// <summary>
        /// Column settings shared by the three grids and applied through SetMjStyle in InitSpread.
        /// </summary>
        IConfigManager m_cfgGrid = null;

        /// <summary> 표시옵션영역의 그리드 길이 </summary>
        private GridLength m_oldGridLen = new GridLength(1, GridUnitType.Star);

        /// <summary>
        /// Per-slip sums on the sales side. RefreshSheet adds each sale row to them, AddSubRow
        /// copies them into the slip's row, and RefreshValue clears them.
        /// </summary>
        double m_fSubQnt, m_fSubAmount, m_fSubVat, m_fSubDc, m_fSubTotal;
        /// <summary>
        /// Per-slip sums on the payment side, added by AddReciveRow for each receipt. m_fSubCnt
        /// counts the sale rows seen for the current slip, and in summary view a value of 0 means
        /// the slip's header row has not been added yet.
        /// </summary>
        double m_fSubCash, m_fSubBank, m_fSubCard, m_fSubRecvDc, m_fSubRecv, m_fSubRecvVat, m_fSubUsePoint, m_fSubSavePoint, m_fSubCnt;

        /// <summary>
        /// Running totals across all slips. AddSubRow adds each slip's sums here before clearing
        /// them, and RefreshSheet resets them at the start of each query.
        /// </summary>
        double m_fTotalQnt, m_fTotalAmount, m_fTotalVat, m_fTotalDc, m_fTotalTotal;
        double m_fTotalCash, m_fTotalBank, m_fTotalCard, m_fTotalRecvDc, m_fTotalRecv, m_fTotalRecvVat, m_fTotalUsePoint, m_fTotalSavePoint, m_fTotalCnt, m_fTotalTaxRefund;

        double m_fSubTaxRefund; // 소계 텍스 환급


        /// <summary>
        /// The configuration is loaded here rather than on Loaded, so m_cfgForm and m_cfgGrid
        /// already exist when InitControls and the Closing handler use them.
        /// </summary>
        public PosReportUC()
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // The grid settings are keyed by the form configuration's ID, so this call has to
            // follow the line above.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        #region Event Handler

        /// <summary>
        /// Runs the one-time setup. When InitControls returns false, which happens when
        /// LoadedCommon fails, the form closes without showing data.
        /// </summary>
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            if (!InitControls())
            {
                this.Close();
            }
        }

        /// <summary>
        /// Saves the view type, the common form state, the layout of all three grids and the lower
        /// panel height, so that InitControls can restore them the next time the screen opens.
        /// </summary>
        private void MdiChildCommon_Closing(object sender, global::DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // The view type is saved so that InitControls restores detail or summary the next time
            // the screen opens.
            m_cfgForm.SetValue("포스보고서_검색구분", rbtnDetail.IsChecked.ToString()); ;

            //화면 Closing 공통 처리
            ClosingCommon(m_cfgForm);

            //Grid
            dataGrid1.MjSaveLayout();
            dataGrid_P.MjSaveLayout();
            dataGrid_R.MjSaveLayout();
            
            // Only the numeric part of the height is stored. InitControls parses it back with
            // GridLengthConverter, which reads a plain number as a pixel height.
            m_cfgForm.SetValue("POS보고서_하단패널높이", rowDef1.Height.Value.ToString());
        }

        /// <summary>
        /// F5, F7 and F8 without modifier keys act as the Query, Print and Excel buttons. They go
        /// through PerformClick so that the same click handlers run.
        /// </summary>
        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) ControlsUtil.PerformClick(btnQuery);
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) ControlsUtil.PerformClick(btnPrint);
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) ControlsUtil.PerformClick(btnExcel);
                    break;
            }
        }

        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // The screen closes after rendering when the user lacks view permission.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, DbObject.AuthorityType.VIEW_OR_USE, false, true, true))
            {
                this.Close();
                return;
            }
        }

        #endregion

        #region Control Event Handler

        /// <summary>
        /// Prints the main grid in landscape. The header carries the screen title, the login office
        /// name and a centre line with the date range, plus the staff filter when one is set.
        /// Without the print permission, it shows a message and stops.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // 화면 출력권한 체크
            if (!GVar.Auth.GetValue("(GV)PrintYn", DbObject.AuthorityType.VIEW_OR_USE))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            // PDF 출력
            MjDataGridPrintContent pc = new MjDataGridPrintContent();

            pc.Header.Title = this.Title;
            pc.Header.LeftText = GVar.LoginUser.OfficeName;
            string strCenterHeaderText = string.Empty;

            // The centre text is the label resource followed by both picker dates in short date
            // form, for example "<label> <date1> ~ <date2>".
            strCenterHeaderText = (Properties.Resources.Str00374 + " " + this.dtpDate.SelectedDate1.ToShortDateString() + " ~ " + this.dtpDate.SelectedDate2.ToShortDateString());
            // The staff filter is added to the print header only when a staff member is chosen.
            if (fbEmployees.Code != string.Empty) strCenterHeaderText += (",담당자: " + fbEmployees.Text);

            pc.Header.CenterText = strCenterHeaderText;
            pc.IsLandscape = true;

            // Only the main grid is printed. The item and receipt grids below it are not part of
            // the output.
            this.dataGrid1.PrintDialog(pc);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Exports the main grid as it is currently shown, including the subtotal and total
            // rows.
            GMod.ExportToExcel(dataGrid1);
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // All queries go through RefreshSheet, which rebuilds the whole report from the
            // current filter controls.
            RefreshSheet();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #endregion
       
        #region Private Function

        /// <summary>
        /// Restores the view type and panel height from the settings and then sets up the grids. It
        /// returns false only when LoadedCommon fails, and the Loaded handler then closes the form.
        /// </summary>
        private bool InitControls()
        {
            if (!this.LoadedCommon(m_cfgForm))
            {
                return false;
            }

            // The stored text is whatever Closing wrote from rbtnDetail.IsChecked. The default of
            // "True" makes detail the view on first use.
            rbtnDetail.IsChecked = bool.Parse(m_cfgForm.GetValue("포스보고서_검색구분", true.ToString()));
            // The two radio buttons are kept opposite, so the rest of the code tests only
            // rbtnDetail.
            rbtnCase.IsChecked = !rbtnDetail.IsChecked;
            // The default of "250" becomes a 250-pixel lower panel.
            m_oldGridLen = (GridLength)new GridLengthConverter().ConvertFromString(m_cfgForm.GetValue("POS보고서_하단패널높이", "250"));

            //상세 일 경우 하단 패널 숨김
            if (rbtnDetail.IsChecked == true)
            {
                // In detail view, the stored panel height is replaced by the current row height
                // before the row is collapsed, so the closing save records that height.
                m_oldGridLen = rowDef1.Height;
                rowDef1.Height = new GridLength(0);
                gdSplit1.Visibility = System.Windows.Visibility.Hidden;
                PnlProdDetail.Visibility = System.Windows.Visibility.Hidden;
                PnlReceiveDetail.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                // In summary view, the saved height is applied and the splitter and both detail
                // panels are shown.
                rowDef1.Height = m_oldGridLen;
                gdSplit1.Visibility = System.Windows.Visibility.Visible;
                PnlProdDetail.Visibility = System.Windows.Visibility.Visible;
                PnlReceiveDetail.Visibility = System.Windows.Visibility.Visible;
            }
            // InitSpread runs after the view is chosen, because it reads rbtnDetail to decide
            // whether the remarks column is visible.
            InitSpread();

            return true;
        }

        /// <summary>
        /// Applies the saved grid styles and number formats, hides the tax-refund columns when the
        /// add-on is off, creates the empty m_dtTable schema and binds the employee lists used for
        /// the creator and updater columns.
        /// </summary>
        private void InitSpread()
        {
            // 그리드에 arrConfig 참고하여 Column별 환경 적용
            this.dataGrid1.SetMjStyle(this.m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
            this.dataGrid_P.SetMjStyle(this.m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
            this.dataGrid_R.SetMjStyle(this.m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);

            // Counts use the quantity decimal setting. All money columns in the main grid use the
            // price decimal setting.
            this.dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            this.dataGrid1.SetColumnTypeNumber("cnt", GVar.ConfigDB.OptQtyDecNum);
            this.dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid1.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid1.SetColumnTypeNumber("vat", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid1.SetColumnTypeNumber("dc", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid1.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid1.SetColumnTypeNumber("cash", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid1.SetColumnTypeNumber("bank", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid1.SetColumnTypeNumber("card", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid1.SetColumnTypeNumber("recv_dc", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid1.SetColumnTypeNumber("recv", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid1.SetColumnTypeNumber("recv_vat", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid1.SetColumnTypeNumber("balance", GVar.ConfigDB.OptPriceDecNum);
            // The tax-refund columns are shown and formatted only when the add-on is enabled.
            // DataTableSetColumns adds taxRefund2 under the same condition.
            if (GVar.ConfigDB.AddonTaxRefund)
                this.dataGrid1.SetColumnTypeNumber("taxRefund2", GVar.ConfigDB.OptPriceDecNum);
            else
            {
                this.dataGrid1.SetColumnHidden("taxRefund1", true);
                this.dataGrid1.SetColumnHidden("taxRefund2", true);
            }

            //품목상세
            this.dataGrid_P.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, true, false, true, false);
            this.dataGrid_P.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum, true, false, true, false);

            //수령내역
            this.dataGrid_R.SetColumnTypeNumber("total", GVar.ConfigDB.OptAmtDecNum, true, false, true, false);

            // m_dtTable has to exist before the first query, because RefreshSheet calls
            // m_dtTable.NewRow without creating the table.
            this.DataTableSetColumns();
            // data_creator and data_updater are int columns, and these combo columns take their
            // display items from the employees table.
            cmbColDataCreator.ItemsSource = DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);

            //상세인경우 비고를 다시 나타나게
            col_remarks.Visible = rbtnDetail.IsChecked == true ? false : true;
        }

        /// <summary>
        /// Defines the merged report table. dealdate is a string column so that it can hold dates
        /// as well as text markers such as "소계 : ", "미수금 입금:" and the grid's subtotal and total
        /// labels, which RefreshSheet and AddSubRow compare against.
        /// </summary>
        private void DataTableSetColumns()
        {
            m_dtTable = new DataTable();
            m_dtTable.Columns.Add("dealdate", typeof(string));
            m_dtTable.Columns.Add("dealtime", typeof(string));
            m_dtTable.Columns.Add("stype", typeof(string));
            m_dtTable.Columns.Add("dealnum", typeof(string));
            m_dtTable.Columns.Add("comp_name", typeof(string));
            // Holds the number of sale lines in a slip. AddSubRow writes it in summary view, and
            // RefreshSheet rewrites it on the subtotal and total rows in detail view.
            m_dtTable.Columns.Add("cnt", typeof(double));
            m_dtTable.Columns.Add("pcode1", typeof(string));
            m_dtTable.Columns.Add("pcode2", typeof(string));
            m_dtTable.Columns.Add("ccode2", typeof(string));
            m_dtTable.Columns.Add("pce_bcode1", typeof(string));
            m_dtTable.Columns.Add("pname", typeof(string));
            m_dtTable.Columns.Add("pnorm", typeof(string));
            m_dtTable.Columns.Add("qty", typeof(double));
            m_dtTable.Columns.Add("price", typeof(double));
            m_dtTable.Columns.Add("sup_amt", typeof(double));
            m_dtTable.Columns.Add("vat", typeof(double));
            m_dtTable.Columns.Add("dc", typeof(double));
            m_dtTable.Columns.Add("tot_amt", typeof(double));
            m_dtTable.Columns.Add("cash", typeof(double));
            m_dtTable.Columns.Add("bank", typeof(double));
            m_dtTable.Columns.Add("card", typeof(double));
            m_dtTable.Columns.Add("recv_dc", typeof(double));
            m_dtTable.Columns.Add("recv", typeof(double));
            m_dtTable.Columns.Add("recv_vat", typeof(double));
            m_dtTable.Columns.Add("save_pt", typeof(int));
            m_dtTable.Columns.Add("use_pt", typeof(int));

            // A balance of 0 by default lets the outstanding-only filter treat rows without a
            // balance as settled.
            DataColumn dCol = new DataColumn("balance", typeof(double));
            dCol.DefaultValue = 0;

            m_dtTable.Columns.Add(dCol);
            m_dtTable.Columns.Add("detail", typeof(string));
            m_dtTable.Columns.Add("recv_nidx", typeof(string));
            m_dtTable.Columns.Add("charge_name", typeof(string));
            m_dtTable.Columns.Add("data_created", typeof(string));
            // Creator and updater are stored as int ids and shown through the employee combo
            // columns bound in InitSpread.
            m_dtTable.Columns.Add("data_creator", typeof(int));
            m_dtTable.Columns.Add("data_updated", typeof(string));
            m_dtTable.Columns.Add("data_updater", typeof(int));

            m_dtTable.Columns.Add("remarks", typeof(string));

            // midx is kept off-grid so that selecting a row can load that slip's item and receipt
            // details.
            m_dtTable.Columns.Add("midx", typeof(string));

            m_dtTable.Columns.Add("color_name", typeof(string));

            // This column exists only with the tax-refund add-on. Every read and write of
            // taxRefund2 in this file checks the same flag first.
            if (GVar.ConfigDB.AddonTaxRefund)
                m_dtTable.Columns.Add("taxRefund2", typeof(double));
        }

        /// <summary>
        /// Runs the whole report. It builds the shared filter, loads sales and receipts, merges
        /// them slip by slip into m_dtTable, adds subtotals and the grand total, and removes
        /// settled slips when only outstanding balances are requested. Every exit path shown closes
        /// the wait dialog and restores the cursor.
        /// </summary>
        private void RefreshSheet()
        {
            // All three grids are unbound first, so the main grid is not bound while m_dtTable is
            // cleared and refilled, and the lower grids do not show a slip that may no longer be
            // listed.
            this.dataGrid1.ItemsSource = null;
            this.dataGrid_P.ItemsSource = null;
            this.dataGrid_R.ItemsSource = null;

            this.Cursor = Cursors.Wait;

            // The wait dialog is closed on each return below and once more after the try block,
            // which also covers the exception path.
            WaitDialog dlgWait = new WaitDialog(this.Owner, Properties.Resources.Str04546);   //조회중입니다...

            string strSQL = String.Empty;
            string strWHERE = String.Empty;

            try
            {
                #region 매출 데이타 가져오기

                // A creation-date search compares full timestamps from TextFull1 and TextFull2. A
                // deal-date search compares dates only.
                if (rbtnCreateDate.IsChecked == true)
                {   // 생성일로 조회
                    strWHERE =
                        $" WHERE s.data_created BETWEEN '{dtpDate.TextFull1:yyyy-MM-dd HH:mm:ss}' AND '{dtpDate.TextFull2:yyyy-MM-dd HH:mm:ss}'";
                }
                else
                {   // 거래일로 조회
                    strWHERE =
                        string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'",
                                        this.dtpDate.Text1, this.dtpDate.Text2);
                }

                if (this.chkShowSilpSaleData.IsChecked == false)
                {   // 오프라인 전표
                    // Without slip sales, only POS-entered sales are shown. When the coupon filter
                    // or the multiple-payment filter is selected, Tobat app sales (input_type 61) are
                    // included as well.
                    strWHERE += " AND s.input_type in ( "
                            + (int)DataInputPath.POS + ","
                            + (int)DataInputPath.OFFLINE_POS;

                    if (this.cmbRecvType.SelectedIndex == 3 || this.cmbRecvType.SelectedIndex == 5)
                        strWHERE += ", " + (int)DataInputPath.ANDROID_APP ;

                    strWHERE += ")";

                }

                // A chosen customer is matched by its code. Otherwise the office and business-type
                // limits below apply instead.
                if (fbCustomer.Code != string.Empty)
                {
                    strWHERE += string.Format(" AND c.code = {0}", fbCustomer.GetCodeToInt(0));
                }
                else
                {
                    // With no customer chosen, results cover this office's customers plus shared
                    // customers, limited to the selling business types.
                    strWHERE += " AND (c.ocode = " + GVar.LoginUser.OfficeCode + " OR c.custshare = true)";
                    strWHERE += " AND (c.biztype = " + (int)BizMode.SALE + " OR c.biztype = " + (int)BizMode.BOTH + ") ";
                }

                // The staff filter matches the customer's assigned staff (c.charge_code), not the
                // staff on the sale lines.
                if (fbEmployees.Code.Equals(string.Empty) == false && fbEmployees.Code != null)
                {
                    strWHERE += string.Format(" AND c.charge_code = {0}", GMod.ConvertToInt(fbEmployees.Code));
                }

                // The same WHERE text goes to both queries. Alias s is sale_m in the sale query
                // and receive in the receipt query, so the date and input_type conditions filter
                // each table by its own columns. GetRecordReceive must run second because it reads
                // m_dtTable_Sale.
                GetRecordSale(strWHERE);
                GetRecordReceive(strWHERE);

                // When either table is null, this closes the wait dialog, restores the cursor
                // and returns.
                if (m_dtTable_Sale == null || m_dtTable_Recv == null)
                {
                    dlgWait.Close();
                    this.Cursor = Cursors.Arrow;
                    return;
                }
                // The query stops only when both tables are empty. Receipts with no sales still
                // carry on so they can be listed as receipts without a slip.
                if (m_dtTable_Sale.Rows.Count == 0 && m_dtTable_Recv.Rows.Count == 0)
                {
                    dlgWait.Close();
                    FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
                    this.Cursor = Cursors.Arrow;

                    return;
                }

                // The table built by InitSpread is reused, and only its rows are cleared.
                if (m_dtTable != null)
                {
                    m_dtTable.Rows.Clear();
                }

                // RefreshValue clears the per-slip sums. The grand totals are reset here as well,
                // because otherwise they would carry over from the previous query.
                RefreshValue();
                m_fSubQnt = 0;
                m_fSubAmount = 0;
                m_fSubVat = 0;
                m_fSubDc = 0;
                m_fSubTotal = 0;
                m_fSubCard = 0;
                m_fSubCash = 0;
                m_fSubBank = 0;
                m_fSubRecvDc = 0;
                m_fSubRecv = 0;
                m_fSubRecvVat = 0;
                m_fSubUsePoint = 0;
                m_fSubSavePoint = 0;
                m_fSubCnt = 0;

                m_fTotalQnt = 0;
                m_fTotalAmount = 0;
                m_fTotalVat = 0;
                m_fTotalDc = 0;
                m_fTotalTotal = 0;
                m_fTotalCard = 0;
                m_fTotalCash = 0;
                m_fTotalBank = 0;
                m_fTotalRecvDc = 0;
                m_fTotalRecv = 0;
                m_fTotalRecvVat = 0;
                m_fTotalUsePoint = 0;
                m_fTotalSavePoint = 0;
                m_fTotalCnt = 0;

                m_fSubTaxRefund = 0;
                m_fTotalTaxRefund = 0;


                // Holds the current row's dealnum. It is used only to format the slip number shown
                // on the row.
                string sBeforeLedgerCode = String.Empty;
                string sMidx = string.Empty;
                string sCurrentMidx = string.Empty;
                string sDealTime = string.Empty;
                string sStype = string.Empty;
                // Starts at -1 so that the first row added gets index 0. In summary view it is the
                // index of the current slip's header row, which AddReciveRow updates in place.
                int iRow = -1;

                // The rows arrive ordered by dealnum then midx. A change of midx marks the end of
                // a slip, so that slip's receipts and subtotal are emitted before the first row of
                // the next slip is handled.
                foreach (DataRow dRow in m_dtTable_Sale.Rows)
                {
                    sBeforeLedgerCode = dRow["dealnum"].ToString();
                    // midx identifies the slip. Comparing it with sMidx, the previous row's value,
                    // is how the loop finds slip boundaries.
                    sCurrentMidx = dRow["midx"].ToString();

                    // The check on sMidx != "" skips the first row, where there is no previous
                    // slip to close yet.
                    if (sMidx != "" && sCurrentMidx != sMidx)
                    {
                        if (rbtnDetail.IsChecked == true)
                        {
                            AddReciveRow(sMidx);
                            // In detail view, the grid adds the subtotal rows later, so here the
                            // accumulators are only cleared between slips.
                            RefreshValue();
                        }
                        else
                        {
                            AddReciveRow(sMidx, iRow);
                            // In summary view, the subtotal values are written into the slip's
                            // single header row, which is the last row added, instead of into a
                            // new row.
                            AddSubRow(m_dtTable.Rows[m_dtTable.Rows.Count - 1], iRow);
                        }
                    }

                    sMidx = sCurrentMidx;

                    // dealtime is already formatted as hours and minutes by the sale query.
                    sDealTime = dRow["dealtime"].ToString();

                    // tax_yn 1 gives the taxable text and 0 gives the tax-free text. Any other
                    // value, including text that ConvertToDouble cannot turn into 0 or 1, gives
                    // the mixed text. In summary view, the slip row keeps the value from its first
                    // line.
                    if (GMod.ConvertToDouble(dRow["tax_yn"].ToString()) == 1)
                        sStype = Properties.Resources.Str00918; //"과세";
                    else if (GMod.ConvertToDouble(dRow["tax_yn"].ToString()) == 0)
                        sStype = Properties.Resources.Str00911; //"면세";
                    else
                        sStype = Properties.Resources.Str00958; //"혼합";

                    // Sales sums are added for every line in both views, before the row is
                    // written, so the slip's subtotal includes every line.
                    m_fSubQnt += GMod.ConvertToDouble(dRow["qty"].ToString());
                    m_fSubAmount += GMod.ConvertToDouble(dRow["sup_amt"].ToString());
                    m_fSubVat += GMod.ConvertToDouble(dRow["vat"].ToString());
                    m_fSubDc += GMod.ConvertToDouble(dRow["dc"].ToString());
                    m_fSubTotal += GMod.ConvertToDouble(dRow["tot_amt"].ToString());

                    // In detail view, each sale line becomes its own grid row.
                    if (rbtnDetail.IsChecked == true)
                    {
                        iRow++;

                        DataRow dr1 = m_dtTable.NewRow();

                        // Convert.ToDateTime throws on text it cannot parse. The outer catch then
                        // shows the message and ends the query.
                        dr1["dealdate"] = Convert.ToDateTime(dRow["dealdate"].ToString()).ToString("yyyy-MM-dd");
                        dr1["dealtime"] = sDealTime;
                        dr1["stype"] = sStype;

                        // 전표번호 '-' 분리
                        if (sBeforeLedgerCode.Length == 12)
                            dr1["dealnum"] = sBeforeLedgerCode.Insert(10, "-").Insert(6, "-");
                        else if (sBeforeLedgerCode.Length > 12)
                            dr1["dealnum"] = sBeforeLedgerCode.Insert(10, "-").Insert(6, "-");

                        dr1["comp_name"] = dRow["comp_name"].ToString();
                        dr1["pcode1"] = dRow["pcode1"].ToString();
                        dr1["pcode2"] = dRow["pcode2"].ToString();
                        dr1["ccode2"] = dRow["ccode2"].ToString();
                        dr1["pce_bcode1"] = dRow["pce_bcode1"].ToString();
                        dr1["pname"] = dRow["pname"].ToString();
                        dr1["pnorm"] = dRow["pnorm"];
                        dr1["qty"] = dRow["qty"];
                        dr1["price"] = dRow["price"];
                        dr1["sup_amt"] = dRow["sup_amt"];
                        dr1["vat"] = dRow["vat"];
                        dr1["dc"] = dRow["dc"];
                        dr1["tot_amt"] = dRow["tot_amt"];

                        // 결과
                        dr1["charge_name"] = dRow["charge_name"];
                        dr1["data_created"] = Convert.ToDateTime(dRow["data_created"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                        dr1["data_creator"] = dRow["data_creator"];
                        dr1["data_updated"] = Convert.ToDateTime(dRow["data_updated"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                        dr1["data_updater"] = dRow["data_updater"];
                        // midx is copied so that selecting this row can load the slip's lines and
                        // receipts.
                        dr1["midx"] = dRow["midx"];
                        dr1["color_name"] = dRow["color_name"];

                        m_dtTable.Rows.Add(dr1);
                    }
                    else
                    {
                        // 보고서 타입 처리
                        if (m_fSubCnt == 0)
                        {
                            iRow++;

                            DataRow dr1 = m_dtTable.NewRow();
                            dr1["dealdate"] = Convert.ToDateTime(dRow["dealdate"].ToString()).ToString("yyyy-MM-dd");
                            dr1["dealtime"] = sDealTime;
                            dr1["stype"] = sStype;

                            // 전표번호 '-' 분리
                            if (sBeforeLedgerCode.Length == 12)
                                dr1["dealnum"] = sBeforeLedgerCode.Insert(10, "-").Insert(6, "-");
                            else if (sBeforeLedgerCode.Length > 12)
                                dr1["dealnum"] = sBeforeLedgerCode.Insert(10, "-").Insert(6, "-");

                            dr1["comp_name"] = dRow["comp_name"].ToString();
                            dr1["pname"] = dRow["pname"].ToString();

                            // 결과
                            dr1["charge_name"] = dRow["charge_name"];
                            dr1["data_created"] = Convert.ToDateTime(dRow["data_created"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                            dr1["data_creator"] = dRow["data_creator"];
                            dr1["data_updated"] = Convert.ToDateTime(dRow["data_updated"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                            dr1["data_updater"] = dRow["data_updater"];
                            // Slip remarks are filled only in summary view, where col_remarks is
                            // visible.
                            dr1["remarks"] = dRow["remarks"].ToString();
                            dr1["midx"] = dRow["midx"];
                            dr1["ccode2"] = dRow["ccode2"].ToString();
                            m_dtTable.Rows.Add(dr1);
                        }
                    }

                    // Counts the slip's lines in both views. In summary view this also marks that
                    // the header row now exists.
                    m_fSubCnt++;
                }

                // This closes the last slip, because the loop only closes a slip when the next one
                // begins.
                if (m_dtTable.Rows.Count > 0)
                {
                    if (rbtnDetail.IsChecked == true)
                    {
                        AddReciveRow(sMidx);
                        RefreshValue();
                    }
                    else
                    {
                        AddReciveRow(sMidx, iRow);
                        AddSubRow(m_dtTable.Rows[m_dtTable.Rows.Count - 1], iRow);
                    }
                }


                #endregion

                #region 전표 없는 수령 내역 추가
                // Receipts with no slip are shown only when the view is not limited to outstanding
                // balances.
                if (this.chkShowReceivable.IsChecked == false)
                {
                    // The receipt table is checked for at least one receipt whose dealidx is null
                    // or 0 before any row is added for them.
                    bool existsND = false;
                    if (m_dtTable_Recv.Rows.Count > 0 && m_dtTable_Recv.Select(@" dealidx is null OR dealidx = 0 ").Length > 0 )
                        existsND = true;

                    if (existsND)
                    {
                        if (rbtnDetail.IsChecked == true)
                        {
                            AddReciveRow("-1");
                            RefreshValue();
                        }
                        else
                        {
                            iRow++;
                            DataRow dr1 = m_dtTable.NewRow();
                            AddReciveRow("-1", iRow);
                            // A fresh, unattached row takes the subtotals. AddReciveRow has
                            // already added the "미수금 입금:" row, and this detached row is never
                            // added to the table.
                            AddSubRow(dr1, iRow);
                        }
                    }
                }
                #endregion

                // 표시
                this.dataGrid1.ItemsSource = m_dtTable;

                // When nothing was added, no totals are built and no success message is shown.
                if (m_dtTable.Rows.Count > 0)
                {
                    // These are the columns summed into the subtotal and grand-total rows.
                    // taxRefund2 is listed only when the add-on created that column.
                    string[] saTotalFieldNamesArr =
                    (GVar.ConfigDB.AddonTaxRefund) ? new string[]{"qty", "sup_amt", "vat", "dc", "tot_amt", "cash", "bank", "card", "recv_dc",
                            "recv", "recv_vat", "save_pt", "use_pt", "balance", "cnt" ,"taxRefund2"}
                    : new string[] {"qty", "sup_amt", "vat", "dc", "tot_amt", "cash", "bank", "card", "recv_dc",
                            "recv", "recv_vat", "save_pt", "use_pt", "balance", "cnt" };

                    #region Detail Group by 전표번호
                    if (rbtnDetail.IsChecked == true)
                    {
                        // Subtotal rows are labelled Str04549 in the dealdate column, and the
                        // loops below find them by that label. Receipt rows carry the same
                        // formatted dealnum as their slip's lines, so they fall into the same
                        // group.
                        this.dataGrid1.AddSubTotalRowSingleIndicate(m_dtTable, "dealnum", saTotalFieldNamesArr,
                                Properties.Resources.Str04549, "dealdate");//----

                        // 전체 결과 값 계산
                        double sBalance = 0;
                        double dbAmount = 0;
                        int nCnt = 0;
                        if (m_dtTable.Rows.Count > 0)
                        {
                            foreach (DataRow dRow in m_dtTable.Rows)
                            {
                                // Balance and count are rebuilt for each subtotal from the rows
                                // that come before it. The count covers only rows whose stype is
                                // taxable or tax-free, which leaves receipt rows out.
                                if (dRow["dealdate"].ToString() == Properties.Resources.Str04549)//----
                                {
                                    dRow["balance"] = sBalance.ToString();
                                    dRow["cnt"] = nCnt.ToString();
                                    sBalance = 0;
                                    nCnt = 0;
                                }
                                else
                                {
                                    // A row's balance is tot_amt minus all forms of payment. A
                                    // receipt row has no tot_amt, so it reduces the slip's balance
                                    // by its payments.
                                    dbAmount = GMod.ConvertToDouble(dRow["card"].ToString()) +
                                           GMod.ConvertToDouble(dRow["cash"].ToString()) +
                                           GMod.ConvertToDouble(dRow["bank"].ToString()) +
                                           GMod.ConvertToDouble(dRow["use_pt"].ToString()) +
                                           GMod.ConvertToDouble(dRow["recv_dc"].ToString());
                                    if (GVar.ConfigDB.AddonTaxRefund)
                                        dbAmount += GMod.ConvertToDouble(dRow["taxRefund2"].ToString());

                                    // For example, a sale line with tot_amt 50000 adds 50000, and
                                    // a receipt row with card 30000 and cash 20000 subtracts
                                    // 50000, so the subtotal shows a balance of 0.
                                    sBalance += (GMod.ConvertToDouble(dRow["tot_amt"].ToString()) - dbAmount);

                                    if (dRow["stype"].ToString() == Properties.Resources.Str00911 || dRow["stype"].ToString() == Properties.Resources.Str00918)
                                    {
                                        nCnt++;
                                    }
                                }
                            }
                        }
                    }

                    #endregion

                    if (rbtnDetail.IsChecked == true)
                    {
                        // The grand-total row is labelled Str04450 in dealdate. The
                        // outstanding-only branch below finds it and rebuilds it by that label.
                        this.dataGrid1.AddGrandTotalSummaryRow(m_dtTable, "", saTotalFieldNamesArr, Properties.Resources.Str04450, "dealdate");//"■ 전체합계 :"
                    }

                    if (rbtnDetail.IsChecked == true)
                    {
                        // '전체합계' 행의 'balance' 를 '소계' 행의 'balance' 의 합으로 변경
                        if (rbtnCase.IsChecked == true)
                        {
                            double sTempBalance = 0;
                            int iTempCnt = 0;
                            foreach (DataRow dRow in m_dtTable.Rows)
                            {
                                if (dRow["dealdate"].ToString() == Properties.Resources.Str04450)//"■ 전체합계 :"
                                {
                                    dRow["balance"] = sTempBalance.ToString();
                                    dRow["cnt"] = iTempCnt.ToString();
                                    sTempBalance = 0;
                                    iTempCnt = 0;
                                }
                                else if (dRow["dealdate"].ToString() == Properties.Resources.Str04549)//----
                                {
                                    sTempBalance += GMod.ConvertToDouble(dRow["balance"].ToString());
                                    iTempCnt += GMod.ConvertToInt(dRow["cnt"].ToString());
                                }
                            }
                        }
                    }

                    #region 미수금만 보기인 경우 잔액 없는 항목 제거
                    // Rows to delete are collected in listNote first and removed afterwards,
                    // because rows cannot be removed from m_dtTable while it is being enumerated.
                    if (chkShowReceivable.IsChecked == true)
                    {
                        List<DataRow> listNote = new List<DataRow>();
                        int iSubIndex = 0;
                        foreach (DataRow dRow in m_dtTable.Rows)
                        {
                            // For each subtotal with a zero balance, this walks back to the
                            // previous subtotal and marks every row in between, so the whole slip
                            // is removed together with its subtotal.
                            if (rbtnDetail.IsChecked == true)
                            {
                                // For example, with rows [line A, receipt A, subtotal A with
                                // balance 0, line B, subtotal B with balance 5000], reaching
                                // subtotal A at index 2 walks back over indices 1 and 0, so three
                                // rows are removed and slip B stays.
                                if (dRow["dealdate"].ToString() == Properties.Resources.Str04549 && GMod.ConvertToDouble(dRow["balance"].ToString()) == 0)//----
                                {
                                    listNote.Add(dRow);
                                    for (int iNoteSubIndex = iSubIndex - 1; iNoteSubIndex >= 0; iNoteSubIndex--)
                                    {
                                        if (m_dtTable.Rows[iNoteSubIndex]["dealdate"].ToString() == Properties.Resources.Str04549) break;//----
                                        listNote.Add(m_dtTable.Rows[iNoteSubIndex]);
                                    }
                                }
                            }
                            else
                            {
                                // In summary view, each row stands for a whole slip, so a row with
                                // a zero balance is removed on its own. AddSubRow leaves the
                                // default balance of 0 on fully paid slips and on slips with no
                                // sales total.
                                if (GMod.ConvertToDouble(dRow["balance"].ToString()) == 0)
                                    listNote.Add(dRow);
                            }
                            iSubIndex++;
                        }

                        // Removal happens only after the enumeration above has finished.
                        foreach (DataRow dRow in listNote)
                            m_dtTable.Rows.Remove(dRow);

                        if (rbtnDetail.IsChecked == true)
                        {
                            // This drops the old grand-total row, which is assumed to be last, and
                            // rebuilds it from the remaining subtotals so the totals match the
                            // filtered list.
                            m_dtTable.Rows.RemoveAt(m_dtTable.Rows.Count - 1);
                            this.dataGrid1.AddGrandTotalSummaryRow(m_dtTable, "", saTotalFieldNamesArr, Properties.Resources.Str04450, "dealdate");//"■ 전체합계 :"
                            double sTempBalance = 0;
                            iSubIndex = 0;
                            foreach (DataRow dRow in m_dtTable.Rows)
                            {
                                if (dRow["dealdate"].ToString() == Properties.Resources.Str04450)//"■ 전체합계 :"
                                {
                                    dRow["balance"] = sTempBalance.ToString();
                                    // iSubIndex is reused here as the sum of the remaining
                                    // subtotals' line counts.
                                    dRow["cnt"] = iSubIndex.ToString();
                                    sTempBalance = 0;
                                    iSubIndex = 0;
                                }
                                else if (dRow["dealdate"].ToString() == Properties.Resources.Str04549)//----
                                {
                                    sTempBalance += GMod.ConvertToDouble(dRow["balance"].ToString());
                                    iSubIndex += GMod.ConvertToInt(dRow["cnt"].ToString());
                                }
                            }
                        }

                        // AcceptChanges commits the removals, and the table is then bound again so
                        // the grid reflects the filtered rows.
                        m_dtTable.AcceptChanges();
                        this.dataGrid1.ItemsSource = m_dtTable;
                    }
                    #endregion

                    if (rbtnDetail.IsChecked == false)
                    {
                        // In summary view, the grand total is added only after the
                        // outstanding-only removal, so the removed slips are not counted in it.
                        this.dataGrid1.AddGrandTotalSummaryRow(m_dtTable, "", saTotalFieldNamesArr, Properties.Resources.Str04450, "dealdate");//"■ 전체합계 :"
                    }
                    // The success message appears only when at least one row was shown.
                    MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_VIEW_SUCC, false, 1000);
                }
            }
            catch (Exception ex)
            {
                // Any error shows its message, and execution continues to the cleanup below.
                MsgBox.ShowInformation(ex.Message);
            }

            // The cleanup runs after a normal finish and after a caught error.
            dlgWait.Close();
            dataGrid1.Focus();
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Writes the current slip's sums into mNewRow and adds them to the grand totals before
        /// clearing them. In summary view, RefreshSheet passes the slip's header row, which is
        /// already in the table, or a detached row for receipts without a slip. The method reads
        /// the table's last row, so the table must not be empty.
        /// </summary>
        private void AddSubRow(DataRow mNewRow, int iRow = 0)
        {
            string strProductName = string.Empty;

            string sCur_LedCode = m_dtTable.Rows[m_dtTable.Rows.Count - 1]["comp_name"].ToString();
            string sStype = string.Empty;

            // This exits early when the last row is already a subtotal, so a slip is never given
            // two subtotals. Note the check uses "소계 : " with a trailing space.
            if (m_dtTable.Rows[m_dtTable.Rows.Count - 1]["dealdate"].ToString() == "소계 : ")
            {
                return;
            }


            // The received total for the slip is card + cash + bank + receipt discount + used
            // points + tax refund. For example, 30000 card + 20000 cash + 1000 dc + 500 points
            // gives 51500. The balance is then tot_amt − 51500.
            m_fSubRecv = m_fSubCard + m_fSubCash + m_fSubBank + m_fSubRecvDc + m_fSubUsePoint + m_fSubTaxRefund;

            double sBalance = 0;
            // A slip with no sales amount, such as a receipt-only row, shows no balance, so
            // receipts do not appear as negative balances.
            if (m_fSubTotal == 0)
            {
                sBalance = 0;
            }
            else
            {
                sBalance = m_fSubTotal - m_fSubRecv;
            }

            if (rbtnDetail.IsChecked == true)
            {
                mNewRow["dealdate"] = "소계 : ";
            }
            else // 요약인 경우
            {
                 //제품명에 '외 N건' 추가 
                if (m_fSubCnt > 1)
                {
                    mNewRow["pname"] = mNewRow["pname"].ToString() + Properties.Resources.Str04418  //"외 "
                                                                   + (m_fSubCnt - 1).ToString()
                                                                   + Properties.Resources.Str03460; //"건"
                }
            }
            if (mNewRow["dealdate"].ToString() != "미수금 입금:")//미수금 입금 행은 매출액 소계를 채우지 않음
            {
                mNewRow["qty"] = m_fSubQnt;
                mNewRow["sup_amt"] = m_fSubAmount;
                mNewRow["vat"] = m_fSubVat;
                mNewRow["dc"] = m_fSubDc;
                mNewRow["tot_amt"] = m_fSubTotal;
                mNewRow["cnt"] = m_fSubCnt;

                // The balance is written only when it is non-zero. Otherwise the column default of
                // 0 stays, which the outstanding-only filter relies on.
                if (sBalance != 0)
                {
                    mNewRow["balance"] = sBalance;
                }
            }
            // Payment columns are written for every row, including the receipt-only marker row,
            // whose sales columns are left empty.
            mNewRow["card"] = m_fSubCard;
            mNewRow["cash"] = m_fSubCash;
            mNewRow["bank"] = m_fSubBank;
            mNewRow["recv_dc"] = m_fSubRecvDc;
            mNewRow["recv"] = m_fSubRecv;
            mNewRow["recv_vat"] = m_fSubRecvVat;
            mNewRow["save_pt"] = m_fSubSavePoint;
            mNewRow["use_pt"] = m_fSubUsePoint;
            if (GVar.ConfigDB.AddonTaxRefund)
                mNewRow["taxRefund2"] = m_fSubTaxRefund;

            // Adds the slip into the grand totals before RefreshValue clears the per-slip sums
            // below.
            m_fTotalQnt += m_fSubQnt;
            m_fTotalAmount += m_fSubAmount;
            m_fTotalVat += m_fSubVat;
            m_fTotalDc += m_fSubDc;
            m_fTotalTotal += m_fSubTotal;
            m_fTotalCard += m_fSubCard;
            m_fTotalCash += m_fSubCash;
            m_fTotalBank += m_fSubBank;
            m_fTotalRecvDc += m_fSubRecvDc;
            m_fTotalRecv += m_fSubRecv;
            m_fTotalRecvVat += m_fSubRecvVat;
            m_fTotalSavePoint += m_fSubSavePoint;
            m_fTotalUsePoint += m_fSubUsePoint;
            m_fTotalCnt += m_fSubCnt;

            m_fTotalTaxRefund += m_fSubTaxRefund;

            // The per-slip accumulators are cleared only after they have been rolled into the
            // grand totals. Reordering these steps would lose a slip or count it twice.
            RefreshValue();
        }

        /// <summary>
        /// Clears all 15 per-slip sums, including m_fSubCnt, which summary view uses to detect a
        /// new slip. The grand totals are left unchanged.
        /// </summary>
        private void RefreshValue()
        {
            m_fSubQnt = 0;
            m_fSubAmount = 0;
            m_fSubVat = 0;
            m_fSubDc = 0;
            m_fSubTotal = 0;
            m_fSubCard = 0;
            m_fSubCash = 0;
            m_fSubBank = 0;
            m_fSubRecvDc = 0;
            m_fSubRecv = 0;
            m_fSubRecvVat = 0;
            m_fSubUsePoint = 0;
            m_fSubSavePoint = 0;
            m_fSubCnt = 0;
            m_fSubTaxRefund = 0;
        }

        /// <summary>
        /// Adds a slip's receipts, or the receipts with no slip when sMidx is "-1", into the
        /// m_fSub* payment sums. In detail view it appends one row per receipt. In summary view it
        /// writes cumulative sums into row iRow, or creates one "미수금 입금:" row for receipts without
        /// a slip number.
        /// </summary>
        private void AddReciveRow(string sMidx, int iRow = 0)
        {
            double iAmoutionCnt = 0;
            string sDealnum = string.Empty;
            string sDealtime = string.Empty;
            string sDealtype = string.Empty;

            double dCash = 0;
            double dCard = 0;
            double dBank = 0;
            double dRecvDc = 0;
            double dRecv = 0;
            double dRecvVat = 0;
            double dSaveP = 0;
            double dUseP = 0;

            string sDetail = string.Empty;
            string sRecvNidxs = string.Empty;
            string sSql = string.Empty;

            bool bIn = false;
            double dTaxRefund = 0;

            // With no receipts loaded at all, nothing happens and the sums stay as they are.
            if (m_dtTable_Recv.Rows.Count > 0)
            {
                DataRow dr1;

                // A midx of "-1" selects the receipts with no slip (dealidx null or 0). Any other
                // value is placed directly into the DataTable.Select expression, so it has to be a
                // numeric string.
                DataRow[] drs = (sMidx == "-1")
                    ? m_dtTable_Recv.Select(@" dealidx IS NULL OR dealidx = 0 ")
                    : m_dtTable_Recv.Select(@" dealidx = " + sMidx);

                if (drs.Length > 0)
                {
                    foreach (DataRow InDataRow in drs)
                    {
                        // 받은 내역에 전표 번호가 있을 때만..
                        if (sMidx != string.Empty)
                        {
                            sDealnum = InDataRow["dealnum"].ToString();
                            if (sDealnum.Length == 12)
                            {
                                sDealnum = sDealnum.Insert(10, "-").Insert(6, "-");
                            }
                            else if (sDealnum.Length > 12)
                            {
                                sDealnum = sDealnum.Insert(10, "-").Insert(6, "-");
                            }
                            else
                            {
                                sDealnum = " ";
                            }
                        }

                        sDealtime = InDataRow["dealtime"].ToString();

                        // The amounts are cleared for each receipt so that a receipt of one type
                        // does not carry the amount of the previous receipt.
                        dCard = 0;
                        dCash = 0;
                        dBank = 0;
                        dTaxRefund = 0;
                        // dealtype 0 is counted as cash, 1 as card and 2 as online (bank). A
                        // receipt with any other dealtype adds nothing to cash, card or bank,
                        // although its discount, points and tax refund are still counted.
                        if (sMidx == "-1")
                        {
                            if (GMod.ConvertToInt(InDataRow["dealtype"].ToString()) == 0)
                            {
                                sDealtype = Properties.Resources.Str00245;//"현금";
                                dCash = GMod.ConvertToDouble(InDataRow["amount"].ToString());
                            }
                            else if (GMod.ConvertToInt(InDataRow["dealtype"].ToString()) == 1)
                            {
                                sDealtype = Properties.Resources.Str00894;//"카드";
                                dCard = GMod.ConvertToDouble(InDataRow["amount"].ToString());
                            }
                            else if (GMod.ConvertToInt(InDataRow["dealtype"].ToString()) == 2)
                            {
                                sDealtype = Properties.Resources.Str01223;//"온라인";
                                dBank = GMod.ConvertToDouble(InDataRow["amount"].ToString());
                            }

                            if (GVar.ConfigDB.AddonTaxRefund)
                                dTaxRefund = GMod.ConvertToDouble(InDataRow["taxRefund2"].ToString());
                        }
                        else
                        {
                            if (GMod.ConvertToInt(InDataRow["dealtype"].ToString()) == 0)
                            {
                                sDealtype = Properties.Resources.Str00245;//"현금";
                                dCard = 0;
                                dCash = GMod.ConvertToDouble(InDataRow["amount"].ToString());
                            }
                            else if (GMod.ConvertToInt(InDataRow["dealtype"].ToString()) == 1)
                            {
                                sDealtype = Properties.Resources.Str00894;//"카드";
                                dCash = 0;
                                dCard = GMod.ConvertToDouble(InDataRow["amount"].ToString());
                            }
                            else if (GMod.ConvertToInt(InDataRow["dealtype"].ToString()) == 2)
                            {
                                sDealtype = Properties.Resources.Str01223;//"온라인";
                                dBank = 0;
                                dBank = GMod.ConvertToDouble(InDataRow["amount"].ToString());
                            }

                            if (GVar.ConfigDB.AddonTaxRefund)
                                dTaxRefund = GMod.ConvertToDouble(InDataRow["taxRefund2"].ToString());
                        }
                        m_fSubCash += dCash;
                        m_fSubCard += dCard;
                        m_fSubBank += dBank;

                        if (GVar.ConfigDB.AddonTaxRefund)
                            m_fSubTaxRefund += dTaxRefund;

                        dRecvDc = GMod.ConvertToDouble(InDataRow["dc"].ToString());
                        m_fSubRecvDc += dRecvDc;

                        // The receipt discount is added here, as AddSubRow adds m_fSubRecvDc to
                        // get the slip's received total. Per-row recv and the subtotal's recv
                        // therefore agree.
                        dRecv = dCash + dCard + dBank + dRecvDc + GMod.ConvertToDouble(InDataRow["use_pt"].ToString()) + dTaxRefund;
                        m_fSubRecv += dRecv;

                        //신용카드 부가세 매칭수정.BEGIN
                        if (GMod.ConvertToDouble(InDataRow["amount"].ToString()) < 0 && GMod.ConvertToInt(InDataRow["ret_pair_nidx"].ToString()) > 0)
                        {
                            sSql = "";
                            sSql += " SELECT v.vat ";
                            sSql += " FROM vanindata AS v ";
                            sSql += " WHERE v.dealidx =  (SELECT rr.dealidx FROM receive AS rr WHERE rr.nidx =  " + InDataRow["ret_pair_nidx"].ToString() + " ) ";

                            dRecvVat = - GMod.ConvertToDouble(GVar.Db.ExecuteScalar(sSql));
                        }
                        else
                        {
                            // Otherwise the VAT is the card_vat total that the receipt query
                            // summed from matching terminal records, or 0 when none matched.
                            dRecvVat = GMod.ConvertToDouble(InDataRow["card_vat"].ToString());
                        }
                        //신용카드 부가세 매칭수정.END
                        m_fSubRecvVat += dRecvVat;

                        dSaveP = GMod.ConvertToDouble(InDataRow["save_pt"].ToString());
                        m_fSubSavePoint += dSaveP;

                        dUseP = GMod.ConvertToDouble(InDataRow["use_pt"].ToString());
                        m_fSubUsePoint += dUseP;

                        // In detail view, each receipt becomes its own grid row. Its stype holds
                        // the payment type text, which keeps it out of the line count in
                        // RefreshSheet.
                        if (rbtnDetail.IsChecked == true)
                        {
                            iAmoutionCnt++;

                            dr1 = m_dtTable.NewRow();

                            dr1["dealdate"] = Convert.ToDateTime(InDataRow["dealdate"].ToString()).ToString("yyyy-MM-dd");
                            dr1["dealtime"] = sDealtime;
                            dr1["stype"] = sDealtype;
                            dr1["dealnum"] = sDealnum;
                            dr1["comp_name"] = InDataRow["comp_name"].ToString();
                            dr1["ccode2"] = InDataRow["ccode2"].ToString();
                            dr1["pname"] = Properties.Resources.Str00897;//"미수금 입금";
                            dr1["pnorm"] = "";
                            dr1["cash"] = dCash;
                            dr1["card"] = dCard;
                            dr1["bank"] = dBank;
                            dr1["recv_dc"] = dRecvDc;
                            dr1["recv"] = dRecv;
                            dr1["recv_vat"] = dRecvVat;
                            dr1["save_pt"] = dSaveP;
                            dr1["use_pt"] = dUseP;
                            // The receipt memo goes into detail and the receipt nidx into
                            // recv_nidx.
                            dr1["detail"] = InDataRow["submemo"];
                            dr1["recv_nidx"] = InDataRow["nidx"];

                            dr1["charge_name"] = InDataRow["charge_name"];
                            dr1["data_created"] = Convert.ToDateTime(InDataRow["data_created"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                            dr1["data_creator"] = InDataRow["data_creator"];
                            dr1["data_updated"] = Convert.ToDateTime(InDataRow["data_updated"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                            dr1["data_updater"] = InDataRow["data_updater"];
                            dr1["color_name"] = "";

                            if (GVar.ConfigDB.AddonTaxRefund)
                                dr1["taxRefund2"] = dTaxRefund;

                            m_dtTable.Rows.Add(dr1);
                        }
                        else
                        {
                            // In summary view, a receipt with no slip number is folded into a
                            // single "미수금 입금:" row. The first such receipt adds the row (bIn), and
                            // later ones overwrite its totals at iRow and append their memo and
                            // receipt number. A receipt with a slip number updates the slip's row
                            // at iRow instead.
                            if (sDealnum.Trim() == string.Empty)// 전표 번호가 없는 경우
                            {
                                if (bIn == false)
                                {
                                    bIn = true;

                                    // The loop above already added this receipt's amounts to the
                                    // m_fSub* running sums, so copying them here gives cumulative
                                    // totals for every receipt seen so far for this slip.
                                    iAmoutionCnt++;

                                    dr1 = m_dtTable.NewRow();

                                    // This literal is the marker AddSubRow checks so it does not
                                    // fill sales totals into a receipt-only row. Both strings must
                                    // stay identical.
                                    dr1["dealdate"] = "미수금 입금:";
                                    dr1["cash"] = m_fSubCash;
                                    dr1["card"] = m_fSubCard;
                                    dr1["bank"] = m_fSubBank;
                                    dr1["recv_dc"] = m_fSubRecvDc;
                                    dr1["recv"] = m_fSubRecv;
                                    dr1["recv_vat"] = m_fSubRecvVat;
                                    dr1["save_pt"] = m_fSubSavePoint;
                                    dr1["use_pt"] = m_fSubUsePoint;

                                    // 요약일때 미수금 메모에 날짜 표시 X
                                    if (dr1["detail"].ToString() == string.Empty)
                                    {
                                        sDetail = InDataRow["submemo"].ToString();
                                    }
                                    else
                                    {
                                        sDetail = dr1["detail"].ToString() + ", " + InDataRow["subMemo"].ToString();
                                    }
                                    dr1["detail"] = sDetail;

                                    if (dr1["recv_nidx"].ToString() == string.Empty)
                                    {
                                        sRecvNidxs = InDataRow["nidx"].ToString();
                                    }
                                    else
                                    {
                                        sRecvNidxs = dr1["recv_nidx"].ToString() + ", " + InDataRow["nidx"].ToString();
                                    }
                                    dr1["recv_nidx"] = sRecvNidxs;

                                    m_dtTable.Rows.Add(dr1);
                                    continue;
                                }
                                else
                                {
                                    // At this point iRow is expected to index the row added above.
                                    // RefreshSheet increments iRow before calling with "-1", so it
                                    // matches the count of rows already in the table.
                                    m_dtTable.Rows[iRow]["cash"] = m_fSubCash;
                                    m_dtTable.Rows[iRow]["card"] = m_fSubCard;
                                    m_dtTable.Rows[iRow]["bank"] = m_fSubBank;
                                    m_dtTable.Rows[iRow]["recv_dc"] = m_fSubRecvDc;
                                    m_dtTable.Rows[iRow]["recv"] = m_fSubRecv;
                                    m_dtTable.Rows[iRow]["recv_vat"] = m_fSubRecvVat;
                                    m_dtTable.Rows[iRow]["save_pt"] = m_fSubSavePoint;
                                    m_dtTable.Rows[iRow]["use_pt"] = m_fSubUsePoint;

                                    // 요약일때 미수금 메모에 날짜 표시 X
                                    if (m_dtTable.Rows[iRow]["detail"].ToString() == string.Empty)
                                    {
                                        sDetail = InDataRow["submemo"].ToString();
                                    }
                                    else
                                    {
                                        // DataRow lookup falls back to a case-insensitive column
                                        // match, so "subMemo" reads the same submemo column.
                                        sDetail = m_dtTable.Rows[iRow]["detail"].ToString() + ", " + InDataRow["subMemo"].ToString();
                                    }
                                    m_dtTable.Rows[iRow]["detail"] = sDetail;
                                    if (m_dtTable.Rows[iRow]["recv_nidx"].ToString() == string.Empty)
                                    {
                                        sRecvNidxs = InDataRow["nidx"].ToString();
                                    }
                                    else
                                    {
                                        sRecvNidxs = m_dtTable.Rows[iRow]["recv_nidx"].ToString() + ", " + InDataRow["nidx"].ToString();
                                    }
                                    m_dtTable.Rows[iRow]["recv_nidx"] = sRecvNidxs;
                                    continue;
                                }
                            }
                            else
                            {
                                // A receipt with a slip number updates the slip's summary row at
                                // iRow. Because the m_fSub* values are running sums, the last
                                // receipt processed leaves the slip's full payment totals on that
                                // row.
                                m_dtTable.Rows[iRow]["cash"] = m_fSubCash;
                                m_dtTable.Rows[iRow]["card"] = m_fSubCard;
                                m_dtTable.Rows[iRow]["bank"] = m_fSubBank;
                                m_dtTable.Rows[iRow]["recv_dc"] = m_fSubRecvDc;
                                m_dtTable.Rows[iRow]["recv"] = m_fSubRecv;
                                m_dtTable.Rows[iRow]["recv_vat"] = m_fSubRecvVat;
                                m_dtTable.Rows[iRow]["save_pt"] = m_fSubSavePoint;
                                m_dtTable.Rows[iRow]["use_pt"] = m_fSubUsePoint;

                                // 요약일때 미수금 메모에 날짜 표시 X
                                if (m_dtTable.Rows[iRow]["detail"].ToString() == string.Empty)
                                {
                                    sDetail = InDataRow["submemo"].ToString();
                                }
                                else
                                {
                                    sDetail = m_dtTable.Rows[iRow]["detail"].ToString() + ", " + InDataRow["subMemo"].ToString();
                                }
                                m_dtTable.Rows[iRow]["detail"] = sDetail;

                                if (m_dtTable.Rows[iRow]["recv_nidx"].ToString() == string.Empty)
                                {
                                    sRecvNidxs = InDataRow["nidx"].ToString();
                                }
                                else
                                {
                                    sRecvNidxs = m_dtTable.Rows[iRow]["recv_nidx"].ToString() + ", " + InDataRow["nidx"].ToString();
                                }
                                m_dtTable.Rows[iRow]["recv_nidx"] = sRecvNidxs;
                                continue;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 휴대폰 전표내용 조회
        /// </summary>
        /// <param name="sWHERE"></param>
        private void GetRecordSale(string sWHERE)
        {
            // Builds the sale-line query from the shared WHERE plus this method's own joins and
            // filters, and stores the result in m_dtTable_Sale. The clauses are assembled as
            // separate strings and joined at the end, because the outstanding-only detail mode
            // nests a subquery and can append a UNION.
            string sQry = string.Empty;
            // RefreshSheet's slip-boundary logic depends on this order, because rows of the same
            // midx must be next to each other.
            string sOrderBy = " ORDER BY s.dealnum, s.midx ";
            string sGroupBy = string.Empty;
            string sSubSqlUnion = string.Empty;
            string sWhere2 = string.Empty;
            // Slips with an empty number are always excluded. The optional filters below are
            // appended to this string.
            string sDealNumWhere = " AND s.dealnum <> '' ";

            // For detail view with outstanding-only and all payment types, the query is wrapped as
            // SELECT * FROM (… UNION ALL …) AS t. That union adds slips that have no receipt at
            // all, with type1 set to 0.
            if (chkShowReceivable.IsChecked == true && rbtnDetail.IsChecked == true)
            {
                if (cmbRecvType.SelectedIndex == 0)
                {
                    sQry = " SELECT * FROM ( ";
                }
            }

            sQry += "SELECT s.midx, s.dealdate, DATE_FORMAT( d.data_created, '%H:%i') AS dealtime, s.dealnum, c.comp_name,  e.name AS charge_name, s.remarks, ";
            sQry += "d.pcode AS pcode1, p.code2 AS pcode2, p.pce_bcode1, d.pname, d.pnorm, ";

            if (rbtnDetail.IsChecked == true)
            {
                sQry += "d.qty, d.price, d.sup_amt, d.vat, d.dc, d.tot_amt ";
            }
            else
            {
                // In summary view, quantities and amounts are summed over the GROUP BY below,
                // which still includes the per-line columns.
                sQry += "SUM(d.qty) AS qty, d.price , SUM(d.sup_amt) AS sup_amt, SUM(d.vat) AS vat, SUM(d.dc) AS dc, SUM(d.tot_amt) AS tot_amt ";
            }

            if (this.chkShowReceivable.IsChecked == true && rbtnDetail.IsChecked == true)
            {
                // type1 is selected only when the k subquery is joined. The union branch supplies
                // 0 in the same position.
                sQry += " , k.type1";
            }

            sQry += ", d.data_created, d.data_creator, d.data_updated, d.data_updater";

            sQry += " , d.tax_type AS tax_yn ";
            sQry += " , p.color_name";
            sQry += ", c.code2 AS ccode2";

            sQry += " FROM ";

            // Each optional join opens one extra parenthesis here, which its matching join clause
            // closes, so the nested JOIN syntax stays balanced.
            if (cmbRecvType.SelectedIndex > 0) sQry += " (";

            if (rbtnDetail.IsChecked == true && this.chkShowReceivable.IsChecked == true)
            {
                sQry += " (";
            }
            sQry += " (((( sale_m AS s";
            sQry += " INNER JOIN sale_d AS d ON s.midx = d.midx)";
            sQry += " INNER JOIN customers AS c ON c.code = s.ccode)";
            sQry += " INNER JOIN product_m AS p ON p.code = d.pcode)";
            sQry += " INNER JOIN employees e ON d.charge_code=e.code)";

            if (cmbRecvType.SelectedIndex > 0)
            {
                if (cmbRecvType.SelectedIndex == 5)
                {
                    // Multiple-payment mode keeps only slips with more than one cash, card or
                    // coupon receipt in the same date range.
                    sQry += " INNER JOIN (";  // 여러건일 때 조회
                    sQry += " SELECT rr.dealidx";
                    sQry += " FROM (receive AS rr ";
                    sQry += " INNER JOIN sale_m AS ms ON rr.dealidx = ms.midx)";
                    sQry += " WHERE (rr.dealtype = " + (int)PaymentType.CASH + " OR rr.dealtype = " + (int)PaymentType.CREDIT_CARD + " OR rr.dealtype = " + (int)PaymentType.BANK_BOOK + " )";
                    sQry += " AND ( rr.dealidx <> 0 ) ";

                    // 생성일 or 거래일 체크
                    if (rbtnCreateDate.IsChecked == true)
                    {
                        sQry += string.Format(" AND ms.data_created BETWEEN '{0:yyyy-MM-dd HH:mm:ss}' AND '{1:yyyy-MM-dd HH:mm:ss}'",
                               dtpDate.TextFull1, dtpDate.TextFull2);
                    }
                    else
                    {
                        sQry += string.Format(" AND ms.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'",
                                    this.dtpDate.Text1, this.dtpDate.Text2);
                    }

                    sQry += " GROUP BY rr.dealidx ";
                    sQry += " HAVING COUNT(*) > 1";

                    sQry += ") AS r2 ON r2.dealidx = s.midx)";
                }
                else
                {
                    // For the single payment-type filters, each line is joined to its slip's
                    // receipts. The r.dealtype condition added below then keeps lines whose slip
                    // has a receipt of the chosen type.
                    sQry += " LEFT JOIN receive AS r ON s.midx = r.dealidx)";
                }
            }
            if (chkShowReceivable.IsChecked == true && rbtnDetail.IsChecked == true)
            {
                // Subquery k works out each slip's unpaid amount: the sum of line totals minus
                // (receipt amount − receipt discount). For example, 50000 − (48000 − 1000) = 3000.
                // Rows with type1 0 are then excluded.
                sQry += " INNER JOIN ( SELECT s.dealnum,  SUM(d.tot_amt) - (r.amount - r.dc) AS type1, (r.amount - r.dc) AS bb ";
                sQry += " FROM (((sale_m AS s";
                sQry += " INNER JOIN sale_d AS d ON s.midx = d.midx )";
                sQry += " INNER JOIN customers AS c ON c.code = s.ccode )";
                sQry += " INNER JOIN ( SELECT r.dealidx, SUM(r.amount) AS amount, SUM(r.dc) AS dc ";
                sQry += " FROM receive AS r GROUP BY r.dealidx ) AS r ON s.midx = r.dealidx )";
            }

            if (txtDealnum.Text != string.Empty)
            {
                // Hyphens are removed so that a formatted number matches the stored digits. For
                // example, "ABCDEF-GHIJ" searches for "%ABCDEFGHIJ%". Backslashes are removed and
                // single quotes doubled before the text goes into the LIKE.
                sDealNumWhere += " AND s.dealnum LIKE '%" + txtDealnum.Text.Replace("-", "").Replace("\\", "").Replace("'", "''") + "%'";
            }

            // The VAT filter tests each line's own vat, so a slip can keep only some of its lines.
            if (cmbVatType.SelectedIndex == 1)
            {
                sDealNumWhere += " AND  d.vat = 0 ";
            }
            else if (cmbVatType.SelectedIndex == 2)
            {
                sDealNumWhere += " AND d.vat <> 0 ";
            }

            // The k subquery is closed here with the filters built so far. This happens before the
            // payment-type switch appends r.dealtype, because the r inside k exposes only dealidx,
            // amount and dc.
            if (chkShowReceivable.IsChecked == true && rbtnDetail.IsChecked == true)
            {
                sQry = sQry + sWHERE + sDealNumWhere;
                sQry += " GROUP BY s.dealnum, r.amount, r.dc ) AS k ON k.dealnum = s.dealnum ) ";
                // sWhere2 is used only when the union branch is assembled below.
                sWhere2 += " AND k.type1 <> 0 ";
            }

            // The r.dealtype conditions refer to the receive join added above, which exists only
            // when SelectedIndex is greater than 0. Case 5 adds nothing here because the r2 join
            // already restricts the slips.
            switch (cmbRecvType.SelectedIndex)
            {
                case 1: // 카드
                    sDealNumWhere = sDealNumWhere + " AND r.dealtype = " + (int)PaymentType.CREDIT_CARD;
                    break;
                case 2: // 현금
                    sDealNumWhere = sDealNumWhere + " AND r.dealtype = " + (int)PaymentType.CASH;
                    break;
                case 3: // 쿠폰
                    sDealNumWhere = sDealNumWhere + " AND r.dealtype = " + (int)PaymentType.BANK_BOOK;
                    break;
                case 4: // 현금영수증 현금 조회 전용
                    // This replaces the slip-number and VAT filters built above instead of
                    // appending to them. Only cash and coupon receipts tagged with a cash-receipt
                    // memo remain.
                    sDealNumWhere = " AND (r.dealtype = " + (int)PaymentType.CASH + " OR r.dealtype = " + (int)PaymentType.BANK_BOOK + " ) AND ( r.submemo = '소득공제' OR r.submemo = '지출증빙' OR r.submemo = '자진발급' ) ";
                    break;
                case 5: // 모두
                    break;
            }

            // 요약인 경우 Group By
            if (rbtnDetail.IsChecked == false)
            {
                sGroupBy += " GROUP BY s.midx, s.dealdate, s.dealnum, c.comp_name, d.charge_code";
                sGroupBy += ", d.pcode, p.code2, p.pce_bcode1, d.pname, d.pnorm";
                sGroupBy += ", d.qty, d.price, d.sup_amt, d.vat, d.tot_amt";
                sGroupBy += ", e.name, d.dc";
                sGroupBy += ", d.data_created, d.data_creator, d.data_updated, d.data_updater";
                sGroupBy += ", s.remarks";
                sGroupBy += ", d.tax_type ";
                sGroupBy += " , p.color_name";
                sGroupBy += ", c.code2";
            }

            if (chkShowReceivable.IsChecked == true && rbtnDetail.IsChecked == true)
            {
                // In detail view, sGroupBy is still empty at this point, so this branch builds the
                // grouping that includes k.type1.
                if (sGroupBy == string.Empty)
                {
                    sGroupBy = " GROUP BY k.type1, s.midx, s.dealdate, s.dealnum, c.comp_name, e.name, s.remarks, d.pcode, p.code2, p.pce_bcode1, d.pname, d.pnorm, d.qty, d.price, d.sup_amt, d.vat, d.dc, d.tot_amt, d.data_created, d.data_creator, d.data_updated, d.data_updater";
                    sGroupBy += ", d.tax_type ";
                    sGroupBy += " , p.color_name";
                    sGroupBy += ", c.code2";
                }
                else
                {
                    sGroupBy += " , k.type1, s.midx, s.dealdate, s.dealnum, c.comp_name, e.name, s.remarks, d.pcode, p.code2, p.pce_bcode1, d.pname, d.pnorm, d.qty, d.price, d.sup_amt, d.vat, d.dc, d.tot_amt, d.data_created, d.data_creator, d.data_updated, d.data_updater";
                    sGroupBy += ", d.tax_type ";
                    sGroupBy += " , p.color_name";
                    sGroupBy += ", c.code2";
                }
            }

            if (chkShowReceivable.IsChecked == true && rbtnDetail.IsChecked == true)
            {
                if (cmbRecvType.SelectedIndex == 0)
                {
                    // UNION ALL matches columns by position, so this select repeats the main
                    // select's column order. Its WHERE adds r.dealidx IS NULL to keep slips with
                    // no receipt, and its tail closes the SELECT * FROM ( wrapper as t.
                    sSubSqlUnion += " UNION ALL ";

                    sSubSqlUnion += "SELECT s.midx, s.dealdate, DATE_FORMAT( d.data_created, '%H:%i') AS dealtime, s.dealnum, c.comp_name, e.name AS charge_name, s.remarks, ";
                    sSubSqlUnion += "d.pcode AS pcode1, p.code2 AS pcode2, p.pce_bcode1, d.pname, d.pnorm, ";
                    sSubSqlUnion += "d.qty, d.price, d.sup_amt, d.vat, d.dc, d.tot_amt ";

                    sSubSqlUnion += " , 0 AS type1";
                    sSubSqlUnion += ", d.data_created, d.data_creator, d.data_updated, d.data_updater";

                    sSubSqlUnion += " , p.tax_yn ";
                    sSubSqlUnion += " , p.color_name";
                    sSubSqlUnion += ", c.code2 AS ccode2";

                    sSubSqlUnion += " FROM ";
                    sSubSqlUnion += " ((((( sale_m AS s";
                    sSubSqlUnion += " INNER JOIN sale_d AS d ON s.midx = d.midx)";
                    sSubSqlUnion += " INNER JOIN customers AS c ON c.code = s.ccode)";
                    sSubSqlUnion += " INNER JOIN product_m AS p ON p.code = d.pcode)";
                    sSubSqlUnion += " INNER JOIN employees e ON d.charge_code=e.code)";

                    sSubSqlUnion += " LEFT JOIN receive AS r ON s.midx = r.dealidx)";

                    sSubSqlUnion = sSubSqlUnion + sWHERE + sDealNumWhere;

                    sSubSqlUnion += " AND r.dealidx IS NULL ) AS t ";   // 아래 합집합 수행

                    // The ORDER BY has to use alias t, because the rows now come from the wrapped
                    // derived table.
                    sOrderBy = " ORDER BY t.dealnum, t.midx ";
                }
            }

            if (chkShowReceivable.IsChecked == true && rbtnDetail.IsChecked == true)
            {
                if (cmbRecvType.SelectedIndex == 0)
                {
                    // The final order is the main select with its filters and k.type1 <> 0, then
                    // its grouping, then the union and the ORDER BY.
                    sQry = sQry + sWHERE + sDealNumWhere + sWhere2 + sGroupBy + sSubSqlUnion + sOrderBy;
                }
                else
                {
                    sQry = sQry + sWHERE + sDealNumWhere + sGroupBy + sOrderBy;
                }
            }
            else
            {
                sQry = sQry + sWHERE + sDealNumWhere + sGroupBy + sOrderBy;
            }
            m_dtTable_Sale = GVar.Db.GetDataTable(sQry);
        }

        /// <summary>
        /// Builds the receipt query from the shared WHERE, where s is receive, plus payment-type
        /// and slip-number filters and the list of slips just loaded. It stores the result in
        /// m_dtTable_Recv, one row per receipt.
        /// </summary>
        private void GetRecordReceive(string sWHERE)
        {
            string sQry = string.Empty;
            string sSql = " ORDER BY s.nidx, s.dealdate, s.dealidx ";
            string sGroupBy = string.Empty;

            sQry += " SELECT s.nidx, s.dealidx, s.dealdate, DATE_FORMAT(s.data_created, '%H:%i') AS dealtime, a.dealnum, c.comp_name, s.dealtype,  e.name AS charge_name, ";
            sQry += " s.amount, s.dc, s.fee, s.savepoint AS save_pt, s.usepoint AS use_pt, s.subcode, s.submemo , s.ret_pair_nidx";
            // IFNULL turns receipts with no matching terminal record into a card_vat of 0 instead
            // of null.
            sQry += " , IFNULL(SUM(v.vat), 0) AS card_vat ";
            sQry += ", s.data_created, s.data_creator, s.data_updated, s.data_updater";

            if (GVar.ConfigDB.AddonTaxRefund)
                sQry += ", case when t.refund_type = 0 then t.refund_price ELSE 0 END AS taxRefund1, case when t.refund_type = 1 then t.refund_price ELSE 0 END AS taxRefund2";



            sQry += ", c.code2 AS ccode2";

            sQry += " FROM (((( receive AS s ";
            sQry += " INNER JOIN customers AS c ON c.code = s.ccode ) ";
            sQry += " INNER JOIN employees e on s.charge_code=e.code)";
            // This is a LEFT JOIN, so receipts with no slip still appear, with a null dealnum.
            sQry += " LEFT JOIN sale_m AS a ON s.dealidx = a.midx ) ";
            // The card VAT comes from terminal records that match this receipt's slip and amount
            // and have a non-empty approval number. It is summed per receipt because of the GROUP
            // BY.
            sQry += " LEFT JOIN vanindata AS v ON (v.dealidx = s.dealidx AND v.price = s.amount AND v.agreeno <> '')) ";

            if (GVar.ConfigDB.AddonTaxRefund)
                sQry += " LEFT JOIN taxrefunddata AS t ON s.taxRefund_Key = t.midx";

            // The payment-type filter follows the same cases as GetRecordSale but tests the
            // receipt's own dealtype.
            switch (cmbRecvType.SelectedIndex)
            {
                case 1: // 카드
                    sWHERE += " AND s.dealtype = " + (int)PaymentType.CREDIT_CARD;
                    break;
                case 2: // 현금
                    sWHERE += " AND s.dealtype = " + (int)PaymentType.CASH;
                    break;
                case 3: // 쿠폰
                    sWHERE += " AND s.dealtype = " + (int)PaymentType.BANK_BOOK;
                    break;
                case 4: // 현금영수증 현금 조회 전용
                    sWHERE += " AND (s.dealtype = " + (int)PaymentType.CASH + " OR s.dealtype = " + (int)PaymentType.BANK_BOOK + " ) AND ( s.submemo = '소득공제' OR s.submemo = '지출증빙' OR s.submemo = '자진발급' ) ";
                    break;
                case 5:
                    // AND binds more tightly than OR here, so the dealidx condition applies only
                    // to the coupon term.
                    sWHERE += " AND ( s.dealtype = " + (int)PaymentType.CASH + " OR s.dealtype = " + (int)PaymentType.CREDIT_CARD + " OR s.dealtype = " + (int)PaymentType.BANK_BOOK + " AND s.dealidx <> '' )";
                    break;
            }

            if (txtDealnum.Text != string.Empty)
            {
                // The same slip-number search as the sale query, tested against the dealnum of the
                // receipt's slip.
                sWHERE = sWHERE + " AND a.dealnum LIKE '%" + txtDealnum.Text.Replace("-", "").Replace("\\", "").Replace("'", "''") + "%'";
            }

           
            // Collects the midx of every sale row just loaded, so receipts tied to a listed slip
            // are returned even when their own dealdate lies outside the range. For example, sale
            // rows with midx 10, 10 and 12 give "10,12". Row.Field<int> requires midx to come back
            // as a non-null int, so GetRecordSale must run first.
            var varList = m_dtTable_Sale.AsEnumerable().GroupBy(row => row.Field<int>("midx"));
            string sSaleList = "";

            foreach (var item in varList)
            {
                sSaleList += item.Key + ",";
            }
            sSaleList = sSaleList.TrimEnd(',');
            // The OR is appended after every other condition with no enclosing parentheses, so
            // under SQL precedence it stands alone: a receipt whose dealidx is in the list matches
            // whatever the customer, staff, payment-type or slip-number filters say.
            if (sSaleList.Length > 0) sWHERE += $" OR s.dealidx in ({sSaleList})";

            // The GROUP BY lists every non-aggregated receipt column, so each receipt stays one
            // row while its terminal VAT values are summed.
            sGroupBy = " GROUP BY s.nidx, s.dealdate, s.dealidx, c.comp_name, s.dealtype, s.amount, s.dc, s.fee";
            sGroupBy += ", s.savepoint, s.usepoint, s.subcode, s.submemo, s.input_type, s.charge_code";
            sGroupBy += ", a.dealnum, e.name, s.ret_pair_nidx";
            sGroupBy += ", s.data_created, s.data_creator, s.data_updated, s.data_updater";

            sGroupBy += ", c.code2";

            sQry = sQry + sWHERE + sGroupBy + sSql;
            m_dtTable_Recv = GVar.Db.GetDataTable(sQry);
        }

        private void cmbRecvType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void cmbVatType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// Switching between detail and summary hides or shows the remarks column and the lower
        /// panels, then runs the query again, since the two views use different queries and row
        /// layouts.
        /// </summary>
        private void radioButton_Click(object sender, RoutedEventArgs e)
        {
            //상세일 경우 전표비고는 숨김
            col_remarks.Visible = rbtnDetail.IsChecked == true ? false : true;

            if (rbtnDetail.IsChecked == true)
            {
                // The panel height is remembered before collapsing so that switching back to
                // summary restores it.
                m_oldGridLen = rowDef1.Height;
                rowDef1.Height = new GridLength(0);
                gdSplit1.Visibility = System.Windows.Visibility.Hidden;
                PnlProdDetail.Visibility = System.Windows.Visibility.Hidden;
                PnlReceiveDetail.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                rowDef1.Height = m_oldGridLen;
                gdSplit1.Visibility = System.Windows.Visibility.Visible;
                PnlProdDetail.Visibility = System.Windows.Visibility.Visible;
                PnlReceiveDetail.Visibility = System.Windows.Visibility.Visible;
            }

            // The report is rebuilt at once, so the grid never shows rows built for the other
            // view.
            ControlsUtil.PerformClick(btnQuery);
        }

        private void fbCustomer_AfterFind(object sender, Boolean succ)
        {
        }

        private void fbEmployees_AfterFind(object sender, Boolean succ)
        {
        }

        #endregion

        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {

        }

        /// <summary>
        /// Changing the slip-sales option changes the input_type filter, so the query runs again.
        /// </summary>
        private void chkShowSilpSaleData_Click(object sender, RoutedEventArgs e)
        {
            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Changing the outstanding-only option changes both the query and the filtering after it,
        /// so the report is rebuilt.
        /// </summary>
        private void chkShowReceivable_Click(object sender, RoutedEventArgs e)
        {
            ControlsUtil.PerformClick(btnQuery);
        }

        private void txtDealnum_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter runs the query only when a slip number has been typed.
            if (txtDealnum.Text != string.Empty && e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
            }
        }
        /// <summary>
        /// Switching between creation date and deal date changes the date condition, so the query
        /// runs again.
        /// </summary>
        private void rbtnDate_Click(object sender, RoutedEventArgs e)
        {
            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Loads the item lines of slip _iMidx in seq order, with product codes, into the lower
        /// item grid. The previous table is disposed before being replaced.
        /// </summary>
        private void RefreshSheet_Det(int _iMidx)
        {
            this.Cursor = Cursors.Wait;

            string sQry = " SELECT s.*, p.code1 AS pcode1, p.code2, p.pce_bcode1, p.set_yn FROM sale_d as s " +
                        "  INNER JOIN product_m as p on s.pcode = p.code " +
                        " where  s.midx = " + _iMidx.ToString() + " order by seq ";

            if (m_dtTable_det != null)
            {
                m_dtTable_det.Dispose();
            }
            m_dtTable_det = GVar.Db.GetDataTable(sQry);
            this.dataGrid_P.ItemsSource = m_dtTable_det;

            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Loads the receipts for the lower receipt grid. _bRYn selects a single receipt by nidx
        /// when true, or all receipts of a slip by dealidx when false. The only call shown passes
        /// false.
        /// </summary>
        private void RefreshSheet_Receive(int _iMidx, bool _bRYn)
        {
            this.Cursor = Cursors.Wait;

            string mWH1 = "";

            if (_bRYn)
            {
                mWH1 = "m.nidx";
            }
            else
            {
                mWH1 = "m.dealidx";
            }

            string sQry = "";
            sQry = " SELECT a.dealtypename, a.submemo, a.amount as total, a.remarks, a.nidx  FROM ";
            sQry += " (SELECT 1 as sorttype, d.name AS dealtypename, m.submemo, m.amount, m.remarks, m.nidx ";
            sQry += " FROM ((receive m ";
            sQry += " INNER JOIN customers c ON m.ccode = c.code) ";
            // The receipt's dealtype is joined to a code-dictionary row to get its display name.
            // The inner join drops receipts whose dealtype has no matching entry.
            sQry += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " d ON (m.dealtype = d.code AND d.cate_code = 6" + GMod.GetTransWhr("d") + ")) ";
            sQry += " WHERE  ";
            // The condition column is m.nidx when a single receipt is requested and m.dealidx when
            // a slip's receipts are requested.
            sQry += " " + mWH1 + " = " + _iMidx.ToString();
            sQry += " union all ";
            // Discounts and used points become their own lines after each receipt. sorttype keeps
            // each receipt followed by its discount and then its points.
            sQry += " SELECT 2 as sorttype, '할인' AS dealtypename, '' AS submemo, m.dc as amount, '' AS remarks, m.nidx ";
            sQry += " FROM ((receive m ";
            sQry += " INNER JOIN customers c ON m.ccode = c.code) ";
            sQry += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " d ON (m.dealtype = d.code AND d.cate_code = 6" + GMod.GetTransWhr("d") + ")) ";
            sQry += " WHERE  ";
            sQry += " " + mWH1 + " = " + _iMidx.ToString();
            // A discount line is added only when the receipt has a non-zero discount.
            sQry += " and m.dc <> 0 ";
            sQry += " union all ";
            sQry += " SELECT 3 as sorttype, '포인트' AS dealtypename, '' AS submemo, m.usepoint as amount, '' AS remarks, m.nidx ";
            sQry += " FROM ((receive m ";
            sQry += " INNER JOIN customers c ON m.ccode = c.code) ";
            sQry += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " d ON (m.dealtype = d.code AND d.cate_code = 6" + GMod.GetTransWhr("d") + ")) ";
            sQry += " WHERE  ";
            sQry += " " + mWH1 + " = " + _iMidx.ToString();
            // A points line is added only when the receipt used points.
            sQry += " and m.usepoint <> 0 ";
            sQry += " ) AS a ";
            // For example, receipt 7 with a discount of 500 and 100 points gives the rows (7, 1,
            // amount), (7, 2, 500) and (7, 3, 100), so each receipt is followed by its discount
            // and then its points.
            sQry += " ORDER BY a.nidx, a.sorttype ";

            if (m_dtTable_receipt != null)
            {
                m_dtTable_receipt.Dispose();
            }
            m_dtTable_receipt = GVar.Db.GetDataTable(sQry);

            this.dataGrid_R.ItemsSource = m_dtTable_receipt;

            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Reloads the lower grids for the selected row's slip. Rows without a midx, such as
        /// receipt rows written by AddReciveRow, stop before any query.
        /// </summary>
        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // Only changes raised by routed events refresh the lower panels.
            if (e.RoutedEvent == null) return;

            DataRowView drView = e.NewItem as DataRowView;
            int iMidx;

            if (null == drView) return;

            // The previous detail tables are disposed before the checks below, including when the
            // new row has no midx.
            if (m_dtTable_det != null)
            {
                m_dtTable_det.Dispose();
            }

            if (m_dtTable_receipt != null)
            {
                m_dtTable_receipt.Dispose();
            }

            //현금,카드, 합계 행일 경우 종료
            if (drView.Row["midx"].ToString() == "")
                return;

            // midx holds the slip's numeric id, so int.Parse turns it into the number placed into
            // both detail queries.
            iMidx = int.Parse(drView.Row["midx"].ToString());
            RefreshSheet_Det(iMidx);

            // false selects the receipts by dealidx, which gives every receipt of this slip.
            RefreshSheet_Receive(iMidx, false);
        }
    }
}

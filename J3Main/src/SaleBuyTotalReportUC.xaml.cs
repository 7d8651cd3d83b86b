/*
 * Builds a sales and purchase summary report for a date range and shows it in three linked grids:
 * customers, grouped master rows, and the detail lines of one master row. RefreshSheet runs the
 * customer and master queries from the filter controls. Selecting customers in dataGrid1 narrows
 * dataGrid2 through an IN list of their codes, and focusing a row in dataGrid2 loads its details
 * into dataGrid3. After each master load, every master row gets its receive or payment sums and a
 * balance from one extra query per row. The search type (0, 1 or 2) sets the grouping in all SQL
 * builders, and the user type sets which column is matched against employees. Several selections
 * are saved to the per-user form config when they change and restored at load.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
using J3Main.Properties;

namespace J3Main
{
    /// <summary>
    /// SaleBuyTotalReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class SaleBuyTotalReportUC : MdiChildCommon
    {
        /// <summary>
        /// Per-user form settings looked up by the class name. They hold the saved search type,
        /// user type and checkbox states, and they are handed to LoadedCommon and ClosingCommon.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout settings found through the form config's ID. All three grids receive them in
        /// InitSpread, so m_cfgForm must be loaded first.
        /// </summary>
        private IConfigManager m_cfgGrid;

        private Dictionary<string, object> m_Items = new Dictionary<string, object>();

        private DataTable m_dtTable;

        /// <summary>
        /// The three tables are replaced, not merged, on every query and bound directly as grid
        /// ItemsSource. After loading, mstDatatable also gets the rp_ and balance columns added in
        /// memory.
        /// </summary>
        private DataTable custDatatable;        //고객사
        private DataTable mstDatatable;         //마스터
        private DataTable detDatatable;         //상세

        public SaleBuyTotalReportUC()
        {
            InitializeComponent();

            // Runs after InitializeComponent and before Loaded, so both configs exist by the time
            // InitControls reads saved values from them.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }//function end

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step or control setup fails, the window closes before any query
            // runs.
            if (!this.InitControls())
            {
                this.Close();
                return;
            }
        }//function end

        private bool InitControls()
        {
            if (!this.LoadedCommon(m_cfgForm))
            {
                return false;
            }

            // Fills the office combo with an ALL top item and preselects the login user's office.
            // Every SQL builder treats index 0 as "no office filter" and any higher index as a
            // filter on the selected value.
            FillComboBoxUtil.Fill(this.cmbOffice, OfficesTable.GetFillComboBoxData(false, 0, ""), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);

            // 영업담당,입력담당구분   0=영업담당,1=품목영업담당,2=입력자,3=출고담당
            List<KeyValuePair<int, string>> kvpItems1 = new List<KeyValuePair<int, string>>();
            // The index order of these four pairs must stay in line with the branches of
            // GetCmbUserTypeCode: 0 maps to c.charge_code, 1 to d.charge_code, 2 to m.data_creator
            // and 3 to pd.sale_charge_code.
            kvpItems1.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str02132)); //영업담당
            kvpItems1.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str04983)); //품목영업담당
            kvpItems1.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str04982)); //입력자
            kvpItems1.Add(new KeyValuePair<int, string>(3, Properties.Resources.Str09132 + ":")); //출고담당
            this.cmbUserType.ItemsSource = kvpItems1;

            // Only admins may switch offices. Everyone else is fixed to their own office, which
            // then flows into every query as an office filter.
            if (!GVar.LoginUser.IsAdmin)
            {
                this.cmbOffice.IsEnabled = false;
            }

            // Restores the saved selections. Int32.Parse and bool.Parse throw if a stored value is
            // not numeric or not a boolean word. The defaults "0" and "False" apply only when no
            // value has been saved.
            cmbSearchType.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("통합보고서_조회구분", "0"));
            cmbUserType.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("통합보고서_담당자구분", "0"));
            chkDealCust.IsChecked = bool.Parse(m_cfgForm.GetValue("통합보고서_거래유무구분", false.ToString()));

            // The subtotal checkbox is shown or hidden here directly.
            // cmbSearchType_SelectionChanged skips the first selection (it has no removed items),
            // so it does not handle the restored value.
            if (cmbSearchType.SelectedIndex == 1)
                chkSubTotal.Visibility = Visibility.Visible;
            else
                chkSubTotal.Visibility = Visibility.Collapsed;

            // The saved subtotal state is restored even while the checkbox is hidden. RefreshSheet
            // also checks the search type, so a hidden, checked box has no effect.
            chkSubTotal.IsChecked = bool.Parse(m_cfgForm.GetValue("통합보고서_소계보기", false.ToString()));
            InitSpread();

            return true;
        }//function end

        // 그리드 초기화
        private void InitSpread()
        {
            // dataGrid1 uses the default MjStyle; the master and detail grids use the NORMAL
            // style.
            dataGrid1.SetMjStyle(m_cfgGrid, this);
            dataGrid2.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);
            dataGrid3.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);

            // Initial header for the received/paid flag column. The customer selection handlers
            // later replace it according to the focused customer's biztype.
            dataGrid2.Columns["recv_pay_yn"].Header = Properties.Resources.Str09193;

            //09. 숫자항목 소수점 세팅
            dataGrid2.SetColumnTypeNumber("sup_amt2", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            // Every amount column of the master grid, including the rp_ and balance columns that
            // exist only after dataGrid2_RefreshSheet_rp adds them, is formatted with the
            // configured amount decimal count.
            dataGrid2.SetColumnTypeNumber("vat2", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid2.SetColumnTypeNumber("dc2", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid2.SetColumnTypeNumber("tot_amt2", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid2.SetColumnTypeNumber("rp_amount", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid2.SetColumnTypeNumber("rp_dc", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid2.SetColumnTypeNumber("rp_fee", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid2.SetColumnTypeNumber("rp_total", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid2.SetColumnTypeNumber("rp_savepoint", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid2.SetColumnTypeNumber("rp_usepoint", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid2.SetColumnTypeNumber("rp_changemoney", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid2.SetColumnTypeNumber("balance", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            // In the detail grid, quantity and unit price also use the amount decimal count, not a
            // separate setting.
            dataGrid3.SetColumnTypeNumber("qty3", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid3.SetColumnTypeNumber("price3", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid3.SetColumnTypeNumber("sup_amt3", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid3.SetColumnTypeNumber("vat3", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid3.SetColumnTypeNumber("dc3", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid3.SetColumnTypeNumber("tot_amt3", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid3.SetColumnTypeNumber("recvpay_amount", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid3.SetColumnTypeNumber("recvpay_dc", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid3.SetColumnTypeNumber("recvpay_fee", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid3.SetColumnTypeNumber("recvpay_total", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid3.SetColumnTypeNumber("recvpay_savepoint", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid3.SetColumnTypeNumber("recvpay_usepoint", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid3.SetColumnTypeNumber("recvpay_changemoney", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
        }//function end

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The view permission is checked only after the content has rendered. Without it the
            // window closes; with it, focus goes to the date range picker.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE))
            {
                this.Close();
                return;
            }

            dtpDate.Focus();
        }//function end

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Saves form settings and then each grid's column layout when the dock item closes.
            this.ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
            dataGrid2.MjSaveLayout();
            dataGrid3.MjSaveLayout();
        }//function end

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F5 queries, F7 prints, F8 exports and Escape closes, but only with no modifier held.
            // PerformClick runs the button's own handler, and Handled stops the key from reaching
            // the focused child control.
            switch (e.Key)
            {
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;

                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrint);
                        e.Handled = true;
                    }
                    break;

                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnExcel);
                        e.Handled = true;
                    }
                    break;

                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
            }//switch end
        }//function end

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        private void RefreshSheet()
        {
            // The customer codes are read from dataGrid1's current selection before its
            // ItemsSource is cleared and rebound below. The new master query is therefore filtered
            // by the previous selection.
            string ccode = customers_Set();

            dataGrid1.ItemsSource = null;
            dataGrid2.ItemsSource = null;
            dataGrid3.ItemsSource = null;

            // The wait cursor covers all three database calls and the per-row receive/payment
            // queries. It is set back to the arrow at the end.
            this.Cursor = Cursors.Wait;

            // The customer list is requeried from the filter controls alone and does not depend on
            // the selection.
            custDatatable = GVar.Db.GetDataTable(dataGrid1_RefreshSheet().ToString());
            dataGrid1.ItemsSource = custDatatable;

            // The rp_ enrichment must run after GetDataTable returns a fresh table, because it
            // adds columns to that table. It runs before binding, so the grid sees the complete
            // columns.
            mstDatatable = GVar.Db.GetDataTable(dataGrid2_RefreshSheet(ccode).ToString());
            dataGrid2_RefreshSheet_rp(ccode);
            dataGrid2.ItemsSource = mstDatatable;

            // The columns totalled in subtotal and grand total rows. balance is not among them, so
            // summary rows leave it empty.
            string[] arrColSum = { "sup_amt2", "vat2", "dc2", "tot_amt2", "rp_amount", "rp_dc", "rp_fee", "rp_total", "rp_savepoint", "rp_usepoint", "rp_changemoney" };

            // Subtotal rows are added only for search type 1 with the box checked, and only when
            // there are at least two master rows. For example, with exactly one row only the grand
            // total row is added.
            if(chkSubTotal.IsChecked == true && cmbSearchType.SelectedIndex == 1 && mstDatatable.Rows.Count > 0 && mstDatatable.Rows.Count > 1)
            {
                dataGrid2.AddSubTotalRowSingleIndicate(mstDatatable, "dealdate2", arrColSum, Properties.Resources.Str04549, "pname2");
            }

            // The grand total row is added on every refresh, whatever the search type and even
            // when mstDatatable has no rows.
            dataGrid2.AddGrandTotalSummaryRow(mstDatatable, "dealdate2", arrColSum, Properties.Resources.Str04450, "pname2");

            // Details load only for the focused master row, and only if that row has a non-empty
            // midx2. Otherwise dataGrid3 stays cleared.
            DataRowView rowview = dataGrid2.GetRow(dataGrid2.View.FocusedRowHandle) as DataRowView;
            if(rowview != null && rowview["midx2"].ToString() != "")
            {
                detDatatable = GVar.Db.GetDataTable(dataGrid3_RefreshSheet(rowview, ccode).ToString());
                dataGrid3.ItemsSource = detDatatable;
            }

            this.Cursor = Cursors.Arrow;
        }

        private void fbCustomer_AfterFind(object sender, bool succ)
        {
            // A failed customer lookup leaves the current results untouched; a successful one runs
            // the full refresh.
            if (!succ) return;
            RefreshSheet();
        }//function end

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs the (GV)PrintYn permission. Without it an information message is
            // shown and nothing prints.
            if(!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            MjDataGridPrintContent printContent = new MjDataGridPrintContent();
            printContent.Header.Title = this.Title;
            printContent.Header.LeftText = GVar.LoginUser.OfficeName;
            string txt = string.Empty;

            // The print header shows the office name and the selected date range. Only the master
            // grid is printed, in landscape.
            txt = Properties.Resources.Str00374 + " " + dtpDate.SelectedDate1.ToShortDateString() + " ~ " + dtpDate.SelectedDate2.ToShortDateString();

            printContent.Header.CenterText = txt;
            printContent.IsLandscape = true;


            dataGrid2.PrintDialog(printContent);
        }

        private DataTable ReturnDataTable(DataTable tb, int iType)
        {
            string sKind = "comp_alias";
            if (iType == 2) { sKind = "acntname"; }

            DataTable tbRows = new DataTable();
            if (tb == null) return tbRows;

            if (tb.Rows.Count > 0)
            {
                tbRows = tb.Select(sKind + " = '[합계]' ").CopyToDataTable();
            }
            
            return tbRows;
        }


        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            //01. 검색결과 레코드인 경우만
            if (dataGrid1.VisibleRowCount > 0 || dataGrid2.VisibleRowCount > 0 || dataGrid3.VisibleRowCount > 0)
            {
                MessageBoxResult result = MessageBox.Show(Properties.Resources.Str04138, Properties.Resources.Str04134, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes);
                if (result == MessageBoxResult.No) return;

                //02. 그리드 엑셀 변환
                if (dataGrid2.VisibleRowCount > 0)
                    dataGrid2.ExportToExcel(true, true, true);
            }
            else
            {
                // Shown when all three grids are empty.
                MessageBox.Show(Properties.Resources.Str06702 + "\n" + Properties.Resources.Str06703, Properties.Resources.Str04134);
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        // 체크된 고객사 코드 가져오기
        private string customers_Set()
        {
            string stCcode = string.Empty;

            List<System.Data.DataRowView> selectedObjects = dataGrid1.SelectedItems.OfType<System.Data.DataRowView>().ToList(); 
            foreach(var selectedObject in selectedObjects)
            {
                stCcode = stCcode + selectedObject.Row["ccode"].ToString() + ",";
            }

            if(stCcode.Length > 0)
            {
                return stCcode.Substring(0, stCcode.Length - 1);
            }
            return stCcode;
        }

        // 고객사 선택시
        private void dataGrid1_SelectionChanged(object sender, DevExpress.Xpf.Grid.GridSelectionChangedEventArgs e)
        {
            // The master query uses every selected customer, while the header choice and the early
            // return depend only on the focused row.
            string ccode = customers_Set();

            DataRowView rowview = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;
            // With no focused row, or a focused row without a ccode, the grids are left as they
            // were.
            if(rowview == null || rowview["ccode"].ToString() == "")
            {
                return;
            }

            dataGrid2.ItemsSource = null;
            dataGrid3.ItemsSource = null;

            // Sets the received/paid column header from the focused customer's biztype: '매출' and
            // '매입' each get their own header, and anything else (such as '매입매출' from the customer
            // query's CASE) gets the neutral one.
            if( rowview["biztype"].ToString() == "매출")
            {
                dataGrid2.Columns["recv_pay_yn"].Header = Properties.Resources.Str09191;
            }
            else if(rowview["biztype"].ToString() == "매입")
            {
                dataGrid2.Columns["recv_pay_yn"].Header = Properties.Resources.Str09192;
            }else
            {
                dataGrid2.Columns["recv_pay_yn"].Header = Properties.Resources.Str09193;
            }
            
            // Unlike RefreshSheet, this reload adds no subtotal or grand total rows and does not
            // load details. dataGrid3 stays cleared until a master row is selected.
            mstDatatable = GVar.Db.GetDataTable(dataGrid2_RefreshSheet(ccode).ToString());
            dataGrid2_RefreshSheet_rp(ccode);
            dataGrid2.ItemsSource = mstDatatable;
        }//function end

        //고객사 더블클릭시
        private void dataGrid1_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double click queries the focused customer alone and ignores any other selected
            // rows.
            DataRowView rowview = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;
            if (rowview == null || rowview["ccode"].ToString() == "")
            {
                return;
            }

            dataGrid2.ItemsSource = null;
            dataGrid3.ItemsSource = null;

            if (rowview["biztype"].ToString() == "매출")
            {
                dataGrid2.Columns["recv_pay_yn"].Header = Properties.Resources.Str09191;
            }
            else if (rowview["biztype"].ToString() == "매입")
            {
                dataGrid2.Columns["recv_pay_yn"].Header = Properties.Resources.Str09192;
            }
            else
            {
                dataGrid2.Columns["recv_pay_yn"].Header = Properties.Resources.Str09193;
            }

            // 한 고객사만 조회한다.
            mstDatatable = GVar.Db.GetDataTable(dataGrid2_RefreshSheet(rowview["ccode"].ToString()).ToString());
            dataGrid2_RefreshSheet_rp(rowview["ccode"].ToString());
            dataGrid2.ItemsSource = mstDatatable;
        }//function end

        //마스터 변경시
        private void dataGrid2_SelectionChanged(object sender, DevExpress.Xpf.Grid.GridSelectionChangedEventArgs e)
        {
            // The current customer selection is passed along, so the detail query stays limited to
            // the same customers as the master rows.
            string ccode = customers_Set();

            DataRowView rowview = dataGrid2.GetRow(dataGrid2.View.FocusedRowHandle) as DataRowView;
            // Rows without a midx2 are skipped and the previous details stay bound.
            if (rowview == null || rowview["midx2"].ToString() == "")
            {
                return;
            }

            dataGrid3.ItemsSource = null;
            detDatatable = GVar.Db.GetDataTable(dataGrid3_RefreshSheet(rowview, ccode));
            dataGrid3.ItemsSource = detDatatable;
        }//function end

        //마스터 수금/지급 가져오기
        private void dataGrid2_RefreshSheet_rp(string sCcode)
        {
            // Adds eight double columns, fills them per master row from one aggregate query, and
            // derives balance. It must run exactly once on each freshly loaded table: adding an
            // existing column name to a DataTable throws DuplicateNameException. Every caller
            // assigns a new mstDatatable just before calling it.
            if(mstDatatable != null)
            {
                string cmd = string.Empty;

                mstDatatable.Columns.Add("rp_amount", typeof(Double));
                mstDatatable.Columns.Add("rp_dc", typeof(Double));
                mstDatatable.Columns.Add("rp_fee", typeof(Double));
                mstDatatable.Columns.Add("rp_total", typeof(Double));
                mstDatatable.Columns.Add("rp_savepoint", typeof(Double));
                mstDatatable.Columns.Add("rp_usepoint", typeof(Double));
                mstDatatable.Columns.Add("rp_changemoney", typeof(Double));
                mstDatatable.Columns.Add("balance", typeof(Double));

                // One query per master row. biztype2 is always '매출' or '매입', because both union
                // branches of dataGrid2_RefreshSheet set it to one of these literals. The first
                // builds against receive, the second against payment.
                foreach (DataRow row in mstDatatable.Rows)
                {
                    if(row["biztype2"].ToString() == "매출")
                    {
                        // With no GROUP BY the aggregate returns exactly one row. IFNULL turns "no
                        // matching receipts" into zeros instead of NULLs.
                        cmd = "SELECT IFNULL(SUM(r.amount), 0) AS rp_amount, IFNULL(SUM(r.dc), 0) AS rp_dc, IFNULL(SUM(r.fee), 0) AS rp_fee, IFNULL(SUM(r.total), 0) AS rp_total, IFNULL(SUM(r.`savepoint`), 0) AS rp_savepoint, IFNULL(SUM(r.usepoint), 0) AS rp_usepoint, IFNULL(SUM(r.changemoney), 0) AS rp_changemoney";
                        cmd += " FROM receive AS r";
                        cmd += " INNER JOIN sale_m AS m ON m.midx = r.dealidx";
                        // Joining sale_d with d.seq = 1 keeps a single detail line per deal, so
                        // each receipt is summed once rather than once per line. That line's
                        // product then supplies the office check through product_d.
                        cmd += " INNER JOIN sale_d AS d ON d.midx = r.dealidx";
                        cmd += " INNER JOIN product_d AS pd ON pd.pcode = d.pcode";
                        cmd += " INNER JOIN customers AS c ON c.code = r.ccode";
                        // With a specific office selected, the product's office must match it. For
                        // ALL, pd.ocode is compared with the deal's own m.ocode instead.
                        cmd += " WHERE d.seq = 1 AND pd.ocode = " + (cmbOffice.SelectedIndex > 0 ? cmbOffice.SelectedValue.ToString() : "m.ocode");

                        // These filters match the grouping that produced the master row: the deal
                        // id for search type 0, the deal date for type 1 (the first ten characters
                        // of dealdate2's text form), and the charge code for type 2.
                        if (cmbSearchType.SelectedIndex == 0)       // 전표 건별
                            cmd += " AND r.dealidx = " + row["midx2"].ToString();

                        if (cmbSearchType.SelectedIndex == 1)       // 매출처 건별
                            cmd += " AND r.dealdate = '" + row["dealdate2"].ToString().Substring(0, 10) + "'";

                        // The charge code filter also applies whenever an employee is picked, not
                        // only for search type 2, because the master rows were then filtered on
                        // charge_code2.
                        if (cmbSearchType.SelectedIndex == 2 || fbEmployees.GetCodeToInt() != 0)
                            cmd += " AND r.charge_code = " + row["charge_code2"].ToString();

                        // sCcode is the comma list from customers_Set. An empty string means no
                        // customer filter.
                        if (sCcode != string.Empty)
                            cmd += " AND r.ccode IN (" + sCcode + ")";

                        cmd += " AND r.dealidx IS NOT NULL";

                        // Receipts are also limited to the report's date range, independent of the
                        // deal date of the master row.
                        cmd += " AND r.dealdate BETWEEN '" + this.dtpDate.Text1 + "' AND '" + this.dtpDate.Text2 + "'";
                    }
                    else if(row["biztype2"].ToString() == "매입")
                    {
                        //01. 전표별
                        cmd = "SELECT IFNULL(SUM(p.amount), 0) AS rp_amount, IFNULL(SUM(p.dc), 0) AS rp_dc, IFNULL(SUM(p.fee), 0) AS rp_fee, IFNULL(SUM(p.total), 0) AS rp_total, IFNULL(SUM(p.`savepoint`), 0) AS rp_savepoint, IFNULL(SUM(p.usepoint), 0) AS rp_usepoint, 0 AS rp_changemoney";
                        cmd += " FROM payment AS p";
                        cmd += " INNER JOIN buy_m AS m ON m.midx = p.dealidx";
                        cmd += " INNER JOIN buy_d AS d ON d.midx = p.dealidx";
                        cmd += " INNER JOIN product_d AS pd ON pd.pcode = d.pcode";
                        cmd += " INNER JOIN customers AS c ON c.code = p.ccode";
                        // Same office rule as the sales branch: the selected office, or the deal's
                        // own office when ALL is chosen.
                        cmd += " WHERE d.seq = 1 AND pd.ocode = " + (cmbOffice.SelectedIndex > 0 ? cmbOffice.SelectedValue.ToString() : "m.ocode");

                        if (cmbSearchType.SelectedIndex == 0)       // 전표 건별
                            cmd += " AND p.dealidx = " + row["midx2"].ToString();

                        if (cmbSearchType.SelectedIndex == 1)       // 매출처 건별
                            cmd += " AND p.dealdate = '" + row["dealdate2"].ToString().Substring(0, 10) + "'";

                        if (cmbSearchType.SelectedIndex == 2 || fbEmployees.GetCodeToInt() != 0)
                            cmd += " AND p.charge_code = " + row["charge_code2"].ToString();

                        if (sCcode != string.Empty)
                            cmd += " AND p.ccode IN (" + sCcode + ")";

                        cmd += " AND p.dealidx IS NOT NULL";

                        cmd += " AND p.dealdate BETWEEN '" + this.dtpDate.Text1 + "' AND '" + this.dtpDate.Text2 + "'";
                    }

                    // A null result skips the row, leaving its rp_ and balance cells empty.
                    DataRow rowFind = GVar.Db.GetDataRow(cmd);
                    if(rowFind != null)
                    {
                        row["rp_amount"] = GMod.ConvertToDouble(rowFind["rp_amount"].ToString());
                        row["rp_dc"] = GMod.ConvertToDouble(rowFind["rp_dc"].ToString());
                        row["rp_fee"] = GMod.ConvertToDouble(rowFind["rp_fee"].ToString());
                        row["rp_total"] = GMod.ConvertToDouble(rowFind["rp_total"].ToString());
                        row["rp_savepoint"] = GMod.ConvertToDouble(rowFind["rp_savepoint"].ToString());
                        row["rp_usepoint"] = GMod.ConvertToDouble(rowFind["rp_usepoint"].ToString());
                        row["rp_changemoney"] = GMod.ConvertToDouble(rowFind["rp_changemoney"].ToString());

                        // balance is the row's total minus the summed receipt or payment total.
                        // For example, tot_amt2 110000 and rp_total 60000 give 50000; with no
                        // receipts it equals tot_amt2.
                        row["balance"] = GMod.ConvertToDouble(row["tot_amt2"].ToString()) - GMod.ConvertToDouble(rowFind["rp_total"].ToString()); 
                    }
                }

            }
        }//function end

        // 고객사
        private string dataGrid1_RefreshSheet()
        {
            string strRtnCmd = string.Empty;

            strRtnCmd = "SELECT";
            strRtnCmd += " CASE WHEN c.biztype = 0 THEN '매입' WHEN c.biztype = 1 THEN '매출' ELSE '매입매출' END AS biztype,";
            strRtnCmd += " c.code AS ccode, c.code1 AS ccode1, c.comp_name, c.comp_alias, c.comp_sn";
            strRtnCmd += " FROM customers AS c";

            // With the "customers with deals" box checked, sale_m is joined, and buy_m too if the
            // user may see buy prices. The WHERE below then keeps only customers with a deal in
            // the date range.
            if (chkDealCust.IsChecked == true)
            {
                strRtnCmd += " LEFT JOIN sale_m AS s ON c.code = s.ccode";
                if(GVar.Auth.IsShowBuyPrice)
                    strRtnCmd += " LEFT JOIN buy_m AS b ON c.code = b.ccode";
            }

            strRtnCmd += " WHERE c.hidden = 0";

            // Biztype combo index 1, 2 and 3 select stored biztype 0, 1 and 2. Index 0 applies no
            // filter.
            switch (this.cmbBiztype.SelectedIndex)
            {
                case 1:
                    strRtnCmd += " AND c.biztype = 0";
                    break;

                case 2:
                    strRtnCmd += " AND c.biztype = 1";
                    break;

                case 3:
                    strRtnCmd += " AND c.biztype = 2";
                    break;
            }

            if (chkDealCust.IsChecked == true)
            {
                // Both branches close the outer parenthesis. Without buy-price permission only
                // sales deals count.
                strRtnCmd += " AND ((s.midx IS NOT NULL AND s.dealdate BETWEEN '" + dtpDate.Text1 + "' AND '" + dtpDate.Text2 + "')";
                if(GVar.Auth.IsShowBuyPrice)
                    strRtnCmd += " OR (b.midx IS NOT NULL AND b.dealdate BETWEEN '" + dtpDate.Text1 + "' AND '" + dtpDate.Text2 + "'))";
                else
                    strRtnCmd += ")";
            }

            // Here office filtering is on the customer's own ocode, unlike the master query, which
            // filters on the product's office.
            if (this.cmbOffice.SelectedIndex != 0)
                strRtnCmd += " AND c.ocode = " + this.cmbOffice.SelectedValue.ToString();

            if (this.fbCustomer.GetCodeToInt() != 0)
                strRtnCmd += " AND c.code = " + this.fbCustomer.GetCodeToInt().ToString();

            // The LEFT JOINs to deals repeat a customer once per deal. Grouping on all selected
            // customer columns folds those repeats back into one row per customer.
            strRtnCmd += " GROUP BY c.biztype, c.code, c.code1, c.comp_name, c.comp_alias, c.comp_sn";

            strRtnCmd += " ORDER BY c.code";

            return strRtnCmd;
        }//function end

        // 마스터
        private string dataGrid2_RefreshSheet(string ccode)
        {
            string strRtnCmd = string.Empty;

            strRtnCmd = "SELECT a.ccode2, a.comp_name2, a.comp_alias2, a.biztype2, a.midx2, a.dealdate2, a.pname2, SUM(a.sup_amt2) AS sup_amt2, SUM(a.vat2) AS vat2, SUM(a.dc2) AS dc2, SUM(a.tot_amt2) AS tot_amt2, MAX(a.recv_pay_yn) AS recv_pay_yn, a.charge_code2, a.charge_name2";
            strRtnCmd += " FROM (";

            strRtnCmd += " SELECT m.ccode AS ccode2, c.comp_name AS comp_name2, c.comp_alias AS comp_alias2, '매출' AS biztype2, m.midx AS midx2, m.dealdate AS dealdate2,";
            strRtnCmd += " d.pname AS pname2, d.sup_amt AS sup_amt2, d.vat AS vat2, d.dc AS dc2, d.tot_amt AS tot_amt2,";
            // The LEFT JOIN to receive can repeat a detail line once per receipt. Each inner GROUP
            // BY includes r.dealidx, which is the same on those repeats, so they fold back into
            // one line and the amounts are not counted twice.
            strRtnCmd += " IF(r.dealidx IS NULL, 0, 1) AS recv_pay_yn, e.code AS charge_code2, e.name AS charge_name2";
            strRtnCmd += " FROM ((((sale_m AS m";
            strRtnCmd += " INNER JOIN sale_d AS d ON m.midx = d.midx)";
            strRtnCmd += " LEFT JOIN receive AS r ON m.midx = r.dealidx)";
            strRtnCmd += " INNER JOIN customers AS c ON m.ccode = c.code)";
            strRtnCmd += " INNER JOIN product_d AS pd ON pd.pcode = d.pcode)";
            // The employee join column comes from GetCmbUserTypeCode. It is the user-type column
            // when an employee is picked or search type 2 is active, and m.data_creator otherwise,
            // so charge_code2 and charge_name2 name that employee.
            strRtnCmd += " INNER JOIN employees AS e ON e.code = " + GetCmbUserTypeCode();
            strRtnCmd += " WHERE m.dealdate BETWEEN '" + this.dtpDate.Text1 + "' AND '" + this.dtpDate.Text2 + "'";
            // A selected office restricts lines by product office; ALL compares against the deal's
            // own office.
            strRtnCmd += " AND pd.ocode = " + (cmbOffice.SelectedIndex > 0 ? cmbOffice.SelectedValue.ToString() : "m.ocode");

            switch (this.cmbBiztype.SelectedIndex)
            {
                case 1:
                    strRtnCmd += " AND c.biztype = 0";
                    break;

                case 2:
                    strRtnCmd += " AND c.biztype = 1";
                    break;

                case 3:
                    strRtnCmd += " AND c.biztype = 2";
                    break;
            }

            // Restricts lines to the customers selected in dataGrid1. An empty ccode applies no
            // filter.
            if (ccode != string.Empty)
                strRtnCmd += " AND m.ccode IN (" + ccode + ")";

            if (cmbSearchType.SelectedIndex == 0)       // 전표 건별
                strRtnCmd += " GROUP BY m.ccode, c.comp_name, c.comp_alias, m.midx, m.dealdate, d.pname, d.sup_amt, d.vat, d.dc, d.tot_amt, r.dealidx, e.code, e.name";

            if (cmbSearchType.SelectedIndex == 1)       // 매출처 건별
                strRtnCmd += " GROUP BY m.dealdate, pd.pcode, d.sup_amt, d.vat, d.dc, d.tot_amt, r.dealidx, e.code, e.name";

            if (cmbSearchType.SelectedIndex == 2)       // 담당자 건별
                strRtnCmd += " GROUP BY " + GetCmbUserTypeCode() + ", pd.pcode, d.sup_amt, d.vat, d.dc, d.tot_amt, r.dealidx, m.dealdate";

            // Purchase lines are included only for users allowed to see buy prices. Otherwise
            // dataGrid2 shows sales only.
            if(GVar.Auth.IsShowBuyPrice)
            {
                strRtnCmd += " UNION ALL";

                // This branch must list the same columns in the same order as the sales branch for
                // UNION ALL to align them.
                strRtnCmd += " SELECT m.ccode AS ccode2 , c.comp_name AS comp_name2, c.comp_alias AS comp_alias2, '매입' AS biztype2, m.midx AS midx2, m.dealdate AS dealdate2,";
                strRtnCmd += " d.pname AS pname2, d.sup_amt AS sup_amt2, d.vat AS vat2, d.dc AS dc2, d.tot_amt AS tot_amt2,";
                strRtnCmd += " IF(p.dealidx IS NULL, 0, 1) AS recv_pay_yn, e.code AS charge_code2, e.name AS charge_name2";
                strRtnCmd += " FROM ((((buy_m AS m";
                strRtnCmd += " INNER JOIN buy_d AS d ON m.midx = d.midx)";
                strRtnCmd += " LEFT JOIN payment AS p ON m.midx = p.dealidx)";
                strRtnCmd += " INNER JOIN customers AS c ON m.ccode = c.code)";
                strRtnCmd += " INNER JOIN product_d AS pd ON pd.pcode = d.pcode)";
                strRtnCmd += " INNER JOIN employees AS e ON e.code = " + GetCmbUserTypeCode();

                strRtnCmd += " WHERE m.dealdate BETWEEN '" + this.dtpDate.Text1 + "' AND '" + this.dtpDate.Text2 + "'";
                strRtnCmd += " AND pd.ocode = " + (cmbOffice.SelectedIndex > 0 ? cmbOffice.SelectedValue.ToString() : "m.ocode");

                switch (this.cmbBiztype.SelectedIndex)
                {
                    case 1:
                        strRtnCmd += " AND c.biztype = 0";
                        break;

                    case 2:
                        strRtnCmd += " AND c.biztype = 1";
                        break;

                    case 3:
                        strRtnCmd += " AND c.biztype = 2";
                        break;
                }

                if (ccode != string.Empty)
                    strRtnCmd += " AND m.ccode IN (" + ccode + ")";

                if (cmbSearchType.SelectedIndex == 0)       // 전표 건별
                    strRtnCmd += " GROUP BY m.ccode, c.comp_name, c.comp_alias, m.midx, m.dealdate, d.pname, d.sup_amt, d.vat, d.dc, d.tot_amt, p.dealidx, e.code, e.name";

                if (cmbSearchType.SelectedIndex == 1)       // 매출처 건별
                    strRtnCmd += " GROUP BY m.dealdate, pd.pcode, d.sup_amt, d.vat, d.dc, d.tot_amt, p.dealidx, e.code, e.name";

                if (cmbSearchType.SelectedIndex == 2)       // 담당자 건별
                    strRtnCmd += " GROUP BY " + GetCmbUserTypeCode() + ", pd.pcode, d.sup_amt, d.vat, d.dc, d.tot_amt, p.dealidx, e.code, e.name, m.dealdate";
            }

            // The outer filters work on the aliased columns, so customer and employee finders
            // apply to both sales and purchase lines.
            strRtnCmd += ") AS a";
            strRtnCmd += " WHERE 1=1";

            if (this.fbCustomer.GetCodeToInt() != 0)
                strRtnCmd += " AND a.ccode2 = " + this.fbCustomer.GetCodeToInt().ToString();
            
            if (this.fbEmployees.GetCodeToInt() != 0)
                strRtnCmd += " AND a.charge_code2 = " + this.fbEmployees.GetCodeToInt().ToString();

            // Outer grouping: search type 0 gives one row per deal, type 1 one row per deal date
            // and sale/purchase, and type 2 one row per charge employee and sale/purchase.
            if (cmbSearchType.SelectedIndex == 0)       // 전표 건별
                strRtnCmd += " GROUP BY a.ccode2, a.comp_name2, a.comp_alias2, a.biztype2, a.midx2, a.dealdate2";

            if (cmbSearchType.SelectedIndex == 1)       // 매출처 건별
                strRtnCmd += " GROUP BY a.dealdate2, a.biztype2";

            if (cmbSearchType.SelectedIndex == 2)       // 담당자 건별
                strRtnCmd += " GROUP BY a.charge_code2, a.charge_name2, a.biztype2";

            // Sorting by biztype2 first keeps purchase rows ('매입') and sales rows ('매출') in
            // separate blocks, in each search type.
            if (cmbSearchType.SelectedIndex == 0)       // 전표 건별
                strRtnCmd += " ORDER BY a.biztype2, a.midx2, a.ccode2";

            if (cmbSearchType.SelectedIndex == 1)       // 매출처 건별
                strRtnCmd += " ORDER BY a.biztype2, a.dealdate2";

            if (cmbSearchType.SelectedIndex == 2)       // 담당자 건별
                strRtnCmd += " ORDER BY a.biztype2, a.charge_code2";


            return strRtnCmd;
        }//function end

        // 상세
        private string dataGrid3_RefreshSheet(DataRowView rowview, string sCcode)
        {
            string strRtnCmd = string.Empty;

            if (rowview["biztype2"].ToString() == "매출")
            {
                strRtnCmd = "SELECT c.comp_name AS comp_name3, c.comp_alias AS comp_alias3, m.dealdate AS dealdate3, pm.code1 AS pcode3, d.pname AS pname3, d.pnorm AS pnorm3, d.qty AS qty3, d.price AS price3, d.sup_amt AS sup_amt3, d.vat AS vat3, d.dc AS dc3, d.tot_amt AS tot_amt3, d.remarks AS remark3, ";
                strRtnCmd += "'' AS recvpay_dealtype, 0 AS recvpay_amount, 0 AS recvpay_dc, 0 AS recvpay_fee, 0 AS recvpay_total, 0 AS recvpay_savepoint, 0 AS recvpay_usepoint, 0 AS recvpay_changemoney, 0 AS recvpay_nidx";

                strRtnCmd += " FROM (((sale_d AS d";
                strRtnCmd += " INNER JOIN sale_m AS m ON (d.midx = m.midx))";
                strRtnCmd += " INNER JOIN customers AS c ON (c.code = m.ccode))";
                strRtnCmd += " INNER JOIN product_m as pm ON (d.pcode = pm.code))";
                strRtnCmd += " INNER JOIN product_d as pd ON (pm.code = pd.pcode)";
                strRtnCmd += " WHERE pd.ocode = " + (cmbOffice.SelectedIndex > 0 ? cmbOffice.SelectedValue.ToString() : "m.ocode");

                // When an employee is picked, lines are restricted through the same user-type
                // column used to build the master rows.
                if (fbEmployees.GetCodeToInt() != 0)
                    strRtnCmd += " AND " + this.GetCmbUserTypeCode() + " = " + fbEmployees.GetCodeToInt().ToString();

                strRtnCmd += " AND m.dealdate BETWEEN '" + this.dtpDate.Text1 + "' AND '" + this.dtpDate.Text2 + "'";

                // Matches the master row's grouping: deal id for search type 0, deal date for type
                // 1, and charge employee for type 2.
                if (cmbSearchType.SelectedIndex == 0)       // 전표 건별
                    strRtnCmd += " AND d.midx = " + rowview["midx2"].ToString();

                if (cmbSearchType.SelectedIndex == 1)       // 매출처 건별
                    strRtnCmd += " AND m.dealdate = '" + rowview["dealdate2"].ToString().Substring(0, 10) + "'";

                if (cmbSearchType.SelectedIndex == 2)       // 담당자 건별
                    strRtnCmd += " AND " + this.GetCmbUserTypeCode() + " = " + rowview["charge_code2"].ToString();
                if (cmbOffice.SelectedIndex > 0)
                    strRtnCmd += " AND m.ocode = " + cmbOffice.SelectedValue.ToString();

                // Both the selection list and the customer finder narrow further. If both are set,
                // a customer must satisfy both.
                if (sCcode != string.Empty)
                    strRtnCmd += " AND m.ccode IN (" + sCcode + ")";

                if (this.fbCustomer.GetCodeToInt() != 0)
                    strRtnCmd += " AND c.code = " + fbCustomer.GetCodeToInt().ToString();

                //매출시 입금내역 전표를 출력한다
                strRtnCmd += " UNION ALL";

                strRtnCmd += " SELECT c.comp_name AS comp_name3, c.comp_alias AS comp_alias3, r.dealdate AS dealdate3, '' AS pcode3, '입금' AS pname3, '' AS pnorm3, 0 AS qty3, 0 AS price3, 0 AS sup_amt3, 0 AS vat3, 0 AS dc3, 0 AS tot_amt3, '' AS remark3, ";
                // Receipt types 0 to 4 get fixed labels. Higher codes take their name from
                // code_dictionary category 6 through a LEFT JOIN, so a code missing there gives
                // NULL. Negative codes match no WHEN and also give NULL.
                strRtnCmd += " CASE WHEN r.dealtype = 0 THEN '현금' WHEN r.dealtype = 1 THEN '카드' WHEN r.dealtype = 2 THEN '통장' WHEN r.dealtype = 3 THEN '어음' WHEN r.dealtype = 4 THEN '상계' WHEN r.dealtype > 4 THEN cd.name END AS recvpay_dealtype, ";
                strRtnCmd += " r.amount AS recvpay_amount, r.dc AS recvpay_dc, r.fee AS recvpay_fee, r.total AS recvpay_total, r.`savepoint` AS recvpay_savepoint, r.usepoint AS recvpay_usepoint, r.changemoney AS recvpay_changemoney, r.nidx AS recvpay_nidx";
                strRtnCmd += " FROM ((receive AS r";
                strRtnCmd += " INNER JOIN customers AS c ON (c.code = r.ccode))";
                strRtnCmd += " LEFT JOIN code_dictionary AS cd ON (cd.cate_code = 6 AND cd.code = r.dealtype))";

                strRtnCmd += " WHERE r.dealdate BETWEEN '" + this.dtpDate.Text1 + "' AND '" + this.dtpDate.Text2 + "'";

                if (cmbSearchType.SelectedIndex == 0)       // 전표 건별
                    strRtnCmd += " AND r.dealidx = " + rowview["midx2"].ToString();

                if (cmbSearchType.SelectedIndex == 1)       // 매출처 건별
                    strRtnCmd += " AND r.dealdate = '" + rowview["dealdate2"].ToString().Substring(0, 10) + "'";

                // Receipts are tied to the master row's charge_code2 when grouping by employee or
                // when an employee is picked.
                if (cmbSearchType.SelectedIndex == 2 || fbEmployees.GetCodeToInt() != 0)
                    strRtnCmd += " AND r.charge_code = " + rowview["charge_code2"].ToString();

                // Only receipts linked to a deal are listed, the same rule used for the rp_ sums.
                strRtnCmd += " AND r.dealidx IS NOT NULL";

                if (sCcode != string.Empty)
                    strRtnCmd += " AND c.code IN (" + sCcode + ")";

                if (this.fbCustomer.GetCodeToInt() != 0)
                    strRtnCmd += " AND c.code = " + fbCustomer.GetCodeToInt().ToString();

            }
            else if(rowview["biztype2"].ToString() == "매입" && GVar.Auth.IsShowBuyPrice)
            {
                // Same layout as the sales branch, over buy_d and buy_m, so the detail grid binds
                // the same columns for both kinds of rows.
                strRtnCmd += " SELECT c.comp_name AS comp_name3, c.comp_alias AS comp_alias3, m.dealdate AS dealdate3, pm.code1 AS pcode3, d.pname AS pname3, d.pnorm AS pnorm3, d.qty AS qty3, d.price AS price3, d.sup_amt AS sup_amt3, d.vat AS vat3, d.dc AS dc3, d.tot_amt AS tot_amt3, d.remarks AS remark3, ";
                strRtnCmd += "'' AS recvpay_dealtype, 0 AS recvpay_amount, 0 AS recvpay_dc, 0 AS recvpay_fee, 0 AS recvpay_total, 0 AS recvpay_savepoint, 0 AS recvpay_usepoint, 0 AS recvpay_changemoney, 0 AS recvpay_nidx";

                strRtnCmd += " FROM (((buy_d AS d";
                strRtnCmd += " INNER JOIN buy_m AS m ON (d.midx = m.midx))";
                strRtnCmd += " INNER JOIN customers AS c ON (c.code = m.ccode))";
                strRtnCmd += " INNER JOIN product_m as pm ON (d.pcode = pm.code))";
                strRtnCmd += " INNER JOIN product_d as pd ON (pm.code = pd.pcode)";
                strRtnCmd += " WHERE pd.ocode = " + (cmbOffice.SelectedIndex > 0 ? cmbOffice.SelectedValue.ToString() : "m.ocode");

                // Same employee restriction as the sales branch, through GetCmbUserTypeCode's
                // column.
                if (fbEmployees.GetCodeToInt() != 0)
                    strRtnCmd += " AND " + this.GetCmbUserTypeCode() + " = " + fbEmployees.GetCodeToInt().ToString();

                strRtnCmd += " AND m.dealdate BETWEEN '" + this.dtpDate.Text1 + "' AND '" + this.dtpDate.Text2 + "'";

                if (cmbSearchType.SelectedIndex == 0)       // 전표 건별
                    strRtnCmd += " AND d.midx = " + rowview["midx2"].ToString();

                if (cmbSearchType.SelectedIndex == 1)       // 매출처 건별
                    strRtnCmd += " AND m.dealdate = '" + rowview["dealdate2"].ToString().Substring(0, 10) + "'";

                if (cmbSearchType.SelectedIndex == 2)       // 담당자 건별
                    strRtnCmd += " AND " + this.GetCmbUserTypeCode() + " = " + rowview["charge_code2"].ToString();
                if (cmbOffice.SelectedIndex > 0)
                    strRtnCmd += " AND m.ocode = " + cmbOffice.SelectedValue.ToString();

                if (sCcode != string.Empty)
                    strRtnCmd += " AND m.ccode IN (" + sCcode + ")";

                if (this.fbCustomer.GetCodeToInt() != 0)
                    strRtnCmd += " AND c.code = " + fbCustomer.GetCodeToInt().ToString();

                //매입시 출금내역 전표를 출력한다
                strRtnCmd += " UNION ALL";

                strRtnCmd += " SELECT c.comp_name AS comp_name3, c.comp_alias AS comp_alias3, p.dealdate AS dealdate3, '' AS pcode3, '출금' AS pname3, '' AS pnorm3, 0 AS qty3, 0 AS price3, 0 AS sup_amt3, 0 AS vat3, 0 AS dc3, 0 AS tot_amt3, '' AS remark3, ";
                strRtnCmd += " CASE WHEN p.dealtype = 0 THEN '현금' WHEN p.dealtype = 1 THEN '카드' WHEN p.dealtype = 2 THEN '통장' WHEN p.dealtype = 3 THEN '어음' WHEN p.dealtype = 4 THEN '상계' WHEN p.dealtype > 4 THEN cd.name END AS recvpay_dealtype, ";
                // payment has no change money, so recvpay_changemoney is fixed at 0 to keep the
                // union's column count and order.
                strRtnCmd += " p.amount AS recvpay_amount, p.dc AS recvpay_dc, p.fee AS recvpay_fee, p.total AS recvpay_total, p.`savepoint` AS recvpay_savepoint, p.usepoint AS recvpay_usepoint, 0 AS recvpay_changemoney, p.nidx AS recvpay_nidx";
                strRtnCmd += " FROM ((payment AS p";
                strRtnCmd += " INNER JOIN customers AS c ON (c.code = p.ccode))";
                strRtnCmd += " LEFT JOIN code_dictionary AS cd ON (cd.cate_code = 6 AND cd.code = p.dealtype))";

                strRtnCmd += " WHERE p.dealdate BETWEEN '" + this.dtpDate.Text1 + "' AND '" + this.dtpDate.Text2 + "'";

                if (cmbSearchType.SelectedIndex == 0)       // 전표 건별
                    strRtnCmd += " AND p.dealidx = " + rowview["midx2"].ToString();

                if (cmbSearchType.SelectedIndex == 1)       // 매출처 건별
                    strRtnCmd += " AND p.dealdate = '" + rowview["dealdate2"].ToString().Substring(0, 10) + "'";

                // As for receipts, payments are tied to the master row's charge employee for
                // search type 2 or when an employee is picked.
                if (cmbSearchType.SelectedIndex == 2 || fbEmployees.GetCodeToInt() != 0)
                    strRtnCmd += " AND p.charge_code = " + rowview["charge_code2"].ToString();

                strRtnCmd += " AND p.dealidx IS NOT NULL";

                if (sCcode != string.Empty)
                    strRtnCmd += " AND c.code IN (" + sCcode + ")";

                if (this.fbCustomer.GetCodeToInt() != 0)
                    strRtnCmd += " AND c.code = " + fbCustomer.GetCodeToInt().ToString();
            }

            return strRtnCmd;
        }//function end

        /// <summary>
        /// Returns the SQL column that identifies the responsible employee. The result is spliced
        /// into queries that use the aliases c, d, m and pd, and every builder that calls it
        /// defines those aliases. Without a picked employee and outside search type 2 it is always
        /// m.data_creator. A cmbUserType index outside 0 to 3 leaves it empty.
        /// </summary>
        private string GetCmbUserTypeCode()
        {
            string strRtnCmd = string.Empty;

            if (this.fbEmployees.GetCodeToInt() != 0 || cmbSearchType.SelectedIndex == 2)
            {
                if (this.cmbUserType.SelectedIndex == 0)			// 영업담당
                {
                    strRtnCmd = "c.charge_code";
                }
                else if (this.cmbUserType.SelectedIndex == 1)		// 품목영업담당
                {
                    strRtnCmd = "d.charge_code";
                }
                else if (this.cmbUserType.SelectedIndex == 2)		// 입력자
                {
                    strRtnCmd = "m.data_creator";
                }
                else if (this.cmbUserType.SelectedIndex == 3)		// 출고담당
                {
                    strRtnCmd = "pd.sale_charge_code";
                }
            }
            else
            {
                strRtnCmd = "m.data_creator";
            }

            return strRtnCmd;
        }//function end

        private void cmbSearchType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Returns on the first selection, which has no removed items. The restore in
            // InitControls then neither toggles columns nor writes the value back.
            if (e.RemovedItems.Count == 0)
                return;
            // Customer columns are shown only for search type 0. The other groupings combine
            // several customers into one row.
            if(cmbSearchType.SelectedIndex != 0)
            {
                dataGrid2.Columns["ccode2"].Visible = false;
                dataGrid2.Columns["comp_alias2"].Visible = false;
                dataGrid2.Columns["comp_name2"].Visible = false;
            }
            else
            {
                dataGrid2.Columns["ccode2"].Visible = true;
                dataGrid2.Columns["comp_alias2"].Visible = true;
                dataGrid2.Columns["comp_name2"].Visible = true;
            }

            // The subtotal option applies only to search type 1, where RefreshSheet adds subtotal
            // rows.
            if (cmbSearchType.SelectedIndex != 1)
            {
                chkSubTotal.Visibility = Visibility.Collapsed;
            }
            else
            {
                chkSubTotal.Visibility = Visibility.Visible;
            }

            // The new choice is saved to the form config at once; it takes effect on the next
            // query.
            m_cfgForm.SetValue("통합보고서_조회구분", this.cmbSearchType.SelectedIndex.ToString());
        }//function end

        private void cmbUserType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips the initial restore, then saves which employee column later queries should
            // use.
            if (e.RemovedItems.Count == 0) return;

            m_cfgForm.SetValue("통합보고서_담당자구분", this.cmbUserType.SelectedIndex.ToString());
        }

        private void chkDealCust_Click(object sender, RoutedEventArgs e)
        {
            // Saved as the text form of the nullable bool, which InitControls reads back with
            // bool.Parse.
            m_cfgForm.SetValue("통합보고서_거래유무구분", chkDealCust.IsChecked.ToString());
        }

        private void chkSubTotal_Click(object sender, RoutedEventArgs e)
        {
            // Only saves the state; subtotal rows change on the next RefreshSheet.
            m_cfgForm.SetValue("통합보고서_소계보기", chkSubTotal.IsChecked.ToString());
        }
    }//class end
}//namespace end

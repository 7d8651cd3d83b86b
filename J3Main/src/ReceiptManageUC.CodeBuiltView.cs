/*
 * Builds the receipt-management screen in code and holds several of its handlers.
 * InitializeComponent creates every control, hooks its events, adds grid columns through NewColumn
 * and puts everything in backPanel, so it must run before any handler that reads those fields.
 * GetPointData builds DataTable.Select filter strings from the customer, the day, earlier nidx
 * keys and linked midx values, then sums the point columns of the matching rows into a TotalInfo.
 * The deal-number box runs the query through btnQuery and, with the right permission, confirms
 * shipment row by row. Errors collected in m_dtTable_Err are shown together by ShowErrDataTable.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
using J3Main.Properties;
using MjLib;
using MjWpfControls;

namespace J3Main {
    public partial class ReceiptManageUC : MdiChildCommon {
        /// <summary>
        /// Only this panel becomes Content, so a control that is not added to it is never shown.
        /// </summary>
        internal DockPanel backPanel;
        internal Button btnQuery;
        internal Button btnClose;
        internal Button btnPublish;
        internal Button btnPublishLabel;
        internal Button btnSaleOut;
        internal Button btnOutCancel;
        internal Button btnCancelPublish;
        internal Button btnSendEmail;
        internal Button btnSendEmail_log;
        internal Button btnExcel;
        internal Button btnPrintQualityControlReport;
        internal Button btnPrintSettings;
        internal Button btnPrintLabelSettings;
        internal Button btnBizMoashot_log;
        internal DockPanel OrderByDockPanel;
        internal MjComboBox cmbOrderBy1;
        internal MjComboBox cmbOrderBy2;
        internal MjComboBox cmbOrderBy;
        internal FindBox fbCustomers;
        internal DockPanel pnlFbProject;
        internal FindBox fbProject;
        internal ComboBoxEdit cmbCustomerCategory;
        internal ComboBoxEdit cmbCustomerCategory2;
        internal ComboBoxEdit cmbCustomerCategory3;
        internal MjComboBox CmbUserType;
        internal FindBox fbEmployees;
        internal DockPanel dpProduct;
        internal FindBox fbProduct;
        internal MjComboBox cmbStoreHouses;
        internal DockPanel dck_DealNum;
        /// <summary>
        /// Pressing Enter here runs the query and can confirm shipment for the whole deal.
        /// </summary>
        internal MjTextBox txtDealNum;
        internal RadioButton rdoPrnStand;
        internal RadioButton rdoPrnTake;
        internal MjDateTerm dtpDate;
        internal DockPanel dcpSearch;
        internal SearchManageBox searchManageBox;
        internal CheckBox chkPrnDeposit;
        internal CheckBox chkContainReturns;
        /// <summary>
        /// Its state chooses which filter GetPointData builds: a single day with a creation-time
        /// window, or a list of deal dates.
        /// </summary>
        internal CheckBox chkCustomerSearch;
        internal CheckBox chkShowProject;
        internal CheckBox chkCustEmail;
        internal CheckBox chkSameProdCollection;
        internal CheckBox chkSumCom;
        internal CheckBox chkReRefresh;
        internal Label lbGridSelectionCnt;
        /// <summary>
        /// Columns are added through NewColumn, so this grid must be created before any column
        /// field is assigned.
        /// </summary>
        internal MjDataGrid dataGrid1;
        internal GridColumn col_mkey;
        internal GridColumn col_comp_name;
        internal GridColumn col_comp_alias;
        internal GridColumn col_const_name;
        internal GridColumn col_dealnum;
        internal GridColumn col_midx;
        internal GridColumn col_dealdate;
        internal GridColumn col_cust_cate_name;
        internal GridColumn col_cust_cate2_name;
        internal GridColumn col_cust_cate3_name;
        internal GridColumn col_prod_code1;
        internal GridColumn col_prod_code2;
        internal GridColumn col_prod_bcode;
        internal GridColumn col_pname;
        internal GridColumn col_pnorm;
        internal GridColumn col_box_qty;
        internal GridColumn col_bowl_qty;
        internal GridColumn col_pce_qty;
        internal GridColumn col_unit_det;
        internal GridColumn col_qty;
        internal GridColumn col_price;
        internal GridColumn col_sup_amt;
        internal GridColumn col_vat;
        internal GridColumn col_dc;
        internal GridColumn col_tot_amt;
        internal GridColumn col_remarks;
        internal GridColumn col_cust_remarks;
        internal GridColumn col_print_recvbl_state;
        internal GridColumn col_prod_loadplace;
        internal GridColumn col_email_send_date;
        internal GridColumn col_maker_name;
        internal GridColumn col_cust_alias;
        internal GridColumn col_const_alias;
        internal GridColumn col_slip_bigo;
        internal GridColumn col_gcode;
        internal GridColumn col_sort_receipt;
        internal GridColumn prod_cate_name2;
        internal GridColumn prod_cate_name3;
        internal GridColumn col_data_created_d;
        internal GridColumn col_data_creator_d;
        /// <summary>
        /// Attached as the EditSettings of col_data_creator_d. The same pattern is used for the
        /// updater, slip-type and receipt-publisher columns.
        /// </summary>
        internal ComboBoxEditSettings cmbColDataCreator;
        internal GridColumn col_data_updated_d;
        internal GridColumn col_data_updater_d;
        internal ComboBoxEditSettings cmbColDataUpdater;
        internal GridColumn col_cust_email;
        internal GridColumn col_prod_cate_code;
        internal GridColumn col_storehouses_name;
        internal GridColumn col_prod_cate_code2;
        internal GridColumn col_saleoutresult;
        internal GridColumn col_serial;
        internal GridColumn col_cust_code2;
        internal GridColumn col_preprice;
        internal GridColumn col_pricecomp;
        internal GridColumn col_animal_no;
        internal GridColumn col_renlevik_grade;
        internal GridColumn col_print_cnt;
        internal GridColumn col_slip_type;
        internal ComboBoxEditSettings cmbColSlipType;
        internal GridColumn col_receipt_date;
        internal GridColumn col_user_define1;
        internal GridColumn col_user_define2;
        internal GridColumn col_user_define3;
        internal GridColumn col_user_define4;
        internal GridColumn col_user_define5;
        internal GridColumn col_user_define6;
        internal GridColumn col_user_define7;
        internal GridColumn col_user_define8;
        internal GridColumn col_user_define9;
        internal GridColumn col_user_define10;
        internal GridColumn col_faxyn;
        internal GridColumn col_receipt_publisher;
        internal ComboBoxEditSettings cmbColReceiptPublisher;
        /// <summary>
        /// Assigned as dataGrid1.View, so the selection, double-click and column-chooser events
        /// come from this view.
        /// </summary>
        internal TableView dataview;

        /// <summary>
        /// Totals the loyalty points earned and used for one receipt and stores them in _totalInfo,
        /// together with the customer's current balance. SavePoint and UsePoint are assigned only
        /// when at least one row matches, so with no match they keep whatever values _totalInfo
        /// already held.
        /// </summary>
        private void GetPointData(DataTable _mainTable, DataTable _saleTable, TotalInfo _totalInfo, int _ccode,
            string _dealdate, int _midx, ref List<int> _prevNidxKeyList, DateTime _data_created, bool _bProject = false,
            int _gcode = 0, string _midxs = "", string _dealdates = "") {
            // Joins the earlier nidx keys into a list for the NOT IN clause, so rows already
            // counted on an earlier receipt are left out. Keys 3, 7 and 9 become "3, 7, 9" once
            // the trailing ", " is cut off.
            var strNidxKeyList = string.Empty;
            // _prevNidxKeyList is passed by ref but is only read here, so the caller's list is
            // left unchanged.
            if (_prevNidxKeyList.Count > 0) {
                for (var i = 0; i < _prevNidxKeyList.Count; i++) strNidxKeyList += _prevNidxKeyList[i] + ", ";
            }

            if (strNidxKeyList != "") strNidxKeyList = strNidxKeyList.Substring(0, strNidxKeyList.Length - 2);

            DataRow dataRow = null;
            // Looks for a later sale (higher midx) to the same customer on the same day. Its
            // creation time becomes the upper end of this receipt's time window.
            var selDataFilter = $"midx > {_midx} AND ccode = {_ccode} AND dealdate = '{Convert.ToDateTime(_dealdate).ToString("yyyy-MM-dd")}'";

            // In project mode the later sale must also share this gcode, so a sale in another
            // project does not close the time window.
            if (_bProject) selDataFilter += $" AND gcode = {_gcode}";

            var selSaleData = _saleTable.Select(selDataFilter);
            // Only the first match is used, so the bound depends on the row order of _saleTable.
            if (selSaleData.Length > 0) dataRow = selSaleData[0];

            var strDataFilter = string.Empty;

            // IsChecked == false holds only when the box is explicitly unchecked. A null state
            // takes the customer-search branch.
            if (chkCustomerSearch.IsChecked == false) {
                if (m_receiptOptions.IsPrintReceiveToday == false) {
                    // The parenthesis opened here stays open through the nidx and dealnum_recv
                    // terms and is closed just before the dealidx alternatives.
                    strDataFilter += $"(dealdate = '{Convert.ToDateTime(_dealdate):yyyy-MM-dd}' " +
                                     $"AND dealidx2 = 0 " +
                                     $"AND ccode = {_ccode}";
                    if (dataRow != null) {
                        // Points are limited to rows created between this receipt and the next
                        // sale, so two receipts on one day don't share the same points. If that
                        // next row belongs to another customer, only the lower bound is applied.
                        if (Convert.ToInt32(dataRow["ccode"]) == _ccode)
                            strDataFilter +=
                                $" AND data_created >= '{_data_created:yyyy-MM-dd HH:mm:ss}'" +
                                $" AND data_created <= '{Convert.ToDateTime(dataRow["data_created"]):yyyy-MM-dd HH:mm:ss}'";
                        else
                            strDataFilter +=
                                $" AND data_created >= '{_data_created:yyyy-MM-dd HH:mm:ss}'";
                    }
                    else {
                        // With no later sale the window has no upper end: every row for this
                        // customer and day created at or after _data_created is counted.
                        strDataFilter +=
                            $" AND data_created >= '{_data_created:yyyy-MM-dd HH:mm:ss}'";
                    }
                }
                else {
                    // When receipts are printed as received today, the time window and the
                    // dealidx2 = 0 condition are dropped, so every row for that customer and day
                    // is counted.
                    strDataFilter +=
                        $"(dealdate = '{Convert.ToDateTime(_dealdate):yyyy-MM-dd}' " +
                        $"AND ccode = {_ccode}";
                }

                if (strNidxKeyList != "") strDataFilter += $" AND nidx NOT IN ({strNidxKeyList})";

                // Rows with a non-null dealnum_recv are excluded from the date branch, but they
                // can still match through dealidx or dealidx2.
                strDataFilter += " AND dealnum_recv is null";
                // The dealidx and dealidx2 terms sit outside the parentheses. Rows linked to any
                // of _midxs are counted whatever their date, customer or nidx.
                strDataFilter += $") OR dealidx in ({_midxs}) OR dealidx2 in ({_midxs})";
            }
            else {
                // _dealdates passes through FormatDateListForFilter, which trims each
                // comma-separated item and quotes only the items not already quoted, so a, 'b'
                // becomes 'a','b' for the IN list.
                if (m_receiptOptions.IsPrintReceiveToday == false) {
                    // In customer search the receipt spans several deal dates, so the date test
                    // takes a list. Only the lower creation bound applies here.
                    strDataFilter += $"(dealdate in ({FormatDateListForFilter(_dealdates)}) " +
                                     $"AND dealidx2 = 0 " +
                                     $"AND ccode = {_ccode}";
                    strDataFilter +=
                        $" AND data_created >= '{_data_created:yyyy-MM-dd HH:mm:ss}'";
                }
                else {
                    strDataFilter +=
                        $"(dealdate in ({FormatDateListForFilter(_dealdates)}) " +
                        $"AND ccode = {_ccode}";
                }

                if (strNidxKeyList != "") strDataFilter += $" AND nidx NOT IN ({strNidxKeyList})";

                strDataFilter += " AND dealnum_recv is null";
                strDataFilter += $") OR dealidx in ({_midxs}) OR dealidx2 in ({_midxs})";
            }

            // Wrapping the whole filter puts the gcode test over the dealidx and dealidx2
            // alternatives too. A row whose dealidx is in _midxs but which has another gcode would
            // match the bare OR, and this wrap removes it.
            if (_bProject) strDataFilter = $"({strDataFilter}) AND gcode = {_gcode}";

            // A null _mainTable or an empty match leaves tableCopy null and skips the totals.
            var selectRows = _mainTable?.Select(strDataFilter);
            DataTable tableCopy = null;
            // The null-conditional gives null for a null array, and null > 0 is false.
            // CopyToDataTable, which throws on an empty sequence, is therefore reached only with
            // at least one row.
            if (selectRows?.Length > 0) tableCopy = selectRows.CopyToDataTable();

            var sumOfSavePoint = 0d;
            var sumOfUsePoint = 0d;
            if (tableCopy != null) {
                foreach (DataRow r in tableCopy.Rows) {
                    // Each matching row needs numeric savepoint and usepoint values. For example,
                    // rows with savepoint 100 and 50 and usepoint 0 and 30 give SavePoint 150 and
                    // UsePoint 30.
                    sumOfSavePoint += Convert.ToDouble(r["savepoint"]);
                    sumOfUsePoint += Convert.ToDouble(r["usepoint"]);
                }

                _totalInfo.SavePoint = sumOfSavePoint;
                _totalInfo.UsePoint = sumOfUsePoint;
                tableCopy.Dispose();
                tableCopy = null;
            }

            // The current balance is refreshed on every call, even when no rows matched.
            _totalInfo.CurPont = CustomersTable.GetCurnPoint(_ccode);
        }

        //리스트 항목을 1,'2','5',... 을 '1','2','5' ... 형태로 문자 양식으로 변환
        private string FormatDateListForFilter(string _dates)
        {
            // Empty or blank input returns "", and the filter then receives an empty IN list.
            if (string.IsNullOrWhiteSpace(_dates))
            {
                return "";
            }

            // 각 항목을 분리하고 필요한 경우 작은 따옴표로 감싸기
            var formatted = _dates.Split(',')
                .Select(d => d.Trim())
                .Select(d => d.StartsWith("'") && d.EndsWith("'") ? d : "'" + d + "'");

            // 포맷된 날짜 문자열을 다시 쉼표로 합치기
            return string.Join(",", formatted);
        }

        /// <summary>
        /// Pressing Enter with a deal number runs the query. With the sale-out confirmation right,
        /// it then confirms shipment of every row that was found.
        /// </summary>
        private void txtDealNum_KeyDown(object sender, KeyEventArgs e) {
            // Only Return is acted on. Other keys are left unhandled for the text box.
            if (e.Key == Key.Return) {
                // An empty box shows a prompt and returns without querying, and e.Handled stays
                // false.
                if (txtDealNum.Text == "") {
                    MessageBox.Show("거래번호를 입력하여 주십시오.", "확인");
                    txtDealNum.Focus();
                    return;
                }

                // The query must finish before m_dtTable is checked, because the checks below read
                // its result.
                ControlsUtil.PerformClick(btnQuery);
                // From here on, every path leaves Enter marked handled, whatever the query found.
                e.Handled = true;
                // Nothing was found for this number, so the box is cleared for the next scan.
                if (m_dtTable == null) {
                    txtDealNum.Text = "";
                    txtDealNum.Focus();
                    return;
                }

                // An empty result is treated the same as no result: the box is cleared and keeps
                // focus for the next entry.
                if (m_dtTable.Rows.Count == 0) {
                    txtDealNum.Text = "";
                    txtDealNum.Focus();
                    return;
                }

                // Without this right the method ends after the query, and the number stays in the
                // box.
                if (GVar.Auth.IsSaleOutFix) {
                    // Selects every row so that the whole deal is checked and confirmed, not only
                    // the rows the user picked.
                    dataGrid1.SelectAll();
                    var fixComplit = new List<KeyValuePair<int, int>>();
                    var fixUncomplit = new List<KeyValuePair<int, int>>();
                    // Each row is keyed by (midx, seq). The two saleoutresult tests below are
                    // exact opposites, so every row with a nonzero midx lands in exactly one list.
                    foreach (DataRowView r in dataGrid1.SelectedItems) {
                        // Rows with midx 0 are skipped entirely.
                        if (GMod.ConvertToInt(r.Row["midx"].ToString()) != 0) {
                            if (r.Row["saleoutresult"].ToString() != "")
                                fixComplit.Add(
                                    new KeyValuePair<int, int>(GMod.ConvertToInt(r.Row["midx"].ToString()),
                                        GMod.ConvertToInt(r.Row["seq"].ToString())));
                            if (r.Row["saleoutresult"].ToString() == "")
                                fixUncomplit.Add(
                                    new KeyValuePair<int, int>(GMod.ConvertToInt(r.Row["midx"].ToString()),
                                        GMod.ConvertToInt(r.Row["seq"].ToString())));
                        }
                    }

                    // If even one row is already confirmed, nothing in the deal is confirmed.
                    if (fixComplit.Count > 0) {
                        // Clears the selection that SelectAll forced before the method returns.
                        dataGrid1.UnselectAll();
                        MessageBox.Show("해당자료는 출고확정된 내역입니다.", Properties.Resources.Str01055);
                        txtDealNum.Text = "";
                        txtDealNum.Focus();
                        return;
                    }

                    if (fixUncomplit.Count > 0) {
                        var nOkCnt = 0;
                        var nMidx = -1;
                        Cursor = Cursors.Wait;
                        var dd = new MjWpfForms.ProgressDialog();
                        // The progress maximum is the number of unconfirmed rows, and Increase is
                        // called once per successful row.
                        dd.Show(Owner, "거래명세표 출고확정중...", fixUncomplit.Count);
                        foreach (var sMidx in fixUncomplit) {
                            // Stops at the first failure. Rows confirmed before it stay confirmed
                            // and are still refreshed below.
                            if (!SaleOutSaveDel(sMidx.Key, sMidx.Value, 0)) {
                                MsgBox.ShowError("출고확정시 오류가 발생하였습니다.", "");
                                break;
                            }

                            // Holds the midx of the last row that succeeded. It is used for the
                            // trade refresh.
                            nMidx = sMidx.Key;
                            nOkCnt++;

                            dd.Increase();
                        }

                        // Reached both after a full pass and after a break, so the progress dialog
                        // and the wait cursor never outlast the loop.
                        dd.Close();
                        Cursor = Cursors.Arrow;
                        // Other screens are notified and the grid reloaded only when at least one
                        // row was confirmed.
                        if (nOkCnt > 0) {
                            SendDataChangedMsg("SaleManageUC");
                            // tradeDataRefresh is called once, with the last confirmed midx, not
                            // once per row.
                            if (nMidx != -1) tradeDataRefresh(nMidx);

                            DataQuery();
                            // When the very first row fails, nOkCnt is 0, so the box keeps the
                            // number and the grid is not reloaded.
                            txtDealNum.Text = "";
                            txtDealNum.Focus();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds one row to the error table that ShowErrDataTable displays. m_dtTable_Err must
        /// already have midx and msg columns.
        /// </summary>
        private void SetErrDataTable(string _sMidx, string _sMsg) {
            var r = m_dtTable_Err.NewRow();
            r["midx"] = _sMidx;
            r["msg"] = _sMsg;
            // Rows accumulate across calls, and nothing here clears m_dtTable_Err.
            m_dtTable_Err.Rows.Add(r);
        }

        /// <summary>
        /// Opens the error dialog modally over this screen's Owner and returns only when the dialog
        /// is closed.
        /// </summary>
        private void ShowErrDataTable(string _sMsg) {
            // Passes the shared error table itself, so rows added later also show in this dialog.
            var parent = new SLinkerErrDialog(15) {
                m_dtTable = m_dtTable_Err,
                m_TotalMsg = _sMsg,
                Owner = Owner
            };
            parent.ShowDialog();
        }
        
        private void btnBizMoashot_log_Click(object sender, RoutedEventArgs e)
        {
            // When the log dialog is confirmed, the chosen midx is stored before the query runs,
            // so the query reopens that receipt.
            var parent = new BizMoashotLOG(1, m_bizMode);
            parent.Owner = Owner;
            var result = parent.ShowDialog();
            // A cancelled or closed dialog (false or null) leaves m_sMidx_Total and the grid as
            // they were.
            if (result != true) return;
            m_sMidx_Total = parent.m_iMidx.ToString();
            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Creates the controls, wires their events, and adds them to backPanel in display order.
        /// </summary>
        public void InitializeComponent() {
            backPanel = new DockPanel();
            Loaded += MdiChildCommon_Loaded;
            ContentRendered += MdiChildCommon_ContentRendered;
            Closing += MdiChildCommon_Closing;
            PreviewKeyDown += MdiChildCommon_PreviewKeyDown;

            btnQuery = new Button();
            btnQuery.Click += btnQuery_Click;
            btnClose = new Button();
            btnClose.Click += btnClose_Click;
            btnPublish = new Button();
            btnPublish.Click += btnPublish_Click;
            btnPublishLabel = new Button();
            btnPublishLabel.Click += btnPublishLabel_Click;
            btnSaleOut = new Button();
            btnSaleOut.Click += btnSaleOut_Click;
            btnOutCancel = new Button();
            btnOutCancel.Click += btnOutCancel_Click;
            btnCancelPublish = new Button();
            btnCancelPublish.Click += btnCancelPublish_Click;
            btnSendEmail = new Button();
            btnSendEmail.Click += btnSendEmail_Click;
            btnSendEmail_log = new Button();
            btnSendEmail_log.Click += btnSendEmail_log_Click;
            btnExcel = new Button();
            btnExcel.Click += btnExcel_Click;
            btnPrintQualityControlReport = new Button();
            btnPrintQualityControlReport.Click += btnPrintQualityControlReport_Click;
            btnPrintSettings = new Button();
            btnPrintSettings.Click += btnPrintSettings_Click;
            btnPrintLabelSettings = new Button();
            btnPrintLabelSettings.Click += btnPrintLabelSettings_Click;
            btnBizMoashot_log = new Button();
            btnBizMoashot_log.Click += btnBizMoashot_log_Click;

            OrderByDockPanel = new DockPanel();
            cmbOrderBy1 = new MjComboBox();
            cmbOrderBy1.SelectionChanged += cmbOrderBy1_SelectionChanged;
            cmbOrderBy2 = new MjComboBox();
            cmbOrderBy2.SelectionChanged += cmbOrderBy2_SelectionChanged;
            cmbOrderBy = new MjComboBox();
            cmbOrderBy.SelectionChanged += cmbOrderBy_SelectionChanged;
            OrderByDockPanel.Children.Add(cmbOrderBy1);
            OrderByDockPanel.Children.Add(cmbOrderBy2);
            OrderByDockPanel.Children.Add(cmbOrderBy);

            fbCustomers = new FindBox { FindTypes = FindBox.FindBoxFindType.Customers };
            fbCustomers.AfterFind += fbCustomers_AfterFind;
            pnlFbProject = new DockPanel();
            fbProject = new FindBox { FindTypes = FindBox.FindBoxFindType.Project };
            pnlFbProject.Children.Add(fbProject);
            cmbCustomerCategory = new ComboBoxEdit();
            cmbCustomerCategory2 = new ComboBoxEdit();
            cmbCustomerCategory3 = new ComboBoxEdit();
            CmbUserType = new MjComboBox();
            CmbUserType.SelectionChanged += CmbUserType_SelectionChanged;
            fbEmployees = new FindBox { FindTypes = FindBox.FindBoxFindType.Employees };
            fbEmployees.AfterFind += fbEmployees_AfterFind;
            dpProduct = new DockPanel();
            fbProduct = new FindBox { FindTypes = FindBox.FindBoxFindType.Product };
            fbProduct.GotFocus += fbProduct_GotFocus;
            fbProduct.AfterFind += fbProduct_AfterFind;
            dpProduct.Children.Add(fbProduct);
            cmbStoreHouses = new MjComboBox();
            cmbStoreHouses.SelectionChanged += cmbStoreHouses_SelectionChanged;
            dck_DealNum = new DockPanel();
            txtDealNum = new MjTextBox();
            txtDealNum.KeyDown += txtDealNum_KeyDown;
            dck_DealNum.Children.Add(txtDealNum);
            rdoPrnStand = new RadioButton();
            rdoPrnStand.Click += rdoPrnStand_Click;
            rdoPrnTake = new RadioButton();
            rdoPrnTake.Click += rdoPrnTake_Click;
            dtpDate = new MjDateTerm();
            dcpSearch = new DockPanel();
            searchManageBox = new SearchManageBox();
            searchManageBox.Query += searchManageBox_Query;
            dcpSearch.Children.Add(searchManageBox);

            chkPrnDeposit = new CheckBox();
            chkPrnDeposit.Click += chkPrnDeposit_Click;
            chkContainReturns = new CheckBox();
            chkContainReturns.Click += chkContainReturns_Click;
            chkCustomerSearch = new CheckBox();
            chkCustomerSearch.Click += chkCustomerSearch_Click;
            chkShowProject = new CheckBox();
            chkShowProject.Click += chkShowProject_Click;
            chkCustEmail = new CheckBox();
            chkCustEmail.Click += chkCustEmail_Click;
            chkSameProdCollection = new CheckBox();
            chkSameProdCollection.Click += chkSameProdCollection_Click;
            chkSumCom = new CheckBox();
            chkSumCom.Click += chkSumCom_Click;
            chkReRefresh = new CheckBox();
            chkReRefresh.Click += chkReRefresh_Click;
            lbGridSelectionCnt = new Label();

            dataGrid1 = new MjDataGrid();
            dataGrid1.CustomSummary += dataGrid1_CustomSummary;
            dataGrid1.SelectionChanged += dataGrid1_SelectionChanged;

            col_mkey = NewColumn("mkey");
            col_comp_name = NewColumn("comp_name");
            col_comp_alias = NewColumn("comp_alias");
            col_const_name = NewColumn("const_name");
            col_dealnum = NewColumn("dealnum");
            col_midx = NewColumn("midx");
            col_dealdate = NewColumn("dealdate");
            col_cust_cate_name = NewColumn("cust_cate_name");
            col_cust_cate2_name = NewColumn("cust_cate2_name");
            col_cust_cate3_name = NewColumn("cust_cate3_name");
            col_prod_code1 = NewColumn("prod_code1");
            col_prod_code2 = NewColumn("prod_code2");
            col_prod_bcode = NewColumn("prod_bcode");
            col_pname = NewColumn("pname");
            col_pnorm = NewColumn("pnorm");
            col_box_qty = NewColumn("box_qty");
            col_bowl_qty = NewColumn("bowl_qty");
            col_pce_qty = NewColumn("pce_qty");
            col_unit_det = NewColumn("unit_det");
            col_qty = NewColumn("qty");
            col_price = NewColumn("price");
            col_sup_amt = NewColumn("sup_amt");
            col_vat = NewColumn("vat");
            col_dc = NewColumn("dc");
            col_tot_amt = NewColumn("tot_amt");
            col_remarks = NewColumn("remarks");
            col_cust_remarks = NewColumn("cust_remarks");
            col_print_recvbl_state = NewColumn("print_recvbl_state");
            col_prod_loadplace = NewColumn("prod_loadplace");
            col_email_send_date = NewColumn("email_send_date");
            col_maker_name = NewColumn("maker_name");
            col_cust_alias = NewColumn("cust_alias");
            col_const_alias = NewColumn("const_alias");
            col_slip_bigo = NewColumn("slip_bigo");
            col_gcode = NewColumn("gcode");
            col_sort_receipt = NewColumn("sort_receipt");
            prod_cate_name2 = NewColumn("prod_cate_name2");
            prod_cate_name3 = NewColumn("prod_cate_name3");
            col_data_created_d = NewColumn("data_created_d");
            col_data_creator_d = NewColumn("data_creator_d");
            cmbColDataCreator = new ComboBoxEditSettings();
            col_data_creator_d.EditSettings = cmbColDataCreator;
            col_data_updated_d = NewColumn("data_updated_d");
            col_data_updater_d = NewColumn("data_updater_d");
            cmbColDataUpdater = new ComboBoxEditSettings();
            col_data_updater_d.EditSettings = cmbColDataUpdater;
            col_cust_email = NewColumn("cust_email");
            col_prod_cate_code = NewColumn("prod_cate_code");
            col_storehouses_name = NewColumn("storehouses_name");
            col_prod_cate_code2 = NewColumn("prod_cate_code2");
            col_saleoutresult = NewColumn("saleoutresult");
            col_serial = NewColumn("serial");
            col_cust_code2 = NewColumn("cust_code2");
            col_preprice = NewColumn("preprice");
            col_pricecomp = NewColumn("pricecomp");
            col_animal_no = NewColumn("animal_no");
            col_renlevik_grade = NewColumn("renlevik_grade");
            col_print_cnt = NewColumn("print_cnt");
            col_slip_type = NewColumn("slip_type");
            cmbColSlipType = new ComboBoxEditSettings();
            col_slip_type.EditSettings = cmbColSlipType;
            col_receipt_date = NewColumn("receipt_date");
            col_user_define1 = NewColumn("user_define1");
            col_user_define2 = NewColumn("user_define2");
            col_user_define3 = NewColumn("user_define3");
            col_user_define4 = NewColumn("user_define4");
            col_user_define5 = NewColumn("user_define5");
            col_user_define6 = NewColumn("user_define6");
            col_user_define7 = NewColumn("user_define7");
            col_user_define8 = NewColumn("user_define8");
            col_user_define9 = NewColumn("user_define9");
            col_user_define10 = NewColumn("user_define10");
            col_faxyn = NewColumn("faxyn");
            col_receipt_publisher = NewColumn("receipt_publisher");
            cmbColReceiptPublisher = new ComboBoxEditSettings();
            col_receipt_publisher.EditSettings = cmbColReceiptPublisher;

            dataview = new TableView();
            dataview.SelectionChanged += dataview_SelectionChanged;
            dataview.RowDoubleClick += dataview_RowDoubleClick;
            dataview.HiddenColumnChooser += dataview_HiddenColumnChooser;
            dataGrid1.View = dataview;

            backPanel.Children.Add(btnQuery);
            backPanel.Children.Add(btnClose);
            backPanel.Children.Add(btnPublish);
            backPanel.Children.Add(btnPublishLabel);
            backPanel.Children.Add(btnSaleOut);
            backPanel.Children.Add(btnOutCancel);
            backPanel.Children.Add(btnCancelPublish);
            backPanel.Children.Add(btnSendEmail);
            backPanel.Children.Add(btnSendEmail_log);
            backPanel.Children.Add(btnExcel);
            backPanel.Children.Add(btnPrintQualityControlReport);
            backPanel.Children.Add(btnPrintSettings);
            backPanel.Children.Add(btnPrintLabelSettings);
            backPanel.Children.Add(btnBizMoashot_log);
            backPanel.Children.Add(OrderByDockPanel);
            backPanel.Children.Add(fbCustomers);
            backPanel.Children.Add(pnlFbProject);
            backPanel.Children.Add(cmbCustomerCategory);
            backPanel.Children.Add(cmbCustomerCategory2);
            backPanel.Children.Add(cmbCustomerCategory3);
            backPanel.Children.Add(CmbUserType);
            backPanel.Children.Add(fbEmployees);
            backPanel.Children.Add(dpProduct);
            backPanel.Children.Add(cmbStoreHouses);
            backPanel.Children.Add(dck_DealNum);
            backPanel.Children.Add(rdoPrnStand);
            backPanel.Children.Add(rdoPrnTake);
            backPanel.Children.Add(dtpDate);
            backPanel.Children.Add(dcpSearch);
            backPanel.Children.Add(chkPrnDeposit);
            backPanel.Children.Add(chkContainReturns);
            backPanel.Children.Add(chkCustomerSearch);
            backPanel.Children.Add(chkShowProject);
            backPanel.Children.Add(chkCustEmail);
            backPanel.Children.Add(chkSameProdCollection);
            backPanel.Children.Add(chkSumCom);
            backPanel.Children.Add(chkReRefresh);
            backPanel.Children.Add(lbGridSelectionCnt);
            backPanel.Children.Add(dataGrid1);

            Content = backPanel;
        }

        /// <summary>
        /// Creates a column bound to the given field and adds it to dataGrid1 straight away. The
        /// grid's column order therefore follows the call order.
        /// </summary>
        private GridColumn NewColumn(string _fieldName) {
            var column = new GridColumn { FieldName = _fieldName };
            // Needs dataGrid1 to exist already; InitializeComponent creates it before the first
            // call. Since columns are added in call order, col_mkey becomes the first column.
            dataGrid1.Columns.Add(column);
            return column;
        }

        /// <summary>
        /// Holds Midx and NidxRecv as untyped object values, with no logic of its own.
        /// </summary>
        private class RowKey {
            public object Midx { get; set; }
            public object NidxRecv { get; set; }
        }
    }
}

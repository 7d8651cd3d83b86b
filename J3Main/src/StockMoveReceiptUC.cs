/*
 * Lists stock movements between offices and storehouses, lets the user give selected movements a
 * delivery number (dealnum), print or email delivery documents for them, and clear those numbers
 * again. Two modes, set by the radio buttons, share one grid. The standard mode queries rows with
 * an empty dealnum in a date range, and the take mode queries rows whose dealnum prefix falls in
 * that range. GetSelectSql and DataQuery load rows into m_dtTable, and the buttons and function
 * keys open ReceiptOptionWindow, whose result ReceiptOptionResult routes to printing, emailing,
 * publishing or cancelling. Printing and emailing group the selection by six key columns through
 * GetPrintData, and a confirmed print or email in standard mode then publishes those rows.
 */
namespace J3Main
{
    using DevExpress.Data;
    using DevExpress.Xpf.Docking;
    using DevExpress.Xpf.Docking.Base;
    using DevExpress.Xpf.Grid;
    using J3Main.BaseClasses;
    using J3Main.DbObject;
    using J3Main.Modules;
    using J3Main.Properties;
    using J3Main.UserControls;
    using MjLib;
    using MjWpfControls;
    using MjWpfForms;
    using MjWpfForms.Email;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Printing;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Controls.Primitives;
    using static J3Main.BaseClasses.ReceiptPrint;

    public partial class StockMoveReceiptUC : MdiChildCommon
    {
        /// <summary>
        /// Rows of the last query and the grid's ItemsSource. It is null until the first query,
        /// which is how Publish, cancel and email tell that nothing has been queried yet; each new
        /// query disposes the previous table.
        /// </summary>
        private DataTable m_dtTable;
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout config, keyed by the form config's ID, so the form config must load first.
        /// </summary>
        private IConfigManager m_cfgGrid;
        /// <summary>
        /// When not empty, InitControlsDetail parses it into both ends of the date range.
        /// </summary>
        private string m_tradeDate;
        private string m_dealnum;
        /// <summary>
        /// True starts the form in take mode instead of standard mode.
        /// </summary>
        private bool m_isPrint;
        /// <summary>
        /// False makes the first non-empty query select every row and open the publish flow once;
        /// DataQuery then sets it to true so later queries don't repeat that.
        /// </summary>
        private bool m_isCreated;
        /// <summary>
        /// Table name placed into every SELECT, UPDATE and dealnum max lookup in this class.
        /// </summary>
        private string m_table1M;
        /// <summary>
        /// Preselected office and storehouse codes; ContentRendered applies them only when the
        /// out-office code is not empty.
        /// </summary>
        private string m_iOCODE_o;
        private string m_iOCODE_i;
        private string m_iSCODE_o;
        private string m_iSCODE_i;
        /// <summary>
        /// Options for the current print or email, created anew by ReceiptPrint and sendEmail.
        /// GetPrintData, GetProductInfo, GetMergeProductList and CalPrintProductCount all read it,
        /// so it must be assigned before GetPrintData runs.
        /// </summary>
        private ReceiptOptionWindow m_receiptOptions;
        /// <summary>
        /// Custom receipt rows, loaded only when the paper type matches none of the built-in cases
        /// in ReceiptPrint.
        /// </summary>
        private DataTable m_dtReceiptType;
        /// <summary>
        /// Used here only to write a log entry for each row whose dealnum is set or cleared.
        /// </summary>
        private StockMoveTable m_dtMst;

        /// <summary>
        /// Stores the launch parameters; every argument has a default, so the form can also open
        /// with no preselection in standard mode. Controls are filled later, in InitControls on
        /// Loaded.
        /// </summary>
        public StockMoveReceiptUC(string _tradeDate = "", string _iOCODE_o = "", string _iOCODE_i = "", string _iSCODE_o = "", string _iSCODE_i = "", string _dealnum = "", bool _isPrint = false, bool _isCreated = true)
        {
            this.InitializeComponent();
            base.Title = Properties.Resources.Str05432;
            this.m_cfgForm = GMod.GetUserConfig(base.GetType().Name, 1);
            this.m_cfgGrid = GMod.GetUserGridConfig(this.m_cfgForm.GetID());
            this.m_table1M = "stock_move";
            this.m_iOCODE_o = _iOCODE_o;
            this.m_iOCODE_i = _iOCODE_i;
            this.m_iSCODE_o = _iSCODE_o;
            this.m_iSCODE_i = _iSCODE_i;
            this.m_tradeDate = _tradeDate;
            this.m_dealnum = _dealnum;
            this.m_isPrint = _isPrint;
            this.m_isCreated = _isCreated;
            this.m_dtMst = new StockMoveTable(GVar.Db);
        }

        /// <summary>
        /// 납품서 발행 관련 리스트
        /// </summary>
        public class KeyList
        {
            /// <summary>
            /// Filled from selected rows: sKeyList1 holds dealnum, sKeyList2 dealdate, and
            /// iKeyList1 to iKeyList4 hold ocode_o, ocode_i, scode_o and scode_i, so one instance
            /// identifies one delivery document.
            /// </summary>
            public string sKeyList1 { get; set; }
            public string sKeyList2 { get; set; }
            public int iKeyList1 { get; set; }
            public int iKeyList2 { get; set; }
            public int iKeyList3 { get; set; }
            public int iKeyList4 { get; set; }      
        }
        
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // A failed common load closes the form before it is used.
            if (!this.InitControls())
            {
                base.Close();
            }
        }

        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // Permission is checked once the content has rendered; without view rights the form
            // closes.
            if (!GVar.Auth.CheckAuth(base.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true))
            {
                base.Close();
            }
            else
            {
                // Office values are set before storehouse values because a changed office refills
                // its storehouse combo through the SelectionChanged handlers, which would drop a
                // storehouse chosen earlier. The query then runs with the preselected filters.
                if (!string.IsNullOrEmpty(this.m_iOCODE_o))
                {
                    this.cmbOffice_out.SelectedValue = this.m_iOCODE_o;
                    this.cmbOffice_in.SelectedValue = this.m_iOCODE_i;
                    this.cmbStoreHouses_out.SelectedValue = this.m_iSCODE_o;
                    this.cmbStoreHouses_in.SelectedValue = this.m_iSCODE_i;
                    ControlsUtil.PerformClick(this.btnQuery);
                }
                this.dtpDate.Focus();
            }
        }

        /// <summary>
        /// Saves form settings and the grid layout each time the form closes.
        /// </summary>
        private void MdiChildCommon_Closing(object sender, ItemCancelEventArgs e)
        {
            this.ClosingCommon(this.m_cfgForm);
            this.dataGrid1.MjSaveLayout();
        }

        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Each key presses its button only when no modifier is held, so it runs the same
            // handler as a mouse click: Escape closes, F7 publishes, F4 cancels, F8 exports, F9
            // opens print settings and F5 queries.
            switch (e.Key)
            {
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnClose);
                        e.Handled = true;
                    }
                    return;

                case Key.F7:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                    {
                        return;
                    }
                    ControlsUtil.PerformClick(this.btnPublish);
                    e.Handled = true;
                    return;

                case Key.F4:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnCancelPublish);
                        e.Handled = true;
                    }
                    return;

                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnExcel);
                        e.Handled = true;
                    }
                    return;

                case Key.F9:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnPrintSettings);
                        e.Handled = true;
                    }
                    return;

                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnQuery);
                        e.Handled = true;
                    }
                    return;
            }
        }

        /// <summary>
        /// Requires a query, a selection and at least one print queue, in that order, and then
        /// shows the option dialog in publish mode and passes its result to ReceiptOptionResult.
        /// The receipt name in the messages follows the current mode.
        /// </summary>
        private void Publish()
        {
            string receiptName = (this.rdoPrnStand.IsChecked == true) ? Properties.Resources.Str01930 : Properties.Resources.Str01932;
            if (this.m_dtTable == null)
            {
                MsgBox.ShowInformation(string.Format(Properties.Resources.Str05322, receiptName), "");
            }
            else if (this.dataGrid1.SelectedItems.Count == 0)
            {
                MsgBox.ShowInformation(string.Format(Properties.Resources.Str05326, receiptName), "");
            }
            else if (new PrintServer().GetPrintQueues().Count<PrintQueue>() == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04062, "");
            }
            else
            {
                bool takeInVisible = this.rdoPrnTake.IsChecked == true;
                ReceiptOptionWindow window = new ReceiptOptionWindow(ReceiptManageUC.Mode.PUBLISH, takeInVisible, true, -1);
                window.Owner = base.Owner;
                if (window.ShowDialog() == true)
                {
                    this.ReceiptOptionResult(window.m_Result);
                }
            }
        }

        private void btnPublish_Click(object sender, RoutedEventArgs e)
        {
            Publish();
        }

        private void btnCancelPublish_Click(object sender, RoutedEventArgs e)
        {
            // Needs delete rights. The button is only visible and enabled in take mode, where the
            // rows already carry a dealnum.
            if (GVar.Auth.CheckAuth(base.GetType().Name, AuthorityType.DEL, false, true, true))
            {
                if (this.m_dtTable == null)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str05323, "");
                }
                else if (this.dataGrid1.SelectedItems.Count == 0)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str05325, "");
                }
                else
                {
                    this.ReceiptPublishCancel();
                }
            }
        }

        private void btnSendEmail_Click(object sender, RoutedEventArgs e)
        {
            // Opens the option dialog in email mode; an EMAIL_SEND result leads to sendEmail,
            // which repeats the same check.
            if (this.IsValidSendEmail())
            {
                bool takeInVisible = this.rdoPrnTake.IsChecked == true;
                ReceiptOptionWindow window = new ReceiptOptionWindow(ReceiptManageUC.Mode.SEND_EMAIL, takeInVisible, true, -1);
                window.Owner = base.Owner;
                if (window.ShowDialog() == true)
                {
                    this.ReceiptOptionResult(window.m_Result);
                }
            }
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(this.dataGrid1, false, "", false, false, false, true, false, false, "", "", false, null, false);
        }

        private void btnPrintSettings_Click(object sender, RoutedEventArgs e)
        {
            // Print settings need no selection, yet whatever result the dialog returns still goes
            // through ReceiptOptionResult.
            bool takeInVisible = this.rdoPrnTake.IsChecked == true;
            ReceiptOptionWindow window = new ReceiptOptionWindow(ReceiptManageUC.Mode.PRINT_SETTINGS, takeInVisible, true, -1);
            window.Owner = base.Owner;
            if (window.ShowDialog() == true)
            {
                this.ReceiptOptionResult(window.m_Result);
            }
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            this.DataQuery();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            base.Close();
        }

        private void rdoPrnStand_Click(object sender, RoutedEventArgs e)
        {
            // Standard mode lists unnumbered rows, so cancel has nothing to act on and is hidden.
            // The mode change re-queries at once.
            this.btnCancelPublish.IsEnabled = false;
            this.btnCancelPublish.Visibility = Visibility.Collapsed;
            ControlsUtil.SetDocumentPanelBackground(this.backPanel, BizMode.SALE, true);
            ControlsUtil.PerformClick(this.btnQuery);
        }

        private void rdoPrnTake_Click(object sender, RoutedEventArgs e)
        {
            // Take mode lists rows that already have a dealnum, so cancel becomes available.
            this.btnCancelPublish.IsEnabled = true;
            this.btnCancelPublish.Visibility = Visibility.Visible;
            ControlsUtil.SetDocumentPanelBackground(this.backPanel, BizMode.BUY, true);
            ControlsUtil.PerformClick(this.btnQuery);
        }

        private void chkContainReturns_Click(object sender, RoutedEventArgs e)
        {
            // RoutedEventArgs built without a routed event don't trigger a query, so only a real
            // click re-queries.
            if (e.RoutedEvent != null)
            {
                ControlsUtil.PerformClick(this.btnQuery);
            }
        }

        private void chkCustomerSearch_Click(object sender, RoutedEventArgs e)
        {
            // Same guard as chkContainReturns_Click.
            if (e.RoutedEvent != null)
            {
                ControlsUtil.PerformClick(this.btnQuery);
            }
        }

        /// <summary>
        /// Fills the filter combos, sets box-column visibility and the saved sort option, then
        /// styles the grid and applies the launch mode. It returns false only when the common load
        /// fails.
        /// </summary>
        private bool InitControls()
        {
            if (!base.LoadedCommon(this.m_cfgForm))
            {
                return false;
            }

            FillComboBoxUtil.Fill(this.cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true, -1), FillComboBoxUtil.TopItemType.ALL, null);
            FillComboBoxUtil.Fill(this.cmbOffice_in, OfficesTable.GetFillComboBoxData(false, 0, ""), FillComboBoxUtil.TopItemType.ALL, null);
            // The out-office combo starts on the login office, and its storehouses are loaded for
            // that office. The in side starts on the ALL top item.
            FillComboBoxUtil.Fill(this.cmbOffice_out, OfficesTable.GetFillComboBoxData(false, 0, ""), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            int officeCode = int.Parse(this.cmbOffice_in.SelectedValue.ToString());
            // The in-side storehouses load for the value the in-office combo holds right after
            // filling.
            FillComboBoxUtil.Fill(this.cmbStoreHouses_in, StoreHousesTable.GetFillComboBoxData(officeCode, ""), FillComboBoxUtil.TopItemType.ALL, null);
            FillComboBoxUtil.Fill(this.cmbStoreHouses_out, StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode, ""), FillComboBoxUtil.TopItemType.ALL, null);
            // Box and piece columns show only when box quantities are in use, matching the extra
            // summaries InitSpread adds.
            if (GVar.IsBoxUse)
            {
                this.dataGrid1.SetColumnHidden("qty_box", false);
                this.dataGrid1.SetColumnHidden("qty_ea", false);
            }
            else
            {
                this.dataGrid1.SetColumnHidden("qty_box", true);
                this.dataGrid1.SetColumnHidden("qty_ea", true);
            }
            // The load-place sort option is read from the form config, with false as the default;
            // chkOrderLoadplace_Click writes it back.
            this.chkOrderLoadplace.IsChecked = new bool?(bool.Parse(this.m_cfgForm.GetValue("적재위치순정렬", bool.FalseString)));
            this.InitSpread();
            this.InitControlsDetail();
            return true;
        }

        private void InitSpread()
        {
            // qty gets the configured number of decimals and is summed per group and overall; box
            // and piece sums are added only when boxes are in use.
            this.dataGrid1.SetMjStyle(this.m_cfgGrid, this, (MjDataGrid.MjDataGridStyle) 4);
            this.dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            this.dataGrid1.AddGroupSummary("qty", GVar.ConfigDB.OptQtyDecNum, false, SummaryItemType.Sum);
            this.dataGrid1.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Sum);
            if (GVar.IsBoxUse)
            {
                this.dataGrid1.AddGroupSummary("qty_box", GVar.ConfigDB.OptQtyDecNum, false, SummaryItemType.Sum);
                this.dataGrid1.AddGroupSummary("qty_ea", GVar.ConfigDB.OptQtyDecNum, false, SummaryItemType.Sum);
                this.dataGrid1.AddTotalSummary("qty_box", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Sum);
                this.dataGrid1.AddTotalSummary("qty_ea", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Sum);
            }
        }

        private void InitControlsDetail()
        {
            // Sets IsChecked directly instead of raising Click, so choosing the mode here does not
            // query. The first query comes from ContentRendered or from the user.
            if (!string.IsNullOrEmpty(this.m_tradeDate))
            {
                // Both ends of the range get the same day; DateTime.Parse throws if the passed
                // text can't be read as a date.
                this.dtpDate.SelectedDate1 = DateTime.Parse(this.m_tradeDate);
                this.dtpDate.SelectedDate2 = DateTime.Parse(this.m_tradeDate);
            }
            if (this.m_isPrint)
            {
                this.rdoPrnStand.IsChecked = new bool?(false);
                this.rdoPrnTake.IsChecked = new bool?(true);
                this.btnCancelPublish.IsEnabled = true;
                this.btnCancelPublish.Visibility = Visibility.Visible;
                ControlsUtil.SetDocumentPanelBackground(this.backPanel, BizMode.BUY, true);
            }
            else
            {
                this.rdoPrnStand.IsChecked = new bool?(true);
                this.rdoPrnTake.IsChecked = new bool?(false);
                this.btnCancelPublish.IsEnabled = false;
                this.btnCancelPublish.Visibility = Visibility.Collapsed;
                ControlsUtil.SetDocumentPanelBackground(this.backPanel, BizMode.SALE, true);
            }
        }

        private void DataQuery()
        {
            // Builds the SELECT from the filters, loads it into a new table keyed by mkey, binds
            // it and groups it by mode. An empty result only shows a short floating message. In
            // standard mode rows group by date and then by the out-to-in route text, and in take
            // mode by dealnum.
            this.dataGrid1.SelectedItems.Clear();
            string query = this.GetSelectSql();

            // Rows sort by dealnum first, so in take mode the rows of one document stay together.
            // The optional load-place key goes before nidx, so nidx stays the final tie-break.
            query += " ORDER BY a.dealnum, a.dealdate, a.oname_o, a.sname_o, a.oname_i, a.sname_i";
            if (this.chkOrderLoadplace.IsChecked == true)
            {
                query = query + " , a.loadplace";
            }
            query = query + ", a.nidx";
            if (this.m_dtTable != null)
            {
                // The previous table is disposed before the new one replaces it as ItemsSource.
                this.m_dtTable.Dispose();
            }
            this.m_dtTable = GVar.Db.GetDataTable(query, true, false);
            // mkey is the row number the outer SELECT generates, so each row has a unique key even
            // when movement columns repeat.
            GVar.Db.CreateTablePrimaryKey(this.m_dtTable, new string[] { "mkey" });
            this.dataGrid1.ItemsSource = this.m_dtTable;
            // Grouping is cleared first so the previous mode's group columns don't stay active.
            this.dataGrid1.ClearGrouping();
            if (this.m_dtTable.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 0x3e8);
            }
            else
            {
                if (this.rdoPrnStand.IsChecked == true)
                {
                    this.dataGrid1.Columns["dealdate"].GroupIndex = 0;
                    this.dataGrid1.Columns["ocode_scode"].GroupIndex = 1;
                }
                else
                {
                    this.dataGrid1.Columns["dealnum"].GroupIndex = 0;
                }
                this.dataGrid1.ExpandAllGroups();
                this.dataGrid1.View.Focus();
                // Launch with _isCreated false selects every row and opens publish once. The
                // preselection fields are cleared, and m_isCreated turns true, so a later query
                // won't run this again.
                if (!this.m_isCreated)
                {
                    this.dataGrid1.BeginSelection();
                    this.dataGrid1.SelectAll();
                    this.dataGrid1.EndSelection();
                    this.m_isCreated = true;
                    this.m_dealnum = "";
                    this.m_iOCODE_o = "";
                    this.m_iOCODE_i = "";
                    this.m_iSCODE_o = "";
                    this.m_iSCODE_i = "";
                    this.Publish();
                }
            }
        }

        private string GetSelectSql()
        {
            string sql = string.Empty;
            // Returns the query text: an inner SELECT of movement rows joined to offices,
            // storehouses, product, category, employee and load-place tables, wrapped in an outer
            // SELECT that numbers rows through the @RNUM session variable. faxyn is one literal
            // when bizmoa_code is 0 and another otherwise, and ReceiptPrint compares against the
            // latter. ocode_scode is the bracketed out-to-in route label that standard mode uses
            // as its second group level.
            sql = (sql + "SELECT @RNUM:=@RNUM + 1 AS mkey, a.* FROM (") +
                "SELECT a.dealdate, a.ocode_i, a.scode_i, d_i.name AS sname_i, e_i.comp_name AS oname_i" +
                " ,a.ocode_o, a.scode_o, d_o.name AS sname_o, e_o.comp_name AS oname_o, a.dealnum" +
                " ,a.qty, a.nidx, a.remarks, g.name AS uname" +
                " ,IF(a.bizmoa_code = 0, '미전송', '전송' ) AS faxyn" +
                ",b.name AS pname, b.norm AS pnorm, b.code AS prod_code, b.code1 AS prod_code1, b.code2 AS prod_code2, b.pce_bcode1 AS prod_bcode" +
                ", b.unit AS prod_unit, b.remarks AS prod_remarks" +
                ", c.loadplace AS prod_loadplace" +
                ", a.qty_box, a.qty_ea, a.qty_bowl" +
                ", CONCAT('[', a.ocode_o, '] ', e_o.comp_name, '[', a.scode_o, '] ', d_o.name, ' -> '" +
                ", '[', a.ocode_i, '] ', e_i.comp_name, '[', a.scode_i, '] ', d_i.name) AS ocode_scode " +
                ", d_o.addr_m AS addr_m_from, d_o.addr_d AS addr_d_from, d_i.addr_m AS addr_m_to, d_i.addr_d AS addr_d_to " +
                ", b.user_define1, b.user_define2, b.user_define3, b.user_define4, b.user_define5, b.user_define6, b.user_define7, b.user_define8, b.user_define9, b.user_define10" +
                ", a.pcode, a.price, a.data_created, a.data_creator" +
                ", pl.loadplace" +
                " FROM ";
            // Inner joins drop movements whose storehouse, office, product, product detail for the
            // out office, category or creator is missing. Only the load-place join is optional, so
            // loadplace can be null.
            sql = sql + "(((((((((" + this.m_table1M + " AS a" +
                         " INNER JOIN storehouses AS d_o ON a.scode_o = d_o.code)" +
                         " INNER JOIN storehouses AS d_i ON a.scode_i = d_i.code)" +
                         " INNER JOIN offices AS e_o ON a.ocode_o = e_o.code)" +
                         " INNER JOIN offices AS e_i ON a.ocode_i = e_i.code)" +
                         " INNER JOIN product_m AS b ON a.pcode = b.code)" +
                         " INNER JOIN product_d AS c ON b.code = c.pcode AND e_o.code = c.ocode)" +
                         " INNER JOIN product_category AS f ON b.prod_cate_code = f.code)" +
                         " INNER JOIN employees AS g ON g.code = a.data_creator)" +
                         " LEFT JOIN product_loadplace AS pl ON a.pcode = pl.pcode AND a.ocode_o = pl.ocode AND a.scode_o = pl.scode)";

            string condition = string.Empty;
            if (this.rdoPrnStand.IsChecked == true)
            {
                // Standard mode takes rows dated in the range that have no dealnum yet. Text1 and
                // Text2 are strings, so the format specifiers leave them unchanged.
                condition = condition + string.Format(" AND a.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", this.dtpDate.Text1, this.dtpDate.Text2);
                condition = condition + " AND a.dealnum = ''";
            }
            else
            {
                // Take mode filters by dealnum instead of dealdate. The first six characters of a
                // dealnum are its yyMMdd date, so the eight-digit yyyyMMdd text drops its first
                // two digits before the comparison; Substring(2, 6) needs at least eight
                // characters once the dashes are removed.
                string fromDate = this.dtpDate.Text1.Replace("-", "");
                string toDate = this.dtpDate.Text2.Replace("-", "");
                fromDate = fromDate.Substring(2, 6);
                toDate = toDate.Substring(2, 6);
                condition = condition + string.Format(" AND ( LEFT(a.dealnum,6) BETWEEN '{0}' AND '{1}' )", fromDate, toDate);
            }
            // When the out-office combo is disabled and the in side is ALL, only moves where the
            // user's own office sends or receives are listed. Otherwise each side filters only
            // when something past the ALL top item is chosen.
            if (!this.cmbOffice_out.IsEnabled && (this.cmbOffice_in.SelectedIndex == 0))
            {
                condition = condition + " AND ( a.ocode_o = " + GVar.LoginUser.OfficeCode.ToString() + " OR a.ocode_i = " + GVar.LoginUser.OfficeCode.ToString() + ")";
            }
            else
            {
                if (this.cmbOffice_out.SelectedIndex > 0)
                {
                    condition = condition + " AND a.ocode_o = " + this.cmbOffice_out.SelectedValue?.ToString();
                }
                if (this.cmbOffice_in.SelectedIndex > 0)
                {
                    condition = condition + " AND a.ocode_i = " + this.cmbOffice_in.SelectedValue?.ToString();
                }
            }
            if (this.cmbStoreHouses_out.SelectedIndex > 0)
            {
                condition = condition + " AND a.scode_o = " + this.cmbStoreHouses_out.SelectedValue?.ToString();
            }
            if (this.cmbStoreHouses_in.SelectedIndex > 0)
            {
                condition = condition + " AND a.scode_i = " + this.cmbStoreHouses_in.SelectedValue?.ToString();
            }
            // A product code above 0 filters exactly and skips the name and category filters.
            // Without one, the typed text is matched with LIKE after backslashes and quotes are
            // doubled, and the category matches by code2 prefix. No wildcards are added to the
            // text, so without a typed wildcard it matches whole names only.
            if ((this.fbProduct.Code != string.Empty) && (int.Parse(this.fbProduct.Code) > 0))
            {
                condition = condition + " AND a.pcode = " + this.fbProduct.Code;
            }
            else
            {
                if (this.fbProduct.Text != string.Empty)
                {
                    condition = condition + " AND b.name LIKE '" + this.fbProduct.Text.Replace("\\", "\\\\").Replace("'", "''") + "'";
                }
                if (this.cmbProductCategory.SelectedIndex > 0)
                {
                    condition = condition + " AND f.code2 LIKE '" + this.cmbProductCategory.SelectedValue?.ToString() + "%'";
                }
            }
            if (condition != string.Empty)
            {
                // Every condition starts with " AND", so Substring(4) removes the first one: " AND
                // a.pcode = 7" becomes " a.pcode = 7".
                sql = sql + " WHERE " + condition.Substring(4);
            }
            // Cross-joining the one-row (select @RNUM:=0) resets the counter, so mkey starts at 1
            // in each query.
            sql = sql + " ) AS a, (select @RNUM:=0) AS b";
            return sql;
        }

        private void ReceiptOptionResult(ReceiptOptionWindow.Result _result)
        {
            // Routes the option dialog's result; any other result value does nothing.
            switch (_result)
            {
                case ReceiptOptionWindow.Result.PUBLISH_PRINT:
                    this.ReceiptPrint();
                    return;

                case ReceiptOptionWindow.Result.PUBLISH:
                    this.ReceiptPublish();
                    return;

                case ReceiptOptionWindow.Result.EMAIL_SEND:
                    this.sendEmail();
                    return;

                case ReceiptOptionWindow.Result.PUBLISH_CANCEL:
                    this.ReceiptPublishCancel();
                    return;
            }
        }

        /// <summary>
        /// 납품서 발행 처리 후 납품서 채번(dealnum)
        /// </summary>
        private void ReceiptPublish()
        {
            // Groups the selected rows into documents by dealnum, dealdate and both office and
            // storehouse codes, gives each group one new dealnum and writes it row by row.
            this.Cursor = Cursors.Wait;         
            string[] keyColumns = new string[] { "dealnum"    // 납품번호
                                               , "dealdate"   // 납품일자
                                               , "ocode_o"    // 출고 회사코드
                                               , "ocode_i"    // 입고 회사코드
                                               , "scode_o"    // 출고센터코드
                                               , "scode_i"};  // 입고센터코드
            // 납품서 발행 관련 리스트
            List<KeyList> _dealnumKeyList = new List<KeyList>();
            string groupDealNum = string.Empty;
            string prevGroupDealNum = string.Empty;

            foreach (DataRowView row in this.dataGrid1.SelectedItems)
            {
                // A single selected row that already has a dealnum ends the whole publish, with no
                // message and before any update.
                if (row["dealnum"].ToString() != "")
                {
                    this.Cursor = Cursors.Arrow;
                    return;
                }
                string dealnum = row.Row[keyColumns[0]].ToString();
                string dealdate = row.Row[keyColumns[1]].ToString();
                int ocodeOut = Convert.ToInt32(row.Row[keyColumns[2]].ToString());
                int ocodeIn = Convert.ToInt32(row.Row[keyColumns[3]].ToString());
                int scodeOut = Convert.ToInt32(row.Row[keyColumns[4]].ToString());
                int scodeIn = Convert.ToInt32(row.Row[keyColumns[5]].ToString());

                // Rows with equal keys collapse into one entry. Every row that reaches this point
                // has an empty dealnum, so the grouping is in effect by date and route.
                if (!_dealnumKeyList.Exists(x => x.sKeyList1 == dealnum
                                              && x.sKeyList2 == dealdate
                                              && x.iKeyList1 == ocodeOut
                                              && x.iKeyList2 == ocodeIn
                                              && x.iKeyList3 == scodeOut
                                              && x.iKeyList4 == scodeIn))
                {
                    _dealnumKeyList.Add(new KeyList
                                       {
                                           sKeyList1 = dealnum,
                                           sKeyList2 = dealdate,
                                           iKeyList1 = ocodeOut,
                                           iKeyList2 = ocodeIn,
                                           iKeyList3 = scodeOut,
                                           iKeyList4 = scodeIn
                                       });
                }
            }

            for (int i = 0; i < _dealnumKeyList.Count; i++)
            {
                var keyDealNum = _dealnumKeyList[i].sKeyList1;
                var keyDealDate = _dealnumKeyList[i].sKeyList2;
                var keyOcodeOut = _dealnumKeyList[i].iKeyList1;
                var keyOcodeIn = _dealnumKeyList[i].iKeyList2;
                var keyScodeOut = _dealnumKeyList[i].iKeyList3;
                var keyScodeIn = _dealnumKeyList[i].iKeyList4;

                foreach (DataRowView row in this.dataGrid1.SelectedItems)
                {
                    DataRow r = row.Row;

                    var rowDealNum = r[keyColumns[0]].ToString();
                    var rowDealDate = r[keyColumns[1]].ToString();
                    var rowOcodeOut = Convert.ToInt32(r[keyColumns[2]]);
                    var rowOcodeIn = Convert.ToInt32(r[keyColumns[3]]);
                    var rowScodeOut = Convert.ToInt32(r[keyColumns[4]]);
                    var rowScodeIn = Convert.ToInt32(r[keyColumns[5]]);

                    if (keyDealNum == rowDealNum &&
                        keyDealDate == rowDealDate &&
                        keyOcodeOut == rowOcodeOut &&
                        keyOcodeIn == rowOcodeIn &&
                        keyScodeOut == rowScodeOut &&
                        keyScodeIn == rowScodeIn)
                    {
                        // groupDealNum and prevGroupDealNum start empty and equal, so the first
                        // matching row of a group draws a new number and the rest of the group
                        // reuses it. After the group, prevGroupDealNum catches up, so the next
                        // group draws again. Each row is written before the next group starts, so
                        // the next AssignDealNum sees the number just stored.
                        if (groupDealNum == prevGroupDealNum)
                        {
                            groupDealNum = AssignDealNum(r);
                        }
                        r["dealnum"] = groupDealNum;
                        // The log is written with the new dealnum already in the in-memory row,
                        // before the database update.
                        this.m_dtMst.WriteLog(r, 0, GMod.ConvertToInt(r["nidx"]), false);
                        string updateSql = string.Format("UPDATE {0} SET dealnum = {1}  WHERE nidx = {2}", this.m_table1M, groupDealNum, r["nidx"]);
                        // A failed update stops with an error; rows of earlier groups keep the
                        // numbers already written.
                        if (GVar.Db.ExecuteNonQuery(updateSql) <= 0)
                        {
                            this.Cursor = Cursors.Arrow;
                            MsgBox.ShowError(Properties.Resources.Str05338, "");
                            return;
                        }
                    }
                }
                prevGroupDealNum = groupDealNum;
            }

            this.Cursor = Cursors.Arrow;
            // Marks an open stock move management form for refresh, then switches to take mode and
            // raises the radio's Click. The take-mode setup and the query then run and show the
            // rows just numbered.
            this.SendDataChangedMsg();
            this.rdoPrnTake.IsChecked = true;
            this.rdoPrnTake.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        /// <summary>
        /// 납품번호 채번
        /// </summary>
        /// <param name="_dtRow">재고이동 데이터</param>
        /// <returns></returns>
        private string AssignDealNum(DataRow _dtRow)
        {
            // A dealnum is yyMMdd of the row's date, then a four-digit serial, then the login
            // user's code as two digits. The serial is the highest stored serial with the same
            // date prefix, from any user, plus one.
            string dealnum = string.Empty;

            // MAX 값 구하는 로직
            DateTime dealDate = (DateTime)_dtRow["dealdate"];
            // GetMaxData looks up the largest dealnum whose first six characters equal the row's
            // date.
            dealnum = GVar.Db.GetMaxData(this.m_table1M, "dealnum", " LEFT(dealnum,6) = " + dealDate.ToString("yyMMdd"), false);
            if ((dealnum == null) || (dealnum == ""))
            {
                // When the date has no dealnum yet, the serial starts at 0001; user code 3 gives
                // the suffix 03.
                dealnum = dealDate.ToString("yyMMdd");
                dealnum = dealnum + "0001";
                dealnum = dealnum + GVar.LoginUser.UserCode.ToString("D2");
            }
            else
            {
                // Characters 6 to 9 are the serial, so a max ending in 0007 before the user code
                // gives 0008. D4 pads but never cuts, so a serial of 9999 becomes the five-digit
                // 10000.
                string serial = dealnum.Substring(6, 4);
                serial = (int.Parse(serial) + 1).ToString("D4");
                dealnum = dealDate.ToString("yyMMdd");
                dealnum = dealnum + serial;
                dealnum = dealnum + GVar.LoginUser.UserCode.ToString("D2");
            }
            return dealnum;
        }

        /// <summary>
        /// 납품서 발행취소
        /// </summary>
        private void ReceiptPublishCancel()
        {
            // Asks for confirmation, clears dealnum in memory on every selected row and logs each
            // one, then clears it in the table once per distinct nidx.
            if (MessageBox.Show(Properties.Resources.Str05348, Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                this.Cursor = Cursors.Wait;
                List<string> nidxs = new List<string>();
                foreach (DataRowView row in this.dataGrid1.SelectedItems)
                {
                    string nidx = row.Row["nidx"].ToString();
                    // nidx values are collected without duplicates, so each stored row gets one
                    // UPDATE.
                    if (!nidxs.Contains(nidx))
                    {
                        nidxs.Add(nidx);
                    }
                    row.Row["dealnum"] = "";
                    this.m_dtMst.WriteLog(row.Row, 0, GMod.ConvertToInt(nidx), false);
                }
                for (int i = 0; i < nidxs.Count; i++)
                {
                    string sql = string.Format("UPDATE {0} SET dealnum = '' WHERE nidx = {1}", this.m_table1M, nidxs[i].ToString());
                    // A failed update stops with an error. Rows already updated stay cleared in
                    // the table, and every selected row is already cleared in memory.
                    if (GVar.Db.ExecuteNonQuery(sql) <= 0)
                    {
                        this.Cursor = Cursors.Arrow;
                        MsgBox.ShowError(Properties.Resources.Str05342, "");
                        return;
                    }
                }
                this.Cursor = Cursors.Arrow;
                // After success the form returns to standard mode and re-queries, where the
                // cleared rows show up again.
                this.SendDataChangedMsg();
                this.rdoPrnStand.IsChecked = true;
                this.rdoPrnStand.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
            }
        }

        /// <summary>
        /// DataChanged 메시지 전송
        /// </summary>
        private void SendDataChangedMsg()
        {
            // Finds an open StockMoveManageUC panel by tag name and sets its refresh state to 2
            // only when it is 0; any other state is left as it is. Nothing happens when no such
            // panel is open.
            string name = string.Format("{0}", "StockMoveManageUC");
            StockMoveManageUC mdiChild = ((MainWindow) System.Windows.Application.Current.MainWindow).GetPanelByTagName(name, false) as StockMoveManageUC;
            if (mdiChild != null)
            {
                if (mdiChild.NeedRefreshState == 0)
                {
                    mdiChild.NeedRefreshState = 2;
                }
            }
        }

        private bool IsValidSendEmail()
        {
            // Used by the email button and by sendEmail: a query must have run and at least one
            // row must be selected.
            if (this.m_dtTable == null)
            {
                MsgBox.ShowInformation(Properties.Resources.Str05344, "");
                return false;
            }
            if (this.dataGrid1.SelectedItems.Count == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str05349, "");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 출고명세표 이메일 전송
        /// </summary>
        private void sendEmail()
        {
            // Renders the selected rows at 42 product lines per page into a preview, captures it
            // to a file and opens the email window with that file. In standard mode a sent email
            // then publishes the rows.
            if (this.IsValidSendEmail())
            {
                bool takeInVisible = this.rdoPrnTake.IsChecked == true;
                // The option window is created but never shown; only its stored option values are
                // read. It is assigned here because GetPrintData reads m_receiptOptions.
                this.m_receiptOptions = new ReceiptOptionWindow(ReceiptManageUC.Mode.PUBLISH, takeInVisible, true, -1);
                PrintPreviewWindow _printControl = new PrintPreviewWindow(true);
                _printControl.Owner = base.Owner;
                _printControl.m_PrintName = this.m_receiptOptions.PrinterName;
                _printControl.m_sendMail = true;
                List<PrintData> printDataList = new List<PrintData>();
                int pageTotal = 0;
                // Builds one PrintData per document and returns the page total over all of them.
                pageTotal = this.GetPrintData(printDataList, 42);
                bool isUseNotice = this.m_receiptOptions.IsUseNotice;
                bool isPrintBankbook = this.m_receiptOptions.IsPrintBankbook;
                bool isPrintPrice = this.m_receiptOptions.IsPrintPrice;
                bool isPrintAmount = this.m_receiptOptions.IsPrintAmount;
                bool isPrintSupplyPriceVat = this.m_receiptOptions.IsPrintSupplyPriceVat;
                // These five flags are off only while PrintRcpt renders and are restored right
                // after, so the shared option object keeps the user's values.
                this.m_receiptOptions.IsUseNotice = false;
                this.m_receiptOptions.IsPrintBankbook = false;
                this.m_receiptOptions.IsPrintPrice = false;
                this.m_receiptOptions.IsPrintAmount = false;
                this.m_receiptOptions.IsPrintSupplyPriceVat = false;

                ReceiptPrint receiptPrint = new ReceiptPrint(this.m_receiptOptions, pageTotal, printDataList, true, null);
                // The email paper type from the options picks the layout.
                receiptPrint.PrintRcpt(_printControl, this.m_receiptOptions.EmailPapaerType, 0, false);
                this.m_receiptOptions.IsUseNotice = isUseNotice;
                this.m_receiptOptions.IsPrintBankbook = isPrintBankbook;
                this.m_receiptOptions.IsPrintPrice = isPrintPrice;
                this.m_receiptOptions.IsPrintAmount = isPrintAmount;
                this.m_receiptOptions.IsPrintSupplyPriceVat = isPrintSupplyPriceVat;

                _printControl.pageCanvas.RenderSize = new System.Windows.Size(1024, 768);

                _printControl.m_sEmail_CustNames = new string[] { "" };
                if (_printControl.ShowDialog() == true)
                {
                    int mailIndex = 0;
                    // The canvas is captured once for the total page count and named with the
                    // first document's From.CompSn, which holds the out office name. Index 0
                    // exists because a selection is required.
                    string[] filePaths = _printControl.CaptureCanvas(PrintPreviewWindow.PrintType.Receipt, new int[] { _printControl.m_PageCount }, new string[] { printDataList[0].From.CompSn.ToString() });
                    // An empty first path means the capture failed, so an error is shown instead
                    // of the email window.
                    if (filePaths[0] != string.Empty)
                    {
                        bool isVisibleBackSend = true;
                        // isVisibleBackSend is passed as false when the smart add-on tool is on.
                        if (GVar.ConfigDB.AddonToolSmart)
                        {
                            isVisibleBackSend = false;
                        }
                        SendEmailWindow emailWindow = new SendEmailWindow(GVar.ConfigEmail, GVar.LoginUser.OfficeName, "", "", filePaths[0], GVar.CRYPT_KEY, mailIndex, $"[{GVar.LoginUser.OfficeName}]출고명세표", isVisibleBackSend, "", null, null, GVar.ConfigDB.OptMailCap)
                        {
                            Owner = Window.GetWindow(this)
                        };
                        this.Cursor = Cursors.Arrow;
                        emailWindow.m_nCurPoint = _printControl.m_nCurPoint;
                        emailWindow.m_bFixedPoint = _printControl.m_bFixedPoint;
                        emailWindow.m_sExprieDate = _printControl.m_sExprieDate;
                        emailWindow.m_sPtUserID = _printControl.m_sPtUserID;
                        emailWindow.m_sPtUserName = _printControl.m_sPtUserName;
                        // Only a confirmed send in standard mode publishes, because take-mode rows
                        // already have numbers.
                        if (emailWindow.ShowDialog() == true && this.rdoPrnStand.IsChecked == true)
                        {
                            this.ReceiptPublish();
                        }
                    }
                    else
                    {
                        MsgBox.ShowError(Properties.Resources.Str05351, "");
                    }
                }
            }
        }

        private void ReceiptPrint()
        {
            // Reads the stored print options, picks lines per page by paper type, builds
            // PrintData, fills the preview window with fax and log details and renders. A
            // confirmed preview in standard mode then publishes the selected rows.
            bool takeInVisible = this.rdoPrnTake.IsChecked == true;
            this.m_receiptOptions = new ReceiptOptionWindow(ReceiptManageUC.Mode.PUBLISH, takeInVisible, true, -1);
            PrintPreviewWindow printWindow = new PrintPreviewWindow(true);
            printWindow.Owner = base.Owner;
            printWindow.m_PrintName = this.m_receiptOptions.PrinterName;
            // Skip-preview and sheet count pass straight from the options to the preview window.
            if (this.m_receiptOptions.IsSkipPreview)
            {
                printWindow.m_bPreviewSkip = true;
            }
            printWindow.m_iPrintSheetCount = this.m_receiptOptions.PrintSheetCount;
            printWindow.btnShare.Visibility = Visibility.Visible;
            List<PrintData> printDataList = new List<PrintData>();
            int pageTotal = 0;
            int printPapaerType = this.m_receiptOptions.PrintPapaerType;
            // Built-in paper types set the product lines per page: 0 to 3 give 15, 4 and 5 give
            // 42, 6 to 9 give 21, and 12 and 13 give 7. Types 8 and 9 also set m_bRcptPrint.
            switch (printPapaerType)
            {
                case 0:
                    pageTotal = this.GetPrintData(printDataList, 15);
                    break;

                case 1:
                    pageTotal = this.GetPrintData(printDataList, 15);
                    break;

                case 12:
                    pageTotal = this.GetPrintData(printDataList, 7);
                    break;

                case 13:
                    pageTotal = this.GetPrintData(printDataList, 7);
                    break;

                case 2:
                    pageTotal = this.GetPrintData(printDataList, 15);
                    break;

                case 3:
                    pageTotal = this.GetPrintData(printDataList, 15);
                    break;

                case 4:
                    pageTotal = this.GetPrintData(printDataList, 42);
                    break;

                case 5:
                    pageTotal = this.GetPrintData(printDataList, 42);
                    break;

                case 6:
                    pageTotal = this.GetPrintData(printDataList, 21);
                    break;

                case 7:
                    pageTotal = this.GetPrintData(printDataList, 21);
                    break;

                case 8:
                    printWindow.m_bRcptPrint = true;
                    pageTotal = this.GetPrintData(printDataList, 21);
                    break;

                case 9:
                    printWindow.m_bRcptPrint = true;
                    pageTotal = this.GetPrintData(printDataList, 21);
                    break;

                default:
                    // Any other paper type is a custom receipt: the row whose nidx plus 1000
                    // equals the type is used, and r_type modulo 100 picks 15, 21, 42 or 7 lines
                    // for 0 to 3. For nidx 5 the type is 1005, and r_type 101 gives 1, so 21
                    // lines. If no row matches, GetPrintData is not called, pageTotal stays 0 and
                    // printDataList stays empty.
                    this.m_dtReceiptType = GVar.Db.GetDataTable("SELECT * FROM receipt_custom", true, false);
                    if ((this.m_dtReceiptType != null) && (this.m_dtReceiptType.Rows.Count > 0))
                    {
                        foreach (DataRow dr in this.m_dtReceiptType.Rows)
                        {
                            if ((GMod.ConvertToInt(dr["nidx"]) + 1000) == this.m_receiptOptions.PrintPapaerType)
                            {
                                if ((GMod.ConvertToInt(dr["r_type"]) % 100) == 0)
                                {
                                    pageTotal = this.GetPrintData(printDataList, 15);
                                    break;
                                }
                                if ((GMod.ConvertToInt(dr["r_type"]) % 100) == 1)
                                {
                                    pageTotal = this.GetPrintData(printDataList, 21);
                                    break;
                                }
                                if ((GMod.ConvertToInt(dr["r_type"]) % 100) == 2)
                                {
                                    pageTotal = this.GetPrintData(printDataList, 42);
                                    break;
                                }
                                if ((GMod.ConvertToInt(dr["r_type"]) % 100) == 3)
                                {
                                    pageTotal = this.GetPrintData(printDataList, 7);
                                }
                                // The first matching row ends the search, whatever its r_type.
                                break;
                            }
                        }
                    }
                    break;
            }
            // The customer name shown is the first document's To.CompName, which SetToInfo fills
            // with the in storehouse name.
            printWindow.m_sCustName = printDataList[0].To.CompName;
            // Each document gives its Midx, or its Total.Nidx when Midx is 0, plus its page count.
            // Every gubun is 5, the value btnBizMoashot_log_Click passes to the log window.
            printWindow.m_sBizmoashot_Midx = printDataList.Select<PrintData, string>(x => (x.Midx != 0) ? x.Midx.ToString() : x.Total.Nidx.ToString()).ToArray<string>();
            printWindow.m_sBizmoashot_Pages = printDataList.Select<PrintData, int>(x => x.PageCount).ToArray<int>();
            printWindow.m_sBizmoashot_gubun = printDataList.Select<PrintData, int>(x => 5).ToArray<int>();
            printWindow.m_sFaxno = printDataList[0].To.Faxno;
            printWindow.m_iMidx = printDataList[0].Midx;
            printWindow.m_iCcode = printDataList[0].To.Code;
            printWindow.m_sTableName = "stock_move";
            printWindow.m_sColName = "nidx";
            bool isFaxSent = false;
            // If any selected row has the faxyn value the query gives for a nonzero bizmoa_code,
            // the preview is told a fax was already sent.
            foreach (DataRowView view in this.dataGrid1.SelectedItems)
            {
                if (view["faxyn"].ToString() == "전송")
                {
                    isFaxSent = true;
                }
            }
            if (isFaxSent)
            {
                printWindow.m_bFaxyn = true;
            }
            // As in sendEmail, the five flags are off only during rendering; here -1 is passed as
            // the paper type.
            bool isUseNotice = this.m_receiptOptions.IsUseNotice;
            bool isPrintBankbook = this.m_receiptOptions.IsPrintBankbook;
            bool isPrintPrice = this.m_receiptOptions.IsPrintPrice;
            bool isPrintAmount = this.m_receiptOptions.IsPrintAmount;
            bool isPrintSupplyPriceVat = this.m_receiptOptions.IsPrintSupplyPriceVat;
            this.m_receiptOptions.IsUseNotice = false;
            this.m_receiptOptions.IsPrintBankbook = false;
            this.m_receiptOptions.IsPrintPrice = false;
            this.m_receiptOptions.IsPrintAmount = false;
            this.m_receiptOptions.IsPrintSupplyPriceVat = false;
            new ReceiptPrint(this.m_receiptOptions, pageTotal, printDataList, true, null).PrintRcpt(printWindow, -1, 0, false);
            this.m_receiptOptions.IsUseNotice = isUseNotice;
            this.m_receiptOptions.IsPrintBankbook = isPrintBankbook;
            this.m_receiptOptions.IsPrintPrice = isPrintPrice;
            this.m_receiptOptions.IsPrintAmount = isPrintAmount;
            this.m_receiptOptions.IsPrintSupplyPriceVat = isPrintSupplyPriceVat;
            // Publishing follows only a confirmed preview in standard mode.
            if ((printWindow.ShowDialog() == true) && this.rdoPrnStand.IsChecked == true)
            {
                this.ReceiptPublish();
            }
        }

        private ToInfo SetToInfo(DataRow _row, ToInfo _Toinfo)
        {
            // The To side is the receiving end: CompSn gets the in office name, CompName the in
            // storehouse name, and the detail address gets a leading space.
            _Toinfo.CompSn = _row["oname_i"].ToString();
            _Toinfo.CompName = _row["sname_i"].ToString();
            _Toinfo.AddrM = _row["addr_m_to"].ToString();
            _Toinfo.AddrD = " " + _row["addr_d_to"].ToString();
            return _Toinfo;
        }

        private FromInfo SetFromInfo(DataRow row, FromInfo _FromInfo)
        {
            // Mirrors SetToInfo for the sending side, using the out office, the out storehouse and
            // its addresses.
            _FromInfo.CompSn = row["oname_o"].ToString();
            _FromInfo.CompName = row["sname_o"].ToString();
            _FromInfo.AddrM = row["addr_m_from"].ToString();
            _FromInfo.AddrD = " " + row["addr_d_from"].ToString();
            return _FromInfo;
        }

        private int GetPrintData(List<PrintData> _printDataList, int _productLineNumber)
        {
            // Groups the selected rows by the six key columns into one PrintData each, sums their
            // product totals and returns the total page count. Pages per document are the line
            // count divided by _productLineNumber, rounded up: 20 products at 15 lines, with a
            // notice adding 3, give 23 lines, and 23 / 15 is 1 remainder 8, so 2 pages.
            int pageTotal = 0;
            string[] keyColumns = new string[] { "dealnum", "dealdate", "ocode_o", "ocode_i", "scode_o", "scode_i" };
            List<KeyList> keyList = new List<KeyList>();
            // The first pass collects the distinct keys in selection order, which fixes the order
            // of documents.
            foreach (DataRowView view in this.dataGrid1.SelectedItems)
            {
                string dealnum = view.Row[keyColumns[0]].ToString();
                string dealdate = view.Row[keyColumns[1]].ToString();
                int ocodeOut = Convert.ToInt32(view.Row[keyColumns[2]].ToString());
                int ocodeIn = Convert.ToInt32(view.Row[keyColumns[3]].ToString());
                int scodeOut = Convert.ToInt32(view.Row[keyColumns[4]].ToString());
                int scodeIn = Convert.ToInt32(view.Row[keyColumns[5]].ToString());
                if (!keyList.Exists(x => (((x.sKeyList1 == dealnum) && (x.sKeyList2 == dealdate)) && (((x.iKeyList1 == ocodeOut) && (x.iKeyList2 == ocodeIn)) && (x.iKeyList3 == scodeOut))) && (x.iKeyList4 == scodeIn)))
                {
                    keyList.Add(new KeyList {
                        sKeyList1 = dealnum,
                        sKeyList2 = dealdate,
                        iKeyList1 = ocodeOut,
                        iKeyList2 = ocodeIn,
                        iKeyList3 = scodeOut,
                        iKeyList4 = scodeIn
                    });
                }
            }
            for (int i = 0; i < keyList.Count; i++)
            {
                string sKeyList1 = keyList[i].sKeyList1;
                string sKeyList2 = keyList[i].sKeyList2;
                int iKeyList1 = keyList[i].iKeyList1;
                int iKeyList2 = keyList[i].iKeyList2;
                int iKeyList3 = keyList[i].iKeyList3;
                int iKeyList4 = keyList[i].iKeyList4;
                FromInfo _FromInfo = null;
                ToInfo _Toinfo = null;
                List<ProductInfo> productList = new List<ProductInfo>();
                TotalInfo _totalInfo = new TotalInfo();
                string firstDealDate = string.Empty;
                string lastDealDate = string.Empty;
                string firstDealNum = string.Empty;
                string lastDealNum = string.Empty;
                string _DealTime = string.Empty;
                int _Nidx = -1;
                // The second pass runs once per key. The first matching row sets the From and To
                // info and the first date and dealnum, and each later row moves the last date,
                // last dealnum and _Nidx, so these follow the order of SelectedItems.
                foreach (object selected in this.dataGrid1.SelectedItems)
                {
                    DataRow row = ((DataRowView) selected).Row;
                    string rowDealNum = row[keyColumns[0]].ToString();
                    string rowDealDate = row[keyColumns[1]].ToString();
                    int rowOcodeOut = Convert.ToInt32(row[keyColumns[2]].ToString());
                    int rowOcodeIn = Convert.ToInt32(row[keyColumns[3]].ToString());
                    int rowScodeOut = Convert.ToInt32(row[keyColumns[4]].ToString());
                    int rowScodeIn = Convert.ToInt32(row[keyColumns[5]].ToString());
                    if ((((sKeyList1 == rowDealNum) && (sKeyList2 == rowDealDate)) && (((iKeyList1 == rowOcodeOut) && (iKeyList2 == rowOcodeIn)) && (iKeyList3 == rowScodeOut))) && (iKeyList4 == rowScodeIn))
                    {
                        if (_FromInfo == null)
                        {
                            _FromInfo = new FromInfo();
                            _FromInfo = this.SetFromInfo(row, _FromInfo);
                        }
                        if (_Toinfo == null)
                        {
                            _Toinfo = new ToInfo();
                            _Toinfo = this.SetToInfo(row, _Toinfo);
                            // dealdate holds a DateTime, so the yyyy-MM-dd format applies in the
                            // interpolation.
                            firstDealDate = $"{row["dealdate"]:yyyy-MM-dd}";
                            firstDealNum = Convert.ToString(row["dealnum"]);
                        }
                        lastDealDate = $"{row["dealdate"]:yyyy-MM-dd}";
                        lastDealNum = Convert.ToString(row["dealnum"]);
                        _Nidx = GMod.ConvertToInt(row["nidx"]);
                        ProductInfo product = this.GetProductInfo(row);
                        _totalInfo.Dc += product.Dc;
                        _totalInfo.Qty += product.Qty;
                        _totalInfo.Amount += product.Amount;
                        _totalInfo.Vat += product.Vat;
                        _totalInfo.BoxQty += product.BoxQty;
                        _totalInfo.PceQty += product.PceQty;
                        _totalInfo.BowlQty += product.BowlQty;
                        productList.Add(product);
                    }
                }
                // With same-norm printing, products with equal name, unit and price become one
                // line before the lines are counted.
                if (this.m_receiptOptions.IsPrintSameNorm)
                {
                    productList = this.GetMergeProductList(productList);
                }
                int count = productList.Count;
                int lineCount = this.CalPrintProductCount(count, _productLineNumber, _totalInfo, _Toinfo);
                int pageCount = lineCount / _productLineNumber;
                if ((lineCount % _productLineNumber) != 0)
                {
                    pageCount++;
                }
                // The out office code becomes the document's code string; _DealTime stays empty
                // and _Nidx is the last matching row's nidx.
                PrintData printData = new PrintData(this.m_receiptOptions, iKeyList1.ToString(), pageCount, _FromInfo, _Toinfo, productList, _totalInfo, firstDealDate, lastDealDate, firstDealNum, lastDealNum, _DealTime, "", -1, 0, "0", "", 0, new Color(), "", 0.0, false, _Nidx);
                _printDataList.Add(printData);
                pageTotal += pageCount;
            }
            return pageTotal;
        }

        private ProductInfo GetProductInfo(DataRow _row)
        {
            int code = Convert.ToInt32(_row["prod_code"]);
            string dealdate = Convert.ToString(_row["dealdate"]);
            string pname = Convert.ToString(_row["pname"]);
            string norm = Convert.ToString(_row["pnorm"]);
            string unit = Convert.ToString(_row["prod_unit"]);
            double qty = Convert.ToDouble(_row["qty"]);
            double qty_box = Convert.ToDouble(_row["qty_box"]);
            double qty_ea = Convert.ToDouble(_row["qty_ea"]);
            double qty_bowl = Convert.ToDouble(_row["qty_bowl"]);
            string barcode = string.Empty;
            // Barcode types 0 and 4 use the product barcode, 1 uses code2 and 2 uses code1; any
            // other type leaves it empty. The value gets a leading space.
            if (this.m_receiptOptions.IsPrintBarcode)
            {
                switch (this.m_receiptOptions.PrintBarcodeType)
                {
                    case 0:
                    case 4:
                        barcode = barcode + string.Format(" {0}", Convert.ToString(_row["prod_bcode"]));
                        break;

                    case 1:
                        barcode = barcode + string.Format(" {0}", Convert.ToString(_row["prod_code2"]));
                        break;

                    case 2:
                        barcode = barcode + string.Format(" {0}", Convert.ToString(_row["prod_code1"]));
                        break;
                }
            }
            //규격 2 짜르자...
            int normLen2 = this.m_receiptOptions.NormLen2;
            //Norm Length;
            if (normLen2 < norm.Length)
            {
                norm = norm.Substring(0, normLen2);
            }
            //적요
            string remarks = string.Empty;
            // With IsBigoYN, the remarks follow PrintVatRemarksType1 only when IsPrintVatRemarks
            // is also on, and type 2 takes the storehouse load place. Otherwise IsPrintVat picks
            // by PrintVatRemarksType: 1 to 3 take the row remarks, the product remarks or the
            // product detail load place, and 0 leaves the remarks empty.
            if (this.m_receiptOptions.IsBigoYN)
            {
                if (this.m_receiptOptions.IsPrintVatRemarks)
                {
                    switch (this.m_receiptOptions.PrintVatRemarksType1)
                    {
                        case 0:
                            remarks = Convert.ToString(_row["remarks"]);
                            break;

                        case 1:
                            remarks = Convert.ToString(_row["prod_remarks"]);
                            break;

                        case 2:
                            remarks = Convert.ToString(_row["loadplace"]);
                            break;
                    }
                }
            }
            else if (this.m_receiptOptions.IsPrintVat)
            {
                switch (this.m_receiptOptions.PrintVatRemarksType)
                {
                    case 1:
                        remarks = Convert.ToString(_row["remarks"]);
                        break;

                    case 2:
                        remarks = Convert.ToString(_row["prod_remarks"]);
                        break;

                    case 3:
                        remarks = Convert.ToString(_row["prod_loadplace"]);
                        break;
                }
            }

            //비고
            string pRemarks = string.Empty;
            // pRemarks is always the product remarks, whatever the options above say.
            pRemarks = Convert.ToString(_row["prod_remarks"]);

            // The last argument is the storehouse load place, which is empty when the LEFT JOIN
            // found none.
            return new ProductInfo(code, dealdate, barcode, pname, norm, unit, qty, qty_box, qty_ea, qty_bowl, remarks, pRemarks, "", _row["user_define1"].ToString(), _row["user_define2"].ToString(), _row["user_define3"].ToString(), _row["user_define4"].ToString(), _row["user_define5"].ToString(), _row["user_define6"].ToString(), _row["user_define7"].ToString(), _row["user_define8"].ToString(), _row["user_define9"].ToString(), _row["user_define10"].ToString(), _row["loadplace"].ToString());
        }

        private List<ProductInfo> GetMergeProductList(List<ProductInfo> _productList)
        {
            // Merges products with equal Name, Unit and Price into the first such entry, adding
            // Qty, Amount, Vat and the box, piece and bowl quantities. With IsReturnProduct,
            // DetSlipType must also match. When the codes differ the norms are joined, so norm S
            // with qty 2 and norm L with qty 3 become norm "S, L" with qty 5. Entries keep the
            // order of first appearance.
            List<ProductInfo> mergedList = new List<ProductInfo>();
            for (int i = 0; i < _productList.Count; i++)
            {
                ProductInfo item = _productList[i];
                bool merged = false;
                for (int j = 0; j < mergedList.Count; j++)
                {
                    ProductInfo existing = mergedList[j];
                    // Dc is not summed here; the document total already holds it from
                    // GetPrintData.
                    if (existing.Name.Equals(item.Name) && (existing.Unit.Equals(item.Unit) && (existing.Price == item.Price)))
                    {
                        if (this.m_receiptOptions.IsReturnProduct)
                        {
                            if (existing.DetSlipType.Equals(item.DetSlipType))
                            {
                                if (existing.Code != item.Code)
                                {
                                    existing.Norm = existing.Norm + $", {item.Norm}";
                                }
                                existing.Qty += item.Qty;
                                existing.Amount += item.Amount;
                                existing.Vat += item.Vat;
                                existing.BoxQty += item.BoxQty;
                                existing.PceQty += item.PceQty;
                                existing.BowlQty += item.BowlQty;
                                merged = true;
                            }
                        }
                        else
                        {
                            if (existing.Code != item.Code)
                            {
                                existing.Norm = existing.Norm + $", {item.Norm}";
                            }
                            existing.Qty += item.Qty;
                            existing.Amount += item.Amount;
                            existing.Vat += item.Vat;
                            existing.BoxQty += item.BoxQty;
                            existing.PceQty += item.PceQty;
                            existing.BowlQty += item.BowlQty;
                            merged = true;
                        }
                    }
                }
                if (!merged)
                {
                    mergedList.Add(item);
                }
            }
            return mergedList;
        }

        private int CalPrintProductCount(int _productCount, int _productLineNumber, TotalInfo _totalInfo, ToInfo _toInfo)
        {
            // Starts from the product count and adds the lines the layout uses besides products. A
            // non-empty notice takes 3 lines at 15 per page, 4 at 42, 2 at 21 and none at 7. A
            // nonzero discount total, the quantity sum and a nonzero receive total each add one
            // line. For example, 10 products at 42 lines with a notice and the quantity sum give
            // 10 + 4 + 1 = 15.
            int lineCount = _productCount;
            if (this.m_receiptOptions.IsUseNotice && (this.m_receiptOptions.Notice.Length != 0))
            {
                switch (_productLineNumber)
                {
                    case 15:
                        lineCount += 3;
                        break;

                    case 42:
                        lineCount += 4;
                        break;

                    case 21:
                        lineCount += 2;
                        break;
                }
            }
            if (this.m_receiptOptions.IsDcChangeTotal && (_totalInfo.Dc != 0.0))
            {
                lineCount++;
            }
            if (this.m_receiptOptions.IsPrintQntSum)
            {
                lineCount++;
            }
            if (this.m_receiptOptions.IsPrintReceive && (_totalInfo.ReceiveTotal != 0.0))
            {
                lineCount++;
            }
            return lineCount;
        }
               
        private void cmbOffice_out_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // RemovedItems is empty for the first selection made while the combo fills, so
            // storehouses reload only on a real change of office.
            if (e.RemovedItems.Count != 0)
            {
                FillComboBoxUtil.Fill(this.cmbStoreHouses_out, DbObject.StoreHousesTable.GetFillComboBoxData(int.Parse(this.cmbOffice_out.SelectedValue.ToString()), ""), FillComboBoxUtil.TopItemType.ALL, null);
            }
        }

        private void cmbOffice_in_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same rule for the in side.
            if (e.RemovedItems.Count != 0)
            {
                int officeCode = int.Parse(this.cmbOffice_in.SelectedValue.ToString());
                FillComboBoxUtil.Fill(this.cmbStoreHouses_in, StoreHousesTable.GetFillComboBoxData(officeCode, ""), FillComboBoxUtil.TopItemType.ALL, null);
            }
        }

        private void cmbStoreHouses_out_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void cmbStoreHouses_in_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void fbProduct_AfterFind(object sender, bool succ)
        {
            // A new product find unbinds the grid so rows of the old filter aren't shown;
            // m_dtTable keeps the last result until the next query.
            this.dataGrid1.ItemsSource = null;
        }

        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            ProductCategoryPopUpWindow window = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            window.Owner = base.Owner;
            if (window.ShowDialog() == true)
            {
                // A chosen category sets the category combo and unbinds the grid until the next
                // query.
                this.cmbProductCategory.SelectedValue = window.Code2_Sub_Result;
                this.dataGrid1.ItemsSource = null;
            }
        }

        private void btnBizMoashot_log_Click(object sender, RoutedEventArgs e)
        {
            // Opens the send log with 5, the gubun ReceiptPrint gives each document, in sale mode.
            BizMoashotLOG logWindow = new BizMoashotLOG(5, BizMode.SALE);
            logWindow.Owner = base.Owner;
            logWindow.ShowDialog();
        }

        private void chkOrderLoadplace_Click(object sender, RoutedEventArgs e)
        {
            // Only saves the option; the new sort applies at the next query.
            this.m_cfgForm.SetValue("적재위치순정렬", this.chkOrderLoadplace.IsChecked.ToString());
        }
    }
}

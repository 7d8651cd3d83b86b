/*
 * Shows one customer's purchase or sales ledger for a chosen date range, next to a caller-ID log
 * and a contacts grid. The constructor picks table and column names from the mode. Every ledger
 * load goes through RefreshSheet: it refreshes the customer labels and, if enabled, the contacts.
 * It then fetches item and payment rows with Refresh_Sheet1 and the balance carried in with
 * Refresh_Sheet2, and AddPreBalanceRow inserts an opening row and fills a running balance.
 * Incoming calls arrive through InputSeeID, which forwards them to the window of the matching mode
 * or logs them and loads the customer. Contacts of a customer coded "-1" are edited in the cached
 * table, and deletes for that code skip the database.
 */
using DevExpress.Xpf.Grid;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using MjWpfControls;
using MjLib;
using J3Main.Modules;
using J3Main.UserControls;
using MjWpfForms;
using System.Linq;
using System.Text;
using System.IO;
using J3Main.DbObject;

namespace J3Main
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class CustomerLedgerInformalityWindow : Window
    {
        /// <summary>
        /// Per-user settings for this form, keyed by the class name; holds the saved
        /// window-position choice that Window_Loaded reads and location_click writes.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout settings looked up by the form config's id and applied to both grids in
        /// InitSpread.
        /// </summary>
        private IConfigManager m_cfgGrid;
        /// <summary>
        /// Ledger rows: item lines and payment rows for the selected range, plus the opening row
        /// that AddPreBalanceRow inserts at index 0. It is null after a failed query, which makes
        /// RefreshSheet stop before binding.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// Result of Refresh_Sheet2: each customer's net of deals minus payments from the begin
        /// month up to the day before the range. AddPreBalanceRow reads only its first row.
        /// </summary>
        private DataTable m_dtTable2;
        /// <summary>
        /// Header data for the current customer (address, phone, memo, current balance) from the
        /// last Refresh_CustInfo call.
        /// </summary>
        private DataTable m_CustITable;

        /// <summary>
        /// Master, detail and payment table names, set once in the constructor by mode and spliced
        /// into every ledger query.
        /// </summary>
        private string m_TableName_M;
        private string m_TableName_D;
        private string m_TableName2;
        /// <summary>
        /// Customer column for the current balance (m_sFieldName1), and the customer_begin_balance
        /// column for the opening balance (m_sFieldName2).
        /// </summary>
        private string m_sFieldName1;
        private string m_sFieldName2;

        /// <summary>
        /// Sum of item-line amounts shown in label_total. InitControlsContent resets it, and
        /// AddPreBalanceRow adds to it row by row.
        /// </summary>
        private double m_fSaleTotal;

        private BizMode m_BizMode;
        /// <summary>
        /// Search parameters for the customer picker, limited to the login user's office and this
        /// window's mode.
        /// </summary>
        private CustomersFindWindow.Params m_parm_cust = null;
        private DbObject.CustomersTable m_dbObject = null;
        /// <summary>
        /// Contact table helper; supplies the key field read by GetRowKey and performs deletes for
        /// saved customers.
        /// </summary>
        private DbObject.CustomerContactTable m_dbObject2 = null;

        /// <summary>
        /// Contacts of the current customer, bound to dataGrid2. Refresh_CustContact replaces it,
        /// and the contact handlers edit it in place.
        /// </summary>
        private DataTable m_dtTable_CustContact = null;

        /// <summary>
        /// Phone number passed to the last SetVisbleBtn call that ran to its end; btnAdd_Click
        /// prefills the new-customer form with it. It only changes while the caller-ID panel is on,
        /// because SetVisbleBtn returns early otherwise.
        /// </summary>
        private string m_sTelNo = string.Empty;

        public CustomerLedgerInformalityWindow(BizMode _bizmode, Window _parent)
        {
            InitializeComponent();

            m_BizMode = _bizmode;
            // The window name is the mode's string. InputSeeID passes that same string to
            // ControlsUtil.GetExistWindow when it looks for the window of the other mode, so each
            // mode reuses one open instance.
            Name = m_BizMode.ToString();
            switch (m_BizMode = _bizmode)
            {
                case BizMode.BUY:
                    m_TableName_M = "buy_m";
                    m_TableName_D = "buy_d";
                    m_TableName2 = "payment";
                    m_sFieldName1 = "cur_arrear";
                    m_sFieldName2 = "begin_arrear";
                    Title = Properties.Resources.Str05514;
                    break;
                // Any mode other than BUY, including BOTH, uses the sale tables and the receivable
                // columns.
                default:
                    m_TableName_M = "sale_m";
                    m_TableName_D = "sale_d";
                    m_TableName2 = "receive";
                    m_sFieldName1 = "cur_recvbl";
                    m_sFieldName2 = "begin_recvbl";
                    Title = Properties.Resources.Str05513;
                    break;
            }

            // The form config must load first, because the grid config is looked up by its id and
            // InitSpread later applies m_cfgGrid.
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_parm_cust = new CustomersFindWindow.Params("");
            m_parm_cust.Ocode = GVar.LoginUser.OfficeCode;
            m_parm_cust.BizMode = _bizmode;
            fbCustomersBuy.Parms = m_parm_cust;

            m_dbObject = new CustomersTable(GVar.Db);
            m_dbObject2 = new CustomerContactTable(GVar.Db);
        }

        #region Init

        /// <summary>
        /// Returns true once InitSpread has run; all grid setup lives there.
        /// </summary>
        private bool InitControls()
        {
            InitSpread();
            return true;
        }

        private void InitSpread()
        {
            //set column types
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None);
            // Quantity, price and amount columns take their decimal places from the database
            // config. remainAmount holds the running balance that AddPreBalanceRow fills in.
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("remainAmount", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);

            label_balance.ContentStringFormat = "{0:d}";

            ControlsUtil.SetDocumentPanelBackground(backPanel, m_BizMode, true);
            ControlsUtil.SetDocumentPanelBackground(backPanel2, m_BizMode, true);
            ControlsUtil.SetDocumentPanelBackground(backPanel3, m_BizMode, true);
            ControlsUtil.SetDocumentPanelBackground(backPanel4, m_BizMode, true);
            ControlsUtil.SetDocumentPanelBackground(backPanel5, m_BizMode, true);
            // With the smart tool addon on, users who are not admins don't see the created and
            // updated timestamp columns.
            if (GVar.ConfigDB.AddonToolSmart && !GVar.LoginUser.IsAdmin)
            {
                dataGrid1.SetColumnHidden("data_created", true);
                dataGrid1.SetColumnHidden("data_updated", true);
            }

            // box_price shows only when the box-price addon is on. The same flag decides whether
            // Refresh_Sheet1, Refresh_Sheet3 and Refresh_Sheet4 select a box_price column.
            if (!GVar.ConfigDB.AddonBoxPrice)
            {
                dataGrid1.SetColumnHidden("box_price", true);
            }
            else
            {
                dataGrid1.SetColumnTypeNumber("box_price", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
                dataGrid1.Columns.GetColumnByFieldName("box_price").ShowInColumnChooser = true;
            }

            dataGrid2.SetMjStyle(m_cfgGrid,this,MjDataGrid.MjDataGridStyle.VIEW,MjDataGrid.CustomSummaryType.None);


        }

        #endregion

        #region ButtonEvent

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!InitControls())
                Close();

            // Restores the saved position choice, stored as the radio button's Tag with default
            // "0". With 0 the window is not kept on top; with 1 it stays on top. With 2 it is not
            // on top, but InputSeeID brings it forward on each call. Other numbers leave the
            // radios unchecked and Topmost unchanged, and int.Parse throws if the stored text is
            // not a number.
            switch (int.Parse(m_cfgForm.GetValue("매입매출장_위치", "0")))
            {
                case 0:
                    location_normal.IsChecked = true;
                    this.Topmost = false;
                    break;
                case 1:
                    location_topmost.IsChecked = true;
                    this.Topmost = true;
                    break;
                case 2:
                    location_popupcall.IsChecked = true;
                    this.Topmost = false;
                    break;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Only the ledger grid's layout is saved on close.
            dataGrid1.MjSaveLayout();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F3: break;
                // F5 with no modifier acts as the query button; Shift+F5 or Ctrl+F5 do nothing
                // here, and F3 is swallowed without action.
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                    }
                    break;
            }
        }

        /// <summary>
        /// Opens the customer editor on the picked customer in edit mode and reloads the ledger
        /// when the dialog returns true, so changed balances or memo show at once. With no customer
        /// picked it returns without a message.
        /// </summary>
        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            if (fbCustomersBuy.Code == string.Empty)
            {
                return;
            }

            string _sCode = fbCustomersBuy.Code;

            if (_sCode == null)
            {
                MessageBox.Show(this, J3Main.Properties.Resources.MSG_EDIT_SELECT);
                return;
            }

            CustomersSaveWindow _winEdit = new CustomersSaveWindow(SaveMode.EDIT, false);
            _winEdit.Code = _sCode;
            _winEdit.Owner = this.Owner;
            _winEdit.BizType = m_BizMode;
            if ((bool)_winEdit.ShowDialog() == true)
            {
                RefreshSheet();
            }
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // Without a customer the query is refused with a warning and focus goes back to the
            // picker, because RefreshSheet parses the code as an integer.
            if (fbCustomersBuy.Code == string.Empty)
            {
                MsgBox.ShowExclamation(this, Properties.Resources.Str04110, "");
                fbCustomersBuy.Focus();
                return;
            }

            RefreshSheet();
        }

        private void location_click(object sender, RoutedEventArgs e)
        {
            // Each position radio carries its index in Tag. The index is saved to the form config
            // and applied at once, with the same 0/1/2 meaning as in Window_Loaded.
            int _location = int.Parse(((RadioButton)sender).Tag.ToString());
            m_cfgForm.SetValue("매입매출장_위치", _location.ToString());
            switch (_location)
            {
                case 0: Topmost = false; break;        
                case 1: Topmost = true; break;        
                case 2: Topmost = false; break;        
            }
        }

        /// <summary>
        /// Loads the customer's address, phone, memo and the mode's current-balance column into the
        /// header labels. The address is the zipcode, main and detail lines joined by spaces and
        /// trimmed. With no matching row the labels stay as InitControlsContent cleared them, and
        /// query errors go to GMod.ExceptionCommon.
        /// </summary>
        private void Refresh_CustInfo(int _code)
        {
            string _sql = string.Empty;

            _sql = " SELECT code, " + m_sFieldName1 + " as cur_balance, telno, TRIM(CONCAT(zipcode , ' ', addr_m , ' ', addr_d)) as address, memo";
            _sql += " FROM customers";
            _sql += " WHERE code = "+ _code;

            try
            {
                m_CustITable = GVar.Db.GetDataTable(_sql, true);
                if (m_CustITable.Rows.Count > 0)
                {
                    label_address.Content = m_CustITable.Rows[0]["address"].ToString();
                    label_telno.Content = m_CustITable.Rows[0]["telno"].ToString();
                    txtMemo.Text = m_CustITable.Rows[0]["memo"].ToString();
                    // The balance shows with thousands separators and no decimals: 1234567.8
                    // becomes "1,234,568" and 0 becomes "0".
                    label_balance.Content = string.Format("{0:##,##0}", double.Parse(m_CustITable.Rows[0]["cur_balance"].ToString()));
                }
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex, true);
            }
        }

        /// <summary>
        /// Runs after the picker resolves its input. A non-empty code loads the ledger; an empty
        /// code clears the labels and unbinds the grid. Both paths then reset the Add/Edit buttons
        /// with an empty phone number.
        /// </summary>
        private void fbCustomersBuy_AfterFind(object sender, bool succ)
        {
            if (fbCustomersBuy.Code != string.Empty)
            {
                RefreshSheet();
            }
            else
            {
                InitControlsContent();
                if (dataGrid1.ItemsSource != null)
                    dataGrid1.ItemsSource = null;
            }

            SetVisbleBtn("");
        }
        #endregion

        #region NormalMethods

        /// <summary>
        /// Clears the header labels and the sale total. RefreshSheet calls it first, so an empty or
        /// failed load does not leave the previous customer's figures on screen.
        /// </summary>
        private void InitControlsContent()
        {
            label_address.Content = string.Empty;
            label_telno.Content = string.Empty;
            txtMemo.Text = string.Empty;
            label_count.Content = string.Empty;
            label_total.Content = string.Empty;
            m_fSaleTotal = 0;
            label_balance.Content = string.Empty;
        }

        /// <summary>
        /// Full reload for the picked customer, whose code must parse as an integer or int.Parse
        /// throws. The order matters: Refresh_Sheet1 and Refresh_Sheet2 must both finish before
        /// AddPreBalanceRow, which reads m_dtTable2 to compute the opening row.
        /// </summary>
        private void RefreshSheet(bool isSkipMsgBox = false)
        {
            InitControlsContent();
            dataGrid1.ItemsSource = null;

            this.Cursor = Cursors.Wait;

            string _sWHERE = string.Empty;

            Refresh_CustInfo(int.Parse(fbCustomersBuy.Code));
            if (GVar.ConfigDB.AddonWeblink)
            {
                Refresh_CustContact();
            }


            // 이전 개시월 취득
            string _sDateBeginMonth = CallaVel.DbObject.Options.GetLastBeginMonth(GVar.Db, dtpDate.SelectedDate1) + "-01";
            // The begin month from GetLastBeginMonth gets "-01" appended. The value "0000-00-01"
            // is replaced with "0000-01-01" so the lower bound in Refresh_Sheet2 is a valid date.
            if (_sDateBeginMonth == "0000-00-01")
            {
                _sDateBeginMonth = "0000-01-01";
            }

            // 선택날짜 이전일 취득
            string _sDateTo = GMod.AddDay(dtpDate.SelectedDate1,-1,"yyyy-MM-dd");


            if (fbCustomersBuy.Code != string.Empty)
            {
                // Filter added to every ledger query. Refresh_Sheet2, Refresh_Sheet3 and
                // Refresh_Sheet4 all alias their main table as "a", which this clause relies on.
                _sWHERE = " AND a.ccode = " + fbCustomersBuy.Code;
            }

            Refresh_Sheet1(_sWHERE, _sDateBeginMonth);
            Refresh_Sheet2(_sWHERE, _sDateTo, _sDateBeginMonth);

            this.Cursor = Cursors.Arrow;

            // m_dtTable is null only when Refresh_Sheet1 failed.
            if (m_dtTable == null)
                return;

            // With nothing in range and nothing carried in, a short notice shows and the grid
            // stays empty.
            if (m_dtTable.Rows.Count == 0 && m_dtTable2.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO,false,1000);
                return;
            }

            dataGrid1.ItemsSource = m_dtTable;

            // After this call the bound table holds one extra row at index 0, the opening balance.
            AddPreBalanceRow(m_dtTable);

            // The count leaves out the opening row, so a table of 5 rows shows 4. When only the
            // opening row exists, count and total stay blank.
            if (m_dtTable.Rows.Count > 1)
            {
                label_count.Content = (m_dtTable.Rows.Count - 1);
                label_total.Content = string.Format("{0:##,##0}", m_fSaleTotal);

                    FloatMsg.Show(Properties.Resources.MSG_VIEW_SUCC, false, 1000);
 
                // 웹링크 연결시 강제로 스크롤 
                try
                {
                    // With the web-link addon, focus moves to the last row so the grid scrolls to
                    // the newest entry. Any error here is ignored.
                    if (GVar.ConfigDB.AddonWeblink)
                    {
                        dataGrid1.View.FocusedRowHandle = dataGrid1.GetRowHandleByListIndex(m_dtTable.Rows.Count - 1);
                        dataGrid1.CurrentColumn = dataGrid1.CurrentColumn;
                    }
                }
                catch (Exception)
                {

                }
            }

        }

        /// <summary>
        /// Reloads the customer's contacts in seq order, disposes the previous table, and makes seq
        /// the primary key of the cached table before binding it to dataGrid2.
        /// </summary>
        private void Refresh_CustContact()
        {
            string sql = string.Empty;

            sql = GetSelectSql();
            sql += string.Format(" WHERE ccode = {0} ", fbCustomersBuy.Code);
            sql += " ORDER BY a.seq ";

            if (m_dtTable_CustContact != null)
                m_dtTable_CustContact.Dispose();

            m_dtTable_CustContact = GVar.Db.GetDataTable(sql);
            GVar.Db.CreateTablePrimaryKey(m_dtTable_CustContact, new string[] { "seq" });

            dataGrid2.ItemsSource = m_dtTable_CustContact;
        }

        /// <summary>
        /// Builds item lines (data_type 0) joined with the customer's current and opening balances,
        /// then unions them with payment rows (data_type 1) from Refresh_Sheet4. Both halves must
        /// return the same columns in the same order, including the optional box_price, for UNION
        /// ALL to work. Because of the inner joins, item lines appear only when the customer has a
        /// customer_begin_balance row for the begin month.
        /// </summary>
        private void Refresh_Sheet1(string _sWHERE, string _sDateFrom)
        {
            string _sql = string.Empty;
            string _sql_2 = string.Empty;
            string _date_month = string.Empty;

            _date_month = CallaVel.DbObject.Options.GetLastBeginMonth(GVar.Db, dtpDate.SelectedDate1);
        
            _sql = " SELECT c.code, c." + m_sFieldName1 + " AS cur_balance, b." + m_sFieldName2 + " AS base_balance, c.remarks AS cust_remarks, j1.dealdate";
            _sql += ", j1.pname, j1.qty, j1.price, j1.tot_amt, j1.remarks, 0.0 AS remainAmount ";
            _sql += ", j1.data_type";
            if (GVar.ConfigDB.AddonBoxPrice)
                _sql += ", j1.box_price AS box_price";
            _sql += " FROM (customers as c";
            _sql += " INNER JOIN customer_begin_balance as b on (c.code = b.ccode))";           
            _sql += " INNER JOIN (";
            _sql += Refresh_Sheet3(_sWHERE);
            _sql += ") as j1 on (c.code = j1.ccode)";
            

            if (fbCustomersBuy.Code != string.Empty)
            {
                // Turns the begin month into the yyyymm key: dashes are removed and the first six
                // characters kept, so a value shaped yyyy-MM becomes yyyyMM.
                _sql_2 = " AND b.yyyymm = " + _date_month.Replace("-", "").Substring(0, 6);
            }

            if (_sql_2 != string.Empty)
            {
                // Drops the leading " AND" so the condition can open the WHERE clause: " AND
                // b.yyyymm = N" becomes " b.yyyymm = N".
                _sql += "WHERE " + _sql_2.Substring(_sql_2.IndexOf("AND") + 3);
            }

            // Payment rows follow. The ORDER BY at the end of Refresh_Sheet4 sorts the whole union
            // by date, code and data_type, so on one day item lines come before payments.
            _sql += " UNION ALL";
            _sql += Refresh_Sheet4(_sWHERE);


            try
            {
               
                m_dtTable = GVar.Db.GetDataTable(_sql);
            }
            catch (Exception ex)
            {
                // A null table tells RefreshSheet the load failed.
                m_dtTable = null;
                GMod.ExceptionCommon(ex, true);
            }

        }

        /// <summary>
        /// Computes the net amount carried into the range: detail totals of deals minus payment
        /// totals, each between the begin month and the day before the range, summed per customer.
        /// Example: 1500 of deals and 500 of payments give sumtot 1000. A customer with neither
        /// gets no row.
        /// </summary>
        private void Refresh_Sheet2(string _sWHERE, string _sDateTo, string _sDateFrom)
        {
            string _sql = string.Empty;

            _sql = " SELECT a.code, SUM(a.sumtot) as sumtot FROM (";
            _sql += " SELECT a.ccode as code, SUM(b.tot_amt) as sumtot";
            _sql += " FROM (" + m_TableName_M + " as a";
            _sql += " INNER JOIN " + m_TableName_D + " as b on (a.midx = b.midx))";
            _sql += " INNER JOIN customers as c on (a.ccode = c.code)";
            // The bounds are already yyyy-MM-dd strings. string.Format leaves a string argument
            // unchanged, so the format spec has no effect.
            _sql += " WHERE a.dealdate BETWEEN '" + string.Format("{0:yyyy-MM-dd}", _sDateFrom) + "' AND '" + string.Format("{0:yyyy-MM-dd}", _sDateTo) + "'";
            _sql += _sWHERE;
            _sql += " GROUP BY a.ccode";
            _sql += " UNION ALL";
            // Payments are negated so the outer SUM gives deals minus payments.
            _sql += " SELECT a.ccode as code, SUM(a.total) * -1 as sumtot";
            _sql += " FROM " + m_TableName2 + " as a";
            _sql += " INNER JOIN customers as c on (a.ccode = c.code)";
            _sql += " WHERE a.dealdate BETWEEN '" + string.Format("{0:yyyy-MM-dd}", _sDateFrom) + "' AND '" + string.Format("{0:yyyy-MM-dd}", _sDateTo) + "'";
            _sql += _sWHERE;
            _sql += " GROUP BY a.ccode";
            _sql += ") AS a";
            _sql += " GROUP BY a.code";

            try
            {
                m_dtTable2 = GVar.Db.GetDataTable(_sql);
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex, true);
            }
        }

        /// <summary>
        /// Item-line subquery for Refresh_Sheet1: one row per detail line between the picker's two
        /// date texts, tagged data_type 0. The product name gets its spec appended in parentheses
        /// unless pnorm is empty, so name "A" with pnorm "B" becomes "A (B)".
        /// </summary>
        private string Refresh_Sheet3(string _sWHERE)
        {
            string _sql = string.Empty;

            _sql = " SELECT a.ccode, DATE_FORMAT(a.dealdate, '%Y-%m-%d') as dealdate";
            _sql += ", a.midx, CASE b.pnorm WHEN '' THEN b.pname ELSE CONCAT(b.pname, ' (', b.pnorm, ')') END AS pname";
            _sql += ", b.qty, b.price, b.tot_amt, b.remarks";
            _sql += ", 0 AS data_type";
            _sql += ", b.seq";
            if (GVar.ConfigDB.AddonBoxPrice)
                _sql += ", b.box_price AS box_price";
            _sql += " FROM " + m_TableName_M + " as a";
            _sql += " INNER JOIN " + m_TableName_D + " as b on (a.midx = b.midx)";
            _sql += " WHERE a.dealdate BETWEEN '" + string.Format("{0:yyyy-MM-dd}", dtpDate.Text1) + "' AND '" + string.Format("{0:yyyy-MM-dd}", dtpDate.Text2) + "'";
            _sql += _sWHERE;
            _sql += " ORDER BY a.dealdate, a.midx, b.pcode";

            return _sql;
        }

        /// <summary>
        /// Payment half of the union. Its columns mirror Refresh_Sheet1's select list one for one:
        /// balances, qty and price are 0, and data_type is 1. The name is a mode label followed by
        /// the deal type's name in parentheses, looked up in GMod.GetTransTable("code_dictionary")
        /// under cate_code 6.
        /// </summary>
        private string Refresh_Sheet4(string _sWHERE)
        {
            string _sql = string.Empty;
            string _sDataType = string.Empty;

            if (m_BizMode == BizMode.SALE)
            {
                _sDataType = J3Main.Properties.Resources.Str00803;
            }
            else
            {
                _sDataType = J3Main.Properties.Resources.Str00804;
            }

            _sql = " SELECT a.ccode AS code, 0.0 AS cur_balance, 0.0 AS base_balance, '' AS cust_remarks";
            _sql += ", DATE_FORMAT(a.dealdate, '%Y-%m-%d') as dealdate";
            _sql += ", CONCAT('" + _sDataType + "','(', b.name, ')') AS pname";
            _sql += ", 0 AS qty, 0 AS price, a.total AS tot_amt, a.remarks, 0 AS remainAmount ";
            _sql += ", 1 AS data_type";
            if (GVar.ConfigDB.AddonBoxPrice)
                _sql += ", 0 AS box_price";
            _sql += " FROM (" + m_TableName2 + " as a";
            _sql += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " as b on (a.dealtype = b.code AND b.cate_code = 6" + GMod.GetTransWhr("b") + "))";
            _sql += " INNER JOIN customers as c on (a.ccode = c.code)";
            _sql += " WHERE a.dealdate BETWEEN '" + string.Format("{0:yyyy-MM-dd}", dtpDate.Text1) + "' AND '" + string.Format("{0:yyyy-MM-dd}", dtpDate.Text2) + "'";
            _sql += _sWHERE;
            _sql += " ORDER BY dealdate, code, data_type";

            return _sql;
        }

        /// <summary>
        /// Inserts an opening row at index 0 and writes a running balance into remainAmount of
        /// every row. The opening value is the prior net from m_dtTable2 plus the base_balance of
        /// the first item row. After that, item lines add their tot_amt and payments subtract it.
        /// Example: a prior net of 1000 and a base of 200 give 1200; a sale of 300 then makes 1500,
        /// and a payment of 100 makes 1400. Only item lines add to m_fSaleTotal.
        /// </summary>
        private void AddPreBalanceRow(DataTable _table)
        {
            //이월잔액 끼워 넣기
            int _rows = _table.Rows.Count;
            int _num = 0;
            double _dSaleTotal = 0;

            dataGrid1.BeginDataUpdate();
            DataRow _newRow = _table.NewRow();
            _newRow["pname"] = J3Main.Properties.Resources.Str05438;

            // Without a usable prior-sum row the opening is 0, and base_balance is not added
            // either.
            if (m_dtTable2 != null && m_dtTable2.Rows.Count > 0 && m_dtTable2.Rows[_num]["sumtot"].ToString() != string.Empty)
            {
                _newRow["remainAmount"] = double.Parse(m_dtTable2.Rows[_num]["sumtot"].ToString());
                // _num stays at 0 here; base_balance is read below from the first item row.
                _dSaleTotal = double.Parse(m_dtTable2.Rows[_num]["sumtot"].ToString());
                if (_table != null && _table.Rows.Count > 0)
                {
                    try
                    {
                        // Payment rows (data_type 1) carry 0 as base_balance, so they are skipped.
                        while (_num < _table.Rows.Count - 1 && GMod.ConvertToInt(_table.Rows[_num]["data_type"]) == 1)
                            _num++;
                        // If every row is a payment, the loop stops at the last one, whose
                        // base_balance is 0, so nothing is added. Any error here is ignored and
                        // the opening keeps just the prior net.
                        _newRow["remainAmount"] = GMod.ConvertToDouble(_newRow["remainAmount"]) + GMod.ConvertToDouble(_table.Rows[_num]["base_balance"]);
                        _dSaleTotal += GMod.ConvertToDouble(_table.Rows[_num]["base_balance"]);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            else
            {
                _newRow["remainAmount"] = 0.0;
                _dSaleTotal = 0.0;
            }

            // _rows was counted before the insert, so the loop below visits indexes 1 to _rows:
            // the original rows, each shifted down by one.
            _table.Rows.InsertAt(_newRow, 0);

            for (int i = 1; i <= _rows; i++)
            {
                // data_type 1 marks payment rows from Refresh_Sheet4; every other row is an item
                // line.
                if (GMod.ConvertToInt(_table.Rows[i]["data_type"]) != 1)
                {
                    _dSaleTotal += double.Parse(_table.Rows[i]["tot_amt"].ToString());
                    m_fSaleTotal += double.Parse(_table.Rows[i]["tot_amt"].ToString());
                }
                else
                {
                    _dSaleTotal -= double.Parse(_table.Rows[i]["tot_amt"].ToString());
                }
                _table.Rows[i]["remainAmount"] = _dSaleTotal;
            }
            dataGrid1.EndDataUpdate();
        }
        #endregion

        // see id begin       
        public void close_Event(object sender, EventArgs e)
        {
            // Closes the window; its signature fits a plain EventHandler.
            this.Close();
        }

        #region SeeID

        // Open SeeID columns width
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Restores the caller-ID panel state saved by chkLinkCID_Click. When the panel is open
            // the window widens to show dp2; otherwise it keeps the narrow width and hides dp2.
            chkLinkCID.IsChecked = Properties.Settings.Default.OpenSeeIDLink;

            if (chkLinkCID.IsChecked == true)
            {
                this.Width = 950;
                dp2.Visibility = Visibility.Visible;
            }
            else
            {
                this.Width = 555;
                dp2.Visibility = Visibility.Hidden;
            }

            // The web-link addon makes the window taller and shows the contacts panel, which
            // Refresh_CustContact fills.
            if (GVar.ConfigDB.AddonWeblink)
            {
                this.Height = 900;
                listViewLog.Height = 900;
                dpCust_contact.Visibility = Visibility.Visible;
            }

            // Restores the area-code option saved by chkDDD_Click.
            chkDDD.IsChecked = Properties.Settings.Default.SeeIDAreaCode;

            fbCustomersBuy.Focus();
        }

        /// <summary>
        /// The context-menu entries pass false, so they act only on the selected log entries.
        /// </summary>
        private void mnuCopy_Click(object sender, RoutedEventArgs e)
        {
            CopyLog(false);
        }

        private void mnuSave_Click(object sender, RoutedEventArgs e)
        {
            SaveLog(false);
        }

        private void mnuDelete_Click(object sender, RoutedEventArgs e)
        {
            DeleteLog(false);
        }

        private void mnuSelectAll_Click(object sender, RoutedEventArgs e)
        {
            listViewLog.SelectAll();
        }

        /// <summary>
        /// Enter on a log entry loads its customer. The entry is taken from the focused element's
        /// DataContext, so Enter elsewhere in the list does nothing. Ctrl+A selects all entries,
        /// Ctrl+C copies and Ctrl+S saves the selection, and Delete removes selected entries after
        /// confirmation.
        /// </summary>
        private void listViewLog_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    CIDManager.ListViewLog _log = (e.OriginalSource as FrameworkElement).DataContext as CIDManager.ListViewLog;
                    if (_log == null)
                        break;
                    fbCustomersBuy.SetTextCode(_log.logCCode, _log.logCName);
                    RefreshSheet();
                    break;
                case Key.A:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                        listViewLog.SelectAll();
                    break;
                case Key.C:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                        CopyLog(false);
                    break;
                case Key.S:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                        SaveLog(false);
                    break;
                case Key.Delete:
                    DeleteLog(false);
                    break;
            }
        }

        private void listViewLog_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            
            // Unlike Enter, a double click also updates the Add/Edit buttons and stores the
            // entry's phone number before reloading.
            CIDManager.ListViewLog _log = (e.OriginalSource as FrameworkElement).DataContext as CIDManager.ListViewLog;
            if (_log != null)
            {
                fbCustomersBuy.SetTextCode(_log.logCCode, _log.logCName);
                SetVisbleBtn(_log.logTellNo);
                RefreshSheet();
            }
       }

        /// <summary>
        /// Copies log entries to the clipboard, one ToString line each: true copies every entry,
        /// false only the selection. An empty list returns at once, and errors show in an
        /// information box.
        /// </summary>
        private void CopyLog(bool _isSelectAll)
        {
            try
            {
                if (listViewLog.Items.Count < 1)
                    return;

                // 수신이력 전체 클립보드에 복사
                StringBuilder sb = new StringBuilder();
                if (_isSelectAll)
                {
                    foreach (CIDManager.ListViewLog item in listViewLog.Items)
                        sb.AppendLine(item.ToString());
                }
                // 선택한 수신이력만 클립보드에 복사
                else
                {
                    foreach (CIDManager.ListViewLog item in listViewLog.SelectedItems)
                        sb.AppendLine(item.ToString());
                }
                Clipboard.SetText(sb.ToString());
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message, "");
            }
        }

        /// <summary>
        /// Writes log entries to a text file chosen in a save dialog that opens on the desktop. The
        /// writer appends in UTF-8, so picking an existing file adds lines to its end. Cancelling
        /// the dialog writes nothing.
        /// </summary>
        private void SaveLog(bool _isSelectAll)
        {
            try
            {
                if (listViewLog.Items.Count < 1)
                    return;

                // 다이얼로그 띄우기
                Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
                saveFileDialog.InitialDirectory = Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                saveFileDialog.Title = Properties.Resources.Str05516;
                saveFileDialog.DefaultExt = ".txt";
                saveFileDialog.Filter = "Text (*.txt)|*.txt;";
                if (saveFileDialog.ShowDialog() != true)
                    return;

                StreamWriter sw;
                sw = new StreamWriter(saveFileDialog.FileName, true, System.Text.Encoding.UTF8);
                
                // 수신이력 전체 텍스트 파일로 저장
                if (_isSelectAll)
                {
                    foreach (CIDManager.ListViewLog item in listViewLog.Items)
                        sw.WriteLine(item.ToString());
                }
                // 선택한 수신이력만 텍스트 파일로 저장
                else
                {
                    foreach (CIDManager.ListViewLog item in listViewLog.SelectedItems)
                        sw.WriteLine(item.ToString());
                }
                sw.Close();
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message, "");
            }
        }

        private void DeleteLog(bool _isSelectAll)
        {
            try
            {
                if (listViewLog.Items.Count < 1)
                    return;

                // The confirmation text depends on the scope; any answer but Yes aborts.
                if (MsgBox.ShowYesNo(_isSelectAll ? Properties.Resources.Str04404 : Properties.Resources.Str04405, "", false) != MessageBoxResult.Yes)
                    return;

                // 전체 수신이력 삭제
                if (_isSelectAll)
                {
                    listViewLog.Items.Clear();
                }
                // 선택한 수신이력만 삭제
                else
                {
                    // The selection is copied into an array first, because removing items changes
                    // SelectedItems while it is being enumerated.
                    foreach (object item in listViewLog.SelectedItems.Cast<object>().ToArray())
                        listViewLog.Items.Remove(item);
                }
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message, "");
            }
        }

        /// <summary>
        /// Shows or hides the caller-ID panel and resizes the window. It then refreshes the
        /// Add/Edit buttons with the stored phone number and saves the choice to user settings for
        /// Window_ContentRendered.
        /// </summary>
        private void chkLinkCID_Click(object sender, RoutedEventArgs e)
        {
            if (chkLinkCID.IsChecked == true)
            {
                dp2.Visibility = Visibility.Visible;
                this.Width = 900;
            }
            else
            {
                dp2.Visibility = Visibility.Hidden;
                this.Width = 555;
            }

            //매출등록 버튼 상태 설정
            SetVisbleBtn(m_sTelNo);

            Properties.Settings.Default.OpenSeeIDLink = chkLinkCID.IsChecked.Value;
            Properties.Settings.Default.Save();
        }
        
        /// <summary>
        /// Handles one incoming call entry. A known customer of the other mode (not BOTH) is
        /// forwarded: that mode's window is found by name or created, shown, and given the same
        /// entry, and this window stops there. Otherwise the entry goes to the top of the list and
        /// to the call log file, a known customer is loaded, and the buttons are updated. The
        /// topmost and popup-on-call settings then bring the window forward.
        /// </summary>
        public void InputSeeID(CIDManager.ListViewLog _log)
        {
            try
            {
                bool succ = false;
                string _sMsg = string.Empty;

                // 고객번호 또는 고객명 리스트에 대입
                if (_log.logCCode > 0)
                {
                    // 팝업창 열기 전에 매출매입 구분설정 체크하기
                    BizMode _TransType = _log.logBizMode;
                    if (_TransType != BizMode.BOTH)
                    {
                        if (m_BizMode != _TransType)
                        {
                            if (_TransType == BizMode.SALE)
                            {
                                CustomerLedgerInformalityWindow _win = ControlsUtil.GetExistWindow(typeof(CustomerLedgerInformalityWindow), BizMode.SALE.ToString()) as CustomerLedgerInformalityWindow;
                                if (_win == null)
                                {
                                    _win = new CustomerLedgerInformalityWindow(BizMode.SALE, this);
                                    _win.Show();
                                }
                                else
                                {
                                    _win.Show();
                                    _win.Focus();
                                }
                                _win.InputSeeID(_log);
                            }
                            else
                            {
                                CustomerLedgerInformalityWindow _win = ControlsUtil.GetExistWindow(typeof(CustomerLedgerInformalityWindow), BizMode.BUY.ToString()) as CustomerLedgerInformalityWindow;
                                if (_win == null)
                                {
                                    _win = new CustomerLedgerInformalityWindow(BizMode.BUY, this);
                                    _win.Show();
                                }
                                else
                                {
                                    _win.Show();
                                    _win.Focus();
                                }
                                _win.InputSeeID(_log);
                            }
                            return;
                        }
                    }

                    // The log line reads phone number, customer code in brackets, then name.
                    _sMsg = _sMsg + _log.logTellNo + " [" + _log.logCCode1 + "] " + _log.logCName;
                    succ = true;
                    fbCustomersBuy.SetTextCode(_log.logCCode, _log.logCName);
                }
                else
                {
                    _log.logCName = J3Main.Properties.Resources.Str05517; //미등록고객
                    _sMsg = _sMsg + _log.logTellNo + " " + _log.logCName;
                }

                // 리스트에 착신 이력 추가
                listViewLog.Items.Insert(0, _log);
                // Selecting index 0 highlights the newest entry.
                listViewLog.SelectedIndex = 0;

                WriteTelLog(_sMsg);

                if (succ)
                {
                    RefreshSheet();
                }

                SetVisbleBtn(_log.logTellNo);

                // With popup-on-call or topmost set, a minimized window is restored, or else shown
                // and focused, on each call; the normal setting leaves it as it is.
                if (location_topmost.IsChecked == true || location_popupcall.IsChecked == true)
                {
                    if (this.WindowState == WindowState.Minimized)
                    {
                        this.WindowState = WindowState.Normal;
                        this.Focus();
                    }
                    else
                    {
                        this.Show();
                        this.Focus();
                    }
                }
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message, "");
            }
        }

        #endregion

        //신규등록
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Opens the new-customer form prefilled with the stored phone number. On success the
            // picker takes the new code and name and the ledger reloads.
            CustomersSaveWindow _winAdd = new CustomersSaveWindow(SaveMode.ADDNEW, false);
            _winAdd.Owner = this.Owner;
            _winAdd.BizType = m_BizMode;
            _winAdd.SetTelNo(m_sTelNo);

            if ((bool)_winAdd.ShowDialog() == true)
            {
                fbCustomersBuy.SetTextCode(_winAdd.Code, _winAdd.comp_name);
                RefreshSheet();
            }
        }

        private void chkDDD_Click(object sender, RoutedEventArgs e)
        {
            // Stores the area-code option in user settings.
            Properties.Settings.Default.SeeIDAreaCode = chkDDD.IsChecked.Value;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Appends one line, stamped yyyy-MM-dd HH:mm:ss, to a text file in the application's base
        /// folder. Any write error is caught and ignored, and call handling goes on.
        /// </summary>
        private void WriteTelLog(string sLog)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now) + " " + sLog);

            string fullPathName = AppDomain.CurrentDomain.BaseDirectory + "\\CID수신목록.txt";

            try
            {
                System.IO.File.AppendAllText(fullPathName, sb.ToString());
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Enter in the contacts grid and a left double click on a contact row both go through the
        /// edit button, so editing has a single path.
        /// </summary>
        private void dataGrid2_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnEdit_Cust_contact);
                e.Handled = true;
            }
        }

        private void dataview2_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left)
                return;

            ControlsUtil.PerformClick(btnEdit_Cust_contact);
        }

        private void btnAdd_Cust_contact_Click(object sender, RoutedEventArgs e)
        {
            DataAdd();
        }

        private void btnEdit_Cust_contact_Click(object sender, RoutedEventArgs e)
        {
            DataEdit();
        }

        private void btnDel_Cust_contact_Click(object sender, RoutedEventArgs e)
        {
            DataDelete();
        }

        /// <summary>
        /// Opens the contact form for the current customer. Code "-1" with an empty m_dtTable2
        /// picks the first-save mode; code "-1" otherwise picks the new-customer mode; any other
        /// code picks the normal mode. The form reports back through SaveWindowHandler and
        /// CallHandlerNocode. After OK, the row for its seq is reloaded by RefreshSheetRow.
        /// </summary>
        private void DataAdd()
        {
            CustomerContactSaveWindow form = new CustomerContactSaveWindow(SaveMode.ADDNEW);
            form.Owner = this.Owner;
            form.Ccode = fbCustomersBuy.Code;                                   // 고객코드
            form.CallerHandler = new SaveWindowDelegate(SaveWindowHandler);
            form.CallHandlerNocode = new SaveNoCodeDelegate(CallHandlerNocode);

            if (fbCustomersBuy.Code == "-1" && m_dtTable2.Rows.Count == 0)
                form.contactSaveMode = CustomerContactSaveWindow.SaveType.NEW_SAVEFIRSTMODE;    // 신규고객 첫등록시
            else if (fbCustomersBuy.Code == "-1")
                form.contactSaveMode = CustomerContactSaveWindow.SaveType.NEW_SAVEMODE;         // 신규고객시
            else
                form.contactSaveMode = CustomerContactSaveWindow.SaveType.NOMAL_MODE;           // 기본 저장모드

            if (form.ShowDialog() != true)
                return;

            string _seq = form.Seq;      //추가한 seq 저장
            RefreshSheetRow(_seq, SaveMode.ADDNEW);
        }

        /// <summary>
        /// Callback from the contact form: the code it passes is used as a seq and reloaded as an
        /// added row.
        /// </summary>
        private void SaveWindowHandler(string _code, SaveMode _saveMode)
        {
            RefreshSheetRow(_code, SaveMode.ADDNEW);
        }

        private void DataEdit()
        {
            // GetRowKey returns null when no data row is focused.
            string _seq = GetRowKey(dataGrid2.View.FocusedRowHandle);
            if (_seq == null)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_EDIT_SELECT);
                return;
            }

            CustomerContactSaveWindow form = new CustomerContactSaveWindow(SaveMode.EDIT);
            form.Owner = this.Owner;

            // 신규등록건의 경우
            if (fbCustomersBuy.Code == "-1")
            {
                // save용 dt 넘겨주기
                form.m_dtTable = m_dtTable_CustContact;
                form.CallHandlerNocode = new SaveNoCodeDelegate(CallHandlerNocode);
                form.contactSaveMode = CustomerContactSaveWindow.SaveType.NEW_UPDATEMODE;       // 신규 수정모드
            }
            form.Ccode = fbCustomersBuy.Code;
            form.Seq = _seq;

            if (form.ShowDialog() == true)
                RefreshSheetRow(_seq, SaveMode.EDIT);
        }

        /// <summary>
        /// Renumbers the cached contacts 1 to n, then for a new entry (_seq "-1") imports the
        /// form's row as n+1. Example: three rows become "1", "2", "3" and the new row gets 4.
        /// Rebinding makes the grid show the result.
        /// </summary>
        private void CallHandlerNocode(DataRow _datarowNocde, string _seq)
        {
            for (int i = 0; i < m_dtTable_CustContact.Rows.Count; i++)
            {
                m_dtTable_CustContact.Rows[i]["seq"] = (i + 1).ToString();
            }
            //신규시에만 입력된 값 row add
            if (_seq == "-1")
            {
                _datarowNocde["seq"] = m_dtTable_CustContact.Rows.Count + 1;
                m_dtTable_CustContact.ImportRow(_datarowNocde);
            }
            dataGrid2.ItemsSource = m_dtTable_CustContact;
        }

        /// <summary>
        /// Base select for contacts. Callers append WHERE and ORDER BY clauses that use the alias
        /// "a".
        /// </summary>
        private string GetSelectSql()
        {
            string _sql = string.Empty;

            _sql = "SELECT a.*";

            _sql += " FROM customer_contact AS a ";

            return _sql;
        }

        /// <summary>
        /// Re-reads one contact by customer code and seq and merges it into the cache. ADDNEW
        /// imports it and selects the last grid row; EDIT passes it to GVar.Db.DataRowOverwrite. If
        /// no row comes back, the cache stays unchanged.
        /// </summary>
        private void RefreshSheetRow(string _seq, SaveMode _savemode)
        {
            DataRow row;
            string sql;
            sql = string.Format("{0} WHERE a.ccode = {1} AND a.seq = {2}", GetSelectSql(), fbCustomersBuy.Code, _seq);
            row = GVar.Db.GetDataRow(sql);
            if (row == null) return;

            switch (_savemode)
            {
                case SaveMode.ADDNEW:
                    m_dtTable_CustContact.ImportRow(row);
                    dataGrid2.SelectedItem = dataGrid2.GetRowByListIndex(m_dtTable_CustContact.Rows.Count - 1);
                    break;
                case SaveMode.EDIT:
                    GVar.Db.DataRowOverwrite(row, m_dtTable_CustContact);
                    break;
            }
        }

        /// <summary>
        /// Deletes the focused contact after confirmation. For a saved customer the database delete
        /// must succeed first; for "-1" only the cached row is removed. The success message shows
        /// before the cached row is dropped.
        /// </summary>
        private void DataDelete()
        {
            string _seq = GetRowKey(dataGrid2.View.FocusedRowHandle);
            if (_seq == null)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_DEL_SELECT);
                return;
            }
            if (MsgBox.ShowYesNo(J3Main.Properties.Resources.MSG_DEL_YN, J3Main.Properties.Resources.Str05225, false) == MessageBoxResult.No)
                return;
            if (fbCustomersBuy.Code != "-1")
            {
                if (!m_dbObject2.DeleteRow(fbCustomersBuy.Code, _seq, true))
                    return;
            }

            FloatMsg.Show(J3Main.Properties.Resources.MSG_DEL_SUCC, Owner);
            GVar.Db.DataRowDelete(m_dtTable_CustContact, _seq);
            dataGrid2.View.Focus();
        }

        /// <summary>
        /// A negative handle returns null. Otherwise it returns the value of the contact table's
        /// key field in that grid row, as text.
        /// </summary>
        private string GetRowKey(int _rowHandle)
        {
            if (_rowHandle < 0) return null;
            DataRowView row = dataGrid2.GetRow(_rowHandle) as DataRowView;
            return row.Row[m_dbObject2.KeyField].ToString();
        }

        /// <summary>
        /// 매춣등록,등록하기 버튼 보임 여부 설정
        /// </summary>
        private void SetVisbleBtn(string sTelno)
        {
            // Does nothing while the caller-ID panel is off, so m_sTelNo keeps its last value.
            if (chkLinkCID.IsChecked == false)
            {
                return;
            }

            // With no customer (null, "0" or empty code) the Add button shows; any other code,
            // including "-1", shows Edit.
            if (fbCustomersBuy.Code == null || fbCustomersBuy.Code == "0" || fbCustomersBuy.Code == "")
            {
                btnAdd.Visibility = Visibility.Visible;
                btnEdit.Visibility = Visibility.Collapsed;
            }
            else
            {
                btnAdd.Visibility = Visibility.Collapsed;
                btnEdit.Visibility = Visibility.Visible;
            }

            m_sTelNo = sTelno;
        }

        /// <summary>
        /// Works like btnEdit_Click, but the editor is asked to put focus on the memo field.
        /// </summary>
        private void btnEditMemo_Click(object sender, RoutedEventArgs e)
        {
            if (fbCustomersBuy.Code == string.Empty)
            {
                return;
            }

            string _sCode = fbCustomersBuy.Code;

            if (_sCode == null)
            {
                MessageBox.Show(this, J3Main.Properties.Resources.MSG_EDIT_SELECT);
                return;
            }

            CustomersSaveWindow _winEdit = new CustomersSaveWindow(SaveMode.EDIT, false);
            _winEdit.Code = _sCode;
            _winEdit.Owner = this.Owner;
            _winEdit.BizType = m_BizMode;
            _winEdit.IsSetMemoFocus = true;
            if ((bool)_winEdit.ShowDialog() == true)
            {
                RefreshSheet();
            }
        }

        //see id end
    }
}

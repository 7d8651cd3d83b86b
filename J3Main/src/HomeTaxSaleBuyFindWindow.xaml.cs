/*
 * Converts one purchase tax-invoice record from buy_h_tax_m, identified by the approval number
 * given to the constructor, into a purchase invoice built from unbilled purchase lines. On load it
 * fetches that record only if it is not yet linked (h_taxno null), then pre-selects the supplier
 * and tax type, and the first render runs the query automatically. Queries read buy_m/buy_d lines
 * with a null taxno, either one row per line (detail) or one row per customer and tax type
 * (summary). Selecting rows writes a buy_tax_m master and buy_tax_d details, stamps the source
 * lines and the buy_h_tax_m record with the new id, optionally builds an accounting voucher, and
 * drops the converted rows from the grid. Filter choices persist through m_cfgForm, and nearly
 * every filter change re-runs the query by raising btnQuery's Click.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;

using MjLib;
using MjWpfForms;
using MjWpfControls;

using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main
{
    /// <summary>
    /// HomeTaxSaleBuyFindWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class HomeTaxSaleBuyFindWindow : Window
    {
        /// <summary>
        /// Per-window settings store keyed by this type's name; Window_Loaded reads saved filter
        /// choices from it and the change handlers below write them back.
        /// </summary>
        private MjLib.IConfigManager          m_cfgForm = null;
        /// <summary>
        /// Grid layout settings tied to the form config's ID; applied in InitSpread and saved
        /// through MjSaveLayout on closing.
        /// </summary>
        private MjLib.IConfigManager          m_cfgGrid = null;

        /// <summary>
        /// Used only to read the id of the buy_tax_m row just inserted in PrnTaxNO.
        /// </summary>
        private SaleTaxTable m_dbObject = null;

        /// <summary>
        /// Rows currently bound to the grid. It is null until the first query, and btnSelect_Click
        /// refuses to run while it is null. Each refresh replaces it, and PrnTaxNO deletes
        /// converted rows from it by mkey.
        /// </summary>
        DataTable m_dtTable = null;
        /// <summary>
        /// The buy_h_tax_m record loaded by HomeTaxLoad. Row 0 supplies the approval number and tax
        /// type that BuyPrn_Check_New uses to stamp h_taxno after conversion.
        /// </summary>
        DataTable m_dtTable_HomeTax = null;
        CustomersFindWindow.Params m_parm_cust = null;

        /// <summary>
        /// Set to true by the summary refresh and false by the detail refresh. PrnTaxNO reads it to
        /// decide whether a detail's dealdate becomes the month's last day or stays the line's own
        /// day, so it must match the grid mode of the rows currently selected.
        /// </summary>
        private bool m_bPrnSum = false;
        /// <summary>
        /// Reset to 0 in HomeTaxLoad and written into buy_tax_m.card_yn for every master this
        /// window creates.
        /// </summary>
        private int m_iCard_yn = 0;
        /// <summary>
        /// Copied from h_recved_yn of the loaded record and written as recved_yn of the new master.
        /// </summary>
        private int m_iRecveid_yn = 0;
        /// <summary>
        /// Write date of the loaded record. It becomes buy_tax_m.writedate, and through that the
        /// voucher date, regardless of the purchase lines' own dates.
        /// </summary>
        private DateTime m_dWritedate;
        private DateTime m_dDealdate;

        /// <summary>
        /// Set to m_Code in HomeTaxLoad and written as etax_appv_no, which ties the new master back
        /// to the record's approval number.
        /// </summary>
        private string m_iEtax  = string.Empty;
        /// <summary>
        /// Approval number passed to the constructor; it selects the single buy_h_tax_m row this
        /// window works on.
        /// </summary>
        private string m_Code   = string.Empty;
        /// <summary>
        /// Remarks of the loaded record, written unchanged (escaped) into the new master.
        /// </summary>
        private string m_Bigo   = string.Empty;

        /// <summary>
        /// Office code set by the caller before the window loads. Window_Loaded uses it as the
        /// office combo's initial selection, and HomeTaxLoad uses it to restrict customer sync
        /// matches to that office.
        /// </summary>
        public int m_Ocode { get; set; } = 0;

        /// <summary>
        /// The constructor only prepares objects and stores the approval number; no record is read
        /// until Window_Loaded, because HomeTaxLoad sets radio buttons and the customer finder that
        /// must already be filled.
        /// </summary>
        public HomeTaxSaleBuyFindWindow(string _Code)
        {
            InitializeComponent();

            this.Title      = Properties.Resources.Str04189;
            this.Name       = BizMode.BUY.ToString();
            m_dbObject      = new SaleTaxTable(GVar.Db);
            // Because the config key is the type name, every instance of this window shares the
            // same saved filters.
            m_cfgForm       = GMod.GetUserConfig(GetType().Name);
            m_cfgGrid       = GMod.GetUserGridConfig(m_cfgForm.GetID());
            // Created empty here and filled in Window_Loaded once the office combo has a selected
            // value.
            m_parm_cust     = new CustomersFindWindow.Params("");

            m_Code          = _Code;
        }

        #region Windows
        /// <summary>
        /// Restores saved filters, fills the combos, sets the date range and then loads the record.
        /// If the record cannot be used, the window closes before any query runs.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When the shared loading step fails, the window closes immediately and none of the
            // setup below runs.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            // A saved value of "1" selects rdoLimit1. Any other value leaves the radio state as
            // declared, and the refresh methods then cap results to 10 rows only while rdoLimit0
            // is checked.
            if (m_cfgForm.GetValue("rdoLimit_Index", "0") == "1")
            {
                rdoLimit1.IsChecked = true;
            }

            {
            // The office combo has no leading "all" item and starts at m_Ocode, so the finder
            // parameters below can read a concrete office code from it.
            FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(
                false, 0, ""), FillComboBoxUtil.TopItemType.NONE, m_Ocode);

                // The customer finder is limited to the selected office, purchase-side customers,
                // and a single pick with no add-new option.
                m_parm_cust.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
                m_parm_cust.BizMode = BizMode.BUY;
                m_parm_cust.IsAllowMultiSelect = false;
                m_parm_cust.IsAllowAddNew = false;
                fbCustomers.Parms = m_parm_cust;

                // Each group combo gets a leading caption item and restores its saved value,
                // defaulting to "-1". The query builders filter by group only when SelectedIndex >
                // 0, so the caption item means no group filter.
                FillComboBoxUtil.Fill(cmbGroup1, CustomerCategoryTable.GetFillComboBoxData("customer_category")
                    , Properties.Resources.Str01661, m_cfgForm.GetValue("cmbGroup1", "-1"));
                FillComboBoxUtil.Fill(cmbGroup2, CustomerCategoryTable.GetFillComboBoxData("customer_category2")
                    , Properties.Resources.Str01663, m_cfgForm.GetValue("cmbGroup2", "-1"));
                FillComboBoxUtil.Fill(cmbGroup3, CustomerCategoryTable.GetFillComboBoxData("customer_category3")
                    , Properties.Resources.Str01664, m_cfgForm.GetValue("cmbGroup3", "-1"));

                // Index 0 filters the chosen employee against customers.charge_code and index 1
                // against charge_code2, in all three query builders.
                List<KeyValuePair<int, string>> coll = new List<KeyValuePair<int, string>>();
                coll.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str05645));
                coll.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str05646));
                CmbUserType.ItemsSource = coll;
                CmbUserType.SelectedIndex = int.Parse(m_cfgForm.GetValue("CmbUserType", "0").ToString());

                int itemp = 0;
                // A non-numeric saved value falls back to index 0. The Korean keys are the stored
                // setting names and must stay as written, because cmbOrderType_SelectionChanged
                // and cmbOrderIng_SelectionChanged save under the same keys.
                if (!int.TryParse(m_cfgForm.GetValue("정렬구분", "0"), out itemp)) itemp = 0;
                cmbOrderType.SelectedIndex = itemp;

                itemp = 0;
                if (!int.TryParse(m_cfgForm.GetValue("cmb0Skip", "0"), out itemp)) itemp = 0;
                cmb0Skip.SelectedIndex = itemp;

                itemp = 0;
                if (!int.TryParse(m_cfgForm.GetValue("정렬차순", "0"), out itemp)) itemp = 0;
                cmbOrderIng.SelectedIndex = itemp;

                // Restores the grid mode. If neither key is saved as "True", the XAML default
                // stays; if no mode radio is checked, btnQuery_Click runs no refresh at all.
                if(m_cfgForm.GetValue("rdoGrid_Sum", false.ToString()) == true.ToString()) rdoGrid_Sum.IsChecked = true;
                else if (m_cfgForm.GetValue("rdoGrid_Detail", false.ToString()) == true.ToString()) rdoGrid_Detail.IsChecked = true;
            }

            // Grid columns are configured before InitFormConfig(false) sets the date range. The
            // false argument keeps it from querying here; the automatic query happens in
            // Window_ContentRendered.
            InitSpread();
            InitFormConfig(false);

            // False means the query failed or no unlinked record matched, for example when h_taxno
            // is already set. The user is told and the window closes.
            if(HomeTaxLoad() == false)
            {
                MessageBox.Show("국세청자료를 가져오는데 오류가 발생하였거나\n해당 자료는 이미 매입자료와 연결이 되어 있습니다.", "확인");
                Close();
            }
        }

        /// <summary>
        /// Number formats for the amount columns come from the configured decimal places: quantity
        /// uses OptQtyDecNum and the money columns use OptPriceDecNum.
        /// </summary>
        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);

            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, true, false, true);
            dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, true, false, true);
            dataGrid1.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptPriceDecNum, true, false, true);
            dataGrid1.SetColumnTypeNumber("vat", GVar.ConfigDB.OptPriceDecNum, true, false, true);
            dataGrid1.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptPriceDecNum, true, false, true);
        }

        /// <summary>
        /// Reads the record for m_Code, copies its header values into fields, sets the tax-type
        /// radio, and fills the customer finder when a matching customer exists. It returns false
        /// only when the record itself is missing; a customer that cannot be found still returns
        /// true.
        /// </summary>
        private bool HomeTaxLoad()
        {
            int        iVatType  = 0;
            string       sSyncCode = string.Empty;
            // The derived table b maps customer names to codes within office m_Ocode. It takes
            // customers_h_sync entries that have no customers_h_sync2 override (the LEFT JOIN with
            // c.midx IS NULL), plus all customers_h_sync2 entries. The record's h_comp_name is
            // matched against custname, and IFNULL yields '' when nothing matches. If several
            // mappings share the name, several rows return and only row 0 is used.
            string       sSql         = "SELECT";
                sSql      += " a.h_appv_no, a.h_tax_type, a.h_writedate, a.h_issuedate, a.h_transdate,";
                sSql      += " a.h_comp_name, h_recved_yn, a.h_sup_amt, a.h_vat, a.h_tot_amt, a.h_remarks, a.h_comp_sn";
                sSql      += ", IFNULL(b.ccode,'') as syncccode ";
                sSql      += " FROM (buy_h_tax_m AS a";
                sSql      += " LEFT JOIN";
                sSql      += " (";
                sSql      += " SELECT a.ccode, a.custname";
                sSql      += " FROM customers_h_sync AS a";
                sSql      += " INNER JOIN customers AS b ON a.ccode = b.code";
                sSql += " AND b.ocode = " + m_Ocode.ToString();
                sSql      += " LEFT JOIN customers_h_sync2 AS c ON a.ccode = c.ccode WHERE c.midx IS NULL";
                sSql      += " UNION ALL";
                sSql      += " SELECT a.ccode, a.custname";
                sSql      += " FROM customers_h_sync2 AS a";
                sSql += " INNER JOIN customers AS b ON a.ccode = b.code AND b.ocode = " + m_Ocode.ToString();
                sSql      += " ) AS b ON a.h_comp_name = b.custname)";
                sSql      += " WHERE";
                sSql += " a.h_appv_no = '" + SqlText(m_Code) + "'";
                sSql      += " AND a.h_taxno IS NULL";

            m_dtTable_HomeTax = GVar.Db.GetDataTable(sSql);
            // A null result or an empty result both return false, and Window_Loaded then closes
            // the window.
            if (m_dtTable_HomeTax == null) return false;
            if (m_dtTable_HomeTax.Rows.Count == 0) return false;

            m_iCard_yn = 0;
            m_iRecveid_yn = int.Parse(m_dtTable_HomeTax.Rows[0]["h_recved_yn"].ToString());
            m_iEtax = m_Code;
            m_Bigo = m_dtTable_HomeTax.Rows[0]["h_remarks"].ToString();
            // Unboxing cast: h_writedate must come back as a non-null DateTime.
            m_dWritedate = (DateTime)m_dtTable_HomeTax.Rows[0]["h_writedate"];

            iVatType = int.Parse(m_dtTable_HomeTax.Rows[0]["h_tax_type"].ToString());

            sSyncCode = m_dtTable_HomeTax.Rows[0]["syncccode"].ToString();

            // Tax type 0 checks the tax-free radio and 1 checks the taxable radio; other values
            // leave the radios as they are. These radios also filter every query and stamp, so the
            // first search shows only lines of the record's tax type.
            if (iVatType == 0) rdoVat_Free.IsChecked = true;
            else if (iVatType == 1) rdoVat_Tax.IsChecked = true;

            System.Data.DataTable dtTemp = null;
            sSql = "SELECT a.code, a.comp_name";
            sSql += " FROM customers AS a";
            sSql += " WHERE";

            // Without a sync mapping, the customer is found by business number. The comp_sn <> ''
            // guard stops a record with an empty number from matching every customer that also has
            // an empty number.
            if (sSyncCode == "")
            {
                sSql += " a.comp_sn = '" + SqlText(m_dtTable_HomeTax.Rows[0]["h_comp_sn"].ToString()) + "'";
                sSql += " AND a.comp_sn <> ''";
            }
            else sSql += " a.code = " + sSyncCode;

            dtTemp = GVar.Db.GetDataTable(sSql);
            // A failed or empty lookup still counts as success: the window stays open with no
            // customer chosen, and the user must pick one before btnQuery_Click will run.
            if (dtTemp == null) return true;
            if (dtTemp.Rows.Count <= 0) return true;

            // Filling the finder here lets Window_ContentRendered see a customer code and start
            // the first query without user action.
            fbCustomers.SetTextCode(dtTemp.Rows[0]["code"].ToString(), dtTemp.Rows[0]["comp_name"].ToString());

            return true;
        }

        /// <summary>
        /// Runs after Window_Loaded has completed, so a customer preset by HomeTaxLoad triggers one
        /// automatic query once the window is visible.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (fbCustomers.Code != "" && fbCustomers.Code != null)
            {
                ControlsUtil.PerformClick(btnQuery);
            }
        }

        /// <summary>
        /// 창 종료시 실행할 작업 정의
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Saves the window settings and then the grid layout, so the next instance starts with
            // the same view.
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();
        }


        /// <summary>
        /// Esc closes the window and F5 runs the query, but only when no modifier key is held; in
        /// every other case the key passes through untouched.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:        //[ESC] 창닫기
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;

                case Key.F5:        //검색
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;
            }
        }
        #endregion

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Runs the query for the current filters. A customer is mandatory: without one the grid is
        /// left as it is. Otherwise the grid and its selection are cleared first, so a failing
        /// refresh does not leave stale rows selectable for conversion.
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            if (fbCustomers.Code == "" || fbCustomers.Code == null)
            {
                MessageBox.Show("거래처를 선택하여 주십시오", "확인");
                return;
            }
            if (m_dtTable != null) m_dtTable = null;
            dataGrid1.ItemsSource = null;
            dataGrid1.SelectedItems.Clear();

            this.Cursor = System.Windows.Input.Cursors.Wait;

            // Both conditions are checked separately, but the mode radios are exclusive, so at
            // most one refresh runs; with neither checked the grid stays empty.
            if (rdoGrid_Sum.IsChecked == true)   RefreshSheet_Sum_New();
            if (rdoGrid_Detail.IsChecked == true) RefreshSheet_Detail_New();

            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        #region RefreshSheet
        /// <summary>
        /// Loads one row per customer and tax type, groups the grid by the customer label, and
        /// reports an empty result. It also sets m_bPrnSum, which makes PrnTaxNO write month-end
        /// dates.
        /// </summary>
        private void RefreshSheet_Sum_New()
        {
            m_bPrnSum = true;
            string strSQL = GetSqlSelect_Sum_New();

            strSQL+=" ORDER BY a.comp_name, a.ccode, a.tax_yn";

            // With rdoLimit0 checked, the statement is wrapped by MakeSqlLimit with a limit of 10
            // rows.
            if(rdoLimit0.IsChecked == true) strSQL = GVar.Db.MakeSqlLimit(strSQL,10);

            // Any earlier table is disposed before the new result replaces it; the grid rebinds on
            // the next line.
            if (m_dtTable != null) m_dtTable.Dispose();
            m_dtTable = GVar.Db.GetDataTable(strSQL, false);

            // mkey becomes the primary key so that PrnTaxNO can remove converted rows by their
            // mkey values through DataRowDelete.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "mkey");

            dataGrid1.ItemsSource = m_dtTable;

            if (m_dtTable.Rows.Count > 0)
            {

                // Grouping is applied only when rows exist. comp_name_real is built in SQL
                // according to cmbOrderType, and its sort direction follows cmbOrderIng: index 0
                // is ascending, anything else descending.
                col_comp_name_real.Name = "거래처명";
                dataGrid1.Columns["comp_name_real"].GroupIndex = 0;

                if (cmbOrderIng.SelectedIndex == 0)
                {
                    dataGrid1.Columns["comp_name_real"].SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
                }
                else
                {
                    dataGrid1.Columns["comp_name_real"].SortOrder = DevExpress.Data.ColumnSortOrder.Descending;
                }

                dataGrid1.ExpandAllGroups(); // 그룹 확장
            }

            // Only the summary refresh shows the floating "no rows" message; the detail refresh
            // stays silent on an empty result.
            if (m_dtTable.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
            }

        }


        /// <summary>
        /// Builds the summary SELECT without ORDER BY. Derived table a holds the filtered detail
        /// lines, b counts the lines per customer and tax type under the same filters, and c resets
        /// the row counter. Joining a to b on customer and tax type and grouping gives one row per
        /// customer and tax type, carrying summed amounts and a product caption.
        /// </summary>
        private string GetSqlSelect_Sum_New()
        {
            string strSQL = string.Empty;

            strSQL = "";
            strSQL = " SELECT ";
            // The MySQL user variable @RNUM numbers the result rows to form mkey. The cross join
            // with (SELECT @RNUM:=0) resets it on every run, so keys restart at 1.
            strSQL += " @RNUM:=@RNUM + 1 AS mkey, ";
            strSQL += " a.ocode,  ";
            strSQL += " a.ccode AS code, a.code1, a.comp_sn, a.comp_name, a.tax_yn,  ";
            // Tax type 0 and 1 get their own labels, and any other value gets the third label. The
            // labels feed tax_name, which InnerPrn_MutilValidate and PrnTaxNO compare to decide
            // how many invoices a selection produces.
            strSQL += " CASE a.tax_yn WHEN 0 THEN '면세' WHEN 1 THEN '과세' ELSE '영세' END AS tax_name, '' AS pnorm,  ";
            // The latest deal month as 'yyyy-MM'. In summary mode PrnTaxNO parses this and stores
            // that month's last day as the detail's dealdate.
            strSQL += " DATE_FORMAT(max(a.dealdate), '%Y-%m') AS dealdate,  ";
            // b.cnt is the line count minus one. For 3 lines, cnt is 2 and pname becomes the
            // alphabetically first name followed by the suffix and 2. For a single line, cnt is 0
            // and only the name is shown.
            strSQL += " CASE b.cnt WHEN 0 THEN min(a.pname) ELSE CONCAT(min(a.pname),' 외 ',b.cnt,'건') END AS pname, '' AS unit, 0 AS qty, 0 AS price,  ";
            strSQL += " SUM(a.sup_amt) AS sup_amt,  ";
            strSQL += " SUM(a.vat) AS vat,  ";
            strSQL += " SUM(a.tot_amt) AS tot_amt, ";
            strSQL += " SUM(a.sup_amt) AS sup_amt_back,  ";
            strSQL += " SUM(a.vat) AS vat_back,  ";
            strSQL += " SUM(a.tot_amt) AS tot_amt_back ";
            strSQL += " , '' as gcode, '' as const_name ";
            // The grid's group column is built here. Index 0 shows code1 in brackets followed by
            // the name, 1 shows the name in brackets followed by code1, and 2 shows the business
            // number in brackets followed by the name.
            if (cmbOrderType.SelectedIndex == 0)
            {
                strSQL += " , CONCAT('[',a.code1,']',' ',a.comp_name) AS comp_name_real";
            }
            else if (cmbOrderType.SelectedIndex == 1)
            {
                strSQL += " , CONCAT('[',a.comp_name,']',' ',a.code1) AS comp_name_real";
            }
            else if (cmbOrderType.SelectedIndex == 2)
            {
                strSQL += " , CONCAT('[',a.comp_sn,']',' ',a.comp_name) AS comp_name_real";
            }
            strSQL += " FROM ( ";
            strSQL += " SELECT  ";
            strSQL += " a.midx, a.dealdate, a.ccode, c.code1, c.comp_sn, ";
            strSQL += " c.comp_name, ";
            // An empty pnorm leaves the product name bare; otherwise the spec is appended in
            // parentheses.
            strSQL += " a.ocode, CASE b.pnorm WHEN '' THEN b.pname  ELSE CONCAT(b.pname,'(',b.pnorm,')') END AS pname, b.pnorm AS pnorm, ";
            strSQL += " b.qty, b.price, b.sup_amt, b.vat, b.dc, b.tot_amt, b.tax_type AS tax_yn ";
            strSQL += " FROM buy_m a ";
            strSQL += " INNER JOIN buy_d b ON a.midx = b.midx  ";
            strSQL += " INNER JOIN customers c ON a.ccode = c.code ";
            strSQL += " WHERE ";
            // Only lines not yet attached to a purchase invoice are listed; BuyPrn_Check_New sets
            // taxno on converted lines, so they drop out of later queries.
            strSQL += " b.taxno is null ";
            // Filters by office only when SelectedIndex > 0, so the office at index 0 adds no
            // office condition.
            if (cmbOffice.SelectedIndex > 0)
            {
                strSQL += string.Format(" AND a.ocode = {0}", cmbOffice.SelectedValue)  ;
            }
            // The date range comes from the picker's two text values and is quoted as a string
            // range on a.dealdate.
            strSQL += string.Format(" and a.dealdate between '{0}' and '{1}'", dtpDate.Text1, dtpDate.Text2);
            if (CmbUserType.SelectedIndex == 0)
            {
                if (fbEmployees.Code != "" && fbEmployees.Code != null)
                {
                    strSQL += string.Format(" and c.charge_code = {0}", fbEmployees.Code);
                }
            }
            else if (CmbUserType.SelectedIndex == 1)
            {
                if (fbEmployees.Code != "" && fbEmployees.Code != null)
                {
                    strSQL += string.Format(" and c.charge_code2 = {0}", fbEmployees.Code);
                }
            }

            // Users without the total-customer permission (in the add-on mode) or the
            // other-customer view permission see only customers whose charge_code is their own
            // user code.
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                if (!GVar.Auth.IsEnabledTotalCustomerYn) strSQL += string.Format(" and c.charge_code = {0}", GVar.LoginUser.UserCode);
            }
            else
            {
                if (!GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE)) strSQL += string.Format(" and c.charge_code = {0}", GVar.LoginUser.UserCode);
            }

            //거래처 선택
            if (fbCustomers.Code != "" && fbCustomers.Code != null)
            {
                // btnQuery_Click requires a customer, so in practice this condition is always
                // present and the summary covers one customer.
                strSQL += string.Format(" and c.code = {0}", fbCustomers.Code);
            }

            //거래처 그룹 1
            if (cmbGroup1.SelectedIndex > 0)
            {
                strSQL += string.Format(" AND c.cust_cate_code = {0}", cmbGroup1.SelectedValue);
            }

            //거래처 그룹 2
            if (cmbGroup2.SelectedIndex > 0)
            {
                strSQL += string.Format(" AND c.cust_cate2_code = {0}", cmbGroup2.SelectedValue);
            }

            //거래처 그룹 3
            if (cmbGroup3.SelectedIndex > 0)
            {
                strSQL += string.Format(" AND c.cust_cate3_code = {0}", cmbGroup3.SelectedValue);
            }


            // The three tax radios are exclusive, so at most one tax_type condition is added; with
            // none checked, every tax type is listed.
            if (rdoVat_Tax.IsChecked == true)
            {
                strSQL += string.Format(" and b.tax_type = 1", new object[0]);
            }
            if (rdoVat_Free.IsChecked == true)
            {
                strSQL += string.Format(" and b.tax_type = 0", new object[0]);
            }
            if (rdoVat_Zero.IsChecked == true)
            {
                strSQL += string.Format(" and b.tax_type = 2", new object[0]);
            }
            // Subquery b repeats each condition of a, so that its count covers the same set of
            // lines that a aggregates for each customer and tax type.
            strSQL += " ) a, ";
            strSQL += " (SELECT a.ccode, b.tax_type AS tax_yn, DATE_FORMAT(max(a.dealdate), '%Y-%m') AS dealdate, COUNT(*) - 1 AS cnt ";
            strSQL += " FROM buy_m a ";
            strSQL += " INNER JOIN buy_d b ON a.midx = b.midx ";
            strSQL += " INNER JOIN customers c ON a.ccode = c.code ";
            strSQL += " WHERE ";
            strSQL += " b.taxno is null ";

            if (cmbOffice.SelectedIndex > 0)
            {
                strSQL += string.Format(" AND a.ocode = {0}", cmbOffice.SelectedValue);
            }
            strSQL += string.Format(" and a.dealdate between '{0}' and '{1}'", dtpDate.Text1, dtpDate.Text2);
            if (CmbUserType.SelectedIndex == 0)
            {
                if (fbEmployees.Code != "" && fbEmployees.Code != null)
                {
                    strSQL += string.Format(" and c.charge_code = {0}", fbEmployees.Code);
                }
            }
            else if (CmbUserType.SelectedIndex == 1)
            {
                if (fbEmployees.Code != "" && fbEmployees.Code != null)
                {
                    strSQL += string.Format(" and c.charge_code2 = {0}", fbEmployees.Code);
                }
            }

            if (GVar.ConfigDB.AddonMarsaYn)
            {
                if (!GVar.Auth.IsEnabledTotalCustomerYn) strSQL += string.Format(" and c.charge_code = {0}", GVar.LoginUser.UserCode);
            }
            else
            {
                if (!GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE)) strSQL += string.Format(" and c.charge_code = {0}", GVar.LoginUser.UserCode);
            }

            //거래처 선택
            if (fbCustomers.Code != "" && fbCustomers.Code != null)
            {
                strSQL += string.Format(" and c.code = {0}", fbCustomers.Code);
            }

            //거래처 그룹 1
            if (cmbGroup1.SelectedIndex > 0)
            {
                strSQL += string.Format(" AND c.cust_cate_code = {0}", cmbGroup1.SelectedValue);
            }

            //거래처 그룹 2
            if (cmbGroup2.SelectedIndex > 0)
            {
                strSQL += string.Format(" AND c.cust_cate2_code = {0}", cmbGroup2.SelectedValue);
            }

            //거래처 그룹 3
            if (cmbGroup3.SelectedIndex > 0)
            {
                strSQL += string.Format(" AND c.cust_cate3_code = {0}", cmbGroup3.SelectedValue);
            }

            if (rdoVat_Tax.IsChecked == true)
            {
                strSQL += string.Format(" and b.tax_type = 1", new object[0]);
            }
            if (rdoVat_Free.IsChecked == true)
            {
                strSQL += string.Format(" and b.tax_type = 0", new object[0]);
            }
            if (rdoVat_Zero.IsChecked == true)
            {
                strSQL += string.Format(" and b.tax_type = 2", new object[0]);
            }
            // Counting per customer and tax type matches the outer join keys, so each summary row
            // gets the count of its own lines.
            strSQL += " GROUP BY a.ccode, b.tax_type ";
            strSQL += " ) b, ";
            strSQL += " ( SELECT @RNUM:=0) AS c ";
            strSQL += " WHERE a.ccode = b.ccode  ";
            strSQL += " AND a.tax_yn = b.tax_yn  ";
            // b.cnt and a.ocode are grouping keys so they can be selected. The product caption
            // takes MIN over the group, and the amounts are sums over the group.
            strSQL += " GROUP BY a.ccode, a.code1, a.comp_sn, a.comp_name, a.tax_yn, b.cnt, a.ocode ";

            // 무거래 제거
            if (cmb0Skip.SelectedIndex == 0)
            {
                // cmb0Skip index 0 removes summary rows whose summed total is zero. Zero-amount
                // lines inside a non-zero group are still counted and stay included.
                strSQL += string.Format(" HAVING SUM(a.tot_amt) <> 0", new object[0]);
            }

            return strSQL;
        }


        /// <summary>
        /// Loads one row per purchase line and groups the grid the same way as the summary. It
        /// clears m_bPrnSum, so PrnTaxNO keeps each line's own date.
        /// </summary>
        private void RefreshSheet_Detail_New()
        {
            m_bPrnSum = false;

            string strSQL = GetSqlSelect_Detail_New();

            // Sorting by customer, tax type, date, midx and seq keeps the lines of one customer
            // and tax type together in deal order.
            strSQL += " ORDER BY a.comp_name, a.code, a.tax_yn, a.dealdate, a.midx, a.seq";

            if (rdoLimit0.IsChecked == true) strSQL = GVar.Db.MakeSqlLimit(strSQL, 10);

            if (m_dtTable != null) m_dtTable.Dispose();
            m_dtTable = GVar.Db.GetDataTable(strSQL, false);

            GVar.Db.CreateTablePrimaryKey(m_dtTable, "mkey");

            dataGrid1.ItemsSource = m_dtTable;

            if (m_dtTable.Rows.Count > 0)
            {

                col_comp_name_real.Name = "거래처명";
                dataGrid1.Columns["comp_name_real"].GroupIndex = 0;

                if (cmbOrderIng.SelectedIndex == 0)
                {
                    dataGrid1.Columns["comp_name_real"].SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
                }
                else
                {
                    dataGrid1.Columns["comp_name_real"].SortOrder = DevExpress.Data.ColumnSortOrder.Descending;
                }
                
                dataGrid1.ExpandAllGroups(); // 그룹 확장
            }
        }

        /// <summary>
        /// Builds the detail SELECT. Each row carries midx and seq, which BuyPrn_Check_New uses to
        /// stamp exactly that line. The inner join on product_m supplies the unit, so lines whose
        /// product code has no product_m row are not listed.
        /// </summary>
        private string GetSqlSelect_Detail_New()
        {
            string strSQL = string.Empty;

            strSQL = "";
            // mkey is numbered as in the summary query, with the counter reset by the derived
            // table at the end.
            strSQL = " select @RNUM:=@RNUM + 1 as mkey, a.* ";
            if (cmbOrderType.SelectedIndex == 0)
            {
                strSQL += " , CONCAT('[',a.code1,']',' ',a.comp_name) AS comp_name_real";
            }
            else if (cmbOrderType.SelectedIndex == 1)
            {
                strSQL += " , CONCAT('[',a.comp_name,']',' ',a.code1) AS comp_name_real";
            }
            else if (cmbOrderType.SelectedIndex == 2)
            {
                strSQL += " , CONCAT('[',a.comp_sn,']',' ',a.comp_name) AS comp_name_real";
            }
            strSQL += " from ( ";
            strSQL += " select ";
            strSQL += "   a.ocode, ";
            strSQL += "   a.ccode as code, ";
            strSQL += "   c.code1,  ";
            strSQL += "   c.comp_sn, ";
            strSQL += "   c.comp_name, ";
            strSQL += "   b.tax_type as tax_yn,  ";
            // A null tax type gets the label for 0, while tax_yn itself stays null.
            strSQL += "   CASE IFNULL(b.tax_type,0) WHEN 0 THEN '면세' WHEN 1 THEN '과세' ELSE '영세' END as tax_name,   ";
            // The full day as 'yyyy-MM-dd'. Because of this, InnerPrn_MutilValidate in detail mode
            // only accepts selections that all share the same day.
            strSQL += "   date_format(a.dealdate, '%Y-%m-%d') as dealdate,  ";
            strSQL += "   CASE b.pnorm WHEN '' THEN b.pname  ELSE CONCAT(b.pname,'(',b.pnorm,')') END AS pname, b.pnorm AS pnorm, d.unit, ";
            strSQL += "   b.qty, b.price,";
            strSQL += "   b.sup_amt AS sup_amt,  ";
            strSQL += "   b.vat AS vat,  ";
            strSQL += "   b.tot_amt AS tot_amt, ";
            strSQL += "   b.midx,  ";
            strSQL += "   b.seq, ";
            strSQL += "   b.sup_amt AS sup_amt_back,  ";
            strSQL += "   b.vat AS vat_back,  ";
            strSQL += "   b.tot_amt AS tot_amt_back ";
            strSQL += " , '' as gcode, '' as const_name ";
            strSQL += " FROM buy_m a";
            strSQL += " INNER JOIN buy_d b ON a.midx = b.midx";
            strSQL += " INNER JOIN customers c ON a.ccode = c.code";
            strSQL += " INNER JOIN product_m d on b.pcode = d.code";
            strSQL += " WHERE ";
            strSQL += " b.taxno is null ";
            if (cmbOffice.SelectedIndex > 0)
            {
                strSQL += string.Format(" AND a.ocode = {0}", cmbOffice.SelectedValue );
            }
            strSQL += string.Format(" and a.dealdate between '{0}' and '{1}'", dtpDate.Text1, dtpDate.Text2);

            // The detail mode skips zero-total lines one by one, while the summary mode drops only
            // groups whose total is zero.
            if (cmb0Skip.SelectedIndex == 0)
            {
                strSQL += string.Format(" and b.tot_amt <> 0", new object[0]);
            }

            if (CmbUserType.SelectedIndex == 0)
            {
                if (fbEmployees.Code != "" && fbEmployees.Code != null)
                {
                    strSQL += string.Format(" and c.charge_code = {0}", fbEmployees.Code);
                }
            }
            else if (CmbUserType.SelectedIndex == 1)
            {
                if (fbEmployees.Code != "" && fbEmployees.Code != null)
                {
                    strSQL += string.Format(" and c.charge_code2 = {0}", fbEmployees.Code);
                }
            }
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                if (!GVar.Auth.IsEnabledTotalCustomerYn) strSQL += string.Format(" and c.charge_code = {0}", GVar.LoginUser.UserCode);
            }
            else
            {
                if (!GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE)) strSQL += string.Format(" and c.charge_code = {0}", GVar.LoginUser.UserCode);
            }

            //거래처 선택
            if (fbCustomers.Code != "" && fbCustomers.Code != null)
            {
                strSQL += string.Format(" and c.code = {0}", fbCustomers.Code);
            }

            //거래처 그룹 1
            if (cmbGroup1.SelectedIndex > 0)
            {
                strSQL += string.Format(" AND c.cust_cate_code = {0}", cmbGroup1.SelectedValue);
            }

            //거래처 그룹 2
            if (cmbGroup2.SelectedIndex > 0)
            {
                strSQL += string.Format(" AND c.cust_cate2_code = {0}", cmbGroup2.SelectedValue);
            }

            //거래처 그룹 3
            if (cmbGroup3.SelectedIndex > 0)
            {
                strSQL += string.Format(" AND c.cust_cate3_code = {0}", cmbGroup3.SelectedValue);
            }

            if (rdoVat_Tax.IsChecked == true)
            {
                strSQL += string.Format(" and b.tax_type = 1", new object[0]);
            }
            if (rdoVat_Free.IsChecked == true)
            {
                strSQL += string.Format(" and b.tax_type = 0", new object[0]);
            }
            if (rdoVat_Zero.IsChecked == true)
            {
                strSQL += string.Format(" and b.tax_type = 2", new object[0]);
            }

            // The counter reset is cross joined after the inner select, so mkey restarts at 1 for
            // each query.
            strSQL += " ) as a, (select @RNUM:=0) as b";

            return strSQL;
        }
        #endregion

        /// <summary>
        /// RemovedItems is empty for the first selection made while the combo is filled, so only a
        /// real change by the user re-runs the query.
        /// </summary>
        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            if (cmbOffice.Items.Count == 0) return;

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Saves the radio state and re-runs the query, which adds this tax-type condition. The
        /// same pattern follows for tax-free and zero-rated.
        /// </summary>
        private void rdoVat_Tax_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("rdoVat_Tax", rdoVat_Tax.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void rdoVat_Free_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("rdoVat_Free", rdoVat_Free.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void rdoVat_Zero_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("rdoVat_Zero", rdoVat_Zero.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Saves the choice, but re-queries only when an employee is chosen, since without one the
        /// user-type choice adds no condition.
        /// </summary>
        private void CmbUserType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            m_cfgForm.SetValue("CmbUserType", CmbUserType.SelectedIndex.ToString());

            if (fbEmployees.Code != string.Empty) btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Re-queries whether or not the employee lookup succeeded, so clearing the employee also
        /// widens the result.
        /// </summary>
        private void fbEmployees_AfterFind(object sender, bool succ)
        {
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// A successful lookup runs the query; a failed one clears the grid and its selection,
        /// matching what btnQuery_Click does before it refreshes.
        /// </summary>
        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            if (succ == true)
            {
                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
            else
            {
                if (m_dtTable != null) m_dtTable = null;
                dataGrid1.ItemsSource = null;
                dataGrid1.SelectedItems.Clear();
            }
        }

        /// <summary>
        /// Saves the chosen group value. When nothing is selected, the previously saved value, or
        /// "-1", is written back unchanged. Either way the query runs again.
        /// </summary>
        private void cmbGroup1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            if (cmbGroup1.Items.Count == 0) return;

            if (cmbGroup1.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbGroup1", cmbGroup1.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbGroup1", m_cfgForm.GetValue("cmbGroup1", "-1"));
            }

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbGroup2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            if (cmbGroup2.Items.Count == 0) return;

            if (cmbGroup2.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbGroup2", cmbGroup2.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbGroup2", m_cfgForm.GetValue("cmbGroup2", "-1"));
            }

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbGroup3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            if (cmbGroup3.Items.Count == 0) return;

            if (cmbGroup3.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbGroup3", cmbGroup3.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbGroup3", m_cfgForm.GetValue("cmbGroup3", "-1"));
            }

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// The customer label is built inside the SQL, so changing the label format needs a new
        /// query rather than a grid refresh.
        /// </summary>
        private void cmbOrderType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            m_cfgForm.SetValue("정렬구분", cmbOrderType.SelectedIndex.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// The saved index sets the group sort direction after the next refresh: 0 is ascending and
        /// anything else descending.
        /// </summary>
        private void cmbOrderIng_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            m_cfgForm.SetValue("정렬차순", cmbOrderIng.SelectedIndex.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Index 0 means skip zero totals, through HAVING in summary mode and through a WHERE
        /// condition in detail mode and in the summary-mode stamp.
        /// </summary>
        private void cmb0Skip_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            if (cmb0Skip.Items.Count == 0) return;

            m_cfgForm.SetValue("cmb0Skip", cmb0Skip.SelectedIndex.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Switching modes saves the choice and re-queries, which also updates m_bPrnSum for the
        /// next conversion.
        /// </summary>
        private void rdoGrid_Sum_Click(object sender, RoutedEventArgs e)
        {
            SetRdoGridNum();
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void rdoGrid_Detail_Click(object sender, RoutedEventArgs e)
        {
            SetRdoGridNum();
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Always writes both keys as opposites, so Window_Loaded restores exactly the mode that
        /// was last active.
        /// </summary>
        private void SetRdoGridNum()
        {
            if (rdoGrid_Sum.IsChecked == true)
            {
                m_cfgForm.SetValue("rdoGrid_Sum", "True");
                m_cfgForm.SetValue("rdoGrid_Detail", "False");
            }
            else if (rdoGrid_Detail.IsChecked == true)
            {
                m_cfgForm.SetValue("rdoGrid_Sum", "False");
                m_cfgForm.SetValue("rdoGrid_Detail", "True");
            }
        }

        #region 그리드 관련 함수
        /// <summary>
        /// When Enter moves focus to a column, a column that cannot be edited is skipped by moving
        /// on again. Each move raises this event once more, so a run of read-only columns is passed
        /// one column at a time. Mouse and Tab moves are left alone.
        /// </summary>
        private void dataGrid1_CurrentColumnChanged(object sender, DevExpress.Xpf.Grid.CurrentColumnChangedEventArgs e)
        {
            if (this.IsInitialized == false) return;

            if (Keyboard.IsKeyDown(Key.Return) == false && dataGrid1.IsEnterKeyPressed == false) return;

            if (IsTabStopColumn(e.NewColumn.FieldName) == false)
            {
                dataview.MoveNextCell();
            }
        }

        /// <summary>
        /// 해당 컬럼이 TAB 이동이 가능한 컬럼인지 확인합니다.
        /// </summary>
        /// <param name="_fieldName">확인할 컬럼의 FieldName</param>
        /// <returns>TAB 이동이 가능하면 true | 불가능하면 false</returns>
        private bool IsTabStopColumn(string _fieldName)
        {
            // An unknown field name counts as not a tab stop, so Enter navigation moves past it.
            if (dataGrid1.Columns[_fieldName] == null) return false;

            bool b = true;
            // Only an explicit False for AllowEditing blocks a column; Default and True both count
            // as tab stops.
            if ((DevExpress.Utils.DefaultBoolean)dataGrid1.Columns[_fieldName].GetValue(DevExpress.Xpf.Grid.GridColumn.AllowEditingProperty) == DevExpress.Utils.DefaultBoolean.False)
            {
                b = false;
            }
            return b;
        }

        /// <summary>
        /// 셀의 편집기가 보여질 때 발생하는 이벤트
        /// </summary>
        /// <param name="sender">Grid control</param>
        /// <param name="e">cellEditor 속성 및 입력 이벤트 관련된 파라미터 제공</param>
        private void dataview_ShowingEditor(object sender, DevExpress.Xpf.Grid.ShowingEditorEventArgs e)
        {
            var row = (System.Data.DataRowView)e.Row;
        }

        /// <summary>
        /// 셀의 값이 변경되면 발생하는 이벤트
        /// </summary>
        /// <param name="sender">Grid control</param>
        /// <param name="e">OldValue, Value, RowHandle속성 등 제공</param>
        private void dataview_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            // Compares the two boxed values by reference, so the early return applies only when
            // both refer to the same object.
            if (e.OldValue == e.Value) return;

            // Grouping and sorting change row handles, so the handle is mapped to its position in
            // the bound list before the DataTable row is fetched.
            int listIndex = dataGrid1.GetListIndexByRowHandle(e.RowHandle);
            DataRow row = m_dtTable.Rows[listIndex];
            if (CellValueChange(row, e.Column.FieldName, listIndex) == false)
            {
                // A false result rolls back the row's pending edits; CellValueChange as shown
                // always returns true.
                row.RejectChanges();
            }

            // Update Group Summary
            dataGrid1.UpdateGroupSummary();
            dataGrid1.UpdateTotalSummary();
        }

        /// <summary>
        /// 특정 컬럼의 그리드 셀의 값 변경시 처리하는 이벤트 함수
        /// </summary>
        /// <param name="_dtRow">DataTable의 Datarow</param>
        /// <param name="_fieldName">변경된 셀의 컬럼</param>
        /// <param name="_listindex">변경된 셀의 행번호</param>
        /// <returns></returns>
        private bool CellValueChange(DataRow _dtRow, string _fieldName, int _listindex)
        {
            // Text edits to pname, pnorm and unit are accepted immediately, so they become current
            // values that later inserts read and that RejectChanges can no longer undo. Editing
            // tot_amt recalculates supply amount and VAT. Other columns keep their edits pending.
            switch (_fieldName)
            {
                case "pname":
                case "pnorm":
                case "unit":
                    _dtRow.AcceptChanges();
                    break;
                case "tot_amt":
                    CellValueChanged_Total(_dtRow);
                    break;

            }
            return true;
        }

        /// <summary>
        /// Splits an edited total into supply amount and VAT. Tax types 0 and 2 carry no VAT, so
        /// the supply amount equals the total. Type 1 takes the VAT out of the VAT-inclusive total
        /// with FnPrice.CalcVatIncluding and keeps the rest as the supply amount, so sup_amt + vat
        /// always equals tot_amt. For example, if it returns 1000 for 11000, sup_amt becomes 10000.
        /// </summary>
        private bool CellValueChanged_Total(DataRow _dtRow)
        {
            int iRoundType = GVar.ConfigDB.OptTaxRoundType;
            double sup_amt = 0;
            double vat = 0;
            int tax_yn = 1;
            // Unboxing cast: the tot_amt column must hold a double, otherwise the edit throws
            // here.
            double tot_amt = (double)_dtRow["tot_amt"];
            if (int.Parse(_dtRow["tax_yn"].ToString()) == 0) // 면세
            {
                tax_yn = 0;
            }
            else if (int.Parse(_dtRow["tax_yn"].ToString()) == 1) // 과세
            {
                tax_yn = 1;
            }
            else if (int.Parse(_dtRow["tax_yn"].ToString()) == 2) // 영세
            {
                tax_yn = 0;
            }
            if (tax_yn == 0)    // 면세
            {
                sup_amt = tot_amt;
                vat = 0;
            }
            else                // 과세
            {
                vat = FnPrice.CalcVatIncluding(tot_amt);
                sup_amt = tot_amt - vat;
            }
            _dtRow["sup_amt"] = sup_amt;
            _dtRow["vat"] = vat;
            _dtRow.AcceptChanges();
            return true;
        }
        #endregion

        #region 매입계산서 변환
        /// <summary>
        /// Conversion needs a loaded table and at least one selected row. On success, setting
        /// DialogResult to true also closes this dialog window.
        /// </summary>
        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            if (m_dtTable == null)
            {
                MessageBox.Show(Properties.Resources.Str05649, Properties.Resources.Str01055);
                return;
            }
            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show(Properties.Resources.Str05652, Properties.Resources.Str01055);
                return;
            }

            if (InnerPrn() == true)
            {
                DialogResult = true;
            }
        }

        /// <summary>
        /// Runs the two checks, then the conversion, and puts the cursor back on every path. When
        /// PrnTaxNO fails, the user sees a floating message instead of a dialog box.
        /// </summary>
        private bool InnerPrn()
        {
            this.Cursor = System.Windows.Input.Cursors.Wait;

            bool b = false;

            if (InnerPrn_Validate() == false)
            {
                this.Cursor = System.Windows.Input.Cursors.Arrow;
                return b;
            }
            if (InnerPrn_MutilValidate() == false)
            {
                this.Cursor = System.Windows.Input.Cursors.Arrow;
                return b;
            }

            if (PrnTaxNO() == false)
            {
                b = false;

                FloatMsg.Show(Properties.Resources.Str05663, this);
            }
            else
            {
                b = true;
            }

            this.Cursor = System.Windows.Input.Cursors.Arrow;
            return b;
        }

        /// <summary>
        /// Rejects the selection when any taxable line (tax_yn "1") has zero VAT but a non-zero
        /// total; for example, a total of 5000 with VAT 0 stops the conversion. Zero-total lines
        /// pass.
        /// </summary>
        private bool InnerPrn_Validate()
        {
            foreach (System.Data.DataRowView row in dataGrid1.SelectedItems)
            {
                if (row.Row["tax_yn"].ToString() == "1" && double.Parse(row.Row["vat"].ToString()) == 0 && double.Parse(row.Row["tot_amt"].ToString()) != 0)
                {
                    MessageBox.Show(Properties.Resources.Str05664, Properties.Resources.Str01055);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Counts how often the key (customer code, dealdate text, tax label) changes from one
        /// selected row to the next. More than one key means more than one invoice, which is
        /// refused, so PrnTaxNO creates exactly one master. Selecting A,A gives cnt 1 and is
        /// accepted; selecting A,B gives 2 and is refused.
        /// </summary>
        private bool InnerPrn_MutilValidate()
        {
            int cnt = 0;
            int icode = -1;
            int icod2;
            string dealdate = "";
            string dealdate2;
            string taxname = "";
            string taxname2;
            foreach (System.Data.DataRowView row in dataGrid1.SelectedItems)
            {
                icod2 = int.Parse(row.Row["code"].ToString());
                dealdate2 = row.Row["dealdate"].ToString();
                taxname2 = row.Row["tax_name"].ToString();

                // The starting values -1 and "" never equal a real row's key, so the first row
                // always counts as one key. The loop stops at the next change once cnt exceeds 1.
                if (icod2 != icode || dealdate2 != dealdate || taxname2 != taxname)
                {
                    if (cnt > 1)
                    {
                        break;
                    }
                    icode = icod2;
                    dealdate = dealdate2;
                    taxname = taxname2;
                    cnt++;
                }
            }
            if (cnt > 1)
            {
                MessageBox.Show("선택한 매입자료로 생성되는 계산서가 1건 이상입니다.\n\n다시 선택하여 주십시오.", "확인");
                return false;
            }

            return true;
        }
        /// <summary>
        /// Walks the selection in order. A master is inserted whenever the key changes, and after
        /// validation that happens only for the first row. Each row then becomes a detail with an
        /// increasing seq and is linked to the master. Vouchers are built afterwards and the
        /// converted rows leave the grid. Returns false when the master or a detail insert fails,
        /// or when linking fails.
        /// </summary>
        private bool PrnTaxNO()
        {
            bool b = false;

            int icod=-1, icod2 =-1;
            string vat_type;
            string dealdate, dealdate2;
            string taxname, taxname2;
            string strSQL     = string.Empty;


            double dqty = 0;
            double dprice = 0;
            double dsupamt = 0;
            double dvat = 0;
            double dtotamt = 0;

            int seq = 0;
            int nIDX = 0;

            string s_midx = string.Empty;
            string s_grid_midx=string.Empty;

            icod=-1;
            dealdate = "";
            taxname = "";

            seq = 0;

            foreach (System.Data.DataRowView row in dataGrid1.SelectedItems)
            {
                icod2 = int.Parse(row.Row["code"].ToString());
                dealdate2 = row.Row["dealdate"].ToString();
                taxname2 = row.Row["tax_name"].ToString();
                vat_type = row.Row["tax_yn"].ToString();
                dqty = double.Parse(row.Row["qty"].ToString());
                dprice = double.Parse(row.Row["price"].ToString());
                dsupamt = double.Parse(row.Row["sup_amt"].ToString());
                dvat = double.Parse(row.Row["vat"].ToString());
                dtotamt = double.Parse(row.Row["tot_amt"].ToString());

                if (icod2 != icod || dealdate2 != dealdate || taxname2 != taxname)
                {
                    icod = icod2;
                    dealdate = dealdate2;
                    taxname = taxname2;
                    seq = 0;

                    // insert master
                    strSQL = "INSERT INTO buy_tax_m (ocode, immd_yn, tax_type, ccode, writedate, ";
                    strSQL += "blank, remarks, recved_yn, card_yn, etax_appv_no, cng_reason, ";
                    strSQL += "data_created, data_creator,data_updater) VALUES (";
                    // Unboxing cast: the office combo's SelectedValue must be an int.
                    strSQL += (int)cmbOffice.SelectedValue;
                    strSQL += ", " + 0;
                    // tax_yn text is inserted as a number, so the master's tax_type equals the
                    // selected lines' tax type.
                    strSQL += ", " + vat_type;
                    strSQL += ", " + icod;
                    // The date comes from the loaded record, so the invoice is dated like the
                    // record and not like the purchase lines.
                    strSQL += ", '" + m_dWritedate.ToString("yyyy-MM-dd") + "'";
                    strSQL += ", " + 0;
                    strSQL += ", '" + SqlText(m_Bigo) + "'";
                    strSQL += ", " + m_iRecveid_yn;
                    strSQL += ", " + m_iCard_yn;
                    strSQL += ", '" + SqlText(m_iEtax) + "'";
                    strSQL += ", ''";               // cng_reason
                    strSQL += ", NOW()";            // data_created
                    strSQL += ", " + GVar.LoginUser.UserCode;       // data_creator
                    strSQL += ", " + GVar.LoginUser.UserCode;       // data_updater
                    strSQL += " )";

                    // If the master insert affects no rows, nothing has been written for this
                    // selection yet and the method stops with false.
                    if (GVar.Db.ExecuteNonQuery(strSQL) <= 0) return false;

                    // nIDX is the master id that all following details, both stamps, the voucher
                    // and the interface lookup refer to.
                    nIDX = m_dbObject.GetLastID();

                    // Ids are collected with a leading comma, for example ",57". The voucher step
                    // strips the first character before splitting.
                    s_midx += string.Format(",{0}", nIDX.ToString());

                    b = true;
                }

                // seq restarts at 0 for each new master, so the first detail gets seq 1.
                seq++;

                // 상세 Table
                strSQL = string.Empty;
                strSQL = "INSERT INTO buy_tax_d ( midx, seq, dealdate, pname, pnorm, unit, ";
                strSQL += "qty, price, sup_amt, vat, remarks, ";
                strSQL += "data_created, data_creator,data_updater) VALUES (";
                strSQL += " " + nIDX;
                strSQL += ", " + seq;
                // In summary mode the 'yyyy-MM' text is parsed as a day of that month, and
                // LastDayOfMonthToString turns it into that month's last day. In detail mode the
                // full day is kept as 'yyyy-MM-dd'.
                if (m_bPrnSum == true) // 세금계산서 - dealdate - 월마지막일로 변경
                {
                    strSQL += ", '" + DateTimeUtil.LastDayOfMonthToString(DateTime.Parse(row.Row["dealdate"].ToString())) + "'";
                }
                else // 세금계산서 - dealdate - 일자로 변경
                {
                    strSQL += ", '" + DateTime.Parse(row.Row["dealdate"].ToString()).ToString("yyyy-MM-dd") + "'";
                }

                // Text values are escaped by SqlText before being quoted; numbers are appended
                // with the default double-to-string formatting.
                strSQL += ", '" + SqlText(row.Row["pname"].ToString()) + "'";
                strSQL += ", '" + SqlText(row.Row["pnorm"].ToString()) + "'";
                strSQL += ", '" + SqlText(row.Row["unit"].ToString()) + "'";
                strSQL += ", " + dqty;
                strSQL += ", " + dprice;
                strSQL += ", " + dsupamt;
                strSQL += ", " + dvat;
                strSQL += ", ''"; // remarks
                strSQL += ", NOW()";    // data_created
                strSQL += ", " + GVar.LoginUser.UserCode;    // data_creator
                strSQL += ", " + GVar.LoginUser.UserCode;    // data_updater
                strSQL += " )";

                // Returning false here also skips voucher creation and grid removal, so the
                // selected rows stay in the grid.
                if (GVar.Db.ExecuteNonQuery(strSQL) <= 0)
                {
                    // Undo what was already written for this master so no partial invoice remains.
                    foreach (string sUndo in new[] { "UPDATE buy_h_tax_m SET h_taxno = NULL WHERE h_taxno = @idx", "UPDATE buy_d SET taxno = NULL WHERE taxno = @idx",
                                                     "DELETE FROM buy_tax_d WHERE midx = @idx", "DELETE FROM buy_tax_m WHERE midx = @idx" })
                    {
                        GVar.Db.ExecuteNonQuery(sUndo, new[] { GVar.Db.CreateDbParameter("@idx", nIDX) });
                    }
                    return false;
                }

                b = true;

                // A failed link ends the loop with b false. The code after the loop still runs, so
                // vouchers are built for the masters in s_midx and only the rows collected so far
                // leave the grid.
                if (BuyPrn_Check_New(row, nIDX) == false)
                {
                    b = false;
                    break;
                }

                // A row's mkey is recorded only after its line has been linked, so only linked
                // rows are removed from the grid.
                s_grid_midx += string.Format(",{0}", row.Row["mkey"].ToString());

                b = true;
            }

            //....Button 1 - 회계 전표 생성
            if (GVar.ConfigDB.GetValue("세금계산서회계자동생성(매입)", true.ToString()) == true.ToString())
            {
                // btnSelect_Click guarantees a non-empty selection, and the first row always
                // inserts a master or returns, so s_midx is non-empty here. Distinct keeps each
                // master from being vouchered twice.
                string[] s_midxx = s_midx.Substring(1).Split(new char[] { ',' }).Distinct().ToArray();
                for (int i = 0; i < s_midxx.Length; i++)
                {
                    InsertAccountbook_Det(int.Parse(s_midxx[i].ToString()), false);
                }

                //...인터페이스 
                if (GVar.Db.DbUser == "sampleuser1" || GVar.Db.DbUser == "sampleuser2")
                {
                    strSQL = string.Empty;
                    strSQL = "SELECT accountbook_code FROM buy_tax_m WHERE midx = " + nIDX.ToString();
                    DataRow drMaster = GVar.Db.GetDataRow(strSQL);
                    if (drMaster != null)
                    {
                        modAmaranth10.Instance.TransInsert(GMod.ConvertToInt(drMaster["accountbook_code"]));
                    }
                }
            }

            //....dataTable Remove
            if (s_grid_midx != string.Empty)
            {
                string[] s_grid_midxx = s_grid_midx.Substring(1).Split(new char[] { ',' });
                for (int i = 0; i < s_grid_midxx.Length; i++)
                {
                    GVar.Db.DataRowDelete(m_dtTable, s_grid_midxx[i]); // 그리드에서 해당 데이타 줄 삭제
                }
            }
            return b;
        }

        /// <summary>
        /// Stamps the purchase lines behind one selected row with the new master id, then stamps
        /// the loaded record with the same id. In summary mode it covers all unbilled lines of that
        /// customer and tax type within the date range and office, skipping zero totals when
        /// cmb0Skip is 0. In detail mode it stamps the single line given by midx and seq.
        /// </summary>
        private bool BuyPrn_Check_New(System.Data.DataRowView _rowv, int _iNewCode)
        {
            bool b = false;

            string strSQL = string.Empty;
            string strWhere = string.Empty;

            strWhere = "";
            strWhere = " where";
            strWhere += " b.taxno is null ";
            // The shared WHERE is used only by the summary branch, and it repeats the date and
            // office conditions of the summary query.
            strWhere += string.Format(" and a.dealdate between '{0}' and '{1}'", dtpDate.Text1, dtpDate.Text2);  

            if (cmbOffice.SelectedIndex > 0)
            {
                strWhere += string.Format(" AND a.ocode = {0}", cmbOffice.SelectedValue);
            }

            // Exactly one branch fills strSQL because the mode radios are exclusive; with neither
            // checked, the statement stays empty.
            if (rdoGrid_Sum.IsChecked == true)
            {
                strSQL = "";
                strSQL = " update buy_m as a ";
                strSQL += " inner join buy_d as b on a.midx = b.midx set ";
                strSQL += " b.taxno = " + _iNewCode.ToString();
                strSQL += strWhere;
                strSQL += " and a.ccode = " + int.Parse(_rowv.Row["code"].ToString()).ToString();
                strSQL += " and b.tax_type = " + int.Parse(_rowv.Row["tax_yn"].ToString()).ToString();

                if (cmb0Skip.SelectedIndex == 0)
                {
                    strSQL += string.Format(" and b.tot_amt <> 0", new object[0]);
                }
            }

            if (rdoGrid_Detail.IsChecked == true)
            {
                strSQL = "";
                strSQL = " update buy_m as a ";
                strSQL += " inner join buy_d as b on a.midx = b.midx set ";
                strSQL += " b.taxno = " + _iNewCode.ToString();
                strSQL += " where";
                strSQL += "     b.midx = " + int.Parse(_rowv.Row["midx"].ToString()).ToString();
                strSQL += " and b.seq = " + int.Parse(_rowv.Row["seq"].ToString()).ToString();

                if (cmb0Skip.SelectedIndex == 0)
                {
                    strSQL += string.Format(" and b.tot_amt <> 0", new object[0]);
                }
            }

            // An update that touches no lines, for example when the line already carries a taxno,
            // returns false and stops PrnTaxNO's loop.
            if (GVar.Db.ExecuteNonQuery(strSQL) <= 0) return false;

            b = true;

            // Links the record to the new master by approval number and tax type, which excludes
            // it from HomeTaxLoad from now on. It repeats for every detail with the same value,
            // and its result is not checked.
            strSQL = "";
            strSQL = "UPDATE buy_h_tax_m SET";
            strSQL += " h_taxno = " + _iNewCode.ToString();
            strSQL += " WHERE";
            strSQL += " h_appv_no = '" + SqlText(m_dtTable_HomeTax.Rows[0]["h_appv_no"].ToString()) + "'";
            strSQL += " AND h_tax_type = " + m_dtTable_HomeTax.Rows[0]["h_tax_type"].ToString();

            GVar.Db.ExecuteNonQuery(strSQL);

            return b;
        }

        /// <summary>
        /// SQL 문자열 리터럴에 넣을 값을 이스케이프합니다.
        /// </summary>
        private static string SqlText(string _value)
        {
            if (_value == null) return string.Empty;
            return _value.Replace("\\", "\\\\").Replace("'", "''");
        }
        #endregion 매입계산서 변환


        /// <summary>
        /// Saves the limit choice, 1 for rdoLimit1 and 0 otherwise, and runs the query again.
        /// </summary>
        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            int nIndex = 0;
            if (rdoLimit1.IsChecked == true) nIndex = 1;

            m_cfgForm.SetValue("rdoLimit_Index", nIndex.ToString());

            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// The option window edits the same settings store; after confirmation the saved date range
        /// is applied again and, if a customer is set, the query runs.
        /// </summary>
        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            HomeTaxSaleBuyFindOptionWindow wnd = new HomeTaxSaleBuyFindOptionWindow(m_cfgForm);
            wnd.Owner = Owner;

            if (wnd.ShowDialog() == true)
            {
                InitFormConfig(true);
            }
        }

        #region InitFormConfig
        // 메소드 파라미터 _isRefresh => 설정 변경 후 초기화 로직을 추가하면서 새로고침을 할 것인가 결정하는 파라미터
        private void InitFormConfig(bool _isRefresh)
        {
            // 날짜 설정
            {
                // The date range type is stored under this section name as its numeric value ("D"
                // format). Enum.TryParse accepts either a name or a number, and an unreadable
                // value keeps FROM_YESTERDAY.
                string sectionName = Properties.Resources.Str04186;
                TermSettingType type = TermSettingType.FROM_YESTERDAY;

                if (System.Enum.TryParse<TermSettingType>(m_cfgForm.GetValue(sectionName, type.ToString("D")), out TermSettingType input))
                {
                    type = input;
                }

                GMod.ApplyTermSetting(type, dtpDate);
            }

            // Only the options dialog passes true; Window_Loaded passes false and leaves the first
            // query to Window_ContentRendered.
            if (_isRefresh)
            {
                if (fbCustomers.Code != "" && fbCustomers.Code != null)
                {
                    ControlsUtil.PerformClick(btnQuery);
                }
            }
        }
        #endregion


        #region 전표관련 함수
        /// <summary>
        /// 매입 / 매입계산서 1개에 대한 분개데이터 생성함수
        /// </summary>
        private void InsertAccountbook_Det(int _iNidx, bool _bOption = false)
        {
            string strSql     = string.Empty;
            string strRemark  = string.Empty;
            bool bSaleYn = false;

            DataTable dt;
            DataTable dt2; //전체
            DataTable dt3; //저장용

            AccountBookCreate dbObject = new AccountBookCreate(GVar.Db);

            double dAmt       = 0;
            double dVat       = 0;
            double dAAmt      = 0;
            double dAVat      = 0;


            // 1. 해당 데이터에 대한 권한체크
            if (_bOption == true)
            {
                bSaleYn = false; // 옵션 버튼을 클릭시에는 기존 처리과정을 그대로 진행하여 그대로 누적처리합니다.
            }
            else
            {
                // True when at least one linked purchase line belongs to a buy_m with acnt_stat 2;
                // in that case both the remark and the amounts skip those purchases.
                bSaleYn = GetSaleAccountbookYn(_iNidx);
            }

            // 2. 전표생성(buy_tax_m)에 대한 매입 일자를 Query하여 저장합니다.
            strSql = "SELECT a.writedate FROM buy_tax_m AS a WHERE a.midx = " + _iNidx.ToString();
            dt = GVar.Db.GetDataTable(strSql);
            if (dt == null) return;
            if (dt.Rows.Count == 0) return;
            DateTime sendDate = (DateTime)dt.Rows[0]["writedate"];

            // 3. 전표내의 적요 문구를 생성합니다(buy_tax_d 첫건을 가져와 적요문구를 설정합니다.
            string sRemark = string.Empty;
            int pnameCnt = 0;

            // Default remark made of a resource prefix, the master id and "]". It is replaced
            // whenever product names are found below.
            sRemark = Properties.Resources.Str05660 + _iNidx.ToString() + "]";

            // Remark: the first product name among linked purchases that are not yet vouchered,
            // followed by the count of the other names; for three names the count is 2. Amounts:
            // the already-vouchered purchases' supply and VAT totals are read into dAAmt and dAVat
            // so they are subtracted later.
            if (bSaleYn == true)
            {
                strSql = "SELECT d.pname";
                strSql += " FROM buy_m AS m";
                strSql += " INNER JOIN buy_d AS d ON m.midx = d.midx";
                strSql += " WHERE d.taxno = " + _iNidx.ToString();
                strSql += " AND m.acnt_stat <> 2";
                strSql += " ORDER BY d.seq";
                DataTable dtTemp = GVar.Db.GetDataTable(strSql);
                if (dtTemp != null)
                {
                    pnameCnt = dtTemp.Rows.Count;
                    if (pnameCnt > 0)
                    {
                        sRemark = dtTemp.Rows[0]["pname"].ToString();
                        if (pnameCnt > 1)
                        {
                            pnameCnt = pnameCnt - 1;

                            sRemark = sRemark + Properties.Resources.Str04418 + pnameCnt.ToString() + Properties.Resources.Str03460;
                        }

                    }
                }

                // 회계전표 처리된 매입건의 금액을 조회합니다.
                strSql = "SELECT a.midx, a.ccode, b.code, a.sumamt, a.sumvat";
                strSql += " FROM";
                strSql += " (SELECT d.taxno AS midx, m.ccode, SUM(d.sup_amt) AS sumamt, SUM(d.vat) AS sumvat";
                strSql += " FROM buy_m AS m";
                strSql += " INNER JOIN buy_d AS d ON m.midx = d.midx";
                strSql += " WHERE d.taxno = " + _iNidx.ToString();
                strSql += " AND m.acnt_stat = 2";
                strSql += " GROUP BY d.taxno, m.ccode) as a";
                strSql += " INNER JOIN account_cust AS b ON a.ccode = b.ccode";
                dt2 = GVar.Db.GetDataTable(strSql);

               // Only the first row is used. Without a matching account_cust row the deductions
               // stay 0.
               if (dt2 != null && dt2.Rows.Count > 0)
                {
                    dAAmt = (double)dt2.Rows[0]["sumamt"];
                    dAVat = (double)dt2.Rows[0]["sumvat"];
                }
            }
            else
            {
                // Without vouchered purchases, the remark comes from the invoice's own details in
                // seq order, using the same first name plus count format.
                strSql = "SELECT d.pname";
                strSql += " FROM buy_tax_m AS m";
                strSql += " INNER JOIN buy_tax_d AS d ON m.midx = d.midx";
                strSql += " WHERE";
                strSql += " m.midx = " + _iNidx.ToString();
                strSql += " ORDER BY d.seq";
                DataTable dtTemp = GVar.Db.GetDataTable(strSql);
                if (dtTemp != null)
                {
                    pnameCnt = dtTemp.Rows.Count;
                    if (pnameCnt > 0)
                    {
                        sRemark = dtTemp.Rows[0]["pname"].ToString();
                        if (pnameCnt > 1)
                        {
                            pnameCnt = pnameCnt - 1;

                            sRemark = sRemark + Properties.Resources.Str04418 + pnameCnt.ToString() + Properties.Resources.Str03460;
                        }

                    }
                }
            }

            // 4. 자동전표생성 상단부를 생성처리합니다.
            strRemark = "25100"; // 미착품

            // Sums the invoice details and joins account_cust for the account customer code and
            // customers for acnt_code_buy. If either join finds nothing, the query returns no row
            // and no voucher is created.
            strSql = "SELECT a.midx, a.ccode, b.code, a.sumamt, a.sumvat, c.acnt_code_buy";
            strSql += " FROM";
            strSql += " (((SELECT m.midx, m.ccode, SUM(sup_amt) AS sumamt, SUM(vat) AS sumvat";
            strSql += " FROM buy_tax_m AS m";
            strSql += " INNER JOIN buy_tax_d AS d ON m.midx = d.midx";
            strSql += " WHERE m.midx = " + _iNidx.ToString();
            strSql += " GROUP BY m.midx, m.ccode) AS a";
            strSql += " INNER JOIN account_cust AS b ON a.ccode = b.ccode)";
            strSql += " INNER JOIN customers AS c ON a.ccode = c.code)";
            dt3 = GVar.Db.GetDataTable(strSql);

            if (dt3 == null) return;
            if (dt3.Rows.Count == 0) return;

            dAmt = (double)dt3.Rows[0]["sumamt"];
            dVat = (double)dt3.Rows[0]["sumvat"];

            // Nets out amounts already vouchered; for an invoice of 10000 + 1000 with 4000 + 400
            // vouchered, the voucher covers 6000 + 600.
            dAmt = dAmt - dAAmt;
            dVat = dVat - dAVat;

            // When every linked purchase is already vouchered the net is zero, and no voucher is
            // written.
            if (bSaleYn == true && dAmt + dVat == 0)
            {
                return;
            }

            // The credit account is the customer's own purchase account code from acnt_code_buy.
            strRemark = dt3.Rows[0]["acnt_code_buy"].ToString();


            // The voucher master is dated with the invoice's writedate and belongs to the selected
            // office. The second argument is an unboxing cast, so the combo value must be an int.
            int iAutoNidx = dbObject.CreateMaster((DateTime)dt.Rows[0]["writedate"], (int)cmbOffice.SelectedValue,
                DataInputPath.ACNT_AUTO_TAX_BUY, -1, "");

            // The debit side carries the net supply amount and, when non-zero, the net VAT on a
            // second line. The single credit line holds their sum, so debits and credits balance,
            // for example 6000 + 600 against 6600.
            dbObject.AddDetail(AccountBookType.Debit, "14600", dAmt, 0, sRemark.ToString(), dt3.Rows[0]["code"].ToString(), -1, 0);
            if (dVat != 0)
            {
                dbObject.AddDetail(AccountBookType.Debit, "13500", dVat, 0, sRemark.ToString(), dt3.Rows[0]["code"].ToString(), -1, 0);
            }

            dbObject.AddDetail(AccountBookType.Credit, strRemark, dAmt + dVat, 0, sRemark.ToString(), dt3.Rows[0]["code"].ToString(), -1, 0);

            //buy_tax_m 의 accountbook_code 에 자동전표번호를 부여
            strSql = "update buy_tax_m set";
            strSql = strSql + " accountbook_code = " + iAutoNidx.ToString();
            strSql += " where";
            strSql = strSql + " midx = " + _iNidx.ToString();
            GVar.Db.ExecuteNonQuery(strSql);

            // Linked purchases are marked only on the normal path; with _bOption true their state
            // is left unchanged.
            if (_bOption == false)
            {
                // 5. 분개 처리상태 업데이트
                UpdateAcntStat_BaseTax(_iNidx);
            }
        }


        /// <summary>
        /// 해당매입건이 회계전표매입건인지 확인합니다.
        /// </summary>
        private bool GetSaleAccountbookYn(int _iNidx)
        {
            string strSql = string.Empty;
            DataTable dt = null;

            strSql = "";
            strSql += "SELECT COUNT(*) AS cnt";
            strSql += " FROM buy_m AS m";
            strSql += " INNER JOIN buy_d AS d ON m.midx = d.midx";
            strSql += " WHERE";
            strSql += " d.taxno = " + _iNidx.ToString();
            strSql += " AND m.acnt_stat = 2";

            dt = GVar.Db.GetDataTable(strSql);
            if (dt == null) return false;
            if (dt.Rows.Count == 1)
            {
                if (int.Parse(dt.Rows[0]["cnt"].ToString()) > 0)
                {
                    return true; // 회계전표 처리된 매입건이 있습니다.
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// 해당세금계산서 생성건과 연결된 자신 매입건에 대한 분개 처리상태를 업데이트 합니다.
        /// </summary>
        /// <param name="_iNidx"></param>
        private void UpdateAcntStat_BaseTax(int _iNidx)
        {
            string strSql = string.Empty;
            DataTable dt = null;
            strSql = "";
            strSql += "SELECT m.midx";
            strSql += " FROM buy_m AS m";
            strSql += " INNER JOIN buy_d AS d ON m.midx = d.midx";
            strSql += " WHERE";
            strSql += " d.taxno = " + _iNidx.ToString();
            strSql += " AND m.acnt_stat = 0";
            strSql += " GROUP BY m.midx";

            dt = GVar.Db.GetDataTable(strSql);

            if (dt == null) return;

            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];

                    strSql = "";
                    strSql += "UPDATE buy_m SET";
                    strSql += " acnt_stat = 1"; // 전표신청 관리 내역 필드 업데이트처리
                    strSql += " WHERE";
                    strSql += " midx = " + dr["midx"]?.ToString();
                    GVar.Db.ExecuteNonQuery(strSql);
                }
            }
            
        }
        #endregion
    }
}

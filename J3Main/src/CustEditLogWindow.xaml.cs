/*
 * Shows the edit and delete history recorded for customers, filtered by date range, customer and
 * changed field. Loading the window runs a query if a customer was passed to the constructor, then
 * purges log rows older than a year, at most once per calendar day per PC setting. RefreshSheet
 * reads customers_log with joins and binds the result to dataGrid1. It then rewrites each row in
 * place: codes in before_data and after_data become readable labels from three lookup tables built
 * per query, and the internal column name becomes its Korean label. SetResult, the customer
 * finder, the column text box and DataDelete all lead back into RefreshSheet.
 */
using DevExpress.Xpf.Docking.Base;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.DbObject;
using J3Main.Modules;
using DataTable = System.Data.DataTable;

namespace J3Main
{
    /// <summary>
    /// CustEditLogWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CustEditLogWindow : MdiChildCommon
    {
        /// <summary>
        /// Result table bound as the grid's ItemsSource. RefreshSheet replaces it on every query
        /// and then edits its cells in place, so the grid shows translated text rather than the
        /// values stored in customers_log.
        /// </summary>
        DataTable m_dtTable = null;
        public SaveWindowDelegate CallerHandler { private get; set; }

        /// <summary>
        /// Per-user settings for this form, found by the class name. Its ID is the key for the grid
        /// settings in m_cfgGrid, which InitSpread passes to the grid styling.
        /// </summary>
        private IConfigManager m_cfgForm = null;
        private IConfigManager m_cfgGrid = null;
        private string m_ccode = "";
        public int m_ocode = -1;


        /// <summary>
        /// _ccode is the customer code to preselect. When it is empty the finder stays blank, and
        /// Window_Loaded does not query until the user acts.
        /// </summary>
        public CustEditLogWindow(string _ccode = "")
        {
            InitializeComponent();

            // 양식별 정보 불러 오기
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // The grid configuration is keyed by the form configuration's ID, so these two lookups
            // must stay in this order.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            //----------------------

            m_ocode = -1;

            // Fills the customer finder from the code, so fbCustomer.Code is already set when
            // Window_Loaded checks it.
            fbCustomer.FindNameByCode(_ccode, GVar.Db);
            m_ccode = _ccode;
            m_dtTable = new DataTable();
        }

        /// <summary>
        /// Runs once the window is shown, in three steps: controls first, then an initial query if
        /// a customer is set, then the daily purge. The purge comes after the query, so on the
        /// first open of a day the grid can still list rows the purge has just removed.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (InitControls() == false)
            {
                this.Close();
                return;
            }

            // An automatic query runs only when a customer is already chosen. Otherwise the grid
            // stays empty until the query button, the finder or SetResult triggers RefreshSheet.
            if (fbCustomer.Code != string.Empty)
            {
                RefreshSheet();
            }

            // The PC-level setting holds the last day, in yyyy-MM-dd form, on which the purge ran.
            // Comparing it with today's string makes DeleteOldLog run at most once per day on each
            // PC, however often the window is opened.
            if (GVar.ConfigPC.GetValue("거래처로그창_확인일자", "") != DateTime.Now.ToString("yyyy-MM-dd"))
            {
                DeleteOldLog();
                // The day is stored only after the delete statement returns. If ExecuteNonQuery
                // throws, the setting keeps its old value and the next open tries the purge again.
                GVar.ConfigPC.SetValue("거래처로그창_확인일자", DateTime.Now.ToString("yyyy-MM-dd"));
            }
        }

        /// <summary>
        /// Removes every customers_log row, for all customers, whose creation day is on or before
        /// the same calendar day one year back.
        /// </summary>
        private void DeleteOldLog()
        {
            string strSql = string.Empty;
            string whereCond = string.Empty;

            // Both sides are formatted as Y-m-d strings, so the comparison is by calendar day and
            // ignores the time. A row created at any hour on the day exactly one year ago matches;
            // a row from the following day does not. Fixed-width, zero-padded dates compare
            // correctly as strings.
            whereCond = " DATE_FORMAT(data_created, '%Y-%m-%d') <= DATE_FORMAT(DATE_ADD(NOW(), INTERVAL -1 YEAR), '%Y-%m-%d')";

            strSql = " DELETE FROM customers_log WHERE " + whereCond;
            GVar.Db.ExecuteNonQuery(strSql);
        }

        /// <summary>
        /// Prepares the grid and the delete controls. Window_Loaded closes the window if this
        /// returns false.
        /// </summary>
        private bool InitControls()
        {
            InitSpread();

            // Only these three database logins get the delete button, row multi-selection and the
            // checkbox selector column. Together these let btnDel_Click receive several rows in
            // dataGrid1.SelectedItems at once.
            if (GVar.Db.DbUser == "dbuser_a" || GVar.Db.DbUser == "dbuser_b" || GVar.Db.DbUser == "dbuser_c")
            {
                btnDel.Visibility = Visibility.Visible;
                dataGrid1.SelectionMode = DevExpress.Xpf.Grid.MultiSelectMode.Row;
                dataview.ShowCheckBoxSelectorColumn = true;
            }

            return true;
        }

        private void InitSpread()
        {
            // Applies the saved grid layout in view style. m_cfgGrid must already have been loaded
            // by the constructor.
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }
        
        private void Window_ContentRendered(object sender, EventArgs e)
        {
           
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {

            // This click handler is the shared entry point for querying. SetResult and DataDelete
            // raise the button's click event instead of calling RefreshSheet directly.
            RefreshSheet();
        }


        /// <summary>
        /// Runs the log query for the current filters and rebinds the grid, then turns stored codes
        /// into display text row by row. The three lookup tables are rebuilt on every call. That
        /// costs several database reads per refresh, but the names of categories, employees,
        /// accounts and bankbooks are always current.
        /// </summary>
        private void RefreshSheet()
        {
            if (m_dtTable != null)
            {
                m_dtTable = null;
            }


            // dt_col maps field names to Korean labels and is used twice: to turn the label typed
            // in the text box into a field for the WHERE clause, and to relabel each result row at
            // the end of the loop.
            DataTable dt_col = MakeDataTable_col();
            DataTable dt_cmb = MakeDataTable_cmb();
            DataTable dt_fb = MakeDataTable_fb();

            // The old source is detached first, so the grid stays empty if the query below returns
            // no rows.
            this.dataGrid1.ItemsSource = null;

            string strSql = string.Empty;
            string whereCond = string.Empty;

            // A part of 0 is shown as an edit (수정) and any other value as a delete (삭제).
            // windownamekor falls back to the raw window name when the dictionary has no matching
            // entry.
            strSql = "SELECT cl.*, e.name AS ename, c.code1, c.comp_name, if(cl.part = 0, '수정', '삭제') AS part_kor";
            strSql += ", IFNULL(cd.remarks, cl.windowname) AS windownamekor";
            strSql += ", cd2.name as AppCodeName";
            strSql += " FROM customers_log AS cl";
            // This is an inner join, so log rows whose data_creator has no matching employee are
            // not returned.
            strSql += " INNER JOIN employees AS e ON (e.code = cl.data_creator)";
            strSql += " LEFT JOIN customers AS c ON (c.code = cl.ccode)";
            strSql += " LEFT JOIN code_dictionary AS cd ON (cd.name = cl.windowname)";
            // This LEFT JOIN is filtered on cd2.cate_code below. Rows whose app_code has no
            // dictionary entry in that category are therefore dropped, as with an inner join.
            strSql += " LEFT JOIN code_dictionary AS cd2 ON (cd2.code = cl.app_code)";

            // The date range opens the WHERE string, so every later condition can begin with AND.
            whereCond = " WHERE cl.data_created";
            // Covers whole days from Text1 to Text2 inclusive. For example, the same day in both
            // boxes yields that day from 00:00:00 through 23:59:59. Single quotes in the texts are
            // doubled before they are placed inside the SQL literals.
            whereCond += " BETWEEN '" + dtpDate.Text1.Replace("'", "''") + " 00:00:00' AND '" + dtpDate.Text2.Replace("'", "''") + " 23:59:59'";
            whereCond += " AND cd2.cate_code = 25";


            if (fbCustomer.Code != string.Empty)
            {
                // The customer filter uses the finder's integer code, so it is written without
                // quotes.
                whereCond += string.Format(" AND c.code = {0}", fbCustomer.GetCodeToInt());
            }

            if (this.txtColums.Text != string.Empty)
            {
                // The text must equal a label in dt_col exactly; apostrophes are doubled for the
                // DataTable expression. A partial or misspelled label finds nothing, and then no
                // field filter is added at all, so rows for every field are returned.
                var dr = dt_col.Select("Comment = '" + this.txtColums.Text.Replace("'", "''") + "'");

                if (dr.Length > 0)
                {
                    // The value inserted here comes from the fixed Field column of dt_col, not
                    // from the text box.
                    whereCond += string.Format(" AND cl.colums = '{0}'", dr[0]["Field"]);
                }
            }

            strSql += whereCond;

            // Runs the assembled SELECT with all the filters built above.
            m_dtTable = GVar.Db.GetDataTable(strSql);

            // With no rows the method stops here, and ItemsSource stays null from the reset above.
            if (m_dtTable.Rows.Count <= 0)
            {
                return;
            }

            // The table is bound before its rows are rewritten. The grid shows this same
            // DataTable, so the edits below appear in it.
            this.dataGrid1.ItemsSource = m_dtTable;

            DataRow[] dr_cmb = null;

            // Each case reads before_data and after_data as strings and replaces them with text.
            // In the lookup cases an empty cell is left as it is, and a lookup that finds no row
            // leaves the raw code in place, except in the price-number cases.
            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                switch (m_dtTable.Rows[i]["colums"].ToString())
                {
                    // These entries skip the rest of the iteration, including the label lookup at
                    // the end, so their colums cell keeps the raw field name.
                    case "pic1_change":
                    case "pic2_change":
                    case "pic3_change":
                    case "data_updater":
                        continue;

                    // Plain enumeration fields: the code is replaced by the label alone. For
                    // example, a biztype before_data of "1" becomes 매출처, with no code prefix.
                    case "biztype":
                    case "taxptype":
                    case "vattype":
                    case "print_recvbl":
                    case "pt_index":
                    case "dealtype":
                        {
                            // An empty cell is neither looked up nor changed, so a value that was
                            // added or cleared in the edit shows as blank on that side.
                            if (!m_dtTable.Rows[i]["before_data"].ToString().Equals(""))
                            {
                                // The lookup matches on both field name and code, as strings,
                                // because dt_cmb keeps the codes of every field in one table.
                                dr_cmb = dt_cmb.Select(
                                    string.Format("colums = '{0}' AND code = '{1}'",
                                        m_dtTable.Rows[i]["colums"], m_dtTable.Rows[i]["before_data"]));

                                if (dr_cmb.Length > 0)
                                {
                                    m_dtTable.Rows[i]["before_data"] = dr_cmb[0]["value"];
                                }
                            }

                            if (!m_dtTable.Rows[i]["after_data"].ToString().Equals(""))
                            {
                                dr_cmb = dt_cmb.Select(
                                    string.Format("colums = '{0}' AND code = '{1}'",
                                        m_dtTable.Rows[i]["colums"], m_dtTable.Rows[i]["after_data"]));

                                if (dr_cmb.Length > 0)
                                {
                                    m_dtTable.Rows[i]["after_data"] = dr_cmb[0]["value"];
                                }
                            }
                        }
                        break;

                    // Fields backed by database tables keep the code in brackets before the name.
                    // For example, a cust_cate_code of "2" whose category is named X becomes
                    // "[2]X", so values that share a name can still be told apart.
                    case "ocode":
                    case "cust_cate_code":
                    case "cust_cate2_code":
                    case "cust_cate3_code":
                    case "cust_bankcode":
                        {
                            if (!m_dtTable.Rows[i]["before_data"].ToString().Equals(""))
                            {
                                dr_cmb = dt_cmb.Select(
                                    string.Format("colums = '{0}' AND code = '{1}'",
                                        m_dtTable.Rows[i]["colums"], m_dtTable.Rows[i]["before_data"]));

                                if (dr_cmb.Length > 0)
                                {
                                    // The code is read from the cell again before the cell is
                                    // overwritten, so the brackets hold the original code.
                                    m_dtTable.Rows[i]["before_data"] =
                                        "[" + m_dtTable.Rows[i]["before_data"].ToString() + "]" +
                                        dr_cmb[0]["value"].ToString();
                                }
                            }

                            if (!m_dtTable.Rows[i]["after_data"].ToString().Equals(""))
                            {
                                dr_cmb = dt_cmb.Select(
                                    string.Format("colums = '{0}' AND code = '{1}'",
                                        m_dtTable.Rows[i]["colums"], m_dtTable.Rows[i]["after_data"]));

                                if (dr_cmb.Length > 0)
                                {
                                    m_dtTable.Rows[i]["after_data"] =
                                        "[" + m_dtTable.Rows[i]["after_data"].ToString() + "]" +
                                        dr_cmb[0]["value"].ToString();
                                }
                            }
                        }
                        break;

                    // Price numbers use the multi_price_name entries loaded for buying or for
                    // selling. When no entry matches, the text is built from the number itself, as
                    // below.
                    case "buy_price_no":
                    case "sale_price_no":
                        {
                            if (!m_dtTable.Rows[i]["before_data"].ToString().Equals(""))
                            {
                                dr_cmb = dt_cmb.Select(
                                    string.Format("colums = '{0}' AND code = '{1}'",
                                        m_dtTable.Rows[i]["colums"], m_dtTable.Rows[i]["before_data"]));

                                if (dr_cmb.Length > 0)
                                {
                                    m_dtTable.Rows[i]["before_data"] =
                                        "[" + m_dtTable.Rows[i]["before_data"].ToString() + "]" +
                                        dr_cmb[0]["value"].ToString();
                                }
                                else
                                {
                                    // Fallback for a price slot with no name: "0" becomes
                                    // "[0]기본단가" (base price), and any other number n becomes
                                    // "[n]n번 단가". For example, "3" gives "[3]3번 단가".
                                    if (m_dtTable.Rows[i]["before_data"].ToString().Equals("0"))
                                    {
                                        m_dtTable.Rows[i]["before_data"] = "[" + m_dtTable.Rows[i]["before_data"].ToString() + "]" + "기본단가";
                                    }
                                    else
                                    {
                                        m_dtTable.Rows[i]["before_data"] = "[" + m_dtTable.Rows[i]["before_data"].ToString() + "]" + m_dtTable.Rows[i]["before_data"].ToString() + "번 단가";
                                    }
                                }
                            }

                            if (!m_dtTable.Rows[i]["after_data"].ToString().Equals(""))
                            {
                                dr_cmb = dt_cmb.Select(
                                    string.Format("colums = '{0}' AND code = '{1}'",
                                        m_dtTable.Rows[i]["colums"], m_dtTable.Rows[i]["after_data"]));

                                if (dr_cmb.Length > 0)
                                {
                                    m_dtTable.Rows[i]["after_data"] =
                                        "[" + m_dtTable.Rows[i]["after_data"].ToString() + "]" +
                                        dr_cmb[0]["value"].ToString();
                                }
                                else
                                {
                                    if (m_dtTable.Rows[i]["after_data"].ToString().Equals("0"))
                                    {
                                        m_dtTable.Rows[i]["after_data"] = "[" + m_dtTable.Rows[i]["after_data"].ToString() + "]" + "기본단가";
                                    }
                                    else
                                    {
                                        m_dtTable.Rows[i]["after_data"] = "[" + m_dtTable.Rows[i]["after_data"].ToString() + "]" + m_dtTable.Rows[i]["after_data"].ToString() + "번 단가";
                                    }
                                }
                            }
                        }
                        break;

                    // The main and the secondary person in charge are both looked up in the single
                    // employee group, which MakeDataTable_fb files under 'charge_code'.
                    case "charge_code":
                    case "charge_code2":
                        {
                            if (!m_dtTable.Rows[i]["before_data"].ToString().Equals(""))
                            {
                                // This lookup uses dt_fb, not dt_cmb, and the fixed group name
                                // 'charge_code' instead of the row's colums value.
                                dr_cmb =
                                    dt_fb.Select(string.Format("colums = 'charge_code' AND code = '{0}'",
                                        m_dtTable.Rows[i]["before_data"]));

                                if (dr_cmb.Length > 0)
                                {
                                    m_dtTable.Rows[i]["before_data"] =
                                        "[" + m_dtTable.Rows[i]["before_data"].ToString() + "]" +
                                        dr_cmb[0]["value"].ToString();
                                }
                            }

                            if (!m_dtTable.Rows[i]["after_data"].ToString().Equals(""))
                            {
                                dr_cmb =
                                    dt_fb.Select(string.Format("colums = 'charge_code' AND code = '{0}'",
                                        m_dtTable.Rows[i]["after_data"]));

                                if (dr_cmb.Length > 0)
                                {
                                    m_dtTable.Rows[i]["after_data"] =
                                        "[" + m_dtTable.Rows[i]["after_data"].ToString() + "]" +
                                        dr_cmb[0]["value"].ToString();
                                }
                            }
                        }
                        break;

                    // Account fields look up the accounts group in dt_fb and are replaced by the
                    // account name alone, without the bracketed code used elsewhere.
                    case "acnt_code_buy":
                    case "acnt_code_sale":
                    case "acnt_code_dc_buy":
                    case "acnt_code_dc_sale":
                    case "acnt_etax_buy":
                        {
                            if (!m_dtTable.Rows[i]["before_data"].ToString().Equals(""))
                            {
                                dr_cmb =
                                    dt_fb.Select(string.Format("colums = 'accounts' AND code = '{0}'",
                                        m_dtTable.Rows[i]["before_data"]));

                                if (dr_cmb.Length > 0)
                                {
                                    m_dtTable.Rows[i]["before_data"] = dr_cmb[0]["value"];
                                }
                            }

                            if (!m_dtTable.Rows[i]["after_data"].ToString().Equals(""))
                            {
                                dr_cmb =
                                    dt_fb.Select(string.Format("colums = 'accounts' AND code = '{0}'",
                                        m_dtTable.Rows[i]["after_data"]));

                                if (dr_cmb.Length > 0)
                                {
                                    m_dtTable.Rows[i]["after_data"] = dr_cmb[0]["value"];
                                }
                            }
                        }
                        break;

                    // Bankbook codes match the nidx value that MakeDataTable_fb loads as code, and
                    // are shown as "[nidx]name".
                    case "bankbook_code_buy":
                    case "bankbook_code_sale":
                        {
                            if (!m_dtTable.Rows[i]["before_data"].ToString().Equals(""))
                            {
                                dr_cmb =
                                    dt_fb.Select(string.Format("colums = 'bankbook' AND code = '{0}'",
                                        m_dtTable.Rows[i]["before_data"]));

                                if (dr_cmb.Length > 0)
                                {
                                    m_dtTable.Rows[i]["before_data"] =
                                        "[" + m_dtTable.Rows[i]["before_data"].ToString() + "]" +
                                        dr_cmb[0]["value"].ToString();
                                }
                            }

                            if (!m_dtTable.Rows[i]["after_data"].ToString().Equals(""))
                            {
                                dr_cmb =
                                    dt_fb.Select(string.Format("colums = 'bankbook' AND code = '{0}'",
                                        m_dtTable.Rows[i]["after_data"]));

                                if (dr_cmb.Length > 0)
                                {
                                    m_dtTable.Rows[i]["after_data"] =
                                        "[" + m_dtTable.Rows[i]["after_data"].ToString() + "]" +
                                        dr_cmb[0]["value"].ToString();
                                }
                            }
                        }
                        break;

                    // Checkbox fields are compared with the exact string "True". Any other value,
                    // including empty or "False", is shown as 체크해제 (unchecked), so both cells
                    // always end up with one of the two labels.
                    case "tradestop_yn":
                    case "custshare":
                    case "usesmartphone":
                    case "smsnonuse":
                    case "hidden":
                    case "limit_amt_off_yn":
                    case "usequickorder":
                        {
                            if (m_dtTable.Rows[i]["before_data"].ToString().Equals("True"))
                            {
                                m_dtTable.Rows[i]["before_data"] = "체크";
                            }
                            else
                            {
                                m_dtTable.Rows[i]["before_data"] = "체크해제";
                            }


                            // after_data follows the same rule on its own, so a row shows 체크해제 on
                            // both sides when neither side holds "True".
                            if (m_dtTable.Rows[i]["after_data"].ToString().Equals("True"))
                            {
                                m_dtTable.Rows[i]["after_data"] = "체크";
                            }
                            else
                            {
                                m_dtTable.Rows[i]["after_data"] = "체크해제";
                            }
                        }
                        break;

                    // Password changes are still listed, but both the old and the new value are
                    // replaced with a dash before display.
                    case "login_passwd":
                    case "quickorder_passwd":
                        {
                            m_dtTable.Rows[i]["before_data"] = "-";
                            m_dtTable.Rows[i]["after_data"] = "-";
                        }
                        break;
                }

                // Runs for every case except the skipped ones. After it, the colums cell holds the
                // Korean label, so it must come after the switch, which needs the raw field name.
                // A field with no dt_col entry keeps its raw name.
                dr_cmb = dt_col.Select(string.Format("Field = '{0}'", m_dtTable.Rows[i]["colums"]));
                if (dr_cmb.Length > 0)
                {
                    m_dtTable.Rows[i]["colums"] = dr_cmb[0]["Comment"].ToString();
                }
            }
        }

        /// <summary>
        /// Builds the fixed table that maps field names to labels. The Comment values are also what
        /// the user must type into txtColums to filter by field, and the switch in RefreshSheet
        /// relies on the same Field names.
        /// </summary>
        private DataTable MakeDataTable_col()
        {
            DataTable dt = new DataTable();

            DataColumn dc1 = new DataColumn();
            dc1.DataType = typeof(string);
            dc1.ColumnName = "Field";
            dt.Columns.Add(dc1);

            DataColumn dc2 = new DataColumn();
            dc2.DataType = typeof(string);
            dc2.ColumnName = "Comment";
            dt.Columns.Add(dc2);

            // Each row follows the same pattern: NewRow, set Field and Comment, then Add. A new
            // field needs one more such block to get a label and to become searchable.
            DataRow dr = dt.NewRow();

            dr["Field"] = "code1";
            dr["Comment"] = "코드";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "cust_cate_code";
            dr["Comment"] = "거래처 분류1";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "cust_cate2_code";
            dr["Comment"] = "거래처 분류2";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "cust_cate3_code";
            dr["Comment"] = "거래처 분류3";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "biztype";
            dr["Comment"] = "거래 구분";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "code2";
            dr["Comment"] = "관리코드";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "ocode";
            dr["Comment"] = "사업장";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "charge_code";
            dr["Comment"] = "주담당자";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "charge_code2";
            dr["Comment"] = "부담당자";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "comp_name";
            dr["Comment"] = "상호명";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "comp_alias";
            dr["Comment"] = "약칭";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "ceo_name";
            dr["Comment"] = "대표자명";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "comp_sn";
            dr["Comment"] = "사업/주민번호";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "sub_comp_sn";
            dr["Comment"] = "종사업장번호";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "zipcode";
            dr["Comment"] = "우편번호";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "addr_m";
            dr["Comment"] = "주소동명";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "addr_d";
            dr["Comment"] = "주소번지";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "biz_status";
            dr["Comment"] = "업태";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "biz_item";
            dr["Comment"] = "종목";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "telno";
            dr["Comment"] = "전화번호";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "telno2";
            dr["Comment"] = "전화번호2";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "telno3";
            dr["Comment"] = "전화번호3";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "telno4";
            dr["Comment"] = "전화번호4";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "hpno";
            dr["Comment"] = "휴대전화번호";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "faxno";
            dr["Comment"] = "팩스번호";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "email";
            dr["Comment"] = "이메일";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "opendate";
            dr["Comment"] = "개업일자";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "hidden";
            dr["Comment"] = "자료종결";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "remarks";
            dr["Comment"] = "비고";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "memo";
            dr["Comment"] = "메모";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "tax_charge_name";
            dr["Comment"] = "계산서 주담당자명";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "tax_charge_hpno";
            dr["Comment"] = "계산서 주담당자 휴대전화번호";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "tax_charge_email";
            dr["Comment"] = "계산서 주담당자 이메일";
            dt.Rows.Add(dr);


            dr = dt.NewRow();
            dr["Field"] = "tax_charge_name2";
            dr["Comment"] = "계산서 부담당자명";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "tax_charge_hpno2";
            dr["Comment"] = "계산서 부담당자 휴대전화번호";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "tax_charge_email2";
            dr["Comment"] = "계산서 부담당자 이메일";
            dt.Rows.Add(dr);


            dr = dt.NewRow();
            dr["Field"] = "tax_charge_hpno";
            dr["Comment"] = "계산서 주담당자 휴대전화번호";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "tradestop_yn";
            dr["Comment"] = "거래 중지 여부";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "custshare";
            dr["Comment"] = "거래처 통합관리(사업장간 공유)";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "usesmartphone";
            dr["Comment"] = "스마트폰 발주 사용여부";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "vattype";
            dr["Comment"] = "부가세구분";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "buy_price_no";
            dr["Comment"] = "매입 다중 단가";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "buy_dcrate";
            dr["Comment"] = "매입 할인율";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "sale_price_no";
            dr["Comment"] = "매출 다중 단가";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "sale_dcrate";
            dr["Comment"] = "매출 할인율";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "limit_amt";
            dr["Comment"] = "한도금액";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "limit_amt_off_yn";
            dr["Comment"] = "한도금액 해제 여부";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "bankbook_code_sale";
            dr["Comment"] = "수금통장계좌";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "bankbook_code_buy";
            dr["Comment"] = "지불통장계좌";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "cust_bankbook";
            dr["Comment"] = "거래처계좌";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "settlement_day";
            dr["Comment"] = "결제일";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "print_recvbl";
            dr["Comment"] = "미수금 인쇄 구분";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "cur_arrear";
            dr["Comment"] = "현재 미불금";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "cur_recvbl";
            dr["Comment"] = "현재 미수금";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "cur_pt";
            dr["Comment"] = "현재 포인트";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "begin_arrear";
            dr["Comment"] = "기초 미불금";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "begin_recvbl";
            dr["Comment"] = "기초 미수금";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "begin_pt";
            dr["Comment"] = "기초 포인트";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "pt_index";
            dr["Comment"] = "포인트 적용법";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "pt_cash";
            dr["Comment"] = "현금 포인트율";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "pt_card";
            dr["Comment"] = "카드 포인트율";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "login_id";
            dr["Comment"] = "e수발주용 로그인 id ";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "login_passwd";
            dr["Comment"] = "e수발주용 로그인 암호";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "user_define1";
            dr["Comment"] = "사용자 정의 항목1";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "user_define2";
            dr["Comment"] = "사용자 정의 항목2";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "user_define3";
            dr["Comment"] = "사용자 정의 항목3";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "user_define4";
            dr["Comment"] = "사용자 정의 항목4";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "user_define5";
            dr["Comment"] = "사용자 정의 항목5";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "user_define6";
            dr["Comment"] = "사용자 정의 항목6";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "user_define7";
            dr["Comment"] = "사용자 정의 항목7";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "user_define8";
            dr["Comment"] = "사용자 정의 항목8";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "smsnonuse";
            dr["Comment"] = "문자발송여부";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "acnt_code_sale";
            dr["Comment"] = "매출 계정과목코드";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "acnt_code_buy";
            dr["Comment"] = "매입 계정과목코드";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "bef_arrear";
            dr["Comment"] = "현재 미불금";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "bef_recvbl";
            dr["Comment"] = "현재 미수금";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "bef_date";
            dr["Comment"] = "이전 잔액일자";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "cms_bankcode";
            dr["Comment"] = "CMS은행코드";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "cms_acntnumber";
            dr["Comment"] = "CMS코드";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "cms_accountholder";
            dr["Comment"] = "CMS예금주";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "cms_bank_remarks";
            dr["Comment"] = "CMS비고";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "cust_bankcode";
            dr["Comment"] = "거래처은행코드";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "cust_accountholder";
            dr["Comment"] = "거래처예금주";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "cust_bank_remarks";
            dr["Comment"] = "거래처은행비고";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "pic1";
            dr["Comment"] = "이미지1";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "pic2";
            dr["Comment"] = "이미지2";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "pic3";
            dr["Comment"] = "이미지3";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "acnt_code_dc_sale";
            dr["Comment"] = "입금 할인 계정과목코드";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "acnt_code_dc_buy";
            dr["Comment"] = "출금 할인 게정과목코드";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "taxptype";
            dr["Comment"] = "계산서형태";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "acnt_etax_buy";
            dr["Comment"] = "[국세청매입]처리시 계정과목코드";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "min_order_amt";
            dr["Comment"] = "최소 주문금액";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "quickorder_id";
            dr["Comment"] = "발주퀵 로그인 id";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "quickorder_passwd";
            dr["Comment"] = "발주퀵 로그인 암호";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "usequickorder";
            dr["Comment"] = "발주퀵 사용여부";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "stockgroup";
            dr["Comment"] = "재고그룹";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["Field"] = "dealtype";
            dr["Comment"] = "결제방법";
            dt.Rows.Add(dr);

            return dt;
        }


        /// <summary>
        /// Builds a single lookup of (colums, code, value) rows for fields whose values are codes.
        /// Fixed enumerations are written inline; offices, customer categories, banks and
        /// multi-price names are read from the database. All three columns are strings, so database
        /// codes are stored as text, matching the quoted comparisons in RefreshSheet's Select
        /// calls.
        /// </summary>
        private DataTable MakeDataTable_cmb()
        {
            DataTable dt = new DataTable();
            DataTable dt_ins = new DataTable();

            string strSql = string.Empty;

            DataColumn dc1 = new DataColumn();
            dc1.DataType = typeof(string);
            dc1.ColumnName = "colums";
            dt.Columns.Add(dc1);

            DataColumn dc2 = new DataColumn();
            dc2.DataType = typeof(string);
            dc2.ColumnName = "code";
            dt.Columns.Add(dc2);

            DataColumn dc3 = new DataColumn();
            dc3.DataType = typeof(string);
            dc3.ColumnName = "value";
            dt.Columns.Add(dc3);


            // biztype codes 0, 1 and 2 mean buying, selling, and both.
            DataRow dr = dt.NewRow();

            dr["colums"] = "biztype";
            dr["code"] = "0";
            dr["value"] = "매입처";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["colums"] = "biztype";
            dr["code"] = "1";
            dr["value"] = "매출처";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["colums"] = "biztype";
            dr["code"] = "2";
            dr["value"] = "매입/매출처";
            dt.Rows.Add(dr);


            // Each office becomes an ocode entry, labelled with the office's comp_name.
            strSql = "SELECT code, comp_name FROM offices";
            dt_ins.Clear();
            dt_ins = GVar.Db.GetDataTable(strSql);
            for (int i = 0; i < dt_ins.Rows.Count; i++)
            {
                dr = dt.NewRow();
                dr["colums"] = "ocode";
                dr["code"] = dt_ins.Rows[i]["code"];
                dr["value"] = dt_ins.Rows[i]["comp_name"];

                dt.Rows.Add(dr);
            }



            // The three customer category tables fill the cust_cate_code, cust_cate2_code and
            // cust_cate3_code groups, each keyed by its own code.
            strSql = "SELECT code, name FROM customer_category";
            dt_ins.Clear();
            dt_ins = GVar.Db.GetDataTable(strSql);
            for (int i = 0; i < dt_ins.Rows.Count; i++)
            {
                dr = dt.NewRow();
                dr["colums"] = "cust_cate_code";
                dr["code"] = dt_ins.Rows[i]["code"];
                dr["value"] = dt_ins.Rows[i]["name"];
                dt.Rows.Add(dr);
            }


            strSql = "SELECT code, name FROM customer_category2";
            dt_ins.Clear();
            dt_ins = GVar.Db.GetDataTable(strSql);
            for (int i = 0; i < dt_ins.Rows.Count; i++)
            {
                dr = dt.NewRow();
                dr["colums"] = "cust_cate2_code";
                dr["code"] = dt_ins.Rows[i]["code"];
                dr["value"] = dt_ins.Rows[i]["name"];
                dt.Rows.Add(dr);
            }


            strSql = "SELECT code, name FROM customer_category3";
            dt_ins.Clear();
            dt_ins = GVar.Db.GetDataTable(strSql);
            for (int i = 0; i < dt_ins.Rows.Count; i++)
            {
                dr = dt.NewRow();
                dr["colums"] = "cust_cate3_code";
                dr["code"] = dt_ins.Rows[i]["code"];
                dr["value"] = dt_ins.Rows[i]["name"];
                dt.Rows.Add(dr);
            }


            // taxptype codes 0 to 4 have inline labels: unset, paper, email, national tax service
            // and not issued.
            dr = dt.NewRow();
            dr["colums"] = "taxptype";
            dr["code"] = "0";
            dr["value"] = "미지정";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["colums"] = "taxptype";
            dr["code"] = "1";
            dr["value"] = "종이발행";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["colums"] = "taxptype";
            dr["code"] = "2";
            dr["value"] = "이메일발행";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["colums"] = "taxptype";
            dr["code"] = "3";
            dr["value"] = "국세청발행";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["colums"] = "taxptype";
            dr["code"] = "4";
            dr["value"] = "계산서미발행";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["colums"] = "taxptype";
            dr["code"] = "5";
            // The label for code 5 comes from the resource file rather than from a literal.
            dr["value"] = Properties.Resources.Str14089;
            dt.Rows.Add(dr);

            // Banks fill the cust_bankcode group, which RefreshSheet shows as "[code]name".
            strSql = "SELECT code, name FROM bank";
            dt_ins.Clear();
            dt_ins = GVar.Db.GetDataTable(strSql);
            for (int i = 0; i < dt_ins.Rows.Count; i++)
            {
                dr = dt.NewRow();
                dr["colums"] = "cust_bankcode";
                dr["code"] = dt_ins.Rows[i]["code"];
                dr["value"] = dt_ins.Rows[i]["name"];
                dt.Rows.Add(dr);
            }

            // vattype codes 0 to 3: not calculated, VAT included, VAT separate and zero rate.
            dr = dt.NewRow();
            dr["colums"] = "vattype";
            dr["code"] = "0";
            dr["value"] = "계산안함";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["colums"] = "vattype";
            dr["code"] = "1";
            dr["value"] = "부가세 포함";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["colums"] = "vattype";
            dr["code"] = "2";
            dr["value"] = "부가세 별도";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["colums"] = "vattype";
            dr["code"] = "3";
            dr["value"] = "영세율";
            dt.Rows.Add(dr);

            // multi_price_name rows with biztype 0 label the buy price numbers by seq; biztype 1
            // below labels the sale price numbers. A seq with no row here makes RefreshSheet fall
            // back to the "[n]n번 단가" text.
            strSql = "SELECT seq, pricename FROM multi_price_name WHERE biztype = 0";
            dt_ins.Clear();
            dt_ins = GVar.Db.GetDataTable(strSql);
            for (int i = 0; i < dt_ins.Rows.Count; i++)
            {
                dr = dt.NewRow();
                dr["colums"] = "buy_price_no";
                dr["code"] = dt_ins.Rows[i]["seq"];
                dr["value"] = dt_ins.Rows[i]["pricename"];
                dt.Rows.Add(dr);
            }

            strSql = "SELECT seq, pricename FROM multi_price_name WHERE biztype = 1";
            dt_ins.Clear();
            dt_ins = GVar.Db.GetDataTable(strSql);
            for (int i = 0; i < dt_ins.Rows.Count; i++)
            {
                dr = dt.NewRow();
                dr["colums"] = "sale_price_no";
                dr["code"] = dt_ins.Rows[i]["seq"];
                dr["value"] = dt_ins.Rows[i]["pricename"];
                dt.Rows.Add(dr);
            }


            // print_recvbl codes 0 to 2: default setting, always print and always blank.
            dr = dt.NewRow();
            dr["colums"] = "print_recvbl";
            dr["code"] = "0";
            dr["value"] = "기본설정";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["colums"] = "print_recvbl";
            dr["code"] = "1";
            dr["value"] = "항상인쇄";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["colums"] = "print_recvbl";
            dr["code"] = "2";
            dr["value"] = "항상공란";
            dt.Rows.Add(dr);

            // pt_index codes 0 to 2: not applied, per customer and per product.
            dr = dt.NewRow();
            dr["colums"] = "pt_index";
            dr["code"] = "0";
            dr["value"] = "적용안함";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["colums"] = "pt_index";
            dr["code"] = "1";
            dr["value"] = "거래처별";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["colums"] = "pt_index";
            dr["code"] = "2";
            dr["value"] = "상품별";
            dt.Rows.Add(dr);


            // dealtype codes 0 to 4: unset, cash, card, bankbook and promissory note (어음).
            dr = dt.NewRow();
            dr["colums"] = "dealtype";
            dr["code"] = "0";
            dr["value"] = "미지정";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["colums"] = "dealtype";
            dr["code"] = "1";
            dr["value"] = "현금";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["colums"] = "dealtype";
            dr["code"] = "2";
            dr["value"] = "카드";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["colums"] = "dealtype";
            dr["code"] = "3";
            dr["value"] = "통장";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["colums"] = "dealtype";
            dr["code"] = "4";
            dr["value"] = "어음";
            dt.Rows.Add(dr);
            return dt;
        }

        /// <summary>
        /// Builds the second lookup, for fields filled through finder controls: employees under
        /// 'charge_code', accounts under 'accounts' and bankbooks under 'bankbook'. RefreshSheet
        /// selects from it by these group names, not by the logged field name. That is how
        /// charge_code2 shares the employee group and the five account fields share the accounts
        /// group.
        /// </summary>
        private DataTable MakeDataTable_fb()
        {
            DataTable dt = new DataTable();
            DataTable dt_ins = new DataTable();

            string strSql = string.Empty;

            DataColumn dc1 = new DataColumn();
            dc1.DataType = typeof(string);
            dc1.ColumnName = "colums";
            dt.Columns.Add(dc1);

            DataColumn dc2 = new DataColumn();
            dc2.DataType = typeof(string);
            dc2.ColumnName = "code";
            dt.Columns.Add(dc2);

            DataColumn dc3 = new DataColumn();
            dc3.DataType = typeof(string);
            dc3.ColumnName = "value";
            dt.Columns.Add(dc3);

            DataRow dr = dt.NewRow();

            // Every employee is loaded, with no condition, so any code present in employees
            // resolves to a name.
            strSql = "SELECT code, name FROM employees";
            dt_ins.Clear();
            dt_ins = GVar.Db.GetDataTable(strSql);
            for (int i = 0; i < dt_ins.Rows.Count; i++)
            {
                dr = dt.NewRow();
                dr["colums"] = "charge_code";
                dr["code"] = dt_ins.Rows[i]["code"];
                dr["value"] = dt_ins.Rows[i]["name"];
                dt.Rows.Add(dr);
            }

            strSql = "SELECT code, name FROM accounts";
            dt_ins.Clear();
            dt_ins = GVar.Db.GetDataTable(strSql);
            for (int i = 0; i < dt_ins.Rows.Count; i++)
            {
                dr = dt.NewRow();
                dr["colums"] = "accounts";
                dr["code"] = dt_ins.Rows[i]["code"];
                dr["value"] = dt_ins.Rows[i]["name"];
                dt.Rows.Add(dr);
            }

            // bankbook is keyed by nidx, aliased to code so that all three groups use the same
            // column names.
            strSql = "SELECT nidx AS code, name FROM bankbook";
            dt_ins.Clear();
            dt_ins = GVar.Db.GetDataTable(strSql);
            for (int i = 0; i < dt_ins.Rows.Count; i++)
            {
                dr = dt.NewRow();
                dr["colums"] = "bankbook";
                dr["code"] = dt_ins.Rows[i]["code"];
                dr["value"] = dt_ins.Rows[i]["name"];
                dt.Rows.Add(dr);
            }
            return dt;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        
        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {

        }

        /// <summary>
        /// Queries again only after a successful lookup. A failed search leaves the current grid
        /// contents unchanged.
        /// </summary>
        private void fbCustomer_AfterFind(object sender, bool succ)
        {
            if (succ == false)
            {
                return;
            }

            RefreshSheet();
        }

        private void fbCustomer_ReTryEnterKeyDown(object sender, int extra1)
        {

        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Exports what the grid displays, so the translated labels are written rather than the
            // stored codes.
            GMod.ExportToExcel(dataGrid1, false, "");
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs the print permission. Without it an information message is shown and
            // nothing is printed.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            // The printout is landscape, with the window title as the heading and the logged-in
            // user's office name on the left of the header.
            var content = new MjDataGridPrintContent();
            content.Header.Title = this.Title;
            content.Header.LeftText = GVar.LoginUser.OfficeName;
            content.IsLandscape = true;

            dataGrid1.PrintDialog(content);
        }

        private void dataGrid1_MouseMove(object sender, MouseEventArgs e)
        {

        }

        //부모창에서 받은 정보
        public void SetResult(
                 int _ccode = 0
                 , string _cname = "")
        {
            // Called by the parent window with the chosen customer. A code of zero or less, or an
            // empty name, leaves the window unchanged. Otherwise the finder is set and a query
            // click is raised, which reaches RefreshSheet through btnQuery_Click.
            if (_ccode <= 0 || string.IsNullOrEmpty(_cname))
            {
                return;
            }



            this.fbCustomer.SetTextCode(_ccode, _cname);



            // Raising the click event runs the same handler as a user press, so the date range and
            // field filter in the other controls apply as well.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));

        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {

            // With no row selected, a message is shown and neither the confirmation nor any delete
            // runs.
            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show(Properties.Resources.Str05398);
                return;
            }

            // The wait cursor covers the confirmation dialog as well as the deletes, and is
            // restored when DataDelete returns.
            this.Cursor = Cursors.Wait;
            DataDelete();
            this.Cursor = Cursors.Arrow;
            // Focus returns to the grid view whether or not the user confirmed the delete.
            dataGrid1.View.Focus();
        }

        /// <summary>
        /// Deletes the selected log rows one statement at a time after a yes/no confirmation, then
        /// runs the query again so the grid drops them. Returns false when the user declines.
        /// </summary>
        bool DataDelete()
        {
            bool succ = true;
            string logno = string.Empty;
            string part = string.Empty;

            string strSql = string.Empty;

            if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, Properties.Resources.Str01305) == MessageBoxResult.No)
            {
                return false;
            }

            // The number of selected rows sets the progress dialog's maximum, and the dialog
            // advances once per selected row.
            double cnt = double.Parse(dataGrid1.SelectedItems.Count.ToString());
            ProgressDialog pd = new ProgressDialog();
            pd.Show(this.Owner, "로그 삭제중...", cnt);

            // SelectedItems holds DataRowView objects from m_dtTable. The grid is not changed
            // during the loop: rows are deleted only in the database, and the grid is reloaded
            // afterwards.
            foreach (DataRowView dr in dataGrid1.SelectedItems)
            {
                logno = dr.Row["logno"].ToString();
                part = dr.Row["part"].ToString();
                // The progress bar advances before the logno check, so skipped rows still count
                // toward the maximum.
                pd.Increase();

                long lognoValue;
                // A logno that does not parse as a long is skipped, and only the parsed number
                // goes into the statement.
                if (!long.TryParse(logno, out lognoValue))
                {
                    continue;
                }

                strSql = "DELETE FROM customers_log WHERE logno = " + lognoValue;
                GVar.Db.ExecuteNonQuerySilent(strSql);
            }

            pd.Close();

            if (succ == true)
            {
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);
                // Querying again through the button reloads the grid with the same filters, so the
                // deleted rows disappear.
                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                dataGrid1.View.Focus();
            }
            else
            {
                return false;
            }

            return succ;
        }

        /// <summary>
        /// Enter in the field-label box runs the query and keeps focus in the box. Other keys are
        /// passed to the shared focus-movement helper.
        /// </summary>
        private void txtColums_KeyDown(object sender, KeyEventArgs e)
        {
            var textBox = sender as TextBox;

            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(this.btnQuery);
                // Marking the key as handled stops the Enter key from being processed further once
                // the query has run.
                e.Handled = true;
                textBox.Focus();
            }
            else
            {
                ControlsUtil.MyMoveFocus(sender, e);
            }
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            // The message states the rule that RefreshSheet applies: the field label must match a
            // dt_col Comment exactly, or no field filter is used.
            MessageBox.Show("수정항목 검색어가 100% 일치할때만 조회됩니다.");
            Focus();
        }
    }
}

/*
 * Collects one day's shipment totals for an office from the sale tables and syncs them into
 * brinelix_shipment_list. CollectSale_Mst loads the grouped sale totals into m_dtTable_B and the
 * rows already stored into m_dtTable_A. It then marks each B row as new (0), changed (1) or
 * unchanged (2). CollectSale_Det inserts the new rows and updates the changed ones, one SQL
 * statement per row. Meanwhile a DispatcherTimer shows the elapsed server time until m_bCollectNow
 * drops back to false. If any write succeeds, m_bChangeYn is set, so closing the window reports
 * DialogResult true.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// BrinelixShipMentCollectWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class BrinelixShipMentCollectWindow : Window
    {
        /// <summary>
        /// Grouped sale totals from GetSaleList_B; CollectSale_Mst adds the midx and update_type
        /// columns after loading.
        /// </summary>
        DataTable   m_dtTable_B = null;                                 // 출고정보 EXCEL B

        /// <summary>
        /// Rows already in brinelix_shipment_list for the same filters, loaded by GetSaleList_A and
        /// used only for matching.
        /// </summary>
        DataTable   m_dtTable_A = null;                                 // 출고정보 EXCEL A

        /// <summary>
        /// Server time at the start of CollectSale_Det; CollecttimeNow measures elapsed time from
        /// it.
        /// </summary>
        DateTime m_CollectTime;
        /// <summary>
        /// True only while CollectSale_Det runs its write loop; tmr_Tick stops its timer once this
        /// is false again.
        /// </summary>
        bool m_bCollectNow=false;

        /// <summary>
        /// These five properties are read only by InitControls at load, so they must be set before
        /// the window is shown.
        /// </summary>
        public int m_iOcode { get; set; }
        public DateTime m_dtBsetTime { get; set; }
        public object m_iCC { get; set; }
        public object m_iPC { get; set; }
        public int m_iBrinelix_Type { get; set; }

        IConfigManager m_cfgForm;
        /// <summary>
        /// Becomes true after the first successful insert or update and is never reset, so
        /// Window_Closing then sets DialogResult true.
        /// </summary>
        bool           m_bChangeYn;


        #region < 초기화 함수:: >

        public BrinelixShipMentCollectWindow()
        {
            InitializeComponent();

            // The user config for this form is keyed by the class name.
            this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 0);
            this.m_bChangeYn = false;
        }

        #endregion < 초기화 함수:: >


        #region < EVENT AREA:: > : : [ WINDWOW ]

        private void Window_Loaded(object sender, RoutedEventArgs e)    // Window Load
        {
            // InitControls as shown always returns true, so the window stays open here.
            if (InitControls() == false)
            {
                this.Close();
                return;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // While CollectSale_Det has the window disabled, btnClose takes on the disabled state,
            // so any close attempt is cancelled.
            if (btnClose.IsEnabled == false)
            { e.Cancel = true; return; }

            if (this.m_bChangeYn)
            {
                this.DialogResult = true;
            }
        }

        #endregion < EVENT AREA:: > : : [ WINDWOW ]




        #region < 프로시저, 함수:: >

        #region < 화면에 데이타 채우기:: >

        bool InitControls()        // Proc :: initControls
        {
            // Non-admin users stay on the office preselected from m_iOcode.
            if (GVar.LoginUser.IsAdmin == false)
                this.cmbOffice.IsEnabled = false;

            // The AddonOfficesDirector setting only changes the argument used to build the office
            // list; both branches preselect m_iOcode.
            if (GVar.ConfigDB.AddonOfficesDirector == true)
            {
                // 지사지점 목록 채우기
                FillComboBoxUtil.Fill(this.cmbOffice, OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.NONE, this.m_iOcode);
            }
            else
            {
                FillComboBoxUtil.Fill(this.cmbOffice, OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.NONE, this.m_iOcode);
            }

            // The date picker starts at m_dtBsetTime; both queries filter on this date formatted
            // as yyyy-MM-dd.
            this.dtpDate.DateTime = this.m_dtBsetTime;

            // TopItemType.ALL puts an "all" entry at index 0, which is why the queries add a
            // category filter only when SelectedIndex is above 0.
            FillComboBoxUtil.Fill(this.cmbCustomerCategory, CustomerCategoryTable.GetFillComboBoxData("customer_category"), FillComboBoxUtil.TopItemType.ALL, this.m_iCC);

            FillComboBoxUtil.Fill(this.cmbProductGroup1, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), FillComboBoxUtil.TopItemType.ALL, this.m_iPC);

            // The caller's m_iBrinelix_Type replaces the XAML default index. It should be 0, 1 or 2.
            this.cmbBrinelix_print_type.SelectedIndex = this.m_iBrinelix_Type;
            return true;
        }

        #endregion < 화면에 데이타 채우기:: >

        private void btnSaleCollect_Click(object sender, RoutedEventArgs e)
        {
            CollectSale_Mst();
        }

        private void CollectSale_Mst()
        {
            // Setting the progress maximum to 0 clears the bar left over from a previous run.
            UpdateProgressUtil.SetMaximum(this.m_curProgressBar, 0);

            bool bY = true;


            // Both tables are cleared first, so an earlier run's rows cannot leak into this
            // comparison.
            this.m_dtTable_B = null;
            this.m_dtTable_A = null;

            WaitDialog msg = new WaitDialog(App.Current.MainWindow, "출고리스트 가져오는중....");
            GetSaleList_B();
            msg.Close();

            // A null table and a table with no rows are treated alike: the user is told there is
            // no shipment data and nothing is written.
            if (this.m_dtTable_B == null)
            {
                bY = false;
            }
            else
            {
                if (this.m_dtTable_B.Rows.Count == 0)
                {
                    bY = false;
                }
            }

            if (bY == false)
            {
                MessageBox.Show("해당 조건으론 출고내역이 없습니다.", "확인");
                return;
            }

            // midx defaults to DBNull and is filled only for rows that match a stored line with a
            // different qty; UpdateData uses it as the key.
            DataColumn dcID = new DataColumn("midx", typeof(Int32));
            dcID.DefaultValue = System.DBNull.Value;
            this.m_dtTable_B.Columns.Add(dcID);

            // Every B row starts as update_type 0, meaning insert. It changes only when a match is
            // found below.
            DataColumn dcTYPE = new DataColumn("update_type", typeof(Int32));
            dcTYPE.DefaultValue = 0;
            this.m_dtTable_B.Columns.Add(dcTYPE);

            WaitDialog msg2 = new WaitDialog(App.Current.MainWindow, "출고리스트 생성분 가져오는중....");
            GetSaleList_A();
            msg2.Close();

            // With no stored rows, every B row keeps type 0 and is inserted.
            if (this.m_dtTable_A != null && this.m_dtTable_A.Rows.Count > 0)
            {
                WaitDialog msg3 = new WaitDialog(App.Current.MainWindow, "출고리스트 유효성 체크중....");

                string str = string.Empty;

                foreach (DataRow dr in this.m_dtTable_B.Rows)
                {

                    // Builds a DataTable.Select filter on the eight key columns the two lists share.
                    // dealdate is compared as text from ToString(), so it only matches when both
                    // tables format the date the same way.
                    str = "ocode = " + dr["ocode"].ToString();
                    str = str + " AND brinelix_print_type = " + dr["brinelix_print_type"].ToString();
                    str = str + " AND dealdate = '" + dr["dealdate"].ToString() + "'";
                    str = str + " AND cust_cate_code = " + dr["cust_cate_code"].ToString();
                    str = str + " AND prod_cate_code2 = " + dr["prod_cate_code2"].ToString();
                    str = str + " AND pcode = " + dr["pcode"].ToString();
                    str = str + " AND ISNULL(pname, '') = '" + dr["pname"].ToString().Replace("'", "''") + "'";
                    str = str + " AND ISNULL(pnorm, '') = '" + dr["pnorm"].ToString().Replace("'", "''") + "'";

                    DataRow[] ddr = this.m_dtTable_A.Select(str);

                    // A row with one or more matches is classified against the first match. With
                    // no match, update_type stays 0 and the row is inserted as a new line.
                    if (ddr.Length >= 1)
                    {
                        // Both quantities are parsed as double. Example: B qty 12 against stored
                        // 12 gives 2, which CollectSale_Det skips; B qty 12 against stored 10
                        // gives 1, and the stored row's qty becomes 12.
                        if (Double.Parse(dr["qty"].ToString()) == Double.Parse(ddr[0]["qty"].ToString()))
                        {
                            dr["update_type"] = 2;
                        }
                        else
                        {
                            // The stored row's midx is copied so UpdateData can target that exact
                            // row.
                            dr["midx"] = ddr[0]["midx"];

                            dr["update_type"] = 1;
                        }
                        // AcceptChanges marks the edited row unchanged; later steps read
                        // update_type and midx through Select and indexers, not through row state.
                        dr.AcceptChanges();
                    }

                }
                msg3.Close();
            }

            // The wait cursor is set before the write phase and restored after CollectSale_Det
            // returns.
            this.Cursor = System.Windows.Input.Cursors.Wait;

            WaitDialog msg4 = new WaitDialog(App.Current.MainWindow, "출고리스트 생성중....");
            CollectSale_Det();
            msg4.Close();

            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        private void GetSaleList_B()
        {
            string sql = string.Empty;

            // Sale lines are summed per office, date, customer category, product category group,
            // product code, name, spec and print type. These are the same keys the matching filter
            // uses.
            sql = "SELECT";
            sql += " a.ocode, a.dealdate, c.cust_cate_code, p.prod_cate_code2,";
            sql += " b.pcode, b.pname, b.pnorm, b.brinelix_print_type, SUM(b.qty) AS qty";
            sql += " FROM sale_m AS a";
            sql += " INNER JOIN sale_d AS b ON a.midx = b.midx";
            sql += " INNER JOIN customers AS c ON a.ccode = c.code";
            sql += " INNER JOIN product_m AS p ON b.pcode = p.code";

            string strWHERE = string.Empty;
            // Each condition starts with " AND", so the leading one can be cut off when the WHERE
            // clause is built.
            strWHERE = strWHERE + " AND a.ocode = " + cmbOffice.SelectedValue?.ToString();
            strWHERE += string.Format(" AND a.dealdate = '{0:yyyy-MM-dd}'", this.dtpDate.DateTime);
            if (this.cmbCustomerCategory.SelectedIndex > 0)
            {
                strWHERE = strWHERE + " AND c.cust_cate_code = " + cmbCustomerCategory.SelectedValue?.ToString();

            }
            if (this.cmbProductGroup1.SelectedIndex > 0)
            {
                strWHERE = strWHERE + " AND p.prod_cate_code2 = " + cmbProductGroup1.SelectedValue?.ToString();

            }
            // Index 0 applies no print-type filter; index 1 selects type 0 and index 2 selects
            // type 1.
            if (this.cmbBrinelix_print_type.SelectedIndex > 0)
            {
                //HP_printfile_type 코드 : 0=Normal (C+V 제외), 1=일반+C+V 포함 (CIDP 처리됨)
                if (this.cmbBrinelix_print_type.SelectedIndex == 1)
                {
                    strWHERE = strWHERE + " AND b.brinelix_print_type = 0";

                }
                else if (this.cmbBrinelix_print_type.SelectedIndex == 2)
                {
                    strWHERE = strWHERE + " AND b.brinelix_print_type = 1";
                }
            }

            // Only lines with positive qty are summed, so returns or zero lines never create
            // shipment rows.
            strWHERE = strWHERE + " AND b.qty > 0";

            if (strWHERE != string.Empty)
            {
                // Substring(4) drops the leading " AND". The office condition is always added, so
                // the clause is never empty here.
                sql = sql + " WHERE" + strWHERE.Substring(4);
            }

            sql += " GROUP BY a.ocode, a.dealdate, c.cust_cate_code,";
            sql += " p.prod_cate_code2, b.pcode, b.pname, b.pnorm, b.brinelix_print_type";
            sql += " ORDER BY c.cust_cate_code, p.prod_cate_code2, b.pcode";
            // The result replaces m_dtTable_B; CollectSale_Mst checks it for null or empty.
            this.m_dtTable_B = GVar.Db.GetDataTable(sql, true, false);

        }

        private void GetSaleList_A()
        {
            string sql = string.Empty;

            // midx is read so a matched row can be updated in place. The filters match
            // GetSaleList_B except for the qty condition.
            sql = "SELECT";
            sql += " a.midx,";
            sql += " a.ocode, a.brinelix_print_type, a.dealdate,";
            sql += " a.cust_cate_code, a.prod_cate_code2, a.pcode, a.pname, a.pnorm, a.qty";
            sql += " FROM brinelix_shipment_list AS a";


            string strWHERE = string.Empty;
            strWHERE = strWHERE + " AND a.ocode = " + cmbOffice.SelectedValue?.ToString();
            strWHERE += string.Format(" AND a.dealdate = '{0:yyyy-MM-dd}'", this.dtpDate.DateTime);
            if (this.cmbCustomerCategory.SelectedIndex > 0)
            {
                strWHERE = strWHERE + " AND a.cust_cate_code = " + cmbCustomerCategory.SelectedValue?.ToString();

            }
            if (this.cmbProductGroup1.SelectedIndex > 0)
            {
                strWHERE = strWHERE + " AND a.prod_cate_code2 = " + cmbProductGroup1.SelectedValue?.ToString();

            }
            if (this.cmbBrinelix_print_type.SelectedIndex > 0)
            {
                //HP_printfile_type 코드 : 0=Normal (C+V 제외), 1=일반+C+V 포함 (CIDP 처리됨)
                if (this.cmbBrinelix_print_type.SelectedIndex == 1)
                {
                    strWHERE = strWHERE + " AND a.brinelix_print_type = 0";

                }
                else if (this.cmbBrinelix_print_type.SelectedIndex == 2)
                {
                    strWHERE = strWHERE + " AND a.brinelix_print_type = 1";
                }
            }


            // As in GetSaleList_B, the first " AND" is cut off after WHERE.
            if (strWHERE != string.Empty)
            {
                sql = sql + " WHERE" + strWHERE.Substring(4);
            }

            sql += " ORDER BY a.cust_cate_code, a.prod_cate_code2, a.pcode";


            this.m_dtTable_A = GVar.Db.GetDataTable(sql, true, false);

        }
        /// <summary>
        /// Writes every row marked 0 or 1 and reports how many statements affected at least one
        /// row.
        /// </summary>
        private void CollectSale_Det()
        {

            double iTotalCnt = 0;
            int iProcCnt = 0;

            // Rows marked 2 already hold the same qty and are left out.
            System.Data.DataRow[] drs = this.m_dtTable_B.Select("update_type = 0 OR update_type = 1");
            if (drs.Length == 0)
            {
                FloatMsg.Show("처리대상 내역이 없습니다.", this, false, 1000);
                return;
            }
            // The window is disabled and the flag raised before the timer starts, so the first
            // tick sees collection in progress.
            this.IsEnabled = false;
            this.m_bCollectNow = true;

            // Elapsed time is measured against database time, so the client clock does not affect
            // the display.
            this.m_CollectTime = GetServerTime();
            SetTimer();

            iProcCnt = drs.Length;

            // The bar's maximum is the number of target rows; ProgressUp adds one per row whether
            // or not the write succeeded.
            UpdateProgressUtil.SetMaximum(this.m_curProgressBar, iProcCnt);
            UpdateProgressUtil.SetValue(this.m_curProgressBar, 0);


            foreach (DataRow lDR in drs)
            {

                // update_type 0 goes to InsertData; the only other value selected here is 1, which
                // goes to UpdateData.
                if (Int32.Parse(lDR["update_type"].ToString()) == 0)
                {
                    if (InsertData(lDR) == true)
                    {
                        iTotalCnt++;
                        this.m_bChangeYn = true;
                    }
                }
                else
                {
                    if (UpdateData(lDR) == true)
                    {
                        iTotalCnt++;
                        this.m_bChangeYn = true;
                    }
                }

                // Progress advances even when a statement affects no rows, so the bar always
                // reaches its maximum.
                ProgressUp();
            }

            this.m_bCollectNow = false;
            this.IsEnabled = true;

            this.lab_name.Content = "";

            // Shows the number of target rows next to the number of writes that affected at least
            // one row.
            MessageBox.Show("총 처리대상 [" + iProcCnt.ToString() + "] 건 중" + "\n\n" + "[" + iTotalCnt.ToString() + "] 건이 처리되었습니다.", "확인");


        }




        private bool InsertData(DataRow _dtRow)
        {

            string sql;
            System.Text.StringBuilder sbVal = new System.Text.StringBuilder();

            // The value order below must match this column list exactly: nine data columns, two
            // timestamps, then creator and updater.
            sql = "INSERT INTO brinelix_shipment_list (ocode, brinelix_print_type, dealdate, cust_cate_code, prod_cate_code2, pcode, pname, pnorm, qty,";
            sql += " shipment_updated, data_created, data_creator, data_updater ) VALUES (";

            GVar.Db.InsertAppendN(sbVal, _dtRow["ocode"]);
            GVar.Db.InsertAppendN(sbVal, _dtRow["brinelix_print_type"]);
            GVar.Db.InsertAppendA(sbVal, _dtRow["dealdate"]);
            GVar.Db.InsertAppendN(sbVal, _dtRow["cust_cate_code"]);
            GVar.Db.InsertAppendN(sbVal, _dtRow["prod_cate_code2"]);
            GVar.Db.InsertAppendN(sbVal, _dtRow["pcode"]);
            GVar.Db.InsertAppendA(sbVal, _dtRow["pname"]);
            GVar.Db.InsertAppendA(sbVal, _dtRow["pnorm"]);
            GVar.Db.InsertAppendN(sbVal, _dtRow["qty"]);
            // NOW() is passed as a value, so shipment_updated and data_created use the database
            // server's time.
            GVar.Db.InsertAppendN(sbVal, "NOW()");
            GVar.Db.InsertAppendN(sbVal, "NOW()");
            GVar.Db.InsertAppendN(sbVal, GVar.LoginUser.UserCode);
            GVar.Db.InsertAppendN(sbVal, GVar.LoginUser.UserCode);

            // The closing parenthesis completes the VALUES list opened in the statement text.
            sbVal.Append(")");

            sql += sbVal.ToString();

            // Zero affected rows is reported as failure and is not counted in CollectSale_Det.
            if (GVar.Db.ExecuteNonQuery(sql) <= 0)
            {
                return false;
            }

            return true;

        }

        private bool UpdateData(DataRow _dtRow)
        {

            string sql;
            System.Text.StringBuilder sbVal = new System.Text.StringBuilder();

            // Only qty and the shipment_updated timestamp change; the key columns stay as they
            // were when the row was matched.
            sql = "UPDATE brinelix_shipment_list SET ";

            GVar.Db.UpdateAppendN(sbVal, "qty", _dtRow["qty"]);
            GVar.Db.UpdateAppendN(sbVal, "shipment_updated", "NOW()");


            // midx comes from the matching stored row set in CollectSale_Mst; only update_type 1
            // rows reach this method.
            sbVal.AppendFormat(" WHERE {0}={1}", "midx", _dtRow["midx"]);

            sql += sbVal.ToString();

            if (GVar.Db.ExecuteNonQuery(sql) <= 0)
            {
                return false;
            }

            return true;

        }

        /// <summary>
        /// Runs sysdate() on the database and returns it as a DateTime; each call is one round
        /// trip.
        /// </summary>
        DateTime GetServerTime()
        {
            string str = string.Empty;
            str = "select sysdate() as sysd";

            // The value is cast directly from the first row, so the column must come back as a
            // DateTime.
            return (DateTime)GVar.Db.GetDataTable(str, true, false).Rows[0]["sysd"];
        }

        /// <summary>
        /// A new timer is created on each call and referenced only by its Tick handler, which stops
        /// it through the sender.
        /// </summary>
        private void SetTimer()
        {
            // DispatcherTimer ticks on the UI thread, so tmr_Tick can update labels directly.
            System.Windows.Threading.DispatcherTimer m_tmTimer = new System.Windows.Threading.DispatcherTimer();
            m_tmTimer.Interval = TimeSpan.FromMilliseconds(100);
            m_tmTimer.Tick += tmr_Tick;
            m_tmTimer.Start();
        }

        void tmr_Tick(object sender, EventArgs e)
        {
            CollecttimeNow();

            // The timer stops itself on the first tick after m_bCollectNow is false, and the
            // status label is cleared.
            if (this.m_bCollectNow == false)
            {
                System.Windows.Threading.DispatcherTimer cTimer = (System.Windows.Threading.DispatcherTimer)sender;
                cTimer.Stop();
                this.lab_name.Content = "";
            }
        }

        /// <summary>
        /// Increments by one from the bar's current value, so the bar must start at 0 for each run.
        /// </summary>
        void ProgressUp()
        {
            UpdateProgressUtil.SetValue(this.m_curProgressBar, (int)m_curProgressBar.Value+1);
        }




        void CollecttimeNow()
        {
            string coltimeNow = string.Empty;
            int iTotalSec = 0;
            int iH = 0;
            int iM = 0;
            int iS = 0;

            coltimeNow = Properties.Resources.Str05710;

            // Elapsed seconds are rounded up. Example: 3725.2 s becomes 3726.
            iTotalSec = System.Int32.Parse(Math.Ceiling((GetServerTime() - this.m_CollectTime).TotalSeconds).ToString());

            // Continuing the example, 3726 s splits into 1 hour, 126 / 60 = 2 minutes and 126 % 60
            // = 6 seconds.
            iH = iTotalSec / 3600;
            iM = (iTotalSec % 3600) / 60;
            iS = (iTotalSec % 3600) % 60;

            this.lab_name_time.Content = coltimeNow + iH.ToString() + Properties.Resources.Str01003 + " " + iM.ToString() + Properties.Resources.Str01004 + " " + iS.ToString() + Properties.Resources.Str04574;

            // The status text is set again on every tick while collection runs; tmr_Tick and
            // CollectSale_Det clear it when collection ends.
            this.lab_name.Content = "출고리스트 생성중..";

        }


        #endregion < 프로시저, 함수:: >

        /// <summary>
        /// Close raises Window_Closing, which may cancel the close or set DialogResult.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}

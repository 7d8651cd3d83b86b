/*
 * Sets one return rate for every pairing of a chosen set of customers with a chosen set of
 * products in one office, by inserting or updating rows of marsa_prod_returnrate. On load the
 * window fills its filter combo boxes and prepares a working table. The Save button or F2 checks
 * the filters, asks for confirmation and runs SaveData. SaveData selects the matching customer and
 * product codes, then for each pair calls Save_type to find an existing row, AssignData to fill
 * the shared working row, and DbInsert or DbUpdate to write it. Save_type leaves the found key in
 * m_nidx and the loop sets m_SaveMode, and AssignData reads both, so these calls must run in that
 * order for each pair.
 */
using MjLib;
using MjLib.DB;
using MjWpfForms;
using System;
using System.Windows;
using System.ComponentModel;
using System.Data;
using System.Windows.Input;
using MjWpfControls;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using J3Main.Modules;
using J3Main.DbObject;
using J3Main.Properties;

namespace J3Main
{
    /// <summary>
    /// MarsaProdReturnRateBatchWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class MarsaProdReturnRateBatchWindow : Window
    {
        #region Member Variables

        // 설정폼 관련
        private BramezaProdReturnrateTable m_dbObject;

        /// <summary>
        /// Per-window user settings, loaded in the constructor and handed to the common load and
        /// close helpers.
        /// </summary>
        private IConfigManager m_cfgForm;

        /// <summary>
        /// Holds the column layout of marsa_prod_returnrate. Its Rows[0] is reused as the single
        /// working row for every insert and update in a batch.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// Set to ADDNEW or EDIT for each customer and product pair in SaveData, just before
        /// AssignData reads it.
        /// </summary>
        public SaveMode m_SaveMode;
        /// <summary>
        /// Key of the existing row that Save_type found, or -1 when there is none. AssignData
        /// writes it into nidx only in EDIT mode.
        /// </summary>
        private int m_nidx;
        private bool m_bOfficeProdView;
        private bool m_bOfficePCategoryView;
        /// <summary>
        /// Office whose customers and products are processed. It must be set before the window
        /// loads, because Window_Loaded passes it to the customer finder and SaveData filters both
        /// queries by it.
        /// </summary>
        public int m_OfficeCode { get; set; }

        /// <summary>
        /// Matches the signature of DependencyObject.SetValue, so the progress bar value can be set
        /// through Dispatcher.Invoke.
        /// </summary>
        private delegate void UpdateProgressBarDelegate(DependencyProperty dp, object value);

        /// <summary>
        /// Window Constructor
        /// </summary>
        public MarsaProdReturnRateBatchWindow()
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);

            m_dbObject = new BramezaProdReturnrateTable(GVar.Db);
        }

        #endregion Member Variables

        #region Window Event Handlers

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                Close();
                return;
            }

            if (LoadDataTable() == false)
            {
                Close();
                return;
            }

            // Limits the customer finder to customers of the same office.
            CustomersFindWindow.Params parm = new CustomersFindWindow.Params("");
            parm.Ocode = m_OfficeCode;
            fbCustomers.Parms = parm;

            // Adds the working row that AssignData, DbInsert and DbUpdate read as Rows[0].
            m_dbObject.GetNewRow(m_dtTable);

            FillComboBoxUtil.Fill(cmbCustCateCode, CustomerCategoryTable.GetFillComboBoxData("customer_category")
                , FillComboBoxUtil.TopItemType.NONE);
            FillComboBoxUtil.Fill(cmbCustCate2Code, CustomerCategoryTable.GetFillComboBoxData("customer_category2")
                , FillComboBoxUtil.TopItemType.NONE);
            FillComboBoxUtil.Fill(cmbCustCate3Code, CustomerCategoryTable.GetFillComboBoxData("customer_category3")
                , FillComboBoxUtil.TopItemType.NONE);
            // The manual top item sits at index 0, and SaveData applies the product category
            // filter only when SelectedIndex is above 0.
            FillComboBoxUtil.Fill(cmbProduct, ProductCategoryTable.GetFillComboBoxData(true), Properties.Resources.Str05313, FillComboBoxUtil.TopItemType.MANUAL);

            // Boolean.Parse throws if a stored value is not a True or False string. The default
            // "False" is used when the key is absent.
            m_bOfficeProdView               = Boolean.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", "False"));
            m_bOfficePCategoryView          = Boolean.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", "False"));
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 with no modifier keys acts as a click on Save. The key is marked handled so the
            // focused control does not also receive it.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
                return;
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        #endregion Window Event Handlers

        #region User Functions

        private bool LoadDataTable()
        {
            string sql;
            // The nidx = -1 filter is meant to bring back only the column layout and no existing
            // rows.
            sql = "SELECT nidx, pcode, ccode, returnrate, data_created, data_creator, data_updated, data_updater " +
                    " FROM marsa_prod_returnrate where nidx = -1";

            m_dtTable = GVar.Db.GetDataTable(sql);
            if (m_dtTable == null)
            {
                return false;
            }

            return true;
        }

        #endregion User Functions
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // At least one customer filter is required: a customer code, or a category combo whose
            // value is not 0, since 0 means no filter.
            if (fbCustomers.Code == "" && int.Parse(cmbCustCateCode.SelectedValue.ToString()) == 0 && 
                int.Parse(cmbCustCate2Code.SelectedValue.ToString()) == 0 && int.Parse(cmbCustCate3Code.SelectedValue.ToString()) == 0)
            {
                MessageBox.Show(Properties.Resources.Str04056 + "\n" + Properties.Resources.Str05379, Properties.Resources.Str01055);
                return;
            }
            // At least one product filter is required: a product code, or a product category other
            // than the top item, whose value is -1.
            if (fbProduct.Code == "" && int.Parse(cmbProduct.SelectedValue.ToString()) == -1)
            {
                MessageBox.Show(Properties.Resources.Str04164 + "\n" + Properties.Resources.Str05388, Properties.Resources.Str01055);
                return;
            }
            // A rate of zero needs its own confirmation, with No as the default answer.
            if (txtReturnrate.Value == 0)
            {
                if (MessageBox.Show("비율을 정말 0으로 수정하시겠습니까?", Properties.Resources.Str01055, 
                    System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question, System.Windows.MessageBoxResult.No) == System.Windows.MessageBoxResult.No)
                {
                    return;
                }
            }

            if (MessageBox.Show(Properties.Resources.Str05387, Properties.Resources.Str01055, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question, System.Windows.MessageBoxResult.No) == System.Windows.MessageBoxResult.Yes)
            {
                // The save runs on the UI thread, so the wait cursor stays until SaveData returns.
                Cursor = Cursors.Wait;
                
                SaveData();
                Cursor = Cursors.Arrow;
            }
        }
        private void SaveData()
        {
            DataTable dt1, dt2;
            string sql = " SELECT code";
            sql += " FROM customers";
            sql += " WHERE";
            // The always-true condition lets every optional filter below be appended with "and".
            sql += " 1 = 1";
            if (fbCustomers.Code != "")
            {
                // Single quotes are doubled so the code can sit inside a SQL string literal.
                sql += " and code = '" + fbCustomers.Code.Replace("'", "''") + "'";
            }
            sql += " and ocode = " + (m_OfficeCode).ToString();
            if (int.Parse(cmbCustCateCode.SelectedValue.ToString()) != 0)
            {
                sql += " and cust_cate_code = " + int.Parse(cmbCustCateCode.SelectedValue.ToString()).ToString();
            }
            if (int.Parse(cmbCustCate2Code.SelectedValue.ToString()) != 0)
            {
                sql += " and cust_cate2_code = " + int.Parse(cmbCustCate2Code.SelectedValue.ToString()).ToString();
            }
            if (int.Parse(cmbCustCate3Code.SelectedValue.ToString()) != 0)
            {
                sql += " and cust_cate3_code = " + int.Parse(cmbCustCate3Code.SelectedValue.ToString()).ToString();
            }
            dt1 = GVar.Db.GetDataTable(sql);
            if (dt1.Rows.Count == 0)
            {
                MessageBox.Show(Properties.Resources.Str05386, Properties.Resources.Str01055);
                return;
            }

            string sql1 = " SELECT a.code FROM product_m as a";
            sql1 += " INNER JOIN product_d as b on a.code = b.pcode ";
            sql1 += " INNER JOIN product_category as c on a.prod_cate_code = c.code ";
            // The join to the office's category list is added only if the config flag is on and
            // the office has such a list.
            if (m_bOfficePCategoryView && ProductCategoryTable.GetOfficeXProudctCateogry(m_OfficeCode))
            {
                sql1 += " INNER JOIN office_x_product_category i on i.prod_cate_code = a.prod_cate_code and i.ocode = " + m_OfficeCode;
            }
            sql1 += " where ";

            sql1 += " b.ocode = " + m_OfficeCode.ToString();
            sql1 += " AND a.code <> 1";
            if (m_bOfficeProdView)
            {
                // With the office product flag on, hidden products for this office are left out.
                sql1 += "  AND b.hidden = 0";
            }

            if (fbProduct.Code != "")
            {
                sql1 += " and a.code = '" + fbProduct.Code.Replace("'", "''") + "'";
            }
            if (cmbProduct.SelectedIndex > 0)
            {
                // Prefix match on the category code. For example, a selected value "01" matches
                // "01" and "0102" but not "1001".
                sql1 += " AND c.code2 LIKE '" + cmbProduct.SelectedValue?.ToString().Replace("'", "''") + "%'";
            }
            dt2 = GVar.Db.GetDataTable(sql1);
            if (dt2.Rows.Count == 0)
            {
                MessageBox.Show(Properties.Resources.Str05390, Properties.Resources.Str01055);
                return;
            }

            int cnt = dt1.Rows.Count;
            int cnt1 = dt2.Rows.Count;
            bool tf = false;
            int s_cnt = 0;

            progressBar1.Minimum = 0;
            progressBar1.Value = 0;
            double i = 0;
            UpdateProgressBarDelegate updatePbDelegate = new UpdateProgressBarDelegate(progressBar1.SetValue);
            // One step for each pair. For example, 3 customers and 4 products give a maximum of
            // 12, and i runs from 1 to 12.
            progressBar1.Maximum = cnt * cnt1;

            for (int j = 0; j < dt1.Rows.Count; j++)
            {
                var value1 = dt1.Rows[j];
                for (int h = 0; h < dt2.Rows.Count; h++)
                {
                    var value = dt2.Rows[h];
                    i++;
                    // Invoking at Background priority lets pending rendering run first, so the bar
                    // repaints while this loop holds the UI thread.
                    Dispatcher.Invoke(updatePbDelegate,
                            System.Windows.Threading.DispatcherPriority.Background,
                            new object[] { RangeBase.ValueProperty, i });

                    // The product row supplies pcode and the customer row supplies ccode.
                    // Save_type also sets m_nidx for the EDIT branch below.
                    if (Save_type(int.Parse(value["code"].ToString()), int.Parse(value1["code"].ToString())) == false)
                    {
                        m_SaveMode = SaveMode.ADDNEW;
                        if (AssignData(int.Parse(value["code"].ToString()), int.Parse(value1["code"].ToString())) == false)
                            return;
                        if (DbInsert() == false)
                        {
                            tf = false;
                            // Break ends only the product loop for this customer. The outer loop
                            // then goes on to the next customer.
                            break;
                        }
                        tf = true;
                    }
                    else
                    {
                        m_SaveMode = SaveMode.EDIT;
                        if (AssignData(int.Parse(value["code"].ToString()), int.Parse(value1["code"].ToString())) == false)
                            return;
                        if (DbUpdate() == false)
                        {
                            tf = false;
                            break;
                        }
                        tf = true;
                    }
                    // Counts successful writes. The success message reports this count.
                    s_cnt++;
                }
            }
            // Tf holds the outcome of the most recent save attempt.
            if (tf == false)
            {
                // 저장을 실패하였습니다.
                FloatMsg.Show(Properties.Resources.MSG_SAVE_FAIL, this, false);
            }
            else
            {
                // "{0}건 저장 하였습니다"
                FloatMsg.Show(string.Format(Properties.Resources.Str05389, s_cnt.ToString()), this, false);
            }
            progressBar1.Value = 0;
        }

        private bool DbInsert()
        {
            // A new row records the login user as both creator and updater.
            m_dtTable.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;

            if (m_dbObject.InsertRow_Batch(m_dtTable.Rows[0], true) == false)
            {
                return false;
            }

            return true;
        }
        private bool DbUpdate()
        {
            // An update changes only the updater on the working row before writing it.
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;

            return m_dbObject.UpdateRow_Batch(m_dtTable.Rows[0], true);
        }

        /// <summary>
        /// Fills the shared working row for one pair. In ADDNEW mode nidx is set to DBNull; in EDIT
        /// mode it is set to the key that Save_type found, so the batch update targets that row.
        /// </summary>
        private bool AssignData(int _pcode, int _ccode)
        {
            DataRow rtn = m_dtTable.Rows[0];

            if (m_SaveMode == SaveMode.ADDNEW)
            {
                TableBase.ChangedAssign(rtn, "nidx", DBNull.Value);
            }
            else
            {
                TableBase.ChangedAssign(rtn, "nidx", m_nidx);
            }
            TableBase.ChangedAssign(rtn, "pcode", _pcode);
            TableBase.ChangedAssign(rtn, "ccode", _ccode);
            // Every pair gets the same rate, taken from the rate box.
            TableBase.ChangedAssign(rtn, "returnrate", txtReturnrate.Value);
            TableBase.ChangedAssign(rtn, "data_creator", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(rtn, "data_updater", GVar.LoginUser.UserCode);

            return true;
        }

        /// <summary>
        /// Looks up the existing rate row for a product and customer pair. It returns true and
        /// stores the first match's nidx in m_nidx, or returns false and sets m_nidx to -1.
        /// </summary>
        private bool Save_type(int _pcode, int _ccode)
        {
            bool tf;
            DataTable dtTable;
            string sql = " SELECT nidx ";
            sql += " FROM marsa_prod_returnrate ";
            sql += " WHERE  ";
            sql += " pcode = " + _pcode.ToString();
            sql += " and ccode = " + _ccode.ToString();

            dtTable = GVar.Db.GetDataTable(sql);

            if (dtTable.Rows.Count > 0)
            {
                DataRow rtn = dtTable.Rows[0];
                m_nidx = int.Parse(rtn["nidx"].ToString());
                tf = true;
            }
            else
            {
                tf = false;
                m_nidx = -1;
            }
            return tf;
        }

        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            // Opens the category search popup. If the user confirms, its selected code becomes the
            // product category filter in the combo box.
            ProductCategoryPopUpWindow rtn = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            rtn.Owner = Owner;
            if (rtn.ShowDialog() == true)
            {
                cmbProduct.SelectedValue = rtn.Code2_Sub_Result;
            }
        }
    }
}

/*
 * Writes one price into special_price for every pairing of the matching customers and products. On
 * load, the window fetches an empty special_price table and adds one row to it; that single row is
 * then reused as the buffer for every insert and update. It also sets up the customer and product
 * pickers and the category combos. On save, the window builds a customer list and a product list
 * from the filters, then walks their cross product. For each pair, Save_type finds any existing
 * row and sets m_nidx, AssignData fills the buffer, and DbInsert or DbUpdate writes it, stopping
 * at the first failed write.
 */
#region using
using System;
using System.Data;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.ComponentModel;
using System.Printing;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows.Interop;


using J3Main.Modules;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using MjLib.DB;

using J3Main;
using J3Main.DbObject;
using J3Main.Properties;
using J3Main.UserControls;
#endregion

namespace J3Main
{
    /// <summary>
    /// Interaction logic for SpecialpriceBatchWindow.xaml
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class SpecialpriceBatchWindow : Window
    {
        /// <summary>
        /// Has the same shape as DependencyObject.SetValue, so the progress bar's SetValue can be
        /// passed to Dispatcher.Invoke with a property and a value.
        /// </summary>
        private delegate void UpdateProgressBarDelegate(System.Windows.DependencyProperty dp, Object value);
        #region Variables
        // DB Instance 변수 선언
        private SpecialpriceTable m_dbObject;

        // 폼상태
        private MjLib.IConfigManager m_cfgForm;

        /// <summary>
        /// Holds the schema-only special_price table from LoadDataTable. Window_Loaded adds its one
        /// row, and later code indexes Rows[0] without checking that it exists.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// SaveData sets this before each AssignData call. ADDNEW clears nidx in the buffer row,
        /// and EDIT writes m_nidx into it.
        /// </summary>
        public SaveMode m_SaveMode;
        /// <summary>
        /// Sets the background, the title suffix, the customer filter and the biztype written on
        /// every row, so it must be set before the window loads.
        /// </summary>
        public BizMode m_BizType { get; set; }
        /// <summary>
        /// Limits both customers and products to one office; it must be set before the window
        /// loads.
        /// </summary>
        public int m_OfficeCode { get; set; }
        /// <summary>
        /// Holds the key of the row found by the last Save_type call, or -1 when none was found.
        /// AssignData reads it in EDIT mode, so Save_type must run first for the same pair.
        /// </summary>
        private int m_nidx;
        /// <summary>
        /// Read from config on load; when true, the product query keeps only rows with b.hidden =
        /// 0.
        /// </summary>
        private bool m_bOfficeProdView;
        /// <summary>
        /// Read from config on load; when true and the office has its own category list, products
        /// are limited to that list through a join.
        /// </summary>
        private bool m_bOfficePCategoryView;
        #endregion
        #region COmmon
        /// <summary>
        /// Loads the saved form settings keyed by the class name and creates the table object on
        /// the global connection; no data is read until Window_Loaded runs.
        /// </summary>
        public SpecialpriceBatchWindow()
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);

            // 상점 Db Open
            m_dbObject = new SpecialpriceTable(GVar.Db);
        }

        #region Window EvnetHandler
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails, the window closes before any picker or combo is set
            // up.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) { Close(); return; }

            // Without the schema table the buffer row cannot exist, so the window closes instead
            // of failing later at save time.
            if (!LoadDataTable()) { Close(); return; }


            // Only BUY and SALE change the look; any other mode keeps the default background and
            // title.
            switch(m_BizType)
            {
                case BizMode.BUY:
                    ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY, true);
                    Title = Title + Properties.Resources.Str05380;
                    break;
                case BizMode.SALE:
                    ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE, true);
                    Title = Title + Properties.Resources.Str05382;
                    break;
            }

            // Limits the customer search to this office and business mode.
            CustomersFindWindow.Params custParms = new CustomersFindWindow.Params("");
            custParms.Ocode = this.m_OfficeCode;
            custParms.BizMode = m_BizType;

            fbCustomers.Parms = custParms;

            // Adds the single row that every later save overwrites.
            m_dbObject.GetNewRow(m_dtTable);

            // These combos get no top item, and the save code treats a selected value of 0 as no
            // filter on that category.
            FillComboBoxUtil.Fill(cmbCustCateCode, CustomerCategoryTable.GetFillComboBoxData("customer_category"), FillComboBoxUtil.TopItemType.NONE);
            FillComboBoxUtil.Fill(cmbCustCate2Code, CustomerCategoryTable.GetFillComboBoxData("customer_category2"), FillComboBoxUtil.TopItemType.NONE);
            FillComboBoxUtil.Fill(cmbCustCate3Code, CustomerCategoryTable.GetFillComboBoxData("customer_category3"), FillComboBoxUtil.TopItemType.NONE);

            // The manual top item sits at index 0. btnSave_Click treats a value of -1 as no
            // category chosen, and SaveData filters only when SelectedIndex > 0.
            FillComboBoxUtil.Fill(cmbProduct, J3Main.DbObject.ProductCategoryTable.GetFillComboBoxData(true,-1), Properties.Resources.Str05313, J3Main.Modules.FillComboBoxUtil.TopItemType.MANUAL);

            // bool.Parse throws unless the stored text is True or False (any case); a missing key
            // gives False.
            m_bOfficeProdView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", "False"));

            m_bOfficePCategoryView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", "False"));
            // config에서 코파스상품검색창호출을 가져온다.
            // 코파스상품검색창을 호출하는 파라미터말고 일반상품검색창호출해야하는 파라미터를 문제없이 사용하기 위해 
            // 상품검색창에서 기본적으로 잡혀있는 초성검색을 활용하는 코파스상품검색창을 밖으로 뺌.
            bool bRead_Pcof = bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False"));
            // All three picker setups allow multi-select, so a selection may come back in
            // ResultMutiCode instead of Code.
            if (bRead_Pcof == true)
            {
                ProductDalvazoFindWindow.Params pcofParms = new ProductDalvazoFindWindow.Params("");
                pcofParms.IsAllowMultiSelect = true;
                fbProduct.Parms = pcofParms;
            }
            else
            {
                bool bRead = bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False"));

                if (bRead == false)
                {
                    ProductFindWindow.Params productParms = new ProductFindWindow.Params("");
                    productParms.IsAllowMultiSelect = true;
                    fbProduct.Parms = productParms;
                }
                else
                {
                    ProductInformalFindWindow.Params productInformalParams = new ProductInformalFindWindow.Params("");
                    productInformalParams.IsAllowMultiSelect = true;
                    fbProduct.Parms = productInformalParams;
                }
            }

        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 with no modifier runs the same path as clicking Save; Handled stops the key going
            // further.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Saves the form state kept in m_cfgForm.
            GMod.WindowClosingCommon(this, m_cfgForm);
        }
        #endregion

        #region DataTable
        private bool LoadDataTable()
        {
            // nidx = -1 is used to select no rows, so only the column layout is fetched to shape
            // the buffer.
            string strSql = "SELECT nidx, pcode, biztype, ccode, price, data_created, data_creator, data_updated, data_updater FROM special_price where nidx = -1";

            m_dtTable = GVar.Db.GetDataTable(strSql, true, false);
            if (m_dtTable == null) { return false; }

            return true;
        }
        #endregion
        #endregion

        #region 저장
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // At least one customer filter is needed. For example, no customer code with all three
            // combos at 0 shows a message and saves nothing.
            if (fbCustomers.Code == "" && int.Parse(cmbCustCateCode.SelectedValue.ToString()) == 0 && int.Parse(cmbCustCate2Code.SelectedValue.ToString()) == 0 && int.Parse(cmbCustCate3Code.SelectedValue.ToString()) == 0)
            {
                MessageBox.Show(Properties.Resources.Str04056 + "\n" + Properties.Resources.Str05379, Properties.Resources.Str01055);
                return;
            }

            // At least one product filter is needed: a multi-selection, a single code or a
            // category other than -1.
            if (String.IsNullOrEmpty(fbProduct.ResultMutiCode) && int.Parse(cmbProduct.SelectedValue.ToString()) == -1 && fbProduct.Code == "" && int.Parse(cmbProduct.SelectedValue.ToString()) == -1)
            {
                MessageBox.Show(Properties.Resources.Str04164 + "\n" + Properties.Resources.Str05388, Properties.Resources.Str01055);
                return;
            }

            // A zero price is saved only after the user answers Yes; No is the default button.
            if (txtPrice.Value == 0)
            {
                if (MessageBox.Show(Properties.Resources.Str05412, Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.No)
                    return;
            }

            // The final confirmation also defaults to No. The save runs synchronously, with the
            // wait cursor shown for its duration.
            if (MessageBox.Show(Properties.Resources.Str05387, Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
            {
                this.Cursor = Cursors.Wait;
                SaveData();
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Builds the customer and product lists, then inserts or updates one special_price row per
        /// pair, showing progress and a result message.
        /// </summary>
        private void SaveData()
        {
            DataTable dt_cust, dt_prod;
            int nCustCode = 0;
            // A non-numeric customer code stops the save before any query runs. An empty code adds
            // no code condition, and nCustCode stays 0.
            if (fbCustomers.Code != "" && !int.TryParse(fbCustomers.Code, out nCustCode))
            {
                MessageBox.Show(Properties.Resources.Str05386, Properties.Resources.Str01055);
                return;
            }
            int nProdCode = 0;
            // The single product code is parsed only when there is no multi-selection, because
            // otherwise ResultMutiCode drives the filter.
            if (String.IsNullOrEmpty(fbProduct.ResultMutiCode) && fbProduct.Code != "" && !int.TryParse(fbProduct.Code, out nProdCode))
            {
                MessageBox.Show(Properties.Resources.Str05390, Properties.Resources.Str01055);
                return;
            }
            String _strSQL_cust = " SELECT code ";
            _strSQL_cust += " FROM customers ";
            _strSQL_cust += " WHERE  ";
            // Customers marked BOTH or the current mode both qualify; ToString("D") writes the
            // enum's numeric value into the SQL.
            _strSQL_cust += " (biztype = " + BizMode.BOTH.ToString("D") + " OR biztype = " + m_BizType.ToString("D") + ") ";
            if(fbCustomers.Code != "")
            _strSQL_cust += " and code = " + nCustCode.ToString();
            _strSQL_cust += " and ocode = " + m_OfficeCode.ToString();
            // Each category adds a condition only when it is nonzero. For example, category 5 with
            // the other two at 0 adds only cust_cate_code = 5.
            if (int.Parse(cmbCustCateCode.SelectedValue.ToString()) != 0)
                _strSQL_cust += " and cust_cate_code = " + (cmbCustCateCode.SelectedValue == null ? null : cmbCustCateCode.SelectedValue.ToString());
            if (int.Parse(cmbCustCate2Code.SelectedValue.ToString()) != 0)
                _strSQL_cust += " and cust_cate2_code = " + (cmbCustCate2Code.SelectedValue == null ? null : cmbCustCate2Code.SelectedValue.ToString());
            if (int.Parse(cmbCustCate3Code.SelectedValue.ToString()) != 0)
                _strSQL_cust += " and cust_cate3_code = " + (cmbCustCate3Code.SelectedValue == null ? null : cmbCustCate3Code.SelectedValue.ToString());
            dt_cust = GVar.Db.GetDataTable(_strSQL_cust, true, false);
            // If no customer matches, a message is shown and nothing is written.
            if (dt_cust.Rows.Count == 0)
            {
                MessageBox.Show(Properties.Resources.Str05386, Properties.Resources.Str01055);
                return;
            }

            // The inner joins drop any product without a product_d row or a category row, and
            // product_d is then restricted to this office.
            string _strSQL_prod = " SELECT a.code FROM product_m as a";
            _strSQL_prod += " INNER JOIN product_d as b on a.code = b.pcode ";
            _strSQL_prod += " INNER JOIN product_category as c on a.prod_cate_code = c.code ";
            if (m_bOfficePCategoryView)
            {
                // The category-list join is added only when the config flag is on and the office
                // has a list of its own.
                if (DbObject.ProductCategoryTable.GetOfficeXProudctCateogry(m_OfficeCode))
                {
                    _strSQL_prod += " INNER JOIN office_x_product_category i on i.prod_cate_code = a.prod_cate_code and i.ocode = " + m_OfficeCode.ToString();
                }
            }
            _strSQL_prod += " where ";
            _strSQL_prod += " b.ocode = " + m_OfficeCode.ToString();
            // Product code 1 is always left out.
            _strSQL_prod += " AND a.code <> 1"; 
            if (m_bOfficeProdView)
            {
                _strSQL_prod += "  AND b.hidden = 0";
            }
            if (String.IsNullOrEmpty(fbProduct.ResultMutiCode))
            {
                if (fbProduct.Code != "")
                    _strSQL_prod += " and a.code = " + nProdCode.ToString();
            }
            else
            {
                // ResultMutiCode is appended right after "a.code", so it must already hold the
                // rest of the condition, such as an IN list.
                _strSQL_prod += " and a.code " + fbProduct.ResultMutiCode;
            }
            // Index 0 is the manual top item. The selected value is used as a prefix match on
            // c.code2, with single quotes doubled.
            if (cmbProduct.SelectedIndex > 0)
                _strSQL_prod += " AND c.code2 LIKE '" + (cmbProduct.SelectedValue == null ? null : cmbProduct.SelectedValue.ToString().Replace("'", "''")) + "%'";
            dt_prod = GVar.Db.GetDataTable(_strSQL_prod, true, false);

            if (dt_prod.Rows.Count == 0)
            {
                MessageBox.Show(Properties.Resources.Str05390, Properties.Resources.Str01055);
                return;
            }

            // For example, 3 customers and 4 products give 12 pairs, so the progress bar maximum
            // is 12.
            int nCCnt = dt_cust.Rows.Count;
            int nPCnt = dt_prod.Rows.Count;
            bool bSaveStatus = false;
            // 변경된 행수
            int nRet = 0;

            // ProgressBar의 최소치를 설정한다.
            this.progressBar1.Minimum = (double)0;
            // Progress count
            this.progressBar1.Value = (int)0;
            double dPos = (double)0;

            UpdateProgressBarDelegate updBarDelegate = new UpdateProgressBarDelegate(this.progressBar1.SetValue);
            //ProgressBar의 최대치를 설정한다..
            this.progressBar1.Maximum = nCCnt * nPCnt;

            foreach (DataRow cRow in dt_cust.Rows)
            {
                foreach (DataRow pRow in dt_prod.Rows)
                {
                    // Invoking SetValue at Background priority from the UI thread lets
                    // higher-priority queued work, such as rendering, run first, so the bar can
                    // repaint during this loop.
                    dPos = dPos + 1;
                    // ProgressBar에 Delegate 대리자를 사용하여 스레드에서 프로그래스바의 값을 전달한다.
                    this.Dispatcher.Invoke(updBarDelegate, System.Windows.Threading.DispatcherPriority.Background,
                        new object[] { RangeBase.ValueProperty, dPos });

                    // Save_type both chooses insert or update and sets m_nidx for AssignData.
                    if (!Save_type(int.Parse(pRow["code"].ToString()), int.Parse(cRow["code"].ToString())))
                    {
                        m_SaveMode = SaveMode.ADDNEW;
                        if (!AssignData(int.Parse(pRow["code"].ToString()), int.Parse(cRow["code"].ToString()))) return;

                        // A failed insert ends the inner loop. The outer check then ends the whole
                        // run, but rows already written stay in the database.
                        if (!DbInsert()) { bSaveStatus = false; break; ; }

                        bSaveStatus = true;
                    }
                    else
                    {
                        m_SaveMode = SaveMode.EDIT;
                        if (!AssignData(int.Parse(pRow["code"].ToString()), int.Parse(cRow["code"].ToString()))) return;

                        if (!DbUpdate()) { bSaveStatus = false; break; ; }

                        bSaveStatus = true;
                    }
                    // Counts the pairs written, which the success message shows.
                    nRet++;
                }
                if (!bSaveStatus) break;
            }
            // bSaveStatus starts false and becomes true only after a write succeeds, so any
            // failure reports the save-failed message.
            if (bSaveStatus == false)
            {
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_SAVE_FAIL, this);
            }
            else
            {
                MjWpfForms.FloatMsg.Show(String.Format(Properties.Resources.Str05389, nRet.ToString()), this);
            }
            // Resets the bar after the message so it is empty for the next run.
            progressBar1.Value = 0;
        }

        /// <summary>
        /// Stamps the login user as creator and updater on the buffer row, then hands the row to
        /// InsertRow_Batch; the result of that call is returned.
        /// </summary>
        private bool DbInsert()
        {
            m_dtTable.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            
            if (!m_dbObject.InsertRow_Batch(m_dtTable.Rows[0], true)) return false;
                        
            return true;
        }

        /// <summary>
        /// An update stamps only the updater before handing the buffer row to UpdateRow_Batch.
        /// </summary>
        private bool DbUpdate()
        {
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            return m_dbObject.UpdateRow_Batch(m_dtTable.Rows[0], true);
        }

        /// <summary>
        /// Overwrites the shared buffer row with the given product and customer, the current biz
        /// type, the price and user stamps, using ChangedAssign for each column. It returns true in
        /// every case.
        /// </summary>
        private bool AssignData(int _pcode, int _ccode)
        {
            DataRow dr = m_dtTable.Rows[0];

            // New rows get nidx cleared, and edits get the key that Save_type found.
            if (m_SaveMode == SaveMode.ADDNEW)  //Insert Mode 일때
                TableBase.ChangedAssign(dr, "nidx", DBNull.Value);
            else                                //Update Mode 일때
                TableBase.ChangedAssign(dr, "nidx", m_nidx);

            TableBase.ChangedAssign(dr, "pcode", _pcode);
            TableBase.ChangedAssign(dr, "ccode", _ccode);
            TableBase.ChangedAssign(dr, "biztype", (int)m_BizType);
            TableBase.ChangedAssign(dr, "price", txtPrice.Value);
            TableBase.ChangedAssign(dr, "data_creator", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(dr, "data_updater", GVar.LoginUser.UserCode);

            return true;
        }

        /// <summary>
        /// Queries special_price for a row with this product, biz type and customer. If one is
        /// found, it stores the first row's nidx in m_nidx and returns true; otherwise it sets
        /// m_nidx to -1 and returns false.
        /// </summary>
        private bool Save_type(int _pcode, int _ccode)
        {
            bool _blcheck = true;
            DataTable dt;
            String _strSQL = " SELECT nidx ";
            _strSQL += " FROM special_price ";
            _strSQL += " WHERE  ";
            _strSQL += " pcode = " + _pcode;
            _strSQL += " and biztype = " + m_BizType.ToString("D");
            _strSQL += " and ccode = " + _ccode;
            dt = GVar.Db.GetDataTable(_strSQL, true, false);
            if (dt.Rows.Count > 0)
            {
                DataRow drCur = dt.Rows[0];
                m_nidx = int.Parse(drCur["nidx"].ToString());
                _blcheck = true;
            }
            else
            {
                _blcheck = false;
                m_nidx = -1;
            }

            return _blcheck;
        }
        #endregion

        /// <summary>
        /// Opens the category search popup, owned by this window's owner. On OK, the combo is set
        /// to the popup's Code2_Sub_Result, which SaveData then uses as the code2 prefix.
        /// </summary>
        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            ProductCategoryPopUpWindow productCategoryWin = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            productCategoryWin.Owner = Owner;

            if (productCategoryWin.ShowDialog() == true)
            {
                this.cmbProduct.SelectedValue = productCategoryWin.Code2_Sub_Result;
            }
        }
    }
}

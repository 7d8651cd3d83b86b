/*
 * Writes one discount value into special_dc for every pair of matching customer and product in a
 * single batch. Window_Loaded builds a one-row schema table through LoadDataTable and sets up the
 * pickers and combos. btnSave_Click validates the input and asks for confirmation, then SaveData
 * queries the customers and products that match the filters and walks every pair. For each pair,
 * Save_type decides between insert and update, AssignData fills the shared row, and DbInsert or
 * DbUpdate writes it. m_dtTable.Rows[0], m_nidx and m_SaveMode are shared between these calls, so
 * Save_type must run before AssignData for each pair.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using System.Windows.Threading;

using MjLib;
using CallaVel.DbObject;
using MjWpfForms;
using J3Main;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;

namespace CallaVel
{
    /// <summary>
    /// SpecialDcBatchWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class SpecialDcBatchWindow : Window
    {
        /// <summary>
        /// Table object built on GVar.Db in the constructor; it performs the per-pair
        /// InsertRow_Batch and UpdateRow_Batch calls.
        /// </summary>
        private SpecialDcTable m_dbObject = null;

        private IConfigManager m_cfgForm = null;
        /// <summary>
        /// Holds only the special_dc column layout plus the single row that every pair reuses; it
        /// is never filled with existing records.
        /// </summary>
        private DataTable m_dtTable = null;

        /// <summary>
        /// Read from configuration in Window_Loaded; when true, SaveData adds the b.hidden = 0
        /// product filter.
        /// </summary>
        private bool m_bOfficeProdView;
        /// <summary>
        /// When true and GetOfficeXProudctCateogry also returns true for the office, SaveData joins
        /// office_x_product_category so only categories assigned to the office are matched.
        /// </summary>
        private bool m_bOfficePCategoryView;

        /// <summary>
        /// Matches the signature of progressBar1.SetValue so Dispatcher.Invoke can push each new
        /// progress value.
        /// </summary>
        delegate void UpdateProgressBarDelegate(DependencyProperty dp, Object value);

        /// <summary>
        /// Set by the caller before the window is shown; it drives the title and background, the
        /// customer biztype filter, the Save_type lookup and the stored biztype column.
        /// </summary>
        public BizMode m_BizType
        {
            get;
            set;
        }
        /// <summary>
        /// Office code that limits both the customers (ocode) and the product rows
        /// (product_d.ocode) included in the batch.
        /// </summary>
        public int m_OfficeCode
        {
            get;
            set;
        }

        /// <summary>
        /// Overwritten for every pair in SaveData before AssignData runs, so its initial value only
        /// matters until the first pair.
        /// </summary>
        public SaveMode m_SaveMode = SaveMode.ADDNEW;
        /// <summary>
        /// Key of the existing special_dc row found by Save_type, or -1 when none exists;
        /// AssignData writes it into nidx only in EDIT mode.
        /// </summary>
        int m_nidx;
        public SpecialDcBatchWindow()
        {
            InitializeComponent();
            // Per-window settings keyed by the class name; the same object is passed to both
            // WindowLoadedCommon and WindowClosingCommon.
            m_cfgForm = GMod.GetUserConfig(GetType().Name);
            
            m_dbObject = new SpecialDcTable(GVar.Db);
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The window closes itself if the common setup fails or the schema query returns null.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }

            if (!LoadDataTable())
            {
                this.Close();
                return;
            }

            // Only BUY and SALE change the background and append to the title; any other mode
            // leaves the defaults.
            switch (m_BizType)
            {
                case BizMode.BUY:   // 입고
                    ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY);
                    this.Title += Properties.Resources.Str05380;
                    break;
                case BizMode.SALE:   // 출고
                    ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE);
                    this.Title += Properties.Resources.Str05382;
                    break;
            }

            // The customer picker is limited to the same office and business mode that SaveData
            // filters on.
            CustomersFindWindow.Params pCustomer = new CustomersFindWindow.Params("");
            pCustomer.Ocode = this.m_OfficeCode;
            pCustomer.BizMode = this.m_BizType;

            fbCustomers.Parms = pCustomer;
            // AssignData, DbInsert and DbUpdate all address m_dtTable.Rows[0], so the row prepared
            // here must exist before any save.
            m_dbObject.GetNewRow(m_dtTable);

            FillComboBoxUtil.Fill(cmbCustCateCode, CustomerCategoryTable.GetFillComboBoxData("customer_category"), FillComboBoxUtil.TopItemType.NONE);
            FillComboBoxUtil.Fill(cmbCustCate2Code, CustomerCategoryTable.GetFillComboBoxData("customer_category2"), FillComboBoxUtil.TopItemType.NONE);
            FillComboBoxUtil.Fill(cmbCustCate3Code, CustomerCategoryTable.GetFillComboBoxData("customer_category3"), FillComboBoxUtil.TopItemType.NONE);
            // The product category combo gets a manual top item. SaveData treats SelectedIndex 0
            // as "no category filter", and btnSave_Click treats a SelectedValue of -1 as "nothing
            // chosen".
            FillComboBoxUtil.Fill(cmbProduct, ProductCategoryTable.GetFillComboBoxData(true, -1), Properties.Resources.Str05313, FillComboBoxUtil.TopItemType.MANUAL);
            // bool.Parse throws unless the stored text is True or False (case-insensitive);
            // "False" is the default when the key is absent.
            m_bOfficeProdView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", "False"));
            m_bOfficePCategoryView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", "False"));

            // Both dates start empty, so empty EditValues are saved unless the user picks dates.
            dtStartDate.Clear();
            dtEndDate.Clear();

            // Selects which product finder the picker opens: the first PC flag chooses
            // ProductDalvazoFindWindow, otherwise the second flag chooses between the full and
            // informal finders. All three allow multi-select, so ResultMutiCode may be filled.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", false.ToString())))
            {
                ProductDalvazoFindWindow.Params pProduct = new ProductDalvazoFindWindow.Params("");
                pProduct.IsAllowMultiSelect = true;
                fbProduct.Parms = pProduct;
            }
            else
            {
                if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", false.ToString())) == false)
                {
                    J3Main.ProductFindWindow.Params pProduct = new J3Main.ProductFindWindow.Params("");
                    pProduct.IsAllowMultiSelect = true;
                    fbProduct.Parms = pProduct;
                }
                else
                {
                    J3Main.ProductInformalFindWindow.Params pProduct = new J3Main.ProductInformalFindWindow.Params("");
                    pProduct.IsAllowMultiSelect = true;
                    fbProduct.Parms = pProduct;
                }
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 with no modifier keys triggers the Save button, and marking the event handled
            // stops further key processing.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }
        /// <summary>
        /// DataTable을 가져오기, Schema 설정
        /// </summary>
        private bool LoadDataTable()
        {
            // The nidx = -1 condition is used only to obtain the special_dc column layout for
            // m_dtTable.
            string strQ = "SELECT nidx, pcode, biztype, ccode, dc, data_created, data_creator, data_updated, data_updater, start_date, end_date " +
                            "FROM special_dc where nidx = -1";

            m_dtTable = GVar.Db.GetDataTable(strQ);
            if (m_dtTable == null)
            {
                return false;
            }
            return true;
        }
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // At least one customer filter is required: a picked customer, or a non-zero value in
            // any of the three category combos.
            if (fbCustomers.Code == "" && int.Parse(cmbCustCateCode.SelectedValue.ToString()) == 0 && int.Parse(cmbCustCate2Code.SelectedValue.ToString()) == 0 && int.Parse(cmbCustCate3Code.SelectedValue.ToString()) == 0)
            {
                MessageBox.Show(Properties.Resources.Str04056 + "\n" + Properties.Resources.Str05379, Properties.Resources.Str01055);
                return;
            }
            // A product selection is required: either picked codes or a category combo value other
            // than -1.
            if (string.IsNullOrEmpty(fbProduct.ResultMutiCode) == true && int.Parse(cmbProduct.SelectedValue.ToString()) == -1 && fbProduct.Code == "" && int.Parse(cmbProduct.SelectedValue.ToString()) == -1)
            {
                MessageBox.Show(Properties.Resources.Str04164 + "\n" + Properties.Resources.Str05388, Properties.Resources.Str01055);
                return;
            }
            // A zero discount needs an explicit Yes, with No as the default button.
            if (txtDc.Value == 0)
            {
                MessageBoxResult zeroDcAnswer = MessageBox.Show(Properties.Resources.Str05385, Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
                if (zeroDcAnswer == MessageBoxResult.No)
                {
                    return;
                }
            }
            // The wait cursor surrounds SaveData because the whole batch runs on the UI thread.
            MessageBoxResult result = MessageBox.Show(Properties.Resources.Str05387, Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
            if (result == MessageBoxResult.Yes)
            {
                this.Cursor = Cursors.Wait;
                SaveData();
                this.Cursor = Cursors.Arrow;
            }
        }
        /// <summary>
        /// 자료 저장하기
        /// </summary>
        private void SaveData()
        {
            DataTable dtCustomers;
            // Matches customers whose biztype is BOTH or the current mode, within the office,
            // ANDed with each filter that is set; a category value of 0 means that filter is
            // skipped. Example: no picked customer and cust_cate_code 3 gives the biztype and
            // ocode conditions plus "cust_cate_code = 3".
            string customerSql = " SELECT code ";
            customerSql = customerSql + " FROM customers ";
            customerSql = customerSql + " WHERE  ";
            customerSql = customerSql + " (biztype = " + ((int)BizMode.BOTH).ToString() + " OR biztype = " + ((int)m_BizType).ToString() + ") ";
            if (fbCustomers.Code != "")
            {
                customerSql = customerSql + " and code = " + fbCustomers.Code;
            }
            customerSql = customerSql + " and ocode = " + m_OfficeCode.ToString();
            if (int.Parse(cmbCustCateCode.SelectedValue.ToString()) != 0)
            {
                customerSql = customerSql + " and cust_cate_code = " + cmbCustCateCode.SelectedValue.ToString();
            }
            if (int.Parse(cmbCustCate2Code.SelectedValue.ToString()) != 0)
            {
                customerSql = customerSql + " and cust_cate2_code = " + cmbCustCate2Code.SelectedValue.ToString();
            }
            if (int.Parse(cmbCustCate3Code.SelectedValue.ToString()) != 0)
            {
                customerSql = customerSql + " and cust_cate3_code = " + cmbCustCate3Code.SelectedValue.ToString();
            }
            dtCustomers = GVar.Db.GetDataTable(customerSql);
            // With no matching customers, the method stops with a message before any product query
            // or write.
            if (dtCustomers.Rows.Count == 0)
            {
                MessageBox.Show(Properties.Resources.Str05386, Properties.Resources.Str01055);
                return;
            }

            DataTable dtProduct;
            // Only products that have a product_d row for this office are matched, and product
            // code 1 is always excluded.
            string productSql = " SELECT a.code FROM product_m as a";
            productSql += " INNER JOIN product_d as b on a.code = b.pcode ";
            productSql += " INNER JOIN product_category as c on a.prod_cate_code = c.code ";
            if (m_bOfficePCategoryView && ProductCategoryTable.GetOfficeXProudctCateogry(this.m_OfficeCode))
                productSql += " INNER JOIN office_x_product_category i on i.prod_cate_code = a.prod_cate_code and i.ocode = " + m_OfficeCode;
            productSql += " where ";
            productSql = productSql + " b.ocode = " + m_OfficeCode.ToString();
            productSql += " AND a.code <> 1";
            if (m_bOfficeProdView == true)
            {
                productSql += "  AND b.hidden = 0";
            }
            // A multi-selection takes precedence over the single code. ResultMutiCode is appended
            // straight after "a.code", so it must carry its own operator and value list.
            if (string.IsNullOrEmpty(fbProduct.ResultMutiCode) == true)
            {
                if (fbProduct.Code != "")
                {
                    productSql = productSql + " and a.code = " + fbProduct.Code;
                }
            }
            else
            {
                productSql = productSql + " and a.code " + fbProduct.ResultMutiCode;
            }
           
            // Prefix match on code2: any category whose code2 starts with the selected value is
            // included.
            if (cmbProduct.SelectedIndex > 0)
            {
                //상품분류
                productSql = productSql + " AND c.code2 LIKE '" + cmbProduct.SelectedValue.ToString() + "%'";
            }
            dtProduct = GVar.Db.GetDataTable(productSql);
            if (dtProduct.Rows.Count == 0)
            {
                MessageBox.Show(Properties.Resources.Str05390, Properties.Resources.Str01055);
                return;
            }

            int customerCount = dtCustomers.Rows.Count;
            int productCount = dtProduct.Rows.Count;
            bool transactionOk = false;
            int savedCount = 0;

            //진행상태바 세팅
            progressBar1.Minimum = 0;
            progressBar1.Value = 0;
            Double progress = 0;

            UpdateProgressBarDelegate updatePbDelegate = new UpdateProgressBarDelegate(progressBar1.SetValue);

            // One step per pair; for example, 3 customers and 40 products give a maximum of 120.
            progressBar1.Maximum = customerCount * productCount;

            for (int i = 0; i < dtCustomers.Rows.Count; i++)
            {
                DataRow drCustomers = dtCustomers.Rows[i];

                for (int k = 0; k < dtProduct.Rows.Count; k++)
                {
                    DataRow drProduct = dtProduct.Rows[k];

                    progress = progress + 1;

                    // Invoking at Background priority from the UI thread lets pending rendering
                    // run, so the bar repaints while this loop keeps the thread busy.
                    Dispatcher.Invoke(updatePbDelegate,
                        DispatcherPriority.Background,
                        new object[] { ProgressBar.ValueProperty, progress }
                    );

                    // Save_type looks up an existing row for this product, customer and biztype
                    // and sets m_nidx; its result decides between update and insert.
                    if (Save_type(int.Parse(drProduct["code"].ToString()), int.Parse(drCustomers["code"].ToString())) == false)
                    {
                        m_SaveMode = SaveMode.ADDNEW;
                        if (AssignData(int.Parse(drProduct["code"].ToString()), int.Parse(drCustomers["code"].ToString())) == false)
                        {
                            return;
                        }
                        if (DbInsert() == false)
                        {
                            // A failed write ends the inner loop, and the check after it ends the
                            // outer loop. Pairs written before the failure stay written, and
                            // savedCount counts only successful writes.
                            transactionOk = false;
                            break;
                        }
                        else
                        {
                            transactionOk = true;
                        }
                    }
                    else
                    {
                        m_SaveMode = SaveMode.EDIT;
                        if (AssignData(int.Parse(drProduct["code"].ToString()), int.Parse(drCustomers["code"].ToString())) == false)
                        {
                            return;
                        }
                        if (DbUpdate() == false)
                        {
                            transactionOk = false;
                            break;
                        }
                        else
                        {
                            transactionOk = true;
                        }
                    }
                    savedCount = savedCount + 1;
                }
                if (transactionOk == false)
                {
                    break;
                }
            }

            // On success, the message reports savedCount, which is 120 in the 3 × 40 example
            // above.
            if (transactionOk == false)
            {
                FloatMsg.Show(Properties.Resources.MSG_SAVE_FAIL, this, false);
            }
            else
            {
                FloatMsg.Show(string.Format(Properties.Resources.Str05389, savedCount.ToString()), this, false);
            }
            // The bar is reset after every run so the next batch starts from zero.
            progressBar1.Value = 0;
        }
        private bool DbInsert()
        {
            // Inserts stamp both the creator and the updater with the logged-in user.
            m_dtTable.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            if (m_dbObject.InsertRow_Batch(m_dtTable.Rows[0]) == false)
            {
                return false;
            }
            return true;
        }
        private bool DbUpdate()
        {
            // Updates stamp only the updater.
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            return m_dbObject.UpdateRow_Batch(m_dtTable.Rows[0]);

        }
        private bool AssignData(int _pcode, int _ccode)
        {
            // Every pair reuses this one row. In ADDNEW mode nidx is set to DBNull; in EDIT mode
            // it is set to the key from Save_type so the update targets that record.
            DataRow drCurrent = m_dtTable.Rows[0];

            if (m_SaveMode == SaveMode.ADDNEW)
            {
                TableBase.ChangedAssign(drCurrent, "nidx", DBNull.Value);
            }
            else
            {
                TableBase.ChangedAssign(drCurrent, "nidx", m_nidx);
            }
            TableBase.ChangedAssign(drCurrent, "pcode", _pcode);
            TableBase.ChangedAssign(drCurrent, "ccode", _ccode);
            TableBase.ChangedAssign(drCurrent, "biztype", (int)m_BizType);
            // The same discount and date range are written for every customer and product pair in
            // the batch.
            TableBase.ChangedAssign(drCurrent, "dc", txtDc.Value);
            TableBase.ChangedAssign(drCurrent, "data_creator", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(drCurrent, "data_updater", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(drCurrent, "start_date", dtStartDate.EditValue);
            TableBase.ChangedAssign(drCurrent, "end_date", dtEndDate.EditValue);
            return true;
        }

        private bool Save_type(int _pcode, int _ccode)
        {
            // Returns true when special_dc already holds a row for the product, biztype and
            // customer, and leaves that row's nidx in m_nidx.
            bool checkUpdate = true;

            DataTable dt;

            string sql = " SELECT nidx ";
            sql = sql + " FROM special_dc ";
            sql = sql + " WHERE  ";
            sql = sql + " pcode = " + _pcode.ToString();
            sql = sql + " and biztype = " + ((int)m_BizType).ToString();
            sql = sql + " and ccode = " + _ccode.ToString();

            dt = GVar.Db.GetDataTable(sql);

            // When several rows match, only the first one's nidx is used.
            if (dt.Rows.Count > 0)
            {
                DataRow r = dt.Rows[0];
                m_nidx = int.Parse(r["nidx"].ToString());
                checkUpdate = true;
            }
            else
            {
                checkUpdate = false;
                m_nidx = -1;
            }

            return checkUpdate;
        }

        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            // Opens the category popup with the same owner as this window; on OK, the returned
            // Code2_Sub_Result becomes the combo value that SaveData uses in its code2 prefix
            // match.
            ProductCategoryPopUpWindow mWindow = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            mWindow.Owner = this.Owner;
            bool? Result = mWindow.ShowDialog();
            if (Result == true)
            {
                cmbProduct.SelectedValue = mWindow.Code2_Sub_Result;
            }
        }
    }
}

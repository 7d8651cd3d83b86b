/*
 * Lets a user bulk-change discount rates stored per customer and per product subcategory in
 * product_category_dc. The user first picks a customer scope, a product scope and a change mode: a
 * fixed rate, a percent change or a plus/minus amount. On OK, DataUpdateMain validates the input
 * through IsValid. It then calls LoadDiscount to build the target (category, customer) rows and
 * ask for confirmation, then WriteStartLog, then ChangeDiscount to save each new rate. These steps
 * share m_CountDiscount and a daily log file opened in InitControls. The chosen change mode and
 * percent are saved on close and restored on the next load.
 */
namespace J3Main
{
    #region using...
    using DevExpress.Xpf.Grid;
    using J3Main.DbObject;
    using J3Main.Modules;
    using J3Main.Properties;
    using J3Main.UserControls;
    using MjLib;
    using MjWpfControls;
    using MjWpfForms;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.IO;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;
    #endregion

    /// <summary>
    /// ChangeCateDCWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ChangeCateDCWindow : Window
    {
        /// <summary>
        /// Holds the per-form settings read and written under the keys "DCTypeIndex_할인율" and
        /// "DCPercent_할인율".
        /// </summary>
        private IConfigManager m_cfgForm;                  // 폼 정보 Local 저장

        /// <summary>
        /// These arrays group each set of three radio buttons so ControlsUtil can read or set the
        /// checked index. For m_rdoCateTypes, index 0 is a fixed rate, 1 is a percent change and 2
        /// is a plus/minus amount, as the switches in IsValid and ChangeDiscount use them.
        /// </summary>
        private RadioButton[] m_rdoCustTypes;
        private RadioButton[] m_rdoProdTypes;
        private RadioButton[] m_rdoCateTypes;

        /// <summary>
        /// Set once in InitControls, so a session that runs past midnight keeps writing to the file
        /// named for the day the window loaded.
        /// </summary>
        private string m_sLogFilePath;

        /// <summary>
        /// Number of target rows found by LoadDiscount. DataUpdateMain resets it to 0; it then
        /// drives the confirmation prompt, the progress dialog maximum and the final summary.
        /// </summary>
        private int m_CountDiscount;


        /// <summary>
        /// 
        /// </summary>
        public ChangeCateDCWindow()
        {
            InitializeComponent();

            // Settings are keyed by this class's type name.
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The saved index and percent are read back in InitControls, so they must be written
            // before WindowClosingCommon persists the config.
            m_cfgForm.SetValue("DCTypeIndex_할인율", ControlsUtil.GetRadioButtonCheckedIndex(m_rdoCateTypes).ToString());
            m_cfgForm.SetValue("DCPercent_할인율", txtPercent.Value.ToString());

            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            { Close(); return; }

            // InitControls must run before any button handler, because it builds the radio button
            // arrays and the log path that the other methods rely on.
            if (!InitControls()) return;
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // When the user fails the view/use authority check, the window closes before any data
            // can be changed.
            if (!GVar.Auth.CheckAuth(GetType().Name, J3Main.DbObject.AuthorityType.VIEW_OR_USE,
                false, true, true)) { Close(); return; }


            // With the AddonHanForYu option on, only office code 1 may use this window; the
            // message says the function is only available at head office.
            if (GVar.ConfigDB.AddonHanForYu && GVar.LoginUser.OfficeCode != 1)
            {
                MessageBox.Show("해당기능은 본사에서만 가능합니다.", "확인");
                Close();
                return;
            }
        }

        #region 컨트롤 이벤트 함수들...
        #region 11.버튼...
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            DataUpdateMain();
        }

        private void btnProdCateFind_Click(object sender, RoutedEventArgs e)
        {
            // Opens the product category popup in search mode as a modal dialog owned by this
            // window.
            ProductCategoryPopUpWindow popupWin
                = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH) { Owner = this };
            var res = popupWin.ShowDialog();
        }

        #endregion
        #endregion

        #region 기타 함수 및 메서드...
        /// <summary>
        /// 콘트롤 초기화 <br/>
        /// </summary>
        private bool InitControls()

        {
            int nValue;
            string sLogFolderPath;

            // Log files go into a "Log" folder under the application base directory, one file per
            // day, and WriteLog appends to that file.
            sLogFolderPath = AppDomain.CurrentDomain.BaseDirectory + "Log";
            FileDir.CreateDirectoryIfNotExist(sLogFolderPath);
            m_sLogFilePath = sLogFolderPath + @"\소분류별할인율일괄변경_Log_" + DateTime.Now.ToString("yyyy-MM-dd") + ".dat";



            m_rdoCustTypes = new RadioButton[] { rdoCustType1, rdoCustType2, rdoCustType3 };

            // Unless AddonUniqueSilver is on, the customer finder is limited to the login user's
            // office. Multi-select is allowed, so fbCustomer may return a ResultMutiCode list
            // instead of a single Code.
            CustomersFindWindow.Params custFindWinParams = new CustomersFindWindow.Params("");
            if (false == GVar.ConfigDB.AddonUniqueSilver)
            { custFindWinParams.Ocode = GVar.LoginUser.OfficeCode; }
            custFindWinParams.IsAllowMultiSelect = true;
            fbCustomer.Parms = custFindWinParams;

            FillComboBoxUtil.Fill(cmbCustCate1, CustomerCategoryTable.GetFillComboBoxData("customer_category"), Properties.Resources.Str04118, null);
            FillComboBoxUtil.Fill(cmbCustCate2, CustomerCategoryTable.GetFillComboBoxData("customer_category2"), Properties.Resources.Str04121, null);
            FillComboBoxUtil.Fill(cmbCustCate3, CustomerCategoryTable.GetFillComboBoxData("customer_category3"), Properties.Resources.Str04120, null);

            m_rdoProdTypes = new RadioButton[] { rdoProdType1, rdoProdType2, rdoProdType3 };

            CategoryFindWindow.Params catFindWinParams = new CategoryFindWindow.Params("");
            catFindWinParams.IsAllowMultiSelect = true;
            fbCategory.Parms = catFindWinParams;

            // The top "all" item sits at index 0, which is why the filters elsewhere only apply
            // when SelectedIndex > 0.
            FillComboBoxUtil.Fill(cmbProdCate1, ProductCategoryTable.GetFillComboBoxData(0), FillComboBoxUtil.TopItemType.ALL);
            FillComboBoxUtil.Fill(cmbProdCate2, ProductCategoryTable.GetFillComboBoxData(1), FillComboBoxUtil.TopItemType.ALL);

            m_rdoCateTypes = new RadioButton[] { rdoCateType1, rdoCateType2, rdoCateType3 };

            // The saved change-mode index is applied only when it is 1 or 2. A 0, a missing value
            // or an out-of-range value leaves the radio selection as it is.
            if (Int32.TryParse(m_cfgForm.GetValue("DCTypeIndex_할인율", "0"), out nValue))
            {
                if (nValue > 0 && nValue < m_rdoCateTypes.Length)
                { ControlsUtil.SetRadioButtonCheckedIndex(m_rdoCateTypes, nValue); }
            }

            // The saved percent is restored only when it differs from the default of 100. For
            // example, a saved value of 15 sets txtPercent to 15.
            if (Int32.TryParse(m_cfgForm.GetValue("DCPercent_할인율", "100"), out nValue))
            {
                if (nValue != 100)
                { txtPercent.Text = nValue.ToString(); }
            }

            return true;
        }

        /// <summary>
        /// 데이터 업데이트 메인
        /// </summary>
        private bool DataUpdateMain()
        {

            // Nothing is queried, confirmed or logged when IsValid rejects the input.
            if (!IsValid()) return false;

            DataTable dtDiscountM, dtDscountlD;
            DataTable dtData = null;
            string[] data;

            int nChangeTotalCnt;
            nChangeTotalCnt = 0;

            m_CountDiscount = 0;

            List<string> listCode = new List<string>();

            // Percent and plus/minus modes only adjust rows that already exist, so one
            // LoadDiscount query over every selected category is enough. Fixed-rate mode instead
            // builds one row per customer for a single category code, so it loops over the
            // category codes and calls LoadDiscount once per code.
            if (rdoCateType2.IsChecked == true ||
                rdoCateType3.IsChecked == true)
            {
                // A false result here means the user declined a confirmation, and nothing has been
                // saved yet.
                if (!LoadDiscount(out dtDiscountM, out dtDscountlD))
                { return false; }
                WriteStartLog();

                nChangeTotalCnt = ChangeDiscount(dtDiscountM, dtDscountlD) + nChangeTotalCnt;
            }
            else
            {
                if (rdoProdType1.IsChecked == true)
                {
                    // In fixed mode, "all products" means every product_category row with lv = 2;
                    // each code gets its own LoadDiscount/ChangeDiscount pass.
                    string sSql = "SELECT * FROM product_category WHERE lv = 2 ";
                    dtData = GVar.Db.GetDataTable(sSql, true);

                    for (int nSubIndx = 0; nSubIndx < dtData.Rows.Count; nSubIndx++)
                    {
                        listCode.Add(dtData.Rows[nSubIndx]["code"].ToString());
                    }

                    data = listCode.ToArray();

                    for (int i = 0; i < data.Length; i++)
                    {
                        // The confirmations are shown only when i is 0. After that, a false return
                        // can only come from the first pass, so categories saved in earlier passes
                        // are never left half done by a later refusal.
                        if (!LoadDiscount(out dtDiscountM, out dtDscountlD, data, i))
                        { return false; }
                        // The start header is written once per category pass, so the log repeats
                        // it for each code.
                        WriteStartLog();

                        nChangeTotalCnt = ChangeDiscount(dtDiscountM, dtDscountlD) + nChangeTotalCnt;
                    }
                }
                else if (rdoProdType2.IsChecked == true)
                {
                    if (fbCategory.ResultMutiCode != string.Empty)
                    {
                        // Strips the "in (" and ")" text from the multi-select result and splits
                        // on commas. For example, "in (12,15)" gives the codes 12 and 15, which
                        // are processed one pass each.
                        data = fbCategory.ResultMutiCode.Replace("in (", "").Replace(")", "").Trim().Split(',');

                        for (int i = 0; i < data.Length; i++)
                        {
                            if (!LoadDiscount(out dtDiscountM, out dtDscountlD, data, i))
                            { return false; }
                            WriteStartLog();

                            nChangeTotalCnt = ChangeDiscount(dtDiscountM, dtDscountlD) + nChangeTotalCnt;
                        }
                    }
                    else
                    {
                        // With a single selection, the array holds one code and the default index
                        // 0 selects it.
                        data = fbCategory.Code.Split(',');

                        if (!LoadDiscount(out dtDiscountM, out dtDscountlD, data))
                        { return false; }
                        WriteStartLog();

                        nChangeTotalCnt = ChangeDiscount(dtDiscountM, dtDscountlD) + nChangeTotalCnt;
                    }


                }
                else if (rdoProdType3.IsChecked == true)
                {
                    // Same lv = 2 query as "all products", narrowed by the chosen first- and
                    // second-level category names. Single quotes are doubled so a name containing
                    // an apostrophe stays a valid SQL literal.
                    string sSql = "SELECT * FROM product_category AS pc WHERE lv = 2 ";

                    if (cmbProdCate1.SelectedIndex > 0)
                    { sSql += string.Format(" AND pc.cate1_name = '{0}'", cmbProdCate1.Text.Replace("'", "''")); }
                    if (cmbProdCate2.SelectedIndex > 0)
                    { sSql += string.Format(" AND pc.cate2_name = '{0}'", cmbProdCate2.Text.Replace("'", "''")); }

                    dtData = GVar.Db.GetDataTable(sSql, true);

                    for (int nSubIndx = 0; nSubIndx < dtData.Rows.Count; nSubIndx++)
                    {
                        listCode.Add(dtData.Rows[nSubIndx]["code"].ToString());
                    }

                    data = listCode.ToArray();

                    for (int i = 0; i < data.Length; i++)
                    {
                        if (!LoadDiscount(out dtDiscountM, out dtDscountlD, data, i))
                        { return false; }
                        WriteStartLog();

                        nChangeTotalCnt = ChangeDiscount(dtDiscountM, dtDscountlD) + nChangeTotalCnt;
                    }
                }
            }

            // The summary reports the target count from LoadDiscount and the number of rows
            // actually saved. In percent and plus/minus modes these can differ, because
            // ChangeDiscount skips pairs that have no existing rate.
            WriteLog("-------------------------------");
            WriteLog(string.Format(Properties.Resources.Str04155, m_CountDiscount));
            WriteLog(string.Format(Properties.Resources.Str04167, nChangeTotalCnt));
            WriteLog("-------------------------------");

            MsgBox.ShowInformation(string.Format(Properties.Resources.Str04169, m_CountDiscount, nChangeTotalCnt), "");

            return true;
        }

        /// <summary>
        /// Writes a header block before each change pass: the login user, the DB user, and a
        /// readable description of the customer scope, product scope and change mode with its
        /// value.
        /// </summary>
        private void WriteStartLog()
        {
            string sTxt;

            WriteLog("[START]");
            WriteLog("-------------------------------");
            WriteLog(string.Format(Properties.Resources.Str04170, GVar.LoginUser.UserID, GVar.LoginUser.UserName));
            WriteLog(string.Format("C/S ID: {0}", GVar.Db.DbUser));
            sTxt = ControlsUtil.GetRadioButtonCheckedText(m_rdoCustTypes);

            // A multi-select customer choice logs the code list; a single choice logs its code in
            // brackets followed by its name.
            if (rdoCustType2.IsChecked == true)
            {
                if (fbCustomer.ResultMutiCode != string.Empty)
                {
                    sTxt += string.Format(" {0} ({1})", fbCustomer.Text, fbCustomer.ResultMutiCode);
                }
                else
                {
                    sTxt += string.Format(" [{0}] {1}", fbCustomer.Code, fbCustomer.Text);
                }

            }
            else if (rdoCustType3.IsChecked == true)
            {
                sTxt += string.Format(" {0}, {1}, {2}", cmbCustCate1.Text, cmbCustCate2.Text, cmbCustCate3.Text);
            }
            WriteLog(string.Format(Properties.Resources.Str04159, sTxt));

            sTxt = ControlsUtil.GetRadioButtonCheckedText(m_rdoProdTypes);

            if (rdoProdType2.IsChecked == true)
            {
                sTxt += string.Format(" [{0}] {1}", fbCategory.Code, fbCategory.Text);
            }
            else if (rdoProdType3.IsChecked == true)
            {
                sTxt += string.Format(" {0}, {1}", cmbProdCate1.Text, cmbProdCate2.Text);
            }
            WriteLog(string.Format(Properties.Resources.Str04156, sTxt));

            sTxt = ControlsUtil.GetRadioButtonCheckedText(m_rdoCateTypes);


            if (rdoCateType1.IsChecked == true)
            {
                sTxt += txtDC.Text;
            }
            else if (rdoCateType2.IsChecked == true)
            {
                sTxt += txtPercent.Text + "%";
            }
            else if (rdoCateType3.IsChecked == true)
            {
                // Adds "+" only for positive amounts, because a negative value's text already
                // carries its "-". For example, 3 is logged as "+3" and -3 as "-3".
                if ((double)txtPlusMinus.Value > 0)
                { sTxt += "+"; }

                sTxt += txtPlusMinus.Text;
            }

            WriteLog(string.Format(Properties.Resources.Str01940, sTxt));
            WriteLog(Properties.Resources.Str04158);
            WriteLog("-------------------------------");
        }

        /// <summary>
        /// 입력값 체크
        /// </summary>
        /// <returns></returns>
        private bool IsValid()
        {
            int nType;

            // A specific-customer scope needs a chosen customer. A customer-category scope needs
            // at least one of the three combos set past its top "all" item at index 0.
            if (rdoCustType2.IsChecked == true)
            {
                if (fbCustomer.Code == string.Empty)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04056, "");
                    fbCustomer.Focus();
                    return false;
                }
            }
            else if (rdoCustType3.IsChecked == true)
            {
                if (cmbCustCate1.SelectedIndex <= 0 && cmbCustCate2.SelectedIndex <= 0 && cmbCustCate3.SelectedIndex <= 0)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04161, "");
                    cmbCustCate1.Focus();
                    return false;
                }
            }

            if (rdoProdType2.IsChecked == true)
            {
                if (fbCategory.Code == string.Empty)
                {
                    MsgBox.ShowInformation("소분류가 입력되지 않았습니다.", "");
                    fbCategory.Focus();
                    return false;
                }
            }

            nType = ControlsUtil.GetRadioButtonCheckedIndex(m_rdoCateTypes);

            switch (nType)
            {
                case 0:
                    // A fixed rate of 0 is allowed but asks for confirmation first; answering No
                    // returns focus to the rate box.
                    if (txtDC.Value == 0)
                        if (MsgBox.ShowYesNo(Properties.Resources.Str11080, "", false) == MessageBoxResult.No)
                        {
                            txtDC.Focus();
                            return false;
                        }
                    break;
                case 1:
                    // A percent or plus/minus value of 0 would leave every rate unchanged, so it
                    // is rejected outright.
                    if (txtPercent.Value == 0)
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str04166, "");
                        txtPercent.Focus();
                        return false;
                    }

                    break;
                case 2:
                    if (txtPlusMinus.Value == 0)
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str09209, "");
                        txtPlusMinus.Focus();
                        return false;
                    }
                    break;
            }
            return true;
        }

        /// <summary>
        /// 할인율 불러오기
        /// </summary>
        /// <param name="_dtDiscountM"></param>
        /// <param name="_dtDscountlD"></param>
        /// <returns></returns>
        private bool LoadDiscount(out DataTable _dtDiscountM, out DataTable _dtDscountlD, string[] _data = null, int _i = 0)
        {
            StringBuilder sbSql = new StringBuilder();
            StringBuilder sbSubSql = new StringBuilder();
            StringBuilder sbCntSql = new StringBuilder();

            _dtDiscountM = null;
            _dtDscountlD = null;

            int nType;
            nType = ControlsUtil.GetRadioButtonCheckedIndex(m_rdoCateTypes);

            sbSql.Clear();

            // These joins pair each customer with its existing discount rows and their category.
            // The office condition is part of the dc join, so a customer outside the office (or
            // outside shared customers when AddonUniqueSilver is on) gets null dc columns. The
            // later "dc.prod_cate_code IS NOT NULL" filter then drops those rows.
            sbSql.Append(" FROM customers AS c");
            sbSql.Append(" LEFT JOIN product_category_dc AS dc on dc.ccode = c.code");
            sbSql.AppendFormat(" AND (c.ocode = {0}", GVar.LoginUser.OfficeCode);
            if (GVar.ConfigDB.AddonUniqueSilver)
            { sbSql.Append(" OR c.custshare = 1"); }
            sbSql.Append(" )");
            sbSql.Append(" LEFT JOIN product_category AS pc ON dc.prod_cate_code = pc.code");

            string sSqlDis = sbSql.ToString();

            sbSql.Clear();
            // Builds the customer and product filters shared by the percent and plus/minus query.
            // "WHERE 1 = 1" lets every filter start with " AND".
            sbSql.AppendFormat(" WHERE 1 = 1");
            if (rdoCustType2.IsChecked == true)
            {

                if (fbCustomer.ResultMutiCode != string.Empty)
                {
                    // ResultMutiCode is appended as it stands after "c.code", so it must already
                    // carry its own operator, such as an "in (...)" list.
                    sbSql.AppendFormat(" AND c.code {0}", fbCustomer.ResultMutiCode);
                }
                else
                {
                    sbSql.AppendFormat(" AND c.code = {0}", fbCustomer.Code);
                }

            }
            else if (rdoCustType3.IsChecked == true)
            {
                if (cmbCustCate1.SelectedIndex > 0)
                    sbSql.AppendFormat(" AND c.cust_cate_code = {0}", cmbCustCate1.SelectedValue);
                if (cmbCustCate2.SelectedIndex > 0)
                    sbSql.AppendFormat(" AND c.cust_cate2_code = {0}", cmbCustCate2.SelectedValue);
                if (cmbCustCate3.SelectedIndex > 0)
                    sbSql.AppendFormat(" AND c.cust_cate3_code = {0}", cmbCustCate3.SelectedValue);
            }

            if (rdoProdType2.IsChecked == true)
            {
                if (fbCategory.ResultMutiCode != string.Empty)
                {
                    sbSql.AppendFormat(" AND dc.prod_cate_code {0}", fbCategory.ResultMutiCode);
                }
                else
                {
                    sbSql.AppendFormat(" AND dc.prod_cate_code = {0}", fbCategory.Code);
                }
            }
            else if (rdoProdType3.IsChecked == true)
            {
                if (cmbProdCate1.SelectedIndex > 0)
                    sbSql.AppendFormat(" AND pc.cate1_name = '{0}'", cmbProdCate1.Text.Replace("'", "''"));
                if (cmbProdCate2.SelectedIndex > 0)
                    sbSql.AppendFormat(" AND pc.cate2_name = '{0}'", cmbProdCate2.Text.Replace("'", "''"));
            }

            string sSqlCond = sbSql.ToString();

            // Fixed-rate mode selects every matching customer with biztype <> 0 in the office
            // scope and pairs each one with the current category code as a constant. This targets
            // customers even when they have no existing discount row for that category.
            if (nType == 0)
            {
                sbSql.Clear();
                if (_data != null)
                { sbSql.AppendFormat("SELECT c.code AS ccode, {0} AS prod_cate_code", _data[_i]); }
                else
                { sbSql.AppendFormat("SELECT c.code AS ccode, {0} AS prod_cate_code", fbCategory.Code); }
                sbSql.Append(" FROM customers AS c");
                sbSql.Append(" WHERE 1=1 ");
                sbSql.Append(" AND biztype <> 0 ");
                sbSql.AppendFormat(" AND (c.ocode = {0}", GVar.LoginUser.OfficeCode);
                if (GVar.ConfigDB.AddonUniqueSilver)
                { sbSql.Append(" OR c.custshare = 1"); }
                sbSql.Append(" ) ");
                if (rdoCustType2.IsChecked == true)
                {
                    if (fbCustomer.ResultMutiCode != string.Empty)
                    {
                        sbSql.AppendFormat(" AND c.code {0}", fbCustomer.ResultMutiCode);
                    }
                    else
                    {
                        sbSql.AppendFormat(" AND c.code = {0}", fbCustomer.Code);
                    }

                }
                else if (rdoCustType3.IsChecked == true)
                {
                    if (cmbCustCate1.SelectedIndex > 0)
                        sbSql.AppendFormat(" AND c.cust_cate_code = {0}", cmbCustCate1.SelectedValue);
                    if (cmbCustCate2.SelectedIndex > 0)
                        sbSql.AppendFormat(" AND c.cust_cate2_code = {0}", cmbCustCate2.SelectedValue);
                    if (cmbCustCate3.SelectedIndex > 0)
                        sbSql.AppendFormat(" AND c.cust_cate3_code = {0}", cmbCustCate3.SelectedValue);
                }
            }
            else
            {
                sbSql.Clear();
                // Percent and plus/minus modes select only existing (category, customer) discount
                // pairs. GROUP BY removes duplicates that the joins could produce.
                sbSql.Append("SELECT dc.prod_cate_code AS prod_cate_code, c.code AS ccode ");
                sbSql.Append(sSqlDis);
                sbSql.Append(sSqlCond);
                sbSql.Append(" AND dc.prod_cate_code IS NOT NULL");
                sbSql.Append(" GROUP BY c.code, dc.prod_cate_code");
            }
            
            _dtDscountlD = GVar.Db.GetDataTable(sbSql.ToString(), true);

            sbSubSql.Clear();

            sbSubSql.Append("SELECT * from");
            sbSubSql.Append(" product_category_dc AS a");
            sbSubSql.Append(" WHERE 1=1 ");

            // Loads every product_category_dc row and keys it on (prod_cate_code, ccode), so
            // ChangeDiscount can look up a pair's old rate with Rows.Find. The table is reloaded
            // on each call, so each category pass in fixed mode sees the rows saved by earlier
            // passes.
            _dtDiscountM = GVar.Db.GetDataTable(sbSubSql.ToString(), true);
            GVar.Db.CreateTablePrimaryKey(_dtDiscountM, new string[] { "prod_cate_code", "ccode" });

            // In fixed mode, the estimate is customers times category codes. For example, 40
            // customers and 3 codes give 120, shown in the first-pass prompt. Otherwise, a
            // COUNT(*) over the same query gives the exact number of rows.
            if (nType == 0)
            { m_CountDiscount = _dtDscountlD.Rows.Count * _data.Length; }
            else
            {
                sbCntSql.Clear();

                sbCntSql.Append("SELECT COUNT(*) AS count_sp FROM (");
                sbCntSql.Append(sbSql.ToString());
                sbCntSql.Append(" ) AS a");

                DataRow drCnt;
                drCnt = GVar.Db.GetDataRow(sbCntSql.ToString());

                m_CountDiscount = int.Parse(drCnt["count_sp"].ToString()) + m_CountDiscount;
            }

            // When a code array is given, the two yes/no prompts appear only for the first index.
            // A call without an array, as in percent and plus/minus modes, always asks. Answering
            // No to either prompt returns false and stops DataUpdateMain.
            if (_data != null)
            {
                if (_i == 0)
                {
                    if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str11047, m_CountDiscount), "", false) == MessageBoxResult.No)
                    { return false; }

                    if (MsgBox.ShowYesNo(Properties.Resources.Str11052, "", false) == MessageBoxResult.No)
                    { return false; }
                }
            }
            else
            {
                if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str11047, m_CountDiscount), "", false) == MessageBoxResult.No)
                { return false; }

                if (MsgBox.ShowYesNo(Properties.Resources.Str11052, "", false) == MessageBoxResult.No)
                { return false; }
            }

            return true;
        }

        /// <summary>
        /// 할인율 변경
        /// </summary>
        /// <param name="_dtSpecialM"></param>
        /// <param name="_dtSpecialD"></param>
        /// <returns></returns>
        private int ChangeDiscount(DataTable _dtSpecialM, DataTable _dtSpecialD)
        {
            int nChangeCnt = 0;

            // The progress maximum is m_CountDiscount, and the dialog is advanced once per detail
            // row.
            ProgressDialog progressDialog = new ProgressDialog();
            progressDialog.Show(this, "소분류별 할인 변경중", m_CountDiscount);

            WriteLog(string.Format("{0}\t{1}", "이전 할인율", "변경 할인율"));

            int nType;
            nType = ControlsUtil.GetRadioButtonCheckedIndex(m_rdoCateTypes);

            DataRow OldSPrice = null;


            foreach (DataRow drSub in _dtSpecialD.Rows)
            {
                progressDialog.Increase();
                
                // Looks up the pair's existing row by (prod_cate_code, ccode). In percent and
                // plus/minus modes, a pair with no existing row is skipped, because there is no
                // old rate to adjust. Fixed mode does not read the old row, so a missing row is
                // fine there.
                if (OldSPrice == null || OldSPrice["prod_cate_code"] != drSub["prod_cate_code"])
                {
                    OldSPrice = _dtSpecialM.Rows.Find(new object[] { drSub["prod_cate_code"], drSub["ccode"] });
                    if(nType != 0 && OldSPrice == null)
                    { continue; }
                }

                double dSPrice = 0;

                switch (nType)
                {
                    case 0:
                        dSPrice = (double)txtDC.Value;
                        break;
                    case 1:
                        // Applies the percent as a relative change and rounds to 2 decimals. For
                        // example, an old rate of 10 with 20 becomes 12, and with -50 becomes 5.
                        dSPrice = Math.Round((double)OldSPrice["dc"] * (100 + (double)txtPercent.Value) / 100, 2);
                        break;
                    case 2:
                        // Adds the amount to the old rate. For example, 10 with -3 becomes 7,
                        // rounded to 2 decimals.
                        dSPrice = Math.Round((double)OldSPrice["dc"] + (double)txtPlusMinus.Value, 2);
                        break;
                }

                int nProdCateCode = int.Parse(drSub["prod_cate_code"].ToString());
                int nCcode = int.Parse(drSub["ccode"].ToString());
                // Saves each row as it is reached, with no shared transaction in this method. Rows
                // saved before a failure stay saved.
                ProductCategoryDcTable.SaveDiscount(GVar.Db, dSPrice, nProdCateCode, nCcode, null);
               

                nChangeCnt += 1;
            }
            
            progressDialog.Close();

            return nChangeCnt;
        }

        /// <summary>
        /// Appends one line to the daily log file, stamped with the time and a tab. A write failure
        /// is shown in a message box instead of being thrown, so the update keeps running without
        /// that log line.
        /// </summary>
        private void WriteLog(string msg)
        {
            string text;

            text = DateTime.Now.ToString("HH:mm:ss") + "\t" + msg + Environment.NewLine;

            try { File.AppendAllText(m_sLogFilePath, text); }
            catch (Exception ex)
            { MsgBox.ShowInformation(ex.Message, ""); }
        }
        #endregion


    }
}

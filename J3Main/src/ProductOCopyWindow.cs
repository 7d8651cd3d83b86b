/*
 * Copies product prices from office 1 to the offices the user picks in a grid. On load it builds
 * the configs, fills the multi-price combo and lists the other non-hidden offices; each of the
 * three buttons calls CopyPrice with a mode index. CopyPrice builds an ocode filter from the
 * selected rows, asks for confirmation and reads every office-1 product_d row. It then updates
 * each product's prices in the target offices, logs field differences through ProductTable, and in
 * some modes also updates stock_begin rows for yyyymm 0. A progress dialog tracks the work, and a
 * final message reports how many products had at least one row updated.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    public partial class ProductOCopyWindow : Window
    {
        #region 생성자, 소멸자
	    /// <summary>
	    /// These three fields are assigned in InitControls, not in the constructor.
	    /// </summary>
	    OptionWindowHelper m_helper;
        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;

        public ProductOCopyWindow()
        {
            InitializeComponent();
        }
        #endregion

        #region 화면 이벤트
        /// <summary>
        /// Either failure, in the shared load step or in InitControls, closes the window.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                Close();
                return;
            }

            if (InitControls() == false)
            {
                Close();
                return;
            }
        }

        /// <summary>
        /// Order matters: the grid config is looked up by the form config's ID, and both the helper
        /// and InitSpread need those configs before the grid is styled and filled.
        /// </summary>
        private bool InitControls()
        {
			m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_helper = new OptionWindowHelper(m_cfgForm);

            // Fills the combo with SALE-mode multi-price entries. CopyPrice treats index 0 or no
            // selection as no multi price and uses the combo index as the multi_price seq.
            MultpriceTable.GetFillComboBoxMultiPrice(cmbMultyPrice, BizMode.SALE);

            InitSpread();
            FillOffices();

            return true;
        }

        /// <summary>
        /// 지점데이터 로드 함수
        /// </summary>		
        private void FillOffices()
        {
            System.Data.DataTable dt = null;

            string sqlStr = string.Empty;
            // Office 1 is left out because CopyPrice reads its prices as the source; hidden
            // offices are left out as well.
            sqlStr = "SELECT code, comp_name FROM offices WHERE code <> 1 AND hidden = 0 ORDER BY comp_name";
            dt = GVar.Db.GetDataTable(sqlStr);

            // With no offices it only shows a message and leaves the grid empty, and InitControls
            // still returns true.
            if (dt == null || dt.Rows.Count == 0)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str10031);
                return;
            }

            dataGrid1.ItemsSource = dt;
        }

        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this);
        }

        /// <summary>
        /// Saves the grid layout after the shared closing step.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        /// <summary>
        /// _index selects the mode. 0 copies buy, sale and base price. 1 copies only the sale
        /// price. 2 sets the buy price from the sale price or from a multi-price formula. Any other
        /// index still asks, reads the source rows and shows the progress dialog, but updates
        /// nothing and reports 0.
        /// </summary>
        private void CopyPrice(int _index)
        {
            System.Data.DataTable dt = null;
            System.Data.DataTable dt1 = null;

            string whereStr = string.Empty;
            string msgStr = string.Empty;
            string sqlStr = string.Empty;

            bool isUpdatedBase = false;
            bool isUpdate = false;

            long updateCount = 0;
            long totalCount = 0;
            double calPrice = 0.0;
            bool isCalculated = false;

            // Applying to opening stock is refused once LastBeginMonth differs from "000000".
            // Because this check comes first, isUpdatedBase below ends up equal to the check box
            // alone.
            if (chkBaseApply.IsChecked == true && CallaVel.DbObject.Options.LastBeginMonth != "000000")
            {
                MsgBox.ShowInformation(this, J3Main.Properties.Resources.Str10032, GMod.GetApplicationProductName());
                return;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MsgBox.ShowInformation(this, J3Main.Properties.Resources.Str10033, GMod.GetApplicationProductName());
                return;
            }

            // Example: one selected row with code 3 gives " = 3", and rows 3, 5 and 7 give " IN
            // (3,5,7)". The result is appended after "ocode" in every UPDATE, so all selected
            // offices change in one statement per product.
            if (dataGrid1.SelectedItems.Count == 1)
            {
                foreach (System.Data.DataRowView routingRow in dataGrid1.SelectedItems)
                {
                    whereStr = string.Format(" = {0}", routingRow.Row["code"].ToString());
                    break;
                }
            }
            else
            {
                foreach (System.Data.DataRowView routingRow in dataGrid1.SelectedItems)
                {
                    if (whereStr != string.Empty)
                    {
                        whereStr += ",";
                    }

                    whereStr += routingRow.Row["code"].ToString();
                }
                whereStr = " IN (" + whereStr + ")";
            }

            // Picks the confirmation text for the mode; any other index leaves it empty.
            if (_index == 0)
            {
                msgStr = J3Main.Properties.Resources.Str10034;
            }
            else if (_index == 1)
            {
                msgStr = J3Main.Properties.Resources.Str10035;
            }
            else if (_index == 2)
            {
                msgStr = J3Main.Properties.Resources.Str10036;
            }

            if (MsgBox.ShowYesNo(msgStr, J3Main.Properties.Resources.Str00014) == MessageBoxResult.No)
            {
                return;
            }

            sqlStr = "SELECT p.pcode, p.buyprice, p.saleprice, p.baseprice";
            sqlStr += " FROM product_d AS p";
            sqlStr += " WHERE p.ocode = 1";

            dt = GVar.Db.GetDataTable(sqlStr);
            if (dt == null || dt.Rows.Count == 0)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str00037);
                return;
            }

            // Example: 120 source rows with the opening-stock box checked set the dialog's total
            // to 240.
            totalCount = dt.Rows.Count;

            if (chkBaseApply.IsChecked == true)
            {
                totalCount = totalCount + totalCount;
            }

            ProgressDialog progressDialog = null;
            progressDialog = new ProgressDialog();
            progressDialog.Show(this, J3Main.Properties.Resources.Str04059, totalCount);

            updateCount = 0;

            if (chkBaseApply.IsChecked == true && CallaVel.DbObject.Options.LastBeginMonth == "000000")
            {
                isUpdatedBase = true;
            }

            System.Data.DataTable beforeDataTable = null;
            System.Data.DataTable afterDataTable = null;
            System.Data.DataTable diffDataTable = null;
            // Sets the shared ProductTable window name once before the loops; each WriteUpdatedLog
            // call also receives it together with the mode's remarks.
            ProductTable.window_name = this.GetType().Name;
            switch (_index)
            {
                case 0:
                    // 본점의 매입, 매출, 기초단가를 모두 복사합니다.
                    foreach (System.Data.DataRow detailRoutingRow in dt.Rows)
                    {
                        // The product row is read before and after the UPDATE so
                        // CompareBeforeAfter can list the changed fields. Log rows are written
                        // only when the UPDATE touched at least one row.
                        beforeDataTable = ProductTable.GetUpdateQueryResult("product_d", int.Parse(detailRoutingRow["pcode"].ToString()), 0, 0);
                        sqlStr = "UPDATE product_d SET";
                        sqlStr += string.Format(" buyprice = {0}", detailRoutingRow["buyprice"]);
                        sqlStr += string.Format(", saleprice = {0}", detailRoutingRow["saleprice"]);
                        sqlStr += string.Format(", baseprice = {0}", detailRoutingRow["baseprice"]);
                        sqlStr += string.Format(" WHERE pcode = {0} AND ocode {1}", detailRoutingRow["pcode"], whereStr);

                        // updateCount counts products, not rows: a product updated in three
                        // offices adds one.
                        if (GVar.Db.ExecuteNonQuery(sqlStr) > 0)
                        {
                            isUpdate = true;
                            updateCount++;
                            afterDataTable = ProductTable.GetUpdateQueryResult("product_d", int.Parse(detailRoutingRow["pcode"].ToString()), 0, 0);
                            if (beforeDataTable != null && beforeDataTable.Rows.Count > 0 && afterDataTable != null && afterDataTable.Rows.Count > 0)
                                diffDataTable = ProductTable.CompareBeforeAfter(beforeDataTable, afterDataTable, int.Parse(detailRoutingRow["pcode"].ToString()), 0);
                            if (diffDataTable != null && diffDataTable.Rows.Count > 0)
                            {
                                ProductTable.remarks = "전체 단가 복사";
                                for (int idx = 0; idx < diffDataTable.Rows.Count; idx++)
                                {
                                    //상품정보
                                    ProductTable.WriteUpdatedLog(diffDataTable.Rows[idx], "product_d", ProductTable.window_name, ProductTable.remarks);
                                }
                            }
                        }
                        else
                        {
                            isUpdate = false;
                        }

                        // Runs only when the product_d update touched a row. It copies the source
                        // buy price into the yyyymm = 0 stock_begin rows of the same offices.
                        if (isUpdatedBase)
                        {
                            if (isUpdate)
                            {
                                sqlStr = "UPDATE stock_begin SET";
                                sqlStr += string.Format(" price = {0}", detailRoutingRow["buyprice"]);
                                sqlStr += string.Format(" WHERE pcode = {0} AND ocode {1} AND yyyymm = 0", detailRoutingRow["pcode"], whereStr);
                                GVar.Db.ExecuteNonQuery(sqlStr);
                            }
                        }

                        if (progressDialog != null) progressDialog.Increase();
                    }
                    break;
                // This mode never touches stock_begin, so here the opening-stock box only affects
                // the progress total.
                case 1:
                    // 본점의 매출단가만 복사합니다.
                    foreach (System.Data.DataRow detailRoutingRow in dt.Rows)
                    {
                        beforeDataTable = ProductTable.GetUpdateQueryResult("product_d", int.Parse(detailRoutingRow["pcode"].ToString()), 0, 0);
                        sqlStr = "UPDATE product_d SET";
                        sqlStr += string.Format(" saleprice = {0}", detailRoutingRow["saleprice"]);
                        sqlStr += string.Format(" WHERE pcode = {0} AND ocode {1}", detailRoutingRow["pcode"], whereStr);

                        if (GVar.Db.ExecuteNonQuery(sqlStr) > 0)
                        {
                            updateCount++;
                            afterDataTable = ProductTable.GetUpdateQueryResult("product_d", int.Parse(detailRoutingRow["pcode"].ToString()), 0, 0);
                            if (beforeDataTable != null && beforeDataTable.Rows.Count > 0 && afterDataTable != null && afterDataTable.Rows.Count > 0)
                                diffDataTable = ProductTable.CompareBeforeAfter(beforeDataTable, afterDataTable, int.Parse(detailRoutingRow["pcode"].ToString()), 0);
                            if (diffDataTable != null && diffDataTable.Rows.Count > 0)
                            {
                                ProductTable.remarks = "매출단가만 복사";
                                for (int idx = 0; idx < diffDataTable.Rows.Count; idx++)
                                {
                                    //상품정보
                                    ProductTable.WriteUpdatedLog(diffDataTable.Rows[idx], "product_d", ProductTable.window_name, ProductTable.remarks);
                                }
                            }
                        }
                        if (progressDialog != null) progressDialog.Increase();
                    }
                    break;
                case 2:
                    // 링크된 값들 중 멀티플라이스의 값으로 매입단가를 복사합니다.
                    if (cmbMultyPrice.SelectedIndex > 0)
                    {
                        sqlStr = "SELECT m.pcode, m.price, m.price_type";
                        sqlStr += " FROM multi_price AS m";
                        sqlStr += string.Format(" WHERE m.seq = {0}", cmbMultyPrice.SelectedIndex);
                        sqlStr += string.Format(" AND m.biztype = {0}", (int)BizMode.BUY);
                        sqlStr += string.Format(" AND m.ocode = {0}", 1);
                        dt1 = GVar.Db.GetDataTable(sqlStr);
                    }

                    foreach (System.Data.DataRow detailRoutingRow in dt.Rows)
                    {
                        isCalculated = false;
                        // Index 0 or no selection: the buy price becomes the source sale price.
                        // Otherwise the product's multi_price row feeds FnPrice.GetMultiPrice
                        // along with the source buy, sale and base prices.
                        if (cmbMultyPrice.SelectedIndex <= 0)
                        {
                            calPrice = GMod.ConvertDbToDouble(detailRoutingRow["saleprice"]);
                        }
                        else
                        {
                            calPrice = 0.0;
                            if (dt1 != null && dt1.Rows.Count > 0)
                            {
                                System.Data.DataRow[] detailRows = dt1.Select(string.Format("pcode = {0}", detailRoutingRow["pcode"]));
                                if (detailRows != null && detailRows.Length > 0)
                                {
                                    calPrice = FnPrice.GetMultiPrice(GMod.ConvertToDouble(detailRows[0]["price"]), BizMode.SALE, GMod.ConvertToInt(detailRows[0]["price_type"]), GMod.ConvertToDouble(detailRoutingRow["buyprice"]), GMod.ConvertToDouble(detailRoutingRow["saleprice"]), GMod.ConvertToDouble(detailRoutingRow["baseprice"]));
                                    isCalculated = true;
                                }
                            }

                            // Falls back to the sale price only when no multi_price row was found;
                            // a computed result of 0 is kept.
                            if (calPrice == 0.0 && !isCalculated)
                            {
                                calPrice = GMod.ConvertToDouble(detailRoutingRow["saleprice"]);
                            }
                        }
                        
                        beforeDataTable = ProductTable.GetUpdateQueryResult("product_d", int.Parse(detailRoutingRow["pcode"].ToString()), 0, 0);
                        sqlStr = "UPDATE product_d SET";
                        sqlStr += string.Format(" buyprice = {0}", calPrice);
                        // The buyprice <> calPrice condition skips offices already at that price,
                        // so only real changes are counted and logged. Example: targets at 1000
                        // and 1200 with calPrice 1200 update only the first, and updateCount rises
                        // by one.
                        sqlStr += string.Format(" WHERE pcode = {0} AND ocode {1} AND buyprice <> {2}", detailRoutingRow["pcode"], whereStr, calPrice);


                        if (GVar.Db.ExecuteNonQuery(sqlStr) > 0)
                        {
                            isUpdate = true;
                            updateCount++;
                            afterDataTable = ProductTable.GetUpdateQueryResult("product_d", int.Parse(detailRoutingRow["pcode"].ToString()), 0, 0);
                            if (beforeDataTable != null && beforeDataTable.Rows.Count > 0 && afterDataTable != null && afterDataTable.Rows.Count > 0)
                                diffDataTable = ProductTable.CompareBeforeAfter(beforeDataTable, afterDataTable, int.Parse(detailRoutingRow["pcode"].ToString()), 0);
                            if (diffDataTable != null && diffDataTable.Rows.Count > 0)
                            {
                                ProductTable.remarks = "매출단가 -> 매입단가로 복사";
                                for (int idx = 0; idx < diffDataTable.Rows.Count; idx++)
                                {
                                    //상품정보
                                    ProductTable.WriteUpdatedLog(diffDataTable.Rows[idx], "product_d", ProductTable.window_name, ProductTable.remarks);
                                }
                            }
                        }
                        else
                        {
                            isUpdate = false;
                        }

                        // Opening stock takes the computed calPrice, not the source buy price used
                        // in mode 0.
                        if (isUpdatedBase)
                        {
                            if (isUpdate)
                            {
                                sqlStr = "UPDATE stock_begin SET";
                                sqlStr += string.Format(" price = {0}", calPrice);
                                sqlStr += string.Format(" WHERE pcode = {0} AND ocode {1} AND yyyymm = 0", detailRoutingRow["pcode"], whereStr);
                                GVar.Db.ExecuteNonQuery(sqlStr);
                            }
                        }

                        if (progressDialog != null) progressDialog.Increase();
                    }
                    break;

            }

            // Closes the progress dialog before reporting the number of products updated.
            if (progressDialog != null) progressDialog.Close();

            MsgBox.ShowInformation(string.Format(J3Main.Properties.Resources.Str05389, updateCount));
        }

        #endregion

        #region 내부 이벤트
        /// <summary>
        /// Each copy button passes its fixed mode index to CopyPrice: 0, 1 or 2.
        /// </summary>
        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            CopyPrice(0);
        }

        private void btnCopy2_Click(object sender, RoutedEventArgs e)
        {
            CopyPrice(1);
        }

        private void btnCopy3_Click(object sender, RoutedEventArgs e)
        {
            CopyPrice(2);
        }
        #endregion

    }
}

/*
 * Builds the SQL fragment that sums stock quantities for the daily stock report, and handles the
 * filter and grid events of the same user control. GetPreQtySQL reads the current filter controls
 * and returns a LEFT JOIN that totals quantity per product and warehouse (and per rack and rack
 * case under the WMS addon) from six UNION ALL branches, for the enclosing query to join on its p,
 * sh, wr and wrc aliases. Most filter handlers set dataGrid1.ItemsSource to null so old rows
 * disappear until the next query. The warehouse and rack handlers cascade by refilling the load
 * place, rack and rack case lists. InitLoadPlace fills the load place combo, whose empty first
 * item makes SelectedIndex 0 mean no filter, and btnOption_Click reloads the report options from
 * m_cfgForm after its dialog closes.
 */
using System;
using System.Data;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.XtraPrinting;
using MjLib;
using J3Main.UserControls;
using J3Main.DbObject;
using J3Main.Modules;
using System.Windows;
using System.Data.Common;
using MjWpfControls;
using MjWpfForms;
using System.Drawing;
using DevExpress.Xpf.Grid;
using MjLib.DB;
using System.Linq;

namespace J3Main
{
    /// <summary>
    /// StockDailyReport.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class StockDailyReportUC : MdiChildCommon
    {
        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal; for example
        /// O'Neil becomes O''Neil. A null value returns null.
        /// </summary>
        static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns a LEFT JOIN fragment aliased aa, not a full statement. sWHERE is appended right
        /// after the WHERE conditions of the begin, edit, buy and sale branches, so it must be
        /// empty or start with a conjunction such as AND. sDateFrom must still give at least six
        /// digits once its dashes are removed.
        /// </summary>
        string GetPreQtySQL(string sWHERE, string sDateFrom, string sDateTo)
        {
            // Escaping the two dates here covers every later use of them, including the month
            // parse below.
            sDateFrom = EscapeSqlLiteral(sDateFrom);
            sDateTo = EscapeSqlLiteral(sDateTo);

            string sSql = string.Empty;
            // The outer SELECT regroups the union by key, so each product and warehouse (plus rack
            // and rack case under WMS) gets one pre_qty. Its column list must line up with the
            // inner branches and with the ON clause at the end.
            sSql += " LEFT JOIN ( SELECT a.pcode, a.scode";
            if( GVar.ConfigDB.AddonWms )
            {
                sSql += ", a.rcode";
                sSql += ", a.rccode";
            }
            sSql += ", SUM(a.pre_qty) AS pre_qty FROM ( ";
            sSql += " SELECT s.pcode, s.scode";
            if( GVar.ConfigDB.AddonWms )
            {
                sSql += ", s.rcode";
                sSql += ", s.rccode";
            }
            // First branch: the stored starting stock. The inner join with product_m keeps only
            // products whose stock_mng_yn is true, and the same join appears in every branch.
            sSql += ", SUM(s.qty) AS pre_qty FROM stock_begin AS s INNER JOIN product_m AS p ON (s.pcode = p.code AND p.stock_mng_yn = true ) ";
            // pc is joined only when no product text is typed and a real category is picked; the
            // category LIKE filter further down refers to it.
            if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
            {
                sSql += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
            }
            // Index 0 of cmbLoadPlace is the blank item that InitLoadPlace adds, so only a real
            // load place brings in product_d for the d.loadplace filter.
            if (cmbLoadPlace.SelectedIndex > 0)
                sSql += " INNER JOIN product_d AS d ON (d.pcode = p.code) ";
            // The month key comes from the start date: dashes are stripped and the first six
            // characters parsed, so a yyyy-MM-dd string gives the integer yyyyMM. Fewer than six
            // characters after stripping throws from Substring, and non-digits throw from
            // int.Parse.
            sSql += " WHERE s.yyyymm = " + int.Parse(sDateFrom.Replace("-", "").Substring(0, 6)).ToString();
            // A single office is compared with =. A multi selection supplies ResultMutiCode, which
            // is appended after the column with no operator and so must carry its own comparison,
            // such as an IN list. An empty or null Code adds no office filter.
            if (fbOffices.Code != "" && fbOffices.Code != null)
            {
                if (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null)
                {
                    sSql += string.Format(" AND s.ocode = {0}", fbOffices.Code);
                }
                else
                {
                    sSql += string.Format(" AND s.ocode {0}", fbOffices.ResultMutiCode);
                }
            }
            sSql += sWHERE;

            // Second branch: stock adjustments dated within the range, added with their own sign.
            sSql += " UNION ALL";
            sSql += " SELECT s.pcode, s.scode";
            if( GVar.ConfigDB.AddonWms )
            {
                sSql += ", s.rcode";
                sSql += ", s.rccode";
            }
            sSql += ", SUM(s.qty) AS pre_qty FROM stock_edit AS s INNER JOIN product_m AS p ON (s.pcode = p.code AND p.stock_mng_yn = true) ";
            if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
            {
                sSql += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
            }
            if (cmbLoadPlace.SelectedIndex > 0)
                sSql += " INNER JOIN product_d AS d ON (d.pcode = p.code) ";
            // Both dates go in as quoted text, already escaped above, and BETWEEN includes both
            // ends of the range.
            sSql += " WHERE s.dealdate BETWEEN '" + sDateFrom + "' AND '" + sDateTo + "'";
            if (fbOffices.Code != "" && fbOffices.Code != null)
            {
                if (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null)
                {
                    sSql += string.Format(" AND s.ocode = {0}", fbOffices.Code);
                }
                else
                {
                    sSql += string.Format(" AND s.ocode {0}", fbOffices.ResultMutiCode);
                }
            }
            sSql += sWHERE;

            // Third branch: purchase detail lines, dated and filtered by office through the header
            // table m joined on midx.
            sSql += " UNION ALL";
            sSql += " SELECT s.pcode, s.scode";
            if( GVar.ConfigDB.AddonWms )
            {
                sSql += ", s.rcode";
                sSql += ", s.rccode";
            }
            sSql += ", SUM(s.qty) AS pre_qty FROM buy_m AS m ";
            sSql += " INNER JOIN buy_d AS s ON (m.midx = s.midx) INNER JOIN product_m AS p ON (s.pcode = p.code AND p.stock_mng_yn = true) ";
            if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
            {
                sSql += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
            }
            if (cmbLoadPlace.SelectedIndex > 0)
                sSql += " INNER JOIN product_d AS d ON (d.pcode = p.code) ";
            sSql += " WHERE m.dealdate BETWEEN '" + sDateFrom + "' AND '" + sDateTo + "'";
            if (fbOffices.Code != "" && fbOffices.Code != null)
            {
                if (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null)
                {
                    sSql += string.Format(" AND m.ocode = {0}", fbOffices.Code);
                }
                else
                {
                    sSql += string.Format(" AND m.ocode {0}", fbOffices.ResultMutiCode);
                }
            }
            sSql += sWHERE;

            // Fourth branch: the incoming side of stock transfers, counted positive and keyed on
            // the receiving columns (scode_i, ocode_i), which are renamed to match the union's
            // column names.
            sSql += " UNION ALL";
            sSql += " SELECT s.pcode, s.scode_i AS scode";
            if( GVar.ConfigDB.AddonWms )
            {
                sSql += ", s.rcode_i AS rcode";
                sSql += ", s.rccode_i AS rcode";
            }
            sSql += ", SUM(s.qty) AS pre_qty FROM stock_move AS s INNER JOIN product_m AS p ON (s.pcode = p.code AND p.stock_mng_yn = true) ";
            if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
            {
                sSql += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
            }
            if (cmbLoadPlace.SelectedIndex > 0)
                sSql += " INNER JOIN product_d AS d ON (d.pcode = p.code) ";
            sSql += " WHERE s.dealdate BETWEEN '" + sDateFrom + "' AND '" + sDateTo + "'";

            if (fbOffices.Code != "" && fbOffices.Code != null)
            {
                if (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null)
                {
                    sSql += string.Format(" AND s.ocode_i = {0}", fbOffices.Code);
                }
                else
                {
                    sSql += string.Format(" AND s.ocode_i {0}", fbOffices.ResultMutiCode);
                }
            }

            // The transfer branches do not append sWHERE; their filters are written out here
            // against the transfer's own columns. The warehouse filter uses the multi-select
            // string under the Goldentr addon and the single combo otherwise. The colour filter
            // packs the picked colour's A, R, G and B bytes with BitConverter.ToInt32 in platform
            // byte order, and a packed value of zero adds no colour filter.
            if (GVar.ConfigDB.AddonGoldentr)
            {
                if (cmbStoreHouses_Multi.SelectedItems.Count > 0)
                    sSql += " AND s.scode_i " + FillComboBoxUtil.GetComboBoxEditString(cmbStoreHouses_Multi);
            }
            else
            {
                if (cmbStoreHouses.SelectedIndex > 0)
                    sSql += " AND s.scode_i = " + cmbStoreHouses.SelectedValue.ToString();
            }

            // Rack and rack case filters apply only under WMS and only when an item past index 0
            // is chosen.
            if (GVar.ConfigDB.AddonWms)
            {
                if (cmbRack.SelectedIndex > 0)
                    sSql += " AND s.rcode_i = " + cmbRack.SelectedValue.ToString();

                if (cmbRackCase.SelectedIndex > 0)
                    sSql += " AND s.rccode_i = " + cmbRackCase.SelectedValue.ToString();
            }

            if (fbProduct.Code == string.Empty && !chkViewNoPD && !chkViewAllProd)
                sSql += " AND p.stock_mng_yn = true";

            // 색상
            if (System.BitConverter.ToInt32(new byte[] { pceColer_code.Color.A, pceColer_code.Color.R, pceColer_code.Color.G, pceColer_code.Color.B }, 0) != 0)
                sSql += " AND p.color_code = " + System.BitConverter.ToInt32(new byte[] { pceColer_code.Color.A, pceColer_code.Color.R, pceColer_code.Color.G, pceColer_code.Color.B }, 0).ToString();

            // 적재위치
            if ((cmbLoadPlace.SelectedIndex > 0))
                sSql += " AND d.loadplace = '" + EscapeSqlLiteral(cmbLoadPlace.SelectedValue.ToString()) + "'";

            // pcode -> 상품분류
            if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                sSql += " AND s.pcode = " + fbProduct.Code;
            else
            {
                // Reached only when there is no positive product code; a positive code otherwise
                // replaces the name and category filters. The name filter matches any part of the
                // product name, with its quotes escaped. A non-numeric product code throws from
                // int.Parse before this point.
                if (fbProduct.Text != string.Empty)
                    sSql += " AND p.name LIKE '%" + EscapeSqlLiteral(fbProduct.Text) + "%'";

                if (cmbProductCategory.SelectedIndex > 0)
                    sSql += " AND pc.code2 LIKE '%" + EscapeSqlLiteral(Convert.ToString(cmbProductCategory.SelectedValue)) + "%'";
            }

            // The maker filter needs a real selection past index 0, and its SelectedValue is
            // concatenated as it is.
            if (cmbMaker.Text != string.Empty && cmbMaker.SelectedIndex > 0)
                sSql += " AND p.maker_code = " + cmbMaker.SelectedValue;

            if (GVar.ConfigDB.AddonJejoPro)
            {
                // The product type filter applies only when ConvertToInt of the selected value is
                // zero or more; a negative value leaves all types in.
                if (cmbProdType.SelectedValue != null && GMod.ConvertToInt(cmbProdType.SelectedValue) >= 0)
                {
                    sSql += string.Format(" AND p.prod_type = {0}", this.cmbProdType.SelectedValue);
                }
            }

            // 매입처
            if (fbCustomersBuy.Code != "" && fbCustomersBuy.Code != null)
            {
                // A single supplier is compared with =, while a multi selection brings its own
                // comparison after cust_buy_code, as with offices.
                if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
                {
                    sWHERE += string.Format(" AND p.cust_buy_code = {0}", fbCustomersBuy.Code);
                }
                else
                {
                    sWHERE += string.Format(" AND p.cust_buy_code {0}", fbCustomersBuy.ResultMutiCode);
                }
            }

            // Each branch carries its own aggregate. The transfer branch groups on the receiving
            // columns, and UNION ALL aligns the branches by column position.
            sSql += " GROUP BY s.pcode, s.scode_i ";
            if( GVar.ConfigDB.AddonWms )
            {
                sSql += ", s.rcode_i";
                sSql += ", s.rccode_i";
            }

            sSql += " UNION ALL";
            sSql += " SELECT s.pcode, s.scode";
            if( GVar.ConfigDB.AddonWms )
            {
                sSql += ", s.rcode";
                sSql += ", s.rccode";
            }
            // Fifth branch: sale lines, negated with *-1 so they reduce the total.
            sSql += ", SUM(s.qty)*-1 AS pre_qty FROM sale_m AS m ";
            sSql += " INNER JOIN sale_d AS s ON (m.midx = s.midx) INNER JOIN product_m AS p ON (s.pcode = p.code AND p.stock_mng_yn = true) ";
            if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
            {
                sSql += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
            }
            if (cmbLoadPlace.SelectedIndex > 0)
                sSql += " INNER JOIN product_d AS d ON (d.pcode = p.code) ";
            sSql += " WHERE m.dealdate BETWEEN '" + sDateFrom + "' AND '" + sDateTo + "'";
            if (fbOffices.Code != "" && fbOffices.Code != null)
            {
                if (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null)
                {
                    sSql += string.Format(" AND m.ocode = {0}", fbOffices.Code);
                }
                else
                {
                    sSql += string.Format(" AND m.ocode {0}", fbOffices.ResultMutiCode);
                }
            }
            // Sale lines whose slip_type equals BizMode.BOTH are left out of the sale total.
            sSql += " AND s.slip_type <> " + ((int)BizMode.BOTH).ToString();
            sSql += sWHERE;

            // Sixth branch: the outgoing side of transfers, negated and keyed on the sending
            // columns. Between two warehouses a transfer therefore subtracts from scode_o and adds
            // to scode_i.
            sSql += " UNION ALL";
            sSql += " SELECT s.pcode, s.scode_o AS scode";
            if( GVar.ConfigDB.AddonWms )
            {
                sSql += ", s.rcode_o AS rcode";
                sSql += ", s.rccode_o AS rccode";
            }
            sSql += ", SUM(s.qty)*-1 AS pre_qty FROM stock_move AS s INNER JOIN product_m AS p ON (s.pcode = p.code AND p.stock_mng_yn = true) ";
            if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
            {
                sSql += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
            }
            if (cmbLoadPlace.SelectedIndex > 0)
                sSql += " INNER JOIN product_d AS d ON (d.pcode = p.code) ";
            sSql += " WHERE s.dealdate BETWEEN '" + sDateFrom + "' AND '" + sDateTo + "'";
            if (fbOffices.Code != "" && fbOffices.Code != null)
            {
                if (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null)
                {
                    sSql += string.Format(" AND s.ocode_o = {0}", fbOffices.Code);
                }
                else
                {
                    sSql += string.Format(" AND s.ocode_o {0}", fbOffices.ResultMutiCode);
                }
            }

            if (GVar.ConfigDB.AddonGoldentr)
            {
                if (cmbStoreHouses_Multi.SelectedItems.Count > 0)
                    sSql += " AND s.scode_o " + FillComboBoxUtil.GetComboBoxEditString(cmbStoreHouses_Multi);
            }
            else
            {
                if (cmbStoreHouses.SelectedIndex > 0)
                    sSql += " AND s.scode_o = " + cmbStoreHouses.SelectedValue.ToString();
            }

            if (GVar.ConfigDB.AddonWms)
            {
                if (cmbRack.SelectedIndex > 0)
                    sSql += " AND s.rcode_o = " + cmbRack.SelectedValue.ToString();

                if (cmbRackCase.SelectedIndex > 0)
                    sSql += " AND s.rccode_o = " + cmbRackCase.SelectedValue.ToString();
            }

            if (fbProduct.Code == string.Empty && !chkViewNoPD && !chkViewAllProd)
                sSql += " AND p.stock_mng_yn = true";

            // 색상
            if (System.BitConverter.ToInt32(new byte[] { pceColer_code.Color.A, pceColer_code.Color.R, pceColer_code.Color.G, pceColer_code.Color.B }, 0) != 0)
                sSql += " AND p.color_code = " + System.BitConverter.ToInt32(new byte[] { pceColer_code.Color.A, pceColer_code.Color.R, pceColer_code.Color.G, pceColer_code.Color.B }, 0).ToString();

            // 적재위치
            if ((cmbLoadPlace.SelectedIndex > 0))
                sSql += " AND d.loadplace = '" + EscapeSqlLiteral(cmbLoadPlace.SelectedValue.ToString()) + "'";


            // pcode -> 상품분류
            if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                sSql += " AND s.pcode = " + fbProduct.Code;
            else
            {
                if (fbProduct.Text != string.Empty)
                    sSql += " AND p.name LIKE '%" + EscapeSqlLiteral(fbProduct.Text) + "%'";

                if (cmbProductCategory.SelectedIndex > 0)
                    sSql += " AND pc.code2 LIKE '%" + EscapeSqlLiteral(Convert.ToString(cmbProductCategory.SelectedValue)) + "%'";
            }

            if (cmbMaker.Text != string.Empty && cmbMaker.SelectedIndex > 0)
                sSql += " AND p.maker_code = " + cmbMaker.SelectedValue;

            if (GVar.ConfigDB.AddonJejoPro)
            {
                if (cmbProdType.SelectedValue != null && GMod.ConvertToInt(cmbProdType.SelectedValue) >= 0)
                {
                    sSql += string.Format(" AND p.prod_type = {0}", this.cmbProdType.SelectedValue);
                }
            }

            // 매입처
            if (fbCustomersBuy.Code != "" && fbCustomersBuy.Code != null)
            {
                if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
                {
                    sWHERE += string.Format(" AND p.cust_buy_code = {0}", fbCustomersBuy.Code);
                }
                else
                {
                    sWHERE += string.Format(" AND p.cust_buy_code {0}", fbCustomersBuy.ResultMutiCode);
                }
            }

            sSql += " GROUP BY s.pcode, s.scode_o ";
            if( GVar.ConfigDB.AddonWms )
            {
                sSql += ", s.rcode_o";
                sSql += ", s.rccode_o";
            }

            // Closes the union and regroups it. For example, begin stock of 10, a purchase of 5
            // and a sale of 3 for one product and warehouse give rows 10, 5 and -3, which sum to a
            // pre_qty of 12.
            sSql += " ) As a GROUP BY a.pcode, a.scode";
            if( GVar.ConfigDB.AddonWms )
            {
                sSql += ", a.rcode";
                sSql += ", a.rccode";
            }
            // The enclosing query must define aliases p and sh, and wr and wrc under WMS, for this
            // ON clause. Rows with no matching movement get a NULL pre_qty from the LEFT JOIN.
            sSql += " ) AS aa ON (p.code = aa.pcode AND sh.code = aa.scode";
            if (GVar.ConfigDB.AddonWms)
            {
                sSql += " AND wr.code = aa.rcode";
                sSql += " AND wrc.code = aa.rccode";
            }
            sSql += " ) ";

            return sSql;
        }

        #region Control Event

        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            // Opens the category picker in search mode. On OK, its Code2_Sub_Result becomes the
            // selected category and the grid is cleared so old results do not stay under the new
            // filter.
            ProductCategoryPopUpWindow win = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            win.Owner = this.Owner;
            if (win.ShowDialog() == true)
            {
                cmbProductCategory.SelectedValue = win.Code2_Sub_Result;

                dataGrid1.ItemsSource = null;
            }
        }

        private void fbProduct_AfterFind(object sender, bool succ)
        {
            // Any finished product lookup clears the grid; succ is not checked.
            dataGrid1.ItemsSource = null;
        }

        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            // Switches fbProduct's finder parameters to match the PC setting each time the box
            // gets focus. The Dalvazo setting wins over the informal one, and ProductFindWindow is
            // the fallback. Parms.ToString() is compared with type names of the form
            // Namespace.Outer+Nested, and parameters are replaced only when they belong to one of
            // the other two finders, so matching ones are kept. bool.Parse throws if the stored
            // value is not True or False.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")) == true)
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" ||
                    fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
                {
                    // Every replacement uses the same settings: multi-select on, box, set and
                    // multi-quantity views off, and stock report mode on.
                    ProductDalvazoFindWindow.Params data = new ProductDalvazoFindWindow.Params("");
                    data.IsAllowMultiSelect = true;
                    data.IsShowBoxData = false;
                    data.IsShowSetData = false;
                    data.IsMultiQtyView = false;
                    data.IsStockReportYn = true;
                    fbProduct.Parms = data;
                }
            }
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == true)
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params" ||
                    fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    ProductInformalFindWindow.Params data = new ProductInformalFindWindow.Params("");
                    data.IsAllowMultiSelect = true;
                    data.IsShowBoxData = false;
                    data.IsShowSetData = false;
                    data.IsMultiQtyView = false;
                    data.IsStockReportYn = true;
                    fbProduct.Parms = data;
                }
            }
            else
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" ||
                    fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    ProductFindWindow.Params data = new ProductFindWindow.Params("");
                    data.IsAllowMultiSelect = true;
                    data.IsShowBoxData = false;
                    data.IsShowSetData = false;
                    data.IsMultiQtyView = false;
                    data.IsStockReportYn = true;
                    fbProduct.Parms = data;
                }
            }
        }

        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A change with no removed item, such as the first selection after the list is filled,
            // returns without clearing or refilling.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // Clearing first keeps rows from the previous warehouse out of view.
            dataGrid1.ItemsSource = null;

            // Load places follow the office filter. A multi selection passes its clause string,
            // and a single office is parsed as an int. With no office the list is left as it is.
            if (fbOffices.ResultMutiCode != "" && fbOffices.ResultDataTable.Rows.Count > 0)
            {
                InitLoadPlace(fbOffices.ResultMutiCode, cmbStoreHouses.SelectedValue);
            }
            else if (!string.IsNullOrEmpty(fbOffices.Code))
            {
                InitLoadPlace(int.Parse(fbOffices.Code), cmbStoreHouses.SelectedValue);
            }

            // Under WMS the rack list is refilled for the new warehouse with an ALL top item.
            // int.Parse throws if the selected value is not numeric text.
            if (GVar.ConfigDB.AddonWms)
            {
                if (cmbStoreHouses.SelectedValue != null)
                {
                    int scode = int.Parse(cmbStoreHouses.SelectedValue.ToString());
                    FillComboBoxUtil.Fill(cmbRack, WmsRackTable.GetFillComboBoxData(scode), FillComboBoxUtil.TopItemType.ALL);
                }
            }
        }

        private void cmbRack_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same early return as the warehouse handler. Under WMS, the chosen rack's cases
            // refill cmbRackCase.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            dataGrid1.ItemsSource = null;

            if (GVar.ConfigDB.AddonWms)
            {
                if (cmbRack.SelectedValue != null)
                {
                    int rcode = int.Parse(cmbRack.SelectedValue.ToString());
                    FillComboBoxUtil.Fill(cmbRackCase, WmsRackCaseTable.GetFillComboBoxData(rcode), FillComboBoxUtil.TopItemType.ALL);
                }
            }
        }

        private void cmbRackCase_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only a real change of rack case clears the grid; the first selection does not.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            dataGrid1.ItemsSource = null;
        }

        private void cmbLoadPlace_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// Fills the load place list. When _ocode is an int it is compared with "=". Otherwise its
        /// string form is appended with no operator and must carry its own comparison. Without the
        /// Lanvotec addon, _scode is unboxed as int and throws if it holds any other type.
        /// </summary>
        private void InitLoadPlace(object _ocode, object _scode, string _scode_multi = "")
        {
            int ocode = 0, scode = 0;
            if (_ocode != null && _ocode.GetType() == typeof(int))
                ocode = (int)_ocode;

            if (GVar.ConfigDB.AddonGoldentr == false && _scode != null)
                scode = (int)_scode;

            string sSql = string.Empty;

            // DISTINCT together with the non-empty check lists each load place once, and ORDER BY
            // keeps the list sorted by name.
            sSql = "SELECT DISTINCT loadplace FROM product_loadplace ";
            sSql += " WHERE 1=1 ";

            if (ocode > 0)
                sSql += " AND ocode = " + _ocode;
            else
                sSql += " AND ocode  " + _ocode;

            sSql += " AND loadplace <> '' ";

            // Under Goldentr the warehouse filter comes only from _scode_multi, and an empty
            // string adds none. Otherwise a positive int warehouse code is compared with =.
            if (GVar.ConfigDB.AddonGoldentr == true)
            {
                if (_scode_multi != "")
                {
                    sSql += " AND scode " + _scode_multi;
                }
            }
            else
            {
                if (scode > 0)
                    sSql += " AND scode = " + scode;
            }

            sSql += " ORDER BY loadplace ";

            // The list is cleared before the query, so if ExecuteReader reports failure the combo
            // stays empty, without even the blank item.
            this.cmbLoadPlace.Items.Clear();

            DbDataReader dr = null;
            try
            {
                if (GVar.Db.ExecuteReader(sSql, out dr) == false) return;

                // The blank first item sits at index 0, which the SelectedIndex > 0 checks in
                // GetPreQtySQL treat as no load place.
                this.cmbLoadPlace.Items.Add("");
                while (dr.Read())
                {
                    this.cmbLoadPlace.Items.Add(dr["loadplace"].ToString());
                }
            }
            catch (Exception ex)
            {
                // Exceptions go to GMod.ExceptionCommon instead of reaching the caller, and the
                // finally block disposes the reader either way.
                GMod.ExceptionCommon(ex);
            }
            finally
            {
                if (dr != null)
                    dr.Dispose();
            }
        }

        private void dataGrid1_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            // Keeps selectCount in step with the number of rows selected in the grid.
            selectCount = this.dataGrid1.SelectedItems.Count;
        }

        #region grid Events
        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Only a left-button double-click acts. The clicked column's visible position against
            // the norm column decides between the product editor and a stock window.
            if (e.ChangedButton != MouseButton.Left)
                return;

            int _norm_col_index = (dataGrid1.Columns.GetColumnByFieldName("norm")).VisibleIndex;
            if (dataGrid1.CurrentColumn.VisibleIndex <= _norm_col_index)
            {
                // With the Weblink addon, these quantity columns open the buy/sale window for that
                // field instead of the product editor.
                string[] buy_sale_grid_cols = { "out_qty", "in_qty", "cur_qty", "ord_qty" };
                if (GVar.ConfigDB.AddonWeblink && buy_sale_grid_cols.Contains(dataGrid1.CurrentColumn.FieldName))
                {
                    BuySaleTypeWindowShow(dataGrid1.CurrentColumn.FieldName);
                    return;
                }

                // The hint dialog appears on each double-click until the user answers Yes, which
                // stores true under this key in the form settings; No leaves the setting
                // unchanged.
                string _startText = "재고조회 상품수정설명";
                if (m_cfgForm.GetValue(_startText, false.ToString()) == false.ToString())
                {
                    MessageBoxResult _do_mod_msg_result = MsgBox.ShowYesNo(Properties.Resources.Str06717 + "\n" + Properties.Resources.Str06716, GMod.GetApplicationProductName());
                    if (_do_mod_msg_result == MessageBoxResult.Yes)
                        m_cfgForm.SetValue(_startText, true.ToString());
                }

                // The focused row's pcode picks the product. An empty code returns focus to the
                // grid without opening the editor.
                DataRowView _data_row_count = this.dataGrid1.GetRow(this.dataGrid1.View.FocusedRowHandle) as DataRowView;

                string pcode = _data_row_count.Row["pcode"].ToString();
                if (pcode == string.Empty)
                {
                    dataGrid1.Focus();
                    return;
                }

                var win = new ProductSaveWindow(SaveMode.EDIT);
                win.Owner = this.Owner;
                win.Code = pcode;
                win.ShowDialog();
            }
            else
            {
                // Columns right of norm open the Weblink buy/sale window when that addon is on,
                // otherwise the stock edit window.
                if (GVar.ConfigDB.AddonWeblink)
                {
                    BuySaleTypeWindowShow(dataGrid1.CurrentColumn.FieldName);
                    return;
                }
                StockEditWindowShow();
            }
        }
        #endregion


        // 마이너스 재고만 보기
        private void chkShowMinus_Click(object sender, RoutedEventArgs e)
        {
            // An indeterminate check state returns early. Otherwise the state is saved to the form
            // settings so it is kept, and the grid is cleared until the next query.
            CheckBox chk = sender as CheckBox;
            if (chk.IsChecked.HasValue == false)
                return;

            m_cfgForm.SetValue("마이너스_재고만_보기", chk.IsChecked.ToString());

            dataGrid1.ItemsSource = null;
        }

        // 입출_품목
        private void chkShowOnlyDeal_Click(object sender, RoutedEventArgs e)
        {
            // Same pattern as the minus-stock box, under its own settings key.
            CheckBox chk = sender as CheckBox;
            if (chk.IsChecked.HasValue == false)
                return;

            m_cfgForm.SetValue("입출_품목만_조회", chk.IsChecked.ToString());

            dataGrid1.ItemsSource = null;
        }

        private void fbCustomersBuy_AfterFind(object sender, bool succ)
        {
            // A successful supplier lookup runs the query at once by clicking btnQuery; a failed
            // lookup leaves the grid as it is.
            if (succ == false)
                return;

            ControlsUtil.PerformClick(btnQuery);
        }

        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            // Opens the options dialog with the grid and the form settings, then reads each option
            // back from m_cfgForm once the dialog closes. bool.Parse throws on any stored value
            // other than True or False.
            var win = new StockDailyOptionWindow(dataGrid1, m_cfgForm);
            win.Owner = System.Windows.Window.GetWindow(this);
            win.ShowDialog();

            chkHidePD = bool.Parse(m_cfgForm.GetValue("일별재고현황_비관리상품포함", "False"));
            chkViewZero = bool.Parse(m_cfgForm.GetValue("일별재고현황_재고0포함", "False"));
            chkViewNoPD = bool.Parse(m_cfgForm.GetValue("일별재고현황_비재고상품보기", "False"));
            chkViewCategory = bool.Parse(m_cfgForm.GetValue("일별재고현황_분류별소계보기", "False"));
            chkViewPD = bool.Parse(m_cfgForm.GetValue("일별재고현황_품목별소계보기", "False"));
            chkNoBuyVat = bool.Parse(m_cfgForm.GetValue("일별재고현황_매입전표자료부가세제외", "False"));
            chkViewAllProd = bool.Parse(m_cfgForm.GetValue("일별재고현황_전체상품보기", "False"));

            // The price and buyprice totals are registered as averages with OptPriceDecNum
            // decimals.
            m_bIsShowPriceSum = bool.Parse(m_cfgForm.GetValue("일별재고현황_단가_기본매입가_합계_보기", false.ToString()));
            if (m_bIsShowPriceSum == false)
            {
                this.dataGrid1.AddTotalSummary("price", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Average);
                this.dataGrid1.AddTotalSummary("buyprice", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Average);
            }
            else
            {
                this.dataGrid1.AddTotalSummary("price", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Average);
                this.dataGrid1.AddTotalSummary("buyprice", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Average);
            }

            bool is_loadplace_column_show = bool.Parse(m_cfgForm.GetValue("일별재고현황_적재위치칼럼표시", false.ToString()));
            string after_storehouses_loadplace = m_cfgForm.GetValue("일별재고현황_적재위치표시창고", "");
            // The load place columns are rebuilt only when the setting is on and either it was off
            // before or the stored warehouse list differs from m_after_storehouses_loadplace. A
            // wait dialog is shown during the rebuild, and product load places are refreshed at
            // the same time. When the setting is off, the columns are cleared on every call.
            if (is_loadplace_column_show == true)
            {
                if( m_isLoadplaceColumnShow != is_loadplace_column_show || m_after_storehouses_loadplace != after_storehouses_loadplace )
                {
                    WaitDialog wd = new WaitDialog( this.Owner, Properties.Resources.Str04546 );   // 잠시만 기다려 주세요.
                    InitLoadplaceColumnAllShow();
                    UpdateProductLoadplaces();   // 전체상품 리스트목록에 적재위치가 표시되니 최신화 해준다.
                    wd.Close();
                }
            }
            else
            {
                // false 로 설정되어 있을 때만 clear 해준다.
                ClearLoadplaceGridColumns();
            }
            // Storing the new flag lets the next call tell whether the setting has changed.
            m_isLoadplaceColumnShow = is_loadplace_column_show;

            dataGrid1.Focus();
        }
    }
}

/*
 * Builds the inner SQL for a product receipt and issue report and handles the filter controls that
 * feed it. GetInOutQtySQL_Sub chains one SELECT per stock source (purchases, stock moves, stock
 * edits, sales) with UNION ALL, and every branch reads the same date, office, storehouse, customer
 * and product controls. The returned text opens with " INNER JOIN ( " and never closes it, so a
 * closing parenthesis and alias must be appended before the text can run. The event handlers
 * mostly set dataGrid1.ItemsSource to null when a filter changes, which drops results that no
 * longer match the filters. Some handlers also store choices in m_cfgForm or start a query through
 * btnQuery; ContentRendered uses the m_bRefresh, m_ocode and m_scode state to run one automatic
 * query.
 */
using System.Windows;

namespace J3Main {
    /// <summary>
    /// ProductIOReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductIOReportUC : MdiChildCommon
    {
        /// <summary>
        /// Doubles every backslash and every single quote, and returns null unchanged. For example,
        /// O'Neil\A becomes O''Neil\\A, so the text stays inside the quoted literal it is placed
        /// in.
        /// </summary>
        private static string EscapeSqlText(string text)
        {
            return text == null ? text : text.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Every branch selects the same ten columns in the same order (pcode, scode, in_qty,
        /// out_qty, pre_qty, dealdate, price, remarks, comp_alias, tag), which UNION ALL requires.
        /// The tag marks the source: 0 purchase, 1 move in, 2 positive edit, 3 sale, 4 move out, 5
        /// negative edit. The receipt branches always come first. The issue branches are appended
        /// only when cmbInOutView is not at index 1. A chosen purchase customer drops the move and
        /// edit branches.
        /// </summary>
        private string GetInOutQtySQL_Sub()
        {
            string sqlFrom = string.Empty;

            // The parenthesis opened here stays open in the returned string.
            sqlFrom += " INNER JOIN ( ";

            // 입고내역
            sqlFrom += " SELECT s.pcode, s.scode, s.qty as in_qty, 0 as out_qty, '' as pre_qty, m.dealdate";
            // With the checkbox ticked, unit price excludes VAT. For example, tot_amt 11000, vat
            // 1000 and qty 10 give 1000 instead of 1100.
            if (chkNoBuyVat.IsChecked == true)
            {
                sqlFrom += ", (s.tot_amt - s.vat) / s.qty as price";
            }
            else
            {
                sqlFrom += ", s.tot_amt / s.qty as price";
            }
            sqlFrom += ", s.remarks, c.comp_alias, 0 as tag";
            sqlFrom += " FROM buy_m as m";
            sqlFrom += " INNER JOIN buy_d as s on (m.midx = s.midx)";
            sqlFrom += " INNER JOIN product_m as p on (s.pcode = p.code)";
            sqlFrom += " INNER JOIN customers as c on (m.ccode = c.code)";
            // With the offices-director add-on, the join keeps only documents whose office is
            // listed as a sub-office of the login user's office in office_x_office.
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                sqlFrom += " INNER JOIN office_x_office ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
            }            
            // Each customer-category join is added only when its combo is past index 0, matching
            // the WHERE conditions below. The inner join also drops customers whose category code
            // has no matching row.
            if (cmbCustomerCategory.SelectedIndex > 0)
            {
                sqlFrom += " INNER JOIN customer_category as cc on (c.cust_cate_code = cc.code)";
            }
            if (cmbCustomerCategory2.SelectedIndex > 0)
            {
                sqlFrom += " INNER JOIN customer_category2 as cc2 on (c.cust_cate2_code = cc2.code)";
            }
            if (cmbCustomerCategory3.SelectedIndex > 0)
            {
                sqlFrom += " INNER JOIN customer_category3 as cc3 on (c.cust_cate3_code = cc3.code)";
            }
            // The pc alias is joined only when the product text is empty and a category is chosen,
            // so the pc.code2 condition further down needs the same state to find it.
            if (fbProduct.Text == string.Empty &&
                cmbProductCategory.SelectedIndex > 0)
            {
                sqlFrom += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
            }
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                sqlFrom += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                sqlFrom += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
            }
            // The two range ends are formatted as yyyy-MM-dd, and BETWEEN includes both the first
            // and the last day.
            sqlFrom += string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
            // The customer code is appended as a bare number, so it must be numeric.
            if (fbCustomersBuy.Code != string.Empty)
            {
                sqlFrom += " AND m.ccode = " + fbCustomersBuy.Code;
            }
            if (cmbCustomerCategory.SelectedIndex > 0)
            {
                sqlFrom += " AND c.cust_cate_code = " + cmbCustomerCategory.SelectedValue?.ToString();
            }
            if (cmbCustomerCategory2.SelectedIndex > 0)
            {
                sqlFrom += " AND c.cust_cate2_code = " + cmbCustomerCategory2.SelectedValue?.ToString();
            }
            if (cmbCustomerCategory3.SelectedIndex > 0)
            {
                sqlFrom += " AND c.cust_cate3_code = " + cmbCustomerCategory3.SelectedValue?.ToString();
            }
            if (cmbOffice.SelectedIndex > 0)
            {
                sqlFrom += " AND m.ocode = " + cmbOffice.SelectedValue?.ToString();
            }
            if (cmbStoreHouses.SelectedIndex > 0)
            {
                sqlFrom += " AND s.scode = " + cmbStoreHouses.SelectedValue?.ToString();
            }
            // A product code above zero filters on exactly that product and skips the name and
            // category tests. int.Parse throws if the code is not an integer.
            if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
            {
                sqlFrom += " AND s.pcode = " + fbProduct.Code;
            }
            else
            {
                if (fbProduct.Text != string.Empty)
                {
                    // No wildcards are added, so the name must match the typed text exactly unless
                    // the user types % or _ themselves.
                    sqlFrom += " AND p.name LIKE '" + EscapeSqlText(fbProduct.Text) + "'";
                }
                if (cmbProductCategory.SelectedIndex > 0)
                {
                    // This is a prefix match on the category's code2. For example, a selected
                    // value of 01 keeps categories 01, 0105 and so on.
                    sqlFrom += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                }
            }
            // The product-group filters apply whether or not a product code was chosen.
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                sqlFrom += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                sqlFrom += " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
            }

            // 입출고이동
            if (fbCustomersBuy.Code == string.Empty)
            {
                // A move counts as a receipt for its destination storehouse (scode_i). There is no
                // customer, so comp_alias is an empty string.
                sqlFrom += " UNION ALL";
                sqlFrom += " SELECT s.pcode, s.scode_i AS scode, s.qty AS in_qty, 0 AS out_qty, '' as pre_qty, s.dealdate, s.price, s.remarks, '' as comp_alias, 1 as tag";
                sqlFrom += " FROM stock_move as s";
                sqlFrom += " INNER JOIN product_m as p on (s.pcode = p.code)";
                if (fbProduct.Text == string.Empty &&
                    cmbProductCategory.SelectedIndex > 0)
                {
                    sqlFrom += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
                }
                if (cmbProductGroup1.SelectedIndex > 0)
                {
                    sqlFrom += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
                }
                if (cmbProductGroup2.SelectedIndex > 0)
                {
                    sqlFrom += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
                }
                sqlFrom += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
                // With the WMS add-on, a move is skipped when office plus storehouse are the same
                // at both ends. For example, office 1 and store 2 give "12" on both sides.
                if (GVar.ConfigDB.AddonWms)
                {
                    sqlFrom += " AND CONCAT(s.ocode_o, s.scode_o) <> CONCAT(s.ocode_i, s.scode_i)"; ;
                }
                if (cmbOffice.SelectedIndex > 0)
                {
                    // For move receipts, the office and storehouse filters test the destination
                    // columns ocode_i and scode_i.
                    sqlFrom += " AND s.ocode_i = " + cmbOffice.SelectedValue.ToString();
                }
                if (cmbStoreHouses.SelectedIndex > 0)
                {
                    sqlFrom += " AND s.scode_i = " + cmbStoreHouses.SelectedValue.ToString();
                }
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    sqlFrom += " AND s.pcode = " + fbProduct.Code;
                }
                else
                {
                    if (fbProduct.Text != string.Empty)
                    {
                        sqlFrom += " AND p.name LIKE '" + EscapeSqlText(fbProduct.Text) + "'";
                    }
                    if (cmbProductCategory.SelectedIndex > 0)
                    {
                        sqlFrom += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                    }
                }
                if (cmbProductGroup1.SelectedIndex > 0)
                {
                    sqlFrom += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
                }
                if (cmbProductGroup2.SelectedIndex > 0)
                {
                    sqlFrom += " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
                }
                // This trailing UNION ALL is completed only by the stock_edit SELECT below, which
                // is guarded by the same condition. Changing one guard without the other leaves a
                // dangling UNION ALL or two SELECTs with nothing between them.
                sqlFrom += " UNION ALL";
            }

            // 입출고수정(입고(+))
            if (fbCustomersBuy.Code == string.Empty)
            {
                // Stock edits with a positive quantity count as receipts. The s.qty > 0 test at
                // the end of this branch keeps only those rows.
                sqlFrom += " SELECT s.pcode, s.scode, s.qty AS in_qty, 0 AS out_qty, '' as pre_qty, s.dealdate, s.price, s.remarks, '' as comp_alias, 2 as tag";
                sqlFrom += " FROM stock_edit as s";
                sqlFrom += " INNER JOIN product_m as p on (s.pcode = p.code)";
                if (GVar.ConfigDB.AddonOfficesDirector)
                {
                    sqlFrom += " INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
                }
                if (fbProduct.Text == string.Empty &&
                    cmbProductCategory.SelectedIndex > 0)
                {
                    sqlFrom += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
                }
                if (cmbProductGroup1.SelectedIndex > 0)
                {
                    sqlFrom += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
                }
                if (cmbProductGroup2.SelectedIndex > 0)
                {
                    sqlFrom += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
                }
                sqlFrom += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
                if (cmbOffice.SelectedIndex > 0)
                {
                    sqlFrom += " AND s.ocode = " + cmbOffice.SelectedValue.ToString();
                }
                if (cmbStoreHouses.SelectedIndex > 0)
                {
                    sqlFrom += " AND s.scode = " + cmbStoreHouses.SelectedValue.ToString();
                }
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    sqlFrom += " AND s.pcode = " + fbProduct.Code;
                }
                else
                {
                    if (fbProduct.Text != string.Empty)
                    {
                        sqlFrom += " AND p.name LIKE '" + EscapeSqlText(fbProduct.Text) + "'";
                    }
                    if (cmbProductCategory.SelectedIndex > 0)
                    {
                        sqlFrom += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                    }
                }
                if (cmbProductGroup1.SelectedIndex > 0)
                {
                    sqlFrom += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
                }
                if (cmbProductGroup2.SelectedIndex > 0)
                {
                    sqlFrom += " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
                }
                sqlFrom += " AND s.qty > 0";
            }

            // 매출내역
            if (cmbInOutView.SelectedIndex != 1)
            {
                // This separates the last receipt branch from the sales SELECT.
                sqlFrom += " UNION ALL";

                // A sale row puts its quantity in out_qty and zero in in_qty.
                sqlFrom += " SELECT s.pcode, s.scode, 0 AS in_qty, s.qty AS out_qty, '' as pre_qty, m.dealdate, s.price, s.remarks, c.comp_alias, 3 as tag";
                sqlFrom += " FROM sale_m as m";
                sqlFrom += " INNER JOIN sale_d as s on (m.midx = s.midx)";
                sqlFrom += " INNER JOIN product_m as p on (s.pcode = p.code)";
                sqlFrom += " INNER JOIN customers as c on (m.ccode = c.code)";
                if (GVar.ConfigDB.AddonOfficesDirector)
                {
                    sqlFrom += " INNER JOIN office_x_office ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
                }
                if (cmbCustomerCategory.SelectedIndex > 0)
                {
                    sqlFrom += " INNER JOIN customer_category as cc on (c.cust_cate_code = cc.code)";
                }
                if (cmbCustomerCategory2.SelectedIndex > 0)
                {
                    sqlFrom += " INNER JOIN customer_category2 as cc2 on (c.cust_cate2_code = cc2.code)";
                }
                if (cmbCustomerCategory3.SelectedIndex > 0)
                {
                    sqlFrom += " INNER JOIN customer_category3 as cc3 on (c.cust_cate3_code = cc3.code)";
                }
                if (fbProduct.Text == string.Empty &&
                    cmbProductCategory.SelectedIndex > 0)
                {
                    sqlFrom += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
                }
                if (cmbProductGroup1.SelectedIndex > 0)
                {
                    sqlFrom += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
                }
                if (cmbProductGroup2.SelectedIndex > 0)
                {
                    sqlFrom += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
                }
                sqlFrom += string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
                // The purchase-customer finder also filters the sales branch by m.ccode.
                if (fbCustomersBuy.Code != string.Empty)
                {
                    sqlFrom += " AND m.ccode = " + fbCustomersBuy.Code;
                }
                if (cmbCustomerCategory.SelectedIndex > 0)
                {
                    sqlFrom += " AND c.cust_cate_code = " + cmbCustomerCategory.SelectedValue?.ToString();
                }
                if (cmbCustomerCategory2.SelectedIndex > 0)
                {
                    sqlFrom += " AND c.cust_cate2_code = " + cmbCustomerCategory2.SelectedValue?.ToString();
                }
                if (cmbCustomerCategory3.SelectedIndex > 0)
                {
                    sqlFrom += " AND c.cust_cate3_code = " + cmbCustomerCategory3.SelectedValue?.ToString();
                }
                if (cmbOffice.SelectedIndex > 0)
                {
                    sqlFrom += " AND m.ocode = " + cmbOffice.SelectedValue?.ToString();
                }
                if (cmbStoreHouses.SelectedIndex > 0)
                {
                    sqlFrom += " AND s.scode = " + cmbStoreHouses.SelectedValue?.ToString();
                }
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    sqlFrom += " AND s.pcode = " + fbProduct.Code;
                }
                else
                {
                    if (fbProduct.Text != string.Empty)
                    {
                        sqlFrom += " AND p.name LIKE '" + EscapeSqlText(fbProduct.Text) + "'";
                    }
                    if (cmbProductCategory.SelectedIndex > 0)
                    {
                        sqlFrom += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                    }
                }
                if (cmbProductGroup1.SelectedIndex > 0)
                {
                    sqlFrom += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
                }
                if (cmbProductGroup2.SelectedIndex > 0)
                {
                    sqlFrom += " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
                }

                // 입출고이동
                if (fbCustomersBuy.Code == string.Empty)
                {
                    sqlFrom += " UNION ALL";
                    // A move counts as an issue for its source storehouse (scode_o), and its
                    // office filter tests ocode_o.
                    sqlFrom += " SELECT s.pcode, s.scode_o AS scode, 0 AS in_qty, s.qty AS out_qty, '' as pre_qty, s.dealdate, s.price, s.remarks, '' as comp_alias, 4 as tag";
                    sqlFrom += " FROM stock_move as s";
                    sqlFrom += " INNER JOIN product_m as p on (s.pcode = p.code)";
                    if (fbProduct.Text == string.Empty &&
                        cmbProductCategory.SelectedIndex > 0)
                    {
                        sqlFrom += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
                    }
                    if (cmbProductGroup1.SelectedIndex > 0)
                    {
                        sqlFrom += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
                    }
                    if (cmbProductGroup2.SelectedIndex > 0)
                    {
                        sqlFrom += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
                    }
                    sqlFrom += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
                    if (GVar.ConfigDB.AddonWms)
                    {
                        sqlFrom += " AND CONCAT(s.ocode_o, s.scode_o) <> CONCAT(s.ocode_i, s.scode_i)";
                    }
                    if (cmbOffice.SelectedIndex > 0)
                    {
                        sqlFrom += " AND s.ocode_o = " + cmbOffice.SelectedValue.ToString();
                    }
                    if (cmbStoreHouses.SelectedIndex > 0)
                    {
                        sqlFrom += " AND s.scode_o = " + cmbStoreHouses.SelectedValue.ToString();
                    }
                    if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                    {
                        sqlFrom += " AND s.pcode = " + fbProduct.Code;
                    }
                    else
                    {
                        if (fbProduct.Text != string.Empty)
                        {
                            sqlFrom += " AND p.name LIKE '" + EscapeSqlText(fbProduct.Text) + "'";
                        }
                        if (cmbProductCategory.SelectedIndex > 0)
                        {
                            sqlFrom += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                        }
                    }
                    if (cmbProductGroup1.SelectedIndex > 0)
                    {
                        sqlFrom += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
                    }
                    if (cmbProductGroup2.SelectedIndex > 0)
                    {
                        sqlFrom += " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
                    }
                }

                // 입출고수정(출고(-))
                if (fbCustomersBuy.Code == string.Empty)
                {
                    sqlFrom += " UNION ALL";
                    // Negative edits are flipped to positive issues. For example, qty -3 becomes
                    // out_qty 3. The s.qty < 0 test ends the branch so positive edits are not
                    // counted twice.
                    sqlFrom += " SELECT s.pcode, s.scode, 0 AS in_qty, s.qty*-1 AS out_qty, '' as pre_qty, s.dealdate, s.price, s.remarks, '' as comp_alias, 5 as tag";
                    sqlFrom += " FROM stock_edit as s";
                    sqlFrom += " INNER JOIN product_m as p on (s.pcode = p.code)";
                    if (GVar.ConfigDB.AddonOfficesDirector)
                    {
                        sqlFrom += " INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
                    }
                    if (fbProduct.Text == string.Empty &&
                        cmbProductCategory.SelectedIndex > 0)
                    {
                        sqlFrom += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
                    }
                    if (cmbProductGroup1.SelectedIndex > 0)
                    {
                        sqlFrom += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
                    }
                    if (cmbProductGroup2.SelectedIndex > 0)
                    {
                        sqlFrom += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
                    }
                    sqlFrom += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
                    if (cmbOffice.SelectedIndex > 0)
                    {
                        sqlFrom += " AND s.ocode = " + cmbOffice.SelectedValue.ToString();
                    }
                    if (cmbStoreHouses.SelectedIndex > 0)
                    {
                        sqlFrom += " AND s.scode = " + cmbStoreHouses.SelectedValue.ToString();
                    }
                    if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                    {
                        sqlFrom += " AND s.pcode = " + fbProduct.Code;
                    }
                    else
                    {
                        if (fbProduct.Text != string.Empty)
                        {
                            sqlFrom += " AND p.name LIKE '" + EscapeSqlText(fbProduct.Text) + "'";
                        }
                        if (cmbProductCategory.SelectedIndex > 0)
                        {
                            sqlFrom += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                        }
                    }
                    if (cmbProductGroup1.SelectedIndex > 0)
                    {
                        sqlFrom += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
                    }
                    if (cmbProductGroup2.SelectedIndex > 0)
                    {
                        sqlFrom += " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
                    }
                    sqlFrom += " AND s.qty < 0";
                }
            }

            // The string ends after the last branch's WHERE clause, with the opening parenthesis
            // still unclosed.
            return sqlFrom;
        }

        /// <summary>
        /// Opens the category picker in search mode. On OK it selects the returned code2 in the
        /// category combo and clears the grid so old results are not shown.
        /// </summary>
        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            ProductCategoryPopUpWindow popWin = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            popWin.Owner = this.Owner;

            if (popWin.ShowDialog() == true)
            {
                cmbProductCategory.SelectedValue = popWin.Code2_Sub_Result;

                this.dataGrid1.ItemsSource = null;
            }
        }

        /// <summary>
        /// Clears the grid after every product lookup, whether or not it succeeded.
        /// </summary>
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            this.dataGrid1.ItemsSource = null;
        }

        /// <summary>
        /// Swaps the product finder's parameter object to match the PC setting: the Dalvazo finder
        /// first, then the informal one, otherwise the standard one. The current type is recognised
        /// by its ToString text, so renaming any of these nested Params classes breaks the swap.
        /// </summary>
        private void fbProduct_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            // bool.Parse throws if the stored PC setting is anything but True or False, in any
            // letter case. A replacement is made only when the current Params is one of the other
            // two types, so focusing again keeps the same object and its settings.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" ||
                    fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
                {
                    // All three branches set the same flags: box and set data shown, multi-select
                    // allowed, multi-quantity view off, stock-report mode on.
                    ProductDalvazoFindWindow.Params parms = new ProductDalvazoFindWindow.Params("");
                    parms.IsShowBoxData = true;//전체
                    parms.IsShowSetData = true;//전체
                    parms.IsAllowMultiSelect = true;
                    parms.IsMultiQtyView = false;
                    parms.IsStockReportYn = true;
                    fbProduct.Parms = parms;
                }
            }
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params" ||
                    fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    ProductInformalFindWindow.Params parms = new ProductInformalFindWindow.Params("");
                    parms.IsShowBoxData = true;//전체
                    parms.IsShowSetData = true;//전체
                    parms.IsAllowMultiSelect = true;
                    parms.IsMultiQtyView = false;
                    parms.IsStockReportYn = true;
                    fbProduct.Parms = parms;
                }
            }
            else
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" ||
                    fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    ProductFindWindow.Params parms = new ProductFindWindow.Params("");
                    parms.IsShowBoxData = true;//전체
                    parms.IsShowSetData = true;//전체
                    parms.IsAllowMultiSelect = true;
                    parms.IsMultiQtyView = false;
                    parms.IsStockReportYn = true;
                    fbProduct.Parms = parms;
                }
            }
        }
        /// <summary>
        /// A change that removes nothing is ignored, such as the first selection made while the
        /// list fills, so only real user changes clear the grid.
        /// </summary>
        private void cmbProductCategory_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }

            this.dataGrid1.ItemsSource = null;
        }

        /// <summary>
        /// A real office change clears the grid and reloads cmbStoreHouses for the new office, with
        /// an ALL item on top and the login user's storehouse preselected.
        /// </summary>
        private void cmbOffice_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }

            this.dataGrid1.ItemsSource = null;

            // 콤보박스 내용 셋팅
            int officeCode = int.Parse(this.cmbOffice.SelectedValue.ToString());
            J3Main.Modules.FillComboBoxUtil.Fill(cmbStoreHouses, J3Main.DbObject.StoreHousesTable.GetFillComboBoxData(officeCode), J3Main.Modules.FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.StoreHouseCode);

            // 콤보박스 내용 셋팅
            string code2 = string.Empty;
            // If the office has a first storehouse (code above 0), that one replaces the user's
            // default selection. The code2 output is not used.
            int code = J3Main.DbObject.StoreHousesTable.GetFirstData(GVar.Db, officeCode, out code2);
            if (code > 0)
            {
                this.cmbStoreHouses.SelectedValue = code;
            }
        }

        private void cmbStoreHouses_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }

            this.dataGrid1.ItemsSource = null;
        }

        private void cmbLoadPlace_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }
        }

        /// <summary>
        /// An authorization failure closes the window and returns before anything else runs.
        /// </summary>
        private void MdiChildCommon_ContentRendered(object sender, System.EventArgs e)
        {
            if (GVar.Auth.CheckAuth(this.GetType().Name, J3Main.DbObject.AuthorityType.VIEW_OR_USE, false, true, true) == false)
            {
                this.Close();
                return;
            }

            this.fbProduct.Focus();

            // When a refresh is pending, the office is set before the storehouse, because a real
            // office change reloads the storehouse list. The query is then clicked once, and
            // clearing m_bRefresh stops it from running again on later renders.
            if (m_bRefresh)
            {
                this.cmbOffice.SelectedValue = m_ocode;
                this.cmbStoreHouses.SelectedValue = m_scode;

                J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
                m_bRefresh = false;
            }
        }

        private void fbCustomersBuy_AfterFind(object sender, bool succ)
        {
        }

        /// <summary>
        /// The new index is saved in the form settings. The report is re-queried only when an
        /// employee has already been chosen.
        /// </summary>
        private void CmbUserType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }

            m_cfgForm.SetValue("CmbUserType", this.CmbUserType.SelectedIndex.ToString());

            if (this.fbEmployees.Code != string.Empty)
            {
                this.btnQuery.RaiseEvent(new System.Windows.RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
            }
        }

        /// <summary>
        /// Re-runs the query after every employee lookup, whether or not it succeeded, by raising a
        /// Click event on btnQuery.
        /// </summary>
        private void fbEmployees_AfterFind(object sender, bool succ)
        {
            this.btnQuery.RaiseEvent(new System.Windows.RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        private void cmbProductGroup1_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }

            this.dataGrid1.ItemsSource = null;

            // A null selection writes the stored value back, or -1 if none exists, so the saved
            // group choice stays as it was.
            if (this.cmbProductGroup1.SelectedValue != null) { m_cfgForm.SetValue("상품수불현황_상품그룹1", this.cmbProductGroup1.SelectedValue.ToString()); }
            else { m_cfgForm.SetValue("상품수불현황_상품그룹1", m_cfgForm.GetValue("상품수불현황_상품그룹1", "-1")); }
        }

        private void cmbProductGroup2_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }

            this.dataGrid1.ItemsSource = null;

            // Same handling as group 1, under its own settings key.
            if (this.cmbProductGroup2.SelectedValue != null) { m_cfgForm.SetValue("상품수불현황_상품그룹2", this.cmbProductGroup2.SelectedValue.ToString()); }
            else { m_cfgForm.SetValue("상품수불현황_상품그룹2", m_cfgForm.GetValue("상품수불현황_상품그룹2", "-1")); }
        }

        private void CmbUserType_SelectionChanged_1(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {

        }

        private void cmbCustomerCategory_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {

        }

        private void cmbCustomerCategory2_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {

        }

        private void cmbCustomerCategory3_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// The clicked radio button's Tag must parse as an integer. Tag 2 is not kept as it is: it
        /// is replaced by the Tag of whichever of rbtnCreateTime or rbtnEditTime is checked. For
        /// example, with rbtnEditTime checked, buttonIndex takes that button's Tag.
        /// </summary>
        private void radioButton_Click(object sender, RoutedEventArgs e)
        {
            buttonIndex = int.Parse(((System.Windows.Controls.RadioButton)sender).Tag.ToString());

            if (buttonIndex == 2)
            {
                if (this.rbtnCreateTime.IsChecked == true)
                {
                    buttonIndex = int.Parse(this.rbtnCreateTime.Tag.ToString());
                }
                else
                {
                    buttonIndex = int.Parse(this.rbtnEditTime.Tag.ToString());
                }
            }

            // The sheet is redrawn with the new buttonIndex, passing false.
            this.RefreshSheet(false);
        }
    }
}

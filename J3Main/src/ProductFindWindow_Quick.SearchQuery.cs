/*
 * Builds the product search for the quick product-find window and fills its grid. RefreshSheet
 * turns config flags, window options and the filter controls into a SQL condition and an ORDER BY,
 * hands them to m_helper.RefreshSheetCommon, and then works on m_helper.m_dtTable: it adds
 * quantity columns, runs optional stock, storehouse, price, shop and BL steps, marks past deals
 * for the customer, and restores remembered multi-selection. MarkPreProduct tags rows with the
 * customer's latest buy or sale, and dataGrid1_CustomRowFilter later hides untagged rows.
 * RefreshSheetRow repeats the per-row steps for one product code after a save.
 */
using DevExpress.Xpf.Charts;
using DevExpress.Xpf.LayoutControl;
using J3Main.BaseClasses;
using J3Main.UserControls;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
namespace J3Main
{
    public partial class ProductFindWindow_Quick : Window, IFindWindow
    {
        /// <summary>
        /// Every clause starts with " AND", so the helper can append the whole string after its own
        /// WHERE. Several flags interact, and selected-only mode throws away every filter built
        /// before it. Runs top to bottom once per search; _isFirstQuery changes only the category
        /// filter.
        /// </summary>
        void RefreshSheet(bool _isFirstQuery = false)
        {
            string Condition = string.Empty;
            string sOrderBy = string.Empty;

            // Product code 1 is always excluded, in every mode, including selected-only mode,
            // which resets Condition and drops this clause.
            Condition += " AND a.code <> 1";

            if (m_parms.IsShowHiddenData)
            {

            }
            else
            {
                Condition += " AND a.hidden = 0";
            }

            if (this.m_bOfficeProdView)
            {
                Condition += " AND b.hidden = 0";
            }

            // The sale-type restriction needs all three at once: the Allalor addon, an Allalor
            // product search, and SALE mode.
            if (GVar.ConfigDB.AddonAllalor && m_parms.IsAllalorProdSerch && m_parms.BizMode == BizMode.SALE)
            {
                Condition += " AND a.goods_saletype = 0";
            }

            // Keeps only rows whose sk.product_id is null, meaning products with no matching sk
            // row.
            if(m_parms.IsShopLinkerYn == 1)
            {
                Condition += " AND sk.product_id IS NULL";
            }

            // Index 0 of cmbProduct is treated as no filter. On later queries a chosen category
            // always applies. On the first query it applies only when txtFind is empty, so typed
            // text searches across all categories.
            if (!_isFirstQuery)
            {
                if (this.cmbProduct.SelectedIndex > 0)
                {
                    Condition += " AND c.code2 LIKE '" + GVar.Db.AddSlashes(this.cmbProduct.SelectedValue?.ToString() ?? string.Empty) + "%'";
                }
            }

            else
            {
                if (this.txtFind.Text == "" && this.cmbProduct.SelectedIndex > 0)
                {
                    Condition += " AND c.code2 LIKE '" + GVar.Db.AddSlashes(this.cmbProduct.SelectedValue?.ToString() ?? string.Empty) + "%'";
                }
            }

            // set_yn 1 is driven by the set options and set_yn 2 by the box options. When the rows
            // may be shown, "only" is checked first and wins if both boxes are ticked. Neither box
            // ticked adds no restriction.
            if (m_bSetUseYn)
            {
                if (!m_parms.IsShowSetData)
                {
                    Condition += " AND a.set_yn <> 1";
                }
                else
                {
                    if (this.chkSetOnly.IsChecked == true)
                    {
                        Condition += " AND a.set_yn = 1";
                    }
                    else if (this.chkSetExcept.IsChecked == true)
                    {
                        Condition += " AND a.set_yn <> 1";
                    }
                }
            }

            else
            {
                Condition += " AND a.set_yn <> 1";
            }

            if (!m_bBoxUseYn)
            {
                Condition += " AND a.set_yn <> 2";
            }
            else
            {
                if (!m_parms.IsShowBoxData)
                {
                    Condition += " AND a.set_yn <> 2";
                }
                else
                {
                    if (this.chkBoxOnly.IsChecked == true)
                    {
                        Condition += " AND a.set_yn = 2";
                    }
                    else if (this.chkBoxExcept.IsChecked == true)
                    {
                        Condition += " AND a.set_yn <> 2";
                    }
                }
            }

            // In selected-only mode all conditions built so far are discarded, including hidden,
            // category and set/box filters. The clauses appended after this block still apply.
            // Example: keys 12 and 34 give " AND a.code IN (12,34)".
            if (m_parms.IsRememberProd && m_SelectedItems != null && this.chkSelectedOnly.IsChecked == true)
            {
                Condition = string.Empty;

                if (m_SelectedItems.Count > 0)
                {
                    if (m_SelectedItems.Keys.Any())
                    {
                        Condition = " AND a.code IN (" + string.Join(",", m_SelectedItems.Keys) + ")";
                    }
                }

                else
                {
                    // With an empty selection, the result is empty unless a product carries code
                    // -1.
                    Condition = " AND a.code = -1 ";
                }
            }

            // Event_Nidx of -1 means no event. Otherwise, products already linked to that event
            // for m_iOcode through a non-hidden event_price row are left out.
            if (m_parms.Event_Nidx != -1)
            {
                Condition += " AND a.code not in (";
                Condition += " SELECT b.pcode ";
                Condition += " FROM event_price AS a ";
                Condition += " INNER JOIN event_x_product AS b ON a.nidx = b.nidx ";
                Condition += " WHERE ";
                Condition += " a.nidx = " + m_parms.Event_Nidx;
                Condition += " AND a.ocode = " + m_iOcode;
                Condition += " AND a.hidden = 0) ";
            }

            // Leaves out Similar_Pcode itself and every product already recorded as similar to it.
            // Example: Similar_Pcode 100 with pcode_b rows 200 and 300 excludes 100, 200 and 300.
            // The UNION ALL adds 100, and GROUP BY removes duplicates.
            if (GVar.ConfigDB.AddonMarsaYn && m_parms.Similar_Pcode != -1)
            {
                Condition += " AND a.code not in (";
                Condition += " SELECT a.pcode FROM(";
                Condition += " SELECT a.pcode_b AS pcode FROM brameza_prod_similar AS a";
                Condition += " WHERE";
                Condition += " a.pcode_a = " + m_parms.Similar_Pcode;
                Condition += " UNION ALL";
                Condition += " SELECT";
                Condition += " " + m_parms.Similar_Pcode + " AS pcode";
                Condition += " FROM DUAL) AS a";
                Condition += " GROUP BY a.pcode";
                Condition += " ) ";
            }

            if (this.txtPname.Text != string.Empty)
            {
                if (GVar.ConfigDB.OptSearchSpaceCut)
                {
                    // With space cutting on, each word must appear in the name, in any order.
                    // Example: "red pen" gives " AND ( a.name LIKE '%red%' AND a.name LIKE
                    // '%pen%')". Consecutive spaces give empty words, and their '%%' pattern
                    // matches any non-null name.
                    List<string> names = txtPname.Text.Split(' ').ToList();

                    if (names.Count > 0)
                    {
                        Condition += " AND (";

                        for (int i = 0; i < names.Count; i++)
                        {
                            Condition += string.Format(" a.name LIKE '%{0}%'", GVar.Db.AddSlashes(names[i]));
                            if (i < names.Count - 1)
                            {
                                Condition += " AND";
                            }
                        }

                        Condition += ")";
                    }
                    else
                    {
                        Condition = Condition + " AND a.name LIKE '%" + GVar.Db.AddSlashes(this.txtPname.Text) + "%'";
                    }
                }

                else
                {
                    Condition = Condition + " AND a.name LIKE '%" + GVar.Db.AddSlashes(this.txtPname.Text) + "%'";
                }
            }

            if (this.txtPnorm.Text != string.Empty) Condition = Condition + " AND a.norm LIKE '%" + GVar.Db.AddSlashes(this.txtPnorm.Text) + "%'";
            if (this.txtRemarks.Text != string.Empty) Condition = Condition + " AND a.remarks LIKE '%" + GVar.Db.AddSlashes(this.txtRemarks.Text) + "%'";
            if (this.txtLoadplace.Text != string.Empty) Condition = Condition + " AND b.loadplace LIKE '%" + GVar.Db.AddSlashes(this.txtLoadplace.Text) + "%'";

            // Limits results to products with a product_buy row for customer m_parms.Ccode in the
            // logged-in user's office.
            if (m_bFilterCCode)
            {
                Condition = Condition + " AND a.code in ( " +
                    " SELECT pcode FROM product_buy WHERE ocode = " + GVar.LoginUser.OfficeCode +
                    " AND ccode = " + m_parms.Ccode + " ) ";
            }

            // POS mode reads the maker from cmbMaker_pos, and other modes read it from cmbMaker.
            // Index 0 means no maker filter in both.
            if (m_bPOS_YN)
            {
                if(this.cmbMaker_pos.SelectedIndex > 0)
                {
                    Condition += string.Format(" AND a.maker_code = {0}", this.cmbMaker_pos.SelectedValue);
                }

                if (GVar.ConfigDB.AddonZalletra563Yn)
                {
                    IConfigManager posConfig = GMod.GetUserConfig("PosSetUpWindow", 1);

                    // The setting is read from the PosSetUpWindow user config. A missing key
                    // defaults to "False", which hides rows flagged nosearch_pos. Only the exact
                    // string "True" shows them.
                    if (posConfig.GetValue("POS_포스창비활성화상품표기", false.ToString()) == false.ToString())
                    {
                        Condition += string.Format(" AND a.nosearch_pos = 0");
                    }
                }
            }

            else
            {
                if (this.cmbMaker.SelectedIndex > 0)
                {
                    Condition += string.Format(" AND a.maker_code = {0}", this.cmbMaker.SelectedValue);
                }
            }

            if (GVar.ConfigDB.AddonJejoPro)
            {
                // Joins the "code" column of every selected DataRowView. Example: codes 3 and 7
                // give " AND a.prod_type in (3, 7)". With nothing selected, no type filter is
                // added.
                if (this.cmbProdType.SelectedItems.Count > 0)
                {
                    Condition += " AND a.prod_type in (";

                    for (int i = 0; i < this.cmbProdType.SelectedItems.Count; i++)
                    {
                        if (i > 0)
                        {
                            Condition += ", ";
                        }

                        DataRowView selectedValue = cmbProdType.SelectedItems[i] as DataRowView;

                        Condition += selectedValue["code"].ToString();
                    }

                    Condition += ")";
                }
            }

            if (this.cmbProdCateGroup1.SelectedIndex > 0)
            {
                Condition += string.Format(" AND a.prod_cate_code2 = {0}", this.cmbProdCateGroup1.SelectedValue);
            }

            if (this.cmbProdCateGroup2.SelectedIndex > 0)
            {
                Condition += string.Format(" AND a.prod_cate_code3 = {0}", this.cmbProdCateGroup2.SelectedValue);
            }

            // Indexes 0 to 6 pick the sort. Any other index leaves sOrderBy empty. The pt columns
            // rely on a pt alias supplied by the select from GetSqlSelect.
            if (cmbOrderBy.SelectedIndex == 0) sOrderBy = " a.code1, a.name, a.norm ";
            else if (cmbOrderBy.SelectedIndex == 1) sOrderBy = " a.name, a.norm, a.code1 ";
            else if (cmbOrderBy.SelectedIndex == 2) sOrderBy = " a.code2, a.name, a.norm ";
            else if (cmbOrderBy.SelectedIndex == 3) sOrderBy = " b.data_updated DESC, a.code1, a.name, a.norm ";
            else if (cmbOrderBy.SelectedIndex == 4) sOrderBy = " a.norm, a.code, a.name ";
            else if (cmbOrderBy.SelectedIndex == 5) sOrderBy = " pt.code, a.code1, a.name, a.norm ";
            else if (cmbOrderBy.SelectedIndex == 6) sOrderBy = " pt.code DESC, a.code1, a.name, a.norm ";

            // Sets the four view flags on ModProdFind_Quick before GetSqlSelect builds the select
            // on it.
            ModProdFind_Quick.SetEnvironment(m_bCustProdView, m_bCustPCategoryView, m_bOfficePCategoryView, m_bOfficeProdView);

            // bool.Parse throws if the stored form setting is anything other than a boolean
            // string. A missing setting reads as "False".
            bool blockSpace = bool.Parse(m_cfgForm.GetValue("상품검색시공백무시", "False"));

            // Runs the search. Every step after this works on m_helper.m_dtTable and is skipped
            // when that table is null.
            m_helper.RefreshSheetCommon(ModProdFind_Quick.GetSqlSelect(m_parms, m_iOcode, (bool)chkStockHide.IsChecked), Condition, txtFind.Text, searchLimitBox, _isFirstQuery, sOrderBy, false, string.Empty, string.Empty, null, false, blockSpace, false, GVar.ConfigDB.OptSearchSpaceCut, true);

            // 기보유수량

            if (m_helper.m_dtTable != null)
            {
                // The quantity columns added here are typed double with default 0. The stock
                // calculations below write into them.
                DataColumn colQty = new DataColumn("qty", typeof(double));
                colQty.DefaultValue = 0;
                m_helper.m_dtTable.Columns.Add(colQty);

                DataColumn colBowl = new DataColumn("bowl", typeof(double));
                colBowl.DefaultValue = 0;
                m_helper.m_dtTable.Columns.Add(colBowl);

                DataColumn colBox = new DataColumn("box", typeof(double));
                colBox.DefaultValue = 0;
                m_helper.m_dtTable.Columns.Add(colBox);

                DataColumn colPiece = new DataColumn("piece", typeof(double));
                colPiece.DefaultValue = 0;
                m_helper.m_dtTable.Columns.Add(colPiece);

                DataColumn colBox_jqty = new DataColumn("box_jqty", typeof(double));
                colBox_jqty.DefaultValue = 0;
                m_helper.m_dtTable.Columns.Add(colBox_jqty);

                DataColumn colBowl_jqty = new DataColumn("bowl_jqty", typeof(double));
                colBowl_jqty.DefaultValue = 0;
                m_helper.m_dtTable.Columns.Add(colBowl_jqty);

                DataColumn colPiece_jqty = new DataColumn("piece_jqty", typeof(double));
                colPiece_jqty.DefaultValue = 0;
                m_helper.m_dtTable.Columns.Add(colPiece_jqty);

                DataColumn colJqty = new DataColumn("jqty", typeof(double));
                colJqty.DefaultValue = 0;
                m_helper.m_dtTable.Columns.Add(colJqty);

                if (GVar.ConfigDB.AddonZalletra563Yn)
                {
                    // jqty_total exists only with the Zalletra563 addon. CalculateStockQtyStSum
                    // runs only under that same flag.
                    DataColumn colJqty_total = new DataColumn("jqty_total", typeof(double));
                    colJqty_total.DefaultValue = 0;
                    m_helper.m_dtTable.Columns.Add(colJqty_total);
                }

                if (GVar.ConfigDB.AddonChltmdans)
                {
                    DataColumn colKeepqnt = new DataColumn("keepqty", typeof(double));
                    colKeepqnt.DefaultValue = 0;
                    m_helper.m_dtTable.Columns.Add(colKeepqnt);
                }

                // With stock hidden, the stock columns keep their defaults. The cast throws if the
                // checkbox state is indeterminate.
                if ((bool)chkStockHide.IsChecked == false)
                {
                    CalculateStockQtyToBox();

                    if (GVar.ConfigDB.AddonZalletra563Yn)
                    {
                        CalculateStockQtyStSum();
                    }

                }

                // Each optional block runs its Refresh step before its InData step.
                if (m_bStoreHouses)
                {
                    RefreshStoreHouses_DtTable();
                    InDataStore();
                }

                if (m_bMutilPrice)
                {
                    RefreshMutilPrice_DtTable();
                    InDataMutil();
                }

                if (m_bCustPriceNo)
                {
                    RefreshCustPrice_DtTable();
                    InDataCustPrice();
                }

                if (GVar.ConfigDB.AddonShopManage)
                {
                    RefreshProduct_Shop_DtTable();
                }

                if (GVar.ConfigDB.AddonCp2201Yn)
                {
                    // Checked by name first, because adding a second column with the same name
                    // throws a DuplicateNameException.
                    if (m_helper.m_dtTable.Columns.IndexOf("blqty") == -1)
                    {
                        DataColumn colBlqty = new DataColumn("blqty", typeof(double));
                        m_helper.m_dtTable.Columns.Add(colBlqty);
                    }

                    // BL stock is loaded only while its column is visible and chkViewBL is
                    // unticked.
                    if (col_blqty.Visible && (bool)chkViewBL.IsChecked == false)
                    {
                        RefreshSheetBLStock_Jalvinix();
                    }
                }
            }

            // Past-deal marking needs a customer. Ccode 0 skips it. _isFirstQuery is passed on, so
            // the first query does not narrow the history by the find text.
            if (m_bPreProduct && m_parms.Ccode != 0)
            {
                MarkPreProduct(_isFirstQuery);
            }

            if (GVar.ConfigDB.AddonToolSmart)
            {
                RefreshSheetProdSum();
            }

            // m_AllDataTable is captured from the first result only and kept across later
            // searches. Remembered quantities are read back from it.
            if (m_parms.IsRememberProd && m_SelectedItems != null)
            {
                if (m_AllDataTable == null)
                {
                    m_AllDataTable = m_helper.m_dtTable;
                }

                // Turns a stored "in (12,34)" string into codes by stripping "in (" and ")" and
                // splitting on commas. Codes missing from the current result are skipped, and
                // codes already in m_SelectedItems are not added twice. The string is then
                // cleared, so this runs once.
                if (m_parms.ResultMutiCode != null && m_parms.ResultMutiCode != string.Empty)
                {
                    //다중선택에 들어갈 때 과거 선택한거 addrow

                    foreach (string code in m_parms.ResultMutiCode.Replace("in (", "").Replace(")", "").Split(','))
                    {
                        int _value = GMod.ConvertToInt(code);

                        DataRow[] rows = m_helper.m_dtTable.Select("code = " + _value);
                        if (rows.Length > 0)
                        {
                            int nRowIndex = m_helper.m_dtTable.Rows.IndexOf(rows[0]);
                            DataRowView drv = this.dataGrid1.GetRow(this.dataGrid1.GetRowHandleByListIndex(nRowIndex)) as DataRowView;

                            if (!m_SelectedItems.ContainsKey(_value) && drv != null)
                                m_SelectedItems.Add(_value, drv);
                        }
                    }

                    m_parms.ResultMutiCode = string.Empty;
                }

                if (m_SelectedItems.Count > 0)
                {
                    // Iterates a snapshot of the keys. For each remembered product, qty is copied
                    // from m_AllDataTable into the stored row view and then into the matching new
                    // row. The row is also reselected, so quantities and selection survive a new
                    // search.
                    foreach (int code in m_SelectedItems.Keys.ToList())
                    {
                        DataRowView drv;

                        if (m_SelectedItems.TryGetValue(code, out drv))
                        {
                            DataRow[] rows = m_helper.m_dtTable.Select("code = " + code);

                            if (m_AllDataTable != null)
                            {
                                DataRow[] rows_all = m_AllDataTable.Select("code=" + code);

                                if (rows_all.Length > 0 && rows_all[0]["qty"] != drv["qty"])
                                {
                                    drv["qty"] = rows_all[0]["qty"];
                                }
                            }

                            if (rows.Length > 0)
                            {
                                int nRowIndex = m_helper.m_dtTable.Rows.IndexOf(rows[0]);

                                rows[0]["qty"] = drv["qty"];
                                this.dataGrid1.SelectItem(this.dataGrid1.GetRowHandleByListIndex(nRowIndex));
                            }
                        }
                    }
                }

                // Str05870 is formatted with the current number of remembered items.
                this.lblSelectedCount.Content = string.Format(Properties.Resources.Str05870, m_SelectedItems.Count);
            }

            // Set only after every step above has finished without an exception.
            Search_type = true;
        }

        /// <summary>
        /// Clears the summary grid first, so every early return leaves it empty. The summary is
        /// built only when find text is present and the ToolSmart addon is on. It holds the
        /// distinct product names of the current result, plus a header row from Str05875 inserted
        /// at position 0 of the table. With no result rows, the grid is bound to null.
        /// </summary>
        void RefreshSheetProdSum()
        {
            this.dataGridSum.ItemsSource = null;

            if (txtFind.Text == string.Empty)
            {
                return;
            }

            if (!GVar.ConfigDB.AddonToolSmart)
            {
                return;
            }

            m_dtTable_sum = null;

            if (m_helper.m_dtTable != null && m_helper.m_dtTable.Rows.Count > 0)
            {
                m_dtTable_sum = m_helper.m_dtTable.DefaultView.ToTable(true, "name");
                m_dtTable_sum.DefaultView.Sort = "name";

                if (m_dtTable_sum.Rows.Count > 0)
                {
                    DataRow row = m_dtTable_sum.NewRow();
                    row["name"] = Properties.Resources.Str05875;

                    m_dtTable_sum.Rows.InsertAt(row, 0);
                }
            }

            this.dataGridSum.ItemsSource = m_dtTable_sum;
        }

        /// <summary>
        /// Marks rows of m_helper.m_dtTable with the customer's most recent deal per product from
        /// the buy tables in BUY mode, or the sale tables otherwise. It fills lastdate, lastqnt and
        /// lastyn, then focuses the first marked product. When _IsAllowProdAddNew is false, the
        /// txtFind text narrows the history through m_FindSetupWindow.
        /// </summary>
        void MarkPreProduct(bool _IsAllowProdAddNew = false)
        {
            string Query = string.Empty;
            string buybuy = string.Empty;
            string buydetail = string.Empty;
            string sCompareDate = string.Empty;
            string sLastDate = string.Empty;
            string Condition = string.Empty;
            string marks = string.Empty;
            double qnt = 0;
            long work_row = 0;
            DateTime InputDate;
            DataTable dt = null;

            if (m_parms.BizMode == BizMode.BUY)
            {
                buybuy = "buy_m"; buydetail = "buy_d";
            }
            else
            {
                buybuy = "sale_m"; buydetail = "sale_d";
            }

            // The inner query finds, per product, the customer's latest deal date and highest
            // midx. The outer query sums the detail qty of that midx for the product and takes its
            // highest seq.
            Query = " SELECT m.pcode, m.dealdate, m.midx, SUM(b.qty) AS qty, max(b.seq) as seq  ";
            Query += " FROM ( ";
            Query += " SELECT b.pcode, MAX(m.dealdate) AS dealdate, MAX(m.midx) AS midx, m.ccode ";
            Query = Query + " FROM  " + buybuy + " AS m ";
            Query = Query + " INNER JOIN " + buydetail + " AS b ON m.midx = b.midx ";
            Query += " INNER JOIN product_m AS a on b.pcode = a.code ";
            Query += " INNER JOIN customers AS d ON d.code = m.ccode ";
            Query += " WHERE m.ccode = " + m_parms.Ccode;
            Query += " AND b.pcode <> 1 ";

            // int.Parse throws on non-numeric config values. Both keys default to "0", which adds
            // no date limit.
            m_SearchLimitIndex = int.Parse(GVar.ConfigPC.GetValue("거래처직전거래상품조회기간", "0"));
            m_SearchLimitIndex_new = int.Parse(GVar.ConfigPC.GetValue("거래처직전거래상품조회기간2", "0"));

            // A first setting of -1 or higher uses the first table: 0 means no limit, 1 six
            // months, 2 one year, 3 two years. Any other positive value gives a range of today
            // only. A negative first setting falls through to the second setting: 1 is 15 days, 2
            // one month, 3 six months, 4 one year, 5 two years. Example: index 2 on the first key
            // filters from a year before today through today.
            if (m_SearchLimitIndex > -1)
            {
                if (m_SearchLimitIndex != 0)
                {
                    DateTime dtNow = DateTime.Now;
                    DateTime dtLast = DateTime.Now;

                    switch (m_SearchLimitIndex)
                    {
                        case 1: dtLast = dtNow.AddMonths(-6); break;
                        case 2: dtLast = dtNow.AddYears(-1); break;
                        case 3: dtLast = dtNow.AddYears(-2); break;
                    }

                    Query += string.Format(" AND m.dealdate BETWEEN '{0}' AND '{1}'", dtLast.ToString("yyyy-MM-dd"), dtNow.ToString("yyyy-MM-dd"));
                }
            }
            else if (m_SearchLimitIndex_new != 0)
            {
                DateTime dtNow = DateTime.Now;
                DateTime dtLast = DateTime.Now;

                switch (m_SearchLimitIndex_new)
                {
                    case 1: dtLast = dtNow.AddDays(-15); break;
                    case 2: dtLast = dtNow.AddMonths(-1); break;
                    case 3: dtLast = dtNow.AddMonths(-6); break;
                    case 4: dtLast = dtNow.AddYears(-1); break;
                    case 5: dtLast = dtNow.AddYears(-2); break;
                }

                Query += string.Format(" AND m.dealdate BETWEEN '{0}' AND '{1}'", dtLast.ToString("yyyy-MM-dd"), dtNow.ToString("yyyy-MM-dd"));
            }

            // The find text filter goes into both the inner and the outer query, only when at
            // least one search field is set up in m_FindSetupWindow.
            if (!_IsAllowProdAddNew)
            {
                if (txtFind.Text != string.Empty)
                {
                    if (m_FindSetupWindow.SelCount() > 0)
                    {
                        Query = Query + " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text) + ")";
                    }
                }
            }

            Query += " GROUP BY b.pcode) AS m ";
            Query = Query + " INNER JOIN " + buydetail + " AS b ON m.midx = b.midx AND m.pcode = b.pcode ";
            Query += " INNER JOIN product_m AS a on b.pcode = a.code ";
            Query += " INNER JOIN customers AS d ON d.code = m.ccode ";

            Query += " WHERE a.code <> 1 ";

            if (!_IsAllowProdAddNew)
            {
                if (txtFind.Text != string.Empty)
                {
                    if (m_FindSetupWindow.SelCount() > 0)
                    {
                        Query = Query + " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text) + ")";
                    }
                }
            }

            Query += " GROUP BY m.pcode, m.dealdate, m.midx ";
            // Sorts by dealdate, then midx, then seq, all descending, so the loop meets the newest
            // deal first.
            Query += " ORDER BY 2 DESC, 3 DESC, 5 DESC ";

            dt = GVar.Db.GetDataTable(Query, false);

            if (dt == null) return;
            if (dt.Rows.Count == 0) return;

            marks = "";
            work_row = 0;

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];

                // Casting fails if dealdate is null. double.Parse fails if qty is null.
                InputDate = (DateTime)row["dealdate"];
                sLastDate = InputDate.ToString("yyyy-MM-dd");
                qnt = double.Parse(row["qty"].ToString());

                Condition = string.Empty;
                Condition = "code = " + row["pcode"].ToString();

                DataRow[] rows = m_helper.m_dtTable.Select(Condition, "code");

                // work_row counts every matched product, including returns. Only a non-negative
                // first match gets "1" and becomes the focus target. Example with m_bAgoProduct:
                // matched quantities 5, 3 and -2 get "1", "2" and "3". If the first match is -2,
                // no row gets "1".
                if (rows.Length > 0)
                {
                    work_row++;

                    rows[0]["lastdate"] = sLastDate;
                    rows[0]["lastqnt"] = qnt;

                    if (qnt < 0)
                    {
                        if (m_bAgoProduct)
                        {
                            rows[0]["lastyn"] = "3";
                        }
                    }
                    else
                    {
                        if (work_row == 1)
                        {
                            rows[0]["lastyn"] = "1";
                            marks = rows[0]["code"].ToString();
                        }
                        else
                        {
                            if (m_bAgoProduct)
                            {
                                rows[0]["lastyn"] = "2";
                            }
                        }
                    }
                }
            }

            // Commits the edits, so the marking flags do not show as pending row changes.
            m_helper.m_dtTable.AcceptChanges();

            // Finds the row's position in the table and maps that list index to a grid row handle
            // before moving focus.
            if (marks != "")
            {
                for (int i = 0; i < m_helper.m_dtTable.Rows.Count; i++)
                {
                    if (m_helper.m_dtTable.Rows[i]["code"].ToString() == marks)
                    {
                        dataview.MoveFocusedRow(dataGrid1.GetRowHandleByListIndex(i));
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Filters only when past-deal marking, m_bAgoProduct, a customer and the chkTradeOnly form
        /// setting are all on. Rows whose lastyn parses to 0 are hidden and the rest are shown.
        /// Handled replaces the grid's own decision for the row. When the setting is off, the event
        /// is left unhandled.
        /// </summary>
        private void dataGrid1_CustomRowFilter(object sender, DevExpress.Xpf.Grid.RowFilterEventArgs e)
        {
            if (m_bPreProduct == false) return;
            if (m_bAgoProduct == false) return;
            if (m_parms.Ccode == 0) return;

            if (m_cfgForm.GetValue("chkTradeOnly", false.ToString()) == true.ToString() && m_parms.Ccode != 0)
            {
                if (double.Parse(((DataTable)dataGrid1.ItemsSource).Rows[e.ListSourceRowIndex]["lastyn"].ToString()) == 0)
                {
                    e.Visible = false;
                    e.Handled = true;
                }
                else
                {
                    e.Visible = true;
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Refreshes one product row by code after a save. It uses GetSqlSelect without the
        /// stock-hide flag and always recalculates box quantities for that code, even when stock is
        /// hidden. BL stock is reloaded for the whole sheet under the same conditions as
        /// RefreshSheet.
        /// </summary>
        void RefreshSheetRow(string _code, SaveMode _savemode)
        {
            m_helper.RefreshSheetRowCommon(ModProdFind_Quick.GetSqlSelect(m_parms, m_iOcode), _code, _savemode, string.Empty, true, m_bStoreHouses, m_bMutilPrice, (int)m_parms.BizMode);
            CalculateStockQtyToBox(_code);

            if (GVar.ConfigDB.AddonZalletra563Yn)
            {
                CalculateStockQtyStSum(_code);
            }

            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                if (col_blqty.Visible && (bool)chkViewBL.IsChecked == false)
                {
                    RefreshSheetBLStock_Jalvinix();
                }
            }

            // Passes true, so after a single-row refresh the past-deal history is read without the
            // find text filter.
            if (m_bPreProduct && m_parms.Ccode != 0)
            {
                MarkPreProduct(true);
            }
        }
    }
}

/*
 * Loads the product list for the management grid and fills in the derived columns for each product
 * row. Select_Base builds one SQL statement from the screen's filter controls and form settings,
 * loads it into m_dtTable and binds that table to dataGrid1. It then calls
 * Add_StockCurrentCategory, which adds stock quantities, box splits and category names to the
 * loaded rows. Select_Base also fills each row's buyrate and stores the loaded product codes,
 * joined by commas, in prod. Add_StockCurrentCategory reads m_dtTable, so it only works after
 * Select_Base has loaded a table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    public partial class ProductManageUC : MdiChildCommon
    {
        /// <summary>
        /// Reloads m_dtTable from the database and rebinds the grid; a nonzero _code limits the
        /// result to that one product. Every filter is added as a fragment that starts with " AND",
        /// and the WHERE clause is built from these fragments at the end.
        /// </summary>
        private void Select_Base(int _code = 0)
        {
            // The base SELECT comes from GetSqlSelect; the aliases a, b, c, lp and pt used below
            // must exist in that statement.
            string sql = GetSqlSelect();
            string sqlFilter = string.Empty;

            // On these combo boxes, index 0 means "no filter", so only a later index adds a
            // condition.
            if (this.cmbOfficeCategory.SelectedIndex > 0)
            {
                sqlFilter += string.Format(" AND b.ocode = {0}", this.cmbOfficeCategory.SelectedValue);
            }

            if (this.cmbHideData.SelectedIndex > 0)
            {
                // The index is shifted by one to give the flag value: index 1 filters hidden = 0
                // and index 2 filters hidden = 1. The same mapping applies to eord_hidden below.
                sqlFilter += string.Format(" AND a.hidden = {0}", this.cmbHideData.SelectedIndex - 1);
            }

            if (this.cmbEOrdHidden.SelectedIndex > 0)
            {
                sqlFilter += string.Format(" AND a.eord_hidden = {0}", this.cmbEOrdHidden.SelectedIndex - 1);
            }

            if (this.m_bOfficeProdView)
            {
                sqlFilter += " AND b.hidden = 0";
            }

             
            #region 구좌용 필터
            if (this.fbCustomersBuy.ResultMutiCode == "" || this.fbCustomersBuy.ResultMutiCode == null) //단일코드가 null이고 다중코드가 null일경우
            {
                if (this.fbCustomersBuy.Code != "" && this.fbCustomersBuy.Code != null) //단일코드에 값이있을경우
                {
                    sqlFilter += string.Format(" AND b.cust_buy_code_d = {0}", this.fbCustomersBuy.Code); //단일코드의 코드값만 출력함. 
                }
            }
            else
            {
                // ResultMutiCode is placed right after the column name with nothing between them,
                // so it must carry its own comparison operator and values.
                sqlFilter += string.Format(" AND b.cust_buy_code_d {0}", this.fbCustomersBuy.ResultMutiCode); //다중코드의 값들을 출력함.
            }
            #endregion
            
            // The free-text search is used only when text is entered and at least one search
            // column is chosen in m_FindSetupWindow, which writes the condition itself.
            if (txtFind.Text != string.Empty && this.m_FindSetupWindow.SelCount() > 0)
            {
                // 검색창 필터
                sqlFilter += " AND (" + this.m_FindSetupWindow.GetSQL(this.txtFind.Text, this.m_isIgnoreSpace,
                    GVar.ConfigDB.OptSearchSpaceCut) + ")";
            }

            // The selected tree level decides how much of c.code2 must match: levels 0 and 1 match
            // a prefix, and level 2 matches the whole code.
            var treedata = trvProt.SelectedItem as J3Main.BaseClasses.TreeDataObject;

            if (treedata != null)
            {
                var lv = treedata.lv;
                var self_code = treedata.self_code;

                if (lv == 0)
                {
                    if (self_code != string.Empty)
                    {
                        // Level 0 matches the first three characters. For example, self_code
                        // "001002003" gives LIKE '001%'. Substring needs self_code to be at least
                        // three characters long, and six for level 1.
                        sqlFilter += " AND c.code2 like  '" + self_code.Substring(0, 3) + "%' ";
                    }
                }
                else if (lv == 1)
                {
                    sqlFilter += " AND c.code2 like  '" + self_code.Substring(0, 6) + "%' ";
                }
                else if (lv == 2)
                {
                    // A level-2 node matches c.code2 exactly, with no wildcard.
                    sqlFilter += " AND c.code2 = '" + self_code + "' ";
                }
            }
            if (this.cmbProdCateGroup1.SelectedIndex > 0)
            {
                sqlFilter += string.Format(" AND a.prod_cate_code2 = {0}", this.cmbProdCateGroup1.SelectedValue);
            }

            if (this.cmbProdCateGroup2.SelectedIndex > 0)
            {
                sqlFilter += string.Format(" AND a.prod_cate_code3 = {0}", this.cmbProdCateGroup2.SelectedValue);
            }

            

            if (this.txtPname.Text != string.Empty)
            {
                if (GVar.ConfigDB.OptSearchSpaceCut)
                {
                    // With space cutting on, every space-separated word must appear somewhere in
                    // the name. For example, "red cup" gives (a.name LIKE '%red%' AND a.name LIKE
                    // '%cup%'). Two spaces in a row produce an empty word, and its LIKE '%%'
                    // matches any name.
                    List<string> searchList = this.txtPname.Text.Split(' ').ToList();

                    if (searchList.Count > 0)
                    {
                        sqlFilter += " AND (";

                        for (int i = 0; i < searchList.Count; i++)
                        {
                            sqlFilter += string.Format(" a.name LIKE '%{0}%'", GVar.Db.AddSlashes(searchList[i]));

                            if (i < searchList.Count - 1)
                            {
                                sqlFilter += " AND";
                            }
                        }

                        sqlFilter += ")";
                    }
                    else
                    {
                        sqlFilter += " AND a.name LIKE '%" + GVar.Db.AddSlashes(this.txtPname.Text) + "%'";
                    }
                }
                else
                {
                    sqlFilter += " AND a.name LIKE '%" + GVar.Db.AddSlashes(this.txtPname.Text) + "%'";
                }
            }

            if (this.txtPnorm.Text != string.Empty)
            {
                sqlFilter += " AND a.norm LIKE '%" + GVar.Db.AddSlashes(this.txtPnorm.Text) + "%'";
            }

            if (this.txtRemarks.Text != string.Empty)
            {
                sqlFilter += " AND a.remarks LIKE '%" + GVar.Db.AddSlashes(this.txtRemarks.Text) + "%'";
            }

            // The form setting chooses the column that the load-place text is matched against:
            // lp.loadplace when the setting is true, otherwise b.loadplace. Empty text adds no
            // condition in either case.
            if (bool.Parse(this.m_cfgForm.GetValue("상품관리_모든창고적재위치조회", false.ToString())) &&
                this.txtLoadplace.Text != string.Empty)
            {
                sqlFilter += " AND lp.loadplace LIKE '%" + GVar.Db.AddSlashes(this.txtLoadplace.Text) + "%'";
            }
            else if (this.txtLoadplace.Text != string.Empty)
            {
                sqlFilter += " AND b.loadplace LIKE '%" + GVar.Db.AddSlashes(this.txtLoadplace.Text) + "%'";
            }

            if (this.cmbMaker.SelectedIndex > 0)
            {
                sqlFilter += string.Format(" AND a.maker_code = {0}", this.cmbMaker.SelectedValue);
            }

            if (GVar.ConfigDB.AddonMelsavia && this.cmbPackageType.SelectedIndex > 0)
            {
                sqlFilter += string.Format(" AND a.package_code = {0}", this.cmbPackageType.SelectedValue);
            }

            // This condition is always added, so sqlFilter is never empty by the time the WHERE
            // clause is built, and product code 1 is never listed.
            sqlFilter += " AND a.code <> 1";

            if (GVar.ConfigDB.AddonShopManage && this.m_cfgForm.GetValue("chkShoppingOpen", false.ToString()) == true.ToString())
            {
                sqlFilter += " AND a.shop_hidden <> 1";
            }

            // 세트상품관리
            if (GVar.ConfigDB.AddonProductSet)
            {
                // cmbSetHide is read from the saved form settings. "1" keeps only rows with set_yn
                // = 1, "2" drops them, and any other value adds no filter.
                if (this.m_cfgForm.GetValue("cmbSetHide", "0") == "1")
                {
                    sqlFilter += " AND a.set_yn = 1";
                }
                else if (this.m_cfgForm.GetValue("cmbSetHide", "0") == "2")
                {
                    sqlFilter += " AND a.set_yn <> 1";
                }
            }

            // cmbBoxHide works on set_yn = 2 in the same way. Values "3" and "4" also split those
            // rows by boru_x_box_yn. This filter stacks with the set filter above.
            if (GVar.ConfigDB.AddonBoxManage2)
            {
                if (this.m_cfgForm.GetValue("cmbBoxHide", "0") == "1")
                {
                    sqlFilter += " AND a.set_yn = 2";
                }
                else if (this.m_cfgForm.GetValue("cmbBoxHide", "0") == "2")
                {
                    sqlFilter += " AND a.set_yn <> 2";
                }
                else if (this.m_cfgForm.GetValue("cmbBoxHide", "0") == "3")
                {
                    sqlFilter += " AND a.set_yn = 2 AND a.boru_x_box_yn = 1";
                }
                else if (this.m_cfgForm.GetValue("cmbBoxHide", "0") == "4")
                {
                    sqlFilter += " AND a.set_yn = 2 AND a.boru_x_box_yn = 0";
                }
            }

            if (this.chkViewRenlevik.IsChecked == true)
            {
                sqlFilter += " AND a.udi_di <> ''";
            }

            // A negative prod_type value in the combo box means all types, so only values of 0 or
            // more add a filter.
            if (GVar.ConfigDB.AddonJejoPro && this.cmbProdType.SelectedValue != null &&
                GMod.ConvertToInt(this.cmbProdType.SelectedValue) >= 0)
            {
                sqlFilter += string.Format(" AND a.prod_type = {0}", this.cmbProdType.SelectedValue);
            }

            if (_code != 0)
            {
                sqlFilter += string.Format(" AND a.code = {0}", _code);
            }

            if (sqlFilter != string.Empty)
            {
                // Substring(4) removes the leading " AND" of the first fragment. For example, "
                // AND a.code <> 1" becomes " WHERE a.code <> 1".
                sql += " WHERE" + sqlFilter.Substring(4);
            }

            sql += " ORDER BY";

            // When this sort is on, rows are sorted first by pt.sort, and pt.sort = 0 is treated
            // as 9999 so those rows sort last. The trailing comma expects one of the sort lists
            // below to follow.
            if (GVar.ConfigDB.AddonJejoPro && bool.Parse(this.m_cfgForm.GetValue("상품관리_제조_상품구분우선정렬", false.ToString())))
            {
                sql += " CASE WHEN pt.sort = 0 THEN 9999 ELSE pt.sort END,";
            }

            // cmbOrderBY indexes 0 to 4 choose the sort columns. Index 3 sorts by b.data_updated,
            // newest first.
            if (this.cmbOrderBY.SelectedIndex == 0)
            {
                sql += " a.code1, a.name, a.norm";
            }
            else if (this.cmbOrderBY.SelectedIndex == 1)
            {
                sql += " a.name, a.norm, a.code1";
            }
            else if (this.cmbOrderBY.SelectedIndex == 2)
            {
                sql += " a.code2, a.name, a.norm";
            }
            else if (this.cmbOrderBY.SelectedIndex == 3)
            {
                sql += " b.data_updated DESC, a.code1, a.name, a.norm ";
            }
            else if (this.cmbOrderBY.SelectedIndex == 4)
            {
                sql += " a.norm, a.code, a.name ";
            }            

            // MakeSqlLimit rewrites the finished statement so the row count is capped at the
            // number entered in searchLimitBox.
            if (this.searchLimitBox.IsChecked)
            {
                sql = GVar.Db.MakeSqlLimit(sql, this.searchLimitBox.GetIntValue());
            }
            // The previous table is disposed before it is replaced, because the grid is rebound to
            // the new table below.
            if (m_dtTable != null)
            {
                m_dtTable.Dispose();
            }

            m_dtTable = GVar.Db.GetDataTable(sql);

            // The primary key on code is set before the stock and category columns are filled in.
            GVar.Db.CreateTablePrimaryKey(this.m_dtTable, "code");

            // The empty code makes Add_StockCurrentCategory fill every loaded row instead of a
            // single row.
            this.Add_StockCurrentCategory("");

            if (GVar.ConfigDB.AddonChltmdans)
            {
                this.GetChltmdansColumns();
            }
            // The try/finally makes sure EndDataUpdate runs even if binding the new table throws.
            dataGrid1.BeginDataUpdate();

            try
            {
                dataGrid1.ItemsSource = this.m_dtTable;

            }
            finally
            {
                dataGrid1.EndDataUpdate();
            }
            this.RefreshDataCount();
            // When a text search finds nothing, the method returns here. bArrayUse, prod and
            // m_bFirstSRefhresh then keep the values from the previous load.
            if (m_dtTable.Rows.Count == 0 && txtFind.Text != string.Empty)
            {
                return;
            }
            var rowLength = m_dtTable.Rows.Count;
            this.bArrayUse = false;
            this.prod = string.Empty;
            // A row with a null code, buyprice or saleprice makes Field<T> throw here. The ToList
            // keeps the same order as m_dtTable.Rows, which the buyrate loop below depends on.
            var datas = this.m_dtTable.AsEnumerable().Select(row => new ProdData_Temp
            {
                Code = row.Field<int>("code"),
                BuyPrice = row.Field<double>("buyprice"),
                SalePrice = row.Field<double>("saleprice"),
            }).ToList();
            List<string> prodParts =new List<string>();
            // PLINQ runs PricePct_Basic_Parallel on the items in parallel. The lock is needed
            // because List<string> is not safe for concurrent Add. As a result, the order of codes
            // in prodParts can change from one run to the next.
            datas.AsParallel().ForAll(data =>
            {
                this.PricePct_Basic_Parallel(data);
                lock (prodParts)
                {
                    prodParts.Add(data.Code.ToString() + ",");
                }
            });

            // Each part already ends with a comma. For example, codes 5 and 7 give "5,7," or
            // "7,5,", and the trailing comma is removed further down.
            prod = string.Join("", prodParts);

            // BuyRate is copied back by index, which only lines up because datas was built from
            // the rows in order and ForAll does not reorder the list.
            for (int i = 0; i < rowLength; i++)
            {
                var dat2 = datas[i];
                this.m_dtTable.Rows[i]["buyrate"] = dat2.BuyRate;
            }

            // prod is empty only when no rows were loaded; otherwise the last character is the
            // trailing comma.
            if (prod != string.Empty)
            {
                prod = prod.Substring(0, prod.Length - 1);
            }

            this.m_bFirstSRefhresh = true;
        }

        /// <summary>
        /// With an empty _code, fills jqty, the box, bowl and piece split, keepqty, the category
        /// names and the stock-check columns for every row of m_dtTable. With a code, it fills only
        /// jqty and the category names of tmpRow, so tmpRow must not be null in that case.
        /// </summary>
        private void Add_StockCurrentCategory(string _code = "", DataRow tmpRow = null)
        {
            // An empty table with no single row to fill leaves nothing to do, so the method skips
            // all of the queries below.
            if (tmpRow == null && this.m_dtTable.Rows.Count == 0)
                return;

            string scode = string.Empty;
            string query = string.Empty;

            DataTable dtStock = new DataTable();
            DataTable dtProductCategory = new DataTable();
            DataTable dtBoxPack = null;

            // 현재고 및 적정재고 구하기
            if (chkViewStock.IsChecked == true)
            {
                string selectQuery = string.Empty;

                if (_code != string.Empty)
                {

                    selectQuery = "  AND s.pcode = " + _code;
                }

                // In this mode, current stock is combined with every stock movement dated after
                // today, grouped per product. Each branch of the UNION ALL fills only one of
                // in_qty, out_qty or cur_qty, and the rest are zero.
                if (GVar.ConfigDB.AddonSoltelio)
                {
                    query = "SELECT b.pcode, MAX(b.scode), ROUND(SUM(b.in_qty),6) AS in_qty, ROUND(SUM(b.out_qty),6) AS out_qty, ROUND(SUM(b.cur_qty), 6) AS cur_qty";
                    query += " FROM (";
                    
                    // 현재고
                    query += " SELECT s.pcode, s.scode, 0.0 AS in_qty, 0.0 AS out_qty, s.qty AS cur_qty";
                    query += " FROM stock_current AS s";

                    if (_code != string.Empty)
                    {
                        query += " WHERE s.pcode = " + _code;
                    }

                    // 입고
                    query += " UNION ALL";
                    query += " SELECT s.pcode, s.scode, SUM(s.qty) AS in_qty, 0.0 AS out_qty, 0.0 AS cur_qty";
                    query += " FROM buy_m AS m";
                    query += " INNER JOIN buy_d AS s ON (m.midx = s.midx)";
                    query += " INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0)";
                    // The date is compared as the culture's short-date text, so only movements
                    // with dealdate strictly after that text are counted.
                    query += " WHERE m.dealdate > '" + DateTime.Now.ToShortDateString();
                    query += "' AND m.ocode = " + GVar.LoginUser.OfficeCode;
                    query += selectQuery;
                    query += " GROUP BY s.pcode, s.scode ";

                    // 입고세트
                    query += " UNION ALL";
                    query += " SELECT ds.pcode, s.scode, SUM(ds.qty) AS in_qty, 0.0 AS out_qty, 0.0 AS cur_qty";
                    query += " FROM ((((buy_m AS m";
                    query += " INNER JOIN buy_d AS s ON (m.midx = s.midx))";
                    query += " INNER JOIN buy_d_set AS ds ON (s.midx = ds.midx AND s.seq = ds.seq))";
                    query += " INNER JOIN product_m AS p ON (s.pcode = p.code))";
                    query += " INNER JOIN customers AS c ON (m.ccode = c.code))";
                    query += " WHERE m.dealdate > '" + DateTime.Now.ToShortDateString();
                    query += "' AND m.ocode = " + GVar.LoginUser.OfficeCode;
                    if (_code != string.Empty)
                    {
                        query += " AND ds.pcode = " + _code;
                    }
                    query += " GROUP BY ds.pcode, s.scode";
                    
                    // 내이동입고
                    query += " UNION ALL";
                    query += " SELECT s.pcode, s.scode_i AS scode, SUM(s.qty) AS in_qty, 0.0 AS out_qty, 0.0 AS cur_qty";
                    query += " FROM stock_move AS s";
                    query += " INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0)";
                    query += " WHERE s.dealdate > '" + DateTime.Now.ToShortDateString();
                    query += "' AND s.ocode_i = " + GVar.LoginUser.OfficeCode;
                    query += selectQuery;
                    query += " GROUP BY s.pcode, s.scode_i ";

                    // 내재고보정입고
                    query += " UNION ALL";
                    query += " SELECT s.pcode, s.scode, SUM(s.qty) AS in_qty, 0.0 AS out_qty, 0.0 AS cur_qty";
                    query += " FROM stock_edit AS s";
                    query += " INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0)";
                    query += " WHERE s.dealdate > '" + DateTime.Now.ToShortDateString();
                    query += "' AND s.qty > 0 AND s.ocode = " + GVar.LoginUser.OfficeCode;
                    query += selectQuery;
                    query += " GROUP BY s.pcode, s.scode";

                    // 출고
                    query += " UNION ALL";
                    query += " SELECT s.pcode, s.scode, 0.0 AS in_qty, SUM(s.qty) AS out_qty, 0.0 AS cur_qty";
                    query += " FROM sale_m AS m";
                    query += " INNER JOIN sale_d AS s ON (m.midx = s.midx)";
                    query += " INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0)";
                    query += " WHERE m.dealdate > '" + DateTime.Now.ToShortDateString();
                    query += "' AND m.ocode = " + GVar.LoginUser.OfficeCode;
                    query += " AND s.slip_type <> 11";
                    query += selectQuery;
                    query += " GROUP BY s.pcode, s.scode";

                    // 내이동출고
                    query += " UNION ALL";
                    query += " SELECT s.pcode, s.scode_o AS scode, 0.0 AS in_qty, SUM(s.qty) AS out_qty, 0.0 AS cur_qty";
                    query += " FROM stock_move AS s";
                    query += " INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0)";
                    query += " WHERE s.dealdate > '" + DateTime.Now.ToShortDateString();
                    query += "' AND s.ocode_o = " + GVar.LoginUser.OfficeCode;
                    query += selectQuery;
                    query += " GROUP BY s.pcode, s.scode_o";

                    // 내재고보정출고
                    query += " UNION ALL";
                    // Stock edits with a negative qty are multiplied by -1, so they count as
                    // positive outflow. For example, qty -5 gives out_qty 5.
                    query += " SELECT s.pcode, s.scode, 0.0 AS in_qty, SUM(s.qty)*-1 AS out_qty, 0.0 AS cur_qty";
                    query += " FROM stock_edit AS s";
                    query += " INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0)";
                    query += " WHERE s.dealdate > '" + DateTime.Now.ToShortDateString();
                    query += "' AND s.qty < 0 AND s.ocode = " + GVar.LoginUser.OfficeCode;
                    query += selectQuery;
                    query += " GROUP BY s.pcode, s.scode";

                    //세트상품 반영
                    query += " UNION ALL";
                    // Sold set products are broken down by sale_d_set, so the outflow is counted
                    // against each component pcode.
                    query += " SELECT t.pcode, d.scode AS scode, 0.0 AS in_qty, SUM(t.qty) AS out_qty, 0.0 AS cur_qty";
                    query += " FROM (((sale_m AS m";
                    query += " INNER JOIN sale_d AS d ON (m.midx = d.midx))";
                    query += " INNER JOIN sale_d_set AS t ON (d.midx = t.midx AND d.seq = t.seq))";
                    query += " INNER JOIN product_m AS p ON (d.pcode = p.code))";
                    query += " WHERE m.dealdate > '" + DateTime.Now.ToShortDateString();
                    query += "' AND m.ocode = " + GVar.LoginUser.OfficeCode;
                    if (_code != string.Empty)
                    {
                        query += " AND t.pcode = " + _code;
                    }
                    query += " GROUP BY t.pcode, d.scode";
                    query += ") AS b";
                    query += " GROUP BY b.pcode";
                    var sumdata = GVar.Db.GetDataTable(query);
                    if (sumdata != null)
                    {
                        foreach (DataRow r in this.m_dtTable.Rows)
                        {
                            // jqty = cur_qty + out_qty - in_qty. For example, current 100, later
                            // outflow 10 and later inflow 30 give 80. This updates every row of
                            // m_dtTable whatever _code is, and the per-row loop below skips stock
                            // in this mode.
                            var afterRow = sumdata.Select("pcode = " + r["pcode"].ToString());
                            if (afterRow.Length > 0)
                                r["jqty"] = GMod.ConvertToDouble(afterRow[0]["cur_qty"].ToString())
                                    + GMod.ConvertToDouble(afterRow[0]["out_qty"].ToString())
                                    - GMod.ConvertToDouble(afterRow[0]["in_qty"].ToString());
                        }
                    }
                }
                else
                {
                    // The 기본창고기준 setting picks the storehouse. "0" uses the office's lowest scode,
                    // "1" uses the logged-in employee's scode, and "2" uses no single storehouse,
                    // so quantities are summed over all of them.
                    if (this.m_cfgForm.GetValue("기본창고기준", "0") == "0")
                    {
                        query = "select ifnull(min(scode),'') as scode from office_x_storehouse where ocode = " + GVar.LoginUser.OfficeCode;

                    }
                    else if (this.m_cfgForm.GetValue("기본창고기준", "0") == "1")
                    {
                        query = "select scode from employees where code = " + GVar.LoginUser.UserCode;
                    }

                    // In mode "2" no scalar query runs, so scode stays empty.
                    if (this.m_cfgForm.GetValue("기본창고기준", "0") != "2")
                        scode = GVar.Db.ExecuteScalar(query);

                    // With stock sharing on, the query sums one storehouse, or all storehouses in
                    // mode "2", and has no ocode condition, so stock from every office is
                    // included.
                    if (GVar.ConfigDB.OptUseStockShare)
                    {
                        // 창고적재위치기준 보유재고 가져옴
                        query = "SELECT a.pcode, SUM(qty) AS qty";
                        query += " FROM stock_current AS a";
                        query += " WHERE";
                        if (this.m_cfgForm.GetValue("기본창고기준", "0") == "2")
                        {
                            query += " 1=1 ";
                        }
                        else
                        {
                            query += " a.scode = " + scode;
                        }
                        if (_code != string.Empty)
                        {
                            query +=
                                " AND pcode = " + _code;
                        }
                        query += " GROUP BY a.pcode";
                    }
                    else if (GVar.ConfigDB.AddonWms)
                    {
                        // 창고적재위치기준 보유재고 가져옴
                        query = "SELECT a.pcode, SUM(qty) AS qty";
                        query += " FROM stock_current AS a";
                        query += " WHERE";
                        if (this.m_cfgForm.GetValue("기본창고기준", "0") == "2")
                        {
                            query += " 1=1 ";
                        }
                        else
                        {
                            query += " a.scode = " + scode;
                        }
                        // The AddonWms query is the same as the shared one except that it is
                        // limited to the logged-in office.
                        query += " AND a.ocode = " + GVar.LoginUser.OfficeCode;
                        if (_code != string.Empty)
                        {
                            query +=
                                " AND pcode = " + _code;
                        }
                        query += " GROUP BY a.pcode";
                    }
                    else if (this.m_cfgForm.GetValue("기본창고기준", "0") != "2")
                    {
                        // Without sharing or WMS, the query reads one row per product for the
                        // chosen storehouse of this office, and qty is not summed.
                        query =
                            "SELECT pcode, qty FROM stock_current WHERE ocode = " + GVar.LoginUser.OfficeCode + " AND scode = " + scode;
                        if (_code != string.Empty)
                        {
                            query +=
                                " AND pcode = " + _code;
                        }
                    }
                    else
                    {
                        // In mode "2", the quantities of each product are summed over all
                        // storehouses of this office.
                        query =
                            "SELECT pcode, SUM(qty) AS qty FROM stock_current WHERE ocode = " + GVar.LoginUser.OfficeCode;
                        if (_code != string.Empty)
                        {
                            query +=
                                " AND pcode = " + _code;
                        }
                        query += " GROUP BY pcode ";
                    }

                    // 보유재고와 주문요청량 차이
                    if (GVar.ConfigDB.AddonChltmdans)
                    {
                        // The stock query chosen above is wrapped. keepqty is the stock minus the
                        // quantity of sale requests with status 0 to 3 from the last
                        // GetKeepQtyBaseDays days. Set products count as their child products,
                        // multiplied by child_qty. IFNULL treats a missing side as 0. For example,
                        // qty 50 with 20 requested gives keepqty 30.
                        query = "SELECT sc.pcode, sc.qty, IFNULL(sc.qty, 0) - IFNULL(sr.total_qty, 0) AS keepqty"
                                + " FROM ("
                                + query
                                + ") AS sc"
                                + " LEFT JOIN ("
                                + " SELECT pcode, SUM(qty) AS total_qty FROM ("
                                +      "  SELECT a.pcode, a.qty FROM sale_request AS a"
                                +      "  INNER JOIN product_m AS p ON (a.pcode=p.code AND p.set_yn=0)"
                                +      string.Format("  WHERE a.status IN ({0},{1},{2},{3})", 0, 1, 2, 3)
                                +      " AND a.dealdate >= CURDATE() - INTERVAL " + GMod.GetKeepQtyBaseDays() + " DAY"
                                +      "  UNION ALL"
                                +      "  SELECT ps.child_pcode AS pcode, a.qty * ps.child_qty AS qty FROM sale_request AS a"
                                +      "  INNER JOIN product_m AS p ON (a.pcode=p.code AND p.set_yn=1)"
                                +      "  INNER JOIN product_set AS ps ON a.pcode=ps.parent_pcode"
                                +      string.Format("  WHERE a.status IN ({0},{1},{2},{3})", 0, 1, 2, 3)
                                +      " AND a.dealdate >= CURDATE() - INTERVAL " + GMod.GetKeepQtyBaseDays() + " DAY"
                                +      " ) AS combined GROUP BY pcode"
                                + ") AS sr ON sc.pcode = sr.pcode";
                    }

                    // When no storehouse code was found outside mode "2", an empty stock_current
                    // table is used, so no row gets a jqty.
                    dtStock = string.IsNullOrEmpty(scode) && this.m_cfgForm.GetValue("기본창고기준", "0") != "2" ? GVar.Db.GetEmptyDataTable("stock_current") : GVar.Db.GetDataTable(query);
                }
            }
            // The three name columns give the category path by level. A level-0 category fills
            // only pclassnm1. Level 1 gives cate1_name and its own name. Level 2 gives cate1_name,
            // cate2_name and its own name.
            query =
                " SELECT CASE lv WHEN 0 THEN name WHEN 1 THEN cate1_name WHEN 2 THEN cate1_name END AS pclassnm1,"
                + " CASE lv WHEN 0 THEN '' WHEN 1 THEN name WHEN 2 THEN cate2_name END AS pclassnm2,"
                + " CASE lv WHEN 0 THEN '' WHEN 1 THEN '' WHEN 2 THEN name END AS pclassnm3, code";
            query +=
                " FROM product_category";

            dtProductCategory = GVar.Db.GetDataTable(query);

            DataTable dtEdit = new DataTable();

            // Only for these three database users, the latest stock check of each product (highest
            // nidx, storehouse 1, this office) is loaded with its quantity and date.
            if (GVar.Db.DbUser == "client_a01" || GVar.Db.DbUser == "client_b02" || GVar.Db.DbUser == "client_c03")
            {

                query = " SELECT a.pcode, ifnull(sum(a.qty), 0) AS qty, a.dealdate"
                        + " FROM stock_check AS a"
                        + " WHERE nidx = ("
                        + " SELECT MAX(nidx)"
                        + " FROM stock_check AS b"
                        + " WHERE b.ocode = a.ocode AND b.pcode = a.pcode"
                        + "   AND b.ocode = " + GVar.LoginUser.OfficeCode
                        + "   AND b.scode = 1";

                if (_code != string.Empty)
                {

                    query +=
                        " AND b.pcode = " + _code;

                }
                query += ")";
                query += " GROUP BY a.pcode";
                dtEdit = GVar.Db.GetDataTable(query);
            }

            // dtBoxPack is loaded only when stock is shown, boxes are used and OptNewBoxCalc is
            // on. Otherwise the pack sizes come from each row's own packqty and bowlpackqty.
            if (chkViewStock.IsChecked == true && this.m_bBoxUseYn)
            {
                if (GVar.ConfigDB.OptNewBoxCalc)
                {

                    dtBoxPack = GMod.GetNewBoxPackQtyTable();
                }
                
            }

            // The full pass visits every row. The single-code branch below skips the box split,
            // keepqty and stock-check columns.
            if (_code == string.Empty)
            {
                foreach (DataRow row in this.m_dtTable.Rows)
                {
                    if (chkViewStock.IsChecked == true && !GVar.ConfigDB.AddonSoltelio)
                    {
                        // 현재고 할당
                        DataRow[] selectRows = dtStock.Select("pcode = " + row["code"].ToString());

                        // Products with no stock row keep their previous jqty and box values.
                        if (selectRows.Length > 0)
                        {
                            row["jqty"] = selectRows[0]["qty"];


                            double dBowl = 0.0;
                            double dBox = 0.0;
                            double dPiece = 0.0;

                            // When dtBoxPack has no row for the product, both pack sizes stay 0
                            // before the split.
                            if (dtBoxPack != null)
                            {
                                int packQty = 0;
                                int bowlPackQty = 0;
                                DataRow[] packRows = dtBoxPack.Select("pcode = " + row["code"].ToString());
                                if (packRows.Length > 0)
                                {
                                    packQty = GMod.ConvertToInt(packRows[0]["packqty"].ToString());
                                    bowlPackQty = GMod.ConvertToInt(packRows[0]["bowlpackqty"].ToString());
                                }
                                GMod.CalculateQtyToBox(GMod.ConvertToDouble(selectRows[0]["qty"].ToString()),
                                    packQty, bowlPackQty, out dBox, out dBowl, out dPiece);
                            }
                            else
                            {
                                GMod.CalculateQtyToBox(GMod.ConvertToDouble(selectRows[0]["qty"].ToString()),
                                    GMod.ConvertToInt(row["packqty"].ToString()),
                                    GMod.ConvertToInt(row["bowlpackqty"].ToString()),
                                    out dBox, out dBowl, out dPiece);
                            }
                            row["bowl"] = dBowl;
                            row["box"] = dBox;
                            row["piece"] = dPiece;

                            // keepqty exists in dtStock only when the query above was wrapped for
                            // AddonChltmdans, so this guard must match that condition.
                            if (GVar.ConfigDB.AddonChltmdans)
                            {
                                row["keepqty"] = selectRows[0]["keepqty"];
                            }
                        }
                    }

                    // Rows whose prod_cate_code matches no category keep their current pclassnm
                    // values.
                    DataRow[] productFind = dtProductCategory.Select(" code = " + row["prod_cate_code"].ToString());
                    if (productFind.Length > 0)
                    {
                        row["pclassnm1"] = productFind[0]["pclassnm1"];
                        row["pclassnm2"] = productFind[0]["pclassnm2"];
                        row["pclassnm3"] = productFind[0]["pclassnm3"];
                    }
                        
                    if (GVar.Db.DbUser == "client_a01" || GVar.Db.DbUser == "client_b02" || GVar.Db.DbUser == "client_c03")
                    {

                        DataRow[] editRows = dtEdit.Select(" pcode = " + row["code"].ToString());
                        if (editRows.Length > 0)
                        {
                            // The date is formatted as yyyy-MM-dd. The quantity is converted to an
                            // int, so any fractional part of the summed check quantity is not
                            // kept.
                            DateTime dealDate = GMod.ConvertToDateTime(editRows[0]["dealdate"]).Value;
                            row["stockedit_date"] = dealDate.ToString("yyyy-MM-dd");
                            row["stockedit_qty"] = GMod.ConvertToInt(editRows[0]["qty"]);

                        }
                    }
                }
            }
            else
            {
                // The single-row update reads tmpRow rather than looking up _code in m_dtTable.
                // tmpRow must therefore be the row for that product.
                if (chkViewStock.IsChecked == true && !GVar.ConfigDB.AddonSoltelio)
                {
                    // 현재고 할당
                    DataRow[] selectRows = dtStock.Select("pcode = " + tmpRow["code"].ToString());
                    
                    if (selectRows.Length > 0)
                    {
                        tmpRow["jqty"] = selectRows[0]["qty"];
                        
                    }
                    
                }
                // Same category lookup as in the full pass, applied to tmpRow only.
                DataRow[] productFind = dtProductCategory.Select(" code = " + tmpRow["prod_cate_code"].ToString());
                if (productFind.Length > 0)
                {
                    tmpRow["pclassnm1"] = productFind[0]["pclassnm1"];
                    tmpRow["pclassnm2"] = productFind[0]["pclassnm2"];
                    tmpRow["pclassnm3"] = productFind[0]["pclassnm3"];
                }
            }
        }
    }
}

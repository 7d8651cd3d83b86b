/*
 * Backs a two-pane product finder. The left grid lists distinct product names, and its SQL filter
 * is built from the window's flags, parameters and combo boxes. Moving to a name in that grid
 * calls RefreshSheet to reload the right grid (dataGrid1). Other helpers fill extra columns of the
 * right grid's table m_helper.m_dtTable: stock quantity, shop use flag and customer price info.
 * Filter controls save their choice in m_cfgForm and then re-run the search by raising btnQuery's
 * Click event. m_SearchMakerYn blocks the brand combo handler while the code refills that combo
 * itself.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.TreeList;
using System.Data;
using MjWpfForms;
using MjLib;
using MjWpfControls;
using System.Windows.Automation.Peers;
using MjLib.DB;
using J3Main.BaseClasses;
using J3Main.Modules;
using J3Main.Properties;
using J3Main.DbObject;

namespace J3Main
{
    /// <summary>
    /// ProductDalvazoFindWindow.ViewRepeat.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductDalvazoFindWindow : Window, IFindWindow
    {
        /// <summary>
        /// 고객거래가 setting
        /// </summary>
        private void InDataCustPrice()
        {
            // Without a customer price-number row there is nothing to look up, so the detail rows
            // keep their current values.
            if (m_dtCustPriceNo == null) return;

            String sql = String.Empty;
            DataTable dt = null;

            int i = 0;
            sql = "SELECT";
            sql += " a.pcode, a.ocode, a.buyprice, a.saleprice, a.baseprice,";
            // The LEFT JOIN keeps products that have no multi_price row, and gives them biztype
            // and seq of -1 so they never match the filters below.
            sql += " IFNULL(b.price, '') AS price,";
            sql += " IFNULL(b.price_type, '') AS price_type,";
            sql += " IFNULL(b.biztype, -1) AS biztype,";
            sql += " IFNULL(b.seq, -1) AS seq";
            sql += " FROM product_d AS a";
            sql += " LEFT JOIN multi_price AS b ON a.pcode = b.pcode AND b.ocode = a.ocode";
            sql += " WHERE";
            sql += " a.ocode = " + m_iOcode.ToString();

            dt = GVar.Db.GetDataTable(sql, true, false);
            if (dt != null && dt.Rows.Count > 0)
            {
                // Walks every detail row and looks up its price in the office-wide result by
                // pcode, price kind and price number; only the first row of m_dtCustPriceNo is
                // read.
                for (i = 0; i < m_helper.m_dtTable.Rows.Count; i++)
                {
                    DataRow dr = m_helper.m_dtTable.Rows[i];
                    // biztype 0 is matched with buy_price_no. For example, if buy_price_no is 2
                    // and the row code is 100, the filter is "pcode = 100 AND biztype = 0 AND seq
                    // = 2".
                    DataRow[] drs1 = dt.Select(" pcode = " + dr["code"].ToString()
                                                            + " AND biztype = 0"
                                                            + " AND seq = " + m_dtCustPriceNo.Rows[0]["buy_price_no"].ToString());

                    // The value is written only when exactly one price row matches; no match or
                    // more than one leaves the column unchanged.
                    if (drs1.Length == 1)
                    {
                        foreach (DataRow dr1 in drs1)
                        {
                            if (dr["addCustP_1"] != null) dr["addCustP_1"] = DispRealMPriceInfo(dr, dr1);
                        }
                    }

                    // Same lookup for biztype 1, keyed by sale_price_no, which fills addCustP_2.
                    DataRow[] drs2 = dt.Select(" pcode = " + dr["code"].ToString()
                                                            + " AND biztype = 1"
                                                            + " AND seq = " + m_dtCustPriceNo.Rows[0]["sale_price_no"].ToString());

                    if (drs2.Length == 1)
                    {
                        foreach (DataRow dr1 in drs2)
                        {
                            if (dr["addCustP_2"] != null) dr["addCustP_2"] = DispRealMPriceInfo(dr, dr1);
                        }
                    }
                }
            }
        }

        //수량 멀티 변경
        private void btnMultyQtyChane_Click(object sender, RoutedEventArgs e)
        {
            if (dataGrid1.SelectedItems.Count < 1)
            {
                MessageBox.Show(Properties.Resources.Str09210);
                return;
            }

            int? qty;
            // Asks for a number with a default of 1; a null result means the input box was
            // cancelled.
            double? qty_Single = MjWpfForms.InputBox.ShowNumeric(this, "수량을 입력하세요", 1, "수량입력");
            // The cast to int drops the fraction toward zero, so an entry of 2.7 becomes 2.
            qty = qty_Single == null ? null : (int?)qty_Single;

            if (qty == null)
            {
                return;
            }

            System.Data.DataRowView[] currentSelectedItems = null;
            if (dataGrid1.SelectedItems != null)
            {
                // Copies the selection into an array first, so the loop below does not run over
                // the grid's live collection while rows change.
                currentSelectedItems = dataGrid1.SelectedItems.Cast<System.Data.DataRowView>().ToArray();
            }

            if (currentSelectedItems != null)
            {
                foreach (System.Data.DataRowView row in currentSelectedItems)
                {
                    // Sets the same quantity on every selected row, replacing each row's old qty.
                    row.Row["qty"] = qty;
                }
            }
        }

        //세트 추가버튼
        private void btnAddSet_Click(object sender, RoutedEventArgs e)
        {
            // Adding a set is only possible when the AddonMarsaYn option is on; otherwise the
            // click does nothing.
            if (!GVar.ConfigDB.AddonMarsaYn) return;

            DataAddSet();
        }

        private bool DataAddSet()
        {
            string sql = string.Empty;
            string cateCode = string.Empty;

            ProductSetSaveWindow window = new ProductSetSaveWindow(SaveMode.ADDNEW, 1, "");
            window.Owner = this;

            // When the product combo holds a choice past its first item, the set dialog opens with
            // the level-2 category whose code2 equals that choice already selected.
            if (cmbProduct.SelectedIndex > 0 )
            {
                sql = "SELECT a.code FROM product_category AS a";
                sql += " WHERE a.code2 = '" + cmbProduct.SelectedValue?.ToString().Replace("'", "''") + "'";
                sql += " AND a.lv = 2";

                // ExecuteScalar returns a string here; an empty string means no matching category,
                // and then Cate_code stays at the dialog's default.
                cateCode = GVar.Db.ExecuteScalar(sql, false);
                if (cateCode != "")
                {
                    window.Cate_code = int.Parse(cateCode);
                }
                
            }

            // A result of false or null (dialog closed without saving) ends here with false, and
            // no row is refreshed.
            if (true != window.ShowDialog())
            {
                return false;
            }

            string code = window.Code;
            // Loads the newly saved set into the detail sheet as a new row, using the code the
            // dialog returns.
            RefreshSheetRow(code, SaveMode.ADDNEW);

            return true;
        }

        //행새로고침.
        private void RefreshSheetStock(string _code = "")
        {
            // Stock values go into m_helper.m_dtTable, so there is nothing to do before that table
            // has been loaded.
            if (m_helper.m_dtTable == null) return;

            string sql = string.Empty;
            // Three query shapes. With shared stock, quantities are summed per product across
            // offices for the shop code. With WMS, they are summed per product for this office and
            // shop. Otherwise the stock_current rows are read as stored.
            if (GVar.ConfigDB.OptUseStockShare)
            {
                sql = "SELECT a.pcode, a.scode, SUM(qty) AS qty";
                sql += " FROM stock_current AS a";
                sql += " WHERE";
                sql += " a.scode = " + m_parms.Scode.ToString();
                // A non-empty _code limits the refresh to one product; it is added to the SQL
                // without quotes, so it must be a numeric code.
                if (_code != "") sql += " AND a.pcode = " + _code;
                sql += " GROUP BY a.pcode, a.scode";
            }
            else if (GVar.ConfigDB.AddonWms)
            {
                sql = "SELECT a.pcode, a.ocode, a.scode, SUM(a.qty) AS qty FROM stock_current AS a";
                sql += " WHERE";
                sql += " a.scode = " + m_parms.Scode.ToString();
                sql += " AND a.ocode = " + m_iOcode.ToString();
                if (_code != "") sql += " AND a.pcode = " + _code;
                sql += " GROUP BY a.pcode, a.ocode, a.scode";
            }
            else
            {
                sql = "SELECT a.pcode, a.ocode, a.scode, a.qty";
                sql += " FROM stock_current AS a";
                sql += " WHERE";
                sql += " a.scode = " + m_parms.Scode.ToString();
                sql += " AND a.ocode = " + m_iOcode.ToString();
                if (_code != "") sql += " AND a.pcode = " + _code;
            }

            DataTable dtTable = GVar.Db.GetDataTable(sql, true, false);
            if (dtTable == null) return;

            try
            {
                // The pcode key lets Rows.Find below get a product's stock row directly instead of
                // scanning the table.
                GVar.Db.CreateTablePrimaryKey(dtTable, "pcode");
                foreach (DataRow dr in m_helper.m_dtTable.Rows)
                {
                    // Only rows of products with stock management turned on get a stock value;
                    // products with no stock row keep their previous jqty.
                    if ((bool)dr["stock_mng_yn"])
                    {
                        DataRow drValue = dtTable.Rows.Find(dr["code"]);

                        if (drValue != null)
                        {
                            dr["jqty"] = drValue["qty"];
                            // AcceptChanges keeps this display-only update from leaving the row
                            // marked as modified.
                            dr.AcceptChanges();
                        }
                    }
                }
                dtTable.Dispose();
            }
            catch
            {
                // If an exception occurs partway through, rows updated so far keep their new
                // values and the result table is still disposed.
                dtTable.Dispose();
            }
        }

        /// <summary>
        /// 브랜드 변경
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbMaker_pos_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The flag is false while btnMaker_S_pos_Click refills and sets this combo, so those
            // programmatic changes do not start a search.
            if (m_SearchMakerYn == false)
            {
                return;
            }

            // Skips the first selection (nothing removed) and selection changes while the combo
            // has no items.
            if ((e.RemovedItems.Count == 0) || (cmbMaker_pos.Items.Count == 0))
            {
                return;
            }

            if (cmbMaker_pos.SelectedValue != null)
            {
                m_cfgForm.SetValue(cmbMaker_pos.Name, cmbMaker_pos.SelectedValue.ToString());
            }
            else
            {
                // With no selection, the stored value is saved back again, or -1 if none was
                // stored yet.
                m_cfgForm.SetValue(cmbMaker_pos.Name, m_cfgForm.GetValue(cmbMaker_pos.Name, "-1"));
            }

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// 브랜드 버튼
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMaker_S_pos_Click(object sender, RoutedEventArgs e)
        {
            ProductMakerManageWindow window = new ProductMakerManageWindow(ProductMakerOrUnit.MAKER_MANGE, true);
            window.Owner = this.Owner;

            if (window.ShowDialog() == true)
            {
                // Turns the combo handler off while the list is rebuilt and the returned brand is
                // selected. RefreshSheet_Main runs once, and the flag is turned back on after it.
                m_SearchMakerYn = false;
                FillComboBoxUtil.Fill(cmbMaker_pos, ProductMakerTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL, cmbMaker_pos.SelectedValue);
                cmbMaker_pos.SelectedValue = window.Code_Result;
                m_cfgForm.SetValue(cmbMaker_pos.Name, window.Code_Result.ToString());
                // Clearing m_bFirstYn means later left-grid row changes pass false as the
                // first-query flag to RefreshSheet.
                m_bFirstYn = false;
                RefreshSheet_Main();
                m_SearchMakerYn = true;
            }
        }

        /// <summary>
        /// 기초 Data 설정
        /// </summary>
        private void RefreshProduct_Shop_DtTable()
        {
            // Loads pcode and p_use for every shop product into m_dtProduct_Shop; a null result
            // leaves the detail table unchanged.
            InitProduct_Shop();
            if (m_dtProduct_Shop == null) return;

            DataColumn addColumn = new DataColumn("p_use", typeof(int));
            addColumn.DefaultValue = 0;
            // Adds the p_use column with a default of 0 before copying. DataColumnCollection.Add
            // throws if the column already exists, so this runs only once per loaded table.
            m_helper.m_dtTable.Columns.Add(addColumn);

            try
            {
                GVar.Db.CreateTablePrimaryKey(m_dtProduct_Shop, "pcode");
                foreach (DataRow dr in m_helper.m_dtTable.Rows)
                {
                    // Rows marked shop_hidden keep the default 0; visible rows copy p_use from the
                    // matching product_s row when one exists.
                    if ((bool)dr["shop_hidden"] == false)
                    {
                        DataRow drValue = m_dtProduct_Shop.Rows.Find(dr["pcode"]);

                        if (drValue != null)
                        {
                            dr["p_use"] = drValue["p_use"];
                            // AcceptChanges keeps the copied value from counting as a user edit.
                            dr.AcceptChanges();
                        }
                    }
                }

                m_dtProduct_Shop.Dispose();
            }
            catch
            {
                m_dtProduct_Shop.Dispose();
            }
        }
        private void InitProduct_Shop()
        {
            string sql = string.Empty;

            sql = "";
            sql = " SELECT ps.pcode, ps.p_use FROM product_s AS ps ";
            sql += " ORDER BY ps.pcode ";

            m_dtProduct_Shop = GVar.Db.GetDataTable(sql, true, false);
        }

        /// <summary>
        /// 엑셀 Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1);
        }

        /// <summary>
        /// Bom 있는것만 가져오는 버튼
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkBomShow_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue(chkBomShow.Name, chkBomShow.IsChecked.ToString());
            // Reads the value back from m_cfgForm so that m_parms.IsBomShow always equals the
            // stored setting, then re-runs the search.
            m_parms.IsBomShow = Convert.ToBoolean(m_cfgForm.GetValue(chkBomShow.Name, false.ToString()));
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void dataGrid_Main_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            string name = string.Empty;
            // Ignores notifications that have no routed event.
            if (e.RoutedEvent == null) return;

            DataRowView row = e.NewItem as DataRowView;
            if (row != null)
            {
                // A missing row or an empty pname gives an empty name, and RefreshSheet is still
                // called with it.
                if (row.Row["pname"].ToString() != "")
                {
                    name = row.Row["pname"].ToString();
                }
            }
            this.Cursor = Cursors.Wait;
            // Reloads the detail grid for the chosen name using the first-query flag, then
            // reapplies grouping, with a wait cursor shown while both run.
            RefreshSheet(m_bFirstYn, name);
            GroupingChange();
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// 메인 테이블 조회
        /// </summary>
        /// <param name="_isFirstQuery"></param>
        private void RefreshSheet_Main(bool _isFirstQuery = false)
        {
            string sql = string.Empty;
            string filter = string.Empty;

            // Each clause starts with " AND". This first clause is always added, so the filter is
            // never empty and the later Substring(4) can safely strip the leading " AND".
            filter += " AND a.code <> 1";
            if (!m_parms.IsShowHiddenData)
            {
                // 숨김 미 표시
                filter += " AND a.hidden = 0";
            }
            if (m_bOfficeProdView)
            {
                // 품목 보기(지정)
                filter += " AND b.hidden = 0";
            }
            if (m_parms.IsShopLinkerYn == 1)
            {
                // 등록된 상품이 있을 시 숨김
                filter += " AND sk.product_id IS NULL";
            }

            // On later queries the category prefix filter applies whenever a category is chosen.
            // On the first query it applies only when the search text is empty.
            if (_isFirstQuery == false)
            {
                if (cmbProduct.SelectedIndex > 0)
                {
                    // 품목 필터링
                    filter += " AND c.code2 LIKE '" + cmbProduct.SelectedValue?.ToString().Replace("'", "''") + "%'";
                }
            }
            else if (txtFind.Text == "" && cmbProduct.SelectedIndex > 0)
            {
                // 품목 필터링
                filter += " AND c.code2 LIKE '" + cmbProduct.SelectedValue?.ToString().Replace("'", "''") + "%'";
            }

            // set_yn 1 rows are excluded unless set access and IsShowSetData are both on. In that
            // case chkSetOnly keeps only sets, chkSetExcept drops them, and with neither checked
            // all rows remain.
            if (m_bSetUseYn == true)
            {
                // 세트 표시
                if (m_parms.IsShowSetData == false)
                {
                    //세트만보기, 세트제외보기 옵션 모두 none일 시.
                    filter += " AND a.set_yn <> 1"; ;
                }
                else
                {
                    if (chkSetOnly.IsChecked == true)
                    {
                        filter += " AND a.set_yn = 1";
                    }
                    else if (chkSetExcept.IsChecked == true)
                    {
                        filter += " AND a.set_yn <> 1";
                    }
                }
            }
            else
            {
                // 세트 조회권한이 없을시 세트는 조회안되도록.
                filter += " AND a.set_yn <> 1";
            }

            // set_yn 2 rows are shown only when box access is on and IsShowBoxData is set.
            if (m_bBoxUseYn == false)
            {
                // 박스 미표시
                filter += " AND a.set_yn <> 2";
            }
            else if (m_parms.IsShowBoxData == false)
            {
                //박스만, 박스제외
                filter += " AND a.set_yn <> 2";
            }

            // An Event_Nidx of -1 means no event. Otherwise products already in that event's
            // non-hidden price list for this office are left out.
            if (m_parms.Event_Nidx != -1)
            {
                // 중복 품목 가리기
                filter += " AND a.code not in (";
                filter += " SELECT b.pcode ";
                filter += " FROM event_price AS a ";
                filter += " INNER JOIN event_x_product AS b ON a.nidx = b.nidx ";
                filter += " WHERE ";
                filter += " a.nidx = " + m_parms.Event_Nidx.ToString();
                filter += " AND a.ocode = " + m_iOcode.ToString();
                filter += " AND a.hidden = 0) ";
            }

            // Likewise leaves out products already in the given work-path step (midx and seq).
            if (m_parms.MakeJob_Midx != -1)
            {
                // 중복 품목 가리기
                filter += " AND a.code not in (";
                filter += " SELECT a.pcode FROM makejobpath_d AS a";
                filter += " WHERE ";
                filter += " a.midx = " + m_parms.MakeJob_Midx.ToString();
                filter += " AND a.seq = " + m_parms.MakeJob_Seq.ToString();
                filter += " ) ";
            }

            // Keeps only products listed in product_buy for this customer, keyed by the logged-in
            // user's office code rather than m_iOcode.
            if (m_bFilterCCode == true)
            {
                // 거래처별
                filter += " AND a.code in ( SELECT pcode FROM product_buy WHERE ";
                filter += " ocode = " + GVar.LoginUser.OfficeCode.ToString();
                filter += " AND ccode = " + m_parms.Ccode.ToString() + " ) ";
            }

            // POS mode reads its brand from cmbMaker_pos, other modes read it from cmbMaker; the
            // first item of either combo applies no brand filter.
            if (m_bPOS_YN) 
            {
                if (cmbMaker_pos.SelectedIndex > 0)
                {
                    //브랜드검색
                    filter += string.Format(" AND a.maker_code = {0}", cmbMaker_pos.SelectedValue);
                }
            }
            else 
            {
                if (cmbMaker.SelectedIndex > 0)
                {
                    //브랜드검색
                    filter += string.Format(" AND a.maker_code = {0}", cmbMaker.SelectedValue);
                }
            }

            // The search text is used only when the search setup window has at least one field
            // selected, and that window builds the condition.
            if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                // 찾기
                filter += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text) + ")";
            }

            sql = "SELECT a.name as pname";
            sql += " FROM";
            sql += " product_m as a";
            sql += " INNER JOIN product_d as b ON a.code = b.pcode AND b.ocode = " + m_iOcode.ToString();
            sql += " INNER JOIN product_category as c on a.prod_cate_code = c.code";

            // The customer-product join applies only to a single buy or sell mode with a nonzero
            // customer who actually has assigned products.
            if (m_parms.BizMode != BizMode.BOTH
                && m_bCustProdView == true
                && m_parms.Ccode != 0
                && IsCustProdYN(m_parms.Ccode) == true)
            {
                // 지정 품목 보기
                sql += " INNER JOIN customer_x_product as f ON f.pcode = a.code and f.ccode = " + m_parms.Ccode.ToString() + " AND f.biztype = " + ((int)m_parms.BizMode).ToString();
            }


            if (m_parms.BizMode != BizMode.BOTH
                && m_bCustPCategoryView == true
                && IsCustProdCateYN(m_parms.Ccode) == true)
            {
                // 지정 품목군 보기
                sql += " INNER JOIN customer_x_product_category as g on c.code = g.prod_cate_code and c.lv = 2 and g.ccode =" + m_parms.Ccode.ToString() + " and g.biztype = " + ((int)m_parms.BizMode).ToString();
            }

            if (m_bOfficePCategoryView == true
                && ProductCategoryTable.GetOfficeXProudctCateogry(m_iOcode) == true)
            {
                // 사업체 - 품목대분류에 품목있는지
                sql += " INNER JOIN office_x_product_category as i on c.code = i.prod_cate_code and i.ocode = " + m_iOcode.ToString();
            }

            if (GVar.ConfigDB.AddonJejoPro)
            {
                sql += " INNER JOIN product_type as t on a.prod_type = t.code ";

                if (m_parms.IsBomShow)
                {
                    // Grouping bomlist by pcode gives one row per product with a BOM, so the inner
                    // join only filters and does not repeat products.
                    sql += " INNER JOIN (select pcode from bomlist group by pcode) as bom ON a.code = bom.pcode ";
                }
            }

            if (string.IsNullOrEmpty(filter) == false)
            {
                // Substring(4) removes the first " AND", so the clause reads " WHERE a.code <> 1
                // AND ...".
                sql += " WHERE" + filter.Substring(4);
            }
            // Grouping by name makes the left grid a list of unique product names, not of product
            // rows.
            sql += " GROUP BY a.name ORDER BY a.name";

            if (m_MainTable != null)
            {
                //메모리 누수 방지.
                m_MainTable.Dispose();
            }

            m_MainTable = GVar.Db.GetDataTable(sql, true, false);
            dataGrid_Main.ItemsSource = m_MainTable;

            dataGrid_Main.Focus();
        }

        /// <summary>
        /// 오른쪽으로 회전.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataview_Main_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Right arrow in the left grid moves focus to the detail grid, and marking it handled
            // stops the left grid from using the key as well.
            if (e.Key == Key.Right)
            {
                dataGrid1.Focus();
                e.Handled = true;
            }
        }

        /// <summary>
        /// 왼쪽으로 회전.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [Obsolete]
        private void dataview_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Left)
            {
                // Left arrow returns to the left grid only from the first visible column; in other
                // columns it moves between cells as usual.
                if (dataview.FocusedColumn.VisibleIndex == 0)
                {
                    dataGrid_Main.Focus();
                    e.Handled = true;
                }
            }
        }
    }
}

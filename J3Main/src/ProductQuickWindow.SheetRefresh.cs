/*
 * Drives a product lookup grid: RefreshSheet builds a SQL filter and sort order from window state
 * and settings, and hands them to m_helper, which loads m_helper.m_dtTable. RefreshSheet then adds
 * zero-filled quantity and stock columns to that table and fills optional price, storehouse and
 * shop data. When a customer is set, it also calls MarkPreProduct to tag the customer's past
 * products. The CustomRowFilter handler later reads those tags to hide untraded rows. Checkbox
 * handlers save their state to m_cfgForm and then toggle grid columns or side panels, and some
 * re-run the query by raising btnQuery's click.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Interop;
using System.Runtime.Caching;
using System.Data;
using System.Data.SqlClient;
using System.Security.Cryptography;

using System.Windows.Ink;

using DevExpress.Data;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;

using MjWpfForms;
using MjLib;
using System.Security.Policy;

namespace J3Main
{
    public partial class ProductQuickWindow : MdiChildCommon
    {
        /// <summary>
        /// Each filter fragment begins with " AND", so fragments can be added in any order. The
        /// finished string goes to RefreshSheetCommon together with the free-text search in
        /// txtFind.
        /// </summary>
        private void RefreshSheet(bool _isFirstQuery = false)
        {
            string sql_strWhere = string.Empty;
            string sql_orderby = string.Empty;


            // Product code 1 is excluded from every listing, and MarkPreProduct excludes it too.
            sql_strWhere += " AND a.code <> 1";

            if (!m_parms.IsShowHiddenData)
            {
                sql_strWhere += " AND a.hidden = 0";
            }

            if (m_bOfficeProdView == true)
            {
                sql_strWhere += " AND b.hidden = 0";
            }

            if (m_parms.IsShopLinkerYn == 1)
            {
                sql_strWhere += " AND sk.product_id IS NULL";
            }


            // On the first query, the category filter applies only when txtFind is empty. On later
            // queries it applies whenever a category other than index 0 is selected.
            if (_isFirstQuery == false)
            {
                if (cmbProduct.SelectedIndex > 0)
                {
                    // LIKE with a trailing % is a prefix match, so selecting code2 "01" also lists
                    // products whose category code2 is "0102" or "010203".
                    sql_strWhere += " AND c.code2 LIKE '" + GVar.Db.AddSlashes(cmbProduct.SelectedValue?.ToString() ?? "") + "%'";
                }

            }
            else
            {
                if (txtFind.Text == "" && cmbProduct.SelectedIndex > 0)
                {
                    sql_strWhere += " AND c.code2 LIKE '" + GVar.Db.AddSlashes(cmbProduct.SelectedValue?.ToString() ?? "") + "%'";
                }
            }

            // set_yn 1 rows appear only when sets are enabled and m_parms allows them. With
            // chkSetOnly checked, they are the only rows listed.
            if (m_bSetUseYn == true)
            {
                if (m_parms.IsShowSetData == false)
                {
                    sql_strWhere += " AND a.set_yn <> 1";
                }
                else if (chkSetOnly.IsChecked == true)
                {
                    sql_strWhere += " AND a.set_yn = 1";
                }
            }
            else
            {
                sql_strWhere += " AND a.set_yn <> 1";
            }


            // set_yn 2 rows are listed only when m_bBoxUseYn and IsShowBoxData are both true.
            // Every other combination adds the exclusion.
            if (m_bBoxUseYn == false)
            {
                sql_strWhere += " AND a.set_yn <> 2";
            }
            else
            {
                if (m_parms.IsShowBoxData == false)
                {
                    sql_strWhere += " AND a.set_yn <> 2";
                }
            }


            // An Event_Nidx of -1 means no event. Otherwise, products already attached to that
            // event's non-hidden price entry for this office are left out.
            if (m_parms.Event_Nidx != -1)
            {
                sql_strWhere += " AND a.code not in (";
                sql_strWhere += " SELECT b.pcode ";
                sql_strWhere += " FROM event_price AS a ";
                sql_strWhere += " INNER JOIN event_x_product AS b ON a.nidx = b.nidx ";
                sql_strWhere += " WHERE ";
                sql_strWhere += " a.nidx = " + m_parms.Event_Nidx.ToString();
                sql_strWhere += " AND a.ocode = " + m_iOcode.ToString();
                sql_strWhere += " AND a.hidden = 0) ";
            }

            // The subquery collects every pcode_b linked to Similar_Pcode and adds Similar_Pcode
            // itself through the FROM DUAL row. GROUP BY removes duplicates. For example, with
            // Similar_Pcode 10 and links (10,11) and (10,12), products 10, 11 and 12 are all
            // excluded.
            if (GVar.ConfigDB.AddonMarsaYn == true)
            {
                if (m_parms.Similar_Pcode != -1)
                {
                    sql_strWhere += " AND a.code not in (";
                    sql_strWhere += " SELECT a.pcode FROM(";
                    sql_strWhere += " SELECT a.pcode_b AS pcode FROM marsa_prod_similar AS a";
                    sql_strWhere += " WHERE";
                    sql_strWhere += " a.pcode_a = " + m_parms.Similar_Pcode.ToString();
                    sql_strWhere += " UNION ALL";
                    sql_strWhere += " SELECT";
                    sql_strWhere += " " + m_parms.Similar_Pcode.ToString() + " AS pcode";
                    sql_strWhere += " FROM DUAL) AS a";
                    sql_strWhere += " GROUP BY a.pcode";
                    sql_strWhere += " ) ";
                }
            }

            // 2019-09-20
            // 품목명, 규격, 비고 검색창 분리
            if (txtPname.Text != string.Empty)
            {
                // Text is passed through AddSlashes and wrapped in % on both sides, so it matches
                // anywhere in the column.
                sql_strWhere += " AND a.name LIKE '%" + GVar.Db.AddSlashes(txtPname.Text) + "%'";
            }

            if (txtPnorm.Text != string.Empty)
            {
                sql_strWhere += " AND a.norm LIKE '%" + GVar.Db.AddSlashes(txtPnorm.Text) + "%'";
            }

            if (txtRemarks.Text != string.Empty)
            {
                sql_strWhere += " AND a.remarks LIKE '%" + GVar.Db.AddSlashes(txtRemarks.Text) + "%'";
            }

            if (txtLoadplace.Text != string.Empty)
            {
                sql_strWhere += " AND b.loadplace LIKE '%" + GVar.Db.AddSlashes(txtLoadplace.Text) + "%'";
            }

            // 2020-11-03
            // 
            // 구매시거래처설정
            if (this.m_bFilterCCode == true)
            {
                // Limits the list to products registered in product_buy for the logged-in user's
                // office and the current customer Ccode.
                sql_strWhere += " AND a.code in ( SELECT pcode FROM product_buy WHERE ocode = " + GVar.LoginUser.OfficeCode.ToString() + " AND ccode = " + m_parms.Ccode.ToString() + " ) ";
            }

            if (cmbMaker.SelectedIndex > 0)
            {
                // SelectedValue is formatted straight into the SQL without quotes, so maker_code
                // is compared as a number.
                sql_strWhere += string.Format(" AND a.maker_code = {0}", cmbMaker.SelectedValue);
            }

            // 2021-03-09
            // Title : UI 추가
            // Description : 정렬기준

            if (cmbOrderBy.SelectedIndex == 0)
            {
                // The four SelectedIndex cases map to fixed ORDER BY lists. Any other index leaves
                // sql_orderby empty when it is passed on.
                sql_orderby = @" a.code1, a.name, a.norm ";
            }
            else if (cmbOrderBy.SelectedIndex == 1)
            {
                sql_orderby = @" a.name, a.norm, a.code1 ";
            }
            else if (cmbOrderBy.SelectedIndex == 2)
            {
                sql_orderby = @" a.code2, a.name, a.norm ";
            }
            else if (cmbOrderBy.SelectedIndex == 3)
            {
                sql_orderby = @" b.data_updated DESC, a.code1, a.name, a.norm ";
            }


            // bool.Parse accepts only "True"/"False" (case-insensitive), so any other stored form
            // setting throws here.
            bool IsWhitespaceIgnore = bool.Parse(m_cfgForm.GetValue("상품검색시공백무시", "False"));

            // chkStockHide is passed to GetSqlSelect2, so the select list depends on whether stock
            // is shown. The Button Click handler for that checkbox re-runs this query for that
            // reason.
            m_helper.RefreshSheetCommon(GetSqlSelect2(m_parms, m_iOcode
                , (bool)chkStockHide.IsChecked), sql_strWhere, txtFind.Text
                , searchLimitBox, _isFirstQuery, sql_orderby, false, "", ""
                , null, false, IsWhitespaceIgnore, false, GVar.ConfigDB.OptSearchSpaceCut, true
              );


            // The added columns default to 0, so every loaded row starts with zero entry
            // quantities and zero stock breakdown. Columns.Add throws on a duplicate name, so this
            // relies on m_dtTable not already having these columns.
            if (m_helper.m_dtTable != null)
            {
                /// 2019-07-05
                /// 
                /// 자료열 추가
                DataColumn qty_col = new DataColumn("qty", System.Type.GetType("System.Double"));
                qty_col.DefaultValue = 0;
                m_helper.m_dtTable.Columns.Add(qty_col);

                qty_col = new DataColumn("bowl", System.Type.GetType("System.Double"));
                qty_col.DefaultValue = 0;
                m_helper.m_dtTable.Columns.Add(qty_col);

                qty_col = new DataColumn("box", System.Type.GetType("System.Double"));
                qty_col.DefaultValue = 0;
                m_helper.m_dtTable.Columns.Add(qty_col);

                qty_col = new DataColumn("piece", System.Type.GetType("System.Double"));
                qty_col.DefaultValue = 0;
                m_helper.m_dtTable.Columns.Add(qty_col);


                qty_col = new DataColumn("box_jqty", System.Type.GetType("System.Double"));
                qty_col.DefaultValue = 0;
                m_helper.m_dtTable.Columns.Add(qty_col);

                qty_col = new DataColumn("bowl_jqty", System.Type.GetType("System.Double"));
                qty_col.DefaultValue = 0;
                m_helper.m_dtTable.Columns.Add(qty_col);

                qty_col = new DataColumn("piece_jqty", System.Type.GetType("System.Double"));
                qty_col.DefaultValue = 0;
                m_helper.m_dtTable.Columns.Add(qty_col);

                qty_col = new DataColumn("jqty", System.Type.GetType("System.Double"));
                qty_col.DefaultValue = 0;
                m_helper.m_dtTable.Columns.Add(qty_col);

                // The stock breakdown columns are filled only when stock is visible. When hidden,
                // they keep their default of 0.
                if (chkStockHide.IsChecked == false)
                {
                    CalculateStockQtyToBox("");
                }

                if (m_bStoreHouses == true)
                {
                    RefreshStoreHouses_DtTable();
                    InDataStore();
                }

                if (m_bMutilPrice == true)
                {
                    RefreshMutilPrice_DtTable();
                    InDataMutil();
                }

                if (m_bCustPriceNo == true)
                {
                    RefreshCustPrice_DtTable();
                    InDataCustPrice();
                }

                // PRODUCT_SHOP 
                if (GVar.ConfigDB.AddonShopManage)
                {
                    RefreshProduct_Shop_DtTable();
                }
            }

            // 2020-02-13
            //직전거래상품 Addon 조건추가
            if ((m_bPreProduct == true) && (m_parms.Ccode != 0))
            {
                // The first-query flag is passed as _IsAllowProdAddNew, so on the first load the
                // txtFind filter is not added to the past-trade query.
                MarkPreProduct(_isFirstQuery);
            }

            Search_type = true;
        }

        // 2019-04-19
        // 
        // 직전거래상품 표기
        private void MarkPreProduct(bool _IsAllowProdAddNew = false)
        {
            // Marks products the current customer has traded before by writing lastdate, lastqnt
            // and lastyn into matching rows of m_helper.m_dtTable. The first qualifying product
            // becomes the focused grid row.
            string sql = string.Empty;

            string table_m = string.Empty;
            string table_d = string.Empty;

            string pcode;
            string dealdate;

            string focusedCode = string.Empty;
            double dQty = 0.0;
            long lCnt = 0;

            DateTime dtDealDate;

            DataTable dt = null;

            // BizMode decides whether purchase (buy_m/buy_d) or sales (sale_m/sale_d) history is
            // searched. Both queries below use the chosen pair.
            if (this.m_parms.BizMode == BizMode.BUY)
            {
                table_m = "buy_m";
                table_d = "buy_d";
            }
            else
            {
                table_m = "sale_m";
                table_d = "sale_d";
            }

            // 2019-10-28
            // 
            // 거래처 직전거래상품 표기기간 조정
            sql = " SELECT m.pcode, m.dealdate, m.midx, SUM(b.qty) AS qty, max(b.seq) as seq  ";
            // The inner query takes, per product, the latest deal date and highest document id for
            // this customer. The outer query joins back to the detail lines of that document and
            // product to total the quantity and take the highest seq.
            sql += " FROM ( ";
            sql += " SELECT b.pcode, MAX(m.dealdate) AS dealdate, MAX(m.midx) AS midx, m.ccode ";
            sql += " FROM " + table_m + " AS m ";
            sql += " INNER JOIN " + table_d + " AS b ON m.midx = b.midx ";
            sql += " INNER JOIN product_m AS a on b.pcode = a.code ";
            sql += " INNER JOIN customers AS d ON d.code = m.ccode ";
            sql += " WHERE m.ccode = " + m_parms.Ccode.ToString();
            sql += " AND b.pcode <> 1 ";

            // int.Parse throws if either PC setting is not numeric. A first setting of -1 or below
            // switches to the second setting, which offers finer periods.
            m_SearchLimitIndex = int.Parse(GVar.ConfigPC.GetValue("거래처직전거래상품조회기간", "0"));
            m_SearchLimitIndex_new = int.Parse(GVar.ConfigPC.GetValue("거래처직전거래상품조회기간2", "0"));

            if (m_SearchLimitIndex > -1)
            {
                // For the first setting, 0 means no date limit and 1/2/3 mean six months, one year
                // or two years back. Any other positive value leaves dt_Mnth at today, so only
                // today's deals match.
                if (m_SearchLimitIndex != 0)
                {
                    DateTime dt_now = DateTime.Now;
                    var dt_Mnth = DateTime.Now;

                    switch (m_SearchLimitIndex)
                    {
                        case 1:
                            dt_Mnth = dt_now.AddMonths(-6);
                            break;

                        case 2:
                            dt_Mnth = dt_now.AddYears(-1);
                            break;

                        case 3:
                            dt_Mnth = dt_now.AddYears(-2);
                            break;
                    }
                    sql += string.Format(" AND m.dealdate BETWEEN '{0}' AND '{1}'", dt_Mnth.ToString("yyyy-MM-dd"), dt_now.ToString("yyyy-MM-dd"));
                }
            }
            else
            {
                // For the second setting, 1 to 5 mean 15 days, one month, six months, one year or
                // two years back. For example, 2 gives a range from one month before today to
                // today.
                if (m_SearchLimitIndex_new != 0)
                {
                    DateTime dt_now = DateTime.Now;
                    var dt_Mnth = DateTime.Now;

                    switch (m_SearchLimitIndex_new)
                    {
                        case 1:
                            dt_Mnth = dt_now.AddDays(-15);
                            break;

                        case 2:
                            dt_Mnth = dt_now.AddMonths(-1);
                            break;

                        case 3:
                            dt_Mnth = dt_now.AddMonths(-6);
                            break;

                        case 4:
                            dt_Mnth = dt_now.AddYears(-1);
                            break;

                        case 5:
                            dt_Mnth = dt_now.AddYears(-2);
                            break;
                    }

                    sql += string.Format(" AND m.dealdate BETWEEN '{0}' AND '{1}'", dt_Mnth.ToString("yyyy-MM-dd"), dt_now.ToString("yyyy-MM-dd"));
                }
            }


            // The find filter is added both inside the grouped subquery and in the outer query.
            // That way the latest-document choice and the final rows follow the same search.
            if ((_IsAllowProdAddNew == false) && (txtFind.Text != string.Empty) && m_FindSetupWindow.SelCount() > 0)
            {
                sql += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text, false, false) + ")";
            }

            sql += " GROUP BY b.pcode) AS m ";
            sql += " INNER JOIN " + table_d + " AS b ON m.midx = b.midx AND m.pcode = b.pcode ";
            sql += " INNER JOIN product_m AS a on b.pcode = a.code ";
            sql += " INNER JOIN customers AS d ON d.code = m.ccode ";
            sql += " WHERE a.code <> 1 ";

            if ((_IsAllowProdAddNew == false) && (txtFind.Text != string.Empty) && m_FindSetupWindow.SelCount() > 0)
            {
                sql += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text, false, false) + ")";
            }

            sql += " GROUP BY m.pcode, m.dealdate, m.midx ";
            // Rows are ordered by deal date, then document id, then seq, all descending. The first
            // row of the loop is therefore the most recent trade.
            sql += " ORDER BY 2 DESC, 3 DESC, 5 DESC ";


            dt = GVar.Db.GetDataTable(sql, false);

            if (dt == null)
            {
                return;
            }

            if (dt.Rows.Count == 0)
            {
                return;
            }

            focusedCode = "";
            lCnt = 0;
            // lCnt counts every product found in the grid table, whatever the sign of its
            // quantity. Only the first match can get lastyn "1", and only if its total quantity is
            // not negative. If that first match is negative, no row gets "1".
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];

                dtDealDate = (DateTime)row["dealdate"];
                dealdate = dtDealDate.ToString("yyyy-MM-dd");

                dQty = double.Parse(row["qty"].ToString());

                pcode = string.Empty;

                pcode = "code = " + row["pcode"].ToString();

                // The filter string has the form "code = 123", so at most the first match is used.
                // Products in the history but not in the loaded table are skipped.
                DataRow[] selRows = m_helper.m_dtTable.Select(pcode, "code");

                if (selRows.Length > 0)
                {
                    lCnt++;
                    selRows[0]["lastdate"] = dealdate;
                    selRows[0]["lastqnt"] = dQty;

                    // A negative total quantity (a return) is marked "3", and other earlier
                    // products are marked "2". Both marks are written only when m_bAgoProduct is
                    // on. lastdate and lastqnt are written regardless.
                    if (dQty < 0)
                    {
                        if (m_bAgoProduct == true)
                        {
                            selRows[0]["lastyn"] = "3";
                        }
                    }
                    else
                    {
                        if (lCnt == 1)
                        {
                            selRows[0]["lastyn"] = "1";

                            focusedCode = selRows[0]["code"].ToString();
                            
                        }
                        else if (m_bAgoProduct == true)
                        {
                            selRows[0]["lastyn"] = "2";
                        }
                    }

                }
            }

            // AcceptChanges clears the modified state the marker writes left on the rows, so these
            // rows are not held as pending edits.
            m_helper.m_dtTable.AcceptChanges();

            if (focusedCode != "")
            {
                // The table row index is used as the grid list index. GetRowHandleByListIndex
                // turns it into the handle that MoveFocusedRow needs.
                for(int i = 0; i < m_helper.m_dtTable.Rows.Count; i++)
                {
                    if (m_helper.m_dtTable.Rows[i]["code"].ToString() == focusedCode)
                    {
                        dataview.MoveFocusedRow(dataGrid1.GetRowHandleByListIndex(i));
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Acts only when both pre-product flags are on, the "chkTradeOnly" form setting is "True"
        /// and a customer is set. Rows whose lastyn parses to 0 are hidden and all others shown.
        /// Otherwise e.Handled stays false and the grid applies its normal filtering.
        /// </summary>
        private void dataGrid1_CustomRowFilter(object sender, RowFilterEventArgs e)
        {
            // 2019-04-19
            // 직전거래 해당 필터
            if (m_bPreProduct == true)
            {
                if (m_bAgoProduct == true)
                {
                    if ((m_cfgForm.GetValue("chkTradeOnly", "False") == "True") && (m_parms.Ccode != 0))
                    {
                        if (double.Parse(m_helper.m_dtTable.Rows[e.ListSourceRowIndex]["lastyn"].ToString()) == 0.0)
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
            }
        }

        /// <summary>
        /// Reloads one row by code after a save, always with the stock-visible select, then
        /// recomputes the box breakdown for that code only.
        /// </summary>
        private void RefreshSheetRow(string _code, SaveMode _savemode)
        {
            m_helper.RefreshSheetRowCommon(GetSqlSelect2(m_parms, m_iOcode, false), _code, _savemode, "", true, this.m_bStoreHouses, this.m_bMutilPrice, (int)m_parms.BizMode);
            CalculateStockQtyToBox(_code); // 2019-07-05, 자료열 추가
        }

        /// <summary>
        /// 입력화면을 호출하여 데이타를 입력한다.
        /// </summary>
        private bool DataAdd()
        {
            // Opens the product entry dialog with the name prefilled from m_parms.FindText. It
            // returns true only if the dialog confirms, after which the new row is loaded into the
            // grid.
            string sql = string.Empty;
            string catecode = string.Empty;

            ProductSaveWindow frm = new ProductSaveWindow(SaveMode.ADDNEW);
            frm.Owner = this.Owner;

            frm.txtName.Text = m_parms.FindText;

            if (cmbProduct.SelectedIndex > 0)
            {
                // Uses an exact match on code2 at level 2 to find the selected category's code. An
                // empty scalar result leaves Cate_code unset, and a non-numeric one makes
                // int.Parse throw.
                sql = "SELECT a.code FROM product_category AS a";
                sql += " WHERE a.code2 = '" + GVar.Db.AddSlashes(cmbProduct.SelectedValue?.ToString() ?? "") + "'";
                sql += " AND a.lv = 2";

                catecode = GVar.Db.ExecuteScalar(sql);

                if (catecode != "")
                {
                    frm.Cate_code = int.Parse(catecode);
                }                
            }

            bool? result = frm.ShowDialog();
            if (result != true)
            {

                return false;
            }

            string code = frm.Code;

            RefreshSheetRow(code, SaveMode.ADDNEW);

            return true;
        }

        /// <summary>
        /// _rowHandle행의 자료를 수정한다.
        /// </summary>
        /// <param name="_rowHandle"></param>
        private bool DataEdit(int _rowHandle)
        {
            // Returns false without opening the editor when no row key exists or the row's set_yn
            // is anything but "0". Set and box products cannot be edited from here.
            string code;

            code = m_helper.GetRowKey(_rowHandle);

            if (code == null)
            {
                MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT);
                return false;
            }
            else if (this.dataGrid1.GetCellValue(_rowHandle, "set_yn").ToString() != "0")
            {
                MessageBox.Show($"{Properties.Resources.Str05866}\n\n{Properties.Resources.Str05867}", Properties.Resources.Str01055);
                return false;
            }

            ProductSaveWindow frm = new ProductSaveWindow(SaveMode.EDIT);
            frm.Owner = this.Owner;
            frm.Code = code;

            bool? result = frm.ShowDialog();
            if (result != true)
            {
                return false;
            }

            RefreshSheetRow(code, SaveMode.EDIT);

            return true;
        }

        

        /// <summary>
        /// When reading, BitConverter.GetBytes returns the int's bytes in machine order, and they
        /// fill A, R, G, B in that order. On a little-endian machine, 0x11223344 gives A=0x44,
        /// R=0x33, G=0x22, B=0x11. When writing, the edited value is stored back into the
        /// color_code cell of the matching row.
        /// </summary>
        private void dataGrid1_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
            if (e.IsGetData == true)
            {
                byte[] IntByteArry = BitConverter.GetBytes(int.Parse((e.GetListSourceFieldValue("color_code")).ToString()));
                System.Windows.Media.Color IntColor;

                IntColor = new System.Windows.Media.Color();
                IntColor.A = IntByteArry[0];
                IntColor.R = IntByteArry[1];
                IntColor.G = IntByteArry[2];
                IntColor.B = IntByteArry[3];

                e.Value = IntColor;

            }
            else
            {
                dataGrid1.SetCellValue(dataGrid1.GetRowHandleByListIndex(e.ListSourceRowIndex), "color_code", e.Value);
            }
        }

        private void cmbProduct_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // An empty RemovedItems means there was no previous selection, so that first selection
            // is not saved. The handler also skips saving while btnProduct_Click sets the value
            // itself, signalled by m_NoSelTreeYn.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            if (m_NoSelTreeYn == true)
            {
                return;
            }

            m_NoSelComboYn = true;

            if (cmbProduct.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbProduct", cmbProduct.SelectedValue.ToString());
            }
            else
            {
                // A null selection rewrites the stored value with itself, or with "-1" if none
                // exists, so the saved category never becomes empty.
                m_cfgForm.SetValue("cmbProduct", m_cfgForm.GetValue("cmbProduct", "-1"));
            }

            m_NoSelComboYn = false;
        }

        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            ProductCategoryPopUpWindow cwin = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            cwin.Owner = this.Owner;

            bool? result = cwin.ShowDialog();
            if (result == true)
            {
                // m_NoSelTreeYn stays true for the whole block, so the SelectionChanged handler
                // fired by the assignment below does nothing. This method does the saving and
                // re-query itself.
                m_NoSelTreeYn = true;

                cmbProduct.SelectedValue = cwin.Code2_Sub_Result;

                if (cmbProduct.SelectedValue != null)
                {
                    m_cfgForm.SetValue("cmbProduct", cmbProduct.SelectedValue.ToString());
                }
                else
                {
                    m_cfgForm.SetValue("cmbProduct", m_cfgForm.GetValue("cmbProduct", "-1"));
                }

                // Raising the Click event runs the same query path as pressing the query button.
                // The focus call then places the cursor using the saved category value.
                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));

                FindFocus_M(m_cfgForm.GetValue("cmbProduct", "-1").ToString());
                dataGrid1.View.Focus();

                m_NoSelTreeYn = false;


            }
        }

        /// <summary>
        /// Saves the checkbox state and shows or hides only the buyprice column. No re-query is
        /// needed.
        /// </summary>
        private void chkBuypriceHide_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkBuypriceHide", chkBuypriceHide.IsChecked.ToString());

            if (chkBuypriceHide.IsChecked == true)
            {
                dataGrid1.Columns["buyprice"].Visible = false;
            }
            else
            {
                dataGrid1.Columns["buyprice"].Visible = true;
            }
        }

        private void chkStockHide_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkStockHide", chkStockHide.IsChecked.ToString());

            if (chkStockHide.IsChecked == true)
            {
                dataGrid1.Columns["jqty"].Visible = false;
                dataGrid1.Columns["box_jqty"].Visible = false;
                dataGrid1.Columns["bowl_jqty"].Visible = false;
                dataGrid1.Columns["piece_jqty"].Visible = false;
            }
            else
            {
                // Stock columns stay hidden while no Scode is set, even with the box unchecked.
                // The box and piece columns follow IsBoxUse, and the bowl column follows
                // IsBowlUse.
                if (m_parms.Scode == 0)
                {
                    dataGrid1.Columns["jqty"].Visible = false;
                    dataGrid1.Columns["box_jqty"].Visible = false;
                    dataGrid1.Columns["bowl_jqty"].Visible = false;
                    dataGrid1.Columns["piece_jqty"].Visible = false;
                }
                else
                {
                    dataGrid1.Columns["jqty"].Visible = true;
                    dataGrid1.Columns["box_jqty"].Visible = GVar.IsBoxUse;
                    dataGrid1.Columns["bowl_jqty"].Visible = GVar.IsBowlUse;
                    dataGrid1.Columns["piece_jqty"].Visible = GVar.IsBoxUse;
                }
            }

            // A re-query is needed because RefreshSheet uses the checkbox both to build the select
            // and to decide whether CalculateStockQtyToBox runs.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void dataGrid1_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
        {
            // Events with no RoutedEvent are ignored, so only routed item changes update the side
            // panels.
            if (e.RoutedEvent == null)
            {
                return;
            }


            DataRowView view = e.NewItem as DataRowView;

            // With no current row, each visible panel is cleared instead of refreshed. Hidden
            // panels are left alone.
            if (view == null)
            {
                if (chkImageHide.IsChecked == false)
                {
                    ucImageCalleryWindow.Refresh_Clear();
                }

                if (chkPriceHide.IsChecked == false)
                {
                    ucPriceFindFluctuation2.Refresh_Clear();
                }

                return;
            }


            DataRow row = view.Row;

            if (chkImageHide.IsChecked == false)
            {
                ucImageCalleryWindow.Refresh(row);
            }


            if (chkPriceHide.IsChecked == false)
            {
                // The cast requires the code column to hold a boxed int. Any other stored type
                // throws here.
                ucPriceFindFluctuation2.Refresh((int)row["code"]);
            }

        }

        /// <summary>
        /// 이미지 표기 해제
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkImageHide_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkImageHide", chkImageHide.IsChecked.ToString());

            if (chkImageHide.IsChecked == true)
            {
                cdf_image.Width = (GridLength)m_glc.ConvertFromString("0");
                
            }
            else
            {
                // The current-item handler skips the image panel while it is hidden. Showing it
                // again must refresh it from the focused row, or clear it when there is none.
                DataRowView selItem = (dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle)) as DataRowView;

                if (selItem != null)
                {
                    DataRow row = selItem.Row;

                    ucImageCalleryWindow.Refresh(row);
                }
                else
                {
                    ucImageCalleryWindow.Refresh_Clear();
                }

                cdf_image.Width = (GridLength)m_glc.ConvertFromString("140");
            }
        }

        /// <summary>
        /// 가격변동 표기 해제
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkPriceHide_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkPriceHide", chkPriceHide.IsChecked.ToString());

            if (chkPriceHide.IsChecked == true)
            {
                // The grid row keeps "*" in both states, and hiding sets the splitter and price
                // rows to 0 height.
                cdf_grid.Height = (GridLength)m_glc.ConvertFromString("*");
                cdf_gdSplit1.Height = (GridLength)m_glc.ConvertFromString("0");
                cdf_PriceFluctuation.Height = (GridLength)m_glc.ConvertFromString("0");
            }
            else
            {
                // The current-item handler skips the price panel while it is hidden. Re-showing it
                // must reload it for the focused row's code, or clear it when there is none.
                DataRowView selItem = (dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle)) as DataRowView;

                if (selItem != null)
                {
                    DataRow row = selItem.Row;

                    ucPriceFindFluctuation2.Refresh((int)row["code"]);
                }
                else
                {
                    ucPriceFindFluctuation2.Refresh_Clear();
                }

                // With heights "*" and "0.7*", the space left after the 10-unit splitter is split
                // 1 to 0.7. The price panel gets 0.7/1.7, about 41%, and the grid about 59%.
                cdf_grid.Height = (GridLength)m_glc.ConvertFromString("*");
                cdf_gdSplit1.Height = (GridLength)m_glc.ConvertFromString("10");
                cdf_PriceFluctuation.Height = (GridLength)m_glc.ConvertFromString("0.7*");
            }
        }
    }
}

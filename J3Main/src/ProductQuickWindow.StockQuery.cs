/*
 * Builds the SQL and refreshes in-memory grid data for the product quick window. GetSqlSelect2
 * assembles the main product query from product master, detail, category, tax, maker and optional
 * shop-linker and office-category joins; GetPcodeFilter turns a code string into a numeric SQL
 * literal. InDataCustPrice, RefreshSheetStock and RefreshProduct_Shop_DtTable each load a side
 * table and copy values into matching rows of m_helper.m_dtTable by product code. They call
 * AcceptChanges on each row they write, so the copied values are not left as pending edits.
 * Window_Closing shuts down child windows and saves the grid layout.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using ZXing;
using ZXing.Common;
using System.Globalization;

namespace J3Main
{
    /// <summary>
    /// ProductQuickWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductQuickWindow : MdiChildCommon
    {
        /// <summary>
        /// 표현되는 실제 거래처별 다중단가 
        /// </summary>
        void InDataCustPrice()
        {
            // m_dtCustPriceNo supplies the customer's buy_price_no and sale_price_no from its
            // first row; without it there is no price level to look up.
            if (m_dtCustPriceNo == null) return;

            #region 다중단가 목록 가져오기

            string sql = string.Empty;
            DataTable dt_multiprice = null;
            int index = 0;
            sql = "SELECT";
            sql += " a.pcode, a.ocode, a.buyprice, a.saleprice, a.baseprice,";
            // With the LEFT JOIN, products that have no multi_price row still appear, carrying
            // biztype -1 and seq -1, so they never match the biztype 0 or 1 filters below.
            sql += " IFNULL(b.price, '') AS price,";
            sql += " IFNULL(b.price_type, '') AS price_type,";
            sql += " IFNULL(b.biztype, -1) AS biztype,";
            sql += " IFNULL(b.seq, -1) AS seq";
            sql += " FROM product_d AS a";
            sql += " LEFT JOIN multi_price AS b ON a.pcode = b.pcode AND b.ocode = a.ocode";
            sql += " WHERE";
            // Loads every product detail row of the current office in one query, so the loop below
            // filters in memory instead of querying once per product.
            sql += " a.ocode = " + m_iOcode.ToString();
            dt_multiprice = GVar.Db.GetDataTable(sql, true, false);

            #endregion

            if (dt_multiprice == null || dt_multiprice.Rows.Count <= 0) return;

            // Walks every grid row and looks up its purchase and sale price level separately.
            for (index = 0; index < m_helper.m_dtTable.Rows.Count; index++)
            {
                DataRow m_dtTableRow = m_helper.m_dtTable.Rows[index];
                DataRow[] row;

                // For example, code 1001 with buy_price_no 2 gives the filter "pcode = 1001 AND
                // biztype = 0 AND seq = 2". Here biztype 0 is the purchase side.
                row = dt_multiprice.Select(" pcode = " + m_dtTableRow["code"].ToString() + " AND biztype = 0 AND seq = " + m_dtCustPriceNo.Rows[0]["buy_price_no"].ToString()); //매입
                // Writes only when exactly one price row matches; zero or several matches leave
                // addCustP_1 unchanged.
                if(row.Length == 1)
                {
                    foreach(DataRow foomm in row)
                    {
                        if (m_dtTableRow["addCustP_1"] != null)
                            m_dtTableRow["addCustP_1"] = DispRealMPriceInfo(m_dtTableRow, foomm);
                    }
                }

                // Same lookup on the sale side (biztype 1), using the customer's sale_price_no.
                row = dt_multiprice.Select(" pcode = " + m_dtTableRow["code"].ToString() + " AND biztype = 1 AND seq = " + m_dtCustPriceNo.Rows[0]["sale_price_no"].ToString()); //매출
                if (row.Length == 1)
                {
                    foreach (DataRow foomm in row)
                    {
                        if (m_dtTableRow["addCustP_2"] != null)
                            m_dtTableRow["addCustP_2"] = DispRealMPriceInfo(m_dtTableRow, foomm);
                    }
                }
            }
        }

        /// <summary>
        /// 창고 활성상태 데이터 확인 ( True면 변경 없음)
        /// </summary>
        bool StoreCompare()
        {
            bool bResult = true;
            if(m_dtStoreHouses != null && m_dtStoreHouses_Back != null)
            {
                if (m_dtStoreHouses.Rows.Count != m_dtStoreHouses_Back.Rows.Count)
                    return bResult;

                // DataRowComparer.Default compares rows by their field values, so this yields
                // current rows that have no equal row in the backup copy.
                IEnumerable<DataRow> inOldButNowhere =
               m_dtStoreHouses.AsEnumerable().Except(
                   m_dtStoreHouses_Back.AsEnumerable(), DataRowComparer.Default);

                // Yields the reverse set: rows in the backup copy that have no equal row in the
                // current table.
                IEnumerable<DataRow> inNewButNowhere =
                    m_dtStoreHouses_Back.AsEnumerable().Except(
                        m_dtStoreHouses.AsEnumerable(), DataRowComparer.Default);

                int count = inOldButNowhere.Count() + inNewButNowhere.Count();

                return bResult;
            }
            else if(m_dtStoreHouses_Back == null && m_dtStoreHouses_Back == null)
            {
                bResult = true;
            }

            return bResult;
        }

        /// <summary>
        /// Applies the same row-by-value comparison as StoreCompare to the current and backup
        /// multi-price tables.
        /// </summary>
        bool MutilCompare()
        {
            bool bResult = true;
            if (m_dtMutilPrice != null && m_dtMutilPrice_Back != null)
            {
                if (m_dtMutilPrice.Rows.Count != m_dtMutilPrice_Back.Rows.Count)
                    return bResult;

                IEnumerable<DataRow> inOldButNowhere =
               m_dtMutilPrice.AsEnumerable().Except(
                   m_dtMutilPrice_Back.AsEnumerable(), DataRowComparer.Default);

                IEnumerable<DataRow> inNewButNowhere =
                    m_dtMutilPrice_Back.AsEnumerable().Except(
                        m_dtMutilPrice.AsEnumerable(), DataRowComparer.Default);

                int count = inOldButNowhere.Count() + inNewButNowhere.Count();

                return bResult;
            }
            else if (m_dtMutilPrice == null && m_dtMutilPrice_Back == null)
            {
                bResult = true;
            }

            return bResult;
        }

        /// <summary>
        /// 조회 기본 SQL 문을 만든다.
        /// </summary>
        string GetSqlSelect2(Params _parms = null, int ocode = -1, bool bStockHide = false)
        {
            // Passed arguments overwrite the stored fields, so later calls such as
            // RefreshSheetStock use the same parameters and office.
            if (_parms != null) m_parms = _parms;
            if (ocode != -1) m_iOcode = ocode;

            string sql = string.Empty;
            int synctype = 1;

            sql = "SELECT a.*,";
            sql += " b.pcode, b.ocode, b.buyprice, b.saleprice, b.baseprice,";
            sql += " b.min_optimum_qty AS min_optimum_qty, b.max_optimum_qty AS max_optimum_qty, b.loadplace as loadplace,";            
            sql += " b.sale_charge_code, b.pointrate, b.data_updated AS data_updated_d, b.data_updater, ";
            sql += " b.cust_buy_code_d,";
            sql += " c.lv, d.comp_name as cust_buy_name,";
            sql += " h.name as tax_name,'' as lastdate, '' as lastqnt , '0' as lastyn, j.name as maker_code_name";
            sql += " , c.name as prod_cate_name";

            // product_id is selected only in mode 2 with the SKU setting on, where every product
            // in the result has a linker row.
            if (m_parms.IsShopLinkerYn == 2 && GVar.ConfigDB.GetValue("샵링커SKU여부", true.ToString()) == true.ToString())
            {
                sql += " , sk.product_id";
            }

            sql += " , '클릭하세요' as eventprice";
            sql += " FROM";
            sql += " product_m as a";
            // Inner join on the office's product_d rows, so only products that have a detail row
            // for m_iOcode are returned.
            sql = sql + " INNER JOIN product_d as b ON a.code = b.pcode AND b.ocode = " + m_iOcode.ToString();
            sql += " INNER JOIN product_category as c on a.prod_cate_code = c.code";
            // The tax name comes from code category 4 of the dictionary table, with the table name
            // and extra condition supplied by GMod.
            sql = sql + " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " as h on a.tax_yn = h.code and h.cate_code = 4" + GMod.GetTransWhr("h");
            sql += " INNER JOIN product_maker as j on a.maker_code = j.code ";
            sql += " LEFT JOIN customers as d on b.cust_buy_code_d = d.code ";

            // The linker join is added only when the SKU setting is on. Mode 1 uses a LEFT JOIN
            // and keeps unlinked products. Mode 2 uses an INNER JOIN and keeps only products
            // linked with synctype 1.
            if (GVar.ConfigDB.GetValue("샵링커SKU여부", true.ToString()) == true.ToString())
            {
                if (m_parms.IsShopLinkerYn == 1)
                {
                    sql = sql + " LEFT JOIN slinker_prod as sk on a.code = sk.pcode and sk.synctype = " + synctype.ToString();
                }
                else if (m_parms.IsShopLinkerYn == 2)
                {
                    sql = sql + " INNER JOIN slinker_prod as sk on a.code = sk.pcode and sk.synctype = " + synctype.ToString();
                }
            }

            // When office category view is on and the office has its own category mapping, the
            // inner join limits results to categories assigned to that office.
            if (m_bOfficePCategoryView == true && DbObject.ProductCategoryTable.GetOfficeXProudctCateogry(m_iOcode) == true)
            {
                sql = sql + " INNER JOIN office_x_product_category as i on c.code = i.prod_cate_code and i.ocode = " + m_iOcode.ToString();
            }

            return sql;
        }

        string GetPcodeFilter(string _code)
        {
            long pcodeValue;
            // Parses with invariant culture. Surrounding whitespace is accepted, so " 42" gives
            // "42". Text that is not an integer or overflows a long, such as "12a", becomes -1,
            // which keeps the SQL fragment numeric.
            if (!long.TryParse(_code, NumberStyles.Integer, CultureInfo.InvariantCulture, out pcodeValue))
                pcodeValue = -1;
            return pcodeValue.ToString(CultureInfo.InvariantCulture);
        }

        void RefreshSheetStock(string _code = "")
        {
            // An empty _code refreshes stock for all products; a code limits the query to that one
            // product.
            if (m_helper.m_dtTable == null) return;
            string sql = string.Empty;

            // With stock sharing, quantities are summed per product across all offices for the
            // store, so there is no ocode condition.
            if (GVar.ConfigDB.OptUseStockShare == true)
            {
                sql = "SELECT a.pcode, a.scode, SUM(qty) AS qty";
                sql += " FROM stock_current AS a";
                sql += " WHERE";
                sql = sql + " a.scode = " + m_parms.Scode.ToString();
                if (_code != "")
                {
                    sql = sql + " AND a.pcode = " + GetPcodeFilter(_code);
                }
                sql += " GROUP BY a.pcode, a.scode";
            }
            else if (GVar.ConfigDB.AddonWms == true)
            {
                sql = "SELECT a.pcode, a.ocode, a.scode, SUM(a.qty) AS qty FROM stock_current AS a";
                sql += " WHERE";
                sql = sql + " a.scode = " + m_parms.Scode.ToString();
                sql = sql + " AND a.ocode = " + m_iOcode.ToString();
                if (_code != "")
                {
                    sql = sql + " AND a.pcode = " + GetPcodeFilter(_code);
                }
                sql += " GROUP BY a.pcode, a.ocode, a.scode";
            }
            else
            {
                // Otherwise one stock row per product, office and store is read as is.
                sql = "SELECT a.pcode, a.ocode, a.scode, a.qty";
                sql += " FROM stock_current AS a";
                sql += " WHERE";
                sql = sql + " a.scode = " + m_parms.Scode.ToString();
                sql = sql + " AND a.ocode = " + m_iOcode.ToString();
                if (_code != "")
                {
                    sql = sql + " AND a.pcode = " + GetPcodeFilter(_code);
                }
            }
            DataTable dt_stock = GVar.Db.GetDataTable(sql, true, false);
            if (dt_stock == null) return;
            try
            {
                // The pcode key lets Rows.Find match each grid row by its code.
                GVar.Db.CreateTablePrimaryKey(dt_stock, "pcode");
                foreach (DataRow row in m_helper.m_dtTable.Rows)
                {
                    // Only stock-managed products get jqty updated. Products with no stock row
                    // keep their current jqty.
                    if ((bool)row["stock_mng_yn"] == true)
                    {
                        DataRow row2 = dt_stock.Rows.Find(row["code"]);
                        if (row2 != null)
                        {
                            row["jqty"] = row2["qty"];
                            row.AcceptChanges();
                        }
                    }
                }
                dt_stock.Dispose();
            }
            catch
            {
                dt_stock.Dispose();
            }
        }

        void RefreshProduct_Shop_DtTable()
        {
            // Reloads product_s here because the table is disposed at the end of each refresh.
            InitProduct_Shop();
            if (m_dtProduct_Shop == null) return;

            // Every grid row starts with p_use 0, which stays in place for hidden-shop rows and
            // products missing from product_s.
            DataColumn col = new DataColumn("p_use", typeof(int));
            col.DefaultValue = 0;
            m_helper.m_dtTable.Columns.Add(col);

            try
            {
                GVar.Db.CreateTablePrimaryKey(m_dtProduct_Shop, "pcode");
                foreach (DataRow row in m_helper.m_dtTable.Rows)
                {
                    if((bool)(row["shop_hidden"]) == false)
                    {
                        // Matches on the row's pcode column, which comes from product_d in the
                        // main query.
                        DataRow row2 = m_dtProduct_Shop.Rows.Find(row["pcode"]);
                        if (row2 != null)
                        {
                            row["p_use"] = row2["p_use"];
                            row.AcceptChanges();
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

        void InitProduct_Shop()
        {
            string sql = string.Empty;
            sql = "";
            sql = " SELECT ps.pcode, ps.p_use FROM product_s AS ps ";
            sql += " ORDER BY ps.pcode ";
            m_dtProduct_Shop = GVar.Db.GetDataTable(sql, true, false);
        }

        void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Closes the helper find window and the price fluctuation control before the common
            // closing step, then saves the grid layout.
            m_FindSetupWindow.Close();
            ucPriceFindFluctuation2.window_Closing();
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();            
        }
    }
}

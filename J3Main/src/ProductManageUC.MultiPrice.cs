/*
 * Loads tiered prices for the products in the grid and fills, for each tier, a price column, a
 * margin-percent column and a sequence column. Select_Multi_First reads the tier list into
 * m_multiDt and sets _multipricecnt. Select_Multi then adds three columns per tier, either to
 * dataGrid1 and m_dtTable or to a single row's table, and calls Add_MultiPrice. Add_MultiPrice
 * builds a filtered query from the form's filter controls and sends the result to a single-row
 * loop or to ProcessMultiPrice. For each tier price, DispRealMPriceInfo writes Multi_Price{seq}
 * before PricePct_Multi reads it back, so these two calls must stay in that order.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Text;
using System.Data;
using System.Linq;
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfForms;
using J3Main.BaseClasses;
using J3Main.DbObject;

namespace J3Main
{
    /// <summary>
    /// ProductManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductManageUC : MdiChildCommon
    {
        /// <summary>
        /// With tmpRow given, only that row is filled, so the row count is forced to 1. With _code
        /// given, the query is narrowed to that product. The method returns early when m_dtTable is
        /// null, or when the grid is empty and no code is given.
        /// </summary>
        private void Add_MultiPrice(string _code = "", DataRow tmpRow = null)
        {
            if (m_dtTable == null) return;
            int iTablerowCnt = m_dtTable.Rows.Count;
            if (tmpRow != null)
                iTablerowCnt = 1;
            if (iTablerowCnt == 0 && _code == "") return;
            StringBuilder sb = new StringBuilder();

            DataTable dtRealMPriceInfo;

            sb.Append(GetSqlSelect_MultiPrice());
            string strCondition = string.Empty;
            // Without buy-price permission the biztype is always 1. Otherwise the form setting
            // chooses it, default "1". GetSqlMutilPriceName uses the same rule, so the tier
            // columns line up with the price rows fetched here.
            string sSelectedBiztype = GVar.Auth.IsShowBuyPrice ? m_cfgForm.GetValue("다중단가표시기준", "1") : "1";
            // Every condition begins with " AND ", which lets the Substring(4) below drop the
            // first one, giving " WHERE b.biztype = 1 AND ...". Because this biztype condition is
            // always added, the WHERE clause is always present.
            strCondition += string.Format(" AND b.biztype = {0}", sSelectedBiztype);

            if (cmbOfficeCategory.SelectedIndex > 0)
                strCondition += string.Format(" AND b.ocode = {0}", cmbOfficeCategory.SelectedValue);

            // Combo index 1 filters on hidden = 0 and index 2 on hidden = 1, while index 0 applies
            // no filter.
            if (cmbHideData.SelectedIndex > 0)
                strCondition += String.Format(" AND a.hidden = {0}", cmbHideData.SelectedIndex - 1);

            if (cmbOfficeCategory.SelectedIndex > 0)
                strCondition += string.Format(" AND d.ocode = {0}", cmbOfficeCategory.SelectedValue);

            // 170727 표시상품 공용가능
            if (m_bOfficeProdView)
                strCondition += " AND d.hidden = 0";

            // 180719 다중 거래처
            if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
            {
                // With no multi-code result, the single customer code is compared with "=".
                // Otherwise ResultMutiCode is appended straight after the column name, so it has
                // to carry its own comparison operator.
                if (fbCustomersBuy.Code != "" && fbCustomersBuy.Code != null)
                    strCondition += String.Format(" AND d.cust_buy_code_d = {0}", fbCustomersBuy.Code);
            }
            else
                strCondition += String.Format(" AND d.cust_buy_code_d {0}", fbCustomersBuy.ResultMutiCode);

            // The search clause comes from m_FindSetupWindow only when text is entered and at
            // least one search field is selected.
            if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
                strCondition += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text, m_isIgnoreSpace, GVar.ConfigDB.OptSearchSpaceCut) + ")";               // 180313 검색한 문자열이 있으면 SQL 추가               // 180313 SelCount가 0이면 SQL 없음

            // 상품분류 처리
            TreeDataObject selItem = trvProt.SelectedItem as TreeDataObject;
            // The tree level decides how much of self_code must match code2. Level 0 matches on
            // the first 3 characters, level 1 on the first 6, and level 2 on the whole code. For
            // example, "ABC123XYZ" at level 1 becomes "like 'ABC123%'".
            int lv;
            string self_code;
            if (selItem != null)
            {
                lv = selItem.lv;
                self_code = selItem.self_code;

                if (lv == 0)
                {
                    // An empty code at level 0 adds no filter. For non-empty codes, Substring
                    // needs at least 3 characters here and at least 6 at level 1, or it throws.
                    if (self_code != string.Empty)
                        strCondition += " AND c.code2 like " + " '" + self_code.Substring(0, 3) + "%' ";
                }
                else if (lv == 1)
                    strCondition += " AND c.code2 like " + " '" + self_code.Substring(0, 6) + "%' ";
                else if (lv == 2)
                    strCondition += " AND c.code2 = " + "'" + self_code + "' ";
            }

            // 대분류 처리
            if (cmbProdCateGroup1.SelectedIndex > 0)
                strCondition += string.Format(" AND a.prod_cate_code2 = {0}", cmbProdCateGroup1.SelectedValue);

            // 중분류 처리
            if (cmbProdCateGroup2.SelectedIndex > 0)
                strCondition += string.Format(" AND a.prod_cate_code3 = {0}", cmbProdCateGroup2.SelectedValue);

            // 제조사 처리
            if (cmbMaker.SelectedIndex > 0)
                strCondition += string.Format(" AND a.maker_code = {0}", cmbMaker.SelectedValue);

            // The package filter applies only when the AddonMelsavia option is on.
            if (GVar.ConfigDB.AddonMelsavia && cmbPackageType.SelectedIndex > 0)
                strCondition += string.Format(" AND a.package_code = {0}", cmbPackageType.SelectedValue);

            // With bArrayUse, the condition keeps a {0} placeholder, and each chunk of prodArray
            // fills it when the query runs. Otherwise the prod list is inlined directly.
            if (prod != string.Empty)
            {
                if (bArrayUse)
                    strCondition += " AND a.code IN ({0})";
                else
                    strCondition += " AND a.code IN (" + prod + ")";
            }
            // The code is appended without quotes, just as the DataTable.Select filter further
            // down uses it.
            if (_code != string.Empty)
                strCondition += " AND a.code = " + _code;

            // When checked, only products whose udi_di is non-empty are kept.
            if (chkViewRenlevik.IsChecked == true)
                strCondition += " AND a.udi_di <> ''";


            if (strCondition != string.Empty)
                sb.Append(" WHERE" + strCondition.Substring(4));

            // Grouping on every selected column collapses the duplicate rows the category and
            // product_d joins can produce, leaving one row per product and tier entry.
            sb.Append(" group by a.code, b.nidx, b.ocode, b.biztype, b.pcode, b.seq, b.price, b.price_type, b.biztype");

            // Ordering by code and then seq delivers each product's tiers in tier order.
            sb.Append(" ORDER BY a.code, b.seq");

            // Each chunk's query runs on its own. The first result with columns becomes the
            // accumulated table, and later non-empty results are merged into it.
            if (bArrayUse)
            {
                DataTable tempDt;
                DataTable totalDt = new DataTable();

                foreach (string item in prodArray)
                {
                    tempDt = GVar.Db.GetDataTable(string.Format(sb.ToString(), item), true, false);

                    if (totalDt.Columns.Count == 0)
                    {
                        totalDt = tempDt;
                    }
                    else if (tempDt.Rows.Count > 0)
                    {
                        // Union on DataRow uses reference equality because no DataRowComparer is
                        // passed, so rows from different chunks are all kept. CopyToDataTable
                        // builds a new table on every merge.
                        totalDt = totalDt.AsEnumerable().Union(tempDt.AsEnumerable()).CopyToDataTable();
                    }
                }

                dtRealMPriceInfo = totalDt;
            }
            else
            {
                dtRealMPriceInfo = GVar.Db.GetDataTable(sb.ToString(), true, false);
            }

            // This path runs when tmpRow is given, and also when the grid holds exactly one row.
            // In that case Rows[0] is filled here and ProcessMultiPrice is not used.
            if (iTablerowCnt == 1)
            {
                for (int r = 0; r < iTablerowCnt; r++)
                {
                    DataRow tmpRow2 = m_dtTable.Rows[r];
                    // An explicit tmpRow takes the place of the grid's first row.
                    if (tmpRow != null) tmpRow2 = tmpRow;

                    // The filter compares code without quotes, so the code must read as a value
                    // that DataTable.Select can compare.
                    DataRow[] selDt = dtRealMPriceInfo.Select(" code = " + tmpRow2["code"].ToString());

                    // A product with no tier prices leaves its tier columns unchanged.
                    if (selDt.Length == 0) continue;

                    int v = 0;
                    foreach (DataRow drow in selDt)
                    {
                        int iPriceSeq = GMod.ConvertToInt(drow["seq"].ToString());

                        // DispRealMPriceInfo must come first, because PricePct_Multi reads the
                        // Multi_Price column it writes.
                        DispRealMPriceInfo(iPriceSeq, tmpRow2, drow);
                        PricePct_Multi(iPriceSeq, tmpRow2, drow);
                        tmpRow2["seq" + iPriceSeq.ToString()] = drow["seq"];
                        v++;
                    }
                }
                // Returning here keeps ProcessMultiPrice from filling the same row a second time.
                return;
            }            

            ProcessMultiPrice(dtRealMPriceInfo);

        }

        /// <summary>
        /// Groups the price rows by product code into a dictionary once, so each grid row finds its
        /// tiers with one lookup instead of a Select per row. Codes are compared as strings, and
        /// grid rows with no tiers are left unchanged.
        /// </summary>
        private void ProcessMultiPrice(DataTable m_dtTable_Multi)
        {
            if (m_dtTable == null || m_dtTable_Multi == null)
                return;


            // GroupBy yields unique keys, so ToDictionary cannot hit a duplicate key.
            Dictionary<string, List<DataRow>> multiPriceByCode = m_dtTable_Multi.AsEnumerable().GroupBy(r =>
         {
             return Convert.ToString(r["code"]);
         }).ToDictionary(g => g.Key, g => g.ToList());

            foreach (DataRow drow in m_dtTable.Rows)
            {
                string sCode = Convert.ToString(drow["code"]);
                List<DataRow> selDt;
                if (multiPriceByCode.TryGetValue(sCode, out selDt))
                {

                    int v = 0;

                    foreach (DataRow tmpRow in selDt)
                    {
                        int iPriceSeq = GMod.ConvertToInt(Convert.ToString(tmpRow["seq"]));

                        DispRealMPriceInfo(iPriceSeq, drow, tmpRow);
                        PricePct_Multi(iPriceSeq, drow, tmpRow);
                        // The seq column records the tier's sequence for that row.
                        drow["seq" + iPriceSeq.ToString()] = tmpRow["seq"];
                        v++;
                    }
                }
            }
        }

        /// <summary>
        /// Computes one tier price for a grid row from the price row's price and price_type. Type 0
        /// takes the price as stored, type 1 adds it to a base amount, and type 2 treats it as a
        /// percentage of the base amount. The result is rounded to a money unit and stored in
        /// Multi_Price{_c}.
        /// </summary>
        private void DispRealMPriceInfo(int _c, DataRow _dtrow, DataRow _dtrow_multi)
        {
            double price = 0;
            double buyprice = 0.00;
            double tempPrice = 0.00;

            tempPrice = double.Parse(_dtrow_multi["price"].ToString());
            int PriceType = int.Parse(_dtrow_multi["price_type"].ToString());

            string mPriceType = GVar.ConfigPC.GetValue("매출_다중단가", "BuyPrice").ToString();
            switch (mPriceType)
            {
                case "BuyPrice":
                    _mPriceType = 0;
                    break;
                case "SalePrice":
                    _mPriceType = 1;
                    break;
                case "BasePrice":
                    _mPriceType = 2;
                    break;
            }


            // The value read here decides the base column: 0 for buyprice, 1 for saleprice, 2 for
            // baseprice. Any other value leaves the base at 0.
            _mPriceType = int.Parse(GVar.ConfigDB.GetValue("다중단가계산기준Sale", "0"));

            switch (_mPriceType)
            {
                case 0: buyprice = double.Parse(_dtrow["buyprice"].ToString()); break;
                case 1: buyprice = double.Parse(_dtrow["saleprice"].ToString()); break;
                case 2: buyprice = double.Parse(_dtrow["baseprice"].ToString()); break;
            }

            // With a base of 10000 and a stored price of 1500, type 0 gives 1500, type 1 gives
            // 11500, and type 2 gives 10000 × 15 / 100 = 1500, rounded to OptPriceDecNum decimals.
            // Any other type leaves the price at 0.
            if (PriceType == 0)
                price = tempPrice;
            else if (PriceType == 1)
                price = buyprice + tempPrice;
            else if (PriceType == 2)
                price = System.Math.Round(buyprice * (tempPrice / 100), GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero);

            int decimals;
            int iProceType = 0, iUnitDigit = 0;

            // If either setting cannot be parsed it stays 0, which turns unit rounding off or uses
            // digit 0.
            if (int.TryParse(GVar.ConfigDB.GetValue("원단위처리", "0"), out decimals))
                iProceType = decimals;

            if (int.TryParse(GVar.ConfigDB.GetValue("원단위자리수", "0"), out decimals))
                iUnitDigit = decimals;

            // Only derived prices (types 1 and 2) are unit-rounded, so a fixed price stays as
            // entered. The factor is 10^(|digit|+1). Mode 1 rounds half away from zero, mode 2
            // rounds up, and mode 3 rounds down. For example, 11540 with digit 1 and mode 2 gives
            // ceil(115.4) × 100 = 11600.
            if (PriceType != 0 && iProceType != 0)
            {
                double factor = System.Math.Pow(10, (System.Math.Abs(iUnitDigit) + 1));
                switch (iProceType)
                {
                    case 1:
                        price = System.Math.Round(price / factor, MidpointRounding.AwayFromZero) * factor;
                        break;
                    case 2:
                        price = System.Math.Ceiling(price / factor) * factor;
                        break;
                    case 3:
                        price = System.Math.Floor(price / factor) * factor;
                        break;
                }
            }

            // The value is written only when bColumnsChoose returns false for the column name. The
            // same check guards every tier column write and column add in this file.
            if (!bColumnsChoose("Multi_Price" + _c.ToString()))
                _dtrow["Multi_Price" + _c.ToString()] = price;

        }

        /// <summary>
        /// Computes a tier's margin from the row's buyprice and the tier price just written,
        /// rounded to 2 decimals. Nothing is computed when buy prices are hidden, which matches the
        /// percent columns being left out of the row table in that mode.
        /// </summary>
        private void PricePct_Multi(int _c, DataRow _dtrow, DataRow _dtrow_multi)
        {
            if (chkBuypriceHide.IsChecked.GetValueOrDefault())
                return;

            int iProfitType = 0;
            double buyprice = 0;
            double sell_price = 0;
            double profit_type = 0;

            // Formula types, for buy 8000 and sell 10000: type 0 gives (10000−8000)/10000 = 20,
            // type 1 gives (10000−8000)/8000 = 25, type 2 gives 10000/8000 = 125, and type 3 gives
            // 8000/10000 = 80. A zero divisor gives 0.
            iProfitType = GVar.ConfigDB.OptProfitFormulaType;
            buyprice = double.Parse(_dtrow["buyprice"].ToString());
            // When the price column is excluded, sell_price stays 0. Types 0 and 3 then give 0,
            // and types 1 and 2 give −100 and 0.
            if (!bColumnsChoose("Multi_Price" + _c.ToString()))
                sell_price = double.Parse(_dtrow["Multi_Price" + _c.ToString()].ToString());

            if (!bColumnsChoose("percent" + _c.ToString()))
            {
                switch (iProfitType)
                {
                    case 0:
                        if (sell_price == 0)
                            _dtrow["percent" + _c.ToString()] = 0;
                        else
                        {
                            profit_type = (sell_price - buyprice) / sell_price * 100;
                            _dtrow["percent" + _c.ToString()] = System.Math.Round(profit_type, 2);
                        }
                        break;
                    case 1:
                        if (buyprice == 0)
                            _dtrow["percent" + _c.ToString()] = 0;
                        else
                        {
                            profit_type = (sell_price - buyprice) / buyprice * 100;
                            _dtrow["percent" + _c.ToString()] = System.Math.Round(profit_type, 2);
                        }
                        break;
                    case 2:
                        if (buyprice == 0)
                            _dtrow["percent" + _c.ToString()] = 0;
                        else
                        {
                            profit_type = sell_price / buyprice * 100;
                            _dtrow["percent" + _c.ToString()] = System.Math.Round(profit_type, 2);
                        }
                        break;
                    case 3:
                        if (sell_price == 0)
                            _dtrow["percent" + _c.ToString()] = 0;
                        else
                        {
                            profit_type = buyprice / sell_price * 100;
                            _dtrow["percent" + _c.ToString()] = System.Math.Round(profit_type, 2);
                        }
                        break;
                }
            }
        }
        //다중단가 계산추가
        private void PricePct_Basic(DataRow _dtrow)
        {
            // Applies the same four formulas as PricePct_Multi to the row's own saleprice and
            // writes the result to buyrate. Unlike the tier version, it has no check on the
            // buy-price checkbox.
            int iProfitType = 0;
            double buyprice = 0;
            double saleprice = 0;
            double profit_type = 0;

            iProfitType = GVar.ConfigDB.OptProfitFormulaType;
            buyprice = double.Parse(_dtrow["buyprice"].ToString());
            saleprice = double.Parse(_dtrow["saleprice"].ToString());

            switch (iProfitType)
            {
                case 0:
                    if (saleprice == 0)
                        _dtrow["buyrate"] = 0;
                    else
                    {
                        profit_type = (saleprice - buyprice) / saleprice * 100;
                        _dtrow["buyrate"] = System.Math.Round(profit_type, 2);
                    }
                    break;
                case 1:
                    if (buyprice == 0)
                        _dtrow["buyrate"] = 0;
                    else
                    {
                        profit_type = (saleprice - buyprice) / buyprice * 100;
                        _dtrow["buyrate"] = System.Math.Round(profit_type, 2);
                    }
                    break;
                case 2:
                    if (buyprice == 0)
                        _dtrow["buyrate"] = 0;
                    else
                    {
                        profit_type = saleprice / buyprice * 100;
                        _dtrow["buyrate"] = System.Math.Round(profit_type, 2);
                    }
                    break;
                case 3:
                    if (saleprice == 0)
                        _dtrow["buyrate"] = 0;
                    else
                    {
                        profit_type = buyprice / saleprice * 100;
                        _dtrow["buyrate"] = System.Math.Round(profit_type, 2);
                    }
                    break;
            }
        }



        /// <summary>
        /// Performs the same buyrate calculation on a ProdData_Temp object instead of a DataRow,
        /// reading only the config value and the object's own prices.
        /// </summary>
        private void PricePct_Basic_Parallel(ProdData_Temp data)
        {
            int iProfitType = GVar.ConfigDB.OptProfitFormulaType;

            double buyPrice = data.BuyPrice;
            double salePrice = data.SalePrice;
            double buyRate = 0;

            switch (iProfitType)
            {
                case 0:
                    buyRate = (salePrice == 0) ? 0 : (salePrice - buyPrice) / salePrice * 100;
                    break;
                case 1:
                    buyRate = (buyPrice == 0) ? 0 : (salePrice - buyPrice) / buyPrice * 100;
                    break;
                case 2:
                    buyRate = (buyPrice == 0) ? 0 : salePrice / buyPrice * 100;
                    break;
                case 3:
                    buyRate = (salePrice == 0) ? 0 : buyPrice / salePrice * 100;
                    break;
            }

            // Rounding to 2 decimals matches the DataRow version.
            data.BuyRate = Math.Round(buyRate, 2);
        }

        /// <summary>
        /// Builds the query listing the tiers of the login office and the chosen biztype, in seq
        /// order. A tier with no multi_price_name row gets viewyn 0 in the inner select, so the
        /// viewyn = 1 filter drops it. A blank name shows as '다중단가' followed by the seq.
        /// </summary>
        private string GetSqlMutilPriceName()
        {
            string sSelectedBiztype = GVar.Auth.IsShowBuyPrice ? m_cfgForm.GetValue("다중단가표시기준", "1") : "1";
            string SQL = "select a.seq, case a.pricename when '' then CONCAT('다중단가',cast(a.seq as char)) else a.pricename end as pricename, a.hidden from " +
             " (SELECT a.ocode, a.biztype, IFNULL(b.pricename,'') AS pricename, a.seq, IFNULL(b.viewyn,0) as viewyn, b.hidden" +
             " FROM multi_price a" +
             " LEFT JOIN multi_price_name b ON a.biztype = b.biztype AND a.seq = b.seq" +
             " GROUP BY a.ocode, a.biztype, IFNULL(b.pricename,''), a.seq, IFNULL(b.viewyn,1), b.hidden) a" +
             " where " + " a.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            SQL = SQL + " and a.biztype = " + sSelectedBiztype + " AND a.viewyn = 1" +
                  " order by seq asc ";

            return SQL;
        }

        /// <summary>
        /// Builds the SELECT and FROM part of the tier price query. The tier prices are left-joined
        /// to product_m, but the caller's b.biztype condition discards rows where no tier matched,
        /// so only product and tier pairs come back. The nested parentheses wrap each join. The
        /// WHERE clause is appended by Add_MultiPrice.
        /// </summary>
        private string GetSqlSelect_MultiPrice()
        {
            string strSQL = string.Empty;

            strSQL = "select a.code, b.nidx, b.ocode, b.biztype, b.pcode, b.seq, b.price, b.price_type, b.biztype FROM ";
            // This opening parenthesis is closed at the office_x_product_category join below, so
            // both checks must give the same answer.
            if (m_bOfficePCategoryView && ProductCategoryTable.GetOfficeXProudctCateogry(GVar.LoginUser.OfficeCode))
                strSQL += " (";
            strSQL += " (((product_m as a";
            strSQL += " LEFT JOIN";
            strSQL += " (SELECT ";
            strSQL += " a.nidx, a.ocode, a.pcode, a.seq, a.price, a.price_type, a.biztype";
            strSQL += " FROM";
            strSQL += " multi_price AS a";
            // Only tiers marked viewyn = 1 are joined, matching the tier list used to build the
            // columns.
            strSQL += " INNER JOIN multi_price_name AS b ON (a.biztype = b.biztype AND a.seq = b.seq AND b.viewyn = 1";
            if (cmbOfficeCategory.SelectedIndex > 0)
                strSQL += string.Format(" AND a.ocode = {0}", cmbOfficeCategory.SelectedValue);
            strSQL += " )) AS b ON a.code = b.pcode)";
            strSQL += " inner join product_category as c on a.prod_cate_code = c.code)";
            strSQL += " inner join product_d as d on (a.code = d.pcode";
            if (cmbOfficeCategory.SelectedIndex > 0)
                strSQL += string.Format(" AND d.ocode = {0}", cmbOfficeCategory.SelectedValue);
            strSQL += " ))";
            if (m_bOfficePCategoryView && ProductCategoryTable.GetOfficeXProudctCateogry(GVar.LoginUser.OfficeCode))
            {
                strSQL += " INNER JOIN office_x_product_category i on i.prod_cate_code = a.prod_cate_code and i.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                strSQL += ")";
            }

            return strSQL;
        }

        /// <summary>
        /// Must run before Select_Multi, which loops over _multipricecnt rows of m_multiDt. An
        /// empty or null result sets the count to 0, so no tier columns are built.
        /// </summary>
        private void Select_Multi_First()
        {
            string sqlMultiName = GetSqlMutilPriceName();

            m_multiDt = GVar.Db.GetDataTable(sqlMultiName, true, false);

            if (m_multiDt == null || m_multiDt.Rows.Count == 0)
            {
                _multipricecnt = 0;
                return;
            }
            _multipricecnt = m_multiDt.Rows.Count;
        }

        /// <summary>
        /// Adds, for each tier, a price, a percent and a hidden seq column named after the tier's
        /// seq, then fills them through Add_MultiPrice. With tmpRow, only data columns are added to
        /// that row's table inside a BeginUpdate/EndUpdate pair. Otherwise the columns go to both
        /// dataGrid1 and m_dtTable.
        /// </summary>
        private void Select_Multi(string _code = "", DataRow tmpRow = null)
        {
            // New columns take visible positions after the existing ones, three per tier.
            int iDefaultColumnCount = dataGrid1.Columns.Count - 1;

            //방어코드
            if (tmpRow != null)
            {
                // Format conditions are cleared before the columns are rebuilt.
                dataview.FormatConditions.Clear();
                //행내용 변경(다시 만들기)
                dataGrid1.Columns.BeginUpdate();
            }


            int j = 0;
            // i counts from 1 while j indexes m_multiDt. The visibility checks use "Multi_Price"
            // and "seq" with i, but the columns are named by seq, so the two agree only when the
            // tier seqs run 1, 2, 3 and so on.
            for (int i = 1; i <= _multipricecnt; i++)
            {
                DataRow _dtrow = m_multiDt.Rows[j];

                //그리드 컬럼 추가
                GridColumn gcolumn = new GridColumn();

                gcolumn.Header = _dtrow["pricename"]; 
                gcolumn.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                gcolumn.FieldName = "Multi_Price" + m_multiDt.Rows[j]["seq"].ToString();
                gcolumn.Name = "Multi_Price" + m_multiDt.Rows[j]["seq"].ToString();
                gcolumn.VisibleIndex = iDefaultColumnCount++;
                gcolumn.Visible = false;
                if (m_multiDt.Rows[j]["hidden"].ToString() == "1")
                    gcolumn.ShowInColumnChooser = false;
                else
                    gcolumn.ShowInColumnChooser = true;

                if (tmpRow != null)
                {
                    if (!bColumnsChoose(gcolumn.FieldName))
                        tmpRow.Table.Columns.Add(gcolumn.FieldName, typeof(double));                    
                }
                else
                {
                    //사용자설정 그리드인 경우 표시여부에 따른 방어
                    if (!bColumnsChoose("Multi_Price" + i.ToString()) && dataGrid1.Columns.GetColumnByFieldName("Multi_Price" + i.ToString()).Visible)
                    {
                        dataGrid1.Columns.Add(gcolumn);
                        m_dtTable.Columns.Add(gcolumn.FieldName, typeof(double));
                        // Price columns show OptPriceDecNum decimals, the same precision
                        // DispRealMPriceInfo uses when rounding type 2 prices.
                        dataGrid1.SetColumnTypeNumber(gcolumn.Name, GVar.ConfigDB.OptPriceDecNum);
                    }
                }

                //그리드 컬럼 추가(수익률)
                GridColumn gcolumn2 = new GridColumn();
                gcolumn2.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                gcolumn2.Header = Properties.Resources.Str00110;
                gcolumn2.FieldName = "percent" + m_multiDt.Rows[j]["seq"].ToString();
                gcolumn2.Name = "percent" + m_multiDt.Rows[j]["seq"].ToString();
                gcolumn2.Width = 80;
                gcolumn2.VisibleIndex = iDefaultColumnCount++;
                // The percent column borrows the buyrate column's editor settings, so both margins
                // display the same way.
                gcolumn2.EditSettings = dataGrid1.Columns["buyrate"].EditSettings;

                if (tmpRow != null)
                {
                    // In row mode, percent columns are added only while buy prices are shown,
                    // which matches PricePct_Multi returning early when they are hidden. Grid mode
                    // always adds them.
                    if (!chkBuypriceHide.IsChecked.GetValueOrDefault())
                    {
                        if (!bColumnsChoose(gcolumn2.FieldName))
                            tmpRow.Table.Columns.Add(gcolumn2.FieldName, typeof(double));
                    }
                }
                else
                {
                    dataGrid1.Columns.Add(gcolumn2);
                    m_dtTable.Columns.Add(gcolumn2.FieldName, typeof(double));
                    dataGrid1.SetColumnTypePercent(gcolumn2.Name, 2);
                }

                //그리드 컬럼 추가 시간차 숨기기
                GridColumn gcolumn3 = new GridColumn();

                gcolumn3.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                gcolumn3.Header = Properties.Resources.Str00117;
                gcolumn3.FieldName = "seq" + m_multiDt.Rows[j]["seq"].ToString();
                gcolumn3.Name = "seq" + m_multiDt.Rows[j]["seq"].ToString();
                // The seq column stays hidden and out of the column chooser. It only holds the
                // tier's sequence for each row.
                gcolumn3.VisibleIndex = iDefaultColumnCount++;
                gcolumn3.Visible = false;
                gcolumn3.ShowInColumnChooser = false;

                if (tmpRow != null)
                {
                    if (!bColumnsChoose(gcolumn3.FieldName))
                        tmpRow.Table.Columns.Add(gcolumn3.FieldName, typeof(int));
                }
                else
                {
                    if (!bColumnsChoose("seq" + i.ToString()) && dataGrid1.Columns.GetColumnByFieldName("seq" + i.ToString()).Visible)
                    {
                        dataGrid1.Columns.Add(gcolumn3);
                        m_dtTable.Columns.Add(gcolumn3.FieldName, typeof(int));
                    }
                }
                j++;
            }

            // EndUpdate closes the BeginUpdate opened above, which happens only in row mode.
            if (tmpRow != null)
            {
                dataGrid1.Columns.EndUpdate();
            }

            // The values are filled only after all columns exist, because Add_MultiPrice writes
            // into the Multi_Price, percent and seq columns.
            Add_MultiPrice(_code, tmpRow);
        }
    }
}

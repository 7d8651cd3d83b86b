/*
 * Builds, fills and updates the extra multi-price, customer-price, storehouse and stock columns of
 * the product find grid, and handles several of its buttons and its checkbox. For each multi-price
 * group, grid columns named "addMutil_" plus seq are made from the rows of m_dtMutilPrice, and
 * matching double columns are added to m_helper.m_dtTable. InDataMutil then queries multi_price
 * and writes each product's price into those columns through DispRealMPriceInfo. The two
 * "addCustP_" columns follow the same path through InitCustPrice, RefreshCustPrice_DtTable and
 * InDataCustPrice, which uses the same price calculation. Grid FieldNames and DataTable column
 * names must match, and the DataTable columns must exist before the InData methods write to them,
 * because the DataRow indexer throws on an unknown column name. RefreshSheetStock and
 * RefreshSheetBLStock_Cp2201 overwrite stock quantity columns in the same table and then accept
 * the changes.
 */
using MjLib;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Media.Animation;
using System.Speech.Synthesis;
using DevExpress.Xpf.Grid;
using MjWpfControls;
using MjWpfForms;
using J3Main.BaseClasses;

namespace J3Main
{
    #region ProductInformalFindWindow
    
    public partial class ProductInformalFindWindow : Window, IFindWindow
    {
        #region SearchProduct 결과 리프레쉬 다중단가 전용
        /// <summary>
        /// Removes every "addMutil_" grid column and adds one per row of m_dtMutilPrice, loading
        /// that table first through InitMutilPrice if needed. If it is still null, the grid is left
        /// with no multi-price columns.
        /// </summary>
        private void RefreshMutilPrice()
        {
            // l1 is the 0-based row index, and the 1-based loop counter i1 only counts. With 3
            // rows, i1 runs 1, 2, 3 while l1 reads rows 0, 1, 2.
            int l1 = 0;

            //다중단가 삭제
            DeleteMutilPrice();

            // The lazy load happens after the delete, so a failed load still leaves the old
            // columns removed.
            if (m_dtMutilPrice == null)
            {
                InitMutilPrice();
                if (m_dtMutilPrice == null)
                    return;
            }

            for (int i1 = 1; i1 <= m_dtMutilPrice.Rows.Count; ++i1)
            {
                DataRow dr = m_dtMutilPrice.Rows[l1];

                // 다중단가 컬럼 추가
                GridColumn bcol = new GridColumn();
                bcol.Header = dr["pricename"].ToString();
                bcol.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                // FieldName is the data binding key. For seq 3 it is "addMutil_3", the same name
                // RefreshMutilPrice_DtTable gives the DataColumn and InDataMutil writes to.
                bcol.FieldName = "addMutil_" + dr["seq"].ToString();
                bcol.Name = "addMutil_" + dr["seq"].ToString();
                bcol.Visible = true;
                bcol.ShowInColumnChooser = true;

                dataGrid1.Columns.Add(bcol);
                // The column is looked up by Name, so Name must be set before this call; amount
                // columns use the configured OptAmtDecNum decimal places.
                dataGrid1.SetColumnTypeNumber(bcol.Name, GVar.ConfigDB.OptAmtDecNum, true, false, true, false);
                l1 = l1 + 1;
            }
        }
        /// <summary>
        /// Works in two passes, collecting matching field names first and removing them afterwards.
        /// Removing inside the forward index loop would shift later columns down and skip some of
        /// them.
        /// </summary>
        private void DeleteMutilPrice()
        {
            string[] strColName = new string[dataGrid1.Columns.Count];

            for (int i1 = 0; i1 <= (dataGrid1.Columns.Count - 1); ++i1)
            {
                strColName[i1] = string.Empty;
                // Length - 1 >= 9 means at least 10 characters, so Substring(0, 9) can't fail, and
                // a bare "addMutil_" with no seq is not matched. For example, "addMutil_1" has
                // length 10 and passes.
                if (dataGrid1.Columns[i1].FieldName.ToString().Length - 1 >= 9)
                {
                    if (dataGrid1.Columns[i1].FieldName.ToString().Substring(0, 9) == "addMutil_")
                    {
                        strColName[i1] = dataGrid1.Columns[i1].FieldName.ToString();
                    }
                }
            }

            for (int i1 = 0; i1 < strColName.Length; ++i1)
            {
                // Slots for columns that don't match stay string.Empty and are skipped.
                if (strColName[i1] != string.Empty)
                {
                    dataGrid1.Columns.Remove(dataGrid1.Columns.GetColumnByFieldName(strColName[i1]));
                }
            }
        }
        /// <summary>
        /// Adds one double column per multi-price row to m_helper.m_dtTable. It must run on a table
        /// that doesn't already have these names, because DataColumnCollection.Add rejects
        /// duplicate column names. When m_helper.m_dtTable is null, the loop still runs but adds
        /// nothing.
        /// </summary>
        private void RefreshMutilPrice_DtTable()
        {
            if (m_dtMutilPrice == null)
            {
                InitMutilPrice();
                if (m_dtMutilPrice == null)
                    return;
            }

            //다중단가 추가
            DataColumn col;

            int i1 = 0;
            for (int i2 = 1; i2 <= m_dtMutilPrice.Rows.Count; ++i2)
            {
                // i1 is the real row index; i2 only counts to Rows.Count.
                DataRow dr = m_dtMutilPrice.Rows[i1];
                // 다중단가 컬럼 추가
                if (m_helper.m_dtTable != null)
                {
                    //다중단가
                    col = new DataColumn("addMutil_" + dr["seq"].ToString(), typeof(double));
                    // Default 0 fills existing rows and any product with no multi-price entry with
                    // 0 instead of DBNull.
                    col.DefaultValue = 0;
                    m_helper.m_dtTable.Columns.Add(col);
                }

                i1 = i1 + 1;
            }
        }
        /// <summary>
        /// Rebuilds the storehouse, multi-price and customer-price grid column groups. A group is
        /// touched only when both its member flag and the matching argument are true; the
        /// non-short-circuit &amp; gives the same result here because the operands are plain bools.
        /// All deletes run before any adds, so the new columns are appended in the order
        /// storehouses, multi-price, customer price.
        /// </summary>
        private void RefreshAddColCombin(bool bStroe, bool bMutil, bool bCustP)
        {
            int i1 = 0;
            int j1 = 0;

            #region 컬럼 리프레쉬
            if (m_bStoreHouses & bStroe)
                DeleteStoreHouses();
            if (m_bMutilPrice & bMutil)
                DeleteMutilPrice();
            if (m_bCustPriceNo & bCustP)
                DeleteCustPrice();

            if (m_bStoreHouses & bStroe)
            {
                // Storehouses load lazily; if the load yields null, the group is skipped silently.
                if (m_dtStoreHouses == null)
                    InitStoreHouses();
                if (m_dtStoreHouses != null)
                {
                    j1 = 0;
                    // 보관창고 컬럼추가
                    for (i1 = 1; i1 <= m_dtStoreHouses.Rows.Count; ++i1)
                    {
                        DataRow dr = m_dtStoreHouses.Rows[j1];
                        // 보관창고 컬럼 추가
                        GridColumn bcol = new GridColumn();
                        // The header is the storehouse name followed by " 재고", and the field name
                        // is "addstore_" plus the storehouse code.
                        bcol.Header = dr["name"]?.ToString() + " 재고";
                        bcol.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                        bcol.FieldName = "addstore_" + dr["code"].ToString();
                        bcol.Name = "addstore_" + dr["code"].ToString();
                        bcol.Visible = true;
                        bcol.ShowInColumnChooser = true;

                        dataGrid1.Columns.Add(bcol);
                        // Stock columns use the quantity decimal setting OptQtyDecNum, while the
                        // price columns below use OptAmtDecNum.
                        dataGrid1.SetColumnTypeNumber(bcol.Name, GVar.ConfigDB.OptQtyDecNum, true, false, true, false);
                        j1 = j1 + 1;
                    }
                }
            }

            if (m_bMutilPrice & bMutil)
            {
                if (m_dtMutilPrice == null)
                    InitMutilPrice();
                if (m_dtMutilPrice != null)
                {
                    j1 = 0;
                    // 다중단가 컬럼추가
                    for (i1 = 1; i1 <= m_dtMutilPrice.Rows.Count; ++i1)
                    {
                        DataRow dr = m_dtMutilPrice.Rows[j1];
                        // 다중단가 컬럼 추가
                        GridColumn bcol = new GridColumn();
                        bcol.Header = dr["pricename"].ToString();
                        bcol.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                        bcol.FieldName = "addMutil_" + dr["seq"].ToString();
                        bcol.Name = "addMutil_" + dr["seq"].ToString();
                        bcol.Visible = true;
                        bcol.ShowInColumnChooser = true;

                        dataGrid1.Columns.Add(bcol);
                        dataGrid1.SetColumnTypeNumber(bcol.Name, GVar.ConfigDB.OptAmtDecNum, true, false, true, false);
                        j1 = j1 + 1;
                    }
                }
            }

            if (m_bCustPriceNo & bCustP)
            {
                // Unlike the other two groups, nothing is loaded here, so InitCustPrice (or
                // RefreshCustPrice_DtTable) must already have filled m_dtCustPriceNo or no
                // customer columns are made.
                if (m_dtCustPriceNo != null)
                {
                    GridColumn bcol;
                    bcol = new GridColumn();
                    bcol.Header = "거래처매입단가";
                    bcol.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                    bcol.FieldName = "addCustP_1";
                    bcol.Name = "addCustP_1";
                    bcol.Visible = true;
                    // Kept out of the column chooser because RefreshCustPrice_DtTable sets these
                    // two columns' visibility from the customer's biztype.
                    bcol.ShowInColumnChooser = false;
                    dataGrid1.Columns.Add(bcol);
                    dataGrid1.SetColumnTypeNumber(bcol.Name, GVar.ConfigDB.OptAmtDecNum, true, false, true, false);
                    bcol = new GridColumn();
                    bcol.Header = "거래처매출단가";
                    bcol.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                    bcol.FieldName = "addCustP_2";
                    bcol.Name = "addCustP_2";
                    bcol.Visible = true;
                    bcol.ShowInColumnChooser = false;
                    dataGrid1.Columns.Add(bcol);
                    dataGrid1.SetColumnTypeNumber(bcol.Name, GVar.ConfigDB.OptAmtDecNum, true, false, true, false);
                }
            }
                #endregion
        }
        #endregion

        #region InDataMutil 다중단가 하단에 뿌려주는 곳
        /// <summary>
        /// Loads every multi-price row for the current ocode whose price name is marked viewyn = 1
        /// and hidden = 0. For each product row in m_helper.m_dtTable, it writes the computed price
        /// into the "addMutil_" column for each of that product's seq values. Products with no
        /// multi-price rows keep their default 0.
        /// </summary>
        private void InDataMutil()
        {
            string strSQL = string.Empty;
            DataTable testtb = null;

            int i1 = 0;

            strSQL = "SELECT a.pcode, a.nidx, a.ocode, a.biztype, a.seq, a.price, a.price_type FROM multi_price AS a";
            strSQL += " LEFT JOIN multi_price_name AS b ON a.biztype = b.biztype AND a.seq = b.seq";
            strSQL += " WHERE";
            strSQL += " a.ocode = " + m_iOcode.ToString();
            strSQL += " AND b.viewyn = 1";
            strSQL += " AND b.hidden = 0";

            // BOTH mode reads the biztype 1 price rows; otherwise the BizMode enum's integer value
            // is used as the biztype.
            if (m_parms.BizMode == BizMode.BOTH)
                strSQL += " AND a.biztype = 1";
            else
                strSQL += " AND a.biztype = " + (int)m_parms.BizMode;

            strSQL += " ORDER BY a.pcode, a.seq";

            testtb = GVar.Db.GetDataTable(strSQL, true, false);

            if (testtb != null)
            {
                if (testtb.Rows.Count > 0)
                {
                    // Requires m_helper.m_dtTable to be non-null and to already have the
                    // "addMutil_" columns from RefreshMutilPrice_DtTable.
                    for (i1 = 0; i1 < m_helper.m_dtTable.Rows.Count; ++i1)
                    {
                        DataRow dr = m_helper.m_dtTable.Rows[i1];

                        if (dr != null)
                        {
                            #region 단가정보
                            // 다중단가 정보
                            DataRow[] dr2 = testtb.Select(" pcode = " + dr["code"].ToString());
                            if (dr2.Length > 0)
                            {
                                foreach (DataRow _dr in dr2)
                                {
                                    int npseq = GMod.ConvertToInt(_dr["seq"].ToString());
                                    // The DataRow indexer throws for an unknown column name rather
                                    // than returning null, so every seq returned by the query
                                    // needs a matching column in the table.
                                    if (dr["addMutil_" + npseq.ToString()] != null)
                                    {
                                        dr["addMutil_" + npseq.ToString()] = DispRealMPriceInfo(dr, _dr);
                                    }
                                }
                            }
                            #endregion 단가정보
                        }
                    }
                }
            }

        }
        /// <summary>
        /// Turns one multi-price row into a display price. price_type 0 uses the stored price as
        /// is, 1 adds it to a base price, and 2 treats it as a percentage of the base price; any
        /// other type returns 0. The base price is taken from the product row given as _dtrow. For
        /// types 1 and 2, the result may then be rounded to a configured unit.
        /// </summary>
        private double DispRealMPriceInfo(DataRow _dtrow, DataRow _dtrow_multi)
        {
            double dResPrice = 0;
            double dMpPrice;
            double dBasePrice = 0;
            int nVatPlus;
            // Starts at 1, so if BizMode matches none of the branches below, the base price is
            // saleprice.
            int nStdMultiPrice = 1;

            // double.Parse and int.Parse throw on empty or non-numeric text, so callers must pass
            // rows that have a real price and price_type.
            dMpPrice = double.Parse(_dtrow_multi["price"].ToString());
            nVatPlus = int.Parse(_dtrow_multi["price_type"].ToString());

            #region 다중단가계산기준
            // BOTH mode uses the Sale setting, the same as SALE mode.
            if (m_parms.BizMode == BizMode.BOTH)
                nStdMultiPrice = int.Parse(GVar.ConfigDB.GetValue("다중단가계산기준Sale", "0"));
            else if (m_parms.BizMode == BizMode.SALE)
                nStdMultiPrice = int.Parse(GVar.ConfigDB.GetValue("다중단가계산기준Sale", "0"));
            else if (m_parms.BizMode == BizMode.BUY)
                nStdMultiPrice = int.Parse(GVar.ConfigDB.GetValue("다중단가계산기준Buy", "0"));

            // Config value 0 uses buyprice, 1 uses saleprice and 2 uses baseprice; any other value
            // leaves the base price at 0.
            switch (nStdMultiPrice)
            {
                case 0:
                    dBasePrice = double.Parse(_dtrow["buyprice"].ToString());
                    break;
                case 1:
                    dBasePrice = double.Parse(_dtrow["saleprice"].ToString());
                    break;
                case 2:
                    dBasePrice = double.Parse(_dtrow["baseprice"].ToString());
                    break;
            }
            #endregion 다중단가계산기준

            #region 다중단가계산
            // Example: with base 1000 and price 50, type 0 gives 50, type 1 gives 1050, and type 2
            // gives 1000 × 0.5 = 500.
            if (nVatPlus == 0)
                dResPrice = dMpPrice;
            else
            if (nVatPlus == 1)
                dResPrice = dBasePrice + dMpPrice;
            else
            if (nVatPlus == 2)
                dResPrice = System.Math.Round(dBasePrice * (dMpPrice / 100), GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero);
            #endregion 다중단가계산

            #region 원단위처리
            #region 원단위처리 변수선언
            int unitNum;
            int unitCalType = 0;
            int unitCalDigit = 0;
            // If either setting fails to parse, it stays 0, and a unit type of 0 turns unit
            // rounding off.
            if (int.TryParse(GVar.ConfigDB.GetValue("원단위처리", "0"), out unitNum))
            {
                unitCalType = unitNum;
            }
            if (int.TryParse(GVar.ConfigDB.GetValue("원단위자리수", "0"), out unitNum))
            {
                unitCalDigit = unitNum;
            }
            #endregion 원단위처리 변수선언

            #region 원단위처리 실행
            // Fixed prices (type 0) are never unit-rounded; only calculated prices are, and only
            // when 원단위처리 is non-zero.
            if (nVatPlus != 0 && unitCalType != 0)
            {
                // The rounding unit is 10 to the power of |digit| + 1, so digit 0 gives 10 and
                // digit 1 gives 100. Example with unit 10 and 1234: type 1 gives 1230, type 2
                // gives 1240 and type 3 gives 1230.
                double unitMultiple = System.Math.Pow(10, System.Math.Abs(unitCalDigit) + 1);

                // Unit types other than 1 to 3 leave the price unchanged.
                switch (unitCalType)
                {
                    // 반올림
                    case 1:
                        dResPrice = (Math.Round(dResPrice / unitMultiple, MidpointRounding.AwayFromZero) * unitMultiple);
                        break;
                    // 올림
                    case 2:
                        dResPrice = (Math.Ceiling(dResPrice / unitMultiple) * unitMultiple);
                        break;
                    // 내림
                    case 3:
                        dResPrice = (Math.Floor(dResPrice / unitMultiple) * unitMultiple);
                        break;
                }
            }
            #endregion 원단위처리 실행
            #endregion 원단위처리

            return dResPrice;
        }
        #endregion InDataMutil 다중단가 하단에 뿌려주는 곳

        #region InDataCustPrice 거래처별매입단가 하단에 뿌려주는 곳
        /// <summary>
        /// Loads the biztype, buy_price_no and sale_price_no of the customer in m_parms.Ccode. A
        /// Ccode of 0 sets m_dtCustPriceNo to null, which makes RefreshCustPrice_DtTable and
        /// InDataCustPrice skip all customer-price work. The query can also return an empty table.
        /// </summary>
        private void InitCustPrice()
        {
            string strSQL = string.Empty;
            if (m_parms.Ccode == 0)
            {
                m_dtCustPriceNo = null;
                return;
            }

            strSQL = "";
            strSQL += "SELECT";
            strSQL += " a.biztype, a.buy_price_no, a.sale_price_no";
            strSQL += " FROM customers AS a";
            strSQL += " WHERE";
            strSQL += " a.code = " + m_parms.Ccode.ToString();

            m_dtCustPriceNo = GVar.Db.GetDataTable(strSQL, true, false);
        }
        /// <summary>
        /// Uses the same two-pass collect-then-remove pattern as DeleteMutilPrice, for the
        /// 9-character "addCustP_" prefix.
        /// </summary>
        private void DeleteCustPrice()
        {
            string[] strColName = new string[dataGrid1.Columns.Count];

            for (int i1 = 0; i1 <= (dataGrid1.Columns.Count - 1); ++i1)
            {
                strColName[i1] = string.Empty;
                if (dataGrid1.Columns[i1].FieldName.ToString().Length - 1 >= 9)
                {
                    if (dataGrid1.Columns[i1].FieldName.ToString().Substring(0, 9) == "addCustP_")
                    {
                        strColName[i1] = dataGrid1.Columns[i1].FieldName.ToString();
                    }
                }
            }

            for (int i1 = 0; i1 < strColName.Length; ++i1)
            {
                if (strColName[i1] != string.Empty)
                {
                    dataGrid1.Columns.Remove(dataGrid1.Columns.GetColumnByFieldName(strColName[i1]));
                }
            }
        }
        /// <summary>
        /// Shows or hides the two customer-price grid columns by the customer's biztype, then adds
        /// the matching double columns to m_helper.m_dtTable. If the customer query returned no
        /// rows, neither step runs.
        /// </summary>
        private void RefreshCustPrice_DtTable()
        {
            if (m_dtCustPriceNo == null)
            {
                InitCustPrice();
                if (m_dtCustPriceNo == null)
                    return;
            }

            if (m_dtCustPriceNo.Rows.Count > 0)
            {
                DataRow dr = m_dtCustPriceNo.Rows[0];
                // biztype 0 shows only the purchase column, 1 only the sales column, and 2 both;
                // any other value leaves visibility as it was.
                if (int.Parse(dr["biztype"].ToString()) == 0)
                {
                    // Expects both grid columns to have been created by RefreshAddColCombin with
                    // bCustP set.
                    dataGrid1.Columns["addCustP_1"].Visible = true;
                    dataGrid1.Columns["addCustP_2"].Visible = false;
                }
                else if (int.Parse(dr["biztype"].ToString()) == 1)
                {
                    dataGrid1.Columns["addCustP_1"].Visible = false;
                    dataGrid1.Columns["addCustP_2"].Visible = true;
                }
                else if (int.Parse(dr["biztype"].ToString()) == 2)
                {
                    dataGrid1.Columns["addCustP_1"].Visible = true;
                    dataGrid1.Columns["addCustP_2"].Visible = true;
                }

                // 거래처 단가 컬럼 추가
                if (m_helper.m_dtTable != null)
                {
                    // Both columns default to 0 and, like the multi-price columns, can only be
                    // added once per table.
                    DataColumn col = new DataColumn("addCustP_1", typeof(double));
                    col.DefaultValue = 0;
                    m_helper.m_dtTable.Columns.Add(col);
                    col = new DataColumn("addCustP_2", typeof(double));
                    col.DefaultValue = 0;
                    m_helper.m_dtTable.Columns.Add(col);
                }
            }
        }
        /// <summary>
        /// Left-joins every product_d row of the current ocode with its multi_price rows. For each
        /// grid row it picks the purchase price matching the customer's buy_price_no and the sales
        /// price matching sale_price_no. Products with no multi_price rows come back with biztype
        /// and seq of -1 through IFNULL, so they only match if a price number is -1.
        /// </summary>
        private void InDataCustPrice()
        {
            if (m_dtCustPriceNo == null)
                return;

            string strSQL = string.Empty;
            DataTable testtb = null;

            int i1 = 0;

            strSQL = "SELECT";
            strSQL += " a.pcode, a.ocode, a.buyprice, a.saleprice, a.baseprice,";
            strSQL += " IFNULL(b.price, '') AS price,";
            strSQL += " IFNULL(b.price_type, '') AS price_type,";
            strSQL += " IFNULL(b.biztype, -1) AS biztype,";
            strSQL += " IFNULL(b.seq, -1) AS seq";
            strSQL += " FROM product_d AS a";
            strSQL += " LEFT JOIN multi_price AS b ON a.pcode = b.pcode AND b.ocode = a.ocode";
            strSQL += " WHERE";
            strSQL += " a.ocode = " + m_iOcode.ToString();

            testtb = GVar.Db.GetDataTable(strSQL, true, false);

            if (testtb != null)
            {
                if (testtb.Rows.Count > 0)
                {
                    // Like InDataMutil, this needs m_helper.m_dtTable and its "addCustP_" columns
                    // to exist.
                    for (i1 = 0; i1 < m_helper.m_dtTable.Rows.Count; ++i1)
                    {
                        DataRow dr = m_helper.m_dtTable.Rows[i1];
                        if (dr != null)
                        {
                            #region 단가정보
                            // 다중단가 정보
                            DataRow[] dr2 = testtb.Select(" pcode = " + dr["code"].ToString() + " AND biztype = 0 AND seq = " + m_dtCustPriceNo.Rows[0]["buy_price_no"].ToString());
                            // Only an exact single match is written; zero or several matches leave
                            // the column at its default 0.
                            if (dr2.Length == 1)
                            {
                                foreach (DataRow _dr in dr2)
                                {
                                    if (dr["addCustP_1"] != null)
                                    {
                                        // The grid row, not the product_d row, is passed as the
                                        // base-price source, so buyprice, saleprice or baseprice
                                        // come from m_helper.m_dtTable.
                                        dr["addCustP_1"] = DispRealMPriceInfo(dr, _dr);
                                    }
                                }
                            }

                            DataRow[] dr3 = testtb.Select(" pcode = " + dr["code"].ToString() + " AND biztype = 1 AND seq = " + m_dtCustPriceNo.Rows[0]["sale_price_no"].ToString());
                            if (dr3.Length == 1)
                            {
                                foreach (DataRow _dr in dr3)
                                {
                                    if (dr["addCustP_2"] != null)
                                    {
                                        dr["addCustP_2"] = DispRealMPriceInfo(dr, _dr);
                                    }
                                }
                            }
                            #endregion 단가정보 
                        }
                    }
                }
            }

        }
        #endregion InDataCustPrice 거래처별매입단가 하단에 뿌려주는 곳

        #region 이벤트
        #region btnMultyQtyChane 수량일괄변경(재고조회창에서만사용)
        /// <summary>
        /// Sets the qty of every selected grid row to one number the user enters. The prompt
        /// defaults to 1, allows no decimals and accepts zero. Nothing happens when no row is
        /// selected or the prompt returns null.
        /// </summary>
        private void btnMultyQtyChane_Click(object sender, RoutedEventArgs e)
        {
            if (dataGrid1.SelectedItems.Count < 1)
            {
                MessageBox.Show(Properties.Resources.Str09210);
                return;
            }

            int? ntmpno = null;

            double ddefault = 1;
            string stitle = "수량을 입력하세요";
            string scaption = "수량입력";
            int nDecimalPointCount = 0;
            bool bAllowZero = true;

            ntmpno = (int?)InputBox.ShowNumeric(this, stitle, ddefault, scaption, nDecimalPointCount, bAllowZero);
            if(ntmpno == null)
            {
                return;
            }
            DataRowView[] selected = null;

            if (dataGrid1.SelectedItems != null)
            {
                // Takes a snapshot of the selection. The cast requires the grid's items to be
                // DataRowView, meaning the grid is bound to a DataView.
                selected = dataGrid1.SelectedItems.Cast<DataRowView>().ToArray();
            }

            if (selected != null)
            {
                foreach (DataRowView dr in selected)
                {
                    // Each row gets the same value; the nullable int is stored in the qty column.
                    dr.Row["qty"] = ntmpno;
                }
            }
        }
        #endregion

        #region 빠른세트등록
        private void btnAddSet_Click(object sender, RoutedEventArgs e)
        {
            // Quick set registration only runs when the AddonMarsaYn option is on.
            if (!GVar.ConfigDB.AddonMarsaYn)
                return;

            DataAddSet();
        }

        /// <summary>
        /// Opens ProductSetSaveWindow in add-new mode with this window as owner, and pre-sets its
        /// category if one is chosen in cmbProduct. Returns true after a confirmed save, and then
        /// adds the new set's row to the grid through RefreshSheetRow. Returns false if the dialog
        /// is cancelled.
        /// </summary>
        private bool DataAddSet()
        {
            string strSQL = string.Empty;
            string strCode = string.Empty;

            //Popup window
            ProductSetSaveWindow Set_Reg_Form = new ProductSetSaveWindow(SaveMode.ADDNEW, 1, "");
            Set_Reg_Form.Owner = this;

            // 조회창에서 분류를 선택한 경우
            if (cmbProduct.SelectedIndex > 0)
            {
                strSQL = "SELECT a.code FROM product_category AS a";
                // Backslashes and single quotes in the selected value are doubled before it is
                // placed inside the quoted SQL literal.
                strSQL += " WHERE a.code2 = '" + cmbProduct.SelectedValue?.ToString().Replace("\\", "\\\\").Replace("'", "''") + "'";
                strSQL += " AND a.lv = 2";
                strCode = GVar.Db.ExecuteScalar(strSQL, false);

                // An empty result leaves Cate_code unset; a non-numeric result would make
                // int.Parse throw.
                if (strCode != "")
                {
                    Set_Reg_Form.Cate_code = int.Parse(strCode);
                }
            }

            if (Set_Reg_Form.ShowDialog() == true)
            {
                string strNewCode = Set_Reg_Form.Code;
                RefreshSheetRow(strNewCode, SaveMode.ADDNEW);
            }
            else
            {
                return false;
            }
            return true;
        }
        #endregion

        #region BL 숨김
        private void chkViewBL_Click(object sender, RoutedEventArgs e)
        {
            // Stores the checkbox state under "BL숨김" as the text of a nullable bool ("True",
            // "False", or empty when null), then clicks the query button so the search runs again
            // with the new setting.
            m_cfgForm.SetValue("BL숨김", chkViewBL.IsChecked.ToString());
            // 조회 버튼 클릭 이벤트 발생
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        /// <summary>
        /// Writes blqty on every row of m_helper.m_dtTable from GetCp2201BLQty, using the row's
        /// pcode and a scode argument. That argument is 0 when stock sharing is on; otherwise it is
        /// the ocode of the first row, which is used for all rows.
        /// </summary>
        private void RefreshSheetBLStock_Cp2201()
        {
            if (m_helper.m_dtTable == null)
                return;

            if (m_helper.m_dtTable.Rows.Count == 0)
                return;

            int nScode = 0;
            if (GVar.ConfigDB.OptUseStockShare == false)
                nScode = (int)m_helper.m_dtTable.Rows[0]["ocode"];

            foreach (DataRow dr in m_helper.m_dtTable.Rows)
            {
                dr["blqty"] = DbObject.StockCurrentTable.GetCp2201BLQty((Int32)dr["pcode"], nScode);
            }

            // Resets all row states to Unchanged so the filled quantities don't show up as pending
            // edits.
            m_helper.m_dtTable.AcceptChanges();
        }

        /// <summary>
        /// 창고 재고량
        /// </summary>
        /// <param name="_code"></param>
        private void RefreshSheetStock(string _code = "")
        {
            // Copies current stock from stock_current into jqty (and keepqty when AddonChltmdans
            // is on) for rows with stock management turned on. When _code is given, the query is
            // limited to that one product.
            if (m_helper.m_dtTable == null) return;

            long lCode;
            // A non-empty _code must parse as a number, or the method returns without changes; an
            // empty _code refreshes every product.
            if (_code != "" && !long.TryParse(_code, out lCode))
                return;

            string strSql = string.Empty;


            // With shared stock, quantities are summed across businesses, either for the current
            // storehouse or for all storehouses, and ocode is reported as 1. In the
            // all-storehouses case, scode is reported as 1 too.
            if (GVar.ConfigDB.OptUseStockShare)//사업체간 재고공유
            {
                if (m_bAllScodeUse == false)
                {
                    strSql = "SELECT a.pcode, 1 AS ocode, a.scode, SUM(qty) AS qty";
                    strSql += " FROM stock_current AS a";
                    strSql += " WHERE";
                    strSql += " a.scode = " + m_parms.Scode.ToString();
                    if (_code != "")
                        strSql += " AND a.pcode = " + _code;
                    strSql += " GROUP BY a.pcode, a.scode";
                }
                else
                {
                    strSql = "SELECT a.pcode, 1 AS ocode, 1 AS scode, SUM(qty) AS qty";
                    strSql += " FROM stock_current AS a";
                    if (_code != "")
                        strSql += " WHERE a.pcode = " + _code;
                    strSql += " GROUP BY a.pcode ";
                }
            }
            else if (GVar.ConfigDB.AddonWms)
            {
                // In WMS mode, the current storehouse and business are summed per product.
                strSql = "SELECT a.pcode, a.ocode, a.scode, SUM(a.qty) AS qty FROM stock_current AS a";
                strSql += " WHERE";
                strSql += " a.scode = " + m_parms.Scode.ToString();
                strSql += " AND a.ocode = " + m_iOcode.ToString();
                if (_code != "")
                    strSql += " AND a.pcode = " + _code;
                strSql += " GROUP BY a.pcode, a.ocode, a.scode";
            }
            else
            {
                if (m_bAllScodeUse == false)
                {
                    // Without WMS or sharing, rows for the current storehouse and business are
                    // read as they are, without SUM.
                    strSql = "SELECT a.pcode, a.ocode, a.scode, a.qty";
                    strSql += " FROM stock_current AS a";
                    strSql += " WHERE";
                    strSql += " a.scode = " + m_parms.Scode.ToString();
                    strSql += " AND a.ocode = " + m_iOcode.ToString();
                    if (_code != "")
                        strSql += " AND a.pcode = " + _code;
                }
                else
                {
                    // All storehouses of the current business are summed, with ocode and scode
                    // filled in from the current values.
                    strSql = "SELECT a.pcode, " + m_iOcode.ToString() + " AS ocode, " + m_parms.Scode.ToString() + " AS scode, SUM(qty) AS qty";
                    strSql += " FROM stock_current AS a";
                    strSql += " WHERE";
                    strSql += " a.ocode = " + m_iOcode.ToString();
                    if (_code != "")
                        strSql += " AND a.pcode = " + _code;
                    strSql += " GROUP BY a.pcode ";
                }
            }

            if (GVar.ConfigDB.AddonChltmdans)
            {
                // Wraps the stock query to compute keepqty. Quantities from sale_request rows of
                // the last GetKeepQtyBaseDays days in the four statuses are subtracted, and set
                // products count as their child products times child_qty. Reservation rows carry
                // ocode 1 and scode 1, so only stock rows with those values are joined, and the
                // CASE deducts only when scode = 1. Example: qty 50 with 5 requested, 3 confirmed,
                // 2 pack-started and 0 packed gives keepqty 40.
                strSql =
                    " SELECT z.*" +
                    ", CASE WHEN z.scode = 1 THEN IFNULL(z.qty, 0) - (IFNULL(sr.request_qty, 0) + IFNULL(sr.confirm_qty, 0) + IFNULL(sr.packstart_qty, 0) + IFNULL(sr.packdone_qty, 0)) ELSE IFNULL(z.qty, 0) END AS keepqty" +
                    " FROM (" + strSql + ") AS z" +
                    " LEFT JOIN (" +
                    " SELECT pcode, 1 AS ocode, 1 AS scode" +
                    " , SUM(request_qty) AS request_qty, SUM(confirm_qty) AS confirm_qty" +
                    " , SUM(packstart_qty) AS packstart_qty, SUM(packdone_qty) AS packdone_qty" +
                    " , SUM(non_qty_s) AS non_qty_s" +
                    " FROM (" +
                    " SELECT a.pcode" +
                    string.Format(" , SUM(CASE WHEN a.status = {0}  THEN a.qty ELSE 0 END) AS request_qty", (int)DbObject.SaleRequestTable.SlipStatus.SALE_REQUEST) +
                    string.Format(" , SUM(CASE WHEN a.status = {0}  THEN a.qty ELSE 0 END) AS confirm_qty", (int)DbObject.SaleRequestTable.SlipStatus.SALE_CONFIRM) +
                    string.Format(" , SUM(CASE WHEN a.status = {0} THEN a.qty ELSE 0 END) AS packstart_qty", (int)DbObject.SaleRequestTable.SlipStatus.PACK_START) +
                    string.Format(" , SUM(CASE WHEN a.status = {0} THEN a.qty ELSE 0 END) AS packdone_qty", (int)DbObject.SaleRequestTable.SlipStatus.PACK_DONE) +
                    " , 0 AS non_qty_s" +
                    " FROM sale_request AS a" +
                    " INNER JOIN product_m AS p ON (a.pcode=p.code AND p.set_yn=0)" +
                    " WHERE a.dealdate >= CURDATE() - INTERVAL " + GMod.GetKeepQtyBaseDays().ToString() + " DAY" +
                    " GROUP BY a.pcode" +
                    " UNION ALL" +
                    " SELECT ps.child_pcode AS pcode" +
                    string.Format(" , SUM(CASE WHEN a.status = {0}  THEN a.qty * ps.child_qty ELSE 0 END) AS request_qty", (int)DbObject.SaleRequestTable.SlipStatus.SALE_REQUEST) +
                    string.Format(" , SUM(CASE WHEN a.status = {0}  THEN a.qty * ps.child_qty ELSE 0 END) AS confirm_qty", (int)DbObject.SaleRequestTable.SlipStatus.SALE_CONFIRM) +
                    string.Format(" , SUM(CASE WHEN a.status = {0} THEN a.qty * ps.child_qty ELSE 0 END) AS packstart_qty", (int)DbObject.SaleRequestTable.SlipStatus.PACK_START) +
                    string.Format(" , SUM(CASE WHEN a.status = {0} THEN a.qty * ps.child_qty ELSE 0 END) AS packdone_qty", (int)DbObject.SaleRequestTable.SlipStatus.PACK_DONE) +
                    " , 0 AS non_qty_s" +
                    " FROM sale_request AS a" +
                    " INNER JOIN product_m AS p ON (a.pcode=p.code AND p.set_yn=1)" +
                    " INNER JOIN product_set AS ps ON a.pcode=ps.parent_pcode" +
                    " WHERE a.dealdate >= CURDATE() - INTERVAL " + GMod.GetKeepQtyBaseDays().ToString() + " DAY" +
                    " GROUP BY ps.child_pcode" +
                    ") AS z" +
                    " GROUP BY pcode" +
                    " ) AS sr ON z.pcode=sr.pcode AND z.ocode=sr.ocode AND z.scode=sr.scode";
            }

            DataTable dt = GVar.Db.GetDataTable(strSql, true, false);

            if (dt == null)
                return;

            try
            {
                // The primary key on pcode lets Rows.Find look up each product directly; duplicate
                // pcode values would fail here and go to the catch.
                GVar.Db.CreateTablePrimaryKey(dt, "pcode");

                foreach (DataRow dr in m_helper.m_dtTable.Rows)
                {
                    // Products without stock management keep their jqty unchanged.
                    if ((bool)dr["stock_mng_yn"] == true)
                    {
                        var dr2 = dt.Rows.Find(dr["code"]);
                        // A product with no stock row also keeps its old jqty instead of being
                        // reset to 0.
                        if (dr2 != null)
                        {
                            dr["jqty"] = dr2["qty"];

                            if (GVar.ConfigDB.AddonChltmdans)
                            {
                                dr["keepqty"] = dr2["keepqty"];
                            }

                            // Accepting each updated row keeps these refreshed quantities from
                            // counting as user changes.
                            dr.AcceptChanges();
                        }
                    }
                }

                dt.Dispose();
            }
            catch { dt.Dispose(); }
        }
        #endregion
        #endregion
    }
    #endregion ProductInformalFindWindow
}

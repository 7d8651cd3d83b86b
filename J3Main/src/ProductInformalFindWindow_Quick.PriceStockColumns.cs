/*
 * Adds product columns to the find window's grid that are built at run time, one per warehouse
 * stock level, one per multi-price level and two for customer prices. Each column is linked to the
 * grid's backing table m_helper.m_dtTable by a name prefix (addstore_, addMutil_ or addCustP_)
 * followed by a warehouse code or price seq. RefreshAddColCombin removes and re-adds the grid
 * columns, the *_DtTable methods add matching double columns with default 0 to the table, and the
 * InData* methods query the database and write values into those columns. The InData* writes need
 * those table columns to exist first. The lookup tables m_dtStoreHouses, m_dtMutilPrice and
 * m_dtCustPriceNo are loaded on first use, and StoreCompare and MutilCompare check them against
 * their _Back copies.
 */
using DevExpress.Xpf.Charts;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace J3Main
{
    /// <summary>
    /// ProductInformalFindWindow_Quick.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductInformalFindWindow_Quick : Window, J3Main.BaseClasses.IFindWindow
    {
        #region private void DeleteStoreHouses() : 기존 창고 컬럼 삭제
        /// <summary>
        /// Removes every grid column whose field name starts with "addstore_" and is longer than
        /// the 9-character prefix. Names are collected in a first pass and removed in a second,
        /// because removing inside the index loop would shift later columns down and skip some.
        /// </summary>
        private void DeleteStoreHouses()
        {

            // One slot per current column; a slot left as an empty string means keep that column.
            string[] DeleteColumList = new string[dataGrid1.Columns.Count];
            for (int i = 0; i <= dataGrid1.Columns.Count - 1; i++)
            {
                DeleteColumList[i] = string.Empty;
                if (dataGrid1.Columns[i].FieldName.ToString().Length > 9)
                {
                    if (dataGrid1.Columns[i].FieldName.ToString().Substring(0, 9) == "addstore_")
                    {
                        DeleteColumList[i] = dataGrid1.Columns[i].FieldName.ToString();
                    }
                }
            }

            // Looks each column up again by field name, so the indexes from the first pass are no
            // longer needed after earlier removals.
            for (int i = 0; i < DeleteColumList.Length; i++)
            {
                if (DeleteColumList[i] != string.Empty)
                {
                    dataGrid1.Columns.Remove(dataGrid1.Columns.GetColumnByFieldName(DeleteColumList[i]));
                }
            }
        }
        #endregion

        #region private void InDataStore() : 재고 추가
        /// <summary>
        /// Fills the per-warehouse stock columns of each stock-managed product row with the
        /// quantity from stock_current.
        /// </summary>
        private void InDataStore()
        {
            string sql = string.Empty;
            string searchStr = string.Empty;
            DataTable dtStore = null;

            // Without stock sharing, only this window's ocode rows are read. With sharing,
            // quantities are summed over all ocodes for each product and warehouse pair. For
            // example, 5 in one ocode and 3 in another give 8.
            if (GVar.ConfigDB.OptUseStockShare == false)
            {
                sql = "SELECT a.pcode, a.ocode, a.scode, a.qty FROM stock_current AS a";
                sql += " WHERE a.ocode = " + m_iOcode.ToString();
            }
            else
            {
                sql = "SELECT a.pcode, a.scode, SUM(a.qty) AS qty FROM stock_current AS a";
                sql += " GROUP BY a.pcode, a.scode";
            }

            dtStore = GVar.Db.GetDataTable(sql, true, false);

            if (dtStore != null && dtStore.Rows.Count > 0)
            {
                // Needs the addstore_ columns that RefreshStoreHouses_DtTable adds, because the
                // row indexer is written by column name.
                for (int i = 0; i < m_helper.m_dtTable.Rows.Count; i++)
                {
                    DataRow dtrow = m_helper.m_dtTable.Rows[i];

                    // Rows whose stock_mng_yn is false keep the column default of 0.
                    if (((bool)dtrow["stock_mng_yn"]) == true)
                    {
                        for (int j = 0; j < m_dtStoreHouses.Rows.Count; j++)
                        {
                            searchStr = string.Empty;
                            if (GVar.ConfigDB.OptUseStockShare == true)
                            {
                                // In shared mode the summed rows have no ocode column, so an
                                // always-true term lets the following " AND ..." parts join on.
                                searchStr += " 1=1 ";
                            }
                            else
                            {
                                searchStr = searchStr + " ocode = " + m_iOcode.ToString();
                            }
                            searchStr = searchStr + " AND scode = " + m_dtStoreHouses.Rows[j]["code"].ToString();
                            searchStr = searchStr + " AND pcode = " + dtrow["pcode"].ToString();
                            DataRow[] dtrow_store = dtStore.Select(searchStr);
                            // A quantity is written only when exactly one row matches; with no
                            // match the cell stays 0.
                            if (dtrow_store.Length == 1)
                            {
                                dtrow["addstore_" + m_dtStoreHouses.Rows[j]["code"].ToString()] = double.Parse(dtrow_store[0]["qty"].ToString());
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds one double column per warehouse, named "addstore_" plus the warehouse code and
        /// defaulting to 0, to the grid's backing table. The table must not already hold these
        /// names, because DataColumnCollection.Add rejects a duplicate.
        /// </summary>
        private void RefreshStoreHouses_DtTable()
        {
            if (m_dtStoreHouses == null)
            {
                // InitStoreHouses loads the warehouse list on demand; if it is still null
                // afterwards, no columns are added.
                InitStoreHouses();
                if (m_dtStoreHouses == null)
                {
                    return;
                }
            }

            int i = 0;

            // j only counts iterations from 1 to Count; i is the actual 0-based row index.
            for (int j = 1; j <= m_dtStoreHouses.Rows.Count; j++)
            {
                DataRow dtrow = m_dtStoreHouses.Rows[i];
                if (m_helper.m_dtTable != null)
                {
                    DataColumn newColumn = new DataColumn("addstore_" + dtrow["code"].ToString(), typeof(double));
                    newColumn.DefaultValue = 0;
                    m_helper.m_dtTable.Columns.Add(newColumn);
                }
                i += 1;
            }
        }
        #endregion

        #region chkViewZero_Click - 재고0 제외 체크 클릭
        /// <summary>
        /// Saves the exclude-zero-stock choice and then reruns the search.
        /// </summary>
        private void chkViewZero_Click(object sender, RoutedEventArgs e)
        {
            // The setting goes to the parent form's config when there is one, otherwise to this
            // window's own config. The value is the nullable bool's text.
            if (m_cfgForm_Parent != null)
            {
                m_cfgForm_Parent.SetValue("재고0제외", chkViewZero.IsChecked.ToString());
            }
            else
            {
                m_cfgForm.SetValue("재고0제외", chkViewZero.IsChecked.ToString());
            }
            // Raising Click on the query button runs the same path as a user click, so the list
            // reflects the new setting right away.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
        #endregion

        #region private void InitMutilPrice() : 다중단가 조회
        /// <summary>
        /// 다중단가 조회
        /// </summary>
        private void InitMutilPrice(bool _bBack = false)
        {
            string sql = string.Empty;

            sql = "";
            sql += "SELECT a.seq,";
            // A level with no name gets a generated label: the '다중단가' prefix followed by its seq,
            // so seq 3 shows as 다중단가3.
            sql += " CASE a.pricename WHEN '' THEN CONCAT('다중단가', CAST(a.seq AS CHAR)) ELSE a.pricename END AS pricename, a.hidden";
            sql += " FROM";
            // The join only matches name rows with hidden = 0. A level without such a row gets
            // viewyn 0 from IFNULL and is dropped by the outer viewyn = 1 filter.
            sql += " (SELECT a.ocode, a.biztype, IFNULL(b.pricename, '') AS pricename, a.seq, IFNULL(b.viewyn, 0) AS viewyn, b.hidden";
            sql += " FROM multi_price AS a";
            sql += " LEFT JOIN multi_price_name AS b ON a.biztype = b.biztype AND a.seq = b.seq";
            sql += " AND b.hidden = 0";
            sql += " WHERE";
            sql = sql + " a.ocode = " + m_iOcode.ToString();

            // BizMode.BOTH reads the biztype 1 levels; any other mode uses the enum's integer
            // value as the biztype.
            if (m_parms.BizMode == BizMode.BOTH)
            {
                sql += " AND a.biztype = 1";
            }
            else
            {
                sql = sql + " AND a.biztype = " + ((int)m_parms.BizMode).ToString();
            }

            sql += " GROUP BY a.ocode, a.biztype, IFNULL(b.pricename, ''), a.seq, IFNULL(b.viewyn, 1), b.hidden) AS a";
            sql += " WHERE";
            sql += " a.viewyn = 1";
            sql += " ORDER BY a.seq ASC";

            if (!_bBack)
            {
                m_dtMutilPrice = GVar.Db.GetDataTable(sql, true, false);
            }
            else
            {
                m_dtMutilPrice_Back = GVar.Db.GetDataTable(sql, true, false);
            }
        }

        
        /// <summary>
        /// Rebuilds the addMutil_ grid columns from m_dtMutilPrice, loading it first if needed. Old
        /// columns are deleted first, so calling this again does not duplicate them.
        /// </summary>
        private void RefreshMutilPrice()
        {
            int i = 0;

            DeleteMutilPrice();

            if (m_dtMutilPrice == null)
            {
                InitMutilPrice();
                if (m_dtMutilPrice == null)
                {
                    return;
                }
            }

            for (int j = 1; j <= m_dtMutilPrice.Rows.Count; j++)
            {
                DataRow dtrow = m_dtMutilPrice.Rows[i];

                // FieldName must equal the table column name that RefreshMutilPrice_DtTable
                // creates ("addMutil_" plus seq) for the grid to bind the values.
                GridColumn newColumn = new GridColumn();
                newColumn.Header = dtrow["pricename"].ToString();
                newColumn.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                newColumn.FieldName = "addMutil_" + dtrow["seq"].ToString();
                newColumn.Name = "addMutil_" + dtrow["seq"].ToString();
                newColumn.Visible = true;
                newColumn.ShowInColumnChooser = true;

                dataGrid1.Columns.Add(newColumn);

                // Price columns are formatted with the amount decimal setting, while stock columns
                // use the quantity setting.
                dataGrid1.SetColumnTypeNumber(newColumn.Name, GVar.ConfigDB.OptAmtDecNum, true, false, true, false);

                i += 1;
            }


        }

        /// <summary>
        /// Same two-pass removal as DeleteStoreHouses, for columns whose field name starts with
        /// "addMutil_".
        /// </summary>
        private void DeleteMutilPrice() //기존 다중단가 컬럼 삭제
        {
            
            string[] DeleteColumList = new string[dataGrid1.Columns.Count];
            for (int i = 0; i <= dataGrid1.Columns.Count - 1; i++)
            {
                DeleteColumList[i] = string.Empty;
                if (dataGrid1.Columns[i].FieldName.ToString().Length > 9)
                {
                    if (dataGrid1.Columns[i].FieldName.ToString().Substring(0, 9) == "addMutil_")
                    {
                        DeleteColumList[i] = dataGrid1.Columns[i].FieldName.ToString();
                    }
                }
            }

            for (int i = 0; i < DeleteColumList.Length; i++)
            {
                if (DeleteColumList[i] != string.Empty)
                {
                    dataGrid1.Columns.Remove(dataGrid1.Columns.GetColumnByFieldName(DeleteColumList[i]));
                }
            }
        }

        /// <summary>
        /// Adds one double column per price level, named "addMutil_" plus seq and defaulting to 0,
        /// to the backing table. InDataMutil later fills these columns.
        /// </summary>
        private void RefreshMutilPrice_DtTable()
        {
            if (m_dtMutilPrice == null)
            {
                InitMutilPrice();
                if (m_dtMutilPrice == null)
                {
                    return;
                }
            }

            int i = 0;

            for (int j = 1; j <= m_dtMutilPrice.Rows.Count; j++)
            {
                DataRow dtrow = m_dtMutilPrice.Rows[i];
                if (m_helper.m_dtTable != null)
                {
                    DataColumn newColumn = new DataColumn("addMutil_" + dtrow["seq"].ToString(), typeof(double));
                    newColumn.DefaultValue = 0;
                    m_helper.m_dtTable.Columns.Add(newColumn);
                }
                i += 1;
            }
        }
        #endregion


        #region private void RefreshAddColCombin(bool bStroe, bool bMutil, bool bCustP) : 추가 컬럼 새로고침
        /// <summary>
        /// 추가 컬럼 새로고침
        /// </summary>
        private void RefreshAddColCombin(bool bStroe, bool bMutil, bool bCustP)
        {
            // j indexes rows from 0 while i only counts from 1 to Count, in both loops below.
            int j = 0;
            int i = 0;

            #region 컬럼 제거
            // Each group is touched only when the window has that feature enabled (m_b* flag) and
            // the caller asks for it. All removals run before any additions, so a refresh replaces
            // the columns instead of stacking copies.
            if (m_bStoreHouses && bStroe)
            {
                DeleteStoreHouses();
            }
            if (m_bMutilPrice && bMutil)//기존 다중단가 컬럼 삭제
            {
                DeleteMutilPrice();
            }
            if (m_bCustPriceNo && bCustP)
            {
                DeleteCustPrice();
            }
            #endregion

            #region 컬럼 추가
            if (m_bStoreHouses && bStroe)//재고 추가
            {
                // The warehouse list is loaded only once and then reused.
                if (m_dtStoreHouses == null)
                {
                    InitStoreHouses();
                }

                if (m_dtStoreHouses != null)
                {
                    j = 0;
                    for (i = 1; i <= m_dtStoreHouses.Rows.Count; i++)
                    {
                        DataRow dtrow = m_dtStoreHouses.Rows[j];

                        GridColumn newColumn = new GridColumn();
                        // The header is the warehouse name followed by " 재고"; the field name uses
                        // the warehouse code.
                        newColumn.Header = dtrow["name"]?.ToString() + " 재고";
                        newColumn.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                        newColumn.FieldName = "addstore_" + dtrow["code"].ToString();
                        newColumn.Name = "addstore_" + dtrow["code"].ToString();
                        newColumn.Visible = true;
                        newColumn.ShowInColumnChooser = true;

                        dataGrid1.Columns.Add(newColumn);

                        dataGrid1.SetColumnTypeNumber(newColumn.Name, GVar.ConfigDB.OptQtyDecNum, true, false, true, false);

                        j += 1;
                    }
                }

            }

            if (m_bMutilPrice && bMutil)//다중단가 컬럼 추가
            {

                // When m_bMPGridChangeYn is set, the cached price levels are discarded and
                // reloaded from the database. Otherwise they are loaded only if not yet present.
                if (m_bMPGridChangeYn == true)
                {
                    m_dtMutilPrice = null;
                    InitMutilPrice();
                }
                else if (m_dtMutilPrice == null)
                {
                    InitMutilPrice();
                }

                if (m_dtMutilPrice != null)
                {
                    j = 0;
                    for (i = 1; i <= m_dtMutilPrice.Rows.Count; i++)
                    {
                        DataRow dtrow = m_dtMutilPrice.Rows[j];

                        GridColumn newColumn = new GridColumn();
                        newColumn.Header = dtrow["pricename"].ToString();
                        newColumn.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                        newColumn.FieldName = "addMutil_" + dtrow["seq"].ToString();
                        newColumn.Name = "addMutil_" + dtrow["seq"].ToString();
                        newColumn.Visible = true;
                        newColumn.ShowInColumnChooser = true;

                        dataGrid1.Columns.Add(newColumn);

                        dataGrid1.SetColumnTypeNumber(newColumn.Name, GVar.ConfigDB.OptAmtDecNum, true, false, true, false);
                        j += 1;
                    }
                }
            }

            if (m_bCustPriceNo && bCustP)
            {
                // The two customer price columns are added only when a customer's price numbers
                // were loaded. They stay out of the column chooser, and RefreshCustPrice_DtTable
                // later decides which of them is visible.
                if (m_dtCustPriceNo != null)
                {
                    GridColumn newColumn1 = new GridColumn();
                    newColumn1.Header = "거래처매입단가";
                    newColumn1.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                    newColumn1.FieldName = "addCustP_1";
                    newColumn1.Name = "addCustP_1";
                    newColumn1.Visible = true;
                    newColumn1.ShowInColumnChooser = false;
                    dataGrid1.Columns.Add(newColumn1);
                    dataGrid1.SetColumnTypeNumber(newColumn1.Name, GVar.ConfigDB.OptAmtDecNum, true, false, true, false);

                    GridColumn newColumn2 = new GridColumn();
                    newColumn2.Header = "거래처매출단가";
                    newColumn2.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                    newColumn2.FieldName = "addCustP_2";
                    newColumn2.Name = "addCustP_2";
                    newColumn2.Visible = true;
                    newColumn2.ShowInColumnChooser = false;
                    dataGrid1.Columns.Add(newColumn2);
                    dataGrid1.SetColumnTypeNumber(newColumn2.Name, GVar.ConfigDB.OptAmtDecNum, true, false, true, false);
                }
            }
            #endregion

        }
        #endregion

        #region private void InDataMutil() : 다중단가 데이터 추가
        /// <summary>
        /// Computes each product's price for every visible price level and writes it into the
        /// matching addMutil_ column.
        /// </summary>
        private void InDataMutil()
        {
            string sql = string.Empty;
            string searchStr = string.Empty;
            DataTable dtMulti = null;
            int i = 0;

            sql = "SELECT a.pcode, a.nidx, a.ocode, a.biztype, a.seq, a.price, a.price_type FROM multi_price AS a";
            sql += " LEFT JOIN multi_price_name AS b ON a.biztype = b.biztype AND a.seq = b.seq";
            sql += " AND b.hidden = 0";
            sql += " WHERE";
            sql = sql + " a.ocode = " + m_iOcode.ToString();
            // Because this filter is in the WHERE clause, only multi_price rows that have a
            // matching visible, non-hidden name row are returned.
            sql += " AND b.viewyn = 1";

            // Uses the same biztype choice as InitMutilPrice, so the rows read here match the
            // columns built from it.
            if (m_parms.BizMode == BizMode.BOTH)
            {
                sql += " AND a.biztype = 1";
            }
            else
            {
                sql = sql + " AND a.biztype = " + ((int)m_parms.BizMode).ToString();
            }
            sql += " ORDER BY a.pcode, a.seq";


            dtMulti = GVar.Db.GetDataTable(sql, true, false);

            if (dtMulti != null && dtMulti.Rows.Count > 0)
            {
                i = 0;

                for (; i < m_helper.m_dtTable.Rows.Count; i++)
                {
                    DataRow dtrow = m_helper.m_dtTable.Rows[i];
                    // Product rows are matched on their "code" column against multi_price.pcode.
                    searchStr = " pcode = " + dtrow["code"].ToString();
                    DataRow[] dtrow_multi = dtMulti.Select(searchStr);
                    if (dtrow_multi.Length > 0)
                    {
                        foreach (DataRow drRow in dtrow_multi)
                        {
                            // The seq picks the target column; a product with levels 1 and 3 fills
                            // addMutil_1 and addMutil_3, and the others stay 0.
                            int seq = GMod.ConvertToInt(drRow["seq"].ToString());
                            if (dtrow["addMutil_" + seq.ToString()] != null)
                            {
                                dtrow["addMutil_" + seq.ToString()] = DispRealMPriceInfo(dtrow, drRow);
                            }
                        }
                    }
                }
            }

        }
        /// <summary>
        /// Turns one multi_price row into the final price, using the product row's buy, sale or
        /// base price as the reference. For example, price_type 2 with price 85 and a reference of
        /// 10000 gives 8500.
        /// </summary>
        private double DispRealMPriceInfo(DataRow _dtrow, DataRow _dtrow_multi)
        {
            double savePrice = 0;
            double refPrice = 0;
            double price = 0;
            int price_type;
            int refBase = 1;

            price = double.Parse(_dtrow_multi["price"].ToString());
            price_type = int.Parse(_dtrow_multi["price_type"].ToString());

            // The config key chooses which product price is the reference. BOTH uses the sale
            // setting, as SALE does. Any refBase value other than 0, 1 or 2 leaves the reference
            // at 0.
            if (m_parms.BizMode == BizMode.BOTH)
            {
                refBase = int.Parse(GVar.ConfigDB.GetValue("다중단가계산기준Sale", "0"));
            }
            else if (m_parms.BizMode == BizMode.SALE)
            {
                refBase = int.Parse(GVar.ConfigDB.GetValue("다중단가계산기준Sale", "0"));
            }
            else if (m_parms.BizMode == BizMode.BUY)
            {
                refBase = int.Parse(GVar.ConfigDB.GetValue("다중단가계산기준Buy", "0"));
            }

            switch (refBase)
            {
                case 0:
                    refPrice = double.Parse(_dtrow["buyprice"].ToString());
                    break;
                case 1:
                    refPrice = double.Parse(_dtrow["saleprice"].ToString());
                    break;
                case 2:
                    refPrice = double.Parse(_dtrow["baseprice"].ToString());
                    break;
            }

            // price_type 0 is an absolute price and is used as is. Type 1 adds price to the
            // reference, so 10000 + 500 = 10500. Type 2 takes price as a percentage of the
            // reference, rounded half away from zero to OptPriceDecNum decimals.
            if (price_type == 0)
            {
                savePrice = price;
            }
            else if (price_type == 1)
            {
                savePrice = refPrice + price;
            }
            else if (price_type == 2)
            {
                savePrice = Math.Round(refPrice * (price / 100), GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero);
            }

            int sConfigValue;

            int item_price_proc = 0;
            int itempriceProcValue = 0;

            // These two settings use TryParse and fall back to 0 on non-numeric text, unlike the
            // reference setting above, which uses int.Parse.
            if (int.TryParse(GVar.ConfigDB.GetValue("원단위처리", "0"), out sConfigValue))
            {
                item_price_proc = sConfigValue;
            }

            if (int.TryParse(GVar.ConfigDB.GetValue("원단위자리수", "0"), out sConfigValue))
            {
                itempriceProcValue = sConfigValue;
            }

            //원단위 처리
            if (price_type != 0 && item_price_proc != 0)
            {
                // The step is 10 to the power of (|digits| + 1), so a digit setting of 0 gives 10
                // and 1 gives 100.
                double procBase = Math.Pow(10, (Math.Abs(itempriceProcValue) + 1)); //원단위 처리 자리수

                // With step 10 and 12345: mode 1 rounds 1234.5 to 1235 and gives 12350, mode 2
                // takes the ceiling and also gives 12350, mode 3 takes the floor and gives 12340.
                // Any other mode leaves the value unchanged.
                switch (item_price_proc)
                {
                    case 1: //반올림
                        savePrice = (Math.Round((savePrice / procBase), MidpointRounding.AwayFromZero)) * procBase; //원단위 처리 적용
                        break;
                    case 2: //절대값 올림
                        savePrice = (Math.Ceiling((savePrice / procBase))) * procBase; //원단위 처리 적용
                        break;
                    case 3: //절대값 내림
                        savePrice = (Math.Floor(savePrice / procBase)) * procBase; //원단위 처리 적용
                        break;
                    default:
                        break;
                }
            }

            return savePrice;
        }
        #endregion

        #region private void InitCustPrice() : 거래처별단가명(거래처별 단가번호)
        /// <summary>
        /// Loads the selected customer's biztype and its buy and sale price level numbers from
        /// customers.
        /// </summary>
        private void InitCustPrice()
        {
            string sql = string.Empty;

            // Ccode 0 means no customer is selected. The table is cleared to null so that
            // RefreshCustPrice_DtTable and InDataCustPrice both do nothing.
            if (m_parms.Ccode == 0)
            {
                m_dtCustPriceNo = null;
                return;
            }

            sql = "";
            sql += "SELECT";
            sql += " a.biztype, a.buy_price_no, a.sale_price_no";
            sql += " FROM customers AS a";
            sql += " WHERE";
            sql = sql + " a.code = " + m_parms.Ccode.ToString();

            m_dtCustPriceNo = GVar.Db.GetDataTable(sql, true, false);
        }
        #endregion

        #region private void DeleteCustPrice() : 거래처별 단가 컬럼 삭제
        /// <summary>
        /// Same two-pass removal as DeleteStoreHouses, for columns whose field name starts with
        /// "addCustP_".
        /// </summary>
        private void DeleteCustPrice()
        {
            string[] DeleteColumList = new string[dataGrid1.Columns.Count];
            for (int i = 0; i <= dataGrid1.Columns.Count - 1; i++)
            {
                DeleteColumList[i] = string.Empty;
                if (dataGrid1.Columns[i].FieldName.ToString().Length > 9)
                {
                    if (dataGrid1.Columns[i].FieldName.ToString().Substring(0, 9) == "addCustP_")
                    {
                        DeleteColumList[i] = dataGrid1.Columns[i].FieldName.ToString();
                    }
                }
            }

            for (int i = 0; i < DeleteColumList.Length; i++)
            {
                if (DeleteColumList[i] != string.Empty)
                {
                    dataGrid1.Columns.Remove(dataGrid1.Columns.GetColumnByFieldName(DeleteColumList[i]));
                }
            }
        }

        /// <summary>
        /// Uses the customer's biztype to set which customer price columns are visible, then adds
        /// their two backing columns to the table. Expects the addCustP_1 and addCustP_2 grid
        /// columns to exist already from RefreshAddColCombin.
        /// </summary>
        private void RefreshCustPrice_DtTable()
        {
            if (m_dtCustPriceNo == null)
            {
                InitCustPrice();
                if (m_dtCustPriceNo == null)
                {
                    return;
                }
            }

            // Only the first customer row is used. If the query returned no rows, neither
            // visibility nor table columns change.
            if (m_dtCustPriceNo.Rows.Count > 0)
            {
                DataRow dtrow_custprice = m_dtCustPriceNo.Rows[0];
                // biztype 0 shows only the buy price column, 1 shows only the sale price column,
                // and 2 shows both.
                if (int.Parse(dtrow_custprice["biztype"].ToString()) == 0)
                {
                    dataGrid1.Columns["addCustP_1"].Visible = true;
                    dataGrid1.Columns["addCustP_2"].Visible = false;
                }
                else if (int.Parse(dtrow_custprice["biztype"].ToString()) == 1)
                {
                    dataGrid1.Columns["addCustP_1"].Visible = false;
                    dataGrid1.Columns["addCustP_2"].Visible = true;
                }
                else if (int.Parse(dtrow_custprice["biztype"].ToString()) == 2)
                {
                    dataGrid1.Columns["addCustP_1"].Visible = true;
                    dataGrid1.Columns["addCustP_2"].Visible = true;
                }
                // Both double columns are added whatever the visibility, so InDataCustPrice can
                // write either one.
                if (m_helper.m_dtTable != null)
                {
                    DataColumn newColumn = new DataColumn("addCustP_1", typeof(double));
                    newColumn.DefaultValue = 0;
                    m_helper.m_dtTable.Columns.Add(newColumn);

                    DataColumn newColumn2 = new DataColumn("addCustP_2", typeof(double));
                    newColumn2.DefaultValue = 0;
                    m_helper.m_dtTable.Columns.Add(newColumn2);
                }
            }
        }

        /// <summary>
        /// Fills addCustP_1 with the price from the customer's buy price level and addCustP_2 with
        /// the price from its sale price level, computed by DispRealMPriceInfo.
        /// </summary>
        private void InDataCustPrice()
        {
            if (m_dtCustPriceNo == null)
            {
                return;
            }


            string sql = string.Empty;
            DataTable dtMutilStore = null;
            int i = 0;

            sql = "SELECT";
            sql += " a.pcode, a.ocode, a.buyprice, a.saleprice, a.baseprice,";
            sql += " IFNULL(b.price, '') AS price,";
            sql += " IFNULL(b.price_type, '') AS price_type,";
            // Products with no multi_price row get biztype and seq of -1, so the biztype 0 and 1
            // filters below never select them.
            sql += " IFNULL(b.biztype, -1) AS biztype,";
            sql += " IFNULL(b.seq, -1) AS seq";
            sql += " FROM product_d AS a";
            sql += " LEFT JOIN multi_price AS b ON a.pcode = b.pcode AND b.ocode = a.ocode";
            sql += " WHERE";
            sql = sql + " a.ocode = " + m_iOcode.ToString();

            dtMutilStore = GVar.Db.GetDataTable(sql, true, false);

            if (dtMutilStore != null && dtMutilStore.Rows.Count > 0)
            {
                i = 0;
                for (; i < m_helper.m_dtTable.Rows.Count; i++)
                {
                    DataRow dtrow = m_helper.m_dtTable.Rows[i];
                    // The buy price comes from the biztype 0 level whose seq equals buy_price_no.
                    // A value is written only when exactly one row matches.
                    string searchstr = " pcode = " + dtrow["code"].ToString() + " AND biztype = 0 AND seq = " + m_dtCustPriceNo.Rows[0]["buy_price_no"].ToString();
                    DataRow[] temparr = dtMutilStore.Select(searchstr);
                    if (temparr.Length == 1)
                    {
                        foreach (DataRow drRow in temparr)
                        {
                            if (dtrow["addCustP_1"] != null)
                            {
                                dtrow["addCustP_1"] = DispRealMPriceInfo(dtrow, drRow);
                            }
                        }
                    }
                    // Same lookup for the sale price, using biztype 1 and sale_price_no.
                    searchstr = " pcode = " + dtrow["code"].ToString() + " AND biztype = 1 AND seq = " + m_dtCustPriceNo.Rows[0]["sale_price_no"].ToString();
                    DataRow[] temparr2 = dtMutilStore.Select(searchstr);
                    if (temparr2.Length == 1)
                    {
                        foreach (DataRow drRow in temparr2)
                        {
                            if (dtrow["addCustP_2"] != null)
                            {
                                dtrow["addCustP_2"] = DispRealMPriceInfo(dtrow, drRow);
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region private bool StoreCompare() : 창고 변경 여부
        /// <summary>
        /// Returns false when the warehouse list differs from the backup, else true.
        /// </summary>
        private bool StoreCompare() //창고 변경 여부
        {
            bool sucessYn = true;
            // Row counts are checked first; after that, Except with DataRowComparer.Default
            // compares field values. Except is run in both directions because a row present in
            // only one table shows up in just one of the two results.
            if (m_dtStoreHouses != null && m_dtStoreHouses_Back != null)
            {
                if (m_dtStoreHouses.Rows.Count != m_dtStoreHouses_Back.Rows.Count)
                {
                    return false;
                }

                IEnumerable<DataRow> differenceQuery =
                  m_dtStoreHouses.AsEnumerable().Except(m_dtStoreHouses_Back.AsEnumerable(), DataRowComparer.Default);
                IEnumerable<DataRow> differenceQuery_two =
                  m_dtStoreHouses_Back.AsEnumerable().Except(m_dtStoreHouses.AsEnumerable(), DataRowComparer.Default);
                int diffTotalCount = differenceQuery.Count() + differenceQuery_two.Count();
                if (diffTotalCount > 0)
                {
                    return false;
                }

            }
            else
            {
                // When either table is null, no comparison is made and the method returns true.
                if (m_dtStoreHouses_Back == null && m_dtStoreHouses_Back == null)
                {
                    sucessYn = true;
                }
            }

            return sucessYn;
        }
        #endregion

        /// <summary>
        /// Returns false when the price level list differs from the backup, else true.
        /// </summary>
        private bool MutilCompare() //다중단가 변경 여부
        {
            bool sucessYn = true;


            // Compares m_dtMutilPrice with the copy InitMutilPrice(true) loads into
            // m_dtMutilPrice_Back. It uses the same count check and two-way, value-based Except as
            // StoreCompare.
            if (m_dtMutilPrice != null && m_dtMutilPrice_Back != null)
            {
                if (m_dtMutilPrice.Rows.Count != m_dtMutilPrice_Back.Rows.Count)
                {
                    return false;
                }

                IEnumerable<DataRow> differenceQuery =
                  m_dtMutilPrice.AsEnumerable().Except(m_dtMutilPrice_Back.AsEnumerable(), DataRowComparer.Default);
                IEnumerable<DataRow> differenceQuery_two =
                  m_dtMutilPrice_Back.AsEnumerable().Except(m_dtMutilPrice.AsEnumerable(), DataRowComparer.Default);
                int diffTotalCount = differenceQuery.Count() + differenceQuery_two.Count();
                if (diffTotalCount > 0)
                {
                    return false;
                }
            }
            else
            {
                // As in StoreCompare, a null on either side skips the comparison, and the result
                // stays true.
                if (m_dtMutilPrice == null && m_dtMutilPrice_Back == null)
                {
                    sucessYn = true;
                }
            }

            return sucessYn;
        }
    }
}

/*
 * Adds extra grid columns for per-warehouse stock, multi-tier prices and customer price tiers, and
 * fills them with values for each product row. Each group follows the same pattern: a lookup table
 * is loaded lazily from the database, matching grid columns are created with a fixed field-name
 * prefix plus a code or sequence, and double columns with the same names are added to
 * m_helper.m_dtTable. The In* methods then read the source rows and write values into those table
 * columns. A fill step only succeeds if the table columns for that group were added first, and
 * removal works by finding columns through their field-name prefix.
 */
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace J3Main
{
    /// <summary>
    /// WPF::ProductFindWindow_Quick.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductFindWindow_Quick : Window, BaseClasses.IFindWindow
    {
        /// <summary>
        /// Rebuilds the per-warehouse stock columns: it first removes any earlier ones so repeated
        /// calls do not stack duplicates, then adds one numeric column per warehouse row. Each
        /// column's FieldName matches the DataColumn name created in RefreshStoreHouses_DtTable,
        /// which is how the grid binds to the stock value.
        /// </summary>
        private void RefreshStoreHouses()
        {
            //이전에 초기화된 추가 칼럼을  삭제 함.
            int nGridColumnCount = dataGrid1.Columns.Count;//원래의 컬럼수 기억함.
            int nRowCount = dataGrid1.Columns.Count;//원래의 컬럼수 기억함.
            int nIdx = 0;
            DeleteStoreHouses();

            // The warehouse list is loaded only on first use. The second check stops here if
            // loading still produced no table, which leaves the grid with no stock columns at all.
            if (m_dtStoreHouses == null)  InitStoreHouses(false);
            if (m_dtStoreHouses == null) return;

            // nLoop only counts from 1 to Rows.Count, while nIdx walks the rows from 0, so each
            // warehouse row is visited once in table order.
            for (int nLoop = 1; nLoop <= m_dtStoreHouses.Rows.Count; nLoop++)
            {
                DataRow drTemp = m_dtStoreHouses.Rows[nIdx];
                GridColumn gridcolumn = new GridColumn();
                gridcolumn.Header = drTemp["name"].ToString() + " 재고";
                gridcolumn.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
                // The key is built as the prefix plus the warehouse code, for example code 3 gives
                // "addstore_3". DeleteStoreHouses and InDataStore rely on this exact form.
                gridcolumn.FieldName = "addstore_" + drTemp["code"].ToString();
                gridcolumn.Name = "addstore_" + drTemp["code"].ToString();
                gridcolumn.Visible = true;
                gridcolumn.ShowInColumnChooser = true;
                dataGrid1.Columns.Add(gridcolumn);
                // Formats the column as a quantity, using the configured number of quantity
                // decimals.
                dataGrid1.SetColumnTypeNumber(gridcolumn.Name, GVar.ConfigDB.OptQtyDecNum); //수량                 
                nIdx++;

            }
        }

        /// <summary>
        /// Removes every grid column whose FieldName starts with "addstore_" and is longer than
        /// that 9-character prefix. A column named exactly "addstore_" is therefore kept.
        /// </summary>
        private void DeleteStoreHouses()
        {
            string[] delete_column;
            //추가적인 컬럼은 완전삭제
            //창고수만큼 추가된 columns 만큼 삭제
            delete_column = new string[dataGrid1.Columns.Count];
            for (int LOOP = 0; LOOP <= dataGrid1.Columns.Count - 1; LOOP++)
            {
                delete_column[LOOP] = "";
                if (dataGrid1.Columns[LOOP].FieldName.ToString().Length > 9
                    && dataGrid1.Columns[LOOP].FieldName.ToString().Substring(0, 9) == "addstore_")
                {
                    delete_column[LOOP] = dataGrid1.Columns[LOOP].FieldName.ToString();
                }
            }
            // Empty slots stand for columns that are kept. Each collected name is looked up again
            // by field name, so the removal does not depend on the earlier indexes.
            for (int LOOP = 0; LOOP < delete_column.Length; LOOP++)
            {
                if (delete_column[LOOP] != "")
                    dataGrid1.Columns.Remove(dataGrid1.Columns.GetColumnByFieldName(delete_column[LOOP]));

            }
        }

        /// <summary>
        /// Fills the "addstore_&lt;code&gt;" columns of m_helper.m_dtTable with the current stock
        /// for each product and warehouse. It expects RefreshStoreHouses_DtTable to have added
        /// those columns and m_dtStoreHouses to be loaded.
        /// </summary>
        private void InDataStore()
        {
            string strDatabase = "";
            string strTable = "";
            string strWhere = "";
            DataTable dtTemp = null;

            // Without stock sharing, stock is read per row for this m_iOcode only. With sharing,
            // quantities are summed per product and warehouse across every ocode, so that result
            // set has no ocode column.
            if (!GVar.ConfigDB.OptUseStockShare) //창고 공유시 창고별 구분 할 필요는 없다.
            {
                strTable = " SELECT a.pcode, a.ocode, a.scode, a.qty FROM " + "stock_current" + " AS a"; ;
                strTable += " WHERE a.ocode = " + m_iOcode.ToString();

            }
            else
            { //창고 공유시 창고별 구분 할 필요는 없다.
                strTable = " SELECT a.pcode, a.scode, SUM(a.qty) AS qty FROM " + "stock_current" + " AS a";
                strTable += " GROUP BY a.pcode, a.scode"; ;
            }

            dtTemp = GVar.Db.GetDataTable(strTable);
            // If no stock rows exist, the table is left unchanged and every stock cell keeps its
            // column default of 0.
            if (dtTemp == null || dtTemp.Rows.Count <= 0) return; //재고테이블에 데이터가 없음.

            //m_helper.m_dtTable 에 드래그 추가
            for (int nCntD = 0; nCntD < m_helper.m_dtTable.Rows.Count; nCntD++)
            {
                int nCntRD;
                DataRow drD = m_helper.m_dtTable.Rows[nCntD];
                // The cast requires stock_mng_yn to hold a bool. Products that do not manage stock
                // are skipped and show the default 0.
                if ((bool)drD["stock_mng_yn"] == false) continue;  //드래그 재고 관리 안하면 제외
                for (nCntRD = 0; nCntRD < m_dtStoreHouses.Rows.Count; nCntRD++)
                {
                    strWhere = "";
                    if (GVar.ConfigDB.OptUseStockShare) //공유 창고 일시는 창고만 비교
                    {
                        // "1=1" is a placeholder that lets the " AND ..." parts below be appended
                        // the same way in both modes. In shared mode it also has to leave out
                        // ocode, because the grouped result has no such column.
                        strWhere += " 1=1 ";
                    }
                    else
                    {
                        strWhere += " ocode = " + m_iOcode.ToString();
                    }
                    strWhere += " AND scode = " + m_dtStoreHouses.Rows[nCntRD]["code"].ToString();
                    strWhere += " AND pcode = " + drD["pcode"].ToString();
                    // DataTable.Select runs the filter in memory against the stock rows already
                    // fetched, so no database call is made per cell. For example, ocode 1,
                    // warehouse 3 and product 1001 become " ocode = 1 AND scode = 3 AND pcode =
                    // 1001".
                    DataRow[] dr = dtTemp.Select(strWhere);
                    // A value is written only for exactly one matching row. If there are no
                    // matches, or several, the cell keeps its current value.
                    if (dr.Length == 1)
                    {
                        drD["addstore_" + m_dtStoreHouses.Rows[nCntRD]["code"].ToString()] = double.Parse(dr[0]["qty"].ToString());
                    }
                }

            }
        }

        /// <summary>
        /// Adds one double column named "addstore_&lt;code&gt;" per warehouse to
        /// m_helper.m_dtTable, with a default of 0. DataColumnCollection.Add throws if the name
        /// already exists, so this must run only once for each table instance.
        /// </summary>
        private void RefreshStoreHouses_DtTable()
        {
            if (m_dtStoreHouses == null) InitStoreHouses(false);
            if (m_dtStoreHouses == null) return;
            int nIdx = 0;
            for (int nLoop = 1; nLoop <= m_dtStoreHouses.Rows.Count; nLoop++)
            {
                DataRow drTemp = m_dtStoreHouses.Rows[nIdx];
                // The null check runs for each warehouse. When the data table is missing, the loop
                // simply adds nothing.
                if (m_helper.m_dtTable != null)
                {
                    {
                        DataColumn dtCol = new DataColumn("addstore_" + drTemp["code"].ToString(), typeof(double));
                        dtCol.DefaultValue = 0;
                        m_helper.m_dtTable.Columns.Add(dtCol);
                    }
                }
                nIdx++;
            }
        }

        /// <summary>
        /// Saves the zero-stock checkbox state under the "재고0제외" key as "True", "False" or "" (when
        /// IsChecked is null). It then raises a Click on btnQuery so the search runs again with the
        /// new setting.
        /// </summary>
        private void chkViewZero_Click(object sender, RoutedEventArgs e)
        {
            // A parent form's configuration takes precedence when one is present. Otherwise the
            // window's own configuration is used.
            if (m_cfgForm_Parent != null)
            {
                m_cfgForm_Parent.SetValue("재고0제외", this.chkViewZero.IsChecked.ToString());
            }
            else
            {
                m_cfgForm.SetValue("재고0제외", this.chkViewZero.IsChecked.ToString());
            }

            btnQuery.RaiseEvent(new System.Windows.RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
        }

        #region 다중단가    
        /// <summary>
        /// Loads the visible multi-price tiers for m_iOcode and the current business mode as (seq,
        /// pricename) rows ordered by seq. _bBack chooses whether the result goes into
        /// m_dtMutilPrice or into the separate m_dtMutilPrice_Back.
        /// </summary>
        private void InitMutilPrice(bool _bBack = false)
        {
            string strTable = "";

            strTable = "";
            strTable += "SELECT a.seq,";

            // Tiers with no name get a generated label of the fixed prefix plus the sequence
            // number. For example, seq 2 with a blank name is shown as "다중단가2".
            strTable += " CASE a.pricename WHEN '' THEN CONCAT('다중단가', CAST(a.seq AS CHAR)) ELSE a.pricename END AS pricename";
            strTable += " FROM";
            // The inner query turns a missing name row into an empty pricename and a viewyn of 0.
            // Because the outer WHERE keeps only viewyn = 1, tiers with no visible name row are
            // dropped.
            strTable += " (SELECT a.ocode, a.biztype, IFNULL(b.pricename, '') AS pricename, a.seq, IFNULL(b.viewyn, 0) AS viewyn, b.hidden";
            strTable += " FROM multi_price AS a";
            strTable += " LEFT JOIN multi_price_name AS b ON a.biztype = b.biztype AND a.seq = b.seq";
            // hidden = 0 is part of the join condition, not the WHERE clause. A hidden name row
            // therefore behaves like a missing one instead of removing the multi_price row early.
            strTable += " AND b.hidden = 0";
            strTable += " WHERE";
            strTable += " a.ocode = " + m_iOcode.ToString();
            // BOTH mode reads the tiers for biztype 1. Any other mode uses its own enum value as
            // the biztype.
            if (this.m_parms.BizMode == BizMode.BOTH)
            {
                strTable += " AND a.biztype = 1";
            }
            else
            {
                strTable += " AND a.biztype = " + ((int)this.m_parms.BizMode).ToString();
            }
           
            strTable += " GROUP BY a.ocode, a.biztype, IFNULL(b.pricename, ''), a.seq, IFNULL(b.viewyn, 1), b.hidden) AS a";
            strTable += " WHERE";
            strTable += " a.viewyn = 1";
            strTable += " ORDER BY a.seq ASC";

            if (!_bBack) m_dtMutilPrice = GVar.Db.GetDataTable(strTable);
            else m_dtMutilPrice_Back = GVar.Db.GetDataTable(strTable);
        }

        /// <summary>
        /// Rebuilds the multi-price grid columns the same way RefreshStoreHouses does, but names
        /// them "addMutil_&lt;seq&gt;", uses the tier name as the header, and formats them with the
        /// configured number of amount decimals.
        /// </summary>
        private void RefreshMutilPrice()
        {
            int nGridColumnCount = dataGrid1.Columns.Count;//원래의 컬럼수 기억함.
            int nRowCount = dataGrid1.Columns.Count;//원래의 컬럼수 기억함.
            int nIdx = 0;
            // Old "addMutil_" columns are removed first so that calling this again does not add
            // duplicate columns.
            DeleteMutilPrice();

            if (m_dtMutilPrice == null) InitMutilPrice(false);
            if (m_dtMutilPrice == null) return;

            for (int nLoop = 1; nLoop <= m_dtMutilPrice.Rows.Count; nLoop++)
            {
                DataRow drTemp = m_dtMutilPrice.Rows[nIdx];
                GridColumn gridcolumn = new GridColumn();
                gridcolumn.Header = drTemp["pricename"].ToString() ;
                gridcolumn.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
                gridcolumn.FieldName = "addMutil_" + drTemp["seq"].ToString();
                gridcolumn.Name = "addMutil_" + drTemp["seq"].ToString();
                gridcolumn.Visible = true;
                gridcolumn.ShowInColumnChooser = true;
                dataGrid1.Columns.Add(gridcolumn);
                dataGrid1.SetColumnTypeNumber(gridcolumn.Name, GVar.ConfigDB.OptAmtDecNum);               
                nIdx++;
            }
        }

        /// <summary>
        /// Uses the same two-pass prefix removal as DeleteStoreHouses, here for columns whose
        /// FieldName starts with "addMutil_".
        /// </summary>
        private void DeleteMutilPrice()
        {
            string[] delete_column;
            //추가적인 컬럼은 완전삭제
            delete_column = new string[dataGrid1.Columns.Count];
            for (int LOOP = 0; LOOP <= dataGrid1.Columns.Count - 1; LOOP++)
            {
                delete_column[LOOP] = "";
                if (dataGrid1.Columns[LOOP].FieldName.ToString().Length > 9
                    && dataGrid1.Columns[LOOP].FieldName.ToString().Substring(0, 9) == "addMutil_")
                {
                    delete_column[LOOP] = dataGrid1.Columns[LOOP].FieldName.ToString();
                }
            }
            for (int LOOP = 0; LOOP < delete_column.Length; LOOP++)
            {
                if( delete_column[LOOP] !="" )
                dataGrid1.Columns.Remove(dataGrid1.Columns.GetColumnByFieldName(delete_column[LOOP]));

            }
        }

        /// <summary>
        /// Adds a double column "addMutil_&lt;seq&gt;" with default 0 to m_helper.m_dtTable for
        /// each tier. InDataMutil writes into these columns, so they must exist before it runs, and
        /// as with Add in general, repeating this on the same table throws.
        /// </summary>
        private void RefreshMutilPrice_DtTable()
        {
            if (m_dtMutilPrice == null) InitMutilPrice(false);
            if (m_dtMutilPrice == null) return;
            int nIdx = 0;
            for (int nLoop = 1; nLoop <= m_dtMutilPrice.Rows.Count; nLoop++)
            {
                DataRow drTemp = m_dtMutilPrice.Rows[nIdx];
                if (m_helper.m_dtTable != null)
                {
                
                    {
                        DataColumn dtCol = new DataColumn("addMutil_" + drTemp["seq"].ToString(), typeof(double));
                        dtCol.DefaultValue = 0;
                        m_helper.m_dtTable.Columns.Add(dtCol);
                    }
                }
                nIdx++;
            }
        }

        /// <summary>
        /// Rebuilds any mix of the three extra column groups in one pass. Each group runs only when
        /// both its member switch and its argument are true. All requested groups are deleted
        /// before any are added, so the columns appear in the order stock, multi-price, customer
        /// price. Groups that are not requested keep their current columns.
        /// </summary>
        private void RefreshAddColCombin(bool bStroe, bool bMutil, bool bCustP)
        {
            int nIdx = 0;
            int nLoop = 0;

            if ((m_bStoreHouses && bStroe)) DeleteStoreHouses();
            if ((m_bMutilPrice && bMutil)) DeleteMutilPrice();
            if ((m_bCustPriceNo && bCustP)) DeleteCustPrice();

            if (m_bStoreHouses && bStroe)
            {
                if (m_dtStoreHouses == null) InitStoreHouses(false);
                if (m_dtStoreHouses != null)
                {
                    nIdx = 0;
                    for (nLoop = 1; nLoop <= m_dtStoreHouses.Rows.Count; nLoop++)
                    {
                        DataRow drTemp = m_dtStoreHouses.Rows[nIdx];
                        GridColumn gridcolumn = new GridColumn();
                        gridcolumn.Header = drTemp["name"].ToString() + " 재고";
                        gridcolumn.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
                        gridcolumn.FieldName = "addstore_" + drTemp["code"].ToString();
                        gridcolumn.Name = "addstore_" + drTemp["code"].ToString();
                        gridcolumn.Visible = true;
                        gridcolumn.ShowInColumnChooser = true;
                        dataGrid1.Columns.Add(gridcolumn);
                        dataGrid1.SetColumnTypeNumber(gridcolumn.Name, GVar.ConfigDB.OptQtyDecNum); //수량
                        nIdx++;

                    }
                }
            }

            if (m_bMutilPrice && bMutil)
            {
                // When m_bMPGridChangeYn is set, the cached tier list is dropped and reloaded, so
                // changed tier names or visibility show up. Otherwise the cache is reused and is
                // loaded only if it is missing.
                if (m_bMPGridChangeYn)
                {
                    m_dtMutilPrice = null;
                    InitMutilPrice(false);
                }
                else  if (m_dtMutilPrice == null) InitMutilPrice(false);

                if (m_dtMutilPrice != null)
                {
                    nIdx = 0;
                    for (nLoop = 1; nLoop <= m_dtMutilPrice.Rows.Count; nLoop++)
                    {
                        DataRow drTemp = m_dtMutilPrice.Rows[nIdx];
                        GridColumn gridcolumn = new GridColumn();
                        gridcolumn.Header = drTemp["pricename"].ToString();
                        gridcolumn.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
                        gridcolumn.FieldName = "addMutil_" + drTemp["seq"].ToString();
                        gridcolumn.Name = "addMutil_" + drTemp["seq"].ToString();
                        gridcolumn.Visible = true;
                        gridcolumn.ShowInColumnChooser = true;
                        dataGrid1.Columns.Add(gridcolumn);
                        dataGrid1.SetColumnTypeNumber(gridcolumn.Name, GVar.ConfigDB.OptAmtDecNum);
                        nIdx++;
                    }
                }
            }

            // The customer price columns are added only after InitCustPrice has produced a table.
            // They are hidden from the column chooser, and RefreshCustPrice_DtTable later decides
            // which of the two is visible.
            if (m_bCustPriceNo && bCustP && m_dtCustPriceNo !=null)
            {
                //거래처 매입단가
                GridColumn gridcolumn = new GridColumn();
                gridcolumn.Header = "거래처매입단가";
                gridcolumn.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
                gridcolumn.FieldName = "addCustP_1";
                gridcolumn.Name = "addCustP_1";
                gridcolumn.Visible = true;
                gridcolumn.ShowInColumnChooser = false;
                dataGrid1.Columns.Add(gridcolumn);
                dataGrid1.SetColumnTypeNumber(gridcolumn.Name, GVar.ConfigDB.OptAmtDecNum);

                //거래처 매출단가
                gridcolumn = new GridColumn();
                gridcolumn.Header = "거래처매출단가";
                gridcolumn.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
                gridcolumn.FieldName = "addCustP_2";
                gridcolumn.Name = "addCustP_2";
                gridcolumn.Visible = true;
                gridcolumn.ShowInColumnChooser = false;
                dataGrid1.Columns.Add(gridcolumn);
                dataGrid1.SetColumnTypeNumber(gridcolumn.Name, GVar.ConfigDB.OptAmtDecNum);

            }

        }
        /// <summary>
        /// Fills the "addMutil_&lt;seq&gt;" columns of each product row in m_helper.m_dtTable with
        /// the computed tier price. It matches products by the row's "code" against pcode, and
        /// takes seq from each price row to pick the column.
        /// </summary>
        private void InDataMutil()
        {
            string strDatabase = "";
            string strTable = "";
            string strWhere = "";
            DataTable dtTemp = null;
            int nColCnt = 0;

            strTable = "SELECT a.pcode, a.nidx, a.ocode, a.biztype, a.seq, a.price, a.price_type FROM multi_price AS a";
            strTable += " LEFT JOIN multi_price_name AS b ON a.biztype = b.biztype AND a.seq = b.seq";
            strTable += " AND b.hidden = 0";
            strTable += " WHERE";
            strTable += " a.ocode = " + m_iOcode.ToString();
            // This condition on the left-joined table keeps only price rows that have a name row
            // with viewyn 1. Rows without a name row have a NULL viewyn and are filtered out.
            strTable += " AND b.viewyn = 1";
            if (this.m_parms.BizMode == BizMode.BOTH)
            {
                strTable += " AND a.biztype = 1";
            }
            else
            {
                strTable += " AND a.biztype = " + ((int)this.m_parms.BizMode).ToString();
            }
           
            strTable += " ORDER BY a.pcode, a.seq";
            dtTemp = GVar.Db.GetDataTable(strTable);
            if (dtTemp == null || dtTemp.Rows.Count <= 0) return;

            //m_helper.m_dtTable 에 드래그 추가
            for (int nCntD = 0; nCntD < m_helper.m_dtTable.Rows.Count; nCntD++)
            {
                DataRow drD = m_helper.m_dtTable.Rows[nCntD];
                strWhere = "";
                strWhere += " pcode = " + drD["code"].ToString();
                DataRow[] dr = dtTemp.Select(strWhere);
                // Products without any tier rows are skipped and keep the column default of 0.
                if (dr.Length <= 0) continue;  //드래그에 다중단가가 없음.( pcode 에 해당하는것이 하나도 없음.)
                foreach (DataRow drTemp in dr)
                {
                    // The seq becomes the column suffix, for example seq 2 writes "addMutil_2".
                    // The column has to exist in m_helper.m_dtTable, which is why
                    // RefreshMutilPrice_DtTable must run first.
                    int nMultiColNum = GMod.ConvertToInt(drTemp["seq"].ToString());
                    if (drD["addMutil_" + nMultiColNum.ToString()] != null)
                    {
                        drD["addMutil_" + nMultiColNum.ToString()] = DispRealMPriceInfo(drD, drTemp);
                    }
                }
            }
        }

        /// <summary>
        /// Computes one displayed price from a product row (_dtrow, which supplies buyprice,
        /// saleprice or baseprice) and a price-rule row (_dtrow_multi, which supplies price and
        /// price_type). The rule's amount is applied to a base price, and for computed prices the
        /// result is then rounded to the configured unit.
        /// </summary>
        private double DispRealMPriceInfo(DataRow _dtrow, DataRow _dtrow_multi)
        {
            double pirce = 0;
            double base_ = 0;
            double sum_ = 0;
            int buy_sale_bu;
            // This stays 1, meaning saleprice, only when BizMode is none of BOTH, SALE or BUY. In
            // the other modes it is replaced by the configured code, which defaults to 0.
            int buy_sale_bu_base = 1; // 매출 기준 

            //다중단가 설정값
            sum_ = double.Parse(_dtrow_multi["price"].ToString());
            buy_sale_bu = int.Parse(_dtrow_multi["price_type"].ToString()); //가산 형태 0:금액, 1:가산, 2:할증
            if (this.m_parms.BizMode == BizMode.BOTH)
            {
                buy_sale_bu_base = int.Parse(GVar.ConfigDB.GetValue("다중단가계산기준Sale", "0")); //가산/할증일때 기준 Code (0:매입단가, 1:매출단가, 2:기준단가)
            }
            else if (this.m_parms.BizMode == BizMode.SALE)
            {
                buy_sale_bu_base = int.Parse(GVar.ConfigDB.GetValue("다중단가계산기준Sale", "0")); //가산/할증일때 기준 Code (0:매입단가, 1:매출단가, 2:기준단가)
            }
            else if (this.m_parms.BizMode == BizMode.BUY)
            {
                buy_sale_bu_base = int.Parse(GVar.ConfigDB.GetValue("다중단가계산기준Buy", "0")); //가산/할증일때 기준 Code (0:매입단가, 1:매출단가, 2:기준단가)
            }
            // If the configured code is not 0, 1 or 2, base_ stays 0. In that case the
            // added-amount form returns just sum_ and the percentage form returns 0.
            switch (buy_sale_bu_base)
            {
                case 0:
                    base_ = double.Parse(_dtrow["buyprice"].ToString());
                    break;
                case 1:
                    base_ = double.Parse(_dtrow["saleprice"].ToString());
                    break;
                case 2:
                    base_ = double.Parse(_dtrow["baseprice"].ToString());
                    break;
            }
            // If price_type is not 0, 1 or 2, the method returns 0.
            if (buy_sale_bu == 0) //금액 환산
            {
                pirce = sum_;
            }
            else if (buy_sale_bu == 1) //가산
            {
                pirce = base_ + sum_;
            }
            else if (buy_sale_bu == 2) //할증
            {
                // sum_ is the full percentage of the base, not a markup on top of it. For example,
                // base 12,000 with sum_ 110 gives 12,000 × 1.10 = 13,200, which is then rounded to
                // OptPriceDecNum decimals.
                pirce = Math.Round(base_ * (sum_ / 100), GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero);
            }

            int nTemp = 0;
            int unitPriceWon = 0;
            int unitPriceWon_Value = 0;
            // If either setting does not parse as an integer, its variable keeps 0. A unit mode of
            // 0 turns the final rounding off.
            if (int.TryParse( GVar.ConfigDB.GetValue("원단위처리", "0"), out nTemp)) unitPriceWon = nTemp;
            if (int.TryParse(GVar.ConfigDB.GetValue("원단위자리수", "0"), out nTemp)) unitPriceWon_Value = nTemp;

          

            //*판매가-원단위 절사처리(버림, 반올림, 올림(0이 단위자리수보다 작으면 0으로 안함.)
            if (buy_sale_bu != 0 && unitPriceWon !=0)
            {
                // The step is 10^(|digits| + 1). For example, 0 digits gives 10 and 1 digit gives
                // 100. With step 10, a price of 13,245 becomes 13,250 in mode 1 (1324.5 rounds
                // away from zero to 1325), 13,250 in mode 2, and 13,240 in mode 3.
                double dBase = Math.Pow(10, (Math.Abs(unitPriceWon_Value) + 1));
                // Any unit mode other than 1, 2 or 3 leaves the price unrounded.
                switch (unitPriceWon)
                {                   
                    case 1:  //판매가-원단위 절사처리(반올림)
                        pirce = (Math.Round(pirce / dBase, MidpointRounding.AwayFromZero)) * dBase; break;
                    case 2:  //판매가-원단위 절사처리(올림)
                        pirce = Math.Ceiling(pirce / dBase) * dBase; break;
                    case 3:
                        pirce = Math.Floor(pirce / dBase) * dBase;
                        break;
                }
            }
            return pirce;
        }


        /// <summary>
        /// Loads the selected customer's biztype and its buy and sale price-tier numbers. A Ccode
        /// of 0 clears m_dtCustPriceNo, which stops the later customer-price steps.
        /// </summary>
        private void InitCustPrice()
        {
            string strTable = "";

            if (m_parms.Ccode == 0)
            {
                m_dtCustPriceNo = null;
                return;
            }

            strTable = "";
            strTable += "SELECT";
            strTable += " a.biztype, a.buy_price_no, a.sale_price_no";       
            strTable += " FROM customers AS a";
            strTable += " WHERE";
            strTable += " a.code = " + m_parms.Ccode.ToString();
               
            m_dtCustPriceNo = GVar.Db.GetDataTable(strTable);
        }
        /// <summary>
        /// Uses the same two-pass prefix removal as DeleteStoreHouses, for the two "addCustP_"
        /// columns.
        /// </summary>
        private void DeleteCustPrice()
        {
            string[] delete_column;
            //추가적인 컬럼은 완전삭제
            delete_column = new string[dataGrid1.Columns.Count];
            for (int LOOP = 0; LOOP <= dataGrid1.Columns.Count - 1; LOOP++)
            {
                delete_column[LOOP] = "";
                if (dataGrid1.Columns[LOOP].FieldName.ToString().Length > 9
                    && dataGrid1.Columns[LOOP].FieldName.ToString().Substring(0, 9) == "addCustP_")//매입단가, 매출단가
                {
                    delete_column[LOOP] = dataGrid1.Columns[LOOP].FieldName.ToString();
                }
            }
            for (int LOOP = 0; LOOP < delete_column.Length; LOOP++)
            {
                if (delete_column[LOOP] != "")
                    dataGrid1.Columns.Remove(dataGrid1.Columns.GetColumnByFieldName(delete_column[LOOP]));

            }
        }

        /// <summary>
        /// Shows or hides the two customer price grid columns according to the customer's biztype,
        /// then adds matching double columns to m_helper.m_dtTable. The grid lookup by name expects
        /// RefreshAddColCombin to have already created "addCustP_1" and "addCustP_2".
        /// </summary>
        private void RefreshCustPrice_DtTable()
        {
            if (m_dtCustPriceNo == null) InitCustPrice();
            if (m_dtCustPriceNo == null) return;

            // Nothing changes when the customer query returned no row, and only the first row is
            // used.
            if (m_dtCustPriceNo.Rows.Count > 0)
            {
                DataRow drTemp = m_dtCustPriceNo.Rows[0];
                // biztype 0 shows only the buy column, 1 shows only the sale column, and 2 shows
                // both. Any other value leaves the visibility as it was, but the data columns are
                // still added.
                if (int.Parse(drTemp["biztype"].ToString()) == 0) //매입
                {
                    dataGrid1.Columns["addCustP_1"].Visible = true;
                    dataGrid1.Columns["addCustP_2"].Visible = false;
                }
                else if (int.Parse(drTemp["biztype"].ToString()) == 1) //매출
                {
                    dataGrid1.Columns["addCustP_1"].Visible = false;
                    dataGrid1.Columns["addCustP_2"].Visible = true;
                }
                else if (int.Parse(drTemp["biztype"].ToString()) == 2) //겸용
                {
                    dataGrid1.Columns["addCustP_1"].Visible = true;
                    dataGrid1.Columns["addCustP_2"].Visible = true;
                }

                if (m_helper.m_dtTable != null)
                {  
                     //addCustP_1 :매입단가, addCustP_2:매출단가
                        DataColumn dtCol = new DataColumn("addCustP_1", typeof(double));
                        dtCol.DefaultValue = 0;
                        m_helper.m_dtTable.Columns.Add(dtCol);

                        dtCol = new DataColumn("addCustP_2", typeof(double));
                        dtCol.DefaultValue = 0;
                        m_helper.m_dtTable.Columns.Add(dtCol);
                }
            }
        }
        /// <summary>
        /// Fills "addCustP_1" and "addCustP_2" for each product row. It looks up the price tier
        /// whose seq equals the customer's buy_price_no (biztype 0) or sale_price_no (biztype 1),
        /// and computes the price with DispRealMPriceInfo.
        /// </summary>
        private void InDataCustPrice()
        {
            if (m_dtCustPriceNo == null) return;

            string strTable = "";
            string strWhere = "";
            DataTable dtTemp = null;
            int nColCnt = 0;

            strTable = "SELECT";
            strTable += " a.pcode, a.ocode, a.buyprice, a.saleprice, a.baseprice,";
            strTable += " IFNULL(b.price, '') AS price,";
            strTable += " IFNULL(b.price_type, '') AS price_type,";
            // Products with no multi_price row get biztype -1 and seq -1, so they never match the
            // biztype 0 or 1 filters below.
            strTable += " IFNULL(b.biztype, -1) AS biztype,";
            strTable += " IFNULL(b.seq, -1) AS seq";
            strTable += " FROM product_d AS a";
            strTable += " LEFT JOIN multi_price AS b ON a.pcode = b.pcode AND b.ocode = a.ocode";
            strTable += " WHERE";
            strTable += " a.ocode = " + m_iOcode.ToString();
            dtTemp = GVar.Db.GetDataTable(strTable);
            // If the query returns nothing, the customer price cells keep their default of 0.
            if (dtTemp == null || dtTemp.Rows.Count <= 0) return;

            //m_helper.m_dtTable 에 드래그 추가
            for (int nCntD = 0; nCntD < m_helper.m_dtTable.Rows.Count; nCntD++)
            {
                DataRow drD = m_helper.m_dtTable.Rows[nCntD];
                 strWhere = "";
                 strWhere += " pcode = " + drD["code"].ToString();
                strWhere += " AND biztype = 0";   //매입
                strWhere += " AND seq = " + m_dtCustPriceNo.Rows[0]["buy_price_no"].ToString();   //매입
                 DataRow[] dr = dtTemp.Select(strWhere);
                // A value is written only when exactly one tier row matches. The base price comes
                // from the grid row drD, while the base column (buy, sale or base price) is chosen
                // by m_parms.BizMode, not by the tier's biztype.
                if (dr.Length == 1) //매입단가
                {
                    foreach (DataRow drTemp in dr)
                    {
                        if (drD["addCustP_1"] != null)
                        {
                            drD["addCustP_1"] = DispRealMPriceInfo(drD, drTemp);
                        }
                    }
                }
                strWhere = "";
                strWhere += " pcode = " + drD["code"].ToString();
                strWhere += " AND biztype = 1";   //매출
                strWhere += " AND seq = " + m_dtCustPriceNo.Rows[0]["sale_price_no"].ToString();   //매출
                dr = dtTemp.Select(strWhere);
                // The sale tier is looked up separately from the buy tier, so a product can have
                // one, both or neither of the two prices filled.
                if (dr.Length == 1) //매출단가
                {
                    foreach (DataRow drTemp in dr)
                    {
                        if (drD["addCustP_2"] != null)
                        {
                            drD["addCustP_2"] = DispRealMPriceInfo(drD, drTemp);
                        }
                    }
                }
   

            }
        }

        #endregion

        /// <summary>
        /// Reports whether the current warehouse list m_dtStoreHouses and the back copy
        /// m_dtStoreHouses_Back hold the same rows, compared by column values and not by object
        /// identity.
        /// </summary>
        private Boolean StoreCompare()
        {
            // compareValues starts as true and can only become false in the branch where both
            // tables are loaded. If either table is null, the method reports the lists as equal.
            Boolean compareValues = true;

            if (m_dtStoreHouses != null && m_dtStoreHouses_Back != null)
            {
                // A different row count is treated as a change right away, before the cheaper
                // row-by-row check is needed.
                if (m_dtStoreHouses.Rows.Count != m_dtStoreHouses_Back.Rows.Count)
                {
                    return false;
                }
                // Except with DataRowComparer.Default compares rows by their field values. The
                // rows present in one table but not the other, counted in both directions, add up
                // to 0 only when the contents agree.
                var after = m_dtStoreHouses.AsEnumerable().Except(m_dtStoreHouses_Back.AsEnumerable(), DataRowComparer.Default);
                var before = m_dtStoreHouses_Back.AsEnumerable().Except(m_dtStoreHouses.AsEnumerable(), DataRowComparer.Default);
                int rowCount = after.Count() + before.Count();
                compareValues = rowCount == 0;

                return compareValues;
            }
            else if (m_dtStoreHouses_Back == null && m_dtStoreHouses_Back == null)
            {
                compareValues = true;
            }

            return compareValues;            
        }
    }
}

/*
 * Runs the product quick window's maker filter and help prompt, and builds the extra grid columns
 * for per-storehouse stock, multi-tier prices and customer prices. The storehouse and multi-price
 * groups work in the same way: an Init method loads a lookup table for office m_iOcode, a Refresh
 * method adds one dataGrid1 column per lookup row, a _DtTable method adds same-named double
 * columns defaulting to 0 to m_helper.m_dtTable, and an InData method writes values into those
 * rows. The field-name prefixes "addstore_", "addMutil_" and "addCustP_" tie the grid columns and
 * DataTable columns together, and the Delete methods find columns by them. Lookup tables are
 * cached in fields and loaded only when null. Changing the maker or the zero-stock option saves
 * the choice in m_cfgForm and reruns the query by raising btnQuery's Click event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using System.ComponentModel;

using MjLib;
using MjLib.DB;
using MjWpfForms; 
using MjWpfControls;

using DevExpress.Utils;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;

using J3Main.BaseClasses; 
using J3Main.DbObject;
using J3Main.Modules;
using MjLib.Email;

namespace J3Main
{
    /// <summary>
    /// ProductQuickWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductQuickWindow : MdiChildCommon
    {
        /// <summary>
        /// Shows the block-selection help: dragging over the left row-number column selects several
        /// products, Ctrl+click adds to the selection and Shift+click selects a range, and dragging
        /// does not work while either key is held.
        /// </summary>
        void btnShowRectangleHelp_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(Owner, @"--블록지정기능--

1. 좌측 순번이 나오는 필드에 마우스 드래그를
   하면 상품을 다중선택 할 수 있습니다.

2. Ctrl버튼 누른 채로는 마우스 드래그가 지원하지 않습니다. 
   Ctrl버튼 + 선택은 기존선택값을 유지하고
   추가로 선택을 할수 있는 기능입니다.

3. Shift버튼 누른 채로는 마우스 드래그가 지원하지 않습니다. 
   Shift버튼 + 선택시 범위선택이 가능합니다. ", "블록지정안내");
        }

        private void cmbMaker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //초기화 과정 or 설정입력후 조회버튼 클릭 방지 
            if (!m_SearchMakerYn) return;
            // An empty RemovedItems means this is the first selection, not a user change, so no
            // query runs while the combo is being filled.
            if ((e.RemovedItems.Count == 0) || (cmbMaker.Items.Count == 0)) return;

            // With no selection, the stored value is written back unchanged, with "-1" as the
            // default when no value was ever saved.
            if(cmbMaker.SelectedValue != null)
                m_cfgForm.SetValue("cmbMaker", cmbMaker.SelectedValue.ToString());
            else 
                m_cfgForm.SetValue("cmbMaker", m_cfgForm.GetValue("cmbMaker", "-1"));

            // Raising the Click event runs the same path as pressing the query button, so a maker
            // change takes effect at once.
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        private void btnMaker_S_Click(object sender, RoutedEventArgs e)
        {
            // The dialog opens in maker-management mode. On OK, its Code_Result is taken as the
            // maker to select.
            ProductMakerManageWindow xWin = new ProductMakerManageWindow(ProductMakerOrUnit.MAKER_MANGE, true);
            xWin.Owner = this.Owner;

            if (xWin.ShowDialog() == true)
            {
                //제조사창 닫히면 콤보 디폴트 변경.
                m_SearchMakerYn = false;
                // m_SearchMakerYn is false while the combo is refilled and reselected, so
                // cmbMaker_SelectionChanged returns early and does not start a second query next
                // to RefreshSheet(false).
                var data = ProductMakerTable.GetFillComboBoxData();
                FillComboBoxUtil.Fill(cmbMaker, data, FillComboBoxUtil.TopItemType.ALL, cmbMaker.SelectedValue);
                cmbMaker.SelectedValue = xWin.Code_Result;
                m_cfgForm.SetValue("cmbMaker", xWin.Code_Result.ToString());
                RefreshSheet(false);
                m_SearchMakerYn = true;
            }
        }

        private void Window_StateChanged(object sender, EventArgs e)
        {
        }

        private void Window_LocationChanged(object sender, EventArgs e)
        {
        }

        #region 재고현황

        /// <summary>
        /// 창고 정보를 가져온다.
        /// </summary>
        private void InitStoreHouses(bool _bBack = false)
        {
            // Loads the storehouses linked to the current office, ordered by code. The back flag
            // fills m_dtStoreHouses_Back instead of the cached m_dtStoreHouses, so the table the
            // columns were built from is left untouched.
            string sSql = string.Empty;

            sSql = "";
            sSql = "SELECT b.code, b.name";
            sSql += " FROM office_x_storehouse AS a";
            sSql += " INNER JOIN storehouses AS b ON a.scode = b.code";
            sSql += " WHERE";
            sSql += " a.ocode = " + m_iOcode.ToString();
            sSql += " ORDER BY b.code";
            if (!_bBack)
            {
                m_dtStoreHouses = GVar.Db.GetDataTable(sSql, true, false);
            }
            else
            {
                m_dtStoreHouses_Back = GVar.Db.GetDataTable(sSql, true, false);
            }
        }

        /// <summary>
        /// 창고 리스트를 그린다.
        /// </summary>
        private void RefreshStoreHouses()
        {
            // Existing storehouse columns are removed first, so refreshing twice does not stack
            // duplicate columns.
            DeleteStoreHouses();

            if (m_dtStoreHouses == null)
            {
                InitStoreHouses();
                if (m_dtStoreHouses == null) return;
            }

            int idxDt = 0;

            // i runs from 1 to the row count only as a counter. idxDt is the 0-based row index
            // actually read.
            for (int i = 1; i <= m_dtStoreHouses.Rows.Count; i++)
            {
                DataRow dtRow = m_dtStoreHouses.Rows[idxDt];
                GridColumn gridColumn = new GridColumn();
                // Storehouse code 3 named "본사" gives header "본사 재고" and field "addstore_3". The
                // field must match the DataTable column made by RefreshStoreHouses_DtTable for the
                // grid to show the stock.
                gridColumn.Header = (dtRow["name"] == null ? "" : dtRow["name"].ToString()) + " 재고";
                gridColumn.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
                gridColumn.FieldName = "addstore_" + dtRow["code"].ToString();
                gridColumn.Name = "addstore_" + dtRow["code"].ToString();
                gridColumn.Visible = true;
                gridColumn.ShowInColumnChooser = true;

                dataGrid1.Columns.Add(gridColumn);
                // Stock columns use the quantity decimal setting OptQtyDecNum, while price columns
                // use OptAmtDecNum.
                dataGrid1.SetColumnTypeNumber(gridColumn.Name, GVar.ConfigDB.OptQtyDecNum, true, false, true, false);

                idxDt++;
            }
        }

        /// <summary>
        /// 창고 컬럼을 삭제한다.
        /// </summary>
        private void DeleteStoreHouses()
        {
            // Matching field names are collected first and removed in a second pass, because
            // removing columns while indexing through Columns would shift later columns and skip
            // some.
            string[] arrStr = new string[dataGrid1.Columns.Count];
            for (int i = 0; i <= dataGrid1.Columns.Count - 1; i++)
            {
                arrStr[i] = string.Empty;
                // The Length > 9 test means a field named exactly "addstore_" does not match. Only
                // the prefix followed by a code does.
                if (dataGrid1.Columns[i].FieldName.ToString().Length > 9 &&
                    dataGrid1.Columns[i].FieldName.ToString().Substring(0, 9) == "addstore_")
                {
                    arrStr[i] = dataGrid1.Columns[i].FieldName.ToString();
                }
            }

            for (int i = 0; i < arrStr.Length; i++)
            {
                if (arrStr[i] != string.Empty)
                    dataGrid1.Columns.Remove(dataGrid1.Columns.GetColumnByFieldName(arrStr[i]));
            }
        }

        /// <summary>
        /// 재고현황 무한그리드 리스트에 Column을 Add한 값을 넣어준다.
        /// </summary>
        private void InDataStore()
        {
            string sSql = string.Empty;
            string sSql_Where = string.Empty;
            DataTable dt;

            // Loads every current stock row for the office in one query, then matches rows in
            // memory with DataTable.Select rather than querying per product.
            sSql = "SELECT a.pcode, a.ocode, a.scode, a.qty FROM stock_current AS a";
            sSql += " WHERE a.ocode = " + m_iOcode.ToString();
            dt = GVar.Db.GetDataTable(sSql, true, false);

            if (dt != null && dt.Rows.Count > 0)
            {
                // Requires m_dtStoreHouses to be loaded and the addstore_ columns to exist in
                // m_helper.m_dtTable, as RefreshStoreHouses_DtTable provides. Products with
                // stock_mng_yn false keep the column default of 0.
                for (int i = 0; i < m_helper.m_dtTable.Rows.Count; i++)
                {
                    DataRow dtRow = m_helper.m_dtTable.Rows[i];
                    if ((bool)dtRow["stock_mng_yn"])
                    {
                        for (int j = 0; j < m_dtStoreHouses.Rows.Count; j++)
                        {
                            sSql_Where = string.Empty;
                            sSql_Where = sSql_Where + " ocode = " + m_iOcode.ToString();
                            sSql_Where = sSql_Where + " AND scode = " + m_dtStoreHouses.Rows[j]["code"].ToString();
                            sSql_Where = sSql_Where + " AND pcode = " + dtRow["pcode"].ToString();
                            // The filter matches on office, storehouse and this row's pcode, for
                            // example "ocode = 1 AND scode = 3 AND pcode = 1005".
                            DataRow[] drRows = dt.Select(sSql_Where);
                            // A value is written only when exactly one stock row matches. With
                            // none, or with several, the cell keeps its default 0.
                            if (drRows.Length == 1)
                            {
                                dtRow["addstore_" + m_dtStoreHouses.Rows[j]["code"].ToString()] = double.Parse(drRows[0]["qty"].ToString());
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// data table에  조회할 창고의 컬럼 생성
        /// </summary>
        private void RefreshStoreHouses_DtTable()
        {
            if (m_dtStoreHouses == null)
            {
                InitStoreHouses();
                if (m_dtStoreHouses == null) return;
            }

            int idxDt = 0;

            for (int i = 1; i <= m_dtStoreHouses.Rows.Count; i++)
            {
                DataRow dtRow = m_dtStoreHouses.Rows[idxDt];
                if (m_helper.m_dtTable != null)
                {
                    // DataColumnCollection.Add throws on a duplicate name, so this must run only
                    // on a table that does not already have these columns. The DefaultValue 0 is
                    // what InDataStore leaves in place for unmatched products.
                    DataColumn Colum = new DataColumn("addstore_" + dtRow["code"].ToString(), typeof(double));
                    Colum.DefaultValue = 0;
                    m_helper.m_dtTable.Columns.Add(Colum);
                }
                idxDt++;
            }
        }
        #endregion

        private void chkViewZero_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a bool?, so the stored text is "True", "False", or empty when the state
            // is null.
            m_cfgForm.SetValue("재고0제외", chkViewZero.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        #region 다중단가
        /// <summary>
        /// 다중단가 정보를 가져온다.
        /// </summary>
        private void InitMutilPrice(bool _bBack = false)
        {
            // The inner query reduces multi_price to one row per office, biztype and seq, with the
            // name from multi_price_name or an empty string. The outer query keeps only rows with
            // viewyn 1 and replaces a blank name with "다중단가" plus the seq, so seq 2 with no name
            // gets the header "다중단가2".
            string sSql = string.Empty;

            sSql = "";
            sSql += "SELECT a.seq,";
            sSql += " CASE a.pricename WHEN '' THEN CONCAT('다중단가', CAST(a.seq AS CHAR)) ELSE a.pricename END AS pricename";
            sSql += " FROM";
            sSql += " (SELECT a.ocode, a.biztype, IFNULL(b.pricename, '') AS pricename, a.seq, IFNULL(b.viewyn, 0) AS viewyn";
            sSql += " FROM multi_price AS a";
            sSql += " LEFT JOIN multi_price_name AS b ON a.biztype = b.biztype AND a.seq = b.seq";
            sSql += " WHERE";
            sSql += " a.ocode = " + m_iOcode.ToString();
            // BizMode.BOTH reads the biztype 1 prices. Any other mode uses its enum value as the
            // biztype.
            if (m_parms.BizMode == BizMode.BOTH)
                sSql += " AND a.biztype = 1";
            else
                sSql += " AND a.biztype = " + ((int)m_parms.BizMode).ToString();
            sSql += " GROUP BY a.ocode, a.biztype, IFNULL(b.pricename, ''), a.seq, IFNULL(b.viewyn, 1)) AS a";
            sSql += " WHERE";
            sSql += " a.viewyn = 1";
            sSql += " ORDER BY a.seq ASC";
            // As with storehouses, the back flag loads into m_dtMutilPrice_Back without replacing
            // the cached table.
            if (!_bBack)
            {
                m_dtMutilPrice = GVar.Db.GetDataTable(sSql, true, false);
            }
            else
            {
                m_dtMutilPrice_Back = GVar.Db.GetDataTable(sSql, true, false);
            }
        }


        /// <summary>
        /// 다중단가 리스트를 그린다.
        /// </summary>
        private void RefreshMutilPrice()
        {
            // Same shape as RefreshStoreHouses: old addMutil_ columns are cleared, the table is
            // loaded when needed, and one column is added per visible seq.
            DeleteMutilPrice();

            if (m_dtMutilPrice == null)
            {
                InitMutilPrice();
                if (m_dtMutilPrice == null) return;
            }

            int idxDt = 0;

            for (int i = 1; i <= m_dtMutilPrice.Rows.Count; i++)
            {
                DataRow dtRow = m_dtMutilPrice.Rows[idxDt];
                GridColumn gridColumn = new GridColumn();
                gridColumn.Header = dtRow["pricename"].ToString();
                gridColumn.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
                // Seq 2 gives field "addMutil_2". This name must match the DataTable column added
                // in RefreshMutilPrice_DtTable and written by InDataMutil.
                gridColumn.FieldName = "addMutil_" + dtRow["seq"].ToString();
                gridColumn.Name = "addMutil_" + dtRow["seq"].ToString();
                gridColumn.Visible = true;
                gridColumn.ShowInColumnChooser = true;

                dataGrid1.Columns.Add(gridColumn);
                dataGrid1.SetColumnTypeNumber(gridColumn.Name, GVar.ConfigDB.OptAmtDecNum, true, false, true, false);

                idxDt++;
            }
        }

        /// <summary>
        /// 다중단가 컬럼을 삭제한다.
        /// </summary>
        private void DeleteMutilPrice()
        {
            // Same two-pass removal as DeleteStoreHouses, matching the 9-character prefix
            // "addMutil_".
            string[] arrStr = new string[dataGrid1.Columns.Count];
            for (int i = 0; i <= dataGrid1.Columns.Count - 1; i++)
            {
                arrStr[i] = string.Empty;
                if (dataGrid1.Columns[i].FieldName.ToString().Length > 9 &&
                    dataGrid1.Columns[i].FieldName.ToString().Substring(0, 9) == "addMutil_")
                {
                    arrStr[i] = dataGrid1.Columns[i].FieldName.ToString();
                }
            }

            for (int i = 0; i < arrStr.Length; i++)
            {
                if (arrStr[i] != string.Empty)
                    dataGrid1.Columns.Remove(dataGrid1.Columns.GetColumnByFieldName(arrStr[i]));
            }
        }

        /// <summary>
        /// data table에 다중단가 컬럼 생성
        /// </summary>
        private void RefreshMutilPrice_DtTable()
        {
            if (m_dtMutilPrice == null)
            {
                InitMutilPrice();
                if (m_dtMutilPrice == null) return;
            }

            int idxDt = 0;

            for (int i = 1; i <= m_dtMutilPrice.Rows.Count; i++)
            {
                DataRow dtRow = m_dtMutilPrice.Rows[idxDt];
                if (m_helper.m_dtTable != null)
                {
                    // One double column per visible seq, defaulting to 0 so products with no price
                    // for that seq show 0.
                    DataColumn Colum = new DataColumn("addMutil_" + dtRow["seq"].ToString(), typeof(double));
                    Colum.DefaultValue = 0;
                    m_helper.m_dtTable.Columns.Add(Colum);
                }
                idxDt++;
            }
        }

        /// <summary>
        /// 다중단가 무한그리드 리스트에 Column을 Add한 값을 넣어준다.
        /// </summary>
        private void InDataMutil()
        {
            string sSql = string.Empty;
            DataTable dt;

            // Because b.viewyn = 1 is tested in WHERE, rows with no matching multi_price_name row
            // are dropped despite the LEFT JOIN, so only seqs marked visible are read. The biztype
            // choice mirrors InitMutilPrice, so the seqs read here match the columns built from
            // it.
            sSql = "SELECT a.pcode, a.nidx, a.ocode, a.biztype, a.seq, a.price, a.price_type FROM multi_price AS a";
            sSql += " LEFT JOIN multi_price_name AS b ON a.biztype = b.biztype AND a.seq = b.seq";
            sSql += " WHERE";
            sSql += " a.ocode = " + m_iOcode.ToString();
            sSql += " AND b.viewyn = 1";
            if (m_parms.BizMode == BizMode.BOTH)
                sSql += " AND a.biztype = 1";
            else
                sSql += " AND a.biztype = " + ((int)m_parms.BizMode).ToString();

            sSql += " ORDER BY a.pcode, a.seq";
            dt = GVar.Db.GetDataTable(sSql, true, false);
            
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < m_helper.m_dtTable.Rows.Count; i++)
                {
                    DataRow dtRow = m_helper.m_dtTable.Rows[i];
                    // Products are matched by this row's "code" column against pcode. Each
                    // matching seq is then converted to a final price by DispRealMPriceInfo.
                    DataRow[] drRows = dt.Select(" pcode = " + dtRow["code"].ToString());
                    if (drRows.Length > 0)
                    {
                        foreach (DataRow dr in drRows)
                        {
                            int iSeq = GMod.ConvertToInt(dr["seq"].ToString());
                            if (dtRow["addMutil_" + iSeq.ToString()] != null)
                            {
                                dtRow["addMutil_" + iSeq.ToString()] = DispRealMPriceInfo(dtRow, dr);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Computes the displayed price for one product and one multi-price row: it picks a base
        /// price, applies the price type, then rounds to a currency unit.
        /// </summary>
        private double DispRealMPriceInfo(DataRow _dtrow, DataRow _dtrow_multi)
        {
            double dPrice = 0;
            double dBasePrice = 0;
            double dMultPrice = 0;
            int iPriceType = 0;
            int iCalPrice = 1;
            int iW = 0;
            int iW_Unit = 0;

            dMultPrice = double.Parse(_dtrow_multi["price"].ToString());
            iPriceType = int.Parse(_dtrow_multi["price_type"].ToString()); //정의된 가격타입 구분
            // The base-price setting is read under the "Sale" key for BOTH and SALE and under the
            // "Buy" key for BUY. Any other mode keeps iCalPrice 1, the sale price. int.Parse
            // throws if the stored setting is not numeric.
            if (m_parms.BizMode == BizMode.BOTH)
            {
                iCalPrice = int.Parse(GVar.ConfigDB.GetValue("다중단가계산기준Sale", "0"));
            }
            else
            {
                if (m_parms.BizMode == BizMode.SALE)
                {
                    iCalPrice = int.Parse(GVar.ConfigDB.GetValue("다중단가계산기준Sale", "0"));
                }
                else if (m_parms.BizMode == BizMode.BUY)
                {
                    iCalPrice = int.Parse(GVar.ConfigDB.GetValue("다중단가계산기준Buy", "0"));
                }
            }
            // 0 uses buyprice, 1 uses saleprice and 2 uses baseprice from the product row. Any
            // other value leaves the base at 0.
            switch (iCalPrice)
            {
                case 0:
                    //매입
                    dBasePrice = double.Parse(_dtrow["buyprice"].ToString()); 
                    break;
                case 1:
                    //매출
                    dBasePrice = double.Parse(_dtrow["saleprice"].ToString());
                    break;
                case 2:
                    //시재
                    dBasePrice = double.Parse(_dtrow["baseprice"].ToString());
                    break;
            }
            // For example, with base 10,000 and stored price 500, type 1 gives 10,500. With stored
            // price 85, type 2 gives 10,000 × 0.85 = 8,500, rounded to OptPriceDecNum decimals.
            // Type 0 returns the stored price as it is, and any other type returns 0.
            switch (iPriceType)
            {
                case 0:   
                    //0: 직접설정 (적용기준금액은 어떤것을 하더라도 무시한다.)
                    dPrice = dMultPrice;
                    break;
                case 1:
                    //적용기준 + 직접설정
                    dPrice = dBasePrice + dMultPrice;
                    break;
                case 2:
                    //적용기준 * (직접설정 / 100)
                    dPrice = Math.Round(dBasePrice * (dMultPrice / 100), GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero);
                    break;
            }
            // TryParse falls back to 0 for non-numeric settings, and an iW of 0 turns unit
            // rounding off.
            if (!int.TryParse(GVar.ConfigDB.GetValue("원단위처리", "0"), out iW)) iW = 0;
            if (!int.TryParse(GVar.ConfigDB.GetValue("원단위자리수", "0"), out iW_Unit)) iW_Unit = 0;
            // Unit rounding is skipped for type 0, so directly set prices are shown exactly as
            // stored.
            if (iPriceType != 0 && iW != 0)
            {
                // The unit is 10^(|digits|+1): 0 digits gives 10 and 1 digit gives 100. A negative
                // digit count acts like its positive value.
                double aa = Math.Pow(10, (Math.Abs(iW_Unit) + 1));
                // With unit 100 and price 12,345: mode 1 rounds half away from zero to 12,300,
                // mode 2 rounds up to 12,400, and mode 3 rounds down to 12,300. Any other mode
                // leaves the price unchanged.
                switch (iW)
                {
                    case 1:
                        dPrice = Math.Round(dPrice / aa, MidpointRounding.AwayFromZero) * aa;
                        break;
                    case 2:
                        dPrice = Math.Ceiling(dPrice / aa) * aa;
                        break;
                    case 3:
                        dPrice = Math.Floor(dPrice / aa) * aa;
                        break;
                }

            }
            return dPrice;
        }

        #endregion

        #region 거래처별 다중단가
        
        /// <summary>
        /// 거래처번호로 거래처 매입단가, 거래처 매출단가 정보를 가져온다.
        /// db : customers에 biztype, buy_price_no, sale_price_no 필드 
        /// 코드 : multi_price에 seq 필드 
        /// 거래처별 매입단가 시리얼번호 = multi_price.seq = customers.buy_price_no 
        /// 거래처별 매출단가 시리얼번호 = multi_price.seq = customers.sale_price_no
        /// </summary>
        private void InitCustPrice()
        {
            string sSql = string.Empty;

            // Ccode 0 means no customer is set, so the cached table is cleared and no customer
            // price columns are built.
            if (m_parms.Ccode == 0)
            {
                m_dtCustPriceNo = null;
                return;
            }
            sSql = "";
            sSql += "SELECT";
            sSql += " a.biztype, a.buy_price_no, a.sale_price_no";
            sSql += " FROM customers AS a";
            sSql += " WHERE";
            sSql += " a.code = " + m_parms.Ccode.ToString();
            // Reads the customer's biztype and the buy and sale multi-price seq numbers. The
            // result has at most the rows for that one code.
            m_dtCustPriceNo = GVar.Db.GetDataTable(sSql, true, false);
        }

        private void DeleteCustPrice()
        {
            // Same two-pass removal as the other Delete methods, matching the prefix "addCustP_".
            string[] arrStr = new string[dataGrid1.Columns.Count];
            for (int i = 0; i <= dataGrid1.Columns.Count - 1; i++)
            {
                arrStr[i] = string.Empty;
                if (dataGrid1.Columns[i].FieldName.ToString().Length > 9 &&
                    dataGrid1.Columns[i].FieldName.ToString().Substring(0, 9) == "addCustP_")
                {
                    arrStr[i] = dataGrid1.Columns[i].FieldName.ToString();
                }
            }
            for (int i = 0; i < arrStr.Length; i++)
            {
                if (arrStr[i] != string.Empty)
                    dataGrid1.Columns.Remove(dataGrid1.Columns.GetColumnByFieldName(arrStr[i]));
            }
        }
        /// <summary>
        /// data table에 거래처 매입단가, 거래처 매출단가 컬럼 생성
        /// </summary>
        private void RefreshCustPrice_DtTable()
        {
            // InitCustPrice leaves the table null when Ccode is 0, so the method ends without
            // touching the grid.
            if (m_dtCustPriceNo == null)
            {
                InitCustPrice();
                if (m_dtCustPriceNo == null) return;
            }
            if (m_dtCustPriceNo.Rows.Count > 0)
            {
                DataRow dtRow = m_dtCustPriceNo.Rows[0];
                // Customer biztype 0 shows only the buy-price column addCustP_1, 1 shows only the
                // sale-price column addCustP_2, and 2 shows both. Any other value leaves
                // visibility as it was. Both grid columns must already exist, as
                // RefreshAddColCombin creates them.
                if(int.Parse(dtRow["biztype"].ToString()) == 0 )
                {
                    dataGrid1.Columns["addCustP_1"].Visible = true;
                    dataGrid1.Columns["addCustP_2"].Visible = false;
                }
                else if (int.Parse(dtRow["biztype"].ToString()) == 1 )
                {
                    dataGrid1.Columns["addCustP_1"].Visible = false;
                    dataGrid1.Columns["addCustP_2"].Visible = true;
                }
                else if (int.Parse(dtRow["biztype"].ToString()) == 2 )
                {
                    dataGrid1.Columns["addCustP_1"].Visible = true;
                    dataGrid1.Columns["addCustP_2"].Visible = true;
                }
                // Adds both DataColumns whatever the biztype, so the grid's field names always
                // have a source. Running this twice on the same table throws on the duplicate
                // names.
                if (m_helper.m_dtTable != null)
                {
                    DataColumn Colum = new DataColumn("addCustP_1", typeof(double));
                    Colum.DefaultValue = 0;
                    m_helper.m_dtTable.Columns.Add(Colum);

                    Colum = new DataColumn("addCustP_2", typeof(double));
                    Colum.DefaultValue = 0;
                    m_helper.m_dtTable.Columns.Add(Colum);
                }
            }

        }

        #endregion

        #region 컬럼 조합하기
        /// <summary>
        /// 다양한 컬럼 의 조합 
        /// </summary>
        /// <param name="bStroe"></param>
        /// <param name="bMutil"></param>
        /// <param name="bCustP"></param>
        private void RefreshAddColCombin(bool bStroe,  bool bMutil, bool bCustP)
        {
            // Each group is rebuilt only when both its form-level flag (m_bStoreHouses,
            // m_bMutilPrice, m_bCustPriceNo) and the matching argument are true. All selected
            // groups are deleted before any are added, so the columns are appended in the order
            // storehouses, multi-prices, customer prices.
            int idxDt = 0;

            if (m_bStoreHouses && bStroe)
            {
                DeleteStoreHouses();
            }
            if (m_bMutilPrice && bMutil)
            {
                DeleteMutilPrice();
            }
            if (m_bCustPriceNo && bCustP)
            {
                DeleteCustPrice();
            }

            // Storehouse data is only loaded when missing. A cached table is reused as it is.
            if (m_bStoreHouses && bStroe)
            {
                if (m_dtStoreHouses == null)
                {
                    InitStoreHouses();
                }
                if (m_dtStoreHouses != null)
                {
                     idxDt = 0;
                    for (int i = 1; i <= m_dtStoreHouses.Rows.Count; i++)
                    {
                        DataRow dtRow = m_dtStoreHouses.Rows[idxDt];
                        GridColumn gridColumn = new GridColumn();
                        gridColumn.Header = (dtRow["name"] == null ? "" : dtRow["name"].ToString()) + " 재고";
                        gridColumn.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
                        gridColumn.FieldName = "addstore_" + dtRow["code"].ToString();
                        gridColumn.Name = "addstore_" + dtRow["code"].ToString();
                        gridColumn.Visible = true;
                        gridColumn.ShowInColumnChooser = true;

                        dataGrid1.Columns.Add(gridColumn);
                        dataGrid1.SetColumnTypeNumber(gridColumn.Name, GVar.ConfigDB.OptQtyDecNum, true, false, true, false);

                        idxDt++;
                    }

                }
            }

            if (m_bMutilPrice && bMutil)
            {
                // When m_bMPGridChangeYn is set, the cached multi-price table is dropped and
                // reloaded, so changed names or visibility show up. Otherwise the cache is reused
                // and loaded only if null.
                if (m_bMPGridChangeYn==true)  
                {
                    m_dtMutilPrice =null;
                    InitMutilPrice();
                }
                else if (m_dtMutilPrice == null)
                {
                    InitMutilPrice();
                }
                if (m_dtMutilPrice != null)
                {
                    idxDt = 0;
                    for (int i = 1; i <= m_dtMutilPrice.Rows.Count; i++)
                    {
                        DataRow dtRow = m_dtMutilPrice.Rows[idxDt];
                        GridColumn gridColumn = new GridColumn();
                        gridColumn.Header = dtRow["pricename"].ToString();
                        gridColumn.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
                        gridColumn.FieldName = "addMutil_" + dtRow["seq"].ToString();
                        gridColumn.Name = "addMutil_" + dtRow["seq"].ToString();
                        gridColumn.Visible = true;
                        gridColumn.ShowInColumnChooser = true;

                        dataGrid1.Columns.Add(gridColumn);
                        dataGrid1.SetColumnTypeNumber(gridColumn.Name, GVar.ConfigDB.OptAmtDecNum, true, false, true, false);

                        idxDt++;
                    }
                }

            }

            // Customer data is not loaded here and must already be in m_dtCustPriceNo. When it is
            // null, no customer columns are added.
            if (m_bCustPriceNo && bCustP)
            {
                if (m_dtCustPriceNo != null)
                {
                    GridColumn gridColumn1 = new GridColumn();
                    gridColumn1.Header ="거래처매입단가";
                    gridColumn1.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
                    gridColumn1.FieldName = "addCustP_1";
                    gridColumn1.Name = "addCustP_1";
                    gridColumn1.Visible = true;
                    // Both customer columns start visible but are hidden from the column chooser.
                    // RefreshCustPrice_DtTable later sets their visibility from the customer's
                    // biztype.
                    gridColumn1.ShowInColumnChooser = false;

                    dataGrid1.Columns.Add(gridColumn1);
                    dataGrid1.SetColumnTypeNumber(gridColumn1.Name, GVar.ConfigDB.OptAmtDecNum, true, false, true, false);


                    GridColumn gridColumn2 = new GridColumn();
                    gridColumn2.Header = "거래처매출단가";
                    gridColumn2.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
                    gridColumn2.FieldName = "addCustP_2";
                    gridColumn2.Name = "addCustP_2";
                    gridColumn2.Visible = true;
                    gridColumn2.ShowInColumnChooser = false;

                    dataGrid1.Columns.Add(gridColumn2);
                    dataGrid1.SetColumnTypeNumber(gridColumn2.Name, GVar.ConfigDB.OptAmtDecNum, true, false, true, false);
                }
            }
        }
        #endregion
    }
}

/*
 * Builds and fills the data-driven grid columns of the product find window: stock per storehouse
 * (addstore_<code>), multi-price tiers (addMutil_<seq>) and the passed customer's purchase and
 * sales prices (addCustP_1, addCustP_2). The storehouse and tier groups share one pattern: an Init
 * method caches a lookup table in a member field, a Delete method strips the prefixed grid
 * columns, a Refresh method recreates them, a _DtTable method adds matching double columns with
 * default 0 to m_helper.m_dtTable, and an InData method writes values into them. Grid FieldName
 * and DataColumn name must match exactly for values to show.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using MjLib;
using J3Main;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.BaseClasses;

using DevExpress.Xpf.Grid;

namespace J3Main
{
    public partial class ProductDalvazoFindWindow : Window, IFindWindow
    {
        //bravdo pos이면 offline에서만 상품을 등록수정할수있도록
        private void visibleSetOfOfflineMode()
        {
            // Collapsed, unlike Hidden, also frees the layout space the add, copy, edit and maker
            // buttons took.
            this.btnAdd.Visibility = Visibility.Collapsed;
            this.btnCopy.Visibility = Visibility.Collapsed;
            this.btnEdit.Visibility = Visibility.Collapsed;
            this.btnMaker_S.Visibility = Visibility.Collapsed;

        }
        private void btnMaker_S_Click(object sender, RoutedEventArgs e)
        {
            // Owner is set to this window's owner rather than to this window, so the dialog is
            // parented to the same window the find window belongs to.
            ProductMakerManageWindow pmm = new ProductMakerManageWindow(ProductMakerOrUnit.MAKER_MANGE, true);
            pmm.Owner = this.Owner;
            
            // ShowDialog returns a nullable bool; only an explicit true leads to the refresh, so
            // cancelling or closing leaves the combo and the saved setting untouched.
            if(pmm.ShowDialog() == true)
            {
                // m_SearchMakerYn stays false from the refill through RefreshSheet_Main and is set
                // back to true only at the end, so anything reading it during these steps sees
                // false.
                m_SearchMakerYn = false;
                // Refills cmbMaker from the maker table with an all-items top entry, so a maker
                // just added in the dialog is present before it is selected on the next line.
                FillComboBoxUtil.Fill(this.cmbMaker, ProductMakerTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL, this.cmbMaker.SelectedValue);
                this.cmbMaker.SelectedValue = pmm.Code_Result;
                // Persists the code returned by the dialog under the cmbMaker key of the form
                // settings.
                m_cfgForm.SetValue("cmbMaker", pmm.Code_Result.ToString());
                m_bFirstYn = false;
                RefreshSheet_Main(false);
                m_SearchMakerYn = true;
            }
        }

        private void Window_StateChanged(object sender, EventArgs e)
        {
            // On maximize the height cap is restored from m_dMaxHeight, which can differ from the
            // per-screen cap set in Window_LocationChanged.
            if (this.WindowState == System.Windows.WindowState.Maximized)
            {
                this.MaxHeight = m_dMaxHeight;
            }
        }
        private void Window_LocationChanged(object sender, EventArgs e)
        {
            // Picks the screen holding the window's horizontal centre by adding up screen widths
            // in the order of this.screens. Example: two 1920-wide screens and a window at Left
            // 2500 with Width 800 give a centre of 2900; after the first screen the sum is 1920,
            // after the second 3840, so the second screen's working-area height becomes MaxHeight.
            int width = 0;
            foreach (System.Windows.Forms.Screen s in this.screens)
            {
                width += s.WorkingArea.Width;
                if (width >= this.Left + this.Width / 2)
                {
                    this.MaxHeight = s.WorkingArea.Height;
                    // Stops at the first screen whose running width reaches the centre; if none
                    // does, MaxHeight keeps its previous value.
                    return;
                }
            }
        }

        #region InitStoreHouses()
        /// <summary>
        /// <b>m_dtStoreHouses 초기화</b>
        /// </summary>
        /// <remarks>
        /// 설명<br/>
        /// - 해당사업장에서 사용하는 매장 정보를 초기화 하는 함수<br/>
        /// <br/>
        /// Date : 2015-09-16<br/>
        /// Mod. : <br/>
        /// </remarks>
        private void InitStoreHouses()
        {
            string strSQL = string.Empty;

            strSQL = "";
            // Loads code and name of the storehouses linked to office m_iOcode through
            // office_x_storehouse, ordered by code; this order fixes the order of the addstore_
            // columns. The result is cached in m_dtStoreHouses and stays null if GetDataTable
            // returns null, so callers re-check it afterwards.
            strSQL += "SELECT b.code, b.name";
            strSQL += " FROM office_x_storehouse AS a";
            strSQL += " INNER JOIN storehouses AS b ON a.scode = b.code";
            strSQL += " WHERE";
            strSQL += " a.ocode = " + m_iOcode.ToString();
            strSQL += " ORDER BY b.code";

            m_dtStoreHouses = GVar.Db.GetDataTable(strSQL, true, false);
        }
        #endregion

        #region RefreshStoreHouses()
        /// <summary>
        /// <b>창고 정보 그리드 표시</b>
        /// </summary>
        /// <remarks>
        /// 설명<br/>
        /// - m_dtStoreHouses 대로 그리드 컬럼을 구성하여 창고정보를 표시하는 함수<br/>
        /// <br/>
        /// Date : 2015-09-16<br/>
        /// Mod. : <br/>
        /// </remarks>
        private void RefreshStoreHouses()
        {
            // lngCnt is read before DeleteStoreHouses runs, so with 12 grid columns the first
            // storehouse column gets VisibleIndex 11 and the next ones 12, 13 and so on.
            int lngCnt = dataGrid1.Columns.Count - 1;
            int lngColumeCnt = dataGrid1.Columns.Count;
            int lngCnt2 = 0;

            // Removing the old addstore_ columns first lets this method run repeatedly without
            // stacking duplicate columns.
            DeleteStoreHouses();

            //컬럼구성 다 해놓고 데이터셋 하나마한테 창고 다중단가 정보 넣는다.
            if (m_dtStoreHouses == null)
            {
                // Loads the storehouse list lazily; if it is still null no columns are added,
                // although the old ones were already removed above.
                InitStoreHouses();
                if (m_dtStoreHouses == null)
                {
                    return;
                }
            }

            // ndx only counts iterations while lngCnt2 is the zero-based row index, so each
            // storehouse row is visited once in order and an empty table adds no columns.
            for (int ndx = 1; ndx <= m_dtStoreHouses.Rows.Count; ndx++)
            {
                DataRow dtRow = m_dtStoreHouses.Rows[lngCnt2];

                GridColumn gc = new GridColumn();
                gc.Header = dtRow["name"]?.ToString() + " 재고";
                gc.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                // The addstore_<code> FieldName must equal the DataColumn name made by
                // RefreshStoreHouses_DtTable; that is how the grid binds this column to the
                // quantity written by InDataStore.
                gc.FieldName = "addstore_" + dtRow["code"].ToString();
                gc.Name = "addstore_" + dtRow["code"].ToString();
                gc.VisibleIndex = lngCnt++;

                gc.Visible = true; //창고정보 보이게 하기

                dataGrid1.Columns.Add(gc);

                // Formats the column as a number with the quantity decimal count from
                // configuration.
                dataGrid1.SetColumnTypeNumber(gc.Name, GVar.ConfigDB.OptQtyDecNum, true, false, true, false);

                lngCnt2 += 1;
            }
        }
        #endregion

        #region DeleteStoreHouses()
        /// <summary>
        /// <b>창고 정보 그리드에서 삭제</b>
        /// </summary>
        /// <remarks>
        /// 설명<br/>
        /// - 그리드에서 addstore_ 컬럼들을 모두 삭제<br/>
        /// - RefreshStoreHouses 하기 전에 초기화 하는 작업<br/>
        /// <br/>
        /// Date : 2015-09-16<br/>
        /// Mod. : <br/>
        /// </remarks>
        private void DeleteStoreHouses()
        {
            // Collects matching field names in a first pass and removes them in a second, because
            // removing inside the index loop would shift later columns and skip some. Slots for
            // non-matching columns stay empty and are ignored.
            string[] strAryCol = new string[dataGrid1.Columns.Count];
            int iLen = dataGrid1.Columns.Count;
            for (int ndx = 0; ndx <= iLen - 1; ndx++)
            {
                strAryCol[ndx] = string.Empty;

                // The prefix addstore_ is nine characters; requiring a length above nine keeps
                // Substring in range and skips a field named only addstore_.
                if (dataGrid1.Columns[ndx].FieldName.ToString().Length > 9)
                {
                    if (dataGrid1.Columns[ndx].FieldName.ToString().Substring(0, 9) == "addstore_")
                    {
                        strAryCol[ndx] = dataGrid1.Columns[ndx].FieldName.ToString();
                    }
                }
            }

            for (int rw = 0; rw < strAryCol.Length; rw++)
            {
                if (strAryCol[rw] != string.Empty)
                {
                    // Each column is looked up again by field name, since positions from the first
                    // pass no longer hold after earlier removals.
                    dataGrid1.Columns.Remove(dataGrid1.Columns.GetColumnByFieldName(strAryCol[rw]));
                }
            }
        }
        #endregion

        #region InDataStore()
        /// <summary>
        /// <b>m_helper.m_dtHspTb에 창고수량대입</b>
        /// </summary>
        /// <remarks>
        /// 설명<br/>
        /// -창고별 재고만큼 m_helper.m_dtHspTb에 대입<br/>
        /// <br/>
        /// Date : 2015-09-16<br/>
        /// Mod. : <br/>
        /// </remarks>
        private void InDataStore()
        {
            string strSQL = string.Empty;
            string strWhere = string.Empty;
            string strAddc = string.Empty;
            DataTable dtTempStock = null;

            // Reads all current stock rows of office m_iOcode in one query and matches them in
            // memory rather than querying per product and storehouse.
            strSQL = "SELECT a.pcode, a.ocode, a.scode, a.qty FROM stock_current AS a";
            strSQL += " WHERE a.ocode = " + m_iOcode.ToString();

            dtTempStock = GVar.Db.GetDataTable(strSQL, true, false);

            if (dtTempStock != null)
            {
                if (dtTempStock.Rows.Count > 0)
                {
                    // Call only after RefreshStoreHouses_DtTable has added the addstore_ columns
                    // and m_dtStoreHouses is loaded.
                    for (int i = 0; i < m_helper.m_dtTable.Rows.Count; i++)
                    {
                        DataRow dr = m_helper.m_dtTable.Rows[i];

                        // Only products with stock management on get quantities; others keep the
                        // default 0 of each addstore_ column. The cast expects a boolean and
                        // throws on DBNull.
                        if ((bool)dr["stock_mng_yn"])
                        {
                            for (int j = 0; j < m_dtStoreHouses.Rows.Count; j++)
                            {
                                strWhere = string.Empty;
                                // Builds a DataTable.Select filter on office, storehouse and
                                // product, e.g. office 1, storehouse 3 and pcode 101 give " ocode
                                // = 1 AND scode = 3 AND pcode = 101".
                                strWhere += " ocode = " + m_iOcode.ToString();
                                strWhere += " AND scode = " + m_dtStoreHouses.Rows[j]["code"].ToString();
                                strWhere += " AND pcode = " + dr["pcode"].ToString();

                                DataRow[] dtTwRow = dtTempStock.Select(strWhere);

                                // Only a single match is written; no match or several matches
                                // leave the cell at its default 0.
                                if (dtTwRow.Length == 1)
                                {
                                    // qty is parsed through its string form into the
                                    // addstore_<scode> cell, e.g. qty 5 in storehouse 3 sets
                                    // addstore_3 to 5.
                                    dr["addstore_" + m_dtStoreHouses.Rows[j]["code"].ToString()] = double.Parse(dtTwRow[0]["qty"].ToString());
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region RefreshStoreHouses_DtTable()
        /// <summary>
        /// <b>m_helper.m_dtTable 창고 재고 추가</b>
        /// </summary>
        /// <remarks>
        /// 설명<br/>
        /// -m_dtStoreHouses에 있는 창고별 재고를 m_helper.m_dtTable에 창고코드에 해당하는 값으로 Column을 생성하여 만드는 함수<br/>
        /// <br/>
        /// Date : 2015-09-16<br/>
        /// Mod. : <br/>
        /// </remarks>
        private void RefreshStoreHouses_DtTable()
        {
            // Loads the storehouse list if it is not cached; without it there are no columns to
            // add.
            if (m_dtStoreHouses == null)
            {
                InitStoreHouses();
                if (m_dtStoreHouses == null)
                {
                    return;
                }
            }
            int cnt = 0;

            for (int i = 1; i <= m_dtStoreHouses.Rows.Count; i++)
            {
                DataRow dtRow = m_dtStoreHouses.Rows[cnt];

                // If m_helper.m_dtTable is null the loop still runs but adds nothing.
                if (m_helper.m_dtTable != null)
                {
                    // One double column per storehouse with default 0, so rows without stock data
                    // show 0. DataColumnCollection.Add throws DuplicateNameException for an
                    // existing name, so this must run only on a table that lacks these columns.
                    DataColumn dc = new DataColumn("addstore_" + dtRow["code"].ToString(), typeof(double));
                    dc.DefaultValue = 0;
                    m_helper.m_dtTable.Columns.Add(dc);
                }

                cnt++;
            }
        }
        #endregion

        #region chkViewZero_Click()
        /// <summary>
        /// <b>재고0제외</b>
        /// </summary>
        /// <remarks>
        /// 설명<br/>
        /// -이벤트<br/>
        /// <br/>
        /// Date : 2015-09-16<br/>
        /// Mod. : <br/>
        /// </remarks>
        private void chkViewZero_Click(object sender, RoutedEventArgs e)
        {
            // Stores the checkbox state as text under the form setting key; IsChecked is a
            // nullable bool, so the text is True, False or empty.
            m_cfgForm.SetValue("재고0제외", this.chkViewZero.IsChecked.ToString());

            // Raising Click on btnQuery runs the query button's handlers, so the list is reloaded
            // with the new zero-stock option.
            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
        #endregion

        #region ChangeLayoutGrid()
        /// <summary>
        /// <b>그리드 레이아웃 변경</b>
        /// </summary>
        /// <remarks>
        /// 설명<br/>
        /// - user_grid_config에 정보가 있으면레이아웃변경<br/>
        /// <br/>
        /// Date : 2015-09-16<br/>
        /// Mod. : <br/>
        /// </remarks>
        private void ChangeLayoutGrid()
        {
            string strSQL = string.Empty;
            string strMenuName = string.Empty;

            string strReturnCnt = string.Empty;

            // The form config ID serves as the menu name key in user_grid_config.
            strMenuName = this.m_cfgForm.GetID().ToString();

            strSQL = "";
            // Counts saved layout rows for this menu and the logged-in user; only a count above
            // zero applies m_cfgGrid, so users without a saved layout keep the current columns.
            strSQL = "SELECT COUNT(*) as cnt FROM user_grid_config AS a";
            strSQL += " WHERE";
            strSQL += " a.menu_name = '" + strMenuName + "'";
            strSQL += " AND a.user_code = " + GVar.LoginUser.UserCode.ToString();

            strReturnCnt = GVar.Db.ExecuteScalar(strSQL, false);

            // An empty scalar result skips the layout change; a non-numeric one makes double.Parse
            // throw.
            if (strReturnCnt != "" && double.Parse(strReturnCnt) > 0d)
            {
                dataGrid1.ChangeLayout(m_cfgGrid);
            }
        }
        #endregion

        #region InitMutilPrice()
        /// <summary>
        /// <b>멀티프라이스 초기화</b>
        /// </summary>
        /// <remarks>
        /// 설명<br/>
        /// -멀티프라이스 dt를 생성하는 함수<br/>
        /// <br/>
        /// Date : 2015-09-16<br/>
        /// Mod. : <br/>
        /// </remarks>
        private void InitMutilPrice()
        {
            string strSQL = string.Empty;

            strSQL = "";
            strSQL += "SELECT a.seq,";
            // Tiers without a stored name get a generated label of 다중단가 plus the sequence, e.g.
            // seq 3 becomes 다중단가3.
            strSQL += " CASE a.pricename WHEN '' THEN CONCAT('다중단가', CAST(a.seq AS CHAR)) ELSE a.pricename END AS pricename";
            strSQL += " FROM";
            // The inner query joins multi_price with multi_price_name on biztype and seq, treating
            // a missing name as empty, and groups to one row per office, biztype, name and seq, so
            // many products sharing a tier yield one row per tier.
            strSQL += " (SELECT a.ocode, a.biztype, IFNULL(b.pricename, '') AS pricename, a.seq, IFNULL(b.viewyn, 0) AS viewyn";
            strSQL += " FROM multi_price AS a";
            strSQL += " LEFT JOIN multi_price_name AS b ON a.biztype = b.biztype AND a.seq = b.seq";
            strSQL += " WHERE";
            strSQL += " a.ocode = " + m_iOcode.ToString();

            // Only one biztype is read: for BOTH it is fixed to 1, otherwise the enum's integer
            // value is used.
            if (m_parms.BizMode == BizMode.BOTH)
            {   //bizmode가 both일때 일반매출(sale)단가를 우선으로 한다.
                strSQL += " AND a.biztype = 1";
            }
            else
            {
                strSQL += " AND a.biztype = " + ((int)m_parms.BizMode).ToString();
            }

            strSQL += " GROUP BY a.ocode, a.biztype, IFNULL(b.pricename, ''), a.seq, IFNULL(b.viewyn, 1)) AS a";
            strSQL += " WHERE";
            // Only tiers with viewyn 1 become columns, ordered by seq, which sets the order of the
            // addMutil_ columns.
            strSQL += " a.viewyn = 1";
            strSQL += " ORDER BY a.seq ASC";

            // Cached in m_dtMutilPrice; a null result is re-checked by the callers.
            m_dtMutilPrice = GVar.Db.GetDataTable(strSQL, true, false);
        }
        #endregion

        #region RefreshMutilPrice()
        /// <summary>
        /// <b>멀티프라이스 보이기</b>
        /// </summary>
        /// <remarks>
        /// 설명<br/>
        /// -멀티프라이스 정보 셋을 자격으로 만드는 작업<br/>
        /// <br/>
        /// Date : 2015-09-16<br/>
        /// Mod. : <br/>
        /// </remarks>
        private void RefreshMutilPrice()
        {
            // Unlike storehouse columns, price columns get no VisibleIndex and are placed in the
            // order they are added.
            int lngCnt = dataGrid1.Columns.Count - 1;
            int lngColumeCnt = dataGrid1.Columns.Count;
            int lngCnt2 = 0;

            // Removes old addMutil_ columns first so repeated calls do not stack duplicates.
            DeleteMutilPrice();

            //컬럼구성 다 해놓고 데이터셋 하나마한테 창고 다중단가 정보 넣는다.
            if (m_dtMutilPrice == null)
            {
                InitMutilPrice();
                if (m_dtMutilPrice == null)
                {
                    return;
                }
            }

            // One column per visible tier; the FieldName addMutil_<seq> must match the DataColumn
            // from RefreshMutilPrice_DtTable and the cell written by InDataMutil.
            for (int ndx = 1; ndx <= m_dtMutilPrice.Rows.Count; ndx++)
            {
                DataRow dtRow = m_dtMutilPrice.Rows[lngCnt2];

                GridColumn gc = new GridColumn();
                gc.Header = dtRow["pricename"].ToString();
                gc.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                gc.FieldName = "addMutil_" + dtRow["seq"].ToString();
                gc.Name = "addMutil_" + dtRow["seq"].ToString();
                gc.Visible = true;//멀티단가 보이기.
                gc.ShowInColumnChooser = true;

                dataGrid1.Columns.Add(gc);

                // Prices use the amount decimal count from configuration, not the quantity count
                // used for stock.
                dataGrid1.SetColumnTypeNumber(gc.Name, GVar.ConfigDB.OptAmtDecNum, true, false, true, false);

                lngCnt2 += 1;
            }
        }
        #endregion

        #region DeleteMutilPrice()
        /// <summary>
        /// <b>멀티프라이스 숨기기</b>
        /// </summary>
        /// <remarks>
        /// 설명<br/>
        /// -멀티프라이스 정보 셋을 삭제하는 함수<br/>
        /// <br/>
        /// Date : 2015-09-16<br/>
        /// Mod. : <br/>
        /// </remarks>
        private void DeleteMutilPrice()
        {
            // Same two-pass removal as DeleteStoreHouses; addMutil_ is also nine characters, which
            // the length and Substring checks rely on.
            string[] strAryCol = new string[dataGrid1.Columns.Count];
            int iLen = dataGrid1.Columns.Count;
            for (int ndx = 0; ndx <= iLen - 1; ndx++)
            {
                strAryCol[ndx] = string.Empty;

                if (dataGrid1.Columns[ndx].FieldName.ToString().Length > 9)
                {
                    if (dataGrid1.Columns[ndx].FieldName.ToString().Substring(0, 9) == "addMutil_")
                    {
                        strAryCol[ndx] = dataGrid1.Columns[ndx].FieldName.ToString();
                    }
                }
            }

            for (int rw = 0; rw < strAryCol.Length; rw++)
            {
                if (strAryCol[rw] != string.Empty)
                {
                    dataGrid1.Columns.Remove(dataGrid1.Columns.GetColumnByFieldName(strAryCol[rw]));
                }
            }
        }
        #endregion

        #region RefreshMutilPrice_DtTable()
        /// <summary>
        /// <b>m_helper.m_dtTable 멀티단가 추가</b>
        /// </summary>
        /// <remarks>
        /// 설명<br/>
        /// -m_dtMutilPrice에 있는 다중단가 순번에 해당하는 Column을 m_helper.m_dtTable에 생성하는 함수<br/>
        /// <br/>
        /// Date : 2015-09-16<br/>
        /// Mod. : <br/>
        /// </remarks>
        private void RefreshMutilPrice_DtTable()
        {
            // Lazily loads the tier list; a null result means no columns are added.
            if (m_dtMutilPrice == null)
            {
                InitMutilPrice();
                if (m_dtMutilPrice == null)
                {
                    return;
                }
            }

            int cnt = 0;

            for (int i = 1; i <= m_dtMutilPrice.Rows.Count; i++)
            {
                DataRow dtRow = m_dtMutilPrice.Rows[cnt];

                if (m_helper.m_dtTable != null)
                {
                    // Double column per tier with default 0; Add throws if the name already
                    // exists, so the table must not already hold these columns.
                    DataColumn dc = new DataColumn("addMutil_" + dtRow["seq"].ToString(), typeof(double));
                    dc.DefaultValue = 0;
                    m_helper.m_dtTable.Columns.Add(dc);
                }

                cnt++;
            }
        }
        #endregion

        #region RefreshAddColCombin(bool bStroe, bool bMutil, bool bCustP)
        /// <summary>
        /// <b>창고, 멀티프라이스, 거래처 단가 그리드에 보이기</b>
        /// </summary>
        /// <param name="bStroe">창고 보여주는게 필요할경우 true</param>
        /// <param name="bMutil">멀티단가 보여주는게 필요할경우 true</param>
        /// <param name="bCustP">거래처 매입/매출 단가 보여주는게 필요할경우 true</param>
        /// <remarks>
        /// 설명<br/>
        /// <br/>
        /// Date : 2015-09-16<br/>
        /// Mod. : <br/>
        /// </remarks>
        private void RefreshAddColCombin(bool bStroe, bool bMutil, bool bCustP)
        {
            // Rebuilds any mix of the three column groups; each group is touched only when its
            // member flag (m_bStoreHouses, m_bMutilPrice, m_bCustPriceNo) and its argument are
            // both true. Example: (true, false, false) rebuilds the storehouse columns and leaves
            // price columns as they are.
            int lngCnt = 0;
            int lngCnt2 = 0;

            // All selected groups are removed before any is added, so rebuilt columns are appended
            // in a fixed order: storehouses, then price tiers, then customer prices.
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

            if (m_bStoreHouses && bStroe)
            {
                if (m_dtStoreHouses == null)
                {
                    InitStoreHouses();
                }

                if (m_dtStoreHouses != null)
                {
                    lngCnt2 = 0;

                    // Same layout as RefreshStoreHouses, but without VisibleIndex and with the
                    // columns listed in the column chooser.
                    for (lngCnt = 1; lngCnt <= m_dtStoreHouses.Rows.Count; lngCnt++)
                    {
                        DataRow dtRow = m_dtStoreHouses.Rows[lngCnt2];

                        GridColumn gc = new GridColumn();
                        gc.Header = dtRow["name"]?.ToString() + " 재고";
                        gc.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                        gc.FieldName = "addstore_" + dtRow["code"].ToString();
                        gc.Name = "addstore_" + dtRow["code"].ToString();

                        gc.Visible = true; //창고정보 보이게 하기
                        gc.ShowInColumnChooser = true;

                        dataGrid1.Columns.Add(gc);

                        dataGrid1.SetColumnTypeNumber(gc.Name, GVar.ConfigDB.OptQtyDecNum, true, false, true, false);

                        lngCnt2 += 1;
                    }
                }
            }

            if (m_bMutilPrice && bMutil)
            {
                if (m_dtMutilPrice == null)
                {
                    InitMutilPrice();
                }

                if (m_dtMutilPrice != null)
                {
                    lngCnt2 = 0;

                    for (lngCnt = 1; lngCnt <= m_dtMutilPrice.Rows.Count; lngCnt++)
                    {
                        DataRow dtRow = m_dtMutilPrice.Rows[lngCnt2];

                        GridColumn gc = new GridColumn();
                        gc.Header = dtRow["pricename"].ToString();
                        gc.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                        gc.FieldName = "addMutil_" + dtRow["seq"].ToString();
                        gc.Name = "addMutil_" + dtRow["seq"].ToString();
                        gc.Visible = true;                      //멀티단가 보이기.
                        gc.ShowInColumnChooser = true;

                        dataGrid1.Columns.Add(gc);

                        dataGrid1.SetColumnTypeNumber(gc.Name, GVar.ConfigDB.OptAmtDecNum, true, false, true, false);

                        lngCnt2 += 1;
                    }
                }
            }

            // Customer price columns need m_dtCustPriceNo already loaded; this method does not
            // call InitCustPrice, so the two columns appear only after it has run with a customer
            // code.
            if (m_bCustPriceNo && bCustP && m_dtCustPriceNo != null)
            {
                GridColumn gc1 = new GridColumn();
                gc1.Header = "거래처매입단가";
                gc1.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                // addCustP_1 carries the purchase price header and addCustP_2 the sales price
                // header; both stay out of the column chooser, and RefreshCustPrice_DtTable sets
                // their visibility by the customer's biztype.
                gc1.FieldName = "addCustP_1";
                gc1.Name = "addCustP_1";
                gc1.Visible = true;
                gc1.ShowInColumnChooser = false;

                dataGrid1.Columns.Add(gc1);

                dataGrid1.SetColumnTypeNumber(gc1.Name, GVar.ConfigDB.OptAmtDecNum, true, false, true, false);

                GridColumn gc2 = new GridColumn();
                gc2.Header = "거래처매출단가";
                gc2.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                gc2.FieldName = "addCustP_2";
                gc2.Name = "addCustP_2";
                gc2.Visible = true;
                gc2.ShowInColumnChooser = false;

                dataGrid1.Columns.Add(gc2);

                dataGrid1.SetColumnTypeNumber(gc2.Name, GVar.ConfigDB.OptAmtDecNum, true, false, true, false);
            }
        }
        #endregion

        #region InDataMutil()
        /// <summary>
        /// <b>m_helper.m_dtHspTb에 멀티단가대입</b>
        /// </summary>
        /// <remarks>
        /// 설명<br/>
        /// -멀티단가별 단가만큼 m_helper.m_dtHspTb에 대입<br/>
        /// <br/>
        /// Date : 2015-09-16<br/>
        /// Mod. : <br/>
        /// </remarks>
        private void InDataMutil()
        {
            string strSQL = string.Empty;
            string strWhere = string.Empty;
            string strAddc = string.Empty;
            DataTable dtTempMPrice = null;
            int i = 0;
            
            // Loads every tier price of office m_iOcode for one biztype. The WHERE on b.viewyn
            // drops price rows with no multi_price_name row, because b.viewyn is NULL for them.
            strSQL = "SELECT a.pcode, a.nidx, a.ocode, a.biztype, a.seq, a.price, a.price_type FROM multi_price AS a";
            strSQL += " LEFT JOIN multi_price_name AS b ON a.biztype = b.biztype AND a.seq = b.seq";
            strSQL += " WHERE";
            strSQL += " a.ocode = " + m_iOcode.ToString();
            strSQL += " AND b.viewyn = 1";

            if (m_parms.BizMode == BizMode.BOTH)
            {   
                //bizmode가 both일때 일반매출(sale)단가를 우선으로 한다.
                strSQL += " AND a.biztype = 1";
            }
            else
            {
                // Picks the biztype the same way as InitMutilPrice, so the prices and the tier
                // columns built from them share one biztype.
                strSQL += " AND a.biztype = " + (int)m_parms.BizMode;
            }

            strSQL += " ORDER BY a.pcode, a.seq";

            // Ordered by product and seq, so each product's matches come back in tier order.
            dtTempMPrice = GVar.Db.GetDataTable(strSQL, true, false);

            if (dtTempMPrice != null)
            {
                if (dtTempMPrice.Rows.Count > 0)
                {
                    // Needs the addMutil_ columns from RefreshMutilPrice_DtTable; products are
                    // matched by the code column of m_helper.m_dtTable against pcode.
                    for (i = 0; i < m_helper.m_dtTable.Rows.Count; i++)
                    {
                        DataRow dr = m_helper.m_dtTable.Rows[i];

                        // Select returns every tier row of this product; an empty result leaves
                        // all its tier cells at 0.
                        DataRow[] dtTwRow = dtTempMPrice.Select(" pcode = " + dr["code"].ToString());

                        if (dtTwRow.Length > 0)
                        {
                            foreach (DataRow dtRow in dtTwRow)
                            {
                                // seq picks the target column, e.g. seq 2 writes addMutil_2.
                                int lngNdx = GMod.ConvertToInt( dtRow["seq"].ToString() );

                                if (dr["addMutil_" + lngNdx.ToString()] != null)
                                {
                                    // The stored tier value becomes a final price in
                                    // DispRealMPriceInfo, using this product's own prices as the
                                    // base.
                                    dr["addMutil_" + lngNdx.ToString()] = DispRealMPriceInfo(dr, dtRow);
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        //real_mprice 테이블의 값으로 최종적으로 다중단가 표시.
        private Double DispRealMPriceInfo(DataRow _dtrow, DataRow _dtrow_multi)
        {
            double dblReturn = 0;
            double dblStdPrice = 0;
            double dblMultiPrice = 0;
            int iMulti_type;
            
            // Chooses the base price by the configured calculation basis: the Sale key for BOTH
            // and SALE, the Buy key for BUY. int.Parse throws if the stored value is not an
            // integer; another BizMode keeps the initial 1.
            int intStandardPriceGbn = 1;
            dblMultiPrice = Double.Parse(_dtrow_multi["price"].ToString());
            iMulti_type = int.Parse(_dtrow_multi["price_type"].ToString());

            if (this.m_parms.BizMode == BizMode.BOTH)
            {    
               intStandardPriceGbn = int.Parse(GVar.ConfigDB.GetValue("다중단가계산기준Sale", "0"));
            }
            else if (this.m_parms.BizMode == BizMode.SALE)
            {
                intStandardPriceGbn = int.Parse(GVar.ConfigDB.GetValue("다중단가계산기준Sale", "0"));
            }
            else if (this.m_parms.BizMode == BizMode.BUY)
            {
                intStandardPriceGbn = int.Parse(GVar.ConfigDB.GetValue("다중단가계산기준Buy", "0"));
            }

            // 0 takes buyprice, 1 saleprice and 2 baseprice from the product row; any other value
            // leaves the base at 0.
            switch (intStandardPriceGbn)
            {
                case 0:
                    dblStdPrice = Double.Parse(_dtrow["buyprice"].ToString());
                    break;
                case 1:
                    dblStdPrice = Double.Parse(_dtrow["saleprice"].ToString());
                    break;
                case 2:
                    dblStdPrice = Double.Parse(_dtrow["baseprice"].ToString());
                    break;
                default:
                    break;
            }
            // price_type 0 uses the tier price as is, 1 adds it to the base, 2 treats it as a
            // percentage of the base rounded half away from zero to OptPriceDecNum places.
            // Example: base 12000 and tier 90 give 12090 for type 1 and 10800 for type 2; any
            // other type returns 0.
            if (iMulti_type == 0)
            {
                dblReturn = dblMultiPrice;
            }
            else if (iMulti_type == 1)
            {
                dblReturn = dblStdPrice + dblMultiPrice;
            }
            else if (iMulti_type == 2)
            {
                dblReturn = Math.Round(dblStdPrice * (dblMultiPrice / 100), GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero);
            }

            int lngCalc = 0;
            int lngValue = 0;

            // 원단위처리 selects the unit rounding mode; a non-integer value leaves it at 0, which
            // turns unit rounding off.
            if (int.TryParse(GVar.ConfigDB.GetValue("원단위처리", "0"), out lngValue))
            {
                lngCalc = lngValue;
            }

            // 원단위자리수 sets the rounding unit; TryParse writes 0 to lngValue when it fails, so
            // lngValue afterwards holds the parsed digit count or 0.
            if (int.TryParse(GVar.ConfigDB.GetValue("원단위자리수", "0"), out lngValue))
            {
                lngValue = lngValue;
            }

            // Unit rounding applies only to computed prices of type 1 or 2, never to a fixed type
            // 0 price.
            if (iMulti_type != 0 && lngCalc != 0)
            {
                // The unit is 10 to the power of the absolute digit count plus one, so 0 gives 10
                // and 1 gives 100. Example with unit 100 and 10850: mode 1 gives 10900, mode 2
                // gives 10900, mode 3 gives 10800; any other mode leaves the price unchanged.
                double dblPowerNum = Math.Pow(10, (Math.Abs(lngValue) + 1));
                switch (lngCalc)
                {
                    case 1:
                        //4사5입
                        dblReturn = Math.Round(dblReturn / dblPowerNum, MidpointRounding.AwayFromZero) * dblPowerNum;
                        break;
                    case 2:
                        //올림
                        dblReturn = Math.Ceiling(dblReturn / dblPowerNum) * dblPowerNum;
                        break;
                    case 3:
                        //내림
                        dblReturn = Math.Floor(dblReturn / dblPowerNum) * dblPowerNum;
                        break;
                }
            }
            return dblReturn;
        }

        #region InitCustPrice()
        /// <summary>
        /// <b>거래처 매입/매출 단가번호 초기화</b>
        /// </summary>
        /// <remarks>
        /// 설명<br/>
        /// -거래처의 매입/매출 단가번호 dt를 생성하는 함수<br/>
        /// <br/>
        /// Date : 2015-09-16<br/>
        /// Mod. : <br/>
        /// </remarks>
        private void InitCustPrice()
        {
            string strSQL = string.Empty;

            //넘어온 거래처 코드가 없으면 거래처 매입,매출단가 구할 필요 X.
            if (this.m_parms.Ccode == 0)
            {
                // Clearing the cache means RefreshAddColCombin and RefreshCustPrice_DtTable add no
                // customer price columns when no customer code was passed.
                m_dtCustPriceNo = null;
                return;
            }

            strSQL = "";
            strSQL += "SELECT";
            // Reads one customer row by code m_parms.Ccode; RefreshCustPrice_DtTable uses only its
            // first row.
            strSQL += " a.biztype, a.buy_price_no, a.sale_price_no";
            strSQL += " FROM customers AS a";
            strSQL += " WHERE";
            strSQL += " a.code = " + this.m_parms.Ccode.ToString();

            m_dtCustPriceNo = GVar.Db.GetDataTable(strSQL, true, false);

        }
        #endregion

        #region DeleteCustPrice()
        /// <summary>
        /// <b>거래처 매입/매출 단가 숨기기</b>
        /// </summary>
        /// <remarks>
        /// 설명<br/>
        /// -거래처 매입/매출 단가 필드 없애기<br/>
        /// <br/>
        /// Date : 2015-09-16<br/>
        /// Mod. : <br/>
        /// </remarks>
        private void DeleteCustPrice()
        {
            // Same two-pass removal as DeleteStoreHouses, for the nine-character addCustP_ prefix.
            string[] strAryCol = new string[dataGrid1.Columns.Count];
            int iLen = dataGrid1.Columns.Count;
            for (int ndx = 0; ndx <= iLen - 1; ndx++)
            {
                strAryCol[ndx] = string.Empty;

                if (dataGrid1.Columns[ndx].FieldName.ToString().Length > 9)
                {
                    if (dataGrid1.Columns[ndx].FieldName.ToString().Substring(0, 9) == "addCustP_")
                    {
                        strAryCol[ndx] = dataGrid1.Columns[ndx].FieldName.ToString();
                    }
                }
            }

            for (int rw = 0; rw < strAryCol.Length; rw++)
            {
                if (strAryCol[rw] != string.Empty)
                {
                    dataGrid1.Columns.Remove(dataGrid1.Columns.GetColumnByFieldName(strAryCol[rw]));
                }
            }
        }
        #endregion

        #region RefreshCustPrice_DtTable()
        /// <summary>
        /// <b>m_helper.m_dtTable 거래처 매입/매출 단가 표시</b>
        /// </summary>
        /// <remarks>
        /// 설명<br/>
        /// -거래처 구분에 따라 매입/매출 단가 컬럼을 보이고 m_helper.m_dtTable에 필드 생성<br/>
        /// <br/>
        /// Date : 2015-09-16<br/>
        /// Mod. : <br/>
        /// </remarks>
        private void RefreshCustPrice_DtTable()
        {
            // Loads the customer row on demand; with no customer code or no result nothing is
            // added.
            if (m_dtCustPriceNo == null)
            {
                InitCustPrice();
                if (m_dtCustPriceNo == null)
                {
                    return;
                }
            }

            // An empty result, such as a customer code with no row, leaves both grid and table
            // unchanged.
            if (m_dtCustPriceNo.Rows.Count > 0)
            {
                DataRow dtRow = m_dtCustPriceNo.Rows[0];

                // Shows only the purchase column for a BUY customer, only the sales column for
                // SALE and both for BOTH; any other biztype keeps the current visibility. The
                // columns are looked up by name and must already have been added by
                // RefreshAddColCombin.
                if (int.Parse(dtRow["biztype"].ToString()) == (int)BizMode.BUY)
                {
                    this.dataGrid1.Columns["addCustP_1"].Visible = true;
                    this.dataGrid1.Columns["addCustP_2"].Visible = false;

                }
                else if(int.Parse(dtRow["biztype"].ToString()) == (int)BizMode.SALE)
                {
                    this.dataGrid1.Columns["addCustP_1"].Visible = false;
                    this.dataGrid1.Columns["addCustP_2"].Visible = true;
                }
                else if (int.Parse(dtRow["biztype"].ToString()) == (int)BizMode.BOTH)
                {
                    this.dataGrid1.Columns["addCustP_1"].Visible = true;
                    this.dataGrid1.Columns["addCustP_2"].Visible = true;
                }

                // Adds both double columns with default 0 whatever the biztype, so hidden columns
                // still bind; no prices are written here. Add throws if they already exist, so
                // call this once per fresh table.
                if (m_helper.m_dtTable != null)
                {
                    DataColumn dc = new DataColumn("addCustP_1", typeof(double));
                    dc.DefaultValue = 0;
                    m_helper.m_dtTable.Columns.Add(dc);

                    dc = new DataColumn("addCustP_2", typeof(double));
                    dc.DefaultValue = 0;
                    m_helper.m_dtTable.Columns.Add(dc);
                }
            }
        }
        #endregion
    }
}

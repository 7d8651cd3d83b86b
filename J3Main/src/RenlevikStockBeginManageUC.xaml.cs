/*
 * Lets the user record opening stock per UDI for products in one office and warehouse, then lock
 * the entries by confirming them. Loaded runs InitControls to fill the filters. RefreshSheet
 * builds its query from GetSheetSelectSQL plus the filters, binds the result to dataGrid1 through
 * m_dtTable, and adds a blank entry row under each product. Grid_CellValueChanged checks each
 * edited row, parses the UDI with the shared m_modmdeq parser, updates the row's totals and writes
 * the row to udi_stock. btnComp_Click stamps cur_qty_created on selected rows, which blocks later
 * edits.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Grid;
using System.Collections;
using MjLib;
using MjWpfControls;
using J3Main.DbObject;
using MjWpfForms;
using J3Main.Modules;
using J3Main.UserControls;
using System.Windows.Controls;
using J3Main.ExpiryDate;
using static MjWpfControls.MjDataGrid;

namespace J3Main
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class RenlevikStockBeginManageUC : MdiChildCommon
    {
        UdiStockTable m_dbObject = null;
        /// <summary>
        /// Rows bound to dataGrid1, rebuilt by each RefreshSheet. It also holds the blank entry
        /// rows added on the client, so its list indexes include rows that udi_stock does not have.
        /// </summary>
        private DataTable m_dtTable = null;
        /// <summary>
        /// Per-user settings for this screen, keyed by the type name. They are handed to the search
        /// boxes and also store the hide-zero checkbox.
        /// </summary>
        private IConfigManager m_cfgForm = null;
        /// <summary>
        /// Grid settings, looked up by the form config's ID, so the constructor has to load
        /// m_cfgForm first.
        /// </summary>
        private IConfigManager m_cfgGrid = null;
        private int m_countAll = 0;
        /// <summary>
        /// Shared parser. After each ReadUDI, Grid_CellValueChanged reads its m_UDI, m_UDI_Di,
        /// m_lotno, m_itemseq, m_manufym and m_timelimit fields.
        /// </summary>
        public BaseClasses.ModRenlevik m_modmdeq;

        public RenlevikStockBeginManageUC()
        {
	        InitializeComponent();            
	        this.m_dbObject = new UdiStockTable();
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_modmdeq = BaseClasses.ModRenlevik.Instance;
        }

        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // InitControls returns false when the common load step fails, and the screen then
            // closes before any filter is used.
            if (!this.InitControls())
            {
                Close();
            }
        }

        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // The permission check runs after rendering. Without view/use rights the screen closes
            // before the product count is read.
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true) == false)
            {
                Close();
                return;
            }

            // Counts products with a code above 0.
            m_countAll = GVar.Db.GetRowCount("product_m", "code > 0");
        }

        private void MdiChildCommon_Closing(object sender, ItemCancelEventArgs e)
        {
	        // Saves the form settings first, then the grid layout.
	        this.ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
	        // F5 queries, F7 prints and F8 exports, each only with no modifier key held. Each one
	        // simulates the button click, so the same handler runs.
	        switch (e.Key)
            {
                case Key.F5:
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                    }
                    break;
                case Key.F7:
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrint);
                    }
                    break;
                case Key.F8:
			        if (Keyboard.Modifiers == ModifierKeys.None)
                        ControlsUtil.PerformClick(btnExcel);
                    break;
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
	        if (GVar.Auth.GetValue("(GV)PrintYn") == false) // [인쇄사용여부] 설정체크
	        {
		        MsgBox.ShowInformation(Properties.Resources.Str11068);
		        return;
	        }

            // Prints the grid in landscape, with the screen title and the login office name in the
            // header.
            MjDataGridPrintContent printData = new MjDataGridPrintContent();
            printData.Header.Title = this.Title;
            printData.Header.LeftText = GVar.LoginUser.OfficeName;
            printData.IsLandscape = true;
            dataGrid1.PrintDialog(printData, false, null, true);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1);
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void searchManageBox_Query(object sender, EventArgs e)
        {
            // A search from the search box goes through the query button.
            ControlsUtil.PerformClick(btnQuery);
        }

        private void cmbHideData_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Skips the first selection made while the list is filled, since nothing is removed
            // then, so opening the screen runs no query.
            if (e.RemovedItems.Count <= 0)
                return;
            ControlsUtil.PerformClick(btnQuery);
        }

        private bool InitControls()
        {
	        bool isOk;

            // 자동조회 하지 않음
            isOk = this.LoadedCommon(m_cfgForm);
            if (isOk == false)
                return false;            

	        // Lists with an ALL top item rely on SelectedIndex > 0 in RefreshSheet to tell no
	        // filter from a real choice. The office and warehouse lists have no top item and start
	        // on the login user's office and warehouse.
	        FillComboBoxUtil.Fill(cmbProductCategory,
							        ProductCategoryTable.GetFillComboBoxData(true, -1),
							        FillComboBoxUtil.TopItemType.ALL);            

            // 지점
            FillComboBoxUtil.Fill(cmbOffice,
                                        OfficesTable.GetFillComboBoxData(false, 0, ""),
                                        FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
                        
            FillComboBoxUtil.Fill(cmbStoreHouses,
                                        StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode, ""),
                                        FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.StoreHouseCode);            

            // 제조사
            FillComboBoxUtil.Fill(cmbMaker, ProductMakerTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL);
            
            // 조회
            ArrayList list = new ArrayList();
            // The first item is the default search field. The last one names every piece, box and
            // bowl barcode column, so a single search covers all barcode fields.
            list.Add(new SearchManageBox.SearchItem("m.code1", Properties.Resources.Str00270, true));
            list.Add(new SearchManageBox.SearchItem("m.code2", Properties.Resources.Str00085, false));
            list.Add(new SearchManageBox.SearchItem("m.name", Properties.Resources.Str00086, false));
            list.Add(new SearchManageBox.SearchItem("m.norm", Properties.Resources.Str00083, false));
            list.Add(new SearchManageBox.SearchItem("m.remarks", Properties.Resources.Str00126, false));
            list.Add(new SearchManageBox.SearchItem("m.pce_bcode1, m.pce_bcode2, m.pce_bcode3, m.box_bcode1, m.box_bcode2, m.box_bcode3, m.bowl_bcode1, m.bowl_bcode2, m.bowl_bcode3", Properties.Resources.Str00082, false));

            // Both search boxes restore their state from m_cfgForm.
            searchManageBox.Setting(list, 4, m_cfgForm);
            searchLimitBox.Setting(m_cfgForm);

            // Restores the hide-zero checkbox from the key that HiddenZero_Clicked writes,
            // unchecked by default.
            chkHiddenZero.IsChecked = bool.Parse(m_cfgForm.GetValue("기초재고_0_숨김", false.ToString()));
            InitSpread();
            return true;
        }
        
        private void InitSpread()
        {
	        // Spread 1            
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGridStyle.VIEW);   

            // Employee lists back the creator and updater columns.
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            
            // Quantity columns show the configured number of decimals.
            dataGrid1.SetColumnTypeNumber("cur_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
        }
                
        private void cmbRack_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
	        if (e.RemovedItems.Count <= 0)
		        return;

	        if (cmbRack.SelectedValue != null)
            {
                // Reloads the rack-case list for the chosen rack, with 0 preselected, then
                // requeries.
                int rackCode = Int32.Parse(cmbRack.SelectedValue.ToString());

                FillComboBoxUtil.Fill(cmbRackCase, WmsRackCaseTable.GetFillComboBoxData(rackCode, ""),
                                            FillComboBoxUtil.TopItemType.NONE, 0);
            }

            if (cmbRack.SelectedValue != null)
	        {
	            RefreshSheet();
            }
        }
        private void cmbRackCase_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
	        if (e.RemovedItems.Count <= 0)
		        return;

	        // Requeries only when a rack case is actually chosen.
	        if (cmbRackCase.SelectedValue != null)
	        {
	            RefreshSheet();
	        }
        }

        private void cmbHiddenProduct_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count <= 0)
                return;
            RefreshSheet();
        }

        // 메인 그리드 조회
        private void RefreshSheet()
        {
	        // 필드 부분
            string strQuery = this.GetSheetSelectSQL();
            
	        // where 부분
            if (this.m_dtTable != null)
	            this.m_dtTable = null;
            // The grid is detached before the query, so a failed query leaves an empty grid rather
            // than old rows.
            dataGrid1.ItemsSource = null;

            // 재고대분류 콤보박스 선택상태이면					
            if (cmbProductCategory.SelectedIndex > 0)
            {
                // Prefix match on code2. Choosing a category also returns products whose category
                // code2 starts with it.
                strQuery += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
            }

            if (cmbMaker.SelectedIndex > 0)
            {
                // Prefix match on the maker code, like the category filter.
                strQuery += " AND m.maker_code like '" + cmbMaker.SelectedValue?.ToString() + "%'";
            }

            if (searchManageBox.IsEmpty() == false)
            {
                // The search box supplies its own condition. The parentheses make it combine with
                // the other AND terms as one unit.
                strQuery += " AND (" + searchManageBox.GetSQL() + ")";
            }

            if (cmbHiddenProduct.SelectedIndex > 0)
            {
                // The list index maps to the flag: index 1 gives hidden = 0 and index 2 gives
                // hidden = 1. Index 0 applies no filter.
                strQuery += string.Format(" AND m.hidden = {0}", cmbHiddenProduct.SelectedIndex - 1);
            }

            if (chkHiddenZero.IsChecked == true)
            {
                // Products with no in_type-0 udi_stock row have a NULL f_qty. Comparing NULL is
                // never true, so this filter drops those products as well.
                strQuery += " AND us.f_qty <> 0";
            }

            //세트상품은 보여주지 않게 하자.
            strQuery += " AND m.set_yn = 0";
            // Rows must be grouped by product and ordered by midx within each group, because the
            // blank-row loop below compares each row's code with the previous row's.
            strQuery += " ORDER BY m.code, us.midx";

            if (searchLimitBox.IsChecked == true)
            {
                // The row limit wraps the finished, ordered query.
                strQuery = GVar.Db.MakeSqlLimit(strQuery, searchLimitBox.GetIntValue());
            }            
            try
            {
                this.m_dtTable = GVar.Db.GetDataTable(strQuery, true, false); 
                dataGrid1.ItemsSource = m_dtTable; 
                dataGrid1.EndDataUpdate();
            }
            catch (Exception e)
            {
                // A failed load is reported and the method stops, leaving the grid empty.
                GMod.ExceptionCommon(e, true, "");
                return;
            }

            if (this.m_dtTable.Rows.Count == 0)
            {
                // With no rows there is nothing to extend, so the method ends after a floating
                // notice.
                FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO, false, 1000);
                return;
            }
            else if (this.m_dtTable.Rows.Count > 0)
            {
                dataGrid1.View.Focus();
            }

            // seqNum starts one past the largest midx in udi_stock, or at 1 when the result is
            // empty. It advances once per blank row inserted in the middle of the table.
            strQuery = "SELECT MAX(midx) FROM udi_stock";
            String seq = GVar.Db.ExecuteScalar(strQuery);
            int seqNum;

            if (seq.Equals(""))
            {
                seqNum = 1;
            }
            else
            {
                seqNum = (int.Parse(seq) + 1);
            }
            int count = this.m_dtTable.Rows.Count;
            // Gives every product group a trailing blank row (midx 0) for entering a new UDI.
            // Example: rows A(midx 5), A(7), B(0). At i=2 the code changes after a non-blank row,
            // so a blank A is inserted at 2. The result is A5, A7, A-blank, B0. B needs nothing,
            // because it has no udi_stock row and is already blank.
            for (int i = 0; i < count; i++)
            {
                if (i > 0)
                {
                    // A change of code means row i-1 closes its group. A blank copy is inserted
                    // unless that group already ends in a blank row. count and i both advance so
                    // the shifted row is examined once.
                    if (m_dtTable.Rows[i]["code"].ToString() != m_dtTable.Rows[i - 1]["code"].ToString() && m_dtTable.Rows[i - 1]["midx"].ToString().Equals("0") == false)
                    {
                        // The copy keeps the product columns and cur_qty_cal but clears udi, qty
                        // and the UDI totals. It stays in Added state because the table is not
                        // accepted here.
                        DataRow dr = this.m_dtTable.NewRow();
                        dr.ItemArray = this.m_dtTable.Rows[i - 1].ItemArray;
                        dr["qty"] = "";
                        dr["udi"] = "";
                        dr["cur_qty_udi"] = DBNull.Value;
                        dr["cur_qty_created"] = DBNull.Value;
                        dr["midx"] = 0;
                        this.m_dtTable.Rows.InsertAt(dr, i);
                        count++;
                        seqNum++;
                        i++;
                    }
                }

                // The last row also gets a trailing blank row unless it is blank already. count is
                // not raised, so the loop ends right after.
                if (i + 1 == this.m_dtTable.Rows.Count && this.m_dtTable.Rows[i]["midx"].ToString().Equals("0") == false)
                {
                    DataRow dr = this.m_dtTable.NewRow();
                    dr.ItemArray = this.m_dtTable.Rows[i].ItemArray;
                    dr["qty"] = "";
                    dr["udi"] = "";
                    dr["cur_qty_udi"] = DBNull.Value;
                    dr["cur_qty_created"] = DBNull.Value;
                    dr["midx"] = 0;
                    this.m_dtTable.Rows.InsertAt(dr, i + 1);
                }
            }
        }

        /// <summary>
        /// Turns text into an int: null or empty gives 0, "12" gives 12, "True" gives 1 and "False"
        /// gives 0.
        /// </summary>
        private int ConvertInt(string value)
        {
	        int result = 0;
	        if (value == null || value.Length == 0)
	            return 0;
	        if (false == Int32.TryParse(value, out result))
	        {
	            // TryParse leaves result at 0 on failure, so any other text also returns 0.
	            if (value == "True")
	                result = 1;
	            else if (value == "False")
	                result = 0;
	        }
	        return result;
        }

        // 조회 SELECT SQL
        private string GetSheetSelectSQL()
        {
            string strOfficeCode = string.Empty;
            string strStoreHouses = string.Empty;
            
            // 해당 지점/창고만 보여짐
            if ((int)cmbOffice.SelectedValue > 0)
            {
                strOfficeCode = cmbOffice.SelectedValue.ToString();
            }

            if ((int)cmbStoreHouses.SelectedValue > 0)
            {
                strStoreHouses = cmbStoreHouses.SelectedValue.ToString();
            }

            string strQry = "SELECT";
            // For a product with no matching udi_stock row, midx is 0 and udi and qty are empty.
            // That is how blank entry rows are recognised elsewhere.
            strQry += " IFNULL(us.midx, 0) AS midx, m.code, m.code1, m.code2, m.name, m.norm, m.remarks, mk.name AS maker";
            strQry += ", m.udi_di, IFNULL(us.udi, '') AS udi, IFNULL(us.f_qty, '') AS qty";
            strQry += ", IFNULL(us.midx, 0) AS midx";
            // cur_qty is the warehouse stock from stock_current. cur_qty_cal is that stock minus
            // every UDI quantity already recorded for the product in this office and warehouse,
            // which is what may still be assigned. Example: stock 10 with UDI rows of 4 and 2
            // gives 4.
            strQry += ", sc.qty AS cur_qty, (sc.qty - IFNULL(c.cur_qty, 0)) AS cur_qty_cal";
            // cur_qty_udi is the total recorded for the same product and UDI across all in_type
            // values.
            strQry += ", IFNULL(b.cur_qty, 0) AS cur_qty_udi";
            strQry += ", IFNULL(us.cur_qty_created, 0) AS cur_qty_created";
            strQry += ", m.code AS pcode, m.uselotno, m.useitemseq, m.usemanufym, m.usetimelimit";
            // comp_yn shows the confirmed label once cur_qty_created is above 0.
            strQry += ", IF(us.cur_qty_created > 0, '확정', '') AS comp_yn";
            strQry += " FROM";
            strQry += " product_m AS m";
            strQry += " INNER JOIN product_category as pc ON (pc.code = m.prod_cate_code )";
            // The inner join keeps only products that have a stock record in the selected
            // warehouse and office.
            strQry += " INNER JOIN stock_current AS sc ON (m.code = sc.pcode AND sc.scode = " + strStoreHouses +  " AND sc.ocode = " + strOfficeCode + ")";
            strQry += " LEFT JOIN product_maker AS mk ON (mk.code = m.maker_code)";
            // Only in_type 0 rows are listed, one grid row each, while the subqueries b and c sum
            // every in_type.
            strQry += " LEFT JOIN udi_stock AS us ON (us.pcode = m.code AND us.in_type = 0 AND us.scode = "+ strStoreHouses + " AND us.ocode = "+ strOfficeCode + ")";
            strQry += " LEFT JOIN (SELECT pcode, udi, SUM(f_qty) AS cur_qty FROM udi_stock AS us WHERE us.scode = "+ strStoreHouses + " AND us.ocode = "+ strOfficeCode + " GROUP BY pcode, udi) AS b ON (b.pcode = m.code AND b.udi = us.udi)";
            strQry += " LEFT JOIN (SELECT pcode, SUM(f_qty) AS cur_qty FROM udi_stock AS us WHERE us.scode = "+ strStoreHouses + " AND us.ocode = "+ strOfficeCode + " GROUP BY pcode) AS c ON (c.pcode = m.code)";
            strQry += " WHERE";
            strQry += " m.code > 0";
            // The returned text ends inside WHERE, so callers append further conditions that start
            // with AND.
            strQry += " AND m.udi_di != ''";

            return strQry;
        }

        /// <summary>
        /// Saves one UDI row after the user edits it. Any check that fails shows a message and
        /// undoes or clears the edit. Otherwise the UDI is parsed, the row's totals are adjusted,
        /// and the row is inserted into or updated in udi_stock.
        /// </summary>
        private void Grid_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (e.OldValue == e.Value)
                return;

            DataRow dr = ((DataRowView)e.Row).Row;

            // Rows with cur_qty_created set by btnComp_Click are locked. Blank rows hold DBNull,
            // which prints as empty, and unconfirmed loaded rows hold 0, so both pass.
            if (m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["cur_qty_created"].ToString().Equals("0") == false && m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["cur_qty_created"].ToString().Equals("") == false)
            {
                MsgBox.ShowError("확정된 상품은 수정할 수 없습니다.");
                dr.RejectChanges();
                return;
            }

            // Nothing is saved until the row has a UDI of at least 5 characters and a quantity, so
            // the two cells can be filled in either order. The length check also keeps the
            // Substring calls below in range.
            if (m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["udi"].ToString().Length < 5 || m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty"].ToString().Equals("") == true)
                return;

            // midx 0 marks a row not yet stored in udi_stock. Any other value is the row's stored
            // id.
            int midx = int.Parse(dataGrid1.GetCellValue(e.RowHandle, "midx").ToString());

            int strOfficeCode = int.Parse(cmbOffice.SelectedValue.ToString());
            int strStoreHouses = int.Parse(cmbStoreHouses.SelectedValue.ToString());

            int pcode = int.Parse(dataGrid1.GetCellValue(e.RowHandle, "code").ToString());

            // UDI중복 조회
            if (m_dtTable.Select("udi = '" + m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["udi"].ToString().Replace("'", "''") + "' AND midx <> '" + midx + "'").Length != 0)
            {
                MsgBox.ShowError("이미 등록된 UDI입니다.");

                // A loaded row goes back to its accepted values. A row this screen inserted is in
                // Added state, so its UDI is cleared instead.
                if (m_dtTable.Rows[e.RowHandle].RowState == DataRowState.Unchanged)
                {
                    dr.RejectChanges();
                    return;
                }
                else if (m_dtTable.Rows[e.RowHandle].RowState == DataRowState.Added)
                {
                    dr["udi"] = string.Empty;
                    return;
                }
                return;
            }

            // A new row may take at most the remaining quantity. With cur_qty_cal at 4, entering 5
            // is refused and the quantity cleared.
            if (midx == 0 && Convert.ToDouble(m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty"]) > Convert.ToDouble(m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["cur_qty_cal"]))
            {
                MsgBox.ShowError("입력가능 수량을 초과했습니다.");
                dr["qty"] = string.Empty;
                return;
            }

            // An existing row is judged on its increase only. Going from 3 to 6 adds 3, which is
            // refused when cur_qty_cal is 2.
            if (midx != 0 && Convert.ToDouble(m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty"]) - Convert.ToDouble(e.OldValue) > Convert.ToDouble(m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["cur_qty_cal"]))
            {
                MsgBox.ShowError("입력가능 수량을 초과했습니다.");
                dr.RejectChanges();
                return;
            }
            
            // Input without a recognised prefix is taken as the part after the device identifier,
            // so "(01)" plus the row's udi_di is put in front before parsing. Prefixed input
            // longer than 14 characters is parsed as typed.
            if (m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["udi"].ToString().Substring(0, 2).Equals("01") == false && m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["udi"].ToString().Substring(0, 4).Equals("(01)") == false && m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["udi"].ToString().Substring(0, 1).Equals("+") == false && m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["udi"].ToString().Substring(0, 2).Equals("=/") == false)
            {
                m_modmdeq.ReadUDI("(01)" + m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["udi_di"].ToString() + m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["udi"].ToString(), BizMode.BUY);
            }
            else if (m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["udi"].ToString().Length > 14)
            {
                m_modmdeq.ReadUDI(m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["udi"].ToString(), BizMode.BUY);
            }

            // The device identifier parsed from the code must equal the product's own udi_di.
            if (m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["udi_di"].Equals(m_modmdeq.m_UDI_Di) == false)
            {
                MsgBox.ShowError("해당 상품의 UDI가 아닙니다.");
                dr.RejectChanges();
                return;
            }

            // Each product flag set to 1 requires the matching element in the parsed UDI: lot
            // number here, then serial number, manufacture year-month and expiry below.
            if (m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["uselotno"].ToString().Equals("1"))
            {
                if (m_modmdeq.m_lotno == string.Empty || m_modmdeq.m_lotno == "")
                {
                    MsgBox.ShowError("로트번호가 입력되지 않았습니다.");
                    dr.RejectChanges();
                    return;
                }
            }

            if (m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["useitemseq"].ToString().Equals("1"))
            {
                if (m_modmdeq.m_itemseq == string.Empty || m_modmdeq.m_itemseq == "")
                {
                    MsgBox.ShowError("일련번호가 입력되지 않았습니다.");
                    dr.RejectChanges();
                    return;
                }
            }

            if (m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["usemanufym"].ToString().Equals("1"))
            {
                if (m_modmdeq.m_manufym == string.Empty || m_modmdeq.m_manufym == "")
                {
                    MsgBox.ShowError("제조연월이 입력되지 않았습니다.");
                    dr.RejectChanges();
                    return;
                }
            }

            if (m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["usetimelimit"].ToString().Equals("1"))
            {
                if (m_modmdeq.m_timelimit == string.Empty || m_modmdeq.m_timelimit == "")
                {
                    MsgBox.ShowError("사용기한이 입력되지 않았습니다.");
                    dr.RejectChanges();
                    return;
                }
            }

            // The cell takes the code in the form the parser returns, so a partial entry is stored
            // as the full code.
            m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["udi"] = m_modmdeq.m_UDI;

            if (midx == 0 && e.Column.FieldName.Equals("qty"))
            {
                m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty"] = GMod.ConvertToDouble(e.Value.ToString());
            }

            // Works out the quantity difference from the old and new cell values. Only a qty edit
            // applies it to the row's totals. For a UDI edit it is worked out but not applied.
            if (e.Column.FieldName.Equals("qty") || e.Column.FieldName.Equals("cur_qty") || e.Column.FieldName.Equals("udi"))
            {
                double curQty = 0;
                if (dataGrid1.GetCellValue(e.RowHandle, "qty").ToString().Equals(string.Empty))
                {
                    curQty = 0;
                }
                else
                {
                    curQty = GMod.ConvertToDouble(dataGrid1.GetCellValue(e.RowHandle, "qty").ToString());
                }
                double newCurQty = 0;

                if (e.Column.FieldName.Equals("qty") || e.Column.FieldName.Equals("cur_qty"))
                {
                    if (e.OldValue.ToString().Equals(string.Empty))
                    {
                        curQty = 0;
                    } 
                    else 
                    {
                        curQty = GMod.ConvertToDouble(e.OldValue.ToString());
                    }

                    if (e.Value.ToString().Equals(string.Empty))
                    {
                        newCurQty = 0;
                    }
                    else
                    {
                        newCurQty = GMod.ConvertToDouble(e.Value.ToString());
                    }
                }
                double varCurQty = newCurQty - curQty;

                if (e.Column.FieldName.Equals("qty"))
                {
                    // Example: qty from 3 to 5 gives +2. cur_qty_cal drops by 2 and cur_qty_udi
                    // rises by 2, which keeps the remaining-quantity check current without a
                    // requery.
                    m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["cur_qty_cal"] = GMod.ConvertToDouble(m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["cur_qty_cal"].ToString()) - varCurQty;
                    m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["cur_qty_udi"] = GMod.ConvertToDouble(m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["cur_qty_udi"].ToString()) + varCurQty;
                }
                dataGrid1.BeginDataUpdate();

                if (midx == 0)
                {
                    // A new row is inserted with today's date and the parsed lot, manufacture,
                    // expiry and serial values. On failure the edited cell returns to its old
                    // value.
                    if (UdiStockTable.DBInsertOrUpdate(GVar.Db, 0, pcode.ToString(), strOfficeCode.ToString(), strStoreHouses.ToString(), DateTime.Now.ToString("yyyy-MM-dd"), m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["udi"].ToString(), Convert.ToDouble(m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty"]), "", "", m_modmdeq.m_lotno, m_modmdeq.m_manufym, m_modmdeq.m_timelimit, m_modmdeq.m_itemseq, 0) == false)
                    {
                        dataGrid1.SetCellValue(e.RowHandle, e.Column, e.OldValue);
                    }
                    else
                    {                    
		                // After a successful insert, a fresh blank row follows this one so the
		                // product keeps an empty entry line. This row then takes the largest midx
		                // in udi_stock as its id, so later edits go through the update path.
		                DataRow newRow = this.m_dtTable.NewRow();
                        newRow.ItemArray = this.m_dtTable.Rows[e.RowHandle].ItemArray;
                        newRow["qty"] = "";
                        newRow["udi"] = "";
                        newRow["cur_qty_udi"] = DBNull.Value;
                        newRow["cur_qty_created"] = DBNull.Value;
                        newRow["midx"] = 0;
                        this.m_dtTable.Rows.InsertAt(newRow, e.RowHandle + 1);

                        int idx = int.Parse(GVar.Db.ExecuteScalar("SELECT MAX(midx) FROM udi_stock"));
                        m_dtTable.Rows[e.RowHandle]["midx"] = idx;
                    }
                }
                else
                {
                    if (e.Column.FieldName.Equals("qty"))
                    {
                        // The last argument is the row's current UDI for a quantity edit. For a
                        // UDI edit below, it is e.OldValue, the UDI being replaced.
                        if (UdiStockTable.DBUpdate(GVar.Db, 0, pcode.ToString(), strOfficeCode.ToString(), strStoreHouses.ToString(), DateTime.Now.ToString("yyyy-MM-dd"), m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["udi"].ToString(), Convert.ToDouble(m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty"]), "", "", m_modmdeq.m_lotno, m_modmdeq.m_manufym, m_modmdeq.m_timelimit, m_modmdeq.m_itemseq, 0, m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["udi"].ToString()) == false)
                        {
                            dr.RejectChanges();
                            return;
                        }
                    }
                    else if (e.Column.FieldName.Equals("udi"))
                    {
                        if (UdiStockTable.DBUpdate(GVar.Db, 0, pcode.ToString(), strOfficeCode.ToString(), strStoreHouses.ToString(), DateTime.Now.ToString("yyyy-MM-dd"), m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["udi"].ToString(), Convert.ToDouble(m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty"]), "", "", m_modmdeq.m_lotno, m_modmdeq.m_manufym, m_modmdeq.m_timelimit, m_modmdeq.m_itemseq, 0, e.OldValue.ToString()) == false)
                        {
                            dr.RejectChanges();
                            return;
                        }
                    }
                }
            }

            dataGrid1.EndDataUpdate();
            // Accepting marks every row Unchanged. A later RejectChanges then only undoes back to
            // this point, and the duplicate check treats these rows as loaded.
            m_dtTable.AcceptChanges();
        }

        private void cmbProductCategory_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count <= 0)
                return;
            RefreshSheet();
        }

        private void cmbMaker_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Choosing a maker runs no query. The filter takes effect on the next query.
            if (e.RemovedItems.Count <= 0)
                return;
        }

        private void GridView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                // Delete on a selected qty or price cell with no editor open sets the cell to 0
                // and redraws the row.
                if (this.dataview.ActiveEditor == null) //셀 클릭만
                {
                    if (this.dataGrid1.CurrentColumn.FieldName.Equals("qty") || this.dataGrid1.CurrentColumn.FieldName.Equals("price"))
                    {
                        this.dataGrid1.SetCellValue(this.dataGrid1.View.FocusedRowHandle, this.dataGrid1.CurrentColumn.FieldName, 0.0);
                        this.dataGrid1.RefreshRow(this.dataGrid1.View.FocusedRowHandle);
                    }
                }
            }

            if (e.Key == Key.Return)
            {
                // Enter on price moves to the next row's cur_qty cell, or to qty when cur_qty is
                // hidden. On the last row the key is left to the grid.
                if (this.dataGrid1.CurrentColumn == this.dataGrid1.Columns["price"])
                {
                    if (this.dataGrid1.View.FocusedRowHandle != this.dataGrid1.VisibleRowCount - 1)
                    {
                        this.dataGrid1.View.MoveNextRow();
                        if (this.dataGrid1.Columns["cur_qty"].Visible == true)
                        {
                            this.dataGrid1.CurrentColumn = this.dataGrid1.Columns["cur_qty"];
                        }
                        else
                        {
                            this.dataGrid1.CurrentColumn = this.dataGrid1.Columns["qty"];
                        }
                        e.Handled = true;
                    }
                }
            }
        }

        private void HiddenZero_Clicked(object sender, RoutedEventArgs e)
        {
            // Saves the checkbox under the same key InitControls reads, then requeries.
            m_cfgForm.SetValue("기초재고_0_숨김", chkHiddenZero.IsChecked.ToString());

	        RefreshSheet();
        }

        private void dataview_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            DataRowView dataRowView = (DataRowView)e.Row;
        }

	    private void btnMaker_S_Click(object sender, RoutedEventArgs e)
        {
            ProductMakerManageWindow form = new ProductMakerManageWindow(ProductMakerOrUnit.MAKER_MANGE, true);
            form.Owner = this.Owner;
	        bool? result = form.ShowDialog();
	        if (result == true)
            {
                // On OK the maker list is refilled, keeping the current choice, and then the maker
                // code the dialog returns is selected.
                FillComboBoxUtil.Fill(cmbMaker, ProductMakerTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL, cmbMaker.SelectedValue);
                cmbMaker.SelectedValue = form.Code_Result;
            }
        }

        private void btnExpriyDate_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Works only when exactly one row is selected. No selection or several rows only shows
            // a message.
            if (dataGrid1.SelectedItems.Count == 1)
            {
                foreach (DataRowView dr in dataGrid1.SelectedItems)
                {
                    string cur_qty = dr["cur_qty"].ToString();

                    // Rows whose current stock is negative or zero are refused before the expiry
                    // window opens.
                    if (GMod.ConvertToInt(cur_qty) < 0)
                    {
                        MjLib.MsgBox.ShowError("현재고가 마이너스인 상품은 입력하실 수 없습니다.");
                        continue;
                    }
                    else if (GMod.ConvertToInt(cur_qty) == 0)
                    {
                        MjLib.MsgBox.ShowError("현재고가 0인 상품은 입력하실 수 없습니다.");
                        continue;
                    }

                    InsertExpiryDateWindow ins = new InsertExpiryDateWindow();
                    ins.pcode = GMod.ConvertToInt(dr["code"].ToString());
                    ins.pnorm = dr["norm"].ToString();
                    // The window gets the warehouse stock as whole units, the login office, the
                    // selected warehouse and the row's midx as its destination (0 for a blank
                    // row).
                    ins.qty = GMod.ConvertToInt(cur_qty);
                    ins.pname = dr["name"].ToString();
                    ins.ocode = GVar.LoginUser.OfficeCode;
                    ins.scode = int.Parse(cmbStoreHouses.SelectedValue.ToString());
                    ins.ccode = "0";
                    if (dr["midx"].ToString() != null && dr["midx"].ToString() != "")
                    {
                        ins.dest_midx = GMod.ConvertToInt(dr["midx"].ToString());
                    }
                    else
                    {
                        ins.dest_midx = 0;
                    }
                    ins.dest_seq = 0;
                    ins.type = 0;
                    ins.ShowDialog();
                }
            }
            else if (dataGrid1.SelectedItems.Count == 0)
            {
                MjLib.MsgBox.ShowError("선택된 상품이 없습니다.");
            }
            else
            {
                MjLib.MsgBox.ShowError("한가지 상품만 선택해주시기 바랍니다.");
            }
        }

        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            ProductCategoryPopUpWindow subForm = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            subForm.Owner = this.Owner;
            var result = subForm.ShowDialog();
            if (result == true)
            {
                // Selects the category code2 that the popup returns, then requeries.
                cmbProductCategory.SelectedValue = subForm.Code2_Sub_Result;
                RefreshSheet();
            }
        }

        private void btnComp_Click(object sender, RoutedEventArgs e)
        {
            string strQuery = string.Empty;

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MsgBox.ShowError("선택 안됨.");
                return;
            }

            if (MsgBox.ShowYesNo("선택된 기초재고를 확정하시겠습니까?") == MessageBoxResult.Yes)
            {
                foreach (DataRowView dr in dataGrid1.SelectedItems)
                {
                    if (dr["udi"] != null)
                    {
                        try
                        {
                            // Confirms a row by copying its cur_qty, the warehouse stock, into
                            // cur_qty_created while that is still 0, then writing it to the
                            // udi_stock row with the same midx. Once that value is above 0, the
                            // row is locked against edits and shows the confirmed label.
                            if (dr["cur_qty_created"].ToString().Equals("0"))
                            {
                                dr["cur_qty_created"] = dr["cur_qty"];
                            }
                            strQuery = "UPDATE udi_stock SET cur_qty_created = " + dr["cur_qty_created"]?.ToString() + " WHERE midx = " + dr["midx"]?.ToString();
                            GVar.Db.ExecuteNonQuerySilent(strQuery);
                        } catch (Exception) 
                        { 
                            // A failing row reports its midx, and the loop goes on with the next
                            // row.
                            MsgBox.ShowError(dr["midx"]?.ToString() + "에서 에러남");
                            continue;
                        }
                    }
                }
            }
            // The grid reloads whether or not the user confirmed.
            RefreshSheet();
        }

        private void cmbOffice_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count <= 0)
                return;

            // Changing the office reloads its warehouses with the login user's warehouse
            // preselected. No query runs.
            FillComboBoxUtil.Fill(cmbStoreHouses,
                                    StoreHousesTable.GetFillComboBoxData((int)cmbOffice.SelectedValue, ""),
                                    FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.StoreHouseCode);
        }

        private void udi_validate(object sender, GridCellValidationEventArgs e)
        {
        }
    }
}

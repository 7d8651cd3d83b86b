/*
 * Lists products that have a non-empty udi_di and a stock_current row for the chosen office and
 * store in dataGrid1. Double-clicking one loads its udi_stock rows with in_type 0 into dataGrid2,
 * plus a blank entry row. Edits to the udi, f_qty and udi_dealdate cells are written straight to
 * udi_stock with SQL, and then the detail grid is reloaded. The confirm buttons set or clear
 * cur_qty_created, and rows marked as confirmed refuse edits. Both SQL builders cast the office
 * and store combo values to int, so InitControls must fill those combos before any query runs.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DevExpress.Xpf.Editors.Settings;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.ExpiryDate;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using Properties = J3Main.Properties.Resources;
using J3Main.UserControls;



namespace J3Main
{
    [DesignTimeVisible(false)]
    public partial class RenlevikStockBeginManage2UC : MdiChildCommon
    {
        private UdiStockTable m_dbObject;
        /// <summary>
        /// Product list bound to dataGrid1. RefreshSheet replaces it on every query, and
        /// btnExpriyDate_Click reads its columns through the grid's selected rows.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// Detail rows for one product, bound to dataGrid2. Several handlers index it with
        /// dataGrid2.GetListIndexByRowHandle, so it must stay the grid's current source and keep
        /// the grid's row order.
        /// </summary>
        private DataTable m_dtTable2;
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;
        private int m_countAll; //전체건수
        /// <summary>
        /// Shared parser instance. ReadUDI leaves its results in fields such as m_result and
        /// m_lotno, and Grid_CellValueChanged reads them right after the call, before anything else
        /// can overwrite them.
        /// </summary>
        public ModRenlevik m_modmdeq;

        public RenlevikStockBeginManage2UC() //생성자
        {
            InitializeComponent();

            m_dbObject = new UdiStockTable();
            // The grid configuration is looked up by the form configuration's ID, so the form
            // configuration has to be loaded first.
            m_cfgForm = GMod.GetUserConfig(GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_modmdeq = ModRenlevik.Instance;
        }

        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // When InitControls fails, Close is requested, but RefreshSheet is still reached on
            // the next line.
            if (!InitControls())
                Close();

            RefreshSheet();
        }
        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // Without view permission the screen closes before anything else runs. Without input
            // permission only the editing paths are locked: the three editable detail columns and
            // both confirm buttons.
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE))
            {
                Close();
                return;
            }

            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.INPUT, false)) //등록권한이 없으면..
            {
                dataGrid2.Columns["udi_dealdate"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                dataGrid2.Columns["f_qty"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                dataGrid2.Columns["udi"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                btnComp.IsEnabled = false;
                btnCompCancel.IsEnabled = false;
            }

            // Counts product_m rows whose code is greater than 0, without any of the screen's
            // filters.
            m_countAll = GVar.Db.GetRowCount("product_m", "code > 0", false);
        }

        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Saves the form settings and the product grid layout. The detail grid's layout is not
            // saved here.
            ClosingCommon(m_cfgForm);

            dataGrid1.MjSaveLayout();
        }

        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // The guard accepts only the plain key, so Ctrl+F5 or Shift+F7 fall through and
                // are not turned into button clicks.
                case Key.F5 when e.KeyboardDevice.Modifiers == ModifierKeys.None:
                    ControlsUtil.PerformClick(btnQuery);
                    break;

                case Key.F7 when e.KeyboardDevice.Modifiers == ModifierKeys.None:
                    ControlsUtil.PerformClick(btnPrint);
                    break;

                case Key.F8 when e.KeyboardDevice.Modifiers == ModifierKeys.None:
                    ControlsUtil.PerformClick(btnExcel);
                    break;
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing is gated by a separate permission value rather than by this screen's own
            // rights. The printout is always landscape, with the window title and the login office
            // name in the header.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            MjDataGridPrintContent printContent = new MjDataGridPrintContent();
            printContent.Header.Title = Title;
            printContent.Header.LeftText = GVar.LoginUser.OfficeName;
            printContent.IsLandscape = true;
            dataGrid1.PrintDialog(printContent);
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
            Close();
        }

        private void searchManageBox_Query(object sender, EventArgs e)
        {
            ControlsUtil.PerformClick(btnQuery);
        }

        private void cmbHideData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Filling a combo for the first time raises SelectionChanged with no removed items, so
            // this guard lets only real user changes start a new query.
            if (e.RemovedItems.Count == 0)
                return;

            ControlsUtil.PerformClick(btnQuery);
        }

        private bool InitControls()
        {
            if (!LoadedCommon(m_cfgForm))
                return false;

            // Category and maker get an ALL item at index 0, which RefreshSheet treats as "no
            // filter" through its SelectedIndex > 0 checks. Office and store start on the login
            // user's own codes.
            FillComboBoxUtil.Fill(cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true, -1), FillComboBoxUtil.TopItemType.ALL);
            FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.StoreHouseCode);
            FillComboBoxUtil.Fill(cmbMaker, ProductMakerTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL);

            ArrayList list = new ArrayList();
            list.Add(new SearchManageBox.SearchItem("m.code1", Properties.Resources.Str00270, true));
            list.Add(new SearchManageBox.SearchItem("m.code2", Properties.Resources.Str00085));
            list.Add(new SearchManageBox.SearchItem("m.name", Properties.Resources.Str00086));
            list.Add(new SearchManageBox.SearchItem("m.norm", Properties.Resources.Str00083));
            list.Add(new SearchManageBox.SearchItem("m.remarks", Properties.Resources.Str00126));
            // One search item can cover several columns. Searching by barcode checks the nine
            // piece, box and bowl barcode columns together.
            list.Add(new SearchManageBox.SearchItem("m.pce_bcode1, m.pce_bcode2, m.pce_bcode3, m.box_bcode1, m.box_bcode2, m.box_bcode3, m.bowl_bcode1, m.bowl_bcode2, m.bowl_bcode3", Properties.Resources.Str00082));
            searchManageBox.Setting(list, 4, m_cfgForm);
            searchLimitBox.Setting(m_cfgForm);
          
            // Restores the zero-hiding check box from the same config key that HiddenZero_Clicked
            // writes. If the key is missing, it defaults to false.
            chkHiddenZero.IsChecked = Convert.ToBoolean(m_cfgForm.GetValue("기초재고_0_숨김", false.ToString()));
            InitSpread();
   
            return true;
        }
        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            // Formats the qty column with the configured number of quantity decimals.
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, true, true);
        }

        private void cmbHiddenProduct_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;
            RefreshSheet();
        }

        private void RefreshSheet()
        {
            // GetProductSQL ends with a WHERE clause, so every filter below can simply be appended
            // with AND.
            string query = GetProductSQL(); //sql구문 생성

            if (m_dtTable != null)
                m_dtTable = null;
            dataGrid1.ItemsSource = null;

            // LIKE with a trailing % matches any code2 that starts with the selected value.
            // Selecting a category code therefore also includes every category whose code2 extends
            // it.
            if (cmbProductCategory.SelectedIndex > 0)
                query += " AND pc.code2 LIKE '" + EscapeSql(cmbProductCategory.SelectedValue) + "%'";
            if (cmbMaker.SelectedIndex > 0)
                query += " AND m.maker_code like '" + EscapeSql(cmbMaker.SelectedValue) + "%'";

            if (!searchManageBox.IsEmpty())
                query += " AND (" + searchManageBox.GetSQL() + ")";

            // Index 0 means no filter, so index 1 maps to hidden = 0 and index 2 maps to hidden =
            // 1.
            if (cmbHiddenProduct.SelectedIndex > 0)
                query += string.Format(" AND m.hidden = {0}", cmbHiddenProduct.SelectedIndex - 1);

            query += " AND m.set_yn = 0";

            query += " ORDER BY m.code";


            // The row limit wraps the finished query, so it is applied after ORDER BY m.code.
            if (searchLimitBox.IsChecked)
                query = GVar.Db.MakeSqlLimit(query, searchLimitBox.GetIntValue());

            try
            {
                m_dtTable = GVar.Db.GetDataTable(query, true); //쿼리 전송 후 결과 반환
                dataGrid1.ItemsSource = m_dtTable;
                dataGrid1.EndDataUpdate();
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
                return;
            }

            // When no rows come back, the method returns early and leaves dataGrid2 and m_dtTable2
            // as they were. Only a non-empty result clears the detail grid below.
            if (m_dtTable.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false);
                return;
            }
            else if (m_dtTable.Rows.Count > 0)
                dataGrid1.View.Focus();

            m_dtTable2 = null;
            dataGrid2.ItemsSource = null;
            dataGrid2.EndDataUpdate();
        }

        private int ConvertInt(string value)
        {
            // Empty or null gives 0, and numeric text is parsed. The literal strings True and
            // False become 1 and 0. Any other text also gives 0, because a failed TryParse leaves
            // num at 0. For example, "12" gives 12, "True" gives 1 and "abc" gives 0.
            int num = default;
            if (value == null || value.Length == 0)
                return 0;

            else if (!int.TryParse(value, out num))
                if (value == "True")
                    num = 1;
                else if (value == "False")
                    num = 0;
            return num;
        }

        private static string EscapeSql(object value)
        {
            if (value == null)
                return string.Empty;

            // Backslashes are doubled first, and then single quotes are doubled. For example,
            // O'Ne\a becomes O''Ne\\a. A null value becomes an empty string.
            return value.ToString().Replace("\\", "\\\\").Replace("'", "''");
        }

        private string GetProductSQL()
        {
            string officeCode = string.Empty;
            string storeCode = string.Empty;
            // The combo values are unboxed as int, so they must hold ints. A code of 0 or less
            // leaves the string empty.
            if ((int)cmbOffice.SelectedValue > 0)
                officeCode = cmbOffice.SelectedValue.ToString();
            if ((int)cmbStoreHouses.SelectedValue > 0)
                storeCode = cmbStoreHouses.SelectedValue.ToString();

            string query = "SELECT m.code, m.code1, m.code2, m.name, m.norm, m.remarks, mk.name AS maker, m.udi_di, sc.qty";
            query += " FROM product_m AS m";
            query += " INNER JOIN product_category as pc ON (pc.code = m.prod_cate_code )";
            // The inner join keeps only products that have a stock row in the selected store and
            // office, and sc.qty is that stock. The maker is left-joined, so products without a
            // maker still appear with a null maker.
            query += " INNER JOIN stock_current AS sc ON (m.code = sc.pcode AND sc.scode = " + storeCode + " AND sc.ocode = " + officeCode + ")";
            query += " LEFT JOIN product_maker AS mk ON (mk.code = m.maker_code)";
            query += " WHERE";
            query += " m.udi_di != ''";

            return query;
        }
        private string GetUdiSQL()
        {
            string officeCode = string.Empty;
            string storeCode = string.Empty;
            if ((int)cmbOffice.SelectedValue > 0)
                officeCode = cmbOffice.SelectedValue.ToString();
            if ((int)cmbStoreHouses.SelectedValue > 0)
                storeCode = cmbStoreHouses.SelectedValue.ToString();

            // Gives one row per udi_stock entry with in_type 0 for the product. A product with no
            // entries gets one row of defaults: midx 0, today's date, an empty udi and f_qty 0.
            // cur_qty_cal is stock minus the c_qty sum of all the product's udi_stock rows in this
            // store. For example, qty 10 with c_qty 3 and 4 gives 3. cur_qty_udi sums c_qty for
            // the same product and udi. comp_yn shows the confirmed marker when cur_qty_created is
            // 1.
            string query = "SELECT m.code AS pcode, m.udi_di, m.uselotno, m.useitemseq, m.usemanufym, m.usetimelimit, IFNULL(us.midx, 0) AS midx, IFNULL(us.dealdate, '" + DateTime.Today.ToString("yyyy-MM-dd") + "') AS udi_dealdate, " +
                "IFNULL(us.udi, '') AS udi, IFNULL(us.f_qty, 0) AS f_qty, sc.qty AS cur_qty, (sc.qty - IFNULL(c.cur_qty, 0)) AS cur_qty_cal, IFNULL(b.cur_qty, 0) AS cur_qty_udi, IFNULL(us.cur_qty_created, 0) AS cur_qty_created, " +
                "IF(us.cur_qty_created = 1, '확정', '') AS comp_yn";
            query += " FROM product_m AS m";
            query += " INNER JOIN stock_current AS sc ON (m.code = sc.pcode AND sc.scode = " + storeCode + " AND sc.ocode = " + officeCode + ")";
            query += " LEFT JOIN udi_stock AS us ON (us.pcode = m.code AND us.in_type = 0 AND us.scode = " + storeCode + " AND sc.ocode = " + officeCode + ")";
            query += " LEFT JOIN (";
            query += "     SELECT pcode, udi, SUM(c_qty) AS cur_qty";
            query += "     FROM udi_stock AS us";
            query += "     WHERE us.scode = " + storeCode + " AND us.ocode = " + officeCode;
            query += "     GROUP BY pcode, udi) AS b ON (b.pcode = m.code AND b.udi = us.udi)";
            query += " LEFT JOIN(";
            query += "     SELECT pcode, SUM(c_qty) AS cur_qty";
            query += "     FROM udi_stock AS us";
            query += "     WHERE us.scode = " + storeCode + " AND us.ocode = " + officeCode;
            query += "     GROUP BY pcode) AS c ON (c.pcode = m.code)";
            query += " WHERE";
            query += " m.udi_di != ''";

            return query;
        }

        private void Grid_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            // udi_validate sets this flag before it deletes a row when a cell is cleared. The flag
            // is one-shot: the next change event is skipped and the flag is reset.
            if (dataGrid1.isCellValueChangedNotEvent)
            {
                dataGrid1.isCellValueChangedNotEvent = false;
                return;
            }
            if (e.OldValue == e.Value) //이전값과 변경값이 같으면
                return;

            DataRow row = ((DataRowView)e.Row).Row;
            string value = e.Value == null ? string.Empty : e.Value.ToString();

            string query = string.Empty;

            // A row that carries the confirmed marker from GetUdiSQL cannot be changed. The edit
            // is rolled back in the DataRow.
            if (m_dtTable2.Rows[dataGrid2.GetListIndexByRowHandle(e.RowHandle)]["comp_yn"].ToString().Equals("확정"))
            {
                MsgBox.ShowError("확정된 상품은 수정할 수 없습니다.");
                row.RejectChanges();
                return;
            }

            // uselotno actually holds the row's midx, so 0 means the row has no udi_stock record
            // yet. The three parses below throw if a combo or cell value is not an integer.
            var uselotno = (int?)int.Parse(dataGrid2.GetCellValue(e.RowHandle, "midx").ToString());
            int officecode = int.Parse(cmbOffice.SelectedValue.ToString());
            int scode = int.Parse(cmbStoreHouses.SelectedValue.ToString());
            int pcode = int.Parse(dataGrid2.GetCellValue(e.RowHandle, "pcode").ToString());

            if (e.Column.FieldName == "udi")
            {
                
                // A value that is four characters or shorter, or that starts with none of the
                // accepted prefixes, is treated as a partial code. The product's DI is then placed
                // in front of it.
                if (value.Length <= 4 || (!value.Substring(0, 4).Equals("(01)") && !value.Substring(0, 2).Equals("01") && !value.Substring(0, 1).Equals("+")
                        && !value.ToString().Substring(0, 2).Equals("=/")))
                {
                    query = "SELECT a.udi_di, a.uselotno, a.useitemseq, a.usemanufym, a.usetimelimit FROM product_m AS a WHERE a.code = " + row["pcode"].ToString();
                    DataRow dr = GVar.Db.GetDataRow(query);

                    if (dr != null && !dr["udi_di"].ToString().Equals(""))
                    {
                        // For example, with udi_di 12345678901234, typing (10)A1 becomes
                        // (01)12345678901234(10)A1.
                        value = "(01)" + dr["udi_di"].ToString() + value;

                        dataGrid2.View.ActiveEditor.EditValue = value;
                    }

                    else
                    {
                        MessageBox.Show("의료기기 매칭이 안된 상품은 자동완성기능을 사용할 수 없습니다. 전체 표준코드를 입력해주세요.");
                        dataGrid2.View.HideEditor();
                        return;
                    }
                }

                // Rejects a UDI that already exists on any in_type 0 row, whatever the product or
                // store.
                if (Convert.ToInt32(GVar.Db.ExecuteScalar("SELECT COUNT(udi) FROM udi_stock WHERE in_type = 0 AND udi LIKE '" + EscapeSql(value) + "'", false)) > 0)
                {
                    MsgBox.ShowError("이미 등록된 UDI입니다.");
                    row.RejectChanges();
                    return;
                }

                // ReadUDI fills m_result and the lot, manufacture, expiry and serial fields used
                // in the SQL below. If it returns false, the edit is rolled back and nothing is
                // saved.
                if (m_modmdeq.ReadUDI(value, BizMode.BUY, row["udi_di"].ToString().Length))
                    dataGrid2.View.ActiveEditor.EditValue = m_modmdeq.m_result;
                else
                {
                    row.RejectChanges();
                    return;
                }

                // A midx of 0 means this is the blank entry row, so a new record is inserted.
                // Otherwise the existing record's udi and its parsed parts are updated.
                if (Convert.ToInt32(row["midx"]) == 0)
                {
                    // With no quantity yet, the insert leaves f_qty and c_qty to their column
                    // defaults. Otherwise both start at the entered f_qty.
                    if (Convert.ToDouble(row["f_qty"]) == 0)
                        query = string.Format("INSERT INTO udi_stock (dealdate, pcode, ocode, scode, udi, in_type, lotno, manufym, timelimit, itemseq, data_updated) VALUES " +
                            "('{0}', {1}, {2}, {3}, '{4}', 0, '{5}', '{6}', '{7}', '{8}', NOW())",
                            EscapeSql(row["udi_dealdate"]), row["pcode"], cmbOffice.SelectedValue.ToString(), cmbStoreHouses.SelectedValue.ToString(), EscapeSql(m_modmdeq.m_result),
                            EscapeSql(m_modmdeq.m_lotno), EscapeSql(m_modmdeq.m_manufym), EscapeSql(m_modmdeq.m_timelimit), EscapeSql(m_modmdeq.m_itemseq));

                    else
                        query = string.Format("INSERT INTO udi_stock (dealdate, pcode, ocode, scode, udi, f_qty, c_qty, in_type, lotno, manufym, timelimit, itemseq, data_updated) VALUES " +
                            "('{0}', {1}, {2}, {3}, '{4}', {5}, {6}, 0, '{7}', '{8}', '{9}', '{10}', NOW())",
                            EscapeSql(row["udi_dealdate"]), row["pcode"], cmbOffice.SelectedValue.ToString(), cmbStoreHouses.SelectedValue.ToString(), EscapeSql(m_modmdeq.m_result), row["f_qty"], row["f_qty"],
                            EscapeSql(m_modmdeq.m_lotno), EscapeSql(m_modmdeq.m_manufym), EscapeSql(m_modmdeq.m_timelimit), EscapeSql(m_modmdeq.m_itemseq));
                }

                else
                    query = string.Format("UPDATE udi_stock SET udi = '{0}', lotno = '{1}', manufym = '{2}', timelimit = '{3}', itemseq = '{4}' WHERE midx = {5}",
                        EscapeSql(m_modmdeq.m_result), EscapeSql(m_modmdeq.m_lotno), EscapeSql(m_modmdeq.m_manufym), EscapeSql(m_modmdeq.m_timelimit), EscapeSql(m_modmdeq.m_itemseq), row["midx"]);

                // The result of ExecuteScalar is ignored. Success is judged only by the reload at
                // the end of the method.
                GVar.Db.ExecuteScalar(query, false);
            }
            else if (e.Column.FieldName == "f_qty")
            {
                double a = 0;
                double b = 0;
                double c = 0;

                // An unsaved row may not take more than cur_qty_cal, and on failure it is reset to
                // 0. A saved row may grow by at most cur_qty_cal. For example, with cur_qty_cal 3
                // and an old value of 4, a new value of 8 (+4) is refused, while 6 (+2) is
                // accepted.
                if (uselotno == 0 && Convert.ToDouble(e.Value) > Convert.ToDouble(m_dtTable2.Rows[dataGrid2.GetListIndexByRowHandle(e.RowHandle)]["cur_qty_cal"]))
                {
                    MsgBox.ShowError("입력가능 수량을 초과했습니다.");
                    row["f_qty"] = 0;
                    return;
                }
                else if (uselotno != 0 && Convert.ToDouble(e.Value) - Convert.ToDouble(e.OldValue) > Convert.ToDouble(m_dtTable2.Rows[dataGrid2.GetListIndexByRowHandle(e.RowHandle)]["cur_qty_cal"]))
                {
                    MsgBox.ShowError("입력가능 수량을 초과했습니다.");
                    row.RejectChanges();
                    return;
                }

                // a is overwritten with the old value a few lines down, so c ends up as the new
                // value minus the old one.
                a = dataGrid2.GetCellValue(e.RowHandle, "f_qty").ToString() == string.Empty ? 0 : GMod.ConvertToDouble(dataGrid2.GetCellValue(e.RowHandle, "f_qty").ToString());
                b = 0;

                if (e.OldValue.ToString() == string.Empty) { a = 0; }
                else { a = GMod.ConvertToDouble(e.OldValue.ToString()); }

                if (e.Value.ToString() == string.Empty) { b = 0; }
                else { b = GMod.ConvertToDouble(e.Value.ToString()); }

                c = b - a;

                // Moves the difference between the two counters in the local table. For example,
                // going from 4 to 6 gives c = 2, so cur_qty_cal 3 becomes 1 and cur_qty_udi rises
                // by 2.
                m_dtTable2.Rows[dataGrid2.GetListIndexByRowHandle(e.RowHandle)]["cur_qty_cal"] = GMod.ConvertToDouble(m_dtTable2.Rows[dataGrid2.GetListIndexByRowHandle(e.RowHandle)]["cur_qty_cal"].ToString()) - c;
                m_dtTable2.Rows[dataGrid2.GetListIndexByRowHandle(e.RowHandle)]["cur_qty_udi"] = GMod.ConvertToDouble(m_dtTable2.Rows[dataGrid2.GetListIndexByRowHandle(e.RowHandle)]["cur_qty_udi"].ToString()) + c;

                // Paired with the EndDataUpdate after RefreshSheet_UDI at the end of this method.
                // Only this branch opens the update.
                dataGrid2.BeginDataUpdate();

                // The update adds the difference to c_qty, which keeps f_qty minus c_qty
                // unchanged. For example, f_qty 4 and c_qty 1 edited to 6 gives c_qty 3.
                // InvariantCulture makes sure the SQL always uses a dot as the decimal separator.
                if (Convert.ToInt32(row["midx"]) == 0)
                    query = string.Format(CultureInfo.InvariantCulture, "INSERT INTO udi_stock (dealdate, pcode, ocode, scode, udi, f_qty, c_qty, in_type, data_updated) VALUES " +
                        "('{0}', {1}, {2}, {3}, '{4}', {5}, {6}, 0, NOW())",
                        EscapeSql(row["udi_dealdate"]), row["pcode"], cmbOffice.SelectedValue.ToString(), cmbStoreHouses.SelectedValue.ToString(), EscapeSql(row["udi"]), Convert.ToDouble(e.Value), Convert.ToDouble(e.Value));
                else
                    query = string.Format(CultureInfo.InvariantCulture, "UPDATE udi_stock SET f_qty = {0}, c_qty = c_qty + {1} WHERE midx = {2}", Convert.ToDouble(e.Value), Convert.ToDouble(e.Value) - Convert.ToDouble(e.OldValue), row["midx"]);

                GVar.Db.ExecuteScalar(query, false);
            }
            else if (e.Column.FieldName == "udi_dealdate")
            {
                DateTime time;
                // Any text that DateTime.TryParse accepts in the current culture passes. The raw
                // cell value is stored, not the parsed date.
                if (!DateTime.TryParse(e.Value.ToString(), out time))
                {
                    MsgBox.ShowError("일자 형식이 잘못되었습니다.");
                    row.RejectChanges();
                    return;
                }

                // An UPDATE is built only for a saved row. For the blank row, query stays empty at
                // this point.
                if (Convert.ToInt32(row["midx"]) != 0)
                    query = string.Format("UPDATE udi_stock SET dealdate = '{0}' WHERE midx = {1}", EscapeSql(e.Value), row["midx"]);

                GVar.Db.ExecuteScalar(query, false);
            }
            else
            {
                // Edits to any other column are neither saved nor reloaded.
                return;
            }

            // Rebuilding m_dtTable2 from the database replaces the edited row. Focus returns to
            // the same row handle, and AcceptChanges clears the new table's row states.
            RefreshSheet_UDI(Convert.ToInt32(row["pcode"]), e.RowHandle);
            dataGrid2.EndDataUpdate();
            m_dtTable2.AcceptChanges();
        }

        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;
            RefreshSheet();
        }

        private void cmbMaker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;
        }

        private void GridView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                if (dataview.ActiveEditor == null)
                {
                    // Delete outside an editor resets f_qty or price to 0, stored as a double so
                    // the value matches the numeric column.
                    if (dataGrid2.CurrentColumn.FieldName.Equals("f_qty") || dataGrid2.CurrentColumn.FieldName.Equals("price"))
                    {
                        dataGrid2.SetCellValue(dataGrid2.View.FocusedRowHandle, dataGrid2.CurrentColumn.FieldName, 0d);
                        dataGrid2.RefreshRow(dataGrid2.View.FocusedRowHandle);
                    }
                }
            }
            if (e.Key == Key.Return)
            {
                // Enter on the price column jumps to the next row's cur_qty_udi column, or to
                // f_qty when that is hidden. On the last row, Enter keeps the grid's default
                // behaviour.
                if (dataGrid2.CurrentColumn == dataGrid2.Columns["price"])
                {
                    if (dataGrid2.View.FocusedRowHandle != dataGrid2.VisibleRowCount - 1)
                    {
                        dataGrid2.View.MoveNextRow();
                        if (dataGrid2.Columns["cur_qty_udi"].Visible)
                        {
                            dataGrid2.CurrentColumn = dataGrid2.Columns["cur_qty_udi"];
                        }
                        else
                        {
                            dataGrid2.CurrentColumn = dataGrid2.Columns["f_qty"];
                        }

                        e.Handled = true;
                    }
                }
            }
        }

        private void HiddenZero_Clicked(object sender, RoutedEventArgs e)
        {
            // Saves the choice for the next session. The zero filter itself is applied only in
            // RefreshSheet_UDI, so it shows after the detail grid is reloaded.
            m_cfgForm.SetValue("기초재고_0_숨김", chkHiddenZero.IsChecked.ToString());
            RefreshSheet();
        }
        private void dataview_ShowingEditor(object sender, DevExpress.Xpf.Grid.ShowingEditorEventArgs e)
        {
            DataRowView row = (DataRowView)e.Row;
        }

        private void btnMaker_S_Click(object sender, RoutedEventArgs e) //제조사 관리
        {
            ProductMakerManageWindow window = new ProductMakerManageWindow(ProductMakerOrUnit.MAKER_MANGE, true);
            window.Owner = Owner;
            bool? result = window.ShowDialog();

            if (result == true)
            {
                // The maker combo is refilled with the current selection kept, and then switched
                // to the code the dialog returned. No query is run here.
                FillComboBoxUtil.Fill(cmbMaker, ProductMakerTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL, cmbMaker.SelectedValue);
                cmbMaker.SelectedValue = window.Code_Result;
            }
        }

        private void btnExpriyDate_Click(object sender, RoutedEventArgs e) //유통기한 입력, 수정
        {
            // Exactly one product must be selected, and its qty must be above zero after
            // ConvertToInt.
            if (dataGrid1.SelectedItems.Count == 1)
            {
                foreach (DataRowView row in dataGrid1.SelectedItems)
                {
                    string curqty = row["qty"].ToString();
                    if (GMod.ConvertToInt(curqty) < 0)
                    {
                        MsgBox.ShowError("현재고가 마이너스인 상품은 입력하실 수 없습니다.");
                        return;
                    }
                    else if (GMod.ConvertToInt(curqty) == 0)
                    {
                        MsgBox.ShowError("현재고가 0인 상품은 입력하실 수 없습니다.");
                        return;
                    }

                    InsertExpiryDateWindow window = new InsertExpiryDateWindow();
                    window.pcode = GMod.ConvertToInt(row["code"].ToString());
                    window.pnorm = row["norm"].ToString();
                    window.qty = GMod.ConvertToInt(curqty);
                    window.pname = row["name"].ToString();
                    window.ocode = (int)cmbOffice.SelectedValue;
                    window.scode = int.Parse(cmbStoreHouses.SelectedValue.ToString());
                    window.ccode = "0";

                    // The product table from GetProductSQL has no midx column, so rows from
                    // dataGrid1 always pass dest_midx 0.
                    if (row.Row.Table.Columns.Contains("midx") && !string.IsNullOrEmpty(row["midx"].ToString()))
                        window.dest_midx = GMod.ConvertToInt(row["midx"].ToString());
                    else
                        window.dest_midx = 0;

                    window.dest_seq = 0;
                    window.type = 0;

                    window.ShowDialog();
                }
            }
            else if (dataGrid1.SelectedItems.Count == 0)
            {
                MsgBox.ShowError("선택된 상품이 없습니다.");
                return;
            }
            else
            {
                MsgBox.ShowError("한가지 상품만 선택해주시기 바랍니다.");
                return;
            }
        }

        private void btnProduct_Click(object sender, RoutedEventArgs e) //제품선택
        {
            ProductCategoryPopUpWindow window = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);

            window.Owner = Owner;
            bool? result = window.ShowDialog();

            if (result == true)
            {
                // Setting SelectedValue can also raise cmbProductCategory_SelectionChanged, which
                // refreshes as well.
                cmbProductCategory.SelectedValue = window.Code2_Sub_Result;
                RefreshSheet();
            }
        }
        private void btnComp_Click(object sender, RoutedEventArgs e)
        {
            string query = string.Empty;

            if (dataGrid2.SelectedItems.Count == 0)
            {
                MsgBox.ShowError("선택된 줄이 없습니다..");
                return;
            }

            // A blank row is appended only at the end, and a midx 0 row comes first only when the
            // product has no stored udi_stock rows. So this check stops confirmation when nothing
            // is stored yet.
            if (m_dtTable2.Rows[0]["midx"].ToString().Equals("0"))
            {
                MsgBox.ShowError("빈 줄만 선택되었습니다.");
                return;
            }

            if (MsgBox.ShowYesNo("선택된 기초재고를 확정하시겠습니까?") == MessageBoxResult.Yes)
            {
                int pcode = 0;

                foreach (DataRowView row in dataGrid2.SelectedItems)
                {
                    // Rows without a udi, including the blank entry row, are skipped. Each
                    // qualifying row is marked locally and in the database, one at a time.
                    if (!string.IsNullOrEmpty(row["udi"].ToString()))
                    {
                        try
                        {
                            row["cur_qty_created"] = 1;
                            row["comp_yn"] = "확정";

                            query = "UPDATE udi_stock SET cur_qty_created = 1 WHERE midx = " + row["midx"]?.ToString(); ;
                            GVar.Db.ExecuteNonQuerySilent(query);
                            // After the loop, pcode is the product of the last row that was
                            // processed. If no row qualified, it stays 0 and the reload below asks
                            // for product code 0.
                            pcode = Convert.ToInt32(row["pcode"]);
                        }
                        catch (Exception ex)
                        {
                            MsgBox.ShowError(row["midx"]?.ToString() + "에서 에러남");
                        }
                    }
                }

                RefreshSheet_UDI(pcode);

            }
        }

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changing the office refills the store list for that office and preselects the login
            // user's store if it is in the list.
            if (e.RemovedItems.Count == 0)
                return;
            else
                FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData((int)cmbOffice.SelectedValue), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.StoreHouseCode);
        }

        private void udi_validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            DataRow row = ((DataRowView)e.Row).Row;

            // Confirmed rows are left alone. The midx null check never applies, because ToString
            // does not return null here.
            if (m_dtTable2.Rows[dataGrid2.GetListIndexByRowHandle(e.RowHandle)]["comp_yn"].ToString().Equals("확정"))
                return;
            if (row["midx"].ToString() == null)
                return;

            // Clearing the cell deletes the stored udi_stock row by midx. The flag makes
            // Grid_CellValueChanged ignore the change event that follows, so the empty value is
            // not processed as a new UDI.
            if (e.Value == null)
            {
                dataGrid1.isCellValueChangedNotEvent = true;
                UdiStockTable.DBDelete(GVar.Db, int.Parse(row["midx"].ToString()), false);
                return;
            }
        }


        private void dataGrid1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            DataRowView row = dataGrid1.SelectedItem as DataRowView;

            if (row == null || row["code"] == null)
                return;

            // Shows the detail rows for the product code of the double-clicked row.
            RefreshSheet_UDI(Convert.ToInt32(row["code"]));
        }

        private void RefreshSheet_UDI(int pcode, int focus = 0)
        {
            string query = string.Empty;

            query = GetUdiSQL(); //query문 생성

            if (m_dtTable2 != null)
                m_dtTable2 = null;
            dataGrid2.ItemsSource = null;

            // The search box and hidden filters from the product query are applied here too, so
            // changing them between queries can hide the product's own rows.
            query += " AND m.code = " + pcode.ToString();

            if (!searchManageBox.IsEmpty())
                query += " AND (" + searchManageBox.GetSQL() + ")";

            if (cmbHiddenProduct.SelectedIndex > 0)
                query += string.Format(" AND m.hidden = {0}", cmbHiddenProduct.SelectedIndex - 1);
            
            // NULL <> 0 is not true in SQL, so when this is on, the default row of a product with
            // no udi_stock entries is filtered out as well.
            if(chkHiddenZero.IsChecked == true)
                query += " AND us.f_qty <> 0";

            query += " AND m.set_yn = 0";
            query += " ORDER BY m.code, us.midx";

            if (searchLimitBox.IsChecked)
                query = GVar.Db.MakeSqlLimit(query, searchLimitBox.GetIntValue());

            try
            {
                m_dtTable2 = GVar.Db.GetDataTable(query, true); //쿼리 전송 후 결과 반환
                dataGrid2.ItemsSource = m_dtTable2;
                dataGrid2.EndDataUpdate();
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
                return;
            }

            // A blank entry row is added only when no midx 0 row is present and at least one row
            // came back. An empty result gets no blank row.
            if (m_dtTable2.Select("midx = 0").Length == 0)
            {
                if (m_dtTable2.Rows.Count > 0)
                {
                    DataRow rowi = m_dtTable2.NewRow();

                    rowi["pcode"] = pcode;
                    rowi["midx"] = 0;
                    rowi["udi_dealdate"] = DateTime.Today.ToString("yyyy-MM-dd");
                    rowi["udi"] = "";
                    rowi["f_qty"] = 0;
                    rowi["cur_qty"] = 0;
                    // cur_qty_cal is computed per product, so all rows share it. Copying it from
                    // the last row gives the blank row the same remaining quantity.
                    rowi["cur_qty_cal"] = m_dtTable2.Rows[m_dtTable2.Rows.Count - 1]["cur_qty_cal"];
                    rowi["cur_qty_udi"] = 0;
                    rowi["cur_qty_created"] = 0;
                    rowi["comp_yn"] = System.DBNull.Value;

                    // DataRowCollection.InsertAt appends the row when the position is past the end
                    // of the collection.
                    m_dtTable2.Rows.InsertAt(rowi, m_dtTable2.Rows.Count + 1);

                    dataGrid2.RefreshData();
                }
            }

            // Row handle 0 means "no explicit focus", so the first row cannot be requested this
            // way.
            if (focus != 0)
                dataGrid2.View.FocusedRowHandle = focus;
        }

        private void f_qty_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
        }

        /// <summary>
        /// Splits a UDI into its lot, manufacture date, expiry and serial parts and returns them
        /// with a rebuilt bracketed string. If it returns false, every out value stays empty and an
        /// error message has already been shown.
        /// </summary>
        private bool udi_Validation(string udi, out string renewUdi, out string lotno, out string manufym, out string timelimit, out string itemseq)
        {
            bool validate = true;

            renewUdi = string.Empty;
            lotno = string.Empty;
            manufym = string.Empty;
            timelimit = string.Empty;
            itemseq = string.Empty;

            string predi = string.Empty;
            string preudi = string.Empty;
            string lot = string.Empty;
            string manuf = string.Empty;
            string timel = string.Empty;
            string item = string.Empty;
            string kind = string.Empty;
            int length = 0;

            DateTime time;

            // Without a <GS> marker, the variable-length (10) and (21) fields have no terminator
            // once the parentheses are removed. A marker is therefore inserted before the next "("
            // that follows them.
            if (!udi.Contains("<GS>"))
            {
                int s = 0;
                int e = 0;

                if (udi.Contains("(10)")) //변환 해야 함
                {
                    s = udi.IndexOf("(10)");
                    // For example, (01)12345678901234(10)LOT1(17)261231 becomes
                    // (01)12345678901234(10)LOT1<GS>(17)261231. A field that is last has no
                    // following "(" and gets no marker.
                    e = udi.IndexOf("(", s + 1, udi.Length - (s + 1));

                    if (e != -1)
                    {
                        string a = udi.Substring(s, e - s);

                        udi = udi.Replace(a, a + "<GS>");
                    }
                }

                if (udi.Contains("(21)"))
                {
                    s = udi.IndexOf("(21)");
                    e = udi.IndexOf("(", s + 1, udi.Length - (s + 1));

                    if (e != -1)
                    {
                        string a = udi.Substring(s, e - s);

                        udi = udi.Replace(a, a + "<GS>");
                    }
                }
            }

            // With the parentheses gone, the string is a plain run of two-digit identifiers and
            // values, for example 0112345678901234 followed by 10LOT1<GS>17261231.
            udi = udi.Replace("(", "");
            udi = udi.Replace(")", "");

            // A string of at least 16 characters that starts with 01 has its first 16 characters
            // cut off ("01" plus the 14-digit DI). Only the production part is parsed.
            if (udi.Length >= 16)
            {
                if (udi.Substring(0, 2) != "01")
                {
                    predi = udi;
                }
                else
                {
                    predi = udi.Substring(16, udi.Length - 16);
                }
            }
            else
            {
                predi = udi;
            }

            lot = string.Empty;
            manuf = string.Empty;
            timel = string.Empty;
            item = string.Empty;
            length = 0;

            // Each pass reads a two-character identifier, removes its field from the front of
            // predi, and adds it back in bracketed form to preudi. The loop ends when predi is
            // empty or a field fails.
            while (predi.Length > 0)
            {
                kind = predi.Substring(0, 2);//식별자

                switch (kind)
                {
                    case "10":
                        if (predi.IndexOf("<GS>") != -1) { length = predi.IndexOf("<GS>"); }
                        else { length = predi.Length; }

                        // The lot ends at the first <GS> or at the end of the string. More than 20
                        // characters fails. In the example, the lot is LOT1.
                        lot = predi.Substring(2, length - 2);//로트번호
                        if (lot.Length > 20)
                        {
                            validate = false;
                            MsgBox.ShowError("로트번호가 너무 깁니다.");
                            break;
                        }

                        // Two characters are skipped for the identifier, and six when the
                        // four-character <GS> marker follows as well.
                        if (predi.IndexOf("<GS>") == -1) { predi = predi.Substring(lot.Length + 2, predi.Length - (lot.Length + 2)); }
                        else { predi = predi.Substring(lot.Length + 6, predi.Length - (lot.Length + 6)); }

                        preudi += string.Format("(10){0}", lot);

                        break;
                    case "11":
                        manuf = predi.Substring(2, 6);//제조년월

                        // The six digits are read as YYMMDD with the century fixed to 20. For
                        // example, 261231 is checked as 2026-12-31, and 261331 fails.
                        if (!DateTime.TryParse("20" + manuf.Substring(0, 2) + "-" + manuf.Substring(2, 2) + "-" + manuf.Substring(4, 2), out time))
                        {
                            validate = false;
                            MsgBox.ShowError("제조연월 일자 형식이 잘못되었습니다.");
                            break;
                        }

                        predi = predi.Substring(manuf.Length + 2, predi.Length - (manuf.Length + 2));
                        preudi += string.Format("(11){0}", manuf);
                        break;
                    case "17":
                        // The expiry field follows the same six-digit YYMMDD rule as the
                        // manufacture date above.
                        timel = predi.Substring(2, 6);//사용기한

                        if (!DateTime.TryParse("20" + timel.Substring(0, 2) + "-" + timel.Substring(2, 2) + "-" + timel.Substring(4, 2), out time))
                        {
                            validate = false;
                            MsgBox.ShowError("사용기한 일자 형식이 잘못되었습니다.");
                            break;
                        }

                        predi = predi.Substring(timel.Length + 2, predi.Length - (timel.Length + 2));
                        preudi += string.Format("(17){0}", timel);
                        break;
                    case "21":
                        if (predi.IndexOf("<GS>") == -1)
                        {
                            length = predi.Length;
                        }
                        else
                        {
                            length = predi.IndexOf("<GS>");
                        }

                        // The serial is cut the same way as the lot, with the same 20-character
                        // limit.
                        item = predi.Substring(2, length - 2);//일련번호
                        if (item.Length > 20)
                        {
                            validate = false;
                            MsgBox.ShowError("일련번호가 너무 깁니다.");
                            break;
                        }

                        if (predi.IndexOf("<GS>") == -1) { predi = predi.Substring(item.Length + 2, predi.Length - (item.Length + 2)); }
                        else { predi = predi.Substring(item.Length + 6, predi.Length - (item.Length + 6)); }

                        preudi += string.Format("(21){0}", item);
                        break;
                    default:
                        MsgBox.ShowError("잘못 기입된 값이 있습니다. udi를 확인해주시기 바랍니다.");
                        validate = false;
                        break;
                }

                // The break inside a failing case only leaves the switch, so the failure is caught
                // here and the loop stops.
                if (validate == false)
                    return false;
            }

            lotno = lot;
            manufym = manuf;
            timelimit = timel;
            itemseq = item;

            // The rebuilt string contains only the production fields, without the (01) part. In
            // the example, it is (10)LOT1(17)261231.
            renewUdi = preudi;

            return true;
        }

        private void btnCompCancel_Click(object sender, RoutedEventArgs e)
        {
            string query = string.Empty;

            if (dataGrid2.SelectedItems.Count == 0)
            {
                MsgBox.ShowError("선택된 내역이 없습니다.");
                return;
            }

            // The same guard as in btnComp_Click: nothing can be unconfirmed while the product has
            // no stored rows.
            if (m_dtTable2.Rows[0]["midx"].ToString().Equals("0"))
            {
                MsgBox.ShowError("빈 줄만 선택되었습니다.");
                return;
            }

            if (MsgBox.ShowYesNo("선택된 기초재고 확정을 취소하시겠습니까?") == MessageBoxResult.Yes)
            {
                int pcode = 0;
                bool isOk = false;

                // The row check shares the extra question across the loop. The first row that
                // enters this branch asks once, and Yes sets isOk so later rows are unconfirmed
                // without asking. After a No, that row stays confirmed and the next such row asks
                // again.
                foreach (DataRowView row in dataGrid2.SelectedItems)
                {
                    if (!string.IsNullOrEmpty(row["udi"].ToString()))
                    {
                        try
                        {
                            if (row["cur_qty_udi"] != row["f_qty"])
                            {
                                if (!isOk)
                                {
                                    if (MsgBox.ShowYesNo("사용 중인 내역이 있습니다. 그래도 확정해제하시겠습니까?") == MessageBoxResult.Yes)
                                    {
                                        isOk = true;
                                        row["cur_qty_created"] = 0;
                                        row["comp_yn"] = "";

                                        query = "UPDATE udi_stock SET cur_qty_created = 0 WHERE midx = " + row["midx"]?.ToString();
                                        GVar.Db.ExecuteNonQuerySilent(query);
                                    }
                                }
                                else
                                {
                                    row["cur_qty_created"] = 0;
                                    row["comp_yn"] = "";

                                    query = "UPDATE udi_stock SET cur_qty_created = 0 WHERE midx = " + row["midx"]?.ToString();
                                    GVar.Db.ExecuteNonQuerySilent(query);
                                }
                            }

                            // pcode is recorded for every row with a udi, whether or not it was
                            // unconfirmed, so the reload targets the last such row's product.
                            pcode = Convert.ToInt32(row["pcode"]);
                        }
                        catch (Exception ex)
                        {
                            MsgBox.ShowError(row["midx"]?.ToString() + "에서 에러남");
                        }
                    }
                }

                // Reloads from the database so that comp_yn and the quantities reflect the updates
                // made above.
                RefreshSheet_UDI(pcode);
            }
        }
    }
}

/*
 * Lists stock_move rows of movetype 1 for a date range and the header filters in an editable
 * DevExpress grid, and writes each cell edit straight to the database. Loaded runs InitControls,
 * then ContentRendered checks rights and calls RefreshSheet, which queries, replaces m_dtTable and
 * has AddEmptyRow append one blank entry row. Printing, sorting, focus moves and the save loop all
 * treat the last row of m_dtTable as that unsaved entry row. Column Validate handlers open find
 * windows and InputProduct fills in the picked product. dataview_CellValueChanged recalculates
 * amounts and calls RecSave, which inserts or updates by nidx; RecDelete also reverses
 * stock_current quantities.
 */
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using CallaVel.BaseClasses;
using CallaVel.DbObject;
using J3Main;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;

namespace CallaVel
{
    /// <summary>
    /// MakeProdDispenseManageUC.xaml에 대한 상호 작용 논리
    /// 생산불출 관리.
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)] // 해당 UC 가 Designer 에서는 보이지 않게 한다.
    public partial class MakeProdDispenseManageUC : MdiChildCommon
    {
        /// <summary>
        /// Data access for stock_move rows: supplies new rows for m_dtTable and performs the
        /// insert, update and delete calls used by RecSave and RecDelete.
        /// </summary>
        private J3Main.DbObject.StockMoveTable m_dbObject;
        /// <summary>
        /// Grid data source, replaced on every RefreshSheet. Its last row is the blank entry row
        /// added by AddEmptyRow, and many methods index it as Rows.Count - 1 or take Rows.Count - 2
        /// as the last real row.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// Per-user settings for this control, keyed by the type name. It holds the Enter tab-stop
        /// list and the buy-price checkbox state.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout settings, looked up by the ID of m_cfgForm, so it can only be read after
        /// m_cfgForm is loaded.
        /// </summary>
        private IConfigManager m_cfgGrid;
        /// <summary>
        /// Products picked in the last product find window opened from the pname column.
        /// dataview_CellValueChanged reads its row count to decide how many rows to save in one go.
        /// </summary>
        private DataTable m_findedTable;
        /// <summary>
        /// Field names that the Enter key stops on, in order. It always starts with the four
        /// office/storehouse name columns, and its last entry marks where Enter wraps to the next
        /// row.
        /// </summary>
        private string[] m_gridTabStops;
        /// <summary>
        /// Set in the constructor so that the first tab activation, which comes while the view is
        /// still opening, is ignored.
        /// </summary>
        private bool m_isFirstActivate;

        /// <summary>
        /// 재 불러옴(Refresh) 에 대한 상태 값
        /// </summary>
        public int NeedRefreshState { get; set; }

        /// <summary>
        /// Text trace of how GetBuyPrice built its last price, such as " (3 * 100)". It is reset at
        /// the start of each call.
        /// </summary>
        private string m_bigo = string.Empty;
        /**
         * 생성자.
         */
        public MakeProdDispenseManageUC()
        {
            InitializeComponent();
            // Every database call in this control goes through GVar.Db, including the stock_move
            // table wrapper created here.
            m_dbObject = new J3Main.DbObject.StockMoveTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            // The grid config is keyed by the form config's ID, so this line must stay after the
            // one that loads m_cfgForm.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            // 0 means no reload is pending. Other code can set it so the next tab activation
            // reloads the data.
            NeedRefreshState = 0;

            // ContentRendered already loads the data, so the first activation has nothing to
            // reload.
            m_isFirstActivate = true; // 최초 Activate 시에는 무시하도록
        }

        private void MdiChildCommon_MdiTabActivated(object sender, DevExpress.Xpf.Docking.Base.DockItemActivatedEventArgs e)
        {
            // Only the first activation is skipped. The flag is cleared here, so every later
            // activation runs the checks below.
            if (m_isFirstActivate)
            {
                m_isFirstActivate = false;
                return;
            }

            // Any positive value triggers one reload, and a value of exactly 1 passes true to
            // DoRefreshSheet. The state is reset to 0 so later activations do not reload again.
            if (NeedRefreshState > 0)
            {
                DoRefreshSheet(NeedRefreshState == 1);
                NeedRefreshState = 0;
            }

            // Grid 포커스 문제 해결 - 왼쪽상단 출고업체 콤보박스로 초기화
            BugFixGridFocus(dataGrid1, cmbOffice_out);  // DevExpress v15.2.3 버그로 인한.
        }

        // MdiChild가 닫힘으로써 완전히 소멸되기 직전에 발생
        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Saves the form settings first, then the grid column layout, before the view is
            // removed.
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        /**
         * 폼을 로드했을 때.
         */
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // A false result means the shared load step (LoadedCommon) failed, and the view is
            // closed.
            if(InitControls() == false)
            {
                Close();
            }

            // 상품검색창은 약식,상세검색창 분리해서 사용
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", bool.FalseString)) == true)
            {
                // Picks one of three find-window parameter types for the header product box, based
                // on PC config flags. The first flag takes precedence over the second, and the
                // third type is the default. Box and set data are hidden in every case.
                ProductDalvazoFindWindow.Params prodParms = new ProductDalvazoFindWindow.Params(string.Empty);
                prodParms.IsShowBoxData = false;
                prodParms.IsShowSetData = false;
                this.fbProduct.Parms = prodParms;
            }
            else
            {
                // This flag is only consulted when the first flag is false.
                if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", bool.FalseString)) == true)
                {
                    ProductInformalFindWindow.Params prodParms = new ProductInformalFindWindow.Params(string.Empty);
                    prodParms.IsShowBoxData = false;
                    prodParms.IsShowSetData = false;
                    this.fbProduct.Parms = prodParms;
                }
                else
                {
                    ProductFindWindow.Params prodParms = new ProductFindWindow.Params(string.Empty);
                    prodParms.IsShowBoxData = false;
                    prodParms.IsShowSetData = false;
                    this.fbProduct.Parms = prodParms;
                }
            }
        }

        /// <summary>
        /// The rights checks run after rendering, so the grid columns already exist when they are
        /// made read-only below.
        /// </summary>
        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // 실사용유저는 조회만 가능
            if (GVar.Auth.CheckAuth(GetType().Name, J3Main.DbObject.AuthorityType.VIEW_OR_USE, false, true) == false)
            {
                // Without view/use rights the view closes before any data is queried.
                Close();
                return;
            }

            // Users without INPUT rights still see the data, but each editable column is locked,
            // so no cell edit reaches the save code through these columns.
            if (GVar.Auth.CheckAuth(GetType().Name, J3Main.DbObject.AuthorityType.INPUT, false, true) == false)
            {
                this.dataGrid1.Columns["dealdate"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                this.dataGrid1.Columns["sname_o"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                this.dataGrid1.Columns["oname_i"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                this.dataGrid1.Columns["sname_i"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                this.dataGrid1.Columns["pname"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                this.dataGrid1.Columns["norm"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                this.dataGrid1.Columns["qty"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                this.dataGrid1.Columns["price"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                this.dataGrid1.Columns["stockprice"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                this.dataGrid1.Columns["remarks"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;

                // 셀 스타일링 복사 후, 미사용 컬럼 중 비정상 동작 하는 것 수정 (상세보기 오른쪽 컬럼 1개 표시 안됨)
                this.dataGrid1.Columns["oname_o"].CellStyle = (Style)this.dataGrid1.Columns["sname_o"].CellStyle;
                this.dataGrid1.Columns["pcode"].CellStyle = (Style)this.dataGrid1.Columns["sname_o"].CellStyle;
                this.dataGrid1.Columns["saleprice"].CellStyle = (Style)this.dataGrid1.Columns["sname_o"].CellStyle;
                this.dataGrid1.Columns["saleamount"].CellStyle = (Style)this.dataGrid1.Columns["sname_o"].CellStyle;
                this.dataGrid1.Columns["uname"].CellStyle = (Style)this.dataGrid1.Columns["sname_o"].CellStyle;
            }

            // The first data load happens here, only after both rights checks have run.
            RefreshSheet();
        }

        // 단축키 처리
        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Shortcuts only fire on a bare function key; any Ctrl, Alt or Shift combination is
            // passed through untouched.
            if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
            {
                return;
            }

            // Each key clicks its button through ControlsUtil.PerformClick, so the button's own
            // rights checks and messages apply exactly as for a mouse click.
            switch (e.Key)
            {
                case Key.F4:
                    ControlsUtil.PerformClick(btnDel);
                    break;
                case Key.F5:
                    ControlsUtil.PerformClick(btnQuery);
                    break;
                case Key.F7:
                    ControlsUtil.PerformClick(btnPrint);
                    break;
                case Key.F8:
                    ControlsUtil.PerformClick(btnExcel);
                    break;
                case Key.F10:
                    ControlsUtil.PerformClick(btnPrint2);
                    break;
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs the (GV)PrintYn view/use right; otherwise only a notice is shown.
            if (!GVar.Auth.GetValue("(GV)PrintYn", J3Main.DbObject.AuthorityType.VIEW_OR_USE))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }
            // 새로 추가된 줄이 포함된 경우 인쇄 못하게, 임시로 해당하는 줄을 제거 후 복구하는 방식
            bool modifyData = false;
            // With more than one row, the last row is the blank entry row. For example, with 4
            // loaded rows plus the entry row (Count 5), index 4 is removed, 4 rows are printed,
            // and a fresh entry row is added afterwards. With Count 1, only the entry row exists
            // and nothing is removed.
            if (m_dtTable.Rows.Count > 1)
            {
                modifyData = true;
                m_dtTable.Rows.RemoveAt(m_dtTable.Rows.Count - 1);
            }

            MjDataGridPrintContent prtCont = new MjDataGridPrintContent();
            prtCont.Header.Title = Title;
            prtCont.Header.LeftText = GVar.LoginUser.OfficeName;
            // The header shows the selected date range from the two pickers of dtpDate, formatted
            // as short dates.
            prtCont.Header.CenterText = Properties.Resources.Str04545 + " " + dtpDate.SelectedDate1.ToShortDateString() + "" +
                " ~ " + dtpDate.SelectedDate2.ToShortDateString() + ")";
            prtCont.IsLandscape = true;
            // Landscape layout is set on the content before the DevExpress print dialog is opened
            // for this grid.
            dataGrid1.PrintDialog(prtCont, false, null, true);

            // 새로 추가된 줄 복원
            if (modifyData)
            {
                // Rebuilds the entry row. AddEmptyRow takes its defaults from the row now at Count
                // - 2, so the restored row gets fresh values rather than the removed row's
                // contents.
                AddEmptyRow();
            }
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Exports whatever the grid currently shows, so the blank entry row is not removed
            // first as it is for printing.
            GMod.ExportToExcel(this.dataGrid1);

        }

        /**
         * 버튼클릭: 조회.
         */
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // Re-runs the query with the current header filters; typed but unsaved values in the
            // entry row are discarded with the old table.
            RefreshSheet();
        }

        /**
         * 버튼클릭: 닫기.
         */
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /**
         * 조회.
         */
        private void searchManageBox_Query(object sender, EventArgs e)
        {
            // Routed through the query button, so the search box and F5 behave the same.
            ControlsUtil.PerformClick(btnQuery);
        }

        /**
         * 컨트롤들 초기화
         */
        private bool InitControls()
        {
            // The shared load step must succeed before any combo box or grid is set up; false
            // makes the Loaded handler close the view.
            if (LoadedCommon(m_cfgForm) == false) return false;

            // 분류C 초기화
            FillComboBoxUtil.Fill(cmbProductCategory, J3Main.DbObject.ProductCategoryTable.GetFillComboBoxData(true),
                FillComboBoxUtil.TopItemType.ALL);

            // 업체/창고 세팅
            FillComboBoxUtil.Fill(cmbOffice_in, J3Main.DbObject.OfficesTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL);
            // The out-office combo starts on the login user's office instead of the ALL item.
            FillComboBoxUtil.Fill(cmbOffice_out, J3Main.DbObject.OfficesTable.GetFillComboBoxData(),
                FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);

            // The in-storehouse list is built from whatever cmbOffice_in holds right after its
            // fill (its top ALL item), parsed as an int.
            FillComboBoxUtil.Fill(cmbStoreHouses_in,
                J3Main.DbObject.StoreHousesTable.GetFillComboBoxData(int.Parse(cmbOffice_in.SelectedValue.ToString()), string.Empty),
                FillComboBoxUtil.TopItemType.ALL);
            // The out-storehouse list uses the login office code directly, matching the default
            // chosen for cmbOffice_out above.
            FillComboBoxUtil.Fill(cmbStoreHouses_out,
                J3Main.DbObject.StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode, string.Empty),
                FillComboBoxUtil.TopItemType.ALL);

            // 그리드컬럼 초기화 및 셋팅
            InitSpread();

            // Restores the buy-price option, defaulting to checked when the setting has never been
            // saved. GetBuyPrice reads this checkbox on every call.
            this.chkSetBuyPrice.IsChecked = bool.Parse(m_cfgForm.GetValue("원가계산시 매입가적용", true.ToString()));

            // Grid의 TabStop 관련
            string setTabStops = "oname_o;sname_o;oname_i;sname_i;" + m_cfgForm.GetValue("StockMove_MainGrid_TabStop", "pname;qty");
            // Older saved lists used box_qty, bowl_qty and pce_qty. They are renamed to the grid's
            // qty_box, qty_bowl and qty_ea, and the result is saved back. Only names followed by a
            // semicolon match, so "pname;box_qty;qty" becomes "pname;qty_box;qty", but a trailing
            // "box_qty" is left as it is.
            if (setTabStops.Length > 0)
            {
                if (setTabStops.Contains("box_qty;") || setTabStops.Contains("bowl_qty;") || setTabStops.Contains("pce_qty;"))
                {
                    setTabStops = setTabStops.Replace("box_qty;", "qty_box;").Replace("bowl_qty;", "qty_bowl;").Replace("pce_qty;", "qty_ea;");
                    m_cfgForm.SetValue("StockMove_MainGrid_TabStop", setTabStops);
                }
            }
            // With the default setting the list becomes oname_o, sname_o, oname_i, sname_i, pname,
            // qty. Here "qty" is the last stop, where Enter wraps to the next row.
            m_gridTabStops = setTabStops.Split(new char[] { ';' });

            return true;
        }

        /**
         * 그리드 스타일 & 컬럼 초기화.
         */
        private void InitSpread()
        {
            // Grid Style
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL, default(MjDataGrid.CustomSummaryType));

            // Grid Columns
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, true, false);
            // Price-like columns use the database's price decimal setting, and qty uses the
            // quantity decimal setting.
            dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, true, false);
            dataGrid1.SetColumnTypeNumber("stockprice", GVar.ConfigDB.OptPriceDecNum, true, false);
            dataGrid1.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptPriceDecNum, true, false);
            dataGrid1.SetColumnTypeNumber("saleamount", GVar.ConfigDB.OptPriceDecNum, true, false);

            // 합계
            dataGrid1.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum, false);
            // Footer totals are shown for quantity, cost amount (stockprice) and sales amount;
            // unit price columns have no total.
            dataGrid1.AddTotalSummary("stockprice", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Sum, false);
            dataGrid1.AddTotalSummary("saleamount", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Sum, false);

            // 박스입수 사용
            dataGrid1.Columns["qty_box"].Visible = GVar.IsBoxUse;
            // Box and piece columns are visible, printable and listed in the column chooser only
            // when box packing is in use. Piece counts follow the box flag, not a flag of their
            // own.
            dataGrid1.Columns["qty_box"].AllowPrinting = GVar.IsBoxUse;
            dataGrid1.Columns["qty_box"].ShowInColumnChooser = GVar.IsBoxUse;
            dataGrid1.Columns["qty_ea"].Visible = GVar.IsBoxUse;
            dataGrid1.Columns["qty_ea"].AllowPrinting = GVar.IsBoxUse;
            dataGrid1.Columns["qty_ea"].ShowInColumnChooser = GVar.IsBoxUse;

            // Box and piece counts are shown as whole numbers with no decimals.
            dataGrid1.SetColumnTypeNumber("qty_box", 0, false, false);
            dataGrid1.SetColumnTypeNumber("qty_ea", 0, false, false);

            // Bowl입수 사용
            dataGrid1.Columns["qty_bowl"].Visible = GVar.IsBowlUse;
            // Bowl count columns follow the bowl flag in the same three ways as the box columns.
            dataGrid1.Columns["qty_bowl"].AllowPrinting = GVar.IsBowlUse;
            dataGrid1.Columns["qty_bowl"].ShowInColumnChooser = GVar.IsBowlUse;

            dataGrid1.SetColumnTypeNumber("qty_bowl", 0, false, false);

            // 관리자 정보 표시
            cmbColDataCreator.ItemsSource = J3Main.DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);
            // Both grid combo columns get the employee list, so the creator and updater codes of
            // each row can be displayed from it.
            cmbColDataUpdater.ItemsSource = J3Main.DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);
        }

        /// <summary>
        /// Clears the current table and reloads with a wait cursor; the reload itself is done
        /// entirely by RefreshSheet.
        /// </summary>
        private void DoRefreshSheet(bool _isForceSum, int _midx = -1)
        {
            // The table is null until the first successful query, so clearing is skipped then.
            if (m_dtTable != null) m_dtTable.Clear();

            Cursor = Cursors.Wait;

            RefreshSheet();

            Cursor = Cursors.Arrow;
        }

        /**
         * 테이블 내용 새로고침
         */
        private void RefreshSheet(bool isSkipMsgBox = false)
        {
            // The grid is detached before the table is replaced; it is bound again by AddEmptyRow.
            dataGrid1.ItemsSource = null;

            Cursor = Cursors.Wait;
            string sql = string.Empty;
            // The aliases define the grid's field names: sname_o/sname_i are storehouse names,
            // oname_o/oname_i office names, pname the product name. stockprice = qty * price and
            // saleamount = qty * saleprice are computed here, and the edit code recomputes them
            // with the same formulas.
            sql += "SELECT s.dealdate, s.scode_o, ho.name AS sname_o, s.scode_i, hi.name AS sname_i";
            sql += ", s.dealnum";
            sql += ", p.code as pcode, p.code1 as pcode1, p.code2 as pcode2, p.pce_bcode1, p.name AS pname, p.norm, s.nidx, p.code2";
            sql += ", s.qty_box, s.qty_bowl, s.qty_ea, s.qty, s.price, s.remarks";
            sql += ", s.ocode_o, s.ocode_i, fo.comp_name AS oname_o, fi.comp_name AS oname_i";
            sql += ", u.name AS uname, s.data_creator, s.data_updater, d.saleprice";
            sql += ", p.packqty, p.bowlpackqty";
            sql += " ,( s.qty * s.price) AS stockprice, (s.qty * d.saleprice) AS saleamount ";
            sql += " , s.data_updated, s.data_created, s.movetype";

            sql += " FROM stock_move AS s";
            // product_d is matched on the row's out office, which supplies saleprice. When a
            // specific out office is selected, the join also limits d.ocode to it. Both branches
            // close the join's parenthesis.
            sql += " INNER JOIN product_d AS d ON (s.pcode = d.pcode AND s.ocode_o = d.ocode AND d.pcode > 1 ";
            if (cmbOffice_out.SelectedIndex > 0)
            {
                sql += " AND d.ocode = " + cmbOffice_out.SelectedValue?.ToString() + " )";
            }
            else
            {
                sql += ")";
            }
            // All joins are inner joins, so a move row is listed only if its product, both
            // storehouses, both offices, its creator and the product's category all exist.
            sql += " INNER JOIN product_m AS p ON (s.pcode = p.code AND p.code > 1)";
            sql += " INNER JOIN storehouses AS ho ON (s.scode_o = ho.code)";
            sql += " INNER JOIN storehouses AS hi ON (s.scode_i = hi.code)";
            sql += " INNER JOIN offices AS fo ON (s.ocode_o = fo.code)";
            sql += " INNER JOIN offices AS fi ON (s.ocode_i = fi.code)";
            sql += " INNER JOIN employees AS u ON (u.code = s.data_creator)";
            sql += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";

            // BETWEEN includes both ends, so rows dated on either picked date are listed.
            sql += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);

            // Only movetype 1 rows are listed; AddEmptyRow stamps the same value on new rows, so
            // saved entries show up on reload.
            sql += " AND s.movetype = 1";
            // When the out-office combo is disabled and the in office is ALL, rows are limited to
            // those where the login office is on either side. Otherwise each combo adds a filter
            // only when it is past index 0, the ALL item.
            if(!cmbOffice_out.IsEnabled && cmbOffice_in.SelectedIndex == 0)
            {
                sql += " AND ( ocode_o = " + GVar.LoginUser.OfficeCode + " OR ocode_i = " + GVar.LoginUser.OfficeCode + ")";
            }
            else
            {
                if (cmbOffice_out.SelectedIndex > 0)
                {
                    sql += " AND ocode_o = " + cmbOffice_out.SelectedValue?.ToString();
                }

                if (cmbOffice_in.SelectedIndex > 0)
                {
                    sql += " AND ocode_i = " + cmbOffice_in.SelectedValue?.ToString();
                }
            }
            if (cmbStoreHouses_out.SelectedIndex > 0)
            {
                sql += " AND scode_o = " + cmbStoreHouses_out.SelectedValue?.ToString();
            }
            if (cmbStoreHouses_in.SelectedIndex > 0)
            {
                sql += " AND scode_i = " + cmbStoreHouses_in.SelectedValue?.ToString();
            }

            // A positive product code in the header box takes precedence; the name and category
            // filters are then not applied. An empty Code skips int.Parse through the first
            // condition.
            if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
            {
                sql += " AND s.pcode = " + fbProduct.Code;
            }
            else
            {
                // The name is matched with LIKE, with backslashes and single quotes doubled inside
                // the literal. No wildcards are added, so "ab'c" gives LIKE 'ab''c' and matches
                // only that exact name unless the user types % or _.
                if (fbProduct.Text != string.Empty) sql += " AND p.name LIKE '" + fbProduct.Text.Replace("\\", "\\\\").Replace("'", "''") + "'";

                if (cmbProductCategory.SelectedIndex > 0)
                {
                    // Category is a prefix match: a selected value "01" adds LIKE '01%', which
                    // matches "01" and "0102".
                    sql += " AND pc.code2 LIKE '" +
                           cmbProductCategory.SelectedValue?.ToString() + "%'";
                }
            }

            // Rows are sorted by date, then by out office and storehouse, then by in office and
            // storehouse, then nidx. This puts the last row of the same route last, which
            // AddEmptyRow copies from.
            sql += " ORDER BY s.dealdate, fo.comp_name, ho.name, fi.comp_name, hi.name, s.nidx";

            try
            {
                // On a query error the exception goes to GMod.ExceptionCommon and the method
                // returns before an entry row is added or the grid is bound again.
                m_dtTable = GVar.Db.GetDataTable(sql, true, false);
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
                return;
            }            

            // An empty result only shows a brief notice; the entry row is still added so the user
            // can start typing.
            if(m_dtTable.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false, 1000);
            }

            AddEmptyRow();

            // 기존 데이터가 있을 경우의 UX 개선
            if (m_dtTable.Rows.Count > 1)
            {
                // With loaded rows present, focus moves to the entry row at index Count - 1, in
                // the pname column, ready for the next product.
                this.dataGrid1.View.FocusedRowHandle = (m_dtTable.Rows.Count - 1);
                this.dataGrid1.CurrentColumn = this.dataGrid1.Columns["pname"];
                this.dataGrid1.View.Focus(); 

                // 새로운 줄 선택 상태
                DispatcherTimer timer = new DispatcherTimer() {
                    Interval = TimeSpan.FromMilliseconds(100) };
                // A one-shot 100 ms timer opens the editor after focus has settled. It stops
                // itself on the first tick and does nothing if an editor is already open.
                timer.Start();
                timer.Tick += delegate (object sender2, EventArgs args) {
                    timer.Stop();
                    if (this.dataview.ActiveEditor == null)
                    {
                        this.dataview.ShowEditor();
                    }
                };
            }

            Cursor = Cursors.Arrow;
        }

        /**
         * 행 추가. (새로 입력 받기 위함)
         */
        private void AddEmptyRow()
        {
            // The begin/end data update pair wraps detaching, adding and rebinding, so the grid
            // refreshes once.
            this.dataGrid1.BeginDataUpdate();
            if (this.dataGrid1.ItemsSource != null)
            {
                this.dataGrid1.ItemsSource = null;
            }

            // The code treats the new row as already part of m_dtTable: Count - 1 is the new row
            // and Count - 2 is the last existing row.
            DataRow newRow = m_dbObject.GetNewRow(m_dtTable);
            if (m_dtTable.Rows.Count > 1)
            {
                // Route and date are carried over from the previous row, so consecutive entries of
                // the same move need only a product and quantity. With 3 loaded rows the new row
                // is at index 3 and copies from index 2.
                newRow["sname_o"] = m_dtTable.Rows[m_dtTable.Rows.Count - 2]["sname_o"];
                newRow["sname_i"] = m_dtTable.Rows[m_dtTable.Rows.Count - 2]["sname_i"];
                newRow["scode_o"] = m_dtTable.Rows[m_dtTable.Rows.Count - 2]["scode_o"];
                newRow["scode_i"] = m_dtTable.Rows[m_dtTable.Rows.Count - 2]["scode_i"];
                newRow["dealdate"] = m_dtTable.Rows[m_dtTable.Rows.Count - 2]["dealdate"];
                newRow["oname_i"] = m_dtTable.Rows[m_dtTable.Rows.Count - 2]["oname_i"];
                newRow["ocode_i"] = m_dtTable.Rows[m_dtTable.Rows.Count - 2]["ocode_i"];
            }
            else
            {
                // With no previous row, the in office defaults to the login office and the date to
                // today as a yyyy-MM-dd string.
                newRow["oname_i"] = GVar.LoginUser.OfficeName;
                newRow["ocode_i"] = GVar.LoginUser.OfficeCodeStr;
                newRow["dealdate"] = DateTime.Now.ToString("yyyy-MM-dd"); 
            }

            // The out side is always the login office, the same rule GridColumnPname_Validate
            // enforces before a product can be picked.
            newRow["uname"] = GVar.LoginUser.UserName;
            newRow["oname_o"] = GVar.LoginUser.OfficeName;
            newRow["ocode_o"] = GVar.LoginUser.OfficeCodeStr;
            newRow["data_creator"] = GVar.LoginUser.UserCode;
            newRow["data_updater"] = GVar.LoginUser.UserCode;
            // pcode, qty, price and saleprice are left empty. An empty pcode makes RecSave return
            // false, so an untouched entry row is never written.
            newRow["pcode"] = DBNull.Value;
            newRow["qty"] = DBNull.Value;
            newRow["price"] = DBNull.Value;
            newRow["saleprice"] = DBNull.Value;
            // Matches the movetype filter in RefreshSheet, so a saved entry is listed on the next
            // reload.
            newRow["movetype"] = 1;
            // Rebinds the grid to the same table; this must happen before FocusedRowHandle is set
            // below.
            this.dataGrid1.ItemsSource = m_dtTable;

            if (m_dtTable.Rows.Count > 1)
            {
                // With existing rows, focus goes to the last real row, not the entry row;
                // RefreshSheet then moves it to the entry row itself.
                this.dataGrid1.View.FocusedRowHandle  = (m_dtTable.Rows.Count - 2);
            }
            else
            {
                // 포커스 이동
                this.dataGrid1.View.FocusedRowHandle = (m_dtTable.Rows.Count - 1);
                // With only the entry row, editing starts at the out-storehouse name, since no
                // route exists yet to copy.
                this.dataGrid1.CurrentColumn = this.dataGrid1.Columns["sname_o"];
                this.dataGrid1.View.Focus();
            }

            this.dataGrid1.EndDataUpdate();
        }

        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            // Opens the category picker in search mode; only an OK result changes the filter.
            ProductCategoryPopUpWindow prodPopUpWin = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            prodPopUpWin.Owner = Owner;
            if (prodPopUpWin.ShowDialog() == true)
            {
                // The category combo takes the picker's sub-code, and the grid is cleared so rows
                // from the old filter are not shown under the new one until Query runs.
                cmbProductCategory.SelectedValue = prodPopUpWin.Code2_Sub_Result;
                dataGrid1.ItemsSource = null;
            }
        }

        private void dataview_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Only the four lookup columns are handled; other columns keep the grid's normal
                // Enter behaviour. oname_o is not in this list.
                if (!(new string[] { "pname", "sname_o", "sname_i", "oname_i" }).Contains(this.dataGrid1.CurrentColumn.FieldName))
                    return;

                string nEditValue = string.Empty;
                string fEditValue = string.Empty;

                // Both the stored cell value and the live editor value are read, because either
                // may be empty while the other is not.
                if (this.dataGrid1.GetFocusedValue() != null)
                {
                    nEditValue = this.dataGrid1.GetFocusedValue().ToString();
                }
                if (this.dataGrid1.View.ActiveEditor != null &&
                    this.dataGrid1.View.ActiveEditor.EditValue != null)
                {
                    fEditValue = this.dataGrid1.View.ActiveEditor.EditValue.ToString();
                }

                // When both are empty, the editor value is set to 1 and back to empty. This is the
                // same change-then-clear step CellButtonClick uses so that the lookup is raised
                // again instead of Enter passing over an empty cell.
                if (nEditValue == String.Empty && fEditValue == String.Empty && this.dataGrid1.View.ActiveEditor != null)
                {
                    this.dataGrid1.View.ActiveEditor.EditValue = 1;
                    this.dataGrid1.View.ActiveEditor.EditValue = string.Empty;
                }
            }
        }

        private void fbProduct_AfterFind(object sender, bool succ)
        {
            // Any header product search clears the grid, so the user must query again under the
            // new filter.
            dataGrid1.ItemsSource = null;
        }

        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            // 상품검색창: 약식,코파스,상세 선택
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", bool.FalseString)) == true)
            {
                // Re-reads the PC config on every focus and swaps the parameter object only when
                // its type differs from what the config now asks for. The comparison relies on
                // ToString returning the type's full name.
                if ((fbProduct.Parms.ToString() == typeof(ProductInformalFindWindow.Params).ToString())
                     || (fbProduct.Parms.ToString() == typeof(ProductFindWindow.Params).ToString()))
                {
                    ProductDalvazoFindWindow.Params prodParms = new ProductDalvazoFindWindow.Params(string.Empty);
                    prodParms.IsShowBoxData = false;
                    prodParms.IsShowSetData = false;
                    this.fbProduct.Parms = prodParms;
                }
            }
            else
            {
                if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", bool.FalseString)) == true)
                {
                    // Same check for the second flag: swap to the informal window's parameters if
                    // the current ones are of the other two kinds.
                    if ((fbProduct.Parms.ToString() == typeof(ProductFindWindow.Params).ToString())
                        || (fbProduct.Parms.ToString() == typeof(ProductDalvazoFindWindow.Params).ToString()))
                    {
                        ProductInformalFindWindow.Params prodParms = new ProductInformalFindWindow.Params(string.Empty);
                        prodParms.IsShowBoxData = false;
                        prodParms.IsShowSetData = false;
                        this.fbProduct.Parms = prodParms;
                    }
                }
                else
                {
                    // With both flags off, the detailed ProductFindWindow parameters are restored
                    // if another kind is set.
                    if ((fbProduct.Parms.ToString() == typeof(ProductInformalFindWindow.Params).ToString())
                        || (fbProduct.Parms.ToString() == typeof(ProductDalvazoFindWindow.Params).ToString()))
                    {
                        ProductFindWindow.Params prodParms = new ProductFindWindow.Params(string.Empty);
                        prodParms.IsShowBoxData = false;
                        prodParms.IsShowSetData = false;
                        this.fbProduct.Parms = prodParms;
                    }
                }
            }
        }

        private void cmbOffice_in_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The first fill raises SelectionChanged with nothing removed, and that call is
            // skipped so the storehouse list built in InitControls is kept.
            if (e.RemovedItems.Count == 0)
            {
                return; // 초기화 할 때 호출됨
            }

            // Reloads the in-storehouse list for the newly chosen office; the ALL item's value is
            // parsed as an office number as well.
            FillComboBoxUtil.Fill(cmbStoreHouses_in, J3Main.DbObject.StoreHousesTable.GetFillComboBoxData(int.Parse(cmbOffice_in.SelectedValue.ToString()), string.Empty),
                FillComboBoxUtil.TopItemType.ALL);
        }

        private void cmbStoreHouses_in_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return; // 초기화 할 때 호출됨
            }
        }

        private void cmbOffice_out_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return; // 초기화 할 때 호출됨
            }

            // Same reload for the out side, driven by the out-office combo.
            FillComboBoxUtil.Fill(cmbStoreHouses_out, J3Main.DbObject.StoreHousesTable.GetFillComboBoxData(int.Parse(cmbOffice_out.SelectedValue.ToString()), string.Empty),
                FillComboBoxUtil.TopItemType.ALL);
        }

        private void cmbStoreHouses_out_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return; // 초기화 할 때 호출됨
            }
        }

        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return; // 초기화 할 때 호출됨
            }
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // Deleting needs DEL rights; CheckAuth is left to show its own message, and this
            // method just returns.
            if (GVar.Auth.CheckAuth(GetType().Name, J3Main.DbObject.AuthorityType.DEL, false, true) == false)
            {
                return;
            }

            // Deletes act on the grid's selected rows, not just the focused row, so nothing
            // happens until at least one is selected.
            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_SELECT, GMod.GetApplicationProductName());
                return;
            }

            // Answering No returns focus to the grid and deletes nothing.
            if (MsgBox.ShowYesNo(CallaVel.Properties.Resources.Str04967, CallaVel.Properties.Resources.Str04968) == MessageBoxResult.No)
            {
                this.dataGrid1.Focus();
                return;
            }

            ProgressDialog prgdlg = null;
            // A progress dialog is shown only when more than one row is selected; it is stepped
            // once per deleted row.
            if (this.dataGrid1.SelectedItems.Count > 1)
            {
                prgdlg = new ProgressDialog();
                prgdlg.Show(this.Owner, Properties.Resources.Str04026, this.dataGrid1.SelectedItems.Count);
            }

            foreach (DataRowView drView in this.dataGrid1.SelectedItems) // 복수 선택일 경우가 있음을 주의
            {
                // A row dated on or before the last closing date stops the whole loop. Rows
                // handled before it stay deleted, and the sheet is not reloaded. For example, with
                // three rows where the second is closed, only the first is removed.
                if(DateTime.Compare((DateTime)drView["dealdate"], GVar.ConfigDB.LastClosingDate) <= 0)
                {
                    MessageBox.Show(Properties.Resources.Str06698 + "\n" + Properties.Resources.Str06699,
                    GMod.GetApplicationProductName());
                    if (prgdlg != null) prgdlg.Close();
                    return;
                }
                
                // RecDelete also moves the quantity back between storehouses in stock_current.
                this.RecDelete(drView);
                if (prgdlg != null)
                {
                    prgdlg.Increase();
                } 
            }
            if (prgdlg != null)
            {
                prgdlg.Close();
            }

            // The success notice depends only on the selection still being non-empty, not on
            // RecDelete's results.
            if (this.dataGrid1.SelectedItems.Count > 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, false, 1000);
            }

            // A full reload rebuilds the table and entry row, so deleted rows disappear from the
            // grid.
            RefreshSheet(true);

            this.dataGrid1.Focus();
        }

        /**
         * 저장.
         */
        private bool RecSave(DataRow _CurrentRow)
        {
            // 저장유효성검증
            DateTime dealdate = (DateTime)_CurrentRow["dealdate"];
            // The date goes through a yyyy-MM-dd string and TryParse before the closing-date
            // check.
            if (!IsDate(dealdate.ToString("yyyy-MM-dd")))
            {
                MessageBox.Show(Properties.Resources.Str04719, GMod.GetApplicationProductName());
                return false;
            }

            // Dates on or before the last closing date are refused. The same rule blocks deletion
            // in btnDel_Click.
            if (DateTime.Compare(dealdate, GVar.ConfigDB.LastClosingDate) <= 0)
            {
                MessageBox.Show(Properties.Resources.Str06698 + "\n" + Properties.Resources.Str06699,
                GMod.GetApplicationProductName());
                return false;
            }

            // 내용이 없을 경우 패스
            if (_CurrentRow["pcode"].ToString() == string.Empty)
            {
                // No product means nothing to save; false makes the caller show the failure notice
                // or stop its save loop.
                return false;
            }

            // Both storehouse codes must parse as integers and be non-zero before anything is
            // written.
            int intScodeFrom = int.Parse(_CurrentRow["scode_o"].ToString());
            int intScodeTo = int.Parse(_CurrentRow["scode_i"].ToString());
            if (intScodeFrom == 0 || intScodeTo == 0)
            {
                return false;
            }

            string nidx = string.Empty;     // 일련번호(PK)
            // Missing nidx is treated as 0, so the existence check below looks for nidx = 0 and
            // takes the insert path unless such a row exists.
            if (_CurrentRow["nidx"] == null || _CurrentRow["nidx"].ToString() == string.Empty)
            {
                nidx = "0";
            }
            else
            {
                nidx = _CurrentRow["nidx"].ToString();
            }

            string whereStr = string.Format("nidx = {0}", nidx);

            // RowCount로 신규/변경 판별
            if (GVar.Db.GetRowCount("stock_move", whereStr) > 0)
            {
                // Only updates change data_updater; inserts keep the creator and updater stamped
                // by AddEmptyRow.
                _CurrentRow["data_updater"] = GVar.LoginUser.UserCode;
                m_dbObject.UpdateRow(_CurrentRow);
            }
            else
            {
                // After an insert a new entry row is appended, so the saved row is no longer last.
                // The multi-product loop in dataview_CellValueChanged depends on this to find its
                // next empty row.
                m_dbObject.InsertRow(_CurrentRow);
                AddEmptyRow();
            }
            return true;
        }
        /**
        * 삭제.
        */
        private bool RecDelete(DataRowView _rowView)
        {
            // Rows without an nidx, such as the entry row, were never saved and are skipped.
            if (_rowView["nidx"] == null || _rowView["nidx"].ToString() == string.Empty)
            {
                return false;
            }

            // nidx is read as an int; a value of 0 also means nothing to delete and just returns
            // focus to the grid.
            int nidx = (int)_rowView["nidx"];
            if (nidx == 0)
            {
                dataGrid1.Focus();
                return false;
            }

            // Stock is adjusted only if the stock_move delete succeeded.
            if (m_dbObject.DeleteRow(nidx.ToString()))
            {
                double dQty = double.Parse(_rowView["qty"].ToString());
                int nProductCode = int.Parse(_rowView["pcode"].ToString());
                int nFromStroreHouseCode = int.Parse(_rowView["scode_o"].ToString());
                int nToStroreHouseCode = int.Parse(_rowView["scode_i"].ToString());

                int nFromOfficeCode = int.Parse(_rowView["ocode_o"].ToString());
                int nToOfficeCode = int.Parse(_rowView["ocode_i"].ToString());
                // Reverses the move. If qty 5 went from storehouse A to B, B gets -5 and A gets
                // +5, each under its own office code.
                J3Main.DbObject.StockCurrentTable.UpdateQty(GVar.Db, nProductCode, dQty * -1,
                    nToStroreHouseCode, nToOfficeCode);
                J3Main.DbObject.StockCurrentTable.UpdateQty(GVar.Db, nProductCode, dQty,
                    nFromStroreHouseCode, nFromOfficeCode);
                return true;
            }
            return false;
        }

        // 날짜 검증
        private bool IsDate(string date)
        {
            // Any string DateTime.TryParse accepts under the current culture counts as a date.
            DateTime dummyDate;
            if (DateTime.TryParse(date, out dummyDate))
                return true;
            return false;
        }

        private void dataview_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // OldValue and Value are compared as objects with ==, which checks references, so
            // equal values in separate boxed objects still pass.
            if (e.OldValue == e.Value) return;
            // Name edits stop here. Their Validate handlers set the matching code columns, and the
            // save is driven by other columns.
            if (e.Column.FieldName == "oname_o" ||
                e.Column.FieldName == "sname_o" || e.Column.FieldName == "oname_i" || e.Column.FieldName == "sname_i")
            {
                return;
            }

            // Defaults target the in storehouse; they switch to the out fields when ocode_o
            // changes.
            int oCode = 0;
            string oName = string.Empty;
            string oFieldName = "sname_i";
            string oFieldName2 = "scode_i";
            double nQty = 0;
            double nQty_box = 0;
            double nQty_ea = 0;
            double nQty_bowl = 0;
            int nPackQty = 0; //박스입수
            int nBowlPackQty = 0; //볼입수

            // The same row is read three ways: as a DataRowView by row handle, as the event's
            // DataRow, and as a list index into m_dtTable.
            DataRowView focusedDrView = (DataRowView)this.dataGrid1.GetRow(e.RowHandle);
            DataRow currentRow = ((DataRowView)e.Row).Row;
            int nCurListIndex = this.dataGrid1.GetListIndexByRowHandle(e.RowHandle);
            // On a row with nidx empty or 0, a quantity entry is ignored until both storehouse
            // names and the product name are filled in.
            if (e.Column.FieldName == "qty_box" || e.Column.FieldName == "qty_ea" || e.Column.FieldName == "qty" || e.Column.FieldName == "qty_bowl")
            {
                if (e.Value.ToString() != string.Empty)
                {
                    if (focusedDrView.Row["nidx"] == null || focusedDrView.Row["nidx"].ToString() == "0" || focusedDrView.Row["nidx"].ToString() == "")
                    {
                        if (focusedDrView.Row["sname_o"] == null || focusedDrView.Row["sname_o"].ToString() == "") { return; }
                        else if (focusedDrView.Row["sname_i"] == null || focusedDrView.Row["sname_i"].ToString() == "") { return; }
                        else if (focusedDrView.Row["pname"] == null || focusedDrView.Row["pname"].ToString() == "") { return; }
                    }
                }
            }
            // 규격 수정 불가
            if (e.Column.FieldName == "norm" && this.dataGrid1.CurrentColumn.FieldName == "norm")
            {
                // Editing norm is refused, and the old value is written back into the row.
                MessageBox.Show(Properties.Resources.Str04969, GMod.GetApplicationProductName());
                focusedDrView.Row[e.Column.FieldName] = e.OldValue;
                return;
            }
            else if (e.Column.FieldName == "stockprice" && this.dataGrid1.CurrentColumn.FieldName == "stockprice")
            {
                // Editing stockprice is refused; the editor is closed when one is open.
                MessageBox.Show(Properties.Resources.Str04960, GMod.GetApplicationProductName());

                if(this.dataGrid1.View.ActiveEditor != null)
                {
                    this.dataGrid1.View.HideEditor();
                }
                return;
            }

            // 출하창고와 입고창고가 같은가?
            if (focusedDrView.Row["scode_o"].ToString() == focusedDrView.Row["scode_i"].ToString()
                && focusedDrView.Row["scode_o"].ToString() != string.Empty && focusedDrView.Row["scode_i"].ToString() != string.Empty)
            {
                // Same out and in storehouse only asks for confirmation. Answering No closes the
                // editor and stops before any recalculation or save.
                if (MsgBox.ShowYesNo(CallaVel.Properties.Resources.Str04961, GMod.GetApplicationProductName()) == MessageBoxResult.No)
                {
                    if(this.dataGrid1.View.ActiveEditor != null)
                    {
                        this.dataGrid1.View.HideEditor();
                    }
                    return;
                }
            }

            // 업체 변경 시 해당 업체의 첫 창고 조회
            if (e.Column.FieldName == "ocode_i" || e.Column.FieldName == "ocode_o")
            {
                // ocode_o switches the targets to the out storehouse fields; ocode_i keeps the in
                // defaults.
                if (e.Column.FieldName == "ocode_o")
                {
                    oFieldName = "sname_o";
                    oFieldName2 = "scode_o";
                }

                // Looks up the first storehouse of the newly set office, returning its code and
                // its name through oName. They are written into the row further down.
                oCode = J3Main.DbObject.StoreHousesTable.GetFirstData(GVar.Db,
                    int.Parse(this.dataGrid1.GetCellValue(e.RowHandle, e.Column.FieldName).ToString()), out oName, false);

            }

            // 출고박스, 출고낱개, 출고수량, 출고볼이 변경일 경우 수량/출고박스/출고낱개/출고볼 값을 계산한다
            if (e.Column.FieldName == "qty_box" || e.Column.FieldName == "qty_ea" || e.Column.FieldName == "qty" || e.Column.FieldName == "qty_bowl")
            {
                if (e.Value.ToString() != string.Empty)
                {
                    // The current total qty is read first, so an empty total stays 0.
                    if (this.dataGrid1.GetCellValue(e.RowHandle, "qty").ToString() != string.Empty)
                    {
                        nQty = double.Parse(this.dataGrid1.GetCellValue(e.RowHandle, "qty").ToString());
                    }

                    // Pack sizes come from the row in m_dtTable found by list index, not from the
                    // row handle, so they stay correct when the grid is sorted.
                    nPackQty = GMod.ConvertToInt(m_dtTable.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["packqty"].ToString());
                    nBowlPackQty = GMod.ConvertToInt(m_dtTable.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["bowlpackqty"].ToString());

                    if (e.Column.FieldName == "qty_box" || e.Column.FieldName == "qty_ea" || e.Column.FieldName == "qty_bowl")
                    {
                        if (e.Value.ToString() != string.Empty)
                        {
                            // With bowls in use and neither pack size set, the total equals the
                            // piece count. Otherwise GMod.CalculateBoxToQty combines box, bowl and
                            // piece counts, and empty cells count as 0.
                            if (GVar.IsBowlUse == true)
                            {
                                if (nPackQty <= 0 && nBowlPackQty <= 0)//박스입수/볼입수가 0인경우
                                {
                                    nQty = double.Parse(this.dataGrid1.GetCellValue(e.RowHandle, "qty_ea").ToString());
                                }
                                else
                                {
                                    string strPack = this.dataGrid1.GetCellValue(e.RowHandle, "qty_box").ToString(); //임시 박스
                                    string strPackea = this.dataGrid1.GetCellValue(e.RowHandle, "qty_ea").ToString();        // 임시 낱개 
                                    string strPackbowl = this.dataGrid1.GetCellValue(e.RowHandle, "qty_bowl").ToString();     // 임시 볼
                                    nQty_box = strPack == string.Empty ? 0 : double.Parse(this.dataGrid1.GetCellValue(e.RowHandle, "qty_box").ToString());
                                    nQty_ea = strPackea == string.Empty ? 0 : double.Parse(this.dataGrid1.GetCellValue(e.RowHandle, "qty_ea").ToString());
                                    nQty_bowl = strPackbowl == string.Empty ? 0 : double.Parse(this.dataGrid1.GetCellValue(e.RowHandle, "qty_bowl").ToString());
                                    GMod.CalculateBoxToQty(nPackQty, nBowlPackQty, nQty_box, nQty_bowl, nQty_ea, out nQty);
                                }
                            }
                            else
                            {
                                // Without bowls, a missing box pack size means the piece count is
                                // the total; otherwise box and piece counts are combined by the
                                // two-size overload.
                                if (nPackQty <= 0)//포장수량이 0일경우
                                {
                                    nQty = double.Parse(this.dataGrid1.GetCellValue(e.RowHandle, "qty_ea").ToString());
                                }
                                else
                                {
                                    string strPack = this.dataGrid1.GetCellValue(e.RowHandle, "qty_box").ToString(); //임시 박스
                                    string strPackea = this.dataGrid1.GetCellValue(e.RowHandle, "qty_ea").ToString();        // 임시 낱개
                                    nQty_box =  strPack == string.Empty ? 0 : GMod.ConvertToDouble(this.dataGrid1.GetCellValue(e.RowHandle, "qty_box").ToString());
                                    nQty_ea =  strPackea == string.Empty ? 0 : GMod.ConvertToDouble(this.dataGrid1.GetCellValue(e.RowHandle, "qty_ea").ToString());
                                    GMod.CalculateBoxToQty(nPackQty, nQty_box, nQty_ea, out nQty);
                                }
                            }
                        }
                    }

                    else if (e.Value.ToString() != string.Empty)
                    {
                        // When the total is edited, it is split into box, bowl and piece counts
                        // with the overload matching the bowl setting. The result is written back
                        // below only for this column.
                        nQty = double.Parse(e.Value.ToString());
                        
                        // 포장입수 체크 후 계산
                        if (GVar.IsBowlUse == true)
                        {
                            GMod.CalculateQtyToBox(nQty, nPackQty, nBowlPackQty, out nQty_box, out nQty_bowl, out nQty_ea);
                        }
                        else
                        {
                            GMod.CalculateQtyToBox(nQty, nPackQty, out nQty_box, out nQty_ea);
                        }
                    }
                }
            }

            // 업체 변경 시 창고 정보도 갱신한다
            if (e.Column.FieldName == "ocode_i" || e.Column.FieldName == "ocode_o")
            {
                // The storehouse code and name from the office lookup are stored on the side whose
                // office changed.
                m_dtTable.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)][oFieldName2] = oCode;
                m_dtTable.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)][oFieldName] = oName;
            }

            if (e.Column.FieldName == "qty_box" || e.Column.FieldName == "qty_ea" || e.Column.FieldName == "qty" || e.Column.FieldName == "qty_bowl")
            {
                if (e.Value.ToString() != string.Empty)
                {
                    // Price is looked up again for the new total, passing nidx so GetBuyPrice can
                    // hand it to the FIFO calculation.
                    m_dtTable.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty"] = nQty;

                    m_dtTable.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["price"] =
                        GetBuyPrice(
                        this.dataGrid1.GetCellValue(e.RowHandle, "pcode").ToString(),
                        this.dataGrid1.GetCellValue(e.RowHandle, "scode_o").ToString(),
                        DateTime.Parse(this.dataGrid1.GetCellValue(e.RowHandle, "dealdate").ToString()), nQty,
                        GMod.ConvertToInt(m_dtTable.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["nidx"].ToString())
                        );

                    // The full qty, fractions included, is multiplied, matching the query's
                    // qty * price for the same row.
                    m_dtTable.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["stockprice"] = GMod.ConvertToDouble(m_dtTable.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty"].ToString()) * GMod.ConvertToDouble(m_dtTable.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["price"].ToString());
                    m_dtTable.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["saleamount"] = GMod.ConvertToDouble(m_dtTable.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty"].ToString()) * GMod.ConvertToDouble(m_dtTable.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["saleprice"].ToString());

                    // 수량 수정 시 박스/볼/낱개 갱신
                    if (e.Column.FieldName == "qty")
                    {
                        // The split counts are written only when the total itself was edited. When
                        // a count was edited, the other count cells keep what the user typed.
                        this.dataGrid1.BeginDataUpdate();
                        if (GVar.IsBowlUse == true)
                        {
                            m_dtTable.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty_box"] = nQty_box;
                            m_dtTable.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty_bowl"] = nQty_bowl;
                            m_dtTable.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty_ea"] = nQty_ea;
                        }
                        else
                        {
                            m_dtTable.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty_box"] = nQty_box;
                            m_dtTable.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty_ea"] = nQty_ea;
                        }
                        this.dataGrid1.EndDataUpdate();
                    }
                }
            }

            // 신규생성인 경우
            if (currentRow["nidx"] == null || currentRow["nidx"].ToString() == "0" || currentRow["nidx"].ToString() == "")
            {
                // 권한 리턴
                if (GVar.Auth.CheckAuth(GetType().Name, J3Main.DbObject.AuthorityType.INPUT, false, true) == false)
                {
                    // Without INPUT rights the edit on the new row is rolled back, and a fresh
                    // entry row is appended.
                    currentRow.RejectChanges();
                    AddEmptyRow();
                    return;
                }

                // 상품명 입력인 경우만 저장
                if (e.Column.FieldName != "pname")
                {
                    // On a new row only the product-name change saves. Earlier edits stay in
                    // memory until a product is chosen.
                    return;
                }

                int cnt = 0;
                ProgressDialog prgdlg = null;
                // More than one picked product gets a progress dialog, stepped once per extra
                // product.
                if (this.m_findedTable.Rows.Count > 1)
                {
                    prgdlg = new ProgressDialog();
                    prgdlg.Show(this.Owner, Properties.Resources.Str04963, this.m_findedTable.Rows.Count);
                }
                bool isSaved = true;
                // Each pass saves the last row, which inserts it and appends a new entry row.
                // InputProduct then fills that row with the next picked product. With 3 picked
                // products: save, fill product 1, save, fill product 2, save; cnt reaches 3 and
                // the loop ends. The first failed save stops the loop.
                while (true)
                {
                    if (this.RecSave(m_dtTable.Rows[m_dtTable.Rows.Count - 1]) == false)
                    {
                        isSaved = false;
                        break;
                    }

                    cnt++;
                    if (cnt >= this.m_findedTable.Rows.Count)
                    {
                        break; //반복 중지
                    }

                    nCurListIndex = this.m_dtTable.Rows.Count - 1;
                    int nCurRowHandle = this.dataGrid1.GetRowHandleByListIndex(nCurListIndex);
                    // false writes the name straight into the row, since no editor is open on the
                    // appended row.
                    this.InputProduct(nCurListIndex, m_findedTable.Rows[cnt], false);

                    if (prgdlg != null)
                    {
                        prgdlg.Increase();
                    } 
                }
              
                if (prgdlg != null)
                {
                    prgdlg.Close();
                }

                // A single notice reports the whole batch: failure if any save returned false.
                FloatMsg.Show(isSaved ? Properties.Resources.MSG_SAVE_SUCC : Properties.Resources.MSG_SAVE_FAIL, false, 1000);
            }
            else
            {
                // 권한 리턴
                if (GVar.Auth.CheckAuth(GetType().Name, J3Main.DbObject.AuthorityType.EDIT, false, true) == false)
                {
                    // Without EDIT rights, changes to a saved row are rolled back and nothing is
                    // written.
                    currentRow.RejectChanges();
                    return;
                }

                //수정한경우
                if (RecSave(currentRow))
                {
                    // After an update, the price is looked up again with nidx and the row's total
                    // quantity. This is written only for box, piece or total qty edits, not bowl.
                    if (e.Column.FieldName == "qty_box" || e.Column.FieldName == "qty_ea" || e.Column.FieldName == "qty")
                    {
                        if (e.Value.ToString() != string.Empty)
                        {
                            m_dtTable.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["price"] =
                            GetBuyPrice(
                                this.dataGrid1.GetCellValue(e.RowHandle, "pcode").ToString(),
                                this.dataGrid1.GetCellValue(e.RowHandle, "scode_o").ToString(),
                                DateTime.Parse(this.dataGrid1.GetCellValue(e.RowHandle, "dealdate").ToString()), nQty,
                                GMod.ConvertToInt(m_dtTable.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["nidx"].ToString()));
                        }
                    }
                    // Amounts are recomputed from the row's current qty, price and saleprice after
                    // the save, in the same way as the query's computed columns.
                    m_dtTable.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["stockprice"] = GMod.ConvertToDouble(m_dtTable.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty"].ToString()) * GMod.ConvertToDouble(m_dtTable.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["price"].ToString());
                    m_dtTable.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["saleamount"] = GMod.ConvertToDouble(m_dtTable.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty"].ToString()) * GMod.ConvertToDouble(m_dtTable.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["saleprice"].ToString());

                    FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, false, 1000);
                }
                else
                {
                    // The edited values stay in the grid even when the save fails; only the notice
                    // reports the failure.
                    FloatMsg.Show(Properties.Resources.MSG_SAVE_FAIL, false, 1000);
                }
            }
            // All remaining row changes in the table are accepted, so a later RejectChanges only
            // rolls back edits made after this point.
            m_dtTable.AcceptChanges();
        }

        #region Grid 이벤트 핸들러
        /// <summary>
        /// Three checks come before the product find window: both storehouse names must be present,
        /// the route must not be the same storehouse in the same office, and the out office must be
        /// the login office. Each failure shows a message and closes the editor.
        /// </summary>
        private void GridColumnPname_Validate(object sender, GridCellValidationEventArgs e)
        {
            //출하창고/입고창고 미입력시
            if ((this.dataGrid1.GetFocusedRowCellValue("sname_o").ToString() == string.Empty) ||
                 (this.dataGrid1.GetFocusedRowCellValue("sname_i").ToString() == string.Empty))
            {
                MessageBox.Show(Properties.Resources.Str04986, GMod.GetApplicationProductName());

                this.dataGrid1.View.HideEditor();

                // When Enter caused the validation, the cell is kept current so the next column is
                // not entered with the rejected value.
                if (this.dataGrid1.IsEnterKeyPressed)
                {
                    this.dataGrid1.StayCurrentCell(e);   // 중복처리 방지를 위해 
                }

                return;
            }

            // 출하창고/입고창고가 같은거 체크
            if (this.dataGrid1.GetFocusedRowCellValue("scode_o").ToString() == this.dataGrid1.GetFocusedRowCellValue("scode_i").ToString() &&
                this.dataGrid1.GetFocusedRowCellValue("ocode_o").ToString() == this.dataGrid1.GetFocusedRowCellValue("ocode_i").ToString())
            {
                // This refusal needs both the storehouse and office codes to match.
                // dataview_CellValueChanged, by contrast, only asks for confirmation when the
                // storehouse codes match.
                MessageBox.Show(Properties.Resources.Str04984, GMod.GetApplicationProductName());

                this.dataGrid1.View.HideEditor();

                if (this.dataGrid1.IsEnterKeyPressed)
                {
                    this.dataGrid1.StayCurrentCell(e);   // 중복처리 방지를 위해
                }

                return;
            }

            // 로그인유저의 업체만 출고가능
            if (this.dataGrid1.GetFocusedRowCellValue("ocode_o").ToString() != GVar.LoginUser.OfficeCodeStr)
            {
                // Only the login office can ship out; the office code is compared as a string with
                // OfficeCodeStr.
                MessageBox.Show(Properties.Resources.Str04985, GMod.GetApplicationProductName());

                this.dataGrid1.View.HideEditor();

                if (this.dataGrid1.IsEnterKeyPressed)
                {
                    this.dataGrid1.StayCurrentCell(e);   // 중복처리 방지를 위해
                }

                return;
            }

            // isSetGridValues is true when the edited row is an existing row rather than the entry
            // row at Count - 1.
            int nCurListIndex = this.dataGrid1.GetListIndexByRowHandle(e.RowHandle);
            bool isSetGridValues = (nCurListIndex == this.m_dtTable.Rows.Count - 1) ? false : true;

            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", bool.FalseString)) == true)
            {
                // The three branches differ only in the parameter type. Each searches by the typed
                // text, allows barcode lookup, and scopes results to the row's out office and
                // storehouse.
                ProductDalvazoFindWindow.Params prodParams = new ProductDalvazoFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                prodParams.IsShowBoxData = false;
                prodParams.IsGetByBarCode = true;
                prodParams.Ocode = (int)this.dataGrid1.GetCellValue(this.dataGrid1.View.FocusedRowHandle, this.dataGrid1.Columns["ocode_o"]);
                prodParams.Scode = (int)this.dataGrid1.GetCellValue(this.dataGrid1.View.FocusedRowHandle, this.dataGrid1.Columns["scode_o"]);
                if (GVar.ConfigDB.AddonProductSet == true)
                {
                    // == binds tighter than &, so set-only picks are blocked only when editing an
                    // existing row and ProductSetType is 0.
                    prodParams.IsProdSetNoSelect = isSetGridValues & GVar.ConfigDB.ProductSetType == 0;
                    prodParams.IsProdSetMulti = true;
                }
                // Multiple products can be picked only on the entry row, because the save loop in
                // dataview_CellValueChanged appends one row per product there.
                prodParams.IsAllowMultiSelect = !isSetGridValues;
                IFindBox productFindBox = new J3Main.DbObject.ProductTable.DataFind();
                // The whole pick is kept for dataview_CellValueChanged, which saves the extra
                // products after the first.
                m_findedTable = TableBase.ShowMuitiFindWindow(productFindBox, prodParams, Window.GetWindow(this));
            }
            else
            {
                if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", bool.FalseString)) == true)
                {
                    ProductInformalFindWindow.Params prodParams = new ProductInformalFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                    prodParams.IsShowBoxData = false;
                    prodParams.IsGetByBarCode = true;
                    prodParams.Ocode = (int)this.dataGrid1.GetCellValue(this.dataGrid1.View.FocusedRowHandle, this.dataGrid1.Columns["ocode_o"]);
                    prodParams.Scode = (int)this.dataGrid1.GetCellValue(this.dataGrid1.View.FocusedRowHandle, this.dataGrid1.Columns["scode_o"]);
                    if (GVar.ConfigDB.AddonProductSet == true)
                    {
                        prodParams.IsProdSetNoSelect = isSetGridValues & GVar.ConfigDB.ProductSetType == 0;
                        prodParams.IsProdSetMulti = true;
                    }
                    prodParams.IsAllowMultiSelect = !isSetGridValues;
                    IFindBox productFindBox = new J3Main.DbObject.ProductTable.DataFind();
                    m_findedTable = TableBase.ShowMuitiFindWindow(productFindBox, prodParams, Window.GetWindow(this));
                }
                else
                {
                    ProductFindWindow.Params prodParams = new ProductFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                    prodParams.IsShowBoxData = false;
                    prodParams.IsGetByBarCode = true;
                    prodParams.Ocode = (int)this.dataGrid1.GetCellValue(this.dataGrid1.View.FocusedRowHandle, this.dataGrid1.Columns["ocode_o"]);
                    prodParams.Scode = (int)this.dataGrid1.GetCellValue(this.dataGrid1.View.FocusedRowHandle, this.dataGrid1.Columns["scode_o"]);
                    if (GVar.ConfigDB.AddonProductSet == true)
                    {
                        prodParams.IsProdSetNoSelect = isSetGridValues & GVar.ConfigDB.ProductSetType == 0;
                        prodParams.IsProdSetMulti = true;
                    }
                    prodParams.IsAllowMultiSelect = !isSetGridValues;
                    IFindBox productFindBox = new J3Main.DbObject.ProductTable.DataFind();
                    m_findedTable = TableBase.ShowMuitiFindWindow(productFindBox, prodParams, Window.GetWindow(this));
                }
            }


            // Only the first pick is applied here, through the active editor, so committing the
            // name raises the pname change that saves the row.
            if (m_findedTable != null && m_findedTable.Rows.Count > 0)
            {
                nCurListIndex = this.dataGrid1.GetListIndexByRowHandle(e.RowHandle);
                this.InputProduct(nCurListIndex, m_findedTable.Rows[0], true);
            }
            else
            {
                // Closing the find window with no pick leaves the cell unchanged.
                this.dataGrid1.View.HideEditor();

                if (this.dataGrid1.IsEnterKeyPressed)
                {
                    this.dataGrid1.StayCurrentCell(e);   // 중복처리 방지를 위해
                }
            }
        }

        private bool InputProduct(int _listindex, DataRow _prodFindedRow, bool _isActiveEditor)
        {
            DataRow currentRow = m_dtTable.Rows[_listindex];
            // true for any row other than the entry row; it decides where the quantity comes from.
            bool isSetGridValues = (_listindex == m_dtTable.Rows.Count - 1) ? false : true;

            // 마스터 선택(stock_move.pcode)
            this.dataGrid1.BeginDataUpdate();
            // Product codes, barcode and norm are copied from the found row; the grid is refreshed
            // once at EndDataUpdate.
            currentRow["pcode"] = _prodFindedRow["code"];
            currentRow["pcode1"] = _prodFindedRow["code1"];  //필드추가
            currentRow["norm"] = _prodFindedRow["norm"];  //필드추가
            currentRow["pcode2"] = _prodFindedRow["code2"];
            currentRow["pce_bcode1"] = _prodFindedRow["pce_bcode1"]; // 필드추가


            //수량
            double dQty = 1;
            // An existing row keeps its quantity. The entry row takes the find window's qty when
            // its own is empty or 0; for example, an empty row qty and a picked qty of 3 gives 3.
            if (isSetGridValues == true)
            {
                dQty = (double)currentRow["qty"];
            }
            else if (currentRow["qty"] == DBNull.Value ||
                GMod.ConvertDbToDouble(currentRow["qty"]) == 0)
            {
                dQty = Convert.ToDouble(_prodFindedRow["qty"]);
            }
            else
            {
                dQty = (double)currentRow["qty"];
            }
            // Pack sizes are cast directly to int from the found row.
            int nPackQty = (int)_prodFindedRow["packqty"];
            int nBowlPackQty = (int)_prodFindedRow["bowlpackqty"];
            double nCalcBox, nCalcBowl, nCalcEa;
            // The three-way split with bowls is used here regardless of the bowl setting, and its
            // counts overwrite the row's box, bowl and piece cells.
            GMod.CalculateQtyToBox(dQty, nPackQty, nBowlPackQty, out nCalcBox, out nCalcBowl, out nCalcEa);
            currentRow["qty_box"] = nCalcBox;
            currentRow["qty_bowl"] = nCalcBowl;
            currentRow["qty_ea"] = nCalcEa;
            currentRow["qty"] = dQty;

            // The sale price comes from the find result, while the cost price comes from
            // GetBuyPrice.
            currentRow["saleprice"] = _prodFindedRow["saleprice"];


            // No quantity or nidx is passed, so GetBuyPrice runs with 0 for both. In FIFO mode
            // this returns the first matching lot's price whenever such a lot exists, since any
            // lot qty is at least 0.
            currentRow["price"] = GetBuyPrice(_prodFindedRow["code"].ToString(), currentRow["scode_o"].ToString(),
                (DateTime)currentRow["dealdate"]);

            // Define PName by Edit Type
            if (_isActiveEditor == true)
            {
                // Setting the editor value, not the row, makes the commit raise the pname change
                // that triggers the save.
                this.dataGrid1.View.ActiveEditor.EditValue = _prodFindedRow["name"];
            }
            else
            {
                // Used by the multi-product loop, where no editor is open on the appended row.
                currentRow["pname"] = _prodFindedRow["name"];
            }

            // 박스입수, 볼입수
            currentRow["packqty"] = _prodFindedRow["packqty"];
            // Pack sizes are stored on the row so later quantity edits, ShowingEditor and
            // IsTabStopColumn can read them.
            currentRow["bowlpackqty"] = _prodFindedRow["bowlpackqty"];
            // Amounts follow the same qty * price and qty * saleprice formulas as the query.
            currentRow["stockprice"] = GMod.ConvertToDouble(currentRow["qty"].ToString()) * GMod.ConvertToDouble(currentRow["price"].ToString());
            currentRow["saleamount"] = GMod.ConvertToDouble(currentRow["qty"].ToString()) * GMod.ConvertToDouble(currentRow["saleprice"].ToString());
            this.dataGrid1.EndDataUpdate();

            return true;
        }

        /// <summary>
        /// Returns a unit cost for the product. With no product_d row for the login office it
        /// returns 0. With the buy-price option checked it returns product_d.buyprice. Otherwise it
        /// averages FIFO lots of the out storehouse and falls back to buyprice.
        /// </summary>
        public double GetBuyPrice(string _pcode, string _scode_o, DateTime _dealdate, double _qnt = 0, int _nidx = 0)
        {
            double result = 0;
            string strRPT = string.Empty;

            // The trace is cleared before any early return, so it always describes only this call.
            m_bigo = string.Empty;
            // The base buy price is taken for the login user's office, not the row's out office.
            strRPT = " SELECT buyprice FROM product_d WHERE pcode = " + _pcode +
                " AND ocode = " + GVar.LoginUser.OfficeCode.ToString();
            DataRow dr = GVar.Db.GetDataRow(strRPT);
            if (dr != null)
            {
                if (chkSetBuyPrice.IsChecked == true)
                {
                    result = (double)dr[0];
                }
                else
                {
                    DataTable dtProdCalc = null;
                    // The FIFO lots are requested with the day after the deal date, the login
                    // office, the product and nidx.
                    dtProdCalc = J3Main.BaseClasses.ModProdCalc.GetProdCalc_FiFo(_dealdate.AddDays(1), GVar.LoginUser.OfficeCode,
                        _pcode, _nidx, false);
                    if (dtProdCalc.Rows.Count > 0)
                    {
                        // Only lots in the out storehouse with stock left are used, in midx then
                        // seq order.
                        DataRow[] drs = dtProdCalc.Select(" scode = " + _scode_o + " AND qty > 0 ", " midx, seq ");
                        // If the first lot covers the whole quantity, its price is returned as it
                        // is. For example, needing 4 with a first lot of 10 at 500 gives 500.
                        if (drs.Length > 0 && double.Parse(drs[0]["qty"].ToString()) >= _qnt)
                        {
                            result = double.Parse(drs[0]["price"].ToString());
                            this.m_bigo += " (" + _qnt.ToString() + " * " + drs[0]["price"].ToString() + ")";
                            return result;
                        }

                        // Otherwise the quantity is drawn lot by lot into quantity/price pairs for
                        // a weighted average.
                        double dRemain = _qnt;
                        List<double[]> lineprices = new List<double[]>();
                        //수량보다 큰 재고는 건너뛰면서 그보다 적은 재고부터 뽑아내 평균단가를 만든다
                        foreach (DataRow oneRow in drs)
                        {
                            double dTmpQty = double.Parse(oneRow["qty"].ToString());
                            // A lot larger than what remains contributes only the remainder and
                            // sets it to 0; a lot that fits is taken whole. Needing 7 from 3 at
                            // 100 and 5 at 120 takes 3 at 100, then 4 at 120. Later lots add
                            // zero-quantity pairs that do not change the sum.
                            if (dRemain < dTmpQty)
                            {
                                if ((dRemain - dTmpQty) >= 0)
                                {
                                    dRemain -= dTmpQty;
                                    double[] lp = { dTmpQty, double.Parse(oneRow["price"].ToString()) };
                                    lineprices.Add(lp);
                                }
                                else
                                {
                                    double[] lp = { dRemain, double.Parse(oneRow["price"].ToString()) };
                                    lineprices.Add(lp);
                                    dRemain = 0;
                                }
                            }
                            else
                            {
                                if ((dRemain - dTmpQty) >= 0)
                                {
                                    dRemain -= dTmpQty;
                                    double[] lp = { dTmpQty, double.Parse(oneRow["price"].ToString()) };
                                    lineprices.Add(lp);
                                }
                            }
                        }

                        //남은 수량만큼 기본단가로 계산
                        if (dRemain > 0)
                        {
                            // Any quantity no lot covers is priced at the base buy price.
                            double[] lp = { dRemain, (double)dr[0] };
                            lineprices.Add(lp);
                        }

                        // For example, needing 10 from 3 at 100 and 5 at 120 with a base of 110
                        // gives 300 + 600 + 220 = 1120.
                        double subresult = 0;
                        foreach (double[] lp in lineprices)
                        {
                            double dQnt = double.Parse(lp[0].ToString());
                            double dPrice = double.Parse(lp[1].ToString());

                            // Each pair is appended to the trace followed by " + ".
                            this.m_bigo += " (" + dQnt.ToString() + " * " + dPrice.ToString() + ") + ";
                            subresult += dQnt * dPrice;
                        }

                        if (m_bigo.Length > 0)
                        {
                            // Drops the trailing " + " (three characters) from the trace.
                            m_bigo = m_bigo.Substring(0, m_bigo.Length - 3);
                        }

                        if (subresult > 0.0)
                        {
                            // Average unit price rounded to the price decimals; in the example,
                            // 1120 / 10 = 112.
                            result = Math.Round(subresult / _qnt, GVar.ConfigDB.OptPriceDecNum);
                        }
                    }
                    // A zero result, for example when no lots were found, falls back to the base
                    // buy price.
                    if (result == 0)
                    {
                        result = (double)dr[0];
                    }

                }
            }
            return result;
        }

        private void GridColumnSname_Validate(object sender, GridCellValidationEventArgs e)
        {
            // 출하/입고 창고 뽑기
            StoreHousesFindWindow.Params prodparams = new StoreHousesFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            // The storehouse search is scoped to the row's office on the same side as the edited
            // column: ocode_o for sname_o, otherwise ocode_i.
            prodparams.Ocode = (int)m_dtTable.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)][e.Column.FieldName == "sname_o" ? "ocode_o" : "ocode_i"];
            DataRow showedRow = TableBase.ShowFindWindow(
                new J3Main.DbObject.StoreHousesTable.DataFind(), prodparams, Window.GetWindow(this));
            if (showedRow != null)
            {
                // The editor shows the picked name, and the matching code column is set on the
                // focused row.
                this.dataGrid1.View.ActiveEditor.EditValue = showedRow["name"];
                if (e.Column.FieldName == "sname_o")
                {
                    this.dataGrid1.SetFocusedRowCellValue("scode_o", showedRow["code"]);
                    return;
                }
                this.dataGrid1.SetFocusedRowCellValue("scode_i", showedRow["code"]);
            }
            else
            {
                // Cancelling the find window closes the editor and leaves the name unchanged.
                this.dataGrid1.View.HideEditor();

                if (this.dataGrid1.IsEnterKeyPressed)
                {
                    this.dataGrid1.StayCurrentCell(e);   // 중복처리 방지를 위해
                }
            }
        }

        private void GridColumnOname_Validate(object sender, GridCellValidationEventArgs e)
        {
            //출하업체 뽑기
            FindWindowParamsBase prodparams = new OfficesFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            // Searches all offices by the typed text. The pick sets the name in the editor and
            // ocode_o on the row; dataview_CellValueChanged has a branch for ocode_o that looks up
            // the office's first storehouse.
            DataRow showedRow = TableBase.ShowFindWindow(
                new J3Main.DbObject.OfficesTable.DataFind(), prodparams, Window.GetWindow(this));
            if (showedRow != null)
            {
                this.dataGrid1.View.ActiveEditor.EditValue = showedRow["comp_name"];
                this.dataGrid1.SetFocusedRowCellValue("ocode_o", showedRow["code"]);
            }
            else
            {
                this.dataGrid1.View.HideEditor();

                if (this.dataGrid1.IsEnterKeyPressed)
                {
                    this.dataGrid1.StayCurrentCell(e);   // 중복처리 방지를 위해
                }
            }
        }

        private void GridColumniname_Validate(object sender, GridCellValidationEventArgs e)
        {
            //입고업체 뽑기
            FindWindowParamsBase prodparams = new OfficesFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            // Same as the out-office lookup but sets ocode_i, the in side.
            DataRow showedRow = TableBase.ShowFindWindow(
                new J3Main.DbObject.OfficesTable.DataFind(), prodparams, Window.GetWindow(this));
            if (showedRow != null)
            {
                this.dataGrid1.View.ActiveEditor.EditValue = showedRow["comp_name"];
                this.dataGrid1.SetFocusedRowCellValue("ocode_i", showedRow["code"]);
            }
            else
            {
                this.dataGrid1.View.HideEditor();

                if (this.dataGrid1.IsEnterKeyPressed)
                {
                    this.dataGrid1.StayCurrentCell(e);   // 중복처리 방지를 위해
                }
            }
        }
        #endregion

        /// <summary>
        /// 그리드 바인딩 CustomSort 시 새로 추가된 줄 무조건 마지막 줄 유지
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGrid1_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            // The entry row is identified by list index, so it is recognised whatever its cell
            // values are.
            int lastIndex = m_dtTable.Rows.Count - 1;
            e.Handled = true;
            if (e.ListSourceRowIndex1 == lastIndex) // 새로 추가된 줄이 행1에 위치할 경우
            {
                // Ascending gives 1 when the first compared row is the entry row and -1 when the
                // second is; descending returns the opposite signs.
                e.Result = ((e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending) ? 1 : -1);
                return;
            }
            else if (e.ListSourceRowIndex2 == lastIndex)    // 새로 추가된 줄이 행2에 위치할 경우
            {
                e.Result = ((e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending) ? -1 : 1);
                return;
            }

            // Any other pair returns Handled to false, so the grid's default comparison applies.
            e.Handled = false;
        }

        private void btnPrint2_Click(object sender, RoutedEventArgs e)
        {
            // The receipt is built from the focused row's date, both offices, both storehouses and
            // deal number.
            DataRowView focusedDrView = this.dataGrid1.GetRow(this.dataGrid1.View.FocusedRowHandle) as DataRowView;

            // A non-empty dealnum is passed to the receipt as the confirmed flag.
            bool isConf = (focusedDrView["dealnum"].ToString() != "" ? true : false); 
            MdiChildCommon reportPop = new StockMoveReceiptUC(focusedDrView["dealdate"].ToString(),
                focusedDrView["ocode_o"].ToString(), focusedDrView["ocode_i"].ToString(),
                focusedDrView["scode_o"].ToString(), focusedDrView["scode_i"].ToString(),
                focusedDrView["dealnum"].ToString(), isConf, false);
            if (reportPop != null)
            {
                var mainWin = (MainWindow)Application.Current.MainWindow;
                // MdiChildClose is called on the new view before it is shown through MdiChildShow.
                mainWin.MdiChildClose(reportPop);
                mainWin.MdiChildShow(reportPop, false, true);
            }
        }

        private void col_dealdate_Validate(object sender, GridCellValidationEventArgs e)
        {
            // An empty date is refused: the editor gets today's date and the event is marked
            // handled.
            if (e.Value == null || e.Value.ToString() == string.Empty)
            {
                MessageBox.Show(CallaVel.Properties.Resources.Str04973, GMod.GetApplicationProductName());
                this.dataGrid1.View.ActiveEditor.EditValue = DateTime.Today;
                e.Handled = true;
            }
        }

        private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            // _load_ 완료 후 유효
            if (this.IsInitialized == false) return;

            // A move without both an old and a new column is not Enter navigation between cells,
            // so it is ignored.
            if (e.NewColumn == null || e.OldColumn == null)
                return;

            // Enter키를 누른 다음 포커스가 이동되는 경우만 유효
            if (Keyboard.IsKeyDown(Key.Return) == false &&
                this.dataGrid1.IsEnterKeyPressed == false)
                return;

            // When Enter lands on a column that is not a tab stop, the grid moves on again.
            // Leaving the last tab stop jumps to the next row's pname column; otherwise
            // MoveNextCell raises this handler again until a tab stop is reached.
            if (!IsTabStopColumn(e.NewColumn.FieldName))
            {
                if (e.OldColumn.FieldName == this.m_gridTabStops[this.m_gridTabStops.Length - 1])
                {
                    // For example, with stops ending in pname;qty, Enter past qty focuses the next
                    // row (the entry row after the last saved row) at pname.
                    this.dataGrid1.View.FocusedRowHandle = this.dataGrid1.View.FocusedRowHandle + 1;
                    this.dataGrid1.CurrentColumn = this.dataGrid1.Columns["pname"];
                    this.fbProduct.Focus();
                    this.dataGrid1.View.Focus();

                    // 새로운 줄 선택 상태
                    DispatcherTimer timer = new DispatcherTimer()
                    {
                        Interval = TimeSpan.FromMilliseconds(100)
                    };
                    // The same one-shot 100 ms timer as in RefreshSheet opens the editor once
                    // focus has settled on the new row.
                    timer.Start();
                    timer.Tick += delegate (object sender2, EventArgs args)
                    {
                        timer.Stop();
                        if (this.dataview.ActiveEditor == null)
                        {
                            this.dataview.ShowEditor();
                        }
                    };
                    return;
                }
                // The editor is opened on the next cell straight away, so typing continues without
                // an extra click.
                this.dataview.MoveNextCell();
                this.dataview.ShowEditor();
            }
        }

        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            // The options window edits m_cfgForm directly; only an OK result rebuilds the tab-stop
            // list, using the same four fixed leading columns.
            StockMoveOptionWindow prodPopUpWin = new StockMoveOptionWindow(m_cfgForm);
            prodPopUpWin.Owner = this.Owner;
            if (prodPopUpWin.ShowDialog() == true)
            {
                // Grid의 TabStop 관련
                this.m_gridTabStops = ("oname_o;sname_o;oname_i;sname_i;" + m_cfgForm.GetValue("StockMove_MainGrid_TabStop", "pname;qty"))
                    .Split(new char[] { ';' });
            }
        }

        private void ButtonEditSettings_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // Deferred through the dispatcher so the editor's own button-click handling finishes
            // before its value is changed.
            this.Dispatcher.BeginInvoke(new Action(this.CellButtonClick));
        }

        /// <summary>
        /// 셀 버튼 클릭 시 편집값을 비운 뒤 편집기를 다시 띄워
        /// 검색창이 다시 호출되도록 한다
        /// </summary>
        private void CellButtonClick()
        {
            // Nothing to reset when no cell editor is open.
            if (this.dataGrid1.View.ActiveEditor == null) return;

            if (this.dataGrid1.View.ActiveEditor.EditValue == null ||
                this.dataGrid1.View.ActiveEditor.EditValue.ToString() == string.Empty)
            {
                // An empty value is first set to 1 so that clearing it right after counts as a
                // change, which raises the lookup again.
                this.dataGrid1.View.ActiveEditor.EditValue = 1;
            }

            this.dataGrid1.View.ActiveEditor.EditValue = string.Empty;
            // Closing and reopening the editor commits the cleared value and restarts editing on
            // the same cell.
            this.dataGrid1.View.CloseEditor();
            this.dataGrid1.View.ShowEditor();
        }

        private void chkSetBuyPrice_Click(object sender, RoutedEventArgs e)
        {
            // GetBuyPrice reads the checkbox on each call, so the new setting applies to the next
            // price lookup; prices already in the grid are not recalculated.
            m_cfgForm.SetValue("원가계산시 매입가적용", chkSetBuyPrice.IsChecked.ToString());
        }

        /// <summary>
        /// 그리드에 포커스가 오면 편집기가 없을 때 편집기를 띄운다
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataview_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focusing the grid opens an editor right away when there is at least one row, which
            // includes the entry row.
            if (this.m_dtTable != null && this.m_dtTable.Rows.Count >= 1 && dataview.ActiveEditor == null)
            {
                this.dataview.ShowEditor();
            }
        }

        private void dataview_ShownEditor(object sender, EditorEventArgs e)
        {
            DataRowView rowView = (DataRowView)e.Row;
            
            // 입력시 기존 값을 전체 선택하여 새 입력값으로 바뀌도록 처리
            this.Dispatcher.BeginInvoke(new Action(() => {
                // Deferred so the select-all runs after the editor has finished showing, letting
                // typing replace the old value.
                e.Editor.SelectAll();
            }));
        }

        private void dataview_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            DataRowView row = (DataRowView)e.Row;
            // The box-count editor is blocked on rows without a box pack size, and the bowl-count
            // editor on rows without a bowl pack size; IsTabStopColumn applies the same rule for
            // Enter navigation.
            if (e.Column == this.col_box_qty)
            {
                if (row["packqty"] == DBNull.Value || (int)row["packqty"] == 0)
                {
                    e.Cancel = true;
                    return;
                }
            }
            else if (e.Column == this.col_bowl_qty)
            {
                if (row["bowlpackqty"] == DBNull.Value || (int)row["bowlpackqty"] == 0)
                {
                    e.Cancel = true;
                    return;
                }
            }
        }

        private bool IsTabStopColumn(string _fieldName)
        {
            // Before InitControls builds the list, every column counts as a tab stop.
            if (m_gridTabStops == null) return true;

            // Matching is by exact field name, so renamed columns in the saved setting no longer
            // match.
            bool isTabStop = m_gridTabStops.Contains(_fieldName);
            if (isTabStop)
            {
                // 낱개/박스/볼 수량 체크 추가
                if (_fieldName == "qty_box")
                {
                    // qty_box stops only on rows with a box pack size, and qty_bowl only with a
                    // bowl pack size, mirroring dataview_ShowingEditor.
                    DataRowView drView = (DataRowView)this.dataGrid1.GetFocusedRow();
                    if (drView["packqty"] == DBNull.Value || (int)drView["packqty"] == 0)
                    {
                        isTabStop = false;
                    }
                }
                else if (_fieldName == "qty_bowl")
                {
                    DataRowView drView = (DataRowView)this.dataGrid1.GetFocusedRow();
                    if (drView["bowlpackqty"] == DBNull.Value || (int)drView["bowlpackqty"] == 0)
                    {
                        isTabStop = false;
                    }
                }
            }

            return isTabStop;
        }

        /// <summary>
        /// 지시대불출처리창으로 이동
        /// </summary>
        private void btnMakeOrd2Out_Click(object sender, RoutedEventArgs e)
        {
            // 메뉴 신설
            if (GVar.Db.IsExistRow("authority_item", "code='MakeProdDispense2ManageUC'") == false)
            {
                // When the MakeProdDispense2ManageUC item is missing from authority_item, it is
                // inserted with all four rights enabled under category 91.
                string sql = string.Empty;
                sql = "";
                sql += "INSERT INTO `authority_item` (`view_auth_able`, `input_auth_able`, `edit_auth_able`, `del_auth_able`, `use_pda`, `use_android`, `data_created`, `auth_cate_code`, `code`, `name`)";
                sql += " VALUES";
                sql += " (1, 1, 1, 1, 0, 0, NOW(), 91, 'MakeProdDispense2ManageUC', '지시대불출처리')";

                GVar.Db.ExecuteNonQuery(sql);

                sql = "";
                sql += "INSERT INTO `authority_set` (auth_group_code, auth_item_code, view_auth_allow, input_auth_allow, edit_auth_allow, del_auth_allow, data_created)";
                // Grants all four rights on the new item to every distinct group already in
                // authority_set. This runs only on the call that created the item.
                sql += " SELECT DISTINCT auth_group_code, 'MakeProdDispense2ManageUC', 1, 1, 1, 1, NOW() FROM authority_set";
                GVar.Db.ExecuteNonQuery(sql);
            }

            // A new instance of the other view is opened in the main window each time.
            var newMdiChild = new MakeProdDispense2ManageUC();
            var mainWin = (MainWindow)Application.Current.MainWindow;
            mainWin.MdiChildShow(newMdiChild);
        }
        public void SetResult()
        {
            // Reloads with the current header filters, the same way as the query button.
            RefreshSheet();
        }

   
    }
}

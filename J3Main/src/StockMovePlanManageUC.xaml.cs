/*
 * Plans stock transfers between offices and storehouses, and turns planned rows into actual stock
 * moves. RefreshSheet loads stock_move_plan rows into m_dtTable, using the date, office,
 * storehouse and product filters. In the before-move view an empty entry row is kept at the end of
 * that table, and each committed cell edit is saved row by row through Grid_CellValueChanged and
 * RecSave. The cell Validate handlers open find windows to fill names and codes, and the product
 * validator leaves its picks in m_findedTable for the save loop to consume. A plan row becomes a
 * stock move through RecCopyMove, either from the move button or when barcode inspection completes
 * the row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Data;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.SerialAndDate;
using J3Main.UserControls;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.Properties;

using MessageBox = System.Windows.MessageBox;
using Speech = System.Speech.Synthesis;

namespace J3Main
{
    /// <summary>
    /// StockMovePlanManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class StockMovePlanManageUC : MdiChildCommon
    {
        /// <summary>
        /// Writes the stock move record created when a plan row is moved. It is used only in
        /// RecCopyMove_Sub.
        /// </summary>
        private StockMoveTable m_dbObject_StockMove = null;
        /// <summary>
        /// Reads and writes stock_move_plan rows. RecSave inserts or updates through it, and
        /// RecDelete removes through it.
        /// </summary>
        private StockMovePlanTable m_dbObject = null;
        /// <summary>
        /// Rows bound to the grid. In before-move mode its last row is the empty entry row appended
        /// by AddEmptyRow, and printing, select-all and the custom sort all treat that last row
        /// specially. In storehouse order it can also hold subtotal rows, whose label sits in
        /// sname_o.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// Copy of m_dtTable made by SelectPrint. Only its row count is read, so the loop can walk
        /// the original indexes while rows are removed from m_dtTable itself.
        /// </summary>
        private DataTable m_dtTable_Temp;
        private IConfigManager m_cfgForm = null;        // 사용자 폼별 환경 변수
        private IConfigManager m_cfgGrid = null;        // 사용자 폼별 그리드 환경 변수
        /// <summary>
        /// Element 0 is parsed as a bool that says whether the quantity passed the limit. Element 1
        /// holds the text shown when it did not.
        /// </summary>
        private List<String> m_ListLimitQtyCheckResult = new List<string>(); // 수량 입력 제한 확인 결과
        /// <summary>
        /// Product rows picked in the last product find window opened by GridColumnPname_Validate.
        /// Grid_CellValueChanged reads it to save one plan row per picked product, so it has to be
        /// filled before a new row's pname changes.
        /// </summary>
        private DataTable m_findedTable = null;
        /// <summary>
        /// 0 for the before-move view and 1 for the after-move view. RadioButton_Click sets it,
        /// RefreshSheet turns it into the ismoved filter, and it also decides whether the grid can
        /// be edited.
        /// </summary>
        private int m_checkedRadioIndex = 0;

        /// <summary>
        /// Created on first use in PlayInspectSound and released in MdiChildCommon_Closing.
        /// </summary>
        private Speech.SpeechSynthesizer m_speechSynth;

        // 생성자 및 Layout Load
        #region 생성자, MdiChildCommon_Loaded(), MdiChildCommon_Closing()

        /// <summary>
        /// 최초 생성자
        /// </summary>
        public StockMovePlanManageUC()
        {
            InitializeComponent();

            // Both table objects use the shared connection GVar.Db.
            this.m_dbObject = new StockMovePlanTable(GVar.Db);
            this.m_dbObject_StockMove = new StockMoveTable(GVar.Db);

            this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name);  // ex) MjDevEnv.SearchManageBoxUC
            // The grid settings are looked up by the form config's ID, so m_cfgForm has to be
            // loaded first.
            this.m_cfgGrid = GMod.GetUserGridConfig(this.m_cfgForm.GetID());
        }

        /// <summary>
        /// If a control is loaded and shown, this event is raised
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // 컨트롤 초기화
            if (InitControls() == false)  { this.Close(); }

            // 상품검색창 호출방식 설정
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")) == true)
            {
                // Three find window styles are chosen from PC settings. The first setting wins
                // when both are true. Each style allows picking several products and hides box and
                // set data.
                fbProduct.Parms = new ProductDalvazoFindWindow.Params("") { IsAllowMultiSelect = true, IsShowBoxData = false, IsShowSetData = false };
            }
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
            {
                fbProduct.Parms = new ProductFindWindow.Params("") { IsAllowMultiSelect = true, IsShowBoxData = false, IsShowSetData = false };
            }
            else
            {
                fbProduct.Parms = new ProductInformalFindWindow.Params("") { IsAllowMultiSelect = true, IsShowBoxData = false, IsShowSetData = false };
            }

            // 구매가격 조회 권한 확인 및 설정
            if (GVar.Auth.IsShowBuyPrice == false)
            {
                // Without the right to see buy prices, both the unit buy price and the amount
                // derived from it are hidden, and a floating notice tells the user why.
                this.dataGrid1.SetColumnHidden("price", true);
                this.dataGrid1.SetColumnHidden("stockprice", true);
                FloatMsg.Show(Properties.Resources.Str04213, this, false);
            }
        }

        /// <summary>
        /// Runs the permission checks and the first load once the content has been rendered.
        /// Without view/use rights the window closes before any query. Without input rights the
        /// editable columns are locked, but the data is still loaded and shown.
        /// </summary>
        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // 열람 또는 사용 권한 확인
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true) == false)
            {
                this.Close();
                return;
            }

            //입력 권한 확인
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true, true) == false)
            {
                // 편집 불가능하게 설정
                this.dataGrid1.Columns[GVar.ConfigDB.AddonWms ? "pname" : "pname"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                // Locking is done column by column, so a newly added editable column stays
                // editable for users without input rights until it is added here.
                this.dataGrid1.Columns[GVar.ConfigDB.AddonWms ? "norm" : "norm"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                this.dataGrid1.Columns[GVar.ConfigDB.AddonWms ? "qty" : "qty"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                this.dataGrid1.Columns[GVar.ConfigDB.AddonWms ? "price" : "price"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                this.dataGrid1.Columns[GVar.ConfigDB.AddonWms ? "stockprice" : "stockprice"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                this.dataGrid1.Columns[GVar.ConfigDB.AddonWms ? "remarks" : "remarks"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;

                this.dataGrid1.Columns[GVar.ConfigDB.AddonWms ? "dealdate" : "dealdate"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                this.dataGrid1.Columns[GVar.ConfigDB.AddonWms ? "sname_o" : "sname_o"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                this.dataGrid1.Columns[GVar.ConfigDB.AddonWms ? "oname_i" : "oname_i"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                this.dataGrid1.Columns[GVar.ConfigDB.AddonWms ? "sname_i" : "sname_i"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                // The columns that were never editable get the same cell style as the now locked
                // sname_o column, so every cell in the locked grid shares one look.
                this.dataGrid1.Columns["oname_o"].CellStyle = this.dataGrid1.Columns["sname_o"].CellStyle;
                this.dataGrid1.Columns["pcode"].CellStyle = this.dataGrid1.Columns["sname_o"].CellStyle;
                this.dataGrid1.Columns["saleprice"].CellStyle = this.dataGrid1.Columns["sname_o"].CellStyle;
                this.dataGrid1.Columns["saleamount"].CellStyle = this.dataGrid1.Columns["sname_o"].CellStyle;
                this.dataGrid1.Columns["uname"].CellStyle = this.dataGrid1.Columns["sname_o"].CellStyle;
                if (GVar.ConfigDB.AddonWms == true)
                {
                    // Rack and rack case columns are locked only with the WMS add-on, because
                    // InitSpread hides them otherwise.
                    this.dataGrid1.Columns[GVar.ConfigDB.AddonWms ? "rname_o" : "rname_o"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                    this.dataGrid1.Columns[GVar.ConfigDB.AddonWms ? "rname_i" : "rname_i"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                    this.dataGrid1.Columns[GVar.ConfigDB.AddonWms ? "rcname_o" : "rcname_o"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                    this.dataGrid1.Columns[GVar.ConfigDB.AddonWms ? "rcname_i" : "rcname_i"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                }
            }
            // 시트 데이터 조회
            RefreshSheet();
            // With more than one row, the last row gets focus in its pname cell so product entry
            // can start at once. In before-move mode that last row is the empty entry row.
            // Example: 5 rows set the focused row handle to 4.
            if (m_dtTable.Rows.Count > 1)
            {
                dataGrid1.View.FocusedRowHandle = m_dtTable.Rows.Count - 1;    // 마지막 로우  focus rowhandle로 체크 해야함.
                dataGrid1.CurrentColumn = dataGrid1.Columns["pname"]; //pname 포커싱 이동
                dataview.Focus();
            }
        }

        /// <summary>
        /// The synthesizer is only created when the Torrovik add-on is on, so it is disposed only
        /// under the same condition.
        /// </summary>
        private void MdiChildCommon_Closing(object sender, ItemCancelEventArgs e)
        {
            // Hands the form config to the shared closing step and saves the grid layout before
            // the speech object is released.
            ClosingCommon(m_cfgForm);
            this.dataGrid1.MjSaveLayout();

            if (GVar.ConfigDB.AddonChltmdans)
            {
                if (m_speechSynth != null)
                {
                    // Queued speech is cancelled before Dispose, and the field is cleared so a
                    // later PlayInspectSound call would build a new synthesizer.
                    this.m_speechSynth.SpeakAsyncCancelAll(); //비동기처리된 음성 재생 정지
                    this.m_speechSynth.Dispose(); //객체 Dispose
                    this.m_speechSynth = null;
                }
            }
        }

        /// <summary>
        /// Maps unmodified function keys to toolbar buttons by clicking them, so the same
        /// permission checks and confirmations run as for a mouse click. Any modifier key leaves
        /// the key to the default handling.
        /// </summary>
        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F4 : 삭제
            if (e.Key == Key.F4 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(this.btnDel);
                return;
            }
            // F5 : 조회
            if (e.Key == Key.F5 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(this.btnQuery);
                return;
            }
            // F7 : 인쇄
            if (e.Key == Key.F7 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(this.btnPrint);
                return;
            }
            // F8 : 엑셀
            if (e.Key == Key.F8 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(this.btnExcel);
                return;
            }
            // F10 : 선택인쇄
            if (e.Key == Key.F10 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(this.btnPrint2);
                return;
            }
        }
        #endregion

        #region 버튼 클릭
        /// <summary>
        /// Prints the whole grid, or only the selected rows when there is a selection. It requires
        /// the print right, and returns with a notice when that right is missing.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            if (GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE) == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);

                return;
            }

            bool IsExistEmptyRow = false;
            MjDataGridPrintContent _pct;
            // In before-move mode with more than one row, the trailing empty entry row is taken
            // out so it does not print. It is added back through AddEmptyRow after the dialog.
            if (m_dtTable.Rows.Count > 1)
            {
                if (moveBefore.IsChecked == true)
                {
                    IsExistEmptyRow = true;
                    //행추가 했던 빈줄 일시삭제
                    m_dtTable.Rows.RemoveAt(m_dtTable.Rows.Count - 1);
                }
            }
            _pct = new MjDataGridPrintContent();
            if (this.dataGrid1.SelectedItems.Count > 0)
            {
                // SelectPrint removes the unselected rows from m_dtTable itself. For that reason
                // the sheet is reloaded from the database after printing, instead of re-adding the
                // entry row.
                SelectPrint();
                _pct.Header.Title = this.Title;
                _pct.Header.LeftText = GVar.LoginUser.OfficeName;
                // The page header shows the login office on the left and the selected date range
                // in the center, printed in landscape.
                _pct.Header.CenterText = Properties.Resources.Str04545 + " " + dtpDate.SelectedDate1.ToShortDateString() + " ~ " + dtpDate.SelectedDate2.ToShortDateString() + ")";
                _pct.IsLandscape = true;
                this.dataGrid1.PrintDialog(_pct);
                RefreshSheet();
                return;
            }

            _pct.Header.Title = this.Title;
            _pct.Header.LeftText = GVar.LoginUser.OfficeName;
            _pct.Header.CenterText = Properties.Resources.Str04545 + " " + dtpDate.SelectedDate1.ToShortDateString() + " ~ " + dtpDate.SelectedDate2.ToShortDateString() + ")";
            _pct.IsLandscape = true;
            this.dataGrid1.PrintDialog(_pct);

            //행추가 했던 빈줄 다시 생성
            if (IsExistEmptyRow == true)
            {
                AddEmptyRow();
            }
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
            // The search box's query event takes the same path as the query button, including its
            // focus and cursor handling.
            ControlsUtil.PerformClick(this.btnQuery);
        }
        #endregion

        //컨트롤 초기화 및 그리드 세팅
        #region InitControls(), InitSpread()
        private bool InitControls()
        {
            // If the shared load step fails, this returns false and the Loaded handler closes the
            // window.
            if (LoadedCommon(this.m_cfgForm) == false) { return false; }

            FillComboBoxUtil.Fill(cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true, -1),
                FillComboBoxUtil.TopItemType.ALL, null);

            FillComboBoxUtil.Fill(cmbOffice_in, OfficesTable.GetFillComboBoxData(false, 0, ""),
                                FillComboBoxUtil.TopItemType.ALL, null);
            // The outgoing office combo gets the login office code as its initial value. The other
            // filter combos get no initial value and offer the ALL item at the top.
            FillComboBoxUtil.Fill(cmbOffice_out, OfficesTable.GetFillComboBoxData(false, 0, ""),
                                FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);

            // The incoming storehouse list follows the incoming office that is currently selected.
            // The outgoing list starts with the login office's storehouses, matching the initial
            // outgoing office.
            FillComboBoxUtil.Fill(cmbStoreHouses_in, StoreHousesTable.GetFillComboBoxData(int.Parse(cmbOffice_in.SelectedValue.ToString()), ""),
                                FillComboBoxUtil.TopItemType.ALL, null);
            FillComboBoxUtil.Fill(cmbStoreHouses_out, StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode, ""),
                                FillComboBoxUtil.TopItemType.ALL, null);

            // Before-move is the starting view. m_checkedRadioIndex already starts at 0 to match,
            // because setting IsChecked in code does not raise the Click handler.
            moveBefore.IsChecked = true;

            // 그리드 세팅
            InitSpread();

            // The sale price choice is stored as a bool string. Only the exact text "False", which
            // is also the default, leaves the sale columns hidden.
            if (m_cfgForm.GetValue("기본_매출가_보기", bool.FalseString) == bool.FalseString)
                this.chkViewSalePrice.IsChecked = false;
            else
                this.chkViewSalePrice.IsChecked = true;

            // The two sort choices are read separately. Their click handlers clear each other, and
            // RefreshSheet gives product code order priority if both are set.
            this.chkPcodeSort.IsChecked = bool.Parse(m_cfgForm.GetValue("재고이동계획_상품코드순정렬", bool.FalseString));
            this.chkScodeSort.IsChecked = bool.Parse(m_cfgForm.GetValue("재고이동계획_창고코드순정렬", bool.FalseString));

            dataGrid1.Columns["saleprice"].Visible = (bool)chkViewSalePrice.IsChecked;
            dataGrid1.Columns["saleamount"].Visible = chkViewSalePrice.IsChecked.Value;

            // Only user code 1 may choose another outgoing office. For everyone else the combo
            // stays on the login office, which also switches RefreshSheet to the
            // sender-or-receiver office filter.
            if (GVar.LoginUser.UserCode != 1)
            {
                this.cmbOffice_out.IsEnabled = false;
            }

            if (GVar.ConfigDB.AddonChltmdans)
            {
                // The barcode inspection panel appears only with the AddonChltmdans add-on.
                this.dpBCodeInsp.Visibility = Visibility.Visible;
            }

            return true;
        }

        // 그리드 세팅
        private void InitSpread()
        {
            // Applies the stored layout in the detail style. The number formats below use the
            // configured decimal places for quantities and for prices.
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.DETAIL);
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, true, false);
            dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, true, false);
            dataGrid1.SetColumnTypeNumber("stockprice", GVar.ConfigDB.OptPriceDecNum, true, false);
            dataGrid1.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptPriceDecNum, true, false);
            dataGrid1.SetColumnTypeNumber("saleamount", GVar.ConfigDB.OptPriceDecNum, true, false);
            // Box and bowl totals are added only when those units are in use. The item quantity,
            // stock amount and sale amount are always totalled in the footer.
            if (GVar.IsBoxUse)
            {
                dataGrid1.AddTotalSummary("qty_box", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Sum);
                dataGrid1.AddTotalSummary("qty_ea", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Sum);
            }
            if (GVar.IsBowlUse)
            {
                dataGrid1.AddTotalSummary("qty_bowl", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Sum);
            }
            dataGrid1.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("stockprice", GVar.ConfigDB.OptPriceDecNum, SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("saleamount", GVar.ConfigDB.OptPriceDecNum, SummaryItemType.Sum);

            // The box, each and bowl columns are shown, printed and offered in the column chooser
            // only when their unit is in use. They always show whole numbers, with no decimal
            // places.
            dataGrid1.Columns["qty_box"].Visible = GVar.IsBoxUse;
            dataGrid1.Columns["qty_box"].AllowPrinting = GVar.IsBoxUse;
            dataGrid1.Columns["qty_box"].ShowInColumnChooser = GVar.IsBoxUse;
            dataGrid1.Columns["qty_ea"].Visible = GVar.IsBoxUse;
            dataGrid1.Columns["qty_ea"].AllowPrinting = GVar.IsBoxUse;
            dataGrid1.Columns["qty_ea"].ShowInColumnChooser = GVar.IsBoxUse;
            dataGrid1.SetColumnTypeNumber("qty_box", 0, false, false);
            dataGrid1.SetColumnTypeNumber("qty_ea", 0, false, false);
            dataGrid1.Columns["qty_bowl"].Visible = GVar.IsBowlUse;
            dataGrid1.Columns["qty_bowl"].AllowPrinting = GVar.IsBowlUse;
            dataGrid1.Columns["qty_bowl"].ShowInColumnChooser = GVar.IsBowlUse;
            dataGrid1.SetColumnTypeNumber("qty_bowl", 0, false, false);
            //콤보박스 컬럼 콤보박스 아이템 추가
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            // The creator and updater columns show employee names through combo box columns filled
            // from the employees table.
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);


            //WMS가 사용안함일 경우 컬럼 숨김
            if (GVar.ConfigDB.AddonWms == false)
            {
                // Without WMS these columns are also removed from the column chooser, so a user
                // cannot bring them back. The query does not select them in that case.
                dataGrid1.Columns.GetColumnByFieldName("rname_o").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("rname_o").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("rname_i").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("rname_i").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("rcname_o").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("rcname_o").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("rcname_i").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("rcname_i").ShowInColumnChooser = false;
            }

            if (GVar.ConfigDB.AddonChltmdans)
            {
                // The inspection count column is offered only with the inspection add-on.
                // RadioButton_Click hides it again in the after-move view.
                this.dataGrid1.Columns["inspect_qty"].Visible = true;
                this.dataGrid1.Columns["inspect_qty"].ShowInColumnChooser = true;
            }
        }
        #endregion

        #region RefreshSheet()
        /// <summary>
        /// Rebuilds the grid from the database. It builds one SELECT from the filter controls,
        /// loads it into m_dtTable, and adds the inspection column and storehouse subtotals when
        /// needed. It then binds the table read-only for after-move, or through AddEmptyRow for
        /// before-move.
        /// </summary>
        private void RefreshSheet(bool isSkipMsgBox = false)
        {
            // 조회 전 그리드 데이터 소스 해제
            dataGrid1.ItemsSource = null;

            Cursor = Cursors.Wait;

            // 기본 SELECT 문장
            string strSql = string.Empty;
            // Joins names for storehouses, offices, the charge employee and product details.
            // stockprice is qty times buy price and saleamount is qty times sale price. Example:
            // qty 4 at price 250 gives stockprice 1000.
            strSql += "SELECT s.dealdate, s.scode_o, ho.name AS sname_o, s.scode_i, hi.name AS sname_i";
            strSql += ", p.code as pcode, p.code1 as pcode1, p.code2 as pcode2, p.pce_bcode1, p.name AS pname, p.norm, p.packqty, p.bowlpackqty, s.nidx, p.code2";
            strSql += ", s.qty_box, s.qty_bowl, s.qty_ea, s.qty, s.price, s.remarks";
            strSql += ", s.ocode_o, s.ocode_i, fo.comp_name AS oname_o, fi.comp_name AS oname_i";
            strSql += ", u.name AS uname, u.login_id AS uid, d.saleprice";
            strSql += ", p.packqty, p.bowlpackqty";
            strSql += " ,( s.qty * s.price) AS stockprice, (s.qty * d.saleprice) AS saleamount ";
            // Rack and rack case fields are selected and joined only with the WMS add-on. This
            // matches the columns InitSpread hides otherwise.
            if (GVar.ConfigDB.AddonWms)
            {
                strSql += " , s.rcode_o, s.rcode_i, ro.name as rname_o, ri.name as rname_i";
                strSql += " , s.rccode_o, s.rccode_i, rco.name as rcname_o, rci.name as rcname_i";
            }
            strSql += ", p.remarks as p_remarks";
            strSql += " , s.data_creator, s.data_updater";
            strSql += " , s.data_updated, s.data_created";
            strSql += " FROM stock_move_plan AS s";
            // The sale price comes from product_d. Without an outgoing office filter, the row's
            // own outgoing office selects the product_d entry.
            strSql += " INNER JOIN product_d AS d ON (s.pcode = d.pcode AND d.pcode > 1 ";
            if (this.cmbOffice_out.SelectedIndex > 0)
            {
                strSql += " AND d.ocode = " + this.cmbOffice_out.SelectedValue?.ToString() + " )";
            }
            else
            {
                strSql += " AND d.ocode = s.ocode_o )";
            }
            // Every join is INNER, so a plan row whose product, storehouse, office, employee,
            // category or sale price entry is missing from those tables does not appear at all.
            strSql += " INNER JOIN product_m AS p ON (s.pcode = p.code AND p.code > 1)";
            strSql += " INNER JOIN storehouses AS ho ON (s.scode_o = ho.code)";
            strSql += " INNER JOIN storehouses AS hi ON (s.scode_i = hi.code)";
            strSql += " INNER JOIN offices AS fo ON (s.ocode_o = fo.code)";
            strSql += " INNER JOIN offices AS fi ON (s.ocode_i = fi.code)";
            strSql += " INNER JOIN employees AS u ON u.code = s.charge_code";
            strSql += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
            if (GVar.ConfigDB.AddonWms)
            {
                strSql += " INNER JOIN wms_rack AS ro ON (s.rcode_o = ro.code)";
                strSql += " INNER JOIN wms_rack AS ri ON (s.rcode_i = ri.code)";
                strSql += " INNER JOIN wms_rack_case AS rco ON (s.rccode_o = rco.code)";
                strSql += " INNER JOIN wms_rack_case AS rci ON (s.rccode_i = rci.code)";
            }
            // BETWEEN includes both ends, so a range of a single day lists that day's plans.
            strSql += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
            // Convert.ToBoolean turns index 0 into False and index 1 into True. The before-move
            // view therefore lists unmoved plans and the after-move view lists moved ones.
            strSql += " AND s.ismoved = " + Convert.ToBoolean(m_checkedRadioIndex).ToString();

            if (cmbOffice_out.IsEnabled == false && cmbOffice_in.SelectedIndex == 0) // 출고지점 선택이 불가능한 경우 로그인 지점의 출/입고 데이터 조회
            {
                // A user held to the login office sees plans where that office is either the
                // sender or the receiver. Choosing an incoming office switches to the plain
                // filters below.
                strSql += " AND ( s.ocode_o = " + GVar.LoginUser.OfficeCode.ToString();
                strSql += " OR s.ocode_i = " + GVar.LoginUser.OfficeCode.ToString() + ")";
            }
            else
            {
                // Index 0 is the ALL item in each filter combo, so only a real choice adds a
                // condition.
                if (cmbOffice_out.SelectedIndex > 0)
                {
                    strSql += " AND s.ocode_o = " + cmbOffice_out.SelectedValue?.ToString();
                }

                //타지점 조건
                if (cmbOffice_in.SelectedIndex > 0)
                {
                    strSql += " AND s.ocode_i = " + cmbOffice_in.SelectedValue?.ToString();
                }
            }

            //출고창고 조건
            if (cmbStoreHouses_out.SelectedIndex > 0)
            {
                strSql += " AND s.scode_o = " + cmbStoreHouses_out.SelectedValue?.ToString();
            }

            //입고창고 타지점창고
            if (cmbStoreHouses_in.SelectedIndex > 0)
            {
                strSql += " AND s.scode_i = " + cmbStoreHouses_in.SelectedValue?.ToString();
            }


            //상품 조건
            if (this.fbProduct.ResultMutiCode == "" || this.fbProduct.ResultMutiCode == null)
            {
                // A single chosen product code takes priority over the name and category filters.
                // Those are applied only when no code is set.
                if (this.fbProduct.Code != string.Empty && int.Parse(this.fbProduct.Code) > 0)
                {
                    strSql += " AND s.pcode = " + this.fbProduct.Code;
                }
                else
                {
                    if (this.fbProduct.Text != string.Empty)
                    {
                        // Backslashes and single quotes are doubled so the typed name stays one
                        // SQL string literal. Without wildcards in the text the LIKE acts as an
                        // exact name match.
                        strSql += " AND p.name LIKE '" + this.fbProduct.Text?.Replace("\\", "\\\\").Replace("'", "''") + "'";
                    }
                    if (this.cmbProductCategory.SelectedIndex > 0)
                    {
                        // The category code is matched as a prefix, so every category code that
                        // starts with the chosen one matches.
                        strSql += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                    }
                }
            }
            else
            {
                // With several products picked, ResultMutiCode is appended right after s.pcode, so
                // it has to be a complete comparison on its own.
                strSql += $" AND s.pcode {this.fbProduct.ResultMutiCode}";
            }

            //코드순 정렬 조건
            if (this.chkPcodeSort.IsChecked == true)
            {
                // Product code order, storehouse order or plain date order is used. nidx is the
                // last key in every order, so rows equal on all other keys keep a fixed order.
                strSql += " ORDER BY p.code1, s.dealdate, fo.comp_name, ho.name, fi.comp_name, hi.name, s.nidx";
            }
            else if (this.chkScodeSort.IsChecked == true)
            {
                strSql += " ORDER BY s.ocode_i, s.scode_i, s.dealdate, fo.comp_name, ho.name, fi.comp_name, hi.name, s.nidx";
            }
            else
            {
                strSql += " ORDER BY s.dealdate, fo.comp_name, ho.name, fi.comp_name, hi.name, s.nidx";
            }
            // DB 데이터 조회
            try
            {
                // On a query error the grid stays unbound, because ItemsSource was cleared at the
                // start.
                m_dtTable = GVar.Db.GetDataTable(strSql);
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
                return;
            }

            if (m_dtTable.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false);
            }

            // The inspection count is added after the query, so every reload sets each row back to
            // zero and any scans in progress are lost.
            if (GVar.ConfigDB.AddonChltmdans)
            {
                if (!m_dtTable.Columns.Contains("inspect_qty"))
                {
                    m_dtTable.Columns.Add("inspect_qty", typeof(double));
                }
                foreach (DataRow r in m_dtTable.Rows)
                {
                    r["inspect_qty"] = 0.0;
                }
            }
            // 테이블 기본키 설정
            GVar.Db.CreateTablePrimaryKey(this.m_dtTable, new string[] { "u.name" });

            //일자, 출고창고, 입고창고 소계
            string[] arrayCategory = null;
            string[] arraySum = null;
            // Subtotal rows by date, incoming office and incoming storehouse are added only in
            // storehouse order, with their label placed in sname_o. AddEmptyRow looks at sname_o
            // for "[소계]" when it picks the row to copy.
            if (this.chkScodeSort.IsChecked == true)
            {
                arrayCategory = new string[] { "dealdate", "oname_i", "sname_i" };
                arraySum = new string[] { "qty_box", "qty_bowl", "qty_ea", "qty", "price", "stockprice", "saleprice", "saleamount" };

                arraySum = arraySum.ToList().ToArray();
                if (m_dtTable.Rows.Count > 0)
                {
                    dataGrid1.AddSubTotalRowMutliIndicate(m_dtTable, arrayCategory, arraySum, Properties.Resources.Str04549, "sname_o");
                }

            }

            // Before-move turns on editing and the move button and leaves binding to AddEmptyRow,
            // which appends the entry row first. After-move shows the rows read-only and disables
            // moving them again.
            if (m_checkedRadioIndex == 0)
            {
                if (dataGrid1.View.AllowEditing == false)
                {
                    dataGrid1.View.AllowEditing = true;
                }

                if (btnMove.IsEnabled == false)
                {
                    btnMove.IsEnabled = true;
                }
                AddEmptyRow();
            }
            else
            {
                this.dataGrid1.ItemsSource = m_dtTable;
                dataGrid1.View.AllowEditing = false;
                btnMove.IsEnabled = false;
            }
            dataGrid1.Focus();
            Cursor = Cursors.Arrow;
        }
        #endregion

        #region Control Event

        #region AddEmptyRow() - 그리드에 빈줄 하나 더 추가
        /// <summary>
        /// Appends the empty entry row and rebinds the grid. The new row takes the date,
        /// storehouses, incoming office and, with WMS, racks and rack cases from the row above it,
        /// so the next entry only needs a product. Outgoing office, creator and updater always come
        /// from the login user.
        /// </summary>
        private void AddEmptyRow()
        {
            // The grid is unbound during the change and rebound at the end, inside one
            // Begin/EndDataUpdate pair, so it redraws once.
            dataGrid1.BeginDataUpdate();
            if (dataGrid1.ItemsSource != null)
            {
                dataGrid1.ItemsSource = null;
            }

            DataRow rowNew = m_dbObject.GetNewRow(m_dtTable);

            // The row at Count - 2 is the one copied. When that row is a subtotal marked "[소계]" in
            // sname_o, the row at Count - 3 is used instead. Example: with 6 rows and row 4 a
            // subtotal, the values come from row 3.
            if (m_dtTable.Rows.Count > 1)
            {
                if (m_dtTable.Rows.Count > 2 && m_dtTable.Rows[m_dtTable.Rows.Count - 2]["sname_o"].ToString() == "[소계]")
                {
                    rowNew["sname_o"] = m_dtTable.Rows[m_dtTable.Rows.Count - 3]["sname_o"];
                    rowNew["sname_i"] = m_dtTable.Rows[m_dtTable.Rows.Count - 3]["sname_i"];
                    rowNew["scode_o"] = m_dtTable.Rows[m_dtTable.Rows.Count - 3]["scode_o"];
                    rowNew["scode_i"] = m_dtTable.Rows[m_dtTable.Rows.Count - 3]["scode_i"];
                    rowNew["dealdate"] = m_dtTable.Rows[m_dtTable.Rows.Count - 3]["dealdate"];
                    rowNew["oname_i"] = m_dtTable.Rows[m_dtTable.Rows.Count - 3]["oname_i"];
                    rowNew["ocode_i"] = m_dtTable.Rows[m_dtTable.Rows.Count - 3]["ocode_i"];
                    if (GVar.ConfigDB.AddonWms)
                    {
                        rowNew["rname_o"] = m_dtTable.Rows[m_dtTable.Rows.Count - 3]["rname_o"];
                        rowNew["rname_i"] = m_dtTable.Rows[m_dtTable.Rows.Count - 3]["rname_i"];
                        rowNew["rcode_o"] = m_dtTable.Rows[m_dtTable.Rows.Count - 3]["rcode_o"];
                        rowNew["rcode_i"] = m_dtTable.Rows[m_dtTable.Rows.Count - 3]["rcode_i"];
                        rowNew["rcname_o"] = m_dtTable.Rows[m_dtTable.Rows.Count - 3]["rcname_o"];
                        rowNew["rcname_i"] = m_dtTable.Rows[m_dtTable.Rows.Count - 3]["rcname_i"];
                        rowNew["rccode_o"] = m_dtTable.Rows[m_dtTable.Rows.Count - 3]["rccode_o"];
                        rowNew["rccode_i"] = m_dtTable.Rows[m_dtTable.Rows.Count - 3]["rccode_i"];
                    }
                }
                else
                {
                    rowNew["sname_o"] = m_dtTable.Rows[m_dtTable.Rows.Count - 2]["sname_o"];
                    rowNew["sname_i"] = m_dtTable.Rows[m_dtTable.Rows.Count - 2]["sname_i"];
                    rowNew["scode_o"] = m_dtTable.Rows[m_dtTable.Rows.Count - 2]["scode_o"];
                    rowNew["scode_i"] = m_dtTable.Rows[m_dtTable.Rows.Count - 2]["scode_i"];
                    rowNew["dealdate"] = m_dtTable.Rows[m_dtTable.Rows.Count - 2]["dealdate"];
                    rowNew["oname_i"] = m_dtTable.Rows[m_dtTable.Rows.Count - 2]["oname_i"];
                    rowNew["ocode_i"] = m_dtTable.Rows[m_dtTable.Rows.Count - 2]["ocode_i"];
                    if (GVar.ConfigDB.AddonWms)
                    {
                        rowNew["rname_o"] = m_dtTable.Rows[m_dtTable.Rows.Count - 2]["rname_o"];
                        rowNew["rname_i"] = m_dtTable.Rows[m_dtTable.Rows.Count - 2]["rname_i"];
                        rowNew["rcode_o"] = m_dtTable.Rows[m_dtTable.Rows.Count - 2]["rcode_o"];
                        rowNew["rcode_i"] = m_dtTable.Rows[m_dtTable.Rows.Count - 2]["rcode_i"];
                        rowNew["rcname_o"] = m_dtTable.Rows[m_dtTable.Rows.Count - 2]["rcname_o"];
                        rowNew["rcname_i"] = m_dtTable.Rows[m_dtTable.Rows.Count - 2]["rcname_i"];
                        rowNew["rccode_o"] = m_dtTable.Rows[m_dtTable.Rows.Count - 2]["rccode_o"];
                        rowNew["rccode_i"] = m_dtTable.Rows[m_dtTable.Rows.Count - 2]["rccode_i"];
                    }
                }
            }
            else
            {
                // Without an earlier row to copy, only the login office as incoming office and
                // today's date are filled in. The storehouses stay empty until they are picked.
                rowNew["oname_i"] = GVar.LoginUser.OfficeName;
                rowNew["ocode_i"] = GVar.LoginUser.OfficeCodeStr;

                rowNew["dealdate"] = DateTime.Now.ToString("yyyy-MM-dd");
            }
            // pcode, qty and both prices are set to null so the entry row carries no product.
            // RecSave returns false for a row without pcode, so the row is not stored until a
            // product is picked.
            rowNew["uname"] = "(미지정)";
            rowNew["oname_o"] = GVar.LoginUser.OfficeName;
            rowNew["ocode_o"] = GVar.LoginUser.OfficeCodeStr;
            rowNew["data_creator"] = GVar.LoginUser.UserCode;
            rowNew["data_updater"] = GVar.LoginUser.UserCode;
            rowNew["pcode"] = DBNull.Value;
            rowNew["qty"] = DBNull.Value;
            rowNew["price"] = DBNull.Value;
            rowNew["saleprice"] = DBNull.Value;

            dataGrid1.ItemsSource = m_dtTable;

            // With several rows, focus goes to row handle Count - 2. With a single row, it goes to
            // that row's outgoing storehouse cell, so entry starts by choosing the storehouse.
            if (m_dtTable.Rows.Count > 1)
            {
                dataGrid1.View.FocusedRowHandle = m_dtTable.Rows.Count - 2;    // 마지막 로우  focus rowhandle로 체크 해야함.
            }
            else
            {
                dataGrid1.View.FocusedRowHandle = m_dtTable.Rows.Count - 1;    // 마지막 로우  focus rowhandle로 체크 해야함.
                dataGrid1.CurrentColumn = dataGrid1.Columns["sname_o"];
                dataview.Focus();
            }

            dataGrid1.EndDataUpdate();
        }
        #endregion

        #region Grid_CellValueChanged()
        /// <summary>
        /// Handles each committed cell edit in order. It first rejects the read-only fields and
        /// asks before saving a move within the same storehouse. It then fills defaults for changed
        /// codes and converts between the box, bowl and each parts and the total quantity. Finally
        /// it saves: a new row only when its pname changes, together with any extra picked
        /// products, and an existing row on every change.
        /// </summary>
        private void Grid_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (e.OldValue == e.Value) { return; }

            DataRowView rowView = (DataRowView)dataGrid1.GetRow(e.RowHandle);

            // norm is put back to its old value. For stockprice a message is shown and the editor
            // is closed. Both cases return before anything is saved.
            if (e.Column.FieldName == "norm" && dataGrid1.CurrentColumn.FieldName == "norm")
            {
                MessageBox.Show(Properties.Resources.Str04969, GMod.GetApplicationProductName());
                rowView.Row[e.Column.FieldName] = e.OldValue;
                return;
            }

            if (e.Column.FieldName == "stockprice" && dataGrid1.CurrentColumn.FieldName == "stockprice")
            {
                MessageBox.Show(Properties.Resources.Str04960, GMod.GetApplicationProductName());
                if (this.dataGrid1.View.ActiveEditor != null) { this.dataGrid1.View.HideEditor(); }
                return;
            }

            // 출고와 입고창고가 동일할 경우 컨펌, by 230419
            if (object.Equals(((DataRowView)dataGrid1.GetRow(e.RowHandle)).Row["sname_o"], ((DataRowView)dataGrid1.GetRow(e.RowHandle)).Row["sname_i"])
                && ((DataRowView)dataGrid1.GetRow(e.RowHandle)).Row["sname_o"].ToString() != string.Empty
                && ((DataRowView)dataGrid1.GetRow(e.RowHandle)).Row["sname_i"].ToString() != string.Empty)
            {
                // When the outgoing and incoming storehouse names match, WMS setups ask only if
                // the rack and rack case also match, while other setups always ask. Answering No
                // closes the editor and skips saving.
                if (GVar.ConfigDB.AddonWms)
                {
                    if (object.Equals(((DataRowView)dataGrid1.GetRow(e.RowHandle)).Row["rname_o"], ((DataRowView)dataGrid1.GetRow(e.RowHandle)).Row["rname_i"])
                        && ((DataRowView)dataGrid1.GetRow(e.RowHandle)).Row["rname_o"].ToString() != string.Empty
                        && ((DataRowView)dataGrid1.GetRow(e.RowHandle)).Row["rname_i"].ToString() != string.Empty
                        && object.Equals(((DataRowView)dataGrid1.GetRow(e.RowHandle)).Row["rcname_o"], ((DataRowView)dataGrid1.GetRow(e.RowHandle)).Row["rcname_i"])
                        && ((DataRowView)dataGrid1.GetRow(e.RowHandle)).Row["rcname_o"].ToString() != string.Empty
                        && ((DataRowView)dataGrid1.GetRow(e.RowHandle)).Row["rcname_i"].ToString() != string.Empty
                        && MsgBox.ShowYesNo("입고 [랙케이스]와 출고 [랙케이스]가 동일합니다. 그래도 수정하시겠습니까?", GMod.GetApplicationProductName(), false) == MessageBoxResult.No)
                    {
                        if (this.dataGrid1.View.ActiveEditor != null) { this.dataGrid1.View.HideEditor(); }
                        return;
                    }

                }
                else
                {
                    if (MsgBox.ShowYesNo(Properties.Resources.Str04961, GMod.GetApplicationProductName(), false) == MessageBoxResult.No)
                    {
                        if (this.dataGrid1.View.ActiveEditor != null) { this.dataGrid1.View.HideEditor(); }
                        return;
                    }
                }
            }

            // A changed office code resets that side's storehouse to the first one
            // StoreHousesTable.GetFirstData returns for the new office. With WMS it also resets
            // the rack and rack case, so the row's storehouse follows the office.
            if (e.Column.FieldName == "ocode_i" || e.Column.FieldName == "ocode_o")
            {
                int iCode = 0;
                string strGetName = string.Empty;
                string strNameOrCode = "sname_i";
                string strCode = "scode_i";
                if (e.Column.FieldName == "ocode_o")
                {
                    strNameOrCode = "sname_o";
                    strCode = "scode_o";
                }
                iCode = StoreHousesTable.GetFirstData(GVar.Db, int.Parse(dataGrid1.GetCellValue(e.RowHandle, e.Column.FieldName).ToString()), out strGetName);

                m_dtTable.Rows[(dataGrid1.GetListIndexByRowHandle(e.RowHandle))][strCode] = iCode;
                m_dtTable.Rows[(dataGrid1.GetListIndexByRowHandle(e.RowHandle))][strNameOrCode] = strGetName;
                if (GVar.ConfigDB.AddonWms)
                {
                    int iRackCode = 0;
                    string strRackGetName = string.Empty;
                    string strRackNameOrCode = "rname_i";
                    string strRackCode = "rcode_i";
                    if (e.Column.FieldName == "ocode_o")
                    {
                        strRackNameOrCode = "rname_o";
                        strRackCode = "rcode_o";
                    }
                    iRackCode = WmsRackTable.GetFirstData(GVar.Db, iCode, out strRackGetName);

                    m_dtTable.Rows[(dataGrid1.GetListIndexByRowHandle(e.RowHandle))][strRackCode] = iRackCode;
                    m_dtTable.Rows[(dataGrid1.GetListIndexByRowHandle(e.RowHandle))][strRackNameOrCode] = strRackGetName;

                    int iRackCaseCode = 0;
                    string strRackCaseGetName = string.Empty;
                    string strRackCaseNameOrCode = "rcname_i";
                    string strRackCaseCode = "rccode_i";
                    if (e.Column.FieldName == "ocode_o")
                    {
                        strRackCaseNameOrCode = "rcname_o";
                        strRackCaseCode = "rccode_o";
                    }
                    iRackCaseCode = WmsRackCaseTable.GetFirstData(GVar.Db, iRackCode, out strRackCaseGetName);

                    m_dtTable.Rows[(dataGrid1.GetListIndexByRowHandle(e.RowHandle))][strRackCaseCode] = iRackCaseCode;
                    m_dtTable.Rows[(dataGrid1.GetListIndexByRowHandle(e.RowHandle))][strRackCaseNameOrCode] = strRackCaseGetName;

                }
            }
            // With WMS, a new storehouse cascades to its first rack and that rack's first case,
            // and a new rack cascades to its first case. The _o or _i fields are picked from the
            // edited column's suffix.
            if (GVar.ConfigDB.AddonWms)
            {
                if (e.Column.FieldName == "scode_i" || e.Column.FieldName == "scode_o")
                {
                    int iRackCode = 0;
                    string strRackGetName = string.Empty;
                    string strRackNameOrCode = "rname_i";
                    string strRackCode = "rcode_i";
                    if (e.Column.FieldName == "scode_o")
                    {
                        strRackNameOrCode = "rname_o";
                        strRackCode = "rcode_o";
                    }
                    iRackCode = WmsRackTable.GetFirstData(GVar.Db, int.Parse(dataGrid1.GetCellValue(e.RowHandle, e.Column.FieldName).ToString()), out strRackGetName);

                    m_dtTable.Rows[(dataGrid1.GetListIndexByRowHandle(e.RowHandle))][strRackCode] = iRackCode;
                    m_dtTable.Rows[(dataGrid1.GetListIndexByRowHandle(e.RowHandle))][strRackNameOrCode] = strRackGetName;

                    int iRackCaseCode = 0;
                    string strRackCaseGetName = string.Empty;
                    string strRackCaseNameOrCode = "rcname_i";
                    string strRackCaseCode = "rccode_i";
                    if (e.Column.FieldName == "scode_o")
                    {
                        strRackCaseNameOrCode = "rcname_o";
                        strRackCaseCode = "rccode_o";
                    }
                    iRackCaseCode = WmsRackCaseTable.GetFirstData(GVar.Db, iRackCode, out strRackCaseGetName);

                    m_dtTable.Rows[(dataGrid1.GetListIndexByRowHandle(e.RowHandle))][strRackCaseCode] = iRackCaseCode;
                    m_dtTable.Rows[(dataGrid1.GetListIndexByRowHandle(e.RowHandle))][strRackCaseNameOrCode] = strRackCaseGetName;
                }
                if (e.Column.FieldName == "rcode_i" || e.Column.FieldName == "rcode_o")
                {
                    int iRackCaseCode = 0;
                    string strRackCaseGetName = string.Empty;
                    string strRackCaseNameOrCode = "rcname_i";
                    string strRackCaseCode = "rccode_i";
                    if (e.Column.FieldName == "rcode_o")
                    {
                        strRackCaseNameOrCode = "rcname_o";
                        strRackCaseCode = "rccode_o";
                    }
                    iRackCaseCode = WmsRackCaseTable.GetFirstData(GVar.Db, int.Parse(dataGrid1.GetCellValue(e.RowHandle, e.Column.FieldName).ToString()), out strRackCaseGetName);

                    m_dtTable.Rows[(dataGrid1.GetListIndexByRowHandle(e.RowHandle))][strRackCaseCode] = iRackCaseCode;
                    m_dtTable.Rows[(dataGrid1.GetListIndexByRowHandle(e.RowHandle))][strRackCaseNameOrCode] = strRackCaseGetName;
                }
            }

            // Any quantity edit recomputes the total in qty. A box, bowl or each edit builds qty
            // from the three parts using the pack sizes. A qty edit is used as it is and is split
            // back into parts further down.
            if (e.Column.FieldName == "qty_box" || e.Column.FieldName == "qty_ea" || e.Column.FieldName == "qty"
                || e.Column.FieldName == "qty_bowl")
            {
                if (e.Value.ToString() != string.Empty)
                {
                    double iQty = 0;
                    if (dataGrid1.GetCellValue(e.RowHandle, "qty").ToString() != string.Empty)
                    {
                        double.Parse(dataGrid1.GetCellValue(e.RowHandle, "qty").ToString());
                    }

                    double qty_box = 0.0;
                    double qty_ea = 0.0;
                    double qty_bowl = 0.0;
                    int packqty = 0;
                    int bowlpackqty = 0;
                    // Pack sizes come from the row itself. A pack size of zero or below means the
                    // product has no such unit, and the each quantity alone becomes the total.
                    packqty = GMod.ConvertToInt(m_dtTable.Rows[(dataGrid1.GetListIndexByRowHandle(e.RowHandle))]["packqty"].ToString());
                    bowlpackqty = GMod.ConvertToInt(m_dtTable.Rows[(dataGrid1.GetListIndexByRowHandle(e.RowHandle))]["bowlpackqty"].ToString());
                    if (e.Column.FieldName == "qty_box" || e.Column.FieldName == "qty_ea" || e.Column.FieldName == "qty_bowl")
                    {
                        if (e.Value.ToString() != string.Empty)
                        {
                            if (GVar.IsBowlUse)
                            {
                                if (packqty <= 0 && bowlpackqty <= 0)
                                {
                                    iQty = Double.Parse(dataGrid1.GetCellValue(e.RowHandle, "qty_ea").ToString());
                                }
                                else
                                {
                                    string s_qty_box = dataGrid1.GetCellValue(e.RowHandle, "qty_box").ToString();
                                    string s_qty_ea = dataGrid1.GetCellValue(e.RowHandle, "qty_ea").ToString();
                                    string s_qty_bowl = dataGrid1.GetCellValue(e.RowHandle, "qty_bowl").ToString();
                                    qty_box = s_qty_box == string.Empty ? 0.0 : double.Parse(dataGrid1.GetCellValue(e.RowHandle, "qty_box").ToString());
                                    qty_ea = s_qty_ea == string.Empty ? 0.0 : double.Parse(dataGrid1.GetCellValue(e.RowHandle, "qty_ea").ToString());
                                    qty_bowl = s_qty_bowl == string.Empty ? 0.0 : double.Parse(dataGrid1.GetCellValue(e.RowHandle, "qty_bowl").ToString());
                                    GMod.CalculateBoxToQty(packqty, bowlpackqty, qty_box, qty_bowl, qty_ea, out iQty);
                                }
                            }
                            else
                            {
                                if (packqty <= 0)
                                {
                                    iQty = Double.Parse(dataGrid1.GetCellValue(e.RowHandle, "qty_ea").ToString());
                                }
                                else
                                {
                                    string s_qty_box = dataGrid1.GetCellValue(e.RowHandle, "qty_box").ToString();
                                    string s_qty_ea = dataGrid1.GetCellValue(e.RowHandle, "qty_ea").ToString();
                                    qty_box = s_qty_box == string.Empty ? 0.0 : GMod.ConvertToDouble(dataGrid1.GetCellValue(e.RowHandle, "qty_box").ToString());
                                    qty_ea = s_qty_ea == string.Empty ? 0.0 : GMod.ConvertToDouble(dataGrid1.GetCellValue(e.RowHandle, "qty_ea").ToString());
                                    GMod.CalculateBoxToQty(packqty, qty_box, qty_ea, out iQty);
                                }
                            }

                        }
                        else
                        {
                            iQty = Double.Parse(e.Value.ToString());
                        }
                    }
                    else
                    {
                        iQty = Double.Parse(e.Value.ToString());
                    }

                    // The total is checked against the configured input limit before anything is
                    // written. On failure the message is shown and the row's pending changes are
                    // rejected.
                    m_ListLimitQtyCheckResult.Clear();
                    m_ListLimitQtyCheckResult = GMod.IsCheckQtyInputLimit(iQty);
                    if (Boolean.Parse(m_ListLimitQtyCheckResult[0]) == false)
                    {
                        MsgBox.ShowError(m_ListLimitQtyCheckResult[1]);
                        rowView.Row.RejectChanges();
                        return;
                    }

                    // qty and both amounts are written into m_dtTable at the row's list index,
                    // because the grid row handle and the table index can differ after sorting.
                    m_dtTable.Rows[(dataGrid1.GetListIndexByRowHandle(e.RowHandle))]["qty"] = iQty;
                    m_dtTable.Rows[(dataGrid1.GetListIndexByRowHandle(e.RowHandle))]["stockprice"] = (GMod.ConvertToInt(m_dtTable.Rows[(dataGrid1.GetListIndexByRowHandle(e.RowHandle))]["qty"].ToString())) * (GMod.ConvertToDouble(m_dtTable.Rows[(dataGrid1.GetListIndexByRowHandle(e.RowHandle))]["price"].ToString()));
                    m_dtTable.Rows[(dataGrid1.GetListIndexByRowHandle(e.RowHandle))]["saleamount"] = (GMod.ConvertToInt(m_dtTable.Rows[(dataGrid1.GetListIndexByRowHandle(e.RowHandle))]["qty"].ToString())) * (GMod.ConvertToDouble(m_dtTable.Rows[(dataGrid1.GetListIndexByRowHandle(e.RowHandle))]["saleprice"].ToString()));

                    // Only a direct qty edit refills box, bowl and each, so an edit to one part
                    // does not overwrite the parts the user typed.
                    if (e.Column.FieldName == "qty")
                    {
                        dataGrid1.BeginDataUpdate();
                        if (GVar.IsBowlUse)
                        {
                            GMod.CalculateQtyToBox(iQty, packqty, bowlpackqty, out qty_box, out qty_bowl, out qty_ea);
                            m_dtTable.Rows[(dataGrid1.GetListIndexByRowHandle(e.RowHandle))]["qty_box"] = qty_box;
                            m_dtTable.Rows[(dataGrid1.GetListIndexByRowHandle(e.RowHandle))]["qty_bowl"] = qty_bowl;
                            m_dtTable.Rows[(dataGrid1.GetListIndexByRowHandle(e.RowHandle))]["qty_ea"] = qty_ea;
                        }
                        else
                        {
                            GMod.CalculateQtyToBox(iQty, packqty, out qty_box, out qty_ea);
                            m_dtTable.Rows[(dataGrid1.GetListIndexByRowHandle(e.RowHandle))]["qty_box"] = qty_box;
                            m_dtTable.Rows[(dataGrid1.GetListIndexByRowHandle(e.RowHandle))]["qty_ea"] = qty_ea;
                        }

                        dataGrid1.EndDataUpdate();
                    }

                }
            }
            // curRow and _listIndex are read after the quantity handling, so the save below sees
            // the recomputed qty and amounts.
            DataRow curRow = ((DataRowView)e.Row).Row;
            int _listIndex = dataGrid1.GetListIndexByRowHandle(e.RowHandle);

            // 자동완성을 통한 첫 저장일 경우 (품목을 뺸모든 필드가 선입력되어 있으며 Validating 이벤트에서 이미 출/입고 창고 선택을 유도했으므로 창고에 관한 검사 생략)
            if (curRow["nidx"] == null || curRow["nidx"].ToString() == "0" || curRow["nidx"].ToString() == "")
            {
                // A new row, whose nidx is null, 0 or empty, is saved only once its product is
                // picked. Edits to its other fields wait in the table until then.
                if (e.Column.FieldName != "pname") { return; }

                // 빈줄에서 품목 입력했을 시 추가로 빈줄 생성
                int idx = 0;
                ProgressDialog pb = null;
                // m_findedTable comes from the product find window in GridColumnPname_Validate. A
                // progress dialog appears only when several products were picked.
                if (m_findedTable.Rows.Count > 1)
                {
                    pb = new ProgressDialog();
                    pb.Show(Owner, Properties.Resources.Str04963, m_findedTable.Rows.Count);
                }
                // Each RecSave of a new row inserts it and appends a fresh entry row, so the next
                // picked product goes into that new last row and is saved in turn. Example: three
                // picks save the current row, then fill and save two appended rows, and the loop
                // ends at idx 3.
                do
                {
                    RecSave(m_dtTable.Rows[m_dtTable.Rows.Count - 1]);
                    idx++;

                    if (idx >= m_findedTable.Rows.Count)
                    {
                        break;
                    }
                    // InputProduct reads m_dtTable.Rows at this argument, so the list index is passed.
                    _listIndex = m_dtTable.Rows.Count - 1;
                    InputProduct(_listIndex, m_findedTable.Rows[idx]);
                    if (pb != null)
                    {
                        pb.Increase();
                    }
                } while (true);
                if (pb != null)
                {
                    pb.Close();
                }
                FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, false);

            }
            else
            {
                // 수정시마다 관련 재고 레코드들 삭제 후 재생성
                // 혼란 방지를 위해 메시지박스 생략

                // 저장
                bool _succ = RecSave(curRow);

                // The amounts are refreshed from the row's qty and prices after the save, so the
                // grid shows values that match the edited quantity or price.
                m_dtTable.Rows[(dataGrid1.GetListIndexByRowHandle(e.RowHandle))]["stockprice"] = (GMod.ConvertToInt(m_dtTable.Rows[(dataGrid1.GetListIndexByRowHandle(e.RowHandle))]["qty"].ToString())) * (GMod.ConvertToDouble(m_dtTable.Rows[(dataGrid1.GetListIndexByRowHandle(e.RowHandle))]["price"].ToString()));
                m_dtTable.Rows[(dataGrid1.GetListIndexByRowHandle(e.RowHandle))]["saleamount"] = (GMod.ConvertToInt(m_dtTable.Rows[(dataGrid1.GetListIndexByRowHandle(e.RowHandle))]["qty"].ToString())) * (GMod.ConvertToDouble(m_dtTable.Rows[(dataGrid1.GetListIndexByRowHandle(e.RowHandle))]["saleprice"].ToString()));

                if (_succ)
                {
                    FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, false);
                }
                else
                {
                    FloatMsg.Show(Properties.Resources.MSG_SAVE_FAIL, false);
                }
            }
            // Accepting changes marks every row unchanged. A later RejectChanges in the quantity
            // check then undoes only the edits made after this point.
            m_dtTable.AcceptChanges();
        }
        #endregion

        #region btnProduct_Click() - 상품 카테고리 트리창 호출
        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            // Shows the category tree. A confirmed choice sets the category filter and clears the
            // grid until the next query.
            ProductCategoryPopUpWindow productCategoryPopUpWindow = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            productCategoryPopUpWindow.Owner = this.Owner;
            var result = productCategoryPopUpWindow.ShowDialog();

            if (result == true)
            {
                this.cmbProductCategory.SelectedValue = productCategoryPopUpWindow.Code2_Sub_Result;
                dataGrid1.ItemsSource = null;
            }
        }
        #endregion

        private void GridView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter
            if (e.Key != Key.Return)
            {
                return;
            }
            // Enter matters here only in the product, storehouse and incoming office columns,
            // which are filled through find windows rather than typed values.
            if (new string[] { "pname", "sname_o", "sname_i", "oname_i" }.Contains(dataGrid1.CurrentColumn.FieldName) == false)
            {
                return;
            }
            //품목, 창고
            string _focusValue = string.Empty;
            string _editorValue = string.Empty;
            if (dataGrid1.GetFocusedValue() != null)
            {
                _focusValue = dataGrid1.GetFocusedValue().ToString();
            }
            if (this.dataGrid1.View.ActiveEditor != null && this.dataGrid1.View.ActiveEditor.EditValue != null)
            {
                _editorValue = this.dataGrid1.View.ActiveEditor.EditValue.ToString();
            }
            // When both the cell and the editor are empty, the editor value is set to 1 and then
            // back to empty. This way the editor registers an edit even though nothing was typed.
            if (_focusValue == string.Empty && _editorValue == string.Empty)
            {
                if (this.dataGrid1.View.ActiveEditor != null)
                {
                    this.dataGrid1.View.ActiveEditor.EditValue = 1;
                    this.dataGrid1.View.ActiveEditor.EditValue = string.Empty;
                }
            }

        }


        //품목 상품 검색창 함수
        #region fbProduct_AfterFind(), fbProduct_GotFocus()
        /// <summary>
        /// findbox에서 검색창 호출버튼 클릭시 그리드 초기화
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="succ"></param>
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            // Clears the grid after a product search, so rows from the old filter are not shown
            // under the new product until the next query.
            dataGrid1.ItemsSource = null;
        }

        /// <summary>
        /// findbox 상품 번호, 이름 선택창 진입시 검색창 호출 방식에 따라 parms랑 타입을 다르게 줌
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")) == true)
            {
                // Params are compared by their type names and replaced only when they belong to
                // another find window style. A PC setting changed since Loaded therefore takes
                // effect on the next focus, while matching Params are kept.
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params"
                    || fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
                {
                    fbProduct.Parms = new ProductDalvazoFindWindow.Params("") { IsShowBoxData = false, IsShowSetData = false };
                }
            }
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params"
                    || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    fbProduct.Parms = new ProductFindWindow.Params("") { IsShowBoxData = false, IsShowSetData = false };
                }
            }
            else
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params"
                    || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    fbProduct.Parms = new ProductInformalFindWindow.Params("") { IsShowBoxData = false, IsShowSetData = false };
                }
            }
        }
        #endregion

        #region cmbOffice_in_SelectionChanged()
        /// <summary>
        /// 입고 지점 체인지
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbOffice_in_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selection change with nothing deselected is ignored. A real change refills the
            // incoming storehouse list for the new office.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            FillComboBoxUtil.Fill(cmbStoreHouses_in, StoreHousesTable.GetFillComboBoxData(int.Parse(cmbOffice_in.SelectedValue.ToString()), ""),
                    FillComboBoxUtil.TopItemType.ALL, null);

        }
        #endregion

        #region cmbStoreHouses_in_SelectionChanged()
        private void cmbStoreHouses_in_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
        }
        #endregion

        #region cmbOffice_out_SelectionChanged()
        /// <summary>
        /// 출고 지점 체인지
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbOffice_out_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same rule for the outgoing side: a real office change refills the outgoing
            // storehouse list for that office.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            FillComboBoxUtil.Fill(cmbStoreHouses_out, StoreHousesTable.GetFillComboBoxData(int.Parse(cmbOffice_out.SelectedValue.ToString()), ""),
                    FillComboBoxUtil.TopItemType.ALL, null);
        }
        #endregion

        #region cmbStoreHouses_out_SelectionChanged()
        /// <summary>
        /// 출고 창고 체인지
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbStoreHouses_out_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
        }
        #endregion

        #region cmbProductCategory_SelectionChanged()
        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
        }
        #endregion

        #region btnDel_Click() - 삭제버튼 클릭 이벤트
        /// <summary>
        /// 삭제버튼 클릭 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // Deleting needs the delete right. Without it the click does nothing further.
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL, false, true, true) == false)
            {
                return;
            }

            // 선택된 횟수가 0일 경우
            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_SELECT, GMod.GetApplicationProductName());
                return;
            }

            // Answering No clears the selection so a following key press does not act on the same
            // rows.
            if (MsgBox.ShowYesNo(Properties.Resources.Str04967 + "\n\n" + Properties.Resources.Str13005, Properties.Resources.Str04968) == MessageBoxResult.No)
            {
                dataGrid1.Focus();
                dataGrid1.SelectedItems.Clear();
                return;
            }

            ProgressDialog pb = null;
            if (dataGrid1.SelectedItems.Count > 1)
            {
                pb = new ProgressDialog();
                pb.Show(Owner, Properties.Resources.Str04026, dataGrid1.SelectedItems.Count);
            }
            foreach (DataRowView rowView in dataGrid1.SelectedItems)
            {
                // Rows with an empty dealdate, such as the entry row, are skipped.
                if (rowView.Row["dealdate"].ToString() != string.Empty)
                {
                    // A row on or before the last closing date stops the whole run. Rows deleted
                    // before it stay deleted, and the sheet is not reloaded.
                    if (DateTime.Compare((DateTime)rowView["dealdate"], GVar.ConfigDB.LastClosingDate) <= 0)
                    {
                        MessageBox.Show(Properties.Resources.Str06698 + "\n" + Properties.Resources.Str06699, GMod.GetApplicationProductName());
                        pb?.Close();
                        return;
                    }
                    RecDelete(rowView);
                    pb?.Increase();
                }
            }
            pb?.Close();

            if (dataGrid1.SelectedItems.Count > 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, false);
            }
            // Rows are deleted in the database one by one, and the grid is then reloaded instead
            // of removing them from m_dtTable.
            dataGrid1.SelectedItems.Clear();
            RefreshSheet(true);
            dataGrid1.Focus();
        }
        #endregion

        #region RecSave() - 레코드 저장 메서드
        /// <summary>
        /// 레코드 저장
        /// </summary>
        /// <param name="_CurrentRow"></param>
        /// <returns></returns>
        private bool RecSave(DataRow _CurrentRow)
        {
            //유효성 확인 
            DateTime dealdate = (DateTime)_CurrentRow["dealdate"];
            // RecSave returns false without saving when the date is on or before the closing date,
            // the product is missing, or either storehouse code is 0. Only the date failures show
            // a message, and the other two return silently.
            if (IsDate(dealdate.ToString("yyyy-MM-dd")) == false)
            {
                MessageBox.Show(Properties.Resources.Str04719, GMod.GetApplicationProductName());
                return false;
            }

            if (DateTime.Compare(dealdate, GVar.ConfigDB.LastClosingDate) <= 0)
            {
                MessageBox.Show(Properties.Resources.Str06698 + "\n" + Properties.Resources.Str06699, GMod.GetApplicationProductName());
                return false;
            }

            //품목 미입력
            if (_CurrentRow["pcode"].ToString() == string.Empty)
            {
                return false;
            }

            // int.Parse expects both storehouse codes to be filled. AddEmptyRow copies them from
            // the row above, or the storehouse find window sets them.
            int scode_o = int.Parse(_CurrentRow["scode_o"].ToString());
            int scode_i = int.Parse(_CurrentRow["scode_i"].ToString());

            //출고창고 또 입고창고 미입력
            if (scode_o == 0 || scode_i == 0)
            {
                return false;
            }

            string i_stock_out_nidx = string.Empty;
            if (_CurrentRow["nidx"] == null || _CurrentRow["nidx"].ToString() == string.Empty)
            {
                i_stock_out_nidx = "0";
            }
            else
            {
                i_stock_out_nidx = _CurrentRow["nidx"].ToString();
            }

            // A missing nidx is looked up as nidx = 0. When no such record exists, the row is
            // inserted.
            string strWhere = string.Format("nidx = {0}", i_stock_out_nidx);
            // 레코드 존재하는지 가려서 분기문
            if (GVar.Db.GetRowCount("stock_move_plan", strWhere) > 0)
            {
                // Updates stamp the login user as updater. Inserts keep the creator and updater
                // already set in AddEmptyRow.
                _CurrentRow["data_updater"] = GVar.LoginUser.UserCode;
                m_dbObject.UpdateRow(_CurrentRow);
            }
            else
            {
                m_dbObject.InsertRow(_CurrentRow);
                // After an insert a new entry row is appended. Grid_CellValueChanged relies on
                // this when it saves several picked products one after another.
                AddEmptyRow();
            }
            return true;
        }
        #endregion

        #region RecDelete() - 해당 로우 레코드 삭제 메서드
        /// <summary>
        /// 해당 로우 레코드 삭제 
        /// </summary>
        /// <returns></returns>
        private bool RecDelete(DataRowView _rowView)
        {
            // Rows without nidx, or with nidx 0, were never stored, so there is nothing to delete
            // and false is returned.
            if (_rowView["nidx"] == null || _rowView["nidx"].ToString() == string.Empty)
            {
                return false;
            }

            int nidx = (int)_rowView["nidx"];

            if (nidx == 0)
            {
                dataGrid1.Focus();
                return false;
            }

            if (m_dbObject.DeleteRow(nidx.ToString()))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 해당 로우 복사 메서드
        /// </summary>
        /// <param name="_rowView"></param>
        /// <returns></returns>
        private bool RecCopyMove(DataRowView _rowView)
        {
            // Turns one plan row into a stock move through RecCopyMove_Sub. For a nonzero quantity
            // of a serial-managed product, it then opens the serial output window. It returns true
            // once the row has passed the nidx checks.
            if (_rowView == null || _rowView["nidx"].ToString() == string.Empty)
            {
                return false;
            }

            int nidx = (int)_rowView["nidx"];

            if (nidx == 0)
            {
                dataGrid1.Focus();
                return false;
            }

            if (RecCopyMove_Sub(nidx))
            {
                double _qnt = double.Parse(_rowView["qty"].ToString());
                if (_qnt != 0)
                {
                    int pcode = int.Parse(_rowView["pcode"].ToString());
                    int scode_i = int.Parse(_rowView["scode_i"].ToString());
                    int ocode_i = int.Parse(_rowView["ocode_i"].ToString());
                    int scode_o = int.Parse(_rowView["scode_o"].ToString());
                    int ocode_o = int.Parse(_rowView["ocode_o"].ToString());

                    // 시리얼 관리
                    if (GVar.ConfigDB.AddonSerialManager && Utill.CheckUseSerial(pcode))
                    {
                        // The id is read right after RecCopyMove_Sub inserted the stock move
                        // record. It is passed as slip_midx with slip type StockMoveOut and the
                        // plan's offices, storehouses and quantity.
                        int slip_midx = GVar.Db.GetLastInsertID();
                        var f = new OutputSerialWindow
                        {
                            Owner = this.Owner,
                            pcode = pcode,
                            pname = _rowView["pname"].ToString(),
                            pnorm = _rowView["norm"].ToString(),
                            ocode = ocode_o,
                            scode = scode_o,
                            scode_i = scode_i,
                            ocode_i = ocode_i,
                            slip_midx = slip_midx,
                            slip_seq = 0,
                            slip_type = SlipType.StockMoveOut,
                            qnt = _qnt,
                            type = 0
                        };
                        f.ShowDialog();
                    }
                }
            }
            return true;
        }

        private bool RecCopyMove_Sub(int nidx)
        {
            string strSql = string.Empty;
            // Reads the plan row in the shape of a stock move record. Constant columns are added
            // for the add-ons that are on, and the audit columns get the current time and the
            // login user instead of the plan's own values.
            strSql += "SELECT nidx, dealdate, ocode_o, ocode_i, scode_o, scode_i, pcode, qty_box, qty_bowl, qty_ea, qty, price, remarks";
            if (GVar.ConfigDB.AddonJejoPro)
            {
                strSql += ", 0 AS movetype";
            }
            if (GVar.ConfigDB.AddonWms)
            {
                strSql += ", rcode_o, rcode_i";
                strSql += ", rccode_o, rccode_i";
            }
            if (GVar.ConfigDB.AddonBritetiaCST)
            {
                strSql += ", '' AS dcs_lot_no";
                strSql += ", null AS ref_makemidx";
            }
            if (GVar.ConfigDB.AddonRenlevik)
            {
                strSql += ", '' AS mdeqsuply";
            }
            strSql += ", NOW() AS data_created";
            strSql += ", NOW() AS data_updated";
            strSql += ", " + GVar.LoginUser.UserCode.ToString() + " AS data_creator";
            strSql += ", " + GVar.LoginUser.UserCode.ToString() + " AS data_updater";
            strSql += " FROM stock_move_plan WHERE nidx = " + nidx.ToString();
            DataRow dr = GVar.Db.GetDataRow(strSql);
            // A missing plan row returns false before anything is written.
            if (dr == null || dr["nidx"] == DBNull.Value)
            {
                return false;
            }

            // The plan is marked moved, with the login user as charge, only after the stock move
            // insert succeeds. If the insert fails, the plan stays in the before-move list.
            if (this.m_dbObject_StockMove.InsertRow(dr) == false)
            {
                return false;
            }

            GVar.Db.ExecuteNonQuery("UPDATE stock_move_plan SET ismoved = 1, charge_code = " + GVar.LoginUser.UserCode + " WHERE nidx = " + nidx);
            return true;
        }
        #endregion

        #region chkSelectAll_Click() - 선택 체크박스
        /// <summary>
        /// 전체 체크박스 클릭시 전체 체크박스 선택여부
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkSelectAll_Click(object sender, RoutedEventArgs e)
        {
            // An empty or unloaded table leaves the click without effect.
            if (m_dtTable == null || m_dtTable.Rows.Count <= 0) { return; }

            bool m_allcheck;
            m_allcheck = (bool)(e.OriginalSource as CheckBox).IsChecked;

            // Sets the delete flag on every row except the last one, which in before-move mode is
            // the entry row.
            for (int i = 0; i < m_dtTable.Rows.Count - 1; i++)
            {
                m_dtTable.Rows[i]["delete"] = m_allcheck;
            }
        }
        #endregion

        #region IsDate() - 날짜 유효성 확인 지원 메서드
        /// <summary>
        /// 날짜 문자열의 유효성 체크
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        private bool IsDate(string date)
        {
            DateTime dt;
            // Accepts any text that DateTime.TryParse can read under the current culture.
            if (DateTime.TryParse(date, out dt))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region dataview_CellMerge()
        private void dataview_CellMerge(object sender, CellMergeEventArgs e)
        {
        }
        #endregion

        #region 매출가 보기 체크박스
        private void chkViewSalePrice_Click(object sender, RoutedEventArgs e)
        {
            // Stores the choice under the same key InitControls reads, and shows or hides both
            // sale columns together.
            CheckBox _checkBox = sender as CheckBox;
            if (_checkBox.IsChecked.HasValue)
            {
                // 보기 조회 저장
                m_cfgForm.SetValue("기본_매출가_보기", _checkBox.IsChecked.ToString());
                dataGrid1.Columns["saleprice"].Visible = _checkBox.IsChecked.Value;
                dataGrid1.Columns["saleamount"].Visible = _checkBox.IsChecked.Value;
            }
        }
        #endregion

        #region chkPcodeSort_Click()
        /// <summary>
        /// 체크박스 클릭시 상품코드순 정렬 설정 저장
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkPcodeSort_Click(object sender, RoutedEventArgs e)
        {
            // 상품코드순 정렬 조회 저장
            m_cfgForm.SetValue("재고이동계획_상품코드순정렬", this.chkPcodeSort.IsChecked.ToString());
            // Turning product code order on or off clears storehouse code order and saves both
            // values, so at most one sort choice is stored as true.
            this.chkScodeSort.IsChecked = false;
            m_cfgForm.SetValue("재고이동계획_창고코드순정렬", this.chkScodeSort.IsChecked.ToString());
        }


        #endregion

        #region InputProduct() - 상품 입력 메서드
        /// <summary>
        /// 상품 입력
        /// </summary>
        /// <param name="_listindex"></param>
        /// <param name="_prodFindedRow"></param>
        /// <param name="_isActiveEditor"></param>
        /// <returns></returns>
        private bool InputProduct(int _listindex, DataRow _prodFindedRow, bool _isActiveEditor = false)
        {
            //m_dtTable는 그리드의 모든 데이터를 가짐
            DataRow _dataRow = m_dtTable.Rows[_listindex];
            // _listindex is an index into m_dtTable, not a grid row handle. The last index is the
            // entry row, and every other index is an existing plan.
            bool _isNotLastRow = _listindex != m_dtTable.Rows.Count - 1;

            dataGrid1.BeginDataUpdate();
            _dataRow["pcode"] = _prodFindedRow["code"];
            _dataRow["pcode1"] = _prodFindedRow["code1"];
            _dataRow["norm"] = _prodFindedRow["norm"];
            _dataRow["pcode2"] = _prodFindedRow["code2"];
            _dataRow["pce_bcode1"] = _prodFindedRow["pce_bcode1"];

            double _qty = 1;
            // An existing row keeps its quantity when its product is replaced, while the entry row
            // takes the quantity chosen in the find window. Example: a row with qty 5 switched to
            // another product stays at 5.
            if (_isNotLastRow)
            {
                _qty = (double)_dataRow["qty"];
            }
            else
            {
                _qty = Convert.ToDouble(_prodFindedRow["qty"]);
            }
            int _packQty = (int)_prodFindedRow["packqty"];
            int _bowlPackQty = (int)_prodFindedRow["bowlpackqty"];
            double _qtyBox;
            double _qtyBowl;
            double _qtyEA;
            // The quantity is split into box, bowl and each using the pack sizes from the find
            // result, not from the row.
            GMod.CalculateQtyToBox(_qty, _packQty, _bowlPackQty, out _qtyBox, out _qtyBowl, out _qtyEA);
            _dataRow["qty_box"] = _qtyBox;
            _dataRow["qty_bowl"] = _qtyBowl;
            _dataRow["qty_ea"] = _qtyEA;
            _dataRow["qty"] = _qty;

            _dataRow["saleprice"] = _prodFindedRow["saleprice"];

            // The buy price is read from product_d for the login office.
            _dataRow["price"] = GetBuyPrice(_prodFindedRow["code"].ToString(), _dataRow["scode_o"].ToString());

            // While the pname editor is still open during validation, the name goes into the
            // editor, so it becomes the cell's new value when the editor closes. Otherwise the
            // cell is written directly.
            if (_isActiveEditor == true)
            {
                dataGrid1.View.ActiveEditor.EditValue = _prodFindedRow["name"];
            }
            else
            {
                _dataRow["pname"] = _prodFindedRow["name"];
            }

            _dataRow["packqty"] = _prodFindedRow["packqty"];
            _dataRow["bowlpackqty"] = _prodFindedRow["bowlpackqty"];

            // Amounts are qty times buy price and qty times sale price, as in the query. Example:
            // qty 3 at 100 gives stockprice 300.
            _dataRow["stockprice"] = (GMod.ConvertToInt(_dataRow["qty"].ToString())) * (GMod.ConvertToDouble(_dataRow["price"].ToString()));
            _dataRow["saleamount"] = (GMod.ConvertToInt(_dataRow["qty"].ToString())) * (GMod.ConvertToDouble(_dataRow["saleprice"].ToString()));
            _dataRow["p_remarks"] = _prodFindedRow["remarks"];
            dataGrid1.EndDataUpdate();
            return true;
        }
        #endregion

        #region 구매단가 확인 메서드
        private double GetBuyPrice(string _pcode, string _scode_o)
        {
            // Returns 0 when no product_d row exists for the product and login office. The cast
            // expects the value to come back as a double.
            double _price = 0;

            string strSql = string.Empty;

            strSql = " SELECT buyprice FROM product_d WHERE pcode = " + _pcode + " AND ocode = " + GVar.LoginUser.OfficeCode;

            DataRow dr = GVar.Db.GetDataRow(strSql);
            if (dr != null)
            {
                if (chkSetBuyPrice.IsChecked == true)
                {
                    _price = (double)dr[0];
                }
                else
                {
                    _price = (double)dr[0];
                }
            }

            return _price;
        }
        #endregion

        #region 품목 Validate
        /// <summary>
        /// Runs before a typed product name is accepted. It requires both storehouses, which must
        /// not be identical, an outgoing office equal to the login office, and racks and rack cases
        /// when WMS is on. It then opens the product find window for the row's outgoing office and
        /// storehouse.
        /// </summary>
        private void GridColumnPname_Validate(object sender, GridCellValidationEventArgs e)
        {
            if (dataGrid1.GetFocusedRowCellValue("sname_o").ToString() == string.Empty
                    || dataGrid1.GetFocusedRowCellValue("sname_i").ToString() == string.Empty)
            {
                MessageBox.Show(Properties.Resources.Str04986, GMod.GetApplicationProductName());
                dataGrid1.View.HideEditor();
                return;
            }
            if (GVar.ConfigDB.AddonWms)
            {
                if (dataGrid1.GetFocusedRowCellValue("rname_o").ToString() == string.Empty
                    || dataGrid1.GetFocusedRowCellValue("rname_i").ToString() == string.Empty)
                {
                    MessageBox.Show("[랙]은 공백을 허용하지 않습니다.", GMod.GetApplicationProductName());
                    dataGrid1.View.HideEditor();
                    return;
                }

                if (dataGrid1.GetFocusedRowCellValue("rcname_o").ToString() == string.Empty
                    || dataGrid1.GetFocusedRowCellValue("rcname_i").ToString() == string.Empty)
                {
                    MessageBox.Show("[랙케이스]는 공백을 허용하지 않습니다.", GMod.GetApplicationProductName());
                    dataGrid1.View.HideEditor();
                    return;
                }
            }

            // The same office and storehouse is refused. With WMS, only an identical rack and rack
            // case is refused, so moves between racks of one storehouse are allowed.
            if (dataGrid1.GetFocusedRowCellValue("scode_o").ToString()
                    == dataGrid1.GetFocusedRowCellValue("scode_i").ToString()
                    &&
                dataGrid1.GetFocusedRowCellValue("ocode_o").ToString()
                    == dataGrid1.GetFocusedRowCellValue("ocode_i").ToString()
                    )
            {
                if (GVar.ConfigDB.AddonWms)
                {
                    if (dataGrid1.GetFocusedRowCellValue("rcode_o").ToString()
                        == dataGrid1.GetFocusedRowCellValue("rcode_i").ToString()
                        &&
                        dataGrid1.GetFocusedRowCellValue("rccode_o").ToString()
                        == dataGrid1.GetFocusedRowCellValue("rccode_i").ToString()
                        )
                    {
                        MessageBox.Show("입고 [랙케이스]와 출고 [랙케이스]가 동일하여 처리할 수 없습니다.", GMod.GetApplicationProductName());
                        dataGrid1.View.HideEditor();
                        return;
                    }
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str04984, GMod.GetApplicationProductName());
                    dataGrid1.View.HideEditor();
                    return;
                }
            }

            // Products can only be entered on plans that go out from the login office.
            if (dataGrid1.GetFocusedRowCellValue("ocode_o").ToString() != GVar.LoginUser.OfficeCodeStr)
            {
                MessageBox.Show(Properties.Resources.Str04985, GMod.GetApplicationProductName());
                dataGrid1.View.HideEditor();
                return;
            }

            int _listindex = dataGrid1.GetListIndexByRowHandle(e.RowHandle);
            // Only the entry row, at the last list index, allows picking several products. With
            // set product type 0, sets cannot be picked for an existing row.
            bool _isNotLastRow = _listindex != m_dtTable.Rows.Count - 1;

            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")) == true)
            {
                ProductDalvazoFindWindow.Params _params = new ProductDalvazoFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                _params.IsShowBoxData = false;
                _params.Ocode = (int)dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, dataGrid1.Columns["ocode_o"]);
                _params.Scode = (int)dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, dataGrid1.Columns["scode_o"]);
                if (GVar.ConfigDB.AddonProductSet)
                {
                    _params.IsProdSetNoSelect = _isNotLastRow && GVar.ConfigDB.ProductSetType == 0;
                    _params.IsProdSetMulti = true;
                }
                if (GVar.ConfigPC.GetValue("기본수량0", "False") == "True")
                {
                    _params.IsQtyDefaultZero = true;
                }
                //세트구성품을 방지하기 위해 마지막행을 제외한 나머지 행은 MultiSelect를 풀어준다.

                _params.IsAllowMultiSelect = !_isNotLastRow;

                IFindBox fbox = new ProductTable.DataFind();

                // The picked rows are kept in m_findedTable. After the first row fills the current
                // row, Grid_CellValueChanged saves any further rows as new plans.
                m_findedTable = TableBase.ShowMuitiFindWindow(fbox, _params, Window.GetWindow(this));
            }
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
            {
                ProductFindWindow.Params _params = new ProductFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                _params.IsShowBoxData = false;
                _params.Ocode = (int)dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, dataGrid1.Columns["ocode_o"]);
                _params.Scode = (int)dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, dataGrid1.Columns["scode_o"]);
                if (GVar.ConfigDB.AddonProductSet)
                {
                    _params.IsProdSetNoSelect = _isNotLastRow && GVar.ConfigDB.ProductSetType == 0;
                    _params.IsProdSetMulti = true;
                }
                if (GVar.ConfigPC.GetValue("기본수량0", "False") == "True")
                {
                    _params.IsQtyDefaultZero = true;
                }
                //세트구성품을 방지하기 위해 마지막행을 제외한 나머지 행은 MultiSelect를 풀어준다.
                _params.IsAllowMultiSelect = !_isNotLastRow;

                IFindBox fbox = new ProductTable.DataFind();

                m_findedTable = TableBase.ShowMuitiFindWindow(fbox, _params, Window.GetWindow(this));

            }
            else
            {
                ProductInformalFindWindow.Params _params = new ProductInformalFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                _params.IsShowBoxData = false;
                _params.Ocode = (int)dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, dataGrid1.Columns["ocode_o"]);
                _params.Scode = (int)dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, dataGrid1.Columns["scode_o"]);
                if (GVar.ConfigDB.AddonProductSet)
                {
                    _params.IsProdSetNoSelect = _isNotLastRow && GVar.ConfigDB.ProductSetType == 0;
                    _params.IsProdSetMulti = true;
                }
                if (GVar.ConfigPC.GetValue("기본수량0", "False") == "True")
                {
                    _params.IsQtyDefaultZero = true;
                }
                //세트구성품을 방지하기 위해 마지막행을 제외한 나머지 행은 MultiSelect를 풀어준다.
                _params.IsAllowMultiSelect = !_isNotLastRow;

                IFindBox fbox = new ProductTable.DataFind();

                m_findedTable = TableBase.ShowMuitiFindWindow(fbox, _params, Window.GetWindow(this));
            }
            // The first picked product fills the current row through the active editor. The list
            // index is read again before this call.
            if (m_findedTable != null && m_findedTable.Rows.Count > 0)
            {
                _listindex = dataGrid1.GetListIndexByRowHandle(e.RowHandle);
                InputProduct(_listindex, m_findedTable.Rows[0], true);
            }
            else
            {
                // When nothing was picked the edit is dropped, and after an Enter press focus
                // stays in the same cell.
                dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed)
                {
                    dataGrid1.StayCurrentCell(e);
                }
            }
        }
        #endregion

        #region 출고창고, 입고창고 Validate
        private void GridColumnSname_Validate(object sender, GridCellValidationEventArgs e)
        {
            // The storehouse find is limited to the row's office on the same side. The picked name
            // goes into the editor and its code into scode_o or scode_i.
            StoreHousesFindWindow.Params _params = new StoreHousesFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            _params.Ocode = (int)m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)][e.Column.FieldName == "sname_o" ? "ocode_o" : "ocode_i"];

            var row = TableBase.ShowFindWindow(new StoreHousesTable.DataFind(), _params, Window.GetWindow(this));

            if (row != null)
            {
                dataGrid1.View.ActiveEditor.EditValue = row["name"];

                if (e.Column.FieldName == "sname_o")
                {
                    dataGrid1.SetFocusedRowCellValue("scode_o", row["code"]);
                }
                else
                {
                    dataGrid1.SetFocusedRowCellValue("scode_i", row["code"]);
                }
            }
            else
            {
                dataGrid1.View.HideEditor();
            }
        }
        #endregion

        #region 출고사업장, 입고사업장 Validate
        private void GridColumnOname_Validate(object sender, GridCellValidationEventArgs e)
        {
            // Whichever office column is edited, the picked code is written into ocode_i and the
            // company name into the editor.
            OfficesFindWindow.Params _params = new OfficesFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());

            var row = TableBase.ShowFindWindow(new OfficesTable.DataFind(), _params, Window.GetWindow(this));

            if (row != null)
            {
                dataGrid1.View.ActiveEditor.EditValue = row["comp_name"];
                dataGrid1.SetFocusedRowCellValue("ocode_i", row["code"]);
            }
            else
            {
                dataGrid1.View.HideEditor();
            }
        }
        #endregion

        #region IsMovedCheck()
        /// <summary>
        ///  화면에 로드된 이동데이터가 다른 사람에 의한 이동처리됨에 따른 0으로 만들어지는 문제를 방지하기위한 체크
        /// </summary>
        /// <param name="_nidx"></param>
        /// <returns></returns>
        private bool IsMovedCheck(int _nidx)
        {
            // Returns true only when the plan still exists and is not yet moved, read fresh from
            // the database. It returns false when the plan is missing or already moved.
            StringBuilder strSql = new StringBuilder();

            strSql.AppendFormat("SELECT ismoved FROM stock_move_plan WHERE nidx = {0}", _nidx);
            object obj = GVar.Db.ExecuteScalarObject(strSql.ToString());
            if (obj == null)
            {
                return false;
            }
            return !bool.Parse(obj.ToString());
        }
        #endregion

        #region 그리드는 정렬 후에도 그리드에 들어있는 테이블 순서를 바꾸기 때문에 그리드의 비어있는 행은 항상 마지막 행이어야함
        private void dataGrid1_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            // Keeps the last row of m_dtTable, the entry row, at the bottom in either direction
            // and leaves every other comparison to the grid. Example: ascending with the entry row
            // as the first of the pair gives 1, as the second gives -1, and descending flips both
            // signs.
            int lastIdx = m_dtTable.Rows.Count - 1;
            e.Handled = true;
            if (e.ListSourceRowIndex1 == lastIdx)
            {
                e.Result = e.SortOrder == ColumnSortOrder.Ascending ? 1 : -1;
                return;
            }
            if (e.ListSourceRowIndex2 == lastIdx)
            {
                e.Result = e.SortOrder == ColumnSortOrder.Ascending ? -1 : 1;
                return;
            }
            e.Handled = false;
        }
        #endregion

        #region btnMove_Click() - 재고이동처리
        /// <summary>
        /// Moves the selected plan rows. Each row with a date and a product is checked and copied
        /// through RecCopyMove, and the sheet is reloaded at the end.
        /// </summary>
        private void btnMove_Click(object sender, RoutedEventArgs e)
        {
            // 선택된 횟수가 0일 경우
            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT, GMod.GetApplicationProductName());
                return;
            }

            if (MsgBox.ShowYesNo(Properties.Resources.Str04987, Properties.Resources.Str04988) == MessageBoxResult.No)
            {
                dataGrid1.Focus();
                dataGrid1.SelectedItems.Clear();
                return;
            }

            int _notMovedCount = 0;

            foreach (DataRowView rowView in dataGrid1.SelectedItems)
            {
                if (rowView.Row["dealdate"].ToString() != string.Empty)
                {
                    // A row on or before the closing date, or one that is no longer unmoved, stops
                    // the whole run without a reload. Rows already moved in this run stay moved.
                    if (DateTime.Compare((DateTime)rowView["dealdate"], GVar.ConfigDB.LastClosingDate) <= 0)
                    {
                        MessageBox.Show(Properties.Resources.Str06698 + "\n" + Properties.Resources.Str06699, GMod.GetApplicationProductName());
                        return;
                    }
                    if (rowView.Row["pcode"].ToString() != string.Empty)
                    {
                        // IsMovedCheck reads the database, so a plan moved from another screen
                        // after this one loaded is caught before it is copied a second time.
                        if (IsMovedCheck((int)rowView.Row["nidx"]) == false)
                        {
                            MsgBox.ShowExclamation(Properties.Resources.Str11008);
                            return;
                        }

                        // 재고부족시 이동 환경변수가 '예'인 경우 이동처리 하지 않음
                        if (GVar.ConfigDB.OptStockCurrentOutDontMove)
                        {
                            // With the stock shortage option on, rows whose outgoing storehouse
                            // cannot cover qty are skipped and counted instead of stopping the
                            // run.
                            DataRow drStockMove = rowView.Row;

                            int ocode_o = GMod.ConvertToInt(drStockMove["ocode_o"]);
                            int scode_o = GMod.ConvertToInt(drStockMove["scode_o"]);
                            int pcode = GMod.ConvertToInt(drStockMove["pcode"]);
                            double qty = GMod.ConvertToDouble(drStockMove["qty"]);

                            if (StockMoveTable.IsCanStockMove(ocode_o, scode_o, pcode, qty, false) == false)
                            {
                                _notMovedCount += 1;
                                continue;
                            }
                        }

                        RecCopyMove(rowView);
                    }
                }

            }

            RefreshSheet();
            dataGrid1.SelectedItems.Clear();

            // The skipped count only triggers one summary notice, shown after the reload.
            if (GVar.ConfigDB.OptStockCurrentOutDontMove && _notMovedCount > 0)
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str14115);
            }
        }
        #endregion

        #region RadioButton_Click()
        /// <summary>
        /// 이동 전, 이동 후 라디오버튼
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            // The mode is chosen by comparing the button text with two resource strings. Any other
            // text keeps the current mode but still reloads the sheet.
            RadioButton _radioButtonTemp = sender as RadioButton;
            if (_radioButtonTemp != null)
            {
                //이동 전, 이동 후 순서로 int값 부여
                if (_radioButtonTemp.Content.ToString() == Properties.Resources.Str01390)
                {
                    m_checkedRadioIndex = 0;
                }
                else if (_radioButtonTemp.Content.ToString() == Properties.Resources.Str01391)
                {
                    m_checkedRadioIndex = 1;
                }

                RefreshSheet();
            }

            // The scan panel and inspection column are offered only with the add-on in the
            // before-move view, because a completed inspection moves the row.
            if (GVar.ConfigDB.AddonChltmdans && m_checkedRadioIndex == 0)
            {
                this.dpBCodeInsp.Visibility = Visibility.Visible;
                this.txtBarcodeInspect.Focus();
                this.dataGrid1.Columns["inspect_qty"].Visible = true;
                this.dataGrid1.Columns["inspect_qty"].ShowInColumnChooser = true;
            }
            else
            {
                this.dpBCodeInsp.Visibility = Visibility.Collapsed;
                this.dataGrid1.Columns["inspect_qty"].Visible = false;
                this.dataGrid1.Columns["inspect_qty"].ShowInColumnChooser = false;
            }
        }
        #endregion

        /// <summary>
        /// 셀 안에 버튼 클릭 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonEditSettings_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // The cell button's work is queued with BeginInvoke, so it runs after the click event
            // has finished.
            this.Dispatcher.BeginInvoke(new Action(CellButtonClick));
        }


        private void CellButtonClick()
        {
            // Sets the editor to 1 first when it is empty, so clearing it always counts as a
            // change. Closing and reopening the editor then commits that change and leaves the
            // cell in edit mode.
            if (dataGrid1.View.ActiveEditor == null)
            {
                return;
            }
            if (Convert.ToString(dataGrid1.View.ActiveEditor.EditValue) == string.Empty)
            {
                dataGrid1.View.ActiveEditor.EditValue = 1;
            }
            dataGrid1.View.ActiveEditor.EditValue = string.Empty;
            dataGrid1.View.CloseEditor();
            dataGrid1.View.ShowEditor();
        }

        #region 키보드 이벤트 좌표 꼬이지 않게 그리드 포커스 다시주기
        private void MdiChildCommon_MdiTabActivated(object sender, DockItemActivatedEventArgs ea)
        {
            BugFixGridFocus(dataGrid1, cmbOffice_out);
        }
        #endregion

        private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            // Steers Enter navigation through a row. It skips the code and norm columns, and skips
            // box or bowl when the product has no such pack size. It is ignored during setup, when
            // either column is null, and when Enter is not involved.
            if (IsInitialized == false)
            {
                return;
            }
            if (e.NewColumn == null || e.OldColumn == null)
            {
                return;
            }
            if (Keyboard.IsKeyDown(Key.Return) == false && dataGrid1.IsEnterKeyPressed == false)
            {
                return;
            }

            if (e.NewColumn.Name == "col_pcode1" || e.NewColumn.Name == "col_norm")
            {
                dataview.MoveNextCell();
            }
            else if (e.NewColumn.Name == "col_box_qty")
            {
                DataRowView row = (DataRowView)dataGrid1.GetFocusedRow();
                if (row["packqty"] == DBNull.Value || (int)row["packqty"] == 0)
                {
                    dataview.MoveNextCell();
                }
                else
                {
                    dataview.Focus();
                }
            }
            else if (e.NewColumn.Name == "col_bowl_qty")
            {
                DataRowView row = (DataRowView)dataGrid1.GetFocusedRow();
                if (row["bowlpackqty"] == DBNull.Value || (int)row["bowlpackqty"] == 0)
                {
                    dataview.MoveNextCell();
                }
                else
                {
                    dataview.Focus();
                }
            }
            else
            {
                dataGrid1.View.Focus();
            }

            // Leaving qty with Enter ends the row, and focus moves to pname on the next row. Focus
            // passes through fbProduct and back, so the grid view receives focus again.
            if (e.OldColumn.Name == "col_qty")
            {
                dataGrid1.View.FocusedRowHandle = dataGrid1.View.FocusedRowHandle + 1;
                dataGrid1.CurrentColumn = dataGrid1.Columns["pname"];
                fbProduct.Focus();
                dataGrid1.View.Focus();
            }
        }

        private void dataview_GotFocus(object sender, RoutedEventArgs e)
        {
            // Opens an editor as soon as the view gets focus while rows exist, so typing goes
            // straight into the cell.
            if (m_dtTable != null && m_dtTable.Rows.Count >= 1 && dataview.ActiveEditor == null)
            {
                dataview.ShowEditor();
            }
        }

        private void dataview_ShownEditor(object sender, EditorEventArgs e)
        {
            // Select-all is queued on the dispatcher so it runs after the editor is shown and
            // filled. Typing then replaces the old value instead of appending to it.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                e.Editor.SelectAll();
            }));
        }

        private void dataview_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            // Box and bowl cells cannot be edited for products without that pack size. This
            // matches the skips in dataGrid1_CurrentColumnChanged.
            DataRowView row = (DataRowView)e.Row;
            if (e.Column == col_box_qty)
            {
                if (row["packqty"] == DBNull.Value || (int)row["packqty"] == 0)
                {
                    e.Cancel = true;
                }
            }
            else if (e.Column == col_bowl_qty)
            {
                if (row["bowlpackqty"] == DBNull.Value || (int)row["bowlpackqty"] == 0)
                {
                    e.Cancel = true;
                }
            }
        }

        #region 출고 입고랙 Validate
        private void GridColumn_Rname_Validate(object sender, GridCellValidationEventArgs e)
        {
            // Rack fields exist only with the WMS add-on, so the handler does nothing otherwise.
            if (GVar.ConfigDB.AddonWms == false)
            {
                return;
            }

            string _storeHouseCode = string.Empty;
            // The rack find is limited to the row's storehouse on the same side.
            _storeHouseCode = m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)][e.Column.FieldName == "rname_o" ? "scode_o" : "scode_i"].ToString();
            WmsRackFindWindow.Params _params = new WmsRackFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            _params.Scode = int.Parse(_storeHouseCode);
            var row = TableBase.ShowFindWindow(new WmsRackTable.DataFind(), _params, Window.GetWindow(this));

            if (row != null)
            {
                dataGrid1.View.ActiveEditor.EditValue = row["name"];
                if (e.Column.FieldName == "rname_o")
                {
                    dataGrid1.SetFocusedRowCellValue("rcode_o", row["code"]);
                    // A new rack resets that side's rack case to "(미지정)" with code 0, so a case
                    // from the old rack is not kept.
                    dataGrid1.SetFocusedRowCellValue("rcname_o", "(미지정)");
                    dataGrid1.SetFocusedRowCellValue("rccode_o", 0);
                }
                else
                {
                    dataGrid1.SetFocusedRowCellValue("rcode_i", row["code"]);
                    dataGrid1.SetFocusedRowCellValue("rcname_i", "(미지정)");
                    dataGrid1.SetFocusedRowCellValue("rccode_i", 0);
                }
            }
            else
            {
                dataGrid1.View.HideEditor();
            }
        }
        #endregion

        #region 출고 입고랙케이스 Validate
        private void GridColumn_RCname_Validate(object sender, GridCellValidationEventArgs e)
        {
            if (GVar.ConfigDB.AddonWms == false)
            {
                return;
            }
            string _rackCode = string.Empty;
            // The rack case find is limited to the row's rack on the same side, and only the
            // matching rccode is written.
            _rackCode = m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)][e.Column.FieldName == "rcname_o" ? "rcode_o" : "rcode_i"].ToString();
            WmsRackCaseFindWindow.Params _params = new WmsRackCaseFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            _params.Rcode = int.Parse(_rackCode);
            var row = TableBase.ShowFindWindow(new WmsRackCaseTable.DataFind(), _params, Window.GetWindow(this));

            if (row != null)
            {
                dataGrid1.View.ActiveEditor.EditValue = row["name"];
                if (e.Column.FieldName == "rcname_o")
                {
                    dataGrid1.SetFocusedRowCellValue("rccode_o", row["code"]);
                }
                else
                {
                    dataGrid1.SetFocusedRowCellValue("rccode_i", row["code"]);
                }
            }
            else
            {
                dataGrid1.View.HideEditor();
            }
        }
        #endregion

        /// <summary>
        /// chkScodeSort_Click() - 체크박스 클릭시 창고순 정렬 저장
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkScodeSort_Click(object sender, RoutedEventArgs e)
        {
            // 창고순 정렬 조회 저장
            m_cfgForm.SetValue("재고이동계획_창고코드순정렬", this.chkScodeSort.IsChecked.ToString());
            // Turning storehouse order on or off clears product code order and saves both values.
            this.chkPcodeSort.IsChecked = false;
            m_cfgForm.SetValue("재고이동계획_상품코드순정렬", this.chkPcodeSort.IsChecked.ToString());
        }

        #region SelectPrint() - 선택 체크된 행만 출력 구현
        private void SelectPrint()
        {
            // Removes every row whose index is not among the selected row handles, leaving only
            // the selected rows for printing. The copy gives the original count while m_dtTable
            // shrinks.
            m_dtTable_Temp = m_dtTable.Copy();
            int[] rowHandles = this.dataGrid1.GetSelectedRowHandles();
            int count = 0;
            for (int i = 0; i < m_dtTable_Temp.Rows.Count; i++)
            {
                if (rowHandles.Contains(i) == false)
                {
                    // Each removal shifts the later rows up, so the index is reduced by the number
                    // already removed. Example: 5 rows with 1 and 3 selected removes index 0, then
                    // 1 (the old 2), then 2 (the old 4).
                    m_dtTable.Rows.RemoveAt(i - (count));
                    count += 1;
                }
            }
        }
        #endregion

        private void txtBarcodeInspect_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter finishes a scan. The text is trimmed and the box cleared before any
            // check, so a rejected scan does not stay in the box.
            if (e.Key != Key.Return) return;

            string barcode = this.txtBarcodeInspect.Text.Trim();
            this.txtBarcodeInspect.Clear();
            if (string.IsNullOrEmpty(barcode)) return;

            // Inspection needs all four office and storehouse filters chosen, and the before-move
            // view.
            if (cmbOffice_out.SelectedIndex <= 0 || cmbStoreHouses_out.SelectedIndex <= 0 || cmbOffice_in.SelectedIndex <= 0 || cmbStoreHouses_in.SelectedIndex <= 0)
            {
                MessageBox.Show("출/입 사업장과 창고를 모두 선택해주세요.", GMod.GetApplicationProductName());
                return;
            }

            if (m_checkedRadioIndex != 0)
            {
                MessageBox.Show("검수는 '이동 전' 탭에서만 가능합니다.", GMod.GetApplicationProductName());
                return;
            }
            ProcessBarcodeInspect(barcode);
        }

        private void ProcessBarcodeInspect(string barcode)
        {
            // Counts one scanned unit against the first plan row that has a product, a matching
            // pce_bcode1 and inspect_qty still below qty, and speaks the result. A row that
            // reaches its qty is moved and removed from m_dtTable.
            if (m_dtTable == null) return;

            DataRow targetRow = null;
            bool isIncreaseComboKeyIn = false;
            int comboKeyInCount = 1;

            foreach (DataRow row in m_dtTable.Rows)
            {
                if (row["pcode"] != DBNull.Value && !string.IsNullOrEmpty(row["pcode"].ToString()))
                {
                    double originalQty = GMod.ConvertToDouble(row["qty"]);
                    // Fully inspected rows are skipped, so scans go on to the next row with the
                    // same barcode. Example: two rows of qty 2 each take scans 1 and 2, then scans
                    // 3 and 4.
                    if (GMod.ConvertToDouble(row["inspect_qty"]) >= originalQty) //검수수량 이상이면 건너뜀
                    {
                        continue;
                    }
                    if (row["pce_bcode1"].ToString() == barcode) //바코드 체크
                    {
                        targetRow = row;
                        isIncreaseComboKeyIn = false;
                        break;
                    }
                }
            }

            if (targetRow == null)
            {
                PlayInspectSound("불일치");
                return;
            }

            // A row missing any office or storehouse name is not counted.
            if (string.IsNullOrEmpty(targetRow["oname_o"].ToString()) || string.IsNullOrEmpty(targetRow["sname_o"].ToString()) || string.IsNullOrEmpty(targetRow["oname_i"].ToString()) || string.IsNullOrEmpty(targetRow["sname_i"].ToString()))
            {
                PlayInspectSound("입출창고를 선택해주세요.");
                return;
            }

            double qty = GMod.ConvertToDouble(targetRow["qty"]);
            double inspectQty = GMod.ConvertToDouble(targetRow["inspect_qty"]);
            double increase = isIncreaseComboKeyIn ? comboKeyInCount : 1;

            // A scan that would go past qty is refused, so inspect_qty never exceeds qty here.
            // Example: qty 3 with 2 inspected reaches 3 and completes the row.
            if (inspectQty + increase > qty)
            {
                PlayInspectSound("초과");
                return;
            }
            inspectQty += increase;

            targetRow["inspect_qty"] = inspectQty;
            // The count stays only in m_dtTable. Accepting changes keeps it from showing as a
            // pending edit before the grid is refreshed.
            m_dtTable.AcceptChanges();
            dataGrid1.RefreshData();

            if (inspectQty == qty)
            {
                PlayInspectSound("완료");

                DataRowView completedRowView = m_dtTable.DefaultView
                    .Cast<DataRowView>()
                    .FirstOrDefault(rv => rv.Row == targetRow);

                // The same closing date and stock checks as btnMove_Click apply. If either fails,
                // the row stays fully inspected in the grid and later scans pass over it.
                if (completedRowView != null)
                {
                    // 마감일 확인
                    if (DateTime.Compare((DateTime)targetRow["dealdate"], GVar.ConfigDB.LastClosingDate) <= 0)
                    {
                        MessageBox.Show(Properties.Resources.Str06698 + "\n" + Properties.Resources.Str06699, GMod.GetApplicationProductName());
                        return;
                    }

                    // 재고부족시 이동 환경변수 확인
                    if (GVar.ConfigDB.OptStockCurrentOutDontMove)
                    {
                        int ocode_o = GMod.ConvertToInt(targetRow["ocode_o"]);
                        int scode_o = GMod.ConvertToInt(targetRow["scode_o"]);
                        int pcode = GMod.ConvertToInt(targetRow["pcode"]);
                        double qtyCheck = GMod.ConvertToDouble(targetRow["qty"]);

                        if (StockMoveTable.IsCanStockMove(ocode_o, scode_o, pcode, qtyCheck, false) == false)
                        {
                            MessageBox.Show("재고 부족으로 이동처리가 불가합니다.", GMod.GetApplicationProductName());
                            return;
                        }
                    }

                    RecCopyMove(completedRowView);

                    dataGrid1.BeginDataUpdate();
                    // After the move the row is only removed locally, so the grid drops it without
                    // a reload and other rows keep their inspection counts.
                    targetRow.Delete();
                    m_dtTable.AcceptChanges();
                    dataGrid1.EndDataUpdate();
                }
            }
            else
            {
                PlayInspectSound("하나 더");
            }
        }

        #region Inspect Sound
        private void PlayInspectSound(string message)
        {
            try
            {
                // The synthesizer is created on first use. Cancelling first means only the latest
                // result is spoken, and any speech error is swallowed so a scan is never
                // interrupted by it.
                if (m_speechSynth == null)
                {
                    m_speechSynth = new Speech.SpeechSynthesizer();
                    m_speechSynth.Rate = 0;
                    m_speechSynth.Volume = 100;
                }
                m_speechSynth.SpeakAsyncCancelAll(); //기존에 재생하던 음성 재생 정지
                m_speechSynth.SpeakAsync(message); //새로운 음성 비동기처리 및 1회 재생
            }
            catch
            {
            }
        }
        #endregion

        public void RefreshSheetAndSetSearch(DateTime destDate, int _iOcode, int _iScodeOut, int _iScodeIn)
        {
            // Sets both ends of the date range to destDate, so the next query covers that single
            // day.
            dtpDate.SelectedDate1 = destDate;
            dtpDate.SelectedDate2 = destDate;
        }
        #endregion
    }
}

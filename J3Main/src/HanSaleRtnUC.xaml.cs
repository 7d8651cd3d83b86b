/*
 * Lists, adds, edits and deletes han_sale_rtn rows for the one customer code linked to the
 * logged-in office, over a month or a single day, optionally filtered by rtn_state checkboxes.
 * Window_Loaded resolves that code through ocustlink and loads its customers row; ContentRendered
 * then checks authority and the office, styles the grid and calls RefreshData. RefreshData
 * rebuilds the SQL from the date controls and checkboxes, binds a fresh m_dtTable and ends it with
 * a blank entry row from AddNewRow. Editing pname, qty or price recalculates the amount cells, and
 * TrySaveRow inserts or updates the row through m_dbRtn. Only rows in rtn_state 0 can be edited or
 * deleted, and m_isFirstLoad keeps startup events from querying early.
 */
using DevExpress.Xpf.Docking.Base;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class HanSaleRtnUC : MdiChildCommon
    {
        /// <summary>
        /// Stays true until the first ContentRendered finishes, so dtpDate_EditValueChanged and
        /// chkState_Click ignore events raised while controls are first set up.
        /// </summary>
        private bool m_isFirstLoad = true;
        /// <summary>
        /// Set only after InitCcode succeeds; ContentRendered closes the panel when it is still
        /// false.
        /// </summary>
        private bool m_isCcodeReady = false;

        /// <summary>
        /// Customer code read from ocustlink for the login office; every query filter, new row and
        /// insert uses it as ccode.
        /// </summary>
        private int m_iCcode;
        /// <summary>
        /// customers row (code, vattype) for m_iCcode, or null when the lookup found nothing, in
        /// which case the amount calculations fall back to a flat 10% VAT.
        /// </summary>
        private DataRow m_dtRowCust;

        /// <summary>
        /// Grid source, replaced on every RefreshData; it also holds the unsaved blank row that
        /// AddNewRow appends.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// Creates, inserts, updates and deletes the rows of m_dtTable in the database.
        /// </summary>
        private DbObject.HanSaleRtnTable m_dbRtn;

        /// <summary>
        /// Per-user form settings; the date-kind index is saved here on close and restored on load.
        /// </summary>
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid1;


        public HanSaleRtnUC()
        {
            this.InitializeComponent();

            this.m_dbRtn = new DbObject.HanSaleRtnTable(GVar.Db);

            this.m_cfgForm = GMod.GetUserConfig("HanSaleRtnUC", 1);
            // The grid settings key is the form settings ID plus "_1", so this must follow the
            // m_cfgForm assignment.
            this.m_cfgGrid1 = GMod.GetUserGridConfig(this.m_cfgForm.GetID() + "_1");
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // With no linked customer the method returns before m_isCcodeReady is set, so
            // ContentRendered closes the panel after InitCcode's message.
            if (this.InitCcode() == false)
            {
                return;
            }
            this.m_isCcodeReady = true;

            // Both the month button and the date picker start at today, so either date kind shows
            // a current value.
            this.btnDate.Content = DateTime.Today.ToString("yyyy-MM");
            this.dtpDate.DateTime = DateTime.Today;

            int iVal = 0;
            // A non-numeric saved value leaves iVal at 0 through TryParse, and a negative one is
            // clamped to 0 below.
            int.TryParse(this.m_cfgForm.GetValue("cmbDateKind.SelectedIndex", "0"), out iVal);
            if (iVal < 0)
            {
                iVal = 0;
            }
            // This raises cmbDateKind_SelectionChanged, which toggles the date panels; when
            // nothing was selected before, RemovedItems is empty and no query runs yet.
            this.cmbDateKind.SelectedIndex = iVal;
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // View authority is checked before anything else; failing it closes the panel without
            // loading data.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, false))
            {
                this.Close();
                return;
            }

            // Office code 1 is refused with a message and the panel closes.
            if (GVar.LoginUser.OfficeCode == 1)
            {
                MessageBox.Show("해당 메뉴는 가맹점 전용 메뉴입니다.", "확인");
                this.Close();
                return;
            }

            // An InitCcode failure has already shown its message in Window_Loaded; here the panel
            // only closes.
            if (!this.m_isCcodeReady)
            {
                this.Close();
                return;
            }

            // Grid formats are set before the first load, and m_isFirstLoad is cleared only
            // afterwards so handlers fired by the load do not query again.
            this.InitSpread1();

            this.RefreshData();

            this.m_isFirstLoad = false;
        }

        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            // Only a real selection is saved; -1 is never written to the settings.
            if (this.cmbDateKind.SelectedIndex >= 0)
            {
                this.m_cfgForm.SetValue("cmbDateKind.SelectedIndex", this.cmbDateKind.SelectedIndex.ToString());
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // F4 deletes and F5 refreshes through the buttons' click handlers, only without
                // modifier keys, and the key is marked handled so the grid does not also act on
                // it.
                case Key.F4:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnDel);
                        e.Handled = true;
                    }
                    break;

                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnRefresh);
                        e.Handled = true;
                    }
                    break;
            }
        }

        #region === Custom Method ===

        private bool InitCcode()
        {
            // If several ocustlink rows match the office, only the first row's ccode is used.
            string strSql = "SELECT a.ccode FROM ocustlink AS a";
            strSql = strSql + " WHERE a.ocode_to = " + GVar.LoginUser.OfficeCode.ToString();
            DataTable dt = GVar.Db.GetDataTable(strSql, true, false);
            if (dt == null || dt.Rows.Count == 0)
            {
                MessageBox.Show("가맹점 거래처정보를 가져오지 못하였습니다.", "확인");
                return false;
            }
            this.m_iCcode = GMod.ConvertToInt(dt.Rows[0]["ccode"]);

            // Loads the customer's vattype, which CalcAmounts and CalcAmountsForRow need.
            this.RefreshCust();

            return true;
        }

        private void RefreshCust()
        {
            // Cleared first so a failed lookup leaves null instead of a previous customer's row.
            this.m_dtRowCust = null;
            string strSql = "SELECT a.code, a.vattype FROM customers AS a WHERE a.code = " + this.m_iCcode.ToString();
            DataTable dt = GVar.Db.GetDataTable(strSql, true, false);
            if (dt != null && dt.Rows.Count > 0)
            {
                this.m_dtRowCust = dt.Rows[0];
            }
        }

        private void RefreshData()
        {
            // In month mode the range runs from the first to the last day of the month; in day
            // mode both ends are the picker's text, so BETWEEN covers that one day.
            string strDateText1 = this.GetDateText1();
            string strDateText2 = this.GetDateText2();

            string strSql = " SELECT a.midx, a.ccode, a.requestdate, a.pcode, a.pname, a.pnorm,";
            strSql += " a.qty, a.price, a.sup_amt, a.vat, a.tot_amt, a.tax_type, a.remarks,";
            strSql += " a.rtn_state, a.complete_qty, a.complete_price, a.completedate, a.rtn_reason,";
            strSql += " a.rtn_midx_buy,";
            strSql += " a.input_type, a.data_created, a.data_creator, a.data_updated, a.data_updater";
            strSql += " FROM han_sale_rtn AS a";
            strSql = strSql + " WHERE a.ccode = " + this.m_iCcode.ToString();
            strSql = strSql + " AND a.requestdate BETWEEN '" + strDateText1 + "' AND '" + strDateText2 + "'";

            // An empty filter (none or all four states checked) adds no rtn_state condition.
            string rtnStateFilter = this.GetRtnStateFilter();
            if (!string.IsNullOrEmpty(rtnStateFilter))
            {
                strSql = strSql + " AND a.rtn_state IN (" + rtnStateFilter + ")";
            }

            // Sorted so the latest requests come last; MoveLastRow then focuses the end of the
            // list, where entry continues.
            strSql += " ORDER BY a.requestdate, a.midx";

            this.m_dtTable = GVar.Db.GetDataTable(strSql, true, false);
            // A failed query yields an empty table with no columns, which makes AddNewRow return
            // without adding a blank row.
            if (this.m_dtTable == null)
            {
                this.m_dtTable = new DataTable();
            }
            this.dataGrid1.ItemsSource = this.m_dtTable;

            this.AddNewRow();
            this.dataView1.MoveLastRow();
        }

        private DateTime GetDate1()
        {
            // Month mode turns the button text "yyyy-MM" plus "-01" into the first day of that
            // month; day mode returns the picker value.
            if (this.cmbDateKind.SelectedIndex == 0)
            {
                // [0]:월별
                return DateTime.Parse(this.btnDate.Content.ToString() + "-01");
            }
            else
            {
                return this.dtpDate.DateTime;
            }
        }

        private string GetDateText1()
        {
            if (this.cmbDateKind.SelectedIndex == 0)
            {
                // [0]:월별
                return DateTime.Parse(this.btnDate.Content.ToString() + "-01").ToString("yyyy-MM-dd");
            }
            else
            {
                // Same text as GetDateText2 in day mode, so the query range is a single day.
                return this.dtpDate.DateText;
            }
        }

        private string GetDateText2()
        {
            if (this.cmbDateKind.SelectedIndex == 0)
            {
                // [0]:월별
                return DateTimeUtil.LastDayOfMonth(DateTime.Parse(this.btnDate.Content.ToString() + "-01")).ToString("yyyy-MM-dd");
            }
            else
            {
                return this.dtpDate.DateText;
            }
        }

        private void cmbDateKind_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Only the panel for the selected date kind is shown; the other collapses.
            if (this.cmbDateKind.SelectedIndex == 0)
            {
                this.pnlDateKind0.Visibility = Visibility.Visible;
                this.pnlDateKind1.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.pnlDateKind1.Visibility = Visibility.Visible;
                this.pnlDateKind0.Visibility = Visibility.Collapsed;
            }

            // 최초실행시 실행시키지 않도록 한다.
            if (e.RemovedItems.Count == 0)
            {
                // RemovedItems is empty on the very first selection, the one set from
                // Window_Loaded, so no query runs before ContentRendered has checked authority and
                // styled the grid.
                return;
            }

            this.RefreshData();
        }

        private void btnDate_Click(object sender, RoutedEventArgs e)
        {
            DateTime dt1 = this.GetDate1();

            // The picker starts at the current date; null means it was cancelled.
            DateTime? dt2 = InputBox.ShowDate(this.Owner, Properties.Resources.Str04219, dt1, Properties.Resources.Str00448);
            if (dt2 == null)
            {
                return;
            }

            // 값이 바뀌었는지 확인
            if (dt1.Year == ((DateTime)dt2).Year && dt1.Month == ((DateTime)dt2).Month)
            {
                // Only year and month are compared, so picking another day in the same month
                // changes nothing, not even dtpDate.
                return;
            }

            this.btnDate.Content = ((DateTime)dt2).ToString("yyyy-MM");
            this.dtpDate.DateTime = (DateTime)dt2;

            this.RefreshData();
        }

        private void btnMonthMove_Click(object sender, RoutedEventArgs e)
        {
            // The previous-month button gives -1; any other sender moves forward one month.
            int iAddNum = (sender == this.btnMonthPrev ? -1 : 1);
            // In month mode GetDate1 reads the button text, so this shifts that month; the second
            // GetDate1 call then reads the new text and puts the picker on the first day of the
            // new month.
            this.btnDate.Content = this.GetDate1().AddMonths(iAddNum).ToString("yyyy-MM");
            this.dtpDate.DateTime = this.GetDate1();

            this.RefreshData();
        }

        private void dtpDate_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            // Picker changes query only in day mode; in month mode the picker is just kept in step
            // with the button.
            if (this.cmbDateKind.SelectedIndex != 1)
            {
                return;
            }

            // 최초 실행시는 무시한다.
            if (this.m_isFirstLoad == true)
            {
                // Ignored before the first render, when Window_Loaded sets the picker to today.
                return;
            }

            // 값이 바뀌었는지 확인하지 않는건, 동일 값인 경우 실행되지 않기 때문임.
            this.RefreshData();
        }

        /// <summary>
        /// 체크된 심사상태 코드 문자열 반환 (SQL IN 조건용)
        /// 반환값: "0,1", "1,2" 등 / 전체선택 또는 아무것도 없으면 빈 문자열 → 필터 없음
        /// </summary>
        private string GetRtnStateFilter()
        {
            // Codes are added in ascending order; for example, checking states 0 and 2 gives
            // "0,2", which RefreshData turns into "AND a.rtn_state IN (0,2)".
            var lstState = new List<string>();
            if (this.chkState0.IsChecked == true) lstState.Add("0");
            if (this.chkState1.IsChecked == true) lstState.Add("1");
            if (this.chkState2.IsChecked == true) lstState.Add("2");
            if (this.chkState3.IsChecked == true) lstState.Add("3");

            if (lstState.Count == 0 || lstState.Count == 4)
            {
                return string.Empty;
            }

            return string.Join(",", lstState);
        }

        private void chkState_Click(object sender, RoutedEventArgs e)
        {
            // Checkbox clicks before the first render do not query.
            if (this.m_isFirstLoad == true)
            {
                return;
            }

            this.RefreshData();
        }

        private void InitSpread1()
        {
            // Quantity columns use the configured quantity decimals, price columns the price
            // decimals and the three amount columns the amount decimals.
            this.dataGrid1.SetMjStyle(this.m_cfgGrid1, this, MjDataGrid.MjDataGridStyle.DETAIL);

            this.dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            this.dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid1.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid1.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid1.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid1.SetColumnTypeNumber("complete_qty", GVar.ConfigDB.OptQtyDecNum);
            this.dataGrid1.SetColumnTypeNumber("complete_price", GVar.ConfigDB.OptPriceDecNum);
        }

        private void dataView1_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            // Only a left double-click opens the linked document.
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }

            // Reads the focused row, which the double-click has moved to.
            var rowView = this.dataGrid1.GetRow(this.dataGrid1.View.FocusedRowHandle) as DataRowView;
            if (rowView == null)
            {
                return;
            }

            // Only rows in state 2 with a positive rtn_midx_buy open a document; other rows are
            // ignored.
            if (GMod.ConvertToInt(rowView["rtn_state"]) != 2)
            {
                return;
            }

            int midxBuy = GMod.ConvertToInt(rowView["rtn_midx_buy"]);
            if (midxBuy <= 0)
            {
                return;
            }

            this.Cursor = Cursors.Wait;

            MainWindow mainWin = (MainWindow)Application.Current.MainWindow;

            // A PC setting of "0" opens SaleSaveUC; any other value opens SaleSaveUC2, both in
            // BizMode.BUY.
            if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
            {
                // [0]거래처
                var uc = mainWin.GetPanelByTagName("SaleSaveUC_BUY", true) as SaleSaveUC;
                // An already open panel with that tag is reused and reloaded with midxBuy instead
                // of opening a second one.
                if (uc == null)
                {
                    // 없으면 새로 추가한다.
                    uc = new SaleSaveUC(BizMode.BUY, midxBuy);
                    mainWin.MdiChildShow(uc);
                }
                else
                {
                    uc.RefreshDataTable(midxBuy);
                }
            }
            else
            {
                // [1]거래처
                var uc = mainWin.GetPanelByTagName("SaleSaveUC2_BUY", true) as SaleSaveUC2;
                if (uc == null)
                {
                    // 없으면 새로 추가한다.
                    uc = new SaleSaveUC2(BizMode.BUY, midxBuy);
                    mainWin.MdiChildShow(uc);
                }
                else
                {
                    uc.RefreshDataTable(midxBuy);
                }
            }

            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// 심사상태 한글명 표시용 UnboundColumn 값 제공
        /// </summary>
        private void dataView1_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
            // Supplies only the rtn_state_name column, and only for reads; a set request is
            // ignored.
            if (e.Column.FieldName != "rtn_state_name")
            {
                return;
            }

            if (!e.IsGetData)
            {
                return;
            }

            // Unbound data is requested by list-source index, so the row is looked up by that
            // index rather than by a row handle.
            var rowView = this.dataGrid1.GetRowByListIndex(e.ListSourceRowIndex) as DataRowView;
            if (rowView == null)
            {
                return;
            }

            // States 0 to 3 match the four state checkboxes; any other value shows an empty cell.
            switch (GMod.ConvertToInt(rowView["rtn_state"]))
            {
                case 0: e.Value = "요청"; break;
                case 1: e.Value = "심사대기"; break;
                case 2: e.Value = "심사완료"; break;
                case 3: e.Value = "반려처리"; break;
                default: e.Value = string.Empty; break;
            }
        }

        private void dataView1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // 하이퍼링크 셀일 경우 키입력시
            if (e.Key != Key.Return)
            {
                return;
            }

            // Acts only on Enter while an editor is open in the pname column.
            if (this.dataGrid1.View.ActiveEditor == null)
            {
                return;
            }

            if (this.dataGrid1.CurrentColumn == null)
            {
                return;
            }

            // Although named as an exclusion list, pname is the only field that continues past
            // this check.
            var lstExceptFields = new string[] { "pname" };
            if (lstExceptFields.Contains(this.dataGrid1.CurrentColumn.FieldName) == false)
            {
                return;
            }

            string strEditText = string.Empty;
            string strValText = string.Empty;

            if (this.dataGrid1.GetFocusedValue() != null)
            {
                strEditText = this.dataGrid1.GetFocusedValue().ToString();
            }

            if (this.dataGrid1.View.ActiveEditor.EditValue != null)
            {
                strValText = this.dataGrid1.View.ActiveEditor.EditValue.ToString();
            }

            // When both the stored value and the editor text are empty, the editor value is set to
            // 1 and then back to empty, so it passes through a real value change but ends empty.
            if (strEditText == string.Empty && strValText == string.Empty)
            {
                this.dataGrid1.View.ActiveEditor.EditValue = 1;
                this.dataGrid1.View.ActiveEditor.EditValue = string.Empty;
                return;
            }
        }

        /// <summary>
        /// The columns where an Enter-driven move stops: pname, qty, price and remarks.
        /// </summary>
        private bool IsTabStopColumn(string _fieldName)
        {
            switch (_fieldName)
            {
                case "pname":
                case "qty":
                case "price":
                case "remarks":
                    return true;
            }
            return false;
        }

        private void dataGrid1_CurrentColumnChanged(object sender, DevExpress.Xpf.Grid.CurrentColumnChangedEventArgs e)
        {
            // 이벤트가 초기화되기 전에 Enter키가 먼저 Grid에 전해지는 문제
            if (!this.IsInitialized)
            {
                // Ignored until the control is initialized, because Enter can reach the grid
                // before then.
                return;
            }

            if (e.NewColumn == null)
            {
                return;
            }

            // 엔터키에 의함이 아닌 경우
            if (Keyboard.IsKeyDown(Key.Return) == false && this.dataGrid1.IsEnterKeyPressed == false)
            {
                return;
            }

            if (this.IsTabStopColumn(e.NewColumn.FieldName) == false)
            {
                // MoveNextCell raises this event again for the next column, so Enter keeps
                // skipping until it reaches a tab-stop column.
                this.dataView1.MoveNextCell();
            }
        }

        private void GridColumn_Pname_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            // Validating pname opens a product search seeded with the typed text.
            string strVal = e.Value == null ? string.Empty : e.Value.ToString();

            DataRow dtRow = ((DataRowView)e.Row).Row;

            // 수정일 경우에는 복수등록 할 수 없도록 처리함.
            bool isSelectOneOnly = GMod.ConvertToInt(dtRow["midx"]) > 0;

            BaseClasses.IFindBox dlgFind;
            DataTable dtFind;

            // A PC setting chooses the full or the informal search window; both branches use the
            // same ProductTable.DataFind and differ only in the Params type.
            if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
            {
                ProductFindWindow.Params param = new ProductFindWindow.Params(strVal);

                // 2024.5.17(금): [매입영업]에서 상품 검색창 열도록 수정
                param.BizMode = BizMode.BUY;

                param.IsAllowMultiSelect = !isSelectOneOnly;

                dlgFind = new DbObject.ProductTable.DataFind();
                dtFind = DbObject.TableBase.ShowMuitiFindWindow(dlgFind, param, Window.GetWindow(this));
            }
            else
            {
                ProductInformalFindWindow.Params param = new ProductInformalFindWindow.Params(strVal);

                // 2024.5.17(금): [매입영업]에서 상품 검색창 열도록 수정
                param.BizMode = BizMode.BUY;

                param.IsAllowMultiSelect = !isSelectOneOnly;

                dlgFind = new DbObject.ProductTable.DataFind();
                dtFind = DbObject.TableBase.ShowMuitiFindWindow(dlgFind, param, Window.GetWindow(this));
            }

            // With nothing chosen the editor closes, and after an Enter the focus stays on the
            // same cell.
            if (dtFind == null || dtFind.Rows.Count == 0)
            {
                this.dataGrid1.View.HideEditor();

                if (this.dataGrid1.IsEnterKeyPressed)
                {
                    this.dataGrid1.StayCurrentCell(e);
                }
                return;
            }

            // The first chosen product fills the row being edited; writing its name into the
            // editor lets the pname change commit, and dataView1_CellValueChanged then calculates
            // amounts and saves the row.
            var dtRowFind = dtFind.Rows[0];
            dtRow["pcode"] = GMod.ConvertToInt(dtRowFind["code"]);
            dtRow["pnorm"] = dtRowFind["norm"].ToString();

            // 수량 컬럼이 선택된 상품 데이터에 있을 때만 읽는다.
            double dQty = 0;
            // A missing qty column, an unparsable value or a value of 0 or less all give a
            // quantity of 1.
            if (dtFind.Columns.Contains("qty"))
            {
                double.TryParse(dtRowFind["qty"]?.ToString(), out dQty);
            }
            if (dQty <= 0)
            {
                dQty = 1;
            }
            dtRow["qty"] = dQty;

            double dPrice = 0;
            // An unparsable buyprice gives a price of 0.
            double.TryParse(dtRowFind["buyprice"]?.ToString(), out dPrice);
            dtRow["price"] = dPrice;

            // tax_yn is stored as tax_type, which the amount calculations read.
            dtRow["tax_type"] = GMod.ConvertToInt(dtRowFind["tax_yn"]);

            this.dataGrid1.View.ActiveEditor.EditValue = dtRowFind["name"].ToString();

            // 여러개가 선택되었다면, 나머지도 행 추가한다.
            if (dtFind.Rows.Count > 1 && !GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true, false))
            {
                return;
            }
            // Products after the first are built as new rows and inserted directly, because they
            // never pass through grid editing. Their request date follows AddNewRow's rule, and
            // amounts come from CalcAmountsForRow.
            for (int i = 1; i < dtFind.Rows.Count; i++)
            {
                var dtRowF = dtFind.Rows[i];

                DataRow dtRowNew = this.m_dbRtn.GetNewRow(this.m_dtTable);
                dtRowNew["ccode"] = this.m_iCcode;
                dtRowNew["requestdate"] = (this.cmbDateKind.SelectedIndex == 1 ? this.dtpDate.DateTime : DateTime.Today);
                dtRowNew["pcode"] = GMod.ConvertToInt(dtRowF["code"]);
                dtRowNew["pname"] = dtRowF["name"].ToString();
                dtRowNew["pnorm"] = dtRowF["norm"].ToString();

                // 추가 행에도 동일하게 수량 컬럼이 있을 때만 읽는다.
                double dQty2 = 0;
                if (dtFind.Columns.Contains("qty"))
                {
                    double.TryParse(dtRowF["qty"]?.ToString(), out dQty2);
                }
                if (dQty2 <= 0)
                {
                    dQty2 = 1;
                }
                dtRowNew["qty"] = dQty2;

                double dPrice2 = 0;
                double.TryParse(dtRowF["buyprice"]?.ToString(), out dPrice2);
                dtRowNew["price"] = dPrice2;

                dtRowNew["tax_type"] = GMod.ConvertToInt(dtRowF["tax_yn"]);

                this.CalcAmountsForRow(dtRowNew);

                dtRowNew["rtn_state"] = 0;
                dtRowNew["input_type"] = 1;
                dtRowNew["data_creator"] = GVar.LoginUser.UserCode;
                dtRowNew["data_updater"] = GVar.LoginUser.UserCode;

                this.m_dbRtn.InsertRow(dtRowNew);
            }
        }

        private void dataView1_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            string strFieldName = e.Column.FieldName;

            // 금액 컬럼은 CalcAmounts()에서 이미 grid.SetCellValue로 설정하므로 처리하지 않는다.
            if (strFieldName == "sup_amt" || strFieldName == "vat" || strFieldName == "tot_amt")
            {
                // These three cells are written by CalcAmounts through SetCellValue; returning
                // here keeps those writes from triggering another save.
                return;
            }

            if (strFieldName == "pname")
            {
                this.CalcAmounts(e.RowHandle);
                this.TrySaveRow(e.RowHandle);
                return;
            }

            if (strFieldName == "qty" || strFieldName == "price")
            {
                this.CalcAmounts(e.RowHandle);
                this.TrySaveRow(e.RowHandle);
                return;
            }

            // Request date and remarks changes save without recalculating; changes to any other
            // column do nothing here.
            if (strFieldName == "requestdate" || strFieldName == "remarks")
            {
                this.TrySaveRow(e.RowHandle);
                return;
            }
        }

        private void TrySaveRow(int _rowHandle)
        {
            // 품목이 없으면 저장하지 않는다.
            var rowView = this.dataGrid1.GetRow(_rowHandle) as DataRowView;
            if (rowView == null)
            {
                return;
            }

            // A row is saved only when it has a product code above 0 and a quantity above 0, so
            // half-filled entry rows stay unsaved.
            if (GMod.ConvertToInt(rowView["pcode"]) <= 0)
            {
                return;
            }

            double dQty = 0;
            double.TryParse(rowView["qty"]?.ToString(), out dQty);
            if (dQty <= 0)
            {
                return;
            }

            var dtRow = rowView.Row;

            // 신규 입력시
            if (GMod.ConvertToInt(dtRow["midx"]) <= 0)
            {
                // midx of 0 or less means the row is not yet in the database; inserting needs
                // INPUT authority and stamps the customer code, state 0, input_type 1 and the
                // current user.
                if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true, false))
                {
                    return;
                }

                dtRow["ccode"] = this.m_iCcode;
                dtRow["rtn_state"] = 0;
                dtRow["input_type"] = 1;
                dtRow["data_creator"] = GVar.LoginUser.UserCode;
                dtRow["data_updater"] = GVar.LoginUser.UserCode;

                if (this.m_dbRtn.InsertRow(dtRow))
                {
                    // After a successful insert a new blank row is added, and moving to the qty
                    // editor is queued with BeginInvoke so it runs after the grid finishes the
                    // current edit.
                    this.AddNewRow();

                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.dataGrid1.CurrentColumn = this.col_qty;
                        this.dataView1.ShowEditor(true);
                    }), new object[] { });
                }
            }
            else
            {
                // Saved rows can be changed only while in state 0, the same rule
                // dataView1_ShowingEditor applies before editing starts.
                if (GMod.ConvertToInt(dtRow["rtn_state"]) != 0)
                {
                    MsgBox.ShowInformation("심사 이후 자료는 수정이 불가합니다.", "");
                    return;
                }

                if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.EDIT, false, true, false))
                {
                    return;
                }

                dtRow["data_updater"] = GVar.LoginUser.UserCode;
                this.m_dbRtn.UpdateRow(dtRow);
            }
        }

        private void dataView1_ShowingEditor(object sender, DevExpress.Xpf.Grid.ShowingEditorEventArgs e)
        {
            DataRowView rowView = e.Row as DataRowView;
            if (rowView == null)
            {
                return;
            }

            if (GMod.ConvertToInt(rowView["rtn_state"]) != 0)
            {
                // Any row whose rtn_state is not 0 cannot open an editor.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// 행 선택시 전체 내용 선택
        /// </summary>
        private void dataView1_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        {
            // Queued so SelectAll runs after the editor has finished appearing, selecting all text
            // in the new editor.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (this.dataView1.ActiveEditor != null)
                {
                    // 문자로 된 값일 경우 전체 선택되게 한다.
                    this.dataView1.ActiveEditor.SelectAll();
                }
            }), new object[] { });
        }

        private void dataView1_GotFocus(object sender, RoutedEventArgs e)
        {
            // 저장된 데이터가 있으면서, 행 추가중이 아닐때(입력창이 없을때)
            if (this.m_dtTable != null && this.m_dtTable.Rows.Count >= 1 && this.dataView1.ActiveEditor == null)
            {
                // 입력창을 표시한다.
                this.dataView1.ShowEditor(true);
            }
        }

        private void AddNewRow()
        {
            if (this.m_dtTable == null || this.m_dtTable.Columns.Count == 0)
            {
                return;
            }

            // No row is added when the last row is still unsaved (midx 0 or less), so only one
            // blank entry row is kept at the end.
            if (this.m_dtTable.Rows.Count > 0 && GMod.ConvertToInt(this.m_dtTable.Rows[this.m_dtTable.Rows.Count - 1]["midx"]) <= 0)
            {
                return;
            }

            // 추가할 행이 없을 경우, 새 행을 추가한다.
            DataRow dtRow = this.m_dbRtn.GetNewRow(this.m_dtTable);
            dtRow["ccode"] = this.m_iCcode;
            // New rows take the picker date in day mode and today in month mode.
            dtRow["requestdate"] = (this.cmbDateKind.SelectedIndex == 1 ? this.dtpDate.DateTime : DateTime.Today);
        }

        private void CalcAmounts(int _rowHandle)
        {
            double dQty = 0;
            double dPrice = 0;

            double.TryParse(this.dataGrid1.GetCellValue(_rowHandle, this.col_qty)?.ToString(), out dQty);
            double.TryParse(this.dataGrid1.GetCellValue(_rowHandle, this.col_price)?.ToString(), out dPrice);

            double dSup = 0;
            double dVat = 0;
            double dTot = 0;

            // Amounts start from quantity times price rounded to a whole number; Math.Round rounds
            // halves to even, so 1 × 12.5 gives 12.
            double dSell = Math.Round(dQty * dPrice);

            var rowView = this.dataGrid1.GetRow(_rowHandle) as DataRowView;
            // If the row cannot be read, the normal tax type is used.
            TaxType taxType = TaxType.NORMAL_TAX;
            if (rowView != null)
            {
                taxType = (TaxType)GMod.ConvertToInt(rowView["tax_type"]);
            }

            if (this.m_dtRowCust != null)
            {
                TaxCalculateType taxCalcType = (TaxCalculateType)GMod.ConvertToInt(this.m_dtRowCust["vattype"]);
                // With a customer row, the split into supply, VAT and total depends on the row's
                // tax type and the customer's vattype.
                FnPrice.GetAmtVatTot(dSell, taxType, taxCalcType, out dSup, out dVat, out dTot);
            }
            else
            {
                // Without a customer row, VAT is a flat rounded 10%; for example, 3 × 1250 = 3750
                // gives VAT 375 and a total of 4125.
                dSup = dSell;
                dVat = Math.Round(dSup * 0.1);
                dTot = dSup + dVat;
            }

            // Written through the grid so the cells refresh; dataView1_CellValueChanged ignores
            // these three columns.
            this.dataGrid1.SetCellValue(_rowHandle, this.col_sup_amt, dSup);
            this.dataGrid1.SetCellValue(_rowHandle, this.col_vat, dVat);
            this.dataGrid1.SetCellValue(_rowHandle, this.col_tot_amt, dTot);
        }

        /// <summary>
        /// Does the same calculation as CalcAmounts but reads and writes a DataRow directly, for
        /// rows added outside the grid editor.
        /// </summary>
        private void CalcAmountsForRow(DataRow dtRow)
        {
            double dQty = 0;
            double dPrice = 0;

            double.TryParse(dtRow["qty"]?.ToString(), out dQty);
            double.TryParse(dtRow["price"]?.ToString(), out dPrice);

            double dSell = Math.Round(dQty * dPrice);

            double dSup = 0;
            double dVat = 0;
            double dTot = 0;

            TaxType taxType = (TaxType)GMod.ConvertToInt(dtRow["tax_type"]);
            if (this.m_dtRowCust != null)
            {
                TaxCalculateType taxCalcType = (TaxCalculateType)GMod.ConvertToInt(this.m_dtRowCust["vattype"]);
                FnPrice.GetAmtVatTot(dSell, taxType, taxCalcType, out dSup, out dVat, out dTot);
            }
            else
            {
                dSup = dSell;
                dVat = Math.Round(dSup * 0.1);
                dTot = dSup + dVat;
            }

            dtRow["sup_amt"] = dSup;
            dtRow["vat"] = dVat;
            dtRow["tot_amt"] = dTot;
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // Deleting needs DEL authority before the selection is even checked.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL, false, true, false))
            {
                return;
            }

            if (this.dataGrid1.SelectedItems.Count == 0)
            {
                return;
            }

            var lstDelRow = new List<DataRow>();
            foreach (DataRowView item in this.dataGrid1.SelectedItems)
            {
                // DB에 저장된 경우에만 삭제 대상에 추가 (심사상태 0: 요청만 삭제 가능)
                if (GMod.ConvertToInt(item["midx"]) > 0 && GMod.ConvertToInt(item["rtn_state"]) == 0)
                {
                    lstDelRow.Add(item.Row);
                }
            }

            // lstDelRow가 0 이면 심사 이후 자료는 삭제할 수 없음
            if (lstDelRow.Count == 0)
            {
                // This message appears when no selected row qualifies, including when only the
                // blank entry row is selected.
                MsgBox.ShowInformation("심사 이후 자료는 삭제할 수 없습니다.\n(요청 상태인 경우에만 삭제 가능합니다.)", "");
                this.dataGrid1.View.Focus();
                return;
            }

            if (MsgBox.ShowYesNo("삭제하시겠습니까?", "", false) != MessageBoxResult.Yes)
            {
                return;
            }

            foreach (DataRow dtRow in lstDelRow)
            {
                this.m_dbRtn.DeleteRow(dtRow);
            }

            // After deleting, the grid reloads from the database and a new blank row is added.
            this.RefreshData();
            this.dataGrid1.View.Focus();
        }

        private void btnToday_Click(object sender, RoutedEventArgs e)
        {
            // Today resets both the month button and the picker before reloading.
            this.btnDate.Content = DateTime.Today.ToString("yyyy-MM");
            this.dtpDate.DateTime = DateTime.Today;
            this.RefreshData();
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            this.RefreshData();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #endregion

    }
}
